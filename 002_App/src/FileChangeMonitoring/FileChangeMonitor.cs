/*
 * Debounces two kinds of signals into callbacks. File change, create and delete events from
 * directory watchers start the update timer, and events from a WMI event watcher start the trigger
 * timer. Each timer stops itself when it elapses and then invokes its subscribed handlers, so a
 * burst of events within one interval yields a single call. Handlers are added and removed through
 * compare-and-swap loops, so subscribing needs no lock. Directory watchers are registered inactive
 * and report nothing until EnableWatchers runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Threading;
using System.Timers;
using EventArrivedEventArgs = System.Management.EventArrivedEventArgs;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;

namespace FileChangeMonitoring
{
	internal class FileChangeMonitor
	{
		public delegate void MonitorEventHandler();

		private List<FileSystemWatcher> watchers;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private MonitorEventHandler updated;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private MonitorEventHandler triggered;

		private ManagementEventWatcher processWatcher;

		private System.Timers.Timer updateTimer;

		private System.Timers.Timer triggerTimer;

		private int interval;

		private bool failed;

		internal bool isEnabled;

		internal void AddUpdated(MonitorEventHandler handler)
		{
			// The loop retries until the exchange finds the same delegate it combined from. If
			// another thread changed the field in between, current differs from previous and the
			// combine is redone on the newer list.
			MonitorEventHandler current = updated;
			MonitorEventHandler previous;
			do
			{
				previous = current;
				current = Interlocked.CompareExchange(ref updated, (MonitorEventHandler)Delegate.Combine(previous, handler), previous);
			}
			while (current != previous);
		}

		internal void RemoveUpdated(MonitorEventHandler handler)
		{
			MonitorEventHandler current = updated;
			MonitorEventHandler previous;
			do
			{
				previous = current;
				current = Interlocked.CompareExchange(ref updated, (MonitorEventHandler)Delegate.Remove(previous, handler), previous);
			}
			while (current != previous);
		}

		internal void AddTriggered(MonitorEventHandler handler)
		{
			MonitorEventHandler current = triggered;
			MonitorEventHandler previous;
			do
			{
				previous = current;
				current = Interlocked.CompareExchange(ref triggered, (MonitorEventHandler)Delegate.Combine(previous, handler), previous);
			}
			while (current != previous);
		}

		internal void RemoveTriggered(MonitorEventHandler handler)
		{
			MonitorEventHandler current = triggered;
			MonitorEventHandler previous;
			do
			{
				previous = current;
				current = Interlocked.CompareExchange(ref triggered, (MonitorEventHandler)Delegate.Remove(previous, handler), previous);
			}
			while (current != previous);
		}

		internal FileChangeMonitor(int interval)
		{
			watchers = new List<FileSystemWatcher>();
			this.interval = 2000;
			failed = false;
			isEnabled = true;
			// Both timers use this value as their period in milliseconds.
			this.interval = interval;
			InitializeTimers();
			// If the WMI watcher cannot be created or started, failed is set and only file
			// monitoring works, which callers can detect through HasFailed.
			InitializeProcessWatcher();
		}

		internal void DisposeWatcher()
		{
			try
			{
				// Any exception is swallowed, including one from a watcher that was never created.
				// The directory watchers and timers are not disposed here.
				processWatcher.Dispose();
			}
			catch
			{
			}
		}

		private void InitializeTimers()
		{
			updateTimer = new System.Timers.Timer();
			updateTimer.Interval = interval;
			updateTimer.Elapsed += OnUpdateTimerElapsed;
			triggerTimer = new System.Timers.Timer();
			triggerTimer.Interval = interval;
			triggerTimer.Elapsed += OnTriggerTimerElapsed;
		}

		private void InitializeProcessWatcher()
		{
			// The WMI event query text is read from the string table.
			string query = (string)StringTable.StringTable.nnE0oHTT89(8954);
			try
			{
				processWatcher = new ManagementEventWatcher(new EventQuery(query));
				processWatcher.EventArrived += OnProcessStarted;
				processWatcher.Start();
			}
			catch
			{
				failed = true;
			}
		}

		internal bool HasFailed()
		{
			return failed;
		}

		internal void AddWatcher(string path, string filter)
		{
			// A path and filter pair that is already watched, or a directory that does not exist,
			// is ignored, so repeated calls never add duplicate watchers.
			bool found = false;
			for (int i = 0; i < watchers.Count && !found; i++)
			{
				found = watchers[i].Filter == filter && watchers[i].Path == path;
			}
			if (found || !Directory.Exists(path))
			{
				return;
			}
			// EnableRaisingEvents keeps its default of false, so this watcher reports nothing
			// until EnableWatchers runs.
			FileSystemWatcher fileSystemWatcher = new FileSystemWatcher(path, filter);
			fileSystemWatcher.Changed += OnFileChanged;
			fileSystemWatcher.Created += OnFileChanged;
			fileSystemWatcher.Deleted += OnFileChanged;
			watchers.Add(fileSystemWatcher);
		}

		internal void OnFileChanged(object sender, FileSystemEventArgs e)
		{
			// A running timer is not restarted. With an interval of 2000 and changes at 0, 0.5 and
			// 1.5 seconds, updated fires once, at 2 seconds.
			if (!updateTimer.Enabled)
			{
				updateTimer.Start();
			}
		}

		internal void OnProcessStarted(object sender, EventArrivedEventArgs e)
		{
			if (!triggerTimer.Enabled)
			{
				triggerTimer.Start();
			}
		}

		private void OnUpdateTimerElapsed(object sender, ElapsedEventArgs e)
		{
			// Stopping the timer before invoking the handlers lets an event that arrives during a
			// handler start a new cycle. Elapsed runs on a thread-pool thread.
			updateTimer.Stop();
			// Copying the field keeps the null check and the call on the same delegate, even if a
			// handler is removed concurrently.
			MonitorEventHandler handler = updated;
			if (handler != null)
			{
				handler();
			}
		}

		private void OnTriggerTimerElapsed(object sender, ElapsedEventArgs e)
		{
			triggerTimer.Stop();
			MonitorEventHandler handler = triggered;
			if (handler != null)
			{
				handler();
			}
		}

		internal void DisableWatchers()
		{
			// When isEnabled is false, neither this method nor EnableWatchers changes any watcher.
			if (isEnabled)
			{
				for (int i = 0; i < watchers.Count; i++)
				{
					watchers[i].EnableRaisingEvents = false;
				}
			}
		}

		internal void EnableWatchers()
		{
			if (!isEnabled)
			{
				return;
			}
			for (int i = 0; i < watchers.Count; i++)
			{
				watchers[i].EnableRaisingEvents = true;
			}
		}
	}
}
