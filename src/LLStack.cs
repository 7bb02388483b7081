/*
 * Declares a class with no fields or methods.
 */
namespace BrasaTor
{
  public class LLStack
  {
  }            
}
