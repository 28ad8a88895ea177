/*
 * Turns installed license nodes and caller-supplied candidate nodes into a flagged list of undated
 * product nodes. Resolve drives a fixed sequence. Installed nodes are wrapped and filtered into
 * two parallel lists, and undated candidates are evaluated against the installed licenses.
 * Installed entries that carry a start date are then dropped and candidates are admitted by tier.
 * Finally, state bits are set per license kind before the inherited ResolveConflicts runs on the
 * result. All working lists are instance fields that are filled and never cleared.
 */
using System;
using System.Collections.Generic;

using LicenseEvaluation;
using Notifications;
using LicenseTree;
using Licensing;
using ProductNode = ProductTree.ProductNode;
using ProductLicense = Licensing6.ProductLicense;

namespace Licensing.Candidates
{
    internal class ItemSelectionResolver : LicenseStatusEvaluator
    {
        private List<ProductNode> installedNodes;
        /// <summary>
        /// installedNodes and installedLicenses are kept in step: CollectInstalled adds to both
        /// together, and DropDated removes from both together.
        /// </summary>
        private List<ProductNode> candidateNodes;
        private List<LicenseNode> installedLicenses;
        private List<ProductNode> finalNodes;
        private bool serverMode;
        private List<ProductLicense> productLicenses;
        /// <summary>
        /// skipStatusText is a base-class field. When it is true, CollectCandidates skips
        /// MarkInstalled and ApplyFlags takes its shorter branches. The defaults assigned first are
        /// overwritten by the arguments.
        /// </summary>
        internal ItemSelectionResolver(INotificationSink sink, List<ProductLicense> licenses, bool skipStatus, bool server)
            : base(sink)
        {
            installedNodes = new List<ProductNode>();
            candidateNodes = new List<ProductNode>();
            installedLicenses = new List<LicenseNode>();
            finalNodes = new List<ProductNode>();
            serverMode = false;
            productLicenses = null;
            serverMode = server;
            skipStatusText = skipStatus;
            productLicenses = licenses;
        }
        /// <summary>
        /// Walks the input from last to first, so both installed lists end up in reverse input
        /// order. Each accepted entry is wrapped in a new ProductNode tagged with 0x40000000, the
        /// bit that later passes test to recognise installed-origin nodes.
        /// </summary>
        private void CollectInstalled(List<LicenseNode> nodes)
        {
            for (int i = (nodes.Count - 1); i >= 0; i--)
            {
                ProductNode node = new ProductNode(nodes[i]);
                if (serverMode)
                {
                    // In server mode only Freeware, Single, or the kind returned by
                    // LicenseType.GetEnterprise() are kept. The negated pair of inequalities
                    // reduces to Kind == Freeware || Kind == Single.
                    if (!(node.Kind != LicenseType.Freeware && node.Kind != LicenseType.Single)
                        || node.Kind == LicenseType.GetEnterprise())
                    {
                        node.StateFlags |= 0x40000000u;
                        installedNodes.Add(node);
                        installedLicenses.Add(nodes[i]);
                    }
                }
                else
                {
                    // Outside server mode every kind except Net, Multiple and None is kept, so
                    // Freeware and Single pass here too.
                    if (node.Kind != LicenseType.Net && node.Kind != LicenseType.Multiple
                        && node.Kind != LicenseType.None)
                    {
                        node.StateFlags |= 0x40000000u;
                        installedNodes.Add(node);
                        installedLicenses.Add(nodes[i]);
                    }
                }
            }
        }
        /// <summary>
        /// A null candidate list is treated as empty. Candidates are filtered by the non-server
        /// kind rule whatever serverMode is, and only undated ones (StartDate equal to
        /// DateTime.MinValue) are kept, in reverse order.
        /// </summary>
        private void CollectCandidates(List<ProductNode> candidates)
        {
            if (candidates != null)
            {
                for (int i = (candidates.Count - 1); i >= 0; i--)
                {
                    ProductNode node = candidates[i];
                    if (node.Kind != LicenseType.Net && node.Kind != LicenseType.Multiple
                        && node.Kind != LicenseType.None && node.StartDate == DateTime.MinValue)
                    {
                        if (!skipStatusText)
                        {
                            MarkInstalled(productLicenses, node);
                        }
                        // EvaluateTree reads installedLicenses, so CollectInstalled must already
                        // have run. At this point the list still includes dated entries, because
                        // DropDated runs afterwards.
                        EvaluateTree(installedLicenses, node);
                        candidateNodes.Add(node);
                    }
                }
            }
        }
        /// <summary>
        /// Removes every installed node whose start date is set, together with its entry in
        /// installedLicenses. Iterating backwards keeps the index valid after each removal;
        /// List.Remove drops only the first matching element.
        /// </summary>
        private void DropDated()
        {
            for (int i = (installedNodes.Count - 1); i >= 0; i--)
            {
                ProductNode node = installedNodes[i];
                if (node.GetStartDate() != DateTime.MinValue)
                {
                    installedLicenses.Remove(node.tutyFjRP0M);
                    installedNodes.Remove(node);
                }
            }
        }
        /// <summary>
        /// Order matters: candidates are evaluated before dated installed licenses are removed, and
        /// CollectFinal's chain check sees only the remaining undated ones. Because nothing is
        /// cleared, a second Resolve on the same instance appends to the lists from the first. The
        /// returned list is the instance's own field.
        /// </summary>
        internal List<ProductNode> Resolve(List<LicenseNode> nodes, List<ProductNode> candidates)
        {
            CollectInstalled(nodes);
            CollectCandidates(candidates);
            DropDated();
            CollectFinal();
            ApplyFlags();
            ResolveConflicts(finalNodes);
            return finalNodes;
        }
        /// <summary>
        /// Tier 0 candidates are always admitted. Any other tier needs TryAttachChain to succeed
        /// against the installed licenses and the full candidate list. finalNodes keeps
        /// candidateNodes' order.
        /// </summary>
        internal void CollectFinal()
        {
            for (int i = 0; i < candidateNodes.Count; i++)
            {
                ProductNode node = candidateNodes[i];
                if (node.Tier != 0)
                {
                    if (TryAttachChain(installedLicenses, candidateNodes, node))
                    {
                        finalNodes.Add(node);
                    }
                }
                else
                {
                    finalNodes.Add(node);
                }
            }
        }
        /// <summary>
        /// Sets state bits on each final node in a first pass chosen by kind, note and
        /// skipStatusText. A second pass then strips 0x1803 from installed-origin nodes. Since
        /// 0x1801 and 0x2 together make 0x1803, that second pass undoes either outcome for those
        /// nodes.
        /// </summary>
        internal void ApplyFlags()
        {
            for (int i = 0; i < finalNodes.Count; i++)
            {
                ProductNode node = finalNodes[i];
                // Enterprise nodes with a non-empty note get 0x1801 regardless of skipStatusText;
                // a null note would throw here.
                if (node.Kind == LicenseType.GetEnterprise() && node.GetNote().Length > 0)
                {
                    node.StateFlags |= 0x1801u;
                }
                else if (node.Kind == LicenseType.GetEnterprise())
                {
                    if (skipStatusText)
                    {
                        // With status skipped, an Enterprise node carrying 0x2000000 loses 0x1C01,
                        // which is 0x1801 plus 0x400; otherwise it gains 0x1801.
                        if ((node.StateFlags & 0x2000000u) != 0)
                        {
                            node.StateFlags &= ~0x1C01u;
                        }
                        else
                        {
                            node.StateFlags |= 0x1801u;
                        }
                    }
                    else
                    {
                        // 0x1000000 is first passed to MarkSelfAndChildren. Then 0x2000000 clears
                        // the low two bits, 0x80000000 sets 0x1801, and any other Enterprise node
                        // gets ApplyUpdateInfo followed by bit 0x2.
                        node.MarkSelfAndChildren(0x1000000u);
                        if ((node.StateFlags & 0x2000000u) != 0)
                        {
                            node.StateFlags &= ~0x3u;
                        }
                        else if ((node.StateFlags & 0x80000000u) != 0)
                        {
                            node.StateFlags |= 0x1801u;
                        }
                        else
                        {
                            ApplyUpdateInfo(productLicenses, node);
                            node.StateFlags |= 0x2u;
                        }

                    }
                }
                else
                {
                    if (skipStatusText)
                    {
                        // For other kinds with status skipped, the 0x40000000 installed-origin bit
                        // alone decides between clearing bits 0x3 and setting 0x1801.
                        if ((node.StateFlags & 0x40000000u) != 0)
                        {
                            node.StateFlags &= ~0x3u;
                        }
                        else
                        {
                            node.StateFlags |= 0x1801u;
                        }
                    }
                    else
                    {
                        node.MarkSelfAndChildren(0x1000000u);
                        // With 0x20000000 set, installed-origin nodes are left untouched. Others
                        // get 0x1801 when 0x80000000 is set and 0x2 otherwise. If 0x10000000 is
                        // also set, the same choice is passed on through SetStateFlags as 0x1802
                        // or 0x2.
                        if ((node.StateFlags & 0x20000000u) != 0)
                        {
                            if ((node.StateFlags & 0x40000000u) == 0)
                            {
                                if ((node.StateFlags & 0x80000000u) != 0)
                                {
                                    node.StateFlags |= 0x1801u;
                                    if ((node.StateFlags & 0x10000000u) != 0)
                                    {
                                        SetStateFlags(node, 0x1802u);
                                    }
                                }
                                else
                                {
                                    node.StateFlags |= 0x2u;
                                    if ((node.StateFlags & 0x10000000u) != 0)
                                    {
                                        SetStateFlags(node, 0x2u);
                                    }
                                }
                            }
                        }
                        else if ((node.StateFlags & 0x80000000u) != 0)
                        {
                            // Without 0x20000000 but with 0x80000000, only non-installed nodes
                            // change: they get 0x1801, plus SetStateFlags(0x1802) when 0x10000000
                            // is set.
                            if ((node.StateFlags & 0x40000000u) == 0)
                            {
                                node.StateFlags |= 0x1801u;
                                if ((node.StateFlags & 0x10000000u) != 0)
                                {
                                    SetStateFlags(node, 0x1802u);
                                }
                            }
                        }
                        else
                        {
                            // The remaining nodes take the update path. SetStateFlags is called
                            // with 0x402 only when both 0x10000000 and 0x400 are present.
                            ApplyUpdateInfo(productLicenses, node);
                            node.StateFlags |= 0x2u;
                            if ((node.StateFlags & 0x10000000u) != 0)
                            {
                                if ((node.StateFlags & 0x400u) != 0)
                                {
                                    SetStateFlags(node, 0x402u);
                                }
                            }
                        }
                    }
                }
            }
            // Runs after every branch, so its result wins. For example, a node at 0x40001801 ends
            // at 0x40000000, and so does one at 0x40000002.
            for (int i = 0; i < finalNodes.Count; i++)
            {
                ProductNode node = finalNodes[i];
                if ((node.StateFlags & 0x40000000u) != 0)
                {
                    node.StateFlags &= ~0x1803u;
                }
            }
        }
    }
}
