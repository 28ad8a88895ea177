/*
 * Runs a four-step session state machine (Idle, Starting, Running, Stopping) around a timer
 * controller that is given HandleWorkerEvent as its handler. ChangeState records a requested
 * target under stateLock, then calls HandleWorkerEvent directly, so each request settles before
 * returning. Execute forwards display commands to the async invoker, and Refresh restarts the
 * timer, marks the session dirty and flushes any pending request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace App.Sessions
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading;
    using App.Config;
    using App.Configuration2;
    using ExpiryReminders;
    using PendingRequests;
    using TimerControl;
    using Workflow;
    using Logging;
    using Commands;

    abstract partial class WorkerSessionBase : IWorkflow
    {
        /// <summary>
        /// Active has the same value as Running, so either name matches the same state.
        /// </summary>
        internal enum ConnectionState { Idle, Starting, Running, Stopping, Active = Running }

        /// <summary>
        /// Guards state in HandleWorkerEvent and ChangeState; C# lock is reentrant, so ChangeState
        /// can call HandleWorkerEvent while still holding it.
        /// </summary>
        private readonly object stateLock = new object();
        protected WorkerSessionBase.ConnectionState state = new WorkerSessionBase.ConnectionState();
        private object timer = default;
        protected object owner = default;
        protected object context = default;
        protected object source = default;
        protected object pendingRequest = default;
        protected bool isReady2 = default;
        protected bool isDirty = default;
        protected List<ExpiryNotice> pendingItems = default;
        private static object instance;
        internal abstract void ApplyItems(List<ExpiryNotice> items);
        protected abstract void ApplyBusy(bool busy);
        internal WorkerSessionBase(ILogger e, AsyncInvoker l, IClock o) {
            timer = default;
            owner = default;
            context = default;
            source = default;
            pendingRequest = default;
            pendingItems = new List<ExpiryNotice>();
            context = e;
            source = l;
            owner = o;
            state = WorkerSessionBase.ConnectionState.Idle;
            isDirty = false;
            isReady2 = true;
            // Built last, once owner holds the clock the controller is given.
            timer = new TimerController((IClock) owner, HandleWorkerEvent);
        }
        internal ConnectionState GetState() {
            return state;
        }
        public virtual bool IsRunning() {
            return isReady2;
        }
        public bool IsComplete() {
            return ((AsyncInvoker) source).IsTrial;
        }
        /// <summary>
        /// Flags, Level and Total go through SetViewIndex while Index and Limit call StartAsync
        /// directly; both routes end in StartAsync, and other kinds do nothing.
        /// </summary>
        public void Execute(CommandKind e) {
            switch (e) {
            case CommandKind.ShowFlags:
                SetViewIndex(source, ((AsyncInvoker) source).Flags);
                break;
            case CommandKind.ShowIndex:
                ((AsyncInvoker) source).StartAsync(((AsyncInvoker) source).Index);
                break;
            case CommandKind.ShowLimit:
                ((AsyncInvoker) source).StartAsync(((AsyncInvoker) source).Limit);
                break;
            case CommandKind.ShowLevel:
                SetViewIndex(source, ((AsyncInvoker) source).Level);
                break;
            case CommandKind.ShowTotal:
                SetViewIndex(source, ((AsyncInvoker) source).Total);
                break;
            }
        }
        internal virtual void Refresh() {
            MarkDirty();
            FlushWriter();
        }
        internal void MarkDirty() {
            ((TimerController) timer).RestartTimer();
            isDirty = true;
        }
        internal void FlushWriter() {
            // pendingRequest starts null, so this does nothing until something assigns it.
            if (pendingRequest != null) {
                ((PendingRequest) pendingRequest).Flush();
            }
        }
        protected void HandleWorkerEvent(TimerController.TimerAction e) {
            ResetWorker(timer);
            // State is copied under the lock, then ApplyBusy runs outside it only for a Running
            // session, with true only for a Start action; Running plus Stop calls
            // ApplyBusy(false).
            ConnectionState current = WorkerSessionBase.ConnectionState.Idle;
            lock (stateLock) {
                current = state;
            }
            if (current == WorkerSessionBase.ConnectionState.Running) {
                ApplyBusyOn(this, e == TimerController.TimerAction.Start);
            }
            lock (stateLock) {
                // State is read again and advanced one step: Starting sends Start and becomes
                // Running, Stopping restarts the timer and becomes Idle, and Running re-sends
                // Start while isReady2 holds or sends Stop once it is false.
                switch (state) {
                case WorkerSessionBase.ConnectionState.Starting:
                    NotifyWorker(timer, TimerController.TimerAction.Start);
                    state = WorkerSessionBase.ConnectionState.Running;
                    break;
                case WorkerSessionBase.ConnectionState.Stopping:
                    ResetWorker(timer);
                    state = WorkerSessionBase.ConnectionState.Idle;
                    break;
                case WorkerSessionBase.ConnectionState.Running:
                    if (isReady2) {
                        ((TimerController) timer).ApplyAction(TimerController.TimerAction.Start);
                    } else {
                        NotifyWorker(timer, TimerController.TimerAction.Stop);
                    }
                    break;
                }
            }
        }
        protected void ChangeState(ConnectionState e) {
            lock (stateLock) {
                switch (e) {
                // Sets isReady2 to true; from Starting or Running it passes through Stopping, and
                // the nested call reaches Idle before this returns.
                case WorkerSessionBase.ConnectionState.Idle:
                    isReady2 = true;
                    ConnectionState current = state;
                    switch (current) {
                    case WorkerSessionBase.ConnectionState.Starting:
                    case WorkerSessionBase.ConnectionState.Running:
                        state = WorkerSessionBase.ConnectionState.Stopping;
                        HandleWorkerEvent(TimerController.TimerAction.None);
                        break;
                    }
                    break;
                // From Idle or Stopping it goes to Starting, and the nested call sends Start and
                // leaves it Running; from Starting or Running it is ignored, as are other
                // requested values.
                case WorkerSessionBase.ConnectionState.Running:
                    switch (state) {
                    case WorkerSessionBase.ConnectionState.Idle:
                    case WorkerSessionBase.ConnectionState.Stopping:
                        state = WorkerSessionBase.ConnectionState.Starting;
                        HandleWorkerEvent(TimerController.TimerAction.None);
                        break;
                    }
                    break;
                }
            }
        }
        internal static bool HasNoInstance() => instance == null;
        internal static WorkerSessionBase GetInstance() => (WorkerSessionBase) instance;
        /// <summary>
        /// These helpers cast untyped arguments; a wrong runtime type throws InvalidCastException.
        /// </summary>
        internal static void SetViewIndex(object e, int l) => ((AsyncInvoker) e).StartAsync(l);
        internal static void ResetWorker(object e) => ((TimerController) e).RestartTimer();
        internal static void ApplyBusyOn(object e, bool l) => ((WorkerSessionBase) e).ApplyBusy(l);
        internal static void NotifyWorker(object e, TimerController.TimerAction l) => ((TimerController) e).ApplyAction(l);
        internal static void ExitLock(object e) => Monitor.Exit(e);
    }
}
