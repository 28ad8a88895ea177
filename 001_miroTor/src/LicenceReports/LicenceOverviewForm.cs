/*
 * Shows a licence overview report in the inherited report grid, using either the rental report or
 * its per-key variant as KeyMode selects. The key constructor sets KeyMode before choosing
 * columns, so the key column appears only in key mode. PrepareReport shows the base message when
 * the report is flagged inconsistent. It then fills the grid through LoadLicenceRows, which looks
 * the same report up again and writes one numbered grid row per report row.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.ComponentModel;
using miroTor;

namespace LicenceReports
{
	class LicenceOverviewForm : LicenseReports3.LicenseReportForm
	{
		/// <summary>
		/// Chooses the report name in both PrepareReport and LoadLicenceRows, so it must be set
		/// before either runs.
		/// </summary>
		internal bool KeyMode;
		
		private System.ComponentModel.IContainer components = null;
		
		public LicenceOverviewForm()
			: base()
		{
			InitializeComponent();
			KeyMode = false;
		}
		
		public LicenceOverviewForm(bool isKey, string key)
			: base(key)
		{
			KeyMode = isKey;
			InitializeComponent();
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24442)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(1660)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(3894)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24564)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24580)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24612)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24630)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24668)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24702)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(3056)].Visible = KeyMode;
		}
		
		internal override void PrepareReport()
		{
			// IsDataStale acts as a loaded flag here: the grid is filled only while it is false,
			// and setting it true makes later calls skip the reload.
			if (!IsDataStale)
			{
				miroTor.LicReport report = null;
				if (KeyMode)
					report = ReportData.MZWcSMj4kv(Reports2.ReportNames.LicenceOverviewRentalKey);
				else
					report = ReportData.MZWcSMj4kv(Reports2.ReportNames.LicenceOverviewRental);
				// A missing report counts as consistent, so the message stays hidden.
				SetMessageVisible(report != null ? report.Inconsistent : false);
				LoadLicenceRows();
				IsDataStale = true;
			}
		}
		
		internal void LoadLicenceRows()
		{
			// Clearing first keeps the grid index equal to the loop index, so Rows[i] and
			// Rows[rowIndex - 1] both name the row just added.
			ReportGrid.Rows.Clear();
			// One-based number for the first column; for the third report row, i is 2 and rowIndex
			// is 3.
			int rowIndex = 1;
			miroTor.LicReport report = null;
			if (KeyMode)
				report = ReportData.MZWcSMj4kv(Reports2.ReportNames.LicenceOverviewRentalKey);
			else
				report = ReportData.MZWcSMj4kv(Reports2.ReportNames.LicenceOverviewRental);
			if (report != null)
			{
				for (int i = 0; i < report.Rows.Count; i++)
				{
					miroTor.LicReportRow row = report.Rows[i];
					ReportGrid.Rows.Add(1);
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24442)].Value = rowIndex;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(1660)].Value = row.Product;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(3894)].Value = row.Type;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24564)].Value = row.LicSum;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24580)].Value = row.LicActivations;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24612)].Value = row.LicFree;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24630)].Value = ViewState.donq9XN7re(row.RentalBegin);
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24668)].Value = ViewState.donq9XN7re(row.RentalEnd);
					// Outside key mode the cell gets an empty string, matching its hidden column.
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(3056)].Value = KeyMode ? row.Key : "";
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24702)].Value = row.Comment;
					// Keeps the source report row on the grid row so it can be read back from the
					// grid.
					ReportGrid.Rows[rowIndex - 1].Tag = row;
					rowIndex++;
				}
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
