/*
 * Builds licence-related XML configuration documents, queries scheduled entries and guards a
 * shared end timestamp. LoadXmlDocument asks the PeerSyncWorker for a byte payload and, depending
 * on the document type, either merges its network licence nodes into a base document or replaces
 * the base document with it. It then records the server access state in the document.
 * BuildConfigDocument returns the type 1 result when it already holds licence entries. Otherwise
 * it loads type 2 and copies the attributes of each usage report onto a node under the root.
 * FindEntries picks a RecurringTaskList query from its arguments. TryUpdateTimestamp moves EndDate
 * forward under a lock on Owner.
 */
using App.Records;
using App.Settings;
using App.XmlConfig;
using Constants;
using FileLogging;
using Localization2;
using Logging;
using PeerSync;
using StateMachines;
using TaskScheduling;
using XmlProcessing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace App.Configuration2
{
    internal partial class AsyncInvoker : LogWriterBase
    {
        /// <summary>
        /// Type 1 is tried first and returned unchanged when the LicenseText selection finds nodes
        /// under its root.
        /// </summary>
        internal XmlDocument BuildConfigDocument()
        {
            XmlDocument doc = LoadXmlDocument(1);
            XmlNodeList licenceKeys = (XmlNodeList)SelectNodeList(doc.DocumentElement, LicenseStatus.LicenseText);
            XmlHelper xmlHelper = new XmlHelper((ILogger)logger);

            // A null list and an empty list both count as having no licence entries, so the code
            // falls through to the type 2 document.
            if (licenceKeys != null && GetNodeCount(licenceKeys) != 0)
            {
                return doc;
            }

            // The type 1 document is discarded at this point; only the type 2 document can be
            // returned from here on.
            doc = LoadXmlDocument(2);

            // Without a licences node, the type 2 document is returned as LoadXmlDocument built
            // it, including the server-state element it added.
            XmlNode licences = (XmlNode)SelectFirstNode(GetDocumentRoot(doc), GetLicences());
            if (licences == null)
            {
                return doc;
            }

            XmlNodeList usageReports = (XmlNodeList)SelectNodeList(licences, GetResourceString(1512));
            if (licenceKeys == null)
            {
                return doc;
            }

            // Each usage-report node is handled in turn: its attributes are looked up by
            // resource-string keys and written onto the node that FindChildNode returns under the
            // root.
            for (int i = 0; i < GetNodeCount(usageReports); i++)
            {
                XmlNode user = (XmlNode)FindChildNode(xmlHelper, GetDocumentRoot(doc), GetLongLabel());
                object attributes = GetAttributes(GetNodeAt(usageReports, i));

                // The name goes through AddAttribute, while the other values go through
                // SetChildAttribute.
                xmlHelper.AddAttribute(user, (string)GetName(), (string)GetNodeValue(GetAttributeValueNode(attributes, GetResourceString(1522))));
                SetChildAttribute(xmlHelper, user, GetId(), GetNodeValue(GetAttributeValueNode(attributes, GetResourceString(1540))));
                SetChildAttribute(xmlHelper, user, GetMajorVersion2(), GetNodeValue(GetAttributeValueNode(attributes, GetResourceString(1548))));
                SetChildAttribute(xmlHelper, user, GetServerVersion(), GetNodeValue(GetAttributeValueNode(attributes, GetResourceString(1556))));
                SetChildAttribute(xmlHelper, user, LicenseStatus.User, GetNodeValue(GetAttributeValueNode(attributes, ResourceLookup.RVJCSRliqt(1564))));
                SetChildAttribute(xmlHelper, user, GetLicensedUsers(), ((XmlNode)GetAttributeValueNode(attributes, ResourceLookup.RVJCSRliqt(1584))).Value);
                SetChildAttribute(xmlHelper, user, GetLicenceDays(), GetNodeValue(GetAttributeValueNode(attributes, GetResourceString(1598))));

                // A days attribute equal to one specific resource value makes the Days entry get a
                // fixed resource value; any other value is written as licence days.
                if ((string)GetNodeValue(GetAttributeValueNode(attributes, GetResourceString(1598))) == (string)GetResourceString(1610))
                {
                    SetChildAttribute(xmlHelper, user, LicenseStatus.Days, GetResourceString(1632));
                }
                else
                {
                    SetChildAttribute(xmlHelper, user, GetLicenceDays(), GetNodeValue(GetAttributeValueNode(attributes, GetResourceString(1598))));
                }

                // The build, language, type and message fields get fixed values, whatever the
                // report holds.
                SetChildAttribute(xmlHelper, user, GetBuildId(), GetResourceString(1640));
                SetChildAttribute(xmlHelper, user, GetBuildMajorVersion(), ResourceLookup.RVJCSRliqt(1640));
                SetChildAttribute(xmlHelper, user, GetBuildServerVersion(), GetResourceString(1640));
                SetChildAttribute(xmlHelper, user, GetLanguageName(), "");
                SetChildAttribute(xmlHelper, user, LicenseStatus.ReadBackupSlot(), "");
                SetChildAttribute(xmlHelper, user, GetTypeId(), GetResourceString(1646));
                SetChildAttribute(xmlHelper, user, LicenseStatus.Msg, "");
                xmlHelper.AddAttribute(user, (string)GetDaysRemaining(), (string)GetResourceString(1640));
            }

            return doc;
        }

        internal void ShowMessage()
        {
            // The box has no owner window; the session status is the text and the session expiry
            // is the caption.
            MessageBox.Show(null, (string)GetSessionStatus(), (string)GetSessionExpiry());
        }

        /// <summary>
        /// A non-empty xml is used as a name lookup and takes priority. Otherwise an empty
        /// SerialKey returns all entries, and any other key goes to the keyed lookup. The result
        /// stays null when TryLog fails or the query throws. A null SerialKey with empty xml throws
        /// here and ends up in the general catch.
        /// </summary>
        internal List<MessageNode> FindEntries(string SerialKey, string xml)
        {
            List<MessageNode> tblResult = null;

            bool runIntegrity = true;

            try
            {
                // The same resource key is used for TryLog and for the closing Log call.
                if (TryLog(ResourceLookup.RVJCSRliqt(1652)))
                {
                    if (xml != null && xml.Length > 0)
                    {
                        tblResult = ((RecurringTaskList)ChangeNotifierRef).GetEntriesByName(xml);
                    }
                    else
                    {
                        if (SerialKey.Length == 0)
                        {
                            tblResult = ((RecurringTaskList)ChangeNotifierRef).GetAllEntries();
                        }
                        else
                        {
                            tblResult = ((RecurringTaskList)ChangeNotifierRef).KNW85w3NET(SerialKey, w4GHm0UGIL, ((XmlTransformer)Resolver2).ValueRule());
                        }
                    }
                }
            }
            catch (AbandonedMutexException exc)
            {
                ((FileLogWriter)logger)?.FlushPending(10490, ResourceLookup.RVJCSRliqt(1072) + exc.Message);
                // An abandoned mutex is still owned, so the closing log steps run, as after any
                // other exception.
            }
            catch (Exception exc)
            {
                ((FileLogWriter)logger)?.FlushPending(10491, ResourceLookup.RVJCSRliqt(1072) + exc.Message);
            }

            // runIntegrity is never cleared, so the closing log steps run after success and after
            // either caught exception.
            if (runIntegrity)
            {
                ((FileLogWriter)logger)?.FlushPending(10492, "");
                Log(ResourceLookup.RVJCSRliqt(1652));
            }

            return tblResult;
        }

        internal bool TryUpdateTimestamp()
        {
            // Refresh runs before the lock is taken, so the comparison below sees refreshed
            // values.
            this.Refresh();
            bool updated = false;
            object lockObject = this.Owner;
            bool lockTaken = false;
            try
            {
                // The ref lockTaken overload reports whether the lock was really acquired, so the
                // finally block only releases a lock that is held.
                System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                try
                {
                    // Only a move forward is made, and updated becomes true only in that case; the
                    // check and the write happen together under the lock.
                    if (IsBefore(this.EndDate, this.CurrentTime))
                    {
                        this.EndDate = this.CurrentTime;
                        updated = true;
                    }
                }
                catch
                {
                }
            }
            finally
            {
                if (lockTaken)
                {
                    ExitLock(lockObject);
                }
            }
            return updated;
        }

        internal void SetStartTime(DateTime startTime)
        {
            // The field is stored before Refresh, so Refresh sees the new start time.
            this.fpsHq9mn7T = startTime;
            this.Refresh();
        }

        /// <summary>
        /// Type 1 appends the payload's network licence children to the base document, and type 2
        /// replaces the base document with the payload. Any other type keeps the base document. The
        /// payload is used only for a Completed state with a non-empty key.
        /// </summary>
        internal XmlDocument LoadXmlDocument(int doctype)
        {
            XmlHelper xmlHelper = new XmlHelper((ILogger)this.logger);
            XmlDocument xmlDocument = (XmlDocument)ReadValueByName(xmlHelper, null);
            XmlNode user = (XmlNode)FindChildNode(xmlHelper, GetDocumentRoot(xmlDocument), GetServiceInterface());
            byte[] key = null;

            // key starts as null, so a call that leaves it unset skips the payload branch.
            TransitionTable.State2 finalResponseState = ((PeerSyncWorker)this.SecondaryRefresh).ReceiveMessage(doctype, ref key);

            try
            {
                if (finalResponseState == TransitionTable.State2.Completed && key != null && key.Length != 0)
                {
                    if (doctype == 1)
                    {
                        MemoryStream output = new MemoryStream(key);
                        XmlDocument keyDoc = new XmlDocument();
                        LoadXmlFromStream(keyDoc, output);

                        XmlNode netLicences = (XmlNode)SelectFirstNode(keyDoc, GetNetLicences());
                        if (netLicences != null)
                        {
                            for (int i = 0; i < GetNodeCount(netLicences.ChildNodes); i++)
                            {
                                // ImportNode with deep true copies each subtree into xmlDocument,
                                // because XmlDocument rejects appending a node owned by another
                                // document.
                                AppendXmlNode(GetDocumentRoot(xmlDocument), ImportXmlNode(xmlDocument, GetNodeAt(GetChildNodes(netLicences), i), true));
                            }
                        }
                    }
                    else if (doctype == 2)
                    {
                        MemoryStream output2 = new MemoryStream(key);
                        xmlDocument = new XmlDocument();
                        LoadXmlFromStream(xmlDocument, output2);
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse failure is logged and sets the worker's lastResult to Failed. The local
                // finalResponseState keeps its received value, so the switch below does not see
                // the failure.
                object obj = this.logger;
                if (obj != null)
                {
                    ((FileLogWriter)obj).FlushPending(-1, (string)JoinStrings(ResourceLookup.RVJCSRliqt(1072), GetExceptionMessage(ex)));
                }
                ((PeerSyncWorker)this.SecondaryRefresh).lastResult = TransitionTable.State2.Failed;
            }

            // The server-state element is added on every path, including after a caught exception.
            XmlNode stateNode = xmlHelper.AddChildElement((XmlNode)GetDocumentRoot(xmlDocument), (string)GetServerState());
            // The access state comes from the worker's lastResult, not from finalResponseState.
            int accessState = TransitionTable.RunStateMachine(((PeerSyncWorker)this.SecondaryRefresh).lastResult);
            SetChildAttribute(xmlHelper, stateNode, LicenseStatus.SvrAccessState, accessState.ToString());

            // Only Failed and Refused write a product count, each with a different session value;
            // other states leave the user node unchanged.
            switch (finalResponseState)
            {
                case TransitionTable.State2.Failed:
                    SetChildAttribute(xmlHelper, user, GetProductCount(), GetSessionToken());
                    break;
                case TransitionTable.State2.Refused:
                    SetChildAttribute(xmlHelper, user, GetProductCount(), GetSessionKey());
                    break;
            }

            return xmlDocument;
        }
    }
}
