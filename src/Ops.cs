/*
 * Lookup tables that map operator tokens to the virtual machine opcodes that carry them out.
 * ASSIGN_OPS pairs each compound assignment token with the binary opcode it applies, and
 * BINARY_OPS groups binary operator tokens into fixed-width rows, listed from logical or down to
 * multiply, divide and modulus. Both hold plain token and opcode ints taken from the TOKENS and
 * Opcodes constants.
 */
namespace BrasaTor
{		
  /// <summary>
  /// One compound assignment entry: the token the lexer emits, such as TK_ADDEQUAL for "+=", and
  /// the opcode of the operation it performs, here OP_ADD; "&amp;=" maps to the bitwise OP_AND, not
  /// OP_LAND.
  /// </summary>
  public struct AssignOp
  {
    public int tk;
    public int opcode;
    public AssignOp( int _tk, int _opcode ) { tk = _tk; opcode = _opcode; }
  }
	
  /// <summary>
  /// One binary operator cell; a cell with tk 0 and opcode 0 is unused.
  /// </summary>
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

    /// <summary>
    /// These must equal the dimensions of BINARY_OPS, 11 rows of 4 cells; they are separate values,
    /// so adding a row or column means updating them by hand.
    /// </summary>
    public static int BINARY_COLS = 4;
    public static int BINARY_ROWS = 11;

    /// <summary>
    /// Every row is padded to four cells; a row with fewer operators, such as the logical or row
    /// with one, fills the rest with tk 0 and opcode 0.
    /// </summary>
    public static BinaryOp[,] BINARY_OPS =
    {
	{ new BinaryOp( TOKENS.TK_LOR,     Opcodes.OP_LOR ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ) },

	{ new BinaryOp( TOKENS.TK_LAND,    Opcodes.OP_LAND ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ) },

	{ new BinaryOp( TOKENS.TK_BOR,     Opcodes.OP_OR ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ) },

	{ new BinaryOp( TOKENS.TK_BXOR,    Opcodes.OP_XOR ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ) },

	{ new BinaryOp( TOKENS.TK_BAND,    Opcodes.OP_AND ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ) },

	{ new BinaryOp( TOKENS.TK_EQUAL,   Opcodes.OP_EQUAL ),
	  new BinaryOp( TOKENS.TK_NOTEQUAL, Opcodes.OP_NE ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ) },

	{ new BinaryOp( TOKENS.TK_LESS,    Opcodes.OP_LT ),
	  new BinaryOp( TOKENS.TK_GREAT,   Opcodes.OP_GT ),
	  new BinaryOp( TOKENS.TK_LEEQUAL, Opcodes.OP_LE ),
	  new BinaryOp( TOKENS.TK_GREQUAL, Opcodes.OP_GE ) },

	{ new BinaryOp( TOKENS.TK_CAT,     Opcodes.OP_CAT ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ) },

	{ new BinaryOp( TOKENS.TK_SHL,     Opcodes.OP_SHL ),
	  new BinaryOp( TOKENS.TK_SHR,     Opcodes.OP_SHR ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ) },

	{ new BinaryOp( TOKENS.TK_ADD,     Opcodes.OP_ADD ),
	  new BinaryOp( TOKENS.TK_SUB,     Opcodes.OP_SUB ),
	  new BinaryOp( 0,                 0 ),
	  new BinaryOp( 0,                 0 ) },

	{ new BinaryOp( TOKENS.TK_MUL,     Opcodes.OP_MUL ),
	  new BinaryOp( TOKENS.TK_DIV,     Opcodes.OP_DIV ),
	  new BinaryOp( TOKENS.TK_MOD,     Opcodes.OP_MOD ),
	  new BinaryOp( 0,                 0 ) }
    };
  }
}
