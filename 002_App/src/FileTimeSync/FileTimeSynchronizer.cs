/*
 * Keeps an encrypted record of three timestamps in a file and uses it, together with the newest
 * Information entries of an event log, to judge whether the system clock has been set back.
 * CheckStatusFlag and RefreshStatus call ProcessWithLock with a mode, which takes the mutex,
 * classifies whether the primary and backup files exist, repairs a half-finished rotation with
 * MoveAndStampFile, runs the mode's work in DetermineStatus and then releases the mutex. The
 * target FileTimes holds what the file system reports for the primary file, and the source
 * FileTimes holds the decoded contents, whose LastAccessTime serves as a high-water mark for the
 * clock. Every step returns a status code: 1 for success, 100 for failure with the reason left in
 * errorCode, and 0, 8, 20 or 30 for intermediate file states.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace FileTimeSync
{
    internal class FileTimeSynchronizer
    {
        /// <summary>
        /// Holds the three timestamps that are stored in the encrypted file or read from the file
        /// system; all three start at tick 0.
        /// </summary>
        internal class FileTimes
        {
            internal DateTime CreationTime;          // Timestamp dari file (Date Created)
            internal DateTime LastWriteTime;         // Timestamp dari file (Last Write)
            /// <summary>
            /// On the source instance this is the high-water mark for the clock, compared against
            /// the current time in IsTimeConsistent and raised by the event-log scan and
            /// UpdateLastAccessTime.
            /// </summary>
            internal DateTime LastAccessTime;

            /// <summary>
            /// Runs the application bootstrap first, then sets each timestamp to
            /// DateTime.FromBinary(0), which is tick 0 with unspecified kind.
            /// </summary>
            internal FileTimes()
            {
                EnsureInitialized();
                this.CreationTime = FromTicks(0L);
                this.LastWriteTime = FromTicks(0L);
                this.LastAccessTime = FromTicks(0L);
            }

            internal static void EnsureInitialized()
            {
                Startup.AppBootstrap.Initialize();
            }

            internal static DateTime FromTicks(long e)
            {
                return DateTime.FromBinary(e);
            }
        }

        /// <summary>
        /// Treated as FileTimes everywhere; holds the primary file's creation and last-write times
        /// as the file system reports them in UTC, or the values just written after SaveFileTimes.
        /// </summary>
        internal object target;
        /// <summary>
        /// Treated as FileTimes; holds the timestamps decoded from the primary file, or the values
        /// about to be written. CaptureFileTimes replaces the whole object.
        /// </summary>
        internal object source;
        /// <summary>
        /// Must be a Mutex: WaitOnMutex waits on it as a WaitHandle and UnlockMutex releases it as
        /// a Mutex.
        /// </summary>
        private object mutex;		// Mutex
        /// <summary>
        /// How long AcquireMutex waits before it gives up with errorCode 109.
        /// </summary>
        internal TimeSpan lockTimeout;
        /// <summary>
        /// Environment.TickCount taken at the last save; UpdateLastAccessTime adds the milliseconds
        /// elapsed since then. It stays 0 until SaveFileTimes runs.
        /// </summary>
        private int startTickCount;
        /// <summary>
        /// Minutes of slack: the clock may read up to this much earlier than the stored or
        /// event-log time before the checks fail.
        /// </summary>
        private int timeZoneOffsetMinutes;
        /// <summary>
        /// Result of the last step: 1 success, 100 failure, 0 no files, 20 backup only, 30 both
        /// files, 8 primary discarded and backup restored.
        /// </summary>
        private int status;
        /// <summary>
        /// Code of the last failure. It is reset to 0 at the start of each ProcessWithLock run, and
        /// each failing step writes its own value.
        /// </summary>
        private int errorCode;
        private object filePath;
        private object backupFilePath;
        /// <summary>
        /// Selects the work DetermineStatus does: 1 verify then rotate, 2 rotate and save, 3 reset
        /// and save.
        /// </summary>
        private int mode;

        /// <summary>
        /// True when the last ProcessWithLock run ended in success.
        /// </summary>
        internal bool IsStatusReady()
        {
            return this.status == 1;
        }

        /// <summary>
        /// Resets the record when e is true (mode 3) and otherwise rotates and saves it (mode 2),
        /// then reports whether that succeeded. ProcessWithLock may turn mode 2 into mode 1.
        /// </summary>
        internal bool CheckStatusFlag(bool e)
        {
            bool l = e;
            if (l)
            {
                this.ProcessWithLock(3);
            }
            else
            {
                this.ProcessWithLock(2);
            }
            bool x = this.status == 1;
            return x;
        }

        /// <summary>
        /// Runs the full verification (mode 1): the stored file is read, checked against the clock
        /// and the event log, then rotated and rewritten.
        /// </summary>
        internal bool RefreshStatus()
        {
            this.ProcessWithLock(1);
            return this.status == 1;
        }

        /// <summary>
        /// Passes when the primary file's creation time still equals the one recorded inside it and
        /// the current UTC time is later than the stored LastAccessTime less timeZoneOffsetMinutes.
        /// Example: stored 12:00 UTC and offset 60 give a limit of 11:00, so a clock reading 11:30
        /// passes and one reading 10:50 fails.
        /// </summary>
        private bool IsTimeConsistent()
        {
            bool e = false;

            e = AreTimesEqual(((FileTimes)this.target).CreationTime, ((FileTimes)this.source).CreationTime);
            DateTime limit = ((FileTimes)this.source).LastAccessTime.AddMinutes((double)(-1 * this.timeZoneOffsetMinutes));
            DateTime now = GetNow().ToUniversalTime();
            e &= IsAfter(now, limit);
            return e;
        }

        private bool IsEventLogConsistent()
        {
            bool e = false;
            if (this.CompareClockWithEventLog())
            {
                e = true;
            }

            return (e);
        }

        /// <summary>
        /// Walks the event log from the newest entry backwards, at most 500 entries and stopping
        /// before index 0, and looks at Information entries only to find the newest entry time it
        /// accepts. When that time is later than the stored mark it raises the mark, and the check
        /// fails if the current UTC time is earlier than that time less timeZoneOffsetMinutes. Any
        /// exception leaves the result true.
        /// </summary>
        private bool CompareClockWithEventLog()
        {
            bool e = true;
            try
            {
                // The log and machine names come from resource strings and are passed to the
                // EventLog(logName, machineName) constructor.
                EventLog l = new EventLog((string)GetResourceString(26996), (string)GetResourceString(27012));
                EventLogEntryCollection o = l.Entries;
                int x = GetEntryCount(o);
                // latest tracks the newest accepted entry time and reference the baseline it falls
                // back to; both start at the current UTC time, so an empty log changes nothing.
                DateTime latest = GetNow().ToUniversalTime();
                DateTime reference = latest;
                bool pending = false;
                int index = x - 1;
                int scanned = 0;
                // An entry newer than latest is held as pending. If the next older entry is
                // earlier than reference plus one hour, the jump is discarded and latest falls
                // back to reference. Example: now 09:00 with entries 10:30 then 09:10; 10:30 is
                // pending, 09:10 is before 10:00, so latest returns to 09:00. With entries 10:30
                // then 10:20 instead, 10:30 is kept.
                while (index > 0 && scanned < 500)
                {
                    try
                    {
                        EventLogEntry el = o[index];
                        if (GetEntryType(el) == EventLogEntryType.Information)
                        {
                            DateTime entryTime = GetTimeGenerated(el).ToUniversalTime();

                            if (entryTime > latest)
                            {
                                latest = entryTime;
                                pending = true;
                            }
                            else if (pending && IsBefore(entryTime, reference + new TimeSpan(1, 0, 0)))
                            {
                                latest = reference;
                                pending = false;
                            }

                            // reference moves forward only while nothing is pending, so a held
                            // jump is judged against the time before it.
                            if (!pending && entryTime > reference)
                            {
                                reference = entryTime;
                            }

                            // Entries older than the stored mark were covered by an earlier scan,
                            // so the walk stops here.
                            if (((FileTimes)this.source).LastAccessTime > entryTime)
                            {
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }

                    index--;
                    scanned++;
                }

                // Raising the stored mark here lets the next save persist the event-log time.
                if (IsAfter(latest, ((FileTimes)this.source).LastAccessTime))
                {
                    ((FileTimes)this.source).LastAccessTime = latest;
                }

                // Example: latest 10:30 with offset 0 and a clock reading 09:00; 09:00 is before
                // 10:30, so the check fails.
                DateTime limit = latest.AddMinutes((double)(-1 * this.timeZoneOffsetMinutes));
                if (IsBefore(GetNow().ToUniversalTime(), limit))
                {
                    e = false;
                }
            }
            catch
            {
            }
            return e;
        }

        /// <summary>
        /// Takes the mutex, classifies and repairs the files, runs the mode's work, and releases
        /// the mutex in finally whatever happens. If the previous run was mode 2 and failed, this
        /// run is forced into mode 1 regardless of e, because that test reads status before it is
        /// reset. Returns the final status, which is also left in this.status.
        /// </summary>
        internal int ProcessWithLock(int e)
        {
            if (this.mode == 2 && this.status == 100)
            {
                this.mode = 1;
            }
            else
            {
                this.mode = e;
            }

            this.status = 100;
            this.errorCode = 0;
            // A result of 100 here means the mutex was not obtained, so nothing else runs and
            // ReleaseLock is skipped.
            this.status = this.AcquireMutex(this.lockTimeout);
            if (this.status != 100)
            {
                try
                {
                    this.status = this.ResolveFileState();
                    // 20 (backup only) and 30 (both files) mean a rotation was interrupted, so
                    // MoveAndStampFile settles on one file first.
                    if (this.status == 20 || this.status == 30)
                    {
                        this.status = this.MoveAndStampFile();
                    }
                    if (this.status != 100)
                    {
                        this.status = this.DetermineStatus();
                    }
                }
                finally
                {
                    // ReleaseLock returns the status unchanged unless releasing fails, which turns
                    // the run into a failure with errorCode 110.
                    this.status = this.ReleaseLock();
                }
            }

            return this.status;
        }

        /// <summary>
        /// Maps the presence of the primary and backup files to 1 (primary only), 30 (both), 20
        /// (backup only) or 0 (neither).
        /// </summary>
        internal int ResolveFileState()
        {
            bool fileExists = FileExists(this.filePath);
            bool backupExists = FileExists(this.backupFilePath);
            if (fileExists)
            {
                return backupExists ? 30 : 1;
            }

            return backupExists ? 20 : 0;
        }

        /// <summary>
        /// Returns 0 when the mutex is obtained within e, and 100 with errorCode 109 on a timeout
        /// or any other exception. An AbandonedMutexException still grants ownership, so it counts
        /// as acquired.
        /// </summary>
        internal int AcquireMutex(TimeSpan e)
        {
            int result = 100;
            try
            {
                bool acquired = WaitOnMutex(this.mutex, e, false);
                if (acquired)
                {
                    result = 0;
                }
                else
                {
                    this.errorCode = 109;
                }
            }
            catch (AbandonedMutexException)
            {
                result = 0;
            }
            catch
            {
                this.errorCode = 109;
            }

            return result;
        }

        /// <summary>
        /// Releases the mutex and passes this.status through; a failure to release gives 100 and
        /// errorCode 110.
        /// </summary>
        internal int ReleaseLock()
        {
            int result = 100;
            try
            {
                UnlockMutex(this.mutex);
                result = this.status;
            }
            catch
            {
                this.errorCode = 110;
                result = 100;
            }

            return result;
        }

        /// <summary>
        /// Reconciles an interrupted rotation. With both files present, a primary whose contents
        /// decode is kept and the backup deleted (result 1); otherwise the primary is deleted and
        /// the result is 8. With result 8 or 20 the backup is decoded and, if valid, moved into the
        /// primary's place. Each failing file operation records its own errorCode, and the method
        /// then returns 100.
        /// </summary>
        internal int MoveAndStampFile()
        {
            int result = this.status;
            try
            {
                if (result == 30)
                {
                    FileStream stream = null;
                    try
                    {
                        // FileShare.None keeps other processes from touching the file while it is
                        // judged.
                        stream = (FileStream)OpenFileStream(this.filePath, FileMode.Open, FileAccess.Read, FileShare.None);
                    }
                    catch
                    {
                        this.errorCode = 111;
                        throw;
                    }

                    bool valid = true;
                    try
                    {
                        FileTimes times = new FileTimes();
                        valid = this.ReadFileTimes(stream, ref times);
                    }
                    finally
                    {
                        stream.Close();
                    }

                    // An undecodable primary is discarded in favour of the backup. Its last-write
                    // time is kept in target first, so that UpdateLastAccessTime can use it as a
                    // lower bound while status is 8.
                    if (valid)
                    {
                        try
                        {
                            DeleteFile(this.backupFilePath);
                        }
                        catch
                        {
                            this.errorCode = 113;
                            throw;
                        }
                        result = 1;
                    }
                    else
                    {
                        ((FileTimes)this.target).LastWriteTime = GetLastWriteTime(this.filePath);
                        try
                        {
                            DeleteFile(this.filePath);
                        }
                        catch
                        {
                            this.errorCode = 112;
                            throw;
                        }
                        result = 8;
                    }
                }

                // Result 8 carries through so later steps know the primary was replaced; a plain
                // backup-only case becomes 1.
                if (result == 8 || result == 20)
                {
                    FileTimes backupTimes = new FileTimes();
                    FileStream backupStream = null;
                    try
                    {
                        backupStream = (FileStream)OpenFileStream(this.backupFilePath, FileMode.Open, FileAccess.Read, FileShare.None);
                    }
                    catch
                    {
                        this.errorCode = 114;
                        throw;
                    }

                    bool backupValid = true;
                    try
                    {
                        backupValid = this.ReadFileTimes(backupStream, ref backupTimes);
                    }
                    finally
                    {
                        CloseStream(backupStream);
                    }

                    if (backupValid)
                    {
                        try
                        {
                            // The creation time is set explicitly after the move, so the restored
                            // primary keeps the backup's creation time, which IsTimeConsistent
                            // compares with the stored value.
                            DateTime creationTime = GetCreationTime(this.backupFilePath);
                            File.Move((string)this.backupFilePath, (string)this.filePath);
                            File.SetCreationTimeUtc((string)this.filePath, creationTime);
                        }
                        catch
                        {
                            this.errorCode = 115;
                            throw;
                        }

                        if (result != 8)
                        {
                            result = 1;
                        }
                    }
                    else
                    {
                        // A backup that cannot be decoded leaves nothing to recover from.
                        this.errorCode = 103;
                        result = 100;
                    }
                }
            }
            catch
            {
                result = 100;
            }

            return result;
        }

        /// <summary>
        /// Runs the work for this.mode on top of the file state in this.status. Mode 1 fails with
        /// errorCode 101 when no file exists; otherwise it reads, checks and rotates, stopping at
        /// the first 100. Mode 2 rotates and saves, mode 3 resets, and any other mode fails.
        /// </summary>
        internal int DetermineStatus()
        {
            int e = this.status;
            try
            {
                switch (this.mode)
                {
                    case 1:
                        if (e == 0)
                        {
                            e = 100;
                            this.errorCode = 101;
                        }
                        else
                        {
                            e = this.CaptureFileTimes();
                            if (e != 100)
                            {
                                e = this.EvaluateSyncState();
                                if (e != 100)
                                {
                                    e = this.RotateAndSaveFile();
                                }
                            }
                        }
                        break;
                    case 2:
                        e = this.RotateAndSaveFile();
                        break;
                    case 3:
                        e = this.CleanupStaleFile();
                        break;
                    default:
                        e = 100;
                        break;
                }
            }
            catch
            {
                e = 100;
            }

            return e;
        }

        /// <summary>
        /// Reads the whole stream, decrypts it, decodes it as ASCII and splits it on the separator
        /// resource string into at most four parts. The first three parts are tick counts for
        /// creation, last-write and last-access. Returns false for an empty stream and for any
        /// exception, such as too few parts or a non-numeric part, so l may be partly filled when
        /// false comes back.
        /// </summary>
        private bool ReadFileTimes(FileStream e, ref FileTimes l)
        {
            bool result = false;
            try
            {
                if (GetStreamLength(e) != 0L)
                {
                    byte[] x = new byte[GetStreamLength(e)];
                    ReadStream(e, x, 0, (int)GetStreamLength(e));
                    byte[] decoded = (byte[])DecodeBytes(x);
                    MemoryStream by = new MemoryStream(decoded);
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    string text = (string)DecodeText(encoding, ToByteArray(by));
                    // All three entries are the same separator. The limit of four absorbs the
                    // empty part after the trailing separator that SaveFileTimes writes.
                    string[] separators = new string[] { (string)GetResourceString(24418), (string)GetResourceString(24418), (string)GetResourceString(24418) };
                    string[] parts = (string[])SplitText(text, separators, 4, StringSplitOptions.None);
                    l.CreationTime = new DateTime(ParseTicks(parts[0]));
                    l.LastWriteTime = new DateTime(ParseTicks(parts[1]));
                    l.LastAccessTime = new DateTime(ParseTicks(parts[2]));
                    result = true;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Sets source.LastAccessTime to the clock when the clock is ahead of a reference time, and
        /// otherwise to the reference plus the milliseconds elapsed since the last save. The
        /// reference is target.LastWriteTime when status is 8 and the stored LastAccessTime
        /// otherwise. Example: stored 10:00, clock set back to 09:30, 5 minutes since the save; the
        /// mark becomes 10:05.
        /// </summary>
        private void UpdateLastAccessTime()
        {
            DateTime now = GetNow().ToUniversalTime();
            if (this.status == 8)
            {
                if (IsBefore(((FileTimes)this.target).LastWriteTime, now))
                {
                    ((FileTimes)this.source).LastAccessTime = now;
                }
                else
                {
                    ((FileTimes)this.source).LastAccessTime = ((FileTimes)this.target).LastWriteTime;
                    // TickCount is in milliseconds and DateTime ticks are 100 ns, hence the factor
                    // 10000: 300000 ms becomes 3,000,000,000 ticks, which is five minutes.
                    long elapsed = 10000L * (GetTickCount() - this.startTickCount);
                    ((FileTimes)this.source).LastAccessTime = ((FileTimes)this.source).LastAccessTime.AddTicks(elapsed);
                }
            }
            else if (IsBefore(((FileTimes)this.source).LastAccessTime, now))
            {
                ((FileTimes)this.source).LastAccessTime = now;
            }
            else
            {
                long elapsed = 10000L * (Environment.TickCount - this.startTickCount);
                ((FileTimes)this.source).LastAccessTime = ((FileTimes)this.source).LastAccessTime.AddTicks(elapsed);
            }
        }

        /// <summary>
        /// Runs the file-time check and, only if it passes, the event-log scan. A failure or
        /// exception in either gives 100 with errorCode 104; otherwise the status is passed
        /// through.
        /// </summary>
        internal int EvaluateSyncState()
        {
            int e = this.status;
            bool consistent = false;
            try
            {
                if (this.IsTimeConsistent())
                {
                    if (this.IsEventLogConsistent())
                    {
                        consistent = true;
                    }
                }
            }
            catch
            {
                consistent = false;
            }

            if (!consistent)
            {
                this.errorCode = 104;
                e = 100;
            }

            return e;
        }

        /// <summary>
        /// Writes a fresh record while keeping a copy: the primary is renamed to the backup with
        /// its creation time preserved, a new primary is written, and the backup is deleted only
        /// after the write succeeds. If the process stops in between, ResolveFileState later sees
        /// 20 or 30 and MoveAndStampFile recovers. Fails with errorCode 107 when there is no
        /// primary.
        /// </summary>
        private int RotateAndSaveFile()
        {
            int result = this.status;
            try
            {
                if (!FileExists(this.filePath))
                {
                    this.errorCode = 107;
                    result = 100;
                }
                else
                {
                    // The high-water mark is advanced before saving, so the new file records it.
                    this.UpdateLastAccessTime();
                    if (result != 0)
                    {
                        try
                        {
                            DateTime creationTime = GetCreationTime(this.filePath);
                            MoveFile(this.filePath, this.backupFilePath);
                            SetCreationTime(this.backupFilePath, creationTime);
                        }
                        catch
                        {
                            this.errorCode = 106;
                            throw;
                        }
                    }

                    // SaveFileTimes returns 1 or 100; on 100 the backup stays in place for
                    // recovery.
                    result = this.SaveFileTimes();
                    if (result != 100)
                    {
                        if (result != 0)
                        {
                            try
                            {
                                File.Delete((string)this.backupFilePath);
                            }
                            catch
                            {
                                this.errorCode = 105;
                                throw;
                            }
                        }

                        result = 1;
                    }
                }
            }
            catch
            {
                result = 100;
            }

            return result;
        }

        /// <summary>
        /// Resets the record: the high-water mark becomes the current UTC time even if that is
        /// earlier than before, any backup is deleted, and a new file is saved.
        /// </summary>
        internal int CleanupStaleFile()
        {
            int e = this.status;
            try
            {
                ((FileTimes)this.source).LastAccessTime = GetNow().ToUniversalTime();
                if (FileExists(this.backupFilePath))
                {
                    DeleteFile(this.backupFilePath);
                }
                e = this.SaveFileTimes();
            }
            catch
            {
                e = 100;
            }

            return e;
        }

        /// <summary>
        /// Creates or truncates the primary with write-through, records its creation time and the
        /// current UTC time, encrypts the ASCII record and writes it. Afterwards target takes the
        /// saved values and the file's last-write time is stamped to match. That stamp must come
        /// after the stream is closed, because writing changes the time. Any failure gives 100 and
        /// errorCode 108.
        /// </summary>
        internal int SaveFileTimes()
        {
            int e = this.status;
            FileStream l = null;
            try
            {
                l = File.Create((string)this.filePath, 2048, FileOptions.WriteThrough);
                try
                {
                    DateTime now = GetNow().ToUniversalTime();
                    ((FileTimes)this.source).CreationTime = GetCreationTime(this.filePath);
                    ((FileTimes)this.source).LastWriteTime = now;
                    // Starts the elapsed-time count that UpdateLastAccessTime relies on.
                    this.startTickCount = GetTickCount();
                    string text = "";
                    // The record is creation ticks, separator, last-write ticks, separator,
                    // last-access ticks, separator; ReadFileTimes expects exactly this order.
                    text += ((FileTimes)this.source).CreationTime.Ticks.ToString();
                    text += (string)GetResourceString(24418);
                    text += ((FileTimes)this.source).LastWriteTime.Ticks.ToString();
                    text = (string)ConcatText(text, GetResourceString(24418));
                    text += ((FileTimes)this.source).LastAccessTime.Ticks.ToString();
                    text += (string)GetResourceString(24418);
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    MemoryStream stream = new MemoryStream((byte[])EncodeText(encoding, text));
                    byte[] data = (byte[])EncodeBytes(stream);
                    WriteStream(l, data, 0, data.Length);
                }
                finally
                {
                    CloseStream(l);
                }

                ((FileTimes)this.target).CreationTime = ((FileTimes)this.source).CreationTime;
                ((FileTimes)this.target).LastWriteTime = ((FileTimes)this.source).LastWriteTime;
                SetLastWriteTime(this.filePath, ((FileTimes)this.target).LastWriteTime);
                e = 1;
            }
            catch
            {
                this.errorCode = 108;
                e = 100;
            }

            return e;
        }

        /// <summary>
        /// Opens the primary exclusively, copies its file-system creation and last-write times
        /// (UTC) into target, and replaces source with the decoded contents. Fails with errorCode
        /// 118 if the file cannot be opened and 102 if the contents do not decode.
        /// </summary>
        internal int CaptureFileTimes()
        {
            int result = this.status;
            FileStream stream = null;
            try
            {
                try
                {
                    stream = (FileStream)OpenFileStream(this.filePath, FileMode.Open, FileAccess.Read, FileShare.None);
                }
                catch
                {
                    this.errorCode = 118;
                    throw;
                }

                try
                {
                    ((FileTimes)this.target).CreationTime = File.GetCreationTimeUtc((string)this.filePath);
                    ((FileTimes)this.target).LastWriteTime = GetLastWriteTime(this.filePath);
                    FileTimes times = new FileTimes();
                    if (this.ReadFileTimes(stream, ref times))
                    {
                        this.source = times;
                    }
                    else
                    {
                        this.errorCode = 102;
                        result = 100;
                    }
                }
                finally
                {
                    stream.Close();
                }
            }
            catch
            {
                result = 100;
            }

            return result;
        }

        internal static object GetSharedLock()
        {
            return SingleInstanceGuard.MutexGuard.GetGuardMutexByTitle();
        }

        /// <summary>
        /// Milliseconds since system start as an int. It wraps after about 24.9 days, and
        /// UpdateLastAccessTime subtracts two readings.
        /// </summary>
        internal static int GetTickCount()
        {
            return Environment.TickCount;
        }

        internal static bool AreTimesEqual(DateTime e, DateTime l)
        {
            return e == l;
        }

        /// <summary>
        /// Returns local time; every caller converts it with ToUniversalTime.
        /// </summary>
        internal static DateTime GetNow()
        {
            return DateTime.Now;
        }

        internal static bool IsAfter(DateTime e, DateTime l)
        {
            return e > l;
        }

        /// <summary>
        /// Callers cast the returned object to string.
        /// </summary>
        internal static object GetResourceString(int e)
        {
            return Localization2.ResourceLookup.RVJCSRliqt(e);
        }

        internal static int GetEntryCount(object e)
        {
            return ((EventLogEntryCollection)e).Count;
        }

        internal static EventLogEntryType GetEntryType(object e)
        {
            return ((EventLogEntry)e).EntryType;
        }

        internal static DateTime GetTimeGenerated(object e)
        {
            return ((EventLogEntry)e).TimeGenerated;
        }

        internal static bool IsBefore(DateTime e, DateTime l)
        {
            return e < l;
        }

        internal static bool FileExists(object e)
        {
            return File.Exists((string)e);
        }

        /// <summary>
        /// AcquireMutex passes exitContext as false.
        /// </summary>
        internal static bool WaitOnMutex(object e, TimeSpan l, bool o)
        {
            return ((WaitHandle)e).WaitOne(l, o);
        }

        internal static void UnlockMutex(object e)
        {
            ((Mutex)e).ReleaseMutex();
        }

        internal static object OpenFileStream(object e, FileMode l, FileAccess o, FileShare x)
        {
            return File.Open((string)e, l, o, x);
        }

        internal static void DeleteFile(object e)
        {
            File.Delete((string)e);
        }

        /// <summary>
        /// Returns the last-write time in UTC.
        /// </summary>
        internal static DateTime GetLastWriteTime(object e)
        {
            return File.GetLastWriteTimeUtc((string)e);
        }

        internal static void CloseStream(object e)
        {
            ((Stream)e).Close();
        }

        /// <summary>
        /// Returns the creation time in UTC.
        /// </summary>
        internal static DateTime GetCreationTime(object e)
        {
            return File.GetCreationTimeUtc((string)e);
        }

        internal static long GetStreamLength(object e)
        {
            return ((Stream)e).Length;
        }

        internal static int ReadStream(object e, object l, int o, int x)
        {
            return ((Stream)e).Read((byte[])l, o, x);
        }

        /// <summary>
        /// Must invert EncodeBytes, or every saved file fails to decode in ReadFileTimes.
        /// </summary>
        internal static object DecodeBytes(object e)
        {
            return App.Cryptography.CryptoHelper.DecryptAes(e);
        }

        internal static object ToByteArray(object e)
        {
            return ((MemoryStream)e).ToArray();
        }

        internal static object DecodeText(object e, object l)
        {
            return ((Encoding)e).GetString((byte[])l);
        }

        internal static object SplitText(object e, object l, int o, StringSplitOptions x)
        {
            return ((string)e).Split((string[])l, o, x);
        }

        /// <summary>
        /// Throws on non-numeric text; ReadFileTimes catches the exception and reports the file as
        /// invalid.
        /// </summary>
        internal static long ParseTicks(object e)
        {
            return Convert.ToInt64((string)e);
        }

        internal static void MoveFile(object e, object l)
        {
            File.Move((string)e, (string)l);
        }

        internal static void SetCreationTime(object e, DateTime l)
        {
            File.SetCreationTimeUtc((string)e, l);
        }

        internal static object ConcatText(object e, object l)
        {
            return string.Concat((string)e, (string)l);
        }

        internal static object EncodeText(object e, object l)
        {
            return ((Encoding)e).GetBytes((string)l);
        }

        /// <summary>
        /// AES-encrypts the ASCII record before it is written.
        /// </summary>
        internal static object EncodeBytes(object e)
        {
            return App.Cryptography.CryptoHelper.EncryptAes(e);
        }

        internal static void WriteStream(object e, object l, int o, int x)
        {
            ((Stream)e).Write((byte[])l, o, x);
        }

        internal static void SetLastWriteTime(object e, DateTime l)
        {
            File.SetLastWriteTimeUtc((string)e, l);
        }
    }
}
