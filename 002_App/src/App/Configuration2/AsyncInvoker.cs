/*
 * Builds XML reports of license state and runs a license import. ParseLicenseDocument and
 * LoadProducts each fetch a document from ConfigSource, read a domain attribute from the request
 * node, fall back to a session-mode attribute when it is empty, gather entries, and append them
 * under the document's first matching node through WriteProducts or WriteProductTree.
 * ProcessLicenses pauses polling, hands the licence nodes to an import task parsed by
 * ChangeNotifierRef, and releases that notifier's resources when a node carries a differing
 * attribute value. It then stops the poll timer and raises a heartbeat, with logger flushes around
 * the run when a logger is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using App.Import;
using App.Licensing;
using App.Records;
using App.Settings;
using App.XmlConfig;
using Catalog;
using Cryptography;
using FileLogging;
using LicenseReporting;
using Licensing3;
using Licensing5;
using Logging;
using Repository;
using TaskScheduling;

#pragma warning disable 1591

namespace App.Configuration2
{
    internal partial class AsyncInvoker : LogWriterBase
    {
        internal bool IsActive;
        private static object instance;
        internal int Flags;
        internal int Index;
        internal int Total;
        internal int Limit;
        internal int Level;
        internal int Offset;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private talveNia.CallBackMethod callback;
        internal bool IsLicensed;
        private object instanceMutex;
        private int logDepth;
        internal object Context;
        internal DateTime LastCheck;
        internal DateTime CurrentTime;
        private List<MessageNode> Entries;
        internal ProcessorOptions Options;
        internal object logger;
        internal object Context2;
        internal object Formatter;
        internal object Provider;
        internal object Resolver;
        internal object PathFilterRef;
        internal object Cache;
        internal object Mapper;
        internal object Catalog;
        internal object ChangeNotifierRef;
        internal object ConfigSource;
        internal object Gate;
        internal object PendingQueue;
        internal object SecondaryRefresh;
        internal object Target;
        internal bool IsTrial;
        internal tZ7YMtOm2Vr3j2oStI6.LicenseStatus Status;
        internal object IsEnabled;
        internal int RetryCount;
        internal int Sequence;
        internal DateTime StartDate;
        internal object Owner;
        internal DateTime EndDate;
        internal object Signature;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICipher signer;
        internal object Token;
        internal object DownloadJobRef;
        internal object Descriptor;
        internal object Resolver2;
        internal object PathMapperRef;
        internal object BufferPoolRef;
        internal static object SharedState;

        internal XmlDocument ParseLicenseDocument(XmlNode e)
        {
            // The caller gets back this same document, with the product elements appended to the
            // node selected below.
            XmlDocument xmlDocument = (XmlDocument)GetChildByName(ConfigSource, GetLicenseCheckKey());
            XmlNode xmlNode = (XmlNode)SelectFirstNode(xmlDocument.DocumentElement, GetDefaultKey());
            string text = "";
            // Any exception while reading the domain attribute is swallowed, so text keeps its
            // empty value and the fallback branch below is considered.
            try
            {
                text = (string)GetNodeValue(GetAttributeValueNode(GetAttributes(e), GetDefaultDomain()));
            }
            catch
            {
            }
            string fingerprint = null;
            bool hasFile = text != null && GetStringLength(text) > 0;
            // The fallback attribute is consulted only when no domain text was read.
            if (!hasFile && e.Attributes[(string)GetFallbackSetting()].Value != null)
            {
                string mode = ((XmlAttributeCollection)GetAttributes(e))[(string)GetFallbackSetting()].Value;
                // A fingerprint is taken only when the fallback mode equals the current session
                // value and the fingerprint attribute has a value.
                if (StringEquals(mode, GetCurrentSession())
                    && GetNodeValue(GetAttributeValueNode(GetAttributes(e), Constants.LicenseStatus.Fingerprint)) != null)
                {
                    fingerprint = ((XmlNode)GetAttributeValueNode(GetAttributes(e), Constants.LicenseStatus.Fingerprint)).Value;
                }
            }
            List<LicenseInfo> list;
            // A non-empty fingerprint takes precedence and yields an empty list, so no product
            // elements are written. Otherwise non-empty text loads products from that source, and
            // with neither, the catalog's own product licenses are used.
            if (fingerprint != null && fingerprint.Length > 0)
            {
                list = new List<LicenseInfo>();
            }
            else if (text != null && GetStringLength(text) > 0)
            {
                list = ((LicenseDocumentBuilder)Catalog).LoadProductsFromFile(text);
            }
            else
            {
                list = ((LicenseDocumentBuilder)Catalog).GetProductLicenses();
            }
            WriteProducts(xmlNode, list);
            return xmlDocument;
        }

        /// <summary>
        /// Appends one element per LicenseInfo under e, each with seven attributes. An empty list
        /// adds nothing.
        /// </summary>
        private void WriteProducts(XmlNode e, List<LicenseInfo> l)
        {
            XmlHelper xmlHelper = new XmlHelper((ILogger)logger);
            XmlNode xmlNode = null;
            for (int i = 0; i < l.Count; i++)
            {
                xmlNode = e.OwnerDocument.CreateElement(LicenceCatalog.InstProd);
                e.AppendChild(xmlNode);
                xmlHelper.AddAttribute(xmlNode, Constants.LicenseStatus.Name, (string)l[i].m_Name);
                // Fields map by position: level becomes ProductId, rank MajorVersion, tier
                // SubVersion, slot ServicePack and bucket ReleaseVersion, all written through
                // ToString.
                xmlHelper.AddAttribute(xmlNode, Constants.LicenseStatus.ProductId, l[i].level.ToString());
                xmlHelper.AddAttribute(xmlNode, Constants.LicenseStatus.MajorVersion, l[i].rank.ToString());
                xmlHelper.AddAttribute(xmlNode, Constants.LicenseStatus.SubVersion, l[i].tier.ToString());
                xmlHelper.AddAttribute(xmlNode, Constants.LicenseStatus.ServicePack, l[i].slot.ToString());
                xmlHelper.AddAttribute(xmlNode, Constants.LicenseStatus.ReleaseVersion, l[i].bucket.ToString());
                xmlHelper.AddAttribute(xmlNode, Constants.LicenseStatus.Licensed, (string)l[i].token);
            }
        }

        /// <summary>
        /// Follows the same lookup as ParseLicenseDocument, but the session fallback yields a
        /// password, and entries come from FindEntries rather than the product catalog.
        /// </summary>
        internal XmlDocument LoadProducts(XmlNode e)
        {
            XmlDocument xmlDocument = (XmlDocument)GetChildByName(ConfigSource, GetLicenseCheckKey());
            XmlNode xmlNode = (XmlNode)SelectFirstNode(GetDocumentRoot(xmlDocument), GetDefaultKey());
            string text = "";
            try
            {
                // A failed read is swallowed here too, leaving text empty.
                text = (string)GetNodeValue(GetAttributeValueNode(e.Attributes, GetDefaultDomain()));
            }
            catch
            {
            }
            string password = null;
            bool hasDomain = text != null && GetStringLength(text) > 0;
            // The password fallback applies only when the domain text is missing or empty.
            if (!hasDomain && GetNodeValue(GetAttributeValueNode(GetAttributes(e), GetFallbackSetting())) != null)
            {
                string mode = (string)GetNodeValue(GetAttributeValueNode(e.Attributes, GetFallbackSetting()));
                if (StringEquals(mode, GetCurrentSession())
                    && GetNodeValue(GetAttributeValueNode(e.Attributes, GetFallbackPassword())) != null)
                {
                    password = (string)GetNodeValue(GetAttributeValueNode(e.Attributes, GetFallbackPassword()));
                }
            }
            // FindEntries receives the domain text and a password that stays null unless the
            // session fallback matched.
            List<MessageNode> list = FindEntries(text, password);
            WriteProductTree(xmlNode, list);
            return xmlDocument;
        }

        /// <summary>
        /// Writes a two-level tree. Each entry gets a LicenseText element under e, and each direct
        /// child of an entry gets its own LicenseText element nested inside the parent's element.
        /// Children of children are not written.
        /// </summary>
        private void WriteProductTree(XmlNode e, List<MessageNode> l)
        {
            XmlNode xmlNode = null;
            for (int i = 0; i < l.Count; i++)
            {
                xmlNode = e.OwnerDocument.CreateElement(Constants.LicenseStatus.LicenseText);
                e.AppendChild(xmlNode);
                ((LicenseXmlWriter)ConfigSource).WriteLicenseFields(xmlNode, l[i], (IRepository)Descriptor, (ICatalog)PathMapperRef);
                for (int j = 0; j < l[i].children.Count; j++)
                {
                    XmlNode xmlNode2 = e.OwnerDocument.CreateElement(Constants.LicenseStatus.LicenseText);
                    xmlNode.AppendChild(xmlNode2);
                    ((LicenseXmlWriter)ConfigSource).WriteLicenseFields(xmlNode2, l[i].children[j], (IRepository)Descriptor, (ICatalog)PathMapperRef);
                }
            }
        }

        /// <summary>
        /// Runs a license import between polling and logging calls. PausePolling comes first and
        /// StopPollTimer after the import. Those closing steps are outside any finally block, so an
        /// exception in the import skips them.
        /// </summary>
        internal void ProcessLicenses(XmlNode e)
        {
            if (logger != null)
            {
                ((FileLogWriter)logger).FlushPending(1045, "");
            }
            PausePolling();
            // When there is no licence node, or no matching node list, no import runs, but the
            // timer stop, flush and heartbeat still run.
            XmlNode xmlNode = (XmlNode)SelectFirstNode(e, LicenceCatalog.Licences);
            if (xmlNode != null)
            {
                XmlNodeList xmlNodeList = (XmlNodeList)SelectNodeList(xmlNode, GetSettingsProvider());
                if (xmlNodeList != null)
                {
                    // ParseItem receives the whole incoming node, not only the licence node, and a
                    // null result skips the import.
                    ImportTaskBase importTask = ((RecurringTaskList)ChangeNotifierRef).ParseItem(e);
                    if (importTask != null)
                    {
                        // The nodes are added before the field nodes are read, so both reach the
                        // same task in this order.
                        AddNodes(importTask, xmlNodeList);
                        XmlNodeList fieldNodes = (XmlNodeList)SelectNodeList(xmlNode, GetReloadToken());
                        importTask.ReadFieldNodes(fieldNodes);
                        bool flag = false;
                        // The scan stops at the first node whose attribute exists and differs from
                        // the compared resource value. Nodes without that attribute never set the
                        // flag.
                        IEnumerator enumerator = xmlNodeList.GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                XmlNode xmlNode2 = (XmlNode)enumerator.Current;
                                XmlAttribute xmlAttribute = (XmlAttribute)GetAttributeValueNode(GetAttributes(xmlNode2), GetResourceString(1048));
                                if (xmlAttribute != null && StringNotEquals(xmlAttribute.Value, GetResourceString(1054)))
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            // Disposing the enumerator here has the same effect as a foreach
                            // loop's cleanup.
                            IDisposable disposable = enumerator as IDisposable;
                            if (disposable != null)
                            {
                                DisposeObject(disposable);
                            }
                        }
                        if (flag)
                        {
                            // Resources are released only when the scan above found such a node.
                            ReleaseResources(ChangeNotifierRef);
                        }
                    }
                }
            }
            StopPollTimer();
            if (logger != null)
            {
                ((FileLogWriter)logger).FlushPending(1046, "");
            }
            // The heartbeat is raised after the closing flush, whether or not an import ran.
            RaiseHeartbeat();
        }
    }
}
