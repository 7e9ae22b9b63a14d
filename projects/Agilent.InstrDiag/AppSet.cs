/*
 * Finds the folder where application data lives, then loads, caches and saves the settings file in
 * it. The Settings getter calls GetAppPath. GetAppPath first looks up a terminal client name,
 * which can switch on server mode, and then asks GetDeployMode how the program was started: from a
 * custom folder, a CD, or a fixed, network or removable drive. From that answer it picks the data
 * folder and creates it if needed. The deploy mode is cached in a static field and reset to
 * Unknown when the command-line folder or server mode changes, so the next call works it out
 * again. Loading and Save share one lock and the path stored during loading, so
 * CommandlineDataFolder must be set before the first Settings access.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;

namespace Agilent.InstrDiag {

	/// <summary>
	/// Provides access to all application settings and defines paths
	/// to optional files defined by an admin user.
	/// </summary>
	public class AppSet {

		#region [Windows Terminal API]

		/// <summary>
		/// These members are passed to the native call as plain integers, so their order must match
		/// the Win32 WTS_INFO_CLASS numbering; inserting or reordering entries would query the
		/// wrong information.
		/// </summary>
		enum WTS_INFO_CLASS {
			WTSInitialProgram,
			WTSApplicationName,
			WTSWorkingDirectory,
			WTSOEMId,
			WTSSessionId,
			WTSUserName,
			WTSWinStationName,
			WTSDomainName,
			WTSConnectState,
			WTSClientBuildNumber,
			WTSClientName,
			WTSClientDirectory,
			WTSClientProductId,
			WTSClientHardwareId,
			WTSClientAddress,
			WTSClientDisplay,
			WTSClientProtocolType,
			WTSIdleTime,
			WTSLogonTime,
			WTSIncomingBytes,
			WTSOutgoingBytes,
			WTSIncomingFrames,
			WTSOutgoingFrames,
			WTSClientInfo,
			WTSSessionInfo
		}

		[DllImport("kernel32.dll")]
		static extern bool ProcessIdToSessionId(uint dwProcessId, out uint pSessionId);

		[DllImport("Wtsapi32.dll")]
		static extern bool WTSQuerySessionInformation(IntPtr hServer, uint sessionId, WTS_INFO_CLASS wtsInfoClass, out IntPtr ppBuffer, out uint pBytesReturned);

		[DllImport("Wtsapi32.dll")]
		static extern void WTSFreeMemory(IntPtr pMemory);
		#endregion [Windows Terminal API]

		/// <summary>
		/// Guards the lazy creation of AppSettings and its serialization, so two threads cannot
		/// load the file twice or save while it is loading.
		/// </summary>
		private static readonly object _lock = new object();
		private static Settings AppSettings;
		/// <summary>
		/// Set only inside the Settings getter; Save reuses it, so it stays empty until settings
		/// have been loaded.
		/// </summary>
		private static string appDataPath = string.Empty;
		private static bool serverMode = false;
		/// <summary>
		/// Unknown means "not yet computed"; GetDeployMode caches its first result here until a
		/// setter or server-mode detection resets it.
		/// </summary>
		private static DeployMode deployMode = DeployMode.Unknown;
		private static string commandlineDataFolder = string.Empty;

		public static Settings Settings {
			get {
				lock (_lock) {
					if (AppSettings == null) {
						FileLogger.Write(LogCategory.Monitoring, LogLevel.Verbose, Definitions.TRACE_NAME, "Create settings");
						// GetAppPath must run before ServerMode is copied below, because it is
						// what turns serverMode on when a terminal client name is found.
						appDataPath = GetAppPath();
						AppSettings = Settings.Deserialize(Path.Combine(appDataPath, GetSettingsFilename()));

						if (!AppSettings.StatusReportTitleModified) {
							AppSettings.StatusReportTitle = Strings.StatusReportDefaultTitle;
						}

						AppSettings.RootPath = appDataPath;
						AppSettings.ServerMode = serverMode;
					}

					return AppSettings;
				}
			}
		}

		#region [DevBuild]

		public static int DevBuild {
			get;
			set;
		}

		#endregion

		#region [HermesRules]
		public static HermesRuleset HermesRules {
			get;
			set;
		}
		#endregion

		#region [CommandlineDataFolder]

		public static string CommandlineDataFolder {
			get {
				return commandlineDataFolder;
			}
			// Resetting the cached mode makes the next GetDeployMode call check the new folder
			// instead of returning the earlier answer.
			set {
				commandlineDataFolder = value;
				deployMode = DeployMode.Unknown;
			}
		}
		#endregion [CommandlineDataFolder]

		public static string GetAppPath() {
			string appDataName = "AgilentLabAdvisorData";

			#region [DEV]

			// Only build 3 changes the folder name; builds 1 and 2 keep the default name.
			switch (DevBuild) {
				case 1: // dev
					break;
				case 2: // eng
					break;
				case 3:
					appDataName = "AgilentLabAdvisorDataBeta";
					break;
			}
			#endregion [DEV]

			#region [OTL]
			string userName = GetTerminalClientName();

			// For example, a client named PC42 gives the folder name suffix "-PC42", so each
			// terminal client gets its own data folder; this name is used only in the default
			// branch below.
			if (!string.IsNullOrEmpty(userName)) {
				appDataName += "-" + userName;

				if (!serverMode) {
					serverMode = true;
					// Clearing the cache makes GetDeployMode below re-evaluate with serverMode
					// set, which turns a fixed drive into DeployMode.Server.
					deployMode = DeployMode.Unknown; // inherit deploy mode from server mode
				}
			}
			#endregion [OTL]

			string appDataPath;
			DriveInfo di = new DriveInfo(Application.StartupPath);
			bool noCreate = false;
			var dm = GetDeployMode();
			switch (dm) {
				case DeployMode.DeployUSBKey:
				case DeployMode.DeployThumbDrive:
					// Data sits in a fixed-name folder at the root of the drive the program
					// started from; it is not created here, so the folder must already exist.
					appDataPath = Path.Combine(di.RootDirectory.FullName, "AgilentLabAdvisorData");
					noCreate = true;
					break;
				case DeployMode.CustomDataFolder:
					appDataPath = commandlineDataFolder;
					break;
				default:
					appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					appDataPath = Path.Combine(appDataPath, "Agilent Lab Advisor");
					appDataPath = Path.Combine(appDataPath, appDataName);
					break;
			}

			// If CreateDirectory throws, the exception reaches the caller; only a failure to
			// change the access rules is caught and logged, and the path is still returned.
			if (!noCreate && !Directory.Exists(appDataPath)) {
				Directory.CreateDirectory(appDataPath);

				// modify security for folder so it can be accessed by all users
				DirectoryInfo directoryInfo = new DirectoryInfo(appDataPath);

				// Create an access control list defining access rights for Everyone
				// (meaning all users) with Full Control.
				IdentityReference everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
				// The inheritance flags carry full control down to every subfolder and file
				// created later in the folder.
				FileSystemAccessRule rule =
					 new FileSystemAccessRule(
						  everyone,
						  FileSystemRights.FullControl,
						  InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
						  PropagationFlags.None,
						  AccessControlType.Allow);

				try {
					DirectorySecurity dirSecurity = directoryInfo.GetAccessControl();
					dirSecurity.SetAccessRule(rule);
					Directory.SetAccessControl(directoryInfo.FullName, dirSecurity);
				}
				catch (Exception ex) when (ex is UnauthorizedAccessException || ex is PlatformNotSupportedException) {
					FileLogger.Write(LogCategory.Alarm, LogLevel.Error, Definitions.TRACE_NAME, "Error setting access rights", ex);
				}
			}

			return appDataPath;
		}

		public static string GetSettingsFilename() {
			return "AgiInstrDiag.config.xml";
		}

		public static void Save() {
			lock (_lock) {
				if (AppSettings != null) {
					// Writes back to the same file the getter read, using the path stored at load
					// time.
					AppSettings.Serialize(Path.Combine(appDataPath, GetSettingsFilename()));
				}
			}
		}

		public static DeployMode GetDeployMode() {
			if (deployMode != DeployMode.Unknown) {
				return deployMode;
			}

			try {
				DriveInfo di = new DriveInfo(Application.StartupPath);

				if (!string.IsNullOrEmpty(CommandlineDataFolder)) {
					// An existing custom folder wins over every drive-type rule and is stored as a
					// full path, which GetAppPath then uses as the data folder. A missing one is
					// only logged, and detection falls through to the drive type.
					if (Directory.Exists(Path.GetFullPath(commandlineDataFolder))) {
						commandlineDataFolder = Path.GetFullPath(commandlineDataFolder);
						deployMode = DeployMode.CustomDataFolder;
						return deployMode;
					}
					else {
						FileLogger.Write(LogCategory.Monitoring, LogLevel.Error, Definitions.TRACE_NAME, "Custom data folder does not exist: " + commandlineDataFolder);
					}
				}

				switch (di.DriveType) {
					case DriveType.CDRom:
						deployMode = DeployMode.DeployCDROM;
						break;
					case DriveType.Fixed:
						if (serverMode) {
							deployMode = DeployMode.Server;
						}
						else {
							// On a fixed drive that is not in server mode, an existing data folder
							// at the drive root marks a USB-key deployment.
							if (Directory.Exists(Path.Combine(di.RootDirectory.FullName, "AgilentLabAdvisorData"))) {
								deployMode = DeployMode.DeployUSBKey;
							}
							else {
								deployMode = DeployMode.DeployLocalDrive;
							}
						}
						break;
					case DriveType.Network:
						deployMode = DeployMode.DeployNetworkShare;
						break;
					case DriveType.Removable:
						deployMode = DeployMode.DeployThumbDrive;

						try { // for XP: when user without admin rights browsing a network share, no exception is thrown
							// Writing and deleting a file with a random name tests whether the
							// removable medium is writable; if either step fails, the medium is
							// treated like a read-only CD.
							string file = Path.Combine(Application.StartupPath, Guid.NewGuid().ToString("N"));
							File.WriteAllText(file, string.Empty);
							File.Delete(file);
						}
						catch {
							deployMode = DeployMode.DeployCDROM;
						}

						break;
					default:
						deployMode = DeployMode.Undefined;
						break;
				}
			}
			catch (Exception ex) {
				FileLogger.Write(LogCategory.Alarm, LogLevel.Error, Definitions.TRACE_NAME, "Error getting DriveInfo for " + Application.StartupPath, ex);
				// Any failure while reading drive information is treated as a network-share start
				// and cached like the other results.
				deployMode = DeployMode.DeployNetworkShare; // safe choice
			}

			return deployMode;
		}

		private static string GetTerminalClientName() {
			Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
			// The value passed in is the process id; the session id comes back in id.
			uint sessionId = (uint)currentProcess.Id;
			uint id;
			bool isOK = ProcessIdToSessionId(sessionId, out id);
			StringBuilder clientName = new StringBuilder();
			UInt32 bytesReturned;
			IntPtr buffer;
			// IntPtr.Zero addresses the local server. The client name is fetched only if this
			// initial-program string is non-empty; otherwise the method returns an empty string.
			isOK = WTSQuerySessionInformation(IntPtr.Zero, id, WTS_INFO_CLASS.WTSInitialProgram, out buffer, out bytesReturned);
			clientName = TakeWtsString(buffer);

			if (clientName != null) {
				string test = clientName.ToString();

				if (!string.IsNullOrEmpty(test)) {
					clientName = new StringBuilder();
					isOK = WTSQuerySessionInformation(IntPtr.Zero, id, WTS_INFO_CLASS.WTSClientName, out buffer, out bytesReturned);
					clientName = TakeWtsString(buffer);

					if (clientName != null) {
						FileLogger.Write(LogCategory.Monitoring, LogLevel.Verbose, Definitions.TRACE_NAME, "Return function GetTerminalClientName() with '" + clientName.ToString() + "'");
						return clientName.ToString();
					}
				}
			}

			return string.Empty;
		} // GetTerminalClientName

		/// <summary>
		/// Copies the native ANSI string into managed memory and frees the native buffer in
		/// finally, so it is released even if the copy throws. A zero pointer gives null without
		/// freeing anything.
		/// </summary>
		private static StringBuilder TakeWtsString(IntPtr buffer) {
			if (buffer == IntPtr.Zero) {
				return null;
			}

			try {
				return new StringBuilder(Marshal.PtrToStringAnsi(buffer));
			}
			finally {
				WTSFreeMemory(buffer);
			}
		}
	}
}
