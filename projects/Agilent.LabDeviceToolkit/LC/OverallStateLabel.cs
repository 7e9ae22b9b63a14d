/*
 * Shows one combined state for a whole LC instrument instead of one module.
 * GetCurrentStateColorAndText reads the module list from the instrument, or from the device driver
 * when there is no instrument. It folds each module's color, text and EMF state into a single
 * result by fixed precedence. Device events redraw on the UI thread. Protocol events set a flag so
 * that the next redraw shows Unknown, and the flag is cleared again later through the message
 * queue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Shows icon and overall device state on single control for LC
    /// </summary>
    public class OverallStateLabel : ModuleLabel
    {
        #region Privates

        /// <summary>
        /// flag to determine if instrument is valid.
        /// </summary>
        private bool instrumentIsInvalid = false;

        #endregion (Privates)
        #region Construction and initialization

        /// <summary>
        /// Default constructor
        /// </summary>
        public OverallStateLabel()
        {
            InitializeComponent();

            // Columns 0 to 2 start hidden; column 2 comes back only while a module list is
            // available to summarize.
            HideColumn(0);
            HideColumn(1);
            HideColumn(2);

        }

        #endregion (Construction and initialization)

        #region Overrides
        /// <summary>
        /// Gets string and color that indicates state of the device and any specific identification. Override in device specific control to customize behavior.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="state"></param>
        protected override void GetCurrentStateColorAndText(ref Color color, ref string state, ref ModuleLabelEMFState emfState, ref string emfStateText)
        {
            // Defaults cover the early return: gray, not applicable, no advisory text and the EMF
            // column hidden.
            emfStateText = "";
            color = Color.Gray;
            state = Strings.NotApplicable;
            HideColumn(2);

            // The && binds tighter than ||, so Unknown is shown when the flag is set, or when both
            // the instrument and the driver are null.
            if (this.instrumentIsInvalid || mInstrument == null && this.mDeviceDriver == null)
            {
                emfState = ModuleLabelEMFState.Unknown;
                return;
            }

            List<LC1100Module> modulelist = null;
            // The instrument's module list is preferred; the driver's list is read only when there
            // is no instrument.
            if (mInstrument != null)
            {
                modulelist = mInstrument.Modules;
            }
            else
            {
                modulelist = mDeviceDriver.Modules;
            }

            if (modulelist != null)
            {
                ShowColumn(2);
                Color minionColor = Color.Gray;
                // The state text is cleared here, so a list whose modules are all gray yields gray
                // with empty text, not the not-applicable string.
                state = "";
                string text = "";
                ModuleLabelEMFState minionEmfState = ModuleLabelEMFState.Unknown;
                // The EMF result starts at NotUsed and can only rise through OK, then Warning,
                // then Critical. Modules reporting other states leave it unchanged.
                emfState = ModuleLabelEMFState.NotUsed;
                string AdvisoryText = String.Empty;
                foreach (LC1100Module module in modulelist)
                {
                    // The same color, text, EMF state and advisory variables are reused for every
                    // module, so each call must set them fresh.
                    this.GetCurrentStateColorAndText(module, ref minionColor, ref text, ref minionEmfState, ref AdvisoryText);
                    if (minionEmfState == ModuleLabelEMFState.Critical)
                    {
                        // Only the first Critical module supplies emfStateText; later Critical
                        // modules do not replace it, and Warning or OK never set it.
                        if (emfState != ModuleLabelEMFState.Critical)
                        {
                            emfState = ModuleLabelEMFState.Critical;
                            emfStateText = AdvisoryText;
                        }
                    }
                    else if (minionEmfState == ModuleLabelEMFState.Warning)
                    {
                        if (emfState != ModuleLabelEMFState.Critical)
                        {
                            emfState = ModuleLabelEMFState.Warning;
                        }
                    }
                    else if (minionEmfState == ModuleLabelEMFState.OK)
                    {
                        if (emfState != ModuleLabelEMFState.Critical && emfState != ModuleLabelEMFState.Warning)
                        {
                            emfState = ModuleLabelEMFState.OK;
                        }
                    }

                    // Color precedence is Red, then Blue or Fuchsia, then Yellow, then Lime, and
                    // the state text comes from the module that set the color. For modules Lime,
                    // Red, Yellow, Lime is taken first, Red replaces it, and Yellow is ignored.
                    // Within one rank the first module wins, so a Fuchsia module after a Blue one
                    // changes nothing.
                    if (Color.Red != color && Color.Red == minionColor)
                    {
                        color = minionColor;
                        state = text;
                    }
                    else if (Color.Red != color && Color.Blue != color && Color.Fuchsia != color && (Color.Blue == minionColor || Color.Fuchsia == minionColor))
                    {
                        color = minionColor;
                        state = text;
                    }
                    else if (Color.Red != color && Color.Blue != color && Color.Fuchsia != color && Color.Yellow != color && Color.Yellow == minionColor)
                    {
                        color = minionColor;
                        state = text;
                    }
                    else if (Color.Red != color && Color.Blue != color && Color.Fuchsia != color && Color.Yellow != color && Color.Lime != color && Color.Lime == minionColor)
                    {
                        color = minionColor;
                        state = text;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the module label using the device event data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnDeviceEvent(object sender, ComponentDataEventArgs e)
        {
            // Events may arrive on a worker thread; Invoke re-enters this method synchronously on
            // the control's UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new OnDeviceEventDelegate(OnDeviceEvent), new object[] { sender, e });
                return;
            }

            LCEventData eventData = e.Data as LCEventData;
            // Events whose data is not LCEventData are ignored without a redraw.
            if (eventData == null)
                return;

            this.ShowCurrentDeviceState();
        }

        void SetInstrumentValid()
        {
            this.instrumentIsInvalid = false;
        }

        /// <summary>
        /// Updates the module label using the protocol event data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnProtocolEvent(object sender, ComponentDataEventArgs e)
        { 
            LCEventData eventData = e.Data as LCEventData;

            // The refresh while this flag is set shows Unknown. The flag is cleared by a message
            // queued behind pending UI work, so later refreshes show real states. Without a handle
            // the flag is cleared at once.
            this.instrumentIsInvalid = true;
            this.ShowCurrentDeviceState();

            // prepare to reload status
            if (this.IsHandleCreated)
            {
                // BeginInvoke queues the reset behind pending UI work instead of running it
                // inline, so the redraw above still sees the flag set.
                this.BeginInvoke(new MethodInvoker(SetInstrumentValid));
            }
            else
            {
                // Without a window handle nothing can be queued, so the flag is cleared at once.
                this.SetInstrumentValid();
            }
        }

        #endregion (Overrides)

        #region Implements IDispose

        /// <summary>
        /// Disposes of the resources (other than memory) used by the <see cref="Agilent.LabDeviceToolkit.LC.OverallStateLabel"/>.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion (Implements IDispose)


        #region Component Designer generated code


        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Part of InitializeComponent. Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OverallStateLabel));
            this.Column1.SuspendLayout();
            this.Column2.SuspendLayout();
            this.DeviceLabelPanel.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.Column3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.DeviceStatePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EMFPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstStatPicture)).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(this.Column1, "Column1");
            resources.ApplyResources(this.Column2, "Column2");
            resources.ApplyResources(this.DeviceLabelPanel, "DeviceLabelPanel");
            resources.ApplyResources(this.panel5, "panel5");
            resources.ApplyResources(this.label6, "label6");
            resources.ApplyResources(this.FirmwareLabel, "FirmwareLabel");
            resources.ApplyResources(this.panel2, "panel2");
            resources.ApplyResources(this.label2, "label2");
            resources.ApplyResources(this.SerialNumberLabel, "SerialNumberLabel");
            resources.ApplyResources(this.groupBox1, "groupBox1");
            resources.ApplyResources(this.panel3, "panel3");
            resources.ApplyResources(this.TypeNameLabel, "TypeNameLabel");
            this.Column3.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.Column3, "Column3");
            resources.ApplyResources(this.panel4, "panel4");
            resources.ApplyResources(this.DeviceStatePanel, "DeviceStatePanel");
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.OrigTypeLabel.AutoEllipsis = true;
            resources.ApplyResources(this.OrigTypeLabel, "OrigTypeLabel");
            this.StateImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("StateImages.ImageStream")));
            this.StateImages.Images.SetKeyName(0, "Yellow");
            this.StateImages.Images.SetKeyName(1, "Red");
            this.StateImages.Images.SetKeyName(2, "Gray");
            this.StateImages.Images.SetKeyName(3, "Lime");
            this.StateImages.Images.SetKeyName(4, "Fuchsia");
            this.StateImages.Images.SetKeyName(5, "Blue");
            resources.ApplyResources(this.panel1, "panel1");
            resources.ApplyResources(this.OptionsLabel, "OptionsLabel");
            resources.ApplyResources(this.Column3BorderLine, "Column3BorderLine");
            resources.ApplyResources(this.Column2BorderLine, "Column2BorderLine");
            resources.ApplyResources(this.EMFHeaderLabel, "EMFHeaderLabel");
            resources.ApplyResources(this.EMFPictureBox, "EMFPictureBox");
            this.EMFLabel.AutoEllipsis = true;
            resources.ApplyResources(this.EMFLabel, "EMFLabel");
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            resources.ApplyResources(this.InstStatPicture, "InstStatPicture");
            resources.ApplyResources(this.StatusHeaderLabel, "StatusHeaderLabel");
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            BitmapHeight = 135;
            BitmapWidth = 785;
            EventTimerInterval = 400;
            this.Name = "OverallStateLabel";
            this.Column1.ResumeLayout(false);
            this.Column2.ResumeLayout(false);
            this.DeviceLabelPanel.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.Column3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.DeviceStatePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.EMFPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstStatPicture)).EndInit();
            this.ResumeLayout(false);
        }


        #endregion //Component Designer generated code
    }
}
