/*
 * Refreshes licence state and builds XML documents and a text report from licence data. Refresh
 * does nothing unless IsNotAfter fails for fpsHq9mn7T against CurrentTime. Otherwise, while
 * holding Owner, it registers listeners on ChangeNotifierRef, reloads Entries for the current
 * date, and flags overlaps. It then sets Gate from HasChanges and passes Entries to Catalog, first
 * to update licence status and then to rebuild. Numbered FlushPending calls on the file log writer
 * mark each step when a logger exists. The other methods build XmlDocuments from Resolver2,
 * ConfigSource or the task list names, and WriteReport writes a short text report to a file.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using App.Config;
using App.Licensing;
using App.Output;
using App.Records;
using App.Settings;
using App.XmlConfig;
using FileLogging;
using LicenceSynchronization;
using LicenseReporting;
using Licensing;
using Licensing3;
using Logging;
using Providers;
using Scheduling;
using TaskScheduling;

namespace App.Configuration2
{
    internal partial class AsyncInvoker : LogWriterBase
    {
        internal void Refresh()
        {
            if (logger != null)
            {
                ((FileLogWriter)logger).FlushPending(1010, "");
            }

            // This early return also skips the CurrentTime update and StopPollTimer further down.
            if (IsNotAfter(fpsHq9mn7T, CurrentTime))
            {
                return;
            }

            // Every step that registers listeners, reloads entries and rebuilds runs while holding
            // Owner. Other code that locks Owner cannot interleave with it.
            lock (Owner)
            {
                // The empty catch swallows any exception from these steps. CurrentTime is still
                // updated and the poll timer still stopped after a failed refresh.
                try
                {
                    StartMonitor(ChangeNotifierRef);
                    AddListener(ChangeNotifierRef, new LicenceSynchronizer((ILogger)logger, this, (ILicenceInfo)Context, (ValueSourceRule)GetNodeValue2(Resolver2), (IClock)Context2, w4GHm0UGIL));
                    AddListener(ChangeNotifierRef, new LicenceImporter((ILogger)logger, this, (ILicenceInfo)Context, (ValueSourceRule)GetNodeValue2(Resolver2), (IClock)Context2, w4GHm0UGIL));
                    RegisterHandler(ChangeNotifierRef, this, Descriptor, w4GHm0UGIL);
                    if (logger != null)
                    {
                        ((FileLogWriter)logger).FlushPending(1096, "");
                    }

                    // Entries is cleared before reloading, so a null result from GetEntriesForDate
                    // leaves it empty rather than holding the previous entries.
                    ClearItems(Entries);
                    List<MessageNode> entries = ((RecurringTaskList)ChangeNotifierRef).GetEntriesForDate(GetNow());
                    if (entries != null)
                    {
                        Entries.AddRange(entries);
                    }

                    Scheduler scheduler = new Scheduler();
                    if (logger != null)
                    {
                        ((FileLogWriter)logger).FlushPending(1014, "");
                    }

                    // Overlaps are flagged before UpdateLicenseStatus and RebuildLicenses, which
                    // both receive this same Entries list.
                    scheduler.FlagOverlaps(Entries);
                    if (logger != null)
                    {
                        ((FileLogWriter)logger).FlushPending(1015, "");
                    }

                    // Gate is reset to false on every refresh and set to true only when HasChanges
                    // reports pending changes. Log codes 1022 and 1020 record which branch ran.
                    SetSuspended(Gate, false);
                    if (HasChanges(ChangeNotifierRef))
                    {
                        SetSuspended(Gate, true);
                        if (logger != null)
                        {
                            ((FileLogWriter)logger).FlushPending(1022, "");
                        }
                    }
                    else
                    {
                        if (logger != null)
                        {
                            ((FileLogWriter)logger).FlushPending(1020, "");
                        }
                    }

                    if (logger != null)
                    {
                        ((FileLogWriter)logger).FlushPending(1025, "");
                    }

                    ((LicenseDocumentBuilder)Catalog).UpdateLicenseStatus(Entries);
                    if (logger != null)
                    {
                        ((FileLogWriter)logger).FlushPending(1016, "");
                    }

                    ((LicenseDocumentBuilder)Catalog).RebuildLicenses(Entries);
                    FlushPending();
                }
                catch
                {
                }
            }

            // CurrentTime takes fpsHq9mn7T only after the locked section finishes, whether or not
            // it threw.
            CurrentTime = fpsHq9mn7T;
            if (logger != null)
            {
                ((FileLogWriter)logger).FlushPending(1026, "");
            }

            StopPollTimer();
        }

        /// <summary>
        /// Loads a document through XmlHelper and finds its root under GetDefaultKey. For each task
        /// name, it writes the name as an attribute value, keyed by GetReportData(), on the child
        /// found under the root by LicenceCatalog.Key.
        /// </summary>
        internal XmlDocument BuildTaskDocument(XmlNode node)
        {
            XmlHelper helper = new XmlHelper((ILogger)logger);
            XmlDocument document = (XmlDocument)ReadValueByName(helper, GetLicenceKeys());
            XmlNode root = (XmlNode)SelectFirstNode(GetDocumentRoot(document), GetDefaultKey());
            List<string> names = ((RecurringTaskList)ChangeNotifierRef).GetAllNames();
            // The explicit enumerator with Dispose in finally behaves like a foreach loop over
            // names.
            List<string>.Enumerator enumerator = names.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    string name = enumerator.Current;
                    XmlNode child = (XmlNode)FindChildNode(helper, root, LicenceCatalog.Key);
                    SetChildAttribute(helper, child, GetReportData(), name);
                }
            }
            finally
            {
                enumerator.Dispose();
            }

            return document;
        }

        internal void WriteReport(string text)
        {
            // If CreateFile yields no stream, the method returns without writing anything.
            FileStream stream = (FileStream)CreateFile(GetStoredKeys(Context));
            if (stream == null)
            {
                return;
            }

            try
            {
                TextWriter writer = new StreamWriter(stream);
                try
                {
                    // The report has three lines: resource 1666 with the current time, resource
                    // 676 with the logger's lastLevel, and the given text. With no logger, the
                    // level passed to JoinStrings is null.
                    WriteTextLine(writer, JoinStrings(GetResourceString(1666), GetNow().ToString()));
                    string level = logger != null ? ((FileLogWriter)logger).lastLevel.ToString() : null;
                    WriteTextLine(writer, JoinStrings(GetResourceString(676), level));
                    WriteTextLine(writer, text);
                }
                finally
                {
                    if (writer != null)
                    {
                        // The writer is disposed before the outer finally closes the stream.
                        DisposeObject(writer);
                    }
                }
            }
            finally
            {
                CloseStream(stream);
            }
        }

        internal XmlDocument FctGetDongles()
        {
            // The result of IsAvailable is discarded. Only ResolveProduct's result is returned.
            IsAvailable(Descriptor);
            return (XmlDocument)ResolveProduct(ConfigSource, Descriptor);
        }

        internal XmlDocument ConvertNodeToDocument(XmlNode ndFct)
        {
            return (XmlDocument)CompareNodeValue(Resolver2, ndFct);
        }

        internal XmlDocument LoadRootDocument()
        {
            return (XmlDocument)GetNodeResult(Resolver2);
        }

        /// <summary>
        /// Parses the client info into a document and adds a GetQueryStatus-named attribute to the
        /// root element found under GetDefaultKey. The attribute's value is resource 1682 when
        /// IsLicenceValid(IsEnabled) holds, otherwise resource 1640.
        /// </summary>
        internal XmlDocument BuildAttributedDocument()
        {
            XmlDocument document = ((LicenseXmlWriter)ConfigSource).ParseXml((string)GetClientInfo());
            XmlNode root = (XmlNode)SelectFirstNode(GetDocumentRoot(document), GetDefaultKey());
            XmlAttribute attribute = document.CreateAttribute((string)GetQueryStatus());
            object value = IsLicenceValid(IsEnabled) ? GetResourceString(1682) : GetResourceString(1640);
            SetNodeValue(attribute, value);
            AppendAttribute(GetAttributes(root), attribute);
            return document;
        }
    }
}
