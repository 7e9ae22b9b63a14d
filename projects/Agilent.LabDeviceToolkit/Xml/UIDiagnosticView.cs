using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.Xml
{
    /// <summary>
    /// This class implements the UI for the as run test procedure. It visualizes the procedure steps, the named values and the test comment.
    /// </summary>
    public class UIDiagnosticView : UserControl, IResultObserver, ILdtVisualStyleSupport, IVisibilityAware
    {
        #region private fields
        private TEST mCurrentTestXML;
        private TESTRESULT mCurrentTestResults;
        private DISPLAYLEVEL mDisplayMode;
        private LdtVisualStyle mVisualStyle;
        private ErrorProvider mErrorProvider;
        #endregion        

        #region generated usercontrol code
        private System.ComponentModel.IContainer components;
        internal GroupBox groupProcedure;
        internal GroupBox groupResult;
        internal Panel panelResult;
        internal Panel panelComment;
        internal Label labelComment;
        internal Panel panelResultComment;
        internal Label labelResultComment;
        internal Label labelNoResult;
        internal UIXMLNamedValueView uiNamedValueView;
        internal UIXMLProcedureView uiProcedureView;
        internal Panel panelProcedure;
        internal Panel panelValues;

        /// <summary>
        /// Constructor.
        /// </summary>
        public UIDiagnosticView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Each of these triggers re-splits the width between the procedure panel and the
            // values panel.
            this.Resize += UIDiagnosticView_Resize;
            this.VisibleChanged += UIDiagnosticView_VisibleChanged;
            uiNamedValueView.PropertyChanged += uiNamedValueView_PropertyChanged;
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing && mCurrentTestResults != null)
            {
                mCurrentTestResults.UnregisterResultObserver(this);
                mCurrentTestResults = null;
            }
            base.Dispose(disposing);
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIDiagnosticView));
            this.groupProcedure = new GroupBox();
            this.uiProcedureView = new UIXMLProcedureView();
            this.groupResult = new GroupBox();
            this.panelResult = new Panel();
            this.uiNamedValueView = new UIXMLNamedValueView();
            this.labelNoResult = new Label();
            this.panelComment = new Panel();
            this.labelComment = new Label();
            this.panelResultComment = new Panel();
            this.labelResultComment = new Label();
            this.panelProcedure = new Panel();
            this.panelValues = new Panel();
            this.groupProcedure.SuspendLayout();
            this.groupResult.SuspendLayout();
            this.panelResult.SuspendLayout();
            this.panelComment.SuspendLayout();
            this.panelResultComment.SuspendLayout();
            this.panelProcedure.SuspendLayout();
            this.panelValues.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupProcedure
            // 
            resources.ApplyResources(this.groupProcedure, "groupProcedure");
            this.groupProcedure.Controls.Add(this.uiProcedureView);
            this.groupProcedure.ForeColor = SystemColors.ControlText;
            this.groupProcedure.Name = "groupProcedure";
            this.groupProcedure.TabStop = false;
            // 
            // uiProcedureView
            // 
            resources.ApplyResources(this.uiProcedureView, "uiProcedureView");
            this.uiProcedureView.Name = "uiProcedureView";
            this.uiProcedureView.ProcedureGridFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            // 
            // groupResult
            // 
            this.groupResult.Controls.Add(this.panelResult);
            this.groupResult.Controls.Add(this.panelComment);
            resources.ApplyResources(this.groupResult, "groupResult");
            this.groupResult.ForeColor = SystemColors.ControlText;
            this.groupResult.Name = "groupResult";
            this.groupResult.TabStop = false;
            // 
            // panelResult
            // 
            this.panelResult.Controls.Add(this.uiNamedValueView);
            this.panelResult.Controls.Add(this.labelNoResult);
            resources.ApplyResources(this.panelResult, "panelResult");
            this.panelResult.Name = "panelResult";
            // 
            // uiNamedValueView
            // 
            resources.ApplyResources(this.uiNamedValueView, "uiNamedValueView");
            this.uiNamedValueView.Name = "uiNamedValueView";
            this.uiNamedValueView.NVGridCellInvalidColor = Color.Red;
            this.uiNamedValueView.NVGridCellValidColor = Color.Green;
            this.uiNamedValueView.NVGridCellValidSpecifiedColor = Color.Black;
            // 
            // labelNoResult
            // 
            resources.ApplyResources(this.labelNoResult, "labelNoResult");
            this.labelNoResult.ForeColor = Color.White;
            this.labelNoResult.Name = "labelNoResult";
            // 
            // panelComment
            // 
            this.panelComment.Controls.Add(this.labelComment);
            this.panelComment.Controls.Add(this.panelResultComment);
            resources.ApplyResources(this.panelComment, "panelComment");
            this.panelComment.Name = "panelComment";
            // 
            // labelComment
            // 
            resources.ApplyResources(this.labelComment, "labelComment");
            this.labelComment.Name = "labelComment";
            // 
            // panelResultComment
            // 
            this.panelResultComment.Controls.Add(this.labelResultComment);
            resources.ApplyResources(this.panelResultComment, "panelResultComment");
            this.panelResultComment.Name = "panelResultComment";
            // 
            // labelResultComment
            // 
            resources.ApplyResources(this.labelResultComment, "labelResultComment");
            this.labelResultComment.Name = "labelResultComment";
            // 
            // panelProcedure
            // 
            this.panelProcedure.Controls.Add(this.groupProcedure);
            resources.ApplyResources(this.panelProcedure, "panelProcedure");
            this.panelProcedure.Name = "panelProcedure";
            // 
            // panelValues
            // 
            resources.ApplyResources(this.panelValues, "panelValues");
            this.panelValues.Controls.Add(this.groupResult);
            this.panelValues.Name = "panelValues";
            // 
            // UIDiagnosticView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelValues);
            this.Controls.Add(this.panelProcedure);
            this.Name = "UIDiagnosticView";
            this.groupProcedure.ResumeLayout(false);
            this.groupResult.ResumeLayout(false);
            this.panelResult.ResumeLayout(false);
            this.panelComment.ResumeLayout(false);
            this.panelResultComment.ResumeLayout(false);
            this.panelProcedure.ResumeLayout(false);
            this.panelProcedure.PerformLayout();
            this.panelValues.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region event handler
        private void UIDiagnosticView_VisibleChanged(object sender, EventArgs e)
        {
            // Sizes are taken from the live control width, so the layout is only recalculated when
            // the control becomes visible.
            if (Visible)
            {
                CalculateUIComponentsSize();
            }
        }
        #endregion

        #region public member
        /// <summary>Set the DISPLAYLEVEL which is used to display the named values. Important: Set this property before loading result data by calling Initialize().</summary>
        public DISPLAYLEVEL DisplayMode
        {
            // Only read by Initialize in run mode, so setting it afterwards has no effect until
            // the next Initialize.
            set
            {
                mDisplayMode = value;
            }
        }

        /// <summary>Set the current visibility level.</summary>
        public int VisibilityLevel
        {
            set
            {
                if (uiNamedValueView != null)
                {
                    uiNamedValueView.VisibilityLevel = value;
                }
            }
        }

        /// <summary>
        /// This method initializes all sub views of the control and enables the automatic test observation. This method must be called from an event handler of a NextStepMessageBox.
        /// </summary>
        /// <param name="testXML">XML data of the whole test.</param>
        /// <param name="testResults">XML data of the currently performed test.</param>
        /// <param name="testProcedure">TestProcedure which is executed by a NextStepMessageBox.</param>
        public void Initialize(TEST testXML, TESTRESULT testResults, TestProcedure testProcedure)
        {
            // Callers run on the test thread, so the call is marshalled to the UI thread. If the
            // control is disposed or has no handle yet, the call is dropped without an error.
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action<TEST, TESTRESULT, TestProcedure>(Initialize), testXML, testResults, testProcedure);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
            }
            else
            {
                RESULT currentResult = null;
                if (testResults != null)
                {
                    // The last result is the one the current run is writing to. With no results,
                    // the views are set up without result data.
                    if (testResults.Count() > 0)
                    {
                        currentResult = testResults.Last();
                    }
                }
                Initialize(testXML, currentResult, true, testProcedure, testResults);
            }
        }

        /// <summary>This method initializes all sub views of the control by index.</summary>
        /// <param name="testXML">XML data of the whole test.</param>
        /// <param name="resultIndex">Index number of the result.</param>
        public void Initialize(TEST testXML, int resultIndex)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action<TEST, int>(Initialize), testXML, resultIndex);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
            }
            else
            {
                RESULT currentResult = null;
                if (testXML != null)
                {
                    if (testXML.RESULTS != null)
                    {
                        // A negative index is not checked here and would throw. An index past the
                        // end shows the test without a result.
                        if (resultIndex < testXML.RESULTS.Length)
                        {
                            currentResult = testXML.RESULTS[resultIndex];
                        }
                    }
                }
                Initialize(testXML, currentResult, false, null, null);
            }
        }

        /// <summary>Reset the control to original state.</summary>
        public void Reset()
        {
            // Order: sub-views are cleared first, and the observer is unregistered last, so a
            // later Initialize does not register twice.
            Debug.WriteLine("UIDiagnosticView.Reset() START");

            uiProcedureView.Reset();
            panelProcedure.Width = 0;
            panelComment.Visible = false;

            uiNamedValueView.Reset();
            uiNamedValueView.Height = 0;
            panelResult.Visible = false;
            panelResultComment.Visible = false;
            if (mErrorProvider != null)
            {
                mErrorProvider.Clear();
            }
            panelResultComment.Width = 132;
            labelResultComment.Visible = true;

            mCurrentTestXML = null;

            if (mCurrentTestResults != null)
            {
                // Without this, the old result set would keep calling into this control and keep
                // it reachable.
                mCurrentTestResults.UnregisterResultObserver(this);
                mCurrentTestResults = null;
            }

            Debug.WriteLine("UIDiagnosticView.Reset() END");
        }
        #endregion

        #region IResultObserver interface
        void IResultObserver.LimitAdded(object limit)
        {
            //Not handled in this control
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="namedValue">settings of the named value.</param>
        public void NamedValueAdded(NAMEDVALUE namedValue)
        {

        }

        void IResultObserver.NamedValueAdded(NAMEDVALUE namedValue)
        {
            this.NamedValueAdded(namedValue);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="namedValue">settings of the named value.</param>
        public void NamedValueChanged(NAMEDVALUE namedValue)
        {

        }

        void IResultObserver.NamedValueChanged(NAMEDVALUE namedValue)
        {
            this.NamedValueChanged(namedValue);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="signal">settings of the signal.</param>
        public void SignalChanged(SIGNAL signal)
        {

        }

        void IResultObserver.SignalChanged(SIGNAL signal)
        {
            this.SignalChanged(signal);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="sigColl">settings of the signal collection.</param>
        public void SignalCollectionAdded(SIGNALCOLLECTION sigColl)
        {

        }

        void IResultObserver.SignalCollectionAdded(SIGNALCOLLECTION sigColl)
        {
            this.SignalCollectionAdded(sigColl);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="sigColl">settings of the signal collection.</param>
        /// <param name="signal">settings of the signal.</param>
        public void SignalCollectionSignalAdded(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {

        }

        void IResultObserver.SignalCollectionSignalAdded(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
            this.SignalCollectionSignalAdded(sigColl, signal);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="table">settings of the table.</param>
        /// <param name="row">settings of the table row.</param>
        /// <param name="cell">settings of the table cell.</param>
        public void TablesCellChanged(TABLE table, ROW row, CELL cell)
        {

        }

        void IResultObserver.TablesCellChanged(TABLE table, ROW row, CELL cell)
        {
            this.TablesCellChanged(table, row, cell);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="table">settings of the table.</param>
        /// <param name="row">settings of the table row.</param>
        public void TablesRowAdded(TABLE table, ROW row)
        {

        }

        void IResultObserver.TablesRowAdded(TABLE table, ROW row)
        {
            this.TablesRowAdded(table, row);
        }

        /// <summary>This method is called automatically when an xml file is loaded and the test comment has been changed.</summary>
        /// <param name="newComment">New comment text.</param>
        /// <param name="oldComment">Old comment text.</param>
        public void TestCommentChanged(string newComment, string oldComment)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action<string, string>(TestCommentChanged), newComment, oldComment);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(newComment))
                {
                    labelComment.Text = Strings.EmptyString;
                    panelComment.Visible = false;
                }
                else
                {
                    labelComment.Text = newComment;
                    // A fixed height of 40 pixels shows about two lines. Longer comments are cut
                    // off.
                    panelComment.Height = 40;
                    panelComment.Visible = true;
                }

                // Whether the comment is visible changes the width that the procedure panel may
                // take.
                CalculateUIComponentsSize();
            }
        }

        void IResultObserver.TestCommentChanged(string newComment, string oldComment)
        {
            this.TestCommentChanged(newComment, oldComment);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="newID">Current environment ID of the test comment.</param>
        /// <param name="oldID">Old environment ID.</param>
        public void TestEnvironmentIDChanged(string newID, string oldID)
        {

        }

        void IResultObserver.TestEnvironmentIDChanged(string newID, string oldID)
        {
            this.TestEnvironmentIDChanged(newID, oldID);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="progress">PROGRESS value to update.</param>
        public void TestProgressChanged(PROGRESS progress)
        {

        }

        void IResultObserver.TestProgressChanged(PROGRESS progress)
        {
            this.TestProgressChanged(progress);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="newTime">New start time value in DateTime format.</param>
        /// <param name="oldTime">Old start time value in DateTime format.</param>
        public void TestStartTimeChanged(DateTime newTime, DateTime oldTime)
        {

        }

        void IResultObserver.TestStartTimeChanged(DateTime newTime, DateTime oldTime)
        {
            this.TestStartTimeChanged(newTime, oldTime);
        }

        /// <summary>This method is called when the test status has been changed.</summary>
        /// <param name="newState">New status of the test (pass, fail, null value is also allowed)</param>
        /// <param name="oldState">Previous status.</param>
        public void TestStatusChanged(TESTSTATUS newState, TESTSTATUS oldState)
        {
            Debug.WriteLine("TestStatusChanged(): New state " + newState.ToString());
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action<TESTSTATUS, TESTSTATUS>(TestStatusChanged), newState, oldState);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
            }
            else
            {
                // For a system abort, the text is replaced by an error icon whose tooltip holds
                // the test comment, and the panel narrows to 40 pixels to fit the icon.
                if (newState == TESTSTATUS.AbortedbySystem)
                {
                    // The ErrorProvider and its icon are created on first use and then reused for
                    // later aborts.
                    if (mErrorProvider == null)
                    {
                        mErrorProvider = new ErrorProvider();                       

                        // load icon
                        Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Agilent.LabDeviceToolkit.Xml.Resources.AbortedBySystem.ico");
                        mErrorProvider.Icon = new Icon(s);
                    }

                    mErrorProvider.SetError(panelResultComment, labelComment.Text);
                    panelResultComment.Width = 40;
                    // The negative padding moves the icon left to centre it in the panel. Example:
                    // with a 40-pixel panel and a 16-pixel icon the padding is -(40+16)/2 = -28.
                    mErrorProvider.SetIconPadding(panelResultComment, -((panelResultComment.Width + mErrorProvider.Icon.Width) / 2));
                    labelResultComment.Visible = false;
                }
                else
                {
                    if (mErrorProvider != null)
                    {
                        mErrorProvider.Clear();
                    }
                    // 132 pixels restores the width that the status label needs.
                    panelResultComment.Width = 132;
                    labelResultComment.Visible = true;
                }

                CalculateUIComponentsSize();
            }
        }

        void IResultObserver.TestStatusChanged(TESTSTATUS newState, TESTSTATUS oldState)
        {
            this.TestStatusChanged(newState, oldState);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="newTime">New stop time value in DateTime format.</param>
        /// <param name="oldTime">Old stop time value in DateTime format.</param>
        public void TestStopTimeChanged(DateTime newTime, DateTime oldTime)
        {

        }

        void IResultObserver.TestStopTimeChanged(DateTime newTime, DateTime oldTime)
        {
            this.TestStopTimeChanged(newTime, oldTime);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="confDescription">New test configuration.</param>
        public void TestConfigurationChanged(string confDescription)
        {

        }

        void IResultObserver.TestConfigurationChanged(string confDescription)
        {
            this.TestConfigurationChanged(confDescription);
        }

        /// <summary>Not used, defined by IResultObserver interface.</summary>
        /// <param name="newTimeLabel">New approximate time label.</param>
        public void TestApproximateTimeChanged(string newTimeLabel)
        {

        }

        void IResultObserver.TestApproximateTimeChanged(string newTimeLabel)
        {
            this.TestApproximateTimeChanged(newTimeLabel);
        }

        public void SignalCollectionSignalChanged(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {

        }

        void IResultObserver.SignalCollectionSignalChanged(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
            this.SignalCollectionSignalChanged(sigColl, signal);
        }

        public void SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION sigColl)
        {

        }

        void IResultObserver.SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION sigColl)
        {
            this.SignalCollectionsGraphScaleChanged(sigColl);
        }

        public void SignalGraphScaleChanged(SIGNAL signal)
        {

        }

        void IResultObserver.SignalGraphScaleChanged(SIGNAL signal)
        {
            this.SignalGraphScaleChanged(signal);
        }
        #endregion

        #region private member
        private void uiNamedValueView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CalculateUIComponentsSize();
        }

        private void UIDiagnosticView_Resize(object sender, EventArgs e)
        {
            CalculateUIComponentsSize();
        }

        /// <summary>
        /// This method optimizes the space usage of the procedure and comment view.
        /// </summary>
        private void CalculateUIComponentsSize()
        {
            // This runs before the thread check, so it can also execute on a non-UI thread.
            panelProcedure.Width = 0;

            Debug.WriteLine("CalculateUIComponentsSize()");

            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action(CalculateUIComponentsSize));
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
            }
            else
            {
                if (uiProcedureView.HasDataToShow)
                {
                    if (uiNamedValueView.HasDataToShow || labelComment.Visible)
                    {
                        // The procedure gets at most half the width and gives up more space when
                        // the values or the comment need it. It never gets less than its own
                        // preferred width plus padding. Example: Width 800, values 500, procedure
                        // 250 gives min(400, 300) = 300, then max(300, 250 + padding).
                        int optimizedWidth = this.Width / 2;

                        if (labelComment.Visible)
                        {
                            optimizedWidth = Math.Min(optimizedWidth, this.Width - Math.Max(uiNamedValueView.PreferedWidth, labelComment.PreferredWidth));
                        }
                        else
                        {
                            optimizedWidth = Math.Min(optimizedWidth, this.Width - uiNamedValueView.PreferedWidth);
                        }

                        panelProcedure.Width = Math.Max(optimizedWidth, uiProcedureView.PreferedWidth + panelProcedure.Padding.Horizontal);
                    }
                    else
                    {
                        // With nothing else to show, the procedure takes the full width.
                        panelProcedure.Width = this.Width;
                    }
                }
                else
                {
                    panelProcedure.Width = 0;
                }

                if (uiNamedValueView.HasDataToShow)
                {
                    // Once data arrives, the "no result" label stays hidden until the next
                    // Initialize sets it back to visible.
                    labelNoResult.Visible = false;
                }
            }
        }

        /// <summary>
        /// This method initializes all sub views of the control and enables the automatic test observation (if runMode = true).
        /// </summary>
        /// <param name="testXML">XML data of the whole test.</param>
        /// <param name="result">XML data of one test result (or a new result also).</param>
        /// <param name="runMode">Indicates if the open result element of testResults is a new one (true).</param>
        /// <param name="testProcedure">Reference to an object of class TestProcedure when a Message Box is used.</param>
        /// <param name="testResults">Reference to an object of class TESTRESULT. The newest result element is ignored.</param>
        internal void Initialize(TEST testXML, RESULT result, bool runMode, TestProcedure testProcedure, TESTRESULT testResults)
        {
            // Reset also unregisters the previous result set, so this control observes at most one
            // at a time.
            Reset();

            // Only run mode observes live changes. View mode shows a fixed result and does not
            // register.
            if (runMode)
            {
                mCurrentTestXML = testXML;
                mCurrentTestResults = testResults;

                if (mCurrentTestResults != null)
                {
                    mCurrentTestResults.RegisterResultObserver(this);
                }
            }

            uiProcedureView.Initialize(testXML, result, runMode, testProcedure, testResults);

            string commentText = null;
            // In run mode the comment comes from the result collection, and in view mode from the
            // single selected result.
            if (runMode)
            {
                if (testResults != null)
                {
                    commentText = testResults.COMMENT;
                }
            }
            else
            {
                if (result != null)
                {
                    commentText = result.COMMENT;
                }
            }
            if (string.IsNullOrEmpty(commentText))
            {
                labelComment.Text = Strings.EmptyString;
                panelComment.Visible = false;
            }
            else
            {
                labelComment.Text = commentText;
                panelComment.Height = 40;
                panelComment.Visible = true;
            }

            labelNoResult.Visible = true;

            // In view mode the display level is left as the named value view already has it.
            if (runMode)
            {
                uiNamedValueView.DisplayMode = mDisplayMode;
            }

            // Call method after setting the display mode to automatically update the number of shown named values
            uiNamedValueView.Initialize(testXML, result, runMode, testResults);

            // The named value view matches the procedure view's height, which must already be set
            // by the procedure view's Initialize call above.
            uiNamedValueView.Height = uiProcedureView.Height;
            uiNamedValueView.Visible = uiNamedValueView.HasDataToShow;
            panelResult.Visible = true;
            panelResultComment.Visible = true;            

            if (result != null)
            {
                // This applies the stored status as a change, so an aborted result shows the abort
                // icon right away. NotSet stands in for the previous state.
                TestStatusChanged(result.TESTSTATUS, TESTSTATUS.NotSet);
            }

            CalculateUIComponentsSize();
        }

        /// <summary>
        /// Applies the visual style to the controls and their child controls.
        /// </summary>
        /// <param name="visualStyle">Visual style object.</param>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            mVisualStyle = visualStyle;

            if (mVisualStyle != null)
            {
                // Transparent means the style sets no background, so the designer colours are left
                // as they are.
                if (mVisualStyle.TestResult.BackColor != Color.Transparent)
                {
                    panelProcedure.BackColor = mVisualStyle.TestResult.BackColor;
                    groupProcedure.BackColor = mVisualStyle.TestResult.BackColor;
                    panelValues.BackColor = mVisualStyle.TestResult.BackColor;
                    panelResult.BackColor = mVisualStyle.TestResult.BackColor;
                    groupResult.BackColor = mVisualStyle.TestResult.BackColor;
                }

                uiProcedureView.ApplyVisualStyle(mVisualStyle);
                uiNamedValueView.ApplyVisualStyle(mVisualStyle);
                CalculateUIComponentsSize();
            }
        }
        #endregion        
    }
}
