/*
 * Abstract base for log outputs: each subclass decides through Accepts which values it takes,
 * writes messages and creates a LogSession, while construction runs the shared bootstrap and
 * static members expose a stored instance.
 */
using Sessions;

namespace Tracing
{
    internal abstract class LogSink
    {
        internal static object Instance;
        protected LogSink()
        {
            EnsureInitialized();
        }
        internal static void EnsureInitialized()
        {
            Startup.AppBootstrap.Initialize();
        }
        internal static bool HasNoInstance() => Instance == null;

        internal static LogSink GetInstance() => (LogSink) Instance;
        internal abstract bool Accepts(string value);
        internal abstract void Write(string message);
        internal abstract LogSession CreateSession();
    }
}
