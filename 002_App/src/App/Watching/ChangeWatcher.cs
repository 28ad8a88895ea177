/*
 * Keeps a list of pending expiry notices and drives a connection from it. ApplyItems replaces the
 * list and moves the state to Active or Idle. ApplyBusy sets the ready flag from whether the list
 * is empty, and flushes and reconnects while it is not. The list itself is the lock for every
 * access here.
 */
using System.Collections.Generic;
using System.Threading;
using App.Config;
using App.Configuration2;
using App.Sessions;
using Commands;
using ExpiryReminders;
using Fields;
using Logging;
using PendingRequests;
using ResourceNamespace;

namespace App.Watching
{
    internal class ChangeWatcher : WorkerSessionBase
    {
        internal ChangeWatcher(ILogger logger, AsyncInvoker invoker, IClock clock) : base(logger, invoker, clock)
        {
        }

        protected override void ApplyBusy(bool busy)
        {
            bool lockTaken = false;
            try
            {
                // Entering with a ref flag lets the finally block release the lock only if it was
                // actually acquired.
                Monitor.Enter(pendingItems, ref lockTaken);
                if (context != null)
                {
                    ((ILogger)context).LogMessage(1527, "");
                }
                isReady2 = pendingItems.Count <= 0;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(pendingItems);
                }
            }
            // A non-empty list means work is outstanding, so the invoker is flushed and the
            // request started again before readiness is read a second time.
            if (!isReady2)
            {
                ((AsyncInvoker)source).FlushPending();
                Reconnect();
            }
            bool secondLockTaken = false;
            try
            {
                // Reads the count again after the flush and reconnect, so isReady2 matches the
                // list as it stands afterwards.
                Monitor.Enter(pendingItems, ref secondLockTaken);
                if (context != null)
                {
                    ((ILogger)context).LogMessage(1527, "");
                }
                isReady2 = pendingItems.Count <= 0;
            }
            finally
            {
                if (secondLockTaken)
                {
                    Monitor.Exit(pendingItems);
                }
            }
        }

        internal override void ApplyItems(List<ExpiryNotice> items)
        {
            WorkerSessionBase.ConnectionState state = WorkerSessionBase.ConnectionState.Idle;
            lock (pendingItems)
            {
                pendingItems.Clear();
                pendingItems.AddRange(items);
                // Empty input gives Idle, while three notices, for example, give Active;
                // ChangeState then runs after the lock is released.
                state = ((pendingItems.Count <= 0) ? WorkerSessionBase.ConnectionState.Idle : WorkerSessionBase.ConnectionState.Active);
            }
            ChangeState(state);
        }

        internal void Reconnect()
        {
            // The request and its Remaining and Delay fields are built once, with values read from
            // the clock at that moment; later calls only start the same request again.
            if (pendingRequest == null)
            {
                pendingRequest = new PendingRequest(this, Messages.GetEndpoint(), "", (IClock)owner);
                ((PendingRequest)pendingRequest).SetFields(new List<ConfigField>
                {
                    new ConfigField(CommandKind.Remaining, ((IClock)owner).GetRemaining()),
                    new ConfigField(CommandKind.Delay, ((IClock)owner).GetDelay())
                });
            }
            ((PendingRequest)pendingRequest).Start();
        }
    }
}
