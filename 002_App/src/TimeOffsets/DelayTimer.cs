using System;
using TimeOffsets;



namespace TimeOffsets
{
    /// <summary>
    /// Converts a CodecState timeout profile, given in seconds, into TimeSpans, and passes the rest
    /// of the IClock queries through to an IMetrics source.
    /// </summary>
    class DelayTimer : App.Config.IClock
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

        private Metrics.IMetrics metricsSource;
        private Text.Base64.State.CodecState timeouts;

        /// <summary>
        /// With this constructor every TimeSpan timeout stays zero and both counters stay at -1.
        /// </summary>
        internal DelayTimer(Metrics.IMetrics source)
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

        internal DelayTimer(Text.Base64.State.CodecState settings, Metrics.IMetrics source)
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
            PrimaryTimeout = new TimeSpan(ticksPerSecond * settings.FirstField);

            SetFallbackTimeout(settings.SecondField);

            RenewalTimeout = new TimeSpan(ticksPerSecond * settings.ThirdField);
            RenewalWindow = new TimeSpan(ticksPerSecond * settings.FourthField);
            RetryInterval = new TimeSpan(ticksPerSecond * settings.FifthField);
            RetryTimeout = new TimeSpan(ticksPerSecond * settings.SixthField);
            // MaxTimeout is always zero in both constructors.
            MaxTimeout = new TimeSpan(0);

            // 1000 * FirstField, for example FirstField = 300 gives 300000; int overflow would start above
            // about 2,147,483 seconds.
            WarningSeconds = 1000 * settings.FirstField;
            GraceSeconds = 1000 * settings.SeventhField;
        }


        internal void SetFallbackTimeout(int seconds)
        {
            FallbackTimeout = new TimeSpan(ticksPerSecond * seconds);
        }



        /// <summary>
        /// Ratio, hour and minute come from the metrics source, so it must not be null; with
        /// ServiceSettings these are BackoffSeconds, WarningDays and PoolSize.
        /// </summary>
        double App.Config.IClock.GetRatio()
        {
            return metricsSource.GetAverage();
        }

        int App.Config.IClock.GetHour()
        {
            return metricsSource.GetMaximum();
        }

        int App.Config.IClock.GetMinute()
        {
            return metricsSource.GetCounter();
        }

        int App.Config.IClock.GetSecond()
        {
            return WarningSeconds;
        }

        int App.Config.IClock.GetMillisecond()
        {
            return GraceSeconds;
        }

        void App.Config.IClock.Adjust(TimeSpan offset)
        {
            AccumulateOffset(offset);
        }

        TimeSpan App.Config.IClock.GetOffset()
        {
            return GetAccumulatedOffset();
        }

        bool App.Config.IClock.TryAdvance(DateTime time, out DateTime adjusted)
        {
            return TryAdjustToOffset(time, out adjusted); ;
        }

        TimeSpan App.Config.IClock.GetElapsed()
        {
            return PrimaryTimeout;
        }

        TimeSpan App.Config.IClock.GetRemaining()
        {
            return FallbackTimeout;
        }

        TimeSpan App.Config.IClock.GetDelay()
        {
            return RenewalTimeout;
        }

        TimeSpan App.Config.IClock.GetTimeout()
        {
            return RenewalWindow;
        }

        TimeSpan App.Config.IClock.GetInterval()
        {
            return RetryInterval;
        }

        TimeSpan App.Config.IClock.GetDuration()
        {
            return RetryTimeout;
        }

        TimeSpan App.Config.IClock.GetPeriod()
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
