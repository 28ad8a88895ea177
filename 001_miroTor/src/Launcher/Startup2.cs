using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ResourceStrings;

namespace Launcher {
    static class Startup2 {

        #region Declarations

        // ProxyConfigManager Instance.
        static NetworkConfiguration.ProxyConfigManager appState;

        // ServiceContainer Instance.
        static ServiceComposition.ServiceContainer productManager;

        // ServiceCaller Instance.
        static LicenceClient.ServiceCaller soapClient;

        // FileLogger Instance.
        static FileLogging.FileLogger logger;

        // UsersAccessGranter Instance.
        static SecurityAccess.UsersAccessGranter configProvider;

        // Main view.
        internal static Messaging.IMessenger MainView = null;

        // Startup information.
        internal static Lifecycle.ILifecycle StartupInfo = new Checks.ActivationChecker();

        // Main Window
        internal static miroTor.miroTorMainFrame MainFrame;

        // Version of the current exe.
        internal static System.Reflection.AssemblyFileVersionAttribute AssemblyFileVersion;

        [DllImport("user32.DLL", EntryPoint = "ShowWindow", CharSet = CharSet.Ansi)]
        public static extern int ShowWindow(IntPtr hWnd, int nCmdShow);
        #endregion

        #region Accessing

        /// <summary>
        /// Singleton pattern for this assembly. The readonly
        /// instance handle containing all control objects
        /// of this assembly.
        /// 
        /// Within this application only here an instance
        /// gets created.
        /// </summary>
        internal static NetworkConfiguration.ProxyConfigManager GetAppState() {
            // Created lazily with the logger and configuration provider. Not thread-safe: two
            // threads calling at the same time could each create an instance.
            if (appState == null)
                appState = new NetworkConfiguration.ProxyConfigManager(GetLogger(), GetConfigProvider());
            
            return appState;
        }

        /// <summary>
        /// Singleton pattern for this assembly. The readonly
        /// instance handle containing all control objects
        /// of this assembly.
        /// 
        /// Within this application only here an instance
        /// gets created.
        /// </summary>
        internal static ServiceComposition.ServiceContainer GetProductManager() {
            if (productManager == null)
                productManager = new ServiceComposition.ServiceContainer();
            
            return productManager;
        }
		
		/// <summary>
		/// Singleton pattern for this assembly. The readonly
		/// instance handle containing all object oriented
		/// entities of this assembly.
		/// 
		/// Within this application only here an instance
		/// gets created.
		/// </summary>
		internal static LicenceClient.ServiceCaller GetSoapClient() {
            if (soapClient == null)
                soapClient = new LicenceClient.ServiceCaller();
            
            return soapClient;
        }

        /// <summary>
        /// Singleton pattern for this assembly. The readonly
        /// instance handle containing all object oriented
        /// entities of this assembly.
        /// 
        /// Within this application only here an instance
        /// gets created.
        /// </summary>
        internal static Notifications.INotificationSink GetLogger() {
            if (logger == null)
                logger = new FileLogging.FileLogger();
            
            return logger;
        }

        /// <summary>
        /// Singleton pattern for this assembly. The readonly
        /// instance handle containing all object oriented
        /// entities of this assembly.
        /// 
        /// Within this application only here an instance
        /// gets created.
        /// </summary>
        internal static LicensingContracts.ILicenseInfo GetConfigProvider() {
            if (configProvider == null)
                configProvider = new SecurityAccess.UsersAccessGranter();
            
            return configProvider;
        }
		
		/// <summary>
		/// Returns the main view.
		/// </summary>
		internal static Messaging.IMessenger GetMainView() {
            return MainView;
        }
		
