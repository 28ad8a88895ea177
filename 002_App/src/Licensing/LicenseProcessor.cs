/*
 * Builds, links and reconciles license feature entries from error records, installed products,
 * pending requests and license XML. BuildEntries clears the shared Entries list, runs five rule
 * objects over the same error and request lists, then adjusts the activation bits in each entry's
 * yICd4eP25B flag word. The flag helpers pass changes along the forward links in NJndE4ld2u and
 * the back links in YDsdhZI4xI. TryLinkEntry, FindLinkChain and DistributeCounts build those
 * links. MergeDateRanges groups entries into LicenseBundle objects by matching dates and versions,
 * and LoadFromXml and ReadXmlNode fill entries from XML attributes. Versions are compared
 * throughout as 100 * major + minor.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DateTimeParsing;

namespace Licensing
{
    /// <summary>
    /// Keeps one working list of entries plus the IsFinal mode, and exposes instance and static
    /// helpers that change entry flags and links in place.
    /// </summary>
    class LicenseProcessor
    {
        /// <summary>
        /// Held as object and cast to ILogger each time it is handed to a rule in BuildEntries.
        /// </summary>
        private object logger = null;
        /// <summary>
        /// Assigned only in the constructor within this file, so every rebuild clears and refills
        /// this same list object.
        /// </summary>
        internal List<FeatureEntry> Entries;
        /// <summary>
        /// Set by BuildEntries; ClearLinkedFlags reads it to decide how many bits to strip from
        /// linked entries.
        /// </summary>
        internal bool IsFinal = false;
        /// <summary>
        /// A DateTextConverter instance; the static XML readers below take a parser argument of
        /// this same type rather than reading this field.
        /// </summary>
        internal object DateParser = new DateTextConverter();

        /// <summary>
        /// Creates an empty Entries list, so GetEntries returns an empty list until a build method
        /// runs.
        /// </summary>
        public LicenseProcessor(ILogger logger)
        {
            this.logger = logger;
            Entries = new List<FeatureEntry>();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a later BuildEntries or
        /// BuildCandidateEntries call changes what a caller already holds.
        /// </summary>
        internal List<FeatureEntry> GetEntries()
        {
            return Entries;
        }

        /// <summary>
        /// Rebuilds Entries from scratch. It first prunes requests and tags products, then gathers
        /// rule output and normalizes the 1 and 4096 bits. The requests list is changed in place
        /// before any rule sees it.
        /// </summary>
        internal void BuildEntries(bool matchOption, bool isFinal, bool versionOption, List<InstalledProductEntry> products, List<ErrorInfo> errors, List<FeatureEntry> requests, bool dateOption)
        {
            // Clearing first keeps a repeated call from stacking entries from earlier runs.
            Entries.Clear();
            // Stored before any rule runs, so later calls to ClearLinkedFlags use this run's mode.
            IsFinal = isFinal;
            // All five rules share the same logger, products list and final flag; they differ only
            // in which option flags they get.
            NameMatchRule nameRule = new NameMatchRule((ILogger)logger, products, isFinal, matchOption);
            VersionRule versionRule = new VersionRule((ILogger)logger, versionOption, isFinal, dateOption);
            DateRangeRule dateRule = new DateRangeRule((ILogger)logger, products, isFinal, dateOption);
            ProductRule productRule = new ProductRule((ILogger)logger, products, isFinal, matchOption);
            LinkRule linkRule = new LinkRule((ILogger)logger, products, isFinal, matchOption);

            // Must run before the rules are called, because each rule reads the pruned requests
            // list.
            RemoveMatchedRequests(errors, requests);
            // Writes each product's g0pgBvSNvH, which ApplyDateCorrections later compares against
            // a resource string.
            for (int i = 0; i < products.Count; i++)
            {
                TagErrorKind(errors, products[i]);
            }
            // Rule output is appended in a fixed order: version, date, product, link, then name,
            // even though the name rule is built first. The pair loop below scans in this order.
            Entries.AddRange(versionRule.rVWSiiqbGi(errors, requests));
            Entries.AddRange(dateRule.TTcSy4yHGD(errors, requests));
            Entries.AddRange(productRule.k1OSmZPXNH(errors, requests));
            Entries.AddRange(linkRule.XFlSKusWsN(errors, requests));
            Entries.AddRange(nameRule.BgBSqeT1N7(errors, requests));
            // Scans for any entry that already has the 4096 bit; once one is found the loop stops
            // early.
            bool anyActive = false;
            for (int i = 0; i < Entries.Count && !anyActive; i++)
            {
                anyActive = (Entries[i].yICd4eP25B & 4096u) != 0;
            }
            // Only when no entry has 4096 or 1 set does every entry with 1024 or 2048 (3072 = 1024
            // | 2048) gain the 1 bit. For example, if three entries carry 2048 and none has 1 or
            // 4096, all three get 1.
            if (!anyActive)
            {
                bool anyFlagged = false;
                for (int i = 0; i < Entries.Count && !anyFlagged; i++)
                {
                    anyFlagged = (Entries[i].yICd4eP25B & 1u) != 0;
                }
                if (!anyFlagged)
                {
                    for (int i = 0; i < Entries.Count; i++)
                    {
                        if ((Entries[i].yICd4eP25B & 3072u) != 0)
                        {
                            Entries[i].yICd4eP25B |= 1u;
                        }
                    }
                }
            }
            // Looks at each unordered pair once. When two entries share tEMg4LyaIx and both have
            // 4096, each one whose PSmg6QLyZs() is not DateTime.MinValue loses 4096. Entries with
            // MinValue keep it.
            for (int i = 0; i < Entries.Count; i++)
            {
                for (int j = i + 1; j < Entries.Count; j++)
                {
                    FeatureEntry first = Entries[i];
                    FeatureEntry second = Entries[j];
                    if (first.tEMg4LyaIx != second.tEMg4LyaIx)
                    {
                        continue;
                    }
                    if ((first.yICd4eP25B & 4096u) == 0)
                    {
                        continue;
                    }
                    if ((second.yICd4eP25B & 4096u) == 0)
                    {
                        continue;
                    }
                    // Both sides are tested on their own, so both may lose the bit. Once an entry
                    // loses it, later pairs with that entry are skipped by the 4096 checks above.
                    if (first.PSmg6QLyZs() != DateTime.MinValue)
                        first.yICd4eP25B &= ~4096u;
                    if (second.PSmg6QLyZs() != DateTime.MinValue)
                        second.yICd4eP25B &= ~4096u;
                }
            }
        }

        /// <summary>
        /// Removes a request when the first error with an equal wGCgDj02yo() value exists, unless
        /// both that error's kind and the request's D44gJPo264() equal DateRuleKind.SyuT9AaK51().
        /// Requests with no equal error stay.
        /// </summary>
        private void RemoveMatchedRequests(List<ErrorInfo> errors, List<FeatureEntry> requests)
        {
            // Walks backwards so RemoveAt does not move the requests that have not been visited
            // yet.
            for (int index = requests.Count - 1; index >= 0; index--)
            {
                FeatureEntry request = requests[index];
                for (int i = 0; i < errors.Count; i++)
                {
                    if (errors[i].wGCgDj02yo().Equals(request.wGCgDj02yo()))
                    {
                        // Only the first error with an equal value decides; the break below stops
                        // the search whether or not the request was removed.
                        if (errors[i].sY5gt3xTN5 != DateRuleKind.SyuT9AaK51() || request.D44gJPo264() != DateRuleKind.SyuT9AaK51())
                        {
                            requests.RemoveAt(index);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first error that matches the product and writes that error's kind, as a
        /// string, into product.g0pgBvSNvH. If nothing matches, the field is left as it was.
        /// </summary>
        private void TagErrorKind(List<ErrorInfo> errors, InstalledProductEntry product)
        {
            bool matched = false;
            for (int i = 0; i < errors.Count && !matched; i++)
            {
                ErrorInfo error = errors[i];
                // Runs once; each break leaves the block early, and the outer for loop then moves
                // to the next error unless a match was found.
                while (true)
                {
                    // Errors with a nonzero mCH5s7HNtj or of kind DateRuleKind.Net never tag a
                    // product.
                    if (error.mCH5s7HNtj != 0) break;
                    if (error.sY5gt3xTN5 == DateRuleKind.Net) break;
                    // Tests the error itself against the product's id, major and minor, then falls
                    // back to the error's vsR52MlfCD children. Any child match counts for the
                    // parent error.
                    matched = error.nYjxplI8kb(product.tEMg4LyaIx, product.EIJgQoV9Sp, product.p5sgbtStjB);

                    if (!matched)
                    {
                        for (int j = 0; j < error.vsR52MlfCD.Count && !matched; j++)
                        {
                            ErrorInfo child = error.vsR52MlfCD[j];
                            matched = child.nYjxplI8kb(product.tEMg4LyaIx, product.EIJgQoV9Sp, product.p5sgbtStjB);
                        }
                    }

                    if (!matched) break;
                    // The kind written is the parent error's, even when the match came from one of
                    // its children.
                    product.g0pgBvSNvH = error.sY5gt3xTN5.ToString();
                    break;
                }
            }
        }

        /// <summary>
        /// Sets 33554432 on entry when a matching error has kind SyuT9AaK51(), or 1073741824 for
        /// any other matching error. Both bits are cleared for each non-matching error examined.
        /// The loop stops at the first match, so a match leaves its bit set, and no match leaves
        /// both cleared. An empty errors list leaves the flags unchanged.
        /// </summary>
        private void ApplyErrorFlags(List<ErrorInfo> errors, FeatureEntry entry, bool includeChildren)
        {
            bool matched = false;
            for (int i = 0; i < errors.Count && !matched; i++)
            {
                ErrorInfo error = errors[i];
                while (true)
                {
                    // Errors with a nonzero mCH5s7HNtj are skipped as non-matches, which also
                    // clears the two bits for this pass.
                    if (error.mCH5s7HNtj != 0) break;

                    // Entries of kind SyuT9AaK51() or Freeware match on KvWKXxlk0m alone, of the
                    // error or, when includeChildren is set, of one of its children. No kind
                    // equality or i6yKBn4SsZ check applies to them.
                    if ((entry.sY5gt3xTN5 == DateRuleKind.SyuT9AaK51() || entry.sY5gt3xTN5 == DateRuleKind.Freeware))
                    {
                        matched = error.KvWKXxlk0m(entry.tEMg4LyaIx, entry.EIJgQoV9Sp, entry.p5sgbtStjB);
                        if (!matched && includeChildren)
                        {
                            for (int j = 0; j < error.vsR52MlfCD.Count && !matched; j++)
                            {
                                ErrorInfo child = error.vsR52MlfCD[j];
                                matched = child.KvWKXxlk0m(entry.tEMg4LyaIx, entry.EIJgQoV9Sp, entry.p5sgbtStjB);
                            }
                        }
                    }
                    else
                    {
                        // For all other entries, errors of those two kinds are never candidates.
                        if (error.sY5gt3xTN5 == DateRuleKind.SyuT9AaK51() || error.sY5gt3xTN5 == DateRuleKind.Freeware)
                        {
                            break;
                        }
                        // A direct KvWKXxlk0m match must also pass the parent error's
                        // i6yKBn4SsZ(entry). A child match is likewise confirmed with the parent's
                        // i6yKBn4SsZ, not the child's.
                        matched = error.KvWKXxlk0m(entry.tEMg4LyaIx, entry.EIJgQoV9Sp, entry.p5sgbtStjB);
                        if (matched)
                        {
                            matched = error.i6yKBn4SsZ(entry);
                        }
                        else if (includeChildren)
                        {
                            for (int j = 0; j < error.vsR52MlfCD.Count && !matched; j++)
                            {
                                ErrorInfo child = error.vsR52MlfCD[j];
                                matched = child.KvWKXxlk0m(entry.tEMg4LyaIx, entry.EIJgQoV9Sp, entry.p5sgbtStjB);
                                if (matched)
                                {
                                    matched = error.i6yKBn4SsZ(entry);
                                }
                            }
                        }
                        if (!matched) break;
                        // After the id match, the entry's kind must also equal the error's kind.
                        matched = entry.sY5gt3xTN5 == error.sY5gt3xTN5;
                    }

                    if (!matched) break;
                    // For Net errors, an entry with a non-empty wGCgDj02yo() must also carry an
                    // equal value; an empty value skips this check.
                    if (error.sY5gt3xTN5 == DateRuleKind.Net)
                    {
                        if (entry.wGCgDj02yo().Length > 0)
                        {
                            matched = error.wGCgDj02yo().Equals(entry.wGCgDj02yo());
                        }
                    }
                    break;
                }
                // Flags are written inside the error loop, so every error checked before the first
                // match clears both bits once.
                if (matched)
                {
                    if (error.sY5gt3xTN5 == DateRuleKind.SyuT9AaK51())
                    {
                        entry.yICd4eP25B |= 33554432u;
                    }
                    else
                    {
                        entry.yICd4eP25B |= 1073741824u;
                    }
                }
                else
                {
                    entry.yICd4eP25B &= ~(33554432u | 1073741824u);
                }
            }
        }

        /// <summary>
        /// Marks the entry and each of its direct kvHd3i2Sc1 children, always including error
        /// children. It does not go deeper than one level of children.
        /// </summary>
        protected void MarkEntryAndChildren(List<ErrorInfo> errors, FeatureEntry entry)
        {
            ApplyErrorFlags(errors, entry, true);
            for (int i = 0; i < entry.kvHd3i2Sc1.Count; i++)
            {
                FeatureEntry child = entry.kvHd3i2Sc1[i];
                ApplyErrorFlags(errors, child, true);
            }
        }

        /// <summary>
        /// Sets 2147483648 on the entry, and on each direct child, when some product has the same
        /// tEMg4LyaIx, EIJgQoV9Sp and p5sgbtStjB. The bit is only ever set here, never cleared.
        /// </summary>
        protected void MarkExactMatches(List<InstalledProductEntry> products, FeatureEntry entry)
        {
            for (int i = 0; i < products.Count; i++)
            {
                InstalledProductEntry product = products[i];
                if (entry.tEMg4LyaIx == product.tEMg4LyaIx && entry.EIJgQoV9Sp == product.EIJgQoV9Sp && entry.p5sgbtStjB == product.p5sgbtStjB)
                {
                    entry.yICd4eP25B |= 2147483648u;
                    break;
                }
            }

            for (int i = 0; i < entry.kvHd3i2Sc1.Count; i++)
            {
                FeatureEntry child = entry.kvHd3i2Sc1[i];
                for (int j = 0; j < products.Count; j++)
                {
                    InstalledProductEntry product = products[j];
                    if (child.tEMg4LyaIx == product.tEMg4LyaIx && child.EIJgQoV9Sp == product.EIJgQoV9Sp && child.p5sgbtStjB == product.p5sgbtStjB)
                    {
                        child.yICd4eP25B |= 2147483648u;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Looks for a chain from the entry to a root and, if one is found, records forward links
        /// in NJndE4ld2u and back links in YDsdhZI4xI. If FindLinkChain succeeds because the key
        /// itself matched an error, the chain is empty and only true is returned.
        /// </summary>
        protected bool TryLinkEntry(List<ErrorInfo> errors, List<FeatureEntry> entries, FeatureEntry entry)
        {
            bool found = false;
            FeatureEntry parentKey = new FeatureEntry();
            // The search key is built from the entry's FHUgktog4e, o9ngv0UfpA, WYigeN9B8H and
            // kind, not from its own id and version.
            parentKey.fqjdGghilO(entry.FHUgktog4e, entry.o9ngv0UfpA, entry.WYigeN9B8H, entry.sY5gt3xTN5);
            List<FeatureEntry> chain = new List<FeatureEntry>();
            // On success, chain holds entries from nearest to farthest, ending at one whose
            // FHUgktog4e is 0.
            found = FindLinkChain(entries, parentKey, chain, errors);
            if (found)
            {
                FeatureEntry previous = null;
                for (int i = 0; i < chain.Count; i++)
                {
                    // Every chain member gets 536870912, and each entry that links forward gets
                    // 268435456. For entry → [B, C], entry and B get 268435456; B and C get
                    // 536870912.
                    chain[i].yICd4eP25B |= 536870912u;
                    if (i == 0)
                    {
                        entry.yICd4eP25B |= 268435456u;
                        entry.NJndE4ld2u.Add(chain[i]);
                        previous = entry;
                    }
                    else
                    {
                        // Forward links between chain members are added only if not already
                        // present, so repeated calls do not duplicate them.
                        chain[i - 1].yICd4eP25B |= 268435456u;
                        bool linked = false;
                        for (int j = 0; j < chain[i - 1].NJndE4ld2u.Count && !linked; j++)
                        {
                            linked = chain[i - 1].NJndE4ld2u[j] == chain[i];
                        }
                        if (!linked)
                        {
                            chain[i - 1].NJndE4ld2u.Add(chain[i]);
                        }
                        previous = chain[i - 1];
                    }

                    // Each chain member gets a back link to its predecessor (the entry itself for
                    // the first member) unless that link already exists.
                    bool known = false;
                    for (int j = 0; j < chain[i].YDsdhZI4xI.Count && !known; j++)
                    {
                        known = chain[i].YDsdhZI4xI[j] == previous;
                    }
                    if (!known)
                    {
                        chain[i].YDsdhZI4xI.Add(previous);
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Searches depth first for a path of entries from key to a root entry, appending the path
        /// to chain. It returns true as soon as one path is found or the key itself matches an
        /// error.
        /// </summary>
        private bool FindLinkChain(List<FeatureEntry> entries, FeatureEntry key, List<FeatureEntry> chain, List<ErrorInfo> errors)
        {
            bool found = false;

            // Checks only the key, without error children; a key that gains 1073741824 ends the
            // search with nothing added to chain.
            ApplyErrorFlags(errors, key, false);
            if ((key.yICd4eP25B & 1073741824u) != 0)
            {
                found = true;
            }
            else
            {
                // Candidates are tried in list order, and a failed recursion moves on to the next
                // candidate.
                for (int i = 0; i < entries.Count && !found; i++)
                {
                    FeatureEntry candidate = entries[i];
                    while (true)
                    {
                        // Skips the key object itself, candidates whose EwNdQvAHak equals the
                        // resource text, and those that differ from the key in kind, id, major or
                        // minor.
                        if (candidate == key) break;
                        if (((string)candidate.EwNdQvAHak).Equals(Helpers2.ResourceStrings.O4XpMVEqj3(26452))) break;
                        if (key.sY5gt3xTN5 != candidate.sY5gt3xTN5) break;
                        if (!(key.tEMg4LyaIx == candidate.tEMg4LyaIx && key.EIJgQoV9Sp == candidate.EIJgQoV9Sp)) break;
                        if (key.p5sgbtStjB != candidate.p5sgbtStjB)
                        {
                            break;
                        }

                        // A candidate with FHUgktog4e of 0 is the root and ends the chain.
                        if (candidate.FHUgktog4e == 0)
                        {
                            chain.Add(candidate);
                            found = true;
                            break;
                        }
                        // Otherwise the candidate starts a sub-chain, and the search recurses
                        // using the candidate's own begin values as the next key.
                        List<FeatureEntry> subChain = new List<FeatureEntry>();
                        subChain.Add(candidate);

                        FeatureEntry parentKey = new FeatureEntry();
                        parentKey.fqjdGghilO(candidate.FHUgktog4e, candidate.o9ngv0UfpA, candidate.WYigeN9B8H, candidate.sY5gt3xTN5);

                        found = FindLinkChain(entries, parentKey, subChain, errors);

                        // A sub-chain is kept only when the recursion succeeds. Example: key
                        // matches B, B's parent key matches root C, so chain becomes [B, C].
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
        /// Walks forward links recursively and strips bits from every reachable entry. The entry
        /// passed in keeps its own flags.
        /// </summary>
        private void ClearLinkedFlags(FeatureEntry entry)
        {
            if (entry.NJndE4ld2u != null)
            {
                bool hasLinks = CountOf(entry.NJndE4ld2u) > 0;
                for (int i = 0; hasLinks && i < CountOf(entry.NJndE4ld2u); i++)
                {
                    FeatureEntry linked = entry.NJndE4ld2u[i];

                    // In final mode only 536870912 is removed. Otherwise 7171 is also removed
                    // (4096 | 2048 | 1024 | 2 | 1).
                    if (IsFinal)
                    {
                        linked.yICd4eP25B &= ~536870912u;
                    }
                    else
                    {
                        linked.yICd4eP25B &= ~(536870912u | 7171u);
                    }

                    ClearLinkedFlags(linked);
                }
            }
        }

        /// <summary>
        /// Follows only the first forward link at each step until an entry has none. Returns true
        /// when that last entry's FHUgktog4e is 0.
        /// </summary>
        private bool ReachesRoot(FeatureEntry entry)
        {
            FeatureEntry current = entry;
            while (true)
            {
                bool hasLinks = current.NJndE4ld2u != null && current.NJndE4ld2u.Count > 0;
                if (!hasLinks) break;
                current = current.NJndE4ld2u[0];
            }
            // An entry with no links is judged by its own FHUgktog4e.
            return current.FHUgktog4e == 0;
        }

        /// <summary>
        /// Passes the flags to the entry's Luud2xvpNB, then clears 1 &lt;&lt; 21 (2097152) on every
        /// entry in Entries. The clearing must come second.
        /// </summary>
        internal void ResetFlags(FeatureEntry entry, uint flags)
        {
            entry.Luud2xvpNB(flags, false, true);
            ClearPendingFlags();
        }

        /// <summary>
        /// Same pattern as ResetFlags, but uses the entry's DACd8ZtZYv.
        /// </summary>
        internal void RefreshFlag(FeatureEntry entry, uint flags)
        {
            entry.DACd8ZtZYv(flags);
            ClearPendingFlags();
        }

        /// <summary>
        /// Affects only entries in the Entries list, not linked entries held elsewhere.
        /// </summary>
        internal void ClearPendingFlags()
        {
            for (int i = 0; i < CountOf(Entries); i++)
            {
                Entries[i].yICd4eP25B &= ~(1u << 21);
            }
        }

        /// <summary>
        /// Uses products whose g0pgBvSNvH equals a resource string (see TagErrorKind) and that are
        /// older than the entry or one of its children. It records each such product's version and
        /// sets 1024.
        /// </summary>
        protected void ApplyDateCorrections(List<InstalledProductEntry> products, FeatureEntry entry)
        {
            // Example: major 3, minor 2 gives 302. The encoding orders versions correctly only
            // while minor values stay below 100.
            int entryVersion = 100 * entry.EIJgQoV9Sp + entry.p5sgbtStjB;
            for (int i = 0; i < products.Count; i++)
            {
                if (((string)products[i].g0pgBvSNvH).Equals(Helpers2.ResourceStrings.O4XpMVEqj3(1640)))
                {
                    int productVersion = 100 * products[i].EIJgQoV9Sp + products[i].p5sgbtStjB;
                    if (entry.tEMg4LyaIx == products[i].tEMg4LyaIx)
                    {
                        // A product with the entry's own id adds a version record and 1024 only
                        // when it is strictly older; an equal or newer product does nothing.
                        if (productVersion < entryVersion)
                        {
                            entry.hENdXkoos1.Add(new FeatureEntry.aIuW7IVcfGGLvhdLAke(products[i].EIJgQoV9Sp, products[i].p5sgbtStjB, ""));
                            entry.yICd4eP25B |= 1024u;
                        }
                    }
                    else
                    {
                        for (int j = 0; j < entry.kvHd3i2Sc1.Count; j++)
                        {
                            FeatureEntry child = entry.kvHd3i2Sc1[j];
                            if (child.tEMg4LyaIx == products[i].tEMg4LyaIx)
                            {
                                int childMajor = child.EIJgQoV9Sp;
                                int childMinor = child.p5sgbtStjB;
                                int childVersion = 100 * childMajor + childMinor;
                                // For a child with the product's id, a newer product is skipped.
                                // An older product marks the child and records the version. An
                                // equal one marks only the parent.
                                if (productVersion > childVersion) continue;
                                if (productVersion < childVersion)
                                {
                                    child.yICd4eP25B |= 1024u;
                                    child.hENdXkoos1.Add(new FeatureEntry.aIuW7IVcfGGLvhdLAke(products[i].EIJgQoV9Sp, products[i].p5sgbtStjB, ""));
                                }
                                // The parent gets 1024 whenever the product is equal to or older
                                // than a matching child.
                                entry.yICd4eP25B |= 1024u;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares each entry that has 1024 or 2048 against other entries of the same kind and
        /// settles which one keeps its activation bits. Losers are marked with 512 or 16384 and get
        /// a record of the other entry's version and name. Net entries are left out of the
        /// comparison.
        /// </summary>
        protected void ResolveOverlaps(List<FeatureEntry> entries)
        {
            // Works on a filtered copy of the list, so indices i and j refer to the copy; the
            // entries themselves are shared and changed in place.
            List<FeatureEntry> candidates = ExcludeKind(entries, DateRuleKind.Net);
            for (int i = 0; i < candidates.Count; i++)
            {
                FeatureEntry entry = candidates[i];
                while (true)
                {
                    // Entries with neither 1024 nor 2048, or carrying 536870912, are not examined.
                    if ((entry.yICd4eP25B & 3072u) == 0) break;
                    if ((entry.yICd4eP25B & 536870912u) != 0) break;

                    bool overlapped = false;
                    for (int j = 0; j < candidates.Count && !overlapped; j++)
                    {
                        // Acts as an if statement that skips comparing an entry with itself; the
                        // break at the end leaves it after one pass.
                        while (i != j)
                        {
                            FeatureEntry other = candidates[j];
                            if (entry.sY5gt3xTN5 != other.sY5gt3xTN5) break;
                            // Skips other entries that have 16777216 without 2147483648, have 512
                            // or 256, or have neither 1024 nor 2048.
                            if ((other.yICd4eP25B & 16777216u) != 0 && (other.yICd4eP25B & 2147483648u) == 0) break;
                            if ((other.yICd4eP25B & 512u) != 0) break;
                            if ((other.yICd4eP25B & 256u) != 0) break;
                            if ((other.yICd4eP25B & 3072u) == 0) break;
                            if (entry.tEMg4LyaIx == other.tEMg4LyaIx)
                            {
                                int otherVersion = 100 * other.EIJgQoV9Sp + other.p5sgbtStjB;
                                int entryVersion = 100 * entry.EIJgQoV9Sp + entry.p5sgbtStjB;
                                // Same id: an older entry gets 512. Example: entry 2.1 (201)
                                // against other 2.3 (203) sets 512 on entry.
                                if (entryVersion < otherVersion)
                                {
                                    entry.yICd4eP25B |= 512u;
                                }
                                else if (entryVersion == otherVersion)
                                {
                                    // Equal versions with both FHUgktog4e zero: the entry loses
                                    // 4096, 2048 and 1024 (7168) but keeps bits 1 and 2.
                                    if (entry.FHUgktog4e == 0 && other.FHUgktog4e == 0)
                                    {
                                        entry.yICd4eP25B &= ~7168u;
                                    }
                                    else if (entry.FHUgktog4e != 0 && other.FHUgktog4e == 0)
                                    {
                                        // A linked entry against an unlinked one: if the entry's
                                        // first-link path reaches a root, the entry and everything
                                        // linked from it are cleared. Otherwise the unlinked other
                                        // is cleared.
                                        if (ReachesRoot(entry))
                                        {
                                            entry.yICd4eP25B &= ~7171u;
                                            ClearLinkedFlags(entry);
                                        }
                                        else
                                        {
                                            other.yICd4eP25B &= ~7171u;
                                        }
                                    }
                                    else if (entry.FHUgktog4e == 0 && other.FHUgktog4e != 0)
                                    {
                                        if (ReachesRoot(other))
                                        {
                                            other.yICd4eP25B &= ~7171u;
                                            ClearLinkedFlags(other);
                                        }
                                        else
                                        {
                                            entry.yICd4eP25B &= ~7171u;
                                        }
                                    }
                                    else if (entry.FHUgktog4e != 0 && other.FHUgktog4e != 0)
                                    {
                                        // Both linked: when both are their own base (id equals
                                        // FHUgktog4e), the lower base version loses. Example:
                                        // bases 1.5 (150) and 1.8 (180) clear the entry.
                                        if (entry.tEMg4LyaIx == entry.FHUgktog4e)
                                        {
                                            if (other.tEMg4LyaIx == other.FHUgktog4e)
                                            {
                                                int entryBase = 100 * entry.o9ngv0UfpA + entry.WYigeN9B8H;
                                                int otherBase = 100 * other.o9ngv0UfpA + other.WYigeN9B8H;
                                                if (entryBase < otherBase)
                                                {
                                                    entry.yICd4eP25B &= ~7171u;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (other.tEMg4LyaIx == other.FHUgktog4e)
                                            {
                                                entry.yICd4eP25B &= ~7171u;
                                            }
                                            else
                                            {
                                                // When neither entry is its own base, the entry
                                                // loses only 4096.
                                                entry.yICd4eP25B &= ~4096u;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Different ids: a child of other with the entry's id marks the
                                // entry with 512 if the entry is older, or 16384 if the versions
                                // are equal.
                                for (int k = 0; k < other.kvHd3i2Sc1.Count; k++)
                                {
                                    FeatureEntry child = other.kvHd3i2Sc1[k];
                                    int childVersion = 100 * child.EIJgQoV9Sp + child.p5sgbtStjB;
                                    int entryVersion = 100 * entry.EIJgQoV9Sp + entry.p5sgbtStjB;
                                    if (entry.tEMg4LyaIx == child.tEMg4LyaIx)
                                    {
                                        if (entryVersion < childVersion)
                                        {
                                            entry.yICd4eP25B |= 512u;
                                        }
                                        else
                                        {
                                            if (entryVersion == childVersion)
                                            {
                                                entry.yICd4eP25B |= 16384u;
                                            }
                                        }
                                    }
                                }
                            }

                            // 512 or 16384 may have been set in an earlier pass, so they also
                            // count as an overlap with this other entry.
                            if ((entry.yICd4eP25B & 512u) > 0 || (entry.yICd4eP25B & 16384u) != 0)
                            {
                                overlapped = true;
                                // Entries with 16777216 and 2147483648 keep 2048 and record the
                                // other entry. Those with 16777216 alone lose 2048, 1024 and 1
                                // (3073).
                                if ((entry.yICd4eP25B & 16777216u) != 0)
                                {
                                    if ((entry.yICd4eP25B & 2147483648u) != 0)
                                    {
                                        entry.yICd4eP25B &= ~1024u;
                                        entry.yICd4eP25B &= ~4096u;
                                        entry.z6odRIdqJg.Add(new FeatureEntry.aIuW7IVcfGGLvhdLAke(other.EIJgQoV9Sp, other.p5sgbtStjB, ((XmlNode)other.eRIdqhHprU).Attributes[XmlNames.Name].Value));
                                    }
                                    else
                                    {
                                        // No version record is added in this case.
                                        entry.yICd4eP25B &= ~3073u;
                                    }
                                }
                                else
                                {
                                    entry.yICd4eP25B &= ~1024u;
                                    entry.yICd4eP25B &= ~4096u;
                                    entry.z6odRIdqJg.Add(new FeatureEntry.aIuW7IVcfGGLvhdLAke(other.EIJgQoV9Sp, other.p5sgbtStjB, ((XmlNode)other.eRIdqhHprU).Attributes[XmlNames.Name].Value));
                                    // Entries without 16777216 drop 1024 and 4096, record the
                                    // other entry's version and XML Name attribute, and gain 2.
                                    entry.yICd4eP25B |= 2u;
                                }
                            }
                            else if ((entry.yICd4eP25B & 256u) != 0)
                            {
                                // A 256 bit already on the entry also counts as an overlap.
                                overlapped = true;
                                entry.yICd4eP25B &= ~1024u;
                                entry.yICd4eP25B &= ~4096u;
                                entry.z6odRIdqJg.Add(new FeatureEntry.aIuW7IVcfGGLvhdLAke(other.EIJgQoV9Sp, other.p5sgbtStjB, ((XmlNode)other.eRIdqhHprU).Attributes[XmlNames.Name].Value));
                            }
                            if (overlapped)
                            {
                                // The other entry, if it holds 4096, is marked with 8192, after
                                // which the search for this entry stops.
                                if ((entry.yICd4eP25B & 512u) != 0 || (entry.yICd4eP25B & 16384u) != 0 || (entry.yICd4eP25B & 256u) != 0)
                                {
                                    if ((other.yICd4eP25B & 4096u) != 0)
                                    {
                                        other.yICd4eP25B |= 8192u;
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
        /// Returns a new list in the original order, without entries of the given kind; the input
        /// list is not changed.
        /// </summary>
        private List<FeatureEntry> ExcludeKind(List<FeatureEntry> entries, int kind)
        {
            List<FeatureEntry> result = new List<FeatureEntry>();
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].sY5gt3xTN5 != kind)
                {
                    result.Add(entries[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the index of the highest 100 * GaKUqn857h + E1HUUod8sr. Ties keep the earliest
        /// index, and an empty list also returns 0, so callers must check Count.
        /// </summary>
        private int IndexOfLatest(List<FeatureEntry.aIuW7IVcfGGLvhdLAke> versions)
        {
            int latest = 0;
            for (int i = 1; i < versions.Count; i++)
            {
                if (100 * versions[latest].GaKUqn857h + versions[latest].E1HUUod8sr < 100 * versions[i].GaKUqn857h + versions[i].E1HUUod8sr)
                {
                    latest = i;
                }
            }
            return latest;
        }

        /// <summary>
        /// Creates one entry per qualifying error, shares counts between them, then marks donors
        /// with 2 and all others with 1.
        /// </summary>
        internal void BuildCandidateEntries(List<ErrorInfo> errors)
        {
            Entries.Clear();
            // A null list leaves Entries empty rather than throwing.
            if (errors == null) return;
            for (int i = 0; i < errors.Count; i++)
            {
                ErrorInfo error = errors[i];
                while (true)
                {
                    // Errors with Co below 3, or of kind Freeware, M2kTHl9E37() or SyuT9AaK51(),
                    // get no entry.
                    if (error.Co < 3) break;
                    if (error.sY5gt3xTN5 == DateRuleKind.Freeware) break;
                    if (error.sY5gt3xTN5 == DateRuleKind.M2kTHl9E37()) break;
                    if (error.sY5gt3xTN5 == DateRuleKind.SyuT9AaK51()) break;

                    FeatureEntry entry = new FeatureEntry(error);
                    Entries.Add(entry);
                    break;
                }
            }
            // Sorts Entries in place and sets 536870912 on every donor, which the loop below
            // depends on.
            DistributeCounts(Entries);

            // Donors lose 1 and gain 2, except Net donors, which keep 1. Entries that gave nothing
            // get 1.
            for (int i = 0; i < Entries.Count; i++)
            {
                FeatureEntry entry = Entries[i];
                if ((entry.yICd4eP25B & 536870912u) != 0)
                {
                    if (entry.sY5gt3xTN5 != DateRuleKind.Net)
                    {
                        entry.yICd4eP25B &= ~1u;
                        entry.yICd4eP25B |= 2u;
                    }
                    else
                    {
                        entry.yICd4eP25B |= 2u;
                    }
                }
                else
                {
                    entry.yICd4eP25B |= 1u;
                }
            }
        }

        /// <summary>
        /// Clears clearMask on the entry and then on its back links, recursively, stopping at any
        /// entry that lacks a required bit or holds a blocking bit. Zero masks mean every entry
        /// qualifies.
        /// </summary>
        internal void ApplyFlagsRecursive(FeatureEntry entry, uint clearMask, uint requiredMask, uint blockingMask)
        {
            // The entry passed in is tested as well, so a failing test stops the whole walk.
            if ((entry.yICd4eP25B & requiredMask) == requiredMask && (entry.yICd4eP25B & blockingMask) == 0)
            {
                entry.yICd4eP25B &= ~clearMask;

                // Goes through YDsdhZI4xI back links, the reverse of ResetFlagsRecursive.
                for (int i = 0; i < CountOf(entry.YDsdhZI4xI); i++)
                {
                    ApplyFlagsRecursive(entry.YDsdhZI4xI[i], clearMask, requiredMask, blockingMask);
                }
            }
        }

        /// <summary>
        /// Walks forward NJndE4ld2u links and clears bits on linked entries that pass the mask
        /// tests. The starting entry is never changed.
        /// </summary>
        internal void ResetFlagsRecursive(FeatureEntry entry, uint clearMask, uint requiredMask, uint blockingMask)
        {
            for (int i = 0; i < CountOf(entry.NJndE4ld2u); i++)
            {
                FeatureEntry linked = entry.NJndE4ld2u[i];
                // An entry that fails the test ends that branch; entries linked beyond it are not
                // visited through it.
                if ((linked.yICd4eP25B & requiredMask) == requiredMask && (linked.yICd4eP25B & blockingMask) == 0)
                {
                    linked.yICd4eP25B &= ~clearMask;
                    ResetFlagsRecursive(linked, clearMask, requiredMask, blockingMask);
                }
            }
        }

        /// <summary>
        /// Applies an activate or deactivate choice to an entry that has 1024 or 2048. Entries with
        /// neither are left alone and return false.
        /// </summary>
        internal bool ComputeFinalState(FeatureEntry entry, bool activate)
        {
            bool result = false;
            if ((entry.yICd4eP25B & 3072u) == 0)
            {
                return result;
            }
            // Activation sets 4096 and, only when the entry has forward links, clears 4096 and
            // 2048 (6144) through Luud2xvpNB and reports true.
            if (activate)
            {
                entry.yICd4eP25B |= 4096u;
                if (CountOf(entry.NJndE4ld2u) > 0)
                {
                    result = true;
                    ResetFlags(entry, 6144u);
                }
                return result;
            }

            // Deactivation first strips 4096 from the entry and every back-linked entry.
            ApplyFlagsRecursive(entry, 4096u, 0u, 0u);
            // Then removes 2048 along back links from entries with 16777216 and neither 2147483648
            // nor 1024; 2147484672 is 2147483648 | 1024.
            ApplyFlagsRecursive(entry, 2048u, 16777216u, 2147484672u);
            // A donor entry with 16777216 but without 2147483648 also loses 2048, even when the
            // walk above stopped early because the entry itself held 1024.
            if ((entry.yICd4eP25B & 536870912u) != 0 && (entry.yICd4eP25B & 16777216u) != 0 && (entry.yICd4eP25B & 2147483648u) == 0)
            {
                entry.yICd4eP25B &= ~2048u;
            }
            // For entries with 16777216, forward-linked entries lose 6144 unconditionally when
            // 2147483648 is present; otherwise only entries with 16777216 are cleared, with 2048
            // kept where 2147483648 or 1024 is set.
            if ((entry.yICd4eP25B & 16777216u) != 0)
            {
                if ((entry.yICd4eP25B & 2147483648u) != 0)
                {
                    ResetFlagsRecursive(entry, 6144u, 0u, 0u);
                }
                else
                {
                    ResetFlagsRecursive(entry, 4096u, 16777216u, 0u);
                    ResetFlagsRecursive(entry, 2048u, 16777216u, 2147484672u);
                }
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Always reports true. Activation sets 4096 and passes it to DACd8ZtZYv; deactivation
        /// clears 4096 on the entry and its forward-linked chain.
        /// </summary>
        internal bool UpdateStateFlags(FeatureEntry entry, bool activate)
        {
            bool changed = false;
            if (activate)
            {
                entry.yICd4eP25B |= 4096u;
                RefreshFlag(entry, 4096u);
                changed = true;
            }
            else
            {
                entry.yICd4eP25B &= ~4096u;
                changed = true;
                // Uses zero masks, so every forward-reachable entry loses 4096.
                ResetFlagsRecursive(entry, 4096u, 0u, 0u);
            }
            return changed;
        }

        /// <summary>
        /// Appends one entry per error with zero mCH5s7HNtj and none of the ur1xljEgex() bits in
        /// CEN502t1yH; the list is not cleared first.
        /// </summary>
        internal void AddPlainEntries(List<ErrorInfo> errors, List<FeatureEntry> entries)
        {
            for (int i = 0; i < errors.Count; i++)
            {
                ErrorInfo error = errors[i];
                if (error.mCH5s7HNtj == 0 && (error.CEN502t1yH & ErrorInfo.ur1xljEgex()) == 0)
                {
                    entries.Add(new FeatureEntry(error));
                }
            }
        }

        /// <summary>
        /// Selects exactly the errors AddPlainEntries skips, so calling both on one list adds each
        /// error once.
        /// </summary>
        internal void AddSpecialEntries(List<ErrorInfo> errors, List<FeatureEntry> entries)
        {
            for (int i = 0; i < errors.Count; i++)
            {
                ErrorInfo error = errors[i];
                if (error.mCH5s7HNtj != 0 || (error.CEN502t1yH & ErrorInfo.ur1xljEgex()) != 0)
                {
                    entries.Add(new FeatureEntry(error));
                }
            }
        }

        /// <summary>
        /// Sorts entries with EntryComparer, then repeatedly lets settled entries give their spare
        /// KbMdBRNIxU to unsettled entries that still need some toward IMMgFD5wLY. Each pair that
        /// is tried gets linked.
        /// </summary>
        internal void DistributeCounts(List<FeatureEntry> entries)
        {
            bool done = false;
            // Indexed by position after the sort; it is allocated with the same length and all
            // entries start unsettled.
            bool[] settled = new bool[entries.Count];
            EntryComparer comparer = new EntryComparer();
            entries.Sort(comparer);
            // Repeats until every entry is settled or a pass makes no progress, so it always ends.
            do
            {
                bool progressed = false;
                for (int i = 0; i < entries.Count; i++)
                {
                    FeatureEntry entry = entries[i];
                    while (true)
                    {
                        // An entry for which HTcK3CZjc8() or X97d0QBJcH() returns false is settled
                        // at once and can then act as a donor.
                        if (settled[i]) break;
                        if (!entry.HTcK3CZjc8())
                        {
                            settled[i] = progressed = true;
                            break;
                        }
                        if (!entry.X97d0QBJcH())
                        {
                            settled[i] = progressed = true;
                            break;
                        }
                        // Only settled entries for which wOgdD9bcsY(entry) holds are tried, and
                        // the search stops once the entry is full.
                        for (int j = 0; j < entries.Count && !settled[i]; j++)
                        {
                            FeatureEntry donor = entries[j];
                            if (i == j) continue;
                            if (!settled[j]) continue;
                            if (!donor.wOgdD9bcsY(entry))
                                continue;
                            // The links are added before anything is moved, so a donor with
                            // nothing left still gets linked.
                            donor.YDsdhZI4xI.Add(entry);
                            entry.NJndE4ld2u.Add(donor);
                            // Example: IMMgFD5wLY 5 and KbMdBRNIxU 2 give missing 3; a donor with
                            // 10 gives 3, leaving it 7, and the entry reaches 5 and is settled.
                            int missing = entry.IMMgFD5wLY - entry.KbMdBRNIxU;
                            int moved = Math.Min(donor.KbMdBRNIxU, missing);
                            if (moved > 0)
                            {
                                entry.KbMdBRNIxU += moved;
                                entry.yICd4eP25B |= 268435456u;
                                donor.KbMdBRNIxU -= moved;
                                donor.yICd4eP25B |= 536870912u;
                                progressed = true;
                                // An entry topped up only part of the way stays unsettled and may
                                // take more from another donor in a later pass.
                                if (entry.KbMdBRNIxU == entry.IMMgFD5wLY)
                                {
                                    settled[i] = true;
                                }
                            }
                        }
                        break;
                    }
                }
                bool allSettled = true;

                for (int k = 0; k < settled.Length && allSettled; k++)
                {
                    allSettled &= settled[k];
                }
                // Ends when every entry is settled or no entry was settled or received anything in
                // the pass.
                done = allSettled || !progressed;
            }
            while (!done);
        }

        /// <summary>
        /// Removes entries still below IMMgFD5wLY that did not donate, and drops them from the
        /// back-link lists of the entries they were linked to.
        /// </summary>
        internal void RemoveUnderfilled(List<FeatureEntry> entries)
        {
            // Walks backwards so RemoveAt does not move entries that have not been visited yet.
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                FeatureEntry entry = entries[i];
                if (entry.KbMdBRNIxU < entry.IMMgFD5wLY)
                {
                    // Donors (536870912) stay even when underfilled.
                    if ((entry.yICd4eP25B & 536870912u) != 0) continue;

                    // Only the back links pointing at the removed entry are deleted; any
                    // KbMdBRNIxU it received is not returned to the donors.
                    for (int j = 0; j < entry.NJndE4ld2u.Count; j++)
                    {
                        FeatureEntry linked = entry.NJndE4ld2u[j];
                        for (int k = linked.YDsdhZI4xI.Count - 1; k >= 0; k--)
                        {
                            if (linked.YDsdhZI4xI[k] == entry)
                            {
                                linked.YDsdhZI4xI.RemoveAt(k);
                            }
                        }
                    }
                    entries.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Adds each entry to the first bundle that accepts it, or to a new bundle. Ordinary
        /// entries go first, in list order, then dated Multiple entries in order of iFygW1k7XD. The
        /// bundles list is extended in place.
        /// </summary>
        internal void MergeDateRanges(List<FeatureEntry> entries, List<LicenseBundle> bundles)
        {
            List<FeatureEntry> multiUse = new List<FeatureEntry>();
            List<FeatureEntry> others = new List<FeatureEntry>();
            for (int i = 0; i < entries.Count; i++)
            {
                FeatureEntry entry = entries[i];
                // Multiple entries with an end date are kept in a list sorted by iFygW1k7XD; an
                // equal start is inserted after existing ones.
                if (entry.D44gJPo264() == DateRuleKind.Multiple && entry.spygnuZ113 != DateTime.MinValue)
                {
                    int position = 0;
                    for (position = 0; position < multiUse.Count; position++)
                    {
                        if (entry.iFygW1k7XD < multiUse[position].iFygW1k7XD)
                        {
                            break;
                        }
                    }
                    multiUse.Insert(position, entry);
                }
                else
                {
                    others.Add(entry);
                }
            }

            for (int i = 0; i < others.Count; i++)
            {
                FeatureEntry entry = others[i];
                while (true)
                {
                    bool merged = false;

                    // The first accepting bundle wins; merged also stops the loop in branches that
                    // leave the bundle unchanged.
                    for (int j = 0; j < bundles.Count && !merged; j++)
                    {
                        LicenseBundle bundle = bundles[j];
                        // An undated bundle accepts only undated entries that pass hUtdHTeyW1, and
                        // their counts are summed. A dated entry never joins an undated bundle,
                        // and an undated entry never joins a dated one.
                        if (bundle.iFygW1k7XD == DateTime.MinValue)
                        {
                            if (entry.iFygW1k7XD == DateTime.MinValue)
                            {
                                if (bundle.hUtdHTeyW1(entry))
                                {
                                    bundle.xF0duhCL8A += entry.KbMdBRNIxU;
                                    bundle.IMMgFD5wLY += entry.IMMgFD5wLY;
                                    bundle.a2pdl322MV.Add(entry);
                                    merged = true;
                                }
                            }
                        }
                        else
                        {
                            if (entry.iFygW1k7XD != DateTime.MinValue)
                            {
                                // A dated Multiple bundle counts as merged for any dated entry,
                                // without adding counts or recording the entry.
                                if (bundle.D44gJPo264() == DateRuleKind.Multiple)
                                {
                                    merged = true;
                                }
                                else if (bundle.D44gJPo264() == DateRuleKind.Net)
                                {
                                    // For Net bundles, V9tdMffxja must hold and the entry must
                                    // cover the same range or start the day after the bundle ends.
                                    if (bundle.V9tdMffxja(entry))
                                    {
                                        // Same range: the higher version is kept and both counts
                                        // are added. Example: bundle 2.5 with entry 3.0 becomes
                                        // 3.0; bundle 3.1 with entry 3.4 becomes 3.4.
                                        if (bundle.spygnuZ113 == entry.spygnuZ113 && bundle.iFygW1k7XD == entry.iFygW1k7XD)
                                        {
                                            if (bundle.EIJgQoV9Sp < entry.EIJgQoV9Sp)
                                            {
                                                bundle.EIJgQoV9Sp = entry.EIJgQoV9Sp;
                                                bundle.p5sgbtStjB = entry.p5sgbtStjB;
                                            }
                                            else if (bundle.EIJgQoV9Sp == entry.EIJgQoV9Sp)
                                            {
                                                if (bundle.p5sgbtStjB < entry.p5sgbtStjB)
                                                {
                                                    bundle.p5sgbtStjB = entry.p5sgbtStjB;
                                                }
                                            }
                                            bundle.xF0duhCL8A += entry.KbMdBRNIxU;
                                            bundle.IMMgFD5wLY += entry.IMMgFD5wLY;
                                            bundle.a2pdl322MV.Add(entry);
                                            merged = true;
                                        }
                                        else if (bundle.spygnuZ113.AddDays(1) == entry.iFygW1k7XD)
                                        {
                                            // Adjacent range with equal counts: the range is
                                            // widened and the counts are not added, since the same
                                            // seats continue.
                                            if (bundle.xF0duhCL8A == entry.KbMdBRNIxU)
                                            {
                                                if (bundle.EIJgQoV9Sp < entry.EIJgQoV9Sp)
                                                {
                                                    bundle.EIJgQoV9Sp = entry.EIJgQoV9Sp;
                                                    bundle.p5sgbtStjB = entry.p5sgbtStjB;
                                                }
                                                else if (bundle.EIJgQoV9Sp == entry.EIJgQoV9Sp)
                                                {
                                                    if (bundle.p5sgbtStjB < entry.p5sgbtStjB)
                                                    {
                                                        bundle.p5sgbtStjB = entry.p5sgbtStjB;
                                                    }
                                                }
                                                // Example: bundle days 0 to 9 and entry days 10 to
                                                // 19 give a range of days 0 to 19, so e27gHiT5wq
                                                // becomes 20 and d10gu2d6cF is day 20.
                                                bundle.spygnuZ113 = bundle.spygnuZ113 < entry.spygnuZ113 ? entry.spygnuZ113 : bundle.spygnuZ113;
                                                bundle.iFygW1k7XD = bundle.iFygW1k7XD > entry.iFygW1k7XD ? entry.iFygW1k7XD : bundle.iFygW1k7XD;
                                                bundle.e27gHiT5wq = bundle.spygnuZ113.AddDays(1).Subtract(bundle.iFygW1k7XD).Days;
                                                bundle.d10gu2d6cF = bundle.spygnuZ113.AddDays(1);
                                                bundle.a2pdl322MV.Add(entry);
                                                merged = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Other dated bundles that pass V9tdMffxja take the higher
                                    // version and the outer bounds of both ranges without adding
                                    // counts.
                                    if (bundle.V9tdMffxja(entry))
                                    {
                                        if (bundle.EIJgQoV9Sp < entry.EIJgQoV9Sp)
                                        {
                                            bundle.EIJgQoV9Sp = entry.EIJgQoV9Sp;
                                            bundle.p5sgbtStjB = entry.p5sgbtStjB;
                                        }
                                        else if (bundle.EIJgQoV9Sp == entry.EIJgQoV9Sp)
                                        {
                                            if (bundle.p5sgbtStjB < entry.p5sgbtStjB)
                                            {
                                                bundle.p5sgbtStjB = entry.p5sgbtStjB;
                                            }
                                        }
                                        bundle.spygnuZ113 = bundle.spygnuZ113 < entry.spygnuZ113 ? entry.spygnuZ113 : bundle.spygnuZ113;
                                        bundle.iFygW1k7XD = bundle.iFygW1k7XD > entry.iFygW1k7XD ? entry.iFygW1k7XD : bundle.iFygW1k7XD;
                                        bundle.e27gHiT5wq = bundle.spygnuZ113.AddDays(1).Subtract(bundle.iFygW1k7XD).Days;
                                        bundle.d10gu2d6cF = bundle.spygnuZ113.AddDays(1);
                                        bundle.a2pdl322MV.Add(entry);

                                        merged = true;
                                    }
                                }
                            }
                        }
                    }
                    // A new bundle is filled by aViK9CmRQP and takes its starting xF0duhCL8A from
                    // the entry's KbMdBRNIxU.
                    if (!merged)
                    {
                        LicenseBundle bundle = new LicenseBundle();
                        bundle.aViK9CmRQP(entry);
                        bundle.xF0duhCL8A = entry.KbMdBRNIxU;
                        bundle.a2pdl322MV.Add(entry);
                        bundles.Add(bundle);
                    }
                    break;
                }
            }

            // Dated Multiple entries join the first bundle passing hUtdHTeyW1 where both sides are
            // dated; if either side is undated, later bundles are tried.
            for (int i = 0; i < multiUse.Count; i++)
            {
                FeatureEntry entry = multiUse[i];
                while (true)
                {
                    bool merged = false;
                    for (int j = 0; j < bundles.Count && !merged; j++)
                    {
                        LicenseBundle bundle = bundles[j];
                        if (bundle.hUtdHTeyW1(entry))
                        {
                            if (entry.iFygW1k7XD != DateTime.MinValue && bundle.iFygW1k7XD != DateTime.MinValue)
                            {
                                // A result below 2 means the entry starts no earlier than the
                                // bundle's last day. Example: bundle ends day 9, entry starts day
                                // 10, (10 − 10) = 0, so the bundle may extend.
                                if ((bundle.spygnuZ113.AddDays(1) - entry.iFygW1k7XD).Days < 2)
                                {
                                    // The extension happens only when the counts match; in either
                                    // case the entry is recorded and counted as merged.
                                    if (bundle.xF0duhCL8A == entry.KbMdBRNIxU)
                                    {
                                        bundle.spygnuZ113 = entry.spygnuZ113;
                                        // Days remaining are counted from the current clock, not
                                        // from the bundle start.
                                        bundle.e27gHiT5wq = bundle.spygnuZ113.AddDays(1).Subtract(DateTime.Now).Days;
                                        bundle.d10gu2d6cF = bundle.spygnuZ113.AddDays(1);
                                    }
                                }
                                else
                                {
                                    // Otherwise the bundle narrows its end to the earlier of the
                                    // two ends and its start to the earlier start.
                                    bundle.iFygW1k7XD = bundle.iFygW1k7XD < entry.iFygW1k7XD ? bundle.iFygW1k7XD : entry.iFygW1k7XD;
                                    bundle.spygnuZ113 = bundle.spygnuZ113 < entry.spygnuZ113 ? bundle.spygnuZ113 : entry.spygnuZ113;
                                    bundle.d10gu2d6cF = bundle.spygnuZ113.AddDays(1);
                                    DateTime now = DateTime.Now;
                                    // Counts are added only when the current time falls between
                                    // the entry's start and the bundle's new end.
                                    if (entry.iFygW1k7XD <= now && now <= bundle.spygnuZ113)
                                    {
                                        bundle.xF0duhCL8A += entry.KbMdBRNIxU;
                                        bundle.IMMgFD5wLY += entry.IMMgFD5wLY;
                                    }
                                    bundle.e27gHiT5wq = bundle.spygnuZ113.AddDays(1).Subtract(DateTime.Now).Days;
                                }
                                bundle.a2pdl322MV.Add(entry);
                                merged = true;
                            }
                        }
                    }
                    // Unmatched entries start their own bundle, as in the first pass.
                    if (!merged)
                    {
                        LicenseBundle bundle = new LicenseBundle();
                        bundle.aViK9CmRQP(entry);
                        bundle.xF0duhCL8A = entry.KbMdBRNIxU;
                        bundle.a2pdl322MV.Add(entry);
                        bundles.Add(bundle);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Reads every node selected by XmlNames.L under the document element into a new
        /// FeatureEntry, parsing dates invariantly. A null document gives an empty list.
        /// </summary>
        internal static List<FeatureEntry> LoadFromXml(object document, object dateParser)
        {
            List<FeatureEntry> result = new List<FeatureEntry>();
            try
            {
                while (true)
                {
                    if (document == null) break;
                    // A missing document element or a wrong document type throws, and the empty
                    // catch below then returns whatever was read so far.
                    XmlNodeList nodes = ((XmlDocument)document).DocumentElement.SelectNodes(XmlNames.L);
                    if (nodes == null) break;
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        FeatureEntry entry = new FeatureEntry();
                        // An exception in any node stops the loop; entries read before it are
                        // kept.
                        ReadXmlNode(nodes[i], entry, dateParser, true);
                        result.Add(entry);
                    }
                    break;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Copies XML attributes into the target, which is read both as an InstalledProductEntry
        /// and as a FeatureEntry. A null node leaves the target unchanged.
        /// </summary>
        internal static void ReadXmlNode(object node, object target, object dateParser, bool invariantDates)
        {
            bool hasNode = node != null;
            if (hasNode)
            {
                InstalledProductEntry product = (InstalledProductEntry)target;
                // Attributes read through GetNodeValue must exist; a missing one gives a null node
                // whose Value access throws.
                product.m_Name = (string)GetNodeValue(GetAttributeValue(((XmlNode)node).Attributes, GetNameAttributeKey()));
                product.tEMg4LyaIx = ParseIntOrZero(GetNodeValue(((XmlAttributeCollection)GetNodeAttributes(node))[(string)GetIdAttributeKey()]));
                product.EIJgQoV9Sp = ParseIntValue(GetNodeValue(GetAttributeValue(GetNodeAttributes(node), GetMajorVersionKey())));
                product.p5sgbtStjB = ParseIntOrZero(GetNodeValue(GetAttributeValue(GetNodeAttributes(node), GetMinorVersionKey())));
                product.FHUgktog4e = ParseIntValue(GetNodeValue(GetAttributeValue(GetNodeAttributes(node), GetBeginIdKey())));
                product.o9ngv0UfpA = ParseIntValue(GetNodeValue(GetAttributeValue(GetNodeAttributes(node), GetBeginMajorKey())));
                product.WYigeN9B8H = ParseIntValue(GetNodeValue(GetAttributeValue(GetNodeAttributes(node), GetBeginMinorKey())));
                // The XmlNames.LN attribute is read directly and handed to b81gsYGyhu.
                AssignReference(target, ((XmlNode)node).Attributes[XmlNames.LN].Value);
                product.sY5gt3xTN5 = ParseIntValue(GetNodeValue(GetAttributeValue(GetNodeAttributes(node), GetTypeIdKey())));
                ((FeatureEntry)target).fqXdeKEkFl = (string)GetNodeValue(GetAttributeValue(GetNodeAttributes(node), GetMessageKey()));
                product.s9Rg3PjYrF = ParseIntValue(GetNodeValue(GetAttributeValue(((XmlNode)node).Attributes, GetDaysKey())));
                product.yuLgNwVNJX = (string)GetNodeValue(GetAttributeValue(GetNodeAttributes(node), GetDateKey()));
                product.c6ogEKOhnI = (string)GetNodeValue(((XmlAttributeCollection)GetNodeAttributes(node))[(string)GetValueKey()]);

                // Defaults to −1 when XmlNames.User is absent; XmlNames.LicUsers overrides it.
                // Example: LicUsers 5 with User 3 gives 5; only User 3 gives 3; neither gives −1.
                int userCount = -1;
                if (((XmlAttributeCollection)GetNodeAttributes(node))[(string)GetUserKey()] != null)
                {
                    userCount = ParseIntValue(GetNodeValue(GetAttributeValue(GetNodeAttributes(node), GetUserKey())));
                }
                if (GetAttributeValue(GetNodeAttributes(node), GetLicUsersKey()) != null)
                {
                    product.IMMgFD5wLY = ParseIntValue(((XmlAttributeCollection)GetNodeAttributes(node))[(string)GetLicUsersKey()].Value);
                }
                else
                {
                    product.IMMgFD5wLY = userCount;
                }

                // Stays 0 unless the XmlNames.RT attribute is present and non-empty; a non-numeric
                // value throws from int.Parse.
                int renewalType = 0;
                if (((XmlAttributeCollection)GetNodeAttributes(node))[XmlNames.RT] != null
                    && GetLength(GetNodeValue(((XmlAttributeCollection)GetNodeAttributes(node))[(string)GetRtKey()])) > 0)
                {
                    renewalType = ParseInt(GetNodeValue(((XmlAttributeCollection)GetNodeAttributes(node))[(string)GetRtKey()]));
                }
                // The ErrFlag attribute is parsed with int.Parse when present, otherwise a
                // resource string is parsed. KhKdFyw0Zr gets its attribute value or an empty
                // string.
                product.Flpg9nG3wl = renewalType;

                ((FeatureEntry)target).YwFdvbwaOc = ParseInt(GetAttributeValue(((XmlNode)node).Attributes, GetErrFlagKey()) != null
                    ? GetNodeValue(GetAttributeValue(GetNodeAttributes(node), XmlNames.ErrFlag))
                    : Helpers2.ResourceStrings.O4XpMVEqj3(1640));
                ((FeatureEntry)target).KhKdFyw0Zr = GetAttributeValue(GetNodeAttributes(node), XmlNames.QVAAnr3PiF()) != null
                    ? ((XmlNode)GetAttributeValue(GetNodeAttributes(node), GetValueNodeKey())).Value
                    : "";

                // Every child node becomes a child entry holding only id, major and minor; the
                // child node must carry the ID attribute or reading throws.
                if (GetChildNodes(node) != null)
                {
                    for (int i = 0; i < ((XmlNodeList)GetChildNodes(node)).Count; i++)
                    {
                        XmlNode childNode = (XmlNode)GetNodeAt(GetChildNodes(node), i);
                        FeatureEntry child = new FeatureEntry();
                        child.tEMg4LyaIx = ParseIntValue(((XmlNode)GetAttributeValue(GetNodeAttributes(childNode), GetIdAttributeKey())).Value);
                        child.EIJgQoV9Sp = ParseIntValue(GetNodeValue(((XmlAttributeCollection)GetNodeAttributes(childNode))[(string)GetMajorVersionKey()]));
                        child.p5sgbtStjB = ParseIntOrZero(GetNodeValue(GetAttributeValue(GetNodeAttributes(childNode), GetMinorVersionKey())));
                        ((FeatureEntry)target).kvHd3i2Sc1.Add(child);
                    }
                }

                // Dates are set only when both the start and end attributes exist; otherwise
                // iFygW1k7XD and spygnuZ113 keep their defaults.
                if (((XmlNode)node).Attributes[(string)GetStartDateKey()] != null
                    && GetAttributeValue(GetNodeAttributes(node), XmlNames.H38AKsKnNu()) != null)
                {
                    // LoadFromXml always passes true; the false path reads both dates with the
                    // current culture.
                    if (invariantDates)
                    {
                        product.iFygW1k7XD = ParseDate(dateParser, GetNodeValue(GetAttributeValue(GetNodeAttributes(node), GetStartDateKey())));
                        product.spygnuZ113 = ParseDate(dateParser, GetNodeValue(GetAttributeValue(GetNodeAttributes(node), GetEndDateKey())));
                    }
                    else
                    {
                        product.iFygW1k7XD = ((DateTextConverter)dateParser).ParseWithCurrentCulture((string)GetNodeValue(GetAttributeValue(((XmlNode)node).Attributes, GetStartDateKey())));
                        product.spygnuZ113 = ParseDateValue(dateParser, ((XmlNode)GetAttributeValue(GetNodeAttributes(node), GetEndDateKey())).Value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 for null, empty, the resource text compared here, or anything int.TryParse
        /// rejects. Examples: "12" gives 12, "abc" gives 0, "" gives 0.
        /// </summary>
        internal static int ParseIntOrZero(object value)
        {
            int result = 0;
            if (value != null && GetLength(value) > 0)
            {
                // The resource text is compared exactly (ordinal, case-sensitive) before parsing.
                bool parsable = !EqualsText(value, Helpers2.ResourceStrings.O4XpMVEqj3(2056));
                if (parsable)
                {
                    int parsed;
                    if (int.TryParse((string)value, out parsed))
                    {
                        result = parsed;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Accepts only List&lt;FeatureEntry&gt;; any other type fails the cast.
        /// </summary>
        internal static int CountOf(object list)
        {
            return ((List<FeatureEntry>)list).Count;
        }

        internal static object GetNameAttributeKey()
        {
            return XmlNames.Name;
        }

        /// <summary>
        /// The XmlAttributeCollection indexer returns null for a missing name, so callers must
        /// check before reading Value.
        /// </summary>
        internal static object GetAttributeValue(object attributes, object key)
        {
            return ((XmlAttributeCollection)attributes)[(string)key];
        }

        /// <summary>
        /// Throws on a null node, which is how a missing attribute shows up.
        /// </summary>
        internal static object GetNodeValue(object node)
        {
            return ((XmlNode)node).Value;
        }

        internal static object GetNodeAttributes(object node)
        {
            return ((XmlNode)node).Attributes;
        }

        internal static object GetIdAttributeKey()
        {
            return XmlNames.ID;
        }

        internal static object GetMajorVersionKey()
        {
            return XmlNames.MV;
        }

        /// <summary>
        /// Same result as ParseIntOrZero.
        /// </summary>
        internal static int ParseIntValue(object value)
        {
            return ParseIntOrZero(value);
        }

        internal static object GetMinorVersionKey()
        {
            return XmlNames.SV;
        }

        internal static object GetBeginIdKey()
        {
            return XmlNames.BID;
        }

        internal static object GetBeginMajorKey()
        {
            return XmlNames.BMV;
        }

        internal static object GetBeginMinorKey()
        {
            return XmlNames.BSV;
        }

        internal static void AssignReference(object target, object value)
        {
            ((InstalledProductEntry)target).b81gsYGyhu((string)value);
        }

        internal static object GetTypeIdKey()
        {
            return XmlNames.TypeID;
        }

        internal static object GetMessageKey()
        {
            return XmlNames.Msg;
        }

        internal static object GetDaysKey()
        {
            return XmlNames.Days;
        }

        internal static object GetDateKey()
        {
            return XmlNames.Date;
        }

        internal static object GetValueKey()
        {
            return XmlNames.JVXAM5mZIu();
        }

        internal static object GetUserKey()
        {
            return XmlNames.User;
        }

        internal static object GetLicUsersKey()
        {
            return XmlNames.LicUsers;
        }

        internal static object GetRtKey()
        {
            return XmlNames.RT;
        }

        /// <summary>
        /// Assumes a non-null string.
        /// </summary>
        internal static int GetLength(object value)
        {
            return ((string)value).Length;
        }

        /// <summary>
        /// Unlike ParseIntOrZero, this throws on empty or non-numeric text.
        /// </summary>
        internal static int ParseInt(object value)
        {
            return int.Parse((string)value);
        }

        internal static object GetErrFlagKey()
        {
            return XmlNames.ErrFlag;
        }

        internal static object GetValueNodeKey()
        {
            return XmlNames.QVAAnr3PiF();
        }

        internal static object GetChildNodes(object node)
        {
            return ((XmlNode)node).ChildNodes;
        }

        internal static object GetNodeAt(object nodes, int index)
        {
            return ((XmlNodeList)nodes)[index];
        }

        internal static object GetStartDateKey()
        {
            return XmlNames.lnjAJxRaAc();
        }

        /// <summary>
        /// Parses with the converter's invariant method, so the result does not depend on the
        /// machine's culture.
        /// </summary>
        internal static DateTime ParseDate(object parser, object text)
        {
            return ((DateTextConverter)parser).ParseInvariant((string)text);
        }

        internal static object GetEndDateKey()
        {
            return XmlNames.H38AKsKnNu();
        }

        /// <summary>
        /// Parses with the converter's current-culture method.
        /// </summary>
        internal static DateTime ParseDateValue(object parser, object text)
        {
            return ((DateTextConverter)parser).ParseWithCurrentCulture((string)text);
        }

        internal static bool EqualsText(object value, object other)
        {
            return ((string)value).Equals((string)other);
        }

        /// <summary>
        /// Orders entries by id, then version, then by several tie-breaks. DistributeCounts relies
        /// on this order, so earlier entries settle first.
        /// </summary>
        internal class EntryComparer : IComparer<FeatureEntry>
        {
            public int Compare(FeatureEntry first, FeatureEntry second)
            {
                // Ascending id; the raw difference is reduced to −1, 0 or 1 at the end.
                int result = first.tEMg4LyaIx - second.tEMg4LyaIx;
                if (result == 0)
                {
                    // Ascending version. Example: 2.10 (210) sorts before 3.0 (300).
                    result = 100 * first.EIJgQoV9Sp + first.p5sgbtStjB - (100 * second.EIJgQoV9Sp + second.p5sgbtStjB);
                    if (result == 0)
                    {
                        // Entries carrying 1048576 come before those without it.
                        int firstFlag = (first.yICd4eP25B & 1048576u) > 0 ? 1 : 0;
                        int secondFlag = (second.yICd4eP25B & 1048576u) > 0 ? 1 : 0;
                        result = secondFlag - firstFlag;
                        if (result == 0)
                        {
                            // Entries with a nonzero FHUgktog4e come before those with zero.
                            int firstLinked = first.FHUgktog4e != 0 ? 1 : 0;
                            int secondLinked = second.FHUgktog4e != 0 ? 1 : 0;
                            result = secondLinked - firstLinked;
                            if (result == 0)
                            {
                                // Last tie-break: larger IMMgFD5wLY first.
                                result = second.IMMgFD5wLY - first.IMMgFD5wLY;
                            }
                        }
                    }
                }
                if (result < 0)
                {
                    return -1;
                }
                if (result > 0)
                {
                    return 1;
                }
                return 0;
            }
        }
    }
}
