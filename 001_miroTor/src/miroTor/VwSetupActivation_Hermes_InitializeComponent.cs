/*
 * Creates the view's designer-laid controls: an activation panel holding the activation and demo
 * links with arrow images, the network and internet state controls, and a continue panel with its
 * link and arrow. It wires the link clicks, Load and SizeChanged to handlers in the view's other
 * partial file; SetControlPositions later replaces the positions set here.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GradientControls;
using StyledLinks;

namespace miroTor
{
    public partial class VwSetupActivation : ViewBase
    {
        #region " Windows Form Designer generated code "

        /// <summary>
        /// Disposes components only on explicit disposal and only when it is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!(components == null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // Required by the Windows Form Designer
        private IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        
        private void InitializeComponent()
        {
            this.activationPanel = new GradientControls.GradientPanel();
            this.demoArrow = new System.Windows.Forms.PictureBox();
            this.activationArrow = new System.Windows.Forms.PictureBox();
            this.demoLink = new StyledLinks.HyperlinkLabel();
            this.activationLink = new StyledLinks.HyperlinkLabel();
            this.inetStateControl = new LmStateInetControl();
            this.networkStateControl = new LmStateNwControl();
            this.continuePanel = new GradientControls.GradientPanel();
            this.continueArrow = new System.Windows.Forms.PictureBox();
            this.continueLink = new StyledLinks.HyperlinkLabel();
            this.activationPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.demoArrow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.activationArrow)).BeginInit();
            this.continuePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.continueArrow)).BeginInit();
            this.SuspendLayout();
            // 
            // activationPanel
            // 
            this.activationPanel.BackColor = System.Drawing.Color.Transparent;
            this.activationPanel.Controls.Add(this.demoArrow);
            this.activationPanel.Controls.Add(this.activationArrow);
            this.activationPanel.Controls.Add(this.demoLink);
            this.activationPanel.Controls.Add(this.activationLink);
            this.activationPanel.Location = new System.Drawing.Point(10, 25);
            this.activationPanel.Name = "activationPanel";
            this.activationPanel.Size = new System.Drawing.Size(208, 63);
            this.activationPanel.TabIndex = 3;
            // 
            // demoArrow
            // 
            this.demoArrow.BackColor = System.Drawing.Color.Transparent;
            this.demoArrow.Image = global::miroTor.Properties.Resources.navigate_right;
            this.demoArrow.Location = new System.Drawing.Point(15, 36);
            this.demoArrow.Name = "demoArrow";
            this.demoArrow.Size = new System.Drawing.Size(16, 16);
            this.demoArrow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.demoArrow.TabIndex = 4;
            this.demoArrow.TabStop = false;
            // 
            // activationArrow
            // 
            this.activationArrow.BackColor = System.Drawing.Color.Transparent;
            this.activationArrow.Image = global::miroTor.Properties.Resources.navigate_right;
            this.activationArrow.Location = new System.Drawing.Point(15, 11);
            this.activationArrow.Name = "activationArrow";
            this.activationArrow.Size = new System.Drawing.Size(16, 16);
            this.activationArrow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.activationArrow.TabIndex = 3;
            this.activationArrow.TabStop = false;
            // 
            // demoLink
            // 
            this.demoLink.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            this.demoLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.demoLink.BackColor = System.Drawing.Color.Transparent;
            this.demoLink.DisabledLinkColor = System.Drawing.Color.FromArgb(160, 160, 160);
            this.demoLink.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.demoLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.demoLink.LinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            this.demoLink.Location = new System.Drawing.Point(52, 33);
            this.demoLink.Name = "demoLink";
            this.demoLink.Padding = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.demoLink.Size = new System.Drawing.Size(135, 23);
            this.demoLink.TabIndex = 2;
            this.demoLink.TabStop = true;
            this.demoLink.Text = "Freeware/Demo Site";
            this.demoLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.demoLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.DemoLink_LinkClicked);
            // 
            // activationLink
            // 
            this.activationLink.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            this.activationLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.activationLink.BackColor = System.Drawing.Color.Transparent;
            this.activationLink.DisabledLinkColor = System.Drawing.Color.FromArgb(160, 160, 160);
            this.activationLink.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.activationLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.activationLink.LinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            this.activationLink.Location = new System.Drawing.Point(52, 8);
            this.activationLink.Name = "activationLink";
            this.activationLink.Padding = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.activationLink.Size = new System.Drawing.Size(117, 23);
            this.activationLink.TabIndex = 1;
            this.activationLink.TabStop = true;
            this.activationLink.Text = "Basic Activation";
            this.activationLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.activationLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ActivationLink_LinkClicked);
            // 
            // inetStateControl
            // 
            this.inetStateControl.Location = new System.Drawing.Point(568, 304);
            this.inetStateControl.Name = "inetStateControl";
            this.inetStateControl.Size = new System.Drawing.Size(225, 62);
            this.inetStateControl.TabIndex = 6;
            // 
            // networkStateControl
            // 
            this.networkStateControl.Location = new System.Drawing.Point(568, 225);
            this.networkStateControl.Name = "networkStateControl";
            this.networkStateControl.Size = new System.Drawing.Size(225, 62);
            this.networkStateControl.TabIndex = 5;
            // 
            // continuePanel
            // 
            this.continuePanel.BackColor = System.Drawing.Color.Transparent;
            this.continuePanel.Controls.Add(this.continueArrow);
            this.continuePanel.Controls.Add(this.continueLink);
            this.continuePanel.Location = new System.Drawing.Point(568, 395);
            this.continuePanel.Name = "continuePanel";
            this.continuePanel.Size = new System.Drawing.Size(225, 55);
            this.continuePanel.TabIndex = 8;
            // 
            // continueArrow
            // 
            this.continueArrow.BackColor = System.Drawing.Color.Transparent;
            this.continueArrow.Image = global::miroTor.Properties.Resources.navigate_right;
            this.continueArrow.Location = new System.Drawing.Point(0, 6);
            this.continueArrow.Name = "continueArrow";
            this.continueArrow.Size = new System.Drawing.Size(16, 16);
            this.continueArrow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.continueArrow.TabIndex = 3;
            this.continueArrow.TabStop = false;
            // 
            // continueLink
            // 
            this.continueLink.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            this.continueLink.AutoSize = true;
            this.continueLink.BackColor = System.Drawing.Color.Transparent;
            this.continueLink.DisabledLinkColor = System.Drawing.Color.FromArgb(160, 160, 160);
            this.continueLink.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.continueLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.continueLink.LinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            this.continueLink.Location = new System.Drawing.Point(49, 20);
            this.continueLink.Name = "continueLink";
            this.continueLink.Padding = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.continueLink.Size = new System.Drawing.Size(88, 20);
            this.continueLink.TabIndex = 0;
            this.continueLink.TabStop = true;
            this.continueLink.Text = "Continue &>>";
            this.continueLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.continueLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ContinueLink_LinkClicked);
            // 
            // VwSetupActivation_Hermes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.inetStateControl);
            this.Controls.Add(this.continuePanel);
            this.Controls.Add(this.networkStateControl);
            this.Controls.Add(this.activationPanel);
            this.Name = "VwSetupActivation_Hermes";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(936, 463);
            this.Load += new System.EventHandler(this.VwSetupActivation_Load);
            this.SizeChanged += new System.EventHandler(this.VwSetupActivation_SizeChanged);
            this.activationPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.demoArrow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.activationArrow)).EndInit();
            this.continuePanel.ResumeLayout(false);
            this.continuePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.continueArrow)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        
        private GradientControls.GradientPanel activationPanel;
        private StyledLinks.HyperlinkLabel activationLink;
        private LmStateNwControl networkStateControl;
        private LmStateInetControl inetStateControl;
        private StyledLinks.HyperlinkLabel demoLink;
        private System.Windows.Forms.PictureBox demoArrow;
        private System.Windows.Forms.PictureBox activationArrow;
        private GradientControls.GradientPanel continuePanel;
        private StyledLinks.HyperlinkLabel continueLink;
        private System.Windows.Forms.PictureBox continueArrow;
    }
}
