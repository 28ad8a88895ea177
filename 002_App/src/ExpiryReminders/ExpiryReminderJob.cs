/*
 * Tracks a shared list of expiring cache entries, checks it on a schedule and raises reminders
 * when entries pass their expiry. Execute reschedules the notifier, treats a gap of more than 24
 * hours from the previous run as a failure and otherwise scans the list under its lock.
 * ReplaceItems swaps in a new list and then calls UpdateExpiryLevels. That method picks out
 * entries that are near or past expiry, uses MergeItems to record their reminder levels in the
 * persisted item store, and loads notification entries into the cache manager. SendReminder
 * creates one watchdog worker and starts it.
 */
using System;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;
using System.Reflection;
using System.Runtime.Remoting;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Text;
using System.Security.Cryptography;
using Microsoft.JScript;
using System.Windows.Forms;
using System.Web.Services;
using System.Management;
using System.Drawing.Imaging;
using Bootstrap;
using Caching;
using ProcessWatchdog;
using StringTable;

namespace ExpiryReminders
{
	internal class ExpiryReminderJob : JobBase
	{
		/// <summary>
		/// Set to the current time at construction and again at the end of each Execute that gets
		/// past the 24-hour gap check.
		/// </summary>
		private System.DateTime lastRun;

		private System.Collections.Generic.List<CacheEntry> pendingItems;

		private object itemStore;

		private object config;

		private object cacheManager;

		internal bool IsEnabled { get; set; }

		/// <summary>
		/// Runs the application bootstrap before any field is assigned, then creates the item store
		/// from the same config reader that is kept in config.
		/// </summary>
		internal ExpiryReminderJob(Logger log, Notifier reminderNotifier, ConfigReader configReader, DateTimeParser parser, ICacheManager cache) : base(log, reminderNotifier, parser)
		{
			EnsureInitialized();
			lastRun = System.DateTime.MinValue;
			pendingItems = new System.Collections.Generic.List<CacheEntry>();
			itemStore = null;
			config = null;
			cacheManager = null;
			config = configReader;
			cacheManager = cache;
			lastRun = GetCurrentTime();
			itemStore = new ItemStore(log, (ConfigReader)config);
		}

		protected override void Execute(bool reschedule)
		{
			if (reschedule)
			{
				((Notifier)notifier).Schedule(GetRemainingTime(dateParser), false);
			}
			System.DateTime now = System.DateTime.Now;
			bool healthy = true;
			bool expiredFound = false;
			bool flush = false;
			// True when now is more than 24 hours before or after lastRun, so a clock jump
			// backwards also counts. In that case lastRun is not updated, so later runs keep
			// failing this check until it is set again.
			bool overdue = IsBefore(now, lastRun.AddHours(-24d)) || IsAfter(now, lastRun.AddHours(24d));
			if (overdue)
			{
				healthy = false;
				SendReminder((string)GetMessageTemplate());
				isHealthy = healthy;
				return;
			}
			// Both the scan and the lastRun update happen inside this lock, which ReplaceItems and
			// UpdateExpiryLevels also take.
			lock (items)
			{
				if (GetItemCount(items) > 0)
				{
					if (logger != null)
					{
						ReportError(logger, 1526, "");
					}
					// The loop stops after the first entry found past its grace period. Entries
					// after it are not checked for the flush condition.
					for (int i = 0; i < items.Count && !expiredFound; i++)
					{
						CacheEntry item = items[i];
						if (logger != null)
						{
							ReportError(logger, 1527, now.ToString());
						}
						if (logger != null)
						{
							ReportError(logger, 1528, item.ExpiryDate.ToString());
						}
						// The parser's value is added as hours. For example, a value of 48 with
						// expiry at noon on day 1 means the entry counts as expired after noon on
						// day 3.
						int grace = GetRemainingDays(dateParser);
						if (IsAfter(now, item.ExpiryDate.AddHours((double)grace)))
						{
							if (logger != null)
							{
								ReportError(logger, 1529, "");
							}
							expiredFound = true;
						}
						// Any entry past its plain expiry date triggers a notifier flush, even if
						// it is still within the grace period.
						if (IsAfter(now, item.ExpiryDate))
						{
							if (logger != null)
							{
								((Logger)logger).LogEvent(1529, "");
							}
							flush = true;
						}
					}
					if (flush)
					{
						FlushNotifications(notifier);
					}
					if (expiredFound)
					{
						healthy = false;
						SendReminder((string)GetRecipient());
					}
				}
				lastRun = now;
			}
			isHealthy = healthy;
		}

