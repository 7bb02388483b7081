/*
 * Alias tables that give the lexer, the operator tables and the parser their own names for the
 * shared token and opcode numbers. Multi-character aliases are cast from TOKEN_ENUM or OPCODES, so
 * renumbering there carries through; single-character tokens are plain character codes, matching
 * GetTokenName's rule that codes below 256 are characters. TOKENS and Opcodes hold int constants
 * usable without casts, while Tok and Op are enums for the parser.
 */
namespace BrasaTor
{
	// token codes under the names the lexer and the operator tables use;
	// a single-character token is its character code
	public class TOKENS
	{
		public const int TK_EOS			= (int)TOKEN_ENUM.TK_ENDOFSCRIPT;
		public const int TK_ID			= (int)TOKEN_ENUM.TK_ID;
		public const int TK_CONST		= (int)TOKEN_ENUM.TK_CONST;
		public const int TK_INC			= (int)TOKEN_ENUM.TK_INC;
		public const int TK_DEC			= (int)TOKEN_ENUM.TK_DEC;
		public const int TK_LAND		= (int)TOKEN_ENUM.TK_LAND;
		public const int TK_LOR			= (int)TOKEN_ENUM.TK_LOR;
		public const int TK_SHL			= (int)TOKEN_ENUM.TK_SHL;
		public const int TK_SHR			= (int)TOKEN_ENUM.TK_SHR;
		public const int TK_EQUAL		= (int)TOKEN_ENUM.TK_EQUAL;
		/// <summary>
		/// The names differ from TOKEN_ENUM here: TK_NOTEQUAL is TK_NE, TK_LEEQUAL is TK_LE and
		/// TK_GREQUAL is TK_GE.
		/// </summary>
		public const int TK_NOTEQUAL	= (int)TOKEN_ENUM.TK_NE;
		public const int TK_LEEQUAL		= (int)TOKEN_ENUM.TK_LE;
		public const int TK_GREQUAL		= (int)TOKEN_ENUM.TK_GE;
		/// <summary>
		/// The compound-assignment aliases map onto TK_PLSE through TK_SHRE, e.g. TK_BANDEQUAL is
		/// TK_ANDE, the "&amp;=" token.
		/// </summary>
		public const int TK_ADDEQUAL	= (int)TOKEN_ENUM.TK_PLSE;
		public const int TK_SUBEQUAL	= (int)TOKEN_ENUM.TK_MNSE;
		public const int TK_MULEQUAL	= (int)TOKEN_ENUM.TK_MULE;
		public const int TK_DIVEQUAL	= (int)TOKEN_ENUM.TK_DIVE;
		public const int TK_MODEQUAL	= (int)TOKEN_ENUM.TK_MODE;
		public const int TK_CATEQUAL	= (int)TOKEN_ENUM.TK_CATE;
		public const int TK_BANDEQUAL	= (int)TOKEN_ENUM.TK_ANDE;
		public const int TK_BOREQUAL	= (int)TOKEN_ENUM.TK_ORE;
		public const int TK_BXOREQUAL	= (int)TOKEN_ENUM.TK_XORE;
		public const int TK_SHLEQUAL	= (int)TOKEN_ENUM.TK_SHLE;
		public const int TK_SHREQUAL	= (int)TOKEN_ENUM.TK_SHRE;
		/// <summary>
		/// Character codes, e.g. '&lt;' is 60 and '+' is 43, all below 256 where TOKEN_ENUM starts.
		/// </summary>
		public const int TK_LESS		= '<';
		public const int TK_GREAT		= '>';
		public const int TK_BOR			= '|';
		public const int TK_BXOR		= '^';
		public const int TK_BAND		= '&';
		/// <summary>
		/// '.' is the concatenation token, as ".=" is TK_CATE and OP_CAT joins string forms.
		/// </summary>
		public const int TK_CAT			= '.';
		public const int TK_ADD			= '+';
		public const int TK_SUB			= '-';
		public const int TK_MUL			= '*';
		public const int TK_DIV			= '/';
		public const int TK_MOD			= '%';
	}

