/*
 * Hosts an AfracoArmLengthControl and feeds its outcome into the test result. UIInitialized builds
 * an AfracoDevice from the instrument driver and the module under test, caches the test result and
 * subscribes to the control's events. Each time the UI becomes visible, the device is handed to
 * the control on a later UI message. UIReleasing reverts pending changes, homes the arm and writes
 * status, comment and, on a pass, the arm length into the result. It then detaches the device.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class ArmLengthCalibrationUI : LCCustomUIBase
    {
        #region Background fields
        private AfracoDevice _afracoDevice = null;
        private TESTRESULT _testResult = null;
        private TABLE _table = null;
        #endregion
        #region Constructors
        public ArmLengthCalibrationUI()
            : base()
        {
            InitializeComponent();
            this.UIInitialized += new EventHandler(ArmLengthCalibrationUI_UIInitialized);
            this.UIReleasing += new EventHandler(ArmLengthCalibrationUI_UIReleasing);
            this.VisibleChanged += new EventHandler(ArmLengthCalibrationUI_VisibleChanged);
            this.HasTestResult = true;
        }
        #endregion

        #region Background methods
        private void afracoArmLengthControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Writes the control's comment and status into the cached result. On a pass with a device,
        /// it also stores the arm length in the first named value, overwriting that slot if it
        /// exists so repeated calls do not add duplicates. For example, an arm length of 250.26 is
        /// stored as "250.3" in the current culture. Returns at once when no result was available
        /// at initialization.
        /// </summary>
        private void UpdateTestResult()
        {
            if (_testResult == null) return;
            if (this.afracoArmLengthControl != null)
            {
                // Without a device the arm-length value is skipped, but the comment and status
                // below are still copied.
                if (_afracoDevice != null)
                {
                    if (afracoArmLengthControl.TestStatus == TESTSTATUS.Passed)
                    {
                        if (_testResult.NAMEDVALUES.Count() > 0)
                        {
                            _testResult.NAMEDVALUES[0].SET_NAME = Strings.ArmLength;
                            _testResult.NAMEDVALUES[0].SET_VALUE = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.0}", _afracoDevice.ArmLength);
                            _testResult.NAMEDVALUES[0].SET_UNIT = Strings.Unit_mm;
                        }
                        else
                        {
                            _testResult.NAMEDVALUES.Add(Strings.ArmLength, String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.0}", _afracoDevice.ArmLength), Strings.Unit_mm);
                        }
                    }
                }
                _testResult.SET_COMMENT = afracoArmLengthControl.TestComment;
                _testResult.SET_TESTSTATUS = afracoArmLengthControl.TestStatus;
            }
            else
            {
                // A missing control is recorded as a failed test with an internal-error comment.
                _testResult.SET_COMMENT = Strings.StatusInternalError;
                _testResult.SET_TESTSTATUS = TESTSTATUS.Failed;
            }
        }
        #endregion
        #region Event handling code
        /// <summary>
        /// UpdateTestResult runs after revert and homing, so the result reflects the control's
        /// state after both. The device is cleared last because the earlier calls use it.
        /// </summary>
        private void ArmLengthCalibrationUI_UIReleasing(object sender, EventArgs e)
        {
            this.afracoArmLengthControl.RevertChangesIfRequired();
            this.afracoArmLengthControl.MoveArmToHomePosition();
            UpdateTestResult();
            afracoArmLengthControl.AfracoDevice = null;
        }

        private void ArmLengthCalibrationUI_UIInitialized(object sender, EventArgs e)
        {
            // The device must exist before the UI is shown, because the VisibleChanged path hands
            // this instance to the control.
            _afracoDevice = new AfracoDevice(this.Instrument.DeviceDriver, this.ModuleUnderTest);
            this.InitializeTestResult();
            this.afracoArmLengthControl.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.afracoArmLengthControl_PropertyChanged);
            this.afracoArmLengthControl.PersistCorrectionValuesFinished += new EventHandler(afracoArmLengthControl_PersistCorrectionValuesFinished);
            this.afracoArmLengthControl.PersistCorrectionValuesFailed += new EventHandler(afracoArmLengthControl_PersistCorrectionValuesFailed);
        }

        private void afracoArmLengthControl_PersistCorrectionValuesFinished(object sender, EventArgs e)
        {

        }

        private void afracoArmLengthControl_PersistCorrectionValuesFailed(object sender, EventArgs e)
        {

        }

        private void ArmLengthCalibrationUI_VisibleChanged(object sender, EventArgs e)
        {
            // BeginInvoke defers the assignment until the queued message runs on the UI thread,
            // after the visibility change has been handled.
            if (this.Visible) this.BeginInvoke(new System.Windows.Forms.MethodInvoker(InitializeAfracoArmLengthControl));
        }

        private void InitializeAfracoArmLengthControl()
        {
            // Only assigns when the control has no device, so repeated show and hide does not
            // replace it.
            if (this.afracoArmLengthControl.AfracoDevice == null) this.afracoArmLengthControl.AfracoDevice = _afracoDevice;
        }


        /// <summary>
        /// Test.TestResult may be null. In that case _testResult stays null and UpdateTestResult
        /// does nothing.
        /// </summary>
        private void InitializeTestResult()
        {
            _testResult = this.Test.TestResult;
            if (_testResult != null)
            {
                _testResult.SET_TESTSTATUS = this.afracoArmLengthControl.TestStatus;
                this.SetTestComment(this.afracoArmLengthControl.TestComment);
            }
        }
        #endregion
    }
}
