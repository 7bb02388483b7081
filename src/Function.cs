/*
 * Holds the record kept for one registered function, plus helpers that pack two 16-bit halves into
 * one 32-bit word and split them apart again.
 */
namespace BrasaTor
{
  public class Function
  {
    public const uint MAX_FUNCS = 65536;

    public string name;
    public int type;
    public int lparams;
    public PARAM_LIMIT limittype;
    public int calllabel;
    public FUNC address;
    public object user;
    public int vars;
    public bool baked;

    public static uint MakeWord( uint low, uint high )
    {
      // Bits above 16 in either input are dropped, e.g. MakeWord(3, 5) gives 0x00050003, whose
      // HighWord is 5 and LowWord is 3.
      return ( low & 0xffff ) | ( ( high & 0xffff ) << 16 );
    }

    public static uint HighWord( uint word )
    {
      return ( word & 0xffff0000 ) >> 16;
    }

    public static uint LowWord( uint word )
    {
      return word & 0x0000ffff;
    }

    public delegate int FUNC( State s, int i, object obj );
  }
}
