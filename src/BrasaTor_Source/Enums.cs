namespace BrasaTor
{
	// ID enum
	public enum ID_TYPE
	{
		ID_UNDEF	= 0,
		ID_VAR		= 1,
		ID_FUNC		= 2,
		ID_PROTO	= 3
	};
    	
	public enum OPCODES
	{
		// miscelaneous
		OP_NOOP 	= 0,
		OP_PUSH		= 1,
		OP_POP		= 2,
		OP_DUP		= 3,

		// single argument
		OP_NOT		= 4,
		OP_POS		= 5,
		OP_NEG		= 6,
		OP_COMP		= 7,
		OP_INC		= 8,
		OP_DEC		= 9,

		// arithmetic
		OP_ADD		= 10,
		OP_SUB 		= 11,
		OP_MUL 		= 12,
		OP_DIV 		= 13,
		OP_MOD		= 14,
		
		// bit math
		OP_SHL 		= 15,
		OP_SHR 		= 16,
		OP_CAT 		= 17,
		OP_AND 		= 18,
		OP_OR 		= 19,
		OP_XOR		= 20,
  
		// boolean
		OP_LAND		= 21, 
		OP_LOR		= 22,
		OP_LT 		= 23,
		OP_GT 		= 24,
		OP_LE 		= 25,
		OP_GE 		= 26,
		OP_EQUAL 	= 27,
		OP_NE		= 28,
  
		// special
		OP_CALL		= 29,
		OP_RETURN	= 30,
		OP_SETVAR	= 31,
		OP_GETVAR 	= 32,
		OP_JMP 		= 33,
		OP_JT 		= 34,
		OP_JF 		= 35,
  
		// quit state
		OP_DONE = 36
	}; 

	// parameter count limit types
	public enum PARAM_LIMIT
	{
		PARAMS_MIN		= 0,
		PARAMS_MAX		= 1,
		PARAMS_EXACT	= 2
	}

	// token enums
	public enum TOKEN_ENUM
	{
	    // system type tokens
	    TK_ENDOFSCRIPT 	= 256,

	    // shift
	    TK_SHL			= 257,
	    TK_SHR			= 258,

	    // inc/dec
	    TK_INC			= 259,
	    TK_DEC			= 260,
        
	    // boolean
	    TK_LAND			= 261,
	    TK_LOR			= 262,
	    TK_LE			= 263,
	    TK_GE			= 264,
	    TK_EQUAL		= 265,
	    TK_NE			= 266,

	    // special assignment operators
	    TK_PLSE			= 267,
	    TK_MNSE			= 268,
	    TK_MULE			= 269,
	    TK_DIVE			= 270,
	    TK_MODE			= 271,
	    TK_CATE			= 272,
	    TK_ANDE			= 273,
	    TK_ORE			= 274,
	    TK_XORE			= 275,
	    TK_SHLE			= 276,
	    TK_SHRE			= 277,
      
	    // keywords
	    TK_IF			= 278,
	    TK_ELSE			= 279,
	    TK_FOR			= 280,
	    TK_WHILE		= 281,
	    TK_DO			= 282,
	    TK_CONTINUE		= 283,
	    TK_BREAK		= 284,
	    TK_FUNC			= 285,
	    TK_RETURN		= 286,
	    TK_VAR			= 287,
	    TK_PROTOTYPE	= 288,
	    TK_EXIT			= 289,

	    // special stuff
	    TK_ID			= 290,
	    TK_CONST		= 291
	}

	// function types
	public enum FUNC_TYPE
	{
		FUNC_C 			= 0,
		FUNC_SHILSCRIPT = 1
	}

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
		public const int TK_NOTEQUAL	= (int)TOKEN_ENUM.TK_NE;
		public const int TK_LEEQUAL		= (int)TOKEN_ENUM.TK_LE;
		public const int TK_GREQUAL		= (int)TOKEN_ENUM.TK_GE;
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
		public const int TK_LESS		= '<';
		public const int TK_GREAT		= '>';
		public const int TK_BOR			= '|';
		public const int TK_BXOR		= '^';
		public const int TK_BAND		= '&';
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
		END			= (int)TOKEN_ENUM.TK_ENDOFSCRIPT,
		ID			= (int)TOKEN_ENUM.TK_ID,
		NUMBER		= (int)TOKEN_ENUM.TK_CONST,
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
		INT			= (int)OPCODES.OP_PUSH,
		PUSH		= (int)OPCODES.OP_GETVAR,
		POSTORE		= (int)OPCODES.OP_SETVAR,
		NEQL0		= (int)OPCODES.OP_NOT,
		UNP			= (int)OPCODES.OP_POS,
		UNM			= (int)OPCODES.OP_NEG,
		BINNOT		= (int)OPCODES.OP_COMP,
		JZ			= (int)OPCODES.OP_JF,
		JNZ			= (int)OPCODES.OP_JT,
		JUMP		= (int)OPCODES.OP_JMP,
		NOP			= (int)OPCODES.OP_NOOP,
		RET			= (int)OPCODES.OP_RETURN,
		HALT		= (int)OPCODES.OP_DONE,
		POP			= (int)OPCODES.OP_POP,
		DUP			= (int)OPCODES.OP_DUP,
		INC			= (int)OPCODES.OP_INC,
		DEC			= (int)OPCODES.OP_DEC,
		CALL		= (int)OPCODES.OP_CALL
	}
}
