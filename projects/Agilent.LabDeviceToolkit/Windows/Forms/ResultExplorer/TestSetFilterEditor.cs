/*
 * Keeps one TestSetFilter in step with four combo boxes and two date pickers, and raises
 * PropertyChanged named "TestSetFilter" after every edit. Each combo box writes its field when its
 * selected index changes or when Enter is pressed in it. ApplyTests fills the combo lists from
 * TEST records without duplicates, and PresetControlsForSearch resets each list to one empty
 * entry, so calling it first starts the lists afresh. The date pickers bound each other: a change
 * to one moves the other's MinDate or MaxDate. Both public methods re-run themselves on the UI
 * thread through Invoke when called from another thread.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using System.ComponentModel;                                    // INotifyPropertyChanged

namespace Agilent.LabDeviceToolkit.Windows.Forms.ResultExplorer
{
    public partial class TestSetFilterEditor : UserControl, INotifyPropertyChanged
    {
        internal TestSetFilter TestSetFilter
        {
            get
            {
                return mTestSetFilter;
            }
            set
            {
                // Null is ignored, so mTestSetFilter never becomes null; assigning the current
                // instance does nothing, and neither path raises PropertyChanged.
                if ((value != null) & (value != mTestSetFilter))
                {
                    mTestSetFilter = value;
                }
            }
        }
        /// <summary>
        /// Edited in place by every handler below, so the same instance is shared with whoever
        /// reads TestSetFilter.
        /// </summary>
        TestSetFilter mTestSetFilter = new TestSetFilter();

        #region constructor
        public TestSetFilterEditor()
        {
            InitializeComponent();

            // The empty first entry lets the user clear the status; selecting it sets TestStatus
            // to an empty string.
            this.cbxFilterTestStatus.Items.Add(String.Empty);
            this.cbxFilterTestStatus.SelectedIndex = 0;
            // Setting Value fires dtPickerTestStopped_ValueChanged, which copies it into StopDate
            // and caps the start picker's MaxDate at the current time.
            this.dtPickerTestStopped.Value = DateTime.Now;
        }
        #endregion

        #region event handlers
        private void cbxFilterTestName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                // Enter commits the typed text, which need not match any list entry.
                this.mTestSetFilter.TestName = this.cbxFilterTestName.Text;
                RaisePropertyChangedEvent("TestSetFilter");
            }
        }

        private void cbxFilterTestStatus_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                // Unlike the other KeyPress handlers, this takes SelectedItem rather than the
                // typed text, so typing a value that is not selected stores null.
                this.mTestSetFilter.TestStatus = this.cbxFilterTestStatus.SelectedItem as string;
                RaisePropertyChangedEvent("TestSetFilter");
            }
        }

        private void cbxFilterModuleType_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                this.mTestSetFilter.ModuleType = this.cbxFilterModuleType.Text;
                RaisePropertyChangedEvent("TestSetFilter");
            }
        }

        private void cbxFilterModuleSerNo_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                this.mTestSetFilter.ModuleSerno = this.cbxFilterModuleSerNo.Text;
                RaisePropertyChangedEvent("TestSetFilter");
            }
        }

        private void cbxFilterTestName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem as string is null when nothing is selected; after
            // PresetControlsForSearch the empty first entry yields an empty string.
            this.mTestSetFilter.TestName = this.cbxFilterTestName.SelectedItem as string;
            RaisePropertyChangedEvent("TestSetFilter");
        }

        private void cbxFilterModuleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.mTestSetFilter.ModuleType = this.cbxFilterModuleType.SelectedItem as string;
            RaisePropertyChangedEvent("TestSetFilter");
        }

        private void cbxFilterTestStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.mTestSetFilter.TestStatus = this.cbxFilterTestStatus.SelectedItem as string;
            RaisePropertyChangedEvent("TestSetFilter");
        }

        private void cbxFilterModuleSerNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.mTestSetFilter.ModuleSerno = this.cbxFilterModuleSerNo.SelectedItem as string;
            RaisePropertyChangedEvent("TestSetFilter");
        }

        /// <summary>
        /// Every caller passes the same name, so a listener sees a single property change for any
        /// field edit.
        /// </summary>
        private void RaisePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void dtPickerTestStarted_ValueChanged(object sender, EventArgs e)
        {
            this.mTestSetFilter.StartDate = this.dtPickerTestStarted.Value;
            // Start becomes the stop picker's lower bound, so stop cannot be chosen before start.
            this.dtPickerTestStopped.MinDate = this.dtPickerTestStarted.Value;
            RaisePropertyChangedEvent("TestSetFilter");
        }

        private void dtPickerTestStopped_ValueChanged(object sender, EventArgs e)
        {
            this.mTestSetFilter.StopDate = this.dtPickerTestStopped.Value;
            // Stop becomes the start picker's upper bound, the mirror of the rule in the handler
            // above.
            this.dtPickerTestStarted.MaxDate = this.dtPickerTestStopped.Value;
            RaisePropertyChangedEvent("TestSetFilter");
        }
        #endregion

        public void ApplyTests(System.Collections.Generic.List<TEST> testList)
        {
            foreach (TEST test in testList)
            {
                // Items.Contains compares strings by value, so a repeated NAME is added only once.
                if (!this.cbxFilterTestName.Items.Contains(test.NAME))
                {
                    this.cbxFilterTestName.Items.Add(test.NAME);
                }

                foreach (RESULT result in test.RESULTS)
                {
                    // Statuses are stored as their ToString text, so the filter later receives
                    // that text, not the original object.
                    if (!this.cbxFilterTestStatus.Items.Contains(result.TESTSTATUS.ToString()))
                    {
                        this.cbxFilterTestStatus.Items.Add(result.TESTSTATUS.ToString());
                    }

                    // the configuration holds module type and serial number separated by ':'
                    if (result.CONFIGURATION_UNDER_TEST != null
                        && !String.IsNullOrEmpty(result.CONFIGURATION_UNDER_TEST.ToString()))
                    {
                        // For "X:123", split[0] "X" goes to module type and split[1] "123" to
                        // serial; a value without ':' has length 1 and is skipped, and in "A:B:C"
                        // the part "C" is ignored.
                        var split = result.CONFIGURATION_UNDER_TEST.ToString().Split(new char[] { ':' });
                        if (split.Length > 1)
                        {
                            if (!cbxFilterModuleType.Items.Contains(split[0]))
                            {
                                cbxFilterModuleType.Items.Add(split[0]);
                            }
                            if (!cbxFilterModuleSerNo.Items.Contains(split[1]))
                            {
                                cbxFilterModuleSerNo.Items.Add(split[1]);
                            }
                        }
                    }
                }
            }
        }

        public void SetDateTimePickerValues(DateTime start, DateTime stop)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks until the UI thread has run this same method with the same
                // arguments.
                this.Invoke(new SetDateTimePickerCall(SetDateTimePickerValues), new object[] { start, stop });
            }
            else
            {
                // Lifts the start picker's cap, set by earlier stop changes, back to the stop
                // picker's overall limit before the new start is clamped.
                this.dtPickerTestStarted.MaxDate = this.dtPickerTestStopped.MaxDate;
                #region set start (without time)
                // CompareTo above zero means MinDate is later than start; for MinDate 2001-01-01
                // and start 1999-06-01 the picker gets 2001-01-01 00:00.
                if (0 < this.dtPickerTestStarted.MinDate.CompareTo(start))
                {
                    // is start even before min date
                    this.dtPickerTestStarted.Value = this.dtPickerTestStarted.MinDate.Date;
                }
                else if (0 > this.dtPickerTestStarted.MaxDate.CompareTo(start))
                {
                    this.dtPickerTestStarted.Value = this.dtPickerTestStarted.MaxDate.Date;
                }
                else
                {
                    // Setting Value fires dtPickerTestStarted_ValueChanged, which already moves
                    // the stop picker's MinDate to this new start before stop is clamped below.
                    this.dtPickerTestStarted.Value = new DateTime(start.Year, start.Month, start.Day, 0, 0, 0);
                }
                #endregion

                #region set stop (without time)
                if (0 < this.dtPickerTestStopped.MinDate.CompareTo(stop))
                {
                    // is stop even before min date
                    this.dtPickerTestStopped.Value = this.dtPickerTestStopped.MinDate.Date;
                }
                else if (0 > this.dtPickerTestStopped.MaxDate.CompareTo(stop))
                {
                    this.dtPickerTestStopped.Value = this.dtPickerTestStopped.MaxDate.Date;
                }
                else
                {
                    // Stop is pushed to 23:59:59 so the whole last day counts; 2010-03-05 14:20
                    // becomes 2010-03-05 23:59:59.
                    this.dtPickerTestStopped.Value = new DateTime(stop.Year, stop.Month, stop.Day, 23, 59, 59);
                }
                #endregion

                // Re-applies the cross bounds once both values are final, so each picker's range
                // ends at the other's value.
                this.dtPickerTestStarted.MaxDate = this.dtPickerTestStopped.Value;
                this.dtPickerTestStopped.MinDate = this.dtPickerTestStarted.Value;
            }
        }

        delegate void SetDateTimePickerCall(DateTime start, DateTime stop);

        public void PresetControlsForSearch()
        {
            if (this.InvokeRequired)
            {
                // Same marshalling as SetDateTimePickerValues, using a parameterless delegate.
                this.Invoke(new PresetControlsForSearchCall(this.PresetControlsForSearch));
            }
            else
            {
                // Each list is cleared and given one empty entry, matching the entry the
                // constructor adds to the status list.
                this.cbxFilterTestName.Items.Clear();
                this.cbxFilterTestName.Items.Add(string.Empty);

                this.cbxFilterTestStatus.Items.Clear();
                this.cbxFilterTestStatus.Items.Add(string.Empty);

                this.cbxFilterModuleType.Items.Clear();
                this.cbxFilterModuleType.Items.Add(string.Empty);

                this.cbxFilterModuleSerNo.Items.Clear();
                this.cbxFilterModuleSerNo.Items.Add(string.Empty);
            }
        }

        delegate void PresetControlsForSearchCall();
    }
}
