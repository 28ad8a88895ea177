/*
 * Orders licence report rows for sorting. A LicenceRowComparer holds a list of SortCriterion
 * entries, each pairing a ReportSection column with a direction, and implements IComparer so it
 * can be passed to a list sort. Compare walks the criteria in the order they were added and
 * returns the first non-zero result from CompareByColumn, which dispatches to string, date or
 * product-family comparisons. Family comparisons look up each row's ProductId in a dictionary
 * given to the comparer's constructor, so that dictionary must be filled before sorting. The outer
 * class keeps a dictionary of the same product-id-to-family shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LicenceReportSorting {
	/// <summary>
	/// Holds the product families used when sorting licence report rows.
	/// </summary>
	internal partial class LicenceReportSorter {
		/// <summary>
		/// Keyed by product id, the shape the comparer's constructor expects; it starts empty.
		/// </summary>
		internal System.Collections.Generic.Dictionary<int, miroTor.ProductFamily> ProductFamilies;
		
		internal LicenceReportSorter() {
			ProductFamilies = new System.Collections.Generic.Dictionary<int, miroTor.ProductFamily>();
		}
		
		#region Member methods
		
		internal void ResetState() {
		}
		
		internal void ReleaseState() {
		}
		
		#endregion
		
		#region Embedded classes
		
		/// <summary>
		/// Compares licence report rows by a list of sorting criteria.
		/// </summary>
		internal partial class LicenceRowComparer : System.Collections.Generic.IComparer<miroTor.LicReportRow> {
			/// <summary>
			/// Only some of these columns have a case in CompareByColumn, and every other value
			/// compares as equal, so the next criterion decides.
			/// </summary>
			internal enum ReportSection { Product, Type, Version, Number, LicUsable, User, PC, Company, EMail, Activation, ActivatedVersions, Comment, ProductFamily, Date, Key, LicenseType, ProductName, ProductIndex, FamilyIndex, UID, RentalBegin, RentalEnd, CI_Family, CI_NumAct, CI_NumContracts, CI_Product, CI_ROrT, CI_Version }
			internal enum ReportDirection { Ascending, Descending }
			/// <summary>
			/// Maps product id to family. A row whose ProductId is absent here compares equal on
			/// the ProductFamily column.
			/// </summary>
			private System.Collections.Generic.Dictionary<int, miroTor.ProductFamily> families;
			/// <summary>
			/// Applied in insertion order, so the first criterion added is the primary sort key.
			/// </summary>
			private System.Collections.Generic.List<LicenceReportSorter.LicenceRowComparer.SortCriterion> criteria;
			
			/// <summary>
			/// C'tor
			/// </summary>
			/// <param name="e">Product families by product id.</param>
			internal LicenceRowComparer(System.Collections.Generic.Dictionary<int, miroTor.ProductFamily> e) {
				families = new System.Collections.Generic.Dictionary<int, miroTor.ProductFamily>();
				criteria = new System.Collections.Generic.List<LicenceReportSorter.LicenceRowComparer.SortCriterion>();
				
				// Only the reference is stored, so later changes the caller makes to its
				// dictionary are seen by Compare.
				families = e;
			}
			
			/// <summary>
			/// Add sorting field.
			/// </summary>
			/// <param name="e"></param>
			public void AddCriterion(LicenceReportSorter.LicenceRowComparer.SortCriterion e) {
				// Null criteria are dropped, so the list never holds a null entry.
				if (e != null) criteria.Add(e);
			}
			
			/// <summary>
			/// String comparison: asc or desc
			/// </summary>
			public int CompareStrings(System.String e, System.String o, LicenceReportSorter.LicenceRowComparer.SortCriterion r) {
				int ao = 0;
				int ap = 0;
				// In ascending order null sorts before any string, so (null, "A") gives -1
				// ascending and 1 descending. Non-null strings use String.CompareTo, which is
				// culture-sensitive.
				if (e == null && o == null) ap = 0;
				else if (e == null && o != null) ap = -1;
				else if (e != null && o == null) ap = 1;
				else ap = e.CompareTo(o);
				
				// Only the sign of the raw result is kept and then flipped for descending, so
				// callers always get -1, 0 or 1.
				if (ap < 0) ao = r.Direction == ReportDirection.Ascending ? -1 : 1;
				else if (ap == 0) ao = 0;
				else ao = r.Direction == ReportDirection.Ascending ? 1 : -1;
				
				return ao;
			}
			
			/// <summary>
			/// Int comparison: asc or desc
			/// </summary>
			public int CompareInts(System.Int32 e, System.Int32 o, LicenceReportSorter.LicenceRowComparer.SortCriterion r) {
				int ao = 0;
				// Direct comparisons rather than subtraction, so values near Int32.MinValue or
				// MaxValue cannot overflow. For example (3, 7) gives -1 ascending and 1
				// descending.
				if (e < o) ao = r.Direction == ReportDirection.Ascending ? -1 : 1;
				else if (e == o) ao = 0;
				else ao = r.Direction == ReportDirection.Ascending ? 1 : -1;
				
				return ao;
			}
			
			/// <summary>
			/// Compare two int IDs (product/version/..).
			/// </summary>
			public int CompareCounts(System.Int32 e, System.Int32 o, LicenceReportSorter.LicenceRowComparer.SortCriterion r) {
				int ao = 0;
				// Same rule as CompareInts.
				if (e < o) ao = r.Direction == ReportDirection.Ascending ? -1 : 1;
				else if (e == o) ao = 0;
				else ao = r.Direction == ReportDirection.Ascending ? 1 : -1;
				
				return ao;
			}
			
			/// <summary>
			/// Orders two families by FamilyStore, then SubFamilyStore, then EditionStore, and the
			/// first difference decides. Unlike the string comparison, a missing family sorts after
			/// a present one in ascending order.
			/// </summary>
			public int CompareFamilies(miroTor.ProductFamily e, miroTor.ProductFamily o, LicenceReportSorter.LicenceRowComparer.SortCriterion r) {
				int ao = 0;
				if (e == null && o == null) ao = 0;
				else if (e != null && o == null) ao = r.Direction == ReportDirection.Ascending ? -1 : 1;
				else if (e == null && o != null) ao = r.Direction == ReportDirection.Ascending ? 1 : -1;
				else {
					// The loop runs once and only serves as a block that each decided step leaves
					// with break.
					while (true) {
						if (e.FamilyStore < o.FamilyStore) {
							ao = r.Direction == ReportDirection.Ascending ? -1 : 1;
							break;
						}
						else if (e.FamilyStore > o.FamilyStore) {
							ao = r.Direction == ReportDirection.Ascending ? 1 : -1;
							break;
						}
						
						if (e.SubFamilyStore < o.SubFamilyStore) {
							ao = r.Direction == ReportDirection.Ascending ? -1 : 1;
							break;
						}
						else if (e.SubFamilyStore > o.SubFamilyStore) {
							ao = r.Direction == ReportDirection.Ascending ? 1 : -1;
							break;
						}
						
						// This step is reversed relative to the two before it. In ascending order
						// a larger EditionStore comes first: editions 2 and 5 with equal family
						// and subfamily give 1, which puts the 5 first.
						if (e.EditionStore < o.EditionStore) {
							ao = r.Direction == ReportDirection.Ascending ? 1 : -1;
							break;
						}
						else if (e.EditionStore > o.EditionStore) {
							ao = r.Direction == ReportDirection.Ascending ? -1 : 1;
							break;
						}
						
						ao = 0;
						break;
					}
				}
				return ao;
			}
			
			/// <summary>
			/// Compare two rows: <see cref="miroTor.LicReportRow"/>
			/// </summary>
			public int CompareByColumn(miroTor.LicReportRow e, miroTor.LicReportRow o, LicenceReportSorter.LicenceRowComparer.SortCriterion r) {
				int ao = 0;
				// Columns without a case, such as Number, Date or Key, and the three cases that
				// only break leave the result at 0.
				switch (r.Column) {
					case LicenceReportSorter.LicenceRowComparer.ReportSection.Product: ao = CompareStrings(e.Product, o.Product, r); break;
					case LicenceReportSorter.LicenceRowComparer.ReportSection.Type: ao = CompareStrings(e.Type, o.Type, r); break;
					// Version is compared as text, so "10" sorts before "9".
					case LicenceReportSorter.LicenceRowComparer.ReportSection.Version: ao = CompareStrings(e.Version, o.Version, r); break;
					case LicenceReportSorter.LicenceRowComparer.ReportSection.LicUsable: break;
					case LicenceReportSorter.LicenceRowComparer.ReportSection.User: ao = CompareStrings(e.User, o.User, r); break;
					case LicenceReportSorter.LicenceRowComparer.ReportSection.PC: ao = CompareStrings(e.PC, o.PC, r); break;
					case LicenceReportSorter.LicenceRowComparer.ReportSection.Company: ao = CompareStrings(e.Company, o.Company, r); break;
					case LicenceReportSorter.LicenceRowComparer.ReportSection.EMail: ao = CompareStrings(e.EMail, o.EMail, r); break;
					case LicenceReportSorter.LicenceRowComparer.ReportSection.Activation:
						// A null or empty activation becomes DateTime.MinValue and sorts first in
						// ascending order. A non-empty value must parse with the invariant
						// culture, or DateTime.Parse throws FormatException and the comparison
						// ends.
						System.DateTime a = e.Activation != null && e.Activation.Length > 0 ? DateTime.Parse(e.Activation, System.Globalization.CultureInfo.InvariantCulture) : System.DateTime.MinValue;
						System.DateTime b = o.Activation != null && o.Activation.Length > 0 ? DateTime.Parse(o.Activation, System.Globalization.CultureInfo.InvariantCulture) : System.DateTime.MinValue;
						
						if (a < b) ao = r.Direction == ReportDirection.Ascending ? -1 : 1;
						else if (a == b) ao = 0;
						else ao = r.Direction == ReportDirection.Ascending ? 1 : -1;
						break;
					case LicenceReportSorter.LicenceRowComparer.ReportSection.ActivatedVersions: break;
					case LicenceReportSorter.LicenceRowComparer.ReportSection.Comment: break;
					case LicenceReportSorter.LicenceRowComparer.ReportSection.ProductFamily:
						miroTor.ProductFamily av = null;
						miroTor.ProductFamily aw = null;
						// TryGetValue leaves the local null when the id is absent.
						families.TryGetValue(e.ProductId, out av);
						families.TryGetValue(o.ProductId, out aw);
						
						// If either row has no family entry the result stays 0, so CompareFamilies
						// is only called with two non-null families here.
						if (av != null && aw != null) {
							ao = CompareFamilies(av, aw, r);
						}
						break;
				}
				return ao;
			}
			
			/// <summary>
			/// Comparer interface implementation.
			/// </summary>
			public int Compare(miroTor.LicReportRow e, miroTor.LicReportRow o) {
				int r = 0;
				// The loop condition stops at the first criterion that tells the rows apart. With
				// no criteria, every pair compares equal.
				for (int ao = 0; ao < criteria.Count && r == 0; ao++) {
					r = CompareByColumn(e, o, criteria[ao]);
				}
				
				return r;
			}
			
			/// <summary>
			/// Container for sorting field/direction.
			/// </summary>
			internal class SortCriterion {
				internal LicenceReportSorter.LicenceRowComparer.ReportSection Column;
				internal LicenceReportSorter.LicenceRowComparer.ReportDirection Direction;
				
				/// <summary>
				/// C'tor.
				/// </summary>
				/// <param name="e">Sorting field.</param>
				/// <param name="o">Sorting direction.</param>
				internal SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection e, LicenceReportSorter.LicenceRowComparer.ReportDirection o) {
					Column = e;
					Direction = o;
				}
			} //SortCriterion
		} //LicenceRowComparer
		
		#endregion
	} //LicenceReportSorter
}
