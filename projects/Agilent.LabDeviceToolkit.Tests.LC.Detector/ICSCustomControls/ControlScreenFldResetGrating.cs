/*
 * Resets the grating calibration of a detector module after the user accepts a caution popup. The
 * detector handle is resolved from the base class's device driver and module when the Instrument
 * property changes, and the button's click handler reuses it. The click runs the device commands
 * on a worker task, polls a state machine, then marshals the button re-enable and the result popup
 * back to the UI thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector.ICSCustomControls
{
    public class ControlScreenFldResetGrating : LCCustomControlBase
    {
        private ICL_Det_Highlight _detector;
        private Button btnResetGrating;
        private System.ComponentModel.IContainer components = null;

        public ControlScreenFldResetGrating()
        {
            InitializeComponent();
            _detector = null;
            UIControls2.Utilities.SetCorrectAutoScaleMode(this);

            PropertyChanged += ControlScreenFldResetGrating_PropertyChanged;
        }

        /// <summary>
        /// The detector is resolved once, on the first Instrument change that has both driver and
        /// module, whether or not the control has a window yet.
        /// </summary>
        private void ControlScreenFldResetGrating_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(Instrument):
                    {
                        if (_deviceDriver != null)
                        {
                            if ((_detector == null) && (_module != null))
                            {
                                var instrument = new ICL_Instrument(_deviceDriver);
                                // FirstOrDefault leaves _detector null when no module of this type
                                // has that identifier, so a later Instrument change can try again.
                                _detector = instrument.GetModules<ICL_Det_Highlight>(_module.ModuleUniqueIdentifier).FirstOrDefault();
                            }
                        }
                    }
                    break;
            }
        }

        private void btnResetGrating_Click(object sender, EventArgs e)
        {
            DialogResult rsp = ShowPopup(Strings.FLDGratingResetCaution, MessageBoxButtons.OKCancel);
            if (rsp == DialogResult.Cancel) { return; }

            // Disabled before the task starts so a second click cannot overlap a running reset;
            // both the success and the error path re-enable it.
            btnResetGrating.Enabled = false;

            Task.Run(() =>
            {
                try
                {
                    RaiseCommandSent(_detector.SendCommand("ACQM 0,0,0"));

                    //Wait up to 20 seconds for the detector to idle out
                    LCEventData lc = null;
                    // At most 20 one-second polls: count runs from 20 down to 0. The wait ends
                    // early once the lookup returns null or a code other than 6654, so it lasts
                    // about 20 s at most.
                    int count = 20;
                    do
                    {
                        System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1.0));
                        lc = _detector.LookupStateMachine("FLDMultiWavelength");
                        count--;
                    } while (count > 0 && lc != null && lc.CodeNumber == 6654);

                    // Sent whether the wait ended early or ran out.
                    RaiseCommandSent(_detector.SendCommand("ASSY"));
                    // Control updates go through DoInvokeMethod because this code runs on the
                    // Task.Run thread, not the UI thread.
                    DoInvokeMethod(new MethodInvoker(() =>
                    {
                        btnResetGrating.Enabled = true;
                        ShowPopup(Strings.FLDGratingResetDone, MessageBoxButtons.OK);
                    }));
                }
                catch (Exception ex)
                {
                    // A failure in either command or in the polling lands here; the message is
                    // shown and the button becomes usable again.
                    DoInvokeMethod(new MethodInvoker(() =>
                    {
                        btnResetGrating.Enabled = true;
                        ShowPopup(ex.Message, MessageBoxButtons.OK);
                    }));
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            btnResetGrating = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // btnResetGrating
            // 
            btnResetGrating.Location = new System.Drawing.Point(3, 3);
            btnResetGrating.Name = "btnResetGrating";
            btnResetGrating.Size = new System.Drawing.Size(178, 23);
            btnResetGrating.TabIndex = 0;
            btnResetGrating.Text = "Reset grating calibration";
            btnResetGrating.UseVisualStyleBackColor = true;
            btnResetGrating.Click += new System.EventHandler(btnResetGrating_Click);
            // 
            // ControlScreenFldResetGrating
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(btnResetGrating);
            Name = "ControlScreenFldResetGrating";
            PostPopup = "done";
            PrePopup = "test";
            Size = new System.Drawing.Size(183, 28);
            ResumeLayout(false);

        }
    }
}
