/*
 * Resolves license entries against definitions and product usages, recording each outcome as bits
 * in every LicenseEntry's uint flag word zJ6mb9EP4L. ResolveLicenses prunes the caller's entries
 * and tags usages with a definition type. It then gathers the results of five rule objects into
 * ResolvedEntries and normalizes bits 0x1000 and 0x1. BuildLicenseEntries instead wraps
 * definitions and lets AllocateCounts link consumers and providers through ECXmeVcljm and
 * ew9mogWMoO. Other helpers build chains, settle version conflicts, walk those links to change
 * bits, merge entries into LicenseGroup totals and read entries from XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EditionLicensing;

namespace Licensing.Resolution {
/// <summary>
/// Most flag edits AND with a complement mask: 0xFFFFEFFF drops 0x1000; 0xFFFFE3FF drops 0x1000,
/// 0x800 and 0x400; 0xFFFFE3FC drops those plus 0x2 and 0x1. Versions are compared as 100 *
/// HQhPfMn2d4 + dwZPcSA4Eo, so 3 and 5 become 305. This ordering holds only while dwZPcSA4Eo stays
/// below 100.
/// </summary>
internal class EntitlementResolver
{
    /// <summary>
    /// Handed unchanged to every rule object built in ResolveLicenses; this class itself never
    /// writes to it.
    /// </summary>
    private ErrorLog errorLog;
    
    /// <summary>
    /// Shared state for both entry points. It must be non-null before ResolveLicenses or
    /// BuildLicenseEntries run, because both call Clear on it first. GetResolvedEntries hands out
    /// this same list, so a later resolve empties what a caller holds.
    /// </summary>
    internal List<LicenseEntry> ResolvedEntries;
    
    /// <summary>
    /// Copied from the strict argument on each ResolveLicenses call and read only by
    /// ClearChildFlags, so ClearChildFlags follows the most recent resolve.
    /// </summary>
    internal bool StrictMode;
    
    internal object Context;
    internal System.Collections.Generic.List<LicenseEntry> GetResolvedEntries() {
        return this.ResolvedEntries;
    }
    
    /// <summary>
    /// Order matters: ResolvedEntries is emptied, the caller's entries list is pruned in place, and
    /// usages gain a type string. Rule results are then appended, selection bits are normalized,
    /// and dated duplicates lose their selection. strict is the second argument here but the third
    /// in the rule constructors.
    /// </summary>
    internal void ResolveLicenses(
                    bool directGrants, 
                    bool strict, 
                    bool inheritedGrants, 
                    System.Collections.Generic.List<ProductUsage> usages, 
                    System.Collections.Generic.List<LicenseDefinition> definitions, 
                    System.Collections.Generic.List<LicenseEntry> entries, 
                    bool timedGrants) {
        this.ResolvedEntries.Clear();
        this.StrictMode = strict;
        // InheritedGrantRules gets no usages and receives timedGrants; NetRules and
        // DependencyRules receive directGrants, like DirectGrantRules.
        DirectGrantRules directRules = new DirectGrantRules(this.errorLog, usages, strict, directGrants);
        InheritedGrantRules inheritedRules = new InheritedGrantRules(this.errorLog, inheritedGrants, strict, timedGrants);
        TimedRules timedRules = new TimedRules(this.errorLog, usages, strict, timedGrants);
        NetRules netRules = new NetRules(this.errorLog, usages, strict, directGrants);
        DependencyRules dependencyRules = new DependencyRules(this.errorLog, usages, strict, directGrants);
        // Runs before any rule sees entries, so an entry removed here reaches none of them; the
        // removal changes the caller's own list.
        this.RemoveDefinedEntries(definitions, entries);
        // Each usage gets NhWPA4Rfgc from the first matching definition; AttachOutdatedRecords
        // later compares that string.
        for (int i = 0; i < usages.Count; i++) {
            this.AssignUsageType(definitions, usages[i]);
        }
        
        // The append order fixes positions in ResolvedEntries, which decides pair order in the
        // duplicate pass below.
        this.ResolvedEntries.AddRange(inheritedRules.skTR3KLRaV(definitions, entries));
        this.ResolvedEntries.AddRange(timedRules.moGRirkFyP(definitions, entries));
        this.ResolvedEntries.AddRange(netRules.B54RYrjaLe(definitions, entries));
        this.ResolvedEntries.AddRange(dependencyRules.NdCRxGbZpU(definitions, entries));
        this.ResolvedEntries.AddRange(directRules.fkZRyL4djf(definitions, entries));
        // The scan stops at the first entry carrying 0x1000; if any entry has it, the existing
        // selection is kept as it is.
        bool anyMarked = false;
        for (int i = 0; i < ResolvedEntries.Count && !anyMarked; i++)
        {
            anyMarked |= (ResolvedEntries[i].zJ6mb9EP4L & 0x00001000) != 0;
        }

        if (!anyMarked)
        {
            bool anySelected = false;
            for (int i = 0; i < ResolvedEntries.Count && !anySelected; i++)
            {
                anySelected |= (ResolvedEntries[i].zJ6mb9EP4L & 0x00000001) != 0;
            }
            // Only when no entry has 0x1000 or 0x1 does every entry with 0x400 or 0x800 gain 0x1.
            // Example: flags 0x400, 0x0 and 0x800 become 0x401, 0x0 and 0x801.
            if (!anySelected)
            {
                for (int i = 0; i < ResolvedEntries.Count; i++)
                {
                    if ((ResolvedEntries[i].zJ6mb9EP4L & 0x00000C00) != 0)
                    {
                        ResolvedEntries[i].zJ6mb9EP4L |= 0x00000001;
                    }
                }
            }
        }

        // For every pair sharing mlYPbDB4SC where both still hold 0x1000, each member whose
        // gAfPJZ89Cq() is not DateTime.MinValue loses 0x1000. A member that has lost the bit is
        // skipped in later pairs. So if A is dated and B and C are undated, all sharing one id,
        // only A drops it.
        for (int first = 0; first < this.ResolvedEntries.Count; first++) {
            for (int second = first + 1; second < this.ResolvedEntries.Count; second++) {
                LicenseEntry firstEntry = this.ResolvedEntries[first];
                LicenseEntry secondEntry = this.ResolvedEntries[second];
                if (firstEntry.mlYPbDB4SC == secondEntry.mlYPbDB4SC)
                {
                    if ((firstEntry.zJ6mb9EP4L & 0x00001000) == 0) continue;
                    if ((secondEntry.zJ6mb9EP4L & 0x00001000) == 0) continue;

                    if (firstEntry.gAfPJZ89Cq() != DateTime.MinValue) firstEntry.zJ6mb9EP4L &= 0xFFFFEFFF;
                    if (secondEntry.gAfPJZ89Cq() != DateTime.MinValue) secondEntry.zJ6mb9EP4L &= 0xFFFFEFFF;
                }
            }
        }
    }
    
    /// <summary>
    /// Walks backward so RemoveAt does not shift unvisited items. An entry is compared only with
    /// the first definition whose ab4PBZhLhP() equals its own. It is removed unless both that
    /// definition's lWLPqyXxGj and the entry's VjhP5dBXDO() equal ReadCodeFour(). Entries without
    /// such a definition stay.
    /// </summary>
    private void RemoveDefinedEntries(System.Collections.Generic.List<LicenseDefinition> definitions, System.Collections.Generic.List<LicenseEntry> entries) {
        for (int i = entries.Count - 1; i >= 0; i--) {
            LicenseEntry entry = entries[i];
            for (int j = 0; j < definitions.Count; j++) {
                if (definitions[j].ab4PBZhLhP().Equals(entry.ab4PBZhLhP())) {
                    if (definitions[j].lWLPqyXxGj != EditionResolver.ReadCodeFour() || entry.VjhP5dBXDO() != EditionResolver.ReadCodeFour()) {
                        entries.RemoveAt(i);
                    }
                    // Stops at the first definition with the same key even when nothing was
                    // removed, so later definitions with that key are never consulted.
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Skips definitions with nonzero sccQVdt5la or of type Net. The first remaining definition
    /// that matches through CdIjFTcI8y, on itself or on a JJoQa9Ttf6 child, writes its type, and
    /// the loop stops. With no match, NhWPA4Rfgc keeps its previous value.
    /// </summary>
    private void AssignUsageType(System.Collections.Generic.List<LicenseDefinition> definitions, ProductUsage usage) {
        bool found = false;
        for (int i = 0; i < definitions.Count && !found; i++) {
            LicenseDefinition definition = definitions[i];
            if (definition.sccQVdt5la != 0) {
                continue;
            }
            
            if (definition.lWLPqyXxGj == EditionResolver.Net)
            {
                continue;
            }

            found = definition.CdIjFTcI8y(usage.mlYPbDB4SC, usage.HQhPfMn2d4, usage.dwZPcSA4Eo);
            if (!found) {
                for (int j = 0; j < definition.JJoQa9Ttf6.Count && !found; j++) {
                    LicenseDefinition child = definition.JJoQa9Ttf6[j];
                    found = child.CdIjFTcI8y(usage.mlYPbDB4SC, usage.HQhPfMn2d4, usage.dwZPcSA4Eo);
                }
            }
            if (!found) {
                continue;
            }

            // Stored as the text form of the type number, so any comparison against it must use a
            // string.
            usage.NhWPA4Rfgc = definition.lWLPqyXxGj.ToString();
        }
    }
    
    /// <summary>
    /// Tries each definition in order until one grants. It then sets 0x02000000 if that
    /// definition's type is ReadCodeFour() and 0x40000000 otherwise. Each definition that does not
    /// grant clears both bits (mask 0xBDFFFFFF) before the next is tried, so only the last one
    /// examined counts. An empty definitions list leaves the flags unchanged, and definitions with
    /// nonzero sccQVdt5la never grant.
    /// </summary>
    private void MarkGranted(System.Collections.Generic.List<LicenseDefinition> definitions, LicenseEntry entry, bool includeChildren) {
        bool granted = false;
        for (int i = 0; i < definitions.Count && !granted; i++) {
            LicenseDefinition definition = definitions[i];
            if (definition.sccQVdt5la == 0) {
                // Entries of type ReadCodeFour() or Freeware match any definition through
                // iZLxgMlRyV alone, with no type check; children are tried only when
                // includeChildren is true.
                if (entry.lWLPqyXxGj == EditionResolver.ReadCodeFour() || entry.lWLPqyXxGj == EditionResolver.Freeware)
                {
                    granted = definition.iZLxgMlRyV(entry.mlYPbDB4SC, entry.HQhPfMn2d4, entry.dwZPcSA4Eo);
                    if (!granted && includeChildren) {
                        for (int j = 0; j < definition.JJoQa9Ttf6.Count && !granted; j++) {
                            LicenseDefinition child = definition.JJoQa9Ttf6[j];
                            granted = child.iZLxgMlRyV(entry.mlYPbDB4SC, entry.HQhPfMn2d4, entry.dwZPcSA4Eo);
                        }
                    }
                }
                else if (definition.lWLPqyXxGj != EditionResolver.ReadCodeFour() && definition.lWLPqyXxGj != EditionResolver.Freeware) {
                    // Other entries need a definition that is neither ReadCodeFour() nor Freeware,
                    // an iZLxgMlRyV match, acceptance by lYVxArlHoA and, below, the same
                    // lWLPqyXxGj.
                    granted = definition.iZLxgMlRyV(entry.mlYPbDB4SC, entry.HQhPfMn2d4, entry.dwZPcSA4Eo);
                    if (granted) {
                        granted = definition.lYVxArlHoA(entry);
                    }
                    else if (includeChildren) {
                        for (int j = 0; j < definition.JJoQa9Ttf6.Count && !granted; j++) {
                            LicenseDefinition child = definition.JJoQa9Ttf6[j];
                            granted = child.iZLxgMlRyV(entry.mlYPbDB4SC, entry.HQhPfMn2d4, entry.dwZPcSA4Eo);
                            if (granted) {
                                // A child's match is confirmed by the parent definition's
                                // lYVxArlHoA, not by the child's.
                                granted = definition.lYVxArlHoA(entry);
                            }
                        }
                    }

                    if (granted) {
                        //Type check now, if same then update the flags
                        granted = entry.lWLPqyXxGj == definition.lWLPqyXxGj;
                    }
                }

                // For Net definitions, a non-empty entry key ab4PBZhLhP() must also equal the
                // definition's; an empty key skips this check.
                if (granted && definition.lWLPqyXxGj == EditionResolver.Net) {
                    if (entry.ab4PBZhLhP().Length > 0) {
                        granted = definition.ab4PBZhLhP().Equals(entry.ab4PBZhLhP());
                    }
                }
            }

            if (granted) {
                if (definition.lWLPqyXxGj == EditionResolver.ReadCodeFour()) {
                    entry.zJ6mb9EP4L |= 0x02000000;
                }
                else {
                    entry.zJ6mb9EP4L |= 0x40000000;
                }
            }
            else {
                entry.zJ6mb9EP4L &= 0xBDFFFFFF;
            }
        }
    }
    
    /// <summary>
    /// Covers the entry and its direct X6vmvILAOE children only; grandchildren are not visited.
    /// Children are also tested with includeChildren set to true.
    /// </summary>
    protected void MarkGrantedTree(System.Collections.Generic.List<LicenseDefinition> definitions, LicenseEntry entry) {        
        MarkGranted(definitions, entry, true);
        for (int i = 0; i < entry.X6vmvILAOE.Count; i++) {
            LicenseEntry child = entry.X6vmvILAOE[i];
            MarkGranted(definitions, child, true);
        }
    }
    
    /// <summary>
    /// Sets 0x80000000 on the entry and on each X6vmvILAOE child whose id, HQhPfMn2d4 and
    /// dwZPcSA4Eo all equal some usage. The bit is only added here, never removed, and the first
    /// matching usage ends each search.
    /// </summary>
    protected void FlagExactMatches(System.Collections.Generic.List<ProductUsage> usages, LicenseEntry entry) {
        for (int i = 0; i < usages.Count; i++) {
            ProductUsage usage = usages[i];
            if (entry.mlYPbDB4SC == usage.mlYPbDB4SC && entry.HQhPfMn2d4 == usage.HQhPfMn2d4 && entry.dwZPcSA4Eo == usage.dwZPcSA4Eo) {
                entry.zJ6mb9EP4L |= 0x80000000;
                break;
            }
        }
        for (int i = 0; i < entry.X6vmvILAOE.Count; i++) {
            LicenseEntry child = entry.X6vmvILAOE[i];
            for (int j = 0; j < usages.Count; j++) {
                ProductUsage usage = usages[j];
                if (child.mlYPbDB4SC == usage.mlYPbDB4SC && child.HQhPfMn2d4 == usage.HQhPfMn2d4 && child.dwZPcSA4Eo == usage.dwZPcSA4Eo) {
                    child.zJ6mb9EP4L |= 0x80000000;
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Builds a temporary entry from entry's fGiP08tY6E, rJUPDYUwev, VVKPnpvSB0 and type, and
    /// FindChain collects the entries leading to a granted one. On success every chain member gets
    /// 0x20000000. The entry and every member except the last get 0x10000000.
    /// </summary>
    protected bool TryBuildChain(System.Collections.Generic.List<LicenseDefinition> definitions, System.Collections.Generic.List<LicenseEntry> entries, LicenseEntry entry) {
        bool found = false;
        LicenseEntry baseEntry = new LicenseEntry();
        baseEntry.okemOmkaRr(entry.fGiP08tY6E, entry.rJUPDYUwev, entry.VVKPnpvSB0, entry.lWLPqyXxGj);
        List<LicenseEntry> chain = new List<LicenseEntry>();
        found = this.FindChain(entries, baseEntry, chain, definitions);
        if (found) {
            LicenseEntry parent = null;
            // Links run forward entry -> chain[0] -> chain[1] in ECXmeVcljm and in reverse in
            // ew9mogWMoO. Member-to-member links and back-links are added only if absent, but the
            // entry's link to chain[0] is added on every call. A true result with an empty chain
            // links nothing.
            for (int i = 0; i < chain.Count; i++) {
                chain[i].zJ6mb9EP4L |= 0x20000000;
                if (i == 0) {
                    entry.zJ6mb9EP4L |= 0x10000000;
                    entry.ECXmeVcljm.Add(chain[i]);
                    parent = entry;
                }
                else {
                    chain[i - 1].zJ6mb9EP4L |= 0x10000000;
                    bool linked = false;
                    for (int j = 0; j < chain[i - 1].ECXmeVcljm.Count && !linked; j++) {
                        linked = chain[i - 1].ECXmeVcljm[j] == chain[i];
                    }
                    if (!linked) {
                        chain[i - 1].ECXmeVcljm.Add(chain[i]);
                    }
                    parent = chain[i - 1];
                }
                bool known = false;
                for (int j = 0; j < chain[i].ew9mogWMoO.Count && !known; j++) {
                    known = chain[i].ew9mogWMoO[j] == parent;
                }
                if (!known) {
                    chain[i].ew9mogWMoO.Add(parent);
                }
                for (int j = 0; j < chain[i].ew9mogWMoO.Count && !known; j++)
                {
                    known = chain[i].ew9mogWMoO[j] == parent;
                }
                if (!known)
                {
                    chain[i].ew9mogWMoO.Add(parent);
                }
            }
        }
        return found;
    }
    
    /// <summary>
    /// Depth-first search. MarkGranted runs on target without children; if that sets 0x40000000,
    /// the search succeeds and adds nothing. Otherwise each other entry with the same type, id,
    /// HQhPfMn2d4 and dwZPcSA4Eo is tried. A candidate with zero fGiP08tY6E ends the chain. A
    /// nonzero one is followed by recursing on an entry built by okemOmkaRr from its fGiP08tY6E
    /// fields.
    /// </summary>
    private bool FindChain(System.Collections.Generic.List<LicenseEntry> entries, LicenseEntry target, System.Collections.Generic.List<LicenseEntry> chain, System.Collections.Generic.List<LicenseDefinition> definitions) {
        bool found = false;
        this.MarkGranted(definitions, target, false);
        if ((target.zJ6mb9EP4L & 0x40000000) != 0) {
            found = true;
        }
        else {
            for (int i = 0; i < entries.Count && !found; i++) {
                LicenseEntry candidate = entries[i];
                if (candidate == target) {
                    continue;
                }
                // Candidates whose fOpmfVwuOP equals a fixed resource string are never used as
                // links.
                if (((string)candidate.fOpmfVwuOP).Equals(ResourceStrings.QoWFCKUsRQ(26452)))
                {
                    continue;
                }

                if (target.lWLPqyXxGj != candidate.lWLPqyXxGj) {
                    continue;
                }
                if (target.mlYPbDB4SC != candidate.mlYPbDB4SC || target.HQhPfMn2d4 != candidate.HQhPfMn2d4 || target.dwZPcSA4Eo != candidate.dwZPcSA4Eo) {
                    continue;
                }
                // Setting found here makes the loop condition stop the scan after this candidate.
                if (candidate.fGiP08tY6E == 0) {
                    chain.Add(candidate);                        
                    found = true;
                    continue;
                }
                // The candidate sits in subChain ahead of whatever the recursion adds, so the
                // chain runs from nearest to farthest. A failed branch is discarded and the next
                // candidate is tried. Example: target matches C1 with nonzero fGiP08tY6E, and C1's
                // base matches C2 with zero fGiP08tY6E, giving chain [C1, C2].
                List<LicenseEntry> subChain = new List<LicenseEntry>();
                subChain.Add(candidate);
                LicenseEntry baseEntry = new LicenseEntry();
                baseEntry.okemOmkaRr(candidate.fGiP08tY6E, candidate.rJUPDYUwev, candidate.VVKPnpvSB0, candidate.lWLPqyXxGj);
                found = this.FindChain(entries, baseEntry, subChain, definitions);
                if (found && subChain.Count > 0) {
                    chain.AddRange(subChain);
                }
                subChain.Clear();
            }
        }
        return found;
    }
    
    /// <summary>
    /// Recurses through every ECXmeVcljm descendant but not the entry itself. In strict mode only
    /// 0x20000000 is dropped; otherwise 0xDFFFE3FC also drops 0x1000, 0x800, 0x400, 0x2 and 0x1.
    /// </summary>
    private void ClearChildFlags(LicenseEntry entry) {
        if (entry.ECXmeVcljm != null && entry.ECXmeVcljm.Count > 0) {
            for (int i = 0; i < entry.ECXmeVcljm.Count; i++) {
                LicenseEntry child = entry.ECXmeVcljm[i];
                if (this.StrictMode) {
                    child.zJ6mb9EP4L &= 0xDFFFFFFF;
                }
                else {
                    child.zJ6mb9EP4L &= 0xDFFFE3FC;
                }
                this.ClearChildFlags(child);
            }
        }
    }
    
    /// <summary>
    /// Follows only the first ECXmeVcljm link at each level until reaching an entry with none; an
    /// entry without links is its own end. Returns true when that end has zero fGiP08tY6E.
    /// </summary>
    private bool IsLeafUnversioned(LicenseEntry entry) {
        LicenseEntry current = entry;
        while (current.ECXmeVcljm != null && current.ECXmeVcljm.Count > 0) {
            current = current.ECXmeVcljm[0];
        }
        return current.fGiP08tY6E == 0;
    }
    
    /// <summary>
    /// cO9mauMZIW applies the flags, then 0x00200000 is cleared on every entry in ResolvedEntries.
    /// </summary>
    internal void ApplyFlagsToEntry(LicenseEntry entry, uint flags) {
        entry.cO9mauMZIW(flags, false, true);
        this.ClearTemporaryFlags();
    }
    
    internal void ClearEntryFlags(LicenseEntry entry, uint flags) {
        entry.w2fmp6uQgQ(flags);
        this.ClearTemporaryFlags();
    }
    
    /// <summary>
    /// 0xFFDFFFFF removes only bit 0x00200000; entries outside ResolvedEntries keep it.
    /// </summary>
    internal void ClearTemporaryFlags() {
        for (int i = 0; i < this.ResolvedEntries.Count; i++) {
            this.ResolvedEntries[i].zJ6mb9EP4L &= 0xFFDFFFFF;
        }
    }
    
    /// <summary>
    /// Only usages whose NhWPA4Rfgc equals a fixed resource string take part, and every usage needs
    /// a non-null NhWPA4Rfgc because Equals is called on it. A same-id usage with a lower version
    /// adds a VersionRef to eoMmguZC0D and sets 0x400 on the entry. Example: entry 5.2 (502) is
    /// marked by usage 4.9 (409) but not by usage 5.2.
    /// </summary>
    protected void AttachOutdatedRecords(System.Collections.Generic.List<ProductUsage> usages, LicenseEntry entry) {
        int entryVersion = 100 * entry.HQhPfMn2d4 + entry.dwZPcSA4Eo;
        
        for (int i = 0; i < usages.Count; i++) {
            if (((string)usages[i].NhWPA4Rfgc).Equals(ResourceStrings.QoWFCKUsRQ(1640))) {
                int usageVersion = 100 * usages[i].HQhPfMn2d4 + usages[i].dwZPcSA4Eo;
                if (entry.mlYPbDB4SC == usages[i].mlYPbDB4SC) {
                    if (usageVersion < entryVersion) {
                        entry.eoMmguZC0D.Add(new LicenseEntry.VersionRef(usages[i].HQhPfMn2d4, usages[i].dwZPcSA4Eo, ""));
                        entry.zJ6mb9EP4L |= 0x00000400;
                    }
                }
                else {
                    // A usage with another id is checked against each X6vmvILAOE child of that id.
                    // A usage version at or below the child's sets 0x400 on the entry. Only a
                    // strictly lower one also marks the child and records the VersionRef there.
                    for (int j = 0; j < entry.X6vmvILAOE.Count; j++) {
                        LicenseEntry child = entry.X6vmvILAOE[j];
                        if (child.mlYPbDB4SC == usages[i].mlYPbDB4SC) {
                            int major = child.HQhPfMn2d4;
                            int minor = child.dwZPcSA4Eo;
                            int childVersion = 100 * major + minor;
                            if (usageVersion <= childVersion) {
                                if (usageVersion < childVersion) {
                                    child.zJ6mb9EP4L |= 0x00000400;
                                    child.eoMmguZC0D.Add(new LicenseEntry.VersionRef(usages[i].HQhPfMn2d4, usages[i].dwZPcSA4Eo, ""));
                                }
                                entry.zJ6mb9EP4L |= 0x00000400;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Net entries are left out. Each entry holding 0x400 or 0x800 and lacking 0x20000000 is
    /// compared with other candidates of its type until one resolves it. Which bits resolution
    /// clears depends on 0x01000000 and 0x80000000, as handled below.
    /// </summary>
    protected void PropagateConflicts(System.Collections.Generic.List<LicenseEntry> entries) {
        // The filtered list holds the same entry objects, so flag changes land on the caller's
        // entries.
        System.Collections.Generic.List<LicenseEntry> candidates = this.ExcludeType(entries, EditionResolver.Net);

        for (int i = 0; i < candidates.Count; i++) {
            LicenseEntry entry = candidates[i];
            if ((entry.zJ6mb9EP4L & 0x00000C00) == 0) {
                continue;
            }
            if ((entry.zJ6mb9EP4L & 0x20000000) != 0) {
                continue;
            }
            bool resolved = false;
            for (int j = 0; j < candidates.Count && !resolved; j++) {
                if (i == j) {
                    continue;
                }
                LicenseEntry other = candidates[j];
                if (entry.lWLPqyXxGj != other.lWLPqyXxGj) {
                    continue;
                }
                // An opponent is ignored if it has 0x01000000 without 0x80000000, already has
                // 0x200 or 0x100, or holds neither 0x400 nor 0x800.
                if ((other.zJ6mb9EP4L & 0x01000000) != 0 && (other.zJ6mb9EP4L & 0x80000000) == 0) {
                    continue;
                }
                if ((other.zJ6mb9EP4L & 0x00000200) != 0) {
                    continue;
                }
                if ((other.zJ6mb9EP4L & 0x00000100) != 0) {
                    continue;
                }
                if ((other.zJ6mb9EP4L & 0x00000C00) == 0) {
                    continue;
                }
                // Same id: a lower version marks the entry 0x200, an equal version is settled by
                // fGiP08tY6E below, and a higher one changes nothing. Example: entry 2.1 (201)
                // against other 2.3 (203) gains 0x200.
                if (entry.mlYPbDB4SC == other.mlYPbDB4SC) {
                    int otherVersion = 100 * other.HQhPfMn2d4 + other.dwZPcSA4Eo;
                    int entryVersion = 100 * entry.HQhPfMn2d4 + entry.dwZPcSA4Eo;
                    if (entryVersion < otherVersion) {
                        entry.zJ6mb9EP4L |= 0x00000200;
                    }
                    else if (entryVersion == otherVersion) {
                        // Both have zero fGiP08tY6E: the entry loses 0x1000, 0x800 and 0x400. The
                        // loop goes on unless the entry already held a resolving bit.
                        if (entry.fGiP08tY6E == 0 && other.fGiP08tY6E == 0) {
                            entry.zJ6mb9EP4L &= 0xFFFFE3FF;
                        }
                        else if (entry.fGiP08tY6E != 0 && other.fGiP08tY6E == 0) {
                            // Only the entry has nonzero fGiP08tY6E. If its first-link path ends
                            // unversioned, the entry and its ECXmeVcljm descendants are cleared;
                            // otherwise the opponent alone is cleared.
                            if (this.IsLeafUnversioned(entry)) {
                                entry.zJ6mb9EP4L &= 0xFFFFE3FC;
                                this.ClearChildFlags(entry);
                            }
                            else {
                                other.zJ6mb9EP4L &= 0xFFFFE3FC;
                            }
                        }
                        else if (entry.fGiP08tY6E == 0 && other.fGiP08tY6E != 0) {
                            if (this.IsLeafUnversioned(other)) {
                                other.zJ6mb9EP4L &= 0xFFFFE3FC;
                                this.ClearChildFlags(other);
                            }
                            else {
                                entry.zJ6mb9EP4L &= 0xFFFFE3FC;
                            }
                        }
                        else if (entry.fGiP08tY6E != 0 && other.fGiP08tY6E != 0) {
                            // Both are nonzero. An entry whose mlYPbDB4SC equals its own
                            // fGiP08tY6E loses only to a like opponent with a higher 100 *
                            // rJUPDYUwev + VVKPnpvSB0. Any other entry is cleared by such an
                            // opponent, and otherwise loses just 0x1000.
                            if (entry.mlYPbDB4SC == entry.fGiP08tY6E) {
                                if (other.mlYPbDB4SC == other.fGiP08tY6E) {
                                    int entryBuild = 100 * entry.rJUPDYUwev + entry.VVKPnpvSB0;
                                    int otherBuild = 100 * other.rJUPDYUwev + other.VVKPnpvSB0;
                                    if (entryBuild < otherBuild) {
                                        entry.zJ6mb9EP4L &= 0xFFFFE3FC;
                                    }
                                }
                            }
                            else {
                                if (other.mlYPbDB4SC == other.fGiP08tY6E) {
                                    entry.zJ6mb9EP4L &= 0xFFFFE3FC;
                                }
                                else {
                                    entry.zJ6mb9EP4L &= 0xFFFFEFFF;
                                }
                            }
                        }
                    }
                }
                else {
                    // Different id: each X6vmvILAOE child of the opponent that has the entry's id
                    // sets 0x200 when the entry's version is lower and 0x4000 when it is equal.
                    for (int k = 0; k < other.X6vmvILAOE.Count; k++) {
                        LicenseEntry otherChild = other.X6vmvILAOE[k];
                        int childVersion = 100 * otherChild.HQhPfMn2d4 + otherChild.dwZPcSA4Eo;
                        int entryVersion = 100 * entry.HQhPfMn2d4 + entry.dwZPcSA4Eo;
                        if (entry.mlYPbDB4SC == otherChild.mlYPbDB4SC) {
                            if (entryVersion < childVersion) {
                                entry.zJ6mb9EP4L |= 0x00000200;
                            }
                            else {
                                if (entryVersion == childVersion) {
                                    entry.zJ6mb9EP4L |= 0x00004000;
                                }
                            }
                        }
                    }
                }
                // 0x200 or 0x4000 ends the search for this entry. With 0x01000000 and 0x80000000,
                // the entry drops 0x400 and 0x1000 and records the opponent. With 0x01000000
                // alone, 0xFFFFF3FE drops 0x800, 0x400 and 0x1 and records nothing. Without
                // 0x01000000, it records the opponent and gains 0x2.
                if ((entry.zJ6mb9EP4L & 0x00000200) > 0 || (entry.zJ6mb9EP4L & 0x4000) != 0) {
                    resolved = true;
                    if ((entry.zJ6mb9EP4L & 0x01000000) != 0) {
                        if ((entry.zJ6mb9EP4L & 0x80000000) != 0) {
                            entry.zJ6mb9EP4L &= 0xFFFFFBFF;
                            entry.zJ6mb9EP4L &= 0xFFFFEFFF;
                            // The opponent's w33my4pJDp must be an XmlNode with a Name attribute,
                            // or the cast or lookup throws.
                            entry.hkVmhNR7ZK.Add(new LicenseEntry.VersionRef(other.HQhPfMn2d4, other.dwZPcSA4Eo, ((XmlNode)other.w33my4pJDp).Attributes[XmlAttributeNames.Name].Value));
                        }
                        else {
                            entry.zJ6mb9EP4L &= 0xFFFFF3FE;
                        }
                    }
                    else {
                        entry.zJ6mb9EP4L &= 0xFFFFFBFF;
                        entry.zJ6mb9EP4L &= 0xFFFFEFFF;
                        entry.hkVmhNR7ZK.Add(new LicenseEntry.VersionRef(other.HQhPfMn2d4, other.dwZPcSA4Eo, ((XmlNode)other.w33my4pJDp).Attributes[XmlAttributeNames.Name].Value));
                        entry.zJ6mb9EP4L |= 0x00000002;
                    }
                }
                else if ((entry.zJ6mb9EP4L & 0x00000100) != 0) {
                    // An entry already holding 0x100 is resolved by the first eligible opponent,
                    // even if no comparison above applied.
                    resolved = true;
                    entry.zJ6mb9EP4L &= 0xFFFFFBFF;
                    entry.zJ6mb9EP4L &= 0xFFFFEFFF;
                    entry.hkVmhNR7ZK.Add(new LicenseEntry.VersionRef(other.HQhPfMn2d4, other.dwZPcSA4Eo, ((XmlNode)other.w33my4pJDp).Attributes[XmlAttributeNames.Name].Value));
                }
                // When the entry was resolved and the opponent still holds 0x1000, the opponent
                // gains 0x2000.
                if (resolved) {
                    if ((entry.zJ6mb9EP4L & 0x00000200) > 0 || (entry.zJ6mb9EP4L & 0x00004000) > 0 || (entry.zJ6mb9EP4L & 0x00000100) != 0) {
                        if ((other.zJ6mb9EP4L & 0x00001000) != 0) {
                            other.zJ6mb9EP4L |= 0x00002000;
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Returns a new list in the original order with the same entry objects, minus those of the
    /// given type; an empty input gives an empty list.
    /// </summary>
    private System.Collections.Generic.List<LicenseEntry> ExcludeType(System.Collections.Generic.List<LicenseEntry> entries, int type) {
        List<LicenseEntry> result = new List<LicenseEntry>();
        for (int i = 0; i < entries.Count; i++) {
            if (entries[i].lWLPqyXxGj != type) {                
                result.Add(entries[i]);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Returns the first index holding the highest 100 * KkpuyFj0sP + GUIuu3NoDw, so ties keep the
    /// earlier item. An empty list also yields 0, so callers must check Count before indexing.
    /// </summary>
    private int IndexOfHighestVersion(System.Collections.Generic.List<LicenseEntry.VersionRef> versions) {
        int highest = 0;
        for (int i = 1; i < versions.Count; i++) {
            if (100 * versions[highest].KkpuyFj0sP + versions[highest].GUIuu3NoDw < 100 * versions[i].KkpuyFj0sP + versions[i].GUIuu3NoDw) {
                highest = i;
            }
        }
        return highest;
    }
    
    /// <summary>
    /// Rebuilds ResolvedEntries from definitions; a null list leaves it empty. After AllocateCounts
    /// sorts and links the entries, each one holding 0x20000000 gains 0x2, and those not of type
    /// Net also lose 0x1. Every other entry gains 0x1.
    /// </summary>
    internal void BuildLicenseEntries(System.Collections.Generic.List<LicenseDefinition> definitions) {
        this.ResolvedEntries.Clear();
        if (definitions == null) {
            return;
        }

        for (int i = 0; i < definitions.Count; i++) {
            LicenseDefinition definition = definitions[i];
            // Skips definitions whose Co is below 3 and those of type Freeware, ReadCodeSix() or
            // ReadCodeFour().
            if (definition.Co < 3) {
                continue;
            }
            if (definition.lWLPqyXxGj == EditionResolver.Freeware) {
                continue;
            }
            if (definition.lWLPqyXxGj == EditionResolver.ReadCodeSix()) {
                continue;
            }
            if (definition.lWLPqyXxGj == EditionResolver.ReadCodeFour()) {
                continue;
            }

            LicenseEntry entry = new LicenseEntry(definition);
            this.ResolvedEntries.Add(entry);
        }
        // AllocateCounts sorts ResolvedEntries in place, so afterwards positions no longer follow
        // the definitions list.
        this.AllocateCounts(this.ResolvedEntries);
        for (int i = 0; i < this.ResolvedEntries.Count; i++) {
            LicenseEntry entry = this.ResolvedEntries[i];
            if ((entry.zJ6mb9EP4L & 0x20000000) != 0) {
                if (entry.lWLPqyXxGj != EditionResolver.Net){
                    entry.zJ6mb9EP4L &= 0xFFFFFFFE;
                    entry.zJ6mb9EP4L |= 0x00000002;
                }
                else {
                    entry.zJ6mb9EP4L |= 0x00000002;
                }
            }
            else {
                entry.zJ6mb9EP4L |= 1;
            }
        }
    }
    
    /// <summary>
    /// When the entry holds every bit of requiredMask and none of blockingMask, clearMask is
    /// removed. The same test then repeats on each ew9mogWMoO entry, the entries that drew from
    /// this one. A zero requiredMask always passes, a zero blockingMask never blocks, and a failing
    /// entry stops its branch.
    /// </summary>
    internal void UpdateFlagsRecursive(LicenseEntry entry, uint clearMask, uint requiredMask, uint blockingMask) {
        if ((entry.zJ6mb9EP4L & requiredMask) == requiredMask) {
            bool clear = (entry.zJ6mb9EP4L & blockingMask) == 0;
            if (clear) {
                entry.zJ6mb9EP4L &= ~clearMask;
                for (int i = 0; i < entry.ew9mogWMoO.Count; i++) {
                    this.UpdateFlagsRecursive(entry.ew9mogWMoO[i], clearMask, requiredMask, blockingMask);
                }
            }
        }
    }
    
    /// <summary>
    /// Like UpdateFlagsRecursive, but walks ECXmeVcljm and tests only the linked entries, never the
    /// starting entry; each child that passes is cleared and then searched in turn.
    /// </summary>
    internal void UpdateFlagsInList(LicenseEntry entry, uint clearMask, uint requiredMask, uint blockingMask) {
        for (int i = 0; i < entry.ECXmeVcljm.Count; i++) {
            LicenseEntry child = entry.ECXmeVcljm[i];
            bool required = (child.zJ6mb9EP4L & requiredMask) == requiredMask;
            if (!required) {
                continue;
            }
            bool clear = (child.zJ6mb9EP4L & blockingMask) == 0;
            if (clear) {
                child.zJ6mb9EP4L &= ~clearMask;
                this.UpdateFlagsInList(child, clearMask, requiredMask, blockingMask);
            }
        }
    }
    
    /// <summary>
    /// Acts only on entries holding 0x400 or 0x800; any other entry returns false unchanged.
    /// </summary>
    internal bool EvaluateEntry(LicenseEntry entry, bool select) {
        bool result = false;
        if ((entry.zJ6mb9EP4L & 0x00000C00) != 0) {
            if (select) {
                // Selecting sets 0x1000. An entry with ECXmeVcljm links also passes 0x1800 to
                // cO9mauMZIW and returns true; an entry without links keeps the bit but returns
                // false.
                entry.zJ6mb9EP4L |= 0x00001000;
                if (entry.ECXmeVcljm.Count > 0) {
                    result = true;
                    this.ApplyFlagsToEntry(entry, 0x00001800);
                }
            }
            else {
                // Deselecting first clears 0x1000 on the entry and every ew9mogWMoO descendant
                // unconditionally. It then clears 0x800 along the same links where 0x01000000 is
                // set and neither 0x80000000 nor 0x400 is.
                this.UpdateFlagsRecursive(entry, 0x00001000, 0x00000000, 0x00000000);
                this.UpdateFlagsRecursive(entry, 0x00000800, 0x01000000, 0x80000400);
                // An entry holding 0x20000000 and 0x01000000 without 0x80000000 loses 0x800, even
                // if the walk above spared it because of 0x400.
                if ((entry.zJ6mb9EP4L & 0x20000000) != 0 && (entry.zJ6mb9EP4L & 0x01000000) != 0 && (entry.zJ6mb9EP4L & 0x80000000) == 0) {
                    entry.zJ6mb9EP4L &= 0xFFFFF7FF;
                }
                // Then the ECXmeVcljm side: with 0x80000000, every linked descendant loses both
                // 0x1000 and 0x800. Without it, only descendants with 0x01000000 lose 0x1000, and
                // those that also lack 0x80000000 and 0x400 lose 0x800.
                if ((entry.zJ6mb9EP4L & 0x01000000) != 0) {
                    if ((entry.zJ6mb9EP4L & 0x80000000) != 0) {
                        this.UpdateFlagsInList(entry, 0x00001800, 0x00000000, 0x00000000);
                    }
                    else {
                        this.UpdateFlagsInList(entry, 0x00001000, 0x01000000, 0x00000000);
                        this.UpdateFlagsInList(entry, 0x00000800, 0x01000000, 0x80000400);
                    }
                }
                result = true;
            }
        }
        return result;
    }
    
    /// <summary>
    /// Always returns true. Selecting sets 0x1000, hands 0x1000 to w2fmp6uQgQ and then clears
    /// 0x00200000 across ResolvedEntries. Deselecting clears 0x1000 on the entry and,
    /// unconditionally, on every ECXmeVcljm descendant.
    /// </summary>
    internal bool CheckEntryStatus(LicenseEntry entry, bool select) {
        bool result = false;
        
        if (select) {
            entry.zJ6mb9EP4L |= 0x00001000;
            this.ClearEntryFlags(entry, 0x00001000);
            result = true;
        }
        else {
            entry.zJ6mb9EP4L &= 0xFFFFEFFF;
            result = true;
            this.UpdateFlagsInList(entry, 0x00001000, 0x00000000, 0x00000000);
        }
        return result;
    }
    
    /// <summary>
    /// Adds an entry for each definition with zero sccQVdt5la and no SPPjkq0jX8() bit in
    /// pXeQU7O5I3. CollectRestrictedDefinitions takes exactly the opposite set, so each definition
    /// goes to exactly one of them. Neither method clears the target list first.
    /// </summary>
    internal void CollectPlainDefinitions(System.Collections.Generic.List<LicenseDefinition> definitions, System.Collections.Generic.List<LicenseEntry> entries) {
        for (int i = 0; i < definitions.Count; i++) {
            LicenseDefinition definition = definitions[i];
            if (definition.sccQVdt5la == 0 && (definition.pXeQU7O5I3 & LicenseDefinition.SPPjkq0jX8()) == 0) {
                entries.Add(new LicenseEntry(definition));
            }
        }
    }
    
    internal void CollectRestrictedDefinitions(System.Collections.Generic.List<LicenseDefinition> definitions, System.Collections.Generic.List<LicenseEntry> entries) {
        for (int i = 0; i < definitions.Count; i++) {
            LicenseDefinition definition = definitions[i];
            if (definition.sccQVdt5la != 0 || (definition.pXeQU7O5I3 & LicenseDefinition.SPPjkq0jX8()) != 0) {
                entries.Add(new LicenseEntry(definition));
            }
        }
    }
    
    /// <summary>
    /// Sorts entries in place with EntryComparer, then repeats passes until every entry is settled
    /// or a pass changes nothing. Entries failing byMxvQOpB7 or Bh4mUw9jxD settle at once. The rest
    /// draw counts from settled providers that ItrmBYdXy0 accepts.
    /// </summary>
    internal void AllocateCounts(System.Collections.Generic.List<LicenseEntry> entries) {
        bool finished = false;
        // Starts all false, so its indices line up with the sorted order used below.
        bool[] settled = new bool[entries.Count];
        EntitlementResolver.EntryComparer comparer = new EntitlementResolver.EntryComparer();
        entries.Sort(comparer);
        do {
            bool changed = false;
            bool allSettled;
            for (int i = 0; i < entries.Count; i++) {
                LicenseEntry entry = entries[i];
                if (settled[i]) {
                    continue;
                }
                if (!entry.byMxvQOpB7()) {
                    settled[i] = changed = true;
                    continue;
                }
                if (!entry.Bh4mUw9jxD()) {
                    settled[i] = changed = true;
                    continue;
                }
                // An entry stops looking for providers once it is settled. Providers settled
                // earlier in the same pass, including entries just filled, can serve later
                // entries, so sort order decides who draws first.
                for (int j = 0; j < entries.Count && !settled[i]; j++) {
                    LicenseEntry provider = entries[j];
                    if (i == j) {
                        continue;
                    }
                    if (!settled[j]) {
                        continue;
                    }
                    if (!provider.ItrmBYdXy0(entry)) {
                        continue;
                    }
                    // Links are recorded before the transfer, so they exist even when the provider
                    // has nothing left to give.
                    provider.ew9mogWMoO.Add(entry);
                    entry.ECXmeVcljm.Add(provider);
                    // Takes the smaller of the provider's remaining gc9mA2Kk1T and the shortfall.
                    // Example: an entry with z4XPIIsPkQ 5 and gc9mA2Kk1T 2 meets a provider
                    // holding 4. Three move, the entry reaches 5 and settles, and the provider
                    // keeps 1.
                    int missing = entry.z4XPIIsPkQ - entry.gc9mA2Kk1T;
                    int granted = Math.Min(provider.gc9mA2Kk1T, missing);
                    if (granted > 0) {
                        entry.gc9mA2Kk1T += granted;
                        entry.zJ6mb9EP4L |= 0x10000000;
                        provider.gc9mA2Kk1T -= granted;
                        provider.zJ6mb9EP4L |= 0x20000000;
                        changed = true;
                        if (entry.gc9mA2Kk1T == entry.z4XPIIsPkQ) {
                            settled[i] = true;
                        }
                    }
                }
            }
            allSettled = true;
            for (int k = 0; k < settled.Length && allSettled; k++) {
                allSettled &= settled[k];
            }

            // Equivalent to allSettled || !changed: a pass with no transfer and no new settlement
            // ends the loop, even with entries still unsettled.
            finished = allSettled || (!allSettled && !changed);
        } while (!finished);
    }
    
    /// <summary>
    /// Walks backward so removals do not skip items. Keeps entries whose gc9mA2Kk1T reached
    /// z4XPIIsPkQ or that hold 0x20000000. Each other entry is removed from its providers'
    /// ew9mogWMoO lists and dropped, while its own ECXmeVcljm list is left as it was.
    /// </summary>
    internal void RemoveUnfulfilled(System.Collections.Generic.List<LicenseEntry> entries) {
        for (int i = entries.Count - 1; i >= 0; i--) {
            LicenseEntry entry = entries[i];
            if (entry.gc9mA2Kk1T >= entry.z4XPIIsPkQ || (entry.zJ6mb9EP4L & 0x20000000) != 0) {
                continue;
            }
            for (int j = 0; j < entry.ECXmeVcljm.Count; j++) {
                LicenseEntry provider = entry.ECXmeVcljm[j];
                for (int k = provider.ew9mogWMoO.Count - 1; k >= 0; k--) {
                    if (provider.ew9mogWMoO[k] == entry) {
                        provider.ew9mogWMoO.RemoveAt(k);
                    }
                }
            }
            entries.RemoveAt(i);
        }
    }
    
    /// <summary>
    /// Works in two phases. Entries of type Multiple with a set hAZP6wYODm go to a timed list
    /// ordered by PnsP98MVhg. The rest merge into the first group that accepts them, or into a new
    /// group. Timed entries then merge against all groups, including those just created.
    /// </summary>
    internal void MergeIntoGroups(System.Collections.Generic.List<LicenseEntry> entries, System.Collections.Generic.List<LicenseGroup> groups) {
        List<LicenseEntry> timedEntries = new List<LicenseEntry>();
        List<LicenseEntry> otherEntries = new List<LicenseEntry>();
        for (int i = 0; i < entries.Count; i++) {
            LicenseEntry entry = entries[i];
            if (entry.VjhP5dBXDO() == EditionResolver.Multiple && entry.hAZP6wYODm != DateTime.MinValue) {
                int position = 0;
                // Insertion keeps PnsP98MVhg ascending; equal values go after existing ones, so
                // input order is kept among ties.
                for (position = 0; position < timedEntries.Count; position++) {
                    if (entry.PnsP98MVhg < timedEntries[position].PnsP98MVhg) {
                        break;
                    }
                }
                timedEntries.Insert(position, entry);
            }
            else {
                otherEntries.Add(entry);
            }
        }
        
        for (int i = 0; i < otherEntries.Count; i++) {
            LicenseEntry entry = otherEntries[i];
            bool merged = false;
            for (int j = 0; j < groups.Count && !merged; j++) {
                LicenseGroup group = groups[j];
                // An undated group takes only undated entries that P5YmlWEMoK accepts, adding both
                // gc9mA2Kk1T and z4XPIIsPkQ to its totals.
                if (group.PnsP98MVhg == DateTime.MinValue) {
                    if (entry.PnsP98MVhg == DateTime.MinValue) {
                        if (group.P5YmlWEMoK(entry)) {
                            group.MXjm1Mon7h += entry.gc9mA2Kk1T;
                            group.z4XPIIsPkQ += entry.z4XPIIsPkQ;
                            group.j6emkI2u4d.Add(entry);
                            merged = true;
                        }
                    }
                }
                else {
                    if (entry.PnsP98MVhg != DateTime.MinValue) {
                        // A dated entry meeting a dated group of type Multiple counts as merged
                        // without being added to the group or changing its totals.
                        if (group.VjhP5dBXDO() == EditionResolver.Multiple) {
                            merged = true;
                        }
                        else if (group.VjhP5dBXDO() == EditionResolver.Net) {
                            if (group.tDcmCwX7Qe(entry)) {
                                // Net group with an identical span: the group keeps the higher of
                                // the two versions and adds the entry's counts.
                                if (group.hAZP6wYODm == entry.hAZP6wYODm && group.PnsP98MVhg == entry.PnsP98MVhg) {
                                    if (group.HQhPfMn2d4 < entry.HQhPfMn2d4) {
                                        group.HQhPfMn2d4 = entry.HQhPfMn2d4;
                                        group.dwZPcSA4Eo = entry.dwZPcSA4Eo;
                                    }
                                    else if (group.HQhPfMn2d4 == entry.HQhPfMn2d4) {
                                        if (group.dwZPcSA4Eo < entry.dwZPcSA4Eo) {
                                            group.dwZPcSA4Eo = entry.dwZPcSA4Eo;
                                        }
                                    }
                                    group.MXjm1Mon7h += entry.gc9mA2Kk1T;
                                    group.z4XPIIsPkQ += entry.z4XPIIsPkQ;
                                    group.j6emkI2u4d.Add(entry);
                                    merged = true;
                                }
                                else if (group.hAZP6wYODm.AddDays(1) == entry.PnsP98MVhg) {
                                    if (group.MXjm1Mon7h == entry.gc9mA2Kk1T) {
                                        if (group.HQhPfMn2d4 < entry.HQhPfMn2d4) {
                                            group.HQhPfMn2d4 = entry.HQhPfMn2d4;
                                            group.dwZPcSA4Eo = entry.dwZPcSA4Eo;
                                        }
                                        else if (group.HQhPfMn2d4 == entry.HQhPfMn2d4) {
                                            if (group.dwZPcSA4Eo < entry.dwZPcSA4Eo) {
                                                group.dwZPcSA4Eo = entry.dwZPcSA4Eo;
                                            }
                                        }
                                        group.hAZP6wYODm = group.hAZP6wYODm < entry.hAZP6wYODm ? entry.hAZP6wYODm : group.hAZP6wYODm;
                                        group.PnsP98MVhg = group.PnsP98MVhg > entry.PnsP98MVhg ? entry.PnsP98MVhg : group.PnsP98MVhg;
                                        // aN7PlY961U is the whole days from start to end plus one.
                                        // Example: a start at day 0 and an end at day 19 give 20,
                                        // and mWOP1rs2SW becomes day 20.
                                        group.aN7PlY961U = group.hAZP6wYODm.AddDays(1).Subtract(group.PnsP98MVhg).Days;
                                        group.mWOP1rs2SW = group.hAZP6wYODm.AddDays(1);
                                        group.j6emkI2u4d.Add(entry);
                                        merged = true;
                                    }
                                }
                            }
                        }
                        else {
                            // Other dated groups that tDcmCwX7Qe accepts widen to cover both spans
                            // and take the higher version, but their totals stay unchanged.
                            if (group.tDcmCwX7Qe(entry)) {
                                if (group.HQhPfMn2d4 < entry.HQhPfMn2d4) {
                                    group.HQhPfMn2d4 = entry.HQhPfMn2d4;
                                    group.dwZPcSA4Eo = entry.dwZPcSA4Eo;
                                }
                                else if (group.HQhPfMn2d4 == entry.HQhPfMn2d4) {
                                    if (group.dwZPcSA4Eo < entry.dwZPcSA4Eo) {
                                        group.dwZPcSA4Eo = entry.dwZPcSA4Eo;
                                    }
                                }
                                group.hAZP6wYODm = group.hAZP6wYODm < entry.hAZP6wYODm ? entry.hAZP6wYODm : group.hAZP6wYODm;
                                group.PnsP98MVhg = group.PnsP98MVhg > entry.PnsP98MVhg ? entry.PnsP98MVhg : group.PnsP98MVhg;
                                group.aN7PlY961U = group.hAZP6wYODm.AddDays(1).Subtract(group.PnsP98MVhg).Days;
                                group.mWOP1rs2SW = group.hAZP6wYODm.AddDays(1);
                                group.j6emkI2u4d.Add(entry);
                                merged = true;
                            }
                        }
                    }
                }
            }
            
            // A new group is seeded by H4LxKU25hG; here only MXjm1Mon7h is set, from gc9mA2Kk1T.
            if (!merged) {
                LicenseGroup newGroup = new LicenseGroup();
                newGroup.H4LxKU25hG(entry);
                newGroup.MXjm1Mon7h = entry.gc9mA2Kk1T;
                newGroup.j6emkI2u4d.Add(entry);
                groups.Add(newGroup);
            }
        }
        for (int i = 0; i < timedEntries.Count; i++) {
            LicenseEntry entry = timedEntries[i];
            bool merged = false;
            for (int j = 0; j < groups.Count && !merged; j++) {
                LicenseGroup group = groups[j];
                // A timed entry merges only when both it and the group are dated; otherwise it
                // tries the next group and may end up in a new one.
                if (group.P5YmlWEMoK(entry)) {
                    if (entry.PnsP98MVhg != DateTime.MinValue && group.PnsP98MVhg != DateTime.MinValue) {
                        // Counts whole days from the entry's start to the group's end plus one. A
                        // value below 2 means the entry starts no earlier than the group's last
                        // day. Example: a group ending day 9 and an entry starting day 10 give 0.
                        if ((group.hAZP6wYODm.AddDays(1) - entry.PnsP98MVhg).Days < 2) {
                            // With equal counts, the group's end becomes the entry's end and
                            // aN7PlY961U counts days from now. With unequal counts, the entry is
                            // still added below but the span stays unchanged.
                            if (group.MXjm1Mon7h == entry.gc9mA2Kk1T) {
                                group.hAZP6wYODm = entry.hAZP6wYODm;
                                group.aN7PlY961U = group.hAZP6wYODm.AddDays(1).Subtract(System.DateTime.Now).Days;
                                group.mWOP1rs2SW = group.hAZP6wYODm.AddDays(1);
                            }
                        }
                        else {
                            // Overlapping: the group takes the earlier start and the earlier end.
                            // It adds the entry's counts only when now lies between the entry's
                            // start and that end.
                            group.PnsP98MVhg = group.PnsP98MVhg < entry.PnsP98MVhg ? group.PnsP98MVhg : entry.PnsP98MVhg;
                            group.hAZP6wYODm = group.hAZP6wYODm < entry.hAZP6wYODm ? group.hAZP6wYODm : entry.hAZP6wYODm;
                            group.mWOP1rs2SW = group.hAZP6wYODm.AddDays(1);
                            DateTime now = System.DateTime.Now;
                            if (entry.PnsP98MVhg <= now && now <= group.hAZP6wYODm) {
                                group.MXjm1Mon7h += entry.gc9mA2Kk1T;
                                group.z4XPIIsPkQ += entry.z4XPIIsPkQ;
                            }
                            group.aN7PlY961U = group.hAZP6wYODm.AddDays(1).Subtract(DateTime.Now).Days;
                        }
                        // Reached from both branches, so a timed entry joins the first accepting
                        // dated group even when no dates or counts changed.
                        group.j6emkI2u4d.Add(entry);
                        merged = true;
                    }
                }
            }
            if (!merged) {
                LicenseGroup newGroup = new LicenseGroup();
                newGroup.H4LxKU25hG(entry);
                newGroup.MXjm1Mon7h = entry.gc9mA2Kk1T;
                newGroup.j6emkI2u4d.Add(entry);
                groups.Add(newGroup);
            }
        }
    }
    
    /// <summary>
    /// Casts document to XmlDocument and reads every node matched by XmlAttributeNames.L under the
    /// root element. A null document gives an empty list. Any exception ends the read silently and
    /// returns the entries parsed so far; a node that fails is not added.
    /// </summary>
    internal static System.Collections.Generic.List<LicenseEntry> LoadDefinitions(object document, object dateParser) {
        List<LicenseEntry> result = new List<LicenseEntry>();
        try {
            if (document != null) {
                XmlNodeList nodes = ((XmlDocument)document).DocumentElement.SelectNodes(XmlAttributeNames.L);
                if (nodes != null) {
                    for (int i = 0; i < nodes.Count; i++) {
                        LicenseEntry entry = new LicenseEntry();
                        EntitlementResolver.ReadNodeInto(nodes[i], entry, dateParser, true);
                        result.Add(entry);
                    }
                }
            }
        }
        catch {
        }
        return result;
    }
    
    /// <summary>
    /// Reads one XML element into target, which must be both a ProductUsage and a LicenseEntry,
    /// since both casts run. Name, ID, MV, SV, BID, BMV, BSV, LN, TypeID, Msg, Days, Date and the
    /// I0BNCSp7g2() attribute are required, and reading a missing one throws. A null node does
    /// nothing.
    /// </summary>
    internal static void ReadNodeInto(object node, object target, object dateParser, bool useCalendarDates) {
        if (node == null) {
            return;
        }
        XmlNode source = (XmlNode)node;
        ProductUsage usage = (ProductUsage)target;
        LicenseEntry entry = (LicenseEntry)target;
        usage.m_Name = source.Attributes[XmlAttributeNames.Name].Value;
        usage.mlYPbDB4SC = ParseInt(source.Attributes[XmlAttributeNames.ID].Value);
        usage.HQhPfMn2d4 = ParseInt(source.Attributes[XmlAttributeNames.MV].Value);
        usage.dwZPcSA4Eo = ParseInt(source.Attributes[XmlAttributeNames.SV].Value);
        usage.fGiP08tY6E = ParseInt(source.Attributes[XmlAttributeNames.BID].Value);
        usage.rJUPDYUwev = ParseInt(source.Attributes[XmlAttributeNames.BMV].Value);
        usage.VVKPnpvSB0 = ParseInt(source.Attributes[XmlAttributeNames.BSV].Value);
        usage.d5sPVMNKGd(source.Attributes[XmlAttributeNames.LN].Value);
        usage.lWLPqyXxGj = ParseInt(source.Attributes[XmlAttributeNames.TypeID].Value);
        entry.tj0mn5QRYc = source.Attributes[XmlAttributeNames.Msg].Value;
        usage.XfwPvAP5UE = ParseInt(source.Attributes[XmlAttributeNames.Days].Value);
        usage.K2PPSv2rWN = source.Attributes[XmlAttributeNames.Date].Value;
        usage.XaoPepFkGr = source.Attributes[XmlAttributeNames.I0BNCSp7g2()].Value;
        // z4XPIIsPkQ comes from LicUsers when present, giving 0 if that text is blank or
        // non-numeric. Otherwise it comes from User, or is -1 when neither attribute exists.
        int userCount = -1;
        if (source.Attributes[XmlAttributeNames.User] != null) {
            userCount = ParseInt(source.Attributes[XmlAttributeNames.User].Value);
        }
        if (source.Attributes[XmlAttributeNames.LicUsers] != null) {
            usage.z4XPIIsPkQ = ParseIntOrZero(source.Attributes[XmlAttributeNames.LicUsers].Value);
        }
        else {
            usage.z4XPIIsPkQ = userCount;
        }
        // RT uses int.Parse, so a non-numeric value throws; a missing or empty RT gives 0.
        if (source.Attributes[XmlAttributeNames.RT] != null && source.Attributes[XmlAttributeNames.RT].Value.Length > 0) {
            usage.bq7PK6QB40 = int.Parse(source.Attributes[XmlAttributeNames.RT].Value);
        }
        else {
            usage.bq7PK6QB40 = 0;
        }
        // Without ErrFlag, a fixed resource string is parsed instead; int.Parse throws if the
        // chosen text is not an integer.
        string errorFlag = source.Attributes[XmlAttributeNames.ErrFlag] != null
            ? source.Attributes[XmlAttributeNames.ErrFlag].Value
            : (string)ResourceStrings.QoWFCKUsRQ(1640);
        entry.Gt8mDRycDo = int.Parse(errorFlag);
        entry.x7PmIOxMcB = source.Attributes[XmlAttributeNames.he3N69u18m()] != null ? source.Attributes[XmlAttributeNames.he3N69u18m()].Value : "";
        // Each child node must be an element with ID, MV and SV attributes; it becomes an
        // X6vmvILAOE entry holding only those three numbers.
        if (source.ChildNodes != null) {
            for (int i = 0; i < source.ChildNodes.Count; i++) {
                XmlNode child = source.ChildNodes[i];
                LicenseEntry childEntry = new LicenseEntry();
                childEntry.mlYPbDB4SC = ParseInt(child.Attributes[XmlAttributeNames.ID].Value);
                childEntry.HQhPfMn2d4 = ParseIntOrZero(child.Attributes[XmlAttributeNames.MV].Value);
                childEntry.dwZPcSA4Eo = ParseIntOrZero(child.Attributes[XmlAttributeNames.SV].Value);
                entry.X6vmvILAOE.Add(childEntry);
            }
        }
        // Dates are read only when both date attributes exist; otherwise PnsP98MVhg and hAZP6wYODm
        // keep their prior values.
        if (source.Attributes[XmlAttributeNames.RbwN5tdFj6()] == null || source.Attributes[XmlAttributeNames.h2sNx79HOg()] == null) {
            return;
        }
        string start = source.Attributes[XmlAttributeNames.RbwN5tdFj6()].Value;
        string end = source.Attributes[XmlAttributeNames.h2sNx79HOg()].Value;
        // useCalendarDates selects A0wUR800sk rather than cBKUmOHcMZ on the DateParser;
        // LoadDefinitions always passes true.
        if (useCalendarDates) {
            usage.PnsP98MVhg = ((DateParser)dateParser).A0wUR800sk(start);
            usage.hAZP6wYODm = ((DateParser)dateParser).A0wUR800sk(end);
        }
        else {
            usage.PnsP98MVhg = ((DateParser)dateParser).cBKUmOHcMZ(start);
            usage.hAZP6wYODm = ((DateParser)dateParser).cBKUmOHcMZ(end);
        }
    }
    
    /// <summary>
    /// Returns 0 for null, empty text, a fixed resource string, or anything int.TryParse rejects,
    /// so bad text never throws. Example: "42" gives 42 and "abc" gives 0. value must be a string
    /// or null for the cast to succeed.
    /// </summary>
    internal static int ParseIntOrZero(object value) {
        int result = 0;
        bool parse = value != null && ((string)value).Length > 0 && !((string)value).Equals(ResourceStrings.QoWFCKUsRQ(2056));
        if (parse) {
            int parsed;
            if (int.TryParse((string)value, out parsed)) {
                result = parsed;
            }
        }
        return result;
    }
    
    /// <summary>
    /// Runs AppBootstrap.Initialize, the same call EntryComparer's constructor makes.
    /// </summary>
    internal static void InitializeStatics() {
        Startup.AppBootstrap.Initialize();
    }
    
    /// <summary>
    /// Gives the same result as ParseIntOrZero, so attributes read through it become 0 on bad text
    /// instead of throwing.
    /// </summary>
    internal static int ParseInt(object value) {
        return ParseIntOrZero(value);
    }
    
    /// <summary>
    /// Orders by ascending mlYPbDB4SC, then ascending 100 * HQhPfMn2d4 + dwZPcSA4Eo. Ties go to
    /// entries with 0x00100000 first, then nonzero fGiP08tY6E first, then larger z4XPIIsPkQ first.
    /// Example: same id, 2.1 against 2.3 gives 201 - 203 = -2, returned as -1.
    /// </summary>
    internal class EntryComparer : System.Collections.Generic.IComparer<LicenseEntry> {
        internal EntryComparer() {
            // Each construction, including the one in every AllocateCounts call, runs
            // AppBootstrap.Initialize.
            InitializeComparer();
        }
        
        public int Compare(LicenseEntry first, LicenseEntry second) {
            int result = first.mlYPbDB4SC - second.mlYPbDB4SC;
            if (result == 0) {
                result = 100 * first.HQhPfMn2d4 + first.dwZPcSA4Eo - (100 * second.HQhPfMn2d4 + second.dwZPcSA4Eo);
            }
            if (result == 0) {
                int firstMarked = (first.zJ6mb9EP4L & 0x00100000) != 0 ? 1 : 0;
                int secondMarked = (second.zJ6mb9EP4L & 0x00100000) != 0 ? 1 : 0;
                result = secondMarked - firstMarked;
            }
            if (result == 0) {
                int firstVersioned = first.fGiP08tY6E == 0 ? 0 : 1;
                int secondVersioned = second.fGiP08tY6E == 0 ? 0 : 1;
                result = secondVersioned - firstVersioned;
            }
            if (result == 0) {
                result = second.z4XPIIsPkQ - first.z4XPIIsPkQ;
            }
            // The raw difference is reduced to -1, 0 or 1.
            if (result < 0) {
                return -1;
            }
            if (result > 0) {
                return 1;
            }
            return result;
        }
        
        internal static void InitializeComparer() {
            Startup.AppBootstrap.Initialize();
        }
    }
}
}
