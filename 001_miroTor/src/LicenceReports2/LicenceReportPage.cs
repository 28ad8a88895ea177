/*
 * A page that shows a licence overview report in the grid it inherits from the base report form.
 * The constructor sets which columns are shown; the key column is visible only when key lookup was
 * requested. PrepareReport runs only while IsDataStale is false. It picks the detailed report,
 * with or without keys, sorts its rows with a six-criterion comparer and shows or hides the
 * inconsistency message. It shows the rental columns if a row carries the rental version string,
 * fills the grid, and then sets IsDataStale to true. FillGrid rebuilds the grid from the report
 * each time it is called.
 */
using System;
using System.Windows.Forms;
using miroTor;
using LicenceRowComparer = LicenceReportSorting.LicenceReportSorter.LicenceRowComparer;

namespace LicenceReports2
{
	/// <summary>
	/// Zusammenfassung für LicenceReportPage.
	/// </summary>
	internal class LicenceReportPage : LicenseReports3.LicenseReportForm
	{
        /// <summary>
        /// Set once in the constructor. It chooses which report is read (the key variant or the
        /// plain one) and whether the key column is shown and filled.
        /// </summary>
        internal bool UseKeyLookup;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LicenceReportPage(bool _bReport, string _strInfo):base(_strInfo)
		{
			#region MyRegion
			InitializeComponent();

			UseKeyLookup = _bReport;


			// The rental begin and end columns are not touched here; only PrepareReport can make
			// them visible.
			ReportGrid.Columns[cKEY].Visible = UseKeyLookup;

			// columns has to be set visible
			ReportGrid.Columns[cSTATE].Visible = true;
			ReportGrid.Columns[cPRODUCT].Visible = true;
			ReportGrid.Columns[cVERSION].Visible = true;
			ReportGrid.Columns[cTYPE].Visible = true;
			ReportGrid.Columns[cALLOWED].Visible = true;
			ReportGrid.Columns[cUSED].Visible = true;
			ReportGrid.Columns[cCOMMENT].Visible = true;
			ReportGrid.Columns[cDESIREDUPDATES].Visible = true;
			ReportGrid.Columns[cFREEUPDATES].Visible = true;
			ReportGrid.Columns[cFREEVERSIONS].Visible = true;
			#endregion
		}

		/// <summary>
		/// Looks up a string by its numeric id in the resource string table.
		/// </summary>
		private static string GetString(int e)
		{
			return ResourceStrings.StringTable.Get(e);
		}

