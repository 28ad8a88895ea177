/*
 * Shows the products an activation offers in a data grid and lets the user tick the ones to
 * activate. RefreshPage rebuilds the columns, notifies the wizard and fills the rows from the
 * activator's product catalog. Demo activation adds a user-count column and an update column.
 * Every row is a ProductRow that carries its ProductNode and whether it is a top-level product or
 * a child entry; the formatting and painting handlers read that node's StateFlags to grey out,
 * colour and hand-draw cells. The toggle link switches between overview and detailed mode and
 * refills the rows, and ticking Select passes the choice to the catalog before the check boxes are
 * reread from its flags.
 */
namespace LicensePages
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using LicenseViews;
    using Localization3;
    using Launcher;
    using DateTimeFormatting;
    using Activation;
    using Grids;
    using Licensing;
    using StyledLinks;
    using Licensing4;
    using LicenceActivation;
    using ProductTree;
    using ResourceStrings;
    using miroTor;
    using Properties = miroTor.Properties;
    
    /// <summary>
    /// Grid page of offered products; the StateFlags bits below decide which rows appear, which
    /// rows can be ticked and how their cells are coloured.
    /// </summary>
    class AvailableProductsPage : LmPage
    {
        /// <summary>
        /// A product with this bit gets a row in both overview and detailed mode.
        /// </summary>
        const uint MandatoryFlag = 1u;
        /// <summary>
        /// A product with this bit but without MandatoryFlag gets a row only in detailed mode.
        /// </summary>
        const uint OptionalFlag = 2u;
        /// <summary>
        /// Trial, rent and expired nodes get the highlight back colour in HandleCellPainting,
        /// tested in the order expired, rent, trial.
        /// </summary>
        const uint TrialFlag = 256u;
        const uint RentFlag = 512u;
        const uint ExpiredFlag = 1024u;
        /// <summary>
        /// 3072 is 1024 plus 2048, so a node carrying only the ExpiredFlag bit also passes every
        /// SelectableMask test on this page.
        /// </summary>
        const uint SelectableMask = 3072u;
        /// <summary>
        /// Read to set the Select check box of product rows; this page never writes it, it only
        /// reflects what the catalog holds.
        /// </summary>
        const uint SelectedFlag = 4096u;
        /// <summary>
        /// In child rows of detailed mode, the Comment text is drawn green when this bit is set; it
        /// is tested before EnabledFlag.
        /// </summary>
        const uint HighlightFlag = 1073741824u;
        /// <summary>
        /// Top bit of the uint; in child rows it makes the text black instead of dark grey.
        /// </summary>
        const uint EnabledFlag = 2147483648u;

        /// <summary>
        /// Created on the first BuildColumns call as a ProductTable, so every NewRow is a
        /// ProductRow; its columns are named by resource strings, and cells are addressed by those
        /// names.
        /// </summary>
        DataTable table;

        /// <summary>
        /// False means overview mode; DoUpdate resets it to false, and the toggle link flips it.
        /// </summary>
        bool detailed = false;
        LicenceActivator activator = null;
       
        /// <summary>
        /// Recomputed by each FillRows call; true when at least one catalog result has a
        /// SelectableMask bit.
        /// </summary>
        bool hasSelectable = false;
        /// <summary>
        /// Looked up by the tier number as a string in FillRow, to name the version an upgrade goes
        /// through.
        /// </summary>
        StringMap stringMap = null;
        DateTimeParser dateParser = new DateTimeParser();
        IContainer components = null;
        StyledDataGridView grid;
        Label infoLabel;
        HyperlinkLabel toggleLink;

        /// <summary>
        /// InitializeComponent must run before the theme lines, because it creates the label, the
        /// link and the grid that they style.
        /// </summary>
        internal AvailableProductsPage(LicenceActivator activator)
            : base()
        {
            this.activator = activator;
            this.InitializeComponent();

            this.CornerRadius = 20;
            this.detailed = false;
            this.hasSelectable = false;
            
            this.toggleLink.SetLinkFont(Startup2.GetAppState().GetTheme().GetLinkFont());
            this.infoLabel.ForeColor = Startup2.GetAppState().GetTheme().GetTextColor();
            this.infoLabel.Font = Startup2.GetAppState().GetTheme().GetLabelFont();
            // The grid is drawn cell by cell in HandleCellPainting, and double buffering draws
            // each frame off screen before showing it.
            LicenseGridHelper.SetGridDoubleBuffered(this.grid, true);
            this.stringMap = new StringMap();
        }
        /// <summary>
        /// Identifies this page to the wizard as the available-licences page.
        /// </summary>
        public override PageType IsPage
        {
            get
            {
                return PageType.AvLic;
            }
        }

       
        /// <summary>
        /// The link shows the mode a click will switch to: while in overview it offers the detailed
        /// view, and in detailed mode it offers the overview.
        /// </summary>
        void UpdateLinkText()
        {
            if (this.detailed == false)
            {
                this.toggleLink.Text = Properties.Resources.LmPage_AvailableProducts_LinkProductsDetailed;
            }
            else
            {
                this.toggleLink.Text = Properties.Resources.LmPage_AvailableProducts_LinkProductsOverview;
            }
        }
        /// <summary>
        /// The link text is set on load, since no rows or mode change have set it yet.
        /// </summary>
        void OnPageLoad(object sender, EventArgs args)
        {
            this.UpdateLinkText();
        }
        
        /// <summary>
        /// typeName must be a full framework type name such as "System.String", because
        /// Type.GetType resolves it at run time.
        /// </summary>
        void AddColumn(string typeName, string columnName)
        {
            DataColumn column = new DataColumn();
            column.DataType = Type.GetType(typeName);
            column.ColumnName = columnName;
            this.table.Columns.Add(column);
        }
        /// <summary>
        /// Columns are added in a fixed order: products, version, select, type, then users for Demo
        /// only, validity, then update for Demo only, comment and the fill column. Demo gives 9
        /// columns and other kinds give 7, and HandleCellPainting relies on products and version
        /// being columns 0 and 1.
        /// </summary>
        void BuildColumns()
        {
            if (this.table == null)
            {
                this.table = new ProductTable();
            }
            else
            {
                this.table.Clear();
                this.table.Columns.Clear();
            }
            
            // The fill column's name comes from the string table; FillRow looks up the same entry,
            // so the two names always match.
            string fillColumnName = "";
            fillColumnName = StringTable.GetString(910);

            this.AddColumn("System.String", Properties.Resources.TableColmText_AvailProducts);
            this.AddColumn("System.String", Properties.Resources.TableColmText_Version);
            this.AddColumn("System.Boolean", Properties.Resources.TableColmText_Select);
            this.AddColumn("System.String", Properties.Resources.TableColmText_Type);
            if (this.activator.ActivationType == LicenceActivator.ActivationKind.Demo)
            {
                this.AddColumn("System.String", Properties.Resources.TableColmText_LicUsers);
            }
            this.AddColumn("System.String", Properties.Resources.TableColmText_PeriodOfValidity);
            if (this.activator.ActivationType == LicenceActivator.ActivationKind.Demo)
            {
                this.AddColumn("System.String", Properties.Resources.TableColmText_Update);
            }
            this.AddColumn("System.String", Properties.Resources.TableColmText_Comment);
            this.AddColumn("System.String", fillColumnName);

            // The data source is bound only after all columns exist, so the grid generates one
            // column per table column with the same name and index. The name lookups below and the
            // index tests in the handlers depend on this.
            this.grid.DataSource = this.table;
                        
            this.grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;

            DataGridViewColumnCollection columns = this.grid.Columns;
            // Every column starts read-only, not sortable and fixed-size; the Select column is
            // made editable again further down.
            for (int p = 0; p < columns.Count; p++)
            {
                columns[p].SortMode = DataGridViewColumnSortMode.NotSortable;
                columns[p].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                columns[p].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                columns[p].Resizable = DataGridViewTriState.True;
                columns[p].ReadOnly = true;
                columns[p].MinimumWidth = 50;
                columns[p].FillWeight = 100f;
                columns[p].MinimumWidth = 20;
            }

            #region attributes
            // Widths are in pixels and assume the column was created above.
            columns[Properties.Resources.TableColmText_AvailProducts].Width = 220;
            columns[Properties.Resources.TableColmText_AvailProducts].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columns[Properties.Resources.TableColmText_Version].Width = 65;
            columns[Properties.Resources.TableColmText_Type].Width = 80;
            // The users and update columns exist only for Demo activation, so their lookups must
            // stay behind the same test as in the column creation above.
            if (this.activator.ActivationType == LicenceActivator.ActivationKind.Demo)
            {
                columns[Properties.Resources.TableColmText_LicUsers].Width = 50;
            }
            columns[Properties.Resources.TableColmText_PeriodOfValidity].Width = 120;
            if (this.activator.ActivationType == LicenceActivator.ActivationKind.Demo)
            {
                columns[Properties.Resources.TableColmText_Update].Width = 190;
                columns[Properties.Resources.TableColmText_Update].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            }
            columns[Properties.Resources.TableColmText_Select].Width = 70;
            // Select is the only editable column; its edits reach HandleCellValueChanged through
            // the commit in HandleDirtyStateChanged.
            columns[Properties.Resources.TableColmText_Select].ReadOnly = false;
            columns[Properties.Resources.TableColmText_Comment].Width = 330;
            columns[Properties.Resources.TableColmText_Comment].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            // The nameless fill column takes whatever width the fixed columns leave, so the grid
            // has no empty area on its right.
            columns[fillColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            #endregion
        }
        /// <summary>
        /// The empty override skips the base OnPaint entirely, so neither the base drawing nor any
        /// Paint event handlers run for the page surface.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Each update returns to overview mode, then rebuilds the columns and rows; the link text
        /// is set last so that it matches the reset mode.
        /// </summary>
        internal override void DoUpdate()
        {
            this.detailed = false;
            this.RefreshPage();
            this.UpdateLinkText();
        }
        /// <summary>
        /// Places the label at the top, the link at the bottom and the grid between them with 8 px
        /// gaps. For example, with a 600×400 client area, a 17 px link and a label 20 px high, the
        /// link top is 375, the grid top is 36, its width is 582 and its height is 375 − 28 − 16 =
        /// 331.
        /// </summary>
        void LayoutControls()
        {
            this.infoLabel.Top = 8;
            this.infoLabel.Left = 8;
            this.infoLabel.Width = this.ClientSize.Width - 16;

            this.toggleLink.Left = 8;
            this.toggleLink.Top = this.ClientSize.Height - this.toggleLink.Height - 8;

            this.grid.Top = this.infoLabel.Bottom + 8;
            this.grid.Left = 8;
            this.grid.Width = this.ClientSize.Width - 18;
            this.grid.Height = this.toggleLink.Top - this.infoLabel.Bottom - 16;
        }
        /// <summary>
        /// Each resize lays the controls out again from the new client size.
        /// </summary>
        void HandleClientSizeChanged(object sender, EventArgs args)
        {
            this.LayoutControls();
        }
        /// <summary>
        /// Writes every column of one row from its node. Dated nodes, which have both a start date
        /// and an end date, show an empty version, their end date as the validity and rent text as
        /// the update. Undated nodes show a formatted version, a day count or unlimited text, and
        /// in Demo mode an update note that depends on tier, dependencies and year.
        /// </summary>
        void FillRow(ProductRow row)
        {
            ProductNode node = row.product;

            string name = node.m_Name;
            // Product rows get the &nbsp prefix here, while sub-entries are indented by the 20px
            // offset in HandleCellPainting instead.
            string displayName = row.isProductRow ? "&nbsp&nbsp&nbsp" + name : name;

            // The display name is stored with an "<html>" prefix, so the cell value is not the
            // bare product name.
            row[Properties.Resources.TableColmText_AvailProducts] = "<html>" + displayName;

            // Both dates must differ from DateTime.MinValue for a node to count as dated; if
            // either is MinValue, the version comes from Month and Day instead.
            if ((node.GetStartDate() != DateTime.MinValue) && (node.GetEndDate() != DateTime.MinValue))
            {
                row[Properties.Resources.TableColmText_Version] = "";
            }
            else
            {
                string version = LicenseCatalog.FormatDuration(node.Month, node.Day);
                // The SP suffix is added only when RatioValue is exactly 1, so the suffix text is
                // always "SP1".
                if (node.RatioValue == 1)
                {
                    version = version + "<br><small>SP" + node.RatioValue.ToString();
                }
                row[Properties.Resources.TableColmText_Version] = version;
            }

            row[Properties.Resources.TableColmText_Type] = LicenseType.GetLabel(node.Kind);

            if (this.activator.ActivationType == LicenceActivator.ActivationKind.Demo)
            {
                // A user count below 1, including zero, shows "-".
                row[Properties.Resources.TableColmText_LicUsers] = (node.UserCount >= 1) ? node.UserCount.ToString() : "-";
            }

            // Validity example: an undated node with DayCount 30 shows "30"; with DayCount 0 or
            // less it keeps the unlimited text; a dated node shows its end date formatted by
            // dateParser.
            string validity = Properties.Resources.LicText_Unlimited;
            if ((node.GetStartDate() != DateTime.MinValue) && (node.GetEndDate() != DateTime.MinValue))
            {
                validity = this.dateParser.FormatDate(node.GetEndDate());
            }
            else
            {
                validity = (node.DayCount > 0) ? node.DayCount.ToString() : Properties.Resources.LicText_Unlimited;
            }
            row[Properties.Resources.TableColmText_PeriodOfValidity] = validity;

            // Only undated nodes build update text here. Without Demo activation nothing is
            // written; with Demo and Tier 0 or less, the plain full-version text is written.
            if (node.GetStartDate() == DateTime.MinValue)
            {
                string updateText = Properties.Resources.LicText_FullVersion;
                if (this.activator.ActivationType == LicenceActivator.ActivationKind.Demo)
                {
                    if (node.Tier > 0)
                    {
                        // With dependencies, the tier is compared with the year. If they differ
                        // the text is an upgrade, and if they are equal it is an update. Overview
                        // mode appends the text under the full-version line, while detailed mode
                        // replaces it.
                        if ((node.Dependencies != null) && (node.Dependencies.Count > 0))
                        {
                            if (node.Tier != node.Year)
                            {
                                if (!this.detailed)
                                {
                                    updateText += "<br>" + Properties.Resources.LicText_BasicPlusUpgrade + "<br>";
                                }
                                else
                                {
                                    updateText = Properties.Resources.LicText_Upgrade;
                                }
                            }
                            else
                            {
                                if (!this.detailed)
                                {
                                    updateText += "<br>" + Properties.Resources.LicText_BasicPlusUpdate + "<br>";
                                }
                                else
                                {
                                    updateText = Properties.Resources.LicText_Update;
                                }
                            }
                        }
                        else
                        {
                            // Without dependencies and with a tier unlike the year, the mapped
                            // name for the tier is used if stringMap has it, else the generic
                            // upgrade text. This part is appended in both modes.
                            if (node.Tier != node.Year)
                            {
                                string mappedName = "";
                                if (this.stringMap.Mappings.TryGetValue(node.Tier.ToString(), out mappedName))
                                {
                                    updateText += "<br>" + string.Format(Properties.Resources.LicText_ViaUpgrade, mappedName) + "<br>";
                                }
                                else
                                {
                                    updateText += "<br>" + Properties.Resources.LicText_Upgrade + "<br>";
                                }
                            }
                            else
                            {
                                // Example: Tier 5, Year 5, no dependencies, overview mode. The
                                // cell becomes the full-version text, then "<br>", the ViaUpdate2
                                // text holding the formatted version, and "<br>".
                                string fromVersion = LicenseCatalog.FormatDuration(node.Month, node.Day);

                                if (!this.detailed)
                                {
                                    updateText += "<br>" + string.Format(Properties.Resources.LicText_ViaUpdate2, fromVersion) + "<br>";
                                }
                                else
                                {
                                    updateText = string.Format(Properties.Resources.LicText_UpdateFrom2, fromVersion);
                                }
                            }
                        }
                    }
                    // The update column exists only for Demo activation, which the enclosing test
                    // assures for this write.
                    row[Properties.Resources.TableColmText_Update] = updateText;
                }
            }
            else
            {
                row[Properties.Resources.TableColmText_Update] = Properties.Resources.LicText_RentVersion;
            }

            row[Properties.Resources.TableColmText_Comment] = "";
            // If Remark is null, Length throws; the empty catch leaves the Comment cell empty.
            try
            {
                if (node.Remark.Length > 0)
                {
                    row[Properties.Resources.TableColmText_Comment] = Properties.Resources.WebActMsgText_ReActivation;
                }
            }
            catch { }

            // Both branches write Token to the Comment column, which replaces the value set above
            // whenever this block runs without throwing.
            try
            {
                if (row.isProductRow == true)
                {
                    // Only product rows get a Select value, taken from SelectedFlag; child rows
                    // leave that cell at its new-row default.
                    row[Properties.Resources.TableColmText_Select] = ((row.product.StateFlags & SelectedFlag) > 0) ? true : false;
                    row[Properties.Resources.TableColmText_Comment] = row.product.Token;
                }
                else
                {
                    row[Properties.Resources.TableColmText_Comment] = row.product.Token;
                }
            }
            catch { }

            // Fill column cells are always empty strings; the column exists only to take up spare
            // width.
            string fillColumnName = "";
            fillColumnName = StringTable.GetString(910);

            row[fillColumnName] = "";
        }
        /// <summary>
        /// Committing on every dirty change makes a check-box click reach CellValueChanged at once,
        /// instead of only when the cell loses focus.
        /// </summary>
        void HandleDirtyStateChanged(object sender, EventArgs args)
        {
            this.grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }
        /// <summary>
        /// Switching mode refills the rows but keeps the columns, since the column set depends only
        /// on the activation type.
        /// </summary>
        void HandleToggleLinkClicked(object sender, LinkLabelLinkClickedEventArgs args)
        {
            this.detailed = ((this.detailed == true) ? false : true);

            this.UpdateLinkText();

            this.FillRows();
        }
        /// <summary>
        /// Passes a Select tick to the catalog, then redraws every product row's check box from the
        /// catalog flags, so the grid shows the catalog's state rather than only the clicked value.
        /// </summary>
        void HandleCellValueChanged(object sender, DataGridViewCellEventArgs args)
        {
            bool changed = false;

            DataGridViewRow gridRow = (DataGridViewRow)this.grid.Rows[args.RowIndex];
            DataRowView rowView = (DataRowView)gridRow.DataBoundItem;
            ProductRow productRow = (ProductRow)rowView.Row;
            ProductNode node = productRow.product;

            // Comparing a table column index with a grid column index works because the grid
            // generated its columns in table order.
            if (this.table.Columns[args.ColumnIndex].ColumnName.Equals(Properties.Resources.TableColmText_Select))
            {
                bool selected = (bool)productRow[args.ColumnIndex];
                // SetPending receives the node and the new check state; its return value is
                // overwritten further down.
                changed = this.activator.ProductCatalog.SetPending(node, selected);
            }

            // Every product row is resynced, not just the clicked one; child rows have no check
            // box value and are skipped.
            for (int p = 0; p < this.grid.Rows.Count; p++)
            {
                DataGridViewRow otherGridRow = (DataGridViewRow)this.grid.Rows[p];
                DataRowView otherRowView = (DataRowView)otherGridRow.DataBoundItem;
                ProductRow otherRow = (ProductRow)otherRowView.Row;

                if (otherRow.isProductRow)
                {
                    if ((otherRow.product.StateFlags & SelectedFlag) != 0)
                        otherRow[Properties.Resources.TableColmText_Select] = true;
                    else
                        otherRow[Properties.Resources.TableColmText_Select] = false;
                }
            }

            // With changed forced to true, the grid is invalidated after every value change,
            // whatever SetPending returned.
            changed = true;

            // The activator's activatable state is recomputed before the wizard is notified.
            this.activator.UpdateHasActivatable();

            NotifyWizard();

            if (changed)
            {
                this.grid.Invalidate();
            }
        }
        /// <summary>
        /// Columns must exist before FillRows writes cells by column name, so BuildColumns has to
        /// come first.
        /// </summary>
        void RefreshPage()
        {
            this.BuildColumns();
            this.NotifyWizard();
            this.FillRows();
        }
        /// <summary>
        /// Rows are rebuilt from the catalog results in their order, and each child row follows its
        /// parent directly. HandleCellPainting depends on that order to find the last child of a
        /// group.
        /// </summary>
        void FillRows()
        {
            this.table.Clear();

            List<ProductNode> products = activator.ProductCatalog.GetResults();

            hasSelectable = false;
            // The scan stops at the first node with a SelectableMask bit, since one is enough to
            // offer selection.
            for (int k = 0; k < products.Count && hasSelectable == false; k++)
            {
                if ((products[k].StateFlags & SelectableMask) != 0)
                {
                    hasSelectable = true;
                }
            }
            // When nothing can be selected, the message differs between offline activation and
            // other modes.
            if (hasSelectable == false)
            {
                if (Startup2.GetAppState().GetActivationState().Mode == ActivationState.ActivationMode.Offline)
                {
                    this.infoLabel.Text = Properties.Resources.WebActMsgText_NoProductsActivable2;
                }
                else
                {
                    this.infoLabel.Text = Properties.Resources.WebActMsgText_NoProductsActivable;
                }
            }
            else
            {
                this.infoLabel.Text = Properties.Resources.WebActMsgText_SelectProducts;
            }

            for (int k = 0; k < products.Count; k++)
            {
                ProductNode product = products[k];

                // Example: flags 1 give a row in both modes, flags 2 only in detailed mode, and
                // flags 0 give no row. The non-short-circuit | evaluates both sides, which has no
                // side effects here.
                if ((product.StateFlags & MandatoryFlag) > 0
                    |
                    ((((product.StateFlags & OptionalFlag) > 0)) && this.detailed))
                {

                    ProductRow p = (ProductRow)this.table.NewRow();
                    p.isProductRow = true;
                    p.product = product;

                    this.FillRow(p);

                    this.table.Rows.Add(p);

                    // Children are listed only in detailed mode and only under a product that
                    // passed the test above; their nodes take the place of the product in the row.
                    if (this.detailed)
                    {
                        if (product.Children != null)
                        {
                            for (int y = 0; y < product.Children.Count; y++)
                            {
                                p = (ProductRow)this.table.NewRow();
                                p.isProductRow = false;
                                p.product = product.Children[y];
                                this.FillRow(p);

                                this.table.Rows.Add(p);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Greys out the text cells of rows whose node has no SelectableMask bit. Header cells,
        /// with RowIndex −1, are left alone. A null value throws at GetType, and the empty catch
        /// then keeps the default style.
        /// </summary>
        void HandleCellFormatting(object sender, DataGridViewCellFormattingEventArgs args)
        {
            try
            {
                if (args.RowIndex < 0)
                {
                    return;
                }

                DataGridViewRow gridRow = (DataGridViewRow)this.grid.Rows[args.RowIndex];
                DataRowView rowView = (DataRowView)gridRow.DataBoundItem;
                ProductRow productRow = (ProductRow)rowView.Row;

                if (args.Value.GetType().Name.Equals("String"))
                {
                    if ((productRow.product.StateFlags & SelectableMask) == 0)
                    {
                        args.CellStyle.ForeColor = Startup2.GetAppState().GetTheme().GetDisabledTextColor();
                        args.CellStyle.SelectionForeColor = Startup2.GetAppState().GetTheme().GetDisabledTextColor();

                        args.FormattingApplied = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Chooses the row colour from the node's flags and then, in certain cases, draws the cell
        /// itself and sets Handled so the grid skips its own drawing. Child rows use their parent's
        /// flags for the row colour. Any exception, such as a child with no Parent, is swallowed,
        /// and the grid then paints that cell normally.
        /// </summary>
        void HandleCellPainting(object sender, DataGridViewCellPaintingEventArgs args)
        {
            try
            {
                if (args.RowIndex < 0)
                {
                    return;
                }

                DataGridViewRow gridRow = (DataGridViewRow)this.grid.Rows[args.RowIndex];
                DataRowView rowView = (DataRowView)gridRow.DataBoundItem;
                ProductRow productRow = (ProductRow)rowView.Row;

                bool isProductRow = productRow.isProductRow;
                ProductNode node = productRow.isProductRow ? productRow.product : productRow.product.Parent;
                // Selected and plain selectable nodes keep the default row colour, so only
                // expired, rent and trial nodes change it. Expired is tested before the selectable
                // mask because the mask also covers the expired bit.
                Color rowColor = Startup2.GetAppState().GetTheme().GetRowBackColor();
                if ((node.StateFlags & SelectedFlag) != 0)
                {
                    rowColor = Startup2.GetAppState().GetTheme().GetRowBackColor();
                }
                else if ((node.StateFlags & ExpiredFlag) != 0)
                {
                    rowColor = Startup2.GetAppState().GetTheme().GetHighlightBackColor();
                }
                else if ((node.StateFlags & RentFlag) != 0)
                {
                    rowColor = Startup2.GetAppState().GetTheme().GetHighlightBackColor();
                }
                else if ((node.StateFlags & TrialFlag) != 0)
                {
                    rowColor = Startup2.GetAppState().GetTheme().GetHighlightBackColor();
                }
                else if ((node.StateFlags & SelectableMask) != 0)
                {
                    rowColor = Startup2.GetAppState().GetTheme().GetRowBackColor();
                }

                // Writing the row's default style here affects how later cells of this row are
                // painted.
                gridRow.DefaultCellStyle.BackColor = rowColor;
                gridRow.DefaultCellStyle.SelectionBackColor = rowColor;

                // In overview mode the Select cell of a product that cannot be selected is painted
                // as plain background with only its bottom and right grid lines, so no check box
                // appears.
                if (this.detailed == false)
                {
                    if (isProductRow == true)
                    {
                        if ((node.StateFlags & SelectableMask) == 0)
                        {
                            if (this.table.Columns[args.ColumnIndex].ColumnName.Equals(Properties.Resources.TableColmText_Select))
                            {
                                using (Brush gridBrush = new SolidBrush(this.grid.GridColor))
                                using (Brush backBrush = new SolidBrush(gridRow.DefaultCellStyle.BackColor))
                                {
                                    using (Pen gridPen = new Pen(gridBrush))
                                    {
                                        args.Handled = true;
                                        args.Graphics.FillRectangle(backBrush, args.CellBounds);
                                        args.Graphics.DrawLine(gridPen, args.CellBounds.Left, args.CellBounds.Bottom - 1, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                        args.Graphics.DrawLine(gridPen, args.CellBounds.Right - 1, args.CellBounds.Top, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                    }
                                }

                            }
                        }
                    }
                }
                else
                {
                    // In detailed mode a selectable, enabled product draws its own name cell, with
                    // the bottom line starting 20 px in so it joins the child rows' indent. A
                    // product that cannot be selected hides its check box as in overview mode, but
                    // uses the cell style's back colour.
                    if (isProductRow == true)
                    {
                        if ((node.StateFlags & SelectableMask) != 0)
                        {
                            if (node.IsEnabled == true)
                            {
                                if (this.table.Columns[args.ColumnIndex].ColumnName.Equals(Properties.Resources.TableColmText_AvailProducts))
                                {
                                    using (Brush gridBrush = new SolidBrush(this.grid.GridColor))
                                    using (Brush backBrush = new SolidBrush(gridRow.DefaultCellStyle.BackColor))
                                    {
                                        using (Pen gridPen = new Pen(gridBrush))
                                        {
                                            args.Handled = true;
                                            args.Graphics.FillRectangle(backBrush, args.CellBounds);
                                            args.Graphics.DrawLine(gridPen, args.CellBounds.Left, args.CellBounds.Top, args.CellBounds.Left, args.CellBounds.Bottom - 1);
                                            args.Graphics.DrawLine(gridPen, args.CellBounds.Left + 20, args.CellBounds.Bottom - 1, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                            args.Graphics.DrawLine(gridPen, args.CellBounds.Right - 1, args.CellBounds.Top, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);


                                            if (args.Value.GetType().Name.Equals("String"))
                                            {
                                                args.Graphics.DrawString((string)args.Value, args.CellStyle.Font, Brushes.Black, args.CellBounds.X, args.CellBounds.Y + 2, StringFormat.GenericDefault);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            if (this.table.Columns[args.ColumnIndex].ColumnName.Equals(Properties.Resources.TableColmText_Select))
                            {
                                using (Brush gridBrush = new SolidBrush(this.grid.GridColor))
                                using (Brush backBrush = new SolidBrush(args.CellStyle.BackColor))
                                {
                                    using (Pen gridPen = new Pen(gridBrush))
                                    {
                                        args.Handled = true;
                                        args.Graphics.FillRectangle(backBrush, args.CellBounds);
                                        args.Graphics.DrawLine(gridPen, args.CellBounds.Left, args.CellBounds.Bottom - 1, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                        args.Graphics.DrawLine(gridPen, args.CellBounds.Right - 1, args.CellBounds.Top, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);


                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        bool nextIsProductRow = false;
                        ProductRow nextRow = null;

                        // The table row count is compared with the grid row index; the two match
                        // because the grid is bound to the table and cannot add rows.
                        if ((args.RowIndex + 1) < this.table.Rows.Count)
                        {
                            DataGridViewRow nextGridRow = (DataGridViewRow)this.grid.Rows[args.RowIndex + 1];
                            DataRowView nextRowView = (DataRowView)nextGridRow.DataBoundItem;
                            nextRow = (ProductRow)nextRowView.Row;

                            nextIsProductRow = nextRow.isProductRow;
                        }

                        // The child's own flags choose between the sub-row colour and the
                        // highlight colour; the parent's rowColor fills the indent and the cells
                        // after column 1.
                        Color cellColor = Startup2.GetAppState().GetTheme().GetSubRowBackColor();
                        if ((node.StateFlags & SelectedFlag) != 0)
                        {
                            cellColor = Startup2.GetAppState().GetTheme().GetSubRowBackColor();
                        }
                        else if ((node.StateFlags & ExpiredFlag) != 0)
                        {
                            cellColor = Startup2.GetAppState().GetTheme().GetHighlightBackColor();
                        }
                        else if ((node.StateFlags & SelectableMask) != 0)
                        {
                            cellColor = Startup2.GetAppState().GetTheme().GetSubRowBackColor();
                        }

                        using (Brush gridBrush = new SolidBrush(this.grid.GridColor))
                        using (Brush cellBrush = new SolidBrush(cellColor))
                        using (Brush rowBrush = new SolidBrush(rowColor))
                        {
                            using (Pen gridPen = new Pen(gridBrush))
                            {
                                args.Handled = true;

                                // Columns 0 and 1 get the sub-row colour, and the first 20 px of
                                // column 0 keep the row colour, which makes the visible indent.
                                // Every other column is filled with the row colour.
                                if ((args.ColumnIndex >= 0) && (args.ColumnIndex <= 1))
                                {
                                    args.Graphics.FillRectangle(cellBrush, args.CellBounds);

                                    if (args.ColumnIndex == 0)
                                    {
                                        Rectangle indentRect = new Rectangle(args.CellBounds.Left, args.CellBounds.Top, 20, args.CellBounds.Height);
                                        args.Graphics.FillRectangle(rowBrush, indentRect);
                                    }
                                }
                                else
                                {
                                    args.Graphics.FillRectangle(rowBrush, args.CellBounds);
                                }

                                // Column 0 draws its left edge, a line at the 20 px indent, its
                                // right edge, and a bottom line starting at the indent.
                                if (args.ColumnIndex == 0)
                                {
                                    args.Graphics.DrawLine(gridPen, args.CellBounds.Left, args.CellBounds.Top, args.CellBounds.Left, args.CellBounds.Bottom - 1);
                                    args.Graphics.DrawLine(gridPen, args.CellBounds.Left + 20, args.CellBounds.Top, args.CellBounds.Left + 20, args.CellBounds.Bottom - 1);
                                    args.Graphics.DrawLine(gridPen, args.CellBounds.Right - 1, args.CellBounds.Top, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                    args.Graphics.DrawLine(gridPen, args.CellBounds.Left + 20, args.CellBounds.Bottom - 1, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                }
                                else if (args.ColumnIndex < 2)
                                {
                                    args.Graphics.DrawLine(gridPen, args.CellBounds.Left, args.CellBounds.Bottom - 1, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                    args.Graphics.DrawLine(gridPen, args.CellBounds.Right - 1, args.CellBounds.Top, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                }
                                else if ((args.ColumnIndex < (productRow.Table.Columns.Count - 1)) && productRow.Table.Columns[args.ColumnIndex + 1].ColumnName.Equals(Properties.Resources.TableColmText_Comment))
                                {
                                    if ((productRow.product != null) && (productRow.product.Token != null) && (productRow.product.Token.Length > 0))
                                        args.Graphics.DrawLine(gridPen, args.CellBounds.Right - 1, args.CellBounds.Top, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                }
                                else if (productRow.Table.Columns[args.ColumnIndex].ColumnName.Equals(Properties.Resources.TableColmText_Comment))
                                {
                                    if ((productRow.product != null) && (productRow.product.Token != null) && (productRow.product.Token.Length > 0))
                                    {
                                        args.Graphics.DrawLine(gridPen, args.CellBounds.Left, args.CellBounds.Bottom - 1, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                        args.Graphics.DrawLine(gridPen, args.CellBounds.Right - 1, args.CellBounds.Top, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                    }

                                    // The Comment cell also closes its bottom when the next row
                                    // has a token, so two stacked comments are separated.
                                    if (nextRow != null)
                                    {
                                        if ((nextRow.product != null) && (nextRow.product.Token != null) && (nextRow.product.Token.Length > 0))
                                        {
                                            args.Graphics.DrawLine(gridPen, args.CellBounds.Left, args.CellBounds.Bottom - 1, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);
                                        }
                                    }
                                }

                                //Last row
                                if ((nextIsProductRow == true) || (this.table.Rows.Count == (args.RowIndex + 1)))
                                {
                                    args.Graphics.DrawLine(gridPen, args.CellBounds.Left, args.CellBounds.Bottom - 1, args.CellBounds.Right, args.CellBounds.Bottom - 1);
                                }

                                //Last column
                                if (this.table.Columns.Count == (args.ColumnIndex + 1))
                                    args.Graphics.DrawLine(gridPen, args.CellBounds.Right - 1, args.CellBounds.Top, args.CellBounds.Right - 1, args.CellBounds.Bottom - 1);

                                // Only columns 0, 1 and Comment get text; for child rows the other
                                // columns stay blank. Column 0 text starts after the 20 px indent,
                                // and text is black for enabled or expired nodes and dark grey for
                                // the rest.
                                if ((args.ColumnIndex == 0) && (args.Value != null))
                                {
                                    if (args.Value.GetType().Name.Equals("String"))
                                    {
                                        if ((productRow.product.StateFlags & EnabledFlag) != 0)
                                        {
                                            args.Graphics.DrawString((string)args.Value, args.CellStyle.Font, Brushes.Black, args.CellBounds.X + 20, args.CellBounds.Y + 2, StringFormat.GenericDefault);
                                        }
                                        else if ((productRow.product.StateFlags & ExpiredFlag) != 0)
                                        {
                                            args.Graphics.DrawString((string)args.Value, args.CellStyle.Font, Brushes.Black, args.CellBounds.X + 20, args.CellBounds.Y + 2, StringFormat.GenericDefault);
                                        }
                                        else
                                        {
                                            args.Graphics.DrawString((string)args.Value, args.CellStyle.Font, Brushes.DarkGray, args.CellBounds.X + 20, args.CellBounds.Y + 2, StringFormat.GenericDefault);
                                        }
                                    }
                                }
                                else if ((args.ColumnIndex < 2) && (args.Value != null))
                                {
                                    StringFormat format = new StringFormat(StringFormat.GenericDefault);
                                    format.Alignment = StringAlignment.Center;
                                    format.LineAlignment = StringAlignment.Center;

                                    if (args.Value.GetType().Name.Equals("String"))
                                    {
                                        if ((productRow.product.StateFlags & EnabledFlag) != 0)
                                            args.Graphics.DrawString((string)args.Value, args.CellStyle.Font, Brushes.Black, args.CellBounds, format);
                                        else if ((productRow.product.StateFlags & ExpiredFlag) != 0)
                                            args.Graphics.DrawString((string)args.Value, args.CellStyle.Font, Brushes.Black, args.CellBounds, format);
                                        else
                                            args.Graphics.DrawString((string)args.Value, args.CellStyle.Font, Brushes.DarkGray, args.CellBounds, format);
                                    }
                                }
                                else if (productRow.Table.Columns[args.ColumnIndex].ColumnName.Equals(Properties.Resources.TableColmText_Comment))
                                {
                                    StringFormat format = new StringFormat(StringFormat.GenericDefault);
                                    format.Alignment = StringAlignment.Near;
                                    format.LineAlignment = StringAlignment.Center;

                                    // HighlightFlag is tested first, so a highlighted comment is
                                    // green even when the node is also enabled or expired.
                                    if (args.Value.GetType().Name.Equals("String"))
                                    {
                                        if ((productRow.product.StateFlags & HighlightFlag) != 0)
                                            args.Graphics.DrawString((string)args.Value, args.CellStyle.Font, Brushes.Green, args.CellBounds, format);
                                        else if ((productRow.product.StateFlags & EnabledFlag) != 0)
                                            args.Graphics.DrawString((string)args.Value, args.CellStyle.Font, Brushes.Black, args.CellBounds, format);
                                        else if ((productRow.product.StateFlags & ExpiredFlag) != 0)
                                            args.Graphics.DrawString((string)args.Value, args.CellStyle.Font, Brushes.Black, args.CellBounds, format);
                                        else
                                            args.Graphics.DrawString((string)args.Value, args.CellStyle.Font, Brushes.DarkGray, args.CellBounds, format);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only the components container is disposed here; the grid and the other controls are in
        /// Controls and are disposed by the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((disposing == true) && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Creates the grid, label and link and sets their fixed styles. It also wires the grid's
        /// formatting, painting, value-changed and dirty-state handlers, the link click and the
        /// page's Load and resize events. BeginInit, EndInit and SuspendLayout hold off grid setup
        /// and layout until every property is set.
        /// </summary>
        void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AvailableProductsPage));

            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowsStyle = new DataGridViewCellStyle();

            this.grid = new StyledDataGridView();
            this.infoLabel = new Label();
            this.toggleLink = new HyperlinkLabel();
            ((ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.BackgroundColor = Color.FromArgb(230, 232, 234);
            this.grid.BorderStyle = BorderStyle.None;
            this.grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = Color.FromArgb(63, 116, 165);
            headerStyle.Font = new Font(StringTable.GetString(24872), 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            headerStyle.ForeColor = Color.FromArgb(255, 255, 255);
            headerStyle.SelectionBackColor = SystemColors.ControlLightLight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.grid.ColumnHeadersDefaultCellStyle = headerStyle;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = Color.FromArgb(253, 253, 217);
            cellStyle.Font = new Font(StringTable.GetString(24872), 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            cellStyle.ForeColor = Color.Black;
            cellStyle.SelectionBackColor = SystemColors.Control;
            cellStyle.SelectionForeColor = Color.Black;
            cellStyle.WrapMode = DataGridViewTriState.False;
            this.grid.DefaultCellStyle = cellStyle;
            this.grid.EnableHeadersVisualStyles = false;
            this.grid.GridColor = Color.Gray;
            resources.ApplyResources(this.grid, StringTable.GetString(28974));
            this.grid.MultiSelect = false;
            this.grid.Name = StringTable.GetString(28974);

            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = Color.FromArgb(63, 116, 165);
            rowHeaderStyle.Font = new Font(StringTable.GetString(24872), 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeaderStyle.ForeColor = Color.FromArgb(255, 255, 255);
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.grid.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.grid.RowHeadersVisible = false;
            rowsStyle.BackColor = Color.FromArgb(226, 234, 241);
            rowsStyle.Font = new Font(StringTable.GetString(28532), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowsStyle.ForeColor = Color.Black;
            rowsStyle.SelectionBackColor = Color.FromArgb(226, 234, 241);
            rowsStyle.SelectionForeColor = Color.Black;
            this.grid.RowsDefaultCellStyle = rowsStyle;
            this.grid.RowTemplate.DefaultCellStyle.Font = new Font(StringTable.GetString(24872), 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.grid.CellFormatting += HandleCellFormatting;
            this.grid.CellPainting += HandleCellPainting;
            this.grid.CellValueChanged += HandleCellValueChanged;
            this.grid.CurrentCellDirtyStateChanged += HandleDirtyStateChanged;
            resources.ApplyResources(this.infoLabel, StringTable.GetString(28938));
            this.infoLabel.Name = StringTable.GetString(28938);
            this.toggleLink.ActiveLinkColor = Color.FromArgb(0, 106, 202);
            resources.ApplyResources(this.toggleLink, StringTable.GetString(33546));
            this.toggleLink.BackColor = Color.Transparent;
            this.toggleLink.DisabledLinkColor = Color.FromArgb(160, 160, 160);
            this.toggleLink.LinkBehavior = LinkBehavior.HoverUnderline;
            this.toggleLink.LinkColor = Color.FromArgb(0, 106, 202);
            this.toggleLink.Name = StringTable.GetString(33546);
            this.toggleLink.TabStop = true;
            this.toggleLink.LinkClicked += HandleToggleLinkClicked;
            resources.ApplyResources(this, StringTable.GetString(24858));
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.toggleLink);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.grid);
            this.Name = StringTable.GetString(33580);
            this.Load += new System.EventHandler(this.OnPageLoad);
            this.ClientSizeChanged += HandleClientSizeChanged;
            ((ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Row type produced by ProductTable. Its two fields live only on the row object, not in
        /// the table's columns, so they are lost when the table is cleared. New rows start as
        /// product rows with no node until FillRows sets both fields.
        /// </summary>
        class ProductRow : DataRow
        {
            public bool isProductRow;
            public ProductNode product;
            public ProductRow(DataRowBuilder builder)
                : base(builder)
            {
                this.isProductRow = true;
                this.product = null;
            }
        }
        /// <summary>
        /// Both overrides are needed so that DataTable.NewRow returns ProductRow instances; the
        /// ProductRow casts in FillRows and in every grid handler depend on this.
        /// </summary>
        class ProductTable : DataTable
        {
            protected override Type GetRowType()
            {
                return typeof(ProductRow);
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ProductRow(builder);
            }
        }
    }
}
