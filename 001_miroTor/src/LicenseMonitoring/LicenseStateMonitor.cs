using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using Editions;
using InetWorkers;
using LicenceXml;
using LicenseResources;
using LicensingCore;
using Launcher;
using NetworkAccessState = NetworkAccess.MonpQvRnk1ukiZ8Xce.NetworkAccessState;

namespace LicenseMonitoring
{
    class LicenseStateMonitor : BaseInetWorker
    {
        private NetworkAccessState accessState;       
        internal NetworkAccessState GetAccessState() { return accessState; }

        internal void SetAccessState(NetworkAccessState value)
        {
            accessState = value;
        }

        private EditionKind licenseType;
        internal EditionKind GetLicenseType() { return licenseType; }

        /// <summary>
        /// Hooks run only when the edition actually changes; setting the same value again does
        /// nothing.
        /// </summary>
        internal void SetLicenseType(EditionKind value)
        {
            if (licenseType != value)
            {
                licenseType = value;
                RunStartHooks();
            }
        }

        private XmlDocument stateXml;

        internal XmlDocument GetStateXml() { return stateXml; }

        internal void SetStateXml(XmlDocument value)
        {
            stateXml = value;
        }

        private System.IO.MemoryStream cachedStream;

        private System.Threading.EventWaitHandle stateLock;
        private System.Threading.Timer updateTimer;
        private System.ComponentModel.BackgroundWorker updateWorker;
        private int clientCount;
        private System.DateTime lastCheckTime;
        private System.Net.IPAddress serverAddress;
 
        /// <summary>
        /// Creates our default object instance
        /// </summary>
        public LicenseStateMonitor()
        {
            cachedStream = null;
            stateLock = null;
            updateTimer = null;
            clientCount = 0;
            stateXml = null;
            accessState = NetworkAccessState.NoAccess;
            licenseType = default(EditionKind);

            //--- optimist lock creation ---//
            stateLock = new System.Threading.EventWaitHandle(true, System.Threading.EventResetMode.AutoReset, "D42668C1-58A2-4c9b-99FC-7D6D39C49082");

            //--- create periodic update timer ---//
            updateTimer = new System.Threading.Timer(new System.Threading.TimerCallback(OnUpdateTimer), null, System.Threading.Timeout.Infinite, 5000);

            //--- create async state launcher for the periodic updater ---//
            updateWorker = new System.ComponentModel.BackgroundWorker();
            updateWorker.DoWork += new DoWorkEventHandler(OnUpdateWorkerDoWork);

            lastCheckTime = new System.DateTime(0);
            serverAddress = new System.Net.IPAddress(0);

            licenseStateXml = null;
        }

        /// <summary>
        /// Based on the license state query results returns a short a textual description
        /// </summary>
        /// <returns>
        /// The textual representation of the current license state
        /// </returns>
        internal string GetAccessStateText()
        {
            string lpstrState = "";

            // Reads the state through the product manager's monitor, not this instance. A state
            // without a case returns an empty string.
            switch (Startup2.GetProductManager().GetStatusIndicator().GetAccessState())
            {
                case NetworkAccessState.NoAccess:
                    {
                        lpstrState = miroTor.Properties.Resources.StateNwAccessText_No;
                        break;
                    }
                case NetworkAccessState.Ok:
                    {
                        lpstrState = miroTor.Properties.Resources.StateNwAccessText_Ok;
                        break;
                    }
                case NetworkAccessState.InterfaceMissing:
                    {
                        lpstrState = miroTor.Properties.Resources.StateNwAccessText_InterfaceMissing;
                        break;
                    }
                case NetworkAccessState.Failed:
                    {
                        lpstrState = miroTor.Properties.Resources.StateNwAccessText_Failed;
                        break;
                    }
                case NetworkAccessState.TimeOut:
                    {
                        lpstrState = miroTor.Properties.Resources.StateNwAccessText_TimeOut;
                        break;
                    }
                case NetworkAccessState.Running:
                    {
                        lpstrState = miroTor.Properties.Resources.StateNwAccessText_Run;
                        break;
                    }
            }
            return lpstrState;
        }

        /// <summary>
        /// Updates the current cached license state document from the given license state
        /// </summary>
        /// <param name="stateDocument">The new source for the cached license data</param>
        /// <returns>
        /// A boolean flag indicating if the state of the license server has changed as a result of the operation.
        /// </returns>
        internal bool UpdateAccessState(XmlDocument stateDocument)
        {
            // Any missing document, node or attribute leaves the state as NoAccess. A non-numeric
            // attribute makes int.Parse throw.
            Boolean res = false;

            //--- avoid processing in an invalid state ---//
            NetworkAccessState newState = NetworkAccessState.NoAccess;

            // The loop runs once and serves only as a block that each failed check can break out
            // of.
            while (true) /*false loop*/
            {
                //--- check for constraints ---//
                if (null == stateDocument) break;
                XmlNode stateNode = stateDocument.DocumentElement.SelectSingleNode(ResourceNames.SvrState);
                if (null == stateNode) break;
                if (null == stateNode.Attributes) break;
                XmlAttribute accessAttribute = stateNode.Attributes[LicenseSettings.SvrAccessState];
                if (null == accessAttribute) break;

                int state = int.Parse(accessAttribute.Value);
                newState = NetworkAccess.MonpQvRnk1ukiZ8Xce.FromInt(state);

                break;
            }

            // The return value reports a change, and the new state is stored even when unchanged.
            res = (accessState != newState);
            accessState = newState;

            return res;
        }

