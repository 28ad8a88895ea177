/*
 * Selects dated Single-kind candidates, tags them and sets their state bits. It then takes bit
 * 0x1000 away from all of them unless only one holds it. SelectSingles runs CollectCandidates then
 * ResolveSingles, and returns the same list instance those methods fill.
 */
using System;
using System.Collections.Generic;

using LicenseEvaluation;
using Notifications;
using LicenseTree;
using Licensing;
using ProductNode = ProductTree.ProductNode;
using ProductLicense = Licensing6.ProductLicense;


namespace Licensing.SingleChoice
{
    internal class DatedSingleSelector : LicenseStatusEvaluator
    {
        private List<ProductNode> installedNodes;
        private List<LicenseNode> installedLicenses;
        private List<ProductNode> selectedNodes;
        private List<ProductLicense> productLicenses;
        private bool serverMode;
        internal DatedSingleSelector(INotificationSink sink, List<ProductLicense> licenses, bool skipStatus, bool server)
            : base(sink)
        {
            installedNodes = new List<ProductNode>();
            installedLicenses = new List<LicenseNode>();
            selectedNodes = new List<ProductNode>();
            productLicenses = null;
            serverMode = false;
            productLicenses = licenses;
            serverMode = server;
            skipStatusText = skipStatus;
        }
        /// <summary>
        /// Keeps only candidates whose kind is Single and whose StartDate differs from
        /// DateTime.MinValue, tagging each with 0x80000000. A null list gives an empty selection,
        /// and order is reversed.
        /// </summary>
        private void CollectCandidates(List<ProductNode> candidates)
        {
            if (candidates != null)
            {
                for (int i = (candidates.Count - 1); i >= 0; i--)
                {
                    ProductNode node = candidates[i];
                    if (node.Kind != LicenseType.Single || node.StartDate == DateTime.MinValue)
                    {
                    }
                    else
                    {
                        node.StateFlags |= 0x80000000u;
                        selectedNodes.Add(node);
                    }
                }
            }
        }
        internal List<ProductNode> SelectSingles(List<LicenseNode> nodes, List<ProductNode> candidates)
        {
            CollectCandidates(candidates);
            ResolveSingles();
            return selectedNodes;
        }
        /// <summary>
        /// With skipStatusText, bits 0x3 are cleared before 0x1801 is set, so bit 0x2 ends off.
        /// Otherwise MarkSelfAndChildren(0x1000000) runs first and 0x2 is left as it was.
        /// </summary>
        internal void ResolveSingles()
        {
            int count = 0;
            for (int i = 0; i < selectedNodes.Count; i++)
            {
                ProductNode node = selectedNodes[i];
                if (skipStatusText)
                {
                    node.StateFlags &= ~0x3u;
                    node.StateFlags |= 0x1801u;
                }
                else
                {
                    node.MarkSelfAndChildren(0x1000000u);
                    node.StateFlags |= 0x1801u;
                }
            }
            // Counting stops at two, since only whether more than one node holds 0x1000 matters.
            for (int i = 0; i < selectedNodes.Count && count < 2; i++)
            {
                if ((selectedNodes[i].StateFlags & 0x1000u) != 0)
                {
                    count += 1;
                }
            }
            // Example: one selected node keeps 0x1801. With three, the count reaches 2 and all
            // three drop 0x1000, leaving their 0x800 and 0x1 bits.
            if (count > 1)
            {
                for (int i = 0; i < selectedNodes.Count; i++)
                {
                    selectedNodes[i].StateFlags &= ~0x1000u;
                }
            }
        }
    }
}
