using System;
using TimeOffsets;



namespace TimeOffsets
{
    /// <summary>
    /// Converts a Metrics2 timeout profile, given in seconds, into TimeSpans, and passes the rest
    /// of the ITimeTracker queries through to an IMetricsSource.
    /// </summary>
    class ClockSource : TimeTracking.ITimeTracker
    {
        private DateTime startTime;
        private DateTime startTimeUtc;
        private TimeSpan accumulatedOffset;

        /// <summary>
        /// -1 means no profile was given; the settings constructor sets both to milliseconds, not
        /// seconds.
        /// </summary>
        internal int WarningSeconds;
        internal int GraceSeconds;
        internal TimeSpan PrimaryTimeout;
        internal TimeSpan FallbackTimeout;
        internal TimeSpan RenewalTimeout;
        internal TimeSpan RenewalWindow;
        internal TimeSpan RetryInterval;
        internal TimeSpan RetryTimeout;
        internal TimeSpan MaxTimeout;
        /// <summary>
        /// TimeSpan ticks per second (100 ns ticks); every seconds value is multiplied by it, for
        /// example 300 s gives 3,000,000,000 ticks.
        /// </summary>
        internal long ticksPerSecond;

        private Metrics.IMetricsSource metricsSource;
        private Counters.Metrics2 timeouts;

        /// <summary>
        /// With this constructor every TimeSpan timeout stays zero and both counters stay at -1.
        /// </summary>
        internal ClockSource(Metrics.IMetricsSource source)
        {
            startTime = new DateTime(0);
            startTimeUtc = new DateTime(0);
            accumulatedOffset = new TimeSpan(0);
            
            WarningSeconds = -1;
            GraceSeconds = -1;
            ticksPerSecond = 10000000;
            
            metricsSource = null;
            timeouts = null;
            metricsSource = source;
            // Start is taken as local time, and its UTC form is derived from that same instant, so
            // the two always agree.
            startTime = DateTime.Now;
            startTimeUtc = startTime.ToUniversalTime();
        }

        internal ClockSource(Counters.Metrics2 settings, Metrics.IMetricsSource source)
        {
            startTime = new DateTime(0);
            startTimeUtc = new DateTime(0);
            accumulatedOffset = new TimeSpan(0);

            WarningSeconds = -1;
            GraceSeconds = -1;
            ticksPerSecond = 10000000;

            metricsSource = null;
            timeouts = null;

            metricsSource = source;
            startTime = DateTime.Now;
            startTimeUtc = startTime.ToUniversalTime();


            timeouts = settings;

            // Multiplying as long avoids int overflow; 7200 s gives 72,000,000,000 ticks, which
            // would not fit in an int.
            PrimaryTimeout = new TimeSpan(ticksPerSecond * settings.Left);

            SetFallbackTimeout(settings.Top);

            RenewalTimeout = new TimeSpan(ticksPerSecond * settings.Right);
            RenewalWindow = new TimeSpan(ticksPerSecond * settings.Bottom);
            RetryInterval = new TimeSpan(ticksPerSecond * settings.Width);
            RetryTimeout = new TimeSpan(ticksPerSecond * settings.Height);
            // MaxTimeout is always zero in both constructors.
            MaxTimeout = new TimeSpan(0);

            // 1000 * Left, for example Left = 300 gives 300000; int overflow would start above
            // about 2,147,483 seconds.
            WarningSeconds = 1000 * settings.Left;
            GraceSeconds = 1000 * settings.Spacing;
        }


        internal void SetFallbackTimeout(int seconds)
        {
            FallbackTimeout = new TimeSpan(ticksPerSecond * seconds);
        }



        /// <summary>
        /// Ratio, tick count and sample count come from the metrics source, so it must not be null;
        /// with LicenceSettings these are BackoffFactor, WarningDays and GraceDays.
        /// </summary>
        double TimeTracking.ITimeTracker.GetRatio()
        {
            return metricsSource.GetRatio();
        }

        int TimeTracking.ITimeTracker.GetTickCount()
        {
            return metricsSource.GetSeverity();
        }

        int TimeTracking.ITimeTracker.GetSampleCount()
        {
            return metricsSource.GetLevel();
        }

        int TimeTracking.ITimeTracker.GetSlotIndex()
        {
            return WarningSeconds;
        }

        int TimeTracking.ITimeTracker.GetRetryCount()
        {
            return GraceSeconds;
        }

        void TimeTracking.ITimeTracker.AddOffset(TimeSpan offset)
        {
            AccumulateOffset(offset);
        }

        TimeSpan TimeTracking.ITimeTracker.GetStartOffset()
        {
            return GetAccumulatedOffset();
        }

        bool TimeTracking.ITimeTracker.TryGetNextTime(DateTime time, out DateTime adjusted)
        {
            return TryAdjustToOffset(time, out adjusted); ;
        }

        TimeSpan TimeTracking.ITimeTracker.GetElapsed()
        {
            return PrimaryTimeout;
        }

        TimeSpan TimeTracking.ITimeTracker.GetIdleTime()
        {
            return FallbackTimeout;
        }

        TimeSpan TimeTracking.ITimeTracker.GetUptime()
        {
            return RenewalTimeout;
        }

        TimeSpan TimeTracking.ITimeTracker.GetRenewalWindow()
        {
            return RenewalWindow;
        }

        TimeSpan TimeTracking.ITimeTracker.GetTotalTime()
        {
            return RetryInterval;
        }

        TimeSpan TimeTracking.ITimeTracker.GetAverageTime()
        {
            return RetryTimeout;
        }

        TimeSpan TimeTracking.ITimeTracker.GetMaxTime()
        {
            return MaxTimeout;
        }



        internal void AccumulateOffset(TimeSpan offset)
        {
            accumulatedOffset = accumulatedOffset + offset;
        }

        internal TimeSpan GetAccumulatedOffset()
        {
            return accumulatedOffset;
        }

        /// <summary>
        /// A time already in the past becomes "now" without the offset; a future time gets the
        /// accumulated offset added. Always returns true.
        /// </summary>
        internal bool TryAdjustToOffset(DateTime time, out DateTime adjusted)
        {
            bool success = false;
            DateTime now = DateTime.Now;

            if (time < now)
            {
                adjusted = now;
            }
            else
            {
                adjusted = time + accumulatedOffset;
            }

            success = true;


            return success;
        }
    }
}
