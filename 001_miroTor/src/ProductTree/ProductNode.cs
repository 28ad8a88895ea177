/*
 * A licence entry placed in a product graph, with its XML source, parent and children, dependency
 * and dependent links, bit flags in StateFlags and a count in Available. It is built either empty
 * or from a LicenseNode; the second copies that node's fields, clamps the user count and adds one
 * child per licence child. Covers compares packed 100 * month + day dates against this node and
 * its children. The flag methods write StateFlags across Dependencies, Dependents or Children, and
 * MarkSubtree uses bit 0x00200000 to stop revisiting nodes.
 */
using System;
using System.Collections.Generic;
using LicenseTree;
using Licensing6;
using Notifications;
using ResourceStrings;
using Matching;
using Licensing;
using Labels2;


namespace ProductTree
{
    internal class ProductNode : ProductLicense
    {
        public System.Xml.XmlNode XmlSource;
        public ProductNode Parent;
        public String Token;
        public bool IsEnabled;
        public uint StateFlags;
        public String Remark;
        public String Checksum;
        public string Caption;
        public int Index;
        public String Hint;
        public String Alias;
        public String Description;
        public List<ProductNode> Children;
        public List<NamedRange> Exclusions;
        public List<NamedRange> Inclusions;

        /// <summary>
        /// Read and written through several alias properties below, so any of them changes this one
        /// count.
        /// </summary>
        internal int Available;

        internal LicenseNode SourceLicense;
        internal List<ProductNode> Dependents;
        internal List<ProductNode> Dependencies;

        // Other names the callers use for the fields above.
        internal int ConsumedCount { get { return Available; } set { Available = value; } }
        /// <summary>
        /// These three properties all share Available; setting one changes what the others return.
        /// </summary>
        internal int SelectedUsers { get { return Available; } set { Available = value; } }
        internal int pppyNorjMS { get { return Available; } set { Available = value; } }
        internal List<NamedRange> LowerRanges { get { return Exclusions; } set { Exclusions = value; } }
        internal System.Xml.XmlNode SourceNode { get { return XmlSource; } set { XmlSource = value; } }
        internal System.Xml.XmlNode Node { get { return XmlSource; } set { XmlSource = value; } }
        internal LicenseNode tutyFjRP0M { get { return SourceLicense; } set { SourceLicense = value; } }

        public ProductNode()
        {
            InitFields();
        }

        /// <summary>
        /// The base constructor has already run ResetFields; fields not copied here keep those
        /// defaults.
        /// </summary>
        internal ProductNode(LicenseNode license)
        {
            InitFields();
            SourceLicense = license;

            UserCount = license.LicUsers;
            Kind = license.Kind;
            m_Name = license.ProdName;
            Year = license.GetYear();
            Month = license.GetMonth();
            Day = license.GetDay();
            Tier = license.GetTier();
            Series = license.GetSeries();
            Sequence = license.GetSequence();
            RatioValue = license.Ratio;
            DateText = license.Date;
            DayCount = license.Days;
            Priority = license.GetPriority();
            Note = license.GetNote();
            Reference = license.GetReference();
            Checksum = license.Fingerprint;
            Signature = license.FPS;
            Caption = license.GetHint();
            Index = license.Flags;
            Description = license.GetDescription();
            StartDate = license.GetStartDate();
            EndDate = license.GetEndDate();


            // A zero or negative user count becomes 1. Only a node with no tier gets Available
            // equal to the user count; a tiered node keeps Available at 0.
            UserCount = (UserCount < 1) ? 1 : UserCount;

            if (Tier == 0)
                Available = UserCount > 0 ? UserCount : 1;

            // Each child takes the parent's kind, its own date from the licence child and the
            // parent licence's period; every other field stays at its default.
            for (int i = 0; i < license.Children.Count; i++)
            {
                ProductNode child = new ProductNode();
                child.Kind = Kind;
                child.Year = license.Children[i].GetYear();
                child.Month = license.Children[i].GetMonth();
                child.Day = license.Children[i].GetDay();

                child.StartDate = license.GetStartDate();
                child.EndDate = license.GetEndDate();

                Children.Add(child);
            }

            GraceEnd = license.GraceEnd;
        }

        public void SetDate(int year, int month, int day, int kind)
        {
            Year = year;
            Month = month;
            Day = day;
            Kind = kind;
        }

