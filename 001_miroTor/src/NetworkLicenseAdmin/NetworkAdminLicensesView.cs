/*
 * Shows the license server's network users in a grid. If termination is available, the admin can
 * tick rows and send a request that deletes those users' licenses. While the view is visible, the
 * license service polls and a 500 ms timer calls RefreshData. RefreshData reloads only when the
 * service reports a newer check time: it fetches the license state XML, ParseNetUsers turns it
 * into hosts, sessions and licenses and flattens them into LicenseRow entries, and FillTable
 * writes those entries into the DataTable bound to the grid. Checkbox edits update the selection
 * and the remove link, and a click on the link builds an XML delete request that is sent through
 * the SOAP client. A named auto-reset event lets only one such call run at a time.
 */
namespace NetworkLicenseAdmin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.ServiceProcess;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using Labels;
    using miroTor;
    using miroTor.Properties;
    using LicenceStore;
    using GradientControls;
    using CenteredLabels;
    using Grids;
    using LicenceXml;
    using LicensingCore;
    using Launcher;
    using ResourceStrings;
    using StyledLinks;
    using LicenseViews;
    using Licensing4;

    /// <summary>
    /// A view that owns its grid, its DataTable and two parallel structures: the parsed host
    /// hierarchy and the flat row list. Row i of the table always mirrors entry i of
    /// m_stNetUserData.
    /// </summary>
    internal class NetworkAdminLicensesView : ViewBase
    {
        // Fields
        private DataTable m_table;
        /// <summary>
        /// The event is created signaled and auto-reset, so the first WaitOne succeeds and resets
        /// it until the finally block calls Set. Because the event is named, every handle opened
        /// with the same name shares one signal.
        /// </summary>
        private EventWaitHandle m_callWaitHandle;
        /// <summary>
        /// A Windows Forms timer, so ticks and the data refresh they trigger run on the UI thread
        /// and can touch the grid directly.
        /// </summary>
        private System.Windows.Forms.Timer m_timer;
        /// <summary>
        /// Holds the most recent license state document; RefreshData replaces it and ParseNetUsers
        /// reads it.
        /// </summary>
        private XmlDocument xmlDoc;
        /// <summary>
        /// The service check time of the data now on screen. RefreshData loads only when the
        /// service reports a later time.
        /// </summary>
        private DateTime dtTimeStamp;
        /// <summary>
        /// Decided once in the constructor. It controls whether the Term column exists, whether the
        /// remove link is shown and how much height the grid gets.
        /// </summary>
        private bool m_bIsServiceKill;
        /// <summary>
        /// The parsed hierarchy: one LicenseHost per host node, holding its sessions and their
        /// licenses. ParseNetUsers rebuilds it on every run.
        /// </summary>
        private List<LicenseHost> m_grpData;
        /// <summary>
        /// The flattened rows shown in the grid, in the same order as the DataTable rows. The
        /// row-list handlers index it by grid row index.
        /// </summary>
        private List<LicenseRow> m_stNetUserData;
        /// <summary>
        /// Chooses between the two handler paths: row-list handlers when true, table-index handlers
        /// when false. When true, InitView also leaves out the PID column.
        /// </summary>
        private bool m_bUseRowList;
        private IContainer components;
        private StyledLabel tlbTableHead;
        private CenteredLabel m_lblHeadline;
        public StyledDataGridView m_grid;
        private HyperlinkLabel m_lnkRemove;
        private GradientPanel m_contrGradient;

        // Methods
        internal NetworkAdminLicensesView() : base(View.AdminNetworkUsers)
        {
            this.components = null;
            base.Visible = false;
            // Must be set before InitView, which reads it to decide whether the PID column is
            // created.
            this.m_bUseRowList = true;
            // Evaluated before InitView and LayoutControls because both read it, to add the Term
            // column and to reserve space for the remove link.
            this.m_bIsServiceKill = this.CheckServiceKillAvailable();
            this.m_grpData = new List<LicenseHost>();
            this.m_stNetUserData = new List<LicenseRow>();
            this.m_table = new DataTable();
            // Creates the child controls; InitView and LayoutControls dereference them, so this
            // call must come first.
            this.InitializeComponent();
            this.InitView();
            this.m_contrGradient.UseGradient = false;
            this.m_contrGradient.GradientAngle = 20;
            this.tlbTableHead.LabelForeColor = Startup2.GetAppState().GetStyle().GetHeaderColor();
            this.tlbTableHead.LabelFont = Startup2.GetAppState().GetStyle().GetSubheadingFont();
            this.tlbTableHead.ApplyStyle();
            this.LayoutControls();
            this.m_timer = new System.Windows.Forms.Timer();
            this.m_timer.Interval = 500;
            this.m_timer.Tick += new EventHandler(this.OnTimerTick);
            // Initial state true means the first removal does not wait. AutoReset means each
            // successful WaitOne takes the signal until a Set gives it back.
            this.m_callWaitHandle = new EventWaitHandle(true, EventResetMode.AutoReset, StringTable.GetString(41348));
            this.xmlDoc = new XmlDocument();
            // Zero ticks is the smallest DateTime, so the first RefreshData loads data as soon as
            // the service reports any real check time.
            this.dtTimeStamp = new DateTime(0L);
            // The table is rewritten on every refresh; double buffering keeps the repaint from
            // flickering.
            LicenseGridHelper.SetGridDoubleBuffered(this.m_grid, true);
        }

        /// <summary>
        /// Stacks the controls from top to bottom, spaced by the style margin. It runs from the
        /// constructor and from every SizeChanged. With margin 10 and a client width of 800, the
        /// divider panel and the grid are both 780 wide and start at x = 10.
        /// </summary>
        private void LayoutControls()
        {
            int margin = Startup2.GetAppState().GetStyle().Margin;
            // Centers the headline horizontally using its current width.
            this.m_lblHeadline.Left = (this.ClientSize.Width / 2) - (this.m_lblHeadline.Size.Width / 2);
            this.m_lblHeadline.Top = margin;
            this.m_contrGradient.Top = Startup2.GetAppState().GetStyle().GetContentTop();
            this.m_contrGradient.Left = margin;
            this.m_contrGradient.Width = base.ClientSize.Width - (2 * margin);
            // The gradient panel is only half a margin tall and acts as a divider between the
            // header area and the table.
            this.m_contrGradient.Height = margin / 2;
            this.tlbTableHead.Left = margin;
            this.tlbTableHead.Top = this.m_contrGradient.Bottom + margin;
            this.m_grid.Top = this.tlbTableHead.Bottom + margin;
            this.m_grid.Left = margin;
            this.m_grid.Width = this.ClientSize.Width - (2 * margin);
            if (this.m_bIsServiceKill)
            {
                // Keeps 25 pixels free below the grid so the remove link, placed 8 pixels under
                // the grid, stays inside the view.
                this.m_grid.Height = (this.ClientSize.Height - margin) - this.m_grid.Top - 25;
            }
            else
            {
                this.m_grid.Height = (this.ClientSize.Height - margin) - this.m_grid.Top;
            }
            // The link is only shown when termination is available, matching the Term column added
            // in InitView.
            this.m_lnkRemove.Visible = this.m_bIsServiceKill;
            this.m_lnkRemove.Top = this.m_grid.Bottom + 8;
            // Right-aligns the link with the grid's right edge.
            this.m_lnkRemove.Left = this.m_grid.Right - this.m_lnkRemove.Width;
        }

        /// <summary>
        /// Builds the DataTable columns in a fixed order and binds the table to the grid, which
        /// generates one grid column per table column with the same name. It then sizes and aligns
        /// those grid columns by name. The name lookups below depend on that generation.
        /// </summary>
        public void InitView()
        {
            this.m_lblHeadline.Text = Resources.VwHeadlineText_LicenseServer;
            this.tlbTableHead.ForeColor = Startup2.GetAppState().GetStyle().GetHeaderColor();
            this.tlbTableHead.Text = Resources.VwNetworkAdminLicenses_TableHeadText;
            this.m_lnkRemove.SetLinkFont(Startup2.GetAppState().GetStyle().GetLinkFont());
            this.m_lnkRemove.Text = Resources.VwNetworkAdminLicenses_RemoveBtnText;
            // The link stays disabled until a checkbox selection, or a preselected row from
            // FillTable, enables it.
            this.m_lnkRemove.Enabled = false;
            DataColumn column = null;
            DataGridViewColumnCollection columns = null;
            // Name of the last column, which soaks up the grid width that the fixed-width columns
            // leave over.
            string fillColumnName = StringTable.GetString(910);
            // Ten candidate positions produce 8 to 10 columns. Position 2 (PID) is skipped in
            // row-list mode, and position 8 (Term) is skipped without termination support. With
            // both flags true the table holds Product, Version, IP, Name, Process, LastTimeStamp,
            // Request, Term and the fill column.
            for (int i = 0; i < 10; i++)
            {
                column = new DataColumn();
                bool add = true;
                switch (i)
                {
                    case 0:
                        column.DataType = Type.GetType(StringTable.GetString(33458));
                        column.ColumnName = Resources.TableColmText_Product;
                        break;
                    case 1:
                        column.DataType = Type.GetType(StringTable.GetString(33458));
                        column.ColumnName = Resources.TableColmText_Version;
                        break;
                    case 2:
                        if (this.m_bUseRowList)
                        {
                            add = false;
                        }
                        else
                        {
                            column.DataType = Type.GetType(StringTable.GetString(33458));
                            column.ColumnName = Resources.TableColmText_PID;
                        }
                        break;
                    case 3:
                        column.DataType = Type.GetType(StringTable.GetString(33458));
                        column.ColumnName = Resources.TableColmText_IP;
                        break;
                    case 4:
                        column.DataType = Type.GetType(StringTable.GetString(33458));
                        column.ColumnName = Resources.TableColmText_Name;
                        break;
                    case 5:
                        column.DataType = Type.GetType(StringTable.GetString(33458));
                        column.ColumnName = Resources.TableColmText_Process;
                        break;
                    case 6:
                        column.DataType = Type.GetType(StringTable.GetString(33458));
                        column.ColumnName = Resources.TableColmText_LastTimeStamp;
                        break;
                    case 7:
                        column.DataType = Type.GetType(StringTable.GetString(33458));
                        column.ColumnName = Resources.TableColmText_Request;
                        break;
                    case 8:
                        if (this.m_bIsServiceKill)
                        {
                            // Term alone gets a different data type. Handlers and FillTable read
                            // and write its cells as bool, and it is the only column made editable
                            // below.
                            column.DataType = Type.GetType(StringTable.GetString(33488));
                            column.ColumnName = Resources.TableColmText_Term;
                        }
                        else
                        {
                            add = false;
                        }
                        break;
                    case 9:
                        column.DataType = Type.GetType(StringTable.GetString(33458));
                        column.ColumnName = fillColumnName;
                        break;
                }
                if (add)
                {
                    this.m_table.Columns.Add(column);
                }
            }
            // Binding here auto-generates the grid columns. Everything after this line styles
            // those generated columns.
            this.m_grid.DataSource = this.m_table;
            this.m_grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            columns = this.m_grid.Columns;
            // Every column is read-only and not sortable. Sorting is disabled so grid row order
            // keeps matching m_stNetUserData order.
            for (int j = 0; j < columns.Count; j++)
            {
                columns[j].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                columns[j].Resizable = DataGridViewTriState.False;
                columns[j].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                columns[j].ReadOnly = true;
                columns[j].SortMode = DataGridViewColumnSortMode.NotSortable;
                columns[j].Resizable = DataGridViewTriState.True;
                columns[j].MinimumWidth = 20;
            }
            columns[Resources.TableColmText_Product].Width = 140;
            columns[Resources.TableColmText_Product].Resizable = DataGridViewTriState.True;
            columns[Resources.TableColmText_Product].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columns[Resources.TableColmText_Version].Width = 60;
            // In row-list mode no PID column exists; the string indexer then yields null, and this
            // check skips the width assignment.
            if (columns[Resources.TableColmText_PID] != null)
            {
                columns[Resources.TableColmText_PID].Width = 40;
            }
            columns[Resources.TableColmText_IP].Width = 80;
            columns[Resources.TableColmText_Name].Width = 140;
            columns[Resources.TableColmText_Name].Resizable = DataGridViewTriState.True;
            columns[Resources.TableColmText_Name].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columns[Resources.TableColmText_Process].Width = 80;
            columns[Resources.TableColmText_LastTimeStamp].Width = 140;
            columns[Resources.TableColmText_Request].Width = 140;
            columns[Resources.TableColmText_Request].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            if (this.m_bIsServiceKill)
            {
                // Only the Term checkboxes are editable, so checkbox edits are the only user input
                // to the table.
                columns[Resources.TableColmText_Term].ReadOnly = false;
            }
            // With Fill mode and weight 400 the last column takes the remaining width instead of
            // leaving empty grid background.
            columns[fillColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            columns[fillColumnName].FillWeight = 400f;
        }

        /// <summary>
        /// Left empty on purpose in effect: updates in this view come from the timer and visibility
        /// changes, not from this hook.
        /// </summary>
        internal override void DoUpdate()
        {
        }

        /// <summary>
        /// Reloads only when the service's last check time is strictly newer than the stored one.
        /// For example, with 10:00:00 stored, a report of 10:00:00 does nothing, while 10:00:05
        /// triggers a fetch, parse and fill and then stores 10:00:05. ParseNetUsers and FillTable
        /// log and swallow their own exceptions, so the timestamp still advances after a failed
        /// parse.
        /// </summary>
        private void RefreshData()
        {
            DateTime dTimeTimeStamp = Startup2.GetProductManager().GetLicenseService().GetLastCheckTime();
            if (dTimeTimeStamp > this.dtTimeStamp)
            {
                this.xmlDoc = Startup2.GetProductManager().GetLicenseService().GetLicenseStateXml();
                this.ParseNetUsers();
                this.FillTable();
                this.dtTimeStamp = dTimeTimeStamp;
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            this.RefreshData();
        }

        /// <summary>
        /// Ties service polling to visibility. Showing the view starts polling, starts the timer
        /// and refreshes at once so the grid fills without waiting for the first tick. Hiding the
        /// view stops the timer before polling stops.
        /// </summary>
        private void OnVisibleChanged(object sender, EventArgs e)
        {
            if (base.Visible)
            {
                Startup2.GetProductManager().GetLicenseService().StartPolling();
                this.m_timer.Start();
                this.RefreshData();
            }
            else
            {
                this.m_timer.Stop();
                Startup2.GetProductManager().GetLicenseService().StopPolling();
            }
        }

        /// <summary>
        /// Decides whether termination is offered. It first opens a service controller named by
        /// LicenceStorage.GetDownloadDirectory() and accepts it if its ServiceName matches; any
        /// exception there is swallowed and counts as unavailable. Failing that, it compares a
        /// LicenceStorage attribute with a string table value. The loop body returns on its first
        /// pass.
        /// </summary>
        private bool CheckServiceKillAvailable()
        {
            bool flag = false;
            while (true)
            {
                try
                {
                    ServiceController controller = null;
                    controller = new ServiceController(LicenceStorage.GetDownloadDirectory());
                    // The controller is closed only on the matching path, after the flag is set.
                    if ((controller != null) && controller.ServiceName.Equals(LicenceStorage.GetDownloadDirectory()))
                    {
                        flag = true;
                        controller.Close();
                    }
                }
                catch
                {
                }
                // The fallback reads the Enable attribute for the storage file name. The flag
                // becomes true only on an exact string match.
                if (!flag)
                {
                    List<string> list = new List<string>();
                    list.Add(LicenceStorage.GetDownloadFileName());
                    string str = LicenceStorage.GetAttributeValue(list, LicenceStorage.Enable);
                    flag = str.Equals(StringTable.GetString(21840));
                }
                return flag;
            }
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            this.LayoutControls();
        }

        /// <summary>
        /// Checkbox cells do not commit until they lose focus. Committing on every dirty state
        /// makes CellValueChanged fire as soon as a box is clicked, so the remove link updates
        /// immediately.
        /// </summary>
        private void OnCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            this.m_grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Ignores value changes when termination is unavailable, because then no Term column
        /// exists. Otherwise it routes to the handler matching m_bUseRowList.
        /// </summary>
        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this.m_bIsServiceKill)
            {
                if (this.m_bUseRowList)
                {
                    this.OnCellValueChangedByRow(sender, e);
                }
                else
                {
                    this.OnCellValueChangedByTable(sender, e);
                }
            }
        }

        /// <summary>
        /// Table-index path. It uses positional indexes from the full ten-column layout: 3 is IP, 5
        /// is Process and 8 is Term. These hold when the PID column exists, which is the case
        /// whenever this path is chosen. The remove link is enabled if any row's Term is true.
        /// </summary>
        private void OnCellValueChangedByTable(object sender, DataGridViewCellEventArgs e)
        {
            int index = 3;
            int num2 = 5;
            int num3 = 8;
            bool isEnabled = false;
            DataRow row = this.m_table.Rows[e.RowIndex];
            // Reacts only to edits of the Term column, and only when the cell holds a value of the
            // Term column's type.
            if ((e.ColumnIndex == num3) && row[e.ColumnIndex].GetType().FullName.Equals(StringTable.GetString(33488)))
            {
                for (int i = 0; i < this.m_table.Rows.Count; i++)
                {
                    if (i != e.RowIndex)
                    {
                        // Copies the new checkbox value to every other row with the same IP and
                        // process. For example, if rows 0 and 2 both show the same address and
                        // process 1234, ticking row 0 also ticks row 2.
                        if (row[index].Equals(this.m_table.Rows[i][index]) && row[num2].Equals(this.m_table.Rows[i][num2]))
                        {
                            this.m_table.Rows[i][num3] = row[num3];
                        }
                    }
                    // The OR runs over every row, including the edited one, so the link state
                    // reflects the whole table after the copy.
                    isEnabled |= (bool) this.m_table.Rows[i][num3];
                }
                this.m_lnkRemove.Enabled = isEnabled;
            }
            // Ends the edit and repaints so cells changed through the DataTable show their new
            // values.
            this.m_grid.EndEdit();
            this.m_grid.Invalidate();
        }

        /// <summary>
        /// Runs only with termination support and chooses the request builder matching the handler
        /// path in use.
        /// </summary>
        private void OnRemoveClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.m_bIsServiceKill)
            {
                if (this.m_bUseRowList)
                {
                    this.RemoveSelectedRows(sender, e);
                }
                else
                {
                    this.RemoveSelectedTableRows(sender, e);
                }
            }
        }

        /// <summary>
        /// Builds and sends a delete request from the ticked table rows. It uses positional indexes
        /// 7 (Request), 3 (IP), 5 (Process) and 8 (Term) from the full ten-column layout.
        /// </summary>
        private void RemoveSelectedTableRows(object sender, LinkLabelLinkClickedEventArgs e)
        {
            int index = 7;
            int num2 = 3;
            int num3 = 5;
            int num4 = 8;
            // Waits at most 50 ms for the shared event. If another call holds it, the click is
            // dropped without sending anything.
            if (this.m_callWaitHandle.WaitOne(50, false))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.AppendChild(document.CreateXmlDeclaration(
                        LicenceXmlBuilder.Version,
                        LicenceXmlBuilder.Encoding(), 
                        null));
                    // The document is a declaration, a root element, and one function element
                    // whose Name attribute selects the delete-network-user function; each ticked
                    // row adds one LDel child under it.
                    XmlNode newChild = document.CreateElement(StringTable.GetString(41380));
                    document.AppendChild(newChild);
                    XmlNode node2 = document.CreateElement(LicenseSettings.GetFunctionTag());
                    newChild.AppendChild(node2);
                    XmlAttribute node = null;
                    node = document.CreateAttribute(LicenseSettings.Name);
                    node.Value = LicenseSettings.FctDelNetUser;
                    node2.Attributes.Append(node);
                    for (int i = 0; i < this.m_table.Rows.Count; i++)
                    {
                        if ((bool)this.m_table.Rows[i][num4])
                        {
                            XmlNode node4 = document.CreateElement(LicenseSettings.LDel);
                            node2.AppendChild(node4);
                            node = document.CreateAttribute(LicenseSettings.LDelIP);
                            node.Value = (string)this.m_table.Rows[i][num2];
                            node4.Attributes.Append(node);
                            node = document.CreateAttribute(LicenseSettings.LDelPID);
                            node.Value = (string)this.m_table.Rows[i][num3];
                            node4.Attributes.Append(node);
                            // The Request cell is split into at most two parts around a separator:
                            // the part after it becomes the ID and the part before it is split
                            // again into MV and SV. The code reads index 1 of both splits, so the
                            // cell text must contain each separator at least once.
                            string[] separator = new string[] { StringTable.GetString(2470), 
                                StringTable.GetString(2470) };
                            string[] strArray2 = ((string)this.m_table.Rows[i][index]).Split(separator, 2, StringSplitOptions.None);
                            node = document.CreateAttribute(LicenseSettings.LDelID);
                            node.Value = strArray2[1];
                            node4.Attributes.Append(node);
                            string[] strArray3 = new string[] { StringTable.GetString(28238), 
                                StringTable.GetString(28238) };
                            string[] strArray4 = strArray2[0].Split(strArray3, 2, StringSplitOptions.None);
                            node = document.CreateAttribute(LicenseSettings.LDelMV);
                            node.Value = strArray4[0];
                            node4.Attributes.Append(node);
                            node = document.CreateAttribute(LicenseSettings.LDelSV);
                            node.Value = strArray4[1];
                            node4.Attributes.Append(node);
                        }
                    }
                    // Sent synchronously on the UI thread while the event is held.
                    Startup2.GetSoapClient().Call(document);
                }
                finally
                {
                    // Releasing in finally gives the signal back even when building or sending
                    // throws, so later clicks are not locked out.
                    this.m_callWaitHandle.Set();
                }
            }
        }

        /// <summary>
        /// Row-list path. A Term edit on grid row i updates m_stNetUserData[i].IsSelected directly.
        /// This relies on FillTable writing entry i into table row i and on sorting being disabled.
        /// </summary>
        private void OnCellValueChangedByRow(object sender, DataGridViewCellEventArgs e)
        {
            // Skips the write-through for row indexes past the row list, but still recomputes the
            // link state below.
            if (e.RowIndex < this.m_stNetUserData.Count)
            {
                if (this.m_table.Columns[e.ColumnIndex].ColumnName.Equals(Resources.TableColmText_Term))
                {
                    DataRow row = this.m_table.Rows[e.RowIndex];
                    if (row[e.ColumnIndex].GetType().FullName.Equals(StringTable.GetString(33488)))
                    {
                        this.m_stNetUserData[e.RowIndex].IsSelected = (bool) row[e.ColumnIndex];
                    }
                }
            }
            bool flag = false;
            // Recomputes the link state from the row list, not the table: the link is enabled when
            // any entry is selected.
            for (int i = 0; i < this.m_stNetUserData.Count; i++)
            {
                if (this.m_stNetUserData[i].IsSelected)
                {
                    flag = true;
                }
            }
            this.m_lnkRemove.Enabled = flag;
            this.m_grid.EndEdit();
            this.m_grid.Invalidate();
        }

        /// <summary>
        /// Builds the delete request from the selected LicenseRow entries, using the same document
        /// shape and wait-handle guard as the table path.
        /// </summary>
        private void RemoveSelectedRows(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.m_callWaitHandle.WaitOne(50, false))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.AppendChild(document.CreateXmlDeclaration(
                        LicenceXmlBuilder.Version,
                        LicenceXmlBuilder.Encoding(), 
                        null));
                    XmlNode newChild = document.CreateElement(StringTable.GetString(41380));
                    document.AppendChild(newChild);
                    XmlNode node2 = document.CreateElement(LicenseSettings.GetFunctionTag());
                    newChild.AppendChild(node2);
                    XmlAttribute node = null;
                    node = document.CreateAttribute(LicenseSettings.Name);
                    node.Value = LicenseSettings.FctDelNetUser;
                    node2.Attributes.Append(node);
                    // With no selected entries the request is still sent, with an empty function
                    // element; the link is normally disabled in that state.
                    for (int i = 0; i < this.m_stNetUserData.Count; i++)
                    {
                        if (this.m_stNetUserData[i].IsSelected)
                        {
                            // Iterates every license in the row's session, not only the licenses
                            // grouped into this row. Selecting one row of a session therefore
                            // emits entries for licenses that appear in the session's other rows
                            // too.
                            for (int j = 0; j < this.m_stNetUserData[i].Session.Licenses.Count; j++)
                            {
                                ProductLicense license = this.m_stNetUserData[i].Session.Licenses[j];
                                XmlNode node3 = document.CreateElement(LicenseSettings.LDel);
                                node2.AppendChild(node3);
                                node = document.CreateAttribute(LicenseSettings.LDelIP);
                                // IP comes from the host and PID from the session's process id;
                                // ID, MV and SV come from each license. These are the same
                                // attributes the table path recovers by splitting text.
                                node.Value = this.m_stNetUserData[i].HostAddress;
                                node3.Attributes.Append(node);
                                node = document.CreateAttribute(LicenseSettings.LDelPID);
                                node.Value = this.m_stNetUserData[i].Session.ProcessId;
                                node3.Attributes.Append(node);
                                node = document.CreateAttribute(LicenseSettings.LDelID);
                                node.Value = license.Request;
                                node3.Attributes.Append(node);
                                node = document.CreateAttribute(LicenseSettings.LDelMV);
                                node.Value = license.MajorVersion;
                                node3.Attributes.Append(node);
                                node = document.CreateAttribute(LicenseSettings.LDelSV);
                                node.Value = license.MinorVersion;
                                node3.Attributes.Append(node);
                            }
                        }
                    }
                    Startup2.GetSoapClient().Call(document);
                }
                finally
                {
                    this.m_callWaitHandle.Set();
                }
            }
        }

        /// <summary>
        /// Two phases. The first rebuilds m_grpData from xmlDoc as hosts, then sessions, then
        /// licenses. The second flattens each session into LicenseRow entries, one per distinct
        /// license ProcessId within that session. Any exception is logged and swallowed, leaving
        /// both lists as far as they got, and FillTable then shows that partial list.
        /// </summary>
        internal void ParseNetUsers()
        {
            Startup2.LogEvent(2160, "");
            try
            {
                // Both lists are cleared up front, so a failed or empty parse produces an empty
                // grid rather than stale rows.
                this.m_grpData.Clear();
                this.m_stNetUserData.Clear();
                if (this.xmlDoc != null)
                {
                    // A missing document element or a missing host container node leaves both
                    // lists empty.
                    XmlNode node = (this.xmlDoc.DocumentElement != null) ? this.xmlDoc.DocumentElement.SelectSingleNode(StringTable.GetString(41392)) : null;
                    if (node != null)
                    {
                        XmlNodeList list = node.SelectNodes(StringTable.GetString(916));
                        for (int i = 0; (list != null) && (i < list.Count); i++)
                        {
                            XmlNode node2 = list[i];
                            XmlNodeList list2 = node2.SelectNodes(StringTable.GetString(41410));
                            // SelectNodes yields a list even when nothing matches, so a host with
                            // no session nodes is still recorded with an empty Products list.
                            if (list2 != null)
                            {
                                LicenseHost host = new LicenseHost();
                                this.m_grpData.Add(host);
                                // Address and name attributes are required. A missing one throws
                                // NullReferenceException, which the outer catch logs, abandoning
                                // the rest of the parse.
                                host.Address = node2.Attributes[StringTable.GetString(41428)].Value;
                                host.m_Name = node2.Attributes[StringTable.GetString(1200)].Value;
                                // The qualifier attribute is optional. A missing one leaves
                                // Qualifier empty, which FillTable treats as no suffix.
                                try
                                {
                                    XmlAttribute attribute2 = node2.Attributes[StringTable.GetString(41436)];
                                    if (attribute2 != null)
                                    {
                                        host.Qualifier = attribute2.Value;
                                    }
                                }
                                catch
                                {
                                }
                                for (int j = 0; (list2 != null) && (j < list2.Count); j++)
                                {
                                    ProductSession session = new ProductSession();
                                    host.Products.Add(session);
                                    XmlNode node3 = list2[j];
                                    // Process id, timestamp and status are required on every
                                    // session node, just as address and name are required on
                                    // hosts.
                                    session.ProcessId = node3.Attributes[StringTable.GetString(41458)].Value;
                                    session.TimeStamp = node3.Attributes[StringTable.GetString(41480)].Value;
                                    session.Status = node3.Attributes[StringTable.GetString(41510)].Value;
                                    XmlNodeList list3 = node3.SelectNodes(StringTable.GetString(2668));
                                    for (int k = 0; k < list3.Count; k++)
                                    {
                                        XmlNode node4 = list3[k];
                                        ProductLicense license = new ProductLicense();
                                        session.Licenses.Add(license);
                                        license.ProductName = node4.Attributes[StringTable.GetString(1660)].Value;
                                        license.Category = node4.Attributes[StringTable.GetString(3870)].Value;
                                        license.Label = node4.Attributes[StringTable.GetString(3878)].Value;
                                        license.ProcessId = node4.Attributes[StringTable.GetString(41196)].Value;
                                        license.MajorVersion = node4.Attributes[StringTable.GetString(41542)].Value;
                                        license.MinorVersion = node4.Attributes[StringTable.GetString(41556)].Value;
                                        license.Request = node4.Attributes[StringTable.GetString(41570)].Value;
                                        // LicenseTerm is the only optional license attribute. When
                                        // it is absent it stays empty, and the version text below
                                        // is formatted from the version numbers.
                                        if (node4.Attributes[StringTable.GetString(41584)] != null)
                                        {
                                            license.LicenseTerm = node4.Attributes[StringTable.GetString(41584)].Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                for (int m = 0; m < this.m_grpData.Count; m++)
                {
                    LicenseHost host2 = this.m_grpData[m];
                    for (int n = 0; n < host2.Products.Count; n++)
                    {
                        ProductSession session2 = host2.Products[n];
                        // Holds indexes of rows created for the current session only, so licenses
                        // merge into a row only within the same session. For example, licenses A
                        // and B with process id 7 and C with 9 give two rows: one for 7 holding
                        // both requests and one for 9.
                        List<int> rowIndexes = new List<int>();
                        for (int num10 = 0; num10 < session2.Licenses.Count; num10++)
                        {
                            LicenseRow row = null;
                            for (int num11 = 0; (num11 < rowIndexes.Count) && (row == null); num11++)
                            {
                                int index = rowIndexes[num11];
                                if (this.m_stNetUserData[index].ProcessId.Equals(session2.Licenses[num10].ProcessId))
                                {
                                    row = this.m_stNetUserData[index];
                                }
                            }
                            // A new group takes its product name, version text and process id from
                            // its first license. Later licenses in the group only extend the
                            // Request text.
                            if (row == null)
                            {
                                row = new LicenseRow(session2);
                                this.m_stNetUserData.Add(row);
                                rowIndexes.Add(this.m_stNetUserData.Count - 1);
                                row.ProductName = session2.Licenses[num10].ProductName;
                                // A particular term value replaces the formatted version with
                                // fixed text; otherwise the version comes from the major and minor
                                // values.
                                if (session2.Licenses[num10].LicenseTerm == StringTable.GetString(35662))
                                {
                                    row.Version = StringTable.GetString(954);
                                }
                                else
                                {
                                    row.Version = LicenseCatalog.FormatDurationText(session2.Licenses[num10].MajorVersion, session2.Licenses[num10].MinorVersion);
                                }
                                row.ProcessId = session2.Licenses[num10].ProcessId;
                                row.Status = session2.Status;
                                row.Process = session2.ProcessId;
                                row.LastTimeStamp = session2.TimeStamp;
                                row.m_Name = host2.m_Name;
                                row.HostAddress = host2.Address;
                                row.Qualifier = host2.Qualifier;
                                // Sessions with this status start out selected. FillTable paints
                                // the same status dark red and enables the remove link for it.
                                if (session2.Status.Equals(StringTable.GetString(41596)))
                                {
                                    row.IsSelected = true;
                                }
                            }
                            // Inserts a separator before every request after the first. Each
                            // request is written as its name, a joiner, and the formatted version.
                            if (row.Request.Length > 0)
                            {
                                row.Request = row.Request + StringTable.GetString(41614);
                            }
                            row.Request = row.Request + session2.Licenses[num10].Request + StringTable.GetString(54) + LicenseCatalog.FormatDurationText(session2.Licenses[num10].MajorVersion, session2.Licenses[num10].MinorVersion);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Startup2.LogEvent(-1, StringTable.GetString(1176) + exception.Message);
            }
        }

        /// <summary>
        /// Copies m_stNetUserData into the bound table by index. Existing DataTable rows are
        /// overwritten and new ones appended, and grid rows past the data count are removed. Each
        /// refresh rewrites the Term cells from IsSelected, so a box the user ticked is replaced by
        /// the parsed selection when new data arrives.
        /// </summary>
        private void FillTable()
        {
            Startup2.LogEvent(2161, "");
            bool flag = false;
            try
            {
                int index = 0;
                for (int i = 0; i < this.m_stNetUserData.Count; i++, index++)
                {
                    DataRow row = null;
                    if (index < this.m_table.Rows.Count)
                    {
                        row = this.m_table.Rows[index];
                    }
                    else
                    {
                        row = this.m_table.NewRow();
                        this.m_table.Rows.Add(row);
                    }
                    row[Resources.TableColmText_Product] = this.m_stNetUserData[i].ProductName;
                    row[Resources.TableColmText_Version] = this.m_stNetUserData[i].Version;
                    // Writes PID only if that column exists, which is never the case in row-list
                    // mode.
                    if (this.m_grid.Columns[Resources.TableColmText_PID] != null)
                    {
                        row[Resources.TableColmText_PID] = this.m_stNetUserData[i].ProcessId;
                    }
                    string strA = this.m_stNetUserData[i].HostAddress;
                    // Appends the formatted qualifier to the address unless it is empty or equals
                    // one specific value, in which case the plain address is shown.
                    if ((this.m_stNetUserData[i].Qualifier.Length > 0) && !this.m_stNetUserData[i].Qualifier.Equals(StringTable.GetString(41624)))
                    {
                        strA = strA + string.Format(StringTable.GetString(41632), this.m_stNetUserData[i].Qualifier);
                    }
                    row[Resources.TableColmText_IP] = strA;
                    row[Resources.TableColmText_Name] = this.m_stNetUserData[i].m_Name;
                    row[Resources.TableColmText_Process] = this.m_stNetUserData[i].Process;
                    row[Resources.TableColmText_LastTimeStamp] = this.m_stNetUserData[i].LastTimeStamp;
                    row[Resources.TableColmText_Request] = this.m_stNetUserData[i].Request;
                    if (this.m_bIsServiceKill)
                    {
                        row[Resources.TableColmText_Term] = false;
                    }
                    string status = this.m_stNetUserData[i].Status;
                    // Uses the grid row at the same index as the DataRow. This relies on the bound
                    // grid holding a row for every table row added above.
                    DataGridViewRow gridRow = this.m_grid.Rows[index];
                    // One status is drawn black and another dark red. Any other status keeps
                    // whatever color the reused grid row already had.
                    if (status.Equals(StringTable.GetString(41662)))
                    {
                        gridRow.DefaultCellStyle.ForeColor = Color.FromArgb(0, 0, 0);
                        gridRow.DefaultCellStyle.SelectionForeColor = Color.FromArgb(0, 0, 0);
                    }
                    else if (status.Equals(StringTable.GetString(41596)))
                    {
                        gridRow.DefaultCellStyle.ForeColor = Color.FromArgb(200, 0, 0);
                        gridRow.DefaultCellStyle.SelectionForeColor = Color.FromArgb(200, 0, 0);
                    }
                    if (this.m_bIsServiceKill)
                    {
                        // The final Term value is the entry's IsSelected, overriding the false
                        // written a few lines above.
                        row[Resources.TableColmText_Term] = this.m_stNetUserData[i].IsSelected;
                    }
                    flag |= this.m_stNetUserData[i].IsSelected;
                    gridRow.Visible = true;
                }
                // Trims rows left over from a longer previous list, so the grid shows exactly as
                // many rows as there are entries.
                while (index < this.m_grid.Rows.Count)
                {
                    this.m_grid.Rows.RemoveAt(index);
                }
                this.m_grid.Invalidate();
                if (this.m_bIsServiceKill)
                {
                    // Enables the link when any row arrived preselected and disables it otherwise.
                    // This overwrites the state left by earlier checkbox edits.
                    this.m_lnkRemove.Enabled = flag;
                }
            }
            catch (Exception exception)
            {
                Startup2.LogEvent(-1, StringTable.GetString(1176) + exception.Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the child controls, applies resource layout and the grid's header, cell and row
        /// styles, and wires the handlers. These are CellValueChanged and
        /// CurrentCellDirtyStateChanged on the grid, LinkClicked on the remove link, and
        /// SizeChanged and VisibleChanged on the view.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(NetworkAdminLicensesView));
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowsStyle = new DataGridViewCellStyle();
            this.tlbTableHead = new StyledLabel();
            this.m_grid = new StyledDataGridView();
            this.m_lblHeadline = new CenteredLabel();
            this.m_lnkRemove = new HyperlinkLabel();
            this.m_contrGradient = new GradientPanel();
            ((ISupportInitialize) this.m_grid).BeginInit();
            base.SuspendLayout();
            manager.ApplyResources(this.tlbTableHead, StringTable.GetString(41674));
            this.tlbTableHead.BackColor = Color.Transparent;
            this.tlbTableHead.ForeColor = Color.Black;
            this.tlbTableHead.Name = StringTable.GetString(41674);
            this.m_grid.AllowUserToAddRows = false;
            this.m_grid.AllowUserToDeleteRows = false;
            this.m_grid.BackgroundColor = Color.FromArgb(230, 232, 234);
            this.m_grid.BorderStyle = BorderStyle.None;
            this.m_grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = Color.FromArgb(63, 116, 165);
            headerStyle.Font = new Font(StringTable.GetString(24872), 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            headerStyle.ForeColor = Color.FromArgb(255, 255, 255);
            headerStyle.SelectionBackColor = SystemColors.ControlLightLight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.m_grid.ColumnHeadersDefaultCellStyle = headerStyle;
            this.m_grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = Color.FromArgb(253, 253, 217);
            cellStyle.Font = new Font(StringTable.GetString(24872), 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            cellStyle.ForeColor = Color.Black;
            cellStyle.SelectionBackColor = SystemColors.Control;
            cellStyle.SelectionForeColor = Color.Black;
            cellStyle.WrapMode = DataGridViewTriState.False;
            this.m_grid.DefaultCellStyle = cellStyle;
            this.m_grid.EnableHeadersVisualStyles = false;
            this.m_grid.GridColor = Color.Gray;
            manager.ApplyResources(this.m_grid, StringTable.GetString(41704));
            this.m_grid.Name = StringTable.GetString(41704);
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = Color.FromArgb(63, 116, 165);
            rowHeaderStyle.Font = new Font(StringTable.GetString(24872), 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            rowHeaderStyle.ForeColor = Color.FromArgb(255, 255, 255);
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.m_grid.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.m_grid.RowHeadersVisible = false;
            rowsStyle.BackColor = Color.FromArgb(222, 222, 222);
            rowsStyle.ForeColor = Color.Black;
            rowsStyle.SelectionBackColor = Color.FromArgb(222, 222, 222);
            rowsStyle.SelectionForeColor = Color.Black;
            this.m_grid.RowsDefaultCellStyle = rowsStyle;
            this.m_grid.CellValueChanged += new DataGridViewCellEventHandler(this.OnCellValueChanged);
            this.m_grid.CurrentCellDirtyStateChanged += new EventHandler(this.OnCurrentCellDirtyStateChanged);
            manager.ApplyResources(this.m_lblHeadline, StringTable.GetString(39240));
            this.m_lblHeadline.BackColor = Color.Transparent;
            this.m_lblHeadline.ForeColor = Color.FromArgb(0, 70, 0x87);
            this.m_lblHeadline.Name = StringTable.GetString(39240);
            this.m_lnkRemove.ActiveLinkColor = Color.FromArgb(0, 70, 0x87);
            manager.ApplyResources(this.m_lnkRemove, StringTable.GetString(41746));
            this.m_lnkRemove.BackColor = Color.Transparent;
            this.m_lnkRemove.LinkBehavior = LinkBehavior.HoverUnderline;
            this.m_lnkRemove.LinkColor = Color.FromArgb(0, 70, 0x87);
            this.m_lnkRemove.Name = StringTable.GetString(41746);
            this.m_lnkRemove.TabStop = true;
            this.m_lnkRemove.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnRemoveClicked);
            this.m_contrGradient.BackColor = Color.Transparent;
            manager.ApplyResources(this.m_contrGradient, StringTable.GetString(40656));
            this.m_contrGradient.Name = StringTable.GetString(40656);
            manager.ApplyResources(this, StringTable.GetString(24858));
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.m_contrGradient);
            this.Controls.Add(this.m_lnkRemove);
            this.Controls.Add(this.tlbTableHead);
            this.Controls.Add(this.m_grid);
            this.Controls.Add(this.m_lblHeadline);
            this.Name = StringTable.GetString(41778);
            base.SizeChanged += new EventHandler(this.OnSizeChanged);
            base.VisibleChanged += new EventHandler(this.OnVisibleChanged);
            ((ISupportInitialize) this.m_grid).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// One host node from the license state: its address, name, optional qualifier and the
        /// product sessions running on it.
        /// </summary>
        internal class LicenseHost
        {
            // Fields
            internal string Address;
            internal string Qualifier;
            internal string m_Name;
            internal List<ProductSession> Products;

            // Methods
            internal LicenseHost()
            {
                // Empty strings rather than null, so FillTable's Length and Equals calls on
                // Qualifier work when the attribute was absent.
                this.Qualifier = this.m_Name = this.Address = "";
                this.Products = new List<ProductSession>();
            }
        }

        /// <summary>
        /// One grid line: the licenses of one session that share a license process id, with host
        /// and session details copied in for display.
        /// </summary>
        internal class LicenseRow
        {
            internal string ProductName;
            internal string Version;
            internal string ProcessId;
            internal string HostAddress;
            internal string Qualifier;
            internal string m_Name;
            internal string Process;
            internal string LastTimeStamp;
            internal string Request;
            internal string Status;
            internal bool IsSelected;
            /// <summary>
            /// Back-reference to the whole session. RemoveSelectedRows reads it to emit every
            /// license of that session.
            /// </summary>
            internal ProductSession Session;

            // Methods
            internal LicenseRow(ProductSession grpLicInfo)
            {
                this.Session = grpLicInfo;
                // Request starts empty so the first append in ParseNetUsers takes the no-separator
                // branch.
                this.Qualifier = this.Status = this.Request = this.LastTimeStamp = this.Process = this.m_Name = this.HostAddress = this.ProcessId = this.Version = this.ProductName = "";
                this.IsSelected = false;
            }
        }

        /// <summary>
        /// One session node of a host: the client process id, last timestamp, status and the
        /// licenses it holds.
        /// </summary>
        internal class ProductSession
        {
            // Fields
            internal bool Flag;
            internal string ProcessId;
            internal string TimeStamp;
            internal string Status;
            internal List<ProductLicense> Licenses;

            // Methods
            internal ProductSession()
            {
                this.Status = this.TimeStamp = this.ProcessId = "";
                this.Flag = false;
                this.Licenses = new List<ProductLicense>();
            }
        }

        /// <summary>
        /// One license entry of a session. Every field defaults to empty, and LicenseTerm stays
        /// empty when the attribute is missing.
        /// </summary>
        internal class ProductLicense
        {
            // Fields
            internal string Category;
            internal string Label;
            internal string ProcessId;
            internal string MajorVersion;
            internal string MinorVersion;
            internal string Request;
            internal string ProductName;
            internal string LicenseTerm;

            // Methods
            internal ProductLicense()
            {
                this.LicenseTerm = this.Request = this.MinorVersion = this.MajorVersion = this.ProductName = this.ProcessId = this.Label = this.Category = "";
            }
        }
    }
}
