/*
 * Asks the licence service for the WMI state and the machine fingerprint, and turns a stored state
 * code into a localized error text. Each request is built by LicenceXmlBuilder, sent over the
 * shared SOAP client, and read as an attribute of the response node.
 */
using System.Xml;
using System.Xml.XPath;
using System.Threading;

namespace AccountServices
{
	class WmiAccountState
	{
		private int iState;
		internal System.Threading.EventWaitHandle WaitHandle;

		internal int State {
			get {return iState;}
			set {iState = value;}
		}

		internal WmiAccountState()
		{
			this.iState = 0;
			// Starts signaled, so the first GetFingerprint caller passes at once; auto-reset then
			// admits one caller at a time until Set.
			WaitHandle = new System.Threading.EventWaitHandle(true, System.Threading.EventResetMode.AutoReset);
		}

		internal string GetErrorMessage()
		{
			string strError = "";

			switch (this.iState)
			{
				case 0:
					break;
				case 1:
					strError = miroTor.Properties.Resources.AccountErrMsg_WMI_AccessDenied;
					break;
				case 2:
					strError = miroTor.Properties.Resources.AccountErrMsg_WMI_NotInstalled;
					break;
			}

			return strError;
		}

		internal void LoadStateFromXml()
		{
			LicenceXml.LicenceXmlBuilder oRquestor = new LicenceXml.LicenceXmlBuilder(null);
			XmlDocument xmlRequest = oRquestor.CreateLicenceRequest(LicensingCore.LicenseSettings.FctWMIstate);
							
			XmlDocument xmlResponse = Launcher.Startup2.GetSoapClient().Call(xmlRequest);
			XmlNode myResponse = xmlResponse.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetResponsePath());
			if (myResponse != null) {
			
				//State.
				try {
					// The parsed value goes to the core service's State, not to iState; a missing
					// attribute or non-numeric text is swallowed.
					Launcher.Startup2.GetProductManager().GetCoreService().State = int.Parse(myResponse.Attributes[LicensingCore.LicenseSettings.WMIstate].Value);
				} catch {}

			}
		}

		internal string GetFingerprint() {
		
			string strFP = "";
			if (WaitHandle.WaitOne(60000, false)) {
				try {
				LicenceXml.LicenceXmlBuilder oRquestor = new LicenceXml.LicenceXmlBuilder(null);
				XmlDocument xmlRequest = oRquestor.CreateLicenceRequest(LicensingCore.LicenseSettings.FctGetFP);
			
				XmlDocument xmlResponse = Launcher.Startup2.GetSoapClient().Call(xmlRequest);
				XmlNode myResponse = xmlResponse.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetResponsePath());
				if (myResponse != null) {	
			
					//Get the fingerprint...
					try {
						strFP = myResponse.Attributes[LicensingCore.LicenseSettings.Fingerprint].Value;
					} catch {}
				}
				} finally {
					// Re-signals even when the call throws; a 60-second timeout skips the request
					// and returns an empty string.
					WaitHandle.Set();
				}
			}
			return strFP;
		}
	}
}
