/*
 * Shows expiry notices in an always-on-top grid window placed near the bottom-right corner of the
 * primary screen. RefreshServices runs on the form's UI thread, appends the notices as numbered
 * rows to a DataTable bound to the grid, and resizes the window to show at most ten rows.
 * RequestClose closes the form through the same thread hop. Each notice's colours sit in two
 * hidden columns that the cell-painting handler reads back to colour its row. A second sizing path
 * stores a height in UpdateGridHeight and applies it on the next activation while PendingResize is
 * set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using ExpiryReminders;

namespace ServiceMonitor
{
    internal class MainForm : Form
    {
        /// <summary>
        /// Columns are addressed by index 0 to 5 throughout, so their order in InitializeTable is
        /// fixed.
        /// </summary>
        private DataTable _dtAlarm;
        /// <summary>
        /// One-shot flag read by MainForm_Activated, which clears it after applying the stored
        /// height.
        /// </summary>
        internal bool PendingResize;
        private int _targetHeight;
        private IContainer components;
        private DataGridView _dgAlarm;
        private ServiceController _serviceController;

        internal MainForm()
        {
            // InitializeComponent creates _dgAlarm, which InitializeTable styles and binds, so it
            // must run first.
            InitializeComponent();
            // The table must exist before FitGridToClient and before any rows are filled.
            InitializeTable();
            this.TopLevel = true;
            this.TopMost = true;
            FitGridToClient();

            // Replaces the resource icon with the icon associated with the running executable; any
            // failure is swallowed and the icon from InitializeComponent stays.
            try
            {
                System.Diagnostics.Process mainProcess = System.Diagnostics.Process.GetCurrentProcess();
                if (mainProcess != null && mainProcess.MainModule != null)
                {
                    Icon icon = Icon.ExtractAssociatedIcon(mainProcess.MainModule.FileName);
                    if (icon != null)
                    {
                        this.Icon = icon;
                    }
                }
            }
            catch { }
        }

        private static string GetResourceString(int id)
        {
            return (string)Localization2.ResourceLookup.RVJCSRliqt(id);
        }

        /// <summary>
        /// Both the column type and the column name come from resource strings; the type is
        /// resolved by passing the looked-up name to Type.GetType.
        /// </summary>
        private void AddColumn(int typeId, int nameId)
        {
            DataColumn dataColumn = new DataColumn();
            dataColumn.DataType = Type.GetType(GetResourceString(typeId));
            dataColumn.ColumnName = GetResourceString(nameId);
            this._dtAlarm.Columns.Add(dataColumn);
        }

        private void InitializeTable()
        {
            this._dgAlarm.DefaultCellStyle.ForeColor = Color.FromArgb(255, 220, 0, 0);
            this._dtAlarm = new DataTable();

            // Column order is row number, notice name, qualified name, fore colour, back colour
            // and hint, and FillServiceRows writes by these indexes. The two colour columns use a
            // different type id, and dgAlarm_CellPainting casts their values to int.
            this.AddColumn(30528, 30558);
            this.AddColumn(30528, 1522);
            this.AddColumn(30528, 30568);
            this.AddColumn(30586, 30614);
            this.AddColumn(30586, 30640);
            this.AddColumn(30528, 2418);

            this._dgAlarm.DataSource = this._dtAlarm;
            this._dgAlarm.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            DataGridViewColumnCollection columns = this._dgAlarm.Columns;
            // Every column starts read-only, left-aligned and not auto-sized, and the per-column
            // settings below then override this.
            for (int i = 0; i < columns.Count; i++)
            {
                columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                columns[i].ReadOnly = true;
                columns[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            }

            columns[0].Width = 40;
            columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            columns[1].Width = 120;
            columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;

            columns[2].Width = 60;
            columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Columns 3 and 4 only carry colours for painting, so they stay hidden.
            columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            columns[3].FillWeight = 20f;
            columns[3].MinimumWidth = 10;
            columns[3].Visible = false;

            columns[4].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            columns[4].FillWeight = 20f;
            columns[4].MinimumWidth = 10;
            columns[4].Visible = false;

            // The hint column takes whatever width the other visible columns leave, but never less
            // than 100 pixels.
            columns[5].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            columns[5].FillWeight = 500f;
            columns[5].MinimumWidth = 100;
        }

        /// <summary>
        /// Runs on every size change, so resizing the window also resizes the grid.
        /// </summary>
        private void FitGridToClient()
        {
            this._dgAlarm.Left = 0;
            this._dgAlarm.Top = 0;
            this._dgAlarm.Width = this.ClientSize.Width;
            this._dgAlarm.Height = this.ClientSize.Height;
        }

        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            this.FitGridToClient();
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Appends rather than replaces, and numbering continues from the rows already present:
        /// with 3 existing rows, two notices become rows "4" and "5". A null list adds nothing and
        /// does not scroll.
        /// </summary>
        internal void FillServiceRows(List<ExpiryNotice> notices)
        {
            if (notices != null)
            {
                for (int i = 0; i < notices.Count; i++)
                {
                    DataRow row = this._dtAlarm.NewRow();
                    int number = this._dtAlarm.Rows.Count + 1;
                    row[0] = number.ToString();
                    row[1] = notices[i].m_Name;
                    row[2] = notices[i].GetQualifiedName();
                    row[3] = notices[i].ForeColor;
                    row[4] = notices[i].BackColor;
                    row[5] = notices[i].Hint;
                    this._dtAlarm.Rows.Add(row);
                }
                // Makes the newest row the first displayed one.
                if (this._dgAlarm.Rows.Count > 0)
                {
                    this._dgAlarm.FirstDisplayedScrollingRowIndex = this._dgAlarm.Rows.Count - 1;
                }
            }
        }

        private void MainForm_Activated(object sender, EventArgs e)
        {
            if (this.PendingResize)
            {
                // Places the window 30 pixels from the right edge and 50 from the bottom of the
                // primary screen.
                this.ClientSize = new Size(this.Width, this._targetHeight);
                this.Left = Screen.PrimaryScreen.Bounds.Right - this.Width - 30;
                this.Top = Screen.PrimaryScreen.Bounds.Bottom - this.Height - 50;
                this.PendingResize = false;
            }
        }

        internal void UpdateGridHeight(int rowCount)
        {
            // Caps the height at ten rows; with a header height of 23 and a row height of 22,
            // rowCount 3 gives 3 * 23 + 22 = 91. The value is only stored and takes effect on the
            // next activation with PendingResize set.
            if (rowCount < 10)
            {
                this._targetHeight = rowCount * this._dgAlarm.ColumnHeadersHeight + this._dgAlarm.RowTemplate.Height;
            }
            else
            {
                this._targetHeight = 10 * this._dgAlarm.ColumnHeadersHeight + this._dgAlarm.RowTemplate.Height;
            }
        }

        internal void RequestClose()
        {
            // Invoke runs CloseForm on the thread that owns the form's handle and blocks the
            // caller until it finishes.
            this.Invoke(new MethodInvoker(this.CloseForm));
        }

        internal void RefreshServices(List<ExpiryNotice> services)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                this.FillServiceRows(services);
                // Sizes the client area for up to ten rows plus the header: 4 rows with row height
                // 22 and header 23 give 4 * 22 + 23 = 111, while 15 rows still give ten and the
                // grid scrolls.
                int visibleRows = this._dtAlarm.Rows.Count >= 10 ? 10 : this._dtAlarm.Rows.Count;
                int height = visibleRows * this._dgAlarm.RowTemplate.Height + this._dgAlarm.ColumnHeadersHeight;
                // Changing ClientSize raises SizeChanged, so FitGridToClient refits the grid
                // before the window is moved to the corner.
                this.ClientSize = new Size(this._dgAlarm.Width, height);
                this.Left = Screen.PrimaryScreen.Bounds.Right - this.Width - 30;
                this.Top = Screen.PrimaryScreen.Bounds.Bottom - this.Height - 50;
                this._dgAlarm.Invalidate();
                this.Invalidate();
            }));
        }

        private void dgAlarm_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Row index -1 is the header row, which keeps its default style.
            bool flag = e.RowIndex != -1;
            if (flag)
            {
                e.CellStyle.ForeColor = Color.Black;
                // Columns 0 to 2 are drawn black on white, and the only other visible column, the
                // hint, takes the notice's own colours.
                bool flag2 = e.ColumnIndex <= 2;
                if (flag2)
                {
                    e.CellStyle.BackColor = Color.White;
                }
                else
                {
                    // Cells 3 and 4 hold the notice's ForeColor and BackColor in that order, so
                    // cell 4 sets the back colour and cell 3 the fore colour; both must hold
                    // an int ARGB value or the cast throws.
                    e.CellStyle.BackColor = Color.FromArgb((int)this._dgAlarm.Rows[e.RowIndex].Cells[4].Value);
                    e.CellStyle.ForeColor = Color.FromArgb((int)this._dgAlarm.Rows[e.RowIndex].Cells[3].Value);
                }
            }
        }

        internal int CountServiceRows()
        {
            int count = 0;
            // Begin and End are paired through finally, so the region is closed even if reading
            // the table throws; a null table reports 0 rows.
            Thread.BeginCriticalRegion();
            try
            {
                if (this._dtAlarm != null && this._dtAlarm.Rows != null)
                {
                    count = this._dtAlarm.Rows.Count;
                }
            }
            finally
            {
                Thread.EndCriticalRegion();
            }
            return count;
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removes all rows but keeps the columns, so CountServiceRows reports 0 after closing.
            this._dtAlarm.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid Location and Size set here are overwritten by FitGridToClient in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this._dgAlarm = new DataGridView();
            this._serviceController = new ServiceController();
            ((ISupportInitialize)this._dgAlarm).BeginInit();
            this.SuspendLayout();

            this._dgAlarm.AllowUserToAddRows = false;
            this._dgAlarm.AllowUserToDeleteRows = false;
            this._dgAlarm.AllowUserToResizeRows = false;
            this._dgAlarm.BackgroundColor = SystemColors.ControlLight;
            this._dgAlarm.BorderStyle = BorderStyle.None;
            this._dgAlarm.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this._dgAlarm.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this._dgAlarm.Location = new Point(12, 12);
            this._dgAlarm.Name = GetResourceString(30670);
            this._dgAlarm.ReadOnly = true;
            this._dgAlarm.RightToLeft = RightToLeft.No;
            this._dgAlarm.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this._dgAlarm.RowHeadersVisible = false;
            this._dgAlarm.RowTemplate.ReadOnly = true;
            this._dgAlarm.Size = new Size(593, 56);
            this._dgAlarm.TabIndex = 0;
            this._dgAlarm.VirtualMode = true;
            this._dgAlarm.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgAlarm_CellPainting);

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(623, 80);
            this.Controls.Add(this._dgAlarm);
            this.Icon = (Icon)resources.GetObject(GetResourceString(27284));
            this.Name = GetResourceString(30698);
            this.Text = GetResourceString(30732);
            this.Activated += new EventHandler(this.MainForm_Activated);
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.Shown += new EventHandler(this.MainForm_Shown);
            this.SizeChanged += new EventHandler(this.MainForm_SizeChanged);
            ((ISupportInitialize)this._dgAlarm).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Target of the MethodInvoker that RequestClose passes to Invoke.
        /// </summary>
        private void CloseForm()
        {
            this.Close();
        }
    }
}
