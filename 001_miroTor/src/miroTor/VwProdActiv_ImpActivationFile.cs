/*
 * A WinForms view lets the user pick an XML licence file, checks it, and shows the result in a
 * label. The constructor creates the controls, applies colours and fonts from the shared app
 * style, then lays the controls out. The same layout routine runs again on every size change.
 * Choosing a file saves its folder under a licence-store key, so the next dialog can start there.
 * A LicenceActivator check then decides the message shown and the state of the file name box.
 */
namespace miroTor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using talveNia;
    using LicenceActivation;
    using Messaging;

    public class VwProdActiv_ImpActivationFile : ViewBase
	{
        private IContainer components = null;
        private GradientControls.GradientPanel doneBar1;
        private CenteredLabels.CenteredLabel ukAppOKBtn1;
        private BorderlessPanels.BorderlessPanel ukApplicationTitle1;
        private Label label1;
        private CaptionLabels.CaptionLabel ukDescription1;
        private  StyledLinks.HyperlinkLabel LicInfobtn;
        private TextBoxes.StyledTextBox tBxFileName;
        private Labels.StyledLabel lblFile;

		/// <summary>
		/// InitializeComponent must run before UkViewInitialize and ukViewResize, because both of
		/// them use controls that it creates.
		/// </summary>
		internal VwProdActiv_ImpActivationFile() : base(ViewBase.View.VwActivationWithoutWeb_ImportActivationFile)
		{
			Startup.AppBootstrap.Initialize();
			this.components = null;
			base.Visible = false;

			this.InitializeComponent();

			this.UkViewInitialize();

			this.ukViewResize();
        }

        private void UkViewInitialize()
        {
			//label1
            this.label1.ForeColor = Launcher.Startup2.GetAppState().GetStyle().GetTextColor();
            this.label1.Font = Launcher.Startup2.GetAppState().GetStyle().GetTextFont();


			// textBox
            tBxFileName.BackColor = Launcher.Startup2.GetAppState().GetStyle().GetTextBoxColor();

            this.ukDescription1.SetLineCount(2);
			this.ukDescription1.SetAlignment(ContentAlignment.BottomLeft);
			this.ukDescription1.Text = miroTor.Properties.Resources.DescText_ImpActFile;

            this.tBxFileName.SetActiveState(false);

			//LicInfoBtn
            if (Launcher.Startup2.GetProductManager().GetCoreService().State != 0)
			{
				this.LicInfobtn.Enabled = false;
			}
			else
			{
				this.LicInfobtn.Enabled = true;
			}

			doneBar1.UseGradient = false;
			doneBar1.GradientAngle = 0x14;
			ukApplicationTitle1.GradientAngle = 0;
		}

        /// <summary>
        /// All positions come from the style Spacing num. For example, with a client width of 400
        /// and num 10, doneBar1 spans x 10 to 390 and is 5 high.
        /// </summary>
        private void ukViewResize()
        {
            int num = Launcher.Startup2.GetAppState().GetStyle().Spacing;

			this.ukAppOKBtn1.Left = (this.ClientSize.Width / 2) - (this.ukAppOKBtn1.Size.Width / 2);
			this.ukAppOKBtn1.Top = num;

            this.doneBar1.Top = Launcher.Startup2.GetAppState().GetStyle().GetMargin();
            this.doneBar1.Left = num;
            this.doneBar1.Width = this.ClientSize.Width - (2 * num);
            this.doneBar1.Height = num / 2;

            // Controls are stacked in order: description below the bar, panel below the
            // description, label1 below the panel. Each Top therefore needs the Bottom already set
            // above it.
            this.ukDescription1.Top = this.doneBar1.Bottom;
			this.ukDescription1.Left = 2 * num;
			this.ukDescription1.Width = this.ClientSize.Width - (4 * num);

            this.ukApplicationTitle1.Left = 2 * num;
            this.ukApplicationTitle1.Width = this.ClientSize.Width - (4 * num);
            this.ukApplicationTitle1.Top = this.ukDescription1.Bottom + num;

            // lblFile and tBxFileName sit inside ukApplicationTitle1, so these Top values are
            // relative to that panel.
            this.lblFile.Top = 10;
            this.tBxFileName.Top = 10;
            this.tBxFileName.Width = this.ukApplicationTitle1.Width - num - this.tBxFileName.Left;

			this.LicInfobtn.Left = this.ClientSize.Width - this.LicInfobtn.Width - num;
			// The link's bottom edge lines up with the bottom of the description.
			this.LicInfobtn.Top = this.ukDescription1.Bottom - this.LicInfobtn.Height;

			// This overrides the width set earlier, to leave room for the link. With width 400,
			// num 20 for left, num 10 and link width 80, the result is 400 - 20 - 80 - 20 - 25 =
			// 255.
			this.ukDescription1.Width = this.ClientSize.Width - this.ukDescription1.Left - this.LicInfobtn.Width - (2 * num) - 25;

			//label
            this.label1.Left = 2 * num;
			this.label1.Width = this.ClientSize.Width - (4 * num);
			this.label1.Top = this.ukApplicationTitle1.Bottom + 35;

            // label1 fills the remaining height, down to 2 * num above the bottom edge.
            this.label1.Height = this.ClientSize.Height - this.label1.Top - 2 * num;
        }

        private void onWndResize(object sender, EventArgs e)
        {
			this.ukViewResize();
        }

        private void LicInfobtn_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
			// str holds the error message for the label, and flag records whether validation
			// succeeded.
			string str = "";
			bool flag = true;

			this.label1.Text = "";

			List<string> keys = new List<string>();
			keys.Add(LicenceStore.LicenceStorage.ExpLicInfo);

			string text = LicenceStore.LicenceStorage.GetAttributeValue(keys, LicenceStore.LicenceStorage.Path);
			System.Windows.Forms.OpenFileDialog openFileDialog = new OpenFileDialog();

			int major = Environment.OSVersion.Version.Major;
            int minor = Environment.OSVersion.Version.Minor;

			// For Windows version 6.1 or later (for example 6.1 or 10.0), the old-style dialog is
			// used. Version 6.0 keeps the default.
			if (major > 6 || (major == 6 && !(minor < 1)))
			{
				openFileDialog.AutoUpgradeEnabled = false;
			}
			// The remembered folder is used only when it is non-empty and still exists.
			if (text.Length > 0)
			{
				if (System.IO.Directory.Exists(text))
				{
					openFileDialog.InitialDirectory = text;
				}
			}
			openFileDialog.FileName = "";

			openFileDialog.Filter = "LicInfo (*.xml)|*.xml|All Files (*.*)|*.*";
			openFileDialog.FilterIndex = 1;
			openFileDialog.RestoreDirectory = true;

			if (openFileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			// The folder is stored before validation, so it is remembered even when the file fails
			// the check.
			LicenceStore.LicenceStorage.SetAttributeValue(keys, LicenceStore.LicenceStorage.Path, System.IO.Path.GetDirectoryName(openFileDialog.FileName));
			this.tBxFileName.Text = openFileDialog.FileName;
			try
			{
				// Any exception from validation counts as failure. Its message goes to label1, and
				// the file name box is cleared.
				LicenceActivator activator = new LicenceActivator(Launcher.Startup2.GetLogger(), false);
				activator.ValidateLicenceFile(openFileDialog.FileName);
			}
			catch (Exception ex)
			{
				flag = false;
				this.tBxFileName.Text = "";
				this.tBxFileName.SetActiveState(false);
				str = ex.Message;

			}
			openFileDialog.Dispose();

			if (flag)
			{
				this.label1.Text = miroTor.Properties.Resources.WebActMsgText_ResultAct;
                this.tBxFileName.SetActiveState(true);
			}
			else
			{
				this.label1.Text = str;
                this.tBxFileName.SetActiveState(false);
			}


		}

        internal override void DoUpdate()
        {
            // When startup info reports the feature as disabled, the link is turned off and an
            // error message is sent to the main view.
            if (!Launcher.Startup2.GetStartupInfo().IsEnabled())
            {
                this.LicInfobtn.Enabled = false;
                Launcher.Startup2.GetMainView().ShowMessage(miroTor.Properties.Resources.ErrMsg_LicenceFile, MessageDestination.Default);
            }
            else
            {
                this.LicInfobtn.Enabled = true;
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
        /// Text and positions come from the form's resources. The LinkClicked and SizeChanged
        /// handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VwProdActiv_ImpActivationFile));
            this.doneBar1 = new GradientControls.GradientPanel();
            this.LicInfobtn = new StyledLinks.HyperlinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.ukDescription1 = new CaptionLabels.CaptionLabel();
            this.ukApplicationTitle1 = new BorderlessPanels.BorderlessPanel();
            this.tBxFileName = new TextBoxes.StyledTextBox();
            this.lblFile = new Labels.StyledLabel();
            this.ukAppOKBtn1 = new CenteredLabels.CenteredLabel();
            this.ukApplicationTitle1.SuspendLayout();
            this.SuspendLayout();
            // 
            // doneBar1
            // 
            this.doneBar1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.doneBar1, "doneBar1");
            this.doneBar1.Name = "doneBar1";
            // 
            // LicInfobtn
            // 
            this.LicInfobtn.ActiveLinkColor = System.Drawing.Color.FromArgb(253,253,253);
            resources.ApplyResources(this.LicInfobtn, "LicInfobtn");
            this.LicInfobtn.BackColor = System.Drawing.Color.FromArgb(90, 90, 90);
            this.LicInfobtn.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.LicInfobtn.LinkColor = System.Drawing.Color.FromArgb(253, 253, 253);
            this.LicInfobtn.Name = "LicInfobtn";
            this.LicInfobtn.TabStop = true;
            this.LicInfobtn.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LicInfobtn_LinkClicked);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ukDescription1
            // 
            this.ukDescription1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ukDescription1, "ukDescription1");
            this.ukDescription1.ForeColor = System.Drawing.Color.FromArgb(0, 70, 135);
            this.ukDescription1.Name = "ukDescription1";
            // 
            // ukApplicationTitle1
            // 
            this.ukApplicationTitle1.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.ukApplicationTitle1.Controls.Add(this.tBxFileName);
            this.ukApplicationTitle1.Controls.Add(this.lblFile);
            resources.ApplyResources(this.ukApplicationTitle1, "ukApplicationTitle1");
            this.ukApplicationTitle1.Name = "ukApplicationTitle1";
            // 
            // tBxFileName
            // 
            this.tBxFileName.BackColor = System.Drawing.Color.FromArgb(255,255,255);          
            resources.ApplyResources(this.tBxFileName, "tBxFileName");
            this.tBxFileName.ForeColor = System.Drawing.Color.Black;
            this.tBxFileName.Name = "tBxFileName";
            this.tBxFileName.ReadOnly = true;
            // 
            // lblFile
            // 
            this.lblFile.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblFile, "lblFile");
            this.lblFile.ForeColor = System.Drawing.Color.Black;
            this.lblFile.Name = "lblFile";
            // 
            // ukAppOKBtn1
            // 
			resources.ApplyResources(this.ukAppOKBtn1, "ukAppOKBtn1");
			this.ukAppOKBtn1.BackColor = System.Drawing.Color.Transparent;
			this.ukAppOKBtn1.ForeColor = System.Drawing.Color.FromArgb(0, 70, 135);
			this.ukAppOKBtn1.Name = "ukAppOKBtn1";
			// 
			// VwProdActiv_ImpActivationFile
			//           
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.doneBar1);
			this.Controls.Add(this.LicInfobtn);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ukDescription1);
			this.Controls.Add(this.ukApplicationTitle1);
			this.Controls.Add(this.ukAppOKBtn1);
			this.Name = "VwProdActiv_ImpActivationFile";
			this.SizeChanged += new System.EventHandler(this.onWndResize);
			this.ukApplicationTitle1.ResumeLayout(false);
			this.ukApplicationTitle1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
