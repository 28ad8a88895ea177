/*
 * Finds a top-level window by the class name from ResourceStrings.gheDKg0V85(644) and sends it a
 * string as an ANSI null-terminated buffer through Win32 WM_COPYDATA (74). SendTaggedMessage wraps
 * its two arguments in resource pieces first, and the constructor runs
 * Startup.AppBootstrap.Initialize.
 */
using System;
using System.Runtime.InteropServices;
using Bootstrap;
using ResourceStrings = Localization2.ResourceLookup;

namespace WindowMessaging
{
	internal class WindowMessenger
	{
		[DllImport("user32.DLL", EntryPoint = "SendMessage", CharSet = CharSet.Ansi)]
		public static extern int SendMessage(IntPtr windowHandle, uint message, uint wParam, ref WindowMessenger.CopyDataStruct data);

		[DllImport("user32.DLL", EntryPoint = "FindWindow", CharSet = CharSet.Ansi)]
		public static extern IntPtr FindWindow(string className, IntPtr windowName);

		public void SendCopyDataToWindow(string s)
		{
            string text = ResourceStrings.gheDKg0V85(644);
            IntPtr intPtr = FindWindow(text, IntPtr.Zero);
            // When no window matches, nothing is sent and no error is raised.
            if (intPtr == IntPtr.Zero)
            {
                return;
            }
            CopyDataStruct copyData = default(CopyDataStruct);
            copyData.DataValue = (IntPtr)1852405620;
            copyData.Data = s;
            // ANSI byte count plus one counts the terminating null of the ANSI string, so "abc" gives 4.
            copyData.DataLength = System.Text.Encoding.Default.GetByteCount(s) + 1;
            // SendMessage blocks until the receiving window handles the message, and its result is
            // ignored.
            SendMessage(intPtr, 74u, 0u, ref copyData);
        }

		public void SendTaggedMessage(int x, string y)
		{
			// With x = 5 the string is piece 676, then "5", piece 698, y, then piece 706.
			string s = ResourceStrings.gheDKg0V85(676) + x.ToString() + ResourceStrings.gheDKg0V85(698) + y + ResourceStrings.gheDKg0V85(706);
			this.SendCopyDataToWindow(s);
		}

		public WindowMessenger()
		{
			Startup.AppBootstrap.Initialize();
		}

		/// <summary>
		/// Field order must match Win32 COPYDATASTRUCT (dwData, cbData, lpData), since SendMessage
		/// reads this layout.
		/// </summary>
		public struct CopyDataStruct
		{
			public IntPtr DataValue;

			public int DataLength;

			[MarshalAs(UnmanagedType.LPStr)]
			public string Data;
		}
	}
}
