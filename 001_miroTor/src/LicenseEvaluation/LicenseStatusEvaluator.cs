/*
 * Evaluates license and product records into a list of ProductNode results whose StateFlags bit
 * fields drive the status text and selection state of each product. Refresh is the main entry: it
 * clears the shared results list, prunes the product list, labels the installed licenses, appends
 * the output of five resolvers in a fixed order, writes a status Token per result and then adjusts
 * bits 0x1 and 0x1000 across the finished list. The other members work on the same ProductNode
 * graph. They link providers and dependents (ResolveDependencies, TryAttachChain), compare
 * versions (ResolveConflicts, ApplyUpdateInfo) and set or clear bits along Dependencies and
 * Dependents chains. MergeEntries folds products into CandidateItem entries by date period, and
 * LoadFromXml with ReadNode builds ProductNode lists from XML attributes. Most version comparisons
 * use the key 100 * Month + Day, with Year compared separately.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Launcher;
using Activation;
using LicensingCore;
using Licensing;
using Licensing4;
using LicenseTree;
using ProductTree;
using Resolution2;
using ResourceStrings;
using Licensing.Candidates;
using Licensing6;
using Licensing.Resolution;
using Licensing.SingleChoice;
using Licensing.Selection;
using Matching;
using DateTimeFormatting;
using Notifications;
using miroTor.Properties;

namespace LicenseEvaluation
{
    class LicenseStatusEvaluator
    {
        /// <summary>
        /// Handed unchanged to every resolver that Refresh constructs; no member in this class
        /// calls it directly.
        /// </summary>
        INotificationSink notificationSink = null;
        /// <summary>
        /// Shared output list. Refresh and BuildCandidates clear and refill it, and ClearTreeFlags
        /// walks it. GetResults, Licences and orderedProdList return this same instance rather than
        /// a copy, so a caller holding it sees the next Refresh empty and refill it.
        /// </summary>
        internal List<ProductNode> results;
        /// <summary>
        /// Copied from the skipStatus argument on each Refresh and kept afterwards. When true,
        /// UpdateStatusText leaves the installed and not-installed texts unset, and ClearLineErrors
        /// clears only bit 0x20000000 instead of its wider mask, so methods called after a Refresh
        /// use the last value passed.
        /// </summary>
        internal bool skipStatusText = false;
        
        /// <summary>
        /// Parser created with the evaluator; the static LoadFromXml and ReadNode do not read this
        /// field and take their parser as a parameter instead.
        /// </summary>
        internal DateTimeParser state = new DateTimeParser();

        /// <summary>
        /// Starts with an empty results list and skipStatusText false; whatever sink is given, null
        /// included, is what each resolver later receives.
        /// </summary>
        public LicenseStatusEvaluator(INotificationSink sink)
        {
            notificationSink = sink;
            results = new List<ProductNode>();
            skipStatusText = false;
        }
        internal List<ProductNode> GetResults()
        {
            return results;
        }

        // Other names the product and deactivation pages use for the results and for SetPending.
        internal List<ProductNode> Licences { get { return results; } }
        internal List<ProductNode> orderedProdList { get { return results; } }
        /// <summary>
        /// Rebuilds results from scratch in a fixed order: the products list is pruned in place,
        /// each license gets its Label, the five resolvers append their nodes, status tokens are
        /// written, then bits 0x1 and 0x1000 are adjusted over the finished list. The licenses and
        /// products lists passed in are changed (labels written, products removed), and callers see
        /// those changes after the call. Apart from skipStatus, which is also stored for the status
        /// text, the boolean arguments are only forwarded to the resolvers.
        /// </summary>
        internal void Refresh(bool selectAll, bool skipStatus, bool allowConflicts, List<ProductLicense> licenses, List<LicenseNode> licenseNodes, List<ProductNode> products, bool includeHidden)
        {
            // Cleared first so that nodes from a previous Refresh never mix with this run's
            // output.
            results.Clear();
            skipStatusText = skipStatus;

            // Every resolver is built before any work starts, and each holds the same licenses
            // list; the labels that AssignLabel writes below are already set by the time the
            // resolvers' methods run.
            ItemSelectionResolver itemResolver = new ItemSelectionResolver(notificationSink, licenses, skipStatus, selectAll);
            ConflictResolver conflictResolver = new ConflictResolver(notificationSink, allowConflicts, skipStatus, includeHidden);
            LicenseResolver licenseResolver = new LicenseResolver(notificationSink, licenses, skipStatus, includeHidden);
            DatedSingleSelector singleSelector = new DatedSingleSelector(notificationSink, licenses, skipStatus, selectAll);

            DatedMultipleSelector multipleSelector = new DatedMultipleSelector(notificationSink, licenses, skipStatus, selectAll);

            // Pruning has to come before the resolvers run, because each resolver below receives
            // this same, now shorter, products list.
            RemoveSystemWideDuplicates(licenseNodes, products);
            // A license that matches no node keeps whatever Label it already had.
            for (int i = 0; i < licenses.Count; i++)
            {
                AssignLabel(licenseNodes, licenses[i]);
            }

            // Results are concatenated in this order with no removal of duplicates, so later
            // passes over results can pair nodes that came from different resolvers.
            results.AddRange(conflictResolver.BuildResult(licenseNodes, products));
            results.AddRange(licenseResolver.Resolve(licenseNodes, products));
            results.AddRange(singleSelector.SelectSingles(licenseNodes, products));
            results.AddRange(multipleSelector.SelectEntries(licenseNodes, products));
            results.AddRange(itemResolver.Resolve(licenseNodes, products));

            // Tokens are written for each top-level result and its direct Children only; deeper
            // descendants keep their tokens.
            for (int i = 0; i < results.Count; i++)
            {
                UpdateStatusText(results[i]);
                for (int j = 0; j < results[i].Children.Count; j++)
                {
                    UpdateStatusText(results[i].Children[j]);
                }
            }
            // Stops at the first result carrying bit 0x1000; the block below runs only when no
            // result has it.
            bool anyPending = false;
            for (int i = 0; i < results.Count && !anyPending; i++)
            {
                anyPending = (results[i].StateFlags & 0x00001000) != 0;
            }
            if (!anyPending)
            {

                // When no result has 0x1000 and none has 0x1 either, every result with bit 0x400
                // or 0x800 gets 0x1. If any result already has 0x1, nothing is changed here.
                bool anyShown = false;
                for (int i = 0; i < results.Count && !anyShown; i++)
                {
                    anyShown = (results[i].StateFlags & 0x00000001) != 0;
                }
                if (!anyShown)
                {
                    for (int i = 0; i < results.Count; i++)
                    {
                        if ((results[i].StateFlags & 0x00000C00) != 0)
                        {
                            results[i].StateFlags |= 0x00000001;
                        }
                    }
                }
            }
            // Pairwise pass over results that share a Year. When both nodes of a pair carry
            // 0x1000, the bit is removed from each one whose GetStartDate is not
            // DateTime.MinValue, so only undated nodes keep it; once a node loses the bit it no
            // longer qualifies in later pairs. Example: two Year 5 results both with 0x1000, one
            // dated and one undated: only the undated one keeps the bit.
            for (int i = 0; i < results.Count; i++)
            {
                for (int j = i + 1; j < results.Count; j++)
                {
                    ProductNode first = results[i];
                    ProductNode second = results[j];
                    if (first.Year != second.Year)
                    {
                        continue;
                    }
                    if ((first.StateFlags & 0x00001000) != 0 && (second.StateFlags & 0x00001000) != 0)
                    {
                        if (first.GetStartDate() != DateTime.MinValue)
                        {
                            first.StateFlags &= 0xFFFFEFFF;
                        }
                        if (second.GetStartDate() != DateTime.MinValue)
                        {
                            second.StateFlags &= 0xFFFFEFFF;
                        }
                    }
                }
            }            
        }
        /// <summary>
        /// Writes node.Token from StateFlags in two stages. For other kinds than Net, the first
        /// stage may set a base text from bit 0x40000000, 0x80000000 or 0x01000000, tested in that
        /// order, and the second appends at most one detail chosen from 0x20000000, 0x200, 0x400
        /// and 0x100, again in that order. When no branch applies, the node keeps the Token it
        /// already had.
        /// </summary>
        private void UpdateStatusText(ProductNode node)
        {            
            // Net nodes run only the first stage: 0x40000000 gives the licensed text; without it
            // the not-installed service text is used only when neither 0x400 nor 0x800 is set, and
            // otherwise the Token is left alone.
            if (node.Kind == LicenseType.Net)
            {
                if ((node.StateFlags & 0x40000000) != 0)
                {
                    node.Token = Resources.WebActMsgText_IsLicensed;
                }                
                else if ((node.StateFlags & 0x00000C00) == 0)
                {
                    node.Token = Resources.WebActMsgText_LicServiceNotInstalled;
                }
            }
            else
            {
                if ((node.StateFlags & 0x40000000) != 0)
                {
                    node.Token = Resources.WebActMsgText_IsLicensed;
                }
                else if ((node.StateFlags & 0x80000000) != 0)
                {
                    // In ActivationMode Pro neither the installed nor the not-installed text is
                    // written, and outside Pro skipStatusText suppresses both. The mode is read
                    // through Startup2 each time one of these bits is tested.
                    if (Startup2.GetAppState().GetServiceSettings().Mode == ActivationState.ActivationMode.Pro)
                    {
                    }
                    else
                    {
                        if (!skipStatusText)
                        {
                            node.Token = Resources.WebActMsgText_IsInstalled;
                        }
                    }
                }
                else if ((node.StateFlags & 0x01000000) != 0)
                {
                    if (Startup2.GetAppState().GetServiceSettings().Mode == ActivationState.ActivationMode.Pro)
                    {
                    }
                    else
                    {
                        if (!skipStatusText)
                        {
                            node.Token = Resources.WebActMsgText_NotInstalled;
                        }
                    }
                }
                // Details are appended rather than assigned, so they follow any base text; table
                // entry 54 is inserted first only when Token is already non-empty, which avoids a
                // leading separator.
                if ((node.StateFlags & 0x20000000) != 0)
                {
                    if (node.Token.Length > 0) node.Token += 
                        StringTable.Get(54);
                    node.Token += Resources.WebActMsgText_BasicLicense;
                }
                else if ((node.StateFlags & 0x200) != 0)
                {
                    if (node.Token.Length > 0) node.Token +=
                        StringTable.Get(54);
                    // The licensed-by text uses the inclusion with the highest 100 * Low + High;
                    // its m_Name, table entry 910 and the formatted duration are joined and placed
                    // into the resource format. Nothing is appended when Inclusions is empty.
                    if (node.Inclusions.Count > 0)
                    {
                        string text = "";
                        int index = IndexOfHighest(node.Inclusions);
                        text += node.Inclusions[index].m_Name +
                             StringTable.Get(910) +
                             LicenseCatalog.FormatDuration(node.Inclusions[index].Low, node.Inclusions[index].High);
                        node.Token += string.Format(Resources.WebActMsgText_LicencedBy, text);
                    }
                }
                else if ((node.StateFlags & 0x400) != 0)
                {
                    if (node.Token.Length > 0) node.Token +=
                        StringTable.Get(54);
                    // With lower ranges, the highest one by 100 * Low + High is formatted into the
                    // licensed-lower text; without any, the generic lower-products text followed
                    // by the details text is appended.
                    if (node.LowerRanges.Count > 0)
                    {
                        string text = "";
                        int index = IndexOfHighest(node.LowerRanges);
                        text += LicenseCatalog.FormatDuration(node.LowerRanges[index].Low, node.LowerRanges[index].High);
                        node.Token += string.Format(Resources.WebActMsgText_LicencedLower, text);
                    }
                    else
                    {
                        node.Token += Resources.WebActMsgText_LicencedLowerProducts;
                        node.Token += Resources.WebActMsgText_Details;
                    }
                }
                else if ((node.StateFlags & 0x000000100) != 0)
                {
                    // Same selection of the highest inclusion as in the 0x200 case, but the result
                    // fills the update-by text.
                    if (node.Token.Length > 0) node.Token +=
                        StringTable.Get(54);
                    if (node.Inclusions.Count > 0)
                    {
                        string text = "";
                        int index = IndexOfHighest(node.Inclusions);
                        text += node.Inclusions[index].m_Name +
                            StringTable.Get(910) +
                            LicenseCatalog.FormatDuration(node.Inclusions[index].Low, node.Inclusions[index].High);
                        node.Token += string.Format(Resources.WebActMsgText_UpdateBy, text);
                    }
                }
            }
        }
        //remove other products if system wide license
        private void RemoveSystemWideDuplicates(List<LicenseNode> nodes, 
            List<ProductNode> products)
        {
            // Walks products from the end so that RemoveAt(i) only shifts entries already visited.
            // For each product only the first license node with an equal note counts, and the
            // product is removed unless both that node and the product are of the enterprise kind.
            // Products whose note matches no node stay. Example: a product and a node sharing a
            // note, where only the node is enterprise, removes the product.
            for (int i = products.Count - 1; i >= 0; i--)
            {
                ProductNode product = products[i];
                for (int j = 0; j < nodes.Count; j++)
                {
                    if (nodes[j].GetNote().Equals(product.GetNote()))
                    {
                        if (nodes[j].Kind != LicenseType.GetEnterprise() ||
                            product.GetKind() != LicenseType.GetEnterprise())
                        {
                            products.RemoveAt(i);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets license.Label to the Kind of the first node that covers the license's Year, Month
        /// and Day, either itself or through one of its direct Children. Nodes with non-zero Flags
        /// and Net nodes are passed over. When a child matches, the label still comes from the
        /// parent node's Kind.
        /// </summary>
        private void AssignLabel(List<LicenseNode> nodes,
            ProductLicense license)
        {
            bool found = false;
            for (int i = 0; i < nodes.Count && !found; i++)
            {
                LicenseNode node = nodes[i];                
                // The while (true) block runs once and uses break as an early exit for each skip
                // condition; the outer loop ends as soon as found turns true.
                while (true)
                {
                    if (node.Flags != 0)
                    {
                        break;
                    }
                    if (node.Kind == LicenseType.Net)
                    {
                        break;
                    }
                    found = node.IsMatch(license.Year, license.Month, license.Day);
                    if (!found)
                    {
                        for (int j = 0; j < node.Children.Count && !found; j++)
                        {
                            LicenseNode child = node.Children[j];
                            found = child.IsMatch(license.Year, license.Month, license.Day);
                        }
                    }
                    if (!found)
                    {
                        break;
                    }
                    license.Label = node.Kind.ToString();
                    break;
                }
            }
        }

        /// <summary>
        /// Decides whether a node with zero Flags licenses the product and records it in
        /// StateFlags: an enterprise node sets 0x02000000, any other kind sets 0x40000000. The set
        /// or clear runs after every node tested, so each failing node before the first match
        /// clears both bits, and the loop stops at the first match. An empty nodes list leaves the
        /// flags untouched; a non-empty list with no match ends with both bits cleared even if an
        /// earlier call had set them.
        /// </summary>
        private void ApplyLicense(List<LicenseNode> nodes,
            ProductNode product, bool includeChildren)
        {
            bool licensed = false;
            for (int i = 0; i < nodes.Count && !licensed; i++)
            {
                LicenseNode node = nodes[i];
                while (true)
                {
                    if (node.Flags != 0)
                    {
                        break;
                    }
                    // Enterprise and freeware products only need a node active on their Year,
                    // Month and Day, or with includeChildren one of its children; neither Kind nor
                    // period is compared for them.
                    if (product.Kind == LicenseType.GetEnterprise() ||
                        product.Kind == LicenseType.Freeware)
                    {
                        licensed = node.IsActiveOn(product.Year, product.Month, product.Day);
                        if (!licensed && includeChildren)
                        {
                            for (int j = 0; j < node.Children.Count && !licensed; j++)
                            {
                                LicenseNode child = node.Children[j];
                                licensed = child.IsActiveOn(product.Year, product.Month, product.Day);
                            }
                        }               
                    }                    
                    else if (node.Kind == LicenseType.GetEnterprise() ||
                        node.Kind == LicenseType.Freeware)
                    {
                        break;
                    }
                    else
                    {
                        // Other products skip enterprise and freeware nodes. They need the node,
                        // or with includeChildren one of its children, to be active on the
                        // product's date, then the node's period to overlap the product, and
                        // finally an equal Kind. The overlap test is made on the parent node even
                        // when a child matched.
                        licensed = node.IsActiveOn(product.Year, product.Month, product.Day);
                        if (licensed)
                        {
                            licensed = node.OverlapsPeriod(product);
                        }
                        else if (includeChildren)
                        {
                            for (int j = 0; j < node.Children.Count && !licensed; j++)
                            {
                                LicenseNode child = node.Children[j];
                                licensed = child.IsActiveOn(product.Year, product.Month, product.Day);
                                if (licensed)
                                {
                                    licensed = node.OverlapsPeriod(product);
                                }
                            }
                        }
                        if (!licensed)
                        {
                            break;
                        }                        
                        licensed = product.Kind == node.Kind; //edition type must be equals
                    }
                    if (!licensed)
                    {
                        break;
                    }                    
                    // Net nodes add one requirement when the product has a note: the notes must be
                    // equal. A product with an empty note passes this check.
                    if (node.Kind == LicenseType.Net)
                    {
                        if (product.GetNote().Length > 0)
                        {
                            licensed = node.GetNote().Equals(product.GetNote());
                        }
                    }
                    break;
                }
                if (licensed) //set licenced
                {
                    if (node.Kind == LicenseType.GetEnterprise())
                    {
                        product.StateFlags |= 0x02000000; //set config set to true
                    }
                    else
                    {
                        product.StateFlags |= 0x40000000;//set licenced to true
                    }
                }
                else
                {
                    // 0xBDFFFFFF clears exactly bits 0x40000000 and 0x02000000 and keeps every
                    // other bit.
                    product.StateFlags &= 0xBDFFFFFF; //remove config set and licensed
                }
            }
        }
        /// <summary>
        /// Runs ApplyLicense with child nodes included on the product and on each direct child;
        /// deeper descendants are not evaluated.
        /// </summary>
        protected void EvaluateTree(List<LicenseNode> nodes,
            ProductNode product)
        {
            ApplyLicense(nodes, product, true);            
            for (int i = 0; i < product.Children.Count; i++)
            {
                ProductNode child = product.Children[i];
                ApplyLicense(nodes, child, true);
            }
        }
        /// <summary>
        /// Sets 0x80000000 on the product and on each direct child whose Year, Month and Day all
        /// equal those of some installed license. The bit is only added, so a node marked by an
        /// earlier call stays marked even when nothing matches now.
        /// </summary>
        protected void MarkInstalled(List<ProductLicense> installed,
            ProductNode product)
        {
            for (int i = 0; i < installed.Count; i++)
            {
                ProductLicense license = installed[i];
                if (product.Year == license.Year && 
                    product.Month == license.Month &&
                    product.Day == license.Day)
                {
                    product.StateFlags |= 0x80000000;
                    break;
                }
            }
            for (int i = 0; i < product.Children.Count; i++)
            {
                ProductNode child = product.Children[i];
                for (int j = 0; j < installed.Count; j++)
                {
                    ProductLicense license = installed[j];
                    if (child.Year == license.Year &&
                        child.Month == license.Month &&
                        child.Day == license.Day)
                    {
                        child.StateFlags |= 0x80000000; 
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Searches for a chain of products leading from this product's base to a licensed or
        /// base-less product and, when one is found, links it through Dependencies and Dependents.
        /// The search starts from a new ProductNode filled by SetDate from the product's Tier,
        /// Series, Sequence and Kind. If that node is licensed itself the chain stays empty, and
        /// true is returned with no links or flags changed.
        /// </summary>
        protected bool TryAttachChain(List<LicenseNode> nodes,
            List<ProductNode> products,
            ProductNode product)
        {
            bool attached = false;

            ProductNode baseProduct = new
                ProductNode();
            baseProduct.SetDate(product.Tier, product.Series,
                product.Sequence, product.Kind);
            List<ProductNode> chain =
                new List<ProductNode>();

            attached = FindChain(products, baseProduct, chain, nodes);
            if (attached)
            {
                ProductNode parent = null;
                // chain[0] matches the product's own base and each later entry matches the base of
                // the one before, so each entry becomes a dependency of its predecessor. Every
                // entry gets 0x20000000 and every predecessor, the product included, gets
                // 0x10000000. The first link is added to product.Dependencies without a duplicate
                // check; later links are checked before adding.
                for (int i = 0; i < chain.Count; i++)
                {
                    chain[i].StateFlags |= 0x20000000;
                    if (i == 0)
                    {
                        product.StateFlags |= 0x10000000;
                        product.Dependencies.Add(chain[i]);
                        parent = product;
                    }
                    else
                    {
                        chain[i - 1].StateFlags |= 0x10000000;
                        bool exists = false;
                        for (int j = 0; j < chain[i - 1].Dependencies.Count && !exists; j++)
                        {
                            exists = chain[i - 1].Dependencies[j] == chain[i];
                        }
                        if (!exists)
                        {
                            chain[i - 1].Dependencies.Add(chain[i]);
                        }
                        parent = chain[i - 1];
                    }
                    // The predecessor is added to the entry's Dependents only when not already
                    // present, keeping each back link unique.
                    bool linked = false;
                    for (int j = 0; j < chain[i].Dependents.Count && !linked; j++)
                    {
                        linked = chain[i].Dependents[j] == parent;
                    }
                    if (!linked)
                    {
                        chain[i].Dependents.Add(parent);
                    }
                    for (int j = 0; j < chain[i].Dependents.Count && !linked; j++)
                    {
                        linked = chain[i].Dependents[j] == parent;
                    }
                    if (!linked)
                    {
                        chain[i].Dependents.Add(parent);
                    }
                }
            }
            return attached;
        }

        /// <summary>
        /// Recursive search used by TryAttachChain. The target counts as found at once when
        /// ApplyLicense, without children, sets 0x40000000 on it, and chain is then left as it was.
        /// Otherwise the first product with the same Kind, Year, Month and Day, apart from the
        /// target itself and products whose Remark equals table entry 24164, is appended if its
        /// Tier is 0 or searched further through its own base. A candidate whose deeper search
        /// fails is dropped and the scan moves on to the next one.
        /// </summary>
        private bool FindChain(List<ProductNode> products,
            ProductNode target,
            List<ProductNode> chain,
            List<LicenseNode> nodes)
        {
            bool found = false;            

            // The bits land on target, which at every level is a node built just for this search,
            // so products in the list are not flagged by this call.
            ApplyLicense(nodes, target, false);
            if ((target.StateFlags & 0x40000000) != 0)
            {
                found = true;
            }
            else
            {
                for (int i = 0; i < products.Count && !found; i++)
                {
                    ProductNode candidate = products[i];
                    while (true)
                    {
                        if (candidate == target)
                        {
                            break;
                        }
                        if (candidate.Remark.Equals(StringTable.Get(24164)))
                        {
                            break;
                        }
                        if (target.Kind != candidate.Kind)
                        {
                            break;
                        }
                        if (target.Year != candidate.Year ||
                            target.Month != candidate.Month ||
                            target.Day != candidate.Day)
                        {
                            break;
                        }
                        if (candidate.Tier == 0)
                        {
                            chain.Add(candidate);
                            found = true;
                            break;
                        }
                        // subChain starts with the candidate, so on success the candidate precedes
                        // everything found beneath it and chain runs from nearest to deepest.
                        // Example: the product's base matches A with a non-zero Tier, and A's base
                        // matches B with Tier 0; chain becomes A, B.
                        List<ProductNode> subChain = new List<ProductNode>();
                        subChain.Add(candidate);

                        ProductNode baseProduct = new ProductNode();
                        baseProduct.SetDate(candidate.Tier, candidate.Series,
                            candidate.Sequence, candidate.Kind);

                        found = FindChain(products, baseProduct, subChain, nodes);
                        if (found && subChain.Count > 0)
                        {
                            chain.AddRange(subChain);
                        }
                        subChain.Clear();
                        break;
                    }
                }
            }
            return found;
        }       
        /// <summary>
        /// Recursively walks the product's Dependencies without changing the product itself. With
        /// skipStatusText each dependency loses only 0x20000000; otherwise 0xDFFFE3FC clears
        /// 0x20000000 together with 0x1000, 0x800, 0x400, 0x2 and 0x1.
        /// </summary>
        private void ClearLineErrors(ProductNode product)
        {
            if (product.Dependencies != null && product.Dependencies.Count > 0)
            {
                for (int i = 0; i < product.Dependencies.Count; i++)
                {
                    ProductNode dependency = product.Dependencies[i];

                    if (skipStatusText)
                    {
                        dependency.StateFlags &= 0xDFFFFFFF;
                    }
                    else
                    {
                        dependency.StateFlags &= 0xDFFFE3FC;
                    }
                    ClearLineErrors(dependency);
                }
            }
        }
        /// <summary>
        /// Follows only the first entry of Dependencies at each step until a node has none, then
        /// reports whether that node has Tier 0. A product without dependencies is judged by its
        /// own Tier. Example: P depends first on Q, Q has no dependencies and Tier 0, so the result
        /// is true.
        /// </summary>
        private bool IsRootTerminal(ProductNode product)
        {
            ProductNode current = product;
            while (current.Dependencies != null && current.Dependencies.Count > 0)
            {
                current = current.Dependencies[0];
            }
            bool result = current.Tier == 0 ? true : false;
            return result;
        }
        /// <summary>
        /// Hands flags to PropagateFlag, then strips bit 0x00200000 from every result;
        /// SetDeltaFlags below follows the same pattern with MarkSubtree.
        /// </summary>
        internal void SetStateFlags(ProductNode product,
            uint flags)
        {
            product.PropagateFlag(flags, false, true);
            ClearTreeFlags();            
        }
        internal void SetDeltaFlags(ProductNode product,
            uint flags)
        {
            product.MarkSubtree(flags);
            ClearTreeFlags();
        }

        /// <summary>
        /// 0xFFDFFFFF clears only bit 0x00200000. Only nodes held in results are touched, so
        /// children or dependencies that are not themselves results keep the bit.
        /// </summary>
        internal void ClearTreeFlags()
        {            
            for (int i = 0; i < results.Count; i++)
            {
                results[i].StateFlags &= 0xFFDFFFFF;
            }
        }
        /// <summary>
        /// Compares licenses whose Label equals table entry 21834 with the product's version. Same
        /// Year: a strictly lower license version adds a lower range built from the license's Month
        /// and Day and sets 0x400 on the product. Other Year: each direct child with that Year is
        /// compared; a strictly lower license version adds the range and 0x400 to the child, and a
        /// lower or equal one sets 0x400 on the product. Example: Month 3, Day 12 gives 312; a
        /// license with Month 3, Day 5 gives 305, which is lower.
        /// </summary>
        protected void ApplyUpdateInfo(List<ProductLicense> licenses,
            ProductNode product)
        {
            // This key orders by Month then Day as long as Day stays below 100.
            int version = 100 * product.Month + product.Day;
            for (int i = 0; i < licenses.Count; i++)
            {
                if (licenses[i].Label.Equals(StringTable.Get(21834)))
                {
                    int licenseVersion = 100 * licenses[i].Month + licenses[i].Day;
                    if (product.Year == licenses[i].Year)
                    {
                        if (licenseVersion < version)
                        {
                            product.LowerRanges.Add(new ProductNode.NamedRange(licenses[i].Month, licenses[i].Day, ""));
                            product.StateFlags |= 0x00000400; //config error
                        }
                    }
                    else
                    {
                        for (int j = 0; j < product.Children.Count; j++)
                        {
                            ProductNode child = product.Children[j];
                            if (child.Year == licenses[i].Year)
                            {
                                int childMonth = child.Month;
                                int childDay = child.Day;
                                int childVersion = 100 * childMonth + childDay;
                                if (licenseVersion <= childVersion)
                                {
                                    if (licenseVersion < childVersion)
                                    {
                                        child.StateFlags |= 0x00000400; //config error
                                        child.LowerRanges.Add(new ProductNode.NamedRange(licenses[i].Month, licenses[i].Day, ""));
                                    }
                                    product.StateFlags |= 0x00000400; //config error
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Marks version conflicts between non-Net products of the same Kind. Only products with
        /// 0x400 or 0x800 and without 0x20000000 are examined, each against the other candidates
        /// until the first conflict. Same Year: an older own version sets 0x200 and an equal one is
        /// settled by Tier rules; different Year: the rival's direct children with the product's
        /// Year are compared, setting 0x200 for older and 0x4000 for equal. A conflict clears bits,
        /// adds an inclusion naming the rival and can mark the rival with 0x2000.
        /// </summary>
        protected void ResolveConflicts(List<ProductNode> products)
        {
            // Net products are left out both as products checked and as rivals; ExcludeType builds
            // a new list, so the input is not changed.
            List<ProductNode> candidates = ExcludeType(products, LicenseType.Net);
            
            for (int i = 0; i < candidates.Count; i++)
            {
                ProductNode product = candidates[i];
                while (true)
                {
                    if ((product.StateFlags & 0x00000C00) == 0)
                    {
                        break;
                    }
                    if ((product.StateFlags & 0x20000000) != 0)
                    {
                        break;
                    }
                    bool conflict = false;
                    for (int j = 0; j < candidates.Count && !conflict; j++)
                    {
                        // Acts as an if with early exits: it never runs when i equals j, and the
                        // break at its end ends it after one pass.
                        while (i != j)
                        {
                            ProductNode other = candidates[j];
                            if (product.Kind != other.Kind)
                            {
                                break;
                            }
                            // A rival is ignored when its Kind differs, when it has 0x01000000
                            // without 0x80000000, when it already carries 0x200 or 0x100, or when
                            // it has neither 0x400 nor 0x800.
                            if ((other.StateFlags & 0x01000000) != 0 &&
                                (other.StateFlags & 0x80000000) == 0)
                            {
                                break;
                            }
                            if ((other.StateFlags & 0x00000200) != 0)
                            {
                                break;
                            }
                            if ((other.StateFlags & 0x00000100) != 0)
                            {
                                break;
                            }
                            if ((other.StateFlags & 0x00000C00) == 0)
                            {
                                break;
                            }
                            if (product.Year == other.Year)
                            {
                                int otherVersion = 100 * other.Month + other.Day;
                                int ownVersion = 100 * product.Month + product.Day;
                                // Example: own Month 2, Day 1 gives 201 and the rival's Month 3,
                                // Day 0 gives 300, so the product is the older one and gets 0x200.
                                if (ownVersion < otherVersion) //trying to load older version
                                {
                                    product.StateFlags |= 0x00000200;
                                }
                                else if (ownVersion == otherVersion)//same version, error config
                                {
                                    // Equal versions. With both Tiers 0, only the product loses
                                    // 0x1000, 0x800 and 0x400 (mask 0xFFFFE3FF). When exactly one
                                    // side has a non-zero Tier, IsRootTerminal on that side
                                    // decides: if its first-dependency chain ends at a Tier 0
                                    // node, that side loses 0x1000, 0x800, 0x400, 0x2 and 0x1
                                    // (mask 0xFFFFE3FC) and ClearLineErrors runs on its
                                    // dependencies; otherwise the Tier 0 side loses those bits.
                                    if (product.Tier == 0 && other.Tier == 0) //does not have parent error
                                    {
                                        product.StateFlags &= 0xFFFFE3FF; //remove bad config
                                    }
                                    else if (product.Tier != 0 && other.Tier == 0)
                                    {
                                        if (IsRootTerminal(product))
                                        {
                                            product.StateFlags &= 0xFFFFE3FC;
                                            ClearLineErrors(product);
                                        }
                                        else
                                        {
                                            other.StateFlags &= 0xFFFFE3FC;
                                        }
                                    }
                                    else if (product.Tier == 0 && other.Tier != 0)
                                    {
                                        if (IsRootTerminal(other))
                                        {
                                            other.StateFlags &= 0xFFFFE3FC;
                                            ClearLineErrors(other);
                                        }
                                        else
                                        {
                                            product.StateFlags &= 0xFFFFE3FC;
                                        }
                                    }
                                    else if (product.Tier != 0 && other.Tier != 0)
                                    {
                                        // Both Tiers non-zero. A product whose Year equals its
                                        // Tier, facing a rival of the same shape, loses the
                                        // 0xFFFFE3FC bits only when its base version 100 * Series
                                        // + Sequence is lower. A product whose Year differs from
                                        // its Tier loses them when the rival's Year equals its
                                        // Tier, and otherwise loses only 0x1000.
                                        if (product.Year == product.Tier)
                                        {
                                            if (other.Year == other.Tier)
                                            {
                                                int baseVersion = 100 * product.Series + product.Sequence;
                                                int otherBaseVersion = 100 * other.Series + other.Sequence;
                                                if (baseVersion < otherBaseVersion)
                                                {
                                                    product.StateFlags &= 0xFFFFE3FC; //remove bad config                                             
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (other.Year == other.Tier)
                                            {
                                                product.StateFlags &= 0xFFFFE3FC; //remove bad config
                                            }
                                            else 
                                            {
                                                product.StateFlags &= 0xFFFFEFFF;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Different Year: every direct child of the rival with the
                                // product's Year is checked, so one child can set 0x200 and
                                // another 0x4000; either bit leads to a conflict below.
                                for (int k = 0; k < other.Children.Count; k++)
                                {
                                    ProductNode child = other.Children[k];
                                    int childVersion = 100 * child.Month + child.Day;
                                    int ownVersion = 100 * product.Month + product.Day;
                                    if (product.Year == child.Year)
                                        if (ownVersion < childVersion)//trying to load older version
                                        {
                                            product.StateFlags |= 0x00000200;
                                        }
                                        else if (ownVersion == childVersion)
                                        {
                                            product.StateFlags |= 0x00004000;
                                        }
                                }
                            }
                            // 0x200 or 0x4000 on the product, including bits set before this call,
                            // makes a conflict and ends the scan. With 0x01000000 and 0x80000000
                            // the product loses 0x400 and 0x1000 and records the rival as an
                            // inclusion; with 0x01000000 alone it loses 0x800, 0x400 and 0x1 (mask
                            // 0xFFFFF3FE); without 0x01000000 it records the inclusion, loses
                            // 0x400 and 0x1000, and gains 0x2.
                            if ((product.StateFlags & 0x00000200) > 0
                                || (product.StateFlags & 0x00004000) != 0)
                            {
                                conflict = true;
                                if ((product.StateFlags & 0x01000000) != 0) 
                                {
                                    if ((product.StateFlags & 0x80000000) != 0)
                                    {
                                        product.StateFlags &= 0xFFFFFBFF; //remove bad config       
                                        product.StateFlags &= 0xFFFFEFFF;
                                        // The inclusion holds the rival's Month and Day and the
                                        // Name attribute of its SourceNode, read with no checks,
                                        // so a rival reaching here needs a SourceNode carrying
                                        // that attribute.
                                        product.Inclusions.Add(new ProductNode.NamedRange(other.Month, other.Day, other.SourceNode.Attributes[LicenseSettings.Name].Value));
                                    }
                                    else
                                    {
                                        product.StateFlags &= 0xFFFFF3FE;
                                    }
                                }
                                else//product config error
                                {
                                    product.StateFlags &= 0xFFFFFBFF; //remove bad config
                                    product.StateFlags &= 0xFFFFEFFF;
                                    product.Inclusions.Add(new ProductNode.NamedRange(other.Month, other.Day, other.SourceNode.Attributes[LicenseSettings.Name].Value));
                                    product.StateFlags |= 0x00000002; //incompatible cool update.disabled                                    
                                }
                            }
                            else if ((product.StateFlags & 0x00000100) != 0)
                            {//incompatible config error
                                // A product that already carries 0x100 conflicts with the first
                                // rival that passes the filters; it loses 0x400 and 0x1000 and
                                // records that rival as an inclusion.
                                conflict = true;
                                product.StateFlags &= 0xFFFFFBFF; //remove bad config
                                product.StateFlags &= 0xFFFFEFFF;
                                product.Inclusions.Add(new ProductNode.NamedRange(other.Month, other.Day, other.SourceNode.Attributes[LicenseSettings.Name].Value));
                            }
                            // After a conflict, a rival carrying 0x1000 is marked with 0x2000 as
                            // the cause.
                            if (conflict)
                            {
                                if (((product.StateFlags & 0x00000200) > 0
                                || (product.StateFlags & 0x00004000) > 0)
                                || (product.StateFlags & 0x00000100) != 0)//incompatible config error
                                {
                                    if ((other.StateFlags & 0x00001000) != 0)
                                    {
                                        other.StateFlags |= 0x00002000;//cause of error
                                    }
                                }
                            }
                            break;
                        }
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Returns a new list with every product whose Kind differs from kind, in the original
        /// order.
        /// </summary>
        private List<ProductNode> ExcludeType(List<ProductNode> products,
            int kind)
        {
            List<ProductNode> result = new List<ProductNode>();
            for (int i = 0; i < products.Count; i++)
            {
                if (products[i].Kind != kind)
                {
                    result.Add(products[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the index of the range with the largest 100 * Low + High; ties keep the earliest
        /// index. An empty list returns 0, which is why callers check Count first. Example: keys
        /// 205, 310, 310 give index 1.
        /// </summary>
        private int IndexOfHighest(List<ProductNode.NamedRange> ranges)
        {
            int index = 0;
            for (int i = 1; i < ranges.Count; i++)
            {
                if (100 * ranges[index].Low + ranges[index].High < (100 * ranges[i].Low + ranges[i].High))
                {
                    index = i;
                }
            }
            return index;
        }        
        /// <summary>
        /// Refills results with one ProductNode per node whose Count is at least 3 and whose Kind
        /// is not freeware, evaluation or enterprise, then links them with ResolveDependencies.
        /// Each node that ended up as a provider (0x20000000) gets 0x2; non-Net providers also lose
        /// 0x1, while Net providers keep any 0x1 they had. Every other node gets 0x1. A null nodes
        /// list leaves results empty.
        /// </summary>
        internal void BuildCandidates(List<LicenseNode> nodes)
        {
            // The while (true) runs a single pass; return and break stand in for nested ifs.
            while(true)
            {
                this.results.Clear();
                if (nodes == null)
                {
                    return;
                }
                for (int i = 0; i < nodes.Count; i++)
                {
                    LicenseNode node = nodes[i];
                    while (true)
                    {
                        if (node.Count < 3)
                        {
                            break;
                        }
                        if (node.Kind == LicenseType.Freeware)
                        {
                            break;
                        }
                        if (node.Kind == LicenseType.GetEvaluation())
                        {
                            break;
                        }
                        if (node.Kind == LicenseType.GetEnterprise())
                        {
                            break;
                        }
                        ProductNode product = new ProductNode(node);
                        results.Add(product);
                        break;
                    }
                }
                // ResolveDependencies sorts results in place with LicenseComparer, so the final
                // order of results is that sorted order rather than the order of nodes.
                ResolveDependencies(results);
                for (int i = 0; i < results.Count; i++)
                {
                    ProductNode product = results[i];
                    if ((product.StateFlags & 0x20000000) != 0)
                    {
#region net upgrade
                        if (product.Kind != LicenseType.Net)
                        {
                            product.StateFlags &= 0xFFFFFFFE;
                            product.StateFlags |= 0x00000002; //incompatible cool update.disabled
                        }
                        else
                        {
                            product.StateFlags |= 0x00000002; //incompatible cool update.disabled
                        }
#endregion
                    }
                    else
                    {
                        product.StateFlags |= 0x00000001; //show upgrade and install
                    }
                }
                break;
            }
        }
        /// <summary>
        /// Clears flags on product and then on its Dependents, recursively, as long as each node
        /// has every bit of required and none of excluded; a node that fails stops the descent on
        /// that branch. With required and excluded both 0 every reachable node is cleared. Example:
        /// required 0x01000000 and excluded 0x80000400 clear only nodes having 0x01000000 and
        /// neither 0x80000000 nor 0x400.
        /// </summary>
        internal void ClearFlagsRecursive(ProductNode product,
            uint flags, uint required, uint excluded)
        {

            if ((product.StateFlags & required) == required)
            {
                if ((product.StateFlags & excluded) == 0)
                {
                    product.StateFlags &= ~flags;
                    for (int i = 0; i < product.Dependents.Count; i++)
                    {
                        ClearFlagsRecursive(product.Dependents[i], flags, required, excluded);
                    }
                }
            }
        }
        /// <summary>
        /// Same test as ClearFlagsRecursive, but the walk follows Dependencies and the starting
        /// product itself is neither tested nor changed; only its dependencies and theirs are.
        /// </summary>
        internal void ClearNestedFlags(ProductNode product,
            uint flags, uint required, uint excluded)
        {
            for (int i = 0; i < product.Dependencies.Count; i++)
            {
                ProductNode dependency = product.Dependencies[i];
                if ((dependency.StateFlags & required) == required)
                {
                    if ((dependency.StateFlags & excluded) == 0)
                    {
                        dependency.StateFlags &= ~flags;
                        ClearNestedFlags(dependency, flags, required, excluded);
                    }
                }
            }
        }
        /// <summary>
        /// Acts only on products with 0x400 or 0x800 and otherwise returns false. With pending true
        /// it sets 0x1000, and when the product has dependencies it also applies 0x1800 through
        /// SetStateFlags and reports a change; without dependencies the bit is set but false is
        /// returned. With pending false it clears 0x1000 and 0x800 along Dependents and
        /// Dependencies under the conditions below and always reports a change.
        /// </summary>
        internal bool TryMarkStale(ProductNode product, bool pending)
        {
            bool changed = false;
            if ((product.StateFlags & 0x00000C00) != 0)
            {
                if (pending)
                {
                    product.StateFlags |= 0x00001000;
                    if (product.Dependencies.Count > 0)
                    {
                        changed = true;
                        SetStateFlags(product, 0x001800);
                    }
                }
                else
                {
                    // 0x1000 is cleared on the product and every reachable dependent; 0x800 only
                    // on those with 0x01000000 and neither 0x80000000 nor 0x400, the product
                    // included.
                    ClearFlagsRecursive(product, 0x00001000, 0x0, 0x0);
                    ClearFlagsRecursive(product, 0x00000800, 0x01000000, 0x80000400);
                    // A provider (0x20000000) with 0x01000000 but without 0x80000000 loses 0x800
                    // directly, even when it has 0x400 and the call above passed it over.
                    if ((product.StateFlags & 0x20000000) != 0)
                    {
                        if ((product.StateFlags & 0x01000000) != 0)
                        {
                            if ((product.StateFlags & 0x80000000) == 0)
                            {
                                product.StateFlags &= 0xFFFFF7FF;
                            }
                        }
                    }
                    // Dependencies: when the product has 0x01000000 and 0x80000000, all of them
                    // lose 0x1000 and 0x800; with 0x01000000 alone, 0x1000 goes only from
                    // dependencies with 0x01000000, and 0x800 only from those that also lack
                    // 0x80000000 and 0x400.
                    if ((product.StateFlags & 0x01000000) != 0)
                    {
                        if ((product.StateFlags & 0x80000000) != 0)
                        {
                            ClearNestedFlags(product, 0x001800, 0x0, 0x0);
                        }
                        else
                        {
                            ClearNestedFlags(product, 0x00001000, 0x01000000, 0x0);
                            ClearNestedFlags(product, 0x00000800, 0x01000000, 0x80000400);
                        }
                    }
                    changed = true;
                }
            }
            return changed;
        }
        /// <summary>
        /// Always returns true. Setting marks the product with 0x1000 and passes the bit to
        /// MarkSubtree through SetDeltaFlags; clearing removes 0x1000 from the product and, without
        /// conditions, from every node reached through Dependencies.
        /// </summary>
        internal bool SetPending(ProductNode product, bool pending)
        {
            bool changed = false;
            if (pending)
            {
                product.StateFlags |= 0x00001000;
                SetDeltaFlags(product, 0x00001000);
                changed = true;
            }
            else
            {
                product.StateFlags &= 0xFFFFEFFF;
                changed = true;
                ClearNestedFlags(product, 0x00001000, 0x0, 0x0);
            }
            return changed;
        }

        /// <summary>
        /// Appends, without clearing products, a new ProductNode for each node with zero Flags and
        /// no FlagPrimary bit in Level. CollectInactive takes exactly the remaining nodes, so the
        /// two together place every node once.
        /// </summary>
        internal void CollectActive(List<LicenseNode> nodes, List<ProductNode> products)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                LicenseNode node = nodes[i];
                if (node.Flags==0 && //assembly, not web page
                    (node.Level & LicenseNode.FlagPrimary()) == 0) //not hidden
                {
                    products.Add(new ProductNode(node));
                }
            }
        }
        internal void CollectInactive(List<LicenseNode> nodes,
            List<ProductNode> products)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                LicenseNode node = nodes[i];
                if (node.Flags != 0 || //web page, not assembly
                    (node.Level & LicenseNode.FlagPrimary()) != 0) //hidden
                {
                    products.Add(new ProductNode(node));
                }
            }
        }
        /// <summary>
        /// Assigns users from providers to consumers in repeated passes over the list, which is
        /// first sorted with LicenseComparer. A product is finished once it has no tier, has no
        /// pending users, or its ConsumedCount reaches UserCount; only finished products act as
        /// providers. Each provider accepted by MatchesSlot is linked both ways and gives up to the
        /// missing count out of its own ConsumedCount.
        /// </summary>
        internal void ResolveDependencies(List<ProductNode> products)
        {
            bool done = false;            
            // Indexes match positions after sorting; allocating before Sort is fine because
            // sorting keeps Count unchanged.
            bool[] finished = new bool[products.Count];
            
            LicenseComparer comparer = new LicenseComparer();
            products.Sort(comparer);

            do
            {
                bool progress = false;
                for (int i = 0; i < products.Count; i++)
                {                    
                    ProductNode product = products[i];
                    while(true)
                    {                        
                        if (finished[i])
                        {
                            break;
                        }
                        // Products without a tier or without pending users finish at once and
                        // count as progress; they take nothing but can then serve as providers.
                        if (!product.HasTier())
                        {
                            finished[i] = progress = true;
                            break;
                        }
                        if (!product.HasPendingUsers())
                        {
                            finished[i] = progress = true;
                            break;
                        }
                        // The provider scan ends once the product is finished. A provider must
                        // already be finished, so within one pass an entry finished earlier serves
                        // later ones, while an entry finishing later in the pass serves only from
                        // the next pass.
                        for(int j=0;j<products.Count && !finished[i]; j++)
                        {
                            ProductNode provider = products[j];
                            if (i == j)
                            {
                                continue;
                            }
                            if (!finished[j])
                            {
                                continue;
                            }
                            if (!provider.MatchesSlot(product))
                            {
                                continue;
                            }
                            
                            // The two-way link is made as soon as MatchesSlot succeeds, even when
                            // the provider has nothing left to give.
                            provider.Dependents.Add(product);
                            product.Dependencies.Add(provider);

                            // Example: UserCount 5 with ConsumedCount 2 leaves 3 missing; a
                            // provider with ConsumedCount 10 gives 3 and drops to 7, the product
                            // reaches 5 and is finished. A provider at 0 gives nothing and no
                            // flags change.
                            int missing = product.UserCount - 
                                product.ConsumedCount;
                            int taken = Math.Min(provider.ConsumedCount, missing);
                            
                            if (taken > 0)
                            {
                                product.ConsumedCount += taken; //product consumes taken licences from provider
                                product.StateFlags |= 0x10000000;
                                
                                provider.ConsumedCount -= taken;                                
                                provider.StateFlags |= 0x20000000;
                                progress = true;
                                if (product.ConsumedCount == product.UserCount)
                                {
                                    finished[i] = true; //this product cannot consume more licences
                                }
                            }
                        }
                        break;
                    }
                }
                bool allFinished = true;
                for (int k = 0; k < finished.Length && allFinished; k++)
                {
                    allFinished &= finished[k];
                }
                // Stops when every entry is finished or when a whole pass neither finished an
                // entry nor moved a count, which bounds the loop; entries still unfinished then
                // stay so.
                done = allFinished || (!allFinished && !progress);
            } while (!done);
        }        
        /// <summary>
        /// Removes, walking from the end, every product still short of users (ConsumedCount below
        /// UserCount) that is not a provider (no 0x20000000). Each one is first taken out of the
        /// Dependents list of its dependencies, scanning backwards so RemoveAt skips nothing.
        /// Counts it already took from providers are not given back.
        /// </summary>
        internal void RemoveUnresolved(List<ProductNode> products)
        {
            for (int i = products.Count - 1; i >= 0; i--)
            {
                ProductNode product = products[i];
                if (product.ConsumedCount < product.UserCount &&
                    (product.StateFlags & 0x20000000) == 0)
                {
                    for(int j=0;j< product.Dependencies.Count;j++)
                    {
                        ProductNode dependency = product.Dependencies[j];
                        for (int k = dependency.Dependents.Count - 1; k >= 0; k--)
                        {
                            if (dependency.Dependents[k] == product)
                            {
                                dependency.Dependents.RemoveAt(k);
                            }
                        }
                    }
                    products.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Folds products into CandidateItem entries in items, which may already hold entries.
        /// Products are split into dated ones (kind Multiple with an EndDate) and all others.
        /// Undated ones are processed first, each merging into the first compatible item or
        /// starting a new one, so dated ones, handled next in StartDate order, can merge into items
        /// created from them. Each merge appends the product to item.Matches, apart from the
        /// Multiple case noted below.
        /// </summary>
        internal void MergeEntries(List<ProductNode> products,
            List<CandidateItem> items)
        {
            List<ProductNode> dated = new List<ProductNode>();
            List<ProductNode> undated = new List<ProductNode>();

            for (int i = 0; i < products.Count; i++)
            {
                ProductNode product = products[i];
                if (product.GetKind() == LicenseType.Multiple &&
                    product.EndDate!=DateTime.MinValue //not enterprise
                    )
                {
                    // Insertion by StartDate: the product goes before the first entry that starts
                    // later, so equal StartDates keep their input order.
                    int position = 0;
                    for (position = 0; position < dated.Count; position++)
                    {
                        if (product.StartDate < dated[position].StartDate)
                        {
                            break;
                        }
                    }
                    dated.Insert(position, product);
                }
                else
                {
                    undated.Add(product);
                }
            }
            for (int i = 0; i < undated.Count; i++)
            {
                ProductNode product = undated[i];
                while (true)
                {
                    bool merged = false;
                    for (int j = 0; j < items.Count && !merged; j++)
                    {
                        CandidateItem item = items[j];
                        // An item without a StartDate only takes products that also lack one and
                        // match exactly; their Weight and UserCount add up.
                        if (item.StartDate == DateTime.MinValue)
                        {
                            if (product.StartDate == DateTime.MinValue)
                            {
                                if(item.IsExactMatch(product))
                                {
                                    item.Weight += product.ConsumedCount;
                                    item.UserCount += product.UserCount;
                                    item.Matches.Add(product);
                                    merged = true;
                                }
                            }
                        }
                        else
                        {
                            if (product.StartDate != DateTime.MinValue)
                            {
                                // A dated Multiple item takes the product as merged without
                                // changing Weight, dates or Matches, and no new item is created
                                // for it.
                                if (item.GetKind() == LicenseType.Multiple)
                                {
                                    merged = true;
                                }
                                else if (item.GetKind() == LicenseType.Net)
                                {
                                    if (item.IsNearMatch(product))
                                    {
                                        // Net items: an identical period adds the product's
                                        // ConsumedCount and UserCount; a product starting the day
                                        // after the item ends extends the period only when Weight
                                        // equals the product's ConsumedCount, leaving Weight and
                                        // UserCount unchanged. In both cases the item's Month and
                                        // Day rise to the product's when higher.
                                        if (item.EndDate == product.EndDate &&
                                            item.StartDate == product.StartDate)
                                        {
                                            // A higher product Month copies both Month and Day; an
                                            // equal Month copies Day only when larger.
                                            if (item.Month < product.Month)
                                            {
                                                item.Month = product.Month;
                                                item.Day = product.Day;
                                            } 
                                            else if (item.Month == product.Month)
                                            {
                                                if (item.Day < product.Day)
                                                {
                                                    item.Day = product.Day;
                                                }
                                            }

                                            item.Weight += product.ConsumedCount;
                                            item.UserCount += product.UserCount;
                                            item.Matches.Add(product);
                                            merged = true;
                                        }                                        
                                        else if (item.EndDate.AddDays(1) == product.StartDate)
                                        {
                                            if (item.Weight == product.ConsumedCount)
                                            {
                                                if (item.Month < product.Month)
                                                {
                                                    item.Month = product.Month;
                                                    item.Day = product.Day;
                                                }
                                                else if (item.Month == product.Month)
                                                {
                                                    if (item.Day < product.Day)
                                                    {
                                                        item.Day = product.Day;
                                                    }
                                                }

                                                item.EndDate = item.EndDate < product.EndDate ? product.EndDate : item.EndDate;
                                                item.StartDate = item.StartDate > product.StartDate ? product.StartDate : item.StartDate;
                                                // Priority is the merged period's length in days
                                                // counting both ends: an EndDate 30 days after
                                                // StartDate gives 31. GraceEnd is the day after
                                                // EndDate.
                                                item.Priority = item.EndDate.AddDays(1).Subtract(item.StartDate).Days;
                                                item.GraceEnd = item.EndDate.AddDays(1);
                                                item.Matches.Add(product);
                                                merged = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Other dated kinds merge on IsNearMatch alone: the item takes
                                    // the higher version and the union of both periods, while
                                    // Weight and UserCount stay unchanged.
                                    if (item.IsNearMatch(product))
                                    {
                                        if (item.Month < product.Month)
                                        {
                                            item.Month = product.Month;
                                            item.Day = product.Day;
                                        }
                                        else if (item.Month == product.Month)
                                        {
                                            if (item.Day < product.Day)
                                            {
                                                item.Day = product.Day;
                                            }
                                        }

                                        item.EndDate = item.EndDate < product.EndDate ? product.EndDate : item.EndDate;
                                        item.StartDate = item.StartDate > product.StartDate ? product.StartDate : item.StartDate;
                                        item.Priority = item.EndDate.AddDays(1).Subtract(item.StartDate).Days;
                                        item.GraceEnd = item.EndDate.AddDays(1);
                                        item.Matches.Add(product);
                                        merged = true;
                                    }                                    
                                }
                            }
                        }
                    }
                    // Nothing matched: a new item copied from the product, with Weight taken from
                    // ConsumedCount, is added to items so later products can merge into it.
                    if (!merged)
                    {
                        CandidateItem newItem = new CandidateItem();
                        newItem.CopyFrom(product);
                        newItem.Weight = product.ConsumedCount;
                        newItem.Matches.Add(product);
                        items.Add(newItem);                      
                    }
                    break;
                }
            }
            for (int i = 0; i < dated.Count; i++)
            {
                ProductNode product = dated[i];
                while (true)
                {
                    bool merged = false;
                    for (int j = 0; j < items.Count && !merged; j++)
                    {
                        CandidateItem item = items[j];
                        if (item.IsExactMatch(product))
                        {
                            // An item without a StartDate is skipped here; a product without one
                            // matches no item and always ends up as a new item.
                            if (product.StartDate != DateTime.MinValue &&
                                item.StartDate != DateTime.MinValue)
                            {
                                // A difference (EndDate + 1 day - product StartDate).Days below 2
                                // treats the product as starting on or after the item's last day,
                                // any later start included. Example: item ending on day E and
                                // product starting on E + 1 give 0, so the item's end moves to the
                                // product's end, provided Weight equals the product's
                                // ConsumedCount; Priority then counts days from now to the day
                                // after the new end.
                                if ((item.EndDate.AddDays(1) - product.StartDate).Days < 2)
                                {
                                    if (item.Weight == product.ConsumedCount)
                                    {
                                        item.EndDate = product.EndDate;
                                        item.Priority = item.EndDate.AddDays(1).Subtract(DateTime.Now).Days;
                                        item.GraceEnd = item.EndDate.AddDays(1);
                                    }
                                }
                                else
                                {
                                    // Overlapping start: the item keeps the earlier StartDate and
                                    // also the earlier EndDate, and its Weight and UserCount grow
                                    // only when the product has started and now is not past the
                                    // item's new EndDate.
                                    item.StartDate = item.StartDate < product.StartDate ? item.StartDate : product.StartDate;
                                    item.EndDate = item.EndDate < product.EndDate ? item.EndDate : product.EndDate;
                                    item.GraceEnd = item.EndDate.AddDays(1);
                                    DateTime now = DateTime.Now;
                                    if (product.StartDate <= now && now <= item.EndDate)
                                    {
                                        item.Weight += product.ConsumedCount;
                                        item.UserCount += product.UserCount;
                                    }
                                    item.Priority = item.EndDate.AddDays(1).Subtract(DateTime.Now).Days;

                                }                                
                                item.Matches.Add(product);                                
                                merged = true;
                            }
                        }
                    }
                    if (!merged)
                    {
                        CandidateItem newItem = new CandidateItem();
                        newItem.CopyFrom(product);
                        newItem.Weight = product.ConsumedCount;
                        newItem.Matches.Add(product);
                        items.Add(newItem);
                    }
                    break;
                }
            }
        }
        
        /// <summary>
        /// Reads each node selected by LicenseSettings.LicenseLevel under the document element into
        /// a new ProductNode, with dates parsed invariantly. A null document gives an empty list.
        /// </summary>
        internal static List<ProductNode> LoadFromXml(XmlDocument document,
            DateTimeParser parser)
        {
            List<ProductNode> products = new List<ProductNode>();
            // Any exception is swallowed and the products read so far are returned; a node whose
            // read fails is not added, since Add follows ReadNode. A document without a root
            // element also ends here, as DocumentElement is then null.
            try
            {
                while(true)
                {                    
                    if (document == null)
                    {
                        break;
                    } 
                    XmlNodeList nodes = document.DocumentElement.SelectNodes(LicenseSettings.LicenseLevel);
                    if (nodes == null)
                    {
                        break;
                    }
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        ProductNode product = new ProductNode();
                        ReadNode(nodes[i], product, parser, true);
                        products.Add(product);
                    }
                    break;
                }
            }
            catch { }
            return products;
        }
        /// <summary>
        /// Copies the attributes of one XML element onto product. Attributes read without a null
        /// check must exist, because XmlAttributeCollection's indexer returns null for a missing
        /// name and reading Value then throws; DaysRem, User, LicUsers, RequestType, ErrFlag,
        /// ResourceText33 and the two date attributes are optional. Numbers go through ParseInt,
        /// which yields 0 for bad text, except RequestType and ErrFlag, which use int.Parse and
        /// throw on it. A null node leaves product unchanged.
        /// </summary>
        internal static void ReadNode(XmlNode node,
            ProductNode product, 
            DateTimeParser parser, bool invariant)
        {
            if (node != null)
            {
                // ProductId, MajorVersion and SubVersion fill Year, Month and Day, and BuildId,
                // BuildMajorVersion and BuildSubVersion fill Tier, Series and Sequence, the fields
                // the version and chain comparisons use.
                product.m_Name = node.Attributes[LicenseSettings.Name].Value;
                product.Year = ParseInt(node.Attributes[LicenseSettings.ProductId].Value);
                product.Month = ParseInt(node.Attributes[LicenseSettings.MajorVersion].Value);
                product.Day = ParseInt(node.Attributes[LicenseSettings.SubVersion].Value);
                product.Tier = ParseInt(node.Attributes[LicenseSettings.BuildId].Value);
                product.Series = ParseInt(node.Attributes[LicenseSettings.BuildMajorVersion].Value);
                product.Sequence = ParseInt(node.Attributes[LicenseSettings.BuildSubVersion].Value);
                product.SetNote(node.Attributes[LicenseSettings.LicenseNumber].Value);
                product.Kind = ParseInt(node.Attributes[LicenseSettings.TypeID].Value);
                product.Hint = node.Attributes[LicenseSettings.Msg].Value;
                product.DayCount = ParseInt(node.Attributes[LicenseSettings.Days].Value);
                // Without DaysRem, SetPriority is not called and the priority stays as the new
                // node had it.
                if (node.Attributes[LicenseSettings.DaysRem] != null)
                    product.SetPriority(ParseInt(node.Attributes[LicenseSettings.DaysRem].Value));
                product.DateText = node.Attributes[LicenseSettings.Date].Value;
                product.Reference = node.Attributes[LicenseSettings.SerialNumber].Value;
                // UserCount prefers LicUsers, falls back to User, and is -1 when neither attribute
                // exists.
                int users = -1;
                if (node.Attributes[LicenseSettings.User] != null)
                {
                    users = ParseInt(node.Attributes[LicenseSettings.User].Value);
                }
                if (node.Attributes[LicenseSettings.LicUsers] != null)
                {
                    product.UserCount = ParseInt(node.Attributes[LicenseSettings.LicUsers].Value);
                }
                else
                {
                    product.UserCount = users;
                }
                // Missing or empty RequestType gives 0; any other text goes to int.Parse and
                // throws when it is not an integer, which LoadFromXml's catch absorbs.
                product.RatioValue = node.Attributes[LicenseSettings.RequestType] != null && node.Attributes[LicenseSettings.RequestType].Value.Length > 0 ? int.Parse(node.Attributes[LicenseSettings.RequestType].Value) : 0;
                // Without ErrFlag, Index is parsed from table entry 21834.
                product.Index = int.Parse(node.Attributes[LicenseSettings.ErrFlag] != null ? node.Attributes[LicenseSettings.ErrFlag].Value :
                    StringTable.Get(21834));
                product.Alias = node.Attributes[LicenseSettings.ResourceText33()] != null ? node.Attributes[LicenseSettings.ResourceText33()].Value : "";
                // Each child node becomes a child ProductNode with only Year, Month and Day set.
                // Every child must be an element carrying those three attributes, since Attributes
                // is null for non-element nodes such as text or comments.
                if (node.ChildNodes != null)
                {
                    for (int i = 0; i < node.ChildNodes.Count; i++)
                    {
                        XmlNode child = node.ChildNodes[i];
                        ProductNode childProduct = new ProductNode();
                        childProduct.Year = ParseInt(child.Attributes[LicenseSettings.ProductId].Value);
                        childProduct.Month = ParseInt(child.Attributes[LicenseSettings.MajorVersion].Value);
                        childProduct.Day = ParseInt(child.Attributes[LicenseSettings.SubVersion].Value);
                        product.Children.Add(childProduct);
                    }
                }
                // Dates are set only when both attributes exist; invariant, which LoadFromXml
                // always passes as true, picks ParseDateInvariant over ParseDateCultureAware.
                if (node.Attributes[LicenseSettings.ResourceText20()] != null && 
                    node.Attributes[LicenseSettings.ResourceText21()] != null)
                {
                    if (invariant)
                    {
                        product.StartDate = parser.ParseDateInvariant(node.Attributes[LicenseSettings.ResourceText20()].Value);
                        product.EndDate = parser.ParseDateInvariant(node.Attributes[LicenseSettings.ResourceText21()].Value);
                    }
                    else
                    {
                        product.StartDate = parser.ParseDateCultureAware(node.Attributes[LicenseSettings.ResourceText20()].Value);
                        product.EndDate = parser.ParseDateCultureAware(node.Attributes[LicenseSettings.ResourceText21()].Value);
                    }
                }
            }
        }
        /// <summary>
        /// Returns 0 for null, empty text, text equal to table entry 24192 or text that
        /// int.TryParse rejects, so a bad attribute value does not throw here.
        /// </summary>
        internal static int ParseInt(string text)
        {
            int result = 0;
            if (text != null && text.Length > 0 && !text.Equals(StringTable.Get(24192)))
            {
                int value;
                if (int.TryParse(text, out value))
                {
                    result = value;
                }
            }
            return result;
        }               
        /// <summary>
        /// Sort order for ResolveDependencies: ascending Year, then ascending 100 * Month + Day,
        /// then nodes with bit 0x00100000 first, then nodes with a non-zero Tier first, then larger
        /// UserCount first. Each difference is reduced to -1, 0 or 1. Example: same Year with
        /// versions 310 and 302 gives a positive result, so the 310 node sorts after.
        /// </summary>
        internal class LicenseComparer : IComparer<ProductNode>
        {
            public int Compare(ProductNode x, ProductNode y)
            {
                ProductNode first = x;
                ProductNode second = y;
                int result = 0;
                while(true)
                {
                    result = first.Year - second.Year;
                    if (result != 0)
                    {
                        break;
                    }
                    result = (100 * first.Month + first.Day) - (100 * second.Month + second.Day);
                    if (result != 0)
                    {
                        break;
                    }
                    int firstMarked = (first.StateFlags & 0x00100000) > 0 ? 1 : 0;
                    int secondMarked = (second.StateFlags & 0x00100000) > 0 ? 1 : 0;
                    result = secondMarked - firstMarked;
                    if (result != 0)
                    {
                        break;
                    }
                    int firstHasBase = first.Tier == 0 ? 0 : 1;
                    int secondHasBase = second.Tier == 0 ? 0 : 1;
                    result = secondHasBase - firstHasBase;
                    if (result != 0)
                    {
                        break;
                    }
                    result = second.UserCount - first.UserCount;
                    break;
                }
                if (result < 0)
                    result = -1;
                else if (result > 0)
                    result = 1;
                return result;
            }
        }
    }
}
