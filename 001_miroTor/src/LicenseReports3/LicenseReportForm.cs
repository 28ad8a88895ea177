/*
 * Shows license report rows in a read-only grid that can be colored per column, filtered by
 * selected cell values, copied to the clipboard and sorted with custom rules. Both constructors
 * run InitializeGrid, which builds the controls through InitializeComponent, sets localized header
 * texts and hides every column except the fill column. LayoutControls, SetReportData,
 * PrepareReport and CellFormatting are virtual, so a derived report can show its own columns and
 * fill the grid. Each row's Tag carries a miroTor.LicReportRow, and both cell formatting and
 * sorting read it. FilterActive is the shared filter state: FilterSelectedRows sets it,
 * ShowAllRows clears it, and the context menu reads it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using LicenceRowComparer = LicenceReportSorting.LicenceReportSorter.LicenceRowComparer;

namespace LicenseReports3
{
	internal class LicenseReportForm: miroTor.LmPage
	{
		/// <summary>
		/// Set by SetReportData. Sorting on the type, licenses or date column reads
		/// ProductStore.ProductFamilies from it, so it must be assigned before the user sorts one
		/// of those columns.
		/// </summary>
		internal LicenseReports.LicenseReportStore  ReportData ;

		/// <summary>
		/// Cleared by InitializeGrid and by SetReportData.
		/// </summary>
		internal bool IsDataStale ;
		/// <summary>
		/// True after FilterSelectedRows runs with a non-null selection, even when no row ends up
		/// hidden. False after ShowAllRows. While true, the show-all menu item is enabled.
		/// </summary>
		internal bool FilterActive ;
		/// <summary>
		/// Decides in LayoutControls whether the grid leaves room for MessageBar at the bottom.
		/// Change it through SetMessageVisible so that the layout is redone.
		/// </summary>
		internal bool IsMessageShown ;
		internal string ReportName ;

		/// <summary>
		/// Optional. When it is non-null, its RefreshStatusVisibility is called after each filter
		/// or show-all menu click.
		/// </summary>
		internal ReportPages.ReportsPage  FilterNotifier ;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Created in each constructor and also exposed through DateFormatter.
		/// </summary>
		protected DateTimeFormatting.DateTimeParser  ViewState ;

		/// <summary>
		/// The date parser under the name some reports use.
		/// </summary>
		protected DateTimeFormatting.DateTimeParser DateFormatter { get { return ViewState; } }

		// Names of the grid's columns under the names the reports use; each is the Name that
		// InitializeComponent gives the column.
		protected static string cSTATE { get { return ResourceStrings.StringTable.Get(3056); } }
		protected static string cPRODUCT { get { return ResourceStrings.StringTable.Get(1660); } }
		protected static string cVERSION { get { return ResourceStrings.StringTable.Get(24720); } }
		protected static string cTYPE { get { return ResourceStrings.StringTable.Get(3894); } }
		protected static string cALLOWED { get { return ResourceStrings.StringTable.Get(24738); } }
		/// <summary>
		/// cALLOWED resolves to the Name of licensesColumn and cUSED to that of
		/// activatedVersionsColumn.
		/// </summary>
		protected static string cUSED { get { return ResourceStrings.StringTable.Get(37144); } }
		protected static string cCOMMENT { get { return ResourceStrings.StringTable.Get(24702); } }
		protected static string cDESIREDUPDATES { get { return ResourceStrings.StringTable.Get(37112); } }
		protected static string cFREEUPDATES { get { return ResourceStrings.StringTable.Get(37086); } }
		protected static string cFREEVERSIONS { get { return ResourceStrings.StringTable.Get(37058); } }
		protected static string cRENTALBEGIN { get { return ResourceStrings.StringTable.Get(24630); } }
		protected static string cRENTALEND { get { return ResourceStrings.StringTable.Get(24668); } }
		protected static string cKEY { get { return ResourceStrings.StringTable.Get(36970); } }
		/// <summary>
		/// Each Table_ name returns a column Name. Table_ACTIVATIONS gives acquiredColumn's Name,
		/// Table_REMAINING_ACTIVATIONS gives activationsColumn's, Table_AVAILABLE_ACTIVATIONS gives
		/// freeColumn's, and Table_ORDER_ID, like cKEY, gives detailsColumn's.
		/// </summary>
		protected static string Table_ORDERING { get { return ResourceStrings.StringTable.Get(24442); } }
		protected static string Table_PRODUCT { get { return ResourceStrings.StringTable.Get(1660); } }
		protected static string Table_VERSION { get { return ResourceStrings.StringTable.Get(24720); } }
		protected static string Table_TYPE { get { return ResourceStrings.StringTable.Get(3894); } }
		protected static string Table_NUMBER_UPDATES { get { return ResourceStrings.StringTable.Get(2762); } }
		protected static string Table_ACTIVATIONS { get { return ResourceStrings.StringTable.Get(24564); } }
		protected static string Table_REMAINING_ACTIVATIONS { get { return ResourceStrings.StringTable.Get(24580); } }
		protected static string Table_AVAILABLE_ACTIVATIONS { get { return ResourceStrings.StringTable.Get(24612); } }
		protected static string Table_RENTAL_BEGIN { get { return ResourceStrings.StringTable.Get(24630); } }
		protected static string Table_RENTAL_END { get { return ResourceStrings.StringTable.Get(24668); } }
		protected static string Table_ORDER_ID { get { return ResourceStrings.StringTable.Get(36970); } }
		private System.Windows.Forms.ToolStripMenuItem showAllMenuItem;
		private System.Windows.Forms.ToolStripMenuItem filterMenuItem;

		/// <summary>
		/// Created in InitializeComponent together with components, so Dispose frees it.
		/// InitializeGrid attaches it to ReportGrid again.
		/// </summary>
		internal System.Windows.Forms.ContextMenuStrip GridContextMenu ;

		internal Grids.StyledDataGridView  ReportGrid ;

		/// <summary>
		/// Docked at the bottom by LayoutControls only while IsMessageShown is true.
		/// </summary>
		public miroTor.UserControl_MessageText MessageBar;
		private System.Windows.Forms.ToolStripSeparator menuSeparator;
		private System.Windows.Forms.ToolStripMenuItem copyMenuItem;
		private System.Windows.Forms.DataGridViewTextBoxColumn numberColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn productColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn versionColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn typeColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn rentalBeginColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn rentalEndColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn updateColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn userColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn dateColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn contactColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn emailColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn companyColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn periodOfValidityColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn licUsersColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn detailsColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn acquiredColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn licensesColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn activationsColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn freeColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn freeFullVersionsColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn freeUpdateVersionsColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn activatedVersionsColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn desiredUpdateVersionsColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn maintenanceLastColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn maintenanceElapsedColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn newVersionColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn newVersionLicensesColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn stateColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn commentColumn;
		/// <summary>
		/// Fills the remaining width. It is the only column that InitializeGrid leaves visible.
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn fillColumn;

		/// <summary>
		/// Without a name, ReportName becomes the empty string.
		/// </summary>
		internal LicenseReportForm()
		{
			components=null;
			ViewState =new DateTimeFormatting.DateTimeParser ();

			InitializeGrid("");
		}
		internal LicenseReportForm(string reportName)
		{
			components=null;
			ViewState =new DateTimeFormatting.DateTimeParser ();

			InitializeGrid(reportName);
		}


		/// <summary>
		/// Resets the state fields before InitializeComponent builds the controls. The header
		/// lookups below find columns by the Names InitializeComponent assigns, so they have to
		/// come after that call.
		/// </summary>
		internal void InitializeGrid(string reportName)
		{
			this.FilterNotifier=null;
			this.ReportName=reportName;
			// The page starts hidden.
			this.Visible=false;
			this.IsDataStale=false;
			this.FilterActive=false;

			InitializeComponent();
			// Double buffering and all-painting-in-WM_PAINT reduce flicker. ResizeRedraw is then
			// switched off so a resize does not force a full repaint, and each UpdateStyles call
			// applies the change before it.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			UpdateStyles();
			SetStyle(ControlStyles.ResizeRedraw, false);
			UpdateStyles();

			// Each header text comes from the localized resources. The string-table key used here
			// is the same one InitializeComponent gives the column as its Name.
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (24442)].HeaderText = miroTor.Properties.Resources.TableColmText_Number;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (1660)].HeaderText = miroTor.Properties.Resources.TableColmText_Product;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (24720)].HeaderText = miroTor.Properties.Resources.TableColmText_Version;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (3894)].HeaderText = miroTor.Properties.Resources.TableColmText_Type;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (3906)].HeaderText = miroTor.Properties.Resources.TableColmText_User;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (34396)].HeaderText = miroTor.Properties.Resources.TableColmText_Email;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (36952)].HeaderText = miroTor.Properties.Resources.TableColmText_Company;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (36980)].HeaderText = miroTor.Properties.Resources.TableColmText_Date;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (2762)].HeaderText = miroTor.Properties.Resources.TableColmText_Update;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (5506)].HeaderText = miroTor.Properties.Resources.TableColmText_PeriodOfValidity;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (37004)].HeaderText = miroTor.Properties.Resources.TableColmText_LicUsers;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (24580)].HeaderText = miroTor.Properties.Resources.TableColmText_Activations;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (24612)].HeaderText = miroTor.Properties.Resources.TableColmText_Free;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (24702)].HeaderText = miroTor.Properties.Resources.TableColmText_Comment;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (24760)].HeaderText = miroTor.Properties.Resources.TableColmText_NewVersion;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (24784)].HeaderText = miroTor.Properties.Resources.TableColmText_NewVersionLicenses;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (24564)].HeaderText = miroTor.Properties.Resources.ReportTableColmText_Acquired;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (24738)].HeaderText = miroTor.Properties.Resources.ReportTableColmText_Licenses;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (37058)].HeaderText = miroTor.Properties.Resources.ReportTableColmText_FreeFullversions;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (37086)].HeaderText = miroTor.Properties.Resources.ReportTableColmText_FreeUpdateVersions;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (37112)].HeaderText = miroTor.Properties.Resources.ReportTableColmText_DesiredUpdatesVersions;
			this.ReportGrid.Columns[ResourceStrings.StringTable.Get (37144)].HeaderText = miroTor.Properties.Resources.ReportTableColmText_ActivatedVersions;

			// These four columns are reached through their fields instead of by Name.
			this.maintenanceElapsedColumn.HeaderText = miroTor.Properties.Resources.TableColmText_MaintenanceElapsed;
			this.maintenanceLastColumn.HeaderText = miroTor.Properties.Resources.TableColmText_MaintenanceLast;
			this.rentalBeginColumn.HeaderText = miroTor.Properties.Resources.TableColmText_RentalBegin;
			this.rentalEndColumn.HeaderText = miroTor.Properties.Resources.TableColmText_RentalEnd;

			ReportGrid.ContextMenuStrip=GridContextMenu;

			LicenseViews.LicenseGridHelper.SetGridDoubleBuffered (ReportGrid, true);			
			// Every column is hidden first. A derived report must make its own columns visible
			// again.
			for (int i=0; i<ReportGrid.Columns.Count; i++) { ReportGrid.Columns[i].Visible=false; }			
			// This key is fillColumn's Name, so only the fill column remains visible at first.
			ReportGrid.Columns[ResourceStrings.StringTable.Get (37182)].Visible=true;

		}

		/// <summary>
		/// The grid is pinned to the top-left and set to the full client width. With the message
		/// shown, the bar sits on the bottom edge and the grid stops at the theme's MessageSpacing
		/// above it. For example, a client height of 500, a bar height of 40 and a spacing of 6
		/// give a bar top of 460 and a grid height of 454.
		/// </summary>
		internal virtual void LayoutControls()
		{
			int h=Launcher.Startup2.GetAppState ().GetTheme ().MessageSpacing;
			ReportGrid.Top = 0;
			ReportGrid.Left= 0;
			ReportGrid.Width=this.ClientSize.Width;
			if (IsMessageShown )
			{
				MessageBar.Top = this.ClientSize.Height-MessageBar.Height;
				MessageBar.Left= 0;
				MessageBar.Width= this.ClientSize.Width;
				ReportGrid.Height = MessageBar.Top-h;
			}
			else
			{
				ReportGrid.Height=this.ClientSize.Height ;
			}
		}
		/// <summary>
		/// Shows the bar with the report info text, or hides it and clears its text. Both branches
		/// call LayoutControls so the grid takes back or gives up the space.
		/// </summary>
		internal void SetMessageVisible(bool isMessageShown)
		{
			this.IsMessageShown=isMessageShown;
			if ( this.IsMessageShown )
			{
				this.MessageBar.Visible = true;
				this.MessageBar.Set_Height (1);
				this.MessageBar.SetMessage (miroTor.Properties.Resources.ReportErrText_ReportInfo);
				LayoutControls ();
			}
			else
			{
				this.MessageBar.Visible = false;
				this.MessageBar.SetMessage ("");
				LayoutControls ();
			}
		}
		/// <summary>
		/// Stores the data and marks it current. It does not fill the grid itself.
		/// </summary>
		internal virtual void SetReportData(LicenseReports.LicenseReportStore reportData)
		{
			this.ReportData=reportData;
			this.IsDataStale=false;
		}
		internal bool IsFilterActive()
		{
			return FilterActive;
		}
		/// <summary>
		/// Empty hook with no code in this class.
		/// </summary>
		internal virtual void PrepareReport()
		{
		}


		/// <summary>
		/// Groups the selected non-null cells by row. It then keeps a visible row visible only if,
		/// for at least one group, every cell in that row matches the selected cell's text in the
		/// same column. Rows that are already hidden stay hidden, so repeated filters only narrow
		/// the result. Example: selecting Product "A" and Version "2" in one row and Product "B" in
		/// another keeps rows that are (A and 2) or B.
		/// </summary>
		internal void FilterSelectedRows ()
		{
			if ( ReportGrid != null)
			{
				if ( ReportGrid.SelectedCells != null)
				{
					FilterActive=true;

					List<List<DataGridViewCell>> rowGroups = new List<List<DataGridViewCell>>();

					// Null-valued cells are skipped. If every selected cell is null, no groups
					// form and nothing is hidden, although FilterActive is already true.
					for(int j=0; j<ReportGrid.SelectedCells.Count; j++)
					{
						if (ReportGrid.SelectedCells[j].Value!=null)
						{
							bool isNewRow = true;
							// A row group is identified by the row index of its first cell. The
							// search stops at the first group with a matching row.
							for(int k=0; k<rowGroups.Count && isNewRow; k++)
							{
								if (rowGroups[k][0].RowIndex==ReportGrid.SelectedCells[j].RowIndex)
								{
									rowGroups[k].Add(ReportGrid.SelectedCells[j]);
									isNewRow=false;
								}
							}
							if (isNewRow)
							{
								List<DataGridViewCell> group = new List<DataGridViewCell>();
								group.Add(ReportGrid.SelectedCells[j]);
								rowGroups.Add (group);
							}
						}
					}

					if (rowGroups.Count > 0)
					{
						for(int j=0; j<ReportGrid.Rows.Count; j++)
						{
							if ( ReportGrid.Rows[j].Visible )
							{
								// The row is hidden first and then made visible again only if a
								// group matches. The loop stops as soon as one group has made the
								// row visible.
								ReportGrid.Rows[j].Visible=false;
								for(int k=0; k<rowGroups.Count && !ReportGrid.Rows[j].Visible; k++)
								{
									for (int l=0; l<rowGroups[k].Count; l++)
									{
										DataGridViewCell cell = rowGroups[k][l];
										// Convert.ToString turns a null row value into an empty
										// string, so a null cell in the row never matches a
										// selected value, because selected values are non-null.
										string rowValue = Convert.ToString (ReportGrid.Rows[j].Cells[cell.ColumnIndex].Value);
										string selectedValue = cell.Value.ToString();
										// The first cell of a group decides visibility outright.
										// Each later cell ANDs its own match into that result.
										if (l==0) ReportGrid.Rows[j].Visible= rowValue.Equals(selectedValue);
										else ReportGrid.Rows[j].Visible&=rowValue.Equals(selectedValue);
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Clears the filter flag and makes every row visible again. Unlike FilterSelectedRows, it
		/// does not check ReportGrid for null.
		/// </summary>
		internal void ShowAllRows ()
		{
			FilterActive=false;
			for(int j=0; j<ReportGrid.Rows.Count; j++)
			{
				ReportGrid.Rows[j].Visible=true;
			}
		}




		/// <summary>
		/// After the rows change, the optional notifier is asked to refresh its status display.
		/// </summary>
		private void OnShowAllClick(object sender, System.EventArgs e)
		{
			ShowAllRows ();
			if ( FilterNotifier!=null ) FilterNotifier.RefreshStatusVisibility();
		}
		private void OnFilterClick(object sender, System.EventArgs e)
		{
			FilterSelectedRows ();
			if ( FilterNotifier!=null ) FilterNotifier.RefreshStatusVisibility();
		}
		/// <summary>
		/// Redoes the layout on every client size change.
		/// </summary>
		private void OnClientSizeChanged(object sender, System.EventArgs e)
		{
			LayoutControls ();
		}
		private void OnCellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
		{
			CellFormatting ( sender,  e);
		}

		/// <summary>
		/// The theme's selection color is applied to every cell. The rest is chosen by the column
		/// Name, and the first matching branch wins. The free and activations columns are colored
		/// red or green when their text equals one fixed string-table value. The other colored
		/// columns read the row's LicReportRow, so rows without one keep the default color.
		/// </summary>
		internal virtual void CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
		{
			e.CellStyle.SelectionBackColor=Launcher.Startup2.GetAppState ().GetTheme ().GetSelectionColor();

			if (ReportGrid.Columns[e.ColumnIndex].Name.Equals (ResourceStrings.StringTable.Get (24612)))
			{
				string value = Convert.ToString (e.Value);
				if (value.Equals (ResourceStrings.StringTable.Get (21834)))
				{
					e.CellStyle.ForeColor=Color.Red;
				}
			}
			else if (ReportGrid.Columns[e.ColumnIndex].Name.Equals (ResourceStrings.StringTable.Get (24580)))
			{
				string value = Convert.ToString (e.Value);
				if (value.Equals (ResourceStrings.StringTable.Get (21834)))
				{
					e.CellStyle.ForeColor=Color.Green;
				}
			}
			else if (ReportGrid.Columns[e.ColumnIndex].Name.Equals (ResourceStrings.StringTable.Get (24738)))
			{
				if ( ReportGrid.Rows[e.RowIndex].Tag!=null )
				{
					miroTor.LicReportRow licReportRow = ReportGrid.Rows[e.RowIndex].Tag as miroTor.LicReportRow;
					if ( licReportRow!=null )
					{
						// Color.FromArgb(int) reads the value as packed ARGB, so the alpha comes
						// from its top byte.
						e.CellStyle.ForeColor = Color.FromArgb (licReportRow.VersionsUsableTextColor);
					}
				}
			}
			else if (ReportGrid.Columns[e.ColumnIndex].Name.Equals (ResourceStrings.StringTable.Get (37144)))
			{
				if ( ReportGrid.Rows[e.RowIndex].Tag!=null )
				{
					miroTor.LicReportRow licReportRow = ReportGrid.Rows[e.RowIndex].Tag as miroTor.LicReportRow;
					if ( licReportRow!=null )
					{
						// The red case is checked first. Green applies only when no versions are
						// activated but some licenses are usable.
						if (licReportRow.VersionsActivatedDifference>0)
						{
							e.CellStyle.ForeColor=Color.Red;
						}
						else if (licReportRow.ActivatedVersions==0 && licReportRow.LicUsable>0)
						{
							e.CellStyle.ForeColor=Color.Green;
						}
					}
				}
			}
			else if (ReportGrid.Columns[e.ColumnIndex].Name.Equals (ResourceStrings.StringTable.Get (37058)))
			{
				miroTor.LicReportRow licReportRow =ReportGrid.Rows[e.RowIndex].Tag as miroTor.LicReportRow;
				if (licReportRow!=null && licReportRow.FreeVersions>0)
				{
					e.CellStyle.ForeColor=Color.Green;
				}
			}
			else if (ReportGrid.Columns[e.ColumnIndex].Name.Equals (ResourceStrings.StringTable.Get (24760)))
			{
				miroTor.LicReportRow licReportRow =ReportGrid.Rows[e.RowIndex].Tag as miroTor.LicReportRow;
				if (licReportRow!=null)
				{
					e.CellStyle.ForeColor=Color.FromArgb (licReportRow.NewVersionTextColor);
				}
			}
			else if (ReportGrid.Columns[e.ColumnIndex].Name.Equals (ResourceStrings.StringTable.Get (24784)))
			{
				miroTor.LicReportRow licReportRow =ReportGrid.Rows[e.RowIndex].Tag as miroTor.LicReportRow;
				if (licReportRow!=null)
				{
					e.CellStyle.ForeColor=Color.FromArgb (licReportRow.NewVersionTextColor);
				}
			}
		}


		/// <summary>
		/// Menu items are found by Name. The show-all item is enabled only while a filter is
		/// active, and the copy item only when at least one cell is selected. The filter item's
		/// state is not changed here.
		/// </summary>
		private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ToolStripItem menuItem = null;

			if ( ReportGrid.ContextMenuStrip!=null )
			{
				menuItem=ReportGrid.ContextMenuStrip.Items [ResourceStrings.StringTable.Get (37196)];
				if (menuItem!=null) { menuItem.Enabled=FilterActive; }

				menuItem=ReportGrid.ContextMenuStrip.Items [ResourceStrings.StringTable.Get (37266)];
				if (menuItem!=null) { menuItem.Enabled=ReportGrid.SelectedCells!=null ? ReportGrid.SelectedCells.Count>0 : false; }
			}
		}
		/// <summary>
		/// The grid copies the selected cells without headers. Any exception from the clipboard
		/// call is swallowed, so a failed copy leaves no trace.
		/// </summary>
		private void OnCopyClick(object sender, System.EventArgs e)
		{
			try
			{
				Clipboard.SetDataObject (ReportGrid.GetClipboardContent());
			}
			catch {}
		}

		/// <summary>
		/// The direct casts throw if a Tag holds another type. When either Tag is null, the event
		/// stays unhandled and the grid's default comparison applies. A fresh comparer is built for
		/// each comparison.
		/// </summary>
		private void OnSortCompare(object sender, System.Windows.Forms.DataGridViewSortCompareEventArgs e)
		{
			miroTor.LicReportRow aRow = (miroTor.LicReportRow) ReportGrid.Rows [e.RowIndex1].Tag;
			miroTor.LicReportRow bRow = (miroTor.LicReportRow) ReportGrid.Rows [e.RowIndex2].Tag;
			if (aRow != null && bRow !=null)
			{
				// Sorting by type orders by Type, then Product and Version ascending, then Number
				// descending.
				if (e.Column.Name.Equals (ResourceStrings.StringTable.Get (3894)))
				{
					LicenceRowComparer comparer=new LicenceRowComparer (this.ReportData.ProductStore.ProductFamilies);
					comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Type, LicenceRowComparer.ReportDirection.Ascending));
					comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Product, LicenceRowComparer.ReportDirection.Ascending));
					comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Version, LicenceRowComparer.ReportDirection.Ascending));
					comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Number, LicenceRowComparer.ReportDirection.Descending));
					e.SortResult=comparer.Compare(aRow, bRow);
					e.Handled=true;
				}
				else if (e.Column.Name.Equals (ResourceStrings.StringTable.Get (24738)))
				{
					// Orders by the difference in LicUsable. For example, 5 and 3 give 2, so the
					// first row sorts after the second in ascending order. Ties fall back to
					// Product, Version, Number descending and then Type.
					e.SortResult=aRow.LicUsable - bRow.LicUsable;
					if (e.SortResult==0)
					{
						LicenceRowComparer comparer=new LicenceRowComparer (this.ReportData.ProductStore.ProductFamilies);
						comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Product, LicenceRowComparer.ReportDirection.Ascending));
						comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Version, LicenceRowComparer.ReportDirection.Ascending));
						comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Number, LicenceRowComparer.ReportDirection.Descending));
						comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Type, LicenceRowComparer.ReportDirection.Ascending));
						e.SortResult=comparer.Compare(aRow, bRow);
					}
					e.Handled=true;
				}
				else if (e.Column.Name.Equals (ResourceStrings.StringTable.Get (36980)))
				{
					// Orders by Date, then Product, Version, Number descending and Type.
					LicenceRowComparer comparer=new LicenceRowComparer (this.ReportData.ProductStore.ProductFamilies);
					comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Date, LicenceRowComparer.ReportDirection.Ascending));
					comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Product, LicenceRowComparer.ReportDirection.Ascending));
					comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Version, LicenceRowComparer.ReportDirection.Ascending));
					comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Number, LicenceRowComparer.ReportDirection.Descending));
					comparer.AddCriterion (new LicenceRowComparer.SortCriterion (LicenceRowComparer.ReportSection.Type, LicenceRowComparer.ReportDirection.Ascending));
					e.SortResult=comparer.Compare(aRow, bRow);
					e.Handled=true;
				}
				else
				{
					// Every other column uses the grid's built-in value comparison.
					e.SortResult=0;
					e.Handled=false;
				}
			}
		}

		/// <summary>
		/// components owns the context menu, so disposing it also frees the menu.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the context menu, a read-only grid of 30 text columns and the message bar, and
		/// wires the Opening, Click, CellFormatting, SortCompare and ClientSizeChanged handlers.
		/// Each column's Name is a string-table key that the rest of the class uses to find the
		/// column, so renaming a column breaks those lookups. Users cannot add, delete or resize
		/// rows, and row headers are hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseReportForm));
			DataGridViewCellStyle columnHeadersStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle defaultStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle rowHeadersStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle rowsStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle numberStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle productStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle versionStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle typeStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle rentalBeginStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle rentalEndStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle updateStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle userStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle dateStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle contactStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle emailStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle companyStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle periodStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle licUsersStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle detailsStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle acquiredStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle licensesStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle activationsStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle freeStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle freeFullStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle freeUpdateStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle activatedStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle desiredUpdateStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle maintenanceLastStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle maintenanceElapsedStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle newVersionStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle newVersionLicensesStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle stateStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle commentStyle = new DataGridViewCellStyle();
			this.GridContextMenu = new ContextMenuStrip(this.components);
			this.showAllMenuItem = new ToolStripMenuItem();
			this.filterMenuItem = new ToolStripMenuItem();
			this.menuSeparator = new ToolStripSeparator();
			this.copyMenuItem = new ToolStripMenuItem();
			this.ReportGrid = new Grids.StyledDataGridView();
			this.MessageBar = new miroTor.UserControl_MessageText();
			this.numberColumn = new DataGridViewTextBoxColumn();
			this.productColumn = new DataGridViewTextBoxColumn();
			this.versionColumn = new DataGridViewTextBoxColumn();
			this.typeColumn = new DataGridViewTextBoxColumn();
			this.rentalBeginColumn = new DataGridViewTextBoxColumn();
			this.rentalEndColumn = new DataGridViewTextBoxColumn();
			this.updateColumn = new DataGridViewTextBoxColumn();
			this.userColumn = new DataGridViewTextBoxColumn();
			this.dateColumn = new DataGridViewTextBoxColumn();
			this.contactColumn = new DataGridViewTextBoxColumn();
			this.emailColumn = new DataGridViewTextBoxColumn();
			this.companyColumn = new DataGridViewTextBoxColumn();
			this.periodOfValidityColumn = new DataGridViewTextBoxColumn();
			this.licUsersColumn = new DataGridViewTextBoxColumn();
			this.detailsColumn = new DataGridViewTextBoxColumn();
			this.acquiredColumn = new DataGridViewTextBoxColumn();
			this.licensesColumn = new DataGridViewTextBoxColumn();
			this.activationsColumn = new DataGridViewTextBoxColumn();
			this.freeColumn = new DataGridViewTextBoxColumn();
			this.freeFullVersionsColumn = new DataGridViewTextBoxColumn();
			this.freeUpdateVersionsColumn = new DataGridViewTextBoxColumn();
			this.activatedVersionsColumn = new DataGridViewTextBoxColumn();
			this.desiredUpdateVersionsColumn = new DataGridViewTextBoxColumn();
			this.maintenanceLastColumn = new DataGridViewTextBoxColumn();
			this.maintenanceElapsedColumn = new DataGridViewTextBoxColumn();
			this.newVersionColumn = new DataGridViewTextBoxColumn();
			this.newVersionLicensesColumn = new DataGridViewTextBoxColumn();
			this.stateColumn = new DataGridViewTextBoxColumn();
			this.commentColumn = new DataGridViewTextBoxColumn();
			this.fillColumn = new DataGridViewTextBoxColumn();
			this.GridContextMenu.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ReportGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// GridContextMenu
			// 
			this.GridContextMenu.BackColor = Color.FromArgb(240, 240, 240);
			this.GridContextMenu.Items.AddRange(new ToolStripItem[] { this.showAllMenuItem, this.filterMenuItem, this.menuSeparator, this.copyMenuItem });
			this.GridContextMenu.Name = ResourceStrings.StringTable.Get (37314);
			this.GridContextMenu.ShowImageMargin = false;
			resources.ApplyResources(this.GridContextMenu, ResourceStrings.StringTable.Get (37314));
			this.GridContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
			// 
			// showAllMenuItem
			// 
			this.showAllMenuItem.ForeColor = SystemColors.ControlText;
			this.showAllMenuItem.Name = ResourceStrings.StringTable.Get (37196);
			resources.ApplyResources(this.showAllMenuItem, ResourceStrings.StringTable.Get (37196));
			this.showAllMenuItem.Click += new System.EventHandler(this.OnShowAllClick);
			// 
			// filterMenuItem
			// 
			this.filterMenuItem.ForeColor = SystemColors.ControlText;
			this.filterMenuItem.Name = ResourceStrings.StringTable.Get (37352);
			resources.ApplyResources(this.filterMenuItem, ResourceStrings.StringTable.Get (37352));
			this.filterMenuItem.Click += new System.EventHandler(this.OnFilterClick);
			// 
			// menuSeparator
			// 
			this.menuSeparator.Name = ResourceStrings.StringTable.Get (37420);
			resources.ApplyResources(this.menuSeparator, ResourceStrings.StringTable.Get (37420));
			// 
			// copyMenuItem
			// 
			this.copyMenuItem.Name = ResourceStrings.StringTable.Get (37266);
			this.copyMenuItem.ShortcutKeyDisplayString = miroTor.Properties.Resources.String3;
			resources.ApplyResources(this.copyMenuItem, ResourceStrings.StringTable.Get (37266));
			this.copyMenuItem.Click += new System.EventHandler(this.OnCopyClick);
			// 
			// ReportGrid
			// 
			this.ReportGrid.AllowUserToAddRows = false;
			this.ReportGrid.AllowUserToDeleteRows = false;
			this.ReportGrid.AllowUserToResizeRows = false;
			this.ReportGrid.BackgroundColor = Color.FromArgb(230, 232, 234);
			this.ReportGrid.BorderStyle = BorderStyle.None;
			this.ReportGrid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			this.ReportGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			columnHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			columnHeadersStyle.BackColor = Color.FromArgb(63, 116, 165);
			columnHeadersStyle.Font = new Font(ResourceStrings.StringTable.Get (24872), 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			columnHeadersStyle.ForeColor = Color.FromArgb(255, 255, 255);
			columnHeadersStyle.SelectionBackColor = SystemColors.Highlight;
			columnHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
			columnHeadersStyle.WrapMode = DataGridViewTriState.False;
			this.ReportGrid.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
			this.ReportGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ReportGrid.Columns.AddRange(new DataGridViewColumn[] {
				this.numberColumn,
				this.productColumn,
				this.versionColumn,
				this.typeColumn,
				this.rentalBeginColumn,
				this.rentalEndColumn,
				this.updateColumn,
				this.userColumn,
				this.dateColumn,
				this.contactColumn,
				this.emailColumn,
				this.companyColumn,
				this.periodOfValidityColumn,
				this.licUsersColumn,
				this.detailsColumn,
				this.acquiredColumn,
				this.licensesColumn,
				this.activationsColumn,
				this.freeColumn,
				this.freeFullVersionsColumn,
				this.freeUpdateVersionsColumn,
				this.activatedVersionsColumn,
				this.desiredUpdateVersionsColumn,
				this.maintenanceLastColumn,
				this.maintenanceElapsedColumn,
				this.newVersionColumn,
				this.newVersionLicensesColumn,
				this.stateColumn,
				this.commentColumn,
				this.fillColumn });
			this.ReportGrid.ContextMenuStrip = this.GridContextMenu;
			defaultStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			defaultStyle.BackColor = Color.FromArgb(255, 234, 170);
			defaultStyle.Font = new Font(ResourceStrings.StringTable.Get (24872), 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			defaultStyle.ForeColor = Color.Black;
			defaultStyle.SelectionBackColor = SystemColors.Highlight;
			defaultStyle.SelectionForeColor = Color.Black;
			defaultStyle.WrapMode = DataGridViewTriState.False;
			this.ReportGrid.DefaultCellStyle = defaultStyle;
			resources.ApplyResources(this.ReportGrid, ResourceStrings.StringTable.Get (37462));
			this.ReportGrid.EnableHeadersVisualStyles = false;
			this.ReportGrid.GridColor = Color.Gray;
			this.ReportGrid.Name = ResourceStrings.StringTable.Get (37462);
			this.ReportGrid.ReadOnly = true;
			rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			rowHeadersStyle.BackColor = Color.FromArgb(63, 116, 165);
			rowHeadersStyle.Font = new Font(ResourceStrings.StringTable.Get (24872), 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			rowHeadersStyle.ForeColor = Color.FromArgb(255, 255, 255);
			rowHeadersStyle.SelectionBackColor = SystemColors.Highlight;
			rowHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
			rowHeadersStyle.WrapMode = DataGridViewTriState.True;
			this.ReportGrid.RowHeadersDefaultCellStyle = rowHeadersStyle;
			this.ReportGrid.RowHeadersVisible = false;
			rowsStyle.BackColor = Color.FromArgb(226, 234, 241);
			rowsStyle.SelectionBackColor = Color.FromArgb(226, 234, 241);
			this.ReportGrid.RowsDefaultCellStyle = rowsStyle;
			this.ReportGrid.RowTemplate.DefaultCellStyle.Font = new Font(ResourceStrings.StringTable.Get (24872), 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.ReportGrid.CellFormatting += new DataGridViewCellFormattingEventHandler(this.OnCellFormatting);
			this.ReportGrid.SortCompare += new DataGridViewSortCompareEventHandler(this.OnSortCompare);
			// 
			// MessageBar
			// 
			this.MessageBar.BackColor = Color.FromArgb(255, 234, 170);
			this.MessageBar.BorderStyle = BorderStyle.FixedSingle;
			resources.ApplyResources(this.MessageBar, ResourceStrings.StringTable.Get (29352));
			this.MessageBar.Name = ResourceStrings.StringTable.Get (29352);
			// 
			// numberColumn
			// 
			numberStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			numberStyle.Padding = new Padding(5, 0, 0, 0);
			this.numberColumn.DefaultCellStyle = numberStyle;
			resources.ApplyResources(this.numberColumn, ResourceStrings.StringTable.Get (24442));
			this.numberColumn.Name = ResourceStrings.StringTable.Get (24442);
			this.numberColumn.ReadOnly = true;
			// 
			// productColumn
			// 
			this.productColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			productStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			productStyle.Padding = new Padding(5, 0, 0, 0);
			this.productColumn.DefaultCellStyle = productStyle;
			resources.ApplyResources(this.productColumn, ResourceStrings.StringTable.Get (1660));
			this.productColumn.Name = ResourceStrings.StringTable.Get (1660);
			this.productColumn.ReadOnly = true;
			// 
			// versionColumn
			// 
			versionStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			versionStyle.NullValue = null;
			this.versionColumn.DefaultCellStyle = versionStyle;
			resources.ApplyResources(this.versionColumn, ResourceStrings.StringTable.Get (24720));
			this.versionColumn.Name = ResourceStrings.StringTable.Get (24720);
			this.versionColumn.ReadOnly = true;
			// 
			// typeColumn
			// 
			typeStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			typeStyle.Padding = new Padding(5, 0, 0, 0);
			this.typeColumn.DefaultCellStyle = typeStyle;
			resources.ApplyResources(this.typeColumn, ResourceStrings.StringTable.Get (3894));
			this.typeColumn.Name = ResourceStrings.StringTable.Get (3894);
			this.typeColumn.ReadOnly = true;
			// 
			// rentalBeginColumn
			// 
			rentalBeginStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.rentalBeginColumn.DefaultCellStyle = rentalBeginStyle;
			resources.ApplyResources(this.rentalBeginColumn, ResourceStrings.StringTable.Get (24630));
			this.rentalBeginColumn.Name = ResourceStrings.StringTable.Get (24630);
			this.rentalBeginColumn.ReadOnly = true;
			// 
			// rentalEndColumn
			// 
			rentalEndStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.rentalEndColumn.DefaultCellStyle = rentalEndStyle;
			resources.ApplyResources(this.rentalEndColumn, ResourceStrings.StringTable.Get (24668));
			this.rentalEndColumn.Name = ResourceStrings.StringTable.Get (24668);
			this.rentalEndColumn.ReadOnly = true;
			// 
			// updateColumn
			// 
			updateStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			updateStyle.Padding = new Padding(5, 0, 0, 0);
			this.updateColumn.DefaultCellStyle = updateStyle;
			resources.ApplyResources(this.updateColumn, ResourceStrings.StringTable.Get (2762));
			this.updateColumn.Name = ResourceStrings.StringTable.Get (2762);
			this.updateColumn.ReadOnly = true;
			// 
			// userColumn
			// 
			this.userColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			userStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			userStyle.Padding = new Padding(5, 0, 0, 0);
			this.userColumn.DefaultCellStyle = userStyle;
			resources.ApplyResources(this.userColumn, ResourceStrings.StringTable.Get (3906));
			this.userColumn.Name = ResourceStrings.StringTable.Get (3906);
			this.userColumn.ReadOnly = true;
			// 
			// dateColumn
			// 
			dateStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.dateColumn.DefaultCellStyle = dateStyle;
			resources.ApplyResources(this.dateColumn, ResourceStrings.StringTable.Get (36980));
			this.dateColumn.Name = ResourceStrings.StringTable.Get (36980);
			this.dateColumn.ReadOnly = true;
			// 
			// contactColumn
			// 
			this.contactColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			contactStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			contactStyle.Padding = new Padding(5, 0, 0, 0);
			this.contactColumn.DefaultCellStyle = contactStyle;
			resources.ApplyResources(this.contactColumn, ResourceStrings.StringTable.Get (916));
			this.contactColumn.Name = ResourceStrings.StringTable.Get (916);
			this.contactColumn.ReadOnly = true;
			// 
			// emailColumn
			// 
			emailStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			emailStyle.Padding = new Padding(5, 0, 0, 0);
			this.emailColumn.DefaultCellStyle = emailStyle;
			resources.ApplyResources(this.emailColumn, ResourceStrings.StringTable.Get (34396));
			this.emailColumn.Name = ResourceStrings.StringTable.Get (34396);
			this.emailColumn.ReadOnly = true;
			// 
			// companyColumn
			// 
			companyStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			companyStyle.Padding = new Padding(5, 0, 0, 0);
			this.companyColumn.DefaultCellStyle = companyStyle;
			resources.ApplyResources(this.companyColumn, ResourceStrings.StringTable.Get (36952));
			this.companyColumn.Name = ResourceStrings.StringTable.Get (36952);
			this.companyColumn.ReadOnly = true;
			// 
			// periodOfValidityColumn
			// 
			periodStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.periodOfValidityColumn.DefaultCellStyle = periodStyle;
			resources.ApplyResources(this.periodOfValidityColumn, ResourceStrings.StringTable.Get (5506));
			this.periodOfValidityColumn.Name = ResourceStrings.StringTable.Get (5506);
			this.periodOfValidityColumn.ReadOnly = true;
			// 
			// licUsersColumn
			// 
			licUsersStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			licUsersStyle.Padding = new Padding(0, 0, 30, 0);
			this.licUsersColumn.DefaultCellStyle = licUsersStyle;
			resources.ApplyResources(this.licUsersColumn, ResourceStrings.StringTable.Get (37004));
			this.licUsersColumn.Name = ResourceStrings.StringTable.Get (37004);
			this.licUsersColumn.ReadOnly = true;
			// 
			// detailsColumn
			// 
			detailsStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			detailsStyle.Padding = new Padding(5, 0, 0, 0);
			this.detailsColumn.DefaultCellStyle = detailsStyle;
			resources.ApplyResources(this.detailsColumn, ResourceStrings.StringTable.Get (36970));
			this.detailsColumn.Name = ResourceStrings.StringTable.Get (36970);
			this.detailsColumn.ReadOnly = true;
			// 
			// acquiredColumn
			// 
			acquiredStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			acquiredStyle.Padding = new Padding(0, 0, 30, 0);
			this.acquiredColumn.DefaultCellStyle = acquiredStyle;
			resources.ApplyResources(this.acquiredColumn, ResourceStrings.StringTable.Get (24564));
			this.acquiredColumn.Name = ResourceStrings.StringTable.Get (24564);
			this.acquiredColumn.ReadOnly = true;
			// 
			// licensesColumn
			// 
			licensesStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			licensesStyle.Padding = new Padding(0, 0, 30, 0);
			this.licensesColumn.DefaultCellStyle = licensesStyle;
			resources.ApplyResources(this.licensesColumn, ResourceStrings.StringTable.Get (24738));
			this.licensesColumn.Name = ResourceStrings.StringTable.Get (24738);
			this.licensesColumn.ReadOnly = true;
			// 
			// activationsColumn
			// 
			activationsStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			activationsStyle.Padding = new Padding(0, 0, 35, 0);
			this.activationsColumn.DefaultCellStyle = activationsStyle;
			resources.ApplyResources(this.activationsColumn, ResourceStrings.StringTable.Get (24580));
			this.activationsColumn.Name = ResourceStrings.StringTable.Get (24580);
			this.activationsColumn.ReadOnly = true;
			// 
			// freeColumn
			// 
			freeStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			freeStyle.Padding = new Padding(0, 0, 30, 0);
			this.freeColumn.DefaultCellStyle = freeStyle;
			resources.ApplyResources(this.freeColumn, ResourceStrings.StringTable.Get (24612));
			this.freeColumn.Name = ResourceStrings.StringTable.Get (24612);
			this.freeColumn.ReadOnly = true;
			// 
			// freeFullVersionsColumn
			// 
			freeFullStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			freeFullStyle.BackColor = Color.FromArgb(255, 244, 190);
			freeFullStyle.Padding = new Padding(0, 0, 35, 0);
			this.freeFullVersionsColumn.DefaultCellStyle = freeFullStyle;
			resources.ApplyResources(this.freeFullVersionsColumn, ResourceStrings.StringTable.Get (37058));
			this.freeFullVersionsColumn.Name = ResourceStrings.StringTable.Get (37058);
			this.freeFullVersionsColumn.ReadOnly = true;
			// 
			// freeUpdateVersionsColumn
			// 
			freeUpdateStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			freeUpdateStyle.BackColor = Color.FromArgb(255, 244, 190);
			freeUpdateStyle.Padding = new Padding(0, 0, 30, 0);
			this.freeUpdateVersionsColumn.DefaultCellStyle = freeUpdateStyle;
			resources.ApplyResources(this.freeUpdateVersionsColumn, ResourceStrings.StringTable.Get (37086));
			this.freeUpdateVersionsColumn.Name = ResourceStrings.StringTable.Get (37086);
			this.freeUpdateVersionsColumn.ReadOnly = true;
			// 
			// activatedVersionsColumn
			// 
			activatedStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			activatedStyle.Padding = new Padding(0, 0, 35, 0);
			this.activatedVersionsColumn.DefaultCellStyle = activatedStyle;
			resources.ApplyResources(this.activatedVersionsColumn, ResourceStrings.StringTable.Get (37144));
			this.activatedVersionsColumn.Name = ResourceStrings.StringTable.Get (37144);
			this.activatedVersionsColumn.ReadOnly = true;
			// 
			// desiredUpdateVersionsColumn
			// 
			desiredUpdateStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			desiredUpdateStyle.BackColor = Color.FromArgb(255, 244, 190);
			desiredUpdateStyle.Padding = new Padding(0, 0, 30, 0);
			this.desiredUpdateVersionsColumn.DefaultCellStyle = desiredUpdateStyle;
			resources.ApplyResources(this.desiredUpdateVersionsColumn, ResourceStrings.StringTable.Get (37112));
			this.desiredUpdateVersionsColumn.Name = ResourceStrings.StringTable.Get (37112);
			this.desiredUpdateVersionsColumn.ReadOnly = true;
			// 
			// maintenanceLastColumn
			// 
			maintenanceLastStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.maintenanceLastColumn.DefaultCellStyle = maintenanceLastStyle;
			resources.ApplyResources(this.maintenanceLastColumn, ResourceStrings.StringTable.Get (24510));
			this.maintenanceLastColumn.Name = ResourceStrings.StringTable.Get (24510);
			this.maintenanceLastColumn.ReadOnly = true;
			// 
			// maintenanceElapsedColumn
			// 
			maintenanceElapsedStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.maintenanceElapsedColumn.DefaultCellStyle = maintenanceElapsedStyle;
			resources.ApplyResources(this.maintenanceElapsedColumn, ResourceStrings.StringTable.Get (24450));
			this.maintenanceElapsedColumn.Name = ResourceStrings.StringTable.Get (24450);
			this.maintenanceElapsedColumn.ReadOnly = true;
			// 
			// newVersionColumn
			// 
			newVersionStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			newVersionStyle.Padding = new Padding(25, 0, 0, 0);
			newVersionStyle.WrapMode = DataGridViewTriState.False;
			this.newVersionColumn.DefaultCellStyle = newVersionStyle;
			resources.ApplyResources(this.newVersionColumn, ResourceStrings.StringTable.Get (24760));
			this.newVersionColumn.Name = ResourceStrings.StringTable.Get (24760);
			this.newVersionColumn.ReadOnly = true;
			// 
			// newVersionLicensesColumn
			// 
			newVersionLicensesStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			newVersionLicensesStyle.Padding = new Padding(0, 0, 55, 0);
			this.newVersionLicensesColumn.DefaultCellStyle = newVersionLicensesStyle;
			resources.ApplyResources(this.newVersionLicensesColumn, ResourceStrings.StringTable.Get (24784));
			this.newVersionLicensesColumn.Name = ResourceStrings.StringTable.Get (24784);
			this.newVersionLicensesColumn.ReadOnly = true;
			// 
			// stateColumn
			// 
			this.stateColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			stateStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.stateColumn.DefaultCellStyle = stateStyle;
			resources.ApplyResources(this.stateColumn, ResourceStrings.StringTable.Get (3056));
			this.stateColumn.Name = ResourceStrings.StringTable.Get (3056);
			this.stateColumn.ReadOnly = true;
			// 
			// commentColumn
			// 
			commentStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			commentStyle.Padding = new Padding(5, 0, 0, 0);
			this.commentColumn.DefaultCellStyle = commentStyle;
			resources.ApplyResources(this.commentColumn, ResourceStrings.StringTable.Get (24702));
			this.commentColumn.Name = ResourceStrings.StringTable.Get (24702);
			this.commentColumn.ReadOnly = true;
			// 
			// fillColumn
			// 
			this.fillColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.fillColumn, ResourceStrings.StringTable.Get (37182));
			this.fillColumn.Name = ResourceStrings.StringTable.Get (37182);
			this.fillColumn.ReadOnly = true;
			// 
			// LicenseReportForm
			// 
			resources.ApplyResources(this, ResourceStrings.StringTable.Get (24858));
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Transparent;
			this.Controls.Add(this.MessageBar);
			this.Controls.Add(this.ReportGrid);
			this.DoubleBuffered = true;
			this.Name = ResourceStrings.StringTable.Get (37480);
			this.ClientSizeChanged += new System.EventHandler(this.OnClientSizeChanged);
			this.GridContextMenu.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ReportGrid)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
