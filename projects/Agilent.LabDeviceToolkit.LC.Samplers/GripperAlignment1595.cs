using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Globalization;
using System.Globalization;
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Class for the verification of the 66 vial position on the sampler tray for the 1260 Infinity and 1290 Infinity II.
    /// If the position differs from the stored default setting the gripper alignment can be set in this procedure
    /// </summary>
    public class GripperAlignment1595 : GripperAlignmentBase
    {
        public GripperAlignment1595()
        {
            InitializeComponent();
            ContinueButton.Text = Strings.GAStart;
        }

        #region SamplerProcedure
        /// <summary>
        /// Utility object for Sampler handling
        /// </summary>
        protected SamplerUtilities mSamplerUtilities = null;
        /// <summary>
        /// Class for the managment of the single steps within the procedure
        /// </summary>
        private ProcedureSteps mProcedureSteps = new ProcedureSteps();
        /// <summary>
        /// internal functionm to initialize the controls and the list viewer for the steps of the procedure
        /// </summary>
        private void GripperAlignment1595_UIInitialized(object sender, EventArgs e)
        {
            mSamplerUtilities = new SamplerUtilities(Test);
            // G7129 and G7157 need the 66 vial tray; every other module keeps the V100 default
            // from the field initializer.
            if (ModuleUnderTest.ModuleType.Contains("G7129") || ModuleUnderTest.ModuleType.Contains("G7157"))
            {
                requiredTrayType = TrayType.V66;
            }
            SetArmControlEnabled(false);
            SetGripperControlEnabled(false);
            InitializeAlignValues();
            // save text box color
            mDisabledEditBackColor = VialPos15ThetaEdit.BackColor;
            
            // The arrow buttons edit the vial 15 boxes by default, so SetCurrentButtonEnabledState
            // has text to check before any move.
            mCurrentThetaEditControl = VialPos15ThetaEdit;
            mCurrentXEditControl = VialPos15XEdit;

            // initialize procedure
            mProcedureSteps.ProcedureView = ProcedureView;
            // Each step is given by the name of a method of this class, so renaming one of those
            // methods also requires changing its string here. Steps run in the order they are
            // added.
            mProcedureSteps.Add(this, "ReadCurrentAlignmentOffsets", Strings.GAReadCurrentAlignmentOffsets);
            mProcedureSteps.Add(this, "SetAlignmentToFactoryDefault", Strings.GASetAlignmentToFactoryDefault);
            mProcedureSteps.Add(this, "MoveToVial15", Strings.GAMoveArmToVial15);
            mProcedureSteps.AddInteractiveStep(Strings.GAAdjustPositionForVial15);
            mProcedureSteps.Add(this, "MoveToVial95", Strings.GAMoveArmToVial95);
            mProcedureSteps.AddInteractiveStep(Strings.GAAdjustPositionForVial95);
            // The returned index is kept so that WriteAlignmentOffsetsToDevice can later put the
            // averaged values into this step's description.
            mWriteAlignmentOffsetsToDevice = mProcedureSteps.Add(this, "WriteAlignmentOffsetsToDevice", Strings.GAStoreNewAlignment);
            mProcedureSteps.Add(this, "ReinitializeSampler", Strings.GAResetSampler);
            mProcedureSteps.Add(this, "DoNothing", Strings.GAAlignmentDone);
            // start first step
            mProcedureSteps.InvokeNextStep();
            SetCurrentButtonEnabledState(false);
            // The result is not used here. If the tray is wrong, VerifyTray locks the UI, and it
            // stays locked until event 4021 reports a valid tray.
            if (!VerifyTray())
            {
            }
        }

        /// <summary>
        /// Fuction to set the alignemnt to the factory default values
        /// </summary>
        private SamplerProcedureView.ViewState SetAlignmentToFactoryDefault()
        {
            // ask the customer how to proceed 
            if (DialogResult.No == this.Test.ShowMessageBox(Strings.GAMessageShallTheAlignmentSettingBeReset, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.WarningIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.YesNo))
            {
                // Choosing No keeps the stored offsets and still counts the step as OK.
                this.Refresh();
                // do not set the factory default
                return SamplerProcedureView.ViewState.OK;
            }
            this.Refresh();
            // reset the offsets in the device to factory default
            LCReplyData reply = WriteAlignValuesToDevice(0, 0);
            if (Succeeded(reply))
            {
                // check result by reading the settings back from device
                ReadCurrentAlignmentOffsets();
                // Wait is set before the reset so the procedure holds until event 109 arrives and
                // ResetProcedureWaitState clears it again.
                mProcedureSteps.Wait = true;
                ReinitializeSampler();
                return SamplerProcedureView.ViewState.OK;
            }
            return SamplerProcedureView.ViewState.Error;
        }

        /// <summary>
        /// Function to end the procedure
        /// </summary>
        private SamplerProcedureView.ViewState DoNothing()
        {
            return SamplerProcedureView.ViewState.OK;
        }
        private SamplerProcedureView.ViewState ReinitializeSampler()
        {
            using(new DisableControl(this))
            {
                LCReplyData reply = ResetSampler();
                if (Succeeded(reply))
                {
                    return SamplerProcedureView.ViewState.OK;
                }
                return SamplerProcedureView.ViewState.Error;
            }
        }
        #endregion
        #region UI Handling

        /// <summary>
        /// Function to enable or disable the buttons within the arm control area for the current offset values
        /// </summary>
        protected void SetCurrentButtonEnabledState(bool enabled)
        {
            // Each arrow is disabled once the current box reaches its limit in that direction:
            // Right and Up at the maximum offset, Left and Down at the maximum negative offset.
            ArmMoveRightButton.Enabled = enabled && mArmMoveButtonsEnabled && !ReachedMaxOffset(mCurrentXEditControl.Text);
            ArmMoveRightButton.Refresh();
            ArmMoveLeftButton.Enabled = enabled && mArmMoveButtonsEnabled && !ReachedMaxNegativeOffset(mCurrentXEditControl.Text);
            ArmMoveLeftButton.Refresh();
            ArmMoveUpButton.Enabled = enabled && mArmMoveButtonsEnabled && !ReachedMaxOffset(mCurrentThetaEditControl.Text);
            ArmMoveUpButton.Refresh();
            ArmMoveDownButton.Enabled = enabled && mArmMoveButtonsEnabled && !ReachedMaxNegativeOffset(mCurrentThetaEditControl.Text);
            ArmMoveDownButton.Refresh();
        }

        /// <summary>
        /// Function to lock the UI
        /// </summary>
        private void LockUI()
        {
            mUILocked = true;
            DisableUI();
            // DisableUI raised the count by one, so lowering it here leaves mDisableCount
            // unchanged; the lock is held by mUILocked alone and is not undone by closing a
            // DisableControl scope.
            mDisableCount--;
        }

        /// <summary>
        /// Function to unlock the UI
        /// </summary>
        private void UnlockUI()
        {
            // The lock flag is cleared before EnableUI runs, because EnableUI re-enables buttons
            // only while mUILocked is false. Raising the count first leaves mDisableCount
            // unchanged once EnableUI has lowered it.
            mUILocked = false;
            mDisableCount++;
            EnableUI();
        }

        internal void DisableUI()
        {
            mDisableCount++;
            DisableAllButtons();
        }

        internal void EnableUI()
        {
            if (0 < mDisableCount)
                mDisableCount --;
            // Buttons come back only once every DisableControl scope has ended and no tray lock is
            // active.
            if (mDisableCount == 0 && !mUILocked)
            {
                // On the last step (DoNothing) everything but Restart stays disabled.
                if (mProcedureSteps.CurrentStepIndex == (mProcedureSteps.Count - 1))
                {
                    DisableAllButtons();
                }
                else
                {
                    ProcedureInteractiveStep currentInteractiveStep = mProcedureSteps.CurrentStep as ProcedureInteractiveStep;
                    // Arm and gripper controls are enabled only on an interactive step that has
                    // not failed.
                    if (currentInteractiveStep != null && MethodStatus.Error != currentInteractiveStep.CurrentMethodStatus)
                    {
                        // enable specific arm control
                        SetArmControlEnabled(true);
                        SetGripperControlEnabled(true);
                        SetCurrentButtonEnabledState(true);
                    }
                    // Continue is enabled for any step before the last one that has not failed; a
                    // failed step disables all buttons and leaves only Restart.
                    if (mProcedureSteps.CurrentStep != null && MethodStatus.Error != mProcedureSteps.CurrentStep.CurrentMethodStatus)
                    {
                        if (mProcedureSteps.CurrentStepIndex < (mProcedureSteps.Count - 1))
                        {
                            ContinueButton.Enabled = true;
                            ContinueButton.Refresh();
                            SetCurrentButtonEnabledState(true);
                        }
                    }
                    else
                    {
                        // disble all buttons
                        DisableAllButtons();
                    }
                }
                // Restart is enabled whenever the UI is released, so a failed procedure can always
                // be started again.
                RestartButton.Enabled = true;
                RestartButton.Refresh();
            }
        }
        /// <summary>
        /// A message is shown in case of a required tray is not or wrong installed
        /// </summary>
        protected bool VerifyTray()
        {
            // Without sampler utilities the tray counts as not verified, but no message is shown
            // and no lock is taken.
            if (null == mSamplerUtilities)
            {
                return false;
            }

            bool trayVerification = mSamplerUtilities.IsTrayInstalled(new[] { requiredTrayType }, null);
            // mVerifyMsgBoxOpened stops a second warning from opening when more tray events arrive
            // while the box is still shown.
            if (!trayVerification && !mVerifyMsgBoxOpened)
            {
                // The lock is taken before the message and stays in place after it closes, until
                // UnlockUI runs on event 4021.
                LockUI();
                mVerifyMsgBoxOpened = true;
                switch (requiredTrayType)
                {
                    case Samplers.TrayType.V100:
                        this.Test.ShowMessageBox(Strings.MessageWrongTrayForGripperVerification, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.WarningIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.Ok);
                        break;
                    case Samplers.TrayType.V66:
                        this.Test.ShowMessageBox(Strings.MessageWrongTrayForGripperVerification66VialsTray, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.WarningIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.Ok);
                        break;
                    // The 54 and 16 vial trays, like any other type, get the general wrong-tray
                    // message.
                    default:
                        this.Test.ShowMessageBox(Strings.MessageWrongTray, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.WarningIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.Ok);
                        break;
                }
                mVerifyMsgBoxOpened = false;
            }
            return trayVerification;
        }
        #endregion

        /// <summary>
        /// Function to read the current alignment offsets and display the value on the GUI
        /// </summary>
        private void ReadCurrentAlignmentOffsets()
        {
            using(new DisableControl(this))
            {
                mProcedureSteps.ProcedureView.SetState(mProcedureSteps.CurrentStepIndex, SamplerProcedureView.ViewState.Processing);
                double vial15xOffset = 0.0;
                double vial15thetaOffset = 0.0;
                LCReplyData result = GetTrayAlignValues(ref vial15xOffset, ref vial15thetaOffset);
                if (result != null && result.IsAcceptedCommand)
                {
                    // Values are shown with one decimal in the UI culture, e.g. -0.34 is shown as
                    // "-0.3", or "-0,3" under a German culture.
                    VialPos15XEdit.Text = vial15xOffset.ToString("0.0", CultureInfo.CurrentUICulture);
                    VialPos15ThetaEdit.Text = vial15thetaOffset.ToString("0.0", CultureInfo.CurrentUICulture);
                    //
                    // !!! up to now the offset values will be set equal for both vial positions independent from the given result from the device
                    //
                    VialPos95XEdit.Text = vial15xOffset.ToString("0.0", CultureInfo.CurrentUICulture);
                    VialPos95ThetaEdit.Text = vial15thetaOffset.ToString("0.0", CultureInfo.CurrentUICulture);
                    mProcedureSteps.ProcedureView.SetState(mProcedureSteps.CurrentStepIndex, SamplerProcedureView.ViewState.OK);
                }
                else
                {
                    mProcedureSteps.ProcedureView.SetState(mProcedureSteps.CurrentStepIndex, SamplerProcedureView.ViewState.Error); 
                }
            }
        }

        /// <summary>
        /// Fuction to write the alignment offsets to the device
        /// </summary>
        private SamplerProcedureView.ViewState WriteAlignmentOffsetsToDevice()
        {
            using(new DisableControl(this))
            {
                // set back font style
                mCurrentThetaEditControl.Font = new System.Drawing.Font(mCurrentThetaEditControl.Font, FontStyle.Regular);
                mCurrentXEditControl.Font = new System.Drawing.Font(mCurrentXEditControl.Font, FontStyle.Regular);
                // first cross check the values from the edit boxes as they are based on text
                double xValueVial15 = 0.0;
                if (ConvertToDouble(VialPos15XEdit.Text, out xValueVial15))
                {
                    double xValueVial95 = 0.0;
                    if (ConvertToDouble(VialPos95XEdit.Text, out xValueVial95))
                    {
                        double thetaValueVial15 = 0.0;
                        if (ConvertToDouble(VialPos15ThetaEdit.Text, out thetaValueVial15))
                        {
                            double thetaValueVial95 = 0.0;
                            if (ConvertToDouble(VialPos95ThetaEdit.Text, out thetaValueVial95))
                            {
                                // The stored offset is the mean of the two vials, e.g. X 0.4 at
                                // vial 15 and 0.8 at vial 95 give 0.6. If any box fails to parse,
                                // nothing is written and the step ends in Error.
                                double xValue = (xValueVial15 + xValueVial95) / 2;
                                double thetaValue = (thetaValueVial15 + thetaValueVial95) / 2;
                                if (-1 != mWriteAlignmentOffsetsToDevice)
                                {
                                    string xValueString = StringConvert.ToUserReadableString(xValue, "0.0");
                                    string thetaValueString = StringConvert.ToUserReadableString(thetaValue, "0.0");
                                    // The step text is updated before the write, so it shows the
                                    // values even when the write fails.
                                    mProcedureSteps.SetDescription(mWriteAlignmentOffsetsToDevice, string.Format(CultureInfo.CurrentUICulture, Strings.GAStoreNewAlignmentWithValues, xValueString, thetaValueString));
                                }
                                LCReplyData result = WriteAlignValuesToDevice(xValue, thetaValue);
                                if (Succeeded(result))
                                {
                                    // check result by reading the settings back from device
                                    ReadCurrentAlignmentOffsets();
                                    return SamplerProcedureView.ViewState.OK;
                                }
                            }
                        }
                    }
                }
            }
            return SamplerProcedureView.ViewState.Error;
        }

        /// <summary>
        /// Fuction to initialze the sampler as a verification for the new settings
        /// </summary>
        protected LCReplyData ResetSampler()
        {
            LCReplyData reply = base.ResetSampler();
            // This flag is set after the reset is sent. Event 109 is acted on only while both this
            // flag and mProcedureSteps.Wait are set.
            mResetOngoing = true;
            //to acknowledge message 109 (xdriveinitializationend)
            return reply;
        }


        /// <summary>
        /// Fuction to move the arm to the vial15
        /// </summary>
        private SamplerProcedureView.ViewState MoveToVial15()
        {
            using(new DisableControl(this))
            {
                //  reset last used offset variables
                ResetOffsetVariables();
                mCurrentThetaEditControl.Font = new System.Drawing.Font(mCurrentThetaEditControl.Font, FontStyle.Regular);
                mCurrentThetaEditControl.Refresh();
                mCurrentXEditControl.Font = new System.Drawing.Font(mCurrentXEditControl.Font, FontStyle.Regular);
                mCurrentXEditControl.Refresh();
                LCReplyData result = MoveToVial(15);
                if (result != null && result.IsAcceptedCommand)
                {
                    // An accepted reply that carries no device data is still treated as a failed
                    // move.
                    if (result.AdditionalLabDeviceData == null)
                    {
                        return SamplerProcedureView.ViewState.Error;
                    }
                    // set po1 as current offset
                    mCurrentThetaEditControl = VialPos15ThetaEdit;
                    mCurrentThetaEditControl.Font = new System.Drawing.Font(mCurrentThetaEditControl.Font, FontStyle.Bold);
                    mCurrentXEditControl = VialPos15XEdit;
                    mCurrentXEditControl.Font = new System.Drawing.Font(mCurrentXEditControl.Font, FontStyle.Bold);
                    mProcedureSteps.ProcedureView.SetState(mProcedureSteps.CurrentStepIndex, SamplerProcedureView.ViewState.OK);
                    // The step moves on to the interactive adjustment step itself; a failed move
                    // leaves the current boxes unchanged.
                    mProcedureSteps.InvokeNextStep();
                }
                else
                {
                    return SamplerProcedureView.ViewState.Error;
                }
            }
            return SamplerProcedureView.ViewState.OK;
        }

        /// <summary>
        /// Fuction to move the arm to the vial95
        /// </summary>
        private SamplerProcedureView.ViewState MoveToVial95()
        {
            using(new DisableControl(this))
            {
                //  reset last used offset variables
                ResetOffsetVariables();
                mCurrentThetaEditControl.Font = new System.Drawing.Font(mCurrentThetaEditControl.Font, FontStyle.Regular);
                mCurrentThetaEditControl.Refresh();
                mCurrentXEditControl.Font = new System.Drawing.Font(mCurrentXEditControl.Font, FontStyle.Regular);
                mCurrentXEditControl.Refresh();
                LCReplyData result = MoveToVial(95);
                if (result != null && result.IsAcceptedCommand)
                {
                    if (result.AdditionalLabDeviceData == null)
                    {
                        return SamplerProcedureView.ViewState.Error;
                    }
                    mCurrentThetaEditControl.Font = new System.Drawing.Font(mCurrentThetaEditControl.Font, FontStyle.Regular);
                    mCurrentXEditControl.Font = new System.Drawing.Font(mCurrentXEditControl.Font, FontStyle.Regular);
                    // set po95 as current offset
                    mCurrentThetaEditControl = VialPos95ThetaEdit;
                    mCurrentThetaEditControl.Font = new System.Drawing.Font(mCurrentThetaEditControl.Font, FontStyle.Bold);
                    mCurrentXEditControl = VialPos95XEdit;
                    mCurrentXEditControl.Font = new System.Drawing.Font(mCurrentXEditControl.Font, FontStyle.Bold);
                    mProcedureSteps.ProcedureView.SetState(mProcedureSteps.CurrentStepIndex, SamplerProcedureView.ViewState.OK);
                    mProcedureSteps.InvokeNextStep();
                }
                else
                {
                    return SamplerProcedureView.ViewState.Error;
                }
            }
            return SamplerProcedureView.ViewState.OK;
        }
        /// <summary>
        /// Handler for continue button click
        /// </summary>
        private void ContinueButton_Click(object sender, EventArgs e)
        {
            using(new DisableControl(this))
            {
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                // This runs the automatic steps until the next interactive step or an error.
                mProcedureSteps.RunToNextInteractiveStepOrError();
                if (mProcedureSteps.CurrentStep is ProcedureInteractiveStep)
                {
                    // enable specific arm control
                    SetArmControlEnabled(true);
                    SetGripperControlEnabled(true);
                }
                // After the first click, the button reads Continue instead of Start.
                ContinueButton.Text = Strings.GAContinue;
                Cursor.Current = oldCursor;
            }
        }

        /// <summary>
        /// Handler for handling the exit of this control
        /// </summary>
        private void GripperAlignment1595_UIReleasing(object sender, EventArgs e)
        {
            // The gripper is sent home whenever this control is released.
            MoveGripperToHomePosition();
        }

        /// <summary>
        /// Handler fo the up button to move the arm z axis up for 0.1mm
        /// </summary>
        private void ArmUpButton_Click(object sender, EventArgs e)
        {
            using(new DisableControl(this))
            {
                GripperArmUp();
            }
        }

        /// <summary>
        /// Handler fo the down button to move the arm z axis down for 0.1mm
        /// </summary>
        private void ArmDownButton_Click(object sender, EventArgs e)
        {
            using(new DisableControl(this))
            {
                GripperArmDown();
            }
        }

        /// <summary>
        /// Handler fo the Open gripper button
        /// </summary>
        private void GripperOpenButton_Click(object sender, EventArgs e)
        {
            using(new DisableControl(this))
            {
                GripperOpen();
            }
        }

        /// <summary>
        /// Handler fo the Close gripper button
        /// </summary>
        private void GripperCloseutton_Click(object sender, EventArgs e)
        {
            using(new DisableControl(this))
            {
                GripperClose();
            }
        }

        /// <summary>
        /// Handler for the button to move the tray to increasing vial numbers which is currently equal to move the tray to the 
        /// right shelf (from the view of the user)
        /// </summary>
        private void ArmMoveUpButton_Click(object sender, EventArgs e)
        {
            using(new DisableControl(this))
            {
                GripperArmIncreaseTheta();
                // The box shows the zero position plus the accumulated nudge, e.g. a zero position
                // of 0.3 and an offset of 0.2 are shown as "0.5". Up and Down change theta; Left
                // and Right change X.
                double diffTheta = mThetaZeroPos + mThetaOffset;
                mCurrentThetaEditControl.Text = diffTheta.ToString("0.0", CultureInfo.CurrentUICulture);
            }
        }

        /// <summary>
        /// Handler for button to move the tray to the left shelf (from the view of the user)
        /// </summary>
        private void ArmMoveLeftButton_Click(object sender, EventArgs e)
        {
            using(new DisableControl(this))
            {
                GripperArmDecreaseX();
                double diffTheta = mXZeroPos + mXOffset;
                mCurrentXEditControl.Text = diffTheta.ToString("0.0", CultureInfo.CurrentUICulture);
            }
        }

        /// <summary>
        /// Handler for button to move the tray to the right shelf (from the view of the user)
        /// </summary>
        private void ArmMoveRightButton_Click(object sender, EventArgs e)
        {
            using(new DisableControl(this))
            {
                GripperArmIncreaseX();
                double diffTheta = mXZeroPos + mXOffset;
                mCurrentXEditControl.Text = diffTheta.ToString("0.0", CultureInfo.CurrentUICulture);
            }
        }

        /// <summary>
        /// Handler for the button to move the tray to decreasing vial numbers which is currently equal to move the tray to the 
        /// left shelf (from the view of the user)
        /// </summary>
        private void ArmMoveDownButton_Click(object sender, EventArgs e)
        {
            using(new DisableControl(this))
            {
                GripperArmDecreaseTheta();
                double diffTheta = mThetaZeroPos + mThetaOffset;
                mCurrentThetaEditControl.Text = diffTheta.ToString("0.0", CultureInfo.CurrentUICulture);
            }
        }
        /// <summary>
        /// Handler for the button to restart the procedure
        /// </summary>
        private void RestartButton_Click(object sender, EventArgs e)
        {
            using (new DisableControl(this))
            {         
            ContinueButton.Text = Strings.GAStart;
            // disable arm movement
            SetArmControlEnabled(false);
            SetGripperControlEnabled(false);
            // reset last used offset variables
            ResetOffsetVariables();
            mCurrentThetaEditControl.Font = new System.Drawing.Font(mCurrentThetaEditControl.Font, FontStyle.Regular);
            mCurrentThetaEditControl.Refresh();
            mCurrentXEditControl.Font = new System.Drawing.Font(mCurrentXEditControl.Font, FontStyle.Regular);
            mCurrentXEditControl.Refresh();
            // Sampler errors are cleared and the step list is reset before the gripper goes home;
            // the first step then reads the offsets again.
            ClearSamplerErrors();
            mProcedureSteps.Restart();
            MoveGripperToHomePosition();
            mProcedureSteps.InvokeNextStep();
            }
        }
        private void ResetProcedureWaitState()
        {
            // If the initialization does not finish within the wait of 40, Wait stays true and the
            // procedure stays on hold.
            if (WaitUntilSamplerInitializationFinished(40))
            {
                mProcedureSteps.Wait = false;
            }
        }


        /// <summary>
        /// Handles Events raised from the sampler module
        /// </summary>
        private void GripperAlignment1595_DeviceEventModuleUnderTest(object sender, ref Agilent.LabDeviceToolkit.IO.LCEventData e)
        {
            if (e.EventType != "EE")
            {
                if (mProcedureSteps.Wait && mResetOngoing)
                {
                    // Event 109 ends the reset wait. The wait is handed off with BeginInvoke so
                    // this handler returns before the blocking wait starts on the UI thread.
                    if (109 == e.CodeNumber)
                    {
                        mResetOngoing = false;
                        this.BeginInvoke(new MethodInvoker(ResetProcedureWaitState));// call ResetProcedureWaitState();
                    }
                }
            }
            // Event 4021 is checked for every event type, including "EE". A valid tray releases
            // the lock set by VerifyTray, and a wrong tray shows the warning again.
            if (4021 == e.CodeNumber)
            {
                if (!VerifyTray())
                {
                    return;
                }
                UnlockUI();
            }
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
        /// Disables the UI when created and re-enables it when disposed, both through Invoke so the
        /// button changes run on the UI thread. Scopes can nest because mDisableCount counts them,
        /// and buttons come back only when the outermost scope ends. A null control makes both
        /// calls do nothing.
        /// </summary>
        class DisableControl : IDisposable
        {
            GripperAlignment1595 mControl = null;

            public DisableControl(GripperAlignment1595 control)
            {
                if (null != control)
                {
                    mControl = control;
                    mControl.Invoke(new MethodInvoker(mControl.DisableUI));
                }
            }
            public void Dispose()
            {
                if (null != mControl)
                {
                    mControl.Invoke(new MethodInvoker(mControl.EnableUI));
                }
            }

        }
        #region Buttonhandling

        private void InitializeComponent()
        {
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // ContinueButton
            // 
            ContinueButton.Text = "Start >>";
            ContinueButton.Click += new EventHandler(ContinueButton_Click);
            // 
            // RestartButton
            // 
            RestartButton.Click += new EventHandler(RestartButton_Click);
            // 
            // GripperCloseButton
            // 
            GripperCloseButton.Click += new EventHandler(GripperCloseutton_Click);
            // 
            // GripperOpenButton
            // 
            GripperOpenButton.Click += new EventHandler(GripperOpenButton_Click);
            // 
            // ArmMoveLeftButton
            // 
            ArmMoveLeftButton.Click += new EventHandler(ArmMoveLeftButton_Click);
            // 
            // ArmMoveRightButton
            // 
            ArmMoveRightButton.Click += new EventHandler(ArmMoveRightButton_Click);
            // 
            // ArmMoveDownButton
            // 
            ArmMoveDownButton.Click += new EventHandler(ArmMoveDownButton_Click);
            // 
            // ArmMoveUpButton
            // 
            ArmMoveUpButton.Click += new EventHandler(ArmMoveUpButton_Click);
            // 
            // ArmDownButton
            // 
            ArmDownButton.Click += new EventHandler(ArmDownButton_Click);
            // 
            // ArmUpButton
            // 
            ArmUpButton.Click += new EventHandler(ArmUpButton_Click);
            // 
            // GripperAlignment1595
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.GhostWhite;
            Name = "GripperAlignment1595";
            UIReleasing += new EventHandler(GripperAlignment1595_UIReleasing);
            UIInitialized += new System.EventHandler(this.GripperAlignment1595_UIInitialized);
            DeviceEventModuleUnderTest += new global::Agilent.LabDeviceToolkit.LC.DeviceEventHandler(this.GripperAlignment1595_DeviceEventModuleUnderTest);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
        #region variables
        #region Visaul Controls
        private Color mDisabledEditBackColor = Color.Gray;
        #endregion
        /// <summary>
        /// Disable controls while processing alignment
        /// </summary>
        private int mDisableCount = 0;
        /// <summary>
        /// TextBox for current x position offset based on the going back and forward from the defined left and right side of the vial
        /// </summary>
        private TextBox mCurrentXEditControl = null;
        /// <summary>
        /// TextBox for current theta position offset based on the going back and forward from the defined up and down side of the vial
        /// </summary>
        private TextBox mCurrentThetaEditControl = null;

        /// <summary>
        /// Index of the store step in mProcedureSteps; -1 until it has been added.
        /// </summary>
        private int mWriteAlignmentOffsetsToDevice = -1;
        /// <summary>
        /// Collect UI lock requests and process it if the UI is unlocked
        /// </summary>
        private bool mUILocked = false;
        /// <summary>
        /// May be multiple verification events received
        /// </summary>
        private bool mVerifyMsgBoxOpened = false;

        private bool mResetOngoing = false;

        private System.ComponentModel.IContainer components = null;
        #endregion
        /// <summary>
        /// Changed to V66 during initialization for G7129 and G7157 modules.
        /// </summary>
        private TrayType requiredTrayType = TrayType.V100; // Required type of tray
    }
}
