/*
 * Runs a step-by-step screen with a procedure list, a single Start/Next button, a hint box with a
 * help window and a confirmation checkbox, and it writes the test result. Step code sends module
 * commands through SendCommand or SendCommandAsynchronous, waits on device events via
 * WaitForDeviceEvent or AddEventToWaitFor, and ends each step with FinalizeProcedureStep or
 * HandleError, which may post a Start click to advance. Device data enters
 * DeviceDriver_DataReceived, which is attached when the UI is initialized and detached on release,
 * and is moved to the UI thread before waits are matched. Each current-step change, each
 * HandleError and each successful CanClose rebuilds the result from the step states and writes the
 * LRS file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System.Drawing.Printing;
using Agilent.LabDeviceToolkit.LC.EMFControls;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.TaskList
{
	/// <summary>
	/// User interface for the TaskListUI device.
	/// </summary>
	public class TaskListUI 
		: LCCustomUIBase, 
        ILdtVisualStyleSupport,
        ITestClosing
	{
		#region classes
        /// <summary>
        /// Carries a received device event to DeviceEventReceived subscribers, with its code number
        /// copied out for quick comparison.
        /// </summary>
        protected class IntEventArgs : EventArgs
        {
            #region attributes
            private int eventNumber;
            private LCEventData eventData;
            #endregion

            #region properties
            public int EventNumber
            {
                get { return eventNumber; }
            }

            public LCEventData EventData
            {
                get { return eventData; }
            }
            #endregion

            #region constructor
            public IntEventArgs(LCEventData eventData)
            {
                // The constructor reads CodeNumber at once, so eventData must not be null;
                // DeviceDriver_DataReceived only builds this after its own null check.
                this.eventNumber = eventData.CodeNumber;
                this.eventData = eventData;
            }
            #endregion
        }

        /// <summary>
        /// Wraps the reply handed to SendCommandAsynchronous callbacks, including the ReplyTimeout
        /// type set there when the awaited event never came.
        /// </summary>
        protected class ReplyEventArgs : EventArgs
        {
            #region attributes
            private LCReplyData replyData;
            #endregion

            #region properties
            public LCReplyData ReplyData
            {
                get { return this.replyData; }
            }
            #endregion

            #region constructor
            public ReplyEventArgs(LCReplyData replyData)
            {
                this.replyData = replyData;
            }
            #endregion
        }

        /// <summary>
        /// Argument given to handlers registered with WaitForDeviceEvent; EventData is the event
        /// that matched the mapping.
        /// </summary>
        protected class EventDataArgs : EventArgs
        {
            #region attributes
            private LCEventData eventData;
            #endregion

            #region properties
            public LCEventData EventData
            {
                get { return this.eventData; }
            }
            #endregion

            #region constructor
            public EventDataArgs(LCEventData eventData)
            {
                this.eventData = eventData;
            }
            #endregion
        }

        /// <summary>
        /// One pending wait for a device event code with an optional parameter and an optional
        /// timeout. isMatched and isTimeout make success and timeout exclusive: whichever comes
        /// first suppresses the other handler.
        /// </summary>
        private class EventHandlerMapping
        {
            #region attributes
            private int eventCode;
            private string eventParameter;
            /// <summary>
            /// The sender passed to both handlers; WaitForDeviceEvent always supplies the
            /// TaskListUI itself.
            /// </summary>
            private object sender;

            private EventHandler<EventDataArgs> eventHandler;
            private EventHandler timeoutEventHandler;
            /// <summary>
            /// A Windows Forms timer raises Tick through the message loop, so the timeout handler
            /// runs on the UI thread when the mapping is created there.
            /// </summary>
            private System.Windows.Forms.Timer timeoutTimer;
            /// <summary>
            /// isTimeout is set only by the timer tick and isMatched only by RaiseEvent; each one
            /// blocks the other handler from running afterwards.
            /// </summary>
            bool isTimeout, isMatched;
            #endregion

            #region constructor
            public EventHandlerMapping(int eventCode, string eventParameter, int timeout, object sender,
                EventHandler<EventDataArgs> eventHandler,
                EventHandler timeoutEventHandler)
            {
                this.eventCode = eventCode;
                this.eventParameter = eventParameter;
                this.sender = sender;
                this.eventHandler = eventHandler;
                this.timeoutEventHandler = timeoutEventHandler;

                this.isTimeout = false;
                this.isMatched = false;

                // A timeout of zero or less creates no timer, so the wait never times out; for
                // example, 5000 gives a single tick after about five seconds, and that tick is
                // handled as the timeout.
                if (timeout > 0)
                {
                    timeoutTimer = new System.Windows.Forms.Timer();
                    timeoutTimer.Interval = timeout;
                    timeoutTimer.Tick += new EventHandler(timeoutTimer_Tick);
                    timeoutTimer.Start();
                }
                else
                {
                    timeoutTimer = null;
                }
            }
            #endregion

            #region properties
            public EventHandler<EventDataArgs> EventHandler
            {
                get { return eventHandler; }
                set { eventHandler = value; }
            }

            public EventHandler TimeoutEventHandler
            {
                get { return timeoutEventHandler; }
                set { timeoutEventHandler = value; }
            }
            #endregion

            #region methods
            /// <summary>
            /// The event code must always be equal; a null or empty eventParameter acts as a
            /// wildcard, otherwise Param must be exactly equal. For example, a mapping for code 123
            /// with parameter "" matches every code-123 event, while parameter "A" matches only
            /// those with Param "A".
            /// </summary>
            public bool IsMatch(LCEventData eventData)
            {
                if (eventData == null)
                {
                    return false;
                }
                else
                {
                    bool isMatch = (this.eventCode == eventData.CodeNumber);
                    if (!string.IsNullOrEmpty(this.eventParameter))
                    {
                        isMatch &= (this.eventParameter == eventData.Param);
                    }
                    return isMatch;
                }
            }

            /// <summary>
            /// Does nothing once the timeout has fired. Otherwise it marks the match, stops the
            /// timer so no timeout can follow, and calls the handler with the stored sender.
            /// </summary>
            public void RaiseEvent(LCEventData eventData)
            {
                if (isTimeout)
                {
                    return;
                }

                isMatched = true;
                StopTimer();

                // Copying the delegate to a local means a concurrent set of EventHandler to null
                // between the check and the call cannot cause a null invocation.
                EventHandler<EventDataArgs> eventHandler = this.eventHandler;
                if (eventHandler != null)
                {
                    eventHandler(this.sender, new EventDataArgs(eventData));
                }
            }

            /// <summary>
            /// Stops the timer before the check, so no second tick can arrive; the timeout handler
            /// is called only if no event has matched yet.
            /// </summary>
            public void RaiseTimeoutEvent()
            {
                StopTimer();

                if (!isMatched)
                {
                    EventHandler eventHandler = this.timeoutEventHandler;
                    if (eventHandler != null)
                    {
                        eventHandler(this.sender, new EventArgs());
                    }
                }
            }
            #endregion

            #region event handler
            /// <summary>
            /// isTimeout is set before the handler runs. A mapping that timed out stays in the
            /// pending list, and if its event arrives later it still counts as the first match and
            /// clears the list, but its RaiseEvent then returns without calling anything.
            /// </summary>
            private void timeoutTimer_Tick(object sender, EventArgs e)
            {
                this.isTimeout = true;

                RaiseTimeoutEvent();
            }
            #endregion

            #region methods
            /// <summary>
            /// Detaches the tick handler and stops the timer; calling it again, or on a mapping
            /// without a timer, changes nothing more.
            /// </summary>
            public void StopTimer()
            {
                if (this.timeoutTimer == null)
                {
                    return;
                }
                this.timeoutTimer.Tick -= new EventHandler(timeoutTimer_Tick);
                this.timeoutTimer.Stop();
            }
            #endregion
        }
        #endregion
        
		#region attributes
        /// <summary>
        /// Step list shown in procedureView; its CurrentStep decides what a Start click invokes,
        /// and a change of CurrentStep triggers result writing.
        /// </summary>
        protected TaskListProcedureSteps procedureSteps;
        
        /// <summary>
        /// Event code mapped to the AutoResetEvents that worker threads wait on;
        /// DeviceDriver_DataReceived sets all of them for a code and then removes the entry, so
        /// each registration fires at most once.
        /// </summary>
        protected Dictionary<int, List<System.Threading.AutoResetEvent>> eventsToWaitFor;
        /// <summary>
        /// If set, Dispose aborts this thread and clears the field, ignoring any exception.
        /// </summary>
        protected Thread waitForEventThread;
        /// <summary>
        /// Last icon given to SetHintBoxProperties with a non-empty hint; ApplyVisualStyle reuses
        /// it to redraw the hint box.
        /// </summary>
        protected MessageBoxIcon hintBoxIcon;
        /// <summary>
        /// While false, CanClose refuses with a message; DoResetEMFCounters holds it false for the
        /// duration of its commands and dialog.
        /// </summary>
        protected bool canClose;

        /// <summary>
        /// Counter names per module preselected in the EMF reset dialog. PerformResetEMFCounters
        /// skips the reset when there are no module keys, and DoResetEMFCounters empties it after
        /// the dialog.
        /// </summary>
        protected Dictionary<LC1100Module, List<string>> emfCountersForReset;
        /// <summary>
        /// Modules the EMF reset reads and resets; ModuleUnderTest is kept at index 0 and edits are
        /// made under a lock on the list.
        /// </summary>
        protected NotifyingList<LC1100Module> modulesUnderTest;

        /// <summary>
        /// Extra result entries written on every CreateTestResultValues call;
        /// InitializeProcedureSteps clears them. For the EMF reset, the first entry written per
        /// counter title is kept.
        /// </summary>
        protected Dictionary<string, string> resultValues;
        /// <summary>
        /// Like resultValues, but written with the visibility flag false so they do not appear in
        /// the displayed result.
        /// </summary>
        protected Dictionary<string, string> hiddenResultValues;
        /// <summary>
        /// Taken at construction and written as the result start time on every result update.
        /// </summary>
        protected DateTime testStartTime;
        /// <summary>
        /// Set to Passed in the constructor; CreateTestResultValues works out the status it writes
        /// in its own local variable.
        /// </summary>
        protected TESTSTATUS testStatus;

        protected Agilent.LabDeviceToolkit.LC.TaskList.TaskListUIHelpForm helpForm;
        /// <summary>
        /// Applied to a newly created help form only when width times height is above zero, so the
        /// default 0×0 keeps the form's own size.
        /// </summary>
        protected Size helpFormInitialSize;
        protected object helpContent;
        /// <summary>
        /// Whether the help form should be open; SetHintBoxProperties uses it to decide whether new
        /// help content is shown straight away.
        /// </summary>
        protected bool isHelpVisible;
        bool isModuleStatusVisible;

        /// <summary>
        /// One-shot flag: the first hint that carries help content shows the form and clears this
        /// flag.
        /// </summary>
        bool doShowHelpAutomatically;

        /// <summary>
        /// Captions of the result table built by CreateTestResultValues; the third column appears
        /// only when step error messages are included.
        /// </summary>
        protected string resultTableTitle;
        protected string resultTableColumn1Caption;
        protected string resultTableColumn2Caption;
        protected string resultTableColumn3Caption;

        /// <summary>
        /// Every wait registered with WaitForDeviceEvent; the first incoming event that matches any
        /// of them clears the whole list.
        /// </summary>
        private List<EventHandlerMapping> pendingDeviceEventHandlers;
        /// <summary>
        /// Queue of Next handlers from WaitForNextButtonPressed; each diverted click takes the
        /// oldest one.
        /// </summary>
        private List<EventHandler> pendingClickEventHandlers;

        /// <summary>
        /// Enabled state of Start saved before a click is diverted to an external handler, and
        /// restored after that click.
        /// </summary>
        private bool startButtonEnabled;

        protected System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.ErrorProvider errorProvider;
        protected System.Windows.Forms.Panel rightSidePanel;
        protected System.Windows.Forms.GroupBox hintBox;
        protected System.Windows.Forms.Panel hintBackgroundPanel;
        protected System.Windows.Forms.Label hintLabel;
        protected System.Windows.Forms.PictureBox hintPictureBox;
        protected System.Windows.Forms.GroupBox groupBox3;
        protected System.Windows.Forms.Button startButton;
        protected Agilent.LabDeviceToolkit.LC.LCStatusBox statusBox;
        protected System.Windows.Forms.Label StatusLabel;
        protected System.Windows.Forms.Panel panel2;
        protected System.Windows.Forms.GroupBox procedureGroupBox;
        protected Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView procedureView;
        protected System.Windows.Forms.GroupBox confirmationBox;
        protected System.Windows.Forms.Panel confirmationPanel;
        private System.Windows.Forms.CheckBox confirmationCheckBox;
        private System.Windows.Forms.Label pleaseConfirmLabel;
        protected System.Windows.Forms.PictureBox confirmationPictureBox;
        private System.Windows.Forms.PictureBox helpIcon;
        protected System.Windows.Forms.GroupBox taskSelectionGroupBox;
        protected System.Windows.Forms.GroupBox instrumentControlGroupBox;
        protected System.Windows.Forms.Panel leftPanel;

        /// <summary>
        /// Designer container; Dispose releases it when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region properties
        /// <summary>
        /// Property to store if the area which contains the procedure steps is visible
        /// </summary>
        public bool ShowTaskSelectionArea
        {
            // The getter reports leftPanel.Visible; the setter runs on the UI thread through
            // DoInvokeMethod, so a value set before the handle exists or after disposal is lost.
            get { return this.leftPanel.Visible; }
            set
            {
                DoInvokeMethod(delegate
                {
                    // Shown width is 351 and hidden width is 1. The status box is then
                    // right-aligned to the hint panel and its label placed 3 pixels to its left,
                    // so both follow the change in width.
                    this.leftPanel.Width = value ? 351 : 1;
                    this.statusBox.Left = this.hintBackgroundPanel.Right - this.statusBox.Width;
                    this.StatusLabel.Left = this.statusBox.Left - 3 - this.StatusLabel.Width;
                    this.leftPanel.Visible = value;
                    this.panel1.Visible = value;
                    this.taskSelectionGroupBox.Visible = value;
                });
            }
        }

        /// <summary>
        /// Property to set the text on the start button 
        /// </summary>
        public string StartButtonText
        {
            get { return this.startButton.Text; }
            set 
            {
                // Like ShowTaskSelectionArea, the text is set only once the handle exists;
                // startButton_Click compares this text to decide between starting and advancing.
                DoInvokeMethod(delegate
                {
                    this.startButton.Text = value;
                });
            }
        }

        /// <summary>
        /// Property to store if the help window should be displayed automatically or by clicking the help icon
        /// </summary>
        public bool DoShowHelpAutomatically
        {
            get { return doShowHelpAutomatically; }
            set { doShowHelpAutomatically = value; }
        }

        /// <summary>
        /// Property to store if the module status check boxes should be visible or not
        /// </summary>
        public bool ShowModuleStatus
        {
            // Read only in the UIInitialized handler, so it must be set before initialization to
            // hide or show the status box.
            get { return isModuleStatusVisible; }
            set { isModuleStatusVisible = value; }
        }

        /// <summary>
        /// Property to return true if confirmationCheckBox exists and is checked. If there is no checkbox then false is returned.
        /// </summary>
        protected bool IsConfirmationChecked
        {
            // Reads false whenever the confirmation box is hidden, whatever the checkbox state.
            get { return this.confirmationBox.Visible ? this.confirmationCheckBox.Checked : false; }
        }
        #endregion

        #region events
        /// <summary>
        /// Raised for each device event received while the control is visible, posted with
        /// BeginInvoke after pending waits have been handled.
        /// </summary>
        protected event EventHandler<IntEventArgs> DeviceEventReceived;
        /// <summary>
        /// Raised after each checkbox change while the confirmation box is visible, once Start and
        /// the confirmation button have been updated.
        /// </summary>
        protected event EventHandler IsConfirmationCheckedChanged;
        #endregion

        #region constructor
        /// <summary>
        /// Task List Custom UI
        /// </summary>
        public TaskListUI()
            : base()
		{
			//
			// Needed for Windows Form Designer support
			//
            InitializeComponent();

            // Default settings which can be overwitten by calling procedures
            this.canClose = true;
            // Starting default for status; results recompute status from the steps.
            this.testStatus = TESTSTATUS.Passed;
            this.hintBoxIcon = MessageBoxIcon.None;
            // The confirmation area stays hidden until SetHintBoxProperties receives checkbox
            // text.
            this.confirmationCheckBox.Text = string.Empty;
            this.confirmationBox.Visible = false;

            this.isModuleStatusVisible = true;

            this.modulesUnderTest = new NotifyingList<LC1100Module>();

            this.confirmationCheckBox.CheckedChanged += new EventHandler(confirmationCheckBox_CheckedChanged);
            this.confirmationCheckBox.VisibleChanged += new EventHandler(confirmationCheckBox_VisibleChanged);

            this.helpForm = null;
            this.helpContent = null;
            this.isHelpVisible = false;
            this.helpFormInitialSize = new Size(0, 0);
            this.helpIcon.Click += new EventHandler(helpIcon_Click);

            // Result start time counts from creation of this control, not from the first Start
            // click.
            this.testStartTime = DateTime.Now;
            this.resultValues = new Dictionary<string, string>();
            this.hiddenResultValues = new Dictionary<string, string>();

            this.pendingDeviceEventHandlers = new List<EventHandlerMapping>();
            this.pendingClickEventHandlers = new List<EventHandler>();

            this.waitForEventThread = null;
            this.eventsToWaitFor = new Dictionary<int, List<AutoResetEvent>>();
            this.emfCountersForReset = new Dictionary<LC1100Module, List<string>>();

            this.resultTableTitle = Strings.MaintenancePerformedSteps;
            this.resultTableColumn1Caption = Strings.Step;
            this.resultTableColumn2Caption = Strings.TestResultLogsTableColumnResult;
            this.resultTableColumn3Caption = Strings.TableHeaderComment;

            // Work that needs Instrument and ModuleUnderTest runs in the UIInitialized handler,
            // which detaches itself so it runs only once; UIReleasing undoes the subscriptions.
            this.UIInitialized += new EventHandler(TaskListUI_UIInitialized);
            this.UIReleasing += new EventHandler(TaskListUI_UIReleasing);

            // The procedure view copies the group box back colour now and again whenever it
            // changes.
            this.procedureView.BackColor = this.procedureGroupBox.BackColor;
            this.procedureGroupBox.BackColorChanged += new EventHandler(procedureGroupBox_BackColorChanged);

            // A CurrentStep change on these steps writes results; StepActivated lets a finished
            // step be run again from the view.
            procedureSteps = new TaskListProcedureSteps(procedureView);
            procedureSteps.PropertyChanged += new PropertyChangedEventHandler(procedureSteps_PropertyChanged);
            procedureView.StepActivated += new EventHandler<int>(procedureView_StepActivated);

            // Start's default handler; WaitForNextButtonPressed removes it temporarily and the
            // external-click handler restores it.
            this.startButton.Click += new EventHandler(startButton_Click);
        }
		#endregion

		#region destructor
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // The thread is aborted before any controls are released, and any exception from the
            // abort is swallowed.
            if (waitForEventThread != null)
            {
                try
                {
                    waitForEventThread.Abort();
                }
                catch (Exception)
                {
                }
                waitForEventThread = null;
            }

            // The help form is only hidden and the reference dropped; exceptions here are ignored
            // so disposal goes on.
            if (helpForm != null)
            {
                try
                {
                    helpForm.Hide();
                    helpForm = null;
                }
                catch (Exception)
                {
                }
            }

			if( disposing )
			{
                if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

        #region methods

        #region public methods
        /// <summary>
        /// Returns canClose. When closing is allowed it first writes the final result table and LRS
        /// file; an InstrumentInvalidException or ArgumentNullException from that writing still
        /// allows closing, while other exceptions reach the caller.
        /// </summary>
        public virtual bool CanClose()
        {
            try
            {
                bool canClose = this.canClose;
                if (!canClose)
                {
                    MessageBox.Show(this, Strings.TaskListUICantCloseNow, this.Test.TestXML.NameForLocalizedUI,
                       MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    CreateTestResultValues(true);
                    UpdateLRSFile();
                }
                return canClose;
            }
            catch (InstrumentInvalidException)
            {
                return true;
            }
            catch (ArgumentNullException)
            {
                return true;
            }
        }
        #endregion

        #region invoker methods
        /// <summary>
        /// Runs the delegate synchronously on the UI thread and blocks the caller until it
        /// finishes. With no handle or after disposal it does nothing and returns null, and every
        /// exception from the call is swallowed, so callers cannot tell whether the work ran.
        /// </summary>
        protected virtual object DoInvokeMethod(MethodInvoker methodInvoker)
        {
            if (this.IsHandleCreated && !this.IsDisposed)
            {
                try
                {
                    return this.Invoke(methodInvoker);
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Posts the delegate to run later on the UI thread and returns its IAsyncResult, or null
        /// without a live handle. Unlike DoInvokeMethod, exceptions from BeginInvoke are not
        /// caught.
        /// </summary>
        protected virtual object DoBeginInvokeMethod(MethodInvoker methodInvoker)
        {
            if (this.IsHandleCreated && !this.IsDisposed)
            {
                return this.BeginInvoke(methodInvoker);
            }
            return null;
        }
        #endregion

        #region procedure step management methods
        /// <summary>
        /// The timeout starts counting at registration. The list is not locked, and
        /// DeviceDriver_DataReceived reads it on the UI thread.
        /// </summary>
        protected void WaitForDeviceEvent(int eventCode, string eventParameter, int timeoutMs, EventHandler<EventDataArgs> eventHandler, EventHandler timeoutEventHandler)
        {
            pendingDeviceEventHandlers.Add(new EventHandlerMapping(eventCode, eventParameter, timeoutMs, this, eventHandler, timeoutEventHandler));
        }

        /// <summary>
        /// Creates one mapping per code, each with its own timer of the same length;
        /// eventParameters must be non-null with an entry for each code, a null or empty entry
        /// matching any parameter. If no code arrives, every mapping times out separately, so the
        /// timeout handler runs once per code; a null eventCodes registers nothing.
        /// </summary>
        protected void WaitForDeviceEvent(int[] eventCodes, string[] eventParameters, int timeoutMs, EventHandler<EventDataArgs> eventHandler, EventHandler timeoutEventHandler)
        {
            if (eventCodes == null)
            {
                return;
            }

            for (int i = 0; i < eventCodes.Length; i++)
            {
                pendingDeviceEventHandlers.Add(new EventHandlerMapping(eventCodes[i], eventParameters[i], timeoutMs, this, eventHandler, timeoutEventHandler));
            }
        }

        protected void WaitForNextButtonPressed(EventHandler clickEventHandler)
        {
            // Moves itself synchronously to the UI thread, because the button's handlers and
            // Enabled state may only be changed there.
            if (this.InvokeRequired)
            {
                DoInvokeMethod(delegate
                {
                    WaitForNextButtonPressed(clickEventHandler);
                });
            }
            else
            {
                // The default handler is removed so the next click goes only to the external
                // handler, and the current Enabled state is saved for restoring afterwards.
                startButton.Click -= new EventHandler(startButton_Click);
                startButtonEnabled = startButton.Enabled;

                this.pendingClickEventHandlers.Add(clickEventHandler);

                startButton.Click += new EventHandler(startButton_ClickWhileExternalHandlerAssigned);
                // With an unchecked confirmation visible, Start stays disabled until the box is
                // checked.
                startButton.Enabled = CanEnableStartButton();
            }
        }

        /// <summary>
        /// Creates the module's list on first use and keeps each counter name once per module.
        /// </summary>
        protected void AddEmfCounterForReset(LC1100Module module, string emfCounter)
        {
            if (!emfCountersForReset.ContainsKey(module))
            {
                emfCountersForReset.Add(module, new List<string>());
            }

            if (!emfCountersForReset[module].Contains(emfCounter))
            {
                emfCountersForReset[module].Add(emfCounter);
            }
        }

        /// <summary>
        /// Does nothing when the module or name is absent.
        /// </summary>
        protected void RemoveEmfCounterForReset(LC1100Module module, string emfCounter)
        {
            if (emfCountersForReset.ContainsKey(module) && emfCountersForReset[module].Contains(emfCounter))
            {
                emfCountersForReset[module].Remove(emfCounter);
            }
        }

        /// <summary>
        /// The module's key is kept with an empty list, so emfCountersForReset.Count still counts
        /// it and PerformResetEMFCounters will still open the dialog.
        /// </summary>
        protected void ClearEmfCountersForReset(LC1100Module module)
        {
            if (emfCountersForReset.ContainsKey(module))
            {
                emfCountersForReset[module].Clear();
            }
        }

        /// <summary>
        /// Removes every module key, which makes PerformResetEMFCounters report Skipped without
        /// opening the dialog.
        /// </summary>
        protected void ClearAllEmfCountersForReset()
        {
            emfCountersForReset.Clear();
        }

        /// <summary>
        /// Ignores modules already present; ModuleUnderTest goes to index 0 so it is read and
        /// listed first.
        /// </summary>
        protected void AddToModuleUnderTestList(LC1100Module module)
        {
            lock (modulesUnderTest)
            {
                if (modulesUnderTest.Contains(module))
                {
                    return;
                }
                if (module == ModuleUnderTest)
                {
                    modulesUnderTest.Insert(0, module);
                }
                else
                {
                    modulesUnderTest.Add(module);
                }
            }
        }

        /// <summary>
        /// ModuleUnderTest is never removed, so it stays at the head of the list.
        /// </summary>
        protected void RemoveFromModuleUnderTestList(LC1100Module module)
        {
            lock (modulesUnderTest)
            {
                if (modulesUnderTest.Contains(module) && (module != ModuleUnderTest))
                {
                    modulesUnderTest.Remove(module);
                }
            }
        }

        /// <summary>
        /// Executes passed method in a separate thread and returns the thread
        /// </summary>
        /// <param name="method">ThreadStart delegate to method to execute</param>
        /// <returns>Created thread</returns>
        protected Thread ExecuteAsynchronous(ThreadStart method)
        {
            // Background threads do not keep the process alive on exit; the delegate must marshal
            // any UI work itself, for example through DoInvokeMethod.
            Thread thread = new Thread(method);
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }
        #endregion

        #region event handler methods
        /// <summary>
        /// Detaches itself first so only one click is diverted for each WaitForNextButtonPressed
        /// call, then takes the oldest queued handler.
        /// </summary>
        private void startButton_ClickWhileExternalHandlerAssigned(object sender, EventArgs e)
        {
            startButton.Click -= new EventHandler(startButton_ClickWhileExternalHandlerAssigned);

            EventHandler clickEventHandler = null;
            if (pendingClickEventHandlers.Count > 0)
            {
                clickEventHandler = pendingClickEventHandlers[0];
                pendingClickEventHandlers.RemoveAt(0);
            }

            if (clickEventHandler != null)
            {
                // Posted rather than called, so the external handler runs only after the default
                // handler is reattached and Enabled restored below; a Start click that handler
                // performs then reaches startButton_Click.
                DoBeginInvokeMethod(delegate
                {
                    clickEventHandler.Invoke(startButton, new EventArgs());
                });
            }

            startButton.Click += new EventHandler(startButton_Click);
            startButton.Enabled = startButtonEnabled;
        }

        /// <summary>
        /// Detaches itself and the device data handler; the null checks cover an instrument or
        /// driver that has already gone.
        /// </summary>
        protected void TaskListUI_UIReleasing(object sender, EventArgs e)
        {
            UIReleasing -= new EventHandler(TaskListUI_UIReleasing);

            if (Instrument != null && Instrument.DeviceDriver != null)
            {
                Instrument.DeviceDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(DeviceDriver_DataReceived);
            }

            procedureGroupBox.BackColorChanged -= new EventHandler(procedureGroupBox_BackColorChanged);
            procedureSteps.PropertyChanged -= new PropertyChangedEventHandler(procedureSteps_PropertyChanged);
        }

        /// <summary>
        /// Only CurrentStep changes cause results to be rewritten; other property names are
        /// ignored.
        /// </summary>
        protected void procedureSteps_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentStep":
                    CreateTestResultValues(true);
                    UpdateLRSFile();
                    break;
                default:
                    break;
            }
        }

        protected void procedureGroupBox_BackColorChanged(object sender, EventArgs e)
        {
            this.procedureView.BackColor = this.procedureGroupBox.BackColor;
        }

        /// <summary>
        /// Detaches itself so this runs once. Fills modulesUnderTest with ModuleUnderTest first,
        /// followed by every other driver module that has the same ModuleSerial;
        /// Instrument.DeviceDriver is used without a null check and must exist.
        /// </summary>
        protected void TaskListUI_UIInitialized(object sender, EventArgs e)
        {
            UIInitialized -= new EventHandler(TaskListUI_UIInitialized);

            modulesUnderTest.Clear();
            if (ModuleUnderTest != null)
            {
                modulesUnderTest.Add(ModuleUnderTest);
                modulesUnderTest.AddRange(Instrument.DeviceDriver.Modules.FindAll(temp => temp != ModuleUnderTest && temp.ModuleSerial == ModuleUnderTest.ModuleSerial));
            }

            // The result block must exist before CreateTestResultValues adds its table and values
            // to it.
            HasTestResult = true;
            EnsureThatTestResultBlockExists();
            CreateTestResultValues(true);

            // The status box and label are bound to the driver and module only when
            // ShowModuleStatus is true.
            statusBox.Visible = ShowModuleStatus;
            StatusLabel.Visible = ShowModuleStatus;
            if (ShowModuleStatus)
            {
                statusBox.DeviceDriver = Instrument.DeviceDriver;
                statusBox.Module = ModuleUnderTest;
            }

            Instrument.DeviceDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(DeviceDriver_DataReceived);
            // Overrides the designer's true value once the UI is initialized.
            this.UsedAsTestOrCalibration = false;
        }

        /// <summary>
        /// Events arriving while the control is not visible are dropped, including any that pending
        /// waits or AutoResetEvents need. From another thread it calls itself again through a
        /// blocking Invoke, so all matching happens on the UI thread.
        /// </summary>
        private void DeviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            if (!this.Visible)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                DoInvokeMethod(delegate
                {
                    DeviceDriver_DataReceived(sender, e);
                });
            }
            else
            {
                // Only LCEventData is handled; other device data is ignored.
                LCEventData eventData = e.Data as LCEventData;
                if (eventData == null)
                {
                    return;
                }

                // Every AutoResetEvent registered for this code is set, and the code's entry is
                // removed, so a later event with the same code sets nothing until waiters register
                // again.
                if (eventsToWaitFor.ContainsKey(eventData.CodeNumber))
                {
                    foreach (AutoResetEvent autoResetEvent in eventsToWaitFor[eventData.CodeNumber])
                    {
                        autoResetEvent.Set();
                    }
                    eventsToWaitFor.Remove(eventData.CodeNumber);
                }

                EventHandlerMapping matchingMapping = null;
                // The first registered mapping that matches wins; order of registration decides
                // between several mappings for the same code.
                for (int i = 0; i < pendingDeviceEventHandlers.Count; i++)
                {
                    if (pendingDeviceEventHandlers[i].IsMatch(eventData))
                    {
                        matchingMapping = pendingDeviceEventHandlers[i];
                        break;
                    }
                }
                if (matchingMapping != null)
                {
                    // All pending mappings are dropped on the first match, so handlers registered
                    // together (for example by the array overload) are alternatives and only one
                    // of them fires; their timeouts are stopped with them.
                    pendingDeviceEventHandlers.ForEach(mapping => mapping.StopTimer());
                    pendingDeviceEventHandlers.Clear();
                    // Raised after Clear, so waits that the handler registers go into the fresh
                    // list and survive.
                    matchingMapping.RaiseEvent(eventData);
                }

                // The delegate is copied and posted with BeginInvoke, so subscribers run after
                // this method returns and after pending waits have been handled.
                EventHandler<IntEventArgs> eventHandler = DeviceEventReceived;
                if (eventHandler != null)
                {
                    this.BeginInvoke(new MethodInvoker(
                        delegate
                        {
                            eventHandler(this, new IntEventArgs(eventData));
                        }));
                }
            }
        }
        #endregion

        #region help form methods
        /// <summary>
        /// Returns without doing anything while the control is disposing or disposed; otherwise it
        /// marks help as wanted before showing it.
        /// </summary>
        protected void ShowHelpForm()
        {
             if (this.Disposing || this.IsDisposed)
                return;

            isHelpVisible = true;

            // SetHelpContent returns true only when it created the form, so size and position are
            // set on first show only and later shows keep where the user put it.
            if (SetHelpContent(helpContent))
            {
                if (helpFormInitialSize.Width * helpFormInitialSize.Height > 0)
                {
                    helpForm.Size = helpFormInitialSize;
                }
                helpForm.StartPosition = FormStartPosition.Manual;
                Point p = new Point(0, 0);
                p = helpIcon.PointToScreen(p);
                // Left is the help icon's screen X minus a quarter of the form width; for example,
                // an icon at x 900 and a form 400 wide give Left 800. Top lines up with the
                // procedure group box.
                p.X = p.X - helpForm.Width / 4;
                helpForm.Left = p.X;

                p = new Point(0, 0);
                p = procedureGroupBox.PointToScreen(p);
                helpForm.Top = p.Y;
            }
            helpForm.Show(this);
        }

        /// <summary>
        /// Hides but keeps the form, so a later ShowHelpForm reuses its position.
        /// </summary>
        protected void HideHelpForm()
        {
            isHelpVisible = false;
            if (helpForm != null)
            {
                helpForm.Visible = false;
            }
        }

        /// <summary>
        /// True unless a visible confirmation checkbox is still unchecked; derived screens can add
        /// further conditions.
        /// </summary>
        protected virtual bool CanEnableStartButton()
        {
            return !confirmationBox.Visible || confirmationCheckBox.Checked;
        }
        #endregion

        #region EMF counters
        /// <summary>
        /// Reads all counters of each module under test, shows the selection dialog preselected
        /// from emfCountersForReset, and resets the chosen counters, recording each old value in
        /// resultValues. Returns Skipped when the dialog is cancelled, Error when any reset command
        /// fails and OK otherwise.
        /// </summary>
        protected ProcedureView.ViewState DoResetEMFCounters()
        {
            ProcedureView.ViewState returnState = ProcedureView.ViewState.OK;

            //---------------------------------------------------------------------------
            // Read old counter values
            //---------------------------------------------------------------------------
            Dictionary<LC1100Module, Dictionary<string, LC1100Counter>> moduleCounters = new Dictionary<LC1100Module, Dictionary<string, LC1100Counter>>();

            // Works on a copy, so changes to modulesUnderTest during the reset do not affect the
            // loops; counter IDs must be unique per module because Dictionary.Add throws on a
            // duplicate.
            List<LC1100Module> modulesCopy = new List<LC1100Module>(modulesUnderTest.ToArray());
            foreach (LC1100Module module in modulesCopy)
            {
                Dictionary<string, LC1100Counter> counters = new Dictionary<string, LC1100Counter>();
                foreach (LC1100Counter counter in Instrument.DeviceDriver.GetModuleCounters(module))
                {
                    counters.Add(counter.ID, counter);
                }
                moduleCounters.Add(module, counters);
            }

            string command = "DIAG:LIST \"CNT\"";

            returnState = ProcedureView.ViewState.OK;
            Dictionary<LC1100Module, Dictionary<string,string>> oldCounterValues = new Dictionary<LC1100Module,Dictionary<string,string>>();
            // canClose stays false while commands and the dialog are in progress so the screen
            // cannot be closed halfway through a reset; it is restored however the reset ends.
            canClose = false;
            try
            {
                foreach (LC1100Module module in modulesCopy)
                {
                    Dictionary<string, string> oldValues;

                    if (oldCounterValues.ContainsKey(module))
                    {
                        oldValues = oldCounterValues[module];
                    }
                    else
                    {
                        oldValues = new Dictionary<string, string>();
                        oldCounterValues.Add(module, oldValues);
                    }

                    LCReplyData reply = Instrument.DeviceDriver.Send(module, command);
                    // A rejected reply or one without LCDiagData leaves that module's old values
                    // empty, and its result line later falls back to the plain reset text.
                    if (reply != null && reply.IsAcceptedCommand && reply.AdditionalLabDeviceData != null)
                    {
                        LCDiagData diagData = reply.AdditionalLabDeviceData as LCDiagData;
                        if (diagData != null)
                        {
                            // Only the first data block is read; in each comma-separated entry,
                            // field 0 is the counter ID and field 2 its raw value.
                            foreach (string entryResult in diagData.Data[0].Values)
                            {
                                string[] tmpSplittedData = entryResult.Split(',');
                                string key = tmpSplittedData[0].Trim();

                                string oldValue;
                                if (moduleCounters[module].ContainsKey(key))
                                {
                                    LC1100Counter counter = moduleCounters[module][key];
                                    // Known counters are scaled as raw × numerator ÷ denominator,
                                    // in double arithmetic with the current culture: raw 2500 with
                                    // scaling 1/1000 gives 2.5 followed by the localized unit.
                                    // Unknown IDs keep the raw text.
                                    oldValue = string.Format("{0} {1}",
                                        Convert.ToDouble(tmpSplittedData[2]) * counter.ScalingNumerator / counter.ScalingDenominator,
                                        counter.ScaledUnitLocalized);
                                }
                                else
                                {
                                    oldValue = tmpSplittedData[2].Trim();
                                }

                                // An ID repeated in the list keeps its last value.
                                if (oldValues.ContainsKey(key))
                                {
                                    oldValues[key] = oldValue;
                                }
                                else
                                {
                                    oldValues.Add(key, oldValue);
                                }
                            }
                        }
                    }
                }

                //---------------------------------------------------------------------------
                // Show dialog with available counters
                //---------------------------------------------------------------------------
                EMFCounterDialog emfCounterDialog = new EMFCounterDialog(Instrument.DeviceDriver, emfCountersForReset);
                emfCounterDialog.Text = Strings.MaintenanceResetEMFCounters;

                // The dialog is modal and owned by this control; any result other than OK counts
                // as Skipped.
                if (emfCounterDialog.ShowDialog(this) == DialogResult.OK)
                {
                    //---------------------------------------------------------------------------
                    // Clear selected EMF counters
                    //---------------------------------------------------------------------------
                    foreach (EMFCounterDialog.SelectedEmfCounterItem item in emfCounterDialog.SelectedEmfCounters)
                    {
                        // A failed reset marks the whole operation Error but does not stop the
                        // loop, so the remaining selected counters are still reset.
                        command = string.Format("DIAG:CRST \"{0}\", 0", item.Name);

                        LCReplyData reply = Instrument.DeviceDriver.Send(item.Module, command);
                        if (reply == null || !reply.IsAcceptedCommand)
                        {
                            returnState = ProcedureView.ViewState.Error;
                        }
                        else
                        {
                            string resultKey = string.Format(Strings.MaintenanceEmfValueResetTitle, item.Title);
                            // If a result for this title already exists, the earlier text is kept
                            // and this one is not recorded.
                            if (!resultValues.ContainsKey(resultKey))
                            {
                                if (oldCounterValues.ContainsKey(item.Module) && oldCounterValues[item.Module].ContainsKey(item.Name))
                                {
                                    if (moduleCounters.ContainsKey(item.Module) && moduleCounters[item.Module].ContainsKey(item.Name))
                                    {
                                        LC1100Counter counter = moduleCounters[item.Module][item.Name];
                                        resultValues.Add(resultKey, string.Format(Strings.MaintenanceEmfValueResetOldValueWithUnit, oldCounterValues[item.Module][item.Name],
                                            counter.ScaledUnitLocalized));
                                    }
                                    else
                                    {
                                        resultValues.Add(resultKey, string.Format(Strings.MaintenanceEmfValueResetOldValue, oldCounterValues[item.Module][item.Name]));
                                    }
                                }
                                else
                                {
                                    resultValues.Add(resultKey, Strings.MaintenanceEmfValueReset);
                                }
                            }
                        }
                    }
                }
                else
                {
                    returnState = ProcedureView.ViewState.Skipped;
                }
                // Cleared after the dialog whether it returned OK or not, so the next reset starts
                // with no preselection.
                emfCountersForReset.Clear();
            }
            finally
            {
                canClose = true;
            }

            return returnState;
        }

        /// <summary>
        /// A step procedure: marks the step Processing, runs DoResetEMFCounters unless
        /// emfCountersForReset has no module keys, then maps the outcome to OK, Skipped or Error,
        /// with every other state treated as Error.
        /// </summary>
        protected void PerformResetEMFCounters(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            if (this.Disposing)
                return;

            DoInvokeMethod(delegate
            {
                SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                e.StepData.State = ProcedureView.ViewState.Processing;
            });

            // Runs on the calling thread, outside the UI-thread delegates, so the counter reads
            // and commands block that thread.
            ProcedureView.ViewState resetCountersState = emfCountersForReset.Count == 0 ? 
                ProcedureView.ViewState.Skipped : 
                DoResetEMFCounters();

            DoInvokeMethod(delegate
            {
                switch (resetCountersState)
                {
                    case ProcedureView.ViewState.OK:
                        e.StepData.State = ProcedureView.ViewState.OK;
                        break;
                    case ProcedureView.ViewState.Skipped:
                        e.StepData.State = ProcedureView.ViewState.Skipped;
                        break;
                    default:
                        e.StepData.State = ProcedureView.ViewState.Error;
                        break;
                }

                SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                // Start is enabled only if steps are pending and the confirmation allows it; the
                // posted PerformClick does nothing on a disabled button, so the procedure then
                // stops here.
                this.startButton.Enabled = procedureSteps.IsAnyStepPending && CanEnableStartButton();

                DoBeginInvokeMethod(delegate
                {
                    startButton.PerformClick();
                });
            });
        }
        #endregion

        #region Hint box methods
        /// <summary>
        /// Shorter overloads pass empty checkbox text, so no confirmation is requested, and null
        /// help content, so the help icon is hidden when a hint is shown.
        /// </summary>
        protected void SetHintBoxProperties(string hintText, MessageBoxIcon icon)
        {
            SetHintBoxProperties(hintText, string.Empty, icon, null);
        }

        protected void SetHintBoxProperties(string hintText, string checkBoxText, MessageBoxIcon icon)
        {
            SetHintBoxProperties(hintText, checkBoxText, icon, null);
        }

        protected void SetHintBoxProperties(string hintText, MessageBoxIcon icon, object helpContent)
        {
            SetHintBoxProperties(hintText, string.Empty, icon, helpContent);
        }

        /// <summary>
        /// Every call first hides the confirmation area and overlay button. An empty hint only
        /// hides the hint box and leaves the help icon, help form and saved icon as they were.
        /// </summary>
        protected void SetHintBoxProperties(string hintText, string checkBoxText, MessageBoxIcon icon, object helpContent)
        {
            if (this.InvokeRequired)
            {
                DoInvokeMethod(delegate
                {
                    SetHintBoxProperties(hintText, checkBoxText, icon, helpContent);
                });
            }
            else
            {
                confirmationBox.Visible = false;
                HideConfirmationButton();

                if (String.IsNullOrEmpty(hintText))
                {
                    hintBox.Visible = false;
                }
                else
                {
                    hintBoxIcon = icon;

                    switch (icon)
                    {
                        // MessageBoxIcon.Error and Stop share Hand's value, so HandleError's Error
                        // icon gets the red background with white text; Warning and Information
                        // likewise share Exclamation and Asterisk.
                        case MessageBoxIcon.Hand:
                            this.hintPictureBox.Image = Images.error_32x32;
                            this.hintBackgroundPanel.BackColor = Color.OrangeRed;
                            this.hintLabel.ForeColor = Color.White;
                            break;
                        case MessageBoxIcon.Exclamation:
                            this.hintPictureBox.Image = Images.warning32;
                            this.hintBackgroundPanel.BackColor = SystemColors.Info;
                            this.hintLabel.ForeColor = SystemColors.InfoText;
                            break;
                        case MessageBoxIcon.Asterisk: //info
                            this.hintPictureBox.Image = Images.infoBubble32x32;
                            this.hintBackgroundPanel.BackColor = SystemColors.Info;
                            this.hintLabel.ForeColor = SystemColors.InfoText;
                            break;
                        case MessageBoxIcon.Question:
                            this.hintPictureBox.Image = Images.ServiceAndDiagnostics_32;
                            this.hintBackgroundPanel.BackColor = SystemColors.Info;
                            this.hintLabel.ForeColor = SystemColors.InfoText;
                            break;
                        case MessageBoxIcon.None:
                            this.hintPictureBox.Image = null;
                            this.hintBackgroundPanel.BackColor = SystemColors.Info;
                            this.hintLabel.ForeColor = SystemColors.InfoText;
                            break;
                        default:
                            this.hintPictureBox.Image = Images.infoBubble32x32;
                            this.hintBackgroundPanel.BackColor = SystemColors.Info;
                            this.hintLabel.ForeColor = SystemColors.InfoText;
                            break;
                    }

                    hintLabel.BackColor = Color.Transparent;
                    hintLabel.Text = hintText;

                    hintBox.Visible = true;
                    // Refresh repaints at once rather than waiting for the next paint message.
                    hintBox.Refresh();
                    hintPictureBox.Refresh();
                    hintLabel.Refresh();

                    // Null help content hides the icon and the form, but the helpContent field
                    // keeps the previous content.
                    if (helpContent == null)
                    {
                        helpIcon.Visible = false;
                        if (helpForm != null)
                        {
                            helpForm.Visible = false;
                        }
                    }
                    else
                    {
                        // New content replaces what an existing form shows, and the form is shown
                        // or hidden to match isHelpVisible; with no form yet, the content waits
                        // until the help icon is clicked.
                        this.helpContent = helpContent;
                        if (this.helpForm != null)
                        {
                            SetHelpContent(this.helpContent);
                            helpForm.Visible = isHelpVisible;
                        }
                        helpIcon.Visible = true;
                    }
                }

                // Non-empty checkbox text turns on the confirmation: the box and checkbox are
                // shown, the checkbox is unchecked, Start is disabled and the overlay button is
                // put in its place.
                confirmationCheckBox.Text = checkBoxText;
                confirmationBox.Visible = !string.IsNullOrEmpty(confirmationCheckBox.Text);
                confirmationCheckBox.Visible = !string.IsNullOrEmpty(confirmationCheckBox.Text);

                if (confirmationBox.Visible)
                {
                    confirmationPictureBox.Image = Images.confirm;
                    confirmationCheckBox.Checked = false;
                    startButton.Enabled = false;

                    CreateConfirmationButton();
                }

                // Visibility changes above are followed by restoring the fixed order of the
                // right-side controls.
                SetRightSideControlsOrder();

                // The flag is cleared before showing, so automatic help appears only for the first
                // hint that carries help content.
                if (helpIcon.Visible && doShowHelpAutomatically)
                {
                    doShowHelpAutomatically = false;
                    ShowHelpForm();
                }
            }
        }
        #endregion

        #region Confirmation button
        /// <summary>
        /// Overlay placed on Start with the same size, position, parent and text while a
        /// confirmation is pending; Start is hidden until it goes away.
        /// </summary>
        private Button confirmationButton;

        private void CreateConfirmationButton()
        {
            // Only the reference is replaced; the earlier button object is not removed here.
            if (confirmationButton != null)
            {
                confirmationButton = null;
            }
            confirmationButton = new Button()
            {
                Size = this.startButton.Size,
                Location = this.startButton.Location,
                Parent = this.startButton.Parent,
                Text = this.startButton.Text,
                FlatStyle = startButton.FlatStyle,
                UseVisualStyleBackColor = startButton.UseVisualStyleBackColor,
            };

            // mVisualStyle is inherited from the base class; it styles the overlay like the other
            // controls when set.
            if (this.mVisualStyle != null)
            {
                this.mVisualStyle.ApplyVisualStyle(confirmationButton);
            }

            confirmationButton.Click += new EventHandler((e, s) =>
            {
                DialogResult dlgResult;
                // With empty checkbox text the click counts as confirmed without asking; otherwise
                // a Yes/No box shows the "please confirm" label and the checkbox text.
                if (string.IsNullOrEmpty(confirmationCheckBox.Text))
                {
                    dlgResult = DialogResult.Yes;
                }
                else
                {
                    dlgResult = MessageBox.Show(this, 
                    string.Format("{0}{1}{2}", pleaseConfirmLabel.Text, Environment.NewLine, confirmationCheckBox.Text),
                    this.Test.TestXML.NameForLocalizedUI, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                }
                if (dlgResult == DialogResult.Yes)
                {
                    try
                    {
                        if (confirmationButton != null)
                        {
                            confirmationButton.Visible = false;
                        }
                    }
                    catch{}
                    // Start must be visible and enabled before PerformClick, which clicks only a
                    // button that can be selected. Checking the box also runs
                    // confirmationCheckBox_CheckedChanged, which hides the overlay.
                    startButton.Visible = true;
                    confirmationCheckBox.Checked = true;
                    startButton.Enabled = true;
                    startButton.PerformClick();
                }
            });

            // Start is hidden so the overlay is the only button the user can press.
            startButton.Visible = false;
        }

        /// <summary>
        /// Hides and drops the overlay and shows Start again; calling it with no overlay only makes
        /// Start visible.
        /// </summary>
        private void HideConfirmationButton()
        {
            if (confirmationButton != null)
            {
                confirmationButton.Visible = false;
                confirmationButton = null;
            }
            startButton.Visible = true;
        }
        #endregion

        #region show/hide instrument control
        /// <summary>
        /// Visibility is set on the UI thread before the right-side order is reapplied.
        /// </summary>
        protected void SetInstrumentControlVisible(bool visible)
        {
            DoInvokeMethod(delegate
            {
                instrumentControlGroupBox.Visible = visible;
            });
            SetRightSideControlsOrder();
        }
        #endregion

        #region set the order of the right side controls for the TaskListUI
        /// <summary>
        /// Child indexes fix the z-order of the six right-side controls, index 0 frontmost, so they
        /// keep the same sequence after any of them is shown or hidden.
        /// </summary>
        protected void SetRightSideControlsOrder()
        {
            DoInvokeMethod(delegate
            {
            rightSidePanel.Controls.SetChildIndex(procedureGroupBox, 0);
            rightSidePanel.Controls.SetChildIndex(instrumentControlGroupBox, 1);
            rightSidePanel.Controls.SetChildIndex(panel2, 2);
            rightSidePanel.Controls.SetChildIndex(confirmationBox, 3);
            rightSidePanel.Controls.SetChildIndex(hintBox, 4);
            rightSidePanel.Controls.SetChildIndex(groupBox3, 5);
            });
        }
        #endregion

        #region set help content
        /// <summary>
        /// Stores the content and creates the form when none exists, returning true only in that
        /// case. Null content shows the "no help" page, images and HelpItemsFlowPanel are shown
        /// directly, and any other type leaves the form's contents unchanged.
        /// </summary>
        protected bool SetHelpContent(object helpContent)
        {
            this.helpContent = helpContent;

            bool wasCreated = false;

            if (helpForm == null)
            {
                helpForm = new TaskListUIHelpForm();
                // Closing the form clears its controls and drops the reference, so the next call
                // creates a new form and the returned true lets ShowHelpForm position it again.
                helpForm.FormClosed += new FormClosedEventHandler((e, s) =>
                {
                    try
                    {
                        if (helpForm != null)
                        {
                            helpForm.Controls.Clear();
                        }
                    }
                    catch (Exception)
                    {
                        // Exception handling is not desired here
                    }
                    helpForm = null;
                });
                wasCreated = true;
            }

            if (helpContent == null)
            {
                helpForm.ShowNoHelpAvailable();
            }
            else if (helpContent is System.Drawing.Image)
            {
                helpForm.ShowImage(helpContent as System.Drawing.Image, true);
            }
            else if (helpContent is HelpItemsFlowPanel)
            {
                helpForm.ShowHelpItemsFlowPanel(helpContent as HelpItemsFlowPanel, true);
            }

            return wasCreated;
        }
        #endregion

        #region handling of steps
        /// <summary>
        /// On the UI thread it shows the message as a red error hint, marks the step Error with the
        /// message, and writes results and the LRS file. It does not click Start or change whether
        /// Start is enabled.
        /// </summary>
        protected void HandleError(TaskListProcedureStepData procedureStepData, string errorMessage)
        {
            DoInvokeMethod(delegate
            {
                SetHintBoxProperties(errorMessage, MessageBoxIcon.Error);
                procedureStepData.State = ProcedureView.ViewState.Error;
                procedureStepData.ErrorMessage = errorMessage;
                CreateTestResultValues(true);
                UpdateLRSFile();
            });
        }

        /// <summary>
        /// The AutoResetEvent is set by the next device event with this code and is then
        /// unregistered. Registration must happen before the event can arrive, because earlier
        /// events are not replayed. The dictionary is not locked.
        /// </summary>
        protected void AddEventToWaitFor(int eventId, AutoResetEvent autoResetEvent)
        {
            if (!eventsToWaitFor.ContainsKey(eventId))
            {
                eventsToWaitFor.Add(eventId, new List<AutoResetEvent>());
            }
            eventsToWaitFor[eventId].Add(autoResetEvent);
        }

        /// <summary>
        /// Clicks Start only when the step succeeded, so a failed step leaves the procedure at that
        /// step.
        /// </summary>
        protected void FinalizeProcedureStep(TaskListProcedureStepData procedureStepData, bool isSucceeded)
        {
            FinalizeProcedureStep(procedureStepData, isSucceeded, isSucceeded);
        }

        /// <summary>
        /// On the UI thread it records the repetition flag and the result state and clears the
        /// hint. Start is enabled only with steps pending, success and an allowed confirmation; a
        /// failed step keeps Start disabled, so the posted click is ignored.
        /// </summary>
        protected void FinalizeProcedureStep(TaskListProcedureStepData procedureStepData, bool isSucceeded, bool doPerformStartButtonClick = true, bool allowedRepetitions = false)
        {
            DoInvokeMethod(delegate
            {
                procedureStepData.AllowedRepetitions = allowedRepetitions;
                if (isSucceeded)
                {
                    procedureStepData.State = ProcedureView.ViewState.OK;
                }
                else
                {
                    procedureStepData.State = ProcedureView.ViewState.Error;
                }
                SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                if (allowedRepetitions && procedureStepData != procedureSteps.CurrentStep)
                {
                    // A step run again from the view hands back to the step the procedure stands at.
                    procedureSteps.CurrentStep.InvokeProcedure();
                    return;
                }
                startButton.Enabled = procedureSteps.IsAnyStepPending && isSucceeded && CanEnableStartButton();

                if (doPerformStartButtonClick)
                {
                    DoBeginInvokeMethod(delegate
                    {
                        startButton.PerformClick();
                    });
                }
            });
        }

        /// <summary>
        /// While a step waits for the user, a double click on the step before it, when that step
        /// finished with allowedRepetitions, runs that step again; the waiting step then starts over.
        /// </summary>
        private void procedureView_StepActivated(object sender, int index)
        {
            // Only the step directly before the current one qualifies, and only if it finished OK
            // with repetitions allowed while the current step waits for the user.
            TaskListProcedureStepData step = procedureSteps[index];
            if (step == null || !step.AllowedRepetitions || step.State != ProcedureView.ViewState.OK ||
                index != procedureSteps.CurrentStepIndex - 1 || procedureSteps.CurrentStep.State != ProcedureView.ViewState.UserInteraction)
            {
                return;
            }
            if (pendingClickEventHandlers.Count > 0)
            {
                // The waiting step's Next is dropped and Start gets its own handler back.
                pendingClickEventHandlers.Clear();
                startButton.Click -= new EventHandler(startButton_ClickWhileExternalHandlerAssigned);
                startButton.Click += new EventHandler(startButton_Click);
            }
            // Start stays disabled while the earlier step runs again; the current step is reset to
            // None and is invoked again when the repeated step finalizes.
            startButton.Enabled = false;
            procedureSteps.CurrentStep.State = ProcedureView.ViewState.None;
            step.InvokeProcedure();
        }
        #endregion

        #region test results
        /// <summary>
        /// Clears the previous run's extra result values; if any step is pending, it enables Start
        /// and shows the press-Start hint with the info icon.
        /// </summary>
        protected virtual void InitializeProcedureSteps()
        {
            this.resultValues.Clear();
            this.hiddenResultValues.Clear();
            if (procedureSteps.IsAnyStepPending)
            {
                this.startButton.Enabled = true;
                SetHintBoxProperties(Strings.MaintenancePressStartinOrderToBegin, MessageBoxIcon.Asterisk);
            }
        }

        protected virtual void CreateTestResultValues(bool createTable)
        {
            CreateTestResultValues(createTable, false);
        }

        /// <summary>
        /// Builds the result text, optional table rows and overall status from the step states.
        /// Error makes the status Failed, which nothing overrides; a user abort, or a step left
        /// None, Processing or UserInteraction after the first step has started, makes it
        /// AbortedbyUser. For example, steps OK, OK, None give AbortedbyUser; OK, Error, None give
        /// Failed; all OK gives Passed.
        /// </summary>
        protected virtual void CreateTestResultValues(bool createTable, bool showStepErrorMessages)
        {
            TESTSTATUS status = TESTSTATUS.Passed;
            TABLE table = null;
            if (createTable)
            {
                if (showStepErrorMessages)
                {
                    table = AddOrGetResultTable(resultTableTitle, new List<string>() { resultTableColumn1Caption, resultTableColumn2Caption, resultTableColumn3Caption });
                }
                else
                {
                    table = AddOrGetResultTable(resultTableTitle, new List<string>() { resultTableColumn1Caption, resultTableColumn2Caption });
                }
                // Rows are reset each call, so the table is rebuilt rather than appended to.
                table.ROWS = new ROW[0];
            }

            string resultValue = string.Empty;
            string comment = string.Empty;
            TaskListProcedureStepData stepData;
            for (int i = 0; i < procedureSteps.Count; i++)
            {
                stepData = procedureSteps[i];
                switch (stepData.State)
                {
                    case ProcedureView.ViewState.Error:
                        resultValue += string.Format("{0} [{1}]", stepData.Text, Strings.StatusError);
                        status = TESTSTATUS.Failed;

                        if (!string.IsNullOrEmpty(stepData.ErrorMessage))
                        {
                            // Each Error step with a message overwrites comment, so the last such
                            // step's message is the one written.
                            comment = string.Format(Strings.TaskListUIResultMessageErrorInStep, stepData.Text, Environment.NewLine, stepData.ErrorMessage);
                        }

                        if (createTable)
                        {
                            if (showStepErrorMessages)
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusError, stepData.ErrorMessage });
                            }
                            else
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusError });
                            }
                        }
                        break;
                    case ProcedureView.ViewState.AbortedByUser:
                        resultValue += stepData.Text;
                        status = (status != TESTSTATUS.Failed) ? TESTSTATUS.AbortedbyUser : status;
                        if (createTable)
                        {
                            if (showStepErrorMessages)
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusAborted, string.Empty });
                            }
                            else
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusAborted });
                            }
                        }
                        break;
                    case ProcedureView.ViewState.None:
                        resultValue += stepData.Text;
                        // A step still None counts as an abort only if the first step has left
                        // None; the first step itself is never counted.
                        if ((status != TESTSTATUS.Failed) && (status != TESTSTATUS.AbortedbyUser) && i > 0 && procedureSteps[0].State != ProcedureView.ViewState.None)
                        {
                            status = TESTSTATUS.AbortedbyUser;
                        }
                        if (createTable)
                        {
                            if (showStepErrorMessages)
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, string.Empty, string.Empty });
                            }
                            else
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, string.Empty });
                            }
                        }
                        break;
                    case ProcedureView.ViewState.Processing:
                    case ProcedureView.ViewState.UserInteraction:
                        // Unlike None, an unfinished step also sets a comment naming it; an
                        // earlier AbortedbyUser does not stop this comment from being written.
                        resultValue += stepData.Text;
                        if ((status != TESTSTATUS.Failed) && (i > 0) && (procedureSteps[0].State != ProcedureView.ViewState.None))
                        {
                            status = TESTSTATUS.AbortedbyUser;
                            comment = string.Format(Strings.TaskListUITestAborted, stepData.Text);
                        }
                        if (createTable)
                        {
                            if (showStepErrorMessages)
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusAborted, string.Empty });
                            }
                            else
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusAborted });
                            }
                        }
                        break;
                    case ProcedureView.ViewState.OK:
                        resultValue += string.Format("{0} [{1}]", stepData.Text, Strings.StatusDone);
                        if (createTable)
                        {
                            if (showStepErrorMessages)
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusDone, string.Empty });
                            }
                            else
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusDone });
                            }
                        }
                        break;
                    case ProcedureView.ViewState.Skipped:
                        resultValue += string.Format("{0} [{1}]", stepData.Text, Strings.StatusSkipped);
                        if (createTable)
                        {
                            if (showStepErrorMessages)
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusSkipped, string.Empty });
                            }
                            else
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusSkipped });
                            }
                        }
                        break;
                    case ProcedureView.ViewState.Warning:
                        // Warning is listed as aborted in the text and table but does not change
                        // the status.
                        resultValue += string.Format("{0} [{1}]", stepData.Text, Strings.StatusAborted);
                        if (createTable)
                        {
                            if (showStepErrorMessages)
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusAborted, string.Empty });
                            }
                            else
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, Strings.StatusAborted });
                            }
                        }
                        break;
                    default:
                        resultValue += stepData.Text;
                        if (createTable)
                        {
                            if (showStepErrorMessages)
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, string.Empty, string.Empty });
                            }
                            else
                            {
                                AddResultTableRow(table, new string[] { stepData.Text, string.Empty });
                            }
                        }
                        break;
                }
                // Steps are separated by newlines with none after the last.
                if (i < (procedureSteps.Count-1))
                {
                    resultValue += Environment.NewLine;
                }
            }

            // If nothing has started (no steps, or the first still None) and nothing failed or was
            // aborted, the status is NotSet rather than Passed.
            if ((status != TESTSTATUS.Failed) && (status != TESTSTATUS.AbortedbyUser) && (procedureSteps.Count == 0 || procedureSteps[0].State == ProcedureView.ViewState.None))
            {
                status =  TESTSTATUS.NotSet;
            }

            if (!string.IsNullOrEmpty(resultValue))
            {
                // The plain step list is written only when no table was built, since the table
                // rows carry the same information.
                if (!createTable)
                {
                    AddOrSetResultValue(Strings.MaintenancePerformedSteps, resultValue);
                }
            }

            foreach (string key in resultValues.Keys)
            {
                AddOrSetResultValue(key, resultValues[key]);
            }
            foreach (string key in hiddenResultValues.Keys)
            {
                // The false argument writes hidden values so they are kept in the result without
                // being shown.
                AddOrSetResultValue(key, hiddenResultValues[key], string.Empty, false);
            }

            // Stop time is set to now on every call, so each update moves it forward.
            this.Test.TestResult.SET_TESTSTATUS = status;
            this.Test.TestResult.SET_STARTTIME = this.testStartTime;
            this.Test.TestResult.SET_STOPTIME = System.DateTime.Now;
            this.Test.TestResult.SET_COMMENT = comment;
        }
        #endregion

        #region device driver commands
        /// <summary>
        /// start button contains for every type of evaluation different actions
        /// </summary>
        protected void startButton_Click(object sender, EventArgs e)
        {
            // The hint is cleared even when the click then does nothing because there is no
            // current step, instrument or module.
            SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
            if (this.procedureSteps.CurrentStep == null)
            {
                return;
            }
            if (Instrument == null || ModuleUnderTest == null)
            {
                return;
            }

            startButton.Enabled = false;

            // Task selection controls are disabled for the rest of the procedure; nothing here
            // turns them on again.
            foreach (Control control in taskSelectionGroupBox.Controls)
            {
                control.Enabled = false;
            }

            TaskListProcedureStepData procedureStepData = procedureSteps.CurrentStep;

            if (procedureStepData != null)
            {
                // The button text chooses the action: while it reads MaintenancePositionsStart the
                // current step is invoked and the text becomes Next. Any other text marks a step
                // waiting for the user as OK, selects the next step and invokes it.
                if (startButton.Text == Strings.MaintenancePositionsStart)
                {
                    startButton.Text = Strings.MaintenancePositionsNext;
                    procedureStepData.InvokeProcedure();
                }
                else
                {
                    if (procedureStepData.State == ProcedureView.ViewState.UserInteraction)
                    {
                        procedureStepData.State = ProcedureView.ViewState.OK;
                    }

                    procedureSteps.SelectNextStep();
                    procedureStepData = procedureSteps.CurrentStep;

                    if (procedureStepData != null)
                    {
                        procedureStepData.InvokeProcedure();
                    }
                }
            }
        }
        #endregion

        #region device driver methods
        /// <summary>
        /// Sends a command to the module under test. If event codes are passed, the matching event is
        /// searched in the already received events or waited for until the timeout elapses.
        /// </summary>
        /// <param name="command">Command which should be executed by the instrument.</param>
        /// <param name="timeoutMS">Timeout in ms</param>
        /// <param name="events">Event codes to wait for.</param>
        /// <returns>Instance of LCReplyData.</returns>
        protected LCReplyData SendCommand(string command, int timeoutMS = 0, params string[] events)
        {
            return SendCommand(ModuleUnderTest, command, timeoutMS, events);
        }

        /// <summary>
        /// Sends a command to the given module. If event codes are passed, the matching event is
        /// searched in the already received events or waited for until the timeout elapses.
        /// </summary>
        /// <param name="module">Module for which the command should be executed.</param>
        /// <param name="command">Command which should be executed by the instrument.</param>
        /// <param name="timeoutMS">Timeout in ms</param>
        /// <param name="events">Event codes to wait for.</param>
        /// <returns>Instance of LCReplyData.</returns>
        protected LCReplyData SendCommand(LC1100Module module, string command, int timeoutMS = 0, params string[] events)
        {
            // Missing prerequisites are reported as a ReplyError reply rather than an exception: a
            // lost connection gets its own message, any other missing instrument, driver or module
            // the generic one, with invariant and localized descriptions.
            if (Instrument == null || Instrument.DeviceDriver == null || !Instrument.DeviceDriver.Connection.Connected || module == null)
            {
                if (Instrument != null && Instrument.DeviceDriver != null && !Instrument.DeviceDriver.Connection.Connected)
                {
                    return new LCReplyData()
                                {
                                    Type = LCReplyData.ReplyType.ReplyError,
                                    Code = "99999",
                                    CodeDescription = Strings.ResourceManager.GetString("ErrorNoInstrumentConnection", System.Globalization.CultureInfo.InvariantCulture),
                                    CodeDescriptionLocalized = Strings.ErrorNoInstrumentConnection
                                };
                }
                else
                {
                    return new LCReplyData()
                                {
                                    Type = LCReplyData.ReplyType.ReplyError,
                                    Code = "99999",
                                    CodeDescription = Strings.ResourceManager.GetString("ErrorInstrumentOrModuleNotSet", System.Globalization.CultureInfo.InvariantCulture),
                                    CodeDescriptionLocalized = Strings.ErrorInstrumentOrModuleNotSet
                                };
                }
            }
            else
            {
                LCReplyData reply = Instrument.DeviceDriver.Send(module, command);
                // Events are looked up only for an accepted reply. The reply's own event comes
                // first, then the driver's buffered event lists, and the first event whose code
                // equals any numeric entry of events replaces AdditionalLabDeviceData. For
                // example, events {"123"} with a buffered code-123 event return at once without
                // waiting.
                if (reply.IsAcceptedCommand && events != null && events.Length > 0)
                {
                    List<LCEventData> eventList = new List<LCEventData>();
                    if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCEventData)
                    {
                        eventList.Add(reply.AdditionalLabDeviceData as LCEventData);
                    }
                    eventList.AddRange(Instrument.DeviceDriver.GetFeedbackEventList(module));
                    eventList.AddRange(Instrument.DeviceDriver.GetStateMachineList(module));
                    eventList.AddRange(Instrument.DeviceDriver.GetFeedbackEventList(module));

                    bool found = false;
                    foreach (LCEventData eventData in eventList)
                    {
                        foreach (string evt in events)
                        {
                            int eventNr = int.MinValue;
                            // Entries that are not numbers never match here but are still passed
                            // on to WaitForEvent.
                            if (int.TryParse(evt, out eventNr))
                            {
                                if (eventNr == eventData.CodeNumber)
                                {
                                    reply.AdditionalLabDeviceData = eventData;
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }
                    
                    if (!found)
                    {
                        // Only when no buffered event matched does it block up to timeoutMS; the
                        // result replaces AdditionalLabDeviceData.
                        reply.AdditionalLabDeviceData = Instrument.DeviceDriver.WaitForEvent(module, timeoutMS, false, events);
                    }
                }

                return reply;
            }
        }

        /// <summary>
        /// Sends on a background thread and calls the callback on that thread, so UI work in the
        /// callback must be marshalled.
        /// </summary>
        protected void SendCommandAsynchronous(string command, int timeoutMS, string[] events = null, Action<ReplyEventArgs> callback = null)
        {
            SendCommandAsynchronous(ModuleUnderTest, command, timeoutMS, events, callback);
        }

        protected void SendCommandAsynchronous(LC1100Module module, string command, int timeoutMS, string[] events, Action<ReplyEventArgs> callback)
        {
            ExecuteAsynchronous(delegate
            {
		        LCReplyData reply = SendCommand(module, command, timeoutMS, events);
                if (callback != null)
                {
                    // An accepted reply without event data is reported as ReplyTimeout whenever
                    // timeoutMS is above zero, even when no events were requested; for example,
                    // timeoutMS 5000 with no event found gives ReplyTimeout.
                    if (reply != null && reply.AdditionalLabDeviceData == null && timeoutMS > 0 && reply.Type == LCReplyData.ReplyType.ReplyAccepted)
                    {
                        reply.Type = LCReplyData.ReplyType.ReplyTimeout;
                    }
                    callback(new ReplyEventArgs(reply));
                }
            });
        }
        #endregion
        #endregion

        #region call form designer methods
        #region interface methods
        /// <summary>
        /// Applies the style to the whole control, then restores the transparent and white
        /// backgrounds of the procedure and confirmation parts. Redrawing the hint with the
        /// three-argument overload passes no help content, hides the help icon for a non-empty
        /// hint, and with checkbox text unchecks it and disables Start again.
        /// </summary>
        void ILdtVisualStyleSupport.ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);

            this.procedureView.BackColor = this.BackColor;
            this.procedureView.ForeColor = this.ForeColor;

            this.pleaseConfirmLabel.BackColor = Color.Transparent;

            this.confirmationCheckBox.BackColor = Color.Transparent;
            this.confirmationCheckBox.ForeColor = this.ForeColor;
            this.confirmationPanel.BackColor = Color.White;

            SetHintBoxProperties(hintLabel.Text, confirmationCheckBox.Text, hintBoxIcon);
        }
        #endregion

        #region other methods
		#region Designer-generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskListUI));
			this.rightSidePanel = new System.Windows.Forms.Panel();
			this.procedureGroupBox = new System.Windows.Forms.GroupBox();
			this.procedureView = new Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView();
			this.instrumentControlGroupBox = new System.Windows.Forms.GroupBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.confirmationBox = new System.Windows.Forms.GroupBox();
			this.confirmationPanel = new System.Windows.Forms.Panel();
			this.confirmationCheckBox = new System.Windows.Forms.CheckBox();
			this.pleaseConfirmLabel = new System.Windows.Forms.Label();
			this.confirmationPictureBox = new System.Windows.Forms.PictureBox();
			this.hintBox = new System.Windows.Forms.GroupBox();
			this.hintBackgroundPanel = new System.Windows.Forms.Panel();
			this.hintLabel = new System.Windows.Forms.Label();
			this.helpIcon = new System.Windows.Forms.PictureBox();
			this.hintPictureBox = new System.Windows.Forms.PictureBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.StatusLabel = new System.Windows.Forms.Label();
			this.statusBox = new Agilent.LabDeviceToolkit.LC.LCStatusBox();
			this.startButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.leftPanel = new System.Windows.Forms.Panel();
			this.taskSelectionGroupBox = new System.Windows.Forms.GroupBox();
			this.rightSidePanel.SuspendLayout();
			this.procedureGroupBox.SuspendLayout();
			this.confirmationBox.SuspendLayout();
			this.confirmationPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.confirmationPictureBox)).BeginInit();
			this.hintBox.SuspendLayout();
			this.hintBackgroundPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.helpIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).BeginInit();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.leftPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// rightSidePanel
			// 
			this.rightSidePanel.Controls.Add(this.procedureGroupBox);
			this.rightSidePanel.Controls.Add(this.instrumentControlGroupBox);
			this.rightSidePanel.Controls.Add(this.panel2);
			this.rightSidePanel.Controls.Add(this.confirmationBox);
			this.rightSidePanel.Controls.Add(this.hintBox);
			this.rightSidePanel.Controls.Add(this.groupBox3);
			resources.ApplyResources(this.rightSidePanel, "rightSidePanel");
			this.rightSidePanel.Name = "rightSidePanel";
			// 
			// procedureGroupBox
			// 
			this.procedureGroupBox.Controls.Add(this.procedureView);
			resources.ApplyResources(this.procedureGroupBox, "procedureGroupBox");
			this.procedureGroupBox.Name = "procedureGroupBox";
			this.procedureGroupBox.TabStop = false;
			// 
			// procedureView
			// 
			this.procedureView.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.procedureView, "procedureView");
			this.procedureView.ForeColor = System.Drawing.Color.DarkSlateGray;
			this.procedureView.Name = "procedureView";
			// 
			// instrumentControlGroupBox
			// 
			resources.ApplyResources(this.instrumentControlGroupBox, "instrumentControlGroupBox");
			this.instrumentControlGroupBox.Name = "instrumentControlGroupBox";
			this.instrumentControlGroupBox.TabStop = false;
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// confirmationBox
			// 
			this.confirmationBox.Controls.Add(this.confirmationPanel);
			resources.ApplyResources(this.confirmationBox, "confirmationBox");
			this.confirmationBox.Name = "confirmationBox";
			this.confirmationBox.TabStop = false;
			// 
			// confirmationPanel
			// 
			this.confirmationPanel.BackColor = System.Drawing.Color.White;
			this.confirmationPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.confirmationPanel.Controls.Add(this.confirmationCheckBox);
			this.confirmationPanel.Controls.Add(this.pleaseConfirmLabel);
			this.confirmationPanel.Controls.Add(this.confirmationPictureBox);
			resources.ApplyResources(this.confirmationPanel, "confirmationPanel");
			this.confirmationPanel.Name = "confirmationPanel";
			// 
			// confirmationCheckBox
			// 
			resources.ApplyResources(this.confirmationCheckBox, "confirmationCheckBox");
			this.confirmationCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.confirmationCheckBox.ForeColor = System.Drawing.SystemColors.ControlText;
			this.confirmationCheckBox.Name = "confirmationCheckBox";
			this.confirmationCheckBox.UseVisualStyleBackColor = false;
			// 
			// pleaseConfirmLabel
			// 
			resources.ApplyResources(this.pleaseConfirmLabel, "pleaseConfirmLabel");
			this.pleaseConfirmLabel.Name = "pleaseConfirmLabel";
			// 
			// confirmationPictureBox
			// 
			this.confirmationPictureBox.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.confirmationPictureBox, "confirmationPictureBox");
			this.confirmationPictureBox.Image = global::Agilent.LabDeviceToolkit.LC.TaskList.Images.confirm;
			this.confirmationPictureBox.Name = "confirmationPictureBox";
			this.confirmationPictureBox.TabStop = false;
			// 
			// hintBox
			// 
			this.hintBox.Controls.Add(this.hintBackgroundPanel);
			resources.ApplyResources(this.hintBox, "hintBox");
			this.hintBox.Name = "hintBox";
			this.hintBox.TabStop = false;
			// 
			// hintBackgroundPanel
			// 
			this.hintBackgroundPanel.BackColor = System.Drawing.SystemColors.Info;
			this.hintBackgroundPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.hintBackgroundPanel.Controls.Add(this.hintLabel);
			this.hintBackgroundPanel.Controls.Add(this.helpIcon);
			this.hintBackgroundPanel.Controls.Add(this.hintPictureBox);
			resources.ApplyResources(this.hintBackgroundPanel, "hintBackgroundPanel");
			this.hintBackgroundPanel.Name = "hintBackgroundPanel";
			// 
			// hintLabel
			// 
			resources.ApplyResources(this.hintLabel, "hintLabel");
			this.hintLabel.ForeColor = System.Drawing.SystemColors.InfoText;
			this.hintLabel.Name = "hintLabel";
			// 
			// helpIcon
			// 
			this.helpIcon.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.helpIcon, "helpIcon");
			this.helpIcon.Image = global::Agilent.LabDeviceToolkit.LC.TaskList.Images.Help_24;
			this.helpIcon.Name = "helpIcon";
			this.helpIcon.TabStop = false;
			// 
			// hintPictureBox
			// 
			resources.ApplyResources(this.hintPictureBox, "hintPictureBox");
			this.hintPictureBox.Image = global::Agilent.LabDeviceToolkit.LC.TaskList.Images.infoBubble;
			this.hintPictureBox.Name = "hintPictureBox";
			this.hintPictureBox.TabStop = false;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.StatusLabel);
			this.groupBox3.Controls.Add(this.statusBox);
			this.groupBox3.Controls.Add(this.startButton);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// StatusLabel
			// 
			resources.ApplyResources(this.StatusLabel, "StatusLabel");
			this.StatusLabel.Name = "StatusLabel";
			// 
			// statusBox
			// 
			resources.ApplyResources(this.statusBox, "statusBox");
			this.statusBox.BackColor = System.Drawing.Color.Gray;
			this.statusBox.Black = System.Drawing.Color.Black;
			this.statusBox.Blue = System.Drawing.Color.Blue;
			this.statusBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.statusBox.DeviceDriver = null;
			this.statusBox.ForeColor = System.Drawing.Color.White;
			this.statusBox.Green = System.Drawing.Color.Lime;
			this.statusBox.Grey = System.Drawing.Color.Gray;
			this.statusBox.Magenta = System.Drawing.Color.Magenta;
			this.statusBox.Module = null;
			this.statusBox.Name = "statusBox";
			this.statusBox.Red = System.Drawing.Color.Red;
			this.statusBox.ShowCombinedModules = false;
			this.statusBox.TextOverload = "";
			this.statusBox.White = System.Drawing.Color.White;
			this.statusBox.Yellow = System.Drawing.Color.Yellow;
			// 
			// startButton
			// 
			resources.ApplyResources(this.startButton, "startButton");
			this.startButton.Name = "startButton";
			this.startButton.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// leftPanel
			// 
			this.leftPanel.Controls.Add(this.taskSelectionGroupBox);
			resources.ApplyResources(this.leftPanel, "leftPanel");
			this.leftPanel.Name = "leftPanel";
			// 
			// taskSelectionGroupBox
			// 
			resources.ApplyResources(this.taskSelectionGroupBox, "taskSelectionGroupBox");
			this.taskSelectionGroupBox.Name = "taskSelectionGroupBox";
			this.taskSelectionGroupBox.TabStop = false;
			// 
			// TaskListUI
			// 
			this.AutoDisabledIfInstrumentLocked = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.rightSidePanel);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.leftPanel);
			this.Name = "TaskListUI";
			this.UsedAsTestOrCalibration = true;
			this.rightSidePanel.ResumeLayout(false);
			this.procedureGroupBox.ResumeLayout(false);
			this.confirmationBox.ResumeLayout(false);
			this.confirmationPanel.ResumeLayout(false);
			this.confirmationPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.confirmationPictureBox)).EndInit();
			this.hintBox.ResumeLayout(false);
			this.hintBackgroundPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.helpIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).EndInit();
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.leftPanel.ResumeLayout(false);
			this.ResumeLayout(false);

        }
		#endregion
        #endregion

        #region event handler methods
        /// <summary>
        /// Acts only while the confirmation box is visible. Checking enables Start when the current
        /// step waits for the user or a step is pending, and removes the overlay; unchecking
        /// disables Start and restores the overlay. CurrentStep must not be null here.
        /// </summary>
        void confirmationCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (confirmationBox.Visible)
            {
                startButton.Enabled = confirmationCheckBox.Checked &&
                    (procedureSteps.CurrentStep.State == ProcedureView.ViewState.UserInteraction || procedureSteps.IsAnyStepPending);
                if (confirmationCheckBox.Checked)
                {
                    HideConfirmationButton();
                }
                else
                {
                    CreateConfirmationButton();
                }
                EventHandler eventHandler = IsConfirmationCheckedChanged;
                if (eventHandler != null)
                {
                    eventHandler(this, new EventArgs());
                }
            }
        }

        void confirmationCheckBox_VisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles the help form: hides it when it exists and is visible, otherwise shows it,
        /// creating it if needed.
        /// </summary>
        void helpIcon_Click(object sender, EventArgs e)
        {
            if (helpForm != null && helpForm.Visible)
            {
                HideHelpForm();
            }
            else
            {
                ShowHelpForm();
            }
        }
        #endregion
        #endregion
    }
}
