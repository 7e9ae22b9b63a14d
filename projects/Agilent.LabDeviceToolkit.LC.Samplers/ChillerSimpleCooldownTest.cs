/*
 * Runs a cooldown test of a sampler's thermostat. It first checks the cooler option, part number,
 * board revision and firmware. For one cooler type it warms the evaporator first, then waits for
 * the PT1000 temperature to settle, cools toward 4 °C, and judges the result from two temperature
 * checkpoints; when the module has a heated thermostat it also checks the heater resistance. The
 * TestAutomation Started handler reads the cooler data and sets the flags the procedure steps
 * depend on. The public Do* steps send commands and block on three AutoResetEvents that the
 * signal-data handler sets as the warmup, equilibration and measurement phases end. Phase flags,
 * checkpoint values and signal indices are written by that handler and read by the Do* steps.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Resources;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Agilent.LabDeviceToolkit.Analysis;
    using Agilent.LabDeviceToolkit.Common;
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.LC.Data;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl;
    using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
    using Agilent.LabDeviceToolkit.Tests.LC.Samplers;
    using Agilent.LabDeviceToolkit.Xml;
    using System.Linq;

    /// <summary>
    /// Simple cooldown test of the sampler's chiller and heater.
    /// </summary>
    internal class ChillerSimpleCooldownTest : SamplerEnhancedProcedureBase
    {
        // Supported and tested type numbers of the chiller cooler
        private const string supportedTypeNumbers = @"\b0\b|\bG7167-20448\b|\bG7167-60005\b|\bG7167-60101\b|\b20448\b|\bG7167-60201\b";

        /// <summary>
        /// PT1000, compressor, fan, superheat and condensate signal IDs for most module types;
        /// DoStartCollectSignalData picks these or the Mosquito set by module type, and
        /// Instrument_OnSignalData accepts both sets.
        /// </summary>
        private const int signalIdTemperature = 5101;
        private const int signalIdCompressorCurrent = 5106;
        private const int signalIdCoolerTachoEvaporatorFan = 5103;
        private const int signalIdCoolerTachoCondenserFan = 5104;
        private const int signalIdEvaporatorSuperheat = 5138;
        private const int signalIdCondensate = 5114;

        /// <summary>
        /// Alternative signal IDs that DoStartCollectSignalData requests when the module type
        /// contains 7129 or 7157.
        /// </summary>
        private const int signalIdTemperatureMosquito = 5001;
        private const int signalIdCompressorCurrentMosquito = 5006;
        private const int signalIdCoolerTachoEvaporatorFanMosquito = 5003;
        private const int signalIdCoolerTachoCondenserFanMosquito = 5004;
        private const int signalIdEvaporatorSuperheatMosquito = 5038;
        private const int signalIdCondensateMosquito = 5014;

        /// <summary>
        /// Heater signal IDs; they are requested only when the module options contain
        /// HEATED_THERMOSTAT.
        /// </summary>
        private const int signalIdHeaterCurrent = 5127;
        private const int signalIdHeaterVoltage = 5128;
        private const int signalIdHeaterPower = 5129;

        private const int signalIdHeaterCurrentMosquito = 5027;
        private const int signalIdHeaterVoltageMosquito = 5028;
        private const int signalIdHeaterPowerMosquito = 5029;

        /// <summary>
        /// Maximum acquisition time in seconds, set by DoInitializeProcedure and used both as the
        /// wait timeout and as the x-axis range of every graph.
        /// </summary>
        private int signalWaitTime;
        private int warmupMaxWaitTime;
        private int warmupWaitTimeAfterCoolerOffSeconds;
        private int equilibrationMaxWaitTime;
        /// <summary>
        /// Created in TestAutomation_Started, so every method that touches testData depends on that
        /// handler having run first.
        /// </summary>
        private ChillerSimpleCooldownTestData testData = null;
        private List<RestoreModule> modulesToBeRestored;
        /// <summary>
        /// True between a successful OpenChannel in DoStartCollectSignalData and
        /// DoStopCollectSignalData; the wait and heater steps do nothing while it is false.
        /// </summary>
        private bool isRDSigMonCUOpened;

        /// <summary>
        /// Stays true until EvaluateTemperatureSignal sees the moving average fall below the first
        /// checkpoint; DoEvaluate needs it to be false for a pass.
        /// </summary>
        private bool waitForTemperatureReached;

        /// <summary>
        /// Set in TestAutomation_Started when a warmup is needed, and cleared by the signal handler
        /// once it has switched the cooler on for the warmup.
        /// </summary>
        private bool isStartCoolerForWarmupRequired;
        private bool isCoolerThatRequiresWarmup;
        /// <summary>
        /// Phase flags driven by Instrument_OnSignalData: isEquilibrationPhase starts true and
        /// covers the warmup as well, and isWarmupPhase is true only while the warmup runs inside
        /// it.
        /// </summary>
        private bool isWarmupPhase;
        private bool isEquilibrationPhase;
        private bool isFirstTemperatureCheckpointPassed;
        private bool isThirdTemperatureCheckpointPassed;
        private bool isHeaterTestRunning;
        private bool doPerformHeaterTest;
        private bool hasSuperheatSignal;
        /// <summary>
        /// DateTime.MaxValue marks that the cooler has not yet been switched off during the warmup.
        /// </summary>
        private DateTime warmupCoolerSwitchOffTime;
        private DateTime warmupStartTime;
        /// <summary>
        /// Mean PT1000 temperature over the last 10 s at the moment equilibration is detected.
        /// </summary>
        private double pt1000TemperatureAtStart = 0;
        private double condenserStartTemperature;
        /// <summary>
        /// Derived from pt1000TemperatureAtStart minus 10; a value of 0 or below fails the test
        /// when the measurement starts.
        /// </summary>
        private double condenserTargetTemperatureDifference;
        private double condenserTargetTemperatureCheckPoint1Ratio;
        /// <summary>
        /// Holds double.MaxValue until the first measurement batch sets it; DoStartCooler treats
        /// that sentinel, outside the warmup, as an invalid target.
        /// </summary>
        private double condenserTargetTemperatureCheckPoint1;
        private double measurementStartTime;

        /// <summary>
        /// Target-window limits used by IsTemperatureInTargetWindow: seconds after the measurement
        /// start before checking, jitter allowed, stable band in °C and length of the checked
        /// window in seconds.
        /// </summary>
        private double limitMeasureWhileStabilizedStart;
        private double limitTemperatureInTargetWindowJitterMax;
        private double limitStabilizedTemperatureMin;
        private double limitStabilizedTemperatureMax;
        private int limitMeasureWhileStabilizedDuration;

        /// <summary>
        /// Index into the PT1000 Y values where the measurement phase begins; -1 until
        /// equilibration is detected.
        /// </summary>
        private int measurementStartIndex;
        /// <summary>
        /// Count of PT1000 values at the end of the warmup, so that measurementStartIndex can be
        /// offset past the warmup data.
        /// </summary>
        private int warmUpPhaseEndIndex;

        /// <summary>
        /// These events link the blocking Do* steps to the signal handler thread, which sets them
        /// when a phase ends.
        /// </summary>
        private AutoResetEvent waitForEndOfEquilibrationPhase;
        private AutoResetEvent waitForEndOfWarmUpPhase;
        private AutoResetEvent waitForEndOfDataAcquisition;

        private ChillerSimpleCooldownTestSettings settings;
        /// <summary>
        /// equilibrationValues collects only the PT1000 points received during equilibration, so
        /// IsEquilibrated looks at data from after the warmup.
        /// </summary>
        private List<double> warmupValues;
        private List<double> equilibrationValues;
        /// <summary>
        /// Heater samples received before the heater test starts, held back so that they can be
        /// written ahead of the first live heater data.
        /// </summary>
        private List<double> heaterCurrentBuffer;
        private List<double> heaterVoltageBuffer;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ChillerSimpleCooldownTest()
        {
            // The sentinel values set below (MaxValue, MinValue, NaN, -1) mean "not yet reached",
            // and later code tests for them exactly.
            this.modulesToBeRestored = new List<RestoreModule>();
            this.waitForTemperatureReached = true;
            this.warmupStartTime = DateTime.MaxValue;
            this.warmupCoolerSwitchOffTime = DateTime.MaxValue;
            this.condenserStartTemperature = double.MinValue;
            // Evaluated in float and then widened, so the ratio is about 0.6667 rather than the
            // exact double 2/3.
            this.condenserTargetTemperatureCheckPoint1Ratio = 2.0f / 3.0f;
            this.condenserTargetTemperatureCheckPoint1 = double.MaxValue;
            this.measurementStartTime = double.NaN;
            this.measurementStartIndex = -1;
            this.warmUpPhaseEndIndex = 0;

            this.settings = new ChillerSimpleCooldownTestSettings();
            this.doPerformHeaterTest = false;
            this.isCoolerThatRequiresWarmup = false;
            this.isStartCoolerForWarmupRequired = false;
            this.isEquilibrationPhase = true;
            this.isFirstTemperatureCheckpointPassed = false;

            this.warmupValues = new List<double>();
            this.equilibrationValues = new List<double>();

            this.warmupMaxWaitTime = 30 * 60; // max 30 minutes
            this.warmupWaitTimeAfterCoolerOffSeconds = 60; // 60 seconds after warmup cooler was switched off
            this.equilibrationMaxWaitTime = 6 * 60; // max 6 minutes
            this.isHeaterTestRunning = false;
            this.heaterCurrentBuffer = new List<double>();
            this.heaterVoltageBuffer = new List<double>();

            // With these defaults the target window needs 60 s of PT1000 data with no more than
            // 0.5 °C peak-to-peak, all between -2 and 5 °C, and at least 90 s since the
            // measurement start.
            this.limitTemperatureInTargetWindowJitterMax = 0.5;
            this.limitMeasureWhileStabilizedStart = 30;
            this.limitMeasureWhileStabilizedDuration = 60;
            this.limitStabilizedTemperatureMin = -2.0;
            this.limitStabilizedTemperatureMax = 5.0;

            // Started prepares test data and checks the cooler; Finished stops acquisition and
            // powers the cooler off.
            this.TestAutomation.Started += new EventHandler <TestStartEventArgs>(this.TestAutomation_Started);
            this.TestAutomation.Finished += new EventHandler <TestFinishEventArgs>(this.TestAutomation_Finished);
            // Created signaled; the wait methods call Reset before WaitOne so that this initial
            // state does not end a wait at once.
            this.waitForEndOfDataAcquisition = new AutoResetEvent(true);
            this.waitForEndOfEquilibrationPhase = new AutoResetEvent(true);
            this.waitForEndOfWarmUpPhase = new AutoResetEvent(true);
        }

        /// <summary>
        /// Gets the resource managers for the localized strings of the sampler
        /// </summary>
        protected override Collection<ResourceManager> ResourceStringManagers
        {
            get
            {
                // Places this assembly's string resources at the front of the collection the base
                // class returns.
                Collection<ResourceManager> res = base.ResourceStringManagers;
                res.Insert(0, Strings.ResourceManager);
                return res;
            }
        }

        /// <summary>
        /// EventHandler for TestAutomation.Started - allocates the test data and checks the cooler.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            // Unsubscribes itself, so the setup below runs once per instance even if Started is
            // raised again.
            this.TestAutomation.Started -= new EventHandler <TestStartEventArgs>(this.TestAutomation_Started);

            // Must come before the cooler checks, which write the serial number, part number and
            // revision into the result values.
            this.testData = new ChillerSimpleCooldownTestData(this.PluginData);

            // Its return value is not used here; a missing THERMOSTAT option or a rejected OPT?
            // reply only sets the comment and the Failed status.
            this.CheckCoolerOption();

            // The warmup decision depends on isCoolerThatRequiresWarmup, which only the successful
            // check sets, so a failed check leaves the warmup off.
            if(this.CheckCoolerDescriptionAndFirmwareVersion())
            {
                this.isStartCoolerForWarmupRequired = this.IsWarmupRequired();
                if(this.isStartCoolerForWarmupRequired)
                {
                    // Unsignals the warmup event so DoWaitForEquilibration blocks until the signal
                    // handler ends or aborts the warmup.
                    this.waitForEndOfWarmUpPhase.Reset();
                }
            }

            // The heater test and the heater signal subscription are enabled only for modules
            // whose option list contains HEATED_THERMOSTAT.
            this.doPerformHeaterTest = this.ModuleUnderTest.ModuleOptions.Contains("HEATED_THERMOSTAT");

            // The automatic event handler must not react on event 30751
            var handlerEventToIgnore = new Agilent.LabDeviceToolkit.LC.Data.Event();
            handlerEventToIgnore.No = 30751;
            // Adding event 30751 to the instrument's ignore list leaves its handling to
            // Instrument_OnEvent below, which turns it into a specific sensor failure message.
            this.Instrument.AddAutoHandlerEventToIgnored(handlerEventToIgnore);
            this.Instrument.OnEvent += new EventHandler<ComponentDataEventArgs>(this.Instrument_OnEvent);
        }

        /// <summary>
        /// Reacts only to event 30751 and maps its parameter to the sensor reported as missing or
        /// faulty; every other event code is ignored here.
        /// </summary>
        private void Instrument_OnEvent(object sender, ComponentDataEventArgs e)
        {
            var lcEvent = ((LCEventData)e.Data);
            switch(lcEvent.CodeNumber)
            {
                case 30751:
                    // Parameter "1" is the PT1000 sensor, "2" the condensate sensor and "4" the
                    // superheat sensor; any other value falls back to the generic instrument error
                    // text built from the event's type, code, parameter and description.
                    switch(lcEvent.Param)
                    {
                        case "1":
                            this.ErrorAction(this, TESTSTATUS.Failed, Strings.ChillerSCTSensorMissingOrDefect + " " + Strings.ChillerSCTServiceManualHint);
                            break;
                        case "2":
                            this.ErrorAction(this, TESTSTATUS.Failed, Strings.ChillerSCTCondensateSensorMissingOrDefect + " " + Strings.ChillerSCTServiceManualHint);
                            break;
                        case "4":
                            this.ErrorAction(this, TESTSTATUS.Failed, Strings.ChillerSCTSuperheatSensorMissingOrDefect + " " + Strings.ChillerSCTServiceManualHint);
                            break;
                        default:
                            this.ErrorAction(this, TESTSTATUS.Failed, string.Format(CultureInfo.CurrentUICulture, Strings.ErrInstrumentError, lcEvent.EventType, lcEvent.Code, lcEvent.Param, lcEvent.CodeDescriptionLocalized));
                            break;
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Checks if warmup is required because the chiller seems to lie below ambient temperature.
        /// </summary>
        /// <returns>True if warmup is required.</returns>
        private bool IsWarmupRequired()
        {
            // Only coolers flagged in CheckCoolerDescriptionAndFirmwareVersion (part G7167-60201)
            // can need a warmup.
            if(!this.isCoolerThatRequiresWarmup)
            {
                return false;
            }

            // check whether to switch on the cooler
            // allow cooler start if condenser is below 35°C
            if(this.testData.Signals.CondenserTemp.YValues == null || this.testData.Signals.CondenserTemp.YValues.Length == 0)
            {
                // Before acquisition has delivered condenser data, the temperature is queried
                // directly with THRM:SENS? 1.
                var replyTempCondenser = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:SENS? 1");
                float temperatureCondenser = 0.0f;

                // The text after the last comma is parsed with the invariant culture; a rejected
                // command or an unparsable value returns false, which means no warmup.
                return replyTempCondenser.IsAcceptedCommand && float.TryParse(replyTempCondenser.Reply.Split(',').Last(), NumberStyles.Number, CultureInfo.InvariantCulture, out temperatureCondenser)
                       && temperatureCondenser < 35;
            }

            // Once condenser data exists, the latest sample decides: for example 28.5 gives true
            // and 36.0 gives false.
            return this.testData.Signals.CondenserTemp.YValues.LastOrDefault() < 35;
        }

        /// <summary>
        /// Checks if the warmup can be ended.
        /// PT1000 temperature must be more than 10°C above the target temperature.
        /// </summary>
        /// <returns>True if evaporator has warmed up enough.</returns>
        private bool IsEvaporatorTemperatureOkForStart()
        {
            // the warmup can be ended if the temperature is above (target + 10)°C
            // target is 4°C
            if(this.testData.Signals.PT1000Temp.YValues == null || this.testData.Signals.PT1000Temp.YValues.Length == 0)
            {
                // Before PT1000 data exists, the evaporator temperature is queried directly with
                // THRM:SENS? 0.
                var replyTempPt1000 = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:SENS? 0");
                float temperaturePT1000 = 0.0f;

                // The check passes only above 14 °C: for example 15.0 - 10 = 5.0 > 4.0 is true,
                // while 14.0 gives 4.0 and is false.
                return replyTempPt1000.IsAcceptedCommand && float.TryParse(replyTempPt1000.Reply.Split(',').Last(), NumberStyles.Number, CultureInfo.InvariantCulture, out temperaturePT1000)
                       && (temperaturePT1000 - 10f) > 4.0f;
            }

            // Uses the newest PT1000 sample; LastOrDefault returns 0 for an empty array, which
            // fails the check.
            return (this.testData.Signals.PT1000Temp.YValues.LastOrDefault() - 10.0) > 4.0;
        }

        /// <summary>
        /// Checks if THERMOSTAT option is installed.
        /// </summary>
        /// <returns>True if OK.</returns>
        private bool CheckCoolerOption()
        {
            var replyOpt = this.Instrument.SendCommand(this.ModuleUnderTest, "OPT?");
            if(replyOpt.IsAcceptedCommand)
            {
                // A substring test, so any option name containing THERMOSTAT, including
                // HEATED_THERMOSTAT, satisfies it.
                if(!replyOpt.Reply.Contains("THERMOSTAT"))
                {
                    this.TestResult.SET_COMMENT = Strings.TestCommentMissingOptionThermostat;
                    this.TestStatus = TESTSTATUS.Failed;
                    return false;
                }
            }
            else
            {
                // A rejected OPT? command fails the test with the instrument's error description.
                this.TestResult.SET_COMMENT = string.Format(CultureInfo.CurrentUICulture, Strings.ErrorInstrumentReply, replyOpt.CodeDescriptionLocalized);
                this.TestStatus = TESTSTATUS.Failed;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if cooler description and firmware version are supported.
        /// </summary>
        /// <returns>True if OK.</returns>
        private bool CheckCoolerDescriptionAndFirmwareVersion()
        {
            // Each read below stops the check at the first empty value with status Done and a
            // specific comment, so later values stay unset in the result data.
            var serialnr = this.ReadCoolerSerialNumber();
            if(string.IsNullOrEmpty(serialnr))
            {
                this.TestResult.SET_COMMENT = Strings.InvalidSerialNumber;
                this.TestStatus = TESTSTATUS.Done;
                return false;
            }
            else
            {
                this.testData.ResultValues.CoolerSerialNumber.ValueStrLocalized = serialnr;
            }

            var partnr = this.ReadCoolerPartNumber();
            if(string.IsNullOrEmpty(partnr))
            {
                this.TestResult.SET_COMMENT = Strings.InvalidPartNumber;
                this.TestStatus = TESTSTATUS.Done;
                return false;
            }
            else
            {
                this.testData.ResultValues.CoolerPartNumber.ValueStrLocalized = partnr;
            }

            var boardrev = this.ReadCoolerRevision();
            if(string.IsNullOrEmpty(boardrev))
            {
                this.TestResult.SET_COMMENT = Strings.InvalidCoolerRevision;
                this.TestStatus = TESTSTATUS.Done;
                return false;
            }
            else
            {
                this.testData.ResultValues.CoolerRevision.ValueStrLocalized = boardrev;
            }

            // Part numbers are upper-cased before matching so that lower-case replies still match.
            var modelCheck = partnr.ToUpper();
            // The \b anchors let a supported number match when it appears as a whole word inside a
            // longer reply, for example "G7167-60101" inside "Type G7167-60101".
            var pattern = new Regex(supportedTypeNumbers);
            if(!pattern.IsMatch(modelCheck) && modelCheck != "0")
            {
                this.TestResult.SET_COMMENT = string.Format(Strings.ChillerSCTUnsupportedTypeNumber, partnr);
                this.TestStatus = TESTSTATUS.Done;
                return false;
            }

            // Module types starting with K7167 return here, before the firmware check and before
            // isCoolerThatRequiresWarmup and hasSuperheatSignal are set, so they keep the
            // constructor defaults.
            if(this.ModuleUnderTest.ModuleType.StartsWith("K7167"))
            {
                return true;
            }

            // The default requirement is D.06.77; the message uses "D.{0:00}.{1:00}", so 6 and 77
            // are shown as D.06.77.
            var requiredFWMajor = 06;
            var requiredFWMinor = 77;

            var errorMessage = string.Format(Strings.ChillerSCTInsufficientFirmwareVersion, this.ModuleUnderTest.ModuleUniqueIdentifier, boardrev, string.Format("D.{0:00}.{1:00}", requiredFWMajor, requiredFWMinor), string.Format("{0} {1}", this.ModuleUnderTest.ModuleFWRevision, this.ModuleUnderTest.ModuleFWRevisionBuild));
            // Parts G7167-60101 and G7167-60105 require D.07.22, and their message names the part
            // number instead of the board revision.
            if(modelCheck.Contains("G7167-60101") || modelCheck.Contains("G7167-60105"))
            {
                requiredFWMajor = 07;
                requiredFWMinor = 22;

                errorMessage = string.Format(Strings.CERSSCTInsufficientFirmwareVersion, this.ModuleUnderTest.ModuleUniqueIdentifier, partnr, string.Format("D.{0:00}.{1:00}", requiredFWMajor, requiredFWMinor), string.Format("{0} {1}", this.ModuleUnderTest.ModuleFWRevision, this.ModuleUnderTest.ModuleFWRevisionBuild));
            }
            else if(modelCheck.Contains("G7167-60201"))
            {
                // A board revision that is not an integer counts as 0.
                var boardrevNumber = int.TryParse(boardrev, out var tmpNumber) ? tmpNumber : 0;
                requiredFWMajor = 07;
                // For G7167-60201, revision 0 requires D.07.36 and any other revision requires
                // D.07.44.
                requiredFWMinor = boardrevNumber == 0 ? 36 : 44;

                errorMessage = string.Format(Strings.CERSSCTInsufficientFirmwareVersion, this.ModuleUnderTest.ModuleUniqueIdentifier, partnr, string.Format("D.{0:00}.{1:00}", requiredFWMajor, requiredFWMinor), string.Format("{0} {1}", this.ModuleUnderTest.ModuleFWRevision, this.ModuleUnderTest.ModuleFWRevisionBuild));
            }

            // Board revision "17" skips the firmware check whatever the installed version is.
            if(boardrev != "17" && !this.ModuleUnderTest.IsFWRevisionAtLeast(requiredFWMajor, requiredFWMinor))
            {
                this.TestResult.SET_COMMENT = errorMessage;
                this.TestStatus = TESTSTATUS.Done;
                return false;
            }

            // If 60201 with own cooler ok then set flag to true
            this.isCoolerThatRequiresWarmup = modelCheck.Contains("G7167-60201");

            // Only G7167-60201 coolers get the warmup and the extra superheat signal; both flags
            // are needed before DoStartCollectSignalData builds its signal list.
            this.hasSuperheatSignal = modelCheck.Contains("G7167-60201");

            return true;
        }

        /// <summary>
        /// Read cooler serial number.
        /// </summary>
        /// <returns>Serial number string or empty.</returns>
        private string ReadCoolerSerialNumber()
        {
            // read cooler serial number preferably from cooler device itself
            var replySerNo = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:SER?");
            // The cooler's own reply is preferred; the tag store is used only when THRM:SER? is
            // rejected.
            if(replySerNo.IsAcceptedCommand)
            {
                return replySerNo.Reply;
            }

            // fall back to the serial number stored in the tag
            replySerNo = this.Instrument.SendCommand(this.ModuleUnderTest, "TAG:GET? \"Cooler\", \"SN\"");
            if(replySerNo.IsAcceptedCommand)
            {
                // Expects at least four comma-separated fields and takes the fourth, trimming
                // spaces and double quotes.
                return replySerNo.Reply.Split(',')[3].Trim(' ', '\"');
            }

            return string.Empty;
        }

        /// <summary>
        /// Read cooler part number.
        /// </summary>
        /// <returns>Part number string or empty.</returns>
        private string ReadCoolerPartNumber()
        {
            // read cooler part number preferably from cooler device itself
            var replyPartNo = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:TYPE?");
            if(replyPartNo.IsAcceptedCommand)
            {
                return replyPartNo.Reply;
            }

            return string.Empty;
        }

        /// <summary>
        /// Read cooler board revision.
        /// </summary>
        /// <returns>Board revision string or empty.</returns>
        private string ReadCoolerRevision()
        {
            // read cooler board revision from cooler device
            var replyBoardRev = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:REV?");
            if(replyBoardRev.IsAcceptedCommand)
            {
                return replyBoardRev.Reply;
            }

            return string.Empty;
        }

        /// <summary>
        /// EventHandler for TestAutomation.Finished to deallocate resources used for data acquisition.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Stop acquisition
            this.DoStopCollectSignalData();

            // Releases any thread still blocked in DoWaitForEndOfDataAcquisition.
            if(this.waitForEndOfDataAcquisition != null)
            {
                this.waitForEndOfDataAcquisition.Set();
            }

            // Set cooler to 'power off'
            this.DoStopCooler();
            
            // Removes the event subscription made in TestAutomation_Started, relying on delegate
            // equality of target and method.
            this.Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(this.Instrument_OnEvent);
        }

        /// <summary>
        /// Checks if the quality of a given sensor signal is ok.
        /// </summary>
        /// <param name="scaledDataPoints">sensor data points.</param>
        /// <param name="minDataPointCount">count of minimum data points to analyse.</param>
        /// <returns>True if quality of signal is ok.</returns>
        private bool IsValidSensorSignal(double[] scaledDataPoints, int minDataPointCount)
        {
            // Too few points, or none, count as a valid signal, so a sensor is judged only once
            // minDataPointCount samples exist.
            if(scaledDataPoints == null || scaledDataPoints.Length == 0 || scaledDataPoints.Length < minDataPointCount)
            {
                return true;
            }

            // Takes the newest minDataPointCount samples; the signal is rejected if any of them is
            // below -40.
            var dataPoints = scaledDataPoints.Reverse().Take(minDataPointCount).ToArray();
            return dataPoints.All(y => -40.0 <= y);
        }

        /// <summary>
        /// EventHandler for signal data that come from the LC.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void Instrument_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            // Runs on the instrument's data thread; each batch belongs to one signal ID and is
            // appended to the matching trace of testData.
            var tmpData = (LCSignalData)e.Data;

            // Ignores data from other modules on the same instrument.
            if(tmpData.ModuleUniqueIdentifier == this.ModuleUnderTest.ModuleUniqueIdentifier)
            {
                switch(tmpData.SignalID)
                {
                    // 1: Acquire intended impulses of Tacho Evaporator Fan
                    case signalIdCoolerTachoEvaporatorFanMosquito:
                    case signalIdCoolerTachoEvaporatorFan:
                        tmpData.Scale = 1.0;
                        // Interval is multiplied by 0.001 so the x step is in seconds, the unit
                        // that IsEquilibrated and the axis ranges use; an Interval of 500 gives
                        // 0.5.
                        this.testData.Signals.TachoEvaporatorFan.TestXmlItem.SET_XSTEP(0, tmpData.Interval * 0.001);
                        this.testData.Signals.TachoEvaporatorFan.AddYValues(tmpData.ScaledDataPoints);
                        break;

                    // 2: Acquire intended impulses of Tacho Condenser Fan
                    case signalIdCoolerTachoCondenserFanMosquito:
                    case signalIdCoolerTachoCondenserFan:
                        tmpData.Scale = 1.0;
                        this.testData.Signals.TachoCondenserFan.TestXmlItem.SET_XSTEP(0, tmpData.Interval * 0.001);
                        this.testData.Signals.TachoCondenserFan.AddYValues(tmpData.ScaledDataPoints);
                        break;

                    // 3: Acquire Compressor Current
                    case signalIdCompressorCurrentMosquito:
                    case signalIdCompressorCurrent:
                        // This signal and the ones below use a scale of 1/1000, whereas the fan
                        // tachometer signals are taken unscaled.
                        tmpData.Scale = 1.0 / 1000.0;
                        this.testData.Signals.CompressorCurrent.TestXmlItem.SET_XSTEP(0, tmpData.Interval * 0.001);
                        this.testData.Signals.CompressorCurrent.AddYValues(tmpData.ScaledDataPoints);
                        break;

                    // 4: Heater Current
                    case signalIdHeaterCurrentMosquito:
                    case signalIdHeaterCurrent:
                        tmpData.Scale = 1.0 / 1000.0;
                        this.testData.Signals.HeaterCurrent.TestXmlItem.SET_XSTEP(0, tmpData.Interval * 0.001);
                        // Live heater data is stored only while the heater test runs and
                        // compressor current has already arrived; before that, samples go to
                        // heaterCurrentBuffer.
                        if(this.isHeaterTestRunning && this.testData.Signals.CompressorCurrent.YValues != null && this.testData.Signals.CompressorCurrent.YValues.Length > 0)
                        {
                            lock(this.heaterCurrentBuffer)
                            {
                                // The buffered samples are flushed only if the trace is still
                                // empty, so they land ahead of the first live batch and are
                                // written once.
                                if(this.heaterCurrentBuffer.Count > 0 && (this.testData.Signals.HeaterCurrent.YValues == null || this.testData.Signals.HeaterCurrent.YValues.Length == 0))
                                {
                                    this.testData.Signals.HeaterCurrent.AddYValues(this.heaterCurrentBuffer.ToArray());
                                    this.heaterCurrentBuffer.Clear();
                                }
                            }

                            this.testData.Signals.HeaterCurrent.AddYValues(tmpData.ScaledDataPoints);
                        }
                        else
                        {
                            this.heaterCurrentBuffer.AddRange(tmpData.ScaledDataPoints);
                        }

                        break;

                    // 5: Heater Voltage
                    case signalIdHeaterVoltageMosquito:
                    case signalIdHeaterVoltage:
                        tmpData.Scale = 1.0 / 1000.0;
                        this.testData.Signals.HeaterVoltage.TestXmlItem.SET_XSTEP(0, tmpData.Interval * 0.001);
                        // Same buffering rule as the heater current, using heaterVoltageBuffer.
                        if(this.isHeaterTestRunning && this.testData.Signals.CompressorCurrent.YValues != null && this.testData.Signals.CompressorCurrent.YValues.Length > 0)
                        {
                            lock(this.heaterVoltageBuffer)
                            {
                                if(this.heaterVoltageBuffer.Count > 0 && (this.testData.Signals.HeaterVoltage.YValues == null || this.testData.Signals.HeaterVoltage.YValues.Length == 0))
                                {
                                    this.testData.Signals.HeaterVoltage.AddYValues(this.heaterVoltageBuffer.ToArray());
                                    this.heaterVoltageBuffer.Clear();
                                }
                            }

                            this.testData.Signals.HeaterVoltage.AddYValues(tmpData.ScaledDataPoints);
                        }
                        else
                        {
                            this.heaterVoltageBuffer.AddRange(tmpData.ScaledDataPoints);
                        }

                        break;

                    // 6: Superheat
                    case signalIdEvaporatorSuperheatMosquito:
                    case signalIdEvaporatorSuperheat:
                        tmpData.Scale = 1.0 / 1000.0;
                        this.testData.Signals.EvaporatorSuperheatSensor.TestXmlItem.SET_XSTEP(0, tmpData.Interval * 0.001);
                        this.testData.Signals.EvaporatorSuperheatSensor.AddYValues(tmpData.ScaledDataPoints);

                        // Checks the newest 100 superheat samples; a value below -40 sets status
                        // Done with the superheat-sensor message, and data keeps arriving.
                        if (!this.IsValidSensorSignal(this.testData.Signals.EvaporatorSuperheatSensor.YValues, 100))
                        {
                            this.TestResult.SET_COMMENT = Strings.ChillerSCTSuperheatSensorMissingOrDefect + " " + Strings.ChillerSCTServiceManualHint;
                            this.TestStatus = TESTSTATUS.Done;
                        }

                        break;

                    // 7:  Condenser Temp
                    case signalIdCondensateMosquito:
                    case signalIdCondensate:
                        tmpData.Scale = 1.0 / 1000.0;
                        this.testData.Signals.CondenserTemp.TestXmlItem.SET_XSTEP(0, tmpData.Interval * 0.001);
                        this.testData.Signals.CondenserTemp.AddYValues(tmpData.ScaledDataPoints);
                        // Same check on the newest 100 condenser samples, with the
                        // condensate-sensor message.
                        if (!this.IsValidSensorSignal(this.testData.Signals.CondenserTemp.YValues, 100))
                        {
                            this.TestResult.SET_COMMENT = Strings.ChillerSCTCondensateSensorMissingOrDefect + " " + Strings.ChillerSCTServiceManualHint;
                            this.TestStatus = TESTSTATUS.Done;
                        }

                        break;

                    // 8:  PT1000 Temp
                    case signalIdTemperatureMosquito:
                    case signalIdTemperature:
                        // An empty batch only updates the x step; nothing is added and the phase
                        // logic is skipped.
                        if(tmpData.DataPoints.Count == 0)
                        {
                            this.testData.Signals.PT1000Temp.TestXmlItem.SET_XSTEP(0, tmpData.Interval * 0.001);
                            break;
                        }

                        // PT1000 values are scaled by hand from the raw DataPoints by 0.001, not
                        // through the Scale property.
                        var tmpDatapoints = new double[tmpData.DataPoints.Count];
                        for(var i = 0; i < tmpData.DataPoints.Count; i++)
                        {
                            tmpDatapoints[i] = tmpData.DataPoints[i] * 0.001;
                        }

                        // While this flag is set, each batch goes through the warmup logic or is
                        // added to the equilibration data, in that order of priority.
                        if(this.isEquilibrationPhase)
                        {
                            // The minimum count is the batch's own length, so any value below -40
                            // in this batch fails the sensor and leaves this batch unstored.
                            if (!this.IsValidSensorSignal(tmpData.ScaledDataPoints, tmpData.ScaledDataPoints.Length))
                            {
                                this.TestResult.SET_COMMENT = Strings.ChillerSCTSensorMissingOrDefect + " " + Strings.ChillerSCTServiceManualHint;
                                this.TestStatus = TESTSTATUS.Done;
                                break;
                            }

                            // The first batch after acquisition starts opens the warmup: it
                            // records the start time and adds the data and a marker, but the
                            // cooler is started on the next batch.
                            if(this.isStartCoolerForWarmupRequired && !this.isWarmupPhase)
                            {
                                this.warmupStartTime = DateTime.Now;
                                this.isWarmupPhase = true;
                                this.testData.Signals.PT1000Temp.AddYValues(tmpDatapoints);
                                this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTBeginWarmup, System.Drawing.Color.DarkSlateGray);
                                // The warmup branches break out of the switch early, so warmup
                                // data is added only here and never reaches the common AddYValues
                                // further down.
                                break;
                            }
                            else if(this.isWarmupPhase)
                            {
                                this.testData.Signals.PT1000Temp.AddYValues(tmpDatapoints);
                                // The cooler is started once, on the second warmup batch, because
                                // the flag is cleared right after.
                                if (this.isStartCoolerForWarmupRequired)
                                {
                                    this.DoStartCooler();
                                    this.isStartCoolerForWarmupRequired = false;
                                }

                                // After warmupMaxWaitTime (30 minutes) of warmup the test fails
                                // and the warmup event is set so that DoWaitForEquilibration
                                // returns.
                                if (DateTime.Now - this.warmupStartTime > TimeSpan.FromSeconds(this.warmupMaxWaitTime))
                                {
                                    this.TestResult.SET_COMMENT = Strings.ChillerSCTErrorStartConditionsNotReached;
                                    this.TestStatus = TESTSTATUS.Failed;
                                    this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTAbortWarmup, System.Drawing.Color.DarkSlateGray);
                                    this.waitForEndOfWarmUpPhase.Set();
                                    break;
                                }

                                // When the condenser reaches 35 °C or more, the cooler is switched
                                // off once, and the switch-off time marks that moment.
                                if(!this.IsWarmupRequired() && this.warmupCoolerSwitchOffTime == DateTime.MaxValue)
                                {
                                    this.DoStopCooler();
                                    this.warmupCoolerSwitchOffTime = DateTime.Now;
                                }
                                else if(this.warmupCoolerSwitchOffTime != DateTime.MaxValue && this.IsEvaporatorTemperatureOkForStart()) // START OF TEST START CONDITION
                                {
                                    // After the switch-off, the warmup ends as soon as the PT1000
                                    // is above 14 °C; the current trace length becomes the offset
                                    // for the measurement start index.
                                    this.isWarmupPhase = false;
                                    this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTEndWarmup, System.Drawing.Color.DarkSlateGray);
                                    this.warmUpPhaseEndIndex = this.testData.Signals.PT1000Temp.TestXmlItem.GetSignalDataY().Length;
                                    this.waitForEndOfWarmUpPhase.Set();
                                }

                                // The warmup ending does not carry this batch into equilibration;
                                // equilibration starts with the next batch.
                                break;
                            }
                            else
                            {
                                // equilibration phase reached
                                this.equilibrationValues.AddRange(tmpDatapoints);
                                // Uses the full equilibrationValues list, so 10 s worth of
                                // equilibration samples must exist before it can return true.
                                if (this.IsEquilibrated())
                                {
                                    // For example, a mean of 22.3 °C gives a difference of 12.3,
                                    // while a mean of 9 °C gives -1 and fails the test below.
                                    this.condenserTargetTemperatureDifference = pt1000TemperatureAtStart - 10;
                                    
                                    this.isEquilibrationPhase = false;
                                    // measurementStartTime is X_START plus the duration of the
                                    // equilibration samples; it is not read by the code shown
                                    // here.
                                    this.measurementStartTime = this.testData.Signals.PT1000Temp.TestXmlItem.X_START + (this.testData.Signals.PT1000Temp.TestXmlItem.X_STEP * this.equilibrationValues.Count);
                                    // The measurement starts right after the warmup data and the
                                    // equilibration samples; for example 600 warmup points plus 40
                                    // equilibration points gives index 640.
                                    this.measurementStartIndex = this.warmUpPhaseEndIndex + this.equilibrationValues.Count;
                                }
                            }
                        }

                        // In the batch where equilibration ends, the data is still added here, so
                        // the measurement can begin in the same batch.
                        this.testData.Signals.PT1000Temp.AddYValues(tmpDatapoints);
                        if(!this.isEquilibrationPhase)  // START OF MEASUREMENT PHASE
                        {
                            // Runs on every measurement batch; it may set the first checkpoint,
                            // pass the target window and signal the end of acquisition.
                            this.EvaluateTemperatureSignal();
                            // Only the first measurement batch sets the checkpoint, because later
                            // iterations see a value other than double.MaxValue and do nothing.
                            for(var i = 0; i < tmpDatapoints.Length; i++)
                            {
                                if(this.condenserTargetTemperatureCheckPoint1 == double.MaxValue)
                                {
                                    // An equilibrated mean of 10 °C or less fails the test before
                                    // any checkpoint is set.
                                    if(this.condenserTargetTemperatureDifference <= 0)
                                    {
                                        this.TestResult.SET_COMMENT = Strings.ChillerSCTErrorTemperatureTooLowToStartTheTest;
                                        this.TestStatus = TESTSTATUS.Failed;
                                        break;
                                    }
                                    
                                    this.condenserStartTemperature = tmpDatapoints[0]; // last pt1000 value before starting of cooldown
                                    // The checkpoint lies two thirds of the way from the 5 °C
                                    // upper limit to the start value: a start of 20 gives 5 + 15 ×
                                    // 0.667 = 15.0.
                                    this.condenserTargetTemperatureCheckPoint1 = this.limitStabilizedTemperatureMax + (this.condenserStartTemperature - this.limitStabilizedTemperatureMax) * this.condenserTargetTemperatureCheckPoint1Ratio;

                                    this.waitForTemperatureReached = true;
                                }
                            }
                            // The wait for the end of equilibration ends only once the first checkpoint
                            // is set (or the start failed), so DoStartCooler sees it.
                            this.waitForEndOfEquilibrationPhase.Set();

                        }

                        // After the measurement phase starts, every batch sets the equilibration
                        // event again; for an AutoResetEvent this only matters while a thread is
                        // waiting or the event is unsignaled.
                        break;
                    default:
                        // intentionally empty
                        break;
                }
            }
        }

        /// <summary>
        /// xValue defaults to NaN, which means "place the marker just after the last PT1000
        /// sample".
        /// </summary>
        private bool AddMarkerToPT1000TempSignal(string name, System.Drawing.Color color, double xValue=double.NaN)
        {
            // With no PT1000 data yet, no marker is added and false is returned; callers ignore
            // this result.
            var yValues = this.testData.Signals.PT1000Temp.TestXmlItem.GetSignalDataY();
            if(yValues == null || yValues.Length == 0)
            {
                return false;
            }

            if(double.IsNaN(xValue))
            {
                // For example, X_START 0, X_STEP 0.5 and 40 samples give x = 20.0.
                xValue = this.testData.Signals.PT1000Temp.TestXmlItem.X_START + (this.testData.Signals.PT1000Temp.TestXmlItem.X_STEP * yValues.Length);
            }

            this.testData.Signals.PT1000Temp.TestXmlItem.AddSignalMarkerX(name, xValue, color);
            return true;
        }

        /// <summary>
        /// Checks if thermostat is equilibrated by analyzing the PT1000 temperature signal.
        /// </summary>
        /// <returns>True if thermostat is equilibrated (last X seconds).</returns>
        private bool IsEquilibrated()
        {
            // Looks for 10 s with at most 0.5 °C peak-to-peak; on success the mean is stored both
            // as the start temperature and as a result value.
            if(this.IsEquilibrated(this.equilibrationValues.ToArray(), this.testData.Signals.PT1000Temp.TestXmlItem.X_STEP, 10, 0.5, out double meanvalue))
            {
                this.pt1000TemperatureAtStart = meanvalue;
                this.testData.ResultValues.PT1000Temperature.Value = meanvalue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if thermostat is equilibrated by analyzing the PT1000 temperature signal.
        /// </summary>
        /// <param name="temperatureValues">temperature signal</param>
        /// <param name="xStep">step for a single data point in seconds.</param>
        /// <param name="intervalSeconds">evaluated duration in seconds.</param>
        /// <param name="jitterMax">max jitter allowed for the temperature during the analyzed interval.</param>
        /// <param name="meanValue">mean value of the analyzed signal</param>
        /// <returns>True if thermostat is equilibrated (last X seconds).</returns>
        private bool IsEquilibrated(double[] temperatureValues, double xStep, int intervalSeconds, double jitterMax, out double meanValue)
        {
            // meanValue stays NaN whenever false is returned before the window is analysed.
            meanValue = double.NaN;

            if(temperatureValues == null)
            {
                return false;
            }

            // The window size in samples is intervalSeconds / xStep rounded to an integer: 10 s at
            // 0.5 s per sample gives 20 values.
            int numberOfTemperateValues = System.Convert.ToInt32(intervalSeconds / xStep);
            if(temperatureValues.Length < numberOfTemperateValues)
            {
                return false;
            }

            // Max and min over the last numberOfTemperateValues entries, from index Length-n to
            // Length-1; for example 21.9 and 21.5 give 0.4.
            double peakToPeak = Analysis.Math.MaxArray(temperatureValues, temperatureValues.Length - numberOfTemperateValues, temperatureValues.Length - 1) - Analysis.Math.MinArray(temperatureValues, temperatureValues.Length - numberOfTemperateValues, temperatureValues.Length - 1);

            meanValue = Analysis.Math.Mean(temperatureValues, temperatureValues.Length - numberOfTemperateValues, temperatureValues.Length - 1);

            // The mean is returned even when the jitter check fails; the result depends only on
            // peak-to-peak compared with jitterMax.
            return peakToPeak <= jitterMax;
        }

        /// <summary>
        /// Checks if the condenser temperature could reach the target temperature and is stable (PT1000 temp).
        /// </summary>
        /// <returns>True, if the condenser temperature could reach the target temperature and is stable.</returns>
        private bool IsTemperatureInTargetWindow()
        {
            // Once passed, the window result is latched, so later drifts of the temperature do not
            // undo it.
            if(this.isThirdTemperatureCheckpointPassed)
            {
                return true;
            }

            // There is nothing to check before equilibration has defined the measurement start.
            if(this.measurementStartIndex < 0)
            {
                return false;
            }

            var pt1000Data = this.testData.Signals.PT1000Temp.YValues;
            if(pt1000Data.Length == 0)
            {
                return false;
            }

            var xSteps = this.testData.Signals.PT1000Temp.TestXmlItem.X_STEP;


            double meanvalue;
            // The last limitMeasureWhileStabilizedDuration (60 s) of the whole trace must stay
            // within 0.5 °C peak-to-peak.
            if (!this.IsEquilibrated(pt1000Data, xSteps, this.limitMeasureWhileStabilizedDuration, this.limitTemperatureInTargetWindowJitterMax, out meanvalue))
            {
                return false;
            }

            // The time since the measurement start must reach 30 + 60 = 90 s: with 0.5 s steps, at
            // least 180 samples after measurementStartIndex.
            var dataCount = pt1000Data.Length;
            var cutoff = dataCount - this.measurementStartIndex;
            var timesinceEquilibration = (this.testData.Signals.PT1000Temp.TestXmlItem.X_STEP * cutoff);
            if(timesinceEquilibration < this.limitMeasureWhileStabilizedStart + this.limitMeasureWhileStabilizedDuration)
            {
                return false;
            }

            // Every sample in the last 60 s must lie between -2 and 5 °C; a single value outside
            // that range rejects the window.
            var dataCountToCheck = System.Convert.ToInt32(this.limitMeasureWhileStabilizedDuration / this.testData.Signals.PT1000Temp.TestXmlItem.X_STEP);
            for(var i = dataCount - dataCountToCheck; i < dataCount; i++)
            {
                if(pt1000Data[i] < this.limitStabilizedTemperatureMin || pt1000Data[i] > this.limitStabilizedTemperatureMax)
                {
                    return false;
                }
            }

            // The first time the window passes, two markers are added: one at the start of the 60
            // s window as the second checkpoint and one at the last sample as the third; these x
            // values do not include X_START.
            if(!this.isThirdTemperatureCheckpointPassed)
            {
                this.isThirdTemperatureCheckpointPassed = true;
                this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTPassedSecondTemperatureCheckpoint, System.Drawing.Color.DarkGreen, this.testData.Signals.PT1000Temp.TestXmlItem.X_STEP * (dataCount - dataCountToCheck));
                this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTPassedThirdTemperatureCheckpoint, System.Drawing.Color.DarkGreen, this.testData.Signals.PT1000Temp.TestXmlItem.X_STEP * (dataCount - 1));
            }
            return true;
        }

        /// <summary>
        /// Evaluates the PT1000 signal for creating the data trace shown on the testscreen.
        /// Sets the graph limit if the related checkpoint is passed for the first time.
        /// </summary>
        private void EvaluateTemperatureSignal()
        {
            // Only the data from the measurement start onward is analysed; before that, index 0
            // uses the whole trace.
            var index = 0;

            if(this.measurementStartIndex >= 0)
            {
                index = this.measurementStartIndex;
            }

            double[] pt1000Data = this.testData.Signals.PT1000Temp.YValues.Skip(index).ToArray();

            if(pt1000Data.Length == 0)
            {
                return;
            }

            // The target window is checked only after the first checkpoint has been passed.
            if(this.isFirstTemperatureCheckpointPassed && this.IsTemperatureInTargetWindow())
            {
                this.SetTestResult(SamplerEnhancedProcedureBase.InternalTestResult.Success);
                // Waits 20 s on an event that is never set, blocking the signal-data thread, then
                // releases DoWaitForEndOfDataAcquisition; this repeats for every later batch
                // because the window result is latched.
                var waitTest = new AutoResetEvent(false);
                waitTest.WaitOne(20000);
                this.waitForEndOfDataAcquisition.Set();
            }

            // X values for the analysed samples, starting at the x of measurementStartIndex and
            // spaced X_STEP apart.
            double[] dataValues = Agilent.LabDeviceToolkit.LC.Data.Convert.NewEquidistantDoubleArray(this.testData.Signals.PT1000Temp.TestXmlItem.X_START + (this.testData.Signals.PT1000Temp.TestXmlItem.X_STEP * index), this.testData.Signals.PT1000Temp.TestXmlItem.X_STEP, pt1000Data.Length);

            // Row 0 holds x values and row 1 temperatures; entries below equilibrationValues.Count
            // are left at zero by the loop.
            var pt1000Graph = new double[2, dataValues.Length];

            var movingAverageRange = 10;
            // 10-sample moving averages of the measurement data; the first 10 positions use the
            // raw values instead.
            var movingAverages = this.GetMovingAverages(pt1000Data, movingAverageRange);

            // The loop starts at equilibrationValues.Count, which counts positions inside the
            // measurement slice, so that many leading measurement samples are never graphed or
            // checked.
            for(int i = this.equilibrationValues.Count; i < dataValues.Length; i++)
            {
                pt1000Graph[0, i] = dataValues[i];
                if(i < movingAverageRange)
                {
                    pt1000Graph[1, i] = pt1000Data[i];
                }
                else
                {
                    pt1000Graph[1, i] = movingAverages[i];

                    // The first checkpoint passes once the smoothed temperature drops below
                    // condenserTargetTemperatureCheckPoint1; the marker is placed at that sample's
                    // x and the test is not repeated afterward.
                    if(this.waitForTemperatureReached)
                    {
                        if(this.condenserTargetTemperatureCheckPoint1 != double.MaxValue)
                        {
                            if(this.condenserTargetTemperatureCheckPoint1 > movingAverages[i])
                            {
                                this.waitForTemperatureReached = false;
                                this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTPassedFirstTemperatureCheckpoint, System.Drawing.Color.DarkGreen, dataValues[i]);
                                this.isFirstTemperatureCheckpointPassed = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds averages with a ring buffer of data/period values kept as decimal, which limits
        /// rounding in the sums.
        /// </summary>
        private double[] GetMovingAverages(double[] data, int period)
        {
            var queue = new decimal[period];
            var averages = new double[data.Length];
            var index = 0;

            for(var k = 0; k < data.Length; k++)
            {
                decimal sum = 0.0M;
                // Each sample is divided by period before it is stored, so the sum of the slots is
                // already the average.
                queue[index] = (decimal)data[k] / (decimal)period;

                // For k < period, only slots 0..k-1 are summed, so the result is data[0..k-1]
                // divided by period; from k = period on, all slots are summed, for example k=10
                // with period 10 gives (data[1]+…+data[10])/10.
                for(var l = 0; l < System.Math.Min(k, period); l++)
                {
                    sum += queue[l];
                }

                averages[k] = (double)sum;
                // Index wraps to 0 after period slots, so the oldest value is overwritten next.
                index = (index + 1) % period;
            }

            return averages;
        }

        /// <summary>
        /// Initialize procedure.
        /// </summary>
        public void DoInitializeProcedure()
        {
            // initialize cooler
            this.DoStopCooler();

            // initialize heater
            this.DoStopHeater();

            // The simulator is set to 25 °C so that it starts from a warm state.
            if(this.ModuleUnderTest.IsSimulator)
            {
                this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:TEMP 25.0");
            }

            // initialize temperature limits
            this.condenserStartTemperature = double.MinValue;
            // Resets the checkpoint and warmup sentinels so that a new run starts with unset
            // limits.
            this.condenserTargetTemperatureCheckPoint1 = double.MaxValue;
            this.warmupCoolerSwitchOffTime = DateTime.MaxValue;

            // initialize signal acquisition timeout
            this.signalWaitTime = System.Convert.ToInt32(this.settings.GetSettingValue("MaximumTestDuration", 600));

            // Coolers whose part number contains 20448 keep the base time; G7167-60201 multiplies
            // it by the ArktosMaximumTestDurationFactor setting (default 2) and all others by the
            // NonChillerMaximumTestDurationFactor setting (default 1.5).
            try
            {
                if(!this.testData.ResultValues.CoolerPartNumber.ValueStrLocalized.Contains("20448"))
                {
                    if(this.testData.ResultValues.CoolerPartNumber.ValueStrLocalized.ToUpper().Contains("G7167-60201"))
                    {
                        var arktosMaxTestDurationFactor = System.Convert.ToDouble(this.settings.GetSettingValue("ArktosMaximumTestDurationFactor", 2f));
                        // For example, 600 s × 2.0 = 1200 s; the cast truncates any fraction.
                        this.signalWaitTime = (int)(arktosMaxTestDurationFactor * this.signalWaitTime);
                    }
                    else
                    {
                        var otherMaxTestDurationFactor = System.Convert.ToDouble(this.settings.GetSettingValue("NonChillerMaximumTestDurationFactor", 1.5f));
                        this.signalWaitTime = (int)(otherMaxTestDurationFactor * this.signalWaitTime);
                    }
                }
            }
            catch
            {
            }

            // A pending warmup adds 300 s: 1200 becomes 1500.
            this.signalWaitTime += this.isStartCoolerForWarmupRequired ? 300 : 0;

            this.testData.ResultValues.MaxTestDuration.Value = this.signalWaitTime;
        }

        /// <summary>
        /// Waits for end of warmup and equilibration phase.
        /// </summary>
        public void DoWaitForEquilibration()
        {
            if(this.isStartCoolerForWarmupRequired)
            {
                // Waits at most warmupMaxWaitTime seconds for the signal handler to end or abort
                // the warmup; a timeout or a Failed status returns without waiting for
                // equilibration and without changing the status.
                if(!this.waitForEndOfWarmUpPhase.WaitOne(this.warmupMaxWaitTime * 1000) || this.TestStatus == TESTSTATUS.Failed)
                {
                    return;
                }
            }

            // Reset discards the constructor's signaled state, so the wait below lasts until the
            // handler signals the measurement start, for at most 6 minutes.
            this.waitForEndOfEquilibrationPhase.Reset();
            if(!this.waitForEndOfEquilibrationPhase.WaitOne(this.equilibrationMaxWaitTime * 1000))
            {
                this.TestResult.SET_COMMENT = Strings.StatusTimeout;
                this.TestStatus = TESTSTATUS.Failed;
            }
        }

        /// <summary>
        /// Starts the cooler.
        /// </summary>
        public void DoStartCooler()
        {
            // Outside the warmup, the first checkpoint must already be set; otherwise the test is
            // marked Failed, but the commands below are still sent.
            if(!this.isWarmupPhase && this.condenserTargetTemperatureCheckPoint1 == double.MaxValue)
            {
                this.TestResult.SET_COMMENT = Strings.ChillerSCTInvalidTargetTemp;
                this.TestStatus = TESTSTATUS.Failed;
            }

            // we do not wait for the setting of temperature and output state to avoid that we pass target temperature during wait
            var replySetTemp = this.Instrument.SendCommand(this.ModuleUnderTest, string.Format(CultureInfo.InvariantCulture, "THRM:TEMP {0:0.00}", (this.ModuleUnderTest.IsSimulator && this.isWarmupPhase) ? 14.0 : 4.0));
            // The target is 4 °C, except for the simulator during the warmup, where it is 14 °C.
            if(!replySetTemp.IsAcceptedCommand)
            {
                this.TestResult.SET_COMMENT = string.Format(Strings.ChillerSCTErrorSettingTargetTemp, replySetTemp.CodeDescriptionLocalized);
                this.TestStatus = TESTSTATUS.Failed;
            }
            else
            {
                // Power is switched on only if the target temperature was accepted.
                replySetTemp = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:PWR 1");
                if(!replySetTemp.IsAcceptedCommand)
                {
                    this.TestResult.SET_COMMENT = string.Format(Strings.ChillerSCTErrorSwitchOnCooler, replySetTemp.CodeDescriptionLocalized);
                    this.TestStatus = TESTSTATUS.Failed;
                }
                else
                {
                    // The marker text depends on whether the cooler is being started for the
                    // warmup or for the cooldown.
                    if(this.isWarmupPhase)
                    {
                        this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTSwitchedCoolerOnForWarmup, System.Drawing.Color.DarkSlateBlue);
                    }
                    else
                    {
                        this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTSwitchedCoolerOn, System.Drawing.Color.DarkSlateBlue);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the cooler.
        /// </summary>
        public void DoStopCooler()
        {
            // Null-checked because it is also called from TestAutomation_Finished, which can run
            // after a failed setup.
            if(this.Instrument != null && this.ModuleUnderTest != null)
            {
                var replyPowerOffCooler = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:PWR 0");
                // A marker is added only for switch-offs during the warmup; the final power-off
                // adds no marker.
                if(replyPowerOffCooler.IsAcceptedCommand && this.isWarmupPhase)
                {
                    this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTSwitchedCoolerOffAfterWarmup, System.Drawing.Color.DarkSlateBlue);
                }
            }
        }

        /// <summary>
        /// Turns heater off.
        /// </summary>
        public void DoStopHeater()
        {
            // disconnect controllers to avoid locking of module under test
            using(new DisconnectControllers(this))
            {
                // Switches custom heater control off, sets the heater voltage to 0 and switches
                // control back on, all in one command string.
                if(this.Instrument != null && this.ModuleUnderTest != null)
                {
                    // switch off heater, just in case
                    var replyHeaterOff = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:HCTRL 0;THRM:HVLT 0;THRM:HCTRL 1");
                }
            }
        }

        /// <summary>
        /// Starts Acquisition.
        /// </summary>
        public void DoStartCollectSignalData()
        {
            // The handler is subscribed before the channel opens, so DoStopCollectSignalData can
            // always remove it.
            this.Instrument.OnSignalData += new System.EventHandler<ComponentDataEventArgs>(this.Instrument_OnSignalData);

            // 1. Open CU: RDSIGMON
            if(this.Instrument.OpenChannel(this.ModuleUnderTest, "RDSIGMON"))
            {
                // Marks the channel as open, which DoWaitForEndOfDataAcquisition,
                // DoPerformHeaterTest and DoStopCollectSignalData test before acting.
                this.isRDSigMonCUOpened = true;

                var signalIds = string.Empty;

                // Mosquito modules use different signal IDs
                if(this.ModuleUnderTest.ModuleType.Contains("7129") || this.ModuleUnderTest.ModuleType.Contains("7157"))
                {
                    // Heater IDs come first when enabled and the superheat ID last when present:
                    // for a standard module without either the list is "5101,5114,5106,5103,5104",
                    // and with the heater it starts with "5127,5128,".
                    signalIds = this.doPerformHeaterTest ? string.Format("{0},{1},", signalIdHeaterCurrentMosquito, signalIdHeaterVoltageMosquito) : string.Empty;
                    signalIds = signalIds + string.Format("{0},{1},{2},{3},{4}", signalIdTemperatureMosquito, signalIdCondensateMosquito, signalIdCompressorCurrentMosquito, signalIdCoolerTachoEvaporatorFanMosquito, signalIdCoolerTachoCondenserFanMosquito);
                    signalIds = signalIds + (this.hasSuperheatSignal ? string.Format(",{0}", signalIdEvaporatorSuperheatMosquito) : string.Empty);
                }
                else
                {
                    signalIds = this.doPerformHeaterTest ? string.Format("{0},{1},", signalIdHeaterCurrent, signalIdHeaterVoltage) : string.Empty;
                    signalIds = signalIds + string.Format("{0},{1},{2},{3},{4}", signalIdTemperature, signalIdCondensate, signalIdCompressorCurrent, signalIdCoolerTachoEvaporatorFan, signalIdCoolerTachoCondenserFan);
                    signalIds = signalIds + (this.hasSuperheatSignal ? string.Format(",{0}", signalIdEvaporatorSuperheat) : string.Empty);
                }                

                // 2. Open signals relevant to cooler and heater
                var reply1 = this.Instrument.SendCommand(this.ModuleUnderTest, string.Format("RAWD:CSIGMON:SET {0}", signalIds));

                // A rejected signal selection records the failure, but the graph setup and the
                // acquisition start are still carried out.
                if(!reply1.IsAcceptedCommand)
                {
                    this.TestResult.SET_COMMENT = string.IsNullOrEmpty(reply1.CodeDescriptionLocalized)
                                                        ? Strings.ChillerSCTErrorCouldNotInitializeSignals
                                                        : string.Format(Strings.ChillerSCTErrorCouldNotInitializeSignalsWithErrorMessage, reply1.CodeDescriptionLocalized, reply1.Code);

                    this.TestStatus = TESTSTATUS.Failed;
                }

                // Every graph x axis is set to run from 0 to the maximum test duration in seconds.
                this.testData.Signals.PT1000Temp.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0, this.signalWaitTime);
                this.testData.Signals.CondenserTemp.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0, this.signalWaitTime);
                if(this.hasSuperheatSignal)
                {
                    this.testData.Signals.EvaporatorSuperheatSensor.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0, this.signalWaitTime);
                }
                
                this.testData.Signals.CompressorCurrent.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0, this.signalWaitTime);
                this.testData.Signals.TachoEvaporatorFan.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0, this.signalWaitTime);
                this.testData.Signals.TachoCondenserFan.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0, this.signalWaitTime);
                if(this.doPerformHeaterTest)
                {
                    this.testData.Signals.HeaterCurrent.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0, this.signalWaitTime);
                    this.testData.Signals.HeaterVoltage.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0, this.signalWaitTime);
                }

                // 3. Start signal acquisition
                var reply2 = this.Instrument.SendCommand(this.ModuleUnderTest, "RAWD:SIGMON 1");
                // A rejected start reports the same message text as a rejected signal selection.
                if(!reply2.IsAcceptedCommand)
                {
                    this.TestResult.SET_COMMENT = string.IsNullOrEmpty(reply2.CodeDescriptionLocalized)
                                                        ? Strings.ChillerSCTErrorCouldNotInitializeSignals
                                                        : string.Format(Strings.ChillerSCTErrorCouldNotInitializeSignalsWithErrorMessage, reply2.CodeDescriptionLocalized, reply2.Code);

                    this.TestStatus = TESTSTATUS.Failed;
                }
            }
            else
            {
                this.TestResult.SET_COMMENT = Strings.ChillerSCTErrorCouldNotInitializeSignals;
                this.TestStatus = TESTSTATUS.Failed;
            }
        }

        /// <summary>
        /// Waits for end of signal data acquisition.
        /// </summary>
        public void DoWaitForEndOfDataAcquisition()
        {
            // Waits only if acquisition actually started and the test has not failed or been
            // aborted; otherwise it returns at once.
            if(this.isRDSigMonCUOpened && this.TestStatus != TESTSTATUS.Failed && this.TestStatus != TESTSTATUS.AbortedbyUser)
            {
                // Reset drops any earlier signal, so only EvaluateTemperatureSignal,
                // TestAutomation_Finished or the signalWaitTime timeout end the wait.
                this.waitForEndOfDataAcquisition.Reset();
                this.waitForEndOfDataAcquisition.WaitOne(this.signalWaitTime * 1000);
            }
        }

        /// <summary>
        /// Performs the heater test.
        /// </summary>
        public void DoPerformHeaterTest()
        {
            // Does nothing without the heated option; the heater test also needs an open channel,
            // no failure or abort, and a passed third checkpoint.
            if(!this.doPerformHeaterTest)
            {
            }
            else if(this.isRDSigMonCUOpened && this.TestStatus != TESTSTATUS.Failed && this.TestStatus != TESTSTATUS.AbortedbyUser && this.isThirdTemperatureCheckpointPassed)
            {
                // From here on, heater samples are stored live and the buffered samples are
                // flushed into the traces.
                this.isHeaterTestRunning = true;

                // wait for supply voltage to stabilize before getting supply voltage and current values of heater
                var wait = new AutoResetEvent(false);
                // Blocks for 6 s on an event that is never set.
                wait.WaitOne(6000);

                // read the state of the heater
                var replyHeaterState = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:HCTRL?");
                if(!replyHeaterState.IsAcceptedCommand)
                {
                    this.TestResult.SET_COMMENT = string.Format(Strings.ErrorInstrumentReply, string.Format("{0} (EE {1})", replyHeaterState.CodeDescriptionLocalized, replyHeaterState.Code));
                    this.TestStatus = TESTSTATUS.Done;
                    this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTCheckHeatingUnitFailed, System.Drawing.Color.Red);
                }
                else
                {
                    // The original heater control state is read here.
                    var heaterState = replyHeaterState.Reply;

                    // disconnect controllers to avoid locking of module under test
                    using(new DisconnectControllers(this))
                    {
                        // switch off custom heater control
                        replyHeaterState = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:HCTRL 0");
                        // Each failing command below sets status Done with the instrument's error
                        // description and code.
                        if(!replyHeaterState.IsAcceptedCommand)
                        {
                            this.TestResult.SET_COMMENT = string.Format(Strings.ErrorInstrumentReply, string.Format("{0} (EE {1})", replyHeaterState.CodeDescriptionLocalized, replyHeaterState.Code));
                            this.TestStatus = TESTSTATUS.Done;
                        }
                        else
                        {
                            // read heater voltage
                            var replyHeaterVoltage = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:HVLT?");
                            if(!replyHeaterVoltage.IsAcceptedCommand)
                            {
                                this.TestResult.SET_COMMENT = string.Format(Strings.ErrorInstrumentReply, string.Format("{0} (EE {1})", replyHeaterVoltage.CodeDescriptionLocalized, replyHeaterVoltage.Code));
                                this.TestStatus = TESTSTATUS.Done;
                            }
                            else
                            {
                                // The original heater voltage is read here.
                                var heaterVoltage = replyHeaterVoltage.Reply;

                                // set heater voltage to 100%
                                replyHeaterVoltage = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:HVLT 100");
                                if(!replyHeaterVoltage.IsAcceptedCommand)
                                {
                                    this.TestResult.SET_COMMENT = string.Format(Strings.ErrorInstrumentReply, string.Format("{0} (EE {1})", replyHeaterVoltage.CodeDescriptionLocalized, replyHeaterVoltage.Code));
                                    this.TestStatus = TESTSTATUS.Done;
                                }
                                else
                                {
                                    this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTSwitchedHeaterOn, System.Drawing.Color.DarkSlateBlue);

                                    // wait before reading the heater resistance
                                    wait.Reset();
                                    // Blocks for 20 s while the heater runs at 100% before the
                                    // resistance is read.
                                    wait.WaitOne(20000);

                                    // get heater resistance
                                    replyHeaterVoltage = this.Instrument.SendCommand(this.ModuleUnderTest, "THRM:HTESTR?");

                                    var heatingResistor = double.MinValue;
                                    // The reply must be accepted and parse as an invariant-culture
                                    // number; otherwise the read is reported as failed.
                                    if(replyHeaterVoltage.IsAcceptedCommand && double.TryParse(replyHeaterVoltage.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out heatingResistor))
                                    {
                                        heatingResistor = System.Math.Round(heatingResistor, 2);
                                        // The limit is attached to the result before the value is
                                        // set, and the limit is made visible in the report.
                                        this.SetResultValueLimit(this.testData.ResultValues.HeaterResistance, this.testData.Limits.HeaterResistance);
                                        this.testData.ResultValues.HeaterResistance.Value = heatingResistor;
                                        this.testData.Limits.HeaterResistance.Visible = true;

                                        // A resistance outside the limit marks the result invalid
                                        // and sets status Done.
                                        if(!this.testData.Limits.HeaterResistance.CompareTo(heatingResistor))
                                        {
                                            this.testData.ResultValues.HeaterResistance.IsValid = false;
                                            this.TestResult.SET_COMMENT = Strings.ChillerSCTHeatingUnitTestFailed;
                                            this.TestStatus = TESTSTATUS.Done;
                                        }
                                    }
                                    else
                                    {
                                        this.TestResult.SET_COMMENT = Strings.ChillerSCTErrorReadHeaterResistance + Environment.NewLine + replyHeaterVoltage.CodeDescriptionLocalized;
                                        this.TestStatus = TESTSTATUS.Done;
                                    }
                                }

                                // The marker is chosen by the current status, so a status of Done
                                // set by any earlier step also selects the failed marker.
                                if(this.TestStatus == TESTSTATUS.Done)
                                {
                                    this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTCheckHeatingUnitFailed, System.Drawing.Color.Red);
                                }
                                else
                                {
                                    this.AddMarkerToPT1000TempSignal(Strings.ChillerSCTCheckHeatingUnitPassed, System.Drawing.Color.DarkGreen);
                                }

                                // reset heater voltage
                                heaterVoltage = "0";
                                // The voltage read earlier is replaced by "0", so the heater is
                                // left at 0 V here whatever its earlier value was.
                                replyHeaterVoltage = this.Instrument.SendCommand(this.ModuleUnderTest, string.Format("THRM:HVLT {0}", heaterVoltage));
                            }

                            // switch custom heater control back on
                            heaterState = "1";
                            // Likewise the saved state is replaced by "1", so custom heater
                            // control is switched on here whatever it was before.
                            replyHeaterState = this.Instrument.SendCommand(this.ModuleUnderTest, string.Format("THRM:HCTRL {0}", heaterState));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops Acquisition.
        /// </summary>
        public void DoStopCollectSignalData()
        {
            // The flag is cleared first, so a second call, for example from
            // TestAutomation_Finished, does not send the stop commands again.
            if(this.isRDSigMonCUOpened)
            {
                this.isRDSigMonCUOpened = false;
                this.Instrument.SendCommand(this.ModuleUnderTest, "RAWD:SIGMON 0");
                this.Instrument.CloseChannel(this.ModuleUnderTest, "RDSIGMON");
            }

            // Unsubscribed even if the channel never opened, matching the unconditional subscribe
            // in DoStartCollectSignalData.
            this.Instrument.OnSignalData -= new System.EventHandler<ComponentDataEventArgs>(this.Instrument_OnSignalData);
        }

        /// <summary>
        /// Evaluate the PT1000 signal and set the test status.
        /// </summary>
        public void DoEvaluate()
        {
            // Passes only when the first checkpoint was passed with waitForTemperatureReached
            // cleared and the third checkpoint was passed as well; every other combination sets
            // Done with the target-not-reached comment.
            if(!(!this.waitForTemperatureReached && this.isFirstTemperatureCheckpointPassed) || this.isFirstTemperatureCheckpointPassed && !this.isThirdTemperatureCheckpointPassed)
            {
                this.TestResult.SET_COMMENT = Strings.ChillerSCTErrorTargetTempNotReached;
                this.TestStatus = TESTSTATUS.Done;
            }
            else
            {
                this.TestStatus = TESTSTATUS.Passed;
            }
        }
        /// <summary>
        /// Dispose object in defined state.
        /// </summary>
        private class DisconnectControllers : IDisposable
        {
            /// <summary>
            /// Used in a using block so that the command sent in the constructor is matched by the
            /// one in Dispose, even if the body throws.
            /// </summary>
            private ChillerSimpleCooldownTest test;

            /// <summary>
            /// Sends THRM:DC 1 on creation; any exception is swallowed, so the body runs even if
            /// the command fails.
            /// </summary>
            public DisconnectControllers(ChillerSimpleCooldownTest test)
            {
                this.test = test;
                if(this.test.Instrument != null && this.test.ModuleUnderTest != null)
                {
                    try
                    {
                        this.test.Instrument.SendCommand(this.test.ModuleUnderTest, "THRM:DC 1");
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Sends THRM:DC 0 when the using block ends, again ignoring exceptions and skipping
            /// the command when the instrument or module is null.
            /// </summary>
            public void Dispose()
            {
                if(this.test.Instrument != null && this.test.ModuleUnderTest != null)
                {
                    try
                    {
                        this.test.Instrument.SendCommand(this.test.ModuleUnderTest, "THRM:DC 0");
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