        /// <summary>
        /// Connects (if not yet connected) to the net server and invokes the given action upon success.
        /// </summary>
        internal void StartAsyncUpdate(
            Callback onStarted,
            Callback onCompleted)
        {
            //--- check if we already have connection (even if license is invalid) ---//
            if (EditionKind.Network == licenseType)
            {
                // Running is set and pre hooks run before the worker thread starts, so observers
                // see the update in progress.
                accessState = NetworkAccessState.Running;
                RunPreHooks();

                onStarted();

                System.Threading.Thread updateThread;

                //--- Passing the UI culture information from the current thread context to the thread. ---//				
                updateThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(FetchServiceLicense));
                // The new thread gets the caller's culture so resource texts and formatting match
                // the UI.
                updateThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                updateThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

                updateThread.Start(onCompleted);
            }
        }

        internal void FetchServiceLicense(object callback)
        {
            // syncRoot serializes this fetch with the periodic update.
            lock (syncRoot)
            {
                try
                {
                    Startup2.LogEventCode(2600, "License State Update in progress");

                    LicenceXmlBuilder builder = new LicenceXmlBuilder(null);
                    XmlDocument request = builder.CreateLicenceRequest(LicenseSettings.FctGetNetSvcLic);

                    stateXml = Startup2.GetSoapClient().Call(request);
                    UpdateAccessState(stateXml);

                    // The state document is kept only when access is Ok; otherwise it is cleared.
                    if (NetworkAccessState.Ok != accessState)
                    {
                        stateXml = null;
                    }

                    Startup2.LogEventCode(2601, "License State Update completed");
                }
                catch (Exception)
                {
                    Startup2.LogEvent(-1, "Receiving the license state failed: ");
                    accessState = NetworkAccessState.NoAccess;
                }

                RunPostHooks();

                ((Callback)callback)();
            }
        }

        private void UpdateLicenseState()
        {
			// If the named event cannot be taken within 2 seconds, this cycle is skipped without
			// any update.
			if (stateLock.WaitOne(2000, false))
			{
				lock (syncRoot)
				{
					try
					{
						// Create license request and processes the response deriving from it.
	                    LicenceXmlBuilder builder = new LicenceXmlBuilder(null);
	                    XmlDocument request = builder.CreateLicenceRequest(LicenseSettings.FctGetNetLicState);
						
						licenseStateXml = Startup2.GetSoapClient().Call(request);
						lastCheckTime = System.DateTime.Now;
						
						// Start hooks run only when the access state actually changed.
						if (UpdateAccessState(licenseStateXml))
						{
							RunStartHooks();
						}
					}
					finally
					{
						// Releasing in finally keeps a failed call from leaving the event
						// unsignalled, which would block every later wait.
						stateLock.Set();
					}
				}
			}
        }

        #region Public Methods

        /// <summary>
        /// This function enables the UI server state updater,  if there is at least 1 active client.
        /// </summary>
        internal void StartPolling()
        {
            // The timer starts only for the first client; later clients just raise the count.
            if (0 == clientCount)
            {
                //--- enable "license updater" if there are interested parties ---//
                updateTimer.Change(0, 6000); // poll every six seconds
            }
            clientCount++;
        }

        /// <summary>
        /// This function disables the UI server state updater.
        /// </summary>
        internal void StopPolling()
        {
            // The count never goes below zero, so extra Stop calls are harmless.
            clientCount = (0 < clientCount) ? (clientCount - 1) : 0;

            if (0 == clientCount)
            {
                updateTimer.Change(-1, 6000); // disable updates
            }
        }

        /// <summary>
        /// Performs a periodic license state update.
        /// </summary>
        private void OnUpdateTimer(object state)
        {
            //--- we have to adjust the timer since callback timer events are un-concatenated ---//
            updateTimer.Change(6000, 6000);

            // RunWorkerAsync throws while the worker is still busy; that tick is skipped.
            try
            {
                updateWorker.RunWorkerAsync();
            }
            catch
            {
            }
        }

        private void OnUpdateWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            UpdateLicenseState();
        }

        internal DateTime GetLastCheckTime() 
        {
            return lastCheckTime;
        }

        // Other names the views use for the getters of this class.
        internal EditionKind GetEdition() { return GetLicenseType(); }

        /// <summary>
        /// A network licence is served by another machine; any other licence is local.
        /// </summary>
        internal talveNia.Licensing.ConnectionState State
        {
            get { return GetLicenseType() == EditionKind.Network ? talveNia.Licensing.ConnectionState.Remote : talveNia.Licensing.ConnectionState.Local; }
        }

        internal System.IO.MemoryStream GetCachedStream() 
        {
            System.IO.MemoryStream result = null;
            
            // Returns null if the lock is not obtained within 500 ms, so callers must handle null.
            if (stateLock.WaitOne(500, false))
            {
                try
                {
                    result = cachedStream;
                }
                finally
                {
                    stateLock.Set();
                }
            }

            return result;
        }

        private XmlDocument licenseStateXml;
        internal XmlDocument GetLicenseStateXml() 
        {
            XmlDocument result = null;

			// Null is returned both on lock timeout and when no state has been fetched yet.
			if (stateLock.WaitOne(500, false))
			{
	            try
	            {
	                result = licenseStateXml;
	            }
	            finally
	            {
	                stateLock.Set();
	            }
	        }

            return result;
        }
       
        #endregion 
    }
}
