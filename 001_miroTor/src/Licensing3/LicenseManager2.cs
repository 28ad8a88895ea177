/*
 * Loads a list of product releases and licence groups from an INI-style file, refreshes each
 * product's licence flags from a SOAP licence query and a network licence service, and derives an
 * overall licence state from those flags. TryLoad fills ProductGroups through ReadProducts and
 * ReadLegacyProducts, then fills LicenseGroups through ReadLicenses followed by either
 * GroupLicenses or MatchLicenses. Save writes selection flags back through the same Win32 profile
 * functions. RefreshFromServer, normally run on a worker thread by Start or RefreshAsync, rewrites
 * StateFlags under SyncLock, then calls ComputeOverallState, UpdateStates and OnStart;
 * RecalculateAndNotify repeats the last two steps and fires the end handlers instead. The handler
 * lists are guarded by syncRoot, while product and group data are guarded by SyncLock.
 */
namespace Licensing3
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Management;
    using System.Runtime.InteropServices;
    using System.Threading;

    using DateTimeFormatting;
    using ResourceStrings;
    using Licensing2;

    using Groups;
    using Items;
    using InetWorkers;
    using ProductTree;
    using LicenseEvaluation;
    using LicenceXml;
    using LicensingCore;
    using Licensing;
    using Startup;
    using Launcher;

    using System.Xml;
    using System.IO;

    internal partial class LicenseManager2 : BaseInetWorker
    {
        /// <summary>
        /// Within this class, ComputeOverallState only produces CheckIfNetworkServer,
        /// FinishLicenseCheck, CheckIfLocalFreeware, LocalLicenceCache or LocalLicenceDongle, and
        /// CheckIfDefect is the value held while a refresh or computation is running; the remaining
        /// values reach currentState only through SetState.
        /// </summary>
        internal enum LicenseState { Processing, CheckIfDefect, CheckIfLocalFreeware, CheckIfNetworkServer, LocalLicenceCache, LocalLicenceDongle, FinishLicenseCheck, LicensedAll, LicensedNotAll, NotInstalled, OnlyFreeware, OnlyInstalled }
        /// <summary>
        /// ComputeOverallState only ever yields NoLicError or LicError; EditionsNotAll can only
        /// arrive through SetStatus. CanContinue is true only for NoLicError.
        /// </summary>
        internal enum LicenseCheckResult { NoLicError, LicError, EditionsNotAll }

        #region Fields

        /// <summary>
        /// Holds one ItemGroup per numbered release section (Mode SetupRelease) followed by one
        /// single-product ItemGroup per legacy entry (Mode SetupVwOrProductList), in file order.
        /// The LicenseInfo objects in their Matches lists are the same instances that the grouping
        /// methods add to LicenseGroups, so flag changes made through one list are seen through the
        /// other.
        /// </summary>
        internal List<ItemGroup> ProductGroups;
        /// <summary>
        /// TryLoad clears ProductGroups but not this list, so groups from an earlier load remain
        /// here and a later load takes the MatchLicenses path, because the list is already
        /// non-empty.
        /// </summary>
        internal List<Node> LicenseGroups;

        /// <summary>
        /// Starts at CheckIfDefect and is set back to that value at the start of RefreshFromServer
        /// and ComputeOverallState before the computed state is stored.
        /// </summary>
        LicenseState currentState;
        /// <summary>
        /// Starts at LicError, so CanContinue returns false until ComputeOverallState finds an
        /// active product in every release.
        /// </summary>
        LicenseCheckResult checkResult;

        /// <summary>
        /// 0 means no error, 2 means a product section was incomplete or unparsable, and 3 means
        /// ReadLicenses hit an exception. Only the constructor sets it to 0; once it is non-zero,
        /// every reader loop exits at once and TryLoad returns false.
        /// </summary>
        internal int ErrorCode;
        /// <summary>
        /// Holds DateTime(0) until TryLoad or ComputeOverallState stamps it with the local time.
        /// </summary>
        internal DateTime LastChecked;
        /// <summary>
        /// Stays empty until TryLoad finds an existing file; Save writes to whatever path is held
        /// here.
        /// </summary>
        internal string FilePath;

        /// <summary>
        /// Guards loading, saving and the flag rewriting in RefreshFromServer. It is a different
        /// object from syncRoot, which guards only the handler lists.
        /// </summary>
        internal object SyncLock;

        /// <summary>
        /// Save always writes this flag to the file, but it writes the per-product and per-group
        /// entries only while it is true. The constructor sets it to false.
        /// </summary>
        internal bool IsSaveEnabled;

        /// <summary>
        /// Callbacks are kept in registration order, and duplicates are allowed, so a callback
        /// added twice runs twice.
        /// </summary>
        List<Callback> startHandlers;
        List<Callback> endHandlers;

        /// <summary>
        /// Passed to LicenseStatusEvaluator.LoadFromXml when RefreshFromServer parses the network
        /// licence XML.
        /// </summary>
        internal DateTimeParser Settings;

        /// <summary>
        /// Starts true and is set to false by RefreshFromServer just before the edition pass.
        /// </summary>
        internal bool IsFirstPass;
        #endregion


        #region Exports

        /// <summary>
        /// The Win32 INI writer, called only through WriteValue; its return value is not checked.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// The Win32 INI reader copies the value, or the supplied default, into the buffer, cutting
        /// it to size minus one characters, and returns the number of characters copied.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        #endregion


        #region Methods

        internal LicenseState GetState()
        {
            return currentState;
        }

        /// <summary>
        /// Overrides the state with no validation; the next ComputeOverallState or
        /// RefreshFromServer call replaces it.
        /// </summary>
        internal void SetState(LicenseState e)
        {
            currentState = e;
        }

        internal LicenseCheckResult GetStatus()
        {
            return checkResult;
        }

        /// <summary>
        /// Overrides the result with no validation; the next ComputeOverallState call replaces it.
        /// </summary>
        internal void SetStatus(LicenseCheckResult e)
        {
            checkResult = e;
        }

        /// <summary>
        /// List.Add keeps duplicates, and RemoveStartHandler takes out only the first matching
        /// entry, so each registration needs its own removal.
        /// </summary>
        internal void AddStartHandler(Callback e)
        {
            lock (syncRoot)
            {
                startHandlers.Add(e);
            } // of lock
        }

        internal void RemoveStartHandler(Callback e)
        {
            lock (syncRoot)
            {
                startHandlers.Remove(e);
            } // of lock
        }

        /// <summary>
        /// Runs the start handlers in registration order on the caller's thread while holding
        /// syncRoot. When called from RefreshFromServer through RefreshAsync, this is the worker
        /// thread. Because Monitor locks are re-entrant, a handler can add or remove handlers on
        /// the same thread; the loop re-reads Count on every pass, so a handler appended during the
        /// loop also runs. An exception from a handler stops the remaining handlers and skips the
        /// closing log entry.
        /// </summary>
        protected void OnStart()
        {
            lock (syncRoot)
            {
                // The 2430 and 2431 log codes bracket the handler calls.
                Startup2.LogEventCode(2430, ResourceStrings.StringTable.Cjvtf0fWIq(25706));
                for (int i = 0; i < startHandlers.Count; i++)
                {
                    startHandlers[i]();
                } // of for
                Startup2.LogEventCode(2431, ResourceStrings.StringTable.Cjvtf0fWIq(25776));
            } // of lock
        }

        internal void AddEndHandler(Callback e)
        {
            lock (syncRoot)
            {
                endHandlers.Add(e);
            } // of lock
        }

        internal void RemoveEndHandler(Callback e)
        {
            lock (syncRoot)
            {
                endHandlers.Remove(e);
            } // of lock
        }

        /// <summary>
        /// Works the same way as OnStart, but runs the end handlers and logs 2440 and 2441. Its
        /// only caller in this class is RecalculateAndNotify.
        /// </summary>
        protected void OnEnd()
        {
            lock (syncRoot)
            {
                Startup2.LogEventCode(2440, ResourceStrings.StringTable.Cjvtf0fWIq(25844));
                for (int i = 0; i < endHandlers.Count; i++)
                {
                    endHandlers[i]();
                } // of for
                Startup2.LogEventCode(2441, ResourceStrings.StringTable.Cjvtf0fWIq(25916));
            } // of lock
        }


        /// <summary>
        /// Calls AppBootstrap.Initialize before anything else, then sets every field to its empty
        /// default. No data is read here, so TryLoad must run before the lists hold anything.
        /// </summary>
        internal LicenseManager2()
        {
            AppBootstrap.Initialize();

            Settings = new DateTimeParser();

            IsSaveEnabled = false;

            startHandlers = new List<Callback>();
            endHandlers = new List<Callback>();

            ProductGroups = new List<ItemGroup>();
            LicenseGroups = new List<Node>();
            currentState = LicenseState.CheckIfDefect;
            checkResult = LicenseCheckResult.LicError;

            LastChecked = new DateTime(0);
            ErrorCode = 0;
            FilePath = "";

            SyncLock = new object();

            IsFirstPass = true;
        }

        /// <summary>
        /// Reloads the product data from the file named by the argument while holding SyncLock. If
        /// the file does not exist, nothing is read, FilePath keeps its old value, and the return
        /// value depends only on the old ErrorCode; for example, a missing file on a fresh instance
        /// returns true with an empty ProductGroups list. LastChecked is stamped in every case.
        /// </summary>
        internal bool TryLoad(string e)
        {
            Startup2.LogEventCode(2450, ResourceStrings.StringTable.Cjvtf0fWIq(25986));

            lock (SyncLock)
            {

                ProductGroups.Clear();

                // Removes every occurrence of a fixed string from the path before the existence
                // check, so FilePath holds the stripped path.
                e = e.Replace(ResourceStrings.StringTable.Cjvtf0fWIq(26050), "");
                // Acts as a one-pass block: each failing step breaks out early, and the final
                // break ends it after one pass.
                while (File.Exists(e))
                {
                    FilePath = e;

                    // ReadProducts runs first so release sections get their SelectedIndex, and
                    // legacy entries are appended after them. The grouping step needs the complete
                    // ProductGroups list, so it must run last.
                    ReadProducts();
                    if (ErrorCode != 0)
                        break;

                    ReadLegacyProducts();
                    if (ErrorCode != 0)
                        break;

                    ReadLicenses();
                    if (ErrorCode != 0)
                        break;

                    // A file with no group sections gets groups built from the releases by
                    // GroupLicenses; otherwise MatchLicenses fits the releases' products into the
                    // groups that were read.
                    if (LicenseGroups.Count == 0)
                    {
                        GroupLicenses();
                    }
                    else
                    {
                        MatchLicenses();
                    } // of if

                    break;
                } // of while

            } // of lock


            LastChecked = DateTime.Now;

            Startup2.LogEventCode(2451, ResourceStrings.StringTable.Cjvtf0fWIq(26056));
            return ErrorCode == 0;
        }

        /// <summary>
        /// Reads group sections numbered from 1 and stops at the first section whose name key is
        /// empty. Each group is added to LicenseGroups before its keys are read, so an exception
        /// leaves a partly filled group in the list and sets ErrorCode to 3. For example, numbered
        /// id keys 5 and 7 followed by a missing third key give Indices [5, 7].
        /// </summary>
        internal void ReadLicenses()
        {
            int i = 1;

            Node oneGroup = null;
            string sGroupSection = null;

            try
            {

                while (ErrorCode == 0)
                { // of while

                    // The section name comes from a format string filled with the group counter;
                    // Save uses the same format with position plus one, so the numbering matches
                    // when the group order is unchanged.
                    sGroupSection = string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26118), i);
                    string sName = ReadValue(sGroupSection, ResourceStrings.StringTable.Cjvtf0fWIq(1200), FilePath);
                    if ((sName == null) || (sName.Length == 0))
                        break;

                    oneGroup = new Node(sName);
                    LicenseGroups.Add(oneGroup);

                    string scbin = ReadValue(sGroupSection, ResourceStrings.StringTable.Cjvtf0fWIq(26156), FilePath);
                    if ((scbin != null) && (scbin.Length > 0))
                    {
                        // The value is upper-cased with the current culture before the comparison.
                        // A match gives State 1, any other non-empty value gives 0, and an empty
                        // value leaves the State chosen by the Node constructor.
                        oneGroup.State = scbin.ToUpper().Equals(ResourceStrings.StringTable.Cjvtf0fWIq(26170)) ? 1 : 0;
                    } // of if
                    int j = 1;
                    while (ErrorCode == 0)
                    { // of while

                        string sID = ReadValue(sGroupSection, string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26182), j), FilePath);
                        if ((sID == null) || (sID.Length == 0))
                        {
                            break;
                        } // of if

                        // int.Parse throws on text that is not an integer; the catch below turns
                        // that into ErrorCode 3.
                        oneGroup.Indices.Add(int.Parse(sID));

                        j++;
                    } // of if
                    i++;
                } // of while

            }
            catch (Exception ee1)
            {
                ErrorCode = 3;
            } // of try-catch
        }
        /// <summary>
        /// Reads release sections numbered from 1 and stops at the first one with an empty name. A
        /// missing major or sub version, or a product entry without an id, sets ErrorCode 2. That
        /// drops the current release and ends the outer loop, because the loop condition checks
        /// ErrorCode. Products within a section are read from numbered keys until the first empty
        /// product name.
        /// </summary>
        internal void ReadProducts()
        {
            int i = 1;

            ItemGroup oneRelease = null;
            string sReleaseSection = null;

            while (ErrorCode == 0)
            { // of while

                // Save formats this same string with SelectedIndex, so it can write back to the
                // section read here.
                sReleaseSection = string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26198), i);

                string sName = ReadValue(sReleaseSection, ResourceStrings.StringTable.Cjvtf0fWIq(1200), FilePath);
                if ((sName == null) || (sName.Length == 0))
                    break;

                string sMajorVersion = ReadValue(sReleaseSection, ResourceStrings.StringTable.Cjvtf0fWIq(26236), FilePath);
                if ((sMajorVersion == null) || (sMajorVersion.Length == 0))
                {
                    ErrorCode = 2;
                    break;
                } // of if

                string sSubVersion = ReadValue(sReleaseSection, ResourceStrings.StringTable.Cjvtf0fWIq(26262), FilePath);
                if ((sSubVersion == null) || (sSubVersion.Length == 0))
                {
                    ErrorCode = 2;
                    break;
                } // of if

                oneRelease = new ItemGroup();
                // The SetupRelease mode is what MatchLicenses looks for when matching groups to
                // releases by name. SelectedIndex keeps the section number for Save.
                oneRelease.Mode = ItemGroup.vuleYyTOI0nyH9JElBH.SetupRelease;
                oneRelease.SelectedIndex = i;
                oneRelease.m_Name = sName;

                int j = 1;
                while (ErrorCode == 0)
                { // of while

                    // The inner while(true) is a one-pass block that leaves product null when the
                    // entry is missing or has no id, and sets it otherwise.
                    string productName = ReadValue(sReleaseSection, string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26286), j), FilePath);
                    Licensing2.LicenseInfo product = null;
                    while (true)
                    {

                        if ((productName == null) || (productName.Length == 0))
                        {
                            break;
                        } // of if

                        string sProductID = ReadValue(sReleaseSection, string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26182), j), FilePath);
                        if ((sProductID == null) || (sProductID.Length == 0))
                        {
                            ErrorCode = 2;
                            break;
                        } // of if

                        string sReleaseTypeID = ReadValue(sReleaseSection, string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26312), j), FilePath);
                        if ((sReleaseTypeID == null) || (sReleaseTypeID.Length == 0))
                        {
                            // A missing release-type key defaults to the trial type name, so
                            // ProductName is never empty for these products.
                            sReleaseTypeID = Licensing2.LicenseInfo.LicenseTypes.GetTrialName();
                        } // of if
                        string sLicReqState = ReadValue(sReleaseSection, string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26342), j), FilePath);
                        if ((sLicReqState == null) || (sLicReqState.Length == 0))
                        {
                            sLicReqState = Licensing2.LicenseInfo.ProductInfo.GetEditionName();
                        } // of if
                        else
                        {
                            // Only the vendor and suffix edition values are kept as read; any
                            // other text, such as a misspelt value, becomes the default edition
                            // name, so Edition always holds one of three known values.
                            if (!sLicReqState.Equals(Licensing2.LicenseInfo.ProductInfo.GetVendor()) && !sLicReqState.Equals(Licensing2.LicenseInfo.ProductInfo.GetSuffix()))
                            {
                                sLicReqState = Licensing2.LicenseInfo.ProductInfo.GetEditionName();
                            } // of if
                        } // of if

                        // The LicenseInfo is created before any parsing, so if a parse throws, the
                        // exception is swallowed and the entry is still added below, with only the
                        // fields assigned before the failing parse.
                        try
                        {
                            product = new Licensing2.LicenseInfo();
                            // The display name combines the release name and the product name
                            // through a format string. Year holds the product id, Month and Day
                            // hold the release-wide major and sub version, and Priority2 holds the
                            // key number j that Save uses to address the entry.
                            product.m_Name = string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26368), sName, productName);
                            product.Year = int.Parse(sProductID);
                            product.Month = int.Parse(sMajorVersion);
                            product.Day = int.Parse(sSubVersion);
                            product.ProductName = sReleaseTypeID;
                            product.Notes = "";
                            product.Edition = sLicReqState;
                            product.Priority2 = j;
                        }

                        catch (Exception exc)
                        {
                        } // of try-catch
                        break;
                    } // of while

                    // A null product means the name or id key was empty, which ends this release's
                    // product list.
                    if (product != null)
                    {
                        // A product whose type equals this fixed name is moved to the front, and
                        // all others keep their key order. For example, key 1 of another type and
                        // key 2 of this type give the order [2, 1].
                        if (product.ProductName.Equals(ResourceStrings.StringTable.Cjvtf0fWIq(26386)))
                        {
                            // first product must be release type product
                            oneRelease.Insert(0, product);
                        }
                        else
                        {
                            oneRelease.Add(product);
                        } // of if
                    }
                    else
                    {
                        break;
                    } // of if

                    j++;
                } // of while

                // A release whose product list ended with ErrorCode 2 is not added, and the outer
                // loop stops right after.
                if (ErrorCode == 0)
                {
                    ProductGroups.Add(oneRelease);
                } // of if
                i++;
            } // of while
        }


        /// <summary>
        /// Reads legacy entries as numbered keys inside a single summary section and turns each one
        /// into its own single-product ItemGroup. It returns at the first empty name. The edition
        /// is normalized the same way as in ReadProducts.
        /// </summary>
        internal void ReadLegacyProducts()
        {
            string sGroupSummarySection;

            int i = 1;

            ItemGroup oneRelease = null;

            // The section name is formatted once with counter 1 and reused, so every entry is read
            // from that one section; only the keys carry the entry number.
            sGroupSummarySection = string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26392), i);

            while (ErrorCode == 0)
            { // of while

                string sName = ReadValue(sGroupSummarySection, string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26426), i), FilePath);
                if ((sName == null) || (sName.Length == 0))
                {
                    return;

                } // of if

                string sReleaseTypeID = ReadValue(sGroupSummarySection, string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26342), i), FilePath);
                if ((sReleaseTypeID == null) || (sReleaseTypeID.Length == 0))
                {
                    sReleaseTypeID = Licensing2.LicenseInfo.ProductInfo.GetEditionName();
                } // of if
                else
                {
                    if (!sReleaseTypeID.Equals(Licensing2.LicenseInfo.ProductInfo.GetVendor()) && !sReleaseTypeID.Equals(Licensing2.LicenseInfo.ProductInfo.GetSuffix()))
                    {
                        sReleaseTypeID = Licensing2.LicenseInfo.ProductInfo.GetEditionName();
                    } // of if
                } // of if
                Licensing2.LicenseInfo newProduct = null;
                try
                {
                    newProduct = new Licensing2.LicenseInfo();

                    newProduct.m_Name = sName;
                    // ReadValue returns an empty string for a missing key, and int.Parse throws on
                    // it, so a missing id or version sets ErrorCode 2 and ends the loop without
                    // adding that entry.
                    newProduct.Year = int.Parse(ReadValue(sGroupSummarySection, string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26182), i), FilePath));
                    newProduct.Month = int.Parse(ReadValue(sGroupSummarySection, string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26446), i), FilePath));
                    newProduct.Day = int.Parse(ReadValue(sGroupSummarySection, string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26480), i), FilePath));
                    newProduct.ProductName = ReadValue(sGroupSummarySection, string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26312), i), FilePath);
                    newProduct.Notes = "";
                    newProduct.Edition = sReleaseTypeID;
                    // An empty release-type value falls back to the trial type name, as in
                    // ReadProducts.
                    if (newProduct.ProductName.Length == 0)
                    {
                        newProduct.ProductName = Licensing2.LicenseInfo.LicenseTypes.GetTrialName();
                    } // of if

                    // Priority2 keeps the entry number, which Save uses to build the key when it
                    // writes single-product releases.
                    newProduct.Priority2 = i;

                    // The group is created only after every parse has succeeded, and SelectedIndex
                    // is not set for legacy groups.
                    oneRelease = new ItemGroup();
                    oneRelease.Mode = ItemGroup.vuleYyTOI0nyH9JElBH.SetupVwOrProductList;
                    oneRelease.Add(newProduct);


                    ProductGroups.Add(oneRelease);
                }

                catch (Exception exc)
                {
                    ErrorCode = 2;
                }//  of try-catch
                
                i++;
            } // of while
        }


        /// <summary>
        /// Makes two passes. First, each group read from the file is marked Unmerged, and when a
        /// SetupRelease has the same name, the group becomes Merged and receives all of that
        /// release's products. Then every product of every release looks for a group. An unmerged
        /// group takes it when one of its Indices equals the product's Year (its id). A merged
        /// group only confirms that it already holds the product. The search stops at the first
        /// hit, and unplaced products go into one catch-all group appended at the end. For example,
        /// a group with Indices [5] takes a product with id 5, while a product with id 9 goes to
        /// the catch-all group.
        /// </summary>
        internal void MatchLicenses()
        {
            //Merge new specified products in one separate group

            Node newGroup = null;

            for (int gIndex = 0; gIndex < LicenseGroups.Count; gIndex++)
            {
                Node group = LicenseGroups[gIndex];

                // The category is reset on every call, so merges from an earlier call do not carry
                // over.
                group.Category = Node.ItemCategory.Unmerged;

                bool found = false;

                // The search stops at the first release with a matching name, so at most one
                // release is merged into each group.
                for (int rIndex = 0; rIndex < ProductGroups.Count && found == false; rIndex++)
                { 

                    ItemGroup r = ProductGroups[rIndex];

                    if (r.Mode == ItemGroup.vuleYyTOI0nyH9JElBH.SetupRelease)
                    {
                        found = group.m_Name.Equals(r.m_Name);

                        if (found == true)
                        {
                            group.Category = Node.ItemCategory.Merged;
                            for (int pIndex = 0; pIndex < r.Matches.Count; pIndex++)
                            { // of for
                                group.Licenses.Add((Licensing2.LicenseInfo)r.Matches[pIndex]);
                            } // of for
                        } // of if
                    } // of if
                } // of for
            } // of for


            for (int rIndex = 0; rIndex < ProductGroups.Count; rIndex++)
            {
                ItemGroup r = ProductGroups[rIndex];

                for (int pIndex = 0; pIndex < r.Matches.Count; pIndex++)
                {
                    Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)r.Matches[pIndex];

                    bool found = false;
                    for (int gIndex = 0; gIndex < LicenseGroups.Count && found == false; gIndex++)
                    {
                        Node g = LicenseGroups[gIndex];

                        if (g.Category != Node.ItemCategory.Merged)
                        { // of if
                            for (int npIndex = 0; npIndex < g.Indices.Count && found == false; npIndex++)
                            {

                                // The assignment inside the condition both records the match and
                                // ends both loops, so a product joins at most one unmerged group.
                                if (found = (g.Indices[npIndex] == product.Year))
                                {
                                    g.Licenses.Add(product);
                                } // of if
                            } // of for
                        }
                        else
                        {

                            for (int npIndex = 0; npIndex < g.Licenses.Count && found == false; npIndex++)
                            {
                          
                                // Uses LicenseInfo.Equals. Products merged in the first pass are
                                // found here, so they are not added a second time.
                                found = (g.Licenses[npIndex]).Equals(product);
                            }  // of for
                        }  // of if

                    } // of for

                    if (found == false)
                    {
                        if (newGroup == null)
                        {
                            // The catch-all group is created only when a product needs it, under a
                            // fixed name from the string table.
                            newGroup = new Node(ResourceStrings.StringTable.Cjvtf0fWIq(26512));
                        } // of if
                        newGroup.Licenses.Add(product);
                    } // of if
                } // of for
            } // of for
            if (newGroup != null)
                LicenseGroups.Add(newGroup);
        }

        /// <summary>
        /// Builds groups from the releases. A release with more than one product becomes its own
        /// group, named after the release, with State 1. Releases with one or zero products share a
        /// single catch-all group, which is created even for an empty release. For example, a
        /// release with 3 products and two legacy entries give the groups [release (3 products),
        /// catch-all (2 products)]. Category is not set here.
        /// </summary>
        internal void GroupLicenses()
        {
            Node newGroup = null;
            Node group = null;
            for (int rIndex = 0; rIndex < ProductGroups.Count; rIndex++)
            {

                ItemGroup r = ProductGroups[rIndex];
                if (r.Matches.Count > 1)
                {
                    group = new Node(r.m_Name);
                    group.State = 1;
                    LicenseGroups.Add(group);
                }
                else
                {
                    if (newGroup == null)
                    {
                        newGroup = new Node(ResourceStrings.StringTable.Cjvtf0fWIq(26512));
                    } // of if
                    group = newGroup;
                }

                for (int pIndex = 0; pIndex < r.Matches.Count; pIndex++)
                { // of for
                    group.Licenses.Add((Licensing2.LicenseInfo)r.Matches[pIndex]);
                } // of for

            }

            if (newGroup != null)
                LicenseGroups.Add(newGroup);
        }

        /// <summary>
        /// Under SyncLock, writes the enable flag first, whatever its value, and then writes
        /// per-product and per-group entries only when saving is enabled. Each product's value is
        /// one of two fixed strings, chosen by its 0x08000000 bit.
        /// </summary>
        internal void Save()
        {
            lock (SyncLock)
            {

                #region save product selection state
                WriteValue(ResourceStrings.StringTable.Cjvtf0fWIq(26562), ResourceStrings.StringTable.Cjvtf0fWIq(26594), (IsSaveEnabled) ? ResourceStrings.StringTable.Cjvtf0fWIq(26626) : ResourceStrings.StringTable.Cjvtf0fWIq(26610), FilePath);
                if (IsSaveEnabled)
                {

                    for (int releaseIndex = 0; releaseIndex < ProductGroups.Count; releaseIndex++)
                    {
                        ItemGroup release = ProductGroups[releaseIndex];
                        // The section depends only on the product count, not on Mode. A release
                        // with more than one product is written to its numbered release section,
                        // using the Priority2 key. Any other release is written to the summary
                        // section under the unformatted summary name, using the first product's
                        // Priority2.
                        if (release.Matches.Count > 1)
                        {
                            #region bundle release with multiple products
                            string sProductIDSection = string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26198), release.SelectedIndex);
                            for (int productIndex = 0; productIndex < release.Matches.Count; productIndex++)
                            {
                                Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[productIndex];

                                string sKey = string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26342), product.Priority2);
                                string sValue = ((product.StateFlags & 0x08000000) != 0)
                                ? ResourceStrings.StringTable.Cjvtf0fWIq(26652) : ResourceStrings.StringTable.Cjvtf0fWIq(26646);

                                WriteValue(sProductIDSection, sKey, sValue, FilePath);
                            } // of for
                            #endregion
                        } // of if
                        else
                        {
                            #region setup release with one product
                            string sReleaseSection = ResourceStrings.StringTable.Cjvtf0fWIq(26392);
                            Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[0];

                            string sKey = string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26342), product.Priority2);
                            string sValue = ((product.StateFlags & 0x08000000) != 0)
                            ? ResourceStrings.StringTable.Cjvtf0fWIq(26652) : ResourceStrings.StringTable.Cjvtf0fWIq(26646);

                            WriteValue(sReleaseSection, sKey, sValue, FilePath);
                            #endregion
                        } // of if
                    } // of for

                    // Group sections are numbered by their current position plus one, so groups
                    // built by GroupLicenses or MatchLicenses are written under numbers they did
                    // not have in the file.
                    for (int groupIndex = 0; groupIndex < LicenseGroups.Count; groupIndex++)
                    {

                        Node group = LicenseGroups[groupIndex];
                        string sGroupSection = string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26118), groupIndex + 1);
                        string sKey = string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(26658));
                        string sValue = group.State == 1 ? ResourceStrings.StringTable.Cjvtf0fWIq(26692) : ResourceStrings.StringTable.Cjvtf0fWIq(26674);
                        WriteValue(sGroupSection, sKey, sValue, FilePath);
                    } // of for
                } // of if
                #endregion
            } // of lock
        }

        void WriteValue(string sSection, string sKey, string sValue, string sFilePath)
        {
            WritePrivateProfileString(sSection, sKey, sValue, sFilePath);
        }

        /// <summary>
        /// Uses a 255-character buffer, so longer values are cut to 254 characters. A missing key
        /// yields the empty default, never null, so the callers' Length checks are what end their
        /// loops. The character count returned by the API is not used.
        /// </summary>
        string ReadValue(string sSection, string sKey, string sFilePath)
        {
            StringBuilder sContent = new StringBuilder(255);
            int i = GetPrivateProfileString(sSection, sKey, "", sContent, 255, sFilePath);
            return sContent.ToString();
        }

        /// <summary>
        /// For each group, computes Kind from its products' 0x08000000 bits, Status from IsActive,
        /// a Label for merged groups, and a Tag text. An empty group ends up NotLicensedAtAll with
        /// Status None and the no-installation Tag.
        /// </summary>
        internal void UpdateStates()
        {
            // compute product and group states
            for (int g = 0; g < LicenseGroups.Count; g++)
            {
                Node group = LicenseGroups[g];
                group.Kind = Node.ItemKind.NotLicensedAtAll;

                int licenseCtr = 0;
                // The loop stops once Kind becomes FullyNotLicensed, so licenseCtr counts only the
                // marked products seen up to that point.
                for (int p = 0; p < group.Licenses.Count && group.Kind != 
                    Node.ItemKind.FullyNotLicensed; p++)
                {
                    
                    Licensing2.LicenseInfo product = group.Licenses[p];

                    if ((product.StateFlags & 0x08000000) != 0)
                    { // of if
                        
                        licenseCtr++;
                        switch (group.Kind)
                        { // of switch
                            case Node.ItemKind.NotLicensedAtAll:
                                // By De Morgan, the test passes when the 0x40000000 or 0x02000000
                                // bit is set, or the product type starts with 'F'. For example, a
                                // first marked product with 0x40000000 gives FullyLicensed, and a
                                // later marked product without either bit and not starting with
                                // 'F' lowers Kind to FullyNotLicensed.
                                if (!(((product.StateFlags & 0x40000000) == 0) &&
                                    ((product.StateFlags & 0x02000000) == 0)) || 
                                    product.ProductName[0] == 'F')
                                { // of if
                                    group.Kind = Node.ItemKind.FullyLicensed;
                                }
                                else
                                { // of if
                                    group.Kind = Node.ItemKind.FullyNotLicensed;
                                } // of if
                                break;
                            case Node.ItemKind.FullyLicensed:
                                if (!(((product.StateFlags & 0x40000000) == 0) &&
                                    ((product.StateFlags & 0x02000000) == 0)) || 
                                    product.ProductName[0] == 'F')
                                {
                                }
                                else
                                { // of if
                                    group.Kind = Node.ItemKind.FullyNotLicensed;
                                } // of if
                                break;
                            case Node.ItemKind.FullyNotLicensed:
                                break;
                        } // of switch
                    } // of if
                } // of for

                // A small state machine: the first product sets Active or Inactive, and any later
                // product of the other kind makes the Status Mixed, which ends the loop.
                group.Status = Node.ItemStatus.None;
                for (int p = 0; p < group.Licenses.Count && group.Status != Node.ItemStatus.Mixed; p++)
                {
                    Licensing2.LicenseInfo product = group.Licenses[p];
                    if (product.IsActive())
                    {
                        switch (group.Status)
                        { // of switch
                            case Node.ItemStatus.None:
                                group.Status = Node.ItemStatus.Active;
                                break;
                            case Node.ItemStatus.Inactive:
                                group.Status = Node.ItemStatus.Mixed;
                                break;
                        } // of switch
                    }
                    else
                    {
                        switch (group.Status)
                        { // of switch
                            case Node.ItemStatus.None:
                                group.Status = Node.ItemStatus.Inactive;
                                break;
                            case Node.ItemStatus.Active:
                                group.Status = Node.ItemStatus.Mixed;
                                break;
                        } // of switch
                    } // of if
                } // of for

                // Only merged groups get a Label. It ends up as the name of the last marked
                // product, or empty if no product is marked; unmerged groups keep whatever Label
                // they had.
                if (group.Category == Node.ItemCategory.Merged)
                {
                    group.Label = "";
                    for (int p = 0; p < group.Licenses.Count; p++)
                    { // of for
                        Licensing2.LicenseInfo product = group.Licenses[p];
                        if ((product.StateFlags & 0x08000000) != 0)
                        {
                            group.Label = product.m_Name;

                        } // of if
                    } // of for
                } // of if
                switch (group.Kind)
                { // of switch
                    case Node.ItemKind.NotLicensedAtAll:
                        group.Tag = miroTor.Properties.Resources.StateProductsNoInstallation;
                        break;
                    case Node.ItemKind.FullyLicensed:
                        // A FullyLicensed group with more than one counted product gets the plural
                        // text; with exactly one, it gets the singular text.
                        if (licenseCtr > 1) group.Tag = miroTor.Properties.Resources.SetupActivationSupportInfoText_ProductLicensesAvailable;
                        else group.Tag = miroTor.Properties.Resources.SetupActivationSupportInfoText_ProductLicenseAvailable;
                        break;
                    case Node.ItemKind.FullyNotLicensed:
                        group.Tag = miroTor.Properties.Resources.StateProductsLicensedNotAll;
                        break;
                } // of switch
            } // of for
        }


        /// <summary>
        /// Sets checkResult to NoLicError only when every release reports HasActive, so an empty
        /// ProductGroups list also gives NoLicError. It then walks every product with the
        /// 0x08000000 bit, release by release, through a state machine that starts at
        /// CheckIfNetworkServer. Neither of its callers holds SyncLock while it runs.
        /// </summary>
        internal void ComputeOverallState()
        {
            Startup2.LogEventCode(2420, ResourceStrings.StringTable.Cjvtf0fWIq(26706));
            currentState = LicenseState.CheckIfDefect;

            LicenseCheckResult licError = LicenseCheckResult.NoLicError;
            // The scan stops at the first release with no active product.
            for (int rIndex = 0; rIndex < ProductGroups.Count && licError == LicenseCheckResult.NoLicError; rIndex++)
            { // of for
                ItemGroup release = ProductGroups[rIndex];
                if (!release.HasActive())
                    licError = LicenseCheckResult.LicError;
            } // of for
            checkResult = licError;

            LicenseState setupState = LicenseState.CheckIfNetworkServer;

            for (int rIndex = 0; rIndex < ProductGroups.Count; rIndex++)
            { // of for
                ItemGroup release = ProductGroups[rIndex];
                for (int pIndex = 0; pIndex < release.Matches.Count; pIndex++)
                { // of for
                    Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[pIndex];

                    if ((product.StateFlags & 0x08000000) != 0)
                    { // of if
                        // FinishLicenseCheck lasts only if no marked product follows, because the
                        // next one starts the evaluation again from CheckIfNetworkServer.
                        if (setupState == LicenseState.FinishLicenseCheck)
                        { // of if
                            setupState = LicenseState.CheckIfNetworkServer;
                        } // of if
                        if (setupState == LicenseState.CheckIfNetworkServer)
                        {
                            // From the start state, a Cyni7TapmI product leads to
                            // FinishLicenseCheck and a Freeware product leads to
                            // CheckIfLocalFreeware; any other type leads to the dongle state if it
                            // has the 0x40000000 bit, and to the cache state if it does not.
                            if (product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.Cyni7TapmI()))
                            {
                                setupState = LicenseState.FinishLicenseCheck;
                            }
                            else if (product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.Freeware))
                            {
                                setupState = LicenseState.CheckIfLocalFreeware;
                            }
                            else
                            {
                                if ((product.StateFlags & 0x40000000) == 0)
                                {
                                    setupState = LicenseState.LocalLicenceCache;
                                }
                                else
                                {
                                    setupState = LicenseState.LocalLicenceDongle;
                                } // of if
                            } // of if
                        }
                        else
                        if (setupState == LicenseState.CheckIfLocalFreeware)
                        {
                            // From CheckIfLocalFreeware, only a product of another type moves the
                            // state on; for example, Freeware, then a product with the bit, then
                            // one without, gives CheckIfLocalFreeware, LocalLicenceDongle and
                            // finally LocalLicenceCache.
                            if (!product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.Freeware) &&
                                !product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.Cyni7TapmI()))
                            {
                                if ((product.StateFlags & 0x40000000) == 0)
                                {
                                    setupState = LicenseState.LocalLicenceCache;
                                }
                                else
                                {
                                    setupState = LicenseState.LocalLicenceDongle;
                                } // of if
                            } // of if
                        }
                        else
                        if (setupState == LicenseState.LocalLicenceDongle)
                        {
                            // The dongle state drops to LocalLicenceCache on any later marked
                            // product of a licensable type without the 0x40000000 bit;
                            // LocalLicenceCache itself never changes again, and with no marked
                            // product at all the result is CheckIfNetworkServer.
                            if (!product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.Freeware) &&
                                !product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.Cyni7TapmI()))
                            {
                                if ((product.StateFlags & 0x40000000) == 0)
                                {
                                    setupState = LicenseState.LocalLicenceCache;
                                } // of if
                            } // of if
                        } // of if
                    } // of if
                } // of for
            } // of for
            currentState = setupState;

            LastChecked = DateTime.Now;
            Startup2.LogEventCode(2421, ResourceStrings.StringTable.Cjvtf0fWIq(26758));
        }

        /// <summary>
        /// Under SyncLock, sends a licence request built by LicenceXmlBuilder through the SOAP
        /// client, parses the returned product entries, and then rewrites every product's flags and
        /// notes in several passes. After the lock is released, it recomputes the states and fires
        /// the start handlers. If any node in the reply is missing, the licence list stays empty,
        /// so every licensable product is treated as unlicensed.
        /// </summary>
        internal void RefreshFromServer()
        {
            Startup2.LogEventCode(2410, ResourceStrings.StringTable.Cjvtf0fWIq(26808));
            lock (SyncLock)
            {
                currentState = LicenseState.CheckIfDefect;

                LicenceXmlBuilder cmdHandler = new LicenceXmlBuilder(null);

                XmlDocument cmdDoc = cmdHandler.CreateLicenceRequest(LicenseSettings.FctGetProdLic);

                Startup2.LogEventCode(2411, ResourceStrings.StringTable.Cjvtf0fWIq(26870));
                XmlDocument resultDoc = Launcher.Startup2.GetSoapClient().Call(cmdDoc);


                List<ProductNode> licProducts = new List<ProductNode>();
                // Each missing level of the reply logs its own code, from 2412 to 2415, and skips
                // the parsing.
                if (resultDoc.DocumentElement != null)
                {

                    XmlNode iviewResultNode = resultDoc.DocumentElement.SelectSingleNode(LicenseSettings.EndPoint());
                    if (iviewResultNode != null)
                    {
                        XmlNode resultNode = iviewResultNode.SelectSingleNode(LicenseSettings.ProductPathLocal);
                        if (resultNode != null)
                        {
                            XmlNodeList propertyNodeList = resultNode.SelectNodes(LicenseSettings.ProductPath);
                            if (propertyNodeList != null)
                            {
                                for (long nIndex = 0; nIndex < propertyNodeList.Count; nIndex++)
                                {


                                    // If an entry has no licence-level child, an empty ProductNode
                                    // with default values is still added to the list.
                                    XmlNode itemNode = propertyNodeList[(int)nIndex].SelectSingleNode(LicenseSettings.LicenseLevel);

                                    ProductNode licProduct = new ProductNode();
                                    licProduct.Dependents = new List<ProductNode>();
                                    licProduct.Dependencies = new List<ProductNode>();
                                    if (itemNode != null)
                                    {
                                        // Attributes read with .Value directly must be present.
                                        // SerialNumber, User, LicUsers, ErrFlag and the
                                        // ResourceText33 attribute are optional and fall back to
                                        // defaults. ParseInt turns empty or non-numeric text into
                                        // 0.
                                        licProduct.m_Name = itemNode.Attributes[LicenseSettings.Name].Value;
                                        licProduct.Year = ParseInt(itemNode.Attributes[LicenseSettings.ProductId].Value);
                                        licProduct.Month = ParseInt(itemNode.Attributes[LicenseSettings.MajorVersion].Value);
                                        licProduct.Day = ParseInt(itemNode.Attributes[LicenseSettings.SubVersion].Value);
                                        licProduct.Tier = ParseInt(itemNode.Attributes[LicenseSettings.BuildId].Value);
                                        licProduct.Series = ParseInt(itemNode.Attributes[LicenseSettings.BuildMajorVersion].Value);
                                        licProduct.Sequence = ParseInt(itemNode.Attributes[LicenseSettings.BuildSubVersion].Value);
                                        licProduct.Note = itemNode.Attributes[LicenseSettings.LicenseNumber].Value;
                                        licProduct.Kind = ParseInt(itemNode.Attributes[LicenseSettings.TypeID].Value);
                                        licProduct.Hint = itemNode.Attributes[LicenseSettings.Msg].Value;
                                        licProduct.Priority = ParseInt(itemNode.Attributes[LicenseSettings.DaysRem].Value);
                                        licProduct.DayCount = ParseInt(itemNode.Attributes[LicenseSettings.Days].Value);
                                        licProduct.DateText = itemNode.Attributes[LicenseSettings.Date].Value;
                                        licProduct.Reference = itemNode.Attributes[LicenseSettings.SerialNumber] != null ? itemNode.Attributes[LicenseSettings.SerialNumber].Value : "";

                                        // LicUsers wins when present, then User, otherwise -1; for
                                        // example, only User="3" gives a UserCount of 3, and
                                        // neither attribute gives -1.
                                        int nLicUsers = -1;
                                        if (itemNode.Attributes[LicenseSettings.User] != null)
                                        {
                                            nLicUsers = ParseInt(itemNode.Attributes[LicenseSettings.User].Value);
                                        } // of if

                                        if (itemNode.Attributes[LicenseSettings.LicUsers] != null)
                                        {
                                            licProduct.UserCount = ParseInt(itemNode.Attributes[LicenseSettings.LicUsers].Value);
                                        }
                                        else
                                        {
                                            licProduct.UserCount = nLicUsers;
                                        } // of if

                                        // An empty RequestType gives 0. Any other value goes
                                        // through int.Parse, which, unlike ParseInt, throws on
                                        // non-numeric text.
                                        licProduct.RatioValue = itemNode.Attributes[LicenseSettings.RequestType].Value.Length > 0 ? int.Parse(itemNode.Attributes[LicenseSettings.RequestType].Value) : 0;
                                        // When ErrFlag is absent, a fixed string is parsed
                                        // instead. Only entries whose Index is 0 are matched
                                        // against products below.
                                        licProduct.Index = int.Parse(itemNode.Attributes[LicenseSettings.ErrFlag] != null ? itemNode.Attributes[LicenseSettings.ErrFlag].Value : ResourceStrings.StringTable.Cjvtf0fWIq(21834));

                                        licProduct.Alias = itemNode.Attributes[LicenseSettings.ResourceText33()] != null ? itemNode.Attributes[LicenseSettings.ResourceText33()].Value : "";
                                        if (itemNode.ChildNodes != null)
                                        {
                                            // Each child node becomes a feature entry that carries
                                            // only the id and the two versions.
                                            for (int j = 0; j < itemNode.ChildNodes.Count; j++)
                                            {
                                                XmlNode nodeFeature = itemNode.ChildNodes[j];
                                                ProductNode licFeature = new ProductNode();

                                                licFeature.Year = ParseInt(nodeFeature.Attributes[LicenseSettings.ProductId].Value);
                                                licFeature.Month = ParseInt(nodeFeature.Attributes[LicenseSettings.MajorVersion].Value);
                                                licFeature.Day = ParseInt(nodeFeature.Attributes[LicenseSettings.SubVersion].Value);

                                                licProduct.Children.Add(licFeature);
                                            } // of for
                                        } // of if
                                    } // of if
                                    licProducts.Add(licProduct);
                                } // of for
                            }
                            else
                            {
                                Startup2.LogEventCode(2415, ResourceStrings.StringTable.Cjvtf0fWIq(27198));
                            } // of if
                        }
                        else
                        {
                            Startup2.LogEventCode(2414, ResourceStrings.StringTable.Cjvtf0fWIq(27124));
                        } // of if
                    }
                    else
                    {
                        Startup2.LogEventCode(2413, ResourceStrings.StringTable.Cjvtf0fWIq(27050));
                    } // of if
                }
                else
                {
                    Startup2.LogEventCode(2412, ResourceStrings.StringTable.Cjvtf0fWIq(26956));
                } // of if


                // Clears the 0x08000000 bit on every product, so only the passes below decide
                // which products end up marked.
                for (int releaseIndex = 0; releaseIndex < ProductGroups.Count; releaseIndex++)
                { // of for
                    ItemGroup release = ProductGroups[releaseIndex];
                    for (int productIndex = 0; productIndex < release.Matches.Count; productIndex++)
                    { // of for
                        Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[productIndex];
                        product.StateFlags &= ~0x08000000u;
                    } // of for
                } // of for

                for (int releaseIndex = 0; releaseIndex < ProductGroups.Count; releaseIndex++)
                { // of for
                    ItemGroup release = ProductGroups[releaseIndex];
                    for (int productIndex = 0; productIndex < release.Matches.Count; productIndex++)
                    { // of for
                        Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[productIndex];
                        // Freeware and Cyni7TapmI products get only a note; their 0x40000000 bit
                        // is left as it was.
                        if (product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.Freeware))
                        {
                            product.Notes = miroTor.Properties.Resources.TableText_Freeware;
                        }
                        else
                        if (product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.Cyni7TapmI()))
                        {
                            product.Notes = miroTor.Properties.Resources.TableText_NoLicenceRequired;
                        }
                        else
                        {
                            bool hasLic = false;
                            bool hasActLic = false;
                            // Only server entries with Index 0 and a kind other than Net are
                            // considered, and the search stops at the first entry that covers the
                            // product. hasActLic becomes true when any considered entry up to that
                            // point has the same Year (product id), even if that entry does not
                            // cover the product.
                            for (int licProductIndex = 0; licProductIndex < licProducts.Count && hasLic == false; licProductIndex++)
                            { // of for
                                ProductNode licProduct = licProducts[licProductIndex];
                                if (licProduct.Index == 0)
                                { // of if
                                    if (licProduct.Kind != LicenseType.Net)
                                    { // of if
                                        if (!hasActLic)
                                            hasActLic = licProduct.Year.Equals(product.Year);
                                        hasLic = licProduct.Covers(product, false);
                                        if (hasLic == true)
                                        { // of if
                                            // A covering licence sets the 0x40000000 bit and
                                            // clears the Token. The note names a dongle when Alias
                                            // is non-empty, or a local licence otherwise, with the
                                            // trial text appended for the enterprise kind.
                                            product.StateFlags |= 0x40000000;
                                            if (licProduct.Kind == LicenseType.GetEnterprise())
                                            { // of if
                                                if (product.ProductName.Equals(ResourceStrings.StringTable.Cjvtf0fWIq(26386)))
                                                {

                                                    // For the enterprise kind, the fixed-name product is
                                                    // marked here; the trial-name check below runs
                                                    // afterwards and decides the bit again.
                                                    product.StateFlags |= 0x08000000;
                                                } // of if

                                                if ((licProduct.Alias != null)  && (licProduct.Alias.Length > 0))
                                                {
                                                    product.Notes = miroTor.Properties.Resources.LicenseDongle + ResourceStrings.StringTable.Cjvtf0fWIq(54) + miroTor.Properties.Resources.LicenseTrial;
                                                }
                                                else
                                                {
                                                    product.Notes = miroTor.Properties.Resources.TableText_LocalLicence + ResourceStrings.StringTable.Cjvtf0fWIq(54) + miroTor.Properties.Resources.LicenseTrial;
                                                }
                                            }
                                            else
                                            {
                                                if (licProduct.Alias != null && licProduct.Alias.Length > 0)
                                                {
                                                    product.Notes = miroTor.Properties.Resources.LicenseDongle;
                                                }
                                                else
                                                {
                                                    product.Notes = miroTor.Properties.Resources.TableText_LocalLicence;
                                                }
                                            } // of if
                                            product.Token = "";
                                        } // of if
                                    } // of if
                                } // of if
                            } // of for

                            if (hasLic == false)
                            {
                                product.StateFlags &= ~0x40000000u;
                                product.Notes = miroTor.Properties.Resources.TableText_NoLicence;
                            } // of if


                            // Runs after the licence search for every licensable product, so the
                            // bit survives only if a matching id was found and the type is the
                            // trial name; in every other case it is cleared.
                            if (hasActLic && product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.GetTrialName()))
                            {
                                // product fullfills license request
                                product.StateFlags |= 0x08000000;
                            }
                            else
                            {
                                // product does not fullfill license request
                                product.StateFlags &= ~0x08000000u;
                            } // of if

                        } // of if
                    } // of for
                } // of for

                // Reads the status indicator's licence XML; when that is null, the network-service
                // passes are skipped entirely.
                cmdDoc = Launcher.Startup2.GetProductManager().GetStatusIndicator().GetLicenseStateXml();
                if (cmdDoc != null)
                {

                    List<ProductNode> netLicProducts = LicenseEvaluation.LicenseStatusEvaluator.LoadFromXml(cmdDoc, Settings);

                    // These are the releases of GetNetworkService(), not this instance's
                    // ProductGroups, so the flags set in this block land on that object's
                    // products.
                    List<ItemGroup> releases = Launcher.Startup2.GetProductManager().GetNetworkService().ProductGroups;
                    for (int releaseIndex = 0; releaseIndex < releases.Count; releaseIndex++)
                    { // of for
                        bool hasActLicFromNetService = false;
                        ItemGroup release = releases[releaseIndex];

                        for (int productIndex = 0; productIndex < release.Matches.Count; productIndex++)
                        { // of for
                            Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[productIndex];

                            if (product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.Freeware))
                            {
                                product.Notes = miroTor.Properties.Resources.TableText_Freeware;
                            }
                            else
                            {

                                // Only products still lacking the 0x40000000 bit are checked
                                // against the network licences. The first covering licence sets
                                // the bit, the network-service note and an empty Token, and
                                // records that the release has a network-service licence.
                                if ((product.StateFlags & 0x40000000) == 0)
                                { // of if

                                    bool hasLicFromNetService = false;
                                    for (int netLicProductIndex = 0; netLicProductIndex < netLicProducts.Count && hasLicFromNetService == false; netLicProductIndex++)
                                    { // of for

                                        hasLicFromNetService = netLicProducts[netLicProductIndex].Covers(product, false);

                                        if (hasLicFromNetService == true)
                                        { // of if

                                            product.StateFlags |= 0x40000000;

                                            product.Notes = miroTor.Properties.Resources.VwText_LicFromNetService;
                                            product.Token = "";
                                            hasActLicFromNetService = true;
                                        } // of if
                                    } // of for
                                } // of if
                            } // of if
                        } // of for
                        // When no product of the release was covered, each trial-named product
                        // still without the 0x40000000 bit is marked if any network licence has
                        // the same Year (product id).
                        if (hasActLicFromNetService == false)
                        { // of if
                            for (int productIndex = 0; productIndex < release.Matches.Count; productIndex++)
                            { // of for
                                Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[productIndex];
                                if ((product.StateFlags & 0x40000000) == 0)
                                { // of if
                                    if (product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.GetTrialName()))
                                    {
                                        for (int netLicProductIndex = 0; netLicProductIndex < netLicProducts.Count; netLicProductIndex++)
                                        {
                                            if (netLicProducts[netLicProductIndex].Year.Equals(release.Matches[productIndex].Year))
                                            {
                                                // product fullfills license request
                                                product.StateFlags |= 0x08000000;
                                            } // of if
                                        } // of for
                                    } // of if
                                } // of if
                            } // of for
                        } // of if
                    } // of for
                } // of if


                // only the first licensed product of a release stays visible
                for (int releaseIndex = 0; releaseIndex < ProductGroups.Count; releaseIndex++)
                { // of for
                    // Among products with the 0x40000000 bit, other than the fixed-name product,
                    // only the first keeps the 0x08000000 bit. Unlicensed products keep their bit
                    // as it is; for example, [A licensed, B licensed, C unlicensed and marked]
                    // gives A marked, B cleared and C still marked.
                    ItemGroup release = ProductGroups[releaseIndex];
                    bool hasVisible = false;
                    for (int productIndex = 0; productIndex < release.Matches.Count; productIndex++)
                    { // of for
                        Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[productIndex];

                        if (((product.StateFlags & 0x40000000) != 0) && (!(product.ProductName.Equals(ResourceStrings.StringTable.Cjvtf0fWIq(26386)))))
                        {
                            if (!hasVisible)
                            {
                                product.StateFlags |= 0x08000000;
                                hasVisible = true;
                            }
                            else
                            {
                                product.StateFlags &= ~0x08000000u;
                            } // of if
                        } // of if
                    } // of for
                } // of for

                // check if a release has at least one product visible
                for (long ReleaseIndex = 0; ReleaseIndex < ProductGroups.Count; ReleaseIndex++)
                { // of for
                    ItemGroup release = ProductGroups[(int)ReleaseIndex];

                    // An empty release is skipped. Otherwise, if nothing is marked, the first
                    // fixed-name product is marked, or failing that the first trial-named product;
                    // a release with neither stays unmarked.
                    if (release.Matches.Count > 0)
                    { // of if
                        bool hasVisible = false;
                        for (int productIndex = 0; productIndex < release.Matches.Count && !hasVisible; productIndex++)
                        { // of for
                            Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[productIndex];
                            hasVisible = (product.StateFlags & 0x08000000) != 0;

                        } // of for

                        // mark first product as visible if release is setup and has no visible product
                        for (int productIndex = 0; productIndex < release.Matches.Count && !hasVisible; productIndex++)
                        { // of for
                            Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[productIndex];
                            if (product.ProductName.Equals(ResourceStrings.StringTable.Cjvtf0fWIq(26386)))
                            {
                                product.StateFlags |= 0x08000000;
                                hasVisible = true;
                            } // of if
                        } // of for

                        // mark first product product as visible if release is load and has no visible product
                        for (int productIndex = 0; productIndex < release.Matches.Count && !hasVisible; productIndex++)
                        { // of for
                            Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[productIndex];
                            if (product.ProductName.Equals(Licensing2.LicenseInfo.LicenseTypes.GetTrialName()))
                            {
                                product.StateFlags |= 0x08000000;
                                hasVisible = true;
                            } // of if
                        } // of for

                    } // of if
                } // of for


                // The edition pass leaves at most one marked product per release. A vendor-edition
                // product is marked if nothing before it is marked, and cleared otherwise. A
                // suffix-edition product is always cleared. Any other product keeps its mark only
                // if it is the first one. For example, [P1 default edition and marked, P2 vendor,
                // P3 suffix and marked] ends with only P1 marked.
                IsFirstPass = false;
                for (int rIndex = 0; rIndex < ProductGroups.Count; rIndex++)
                {
                    ItemGroup release = ProductGroups[rIndex];
                    bool bIsVisible = false;
                    for (int pIndex = 0; pIndex < release.Matches.Count; pIndex++)
                    { // of for
                        Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[pIndex];
                        if (product.Edition.Equals(Licensing2.LicenseInfo.ProductInfo.GetVendor()))
                        {
                            if (!bIsVisible)
                            {
                                product.StateFlags |= 0x08000000;
                                bIsVisible = true;
                            }
                            else
                            {
                                product.StateFlags &= ~0x08000000u;
                            } // of if
                        }
                        else if (product.Edition.Equals(Licensing2.LicenseInfo.ProductInfo.GetSuffix()))
                        {
                            product.StateFlags &= ~0x08000000u;
                        }
                        else
                        { // of if
                            if ((product.StateFlags & 0x08000000) != 0)
                            {
                                if (bIsVisible)
                                {
                                    product.StateFlags &= ~0x08000000u;
                                }
                                else
                                {
                                    bIsVisible = true;
                                } // of if
                            } // of if
                        } // of if
                    } // of for
                } // of for
            }
            // Everything from this point runs outside SyncLock.
            Startup2.LogEventCode(2419, ResourceStrings.StringTable.Cjvtf0fWIq(27272));

            // The order matters: ComputeOverallState and UpdateStates read the flags just written,
            // and the groups share the same LicenseInfo objects, so OnStart runs last and the
            // handlers see the finished state.
            ComputeOverallState();
            UpdateStates();
            OnStart();
        }
        // Other names the start, the main frame and the setup views use for the members of
        // this class: the setup activity, the loaded configuration and the refresh.
        internal void Start() { RefreshAsync(); }
        /// <summary>
        /// True only after ComputeOverallState has found an active product in every release, or
        /// after SetStatus(NoLicError).
        /// </summary>
        internal bool CanContinue() { return GetStatus() == LicenseCheckResult.NoLicError; }
        internal bool ContinueRequested;
        /// <summary>
        /// This property and the two below return the live lists, not copies, so changes made
        /// through any of these names act on the same data that SyncLock guards.
        /// </summary>
        internal List<ItemGroup> Products { get { return ProductGroups; } }
        internal List<ItemGroup> pdct { get { return ProductGroups; } }
        internal List<Node> acti { get { return LicenseGroups; } }
        /// <summary>
        /// Exposes syncRoot, the lock around the handler lists, not SyncLock, which guards the
        /// product data.
        /// </summary>
        internal object SyncRoot { get { return syncRoot; } }

        /// <summary>
        /// Starts a new thread for each call and returns at once; results are delivered through the
        /// start handlers. The new thread is a foreground thread by default. It copies the caller's
        /// culture and UI culture so that resource texts and formatting on the worker match the
        /// caller. Overlapping refreshes queue on SyncLock only for the locked part.
        /// </summary>
        internal void RefreshAsync()
        {
            Thread checkThread = new Thread(new ParameterizedThreadStart(RunRefresh));
            checkThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            checkThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            checkThread.Start(null);
        }

        /// <summary>
        /// The 2401 and 2402 log entries bracket the whole refresh on the worker thread; the
        /// argument is not used.
        /// </summary>
        internal void RunRefresh(object o)
        {
            Startup2.LogEventCode(2401, ResourceStrings.StringTable.Cjvtf0fWIq(27332));
            RefreshFromServer();

            Startup2.LogEventCode(2402, ResourceStrings.StringTable.Cjvtf0fWIq(27424));
        }

        /// <summary>
        /// Returns 0 for null, empty text, a fixed sentinel string, or text that int.TryParse
        /// rejects, including out-of-range values. For example, "12" gives 12, while "abc" and
        /// "99999999999" both give 0.
        /// </summary>
        internal int ParseInt(string sValue)
        {
            int nValue = 0;

            if ((sValue != null) && (sValue.Length > 0) && !(sValue.Equals(ResourceStrings.StringTable.Cjvtf0fWIq(24192))))
            { // of if
                int nNewValue;
                if (int.TryParse(sValue, out nNewValue))
                { // of if
                    nValue = nNewValue;
                } // of if
            } // of if
            return nValue;
        }

        /// <summary>
        /// Recomputes the overall and group states from the flags already set, without contacting
        /// the server, and then fires the end handlers instead of the start handlers.
        /// </summary>
        internal void RecalculateAndNotify()
        {
            ComputeOverallState();
            UpdateStates();
            OnEnd();
        }


        /// <summary>
        /// Returns true as soon as any product in any release has the 0x08000000 bit; with no
        /// releases, or no marked products, it returns false.
        /// </summary>
        internal bool HasSelectedProduct()
        {
            bool bVisible = false;
            for (int rIndex = 0; rIndex < ProductGroups.Count && !bVisible; rIndex++)
            { // of for
                ItemGroup release = ProductGroups[rIndex];
                for (int pIndex = 0; pIndex < release.Matches.Count && !bVisible; pIndex++)
                { // of for
                    Licensing2.LicenseInfo product = (Licensing2.LicenseInfo)release.Matches[pIndex];
                    bVisible = (product.StateFlags & 0x08000000) != 0;
                } // of for
            } // of for
            return bVisible;
        }
        #endregion
    }
}
