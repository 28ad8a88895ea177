/*
 * Shows the products from the licence store in a grid and lets the user mark them for activation.
 * DoUpdate reloads the store and decides whether extra columns are needed for Net or Multiple
 * licences. It then rebuilds the rows through UpdateGridView, filtered by state flags. When a
 * selection cell is edited, the change is committed at once and written back to the store as
 * pending. The activator's HasActivatableProducts flag is recomputed and the wizard is notified.
 * The request checkbox and the link both feed back into this path: the checkbox changes
 * ConnectionType and reruns DoUpdate, and the link switches the row filter. The layout depends on
 * whether the activator reports a single dongle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using LicenceActivation;
using ProductTree;
using LicenseViews;
using Licensing;
using LicenceStore;
using Labels2;
using Launcher;
using Grids;
using BorderlessPanels;
using TextBoxes;
using StyledLinks;
using miroTor.Properties;


namespace miroTor
{
    /// <summary>
    /// Page to display the selection list of products
    /// </summary>
    public class LmPage_SelectProducts : miroTor.LmPage
    {
        /// <summary>
        /// Binds the data table behind dgvProducts; every row add and clear goes through its Table.
        /// </summary>
        private LicenseGridHelper.LicenseGridBinder gridBinder;
        /// <summary>
        /// Toggled by the link label and read only by UpdateGridView to choose the row filter.
        /// </summary>
        private bool bShowRequieredOnly;
        private bool bIsChainOrder;
        /// <summary>
        /// Recomputed from scratch on every DoUpdate, so it always reflects the latest store
        /// contents.
        /// </summary>
        private bool bValidDownloadManager;
        private LicenceActivator _refLicOrder;
        private System.ComponentModel.IContainer components = null;

        #region Constructors and Destructors

        internal LmPage_SelectProducts(LicenceActivator refLicOrder)
        {
            _refLicOrder = refLicOrder;

            bShowRequieredOnly = false;
            bValidDownloadManager = false;

            // Set active status and possibly other info
            List<string> keys = new List<string>();
            keys.Add(LicenceStorage.TableView);
            String result = LicenceStorage.GetAttributeValue(keys, LicenceStorage.GetTableViewKey());
            // Equals is an exact, case-sensitive match, so any other stored value leaves this
            // false.
            bIsChainOrder = result.Equals("ChainOrderInfoNext");

            // Every control styled below is created here, so this call must come first.
            InitializeComponent();

            // Set the style the label
            info.ForeColor = Startup2.GetAppState().GetStyle().GetTextColor();
            info.Font = Startup2.GetAppState().GetStyle().GetSubheadingFont();


            // Set the corner radius
            CornerRadius = 20;

            gbxCountryChoice.GradientAngle = 0;
            fileRepositoryUrlLink.SetLinkFont(Startup2.GetAppState().GetStyle().GetLinkFont());

            // Initialize the data grid view
            gridBinder = new LicenseGridHelper.LicenseGridBinder(dgvProducts);
            // The binder is created only after the grid exists, because it wraps dgvProducts.
            LicenseGridHelper.SetGridDoubleBuffered(dgvProducts, true);

            liveUpdateLayout();
        }

        #endregion Constructors and Destructors

        #region Properties

        /// <summary>
        /// Returns the page type
        /// </summary>
        public override miroTor.LmPage.PageType IsPage
        {
            get
            {
                return miroTor.LmPage.PageType.SelectProd;
            }
        }

        #endregion

        #region Methods

        #region Layout/Dispose/DoUpdate

        //----------------------------------------------
        // Updates the page layout
        //----------------------------------------------
        private void liveUpdateLayout()
        {
            int border = Startup2.GetAppState().GetStyle().BorderWidth;

            info.Top = 8;
            info.Left = 8;
            info.Width = ClientSize.Width - 18;

            fileRepositoryUrlLink.Left = 8;
            // The link is pinned to the bottom edge, one border width above it; the grid height
            // below is computed against this position.
            fileRepositoryUrlLink.Top = ClientSize.Height - fileRepositoryUrlLink.Height - border;
            //The layout depends on whether the dongle panel should be displayed or not
            if (_refLicOrder.HasSingleDongle())
            {
                gbxCountryChoice.Visible = true;
                gbxCountryChoice.Top = info.Bottom + 8;
                gbxCountryChoice.Left = 8;
                gbxCountryChoice.Width = ClientSize.Width - 18;

                dgvProducts.Top = gbxCountryChoice.Bottom + 8;
                dgvProducts.Left = 8;
                dgvProducts.Width = ClientSize.Width - 18;
                // This leaves room for the link and two borders. For example, a height of 300 with
                // a grid top of 60, a border of 5 and a link height of 20 gives 300-60-5-20-5 =
                // 210.
                dgvProducts.Height = ClientSize.Height - dgvProducts.Top - border - fileRepositoryUrlLink.Height - border;
            }
            else
            {
                gbxCountryChoice.Visible = false;

                dgvProducts.Top = info.Bottom + 8;
                dgvProducts.Left = 8;
                dgvProducts.Width = ClientSize.Width - 18;
                dgvProducts.Height = ClientSize.Height - dgvProducts.Top - border - fileRepositoryUrlLink.Height - border;
            }
        }

        //----------------------------------------------
        // Triggers redisplay
        //----------------------------------------------
        private void OnSizeChanged(object sender, System.EventArgs e)
        {
            liveUpdateLayout();
        }

        /// <summary>
        /// Called form background update task used to update the page on regular time
        /// </summary>
        internal override void DoUpdate()
        {
            // Layout is redone only when the application state changed after this page's last
            // refresh; storing the new stamp makes later calls skip it.
            if (LastUpdated < Startup2.GetAppState().GetLastUpdated())
            {
                liveUpdateLayout();
                LastUpdated = Startup2.GetAppState().GetLastUpdated();
            }

            // The checkbox state is derived from ConnectionType, which chbReq_MouseClick sets to
            // either the footer text or the title text. When a request is active, the current
            // dongle's reason is shown, and the text box is deactivated if that reason is empty.
            if (_refLicOrder.ConnectionType.Equals(LabelText.GetFooter()))
            {
                chbReq.Checked = true;
                if (_refLicOrder.Dongles[_refLicOrder.DongleIndex].requestReason.Length == 0)
                {
                    tbRequestReason.SetActiveState(false);
                    tbRequestReason.Text = "";
                }
                else
                {
                    tbRequestReason.Text = _refLicOrder.Dongles[_refLicOrder.DongleIndex].requestReason;
                }
            }
            else
            {
                chbReq.Checked = false;
                tbRequestReason.SetActiveState(true);
                tbRequestReason.Text = "";
            }

            // Refresh the tables
            _refLicOrder.RefreshLicenceStore();

            // Get information about the possible network licenses
            bValidDownloadManager = false;
            List<ProductNode> orderedList = _refLicOrder.LicenceStore.orderedProdList;
            // The loop stops at the first Net or Multiple product; one such product is enough to
            // enable the extra columns.
            for (int i = 0; i < orderedList.Count && !bValidDownloadManager; i++)
            {
                bValidDownloadManager = orderedList[i].Kind == LicenseType.Net || orderedList[i].Kind == LicenseType.Multiple;
            }

            // Inform the grid about this situation
            gridBinder.BuildColumns(bValidDownloadManager);


            // Now take care about the rest of the contents
            UpdateGridView();
        }

        /// <summary>
        /// Releases all resources used by the page.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion Layout/Dispose/DoUpdate

        //~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
        // Fills the grid with the products
        //~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
        private void UpdateGridView()
        {
            // The rows are cleared first, so repeated calls rebuild the grid rather than append
            // duplicates.
            gridBinder.Table.Rows.Clear();

            List<ProductNode> orderedList = _refLicOrder.LicenceStore.orderedProdList;
            for (int i = 0; i < orderedList.Count; i++)
            {
                ProductNode prod = orderedList[i];

                // Do we have to suppress requiered module to be shown?
                if (!bShowRequieredOnly)
                {
                    // In the default mode only products with bit 1 set are listed. In the toggled
                    // mode, bit 1 or bit 2 is enough. For example, flags of 2 appear only after
                    // toggling, while flags of 3 appear in both modes.
                    if ((prod.StateFlags & 1u) != 0)
                    {
                        gridBinder.AddLicenseRow(prod, true);
                    }
                }
                else
                {
                    if ((prod.StateFlags & (1u | 2u)) != 0)
                    {
                        gridBinder.AddLicenseRow(prod, true);
                    }
                }
            }
        }

        private void onDataGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Get selected row and product
            DataGridViewRow dataGridViewRow = gridBinder.Grid.Rows[e.RowIndex];
            // The grid row is bound to a DataRowView whose underlying row is the binder's
            // LicenseRow, which carries the product.
            LicenseGridHelper.LicenseRow frRecordEx = (LicenseGridHelper.LicenseRow)((DataRowView)dataGridViewRow.DataBoundItem).Row;

            bool bCleanupDockableProd = false;

            // If the column was the selection column, the product has been selected or deselected...
            // we should check if we may change the product here
            if (gridBinder.Grid.Columns[e.ColumnIndex].Name.Equals(Properties.Resources.TableColmText_Select))
            {
                frRecordEx.IsMarked = (bool)frRecordEx[Properties.Resources.TableColmText_Select];
                ProductNode prod = frRecordEx.License;
                bool bSel = frRecordEx.IsMarked;

                // The store decides whether the change affects other products; a true result
                // triggers the resync of every selection cell below.
                bCleanupDockableProd = _refLicOrder.LicenceStore.SetPending(prod, bSel);
            }

            // Determine whether at least one product can be activated
            _refLicOrder.HasActivatableProducts = false;
            List<ProductNode> orderedList = _refLicOrder.LicenceStore.orderedProdList;
            // The scan stops at the first product with flag 4096 set; an empty list leaves the
            // flag false.
            for (int i = 0; i < orderedList.Count && (_refLicOrder.HasActivatableProducts == false); i++)
            {
                _refLicOrder.HasActivatableProducts = (orderedList[i].StateFlags & 4096u) != 0;
            }

            // Inform the wizard before the grid is updated
            NotifyWizard();

            // Update the whole grid data
            if (bCleanupDockableProd)
            {
                for (int i = 0; i < gridBinder.Grid.Rows.Count; i++)
                {
                    DataGridViewRow row = gridBinder.Grid.Rows[i];
                    LicenseGridHelper.LicenseRow licenseRow = (LicenseGridHelper.LicenseRow)((DataRowView)row.DataBoundItem).Row;
                    DataGridViewCell dgvCell = row.Cells[miroTor.Properties.Resources.TableColmText_Select];
                    // Each selection checkbox is reset from flag 4096 of its product, so products
                    // changed by SetPending show their new state; Invalidate then repaints the
                    // grid.
                    dgvCell.Value = (licenseRow.License.StateFlags & 4096u) != 0;
                }
                gridBinder.Grid.Invalidate();
            }
        }

        private void finishCurrentCellEdit(object sender, EventArgs e)
        {
            // Committing on the dirty-state change makes a checkbox click raise CellValueChanged
            // immediately, instead of waiting until the user leaves the cell.
            dgvProducts.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }


        private void onEnter(object sender, EventArgs e)
        {
            // Check whether the layout should be updated
            if (this.Visible)
            {
                if (LastUpdated < Startup2.GetAppState().GetLastUpdated())
                {
                    liveUpdateLayout();
                    LastUpdated = Startup2.GetAppState().GetLastUpdated();
                }
            }

        }

        private void chbReq_MouseClick(object sender, MouseEventArgs e)
        {
            // MouseClick fires after Checked has toggled, so the new state picks the footer or
            // title text that DoUpdate later compares against.
            if (chbReq.Checked)
            {
                _refLicOrder.ConnectionType = LabelText.GetFooter();
            }
            else
            {
                _refLicOrder.ConnectionType = LabelText.GetTitle();
            }
            DoUpdate();
        }

        // Link label was clicked
        private void linkLblClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Only the filter changes here; the store is not reloaded, and the rows are rebuilt
            // from the current orderedProdList.
            bShowRequieredOnly = !bShowRequieredOnly;
            UpdateGridView();
        }

        #endregion Methods

        #region VS Designer
        /// <summary>
        /// Most sizes and texts come from the form's resources. The event wiring here connects the
        /// grid, checkbox, link, resize and visibility handlers that drive the page.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LmPage_SelectProducts));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.info = new System.Windows.Forms.Label();
            this.dgvProducts = new Grids.StyledDataGridView();
            this.chbReq = new System.Windows.Forms.CheckBox();
            this.gbxCountryChoice = new BorderlessPanels.BorderlessPanel();
            this.tbRequestReason = new TextBoxes.StyledTextBox();
            this.fileRepositoryUrlLink = new StyledLinks.HyperlinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.dgvProducts)).BeginInit();
            this.gbxCountryChoice.SuspendLayout();
            this.SuspendLayout();
            // 
            // info
            // 
            resources.ApplyResources(this.info, "info");
            this.info.Name = "info";
            // 
            // dgvProducts
            // 
            this.dgvProducts.AllowUserToAddRows = false;
            this.dgvProducts.AllowUserToDeleteRows = false;
            this.dgvProducts.AllowUserToResizeRows = false;
            this.dgvProducts.BackgroundColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.dgvProducts.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvProducts.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(0, 70, 135);
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(253, 253, 217);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvProducts.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvProducts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(253, 253, 217);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvProducts.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvProducts.EnableHeadersVisualStyles = false;
            this.dgvProducts.GridColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.dgvProducts, "dgvProducts");
            this.dgvProducts.MultiSelect = false;
            this.dgvProducts.Name = "dgvProducts";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.RoyalBlue;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvProducts.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvProducts.RowHeadersVisible = false;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
            this.dgvProducts.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dgvProducts.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.onDataGridCellValueChanged);
            this.dgvProducts.CurrentCellDirtyStateChanged += new System.EventHandler(this.finishCurrentCellEdit);
            // 
            // chbReq
            // 
            resources.ApplyResources(this.chbReq, "chbReq");
            this.chbReq.Name = "chbReq";
            this.chbReq.UseVisualStyleBackColor = true;
            this.chbReq.MouseClick += new System.Windows.Forms.MouseEventHandler(this.chbReq_MouseClick);
            // 
            // gbxCountryChoice
            // 
            this.gbxCountryChoice.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.gbxCountryChoice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gbxCountryChoice.Controls.Add(this.tbRequestReason);
            this.gbxCountryChoice.Controls.Add(this.chbReq);
            resources.ApplyResources(this.gbxCountryChoice, "gbxCountryChoice");
            this.gbxCountryChoice.Name = "gbxCountryChoice";
            // 
            // tbRequestReason
            // 
            this.tbRequestReason.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.tbRequestReason, "tbRequestReason");
            this.tbRequestReason.Name = "tbRequestReason";
            this.tbRequestReason.ReadOnly = true;
            // 
            // fileRepositoryUrlLink
            // 
            this.fileRepositoryUrlLink.ActiveLinkColor = System.Drawing.Color.FromArgb(255, 255, 255);
            resources.ApplyResources(this.fileRepositoryUrlLink, "fileRepositoryUrlLink");
            this.fileRepositoryUrlLink.BackColor = System.Drawing.Color.FromArgb(90, 90, 90);
            this.fileRepositoryUrlLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.fileRepositoryUrlLink.LinkColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.fileRepositoryUrlLink.Name = "fileRepositoryUrlLink";
            this.fileRepositoryUrlLink.TabStop = true;
            this.fileRepositoryUrlLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLblClicked);
            // 
            // LmPage_SelectProducts
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.fileRepositoryUrlLink);
            this.Controls.Add(this.gbxCountryChoice);
            this.Controls.Add(this.dgvProducts);
            this.Controls.Add(this.info);
            this.Name = "LmPage_SelectProducts";
            this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
            this.VisibleChanged += new System.EventHandler(this.onEnter);
            ((System.ComponentModel.ISupportInitialize)(this.dgvProducts)).EndInit();
            this.gbxCountryChoice.ResumeLayout(false);
            this.gbxCountryChoice.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label info;
        private Grids.StyledDataGridView dgvProducts;
        private System.Windows.Forms.CheckBox chbReq;
        /// <summary>
        /// Holds chbReq and tbRequestReason, and is shown only when the activator reports a single
        /// dongle.
        /// </summary>
        private BorderlessPanels.BorderlessPanel gbxCountryChoice;
        private TextBoxes.StyledTextBox tbRequestReason;
        private StyledLinks.HyperlinkLabel fileRepositoryUrlLink;

        #endregion VS Designer
    }
}
