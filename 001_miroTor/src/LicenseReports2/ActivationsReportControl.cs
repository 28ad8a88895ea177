/*
 * Fills a grid with one row per entry of the detailed activations report, with every column shown.
 * The constructor makes each column visible, and PrepareReport copies the report rows into the
 * grid and formats the activation and validity dates for display. PrepareReport does its work only
 * while IsDataStale is false, and it sets the flag to true when it finishes. Each grid row keeps
 * its source report row in Tag.
 */
#region Using Directives

using System;
using System.Globalization;

using talveNia;
using LicenceReportSorting;
using LicenseReports3;

#endregion

namespace LicenseReports2 {
    internal class ActivationsReportControl : LicenseReportForm {
        /// <summary>
        /// Stays null because InitializeComponent here adds no components, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Passes the title to the base form, then turns on all fourteen columns by name. The names
        /// must match the columns the base grid defines.
        /// </summary>
        public ActivationsReportControl(string iTitle) : base(iTitle) {
            components = null;
            InitializeComponent();

            ReportGrid.Columns["N"].Visible = true;
            ReportGrid.Columns["Product"].Visible = true;
            ReportGrid.Columns["Version"].Visible = true;
            ReportGrid.Columns["Type"].Visible = true;
            ReportGrid.Columns["User"].Visible = true;
            ReportGrid.Columns["EMail"].Visible = true;
            ReportGrid.Columns["Company"].Visible = true;
            ReportGrid.Columns["UID"].Visible = true;
            ReportGrid.Columns["Key"].Visible = true;
            ReportGrid.Columns["Activation"].Visible = true;
            ReportGrid.Columns["PC"].Visible = true;
            ReportGrid.Columns["Updates"].Visible = true;
            ReportGrid.Columns["Users"].Visible = true;
            ReportGrid.Columns["Validity"].Visible = true;
        }

        /// <summary>
        /// Runs only while IsDataStale is false and sets it to true at the end. Later calls leave
        /// the grid unchanged until the flag is cleared again.
        /// </summary>
        internal override void PrepareReport() {
            if (!IsDataStale) {

                // Removes rows from an earlier fill so that row index n - 1 always points at the
                // row just added.
                ReportGrid.Rows.Clear();

                // One-based counter that gives both the shown row number and, minus one, the grid
                // row index.
                int n = 1;

                LicenceReportSorter.LicenceRowComparer oComparer = new LicenceReportSorter.LicenceRowComparer(ReportData.Sorter.ProductFamilies);
                oComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.ProductFamily, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                oComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.ProductName, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                oComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.Version, LicenceReportSorter.LicenceRowComparer.ReportDirection.Descending));
                oComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.Type, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                oComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.User, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                oComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.EMail, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                oComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.Company, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                oComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.UID, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                oComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.Key, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                oComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.Activation, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));

                // If the report is not found, the grid stays empty, but the flag below is still
                // set.
                miroTor.LicReport lR = ReportData.FindReport(Reports2.ReportNames.ActivationsDetailed);
                if (lR != null) {
                    for (int i = 0; i < lR.Rows.Count; i++) {
                        miroTor.LicReportRow lR_Row = lR.Rows[i];
                        // Adds a single row at the end. The grid starts empty, so that row's index
                        // is n - 1.
                        ReportGrid.Rows.Add(1);

                        // On the first pass n is 1, so grid row 0 shows the number 1.
                        ReportGrid.Rows[n - 1].Cells["N"].Value = n;
                        ReportGrid.Rows[n - 1].Cells["Product"].Value = lR_Row.Product;
                        ReportGrid.Rows[n - 1].Cells["Version"].Value = lR_Row.Version;
                        ReportGrid.Rows[n - 1].Cells["Type"].Value = lR_Row.Type;
                        ReportGrid.Rows[n - 1].Cells["User"].Value = lR_Row.User;
                        ReportGrid.Rows[n - 1].Cells["EMail"].Value = lR_Row.EMail;
                        ReportGrid.Rows[n - 1].Cells["Company"].Value = lR_Row.Company;
                        ReportGrid.Rows[n - 1].Cells["UID"].Value = lR_Row.UID;
                        ReportGrid.Rows[n - 1].Cells["Key"].Value = lR_Row.Key;
                        // An empty activation text leaves the cell blank instead of being passed
                        // to the date formatter.
                        if (lR_Row.Activation.Length > 0)
                            ReportGrid.Rows[n - 1].Cells["Activation"].Value = DateFormatter.FormatDate(lR_Row.Activation);
                        else
                            ReportGrid.Rows[n - 1].Cells["Activation"].Value = "";

                        ReportGrid.Rows[n - 1].Cells["PC"].Value = lR_Row.PC;
                        ReportGrid.Rows[n - 1].Cells["Updates"].Value = lR_Row.Updates;
                        ReportGrid.Rows[n - 1].Cells["Users"].Value = lR_Row.Users;

                        DateTime DateValidity;

                        // Checks with the invariant culture whether the validity text is a date.
                        // The parsed value is discarded, and only the original text goes to the
                        // formatter.
                        if (DateTime.TryParse(lR_Row.TextValidity, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateValidity)) {
                            ReportGrid.Rows[n - 1].Cells["Validity"].Value =
                                DateFormatter.FormatDate(lR_Row.TextValidity);
                        } else {
                            // Validity text that does not parse as a date is shown exactly as
                            // stored.
                            ReportGrid.Rows[n - 1].Cells["Validity"].Value = lR_Row.TextValidity;
                        }

                        // Keeps the source report row with its grid row, so code that has only the
                        // grid row can still reach the full report data.
                        ReportGrid.Rows[n - 1].Tag = lR_Row;
                        n++;
                    }
                }
                IsDataStale = true;
            }
        }

        /// <summary>
        /// Disposes the owned components only on an explicit dispose, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Suspends layout while the scaling, name and size are set, then resumes without forcing
        /// an immediate layout pass.
        /// </summary>
        private void InitializeComponent() {
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Name = "LicensesDetailed";
            Size = new System.Drawing.Size(440, 270);
            ResumeLayout(false);
        }
    }
}
