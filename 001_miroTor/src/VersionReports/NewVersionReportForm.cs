/*
 * Shows the new-version availability report in the inherited report grid, using either the plain
 * report or its per-key variant as KeyMode selects. The constructor sets KeyMode before choosing
 * columns, so the key column appears only in key mode. PrepareReport shows the base message when
 * the report is flagged inconsistent. It then fills the grid once through LoadNewVersionRows,
 * which looks the report up again and writes one numbered grid row per report row.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using miroTor;

namespace VersionReports
{
	class NewVersionReportForm : LicenseReports3.LicenseReportForm
	{
		internal bool KeyMode;
		
		private System.ComponentModel.IContainer components = null;
		
		public NewVersionReportForm(bool isKey, string key)
			: base(key)
		{
			KeyMode = isKey;
			InitializeComponent();
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24442)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(1660)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24720)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(3894)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24738)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24760)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24784)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(3056)].Visible = KeyMode;
		}
		
		internal override void PrepareReport()
		{
			// IsDataStale acts as a loaded flag: rows are filled only while it is false, and
			// setting it true makes later calls skip the work.
			if (!IsDataStale)
			{
				miroTor.LicReport report = null;
				if (KeyMode)
					report = ReportData.MZWcSMj4kv(Reports2.ReportNames.AvailabilityOfNewVersionsKey);
				else
					report = ReportData.MZWcSMj4kv(Reports2.ReportNames.AvailabilityOfNewVersions);
				// A null report counts as consistent, so the message stays hidden.
				SetMessageVisible(report != null ? report.Inconsistent : false);
				LoadNewVersionRows();
				IsDataStale = true;
			}
		}
		
		internal void LoadNewVersionRows()
		{
			ReportGrid.Rows.Clear();
			// One-based number for the first column; report row i = 0 is shown as 1.
			int rowIndex = 1;
			miroTor.LicReport report = null;
			if (KeyMode)
				report = ReportData.MZWcSMj4kv(Reports2.ReportNames.AvailabilityOfNewVersionsKey);
			else
				report = ReportData.MZWcSMj4kv(Reports2.ReportNames.AvailabilityOfNewVersions);
			if (report != null)
			{
				for (int i = 0; i < report.Rows.Count; i++)
				{
					miroTor.LicReportRow row = report.Rows[i];
					ReportGrid.Rows.Add(1);
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24442)].Value = rowIndex;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(1660)].Value = row.Product;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24720)].Value = row.Version;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(3894)].Value = row.Type;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24738)].Value = row.LicUsable;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24760)].Value = row.NewVersion;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24784)].Value = row.NewVersionLicenses;
					// Outside key mode the key cell keeps the value of a freshly added row, and
					// its column is hidden.
					if (KeyMode)
					{
						ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(3056)].Value = row.Key;
					}
					// rowIndex - 1 equals i because the grid was cleared first, so the report row
					// is stored on the row just added.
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
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
