/*
 * Routes log messages to up to two outputs chosen once at construction: a tagged window message
 * through the trace writer, and a line appended to a resolved file. The constructor runs the
 * shared bootstrap, resets the fields and calls Configure, which asks the registry checker two
 * things under its base key path: whether the user flag is set, and which file path to use. Both
 * notification methods lead into WriteEntry, and the alert path first appends the process and
 * thread IDs. WriteEntry sends to the trace writer if one exists, then calls AppendToFileWithRetry
 * when the path is a non-empty string. The static members wrap framework and helper calls behind
 * object-typed parameters.
 */
using System;
using LoggerConfiguration = RegistryProbes.RegistryChecker;
using TraceWriter = WindowMessaging.WindowMessenger;

namespace FileLogging
{
    internal class FileLogger : Notifications.INotificationSink
    {
        private object traceWriter;
        /// <summary>
        /// Holds the last position written; it starts at -1 and changes only when a caller passes a
        /// value other than -1.
        /// </summary>
        internal int Position;
        internal object FilePath;
        internal bool IsActive;
        private static object instance;
        internal FileLogger()
        {
            EnsureInitialized();
            this.traceWriter = null;
            this.Position = -1;
            this.FilePath = null;
            this.IsActive = false;
            this.Configure();
        }
        void Notifications.INotificationSink.PostNotice(int position, string message)
        {
            this.WriteEntry(position, message);
        }
        void Notifications.INotificationSink.PostAlert(int position, string message)
        {
            this.WriteWithThreadInfo(position, message);
        }
        private void Configure()
        {
            LoggerConfiguration configuration = new LoggerConfiguration(this);
            // The same base key path feeds both the flag check and the file path lookup, so both
            // outputs come from one key.
            bool enabled = configuration.IsUserFlagSet(configuration.BaseKeyPath());
            if (enabled)
            {
                this.traceWriter = new TraceWriter();
            }
            this.FilePath = configuration.ResolveDailyFilePath(configuration.BaseKeyPath());
            // IsActive only reports whether any output exists; WriteEntry does not read it and
            // checks each output on its own.
            this.IsActive = (this.traceWriter != null || this.FilePath != null);
        }
        internal void WriteEntry(int position, string message)
        {
            // -1 means keep the previous position: after a call with 7, a call with -1 writes with
            // 7 again, and before any real position is given the entry carries -1.
            if (position != -1)
            {
                this.Position = position;
            }
            if (this.traceWriter != null)
            {
                ((TraceWriter) this.traceWriter).SendTaggedMessage(this.Position, message);
            }
            // The file step runs only for a non-null, non-empty path, and the trace writer has
            // already received the message either way.
            if (!((this.FilePath != null) && (((string) this.FilePath).Length > 0)))
            {
                return;
            }
            this.AppendToFileWithRetry((string) this.FilePath, this.Position, message);
        }
        internal void WriteWithThreadInfo(int position, string message)
        {
            // Two looked-up separators come before the process ID and the managed thread ID, so
            // alerts from different processes or threads can be told apart in the same output.
            message = message + (string) LookupString(784) + System.Diagnostics.Process.GetCurrentProcess().Id.ToString() + (string) LookupString(808) + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
            this.WriteEntry(position, message);
        }
        internal void AppendToFileWithRetry(string path, int position, string message)
        {
            // num counts attempts, capped at three; flag becomes true once a line is written,
            // which ends the loop after the first success.
            int num = 0;
            System.IO.StreamWriter streamWriter = null;
            bool flag;
            // The catch wraps the whole loop, so an exception from AppendText or the write drops
            // any remaining attempts and is swallowed, and the caller is never told that the entry
            // was lost.
            try
            {
                flag = false;
                while (num < 3 && !flag)
                {
                    // Each attempt opens the file in append mode, creating it if absent, and
                    // closes the writer within the same attempt, so the file is not held open
                    // between entries.
                    streamWriter = System.IO.File.AppendText(path);
                    try
                    {
                        if (streamWriter != null)
                        {
                            try
                            {
                                DateTime now = DateTime.Now;
                                // Hour, minute and second share one looked-up number format and
                                // milliseconds use another; the four values then fill the
                                // looked-up template.
                                string time = string.Format((string) LookupString(834), new object[]
                                {
                                    now.Hour.ToString((string) LookupString(868)),
                                    now.Minute.ToString((string) LookupString(868)),
                                    now.Second.ToString((string) LookupString(868)),
                                    now.Millisecond.ToString((string) LookupString(880))
                                });
                                // The position is formatted with invariant culture, so the number
                                // reads the same whatever the machine's regional settings.
                                string text = (string) LookupString(896) + time + (string) LookupString(902) + position.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + (string) LookupString(910) + message;
                                streamWriter.WriteLine(text);
                                flag = true;
                            }
                            finally
                            {
                                streamWriter.Close();
                            }
                        }
                        else
                        {
                            // Reached only when AppendText yields null; it waits 50 ms before the
                            // next of the three attempts.
                            System.Threading.Thread.Sleep(50);
                        }
                    }
                    finally
                    {
                        if (streamWriter != null)
                        {
                            streamWriter.Dispose();
                        }
                    }
                    num++;
                }
            }
            catch
            {
            }
        }

