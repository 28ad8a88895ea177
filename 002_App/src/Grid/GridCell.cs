/*
 * Models a cell in a grid graph: each cell holds display text, a flags word, a position set by
 * SetPosition, and lists of Children, Rows, Columns and CellLink entries. Flag changes spread
 * along the Rows and Columns links in two ways. PropagateFlags updates each cell once, using a
 * marker bit. ApplyFlagsToNeighbors sets or clears bits along one axis, with static helpers doing
 * the cast at each step. IsSamePosition and IsConnectedTo compare positions by folding major and
 * minor into one number, and many one-line static accessors cast an object to ExceptionInfo,
 * IShape or a list and return one member.
 */
using ExceptionModel;
using RawModel;
using Runtime3;
using System;
using System.Collections.Generic;
namespace Grid
{
    internal class GridCell : ExceptionInfo
    {
        public object Payload;
        public object Tag;
        public object Title;
        public bool IsSelected;
        public uint Flags;
        public object Caption;
        public object Hint;
        public object Note;
        public int Weight;
        public object Description;
        public object Summary;
        public object Remark;
        public System.Collections.Generic.List<GridCell> Children;
        public System.Collections.Generic.List<GridCell.CellLink> Links;
        public System.Collections.Generic.List<GridCell.CellLink> Labels;
        internal int VisitIndex;
        internal object Owner;
        internal System.Collections.Generic.List<GridCell> Rows;
        internal System.Collections.Generic.List<GridCell> Columns;
        private static object sharedState;
        /// <summary>
        /// EnsureRuntimeReady runs on every construction, before any default is set; CellLink makes
        /// the same call.
        /// </summary>
        public GridCell() { EnsureRuntimeReady(); InitializeFields(); }
        /// <summary>
        /// Arguments are not stored in parameter order: group goes to rXy7V6yTDN, major to
        /// PmC7CJOxra, minor to Qw97fkdOkj and key to X0a7U5xDDp, the fields the comparison methods
        /// read.
        /// </summary>
        public void SetPosition(int group, int major, int minor, int key)
        {
            Qw97fkdOkj = minor;
            PmC7CJOxra = major;
            X0a7U5xDDp = key;
            rXy7V6yTDN = group;
        }
        /// <summary>
        /// Payload, Tag and Remark stay null, while the text fields start as empty strings. Every
        /// list is created here, so the flag and comparison loops can index Children, Rows and
        /// Columns without a null check.
        /// </summary>
        private void InitializeFields()
        {
            Summary = "";
            Description = "";
            Weight = 0;
            Note = "";
            Hint = "";
            Caption = "";
            Title = "";
            Flags = 0;
            Children = new System.Collections.Generic.List<GridCell>();
            Labels = new System.Collections.Generic.List<GridCell.CellLink>();
            Rows = new System.Collections.Generic.List<GridCell>();
            Links = new System.Collections.Generic.List<GridCell.CellLink>();
            Columns = new System.Collections.Generic.List<GridCell>();
        }
        /// <summary>
        /// True while VisitIndex is below BVv7ynk8nC; equal or greater returns false.
        /// </summary>
        internal bool HasCapacity() { var result = VisitIndex < BVv7ynk8nC; return result; }
        /// <summary>
        /// Positions fold as 100 * major + minor, so major 3 and minor 45 give 345. A match also
        /// needs equal X0a7U5xDDp and W2j7NYAq5q, and is then dropped unless this cell's VisitIndex
        /// is above zero.
        /// </summary>
        internal bool IsSamePosition(GridCell other) { var same = false; if (other.X0a7U5xDDp == X0a7U5xDDp && other.tti7lxZ8hG == rXy7V6yTDN && 100 * other.cZs7ir6GiS + other.ysi7DCOi8c == 100 * PmC7CJOxra + Qw97fkdOkj) { same = other.W2j7NYAq5q == W2j7NYAq5q; } if (same) { same &= VisitIndex > 0; } return same; }
        /// <summary>
        /// Returns false at once when sameKeyOnly is set and the keys differ. Otherwise a shared
        /// group counts when the other cell's folded time is at or before this cell's or a child's;
        /// for example, other 210 against own 345 passes. When SPc7zEqEkk is neither MinValue nor
        /// MaxValue, a shared group with this cell or any child is enough, whatever the times.
        /// </summary>
        internal bool IsConnectedTo(GridCell other, bool sameKeyOnly) { if (sameKeyOnly && X0a7U5xDDp != other.X0a7U5xDDp) { return false; } var otherTime = 100 * other.PmC7CJOxra + other.Qw97fkdOkj; var ownTime = 100 * PmC7CJOxra + Qw97fkdOkj; if (rXy7V6yTDN == other.rXy7V6yTDN && otherTime <= ownTime) { return true; } for (var i = 0; i < Children.Count; i++) { if (Children[i].rXy7V6yTDN == other.rXy7V6yTDN && otherTime <= 100 * Children[i].PmC7CJOxra + Children[i].Qw97fkdOkj) { return true; } } if (IsDateDifferent(SPc7zEqEkk, System.DateTime.MinValue) && IsDateDifferent(SPc7zEqEkk, System.DateTime.MaxValue)) { if (rXy7V6yTDN == other.rXy7V6yTDN) { return true; } for (var i = 0; i < Children.Count; i++) { if (Children[i].rXy7V6yTDN == other.rXy7V6yTDN) { return true; } } } return false; }
        /// <summary>
        /// Bit 2097152 marks a cell as visited, and a cell already carrying it returns at once, so
        /// each cell is updated once and cycles among Rows and Columns end. The marker is not
        /// cleared here, so a later call reaches only cells without it.
        /// </summary>
        internal void PropagateFlags(uint flags) { var notVisited = (Flags & 2097152u) == 0u; if (notVisited) { Flags |= flags | 2097152u; for (var column = 0; column < Columns.Count; column++) { ForwardFlags(Columns[column], flags); } for (var row = 0; row < Rows.Count; row++) { ForwardFlags(Rows[row], flags); } } }
        /// <summary>
        /// Sets or clears the bits on each Rows (or Columns) entry and recurses along the same
        /// axis. With no visit marker, the recursion ends only when those links form no cycle, and
        /// this cell's own flags are left unchanged.
        /// </summary>
        internal void ApplyFlagsToNeighbors(uint flags, bool useRows, bool set) { if (useRows) { for (var i = 0; i < Rows.Count; i++) { var row = Rows[i]; if (set) { row.Flags |= flags; } else { row.Flags &= ~flags; } ForwardFlagsToCell(row, flags, useRows, set); } } else { for (var i = 0; i < Columns.Count; i++) { var column = Columns[i]; if (set) { column.Flags |= flags; } else { column.Flags &= ~flags; } ForwardFlagsToCell(column, flags, useRows, set); } } }
        /// <summary>
        /// Reaches this cell and its direct children only, not grandchildren.
        /// </summary>
        internal void SetFlagOnAll(uint flags) { bool hasChildren = true; int i = 0; Flags |= flags; hasChildren = Children != null; if (hasChildren) { for (i = 0; i < Children.Count; i++) { Children[i].Flags |= flags; } } }
        internal static void EnsureRuntimeReady() { Bootstrap2.Xbm4NnKzK1UWI(); }
        internal static bool IsSharedStateNull() => sharedState == null;
        internal static GridCell GetSharedState() => (GridCell)sharedState;
        /// <summary>
        /// Each accessor casts its argument and reads one member; a wrong type throws
        /// InvalidCastException and null throws NullReferenceException.
        /// </summary>
        internal static int ReadLicenseUsers(object value) => ((ExceptionInfo)value).LicUsers;
        internal static object ReadProductName(object value) => ((ExceptionInfo)value).ProdName;
        internal static int ReadItemCount(object value) => ((ExceptionInfo)value).uOsxXvNbll();
        internal static int ReadVersionNumber(object value) => ((ExceptionInfo)value).rVB76MsgPH();
        internal static int ReadBatchSize(object value) => ((ExceptionInfo)value).Bsl7PFYnLm();
        internal static int ReadStatusCode(object value) => ((ExceptionInfo)value).q0I7EuFxxr();
        internal static int ReadTimeout(object value) => ((ExceptionInfo)value).AUF7dbHPC3();
        internal static int ReadRetryTotal(object value) => ((ExceptionInfo)value).RT;
        internal static object ReadDateValue(object value) => ((ExceptionInfo)value).Date;
        internal static int ReadPriority(object value) => ((ExceptionInfo)value).MjY7kqHVmG();
        internal static object ReadPayloadValue(object value) => ((ExceptionInfo)value).uZF7MU3ki5();
        internal static object ReadDetailValue(object value) => ((ExceptionInfo)value).P217TtVclJ();
        internal static object ReadFrameCaption(object value) => ((IShape)value).FP;
        internal static object ReadFpsValue(object value) => ((ExceptionInfo)value).FPS;
        internal static object ReadShapeLabel(object value) => ((IShape)value).Q56AveCjyJ();
        internal static object ReadShapeKey(object value) => ((IShape)value).xctAdOO0QO();
        internal static System.DateTime ReadStartTime(object value) => ((ExceptionInfo)value).ttu7ZgIQcn();
        internal static System.DateTime ReadEndTime(object value) => ((ExceptionInfo)value).K2W7pr3Y4Z();
        internal static int CountShapes(object value) => ((System.Collections.Generic.List<IShape>)value).Count;
        internal static int CountChildren(object value) => ((System.Collections.Generic.List<GridCell>)value).Count;
        internal static bool IsDateDifferent(System.DateTime first, System.DateTime second) { return first != second; }
        /// <summary>
        /// Casts back to GridCell before recursing; an entry of another type throws.
        /// </summary>
        internal static void ForwardFlags(object cell, uint flags) => ((GridCell)cell).PropagateFlags(flags);
        internal static void ForwardFlagsToCell(object cell, uint flags, bool useRows, bool set) => ((GridCell)cell).ApplyFlagsToNeighbors(flags, useRows, set);
        /// <summary>
        /// Holds a start and end pair with a name; GridCell keeps these in its Links and Labels
        /// lists.
        /// </summary>
        internal class CellLink
        {
            public int Start;
            public int End;
            public object m_Name;
            internal static object SharedInstance;
            /// <summary>
            /// The bootstrap call runs before the values are stored, and the name is kept as given,
            /// null included.
            /// </summary>
            public CellLink(int start, int end, string name) { InitializeLink(); Start = start; End = end; m_Name = name; }
            internal static void InitializeLink() { Bootstrap2.Xbm4NnKzK1UWI(); }
            internal static bool IsSharedLinkNull() => SharedInstance == null;
            internal static GridCell.CellLink GetSharedLink() => (GridCell.CellLink)SharedInstance;
        }
    }
}
