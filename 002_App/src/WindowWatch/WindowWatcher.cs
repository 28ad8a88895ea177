/*
 * Runs a timed sequence of entries on a System.Timers.Timer. Each tick adds the timer interval to
 * the current entry's elapsed time; once that reaches the entry's duration, the entry's action
 * runs and the sequence moves on. AppendTimeSpans must fill the list before Restart, which resets
 * entries[0]. For the shown entry, a message built from its kind is displayed in a dialog on every
 * screen, each on its own thread, and the owner window is passed the entry kind. The placements
 * list is shared by the timer thread and callers, so showing and closing both lock it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using A7seVlOkfcYosM4BMKU;
using dPdpy5OWvaMVIjLqpDo;
using fO7mUSOFedvW1mYFh0s;
using iPLjlwmXVQldQ2cT1Vp;
using l6OqkZOX3QrELB6CyDH;
using HostRuntime;
using nQjmNEOlOrCnNYgG9oH;
using TokenStore;
using rx0SSBOPM5RUwt0sWia;
using X3JnBfW5fpLYRY1Ow6i;

namespace WindowWatch
{
    internal class WindowWatcher
    {
        /// <summary>
        /// Caller entries followed by the four fixed steps added in AppendTimeSpans, walked in
        /// order by currentIndex.
        /// </summary>
        private List<TimedEntry> entries;

        private int currentIndex;

        /// <summary>
        /// Set by AppendTimeSpans to the index of the Finish entry it just appended, which is shown
        /// when the owner flag forces the Idle state.
        /// </summary>
        private int lastIndex;

        /// <summary>
        /// One placement per screen for the message currently shown, guarded by a Monitor lock on
        /// this list itself.
        /// </summary>
        private List<ScreenPlacement> placements;

        private object owner;

        private WatchState state;

        private object parser;

        /// <summary>
        /// Set by Halt, or by a Suspend entry while Idle, to stop the tick loop from restarting the
        /// timer; cleared when the loop ends.
        /// </summary>
        private bool halted;

        private bool running;

        /// <summary>
        /// Held as object and cast to System.Timers.Timer at each use through the static helpers.
        /// </summary>
        private object timer;

        private object label;

        private object title;

        private static object instance;

        /// <summary>
        /// Defaults are assigned first and then overwritten by the arguments. The default title is
        /// kept only when titleText is exactly the empty string.
        /// </summary>
        internal WindowWatcher(OwnerWindow ownerWindow, string labelText, string titleText, IDateParser dateParser)
        {
            Initialize();
            entries = new List<TimedEntry>();
            parser = null;
            halted = false;
            running = false;
            // Elapsed is raised on a thread-pool thread, so OnTimerElapsed, ShowPlacements and
            // CloseAllPlacements run off the UI thread.
            timer = new System.Timers.Timer();
            label = "";
            title = ResourceLookup.GetDefaultTitle();
            ((System.Timers.Timer) timer).Elapsed += OnTimerElapsed;
            placements = new List<ScreenPlacement>();
            state = WatchState.Stopped;
            currentIndex = 0;
            owner = ownerWindow;
            label = labelText;
            var flag = titleText != "";
            if (flag)
            {
                title = titleText;
            }

            parser = dateParser;
        }

        internal WatchState GetState()
        {
            return state;
        }

        internal Command GetCurrentEntryKind()
        {
            Command result;
            if (currentIndex < entries.Count && currentIndex >= 0)
            {
                result = entries[currentIndex].Kind;
            }
            else
            {
                result = Command.None;
            }

            return result;
        }

        /// <summary>
        /// The spans are read from the parser before the list changes. For example, 3 caller
        /// entries give 7 entries with lastIndex 6. A second call appends four more fixed steps and
        /// moves lastIndex to the newer Finish entry.
        /// </summary>
        internal void AppendTimeSpans(List<TimedEntry> e)
        {
            var countdownSpan = ((IDateParser) parser).GetCountdownSpan();
            var closeSpan = ((IDateParser) parser).GetCloseSpan();
            var terminateSpan = ((IDateParser) parser).GetTerminateSpan();
            var finalSpan = ((IDateParser) parser).GetFinalSpan();
            entries.AddRange(e);
            entries.Add(new TimedEntry(Command.Countdown, countdownSpan));
            entries.Add(new TimedEntry(Command.Close, closeSpan));
            entries.Add(new TimedEntry(Command.Terminate, terminateSpan));
            entries.Add(new TimedEntry(Command.Finish, finalSpan));
            lastIndex = entries.Count - 1;
        }

        /// <summary>
        /// Requires at least one entry, otherwise entries[0] throws. The first tick comes after 10
        /// ms; later ticks use the parser's settings value.
        /// </summary>
        internal void Restart()
        {
            // The running flag is cleared when the tick loop ends or on Halt, so a second Restart
            // while the loop is active is ignored.
            if (running) return;
            running = true;
            halted = false;
            state = WatchState.Running;
            currentIndex = 0;
            // Only the first entry is reset here; each later entry's elapsed time is reset when
            // the sequence reaches it.
            entries[0].Elapsed = new TimeSpan(0L);
            SetInterval(timer, 10d);
            StartTimer(timer);
        }

        /// <summary>
        /// halted is set before the timer stops, so a tick already in progress sees it and does not
        /// restart the timer.
        /// </summary>
        internal void Halt()
        {
            halted = true;
            StopTimer(timer);
            running = false;
            CloseAllPlacements();
        }

        internal void OnTimerElapsed(object sender, ElapsedEventArgs args)
        {
            TimedEntry entry = null;
            // The timer stays stopped while the tick does its work, including the 500 ms pause in
            // ShowPlacements, and is started again only at the end.
            StopTimer(timer);
            // When the previous tick left the state Idle, this tick does nothing except clear
            // running, which ends the loop.
            var active = state != WatchState.Idle;
            if (active)
            {
                state = CheckOwnerFlag(owner) ? WatchState.Idle : WatchState.Running;
                entry = entries[currentIndex];
                // Adds the interval that just passed. With a settings value of 1000 and a 3 s
                // entry, the ticks add 10, 1000, 1000 and 1000 ms, so the entry is due on the
                // fourth tick at 3010 ms.
                entry.Elapsed += new TimeSpan(0, 0, 0, 0, (int) GetInterval(timer));
                if (state == WatchState.Idle)
                {
                    // While Idle, a Suspend entry only halts the loop. Any other kind switches to
                    // the Finish entry at level 1 and shows it; the next tick then finds the state
                    // Idle and ends the loop.
                    if (entry.Kind == Command.Suspend)
                    {
                        halted = true;
                    }
                    else
                    {
                        entry = entries[lastIndex];
                        entry.Level = 1;
                        ShowPlacements(entry);
                        // Exceptions from the owner are dropped so that the tick still reaches the
                        // timer restart.
                        try
                        {
                            ApplyOwnerKind(owner, entry.Kind);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    var due = IsAtLeast(entry.Elapsed, entry.Duration);
                    if (due)
                    {
                        // The action runs before advancing. At the last entry, entry becomes null,
                        // so nothing is shown and the loop ends.
                        ExecuteEntryAction(entries[currentIndex]);
                        if (currentIndex < entries.Count - 1)
                        {
                            currentIndex++;
                            entry = entries[currentIndex];
                            entry.Elapsed = new TimeSpan(0L);
                        }
                        else
                        {
                            entry = null;
                        }
                    }

                    // This runs on every tick, not only when an entry becomes due, so the dialogs
                    // are closed and rebuilt each tick.
                    if (entry != null)
                    {
                        ShowPlacements(entry);
                        try
                        {
                            ApplyOwnerKind(owner, entry.Kind);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                var keepRunning = entry != null && !halted;
                if (keepRunning)
                {
                    ((System.Timers.Timer) timer).Interval = GetSettingsValue(parser);
                    StartTimer(timer);
                    return;
                }

                halted = false;
            }

            // Reached only when the loop ends, so Restart can start it again; while ticks keep
            // going, the early return leaves running set.
            running = false;
        }

        /// <summary>
        /// Only Close and Terminate act, and only when the owner's IsFlagSet returns true. Dialogs
        /// are closed first; Close then asks the process's main window to close, while Terminate
        /// kills the process.
        /// </summary>
        private void ExecuteEntryAction(TimedEntry e)
        {
            var kind = e.Kind;
            if (kind == Command.Close)
            {
                var flag = IsOwnerFlagSet(owner);
                if (flag)
                {
                    CloseAllPlacements();
                    CloseMainWindow2(GetCurrentProcess());
                }
            }
            else if (kind == Command.Terminate)
            {
                var flag2 = IsOwnerFlagSet(owner);
                if (flag2)
                {
                    CloseAllPlacements();
                    ((Process) GetCurrentProcess()).Kill();
                }
            }
        }

        /// <summary>
        /// Kinds not handled here yield null, which makes ShowPlacements show nothing for that
        /// entry.
        /// </summary>
        private string BuildMessage(TimedEntry e)
        {
            string result = null;
            var flag = e.Kind == Command.Finish;
            if (flag)
            {
                result = (string) title;
            }
            else
            {
                var flag2 = e.Kind == Command.Notify;
                if (flag2)
                {
                    result = (string) FormatPair(GetResourceString(26046), label);
                }
                else
                {
                    var flag3 = e.Kind == Command.Countdown;
                    if (flag3)
                    {
                        if (((OwnerWindow) owner).IsFlagSet())
                        {
                            // For a 60 s duration with 15 s elapsed, 45 s is passed as the only
                            // argument to the assembled format.
                            var remaining = e.Duration - e.Elapsed;
                            var template = String.Format((string) GetFormatTemplate(), GetResourceString(26056));
                            // The label, the suffix and the formatted template fill indices 0 to 2
                            // of this format. The result is then used as a format string itself,
                            // with the remaining time as index 0.
                            var format = (string) FormatQuad(GetResourceString(26100), label, GetSuffix(), template);
                            result = String.Format(format, remaining);
                        }
                        else
                        {
                            result = String.Format((string) GetResourceString(26130), label, ResourceLookup.GetSuffix());
                        }
                    }
                    else
                    {
                        var flag4 = e.Kind == Command.Close;
                        if (flag4)
                        {
                            result = (string) GetDefaultLabel();
                        }
                        else
                        {
                            var flag5 = e.Kind == Command.Terminate;
                            if (flag5)
                            {
                                result = (string) GetFallbackLabel();
                            }
                        }
                    }
                }
            }

            return result;
        }

        private void ShowPlacements(TimedEntry e)
        {
            // Old dialogs are closed and the pause runs before the lock is taken, so this thread
            // sleeps without holding the list.
            CloseAllPlacements();
            Pause(500);
            var l = placements;
            var obj = false;
            try
            {
                Monitor.Enter(l, ref obj);
                var x = BuildMessage(e);
                // The display time is 80 % of the settings value, truncated to an int; 1000 gives
                // 800.
                var displayTime = (int) (0.8 * GetSettingsValue(parser));
                var flag2 = x != null && x.Length > 0;
                if (flag2)
                {
                    var screens = (Screen[]) GetAllScreens();
                    for (var i = 0; i < screens.Length; i++)
                    {
                        var placement = new ScreenPlacement();
                        placement.Level = e.Level;
                        placement.TargetScreen = screens[i];
                        placement.DisplayTime = displayTime;
                        placement.Message = x;
                        placements.Add(placement);
                    }

                    // The list was just cleared, so this loop starts one worker per new placement.
                    // The null check keeps any placement from being started twice.
                    for (var j = 0; j < GetPlacementCount(placements); j++)
                    {
                        var placement2 = placements[j];
                        placement2.Message = x;
                        var flag3 = placement2.Worker == null;
                        if (flag3)
                        {
                            placement2.Worker = new Thread(ShowOnScreen);
                            ((Thread) placement2.Worker).Start(placement2);
                        }
                    }
                }
            }
            finally
            {
                if (obj)
                {
                    Monitor.Exit(l);
                }
            }
        }

        /// <summary>
        /// Runs on the placement's worker thread, so the window is created and shown there.
        /// ShowDialog blocks this thread until the window closes.
        /// </summary>
        private void ShowOnScreen(object data)
        {
            var placement = (ScreenPlacement) data;
            placement.Window = new PlacementRunner(placement);
            SetStartPosition(placement.Window, FormStartPosition.Manual);
            var area = GetWorkingArea(placement.TargetScreen);
            ((Control) placement.Window).Left = area.X + area.Width / 2 - ((Control) placement.Window).Width / 2;
            area = GetWorkingArea(placement.TargetScreen);
            SetTop(placement.Window, area.Y + area.Height / 2 - GetControlHeight(placement.Window) / 2);
            ShowDialog2(placement.Window);
        }

        private void CloseAllPlacements()
        {
            var l = placements;
            var obj = false;
            try
            {
                Monitor.Enter(l, ref obj);
                var flag = placements != null;
                if (flag)
                {
                    // Only placements whose worker has already set Window are closed. Every
                    // placement is removed by the Clear that follows.
                    for (var i = 0; i < GetPlacementCount(placements); i++)
                    {
                        var placement = placements[i];
                        var flag2 = placement.Window != null;
                        if (flag2)
                        {
                            var worker = (Thread) placement.Worker;
                            var flag3 = worker != null;
                            if (flag3)
                            {
                                RunPlacement(placement.Window);
                            }
                        }
                    }

                    ClearPlacements(placements);
                }
            }
            finally
            {
                if (obj)
                {
                    Monitor.Exit(l);
                }
            }
        }

        /// <summary>
        /// Each helper casts its object argument to a concrete type and makes one call. This is how
        /// the object-typed fields timer, owner and parser are used, and an argument of another
        /// type throws InvalidCastException.
        /// </summary>
        internal static void Initialize() => Startup.AppBootstrap.Initialize();
        internal static object CreateDefaultTitle() => ResourceLookup.GetDefaultTitle();
        internal static void SubscribeElapsed(object e, object l) => ((System.Timers.Timer) e).Elapsed += (ElapsedEventHandler) l;
        internal static bool IsInstanceNull() => instance == null;
        internal static WindowWatcher GetInstance() => (WindowWatcher) instance;
        internal static int GetEntryCount(object e) => ((List<TimedEntry>) e).Count;
        internal static void SetInterval(object e, double l) => ((System.Timers.Timer) e).Interval = l;
        internal static void StartTimer(object e) => ((System.Timers.Timer) e).Start();
        internal static void StopTimer(object e) => ((System.Timers.Timer) e).Stop();
        internal static bool CheckOwnerFlag(object e) => ((OwnerWindow) e).HasFlag();
        internal static double GetInterval(object e) => ((System.Timers.Timer) e).Interval;
        internal static void ApplyOwnerKind(object e, Command l) => ((OwnerWindow) e).ApplyKind(l);
        /// <summary>
        /// The comparison is inclusive, so an entry is due as soon as elapsed equals its duration.
        /// </summary>
        internal static bool IsAtLeast(TimeSpan e, TimeSpan l) => e >= l;
        internal static int GetSettingsValue(object e) => ((IDateParser) e).GetSettingsValue();
        internal static bool IsOwnerFlagSet(object e) => ((OwnerWindow) e).IsFlagSet();
        internal static object GetCurrentProcess() => Process.GetCurrentProcess();
        internal static bool CloseMainWindow2(object e) => ((Process) e).CloseMainWindow();
        internal static object GetResourceString(int e) => ResourceStrings.Get(e);
        internal static object FormatPair(object e, object l) => String.Format((string) e, l);
        internal static object GetFormatTemplate() => ResourceLookup.GetFormatTemplate();
        internal static object GetSuffix() => ResourceLookup.GetSuffix();
        internal static object FormatQuad(object e, object l, object o, object x) => String.Format((string) e, l, o, x);
        internal static object FormatTriple(object e, object l, object o) => String.Format((string) e, l, o);
        internal static object GetDefaultLabel() => ResourceLookup.GetDefaultLabel();
        internal static object GetFallbackLabel() => ResourceLookup.GetFallbackLabel();
        /// <summary>
        /// Blocks the calling thread, which is the timer thread when called from ShowPlacements.
        /// </summary>
        internal static void Pause(int e) => Thread.Sleep(e);
        internal static object GetAllScreens() => Screen.AllScreens;
        internal static int GetPlacementCount(object e) => ((List<ScreenPlacement>) e).Count;
        internal static void SetStartPosition(object e, FormStartPosition l) => ((Form) e).StartPosition = l;
        internal static Rectangle GetWorkingArea(object e) => ((Screen) e).WorkingArea;
        internal static int GetControlHeight(object e) => ((Control) e).Height;
        internal static void SetTop(object e, int l) => ((Control) e).Top = l;
        internal static DialogResult ShowDialog2(object e) => ((Form) e).ShowDialog();
        /// <summary>
        /// Asks the placement window to close itself, which ends the ShowDialog call on that
        /// placement's worker thread.
        /// </summary>
        internal static void RunPlacement(object e) => ((PlacementRunner) e).CloseWindow();
        internal static void ClearPlacements(object e) => ((List<ScreenPlacement>) e).Clear();
    }
}
