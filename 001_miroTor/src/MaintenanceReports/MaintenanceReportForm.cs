/*
 * Shows a maintenance report in the inherited report grid and marks overdue maintenance in red.
 * The report comes from a single report name with no key variant. PrepareReport fills the grid
 * once through LoadMaintenanceRows, which stores each report row in its grid row's Tag.
 * CellFormatting later reads that Tag back to style the maintenance column.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using miroTor;

namespace MaintenanceReports
{
	class MaintenanceReportForm : LicenseReports3.LicenseReportForm
	{
		private System.ComponentModel.IContainer components = null;
		
		public MaintenanceReportForm(bool isKey, string key)
			: base(key)
		{
			InitializeComponent();
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24442)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(1660)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24450)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(24510)].Visible = true;
			ReportGrid.Columns[ResourceStrings.StringTable.Cjvtf0fWIq(3056)].Visible = true;
		}
		
		internal override void PrepareReport()
		{
			// Loads only while IsDataStale is false and then sets it true, so later calls skip the
			// reload.
			if (!IsDataStale)
			{
				LoadMaintenanceRows();
				IsDataStale = true;
			}
		}
		
		internal void LoadMaintenanceRows()
		{
			ReportGrid.Rows.Clear();
			int rowIndex = 1;
			miroTor.LicReport report = ReportData.MZWcSMj4kv(Reports2.ReportNames.AvailabilityWartung);
			if (report != null)
			{
				for (int i = 0; i < report.Rows.Count; i++)
				{
					miroTor.LicReportRow row = report.Rows[i];
					ReportGrid.Rows.Add(1);
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24442)].Value = rowIndex;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(1660)].Value = row.Product;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24450)].Value = row.MaintenanceElapsed;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(24510)].Value = row.LastMaintenance;
					ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.Cjvtf0fWIq(3056)].Value = row.Key;
					// Rows were cleared first, so rowIndex - 1 equals i and the Tag lands on the
					// row just added.
					ReportGrid.Rows[rowIndex - 1].Tag = row;
					rowIndex++;
				}
			}
		}
		
		internal override void CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
		{
			// Only the maintenance column gets custom styling; every other column is handed to the
			// base formatting.
			if (ReportGrid.Columns[e.ColumnIndex].Name.Equals(ResourceStrings.StringTable.Cjvtf0fWIq(24450)))
			{
				miroTor.LicReportRow row = (miroTor.LicReportRow)ReportGrid.Rows[e.RowIndex].Tag;
				if (row != null)
				{
					// MaintenanceElapsed must be date text readable with the invariant culture. An
					// end date before the local DateTime.Now turns the text red, while a later one
					// keeps the default colour.
					DateTime maintenanceEnd = System.DateTime.Parse(row.MaintenanceElapsed, System.Globalization.CultureInfo.InvariantCulture);
					if (maintenanceEnd < System.DateTime.Now)
					{
						e.CellStyle.ForeColor = System.Drawing.Color.Red;
					}
				}
			}
			else
			{
				base.CellFormatting(sender, e);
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
