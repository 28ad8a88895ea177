/*
 * A base class for wizard pages. Subclasses report their PageType through IsPage, which returns
 * Empty here, and override DoUpdate, DoUpdatePage and CanSwitch; the defaults do nothing or allow
 * switching. A new page starts hidden, with Index -1 and no wizard callback. Once a callback is
 * set, NotifyWizard asks the wizard to update its controls; with no callback it does nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace miroTor
{
    /// <summary>
    /// Summary description for LmPage.
    /// </summary>
    public class LmPage : LmUserControlBase
    {
        internal DateTime LastUpdated;
        private System.ComponentModel.IContainer components;
        #region constructorEtc
        /// <summary>
        /// Each member has an explicit value, so reordering the list does not change the numbers.
        /// </summary>
        public enum PageType
        {
            LoadActivationFile = 0,
            ActInfoFirst = 1,
            CustData = 2,
            SerialNo = 3,
            ReqProd = 4,
            AvLic = 5,
            Fp = 6,
            ReqLic = 7,
            Res = 8,
            CustLicKeys = 9,
            WebCall = 10,
            CustLicReports = 11,
            SaveActivationFile = 12,
            LoadDeactivationFile = 13,
            DeactivationLicenses = 14,
            DeactivationResults = 15,
            DeactInfoFirst = 16,
            SelectProd = 17,
            Empty = 18
        }

        private IWizardCB m_IWizardCB;

        public IWizardCB IWizardCB
        {
            get { return m_IWizardCB; }
            set { m_IWizardCB = value; }
        }
        int m_nIndex;
        public int Index
        {
            get { return m_nIndex; }
            set { m_nIndex = value; }
        }

        public LmPage()
        {
            #region MyRegion
            components = null;

            // Tick 0 is the earliest possible DateTime, so any real update time compares as later.
            LastUpdated = new DateTime(0);

            m_nIndex = -1;
            m_IWizardCB = null;

            // InitializeComponent then replaces this container with a new one and hides the page,
            // so a new page stays invisible until it is shown.
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            InitializeComponent();



            #endregion
        }
        #endregion

        #region PageProperties

        public virtual PageType IsPage
        {
            get { return PageType.Empty; }
        }
        #endregion

        #region Methods

        private void InitializeComponent()
        {
            this.Visible = false;
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }


        internal void NotifyWizard()
        {
            if (m_IWizardCB != null)
            {
                m_IWizardCB.UpdateWizardControls();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Update
        /// <summary>
        /// These are default hooks: both update methods do nothing, and CanSwitch returns true
        /// unless it is overridden.
        /// </summary>
        internal virtual void DoUpdate()
        {

        }

        internal virtual void DoUpdatePage()
        {
        }

        internal virtual bool CanSwitch()
        {
            return true;
        }
        #endregion
    }
}
