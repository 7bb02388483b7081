/* Stand-in for Windows' Kernel32.dll on other systems: only the two calls that
   HatTimer.HPTimer makes, answered from the monotonic clock in nanoseconds. */
#include <time.h>

int QueryPerformanceFrequency( long long *frequency )
{
  *frequency = 1000000000LL;
  return 1;
}

int QueryPerformanceCounter( long long *count )
{
  struct timespec ts;
  clock_gettime( CLOCK_MONOTONIC, &ts );
  *count = ( long long )ts.tv_sec * 1000000000LL + ts.tv_nsec;
  return 1;
}