        /// <summary>
        /// Does not touch Available, Parent, XmlSource, IsEnabled, Description or SourceLicense, so
        /// an empty node leaves them at the language defaults.
        /// </summary>
        private void InitFields()
        {
            Token = "";
            StateFlags = 0;
            Dependents = new List<ProductNode>();
            Dependencies = new List<ProductNode>();
            Children = new List<ProductNode>();
            Exclusions = new List<NamedRange>();
            Inclusions = new List<NamedRange>();

            Remark = "";
            Checksum = "";
            Caption = "";
            Index = 0;
            Hint = "";
            Alias = "";
        }

        /// <summary>
        /// True when fewer are available than licensed users; for example, 2 available against 3
        /// users gives true.
        /// </summary>
        internal bool HasPendingUsers()
        {
            return (Available < UserCount);
        }

        internal bool MatchesSlot(ProductNode other)
        {
            bool result = false;

            result = (other.Kind == Kind &&
                    other.Tier == Year &&
                    100 * other.Series + other.Sequence == 100 * Month + Day &&
                    other.RatioValue == RatioValue);

            // Even when every field matches, a node with nothing available does not match.
            if (result)
                result &= (Available > 0);

            return result;
        }

        /// <summary>
        /// The loop runs once and is left by break as soon as a test decides. Tests in order: kind
        /// (only when sameKind is set); own year equal and own packed date at or after the wanted
        /// one; the same test against any child; and, if StartDate is a real date, a match on year
        /// alone by this node or any child. Example: own 2023/6/15 (615) covers other 2023/5/20
        /// (520).
        /// </summary>
        internal bool Covers(ProductNode other, bool sameKind)
        {
            bool result = false;

            while (true)
            {
                result = sameKind ? Kind == other.Kind : true;

                if (!result)
                    break;

                int wanted = 100 * other.Month + other.Day;
                int own = 100 * Month + Day;

                result = (Year == other.Year && wanted <= own);

                if (result)
                    break;

                for (int i = 0; i < Children.Count && !result; i++)
                {
                    result = (Children[i].Year == other.Year);
                    if (result)
                        result = (wanted <= 100 * Children[i].Month + Children[i].Day);
                }

                if (result)
                    break;

                if (StartDate != DateTime.MinValue && StartDate != DateTime.MaxValue)
                {
                    result = (Year == other.Year);
                    if (result)
                        break;

                    for (int i = 0; i < Children.Count && !result; i++)
                    {
                        result = (Children[i].Year == other.Year);
                    }
                }

                break;
            }

            return result;
        }

        /// <summary>
        /// Bit 0x00200000 marks a node as visited; it is set before the recursion, so cycles
        /// between dependencies and dependents end. It is never cleared here, so a later call with
        /// another flag does not reach nodes already marked.
        /// </summary>
        internal void MarkSubtree(uint flag)
        {
            if ((StateFlags & 0x00200000u) == 0)
            {
                StateFlags |= (flag | 0x00200000u);
                for (int i = 0; i < Dependencies.Count; i++)
                    Dependencies[i].MarkSubtree(flag);

                for (int i = 0; i < Dependents.Count; i++)
                    Dependents[i].MarkSubtree(flag);
            }
        }

        /// <summary>
        /// Changes only the linked nodes, never this node. With no visited bit it stops only when
        /// following the chosen list never returns to a node already on the path.
        /// </summary>
        internal void PropagateFlag(uint flag, bool toDependents, bool set)
        {
            if (toDependents)
            {
                for (int i = 0; i < Dependents.Count; i++)
                {
                    ProductNode node = Dependents[i];
                    if (set)
                        node.StateFlags |= flag;
                    else
                        node.StateFlags &= ~flag;
                    node.PropagateFlag(flag, toDependents, set);
                }
            }
            else
            {
                for (int i = 0; i < Dependencies.Count; i++)
                {
                    ProductNode node = Dependencies[i];
                    if (set)
                        node.StateFlags |= flag;
                    else
                        node.StateFlags &= ~flag;
                    node.PropagateFlag(flag, toDependents, set);
                }
            }
        }

        /// <summary>
        /// Reaches one level of children only; grandchildren are not marked.
        /// </summary>
        internal void MarkSelfAndChildren(uint flag)
        {
            StateFlags |= flag;

            if (Children != null)
            {
                for (int i = 0; i < Children.Count; i++)
                {
                    Children[i].StateFlags |= flag;
                }
            }

        }

        /// <summary>
        /// A low/high pair with a name, used for the Exclusions and Inclusions lists.
        /// </summary>
        internal class NamedRange
        {
            public int Low;
            public int High;
            public string m_Name;

            public NamedRange(int low, int high, string name)
            {
                Low = low;
                High = high;
                m_Name = name;
            }
        }
    }
}
