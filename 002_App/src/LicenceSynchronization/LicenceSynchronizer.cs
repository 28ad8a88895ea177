/*
 * Loads licence records for an import task and builds licences from XML nodes. LoadRecords fills
 * the shared Records list, first with entries from each licence file that matches a product-key
 * pattern in the licences folder, then with feature entries. Only when the feature load succeeds
 * does it set LastUpdated, compute due dates and link chains across everything collected.
 * GetRecords returns that same list. Both guarded paths run only when a setting check passes, and
 * they log exceptions instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using App.Output;
using App.Readers;
using App.Records;
using Licensing6;
using Localization2;
using Providers;
using Scheduling;
using Tokenizing;

namespace LicenceSynchronization
{
    internal class LicenceSynchronizer : App.Import.ImportTaskBase
    {
        /// <summary>
        /// Holds the rule passed to the constructor. It is cast to ITokenizer when reading and to
        /// ValueSourceRule in ProcessNode, so the object must support both casts; a failed cast
        /// raises InvalidCastException, which the general catch logs.
        /// </summary>
        private object _restContext;

        internal LicenceSynchronizer(Logging.ILogger logger, App.Configuration2.AsyncInvoker invoker, ILicenceInfo info, ValueSourceRule rule, App.Config.IClock clock, int userLimit) : base(logger, info, userLimit)
        {
            _restContext = rule;
        }

        internal override List<MessageNode> GetRecords()
        {
            return Records;
        }

        internal override List<MessageNode> LoadRecords(DateTime date)
        {
            // Clearing first keeps repeated calls from piling up entries; after a failure the
            // caller gets whatever was added before it.
            Records.Clear();

            // One reader serves every load call, so loadStatus and lastUpdated always describe the
            // most recent call.
            var myRestSService = new LicenseReader(SourceFile);
            var scheduler = new Scheduler();

            var fResult = true;

            try
            {
                if (CheckSetting(ResourceLookup.GetString(29860)))
                {
                    var di = new DirectoryInfo(((ILicenceInfo)Output).Licences);
                    var aHybridLicenceFilenamePattern = ((ILicenceInfo)Output).GetProductKey();
                    // With no matching files the array is empty and the loop is skipped.
                    var fi = di.GetFiles(aHybridLicenceFilenamePattern);

                    for (var i = 0; i < fi.Length; i++)
                    {
                        var myCurFile = ((ILicenceInfo)Output).Licences + @"\" + fi[i].Name;
                        var hybridLic = myRestSService.LoadLicenceEntries(myCurFile, 0, 2, (ITokenizer)_restContext);
                        // A failed file marks the phase Failed but the loop goes on, so records
                        // from later files that load successfully are still added.
                        if ((int)myRestSService.loadStatus != 0)
                        {
                            Phase = ImportPhase.Failed;
                        }
                        else if (hybridLic != null)
                        {
                            Records.AddRange(hybridLic);
                        }
                    }

                    SourceFile?.LogMessage(111002, "");

                    var myLics = myRestSService.LoadLicenceEntries(((ILicenceInfo)Output).GetFeatures(), 1, SourceIndex, (ITokenizer)_restContext);
                    // On failure the scheduling below is skipped, so any records already loaded
                    // from files stay in the list with no due dates or chains.
                    if ((int)myRestSService.loadStatus != 0)
                    {
                        Phase = ImportPhase.Failed;
                    }
                    else
                    {
                        if (myLics != null)
                            Records.AddRange(myLics);

                        LastUpdated = myRestSService.lastUpdated;
                        // Due dates are computed for all records, including those from the matched
                        // files, before chains are linked over the same list.
                        scheduler.UpdateDueDates(Records, date, LastUpdated);
                        scheduler.LinkChains(Records);
                    }

                    SourceFile?.LogMessage(111003, "");
                }
            }
            catch (AbandonedMutexException ex)
            {
                SourceFile?.LogMessage(111004, ResourceLookup.GetString(1072) + ex.Message);
            }
            catch (Exception ex)
            {
                SourceFile?.LogMessage(111005, ResourceLookup.GetString(1072) + ex.Message);
            }

            // Any exception, an abandoned mutex included, is logged and the request date is still
            // recorded, even after a partial load or a Failed phase.
            if (fResult)
                SetSetting(@"licence_last_request_date.txt");

            // The returned list is the same instance that GetRecords returns, so later calls that
            // change Records also change what this caller holds.
            return Records;
        }

        /// <summary>
        /// This override and the four after it only delegate to the base implementation.
        /// </summary>
        internal override void ReadSectionNodes(XmlNodeList returning)
        {
            base.ReadSectionNodes(returning);
        }

        internal override void ReadRecordNodes(XmlNodeList returning)
        {
            base.ReadRecordNodes(returning);
        }

        internal override void ReadFieldNodes(XmlNodeList returning)
        {
            base.ReadFieldNodes(returning);
        }

        internal override void SetChangeFlag(bool cc)
        {
            base.SetChangeFlag(cc);
        }

        internal override List<string> EnumerateBioUnits()
        {
            return base.EnumerateBioUnits();
        }

        internal override void ProcessNode(string accessKey, List<Tuple<string, string>> somdHash, XmlNode returning, List<Tuple<string, string>> feature, List<List<Tuple<string, string>>> remote)
        {
            var fResult = true;

            try
            {
                if (CheckSetting(ResourceLookup.GetString(29892)))
                {
                    var future = new LicenceManager(SourceFile);
                    // FilePath is cast to string here, so a value of any other type throws, and
                    // that exception is logged by the general catch below.
                    future.BuildLicenceFromFile((string)FilePath, accessKey, somdHash, returning, feature, remote, null,
                        ((ValueSourceRule)_restContext).GetSource());
                }
            }
            catch (AbandonedMutexException ex)
            {
                SourceFile?.LogMessage(104019, ResourceLookup.GetString(1072) + ex.Message);
            }
            catch (Exception ex)
            {
                SourceFile?.LogMessage(104020, ResourceLookup.GetString(1072) + ex.Message);
            }

            // As in LoadRecords, the request date is recorded after any exception.
            if (fResult)
                SetSetting(@"online_access_request_date.txt");
        }
    }
}
