/*
 * Runs a binary pump calibration test, either elasticity or solvent, as a series of public step
 * methods while handlers react to the pump's events, pressure actuals and signal data. The
 * configuration read at start picks the calibration type, the channels to calibrate and, in final
 * test mode, the limits. ChannelA, ChannelB and CurrentChannel are shared state: SetChannelToUse
 * switches the pump channel and picks the plots the handlers write into. Flushing, conditioning
 * and calibration start uploaded COSY lists or programs and wait for module events. Calibration
 * then reads DIAG buffers and parses them into per-channel tables, and verification writes the
 * results back to the module, and for solvents also to an XML file.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Pumps.Data;
using Event = Agilent.LabDeviceToolkit.LC.Data.Event;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using InstrumentPumpChannel = Agilent.LabDeviceToolkit.LC.InstrumentControl.PumpChannel;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.Xml;
using LOG_CATEGORY = Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Calibrations.BinPump1260ElasticityCalibration
{
    internal class BinPump1260ElasticityCalibration : PumpTestBase
    {
        /// <summary>
        /// The two ACT_INTERVAL values go to ConfigureMonitoring and are kept in
        /// CurrentActualInterval for the plot X step. FLUSH_FLOW is used both as the COSY flow and
        /// as the flow shown in the channel dialog. ENCODER_DATA_FILTER_WINDOW is the number of raw
        /// encoder points averaged into one plotted point.
        /// </summary>
        private const int
                ACT_INTERVAL_CONDITIONING = 2, //in seconds -> configured for Hub Panel
                ACT_INTERVAL_CALIBRATION = 5,  //in seconds -> configured for Hub Panel
                MAX_SOLVENT_NAME_LENGTH = 30,
                FLUSH_FLOW = 5,
                ENCODER_DATA_FILTER_WINDOW = 15;
        /// <summary>
        /// Set from the dialog's Purge flag in InternalConnectSolvent; when true, FlushA and FlushB
        /// mark their steps skipped.
        /// </summary>
        private bool SkipFlushing { get; set; }
        /// <summary>
        /// When true, the channel dialog accepts one or two channels instead of requiring both; set
        /// by a test value or by a product level of 30 or more.
        /// </summary>
        private bool AllowSingleChannelConfig { get; set; }

        /// <summary>
        /// Set to true just before the calibration program starts and back to false only after it
        /// returns while the test is still running, so an aborted calibration leaves it true for
        /// the Finished handler.
        /// </summary>
        private bool BootRsetRequired { get; set; }
        /// <summary>
        /// Reset to 0 by RunCalibration and incremented for each progress event, giving the "Step
        /// of NumberOfSteps" status text.
        /// </summary>
        private int Step { get; set; }
        private int NumberOfSteps { get; set; }
        private int CurrentActualInterval { get; set; }
        /// <summary>
        /// -1 means "not yet known"; the first pressure packet with signal 100 sets it, and it is
        /// then used as the X step for both high-frequency pressure plots.
        /// </summary>
        private double PressureDataInterval { get; set; } = -1;
        private CalibrationTypes CalibrationType { get; set; }
        /// <summary>
        /// Null outside conditioning and calibration, so OnActual drops pressure actuals between
        /// those phases.
        /// </summary>
        private SIGNAL CurrentSignalToPlot { get; set; }
        /// <summary>
        /// The three Debug plots are only assigned for a calibration step; each signal branch in
        /// OnSignalData requires its plot to be non-null, which limits high-frequency data to
        /// calibration.
        /// </summary>
        private SIGNAL DebugPressurePlot { get; set; }
        private SIGNAL DebugFlowPlot { get; set; }
        private SIGNAL DebugEncoderPlot { get; set; }
        /// <summary>
        /// One-shot flag, set at calibration start and cleared after the first packet from the
        /// unused channel's encoder has been logged as its park position.
        /// </summary>
        private bool LogUnusedChannelStartPosition { get; set; } = false;
        /// <summary>
        /// Holds raw encoder points left over between packets; after each packet fewer than
        /// ENCODER_DATA_FILTER_WINDOW points remain.
        /// </summary>
        private List<double> EncoderData { get; set; }
        /// <summary>
        /// PressureDataA and PressureDataB gather signal 100 points per channel during calibration
        /// and are written to their plots only when the test finishes.
        /// </summary>
        private List<double> PressureDataA { get; set; }
        private List<double> PressureDataB { get; set; }
        private ChannelContainer ChannelA { get; set; }
        private ChannelContainer ChannelB { get; set; }
        /// <summary>
        /// Compared by reference against ChannelA and ChannelB throughout to decide which channel's
        /// data or status a handler updates.
        /// </summary>
        private ChannelContainer CurrentChannel { get; set; }

        /// <summary>
        /// SCTNData and STTNData are filled by QueryParseAndShowSolventCalibData and consumed by
        /// VerifiySolventCalibration, so the solvent calibration must run before verification.
        /// </summary>
        private List<DIAGElasticityData> SCTNData { get; set; }
        /// <summary>
        /// Keyed by pressure (50, then 100 to 600 in steps of 100); created only by
        /// ReadFinalTestLimits in final test mode.
        /// </summary>
        private Dictionary<int, NAMEDVALUE> FinalTestResults { get; set; }
        private DIAGSTTNData STTNData { get; set; }

        /// <summary>
        /// Template for the flush and conditioning COSY list. Entries 4 and 5 hold {0} placeholders
        /// that PumpInCosyList fills by index, so reordering the list breaks it. The closing event
        /// 1001 is the one PumpInCosyList waits for as "300,1001".
        /// </summary>
        private readonly List<string> PumpStuffThroughCapillaryCosy = new List<string>() {
                "COSY:RSET",
                "COSY:NEW 5",
                "COSY:EVNT 5,1000",
                "COSY:ISEQ 5,'DIR:HIPR 700'",   //maximum pressure
                "COSY:ISEQ 5,'FLOW {0}'",
                "COSY:WAIT 5,{0}",
                "COSY:EVNT 5,1001" };

        /// <summary>
        /// Only the Started event is hooked here; the other handlers are attached and state is
        /// re-initialised at the start of each run.
        /// </summary>
        public BinPump1260ElasticityCalibration()
        {
            TestAutomation.Started += GradientPumpCalibration_Started;
        }

        /// <summary>
        /// Attaches the finish and data handlers for this run and then calls Init, which reads the
        /// test configuration and may throw on an invalid setup.
        /// </summary>
        private void GradientPumpCalibration_Started(object sender, TestStartEventArgs e)
        {
            TestAutomation.Finishing += GradientPumpCalibration_Finishing;
            TestAutomation.Finished += GradientPumpCalibration_Finished;
            base.OnEvent += GradientPumpCalibration_OnEvent;
            base.OnSignalData += GradientPumpCalibration_OnSignalData;
            base.OnActual += GradientPumpCalibration_OnActual;

            Init();

            // These two events are taken out of automatic error handling so that OnEvent can set
            // its own result comment before failing the test.
            base.AddAutoErrorHandlerEventsToIgnore(new Event { No = 2017 }, new Event { No = 2053 }); //ZERO FLOW and LOW PRESSURE
        }

        /// <summary>
        /// Writes the buffered high-frequency pressure data into the channel plots once, at the
        /// end. A buffer is kept if its plot is not configured. The handler detaches itself so it
        /// cannot run twice.
        /// </summary>
        private void GradientPumpCalibration_Finishing(object sender, TestFinishEventArgs e)
        {
            TestAutomation.Finishing -= GradientPumpCalibration_Finishing;

            if (PressureDataA.Any())
            {
                var plot = FindPlot("CalibChannelAHFPressure");
                if (plot != null)
                {
                    AddDataPointsToSignal(plot, PressureDataA, PressureDataInterval);
                    PressureDataA.Clear();
                }
            }
            if (PressureDataB.Any())
            {
                var plot = FindPlot("CalibChannelBHFPressure");
                if (plot != null)
                {
                    AddDataPointsToSignal(plot, PressureDataB, PressureDataInterval);
                    PressureDataB.Clear();
                }
            }
        }

        /// <summary>
        /// Cleanup after the test: stops the flow, detaches the handlers and opens the purge valve.
        /// Each device call has its exceptions swallowed so a failing command does not skip the
        /// later steps.
        /// </summary>
        private void GradientPumpCalibration_Finished(object sender, TestFinishEventArgs e)
        {
            try
            {
                mICLPump.SendCommand("FLOW 0");
            }
            catch
            { }
            TestAutomation.Finished -= GradientPumpCalibration_Finished;

            base.OnEvent -= GradientPumpCalibration_OnEvent;
            base.OnSignalData -= GradientPumpCalibration_OnSignalData;
            base.OnActual -= GradientPumpCalibration_OnActual;

            try
            {
                SwitchPurgeValve(false);
            }
            catch
            { }

            // A reboot command follows only if a calibration program was left unfinished, on an
            // IsNucleus pump outside final test mode, with firmware 7.19 or older. The warning box
            // is shown before the command is sent.
            if (BootRsetRequired && mICLPump.IsNucleus && !FinalTestRun)
            {
                try
                {
                    if (ModuleUnderTest.IsFWRevisionAtMost(7, 19))
                    {
                        ShowMessageBox(Strings.WarningMessageRebootRequired, global::Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.WarningIcon, global::Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.YesNo);
                        mICLPump.SendCommand("boot:rset");
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Ignores events from other modules. Any "EE" error event marks the current channel as
        /// failed during calibration, and events 2017 and 2053 also abort the test with a specific
        /// comment.
        /// </summary>
        private void GradientPumpCalibration_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData ev = e.Data as LCEventData;
            if (mICLPump.LcModule.ModuleUniqueIdentifier != ev.ModuleUniqueIdentifier) return;

            if ("EE".Equals(ev.EventType))
            {
                CurrentChannel.SetStatus(Strings.ElasticityErrorDuringCalibration);
                if (ev.CodeNumber == 2017) //ZERO FLOW
                {
                    TestResult.SET_COMMENT = ev.CodeDescriptionLocalized;
                    TestAutomation.Abort(TESTSTATUS.Failed);
                }
                else if (ev.CodeNumber == 2053) //LOW PRESSURE
                {
                    TestResult.SET_COMMENT = Strings.ErrorLowPressure;
                    TestAutomation.Abort(TESTSTATUS.Failed);
                }
                else
                {
                    //nothing to do - generic handling is ok
                }
            }
            else if (ev.CodeNumber == 300)
            {
                //first data points are claimed at 1211 but data point is generated with 1221 event.
                if ((1201 <= ev.ParamNumber) && (1207 >= ev.ParamNumber) || ev.ParamNumber >= 1221 && ev.ParamNumber <= 1227)
                {
                    // Event 300 with a parameter in 1201–1207 or 1221–1227 advances the displayed
                    // step; each range spans seven parameter values.
                    SetNextCalibrationStep();
                }
            }
        }

        /// <summary>
        /// Appends each ACT:PRES actual to the current conditioning or calibration plot. The X step
        /// is set once, on the first point, from the seconds interval converted to minutes; for
        /// example, 5 s gives 5 / 60 ≈ 0.0833 min per point.
        /// </summary>
        private void GradientPumpCalibration_OnActual(object sender, ComponentDataEventArgs e)
        {
            if (CurrentSignalToPlot == null)
                return;

            LCActualsData actuals = e.Data as LCActualsData;

            if (actuals.ModuleUniqueIdentifier != mICLPump.ModuleID)
                return;

            double nPressure = actuals.GetActualDoubleParam("ACT:PRES", 0);
            if (!CurrentSignalToPlot.X_STEPSpecified)
            {
                CurrentSignalToPlot.SET_XSTEP(0, (double)CurrentActualInterval / 60.0); //configured intervall in seconds, required in minutes -> divide by 60
            }

            CurrentSignalToPlot.AddDataPointY(nPressure);
        }

        /// <summary>
        /// Dispatches signal packets by SignalID. The IDs match those activated in SwitchOnPump:
        /// 100, 1, 102 and 104 when IsNucleus is true, otherwise 0, 1, 8 and 9. Any exception in a
        /// branch is swallowed so one bad packet does not stop data handling.
        /// </summary>
        private void GradientPumpCalibration_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData signalData = e.Data as LCSignalData;
            if (signalData == null)
                return;

            try
            {
                // Signal 0 carries pressure only on pumps that are not IsNucleus; on an IsNucleus
                // pump it is dropped and pressure comes from signal 100 instead.
                if (signalData.SignalID == 0 && DebugPressurePlot != null)
                {
                    if (mICLPump.IsNucleus)
                        return;

                    AddDataPointsToSignal(DebugPressurePlot, signalData, true, 0.01);
                }
                else if (signalData.SignalID == 100 && DebugPressurePlot != null)
                {
                    // Signal 100 pressure is buffered per channel instead of plotted directly, and
                    // written out by the Finishing handler.
                    if (PressureDataInterval < 0)
                    {
                        PressureDataInterval = signalData.Interval;
                    }
                    if (CurrentChannel == ChannelA)
                    {
                        PressureDataA.AddRange(signalData.ScaledDataPoints);
                    }
                    else if (CurrentChannel == ChannelB)
                    {
                        PressureDataB.AddRange(signalData.ScaledDataPoints);
                    }
                }
                else if (signalData.SignalID == 1 && DebugFlowPlot != null)
                {
                    AddDataPointsToSignal(DebugFlowPlot, signalData, true, 0.001);
                }
                else if (((CurrentChannel == ChannelA && signalData.SignalID == 102)
                    || (CurrentChannel == ChannelB && signalData.SignalID == 104))
                    && mICLPump.IsNucleus && DebugEncoderPlot != null)
                {
                    // Averages raw encoder points in blocks of 15 and keeps the remainder for the
                    // next packet. For example, 40 buffered points give 2 averages and leave 10,
                    // and the plotted interval is the packet interval times 15.
                    EncoderData.AddRange(signalData.ScaledDataPoints);
                    var outputData = new List<double>();
                    while (EncoderData.Count >= ENCODER_DATA_FILTER_WINDOW)
                    {
                        outputData.Add(EncoderData.Take(ENCODER_DATA_FILTER_WINDOW).Average());
                        EncoderData.RemoveRange(0, ENCODER_DATA_FILTER_WINDOW);
                    }
                    if (outputData.Count > 0)
                    {
                        AddDataPointsToSignal(DebugEncoderPlot, outputData, signalData.Interval * ENCODER_DATA_FILTER_WINDOW);
                    }
                }
                else if (signalData.SignalID == 8 && !mICLPump.IsNucleus && DebugEncoderPlot != null)
                {
                    // Signal 8 is plotted only while ChannelA is calibrated; while ChannelB is
                    // current, its last value is logged once as ChannelA's park position.
                    if (CurrentChannel == ChannelA)
                    {
                        AddDataPointsToSignal(DebugEncoderPlot, signalData, false); //'normal' data - no need to modify timing or potential
                    }
                    else if (LogUnusedChannelStartPosition)
                    {
                        this.LogUnusedChannelStartPosition = false;
                        AddLogLine($"Channel {ChannelA.DriveString} park position: {signalData.ScaledDataPoints.Last()}", LOG_CATEGORY.LogMessage);
                    }
                }
                else if (signalData.SignalID == 9 && !mICLPump.IsNucleus && DebugEncoderPlot != null)
                {
                    // Signal 9 mirrors signal 8 for ChannelB: it is plotted while B is current,
                    // otherwise logged once as B's park position.
                    if (CurrentChannel == ChannelB)
                    {
                        AddDataPointsToSignal(DebugEncoderPlot, signalData, false); //'normal' data - no need to modify timing or potential
                    }
                    else if (LogUnusedChannelStartPosition)
                    {
                        this.LogUnusedChannelStartPosition = false;
                        AddLogLine($"Channel {ChannelB.DriveString} park position: {signalData.ScaledDataPoints.Last()}", LOG_CATEGORY.LogMessage);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Sets the plot X step once from the packet interval divided by 60000. When
        /// modifyLeonardoScale is true on a pump that is not IsNucleus, Scale is overwritten before
        /// ScaledDataPoints is read, so the order of these steps matters.
        /// </summary>
        private void AddDataPointsToSignal(SIGNAL plot, LCSignalData data, bool modifyLeonardoScale, double scale = 1)
        {
            if (!plot.X_STEPSpecified)
            {
                plot.SET_XSTEP(0, data.Interval / 60_000);
            }
            if (modifyLeonardoScale && !mICLPump.IsNucleus)
            {
                data.Scale = scale;
            }
            plot.AddDataPointsY(data.ScaledDataPoints);
        }
        /// <summary>
        /// Overload for already-collected values, such as the averaged encoder data or the buffered
        /// pressure; the interval is divided by 60000 like the packet overload.
        /// </summary>
        private void AddDataPointsToSignal(SIGNAL plot, List<double> data, double interval)
        {
            if (!plot.X_STEPSpecified)
            {
                plot.SET_XSTEP(0, interval / 60_000);
            }
            plot.AddDataPointsY(data.ToArray());
        }

        /// <summary>
        /// String overload for callers that pass the flag as text; bool.Parse accepts only "true"
        /// or "false", ignoring case, and throws on anything else.
        /// </summary>
        public void SwitchPurgeValve(string closeValve)
        {
            SwitchPurgeValve(bool.Parse(closeValve));
        }
        /// <summary>
        /// Before closing, the flow is set to zero for elasticity, while solvent calibration keeps
        /// a small flow. In unattended mode the system is blocked or unblocked automatically
        /// instead of asking the user.
        /// </summary>
        public void SwitchPurgeValve(bool closeValve)
        {
            if (closeValve) //Valve closed
            {
                if (CalibrationType == CalibrationTypes.Elasticity)
                {
                    mICLPump.Flow = 0.0;
                }
                else //during solvent calibration, "stuff" pump to create an open flow
                {
                    HandleReply(mICLPump.SendCommand("FLOW 0.1"), "");
                }
                if (mUnattendedFlag)
                {
                    AutoBlockSystem(true);
                }
                else
                {
                    ShowMessageToUser(Strings.ClosePurgeValve_StepName, Strings.ClosePurgeValve_StepDesc, true);
                }
            }
            else
            {
                if (mUnattendedFlag)
                {
                    AutoUnblockSystem();
                }
                else
                {
                    ShowMessageToUser(Strings.OpenPurgeValve_StepName, Strings.OpenPurgeValve_StepDesc, true);
                }
            }
        }
        /// <summary>
        /// The two-argument form treats caption and message as resource keys and looks them up in
        /// Strings.
        /// </summary>
        public void ShowMessageToUser(string caption, string message)
        {
            ShowMessageToUser(caption, message, false);
        }
        /// <summary>
        /// Does nothing in unattended mode; if the user picks Abort in the dialog, the test is
        /// aborted as aborted by user.
        /// </summary>
        public void ShowMessageToUser(string caption, string message, bool alreadyLocalized)
        {
            if (mUnattendedFlag)
                return;

            UIMessageDialog.Results res = MessageDlg.ShowDialog(alreadyLocalized ? caption : Strings.ResourceManager.GetString(caption)
                    , alreadyLocalized ? message : Strings.ResourceManager.GetString(message));

            if (UIMessageDialog.Results.Abort == res)
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            }
        }

        /// <summary>
        /// In unattended mode fixed solvent name and comment values are written. Otherwise the
        /// dialog requires a name of 1 to 30 characters, a cancelled dialog (null result) aborts
        /// the test, and the stored comment is replaced only when a non-empty one was entered.
        /// </summary>
        public void EnterSolventName()
        {
            if (mUnattendedFlag)
            {
                PluginData.ResultValues["SolventName"].ValueStr = "ObiWan";
                PluginData.ResultValues["Comment"].ValueStr = "Kenobi";
            }
            else
            {
                List<InputValueDescription> vd = new List<InputValueDescription>() {
                    new InputValueDescription(Strings.NamedValueSolventName, 1, MAX_SOLVENT_NAME_LENGTH),
                    new InputValueDescription(Strings.NamedValueSolventComment)
                };

                List<InputValueDescription> res = ShowMessageBoxValueInput(Strings.EnterSolventNameAndComment_Desc,
                        UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel, vd);
                if (res == null)
                {
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    return;
                }
                PluginData.ResultValues["SolventName"].ValueStr = res[0].Value;
                if (!string.IsNullOrEmpty(res[1].Value))
                {
                    PluginData.ResultValues["Comment"].ValueStr = res[1].Value;
                }
            }
        }

        /// <summary>
        /// Passes the module option string so InternalConnectSolvent can check it for "SSV" and
        /// "HPBIN".
        /// </summary>
        public void ConnectSolvent()
        {
            InternalConnectSolvent(mICLPump.LcModule.ModuleOptions);
        }

        /// <summary>
        /// Starts with channels AX and BX. Unattended runs switch to A and B only when the options
        /// contain "SSV" and never show a dialog.
        /// </summary>
        public void InternalConnectSolvent(string options)
        {
            ChannelA.ChannelToUse = InstrumentPumpChannel.AX;
            ChannelB.ChannelToUse = InstrumentPumpChannel.BX;

            if (mUnattendedFlag)
            {
                if (options.Contains("SSV"))
                {
                    ChannelA.ChannelToUse = InstrumentPumpChannel.A;
                    ChannelB.ChannelToUse = InstrumentPumpChannel.B;
                }
                return;
            }

            IPumpPrepareDialog prepDialog = new PrepareDialogStandard();
            prepDialog.Title = Strings.dialogTestChannelSelectionTitle;
            // Elasticity requires two channels, or at most two when single-channel configuration
            // is allowed; solvent calibration takes exactly one channel.
            if (CalibrationType == CalibrationTypes.Elasticity)
            {
                prepDialog.SetSelectionRule(SelectionRule.CHANNEL_DOUBLE);
                if (!options.Contains("HPBIN") && !options.Contains("SSV"))
                {
                    prepDialog.Message = Strings.ElasticityCalib_ConnectWater;
                }
                else
                {
                    prepDialog.Message = Strings.ElasticityCalib_SelectChannel;
                }
                if (AllowSingleChannelConfig)
                {
                    // Both flags are cleared so that only the channels ticked in the dialog are
                    // set back to true below.
                    ChannelA.DoCalibration = false;
                    ChannelB.DoCalibration = false;
                    prepDialog.SetSelectionRule(SelectionRule.CHANNEL_MAX_TWO);
                }
            }
            else
            {
                prepDialog.SetSelectionRule(SelectionRule.CHANNEL_SINGLE);
                prepDialog.Message = Strings.MessageConnectSolvent;
            }

            var availablePumpChannels = mICLPump.Channels.ConvertAll<string>((InstrumentPumpChannel channel) => channel.ToString());

            // The dialog shows flush time in whole minutes by integer division, so 90 seconds
            // appears as "1".
            prepDialog.SetChannels(mICLPump, availablePumpChannels.ToArray(), new List<string>() { FLUSH_FLOW.ToString() }, new List<string>() { (PluginData.TestValues["FlushTimeInSeconds"].ValueInt / 60).ToString("0") });
            prepDialog.IsPurgingEnforced = false;

            if (DialogResult.Cancel == ShowDlgModal(prepDialog.UIForm))
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                return;
            }

            // Unticking purge in the dialog makes FlushA and FlushB skip their flush.
            SkipFlushing = !prepDialog.Purge;

            ChannelStruct channel;
            if (ChannelStruct.IsChannelAXSelected(prepDialog.Channels, out channel))
            {
                ChannelA.ChannelToUse = channel.ID;
                ChannelA.DoCalibration = true;
            }
            if (ChannelStruct.IsChannelBXSelected(prepDialog.Channels, out channel))
            {
                // In solvent mode a B-side selection is stored in ChannelA, so the later solvent
                // steps, which use only ChannelA, work on whichever channel was chosen.
                if (CalibrationType == CalibrationTypes.Elasticity)
                {
                    ChannelB.ChannelToUse = channel.ID;
                    ChannelB.DoCalibration = true;
                }
                else
                {
                    ChannelA.ChannelToUse = channel.ID;
                    ChannelA.DoCalibration = true;
                }
            }

            if (CalibrationTypes.Solvent == CalibrationType)
            {
                PluginData.ResultValues["SolventSource"].ValueStr = ChannelA.ChannelToUse.ToString();
            }
        }

        /// <summary>
        /// Saves the pump's two CCBL values so SetSolventCalibrationValues can restore them, then
        /// sets pressure limits and, for elasticity, CCBL -2,-2. The reply is used only if it has
        /// exactly two comma-separated fields, and int.Parse throws on a non-numeric field.
        /// </summary>
        public void SwitchOnPump()
        {
            //save CCBL
            var repCCBL = mICLPump.SendCommand("CCBL?");
            var data = repCCBL.Reply.Split(',');
            if (data.Length == 2)
            {
                ChannelA.CCBL = int.Parse(data[0]);
                ChannelB.CCBL = int.Parse(data[1]);
            }

            HandleReply(mICLPump.SendCommand("FLOW 0"), "");
            HandleReply(mICLPump.SendCommand("LOPR 0"), "");
            HandleReply(mICLPump.SendCommand("HIPR 600"), ""); //set system to max pressure -> detect leaks if none of the pumps starts monitoring (eg. waterflushing) vs avoid issues if another module with low max pressure is in the stack
            if (CalibrationType == CalibrationTypes.Elasticity)
            {
                HandleReply(mICLPump.SendCommand("CCBL -2,-2"), "");
            }

            // Returns before any signals or monitoring are started if the pump is not ready.
            if (!CheckPumpReady())
                return;

            var inputs = mICLPump.IsNucleus ? new int[] { 100, 1, 102, 104 }
                                            : new int[] { 0, 1, 8, 9 };
            if (!mICLPump.ActivateSignal(inputs))
            {
                AddLogLine("Could not start debug signals!", LOG_CATEGORY.LogWarning);
            }
            if (!mICLPump.IsNucleus)
            {
                HandleReply(mICLPump.SendCommand("RAWF 0,2"), ""); //enable all raw data and filtered data
            }
            // Conditioning uses the 2 s actual interval; CalibrationA later switches to 5 s.
            if (!ConfigureMonitoring(ACT_INTERVAL_CONDITIONING))
            {
                //AutoErrorHandler is giving the reason.
            }
        }

        /// <summary>
        /// Flushes channel A with the shared COSY template at FLUSH_FLOW for the configured time.
        /// The step is skipped in unattended mode, when flushing was deselected, or when A is not
        /// calibrated.
        /// </summary>
        public void FlushA()
        {
            if (mUnattendedFlag || SkipFlushing || !ChannelA.DoCalibration)
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }

            SetChannelToUse(ChannelA);
            if (!PumpInCosyList(ChannelA.ChannelToUse, FLUSH_FLOW, PluginData.TestValues["FlushTimeInSeconds"].ValueInt))
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            // Solvent calibration keeps a small flow running after the flush.
            if (CalibrationType == CalibrationTypes.Solvent)
            {
                HandleReply(mICLPump.SendCommand("FLOW 0.1"), "");
            }
        }

        public void FlushB()
        {
            // The step is skipped in unattended mode, when flushing was deselected, when B is not
            // calibrated, or for any calibration type other than elasticity.
            var skipLeaveCommand = !((!mUnattendedFlag) && (!SkipFlushing) && (ChannelB.DoCalibration)) || (CalibrationType != CalibrationTypes.Elasticity); //not required for solvent calibration as channels flushed in advance

            if (skipLeaveCommand)
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }
            SetChannelToUse(ChannelB);
            if (!PumpInCosyList(ChannelB.ChannelToUse, FLUSH_FLOW, PluginData.TestValues["FlushTimeInSeconds"].ValueInt))
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }
            // Switches back to A so the following conditioning starts from the expected channel.
            SetChannelToUse(ChannelA);
        }

        /// <summary>
        /// Stops the flow, selects A, parks B in a fill position, starts 1.0 flow and only then
        /// selects A with the conditioning plot, so actuals recorded while parking are not plotted.
        /// </summary>
        public void ConditioningA()
        {
            if (!ChannelA.DoCalibration)
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }
            mICLPump.Flow = 0.0;
            SetChannelToUse(ChannelA);
            //make sure that the unused channel is in a fill position before conditioning the used one.
            ParkUnusedChannel(ChannelB);
            mICLPump.Flow = 1.0;
            SetChannelToUse(ChannelA, SignalGatherStep.Conditioning);
            if (CalibrationType == CalibrationTypes.Elasticity)
            {
                if (!PumpInCosyList(CurrentChannel.ChannelToUse, 1, PluginData.TestValues["ConditioningTimeInSeconds"].ValueInt))
                {
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return;
                }
            }
            else
            {
                // Solvent conditioning on an IsNucleus pump uses the COSY template; other pumps
                // run program -47 instead.
                if (mICLPump.IsNucleus)
                {
                    if (!PumpInCosyList(CurrentChannel.ChannelToUse, 1, PluginData.TestValues["ConditioningTimeInSeconds"].ValueInt))
                    {
                        TestAutomation.Abort(TESTSTATUS.Failed);
                        return;
                    }
                }
                else
                {
                    //wait with STRS for event 111 to come. Up to 15 min.
                    HandleReply(mICLPump.SendAndWaitForEvent(
                            "STRS -47",
                            true,
                            new string[] { "111" }, //check  event 111
                            900000), // wait max 15 minutes for event
                            "", Strings.ErrorTimeout);
                }
            }
            SetChannelToUse(ChannelA);
        }

        /// <summary>
        /// Mirrors ConditioningA for channel B, with a 5 s pause after stopping the flow; the step
        /// is skipped for solvent calibration or when B is not calibrated.
        /// </summary>
        public void ConditioningB()
        {
            if (CalibrationType == CalibrationTypes.Solvent || !ChannelB.DoCalibration)
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }
            mICLPump.Flow = 0.0;
            Thread.Sleep(5000);
            SetChannelToUse(ChannelB);
            //make sure that the unused channel is in a fill position before conditioning the used one.
            ParkUnusedChannel(ChannelA);
            mICLPump.Flow = 1.0;
            SetChannelToUse(ChannelB, SignalGatherStep.Conditioning);
            if (!PumpInCosyList(CurrentChannel.ChannelToUse, 1, PluginData.TestValues["ConditioningTimeInSeconds"].ValueInt))
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }
            SetChannelToUse(ChannelB);
        }

        /// <summary>
        /// Switches actuals to the 5 s interval first. If that fails the method returns without
        /// running or marking the step, and the automatic error handler reports the cause.
        /// </summary>
        public void CalibrationA()
        {
            if (!ConfigureMonitoring(ACT_INTERVAL_CALIBRATION))
                return;

            if (ChannelA.DoCalibration)
            {
                SetChannelToUse(ChannelA, SignalGatherStep.Calibration);

                RunCalibration();

                SetChannelToUse(ChannelA);
            }
            else
            {
                if (!FinalTestRun)
                {
                    ChannelA.SetStatus(Strings.Skipped);
                }
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
            }
        }

        /// <summary>
        /// Returns at once for solvent calibration without marking the step skipped. In elasticity
        /// mode it calibrates B if selected and always sets the flow to zero at the end.
        /// </summary>
        public void CalibrationB()
        {
            if( CalibrationType != CalibrationTypes.Elasticity)
                return;

            if (ChannelB.DoCalibration)
            {
                SetChannelToUse(ChannelB, SignalGatherStep.Calibration);

                RunCalibration();

                SetChannelToUse(ChannelB);
            }
            else
            {
                if (!FinalTestRun)
                {
                    ChannelB.SetStatus(Strings.Skipped);
                }
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
            }
            HandleReply(mICLPump.SendCommand("FLOW 0"), "");
        }

        /// <summary>
        /// Builds COSY list 6 to move the unused channel to a fill position. The stroke command,
        /// the COMP values and the WSUC drive are chosen by whether the unused channel is A or B,
        /// and the list ends by raising event 2001.
        /// </summary>
        private void ParkUnusedChannel(ChannelContainer unusedChannel)
        {
            string[] cmds = new string[] {
                        "COSY:NEW 6",
                        $"COSY:ISEQ 6,'{(unusedChannel == ChannelA ? "STRK" : "CSTR")} -1'",
                        $"COSY:ISEQ 6,'FLOW 0.1'", //filling 0.1 so that encoder values are not equal 0
                        $"COSY:ISEQ 6,'COMP {(unusedChannel == ChannelA ? "0" : "100")},0,0'",
                        $"COSY:ISEQ 6,'WSUC {unusedChannel.Drive},1'",
                        $"COSY:ISEQ 6,'COMP {(unusedChannel == ChannelA ? "100" : "0")},0,0'",
                        "COSY:EVNT 6,2001"
                    };
            // Uploads the list, then starts it and waits up to 120 s for either "0111" or
            // "300,2001"; a failure reports the parking error and a timeout reports ErrorTimeout.
            HandleReply(mICLPump.SendCommand(cmds), "");
            HandleReply(mICLPump.SendAndWaitForEvent("STRS 6", true,
                    new string[] { "0111", "300,2001" },
                    TimeSpan.FromSeconds(120)), Strings.ElasticityParkingUnusedChannelFailed, Strings.ErrorTimeout);
        }

        /// <summary>
        /// Passes the test only when verification returns true; the verify methods abort or finish
        /// the test themselves on failure.
        /// </summary>
        public void VerifyResults()
        {
            SetChannelToUse(ChannelA);
            if (CalibrationType == CalibrationTypes.Elasticity)
            {
                if (!VerifyElasticityCalibration())
                    return;
            }
            else
            {
                if (!VerifiySolventCalibration())
                    return;
            }
            TestAutomation.Finish(TESTSTATUS.Passed);
        }

        /// <summary>
        /// ChannelA and ChannelB must exist before ReadAndValidateTestValueConfig, whose parsed
        /// flags write their DoCalibration values. SetChannelToUse also sends a channel selection
        /// to the pump here.
        /// </summary>
        private void Init()
        {
            Step = 0;
            EncoderData = new List<double>();
            PressureDataA = new List<double>();
            PressureDataB = new List<double>();
            PressureDataInterval = -1;
            ChannelA = new ChannelContainer(InstrumentPumpChannel.AX, 0);
            ChannelB = new ChannelContainer(InstrumentPumpChannel.BX, 1);

            SkipFlushing = false;
            AllowSingleChannelConfig = false;

            SetChannelToUse(ChannelA);

            ChannelA.StatusResult = PluginData.ResultValues["ChannelACurrentStatus"];
            ChannelB.StatusResult = PluginData.ResultValues["ChannelBCurrentStatus"];

            ReadAndValidateTestValueConfig();

            BootRsetRequired = false;
        }

        /// <summary>
        /// A CalibrationType that is missing, unparsable or Unknown throws, and so does a setup
        /// where neither channel is calibrated.
        /// </summary>
        private void ReadAndValidateTestValueConfig()
        {
            CalibrationType = CalibrationTypes.Unknown;

            if (PluginData.TestValues.TryGetValue("CalibrationType", out DataTestValue testValue))
            {
                try
                {
                    CalibrationType = (CalibrationTypes)Enum.Parse(typeof(CalibrationTypes), testValue.ValueStr);
                }
                catch { }
            }
            if (CalibrationType == CalibrationTypes.Elasticity)
            {
                // The step count is 7 for solvent and for elasticity on an IsNucleus pump, and 6
                // for elasticity on other pumps; it is only used for the progress text.
                NumberOfSteps = mICLPump.IsNucleus ? 7 : 6;
            }
            else if (CalibrationType == CalibrationTypes.Solvent)
            {
                NumberOfSteps = 7;
            }
            else
            {
                throw new PumpTestException("No valid configuration for 'CalibrationType'!");
            }

            TryParseBool("DoElasticityCalibrationA", value => ChannelA.DoCalibration = value);
            TryParseBool("DoElasticityCalibrationB", value => ChannelB.DoCalibration = value);
            TryParseBool("AllowSingleChannelConfig", value => AllowSingleChannelConfig = value);

            if (!this.AllowSingleChannelConfig)
            {
                if (this.CurrentProductLevel >= 30)
                {
                    AllowSingleChannelConfig = true;
                }
            }

            if (!(ChannelA.DoCalibration || ChannelB.DoCalibration))
            {
                throw new PumpTestException("Invalid Configuration - either Elasticity Calibration A or B or both (if not FinalTest) have to be done");
            }
            // Final test mode allows only one channel, only elasticity calibration, and requires
            // the final-test limits; a FinalTestRun value that does not parse leaves fTestRun
            // false.
            if (this.PluginData.TestValues.TryGetValue("FinalTestRun", out testValue))
            {
                if (bool.TryParse(testValue.ValueStr, out bool fTestRun))
                {
                    if (fTestRun)
                    {
                        if (ChannelA.DoCalibration && ChannelB.DoCalibration)
                        {
                            throw new PumpTestException("Elasticity Calibration: In FinaltestMode only channel A OR B can be tested!");
                        }
                    }
                }
                if (fTestRun && CalibrationType != CalibrationTypes.Elasticity)
                {
                    throw new PumpTestException("In FinalTest mode only Elasticity Calibration supported!");
                }
                if (fTestRun)
                {
                    ReadFinalTestLimits();
                }
            }
        }

        private void TryParseBool(string valueName, Action<bool> setOutput)
        {
            if (PluginData.TestValues.TryGetValue(valueName, out DataTestValue testValue))
            {
                if (bool.TryParse(testValue.ValueStr, out bool temp))
                {
                    setOutput(temp);
                }
            }
        }

        /// <summary>
        /// Registers seven limit-checked result values, at 50 and at 100 through 600 bar; any
        /// missing LimitElasticity range throws.
        /// </summary>
        private void ReadFinalTestLimits()
        {
            FinalTestResults = new Dictionary<int, NAMEDVALUE>();
            CreateResultValue(50);
            for (int p = 100; p <= 600; p += 100)
            {
                CreateResultValue(p);
            }
        }

        /// <summary>
        /// Looks up the limit named after the pressure, e.g. "LimitElasticity300", and attaches it
        /// to a new named value stored under that pressure.
        /// </summary>
        private void CreateResultValue(int pressure)
        {
            LIMITRANGE limit = TestXML.LIMITS.GetLimitRange($"LimitElasticity{pressure}");
            if (limit == null)
            {
                throw new PumpTestException("Not all reqiured Limits 'LimitElasticityx00' configured in TestSetXML (required for FinalTestMode!)");
            }
            NAMEDVALUE value = TestResult.NAMEDVALUES.Add($"CalValue at {pressure} bar", "", "");
            value.ADD_LIMIT(limit);
            FinalTestResults.Add(pressure, value);
        }

        /// <summary>
        /// Stores the interval before activating actuals so that OnActual computes its X step from
        /// the interval actually in use.
        /// </summary>
        private bool ConfigureMonitoring(int interval)
        {
            CurrentActualInterval = interval;
            return mICLPump.ActivateActual(new String[] { "ACT:PRES" }, interval);
        }

        /// <summary>
        /// With None the plot targets are cleared, so later data is ignored. With Conditioning or
        /// Calibration the plot is looked up as "{Cond|Calib}Channel{A|B}", for example
        /// "CalibChannelB", and a missing one throws. Only a calibration step also sets the three
        /// high-frequency plots.
        /// </summary>
        private void SetChannelToUse(ChannelContainer channel, SignalGatherStep type = SignalGatherStep.None)
        {
            //type params are used for fetching and plotting of debug data for conditioning or calibration steps
            string dataType = "Calib";
            string dataChannel = "A";

            CurrentChannel = channel;
            if (type == SignalGatherStep.None)
            {
                CurrentSignalToPlot = null;
                DebugEncoderPlot = null;
                DebugFlowPlot = null;
                DebugPressurePlot = null;
            }
            HandleReply(mICLPump.SetChannel(CurrentChannel.ChannelToUse), Strings.ErrSendingCommand, "");
            if (type == SignalGatherStep.None)
            { //nothing to do
                return;
            }
            if (SignalGatherStep.Conditioning == type)
            {
                dataType = "Cond";
            }
            if (channel == ChannelB)
            {
                dataChannel = "B";
            }

            if (PluginData.Signals.TryGetValue($"{dataType}Channel{dataChannel}", out DataSignal temp))
            {
                CurrentSignalToPlot = temp.TestXmlItem;
            }
            else
            {
                throw new PumpTestException("Failed to identify Signal to plot raw data into!");
            }

            if (SignalGatherStep.Calibration == type) //gathering high frequency debug data only during calibration step
            {
                DebugFlowPlot = FindPlot($"CalibChannel{dataChannel}HFFlow");
                DebugEncoderPlot = FindPlot($"CalibChannel{dataChannel}HFEncoder");
                DebugPressurePlot = FindPlot($"CalibChannel{dataChannel}HFPressure");
                // Arms the one-shot park-position log for the unused channel's encoder.
                this.LogUnusedChannelStartPosition = true; //log pos of unused channel at beginning of calibration (park position)
            }
        }

        /// <summary>
        /// Returns null when the plot is not configured; callers and signal branches treat null as
        /// "do not record".
        /// </summary>
        private SIGNAL FindPlot(string name)
        {
            if (PluginData.Signals.TryGetValue(name, out DataSignal plot))
                return plot.TestXmlItem;
            else
                return null;
        }

        /// <summary>
        /// Reads and parses the EPTN buffer for the current channel's drive, stores it on the
        /// channel for verification and adds it to the EPTNData table. A parse failure aborts the
        /// test as failed.
        /// </summary>
        private bool GetElasticityRawData()
        {
            if (!QueryDiagBuffer("EPTN", out LCDiagData queryData))
            {
                return false;
            }
            if (!ParseEPTN(queryData, CurrentChannel.Drive, out List<DIAGElasticityData> lameAssValues))
            {
                TestResult.SET_COMMENT = Strings.ErrorElasticity;
                TestAutomation.Abort(TESTSTATUS.Failed);
                return false;
            }
            CurrentChannel.EPTNData = lameAssValues;
            // Adds five rows: drive, pressure, result, elasticity (invariant culture) and
            // additional info formatted to one decimal.
            this.PluginData.Tables["EPTNData"].AddValues(new List<string[]>() {
                lameAssValues.Select(i => i.Drive.ToString()).ToArray(),
                lameAssValues.Select(i => i.Pressure.ToString()).ToArray(),
                lameAssValues.Select(i => i.Result.ToString()).ToArray(),
                lameAssValues.Select(i => i.Elasticity.ToString(CultureInfo.InvariantCulture)).ToArray(),
                lameAssValues.Select(i => i.AdditionalInfo.ToString("0.0", CultureInfo.InvariantCulture)).ToArray()
            });
            return true;
        }

        private bool QueryParseAndShowSolventCalibData()
        {
            LCDiagData queryData1, queryData2;
            // Because of short-circuiting, STTN is not queried when the SCTN query fails;
            // QueryDiagBuffer has already aborted the test in that case.
            if (!QueryDiagBuffer("SCTN", out queryData1) || !QueryDiagBuffer("STTN", out queryData2))
            {
                return false;
            }
            if (!ParseSCTN(queryData1, out List<DIAGElasticityData> lameAssValues))
            {
                TestResult.SET_COMMENT = Strings.ErrorCompressTable;
                TestAutomation.Abort(TESTSTATUS.Failed);
                return false;
            }
            SCTNData = lameAssValues;
            this.PluginData.Tables["SCTNData"].AddValues(new List<string[]>() {
                    lameAssValues.Select(i => i.Drive.ToString()).ToArray(),
                    lameAssValues.Select(i => i.Pressure.ToString()).ToArray(),
                    lameAssValues.Select(i => i.Result.ToString()).ToArray(),
                    lameAssValues.Select(i => i.Elasticity.ToString(CultureInfo.InvariantCulture)).ToArray(),
                    lameAssValues.Select(i => i.AdditionalInfo.ToString("0.0", CultureInfo.InvariantCulture)).ToArray()
            });

            if (!ParseSTTN(queryData2, out DIAGSTTNData sttnData))
            {
                TestResult.SET_COMMENT = Strings.ErrorThermalExpansion;
                TestAutomation.Abort(TESTSTATUS.Failed);
                return false;
            }

            STTNData = sttnData;

            // STTN holds a single record, so each of the six table rows has one column.
            var table = this.PluginData.Tables["STTNData"];
            table.AddValues(new List<string[]>() {
                new string[] { STTNData.Drive.ToString() },
                new string[] { STTNData.Pressure.ToString() },
                new string[] { STTNData.Result.ToString() },
                new string[] { STTNData.RampVolume.ToString(CultureInfo.InvariantCulture) },
                new string[] { STTNData.RampDuration.ToString() },
                new string[] { STTNData.ActualCalibratedPressure.ToString("0.0", CultureInfo.InvariantCulture) }
            });

            return true;
        }

        /// <summary>
        /// Any reply that is not OK sets the reply's description as the comment, aborts the test
        /// and returns false with null data.
        /// </summary>
        private bool QueryDiagBuffer(string buffer, out LCDiagData lCDiagData)
        {
            var queryReply = mICLPump.SendCommand($"DIAG:LIST '{buffer}'");
            lCDiagData = null;
            if (ReplyType.OK != queryReply.Type)
            {
                TestResult.SET_COMMENT = $"{Strings.ErrorReply} {queryReply.CodeDescriptionLocalized}";
                TestAutomation.Abort(TESTSTATUS.Failed);
                return false;
            }
            lCDiagData = (LCDiagData)queryReply.AdditionalLabDeviceData;
            return true;
        }

        /// <summary>
        /// Needs at least six SCTN entries, each parsing with Result 0, or the whole buffer is
        /// rejected. Entries are sorted by pressure before use.
        /// </summary>
        private bool ParseSCTN(LCDiagData buffer, out List<DIAGElasticityData> compressValues)
        {
            compressValues = new List<DIAGElasticityData>(); //empty for now
            if (buffer == null || buffer.Data == null || buffer.Data.Count == 0) return false;
            LCDiagDataRecord data = buffer.Data[0];
            if (data.Values.Count < 6) return false;
            var temp = new List<DIAGElasticityData>();
            foreach (string diag in data.Values)
            {
                if (DIAGElasticityData.Parse(diag, out DIAGElasticityData cbt) &&
                        cbt.Result == 0)
                {
                    temp.Add(cbt);
                }
                else
                {
                    return false;
                }
            }
            compressValues = temp.OrderBy(i => i.Pressure).ToList();
            // A zero elasticity at the lowest pressure is replaced by the next value, so [0, 12.5,
            // …] becomes [12.5, 12.5, …]; the six-entry minimum guarantees a second element.
            if (compressValues[0].Elasticity == 0)
                compressValues[0].Elasticity = compressValues[1].Elasticity;
            return true;
        }

        /// <summary>
        /// Accepts only a buffer with exactly one value that parses to a non-null record with
        /// Result 0.
        /// </summary>
        private bool ParseSTTN(LCDiagData buffer, out DIAGSTTNData sttnData)
        {
            sttnData = null;
            if (buffer == null || buffer.Data == null || buffer.Data.Count == 0) return false;
            LCDiagDataRecord data = buffer.Data[0];
            if (data.Values.Count != 1) return false;
            sttnData = null;
            return DIAGSTTNData.Parse(data.Values[0], out sttnData) && sttnData != null && (sttnData.Result == 0);
        }

        /// <summary>
        /// Expects 7 entries on an IsNucleus pump and 6 on others. Fewer fails; extra entries are
        /// removed from the buffer's own list.
        /// </summary>
        private bool ParseEPTN(LCDiagData buffer, int expectedDrive, out List<DIAGElasticityData> elasticityList)
        {
            elasticityList = new List<DIAGElasticityData>(); //empty for now
            if (buffer == null || buffer.Data == null || buffer.Data.Count == 0) return false;
            LCDiagDataRecord data = buffer.Data[0];
            int EXPECTED_STEPS = 7;
            if (!mICLPump.IsNucleus)
            {
                EXPECTED_STEPS = 6;
            }

            if (data.Values.Count < EXPECTED_STEPS)
                return false;

            if (data.Values.Count > EXPECTED_STEPS)
            {
                data.Values.RemoveRange(EXPECTED_STEPS, data.Values.Count - EXPECTED_STEPS);
            }

            var temp = new List<DIAGElasticityData>();
            // Every kept entry must parse, have Result 0 and belong to the expected drive; one bad
            // entry rejects the whole buffer.
            foreach (string diag in data.Values)
            {
                if (DIAGElasticityData.Parse(diag, out DIAGElasticityData ed) && (ed.Result == 0))
                {
                    if (ed.Drive == expectedDrive)
                    {
                        temp.Add(ed);
                    }
                    else
                    { return false; }
                }
                else
                { return false; }
            }
            if (temp.Count == 0)
                return false;

            elasticityList = temp.OrderBy(i => i.Pressure).ToList();
            // The sum of the sorted pressures acts as a check on the step set. For example, six
            // steps at 100 through 600 bar sum to 2100, and adding a 50 bar step gives 2150.
            int pressureSum = 0;
            elasticityList.ForEach((DIAGElasticityData step) => pressureSum += step.Pressure);
            if (pressureSum != (mICLPump.IsNucleus ? 2150 : 2100))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called for each progress event; for example, the third event with NumberOfSteps 7 shows
        /// "3" followed by the localized "of" text and "7".
        /// </summary>
        protected void SetNextCalibrationStep()
        {
            Step++;
            CurrentChannel.SetStatus($"{Step} {Strings.NamedValueOf} {NumberOfSteps}");
        }

        private void RunCalibration()
        {
            Step = 0;
            mICLPump.SetChannel(CurrentChannel.ChannelToUse);
            // Event recording starts before the program so that the phase events it raises are
            // kept; recording stops after a 500 ms pause so events arriving just after the final
            // event are still captured.
            EventContainer EventManager = mICLPump.RecordEvents();
            this.BootRsetRequired = true;

            HandleReply(mICLPump.SendAndWaitForEvent(
                    $"STRS {PluginData.TestValues["CalibrationCosyList"].ValueStr}", // calibration COSY file
                    true,
                    new string[] { "111" }, // abort wait if program triggers end of calibration
                    3600000), // wait max 1 hour for closing event
                    "", "");
            Thread.Sleep(500);
            EventManager.Recording = false;
            // An abort during the program returns here and leaves BootRsetRequired true for the
            // Finished handler.
            if (!TestAutomation.IsRunning || TestAutomation.IsAborting)
            {
                //error handling and logging already done by repsponsible handler
                return;
            }

            this.BootRsetRequired = false;
            //	If programm exited inbetween calibration phases there is no proper calibration available
            LCEventData completedBeforePhase2 = null;
            LCEventData completedBeforePhase4 = null;
            if (CalibrationType == CalibrationTypes.Elasticity)
            {
                // Elasticity checks event 300 with parameters 1200 and 1210, and solvent checks
                // 1220 and 1230, as the markers for the result check below.
                completedBeforePhase2 = EventManager.FindLastEvent(300, 1200);
                completedBeforePhase4 = EventManager.FindLastEvent(300, 1210);

                if (!GetElasticityRawData())
                {
                    return;
                }
            }
            else
            {
                completedBeforePhase2 = EventManager.FindLastEvent(300, 1220);
                completedBeforePhase4 = EventManager.FindLastEvent(300, 1230);

                if (!QueryParseAndShowSolventCalibData())
                {
                    return;
                }
            }

            // The result is accepted only when the later marker was seen and the earlier one was
            // not.
            if ((completedBeforePhase4 == null) || (completedBeforePhase2 != null))
            {
                TestResult.SET_COMMENT = Strings.CalibrationFailed;
                TestAutomation.Abort(TESTSTATUS.Failed);
            }
            else
            {
                if (CalibrationType == CalibrationTypes.Elasticity)
                {
                    CurrentChannel.SetStatus(Strings.ElasticityResultVerificationPending);
                }
                else
                {
                    CurrentChannel.SetStatus(Strings.PurgeDone);
                }
            }
        }

        /// <summary>
        /// Writes the EPTN table into the module. An IsNucleus pump then reads the values back with
        /// CNFG:ELAS? and a reply that cannot be parsed throws; other pumps derive the values from
        /// the EPTN data directly. The channel status then shows whether the values are monotone.
        /// </summary>
        private void WriteAndShowChannelElasticityCalibration(ChannelContainer channel)
        {
            //hardware specific elasticity value write procedures
            WriteElasticityCalibrationIntoModule(channel.EPTNData);

            if (mICLPump.IsNucleus)
            {
                var queryReply = mICLPump.SendCommand($"CNFG:ELAS? {channel.Drive}");
                HandleReply(queryReply, "");
                if (!ElasticityData.ParseLeopardCmdReply(queryReply.Reply, channel.Drive, out List<ElasticityData> validatedElasticityData))
                {
                    throw new PumpTestException(Strings.ErrorCalculatedElasticityValuesInvalid);
                }

                channel.SetElasticityValues(validatedElasticityData);
            }
            else
            {
                channel.SetElasticityValues(DIAGElasticityData.GetElasticityData(channel.EPTNData));
            }

            ShowElasticityValues(channel);

            channel.SetStatus(channel.ElasticityIsMonotone ? Strings.CalibrationDone : Strings.CalibrationDoneButNotMonotone);
        }

        /// <summary>
        /// The X axis starts at 0 on an IsNucleus pump and at 100 otherwise, in steps of 100. A
        /// missing "Elasticity{drive}" plot throws.
        /// </summary>
        private void ShowElasticityValues(ChannelContainer channel)
        {
            if (!PluginData.Signals.TryGetValue($"Elasticity{channel.DriveString}", out DataSignal signalElasticityPlot))
            {
                throw new PumpTestException("Failed to identify elasticity signal to plot elasticity values into!");
            }
            signalElasticityPlot.TestXmlItem.SET_XSTEP(mICLPump.IsNucleus ? 0 : 100, 100);
            signalElasticityPlot.TestXmlItem.AddDataPointsY(channel.ElasticityValues.Select(m => m.Elasticity).ToArray());
            this.PluginData.Tables["ElasticityValues"].AddValues(new List<string[]>() {
                    channel.ElasticityValues.Select(m => m.Drive.ToString()).ToArray(),
                    channel.ElasticityValues.Select(m => m.Pressure.ToString()).ToArray(),
                    channel.ElasticityValues.Select(m => m.Elasticity.ToString(CultureInfo.InvariantCulture)).ToArray()
            });
        }

        //generic block for pump cosy preparation -> headers match
        //otherwise an individual header for each pump has to be prepared
        private bool PumpInCosyList(InstrumentPumpChannel channel, int flow, int timeInSeconds)
        {
            // Works on a copy so the placeholders in the shared template survive for later calls.
            // For example, 120 s gives a WAIT of 120 on an IsNucleus pump but 2 (minutes)
            // otherwise, with a wait timeout of 120 × 1.5 × 1000 = 180000 ms.
            var cmds = new List<string>(PumpStuffThroughCapillaryCosy);

            //insert parameters into COSY lists
            cmds[4] = string.Format(cmds[4], flow); //set flow
            cmds[5] = string.Format(CultureInfo.InvariantCulture, cmds[5],
                            (mICLPump.IsNucleus ? timeInSeconds : (timeInSeconds / 60.0))); //filling time according to user input from local test values

            HandleReply(mICLPump.SendCommand(cmds.ToArray()), ""); //upload cosy list
            HandleReply(mICLPump.SendAndWaitForEvent("STRS 5", true,
                    new string[] { "0111", "300,1001" }, //check for success and module event
                    (int)(timeInSeconds * 1.5 * 1000)), "", Strings.ErrorTimeout);

            return true;
        }

        /// <summary>
        /// True while ChannelA is the current channel.
        /// </summary>
        private bool LeftChannelActive()
        {
            return CurrentChannel == ChannelA;
        }

        /// <summary>
        /// Builds the compress table from SCTN data and the thermal expansion from STTN data, with
        /// FDEL fixed at 2. The file is written first, and if writing it aborted the test the
        /// values are not written to the module.
        /// </summary>
        private bool VerifiySolventCalibration()
        {
            CompressTable compressTable;
            if (!DIAGElasticityData.CreateCompressTable(SCTNData, out compressTable))
            {
                TestResult.SET_COMMENT = Strings.ErrorThermalExpansion;
                TestAutomation.Abort(TESTSTATUS.Failed);
                return false;
            }
            ThermalExpansion thermalExp = new ThermalExpansion
            {
                FDEL = 2,
                FDR = STTNData.RampDuration,
                FRO = STTNData.RampVolume
            };
            GenerateCalibrationFile(PluginData.ResultValues["SolventName"].ValueStr, PluginData.ResultValues["Comment"].ValueStr, compressTable, thermalExp);
            if (!TestAutomation.IsRunning)
                return false;
            SetSolventCalibrationValues(PluginData.ResultValues["SolventName"].ValueStr, ChannelA, compressTable, thermalExp);

            TestResult.SET_COMMENT = Strings.CalibrationDone;

            return true;
        }

        /// <summary>
        /// IsNucleus pumps take CNFG:ELAS; other pumps take ELST:TAB, each with its own formatting
        /// of the EPTN data.
        /// </summary>
        private void WriteElasticityCalibrationIntoModule(List<DIAGElasticityData> data)
        {
            StringBuilder cmd = new StringBuilder(mICLPump.IsNucleus ? "CNFG:ELAS " : "ELST:TAB ");
            if (mICLPump.IsNucleus)
            {
                cmd.Append(DIAGElasticityData.CreateLeopardCommandString(data));
            }
            else
            {
                cmd.Append(DIAGElasticityData.CreateG1312BCommandString(data));
            }
            HandleReply(mICLPump.SendCommand(cmd.ToString()), "");
        }

        /// <summary>
        /// Writes and checks each calibrated channel in turn; a limit failure in final test mode
        /// stops before the second channel.
        /// </summary>
        private bool VerifyElasticityCalibration()
        {
            if (ChannelA.DoCalibration)
            {
                WriteAndShowChannelElasticityCalibration(ChannelA);

                if (!VerifiyFinalTestInLimits(ChannelA.ElasticityValues))
                {
                    return false;
                }
            }
            if (ChannelB.DoCalibration)
            {
                WriteAndShowChannelElasticityCalibration(ChannelB);

                if (!VerifiyFinalTestInLimits(ChannelB.ElasticityValues))
                {
                    return false;
                }
            }
            // Non-monotone values only give a warning outside final test mode; in final test mode
            // they end the test as aborted by the system.
            if (ChannelA.ElasticityIsMonotone & ChannelB.ElasticityIsMonotone)
            {
                TestResult.SET_COMMENT = Strings.CalibrationDone;
                if (FinalTestRun)
                {
                    TestResult.SET_COMMENT = $"Channel {(ChannelA.DoCalibration ? "A" : "B")}: {Strings.CalibrationDone}";
                }
            }
            else
            {
                TestResult.SET_COMMENT = Strings.WarningMonotony;
                if (FinalTestRun)
                {
                    TestResult.SET_COMMENT = $"Channel {(ChannelA.DoCalibration ? "A" : "B")}: {Strings.WarningMonotony}";
                    TestAutomation.Finish(TESTSTATUS.AbortedbySystem);
                    return false;
                }
            }
            //the notification merely indicates to the user that he should recalibrate.
            return true;
        }

        /// <summary>
        /// only used in final test mode - limits for elasticity
        /// </summary>
        /// <param name="data">elasticity data of one Channel</param>
        /// <returns>true: in limits; false:error</returns>
        private bool VerifiyFinalTestInLimits(List<ElasticityData> data)
        {
            if (!FinalTestRun)
            {
                return true; //nothing to do outside final test mode
            }
            // Only runs in final test mode. Every value is stored, marked and shown to the user,
            // and one value out of limits fails the channel.
            bool allValid = true;
            data.ForEach((ElasticityData step) =>
            {
                NAMEDVALUE result;
                // Pressures below 100 use the 50 bar limit; any other pressure must be one of the
                // keys 100 to 600, otherwise the dictionary lookup throws.
                if (step.Pressure < 100)
                {
                    result = FinalTestResults[50];
                }
                else
                {
                    result = FinalTestResults[step.Pressure];
                }
                result.SET_VALUE = step.Elasticity.ToString();
                // A CompareTo result of zero against the first limit range counts as within
                // limits.
                result.ValidState = result.LIMITS.LIMITRANGE[0].CompareTo(step.Elasticity) == 0 ?
                    NAMEDVALUES.NAMEDVALUE_VALIDSTATE.NV_OK_WITHIN_LIMITS : NAMEDVALUES.NAMEDVALUE_VALIDSTATE.NV_OK_OUT_OF_LIMITS;
                allValid &= result.ValidState == NAMEDVALUES.NAMEDVALUE_VALIDSTATE.NV_OK_WITHIN_LIMITS;
                result.SHOWTOUSER = true;
            });
            if (allValid)
            {
                return true;
            }
            else
            {
                // Drive 0 is labelled A and any other drive B in the failure message.
                string sMsg = $"{(data[0].Drive == 0 ? "A" : "B")}: Not all elasticity results within limits!";
                AddLogLine(sMsg, LOG_CATEGORY.LogError);
                TestResult.SET_COMMENT = sMsg;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                return false;
            }
        }

        /// <summary>
        /// Writes seven compress values, the thermal expansion and the solvent name to the side of
        /// the chosen channel, then restores that side's saved CCBL value and sends -1 for the
        /// other side. CompressValue must hold at least seven entries.
        /// </summary>
        private void SetSolventCalibrationValues(string solventName, ChannelContainer channel, CompressTable compressTable, ThermalExpansion thermalExpansion)
        {
            string writeCompressCmd = "";
            // Double quotes are removed because the name is sent inside double quotes in the
            // CTAN/CTBN command.
            string safeSolventName = solventName?.Replace("\"", string.Empty);

            // Channels A, AS and AX use the A-side commands; every other channel uses the B-side
            // commands.
            if (channel.ChannelToUse == InstrumentPumpChannel.A ||
                        channel.ChannelToUse == InstrumentPumpChannel.AS ||
                        channel.ChannelToUse == InstrumentPumpChannel.AX)
            {
                writeCompressCmd += $"CTA1 {compressTable.CompressValue[0].ToString()},{compressTable.CompressValue[1].ToString()},{compressTable.CompressValue[2].ToString()};";
                writeCompressCmd += $"CTA2 {compressTable.CompressValue[3].ToString()},{compressTable.CompressValue[4].ToString()},{compressTable.CompressValue[5].ToString()};";
                writeCompressCmd += $"CTA3 {compressTable.CompressValue[6].ToString()};";
                writeCompressCmd += $"CTHA {thermalExpansion.FRO.ToString(CultureInfo.InvariantCulture)},{thermalExpansion.FDEL.ToString()},{thermalExpansion.FDR.ToString()};";
                writeCompressCmd += $"CTAN \"{safeSolventName}\";";
                writeCompressCmd += $"CCBL -1,{channel.CCBL.ToString()}";
            }
            else
            {
                writeCompressCmd += $"CTB1 {compressTable.CompressValue[0].ToString()},{compressTable.CompressValue[1].ToString()},{compressTable.CompressValue[2].ToString()};";
                writeCompressCmd += $"CTB2 {compressTable.CompressValue[3].ToString()},{compressTable.CompressValue[4].ToString()},{compressTable.CompressValue[5].ToString()};";
                writeCompressCmd += $"CTB3 {compressTable.CompressValue[6].ToString()};";
                writeCompressCmd += $"CTHB {thermalExpansion.FRO.ToString(CultureInfo.InvariantCulture)},{thermalExpansion.FDEL.ToString()},{thermalExpansion.FDR.ToString()};";
                writeCompressCmd += $"CTBN \"{safeSolventName}\";";
                writeCompressCmd += $"CCBL {channel.CCBL},-1";
            }
            HandleReply(mICLPump.SendCommand(writeCompressCmd), "");
        }

        private void GenerateCalibrationFile(string solventName, string comment, CompressTable compressTable, ThermalExpansion thermalExpansion)
        {
            // Uses at most 12 characters of the solvent name and replaces anything outside 0–9,
            // A–Z and a–z with '_'. For example, "Methanol 50%" becomes "Methanol_50_", giving
            // Solvent_Methanol_50__ plus the timestamp and ".xml" on the desktop.
            StringBuilder fileName = new StringBuilder(solventName.Substring(0, Math.Min(solventName.Length, 12)));
            foreach (char c in fileName.ToString())
            {
                if ((c < '0' || '9' < c) && (c < 'A' || 'Z' < c) && (c < 'a' || 'z' < c))
                    fileName.Replace(c, '_');
            }
            fileName.Insert(0, System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\Solvent_");
            DateTime created = DateTime.Now;
            fileName.Append("_" + created.ToString("yyyy-MM-dd_HH-mm-ss") + ".xml");
            FileStream fileStrem = null;
            // A file that cannot be created aborts the test as failed, and the caller then skips
            // writing the module.
            try
            {
                fileStrem = new FileStream(fileName.ToString(), FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            }
            catch (Exception)
            {
                TestResult.SET_COMMENT = Strings.ErrorOutputFile;
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }
            // The record carries version 1.0, the module type, serial and firmware revision with
            // build, the creation time, the Windows user name and the user's comment.
            SolventCompressibility calibrationRecord = new SolventCompressibility();
            calibrationRecord.VersionMajor = 1;
            calibrationRecord.VersionMinor = 0;
            ContextModule cm = new ContextModule();
            cm.Type = ModuleUnderTest.ModuleType;
            cm.Serial = ModuleUnderTest.ModuleSerial;
            cm.Revision = ModuleUnderTest.ModuleFWRevision + " " + this.ModuleUnderTest.ModuleFWRevisionBuild;
            Context context = new Context();
            context.CreationTime = created;
            context.OperatorName = Environment.UserName;
            context.Module = cm;
            context.Comment = comment;
            calibrationRecord.SolventName = solventName;
            calibrationRecord.CompressTable = compressTable;
            calibrationRecord.ThermalExpansion = thermalExpansion;
            calibrationRecord.Context = context;

            // A serialization failure sets the serialization error comment and aborts the test
            // before the stream is closed.
            XmlSerializer serializer = new XmlSerializer(typeof(SolventCompressibility));
            try
            {
                serializer.Serialize(fileStrem, calibrationRecord);
            }
            catch (Exception)
            {
                TestResult.SET_COMMENT = Strings.ErrorSerialization;
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }
            fileStrem.Close();
        }
        /// <summary>
        /// Unknown is the fallback when the CalibrationType test value is missing or unparsable,
        /// and makes configuration validation throw.
        /// </summary>
        private enum CalibrationTypes
        {
            Elasticity,
            Solvent,
            Unknown
        }

        /// <summary>
        /// Selects what SetChannelToUse prepares: None clears all plot targets, Conditioning sets
        /// only the actuals plot, and Calibration also sets the high-frequency debug plots.
        /// </summary>
        private enum SignalGatherStep
        {
            None,
            Conditioning,
            Calibration
        }
    }
}
