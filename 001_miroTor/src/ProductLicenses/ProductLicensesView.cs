namespace ProductLicenses
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using App.Components;
    using Launcher;
    using Licensing4;
    using miroTor;
    using miroTor.Properties;

    /// <summary>
    /// The product licences of this PC: each time the view is shown, LicenseCatalog asks the
    /// licence service for them (GetProdLic) and every row of every group is listed. A failed
    /// request shows its error instead of rows.
    /// </summary>
    internal class ProductLicensesView : ViewBase
    {
        private Label headlineLabel;
        private Label messageLabel;
        private Grids.StyledDataGridView grid;
        private LicenseCatalog catalog;

        public ProductLicensesView() : base(View.VwProductLicences)
        {
            this.Visible = false;
            catalog = new LicenseCatalog(Startup2.GetLogger());
            headlineLabel = new Label();
            headlineLabel.AutoSize = true;
            headlineLabel.BackColor = System.Drawing.Color.Transparent;
            headlineLabel.Font = Startup2.GetAppState().GetStyle().GetTitleFont();
            headlineLabel.Text = Resources.VwHeadlineText_LicensesActivated;
            messageLabel = new Label();
            messageLabel.BackColor = System.Drawing.Color.Transparent;
            messageLabel.ForeColor = Startup2.GetAppState().GetStyle().GetWarningColor();
            grid = new Grids.StyledDataGridView();
            grid.AllowUserToAddRows = false;
            grid.ReadOnly = true;
            // Columns are added in the order DoUpdate passes each row's values. The member names
            // only key the columns, and the headers come from other resources.
            grid.Columns.Add(nameof(ComponentNode.m_Name), Resources.TableColmText_Product);
            grid.Columns.Add(nameof(ComponentNode.Title), Resources.TableColmText_Version);
            grid.Columns.Add(nameof(ComponentNode.Version), Resources.TableColmText_Type);
            grid.Columns.Add(nameof(ComponentNode.Url), Resources.TableColmText_LicUsers);
            grid.Columns.Add(nameof(ComponentNode.LicenseText), Resources.TableColmText_PeriodOfValidity);
            grid.Columns.Add(nameof(ComponentNode.Path), Resources.TableColmText_License);
            this.Controls.Add(grid);
            this.Controls.Add(messageLabel);
            this.Controls.Add(headlineLabel);
            this.SizeChanged += new EventHandler(delegate { LayoutControls(); });
            LayoutControls();
        }

        internal override void DoUpdate()
        {
            // Rows are cleared first, so a failed request shows its error over an empty grid and
            // not over the previous rows.
            grid.Rows.Clear();
            // This text is replaced by "" on success and by the error message on failure.
            messageLabel.Text = Resources.VwProductLicenses_ReadingNetworkLicenes;
            try
            {
                catalog.Reload();
                foreach (List<ComponentNode> group in catalog.Groups)
                {
                    foreach (ComponentNode row in group)
                    {
                        // Rows added before an exception inside the loop stay in the grid under
                        // the error.
                        grid.Rows.Add(row.m_Name, row.Title, row.Version, row.Url, row.LicenseText, row.Path);
                    }
                }
                messageLabel.Text = "";
            }
            catch (Exception ex)
            {
                messageLabel.Text = ex.Message;
            }
        }

        private void LayoutControls()
        {
            int margin = Startup2.GetAppState().GetStyle().Margin;
            headlineLabel.Left = margin;
            headlineLabel.Top = margin;
            // Math.Max keeps the widths at zero or more when the view is narrower than both
            // margins. The label is two lines of its font tall.
            messageLabel.SetBounds(margin, Startup2.GetAppState().GetStyle().GetContentTop(), Math.Max(0, ClientSize.Width - 2 * margin), 2 * messageLabel.Font.Height);
            // The grid runs from the bottom of the message label down to one margin above the
            // bottom edge.
            grid.SetBounds(margin, messageLabel.Bottom, Math.Max(0, ClientSize.Width - 2 * margin), Math.Max(0, ClientSize.Height - messageLabel.Bottom - margin));
        }
    }
}
