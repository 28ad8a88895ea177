/*
 * Tracks expiry notices for a worker session. ApplyItems replaces the shared pendingItems list;
 * when it is non-empty, LoadExpiringItems picks out notices due within 31 days or already past.
 * MergeEntries checks the upcoming ones against ranks saved in the schedule entry store, and the
 * resulting notices are pushed to the alert queue. ApplyBusy runs a check that flags a clock jump
 * of more than 24 hours or a notice past its grace offset, queues a warning through QueueAlert and
 * stores the outcome in isReady2. Every access to pendingItems holds a lock on that list.
 */
namespace ExpiryNotices
{
    using System.Runtime.CompilerServices;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    internal class ExpiryMonitor : App.Sessions.WorkerSessionBase
    {
        internal bool IsActive { get; set; }

        /// <summary>
        /// Time of the last completed ApplyBusy check; it is not advanced when a clock jump is
        /// detected.
        /// </summary>
        private DateTime lastCheck;
        private List<ExpiryReminders.ExpiryNotice> expiringItems;
        private object entryStore;
        private object licenceInfo;
        private object alertQueue;

        internal ExpiryMonitor(Logging.ILogger logger, App.Configuration2.AsyncInvoker invoker, App.Output.ILicenceInfo licence, App.Config.IClock clock, global::Queue.IQueue queue) : base(logger, invoker, clock)
        {
            this.lastCheck = DateTime.MinValue;
            this.expiringItems = new List<ExpiryReminders.ExpiryNotice>();
            this.entryStore = null;
            this.licenceInfo = null;
            this.alertQueue = null;
            this.licenceInfo = licence;
            this.alertQueue = queue;
            // Starting from now rather than MinValue keeps the first ApplyBusy call from seeing
            // the gap since MinValue as a clock jump.
            lastCheck = GetNow();
            entryStore = new global::Schedule.EntryStore(logger, (App.Output.ILicenceInfo)this.licenceInfo);
        }

        protected override void ApplyBusy(bool e)
        {
            // When busy, the invoker is reconfigured with the owner's elapsed time before any
            // checks run.
            if (e)
            {
                ((App.Configuration2.AsyncInvoker)this.source).Reconfigure(GetRemainingTime(this.owner), false);
            }
            DateTime now = GetNow();
            bool ready = true;
            bool expired = false;
            // A move of more than 24 hours either way from the last check counts as a clock
            // change: last check at 08:00 and now 09:00 the next day (25 hours) trips it, while
            // 07:00 the next day does not.
            bool clockChanged = IsBefore(now, lastCheck.AddHours(-24d)) || now > lastCheck.AddHours(24d);
            if (clockChanged)
            {
                ready = false;
                // Notices are not evaluated and lastCheck stays put, so later calls keep sending
                // the clock warning until the clock is back within 24 hours of the stored time.
                this.QueueAlert((string)GetMessageTemplate());
            }
            else
            {
                bool due = false;
                lock (this.pendingItems)
                {
                    if (GetEntryCount(this.pendingItems) > 0)
                    {
                        if (this.context != null)
                        {
                            WriteLog(this.context, 1526, "");
                        }
                        // The loop stops after the first item found past its grace offset, so
                        // later items are not examined and do not affect due.
                        for (int i = 0; i < GetEntryCount(this.pendingItems) && !expired; i++)
                        {
                            ExpiryReminders.ExpiryNotice item = this.pendingItems[i];
                            if (this.context != null)
                            {
                                WriteLog(this.context, 1527, now.ToString());
                            }
                            if (this.context != null)
                            {
                                WriteLog(this.context, 1528, item.CreatedOn.ToString());
                            }
                            // The owner's GetMinute value is added as hours: with CreatedOn at
                            // 10:00 and a value of 2, the item is due after 10:00 but expired only
                            // after 12:00.
                            int offset = GetOffsetHours(this.owner);
                            if (IsAfter(now, item.CreatedOn.AddHours(offset)))
                            {
                                if (this.context != null)
                                {
                                    WriteLog(this.context, 1529, "");
                                }
                                expired = true;
                            }
                            if (IsAfter(now, item.CreatedOn))
                            {
                                if (this.context != null)
                                {
                                    WriteLog(this.context, 1529, "");
                                }
                                due = true;
                            }
                        }
                        if (due)
                        {
                            // Pending invoker work is flushed once for the whole pass if any
                            // examined item is past its CreatedOn.
                            ApplyPending(this.source);
                        }
                        if (expired)
                        {
                            ready = false;
                            this.QueueAlert((string)GetExpiryMessage());
                        }
                    }
                    // Updated even when the list is empty, so an idle session still moves its
                    // reference point forward.
                    lastCheck = now;
                }
            }
            // ready stays true only when neither a clock jump nor an expired item was seen.
            this.isReady2 = ready;
        }

        /// <summary>
        /// Replaces the pending list under its lock and derives Active or Idle from whether it is
        /// non-empty. ChangeState and LoadExpiringItems run after the lock is released;
        /// LoadExpiringItems takes the lock again itself.
        /// </summary>
        internal override void ApplyItems(List<ExpiryReminders.ExpiryNotice> e)
        {
            App.Sessions.WorkerSessionBase.ConnectionState state = App.Sessions.WorkerSessionBase.ConnectionState.Idle;
            lock (pendingItems)
            {
                pendingItems.Clear();
                pendingItems.AddRange(e);
                state = (pendingItems.Count > 0) ? App.Sessions.WorkerSessionBase.ConnectionState.Active : App.Sessions.WorkerSessionBase.ConnectionState.Idle;
            }
            ChangeState(state);
            if (state == App.Sessions.WorkerSessionBase.ConnectionState.Active)
            {
                LoadExpiringItems();
            }
        }

        /// <summary>
        /// Only the first call creates the request, capturing message e and the owner's remaining
        /// time at that moment; later calls resubmit the same request and ignore their argument.
        /// </summary>
        internal void QueueAlert(string e)
        {
            if (pendingRequest == null)
            {
                this.pendingRequest = new PendingRequests.PendingRequest(this, e, "", (App.Config.IClock)this.owner);
                TimeSpan remaining = ((App.Config.IClock)this.owner).GetRemaining();
                List<Fields.ConfigField> fields = new List<Fields.ConfigField>()
                {
                    new Fields.ConfigField(Commands.CommandKind.RemainingTime, remaining)
                };
                ((PendingRequests.PendingRequest)pendingRequest).SetFields(fields);
            }
            Send(pendingRequest);
        }

        /// <summary>
        /// Upcoming items go through MergeEntries, which drops those whose stored rank is
        /// unchanged; items already past are then added unconditionally. Notices go to the alert
        /// queue only after the lock is released.
        /// </summary>
        internal void LoadExpiringItems()
        {
            List<ExpiryReminders.ExpiryNotice> due = new List<ExpiryReminders.ExpiryNotice>();
            List<ExpiryReminders.ExpiryNotice> notices = new List<ExpiryReminders.ExpiryNotice>();
            DateTime now = GetNow();
            // The lock object is kept in a local so the object released in finally is the same one
            // passed to Monitor.Enter.
            List<ExpiryReminders.ExpiryNotice> items = this.pendingItems;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(items, ref lockTaken);
                foreach (ExpiryReminders.ExpiryNotice item in this.pendingItems)
                {
                    // The item qualifies when CreatedOn is from now up to 31 days ahead: one 19
                    // days ahead qualifies, while one 40 days ahead or already past does not.
                    if (IsOnOrBefore(now, item.CreatedOn) && IsOnOrAfter(now, item.CreatedOn.AddDays(-31d)))
                    {
                        due.Add(item);
                    }
                }
                if (GetEntryCount(due) > 0)
                {
                    MergeEntries(due);
                }
                // Past items are added after the merge, so they are never written to the entry
                // store and always produce a notice.
                foreach (ExpiryReminders.ExpiryNotice item in this.pendingItems)
                {
                    if (IsAfter(now, item.CreatedOn))
                    {
                        due.Add(item);
                    }
                }
                if (due.Count > 0)
                {
                    foreach (ExpiryReminders.ExpiryNotice item in due)
                    {
                        // The text is localized resource 24638, formatted with the item's Start
                        // and Length as the two format arguments.
                        ExpiryReminders.ExpiryNotice notice = new ExpiryReminders.ExpiryNotice((string)item.m_Name, (string)FormatMessage(GetLocalizedText(24638), item.Start, item.Length));
                        CopyFrom(notice, item);
                        notices.Add(notice);
                    }
                }
                // Clears only the local working list, not pendingItems.
                ClearEntries(due);
            }
            finally
            {
                if (lockTaken)
                {
                    ExitLock2(items);
                }
            }
            ((global::Queue.IQueue)alertQueue).AddRange(notices);
        }