        internal static void EnsureInitialized()
        {
            Startup.AppBootstrap.Initialize();
        }
        internal static bool IsInstanceNull() => instance == null;

        internal static FileLogger GetInstance() => (FileLogger) instance;

        /// <summary>
        /// Each of these static helpers casts its object arguments to the concrete type and makes
        /// one call, matching the steps used by Configure, WriteEntry and AppendToFileWithRetry.
        /// </summary>
        internal static bool ShouldRecord(object configuration, object name) => ((LoggerConfiguration) configuration).IsUserFlagSet((string) name);

        internal static object GetFilePath(object configuration) => ((LoggerConfiguration) configuration).BaseKeyPath();

        internal static object OpenWriter(object configuration, object name) => ((LoggerConfiguration) configuration).ResolveDailyFilePath((string) name);

        internal static void WriteToSink(object writer, int position, object message) => ((TraceWriter) writer).SendTaggedMessage(position, (string) message);

        internal static int GetPathLength(object path) => ((string) path).Length;

        /// <summary>
        /// Format templates, number formats and separators used above all come from the resource
        /// table by index.
        /// </summary>
        internal static object LookupString(int index)
        {
            return TokenStore.ResourceStrings.GetString(index);
        }

        internal static object GetCurrentProcess()
        {
            return System.Diagnostics.Process.GetCurrentProcess();
        }

        internal static int GetProcessId(object process) => ((System.Diagnostics.Process) process).Id;

        internal static object GetCurrentThread()
        {
            return System.Threading.Thread.CurrentThread;
        }

        internal static int GetManagedThreadId(object thread) => ((System.Threading.Thread) thread).ManagedThreadId;

        internal static object ConcatStrings(object parts)
        {
            return string.Concat((string[]) parts);
        }

        internal static object OpenAppendWriter(object path)
        {
            return System.IO.File.AppendText((string) path);
        }

        internal static System.DateTime GetNow()
        {
            return System.DateTime.Now;
        }

        internal static object FormatString(object format, object args)
        {
            return string.Format((string) format, (object[]) args);
        }

        internal static void WriteTextLine(object writer, object line) => ((System.IO.TextWriter) writer).WriteLine((string) line);

        internal static void CloseWriter(object writer) => ((System.IO.TextWriter) writer).Close();

        internal static void Pause(int milliseconds)
        {
            System.Threading.Thread.Sleep(milliseconds);
        }

        internal static void DisposeWriter(object writer) => ((System.IDisposable) writer).Dispose();
    }
}
