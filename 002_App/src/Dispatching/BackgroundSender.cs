/*
 * Shows expiry notices in a MainForm that runs modally on its own worker thread, behind the IQueue
 * interface. AddRange copies the notices and either starts a worker running SendLoop or refreshes
 * the rows of a form that a live worker already has open. SendLoop creates, sizes and fills the
 * form, blocks in ShowDialog, then clears both shared fields. Clear asks the open form to close
 * and polls until SendLoop has cleared mainForm.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using ExpiryReminders;
using ServiceMonitor;
using Queue;

namespace Dispatching
{
    class BackgroundSender : IQueue
    {
        /// <summary>
        /// Set by SendLoop and reset to null after the dialog closes; other threads poll it.
        /// </summary>
        private object mainForm;  // MainForm实例
        private object workerThread;  // 工作线程

        internal BackgroundSender() : base() { mainForm = null; workerThread = null; }

        void IQueue.Clear()
        {
            Closer();
        }

        // 获取窗口中当前的行数
        int IQueue.GetCount()
        {
            return GetRowCount();
        }

        void IQueue.AddRange(List<ExpiryNotice> data)
        {
            ProcessData(data);
        }

        // 关闭窗口，并等待工作线程释放窗口
        private void Closer()
        {
            BeginCriticalSection();
            try
            {
                if (mainForm != null)
                {
                    CloseConnection(mainForm);
                    // SendLoop nulls mainForm only after ShowDialog returns, so this wait ends
                    // once the dialog is fully closed.
                    while (mainForm != null)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            finally
            {
                Thread.EndCriticalRegion();
            }
        }

        // 数据处理 - 启动工作线程显示窗口，或刷新已打开的窗口
        private void ProcessData(List<ExpiryNotice> data)
        {
            if (data != null && data.Count > 0)
            {
                // A private copy, so later changes to the caller's list do not reach the worker or
                // the form.
                List<ExpiryNotice> list = new List<ExpiryNotice>();
                list.AddRange(data);
                Thread.BeginCriticalRegion();
                try
                {
                    try
                    {
                        Thread worker = (Thread)workerThread;
                        // A worker that never started or has stopped is replaced; any other state
                        // counts as still busy.
                        if (worker == null || (worker.ThreadState & (ThreadState.Unstarted | ThreadState.Stopped)) != 0)
                        {
                            workerThread = new Thread(SendLoop);
                            ((Thread)workerThread).Start(list);
                            Thread.Sleep(100);
                        }
                        else
                        {
                            // Waits until the running worker has created the window or has finished.
                            while (mainForm == null && worker.IsAlive)
                            {
                                Thread.Sleep(10);
                            }
                            // Non-null means the worker has its form open, so the rows go there
                            // instead of to a second window.
                            MainForm form = (MainForm)mainForm;
                            if (form != null)
                            {
                                form.RefreshServices(list);
                            }
                            else
                            {
                                // The worker ended without leaving a form, so a fresh worker takes
                                // the list.
                                workerThread = new Thread(SendLoop);
                                ((Thread)workerThread).Start(list);
                                Thread.Sleep(100);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    Thread.EndCriticalRegion();
                }
            }
        }

        // 获取窗口中的行数
        private int GetRowCount()
        {
            // With no window open mainForm is null and the count is zero.
            MainForm form = (MainForm)mainForm;
            return form == null ? 0 : form.CountServiceRows();
        }

        // 工作线程：
        // 1. 创建MainForm实例
        // 2. 填充数据并以模态方式显示窗口
        // 3. 窗口关闭后释放线程和窗口
        internal void SendLoop(object state)
        {
            List<ExpiryNotice> list = state as List<ExpiryNotice>;
            if (list != null && list.Count > 0)
            {
                // A form still held in mainForm is reused; only a new form gets PendingResize.
                if (mainForm == null)
                {
                    mainForm = new MainForm();
                    ((MainForm)mainForm).PendingResize = true;
                }
                // Grid height follows the notice count, e.g. 3 notices give UpdateGridHeight(3)
                // before those 3 rows are filled.
                ApplyWait(mainForm, CountItems(list));
                ((MainForm)mainForm).FillServiceRows(list);
                // Blocks this worker until the dialog closes, by the user or by RequestClose from
                // Closer.
                ShowDialogForm(mainForm);
                // Clearing both fields lets Closer's wait finish and lets ProcessData start a new
                // worker.
                workerThread = null;
                mainForm = null;
            }
        }

        internal static void BeginCriticalSection() => Thread.BeginCriticalRegion();

        internal static void CloseConnection(object obj)
        {
            ((MainForm)obj).RequestClose();
        }

        internal static int CountItems(object obj)
        {
            return ((List<ExpiryNotice>)obj).Count;
        }

        internal static void ApplyWait(object obj, int num)
        {
            ((MainForm)obj).UpdateGridHeight(num);
        }

        internal static DialogResult ShowDialogForm(object obj)
        {
            return ((Form)obj).ShowDialog();
        }
    }
}
