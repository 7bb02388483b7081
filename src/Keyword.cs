/*
 * Record pairing a reserved word's name and precomputed hash with its token id, plus the list of
 * token ids that the lexer turns into keyword entries.
 */
namespace BrasaTor
{
  public class Keyword
  {
    public string name;
    public int hash;
    public int tk;
    public Keyword()
    {
      tk = 0;
      hash = 0;
    }

		//tokens of the reserved words, the block between TK_SHREQUAL and TK_ID
		public static int[] KEYWORD_TOKENS = {(int)TOKEN_ENUM.TK_IF, (int)TOKEN_ENUM.TK_ELSE,
				(int)TOKEN_ENUM.TK_FOR, (int)TOKEN_ENUM.TK_WHILE, (int)TOKEN_ENUM.TK_DO,
				(int)TOKEN_ENUM.TK_CONTINUE, (int)TOKEN_ENUM.TK_BREAK, (int)TOKEN_ENUM.TK_FUNC,
				(int)TOKEN_ENUM.TK_RETURN, (int)TOKEN_ENUM.TK_VAR, (int)TOKEN_ENUM.TK_PROTOTYPE,
				(int)TOKEN_ENUM.TK_EXIT};
  };
}
