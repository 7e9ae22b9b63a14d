/*
 * Hosts an AfracoPositionAccuracyControl and records its correction values in the test result.
 * UIInitialized creates the AfracoDevice, caches the result and subscribes to the control's
 * events, including SaveButtonPressed. On each passing save, the stop time is stamped and the
 * result block re-fetched. The correction table is then written, and _table is cleared so the next
 * save starts a fresh table. UIReleasing persists values if needed, homes the arm, writes the
 * result, reactivates the door sensor and detaches the device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class PositionAccuracyCalibrationUI : LCCustomUIBase
    {
        #region Background fields
        private AfracoDevice _afracoDevice = null;
        private TESTRESULT _testResult = null;
        private TABLE _table = null;
        #endregion
        #region Constructors
        public PositionAccuracyCalibrationUI()
            : base()
        {
            InitializeComponent();
            this.UIInitialized += new EventHandler(PositionAccuracyCalibrationUI_UIInitialized);
            this.UIReleasing += new EventHandler(PositionAccuracyCalibrationUI_UIReleasing);
            this.VisibleChanged += new EventHandler(PositionAccuracyCalibrationUI_VisibleChanged);
            this.HasTestResult = true;
        }
        #endregion

        #region Background methods
        private void afracoPositionAccuracyControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Only a passing status writes the table. Any status still copies status and comment and
        /// calls UpdateLRSFile.
        /// </summary>
        private void UpdateTestResult()
        {
            if (_testResult == null) return;

            if (afracoPositionAccuracyControl.TestStatus == TESTSTATUS.Passed)
            {
                // The eight-column table is created only once there is at least one correction
                // value. With none, nothing is added.
                if ((_table == null) && (afracoPositionAccuracyControl.CorrectionValues.Count > 0))
                {
                    List<string> colHeaders = new List<string>();
                    colHeaders.Add(Strings.AfracoPositionCorrValuesTableUpdated);
                    colHeaders.Add(Strings.AfracoPositionCorrValuesTableUpdatedTray);
                    colHeaders.Add(Strings.AfracoPositionCorrValuesTableUpdatedPlate);
                    colHeaders.Add(Strings.AfracoPositionCorrValuesTableUpdatedRow);
                    colHeaders.Add(Strings.AfracoPositionCorrValuesTableUpdatedColumn);
                    colHeaders.Add(Strings.AfracoPositionCorrValuesTableUpdatedXInMM);
                    colHeaders.Add(Strings.AfracoPositionCorrValuesTableUpdatedYInMM);
                    colHeaders.Add(Strings.AfracoPositionCorrValuesTableUpdatedZInMM);
                    _table = _testResult.TABLES.Add(Strings.AfracoTableHeaderPositionCorrectionValues, colHeaders);
                }
                if (_table != null)
                {
                    // Rows are cleared and rebuilt from the control's current list, so repeated
                    // calls replace the table contents.
                    _table.ROWS = new ROW[0];

                    ROW row = null;
                    foreach (AfracoPositionCorrectionValue correctionValue in afracoPositionAccuracyControl.CorrectionValues)
                    {
                        List<string> cells = new List<string>();
                        if ((afracoPositionAccuracyControl.TestStatus == TESTSTATUS.Passed) && correctionValue.Saved)
                        {
                            cells.Add("*");
                        }
                        else
                        {
                            cells.Add("");
                        }
                        if (_afracoDevice != null)
                        {
                            // The tray number is looked up from the plate through the device. When
                            // there is no device, "1" is written instead.
                            cells.Add(_afracoDevice.GetWellplateTrayNumber(correctionValue.Plate).ToString());
                        }
                        else
                        {
                            cells.Add("1");
                        }
                        cells.Add(correctionValue.Plate.ToString());
                        cells.Add(correctionValue.Row.ToString());
                        cells.Add(correctionValue.Column.ToString());
                        // Offsets use two decimals in the UI culture. For example, -0.456 becomes
                        // "-0.46".
                        cells.Add(string.Format(System.Globalization.CultureInfo.CurrentUICulture, "{0:0.00}", correctionValue.X));
                        cells.Add(string.Format(System.Globalization.CultureInfo.CurrentUICulture, "{0:0.00}", correctionValue.Y));
                        cells.Add(string.Format(System.Globalization.CultureInfo.CurrentUICulture, "{0:0.00}", correctionValue.Z));

                        row = _table.AddRow(cells);
                    }
                }
            }
            // Uses Test.TestResult directly, which after a save is the block just fetched by
            // InitializeTestResult.
            this.Test.TestResult.SET_TESTSTATUS = afracoPositionAccuracyControl.TestStatus;
            this.SetTestComment(afracoPositionAccuracyControl.TestComment);
            this.UpdateLRSFile();
        }
        #endregion

        #region Event handling code
        /// <summary>
        /// Persisting and homing run before UpdateTestResult, so the Saved flags and status reflect
        /// them. The device is cleared last because the earlier calls need it.
        /// </summary>
        private void PositionAccuracyCalibrationUI_UIReleasing(object sender, EventArgs e)
        {
            this.afracoPositionAccuracyControl.PersistCorrectionValuesIfRequired();
            this.afracoPositionAccuracyControl.MoveArmToHomePosition();
            UpdateTestResult();
            // The door sensor is reactivated only when the control has a device with a door.
            if ((afracoPositionAccuracyControl.AfracoDevice != null) && (afracoPositionAccuracyControl.AfracoDevice.Door != null))
            {
                _afracoDevice.Door.DoActivateDoorSensor();
            }
            afracoPositionAccuracyControl.AfracoDevice = null;
        }

        private void PositionAccuracyCalibrationUI_UIInitialized(object sender, EventArgs e)
        {
            _afracoDevice = new AfracoDevice(this.Instrument.DeviceDriver, this.ModuleUnderTest);

            this.InitializeTestResult();

            this.afracoPositionAccuracyControl.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.afracoPositionAccuracyControl_PropertyChanged);
            this.afracoPositionAccuracyControl.PersistCorrectionValuesFinished += new EventHandler(afracoPositionAccuracyControl_PersistCorrectionValuesFinished);
            this.afracoPositionAccuracyControl.PersistCorrectionValuesFailed += new EventHandler(afracoPositionAccuracyControl_PersistCorrectionValuesFailed);
            this.afracoPositionAccuracyControl.SaveButtonPressed += new EventHandler(afracoPositionAccuracyControl_SaveButtonPressed);
        }

        /// <summary>
        /// Ignored unless the control reports a pass. The stop time is set on the result cached so
        /// far, before EnsureThatTestResultBlockExists and InitializeTestResult fetch the current
        /// block. Resetting _table afterwards makes the next save add a new table rather than
        /// rewrite this one.
        /// </summary>
        private void afracoPositionAccuracyControl_SaveButtonPressed(object sender, EventArgs e)
        {
            if (afracoPositionAccuracyControl.TestStatus == TESTSTATUS.Passed)
            {
                if (_testResult != null)
                {
                    _testResult.SET_STOPTIME = DateTime.Now;

                }
                this.EnsureThatTestResultBlockExists();
                this.InitializeTestResult();
                UpdateTestResult();
                _table = null;
            }
        }

        private void afracoPositionAccuracyControl_PersistCorrectionValuesFinished(object sender, EventArgs e)
        {

        }

        private void afracoPositionAccuracyControl_PersistCorrectionValuesFailed(object sender, EventArgs e)
        {

        }

        private void PositionAccuracyCalibrationUI_VisibleChanged(object sender, EventArgs e)
        {
            // Deferred with BeginInvoke until the visibility change is handled. The assignment
            // only happens when the control has no device yet.
            if (this.Visible) this.BeginInvoke(new System.Windows.Forms.MethodInvoker(InitializeAfracoPositionAccuracyControl));
        }

        private void InitializeAfracoPositionAccuracyControl()
        {
            if (this.afracoPositionAccuracyControl.AfracoDevice == null) this.afracoPositionAccuracyControl.AfracoDevice = _afracoDevice;
        }


        /// <summary>
        /// Called at initialization and again after each passing save, so the cached result follows
        /// whatever block Test.TestResult currently returns.
        /// </summary>
        private void InitializeTestResult()
        {
            _testResult = this.Test.TestResult;
            if (_testResult != null)
            {
                _testResult.SET_TESTSTATUS = this.afracoPositionAccuracyControl.TestStatus;
                this.SetTestComment(this.afracoPositionAccuracyControl.TestComment);
            }
        }

        #endregion
    }
}
