/*
 * Token carries a token code, an id and a source line. GetTokenName turns a code into display
 * text, treating codes below 256 as the character itself and looking the rest up in TOKEN_NAMES.
 */
using System;

namespace BrasaTor
{
    // Presentation-Only Token Names List
	public struct TokenName
	{
		public TokenName (int _id, string _name)
		{
	        id = _id;
			name = _name;
		}
  
		public int id;
		public string name;
	}

	public struct Token
	{
        public int type;
        public int id;
        public int line;

        public Token(string def)
		{
			// default
			type = Globals.UNKNOWN;
			id = 0;
			line = 0;
		}

        public Token(int Type)
		{
			type = Type;
			id = 0;
			line = 0;
		}

        public Token(int Type, int ID)
		{
			type = Type;
			id = ID;
			line = 0;
		}

        public Token(Token t)
		{
			type = t.type;
			id = t.id;
			line = t.line;
		}


		/// <summary>
		/// Example: 43 gives "+", 265 gives "==", and a code of 256 or more missing from the table
		/// gives "&lt;&lt;ERROR!!!&gt;&gt;".
		/// </summary>
		public static string GetTokenName(int tk)
		{
			if (tk < (int)TOKEN_ENUM.TK_ENDOFSCRIPT)
			{
				string ret = "" + (char)tk;
				return ret;
			}
			
			for (int i = 0; i < TOKEN_NAMES.Length; i++)
			{
				if (tk == TOKEN_NAMES[i].id)
				{
					return TOKEN_NAMES[i].name;
				}
			}

			return "<<ERROR!!!>>";
		}

		// global data for token names
        public static TokenName[] TOKEN_NAMES = new TokenName[]{
			new TokenName (256, "end-of-script"),
			new TokenName (257, "<<"),
			new TokenName (258, ">>"),
			new TokenName (259, "++"),
			new TokenName (260, "--"),
			new TokenName (261, "&&"),
			new TokenName (262, "||"),
			new TokenName (263, "<="),
			new TokenName (264, ">="),
			new TokenName (265, "=="),
			new TokenName (266, "!="),
			new TokenName (267, "+="),
			new TokenName (268, "-="),
			new TokenName (269, "*="),
			new TokenName (270, "/="),
			new TokenName (271, "%="),
			new TokenName (272, ".="),
			new TokenName (273, "&="),
			new TokenName (274, "|="),
			new TokenName (275, "^="),
			new TokenName (276, "<<="),
			new TokenName (277, ">>="),
			new TokenName (278, "if"),
			new TokenName (279, "else"),
			new TokenName (280, "for"),
			new TokenName (281, "while"),
			new TokenName (282, "do"),
			new TokenName (283, "continue"),
			new TokenName (284, "break"),
			new TokenName (285, "function"),
			new TokenName (286, "return"),
			new TokenName (287, "var"),
			new TokenName (288, "prototype"),
			new TokenName (289, "exit"),
			new TokenName (290, "identifier"),
			new TokenName (291, "constant")
		};
	}
}
