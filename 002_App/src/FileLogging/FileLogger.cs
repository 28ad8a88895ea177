/*
 * Sends log lines to up to two outputs, both chosen once at construction: a window messenger and a
 * text file that is appended to. The two interface methods both go through Dispatch, one directly
 * and one after DecorateMessage adds process and thread ids. Dispatch remembers the last level
 * that was not -1. File writes are retried up to three times, and all of their exceptions are
 * swallowed.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace FileLogging
{
    internal class FileLogger : oZPo8F0vf9JSdkslmx.Logger
    {
        private object messenger;
        internal int currentLevel;
        internal object logFilePath;
        internal bool hasOutput;

        internal FileLogger()
        {
            messenger = null;
            // This stays -1 until a call passes another level.
            currentLevel = -1;
            logFilePath = null;
            hasOutput = false;
            InitializeOutputs();
        }

        void oZPo8F0vf9JSdkslmx.Logger.OCX8NCdjlJ(int level, string message)
        {
            Dispatch(level, message);
        }

        void oZPo8F0vf9JSdkslmx.Logger.xW78kwAvLK(int level, string message)
        {
            DecorateMessage(level, message);
        }

        private void InitializeOutputs()
        {
            cKIQMJCyRPp2lAWFaAs.LicenseProvider provider = new cKIQMJCyRPp2lAWFaAs.LicenseProvider(this);
            // Both lookups pass the same string from SYT1uBflsE. The first decides whether a
            // messenger is created, and the second returns the file path, which may be null.
            bool useMessenger = provider.pCv1r9m4j4((string)provider.SYT1uBflsE());
            if (useMessenger)
            {
                messenger = new WindowMessaging.WindowMessenger();
            }
            logFilePath = provider.xQ11pSgXM8((string)provider.SYT1uBflsE());

            // An empty but non-null path still counts as output here, though Dispatch skips it.
            hasOutput = (messenger != null || logFilePath != null);
        }

        internal void Dispatch(int level, string message)
        {
            // A level of -1 reuses the previous level. For example, Dispatch(3, "a") then
            // Dispatch(-1, "b") sends "b" at level 3.
            if (level != -1)
                currentLevel = level;

            if (messenger != null)
            {
                ((WindowMessaging.WindowMessenger)messenger).SendTaggedMessage(currentLevel, message);
            }

            if (logFilePath != null && ((string)logFilePath).Length > 0)
            {
                AppendToFile((string)logFilePath, currentLevel, message);
            }
        }

        internal void DecorateMessage(int level, string message)
        {
            // For example, "x" from process 10, thread 4 becomes "x [PID:10 TID:4".
            Dispatch(level, message + " [PID:" + Process.GetCurrentProcess().Id + " TID:" + Thread.CurrentThread.ManagedThreadId);
        }

        internal void AppendToFile(string path, int level, string message)
        {
            try
            {
                bool written = false;
                // A null writer waits 50 ms before the next attempt. An exception jumps to the
                // outer catch and ends all attempts.
                for (int attempt = 0; attempt < 3 && !written; attempt++)
                {
                    using (StreamWriter writer = File.AppendText(path))
                    {
                        if (writer == null)
                        {
                            Thread.Sleep(50);
                            continue;
                        }

                        DateTime now = DateTime.Now;
                        // Uses local time, giving lines like "[09:05:07.042] 3 message".
                        string time = $"{now.Hour.ToString("00")}:{now.Minute.ToString("00")}:{now.Second.ToString("00")}.{now.Millisecond.ToString("000")}";
                        string line = "[" + time + "] " + level.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + " " + message;
                        writer.WriteLine(line);
                        written = true;
                    }
                }
            }
            catch { }
        }
    }
}