		/// <summary>
		/// Returns the startup information.
		/// </summary>
		internal static Lifecycle.ILifecycle GetStartupInfo() {
            return StartupInfo;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Writes an entry with the given code and text to the log.
        /// </summary>
        internal static void LogEvent(int e, string o) {
           GetLogger().PostNotice(e, o);
        }

        /// <summary>
        /// Writes an entry with the given code and without text to the log.
        /// </summary>
        internal static void LogEventCode(int e, string o) {
           // The text argument is ignored and an empty text is always logged.
           GetLogger().PostNotice(e, "");
        }
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main() {
			int result = 0;
            
            try
            {
                ErrorReporting.ExceptionHandler handler = new ErrorReporting.ExceptionHandler();
                // Covers exceptions on the UI thread only. Exceptions thrown in Run before or
                // outside the message loop reach the catch below.
                Application.ThreadException += new ThreadExceptionEventHandler(handler.OnThreadException);
                
                result = Run();
                
            } catch (Exception ex) {
                ErrorReporting.ExceptionHandler fallbackHandler = new ErrorReporting.ExceptionHandler();
                fallbackHandler.ReportException(ex);
                // Exit code 1 marks a startup that ended in an unhandled exception.
                result = 1;
            }
            
            return result;
        }

        /// <summary>
        /// Runs the startup checks in order and returns the process exit code. Each check that
        /// fails shows its message and leaves the loop by break, so later checks and the main
        /// window are skipped. The loop never repeats; it only gives every check one common exit.
        /// </summary>
        static int Run() {
			int retVal = 0;
			RegistryProbes.RegistryChecker registryChecker = new RegistryProbes.RegistryChecker(GetLogger());

			// Read once before the checks, so changing the opt-out while the program runs has no
			// effect until the next start.
			bool hasMachineOptOut = registryChecker.HasMachineOptOut();

			LogEvent(2001, StringTable.GetString(37638));
			LogEvent(2001, StringTable.GetString(37734));

			// Set the culture before any window or message box exists, so that all later text uses
			// it.
			App.Locale.LocaleSettings.SetCulture();
			
			// Both calls must come before the first window is created. Windows Forms throws if the
			// text rendering default is set after that.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			
			int iMajorVersionOS = System.Environment.OSVersion.Version.Major;
			int iMinorVersionOS = System.Environment.OSVersion.Version.Minor;
			int iMicroVersionOS = System.Environment.OSVersion.Version.Build;
			
			// Every path out of this loop ends in break. The code after it runs in all cases,
			// including after a failed check, so it must not assume the main window was shown.
			while (true) {
				//Windows XP or newer is required unless the machine opts out of this check.
				if (!hasMachineOptOut && (iMajorVersionOS < 5 || (iMajorVersionOS == 5 && iMinorVersionOS < 1))) {
					System.Windows.Forms.MessageBox.Show(miroTor.Properties.Resources.ErrMsg_OS_NotSupported, miroTor.Properties.Resources.ErrMsg_HeadText);
					break;
				}
				
				// Only checks that the resource string parses as an integer; the value itself is
				// not used. A failure here stops startup before any registry or process work is
				// done.
				bool bParsable = true;
				try {
					int iVersion = int.Parse(StringTable.GetString(21834));
				} catch {
					bParsable = false;
				}
				if (!bParsable) {
					System.Windows.Forms.MessageBox.Show(miroTor.Properties.Resources.ErrMsg_LM_ZeroParsing, miroTor.Properties.Resources.ErrMsg_HeadText);
					break;
				}
				
				//Check if .NET Framework is installed on this PC.
				bool bDotNetFrameworkInstalled = false;
				RegistryKey rgkSubKey = null;
				
				// The registry probe runs only on Windows 6.1 and older. For example, 6.1 is
				// probed, while 6.2 and 10.0 skip it and count as having the component.
				if (!(iMajorVersionOS > 6 || (iMajorVersionOS == 6 && iMinorVersionOS > 1))) {
					try {
						// Runs exactly once. Both exits are break, and any exception counts as the
						// component being absent.
						while (true) {
							rgkSubKey = Registry.LocalMachine.OpenSubKey(StringTable.GetString(37768));
							if (rgkSubKey != null) {
								object oInstallSuccess = rgkSubKey.GetValue(StringTable.GetString(37872));
								if (oInstallSuccess != null) {
									bDotNetFrameworkInstalled = true;
								}
								rgkSubKey.Close();
								rgkSubKey = null;
							}
							
							if (bDotNetFrameworkInstalled) {
								break;
							}
							
							break;
						}
					} catch {
						bDotNetFrameworkInstalled = false;
					} finally {
						if (rgkSubKey != null)
							rgkSubKey.Close();
					}
					
					if (!bDotNetFrameworkInstalled) {
						System.Windows.Forms.MessageBox.Show(miroTor.Properties.Resources.ErrMsg_DotNet_NotSupported, miroTor.Properties.Resources.ErrMsg_HeadText);
						break;
					}
				}
				
				//Check if there is another instance already running.
				bool boIsAlreadyRunning = false;
				try {
					Process[] processArr = null;
					// Only a copy in the same session is brought to the front. A copy in another
					// session does not stop this start, but it turns updates off.
					int iAktuellSessionId = Process.GetCurrentProcess().SessionId;
					
					processArr = Process.GetProcessesByName(StringTable.GetString(37890));
					                        
					if (processArr == null || processArr.Length == 0) {
						boIsAlreadyRunning = false;
					} else {
						for (int i=0; i < processArr.Length; i++) {
							try	{
								Process myProcess = processArr[i];
								if (myProcess.SessionId == iAktuellSessionId) {
									//Both of them are running in the same session, so the running one is brought up.
									if (myProcess.MainWindowHandle != System.IntPtr.Zero) {
										// Show command 1 restores and shows the window of the copy
										// that is already running.
										ShowWindow(myProcess.MainWindowHandle, 1);
										boIsAlreadyRunning = true;
										break;
									}
								} else {
									GetAppState().GetServiceSettings().Update = Activation.ActivationState.UpdateMode.Disabled;
								}
							} catch {}
						}
					}
                } catch {
                }
				
				if (boIsAlreadyRunning) {
					break;
				}
				
				//Verify that currently used partition is not a FAT32 partition!
				string volLabel = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
				bool isFatFileSystem = false;
				// The drive is found by matching root paths. If the folder is missing or no drive
				// matches, the check passes.
				if (Directory.Exists(volLabel)) {
					DirectoryInfo dir = new DirectoryInfo(volLabel);
					DriveInfo[] driveInfoObj = System.IO.DriveInfo.GetDrives();
					for (int i=0; i < driveInfoObj.Length; i++) {
						if (driveInfoObj[i].RootDirectory.FullName.Equals(dir.Root.FullName)) {
							if (driveInfoObj[i].DriveFormat.Contains(StringTable.GetString(37904))) {
								isFatFileSystem = true;
								break;
							}
						}
					}
				}
				
				if (isFatFileSystem) {
					System.Windows.Forms.MessageBox.Show(miroTor.Properties.Resources.ErrMsg_FAT_Partitions, miroTor.Properties.Resources.ErrMsg_HeadText);
					break;
				}
				
				bool myVersionIsGreaterOrEqual = false;
				AssemblyFileVersionAttribute myVersionAttribute = null;
				try {
					while (true) {
						System.Reflection.Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
						// The attribute type is resolved by name. If the name does not resolve,
						// the lookup throws and the outer catch logs code 2002.
						object[] attributeValueCollection = thisExe.GetCustomAttributes(System.Type.GetType(StringTable.GetString(37918)), false);
						// An empty attribute array would throw IndexOutOfRange here, and the outer
						// catch handles it. Only a null first entry leads to the break.
						if (attributeValueCollection != null && attributeValueCollection[0] != null) {
							AssemblyFileVersion = attributeValueCollection[0] as AssemblyFileVersionAttribute;
							myVersionAttribute = AssemblyFileVersion;
						} else {
							break;
						}

						AssemblyFileVersionAttribute lcStatusServiceVersionAttribute = null;
						System.Reflection.Assembly fooAssembly = null;
						System.Reflection.AssemblyName[] referencedNames = thisExe.GetReferencedAssemblies();
						System.Reflection.AssemblyName fooAssemblyName = null;
						for (int i = 0; i < referencedNames.Length && fooAssemblyName == null; i++) {
							if (referencedNames[i].Name.Equals(StringTable.GetString(38014))) {
								fooAssemblyName = referencedNames[i];
							}
						}
						// If no reference has the expected name, Load is given null and throws,
						// and the outer catch handles it.
						fooAssembly = System.Reflection.Assembly.Load(fooAssemblyName);
						object[] lcStatusServiceAssemblyAttributes = fooAssembly.GetCustomAttributes(System.Type.GetType(StringTable.GetString(37918)), false);
						if (lcStatusServiceAssemblyAttributes != null && lcStatusServiceAssemblyAttributes[0] != null) {
							lcStatusServiceVersionAttribute = lcStatusServiceAssemblyAttributes[0] as AssemblyFileVersionAttribute;
						} else {
							break;
						}
						if (AssemblyFileVersion != null && lcStatusServiceVersionAttribute != null) {
							string[] split = new string[] { StringTable.GetString(28238) };
							string[] myVersionStrings = AssemblyFileVersion.Version.Split(split, StringSplitOptions.None);
							string[] lcStatusServiceVersionStrings = lcStatusServiceVersionAttribute.Version.Split(split, StringSplitOptions.None);
							myVersionIsGreaterOrEqual = false;
							// The guard allows only two parts, but three parts are read. A
							// two-part version throws here and is logged as 2005.
							if (myVersionStrings.Length >= 2 && lcStatusServiceVersionStrings.Length >= 2) {
								try {
									int myVersionMajor = int.Parse(myVersionStrings[0], CultureInfo.InvariantCulture);
									int myVersionMinor = int.Parse(myVersionStrings[1], CultureInfo.InvariantCulture);
									int myVersionMicro = int.Parse(myVersionStrings[2], CultureInfo.InvariantCulture);
									int lcStatusServiceVersionMajor = int.Parse(lcStatusServiceVersionStrings[0], CultureInfo.InvariantCulture);
									int lcStatusServiceVersionMinor = int.Parse(lcStatusServiceVersionStrings[1], CultureInfo.InvariantCulture);
									int lcStatusServiceVersionMicro = int.Parse(lcStatusServiceVersionStrings[2], CultureInfo.InvariantCulture);
								
									// Packs major, minor and micro into one number. For example,
									// 2.3.4 becomes 20304. A part of 100 or more spills into the
									// next place, so 1.100.0 equals 2.0.0.
									int myVersion = 10000 * myVersionMajor + 100 * myVersionMinor + myVersionMicro;
									int lcStatusServiceVersion = 10000 * lcStatusServiceVersionMajor + 100 * lcStatusServiceVersionMinor + lcStatusServiceVersionMicro;
									
									// Only equal versions pass. When they differ, the higher
									// version is kept and shown in the error message.
									if (myVersion < lcStatusServiceVersion) {
										myVersionAttribute = lcStatusServiceVersionAttribute;
									} else if (myVersion > lcStatusServiceVersion) {
										myVersionAttribute = AssemblyFileVersion;
									} else {
										myVersionIsGreaterOrEqual = true;
									}
								} catch (System.Exception e) {
									LogEvent(2005, e.Message);
									myVersionIsGreaterOrEqual = false;
								}
							}
						}
						break;
					}
				} catch (System.Exception e) {
					LogEvent(2002, e.Message);
					myVersionIsGreaterOrEqual = false;
				}
				
				// If no version could be read, myVersionAttribute stays null and startup goes on
				// without a message.
				if (!myVersionIsGreaterOrEqual && myVersionAttribute != null) {
					System.Windows.Forms.MessageBox.Show(string.Format(miroTor.Properties.Resources.ErrMsg_LM_Version, myVersionAttribute.Version), miroTor.Properties.Resources.ErrMsg_HeadText);
					break;
				}

				// The settings must be parsed from the command line before the view and mode below
				// are read.
				GetAppState().GetServiceSettings().ApplyResponse(System.Environment.CommandLine);
				
				if (GetAppState().GetServiceSettings().CurrentView == miroTor.ViewBase.View.VwProductUpdates) {
					System.Windows.Forms.MessageBox.Show(miroTor.Properties.Resources.StartInfoDlg_NoUpdateDownload, miroTor.Properties.Resources.StartInfoDlg_HeadInformation);
					break;
				}
				
				//Init
				GetAppState().LoadNetworkConfig();
				
				//Start the message loop.
				MainFrame = new miroTor.miroTorMainFrame();
				LogEvent(2004, "");
				
				// TopMost keeps the main window above others from its first appearance.
				MainFrame.TopMost = true;
				Application.Run(MainFrame);
				break;
			}
			
			// In the result mode, the display value becomes the process exit code. This happens
			// also when startup stopped at a check.
			if (GetAppState().GetServiceSettings().Mode == Activation.ActivationState.ActivationMode.ReturnResult) {
				retVal = (int) GetAppState().GetServiceSettings().Display;
			}
			if (GetAppState().GetServiceSettings().Mode == Activation.ActivationState.ActivationMode.StartService) {
				try {
					// productManager is used directly here, not through GetProductManager. It is
					// null unless something created it earlier, and the empty catch then swallows
					// the resulting exception.
					productManager.GetNetworkService().Start();
				} catch {}
			}
			
			return retVal;
		}
        #endregion
    }
}
