/*
 * Shows one LC module's current state in a single docked label, whose text and background colour
 * follow events from a device driver. DeviceDriver attaches the driver once and subscribes to its
 * DataReceived event. SetFilter picks the module and refreshes the display at once. Each incoming
 * LCEventData whose module identifier matches the filter calls UpdateState, which moves onto the
 * UI thread, reads the module's "Ready" state machine entry and recolours the label from the
 * common state machines. Dispose removes the subscription before releasing components.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public class DeviceStatePanel : UserControl, ILdtVisualStyleSupport
    {
        /// <summary>
        /// Stays null until DeviceDriver is set; UpdateState returns without touching the label
        /// while it is null.
        /// </summary>
        private IxteVexDevDrv mLCDriver;
        /// <summary>
        /// Null until SetFilter receives a non-null module; DataReceived events are ignored while
        /// it is null.
        /// </summary>
        private LC1100Module mFilter;
        /// <summary>
        /// Grows by one formatted state line plus a newline on each UpdateState that finds a state,
        /// and is never trimmed.
        /// </summary>
        private string mStateHistory;

        public DeviceStatePanel()
        {
            InitializeComponent();
            mStateHistory = "";
        }

        public IxteVexDevDrv DeviceDriver
        {
            set
            {
                // Once a driver is held, later assignments are ignored, so the handler is
                // subscribed to only one driver and only once.
                if (mLCDriver == null)
                {
                    mLCDriver = value;
                    mLCDriver.DataReceived += mLCDriver_DataReceived;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (mLCDriver != null)
            {
                // Unsubscribing stops the driver from calling UpdateState on this control after it
                // is disposed.
                mLCDriver.DataReceived -= mLCDriver_DataReceived;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void SetFilter(LC1100Module filter)
        {
            if (filter == null)
            {
                // A null filter keeps the previous module and leaves the display unchanged.
                return;
            }

            mFilter = filter;
            UpdateState();
        }

        private delegate void UpdateStateCall();

        private void UpdateState()
        {
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run UpdateState, so the
                // code below touches the label only on the UI thread.
                Invoke(new UpdateStateCall(UpdateState));
                return;
            }

            if (mLCDriver == null)
            {
                return;
            }

            LCEventData state = mLCDriver.LookupStateMachine(mFilter, "Ready");

            // update display
            if (state != null)
            {
                // For a localized description D and code C, the text becomes D followed by six
                // spaces and ("C").
                string s = string.Format(CultureInfo.CurrentUICulture, "{0}      (\"{1}\")", state.CodeDescriptionLocalized,  state.Code);
                DeviceStateLabel.Text = s;

                mStateHistory += s;
                mStateHistory += Environment.NewLine;

                // update device LED display state
                DeviceStateLabel.BackColor = GetDeviceLEDColor();
            }
            else
            {
                // When no state is found, the text keeps its last value and only the colour
                // changes.
                DeviceStateLabel.BackColor = Color.Gray;
            }
        }

        /// <summary>
        /// Checks run in priority order: an error gives red, then not-ready or analysis pending
        /// gives yellow, and otherwise the run state decides. Gray is the fallback for every other
        /// case.
        /// </summary>
        private Color GetDeviceLEDColor()
        {
            if (LC1100ErrorSTM.Error == mLCDriver.GetCommonStateMachines(mFilter).ErrorSTM)
            {
                return Color.Red;
            }

            if (LC1100ReadySTM.NotReady == mLCDriver.GetCommonStateMachines(mFilter).ReadySTM)
            {
                return Color.Yellow;
            }

            if (LC1100AnalysisSTM.AnalysisPending == mLCDriver.GetCommonStateMachines(mFilter).AnalysisSTM)
            {
                return Color.Yellow;
            }

            Color lEDcolor = Color.Gray;

            switch (mLCDriver.GetCommonStateMachines(mFilter).RunSTM)
            {
                case LC1100RunSTM.PreRun:
                    lEDcolor = Color.Yellow;
                    break;
                case LC1100RunSTM.PostRun:
                    lEDcolor = Color.Gray;
                    break;
                case LC1100RunSTM.Shutdown:
                    lEDcolor = Color.Yellow;
                    break;
                case LC1100RunSTM.Unknown:
                    if (mLCDriver.GetCommonStateMachines(mFilter).ReadySTM == LC1100ReadySTM.NotReady)
                    {
                        lEDcolor = Color.Yellow;
                    }
                    else
                    {
                        lEDcolor = Color.Gray;
                    }

                    break;
                default:
                    lEDcolor = Color.Gray;
                    break;
            }

            return lEDcolor;
        }

        private void mLCDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            if (mFilter == null)
            {
                return;
            }

            // Only LCEventData for the filtered module causes a refresh; other data types and
            // other modules are dropped.
            if (e.Data is LCEventData)
            {
                LCEventData data = e.Data as LCEventData;
                if (data.ModuleUniqueIdentifier == mFilter.ModuleUniqueIdentifier)
                {
                    UpdateState();
                }
            }
        }

        /// <summary>
        /// Applies the visual style to this control.
        /// </summary>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            // This control doesn't have a visual style, but we need to support ILdtVisualStyleSupport in order to get notified that our parent application has
            // had its visual style changed.
        }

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
            this.DeviceStateLabel.TextAlign = ContentAlignment.MiddleCenter;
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

        private System.Windows.Forms.Label DeviceStateLabel;

        private System.ComponentModel.IContainer components = null;
    }
}
