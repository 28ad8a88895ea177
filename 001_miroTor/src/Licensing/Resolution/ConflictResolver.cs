/*
 * Collects Net-kind license nodes from the installed list and the candidate list. When resolution
 * is enabled, it returns the Net candidates that survive dependency resolution against entries
 * merged from the installed ones. BuildResult runs the two collectors, resolves the installed
 * nodes and merges them into CandidateItem entries. Each entry becomes a temporary ProductNode,
 * resolved together with the candidates and then removed. Unresolved nodes are dropped last, and
 * state bits are set.
 */
using System.Collections.Generic;

using LicenseEvaluation;
using Notifications;
using LicenseTree;
using Licensing;
using ProductNode = ProductTree.ProductNode;
using CandidateItem = Matching.CandidateItem;


namespace Licensing.Resolution
{
    class ConflictResolver : LicenseStatusEvaluator
    {
        private List<ProductNode> installedNodes;
        private List<ProductNode> candidateNodes;
        private List<ProductNode> resultNodes;
        private bool resolveEnabled;
        private bool ignoreCandidates;
        /// <summary>
        /// ignoreCandidateNodes stops CollectCandidates from keeping any candidate. skipStatus is
        /// stored in the base-class skipStatusText.
        /// </summary>
        internal ConflictResolver(INotificationSink sink, bool resolve, bool skipStatus, bool ignoreCandidateNodes)
            : base(sink)
        {
            installedNodes = new List<ProductNode>();
            candidateNodes = new List<ProductNode>();
            resultNodes = new List<ProductNode>();
            resolveEnabled = false;
            ignoreCandidates = false;
            resolveEnabled = resolve;
            ignoreCandidates = ignoreCandidateNodes;
            skipStatusText = skipStatus;
        }
        /// <summary>
        /// Each installed entry is wrapped in a new ProductNode. Only Net kinds are kept, tagged
        /// 0x40000000, in reverse input order.
        /// </summary>
        private void CollectInstalled(List<LicenseNode> nodes)
        {
            for (int i = (nodes.Count - 1); i >= 0; i--)
            {
                ProductNode node = new ProductNode(nodes[i]);
                if (node.Kind == LicenseType.Net)
                {
                    node.StateFlags |= 0x40000000u;
                    installedNodes.Add(node);
                }
            }
        }
        private void CollectCandidates(List<ProductNode> candidates)
        {
            if (candidates != null)
            {
                for (int i = (candidates.Count - 1); i >= 0; i--)
                {
                    ProductNode node = candidates[i];
                    if (node.Kind == LicenseType.Net)
                    {
                        if (!ignoreCandidates)
                        {
                            candidateNodes.Add(node);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// With resolveEnabled false the collectors still run, but the returned list is the empty
        /// resultNodes field.
        /// </summary>
        internal List<ProductNode> BuildResult(List<LicenseNode> nodes, List<ProductNode> candidates)
        {
            CollectInstalled(nodes);
            CollectCandidates(candidates);
            if (resolveEnabled)
            {
                List<CandidateItem> merged = new List<CandidateItem>();
                List<ProductNode> added = new List<ProductNode>();
                ResolveDependencies(installedNodes);
                MergeEntries(installedNodes, merged);
                for (int i = 0; i < merged.Count; i++)
                {
                    ProductNode node = new ProductNode();
                    node.pppyNorjMS = merged[i].Weight;
                    node.UserCount = merged[i].UserCount;
                    node.Kind = merged[i].Kind;
                    node.Year = merged[i].Year;
                    node.Month = merged[i].Month;
                    node.Day = merged[i].Day;
                    // 0x100000 marks these synthesized nodes. They exist only so the second
                    // ResolveDependencies call can see the merged installed entries, and they are
                    // removed by reference right after it.
                    node.StateFlags |= 0x100000u;
                    added.Add(node);
                }
                resultNodes.AddRange(candidateNodes);
                resultNodes.AddRange(added);
                ResolveDependencies(resultNodes);
                for (int i = 0; i < added.Count; i++)
                {
                    resultNodes.Remove(added[i]);
                }
                // Once the temporary nodes are gone, RemoveUnresolved trims the candidates. The
                // final loop clears bits 0x3 when status is skipped or the node is
                // installed-origin, and otherwise sets 0x801.
                RemoveUnresolved(resultNodes);
                for (int i = 0; i < resultNodes.Count; i++)
                {
                    ProductNode node = resultNodes[i];
                    if (skipStatusText)
                    {
                        node.StateFlags &= ~0x3u;
                    }
                    else
                    {
                        if ((node.StateFlags & 0x40000000u) != 0)
                        {
                            node.StateFlags &= ~0x3u;
                        }
                        else
                        {
                            node.StateFlags |= 0x801u;
                        }
                    }
                }
            }
            return resultNodes;
        }
    }
}
