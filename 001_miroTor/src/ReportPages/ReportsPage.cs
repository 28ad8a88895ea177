/*
 * Hosts ten licence report views in one area and uses a drop-down to choose which one is shown.
 * The constructor adds each report name to reportComboBox and the matching view to reports in the
 * same order, so one index selects the same report in both. Each view gets this page as its
 * FilterNotifier and becomes a child control. DoUpdate hands the store to every view but prepares
 * only the selected one. A selection change prepares the new view before swapping visibility.
 * filterLabel shows whether the selected view has an active filter.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using miroTor.Properties;
using LicenseReports;
using System.Collections.Generic;
using LicenceReportView;
using LicenceReports2;
using LicenceOverview;
using LicenseReportViews;
using LicenseReports2;
using VersionReports;
using LicenseReports3;
using Labels;
using MaintenanceReports;
using ResourceStrings;
namespace ReportPages
{
    class ReportsPage : miroTor.LmPage
    {
        /// <summary>
        /// This store is passed to every view on each DoUpdate.
        /// </summary>
        internal
#region Fields

 LicenseReports.LicenseReportStore Source;
        /// <summary>
        /// This list runs parallel to reportComboBox.Items: entry i in both is the same report, so
        /// entries must be added or removed in pairs.
        /// </summary>
        private System.Collections.Generic.List<LicenseReports3.LicenseReportForm> reports;
        /// <summary>
        /// This is the index of the view currently shown, compared with SelectedIndex to tell real
        /// selection changes from repeats.
        /// </summary>
        private int selectedIndex;
        private System.ComponentModel.IContainer components = null;

        private ComboBox reportComboBox;
        private StyledLabel reportLabel;
        private StyledLabel filterLabel;
        #endregion
        /// <summary>
        /// Erstellt eine neue Instanz der Klasse ReportsPage.
        /// </summary>
        /// <param name="source">The report data to use.</param>
        public ReportsPage(LicenseReports.LicenseReportStore source)
        {
            Startup.AppBootstrap.Initialize();
            Source = source;
            reports = new System.Collections.Generic.List<LicenseReports3.LicenseReportForm>();

            InitializeComponent();

            reportLabel.ForeColor = Launcher.Startup2.GetAppState().GetTheme().GetForeColor();
            reportLabel.Font = Launcher.Startup2.GetAppState().GetTheme().GetFont();
            // filterLabel stays hidden until the selected view reports an active filter.
            filterLabel.Visible = false;
            filterLabel.Font = Launcher.Startup2.GetAppState().GetTheme().GetFont();
            reportComboBox.BackColor = Launcher.Startup2.GetAppState().GetTheme().GetTextBoxColor();
            reportComboBox.Items.Add(miroTor.Properties.Resources.ReportName_OverviewShort);
            // Several view classes are created twice, with false for the plain entry and true for
            // its KeySeparated entry.
            reports.Add(new LicenceOverview.LicenceOverviewForm(false, miroTor.Properties.Resources.ReportName_OverviewShort));
            reportComboBox.Items.Add(miroTor.Properties.Resources.ReportName_Overview);
            reports.Add(new LicenceReportView.LicenceReportForm(false, miroTor.Properties.Resources.ReportName_Overview));
            reportComboBox.Items.Add(miroTor.Properties.Resources.ReportName_OverviewDetailed);
            reports.Add(new LicenceReports2.LicenceReportPage(false, miroTor.Properties.Resources.ReportName_OverviewDetailed));
            reportComboBox.Items.Add(miroTor.Properties.Resources.ReportName_ActivationsSummary);
            reports.Add(new LicenseReportViews.ActivationsSummaryView(false, miroTor.Properties.Resources.ReportName_ActivationsSummary));
            reportComboBox.Items.Add(miroTor.Properties.Resources.ReportName_ActivationsDetailed);
            reports.Add(new LicenseReports2.ActivationsReportControl(miroTor.Properties.Resources.ReportName_ActivationsDetailed));
            reportComboBox.Items.Add(miroTor.Properties.Resources.ReportName_OverviewKeySeparated);
            reports.Add(new LicenceReportView.LicenceReportForm(true, miroTor.Properties.Resources.ReportName_OverviewKeySeparated));
            reportComboBox.Items.Add(miroTor.Properties.Resources.ReportName_OverviewDetailedKeySeparated);
            reports.Add(new LicenceReports2.LicenceReportPage(true, miroTor.Properties.Resources.ReportName_OverviewDetailedKeySeparated));
            reportComboBox.Items.Add(miroTor.Properties.Resources.ReportName_OverviewWithNewVersions);
            reports.Add(new VersionReports.NewVersionReportForm(false, miroTor.Properties.Resources.ReportName_OverviewWithNewVersions));
            reportComboBox.Items.Add(miroTor.Properties.Resources.ReportName_OverviewWithNewVersionsKeySeparated);
            reports.Add(new VersionReports.NewVersionReportForm(true, miroTor.Properties.Resources.ReportName_OverviewWithNewVersionsKeySeparated));
            reportComboBox.Items.Add(miroTor.Properties.Resources.ReportName_OverviewMaintenance);
            reports.Add(new MaintenanceReports.MaintenanceReportForm(false, miroTor.Properties.Resources.ReportName_OverviewMaintenance));
            for (int i = 0; i < reports.Count; i++)
            {
                reports[i].FilterNotifier = this;
                this.Controls.Add((Control)reports[i]);
            }
            // selectedIndex is set to 0 before SelectedIndex, so the SelectedIndexChanged this
            // raises returns early at the equality check. The first view is therefore made visible
            // explicitly on the next line.
            reportComboBox.SelectedIndex = selectedIndex = 0;
            reports[reportComboBox.SelectedIndex].Visible = true;
            CornerRadius = 20;
            Position();
        }
        public override miroTor.LmPage.PageType IsPage { get { return miroTor.LmPage.PageType.CustLicReports; } }
        // layOUT reports
        void Position()
        {
            // With spacing 8, the label and combo box sit at y 8, and filterLabel starts 32 pixels
            // right of the combo box. Each view starts at (8, 32), is client width − 16 wide and
            // client height − 40 high, which leaves an 8-pixel margin at the right and bottom.
            int spacing = Launcher.Startup2.GetAppState().GetTheme().Spacing;
            reportLabel.Left = spacing;
            reportLabel.Top = spacing;
            reportComboBox.Top = spacing;
            reportComboBox.Left = reportLabel.Right + spacing;
            filterLabel.Top = spacing;
            filterLabel.Left = reportComboBox.Right + 4 * spacing;
            for (int i = 0; i < reports.Count; i++)
            {
                reports[i].Left = spacing;
                reports[i].Top = 4 * spacing;
                reports[i].Width = this.ClientSize.Width - 2 * spacing;
                reports[i].Height = this.ClientSize.Height - 5 * spacing;
            }
        }
        private void ReportsPage_SizeChanged(object sender, System.EventArgs e)
        {
            Position();
        }
        internal override void DoUpdate()
        {
            // Only the visible view is prepared here; the others are prepared when they are next
            // selected.
            for (int i = 0; i < reports.Count; i++)
                reports[i].SetReportData(Source);
            reports[selectedIndex].PrepareReport();

        }
        /// <summary>
        /// This re-evaluates the filter indicator for the view currently selected in the combo box.
        /// </summary>
        internal void RefreshStatusVisibility() { filterLabel.Visible = reports[reportComboBox.SelectedIndex].IsFilterActive(); }
        private void reportComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Events from any other sender, and re-selection of the entry already shown, change
            // nothing.
            if (!reportComboBox.Equals(sender)) return;
            if (selectedIndex == reportComboBox.SelectedIndex) return;
            // The new view is prepared and shown before the old one is hidden. selectedIndex is
            // updated last, so at this point it still points to the view being hidden.
            reports[reportComboBox.SelectedIndex].PrepareReport();
            reports[reportComboBox.SelectedIndex].Visible = true;
            reports[selectedIndex].Visible = false;
            selectedIndex = reportComboBox.SelectedIndex;
            filterLabel.Visible = reports[reportComboBox.SelectedIndex].IsFilterActive();
        }
        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// DropDownList lets the user choose only existing entries, which keeps SelectedIndex
        /// inside the bounds of reports. The BackColor set here is replaced by the theme colour in
        /// the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportsPage));
            this.reportComboBox = new System.Windows.Forms.ComboBox();
            this.reportLabel = new Labels.StyledLabel();
            this.filterLabel = new Labels.StyledLabel();
            this.SuspendLayout();
            //
            // reportComboBox
            //
            this.reportComboBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(170)))));
            this.reportComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.reportComboBox, ResourceStrings.StringTable.GetString(32154));
            this.reportComboBox.FormattingEnabled = true;
            this.reportComboBox.Name = ResourceStrings.StringTable.GetString(32154);
            this.reportComboBox.SelectedIndexChanged += new System.EventHandler(this.reportComboBox_SelectedIndexChanged);
            //
            // reportLabel
            //
            resources.ApplyResources(this.reportLabel, ResourceStrings.StringTable.GetString(32172));
            this.reportLabel.Name = ResourceStrings.StringTable.GetString(32172);
            //
            // filterLabel
            //
            resources.ApplyResources(this.filterLabel, ResourceStrings.StringTable.GetString(32208));
            this.filterLabel.ForeColor = System.Drawing.Color.Green;
            this.filterLabel.Name = ResourceStrings.StringTable.GetString(32208);
            //
            // ReportsPage
            //
            resources.ApplyResources(this, ResourceStrings.StringTable.GetString(24858));
            this.Controls.Add(this.filterLabel);
            this.Controls.Add(this.reportLabel);
            this.Controls.Add(this.reportComboBox);
            this.Name = ResourceStrings.StringTable.GetString(32248);
            this.SizeChanged += new System.EventHandler(this.ReportsPage_SizeChanged);
            this.ResumeLayout(false);
        }
        #endregion Dispose
    }
}
