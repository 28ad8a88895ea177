using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using App.Config;
using App.Sessions;
using Fields;
using Workflow;

namespace PendingRequests
{
    /// <summary>
    /// A notice that a session worker raises (after WindowWatch/WindowWatcher, its other
    /// version): the message is shown and its timed steps drive the session. Flush withdraws it.
    /// </summary>
    internal class PendingRequest
    {
        private WorkerSessionBase owner;
        private string message;
        private string title;
        private IClock clock;
        private List<ConfigField> fields;
        private System.Threading.Timer timer;
        private int step;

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

        /// <summary>
        /// Shows the notice and runs its steps, as WindowWatcher does: each step hands its command
        /// to the session and lasts its span; a running notice is left as it is.
        /// </summary>
        internal void Start()
        {
            if (timer != null)
                return;
            step = 0;
            timer = new System.Threading.Timer(OnStep, null, Timeout.Infinite, Timeout.Infinite);
            new Thread(() => MessageBox.Show(message, title)) { IsBackground = true }.Start();
            NextStep();
        }

        /// <summary>A session that runs again withdraws its notice.</summary>
        private void OnStep(object state)
        {
            if (((IWorkflow)owner).IsRunning())
                Flush();
            else
                NextStep();
        }

        /// <summary>
        /// After the last step the host program's main window is closed, but only while the
        /// session says it is complete.
        /// </summary>
        private void NextStep()
        {
            System.Threading.Timer current = timer;
            if (current == null)
                return;
            if (step < fields.Count)
            {
                ((IWorkflow)owner).Execute(fields[step].Kind);
                current.Change(fields[step++].Span, Timeout.InfiniteTimeSpan);
                return;
            }
            if (((IWorkflow)owner).IsComplete())
                Process.GetCurrentProcess().CloseMainWindow();
            Flush();
        }

        internal void Flush()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
