/*
 * Keeps one package's XML content behind the BaseSyncTask overrides. Each operation rewinds the
 * package stream, loads it into an XmlDocument with no resolver, and passes it to XmlFileStore or
 * to the licence and signature helpers. When the content changes, the new document is saved to a
 * MemoryStream and written back through Gv83bGTTEh. Most operations run only when mvmuBKbYvF
 * returns true, log their own codes, catch AbandonedMutexException apart from other errors, and
 * then call oHsuDHfNu6. LufuEnS8dR and lGYuyy7QnZ carry state between the methods, and LastElapsed
 * limits how often ROWZ1jrh3u does its work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Threading;
using fTBGlCOVjZkdx28kXWd;
using EmKEL9b7HnLgeZAbksw;
using DRmkWBTdYfBSX0AB2W;
using R7eTS2rGnuPqOqoOr5;
using Tracing;
using Licensing;
using Licensing2;
using Licensing3;
using gv9aOybIiJYBPa3cjDV;
using X3JnBfW5fpLYRY1Ow6i;
using kqYiYYmPJ8JYacKhMrD;
using ej18GGmWwln0mXwMM0f;
using aWZGO6bX76dau36kTG1;
using XPRZ3xbPphfi2fOYBaD;


namespace XmlReportExport
{
    internal class XmlReportLoader : BaseSyncTask
    {
        /// <summary>
        /// Holds the PackageInfo passed to the constructor as an object, so every use casts it back
        /// to PackageInfo.
        /// </summary>
        internal object Source;
        /// <summary>
        /// Elapsed value from the date parser at the last run of ROWZ1jrh3u that passed its gates.
        /// It starts at zero, so the first unforced run needs a reading of at least four hours.
        /// </summary>
        internal TimeSpan LastElapsed;
        /// <summary>
        /// Built from the package name and passed, after a cast, to ParseLicences in
        /// LoadEntriesForDate.
        /// </summary>
        private object entryFilter;

        internal XmlReportLoader(ILogger logger, PackageInfo package, LogSink logSink, ILicenseInfo licenseInfo, IDateParser dateParser, int taskId)
            : base(logger, logSink, licenseInfo, dateParser, taskId)
        {
            Source = package;
            LastElapsed = new TimeSpan(0L);
            entryFilter = new EntryFilter(logger, ((PackageInfo)Source).U9O3umLLiV());
            l42upAe5Ds = bgCAscHPIMDMJ7xsF7u.miuekJgVMpu3W03tSX7;
        }


        /// <summary>
        /// Returns the shared LufuEnS8dR list only when name matches the package name exactly and
        /// case-sensitively; any other name gives null. The caller gets the live list, not a copy,
        /// so the next LoadEntriesForDate clears and refills what it sees.
        /// </summary>
        internal override List<PackageSpec> FilterEntriesByName(string name)
        {
            // A null name throws here, because Equals is called on name itself.
            if (name.Equals(((PackageInfo)Source).U9O3umLLiV()))
            {
                return LufuEnS8dR;
            }
            return null;
        }


        /// <summary>
        /// Reads a timestamp from the package XML through XmlFileStore, with no mvmuBKbYvF gate and
        /// no logging. If the package has no stream, DateTime.MinValue is returned.
        /// </summary>
        protected override DateTime ReadLastModified()
        {
            Stream stream = ((PackageInfo)Source).hhd3Mdh9rp();
            DateTime lastModified = DateTime.MinValue;

            if (stream != null)
            {
                // The stream is shared between calls and may already have been read, so it is
                // rewound before each load.
                stream.Seek(0L, SeekOrigin.Begin);

                XmlDocument document = new XmlDocument();
                // With no resolver, XmlDocument does not fetch external DTDs or entities while
                // loading.
                document.XmlResolver = null;
                document.Load(stream);
                lastModified = ((XmlFileStore)tnwuA6JPSv).bGYY7KCP3e(document);
            }

            return lastModified;
        }


        internal override string GetSourceName()
        {
            string name = ((PackageInfo)Source).U9O3umLLiV();
            return name;
        }


        /// <summary>
        /// Rebuilds LufuEnS8dR from the package and returns it. The list is returned even after a
        /// caught exception, so it may be empty or only partly filled.
        /// </summary>
        internal override List<PackageSpec> LoadEntriesForDate(DateTime date)
        {
            // Clearing first keeps repeated calls from adding the same licences again.
            LufuEnS8dR.Clear();
            LicenceReader licenceReader = new LicenceReader((ILogger)C3huMUjLC9);
            ResultWriter resultWriter = new ResultWriter();
            SignatureBuilder signatureBuilder = new SignatureBuilder((ILogger)C3huMUjLC9);

            bool succeeded = true;
            try
            {
                if (mvmuBKbYvF(TokenStore.ResourceStrings.llb1oBoAR7(28452)))
                {
                    // The loop body runs exactly once and leaves through the break after the
                    // writer calls.
                    while (true)
                    {
                        Stream stream = ((PackageInfo)Source).hhd3Mdh9rp();
                        if (stream != null)
                        {
                            stream.Seek(0L, SeekOrigin.Begin);
                            XmlDocument document = new XmlDocument();
                            document.XmlResolver = null;
                            document.Load(stream);
                            // The helper reads the document with the fixed argument 2, the value
                            // XDAuUt6KSB and the entry filter. A null result is skipped, so the
                            // list may stay empty.
                            List<PackageSpec> licences = licenceReader.ParseLicences(document, 2, XDAuUt6KSB, (Agw1Bub48jW6GDqI8RM)entryFilter);
                            if (licences != null)
                            {
                                LufuEnS8dR.AddRange(licences);
                            }
                            // lGYuyy7QnZ is replaced only when a stream was loaded; without one it
                            // keeps its earlier value for the writer call below.
                            lGYuyy7QnZ = signatureBuilder.ytGYIGI8se(document);
                        }
                        // Runs even when no stream was read, so the writers may get an empty list
                        // together with the old lGYuyy7QnZ.
                        resultWriter.jmXYGOI3Nb(LufuEnS8dR, date, lGYuyy7QnZ);
                        resultWriter.Q9dYd420mm(LufuEnS8dR);
                        break;
                    }
                }
            }
            catch (AbandonedMutexException mutexException)
            {
                // Each method uses a run of three log codes: one for entry and one for each catch.
                // Here 106002 marks an abandoned mutex and 106003 any other error.
                C3huMUjLC9?.F3t38CUoCV(106002, TokenStore.ResourceStrings.llb1oBoAR7(1048) + mutexException.Message);
            }
            catch (Exception exception)
            {
                C3huMUjLC9?.F3t38CUoCV(106003, TokenStore.ResourceStrings.llb1oBoAR7(1048) + exception.Message);
            }

            // An abandoned mutex is still owned, so after any exception the closing call still
            // runs. Every method below follows the same pattern, with its own pair of log codes.
            if (succeeded)
            {
                oHsuDHfNu6(TokenStore.ResourceStrings.llb1oBoAR7(28468));
            }
            return LufuEnS8dR;
        }


        /// <summary>
        /// Merges the given nodes into the package document through wAiY8THANx, updates lGYuyy7QnZ,
        /// writes the result back and then calls KZkuver5Ep.
        /// </summary>
        internal override void ProcessNodeList(XmlNodeList nodes)
        {
            bool succeeded = true;

            try
            {
                if (mvmuBKbYvF(TokenStore.ResourceStrings.llb1oBoAR7(28484)))
                {
                    C3huMUjLC9?.F3t38CUoCV(106006, "");

                    Stream stream = ((PackageInfo)Source).hhd3Mdh9rp();
                    XmlDocument document = null;
                    XmlDocument result = null;

                    if (stream != null)
                    {
                        stream.Seek(0L, SeekOrigin.Begin);
                        document = new XmlDocument();
                        document.XmlResolver = null;
                        document.Load(stream);
                        // When zjru9UwfVc returns any keys, fSfYvycBIt processes the document with
                        // them before the merge; an empty key list leaves it as loaded.
                        List<string> keys = zjru9UwfVc();
                        bool hasKeys = keys.Count > 0;
                        if (hasKeys)
                        {
                            document = ((XmlFileStore)tnwuA6JPSv).fSfYvycBIt(keys, document, 1, "");
                        }
                    }

                    // If the stream was null, document is still null when passed here; result is
                    // filled only through the ref argument.
                    lGYuyy7QnZ = ((XmlFileStore)tnwuA6JPSv).wAiY8THANx(nodes, 1, document, ref result);

                    MemoryStream output = new MemoryStream();
                    // If the store call leaves result null, Save throws and the general catch logs
                    // code 106008.
                    result.Save(output);
                    ((PackageInfo)Source).Gv83bGTTEh(output);
                    // Called only inside the gated block, after the write-back.
                    KZkuver5Ep();
                }
            }
            catch (AbandonedMutexException mutexException)
            {
                C3huMUjLC9?.F3t38CUoCV(106007, TokenStore.ResourceStrings.llb1oBoAR7(1048) + mutexException.Message);
            }
            catch (Exception exception)
            {
                C3huMUjLC9?.F3t38CUoCV(106008, TokenStore.ResourceStrings.llb1oBoAR7(1048) + exception.Message);
            }

            if (succeeded)
            {
                oHsuDHfNu6(TokenStore.ResourceStrings.llb1oBoAR7(28500));
            }
        }


        /// <summary>
        /// Follows the same load, key and write-back steps as ProcessNodeList, but calls iurY1YB3oL
        /// on the nodes instead.
        /// </summary>
        internal override void ApplyNodeTransform(XmlNodeList nodes)
        {
            bool succeeded = true;

            try
            {
                if (mvmuBKbYvF(TokenStore.ResourceStrings.llb1oBoAR7(28516)))
                {
                    C3huMUjLC9?.F3t38CUoCV(106011, "");

                    Stream stream = ((PackageInfo)Source).hhd3Mdh9rp();
                    XmlDocument document = null;

                    if (stream != null)
                    {
                        stream.Seek(0L, SeekOrigin.Begin);
                        document = new XmlDocument();
                        document.XmlResolver = null;
                        document.Load(stream);
                        List<string> keys = zjru9UwfVc();
                        bool hasKeys = keys.Count > 0;
                        if (hasKeys)
                        {
                            document = ((XmlFileStore)tnwuA6JPSv).fSfYvycBIt(keys, document, 1, "");
                        }
                    }

                    XmlDocument result = null;
                    lGYuyy7QnZ = ((XmlFileStore)tnwuA6JPSv).iurY1YB3oL(nodes, 1, document, ref result);

                    MemoryStream output = new MemoryStream();
                    result.Save(output);
                    ((PackageInfo)Source).Gv83bGTTEh(output);
                }
                // Unlike ProcessNodeList, this call sits outside the gated block, so it also runs
                // when mvmuBKbYvF returns false.
                KZkuver5Ep();
            }
            catch (AbandonedMutexException mutexException)
            {
                C3huMUjLC9?.F3t38CUoCV(106012, TokenStore.ResourceStrings.llb1oBoAR7(1048) + mutexException.Message);
            }
            catch (Exception exception)
            {
                C3huMUjLC9?.F3t38CUoCV(106013, TokenStore.ResourceStrings.llb1oBoAR7(1048) + exception.Message);
            }

            if (succeeded)
            {
                oHsuDHfNu6(TokenStore.ResourceStrings.llb1oBoAR7(28532));
            }
        }


        /// <summary>
        /// Gathers one attribute value from each node and passes the list to Yh4YQbxZFs along with
        /// the package document. No key pass with zjru9UwfVc is done here.
        /// </summary>
        internal override void CollectAttributeValues(XmlNodeList nodes)
        {
            bool succeeded = true;

            try
            {
                if (mvmuBKbYvF(TokenStore.ResourceStrings.llb1oBoAR7(28548)))
                {
                    C3huMUjLC9?.F3t38CUoCV(106016, "");

                    // A null or empty node list skips the store call and the write-back, but
                    // KZkuver5Ep still runs.
                    bool hasNodes = nodes != null && nodes.Count > 0;
                    if (hasNodes)
                    {
                        List<string> values = new List<string>();

                        foreach (XmlNode node in nodes)
                        {
                            // A node without this attribute gives a null reference here, which the
                            // general catch logs as code 106018.
                            values.Add(node.Attributes[LicenseInfo.LicenseDetails.LicenseName].Value);
                        }

                        Stream stream = ((PackageInfo)Source).hhd3Mdh9rp();
                        XmlDocument document = new XmlDocument();
                        document.XmlResolver = null;
                        // With no stream, an empty XmlDocument is passed on instead of null.
                        if (stream != null)
                        {
                            stream.Seek(0L, SeekOrigin.Begin);
                            document.Load(stream);
                        }

                        XmlDocument result = null;
                        lGYuyy7QnZ = ((XmlFileStore)tnwuA6JPSv).Yh4YQbxZFs(values, 1, document, ref result);

                        MemoryStream output = new MemoryStream();
                        result.Save(output);
                        ((PackageInfo)Source).Gv83bGTTEh(output);
                    }
                    KZkuver5Ep();
                }
            }
            catch (AbandonedMutexException mutexException)
            {
                C3huMUjLC9?.F3t38CUoCV(106017, TokenStore.ResourceStrings.llb1oBoAR7(1048) + mutexException.Message);
            }
            catch (Exception exception)
            {
                C3huMUjLC9?.F3t38CUoCV(106018, TokenStore.ResourceStrings.llb1oBoAR7(1048) + exception.Message);
            }

            if (succeeded)
            {
                oHsuDHfNu6(TokenStore.ResourceStrings.llb1oBoAR7(28564));
            }
        }


        /// <summary>
        /// Trims the package XML to a time window, at most once every four hours unless force is
        /// set. Both early returns skip mvmuBKbYvF, the logging and the closing oHsuDHfNu6.
        /// </summary>
        internal override void ROWZ1jrh3u(bool force)
        {
            TimeSpan elapsed = ((IDateParser)oD3uJHqyts).Q5SZfT4cwc();
            TimeSpan sinceLast = elapsed.Subtract(LastElapsed);
            bool succeeded = true;

            if (!dvXucwEZO4)
            {
                return;
            }

            // Example: LastElapsed is 1h and elapsed is 4.5h, so sinceLast is 3.5h and nothing
            // happens. At 5h the difference is 4h and the run goes ahead.
            bool due = force ? true : sinceLast.TotalHours >= 4;
            if (!due)
            {
                return;
            }

            // Set before the try block, so a run that then throws still waits four more hours.
            LastElapsed = elapsed;

            try
            {
                XmlFileStore store = new XmlFileStore((ILogger)C3huMUjLC9);
                DateTime nextTimestamp;
                // Only when the parser yields a timestamp from lGYuyy7QnZ is anything done;
                // otherwise lGYuyy7QnZ keeps its value.
                if (((IDateParser)oD3uJHqyts).s2qZdvu1FZ(lGYuyy7QnZ, out nextTimestamp))
                {
                    DateTime now = DateTime.Now;
                    // The current time and the next timestamp are both converted to UTC before
                    // LpaYZgHRYp receives them.
                    DateTime nowUtc = now.ToUniversalTime();
                    Thread.Sleep(45);
                    DateTime nextUtc = nextTimestamp.ToUniversalTime();

                    if (mvmuBKbYvF(TokenStore.ResourceStrings.llb1oBoAR7(28580)))
                    {
                        C3huMUjLC9?.F3t38CUoCV(106021, "");
                        Stream stream = ((PackageInfo)Source).hhd3Mdh9rp();
                        // The stream is not checked for null here, so a missing stream throws and
                        // is logged as code 106023.
                        stream.Seek(0L, SeekOrigin.Begin);

                        XmlDocument document = new XmlDocument();
                        document.XmlResolver = null;
                        document.Load(stream);
                        XmlDocument filtered = store.LpaYZgHRYp(document, nowUtc, nextUtc);

                        MemoryStream output = new MemoryStream();
                        filtered.Save(output);
                        ((PackageInfo)Source).Gv83bGTTEh(output);
                    }

                    // Assigned even when mvmuBKbYvF returned false and the document was not
                    // rewritten.
                    lGYuyy7QnZ = nextTimestamp;
                }
            }
            catch (AbandonedMutexException mutexException)
            {
                C3huMUjLC9?.F3t38CUoCV(106022, TokenStore.ResourceStrings.llb1oBoAR7(1048) + mutexException.Message);
            }
            catch (Exception exception)
            {
                C3huMUjLC9?.F3t38CUoCV(106023, TokenStore.ResourceStrings.llb1oBoAR7(1048) + exception.Message);
            }

            if (succeeded)
            {
                oHsuDHfNu6(TokenStore.ResourceStrings.llb1oBoAR7(28596));
            }
        }


        /// <summary>
        /// Hands the raw package stream, the report parts and the package name to SLFYJKFiW9 with a
        /// null last argument. The stream is not rewound or null-checked here, and nothing is
        /// written back through Gv83bGTTEh.
        /// </summary>
        internal override void WriteTransformedReport(string reportName, List<Tuple<string, string>> headers, XmlNode template, List<Tuple<string, string>> columns, List<List<Tuple<string, string>>> rows)
        {
            bool succeeded = true;
            try
            {
                if (mvmuBKbYvF(TokenStore.ResourceStrings.llb1oBoAR7(28612)))
                {
                    C3huMUjLC9?.F3t38CUoCV(106026, "");
                    XmlFileStore store = new XmlFileStore((ILogger)C3huMUjLC9);
                    Stream stream = ((PackageInfo)Source).hhd3Mdh9rp();
                    store.SLFYJKFiW9(stream, reportName, headers, template, columns, rows, ((PackageInfo)Source).U9O3umLLiV(), null);
                }
            }
            catch (AbandonedMutexException mutexException)
            {
                C3huMUjLC9?.F3t38CUoCV(106027, TokenStore.ResourceStrings.llb1oBoAR7(1048) + mutexException.Message);
            }
            catch (Exception exception)
            {
                C3huMUjLC9?.F3t38CUoCV(106028, TokenStore.ResourceStrings.llb1oBoAR7(1048) + exception.Message);
            }
            if (succeeded)
            {
                oHsuDHfNu6(TokenStore.ResourceStrings.llb1oBoAR7(28628));
            }
        }


        /// <summary>
        /// Returns the keys that kyCYc5Mw4L reads from the package stream. It returns null when
        /// mvmuBKbYvF returns false or an exception is caught, so callers must check for null.
        /// </summary>
        internal override List<string> ReadKeyList()
        {
            bool succeeded = true;
            List<string> keys = null;
            try
            {
                if (mvmuBKbYvF(TokenStore.ResourceStrings.llb1oBoAR7(28644)))
                {
                    C3huMUjLC9?.F3t38CUoCV(106031, "");
                    XmlFileStore store = new XmlFileStore((ILogger)C3huMUjLC9);
                    Stream stream = ((PackageInfo)Source).hhd3Mdh9rp();
                    keys = store.kyCYc5Mw4L(stream);
                }
            }
            catch (AbandonedMutexException mutexException)
            {
                C3huMUjLC9?.F3t38CUoCV(106032, TokenStore.ResourceStrings.llb1oBoAR7(1048) + mutexException.Message);
            }
            catch (Exception exception)
            {
                C3huMUjLC9?.F3t38CUoCV(106033, TokenStore.ResourceStrings.llb1oBoAR7(1048) + exception.Message);
            }

            if (succeeded)
            {
                oHsuDHfNu6(TokenStore.ResourceStrings.llb1oBoAR7(28660));
            }
            return keys;
        }
    }
}
