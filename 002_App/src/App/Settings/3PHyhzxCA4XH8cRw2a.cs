/*
 * FileLogWriter sends leveled log messages to up to two destinations chosen once at construction:
 * a WindowMessenger, created when a registry user flag is set, and a log file whose path the
 * registry checker resolves. Both the ILogger and INotificationSink entry points end in
 * FlushPending, and the error and alert variants first append the process and thread IDs. A level
 * of -1 reuses the previous level. File appends are tried up to three times and never raise
 * exceptions. LogWriterBase is an abstract base whose constructor runs the application bootstrap
 * and which exposes a static Instance slot.
 */
using System;
using System.Threading;

namespace App.Settings
{
    /// <summary>
    /// Subclasses supply TryLog, Log and CreateSink; the base constructor runs the bootstrap before
    /// any subclass constructor body.
    /// </summary>
    internal abstract class LogWriterBase
    {
        /// <summary>
        /// Untyped slot: GetInstance casts it, so a non-null value that is not a LogWriterBase
        /// makes GetInstance throw InvalidCastException.
        /// </summary>
        internal static object Instance;

        internal abstract bool TryLog(string p0);

        internal abstract void Log(string p0);

        internal abstract SystemInventory.SystemInfoCollector CreateSink();

        protected LogWriterBase()
        {
            Startup.AppBootstrap.Initialize();
        }

        internal static bool IsInstanceUnset()
        {
            return Instance == null;
        }

        internal static LogWriterBase GetInstance()
        {
            return (LogWriterBase)Instance;
        }
    }
}

namespace FileLogging
{
    using System.IO;

    internal class FileLogWriter : Logging.ILogger, Notifications.INotificationSink
    {
        /// <summary>
        /// Set to a WindowMessenger only when the registry flag is set; while null, FlushPending
        /// skips the message path.
        /// </summary>
        private object sink;
        /// <summary>
        /// Starts at -1 and is replaced only by a level other than -1, so callers can pass -1 to
        /// reuse the last level.
        /// </summary>
        internal int lastLevel;
        /// <summary>
        /// Holds the file path returned by ResolveSetting; when it is null or empty, no file output
        /// happens.
        /// </summary>
        internal object pendingMessage;
        internal bool isActive;
        internal static object Instance;

        internal FileLogWriter()
        {
            // The bootstrap runs first, then the fields are reset to defaults before LoadSettings
            // fills sink and pendingMessage.
            EnsureInitialized();
            sink = null;
            lastLevel = -1;
            pendingMessage = null;
            isActive = false;
            LoadSettings();
        }

        void Logging.ILogger.LogMessage(int level, string message)
        {
            FlushPending(level, message);
        }

        void Logging.ILogger.LogError(int level, string message)
        {
            WriteWithProcessInfo(level, message);
        }

        void Notifications.INotificationSink.PostNotice(int level, string message)
        {
            FlushPending(level, message);
        }

        void Notifications.INotificationSink.PostAlert(int level, string message)
        {
            WriteWithProcessInfo(level, message);
        }

        private void LoadSettings()
        {
            RegistryProbes.RegistryChecker checker = new RegistryProbes.RegistryChecker(this);
            bool available = TryOpen(checker, GetKey(checker));
            if (available)
            {
                sink = new WindowMessaging.WindowMessenger();
            }
            // The file path is resolved whatever the flag says, so file logging can be on while
            // window messaging is off.
            pendingMessage = ResolveSetting(checker, checker.BaseKeyPath());
            isActive = sink != null || pendingMessage != null;
        }

        internal void FlushPending(int level, string message)
        {
            // Example: FlushPending(3, a) then FlushPending(-1, b) writes both messages with level
            // 3.
            if (level != -1)
            {
                lastLevel = level;
            }
            // Both destinations get the same level and message; one being active does not stop the
            // other.
            if (sink != null)
            {
                WriteEntry(sink, lastLevel, message);
            }
            if (pendingMessage != null && ((string)pendingMessage).Length > 0)
            {
                AppendToFile((string)pendingMessage, lastLevel, message);
            }
        }

        internal void WriteWithProcessInfo(int level, string message)
        {
            // The process ID and managed thread ID are joined to the message with looked-up
            // separator strings before normal dispatch.
            message = (string)ConcatStrings(new string[] { message, (string)LookupString(784),
                GetProcessId(GetCurrentProcess()).ToString(),
                (string)LookupString(808), GetThreadId(
                Thread.CurrentThread).ToString() });
            FlushPending(level, message);
        }

