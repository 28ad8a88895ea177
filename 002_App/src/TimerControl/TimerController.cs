using System.Threading;
using App.Config;
namespace TimerControl
{
	internal partial class TimerController
	{
		/// <summary>
		/// HighPrio stops the timer, MidPrio fires it every second setting and LowPrio every
		/// millisecond setting; the sessions ask for Start (ticking) and Stop under their own names.
		/// </summary>
		internal enum TimerAction { None, HighPrio, MidPrio, LowPrio, Stop = HighPrio, Start = MidPrio }

		/// <summary>
		/// The timer starts stopped; ApplyAction sets it going.
		/// </summary>
		internal TimerController(IClock clock, TimerActionCallback callback)
		{
			this.clock = clock;
			this.callback = callback;
			this.currentAction = TimerAction.None;
			this.timer = new Timer(new TimerCallback(OnTimerTick), null, Timeout.Infinite, Timeout.Infinite);
		}

		private void OnTimerTick(object state)
		{
			((TimerController.TimerActionCallback)this.callback)(this.currentAction);
		}

		internal void ApplyAction(TimerController.TimerAction action)
		{
			int num = ((IClock)this.clock).GetSecond();
			int num2 = ((IClock)this.clock).GetMillisecond();
			this.currentAction = action;
			switch (this.currentAction)
			{
			// A due time of -1 means the timer never fires, which leaves it stopped.
			case TimerController.TimerAction.HighPrio:
				((Timer)this.timer).Change(-1, num);
				break;
			case TimerController.TimerAction.MidPrio:
				((Timer)this.timer).Change(num, num);
				break;
			// Both the due time and the period come from the millisecond setting.
			case TimerController.TimerAction.LowPrio:
				((Timer)this.timer).Change(num2, num2);
				break;
			}
		}

		/// <summary>
		/// This does not restart ticking: the -1 due time leaves the timer stopped.
		/// </summary>
		internal void RestartTimer()
		{
			int num = ((IClock)this.clock).GetSecond();
			((Timer)this.timer).Change(-1, num);
		}
		private object callback;
		private TimerController.TimerAction currentAction;
		private object clock;
		protected object timer;
		internal delegate void TimerActionCallback(TimerController.TimerAction action);
	}
}
