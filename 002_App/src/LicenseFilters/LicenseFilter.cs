/*
 * Filters license nodes for one request. Entries are wrapped as candidate nodes and kept with
 * their source records, and incoming nodes with no start date become pending. Candidates that have
 * a start date are then dropped, and each pending node that survives becomes a result that gets
 * its flag bits set and goes through conflict resolution. The candidates and records lists stay
 * paired, and later steps read records, so Filter must call the steps in its fixed order.
 * localOnly decides which entry kinds count as candidates, and keepOptional switches both the
 * installed-license flagging and the flag rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicenseFilters
{
    internal class LicenseFilter : Dependencies.DependencyResolver
    {
        /// <summary>
        /// Nodes built from accepted entries, each with bit 0x40000000 set; RemoveDated prunes this
        /// list.
        /// </summary>
        private List<LicenseTracking.LicenseNode> candidates;

        private List<LicenseTracking.LicenseNode> pending;

        /// <summary>
        /// Source records of the candidates, added and removed together with them and handed to the
        /// inherited rules.
        /// </summary>
        private List<App.Records.MessageNode> records;

        private List<LicenseTracking.LicenseNode> results;

        private bool localOnly;

        private List<Licensing5.LicenseInfo> licenses;

        /// <summary>
        /// installed is stored as licenses for FlagInstalled and ApplyOverrides, and optional goes
        /// to the inherited keepOptional field.
        /// </summary>
        internal LicenseFilter(Logging.ILogger logger, List<Licensing5.LicenseInfo> installed, bool optional, bool local)
            : base(logger)
        {
            candidates = new List<LicenseTracking.LicenseNode>();
            pending = new List<LicenseTracking.LicenseNode>();
            records = new List<App.Records.MessageNode>();
            results = new List<LicenseTracking.LicenseNode>();
            localOnly = false;
            licenses = null;
            localOnly = local;
            keepOptional = optional;
            licenses = installed;
        }

        private void CollectCandidates(List<App.Records.MessageNode> entries)
        {
            // Walks entries from last to first, so candidates and records hold accepted entries in
            // reverse order.
            for (int index = entries.Count - 1; index >= 0; index--)
            {
                LicenseTracking.LicenseNode node = new LicenseTracking.LicenseNode(entries[index]);
                if (localOnly)
                {
                    // The negated test reads as: kind is Freeware or Single, or equals the default
                    // kind; local mode skips every other kind.
                    if (!(node.month != Kinds.EntryKind.Freeware && node.month != Kinds.EntryKind.Single) || node.month == Kinds.EntryKind.GetDefaultKind())
                    {
                        // 1073741824u equals 0x40000000, the bit ApplyFlags tests and uses in its
                        // final clearing pass.
                        node.Flags |= 1073741824u;
                        candidates.Add(node);
                        records.Add(entries[index]);
                    }
                    continue;
                }

                // Outside local mode, any kind except Net, Multiple or the network kind is
                // accepted.
                if (node.month != Kinds.EntryKind.Net && node.month != Kinds.EntryKind.Multiple && node.month != Kinds.EntryKind.GetNetworkKind())
                {
                    node.Flags |= 1073741824u;
                    candidates.Add(node);
                    records.Add(entries[index]);
                }
            }
        }

        private void CollectPending(List<LicenseTracking.LicenseNode> nodes)
        {
            // A null list adds nothing.
            if (nodes == null)
            {
                return;
            }

            for (int index = nodes.Count - 1; index >= 0; index--)
            {
                LicenseTracking.LicenseNode node = nodes[index];
                // Only non-network nodes whose start date is DateTime.MinValue become pending, and
                // the inherited rules run against records first, so CollectCandidates must already
                // have filled records.
                if (node.month != Kinds.EntryKind.Net && node.month != Kinds.EntryKind.Multiple && node.month != Kinds.EntryKind.GetNetworkKind() && node.startDate == DateTime.MinValue)
                {
                    if (!keepOptional)
                    {
                        FlagInstalled(licenses, node);
                    }

                    ApplyRuleToAll(records, node);
                    pending.Add(node);
                }
            }
        }

        private void RemoveDated()
        {
            // Iterates backward so that each Remove cannot shift items not yet visited; the
            // matching record is found through the node's Context.
            for (int index = candidates.Count - 1; index >= 0; index--)
            {
                LicenseTracking.LicenseNode node = candidates[index];
                if (node.GetStartDate() != DateTime.MinValue)
                {
                    records.Remove((App.Records.MessageNode)node.Context);
                    candidates.Remove(node);
                }
            }
        }

        /// <summary>
        /// The lists are never cleared, so a repeated call adds to the contents left by earlier
        /// calls.
        /// </summary>
        internal List<LicenseTracking.LicenseNode> Filter(List<App.Records.MessageNode> entries, List<LicenseTracking.LicenseNode> nodes)
        {
            CollectCandidates(entries);
            CollectPending(nodes);
            RemoveDated();
            BuildResults();
            ApplyFlags();
            ResolveConflicts(results);
            return results;
        }

        internal void BuildResults()
        {
            // pending.Count is read on every pass.
            for (int i = 0; i < pending.Count; i++)
            {
                LicenseTracking.LicenseNode node = pending[i];
                // A node with zero seats is kept outright; any other node is kept only when
                // TryExpandCandidate returns true.
                if (node.seats != 0)
                {
                    if (TryExpandCandidate(records, pending, node))
                    {
                        results.Add(node);
                    }

                    continue;
                }

                results.Add(node);
            }
        }

        /// <summary>
        /// 6145u is 0x1801, which sets bits 0, 11 and 12.
        /// </summary>
        internal void ApplyFlags()
        {
            for (int i = 0; i < results.Count; i++)
            {
                LicenseTracking.LicenseNode node = results[i];
                if (node.month == Kinds.EntryKind.GetDefaultKind())
                {
                    if (node.GetComment().Length > 0)
                    {
                        node.Flags |= 6145u;
                    }
                    else if (keepOptional)
                    {
                        if ((node.Flags & 0x2000000) != 0)
                        {
                            // 4294960126u is ~0x1C01u, which clears bits 0, 10, 11 and 12.
                            node.Flags &= 4294960126u;
                        }
                        else
                        {
                            node.Flags |= 6145u;
                        }
                    }
                    else
                    {
                        node.MarkFlags(16777216u);
                        if ((node.Flags & 0x2000000) != 0)
                        {
                            // 4294967292u is ~3u, which clears only the two low bits.
                            node.Flags &= 4294967292u;
                        }
                        else if ((node.Flags & 0x80000000u) != 0)
                        {
                            node.Flags |= 6145u;
                        }
                        else
                        {
                            ApplyOverrides(licenses, node);
                            node.Flags |= 2u;
                        }
                    }

                    continue;
                }

                // With keepOptional, a non-default node carrying the candidate bit loses bits 0
                // and 1, and every other such node gains 0x1801.
                if (keepOptional)
                {
                    if ((node.Flags & 0x40000000) != 0)
                    {
                        node.Flags &= 4294967292u;
                    }
                    else
                    {
                        node.Flags |= 6145u;
                    }

                    continue;
                }

                node.MarkFlags(16777216u);
                // If 0x40000000 is also set, the node is left unchanged here. Otherwise 0x80000000
                // chooses between 0x1801 and bit 1, and 0x10000000 passes the matching value to
                // SetFlagsRecursive.
                if ((node.Flags & 0x20000000) != 0)
                {
                    if ((node.Flags & 0x40000000) != 0)
                    {
                        continue;
                    }

                    if ((node.Flags & 0x80000000u) != 0)
                    {
                        node.Flags |= 6145u;
                        if ((node.Flags & 0x10000000) != 0)
                        {
                            SetFlagsRecursive(node, 6146u);
                        }
                    }
                    else
                    {
                        node.Flags |= 2u;
                        if ((node.Flags & 0x10000000) != 0)
                        {
                            SetFlagsRecursive(node, 2u);
                        }
                    }
                }
                else if ((node.Flags & 0x80000000u) != 0)
                {
                    if ((node.Flags & 0x40000000) == 0)
                    {
                        node.Flags |= 6145u;
                        if ((node.Flags & 0x10000000) != 0)
                        {
                            SetFlagsRecursive(node, 6146u);
                        }
                    }
                }
                else
                {
                    ApplyOverrides(licenses, node);
                    node.Flags |= 2u;
                    // Recursion here needs both 0x10000000 and 0x400, and bit 0x400 is tested only
                    // after ApplyOverrides has run.
                    if ((node.Flags & 0x10000000) != 0 && (node.Flags & 0x400) != 0)
                    {
                        SetFlagsRecursive(node, 1026u);
                    }
                }
            }

            // Final pass: 4294961148u is ~0x1803u, so every result with bit 0x40000000 loses bits
            // 0, 1, 11 and 12, including bits set in the loop above.
            for (int i = 0; i < results.Count; i++)
            {
                LicenseTracking.LicenseNode node = results[i];
                if ((node.Flags & 0x40000000) != 0)
                {
                    node.Flags &= 4294961148u;
                }
            }
        }
    }
}
