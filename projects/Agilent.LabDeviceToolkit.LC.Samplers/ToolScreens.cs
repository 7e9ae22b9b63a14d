using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Maintenance positions of the autosamplers (ALS): the arm to its home or park position
    /// (TRAY:HOME, TRAY:PARK) and the needle up for its change and back into the seat (NDLE), each
    /// move ending with event 4016. Change needle end is offered only after its start.
    /// </summary>
    public class ALSMaintenancePositionsUI : MaintenancePositionsUI
    {
        private static readonly string[] MoveDone = { "4016" };
        private bool mNeedleChangeStarted = false;

        public ALSMaintenancePositionsUI()
        {
            AttachButtons();
        }

        public ALSMaintenancePositionsUI(LCBase test)
            : base(test)
        {
            AttachButtons();
        }

        private void AttachButtons()
        {
            mArmHomeButton.Click += (s, e) => Move(mArmHomeButton, Strings.StatusArmHomeStart, false,
                () => Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:HOME", 30000, false, MoveDone));
            mParkArmButton.Click += (s, e) => Move(mParkArmButton, Strings.StatusParkArmStart, false,
                () => Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:PARK", 5000, false, MoveDone));
            mChangeNeedleStartButton.Click += (s, e) => Move(mChangeNeedleStartButton, Strings.StatusChangeNeedleStart, true, StartNeedleChange);
            mChangeNeedleEndButton.Click += (s, e) => Move(mChangeNeedleEndButton, Strings.StatusChangeNeedleEnd, false, EndNeedleChange);
            // Until a needle change has started, its end is not offered.
            Load += (s, e) =>
            {
                DisableButtons();
                EnableButtons();
            };
        }

        /// <summary>The needle up, out of the seat, where it is changed.</summary>
        protected virtual LCReplyData StartNeedleChange()
        {
            return Instrument.SendAndWaitForEvent(ModuleUnderTest, "NDLE 0,0,2,1", 15000, false, MoveDone);
        }

        /// <summary>The new needle back into the seat.</summary>
        protected virtual LCReplyData EndNeedleChange()
        {
            return Instrument.SendAndWaitForEvent(ModuleUnderTest, "NDLE 1,0,0", 15000, false, MoveDone);
        }

        protected override void EnableButtons()
        {
            base.EnableButtons();
            // While the needle is out for its change, only its end (and the reset) is offered.
            mArmHomeButton.Enabled = !mNeedleChangeStarted;
            mParkArmButton.Enabled = !mNeedleChangeStarted;
            mChangeNeedleStartButton.Enabled = !mNeedleChangeStarted;
            mChangeNeedleEndButton.Enabled = mNeedleChangeStarted;
        }

        /// <summary>
        /// Sends the button's move unless the door is open and shows its end: ready, the module's
        /// error or a timeout; once it is done, the needle is out for its change or not. The button
        /// and the status it ended with go into the tool's result log and its run's log.
        /// </summary>
        private void Move(Button button, string startStatus, bool needleChangeStarted, Func<LCReplyData> move)
        {
            bool done = false;
            if (!CheckDoorOpen())
            {
                DisableButtons();
                CheckError(true);
                SetStatus(startStatus, CommandStatus.Processing);
                LCReplyData replyData = move();
                LCEventData lastError = GetLastError();
                if (!replyData.IsAcceptedCommand)
                {
                    SetStatus(string.IsNullOrEmpty(replyData.CodeDescriptionLocalized) ? "RE" + replyData.Code : replyData.CodeDescriptionLocalized,
                        Strings.StatusErrorWithMessage, CommandStatus.Error);
                }
                else if (lastError != null)
                {
                    SetStatus(lastError.CodeDescriptionLocalized, Strings.StatusErrorWithMessage, CommandStatus.Error);
                }
                else if (replyData.AdditionalLabDeviceData == null)
                {
                    SetStatus(Strings.StatusTimeoutMaintenance, CommandStatus.Timeout);
                }
                else
                {
                    SetStatus(Strings.StatusReady, CommandStatus.Ready);
                    mNeedleChangeStarted = needleChangeStarted;
                    done = true;
                }
                EnableButtons();
            }
            string logLine = button.Text + " - " + mStatusTextBox.Text;
            mLogMessages.Add(logLine);
            Test.AddLogLine(logLine, done ? LOG_CATEGORY.LogMessage : LOG_CATEGORY.LogError);
        }
    }

    /// <summary>
    /// Maintenance positions of the well plate samplers (WPS): the autosampler's arm moves; the
    /// needle change is the sampler's own (CNON, CNOF, each ending with event 4260).
    /// </summary>
    public class WPSMaintenancePositionsUI : ALSMaintenancePositionsUI
    {
        public WPSMaintenancePositionsUI()
        {
        }

        public WPSMaintenancePositionsUI(LCBase test)
            : base(test)
        {
        }

        protected override LCReplyData StartNeedleChange()
        {
            return mSamplerDevice.Maintenance.BeginChangeNeedle();
        }

        protected override LCReplyData EndNeedleChange()
        {
            return mSamplerDevice.Maintenance.EndChangeNeedle();
        }
    }

    /// <summary>Injector steps of the well plate samplers (WPS), which take the autosampler's steps.</summary>
    public class WPSInjectorStepsUI : ALSInjectorStepsUI
    {
        public WPSInjectorStepsUI()
        {
        }

        public WPSInjectorStepsUI(LCBase test)
            : base(test)
        {
        }
    }
}
