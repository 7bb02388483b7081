namespace BrasaTor
{
  //receives the lines written by a script
  public class Outputter
  {
    /// <summary>
    /// The base version discards the line and always returns 0.
    /// </summary>
    public virtual int Write( string line )
    {
      return 0;
    }
  }
}