	// opcodes under the names the operator tables use
	public class Opcodes
	{
		/// <summary>
		/// Only binary operators appear here; each value equals its OPCODES member, so either name
		/// gives the same code in State.Step.
		/// </summary>
		public const int OP_ADD		= (int)OPCODES.OP_ADD;
		public const int OP_SUB		= (int)OPCODES.OP_SUB;
		public const int OP_MUL		= (int)OPCODES.OP_MUL;
		public const int OP_DIV		= (int)OPCODES.OP_DIV;
		public const int OP_MOD		= (int)OPCODES.OP_MOD;
		public const int OP_SHL		= (int)OPCODES.OP_SHL;
		public const int OP_SHR		= (int)OPCODES.OP_SHR;
		public const int OP_CAT		= (int)OPCODES.OP_CAT;
		public const int OP_AND		= (int)OPCODES.OP_AND;
		public const int OP_OR		= (int)OPCODES.OP_OR;
		public const int OP_XOR		= (int)OPCODES.OP_XOR;
		public const int OP_LAND	= (int)OPCODES.OP_LAND;
		public const int OP_LOR		= (int)OPCODES.OP_LOR;
		public const int OP_LT		= (int)OPCODES.OP_LT;
		public const int OP_GT		= (int)OPCODES.OP_GT;
		public const int OP_LE		= (int)OPCODES.OP_LE;
		public const int OP_GE		= (int)OPCODES.OP_GE;
		public const int OP_EQUAL	= (int)OPCODES.OP_EQUAL;
		public const int OP_NE		= (int)OPCODES.OP_NE;
	}

	// token codes in the parser's words
	public enum Tok
	{
		/// <summary>
		/// END is the end-of-script code 256.
		/// </summary>
		END			= (int)TOKEN_ENUM.TK_ENDOFSCRIPT,
		ID			= (int)TOKEN_ENUM.TK_ID,
		CONST		= (int)TOKEN_ENUM.TK_CONST,
		/// <summary>
		/// ADDADD and SUBSUB are the "++" and "--" tokens.
		/// </summary>
		ADDADD		= (int)TOKEN_ENUM.TK_INC,
		SUBSUB		= (int)TOKEN_ENUM.TK_DEC,
		IF			= (int)TOKEN_ENUM.TK_IF,
		ELSE		= (int)TOKEN_ENUM.TK_ELSE,
		FOR			= (int)TOKEN_ENUM.TK_FOR,
		WHILE		= (int)TOKEN_ENUM.TK_WHILE,
		DO			= (int)TOKEN_ENUM.TK_DO,
		CONTINUE	= (int)TOKEN_ENUM.TK_CONTINUE,
		BREAK		= (int)TOKEN_ENUM.TK_BREAK,
		FUNC		= (int)TOKEN_ENUM.TK_FUNC,
		RETURN		= (int)TOKEN_ENUM.TK_RETURN,
		VAR			= (int)TOKEN_ENUM.TK_VAR,
		PROTOTYPE	= (int)TOKEN_ENUM.TK_PROTOTYPE,
		EXIT		= (int)TOKEN_ENUM.TK_EXIT,
		/// <summary>
		/// Character codes, e.g. ASSIGN is 61 and SEMICOLON is 59.
		/// </summary>
		ASSIGN		= '=',
		NOT			= '!',
		BINNOT		= '~',
		ADD			= '+',
		SUB			= '-',
		OPENBRACE	= '{',
		CLOSEBRACE	= '}',
		OPENPAREN	= '(',
		CLOSEPAREN	= ')',
		SEMICOLON	= ';',
		COMMA		= ','
	}

	// opcodes in the parser's words
	public enum Op
	{
		/// <summary>
		/// CONST emits OP_PUSH, which pushes m_consts[op.val], while PUSH emits OP_GETVAR, which
		/// pushes a variable.
		/// </summary>
		CONST		= (int)OPCODES.OP_PUSH,
		PUSH		= (int)OPCODES.OP_GETVAR,
		/// <summary>
		/// POSTORE is OP_SETVAR, which stores the stack top into a variable without popping it.
		/// </summary>
		POSTORE		= (int)OPCODES.OP_SETVAR,
		NOT			= (int)OPCODES.OP_NOT,
		UNP			= (int)OPCODES.OP_POS,
		UNM			= (int)OPCODES.OP_NEG,
		BINNOT		= (int)OPCODES.OP_COMP,
		/// <summary>
		/// JZ is OP_JF, jumping when the popped value is 0; JNZ is OP_JT, jumping when it is
		/// nonzero.
		/// </summary>
		JZ			= (int)OPCODES.OP_JF,
		JNZ			= (int)OPCODES.OP_JT,
		JUMP		= (int)OPCODES.OP_JMP,
		NOP			= (int)OPCODES.OP_NOOP,
		RET			= (int)OPCODES.OP_RETURN,
		/// <summary>
		/// HALT is OP_DONE, which parks the code pointer on the last opcode and ends Step.
		/// </summary>
		HALT		= (int)OPCODES.OP_DONE,
		POP			= (int)OPCODES.OP_POP,
		DUP			= (int)OPCODES.OP_DUP,
		INC			= (int)OPCODES.OP_INC,
		DEC			= (int)OPCODES.OP_DEC,
		CALL		= (int)OPCODES.OP_CALL
	}
}
