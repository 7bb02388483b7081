namespace BrasaTor
{
  //can access the char stream from a file or a programs memory
  public class Inputter
  {
    /// <summary>
    /// The base version always returns 0 and reads nothing; subclasses override it.
    /// </summary>
    public virtual int ReadChar()
    {
      return 0;
    }
  }
}
