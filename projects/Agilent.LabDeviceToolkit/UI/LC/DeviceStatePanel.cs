/*
 * Shows one LC module's current state as a single coloured label, for a driver that is attached
 * once and a module filter that can be swapped. Whenever the driver raises DataReceived for the
 * filtered module, or a new filter is set, UpdateState reads the module's "Ready" state entry. It
 * then writes the localized description and code into the label, appends that text to a history
 * string and picks a background colour from the module's common state machines. Calls from other
 * threads are marshalled onto the control's thread first.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.UI.LC
{
    /// <summary>
    /// An instance control that displays the state of the the device
    /// </summary>
    public class DeviceStatePanel : UserControl, ILdtVisualStyleSupport
    {
        /// <summary>
        /// Attached through DeviceDriver; stays null until then, and UpdateState does nothing while
        /// it is null.
        /// </summary>
        private IxteVexDevDrv        mLCDriver;
        /// <summary>
        /// Module whose state is shown. Incoming data is ignored until SetFilter stores one.
        /// </summary>
        private LC1100Module           mFilter;

        /// <summary>
        /// Every message written to the label is appended here, each followed by a newline.
        /// </summary>
        private string mStateHistory;

        private System.Windows.Forms.Label DeviceStateLabel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Lets UpdateState hand a call to itself to Invoke when it runs off the control's thread.
        /// </summary>
        private delegate void UpdateStateCall();

        /// <summary>
        /// Host Status Class Constructor
        /// </summary>
        public DeviceStatePanel()
        {
            InitializeComponent();
            mStateHistory = "";
        }

        /// <summary>
        /// set the specific device driver.  Can only be done once
        /// </summary>
        public IxteVexDevDrv DeviceDriver
        {
            set
            {
                // Only the first non-null driver is kept and subscribed, so later assignments
                // cannot leave a second DataReceived handler attached.
                if ( mLCDriver == null )
                {
                    mLCDriver = value;
                    mLCDriver.DataReceived += mLCDriver_DataReceived;
                }
            }
        }

        /// <summary>
        /// enforce no memory leak
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Detaches the handler so the driver's event no longer points at this control after
            // disposal.
            if (mLCDriver != null)
                mLCDriver.DataReceived -= mLCDriver_DataReceived;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        ///<summary>The filter determines what module status will be shown</summary>
        public void SetFilter(LC1100Module filter)
        {
            // A null filter leaves the current module and display unchanged.
            if (filter == null)
                return;

            this.mFilter     = filter;
            // Refreshes at once rather than waiting for the next DataReceived for the new module.
            this.UpdateState();
        }

        /// <summary>
        /// update the display of the state of the module
        /// </summary>
        private void UpdateState()
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks until the re-entrant call has finished on the control's thread, so
                // the label and history are only changed there.
                this.Invoke(new UpdateStateCall(this.UpdateState));
                return;
            }

            if (this.mLCDriver == null)
                return;

            // If no "Ready" entry is found, the label keeps its previous text and only turns gray.
            var data = this.mLCDriver.LookupStateMachine(mFilter, "Ready");
            if (data != null)
            {
                // Example: a description "Idle" with code 3 shows as Idle followed by six spaces
                // and ("3").
                string stateMsg = string.Format(CultureInfo.CurrentUICulture, "{0}      (\"{1}\")", data.CodeDescriptionLocalized, data.Code);
                DeviceStateLabel.Text = stateMsg;
                mStateHistory += stateMsg;
                mStateHistory += System.Environment.NewLine;

                this.DeviceStateLabel.BackColor = this.GetDeviceLEDColor();
            }
            else
            {
                this.DeviceStateLabel.BackColor = System.Drawing.Color.Gray;
            }
        }

        /// <summary>
        /// update the led color
        /// </summary>
        private System.Drawing.Color GetDeviceLEDColor()
        {
            // Checks run in priority order: an error state gives red before any ready, analysis or
            // run state is considered.
            if (LC1100ErrorSTM.Error == mLCDriver.GetCommonStateMachines(this.mFilter).ErrorSTM)
            {
                return System.Drawing.Color.Red;
            }
            if (LC1100ReadySTM.NotReady == mLCDriver.GetCommonStateMachines(this.mFilter).ReadySTM)
            {
                return System.Drawing.Color.Yellow;
            }
            if (LC1100AnalysisSTM.Analysis == mLCDriver.GetCommonStateMachines(this.mFilter).AnalysisSTM)
            {
                return System.Drawing.Color.Yellow;
            }

            System.Drawing.Color retColor = System.Drawing.Color.Gray;

            // Reached only when there is no error, the module is not NotReady and no analysis is
            // running. Run and PostRun give yellow; every other run state gives gray.
            switch (mLCDriver.GetCommonStateMachines(this.mFilter).RunSTM)
            {
                case LC1100RunSTM.Run:
                    retColor = System.Drawing.Color.Yellow;
                    break;

                case LC1100RunSTM.Shutdown:
                    retColor = System.Drawing.Color.Gray; 
                    break;

                case LC1100RunSTM.PostRun:
                    retColor = System.Drawing.Color.Yellow; 
                    break;

                case LC1100RunSTM.Unknown:
                    if (LC1100ReadySTM.NotReady == mLCDriver.GetCommonStateMachines(this.mFilter).ReadySTM)
                    {
                        retColor = System.Drawing.Color.Yellow; 
                    }
                    else
                    {
                        retColor = System.Drawing.Color.Gray; 
                    }
                break;

                default :
                    retColor = System.Drawing.Color.Gray; 
                    break;
            }

            return retColor;
        }

        /// <summary>
        /// update any control that needs information about the new data
        /// </summary>
        private void mLCDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // Data that arrives before a filter is set is dropped.
            if (mFilter == null)
                return;

            if (e.Data is LCEventData)
            {
                var data = (LCEventData)e.Data;
                // Only events from the filtered module refresh the display; events from other
                // modules on the same driver are skipped.
                if (data.ModuleUniqueIdentifier == mFilter.ModuleUniqueIdentifier)
                {
                    this.UpdateState();
                }
            }
        }

        #region  IVisualStyleSupport interface implementation (optional)

        /// <summary>
        /// This method is called by the LDT framework to apply a visual style.
        /// </summary>
        /// <param name="visualStyle">Provides the settings for one or more style properties.</param>
        /// <remarks>This is an optional interface usually provided to override the default visual
        /// style that is used in the LDT user interface.</remarks>
        public void ApplyVisualStyle(Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
        {}
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Before the first update, the label shows "Ready" on a yellow background.
        /// </summary>
        private void InitializeComponent()
        {
            this.DeviceStateLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // DeviceStateLabel
            //
            this.DeviceStateLabel.AutoEllipsis = true;
            this.DeviceStateLabel.BackColor = System.Drawing.Color.Yellow;
            this.DeviceStateLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DeviceStateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DeviceStateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.DeviceStateLabel.Location = new System.Drawing.Point(0, 0);
            this.DeviceStateLabel.Name = "DeviceStateLabel";
            this.DeviceStateLabel.Size = new System.Drawing.Size(225, 34);
            this.DeviceStateLabel.TabIndex = 9;
            this.DeviceStateLabel.Text = "Ready";
            this.DeviceStateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // DeviceStatePanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DeviceStateLabel);
            this.Name = "DeviceStatePanel";
            this.Size = new System.Drawing.Size(225, 34);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
