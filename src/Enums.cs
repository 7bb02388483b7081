/*
 * Numeric codes shared by the compiler and the virtual machine: identifier kinds, the opcodes
 * State.Step dispatches on, parameter-limit kinds for host functions, token codes and function
 * kinds. Token codes start at 256 so that every value below that can stand for a single-character
 * token, which Token.GetTokenName relies on.
 */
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
    	
	/// <summary>
	/// Each value is matched by a case in State.Step; a code with no case there ends the run with
	/// an "Unrecognized opcode" runtime error.
	/// </summary>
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
		/// <summary>
		/// AddFunc accepts only values from PARAMS_MIN through PARAMS_EXACT, so the numeric order
		/// here is part of that range check.
		/// </summary>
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
		/// <summary>
		/// InternalCall invokes the delegate directly for FUNC_C and treats every other kind as a
		/// script function reached through a label.
		/// </summary>
		FUNC_C 			= 0,
		FUNC_SHILSCRIPT = 1
	}
}
