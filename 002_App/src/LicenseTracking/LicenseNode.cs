/*
 * LicenseNode holds one license record: it copies license fields from a MessageNode, builds one
 * child node per source child, and keeps the source in Context. Other code can compare records
 * with IsSameAs, test coverage with IsCoveredBy, and check HasRemaining against Position. The
 * ApplyFlags, UpdateFlags and MarkFlags methods push flag bits through the SubItems, Dependents
 * and Children lists.
 */
using System;
using System.Collections.Generic;
using App.Records;
using Licensing5;

namespace LicenseTracking
{
    internal class LicenseNode : LicenseInfo
    {
        public object Note;
        public object Origin;
        public object Title;
        public bool IsEnabled;
        public uint Flags;
        public object Key;
        public object Reference;
        public object Serial;
        public int Quantity;
        public object Description;
        public object Comment;
        public object Edition;
        public List<LicenseNode> Children;
        public List<LicenseNode.ProductEntry> Products;
        public List<LicenseNode.ProductEntry> Bundles;
        internal int Position;
        internal object Context;
        internal List<LicenseNode> SubItems;
        internal List<LicenseNode> Dependents;

        public LicenseNode()
        {
            this.InitializeDefaults();
        }

        internal LicenseNode(MessageNode source)
        {
            // Defaults go first, so every field the source does not supply, and every list used
            // below, is ready before copying starts.
            this.InitializeDefaults();
            this.Context = source;
            this.licensedUsers = source.LicUsers;
            this.month = source.month;
            this.m_Name = source.ProdName;
            this.level = source.GetLevel();
            this.rank = source.GetRank();
            this.tier = source.GetTier();
            this.seats = source.GetSeats();
            this.quota = source.GetQuota();
            this.build = source.GetBuild();
            this.rate = source.Rate;
            this.dateText = source.Date;
            this.dayCount = source.Days;
            this.limit = source.GetLimit();
            this.comment = source.GetComment();
            this.label = source.GetLabel();
            this.Reference = source.Fingerprint;
            this.fingerprint = source.FPS;
            this.Serial = source.GetTag();
            this.Quantity = source.index;
            this.Edition = source.GetEdition();
            this.startDate = source.GetStartDate();
            this.endDate = source.GetEndDate();
            // Clamps licensedUsers to at least 1, so a source value of 0 or below becomes 1.
            this.licensedUsers = ((this.licensedUsers < 1) ? 1 : this.licensedUsers);
            // Because of the clamp above, Position becomes licensedUsers whenever seats is 0. For
            // example, LicUsers 0 gives licensedUsers 1 and Position 1, so HasRemaining returns
            // false.
            if (this.seats == 0)
            {
                int position;
                if (this.licensedUsers > 0)
                {
                    position = this.licensedUsers;
                }
                else
                {
                    position = 1;
                }
                this.Position = position;
            }
            // Level, rank and tier come from each source child, but month comes from this node and
            // both dates come from the parent source, so children share the parent's period.
            for (int i = 0; i < source.children.Count; i++)
            {
                LicenseNode child = new LicenseNode();
                child.month = this.month;
                child.level = source.children[i].GetLevel();
                child.rank = source.children[i].GetRank();
                child.tier = source.children[i].GetTier();
                child.startDate = source.GetStartDate();
                child.endDate = source.GetEndDate();
                this.Children.Add(child);
            }
            this.renewalDate = source.renewalDate;
        }

        public void SetDetails(int level, int rank, int tier, int month)
        {
            this.level = level;
            this.rank = rank;
            this.tier = tier;
            this.month = month;
        }

        /// <summary>
        /// Creates every list so that Add calls and loops never hit null. Note, Origin, Edition and
        /// Context are not set here and stay null.
        /// </summary>
        private void InitializeDefaults()
        {
            this.Title = "";
            this.Flags = 0U;
            this.SubItems = new List<LicenseNode>();
            this.Dependents = new List<LicenseNode>();
            this.Children = new List<LicenseNode>();
            this.Products = new List<LicenseNode.ProductEntry>();
            this.Bundles = new List<LicenseNode.ProductEntry>();
            this.Key = "";
            this.Reference = "";
            this.Serial = "";
            this.Quantity = 0;
            this.Description = "";
            this.Comment = "";
        }

