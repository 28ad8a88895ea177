/*
 * Models a licence entry as a tree node: LicenseNode extends ProductLicense with display text, a
 * permission bit mask, a nesting level, and parent and child links. The matching methods test a
 * node and then only its direct children, never deeper levels. IsMatch chooses between a year-only
 * check and an IsActiveOn check, depending on whether StartDate is set. CoversTree compares two
 * trees: it requires the other root to be covered, and then each of the other root's children to
 * be covered by one of this node's children.
 */
using System;
using System.Collections.Generic;
using Licensing6;

namespace LicenseTree
{
    internal class LicenseNode : ProductLicense
    {
        private bool locked;

        private string title;

        private string description;

        private string react;

        private int count;

        private string fingerprint;

        private string hint;

        private string tag;

        internal int Level;

        private bool enabled;

        /// <summary>
        /// Bit mask built from the Flag* values. The constructor starts it at FlagRead.
        /// </summary>
        internal int Flags;

        internal LicenseNode Parent;

        internal List<LicenseNode> Children;

        internal static int FlagRead()
        {
            return 1;
        }

        internal static int FlagWrite()
        {
            return 2;
        }

        internal static int FlagCreate()
        {
            return 4;
        }

        internal static int FlagDelete()
        {
            return 8;
        }

        internal static int FlagAdmin()
        {
            return 16;
        }

        internal static int FlagSystem()
        {
            return 32;
        }

        /// <summary>
        /// The value 64 is skipped, so no flag here uses that bit.
        /// </summary>
        internal static int FlagHidden()
        {
            return 128;
        }

        /// <summary>
        /// 47 is 1+2+4+8+32, so FlagAll includes read, write, create, delete and system, but not
        /// admin (16) or hidden (128).
        /// </summary>
        internal static int FlagAll()
        {
            return 47;
        }

        /// <summary>
        /// FlagPrimary and FlagSecondary reuse the values 1 and 2. A set bit alone cannot tell them
        /// apart from read and write.
        /// </summary>
        internal static int FlagPrimary()
        {
            return 1;
        }

        internal static int FlagSecondary()
        {
            return 2;
        }

        internal string React
        {
            get
            {
                return this.react;
            }
        }

        internal int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        internal string Fingerprint
        {
            get
            {
                return this.fingerprint;
            }
            set
            {
                this.fingerprint = value;
            }
        }

        internal string GetTitle()
        {
            return this.title;
        }

        internal void SetTitle(string value)
        {
            this.title = value;
        }

        internal string GetDescription()
        {
            return this.description;
        }

        internal void SetDescription(string value)
        {
            this.description = value;
        }

        internal string GetHint()
        {
            return this.hint;
        }

        internal void SetHint(string value)
        {
            this.hint = value;
        }

        internal bool GetEnabled()
        {
            return this.enabled;
        }

        internal void SetEnabled(bool value)
        {
            this.enabled = value;
        }

        internal string GetTag()
        {
            return this.tag;
        }

        internal void SetTag(string value)
        {
            this.tag = value;
        }

        /// <summary>
        /// A new node starts enabled, with read-only flags, empty strings, a null tag and an empty
        /// child list, so Children is never null right after construction.
        /// </summary>
        internal LicenseNode()
        {
            this.locked = false;
            this.title = "";
            this.description = "";
            this.react = "";
            this.count = 0;
            this.hint = "";
            this.enabled = true;
            this.tag = null;
            this.Level = 0;
            this.Flags = FlagRead();
            this.Children = new List<LicenseNode>();
            this.Parent = null;
        }

        internal void SetLocked(bool value)
        {
            this.locked = value;
        }

        /// <summary>
        /// A StartDate other than DateTime.MinValue selects the year-only path. Otherwise
        /// IsActiveOn decides, for this node first and then for each direct child.
        /// </summary>
        internal bool IsMatch(int year, int month, int day)
        {
            bool result = false;
            bool flag = this.StartDate != DateTime.MinValue;
            if (flag)
            {
                result = this.MatchesInChildren(year, month, day);
            }
            else
            {
                result = this.MatchesByCode(year, month, day);
            }
            return result;
        }

        /// <summary>
        /// Stops at the first match, and grandchildren are never checked. Month and day are passed
        /// along but ignored by MatchesSelf.
        /// </summary>
        internal bool MatchesInChildren(int year, int month, int day)
        {
            bool flag = this.MatchesSelf(year, month, day);
            bool flag2 = !flag;
            if (flag2)
            {
                int num = 0;
                while (num < this.Children.Count && !flag)
                {
                    flag = this.Children[num].MatchesSelf(year, month, day);
                    num++;
                }
            }
            return flag;
        }

        /// <summary>
        /// Only the year is compared, so month and day have no effect on the result.
        /// </summary>
        internal bool MatchesSelf(int year, int month, int day)
        {
            return year == this.GetYear();
        }

        /// <summary>
        /// Month and day are encoded as 100*month+day, so a later date in the same year compares
        /// higher. For example, 15 March (315) covers 28 February (228) but not 1 April (401). The
        /// Ratio clause fails only when other.Ratio is 0 and this.Ratio is 1.
        /// </summary>
        internal bool CoversNode(LicenseNode other)
        {
            return this.GetYear() == other.GetYear() && 100 * this.GetMonth() + this.GetDay() >= 100 * other.GetMonth() + other.GetDay() && (other.Ratio != 0 || this.Ratio != 1);
        }

        /// <summary>
        /// The outer while runs at most once and serves only as a block to break out of. The other
        /// root must first be covered by this node or by one of its direct children.
        /// </summary>
        internal bool CoversTree(LicenseNode other)
        {
            bool flag = false;
            bool flag2 = true;
            while (flag2)
            {
                bool flag3 = !(flag = this.CoversNode(other));
                if (flag3)
                {
                    int num = 0;
                    while (num < this.Children.Count && !flag)
                    {
                        flag = this.Children[num].CoversNode(other);
                        num++;
                    }
                }
                bool flag4 = !flag;
                if (flag4)
                {
                    break;
                }
                // Each child of other must be covered by some child of this, and this node itself
                // is not tried here. If other has children and this has none, the result is false.
                // If other has no children, coverage of the root alone decides.
                int num2 = 0;
                while (num2 < other.Children.Count && flag)
                {
                    bool flag5 = false;
                    int num3 = 0;
                    while (num3 < this.Children.Count && !flag5)
                    {
                        flag5 = this.Children[num3].CoversNode(other.Children[num2]);
                        num3++;
                    }
                    flag &= flag5;
                    num2++;
                }
                break;
            }
            return flag;
        }

        internal bool MatchesByCode(int year, int month, int day)
        {
            bool flag = false;
            bool flag2 = true;
            while (flag2)
            {
                // The loop body runs once. This node's IsActiveOn is tried first, then each direct
                // child in turn until one returns true.
                bool flag3 = !(flag = this.IsActiveOn(year, month, day));
                if (flag3)
                {
                    int num = 0;
                    while (num < this.Children.Count && !flag)
                    {
                        flag = this.Children[num].IsActiveOn(year, month, day);
                        num++;
                    }
                }
                break;
            }
            return flag;
        }

        /// <summary>
        /// True only when both dates differ from DateTime.MinValue. IsMatch, by contrast, checks
        /// StartDate alone.
        /// </summary>
        internal bool HasDateRange()
        {
            return this.StartDate != DateTime.MinValue && this.EndDate != DateTime.MinValue;
        }
    }
}
