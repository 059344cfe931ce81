/* Stand-in for the two Kernel32.dll functions that HiPerfTimer calls, which Linux lacks: the
 * performance counter is the monotonic clock in nanoseconds. src/App.config maps Kernel32.dll
 * here. */
#include <time.h>

int QueryPerformanceFrequency(long long *frequency)
{
    *frequency = 1000000000LL;
    return 1;
}

int QueryPerformanceCounter(long long *count)
{
    struct timespec now;
    if (clock_gettime(CLOCK_MONOTONIC, &now) != 0)
        return 0;
    *count = (long long)now.tv_sec * 1000000000LL + now.tv_nsec;
    return 1;
}
