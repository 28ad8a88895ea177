/*
 * Shows a licence overview report in the inherited grid, in one of two modes fixed at
 * construction: key mode reads the LicenceOverviewShortKey report and also shows the key column,
 * while the other mode reads LicenceOverviewShort. The constructor makes the common columns
 * visible. PrepareReport then fetches the report, sets the inconsistency message, shows the two
 * rental-date columns if any row carries the matching version value, and calls RefreshRows to
 * rebuild the grid. IsDataStale gates PrepareReport, so its work runs only while the flag is
 * false, and the flag is then set.
 */
using miroTor;

namespace LicenceOverview {
    internal class LicenceOverviewForm : LicenseReports3.LicenseReportForm {
        /// <summary>
        /// Set only by the constructor. It selects which report is fetched and whether the key
        /// column is shown and filled.
        /// </summary>
        internal bool ShortKeyMode;

        private System.ComponentModel.IContainer components;

        public LicenceOverviewForm(bool shortKeyMode, string title)
            : base(title) {
            components = null;
            ShortKeyMode = shortKeyMode;
            InitializeComponent();
            ReportGrid.Columns[ResourceStrings.StringTable.GetString(24442)].Visible = true;
            ReportGrid.Columns[ResourceStrings.StringTable.GetString(1660)].Visible = true;
            ReportGrid.Columns[ResourceStrings.StringTable.GetString(24720)].Visible = true;
            ReportGrid.Columns[ResourceStrings.StringTable.GetString(3894)].Visible = true;
            ReportGrid.Columns[ResourceStrings.StringTable.GetString(24738)].Visible = true;
            ReportGrid.Columns[ResourceStrings.StringTable.GetString(24702)].Visible = true;
            // The key column follows the mode. The two rental columns keep the base form's setting
            // until PrepareReport finds a matching row.
            ReportGrid.Columns[ResourceStrings.StringTable.GetString(3056)].Visible = ShortKeyMode;
        }

        internal override void PrepareReport() {
            if (!IsDataStale) {
                LicReport report = null;
                if (ShortKeyMode) report = ReportData.GetReport(Reports2.ReportNames.LicenceOverviewShortKey);
                else report = ReportData.GetReport(Reports2.ReportNames.LicenceOverviewShort);
                // When no report is found, the message is hidden rather than shown.
                SetMessageVisible(report != null ? report.Inconsistent : false);
                if (report != null) {
                    // Rental columns are only ever turned on here, never off, so once shown they
                    // stay visible across later calls.
                    if (report.Rows.Find(delegate (LicReportRow lrr) {
                        return lrr.Version == ResourceStrings.StringTable.GetString(954);
                    }) != null) {
                        ReportGrid.Columns[ResourceStrings.StringTable.GetString(24630)].Visible = true;
                        ReportGrid.Columns[ResourceStrings.StringTable.GetString(24668)].Visible = true;
                    }
                    RefreshRows();
                }
                // Set even when no report was found, so PrepareReport does nothing more until
                // something outside this class clears the flag.
                IsDataStale = true;
            }
        }

        internal void RefreshRows() {
            ReportGrid.Rows.Clear();
            int rowNumber = 1;
            LicReport report = null;
            if (ShortKeyMode) {
                report = ReportData.GetReport(Reports2.ReportNames.LicenceOverviewShortKey);
            }
            else {
                report = ReportData.GetReport(Reports2.ReportNames.LicenceOverviewShort);
            }
            if (report != null) {
                // The grid row index i and rowNumber move in step, with rowNumber always i + 1:
                // the first report row is numbered 1 and its Tag is set on grid row 0.
                for (int i = 0; i < report.Rows.Count; i++) {
                    LicReportRow row = report.Rows[i];
                    ReportGrid.Rows.Add(1);
                    ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.GetString(24442)].Value = rowNumber;
                    ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.GetString(1660)].Value = row.Product;
                    ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.GetString(24720)].Value = row.Version;
                    ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.GetString(3894)].Value = row.Type;
                    ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.GetString(24738)].Value = row.LicUsable;
                    ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.GetString(24702)].Value = row.Comment;
                    // Only rows whose version equals this entry get formatted rental dates. Every
                    // other row gets the same placeholder entry in both rental cells.
                    if (row.Version == ResourceStrings.StringTable.GetString(954)) {
                        ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.GetString(24630)].Value = DateFormatter.FormatDate(row.RentalBegin);
                        ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.GetString(24668)].Value = DateFormatter.FormatDate(row.RentalEnd);
                    }
                    else {
                        ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.GetString(24630)].Value = ResourceStrings.StringTable.GetString(24192);
                        ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.GetString(24668)].Value = ResourceStrings.StringTable.GetString(24192);
                    }
                    if (ShortKeyMode) {
                        ReportGrid.Rows[i].Cells[ResourceStrings.StringTable.GetString(3056)].Value = row.Key;
                    }
                    // Keeps the source LicReportRow on the grid row's Tag, next to the values
                    // copied into its cells.
                    ReportGrid.Rows[rowNumber - 1].Tag = row;
                    rowNumber++;
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
    }
}
