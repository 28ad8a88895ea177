/*
 * Reads, rewrites and builds licence XML files. File-backed updates load the current document and
 * hand it to the cache's Prepare, Register and GetTimestamp in that order. They then derive a new
 * document from the product nodes under its Licences element, by merging incoming nodes, blanking
 * the value of matched nodes, or dropping named nodes. The new document goes to
 * LicenceSigner.WriteLicence with two instants, and SaveWithFileTimes saves it and stamps the
 * file's creation and last-write times from attributes inside it. BuildLicence instead assembles a
 * fresh document from caller data and selected source product nodes, signs it and saves it. The
 * static helpers at the end wrap single XML, file, cache and logging calls behind object
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

namespace App.Readers
{
    /// <summary>
    /// Holds one signer and one cache, both created from the same logger in the constructor and
    /// used by every update path.
    /// </summary>
    internal class LicenceManager
    {
        /// <summary>
        /// Typed object, so each use casts back to Licensing4.LicenceSigner or
        /// LicenceCaching.ILicenceCache; the constructor assigns both, so those casts match.
        /// </summary>
        object signer, cache;
        Logging.ILogger logger;

        /// <summary>
        /// Runs the static bootstrap on each construction before the signer and cache are built.
        /// The logger may be null: every LogMessage and LogEvent call below checks logger first.
        /// </summary>
        internal LicenceManager(Logging.ILogger e)
        {
            InitializeRuntime();
            signer = null;
            cache = null;
            logger = null;
            logger = e;
            signer = new Licensing4.LicenceSigner(e);
            cache = new LicenceCaching.ILicenceCache(e);
        }

        /// <summary>
        /// Rewrites the file at path e in place, passing the caller's l and o on to WriteLicence. A
        /// missing file is ignored and nothing is created.
        /// </summary>
        internal void ImportLicenceFile(string e, DateTime l, DateTime o)
        {
            if (File.Exists(e))
            {
                XmlDocument x = new XmlDocument(), by;
                using (Stream @do = new FileStream(e, FileMode.Open, FileAccess.Read))
                {
                    x.Load(@do);
                    @do.Close();
                }
                by = FilterNodesByDate(x, l, o);
                SaveWithFileTimes(by, e);
            }
        }

        /// <summary>
        /// Copies every product node under the source's Licences element into a new empty document,
        /// in source order, skipping none; l and o go only to WriteLicence. Without a Licences
        /// element the result keeps an empty Licences element and is still passed to WriteLicence.
        /// </summary>
        internal XmlDocument FilterNodesByDate(XmlDocument e, DateTime l, DateTime o)
        {
            XmlDocument @as = new XmlDocument();
            // e must have a document element, otherwise SelectSingleNode is called on null and
            // throws NullReferenceException.
            XmlNode x = CreateEmptyDocument(@as), by = (XmlNode)e.DocumentElement.SelectSingleNode(App.Licensing.LicenceCatalog.Licences);
            XmlNodeList @do = by != null ? by.SelectNodes(App.Licensing.LicenceCatalog.ReadProductText()) : null;
            if (@do != null)
            {
                foreach (XmlNode dp in @do)
                {
                    // ImportNode with deep true copies the node and its subtree into @as, since a
                    // node owned by e cannot be appended to another document directly.
                    x.AppendChild(@as.ImportNode(dp, true));
                }
            }
            ((Licensing4.LicenceSigner)signer).WriteLicence(@as, l, o);
            return @as;
        }

        /// <summary>
        /// Returns DateTime.MinValue when the file does not exist; otherwise the cache reads the
        /// timestamp from the freshly loaded document.
        /// </summary>
        internal DateTime ReadLastModified(string e)
        {
            DateTime l = DateTime.MinValue;
            if (File.Exists(e))
            {
                XmlDocument o = new XmlDocument();
                o.Load(e);
                l = ((LicenceCaching.ILicenceCache)cache).ReadTimestamp(o);
            }
            return l;
        }

        internal DateTime GetDocumentTimestamp(XmlDocument e)
        {
            DateTime o = ((LicenceCaching.ILicenceCache)cache).ReadTimestamp(e);
            return o;
        }

        /// <summary>
        /// Merges the incoming nodes e into the licence file at path o, creating the file first if
        /// needed. dp and dq are UTC readings separated by the 45 ms sleep, so dq is later than dp,
        /// and the same pair is used both for a newly created file and for the merged result.
        /// </summary>
        internal void WriteLicenceEntries(XmlNodeList e, int l, string o)
        {
            DateTime dp = (DateTime.Now).ToUniversalTime();
            System.Threading.Thread.Sleep(45);
            DateTime dq = (DateTime.Now).ToUniversalTime();
            // A new file gets an empty Licences document, passed to WriteLicence and saved with
            // file times, so the load below always finds a file.
            if (!File.Exists(o))
            {
                XmlDocument dr = new XmlDocument();
                CreateEmptyDocument(dr);
                ((Licensing4.LicenceSigner)signer).WriteLicence(dr, dp, dq);
                SaveWithFileTimes(dr, o);
            }
            XmlDocument by = new XmlDocument();
            using (Stream ds = new FileStream(o, FileMode.Open, FileAccess.Read))
            {
                by.Load(ds);
            }
            // Only l == 1 yields the empty string; for example l = 0 or l = 2 both pass resource
            // 8352 to the cache calls.
            string @as = l == 1 ? "" : (string)GetLocalizedString(8352);
            ((LicenceCaching.ILicenceCache)cache).Prepare(by);
            ((LicenceCaching.ILicenceCache)cache).Register(by, o, @as);
            ((LicenceCaching.ILicenceCache)cache).GetTimestamp(by, o, @as);
            // MergeLicences returns a new document; only that result is written back over the file
            // at o, not the loaded document by.
            XmlDocument @do = MergeLicences(by, e);
            ((Licensing4.LicenceSigner)signer).WriteLicence(@do, dp, dq);
            SaveWithFileTimes(@do, o);
        }

        /// <summary>
        /// Differs from WriteLicenceEntries in two ways: a missing file at o leaves everything
        /// untouched, and the new content comes from KeepMatchingLicences, which blanks the value
        /// attribute of file nodes whose LN matches an incoming node instead of merging.
        /// </summary>
        internal void SaveLicenceRecords(XmlNodeList e, int l, string o)
        {
            DateTime dt = DateTime.Now.ToUniversalTime();
            System.Threading.Thread.Sleep(45);
            DateTime du = DateTime.Now.ToUniversalTime();
            bool dq = FileExists(o);
            if (dq)
            {
                XmlDocument dp = new XmlDocument();
                using (Stream ds = new FileStream(o, FileMode.Open, FileAccess.Read))
                {
                    dp.Load(ds);
                }
                string @do = l == 1 ? "" : Localization2.ResourceLookup.GetString(8352);
                ((LicenceCaching.ILicenceCache)cache).Prepare(dp);
                ((LicenceCaching.ILicenceCache)cache).Register(dp, o, @do);
                ((LicenceCaching.ILicenceCache)cache).GetTimestamp(dp, o, @do);
                XmlDocument dv = KeepMatchingLicences(dp, e);
                ((Licensing4.LicenceSigner)signer).WriteLicence(dv, dt, du);
                SaveWithFileTimes(dv, o);
            }
        }

        /// <summary>
        /// Removes from the file at o every product node whose LN appears in e, then saves the
        /// result with file times; a missing file stays missing.
        /// </summary>
        internal void UpdateLicenceFile(List<string> e, int l, string o)
        {
            if (File.Exists(o))
            {
                XmlDocument @as = new XmlDocument();
                using (Stream @do = new FileStream(o, FileMode.Open, FileAccess.Read))
                {
                    @as.Load(@do);
                    @do.Close();
                }
                XmlDocument by = BuildLicenceDocument(e, @as, l, o);
                SaveWithFileTimes(by, o);
            }
        }

        internal XmlDocument BuildLicenceDocument(List<string> e, XmlDocument l, int o, string x)
        {
            DateTime @as = DateTime.Now;
            DateTime by = @as.ToUniversalTime();
            System.Threading.Thread.Sleep(45);
            @as = DateTime.Now;
            DateTime @do = @as.ToUniversalTime();
            XmlDocument dq = null;
            string dr = o == 1 ? "" : Localization2.ResourceLookup.GetString(8352);
            ((LicenceCaching.ILicenceCache)cache).Prepare(l);
            ((LicenceCaching.ILicenceCache)cache).Register(l, x, dr);
            ((LicenceCaching.ILicenceCache)cache).GetTimestamp(l, x, dr);
            dq = RemoveLicences(l, e);
            ((Licensing4.LicenceSigner)signer).WriteLicence(dq, by, @do);
            return dq;
        }

        /// <summary>
        /// In-memory merge: the result leaves through ref x, nothing is saved and no cache calls
        /// are made. The returned value is the local time read before the sleep, the same instant
        /// WriteLicence got as by, but in local form.
        /// </summary>
        internal DateTime MergeNodesWithTimes(XmlNodeList e, int l, XmlDocument o, ref XmlDocument x)
        {
            DateTime @as = DateTime.Now, by = @as.ToUniversalTime();
            System.Threading.Thread.Sleep(45);
            DateTime @do = (DateTime.Now).ToUniversalTime();
            x = MergeLicences(o, e);
            ((Licensing4.LicenceSigner)signer).WriteLicence(x, by, @do);
            return @as;
        }

        /// <summary>
        /// Same pattern using KeepMatchingLicences; because that method blanks value attributes on
        /// the source nodes before copying them, matched nodes in o are changed in place as well.
        /// </summary>
        internal DateTime ApplyNodeTimes(XmlNodeList e, int l, XmlDocument o, ref XmlDocument x)
        {
            DateTime @as = DateTime.Now, by = @as.ToUniversalTime();
            System.Threading.Thread.Sleep(45);
            DateTime dp = (DateTime.Now).ToUniversalTime();
            x = KeepMatchingLicences(o, e);
            ((Licensing4.LicenceSigner)signer).WriteLicence(x, by, dp);
            return @as;
        }

        /// <summary>
        /// Same pattern using RemoveLicences; a null o gives x an empty Licences document.
        /// </summary>
        internal DateTime CreateLicenceDocument(List<string> e, int l, XmlDocument o, ref XmlDocument x)
        {
            DateTime @as = DateTime.Now, by = @as.ToUniversalTime();
            System.Threading.Thread.Sleep(45);
            DateTime @do = DateTime.Now.ToUniversalTime();
            x = RemoveLicences(o, e);
            ((Licensing4.LicenceSigner)signer).WriteLicence(x, by, @do);
            return @as;
        }

        /// <summary>
        /// e may be null, giving an empty existing list; a non-null e must have a document element.
        /// The result lists accepted incoming nodes first, then the surviving existing nodes.
        /// </summary>
        private XmlDocument MergeLicences(XmlDocument e, XmlNodeList l)
        {
            XmlDocument o = new XmlDocument();
            XmlNode x = CreateEmptyDocument(o), @as = e != null ? (XmlNode)e.DocumentElement.SelectSingleNode(App.Licensing.LicenceCatalog.Licences) : null;
            XmlNodeList by = @as != null ? @as.SelectNodes(App.Licensing.LicenceCatalog.ReadProductText()) : null;
            MergeNodes(by, l, x);
            return o;
        }

        /// <summary>
        /// A null e yields an empty Licences document. A non-null e must contain a Licences
        /// element, because CopyUnlistedNodes reads the count of the node list it receives.
        /// </summary>
        private XmlDocument RemoveLicences(XmlDocument e, List<string> l)
        {
            XmlDocument o = new XmlDocument();
            XmlNode x = CreateEmptyDocument(o);
            if (e != null)
            {
                XmlNode by = (XmlNode)e.DocumentElement.SelectSingleNode(App.Licensing.LicenceCatalog.Licences);
                XmlNodeList @do = by != null ? by.SelectNodes(App.Licensing.LicenceCatalog.ReadProductText()) : null;
                CopyUnlistedNodes(@do, l, x);
            }
            return o;
        }

        /// <summary>
        /// Every source product node is copied, matched or not; matching only decides whether the
        /// node's value attribute is blanked first. The blanking happens on e's own nodes before
        /// import, so e is modified too.
        /// </summary>
        private XmlDocument KeepMatchingLicences(XmlDocument e, XmlNodeList l)
        {
            XmlDocument o = new XmlDocument();
            XmlNode x = CreateEmptyDocument(o), @as = (XmlNode)e.DocumentElement.SelectSingleNode(App.Licensing.LicenceCatalog.Licences);
            XmlNodeList by = @as != null ? @as.SelectNodes((string)GetProductsXPath()) : null;
            CopyMatchingNodes(by, l, x);
            return o;
        }

        /// <summary>
        /// The times are set after Save, since writing the file sets its last-write time to now.
        /// The FileTimes element under Licences must carry CT and MT attributes holding tick
        /// counts, e.g. MT "638000000000000000" becomes new DateTime(638000000000000000) and is
        /// applied as UTC. Every caller in this class passes a document that has just been through
        /// WriteLicence.
        /// </summary>
        private void SaveWithFileTimes(XmlDocument e, string l)
        {
            SaveXml(e, l);
            XmlNode o = (XmlNode)e.DocumentElement.SelectSingleNode(App.Licensing.LicenceCatalog.Licences), x = (XmlNode)o.SelectSingleNode(App.Licensing.LicenceCatalog.FileTimes);
            XmlAttribute by = (XmlAttribute)x.Attributes[LicenceData.Attributes.AttributeNames2.CT], @do = (XmlAttribute)x.Attributes[LicenceData.Attributes.AttributeNames2.MT];
            DateTime dp = new DateTime(ParseTicks(GetNodeValue(by).ToString())), dq = new DateTime(ParseTicks(GetNodeValue(@do).ToString()));
            SetCreationTime(l, dp);
            File.SetLastWriteTimeUtc(l, dq);
        }

        /// <summary>
        /// Walks source nodes from last to first, so copies come out in reverse source order. Each
        /// source node is compared by LN with every incoming node, and on a match its value
        /// attribute is set to "". A missing value attribute is absorbed by the empty catch.
        /// Example: source [A, B], incoming [B] gives [B with value "", A].
        /// </summary>
        private void CopyMatchingNodes(XmlNodeList e, XmlNodeList l, XmlNode o)
        {
            for (int x = GetCount(e) - 1; x >= 0; x--)
            {
                for (int @as = 0; @as < GetCount(l); @as++)
                {
                    string by = ((XmlAttributeCollection)GetAttributes(l[@as]))[(string)GetNameAttributeName()].Value;
                    string du = (string)GetNodeValue(((XmlNode)GetNodeAt(e, x)).Attributes[LicenceData.Attributes.AttributeNames.LN]);
                    bool dp = by.Equals(du);
                    if (dp)
                    {
                        try
                        {
                            SetNodeValue(((XmlNode)GetNodeAt(e, x)).Attributes[LicenceData.Attributes.AttributeNames.ValueName()], "");
                        }
                        catch
                        {
                        }
                    }
                }
                AppendChildNode(o, ImportNodeInto(GetOwnerDocument(o), GetNodeAt(e, x), true));
            }
        }

        /// <summary>
        /// Copies, in reverse source order, each source node whose LN is not in l, using
        /// case-sensitive ordinal Equals; the inner loop stops at the first match. Example: source
        /// [A, B, C] with l = ["B"] gives [C, A]. Every source node needs an LN attribute.
        /// </summary>
        private void CopyUnlistedNodes(XmlNodeList e, List<string> l, XmlNode o)
        {
            for (int x = e.Count - 1; !(x < 0); x--)
            {
                bool @as = false;
                for (int by = 0; by < l.Count && !@as; by++)
                {
                    string @do = l[by];
                    string dp = e[x].Attributes[LicenceData.Attributes.AttributeNames.LN].Value;
                    @as = @do.Equals(dp);
                }
                if (!@as)
                {
                    o.AppendChild(o.OwnerDocument.ImportNode(e[x], true));
                }
            }
        }

        /// <summary>
        /// Writes under o the accepted incoming nodes from l in their own order, followed by the
        /// existing nodes from e that survive, in their original order. x is the working list of
        /// existing nodes from which superseded ones are removed. e may be null; l may not.
        /// </summary>
        private void MergeNodes(XmlNodeList e, XmlNodeList l, XmlNode o)
        {
            List<XmlNode> x = new List<XmlNode>();
            if (e != null)
            {
                for (int by = 0; by < GetCount(e); by++)
                {
                    x.Add((XmlNode)GetNodeAt(e, by));
                }
            }
            for (int et = 0; et < GetCount(l); et++)
            {
                string dq = "";
                XmlNode dr = (XmlNode)GetNodeAt(l, et);
                int es = 0;
                try
                {
                    dq = (string)GetNodeValue(((XmlAttributeCollection)GetAttributes(dr))[(string)GetNameAttributeName()]);
                }
                catch
                {
                }
                try
                {
                    es = ParseInt(GetNodeValue(GetAttribute(GetAttributes(dr), GetCountAttributeName())));
                }
                catch
                {
                    es = 0;
                }
                // Incoming nodes whose Co attribute is missing, non-numeric or below 3 are dropped
                // without comparison: Co absent gives es = 0 and Co "2" gives 2, so both are
                // skipped, while Co "3" goes on. A missing LN leaves dq as "".
                if (es < 3)
                {
                    continue;
                }
                bool ey = false;
                // Searches from the end so that removing at dv never shifts indexes still to be
                // visited. The search stops once ey is true, meaning an existing node keeps its
                // place and the incoming node is dropped. Incoming nodes are never added to x, so
                // two incoming nodes with the same LN are both appended.
                for (int dv = GetListCount(x) - 1; dv >= 0 && !ey; dv--)
                {
                    XmlNode dw = x[dv];
                    try
                    {
                        if (logger != null)
                        {
                            LogEvent(logger, 1089, "");
                        }
                        string dx = (string)GetNodeValue(GetAttribute(dw.Attributes, LicenceData.Attributes.AttributeNames.LN));
                        ey = dx.Equals(dq);
                        if (ey)
                        {
                            try
                            {
                                if (logger != null)
                                {
                                    LogEvent(logger, 1090, "");
                                }
                                string dz = (string)GetNodeValue(GetAttribute(GetAttributes(dw), GetDateAttributeName()));
                                string ev = ((XmlAttributeCollection)GetAttributes(dr))[(string)GetDateAttributeName()].Value;
                                // A different Date supersedes the existing node: it is removed and
                                // the search goes on. The incoming node is then appended, unless
                                // another existing node with the same LN holds its place.
                                if (!ev.Equals(dz))
                                {
                                    RemoveNodeAt(x, dv);
                                    ey = false;
                                }
                                else
                                {
                                    string eu = (string)GetNodeValue(GetAttribute(dw.Attributes, GetValueAttributeName()));
                                    // Same Date: the existing node keeps its place unless its
                                    // value attribute is empty and its range is lower. Example:
                                    // existing range "1" with empty value against incoming range
                                    // "2" removes the existing node and appends the incoming one;
                                    // a non-empty value or equal ranges keep the existing node.
                                    if (eu.Length == 0)
                                    {
                                        if (logger != null)
                                        {
                                            LogEvent(logger, 1095, "");
                                        }
                                        try
                                        {
                                            // A missing range attribute counts as 0; a non-numeric
                                            // one throws into the empty catch, leaving ey true, so
                                            // the existing node is kept.
                                            int eq = GetAttribute(GetAttributes(dw), GetRangeAttributeName()) != null ? int.Parse((string)GetNodeValue(GetAttribute(GetAttributes(dw), GetRangeAttributeName()))) : 0;
                                            int ef = GetAttribute(GetAttributes(dr), LicenceData.Attributes.AttributeNames.RangeName()) != null ? int.Parse((string)GetNodeValue(GetAttribute(GetAttributes(dr), GetRangeAttributeName()))) : 0;
                                            if (eq < ef)
                                            {
                                                x.RemoveAt(dv);
                                                ey = false;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                            catch (System.Exception ei)
                            {
                                // Reached when the Date attribute on either node, or the value
                                // attribute on the existing node, is missing. The error is logged
                                // and ey stays true, so the existing node is kept and the incoming
                                // one dropped.
                                if (logger != null)
                                {
                                    logger.LogMessage(-1, (string)ConcatStrings(Localization2.ResourceLookup.GetString(1072), GetExceptionMessage(ei)));
                                }
                            }
                        }
                    }
                    catch (System.Exception ej)
                    {
                        // An existing node without an LN attribute lands here; resetting ey treats
                        // it as a non-match and the search continues.
                        if (logger != null)
                        {
                            logger.LogMessage(-1, (string)ConcatStrings(Localization2.ResourceLookup.GetString(1072), ej.Message));
                        }
                        ey = false;
                    }
                }
                if (!ey)
                {
                    AppendChildNode(o, ((XmlDocument)GetOwnerDocument(o)).ImportNode((XmlNode)GetNodeAt(l, et), true));
                }
            }
            // Surviving existing nodes go after all accepted incoming nodes.
            for (int en = 0; en < GetListCount(x); en++)
            {
                AppendChildNode(o, ImportNodeInto(GetOwnerDocument(o), x[en], true));
            }
        }

        /// <summary>
        /// Fills an empty XmlDocument with a declaration, a root element named by ReadLicenceText
        /// and a Licences element inside that root. It returns the Licences element so callers can
        /// append product nodes to it. Each caller passes a new document, since XmlDocument rejects
        /// a second declaration or document element.
        /// </summary>
        private XmlNode CreateEmptyDocument(XmlDocument e)
        {
            // A null standalone argument leaves the standalone attribute out of the declaration.
            XmlDeclaration l = (XmlDeclaration)CreateDeclarationNode(e, GetVersion(), GetEncodingName(), null);
            AppendChildNode(e, l);
            XmlNode @as = (XmlNode)e.CreateNode(XmlNodeType.Element, (string)GetRootElementName(), null), x = (XmlNode)e.CreateNode(XmlNodeType.Element, App.Licensing.LicenceCatalog.Licences, null);
            AppendChildNode(@as, x);
            AppendChildNode(e, @as);
            return x;
        }

        /// <summary>
        /// The file at e is only the source of product nodes, replaced by an empty Licences
        /// document when missing; l is the output path passed through to BuildLicence.
        /// </summary>
        internal XmlDocument BuildLicenceFromFile(string e, string l, List<Tuple<string, string>> o, XmlNode x, List<Tuple<string, string>> @as, List<List<Tuple<string, string>>> by, string @do, SystemInventory.SystemInfoCollector dp)
        {
            XmlDocument dq = new XmlDocument();
            if (File.Exists(e))
            {
                using (Stream ds = new FileStream(e, FileMode.Open, FileAccess.Read))
                {
                    dq.Load(ds);
                }
            }
            else
            {
                CreateEmptyDocument(dq);
            }
            return BuildLicence(dq, l, o, x, @as, by, @do, dp);
        }

        /// <summary>
        /// e must be seekable, since Length and Seek are used. An empty stream is treated like a
        /// missing file, and seeking to 0 lets a stream that was just written be read from its
        /// start.
        /// </summary>
        internal XmlDocument BuildLicenceFromStream(Stream e, string l, List<Tuple<string, string>> o, XmlNode x, List<Tuple<string, string>> @as, List<List<Tuple<string, string>>> by, string @do, SystemInventory.SystemInfoCollector dp)
        {
            XmlDocument dq = new XmlDocument();
            if (e.Length > 0)
            {
                e.Seek(0, SeekOrigin.Begin);
                dq.Load(e);
            }
            else
            {
                CreateEmptyDocument(dq);
            }
            return BuildLicence(dq, l, o, x, @as, by, @do, dp);
        }

        private XmlDocument BuildLicence(XmlDocument e, string l, List<Tuple<string, string>> o, XmlNode x, List<Tuple<string, string>> @as, List<List<Tuple<string, string>>> by, string @do, SystemInventory.SystemInfoCollector dp)
        {
            XmlDocument dq = new XmlDocument();
            App.XmlConfig.XmlHelper dr = new App.XmlConfig.XmlHelper(logger);
            XmlNode ds = (XmlNode)dr.CreateRootElement(dq, App.Licensing.LicenceCatalog.Licences);
            foreach (Tuple<string, string> dy in o)
            {
                dr.AddAttribute(ds, dy.Item1, dy.Item2);
            }
            ds.AppendChild(dq.ImportNode(x, true));
            XmlNode dt = dr.AddChildElement(ds, App.Licensing.LicenceCatalog.Fingerprint);
            foreach (Tuple<string, string> ea in @as)
            {
                dr.AddAttribute(dt, ea.Item1, ea.Item2);
            }
            XmlNode du = dr.AddChildElement(ds, App.Licensing.LicenceCatalog.InstProducts);
            foreach (List<Tuple<string, string>> ec in by)
            {
                XmlNode ed = dr.AddChildElement(du, App.Licensing.LicenceCatalog.InstProd);
                foreach (Tuple<string, string> ef in ec)
                {
                    dr.AddAttribute(ed, ef.Item1, ef.Item2);
                }
            }
            // e must have a document element; without a Licences element under it, LnInfos stays
            // empty and no product node is copied.
            XmlNode dv = (XmlNode)e.DocumentElement.SelectSingleNode(App.Licensing.LicenceCatalog.Licences);
            XmlNode dw = dr.AddChildElement(ds, App.Licensing.LicenceCatalog.LnInfos);
            if (dv != null)
            {
                XmlNodeList eh = dv.SelectNodes(App.Licensing.LicenceCatalog.ReadProductText());
                // Every source product node gets an LnInfo entry whether or not it is copied
                // below, and each must have LN and Co attributes. State is set to resource 1640
                // for all entries.
                foreach (XmlNode ej in eh)
                {
                    XmlNode ek = dr.AddChildElement(dw, App.Licensing.LicenceCatalog.LnInfo);
                    dr.AddAttribute(ek, LicenceData.Attributes.AttributeNameTable.Text, ej.Attributes[LicenceData.Attributes.AttributeNames.LN].Value.ToString());
                    dr.AddAttribute(ek, LicenceData.Attributes.AttributeNameTable.State, Localization2.ResourceLookup.GetString(1640));
                    dr.AddAttribute(ek, LicenceData.Attributes.AttributeNameTable.Co, ej.Attributes[LicenceData.Attributes.AttributeNames.Co].Value.ToString());
                }
                XmlNodeList en = dv.SelectNodes(App.Licensing.LicenceCatalog.ReadProductText());
                foreach (XmlNode ep in en)
                {
                    string eq = ep.Attributes[LicenceData.Attributes.AttributeNames.FP].Value;
                    string er = ep.Attributes[LicenceData.Attributes.AttributeNames.Type].Value;
                    // es is 1 when Type equals resource 8472 or resource 8498, otherwise 2, and it
                    // is passed as the second argument to MeetsThreshold.
                    int es = (er.Equals(Localization2.ResourceLookup.GetString(8472)) || er.Equals(Localization2.ResourceLookup.GetString(8498))) ? 1 : 2;
                    bool et = false;
                    // With a collector, FP is split on semicolons and the pieces are checked by
                    // MeetsThreshold. Without one, FP must equal @do exactly: @do "a;b" matches FP
                    // "a;b" but not "b;a".
                    if (dp != null)
                    {
                        List<string> ev = new List<string>();
                        DelimitedText.DelimitedTextParser.SplitOnSemicolons(eq, ref ev);
                        et = dp.MeetsThreshold(ev, es);
                    }
                    else
                    {
                        et = @do.Equals(eq);
                    }
                    if (et)
                    {
                        ds.AppendChild(dq.ImportNode(ep, true));
                    }
                }
            }
            // SignXml takes dq by ref, so the saved and returned document is whatever dq refers to
            // after that call.
            App.Cryptography.CryptoHelper.SignXml(ref dq);
            if (logger != null)
            {
                // Ids 1525 and 1526 bracket the save; if Save throws, 1526 is never logged.
                logger.LogMessage(1525, "");
            }
            dq.Save(l);
            if (logger != null)
            {
                logger.LogMessage(1526, "");
            }
            return dq;
        }

        /// <summary>
        /// Returns null for a missing file but an empty list for a file without IDs, so callers
        /// have to handle both.
        /// </summary>
        internal List<string> ReadLicenceIds(string e)
        {
            List<string> l = null;
            if (File.Exists(e))
            {
                XmlDocument x = new XmlDocument();
                using (Stream @as = new FileStream(e, FileMode.Open, FileAccess.Read))
                {
                    x.Load(@as);
                }
                l = CollectLicenceIds(x);
            }
            return l;
        }

        /// <summary>
        /// Loads from the stream's current position; unlike BuildLicenceFromStream it does not seek
        /// to 0 first.
        /// </summary>
        internal List<string> ReadLicenceIdsFromStream(Stream e)
        {
            XmlDocument l = new XmlDocument();
            l.Load(e);
            return CollectLicenceIds(l);
        }

        /// <summary>
        /// Collects the IdName attribute value of each product node in document order, skipping
        /// nodes that lack it; duplicates are kept.
        /// </summary>
        private List<string> CollectLicenceIds(XmlDocument e)
        {
            List<string> l = new List<string>();
            XmlNode o = (XmlNode)e.DocumentElement.SelectSingleNode(App.Licensing.LicenceCatalog.Licences);
            XmlNodeList x = o != null ? o.SelectNodes(App.Licensing.LicenceCatalog.ReadProductText()) : null;
            if (x != null)
            {
                foreach (XmlNode @do in x)
                {
                    XmlAttribute dp = (XmlAttribute)@do.Attributes[LicenceData.Attributes.AttributeNames.IdName()];
                    if (dp != null && dp.Value != null)
                    {
                        l.Add(dp.Value);
                    }
                }
            }
            return l;
        }

        internal static void InitializeRuntime()
        {
            Startup.AppBootstrap.Initialize();
        }

        /// <summary>
        /// Each helper below wraps one call and casts its object arguments back; an argument of the
        /// wrong type throws InvalidCastException, and a null fails at the member access instead.
        /// </summary>
        internal static void LoadXmlFromStream(object e, object l) { ((XmlDocument)e).Load((Stream)l); }
        internal static void DisposeResource(object e) { ((IDisposable)e).Dispose(); }
        internal static object GetDocumentElement(object e) { return ((XmlDocument)e).DocumentElement; }
        internal static object GetLicencesXPath() { return App.Licensing.LicenceCatalog.Licences; }
        internal static object SelectSingleNodeOf(object e, object l) { return ((XmlNode)e).SelectSingleNode((string)l); }
        internal static object GetProductsXPath() { return App.Licensing.LicenceCatalog.ReadProductText(); }
        internal static object SelectNodeList(object e, object l) { return ((XmlNode)e).SelectNodes((string)l); }
        internal static object GetNodeEnumerator(object e) { return ((XmlNodeList)e).GetEnumerator(); }
        internal static object AppendChildNode(object e, object l) { return ((XmlNode)e).AppendChild((XmlNode)l); }
        internal static bool MoveNextNode(object e) { return ((System.Collections.IEnumerator)e).MoveNext(); }
        internal static void RecordUsage(object e, object l, DateTime o, DateTime x) { ((Licensing4.LicenceSigner)e).WriteLicence((XmlDocument)l, o, x); }
        internal static DateTime GetLastUpdated(object e, object l) { return ((LicenceCaching.ILicenceCache)e).ReadTimestamp((XmlDocument)l); }
        internal static DateTime GetNow() { return DateTime.Now; }
        internal static void Pause(int e) { System.Threading.Thread.Sleep(e); }
        internal static object GetLocalizedString(int e) { return Localization2.ResourceLookup.GetString(e); }
        internal static void InitializeCache(object e, object l) { ((LicenceCaching.ILicenceCache)e).Prepare((XmlDocument)l); }
        internal static void UpdateCache(object e, object l, object o, object x) { ((LicenceCaching.ILicenceCache)e).Register((XmlDocument)l, (string)o, (string)x); }
        internal static DateTime RecordCacheEntry(object e, object l, object o, object x) { return ((LicenceCaching.ILicenceCache)e).GetTimestamp((XmlDocument)l, (string)o, (string)x); }
        internal static bool FileExists(object e) { return File.Exists((string)e); }
        internal static void SaveXml(object e, object l) { ((XmlDocument)e).Save((string)l); }
        internal static object GetFileTimeAttribute() { return App.Licensing.LicenceCatalog.FileTimes; }
        /// <summary>
        /// The string indexer of XmlAttributeCollection returns null for a missing attribute, so
        /// the failure shows up later in GetNodeValue rather than here.
        /// </summary>
        internal static object GetAttribute(object e, object l) { return ((XmlAttributeCollection)e)[(string)l]; }
        internal static object GetAttributes(object e) { return ((XmlNode)e).Attributes; }
        internal static object GetNodeValue(object e) { return ((XmlNode)e).Value; }
        /// <summary>
        /// long.Parse throws FormatException or OverflowException on bad text; SaveWithFileTimes
        /// uses it for the CT and MT values.
        /// </summary>
        internal static long ParseTicks(object e) { return long.Parse((string)e); }
        /// <summary>
        /// The time is applied as UTC whatever its Kind, which fits the Unspecified values built
        /// from ticks in SaveWithFileTimes.
        /// </summary>
        internal static void SetCreationTime(object e, DateTime l) { File.SetCreationTimeUtc((string)e, l); }
        internal static int GetCount(object e) { return ((XmlNodeList)e).Count; }
        internal static object GetNameAttributeName() { return LicenceData.Attributes.AttributeNames.LN; }
        internal static object GetNodeAt(object e, int l) { return ((XmlNodeList)e)[l]; }
        internal static void SetNodeValue(object e, object l) { ((XmlNode)e).Value = (string)l; }
        internal static object GetOwnerDocument(object e) { return ((XmlNode)e).OwnerDocument; }
        internal static object ImportNodeInto(object e, object l, bool o) { return ((XmlDocument)e).ImportNode((XmlNode)l, o); }
        internal static object GetCountAttributeName() { return LicenceData.Attributes.AttributeNames.Co; }
        /// <summary>
        /// A FormatException thrown here is what MergeNodes turns into a count of 0.
        /// </summary>
        internal static int ParseInt(object e) { return int.Parse((string)e); }
        /// <summary>
        /// Only valid for List&lt;XmlNode&gt;, the working list used in MergeNodes; RemoveNodeAt
        /// below has the same requirement.
        /// </summary>
        internal static int GetListCount(object e) { return ((List<XmlNode>)e).Count; }
        internal static void LogEvent(object e, int l, object o) { ((Logging.ILogger)e).LogMessage(l, (string)o); }
        internal static object GetDateAttributeName() { return LicenceData.Attributes.AttributeNames.Date; }
        internal static void RemoveNodeAt(object e, int l) { ((List<XmlNode>)e).RemoveAt(l); }
        internal static object GetValueAttributeName() { return LicenceData.Attributes.AttributeNames.ValueName(); }
        internal static object GetRangeAttributeName() { return LicenceData.Attributes.AttributeNames.RangeName(); }
        internal static object GetExceptionMessage(object e) { return ((System.Exception)e).Message; }
        internal static object ConcatStrings(object e, object l) { return string.Concat((string)e, (string)l); }
        internal static object GetVersion() { return App.XmlConfig.XmlHelper.Version; }
        internal static object GetEncodingName() { return App.XmlConfig.XmlHelper.XmlEncoding(); }
        internal static object CreateDeclarationNode(object e, object l, object o, object x) { return ((XmlDocument)e).CreateXmlDeclaration((string)l, (string)o, (string)x); }
        internal static object GetRootElementName() { return App.Licensing.LicenceCatalog.ReadLicenceText(); }
        internal static object CreateXmlNode(object e, XmlNodeType l, object o, object x) { return ((XmlDocument)e).CreateNode(l, (string)o, (string)x); }
    }
}
