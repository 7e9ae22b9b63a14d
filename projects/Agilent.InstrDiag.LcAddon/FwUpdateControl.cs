/*
 * Wraps a LicopFirmwareUpdate control in a WinForms user control and republishes its state,
 * connection state, progress, status text, proposed size and firmware path as PropertyChanged
 * notifications. Notifications are sent through the SynchronizationContext captured in the
 * constructor. Events from the inner control reach the private setters through the OverallProgress
 * and PropertyChanged handlers, and each setter notifies only when the value changes. Trace
 * messages from the shared dispatcher are moved to the UI thread, filtered by instrument address
 * and appended to a trace file obtained from FwUpdateTraceFileProvider. Dispose calls the trace
 * handler with itself as sender and null arguments, which releases that file together with the
 * error flag.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using Agilent.LabDeviceToolkit;
using Agilent.Licop.FWUpdate;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.UIControls;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.InstrDiag.LcAddon
{
    public class FwUpdateControl : UserControl, IFwUpdateControl, INotifyPropertyChanged
    {
        private LicopFirmwareUpdate licopFirmwareUpdate;
        private SynchronizationContext synchronizationContext;
        private FwUpdateTraceFile traceFile;
        /// <summary>
        /// Set once an Error trace for the current instrument has been written to the open file,
        /// and reset when a new file is obtained. It is handed to ReleaseTraceFile when the file is
        /// released.
        /// </summary>
        private bool isTraceContainsError;            
        /// <summary>
        /// Equals the inner control's proposed size plus the bottom panel height, plus 14 more when
        /// the client area is narrower than the inner control.
        /// </summary>
        private Size proposedSize;
        private int progress;
        private string statusMessage;
        private string helpName;
        private string helpId;
        private InstrumentConnectionState connectionState;
        private FwUpdateState state;
        /// <summary>
        /// Guards traceFile and isTraceContainsError, which both the trace and release paths of the
        /// trace handler change.
        /// </summary>
        private Object traceLock;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.Panel setPathPanel;
        private System.Windows.Forms.Label FirmwareDirectoryLabel;
        private System.Windows.Forms.LinkLabel SelectDirectoryLabel;

        public event PropertyChangedEventHandler PropertyChanged;

        public FwUpdateControl()
        {
            // Must run first because the following lines attach to panel1 and read
            // bottomPanel.Height.
            InitializeComponent();

            // Create an object for the trace file management.
            traceLock = new Object();

            // Ensure we do not have an old trace file name
            this.traceFile = null;
            this.isTraceContainsError = false;

            // Set generic GUI properties 
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.statusMessage = string.Empty;
            this.state = FwUpdateState.Offline;
            this.helpName = string.Empty;
            this.helpId = string.Empty;

            // Get the sync context used for event firing - assumes that this object is created on the client thread
            this.synchronizationContext = SynchronizationContext.Current;

            // Create the firmware update control and hook up the events
            licopFirmwareUpdate = new LicopFirmwareUpdate();
            // The inner control is placed in the upper panel and fills it, so the bottom
            // path-selection panel stays beneath it.
            licopFirmwareUpdate.Parent = panel1;
            licopFirmwareUpdate.Visible = true;
            licopFirmwareUpdate.ShowTopPanel = false;
            licopFirmwareUpdate.Dock = DockStyle.Fill;
            licopFirmwareUpdate.AutoDisconnectMode = AutoDisconnectType.AfterSuccessfulUpdate;
            // These replace the inner control's connection texts, so its connect and disconnect
            // states are shown as locking and unlocking.
            licopFirmwareUpdate.StringLookups.Connected = Strings.FWUpdateLocked;
            licopFirmwareUpdate.StringLookups.Connecting = Strings.FWUpdateLocking;
            licopFirmwareUpdate.StringLookups.ConnectionFailed = Strings.FWUpdateLockingFailed;
            licopFirmwareUpdate.StringLookups.ConnectionFailedWithHint = Strings.FWUpdateLockingFailedWithHint;
            licopFirmwareUpdate.StringLookups.Disconnected = Strings.FWUpdateUnlocked;

            // These two subscriptions feed Progress, StatusMessage, ProposedSize, State,
            // ConnectionState and the path label; without them the public properties keep their
            // constructor values.
            licopFirmwareUpdate.OverallProgress += new System.EventHandler<Agilent.Licop.FWUpdate.FirmwareDownloadOverallProgressEventArgs>(licopFirmwareUpdate_OverallProgress);
            licopFirmwareUpdate.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(licopFirmwareUpdate_PropertyChanged);

            // Set the trace message dispatcher
            FirmwareDownloadUtilities.TraceDispatcher.TraceMessage += new EventHandler<FirmwareDownloadTraceEventArgs>(licopFirmwareUpdate_TraceMessage);

            // Set the default proposed size.
            proposedSize = new Size(licopFirmwareUpdate.ProposedSize.Width, licopFirmwareUpdate.ProposedSize.Height + bottomPanel.Height);

            // Propogate backcolor changes to the other controls...
            this.BackColorChanged += new EventHandler(FwUpdateControl_BackColorChanged);
        }

        /// <summary>
        /// Runs whenever the base back colour changes, including through a Control reference where
        /// the hiding BackColor property below is never reached, and copies the colour to the child
        /// panels and the inner control.
        /// </summary>
        void FwUpdateControl_BackColorChanged(object sender, EventArgs e)
        {
            bottomPanel.BackColor = BackColor;
            setPathPanel.BackColor = BackColor;
            licopFirmwareUpdate.BackColor = BackColor;
        }

        /// <summary>
        /// Hides the base property, so this setter runs only when the caller holds a
        /// FwUpdateControl reference; the BackColorChanged handler covers the other cases.
        /// </summary>
        public new Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                bottomPanel.BackColor = BackColor;
                setPathPanel.BackColor = BackColor;
                licopFirmwareUpdate.BackColor = BackColor;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (licopFirmwareUpdate != null)
            {
                // Removal works with a new delegate instance because delegates compare equal by
                // target and method. The dispatcher subscription is dropped so it no longer calls
                // into this control.
                licopFirmwareUpdate.OverallProgress -= new System.EventHandler<Agilent.Licop.FWUpdate.FirmwareDownloadOverallProgressEventArgs>(licopFirmwareUpdate_OverallProgress);
                licopFirmwareUpdate.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(licopFirmwareUpdate_PropertyChanged);
                FirmwareDownloadUtilities.TraceDispatcher.TraceMessage -= new EventHandler<FirmwareDownloadTraceEventArgs>(licopFirmwareUpdate_TraceMessage);
                try
                {
                    licopFirmwareUpdate.Dispose();
                }
                catch (Exception)
                { }  // Just catch anything that could happen during disposal of the firmware update control.
                BackColorChanged -= new EventHandler(FwUpdateControl_BackColorChanged);
            }

            if (disposing)
            {
                // A sender of this and a null event argument select the release branch of the
                // trace handler, so an open trace file goes back to the provider with its error
                // flag. When no file is open, that call writes nothing.
                licopFirmwareUpdate_TraceMessage(this, null);   // Ensure file is closed if open
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public string HelpName
        {
            get
            {
                return this.helpName;
            }
            set
            {
                // An equal value returns early, so listeners hear only real changes. Every setter
                // below that raises PropertyChanged uses the same guard.
                if (helpName == value)
                {
                    return;
                }

                helpName = value;
                RaisePropertyChanged("HelpName");
            }
        }

        public string HelpID
        {
            get
            {
                return this.helpId;
            }
            set
            {
                if (this.helpId == value)
                {
                    return;
                }

                this.helpId = value;
                RaisePropertyChanged("HelpID");
            }
        }

        public Size ProposedSize
        {
            get { return this.proposedSize; }
            private set
            {
                // Width and height are compared one by one, so a size with the same dimensions
                // raises nothing.
                if (proposedSize.Height == value.Height && proposedSize.Width == value.Width)
                {
                    return;
                }

                proposedSize = value;
                RaisePropertyChanged("ProposedSize");
            }
        }

        /// <summary>
        /// Returns the current connected state.
        /// </summary>
        public InstrumentConnectionState ConnectionState
        {
            get { return this.connectionState; }
            private set
            {
                if (connectionState == value)
                {
                    return;
                }

                this.connectionState = value;
                RaisePropertyChanged("ConnectionState");
            }
        }

        public int Progress
        {
            get { return this.progress; }
            private set
            {
                if (progress == value)
                {
                    return;
                }

                progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        public FwUpdateState State
        {
            get { return this.state; }
            private set
            {
                if (this.state == value)
                {
                    return;
                }

                this.state = value;
                this.RaisePropertyChanged("State");
            }
        }

        public string StatusMessage
        {
            get { return this.statusMessage; }
            private set
            {
                if (statusMessage == value)
                {
                    return;
                }

                statusMessage = value;
                RaisePropertyChanged("StatusMessage");
            }
        }

        /// <summary>
        /// The path which contains the firmware files to write into modules.
        /// </summary>
        public string FirmwarePath
        {
            // The path lives in the inner control. When the folder dialog sets it there directly,
            // this setter is bypassed and this control raises no FirmwarePath notification for
            // that change.
            get { return licopFirmwareUpdate.FirmwarePath; }
            set
            {
                if (licopFirmwareUpdate.FirmwarePath == value)
                {
                    return;
                }

                licopFirmwareUpdate.FirmwarePath = value;
                RaisePropertyChanged("FirmwarePath");
            }
        }

        /// <summary>
        /// The address of the instrument to use for comms (this can be the name of a config or perhaps an IP address)
        /// </summary>
        public string InstrumentAddress
        {
            get { return licopFirmwareUpdate.InstrumentAddress; }
            set
            {
                if (licopFirmwareUpdate.InstrumentAddress == value)
                {
                    return;
                }

                licopFirmwareUpdate.InstrumentAddress = value;
                RaisePropertyChanged("InstrumentAddress");
            }
        }

        public void AddOfflineModule(string moduleType, string moduleSerial, string moduleFWRevisionMain, string moduleFWRevisionResident)
        {
            licopFirmwareUpdate.AddOfflineModule(moduleType, moduleSerial, moduleFWRevisionMain, moduleFWRevisionResident);
        }

        public void ClearOfflineModules()
        {
            licopFirmwareUpdate.ClearOfflineModules();
        }

        /// <summary>
        /// Starts a connect with the instrument
        /// </summary>
        public void Connect()
        {
            // DoConnect starts an asynchronous operation which fires an event when it is done. 
            // We have no user control over the control, so we don't really care
            licopFirmwareUpdate.DoConnect();
        }

        /// <summary>
        /// Starts a disconnect from the instrument
        /// </summary>
        public void Disconnect()
        {
            // DoDisconnect starts an asynchronous operation which fires an event when it is done.
            licopFirmwareUpdate.DoDisconnect();
        }

        /// <summary>
        /// Initiates the Fw Update operation.
        /// </summary>
        /// <remarks>This method can be executed asynchronously. The LicopFirmwareUpdate methods
        /// provide events to indicate completion and progress</remarks>
        public bool DoFirmwareUpdate()
        {
            // Only the ReadyForUpdate state, mirrored from the inner control by SetCurrentState,
            // starts an update. In Idle, for example, the method returns false and nothing is
            // started.
            if (State != FwUpdateState.ReadyForUpdate)
                return false;
            // The update runs asynchronously; its progress arrives through OverallProgress and its
            // state changes through the inner PropertyChanged event.
            licopFirmwareUpdate.DoFirmwareUpdate();
            return true;
        }

        /// <summary>
        /// Copies the bottom panel colour to the parent. Parents that reject the colour throw, and
        /// the exception is swallowed so a colour change cannot break the UI.
        /// </summary>
        private void bottomPanel_BackColorChanged(object sender, EventArgs e)
        {
            if (this.Parent != null)
            {
                try
                {
                    this.Parent.BackColor = this.bottomPanel.BackColor;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Applies the same colour copy when the control is placed in a new parent.
        /// </summary>
        private void FwUpdateControl_ParentChanged(object sender, EventArgs e)
        {
            if (this.Parent != null)
            {
                try
                {
                    this.Parent.BackColor = this.bottomPanel.BackColor;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Two separate setters run, so a listener may see the new Progress value before
        /// StatusMessage has changed.
        /// </summary>
        private void licopFirmwareUpdate_OverallProgress(object sender, Agilent.Licop.FWUpdate.FirmwareDownloadOverallProgressEventArgs e)
        {
            this.Progress = e.Progress;
            this.StatusMessage = e.Message;
        }

        private void licopFirmwareUpdate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ProposedSize":
                    {
                        // Adds room for a horizontal scroll bar. For an inner proposed size of
                        // 600×300 and a 40-pixel bottom panel, a client width of 500 gives
                        // 600×354, and a width of 700 gives 600×340.
                        int scrollBarHeight = 0;

                        // The inner control is resized to its own proposal first, so its width and
                        // this control's proposed width stay equal.
                        this.licopFirmwareUpdate.Height = licopFirmwareUpdate.ProposedSize.Height;
                        this.licopFirmwareUpdate.Width = licopFirmwareUpdate.ProposedSize.Width;

                        // Check if our proposed size is wider than the client size / parent. If it is, we need to account for the
                        // space taken up by the control's scroll bar and create a proposed size with enough room for it.
                        if (this.ClientSize.Width < licopFirmwareUpdate.ProposedSize.Width)
                        {
                            scrollBarHeight = 14;
                        }
                        ProposedSize = new Size(licopFirmwareUpdate.ProposedSize.Width, licopFirmwareUpdate.ProposedSize.Height + bottomPanel.Height + scrollBarHeight);

                        // Keeps the path row as wide as the inner control so the label and link
                        // line up with it.
                        setPathPanel.Width = licopFirmwareUpdate.ProposedSize.Width;
                    }

                    break;

                case "FirmwarePath":
                    {
                        // Updates only the label text; this control raises no PropertyChanged for
                        // this case.
                        this.FirmwareDirectoryLabel.Text = string.Format(Strings.FWUpdateFilesDirectory, licopFirmwareUpdate.FirmwarePath);
                    }
                    break;

                case "State":
                    SetCurrentState();
                    break;
                case "ConnectionState":
                    SetConnectionState();
                    break;
            }
        }

        /// <summary>
        /// Disables the bottom panel while the inner control is Busy, so the firmware path cannot
        /// be changed during an update.
        /// </summary>
        private void SetCurrentState()
        {
            // Disable the bottom panel during an update to make visually clear that it was disabled.
            bottomPanel.Enabled = !(licopFirmwareUpdate.State == LicopFirmwareUpdateState.Busy);

            // Maps the inner state one to one. An inner value not listed here leaves State
            // unchanged.
            switch (licopFirmwareUpdate.State)
            {
                case LicopFirmwareUpdateState.Offline:
                    State = FwUpdateState.Offline;
                    break;
                case LicopFirmwareUpdateState.Idle:
                    State = FwUpdateState.Idle;
                    break;
                case LicopFirmwareUpdateState.ReadyForUpdate:
                    State = FwUpdateState.ReadyForUpdate;
                    break;
                case LicopFirmwareUpdateState.Busy:
                    State = FwUpdateState.Busy;
                    break;
            }
        }

        private void SetConnectionState()
        {
            // Maps one to one like SetCurrentState; an unlisted inner value leaves ConnectionState
            // as it was.
            switch (licopFirmwareUpdate.ConnectionState)
            {
                case LicopFirmwareUpdateConnectionState.Connected:
                    ConnectionState = InstrumentConnectionState.Connected;
                    break;
                case LicopFirmwareUpdateConnectionState.Disconnected:
                    ConnectionState = InstrumentConnectionState.Disconnected;
                    break;
                case LicopFirmwareUpdateConnectionState.Connecting:
                    ConnectionState = InstrumentConnectionState.Connecting;
                    break;
                case LicopFirmwareUpdateConnectionState.Disconnecting:
                    ConnectionState = InstrumentConnectionState.Disconnecting;
                    break;
                case LicopFirmwareUpdateConnectionState.ConnectionFailed:
                    ConnectionState = InstrumentConnectionState.ConnectionFailed;
                    break;
            }
        }

        void licopFirmwareUpdate_TraceMessage(object sender, FirmwareDownloadTraceEventArgs e)
        {
            // Dispatcher events can still arrive after disposal has completed and are ignored
            // then.
            if (IsDisposed)
                return;

            // The dispatcher may raise from worker threads. BeginInvoke queues the same call on
            // the UI thread without blocking the dispatcher, so file access and the checks below
            // run there.
            if (InvokeRequired)
            {
                MethodInvoker method = delegate() { licopFirmwareUpdate_TraceMessage(sender, e); };
                BeginInvoke(method);
                return;
            }

            // Without an instrument address no trace file can be requested, so tracing and release
            // are both skipped.
            if (null == licopFirmwareUpdate.InstrumentAddress || string.Empty == licopFirmwareUpdate.InstrumentAddress)
                return;

            lock (this.traceLock)
            {
                // Only the call from Dispose passes this with a null argument. An ordinary null
                // argument falls into the else branch, where both checks need e and nothing
                // happens.
                if ((this == sender) && (null == e) && (null != traceFile))
                {
                    FwUpdateTraceFileProvider.Instance.ReleaseTraceFile(traceFile, this.isTraceContainsError);
                }
                else
                {
                    //Ensure the file is opened
                    if (null == traceFile && null != e)
                    {
                        // The first message after no file was open fetches a file for the current
                        // address, and the error flag starts clear for it.
                        traceFile = FwUpdateTraceFileProvider.Instance.GetTraceFile(this.licopFirmwareUpdate.InstrumentAddress);
                        this.isTraceContainsError = false;
                    }

                    if (null != this.traceFile && null != e)
                    {
                        // The dispatcher is shared, so only messages whose Source equals this
                        // control's instrument address are written; other instruments' messages
                        // are dropped.
                        if (e.Source == licopFirmwareUpdate.InstrumentAddress)
                        {
                            if (e.EventType == TraceEventType.Error)
                            {
                                isTraceContainsError = true;
                            }
                            //Output the date and time the event occurred
                            traceFile.WriteLine("{0};{1};{2};{3};    {4}", e.TimeStamp.Ticks, e.TimeStamp.ToString(), e.Category, e.EventType.ToString(), e.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every character that Path.GetInvalidFileNameChars reports for the platform. On
        /// Windows, "a:b?.txt" becomes "ab.txt".
        /// </summary>
        string RemoveInvalidFileNameChars(string fileName)
        {
            char[] invalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();

            foreach (char invalidchar in invalidFileNameChars)
            {
                fileName = fileName.Replace(invalidchar.ToString(), string.Empty);
            }

            return fileName;
        }

        private void SelectDirectoryLabel_Click(object sender, EventArgs e)
        {
            FolderBrowserDialogEx folderBrowser = new FolderBrowserDialogEx();

            // Set values of the dialog  
            folderBrowser.Description = Strings.FWUpdateFileDirectorySelectDescription;
            // The dialog opens at the current firmware path.
            folderBrowser.SelectedPath = licopFirmwareUpdate.FirmwarePath;
            folderBrowser.ShowNewFolderButton = false;
            folderBrowser.ShowEditBox = true;
            folderBrowser.ShowFullPathInEditBox = true;

            // Only OK changes the path; cancelling leaves the inner control untouched.
            if (DialogResult.OK == folderBrowser.ShowDialog(this))
            {
                licopFirmwareUpdate.FirmwarePath = folderBrowser.SelectedPath;
            }
        }

        /// <summary>
        /// Send delivers the notification through the captured context and waits for it, so a call
        /// from a worker thread returns only after the handlers have run. The null check happens on
        /// the calling thread before dispatch.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                synchronizationContext.Send(
                    delegate
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                    , null);
            }
        }

        /// <summary>
        /// Designer-style layout. panel1 hosts the inner control, and bottomPanel holds
        /// setPathPanel, which contains the directory label and the select link. Sizes and docking
        /// come from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FwUpdateControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.setPathPanel = new System.Windows.Forms.Panel();
            this.FirmwareDirectoryLabel = new System.Windows.Forms.Label();
            this.SelectDirectoryLabel = new System.Windows.Forms.LinkLabel();
            this.bottomPanel.SuspendLayout();
            this.setPathPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.GhostWhite;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = System.Drawing.Color.GhostWhite;
            this.bottomPanel.Controls.Add(this.setPathPanel);
            resources.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Name = "bottomPanel";
            // 
            // setPathPanel
            // 
            this.setPathPanel.Controls.Add(this.FirmwareDirectoryLabel);
            this.setPathPanel.Controls.Add(this.SelectDirectoryLabel);
            resources.ApplyResources(this.setPathPanel, "setPathPanel");
            this.setPathPanel.Name = "setPathPanel";
            // 
            // FirmwareDirectoryLabel
            // 
            this.FirmwareDirectoryLabel.AutoEllipsis = true;
            resources.ApplyResources(this.FirmwareDirectoryLabel, "FirmwareDirectoryLabel");
            this.FirmwareDirectoryLabel.Name = "FirmwareDirectoryLabel";
            // 
            // SelectDirectoryLabel
            // 
            this.SelectDirectoryLabel.ActiveLinkColor = System.Drawing.Color.DarkSlateGray;
            resources.ApplyResources(this.SelectDirectoryLabel, "SelectDirectoryLabel");
            this.SelectDirectoryLabel.DisabledLinkColor = System.Drawing.Color.DarkSlateGray;
            this.SelectDirectoryLabel.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.SelectDirectoryLabel.LinkColor = System.Drawing.Color.DarkSlateGray;
            this.SelectDirectoryLabel.Name = "SelectDirectoryLabel";
            this.SelectDirectoryLabel.TabStop = true;
            this.SelectDirectoryLabel.VisitedLinkColor = System.Drawing.Color.DarkSlateGray;
            this.SelectDirectoryLabel.Click += new System.EventHandler(this.SelectDirectoryLabel_Click);
            // 
            // FwUpdateControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.bottomPanel);
            this.Name = "FwUpdateControl";
            this.bottomPanel.ResumeLayout(false);
            this.setPathPanel.ResumeLayout(false);
            this.setPathPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// A StreamWriter that appends to an existing file and remembers the path it was opened with.
    /// </summary>
    public class FwUpdateTraceFile : StreamWriter
    {
        string path;      
        public FwUpdateTraceFile(string path)
            :base(path, true)
        {
            // AutoFlush writes every WriteLine to disk at once, so trace lines already written
            // remain in the file even if the writer is never closed.
            this.AutoFlush = true;
            this.path = path;
        }

        /// <summary>
        /// Read-only; fixed when the writer is constructed.
        /// </summary>
        public string Path
        {
            get
            {
                return this.path;
            }           
        }
    }
}
