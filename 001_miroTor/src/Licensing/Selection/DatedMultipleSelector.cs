/*
 * Picks candidate nodes of the Multiple kind that carry a start date and flags them as selected.
 * SelectEntries collects installed and candidate nodes with the same kind-and-date filter. When
 * status is not skipped, it first lets the base class mark each candidate against the product
 * licenses. It then sets state bits on the candidates, which form the returned list.
 */
using System;
using System.Collections.Generic;

using LicenseEvaluation;
using Notifications;
using LicenseTree;
using Licensing;
using ProductNode = ProductTree.ProductNode;
using ProductLicense = Licensing6.ProductLicense;


namespace Licensing.Selection
{
    internal class DatedMultipleSelector : LicenseStatusEvaluator
    {
        private List<ProductNode> installedNodes;
        private List<ProductNode> selectedNodes;
        private List<ProductLicense> productLicenses;
        private bool serverMode;
        internal DatedMultipleSelector(INotificationSink sink, List<ProductLicense> licenses, bool skipStatus, bool server)
            : base(sink)
        {
            installedNodes = new List<ProductNode>();
            selectedNodes = new List<ProductNode>();
            productLicenses = null;
            serverMode = false;
            productLicenses = licenses;
            serverMode = server;
            skipStatusText = skipStatus;
        }
        /// <summary>
        /// Wraps each matching installed entry in a new ProductNode tagged 0x40000000; the filter
        /// matches the one used for candidates.
        /// </summary>
        private void CollectInstalled(List<LicenseNode> nodes)
        {
            for (int i = (nodes.Count - 1); i >= 0; i--)
            {
                ProductNode node = new ProductNode(nodes[i]);
                if (node.Kind == LicenseType.Multiple && node.StartDate != DateTime.MinValue)
                {
                    node.StateFlags |= 0x40000000u;
                    installedNodes.Add(node);
                }
            }
        }
        /// <summary>
        /// A null list yields no selection. MarkInstalled runs only when skipStatusText is false,
        /// and before the node is added.
        /// </summary>
        private void CollectCandidates(List<ProductNode> candidates)
        {
            if (candidates != null)
            {
                for (int i = (candidates.Count - 1); i >= 0; i--)
                {
                    ProductNode node = candidates[i];
                    if (node.Kind == LicenseType.Multiple && node.StartDate != DateTime.MinValue)
                    {
                        if (!skipStatusText)
                        {
                            MarkInstalled(productLicenses, node);
                        }
                        selectedNodes.Add(node);
                    }
                }
            }
        }
        internal List<ProductNode> SelectEntries(List<LicenseNode> nodes, List<ProductNode> candidates)
        {
            CollectInstalled(nodes);
            CollectCandidates(candidates);
            MarkSelected();
            return selectedNodes;
        }
        /// <summary>
        /// Every selected node gains 0x801, and those already carrying 0x40000000 also gain 0x1000.
        /// For example, 0x40000000 becomes 0x40001801 while 0 becomes 0x801. The bit is read from
        /// the candidate objects themselves.
        /// </summary>
        internal void MarkSelected()
        {
            for (int i = 0; i < selectedNodes.Count; i++)
            {
                ProductNode node = selectedNodes[i];
                node.StateFlags |= 0x801u;
                if ((node.StateFlags & 0x40000000u) != 0)
                {
                    node.StateFlags |= 0x1000u;
                }
            }
        }
    }
}
