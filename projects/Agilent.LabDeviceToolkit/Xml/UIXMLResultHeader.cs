/*
 * Shows a header for one test in a Windows Forms control. It has a two-column grid of items such
 * as test name, module, approximate time, status and start/stop times, a description grid beside
 * it, and a progress bar that appears while a run reports progress. The public Initialize
 * overloads fill the grids in one of two ways. For a live run, the control registers itself as an
 * observer on the test's result collection; for a stored result picked by index, it does not
 * register. Later observer callbacks, which may arrive on another thread, are marshalled to the UI
 * thread and update the status row, progress bar, module row and approximate-time row in place.
 * Row positions shift with the mode, so a shared offset field tracks them; Reset clears everything
 * and unregisters the observer, and every Initialize begins with it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Globalization;

namespace Agilent.LabDeviceToolkit.Xml
{
    /// <summary>
    /// Binds two DataTables to two read-only grids and updates them from IResultObserver callbacks;
    /// ApplyVisualStyle lets a visual style replace the default colors and fonts.
    /// </summary>
    public class UIXMLResultHeader : UserControl, IResultObserver, Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.ILdtVisualStyleSupport
    {

        /// <summary>
        /// Set only by a run-mode Initialize; cleared by Reset.
        /// </summary>
        private TEST mCurrentTestXML;
        /// <summary>
        /// Result collection this control is registered with as an observer in run mode.
        /// Registration happens only after Reset has unregistered the previous one, and Dispose
        /// unregisters too, so at most one registration is held at a time.
        /// </summary>
        private TESTRESULT mCurrentTestResults;
        /// <summary>
        /// Shift of the status row from its base index 2 in the specification table, and of the
        /// approximate-time row from index 1. Run mode without module: rows are name, time, status,
        /// so the offset is 0 and status is at 2. Run mode with module: name, module, time, status,
        /// so the offset is 1 and status is at 3. History mode subtracts 1 for the missing time
        /// row, giving -1 (status at 1), or 0 with a module row (status at 2).
        /// </summary>
        private int mRowOffset = 0;

        /// <summary>
        /// Bold font for the item column of the specification grid and, through SetTestStatusLabel,
        /// for the status value cell. Replacing it later changes only status cells styled
        /// afterwards; the column style set in the constructor keeps the font it received then.
        /// </summary>
        private System.Drawing.Font mSpecificationGridFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
        Convert.ToByte((object)0, CultureInfo.InvariantCulture));
        /// <summary>
        /// Bold font for the item column of the description grid; it reaches the column style only
        /// in the constructor.
        /// </summary>
        private System.Drawing.Font mDescriptionGridFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
        Convert.ToByte((object)0, CultureInfo.InvariantCulture));
        /// <summary>
        /// Status value colors chosen by SetTestStatusLabel. The abort color serves both aborted
        /// states, and the default color serves the not-set state. ApplyVisualStyle overwrites all
        /// six, and a change shows only on status cells styled after it.
        /// </summary>
        private Color mSpecificationGridForeColorAbort = Color.Orange;
        private Color mSpecificationGridForeColorFailed = Color.Red;
        private Color mSpecificationGridForeColorDefault = Color.Black;
        private Color mSpecificationGridForeColorPassed = Color.Green;
        private Color mSpecificationGridForeColorRunning = Color.Black;
        private Color mSpecificationGridForeColorDone = Color.Green;

        /// <summary>
        /// Item/value tables bound to gridSpec and gridDesc. The code reads and writes gridSpec
        /// rows by the same indexes as the table rows, so the two must stay in step.
        /// </summary>
        private DataTable mTestSpecificationTable;
        private DataTable mTestDescriptionTable;

        /// <summary>
        /// Last style passed to ApplyVisualStyle; GroupBox1_Paint reads it to choose its fill
        /// color.
        /// </summary>
        private LdtVisualStyle mVisualStyle = null;

        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.Panel panelFill;
        internal System.Windows.Forms.Panel panelLeft;
        internal System.Windows.Forms.DataGridView gridSpec;
        internal System.Windows.Forms.DataGridView gridDesc;
        internal System.Windows.Forms.GroupBox GroupBox1;
        internal System.Windows.Forms.Panel panelRight;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.ProgressBar progressTest;

        public UIXMLResultHeader()
        {

            // This call is required by the Windows Form Designer.
            InitializeComponent();

            //1.) Create new empty tables

            mTestSpecificationTable = NewTestSpecificationTable();
            // Binding lets the grid generate its columns from the table's Item and Value columns;
            // the indexes 0 and 1 used below assume one grid column per table column.
            gridSpec.DataSource = mTestSpecificationTable;
            // Header text is copied from the localized captions, although the designer hides
            // column headers on both grids.
            CopyTableHeaders(mTestSpecificationTable, gridSpec);
            gridSpec.Columns[0].DefaultCellStyle.Font = mSpecificationGridFont;
            // The value column takes the width left over by the item column.
            gridSpec.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            mTestDescriptionTable = NewTestDescriptionTable();
            gridDesc.DataSource = mTestDescriptionTable;
            CopyTableHeaders(mTestDescriptionTable, gridDesc);
            gridDesc.Columns[0].DefaultCellStyle.Font = mDescriptionGridFont;
            gridDesc.Columns[1].Width = 320;
            gridDesc.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Rows grow to fit wrapped description text; gridDesc wraps its cells, gridSpec does
            // not.
            gridDesc.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
        }

        /// <summary>
        /// Builds the empty specification table: two string columns, Item and Value, with localized
        /// captions. The order in which Initialize adds rows defines the layout that mRowOffset
        /// tracks.
        /// </summary>
        private static DataTable NewTestSpecificationTable()
        {
            DataTable table = new DataTable("Test Specification");
            table.Locale = System.Globalization.CultureInfo.CurrentUICulture;
            table.Columns.Add("Item").Caption = Strings.Item;
            table.Columns.Add("Value").Caption = Strings.Value;
            return table;
        }
        /// <summary>
        /// Same two-column layout as the specification table; Initialize fills it with the single
        /// description row.
        /// </summary>
        private static DataTable NewTestDescriptionTable()
        {
            DataTable table = new DataTable("Test Description");
            table.Locale = System.Globalization.CultureInfo.CurrentUICulture;
            table.Columns.Add("Item").Caption = Strings.Item;
            table.Columns.Add("Value").Caption = Strings.Value;
            return table;
        }

        /// <summary>
        /// Copies each table column's caption to the grid column at the same position. Does nothing
        /// when either argument is null or the grid has more columns than the table.
        /// </summary>
        private static void CopyTableHeaders(DataTable dataTable, DataGridView dataGridView)
        {
            if (dataTable != null && dataGridView != null)
            {
                if (dataGridView.Columns.Count <= dataTable.Columns.Count)
                {
                    for (int i = 0; i <= dataTable.Columns.Count - 1; i++)
                    {
                        dataGridView.Columns[i].HeaderText = dataTable.Columns[i].Caption;
                    }
                }
            }
        }

        #region Public properties

        /// <summary>
        /// The font properties only swap the fields; see the fields for which cells pick up a new
        /// value.
        /// </summary>
        public System.Drawing.Font SpecificationGridFont
        {
            get
            {
                return mSpecificationGridFont;
            }
            set
            {
                mSpecificationGridFont = value;
            }
        }
        public System.Drawing.Font DescriptionGridFont
        {
            get
            {
                return mDescriptionGridFont;
            }
            set
            {
                mDescriptionGridFont = value;
            }
        }
        /// <summary>
        /// The color properties only swap the fields; a status cell already drawn keeps its color
        /// until SetTestStatusLabel runs again.
        /// </summary>
        public Color SpecificationGridForeColorFailed
        {
            get
            {
                return mSpecificationGridForeColorFailed;
            }
            set
            {
                mSpecificationGridForeColorFailed = value;
            }
        }
        public Color SpecificationGridForeColorAbort
        {
            get
            {
                return mSpecificationGridForeColorAbort;
            }
            set
            {
                mSpecificationGridForeColorAbort = value;
            }
        }
        public Color SpecificationGridForeColorDefault
        {
            get
            {
                return mSpecificationGridForeColorDefault;
            }
            set
            {
                mSpecificationGridForeColorDefault = value;
            }
        }
        public Color SpecificationGridForeColorDone
        {
            get
            {
                return mSpecificationGridForeColorDone;
            }
            set
            {
                mSpecificationGridForeColorDone = value;
            }
        }
        public Color SpecificationGridForeColorPassed
        {
            get
            {
                return mSpecificationGridForeColorPassed;
            }
            set
            {
                mSpecificationGridForeColorPassed = value;
            }
        }
        public Color SpecificationGridForeColorRunning
        {
            get
            {
                return mSpecificationGridForeColorRunning;
            }
            set
            {
                mSpecificationGridForeColorRunning = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Live-run entry point: shows the newest result of testResults and subscribes to the
        /// collection, so later status, progress, configuration and time changes reach this
        /// control. With a null or empty collection, the status row shows the not-set text.
        /// </summary>
        public void Initialize(TEST testXML, TESTRESULT testResults)
        {

            // Since this method gets called from test UI for the current tests status this  gets also called from the status thread.
            // Using BeginInvoke here can cause problems for example when access the fields of the TEST object at the same time as the test
            // thread might get wrong values or overwrites the properties of the TEST object. Thats's why i've changed the thread safety
            // check for this method to Invoke.
            if (this.InvokeRequired)
            {
                try
                {
                    // Invoke blocks the caller until the UI thread has run Initialize. The two
                    // caught exceptions occur when the control is disposed or has no handle yet;
                    // they are swallowed, so the call then does nothing.
                    this.Invoke(new ThreadSafeDelegates.InitializeCallRunMode2(Initialize), new object[] { testXML, testResults });
                }
                catch (System.ObjectDisposedException)
                {
                }
                catch (System.InvalidOperationException)
                {
                }
                return;
            }
            RESULT result = null;
            if (testResults != null && testResults.Count() > 0)
            {
                // The newest entry of the collection is taken as the current result.
                result = testResults.Last();
            }
            Initialize(testXML, result, true, testResults);
        }
        /// <summary>
        /// History entry point: shows the stored result at resultIndex from testXML.RESULTS without
        /// subscribing to anything. When RESULTS is missing or the index is at or past its end, the
        /// test is shown with the not-set status. A stored result adds start and stop times instead
        /// of the approximate time and the progress bar.
        /// </summary>
        public void Initialize(TEST testXML, int resultIndex)
        {

            // This is thread safe because it's just called from the test ui and once initially from the single test control
            // to display the current status of the test
            if (this.InvokeRequired)
            {
                try
                {
                    // Same synchronous marshalling as the run-mode overload; failures from a
                    // disposed or handle-less control are ignored.
                    this.Invoke(new Action<TEST, int>(Initialize), new object[] { testXML, resultIndex });
                }
                catch (System.ObjectDisposedException)
                {
                }
                catch (System.InvalidOperationException)
                {
                }
                return;
            }
            RESULT result = null;
            if (testXML != null && testXML.RESULTS != null && resultIndex < testXML.RESULTS.Length)
            {
                result = testXML.RESULTS[resultIndex];
            }
            Initialize(testXML, result, false, null);
        }
        /// <summary>
        /// Returns the control to its blank state. It empties both tables, and the grids follow
        /// through binding. It also hides the progress bar, drops the observer registration and
        /// sets the row offset back to 0, which Initialize needs as its starting value.
        /// </summary>
        public void Reset()
        {
            if (mTestDescriptionTable != null)
                mTestDescriptionTable.Clear();
            if (mTestSpecificationTable != null)
                mTestSpecificationTable.Clear();
            SetProgressVisibleState(false);
            mCurrentTestXML = null;
            if (mCurrentTestResults != null)
            {
                // Unregistering before clearing the field stops the old collection from calling
                // into this control after it shows another test.
                mCurrentTestResults.UnregisterResultObserver(this);
                mCurrentTestResults = null;
            }
            mRowOffset = 0;
        }

        /// <summary>
        /// Limits are not shown in the header, so this notification is ignored.
        /// </summary>
        void IResultObserver.LimitAdded(object limit)
        {
        }
        public void NamedValueAdded(NAMEDVALUE namedValue)
        {
        }

        /// <summary>
        /// Each explicit interface member forwards to the public method of the same name. Status,
        /// progress, configuration and approximate-time changes update the header; the others, like
        /// this one, do nothing here.
        /// </summary>
        void IResultObserver.NamedValueAdded(NAMEDVALUE namedValue)
        {
            NamedValueAdded(namedValue);
        }

        public void NamedValueChanged(NAMEDVALUE namedValue)
        {
        }

        void IResultObserver.NamedValueChanged(NAMEDVALUE namedValue)
        {
            NamedValueChanged(namedValue);
        }

        public void TestCommentChanged(string newComment, string oldComment)
        {
        }

        void IResultObserver.TestCommentChanged(string newComment, string oldComment)
        {
            TestCommentChanged(newComment, oldComment);
        }

        public void TestEnvironmentIDChanged(string newID, string oldID)
        {
        }

        void IResultObserver.TestEnvironmentIDChanged(string newID, string oldID)
        {
            TestEnvironmentIDChanged(newID, oldID);
        }

        public void TestStartTimeChanged(DateTime newTime, DateTime oldTime)
        {
        }

        void IResultObserver.TestStartTimeChanged(DateTime newTime, DateTime oldTime)
        {
            TestStartTimeChanged(newTime, oldTime);
        }

        /// <summary>
        /// Updates the existing status row in place; SetTestStatusLabel marshals to the UI thread
        /// and returns without change when that row does not exist.
        /// </summary>
        public void TestStatusChanged(TESTSTATUS newState, TESTSTATUS oldState)
        {
            SetTestStatusLabel(newState);
        }

        void IResultObserver.TestStatusChanged(TESTSTATUS newState, TESTSTATUS oldState)
        {
            TestStatusChanged(newState, oldState);
        }

        public void TestStopTimeChanged(DateTime newTime, DateTime oldTime)
        {
        }

        void IResultObserver.TestStopTimeChanged(DateTime newTime, DateTime oldTime)
        {
            TestStopTimeChanged(newTime, oldTime);
        }

        /// <summary>
        /// Passes the progress record to SetProgress, which shows the bar and clamps the value.
        /// </summary>
        public void TestProgressChanged(PROGRESS progress)
        {
            SetProgress(progress);
        }

        void IResultObserver.TestProgressChanged(PROGRESS progress)
        {
            TestProgressChanged(progress);
        }

        public void SignalChanged(SIGNAL signal)
        {
        }

        void IResultObserver.SignalChanged(SIGNAL signal)
        {
            SignalChanged(signal);
        }
        public void SignalCollectionAdded(SIGNALCOLLECTION sigColl)
        {
        }

        void IResultObserver.SignalCollectionAdded(SIGNALCOLLECTION sigColl)
        {
            SignalCollectionAdded(sigColl);
        }

        public void SignalCollectionSignalAdded(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
        }

        void IResultObserver.SignalCollectionSignalAdded(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
            SignalCollectionSignalAdded(sigColl, signal);
        }


        public void TablesCellChanged(TABLE table, ROW row, CELL cell)
        {
        }

        void IResultObserver.TablesCellChanged(TABLE table, ROW row, CELL cell)
        {
            TablesCellChanged(table, row, cell);
        }

        public void TablesRowAdded(TABLE table, ROW row)
        {
        }

        void IResultObserver.TablesRowAdded(TABLE table, ROW row)
        {
            TablesRowAdded(table, row);
        }

        /// <summary>
        /// Rewrites the module row when the configuration under test changes. The newest result's
        /// user-friendly name is appended only when that result's configuration string equals
        /// confDescription. For example, "X" with friendly name "Y" gives "X (Y)", while a
        /// different or empty configuration string shows just "X".
        /// </summary>
        public void TestConfigurationChanged(string confDescription)
        {
            // Since this method can get called from the status thread it is marshalled to the UI thread with Invoke
            if (this.InvokeRequired)
            {
                try
                {
                    // Synchronous Invoke as in Initialize; if the control is gone or has no
                    // handle, the update is dropped.
                    this.Invoke(new Action<string>(TestConfigurationChanged), new object[] { confDescription });
                }
                catch (System.ObjectDisposedException)
                {
                }
                catch (System.InvalidOperationException)
                {
                }
                return;
            }
            if (mTestSpecificationTable != null)
            {
                RESULT result = null;
                //check if we need to use the configuration from the result object
                //or if the description comes from the test config section
                if (mCurrentTestResults != null)
                {
                    // Without a registered collection, as in history mode, result stays null and
                    // only confDescription is shown.
                    result = mCurrentTestResults.Last();
                    if (result != null)
                    {
                        //change result only if configuration description is equal
                        //to the one in the test config
                        string resultCnfDescription = (result.CONFIGURATION_UNDER_TEST as string);
                        if (string.IsNullOrEmpty(resultCnfDescription) || !resultCnfDescription.Equals(confDescription))
                        {
                            result = null;
                        }
                    }
                }

                DataRow moduleRow = null;
                //remove old configuration
                if (mTestSpecificationTable.Rows.Count > 1 && mTestSpecificationTable.Rows[1][0].Equals(Strings.Module))
                {
                    mTestSpecificationTable.Rows.RemoveAt(1);
                }

                moduleRow = mTestSpecificationTable.NewRow();
                moduleRow[0] = Strings.Module;
                if (result != null)
                {
                    if (result.CONFIGURATION_UNDER_TEST_USERFRIENDLY != null &&
                    !string.IsNullOrEmpty((string)result.CONFIGURATION_UNDER_TEST_USERFRIENDLY))
                    {
                        moduleRow[1] = string.Format("{0} ({1})", confDescription, result.CONFIGURATION_UNDER_TEST_USERFRIENDLY);
                    }
                    else
                    {
                        moduleRow[1] = confDescription;
                    }
                }
                else
                {
                    moduleRow[1] = confDescription;
                }

                // Inserted right after the test name, which pushes the approximate-time and status
                // rows down by one; the offset is set to 1 to match.
                mTestSpecificationTable.Rows.InsertAt(moduleRow, 1);
                mRowOffset = 1;
            }
        }

        void IResultObserver.TestConfigurationChanged(string confDescription)
        {
            TestConfigurationChanged(confDescription);
        }

        /// <summary>
        /// Writes the new approximate-time text into the value cell of row 1 + mRowOffset: index 1
        /// without a module row, 2 with one. BeginInvoke queues the update and returns at once, so
        /// the caller does not wait for the UI thread.
        /// </summary>
        public void TestApproximateTimeChanged(string newTimeLabel)
        {

            // Since this method can get called from the status thread the thread safety check is changed to BeginInvoke in this case
            if (this.InvokeRequired)
            {
                try
                {
                    this.BeginInvoke(new ThreadSafeDelegates.TestApproximateTimeChangedCall(TestApproximateTimeChanged), new object[] { newTimeLabel });
                }
                catch (System.ObjectDisposedException)
                {
                }
                catch (System.InvalidOperationException)
                {
                }
                return;
            }

            gridSpec.Rows[1 + mRowOffset].Cells[1].Value = newTimeLabel;
        }

        void IResultObserver.TestApproximateTimeChanged(string newTimeLabel)
        {
            TestApproximateTimeChanged(newTimeLabel);
        }

        public void SignalCollectionSignalChanged(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
        }

        void IResultObserver.SignalCollectionSignalChanged(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
            SignalCollectionSignalChanged(sigColl, signal);
        }

        public void SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION sigColl)
        {
        }

        void IResultObserver.SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION sigColl)
        {
            SignalCollectionsGraphScaleChanged(sigColl);
        }

        public void SignalGraphScaleChanged(SIGNAL signal)
        {
        }

        void IResultObserver.SignalGraphScaleChanged(SIGNAL signal)
        {
            SignalGraphScaleChanged(signal);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sets the status text, color and font. With addNewRow, a new Status row is appended; the
        /// caller must already have added every row before it, so the append lands at index 2 +
        /// mRowOffset. Without addNewRow, the existing row at that index is rewritten, or nothing
        /// happens if the table is too short.
        /// </summary>
        private void SetTestStatusLabel(TESTSTATUS status, bool addNewRow)
        {

            // Since this method can get called from the status thread it is marshalled to the UI thread with Invoke
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action<TESTSTATUS, bool>(SetTestStatusLabel), new object[] { status, addNewRow });
                }
                catch (System.ObjectDisposedException)
                {
                }
                catch (System.InvalidOperationException)
                {
                }
                return;
            }

            DataRow testState = null;
            // Example: history mode with a module row has offset 0 and rows name and module, so
            // the appended status row becomes index 2.
            if (addNewRow)
            {
                testState = mTestSpecificationTable.NewRow();
                testState[0] = Strings.Status;
            }
            else if (mTestSpecificationTable != null && mTestSpecificationTable.Rows.Count > 2 + mRowOffset)
            {
                testState = mTestSpecificationTable.Rows[2 + mRowOffset];
            }
            else
            {
                return;
            }

            // Each case sets the localized text and appends a new row before touching gridSpec,
            // because the grid row exists only once the bound table has it. It then colors the
            // cell by status.
            switch (status)
            {
                case TESTSTATUS.AbortedbySystem:
                    testState[1] = Strings.AbortedBySystem;
                    if (addNewRow) mTestSpecificationTable.Rows.Add(testState);
                    gridSpec.Rows[2 + mRowOffset].Cells[1].Style.ForeColor = mSpecificationGridForeColorAbort;
                    break;
                case TESTSTATUS.AbortedbyUser:
                    testState[1] = Strings.AbortedByUser;
                    if (addNewRow) mTestSpecificationTable.Rows.Add(testState);
                    gridSpec.Rows[2 + mRowOffset].Cells[1].Style.ForeColor = mSpecificationGridForeColorAbort;
                    break;
                case TESTSTATUS.Failed:
                    testState[1] = Strings.Failed;
                    if (addNewRow) mTestSpecificationTable.Rows.Add(testState);
                    gridSpec.Rows[2 + mRowOffset].Cells[1].Style.ForeColor = mSpecificationGridForeColorFailed;
                    break;
                case TESTSTATUS.NotSet:
                    testState[1] = Strings.NoResultsAvailable;
                    if (addNewRow) mTestSpecificationTable.Rows.Add(testState);
                    gridSpec.Rows[2 + mRowOffset].Cells[1].Style.ForeColor = mSpecificationGridForeColorDefault;
                    break;
                case TESTSTATUS.Passed:
                    testState[1] = Strings.Passed;
                    if (addNewRow) mTestSpecificationTable.Rows.Add(testState);
                    gridSpec.Rows[2 + mRowOffset].Cells[1].Style.ForeColor = mSpecificationGridForeColorPassed;
                    break;
                case TESTSTATUS.Running:
                    testState[1] = Strings.Running;
                    if (addNewRow) mTestSpecificationTable.Rows.Add(testState);
                    gridSpec.Rows[2 + mRowOffset].Cells[1].Style.ForeColor = mSpecificationGridForeColorRunning;
                    break;
                case TESTSTATUS.Done:
                    testState[1] = Strings.Done;
                    if (addNewRow) mTestSpecificationTable.Rows.Add(testState);
                    gridSpec.Rows[2 + mRowOffset].Cells[1].Style.ForeColor = mSpecificationGridForeColorDone;
                    break;
            }

            // The selected status cell keeps the status color instead of switching to a selection
            // color.
            gridSpec.Rows[2 + mRowOffset].Cells[1].Style.SelectionForeColor = gridSpec.Rows[2 + mRowOffset].Cells[1].Style.ForeColor;
            gridSpec.Rows[2 + mRowOffset].Cells[1].Style.Font = mSpecificationGridFont;
        }
        /// <summary>
        /// Short form used by observer callbacks: update an existing status row only.
        /// </summary>
        private void SetTestStatusLabel(TESTSTATUS status)
        {
            SetTestStatusLabel(status, false);
        }
        /// <summary>
        /// Delegate used to marshal SetProgress onto the UI thread.
        /// </summary>
        private delegate void SetProgressCall(PROGRESS progress);
        /// <summary>
        /// Shows the progress bar and sets it from a progress record, converting min, max and value
        /// with the invariant culture. The value is clamped to the range because ProgressBar.Value
        /// throws for values outside Minimum..Maximum. For example, with min 0 and max 100, a value
        /// of 130 shows 100 and -5 shows 0.
        /// </summary>
        private void SetProgress(PROGRESS progress)
        {

            // Since this method can get called from the status thread it is marshalled to the UI thread with Invoke
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new SetProgressCall(SetProgress), new object[] { progress });
                }
                catch (System.ObjectDisposedException)
                {
                }
                catch (System.InvalidOperationException)
                {
                }
                return;
            }

            object value = progress.PROGRESS_VALUE;
            SetProgressVisibleState(true);
            progressTest.Minimum = Convert.ToInt32(progress.PROGRESS_MIN, CultureInfo.InvariantCulture);
            progressTest.Maximum = Convert.ToInt32(progress.PROGRESS_MAX, CultureInfo.InvariantCulture);
            // The bounds check compares as doubles before the final integer conversion.
            if (Convert.ToDouble(progress.PROGRESS_VALUE, CultureInfo.InvariantCulture) > Convert.ToDouble(progress.PROGRESS_MAX, CultureInfo.InvariantCulture))
            {
                value = progress.PROGRESS_MAX;
            }
            else if (Convert.ToDouble(progress.PROGRESS_VALUE, CultureInfo.InvariantCulture) < Convert.ToDouble(progress.PROGRESS_MIN, CultureInfo.InvariantCulture))
            {
                value = progress.PROGRESS_MIN;
            }
            progressTest.Value = Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Shows or hides the panel holding the progress bar. When it is shown, gridSpec is docked
        /// to the top and sent to the back of the z-order, which WinForms uses to order docked
        /// siblings, so the grid and the progress panel share panelLeft. When it is hidden, the
        /// grid fills panelLeft.
        /// </summary>
        private void SetProgressVisibleState(bool visible)
        {
            Panel1.Visible = visible;
            if (visible)
            {
                gridSpec.Dock = DockStyle.Top;
                gridSpec.SendToBack();
            }
            else
            {
                gridSpec.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// Does the filling for both public overloads. Reset runs first, so the offset starts at 0
        /// and no old observer stays registered. Rows go in this order: test name, approximate time
        /// (run mode only), a module row inserted at index 1 when the result names a configuration,
        /// then status. History mode adds start and stop times last. runMode also decides whether
        /// testResults is subscribed to.
        /// </summary>
        internal void Initialize(TEST testXML, RESULT result, bool runMode, TESTRESULT testResults)
        {
            Reset();

            if (runMode)
            {
                mCurrentTestXML = testXML;
                mCurrentTestResults = testResults;
                if (mCurrentTestResults != null)
                {
                    // From here on, changes in the collection call this control's IResultObserver
                    // members.
                    mCurrentTestResults.RegisterResultObserver(this);
                }
            }

            mTestSpecificationTable.Rows.Add(new object[] { Strings.TestName, testXML.NameForLocalizedUI });

            if (runMode)
            {
                mTestSpecificationTable.Rows.Add(new object[] { Strings.ApproxTime, testXML.ApproximateTimeForLocalizedUI });
            }
            else
            {
                // History mode has no approximate-time row, so the status row sits one place
                // higher: offset -1 puts it at 2 - 1 = 1.
                mRowOffset -= 1;
            }

            mTestDescriptionTable.Rows.Add(new object[] { Strings.Description, testXML.DescriptionForLocalizedUI });

            if (result != null)
            {
                if (result.CONFIGURATION_UNDER_TEST != null)
                {
                    DataRow moduleRow = null;
                    moduleRow = mTestSpecificationTable.NewRow();
                    moduleRow[0] = Strings.Module;
                    if (result.CONFIGURATION_UNDER_TEST_USERFRIENDLY != null &&
                    !string.IsNullOrEmpty((string)result.CONFIGURATION_UNDER_TEST_USERFRIENDLY))
                    {
                        moduleRow[1] = string.Format("{0} ({1})", result.CONFIGURATION_UNDER_TEST, result.CONFIGURATION_UNDER_TEST_USERFRIENDLY);
                    }
                    else
                    {
                        moduleRow[1] = result.CONFIGURATION_UNDER_TEST;
                    }
                    // Inserted after the test name and before any approximate-time row, which
                    // pushes later rows down. The offset grows by one to match; for example, run
                    // mode goes from 0 to 1 and status lands at index 3.
                    mTestSpecificationTable.Rows.InsertAt(moduleRow, 1);
                    mRowOffset += 1;
                }

                // Must follow the module insertion, because the status row is appended and its
                // grid index is computed from the final offset.
                SetTestStatusLabel(result.TESTSTATUS, true);

                if (runMode)
                {
                    // A live result that is running with progress information shows the bar;
                    // otherwise the bar stays hidden from Reset.
                    ShowProgressBar(result);
                }
                else
                {
                    // Start and stop times use the localized two-value format, filled with each
                    // DateTime's short date and long time strings.
                    mTestSpecificationTable.Rows.Add(new object[]{
                    Strings.StartTime, string.Format(CultureInfo.CurrentUICulture,
                    TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.TwoParamsDividedBySpaceFormat),
                    result.TESTSTARTTIME.ToShortDateString(), result.TESTSTARTTIME.ToLongTimeString())});
                    mTestSpecificationTable.Rows.Add(new object[]{
                    Strings.StopTime, string.Format(CultureInfo.CurrentUICulture,
                    TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.TwoParamsDividedBySpaceFormat),
                            result.TESTSTOPTIME.ToShortDateString(), result.TESTSTOPTIME.ToLongTimeString())});
                    SetProgressVisibleState(false);
                    gridSpec.Dock = DockStyle.Fill;
                }
            }
            else
            {
                // Without a result, the status row still exists and shows the not-set text, so
                // later status changes have a row to update.
                SetTestStatusLabel(TESTSTATUS.NotSet, true);
            }
        }

        /// <summary>
        /// Initial progress display for a run already under way. The value is clamped in integer
        /// arithmetic after conversion. For example, with min 0, max 50 and value 70: Math.Min(50,
        /// 70) = 50, then Math.Max(0, 50) = 50.
        /// </summary>
        private void ShowProgressBar(RESULT result)
        {
            if (result.TESTSTATUS == TESTSTATUS.Running && result.PROGRESS != null)
            {
                SetProgressVisibleState(true);
                progressTest.Minimum = Convert.ToInt32(result.PROGRESS.PROGRESS_MIN, CultureInfo.InvariantCulture);
                progressTest.Maximum = Convert.ToInt32(result.PROGRESS.PROGRESS_MAX, CultureInfo.InvariantCulture);
                progressTest.Value = Math.Max(progressTest.Minimum, Math.Min(progressTest.Maximum, Convert.ToInt32(result.PROGRESS.PROGRESS_VALUE, CultureInfo.InvariantCulture)));
            }
        }
        #endregion

        #region LDT VisualStyles

        /// <summary>
        /// Takes colors and fonts from the given style. A null style is still stored, which
        /// switches GroupBox1_Paint to its fallback, but nothing else changes. A Transparent back
        /// color in the style leaves the current back colors in place.
        /// </summary>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            mVisualStyle = visualStyle;
            if (mVisualStyle != null)
            {
                //fill background color
                this.Font = mVisualStyle.Global.Font;
                if (mVisualStyle.TestResult.BackColor != Color.Transparent)
                {
                    panelFill.BackColor = mVisualStyle.TestResult.BackColor;
                    // Removing the handler before adding it keeps a single subscription when the
                    // style is applied more than once.
                    GroupBox1.Paint -= GroupBox1_Paint;
                    GroupBox1.Paint += GroupBox1_Paint;
                    GroupBox1.BackColor = mVisualStyle.TestResult.BackColor;
                }

                //data grid views
                LdtVisualStyleEnhacements.ApplyVisualStyle(mVisualStyle, gridSpec);
                LdtVisualStyleEnhacements.ApplyVisualStyle(mVisualStyle, gridDesc);

                //progress control
                // -> no support for progress control in visual styles

                //background color for all disp controls
                //-> this wouldn't be necessary since all sub controls call apply visual style

                //custom colors
                //note: before 16.5 background colors are set for grid views and all sub panel ... it is better to
                //to set the background colors here
                if (mVisualStyle.TestResult.Header.BackColor != Color.Transparent)
                {
                    Panel1.BackColor = mVisualStyle.TestResult.Header.BackColor;
                    panelLeft.BackColor = mVisualStyle.TestResult.Header.BackColor;
                    panelRight.BackColor = mVisualStyle.TestResult.Header.BackColor;
                    gridSpec.BackgroundColor = mVisualStyle.TestResult.Header.BackColor;
                    gridSpec.DefaultCellStyle.BackColor = mVisualStyle.TestResult.Header.BackColor;
                    gridSpec.DefaultCellStyle.SelectionBackColor = mVisualStyle.TestResult.Header.BackColor;
                    gridDesc.BackgroundColor = mVisualStyle.TestResult.Header.BackColor;
                    gridDesc.DefaultCellStyle.BackColor = mVisualStyle.TestResult.Header.BackColor;
                    gridDesc.DefaultCellStyle.SelectionBackColor = mVisualStyle.TestResult.Header.BackColor;
                }
                // Both aborted states use the aborted-by-system color from the style. These fields
                // take effect the next time SetTestStatusLabel styles the status cell.
                mSpecificationGridForeColorAbort = mVisualStyle.TestResult.Header.StatusAbortedBySystemForeColor;
                mSpecificationGridForeColorFailed = mVisualStyle.TestResult.Header.StatusFailedForeColor;
                mSpecificationGridForeColorDefault = mVisualStyle.TestResult.Header.StatusNotSetForeColor;
                mSpecificationGridForeColorPassed = mVisualStyle.TestResult.Header.StatusPassedForeColor;
                mSpecificationGridForeColorRunning = mVisualStyle.TestResult.Header.StatusRunningForeColor;
                mSpecificationGridForeColorDone = mVisualStyle.TestResult.Header.StatusDoneForeColor;

                // The key font goes into the fields only, so columns styled in the constructor
                // keep their font. The default cell font and colors set here apply to whole grids
                // at once.
                mSpecificationGridFont = mVisualStyle.TestResult.Header.ItemKeyFont;
                gridSpec.DefaultCellStyle.Font = mVisualStyle.TestResult.Header.ItemDefaultFont;
                gridSpec.DefaultCellStyle.ForeColor = mVisualStyle.TestResult.Header.ItemValueDefaultForeColor;
                gridSpec.DefaultCellStyle.SelectionForeColor = mVisualStyle.TestResult.Header.ItemValueDefaultForeColor;

                mDescriptionGridFont = mVisualStyle.TestResult.Header.ItemKeyFont;
                gridDesc.DefaultCellStyle.Font = mVisualStyle.TestResult.Header.ItemDefaultFont;
                gridDesc.DefaultCellStyle.ForeColor = mVisualStyle.TestResult.Header.ItemValueDefaultForeColor;
                gridDesc.DefaultCellStyle.SelectionForeColor = mVisualStyle.TestResult.Header.ItemValueDefaultForeColor;
            }
        }

        /// <summary>
        /// Fills the group box background. With a style, the header back color is used. Without
        /// one, the box's current back color is saved, the box takes this control's back color, and
        /// the saved color is painted.
        /// </summary>
        private void GroupBox1_Paint(object sender, PaintEventArgs e)
        {
            if (mVisualStyle != null)
            {
                RenderHelpers.FillBackground(GroupBox1, mVisualStyle.TestResult.Header.BackColor);
            }
            else
            {
                //reset a color that was overriden by the theme
                Color backColor = GroupBox1.BackColor;
                //set back color, that is used if the theme doesn't draw a border around
                GroupBox1.BackColor = BackColor;
                RenderHelpers.FillBackground(GroupBox1, backColor);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        #endregion

        /// <summary>
        /// Because a handler is attached, the DataGridView does not show its default error dialog;
        /// data errors in either grid are ignored.
        /// </summary>
        private void gridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Besides disposing the designer components, unregisters from the result collection so it
        /// no longer calls into a disposed control.
        /// </summary>
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && mCurrentTestResults != null)
            {
                mCurrentTestResults.UnregisterResultObserver(this);
                mCurrentTestResults = null;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: panelFill holds GroupBox1, which holds panelRight with gridDesc and
        /// panelLeft with gridSpec and Panel1 around progressTest. Both grids are read-only, with
        /// hidden headers, no borders, and selection colors equal to the normal colors. gridDesc
        /// wraps text and gridSpec does not, and sizes and docking come from the resource file.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            DataGridViewCellStyle descCellStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UIXMLResultHeader));
            DataGridViewCellStyle specCellStyle = new DataGridViewCellStyle();
            this.panelFill = new Panel();
            this.GroupBox1 = new GroupBox();
            this.panelRight = new Panel();
            this.gridDesc = new DataGridView();
            this.panelLeft = new Panel();
            this.Panel1 = new Panel();
            this.progressTest = new ProgressBar();
            this.gridSpec = new DataGridView();
            this.panelFill.SuspendLayout();
            this.GroupBox1.SuspendLayout();
            this.panelRight.SuspendLayout();
            ((ISupportInitialize)this.gridDesc).BeginInit();
            this.panelLeft.SuspendLayout();
            this.Panel1.SuspendLayout();
            ((ISupportInitialize)this.gridSpec).BeginInit();
            this.SuspendLayout();
            //
            // panelFill
            //
            this.panelFill.BackColor = SystemColors.Window;
            this.panelFill.Controls.Add(this.GroupBox1);
            resources.ApplyResources(this.panelFill, "panelFill");
            this.panelFill.Name = "panelFill";
            //
            // GroupBox1
            //
            this.GroupBox1.BackColor = SystemColors.Window;
            this.GroupBox1.Controls.Add(this.panelRight);
            this.GroupBox1.Controls.Add(this.panelLeft);
            resources.ApplyResources(this.GroupBox1, "GroupBox1");
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.TabStop = false;
            //
            // panelRight
            //
            this.panelRight.BackColor = SystemColors.Window;
            this.panelRight.Controls.Add(this.gridDesc);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            //
            // gridDesc
            //
            this.gridDesc.AllowUserToAddRows = false;
            this.gridDesc.AllowUserToDeleteRows = false;
            this.gridDesc.AllowUserToResizeColumns = false;
            this.gridDesc.AllowUserToResizeRows = false;
            this.gridDesc.BackgroundColor = SystemColors.Window;
            this.gridDesc.BorderStyle = BorderStyle.None;
            this.gridDesc.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.gridDesc.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridDesc.ColumnHeadersVisible = false;
            descCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
            descCellStyle.BackColor = SystemColors.Window;
            descCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            descCellStyle.ForeColor = SystemColors.ControlText;
            descCellStyle.SelectionBackColor = SystemColors.Window;
            descCellStyle.SelectionForeColor = SystemColors.ControlText;
            descCellStyle.WrapMode = DataGridViewTriState.True;
            this.gridDesc.DefaultCellStyle = descCellStyle;
            resources.ApplyResources(this.gridDesc, "gridDesc");
            this.gridDesc.Name = "gridDesc";
            this.gridDesc.ReadOnly = true;
            this.gridDesc.RowHeadersVisible = false;
            this.gridDesc.ShowCellErrors = false;
            this.gridDesc.ShowCellToolTips = false;
            this.gridDesc.ShowEditingIcon = false;
            this.gridDesc.ShowRowErrors = false;
            this.gridDesc.DataError += new DataGridViewDataErrorEventHandler(this.gridView_DataError);
            //
            // panelLeft
            //
            this.panelLeft.BackColor = SystemColors.Window;
            this.panelLeft.Controls.Add(this.Panel1);
            this.panelLeft.Controls.Add(this.gridSpec);
            resources.ApplyResources(this.panelLeft, "panelLeft");
            this.panelLeft.Name = "panelLeft";
            //
            // Panel1
            //
            this.Panel1.Controls.Add(this.progressTest);
            resources.ApplyResources(this.Panel1, "Panel1");
            this.Panel1.Name = "Panel1";
            //
            // progressTest
            //
            resources.ApplyResources(this.progressTest, "progressTest");
            this.progressTest.Name = "progressTest";
            //
            // gridSpec
            //
            this.gridSpec.AllowUserToAddRows = false;
            this.gridSpec.AllowUserToDeleteRows = false;
            this.gridSpec.AllowUserToResizeColumns = false;
            this.gridSpec.AllowUserToResizeRows = false;
            this.gridSpec.BackgroundColor = SystemColors.Window;
            this.gridSpec.BorderStyle = BorderStyle.None;
            this.gridSpec.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.gridSpec.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridSpec.ColumnHeadersVisible = false;
            specCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
            specCellStyle.BackColor = SystemColors.Window;
            specCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            specCellStyle.ForeColor = SystemColors.ControlText;
            specCellStyle.SelectionBackColor = SystemColors.Window;
            specCellStyle.SelectionForeColor = SystemColors.ControlText;
            specCellStyle.WrapMode = DataGridViewTriState.False;
            this.gridSpec.DefaultCellStyle = specCellStyle;
            resources.ApplyResources(this.gridSpec, "gridSpec");
            this.gridSpec.Name = "gridSpec";
            this.gridSpec.ReadOnly = true;
            this.gridSpec.RowHeadersVisible = false;
            this.gridSpec.ShowCellErrors = false;
            this.gridSpec.ShowCellToolTips = false;
            this.gridSpec.ShowEditingIcon = false;
            this.gridSpec.ShowRowErrors = false;
            this.gridSpec.DataError += new DataGridViewDataErrorEventHandler(this.gridView_DataError);
            //
            // UIXMLResultHeader
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelFill);
            this.Name = "UIXMLResultHeader";
            this.panelFill.ResumeLayout(false);
            this.GroupBox1.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            ((ISupportInitialize)this.gridDesc).EndInit();
            this.panelLeft.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            ((ISupportInitialize)this.gridSpec).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
