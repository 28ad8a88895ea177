/*
 * Shows the activations summary report in a grid. The constructor fixes which columns are visible.
 * PrepareReport sorts the report's rows with a comparer built from the store's product families,
 * and AddRows copies each sorted row into one grid row. Both methods look up the report by the
 * same name through ReportData, so the order set in PrepareReport is the order AddRows writes. The
 * IsDataStale flag makes PrepareReport do its work once, until the flag is set back to false.
 */
using LicenseReportViews;
using LicenceReportSorting;
using miroTor;

namespace LicenseReportViews
{
    /// <summary>
    /// Summary description for ActivationSummaryReport.
    /// </summary>
    internal class ActivationsSummaryView : LicenseReports3.LicenseReportForm
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set from the constructor's IsLastVersion argument; it decides both whether the order ID
        /// column is visible and whether AddRows fills it.
        /// </summary>
        internal bool ShowKeyColumn;

        public ActivationsSummaryView(bool IsLastVersion, string sName)
            : base(sName)
        {
            components = null;
            ShowKeyColumn = IsLastVersion;
            InitializeComponent();
            // The rental begin and end columns are not switched on here; PrepareReport shows them
            // only when some row is a full licence.
            ReportGrid.Columns[Table_ORDERING].Visible = true; ;
            ReportGrid.Columns[Table_PRODUCT].Visible = true;
            ReportGrid.Columns[Table_VERSION].Visible = true;
            ReportGrid.Columns[Table_TYPE].Visible = true;
            ReportGrid.Columns[Table_NUMBER_UPDATES].Visible = true;
            ReportGrid.Columns[Table_ACTIVATIONS].Visible = true;
            ReportGrid.Columns[Table_REMAINING_ACTIVATIONS].Visible = true;
            ReportGrid.Columns[Table_AVAILABLE_ACTIVATIONS].Visible = true;
            ReportGrid.Columns[Table_ORDER_ID].Visible = ShowKeyColumn;
        }

        internal override void PrepareReport()
        {
            // Runs only while IsDataStale is false; the flag is set to true at the end, so
            // repeated calls do nothing until it is reset to false.
            if (!IsDataStale)
            {
                // Sort criteria are added in this order: product, version, family (descending),
                // the ROrT section, contract count and activation count.
                LicenceReportSorter.LicenceRowComparer rowComparer = new LicenceReportSorter.LicenceRowComparer(ReportData.ProductStore.ProductFamilies);
                rowComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.CI_Product, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                rowComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.CI_Version, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                rowComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.CI_Family, LicenceReportSorter.LicenceRowComparer.ReportDirection.Descending));
                rowComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.CI_ROrT, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                rowComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.CI_NumContracts, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));
                rowComparer.AddCriterion(new LicenceReportSorter.LicenceRowComparer.SortCriterion(LicenceReportSorter.LicenceRowComparer.ReportSection.CI_NumAct, LicenceReportSorter.LicenceRowComparer.ReportDirection.Ascending));

                LicReport oActivationSummaryReport = null;
                // A null result means no report of that name is loaded; the grid is then left as
                // it was and only the flag is set.
                oActivationSummaryReport = ReportData.FindReport(Reports2.ReportNames.ActivationsSummary);

                if (oActivationSummaryReport != null)
                {
                    // The stored rows are sorted in place, so AddRows, which fetches the same
                    // report again, writes them in this order.
                    oActivationSummaryReport.Rows.Sort(rowComparer);
                    // The rental columns are shown only if at least one row has the exact version
                    // text "Full License"; otherwise this method leaves their visibility
                    // unchanged.
                    if (oActivationSummaryReport.Rows.Find(delegate(LicReportRow lrr) { return lrr.Version == "Full License"; }) != null)
                    {
                        ReportGrid.Columns[Table_RENTAL_BEGIN].Visible = true;
                        ReportGrid.Columns[Table_RENTAL_END].Visible = true;
                    }
                    AddRows();
                }
                IsDataStale = true;
            }
        }

        private void AddRows()
        {
            // Clearing first keeps report index i in line with grid row i, since each pass of the
            // loop adds exactly one row.
            ReportGrid.Rows.Clear();

            // One-based display number: the first row shows 1 and the third shows 3.
            int iOrdering = 1;
            LicReport oActivationSummaryReport = null;
            oActivationSummaryReport = ReportData.FindReport(Reports2.ReportNames.ActivationsSummary);
            if (oActivationSummaryReport != null)
            {
                for (int i = 0; i < oActivationSummaryReport.Rows.Count; ++i)
                {
                    LicReportRow oLicReportRow = oActivationSummaryReport.Rows[i];
                    ReportGrid.Rows.Add(1);
                    ReportGrid.Rows[i].Cells[Table_ORDERING].Value = iOrdering;
                    ReportGrid.Rows[i].Cells[Table_PRODUCT].Value = oLicReportRow.Product;
                    ReportGrid.Rows[i].Cells[Table_VERSION].Value = oLicReportRow.Version;
                    ReportGrid.Rows[i].Cells[Table_TYPE].Value = oLicReportRow.Type;
                    ReportGrid.Rows[i].Cells[Table_NUMBER_UPDATES].Value = oLicReportRow.Updates;
                    ReportGrid.Rows[i].Cells[Table_ACTIVATIONS].Value = oLicReportRow.LicSum;
                    ReportGrid.Rows[i].Cells[Table_REMAINING_ACTIVATIONS].Value = oLicReportRow.LicActivations;
                    ReportGrid.Rows[i].Cells[Table_AVAILABLE_ACTIVATIONS].Value = oLicReportRow.LicFree;
                    // Only rows whose version equals "Full License" get formatted rental dates;
                    // every other row shows "-" in both columns.
                    if (oLicReportRow.Version == "Full License")
                    {
                        ReportGrid.Rows[i].Cells[Table_RENTAL_BEGIN].Value = DateFormatter.donq9XN7re(oLicReportRow.RentalBegin);
                        ReportGrid.Rows[i].Cells[Table_RENTAL_END].Value = DateFormatter.donq9XN7re(oLicReportRow.RentalEnd);
                    }
                    else
                    {
                        ReportGrid.Rows[i].Cells[Table_RENTAL_BEGIN].Value = "-";
                        ReportGrid.Rows[i].Cells[Table_RENTAL_END].Value = "-";
                    }
                    // When ShowKeyColumn is false the order ID cell stays empty, matching the
                    // hidden column.
                    if (ShowKeyColumn)
                    {
                        ReportGrid.Rows[i].Cells[Table_ORDER_ID].Value = oLicReportRow.Key;
                    }
                    // iOrdering-1 equals i here, so the Tag holds the source row for the grid row
                    // just filled.
                    ReportGrid.Rows[iOrdering-1].Tag = oLicReportRow;
                    iOrdering++;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, not from a
            // finalizer, and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Sets the scaling base, name and initial size; no child controls are created here, so
        /// components stays null.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ActivationSummaryReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ActivationSummaryReport";
            this.Size = new System.Drawing.Size(426, 251);
            this.ResumeLayout(false);

        }
    }
}
