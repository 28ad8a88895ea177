/*
 * Reads and rewrites one XML-backed data source, exposing its records and timestamps to an import
 * pipeline. The constructor binds a DataSource and an entry mapper keyed by the source's name.
 * LoadEntries rebuilds the shared records list from the document and sets lastUpdate, which
 * RefreshIfStale and the node-writing steps also read or replace. Each writing step opens the
 * source stream, rewinds it and loads an XmlDocument. A SettingsStore then produces a new
 * document, which is saved into a MemoryStream and written back to the source. The static members
 * at the end cast object arguments to concrete types and make one call each.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
namespace SourceAdapters
{
    /// <summary>
    /// Adapter over one XML data source. Every public step takes a named lock and catches all
    /// exceptions. Each exception is only logged, and the lock is still released; after an
    /// AbandonedMutexException the mutex is owned as well.
    /// </summary>
    class UnimanSourceAdapter : ImportBase
    {
        /// <summary>
        /// The bound DataSource, held as object and cast back to DataSource at each use; it is
        /// assigned only in the constructor.
        /// </summary>
        internal object source;
        /// <summary>
        /// Elapsed value from the date parser at the last refresh that passed the staleness check.
        /// It starts at zero, so the first gap measured is the whole elapsed time.
        /// </summary>
        internal System.TimeSpan lastInterval;
        /// <summary>
        /// Built once from the source name and cast to EntryMapper when LoadEntries reads records.
        /// </summary>
        object entryMapper;
        internal UnimanSourceAdapter(Logger e, DataSource l, ImportContext o, ConfigReader x, DateTimeParser @as, int by) : base(e, o, x, @as, by)
        {
            source = null;
            lastInterval = new System.TimeSpan(0L);
            entryMapper = null;
            source = l;
            // The mapper is keyed by the source's name, so it can only be built after source is
            // assigned on the line above.
            entryMapper = new SourceEntryMapper(e, (string)ReadSourceName(source));
            sourceType = ImportBase.SourceKind.Xml;
        }
        internal override System.Collections.Generic.List<SourceRecord> FindEntries(string e)
        {
            // Returns the shared records list itself, not a copy, when the name matches the source
            // name under case-sensitive String.Equals. Any other name yields null. The argument
            // must be non-null, because Equals is called on it.
            if (e.Equals(((DataSource)source).GetName()))
            {
                return records;
            }
            else
                return null;
        }
        override protected System.DateTime GetLastModified()
        {
            System.DateTime l;
            bool o;
            System.Xml.XmlDocument x;
            System.DateTime @as;
            // Reads the timestamp without taking the lock. When OpenStream gives null, the result
            // is DateTime.MinValue, which is earlier than any real date.
            System.IO.Stream by = ((DataSource)source).OpenStream();
            o = by != null;
            if (o)
            {
                // Rewinding lets the whole document load, wherever the stream's position was left.
                SeekStart(by, 0L, System.IO.SeekOrigin.Begin);
                x = new System.Xml.XmlDocument();
                LoadXml(x, by);
                l = ReadTimestamp(store, x);
            }
            else
            {
                l = System.DateTime.MinValue;
            }
            @as = l;
            return @as;
        }
        internal override string GetSourceName()
        {
            string e;
            e = ((DataSource)source).GetName();
            return e;
        }
        internal override System.Collections.Generic.List<SourceRecord> LoadEntries(System.DateTime e)
        {
            // The shared list is emptied first. After a skipped or failed load, the caller
            // therefore gets an empty list, and FindEntries returns that same empty list.
            records.Clear();

            RecordReader l = new RecordReader(logger);
            RecordStateUpdater o = new RecordStateUpdater();
            UpdateDateReader x = new UpdateDateReader(logger);

            // @as is never set to false, so the release below runs after every path, including
            // when AcquireLock returned false.
            bool @as = true;

            try
            {
                // When the lock is not taken, nothing is read and the emptied list is returned.
                if (AcquireLock(Resources.ResourceStrings.GetString(29572)))
                {
                    // The body ends in break, so the loop runs exactly once.
                    while (true)
                    {
                        System.IO.Stream @do = ((DataSource)source).OpenStream();
                        // A null stream skips reading. The termination and active-map updates
                        // below still run, on the empty list and the previous lastUpdate.
                        if (@do != null)
                        {
                            @do.Seek(0L, SeekOrigin.Begin);
                            System.Xml.XmlDocument dq = new System.Xml.XmlDocument();
                            dq.Load(@do);
                            // A null result from ReadRecords adds nothing, but lastUpdate is still
                            // read from the same document.
                            System.Collections.Generic.List<SourceRecord> dr = l.ReadRecords(dq, 2, fieldMappings, (EntryMapper)entryMapper);
                            if (dr != null)
                            {
                                records.AddRange(dr);
                            }
                            lastUpdate = x.ReadUpdateDate(dq);
                        }
                        // Termination state is computed from the caller's date e and the update
                        // date just read. FillActiveMaps then works from the same filled list.
                        o.UpdateTerminationState(records, e, lastUpdate);
                        o.FillActiveMaps(records);
                        break;
                    }
                }
            }
            catch (System.Threading.AbandonedMutexException du)
            {
                // Both catches log the same resource prefix plus the exception text and differ
                // only in the event code. Nothing is rethrown, so the caller gets the list as it
                // stood when the failure occurred.
                logger?.Log(106002, Resources.ResourceStrings.GetString(1072) + du.Message);
            }
            catch (System.Exception dv)
            {
                logger?.Log(106003, Resources.ResourceStrings.GetString(1072) + dv.Message);
            }
            if (@as)
            {
                // This release sits after the catches rather than in a finally, yet it is still
                // reached after any caught exception.
                ReleaseLock(Resources.ResourceStrings.GetString(29588));
            }

            return records;
        }
        internal override void SyncNodes(System.Xml.XmlNodeList e)
        {
            // l is never cleared, so the finally releases the lock even when AcquireLock returned
            // false.
            bool l = true;
            try
            {
                if (AcquireLock((string)LookupString(29604)))
                {
                    logger?.Log(106006, "");
                    System.IO.Stream x = (System.IO.Stream)OpenSourceStream(source);
                    System.Xml.XmlDocument dx = null;
                    System.Xml.XmlDocument by = null;
                    // Without a stream, dx stays null and MergeNodes receives null as the current
                    // document.
                    if (x != null)
                    {
                        SeekStart(x, 0L, System.IO.SeekOrigin.Begin);
                        dx = new System.Xml.XmlDocument();
                        LoadXml(dx, x);
                        // Pending names are added to the loaded document before the merge, so the
                        // merge sees them. An empty list leaves the document as loaded.
                        System.Collections.Generic.List<string> dz = GetPendingNames();
                        bool dr = dz.Count > 0;
                        if (dr)
                        {
                            dx = ((SettingsStore)store).AddNames(dz, dx, 1, "");
                        }
                    }
                    // MergeNodes returns the new update time and passes the document to save back
                    // through ref by. That document, not dx, is what gets written.
                    lastUpdate = ((SettingsStore)store).MergeNodes(e, 1, dx, ref by);
                    System.IO.MemoryStream @do = new System.IO.MemoryStream();
                    SaveXml(by, @do);
                    WriteBuffer(source, @do);
                    // Listeners are notified only after the write, and only when the lock was
                    // taken.
                    NotifyChanged();
                }
            }
            catch (System.Threading.AbandonedMutexException dt)
            {
                logger?.Log(106007, Resources.ResourceStrings.GetString(1072) + dt.Message);
            }
            catch (System.Exception du)
            {
                logger?.Log(106008, Resources.ResourceStrings.GetString(1072) + du.Message);
            }
            finally
            {
                if (l)
                {
                    ReleaseLock((string)LookupString(29620));
                }
            }
        }
        internal override void UpdateNodes(System.Xml.XmlNodeList e)
        {
            bool dv = true;
            try
            {
                if (AcquireLock((string)LookupString(29636)))
                {
                    logger?.Log(106011, "");
                    System.IO.Stream x = (System.IO.Stream)OpenSourceStream(source);
                    System.Xml.XmlDocument ds = null;
                    if (x != null)
                    {
                        SeekStart(x, 0L, System.IO.SeekOrigin.Begin);
                        ds = new System.Xml.XmlDocument();
                        // Same read-then-add-pending-names sequence as SyncNodes, loading the
                        // document directly instead of through LoadXml.
                        ds.Load(x);
                        System.Collections.Generic.List<string> dq = GetPendingNames();
                        bool dp = dq.Count > 0;
                        if (dp)
                        {
                            ds = ((SettingsStore)store).AddNames(dq, ds, 1, "");
                        }
                    }
                    System.Xml.XmlDocument dx = null;
                    // ApplyNodes takes the current content ds, which may be null, and passes the
                    // document to write back through ref dx.
                    lastUpdate = ((SettingsStore)store).ApplyNodes(e, 1, ds, ref dx);
                    System.IO.MemoryStream @do = new System.IO.MemoryStream();
                    SaveXml(dx, @do);
                    WriteBuffer(source, @do);
                }
                // This sits outside the lock check, so NotifyChanged runs even when AcquireLock
                // returned false and nothing was written.
                NotifyChanged();
            }
            catch (System.Threading.AbandonedMutexException dr)
            {
                logger?.Log(106012, Resources.ResourceStrings.GetString(1072) + dr.Message);
            }
            catch (System.Exception dw)
            {
                logger?.Log(106013, Resources.ResourceStrings.GetString(1072) + dw.Message);
            }

            finally
            {
                if (dv)
                {
                    ReleaseLock((string)LookupString(29652));
                }
            }
        }
        internal override void CollectAttributeValues(System.Xml.XmlNodeList e)
        {
            bool l = true;
            try
            {
                if (AcquireLock((string)LookupString(29668)))
                {
                    logger?.Log(106016, "");
                    // A null or empty node list skips both reading and writing, but NotifyChanged
                    // below still runs.
                    bool eb = e != null && GetNodeCount(e) > 0;
                    if (eb)
                    {
                        // The LN attribute values gathered here are passed to RemoveEntries, so
                        // each node names an entry to take out of the stored document.
                        System.Collections.Generic.List<string> @as = new System.Collections.Generic.List<string>();
                        System.Collections.IEnumerator dy = (System.Collections.IEnumerator)GetNodeEnumerator(e);
                        try
                        {
                            while (AdvanceNode(dy))
                            {
                                System.Xml.XmlNode ea = (System.Xml.XmlNode)dy.Current;
                                // For a node without the LN attribute, the attribute lookup gives
                                // null and reading its Value throws. The generic catch logs that
                                // exception, and nothing is written.
                                @as.Add((string)GetNodeValue(ea.Attributes[XmlAttributeNames.LN]));
                            }
                        }
                        finally
                        {
                            // The enumerator is disposed only if it implements IDisposable. Doing
                            // this in a finally means it is disposed even when a node throws.
                            IDisposable dt = dy as IDisposable;
                            if (dt != null)
                            {
                                DisposeEnumerator(dt);
                            }
                        }

                        System.IO.Stream by = (System.IO.Stream)OpenSourceStream(source);
                        // When the stream is missing, RemoveEntries gets an empty XmlDocument
                        // here, rather than the null the other writers pass.
                        System.Xml.XmlDocument @do = new System.Xml.XmlDocument();
                        if (by != null)
                        {
                            SeekStart(by, 0L, SeekOrigin.Begin);
                            LoadXml(@do, by);
                        }

                        System.Xml.XmlDocument ec = null;
                        // RemoveEntries passes the reduced document back through ref ec, and that
                        // document is saved and written to the source.
                        lastUpdate = ((SettingsStore)store).RemoveEntries(@as, 1, @do, ref ec);
                        System.IO.MemoryStream dq = new System.IO.MemoryStream();
                        SaveXml(ec, dq);
                        ((DataSource)source).Write(dq);
                    }
                    NotifyChanged();
                }
            }
            catch (System.Threading.AbandonedMutexException du)
            {
                logger?.Log(106017, Resources.ResourceStrings.GetString(1072) + du.Message);
            }
            catch (System.Exception dv)
            {
                logger?.Log(106018, Resources.ResourceStrings.GetString(1072) + dv.Message);
            }

            finally
            {
                if (l)
                {
                    ReleaseLock((string)LookupString(29684));
                }
            }
        }
        internal override void RefreshIfStale(bool e)
        {
            // The gap is the parser's elapsed time minus lastInterval. It is computed before the
            // refreshEnabled test, but used only after it.
            System.TimeSpan ef = GetElapsed(dateParser);
            System.TimeSpan o = ef.Subtract(lastInterval);
            // x is never cleared, so once past the early returns, the release after the catches
            // runs whether or not a lock was taken.
            bool x = true;

            if (!refreshEnabled)
            {
                return;
            }
            // Refresh when forced, or when the total gap is at least 4 hours. Example:
            // a gap of 5h10m gives TotalHours above 5, so the refresh runs.
            bool ec = e || o.TotalHours >= 4;
            if (!ec)
            {
                return;
            }

            // lastInterval moves before any work, so a refresh that fails or finds no next date
            // still waits out the next gap unless forced. Example: elapsed 10h with lastInterval
            // 5h runs and sets 10h; a call at 12h then sees a 2h gap and returns.
            lastInterval = ef;

            try
            {
                SettingsStore @do = new SettingsStore(logger);

                // The refresh continues only when TryGetNext succeeds for lastUpdate; dp holds its
                // result.
                if (((DateTimeParser)dateParser).TryGetNext(lastUpdate, out System.DateTime dp))
                {
                    // The current time is captured in UTC before a 45 ms pause. The next date is
                    // converted to UTC after it, and both go to BuildDocument.
                    System.DateTime dt = System.DateTime.Now;
                    System.DateTime dr = dt.ToUniversalTime();
                    Pause(45);
                    System.DateTime ds = dp.ToUniversalTime();

                    bool du = AcquireLock(Resources.ResourceStrings.GetString(29700));
                    if (du)
                    {
                        logger?.Log(106021, "");
                        // This stream is used without a null test. A null stream makes SeekStart
                        // throw, and the generic catch logs the exception.
                        System.IO.Stream dv = ((DataSource)source).OpenStream();
                        SeekStart(dv, 0L, SeekOrigin.Begin);
                        System.Xml.XmlDocument dw = new System.Xml.XmlDocument();
                        LoadXml(dw, dv);

                        // A fresh SettingsStore builds the replacement from the loaded document
                        // and the two UTC times, and that replacement is saved and written back.
                        System.Xml.XmlDocument ed = (XmlDocument)BuildDocument(@do, dw, dr, ds);
                        System.IO.MemoryStream dy = new System.IO.MemoryStream();
                        ed.Save(dy);
                        WriteBuffer(source, dy);
                    }

                    // lastUpdate advances to dp whether or not the lock was taken and the write
                    // done.
                    lastUpdate = dp;
                }
            }
            catch (System.Threading.AbandonedMutexException dz)
            {
                logger?.Log(106022, Resources.ResourceStrings.GetString(1072) + dz.Message);
            }
            catch (System.Exception eg)
            {
                logger?.Log(106023, Resources.ResourceStrings.GetString(1072) + eg.Message);
            }
            if (x)
            {
                ReleaseLock((string)LookupString(29716));
            }
        }

        internal override void ProcessFeed(string e, System.Collections.Generic.List<System.Tuple<string, string>> l, System.Xml.XmlNode o, System.Collections.Generic.List<System.Tuple<string, string>> x, System.Collections.Generic.List<System.Collections.Generic.List<System.Tuple<string, string>>> @as)
        {
            bool by = true;
            try
            {
                if (AcquireLock(Resources.ResourceStrings.GetString(29732)))
                {
                    logger?.Log(106026, "");
                    // A new SettingsStore is created for this call instead of using the shared
                    // store.
                    SettingsStore dp = new SettingsStore(logger);
                    System.IO.Stream dq = ((DataSource)source).OpenStream();

                    // The stream is passed without rewinding or a null test. The store also
                    // receives the source name and null as its last argument.
                    dp.ProcessFeed(dq, e, l, o, x, @as, ((DataSource)source).GetName(), null);
                }
            }
            catch (System.Threading.AbandonedMutexException dr)
            {
                logger?.Log(106027, Resources.ResourceStrings.GetString(1072) + dr.Message);
            }
            catch (System.Exception ds)
            {
                logger?.Log(106028, Resources.ResourceStrings.GetString(1072) + ds.Message);
            }

            finally
            {
                if (by)
                {
                    ReleaseLock(Resources.ResourceStrings.GetString(29748));
                }
            }
        }
        internal override System.Collections.Generic.List<string> ReadEntryNames()
        {
            bool e = true;
            // Stays null when the lock is not taken or reading throws, so callers must handle a
            // null result.
            System.Collections.Generic.List<string> l = null;
            try
            {
                if (AcquireLock(Resources.ResourceStrings.GetString(29764)))
                {
                    logger?.Log(106031, "");
                    SettingsStore x = new SettingsStore(logger);
                    System.IO.Stream @as = ((DataSource)source).OpenStream();
                    l = x.ReadEntryNames(@as);
                }
            }
            catch (System.Threading.AbandonedMutexException by)
            {
                logger?.Log(106032, Resources.ResourceStrings.GetString(1072) + by.Message);
            }
            catch (System.Exception @do)
            {
                logger?.Log(106033, Resources.ResourceStrings.GetString(1072) + @do.Message);
            }

            finally
            {
                if (e)
                {
                    ReleaseLock(Resources.ResourceStrings.GetString(29780));
                }
            }
            return l;
        }
        /// <summary>
        /// Each of these casts its object arguments to a concrete type before one call. An argument
        /// of another type throws InvalidCastException, and a null reaching a member call throws
        /// NullReferenceException.
        /// </summary>
        static internal object
        ReadSourceName(object e)
        {
            return ((DataSource)e).GetName();
        }
        static internal long
        SeekStart(object e, long l, System.IO.SeekOrigin o)
        {
            return ((System.IO.Stream)e).Seek(l, o);
        }
        static internal void
        LoadXml(object e, object l)
        {
            ((System.Xml.XmlDocument)e).Load((System.IO.Stream)l);
        }
        static internal System.DateTime
        ReadTimestamp(object e, object l)
        {
            return ((SettingsStore)e).ReadTimestamp((System.Xml.XmlDocument)l);
        }
        static internal object
        LookupString(int e)
        {
            return Resources.ResourceStrings.GetString(e);
        }
        /// <summary>
        /// Logs the message under the given numeric code through the Logger.
        /// </summary>
        static internal void
        ReportError(object e, int l, object o)
        {
            ((Logger)e).Log(l, (string)o);
        }
        static internal object
        OpenSourceStream(object e)
        {
            return ((DataSource)e).OpenStream();
        }
        static internal void
        SaveXml(object e, object l)
        {
            ((System.Xml.XmlDocument)e).Save((System.IO.Stream)l);
        }
        static internal void
        WriteBuffer(object e, object l)
        {
            ((DataSource)e).Write((System.IO.MemoryStream)l);
        }
        /// <summary>
        /// C# treats a null string operand as empty here, so concatenating null with "a" gives "a".
        /// </summary>
        static internal object
        ConcatStrings(object e, object l)
        {
            return (string)e + (string)l;
        }
        static internal object
        GetMessage(object e)
        {
            return ((System.Exception)e).Message;
        }
        static internal int
        GetNodeCount(object e)
        {
            return ((System.Xml.XmlNodeList)e).Count;
        }
        static internal object
        GetNodeEnumerator(object e)
        {
            return ((System.Xml.XmlNodeList)e).GetEnumerator();
        }
        static internal object
        GetNodeValue(object e)
        {
            return ((System.Xml.XmlNode)e).Value;
        }
        /// <summary>
        /// Returns MoveNext's result; false ends the node loop in CollectAttributeValues.
        /// </summary>
        static internal bool
        AdvanceNode(object e)
        {
            return ((System.Collections.IEnumerator)e).MoveNext();
        }
        static internal void
        DisposeEnumerator(object e)
        {
            ((System.IDisposable)e).Dispose();
        }
        /// <summary>
        /// Returns the date parser's elapsed time, which RefreshIfStale compares against
        /// lastInterval.
        /// </summary>
        static internal System.TimeSpan
        GetElapsed(object e)
        {
            return ((DateTimeParser)e).Elapsed();
        }
        /// <summary>
        /// Blocks the calling thread for the given number of milliseconds; RefreshIfStale passes
        /// 45.
        /// </summary>
        static internal void
        Pause(int e)
        {
            System.Threading.Thread.Sleep(e);
        }
        /// <summary>
        /// Passes the loaded document and the two times, in the order given, to the store, which
        /// builds and returns the replacement document.
        /// </summary>
        static internal object
        BuildDocument(object e, object l, System.DateTime o, System.DateTime x)
        {
            return ((SettingsStore)e).BuildDocument((System.Xml.XmlDocument)l, o, x);
        }
    }
}
