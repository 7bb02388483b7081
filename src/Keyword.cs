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
		public static int[] KEYWORD_TOKENS = {278, 279, 280, 281, 282, 283,
				284, 285, 286, 287, 288, 289};
  };
}
