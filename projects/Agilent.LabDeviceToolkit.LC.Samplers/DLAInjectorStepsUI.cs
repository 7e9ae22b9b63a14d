/*
 * Drives a sampler injector step by step from buttons. The base step overrides each send one
 * instrument command and wait for event "4260". The six extra buttons go through
 * ExecuteCommandWithEvent, which logs the step and its outcome around the same kind of call. When
 * the UI initializes, it loads and starts command sequence 9 and fills the volume box from the
 * installed syringe. When the UI is released, it reloads sequence 9 with a different SRNG argument
 * before running the base release handler.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Supplies this sampler's command strings and timeouts for the inherited step buttons and adds
    /// six buttons of its own.
    /// </summary>
    public class DLAInjectorStepsUI : InjectorStepsUI
    {
        /// <summary>
        /// These six buttons are created, added to mMainPanel and wired to their Click handlers in
        /// InitializeComponent.
        /// </summary>
        protected Button mFlushValveSolventButton;
        protected Button mFlushValveNeedleButton;
        protected Button mValveToFillPosButton;
        protected Button ValveToInjectButton;
        protected Button mEjectButton;
        protected Button mDrawFromFlushButton;

        private System.ComponentModel.IContainer components = null;

        public DLAInjectorStepsUI()
        {
            InitializeComponent();           
            SetSamplerImage(Images.dla, Color.Teal);            
        }

        /// <summary>
        /// Disables the buttons, logs a step titled with the clicked button's text, then blocks
        /// until the reply or event arrives. The sender must be a Button because its Text is read
        /// through a cast.
        /// </summary>
        private void ExecuteCommandWithEvent(object sender, string command, int timeout, string[] eventCodes)
        {
            DisableButtons();
            AddStep(String.Format(CultureInfo.CurrentUICulture, Strings.LogbookEntryGeneric, ((Button)sender).Text), Strings.StatusInProgress);
            LCReplyData reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, command, timeout, true, eventCodes);
           
             // A rejected command is logged as an error with the reply's localized description and
             // code.
             if (!reply.IsAcceptedCommand)
            {
                UpdateStep(String.Format(CultureInfo.CurrentUICulture, Strings.StatusErrorWithMessageAndErrorCode, reply.CodeDescriptionLocalized, reply.Code), true);
            }
            else
            {
                // An accepted command whose event data never arrived is logged as a timeout, not
                // as done.
                if (reply.AdditionalLabDeviceData != null)
                {
                    UpdateStep(Strings.StatusDone, false);
                }
                else
                {
                    UpdateStep(Strings.StatusTimeout, true);
                }                
            }
           
            EnableButtons();
        }

        private void mFlushValveSolventButton_Click(object sender, EventArgs e)
        {
            ExecuteCommandWithEvent(sender, "SOLV 1", 18000, new string[] { "4260" });
        }

        private void mFlushValveNeedleButton_Click(object sender, EventArgs e)
        {
            ExecuteCommandWithEvent(sender, "SOLV 0", 18000, new string[] { "4260" });
        }

        private void mValveToFillPosButton_Click(object sender, EventArgs e)
        {
            ExecuteCommandWithEvent(sender, "VLVE 2,0,1", 18000, new string[] { "4260" });
        }

        /// <summary>
        /// Sends the same valve command as the fill-position button, but with a 15000 ms timeout
        /// instead of 18000 ms.
        /// </summary>
        protected override LCReplyData OnValveBypass(object sender, EventArgs e)
        {
            return Instrument.SendAndWaitForEvent(ModuleUnderTest, "VLVE 2,0,1", 15000, true, new string[] { "4260" });
        }

        /// <summary>
        /// Reads the syringe volume from ACT:IVOL? to size the timeout for the home move. If the
        /// query is rejected or the reply does not parse, it falls back to a fixed 90000 ms.
        /// </summary>
        protected override LCReplyData OnPlungerHome(object sender, EventArgs e)
        {
            LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "ACT:IVOL?");
            if (reply.IsAcceptedCommand)
            {
                double volume;
                if (Double.TryParse(reply.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
                {
                    // Timeout scales with the syringe volume: 1500 ms per uL,
                    // padded by 5 seconds.
                    int timeOut = (1500 * Convert.ToInt32(volume)) + 5000;
                    return Instrument.SendAndWaitForEvent(ModuleUnderTest, "SRNG 3,0,0.6", timeOut, true, new string[] { "4260" });
                }
            }

            return Instrument.SendAndWaitForEvent(ModuleUnderTest, "SRNG 3,0,0.6", 90000, true, new string[] { "4260" });
        }

        protected override LCReplyData OnNeedleUp(object sender, EventArgs e)
        {
            return Instrument.SendAndWaitForEvent(ModuleUnderTest, "NDLE 0,0,0", 15000, true, new string[] { "4260" });
        }

        /// <summary>
        /// Raises the needle before the tray move. The move runs only if the needle-up reply was
        /// accepted and carried event data; otherwise the needle-up reply is returned so the caller
        /// sees that failure.
        /// </summary>
        protected override LCReplyData OnMoveToLocation(object sender, EventArgs e, string apos)
        {
            LCReplyData reply;

            reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "NDLE 0,0,0", 15000, true, new string[] { "4260" });
            if (reply.Type == LCReplyData.ReplyType.ReplyAccepted && reply.AdditionalLabDeviceData != null)
            {
                reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:MOVE " + apos, 15000, true, new string[] { "4260" });
            }

            return reply;
        }

        protected override LCReplyData OnNeedleIntoSample(object sender, EventArgs e, string apos)
        {
            return Instrument.SendAndWaitForEvent(ModuleUnderTest, "NDLE 2,0,2," + apos, 15000, true, new string[] { "4260" });
        }

        /// <summary>
        /// The volume is formatted invariantly with two decimals, so 10 gives "SRNG 0,10.00,0.6".
        /// </summary>
        protected override LCReplyData OnDraw(object sender, EventArgs e, double volume)
        {
            string command = String.Format(CultureInfo.InvariantCulture, "SRNG 0,{0},0.6", volume.ToString("0.00", CultureInfo.InvariantCulture));


            // Timeout scales with the draw volume: 600 ms per uL,
            // padded by 4 seconds.
            int timeOut = (600 * Convert.ToInt32(volume)) + 4000;
            return Instrument.SendAndWaitForEvent(ModuleUnderTest, command, timeOut, true, new string[] { "4260" });
        }

        protected override LCReplyData OnNeedleIntoSeat(object sender, EventArgs e)
        {
            return Instrument.SendAndWaitForEvent(ModuleUnderTest, "NDLE 1,0,0", 20000, true, new string[] { "4260" });
        }

        protected override LCReplyData OnValveMainpass(object sender, EventArgs e)
        {
            return Instrument.SendAndWaitForEvent(ModuleUnderTest, "VLVE 0,0,1", 30000, true, new string[] { "4260" });
        }

        private void mEjectButton_Click(object sender, EventArgs e)
        {
            ExecuteCommandWithEvent(sender, "EJCT -0.02,0.6,3", 180000, new string[] { "4260" });
        }

        private void ValveToInjectButton_Click(object sender, EventArgs e)
        {
            ExecuteCommandWithEvent(sender, "VLVE 0,0,1", 18000, new string[] { "4260" });
        }

        /// <summary>
        /// Runs when the base UI reports it is initialized. It sets the default tray location,
        /// sends sequence 9 without checking the reply, then queries IVOL? for the syringe volume.
        /// </summary>
        private void DLAInjectorStepsUI_UIInitialized(object sender, EventArgs e)
        {
            mLocationTextBox.Text = GetDefaultTrayLocation();

            // Several commands go in one string separated by semicolons, and each sequence step is
            // quoted inside ISEQ. The first step's SRNG argument is 9 here and 0.6 in the release
            // handler.
            string cosyCommand = "COSY:NEW 9;" +
                    "COSY:ISEQ 9, \"SRNG 3,0,9\";" +
                    "COSY:ISEQ 9, \"NDLE 1,0,0\";" +
                    "COSY:ISEQ 9, \"VLVE 0,0,1\";" +
                    "COSY:STRT 9;";


            Instrument.SendCommand(ModuleUnderTest, cosyCommand);

             // Get the volume of the installed syringe
             LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "IVOL?");                        

            // If the query is rejected or the reply is not a number, the box shows 5 formatted in
            // the current culture, for example "5.00" or "5,00".
            if (reply.IsAcceptedCommand)
            {
                double volume = 0;
                if (Double.TryParse(reply.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
                {
                    mVolumeTextBox.Text = volume.ToString("0.00", CultureInfo.CurrentCulture);
                }
                else
                {
                    const double defaultVolume = 5;
                    mVolumeTextBox.Text = defaultVolume.ToString("0.00", CultureInfo.CurrentCulture);
                }
            }
            else
            {
                const double defaultVolume = 5;
                mVolumeTextBox.Text = defaultVolume.ToString("0.00", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Parses the box in the current culture, matching how the initialize handler wrote it.
        /// Volumes below zero or above the base mSyringeVolume are rejected.
        /// </summary>
        private void mDrawFromFlushButton_Click(object sender, EventArgs e)
        {
            double volume = 0;
            if (!Double.TryParse(mVolumeTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out volume) || (volume < 0) || (volume > mSyringeVolume))
            {
                // The 5 is used only in the error message; the text box keeps the bad entry and
                // gets focus.
                volume = (double)5;              
                Test.ShowMessageBox(String.Format(CultureInfo.CurrentUICulture, Strings.MessageInvalidVolume, volume.ToString("0.00", CultureInfo.CurrentCulture)), UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                mVolumeTextBox.Focus();
            }
            else
            {
                // Invariant formatting keeps '.' as the decimal separator in the command whatever
                // the UI culture is.
                string command = String.Format(CultureInfo.InvariantCulture, "DRAW {0},0.6,6", volume.ToString("0.00", CultureInfo.InvariantCulture));

                // Timeout scales with the draw volume: 60000 ms per uL,
                // padded by 1.5 seconds.
                int timeOut = (60000 * Convert.ToInt32(volume)) + 1500;

                ExecuteCommandWithEvent(sender, command, timeOut, new string[] { "4260" });
            }
        }

        /// <summary>
        /// Sends the release version of sequence 9, without checking the reply, before handing over
        /// to the base release handler.
        /// </summary>
        private void DLAInjectorStepsUI_UIReleasing(object sender, EventArgs e)
        {          
            string cosyCommand = "COSY:NEW 9;" +
                    "COSY:ISEQ 9, \"SRNG 3,0,0.6\";" +
                    "COSY:ISEQ 9, \"NDLE 1,0,0\";" +
                    "COSY:ISEQ 9, \"VLVE 0,0,1\";" +
                    "COSY:STRT 9;";

            Instrument.SendCommand(ModuleUnderTest, cosyCommand);

            InjectorStepsUI_UIReleasing(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SetChildIndex(control, 0) moves that control to the front, so the later calls win.
        /// This puts mDrawFromFlushButton frontmost. The UIInitialized and UIReleasing handlers are
        /// also attached here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DLAInjectorStepsUI));
            this.mFlushValveNeedleButton = new System.Windows.Forms.Button();
            this.mFlushValveSolventButton = new System.Windows.Forms.Button();
            this.mValveToFillPosButton = new System.Windows.Forms.Button();
            this.mEjectButton = new System.Windows.Forms.Button();
            this.ValveToInjectButton = new System.Windows.Forms.Button();
            this.mDrawFromFlushButton = new System.Windows.Forms.Button();
            this.mMainPanel.SuspendLayout();
            this.mProgressPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.samplerPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // mMainPanel
            // 
            this.mMainPanel.Controls.Add(this.mDrawFromFlushButton);
            this.mMainPanel.Controls.Add(this.ValveToInjectButton);
            this.mMainPanel.Controls.Add(this.mEjectButton);
            this.mMainPanel.Controls.Add(this.mValveToFillPosButton);
            this.mMainPanel.Controls.Add(this.mFlushValveSolventButton);
            this.mMainPanel.Controls.Add(this.mFlushValveNeedleButton);
            resources.ApplyResources(this.mMainPanel, "mMainPanel");
            this.mMainPanel.Controls.SetChildIndex(this.mDeviceTypeLabel, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mVolumeUnitLabel, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mResetButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mHomeButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mNeedleUpButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mMoveButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mSampleButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mDrawButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mNeedleUpButton2, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mSeatButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mMainpassButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mVolumeTextBox, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mVolumeLabel, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mLocationLabel, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mLocationTextBox, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mBypassButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.samplerPicture, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mDeviceNameLabel, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mDeviceSerialNumberLabel, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mFlushValveNeedleButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mFlushValveSolventButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mValveToFillPosButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mEjectButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.ValveToInjectButton, 0);
            this.mMainPanel.Controls.SetChildIndex(this.mDrawFromFlushButton, 0);
            // 
            // mProgressPanel
            // 
            resources.ApplyResources(this.mProgressPanel, "mProgressPanel");
            // 
            // mLocationTextBox
            // 
            resources.ApplyResources(this.mLocationTextBox, "mLocationTextBox");
            // 
            // mVolumeUnitLabel
            // 
            resources.ApplyResources(this.mVolumeUnitLabel, "mVolumeUnitLabel");
            // 
            // mLocationLabel
            // 
            resources.ApplyResources(this.mLocationLabel, "mLocationLabel");
            // 
            // mVolumeLabel
            // 
            resources.ApplyResources(this.mVolumeLabel, "mVolumeLabel");
            // 
            // mVolumeTextBox
            // 
            resources.ApplyResources(this.mVolumeTextBox, "mVolumeTextBox");
            // 
            // mResetButton
            // 
            resources.ApplyResources(this.mResetButton, "mResetButton");
            // 
            // mMainpassButton
            // 
            resources.ApplyResources(this.mMainpassButton, "mMainpassButton");
            // 
            // mSeatButton
            // 
            resources.ApplyResources(this.mSeatButton, "mSeatButton");
            // 
            // mNeedleUpButton2
            // 
            resources.ApplyResources(this.mNeedleUpButton2, "mNeedleUpButton2");
            // 
            // mDrawButton
            // 
            resources.ApplyResources(this.mDrawButton, "mDrawButton");
            // 
            // mSampleButton
            // 
            resources.ApplyResources(this.mSampleButton, "mSampleButton");
            // 
            // mMoveButton
            // 
            resources.ApplyResources(this.mMoveButton, "mMoveButton");
            // 
            // mNeedleUpButton
            // 
            resources.ApplyResources(this.mNeedleUpButton, "mNeedleUpButton");
            // 
            // mHomeButton
            // 
            resources.ApplyResources(this.mHomeButton, "mHomeButton");
            // 
            // mBypassButton
            // 
            resources.ApplyResources(this.mBypassButton, "mBypassButton");
            // 
            // samplerPicture
            // 
            resources.ApplyResources(this.samplerPicture, "samplerPicture");
            // 
            // mDeviceNameLabel
            // 
            resources.ApplyResources(this.mDeviceNameLabel, "mDeviceNameLabel");
            // 
            // mDeviceSerialNumberLabel
            // 
            resources.ApplyResources(this.mDeviceSerialNumberLabel, "mDeviceSerialNumberLabel");
            // 
            // mDeviceTypeLabel
            // 
            resources.ApplyResources(this.mDeviceTypeLabel, "mDeviceTypeLabel");
            // 
            // mFlushValveNeedleButton
            // 
            resources.ApplyResources(this.mFlushValveNeedleButton, "mFlushValveNeedleButton");
            this.mFlushValveNeedleButton.Name = "mFlushValveNeedleButton";
            this.mFlushValveNeedleButton.UseVisualStyleBackColor = true;
            this.mFlushValveNeedleButton.Click += new System.EventHandler(this.mFlushValveNeedleButton_Click);
            // 
            // mFlushValveSolventButton
            // 
            resources.ApplyResources(this.mFlushValveSolventButton, "mFlushValveSolventButton");
            this.mFlushValveSolventButton.Name = "mFlushValveSolventButton";
            this.mFlushValveSolventButton.UseVisualStyleBackColor = true;
            this.mFlushValveSolventButton.Click += new System.EventHandler(this.mFlushValveSolventButton_Click);
            // 
            // mValveToFillPosButton
            // 
            resources.ApplyResources(this.mValveToFillPosButton, "mValveToFillPosButton");
            this.mValveToFillPosButton.Name = "mValveToFillPosButton";
            this.mValveToFillPosButton.UseVisualStyleBackColor = true;
            this.mValveToFillPosButton.Click += new System.EventHandler(this.mValveToFillPosButton_Click);
            // 
            // mEjectButton
            // 
            resources.ApplyResources(this.mEjectButton, "mEjectButton");
            this.mEjectButton.Name = "mEjectButton";
            this.mEjectButton.UseVisualStyleBackColor = true;
            this.mEjectButton.Click += new System.EventHandler(this.mEjectButton_Click);
            // 
            // ValveToInjectButton
            // 
            resources.ApplyResources(this.ValveToInjectButton, "ValveToInjectButton");
            this.ValveToInjectButton.Name = "ValveToInjectButton";
            this.ValveToInjectButton.UseVisualStyleBackColor = true;
            this.ValveToInjectButton.Click += new System.EventHandler(this.ValveToInjectButton_Click);
            // 
            // mDrawFromFlushButton
            // 
            resources.ApplyResources(this.mDrawFromFlushButton, "mDrawFromFlushButton");
            this.mDrawFromFlushButton.Name = "mDrawFromFlushButton";
            this.mDrawFromFlushButton.UseVisualStyleBackColor = true;
            this.mDrawFromFlushButton.Click += new System.EventHandler(this.mDrawFromFlushButton_Click);
            // 
            // DLAInjectorStepsUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DLAInjectorStepsUI";
            this.UIReleasing += new System.EventHandler(this.DLAInjectorStepsUI_UIReleasing);
            this.UIInitialized += new System.EventHandler(this.DLAInjectorStepsUI_UIInitialized);
            this.mMainPanel.ResumeLayout(false);
            this.mMainPanel.PerformLayout();
            this.mProgressPanel.ResumeLayout(false);
            this.mProgressPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.samplerPicture)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
