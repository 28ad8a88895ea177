/*
 * Watches directories for file changes, and watches a WMI event query, turning bursts of raw
 * notifications into single delayed signals. Each change, create or delete from a
 * FileSystemWatcher starts changeTimer if it is not already running. When that timer elapses it
 * stops itself and invokes the settled handlers once. WMI events take the same route through
 * wmiTimer to the flushed handlers. Both timers use the interval passed to the constructor. If the
 * WMI watcher cannot be created or started, HasFailed reports it, while file watching keeps
 * working.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;

namespace FileWatching {

internal class DirectoryMonitor
{
    /// <summary>
    /// Parameterless callback type shared by the settled and flushed notifications.
    /// </summary>
    public delegate void SignalHandler();
    /// <summary>
    /// Holds at most one watcher per exact path and filter pair, because AddWatcher skips
    /// duplicates.
    /// </summary>
    private List<FileSystemWatcher> watchers;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SignalHandler settledHandler;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SignalHandler flushedHandler;
    /// <summary>
    /// Holds a ManagementEventWatcher, or stays null if its construction throws.
    /// </summary>
    private object wmiWatcher;
    /// <summary>
    /// Both timers are System.Timers.Timer instances stored as object and reached through the
    /// casting helpers below.
    /// </summary>
    private object changeTimer;
    private object wmiTimer;
    private int interval;
    /// <summary>
    /// Set when the WMI watcher could not be created, subscribed or started.
    /// </summary>
    private bool failed;
    /// <summary>
    /// When false, EnableWatchers and DisableWatchers do nothing, so each watcher keeps its current
    /// raising state.
    /// </summary>
    internal bool RaiseEvents;
    [SpecialName]
    internal void AddSettledHandler(SignalHandler handler)
    {
        SignalHandler previous,
           updated,
          current;
        current = this.settledHandler;
        // Lock-free subscribe: if another thread replaced the delegate between the read and
        // CompareExchange, the returned value differs from previous and the loop retries with it,
        // so no concurrent subscription is lost.
        do
        {
            previous = current;
            updated = previous + handler;
            current = Interlocked.CompareExchange(ref this.settledHandler, updated, previous);
        }
        while(current != previous);
    }

    [SpecialName]
    internal void RemoveSettledHandler(SignalHandler handler)
    {
        SignalHandler previous,
           updated,
          current;
        current = this.settledHandler;
        do
        {
            previous = current;
            // Delegate.Remove yields null once the last handler is gone, which makes the elapsed
            // callbacks skip invocation.
            updated = (SignalHandler)RemoveHandler(previous, handler);
            current = Interlocked.CompareExchange(ref this.settledHandler, updated, previous);
        }
        while(current != previous);
    }

    [SpecialName]
    internal void AddFlushedHandler(SignalHandler handler)
    {
        SignalHandler previous,
           updated,
          current;
        current = this.flushedHandler;
        do
        {
            previous = current;
            // Same retry loop as AddSettledHandler; CombineHandlers does what + does there.
            updated = (SignalHandler)CombineHandlers(previous, handler);
            current = Interlocked.CompareExchange(ref this.flushedHandler, updated, previous);
        }
        while(current != previous);
    }

    [SpecialName]
    internal void RemoveFlushedHandler(SignalHandler handler)
    {
        SignalHandler current,
           previous,
          updated;
        current = this.flushedHandler;
        do
        {
            previous = current;
            updated = (SignalHandler)RemoveHandler(previous, handler);
            current = Interlocked.CompareExchange(ref this.flushedHandler, updated, previous);
        }
        while(current != previous);
    }

    internal DirectoryMonitor(int interval)
    {
        Startup.AppBootstrap.Initialize();
        this.watchers = new List<FileSystemWatcher>();
        this.interval = 2000;
        this.failed = false;
        this.RaiseEvents = true;
        // Time in milliseconds before a signal fires. Later events do not restart a running timer,
        // so the signal fires interval after the first event of a burst. Example with 2000: events
        // at 0, 500 and 1900 ms give one settled call near 2000 ms, and an event at 2100 ms starts
        // a new cycle.
        this.interval = interval;
        this.InitializeTimers();
        // Timers must exist first, since WMI events can arrive as soon as the watcher starts and
        // would start wmiTimer.
        this.InitializeWmiWatcher();
    }

    internal void Stop2()
    {
        try
        {
            // Only the WMI watcher is disposed here; file watchers and timers are left alone.
            // Exceptions are swallowed, including the one raised when wmiWatcher is null after a
            // failed setup.
            DisposeComponent(this.wmiWatcher);
        }
        catch
        {
        }
    }

    private void InitializeTimers()
    {
        // Timers are created stopped and are started only by the event callbacks.
        this.changeTimer = new System.Timers.Timer();
        SetTimerInterval(this.changeTimer, interval);
        AddElapsedHandler(this.changeTimer, new System.Timers.ElapsedEventHandler(this.OnChangeTimerElapsed));
        this.wmiTimer = new System.Timers.Timer();
        SetTimerInterval(this.wmiTimer, interval);
        ((System.Timers.Timer)this.wmiTimer).Elapsed += new System.Timers.ElapsedEventHandler(this.OnWmiTimerElapsed);
    }

    private void InitializeWmiWatcher()
    {
        string query;
        // The lookup sits outside the try, so a failure here propagates out of the constructor
        // instead of setting failed.
        query = (string)GetResourceString(9366);
        try
        {
            this.wmiWatcher = new ManagementEventWatcher(new EventQuery(query));
            AddWmiEventHandler(this.wmiWatcher,
             new EventArrivedEventHandler(this.OnWmiEventArrived));
            StartWatcher(this.wmiWatcher);
        }
        catch
        {
            // The monitor stays usable for file events, and callers learn of the failure through
            // HasFailed.
            this.failed = true;
        }
    }

    internal bool HasFailed()
    {
        bool result;
        result = this.failed;
        return result;
    }

    internal void AddWatcher(string path, string filter)
    {
        bool found = false;
        int index = 0;
        // Linear scan that stops at the first watcher whose filter and path both match under
        // case-sensitive ordinal string comparison.
        while (index < GetCount(this.watchers) && !found)
        {
            found = StringEquals(GetFilter(this.watchers[index]), filter) && (string)GetPath(this.watchers[index]) == path;
            index++;
        }

        // Duplicate requests and directories that do not exist are ignored silently, without
        // creating a watcher.
        if (found || !DirectoryExists(path))
        {
            return;
        }

        // A new FileSystemWatcher does not raise events until EnableWatchers sets
        // EnableRaisingEvents; renames are not subscribed.
        FileSystemWatcher watcher = new FileSystemWatcher(path, filter);
        AddChangedHandler(watcher, new FileSystemEventHandler(this.OnFileSystemChanged));
        AddCreatedHandler(watcher, new FileSystemEventHandler(this.OnFileSystemChanged));
        AddDeletedHandler(watcher, new FileSystemEventHandler(this.OnFileSystemChanged));
        this.watchers.Add(watcher);
    }

    internal void OnFileSystemChanged(object sender, FileSystemEventArgs args)
    {
        // Events arriving while the timer is already running are absorbed, so a burst produces one
        // signal.
        if (!IsTimerEnabled(this.changeTimer))
        {
            StartTimer(this.changeTimer);
        }
    }

    internal void OnWmiEventArrived(object sender, EventArrivedEventArgs args)
    {
        if (!IsTimerEnabled(this.wmiTimer))
        {
            StartTimer(this.wmiTimer);
        }
    }

    private void OnChangeTimerElapsed(object sender, System.Timers.ElapsedEventArgs args)
    {
        SignalHandler handler;
        // Stopping first makes each period one-shot, so the next file event begins a fresh period.
        StopTimer(this.changeTimer);
        // Copying to a local means a concurrent removal after the null check cannot cause a call
        // on null.
        handler = settledHandler;
        if (handler != null)
        {
            InvokeHandler(handler);
        }

    }

    private void OnWmiTimerElapsed(object sender, System.Timers.ElapsedEventArgs args)
    {
        SignalHandler handler;
        // Mirrors OnChangeTimerElapsed for WMI events and the flushed handlers.
        StopTimer(this.wmiTimer);
        handler = this.flushedHandler;
        if (handler != null)
        {
            InvokeHandler(handler);
        }

    }

    internal void EnableWatchers()
    {
        if (!RaiseEvents)
        {
            return;
        }
        // Applies to every watcher added so far; watchers added later stay inactive until this
        // runs again.
        for (int index = 0; index < GetCount(this.watchers); index++)
        {
            this.watchers[index].EnableRaisingEvents = true;
        }
    }

    internal void DisableWatchers()
    {
        if (!RaiseEvents)
        {
            return;
        }
        for (int index = 0; index < GetCount(this.watchers); index++)
        {
            SetEnableRaisingEvents(this.watchers[index], false);
        }
    }

    /// <summary>
    /// These helpers cast their object arguments to concrete types, so an argument of the wrong
    /// type throws InvalidCastException.
    /// </summary>
    internal static object RemoveHandler(object source, object value)
    {
        return Delegate.Remove((Delegate)source, (Delegate)value);
    }

    internal static object CombineHandlers(object source, object value)
    {
        return Delegate.Combine((Delegate)source, (Delegate)value);
    }

    internal static void DisposeComponent(object component) => ((Component)component).Dispose();

    internal static void SetTimerInterval(object timer, double value) => ((System.Timers.Timer)timer).Interval = value;

    internal static void AddElapsedHandler(object timer, object handler) => ((System.Timers.Timer)timer).Elapsed += (System.Timers.ElapsedEventHandler)handler;

    internal static object GetResourceString(int id)
    {
        return Localization2.ResourceLookup.RVJCSRliqt(id);
    }

    internal static void AddWmiEventHandler(object watcher, object handler) => ((ManagementEventWatcher)watcher).EventArrived += (EventArrivedEventHandler)handler;

    internal static void StartWatcher(object watcher) => ((ManagementEventWatcher)watcher).Start();

    internal static object GetFilter(object watcher) => ((FileSystemWatcher)watcher).Filter;

    /// <summary>
    /// Two nulls compare equal, and a null never equals a non-null string.
    /// </summary>
    internal static bool StringEquals(object first, object second)
    {
        return (string)first == (string)second;
    }

    internal static object GetPath(object watcher) => ((FileSystemWatcher)watcher).Path;

    internal static int GetCount(object list) => ((List<FileSystemWatcher>)list).Count;

    internal static bool DirectoryExists(object path)
    {
        return Directory.Exists((string)path);
    }

    internal static void AddChangedHandler(object watcher, object handler) => ((FileSystemWatcher)watcher).Changed += (FileSystemEventHandler)handler;

    internal static void AddCreatedHandler(object watcher, object handler) => ((FileSystemWatcher)watcher).Created += (FileSystemEventHandler)handler;

    internal static void AddDeletedHandler(object watcher, object handler) => ((FileSystemWatcher)watcher).Deleted += (FileSystemEventHandler)handler;

    internal static bool IsTimerEnabled(object timer) => ((System.Timers.Timer)timer).Enabled;

    internal static void StartTimer(object timer) => ((System.Timers.Timer)timer).Start();

    internal static void StopTimer(object timer) => ((System.Timers.Timer)timer).Stop();

    internal static void InvokeHandler(object handler) => ((SignalHandler)handler).Invoke();

    internal static void SetEnableRaisingEvents(object watcher, bool value) => ((FileSystemWatcher)watcher).EnableRaisingEvents = value;
}

}
