using System;
using System.IO;
using BrasaTor;
using HatTimer;

namespace RunScript
{
  // hands the script file to the compiler one character at a time
  public class FileInputter : Inputter
  {
    private string text;
    private int pos;

    public FileInputter( string path )
    {
      text = File.ReadAllText( path );
      pos = 0;
    }

    public override int ReadChar()
    {
      if ( pos >= text.Length )
        return Globals.ENDOFSCRIPT;
      return text[pos++];
    }
  }

  // writes each line of the script to the console
  public class ConsoleOutputter : Outputter
  {
    public override int Write( string line )
    {
      Console.WriteLine( line );
      return 1;
    }
  }

  public class Program
  {
    // print(...): writes its arguments as one line
    public static int Print( State s, int lparams, object user )
    {
      string line = "";
      for ( int i = 0; i < lparams; ++i )
        line = s.Pop().GetStr() + line;
      s.Output( line );
      s.Push( new Value( "" ) );
      return 1;
    }

    public static int Main( string[] args )
    {
      State s = new State();
      s.AddFunc( "print", Print, 0, PARAM_LIMIT.PARAMS_MIN, null );
      if ( s.Create( new FileInputter( args[0] ), new ConsoleOutputter(), null ) == 0 )
        return 1;

      HPTimer timer = new HPTimer();
      timer.Start();
      while ( s.Step( 1000 ) != 0 )
      {
      }
      timer.Stop();
      Console.WriteLine( "Ran in " + timer.TimeElapsed + " s" );
      return 0;
    }
  }
}
