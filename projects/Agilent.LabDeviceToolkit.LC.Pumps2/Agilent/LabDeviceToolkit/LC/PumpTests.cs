using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Pumps2;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Base of the pump tests: at the start it builds the instrument-control model of the
    /// instrument and takes the module under test as the pump (mICLPump); it holds the channels and
    /// purge settings the prepare dialog returns, asks the operator to open and close the purge
    /// valve and to insert the blank nut, purges, restores the modules it was told to and offers
    /// the error and check helpers the tests share. Started and Finished reach the tests through
    /// TestAutomation_GenericStarted and TestAutomation_GenericFinished.
    /// </summary>
    public class PumpTests : LCEnhancedTestProcedure
    {
        protected ICL_Pump mICLPump;
        protected ICL_Instrument mICLInstr;
        /// <summary>The channels of the prepare dialog, selected or not.</summary>
        protected ChannelStruct[] mChannels;
        /// <summary>The channels to purge; null when the operator chose no purge.</summary>
        protected List<ChannelStruct> mPurgeParams;
        /// <summary>The run needs no operator: the system is blocked and released by valves.</summary>
        protected bool mUnattendedFlag;
        /// <summary>The pump has a purge valve the operator turns (no automated purge valve).</summary>
        protected bool mICLPumpManualPurgeValve = true;

        private readonly List<RestoreModule> mRestoreModules = new List<RestoreModule>();

        public PumpTests()
        {
            IsTest = true;
            TokenSource = new CancellationTokenSource();
            TestAutomation.Started += TestAutomation_GenericStarted;
            TestAutomation.Finished += TestAutomation_GenericFinished;
        }

        /// <summary>Cancelled when the test ends; long waits of the tests watch it.</summary>
        protected CancellationTokenSource TokenSource { get; private set; }

        /// <summary>The test value FinalTestRun (false when the test has none).</summary>
        protected bool FinalTestRun
        {
            get
            {
                DataTestValue value;
                return PluginData != null && PluginData.TestValues.TryGetValue("FinalTestRun", out value) && bool.Parse(value.ValueStr);
            }
        }

        /// <summary>In unattended runs the block position of the valves is not switched.</summary>
        protected bool DontCareForBlockPositionMode { get; set; }

        protected override void TestAutomation_StartingInternal(object sender, TestStartEventArgs e)
        {
            base.TestAutomation_StartingInternal(sender, e);
            if (TokenSource.IsCancellationRequested)
                TokenSource = new CancellationTokenSource();
            mRestoreModules.Clear();
            mICLInstr = null;
            mICLPump = null;
            if (Instrument != null && Instrument.DeviceDriver != null)
            {
                mICLInstr = new ICL_Instrument(Instrument.DeviceDriver);
                if (ModuleUnderTest != null)
                    mICLPump = mICLInstr.GetModule<ICL_BaseDevice>(ModuleUnderTest.ModuleUniqueIdentifier) as ICL_Pump;
                if (mICLPump != null)
                    mICLPumpManualPurgeValve = !mICLPump.AutomatedPurgeValve;
            }
        }

        protected virtual void TestAutomation_GenericStarted(object sender, TestStartEventArgs e)
        {
        }

        /// <summary>Stops what the test left running and restores the modules registered for it.</summary>
        protected virtual void TestAutomation_GenericFinished(object sender, TestFinishEventArgs e)
        {
            TokenSource.Cancel();
            RestoreInstrument();
        }

        /// <summary>Sets a marker on the test's signals at the current time; the tests with signals override it.</summary>
        protected virtual void AddXMarker(string label, Color color)
        {
        }

        #region Error and check helpers

        /// <summary>Ends the test with the status and keeps the message as the result's comment.</summary>
        public static void ErrorAction(LCBase test, TESTSTATUS status, string message = null)
        {
            if (!string.IsNullOrEmpty(message))
                test.TestResult.SET_COMMENT = message;
            test.TestAutomation.Abort(status);
        }

        protected void ErrorAction(TESTSTATUS status, string message)
        {
            ErrorAction(this, status, message);
        }

        /// <summary>
        /// Checks a reply that waited for an event: a time-out ends the test with the time-out
        /// message, another error with the error message, and throws.
        /// </summary>
        protected void HandleReply(ICL_Reply reply, string errorMessage, string timeoutMessage)
        {
            if (!reply)
            {
                string message = reply.Result == ICL_Reply.MethodResult.Timeout ? timeoutMessage : errorMessage;
                ErrorAction(TESTSTATUS.AbortedbySystem, message);
                throw new Exception(message);
            }
        }

        /// <summary>The straight line through values taken at xStart, xStart + xStep, ...: its slope and offset.</summary>
        protected void CalculateLinFit(double[] values, double xStep, double xStart, ref double slope, ref double offset)
        {
            double[] x = new double[values.Length];
            for (int i = 0; i < x.Length; i++)
                x[i] = xStart + i * xStep;
            double deviation;
            Agilent.LabDeviceToolkit.Analysis.Math.LinFit(x, values, out slope, out offset, out deviation);
        }

        /// <summary>Shows a message with the icon and an OK button.</summary>
        protected DialogResult ShowMessageBox(string prompt, UIMessageDialog.Icons icon)
        {
            return ShowMessageBox(prompt, icon, UIMessageDialog.Buttons.Ok);
        }

        /// <summary>Sends a command to a module; a rejected command ends the test.</summary>
        public static bool InstrumentCommand(LCBase test, LC1100Module module, string command)
        {
            LCReplyData reply = test.Instrument.SendCommand(module, command);
            if (reply != null && reply.IsAcceptedCommand)
                return true;
            ErrorAction(test, TESTSTATUS.AbortedbySystem, reply == null ? command : reply.CodeDescriptionLocalized);
            return false;
        }

        /// <summary>Ends the test when the module under test is no pump of the types given (a regular expression).</summary>
        public static bool CheckPump(LCBase test, string moduleTypes)
        {
            if (test.ModuleUnderTest != null && Regex.IsMatch(test.ModuleUnderTest.ModuleType, moduleTypes))
                return true;
            ErrorAction(test, TESTSTATUS.AbortedbySystem, string.Format(CultureInfo.CurrentCulture, Pumps2.Strings.ErrWrongModuleType,
                test.ModuleUnderTest == null ? string.Empty : test.ModuleUnderTest.ModuleType));
            return false;
        }

        /// <summary>
        /// True when the last numberOfPoints pressures all lie within allowedVariance of the mean
        /// (the pressure is stable); false when there are fewer points.
        /// </summary>
        public static bool CheckPressure(double[] pressures, int numberOfPoints, double mean, double allowedVariance)
        {
            if (pressures == null || pressures.Length < numberOfPoints)
                return false;
            for (int i = pressures.Length - numberOfPoints; i < pressures.Length; i++)
            {
                if (Math.Abs(pressures[i] - mean) > allowedVariance)
                    return false;
            }
            return true;
        }

        /// <summary>True while the test runs and is not being aborted; a stop is traced unless told not to.</summary>
        protected bool IsTestAutomationRunning(bool traceIfStopped = true)
        {
            bool running = TestAutomation.IsRunning && !TestAutomation.IsAborting && !TokenSource.IsCancellationRequested;
            if (!running && traceIfStopped)
                EPTrace.Info("Test automation is no longer running");
            return running;
        }

        /// <summary>Switches the pump on and waits until it is ready; ends the test when it does not get ready.</summary>
        protected bool CheckPumpReady()
        {
            if (mICLPump == null)
            {
                ErrorAction(TESTSTATUS.AbortedbySystem, Pumps2.Strings.ErrPumpNotReady);
                return false;
            }
            if (!mICLPump.SwitchOn() || Instrument.GetCommonStateMachines(mICLPump.LcModule).ErrorSTM == LC1100ErrorSTM.Error)
            {
                ErrorAction(TESTSTATUS.AbortedbySystem, Pumps2.Strings.ErrPumpNotReady);
                return false;
            }
            return true;
        }

        #endregion

        #region Operator dialogs

        /// <summary>Asks the operator to insert the blank nut; Cancel ends the test.</summary>
        protected bool ShowDialogBlanknutConditionalCall(string message)
        {
            if (mUnattendedFlag)
                return true;
            if (MessageDlg.ShowDialog(Pumps2.Strings.MessagePreparePressureTest, message) == DialogResult.Cancel)
            {
                ErrorAction(TESTSTATUS.AbortedbyUser, null);
                return false;
            }
            return true;
        }

        /// <summary>Opens the purge valve: an automated valve by command, else the operator is asked; false on Cancel.</summary>
        protected bool OpenPurgeValveWithReturnValue(string message)
        {
            return SetPurgeValve(true, string.IsNullOrEmpty(message) ? Pumps2.Strings.OpenPurgeValveForPurging_StepDesc : message);
        }

        protected void OpenPurgeValve(string message)
        {
            OpenPurgeValveWithReturnValue(message);
        }

        protected void OpenPurgeValve()
        {
            OpenPurgeValveWithReturnValue(string.Empty);
        }

        /// <summary>Closes the purge valve: an automated valve by command, else the operator is asked.</summary>
        protected bool ClosePurgeValve(string message)
        {
            return SetPurgeValve(false, string.IsNullOrEmpty(message) ? Pumps2.Strings.ClosePurgeValve_StepDesc : message);
        }

        protected bool ClosePurgeValve()
        {
            return ClosePurgeValve(string.Empty);
        }

        /// <summary>At the end of a test: tells the operator to open the purge valve to release the pressure.</summary>
        protected void DoShowOpenPurgeDialog(string message)
        {
            if (mUnattendedFlag)
                return;
            if (mICLPump != null && !mICLPumpManualPurgeValve)
            {
                SetPurgeValve(true, message);
                return;
            }
            MessageDlg.ShowDialog(Pumps2.Strings.ConfigurePurging_StepName, message);
        }

        protected void DoShowOpenPurgeDialog()
        {
            DoShowOpenPurgeDialog(Pumps2.Strings.OpenPurgeValveToReleasePressure_StepDesc);
        }

        private bool SetPurgeValve(bool open, string message)
        {
            if (mICLPump != null && !mICLPumpManualPurgeValve)
            {
                LCReplyData reply = mICLPump.SendCommand(open ? "PVLV 1" : "PVLV 0");
                return reply.IsAcceptedCommand;
            }
            if (mUnattendedFlag)
                return true;
            if (MessageDlg.ShowDialog(Pumps2.Strings.ConfigurePurging_StepName, message) == DialogResult.Cancel)
            {
                ErrorAction(TESTSTATUS.AbortedbyUser, null);
                return false;
            }
            return true;
        }

        #endregion

        #region Purge

        /// <summary>
        /// Purges each selected channel of the purge settings, one after the other, with its flow
        /// for its time; the remaining time is shown as a result value (PurgeTimerClass) while it
        /// runs. False when a purge fails or the test is stopped.
        /// </summary>
        protected bool DoPurge()
        {
            if (mPurgeParams == null || mICLPump == null)
                return true;
            foreach (ChannelStruct channel in mPurgeParams)
            {
                if (!channel.Selected)
                    continue;
                TestResult.NAMEDVALUES.Add(Pumps2.Strings.RemainingPurgeTimeLabel, "", "");
                PurgeTimerClass timer = new PurgeTimerClass();
                timer.InitializePurgeTimer(channel.Time, TestResult.NAMEDVALUES[Pumps2.Strings.RemainingPurgeTimeLabel]);
                timer.StartPurgeTimer();
                ICL_Reply reply = mICLPump.PurgePump(channel.ID, channel.Flow, TimeSpan.FromMinutes(channel.Time), TokenSource.Token);
                timer.StopPurgeTimer();
                if (!reply)
                {
                    ErrorAction(TESTSTATUS.AbortedbySystem, reply.ErrorMessage);
                    return false;
                }
                if (!IsTestAutomationRunning(false))
                    return false;
                TestResult.NAMEDVALUES.Add(string.Format(Pumps2.Strings.ResultValue_Purge, channel.Name), Pumps2.Strings.PurgeDone, "");
            }
            return true;
        }

        #endregion

        #region Restore

        /// <summary>Keeps the module's settings so that RestoreInstrument sets them back at the end.</summary>
        protected void AddRestoreModule(LC1100Module module)
        {
            if (module == null || mRestoreModules.Exists(r => r.Module == module))
                return;
            RestoreModule restore = new RestoreModule(this, module);
            restore.AddGenericBuffers();
            mRestoreModules.Add(restore);
        }

        /// <summary>Sets the registered modules back to the settings they had.</summary>
        protected void RestoreInstrument()
        {
            foreach (RestoreModule restore in mRestoreModules)
                restore.SendRestoreInstructions();
            mRestoreModules.Clear();
        }

        #endregion
    }
}
