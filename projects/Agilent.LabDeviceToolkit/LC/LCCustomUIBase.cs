/*
 * Turns a WinForms user control into the UI for an LCBase test. Initialize binds the control to
 * that test, hooks the test's automation Releasing/Released events and the instrument's event,
 * sample-monitor and signal-data streams, works out the lock state and raises UIInitialized.
 * Instrument callbacks are moved onto the UI thread with BeginInvoke and re-raised as the public
 * events. While the instrument is locked or running an analysis, a full-size overlay label covers
 * the control. Protected helpers let derived controls fill the test's TestResult XML, creating it
 * on first use, and set non-public properties by reflection. Releasing stores the run data and
 * detaches the instrument handlers.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.LC
{	
	/// <summary>
	/// The control implements ILdtVisualStyleSupport through ApplyVisualStyle. The stored style is
	/// also applied to each child added later, through the ControlAdded handler wired in
	/// InitializeComponent.
	/// </summary>
	public class LCCustomUIBase : System.Windows.Forms.UserControl, ILdtVisualStyleSupport
	{
        // private fields

        private LCBase mTest = null;
        /// <summary>
        /// Null until the overlay is first shown. It is then created once, docked Fill over the
        /// whole control and reused after that.
        /// </summary>
        private System.Windows.Forms.Label mInstrumentLockedLabel = null;
        protected bool mAutoDisabledIfInstrumentLocked = false;
        /// <summary>
        /// Becomes true after the first use of the InstrumentLockedMessage setter. From then on the
        /// getter stops rebuilding the text from the test name.
        /// </summary>
        protected bool mInstrumentLockedMessageManuallySet = false;
        protected bool mInstrumentLocked = false;
        /// <summary>
        /// Defaults to true. When the auto-disable flag is also set, a running or pending analysis
        /// counts as a lock in Initialize and OnDeviceEvent.
        /// </summary>
        protected bool mAutoLockIfAnalysisStarts = true;
        protected bool mUsedAsTestOrCalibration = false;
        /// <summary>
        /// The HasTestResult getter reads this only while no test is attached. The field itself
        /// also decides whether Initialize creates a result block and whether UpdateLRSFile stores
        /// anything.
        /// </summary>
        private bool mHasTestResult = false;
        protected string mInstrumentLockedMessage = Strings.InstrumentLockedSimpleMessage;
        protected LdtVisualStyle mVisualStyle = null;

        // protected fields

        protected NotifyingList<LdtUIAction> mActionItems = null;
        private System.Windows.Forms.MenuStrip mMenuForUIApplication = null;
        protected WaitBox mWaitBox = null;
        /// <summary>
        /// Guards OnUIReleasing so its body runs at most once per control.
        /// </summary>
        private bool mUIReleasingDone = false;

        private System.ComponentModel.IContainer components = null;

        // properties

        protected LCBase Test => mTest;
        public LCBase.InstrumentControl Instrument => mTest != null ? mTest.Instrument : null;

        /// <summary>
        /// Turning this on applies the overlay at once from mInstrumentLocked. Turning it off
        /// leaves the overlay as it is.
        /// </summary>
        public bool AutoDisabledIfInstrumentLocked
        {
            get { return mAutoDisabledIfInstrumentLocked; }
            set {
                mAutoDisabledIfInstrumentLocked = value;
                if (mAutoDisabledIfInstrumentLocked)
                {
                    SetInstrumentLockedMessageVisible(mInstrumentLocked);
                }
            }
        }
        public bool AutoLockIfAnalysisStarts
        {
            get { return mAutoLockIfAnalysisStarts;  }
            set
            {
                mAutoLockIfAnalysisStarts = value;
                // Unlike the InstrumentLocked setter, this also treats an active analysis as a
                // reason to show the overlay.
                if (mAutoLockIfAnalysisStarts) SetInstrumentLockedMessageVisible(InstrumentCurrentlyDoesAnalysis || mInstrumentLocked);
            }
        }
        public string InstrumentLockedMessage
        {
            get 
            {
                // The message is rebuilt on every read, so it follows the test's current localized
                // name. A non-empty NAME_LOCALIZED is formatted into the InstrumentLockedMessage
                // template with CurrentUICulture. Otherwise the simple message is used.
                if (!mInstrumentLockedMessageManuallySet)
                {
                    if (mTest != null && mTest.TestXML != null && !string.IsNullOrEmpty(mTest.TestXML.NAME_LOCALIZED))
                        mInstrumentLockedMessage = string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.InstrumentLockedMessage, mTest.TestXML.NAME_LOCALIZED);
                    else
                        mInstrumentLockedMessage = Strings.InstrumentLockedSimpleMessage;
                }
                
                return mInstrumentLockedMessage; 
            }
            set 
            {
                mInstrumentLockedMessage = value;
                mInstrumentLockedMessageManuallySet = true;
                // Only a visible label is updated here. A hidden label picks up the new text when
                // it is next shown, because SetInstrumentLockedMessageVisible reads this property.
                if (mInstrumentLockedLabel != null && mInstrumentLockedLabel.Visible)
                {
                    mInstrumentLockedLabel.Text = mInstrumentLockedMessage;
                }
            } 
        }
        public bool InstrumentLocked
        {
            get { return mInstrumentLocked; }
            set 
            { 
                mInstrumentLocked = value;
                // The overlay follows the new value only when auto-disable is on. An active
                // analysis is not considered here.
                if (mAutoDisabledIfInstrumentLocked)
                {
                    SetInstrumentLockedMessageVisible(mInstrumentLocked);
                }
            }
        }
        public bool InstrumentCurrentlyDoesAnalysis
        {
            get
            {
                // This is true only when both an instrument and a module under test exist, and the
                // module's AnalysisSTM is Analysis or AnalysisPending. Any other state gives
                // false.
                if (Instrument != null && ModuleUnderTest != null)
                {
                    if (IO.LC1100AnalysisSTM.Analysis == Instrument.GetCommonStateMachines(ModuleUnderTest).AnalysisSTM ||
                        IO.LC1100AnalysisSTM.AnalysisPending == Instrument.GetCommonStateMachines(ModuleUnderTest).AnalysisSTM)
                        return true;
                }
                
                return false;
            }
        }
        public bool UsedAsTestOrCalibration
        {
            get { return mUsedAsTestOrCalibration; }
            set
            {
                mUsedAsTestOrCalibration = value;

                if (mTest != null)
                {
                    // The value is pushed into the test's IsTest through reflection, which also
                    // reaches non-public setters. Without a test, only the local flag changes.
                    SetPropertyValue(mTest, "IsTest", value);
                }
            }
        }
        protected bool HasTestResult
        {
            // Once a test is attached, the answer comes from whether Test.TestResult exists. The
            // setter then no longer affects the getter.
            get { return Test == null ? mHasTestResult : Test.TestResult != null; }
            set { mHasTestResult = value; }
        }
		public IO.LC1100Module ModuleUnderTest
        {
            get { return mTest != null ? mTest.ModuleUnderTest : null; }
            // Without a test, assignments are silently ignored and the getter returns null.
            set { if (mTest != null) mTest.ModuleUnderTest = value; }
        }
        public NotifyingList<LdtUIAction> ActionItems 
        {
            get { return mActionItems; }
        }
        public System.Windows.Forms.MenuStrip MenuForUIApplication
        {
            get { return mMenuForUIApplication; }
            // Any menu assigned here is hidden at once. Items added to it become UI actions
            // through the ItemAdded handler.
            protected set
            {
                mMenuForUIApplication = value;
                if (mMenuForUIApplication != null)
                {
                    mMenuForUIApplication.Visible = false;
                }
            }
        }
        private void mMenuForUIApplication_ItemRemoved(object sender, System.Windows.Forms.ToolStripItemEventArgs e)
        {
            if (mActionItems != null)
            {
                // Passes the current menu back through the setter, first as null and then as
                // itself. This re-applies the setter's hiding. mActionItems is not changed here.
                var mMenuForUIApplicationBak = mMenuForUIApplication;
                MenuForUIApplication = null;
                MenuForUIApplication = mMenuForUIApplicationBak;
            }
        }
        private void mMenuForUIApplication_ItemAdded(object sender, System.Windows.Forms.ToolStripItemEventArgs e)
        {
            if (mActionItems != null)
            {
                // Each menu item added becomes an LdtUIAction, but only once the action list
                // exists.
                mActionItems.Add(new LdtUIAction(e.Item));
            }
        }

        // events

        [System.ComponentModel.Category("Lab Device Toolkit")]
        public event EventHandler UIInitialized;
		[System.ComponentModel.Category("Lab Device Toolkit")]
		public event EventHandler UIReleasing;
		[System.ComponentModel.Category("Lab Device Toolkit")]
		public event EventHandler UIReleased;
        /// <summary>
        /// Raised on the UI thread for LCEventData whose "type:serial" matches the module under
        /// test's unique identifier.
        /// </summary>
        [System.ComponentModel.Category("Lab Device Toolkit")]
        public event DeviceEventHandler DeviceEventModuleUnderTest;
        /// <summary>
        /// Receives every other LCEventData. It also receives matching events when
        /// DeviceEventModuleUnderTest has no subscribers.
        /// </summary>
        [System.ComponentModel.Category("Lab Device Toolkit")]
        public event DeviceEventHandler DeviceEventModuleOther;
        [System.ComponentModel.Category("Lab Device Toolkit")]
        public event SampleMonitorEventHandler InstrumentSampleMonitor;
        [System.ComponentModel.Category("Lab Device Toolkit")]
        public event SignalDataEventHandler InstrumentSignalData;
        /// <summary>
        /// Raised synchronously on the caller's thread, each time AddTestResultBlock creates a
        /// result.
        /// </summary>
        internal event EventHandler TestResultCreated;
		
        // constructor

		public LCCustomUIBase()
		{
			// InitializeComponent also wires the ControlAdded handler that applies the visual
			// style to later children.
			InitializeComponent();
		}
		
		// public methods

        public virtual void Initialize(LCBase test)
        {
            // Once a test is attached, later calls return at once. A call with null leaves the
            // control unbound and still runs the remaining steps, including raising UIInitialized.
            if (mTest != null) return;

            mTest = test;
            if (mTest != null) {
                // A test already flagged as IsTest wins. Otherwise the control's own flag is
                // written into the test.
                if (mTest.IsTest)
                {
                    mUsedAsTestOrCalibration = true;
                }
                else
                {
                    SetPropertyValue(mTest, "IsTest", mUsedAsTestOrCalibration);
                }

                mTest.Automation.Releasing += new EventHandler(OnUIReleasing);
                mTest.Automation.Released += new EventHandler(OnUIReleased);

                if (mTest.TestXML != null && mTest.TestXML.TEST_SPECIFIC != null && mTest.TestXML.TEST_SPECIFIC.GENERAL != null)
                {
                    // The overlay auto-enables exactly when the test XML declares REQUIRED_LOCKS.
                    // The assignment goes through the property, so the overlay is applied
                    // immediately.
                    AutoDisabledIfInstrumentLocked = mTest.TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_LOCKS != null;
                }
            }

            if (Instrument != null)
            {
                // These handlers move their work to the UI thread themselves with BeginInvoke.
                Instrument.OnEvent += new EventHandler<IO.ComponentDataEventArgs>(OnDeviceEvent);
                Instrument.OnSampleMonitor += new EventHandler<IO.ComponentDataEventArgs>(OnInstrumentSampleMonitor);
                Instrument.OnSignalData += new EventHandler<IO.ComponentDataEventArgs>(OnInstrumentSignalData);
            }

            if (mAutoDisabledIfInstrumentLocked && mAutoLockIfAnalysisStarts)
            {
                // An analysis found here sets mInstrumentLocked permanently. OnDeviceEvent only
                // shows the overlay and leaves the field unchanged.
                if (this.InstrumentCurrentlyDoesAnalysis)
                    mInstrumentLocked = true;
                SetInstrumentLockedMessageVisible(mInstrumentLocked);
            }

            // A derived control that set mHasTestResult before Initialize gets its result block
            // created here.
            if (mHasTestResult)
            {
                EnsureThatTestResultBlockExists();
            }

            if (UIInitialized != null)
            {
                // Invoke needs a window handle, so one is created even if the control is not shown
                // yet. Subscribers run synchronously on the control's thread.
                if (!IsHandleCreated) CreateHandle();
                Invoke(UIInitialized, new object[] { this, new EventArgs() });
            }
        }
        
        public virtual void Release()
        {
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (IsHandleCreated)
            {
                // The base handler, and so the SizeChanged event, runs later through the message
                // queue. Before the handle exists it is not called at all.
                BeginInvoke(new System.Windows.Forms.MethodInvoker(() => base.OnSizeChanged(e)));
            }
        }

        protected virtual void OnDeviceEvent(object sender, IO.ComponentDataEventArgs e)
        {
            // BeginInvoke needs a handle, so events that arrive before the control has one are
            // dropped.
            if (!IsHandleCreated) return;

            try
            {
                if (mAutoDisabledIfInstrumentLocked && mAutoLockIfAnalysisStarts)
                {
                    // The overlay is recomputed asynchronously on every device event, so the start
                    // and end of an analysis toggle it. The lock field keeps it shown either way.
                    this.BeginInvoke(new SetInstrumentLockedMessageVisibleDelegate(SetInstrumentLockedMessageVisible), new object[] { InstrumentCurrentlyDoesAnalysis || mInstrumentLocked });
                }

                var evntData = e.Data as IO.LCEventData;
                // Payloads that are not LCEventData only refresh the overlay.
                if (evntData == null) return;

                // The event's identifier is built as type plus ":" plus serial. For example, type
                // "A" and serial "1" give "A:1", which must equal ModuleUniqueIdentifier exactly.
                if (DeviceEventModuleUnderTest != null && mTest != null && mTest.ModuleUnderTest != null && mTest.ModuleUnderTest.ModuleUniqueIdentifier == evntData.ModuleType + ":" + evntData.ModuleSerial)
                {
                    this.BeginInvoke(DeviceEventModuleUnderTest, new object[] { sender, evntData });
                }
                else if (DeviceEventModuleOther != null)
                {
                    this.BeginInvoke(DeviceEventModuleOther, new object[] { sender, evntData });
                }
            }
            catch { }
        }

        protected virtual void OnInstrumentSampleMonitor(object sender, IO.ComponentDataEventArgs e)
        {
            if (!IsHandleCreated) return;

            // Payloads of any other type are ignored.
            var sampleMonitorData = e.Data as IO.LCSampleMonitorData;
            if (sampleMonitorData == null) return;

            if (InstrumentSampleMonitor != null)
            {
                this.BeginInvoke(InstrumentSampleMonitor, new object[] { sender, sampleMonitorData });
            }
        }

        protected virtual void OnInstrumentSignalData(object sender, IO.ComponentDataEventArgs e)
        {
            if (!IsHandleCreated) return;

            var signalData = e.Data as IO.LCSignalData;
            if (signalData == null) return;

            if (InstrumentSignalData != null)
            {
                this.BeginInvoke(InstrumentSignalData, new object[] { sender, signalData });
            }
        }

        protected virtual void OnUIReleasing(object sender, EventArgs e)
		{
            // Unsubscribing first stops the automation from re-entering this handler. Direct calls
            // through PerformUIReleasing are stopped by the flag below.
            if (mTest != null) mTest.Automation.Releasing -= OnUIReleasing;
            // A tool calls this itself within the same Releasing event, so only the first call
            // runs.
            if (mUIReleasingDone) return;
            mUIReleasingDone = true;

			if (UIReleasing != null)
			{
                try
                {
                    // Invoke is synchronous, so subscribers finish before run data is stored and
                    // the handlers are detached. Their exceptions are swallowed.
                    if (this.IsHandleCreated && !IsDisposed)
                        this.Invoke(UIReleasing, new object[] { sender, e });
                }
                catch
                {
                }
			}

            try
            {
                // Failures are swallowed so that the instrument handlers are still detached
                // afterwards.
                UpdateLRSFile();
            }
            catch
            {
            }

            if (Instrument != null)
            {
                Instrument.OnEvent -= OnDeviceEvent;
                Instrument.OnSampleMonitor -= OnInstrumentSampleMonitor;
                Instrument.OnSignalData -= OnInstrumentSignalData;
            }
        }

	    /// <summary>
	    /// Lets a host start the releasing sequence directly. It still runs at most once because of
	    /// mUIReleasingDone.
	    /// </summary>
	    public virtual void PerformUIReleasing(object sender, EventArgs e)
	    {
	        OnUIReleasing(sender, e);
	    }
	    
	    protected virtual void OnUIReleased(object sender, EventArgs e)
		{
            // No run-once guard exists here, so each call through PerformUIReleased raises
            // UIReleased again. Exceptions from subscribers are not caught.
            if (mTest != null) mTest.Automation.Released -= OnUIReleased;

			if (UIReleased != null)
			{
                if (this.IsHandleCreated && !IsDisposed)
                    this.Invoke(UIReleased, new object[] { sender, e });
			}
		}

	    public virtual void PerformUIReleased(object sender, EventArgs e)
	    {
	        OnUIReleased(sender, e);
	    }

        // protected methods

        readonly object storeRunDataLock = new object();
        /// <summary>
        /// This checks the field mHasTestResult, not the HasTestResult property. A TestResult
        /// created by the helpers is stored only if the field was set to true.
        /// </summary>
        protected void UpdateLRSFile()
        {
            if (mHasTestResult && this.Test != null && this.Test.TestResult != null && this.Test.Automation != null)
            {
                lock (storeRunDataLock)
                {
                    this.Test.TestResult.SET_STOPTIME = DateTime.Now;
                    // StoreRunData(true) runs on a new thread, but the caller joins it, so this
                    // method blocks until storing ends. The lock serializes concurrent calls.
                    var t = new System.Threading.Thread(() => this.Test.Automation.StoreRunData(true));
                    t.Start();
                    t.Join();
                    t = null;
                }
            }
        }

        public void SetInstrumentLockedMessageVisible(bool showMessage)
        {
            if (this.InvokeRequired)
            {
                // The call is marshalled synchronously, so a worker thread waits until the overlay
                // has been updated.
                this.Invoke(new SetInstrumentLockedMessageVisibleDelegate(SetInstrumentLockedMessageVisible), new object[] { showMessage });
            }
            else
            {
                if (showMessage)
                {
                    if (mInstrumentLockedLabel == null)
                    {
                        // Created once with fixed styling. Docking Fill plus BringToFront makes it
                        // cover every other child.
                        mInstrumentLockedLabel = new System.Windows.Forms.Label();
                        mInstrumentLockedLabel.Parent = this;
                        mInstrumentLockedLabel.BackColor = System.Drawing.Color.GhostWhite;
                        mInstrumentLockedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                        mInstrumentLockedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                        mInstrumentLockedLabel.ForeColor = System.Drawing.Color.LightSteelBlue;
                        mInstrumentLockedLabel.Location = new System.Drawing.Point(0, 0);
                        mInstrumentLockedLabel.Name = "mInstrumentLockedLabel";
                        mInstrumentLockedLabel.Size = new System.Drawing.Size(567, 264);
                        mInstrumentLockedLabel.TabIndex = 5;
                    }
                    // The text is refreshed each time the overlay is shown, which picks up name or
                    // message changes.
                    mInstrumentLockedLabel.Text = InstrumentLockedMessage;
                    mInstrumentLockedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                }

                // Hiding before the label was ever created does nothing.
                if (mInstrumentLockedLabel != null)
                {
                    mInstrumentLockedLabel.Visible = showMessage;
                    mInstrumentLockedLabel.BringToFront();
                }
            }
        }

        /// <summary>
        /// Copies any existing RESULTS and appends a new RESULT as the last entry. For example, two
        /// existing entries become three. The array is then written back to the XML.
        /// </summary>
        protected bool AddTestResultBlock()
        {
            if (mTest == null) return false;

            var newResults = new List<Xml.RESULT>();
            if (mTest.TestXML.RESULTS != null)
            {
                for (int i = 0; i < mTest.TestXML.RESULTS.Length; i++)
                {
                    newResults.Add(mTest.TestXML.RESULTS[i]);
                }
            }

            var newRESULT = new Xml.RESULT();
            newResults.Add(newRESULT);
            mTest.TestXML.RESULTS = newResults.ToArray();

            // The new result is bound to the test XML and the new RESULT. Its status starts as
            // NotSet, and start and stop times are both set to now.
            var newTestResult = new Xml.TESTRESULT(mTest.TestXML, newRESULT);
            if (mTest.ModuleUnderTest != null)
            {
                newTestResult.SET_CONFIGURATION_UNDER_TEST(mTest.ModuleUnderTest.ModuleUniqueIdentifier);
                newTestResult.SET_CONFIGURATION_UNDER_TEST_USERFRIENDLY(mTest.ModuleUnderTest.ModuleLabelName);
            }
            newTestResult.SET_TESTSTATUS = Xml.TESTSTATUS.NotSet;
            newTestResult.SET_STARTTIME = DateTime.Now;
            newTestResult.SET_STOPTIME = DateTime.Now;

            // The result is assigned through reflection. NAMEDVALUES is created around the new
            // RESULT only if that assignment succeeded and none exists yet.
            if (SetPropertyValue(mTest, "TestResult", newTestResult))
            {
                if (mTest.TestResult.NAMEDVALUES == null)
                {
                    SetPropertyValue(mTest.TestResult, "NAMEDVALUES", new Xml.NAMEDVALUES(newRESULT));
                }
            }

            if (TestResultCreated != null)
            {
                TestResultCreated(this, new EventArgs());
            }
            
            // Success depends on whether the test now has a TestResult, not on the reflection
            // call's return value.
            return mTest.TestResult != null;
        }

        /// <summary>
        /// An existing TestResult is reused. Otherwise one is created. The method returns false
        /// when no test is attached.
        /// </summary>
        protected bool EnsureThatTestResultBlockExists()
        {
            if (mTest != null)
            {
                if (mTest.TestResult == null)
                {
                    return AddTestResultBlock();
                }

                return true;
            }
            
            return false;
        }

        protected void StartTest()
        {
            if (mTest != null)
            {
                mTest.TestAutomation.Start();
            }
        }

        protected void FinishTest(Xml.TESTSTATUS testStatus)
        {
            if (mTest != null)
            {
                mTest.TestAutomation.Finish(testStatus);

                // Goes through the property, so IsTest = false is also written back into the test.
                UsedAsTestOrCalibration = false;
            }
        }

        protected bool AddResultValue(string name, string value, string unit)
        {
            // Always marks the value as visible to the user and reduces the result to success or
            // failure.
            return AddResultValue(name, value, unit, true) != null;
        }

        protected Xml.NAMEDVALUE AddResultValue(string name, string value, string unit, bool showToUser)
        {
            if (EnsureThatTestResultBlockExists())
            {
                try
                {
                    // A new entry is added even when the name already exists. Any exception from
                    // Add makes the method return null.
                    var newNamedValue = mTest.TestResult.NAMEDVALUES.Add(name, value, unit);
                    newNamedValue.SHOWTOUSER = showToUser;
                    return newNamedValue;
                }
                catch
                {
                }
            }

            return null;
        }

        protected Xml.NAMEDVALUE AddOrSetResultValue(string name, string value)
        {
            // The unit is an empty string, so updating an existing value also clears its unit.
            return AddOrSetResultValue(name, value, string.Empty, true);
        }

        protected Xml.NAMEDVALUE AddOrSetResultValue(string name, string value, string unit, bool showToUser)
        {
            // The first entry whose name matches exactly is updated in place, and its SHOWTOUSER
            // is left unchanged. For example, an existing "Flow" gets the new value and unit. A
            // missing name is appended through AddResultValue.
            if (Test.TestResult != null
                && Test.TestResult.NAMEDVALUES != null
                && Test.TestResult.NAMEDVALUES.NAMEDVALUE != null)
            {
                foreach (Xml.NAMEDVALUE namedValue in Test.TestResult.NAMEDVALUES.NAMEDVALUE)
                {
                    if (namedValue.NAME == name)
                    {
                        namedValue.SET_VALUE = value;
                        namedValue.SET_UNIT = unit;
                        return namedValue;
                    }
                }
            }
            
            return AddResultValue(name, value, unit, showToUser);
        }

        /// <summary>
        /// Looks a table up by title first and returns a match even if its headers differ. A new
        /// table is created only when columnHeaders is given, so passing null means lookup only. A
        /// null TABLES throws, is caught, and gives null.
        /// </summary>
        protected Xml.TABLE AddOrGetResultTable(string name, List<string> columnHeaders = null, Xml.DISPLAYLEVEL displayLevel = Xml.DISPLAYLEVEL.Standard)
        {
            if (EnsureThatTestResultBlockExists())
            {
                try
                {
                    if (Test.TestResult.TABLES.TABLE != null)
                    {
                        for (int i = 0; i < Test.TestResult.TABLES.TABLE.Length; i++)
                        {
                            var existingTable = Test.TestResult.TABLES.TABLE[i];
                            if (existingTable.TABLETITLE == name)
                            {
                                return existingTable;
                            }
                        }
                    }

                    return columnHeaders == null ? null : Test.TestResult.TABLES.Add(name, columnHeaders, displayLevel);
                }
                catch
                {
                }
            }

            return null;
        }

        protected Xml.ROW AddResultTableRow(Xml.TABLE table, params string[] values)
        {
            if (table == null)
            {
                return null;
            }

            // ROWS is set to an empty array before AddRow is called. The values are copied into a
            // new list. A null table returns null.
            if (table.ROWS == null)
            {
                table.ROWS = new Xml.ROW[0];
            }

            return table.AddRow(new List<string>(values));
        }

        protected bool SetTestComment(string comment)
        {
            // Creates the result block if needed before setting the comment.
            if (EnsureThatTestResultBlockExists())
            {
                try
                {
                    mTest.TestResult.SET_COMMENT = comment;
                    return true;
                }
                catch
                {
                }
            }

            return false;
        }

        protected bool SetPropertyValue(object target, string propertyName, object value)
        {
            if (target != null)
            {
                // Searches public and non-public instance properties. It returns false for a null
                // target or a missing property. It also returns false when SetValue throws, for
                // example when there is no setter or the value has the wrong type.
                var propInfo = target.GetType().GetProperty(propertyName,
                        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (propInfo != null)
                {
                    try
                    {
                        propInfo.SetValue(target, value, null);
                        return true;
                    }
                    catch
                    {
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This and the next three setters change the test's EPTrace settings. They return false
        /// only when no test is attached.
        /// </summary>
        protected bool SetEPTraceLevels(EPTraceLevels value)
        {
            if (Test != null)
            {
                Test.EPTrace.EPTraceLevel = value;
                return true;
            }

            return false;
        }

        protected bool SetEPTraceToDebugOutput(bool value)
        {
            if (Test != null)
            {
                Test.EPTrace.TraceToDebugOutput = value;
                return true;
            }

            return false;
        }

        protected bool SetEPTraceToLogLines(bool value)
        {
            if (Test != null)
            {
                Test.EPTrace.TraceToLogLines = value;
                return true;
            }

            return false;
        }

        protected bool SetEPTraceToTracer(bool value)
        {
            if (Test != null)
            {
                Test.EPTrace.TraceToTracer = value;
                return true;
            }

            return false;
        }

        protected bool EPTraceInstrumentReply(Agilent.LabDeviceToolkit.IO.LCReplyData reply)
        {
            if (Test != null)
            {
                if (reply == null)
                {
                    Test.EPTrace.InstrumentReplyWarning("<none>");
                }
                else
                {
                    if (reply.IsAcceptedCommand)
                    {
                        Test.EPTrace.InstrumentReply(reply.UnParsed);
                    }
                    else
                    {
                        Test.EPTrace.Error(string.Format("Reply: {0} (\"{1}\")", reply.UnParsed, reply.CodeDescription));
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Configures the wait box to watch an instrument event, with a module, event code and
        /// timeout. ShowDialog is queued onto the UI thread, owned by the first open form, and
        /// EndInvoke waits for it. The box is then disposed and the field cleared. The dialog
        /// result is returned.
        /// </summary>
        protected System.Windows.Forms.DialogResult ShowWaitBoxUntilEventOccurs(string text, bool showCancelButton, IO.LC1100Module module, int timeOutMS, int eventCode)
        {
            if (mWaitBox == null) mWaitBox = new WaitBox();

            mWaitBox.Text = text;
            mWaitBox.Instrument = this.Instrument;
            mWaitBox.Module = module;
            mWaitBox.TimeOutMS = timeOutMS;
            mWaitBox.EventCode = eventCode;
            mWaitBox.ShowCancelButton = showCancelButton;

            if (!mWaitBox.IsHandleCreated) mWaitBox.CreateControl();

            System.Windows.Forms.DialogResult dlgRes = System.Windows.Forms.DialogResult.None;

            IAsyncResult asyncResult = this.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                dlgRes = mWaitBox.ShowDialog(System.Windows.Forms.Application.OpenForms[0]);
                mWaitBox.Dispose();
            }));

            this.EndInvoke(asyncResult);

            mWaitBox = null;

            return dlgRes;
        }

        protected void ShowWaitBox(string text, bool showCancelButton)
        {
            // With int.MaxValue as the timeout, the box stays up until hidden or cancelled.
            ShowWaitBox(text, showCancelButton, int.MaxValue);
        }

        protected void ShowWaitBox(string text, bool showCancelButton, int timeOutMS)
        {
            if (mWaitBox == null) mWaitBox = new WaitBox();

            mWaitBox.Text = text;
            // The instance may be reused from an earlier ShowWaitBox, so event-related settings
            // are reset and the box only waits on its timeout.
            mWaitBox.Instrument = null;
            mWaitBox.Module = null;
            mWaitBox.TimeOutMS = timeOutMS;
            mWaitBox.EventCode = 0;
            mWaitBox.ShowCancelButton = showCancelButton;

            // A box that is already shown is hidden first, then shown modelessly again over the
            // first open form.
            if (mWaitBox.IsHandleCreated) mWaitBox.Visible = false;
            mWaitBox.Show(System.Windows.Forms.Application.OpenForms[0]);
        }

        protected void HideWaitBox()
        {
            if (mWaitBox != null)
            {
                // Disposing and nulling the field makes the next ShowWaitBox create a new box.
                mWaitBox.Hide();
                mWaitBox.Visible = false;
                mWaitBox.Dispose();
                mWaitBox = null;
            }
        }

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            // Controls already present are styled now; later ones are styled in the ControlAdded
            // handler. Passing null stops styling new children but does not undo existing styling.
            mVisualStyle = visualStyle;
            if (mVisualStyle != null)
            {
                mVisualStyle.ApplyVisualStyle(this);
            }
        }

        private void LCCustomUIBase_ControlAdded(object sender, System.Windows.Forms.ControlEventArgs e)
        {
            if (mVisualStyle != null)
            {
                mVisualStyle.ApplyVisualStyle(e.Control);
            }
        }

        /// <summary>
        /// Disposes the designer container before the base UserControl cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout defaults, this wires ControlAdded, which keeps the visual style on
        /// dynamically added children, such as the overlay label.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LCCustomUIBase";
            this.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.LCCustomUIBase_ControlAdded);
            this.Size = new System.Drawing.Size(295, 203);
            this.ResumeLayout(false);
        }
    }	
}
