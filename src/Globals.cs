/*
 * Shared sentinel values for the character stream, and a string hash that mixes in each character
 * with adds, shifts and xors, then scrambles the total once more.
 */
namespace BrasaTor
{
  public class Globals
  {
    public const int ENDOFSCRIPT = -1;
    public const int UNKNOWN = -2;

    public static int Hash( string key )
    {
      int len = key.Length;
      int hash = 0;
      int i;
      for ( i = 0; i < len; ++i )
      {
        hash += key[i];
        hash += ( hash << 10 );
        hash ^= ( hash >> 6 );
      }
      hash += ( hash << 3 );
      hash ^= ( hash >> 11 );
      hash += ( hash << 15 );
      return ( hash ^ 0x1337 );
    }
  }
}