        internal bool HasRemaining()
        {
            return this.Position < this.licensedUsers;
        }

        internal bool IsSameAs(LicenseNode other)
        {
            // Builds one key from two fields as 100 * first + second, and matches other's seats,
            // quota and build against this node's level, rank and tier. For example, quota 2 with
            // build 5 gives 205, which matches rank 2 with tier 5.
            bool result = other.month == this.month
                && other.seats == this.level
                && 100 * other.quota + other.build == 100 * this.rank + this.tier
                && other.rate == this.rate;
            if (result)
            {
                // A match only counts when Position is above zero.
                result &= (this.Position > 0);
            }
            return result;
        }

        internal bool IsCoveredBy(LicenseNode other, bool checkMonth)
        {
            // When checkMonth is false, the month test is skipped.
            bool covered = !checkMonth || this.month == other.month;
            if (!covered)
            {
                return false;
            }
            // Compares version keys: other at rank 3, tier 0 gives 300, while this node at rank 2,
            // tier 9 gives 209, so this level test fails.
            int required = 100 * other.rank + other.tier;
            int available = 100 * this.rank + this.tier;
            covered = this.level == other.level && required <= available;
            if (covered)
            {
                return true;
            }
            // The loop stops at the first child that has the same level and a high enough key.
            for (int i = 0; i < this.Children.Count && !covered; i++)
            {
                covered = this.Children[i].level == other.level
                    && required <= 100 * this.Children[i].rank + this.Children[i].tier;
            }
            if (covered)
            {
                return true;
            }
            // A start date of DateTime.MinValue or DateTime.MaxValue ends the check here. Any
            // other start date lets the looser level-only tests below decide.
            if (this.startDate == DateTime.MinValue || this.startDate == DateTime.MaxValue)
            {
                return covered;
            }
            covered = this.level == other.level;
            if (covered)
            {
                return true;
            }
            for (int i = 0; i < this.Children.Count && !covered; i++)
            {
                covered = this.Children[i].level == other.level;
            }
            return covered;
        }

        internal void ApplyFlags(uint flags)
        {
            // Bit 2097152 marks a node as already handled, so each node takes flags once, and a
            // cycle in Dependents or SubItems cannot recurse forever. Later calls on a marked node
            // change nothing, even with new flags.
            if ((this.Flags & 2097152U) == 0U)
            {
                this.Flags |= (flags | 2097152U);
                for (int i = 0; i < this.Dependents.Count; i++)
                {
                    this.Dependents[i].ApplyFlags(flags);
                }
                for (int i = 0; i < this.SubItems.Count; i++)
                {
                    this.SubItems[i].ApplyFlags(flags);
                }
            }
        }

        internal void UpdateFlags(uint flags, bool toSubItems, bool set)
        {
            // Walks only the chosen list, recursively, and has no visited mark, so a cycle in that
            // list would recurse without end.
            List<LicenseNode> targets = toSubItems ? this.SubItems : this.Dependents;
            for (int i = 0; i < targets.Count; i++)
            {
                LicenseNode target = targets[i];
                if (set)
                {
                    target.Flags |= flags;
                }
                else
                {
                    // When set is false, the given bits are cleared instead of added.
                    target.Flags &= ~flags;
                }
                target.UpdateFlags(flags, toSubItems, set);
            }
        }

        internal void MarkFlags(uint flags)
        {
            this.Flags |= flags;
            // Only this node and its direct Children get the bits; grandchildren are not reached.
            if (this.Children != null)
            {
                for (int i = 0; i < this.Children.Count; i++)
                {
                    this.Children[i].Flags |= flags;
                }
            }
        }

        internal class ProductEntry
        {
            public int Id;
            public int Version;
            public object m_Name;

            public ProductEntry(int id, int version, string name)
            {
                Id = id;
                Version = version;
                m_Name = name;
            }
        }
    }
}
