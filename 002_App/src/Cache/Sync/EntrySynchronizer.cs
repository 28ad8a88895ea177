using App.Configuration2;
using Logging;
using Queue;
using PathMapping;

namespace Cache.Sync
{
    /// <summary>
    /// Holds the entry synchronisation that the dispatcher starts when the host's configuration
    /// enables it; what it synchronises is in no file, and it is never enabled (AppConfigurator).
    /// </summary>
    internal partial class EntrySynchronizer
    {
        private ILogger logger;
        private AsyncInvoker invoker;
        private PathMapper mapper;
        private IQueue queue;
        internal bool IsEnabled;

        internal EntrySynchronizer(ILogger logger, AsyncInvoker invoker, PathMapper mapper, IQueue queue, bool enabled)
        {
            this.logger = logger;
            this.invoker = invoker;
            this.mapper = mapper;
            this.queue = queue;
            IsEnabled = enabled;
        }

        internal void Stop()
        {
            IsEnabled = false;
        }
    }
}