		/// <summary>
		/// Replaces the contents of the shared list rather than the list object, so code holding a
		/// reference or a lock on items still sees the same instance.
		/// </summary>
		internal override void ReplaceItems(System.Collections.Generic.List<CacheEntry> e)
		{
			JobBase.RefreshState state = JobBase.RefreshState.Idle;
			lock (items)
			{
				items.Clear();
				items.AddRange(e);
				state = (items.Count > 0) ? JobBase.RefreshState.Ready : JobBase.RefreshState.Idle;
			}
			// The state is set outside the lock. UpdateExpiryLevels then takes the lock again on
			// its own, and only when the new list has entries.
			SetState(state);
			if (state == JobBase.RefreshState.Ready)
			{
				UpdateExpiryLevels();
			}
		}

		/// <summary>
		/// The message only reaches the worker when the worker is first created. Later calls
		/// restart the existing worker with its original message and timing.
		/// </summary>
		internal void SendReminder(string message)
		{
			if (watchdog == null)
			{
				watchdog = new WatchdogWorker(this, message, "", (DateTimeParser)dateParser);
				TimeSpan interval = GetInterval(dateParser);
				List<ActionEntry> list = new List<ActionEntry>
				{
					new ActionEntry(ActionKind.Reminder, interval)
				};
				((WatchdogWorker)watchdog).AddTimingRecords(list);
			}
			((WatchdogWorker)watchdog).Start();
		}

		/// <summary>
		/// Entries are copied and sorted while the lock is held. The cache manager's Load is called
		/// after the lock is released.
		/// </summary>
		internal void UpdateExpiryLevels()
		{
			List<CacheEntry> expiring = new List<CacheEntry>();
			List<CacheEntry> entries = new List<CacheEntry>();
			DateTime now = GetCurrentTime();
			List<CacheEntry> lockTarget = items;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(lockTarget, ref lockTaken);
				foreach (CacheEntry current in items)
				{
					// Selects entries that expire within the next 31 days, including the exact
					// expiry moment.
					if (IsOnOrBefore(now, current.ExpiryDate) && now >= current.ExpiryDate.AddDays(-31.0))
					{
						expiring.Add(current);
					}
				}
				if (expiring.Count > 0)
				{
					// MergeItems may remove entries whose stored reminder level did not change, so
					// those produce no notification entry.
					MergeItems(expiring);
				}
				// Entries that are already past expiry are added after the merge, so they always
				// get a notification entry and never reach the item store through this path.
				foreach (CacheEntry current in items)
				{
					if (IsAfter(now, current.ExpiryDate))
					{
						expiring.Add(current);
					}
				}
				if (expiring.Count > 0)
				{
					foreach (CacheEntry current in expiring)
					{
						CacheEntry entry = new CacheEntry((string)current.m_Name, string.Format(Resources.ResourceStrings.GetString(24638), current.Module, current.Identifier));
						CopyItem(entry, current);
						entries.Add(entry);
					}
				}
				// Clears only the temporary list. The notification entries in entries are built
				// from copies and remain intact.
				ClearList(expiring);
			}
			finally
			{
				if (lockTaken)
				{
					ReleaseLock(lockTarget);
				}
			}
			((ICacheManager)cacheManager).Load(entries);
		}