        /// <summary>
        /// Reconciles the given notices with the saved entry store, then saves it once. Notices
        /// whose computed rank matches the stored one are removed from e, so the caller alerts only
        /// on new entries or rank changes.
        /// </summary>
        internal void MergeEntries(List<ExpiryReminders.ExpiryNotice> e)
        {
            global::Schedule.EntryStore store = global::Schedule.EntryStore.Load(this.context, this.licenceInfo);
            // Iterates backward because matched items can be removed from e during the loop.
            for (int index = e.Count - 1; index >= 0; index--)
            {
                ItemMatcher matcher = new ItemMatcher();
                matcher.Target = e[index];
                // Stored entries are matched on Level, Start and Length only; the name and
                // CreatedOn are ignored.
                ExpiryReminders.ExpiryNotice existing = store.Entries.Find(matcher.Matches);
                if (existing != null)
                {
                    // TimeSpan.Days truncates toward zero: 12.7 days left gives 12, and half a day
                    // past gives 0.
                    TimeSpan left = matcher.Target.CreatedOn - System.DateTime.Now;
                    existing.CreatedOn = matcher.Target.CreatedOn;
                    int expectedRank = -1;
                    // 11 to 31 days map to 31, 4 to 10 map to 10, and 3, 2, 1 and 0 map to
                    // themselves. More than 31 days or a negative count leaves -1, so the stored
                    // rank is kept and the notice stays in e.
                    if (31 >= left.Days && left.Days > 10)
                    {
                        expectedRank = 31;
                    }
                    else if (10 >= left.Days && left.Days > 3)
                    {
                        expectedRank = 10;
                    }
                    else if (left.Days == 3)
                    {
                        expectedRank = 3;
                    }
                    else if (left.Days == 2)
                    {
                        expectedRank = 2;
                    }
                    else if (left.Days == 1)
                    {
                        expectedRank = 1;
                    }
                    else if (left.Days == 0)
                    {
                        expectedRank = 0;
                    }
                    bool unchanged = false;
                    if (expectedRank >= 0)
                    {
                        if (existing.Rank == expectedRank)
                        {
                            unchanged = true;
                        }
                        else
                        {
                            existing.Rank = expectedRank;
                        }
                    }
                    // With 12 days left and stored rank 31, the notice is dropped; at 10 days left
                    // the rank becomes 10 and the notice is kept.
                    if (unchanged)
                    {
                        e.Remove(matcher.Target);
                    }
                }
                else
                {
                    // A new entry always stays in e. Its rank has no upper cut-off, and any day
                    // count of 0 or less ranks 0.
                    int rank = 31;
                    TimeSpan left = matcher.Target.CreatedOn - System.DateTime.Now;
                    if (left.Days > 10)
                    {
                        rank = 31;
                    }
                    else if (left.Days > 3)
                    {
                        rank = 10;
                    }
                    else if (left.Days == 3)
                    {
                        rank = 3;
                    }
                    else if (left.Days == 2)
                    {
                        rank = 2;
                    }
                    else if (left.Days == 1)
                    {
                        rank = 1;
                    }
                    else
                    {
                        rank = 0;
                    }
                    store.Entries.Add(new ExpiryReminders.ExpiryNotice((string)matcher.Target.m_Name, matcher.Target.Level, matcher.Target.Start, matcher.Target.Length, rank, matcher.Target.CreatedOn));
                }
            }
            // One save covers all added entries and the CreatedOn and Rank updates.
            store.SaveEntries();
        }

