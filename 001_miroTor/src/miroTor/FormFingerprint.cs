/*
 * Dialog that hosts an LmPage_FingerPrintData page built from the LicenceActivator passed in,
 * sized to fill the client area. The page is added after InitializeComponent, is refreshed through
 * DoUpdate when the form loads, and is resized on every SizeChanged.
 */
using System;
using System.Windows.Forms;

namespace miroTor {
    public class FormFingerprint : Form {
        private LmPage_FingerPrintData fingerprintPage;

        private LicenceActivation.LicenceActivator licenceActivator;

        private System.ComponentModel.IContainer components;

        internal FormFingerprint(LicenceActivation.LicenceActivator refLicOrder) {
            components = null;
            licenceActivator = refLicOrder;
            InitializeComponent();
            fingerprintPage = new LmPage_FingerPrintData(licenceActivator);
            fingerprintPage.Visible = true;
            this.Controls.Add(fingerprintPage);
            // Initial fit; later size changes are handled by FormFingerprint_SizeChanged.
            fingerprintPage.Size = ClientSize;
        }

        private void FormFingerprint_Load(object sender, EventArgs e) {
            // Load is raised when the form is first shown, after the constructor has created the
            // page.
            if (fingerprintPage != null) {
                fingerprintPage.DoUpdate();
            }
        }

        private void FormFingerprint_SizeChanged(object sender, EventArgs e) {
            if (fingerprintPage != null) {
                fingerprintPage.Size = ClientSize;
            }
        }

        private void linkLabelClose_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFingerprint));
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ClientSize = new System.Drawing.Size(614, 324);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(ResourceStrings.StringTable.GetString(27514))));
            this.MinimumSize = new System.Drawing.Size(625, 360);
            this.Name = ResourceStrings.StringTable.GetString(35134);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = ResourceStrings.StringTable.GetString(35168);
            this.Load += new System.EventHandler(this.FormFingerprint_Load);
            this.SizeChanged += new System.EventHandler(this.FormFingerprint_SizeChanged);
            this.ResumeLayout(false);
        }
    }
}