		/// <summary>
		/// Matches each entry against the loaded store by category, module and identifier. The
		/// store is saved once, after all entries are processed.
		/// </summary>
		internal void MergeItems(List<CacheEntry> e)
		{
			ItemStore store = ItemStore.Load(logger, config);
			// Iterates backwards because unchanged entries are removed from e during the loop.
			for (int i = e.Count - 1; i >= 0; i--)
			{
				ItemMatcher matcher = new ItemMatcher();
				matcher.target = e[i];
				CacheEntry existing = store.Items.Find(new Predicate<CacheEntry>(matcher.Matches));
				if (existing != null)
				{
					// TimeSpan.Days truncates toward zero. With 15.7 days left, Days is 15 and the
					// level becomes 31. With half a day past expiry, Days is 0.
					TimeSpan timeSpan = matcher.target.ExpiryDate - DateTime.Now;
					existing.ExpiryDate = matcher.target.ExpiryDate;
					int? level = null;
					// Days from 11 to 31 give 31, 4 to 10 give 10, and 3, 2, 1 and 0 map to
					// themselves. More than 31, or negative, leaves the level null, so only the
					// expiry date is updated.
					if (31 >= timeSpan.Days && timeSpan.Days > 10)
					{
						level = 31;
					}
					else if (10 >= timeSpan.Days && timeSpan.Days > 3)
					{
						level = 10;
					}
					else if (timeSpan.Days == 3)
					{
						level = 3;
					}
					else if (timeSpan.Days == 2)
					{
						level = 2;
					}
					else if (timeSpan.Days == 1)
					{
						level = 1;
					}
					else if (timeSpan.Days == 0)
					{
						level = 0;
					}
					bool unchanged = level.HasValue && existing.ReminderLevel == level.Value;
					if (level.HasValue && !unchanged)
					{
						existing.ReminderLevel = level.Value;
					}
					// An entry counts as unchanged only when a level was computed and it equals
					// the stored level. Such entries are dropped from e so that no repeat
					// notification is built for them.
					if (unchanged)
					{
						e.Remove(matcher.target);
					}
				}
				else
				{
					// New store entries always get a level. Anything more than 10 days out gets
					// 31, and anything at or past expiry gets 0.
					int num = 31;
					TimeSpan timeSpan2 = matcher.target.ExpiryDate - DateTime.Now;
					if (timeSpan2.Days > 10)
					{
						num = 31;
					}
					else if (timeSpan2.Days > 3)
					{
						num = 10;
					}
					else if (timeSpan2.Days == 3)
					{
						num = 3;
					}
					else if (timeSpan2.Days == 2)
					{
						num = 2;
					}
					else if (timeSpan2.Days == 1)
					{
						num = 1;
					}
					else
					{
						num = 0;
					}
					store.Items.Add(new CacheEntry((string)matcher.target.m_Name, matcher.target.Category, matcher.target.Module, matcher.target.Identifier, num, matcher.target.ExpiryDate));
				}
			}
			store.Save();
		}

		internal static void EnsureInitialized()
		{
			Startup.AppBootstrap.Initialize();
		}

		internal static System.DateTime GetCurrentTime()
		{
			return System.DateTime.Now;
		}

		internal static System.TimeSpan GetRemainingTime(object parser) => ((DateTimeParser)parser).GetRemainingTime();

		internal static bool IsBefore(System.DateTime first, System.DateTime second)
		{
			return first < second;
		}

		internal static bool IsAfter(System.DateTime first, System.DateTime second)
		{
			return first > second;
		}

		internal static object GetMessageTemplate()
		{
			return StringResolver.ReadStringEntry72();
		}

		internal static int GetItemCount(object list) => ((System.Collections.Generic.List<CacheEntry>)list).Count;

		internal static void ReportError(object log, int eventId, object text) => ((Logger)log).LogEvent(eventId, (string)text);

		internal static int GetRemainingDays(object parser) => ((DateTimeParser)parser).GetRemainingDays();

		internal static void FlushNotifications(object target) => ((Notifier)target).Flush();

		internal static object GetRecipient()
		{
			return StringResolver.ReadStringEntry56();
		}

		internal static System.TimeSpan GetInterval(object parser) => ((DateTimeParser)parser).GetInterval();

		internal static bool IsOnOrBefore(System.DateTime first, System.DateTime second)
		{
			return first <= second;
		}

		internal static void CopyItem(object target, object source) => ((CacheEntry)target).CopyFrom((CacheEntry)source);

		internal static void ClearList(object list) => ((System.Collections.Generic.List<CacheEntry>)list).Clear();

		internal static void ReleaseLock(object lockTarget)
		{
			System.Threading.Monitor.Exit(lockTarget);
		}

		/// <summary>
		/// Compares only category, module and identifier, so the name and expiry date do not affect
		/// whether two entries match.
		/// </summary>
		private sealed class ItemMatcher
		{
			public CacheEntry target;

			internal bool Matches(CacheEntry x)
			{
				return x.Category == target.Category && x.Module == target.Module && x.Identifier == target.Identifier;
			}
		}
	}
}
