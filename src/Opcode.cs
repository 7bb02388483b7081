namespace BrasaTor
{
  // builtin op codes. these are what the vm uses to execute script.
  class Opcode
  {
    public int code;
    public int line;
    public int val;

    public Opcode()
    {
      code = line = val = 0;
    }
    
    public Opcode( int Code, int Line, int Val )
    {
      code = Code;
      line = Line;
      val  = Val;
    }
      
    /// <summary>
    /// Holds 37 names, so only codes 0 to 36 have one; looking up by code relies on this order.
    /// </summary>
    public static string[] OPCODE_NAMES =  //for debug
      {
	"NOOP",   "PUSH",   "POP",   "DUP",  "NOT",  "POS",
	"NEG",    "COMP",   "INC",   "DEC",  "ADD",  "SUB",
	"MUL",    "DIV",    "MOD",   "SHL",  "SHR",  "CAT",
	"AND",    "OR",     "XOR",   "LAND", "LOR",  "LT",
	"GT",     "LE",     "GE",    "EQUAL","NE",   "CALL",
	"RETURN", "SETVAR", "GETVAR","JMP",  "JT",   "JF",  "DONE"
      };
  }  
}
