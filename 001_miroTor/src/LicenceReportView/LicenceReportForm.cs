/*
 * Shows a licence overview report as a grid with one row per report row, and shows the licence-key
 * column only when the form is built with keys shown. The constructor sets ShowKeys before
 * configuring columns, and both PrepareReport and PopulateRows read it to choose between the keyed
 * and the plain overview report from ReportData. PrepareReport sets the inconsistency message,
 * reveals two extra date columns when some row's Version matches a resource string, and then fills
 * the grid. IsDataStale limits this to calls made while the flag is false, and PrepareReport sets
 * it to true afterwards.
 */
using System;
using System.ComponentModel;
using System.Data;

namespace LicenceReportView {
	/// <summary>
	/// Overview window - displaying raw data in a table.
	/// </summary>
	internal class LicenceReportForm : LicenseReports3.LicenseReportForm {
		/// <summary>
		/// Set once in the constructor. It decides both the key column's visibility and which
		/// report is fetched.
		/// </summary>
		internal System.Boolean ShowKeys;
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// c'tor
		/// </summary>
		/// <param name="e">Show licence keys.</param>
		/// <param name="o"></param>
		public LicenceReportForm(System.Boolean e, System.String o)
		: base(o) {
			components = null;
			
			ShowKeys = e;
			
			InitializeComponent();
			
			// Columns are looked up by the text of these resource strings, so each string must
			// name an existing column in ReportGrid.
			ReportGrid.Columns[ResourceStrings.StringTable.GetString(24442)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.GetString(1660)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.GetString(24720)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.GetString(3894)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.GetString(24738)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.GetString(37144)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.GetString(24702)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.GetString(37112)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.GetString(37086)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.GetString(37058)].Visible = true;
			// The key column follows ShowKeys. The two columns that hold RentalBegin and RentalEnd
			// are left for PrepareReport to reveal.
			ReportGrid.Columns[ResourceStrings.StringTable.GetString(3056)].Visible = ShowKeys;
		}
		
		#region Member methods
		/// <summary>
		/// Prepare data for visualization.
		/// </summary>
		internal override void PrepareReport() {
			// Runs only while IsDataStale is false. Setting it to true at the end makes later
			// calls return at once until something clears it.
			if (!IsDataStale) {
				miroTor.LicReport lr = null;
				if (ShowKeys) lr = ReportData.GetReport(Reports2.ReportNames.LicenceOverviewAllKey);
				else lr = ReportData.GetReport(Reports2.ReportNames.LicenceOverviewAll);
				
				//show inconsistencies
				SetMessageVisible(lr != null ? lr.Inconsistent : false);
				
				// With no report the grid is left as it was, but the flag is still set below.
				if (lr != null) {
					//check for rentals
					if (lr.Rows.Find(row => row.Version == ResourceStrings.StringTable.GetString(954)) != null) {
						// These columns are only ever made visible here, never hidden again, so
						// they stay shown once a matching row has appeared.
						ReportGrid.Columns[ResourceStrings.StringTable.GetString(24630)].Visible = true;
						ReportGrid.Columns[ResourceStrings.StringTable.GetString(24668)].Visible = true;
					}

					PopulateRows();
				}

				IsDataStale = true;
			}
		}
		
		/// <summary>
		/// Bind to visualization component.
		/// </summary>
		internal void PopulateRows() {
			// Clearing first makes a repeated call rebuild the grid instead of appending to it.
			ReportGrid.Rows.Clear();
			
			// i is the one-based number shown in the first column, and x is the zero-based grid
			// index, so i-1 always equals x.
			int i = 1;
			miroTor.LicReport lr = null;
			if (ShowKeys) lr = ReportData.GetReport(Reports2.ReportNames.LicenceOverviewAllKey);
			else lr = ReportData.GetReport(Reports2.ReportNames.LicenceOverviewAll);

			if (lr != null) {
				for (int x = 0; x < lr.Rows.Count; x++) {
					miroTor.LicReportRow lrr = (miroTor.LicReportRow)lr.Rows[x];
					
					// Adds exactly one row, which becomes index x because the grid was emptied
					// above.
					ReportGrid.Rows.Add(1);
					
					ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(24442)].Value = i;
					ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(1660)].Value = lrr.Product;
					ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(24720)].Value = lrr.Version;
					ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(3894)].Value = lrr.Type;
					ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(24738)].Value = lrr.LicUsable;
					ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(37144)].Value = lrr.ActivatedVersions;
					ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(24702)].Value = lrr.Comment;
					ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(37112)].Value = lrr.DesiredUpdates;
					ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(37086)].Value = lrr.FreeUpdates;
					ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(37058)].Value = lrr.FreeVersions;
					
					// For rows whose Version matches resource string 954, the date columns get
					// formatted RentalBegin and RentalEnd, and the two update columns are
					// overwritten with resource string 24192. Other rows get that string in the
					// date columns instead.
					if (lrr.Version == ResourceStrings.StringTable.GetString(954)) {
						ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(24630)].Value = DateFormatter.FormatDate(lrr.RentalBegin);
						ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(24668)].Value = DateFormatter.FormatDate(lrr.RentalEnd);
						ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(37112)].Value = ResourceStrings.StringTable.GetString(24192);
						ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(37086)].Value = ResourceStrings.StringTable.GetString(24192);
					}
					else {
						ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(24630)].Value = ResourceStrings.StringTable.GetString(24192);
						ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(24668)].Value = ResourceStrings.StringTable.GetString(24192);
					}
					
					// Without ShowKeys the key cell keeps its default value.
					if (ShowKeys) {
						ReportGrid.Rows[x].Cells[ResourceStrings.StringTable.GetString(3056)].Value = lrr.Key;
					}
					
					// The source row is kept on the grid row so it can be read back from the grid.
					ReportGrid.Rows[i-1].Tag = lrr;
					i++;
				}
			}
		}
		
		/// <summary>
		/// cleanup
		/// </summary>
		/// <param name="e"></param>
		protected override void Dispose(System.Boolean e) {
			// Owned components are released only on an explicit Dispose (e true), not from a
			// finalizer. The base class then releases its own resources.
			if (e && components != null) {
				components.Dispose();
			}
			
			base.Dispose(e);
		}
		
		/// <summary>
		/// Only creates the container that Dispose later releases.
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion
	} //LicenceReportForm
}
