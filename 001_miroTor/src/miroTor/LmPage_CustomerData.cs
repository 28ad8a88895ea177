namespace miroTor
{
    using System;
    using System.Windows.Forms;
    using Launcher;
    using LicenceActivation;

    /// <summary>
    /// Customer data page (CustData): name, company and e-mail address of the user. Each edit is
    /// checked by LicenceActivator.ValidateProductKey, whose result names the first missing field.
    /// </summary>
    internal class LmPage_CustomerData : LmPage
    {
        private LicenceActivator activation;
        private Label nameLabel;
        private Label companyLabel;
        private Label emailLabel;
        private TextBox nameBox;
        private TextBox companyBox;
        private TextBox emailBox;
        private Label messageLabel;

        /// <summary>
        /// The activator is the wizard's own instance, so every edit on this page goes straight
        /// into it.
        /// </summary>
        internal LmPage_CustomerData(LicenceActivator e)
        {
            activation = e;
            nameLabel = CreateLabel(Properties.Resources.TableColmText_Name);
            companyLabel = CreateLabel(Properties.Resources.TableColmText_Company);
            emailLabel = CreateLabel(Properties.Resources.TableColmText_Email);
            nameBox = CreateTextBox();
            companyBox = CreateTextBox();
            emailBox = CreateTextBox();
            messageLabel = CreateLabel("");
            messageLabel.ForeColor = Startup2.GetAppState().GetStyle().GetWarningColor();
            CornerRadius = 20;
            this.ClientSizeChanged += new EventHandler(OnClientSizeChanged);
            LayoutControls();
        }

        public override PageType IsPage
        {
            get { return PageType.CustData; }
        }

        private Label CreateLabel(string text)
        {
            Label label = new Label();
            label.BackColor = System.Drawing.Color.Transparent;
            label.ForeColor = Startup2.GetAppState().GetStyle().GetForeColor();
            label.Font = Startup2.GetAppState().GetStyle().GetFont();
            label.Text = text;
            this.Controls.Add(label);
            return label;
        }

        private TextBox CreateTextBox()
        {
            TextBox box = new TextBox();
            box.TextChanged += new EventHandler(OnTextChanged);
            this.Controls.Add(box);
            return box;
        }

        /// <summary>
        /// Shows the values the activator holds, for example those stored with the product key.
        /// </summary>
        internal override void DoUpdate()
        {
            nameBox.Text = activation.UserName;
            companyBox.Text = activation.UserCompany;
            emailBox.Text = activation.UserEmail;
            Validate();
        }

        /// <summary>
        /// All three boxes are copied on any edit, so the activator always holds the full contents
        /// of the boxes.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            activation.UserName = nameBox.Text;
            activation.UserCompany = companyBox.Text;
            activation.UserEmail = emailBox.Text;
            Validate();
            // The wizard is notified after validation, so its buttons see the activator's current
            // values.
            NotifyWizard();
        }

        /// <summary>
        /// The new modifier hides Control.Validate, and calls from inside this class reach this
        /// method.
        /// </summary>
        private new void Validate()
        {
            // Only the first failing field is shown. Every other result, success included, clears
            // the message.
            switch (activation.ValidateProductKey())
            {
                case LicenceActivator.KeyValidationResult.MissingUserName:
                    messageLabel.Text = Properties.Resources.CostumDataMsgText_Name;
                    break;
                case LicenceActivator.KeyValidationResult.MissingCompany:
                    messageLabel.Text = Properties.Resources.CostumDataMsgText_Company;
                    break;
                case LicenceActivator.KeyValidationResult.InvalidEmail:
                    messageLabel.Text = Properties.Resources.CostumDataMsgText_Email;
                    break;
                default:
                    messageLabel.Text = "";
                    break;
            }
        }

        private void LayoutControls()
        {
            int margin = Startup2.GetAppState().GetStyle().TextMargin;
            int top = margin;
            Label[] labels = { nameLabel, companyLabel, emailLabel };
            TextBox[] boxes = { nameBox, companyBox, emailBox };
            for (int i = 0; i < labels.Length; i++)
            {
                // Labels are 150 wide and boxes start at 160, which leaves a 10-pixel gap. For
                // example, width 600 with margin 10 gives boxes 600 - 20 - 160 = 420 wide.
                labels[i].SetBounds(margin, top, 150, boxes[i].Height);
                // Boxes never get narrower than 100, even when that makes them wider than the
                // page.
                boxes[i].SetBounds(margin + 160, top, Math.Max(100, ClientSize.Width - 2 * margin - 160), boxes[i].Height);
                top += boxes[i].Height + margin;
            }
            // The message area is three text-box heights tall, which leaves room for a wrapped
            // warning.
            messageLabel.SetBounds(margin, top, Math.Max(100, ClientSize.Width - 2 * margin), 3 * nameBox.Height);
        }

        private void OnClientSizeChanged(object sender, EventArgs e)
        {
            LayoutControls();
        }
    }
}