		#region UpdatePage
		internal override void PrepareReport()
		{
            // IsDataStale is set to true at the end even when no report is found, so later calls
            // do nothing until the flag is cleared again.
            if (!IsDataStale)
			{
				//Report sortieren
				LicenceRowComparer rc = new LicenceRowComparer(ReportData.Sorter.ProductFamilies);
				// Six criteria are added: family index, product index, version descending, then
				// licence type, rental begin and rental end, all ascending.
				rc.AddCriterion(new LicenceRowComparer.SortCriterion(LicenceRowComparer.ReportSection.FamilyIndex, LicenceRowComparer.ReportDirection.Ascending));
				rc.AddCriterion(new LicenceRowComparer.SortCriterion(LicenceRowComparer.ReportSection.ProductIndex, LicenceRowComparer.ReportDirection.Ascending));
				rc.AddCriterion(new LicenceRowComparer.SortCriterion(LicenceRowComparer.ReportSection.Version, LicenceRowComparer.ReportDirection.Descending));
				rc.AddCriterion(new LicenceRowComparer.SortCriterion(LicenceRowComparer.ReportSection.LicenseType, LicenceRowComparer.ReportDirection.Ascending));
				rc.AddCriterion(new LicenceRowComparer.SortCriterion(LicenceRowComparer.ReportSection.RentalBegin, LicenceRowComparer.ReportDirection.Ascending));
				rc.AddCriterion(new LicenceRowComparer.SortCriterion(LicenceRowComparer.ReportSection.RentalEnd, LicenceRowComparer.ReportDirection.Ascending));

				LicReport lr = null;
				if (UseKeyLookup)
					lr = ReportData.GetLicReport(Reports2.ReportNames.LicenceOverviewAllDetailedKey);
				else
					lr = ReportData.GetLicReport(Reports2.ReportNames.LicenceOverviewAllDetailed);
				// The row list is sorted in place. With no report, sorting and filling are
				// skipped, the message is hidden, and the grid keeps its old rows.
				if (lr != null)
					lr.Rows.Sort(rc);

				SetMessageVisible(lr != null ? lr.Inconsistent : false);

				if (lr != null)
				{

                    // One row whose Version equals string 21 is enough to show both rental
                    // columns. Nothing here hides them again, so they stay visible for later
                    // reports.
                    if (lr.Rows.Find(lrr => lrr.Version == GetString(21)) != null)
					{
						ReportGrid.Columns[cRENTALBEGIN].Visible = true;
						ReportGrid.Columns[cRENTALEND].Visible = true;
					}				
					FillGrid();
				}

                IsDataStale = true;
			}
        }
        /// <summary>
        /// Clears the grid and adds one grid row per report row, in the report's current order.
        /// </summary>
        internal void FillGrid()
        {
            #region MyRegion
            ReportGrid.Rows.Clear();
            // i is a running number that starts at 1 and is written to the state column. It moves
            // in step with j, so i - 1 equals j and the Tag lands on the row just filled.
            int i = 1;

            LicReport lr = null;
            if (UseKeyLookup)
            {
                lr = ReportData.GetLicReport(Reports2.ReportNames.LicenceOverviewAllDetailedKey);
            }
            else
            {
                lr = ReportData.GetLicReport(Reports2.ReportNames.LicenceOverviewAllDetailed);
            }
            if (lr != null)
            {

                for (int j = 0; j < lr.Rows.Count; j++)
                {
                    miroTor.LicReportRow lrr = lr.Rows[j];

                    ReportGrid.Rows.Add(1);
                    ReportGrid.Rows[j].Cells[cSTATE].Value = i;
                    ReportGrid.Rows[j].Cells[cPRODUCT].Value = lrr.Product;
                    ReportGrid.Rows[j].Cells[cVERSION].Value = lrr.Version;
                    ReportGrid.Rows[j].Cells[cTYPE].Value = lrr.Type;
                    ReportGrid.Rows[j].Cells[cALLOWED].Value = lrr.LicUsable;
                    ReportGrid.Rows[j].Cells[cUSED].Value = lrr.ActivatedVersions;
                    ReportGrid.Rows[j].Cells[cCOMMENT].Value = lrr.Comment;
                    ReportGrid.Rows[j].Cells[cDESIREDUPDATES].Value = lrr.DesiredUpdates;
                    ReportGrid.Rows[j].Cells[cFREEUPDATES].Value = lrr.FreeUpdates;
                    ReportGrid.Rows[j].Cells[cFREEVERSIONS].Value = lrr.FreeVersions;

                    // Rental rows get reformatted begin and end dates, and string 14154 in both
                    // update columns. Every other row gets string 14154 in both rental columns
                    // instead, so these four cells are filled in either case.
                    if (lrr.Version == GetString(21))
                    {
                        ReportGrid.Rows[j].Cells[cRENTALBEGIN].Value = ViewState.ReformatDate(lrr.RentalBegin);
                        ReportGrid.Rows[j].Cells[cRENTALEND].Value = ViewState.ReformatDate(lrr.RentalEnd);

                        ReportGrid.Rows[j].Cells[cDESIREDUPDATES].Value = GetString(14154);
                        ReportGrid.Rows[j].Cells[cFREEUPDATES].Value = GetString(14154);
                    }
                    else
                    {
                        ReportGrid.Rows[j].Cells[cRENTALBEGIN].Value = GetString(14154);
                        ReportGrid.Rows[j].Cells[cRENTALEND].Value = GetString(14154);
                    }

                    // Without key lookup the key cell is left empty in its hidden column.
                    if (UseKeyLookup)
                    {
                        ReportGrid.Rows[j].Cells[cKEY].Value = lrr.Key;
                    }
                    ReportGrid.Rows[i - 1].Tag = lrr;
                    i++;
                }
            }
            #endregion
        }
		#endregion
		
        #region GeneratedCode
		/// <summary>
		/// Die benutzten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion
	}
}
