using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using LicenseReports3;
using Reports2;
using miroTor;
using System.ServiceProcess;
using talveNia;
using LicenceStore;

namespace ServiceStatus
{
	partial class ServiceStatusChecker : InetWorkers.BaseInetWorker
	{
		/// <summary>
		/// DetectService names a found service Password and a service enabled in the download
		/// file Internet; the views ask for the same states as Installed and Running.
		/// </summary>
		internal enum ServiceState { Unknown, Installed, Running, Internet = Running, Password = Installed }

		private ServiceState _state;
		
		private System.Xml.XmlDocument _document;
		
		/// <summary>
		/// Detection is lazy. Because Unknown is also a possible result, every read repeats
		/// detection until some other state is found.
		/// </summary>
		/// <summary>
		/// This machine serves network licences once the licence service is installed.
		/// </summary>
		internal talveNia.Network.ServerMode GetServerMode()
		{
			return State == ServiceState.Unknown ? talveNia.Network.ServerMode.None : talveNia.Network.ServerMode.Server;
		}

		internal ServiceState State
		{
			get
			{
				if (_state == ServiceState.Unknown)
					DetectService();
				return _state;
			}
		}
		
		internal System.Xml.XmlDocument Document
		{
			get
			{
				return _document;
			}
			set
			{
				_document = value;
			}
		}
		
		public ServiceStatusChecker()
		{
			_state = ServiceState.Unknown;
		}
		
		/// <summary>
		/// A service whose display name matches wins. Otherwise the Enable attribute in the
		/// download file decides.
		/// </summary>
		internal void DetectService()
		{
			_state = ServiceState.Unknown;
			try
			{
				ServiceController[] services = System.ServiceProcess.ServiceController.GetServices();
				// The loop stops at the first service that matches.
				for (int i = 0; i < services.Length && _state != ServiceState.Password; i++)
				{
					if (services[i].DisplayName.Equals(LicenceStorage.GetDownloadDirectory()))
					{
						_state = ServiceState.Password;
					}
				}
			}
			catch
			{
			}
			if (_state == ServiceState.Password)
				return;
			List<string> fileNames = new System.Collections.Generic.List<string>();
			fileNames.Add(LicenceStorage.GetDownloadFileName());
			string value = LicenceStorage.GetAttributeValue(fileNames, LicenceStorage.Enable);
			// Any attribute value other than the expected string gives Unknown.
			_state = value.Equals(ResourceStrings.StringTable.Cjvtf0fWIq(21840)) ? ServiceState.Internet : ServiceState.Unknown;
		}
	}
}
