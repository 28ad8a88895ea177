/*
 * Shows the product configuration as a two-level grid. Each node in the config manager's `acti`
 * list becomes one row. A node whose `State` is 1 is followed by one row per license in its
 * `Licenses`. `RebuildRows` creates the rows, on Load and after a click in the first two columns.
 * `updateProd` only rewrites the values of rows that already exist; it is reached from `DoUpdate`,
 * from content clicks and, via `RefreshFromBackground`, from the config manager's background end
 * handler. Each row's `Tag` holds its `Node` or `LicenseInfo`, and the formatting, painting and
 * click handlers all branch on that type. They also depend on the fixed column order set up by
 * `CreateHeader`.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using miroTor.Properties;
using Items;
using Licensing2;
using Licensing4;
using LicenseViews;
using Grids;
using Groups;
using Launcher;
using NetworkAccess;
using InetWorkers;

namespace miroTor
{
    /// <summary>
    /// A settings page hosting one owner-drawn grid. Rows are rebuilt from the config manager's
    /// node list, and clicks are turned into calls on the tagged node or license.
    /// </summary>
    public class LmPage_SetupProducts : LmPage
    {
        private LicenseCatalog _Installer;
        /// <summary>
        /// One-shot scroll target for the next `RebuildRows`. -1 means none; `ListView_CellClick`
        /// sets it and `RebuildRows` consumes it and resets it to -1.
        /// </summary>
        private int _gotoIndex = -1;

        private IContainer components = null;
        private StyledDataGridView ListView = null;

        // -------------------------------------------------------------------------
        //  Create the object
        // -------------------------------------------------------------------------
        internal LmPage_SetupProducts()
        {
            this.Visible = false;

            _Installer = new LicenseCatalog(Startup2.GetLogger());

            InitializeComponent();
            // Runs after `InitializeComponent`, so the theme's text colour replaces the `Gray`
            // grid colour set there.
            ListView.GridColor = Startup2.GetAppState().getColorSecond().getTextColor();
            LicenseGridHelper.SetGridDoubleBuffered(ListView, true);
            // Must run before any `RebuildRows`, because every row adds exactly five cells that
            // have to line up with these five columns.
            CreateHeader();

            // The callback arrives on a background thread, which is why it goes through
            // `RefreshFromBackground` rather than straight to `updateProd`.
            Startup2.GetProductManager().getConfigManager().AddEndHandler(
                new BaseInetWorker.Callback(RefreshFromBackground));
        }

        /// <summary>
        /// The config manager calls this from a background thread, so Invoke marshals updateProd
        /// onto the UI thread. Invoke blocks the caller until the update has run. Before the
        /// window handle exists the call is skipped, since Load rebuilds the rows from the config.
        /// </summary>
        internal void RefreshFromBackground()
        {
            if (!this.IsHandleCreated)
                return;
            MethodInvoker d = new MethodInvoker(delegate
            {
                updateProd();
            });
            this.Invoke(d);
        }

        internal override bool CanSwitch()
        {
            // Leaving the page is refused while the network access state is `Portable`.
            return (Startup2.GetProductManager().GetStatusIndicator().GetAccessState() !=
                NetworkAccess.MonpQvRnk1ukiZ8Xce.NetworkAccessState.Portable);
        }

        /// <summary>
        /// Estimates the height the grid needs to show every row without scrolling. It counts one
        /// header row plus one row per entry in `Matches` for each item in `pdct`. Example: two
        /// groups with 3 and 1 matches give 4 + 2 = 6 rows; with a row height of 22 and the
        /// 25-pixel header that is 6 * 22 + 25 + 8 = 165. The count comes from `pdct`, not from the
        /// rows currently in the grid.
        /// </summary>
        internal int ComputeGridHeight()
        {
            int h = 0;
            int rowCount = 0;

            for (int i = 0; i < Startup2.GetProductManager().getConfigManager().pdct.Count; i++)
            {
                ItemGroup p = Startup2.GetProductManager().getConfigManager().pdct[i];
                rowCount += p.Matches.Count + 1;
            }
            h = rowCount * ListView.RowTemplate.Height + ListView.ColumnHeadersHeight;

            // An 8-pixel margin below the last row.
            h += 8;
            return h;
        }

        /// <summary>
        /// Builds one non-sortable column whose header and cells share the same alignment.
        /// `centerText` picks centred alignment with no padding, or left alignment with a 3-pixel
        /// left indent.
        /// </summary>
        private void CreateColumn(string columnName, int width, bool centerText,
            DataGridViewAutoSizeColumnMode resMode)
        {
            DataGridViewColumn column = new DataGridViewColumn();
            column.HeaderCell.Style.Alignment = centerText ?
                                    DataGridViewContentAlignment.MiddleCenter :
                                    DataGridViewContentAlignment.MiddleLeft;
            column.Name = columnName;
            column.AutoSizeMode = resMode;
            column.Width = width;
            // `Width` is reused as `FillWeight`, which only affects columns in `Fill` mode, so
            // here only the License column.
            column.FillWeight = width;
            column.Resizable = DataGridViewTriState.False;
            column.DefaultCellStyle.Alignment = centerText ?
                                    DataGridViewContentAlignment.MiddleCenter :
                                    DataGridViewContentAlignment.MiddleLeft;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.MinimumWidth = 20;
            column.Resizable = DataGridViewTriState.True;
            column.DefaultCellStyle.Padding = centerText ? new Padding(0, 0, 0, 0) : new Padding(3, 0, 0, 0);
            ListView.Columns.Add(column);
        }

        private void CreateHeader()
        {
            ListView.ColumnHeadersHeight = 25;
            // Column order is relied on by index elsewhere: 0 expander glyph, 1 product, 2
            // version, 3 install checkbox, 4 license. Names 1 to 4 come from resource strings,
            // which `updateProd` and `ListView_CellContentClick` use to look cells up by name.
            CreateColumn("", 16, true, DataGridViewAutoSizeColumnMode.AllCellsExceptHeader);
            CreateColumn(Resources.TableColmText_Product, 230, false, DataGridViewAutoSizeColumnMode.AllCellsExceptHeader);
            CreateColumn(Resources.TableColmText_Version, 65, true, DataGridViewAutoSizeColumnMode.None);
            CreateColumn(Resources.TableColmText_Install, 100, true, DataGridViewAutoSizeColumnMode.None);
            // The License column takes whatever width is left over.
            CreateColumn(Resources.TableColmText_License, 150, false, DataGridViewAutoSizeColumnMode.Fill);

        }

        /// <summary>
        /// Pins the grid to the page's top-left corner and stretches it to the client width; the
        /// height is left unchanged.
        /// </summary>
        private void updateGridView()
        {
            int H = Startup2.GetAppState().getColorSecond().ButtonHeight;
            ListView.Left = 0;
            ListView.Width = this.ClientSize.Width;
            ListView.Top = 0;
        }

        internal override void DoUpdatePage()
        {
            DoUpdate();
        }

        /// <summary>
        /// Refreshes only the values of existing rows. Expanding, collapsing or adding nodes needs
        /// `RebuildRows` instead.
        /// </summary>
        internal override void DoUpdate()
        {
            updateProd();
        }

        /// <summary>
        /// `true` turns on the wait cursor for both the page and the grid; `false` clears it on the
        /// page and sets the grid's cursor to the arrow.
        /// </summary>
        internal void SetWaitCursor(bool state)
        {
            if (state)
            {
                this.UseWaitCursor = true;
                ListView.UseWaitCursor = true;
            }
            else
            {
                this.UseWaitCursor = false;
                ListView.Cursor = Cursors.Arrow;
            }
        }

        internal void RequestRowRebuild()
        {
            RebuildRows();
        }

        /// <summary>
        /// Cells are appended in call order, so each row's five `Add` calls must follow the column
        /// order from `CreateHeader`.
        /// </summary>
        internal DataGridViewTextBoxCell AddTextCell(DataGridViewRow row, string value)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = value;
            row.Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// The bool becomes the checkbox value: `true` shows a ticked box.
        /// </summary>
        internal void AddCheckCell(DataGridViewRow row, bool disabled)
        {
            DataGridViewCheckBoxCell cell = new DataGridViewCheckBoxCell();
            cell.Value = disabled;
            row.Cells.Add(cell);
        }

        /// <summary>
        /// Discards all rows and recreates them from `acti`, so any per-row state not held in the
        /// nodes is lost. Rows are ordered node by node, and each `State` 1 node is followed
        /// directly by its license rows.
        /// </summary>
        internal void RebuildRows()
        {
            ListView.Rows.Clear();

            DataGridViewRow row = null;
            List<ItemGroup> pdct = Startup2.GetProductManager().getConfigManager().pdct;
            List<Node> acti = Startup2.GetProductManager().getConfigManager().acti;

            bool hasGroupRows = false;
            for (int i = 0; i < acti.Count; i++)
            {
                Node action = acti[i];

                // Records whether any node will list child license rows, which decides whether the
                // Version column is shown.
                hasGroupRows |= action.State == 1;

                row = new DataGridViewRow();
                row.Tag = action;

                AddTextCell(row, "");
                // Nodes with `State` 1 always show `m_Name`; other nodes prefer a non-empty
                // `Label` and fall back to `m_Name`. `updateProd` repeats this rule and must stay
                // in step with it.
                if (action.State == 1)
                {
                    AddTextCell(row, action.m_Name);
                }
                else
                {
                    if (action.Label != null && action.Label.Length > 0)
                    {
                        AddTextCell(row, action.Label);
                    }
                    else
                    {
                        AddTextCell(row, action.m_Name);
                    }
                }
                AddTextCell(row, ""); // Version
                AddCheckCell(row, false); // Install
                AddTextCell(row, action.Tag); // License
                ListView.Rows.Add(row);

                // Only `State` 1 nodes get their licenses listed beneath them.
                if (action.State == 1)
                {
                    for (int j = 0; j < action.Licenses.Count; j++)
                    {
                        LicenseInfo prod = action.Licenses[j];

                        row = new DataGridViewRow();
                        row.Tag = prod;

                        AddTextCell(row, "");
                        AddTextCell(row, prod.m_Name);
                        // The Version column of a license row shows the duration from `Month` and
                        // `Day`; node rows leave it empty.
                        AddTextCell(row, LicenseCatalog.FormatDuration(prod.Month, prod.Day));
                        // `1 << 27` is `0x08000000`, the same bit that `updateProd` reads for the
                        // Install column, so both paths show the same tick.
                        AddCheckCell(row, (prod.StateFlags & (uint) 1 << 27) != 0);
                        AddTextCell(row, prod.Notes);
                        ListView.Rows.Add(row);
                    }
                }
            }
            // With no node listing child rows, every Version cell would be empty, so the column is
            // hidden.
            ListView.Columns[2].Visible = hasGroupRows; // Hide Version 

            // Scrolls through `row`, the last row added, and then clears the target so it applies
            // only to this rebuild.
            if (_gotoIndex != -1)
            {
                row.DataGridView.FirstDisplayedScrollingRowIndex = _gotoIndex;
                _gotoIndex = -1;
            }
        }

        // ------------------- Action handling -------------------
        private void updateProd()
        {
            // Holds the config manager's `SyncRoot` while reading node and license fields, since
            // that data is also updated away from the UI thread.
            lock (Startup2.GetProductManager().getConfigManager().SyncRoot)
            {
                // Rewrites cell values in place without adding or removing rows. The Version
                // column is not refreshed here.
                for (int i = 0; i < ListView.Rows.Count; i++)
                {
                    DataGridViewRow row = ListView.Rows[i];
                    // Update the products
                    LicenseInfo product = row.Tag as LicenseInfo;
                    if (product != null)
                    {
                        // The grid is read-only, so the Install tick only changes when this line
                        // copies bit 27 (`0x08000000`) back from `StateFlags`.
                        row.Cells[Resources.TableColmText_Install].Value = ((product.StateFlags & 0x08000000) != 0);
                        row.Cells[Resources.TableColmText_License].Value = product.Notes;
                    }
                    // Update the actions
                    Node action = row.Tag as Node;
                    // Node rows refresh their License text from `Tag` and their product text using
                    // the same name rule as `RebuildRows`.
                    if (action != null)
                    {
                        row.Cells[Resources.TableColmText_License].Value = action.Tag;
                        if (action.State == 1)
                        {
                            row.Cells[Resources.TableColmText_Product].Value = action.m_Name;
                        }
                        else
                        {
                            if (action.Label != null && action.Label.Length > 0)
                            {
                                row.Cells[Resources.TableColmText_Product].Value = action.Label;
                            }
                            else
                            {
                                row.Cells[Resources.TableColmText_Product].Value = action.m_Name;
                            }
                        }
                    }
                }
                // Forces a repaint so the custom painting picks up the new values.
                ListView.Invalidate();
            }
        }

        /// <summary>
        /// Applies a click on cell content to the tagged object, then lets the config manager
        /// recompute and pulls the results back into the grid.
        /// </summary>
        private void ListView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A row index of -1 means the column header was clicked.
            if (e.RowIndex < 0)
                return;

            DataGridViewRow row = ListView.Rows[e.RowIndex];
            LicenseInfo product = null;
            Node action = null;

            bool gui_changed = false;
            if ((product = row.Tag as LicenseInfo) != null)
            {
                // Produktinstallation geklickt
                if (ListView.Columns[e.ColumnIndex].Name.Equals(Resources.TableColmText_Install))
                {
                    product.ToggleActive();
                    gui_changed = true;
                }
            }
            else if ((action = row.Tag as Node) != null)
            {
                // Locked nodes ignore clicks. Any other node clears its flags whichever column was
                // clicked.
                if (action.Status != Node.ItemStatus.Locked)
                {
                    action.ClearFlags(); // Update Action state
                    gui_changed = true;
                }
            }

            if (gui_changed)
            {
                ListView.Invalidate();
                // Recalculation comes before `updateProd` so the refreshed cells show the
                // recomputed state rather than the state before the click.
                Startup2.GetProductManager().getConfigManager().RecalculateAndNotify();
                updateProd();
            }
        }

        /// <summary>
        /// Sets colours per cell from the tagged object's state; the custom painting then draws
        /// over much of this for node rows.
        /// </summary>
        private void ListView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            DataGridViewRow row = ListView.Rows[e.RowIndex];
            Node action = null;
            LicenseInfo prod = null;

            if ((prod = row.Tag as LicenseInfo) != null)
            {
                // Bit 27 is the same bit that ticks the Install checkbox.
                if ((prod.StateFlags & (uint) 1 << 27) != 0)
                {
                    if (prod.ProductName.Equals(LicenseInfo.LicenseTypes.Freeware))
                    {
                        e.CellStyle.BackColor = Startup2.GetAppState().getColorSecond().getBackgroundColorUpdate();
                    } else if (prod.ProductName.Equals(LicenseInfo.LicenseTypes.GetDefault()))
                    {
                        e.CellStyle.BackColor = Startup2.GetAppState().getColorSecond().getBackgroundColorUpdate();
                    }
                    else
                    {
                        // Only when the type is neither `Freeware` nor the default and bit 30 is
                        // clear does the License column also get the OK foreground colour.
                        if ((prod.StateFlags & (uint)1 << 30) != 0)
                        {
                            e.CellStyle.BackColor = Startup2.GetAppState().getColorSecond().getBackgroundColorUpdate();
                        }
                        else
                        {
                            e.CellStyle.BackColor = Startup2.GetAppState().getColorSecond().getBackgroundColorUpdate();
                            if (ListView.Columns[e.ColumnIndex].Name.Equals(Resources.TableColmText_License))
                            {
                                e.CellStyle.ForeColor = Startup2.GetAppState().getColorSecond().getBackgroundColorOK();
                            }
                        }
                    }
                } else
                {
                    // License rows without bit 27 use the alternate list colour.
                    if (!prod.Group.HasActive())
                    {
                        e.CellStyle.BackColor = Startup2.GetAppState().getColorSecond().GetListAltColor();
                    } else
                    {
                        e.CellStyle.BackColor = Startup2.GetAppState().getColorSecond().GetListAltColor();
                    }
                }

                return;
            } else if ((action = row.Tag as Node) != null)
            {
                // For node rows, foreground colours follow `Kind` in the License column (index 4)
                // and are blue in every other column.
                e.CellStyle.BackColor = Startup2.GetAppState().getColorSecond().getBackgroundColor();

                if (e.ColumnIndex == 4)
                {
                    switch (action.Kind)
                    {
                        case Node.ItemKind.Available:
                            e.CellStyle.ForeColor = Startup2.GetAppState().getColorSecond().getTextColorBlue();
                            break;
                        case Node.ItemKind.Upgrade:
                            e.CellStyle.ForeColor = Startup2.GetAppState().getColorSecond().getTextColorBlue();
                            break;
                        case Node.ItemKind.Licensed:
                            e.CellStyle.ForeColor = Startup2.GetAppState().getColorSecond().getBackgroundColorOK();
                            break;
                    }
                } else
                {
                    e.CellStyle.ForeColor = Startup2.GetAppState().getColorSecond().getTextColorBlue();
                }
            }
        }

        /// <summary>
        /// Draws the expander glyphs, separator lines and checkboxes by hand. Node rows are always
        /// fully custom-painted; for license rows only the first column is.
        /// </summary>
        private void ListView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            DataGridViewRow row = ListView.Rows[e.RowIndex];
            LicenseInfo product = row.Tag as LicenseInfo;
            Node action = row.Tag as Node;

            if (product != null)
            {
                // License rows are custom-painted only in column 0; their other cells use default
                // painting.
                if (e.ColumnIndex == 0)
                {
                    using (SolidBrush brushBlack = new SolidBrush(Startup2.GetAppState().getColorSecond().getBackgroundColor()))
                    {
                        using (SolidBrush brushWhite = new SolidBrush(Startup2.GetAppState().getColorSecond().GetListColor()))
                        {
                            using (SolidBrush brushColor = new SolidBrush(Startup2.GetAppState().getColorSecond().getTextColor()))
                            {
                                e.Graphics.FillRectangle(brushBlack, e.CellBounds);
                                using (Pen penBlack = new Pen(brushWhite))
                                {
                                    using (Pen penColor = new Pen(brushColor))
                                    {
                                        Pen usePen = null;

                                        // `ProductName` is indexed at 0, so it must be non-empty
                                        // here. The list-colour pen is used only when bit 27 is
                                        // set, bit 30 is clear and the name does not start with
                                        // 'F'; otherwise the text-colour pen is used.
                                        if ((product.StateFlags & (uint)1 << 27) != 0 &&
                                            (product.StateFlags & (uint)1 << 30) == 0 &&
                                            product.ProductName[0] != 'F')
                                        {
                                            usePen = penBlack;
                                        }
                                        else
                                        {
                                            usePen = penColor;
                                        }
                                        // A one-pixel vertical line on the right edge of the
                                        // otherwise empty first cell.
                                        e.Graphics.DrawLine(usePen,
                                             e.CellBounds.Right - 1, e.CellBounds.Top,
                                             e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                                    }
                                }
                            }
                        }
                    }
                    e.Handled = true;
                }
            }

            if (action != null)
            {
                using (SolidBrush brushBlack = new SolidBrush(Startup2.GetAppState().getColorSecond().getBackgroundColor()))
                {
                    using (SolidBrush brushColor = new SolidBrush(Startup2.GetAppState().getColorSecond().getTextColor()))
                    {
                        using (SolidBrush brushgreen = new SolidBrush(Startup2.GetAppState().getColorSecond().getBackgroundColorOK()))
                        {
                            using (SolidBrush brushBlue = new SolidBrush(Startup2.GetAppState().getColorSecond().getTextColorBlue()))
                            {
                                // Every node cell starts from a plain background fill, which hides
                                // any default cell drawing.
                                e.Graphics.FillRectangle(brushBlack, e.CellBounds);

                                using (Pen penColor = new Pen(brushColor))
                                {
                                    SolidBrush brushUse = null;
                                    // Picks the glyph colour from `Kind`: blue for Available and
                                    // Upgrade, the OK colour for Licensed, and the text colour for
                                    // anything else.
                                    switch (action.Kind)
                                    {
                                        case Node.ItemKind.Available:
                                            brushUse = brushBlue;
                                            break;
                                        case Node.ItemKind.Upgrade:
                                            brushUse = brushBlue;
                                            break;
                                        case Node.ItemKind.Licensed:
                                            brushUse = brushgreen;
                                            break;
                                        default:
                                            brushUse = brushColor;
                                            break;
                                    }

                                    // A `State` 0 node has no child rows. It gets an underline in
                                    // every column, a right-pointing triangle in column 0, a
                                    // checkbox in column 3 and its text in column 4.
                                    if (action.State == 0)
                                    {
                                        e.Graphics.DrawLine(penColor,
                                          e.CellBounds.Left, e.CellBounds.Bottom - 1,
                                          e.CellBounds.Right, e.CellBounds.Bottom - 1);

                                        if (e.ColumnIndex == 0) // Not collapsed
                                        {
                                            // Centres a right-pointing triangle in the cell.
                                            // Example: bounds Left 0, Right 16, Top 0, Bottom 22
                                            // give x = 8 and y = 11, so the points are (5,6),
                                            // (10,11) and (5,16).
                                            int x = (e.CellBounds.Left + e.CellBounds.Right) / 2;
                                            int y = (e.CellBounds.Top + e.CellBounds.Bottom) / 2;
                                            Point[] points = new Point[3];
                                            points[0].X = x - 3; points[1].X = x + 2; points[2].X = x - 3;
                                            points[0].Y = y - 5; points[1].Y = y; points[2].Y = y + 5;
                                            e.Graphics.FillPolygon(brushUse, points);
                                        }
                                        switch (e.ColumnIndex)
                                        {
                                            case 3:
                                                int x = (e.CellBounds.Left + e.CellBounds.Right) / 2;
                                                int y = (e.CellBounds.Top + e.CellBounds.Bottom) / 2;
                                                // `None`, and any status not listed below, such as
                                                // `Locked`, leave the checkbox cell blank.
                                                switch (action.Status)
                                                {
                                                    case Node.ItemStatus.None:
                                                        // Don't draw a checkbox
                                                        break;
                                                    case Node.ItemStatus.Mixed:
                                                        // The glyph's top-left corner is placed 7 pixels up
                                                        // and left of the cell centre.
                                                        System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(e.Graphics,
                                                                new System.Drawing.Point(x - 7, y - 7),
                                                                CheckBoxState.MixedNormal);
                                                        break;
                                                    case Node.ItemStatus.Checked:
                                                        System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(e.Graphics,
                                                                new System.Drawing.Point(x - 7, y - 7),
                                                                CheckBoxState.CheckedNormal);
                                                        break;
                                                }
                                                break;
                                            // Only this column paints its own content, showing the
                                            // License text coloured by `ListView_CellFormatting`.
                                            case 4: // Standard Table Cell
                                                e.PaintContent(e.ClipBounds);
                                                break;
                                        }
                                    }
                                    else if (action.State == 1) // Group header
                                    {
                                        // For a `State` 1 node, column 0 gets a downward triangle
                                        // and every other column gets an underline. With x = 8 and
                                        // y = 11 the points are (4,9), (13,9) and (8,14).
                                        if (e.ColumnIndex == 0)  // Not collapsed
                                        {
                                            int x = (e.CellBounds.Left + e.CellBounds.Right) / 2;
                                            int y = (e.CellBounds.Top + e.CellBounds.Bottom) / 2;
                                            Point[] points = new Point[3];
                                            points[0].X = x - 4; points[1].X = x + 5; points[2].X = x;
                                            points[0].Y = y - 2; points[1].Y = y - 2; points[2].Y = y + 3;
                                            e.Graphics.FillPolygon(brushUse, points);
                                        } else
                                        {
                                            e.Graphics.DrawLine(penColor,
                                              e.CellBounds.Left, e.CellBounds.Bottom - 1,
                                              e.CellBounds.Right, e.CellBounds.Bottom - 1);
                                        }
                                    }

                                    // The product name in column 1 is painted for every node,
                                    // whatever its state.
                                    switch (e.ColumnIndex)
                                    {
                                        case 1:
                                            e.PaintContent(e.ClipBounds);
                                            break;
                                    }

                                    // Marking every node cell as handled suppresses default
                                    // painting. For a `State` 1 row, the Install and License cells
                                    // therefore show only the background and underline.
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears every selected cell before each row is painted, so no selection highlight ever
        /// appears.
        /// </summary>
        private void listView_RowPrePaint(object sender,
                DataGridViewRowPrePaintEventArgs e)
        {
            int i;
            for (i = 0; i < ListView.SelectedCells.Count; i++)
            {
                ListView.SelectedCells[i].Selected = false;
            }
        }


        /// <summary>
        /// The first row build happens once the page loads, which also covers background refreshes
        /// that were skipped before the handle existed.
        /// </summary>
        private void LmPage_ProductHandling_Load(object sender, EventArgs e)
        {
            RequestRowRebuild();
        }

        private void LmPage_ProductHandling_SizeChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Expands or collapses a node when its glyph or name column (index 0 or 1) is clicked.
        /// License rows and the header row are ignored.
        /// </summary>
        private void ListView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex > 1)
                return;


            DataGridViewRow row = ListView.Rows[e.RowIndex];
            Node action = null;

            if ((action = row.Tag as Node) != null)
            {
                // The clicked row becomes the scroll target so its expanded children show below
                // it. In the other case the current first visible row is kept, so the view does
                // not jump.
                if (action.State == 0)
                {
                    _gotoIndex = e.RowIndex;
                } else
                {
                    _gotoIndex = row.DataGridView.FirstDisplayedScrollingRowIndex;
                }

                // `Toggle` must run before the rebuild, because `RebuildRows` reads the node state
                // to decide which child rows to create.
                action.Toggle();
                RebuildRows();
            }
        }

        /// <summary>
        /// Disposes the designer component container when it exists, then lets the base class
        /// release the rest.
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
        /// Sets up the grid as a read-only, single-cell-select table with no row headers and no
        /// user-added, deleted or resized rows. It applies the header, cell and row styles, and
        /// subscribes the click, formatting, painting, pre-paint, load and size handlers. Column
        /// creation is left to `CreateHeader` in the constructor.
        /// </summary>
        private void InitializeComponent()
        {

            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LmPage_SetupProducts));
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowsStyle = new DataGridViewCellStyle();
            this.ListView = new StyledDataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.ListView)).BeginInit();
            this.SuspendLayout();
            this.ListView.AllowUserToAddRows = false;
            this.ListView.AllowUserToDeleteRows = false;
            this.ListView.AllowUserToResizeRows = false;
            this.ListView.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(232)))), ((int)(((byte)(234)))));
            this.ListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ListView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            headerStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(116)))), ((int)(((byte)(165)))));
            headerStyle.Font = new System.Drawing.Font(XATXGGZh4g420rr7Xj7.StringTable.GetString(24872), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            headerStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            headerStyle.SelectionBackColor = System.Drawing.SystemColors.ControlLightLight;
            headerStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            headerStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ListView.ColumnHeadersDefaultCellStyle = headerStyle;
            resources.ApplyResources(this.ListView, XATXGGZh4g420rr7Xj7.StringTable.GetString(24886));
            this.ListView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            cellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(217)))));
            cellStyle.Font = new System.Drawing.Font(XATXGGZh4g420rr7Xj7.StringTable.GetString(24872), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            cellStyle.ForeColor = System.Drawing.Color.Black;
            cellStyle.SelectionBackColor = System.Drawing.SystemColors.Control;
            cellStyle.SelectionForeColor = System.Drawing.Color.Black;
            cellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ListView.DefaultCellStyle = cellStyle;
            this.ListView.EnableHeadersVisualStyles = false;
            this.ListView.GridColor = System.Drawing.Color.Gray;
            this.ListView.MultiSelect = false;
            this.ListView.Name = XATXGGZh4g420rr7Xj7.StringTable.GetString(24886);
            this.ListView.ReadOnly = true;
            rowHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(116)))), ((int)(((byte)(165)))));
            rowHeaderStyle.Font = new System.Drawing.Font(XATXGGZh4g420rr7Xj7.StringTable.GetString(24872), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rowHeaderStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            rowHeaderStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ListView.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.ListView.RowHeadersVisible = false;
            rowsStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(234)))), ((int)(((byte)(241)))));
            rowsStyle.ForeColor = System.Drawing.Color.Black;
            rowsStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(234)))), ((int)(((byte)(241)))));
            rowsStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.ListView.RowsDefaultCellStyle = rowsStyle;
            this.ListView.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font(XATXGGZh4g420rr7Xj7.StringTable.GetString(24872), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ListView.RowTemplate.ReadOnly = true;
            this.ListView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.ListView.TabStop = false;
            this.ListView.CellClick += new DataGridViewCellEventHandler(ListView_CellClick);
            this.ListView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ListView_CellContentClick);
            this.ListView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ListView_CellFormatting);
            this.ListView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.ListView_CellPainting);
            this.ListView.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.listView_RowPrePaint);
            resources.ApplyResources(this, XATXGGZh4g420rr7Xj7.StringTable.GetString(24858));
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ListView);
            this.DoubleBuffered = true;
            this.Name = XATXGGZh4g420rr7Xj7.StringTable.GetString(24940);
            this.Load += new System.EventHandler(this.LmPage_ProductHandling_Load);
            this.SizeChanged += new System.EventHandler(this.LmPage_ProductHandling_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.ListView)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