        internal void AppendToFile(string path, int level, string message)
        {
            // Any exception, such as an IO failure on a locked file, ends the method quietly
            // without further attempts, because the catch is outside the loop.
            try
            {
                bool written = false;
                // At most three attempts; the loop stops as soon as one line is written.
                for (int attempt = 0; attempt < 3 && !written; attempt++)
                {
                    StreamWriter writer = (StreamWriter)OpenAppendWriter(path);
                    try
                    {
                        if (writer != null)
                        {
                            try
                            {
                                // Hour, minute and second share one number format, milliseconds
                                // use another, and the four parts then fill a looked-up format
                                // string.
                                DateTime now = GetNow();
                                object[] parts = new object[4];
                                parts[0] = now.Hour.ToString((string)LookupString(868));
                                parts[1] = now.Minute.ToString((string)LookupString(868));
                                parts[2] = now.Second.ToString((string)LookupString(868));
                                parts[3] = now.Millisecond.ToString((string)LookupString(880));
                                string time = (string)FormatString(LookupString(834), parts);
                                // The level is formatted with invariant number info, so the file
                                // text does not change with the current culture.
                                string line = (string)ConcatStrings(new string[] { (string)LookupString(896), time, (string)LookupString(902), level.ToString(
                                    (IFormatProvider)GetInvariantFormat()),
                                    (string)LookupString(910), message });
                                WriteLineTo(writer, line);
                                written = true;
                            }
                            finally
                            {
                                CloseWriter(writer);
                            }
                        }
                        else
                        {
                            // Only reached when AppendText returned null; waits 50 ms before the
                            // next attempt.
                            Pause(50);
                        }
                    }
                    finally
                    {
                        // The writer is both closed in the inner finally and disposed here, after
                        // each attempt that opened one.
                        if (writer != null)
                        {
                            DisposeObject(writer);
                        }
                    }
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

        internal static bool IsFileLoggerUnset()
        {
            return Instance == null;
        }

        internal static FileLogWriter GetFileLogger()
        {
            return (FileLogWriter)Instance;
        }

        /// <summary>
        /// Returns the checker's base key path, which LoadSettings passes to TryOpen.
        /// </summary>
        internal static object GetKey(object checker)
        {
            return ((RegistryProbes.RegistryChecker)checker).BaseKeyPath();
        }

        internal static bool TryOpen(object checker, object key)
        {
            return ((RegistryProbes.RegistryChecker)checker).IsUserFlagSet((string)key);
        }

        internal static object ResolveSetting(object checker, object key)
        {
            return ((RegistryProbes.RegistryChecker)checker).ResolveDailyFilePath((string)key);
        }

        internal static void WriteEntry(object target, int level, object message)
        {
            ((WindowMessaging.WindowMessenger)target).SendTaggedMessage(level, (string)message);
        }

        /// <summary>
        /// Every string fragment this class writes, apart from the message and the numbers, comes
        /// from this lookup by numeric id.
        /// </summary>
        internal static object LookupString(int id)
        {
            return uBmkBnHkmIGY0C86eGl.ResourceLookup.RVJCSRliqt(id);
        }

        internal static object GetCurrentProcess()
        {
            return System.Diagnostics.Process.GetCurrentProcess();
        }

        internal static int GetProcessId(object process)
        {
            return ((System.Diagnostics.Process)process).Id;
        }

        internal static int GetThreadId(object thread)
        {
            return ((System.Threading.Thread)thread).ManagedThreadId;
        }

        internal static object ConcatStrings(object values)
        {
            return string.Concat((string[])values);
        }

        internal static object OpenAppendWriter(object path)
        {
            return System.IO.File.AppendText((string)path);
        }

        internal static System.DateTime GetNow()
        {
            return System.DateTime.Now;
        }

        internal static object FormatString(object format, object args)
        {
            return string.Format((string)format,
                (object[])args);
        }

        internal static object GetInvariantFormat()
        {
            return System.Globalization.NumberFormatInfo.InvariantInfo;
        }

        internal static void WriteLineTo(object writer, object line)
        {
            ((System.IO.TextWriter)writer).WriteLine((string)line);
        }

        internal static void CloseWriter(object writer)
        {
            ((System.IO.TextWriter)writer).Close();
        }

        internal static void Pause(int milliseconds)
        {
            System.Threading.Thread.Sleep(milliseconds);
        }

        internal static void DisposeObject(object value)
        {
            ((System.IDisposable)value).Dispose();
        }
    }
}
