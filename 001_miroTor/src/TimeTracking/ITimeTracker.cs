/*
 * Reports timing figures: a settable start offset, counts, elapsed, idle, uptime, minimum,
 * average, maximum and total durations, and a load factor.
 */
using System;

namespace TimeTracking
{
  internal interface ITimeTracker
  {
    /// <summary>
    /// Try pattern: the returned bool says whether next holds a result.
    /// </summary>
    bool TryGetNextTime(DateTime from, out DateTime next);



    void SetStartOffset(TimeSpan offset);



    TimeSpan GetStartOffset();



    int GetTickCount();



    int GetSampleCount();



    int GetSlotIndex();



    int GetRetryCount();

    TimeSpan GetElapsed();

    TimeSpan GetIdleTime();

    TimeSpan GetUptime();

    TimeSpan GetMinTime();

    TimeSpan GetTotalTime();

    TimeSpan GetAverageTime();

    TimeSpan GetMaxTime();

    double GetLoadFactor();
  }
}
