/*
 * Works out which installed products are covered by licences and sets their state flags. Resolve
 * is the entry point: it builds nodes from licence nodes of kind Multiple, gathers installed
 * Multiple products that have no start date, and resolves and merges the licensed nodes into
 * candidates. Each candidate becomes a placeholder node; dependencies are then resolved over the
 * installed nodes together with the placeholders, and the placeholders and unresolved nodes are
 * removed before UpdateStates. The node lists are instance fields that Resolve only appends to, so
 * a second call on the same resolver adds to earlier results.
 */
using System;
using System.Collections.Generic;
using Matching;
using ProductTree;
using ResourceStrings;
using Notifications;
using Licensing;
using LicenseTree;
using Licensing6;
using Labels2;
using LicenseEvaluation;

namespace Resolution2
{
    internal class LicenseResolver :LicenseStatusEvaluator
    {
        List<ProductNode> licensedNodes;
        List<ProductNode> installedNodes;
        List<ProductNode> resultNodes;
        List<ProductLicense> licenses;

        /// <summary>
        /// When true, installed products are never collected, so only the placeholder stage feeds
        /// the result.
        /// </summary>
        bool skipInstalled;

        internal LicenseResolver(INotificationSink sink, List<ProductLicense> licenseList, bool skipStatus, bool skipInstalledProducts)
                   : base(sink)
        {
            licensedNodes = new List<ProductNode>();
            installedNodes = new List<ProductNode>();
            resultNodes = new List<ProductNode>();
            licenses = null;
            skipInstalled = false;

            licenses = licenseList;
            skipInstalled = skipInstalledProducts;
            skipStatusText = skipStatus;
        }

        /// <summary>
        /// Walks backwards, so licensedNodes holds the qualifying nodes in reverse input order. Bit
        /// 0x40000000 marks nodes built from licences; UpdateStates tests it later.
        /// </summary>
        void CollectLicensedNodes(List<LicenseNode> licenseNodes)
        {
            if (licenseNodes != null)
            {
                for (int i = (licenseNodes.Count - 1); i >= 0; i--)
                {
                    ProductNode node = new ProductNode(licenseNodes[i]);

                    if (node.Kind == LicenseType.Multiple)
                    {
                        node.StateFlags |= 0x40000000u;

                        licensedNodes.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the caller's node objects rather than copies, so flag changes made later are
        /// visible through the caller's list.
        /// </summary>
        void CollectInstalledNodes(List<ProductNode> products)
        {
            if (products != null)
            {
                for (int i = (products.Count - 1); i >= 0; i--)
                {
                    ProductNode node = products[i];

                    if (node.Kind == LicenseType.Multiple && node.StartDate == DateTime.MinValue)
                    {
                        if (!skipInstalled)
                        {
                            if (!skipStatusText)
                                MarkInstalled(licenses, node);
                            installedNodes.Add(node);
                        }
                    }
                }
            }
        }

        internal List<ProductNode> Resolve(List<LicenseNode> licenseNodes, List<ProductNode> products)
        {
            CollectLicensedNodes(licenseNodes);
            CollectInstalledNodes(products);
            List<CandidateItem> candidates = new List<CandidateItem>();
            List<ProductNode> placeholders = new List<ProductNode>();

            ResolveDependencies(licensedNodes);

            MergeEntries(licensedNodes, candidates);

            // Each placeholder carries the candidate's weight as Available and is marked with bit
            // 0x00100000.
            for (int i = 0; i < candidates.Count; i++)
            {
                ProductNode node = new ProductNode();
                node.Available = candidates[i].Weight;
                node.UserCount = candidates[i].UserCount;
                node.Kind = candidates[i].Kind;
                node.Year = candidates[i].Year;
                node.Month = candidates[i].Month;
                node.Day = candidates[i].Day;

                node.StateFlags |= 0x00100000u;
                placeholders.Add(node);
            }

            this.resultNodes.AddRange(this.installedNodes);
            this.resultNodes.AddRange(placeholders);

            // Runs a second time, so installed nodes can link to the licensed placeholders. The
            // placeholders are then removed by reference, leaving only installed nodes.
            this.ResolveDependencies(resultNodes);

            for (int i = 0; i < placeholders.Count; i++)
                resultNodes.Remove(placeholders[i]);

            RemoveUnresolved(resultNodes);

            UpdateStates();

            return resultNodes;
        }

        /// <summary>
        /// With skipStatusText set, licence-marked nodes lose their two lowest bits and the others
        /// gain 0x00001801. Otherwise the node and its children gain 0x01000000, and bits
        /// 0x20000000, 0x40000000 and 0x80000000 choose between adding 0x00001801 or 0x00000002.
        /// When bit 0x10000000 is also set, SetStateFlags receives the combined value.
        /// </summary>
        private void UpdateStates()
        {
            for (int j = 0; j < resultNodes.Count; j++)
            {
                ProductNode node = resultNodes[j];

                if (skipStatusText)
                {
                    if ((node.StateFlags & 0x40000000u) != 0)
                        node.StateFlags &= 0xFFFFFFFCu;
                    else
                        node.StateFlags |= 0x00001801u;
                }
                else
                {
                    node.MarkSelfAndChildren(0x01000000u);

                    if ((node.StateFlags & 0x20000000u) != 0)
                    {
                        if ((node.StateFlags & 0x40000000u) == 0)
                        {
                            if ((node.StateFlags & 0x80000000u) != 0)
                            {
                                node.StateFlags |= 0x00001801u;
                                if ((node.StateFlags & 0x10000000u) != 0)
                                    SetStateFlags(node, 0x00001802u);
                            }
                            else
                            {
                                node.StateFlags |= 0x00000002u;
                                if ((node.StateFlags & 0x10000000u) != 0)
                                    SetStateFlags(node, 0x00000002u);
                            }
                        }
                    }
                    else
                    {
                        if ((node.StateFlags & 0x80000000u) != 0)
                        {
                            if ((node.StateFlags & 0x40000000u) == 0)
                            {
                                node.StateFlags |= 0x00001801u;
                                if ((node.StateFlags & 0x10000000u) != 0)
                                    SetStateFlags(node, 0x00001802u);
                            }
                        }
                        else
                        {
                            // Only nodes with neither 0x20000000 nor 0x80000000 reach this branch,
                            // and they get the update information before bit 2 is set.
                            ApplyUpdateInfo(licenses, node);

                            node.StateFlags |= 0x00000002u;
                            if ((node.StateFlags & 0x10000000u) != 0)
                                if ((node.StateFlags & 0x00000400u) != 0)
                                    SetStateFlags(node, 0x00000402u);
                        }
                    }
                }
            }

            // Must run after the loop above: for a Multiple node that just gained 0x00001801,
            // clearing 0x00001000 leaves 0x00000801.
            for (int j = 0; j < resultNodes.Count; j++)
            {
                ProductNode node = resultNodes[j];
                if (node.Kind == LicenseType.Multiple)
                {
                    node.StateFlags &= ~0x00001000u;
                }
            }
        }
    }
}
