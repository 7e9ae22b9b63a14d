/*
 * Runs a sampler transport alignment as a sequence of public Do* steps, each reporting its outcome
 * through SetTestResult. CheckPrerequisites clears error, reset, service-mode and initialization
 * states, and asks the user about doors, trays, pumps and adapters. DoAlign then sends the
 * alignment command and waits up to 400 s for its completion event, while a thread-pool timer
 * advances the progress bar. The alignment values read during the prerequisite check, and the
 * values read after alignment, are written into result fields held by mTestData, which is created
 * when the automation starts. mSentAlignmentCommand is true only while the alignment command is
 * outstanding, and CanClose and the finish handler test it.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Resources;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;

using Agilent.LabDeviceToolkit.Common;

using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	/// <summary>
	/// Summary description for <see cref="WPSTransportAlignment"/>
	/// </summary>
	[CLSCompliant(false)]
    internal class WPSTransportAlignment : SamplerEnhancedProcedureBase, Agilent.LabDeviceToolkit.ITestClosing
	{
		#region Fields (private)

		internal const int DUMMY = 42;

		/// <summary>
		/// Denominator for the timer-driven progress bar; for example, 160 s after DoAlign starts,
		/// OnTimer reports 160 of 320.
		/// </summary>
		private const int mApproximateTimeSeconds = 320;

        /// <summary>
        /// Created stopped in the constructor, started with a 5 s period by DoAlign and stopped
        /// again once AlignTransport returns.
        /// </summary>
        private System.Threading.Timer mTimer;
		/// <summary>
		/// Set by DoAlign just before the timer starts, so OnTimer measures the elapsed time of the
		/// alignment only.
		/// </summary>
		private DateTime   mStartTime;
        /// <summary>
        /// Set by DoInsertTray; if DoInsertTray never ran, it keeps DateTime.MinValue, so DoAlign's
        /// 20 s check is false and it does not wait for a ready event.
        /// </summary>
        private DateTime   mLastTrayChange;

		/// <summary>
		/// Set just before the alignment send and cleared right after it returns; CanClose refuses
		/// to close while it is true.
		/// </summary>
		private bool mSentAlignmentCommand = false;

		/// <summary>
		/// Created and subscribed anew on each CheckPrerequisites run; its two handlers can abort
		/// the test through the event args.
		/// </summary>
		private AfracoDevice mAfracoDevice = null;

		/// <summary>
		/// Null until the Started event fires; every method that writes result values depends on
		/// that event having run first.
		/// </summary>
		private WPSTransportAlignmentData mTestData = null;

        private Regex mDevicesThatRequireStandardTray;
        private Regex mDevicesThatRequire4WellPlateTray;

		/// <summary>
		/// Alignment values read in CheckPrerequisitesDeviceSpecific; they stay 0 if the instrument
		/// rejects the read.
		/// </summary>
		private double mOldAlignX = 0;
        private double mOldAlignY = 0;
		private double mOldAlignTheta = 0;

        #endregion Fields

		#region Methods (public)
		#region Constructors

        /// <summary>
		/// Public constructor of the plug-in class.
		/// </summary>
        public WPSTransportAlignment()
		{
            // The patterns are unanchored, so they match anywhere in the module type string; for
            // example, "G1367E" matches the first pattern and "K5664A" matches the second.
            mDevicesThatRequireStandardTray = new Regex("[GK]1367|[GK]2258|[GK]1377|[GK]4226|[GK]4304|[GK]5667|[GK]7167|[GK]3167");
            mDevicesThatRequire4WellPlateTray = new Regex("[GK]1364|[GK]5664");

            // Initialize statemachine timer for progressbar
			mTimer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimer), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);

            // Hooks the automation lifecycle; mTestData only exists after Started has fired.
            base.TestAutomation.Started += new EventHandler<Agilent.LabDeviceToolkit.TestStartEventArgs>(TestAutomation_Started);
            base.TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
        }

        #endregion Constructors

		/// <summary>
        /// Handles the start of the test automation.
		/// </summary>
        /// <remarks>
		/// Place all code that shall be executed before the test starts here, i.e. after the user clicked
        /// on the green "start" arrow. After the code has been executed, the test will start automatically.
		/// </remarks>
        private void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            // Result values are bound to this run's plug-in data, so each start gets a fresh
            // result set.
            mTestData = new WPSTransportAlignmentData(base.PluginData);
        }
        /// <summary>
        /// Handles the end of the test automation.
        /// </summary>
        /// <remarks>
        /// Place all code that should run when the test has finished here, i.e. when the test has been
        /// aborted by the user or when the test was finishing naturally without abort.
        /// </remarks>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Only abort command if instrument has received command.
            if (mSentAlignmentCommand)
            {
                // The flag is cleared before the query, so a second Finished event does not query
                // the instrument again.
                mSentAlignmentCommand = false;

                // Asks for the not-ready bitmask; 4096 is the bit that CheckPrerequisites treats
                // as service mode.
                LCReplyData reply = base.Instrument.SendCommand(base.ModuleUnderTest, "ACT:NRDY?");

                if (reply != null && reply.IsAcceptedCommand)
                {
                    if (NotReadyContains(reply.CodeNumber, 4096))
                    {
                        // Nothing to do
                    }
                }
            }
        }

		public void DoCheckPrerequisites()
		{
			// The prerequisite result is stored as is: Success, Error or AbortedByUser.
			SetTestResult(CheckPrerequisites());
        }

        public void DoInsertTray()
        {
            // EnsureThatTrayIsInPlace returns only Success or AbortedByUser.
            SetTestResult(this.EnsureThatTrayIsInPlace());
            // The timestamp is taken even after an abort; DoAlign uses it to decide whether the
            // tray may still be under identification.
            mLastTrayChange = DateTime.Now;
        }

        public void DoRemovePlate()
        {    
            DialogResult result = DialogResult.None;

            // Cancel aborts at once; otherwise the tray check runs, and the user cancelling its
            // prompt also counts as an abort.
            result = ShowMessageBox(Strings.MessageRemoveWellPlate, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel);

            if (System.Windows.Forms.DialogResult.Cancel == result
                || InternalTestResult.Success != this.EnsureThatTrayIsInPlace())
            {
                SetTestResult(InternalTestResult.AbortedByUser);
            }
            else
            {
                SetTestResult(InternalTestResult.Success); 
            }
        }

		public void DoCloseDoor()
		{
            // IsDoorOpen returning true means the door stayed open, which ends the test as aborted
            // by the user.
            if (samplerUtilities.IsDoorOpen(true, Strings.MessageCloseDoorBeforeAlign))
			{
				SetTestResult(InternalTestResult.AbortedByUser);
			}
			else
			{
				SetTestResult(InternalTestResult.Success);
			}
		}

		public void DoAlign()
		{
            InternalTestResult testResult;
            // If the tray was changed less than 20 s ago and the module reports Ready, it waits up
            // to 20000 ms for event 109 or 4260. For example, with alignment starting 5 s after
            // insertion and the module Ready, only event 109 lets the step continue; event 4260 or
            // a timeout ends it with an error.
            if ((DateTime.Now - mLastTrayChange).TotalSeconds < 20) // fractioncollector takes some time until tray identified
            {
                if (LC1100ReadySTM.Ready == base.Instrument.GetCommonStateMachines(base.ModuleUnderTest).ReadySTM)
                {
                    LCEventData evtData = base.Instrument.WaitForEvent(base.ModuleUnderTest, 20000, true, new string[] { "0109", "4260" });

                    // no event or event 4260 => error
                    if (evtData == null || 109 != evtData.CodeNumber)
                    {
                        SetTestResultComment(Strings.TestCommentFractionCollectorNotReadyInTime);
                        SetTestResult(InternalTestResult.Error);
                        return;
                    }
                }
            }

            // The start time must be set before the timer runs, because the first tick fires
            // immediately (due time 0) and repeats every 5000 ms.
            mStartTime = DateTime.Now;
			mTimer.Change(0, 5000);

            // The raw tray calibration data is captured before and after the alignment, so both
            // snapshots end up in the result fields.
            WriteInvisibleAlignmentResultValues(true);
            testResult = AlignTransport();
            WriteInvisibleAlignmentResultValues(false);

            // Stops the progress ticks on every path, including failures.
            mTimer.Change(System.Threading.Timeout.Infinite,System.Threading.Timeout.Infinite);

            // Success becomes Done only after the before-and-after alignment values have been
            // refreshed; any other result is passed on with the second flag set.
            if (testResult == InternalTestResult.Success)
            {
                DoUpdateResultAfterAlignment();
                SetTestResult(InternalTestResult.Done);
            }
            else
            {
                SetTestResult(testResult, true);
            }
		}

        /// <summary>
        /// Shows the values read during the prerequisite check as the current alignment; DoAbort
        /// uses this so an aborted run still reports them.
        /// </summary>
        public void DoUpdateResultBeforeAlignment()
        {
            if (ShowAlignmentValues)
            {
                mTestData.ResultValues.CurrentAlignX.ValueStr = string.Format(CultureInfo.CurrentCulture, Strings.FormatValueWithMM, mOldAlignX);
                mTestData.ResultValues.CurrentAlignY.ValueStr = string.Format(CultureInfo.CurrentCulture, Strings.FormatValueWithMM, mOldAlignY);
                mTestData.ResultValues.CurrentAlignTheta.ValueStr = string.Format(CultureInfo.CurrentCulture, Strings.FormatValueWithDegree, mOldAlignTheta);
            }
        }
        /// <summary>
        /// Shifts the values read before alignment into the Previous fields and reads the
        /// instrument again for the Current fields. If that read is rejected, the affected Current
        /// fields show 0.
        /// </summary>
        public void DoUpdateResultAfterAlignment()
        {
            if (ShowAlignmentValues)
            {
                mTestData.ResultValues.PreviousAlignX.ValueStr = string.Format(CultureInfo.CurrentCulture, Strings.FormatValueWithMM, mOldAlignX);
                mTestData.ResultValues.PreviousAlignY.ValueStr = string.Format(CultureInfo.CurrentCulture, Strings.FormatValueWithMM, mOldAlignY);
                mTestData.ResultValues.PreviousAlignTheta.ValueStr = string.Format(CultureInfo.CurrentCulture,Strings.FormatValueWithDegree, mOldAlignTheta);

                double xValue;
                double yValue;
                double thetaValue;
                ReadAlignmentValues(out xValue, out yValue, out thetaValue);

                mTestData.ResultValues.CurrentAlignX.ValueStr = string.Format(CultureInfo.CurrentCulture, Strings.FormatValueWithMM, xValue);
                mTestData.ResultValues.CurrentAlignY.ValueStr = string.Format(CultureInfo.CurrentCulture, Strings.FormatValueWithMM, yValue);
                mTestData.ResultValues.CurrentAlignTheta.ValueStr = string.Format(CultureInfo.CurrentCulture, Strings.FormatValueWithDegree, thetaValue);
            }
        }
		/// <summary>
		/// An abort leaves the Current fields holding the values read before alignment.
		/// </summary>
		public void DoAbort()
		{
            DoUpdateResultBeforeAlignment();
        }

        #endregion Methods (public)

        #region Methods (private)

        /// <summary>
        /// One chained query returns the alignment line plus SATR records 1 to 9 as a multi-line
        /// reply, which is stored comma-joined. Exceptions while storing are swallowed, so a
        /// missing result field never fails the alignment.
        /// </summary>
        private void WriteInvisibleAlignmentResultValues(bool beforeAlignment)
        {
            LCReplyData calibResult = base.Instrument.SendCommand(base.ModuleUnderTest, "TRAY:ALIG?; TRAY:SATR? 1; TRAY:SATR? 2; TRAY:SATR? 3;TRAY:SATR? 4;TRAY:SATR? 5;TRAY:SATR? 6;TRAY:SATR? 7;TRAY:SATR? 8; TRAY:SATR? 9!");
            if (calibResult.IsAcceptedCommand)
            {
                try
                {
                    if (beforeAlignment)
                    {
                        mTestData.ResultValues.BeforeCalibrationValues.ValueStr = string.Join(",", calibResult.MultiLineReply);
                    }
                    else
                    {
                        mTestData.ResultValues.AfterCalibrationValues.ValueStr = string.Join(",", calibResult.MultiLineReply);
                    }
                }
                catch
                {
                }
            }
        }
       
        /// <summary>
        /// x and theta come from fields 0 and 1 of TRAY:ALIG?, and y from field 1 of TRAY:SATR? 1.
        /// Returns false if either query is rejected; when only the second one fails, x and theta
        /// are already set and y stays 0.
        /// </summary>
        private bool ReadAlignmentValues(out double xValue, out double yValue, out double thetaValue)
        {
            xValue = 0;
            yValue = 0;
            thetaValue = 0;

            LCReplyData alignReply = base.Instrument.SendCommand(base.ModuleUnderTest, "TRAY:ALIG?");
            if (!alignReply.IsAcceptedCommand)
            {
                return false; // OldValues [0,0,0]
            }
            
            string[] alignmentValues = alignReply.Reply.Split(new char[] { ',' });
            
            // Invariant culture parses the instrument's dot decimal separator whatever the UI
            // culture.
            xValue = Convert.ToDouble(alignmentValues[0], CultureInfo.InvariantCulture);
            thetaValue = Convert.ToDouble(alignmentValues[1], CultureInfo.InvariantCulture);

            // Y-Value: TRAY:SATR? 1!
            // TRAY:TDIM,float,float,float,float,float,float,float,float - Return tray dimensions. All values come from %TRAY.SATR 1;
            //  0.000000,78.500000,91.000000,0.000000,0.000000,0.000000,0.000000,0.000000,0.000000

            alignReply = base.Instrument.SendCommand(base.ModuleUnderTest, "TRAY:SATR? 1!");
            if (!alignReply.IsAcceptedCommand)
            {
                return false; // OldValues [0,0,0]
            }
            alignmentValues = alignReply.Reply.Split(new char[] { ',' });
            // With the sample reply above, field 1 is "78.500000", so y = 78.5.
            yValue = Convert.ToDouble(alignmentValues[1], CultureInfo.InvariantCulture);
            return true;
        }

        private InternalTestResult CheckPrerequisitesDeviceSpecific()
        {
            // Runs for every module type, ahead of the 1364D-specific handling below, so the old
            // values are always captured.
            ReadAlignmentValues(out mOldAlignX, out mOldAlignY, out mOldAlignTheta);

            // Only G1364D and K1364D modules go through this reset and pump handling; every other
            // module goes straight to Success.
            if (Regex.IsMatch(base.ModuleUnderTest.ModuleType, "[GK]1364D")) // special behaviour of transport
            {
                // The reset need is checked again after the door prompt, because closing the door
                // can change the not-ready bits.
                bool resetRequired = this.IsResetRequired();
                if (resetRequired)
                {
                    if (samplerUtilities.IsDoorOpen(true, Strings.MessageCloseDoorBeforeInitWithNote))
                    {
                        return InternalTestResult.AbortedByUser;
                    }

                    resetRequired = this.IsResetRequired();
                    if (DialogResult.Cancel == ShowMessageBox(Strings.MessageResetRequiredPleaseWait, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel))
                    {
                        return InternalTestResult.AbortedByUser;
                    }
                }
                else
                {
                    if (samplerUtilities.IsDoorOpen(true, Strings.MessageCloseDoorBeforeAlign))
                    {
                        return InternalTestResult.AbortedByUser;
                    }
                }

                // Declining to turn off the pump aborts the test.
                if (!this.CheckWhetherToTurnOffPump())
                {
                    return InternalTestResult.AbortedByUser;
                }

                if (resetRequired)
                {
                    // Sends the reset and waits up to 3000 ms for event 4600.
                    base.Instrument.SendAndWaitForEvent(base.ModuleUnderTest, "RSET", 3000, true, new string[] { "4600" });
                }
            } 
            return InternalTestResult.Success;
        }

        /// <summary>
        /// Plain bit test; for example, NRDY 4352 with mask 4096 gives 4096, so the result is true.
        /// </summary>
        bool NotReadyContains(int nrdyReplyCode, int bitmask)
		{
			return (0 != (nrdyReplyCode & bitmask));
		}

        /// <summary>
        /// Steps run in this order: error state, device-specific reset, Afraco initialization,
        /// service mode, front-panel init request, a polling loop of up to 240 s for transport
        /// init, and finally the preparative adapter. The first step that does not succeed decides
        /// the result.
        /// </summary>
        private InternalTestResult CheckPrerequisites()
        {
			if (base.Instrument.GetCommonStateMachines(base.ModuleUnderTest).ErrorSTM == LC1100ErrorSTM.Error)
			{
				base.TestResult.SET_COMMENT = Strings.ErrorStateError;
                return InternalTestResult.Error;
			}
            InternalTestResult checkState = CheckPrerequisitesDeviceSpecific();
            if (InternalTestResult.Success != checkState)
            {
                return checkState;
            }

            mAfracoDevice = new AfracoDevice(base.Instrument.DeviceDriver, base.ModuleUnderTest);
            mAfracoDevice.OnCloseDoorRequired += new EventHandler<SamplerDevice.UserInteractionEventArgs>(mAfracoDevice_OnCloseDoorRequired);
            mAfracoDevice.OnTurnOffPumpRequired += new EventHandler<SamplerDevice.UserInteractionEventArgs>(mAfracoDevice_OnTurnOffPumpRequired);

            // The device's door and pump handlers may prompt the user during this reset; a cancel
            // there records AbortedByUser on the test result.
            mAfracoDevice.DoResetIfRequired();

            //
            // Check that device is in a "safe" state
            //
            if (mAfracoDevice.InitializationState != AfracoInitializationState.InitializationFinished)
            {
                this.SetTestResultComment(Strings.AfracoInitializationFailed);
                // Tells a cancel in one of those handlers apart from a plain initialization
                // failure.
                if (TESTSTATUS.AbortedbyUser == base.TestResult.TESTSTATUS)
                {
                    // User aborted test
                    return InternalTestResult.AbortedByUser;
                }
                else
                {
                    return InternalTestResult.Error;
                }
            }
            // Empty lists are passed, so no modules with volume control and no peak detectors are
            // configured.
            mAfracoDevice.SetConfiguredModulesWithVolumeControl(new List<string>());
            mAfracoDevice.SetConfiguredPeakDetectors(new List<string>());

			//
            // Check whether service mode already is set
            //
            if (mAfracoDevice.NotReadyContains(4096))
            {
				if (base.ShowMessageBox(Strings.TACAlreadyIsInServiceModeDoReset, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel) == DialogResult.OK)
				{
					base.Instrument.SendAndWaitForEvent(base.ModuleUnderTest, "RSET", 3000, true, new string[] { "4600" });
				}
				else
				{
					return InternalTestResult.AbortedByUser;
				}
			}
			// Check whether "Initialize the sampler" was requested by device's front panel by user interaction and abort if door is open
            LCEventData wasInitRequested = base.Instrument.LookupStateMachine(base.ModuleUnderTest, "SamplerInit");
            if (wasInitRequested != null)
            {
                if (4600 == wasInitRequested.CodeNumber)
                {
					if (samplerUtilities.IsDoorOpen(true, Strings.MessageCloseDoorBeforeInitWithNote))
					{
                        return InternalTestResult.AbortedByUser;
					}
                }
            }
			// Each pass sleeps 2 s, so the 240 s budget allows roughly 120 polls; the flag stays
			// false if time runs out.
			bool allEventsAreAsExpected = false;
			int i = 0;
			DateTime start = System.DateTime.Now;
			while ((System.DateTime.Now - start).TotalSeconds < 240)
			{
				// A deactivated procedure counts as an error, while a stopped automation counts as
				// a user abort.
				if (!base.Active)
				{
					return InternalTestResult.Error;
				}
				if (!base.TestAutomation.IsRunning)
				{
					return InternalTestResult.AbortedByUser;
				}
				
				LCEventData evt = base.Instrument.LookupStateMachine(base.ModuleUnderTest, "SamplerInit");
				//
				// No "statemachine event"
				// OR NOT READY BITMASK 256 - transport init in progress
				//
				if (evt == null) 
				{
					LCReplyData reply = base.Instrument.SendCommand(base.ModuleUnderTest, "ACT:NRDY?");
					if (reply != null && reply.IsAcceptedCommand)
					{
                        int nrdyTransport = Convert.ToInt32(reply.Reply) & 256;
                        if (256 == nrdyTransport)
						{
                            // 512 TRANSPORT DOOR IS OPEN
                            int nrdyTransportDoorState = Convert.ToInt32(reply.Reply) & 512;
                            if (512 == nrdyTransportDoorState)
							{
								if (samplerUtilities.IsDoorOpen(true, Strings.MessageCloseDoorBeforeInitWithNote))
								{
                                    return InternalTestResult.AbortedByUser;
								}
							}
#pragma warning disable 618
                            // The counter cycles the progress bar; for example, i = 21 gives 1 of
                            // 19.
                            base.TestResult.SET_PROGRESS((++i) % 20, 19, 0);
#pragma warning restore
                            Thread.Sleep(2000);
                            continue;
						}
						// Transport init was finished - all events as expected
                        allEventsAreAsExpected = true;
                        break;
					}
#pragma warning disable 618
                    // A rejected or null NRDY reply only waits 2 s and polls again.
                    base.TestResult.SET_PROGRESS((++i) % 20, 19, 0);
#pragma warning restore
                    Thread.Sleep(2000);
				}
				//
				// 4601 - initialization needs user interaction - tray!
				//
				else if (4601 == evt.CodeNumber)
				{
                    if (samplerUtilities.TrayRequiredForGetReadyAfterReset())
                    {
                        while (InternalTestResult.Success != this.IsTrayInstalled())
                        {
                            if (DialogResult.Cancel == ShowMessageBox(Strings.MessageTrayRequiredBeforeProceed, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel))
                            {
                                return InternalTestResult.AbortedByUser;
                            }
                        }

                        LCReplyData reply = base.Instrument.SendCommand(base.ModuleUnderTest, "ACT:NRDY?");
                        while (reply != null && reply.IsAcceptedCommand && "0" != reply.Reply)
                        {
                            // It might happen that tray was removed again
                            if (samplerUtilities.IsDoorOpen(true, Strings.MessageDoorOpen))
                            {
                                return InternalTestResult.AbortedByUser;
                            }
#pragma warning disable 618
                            base.TestResult.SET_PROGRESS((++i) % 20, 19, 0);
#pragma warning restore
                            Thread.Sleep(2000);
                            reply = base.Instrument.SendCommand(base.ModuleUnderTest, "ACT:NRDY?");
                        }

                        // Timeout
                        if (reply == null || !reply.IsAcceptedCommand)
                        {
                            allEventsAreAsExpected = false;
                            break;
                        }
                    }
                    allEventsAreAsExpected = true;
                    break;
				}
				else
				{
#pragma warning disable 618
                    // Any other state-machine event code just keeps waiting.
                    base.TestResult.SET_PROGRESS((++i) % 20, 19, 0);
#pragma warning restore
                    Thread.Sleep(2000);
				}
			}
			// No progress anymore
			base.TestResult.SET_PROGRESS(0, 1, 0);
			if (!allEventsAreAsExpected)
			{
				base.TestResult.SET_COMMENT = Strings.ErrorStateInit;
                return InternalTestResult.Error;
			}
            if (this.IsPreparativeScale(base.ModuleUnderTest))
            {
                string adapter;
                // For preparative modules the test result is whatever the adapter-change dialog
                // returns.
                return SamplerUtilities.ChangeFDSAdapter(this, Strings.MessageFDSAdapterRequired, out adapter);
            }

            return InternalTestResult.Success;
        }

        void mAfracoDevice_OnTurnOffPumpRequired(object sender, SamplerDevice.UserInteractionEventArgs e)
        {
            // Cancel sets e.Abort so the device stops its reset, and it records the abort on the
            // test result.
            if ( base.ShowMessageBox(Strings.MaintenancePositionsAFCPumpIsOnDoWantToTurnOff, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel) == DialogResult.Cancel)
            {
                e.Abort = true;
                SetTestResult(InternalTestResult.AbortedByUser, true);
            }
        }


		void mAfracoDevice_OnCloseDoorRequired(object sender, SamplerDevice.UserInteractionEventArgs e)
		{
			if (base.ShowMessageBox(Strings.MessageSamplersDoorOpenedPleaseClose, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel) == DialogResult.Cancel)
			{
				e.Abort = true;
                SetTestResult(InternalTestResult.AbortedByUser, true);
			}
		}
        /// <summary>
        /// "PS" is reported as an option in preparative instruments.
        /// </summary>
        private bool IsPreparativeScale(LC1100Module module)
        {
            if (module == null)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(module.ModuleOptions))
            {
                string[] options = module.ModuleOptions.Split(new char[] { ',' });
                if (options != null)
                {
                    foreach (string theOption in options)
                    {
                        if ("PS" == theOption.Trim())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An available automation interface always counts as success. Cellarius modules are
        /// checked first, by tray name key; the standard and 4-well patterns are tried only for
        /// other modules. Any module type not matched falls through to Error.
        /// </summary>
        private InternalTestResult IsTrayInstalled()
        {
            if (samplerUtilities.IsAutomationInterfaceAvailable())
            {
                return InternalTestResult.Success;
            }

            if (CellariusDevice.IsMatch(base.ModuleUnderTest.ModuleType))
            {
                CellariusDevice trayDevice = new CellariusDevice(base.Instrument.DeviceDriver, base.ModuleUnderTest);
                if (trayDevice.FindTrayByNameKey("G1364-84521",true).Count > 0 || trayDevice.FindTrayByNameKey("4 Wellplates", false).Count > 0)
                {
                    return InternalTestResult.Success;
                }
            }
            else if (mDevicesThatRequireStandardTray.IsMatch(base.ModuleUnderTest.ModuleType))
            {
                //  tray type was already read in CheckPrequisites
                if ( samplerUtilities.IsTrayInstalled(new TrayType[] { TrayType.WP2V10, TrayType.WP2V10LOW } ))
                {
                    return InternalTestResult.Success;
                }
            }
            else if (mDevicesThatRequire4WellPlateTray.IsMatch(base.ModuleUnderTest.ModuleType))
            {
                if (samplerUtilities.IsTrayInstalled(new TrayType[] { TrayType.WP4 }))
                {
                    return InternalTestResult.Success;
                }
            }
            return InternalTestResult.Error;
        }

        /// <summary>
        /// Picks a prompt that fits the module's tray type, then repeats it until a tray is
        /// detected or the user cancels. Returns only Success or AbortedByUser.
        /// </summary>
        private InternalTestResult EnsureThatTrayIsInPlace()
        {
            if (samplerUtilities.IsAutomationInterfaceAvailable())
            {
                return InternalTestResult.Success;
            }

            DialogResult result = DialogResult.None;
            string messageInsertTray = "";

            if (mDevicesThatRequireStandardTray.IsMatch(base.ModuleUnderTest.ModuleType))
            {
                messageInsertTray = Strings.MessageInsertWellPlateTray;
            }
            else if (mDevicesThatRequire4WellPlateTray.IsMatch(base.ModuleUnderTest.ModuleType))
            {
                messageInsertTray = Strings.MessageInsert4WellPlateTray;
            }
            else
            {
                messageInsertTray = Strings.MessageInsertSuitableWellPlateTray;
            }
            // The cancel test comes first, so no tray query runs once the user has cancelled.
            while (DialogResult.Cancel != result &&  InternalTestResult.Success != this.IsTrayInstalled())
			{
                result = ShowMessageBox(messageInsertTray, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel);
                if (DialogResult.Cancel != result)
                {
                    // special handling of the 1364: it isn't ready even if the door is closed
                    // it isn't ready if door was opened to remove the plate tray and then was closed
                    if ((Regex.IsMatch(base.ModuleUnderTest.ModuleType, "[GK]1364") 
                         ||
                         Regex.IsMatch(base.ModuleUnderTest.ModuleType, "[GK]5664")
                        )
                        && samplerUtilities.IsDoorOpen(true, Strings.MessageDoorOpen))
                    {
                        // Since the 1364/5664 module is not ready after its door was opened, a
                        // door that stays open ends the loop as an abort.
                        result = DialogResult.Cancel; // to break the while loop; SetTestResult is done by the calling function
                    }
                }
            } // end while, loop until tray is in place or user breaks
			
			if (DialogResult.Cancel == result)
			{
                return InternalTestResult.AbortedByUser;
			}
            
			return InternalTestResult.Success;
        }


        /// <summary>
        /// Sends the transport alignment command and evaluates the reply.
        /// </summary>
        private InternalTestResult AlignTransport()
        {
            TimeSpan ts;
            DateTime start = DateTime.Now;
            mSentAlignmentCommand = true; // See remarks in TestAutomation_Finished()
            LCReplyData alignReply;
            if (CellariusDevice.IsMatch(base.ModuleUnderTest.ModuleType))
            {
                alignReply = base.Instrument.SendAndWaitForEvent(base.ModuleUnderTest, "AFC:TRANS:CALIB", 400000, true, new string[] {"37604"});
            }
            else
            {
                // Event "Vial tray alignment ready [code ( 4260)]"
                alignReply = base.Instrument.SendAndWaitForEvent(base.ModuleUnderTest, "NDLE:ALIG", 400000, true, new string[] { "4260" });
            }
            // Cleared as soon as the send returns, so CanClose only blocks while the command is
            // outstanding.
            mSentAlignmentCommand = false;
            if (!alignReply.IsAcceptedCommand)
            {
                if (alignReply.CodeNumber == 3800) // AFC:TRANS:CALIB throws 3800 when called while another calibration is running
                {
                    SetTestResultComment(Strings.TestCommentAfracoTPAAnotherCommandRunning);
                    return InternalTestResult.Error;
                }
                SetTestResultComment(Strings.ErrorReply + " " + alignReply.CodeDescriptionLocalized);
                return InternalTestResult.Error;                
            }
            LC1100CommonStateMachines LC1100stm = base.Instrument.GetCommonStateMachines(base.ModuleUnderTest);
		    if(LC1100stm != null && LC1100ErrorSTM.Error == LC1100stm.ErrorSTM)
            {
                SetTestResultComment(Strings.ErrorReply + " " + alignReply.CodeDescriptionLocalized);
                return InternalTestResult.Error;                
            }
            if (alignReply.AdditionalLabDeviceData == null)
            {
                SetTestResultComment(Strings.ErrorTimeout);
                return InternalTestResult.Error;                
            }
            if (base.TestAutomation.IsAborting)
            {
                return InternalTestResult.AbortedByUser;
            }
			ts = DateTime.Now-start;
			if (ts.TotalSeconds < 60)
			{
				SetTestResultComment(Strings.ErrorWellPlate);
                return InternalTestResult.Error;  
			}
            SetTestResultComment(Strings.MessageDone);
            return InternalTestResult.Success;
        }
		/// <summary>
		/// SetTestResultComment
		/// </summary>
		/// <param name="comment"></param>
		/// <seealso cref="TestResultXMLClass.SET_COMMENT"/>
		private void SetTestResultComment(string comment)
		{
			// Once the status is Failed, Done or AbortedbyUser, the comment is left unchanged, so
			// the first terminal comment is kept.
			if (base.TestResult == null)
			{
				return;
			}
			if (TESTSTATUS.Failed == base.TestResult.TESTSTATUS || TESTSTATUS.Done == base.TestResult.TESTSTATUS || TESTSTATUS.AbortedbyUser == base.TestResult.TESTSTATUS)
			{
				return;
			}
			base.TestResult.SET_COMMENT = comment;
		}
        /// <summary>
        /// Reset is required when bit 0x400000 is set, or when both 256 and 512 are set; for
        /// example, 768 gives true and 256 alone gives false. Exceptions and rejected replies give
        /// false.
        /// </summary>
        protected bool IsResetRequired()
        {
            if (base.Instrument == null || base.ModuleUnderTest == null)
            {
                return false;
            }
            try
            {
                LCReplyData rep = base.Instrument.SendCommand(base.ModuleUnderTest, "ACT:NRDY?");
                if (rep.IsAcceptedCommand)
                {
                    int nrdyBitmask = Convert.ToInt32(rep.Reply);
                    if (0x400000 == (nrdyBitmask & 0x400000))
                    {
                        return true;
                    }
                    if (256 == (nrdyBitmask & 256) && 
                        512 == (nrdyBitmask & 512))
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }
        // PIN-REPRO03-00186 Switch off low flow required since system pressure may exceed max value
        protected bool CheckWhetherToTurnOffPump()
        {
            // Without a pump, or for any module other than a G/K1364D, no question is asked and
            // the check passes.
            if (!samplerUtilities.InstrumentContainsPump())
            {
                return true;
            }
            if (base.Instrument == null
                || base.Instrument.Modules == null
                || base.ModuleUnderTest == null
                || (!(base.ModuleUnderTest.ModuleType.Contains("G1364D")
                       || base.ModuleUnderTest.ModuleType.Contains("K1364D"))))
            {
                return true;
            }
            DialogResult keepPumpOn = ShowMessageBox(Strings.MaintenancePositionsAFCPumpIsOnDoWantToTurnOff, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.YesNo);
            // Yes sends "PUMP 0" to every module whose class name contains "Pump", ignoring
            // per-module failures; No makes the caller abort.
            if (DialogResult.Yes == keepPumpOn)
            {
                foreach (LC1100Module theModule in base.Instrument.Modules)
                {
                    if (theModule.ModuleClassName.Contains("Pump"))
                    {
                        try
                        {
                            LCReplyData reply = base.Instrument.SendCommand(theModule, "PUMP 0");
                        }
                        catch
                        {
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
		/// <summary>
		/// Runs on a thread-pool thread. The bar shows elapsed seconds out of 320, and the value
		/// exceeds 320 when alignment runs longer.
		/// </summary>
		private void OnTimer(Object state)
		{
			TimeSpan ts = DateTime.Now - mStartTime;
#pragma warning disable 618
			base.TestResult.SET_PROGRESS((int) ts.TotalSeconds, mApproximateTimeSeconds, 0);
#pragma warning restore
        }
		#endregion Methods (private)

		#region ITestClosing Members

		public bool CanClose()
		{
			// While the alignment command is outstanding the user is told so and closing is
			// refused.
			if (mSentAlignmentCommand)
			{
                DialogResult result = System.Windows.Forms.MessageBox.Show(Strings.TACDeviceAlreadyStartedCalibrationAbortNotAllowed, base.TestXML.NameForLocalizedUI, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			if (IsPreparativeScale(base.ModuleUnderTest))
			{
				string str;
				// Preparative modules prompt for removing the FDS adapter; the dialog result does
				// not block closing.
				SamplerUtilities.ChangeFDSAdapter(this, Strings.DVTRemoveFDSAdapter, out str);
			}
			return true;
		}

		#endregion
		protected override Collection<ResourceManager> ResourceStringManagers
		{
			get
			{
				// The plug-in's own strings are inserted at the front of the managers returned by
				// the base.
				Collection<ResourceManager> collection = base.ResourceStringManagers;
				collection.Insert(0, Strings.ResourceManager);
				return collection;
			}
		}

        /// <summary>
        /// Reads the first VALUE whose name equals SHOWALIGNMENTVALUES (case-insensitive) and has a
        /// non-empty value, and converts that value to a bool, so "True" enables the display.
        /// Missing or empty values disable it.
        /// </summary>
        private bool ShowAlignmentValues
        {
            get 
            {
                if(base.TestXML.VALUES == null || base.TestXML.VALUES.Length == 0)
                {
                    return false;
                }
                foreach (VALUE item in base.TestXML.VALUES)
                {
                    if (!string.IsNullOrEmpty(item.NAME) && item.NAME.ToUpper().Equals("SHOWALIGNMENTVALUES") && !string.IsNullOrEmpty(item.VALUEVAL))
                    {
                        return Convert.ToBoolean(item.VALUEVAL);
                    }
                }
                return false;
            }
        }

    }
}
