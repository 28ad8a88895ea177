/*
 * Handles unhandled UI-thread exceptions by showing the error to the user, appending it with its
 * stack trace to a per-process log file under the common application data folder, and then ending
 * the application. ReportException can also be called directly for exceptions caught elsewhere.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ResourceStrings;

namespace ErrorReporting
{
	class ExceptionHandler
	{		 
		/// <summary>
		/// Exits the application in every case; if reporting itself throws, a generic message box
		/// is shown first.
		/// </summary>
		public void OnThreadException(object sender, ThreadExceptionEventArgs t)
		{
			try {
				ReportException(t.Exception);
			} catch {
				try {
					MessageBox.Show(StringTable.GetString(38036), StringTable.GetString(38036), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				} finally {
					Application.Exit();
				}
			}
			Application.Exit();
		}
		
		internal void ReportException(System.Exception ex)
		{
			// Each text falls back to the same placeholder string when that part of the exception
			// is null.
			string strMessage = StringTable.GetString(38062);
			if (ex.Message != null) {
				strMessage = ex.Message;
			}
			string strInnerMessage = StringTable.GetString(38062);
			if (ex.InnerException != null && ex.InnerException.Message != null) {
				strInnerMessage = ex.InnerException.Message;
			}
			string strTrace = StringTable.GetString(38062);
			if (ex.StackTrace != null) {
				strTrace = ex.StackTrace;
			}
			
			string destinationPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
				
			Process currentProcess = Process.GetCurrentProcess();
			// The file name includes the process name, so each executable writes its own log.
			string filePath = destinationPath + StringTable.GetString(38078) + currentProcess.ProcessName + StringTable.GetString(38098);

			string strMainMessage = string.Format(StringTable.GetString(38128), strMessage, strInnerMessage, ex.GetType().ToString());
			string strFullMessage = StringTable.GetString(38190) + strMainMessage + StringTable.GetString(35074) + string.Format(StringTable.GetString(38244), filePath);
			System.Windows.Forms.MessageBox.Show(strFullMessage, StringTable.GetString(38304), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			
			try {
					// Opens in append mode, so reports accumulate; a write failure is shown as raw
					// exception text rather than rethrown.
					using (TextWriter textWriter = new StreamWriter(filePath, true))
					{
						textWriter.Write(strMainMessage);
						textWriter.Write(StringTable.GetString(38332));
						textWriter.Write(strTrace);
						textWriter.Write(StringTable.GetString(38368));
					}
			} catch (System.Exception exInt) { 
				System.Windows.Forms.MessageBox.Show(exInt.ToString());
			}
		}
	}
}
