/*
 * Holds a customer's product keys and the reports fetched for them. The keys live in two lists of
 * ReportEntry, and ActiveListIndex marks which one is current. The store also holds a sorter with
 * product families and the last deserialized report set. ValidateSelected checks the format of the
 * selected keys in the active list. The two Build methods write the selected, non-empty keys into
 * a request document along with CustomPassword. LoadFromXml turns a response document into report
 * objects and refills the product families, after which FindReport and its other names look
 * reports up by name.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace LicenseReports
{
    internal class LicenseReportStore : LicenceActivation.LicenceActivator
    {
        /// <summary>
        /// Result of the last ValidateSelected call; it is false before the first call and whenever
        /// no entry is selected.
        /// </summary>
        internal bool AllValid;
        /// <summary>
        /// Chooses which of the two EntryLists validation and both request builders read; only 0
        /// and 1 are in range.
        /// </summary>
        internal int ActiveListIndex;
        internal List<ReportEntry>[] EntryLists;
        internal LicenceReportSorting.LicenceReportSorter ProductStore;
        /// <summary>
        /// Null until LoadFromXml reads a response; FindReport returns null while it is.
        /// </summary>
        internal miroTor.LicReports LicenseReports = null;

        /// <summary>
        /// Password sent with the custom report request.
        /// </summary>
        internal string CustomPassword = "";

        /// <summary>
        /// The product store under the name the report views read it.
        /// </summary>
        internal LicenceReportSorting.LicenceReportSorter Sorter { get { return ProductStore; } }

        internal LicenseReportStore(Notifications.INotificationSink e)
            : base(e, false)
        {
            ActiveListIndex = 0;
            EntryLists = new List<ReportEntry>[2];
            EntryLists[0] = new List<ReportEntry>();
            EntryLists[1] = new List<ReportEntry>();
            ProductStore = new LicenceReportSorting.LicenceReportSorter();
            AllValid = false;
        }

        /// <summary>
        /// Accepts only a 17-character string with a dot at indexes 5 and 11, such as
        /// "ABCDE.FGHIJ.KLMNO". The other characters are not checked, and null gives false.
        /// </summary>
        internal bool IsValidKeyFormat(string e)
        {
            bool o = false;
            // The do-while(false) runs once and lets each failed check break straight to the
            // return with o still false.
            do
            {
                if (e == null)
                {
                    break;
                }

                if (e.Length != 17)
                {
                    break;
                }

                if (!e[5].Equals('.'))
                {
                    break;
                }

                if (!e[11].Equals('.'))
                {
                    break;
                }

                o = true;
            }
            while (false);

            return o;
        }

        internal bool ValidateEntry(ReportEntry e)  // Eingefügte Funktion. Prüft die Gültigkeit jedes einzelnen Schlüssels vor dem Schreiben der XML-Datei 
        {
            if (e != null)
            {
                // The result is stored on the entry as well as returned, so IsValid reflects the
                // most recent check.
                e.IsValid = IsValidKeyFormat(e.ProductKey);
                return e.IsValid;
            }
            else
            {
                return false;
            }
        }


        internal bool ValidateSelected()
        {
            List<ReportEntry> e = EntryLists[ActiveListIndex];
            AllValid = false;
            // r counts selected entries. The first one sets AllValid, and later ones are combined
            // with the non-short-circuit &, so every selected entry is still validated and gets
            // its IsValid set. For selections valid, invalid, valid, AllValid goes true, false,
            // false.
            for (int o = 0, r = 0; o < e.Count; o++)
            {
                if (e[o].IsSelected)
                {
                    if (r == 0)
                        AllValid = ValidateEntry(e[o]);
                    else
                        AllValid = AllValid & ValidateEntry(e[o]);

                    r++;
                }
            }
            return AllValid;
        }

        internal XmlDocument BuildCustomerLicenseXml()
        {
            // Builds a customer licence info request from the selected keys of the active list.
            LicenceXml.LicenceXmlBuilder e = new LicenceXml.LicenceXmlBuilder(Host);
            XmlDocument o = e.CreateLicenceRequest(LicensingCore.LicenseSettings.FctReqWebCustLicInfo);
            XmlNode r;
            // The keys element goes under the end point node, found below the document element,
            // and carries CustomPassword as an attribute.
            r = o.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.EndPoint()); // licinfo
            XmlNode ao;
            ao = e.AddElement(r, LicenseResources.ResourceNames.Keys); // keys, existing or newly created
            e.SetAttribute(ao, Licensing5.LicensingKeys.UpdateAndLicenceKeys.LicenceOwnerText(), CustomPassword);

            for (int ap = 0; ap < EntryLists[ActiveListIndex].Count; ap++)
            {
                ReportEntry aq = EntryLists[ActiveListIndex][ap];
                // Unselected entries and null or empty keys are left out, so an empty or fully
                // unselected list yields a keys element with no key children.
                if (aq.ProductKey != null && aq.ProductKey.Length > 0 && aq.IsSelected)
                {
                    XmlNode @as;
                    @as = e.AddElement(ao, LicenseResources.ResourceNames.Key);
                    e.SetAttribute(@as, LicensingCore.LicenseSettings.Name, EntryLists[ActiveListIndex][ap].ProductKey);
                }
            }

            return o;
        }

        /// <summary>
        /// Same structure as BuildCustomerLicenseXml; only the request function constant passed to
        /// CreateLicenceRequest differs.
        /// </summary>
        internal XmlDocument BuildReportsXml()
        {
            LicenceXml.LicenceXmlBuilder e = new LicenceXml.LicenceXmlBuilder(Host);
            XmlDocument o;
            o = e.CreateLicenceRequest(LicensingCore.LicenseSettings.FctReqWebCustReports);
            XmlNode r;
            r = o.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.EndPoint()); // licinfo
            XmlNode ao;
            ao = e.AddElement(r, LicenseResources.ResourceNames.Keys); // keys, existing or newly created
            e.SetAttribute(ao, Licensing5.LicensingKeys.UpdateAndLicenceKeys.LicenceOwnerText(), CustomPassword);

            for (int ap = 0; ap < EntryLists[ActiveListIndex].Count; ap++)
            {
                ReportEntry aq = EntryLists[ActiveListIndex][ap];
                if (aq.ProductKey != null && aq.ProductKey.Length > 0 && aq.IsSelected)
                {
                    XmlNode @as;
                    @as = e.AddElement(ao, LicenseResources.ResourceNames.Key);
                    e.SetAttribute(@as, LicensingCore.LicenseSettings.Name, EntryLists[ActiveListIndex][ap].ProductKey);
                }
            }

            return o;
        }

        internal miroTor.LicReport FindReport(string e)
        {
            miroTor.LicReport r = null;
            if (LicenseReports != null)
            {
                // Returns the first report whose Name matches exactly, or null when there is none.
                r = LicenseReports.Reports.Find(delegate (miroTor.LicReport report) { return report.Name == e; } );
            }
            return r;
        }

        // Other names the report views use for FindReport.
        internal miroTor.LicReport GetReport(string e) { return FindReport(e); }
        internal miroTor.LicReport GetLicReport(string e) { return FindReport(e); }
        internal miroTor.LicReport MZWcSMj4kv(string e) { return FindReport(e); }

        internal void LoadFromXml(XmlDocument e)
        {
            // The state and families are cleared before deserializing, so a null result leaves the
            // sorter empty rather than mixing old and new families.
            ProductStore.ResetState();
            ProductStore.ProductFamilies.Clear();

            System.Xml.Serialization.XmlSerializer ap = new System.Xml.Serialization.XmlSerializer(typeof(miroTor.TransferCustomerReports));
            // The XmlDocument is passed through a memory stream because XmlSerializer reads from a
            // stream; 8192 is only the starting capacity.
            System.IO.MemoryStream aq = new System.IO.MemoryStream(8192);
            e.Save(aq);

            // Save leaves the position at the end of the stream; without rewinding, Deserialize
            // would find no input.
            aq.Seek(0, System.IO.SeekOrigin.Begin);
            miroTor.TransferCustomerReports o = (miroTor.TransferCustomerReports)ap.Deserialize(aq);
            if (o != null)
            {
                List<miroTor.ProductFamily> r = o.ProductFamilies.ProdFams;
                for (int ar = 0; ar < r.Count; ar++)
                {
                    // Any exception from Add is swallowed, so that family is skipped and loading
                    // continues with the next one.
                    try
                    {
                        ProductStore.ProductFamilies.Add(r[ar].ID, r[ar]);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Reports are replaced only when deserialization returned an object; on a null
                // result the earlier LicenseReports stays.
                LicenseReports = o.LicReports;
            }
        }

        /// <summary>
        /// One key in an entry list, with its selection and validation state.
        /// </summary>
        internal class ReportEntry
        {
            internal string ProductKey;
            internal bool IsSelected;
            internal bool IsValid;
            internal int SortOrder;
            internal string Note;

            /// <summary>
            /// New entries start selected and not yet valid, so they are included in the next
            /// validation and the next request.
            /// </summary>
            internal ReportEntry(string e)
            {
                ProductKey = e;
                IsSelected = true;
                IsValid = false;
                SortOrder = 0;
                Note = "";
            }
        }
    }
}
