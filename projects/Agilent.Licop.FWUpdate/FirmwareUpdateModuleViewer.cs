/*
 * Shows one module as a row of the grid and turns the user's firmware choices into the file lists
 * of that module's download tasks. Setting ModuleInformation drives everything. It moves the event
 * subscriptions, builds or reuses the main, resident and boot-into-main tasks, fills the labels
 * and then the two combo boxes, whose selection ApplySelection copies into the tasks.
 * LicopConnector and FirmwareFilesProvider are read during that step, so they must be set first;
 * setting either one later rebuilds nothing by itself. Task, version and file-location events may
 * arrive on other threads, and they are moved to the UI thread before they touch controls or raise
 * IsAnyTaskPending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// One row of the module grid: the module (picture, name, serial), its resident and its main
    /// firmware (the installed version and the firmware files offered for it, to keep the current
    /// version or to choose one) and the progress of its update. The choice of a file fills the
    /// file list of the module's download task; a module that cannot or may not be updated offers
    /// no files and shows why.
    /// </summary>
    public class FirmwareUpdateModuleViewer : NotifyPropertyChangedUserControl
    {
        /// <summary>
        /// Fixed row height in pixels. DoLayout derives the bracket, label and progress viewer
        /// heights from it.
        /// </summary>
        private const int ViewerHeight = 52;

        private FirmwareModuleInformation moduleInformation;
        private FirmwareFilesProvider firmwareFilesProvider;
        private FirmwareDownloadTaskData taskDataMain;
        private FirmwareDownloadTaskData taskDataResident;
        private FirmwareDownloadTaskData taskDataBootMain;
        private bool isBusy;
        private bool isFactoryMode;
        private ModuleViewerGroupBracket groupBracket;
        /// <summary>
        /// Combo indexes that the firmware set chose at the last fill, kept so
        /// RestoreIncompletePreselection can return to them after the user changed the selection.
        /// </summary>
        private int preselectedResidentIndex;
        private int preselectedMainIndex;
        /// <summary>
        /// True while Fill repopulates the combo boxes. It stops the SelectedIndexChanged handlers
        /// from writing half-built selections into the tasks.
        /// </summary>
        private bool isFilling;

        private readonly PictureBox bracketPicture;
        private readonly PictureBox modulePicture;
        private readonly Label moduleLabel;
        private readonly Label residentVersionLabel;
        private readonly Label mainVersionLabel;
        private readonly SubItemComboBox residentComboBox;
        private readonly SubItemComboBox mainComboBox;
        private readonly DownloadProgressViewer progressViewer;

        public FirmwareUpdateModuleViewer()
        {
            bracketPicture = new PictureBox { Location = new Point(0, 0), Size = new Size(16, ViewerHeight), SizeMode = PictureBoxSizeMode.StretchImage };
            modulePicture = new PictureBox { Location = new Point(18, 4), Size = new Size(44, 44), SizeMode = PictureBoxSizeMode.Zoom };
            moduleLabel = new Label { Location = new Point(66, 4), AutoEllipsis = true };
            residentVersionLabel = new Label { AutoEllipsis = true };
            mainVersionLabel = new Label { AutoEllipsis = true };
            residentComboBox = new SubItemComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            mainComboBox = new SubItemComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            progressViewer = new DownloadProgressViewer();

            // The lambdas read the task fields when the event fires, not when they subscribe, so
            // they follow the tasks that CreateTaskData later puts in place.
            residentComboBox.SelectedIndexChanged += (sender, e) => ApplySelection(residentComboBox, taskDataResident);
            mainComboBox.SelectedIndexChanged += (sender, e) => ApplySelection(mainComboBox, taskDataMain);

            // Layout is suspended while the children are added and the size is set. DoLayout below
            // assigns their positions, and assigns them again on every Resize.
            SuspendLayout();
            Controls.AddRange(new Control[] { bracketPicture, modulePicture, moduleLabel, residentVersionLabel, residentComboBox, mainVersionLabel, mainComboBox, progressViewer });
            Height = ViewerHeight;
            Width = 760;
            BackColor = Color.White;
            ResumeLayout(false);

            Resize += (sender, e) => DoLayout();
            DoLayout();
        }

        public int ColumnWidthDevice { get { return 300; } }
        public int ColumnWidthFirmwareResident { get { return 170; } }
        public int ColumnWidthFirmwareMain { get { return 170; } }
        /// <summary>
        /// The progress column takes the width that the three fixed columns (640 px together)
        /// leave, but at least 120. At the default width of 760 that is exactly 120 and at 900 it
        /// is 260; at 700 it stays 120 and runs past the right edge.
        /// </summary>
        public int ColumnWidthProgress { get { return Math.Max(120, Width - ColumnWidthDevice - ColumnWidthFirmwareResident - ColumnWidthFirmwareMain); } }

        /// <summary>
        /// Read by CreateTaskData, which creates no resident task without it, and by UpdateEnabled.
        /// Setting it neither rebuilds tasks nor re-enables the combo boxes, so it belongs before
        /// ModuleInformation.
        /// </summary>
        public AgilentNETLICOPConnector LicopConnector { get; set; }

        public bool IsUsingIncompleteFirmwareSet { get; set; }

        public bool IsLabAssistHubMode { get; set; }

        /// <summary>
        /// Firmware files are shown by file name, not by version.
        /// </summary>
        public bool IsFactoryMode
        {
            get { return isFactoryMode; }
            set
            {
                isFactoryMode = value;
                // The combo items keep the display mode they were made with, so both lists are
                // rebuilt. This also puts both selections back to the firmware set's preselection.
                FillFileChoices();
            }
        }

        public FirmwareFilesProvider FirmwareFilesProvider
        {
            get { return firmwareFilesProvider; }
            set
            {
                if (firmwareFilesProvider == value)
                {
                    return;
                }

                // The handler moves from the old provider to the new one, so a replaced provider
                // no longer refills this row. The new provider's mapping is used only at the next
                // fill: a file-location change, a factory-mode set or a module change.
                if (firmwareFilesProvider != null)
                {
                    firmwareFilesProvider.FilesLocationChanged -= FirmwareFilesProvider_FilesLocationChanged;
                }
                firmwareFilesProvider = value;
                if (firmwareFilesProvider != null)
                {
                    firmwareFilesProvider.FilesLocationChanged += FirmwareFilesProvider_FilesLocationChanged;
                }
            }
        }

        public FirmwareModuleInformation ModuleInformation
        {
            get { return moduleInformation; }
            set
            {
                // For the same reference nothing is rebuilt, so user selections survive a repeated
                // assignment.
                if (moduleInformation == value)
                {
                    return;
                }

                // The version labels follow the module's resident and main versions through these
                // events. The old module's handlers are removed so that module stops writing into
                // this row.
                if (moduleInformation != null)
                {
                    moduleInformation.FirmwareVersionMain.PropertyChanged -= FirmwareVersion_PropertyChanged;
                    moduleInformation.FirmwareVersionResident.PropertyChanged -= FirmwareVersion_PropertyChanged;
                }
                moduleInformation = value;
                if (moduleInformation != null)
                {
                    moduleInformation.FirmwareVersionMain.PropertyChanged += FirmwareVersion_PropertyChanged;
                    moduleInformation.FirmwareVersionResident.PropertyChanged += FirmwareVersion_PropertyChanged;
                }
                // Order matters: the tasks must exist before FillFileChoices, which offers files
                // only for an existing task and writes the selection into it.
                CreateTaskData();
                ShowModule();
                FillFileChoices();
            }
        }

        public FirmwareDownloadTaskData TaskDataMain
        {
            get { return taskDataMain; }
        }

        public FirmwareDownloadTaskData TaskDataResident
        {
            get { return taskDataResident; }
        }

        public FirmwareDownloadTaskData TaskDataSpecific
        {
            // Owned by the module information and not created here. GetTasks still watches and
            // counts it.
            get { return moduleInformation == null ? null : moduleInformation.TaskDataSpecific; }
        }

        /// <summary>
        /// The task that reboots the module from its resident into its main system; a dummy while
        /// the module runs its main system.
        /// </summary>
        public FirmwareDownloadTaskData TaskDataBootMain
        {
            get { return taskDataBootMain; }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                // Runs on every set, even without a change, so the connector state is checked
                // again too.
                UpdateEnabled();
            }
        }

        public ModuleViewerGroupBracket GroupBracket
        {
            get { return groupBracket; }
            set
            {
                groupBracket = value;
                // Any value without its own case clears the bracket image.
                switch (groupBracket)
                {
                    case ModuleViewerGroupBracket.Begin:
                        bracketPicture.Image = Resources.Resources.BracketBegin;
                        break;
                    case ModuleViewerGroupBracket.BeginLong:
                        bracketPicture.Image = Resources.Resources.BracketLongBegin;
                        break;
                    case ModuleViewerGroupBracket.VerticalLine:
                        bracketPicture.Image = Resources.Resources.BracketLine;
                        break;
                    case ModuleViewerGroupBracket.Middle:
                        bracketPicture.Image = Resources.Resources.BracketMiddle;
                        break;
                    case ModuleViewerGroupBracket.End:
                        bracketPicture.Image = Resources.Resources.BracketEnd;
                        break;
                    case ModuleViewerGroupBracket.EndLong:
                        bracketPicture.Image = Resources.Resources.BracketLongEnd;
                        break;
                    default:
                        bracketPicture.Image = null;
                        break;
                }
            }
        }

        /// <summary>
        /// A task that has files and has not finished (a failed one stays pending).
        /// </summary>
        public bool IsAnyTaskPending
        {
            // A task with no files is not pending, so a row left at "keep current" counts as idle.
            // The boot-into-main task is not among GetTasks and never counts.
            get { return GetTasks().Any(task => task.FirmwareFileNames.Count > 0 && task.DownloadKind != FirmwareDownloadKind.DeviceNotUpdatable && task.CurrentUpdateStep != FirmwareUpdateStepType.Finished); }
        }

        public bool IsAnyTaskFinishedWithError
        {
            // A lost connection counts as an error here, as does an ordinary failure.
            get { return GetTasks().Any(task => task.CurrentUpdateStep == FirmwareUpdateStepType.FinishedWithError || task.CurrentUpdateStep == FirmwareUpdateStepType.ConnectionLost); }
        }

        /// <summary>
        /// Before a new run: the tasks start again (when there is something to do) and the
        /// progress shows the start.
        /// </summary>
        public void Reset(bool resetTasks)
        {
            // With false only the progress display is cleared, and task state stays as it is.
            if (resetTasks)
            {
                foreach (FirmwareDownloadTaskData task in GetTasks())
                {
                    task.Reset();
                }
            }
            progressViewer.ResetUserInterface();
        }

        /// <summary>
        /// Chooses the newest offered file for the resident and/or the main firmware.
        /// </summary>
        public void PreselectLatest(bool resident, bool main)
        {
            // More than one item means at least one file follows "keep current" at index 0. The
            // last item is taken, so four items give index 3. The index change runs
            // ApplySelection, which copies that file into the task.
            if (resident && residentComboBox.Items.Count > 1)
            {
                residentComboBox.SelectedIndex = residentComboBox.Items.Count - 1;
            }
            if (main && mainComboBox.Items.Count > 1)
            {
                mainComboBox.SelectedIndex = mainComboBox.Items.Count - 1;
            }
        }

        /// <summary>
        /// Chooses again the files the firmware set named for this module.
        /// </summary>
        public void RestoreIncompletePreselection()
        {
            // The saved index may exceed a list that has since been refilled smaller; the
            // selection is then left alone instead of raising an out-of-range error.
            if (preselectedResidentIndex < residentComboBox.Items.Count)
            {
                residentComboBox.SelectedIndex = preselectedResidentIndex;
            }
            if (preselectedMainIndex < mainComboBox.Items.Count)
            {
                mainComboBox.SelectedIndex = preselectedMainIndex;
            }
        }

        private IEnumerable<FirmwareDownloadTaskData> GetTasks()
        {
            // Main, resident and specific task, with nulls skipped. Only the progress viewer
            // handles the boot-into-main task.
            return new[] { taskDataMain, taskDataResident, TaskDataSpecific }.Where(task => task != null);
        }

        private bool IsUpdatable
        {
            // A null module information counts as not updatable.
            get { return moduleInformation != null && !moduleInformation.IsNotUpdateable && !moduleInformation.IsUpdateNotAllowed; }
        }

        private void CreateTaskData()
        {
            // Handlers are removed before the fields are replaced, so the tasks being dropped stop
            // raising IsAnyTaskPending here.
            foreach (FirmwareDownloadTaskData task in GetTasks())
            {
                task.PropertyChanged -= TaskData_PropertyChanged;
            }

            taskDataMain = null;
            taskDataResident = null;
            taskDataBootMain = null;
            if (moduleInformation != null)
            {
                if (!IsUpdatable)
                {
                    // A module that cannot or may not be updated gets one main task of kind
                    // DeviceNotUpdatable and no resident task, so it offers no files.
                    taskDataMain = moduleInformation.TaskDataMain ?? new FirmwareDownloadTaskData(moduleInformation, FirmwareDownloadKind.DeviceNotUpdatable);
                }
                else
                {
                    // Tasks already stored on the module information are reused, so their files
                    // and progress survive when a new row is built for the same module.
                    taskDataMain = moduleInformation.TaskDataMain ?? FirmwareDownloadUtilities.CreateMainFirmwareDownloadTaskData(LicopConnector, moduleInformation);
                    taskDataResident = moduleInformation.TaskDataResident ??
                        (LicopConnector == null ? null : FirmwareDownloadUtilities.CreateResidentFirmwareDownloadTaskData(LicopConnector, moduleInformation));
                }
                // Written back so the next viewer for this module finds the same task objects.
                moduleInformation.TaskDataMain = taskDataMain;
                moduleInformation.TaskDataResident = taskDataResident;

                // Built fresh for every module. When the module already runs its main system there
                // is no reboot to do, and the task is marked Dummy.
                taskDataBootMain = new FirmwareDownloadTaskData(moduleInformation, FirmwareDownloadKind.BootIntoMain);
                if (FirmwareDownloadUtilities.IsMainSystemActive(moduleInformation.ModuleUniqueIdentifier))
                {
                    taskDataBootMain.State = FirmwareDownloadTaskDataState.Dummy;
                }
            }

            foreach (FirmwareDownloadTaskData task in GetTasks())
            {
                task.PropertyChanged += TaskData_PropertyChanged;
            }

            progressViewer.TaskDataMain = taskDataMain;
            progressViewer.TaskDataResident = taskDataResident;
            progressViewer.TaskDataSpecific = TaskDataSpecific;
            progressViewer.TaskDataBootMain = taskDataBootMain;
        }

        private void ShowModule()
        {
            if (moduleInformation == null)
            {
                moduleLabel.Text = string.Empty;
                modulePicture.Image = null;
                return;
            }

            string labelType = string.IsNullOrEmpty(moduleInformation.ModuleLabelType) ? moduleInformation.ModuleType : moduleInformation.ModuleLabelType;
            // Null for a module seen online. An offline one brings its own picture and label name.
            OfflineModuleInformation offlineModule = moduleInformation as OfflineModuleInformation;
            string className = string.Empty;
            try
            {
                // If the class name lookup throws, both the class name and the picture stay empty.
                // If only the picture lookup throws, the class name is kept.
                className = FirmwareDownloadUtilities.GetModuleClassName(moduleInformation.ModuleType, moduleInformation.ModuleSerial, moduleInformation.ModuleFamily);
                modulePicture.Image = offlineModule != null && offlineModule.LabDeviceImage != null ? offlineModule.LabDeviceImage :
                    FirmwareDownloadUtilities.GetModuleImage(moduleInformation.ModuleType, moduleInformation.ModuleSerial, moduleInformation.ModuleFamily);
            }
            catch (Exception)
            {
                // A type the driver does not know has no picture and no class name.
            }
            // Parts are joined with single spaces and empty ones are dropped. With no label name
            // and no class name, type "TypeX" and serial "S1" give "TypeX (S1)".
            moduleLabel.Text = string.Format("{0}{1}{2} ({3})", offlineModule != null && !string.IsNullOrEmpty(offlineModule.LabDeviceLabelName) ? offlineModule.LabDeviceLabelName + " " : string.Empty,
                                             string.IsNullOrEmpty(className) ? string.Empty : className + " ", labelType, moduleInformation.ModuleSerial);
            ShowVersions();
        }

        private void ShowVersions()
        {
            residentVersionLabel.Text = moduleInformation == null ? string.Empty : moduleInformation.FirmwareVersionResident.FormattedValue;
            mainVersionLabel.Text = moduleInformation == null ? string.Empty : moduleInformation.FirmwareVersionMain.FormattedValue;
        }

        /// <summary>
        /// Offers "keep current" and each fitting file, oldest first; the firmware set, if one is
        /// chosen, names the file to preselect.
        /// </summary>
        private void FillFileChoices()
        {
            isFilling = true;
            try
            {
                FirmwareSetInformation.Mapping mapping = null;
                if (moduleInformation != null && firmwareFilesProvider != null)
                {
                    // The firmware set is searched by the module's filtering type. A null mapping
                    // means no file to preselect, so both lists stay on "keep current".
                    firmwareFilesProvider.FirmwareSet.FindMapping(moduleInformation.ModuleTypeForDLBFiltering, out mapping);
                }

                // Files are offered only for an updatable module with an existing task. Otherwise
                // the empty list leaves "keep current" as the only entry.
                preselectedResidentIndex = Fill(residentComboBox, IsUpdatable && taskDataResident != null ? moduleInformation.FirmwareFilesResident : new List<DlbFileInformation>(),
                                                mapping == null ? null : mapping.FileNameResident);
                preselectedMainIndex = Fill(mainComboBox, IsUpdatable && taskDataMain != null ? moduleInformation.FirmwareFilesMain : new List<DlbFileInformation>(),
                                            mapping == null ? null : mapping.FileNameMain);
            }
            finally
            {
                // Cleared in finally so that an exception during the fill does not leave
                // ApplySelection blocked for good.
                isFilling = false;
            }

            // The selection changes made during the fill were ignored, so the final selections are
            // copied into the tasks once here.
            ApplySelection(residentComboBox, taskDataResident);
            ApplySelection(mainComboBox, taskDataMain);
            UpdateEnabled();
        }

        private int Fill(SubItemComboBox comboBox, List<DlbFileInformation> files, string preselectedFileName)
        {
            comboBox.Items.Clear();
            // Index 0 is always "keep current", so a file's index is its position in files plus
            // one.
            comboBox.Items.Add(new DlbFileComboBoxItem() { ItemText = Strings.KeepCurrent });
            int preselectedIndex = 0;
            foreach (DlbFileInformation file in files)
            {
                comboBox.Items.Add(new DlbFileComboBoxItem(file) { ShowFileName = isFactoryMode });
                // File names compare case-insensitively, and with several matches the last one
                // wins. Files a, b, c and the name "B" give index 2.
                if (!string.IsNullOrEmpty(preselectedFileName) && string.Equals(file.FileName, preselectedFileName, StringComparison.OrdinalIgnoreCase))
                {
                    preselectedIndex = comboBox.Items.Count - 1;
                }
            }
            // Setting SelectedIndex raises SelectedIndexChanged, which ApplySelection ignores
            // while isFilling is set.
            comboBox.SelectedIndex = preselectedIndex;
            return preselectedIndex;
        }

        private void ApplySelection(SubItemComboBox comboBox, FirmwareDownloadTaskData taskData)
        {
            // Without a task, for example the missing resident task of a non-updatable module, the
            // choice has nowhere to go.
            if (isFilling || taskData == null)
            {
                return;
            }

            DlbFileComboBoxItem item = comboBox.SelectedItem as DlbFileComboBoxItem;
            // The list is replaced rather than extended, so switching files never leaves the
            // previous file behind.
            taskData.FirmwareFileNames.Clear();
            if (item != null)
            {
                taskData.FirmwareFileNames.AddRange(item.GetFullFilenames());
            }
            // Raised so the grid can check again whether anything is left to update.
            RaisePropertyChanged("IsAnyTaskPending");
        }

        private void UpdateEnabled()
        {
            // Choices are locked while an update runs, for modules that are not updatable, and
            // without a live connection. A list holding only "keep current" is disabled as well.
            bool canChoose = !isBusy && IsUpdatable && LicopConnector != null && LicopConnector.Connected;
            residentComboBox.Enabled = canChoose && residentComboBox.Items.Count > 1;
            mainComboBox.Enabled = canChoose && mainComboBox.Items.Count > 1;
        }

        private void DoLayout()
        {
            // Columns start at 0, 300, 470 and 640 px at the fixed widths. Labels and combo boxes
            // get a 4 px margin on each side, and the progress viewer gets 2 px.
            int x = ColumnWidthDevice;
            moduleLabel.Size = new Size(ColumnWidthDevice - moduleLabel.Left - 4, ViewerHeight - 8);
            residentVersionLabel.SetBounds(x + 4, 4, ColumnWidthFirmwareResident - 8, 18);
            residentComboBox.SetBounds(x + 4, 24, ColumnWidthFirmwareResident - 8, 21);
            x += ColumnWidthFirmwareResident;
            mainVersionLabel.SetBounds(x + 4, 4, ColumnWidthFirmwareMain - 8, 18);
            mainComboBox.SetBounds(x + 4, 24, ColumnWidthFirmwareMain - 8, 21);
            x += ColumnWidthFirmwareMain;
            progressViewer.SetBounds(x + 2, 2, ColumnWidthProgress - 4, ViewerHeight - 4);
        }

        private void RunOnUIThread(MethodInvoker method)
        {
            // Calls that arrive after disposal are dropped.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // From another thread the call is queued with BeginInvoke and the caller does not
                // wait. Without a window handle the call is dropped, since BeginInvoke needs one.
                if (IsHandleCreated)
                {
                    BeginInvoke(method);
                }
                return;
            }
            method();
        }

        private void TaskData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a step change can alter IsAnyTaskPending, so other task properties are ignored.
            if (e.PropertyName == "CurrentUpdateStep")
            {
                RunOnUIThread(() => RaisePropertyChanged("IsAnyTaskPending"));
            }
        }

        private void FirmwareVersion_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RunOnUIThread(ShowVersions);
        }

        private void FirmwareFilesProvider_FilesLocationChanged(object sender, EventArgs e)
        {
            RunOnUIThread(FillFileChoices);
        }

        protected override void Dispose(bool disposing)
        {
            // Setting both to null unsubscribes from the provider and from the version events and
            // drops the task references. The provider and the module information then no longer
            // call into the disposed row.
            FirmwareFilesProvider = null;
            ModuleInformation = null;
            base.Dispose(disposing);
        }
    }
}