        internal static DateTime GetNow() { return System.DateTime.Now; }
        /// <summary>
        /// Returns the owner's GetElapsed value.
        /// </summary>
        internal static TimeSpan GetRemainingTime(object e) => ((App.Config.IClock)e).GetElapsed();
        /// <summary>
        /// IsBefore and IsAfter are strict; IsOnOrBefore and IsOnOrAfter include equality, so an
        /// item whose CreatedOn equals now falls in the 31-day window but is not past.
        /// </summary>
        internal static bool IsBefore(DateTime e, DateTime l) { return e < l; }
        internal static object GetMessageTemplate() { return ResourceNamespace.Messages.GetClockWarning(); }
        internal static int GetEntryCount(object e) => ((List<ExpiryReminders.ExpiryNotice>)e).Count;
        internal static void WriteLog(object e, int l, object o) => ((Logging.ILogger)e).LogMessage(l, (string)o);
        /// <summary>
        /// Returns the owner's GetMinute value, which ApplyBusy adds as hours.
        /// </summary>
        internal static int GetOffsetHours(object e) => ((App.Config.IClock)e).GetMinute();
        internal static bool IsAfter(DateTime e, DateTime l) { return e > l; }
        internal static void ApplyPending(object e) => ((App.Configuration2.AsyncInvoker)e).FlushPending();
        internal static object GetExpiryMessage() { return ResourceNamespace.Messages.GetExpiryWarning(); }
        /// <summary>
        /// The calling thread must already hold the lock on the same object through Monitor.Enter.
        /// </summary>
        internal static void ExitLock2(object e) { Monitor.Exit(e); }
        internal static void Send(object e) => ((PendingRequests.PendingRequest)e).Submit();
        internal static bool IsOnOrBefore(DateTime e, DateTime l) { return e <= l; }
        internal static bool IsOnOrAfter(DateTime e, DateTime l) { return e >= l; }
        internal static object GetLocalizedText(int e) { return Localization2.ResourceLookup.GetString(e); }
        internal static object FormatMessage(object e, object l, object o) { return string.Format((string)e, l, o); }
        internal static void CopyFrom(object e, object l) => ((ExpiryReminders.ExpiryNotice)e).UpdateStatus((ExpiryReminders.ExpiryNotice)l);
        internal static void ClearEntries(object e) => ((List<ExpiryReminders.ExpiryNotice>)e).Clear();

        /// <summary>
        /// Holds the target for a List.Find predicate; Target must be set before Matches is passed
        /// to Find.
        /// </summary>
        private sealed class ItemMatcher
        {
            public ExpiryReminders.ExpiryNotice Target;

            internal bool Matches(ExpiryReminders.ExpiryNotice candidate)
            {
                return candidate.Level == Target.Level && candidate.Start == Target.Start && candidate.Length == Target.Length;
            }
        }
    }
}
