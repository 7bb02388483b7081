namespace BrasaTor
{		
  public struct AssignOp
  {
    public int tk;
    public int opcode;
    public AssignOp( int _tk, int _opcode ) { tk = _tk; opcode = _opcode; }
  }
	
  public struct BinaryOp
  {
    public int tk;
    public int opcode;
    public BinaryOp( int _tk, int _opcode ) { tk = _tk; opcode = _opcode; }
  }

  public class Ops
  {
    	//token  instruction
    public static AssignOp[] ASSIGN_OPS = 
    {
      	new AssignOp( TOKENS.TK_ADDEQUAL,	Opcodes.OP_ADD ),
	new AssignOp( TOKENS.TK_SUBEQUAL,	Opcodes.OP_SUB ),
	new AssignOp( TOKENS.TK_MULEQUAL,	Opcodes.OP_MUL ),
	new AssignOp( TOKENS.TK_DIVEQUAL,	Opcodes.OP_DIV ),
	new AssignOp( TOKENS.TK_MODEQUAL,	Opcodes.OP_MOD ),
	new AssignOp( TOKENS.TK_CATEQUAL,	Opcodes.OP_CAT ),
	new AssignOp( TOKENS.TK_BANDEQUAL,	Opcodes.OP_AND ),
	new AssignOp( TOKENS.TK_BOREQUAL,	Opcodes.OP_OR  ),
	new AssignOp( TOKENS.TK_BXOREQUAL,	Opcodes.OP_XOR ),
	new AssignOp( TOKENS.TK_SHLEQUAL,	Opcodes.OP_SHL ),
	new AssignOp( TOKENS.TK_SHREQUAL,	Opcodes.OP_SHR )
    };

    public static int BINARY_COLS = 4;
    public static int BINARY_ROWS = 11;

    public static BinaryOp[,] BINARY_OPS =
    {
	{ new BinaryOp( TOKENS.TK_LOR,	   0 ),
	  new BinaryOp( TOKENS.TK_LAND,	   1 ),
	  new BinaryOp( TOKENS.TK_LESS,    2 ),
	  new BinaryOp( TOKENS.TK_GREAT,   3 ) },

	{ new BinaryOp( TOKENS.TK_OR,	   0 ),
	  new BinaryOp( TOKENS.TK_AND,	   1 ),
	  new BinaryOp( TOKENS.TK_LEQUAL,  2 ),
	  new BinaryOp( TOKENS.TK_GEQUAL,  3 ) },

	{ new BinaryOp( TOKENS.TK_XOR,	   0 ),
	  new BinaryOp( TOKENS.TK_EQUAL,   1 ),
	  new BinaryOp( TOKENS.TK_ADD,	   2 ),
	  new BinaryOp( TOKENS.TK_SUB,	   3 ) },

        { new BinaryOp( TOKENS.TK_NOTEQUAL,0 ),
	  new BinaryOp( TOKENS.TK_SHL,	   0 ),
	  new BinaryOp( TOKENS.TK_MUL,	   0 ),
	  new BinaryOp( TOKENS.TK_DIV,	   0 ) },

        { new BinaryOp( 0,		   0 ),
	  new BinaryOp( TOKENS.TK_SHR,	   0 ),
	  new BinaryOp( 0,		   0 ),
	  new BinaryOp( TOKENS.TK_MOD,	   0 ) },

	{ new BinaryOp( 0,		   0 ), 	//no tokens on this row
	  new BinaryOp( 0,		   0 ),
	  new BinaryOp( 0,		   0 ),
          new BinaryOp( 0,		   0 ) },

	{ new BinaryOp( 0,		   0 ),
	  new BinaryOp( 0,		   0 ),
	  new BinaryOp( 0,		   0 ),
	  new BinaryOp( TOKENS.TK_CAT,	   0 ) },

	{ new BinaryOp( 0,		   0 ),
	  new BinaryOp( 0,		   0 ),
	  new BinaryOp( TOKENS.TK_BXOR,	   0 ),
	  new BinaryOp( TOKENS.TK_LE,	   0 ) },

	{ new BinaryOp( 0,		   0 ),
	  new BinaryOp( 0,		   0 ),
	  new BinaryOp( TOKENS.TK_BOR,	   0 ),
	  new BinaryOp( TOKENS.TK_GE,	   0 ) },

	{ new BinaryOp( 0,		   0 ), 	//no tokens
	  new BinaryOp( 0,		   0 ),
	  new BinaryOp( TOKENS.TK_BAND,    0 ),
	  new BinaryOp( 0,		   0 ) }
    };
  }
}
