/*
 * Shows an About dialog whose version line is built from the assembly's own attributes plus a
 * process-bitness suffix, drawn over a themed gradient background. The constructor runs
 * InitializeComponent first so the label and panel exist. It then overwrites their designer
 * defaults: the label text comes from the version attribute and the panel colour from the current
 * theme. All painting of the form itself happens in OnPaintBackground, which fills the client area
 * with the gradient.
 */
using miroTor.Properties;
using Launcher;
using ResourceStrings;
using Startup;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace App.About
{
    internal class AboutForm : Form
    {
        private IContainer components;
        private Label versionLabel;
        private Panel infoPanel;
        private Button closeButton;

        public AboutForm()
        {
            AppBootstrap.Initialize();
            components = null;
            InitializeComponent();
            // Pressing Escape now triggers the close button, so the dialog can be dismissed from
            // the keyboard.
            CancelButton = closeButton;
            // Double buffering with all painting done in WM_PAINT stops the gradient from
            // flickering as it repaints. ResizeRedraw is then turned off, and each SetStyle is
            // followed by UpdateStyles so the change takes effect.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, value: true);
            UpdateStyles();
            SetStyle(ControlStyles.ResizeRedraw, value: false);
            UpdateStyles();
            string text = "";
            string text2 = "";
            try
            {
                Assembly assembly = Assembly.GetAssembly(GetType());
                object[] customAttributes = assembly.GetCustomAttributes(inherit: false);
                foreach (object obj in customAttributes)
                {
                    string name = obj.GetType().Name;
                    if (name.Equals(StringTable.Cjvtf0fWIq(36000)))
                    {
                        text = ((AssemblyFileVersionAttribute)obj).Version;
                        string[] array = text.Split('.');
                        text = array[0] + StringTable.Cjvtf0fWIq(28238) + array[1];
                        if (!array[2].Equals(StringTable.Cjvtf0fWIq(21834)))
                        {
                            text2 += array[2];
                        }
                    }
                }
            }
            catch
            {
            }
            // A non-empty third part selects the long format, which shows it; otherwise the short
            // format shows only major and minor.
            if (text2.Length > 0)
            {
                versionLabel.Text = string.Format(Resources.InfoDlgText_VersionLong, text, text2);
            }
            else
            {
                versionLabel.Text = string.Format(Resources.InfoDlgText_VersionShort, text);
            }
            // The suffix reflects the bitness of the running process, not of the operating system.
            if (Environment.Is64BitProcess)
            {
                versionLabel.Text += StringTable.Cjvtf0fWIq(36060);
            }
            else
            {
                versionLabel.Text += StringTable.Cjvtf0fWIq(36082);
            }
            // Replaces the fixed colour that InitializeComponent gave the panel with the theme's
            // card colour.
            infoPanel.BackColor = Startup2.GetAppState().GetThemeSettings().GetCardColor();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            Rectangle rect = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
            // LinearGradientBrush throws on an empty rectangle, so a zero-size client area skips
            // the fill.
            if (ClientSize.Width != 0 && ClientSize.Height != 0)
            {
                LinearGradientBrush brush = new LinearGradientBrush(rect, Startup2.GetAppState().GetThemeSettings().GetLightBlueColor(), Startup2.GetAppState().GetThemeSettings().GetDeepBlueColor(), LinearGradientMode.BackwardDiagonal);
                e.Graphics.FillRectangle(brush, 0, 0, ClientSize.Width, ClientSize.Height);
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each control takes its localised properties from the form's resources, keyed by the same
        /// table string that becomes its Name. Layout stays suspended until all controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(AboutForm));
            versionLabel = new Label();
            infoPanel = new Panel();
            closeButton = new Button();
            infoPanel.SuspendLayout();
            SuspendLayout();
            componentResourceManager.ApplyResources(versionLabel, StringTable.Cjvtf0fWIq(36104));
            versionLabel.Name = StringTable.Cjvtf0fWIq(36104);
            componentResourceManager.ApplyResources(infoPanel, StringTable.Cjvtf0fWIq(30416));
            infoPanel.BackColor = Color.FromArgb(253, 253, 217);
            infoPanel.BorderStyle = BorderStyle.FixedSingle;
            infoPanel.Controls.Add(versionLabel);
            infoPanel.Name = StringTable.Cjvtf0fWIq(30416);
            componentResourceManager.ApplyResources(closeButton, StringTable.Cjvtf0fWIq(36132));
            closeButton.Name = StringTable.Cjvtf0fWIq(36132);
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += CloseButton_Click;
            componentResourceManager.ApplyResources(this, StringTable.Cjvtf0fWIq(24858));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(closeButton);
            Controls.Add(infoPanel);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable.Cjvtf0fWIq(36146);
            SizeGripStyle = SizeGripStyle.Hide;
            infoPanel.ResumeLayout(performLayout: false);
            ResumeLayout(performLayout: false);
        }
    }
}
