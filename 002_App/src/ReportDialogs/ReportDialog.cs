using System.Windows.Forms;

namespace ReportDialogs
{
    /// <summary>The window shown while ReportRunner scans for dongles; its texts are hidden, so it is blank.</summary>
    internal class ReportDialog : Form
    {
        internal ReportDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>Closes the dialog from any thread.</summary>
        internal void WMtTSc38IP()
        {
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(Close));
        }
    }
}
