/*
 * Shows the network license server's license state in a read-only grid and keeps it current while
 * the view is visible. The constructor builds the child controls, then the nine table columns,
 * then lays them out, and sets up a 500 ms timer. Becoming visible starts the network client's
 * polling and the timer; each tick reloads the XML only when the client's last check time has
 * moved past the last rendered one. FillTable maps the XML entries onto table rows, reusing
 * existing rows by index. Becoming hidden stops the timer and the polling.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using miroTor;
using Resources = miroTor.Properties.Resources;
using StringTable = ResourceStrings.StringTable;

namespace NetworkLicenseAdmin2 {
	internal class NetworkLicensesView : ViewBase {
		/// <summary>
		/// Data source bound to gridLicenses. Its columns are created once in InitializeTable, and
		/// FillTable overwrites its rows in place on each refresh.
		/// </summary>
		private DataTable licenseTable;
		private System.Windows.Forms.Timer refreshTimer;
		private XmlDocument licenseDocument;
		/// <summary>
		/// Check time of the data last rendered. It starts at tick 0, so the first refresh after
		/// any real check fills the table.
		/// </summary>
		private System.DateTime lastUpdate;
		private System.ComponentModel.IContainer components = null;
		private Labels.StyledLabel labelLicenses = null;
		private Grids.StyledDataGridView gridLicenses = null;
		private CenteredLabels.CenteredLabel labelHeadline = null;
		private GradientControls.GradientPanel panelSeparator = null;

		/// <summary>
		/// InitializeComponent must run before InitializeTable and LayoutControls, because both use
		/// the controls it creates.
		/// </summary>
		internal NetworkLicensesView() : base(ViewBase.View.AdminNetworkLic) {
			Startup.AppBootstrap.Initialize();
			components = null;
			this.Visible = false;
			licenseTable = new System.Data.DataTable();
			this.InitializeComponent();
			InitializeTable();
			LayoutControls();
			refreshTimer = new System.Windows.Forms.Timer();
			// A tick is cheap unless new data arrived, since RefreshLicenses compares timestamps
			// before reading any XML.
			refreshTimer.Interval = 500;
			refreshTimer.Tick += new System.EventHandler(OnTimerTick);
			licenseDocument = new System.Xml.XmlDocument();
			lastUpdate = new System.DateTime(0);
			labelLicenses.LabelForeColor = Launcher.Startup2.GetAppState().GetTheme().GetTextColor();
			labelLicenses.LabelFont = Launcher.Startup2.GetAppState().GetTheme().GetLabelFont();
			labelLicenses.ApplyStyle();
			this.panelSeparator.UseGradient = false;
			this.panelSeparator.GradientAngle = 20;
			// Double buffering keeps the grid from flickering when rows are rewritten every
			// refresh.
			LicenseViews.LicenseGridHelper.SetGridDoubleBuffered(gridLicenses, true);
		}

		public void OnViewEvent(object e, System.EventArgs o) {
		}

		/// <summary>
		/// Columns are later looked up by their resource names, so each name used below must match
		/// a column added in this loop.
		/// </summary>
		private void InitializeTable() {
			labelHeadline.Text = Resources.VwHeadlineText_LicenseServer;
			labelLicenses.ForeColor = Launcher.Startup2.GetAppState().GetTheme().GetTextColor();
			labelLicenses.Text = Resources.VwNetworkAdminLicenses_labelLicensesText;
			string spacerColumn = StringTable.Get(910);
			// Every column gets the same data type, taken from the string table.
			for (int i = 0; i < 9; i++) {
				bool addCol = true;
				System.Data.DataColumn column = new System.Data.DataColumn();

				switch (i) {
				case 0:
					column.DataType = System.Type.GetType(StringTable.Get(33458));
					column.ColumnName = Resources.TableColmText_Product;
					break;
				case 1:
					column.DataType = System.Type.GetType(StringTable.Get(33458));
					column.ColumnName = Resources.TableColmText_Version;
					break;
				case 2:
					column.DataType = System.Type.GetType(StringTable.Get(33458));
					column.ColumnName = Resources.TableColmText_PID;
					break;
				case 3:
					column.DataType = System.Type.GetType(StringTable.Get(33458));
					column.ColumnName = Resources.TableColmText_MaxUsers;
					break;
				case 4:
					column.DataType = System.Type.GetType(StringTable.Get(33458));
					column.ColumnName = Resources.TableColmText_CurrentUsers;
					break;
				case 5:
					column.DataType = System.Type.GetType(StringTable.Get(33458));
					column.ColumnName = Resources.TableColmText_PeriodOfValidity;
					break;
				case 6:
					column.DataType = System.Type.GetType(StringTable.Get(33458));
					column.ColumnName = Resources.TableColmText_Date;
					break;
				case 7:
					column.DataType = System.Type.GetType(StringTable.Get(33458));
					column.ColumnName = Resources.TableColmText_Update;
					break;
				case 8:
					column.DataType = System.Type.GetType(StringTable.Get(33458));
					column.ColumnName = spacerColumn;
					break;
				}
				if (addCol) {
					licenseTable.Columns.Add(column);
				}
			}
			// Binding after all columns exist makes the grid create one column per table column,
			// with the same names; the lookups below rely on that.
			gridLicenses.DataSource = licenseTable;
			gridLicenses.ColumnHeadersDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;


			System.Windows.Forms.DataGridViewColumnCollection cl = gridLicenses.Columns;
			// These defaults apply to every column first, then single columns are overridden by
			// name.
			for (int i = 0; i < cl.Count; i++) {
				cl[i].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
				cl[i].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
				cl[i].ReadOnly = true;
				cl[i].SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
				cl[i].MinimumWidth = 20;
				cl[i].FillWeight = 100.0f;
				cl[i].Resizable = System.Windows.Forms.DataGridViewTriState.True;
			}
			// Product sizes itself to all cells, so the width of 150 only holds until content is
			// measured.
			cl[Resources.TableColmText_Product].Width = 150;
			cl[Resources.TableColmText_Product].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			cl[Resources.TableColmText_Product].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			cl[Resources.TableColmText_Version].Width = 65;

			// The PID column stays in the data but is hidden; FillTable writes it only when this
			// column exists.
			if (cl[Resources.TableColmText_PID] != null) {
				cl[Resources.TableColmText_PID].Width = 40;
				cl[Resources.TableColmText_PID].Visible = false;
			}

			cl[Resources.TableColmText_MaxUsers].Width = 90;
			cl[Resources.TableColmText_CurrentUsers].Width = 70;
			cl[Resources.TableColmText_PeriodOfValidity].Width = 100;
			cl[Resources.TableColmText_Date].Width = 100;
			cl[Resources.TableColmText_Update].Width = 90;
			cl[Resources.TableColmText_Update].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			// The last column fills whatever width remains, so the grid always spans its full
			// width.
			cl[spacerColumn].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		}

		/// <summary>
		/// Stacks the controls from top to bottom using the theme spacing. For example, with dist 8
		/// and a client width of 600, the separator is 584 wide and 4 high, and the grid is 584
		/// wide and reaches down to 16 pixels above the bottom edge.
		/// </summary>
		private void LayoutControls() {
			int dist = Launcher.Startup2.GetAppState().GetTheme().Spacing;

			labelHeadline.Left = (this.ClientSize.Width / 2) - (labelHeadline.Size.Width / 2);
			labelHeadline.Top = dist;

			panelSeparator.Top = Launcher.Startup2.GetAppState().GetTheme().GetTabHeight();
			panelSeparator.Left = dist;
			panelSeparator.Width = this.ClientSize.Width - (2 * dist);
			panelSeparator.Height = dist / 2;

			labelLicenses.Left = dist;
			labelLicenses.Top = panelSeparator.Bottom + dist;

			gridLicenses.Top = labelLicenses.Bottom + dist;
			gridLicenses.Left = dist;
			gridLicenses.Width = this.ClientSize.Width - (2 * dist);
			gridLicenses.Height = this.ClientSize.Height - (2 * dist) - gridLicenses.Top;
		}

		private void OnLayoutChanged(object e, System.EventArgs o) {
			LayoutControls();
		}

		internal override void DoUpdate() {
		}

		/// <summary>
		/// lastUpdate is set only after FillTable returns, so a newer check time causes one reload.
		/// </summary>
		private void RefreshLicenses() {
			System.DateTime dt = Launcher.Startup2.GetProductManager().GetNetworkClient().GetLastCheckTime();
			if (dt > lastUpdate) {
				licenseDocument = Launcher.Startup2.GetProductManager().GetNetworkClient().GetLicenseStateXml();
				FillTable();
				lastUpdate = dt;
			}
		}

		private void OnTimerTick(object e, System.EventArgs o) {
			RefreshLicenses();
		}

		/// <summary>
		/// The immediate refresh fills the grid without waiting for the first tick. Hiding stops
		/// the timer before polling so no tick runs against a stopped client.
		/// </summary>
		private void OnVisibleChanged(object e, System.EventArgs o) {
			if (this.Visible) {
				Launcher.Startup2.GetProductManager().GetNetworkClient().StartPolling();
				refreshTimer.Start();
				RefreshLicenses();
			} else {
				refreshTimer.Stop();
				Launcher.Startup2.GetProductManager().GetNetworkClient().StopPolling();
			}
		}

		/// <summary>
		/// Walks three levels of the XML: root children with one table name, their Licences child,
		/// then the entries inside it. n counts the rows written so far and doubles as the index of
		/// the next row to reuse.
		/// </summary>
		private void FillTable() {
			int n = 0;
			if (licenseDocument != null) {
				for (int i = 0; i < licenseDocument.ChildNodes.Count; i++) {
					if (licenseDocument.ChildNodes[i].Name.Equals(StringTable.Get(41136))) {
						System.Xml.XmlNode nd = licenseDocument.ChildNodes[i];
						for (int j = 0; j < nd.ChildNodes.Count; j++) {
							if (nd.ChildNodes[j].Name.Equals(LicenseResources.ResourceNames.Licences)) {
								System.Xml.XmlNode lic = nd.ChildNodes[j];
								for (int k = 0; k < lic.ChildNodes.Count; k++) {
									if (lic.ChildNodes[k].Name.Equals(StringTable.Get(41144))) {
										// An entry whose max-users attribute equals a fixed table
										// value is skipped and takes up no row.
										if (lic.ChildNodes[k].Attributes[StringTable.Get(41154)].Value.Equals(StringTable.Get(21834))) {
											continue;
										}
										System.Data.DataRow row = null;
										if (n < licenseTable.Rows.Count) {
											row = licenseTable.Rows[n];
										} else {
											row = licenseTable.NewRow();
											licenseTable.Rows.Add(row);
										}
										// The product text is prefixed with the same table string
										// that names the spacer column.
										row[Resources.TableColmText_Product] = StringTable.Get(910) + lic.ChildNodes[k].Attributes[StringTable.Get(1660)].Value;
										try {
											// The Version cell shows a formatted duration only
											// when the validity attribute equals one fixed value;
											// otherwise it shows fixed table text.
											if (lic.ChildNodes[k].Attributes[StringTable.Get(5506)].Value == StringTable.Get(41174)) {
												row[Resources.TableColmText_Version] = Licensing4.LicenseCatalog.FormatDurationText(lic.ChildNodes[k].Attributes[StringTable.Get(3870)].Value, lic.ChildNodes[k].Attributes[StringTable.Get(3878)].Value);
											} else {
												row[Resources.TableColmText_Version] = StringTable.Get(954);
											}
											if (gridLicenses.Columns[Resources.TableColmText_PID] != null) {
												row[Resources.TableColmText_PID] = lic.ChildNodes[k].Attributes[StringTable.Get(41196)].Value;
											}
											row[Resources.TableColmText_MaxUsers] = lic.ChildNodes[k].Attributes[StringTable.Get(41154)].Value;
											row[Resources.TableColmText_CurrentUsers] = lic.ChildNodes[k].Attributes[StringTable.Get(37004)].Value;
											row[Resources.TableColmText_PeriodOfValidity] = lic.ChildNodes[k].Attributes[StringTable.Get(5506)].Value;
											row[Resources.TableColmText_Date] = viewState.FormatDate(lic.ChildNodes[k].Attributes[StringTable.Get(3918)].Value);
											row[Resources.TableColmText_Update] = lic.ChildNodes[k].Attributes[StringTable.Get(41204)].Value;
										} catch {
										}
										n++;
									}
								}
							}
						}
					}
				}
			}
			// Removes rows left over from a longer earlier result, so the grid shows only the
			// current entries.
			while (n < gridLicenses.Rows.Count) {
				gridLicenses.Rows.RemoveAt(n);
			}
		}

		private void OnSizeChanged(object e, System.EventArgs o) {
			LayoutControls();
		}
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and styles the child controls, and wires SizeChanged to relayout and
		/// VisibleChanged to start or stop the refresh. BeginInit/EndInit and
		/// SuspendLayout/ResumeLayout batch this setup.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkLicensesView));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
			this.labelLicenses = new Labels.StyledLabel();
			this.gridLicenses = new Grids.StyledDataGridView();
			this.labelHeadline = new CenteredLabels.CenteredLabel();
			this.panelSeparator = new GradientControls.GradientPanel();
			((System.ComponentModel.ISupportInitialize)(this.gridLicenses)).BeginInit();
			this.SuspendLayout();
			// 
			// labelLicenses
			// 
			resources.ApplyResources(this.labelLicenses, StringTable.Get(41220));
			this.labelLicenses.BackColor = System.Drawing.Color.Transparent;
			this.labelLicenses.ForeColor = System.Drawing.Color.Black;
			this.labelLicenses.Name = StringTable.Get(41220);
			// 
			// gridLicenses
			// 
			this.gridLicenses.AllowUserToAddRows = false;
			this.gridLicenses.AllowUserToDeleteRows = false;
			this.gridLicenses.BackgroundColor = System.Drawing.Color.FromArgb(230, 232, 234);
			this.gridLicenses.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.gridLicenses.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle12.BackColor = System.Drawing.Color.FromArgb(63, 116, 165);
			dataGridViewCellStyle12.Font = new System.Drawing.Font(StringTable.Get(24872), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle12.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
			dataGridViewCellStyle12.SelectionBackColor = System.Drawing.SystemColors.ControlLightLight;
			dataGridViewCellStyle12.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle12.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridLicenses.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle12;
			this.gridLicenses.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle13.BackColor = System.Drawing.Color.FromArgb(253, 253, 217);
			dataGridViewCellStyle13.Font = new System.Drawing.Font(StringTable.Get(24872), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle13.ForeColor = System.Drawing.Color.Black;
			dataGridViewCellStyle13.SelectionBackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle13.SelectionForeColor = System.Drawing.Color.Black;
			dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.gridLicenses.DefaultCellStyle = dataGridViewCellStyle13;
			this.gridLicenses.EnableHeadersVisualStyles = false;
			this.gridLicenses.GridColor = System.Drawing.Color.Gray;
			resources.ApplyResources(this.gridLicenses, StringTable.Get(41250));
			this.gridLicenses.Name = StringTable.Get(41250);
			dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle14.BackColor = System.Drawing.Color.FromArgb(63, 116, 165);
			dataGridViewCellStyle14.Font = new System.Drawing.Font(StringTable.Get(24872), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle14.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
			dataGridViewCellStyle14.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle14.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle14.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridLicenses.RowHeadersDefaultCellStyle = dataGridViewCellStyle14;
			this.gridLicenses.RowHeadersVisible = false;
			dataGridViewCellStyle15.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
			dataGridViewCellStyle15.ForeColor = System.Drawing.Color.Black;
			dataGridViewCellStyle15.SelectionBackColor = System.Drawing.Color.FromArgb(222, 222, 222);
			dataGridViewCellStyle15.SelectionForeColor = System.Drawing.Color.Black;
			this.gridLicenses.RowsDefaultCellStyle = dataGridViewCellStyle15;
			this.gridLicenses.RowTemplate.ReadOnly = true;
			// 
			// labelHeadline
			// 
			resources.ApplyResources(this.labelHeadline, StringTable.Get(39240));
			this.labelHeadline.BackColor = System.Drawing.Color.Transparent;
			this.labelHeadline.ForeColor = System.Drawing.Color.FromArgb(0, 70, 135);
			this.labelHeadline.Name = StringTable.Get(39240);
			// 
			// panelSeparator
			// 
			this.panelSeparator.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.panelSeparator, StringTable.Get(40656));
			this.panelSeparator.Name = StringTable.Get(40656);
			// 
			// NetworkLicensesView
			// 
			resources.ApplyResources(this, StringTable.Get(24858));
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.panelSeparator);
			this.Controls.Add(this.labelLicenses);
			this.Controls.Add(this.gridLicenses);
			this.Controls.Add(this.labelHeadline);
			this.Name = StringTable.Get(41300);
			this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.gridLicenses)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
