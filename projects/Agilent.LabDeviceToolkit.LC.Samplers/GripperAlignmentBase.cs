/*
 * Provides a WinForms panel for aligning a sampler's gripper arm. Buttons and arrow keys drive
 * small X, theta and Z moves and open or close the gripper through tray commands sent to the
 * module under test. X and theta moves add up an offset in steps of 0.1 on top of an encoder
 * position that is read once and cached until ResetOffsetVariables clears it, so each move targets
 * an absolute position. Alignment values are read from and written to the device with TRAY:ALIG,
 * and every command path reports through SetStatus, which colors a status label on the UI thread.
 * Device events and an initialization check show or hide an overlay progress box while the sampler
 * initializes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Globalization;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;

using Agilent.LabDeviceToolkit.LC;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Subclasses are expected to wire the buttons and edits, which are protected, to these
    /// helpers; this class handles only keys, device events and the UI-initialized event itself.
    /// </summary>
    public class GripperAlignmentBase : LCCustomUIBase
    {
    private Label label2;
		private Label label1;
		private Label label3;
		private Label label4;
		private GroupBox groupBox3;
		/// <summary>
		/// The four read-only edits are laid out in pairs (one pair per group box); this class
		/// never writes to them.
		/// </summary>
		protected TextBox VialPos15XEdit;
		protected TextBox VialPos15ThetaEdit;
		protected TextBox VialPos95ThetaEdit;
		protected TextBox VialPos95XEdit;
		protected Button ContinueButton;
		protected Button RestartButton;
		protected SamplerProcedureView ProcedureView;
		private GroupBox GripperControlGroupBox;
		protected Button GripperCloseButton;
		protected Button GripperOpenButton;
		private GroupBox ArmControlGroupBox;
		protected Button ArmMoveLeftButton;
		protected Button ArmMoveRightButton;
		protected Button ArmMoveDownButton;
		protected Button ArmMoveUpButton;
		protected Button ArmDownButton;
		protected Button ArmUpButton;
		private System.Windows.Forms.ImageList Images;
		protected GroupBox groupBox1;
		protected GroupBox groupBox2;
		private GroupBox groupBox4;
		private GroupBox groupBox5;
		private Label StatusTextBox;
		protected SamplerInitializeBox SamplerInitializeBox;
		private Label DescriptionTextBox;

        /// <summary>
        /// Offset added or removed per X or theta button press, before scaling by X_MULTIPLY or
        /// THETA_MULTIPLY.
        /// </summary>
        protected const double MOVE_GROW = 0.1;
        /// <summary>
        /// Limit compared by ReachedMaxOffset and ReachedMaxNegativeOffset, in the same units as
        /// the cumulative offset.
        /// </summary>
        protected const double MAX_OFFSET = 2.0;
        protected const double Z_MULTIPLY = 3000.0;
        /// <summary>
        /// Scales the cumulative X offset into the count added to the cached X position for
        /// TRAY:MOVX. Example: offset 0.1 gives about 17.07.
        /// </summary>
        protected const double X_MULTIPLY = 170.666666667;
        /// <summary>
        /// Scales the theta offset for TRAY:MOVT and divides encoder counts in
        /// ConvertThetaToMillimeter. Example: offset 0.1 gives about 1.71.
        /// </summary>
        protected const double THETA_MULTIPLY = 17.06666667;
        protected const int Z_TEACH_START_ABS = 18000;
        /// <summary>
        /// GRIPPER_CLOSE and GRIPPER_MID hold the same values as the MOVG arguments sent by
        /// GripperClose and GripperOpen.
        /// </summary>
        protected const int GRIPPER_CLOSE = -20;
        protected const int GRIPPER_MID = 1500;
        protected const int GRIPPER_FULL = 3000;

        /// <summary>
        /// Lets SetStatus re-invoke itself on the UI thread through Control.Invoke.
        /// </summary>
        protected delegate void SetStatusDelegate(string text, MethodStatus status);

        /// <summary>
        /// Baseline theta value from the device, stored by InitializeAlignValues only when the
        /// TRAY:ALIG? query succeeds.
        /// </summary>
        protected double mThetaZeroPos = 0.0;
        protected double mThetaOffset = 0.0;
        /// <summary>
        /// NaN means the theta encoder position has not been read yet; the next theta step reads it
        /// and caches it as the base for all later steps.
        /// </summary>
        protected double mThetaCurrentPos = double.NaN;

        /// <summary>
        /// Baseline X value from the device, stored by InitializeAlignValues on success.
        /// </summary>
        protected double mXZeroPos = 0.0;
        protected double mXOffset = 0.0;
        /// <summary>
        /// NaN means the X position is not cached. The first X step fills it from the encoder, and
        /// ResetOffsetVariables sets it back to NaN.
        /// </summary>
        protected double mXCurrentPos = double.NaN;

        /// <summary>
        /// Signalled when the device reports the reset event 109; while it is null, that event is
        /// ignored.
        /// </summary>
        protected AutoResetEvent mWaitForResetEvent = null;

        /// <summary>
        /// Mirrors the last value passed to SetArmControlEnabled.
        /// </summary>
        protected bool mArmMoveButtonsEnabled = true;

        /// <summary>
        /// Event codes passed to every waiting send. GripperAlignmentBase_UIInitialized replaces
        /// them for module types containing "7129" or "G7157".
        /// </summary>
        protected string[] defaultEventsToWaitFor = { "4016", "4001" };

        private System.ComponentModel.IContainer components = null;

        public GripperAlignmentBase()
        {
            InitializeComponent();
            // Gives the description label the panel's own background, which InitializeComponent
            // has just set, so the text blends into the panel.
            DescriptionTextBox.BackColor = BackColor;
        }

        [PermissionSet(SecurityAction.Demand, Name="FullTrust")]
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message m, System.Windows.Forms.Keys keyData)
        {
            // Arrow, Page and Enter keys are handled here, before the focused control sees them.
            // They click the matching button and return true so the key is consumed. Clicking a
            // disabled button does nothing, so keys obey the enabled state.
            switch (keyData)
            {
                case Keys.Left:
                    ArmMoveLeftButton.PerformClick();
                    return true;
                case Keys.Right:
                    ArmMoveRightButton.PerformClick();
                    return true;
                case Keys.Up:
                    ArmMoveUpButton.PerformClick();
                    return true;
                case Keys.Down:
                    ArmMoveDownButton.PerformClick();
                    return true;
                case Keys.PageDown:
                    ArmDownButton.PerformClick();
                    return true;
                case Keys.PageUp:
                    ArmUpButton.PerformClick();
                    return true;
                case Keys.Enter:
                    ContinueButton.PerformClick();
                    return true;
                // Home and End are not consumed and fall through to the base handling like any
                // other key.
                case Keys.End:
                case Keys.Home:
                    break;
            }
            return base.ProcessCmdKey(ref m, keyData);
        }

        /// <summary>
        /// Reaches only two levels: buttons placed directly on the panel and buttons directly
        /// inside a top-level group box. Buttons nested any deeper stay enabled.
        /// </summary>
        protected virtual void DisableAllButtons()
        {
            foreach (Control control in Controls)
            {
                Button b = control as Button;
                if (b != null) b.Enabled = false;
            }
            foreach (Control groupbox in Controls)
            {
                GroupBox gb = groupbox as GroupBox;
                if (gb == null) continue;
                
                foreach (Control control in gb.Controls)
                {
                    Button b = control as Button;
                    if (b != null) b.Enabled = false;
                }
            }
            // Repaints at once so the disabled look shows even if a long device call follows on
            // this thread.
            Refresh();
        }

        protected void SetStatus(string text, MethodStatus status)
        {
            // Invoke and painting need a live window handle, so calls that arrive before the
            // handle exists or after disposal are dropped silently.
            if (IsDisposed || !IsHandleCreated) return;

            if (StatusTextBox.InvokeRequired)
            {
                // Invoke is synchronous, so a worker thread waits until the label has been updated
                // on the UI thread.
                Invoke(new SetStatusDelegate(SetStatus), new object[] { text, status });
            }
            else
            {
                switch (status)
                {
                    case MethodStatus.Ready:
                        StatusTextBox.Text = text;
                        StatusTextBox.BackColor = Color.Lime;
                        break;
                    case MethodStatus.Processing:
                        StatusTextBox.Text = text;
                        StatusTextBox.BackColor = Color.Yellow;
                        break;
                    case MethodStatus.Error:
                        StatusTextBox.Text = text;
                        StatusTextBox.BackColor = Color.Red;
                        break;
                    // Timeout uses the same red as Error; only the text tells them apart.
                    case MethodStatus.Timeout:
                        StatusTextBox.Text = text;
                        StatusTextBox.BackColor = Color.Red;
                        break;
                    default:
                        StatusTextBox.Text = text;
                        StatusTextBox.BackColor = Color.White;
                        break;
                }
                // Forces an immediate repaint, because the caller usually blocks the UI thread on
                // the next device command.
                StatusTextBox.Refresh();
            }
        }

        protected void SetStatus(string text, string format, MethodStatus status)
        {
            // The format is expected to hold a {0} placeholder, which receives the text, formatted
            // in the current UI culture.
            SetStatus(String.Format(CultureInfo.CurrentUICulture, FormatString.Repair(format), text), status);
        }

        protected void SetStatus(LCReplyData reply)
        {
            SetStatus(reply, true);
        }

        /// <summary>
        /// Checks run in order. A null reply is an error, and a rejected command shows the device's
        /// code description. An accepted reply is Ready only if it carries AdditionalLabDeviceData,
        /// otherwise it reports Timeout. The detectTimeout argument does not change this logic.
        /// </summary>
        protected void SetStatus(LCReplyData reply, bool detectTimeout)
        {
            if (reply == null)
            {
                SetStatus(Strings.StatusError, MethodStatus.Error);
            }
            else if (!reply.IsAcceptedCommand)
            {
                SetStatus(reply.CodeDescription, Strings.StatusErrorWithMessage, MethodStatus.Error);
            }
            else if (reply.AdditionalLabDeviceData != null)
            {
                SetStatus(Strings.StatusReady, MethodStatus.Ready);
            }
            else
            {
                SetStatus(Strings.StatusTimeout, MethodStatus.Timeout);
            }
        }

        /// <summary>
        /// Parses the edit text in the UI culture and compares it with MAX_OFFSET. Text that cannot
        /// be parsed counts as reached. Examples: "2" or "2.5" give true, "1.9" gives false, "abc"
        /// gives true.
        /// </summary>
        protected bool ReachedMaxOffset(string offsetInUICulture)
        {
            double offset = 0;
            if (ConvertToDouble(offsetInUICulture, out offset))
            {
                return (MAX_OFFSET <= offset);
            }

            return true;
        }

        /// <summary>
        /// Mirror of ReachedMaxOffset for the negative side: "-2" gives true and "-1.9" gives
        /// false, and unparsable text again gives true.
        /// </summary>
        protected bool ReachedMaxNegativeOffset(string offsetInUICulture)
        {
            double offset = 0;
            if (ConvertToDouble(offsetInUICulture, out offset))
            {
                return (MAX_OFFSET <= -offset);
            }

            return true;
        }

        /// <summary>
        /// Clearing the cached positions to NaN makes the next X or theta step re-read the encoder.
        /// Together with zero offsets, the next move then starts from the arm's current actual
        /// position.
        /// </summary>
        protected void ResetOffsetVariables()
        {
            mThetaCurrentPos = double.NaN;
            mThetaOffset = 0.0;
            mXCurrentPos = double.NaN;
            mXOffset = 0.0;
        }

        /// <summary>
        /// Returns null without a status update when no instrument is attached. Otherwise both
        /// outputs are zeroed first, so a failed query leaves them at 0.0.
        /// </summary>
        protected LCReplyData GetTrayAlignValues(ref double xOffset, ref double theta)
        {
            if (Instrument == null)
            {
                return null;
            }

            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);

            xOffset = 0.0;
            theta = 0.0;

            LCReplyData reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:ALIG?");
            if ((reply != null) && reply.IsAcceptedCommand)
            {
                // Expects at least two comma-separated fields, parsed with the invariant culture
                // because the device always uses '.' as decimal separator.
                string[] valuesFormReply = reply.Reply.Split(',');
                xOffset = Convert.ToDouble(valuesFormReply[0], CultureInfo.InvariantCulture);
                theta = Convert.ToDouble(valuesFormReply[1], CultureInfo.InvariantCulture);

                // A plain SendCommand reply has no attached data. Marking it here makes SetStatus
                // report Ready instead of Timeout.
                reply.AdditionalLabDeviceData = new LCLabDeviceData();
            }

            SetStatus(reply, false);

            return reply;
        }

        /// <summary>
        /// Records the device's current alignment values as the zero positions. On a failed query
        /// the previous zero positions remain.
        /// </summary>
        protected LCReplyData InitializeAlignValues()
        {
            double xOffset = 0.0;
            double theta = 0.0;

            LCReplyData reply = GetTrayAlignValues(ref xOffset, ref theta);
            if ((reply != null) && reply.IsAcceptedCommand)
            {
                mXZeroPos = xOffset;
                mThetaZeroPos = theta;
            }

            return reply;
        }

        protected LCReplyData WriteAlignValuesToDevice(double xOffset, double thetaOffset)
        {
            if (Instrument == null)
            {
                return null;
            }

            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);

            // Invariant formatting keeps '.' as decimal separator in any UI culture. Example: 1.5
            // and -0.2 give "TRAY:ALIG 1.5,-0.2".
            LCReplyData reply = InstrumentSendWithTrace(
                ModuleUnderTest, String.Format(CultureInfo.InvariantCulture,
                "TRAY:ALIG {0},{1}", xOffset, thetaOffset));

            // The data is marked on any non-null reply. A rejected reply still shows as an error
            // because SetStatus checks acceptance first.
            if (reply != null) reply.AdditionalLabDeviceData = new LCLabDeviceData();

            SetStatus(reply, false);

            return reply;
        }

        protected bool Succeeded(LCReplyData reply)
        {
            if (reply == null) return false;
            return reply.IsAcceptedCommand;
        }

        protected bool ConvertToDouble(string stringInUICulture, out double number)
        {
            // NumberStyles.Float accepts a leading sign, decimal point, exponent and surrounding
            // whitespace, but not thousands separators.
            return Double.TryParse(stringInUICulture, NumberStyles.Float, CultureInfo.CurrentUICulture, out number);
        }

        protected LCReplyData ResetSampler()
        {
            // The reply to CLER is discarded; only the RSET reply is returned. Neither call
            // updates the status label.
            Instrument.SendCommand(ModuleUnderTest, "CLER");
            LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "RSET");
            return reply;
        }

        protected LCReplyData ClearSamplerErrors()
        {
            LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "CLER");
            return reply;
        }

        protected LCReplyData InstrumentSendWithTrace(LC1100Module lcModule, string command, int timeout, bool waitAllEvents, string[] eventCodes)
        {
            // Waits for the reply and the given event codes. When waitAllEvents is true, every
            // code in eventCodes must arrive within the timeout.
            LCReplyData reply = Instrument.SendAndWaitForEvent(lcModule, command, timeout, waitAllEvents, eventCodes);

            // The command itself is traced only when no reply came back; the reply trace runs in
            // every case.
            if (reply == null) Test.EPTrace.InstrumentCommand(command);
            EPTraceInstrumentReply(reply);

            return reply;
        }

        protected LCReplyData InstrumentSendWithTrace(LC1100Module lcModule, string command)
        {
            LCReplyData reply = Instrument.SendCommand(lcModule, command);

            if (reply == null) Test.EPTrace.InstrumentCommand(command);
            EPTraceInstrumentReply(reply);

            return reply;
        }

        protected LCReplyData MoveToVial(int vialNumber)
        {
            Test.EPTrace.Method();
            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);
			
			// Three steps, each only after the previous one is accepted: raise Z to 0, move to the
			// vial, then lower Z. G42 module types lower to 6000; all others lower to 18000, the
			// value of Z_TEACH_START_ABS. The last reply, or the first failed one, sets the status
			// and is returned.
			LCReplyData reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:MOVZ 0", 6000, true, defaultEventsToWaitFor);
			if ((reply != null) && reply.IsAcceptedCommand)
            {
                reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:MOVE " + Convert.ToString(vialNumber, CultureInfo.InvariantCulture), 20000, true, defaultEventsToWaitFor);
            
                if ((reply != null) && reply.IsAcceptedCommand)
                {
                    if (ModuleUnderTest.ModuleType.Contains("G42"))
					{
						reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:MOVZ 6000", 5000, true, defaultEventsToWaitFor);
					}
					else
					{
						reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:MOVZ 18000", 5000, true, defaultEventsToWaitFor);
					}
                }
			}
            SetStatus(reply);

            return reply;
        }

        protected LCReplyData MoveToParkPosition()
        {
            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);

            // Sends directly through Instrument, so this command bypasses the trace helpers.
            LCReplyData reply = Instrument.SendAndWaitForEvent(ModuleUnderTest,
                "TRAY:PARK", 5000, true, defaultEventsToWaitFor);

            SetStatus(reply);
            return reply;
        }

        protected LCReplyData CleanUp()
        {
           // A single compound command string sent as one command. Its reply is returned without
           // any status update.
           String command = "COSY:NEW 9;COSY:ISEQ 9, \"NDLE 1,0,0\";COSY:ISEQ 9, \"VLVE 0,0,1\";COSY:STRT 9;";

           LCReplyData reply = InstrumentSendWithTrace(ModuleUnderTest, command);
           return reply;
        }

        /// <summary>
        /// Also records the state in mArmMoveButtonsEnabled and repaints the group box at once.
        /// </summary>
        protected void SetArmControlEnabled(bool enabled)
        {
            ArmDownButton.Enabled = enabled;
            ArmUpButton.Enabled = enabled;
            ArmMoveDownButton.Enabled = enabled;
            ArmMoveUpButton.Enabled = enabled;
            ArmMoveLeftButton.Enabled = enabled;
            ArmMoveRightButton.Enabled = enabled;
            mArmMoveButtonsEnabled = enabled;
            ArmControlGroupBox.Refresh();
        }

        protected void SetGripperControlEnabled(bool enabled)
        {
            GripperCloseButton.Enabled = enabled;
            GripperOpenButton.Enabled = enabled;
            GripperControlGroupBox.Refresh();
        }

        protected LCReplyData MoveGripperToHomePosition()
        {
            Test.EPTrace.Method();
            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);

			// Stops at the first failure: open to 1500, home the tray, then close to -10. The
			// reply that stopped the sequence, or the last one, drives the status.
			LCReplyData reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:MOVG 1500", 15000, true, defaultEventsToWaitFor);
			if (Succeeded(reply))
			{
				reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:HOME", 15000, true, defaultEventsToWaitFor);
				if (Succeeded(reply))
				{
					reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:MOVG -10", 15000, true, defaultEventsToWaitFor);
				}
			}

            SetStatus(reply);
            return reply;
        }

        /// <summary>
        /// The reply holds at least three comma-separated fields. Field 0 is ignored; fields 1 and
        /// 2 go to curEncdr and actPos. On failure the ref values keep what the caller passed in.
        /// The Z and theta readers below differ only in the axis index sent.
        /// </summary>
        protected LCReplyData ReadXAxisEncoderCount(ref int curEncdr, ref int actPos)
        {
            LCReplyData reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:ENC? 0");
            if ((reply != null) && reply.IsAcceptedCommand)
            {
                string[] valuesFormReply = reply.Reply.Split(',');
                curEncdr = Convert.ToInt32(valuesFormReply[1], CultureInfo.InvariantCulture);
                actPos = Convert.ToInt32(valuesFormReply[2], CultureInfo.InvariantCulture);

                // Marked so that SetStatus reports Ready for this non-waiting reply, as in
                // GetTrayAlignValues.
                reply.AdditionalLabDeviceData = new LCLabDeviceData();
            }

            return reply;
        }

        protected LCReplyData ReadZAxisEncoderCount(ref int curEncdr, ref int actPos)
        {
            LCReplyData reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:ENC? 1");
            if ((reply != null) && reply.IsAcceptedCommand)
            {
                string[] valuesFormReply = reply.Reply.Split(',');
                curEncdr = Convert.ToInt32(valuesFormReply[1], CultureInfo.InvariantCulture);
                actPos = Convert.ToInt32(valuesFormReply[2], CultureInfo.InvariantCulture);

                reply.AdditionalLabDeviceData = new LCLabDeviceData();
            }

            return reply;
        }

        protected LCReplyData ReadThetaEncoderCount(ref int curEncdr, ref int actPos)
        {
            LCReplyData reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:ENC? 2");
            if ((reply != null) && reply.IsAcceptedCommand)
            {
                string[] valuesFormReply = reply.Reply.Split(',');
                curEncdr = Convert.ToInt32(valuesFormReply[1], CultureInfo.InvariantCulture);
                actPos = Convert.ToInt32(valuesFormReply[2], CultureInfo.InvariantCulture);

                reply.AdditionalLabDeviceData = new LCLabDeviceData();
            }

            return reply;
        }

        protected double ConvertThetaToMillimeter(int encVal)
        {
            // Integer division is avoided because THETA_MULTIPLY is a double. Example: 1706 counts
            // give about 99.96.
            return (encVal / THETA_MULTIPLY);
        }

        protected LCReplyData GripperArmMoveX(double pos)
        {
            Test.EPTrace.Method();
            // The cast truncates toward zero, so 1017.07 becomes 1017 and -5.9 becomes -5.
            LCReplyData reply = InstrumentSendWithTrace(
                ModuleUnderTest, "TRAY:MOVX " + Convert.ToString((int)pos, CultureInfo.InvariantCulture), 15000, true, defaultEventsToWaitFor);

            return reply;
        }

        protected LCReplyData GripperArmIncreaseX()
        {
            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);

            int curEnc = -1;
            int actPos = -1;
            bool noError = true;
            LCReplyData reply = null;

            // Only the first step after a reset reads the encoder. Later steps reuse the cached
            // base, so truncation errors do not pile up from step to step.
            if (double.IsNaN(mXCurrentPos))
            {
                reply = ReadXAxisEncoderCount(ref curEnc, ref actPos);
                if (Succeeded(reply))
                {
                    mXCurrentPos = actPos;
                }
                else
                {
                    noError = false;
                }
            }

            if (noError)
            {
                mXOffset += MOVE_GROW;
                // Example: cached base 1000. The first press sets the offset to 0.1 and targets
                // 1000 + 17.07, so 1017 is sent. The second press sets 0.2 and sends 1034.
                reply = GripperArmMoveX((mXCurrentPos + (mXOffset * X_MULTIPLY)));
                if (!Succeeded(reply))
                {
                    // A failed move rolls the offset back, so the next press retries the same
                    // target rather than skipping one.
                    mXOffset -= MOVE_GROW;
                }
            }

            SetStatus(reply);
            return reply;
        }

        protected LCReplyData GripperArmDecreaseX()
        {
            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);

            int curEnc = -1;
            int actPos = -1;
            bool noError = true;
            LCReplyData reply = null;

            if (double.IsNaN(mXCurrentPos))
            {
                reply = ReadXAxisEncoderCount(ref curEnc, ref actPos);
                if (Succeeded(reply))
                {
                    mXCurrentPos = actPos;
                }
                else
                {
                    noError = false;
                }
            }

            if (noError)
            {
                mXOffset -= MOVE_GROW;
                // Example: base 1000 with the offset going from 0 to -0.1 targets 982.93, so 982
                // is sent.
                reply = GripperArmMoveX((mXCurrentPos + (mXOffset * X_MULTIPLY)));
                if (!Succeeded(reply))
                {
                    mXOffset += MOVE_GROW;
                }
            }

            SetStatus(reply);
            return reply;
        }

        protected LCReplyData GripperArmMoveTheta(double pos)
        {
            Test.EPTrace.Method();
			LCReplyData reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:MOVT " + Convert.ToString((int)pos, CultureInfo.InvariantCulture), 15000, true, defaultEventsToWaitFor);
            
            return reply;
        }

        protected LCReplyData GripperArmIncreaseTheta()
        {
            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);

            int curEnc = -1;
            int actPos = -1;
            bool noError = true;
            LCReplyData reply = null;

            if (double.IsNaN(mThetaCurrentPos))
            {
                reply = ReadThetaEncoderCount(ref curEnc, ref actPos);
                if (Succeeded(reply))
                {
                    mThetaCurrentPos = actPos;
                }
                else
                {
                    noError = false;
                }
            }

            if (noError)
            {
                mThetaOffset += MOVE_GROW;
                // Example: cached base 500. Offset 0.1 sends 501 (501.71 truncated), and offset
                // 0.2 sends 503 (503.41 truncated).
                reply = GripperArmMoveTheta((mThetaCurrentPos + (mThetaOffset * THETA_MULTIPLY)));
                if (!Succeeded(reply))
                {
                    mThetaOffset -= MOVE_GROW;
                }
            }

            SetStatus(reply);
            return reply;
        }

        protected LCReplyData GripperArmDecreaseTheta()
        {
            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);

            int curEnc = -1;
            int actPos = -1;
            bool noError = true;
            LCReplyData reply = null;

            if (double.IsNaN(mThetaCurrentPos))
            {
                reply = ReadThetaEncoderCount(ref curEnc, ref actPos);
                if (Succeeded(reply))
                {
                    mThetaCurrentPos = actPos;
                }
                else
                {
                    noError = false;
                }
            }

            if (noError)
            {
                mThetaOffset -= MOVE_GROW;
                // On a failed move, the offset is restored below, as on the X axis.
                reply = GripperArmMoveTheta((mThetaCurrentPos + (mThetaOffset * THETA_MULTIPLY)));
                if (!Succeeded(reply))
                {
                    mThetaOffset += MOVE_GROW;
                }
            }

            SetStatus(reply);
            return reply;
        }

        protected LCReplyData GripperArmMoveZ(int pos)
        {
            Test.EPTrace.Method();

            LCReplyData reply = InstrumentSendWithTrace(
                ModuleUnderTest, "TRAY:MOVZ " + Convert.ToString(pos, CultureInfo.InvariantCulture), 15000, true, defaultEventsToWaitFor);

            return reply;
        }

        protected LCReplyData GripperArmUp()
        {
            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);

            int curEnc = -1;
            int actPos = -1;
            // Z keeps no cached position or offset. Each press reads the actual Z position and
            // moves a fixed 300 counts from it; a lower count means up. Example: actual 18000
            // moves to 17700.
            LCReplyData reply = ReadZAxisEncoderCount(ref curEnc, ref actPos);
            if (Succeeded(reply))
            {
                reply = GripperArmMoveZ(actPos - 300);
            }

            SetStatus(reply);
            return reply;
        }

        protected LCReplyData GripperArmDown()
        {
            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);

            int curEnc = -1;
            int actPos = -1;
            LCReplyData reply = ReadZAxisEncoderCount(ref curEnc, ref actPos);
            if (Succeeded(reply))
            {
                // Example: actual 18000 moves to 18300. If the encoder read fails, that failed
                // reply is reported and no move is sent.
                reply = GripperArmMoveZ(actPos + 300);
            }

            SetStatus(reply);
            return reply;
        }

        protected LCReplyData GripperOpen()
        {
            Test.EPTrace.Method();
            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);
			// Sends the same 1500 position as the first step of MoveGripperToHomePosition.
			LCReplyData reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:MOVG 1500", 15000, true, defaultEventsToWaitFor);

            SetStatus(reply);
            return reply;
        }

        protected LCReplyData GripperClose()
        {
            Test.EPTrace.Method();
            SetStatus(Strings.StatusInProgress, MethodStatus.Processing);

            // Closes to -20, which differs from the -10 used at the end of
            // MoveGripperToHomePosition.
            LCReplyData reply = InstrumentSendWithTrace(ModuleUnderTest, "TRAY:MOVG -20", 15000, true, defaultEventsToWaitFor);

            SetStatus(reply);
            return reply;
        }

        private void GripperAlignmentBase_UIInitialized(object sender, EventArgs e)
        {
            // This replaces the whole array, so every later waiting send on these module types
            // waits for the alternate pair of codes.
            if (ModuleUnderTest.ModuleType.Contains("7129") || ModuleUnderTest.ModuleType.Contains("G7157"))
            {
                defaultEventsToWaitFor = new string[] { "34016", "34001" };
            }

            // Shows the progress overlay at once if the sampler is already initializing when the
            // panel opens.
            CheckIfSamplerIsInitializing();

            if (Test.EPTrace.EPTraceLevel != 0)
            {
                SetEPTraceToLogLines(true);
                // Instrument command, event and reply tracing is added on top of the existing
                // level, but only when some tracing is already switched on.
                this.SetEPTraceLevels(Test.EPTrace.EPTraceLevel | EPTraceLevels.EPInstrumentCommands | EPTraceLevels.EPInstrumentCommands | EPTraceLevels.EPInstrumentCommands | EPTraceLevels.EPInstrumentEvents | EPTraceLevels.EPInstrumentReplies);	
            }
        }

        protected void SetProgressPanelVisible(bool bVisible)
        {
            // Active and Visible are always set together. BringToFront places the box above the
            // other controls so it covers them while shown.
            SamplerInitializeBox.Active = bVisible;
            SamplerInitializeBox.Visible = bVisible;
            Refresh();

            if (SamplerInitializeBox.Visible)
            {
                SamplerInitializeBox.BringToFront();
                SamplerInitializeBox.Refresh();
            }
            else
            {
                SamplerInitializeBox.SendToBack();
            }
        }

        protected void CheckIfSamplerIsInitializing()
        {
            // The state machine's last event decides when one exists: codes 4022 and 4600 show the
            // overlay and anything else hides it. With no event, the device is queried instead.
            LCEventData ev = Instrument.LookupStateMachine(ModuleUnderTest, "SamplerInit");

            if (ev != null)
            {
                if ((4022 == ev.CodeNumber)
                    || (4600 == ev.CodeNumber))
                {
                    SetProgressPanelVisible(true);
                }
                else
                {
                    SetProgressPanelVisible(false);
                }
            }
            else
            {
                LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "ACT:NRDY?");
                if (reply != null)
                {
                    // An exact "8192" reply hides the overlay without parsing. Otherwise the reply
                    // is read as an integer and the overlay shows only if bit 256 is set. Example:
                    // "264" shows it, because 264 & 256 = 256, while "8" hides it.
                    if (reply.IsAcceptedCommand && ("8192" != reply.Reply))
                    {
                        if (256 == (Convert.ToInt32(reply.Reply) & 256))
                        {
                            SetProgressPanelVisible(true);
                            return;
                        }
                    }
                }

                SetProgressPanelVisible(false);
            }
        }

        /// <summary>
        /// Unlike CheckIfSamplerIsInitializing, this uses only the state machine event, with no
        /// device query. No instrument or no event means not initializing.
        /// </summary>
        protected bool IsSamplerInitializing()
        {
            if (Instrument == null) return false;

            LCEventData ev = Instrument.LookupStateMachine(ModuleUnderTest, "SamplerInit");

            if (ev == null) return false;

            if ((4022 == ev.CodeNumber)
                || (4600 == ev.CodeNumber))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Polls every 150 ms and returns true only while tries remain. Example: maxTries 3 with
        /// initialization never ending sleeps three times, about 450 ms, then returns false.
        /// maxTries 0 always returns false.
        /// </summary>
        protected bool WaitUntilSamplerInitializationFinished(int maxTries)
        {
            int tryCounter = maxTries;

            while (IsSamplerInitializing() && (0 < tryCounter))
            {
                --tryCounter;
                Thread.Sleep(150);
            }

            return (0 < tryCounter);
        }

        private void GripperAlignmentBase_DeviceEventModuleUnderTest(object sender, ref LCEventData e)
        {
            bool bCheckInitializationBox = true;

            // An EE event returns early and skips the initialization re-check at the end.
            if (e.EventType == "EE")
            {
                // If the EE message comes back (either good or bad, don't care), close the box.
                SetProgressPanelVisible(false);
                return;
            }
            else
            {
                switch (e.CodeNumber)
                {
                    case 4350:
                        {
                            // Event 4350 leaves an error status showing that the door is open,
                            // until another status replaces it.
                            SetStatus(Strings.StatusDoorOpen, MethodStatus.Error);
                            break;
                        }
                    case 4351:
                        {
                            // Always send ready status on door close.
                            SetStatus(Strings.StatusReady, MethodStatus.Ready);
                            break;
                        }
                    case 4263:
                        {
                            // Event 4263 hides the overlay directly and skips the re-check, which
                            // could otherwise show it again from stale state.
                            bCheckInitializationBox = false;
                            SetProgressPanelVisible(false);
                            break;
                        }
                    case 109:
                        {
                            // A module log event "Resetted(109)" signals that the module has been reset.
                            if (mWaitForResetEvent != null)
                            {
                                mWaitForResetEvent.Set();
                            }
                            break;
                        }
                }

                // Every other event, including 4350, 4351 and 109, re-checks initialization, which
                // may send ACT:NRDY? to the device.
                if (bCheckInitializationBox == true)
                    CheckIfSamplerIsInitializing();
            }
        }

        private void GripperAlignmentBase_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
           if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                ArmMoveLeftButton.PerformClick();
            }
        }


	/// <summary>
	/// Disposes the designer's component container, which owns the image list, before the base
	/// disposal.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GripperAlignmentBase));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.VialPos15ThetaEdit = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.VialPos15XEdit = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.VialPos95ThetaEdit = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.VialPos95XEdit = new System.Windows.Forms.TextBox();
			this.ContinueButton = new System.Windows.Forms.Button();
			this.RestartButton = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.GripperControlGroupBox = new System.Windows.Forms.GroupBox();
			this.GripperCloseButton = new System.Windows.Forms.Button();
			this.GripperOpenButton = new System.Windows.Forms.Button();
			this.ArmControlGroupBox = new System.Windows.Forms.GroupBox();
			this.ArmDownButton = new System.Windows.Forms.Button();
			this.ArmUpButton = new System.Windows.Forms.Button();
			this.ArmMoveLeftButton = new System.Windows.Forms.Button();
			this.Images = new System.Windows.Forms.ImageList(this.components);
			this.ArmMoveRightButton = new System.Windows.Forms.Button();
			this.ArmMoveDownButton = new System.Windows.Forms.Button();
			this.ArmMoveUpButton = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.DescriptionTextBox = new System.Windows.Forms.Label();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.StatusTextBox = new System.Windows.Forms.Label();
			this.ProcedureView = new Agilent.LabDeviceToolkit.LC.Samplers.SamplerProcedureView();
			this.SamplerInitializeBox = new Agilent.LabDeviceToolkit.LC.Samplers.SamplerInitializeBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.GripperControlGroupBox.SuspendLayout();
			this.ArmControlGroupBox.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.GhostWhite;
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.VialPos15ThetaEdit);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.VialPos15XEdit);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.ForeColor = System.Drawing.Color.DarkSlateGray;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// VialPos15ThetaEdit
			// 
			resources.ApplyResources(this.VialPos15ThetaEdit, "VialPos15ThetaEdit");
			this.VialPos15ThetaEdit.Name = "VialPos15ThetaEdit";
			this.VialPos15ThetaEdit.ReadOnly = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// VialPos15XEdit
			// 
			resources.ApplyResources(this.VialPos15XEdit, "VialPos15XEdit");
			this.VialPos15XEdit.Name = "VialPos15XEdit";
			this.VialPos15XEdit.ReadOnly = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.VialPos95ThetaEdit);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.VialPos95XEdit);
			this.groupBox2.ForeColor = System.Drawing.Color.DarkSlateGray;
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// VialPos95ThetaEdit
			// 
			resources.ApplyResources(this.VialPos95ThetaEdit, "VialPos95ThetaEdit");
			this.VialPos95ThetaEdit.Name = "VialPos95ThetaEdit";
			this.VialPos95ThetaEdit.ReadOnly = true;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// VialPos95XEdit
			// 
			resources.ApplyResources(this.VialPos95XEdit, "VialPos95XEdit");
			this.VialPos95XEdit.Name = "VialPos95XEdit";
			this.VialPos95XEdit.ReadOnly = true;
			// 
			// ContinueButton
			// 
			resources.ApplyResources(this.ContinueButton, "ContinueButton");
			this.ContinueButton.Name = "ContinueButton";
			this.ContinueButton.UseVisualStyleBackColor = true;
			// 
			// RestartButton
			// 
			resources.ApplyResources(this.RestartButton, "RestartButton");
			this.RestartButton.Name = "RestartButton";
			this.RestartButton.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.ProcedureView);
			this.groupBox3.ForeColor = System.Drawing.Color.DarkSlateGray;
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// GripperControlGroupBox
			// 
			this.GripperControlGroupBox.Controls.Add(this.GripperCloseButton);
			this.GripperControlGroupBox.Controls.Add(this.GripperOpenButton);
			this.GripperControlGroupBox.ForeColor = System.Drawing.Color.DarkSlateGray;
			resources.ApplyResources(this.GripperControlGroupBox, "GripperControlGroupBox");
			this.GripperControlGroupBox.Name = "GripperControlGroupBox";
			this.GripperControlGroupBox.TabStop = false;
			// 
			// GripperCloseButton
			// 
			resources.ApplyResources(this.GripperCloseButton, "GripperCloseButton");
			this.GripperCloseButton.Name = "GripperCloseButton";
			this.GripperCloseButton.UseVisualStyleBackColor = true;
			// 
			// GripperOpenButton
			// 
			resources.ApplyResources(this.GripperOpenButton, "GripperOpenButton");
			this.GripperOpenButton.Name = "GripperOpenButton";
			this.GripperOpenButton.UseVisualStyleBackColor = true;
			// 
			// ArmControlGroupBox
			// 
			this.ArmControlGroupBox.Controls.Add(this.ArmDownButton);
			this.ArmControlGroupBox.Controls.Add(this.ArmUpButton);
			this.ArmControlGroupBox.Controls.Add(this.ArmMoveLeftButton);
			this.ArmControlGroupBox.Controls.Add(this.ArmMoveRightButton);
			this.ArmControlGroupBox.Controls.Add(this.ArmMoveDownButton);
			this.ArmControlGroupBox.Controls.Add(this.ArmMoveUpButton);
			this.ArmControlGroupBox.ForeColor = System.Drawing.Color.DarkSlateGray;
			resources.ApplyResources(this.ArmControlGroupBox, "ArmControlGroupBox");
			this.ArmControlGroupBox.Name = "ArmControlGroupBox";
			this.ArmControlGroupBox.TabStop = false;
			// 
			// ArmDownButton
			// 
			resources.ApplyResources(this.ArmDownButton, "ArmDownButton");
			this.ArmDownButton.Name = "ArmDownButton";
			this.ArmDownButton.UseVisualStyleBackColor = true;
			// 
			// ArmUpButton
			// 
			resources.ApplyResources(this.ArmUpButton, "ArmUpButton");
			this.ArmUpButton.Name = "ArmUpButton";
			this.ArmUpButton.UseVisualStyleBackColor = true;
			// 
			// ArmMoveLeftButton
			// 
			resources.ApplyResources(this.ArmMoveLeftButton, "ArmMoveLeftButton");
			this.ArmMoveLeftButton.ImageList = this.Images;
			this.ArmMoveLeftButton.Name = "ArmMoveLeftButton";
			this.ArmMoveLeftButton.UseVisualStyleBackColor = true;
			// 
			// Images
			// 
			this.Images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("Images.ImageStream")));
			this.Images.TransparentColor = System.Drawing.Color.Fuchsia;
			this.Images.Images.SetKeyName(0, "ArrowUp.bmp");
			this.Images.Images.SetKeyName(1, "ArrowLeft.bmp");
			this.Images.Images.SetKeyName(2, "ArrowRight.bmp");
			this.Images.Images.SetKeyName(3, "ArrowDown.bmp");
			// 
			// ArmMoveRightButton
			// 
			resources.ApplyResources(this.ArmMoveRightButton, "ArmMoveRightButton");
			this.ArmMoveRightButton.ImageList = this.Images;
			this.ArmMoveRightButton.Name = "ArmMoveRightButton";
			this.ArmMoveRightButton.UseVisualStyleBackColor = true;
			// 
			// ArmMoveDownButton
			// 
			resources.ApplyResources(this.ArmMoveDownButton, "ArmMoveDownButton");
			this.ArmMoveDownButton.ImageList = this.Images;
			this.ArmMoveDownButton.Name = "ArmMoveDownButton";
			this.ArmMoveDownButton.UseVisualStyleBackColor = true;
			// 
			// ArmMoveUpButton
			// 
			resources.ApplyResources(this.ArmMoveUpButton, "ArmMoveUpButton");
			this.ArmMoveUpButton.ImageList = this.Images;
			this.ArmMoveUpButton.Name = "ArmMoveUpButton";
			this.ArmMoveUpButton.UseVisualStyleBackColor = true;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.DescriptionTextBox);
			this.groupBox4.ForeColor = System.Drawing.Color.DarkSlateGray;
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// DescriptionTextBox
			// 
			resources.ApplyResources(this.DescriptionTextBox, "DescriptionTextBox");
			this.DescriptionTextBox.Name = "DescriptionTextBox";
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.StatusTextBox);
			this.groupBox5.ForeColor = System.Drawing.Color.DarkSlateGray;
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.TabStop = false;
			// 
			// StatusTextBox
			// 
			this.StatusTextBox.AutoEllipsis = true;
			this.StatusTextBox.BackColor = System.Drawing.Color.Lime;
			this.StatusTextBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.StatusTextBox, "StatusTextBox");
			this.StatusTextBox.Name = "StatusTextBox";
			// 
			// ProcedureView
			// 
			this.ProcedureView.BackColor = System.Drawing.Color.GhostWhite;
			resources.ApplyResources(this.ProcedureView, "ProcedureView");
			this.ProcedureView.Name = "ProcedureView";
			// 
			// SamplerInitializeBox
			// 
			this.SamplerInitializeBox.Active = false;
			resources.ApplyResources(this.SamplerInitializeBox, "SamplerInitializeBox");
			this.SamplerInitializeBox.Instrument = null;
			this.SamplerInitializeBox.ModuleUnderTest = null;
			this.SamplerInitializeBox.Name = "SamplerInitializeBox";
			this.SamplerInitializeBox.ProgressBarDockStyle = Agilent.LabDeviceToolkit.LC.Samplers.SamplerInitializeBox.PBDockStyle.Top;
			this.SamplerInitializeBox.ProgressBarHorizontalOffset = 30;
			this.SamplerInitializeBox.ProgressBarMaxWidth = 200;
			this.SamplerInitializeBox.ProgressBarVerticalOffset = 30;
			// 
			// GripperAlignmentBase
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.GhostWhite;
			this.Controls.Add(this.groupBox5);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.ArmControlGroupBox);
			this.Controls.Add(this.GripperControlGroupBox);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.RestartButton);
			this.Controls.Add(this.ContinueButton);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.SamplerInitializeBox);
			this.ForeColor = System.Drawing.Color.DarkSlateGray;
			this.Name = "GripperAlignmentBase";
			this.UIInitialized += new System.EventHandler(this.GripperAlignmentBase_UIInitialized);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GripperAlignmentBase_KeyDown);
			this.DeviceEventModuleUnderTest += new Agilent.LabDeviceToolkit.LC.DeviceEventHandler(this.GripperAlignmentBase_DeviceEventModuleUnderTest);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.GripperControlGroupBox.ResumeLayout(false);
			this.ArmControlGroupBox.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.ResumeLayout(false);

	}
	#endregion
    }
}
