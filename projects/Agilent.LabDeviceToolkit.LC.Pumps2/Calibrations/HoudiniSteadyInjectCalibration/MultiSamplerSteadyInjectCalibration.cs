/*
 * Runs a multi-step calibration that relates the sampler's metering-drive current to the pressure
 * it can build, then writes a linear fit of that relation to the sampler. The test automation
 * calls the public Step methods in order: Prepare picks the pump, checks the door, subscribes the
 * pressure and meter-position signals and records limits; Purge flushes the flow path; Measurement
 * raises the current step by step and records the peak pressure for each; SaveCalibration fits and
 * stores the line; Cleanup restores the hardware. Signal callbacks fill the shared _signals
 * buffers that the measurement reads. The CleanupDone flag lets the Finishing handler and
 * StepCleanup share one restore.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal;
using Agilent.LabDeviceToolkit.LC.Pumps2.Extensions;
using Agilent.LabDeviceToolkit.Xml;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ICL_Reply = Agilent.LabDeviceToolkit.LC.InstrumentControl.ICL_Reply;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.Windows.Forms;


namespace Agilent.LabDeviceToolkit.LC.Pumps2.Calibrations.HoudiniSteadyInjectCalibration
{
    /// <summary>
    /// Steady Inject Calibration for Houdini Option 2
    /// </summary>
    public class MultiSamplerSteadyInjectCalibration : PumpTestBase
    {
        /// <summary>
        /// Event codes waited for after metering moves; MoveMetering maps the second one to Failed
        /// and any other accepted outcome to Done.
        /// </summary>
        private const int MeteringMovementSuccess = 25029;
        private const int MeteringMovementFailed = 25031;

        /// <summary>
        /// Maps each subscribed instrument signal to the XML signal that NewSignalData appends to
        /// and GetMeasurementValues reads back.
        /// </summary>
        private readonly Dictionary<ISignalInfo, Agilent.LabDeviceToolkit.Xml.SIGNAL> _signals;
        private const int MaxCurrent = 25;

        private ICL_Houdini Sampler { get; set; }
        private DataResultValue MaximumPressure { get; set; }
        private DataResultValue PumpPressureOffset { get; set; }
        private DataResultValue LastCurrent { get; set; }
        private DataResultValue LastPressure { get; set; }
        private DataResultValue CalibrationSlope { get; set; }
        private DataResultValue CalibrationIntercept { get; set; }
        private DataResultValue CalibrationError { get; set; }
        private ISignalInfo PumpPressure { get; set; }
        private ISignalInfo MeterPosition { get; set; }
        private DataSignal SignalCalibrationValues { get; set; }
        private DataSignal SignalCalibrationLinearFit { get; set; }
        private MeasurementData Measurements { get; set; }
        /// <summary>
        /// Pressure ceiling for the current ramp, 50 below the recorded maximum; for example a
        /// maximum of 800 gives 750, and 750 is also used before the maximum is loaded.
        /// </summary>
        private int MaximumPressureLimitValue => MaximumPressure == null ? 750 : MaximumPressure.ValueInt - 50;
        /// <summary>
        /// Stays -1 until ConfigurePrecompressSpeed reads the device value, so Cleanup restores the
        /// speed only after a successful read.
        /// </summary>
        private int DefaultPrecompressSpeed { get; set; } = -1;
        /// <summary>
        /// Reply text of the meter query taken in StepPrepare, sent back as parameters by
        /// ResetMeterCurrent.
        /// </summary>
        private string MeterResetCommand { get; set; }
        private int MaxCurrentLimit { get; set; } = MaxCurrent;
        protected bool FactoryMaxCurrentOverwriteEnabled { get; set; } = false;
        /// <summary>
        /// Starts true so Cleanup does nothing until StepPrepare clears it; set back to true after
        /// one full restore.
        /// </summary>
        private bool CleanupDone { get; set; } = true;

        public MultiSamplerSteadyInjectCalibration()
        {
            // The Started handler wires the Finishing and Finished handlers each time a run
            // begins.
            TestAutomation.Started += SamplerLeak_Started;
            _signals = new Dictionary<ISignalInfo, Agilent.LabDeviceToolkit.Xml.SIGNAL>();
        }

        public void StepPrepare()
        {
            if (FactoryMaxCurrentOverwriteEnabled)
            {
                // Only digits pass the input pattern; the value is then clamped, so 150 becomes
                // 100 and 0 becomes 1.
                List<InputValueDescription> input = ShowMessageBoxValueInput("Enter a maximum current limit (1 < current < 100)",
    UIMessageDialog.Icons.NoticeIcon,
    UIMessageDialog.Buttons.Ok,
    new List<InputValueDescription> { new InputValueDescription("Maximum Current", new System.Text.RegularExpressions.Regex(@"^\d+$"), MaxCurrent.ToString(CultureInfo.InvariantCulture))});
                if (input != null)
                {
                    MaxCurrentLimit = int.Parse(input[0].Value);
                    MaxCurrentLimit = Math.Max(1, MaxCurrentLimit);
                    MaxCurrentLimit = Math.Min(100, MaxCurrentLimit);
                    AddLogLine($"User set max current limit to {MaxCurrentLimit}", LOG_CATEGORY.LogMessage);
                }
            }
            // Cleared before any hardware is changed, so an abort from here on still runs the
            // restore in the Finishing handler.
            CleanupDone = false;
            IdentifyModulesUnderTest();
            DetermineSamplerBlockAngle();

            mICLPump.Flow = 0;
            mICLPump.SwitchOn();
            SwitchPumpValveToPosition(PumpValvePosition.Column);

            Measurements = new MeasurementData(Sampler.LcModule.ModuleType, Sampler.LcModule.ModuleSerial);

            //this makes sure the door is closed
            LCEventData lastDoorState = Sampler.LookupStateMachine("FrontDoor");
            // Repeats the front-door query until it reports code 25048; cancelling the prompt
            // aborts the test and leaves the step.
            while (lastDoorState.CodeNumber != 25048)
            {
                if (DialogResult.Cancel == MessageDlg.ShowDialog(string.Empty, Strings.LeakTestALSCloseFrontDoor))
                {
                    PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser, Strings.SamplerDoorOpen);
                    return;
                }
                lastDoorState = Sampler.LookupStateMachine("FrontDoor");
            }

            // Signals must be subscribed before DetermineTestConfigProperties, which reads the
            // latest pressure value from the buffer.
            ActivateSignals();

            //get data objects from plugin data
            MaximumPressure = PluginData.ResultValues["RVMaximumPressure"];
            PumpPressureOffset = PluginData.ResultValues["RVPumpPressureOffset"];
            LastCurrent = PluginData.ResultValues["RVLastCurrent"];
            LastPressure = PluginData.ResultValues["RVLastPressure"];
            CalibrationSlope = PluginData.ResultValues["RVCalibrationSlope"];
            CalibrationIntercept = PluginData.ResultValues["RVCalibrationIntercept"];
            CalibrationError = PluginData.ResultValues["RVCalibrationError"];
            SignalCalibrationValues = PluginData.Signals["SignalCalibrationRaw"];
            SignalCalibrationLinearFit = PluginData.Signals[nameof(SignalCalibrationLinearFit)];
            // Captured before PARA:DFLT resets the parameters, so ResetMeterCurrent can later
            // restore the value read here.
            MeterResetCommand = Sampler.SendCommand("~METER:SET").Reply;

            //determine properties (module type etc.) for test config added to test results
            DetermineTestConfigProperties();

            Sampler.SendCommand("PARA:DFLT");
            Sampler.ValveToMainpass();

            // Sets the pump's high-pressure limit to the maximum computed in
            // DetermineTestConfigProperties.
            mICLPump.UserHighPressureLimit = MaximumPressure.ValueInt;
            MeteringMoveToHome();

            // Below product level 50 the user must confirm the column is disconnected; cancelling
            // aborts the run.
            if (CurrentProductLevel < 50 && DialogResult.Cancel == MessageDlg.ShowDialog(string.Empty, Strings.MultiSamplerSteadyInject_DisconnectColumn))
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            }
        }

        /// <summary>
        /// At product level 50 the user may skip the purge; otherwise the pump runs at flow 5 for
        /// one minute, checking once a second whether the test still runs.
        /// </summary>
        public void StepPurge()
        {
            if (CurrentProductLevel == 50 && DialogResult.No == MessageBox.Show("Do 1min (5ml/min) purge through the system?", "", MessageBoxButtons.YesNo))
            {
                return;
            }
            TestResult.SET_COMMENT = Strings.MultiSamplerSteadyInject_PurgingSystem;
            mICLPump.Flow = 5;
            DateTime timeout = DateTime.UtcNow.AddMinutes(1);
            while (IsTestAutomationRunning(false) && DateTime.UtcNow < timeout)
            {
                Task.Run(() => Thread.Sleep(TimeSpan.FromSeconds(1))).Wait();
            }
            // On abort the comment text is left as it is and the method returns early.
            if (!TestAutomation.IsRunning || TestAutomation.IsAborting)
                return;

            TestResult.SET_COMMENT = "";
        }

        /// <summary>
        /// Ramps the metering current from 3 upward; each pass pushes the meter, records the peak
        /// pressure, then draws back to the reference position. The loop stops at MaxCurrentLimit,
        /// when the measured or estimated pressure reaches MaximumPressureLimitValue, or on a
        /// failed move.
        /// </summary>
        public void StepMeasurement()
        {
            int actCurrent = 3;
            double pressure = 0;
            double estimatedPressure = 0;

            // Uses a current of 15 (3 × 5) for the move to the start position.
            HandleReply(SetMeterCurrent(3 * 5), "");
            mICLPump.Flow = 5;
            Thread.Sleep(TimeSpan.FromSeconds(.5));
            // The pump flows briefly with the backpressure regulator started, then flow is set to
            // zero before the meter moves back.
            mICLPump.SendCommand("BKPR:STRT 150,2,0");
            mICLPump.Flow = 0; //stop pump in case backpressure regulator is not connected
            Thread.Sleep(TimeSpan.FromSeconds(1));

            //move metering drive down cycle to 0 before compress
            MeterMovementResult movementResult = MeteringMoveToBackPosition();
            mICLPump.SendCommand("BKPR:STOP");
            if (movementResult != MeterMovementResult.Done)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.Failed, Strings.MultiSamplerSteadyInject_FailedToMoveToStart);
                return;
            }
            Thread.Sleep(TimeSpan.FromSeconds(1));
            if (!IsTestAutomationRunning(false))
                return;
            //set valves
            HandleReply(SwitchPumpValveToPosition(PumpValvePosition.Compress), "");
            HandleReply(SwitchSamplerValveToCompressPosition(), "");

            //set precompress speed
            if (!ConfigurePrecompressSpeed())
            {
                PumpTests.ErrorAction(this, TESTSTATUS.Failed, Strings.MultiSamplerSteadyInject_FailedConfigureSpeed);
                return;
            }
            // Records the device's default precompression speed that ConfigurePrecompressSpeed
            // read.
            PluginData.ResultValues["RVMeteringSpeed"].ValueInt = DefaultPrecompressSpeed;
            Thread.Sleep(TimeSpan.FromSeconds(5));
            // Reference position taken at rest; each later draw-back moves by reference minus the
            // measured position, for example 100 − 40 = 60.
            double meterPositionReference = GetMeterPosition();
            if (!IsTestAutomationRunning(false))
                return;
            // With the default limit of 25 and no early stop, currents 3 through 25 are measured,
            // 23 steps.
            while (pressure < MaximumPressureLimitValue && estimatedPressure < MaximumPressureLimitValue)
            {
                if (actCurrent > MaxCurrentLimit)
                {
                    break;
                }
                HandleReply(SetMeterCurrent(actCurrent), "");
                // Markers at currents 5, 10, 15 and so on, added to every subscribed signal.
                if (actCurrent % 5 == 0)
                {
                    _signals.Values.ToList().ForEach(s => s.AddXMarker($"{Strings.AxisLabel_Current} {actCurrent}", Helper.GetColor(actCurrent)));
                }
                // The pass continues to measure only when the compress move does not return Done;
                // a Done result is handled as a failure to pressurize.
                MeterMovementResult advanceMeterResult = MeteringMoveIncreasePressure();
                if (!IsTestAutomationRunning(false))
                    return;
                if (advanceMeterResult == MeterMovementResult.Done)
                {
                    MeasurementStep abortPositionStep = GetMeasurementValues(actCurrent, TimeSpan.FromSeconds(4), estimatedPressure);
                    AddLogLine($"Abort Position:{abortPositionStep}", LOG_CATEGORY.LogMessage);
                    // Draws the meter back by the distance it moved before failing the test, so
                    // the system is not left under pressure.
                    MeteringMoveDecreasePressure(meterPositionReference - abortPositionStep.MeterPosition);
                    PumpTests.ErrorAction(this, TESTSTATUS.Failed, Strings.MultiSamplerSteadyInject_FailedToPressurize);
                    return;
                }
                Thread.Sleep(TimeSpan.FromSeconds(2));

                // Peak pressure over the last 4 seconds of the pressure signal after a 2-second
                // settle.
                Measurements.Steps.Add(GetMeasurementValues(actCurrent, TimeSpan.FromSeconds(4), estimatedPressure));
                MeasurementStep step = Measurements.Last();
                AddLogLine(step.ToString(), LOG_CATEGORY.LogMessage);
                SignalCalibrationValues.TestXmlItem.AddDataPointXY(step.MeterCurrent, step.Pressure);
                Thread.Sleep(1500);
                if (!IsTestAutomationRunning(false))
                    return;
                // Returning to the reference position releases the pressure before the next
                // current is applied.
                MeterMovementResult decreasePressureResult = MeteringMoveDecreasePressure(meterPositionReference - step.MeterPosition);
                if (decreasePressureResult != MeterMovementResult.Done)
                {
                    PumpTests.ErrorAction(this, TESTSTATUS.Failed, Strings.MultiSamplerSteadyInject_FailedToDepressurize);
                    return;
                }
                Thread.Sleep(2500);

                LastCurrent.Value = step.MeterCurrent;
                LastPressure.Value = step.Pressure;
                pressure = step.Pressure;
                // Estimate for the next current from the steps so far; the loop condition stops
                // the ramp before a step predicted to reach the limit.
                estimatedPressure = Measurements.GetNextEstimatedPressure();
                actCurrent++;

                // Only logs when another current step is still within MaxCurrentLimit.
                if (actCurrent <= MaxCurrentLimit)
                {
                    if (estimatedPressure >= MaximumPressureLimitValue)
                    {
                        AddLogLine($"Next current {actCurrent} will lead to estimated {estimatedPressure} bar vs. allowed {MaximumPressureLimitValue} bar, stopping now", LOG_CATEGORY.LogMessage);
                    }
                    else
                    {
                        AddLogLine($"Next current {actCurrent} estimated pressure: {estimatedPressure} bar");
                    }
                }
                if (!IsTestAutomationRunning(false))
                    return;
            }
        }

        /// <summary>
        /// The initial slope and intercept are replaced by CalculateLinFit's result before any use.
        /// </summary>
        public void StepSaveCalibration()
        {
            int slope = 1;
            int intercept = 0;
            double error;

            (slope, intercept, error) = Measurements.CalculateLinFit();


            CalibrationSlope.ValueInt = slope;
            CalibrationIntercept.ValueInt = intercept;
            CalibrationError.Value = error;

            Measurements.Steps.ForEach(step =>
            {
                // Plots the fitted line at each measured current, dividing by 1000 so it shares
                // the axis with the raw points.
                SignalCalibrationLinearFit.TestXmlItem.AddDataPointXY(step.MeterCurrent, (step.MeterCurrent * slope + intercept) / 1000d);
            });

            //write to json file - important for HPMS QR codes that consume the data
            //Do not remove this!
            if (CurrentProductLevel >= 40)
            {
                try
                {
                    // Each run writes a new file named with a fresh GUID, so earlier files are
                    // kept; write errors are only logged as warnings.
                    string path = @"C:\temp\steadyInject";
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Formatting = Formatting.Indented;
                    using (StreamWriter sw = File.CreateText(Path.Combine(path, $"data{Guid.NewGuid()}.json")))
                    {
                        serializer.Serialize(sw, Measurements, typeof(MeasurementData));
                    }
                } catch (Exception ex)
                {
                    AddLogLine($"Failed to write data json file: {ex}",LOG_CATEGORY.LogWarning);
                }
            }

            string ask = $"Measurement failed: Last measurement pressure {LastPressure.Value} bar is too low!\r\nSave anyway?";
            // The result is rejected when the last pressure is at most 80 % of the maximum and the
            // next estimate stays within the limit, unless a product level of 40 or higher lets
            // the user accept it. Example: maximum 800 gives a threshold of 640; a last pressure
            // of 600 with estimate 700 (≤ 750) is rejected. The test ends as Done, not Failed.
            if (LastPressure.Value <= (MaximumPressure.ValueInt * 0.8) && Measurements.GetNextEstimatedPressure() <= MaximumPressureLimitValue && !(CurrentProductLevel >= 40 && DialogResult.Yes == MessageBox.Show(ask, "", MessageBoxButtons.YesNo)))
            {
                PumpTests.ErrorAction(this, TESTSTATUS.Done, string.Format(Strings.MultiSamplerSteadyInject_LastMeasurementFailed, LastPressure.Value));
                return;
            }

            // The fit reaches the firmware only when the pressure check passes.
            WriteToFw(slope, intercept);
        }

        /// <summary>
        /// Sends slope and intercept as invariant-culture integers and returns whether the sampler
        /// accepted the command.
        /// </summary>
        private bool WriteToFw(int slope, int intercept)
         {
            LCReplyData reply = Sampler.SendCommand("METER:CWPS:SET " + slope.ToString(CultureInfo.InvariantCulture) + "," + intercept.ToString(CultureInfo.InvariantCulture));
            HandleReply(reply);

            return reply.IsAcceptedCommand;
        }

        /// <summary>
        /// Restores the hardware before reporting Passed; the Finishing handler's Cleanup call then
        /// returns at once because CleanupDone is set.
        /// </summary>
        public void StepCleanup()
        {
            Cleanup();
            TestAutomation.Finish(TESTSTATUS.Passed);
        }

        private void MeteringMoveToHome()
        {
            MoveMetering("SERVICE:METER:HOME", MeteringMovementSuccess, MeteringMovementFailed);
        }

        private MeterMovementResult MeteringMoveToBackPosition()
        {
            return MoveMetering("SERVICE:METER:DRAW 100,1000;CLER;!", MeteringMovementSuccess, MeteringMovementFailed);
        }

        /// <summary>
        /// Draws the meter by the given amount at rate 1000; the amount is formatted with the
        /// invariant culture so the decimal point stays a dot.
        /// </summary>
        private MeterMovementResult MeteringMoveDecreasePressure(double volume)
        {
            return MoveMetering("SERVICE:METER:DRAW " + volume.ToString(CultureInfo.InvariantCulture) + ",1000;CLER;!", MeteringMovementSuccess, MeteringMovementFailed);
        }

        /// <summary>
        /// Uses its own event codes as success and failure, unlike the other moves.
        /// </summary>
        private MeterMovementResult MeteringMoveIncreasePressure()
        {
            return MoveMetering("~METER:COMP:PRESSURE 2,1300", 25140, 25139);
        }

        /// <summary>
        /// Sends the command and waits up to 20 seconds for either event. Not accepted maps to
        /// Timeout or Error; accepted maps to Failed only when the received event carries the
        /// failure code, and to Done otherwise, including when no event data is attached.
        /// </summary>
        private MeterMovementResult MoveMetering(string command, int succeededEvent = MeteringMovementSuccess, int failedEvent = MeteringMovementFailed)
        {
            ICL_Reply meteringPositionReply = Sampler.SendAndWaitForEvent(command, false, new[] { succeededEvent.ToString(), failedEvent.ToString() }, (int)TimeSpan.FromSeconds(20).TotalMilliseconds);
            // A reply that is not accepted maps to Timeout or Error. Neither counts as Done.
            if (!meteringPositionReply) return meteringPositionReply.Result == ICL_Reply.MethodResult.Timeout ? MeterMovementResult.Timeout : MeterMovementResult.Error;
            LCEventData receivedEvent = meteringPositionReply.LCReply?.AdditionalLabDeviceData as LCEventData;

            return receivedEvent != null && receivedEvent.CodeNumber == failedEvent ? MeterMovementResult.Failed : MeterMovementResult.Done;
        }

        /// <summary>
        /// Reads the current speed and a second flag value; if the flag is already 1 nothing is
        /// sent, otherwise the same speed is set with flag 1. Returns false when the query is not
        /// accepted.
        /// </summary>
        private bool ConfigurePrecompressSpeed()
        {
            //gets the default precompression speed
            LCReplyData reply = Sampler.SendCommand("~METER:CWPS:SET");
            HandleReply(reply);

            if (!reply.IsAcceptedCommand) return false;
            int speed = (int)reply.GetDoubleParam(0);
            int extra = (int)reply.GetDoubleParam(1);
            DefaultPrecompressSpeed = speed;

            return extra == 1 || SetPrecompressSpeed(DefaultPrecompressSpeed, 1, true);
        }

        /// <summary>
        /// Cleanup calls this with checkReply false so a rejected restore does not raise an error
        /// through HandleReply.
        /// </summary>
        private bool SetPrecompressSpeed(int speed, int extra, bool checkReply = true)
        {
            //reset precompression speed
            LCReplyData reply = Sampler.SendCommand("~METER:CWPS:SET " + speed.ToString(CultureInfo.InvariantCulture) + "," + extra.ToString(CultureInfo.InvariantCulture));
            if (checkReply)
            {
                HandleReply(reply);
            }

            return reply.IsAcceptedCommand;
        }

        /// <summary>
        /// Requires the latest pressure within ±10 of zero, giving one retry after 2 seconds; for
        /// example a reading of 12 twice fails the test. It then records module data and sets the
        /// maximum pressure to the lower of the sampler and pump limits, such as min(1300, 800) =
        /// 800.
        /// </summary>
        private void DetermineTestConfigProperties()
        {
            double[] pressureSignalData = _signals[PumpPressure].GetSignalDataY();
            if (pressureSignalData.Length < 1 || Math.Abs(pressureSignalData.Last()) > 10)
            {
                Thread.Sleep(2000);
                pressureSignalData = _signals[PumpPressure].GetSignalDataY();
                if (pressureSignalData.Length < 1 || Math.Abs(pressureSignalData.Last()) > 10)
                {
                    PumpTests.ErrorAction(this, TESTSTATUS.Failed, Strings.MultiSamplerSteadyInject_Depressurized_ToHigh);
                    return;
                }
            }
            PluginData.ResultValues["RVPumpType"].ValueStr = mICLPump.LcModule.ModuleType;
            PluginData.ResultValues["RVPumpSerial"].ValueStr = mICLPump.LcModule.ModuleSerial;

            PluginData.ResultValues["RVMeteringType"].ValueStr = Sampler.SendCommand("METER:HEAD:RIGHT?").Reply;
            PluginData.ResultValues["RVLoopType"].ValueStr = Sampler.SendCommand<string>("METER:CAP:RIGHT?", 1);
            MaximumPressure.ValueInt = Math.Min(Sampler.MaxPressure, mICLPump.HighPressureLimit);
            // The resting reading becomes the offset that GetMeasurementValues subtracts from each
            // raw pressure.
            PumpPressureOffset.Value = pressureSignalData.Last();
        }

        private double GetMeterPosition()
        {
            return Sampler.SendCommand<double>("ACT:METER:POS?", 0);
        }
        /// <summary>
        /// Compress position is the block angle of the installed injection valve, read again on
        /// each call.
        /// </summary>
        private LCReplyData SwitchSamplerValveToCompressPosition()
        {
            int injectionValveAngle = DetermineSamplerBlockAngle();
            return Sampler.SendCommand($"~VALVE:POS {injectionValveAngle}");
        }

        private int DetermineSamplerBlockAngle()
        {
            // 5067-4232, 5067-6739 -> angle 180°
            // 5067-6698, 5067-4230, 5067-4263 -> angle 210°
            LCReplyData injectionValveType = Sampler.SendCommand("VALVE:TYPE?");
            HandleReply(injectionValveType);
            int degree;
            // Any valve type not listed throws, which ends the step with the valve type in the
            // message.
            switch (injectionValveType.Reply)
            {
                case "5067-4232":
                case "5067-6739":
                    degree = 180;
                    break;
                case "5067-6698":
                case "5067-4230":
                case "5067-4263":
                    degree = 210;
                    break;
                default:
                    throw new AbortedBySystemException(405, "InjectionValveNotSupported",
                            string.Format(Strings.MultiSamplerSteadyInject_InjectionValveNotSupported, injectionValveType.Reply));
            }
            AddLogLine($"Injection Valve {injectionValveType.Reply} will be switched to {degree}°");
            return degree;
        }

        /// <summary>
        /// Each supported pump class uses its own command set; another pump type fails the test and
        /// returns null. A 1-second wait follows each switch.
        /// </summary>
        private LCReplyData SwitchPumpValveToPosition(PumpValvePosition position)
        {
            LCReplyData valveSwitchTime;
            switch (mICLPump)
            {
                case ICL_Pump_CougarB cougarB:
                    // Compress sends position 2, every other position sends 0.
                    valveSwitchTime = mICLPump.SendCommand($"~OV {(position == PumpValvePosition.Compress ? 2 : 0)}");
                    break;
                case ICL_Pump_Wildcat wildcat:
                    if (position == PumpValvePosition.Compress)
                    {
                        valveSwitchTime = mICLPump.SendCommand("VAPO 4,10");
                    }
                    else
                    {
                        valveSwitchTime = mICLPump.SendCommand("VAPO:STOP");
                    }
                    break;
                default:
                    PumpTests.ErrorAction(this, TESTSTATUS.Failed, "Pump " + mICLPump.LcModule.ModuleType + " type not supported");
                    return null;
            }
            Thread.Sleep(TimeSpan.FromSeconds(1));
            return valveSwitchTime;
        }

        /// <summary>
        /// Firmware revision 7.43 or later takes the current in two extra fields; older firmware
        /// gets the short form. Every call waits half a second after sending.
        /// </summary>
        private LCReplyData SetMeterCurrent(int current)
        {
            LCReplyData reply;
            string curStr = current.ToString(CultureInfo.InvariantCulture);
            if (Sampler.LcModule.IsFWRevisionAtLeast(7, 43)) {
                reply = Sampler.SendCommand($"~METER:SET {curStr},13,-1,{curStr},{curStr}");
            }
            else
            {
                reply = Sampler.SendCommand($"~METER:SET {curStr},13,-1");
            }

            Thread.Sleep(TimeSpan.FromSeconds(.5));
            return reply;
        }

        private void ResetMeterCurrent()
        {
            // Skipped when no reset text was captured, for example when StepPrepare stopped before
            // the query.
            if (string.IsNullOrEmpty(MeterResetCommand)) return;
            HandleReply(Sampler.SendCommand("~METER:SET " + MeterResetCommand), "");
        }

        /// <summary>
        /// Tells the error handler to ignore the metering failure event, since MoveMetering handles
        /// it as a result.
        /// </summary>
        private void SamplerLeak_Started(object sender, TestStartEventArgs e)
        {
            AddAutoErrorHandlerEventsToIgnore(
                new Event[]{new Event() { No = MeteringMovementFailed}
            });

            // Removing before adding keeps a single subscription when the test is started more
            // than once.
            TestAutomation.Finishing -= HydraulicPathLeak_Finishing;
            TestAutomation.Finishing += HydraulicPathLeak_Finishing;

            TestAutomation.Finished -= HydraulicPathLeak_Finished;
            TestAutomation.Finished += HydraulicPathLeak_Finished;
        }

        /// <summary>
        /// Stops the regulator, returns the valves, restores meter current and precompression
        /// speed, and homes the meter; the flag makes repeated calls do nothing.
        /// </summary>
        private void Cleanup()
        {
            if (CleanupDone)
                return;

            mICLPump.SendCommand("BKPR:STOP");
            SwitchPumpValveToPosition(PumpValvePosition.Column);
            ResetMeterCurrent();
            if (DefaultPrecompressSpeed > 0)
            {
                SetPrecompressSpeed(DefaultPrecompressSpeed, 0, false);
            }
            // The injection valve is switched to bypass and then to mainpass.
            Sampler.ValveToBypass();
            Sampler.ValveToMainpass();
            MeteringMoveToHome();

            CleanupDone = true;
        }

        /// <summary>
        /// Takes the largest of the most recent raw pressure points in the window and subtracts the
        /// resting offset.
        /// </summary>
        private MeasurementStep GetMeasurementValues(double meterCurrent, TimeSpan signalWindow, double estimatedPressure)
        {
            // X_STEP is in minutes, so with a 100 ms interval (about 0.00167 min) a 4-second
            // window (about 0.0667 min) covers 40 points.
            int signalRange = (int)(signalWindow.TotalMinutes / _signals[PumpPressure].X_STEP);
            double pressure = Enumerable.Reverse(_signals[PumpPressure].GetSignalDataY()).Take(signalRange).Max();
            return new MeasurementStep()
            {
                MeterCurrent = meterCurrent,
                MeterPosition = GetMeterPosition(),
                Pressure = pressure - PumpPressureOffset.Value,
                PressureRaw = pressure,
                EstimatedPressure = estimatedPressure
            };
        }

        #region Event Handler

        /// <summary>
        /// Unsubscribes itself first so it runs once per run; Cleanup errors are traced rather than
        /// thrown.
        /// </summary>
        private void HydraulicPathLeak_Finishing(object sender, TestFinishEventArgs e)
        {
            TestAutomation.Finishing -= HydraulicPathLeak_Finishing;

            try
            {
                Cleanup();
            }
            catch (Exception ex)
            {
                EPTrace.Error("Cleanup - de-register event handler: " + ex.Message);
            }
        }

        /// <summary>
        /// Unsubscribes the signals and closes the signal-monitor channel on both modules; the null
        /// checks cover runs that stopped before the modules were found.
        /// </summary>
        private void HydraulicPathLeak_Finished(object sender, TestFinishEventArgs e)
        {
            EPTrace.Info("Finished handler starts");
            TestAutomation.Finished -= HydraulicPathLeak_Finished;

            try
            {
                DeactivateSignals();
                Instrument?.CloseChannel(Sampler?.LcModule, "RDSIGMON");
                Instrument?.CloseChannel(mICLPump?.LcModule, "RDSIGMON");
            }
            catch (Exception ex)
            {
                EPTrace.Error("Cleanup - close channels: " + ex.Message);
            }
            EPTrace.Info("Finished handler done");
        }
        #endregion

        #region Signal Handling
        private void ActivateSignals()
        {
            // Takes the first pump signal whose name contains "Pressure"; when none matches, no
            // buffer is added for it.
            PumpPressure = mICLPump.Signals.FirstOrDefault(s => s.Name.Contains("Pressure"));
            MeterPosition = Sampler.Signals.FirstOrDefault(s => s.Name.Contains(nameof(MeterPosition)));

            if (PumpPressure != null)
            {
                // Each buffer comes from the plugin signal named like the property, so the
                // dictionary key and plugin name must match.
                _signals.Add(PumpPressure, PluginData.Signals[nameof(PumpPressure)].TestXmlItem);
                PumpPressure.Device.SubscribeSignal(PumpPressure, NewSignalData);
            }

            if (MeterPosition != null)
            {
                _signals.Add(MeterPosition, PluginData.Signals[nameof(MeterPosition)].TestXmlItem);
                MeterPosition.Device.SubscribeSignal(MeterPosition, NewSignalData);
            }

            mICLPump.ActivateSignal(PumpPressure, false);
            Sampler.ActivateSignal(MeterPosition, false);
            Thread.Sleep(TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Unsubscribes and deactivates every signal that ActivateSignals added.
        /// </summary>
        private void DeactivateSignals()
        {
            foreach (KeyValuePair<ISignalInfo, Xml.SIGNAL> signal in _signals)
            {
                signal.Key.Device.UnsubscribeSignal(signal.Key, NewSignalData);
                signal.Key.Device.DeactivateSignal(signal.Key);
            }
        }
        #endregion

        /// <summary>
        /// Requires the multi-wash sampler option, then selects the pump: none left fails with the
        /// removal reasons, one is used directly, several are offered to the user.
        /// </summary>
        private void IdentifyModulesUnderTest()
        {
            Sampler = mICLInstr.GetModule<ICL_Houdini>(ModuleUnderTest.ModuleUniqueIdentifier);
            if (Sampler.OptionType != HoudiniOption.Multiwash)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.Failed, "Only MultiSamplers with MULTI_WASH hydraulic box supported!");
                return;
            }
            List<ICL_Pump> availablePumps = mICLInstr.GetModules<ICL_Pump>(TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_MODULES[0]);
            List<string> removeReasons = new List<string>();
            // Pumps running in 2D-LC mode are removed, each with a reason line for the error
            // message.
            availablePumps.RemoveAll(delPump =>
            {
                if (delPump is ICL_Pump_CougarB cougar && cougar.Pump2DLcEnabled)
                {
                    removeReasons.Add(string.Format(Strings.RemoveReasonPumpIn2DLcMode, delPump.ModuleID));
                    return true;
                }
                return false;
            });

            if (availablePumps.Count == 0)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.Failed, Strings.ErrNoValidPump + (removeReasons.Count > 0 ? "\n" + string.Join("\n", removeReasons.ToArray()) : ""));
            }
            else if (availablePumps.Count == 1)
            {
                mICLPump = availablePumps[0];
            }
            else
            {
                //let user select
                ModuleSelection form = new ModuleSelection();
                form.SetModules(availablePumps.Select(mod => mod.ModuleID).ToArray());
                if (ShowDlgModal(form) == System.Windows.Forms.DialogResult.Cancel)
                {
                    PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser, "");
                }
                else
                    mICLPump = mICLInstr.GetModule<ICL_Pump>(form.SelectedModule);
            }
        }

        /// <summary>
        /// Appends each non-empty data packet to the buffer of a subscribed signal and ignores all
        /// other packets.
        /// </summary>
        private void NewSignalData(ICL_BaseDevice sender, ISignalInfo signal, LCSignalData signalData)
        {
            if (signalData.ScaledDataPoints.Length == 0)
                return;

            if (!_signals.ContainsKey(signal))
                return;

            // The x step is set once from the first packet, converting its interval in
            // milliseconds to minutes; 500 ms gives about 0.00833.
            if (!_signals[signal].X_STEPSpecified)
            {
                _signals[signal].SET_XSTEP(0, signalData.Interval / 60000.0);
            }
            _signals[signal].AddDataPointsY(signalData.ScaledDataPoints);
        }
    }
}
