using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using App.Config;
using App.Sessions;
using Fields;

namespace GU8JesOCrhnThQ4r3xP
{
    /// <summary>
    /// A notice that a session worker raises (after WindowWatch/WindowWatcher, its other
    /// version): the message is shown, and once its timed steps have run out the host program's
    /// main window is closed. Flush withdraws it.
    /// </summary>
    internal class PendingRequest
    {
        private WorkerSessionBase owner;
        private string message;
        private string title;
        private IClock clock;
        private List<ConfigField> fields;
        private System.Threading.Timer timer;

        internal PendingRequest(WorkerSessionBase owner, string message, string title, IClock clock)
        {
            this.owner = owner;
            this.message = message;
            // As in WindowWatcher, an empty title keeps the default one.
            this.title = title != "" ? title : Localization2.ResourceLookup.GetDefaultTitle();
            this.clock = clock;
            fields = new List<ConfigField>();
        }

        internal void SetFields(List<ConfigField> fields)
        {
            this.fields = fields;
        }

        internal void Submit() => Start();

        /// <summary>Shows the notice and closes the host after the sum of the steps; a running notice is left as it is.</summary>
        internal void Start()
        {
            if (timer != null)
                return;
            TimeSpan total = TimeSpan.Zero;
            foreach (ConfigField field in fields)
                total += field.Span;
            timer = new System.Threading.Timer(CloseHost, null, total, Timeout.InfiniteTimeSpan);
            new Thread(() => MessageBox.Show(message, title)) { IsBackground = true }.Start();
        }

        internal void Flush()
        {
            timer?.Dispose();
            timer = null;
        }

        private void CloseHost(object state)
        {
            Process.GetCurrentProcess().CloseMainWindow();
        }
    }
}
