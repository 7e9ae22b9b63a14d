/*
 * Builds a tabbed wizard where the user picks what trace data goes into a zip file: the target
 * folder and name, the lab system, system-specific trace configurations, a system report, contact
 * and system information, and extra files or folders. Initialize creates the dynamic tabs and
 * wires every control to one shared ExportTraceConfiguration, which all handlers read and write.
 * Choosing another system rebuilds the system-specific checkboxes and report tabs through
 * UpdateTabPages, and the old configuration handlers are detached first. Entering the preview page
 * builds an ExportTraceController and its report, which CreateZipFile can reuse, and returning to
 * the first page drops that controller. Finish asks before overwriting an existing zip and then
 * raises FinishButtonClicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Reporting;
using Agilent.LabDeviceToolkit.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Properties;
using Agilent.InstrDiag.Resources;
using Agilent.InstrDiag.UIControls;
using Agilent.InstrDiag.UIShared.NotificationBar;
using Agilent.InstrDiag.UIShared;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    using View = System.Windows.Forms.View;
    /// <summary>
    /// This wizard allows for a custmized export of trace files, to archive trace results and/or to send them for analysis.
    /// </summary>
    public class ConfigExportTrace : WizardBase
    {
        /// <summary>
        /// Holds one page per report provider that has a configuration UI. CreateSystemReportTabs
        /// empties it and fills it again each time, and the systemReportCheckBox handler shows or
        /// hides every page in it.
        /// </summary>
        private List<TabPage> systemReportTabs;
        /// <summary>
        /// Hosts the report viewer. It is null when no provider had a configuration UI, so every
        /// use first checks for null.
        /// </summary>
        private WizardTabPage systemReportPreviewTabPage;
        /// <summary>
        /// Built once by CreateContactInformationTab and kept across system changes. It is visible
        /// only while systemReportCheckBox is unchecked.
        /// </summary>
        private WizardTabPage contactInformationTabPage;
        /// <summary>
        /// CreateSystemSpecificTabs removes each page in this list from the tab control and then
        /// clears the list.
        /// </summary>
        private List<TabPage> systemSpecificTabs;
        /// <summary>
        /// Stays null until the first add-file click, then keeps its filter, custom places and
        /// title for later clicks.
        /// </summary>
        private OpenFileDialog openFileDialog;
        private FolderBrowserDialogEx folderBrowserDialog;
        /// <summary>
        /// Shared by the preview page and CreateZipFile, so the zip can reuse the controller built
        /// for the preview instead of making another.
        /// </summary>
        private ExportTraceController controller;
        /// <summary>
        /// Assigned only in Initialize, so later manual toggles of exportResultFilesCheckBox are
        /// never stored here.
        /// </summary>
        private bool isExportResultFilesDefault;
        /// <summary>
        /// Holds one action per system-specific configuration, and each action detaches the
        /// IsActiveChanged and IsReadyChanged handlers added for it. The actions run and the list
        /// is cleared before the checkboxes are rebuilt, so an old configuration no longer updates
        /// removed checkboxes or pages.
        /// </summary>
        private List<Action> systemSpecificHandlerRemovals = new List<Action>();
        #region LogFileLabelClass
        private class MyFileDialogCustomPlace : FileDialogCustomPlace
        {
            private string title;
            public MyFileDialogCustomPlace(string path, string title) : base(path)
            {
                this.title = title;
            }
            public override string ToString()
            {
                return this.title;
            }
        }

        /// <summary>
        /// A list entry for one file. Name is set to the path, so otherFilesListView.Items.Find can
        /// spot a path that is already listed.
        /// </summary>
        private class FileListViewItem : ListViewItem
        {
            public string FilePath { get; set; }

            /// <summary>
            /// Image index 0 is "file16.png" in otherFilesImageList.
            /// </summary>
            public FileListViewItem(string filePath) : base(filePath, 0)
            {
                FilePath = filePath;
                Name = filePath;
            }
        }

        /// <summary>
        /// A list entry for a whole folder. It carries every file found under the folder, so all of
        /// them can be added to or removed from Configuration.OtherFiles together.
        /// </summary>
        private class DirectoryListViewItem : ListViewItem
        {
            public string Path { get; set; }

            public List<string> Files { get; set; }

            public string ErrorMessage { get; set; }

            /// <summary>
            /// The displayed text is the folder plus "*.*", and image index 1 is "folder16.png" in
            /// otherFilesImageList. Files and ErrorMessage are filled at construction, so a folder
            /// added later to disk is not picked up.
            /// </summary>
            public DirectoryListViewItem(string path) : base(System.IO.Path.Combine(path, "*.*"), 1)
            {
                Path = path;
                Name = path;
                Files = new List<string>();
                ErrorMessage = string.Empty;
                // A folder that does not exist gets no files, no error message and no tooltip.
                if (System.IO.Directory.Exists(path))
                {   
                    try
                    {
                        // GetFiles records its own errors in ErrorMessage. This catch only handles
                        // an exception that escapes it.
                        GetFiles(path);
                    }
                    catch (Exception ex)
                    {
                        ErrorMessage = ex.Message;
                    }
                    // An empty folder, or one that could not be read, gets an empty tooltip rather
                    // than a count of zero.
                    var tip = Files.Count == 0 ? string.Empty : string.Format(Agilent.InstrDiag.Resources.Strings.ExportTraceNumberOfFiles, Files.Count) + Environment.NewLine;
                    foreach (var x in Files)
                    {
                        // Adds paths while the tooltip stays under 1016 characters, then appends
                        // "[...]" and stops. For example, with 1000 characters so far, a
                        // 30-character path is not added and the list ends there.
                        if ((tip + x).Length < 1016) tip = tip + x + Environment.NewLine;
                        else
                        {
                            // The marker goes on its own line after a blank line, so it stands
                            // apart from the last listed path.
                            tip = tip + Environment.NewLine + "[...]";
                            break;
                        }
                    }
                    this.ToolTipText = tip;
                }
            }

            /// <summary>
            /// Returns the same text the constructor passes to the base item: the folder plus
            /// "*.*".
            /// </summary>
            public override string ToString()
            {
                return System.IO.Path.Combine(Path, "*.*");
            }

            /// <summary>
            /// Walks the folder tree depth-first and collects every file. It returns false if any
            /// level failed, but still keeps the files it could read.
            /// </summary>
            private bool GetFiles(string path)
            {
                // Only the top-level call resets the state. Recursive calls for subfolders append
                // to the same Files list and ErrorMessage.
                if (path == Path)
                {
                    Files.Clear();
                    ErrorMessage = string.Empty;
                }
                bool success = true;
                try
                {
                    // Files at this level are added before any subfolder is entered, so each
                    // folder's own files come before those of its subfolders.
                    foreach (var file in System.IO.Directory.EnumerateFiles(path, "*.*", SearchOption.TopDirectoryOnly))
                    {
                        Files.Add(file);
                    }
                }
                catch (Exception ex)
                {
                    // The same message is added only once, so a repeated access error on many
                    // subfolders shows a single line.
                    if (!ErrorMessage.Contains(ex.Message)) ErrorMessage = ErrorMessage + ex.Message + Environment.NewLine;
                    // A failed file listing does not stop the subfolder scan below, which still
                    // runs.
                    success = false;
                }
                try
                {
                    // If the subfolders cannot be listed, the files already added at this level
                    // are kept.
                    foreach (var directory in System.IO.Directory.EnumerateDirectories(path, "*.*", SearchOption.TopDirectoryOnly))
                    {
                        try
                        {
                            // With &=, one failing subfolder makes the overall result false while
                            // the remaining subfolders are still scanned.
                            success &= GetFiles(directory);
                        }
                        catch (Exception ex)
                        {
                            // Catches an exception that escapes the recursive call. Errors inside
                            // that call are normally recorded by its own catch blocks.
                            if (!ErrorMessage.Contains(ex.Message)) ErrorMessage = ErrorMessage + ex.Message + Environment.NewLine;
                            success = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (!ErrorMessage.Contains(ex.Message)) ErrorMessage = ErrorMessage + ex.Message + Environment.NewLine;
                    success = false;
                }
                return success;
            }
        }
        #endregion
        //---------------------------------------
        public event EventHandler CancelButtonClicked;
        /// <summary>
        /// Raised by HandleFinishButtonClicked only after the user has allowed any overwrite of an
        /// existing target zip.
        /// </summary>
        public event EventHandler FinishButtonClicked;
        //---------------------------------------
        #region Properties
        public ExportTraceConfiguration Configuration { get; private set; }
        /// <summary>
        /// Wraps panel1.Enabled, so one assignment enables or disables everything on that panel.
        /// </summary>
        public bool IsNavigationEnabled
        {
            get { return panel1.Enabled; }
            set { panel1.Enabled = value; }
        }
        /// <summary>
        /// The getter reports whether the hourglass panel is visible. Setting it to true hides the
        /// tabs and moves the hourglass panel onto a temporary panel. Setting it to false moves the
        /// panel back to generalPanel and disposes the temporary one.
        /// </summary>
        public bool ShowHourglass
        {
            get { return hourglassPanel.Visible; }
            set 
            {
                if (value)
                {
                    tabControl.Visible = false;
                    // A WhiteSmoke panel docked over the tab area hosts the hourglass while the
                    // tab control is hidden.
                    Panel dummyPanel = new Panel()
                    {
                        BackColor = System.Drawing.Color.WhiteSmoke,
                        Parent = tabControl.Parent,
                        Dock = DockStyle.Fill
                    };
                    hourglassPanel.Parent = dummyPanel;
                    hourglassPanel.Dock = DockStyle.Fill;
                    hourglassPanel.Visible = true;
                    hourglass.Active = true;
                }
                else
                {
                    hourglass.Active = false;
                    hourglassPanel.Visible = false;
                    hourglassPanel.Dock = DockStyle.None;
                    Control dummyPanel = hourglassPanel.Parent;
                    // Because of this parent check, setting false twice in a row, or before any
                    // true, leaves generalPanel in place and does not dispose it.
                    if (dummyPanel != null && dummyPanel != generalPanel)
                    {
                        hourglassPanel.Parent = generalPanel;
                        dummyPanel.Dispose();
                    }
                    tabControl.Visible = true;
                }
            }
        }
        /// <summary>
        /// Reads and writes the label shown with the hourglass.
        /// </summary>
        public string HourglassText
        {
            get { return hourglassLabel.Text; }
            set { hourglassLabel.Text = value; }
        }
        #endregion
        //---------------------------------------
        #region Methods
        public ConfigExportTrace()
        {
            // The designer controls must exist before Initialize reads them and attaches handlers
            // to them.
            InitializeComponent();
            Initialize();
        }
        /// <summary>
        /// User settings are saved before the components are disposed, so choices made in the
        /// wizard persist.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.Configuration != null)
            {
                // SetUserSettings is called whenever a configuration exists, whether or not
                // disposing is true.
                this.Configuration.SetUserSettings();
            }
            // Stops the hourglass animation before the components and the base control are
            // disposed.
            hourglass.Active = false;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Makes the zip from the current configuration. A controller is created here when none
        /// exists, for example when the preview page was never entered or the user went back to the
        /// first page.
        /// </summary>
        public bool CreateZipFile()
        {
            if (controller == null)
            {
                controller = new ExportTraceController(Configuration);
            }
            // This overload always passes true, even when a controller already exists.
            return controller.CreateZipFile(true, null);
        }
        /// <summary>
        /// Works like the parameterless overload but passes callback on for progress reports. A
        /// newly created controller is always given true as the first argument.
        /// </summary>
        public bool CreateZipFile(Action<ExportTraceController.CreateZipProgressEventArgs> callback)
        {
            if (controller == null)
            {
                controller = new ExportTraceController(Configuration);
                return controller.CreateZipFile(true, callback);
            }
            else
            {
                // A controller that already exists was made for the report preview. The first
                // argument is true unless the preview page exists and reports ready.
                return controller.CreateZipFile(systemReportPreviewTabPage == null || !systemReportPreviewTabPage.IsReady, callback);
            }
        }
        #endregion
        //---------------------------------------
        #region Initialization
        private void Initialize()
        {
            // Resets the dialogs, controller and tab lists, so the tab builders below start from a
            // new configuration.
            openFileDialog = null;
            folderBrowserDialog = null;
            controller = null;
            // The configuration is created before any tab is built, because every tab builder and
            // handler reads it.
            Configuration = new ExportTraceConfiguration();
            systemSpecificTabs = new List<TabPage>();
            systemReportTabs = new List<TabPage>();
            systemReportPreviewTabPage = null;
            CreateSystemSpecificTabs();
            CreateContactInformationTab();
            CreateSystemReportTabs();
            // All dynamic tabs must exist before they are handed to the wizard and the first page
            // is selected.
            TransferTabPages(false);
            NextTabPageButtonClicked();
            // The other-files page starts hidden. DoIncludeDriverLogs at the end can show it again
            // by checking otherFilesCheckBox.
            SetTabPageVisbility(otherFilesTabPage, false);
            // Keeps the user's result-file preference, so it can be restored when the system
            // report is checked again.
            isExportResultFilesDefault = Configuration.IsExportResultFiles;
            // With no selected system, device files, system report and result files cannot be
            // exported, and the configuration is switched off to match.
            if (AppController.Instance.Data.GetSelectedSystem() == null)
            {
                deviceFilesCheckBox.Checked = false;
                deviceFilesCheckBox.Enabled = false;
                systemReportCheckBox.Checked = false;
                systemReportCheckBox.Enabled = false;
                Configuration.IsExportSystemReport = false;
                exportResultFilesCheckBox.Enabled = false;
                Configuration.IsExportResultFiles = false;
            }
            // The checkboxes are loaded from the configuration before their CheckedChanged
            // handlers are attached below, so these assignments do not write back to the
            // configuration.
            systemInformationCheckBox.Checked = Configuration.IsExportSystemInformation;
            systemInformation.Configuration = Configuration;
            SetTabPageVisbility(systemInformationTabPage, systemInformationCheckBox.Checked);
            // Contact information is asked for only when no system report is exported.
            SetTabPageVisbility(contactInformationTabPage, !systemReportCheckBox.Checked);
            refIdTextBox.Text = Configuration.Reference;
            labAdvisorLogCheckBox.Checked = Configuration.IsExportLabAdvisorLogsAndDumps;
            licopTraceCheckBox.Checked = Configuration.IsExportLicopTrace;
            exportResultFilesCheckBox.Checked = Configuration.IsExportResultFiles;
            fileNameTextBox.Text = Configuration.TargetFileName;
            directoryTextBox.Text = Configuration.TargetDirectory;
            // This can replace directoryTextBox.Text with the desktop path. The TextChanged
            // handler is not attached yet, but CheckAndCorrectTargetFolder also sets
            // Configuration.TargetDirectory itself.
            CheckAndCorrectTargetFolder();
            systemTextBox.Text = Configuration.SelectedSystem == null ? string.Empty : Configuration.SelectedSystem.SysName;
            // events
            base.CancelButtonClicked += new EventHandler((object sender, EventArgs e) =>
                {
                    if (this.CancelButtonClicked != null)
                    {
                        this.CancelButtonClicked(sender, e);
                    }
                });
            // The base finish event goes through HandleFinishButtonClicked, which can stop it
            // before subscribers are told.
            base.FinishButtonClicked += new EventHandler((object sender, EventArgs e) =>
                {
                    HandleFinishButtonClicked(sender, e);
                });
            // Page changes drive the controller reset and the preview build in
            // ConfigExportTrace_IndexChanged.
            IndexChanged += new EventHandler(ConfigExportTrace_IndexChanged);
            browseButton.Click += new EventHandler(browseButton_Click);
            // Copies Configuration.Reference, the value shown in refIdTextBox, to the clipboard.
            copyButton.Click += new EventHandler((object o, EventArgs a) => { Clipboard.SetText(Configuration.Reference); });
            systemInformationCheckBox.CheckedChanged += new EventHandler((object o, EventArgs a) =>
                {
                    Configuration.IsExportSystemInformation = systemInformationCheckBox.Checked;
                    SetTabPageVisbility(systemInformationTabPage, Configuration.IsExportSystemInformation);
                });
            exportResultFilesCheckBox.CheckedChanged += new EventHandler((object o, EventArgs a) =>
            {
                Configuration.IsExportResultFiles = exportResultFilesCheckBox.Checked;
            });
            labAdvisorLogCheckBox.CheckedChanged += new EventHandler((object o, EventArgs a) =>
            {
                Configuration.IsExportLabAdvisorLogsAndDumps = labAdvisorLogCheckBox.Checked;
            });
            licopTraceCheckBox.CheckedChanged += new EventHandler((object o, EventArgs a) =>
            {
                Configuration.IsExportLicopTrace = licopTraceCheckBox.Checked;
            });
            otherFilesCheckBox.CheckedChanged += new EventHandler((object o, EventArgs a) =>
                {
                    SetTabPageVisbility(otherFilesTabPage, otherFilesCheckBox.Checked);
                    if (!otherFilesCheckBox.Checked)
                    {
                        Configuration.OtherFiles.Clear();
                        otherFilesListView.Items.Clear();
                    }
                    else
                    {
                        // Checking the box again with an empty list fills in the LC driver logs
                        // again. Unchecking clears both the list and Configuration.OtherFiles.
                        if (otherFilesListView.Items.Count == 0) { AddLCDriverLogFiles(); }
                    }
                });
            // Remove is enabled only while at least one entry is selected.
            otherFilesListView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler((object sender, ListViewItemSelectionChangedEventArgs e) =>
                {
                    removeButton.Enabled = otherFilesListView.SelectedItems.Count > 0;
                });
            // Keeps the single, headerless column as wide as the list, so long paths use the full
            // width.
            otherFilesListView.Resize += new EventHandler((object sender, EventArgs e) =>
                {
                    filePathColumnHeader.Width = otherFilesListView.ClientSize.Width;
                });
            // Only file-drop data is accepted, as a copy, and everything else is refused.
            otherFilesListView.DragEnter += new DragEventHandler((object sender, DragEventArgs e) =>
                {
                    if (e.Data == null) return;
                    if (e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy;
                    else e.Effect = DragDropEffects.None;
                });
            // Drop errors are swallowed so that a bad path does not end the drag operation with an
            // exception.
            otherFilesListView.DragDrop += new DragEventHandler((object sender, DragEventArgs e) =>
                {
                    if (e.Data == null) return;
                    if (e.Data.GetDataPresent(DataFormats.FileDrop))
                    {
                        string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                        if (files == null) return;
                        try
                        {
                            AddOtherFiles(files);
                        }
                        catch
                        {

                        }
                        return;
                    }
                });
            addButton.Click += new EventHandler((object o, EventArgs a) => { AddOtherFiles(); });
            addFolderButton.Click += new EventHandler((object o, EventArgs a) => { AddOtherFolder(); });
            removeButton.Click += new EventHandler((object o, EventArgs a) => { RemoveSelectedOtherFiles(); });
            // directoryTextBox is read-only, so this handler sees only changes made in code, such
            // as the one from browseButton_Click.
            directoryTextBox.TextChanged += new EventHandler((object o, EventArgs a) =>
                {
                    Configuration.TargetDirectory = directoryTextBox.Text;
                });
            selectSystemButton.Click += new EventHandler((object o, EventArgs a) =>
                {
                    // The selector opens with the current system selected if FindNode locates it.
                    var dlg = new SystemSelectorDialog();
                    var node = dlg.Selector.FindNode(Configuration.SelectedSystem);
                    if (node != null) dlg.Selector.SelectedNode = node;
                    DialogResult result = dlg.ShowDialog(this);
                    // Acts only on OK with a node chosen that differs from the current system.
                    // Otherwise the pages are left untouched.
                    if (result == DialogResult.OK && dlg.Selector.SelectedNode != null && Configuration.SelectedSystem != dlg.Selector.SelectedNode.System)
                    {
                        Configuration.SelectedSystem = dlg.Selector.SelectedNode.System;
                        systemTextBox.Text = Configuration.SelectedSystem == null ? string.Empty : Configuration.SelectedSystem.SysName;
                        // An empty system name disables and unchecks every system-dependent
                        // option.
                        systemReportCheckBox.Enabled = !string.IsNullOrEmpty(systemTextBox.Text);
                        systemReportCheckBox.Checked = systemReportCheckBox.Enabled;
                        deviceFilesCheckBox.Enabled = systemReportCheckBox.Enabled;
                        deviceFilesCheckBox.Checked = deviceFilesCheckBox.Enabled;
                        exportResultFilesCheckBox.Enabled = systemReportCheckBox.Enabled;
                        // Result files come back on only if the user's saved preference had them
                        // on.
                        exportResultFilesCheckBox.Checked = exportResultFilesCheckBox.Enabled && isExportResultFilesDefault;
                        // An existing system report is pointed at the new system and reference
                        // before the tabs are rebuilt.
                        SystemReport sr = Configuration.FindSystemReport();
                        if (sr != null)
                        {
                            sr.LabSystem = Configuration.SelectedSystem;
                            sr.Reference = Configuration.ReferenceFormatted;
                            sr.UpdateReportData();
                        }
                        UpdateTabPages();
                    }
                    // The dialog is disposed on every path, including Cancel and an unchanged
                    // choice.
                    dlg.Dispose();
                });
            // Each edit of the file name goes straight into Configuration.TargetFileName.
            fileNameTextBox.TextChanged += new EventHandler((object o, EventArgs a) =>
                {
                    Configuration.TargetFileName = fileNameTextBox.Text;
                });
            systemReportCheckBox.CheckedChanged += new EventHandler((object o, EventArgs a) =>
                {
                    // The contact page and the report pages are opposites: exporting a system
                    // report hides the contact page and shows the report and preview pages.
                    bool isExportSystemReport = systemReportCheckBox.Checked;
                    if (contactInformationTabPage != null)
                    {
                        SetTabPageVisbility(contactInformationTabPage, !systemReportCheckBox.Checked);
                    }
                    foreach (var tab in systemReportTabs)
                    {
                        SetTabPageVisbility(tab, isExportSystemReport);
                    }
                    if (systemReportPreviewTabPage != null)
                    {
                        SetTabPageVisbility(systemReportPreviewTabPage, isExportSystemReport);
                    }
                    Configuration.IsExportSystemReport = systemReportCheckBox.Checked;
                    exportResultFilesCheckBox.Enabled = isExportSystemReport;
                    if (isExportSystemReport)
                    {
                        // Re-enabling the system report restores the saved result-file preference,
                        // not the last manual state.
                        exportResultFilesCheckBox.Checked = isExportResultFilesDefault;
                    }
                    else
                    {
                        exportResultFilesCheckBox.Checked = false;
                    }
                });
            // Device files are stored only through this handler. The designer checks the box by
            // default, and Initialize does not load it from the configuration.
            deviceFilesCheckBox.CheckedChanged += new EventHandler((object o, EventArgs a) =>
                {
                    Configuration.IsExportDeviceFiles = deviceFilesCheckBox.Checked;
                });
            // EnableFullTrace runs after all handlers are attached, and DoIncludeDriverLogs sets
            // otherFilesCheckBox, so its handler runs.
            this.EnableFullTrace();
            this.DoIncludeDriverLogs();
        }

        /// <summary>
        /// Order matters: built-in pages come first, then system, contact and report tabs, and
        /// visibility and buttons are set only after all pages exist.
        /// </summary>
        private void UpdateTabPages()
        {
            AddBuiltInTabPages();
            CreateSystemSpecificTabs();
            CreateContactInformationTab();
            CreateSystemReportTabs();
            TransferTabPages(true);
            SetTabPageVisbility(otherFilesTabPage, otherFilesCheckBox.Checked);
            SetTabPageVisbility(contactInformationTabPage, !systemReportCheckBox.Checked);
            SetButtonStates();
        }

        /// <summary>
        /// Adds otherFilesTabPage only when the tab control does not already hold it, so calling
        /// this again adds no duplicate.
        /// </summary>
        private void AddBuiltInTabPages()
        {
            if (!tabControl.TabPages.Contains(otherFilesTabPage))
            {
                tabControl.TabPages.Add(otherFilesTabPage);
            }
        }

        private void CreateContactInformationTab()
        {
            // Created only once. The page does not depend on the system, so it is reused across
            // system changes.
            if (contactInformationTabPage != null) { return; }
            // The page's UI gets the shared configuration, so contact details typed there go into
            // the same object that is exported.
            contactInformationTabPage = new WizardTabPage(Strings.ExportTraceContactInformation);
            ExportTraceContactInformationUI uiControl = new ExportTraceContactInformationUI();
            uiControl.Configuration = Configuration;
            contactInformationTabPage.Controls.Add(uiControl);
            // Marked ready at once, because the page is not tied to the selected system.
            contactInformationTabPage.IsReady = true; // not dependent of selectedSystems, so ready anyway !!
            tabControl.TabPages.Add(contactInformationTabPage);
        }

        private void CreateSystemReportTabs()
        {
            // Rebuilds the report pages from scratch. The old preview page is emptied and dropped
            // first, so a stale viewer is not kept.
            if (systemReportPreviewTabPage != null)
            {
                systemReportPreviewTabPage.Controls.Clear();
                tabControl.Controls.Remove(systemReportPreviewTabPage);
                systemReportPreviewTabPage = null;
            }
            foreach (var tab in systemReportTabs)
            {
                tabControl.Controls.Remove(tab);
            }
            systemReportTabs.Clear();
            // Providers without a configuration UI are skipped below and get no tab.
            List<ILabReport> providers = Configuration.SystemReportProviders;
            foreach (var provider in providers)
            {
                if (provider.ReportConfigurationUI == null) continue;
                // Only a provider that is a SystemReport gets the comment hint and the formatted
                // reference.
                SystemReport sr = provider as SystemReport;
                if (sr != null)
                {
                    sr.HintForComments = Agilent.InstrDiag.Resources.Strings.ExportTraceCommentHint;
                    sr.Reference = Configuration.ReferenceFormatted;
                }
                TabPage tab = new TabPage(string.Format(Agilent.InstrDiag.Resources.Strings.ExportTraceSystemReportTab, provider.ReportUserName));
                SystemReportConfigurationUIHost host = new SystemReportConfigurationUIHost();
                host.Tag = provider;
                // The key passed to the host joins the user name and the report name with an
                // underscore.
                host.AddConfigurationUI(provider.ReportUserName + "_" + provider.ReportName, provider.ReportConfigurationUI);
                // If the provider's own UI is the SystemReport UI, the host shows no activation
                // box. Other providers start active and report toggles to Configuration.SetActive.
                if (sr != null && sr.ReportConfigurationUI == provider.ReportConfigurationUI)
                {
                    host.ActivationCheckBoxVisible = false;
                }
                else
                {
                    host.Active = true;
                    host.ActiveChanged += new EventHandler((object sender, EventArgs e) => { Configuration.SetActive(host.Tag as ILabReport, host.Active); });
                }
                tab.Controls.Add(host);
                host.Dock = DockStyle.Fill;
                // Each page is added to the tab control and tracked in systemReportTabs, so the
                // next rebuild can remove it.
                this.tabControl.TabPages.Add(tab);
                systemReportTabs.Add(tab);
            }
            // A preview page exists only if at least one provider had a configuration UI. It
            // starts not ready so that Next waits for the report.
            if (systemReportTabs.Count > 0)
            {
                this.systemReportPreviewTabPage = new WizardTabPage(Agilent.InstrDiag.Resources.Strings.ExportTraceSystemReportPreview);
                this.systemReportPreviewTabPage.IsReady = false;
                tabControl.TabPages.Add(systemReportPreviewTabPage);
            }
        }

        /// <summary>
        /// Removes the checkboxes and tab pages built for the previous system before building new
        /// ones. This is called again when the system changes.
        /// </summary>
        private void CreateSystemSpecificTabs()
        {
            foreach (var tab in systemSpecificTabs)
            {
                tabControl.Controls.Remove(tab);
            }
            foreach (var removeHandlers in systemSpecificHandlerRemovals) removeHandlers();
            systemSpecificHandlerRemovals.Clear();
            systemSpecificTabs.Clear();
            // Clearing the panel and setting its height to 0 lets CreateSystemSpecificTab stack
            // the new checkboxes from Top = 0.
            this.specificConfigPanel.Controls.Clear();
            this.specificConfigPanel.Height = 0;
            if (Configuration.SelectedSystem != null)
            {
                // Only instruments whose Control implements ITraceFileProvider add entries, and
                // each of their trace file configurations gets one checkbox.
                foreach (var instrument in Configuration.SelectedSystem.SysInstruments)
                {
                    var tfp = instrument.Control as ITraceFileProvider;
                    if (tfp != null)
                    {
                        foreach (var config in tfp.TraceFileConfigurations)
                        {
                            // Indents the checkbox 20 pixels per ancestor configuration. For
                            // example, a grandchild configuration sits at Left = 40.
                            int checkBoxIdent = 0;
                            for (var c = config.ParentConfiguration; c != null; c = c.ParentConfiguration)
                            {
                                checkBoxIdent += 20;
                            }
                            // The instrument count is passed on so that captions carry the
                            // instrument name only when the system has more than one instrument.
                            CreateSystemSpecificTab(checkBoxIdent, config, Configuration.SelectedSystem.SysInstruments.Count, instrument.InstrName);
                        }
                    }
                }
            }
        }

        private void CreateSystemSpecificTab(int checkBoxIdent, ITraceFileConfiguration configuration, int instrumentCount, string instrumentName)
        {
            // A null configuration is skipped, and it gets no checkbox, page or handlers.
            if (configuration == null) return;
            // Gets no tab page (control null) when the configuration is already ready, unless it
            // is an ITraceFileConfiguration2 marked always visible if active. Such entries get
            // only a checkbox.
            Control control = (configuration.IsReady && !((configuration is ITraceFileConfiguration2) && (((ITraceFileConfiguration2)configuration).IsAlwaysVisibleIfActive))) ? null : configuration.UserInterface;
            WizardTabPage tabPage = null;
            // The instrument name prefix is used only when the system has two or more instruments.
            string instrumentNameString = instrumentCount < 2 ? string.Empty : string.Format("Instrument \"{0}\": ", instrumentName);
            EventHandler isReadyChangedHandler = null;
            EventHandler isActiveChangedHandler;
            CheckBox checkBox = new CheckBox() { AutoSize = true };
            // Only configurations that get a page also get an IsReadyChanged handler.
            // Checkbox-only entries follow IsActive alone.
            if (control != null)
            {
                // Without a named system, the page caption leaves out the instrument prefix.
                if (Configuration.SelectedSystem == null || string.IsNullOrEmpty(Configuration.SelectedSystem.SysName))
                {
                    tabPage = new WizardTabPage(configuration.Caption);
                }
                else
                {
                    tabPage = new WizardTabPage(instrumentNameString + configuration.Caption);
                }
                tabPage.Controls.Add(control);
                // An inactive configuration counts as ready, so an unused page never blocks Next.
                tabPage.IsReady = configuration.IsReady || !configuration.IsActive;
                control.Dock = DockStyle.Fill;
                this.tabControl.Controls.Add(tabPage);
                // The page is shown only while its configuration is active.
                SetTabPageVisbility(tabPage, configuration.IsActive);
                isReadyChangedHandler =
                    new EventHandler((object sender, EventArgs e) =>
                    {
                        tabPage.IsReady = configuration.IsReady || !configuration.IsActive;
                        // Next follows the readiness of this page each time the configuration
                        // changes.
                        this.NextButtonEnabled = tabPage.IsReady;
                    });
                isActiveChangedHandler =
                    new EventHandler((object sender, EventArgs e) =>
                    {
                        tabPage.IsReady = configuration.IsReady || !configuration.IsActive;
                        this.NextButtonEnabled = tabPage.IsReady;
                        if (configuration.ParentConfiguration != null)
                        {
                            // A child checkbox is enabled only while its parent configuration is
                            // active.
                            checkBox.Enabled = configuration.ParentConfiguration.IsActive;
                        }
                        checkBox.Checked = configuration.IsActive;
                    });
            }
            else
            {
                isActiveChangedHandler =
                    new EventHandler((object sender, EventArgs e) =>
                    {
                        if (configuration.ParentConfiguration != null)
                        {
                            checkBox.Enabled = configuration.ParentConfiguration.IsActive;
                        }
                        checkBox.Checked = configuration.IsActive;
                    });
            }
            // The handlers are kept in local variables so the removal action below can detach
            // exactly these instances.
            configuration.IsActiveChanged += isActiveChangedHandler;
            if (isReadyChangedHandler != null) configuration.IsReadyChanged += isReadyChangedHandler;
            systemSpecificHandlerRemovals.Add(() =>
            {
                configuration.IsActiveChanged -= isActiveChangedHandler;
                if (isReadyChangedHandler != null) configuration.IsReadyChanged -= isReadyChangedHandler;
            });
            // Required and recommended configurations are switched on before the checkbox state is
            // read from them.
            if (configuration.Importance == TraceFileImportance.Mandatory || configuration.Importance == TraceFileImportance.Recommended)
                configuration.IsActive = true;

            // After the step above, a required or recommended configuration always starts checked
            // here.
            checkBox.Checked = configuration.IsActive;
            // A required configuration that is active cannot be unchecked by the user.
            if (configuration.IsActive && configuration.Importance == TraceFileImportance.Mandatory)
                checkBox.Enabled = false;
            // The checkbox text uses UserName, while the page caption above uses Caption.
            checkBox.Text = instrumentNameString + configuration.UserName;
            checkBox.CheckedChanged +=
                new EventHandler((object sender, EventArgs e) =>
                {
                    // Writes back only while the checkbox is enabled. Setting Checked from
                    // IsActiveChanged on a disabled child box does not change the configuration.
                    if (checkBox.Enabled) configuration.IsActive = checkBox.Checked;
                    if (tabPage != null) SetTabPageVisbility(tabPage, checkBox.Checked);
                });
            // The left offset is the 20-pixel-per-ancestor indent worked out in
            // CreateSystemSpecificTabs.
            checkBox.Left = checkBoxIdent;
            // Stacks checkboxes 23 pixels apart in creation order, so the third checkbox is at Top
            // = 46.
            checkBox.Top = specificConfigPanel.Controls.Count * 23;
            this.specificConfigPanel.Controls.Add(checkBox);
            // Grows the panel to the bottom of the last checkbox. CreateSystemSpecificTabs resets
            // it to 0 before the checkboxes are rebuilt.
            this.specificConfigPanel.Height = this.specificConfigPanel.Controls[this.specificConfigPanel.Controls.Count - 1].Bottom;
        }
        #endregion
        //--------------------------------------- 
        #region Event handlers
        private void HandleFinishButtonClicked(object sender, EventArgs e)
        {
            // Asks before overwriting an existing target zip. "No" keeps the wizard open and does
            // not raise FinishButtonClicked.
            if (System.IO.File.Exists(Configuration.TargetFileNamePath))
            {
                if (MessageBox.Show(this, string.Format(Agilent.InstrDiag.Resources.Strings.MessageFileExistsReplace, Configuration.TargetFileName), Strings.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
            }
            // Subscribers receive the sender and arguments of the base finish button unchanged.
            if (this.FinishButtonClicked != null)
            {
                this.FinishButtonClicked(sender, e);
            }
        }

        /// <summary>
        /// Turns on full tracing only when AppSet.Settings.FullTraceStart is DateTime.MinValue. Any
        /// other start value leaves tracing as it is.
        /// </summary>
        private void EnableFullTrace()
        {
            // "Enable" FullTrace (in Preferences as well as internally):
            if (AppSet.Settings.FullTraceStart == DateTime.MinValue)
            {
                if (!AppController.Instance.SetFullTrace(true))
                {
                    // If switching on fails, an error box is shown and the wizard stays open.
                    string issue = string.Format(Strings.popupFullTraceErr, "EvlaLin.log", AppSet.Settings.RootPath);
                    MessageBox.Show(this, issue, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The folder browser opens at the current target folder and is given ExportTrace as its
        /// user-settings base name.
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialogEx fbd = new FolderBrowserDialogEx()
            {
                RootFolder = Environment.SpecialFolder.MyComputer,
                SelectedPath = Configuration.TargetDirectory,
                ShowNewFolderButton = true,
                UserSettingsBaseName = "ExportTrace"
            };
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                string error;
                // An invalid folder from the browser is ignored silently, and the previous target
                // stays.
                if (IsValidFolder(fbd.SelectedPath, out error))
                {
                    // Setting the text also updates Configuration.TargetDirectory through the
                    // TextChanged handler, so the settings saved next already hold the new folder.
                    directoryTextBox.Text = fbd.SelectedPath;
                    Configuration.SetUserSettings();
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Checks in order: non-empty, exists, files listable, access control readable, then a real
        /// write and delete. It returns false with the first error message found.
        /// </summary>
        private bool IsValidFolder(string path, out string errorMessage)
        {
            // errorMessage stays empty when every check passes.
            errorMessage = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                errorMessage = Agilent.InstrDiag.Resources.Strings.ExportTraceDirectoryNotSpecified;
                return false;
            }
            if (!Directory.Exists(path))
            {
                errorMessage = Properties.Resources.ErrorMessageFolderDoesNotExist;
                return false;
            }
            try
            {
                // Listing the files rejects folders that exist but cannot be read.
                string[] entries = Directory.GetFiles(path);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
            try
            {
                // A denied read of the access list is reported with its own message before the
                // write test is tried.
                System.Security.AccessControl.FileSecurity dsecurity = File.GetAccessControl(path);
            }
            catch (UnauthorizedAccessException uax)
            {
                errorMessage = uax.Message;
                return false;
            }
            catch (PlatformNotSupportedException)
            {
                // Mono reads no access lists; the write check below decides.
            }
            // check write access
            var tmpName = Guid.NewGuid().ToString("D").ToUpper();
            var tmpPath = System.IO.Path.Combine(path, tmpName);
            while (System.IO.File.Exists(tmpPath))
            {
                tmpName = Guid.NewGuid().ToString("D").ToUpper();
                tmpPath = System.IO.Path.Combine(path, tmpName);
            }
            try
            {
                // CreateText makes the file, and the using block closes it at once, leaving an
                // empty file that is deleted next.
                using (var fs = System.IO.File.CreateText(tmpPath))
                {
                    // nothing to do here !
                }
            }
            catch (Exception exc)
            {
                errorMessage = exc.Message; 
                return false;
            }
            // A folder where files can be created but not deleted is also rejected.
            try
            {
                System.IO.File.Delete(tmpPath);
            }
            catch (Exception exc)
            {
                errorMessage = exc.Message; 
                return false;
            }
            return true;
        }

        /// <summary>
        /// An invalid folder is replaced by the desktop, which is saved to user settings. A warning
        /// icon is shown on label4.
        /// </summary>
        private bool CheckAndCorrectTargetFolder()
        {
            // Clears any earlier warning first, so a valid folder shows none.
            this.warningProvider.SetError(label4, string.Empty);
            // error is filled by IsValidFolder and used only for the log entry below.
            string error;
            if (IsValidFolder(directoryTextBox.Text, out error))
            {
                return true;
            }
            warningProvider.SetError(label4, Strings.ExportTraceTargetFolderInvalidWarning);
            // The reason goes only to the log, while the user sees the general warning set above.
            FileLogger.Write(LogCategory.Instrument, LogLevel.Error, "Error in Export Trace => Target Folder invalid: {0}", error);
            // For example, a target folder deleted since the last run is replaced here by the
            // desktop path, and the desktop is then saved as the new default.
            Configuration.TargetDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            Configuration.SetUserSettings();
            directoryTextBox.Text = Configuration.TargetDirectory;
            return false;
        }
        #endregion
        //--------------------------------------- 
        #region Other files
        private void RemoveSelectedOtherFiles()
        {
            // Items are gathered here so they can be removed after the loop over SelectedItems.
            var itemsToRemove = new List<ListViewItem>();
            // Selected items are collected first and removed afterwards, so SelectedItems is not
            // changed while it is being enumerated.
            foreach (ListViewItem item in otherFilesListView.SelectedItems)
            {
                DirectoryListViewItem directoryItem = item as DirectoryListViewItem;
                if (directoryItem != null)
                {
                    // A folder entry removes each of its files from Configuration.OtherFiles. A
                    // file entry removes the path shown in its text.
                    foreach (string fileName in directoryItem.Files)
                    {
                        if (Configuration.OtherFiles.Contains(fileName)) Configuration.OtherFiles.Remove(fileName);
                    }
                }
                else
                {
                    // File entries keep their path as Text, the same string that was added to
                    // Configuration.OtherFiles.
                    if (Configuration.OtherFiles.Contains(item.Text)) Configuration.OtherFiles.Remove(item.Text);
                }
                itemsToRemove.Add(item);
            }
            foreach (ListViewItem item in itemsToRemove)
            {
                otherFilesListView.Items.Remove(item);
            }
        }

        private void AddOtherFiles()
        {
            // startFolder is set only on the first call, when the dialog is created. On later
            // calls it stays empty until the desktop fallback below.
            string startFolder = string.Empty;
            // The dialog is created once and reused. Custom places and the start folder are worked
            // out only on first use.
            if (openFileDialog == null)
            {
                openFileDialog = new OpenFileDialog()
                {
                    Filter = Agilent.InstrDiag.Resources.Strings.openFileDialogAllFilesFilter,
                    FilterIndex = 0,
                    Multiselect = true,
                    AddExtension = false,
                    Title = Agilent.InstrDiag.Resources.Strings.TraceExportAddFile,
                    AutoUpgradeEnabled = true,
                };
                // add custom places
                string basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Agilent");
                string logFiles = "LogFiles";
                if (System.IO.Directory.Exists(Path.Combine(basePath, logFiles)))
                {
                    var cp = new FileDialogCustomPlace(basePath);
                    openFileDialog.CustomPlaces.Add(cp);
                    startFolder = Path.Combine(basePath, logFiles);
                }
                basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Agilent Technologies");
                if (System.IO.Directory.Exists(Path.Combine(basePath, logFiles)))
                {
                    var cp = new FileDialogCustomPlace(basePath);
                    openFileDialog.CustomPlaces.Add(cp);
                    // If both log folders exist, the first one found stays the start folder.
                    startFolder = string.IsNullOrEmpty(startFolder) ? Path.Combine(basePath, logFiles) : startFolder;
                }
            }
            // Falls back to the desktop when no log folder was found. On later calls this always
            // gives the desktop, which serves only as the default for the saved setting.
            startFolder = string.IsNullOrEmpty(startFolder) ? Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : startFolder;
            // A saved initial directory takes precedence over the computed start folder.
            string initialDirectory = UserSettings.GetInstance().Get<string>("Export.Trace.OtherFiles.InitialDirectory", startFolder);
            openFileDialog.InitialDirectory = initialDirectory;
            // The file name is cleared so an earlier selection is not shown again.
            openFileDialog.FileName = string.Empty;
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                AddOtherFiles(openFileDialog.FileNames);
            }
        }

        /// <summary>
        /// Lists the "Agilent" and then the "Agilent Technologies" LogFiles folders under common
        /// application data. With onlyExistingFolders set, missing folders are left out.
        /// </summary>
        private List<LogDirectory> GetLogDirectories(bool onlyExistingFolders)
        {
            var dirs = new List<LogDirectory>();
            var logs = "LogFiles";
            var basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Agilent");
            var logpath = Path.Combine(basePath, logs);
            try
            {
                // With onlyExistingFolders false, both entries are added whether or not the
                // folders exist.
                if (!onlyExistingFolders || System.IO.Directory.Exists(logpath))
                    dirs.Add(new LogDirectory(basePath, logs));
            }
            catch { }
            basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Agilent Technologies");
            logpath = Path.Combine(basePath, logs);
            try
            {
                if (!onlyExistingFolders || System.IO.Directory.Exists(logpath))
                    dirs.Add(new LogDirectory(basePath, logs));
            }
            catch { }
            return dirs;
        }

        /// <summary>
        /// Folders among the paths are added as folder entries. For plain files, the folder of the
        /// first file becomes the next initial directory.
        /// </summary>
        private void AddOtherFiles(string[] files)
        {
            // Stays empty if only folders are passed, and then no initial directory is saved.
            string initialDirectory = string.Empty;
            foreach (var fileName in files)
            {
                if (System.IO.Directory.Exists(fileName))
                {
                    AddOtherFolder(fileName, true);
                }
                else
                {
                    // Only the first file's folder is remembered, even when several folders are
                    // dropped together.
                    if (string.IsNullOrEmpty(initialDirectory))
                    {
                        initialDirectory = Path.GetDirectoryName(fileName);
                    }
                    // Find matches item Names, which hold the paths, so a file already listed is
                    // skipped and not added to OtherFiles a second time.
                    if (otherFilesListView.Items.Find(fileName, false).Length == 0)
                    {
                        FileListViewItem item = new FileListViewItem(fileName);
                        this.otherFilesListView.Items.Add(item);
                        Configuration.OtherFiles.Add(fileName);
                    }
                }
            }
            if (!string.IsNullOrEmpty(initialDirectory))
            {
                UserSettings.GetInstance().Set("Export.Trace.OtherFiles.InitialDirectory", initialDirectory);
            }
        }

        private void AddOtherFolder()
        {
            string startFolder = string.Empty;
            if (folderBrowserDialog == null)
            {
                // Created once. Its custom places come from the log directories that exist, and
                // the first of them becomes the start folder.
                folderBrowserDialog = new FolderBrowserDialogEx();
                foreach (LogDirectory logdir in GetLogDirectories(true))
                {
                    folderBrowserDialog.CustomPlaces.Add(logdir.BasePath);
                    startFolder = string.IsNullOrEmpty(startFolder) ? logdir.FullPath : startFolder;
                }
            }
            // As in AddOtherFiles, later calls fall back to the desktop, and a saved initial
            // directory still comes first.
            startFolder = string.IsNullOrEmpty(startFolder) ? Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : startFolder;
            string initialDirectory = UserSettings.GetInstance().Get<string>("Export.Trace.OtherFiles.InitialDirectory", startFolder);
            // SelectedPath tells the folder browser where to open.
            folderBrowserDialog.SelectedPath = initialDirectory;
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                AddOtherFolder(folderBrowserDialog.SelectedPath, true);
            }
        }

        private void AddOtherFolder(string directoryName, bool setInitialDirectory)
        {
            // A folder already listed, found by its Name, is not added again, so its files are not
            // added to OtherFiles twice.
            if (otherFilesListView.Items.Find(directoryName, false).Length == 0)
            {
                var item = new DirectoryListViewItem(directoryName);
                // A folder that could be read only in part is still added with the files found,
                // after a warning.
                if (!string.IsNullOrEmpty(item.ErrorMessage))
                {
                    MessageBox.Show(this, string.Format("{0}", item.ErrorMessage), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                this.otherFilesListView.Items.Add(item);
                // Every file found, even in a folder that could be read only in part, joins
                // Configuration.OtherFiles.
                Configuration.OtherFiles.AddRange(item.Files);
                // Saves the parent of the added folder as the next start location, but only for
                // rooted paths.
                if (setInitialDirectory && System.IO.Path.IsPathRooted(item.Path))
                {
                    UserSettings.GetInstance().Set("Export.Trace.OtherFiles.InitialDirectory", Path.GetDirectoryName(item.Path));
                }
            }
        }

        /// <summary>
        /// Pairs a base folder, used as a custom place, with its full LogFiles path, used as the
        /// start folder.
        /// </summary>
        class LogDirectory
        {
            public LogDirectory(string basePath, string logFilesSubDirectory)
            {
                BasePath = basePath;
                LogFilesSubDirectory = logFilesSubDirectory;
                FullPath = System.IO.Path.Combine(basePath, logFilesSubDirectory);
            }

            public string BasePath { get; private set; }

            public string LogFilesSubDirectory { get; private set; }

            public string FullPath { get; private set; }
        }

        /// <summary>
        /// AddLCDriverLogFiles fills the list before the box is set. When it returns true, the
        /// CheckedChanged handler shows the page, finds the list already filled and adds nothing
        /// more. When it returns false, an unchecked box does not change, and the page stays
        /// hidden.
        /// </summary>
        private void DoIncludeDriverLogs()
        {
            otherFilesCheckBox.Checked = AddLCDriverLogFiles();
        }

        /// <summary>
        /// Adds each existing "LC Drivers" folder that holds at least one file in any subfolder.
        /// Returns true if any was added, and ignores errors per folder.
        /// </summary>
        private bool AddLCDriverLogFiles()
        {
            bool retval = false;
            foreach (LogDirectory logdir in GetLogDirectories(true))
            {
                // Only a folder named LC Drivers inside each existing log directory is considered.
                string lcDriversFolder = Path.Combine(logdir.FullPath, "LC Drivers");
                try
                {
                    var dirs = new System.IO.DirectoryInfo(lcDriversFolder);
                    // AllDirectories counts files at any depth. An exception here, such as denied
                    // access, skips only this folder.
                    if (dirs.Exists && dirs.GetFiles("*.*", System.IO.SearchOption.AllDirectories).Length > 0)
                    {
                        // false leaves the saved initial directory unchanged, so the driver logs
                        // added automatically do not move the next start folder.
                        AddOtherFolder(lcDriversFolder, false);
                        retval = true;
                    }
                }
                catch { }
            }
            return retval;
        }

        #endregion

        private object DoInvoke(Delegate method)
        {
            // Returns null when the control has no window handle or is disposed, or when it is
            // disposed during Invoke.
            if (!this.IsHandleCreated || this.IsDisposed) { return null; }
            try
            {
                return this.Invoke(method);
            }
            catch (ObjectDisposedException)
            {
                return null;
            }
        }

        private void ConfigExportTrace_IndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the first wizard page.
            if (Index == 0)
            {
                // Going back to the first page drops the controller, so the next preview or zip is
                // built from the current configuration.
                if (controller != null) { controller = null; }
                return;
            }
            // Entering the preview page always builds a fresh controller and report. Next stays
            // disabled until CreateSystemReport succeeds.
            if (GetTabPage(Index) == systemReportPreviewTabPage)
            {
                this.NextButtonEnabled = false;
                // Repaints now so the disabled Next button shows while the report is built on this
                // thread.
                this.nextButton.Refresh();
                systemReportPreviewTabPage.IsReady = false;
                if (controller != null) { controller = null; }
                controller = new ExportTraceController(Configuration);
                // Removes the viewer from an earlier visit before the new one is added.
                systemReportPreviewTabPage.Controls.Clear();
                if (controller != null)
                {
                    LabReportViewer viewer = null;
                    bool success = false;
                    string message = string.Empty;
                    // Without a viewer from the controller, no report is created and the page gets
                    // an error message instead.
                    viewer = controller.GetReportViewer();
                    if (viewer != null)
                    {
                        viewer.ShowExportButton = false;
                        viewer.ShowParameterPrompts = false;
                        viewer.ShowPDFOptionsButton = false;
                        viewer.ShowPrintButton = false;
                        viewer.ShowRefreshButton = false;
                        viewer.ShowStopButton = false;
                        systemReportPreviewTabPage.Controls.Add(viewer);
                        success = controller.CreateSystemReport(out message);
                    }
                    else
                    {
                        success = false;
                        message = Strings.ExportTraceCantCreateReportViewer;
                    }
                    if (!success)
                    {
                        // Removes the earlier error with the same id, so only one trace-export
                        // error is shown. Timeout 0 is passed with the new notification.
                        UIController.Instance.RemoveNotificationsById("traceExportError");
                        UIController.Instance.ShowNotification(new NotificationMessage()
                        {
                            Id = "traceExportError",
                            Message = string.Format(Strings.ExportTraceFileCreationError, message),
                            Severity = MessageSeverity.Error,
                            Timeout = 0
                        });
                    }
                    // If the report fails, the preview page stays not ready and Next stays off, so
                    // the wizard cannot move past it.
                    systemReportPreviewTabPage.IsReady = success;
                    this.NextButtonEnabled = success;
                }
            }
        }

        #region Designer
        /// <summary>
        /// Holds the designer components, which Dispose releases only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TabPage generalTabPage;
        private TabPage otherFilesTabPage;
        private Label otherFilesLabel;
        private ToolTip toolTip;
        private Button removeButton;
        private Button addButton;
        private ListView otherFilesListView;
        private ColumnHeader filePathColumnHeader;
        private Panel otherFilesHintPanel;
        private Label label;
        private PictureBox pictureBox;
        /// <summary>
        /// Shows the invalid-target warning next to label4, set and cleared by
        /// CheckAndCorrectTargetFolder.
        /// </summary>
        private ErrorProvider warningProvider;
        private TabPage systemInformationTabPage;
        private Panel panel2;
        private Label label8;
        private PictureBox pictureBox1;
        private Label label9;
        private ExportTraceSystemInformation systemInformation;
        private Button addFolderButton;
        private ImageList otherFilesImageList;
        private Panel generalPanel;
        private CheckBox systemInformationCheckBox;
        private CheckBox deviceFilesCheckBox;
        private Label label7;
        private CheckBox otherFilesCheckBox;
        /// <summary>
        /// Receives the checkboxes made by CreateSystemSpecificTab, and its height grows to fit
        /// them.
        /// </summary>
        private Panel specificConfigPanel;
        private Label label5;
        private Button selectSystemButton;
        /// <summary>
        /// Read-only, so the system can be changed only through selectSystemButton.
        /// </summary>
        private TextBox systemTextBox;
        /// <summary>
        /// Sits in generalPanel until ShowHourglass moves it onto a temporary panel and back again.
        /// </summary>
        private Panel hourglassPanel;
        private Hourglass hourglass;
        private Label hourglassLabel;
        private Button browseButton;
        /// <summary>
        /// Read-only, so the target folder is changed through browseButton or by
        /// CheckAndCorrectTargetFolder.
        /// </summary>
        private TextBox directoryTextBox;
        private Label label4;
        private TextBox fileNameTextBox;
        private Label label3;
        private Label label2;
        private Label label1;
        private Button copyButton;
        private CheckBox exportResultFilesCheckBox;
        private CheckBox systemReportCheckBox;
        /// <summary>
        /// Read-only, with no border, showing the reference that copyButton copies.
        /// </summary>
        private TextBox refIdTextBox;
        private CheckBox labAdvisorLogCheckBox;
        private CheckBox licopTraceCheckBox;
        private Label label6;

        /// <summary>
        /// Sets up the designer layout, with positions and texts taken from resources. Initialize
        /// later overwrites several of the checkbox states set here from the configuration, and
        /// without a selected system it also unchecks the system-dependent boxes.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigExportTrace));
            this.generalTabPage = new TabPage();
            this.generalPanel = new Panel();
            this.systemInformationCheckBox = new CheckBox();
            this.deviceFilesCheckBox = new CheckBox();
            this.label7 = new Label();
            this.otherFilesCheckBox = new CheckBox();
            this.specificConfigPanel = new Panel();
            this.label5 = new Label();
            this.selectSystemButton = new Button();
            this.systemTextBox = new TextBox();
            this.hourglassPanel = new Panel();
            this.hourglass = new Hourglass();
            this.hourglassLabel = new Label();
            this.browseButton = new Button();
            this.directoryTextBox = new TextBox();
            this.label4 = new Label();
            this.fileNameTextBox = new TextBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.copyButton = new Button();
            this.exportResultFilesCheckBox = new CheckBox();
            this.systemReportCheckBox = new CheckBox();
            this.refIdTextBox = new TextBox();
            this.labAdvisorLogCheckBox = new CheckBox();
            this.licopTraceCheckBox = new CheckBox();
            this.label6 = new Label();
            this.otherFilesTabPage = new TabPage();
            this.addFolderButton = new Button();
            this.otherFilesHintPanel = new Panel();
            this.label = new Label();
            this.pictureBox = new PictureBox();
            this.removeButton = new Button();
            this.addButton = new Button();
            this.otherFilesListView = new ListView();
            this.filePathColumnHeader = new ColumnHeader();
            this.otherFilesImageList = new ImageList();
            this.otherFilesLabel = new Label();
            this.toolTip = new ToolTip();
            this.warningProvider = new ErrorProvider();
            this.systemInformationTabPage = new TabPage();
            this.systemInformation = new ExportTraceSystemInformation();
            this.panel2 = new Panel();
            this.label8 = new Label();
            this.pictureBox1 = new PictureBox();
            this.label9 = new Label();
            this.tabControl.SuspendLayout();
            this.panel1.SuspendLayout();
            this.generalTabPage.SuspendLayout();
            this.generalPanel.SuspendLayout();
            this.hourglassPanel.SuspendLayout();
            this.otherFilesTabPage.SuspendLayout();
            this.otherFilesHintPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).BeginInit();
            this.systemInformationTabPage.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.generalTabPage);
            this.tabControl.Controls.Add(this.otherFilesTabPage);
            this.tabControl.Controls.Add(this.systemInformationTabPage);
            resources.ApplyResources(this.tabControl, "tabControl");
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(209, 215, 225);
            resources.ApplyResources(this.panel1, "panel1");
            // 
            // previousButton
            // 
            resources.ApplyResources(this.previousButton, "previousButton");
            // 
            // nextButton
            // 
            resources.ApplyResources(this.nextButton, "nextButton");
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            // 
            // generalTabPage
            // 
            this.generalTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.generalTabPage.Controls.Add(this.generalPanel);
            resources.ApplyResources(this.generalTabPage, "generalTabPage");
            this.generalTabPage.Name = "generalTabPage";
            // 
            // generalPanel
            // 
            resources.ApplyResources(this.generalPanel, "generalPanel");
            this.generalPanel.Controls.Add(this.systemInformationCheckBox);
            this.generalPanel.Controls.Add(this.deviceFilesCheckBox);
            this.generalPanel.Controls.Add(this.label7);
            this.generalPanel.Controls.Add(this.otherFilesCheckBox);
            this.generalPanel.Controls.Add(this.specificConfigPanel);
            this.generalPanel.Controls.Add(this.label5);
            this.generalPanel.Controls.Add(this.selectSystemButton);
            this.generalPanel.Controls.Add(this.systemTextBox);
            this.generalPanel.Controls.Add(this.hourglassPanel);
            this.generalPanel.Controls.Add(this.browseButton);
            this.generalPanel.Controls.Add(this.directoryTextBox);
            this.generalPanel.Controls.Add(this.label4);
            this.generalPanel.Controls.Add(this.fileNameTextBox);
            this.generalPanel.Controls.Add(this.label3);
            this.generalPanel.Controls.Add(this.label2);
            this.generalPanel.Controls.Add(this.label1);
            this.generalPanel.Controls.Add(this.copyButton);
            this.generalPanel.Controls.Add(this.exportResultFilesCheckBox);
            this.generalPanel.Controls.Add(this.systemReportCheckBox);
            this.generalPanel.Controls.Add(this.refIdTextBox);
            this.generalPanel.Controls.Add(this.labAdvisorLogCheckBox);
            this.generalPanel.Controls.Add(this.licopTraceCheckBox);
            this.generalPanel.Controls.Add(this.label6);
            this.generalPanel.Name = "generalPanel";
            // 
            // systemInformationCheckBox
            // 
            resources.ApplyResources(this.systemInformationCheckBox, "systemInformationCheckBox");
            this.systemInformationCheckBox.Checked = true;
            this.systemInformationCheckBox.CheckState = CheckState.Checked;
            this.systemInformationCheckBox.Name = "systemInformationCheckBox";
            this.systemInformationCheckBox.UseVisualStyleBackColor = true;
            // 
            // deviceFilesCheckBox
            // 
            resources.ApplyResources(this.deviceFilesCheckBox, "deviceFilesCheckBox");
            this.deviceFilesCheckBox.Checked = true;
            this.deviceFilesCheckBox.CheckState = CheckState.Checked;
            this.deviceFilesCheckBox.Name = "deviceFilesCheckBox";
            this.deviceFilesCheckBox.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // otherFilesCheckBox
            // 
            resources.ApplyResources(this.otherFilesCheckBox, "otherFilesCheckBox");
            this.otherFilesCheckBox.Name = "otherFilesCheckBox";
            this.otherFilesCheckBox.UseVisualStyleBackColor = true;
            // 
            // specificConfigPanel
            // 
            resources.ApplyResources(this.specificConfigPanel, "specificConfigPanel");
            this.specificConfigPanel.Name = "specificConfigPanel";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // selectSystemButton
            // 
            resources.ApplyResources(this.selectSystemButton, "selectSystemButton");
            this.selectSystemButton.Name = "selectSystemButton";
            this.selectSystemButton.UseVisualStyleBackColor = true;
            // 
            // systemTextBox
            // 
            resources.ApplyResources(this.systemTextBox, "systemTextBox");
            this.systemTextBox.Name = "systemTextBox";
            this.systemTextBox.ReadOnly = true;
            // 
            // hourglassPanel
            // 
            this.hourglassPanel.Controls.Add(this.hourglass);
            this.hourglassPanel.Controls.Add(this.hourglassLabel);
            resources.ApplyResources(this.hourglassPanel, "hourglassPanel");
            this.hourglassPanel.Name = "hourglassPanel";
            // 
            // hourglass
            // 
            this.hourglass.Active = false;
            resources.ApplyResources(this.hourglass, "hourglass");
            this.hourglass.AnimationSpeed = 150;
            this.hourglass.Image = ((System.Drawing.Image)(resources.GetObject("hourglass.Image")));
            this.hourglass.ImageSectionWidth = 96;
            this.hourglass.Name = "hourglass";
            this.hourglass.Offset = new System.Drawing.Point(0, 0);
            this.hourglass.ScaleFactor = new decimal(new int[] { 10, 0, 0, 65536 });
            // 
            // hourglassLabel
            // 
            resources.ApplyResources(this.hourglassLabel, "hourglassLabel");
            this.hourglassLabel.Name = "hourglassLabel";
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, "browseButton");
            this.browseButton.Name = "browseButton";
            this.browseButton.UseVisualStyleBackColor = true;
            // 
            // directoryTextBox
            // 
            resources.ApplyResources(this.directoryTextBox, "directoryTextBox");
            this.directoryTextBox.Name = "directoryTextBox";
            this.directoryTextBox.ReadOnly = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // fileNameTextBox
            // 
            resources.ApplyResources(this.fileNameTextBox, "fileNameTextBox");
            this.fileNameTextBox.Name = "fileNameTextBox";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // copyButton
            // 
            resources.ApplyResources(this.copyButton, "copyButton");
            this.copyButton.Image = Properties.Resources.copy16;
            this.copyButton.Name = "copyButton";
            this.toolTip.SetToolTip(this.copyButton, resources.GetString("copyButton.ToolTip"));
            this.copyButton.UseVisualStyleBackColor = true;
            // 
            // exportResultFilesCheckBox
            // 
            resources.ApplyResources(this.exportResultFilesCheckBox, "exportResultFilesCheckBox");
            this.exportResultFilesCheckBox.Checked = true;
            this.exportResultFilesCheckBox.CheckState = CheckState.Checked;
            this.exportResultFilesCheckBox.Name = "exportResultFilesCheckBox";
            this.exportResultFilesCheckBox.UseVisualStyleBackColor = true;
            // 
            // systemReportCheckBox
            // 
            resources.ApplyResources(this.systemReportCheckBox, "systemReportCheckBox");
            this.systemReportCheckBox.Checked = true;
            this.systemReportCheckBox.CheckState = CheckState.Checked;
            this.systemReportCheckBox.Name = "systemReportCheckBox";
            this.systemReportCheckBox.UseVisualStyleBackColor = true;
            // 
            // refIdTextBox
            // 
            this.refIdTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.refIdTextBox.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this.refIdTextBox, "refIdTextBox");
            this.refIdTextBox.Name = "refIdTextBox";
            this.refIdTextBox.ReadOnly = true;
            // 
            // labAdvisorLogCheckBox
            // 
            resources.ApplyResources(this.labAdvisorLogCheckBox, "labAdvisorLogCheckBox");
            this.labAdvisorLogCheckBox.Checked = true;
            this.labAdvisorLogCheckBox.CheckState = CheckState.Checked;
            this.labAdvisorLogCheckBox.Name = "labAdvisorLogCheckBox";
            this.labAdvisorLogCheckBox.UseVisualStyleBackColor = true;
            // 
            // licopTraceCheckBox
            // 
            resources.ApplyResources(this.licopTraceCheckBox, "licopTraceCheckBox");
            this.licopTraceCheckBox.Checked = true;
            this.licopTraceCheckBox.CheckState = CheckState.Checked;
            this.licopTraceCheckBox.Name = "licopTraceCheckBox";
            this.licopTraceCheckBox.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // otherFilesTabPage
            // 
            this.otherFilesTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.otherFilesTabPage.Controls.Add(this.addFolderButton);
            this.otherFilesTabPage.Controls.Add(this.otherFilesHintPanel);
            this.otherFilesTabPage.Controls.Add(this.removeButton);
            this.otherFilesTabPage.Controls.Add(this.addButton);
            this.otherFilesTabPage.Controls.Add(this.otherFilesListView);
            this.otherFilesTabPage.Controls.Add(this.otherFilesLabel);
            resources.ApplyResources(this.otherFilesTabPage, "otherFilesTabPage");
            this.otherFilesTabPage.Name = "otherFilesTabPage";
            // 
            // addFolderButton
            // 
            resources.ApplyResources(this.addFolderButton, "addFolderButton");
            this.addFolderButton.Name = "addFolderButton";
            this.addFolderButton.UseVisualStyleBackColor = true;
            // 
            // otherFilesHintPanel
            // 
            resources.ApplyResources(this.otherFilesHintPanel, "otherFilesHintPanel");
            this.otherFilesHintPanel.BackColor = System.Drawing.Color.White;
            this.otherFilesHintPanel.BorderStyle = BorderStyle.FixedSingle;
            this.otherFilesHintPanel.Controls.Add(this.label);
            this.otherFilesHintPanel.Controls.Add(this.pictureBox);
            this.otherFilesHintPanel.Name = "otherFilesHintPanel";
            // 
            // label
            // 
            resources.ApplyResources(this.label, "label");
            this.label.BackColor = System.Drawing.Color.White;
            this.label.Name = "label";
            // 
            // pictureBox
            // 
            this.pictureBox.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Image = Properties.Resources.About_32;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // removeButton
            // 
            resources.ApplyResources(this.removeButton, "removeButton");
            this.removeButton.Name = "removeButton";
            this.removeButton.UseVisualStyleBackColor = true;
            // 
            // addButton
            // 
            resources.ApplyResources(this.addButton, "addButton");
            this.addButton.Name = "addButton";
            this.addButton.UseVisualStyleBackColor = true;
            // 
            // otherFilesListView
            // 
            this.otherFilesListView.AllowDrop = true;
            resources.ApplyResources(this.otherFilesListView, "otherFilesListView");
            this.otherFilesListView.Columns.AddRange(new ColumnHeader[] { this.filePathColumnHeader });
            this.otherFilesListView.GridLines = true;
            this.otherFilesListView.HeaderStyle = ColumnHeaderStyle.None;
            this.otherFilesListView.LargeImageList = this.otherFilesImageList;
            this.otherFilesListView.Name = "otherFilesListView";
            this.otherFilesListView.ShowGroups = false;
            this.otherFilesListView.ShowItemToolTips = true;
            this.otherFilesListView.SmallImageList = this.otherFilesImageList;
            this.otherFilesListView.UseCompatibleStateImageBehavior = false;
            this.otherFilesListView.View = View.Details;
            // 
            // filePathColumnHeader
            // 
            resources.ApplyResources(this.filePathColumnHeader, "filePathColumnHeader");
            // 
            // otherFilesImageList
            // 
            this.otherFilesImageList.ImageStream = ((ImageListStreamer)(resources.GetObject("otherFilesImageList.ImageStream")));
            this.otherFilesImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.otherFilesImageList.Images.SetKeyName(0, "file16.png");
            this.otherFilesImageList.Images.SetKeyName(1, "folder16.png");
            // 
            // otherFilesLabel
            // 
            resources.ApplyResources(this.otherFilesLabel, "otherFilesLabel");
            this.otherFilesLabel.Name = "otherFilesLabel";
            // 
            // warningProvider
            // 
            this.warningProvider.ContainerControl = this;
            resources.ApplyResources(this.warningProvider, "warningProvider");
            // 
            // systemInformationTabPage
            // 
            this.systemInformationTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.systemInformationTabPage.Controls.Add(this.systemInformation);
            this.systemInformationTabPage.Controls.Add(this.panel2);
            this.systemInformationTabPage.Controls.Add(this.label9);
            resources.ApplyResources(this.systemInformationTabPage, "systemInformationTabPage");
            this.systemInformationTabPage.Name = "systemInformationTabPage";
            // 
            // systemInformation
            // 
            resources.ApplyResources(this.systemInformation, "systemInformation");
            this.systemInformation.Configuration = null;
            this.systemInformation.Name = "systemInformation";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.BorderStyle = BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.label8);
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Name = "panel2";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.BackColor = System.Drawing.Color.White;
            this.label8.Name = "label8";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = Properties.Resources.About_32;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // ConfigExportTrace
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ConfigExportTrace";
            this.tabControl.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.generalTabPage.ResumeLayout(false);
            this.generalPanel.ResumeLayout(false);
            this.generalPanel.PerformLayout();
            this.hourglassPanel.ResumeLayout(false);
            this.otherFilesTabPage.ResumeLayout(false);
            this.otherFilesTabPage.PerformLayout();
            this.otherFilesHintPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).EndInit();
            this.systemInformationTabPage.ResumeLayout(false);
            this.systemInformationTabPage.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
