/*
 * Hosts an AfracoDelayVolumeControl and mirrors its configured peak detectors into a table in the
 * test result. UIInitialized creates the AfracoDevice, caches the result and subscribes to
 * UpdatesApplied, so every applied update rebuilds the table. Becoming visible hides the control
 * and assigns the device on a worker thread. It then marshals back to the UI thread to show the
 * control again. UIReleasing writes the result a last time, unsubscribes and detaches the device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.UIControls2;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class DelayVolumeToolUI : LCCustomUIBase
    {
        #region Background fields
        private AfracoDevice _afracoDevice = null;
        private TESTRESULT _testResult = null;
        private TABLE _table = null;
        #endregion
        #region Constructors
        public DelayVolumeToolUI()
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
        private void afracoDelayVolumeControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Rebuilds the detector table from the control's current list, then copies status and
        /// comment and calls UpdateLRSFile. Returns early unless both the device and the result
        /// exist.
        /// </summary>
        private void UpdateTestResult()
        {
            if ((_afracoDevice == null) || (_testResult == null)) return;

            // Emptying the rows first means each call replaces the previous contents instead of
            // appending to them.
            if (_table != null) _table.ROWS = new ROW[0];

            // The table is created lazily for the first detector. With no detectors and no table
            // yet, no table is added, but status and comment are still written.
            foreach (var x in afracoDelayVolumeControl.ConfiguredPeakDetectors)
            {
                if (_table == null)
                {
                    List<string> colHeaders = new List<string>();
                    colHeaders.Add(Strings.AfracoPositionCorrValuesTableUpdated);
                    colHeaders.Add(Strings.AfracoDelayVolumeTableIdentifier);
                    colHeaders.Add(Strings.AfracoDelayVolumeTableDelayVolume);
                    _table = _testResult.TABLES.Add(Strings.AfracoDelayVolumeTableConfiguredDetectors, colHeaders);
                    _table.ROWS = new ROW[0];
                }
                else
                {
                    var headers = new List<String>(_table.COLUMNHEADERS);
                    if (!headers.Contains(Strings.AfracoPositionCorrValuesTableUpdated)) headers.Add(Strings.AfracoPositionCorrValuesTableUpdated);
                    if (!headers.Contains(Strings.AfracoDelayVolumeTableIdentifier)) headers.Add(Strings.AfracoDelayVolumeTableIdentifier);
                    if (!headers.Contains(Strings.AfracoDelayVolumeTableDelayVolume)) headers.Add(Strings.AfracoDelayVolumeTableDelayVolume);
                }

                ROW row = null;
                if (_table != null)
                {
                    var cells = new List<string>();
                    // A "*" in the first column marks detectors whose value has been saved.
                    if (x.Saved)
                    {
                        cells.Add("*");
                    }
                    else
                    {
                        cells.Add("");
                    }

                    cells.Add(x.DetectorUniqueIdentifier);
                    // Two decimals in the UI culture, then a space and the unit text. A value of
                    // 7.5 becomes "7.50" followed by the unit.
                    cells.Add(string.Format(System.Globalization.CultureInfo.CurrentUICulture, "{0:0.00} {1}", x.DelayVolume.Value, x.DelayVolume.Unit));
                    row = _table.AddRow(cells);
                }
            }
            // The status and comment are written whether or not any rows were produced.
            this.Test.TestResult.SET_TESTSTATUS = afracoDelayVolumeControl.TestStatus;
            this.SetTestComment(afracoDelayVolumeControl.TestComment);
            this.UpdateLRSFile();
        }
        #endregion

        #region Event handling code
        /// <summary>
        /// The result is written before unsubscribing so the final state is recorded. Removing the
        /// UpdatesApplied handler stops later updates from writing into the result after release.
        /// </summary>
        private void PositionAccuracyCalibrationUI_UIReleasing(object sender, EventArgs e)
        {
            UpdateTestResult();
            afracoDelayVolumeControl.UpdatesApplied -= afracoDelayVolumeControl_UpdatesApplied;
            this.afracoDelayVolumeControl.PropertyChanged -= this.afracoDelayVolumeControl_PropertyChanged;
            afracoDelayVolumeControl.AfracoDevice = null;
        }

        private void PositionAccuracyCalibrationUI_UIInitialized(object sender, EventArgs e)
        {
            _afracoDevice = new AfracoDevice(this.Instrument.DeviceDriver, this.ModuleUnderTest);
            this.InitializeTestResult();

            this.afracoDelayVolumeControl.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.afracoDelayVolumeControl_PropertyChanged);
            this.afracoDelayVolumeControl.UpdatesApplied += afracoDelayVolumeControl_UpdatesApplied;
        }

        /// <summary>
        /// Each applied update on the control refreshes the result table immediately.
        /// </summary>
        private void afracoDelayVolumeControl_UpdatesApplied(object sender, EventArgs e)
        {
            UpdateTestResult();
        }

        /// <summary>
        /// While the device is being assigned off the UI thread, the control stays hidden and the
        /// wait cursor shows.
        /// </summary>
        private void PositionAccuracyCalibrationUI_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                afracoDelayVolumeControl.Visible = false;
                this.Cursor = Cursors.WaitCursor;
                Thread thread = new System.Threading.Thread(() =>
                {
                    this.InitializeAfracoPositionAccuracyControl();
                    // Invoke needs a live window handle. The check skips marshalling if the UI was
                    // never shown or is already disposed.
                    if (this.IsHandleCreated && !this.IsDisposed)
                    {
                        try
                        {
                            // Exceptions from disposal happening between the check and the Invoke
                            // are swallowed. The control then stays hidden, since its owner is
                            // going away.
                            this.Invoke((MethodInvoker)(() =>
                            {
                                afracoDelayVolumeControl.Visible = true;
                                this.Cursor = Cursors.Default;
                            }));
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }
                });
                thread.Start();
            }
        }

        /// <summary>
        /// Runs on the worker thread and only assigns when the control has no device yet.
        /// </summary>
        private void InitializeAfracoPositionAccuracyControl()
        {
            if (this.afracoDelayVolumeControl.AfracoDevice == null) this.afracoDelayVolumeControl.AfracoDevice = _afracoDevice;
        }

        /// <summary>
        /// Unlike the other tools, this also calls UpdateLRSFile right after seeding status and
        /// comment.
        /// </summary>
        private void InitializeTestResult()
        {
            _testResult = this.Test.TestResult;
            if (_testResult != null)
            {
                _testResult.SET_TESTSTATUS = afracoDelayVolumeControl.TestStatus;
                this.SetTestComment(afracoDelayVolumeControl.TestComment);
                this.UpdateLRSFile();
            }
        }

        #endregion
    }
}
