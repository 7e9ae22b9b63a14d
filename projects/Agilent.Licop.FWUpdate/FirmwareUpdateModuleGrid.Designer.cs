using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.Licop.FWUpdate {
	public class FirmwareUpdateModuleGrid : NotifyPropertyChangedUserControl {

		#region fields

		// module update supervisor under control of user control
		private FirmwareUpdateSupervisor supervisor;
		private FirmwareFilesProvider firmwareFilesProvider;
		private Thread updateUIThread;

		private bool isBusy;
		private bool isStartingTasks;
		private NotifyingList<OfflineModuleInformation> offlineModules;
		private int preferredHeight;
		private List<Action> callbackOnceAfterUIUpdate;

		private bool isUpdating;
		private object updateLock;

		// instrument address as string
		private string instrumentAddressForTrace;

		private bool isUsingIncompleteFirmwareSet;
		#endregion

		#region construction and destruction
		public FirmwareUpdateModuleGrid() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The header's four columns (their widths follow the module viewers in DoResize).
			while (headerTableLayoutPanel.ColumnStyles.Count < 4) headerTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));

			GraphicUtilities.SetAutoScaleModeDPI(this);

			this.instrumentAddressForTrace = "<<Offline>>";
			this.synchronizationContext = SynchronizationContext.Current;

			this.updateLock = new object();

			this.callbackOnceAfterUIUpdate = new List<Action>();

			isUpdating = false;
			this.offlineModules = new NotifyingList<OfflineModuleInformation>();

			this.updateUIThread = new Thread(this.UpdateModuleViewersHandler);
			this.updateUIThread.Name = this.Name + "_UpdateUI";

			this.firmwareFilesProvider = new FirmwareFilesProvider();
			this.supervisor = new FirmwareUpdateSupervisor(this.firmwareFilesProvider);
			supervisor.PropertyChanged += new PropertyChangedEventHandler(supervisor_PropertyChanged);

			isStartingTasks = false;

			this.preferredHeight = CalculatePreferedSize().Height;

			this.Resize += (a, d) => { this.DoResize(); };

			if (!this.IsHandleCreated) {
				try { this.CreateHandle(); } catch { }
			}

			if (Debugger.IsAttached) {
				ContextMenu contextMenu;
				contextMenu = new ContextMenu();
				contextMenu.MenuItems.Add("Pre-select all latest", (a, d) => this.PreselectAllLatest(true, false));
				this.label1.ContextMenu = contextMenu;

				contextMenu = new ContextMenu();
				contextMenu.MenuItems.Add("Pre-select all latest", (a, d) => this.PreselectAllLatest(false, true));
				this.label4.ContextMenu = contextMenu;
			}
		}

		protected override void Dispose(bool disposing) {
			try {
				if (supervisor != null) {
					supervisor.PropertyChanged -= new PropertyChangedEventHandler(supervisor_PropertyChanged);
					supervisor = null;
				}
			}
			catch { }

			try { DeleteAllModuleViewers(); } catch { }

			try {
				if (firmwareFilesProvider != null) {
					firmwareFilesProvider.FilesLocation = string.Empty;
					firmwareFilesProvider = null;
				}
			}
			catch { }

			if (disposing && (components != null)) {
			    components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region properties

		public FirmwareUpdateSupervisor Supervisor {
			get {
				return this.supervisor;
			}
		}

		public bool IsConnectionLost {
			get {
				return supervisor != null && supervisor.IsConnectionLost;
			}
		}

		public bool IsAnyTaskPending {
			get {
				return this.CalculateIsAnyTaskPending() && supervisor != null && !supervisor.IsBusy;
			}
		}

		public bool IsAnyTaskFinishedWithError {
			get {
				return this.CalculateIsAnyTaskFinishedWithError() && supervisor != null && !supervisor.IsBusy;
			}
		}

		public bool IsBusy {
			get {
				return this.isBusy;
			}
			set {
				if (value == this.isBusy) {
					return;
				}

				SetIsBusy(value);

				RaisePropertyChanged("IsBusy");
			}
		}

		public bool IsUsingIncompleteFirmwareSet {
			get {
				return isUsingIncompleteFirmwareSet;
			}
			set {
				if (isUsingIncompleteFirmwareSet == value) {
					return;
				}
				isUsingIncompleteFirmwareSet = value;

				RaisePropertyChanged("IsUsingIncompleteFirmwareSet");
			}
		}

		public bool IsClinicalAllowed {
			get {
				return this.supervisor.IsClinicalAllowed;
			}
			set {
				this.supervisor.IsClinicalAllowed = value;
			}
		}

		public List<OfflineModuleInformation> OfflineModules {
			get {
				return this.offlineModules;
			}
		}

		public int PreferedHeight {
			get {
				if (preferredHeight == 0) {
					preferredHeight = this.CalculatePreferedSize().Height;
				}

				return preferredHeight;
			}
			private set {
				if (value == preferredHeight) {
					return;
				}

				preferredHeight = value;
				RaisePropertyChanged("PreferedHeight", false);
			}
		}

		internal List<Action> CallbackOnceAfterUIUpdate {
			get {
				return callbackOnceAfterUIUpdate;
			}
		}
		#endregion

		#region methods

		#region UI-thread update

		internal void DoResize() {
			if (this.InvokeRequired) {
				this.DoInvoke(() => { this.DoResize(); });
			} else {
				int width = Math.Max(760, this.ClientSize.Width - 3);
				int index = 0;

				foreach (FirmwareUpdateModuleViewer moduleViewer in GetFirmwareUpdateModuleViewers()) {
					moduleViewer.Width = width;

					if (index == 0) {
						this.headerPanel.Width = width;
						this.headerTableLayoutPanel.Width = width;
						this.headerTableLayoutPanel.ColumnStyles[0].Width = moduleViewer.ColumnWidthDevice;
						this.headerTableLayoutPanel.ColumnStyles[1].Width = moduleViewer.ColumnWidthFirmwareResident - 1;
						this.headerTableLayoutPanel.ColumnStyles[2].Width = moduleViewer.ColumnWidthFirmwareMain - 1;
						this.headerTableLayoutPanel.ColumnStyles[3].Width = moduleViewer.ColumnWidthProgress;
					}

					index++;
				}
				Refresh();
			}
		}

		private void SetIsBusy(bool value) {
			if (this.InvokeRequired) {
				if (IsHandleCreated && !IsDisposed) {
					Invoke(new MethodInvoker(() => SetIsBusy(value)));
				}
			} else {
				isBusy = value;
				foreach (FirmwareUpdateModuleViewer moduleViewer in GetFirmwareUpdateModuleViewers().ToArray()) {
					moduleViewer.IsBusy = isBusy;
				}
			}
		}

		public AgilentNETLICOPConnector LicopConnector {
			get {
				return supervisor == null ? null : supervisor.LicopConnector;
			}
			set {
				if (supervisor == null) {
					return;
				}

				RunAsynchronous(() => supervisor.LicopConnector = value, null);

				if (value != null) {
					this.InstrumentAddressForTrace = value.Address;
				}
			}
		}

		public string InstrumentAddressForTrace {
			get {
				return this.instrumentAddressForTrace;
			}
			set {
				this.instrumentAddressForTrace = value;
			}
		}

		public string FilesLocation {
			get {
				return this.firmwareFilesProvider == null ? Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : this.firmwareFilesProvider.FilesLocation;
			}
			set {
				if (this.firmwareFilesProvider == null) {
					return;
				}

				if (value != this.firmwareFilesProvider.FilesLocation) {
					this.firmwareFilesProvider.FilesLocation = value;

					CheckIfIncompleteFirmwareSet();
				}
			}
		}



		public string FirmwareSetIdentifier {
			get {
				return this.firmwareFilesProvider == null ? string.Empty : this.firmwareFilesProvider.FirmwareSetIdentifier;
			}
			set {
				if (this.firmwareFilesProvider == null) {
					return;
				}

				if (value != this.firmwareFilesProvider.FirmwareSetIdentifier) {
					this.firmwareFilesProvider.FirmwareSetIdentifier = value;

					CheckIfIncompleteFirmwareSet();
				}
			}
		}

		/// <summary>
		/// Will cause to not update the module viewers on connecting to current supervisor
		/// </summary>
		public bool IgnoreModuleUpdateEvents { get; set; }

		public List<FirmwareUpdateModuleViewer> ModuleViewers {
			get {
				return this.GetFirmwareUpdateModuleViewers();
			}
		}

		public void ResetFirmwareFilesLocation() {
			this.firmwareFilesProvider.ResetFirmwareFilesLocation();
		}

		public void RestoreIncompletePreselection() {
			if (!this.isUsingIncompleteFirmwareSet) {
				return;
			}

			foreach (FirmwareUpdateModuleViewer moduleViewer in this.GetFirmwareUpdateModuleViewers()) {
				moduleViewer.RestoreIncompletePreselection();
			}
		}

		public void PreselectAllLatest(bool resident, bool main) {
			if (isBusy) {
				return;
			}

			var fuModuleViewers = GetFirmwareUpdateModuleViewers();

			foreach (var fuModuleViewer in fuModuleViewers) {
				fuModuleViewer.PreselectLatest(resident, main);
			}
		}

		public void BootAllModulesToMain(bool includeCAP) {
			List<FirmwareUpdateModuleViewer> moduleViewers = this.GetFirmwareUpdateModuleViewers();

			supervisor.Reset();

			FirmwareUpdateModuleViewer moduleViewer;
			var hostedModuleTasks = new List<FirmwareDownloadTaskData>();

			FirmwareModuleInformation clusterAccessPoint = null;
			FirmwareModuleInformation slaveModuleToBootOnlyOnce = null;

			for (int i = 0; i < moduleViewers.Count; i++) {
				moduleViewer = moduleViewers[i];
				if (moduleViewer.ModuleInformation == null) {
					continue;
				}

				// find CAP (if available)...
				if (moduleViewer.ModuleInformation.IsClusterAccessPoint) {
					clusterAccessPoint = moduleViewer.ModuleInformation;
				}

				// find slave canister (if available)...
				if ((slaveModuleToBootOnlyOnce == null) &&
					(moduleViewer.ModuleInformation.IsLeonardo && !moduleViewer.ModuleInformation.IsCanSlave)) {
					slaveModuleToBootOnlyOnce = moduleViewer.ModuleInformation;
				}

				if (clusterAccessPoint != null && slaveModuleToBootOnlyOnce != null) {
					break;
				}
			}

			for (int i = moduleViewers.Count - 1; i > -1; i--) {
				moduleViewer = moduleViewers[i];
				if (moduleViewer.ModuleInformation == null) {
					continue;
				}

				if (this.LicopConnector != null && FirmwareDownloadUtilities.IsResidentCANSlave(
					this.LicopConnector,
					moduleViewer.ModuleInformation.ModuleUniqueIdentifier,
					(slaveModuleToBootOnlyOnce != null ? slaveModuleToBootOnlyOnce.ModuleUniqueIdentifier : (clusterAccessPoint != null && clusterAccessPoint.ModuleUniqueIdentifier != null ? clusterAccessPoint.ModuleUniqueIdentifier : string.Empty)))) {

					FirmwareDownloadTaskData tdbm = moduleViewer.TaskDataBootMain;
					tdbm.BootMainCommand.ModuleUniqueIdentifierAfterBoot = string.Empty;
					supervisor.AddTaskData(tdbm);
				} else if (FirmwareDownloadUtilities.IsResidentSystemActive(moduleViewer.ModuleInformation.ModuleUniqueIdentifier)) {
					FirmwareDownloadTaskData tdbm = moduleViewer.TaskDataBootMain;

					if (tdbm != null &&	tdbm.State != FirmwareDownloadTaskDataState.Dummy && (includeCAP || !tdbm.ModuleInformation.IsClusterAccessPoint)) {

						if (!tdbm.ModuleInformation.IsHostedModule) {
							var wasInserted = false;
							for (int j = 0; j < hostedModuleTasks.Count; j++) {
								if (hostedModuleTasks[j].ModuleInformation.IsHostedModule) {
									hostedModuleTasks.Insert(j, tdbm);
									wasInserted = true;
									break;
								}
							}

							if (!wasInserted) {
								hostedModuleTasks.Add(tdbm);
							}
						} else {
							supervisor.AddTaskData(tdbm);
						}
					}

				}
			}

			foreach (FirmwareDownloadTaskData hostedModuleTask in hostedModuleTasks) {
				supervisor.AddTaskData(hostedModuleTask);
			}

			supervisor.ExecuteTasks();

		}

		#endregion

		#region helper functions

		private FirmwareUpdateModuleViewer AddOfflineModuleViewer(LicopModuleInformation moduleInformation, bool doRearrange) {
			SendTraceMessage(this, string.Format("Add offline module: Instrument=\"{0}\", Module=\"{1}\"", this.LicopConnector == null ? instrumentAddressForTrace : this.LicopConnector.Address, moduleInformation.ModuleUniqueIdentifier), TraceEventType.Information, TraceLevel.Info, string.Empty);
			FirmwareUpdateModuleViewer moduleViewer = null;

			moduleViewer = new FirmwareUpdateModuleViewer {
				Margin = new Padding(0, 0, 0, 0)
			};
			moduleViewer.Name = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleInformation.ModuleUniqueIdentifier);
			moduleViewer.ModuleInformation = moduleInformation as FirmwareModuleInformation;
			
			this.Controls.Add(moduleViewer);

			if (doRearrange) {
				DoArrangeControls();
			}

			return moduleViewer;
		}

		internal void DoArrangeControls() {
			if (this.InvokeRequired) {
				this.DoInvoke(new MethodInvoker(() => this.DoArrangeControls()));
			}
			else {

				int top = this.headerPanel.Bottom;
				foreach (Control control in this.Controls) {
					if (control is FirmwareUpdateModuleViewer) {
						control.Left = this.headerPanel.Left;
						control.Top = top;
						top += control.Height;
					}
				}

				this.headerPanel.Visible = this.Controls.Count > 1;

				this.DoResize();
				this.PreferedHeight = this.CalculatePreferedSize().Height;
			}
		}

		private void RemoveOfflineModuleViewer(LicopModuleInformation moduleInformation) {
		}

		private List<FirmwareUpdateModuleViewer> GetFirmwareUpdateModuleViewers() {
			var firmwareUpdateModuleViewers = new List<FirmwareUpdateModuleViewer>();
			if (this.Controls.Count < 2) {
				return firmwareUpdateModuleViewers;
			}

			try {
				SynchronizationContextSend(d => {
					if (this.IsDisposed) {	
						return;
					}

					for (int i = 0; i < this.Controls.Count; i++) {
						if (this.Controls[i] is FirmwareUpdateModuleViewer) {
							firmwareUpdateModuleViewers.Add(this.Controls[i] as FirmwareUpdateModuleViewer);
						}
					}
				}, null);

			}
			catch { }

			return firmwareUpdateModuleViewers;
		}

		private bool CalculateIsAnyTaskPending() {
			foreach (FirmwareUpdateModuleViewer moduleViewer in this.GetFirmwareUpdateModuleViewers().ToArray()) {
				try {
					if (moduleViewer.IsAnyTaskPending) {
						return true;
					}
				}
				catch { }
			}

			return false;
		}

		private bool CheckIfIncompleteFirmwareSet() {
			this.IsUsingIncompleteFirmwareSet = false;

			if (this.LicopConnector == null || !this.LicopConnector.Connected || this.firmwareFilesProvider == null ) {
				return false;
			}
			var isLocationIFS = FirmwareRemoteData.IsRemoteLocation(this.firmwareFilesProvider.FilesLocation);

			var isIncomplete = false;

			bool hasMainFiles = false;
			bool hasResidentFiles = false;

			var moduleViewers = ModuleViewers;

			if (isLocationIFS) {
				var modulesWithModuleFile = moduleViewers.FindAll(temp => temp.ModuleInformation != null && temp.ModuleInformation.FirmwareFilesMain.Count > 0);
				var modulesWithResidentFile = moduleViewers.FindAll(temp => temp.ModuleInformation != null && temp.ModuleInformation.FirmwareFilesResident.Count > 0);

				hasMainFiles = modulesWithModuleFile.Count > 0;
				hasResidentFiles = modulesWithResidentFile.Count > 0;

				foreach (FirmwareUpdateModuleViewer moduleViewer in moduleViewers) {
					var moduleInformation = moduleViewer.ModuleInformation;

					if (moduleInformation != null && !moduleInformation.IsNotUpdateable && !moduleInformation.IsUpdateNotAllowed && (hasMainFiles && moduleInformation.FirmwareFilesMain.Count == 0 ||
						hasResidentFiles && moduleInformation.FirmwareFilesResident.Count == 0)) {
						isIncomplete = true;
						break;
					}
				}

			}  
			this.IsUsingIncompleteFirmwareSet = isIncomplete;

			foreach (FirmwareUpdateModuleViewer moduleViewer in moduleViewers) {
				moduleViewer.IsUsingIncompleteFirmwareSet = isIncomplete;
			}

			return isIncomplete;
		}

		private bool CalculateIsAnyTaskFinishedWithError() {
			foreach (FirmwareUpdateModuleViewer moduleViewer in this.GetFirmwareUpdateModuleViewers().ToArray()) {
				if (moduleViewer.IsAnyTaskFinishedWithError) {
					return true;
				}
			}

			return false;
		}

		private void ReadOfflineModulesFromSupervisor() {
			this.offlineModules.Clear();

			if (supervisor != null) {
				foreach (FirmwareModuleInformation moduleInformation in supervisor.ModulesInformation.ToArray()) {
					this.offlineModules.Add(new OfflineModuleInformation(moduleInformation));
				}
			}
		}

		internal void DoUpdateModuleViewers() {
			if (this.IsDisposed) {
				return;
			}

			UpdateModuleViewersHandler();

			this.DoArrangeControls();

			// preserve offline modules...
			if (this.LicopConnector != null && this.LicopConnector.Connected) {
				ReadOfflineModulesFromSupervisor();
			}
		}

		private bool ModuleViewerExists(LicopModuleInformation moduleInformation) {
			lock (this.Controls) {
				foreach (Control control in this.Controls) {
					FirmwareUpdateModuleViewer moduleViewer = control as FirmwareUpdateModuleViewer;

					if (moduleViewer != null && moduleViewer.ModuleInformation.ModuleUniqueIdentifier == moduleInformation.ModuleUniqueIdentifier) {
						return true;
					}
				}
			}

			return false;
		}

		private void DeleteAllModuleViewers() {
			Control control;
			for (int i = this.Controls.Count - 1; i > -1; i--) {
				if (i > this.Controls.Count - 1) {
					continue;
				}

				control = this.Controls[i];
				if (control == this.headerPanel) {
					continue;
				}

				FirmwareUpdateModuleViewer moduleViewer = control as FirmwareUpdateModuleViewer;

				this.Controls.Remove(control);

				if (moduleViewer != null && !moduleViewer.IsDisposed) {
					try { moduleViewer.PropertyChanged -= FirmwareUpdateModuleViewer_PropertyChanged; }
					catch {}
					try { moduleViewer.Dispose(); }
					catch { }

					moduleViewer = null;
				}
			}
		}

		internal void CreateOfflineViewers() {
			var tempSupervisor = supervisor;
			supervisor = null;

			this.DeleteAllModuleViewers();

			if (this.offlineModules != null) {
				int index = this.offlineModules.Count;
				
				foreach (LicopModuleInformation offlineModule in this.offlineModules.ToArray()) {
					index--;
					this.AddOfflineModuleViewer(offlineModule, index == 0);
				}
			}

			if (this.headerPanel.Visible) {
				this.headerPanel.BringToFront();
			}

			supervisor = tempSupervisor;
		}

		private void UpdateModuleViewersHandler() {
			if (this.IsDisposed) {
				return;
			}

			var isUpdatePending = false;
			if (isUpdating) {
				return;
			}
			isUpdating = true;

			var updated = false;
			var isConnected = supervisor != null && supervisor.LicopConnector != null && supervisor.LicopConnector.State == ConnectionState.Connected;

			List<FirmwareModuleInformation> moduleInformations = null;
			RunAsynchronous(() => {
				if (isConnected) {
					moduleInformations = new List<FirmwareModuleInformation>(supervisor.ModulesInformation);
				} else {
					moduleInformations = new List<FirmwareModuleInformation>();
				}
			}, () => {
				lock (this.updateLock) {
					// special offline handling...

					if (!isConnected) {
						this.DeleteAllModuleViewers();

						if (offlineModules != null) {
							this.PreferedHeight = this.CalculatePreferedSize(offlineModules.Count).Height;
							int index = offlineModules.Count;

							foreach (LicopModuleInformation offlineModule in offlineModules.ToArray()) {
								index--;
								this.AddOfflineModuleViewer(offlineModule, index == 0);
							}
						}

						List<FirmwareUpdateModuleViewer> moduleViewers = this.GetFirmwareUpdateModuleViewers();
						if (moduleViewers.Count > 0) {
							var moduleViewer = moduleViewers[0];
							this.headerPanel.Width = moduleViewer.Width;

							this.headerTableLayoutPanel.Width = this.headerPanel.ClientSize.Width;

							this.headerTableLayoutPanel.ColumnStyles[0].Width = moduleViewer.ColumnWidthDevice;
							this.headerTableLayoutPanel.ColumnStyles[1].Width = moduleViewer.ColumnWidthFirmwareResident - 1;
							this.headerTableLayoutPanel.ColumnStyles[2].Width = moduleViewer.ColumnWidthFirmwareMain - 1;
							this.headerTableLayoutPanel.ColumnStyles[3].Width = moduleViewer.ColumnWidthProgress;


						}

						updated = true;
					}
					else {
						List<FirmwareUpdateModuleViewer> moduleViewers = this.GetFirmwareUpdateModuleViewers();


						// deleting ModuleViewers that do no longer exist...
						for (int i = moduleViewers.Count - 1; i > -1; i--) {
							moduleViewers[i].PropertyChanged -= FirmwareUpdateModuleViewer_PropertyChanged;
							if (!moduleInformations.Contains(moduleViewers[i].ModuleInformation)) {
								this.Controls.Remove(moduleViewers[i]);
								try { moduleViewers[i].Dispose(); }
								catch { }
								updated = true;
							}
						}

						// disable
						foreach (Control control in this.Controls) {
							if (control is FirmwareUpdateModuleViewer) {
								control.Visible = false;
							}
						}

						this.PreferedHeight = this.CalculatePreferedSize(moduleInformations.Count).Height;
						this.SuspendLayout();

						int count = moduleInformations.Count;
						int top = headerPanel.Bottom;
						int width = this.headerPanel.Width;

						bool hasLabAssisHub = moduleInformations.Any(m => FirmwareDownloadUtilities.IsLabAssistHub(m.ModuleUniqueIdentifier));

						foreach (FirmwareModuleInformation moduleInformation in moduleInformations) {
							FirmwareUpdateModuleViewer moduleViewer = moduleViewers.Find(moduleViewerTemp => moduleViewerTemp.ModuleInformation == moduleInformation);

							FirmwareUpdateModuleViewer fuModuleViewer = null;

							if (moduleViewer == null) {
								fuModuleViewer = new FirmwareUpdateModuleViewer {
									Margin = new Padding(0, 0, 0, 0),
									Left = 0,
									Top = top,
									Width = width,
									Visible = false,
									IsLabAssistHubMode = hasLabAssisHub,
									IsFactoryMode = Debugger.IsAttached
								};
								fuModuleViewer.Name = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleInformation.ModuleUniqueIdentifier);

								this.Controls.Add(fuModuleViewer);

								top += fuModuleViewer.Height;
								updated = true;
							} else {
								fuModuleViewer = moduleViewer;
								fuModuleViewer.IsUsingIncompleteFirmwareSet = false;

							}
							count--;
							if (count == 0) {
								DoArrangeControls();
							}

							if (fuModuleViewer != null) {
								// no need to destroy and recreate FirmwareUpdateModuleViewers...
								fuModuleViewer.LicopConnector = supervisor.LicopConnector;
								fuModuleViewer.FirmwareFilesProvider = this.firmwareFilesProvider;
								fuModuleViewer.ModuleInformation = moduleInformation;
								
								fuModuleViewer.PropertyChanged += new PropertyChangedEventHandler(this.FirmwareUpdateModuleViewer_PropertyChanged);
							}					
						}

						foreach (Control control in this.Controls) {
							if (control is FirmwareUpdateModuleViewer) {
								control.Visible = true;
							}
						}

						this.ResumeLayout();
						this.DoResize();
						this.CheckIfIncompleteFirmwareSet();
						this.SetModulesGroupBrackets();
                                             
					}

					this.headerPanel.Visible = this.Controls.Count > 1;
					if(headerPanel.Visible){
						this.headerPanel.BringToFront();
					}

					if (!isUpdatePending) {
						if (!isBusy && CallbackOnceAfterUIUpdate.Count>0) {
							var other = CallbackOnceAfterUIUpdate[0];
							CallbackOnceAfterUIUpdate.RemoveAt(0);
							other();
						}

						this.PreferedHeight = this.CalculatePreferedSize().Height;

						if (updated) {
							RaisePropertyChanged("ModuleViewers");
							RaisePropertyChanged("IsAnyTaskPending");
						}
					}

					isUpdating = false;

					if (isUpdatePending) {
						UpdateModuleViewersHandler();
					}
				}
			});
		}

		private void DoInvoke(MethodInvoker methodInvoker) {
			if (!this.IsHandleCreated || this.IsDisposed) {
				return;
			}

			try { this.Invoke(methodInvoker); }
			catch (ObjectDisposedException) { }
			catch (Exception) { }
		}

		private void DoBeginInvoke(MethodInvoker methodInvoker) {
			if (!this.IsHandleCreated || this.IsDisposed) {
				return;
			}

			try { this.BeginInvoke(methodInvoker); }
			catch (ObjectDisposedException) { }
			catch (Exception) { }
		}

		private void SynchronizationContextSend(SendOrPostCallback d, object state) {
			var syncContext = this.synchronizationContext;
			if (syncContext == null || this.IsDisposed) {
				return;
			}

			try { syncContext.Send(d, state); }
			catch (Exception) { }
		}

		private void SynchronizationContextPost(SendOrPostCallback d, object state) {
			var syncContext = this.synchronizationContext;
			if (syncContext == null) {
				return;
			}

			try { syncContext.Post(d, state); }
			catch (Exception) { }
		}

		private Size CalculatePreferedSize() {
			return this.CalculatePreferedSize(this.Controls.Count - 1);
		}

		private Size CalculatePreferedSize(int numberOfModuleViewers) {
			var height = headerTableLayoutPanel.Height;
			height += numberOfModuleViewers * 52;

			return new Size(this.PreferredSize.Width, height);
		}

		private void SetModulesGroupBrackets() {
			int index = -1;

			foreach (FirmwareUpdateModuleViewer moduleViewer in GetFirmwareUpdateModuleViewers().ToArray()) {

				if (moduleViewer.ModuleInformation != null) {
					if (moduleViewer.ModuleInformation.ModuleGroup.Count > 0) {
						index = moduleViewer.ModuleInformation.ModuleGroup.IndexOf(moduleViewer.ModuleInformation);

						// we have to set group brackets to this module viewer...
						if (index == 0) {
							if (moduleViewer.ModuleInformation.ModuleGroup.Count == 2) {
								moduleViewer.GroupBracket = ModuleViewerGroupBracket.Begin;
							} else {
								moduleViewer.GroupBracket = ModuleViewerGroupBracket.BeginLong;
							}
						} else if (index == moduleViewer.ModuleInformation.ModuleGroup.Count - 1) {
							if (moduleViewer.ModuleInformation.ModuleGroup.Count == 2) {
								moduleViewer.GroupBracket = ModuleViewerGroupBracket.End;
							} else {
								moduleViewer.GroupBracket = ModuleViewerGroupBracket.EndLong;
							}
						} else if (index == -1) {
							moduleViewer.GroupBracket = ModuleViewerGroupBracket.None;
						} else {
							moduleViewer.GroupBracket = ModuleViewerGroupBracket.VerticalLine;
						}
					}
				}
			}
		}

		#endregion

		#region event handling

		private void FirmwareUpdateModuleViewer_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (IsDisposed) {
				return;
			}

			switch (e.PropertyName) {
				case "IsAnyTaskPending":
					RaisePropertyChanged("IsAnyTaskPending");
					break;

				default:
					break;
			}
		}

		
		private void supervisor_PropertyChanged(object sender, PropertyChangedEventArgs e) {

			SendTraceMessage(this, string.Format("Supervisor.PropertyChanged(\"{0}\"", e.PropertyName), TraceEventType.Information, TraceLevel.Info, string.Empty);
	
			if (IsDisposed || supervisor == null) {
				SendTraceMessage(this, string.Format("Supervisor.PropertyChanged(\"{0}\" has been ignored!", e.PropertyName), TraceEventType.Information, TraceLevel.Info, string.Empty);
				return;
			}

			switch (e.PropertyName) {
				case "ModulesInformation":
				case "LicopConnector":
					if (!this.IgnoreModuleUpdateEvents && !supervisor.IsBusy) {
						this.DoUpdateModuleViewers();
					}
					break;
				case "IsBusy":
					IsBusy = supervisor.IsBusy;

					if (this.LicopConnector != null && this.LicopConnector.Connected && !IsBusy) {
						this.ReadOfflineModulesFromSupervisor();
					}
					break;
				case "IsConnectionLost":
					RaisePropertyChanged("IsConnectionLost");
					break;

				default:
					break;
			}

		}

		/// <summary>
		/// Sends the trace message.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="message">The message.</param>
		/// <param name="eventType">Type of the event.</param>
		/// <param name="level">The level.</param>
		/// <param name="category">The category.</param>
		private void SendTraceMessage(object sender, string message, TraceEventType eventType, TraceLevel level, string category) {
			string instrumentAddress = string.Empty;

			if (this.LicopConnector != null) {
				instrumentAddress = this.LicopConnector.Address;
			}

			if (string.IsNullOrEmpty(category)) {
				FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(this, instrumentAddress, message, eventType, level, 4);
			} else {
				FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(this, instrumentAddress, message, eventType, level, category);
			}
		}
		#endregion

		#region helper

		private void PrepareTaskData() {
			FirmwareDownloadTaskData tempTaskData;

			foreach (var moduleViewer in GetFirmwareUpdateModuleViewers().ToArray()) {
				moduleViewer.Reset(moduleViewer.IsAnyTaskPending);

				tempTaskData = moduleViewer.TaskDataMain;
				var mainTaskData = tempTaskData;
                
				if (tempTaskData != null) {
					if (tempTaskData.FirmwareFileNames.Count > 0) {
						supervisor.AddTaskData(tempTaskData);
					} else {

						// boot modules running resident in main...
						if (tempTaskData.ModuleInformation != null && tempTaskData.ModuleInformation.IsHostedModule) {
							// create a task that has no firmware file and has a boot-mode switch as its purpose...
							tempTaskData.DownloadKind = FirmwareDownloadKind.BootIntoMainAfterDownload;
							supervisor.AddTaskData(tempTaskData); 
						}
					}						
				}


				tempTaskData = moduleViewer.TaskDataResident;

				if (tempTaskData != null && tempTaskData.FirmwareFileNames.Count > 0) {
					supervisor.AddTaskData(tempTaskData);
				}

				tempTaskData = moduleViewer.TaskDataSpecific;

				if (tempTaskData != null) {
					tempTaskData.FirmwareFileNames.Clear();

					if (mainTaskData != null && mainTaskData.FirmwareFileNames.Count > 0) {
						string firmwareFileToDownload = mainTaskData.FirmwareFileNames[0];

						if (FirmwareDownloadUtilities.IsSpecificOnlyPlaceholderFileName(firmwareFileToDownload)) {
							var specficFiles = this.firmwareFilesProvider.GetFittingSpecificFiles(tempTaskData.ModuleInformation);
							if (specficFiles.Count > 0) {
								tempTaskData.FirmwareFileNames.Add(specficFiles.Last().FullFileName);
							}

						} else {
							var specficFiles = this.firmwareFilesProvider.GetFittingSpecificFiles(firmwareFileToDownload);

							if (specficFiles.Count > 0) {
								var specificFile = specficFiles.Last();

								if (IsSpecificFileRequired(mainTaskData, tempTaskData, specificFile)) {
									tempTaskData.FirmwareFileNames.Add(specificFile.FullFileName);
								}
							}
						}
					}
					supervisor.AddTaskData(tempTaskData);
				}
			}
		}

		private bool IsSpecificFileRequired( FirmwareDownloadTaskData mainTaskData, FirmwareDownloadTaskData specficTaskData, DlbFileInformation specificFile) {
			var mainFile = mainTaskData != null && mainTaskData.FirmwareFileNames.Count != 0 ? this.firmwareFilesProvider.FirmwareFiles.FirstOrDefault(f => f.FullFileName == mainTaskData.FirmwareFileNames[0]) : null;

			if (mainTaskData.ModuleInformation != null && mainFile != null) {
				if (mainTaskData.ModuleInformation.FirmwareVersionMain != null && specficTaskData != null && specficTaskData.ModuleInformation.SpecificVersionInstalled != null && specificFile != null ) {

					bool differsInMainOrCPU = FirmwareDownloadUtilities.IsSpecificOnlyPlaceholderFileName(mainFile.FullFileName) || (
						mainTaskData.ModuleInformation.FirmwareVersionMain.Revision != mainFile.Revision || 
						mainTaskData.ModuleInformation.FirmwareVersionMain.BuildNumber != mainFile.BuildNumber);
					return !specficTaskData.ModuleInformation.SpecificVersionInstalled.IsValid || !specficTaskData.ModuleInformation.SpecificVersionInstalled.IsEqual(specificFile.SpecificVersion) || !differsInMainOrCPU;
				}
			}
			return specificFile != null;
		}

		#endregion

		#region execution of supervisor

		public bool ExecuteTasks() {

			if (isStartingTasks || supervisor.IsBusy) {
				return false;
			}

			isStartingTasks = true;

			NotificationMessages.Instance.ClearNotifications(LicopConnector);

			supervisor.Reset();

			PrepareTaskData();

			supervisor.ExecuteTasks();

			isStartingTasks = false;

			return true;
		}
		#endregion

		#endregion

		#region Windows Form Designer generated code

		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.Panel headerPanel;
		private System.Windows.Forms.TableLayoutPanel headerTableLayoutPanel;
		private System.Windows.Forms.Panel cellPanel1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel splitter1;
		private System.Windows.Forms.Panel cellPanel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel splitter2;
		private System.Windows.Forms.Panel cellPanel3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel splitter3;
		private System.Windows.Forms.Panel cellPanel4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel splitter4;
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareUpdateModuleGrid));
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.headerPanel = new System.Windows.Forms.Panel();
			this.headerTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.cellPanel1 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.splitter1 = new System.Windows.Forms.Panel();
			this.cellPanel2 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.splitter2 = new System.Windows.Forms.Panel();
			this.cellPanel3 = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.splitter3 = new System.Windows.Forms.Panel();
			this.cellPanel4 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.splitter4 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.headerPanel.SuspendLayout();
			this.headerTableLayoutPanel.SuspendLayout();
			this.cellPanel1.SuspendLayout();
			this.cellPanel2.SuspendLayout();
			this.cellPanel3.SuspendLayout();
			this.cellPanel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// headerPanel
			// 
			this.headerPanel.BackColor = System.Drawing.Color.Transparent;
			this.headerPanel.Controls.Add(this.headerTableLayoutPanel);
			resources.ApplyResources(this.headerPanel, "headerPanel");
			this.headerPanel.Name = "headerPanel";
			// 
			// headerTableLayoutPanel
			// 
			this.headerTableLayoutPanel.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.headerTableLayoutPanel, "headerTableLayoutPanel");
			this.headerTableLayoutPanel.Controls.Add(this.cellPanel1, 0, 0);
			this.headerTableLayoutPanel.Controls.Add(this.cellPanel2, 1, 0);
			this.headerTableLayoutPanel.Controls.Add(this.cellPanel3, 2, 0);
			this.headerTableLayoutPanel.Controls.Add(this.cellPanel4, 3, 0);
			this.headerTableLayoutPanel.Name = "headerTableLayoutPanel";
			// 
			// cellPanel1
			// 
			this.cellPanel1.BackColor = System.Drawing.Color.White;
			this.cellPanel1.Controls.Add(this.label2);
			this.cellPanel1.Controls.Add(this.splitter1);
			resources.ApplyResources(this.cellPanel1, "cellPanel1");
			this.cellPanel1.Name = "cellPanel1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.splitter1, "splitter1");
			this.splitter1.Name = "splitter1";
			// 
			// cellPanel2
			// 
			this.cellPanel2.BackColor = System.Drawing.Color.White;
			this.cellPanel2.Controls.Add(this.label1);
			this.cellPanel2.Controls.Add(this.splitter2);
			resources.ApplyResources(this.cellPanel2, "cellPanel2");
			this.cellPanel2.Name = "cellPanel2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// splitter2
			// 
			this.splitter2.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.splitter2, "splitter2");
			this.splitter2.Name = "splitter2";
			// 
			// cellPanel3
			// 
			this.cellPanel3.BackColor = System.Drawing.Color.White;
			this.cellPanel3.Controls.Add(this.label4);
			this.cellPanel3.Controls.Add(this.splitter3);
			resources.ApplyResources(this.cellPanel3, "cellPanel3");
			this.cellPanel3.Name = "cellPanel3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// splitter3
			// 
			this.splitter3.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.splitter3, "splitter3");
			this.splitter3.Name = "splitter3";
			// 
			// cellPanel4
			// 
			this.cellPanel4.BackColor = System.Drawing.Color.Transparent;
			this.cellPanel4.Controls.Add(this.label3);
			this.cellPanel4.Controls.Add(this.splitter4);
			resources.ApplyResources(this.cellPanel4, "cellPanel4");
			this.cellPanel4.Name = "cellPanel4";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// splitter4
			// 
			this.splitter4.BackColor = System.Drawing.Color.Silver;
			resources.ApplyResources(this.splitter4, "splitter4");
			this.splitter4.Name = "splitter4";
			// 
			// FirmwareUpdateModuleGrid
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.headerPanel);
			this.Name = "FirmwareUpdateModuleGrid";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.headerPanel.ResumeLayout(false);
			this.headerTableLayoutPanel.ResumeLayout(false);
			this.cellPanel1.ResumeLayout(false);
			this.cellPanel2.ResumeLayout(false);
			this.cellPanel3.ResumeLayout(false);
			this.cellPanel4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
