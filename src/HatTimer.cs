using System.ComponentModel;

namespace HatTimer
{
  public class HPTimer
  {
    // Variables for internal use.
    private long startTime;
    private long stopTime;
    private long frequency;

    // Module for Win32 QueryPerformanceCounter function.
    [System.Runtime.InteropServices.DllImport( "Kernel32.dll" )]
    private static extern bool QueryPerformanceCounter( out long lpPerformanceCount );
    // Module for Win32 QueryPerformanceFrequency function.
    [System.Runtime.InteropServices.DllImport( "Kernel32.dll" )]
    private static extern bool QueryPerformanceFrequency( out long lpFrequency );

    // Constructor
    public HPTimer()
    {
      startTime = 0;
      stopTime = 0;
      lastFrameTime = 0;
      avStartTime = 0;
      avTime = 0;
      averageFrameTime = 0;

      // Check whether this machine supports high performance timer.
      if ( QueryPerformanceFrequency( out frequency ) == false )
      {
        // high performance timer not supported 
        throw new Win32Exception();
      }
    } // Constructor

    // Start timer.
    public void Start()
    {
      // Yield current thread.
      System.Threading.Thread.Sleep( 0 );
      // The yield comes before the counter read, so time spent yielding is not counted in the
      // measured interval.
      QueryPerformanceCounter( out startTime );
    }

    // Stop timer.
    public void Stop()
    {
      QueryPerformanceCounter( out stopTime );
      lastFrameTime = TimeElapsed;

      // Refreshes at most once per second of counter time and takes the latest single frame time,
      // not a mean. avStartTime starts at 0, so the first refresh happens as soon as the raw
      // counter has passed one second.
      if ( ( ( double )( stopTime - avStartTime ) / frequency ) >= 1.0 )
      {
        averageFrameTime = lastFrameTime;
        avStartTime = stopTime;
      }
    } // End Stop

    // Returns the frame time (in seconds) sampled by Stop() at most once per second.
    public double AverageFrameTime
    {
      get
      {
        return averageFrameTime;
      }
    }

    // Returns the time between Start and the last Stop in seconds.
    public double LastFrameTime
    {
      get
      {
        return lastFrameTime;
      }
    }
    long avStartTime;
    long avTime;
    double averageFrameTime;
    double lastFrameTime;

    // Time elapsed between Start and Stop in seconds.
    public double TimeElapsed
    {
      get
      {
        // Ticks divided by ticks per second, e.g. 2,500,000 ticks at a frequency of 10,000,000 is
        // 0.25 s.
        return ( ( double )( stopTime - startTime ) / frequency );
      }
    }

    // Returns the current elapsed time in seconds.
    public double CurrentTime
    {
      get
      {
        long currentTime;
        QueryPerformanceCounter( out currentTime );
        // The raw counter is divided without subtracting startTime, so this is time since the
        // counter's own origin, not since Start.
        return ( ( double )( currentTime ) / frequency );
      }
    }

  } // End HPTimer

}
