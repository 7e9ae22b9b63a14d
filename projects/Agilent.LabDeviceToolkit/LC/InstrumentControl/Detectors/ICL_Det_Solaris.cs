using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.DataObjects;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Exceptions;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Events;
using Agilent.LabDeviceToolkit.IO;
using Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.Exceptions;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
    [ReflectionModule2ClassMapping("[GK]7123.*")]
    public class ICL_Det_Solaris : ICL_BaseDevice
    {
        private static readonly Regex factoryCalReplyParseRegex = new Regex(@"'[^']*'|[^,]+");

        private static ICL_FWRevision minFWRevisionFilterPositionEventParameter = new ICL_FWRevision(7, 45, null, 4);

        #region Constants

        private const string validSignals = "ABCDE";
        private const int EVENT_BLDC_DEBUG = 30333;
        private const int EVENT_OFIL_LB_ALIGN_DONE = 30030;
        private const int ERROR_OFIL_LIGHT_BARRIER_MISSING = 30031;
        private const int EVENT_OFIL_ALIGN_DONE = 30032;
        private const int ERROR_OFIL_LB_ALIGN_ERROR = 30033;
        private const int ERROR_OFIL_CFG_ERROR = 30034;
        private const int EVENT_OFIL_MOVE_DONE = 30035;
        private const int ERROR_OFIL_CHECK_LB_ALIGN_ERROR = 30036;
        private const int EVENT_OFIL_LB_ALIGN_VALID = 30037;
        private const int ERROR_OFIL_CHECK_OPTICAL_ALIGN_ERROR = 30038;
        private const int EVENT_OFIL_OPTICAL_ALIGN_VALID = 30039;
        private const int EVENT_GRAT_STEP = 30002;
        private const int EVENT_GRAT_SET = 30003;
        private const int EVENT_SCAN_VELO = 30004;
        private const int EVENT_SCAN_SELECT_STEP = 30040;
        private const int EVENT_TEST_SEL = 30090;
        internal const int MIN_INTENSITY_EX_ZERO_ORDER_REF_LOW_GAIN = 500000;
        internal const double MIN_COUNTS_RATIO_EX_ZERO_ORDER_REF_LOW_GAIN_TO_DARK = 1.5;
        private const int OFIL_EndoderSteps360 = 3200;

        public const int NRDY_FLD_INIT = 8;
        public const int NRDY_PREPARE = 9;
        public const int NRDY_LAMP_ON_REQUIRED = 10;
        public const int NRDY_LAMP_WARMUP = 11;
        public const int NRDY_OVERFLOW_DETECTED = 12;
        public const int NRDY_NO_WL_CALIBRATION = 13;
        public const int NRDY_LAMP_NOT_REGISTERED = 14;
        public const int NRDY_LAMPDOOR_OPEN = 15;
        public const int NRDY_CELL_MISSING = 16;
        public const int NRDY_OFIL_CFG_MISSING = 17;
        public const int NRDY_DARK_MISSING = 18;
        public const int NRDY_CELL_DATA_INVALID = 19;
        public const int NRDY_OFIL_INIT_NOT_DONE = 20;
        public const int NRDY_FLD_SELF_TEST_RUNNING = 21;
        public const int NRDY_OFIL_ALIGN_RUNNING = 22;

        internal const int SAMPLE_RAW_ADC_OVERRUN_VALUE = 47144;

        private const int SECOND_ORDER_AUTOMATIC_DEFAULT_WAVELENGTH_NM = 340;

        public const int EncoderSteps360 = 1843200;

        private const int ScanSignalId_Sample = 0;
        private const int ScanSignalId_Reference = 1;
        private const int ScanSignalId_DbgSampleAdc = 2;
        private const int ScanSignalId_3DSample = 5;
        private const int ScanSignalId_3DReference = 6;

        private const int VELOSCAN_NM_TRIM_POINTS = 10;
        private const int VELOSCAN_STEP_TRIM_POINTS = 1;

        #endregion Constants

        #region Constructor

        internal ICL_Det_Solaris(IO.IIxteVexDevDrv devDrv, IO.LC1100Module mod) : base(devDrv, mod)
        {
            Lamp_Info = CreateLampInfoObservable();
            OpticalFilter_Position = CreateOpticalFilterPositionObservable();
        }

        #endregion Constructor

        #region Master Mode

        public IObservable<MasterMode> Mode =>
            ObserveMethodParameterValue<int>("ACQM")
            .Select(v => (MasterMode)v);
        
        /// <summary>
        /// Sets the master mode of the detector. 
        /// Note: Eval and Scan3D modes cannot be set using this method use <see cref="EnterEvalMode"/> if you want to enter Eval mode.
        /// </summary>
        /// <param name="masterMode"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task SetMasterModeAsync(MasterMode masterMode, CancellationToken cancellationToken = default)
        {
            // Eval and Scan3D cannot be set through ACQM directly. Eval has its own enter and
            // leave commands.
            if (masterMode is MasterMode.Eval or MasterMode.Scan3D)
            {
                throw new InvalidOperationException(
                    "Cannot set MasterMode to Eval or Scan3D using this method. " +
                    "Use EnterEvalMode() for Eval mode.");
            }

            await SendCommandAsync($"ACQM {(int)masterMode}", cancellationToken);
        }

        public async Task<IDisposable> EnterEvalMode()
        {
            await SendCommandAsync($"ACQM:EVAL 1");
            // The returned disposable sends ACQM:EVAL 0 without awaiting it. Dispose returns
            // before the mode is left, and errors are dropped.
            return Disposable.Create(async () =>
            {
                try
                {
                    await SendCommandAsync($"ACQM:EVAL 0");
                }
                catch (Exception)
                {
                    //Who cares?
                }
            });
        }

        #endregion Master Mode

        #region Photomultiplier

        public IObservable<PmtGain> PhotomultiplierGain =>
            ObserveMethodParameterValue<int>("PMT")
            .Select(v => (PmtGain)v);

        public Task SetPhotomultiplierGainAsync(PmtGain pmt) => 
            SendCommandAsync($"PMT {(int)pmt}");

        #endregion Photomultiplier

        #region RefGain


        public Task SetRefGainAsync(RefGain refGain) =>
            SendCommandAsync($"REF:GAIN {(int)refGain}");

        #endregion RefGain

        #region Helper Methods


        private void ValidateWlOrSteps(int wlOrSteps, bool isInSteps, string parameterName)
        {
            if (isInSteps)
            {
                if (wlOrSteps < 0 || wlOrSteps > EncoderSteps360)
                {
                    throw new ArgumentOutOfRangeException(parameterName, $"Wavelength steps must be between 0 and {EncoderSteps360}.");
                }
            }
            else
            {
                if (wlOrSteps < 200 || wlOrSteps > 1200)
                {
                    throw new ArgumentOutOfRangeException(parameterName, "Wavelength must be between 200 and 1200 nm.");
                }
            }
        }

        private char ValidateSignal(char signal)
        {
            // Signal letters are matched without regard to case. The upper-case letter is
            // returned.
            signal = char.ToUpperInvariant(signal);
            if (!validSignals.Contains(signal))
            {
                throw new ArgumentOutOfRangeException(nameof(signal),
                    $"Signal must be one of {string.Join(", ", validSignals.Reverse().Skip(1).Reverse())} or {validSignals.Last()}");
            }
            return signal;
        }

        #endregion Helper Methods

        #region Simulation

        private static bool TryParseWavelength(string input, out int ex, out int em)
        {
            ex = em = 0;
            if (string.IsNullOrWhiteSpace(input)) return false;
            // Empty fields are dropped before counting, so "1,,2" parses as two values.
            var parts = input.Split(',').Where(e => !string.IsNullOrEmpty(e)).ToArray();
            if (parts.Length != 2) return false;
            return int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out ex) &&
            int.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out em);
        }

        #endregion Simulation

        #region SimpleCommands

        public override bool SwitchOn()
        {
            SendCommand("LAMP 1");
            return base.SwitchOn();
        }
        public override bool SwitchOff()
        {
            SendCommand("LAMP 0");
            return base.SwitchOff();
        }

        #endregion

        # region Cell Commands

        public async Task<CellInfo?> Cell_GetInfoAsync()
        {
            var replyString = await SendCommandAsync("CELL:INFO?");
            return CellInfo.FromJsonString(replyString.Reply.Trim(['\'']));
        }

        public async Task<IEnumerable<(int cellType, string serialNumber)>> Cell_GetRegistryAsync()
        {
            var result = new List<(int cellType, string serialNumber)>();

            var replyString = await SendCommandAsync("LIST 'CELL:REG'");

            LCListData reply = replyString.AdditionalLabDeviceData as LCListData ??
                throw new ICLException("Unexpected data type returned from LIST 'CELL:REG'");

            var strs = reply.Data.FirstOrDefault()?.Values?.ToArray() ?? throw new ICLException("No data returned from LIST 'CELL:REG'");
            if (strs.Length < 1)
            {
                throw new ICLException("Unexpected number of data items returned from LIST 'CELL:REG' expected at least 1");
            }

            // The first entry of the list is skipped as a header. Rows with an empty serial are
            // omitted, and a malformed row throws.
            var dataLines = strs.Skip(1);
            foreach (var line in dataLines)
            {
                var parts = line.Split(',');
                if (parts.Length != 2)
                {
                    throw new ICLException("Unexpected cell format returned from LIST 'CELL:REG'");
                }
                if (!int.TryParse(parts[0].Trim(), out int cellType))
                {
                    throw new ICLException("Unexpected cell ID format returned from LIST 'CELL:REG'");
                }
                var serial = parts[1].Trim();
                if (!string.IsNullOrEmpty(serial))
                {
                    result.Add((cellType, serial));
                }
            }

            return result;
        }

        /// <summary>
        /// *State-Machine*, To execute, STM state Analysis and Run must both be defined states and ready for operation.
        /// </summary>
        /// <param name="cancellationToken"></param>
        public async Task<CoarseCalibrationResult?> Calibration_CoarseAsync(CancellationToken cancellationToken = default)
        {
            // The lamp must be on and not-ready bit 13 may be set, since no wavelength calibration
            // exists yet. The existing calibration is erased below before scanning.
            await EnsureLampOn();
            EnsureReady(NRDY_NO_WL_CALIBRATION);


            var result = new CoarseCalibrationResult();

            // The Analysis state machine is forced into state 111 with ABRT if needed. Both
            // Analysis 111 and Run 103 are required before the grating scans.
            await SendCommandIfNotInStateAndThenWaitForState("Analysis", 111, "ABRT", TimeSpan.FromSeconds(30));

            EnsureStmState("Analysis", 111);
            EnsureStmState("Run", 103);
            await SetMasterModeAsync(MasterMode.SingleWavelength);
            await Grating_EraseCalibrationAsync();

            try
            {
                // Automatic second-order filtering is turned off so the filter stays at the
                // positions chosen here. The finally block turns it back on even on failure.
                await OpticalFilter_Tilde_Set2ndOrderAutomatic(false);
                await OpticalFilter_Tilde_SwitchPosAsync(OpticalFilterPosition.Open, cancellationToken: cancellationToken);
                await SetRefGainAsync(RefGain.Low);
                await SetPhotomultiplierGainAsync(PmtGain.Medium);

                // Wide step scan over the whole Ex grating range
                result.ExZeroOrderCoarseScan =
                await Scan_Velo(
                    Grating.Ex,
                    10, EncoderSteps360, 10,
                    true);

                // The coarse Ex zero order is the 10-step scan row with the highest reference. On
                // an empty scan, FirstOrDefault yields 0.
                result.ExZeroOrderCoarsePositionSteps =
                result.ExZeroOrderCoarseScan
                .OrderByDescending(p => p.Reference)
                .Select(p => p.GratingPosition)
                .FirstOrDefault();

                // Evaluate initial zero order scan data find gratting position with max reference intensity

                // Wavelengths step size = 1 compared to initial zero order scan of 10 steps - and reduced wavelength range for first iteration
                result.ExZeroOrderFineScan =
                await Scan_Velo(
                    Grating.Ex,
                    result.ExZeroOrderCoarsePositionSteps - 10240, result.ExZeroOrderCoarsePositionSteps + 10240, 1,
                    true);

                result.ExZeroOrderFinePositionSteps = result.ExZeroOrderFineScan.MaxRefPositionParabolaFit();

                // high gain for reference diode
                await SetRefGainAsync(RefGain.High);

                // GRAT:POS EX,?; Scan Peak position from actual scan
                result.ExZeroOrderOnCellPositionSteps = WavelengthCalibrationHelper.GetExCellStepPosFromZeroOrderStepPos(
                    result.ExZeroOrderFinePositionSteps);

                await Grating_SetPositionStepsAsync(Grating.Ex, result.ExZeroOrderOnCellPositionSteps);

                // Find EM Zero order (wavelengths step size = 10)
                result.EmZeroOrderCoarseScan =
                    await Scan_Velo(
                        Grating.Em,
                        10, EncoderSteps360, 10,
                        true);

                // Dynamically adjust PMT gains depending on for overrun detection (detector saturation)
                if (result.EmZeroOrderCoarseScan.HasPmtOverrun())
                {
                    await SetPhotomultiplierGainAsync(PmtGain.Low);
                    result.HadToReducePmtToLow = true;
                    await Task.Delay(TimeSpan.FromSeconds(5), cancellationToken);

                    // retry with low gain
                    result.EmZeroOrderCoarseScan =
                    await Scan_Velo(
                        Grating.Em,
                        10, EncoderSteps360, 10,
                        true);

                    result.EmZeroOrderCoarseScan.EnsureNoPmtOverrun("PMT reached saturation even with Low Gain while searching for Zero Order on EM side, can´t calibrate");
                }

                result.EmZeroOrderCoarsePositionSteps =
                result.EmZeroOrderCoarseScan
                .OrderByDescending(p => p.Sample)
                .Select(p => p.GratingPosition)
                .FirstOrDefault();

                // Evaluate initial zero order scan data find gratting position with max sample intensity

                // Wavelengths step size = 1 compared to initial zero order scan of 10 steps - and reduced wavelength range for first iteration

                result.EmZeroOrderFineScan =
                await Scan_Velo(
                    Grating.Em,
                    result.EmZeroOrderCoarsePositionSteps - 10240, result.EmZeroOrderCoarsePositionSteps + 10240, 1,
                    true);

                result.EmZeroOrderFineScan.EnsureNoPmtOverrun("PMT reached saturation while doing initial Em Zero Order fine Scan, can´t calibrate");

                // EM Zero order find (fine)
                result.EmZeroOrderFinePositionSteps = result.EmZeroOrderFineScan.MaxSamplePositionParabolaFit();

                // GRAT:POS EM,?; Scan Peak position from actual scan
                await Grating_SetPositionStepsAsync(Grating.Em, result.EmZeroOrderFinePositionSteps);

                // Since we have found the ZERO_ORDER position on EX and on CELL we do another scan to confirm the ZERO_ORDER POS on CELL
                result.ExZeroOrderOnCellRefineScan =
                await Scan_Velo(
                    Grating.Ex,
                    result.ExZeroOrderOnCellPositionSteps - 10240, result.ExZeroOrderOnCellPositionSteps + 10240, 1,
                    true);

                result.ExZeroOrderOnCellRefineScan.EnsureNoPmtOverrun("PMT reached saturation while refining Ex zero order on cell position, can´t calibrate");

                result.ExZeroOrderOnCellRefinePositionSteps = result.ExZeroOrderOnCellRefineScan.MaxSamplePositionParabolaFit();
                await Grating_SetPositionStepsAsync(Grating.Ex, result.ExZeroOrderOnCellRefinePositionSteps);

                // GRAT:POS EM,?; Scan Peak position from actual scan
                // Since we have found the ZERO_ORDER position on EM and on CELL we do another scan to confirm the ZERO_ORDER POS on CELL
                result.EmZeroOrderOnCellRefineScan =
                await Scan_Velo(
                    Grating.Em,
                    result.EmZeroOrderFinePositionSteps - 10240, result.EmZeroOrderFinePositionSteps + 10240, 1,
                    true);

                result.EmZeroOrderOnCellRefineScan.EnsureNoPmtOverrun("PMT reached saturation while refining Em zero order on cell position, can´t calibrate");

                result.EmZeroOrderOnCellRefinePositionSteps = result.EmZeroOrderOnCellRefineScan.MaxSamplePositionParabolaFit();

                // Gain reset to default
                await SetPhotomultiplierGainAsync(PmtGain.Medium);

                // The first rough calibration takes the zero offsets from the Ex on-cell position
                // and the fine Em zero order. It is stored only temporarily.
                var superCoarseCalibration = GratingCalibration.NullCalibration with
                {
                    ExZeroOffsetSteps = result.ExZeroOrderOnCellPositionSteps,
                    EmZeroOffsetSteps = result.EmZeroOrderFinePositionSteps
                };

                // Setting grating calibration with the newly determined zero order position as temp
                await Grating_SetCalibrationAsync(superCoarseCalibration, true);

                // Get grating factory calibration for wavelength conversion
                var gratingFactoryCalEx = await Grating_GetGratingFactoryCalibration(Grating.Ex);
                var gratingFactoryCalEm = await Grating_GetGratingFactoryCalibration(Grating.Em);

                // Reset gratting position to zero order
                await Grating_SetPositionStepsAsync(Grating.Em, superCoarseCalibration.EmZeroOffsetSteps);

                // Switch to second order filter
                await OpticalFilter_Tilde_SwitchPosAsync(OpticalFilterPosition.SecondOrder);

                // Sanity checks with first order scans
                result.ExFirstOrder365nmScan =
                await Scan_Velo(
                    Grating.Ex,
                    315, 415, 1,
                    false,
                    default,
                    true);

                result.ExFirstOrder365nmScan.EnsureNoPmtOverrun("PMT reached saturation while doing Ex first order 365nm scan, can´t calibrate");

                result.ExFirstOrder365nmPositionActualSteps = result.ExFirstOrder365nmScan.MaxSamplePositionParabolaFit();

                // The expected step position of 365 nm follows from the factory grooves and
                // diffraction order and the rough Ex zero offset.
                result.ExFirstOrder365nmPositionExpectedSteps = WavelengthCalibrationHelper.ConvertNmToQc(
                    365,
                    (int)gratingFactoryCalEx.GroovesPerM, gratingFactoryCalEx.DiffracOrder,
                    superCoarseCalibration.ExZeroOffsetSteps);

                await Grating_SetPositionStepsAsync(Grating.Ex, result.ExFirstOrder365nmPositionActualSteps);

                result.EmFirstOrder365nmScan =
                await Scan_Velo(
                    Grating.Em,
                    265, 465, 1,
                    false,
                    default,
                    true);

                result.EmFirstOrder365nmScan.EnsureNoPmtOverrun("PMT reached saturation while doing Em first order 365nm scan, can´t calibrate");

                // Find position in scan
                result.EmFirstOrder365nmPositionActualSteps = result.EmFirstOrder365nmScan.MaxSamplePositionParabolaFit();

                result.EmFirstOrder365nmPositionExpectedSteps = WavelengthCalibrationHelper.ConvertNmToQc(
                    365,
                    (int)gratingFactoryCalEm.GroovesPerM,
                    gratingFactoryCalEm.DiffracOrder,
                    superCoarseCalibration.EmZeroOffsetSteps);

                // Each zero offset is shifted by its measured 365 nm position error to give the
                // final temporary calibration.
                var fineCalibration = superCoarseCalibration with
                {
                    ExZeroOffsetSteps = superCoarseCalibration.ExZeroOffsetSteps + result.ExFirstOrder365nmPositionErrorSteps,
                    EmZeroOffsetSteps = superCoarseCalibration.EmZeroOffsetSteps + result.EmFirstOrder365nmPositionErrorSteps
                };

                await Grating_SetCalibrationAsync(fineCalibration, true);

                return result;
            }
            finally
            {
                try
                {
                    await OpticalFilter_Tilde_Set2ndOrderAutomatic(true);
                }
                catch (Exception) { /*Whatever, as long as we tried it's ok */ }
            }
        }


        /// <summary>
        /// PRECONDITIONS need to be met first to set GRAT1.ZERO-OFFSET to ZERO_ORDER and have approximate calibration
        /// </summary>
        /// <param name="cancellationToken"></param>
        public async Task<FineCalibrationResult?> Calibration_FineAsync(CancellationToken cancellationToken = default)
        {
            await EnsureLampOn();
            EnsureReady(NRDY_NO_WL_CALIBRATION);

            var existingCalibration = await Grating_GetCalibrationAsync();

            // Fine calibration needs positive zero offsets for both gratings. A zero or negative
            // offset means coarse calibration has not run.
            if (existingCalibration.ExZeroOffsetSteps <= 0 || existingCalibration.EmZeroOffsetSteps <= 0)
            {
                throw new ICLException("Cannot perform fine calibration because coarse calibration is missing.");
            }

            try
            {
                await OpticalFilter_Tilde_Set2ndOrderAutomatic(false);

                await OpticalFilter_Tilde_SwitchPosAsync(OpticalFilterPosition.SecondOrder);
                await SetPhotomultiplierGainAsync(PmtGain.Medium);

                var scanResults = new Dictionary<string, ScanResult>(WavelengthCalibrationHelper.WLCalibrationScanParameters.Length);
                foreach (var parameter in WavelengthCalibrationHelper.WLCalibrationScanParameters)
                {
                    // Scans here bypass the invalid-calibration state check. Results are keyed by
                    // parameter name, so a duplicate name would throw in Add.
                    var scanResult = await Scan_Take(parameter.To3DScanParameters(TimeSpan.FromMilliseconds(10)), cancellationToken, false, true);
                    scanResults.Add(parameter.Name, scanResult);
                }

                return new FineCalibrationResult(existingCalibration, scanResults);
            }
            finally
            {
                try
                {
                    await OpticalFilter_Tilde_Set2ndOrderAutomatic(true);
                }
                catch(Exception ) { /*Whatever, as long as we tried it's ok */ }
            }
        }

        #endregion SolarisPublicCommands

        #region Grating Commands

        /// <summary>
        /// Gets the position of the grating in steps.
        /// Works in Analysis state without data transmission, STM of grating stepper motor must not be in state Busy.
        /// Calibration not required
        /// Return:
        /// - Current grating position in steps (shortened) OR reply ‘STM NOT READY’
        /// </summary>
        /// <param name="grating"></param>
        /// <param name="cancellationToken"></param>
        public Task<int> Grating_GetPositionStepsAsync(Grating grating, CancellationToken cancellationToken = default) =>
            SendCommandAsync<int>($"~GRAT:POS? {(int)grating}", paramIdx: 1, cancellationToken: cancellationToken);

        /// <summary>
        /// Sets the position of the grating in steps.
        /// The Grating will move to the specified position.
        /// Works in Analysis state without data transmission, receivable grating position limits depend on calibration limits in SERS, must not exceeding MECH_LIMIT_* values. Movement accuracy ± 26 steps. Therefore, setting to acceptable EX movement range -786426 to + 628024.50 steps with 0 degree = ZERO_ORDER
        /// calibrated position 285311(completelyout of 45° rotation of mechanics) is not a problem. Requesting EM gratingoutsideEM movement range... below -480501 steps with 0 degree=ZERO_ORDER calibrated position 240000 (completely out of 45 ° rotation of mechanics), is very critical but will reach mechanical blocking of Em mechanic, no damage to gratting will occur.
        /// Up to 300mm away, no actions taken, No EM, is not a problem for further usage. Will clear EX optical signal. To move grating stepper motor, STM of grating stepper motor must be ready for operation
        /// </summary>
        /// <param name="grating"></param>
        /// <param name="positionSteps"></param>
        /// <param name="cancellationToken"></param>
        public async Task Grating_SetPositionStepsAsync(Grating grating, int positionSteps, CancellationToken cancellationToken = default)
        {
            // Positions outside 0 to 1843200 steps, one full encoder turn, are rejected before the
            // move. The method completes only on the grating-set event 30003, or times out after
            // 30 s.
            if (positionSteps < 0 || positionSteps > EncoderSteps360)
            {
                throw new ArgumentOutOfRangeException(nameof(positionSteps), $"Position steps must be between 0 and {EncoderSteps360}.");
            }

            await SendAndWaitEventCallbackAsync($"~GRAT:POS {(int)grating},{positionSteps}",
                ev => ev.CodeNumber == EVENT_GRAT_SET,
                TimeSpan.FromSeconds(30), cancellationToken
                );
        }

        /// <summary>
        /// Sets the valid calibration for the grating.
        /// The calibration remains valid after loosing power or STM or INST READY states, or after reboot of the instrument.
        /// Works in Analysis state without data transmission, STM of grating stepper motor must not be in state BUSY.
        /// Valid calibration remains valid after loosing power or STM/INST READY states, or after reboot instrument.
        /// Usually required after switching grating motor to instrument on to find Zero Order of grating = wavelength accuracy position. Must be valid only inside valid value limits:
        /// EX_MECH_LIMIT 300 to 789601
        /// EM_MECH_LIMIT -482501 to-240800
        /// WL_SCAN_LIMIT 1 to EncoderSteps360
        /// without CAL_STEP_ZERO_EX and CAL_STEP_ZERO_EM - if invalid, will go to stand-by state 30100 and not allow wavelenghtscans.
        /// </summary>
        /// <param name="calibration"></param>
        public async Task Grating_SetCalibrationAsync(GratingCalibration calibration, bool temporary = false)
        {
            // Validation runs before the command is sent, so an invalid calibration never reaches
            // the instrument.
            calibration.Validate();
            await SendCommandAsync(calibration.ToCommand(temporary));
        }

        /// <summary>
        /// Gets the current grating calibration.
        /// Works in Analysis state without data transmission, STM of grating stepper motor must not be in state BUSY.
        /// Valid calibration remains valid after loosing power or STM/INST READY state, or after reboot instrument.
        /// </summary>
        public async Task<GratingCalibration> Grating_GetCalibrationAsync()
        {
            return GratingCalibration.FromReply(await SendCommandAsync("GRAT:CAL?"));
        }

        /// <summary>
        /// Gets the factory calibration for the grating.
        /// </summary>
        /// <param name="grating"></param>
        public async Task<GratingFactoryCalibration> Grating_GetGratingFactoryCalibration(Grating grating)
        {
            // The reply is split into comma-separated tokens, with single-quoted sections kept
            // whole so that commas inside the JSON do not split it. The second token holds the
            // JSON.
            var reply = await SendCommandAsync($"~GRAT:CAL:JSON? {(int)grating}");
            MatchCollection matches = factoryCalReplyParseRegex.Matches(reply.Reply);
            if (matches == null || matches.Count < 2)
                throw new FormatException("Failed to parse Grating Info JSON reply from Firmware: " + reply.Reply);

            string mirrorCalibrationJsonString = matches[1].Value.Trim(['\'']);

            return GratingFactoryCalibration.FromJson(mirrorCalibrationJsonString) ??
                throw new FormatException("Failed to parse Grating Info JSON reply from Firmware: " + mirrorCalibrationJsonString);
        }

        /// <summary>
        /// Erases grating calibration.
        /// If -1 index ignored, erases both sides, it will remove the flash calibration and also valid calibration. s State is based on flash calibration. If empty loads GRAT:CAL "0,0,0"
        /// If -3 index ignored, erases both sides, it will remove factory calibration. Should not be used.
        /// Sets Calibration to null Calibration.
        /// </summary>
        public async Task Grating_EraseCalibrationAsync(bool removeAll = false)
        {
            // With removeAll, everything is erased with index -1. Otherwise only the calibration
            // stored for the current cell's registered type is erased. A cell not found in the
            // registry erases nothing.
            if (removeAll)
            {
                // Skip Protection (-1)
                await SendCommandAsync($"~GRAT:CAL:ERASE -1");
            }
            else
            {
                // Try to erase from Cell (0)
                var info = await Cell_GetInfoAsync();
                var registry = await Cell_GetRegistryAsync();

                var currentCell = info ?? throw new ICLException("No current cell info available.");

                var cell = registry.FirstOrDefault(ci =>
                    string.Equals(ci.serialNumber, currentCell.SerialNumber, StringComparison.OrdinalIgnoreCase));

                // FirstOrDefault returns (0, null) when no registry serial matches the current
                // cell.
                if (cell != (0, null))
                {
                    await SendCommandAsync($"~GRAT:CAL:ERASE {cell.cellType}");
                }
            }


            // In both paths, the temporary calibration is reset to the null calibration
            // afterwards.
            await Grating_SetCalibrationAsync(GratingCalibration.NullCalibration, true);
        }

        #endregion

        #region Lamp Commands

        /// <summary>
        /// This sends LAMP 1 only if the SolarisLamp machine is not already in state 30101, then
        /// waits up to 4 minutes for it. Events 30100 and 30104 abort the wait. 30101 to 30103 are
        /// accepted as progress.
        /// </summary>
        public async Task Lamp_SwitchOnAsync(CancellationToken cancellationToken = default) =>
            await SendCommandIfNotInStateAndThenWaitForState(
                "SolarisLamp", 30101, $"LAMP 1",
                (e) =>
                {
                    switch (e.CodeNumber)
                    {
                        case 30100: //SolarisLamp STM OFF                          
                            throw new ICLException("Lamp statemachine OFF, should not happen");
                        case 30104: //SolarisLamp STM UNAVAILABLE
                            throw new ICLException("Lamp statemachine UNAVAILABLE");
                        case 30101:
                        case 30102:
                        case 30103:
                            // 30101 //SolarisLamp STM ON
                            // 30102 //SolarisLamp STM RELEASE
                            // 30103 //SolarisLamp STM BURNIN.
                            break;
                    }
                },
                TimeSpan.FromMinutes(4),
                cancellationToken: cancellationToken
            );

        public IObservable<SolarisLampState> Lamp_State => StateMachinesBehaviorSubject
            .Where(stm => stm.StateMachineId == "SolarisLamp")
            .Select(state => (SolarisLampState)state.StateNumeric);

        public IObservable<LampInfo> Lamp_Info { get; private set; }
        /// <summary>
        /// This polls LAMP:INFO? every second, starting immediately. Switch discards a reply that
        /// is still pending when the next tick fires. Values are emitted only when they change, and
        /// the latest one is replayed to new subscribers.
        /// </summary>
        private IObservable<LampInfo> CreateLampInfoObservable() =>
            Observable
            .Interval(TimeSpan.FromSeconds(1))
            .StartWith(0) //Emit an initial event to query the info immediately.
            .Select(_ => Observable.FromAsync(() => SendCommandAsync("LAMP:INFO?")))
            .Switch() //Polling is done to get the LAMP:INFO? with the following parameters:
                      //- usage count total, s (10 or 7 digits)
                      //- serial number, max 255 char UTF8 (quotes excluded)
                      //- ignitions count (5 digits)
            .Select(info => new LampInfo(
                info.GetStringParam(0), // serialNumber
                TimeSpan.FromSeconds(info.GetULongParam(1)), // burnTime
                info.GetUIntParam(2) // ignitions
            ))
            .DistinctUntilChanged()
            .Replay(1).AutoConnect(1);
        /// <summary>
        /// Checks run in this order: no double quotes, no control characters, at most 255 UTF-8
        /// bytes, and a non-negative burn time. The serial number is sent inside double quotes,
        /// which is why quotes inside it are refused.
        /// </summary>
        public async Task Lamp_SetInfoAsync(string serialNumber, TimeSpan burnTime, uint? ignitions)
        {
            // check serial number for double quotes and control characters
            if (serialNumber.Contains('"'))
            {
                throw new ArgumentException("Serial number must not contain double quotes.", nameof(serialNumber));
            }
            if (serialNumber.Any(char.IsControl))
            {
                throw new ArgumentException("Serial number must not contain control characters.", nameof(serialNumber));
            }
            byte[] serialNumberBytes = Encoding.UTF8.GetBytes(serialNumber);
            if (serialNumberBytes.Length > 255)
            {
                throw new ArgumentException("Serial number must not exceed 255 bytes when UTF8 encoded.", nameof(serialNumber));
            }

            // Throw if burnTime or ignitions are negative
            if (burnTime < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(burnTime), "Burn time must not be negative.");
            }
            if (ignitions.HasValue && ignitions < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(ignitions), "Ignitions must not be negative.");
            }

            // build argument string
            List<string> values = new List<string>(3)
			{
				"\"" + serialNumber + "\"",
				((uint)burnTime.TotalSeconds).ToString(CultureInfo.InvariantCulture)
			};
            List<string> args = values;
            if (ignitions.HasValue)
            {
                args.Add(ignitions.Value.ToString(CultureInfo.InvariantCulture));
            }
            await SendCommandAsync($"LAMP:SET {string.Join(",", args)}");
        }

        private async Task EnsureLampOn()
        {
            // The lamp state comes from the state machine stream. FirstAsync waits until a
            // SolarisLamp state has been published.
            var lampState = await Lamp_State.FirstAsync();
            if (lampState != SolarisLampState.ON)
            {
                throw new InvalidOperationException($"Lamp must be ON to take a scan. Current State is {lampState}");
            }
        }

        #endregion

        #region OpticalFilter Commands

        public IObservable<OpticalFilterPosition> OpticalFilter_Position { get; }
        /// <summary>
        /// This publishes the filter position. From firmware 7.45.4 on, the move-done event
        /// parameter carries the new position. Before that, and for the initial -1 seed, the
        /// position is queried with ~OFIL:POS?. Replay(1) gives late subscribers the last known
        /// position.
        /// </summary>
        private IObservable<OpticalFilterPosition> CreateOpticalFilterPositionObservable() =>
            Events
            .Where(e => e.CodeNumber == EVENT_OFIL_MOVE_DONE)
            .Select(e => e.ParamNumber) //Filter/map to parameter value, which is the new position
            .StartWith(-1) //Emit an initial event to query the position immediately. -1 as fallback (see FWR < 7.45.4, below)
            .Select(pos => pos == -1 || !(FWRevision >= minFWRevisionFilterPositionEventParameter) //Positive Parameter of EventMessage was introduced in FWR 7.45.4. Before that, we need to query the position
                ? Observable.FromAsync(() => SendCommandAsync<OpticalFilterPosition>("~OFIL:POS?"))
                : Observable.Return((OpticalFilterPosition)pos)
            )
            .Switch()
            .DistinctUntilChanged()
           .Replay(1).AutoConnect(1);
        
        public async Task OpticalFilter_Tilde_SwitchPosAsync(OpticalFilterPosition position, TimeSpan? timeout = default, CancellationToken cancellationToken = default)
        {
            // The wait is subscribed before the move command is sent. Otherwise a move-done event
            // arriving quickly could be missed. Because the position observable replays its last
            // value, this returns at once if the filter is already at the target.
            var waitTask = OpticalFilter_Position
                .Where(p => p == position)
                .Take(1)
                .Timeout(timeout ?? TimeSpan.FromSeconds(30))
                .ToTask(cancellationToken);

            await SendCommandAsync($"~OFIL:POS {(int)position}");

            await waitTask.ConfigureAwait(false);
            await Task.Yield();
        }

        public async Task OpticalFilter_Tilde_Set2ndOrderAutomatic(bool enabled, int wavelength = 0)
        {
            // A wavelength of 0 means the 340 nm default. Any other value must be between 200 and
            // 1200 nm.
            wavelength = wavelength == 0 ? SECOND_ORDER_AUTOMATIC_DEFAULT_WAVELENGTH_NM : wavelength;
            ValidateWlOrSteps(wavelength, false, nameof(wavelength));
            await SendCommandAsync($"~OFIL:SECORDWL {(enabled ? "1" : "0")},{wavelength}");
        }

        public async Task OpticalFilter_PerformAlignmentAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await EnsureLampOn();
                // Eval mode stays active until the end of this block, and is left again by
                // disposing. Errors while leaving are ignored.
                using var _ = await this.EnterEvalMode();

                await SetRefGainAsync(RefGain.Low);

                var coarseScan = await Scan_Velo(
                    Grating.Ex,
                    0, EncoderSteps360, 10,
                    true);

                // Possibility 1 (most likely)
                // sanity check pass after reading reference value once
                // should not run any firmware algorithms but still check raw values reported back
                // indication of alignment issue is that Ex reference value reported are the same for all scan points
                var (refMin, refMax, darkRatio) = coarseScan.GetRefScanStatistics();

                // Possibility 2 (less likely)
                // If sanity check fails we rotate the optical filter by 90° and read the reference values a 2nd time
                if (darkRatio < MIN_COUNTS_RATIO_EX_ZERO_ORDER_REF_LOW_GAIN_TO_DARK || refMax < MIN_INTENSITY_EX_ZERO_ORDER_REF_LOW_GAIN)
                {
                    try
                    {
                        await SendAndWaitEventCallbackAsync($"~OFIL:STEPS {OFIL_EndoderSteps360 / 4:D}",
                        ev => ev.CodeNumber == EVENT_OFIL_MOVE_DONE,
                        TimeSpan.FromSeconds(20), cancellationToken);
                    }
                    catch (TimeoutException tex)
                    {
                        throw new InvalidOperationException("Optical filter alignment failed: Unable to rotate optical filter by 90°.", tex);
                    }
                    

                    coarseScan = await Scan_Velo(
                      Grating.Ex,
                      0, EncoderSteps360, 10,
                      true);
                }


                coarseScan.SanityCheckZeroOrderExRef("Coarse optical filter alignment");
               
                // find rough peak position                            
                var roughPosition = coarseScan.OrderByDescending(p => p.Reference).Select(p => p.GratingPosition).FirstOrDefault();

                var fineScan = await Scan_Velo(
                    Grating.Ex,
                    roughPosition - 10240, roughPosition + 10240, 1,
                    true);

                fineScan.GetRefScanStatistics();
                fineScan.SanityCheckZeroOrderExRef("Fine optical filter alignment");

                var finePosition = fineScan.MaxRefPositionParabolaFit();
                await Grating_SetPositionStepsAsync(Grating.Ex, finePosition, cancellationToken);

                // Optical filter alignment algorithm
                await SendAndWaitEventCallbackAsync($"OFIL:ALIGN 1",
                    ev =>
                    {
                        if (ev.CodeNumber == EVENT_OFIL_OPTICAL_ALIGN_VALID && ev.ParamNumber == 1)
                        {
                            return true;
                        }
                        else if (ev.CodeNumber == EVENT_OFIL_OPTICAL_ALIGN_VALID && ev.ParamNumber == 0)
                        {
                            throw new InvalidOperationException("Optical filter alignment failed during firmware procedure");
                        }
                        else if (ev.CodeNumber is ERROR_OFIL_LIGHT_BARRIER_MISSING or ERROR_OFIL_LB_ALIGN_ERROR or ERROR_OFIL_CFG_ERROR or ERROR_OFIL_CHECK_LB_ALIGN_ERROR or ERROR_OFIL_CHECK_OPTICAL_ALIGN_ERROR)
                        {
                            throw new InvalidOperationException($"Optical filter alignment failed with error code {ev.CodeNumber}");
                        }
                        else
                        {
                            return false;
                        }
                    },
                    TimeSpan.FromMinutes(3), cancellationToken);
            }
            finally
            {
                // Reference gain is always restored to High, even if alignment fails.
                await SetRefGainAsync(RefGain.High);
            }
        }

        #endregion OpticalFilter Commands

        #region Scan Commands

        /// <summary>
        /// Takes a single wavelength scan.
        /// High memory consumption SDRAM per wavelength point, calibration optional. Optionally inverts sign of impinging EX light change problems in EM, if from>to this will turn EX scan order. State-Machine: To inject this transmission command into PDA STM execution stack, STM state Analysis and Run must both be defined states and ready for operation. To take the data, STM state Start must be in defined state or not Busy, or will error 404 with “STARTSCAN NOT ALLOWED NOW / instrument off”
        /// Speed >1 may lead to movement of +-1 step.
        /// Valid levels:
        /// [0 Full, 1 First Half, 2 Second Half, 3 Info or ref only,4 Sample pulse only,  auto leveling}
        /// If 0, full level will be calculated out of 1 and 2, which is recommended
        /// sabotage may be executed after each scan point
        /// Scan buffer length required: scan points * 2 (XA+XB) channels * 2 levels * 20 Byte per RAW point (Sample,Ref,dark,Temperature) = ( Range / Step ) * 160.
        /// dark_counts faded in after each scan by default or could be set / disabled with following command
        /// Valid Signal Sources:A,B,C,D,E
        /// A and C (double negative, i.e.Ex and Em detectors. Negative impinging light, detected by inverted detector) are used always
        /// B and D ( Sample pulse, fast signal; Ref, Info, slow signal, recalculated reference to sample time scale, before sample) are used asdefined. Count changes independent of channels A and C. Both values fast ( no update between sample), B still fast, but has update between sample pulses. D between sample intervals, ( C->D must be connected!). E are used count changes independent of channels A,B,C,D.
        /// Valid Signal Sources:A,B,C,D,E
        /// </summary>
        /// <param name="scanParameter"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="skipScanParameterCheck"></param>
        /// <returns></returns>
        public async Task<ScanResult> Scan_Take(ScanParameters scanParameter, CancellationToken cancellationToken = default, bool skipScanParameterCheck = false, bool bypassInvalidCalibration = false)
        {
            if (!skipScanParameterCheck)
            {
                scanParameter.ValidateParameters();
            }

            // The short and long Ex bounds must match, because only rectangular scans are handled.
            if (scanParameter.FromExShort != scanParameter.FromExLong || scanParameter.ToExShort != scanParameter.ToExLong)
            {
                throw new NotSupportedException("Trapezoidal scans are not supported yet.");
            }

            await EnsureLampOn();
            EnsureStmState("Analysis", 111);
            EnsureStmState("Run", 103);

            // The Start state check is skipped when the calibration may be invalid, as during fine
            // calibration.
            if (!bypassInvalidCalibration)
            {
                EnsureStmState("Start", 129);
            }

            cancellationToken.ThrowIfCancellationRequested();

            OpenRAWD();

            await SetMasterModeAsync(MasterMode.SingleWavelength);

            await SendCommandAsync($"RAWD:SCANSTOR:SET {ScanSignalId_3DSample},{ScanSignalId_3DReference}", cancellationToken);
            await SendCommandAsync($"RESULT:SCAN:SET {ScanSignalId_3DSample},{ScanSignalId_3DReference}", cancellationToken);
            await SendCommandAsync($"STPT {1440}", cancellationToken);

            var tcs = new TaskCompletionSource<ScanResult>();
            var progressState = ScanProgressStates.WAIT_FOR_ANALYSIS_START;

            var exSampleScans = new List<double[]>();
            var exRefScans = new List<double[]>();

            using var moduleDataSubscription = ModuleDataReceived
                .Where(d => d.ChannelName == "RAWD")
                .OfType<LCSignalData>()
                .Subscribe(
                    d =>
                    {
                        try
                        {
                            // Handle progress changes
                            HandleStateTransitionFromDataPackageDuringScan(d, ref progressState);


                            // Scan data packets arrive with record type 16. That value equals
                            // NRDY_CELL_MISSING, which is only reused here as a number.
                            if ((int)d.RecordType == NRDY_CELL_MISSING)//For reasons unknown the documented ScanPacket (4) is not sent by firmware instead (16) is used for scan packages
                            {
                                if (d.SignalID == ScanSignalId_3DSample)
                                {
                                    exSampleScans.Add(d.ScaledDataPoints.ToArray());
                                }
                                if (d.SignalID == ScanSignalId_3DReference)
                                {
                                    exRefScans.Add(d.ScaledDataPoints.ToArray());
                                }
                            }

                            // AnalysisStop completes the scan with all chunks collected so far,
                            // concatenated in arrival order. TrySetResult ignores any later
                            // completion attempts.
                            if (d.RecordType == LCSignalDataBase.RecordTypes.AnalysisStop)
                            {
                                tcs.TrySetResult(new ScanResult
                                {
                                    ScanParameters = scanParameter,
                                    SampleRaw = exSampleScans.SelectMany(a => a).ToArray(),
                                    RefRaw = exRefScans.SelectMany(a => a).ToArray()
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            tcs.TrySetException(ex);
                        }
                    },
                    ex => 
                    {
                        tcs.TrySetException(new[] { ex });
                    }, 
                    () =>
                {
                    tcs.TrySetException(new ICLException("Module data subscription completed unexpectedly."));
                });

            var abrtSend = false;
            try
            {
                // With bypassInvalidCalibration, the scan starts through COSY:STRT -21. This path
                // also skipped the Start state check above. Otherwise STRS -1 is used.
                if (bypassInvalidCalibration)
                {
                    await SendCommandAsync($"COSY:STRT -21", cancellationToken);
                }
                else
                {
                    await SendCommandAsync($"STRS -1", cancellationToken);
                }

                await WaitForDefinedStateAsync(104, TimeSpan.FromSeconds(30), cancellationToken: cancellationToken);

                // When the firmware reports event 30040, ABRT is sent and flagged. The finally
                // block then does not abort again or wait for state 111. The send is not awaited,
                // so its failures do not reach the catch here.
                using var scanCancel = Events
                    .Where(e => e.CodeNumber == EVENT_SCAN_SELECT_STEP)
                    .Subscribe(
                    _ =>
                    {
                        try
                        {
                            SendCommandAsync("ABRT");
                            abrtSend = true;
                        }
                        catch (Exception ex)
                        {
                            tcs.TrySetException(ex);
                        }
                    });

                var scanCommand = scanParameter.GetScanCommand();
                await SendCommandAsync(scanCommand);

                // This waits until the data subscription either delivers the scan result or fails
                // it.
                return await tcs.Task;
            }
            finally
            {
                try
                {
                    // If no abort was sent during the scan, the scan is aborted here and the code
                    // waits for Analysis state 111. Cleanup errors are swallowed so the original
                    // result or exception is kept.
                    if (!abrtSend)
                    {
                        await SendCommandAsync("ABRT");
                        await WaitForDefinedStateAsync(111, TimeSpan.FromSeconds(30));
                    }

                    // Recovery depends on how the scan was started. A COSY:STRT scan waits for
                    // not-ready bit 7 to clear. An STRS scan waits for state 129.
                    if (bypassInvalidCalibration)
                    {
                        await WaitForNotReadyBitClearedAsync(7, TimeSpan.FromSeconds(30));
                    }
                    else
                    {
                        await WaitForDefinedStateAsync(129, TimeSpan.FromSeconds(30));
                    }
                }
                catch (Exception ) 
                {
                    //We can't do much in cleanup, just proceed. We want to propagate the scan result or exception from the try block above anyway.
                }
            }

        }

        /// <summary>
        /// This advances the scan progress strictly in the order AnalysisStart, RunStart, ScanStart
        /// twice, ScanDone twice, RunStop, AnalysisStop. Any out-of-order record throws. Inside the
        /// scan subscription, that exception fails the scan task. Other record types are ignored.
        /// </summary>
        private void HandleStateTransitionFromDataPackageDuringScan(LCSignalData sd, ref ScanProgressStates progressState)
        {
            switch (sd.RecordType)
            {
                case LCSignalDataBase.RecordTypes.AnalysisStart:
                    if (progressState == ScanProgressStates.WAIT_FOR_ANALYSIS_START)
                    {
                        progressState = ScanProgressStates.WAIT_FOR_RUN_START;
                        return;
                    }
                    throw new ICLException($"Unexpected AnalysisStart received in state {progressState}");
                case LCSignalDataBase.RecordTypes.RunStart:
                    if (progressState == ScanProgressStates.WAIT_FOR_RUN_START)
                    {
                        progressState = ScanProgressStates.WAIT_FOR_FIRST_SCAN_START;
                        return;
                    }
                    throw new ICLException($"Unexpected RunStart received in state {progressState}");
                case LCSignalDataBase.RecordTypes.ScanStart:
                    if (progressState == ScanProgressStates.WAIT_FOR_FIRST_SCAN_START)
                    {
                        progressState = ScanProgressStates.WAIT_FOR_SECOND_SCAN_START;
                        return;
                    }
                    if (progressState == ScanProgressStates.WAIT_FOR_SECOND_SCAN_START)
                    {
                        progressState = ScanProgressStates.WAIT_FOR_FIRST_SCAN_STOP;
                        return;
                    }
                    throw new ICLException($"Unexpected ScanStart received in state {progressState}");
                case LCSignalDataBase.RecordTypes.ScanStop:
                    if (progressState == ScanProgressStates.WAIT_FOR_FIRST_SCAN_STOP)
                    {
                        progressState = ScanProgressStates.WAIT_FOR_SECOND_SCAN_STOP;
                        return;
                    }
                    if (progressState == ScanProgressStates.WAIT_FOR_SECOND_SCAN_STOP)
                    {
                        progressState = ScanProgressStates.WAIT_FOR_RUN_STOP;
                        return;
                    }
                    throw new ICLException($"Unexpected ScanDone received in state {progressState}");
                case LCSignalDataBase.RecordTypes.RunStop:
                    if (progressState == ScanProgressStates.WAIT_FOR_RUN_STOP)
                    {
                        progressState = ScanProgressStates.WAIT_FOR_ANALYSIS_STOP;
                        return;
                    }
                    throw new ICLException($"Unexpected RunStop received in state {progressState}");
                case LCSignalDataBase.RecordTypes.AnalysisStop:
                    if (progressState == ScanProgressStates.WAIT_FOR_ANALYSIS_STOP)
                    {
                        progressState = ScanProgressStates.COMPLETE;
                        return;
                    }
                    throw new ICLException($"Unexpected AnalysisStop received in state {progressState}");
                default:
                    return;
            }
        }

        /// <summary>
        /// Evaluate current gratting position and checks final and incoming nm limit values. Scans from one to second 512steps. Requires active gratting position. Move done of 5120 steps from start position between last two steplimits.
        /// </summary>
        /// <param name="grating"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="speed"></param>
        /// <param name="isStepScan"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="skipScanParameterCheck"></param>
        public async Task<IReadOnlyCollection<VeloScanResultRow>> Scan_Velo(Grating grating, int from, int to, int speed, bool isStepScan = false, CancellationToken cancellationToken = default, bool skipScanParameterCheck = false)
        {
            await EnsureLampOn();

            // 'to' must be strictly greater than 'from'. Equal bounds, or a reversed range, are
            // rejected before any hardware command is sent.
            if (to <= from)
            {
                throw new ArgumentException("The 'to' value must be greater than the 'from' value.", nameof(to));
            }

            if (speed < 1 || speed > 100)
            {
                throw new ArgumentOutOfRangeException(nameof(speed), "Speed must be between 1 and 100.");
            }

            if (!skipScanParameterCheck)
            {
                ValidateWlOrSteps(from, isStepScan, nameof(from));
                ValidateWlOrSteps(to, isStepScan, nameof(to));
            }


            // The current mode is captured before it is forced to SingleWavelength, so that the
            // finally block can restore it.
            var mode = await Mode.FirstAsync();


            await SetMasterModeAsync(MasterMode.SingleWavelength, cancellationToken);

            // The grating position is recorded before the scan so that the finally block can move
            // the grating back afterwards. Failures during restore are swallowed, so the grating
            // may stay at the scan end.
            int gratingPositionBefore = await Grating_GetPositionStepsAsync(grating, cancellationToken);

            try
            {
                return await PerformVeloScan(grating, from, to, speed, isStepScan, cancellationToken);
            }
            finally
            {
                try
                {
                    // Restore the previous grating position and master mode
                    await Grating_SetPositionStepsAsync(grating, gratingPositionBefore);
                    if (mode == MasterMode.Eval)
                    {
                        await SendCommandAsync($"ACQM:EVAL 1", cancellationToken);
                    }
                    else
                    {
                        await SetMasterModeAsync(mode, cancellationToken);
                    }
                }
                catch (Exception) { /*Whatever, as long as we tried it's ok */ }
            }
        }

        private async Task<IReadOnlyCollection<VeloScanResultRow>> PerformVeloScan(Grating grating, int from, int to, int speed, bool isStepScan = false, CancellationToken cancellationToken = default)
        {
            int stepsMoved = 0;
            GratingCalibration calibration = null;
            GratingFactoryCalibration gratingFactoryCalibration = null;


            if (isStepScan)
            {
                // Prepare for step scan by moving to 'from' position
                await Grating_SetPositionStepsAsync(grating, from);

                // A step scan is expressed to firmware as a relative distance from the current
                // position. The grating must therefore first be placed at 'from'. For example,
                // from 1000 to 21480 sends 20480 steps.
                stepsMoved = to - from;
            }
            else
            {
                // Prepare for nm scan by moving to 'from' position
                var reply = await SendCommandAsync($"CONV:NM2STEP {(int)grating},{from}");
                // The firmware converts the start wavelength to an absolute step position.
                // Parameter index 2 of the reply holds that position.
                var newPosition = reply.GetIntParam(2);
                await Grating_SetPositionStepsAsync(grating, newPosition);

                //get calibration for wavelength conversion
                var cal = await Grating_GetCalibrationAsync();
                var factoryCal = await Grating_GetGratingFactoryCalibration(grating);

                calibration = cal;
                gratingFactoryCalibration = factoryCal;
            }

            var scanCommand = isStepScan
             ? $"~SCAN:VELO {(int)grating},{stepsMoved},{speed}"
             : $"~SCAN:VELO:NM {(int)grating},{from},{to},{speed}"; // Firmware will move by 10 wavelength before and after (depending on initial and final wavelength)..and it will calibrate.

            await SendAndWaitEventCallbackAsync(scanCommand, ev =>
            {
                if (ev.CodeNumber == EVENT_SCAN_VELO)
                {
                    return true;
                }
                return false;
            }, TimeSpan.FromSeconds(90), cancellationToken);

            var replyBufferSample = await ReadBufferAsync("EXEC_SCN_SAMPLE");
            // Buffer values are reversed so that their order matches the position buffer, which is
            // reversed the same way below.
            var sample = replyBufferSample.Data.First().Values.Select(v => double.Parse(v, CultureInfo.InvariantCulture)).Reverse();

            var replyBufferRef = (await ReadBufferAsync("EXEC_SCN_REF")).Data.First().Values.ToArray();
            // Only this second read of EXEC_SCN_REF is used for the reference values. The array
            // from the first read is discarded.
            var replyBufferRef2 = await ReadBufferAsync("EXEC_SCN_REF");//For some unknown reason it is necessary to read this buffer 2 times

            var reference = replyBufferRef2.Data.First().Values.Select(v => double.Parse(v, CultureInfo.InvariantCulture)).Reverse();

            var resultBufferName = grating switch
            {
                Grating.Ex => "EXEC_SCN_EX",
                Grating.Em => "EXEC_SCN_EM",
                _ => throw new ArgumentOutOfRangeException(nameof(grating), "Invalid grating specified.")
            };

            // Get the position values
            // The measured result values are stored in a structured buffer named "EXEC_SCN_xx", with the following fields:
            // | Field index | Name      | Unit   | Description                                                            |
            // | ----------- | --------- | ------ | ---------------------------------------------------------------------- |
            // | `0`         | Index     | Counts | The number (index) of the data point, it increments after each step.   |
            // | `1`         | Data      | Counts | The sample signal data value (PMT, SLOT, BUS signal).                  |
            // | `2`         | Reference | Counts | Reference photodiode intensity, in sync with and corresponding to Data |

            var positions = (await ReadBufferAsync(resultBufferName))
                .Data.First().Values.Select(v => int.Parse(v, CultureInfo.InvariantCulture)).Reverse();
            // The position, sample and reference buffers are zipped by index. If their lengths
            // differ, the result is silently cut to the shortest one. The nm value is filled only
            // for nm scans, where both calibrations were read. Step scans leave nm null.
            var result = positions
                .Zip(sample, (first, second) => (position: first, sample: second))
                .Zip(reference, (r, third) => (r.position, r.sample, reference: third))
                .Select(r =>
                {
                    double? nm = null;
                    if (calibration != null && gratingFactoryCalibration != null)
                    {
                        if (grating is Solaris.Grating.Ex or Solaris.Grating.Em)
                        {
                            var zeroOffset = grating == Solaris.Grating.Ex ? calibration.ExZeroOffsetSteps : calibration.EmZeroOffsetSteps;
                            nm = WavelengthCalibrationHelper.ConvertQcToNm(r.position, (int)gratingFactoryCalibration.GroovesPerM, gratingFactoryCalibration.DiffracOrder, zeroOffset);
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException(nameof(grating), "Invalid grating specified.");
                        }
                    }

                    return new VeloScanResultRow(r.position, nm, r.sample, r.reference);
                })
                .ToArray();

            // A buffer that reaches 4000 entries is treated as full, so the scan is assumed
            // truncated and is rejected rather than returned partially.
            if (result.Length >= 4000)
            {
                throw new ICLException($"Result buffers have 4000 entries. Which indicates that the scan did not fit into the buffer. Please reduce the scan range or speed.");
            }

            var expetedRawMargin = isStepScan ? 0 : VELOSCAN_NM_TRIM_POINTS; //Number of additional datapoints the firmware will add to the left of the scan
            var trailingRawMargin = isStepScan ? VELOSCAN_STEP_TRIM_POINTS : VELOSCAN_NM_TRIM_POINTS; //Number of additional datapoints at the end of the scan
            var totalRawMargin = expetedRawMargin + trailingRawMargin;

            // An nm scan needs at least 20 rows to survive trimming, and a step scan needs at
            // least 1. Fewer rows would make the Take count negative.
            if (result.Length < totalRawMargin)
            {
                throw new ICLException($"Result buffers have less than {totalRawMargin} entries. This is not supported for nm based scans. Please increase the scan range or reduce the speed.");
            }

            // Trim the firmware-added margin points. In an nm scan, 10 points are dropped at the
            // start and 10 at the end. In a step scan, nothing is dropped at the start and 1 point
            // at the end. For example, 120 nm-scan rows leave 100.
            result = result
                .Skip(expetedRawMargin) 
                .Take(result.Length - totalRawMargin)
                .ToArray();

            //Make sure that all data points are strictly increasing or strictly decreasing in grating position
            bool increasing = true, decreasing = true;
            for (int i = 1; i < result.Length; i++)
            {
                if (result[i].GratingPosition > result[i - 1].GratingPosition) decreasing = false;
                else if (result[i].GratingPosition < result[i - 1].GratingPosition) increasing = false;
            }
            if (!increasing && !decreasing)
            {
                throw new ICLException("Grating position data is not strictly increasing or decreasing. Scan data is invalid.");
            }

            // Callers receive rows sorted ascending by grating position whatever direction the
            // hardware scanned. Rows that passed the monotonic check above can still contain
            // repeated positions, since equal neighbours change neither flag.
            return result.OrderBy(r => r.GratingPosition).ToArray(); // X-Axis sorted by position
        }

        #endregion Scan Commands

        #region SingleWavelength Commands

        public async Task SingleWavelength_SetSignalAAsync(int ex, int em)
        {
            ValidateWlOrSteps(ex, false, nameof(ex));
            ValidateWlOrSteps(em, false, nameof(em));
            await SendCommandAsync($"SWL:SIGA {ex},{em}");
        }

        private IObservable<(int ex, int em)> SingleWavelength_SignalA =>
            MethodParametersAllBehaviorSubject
            .Select(mp => mp["SWL:SIGA"])
            .DistinctUntilChanged()
            .Select(v => v.Split(','))
            .Select(parts => (
                int.Parse(parts[0], CultureInfo.InvariantCulture),
                int.Parse(parts[1], CultureInfo.InvariantCulture)
            ))
            ;

        #endregion SingleWavelength Commands

        #region Measurement Results

        /// <summary>
        /// Performs a wavelength accuracy test on the detector.
        /// </summary>
        /// <param name="cancellationToken">Token to cancel the operation.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task<WavelengthAccuracyResult> Calibration_WavelengthAccuracyAsync(CancellationToken cancellationToken = default)
        {
            EnsureReady();

            // Points A and B use the calibration scan parameters named Raman1 and Raman4. First
            // throws if either name is absent.
            var pointAScanParameters = WavelengthCalibrationHelper.WLCalibrationScanParameters.First(sp => sp.Name == WavelengthCalibrationHelper.SCAN_NAME_RAMAN1);
            var pointBScanParameters = WavelengthCalibrationHelper.WLCalibrationScanParameters.First(sp => sp.Name == WavelengthCalibrationHelper.SCAN_NAME_RAMAN4);

            await EnsureLampOn();
            await SetPhotomultiplierGainAsync(PmtGain.Medium);
            await SetMasterModeAsync(MasterMode.SingleWavelength);

            ScanResult scanA;
            ScanResult scanB;
            try
            {
                await OpticalFilter_Tilde_Set2ndOrderAutomatic(false);
                await OpticalFilter_Tilde_SwitchPosAsync(OpticalFilterPosition.SecondOrder);

                scanA = await Scan_Take(pointAScanParameters.To3DScanParameters(TimeSpan.FromMilliseconds(10)), cancellationToken);

                scanB = await Scan_Take(pointBScanParameters.To3DScanParameters(TimeSpan.FromMilliseconds(10)), cancellationToken);
            }
            finally
            {
                try
                {
                    await OpticalFilter_Tilde_Set2ndOrderAutomatic(true);
                }
                catch(Exception ) { /*Whatever, as long as we tried it's ok */ }
            }

            // Any failure in filtering, reframing or fitting is wrapped together with both raw
            // scans, so the acquired data is kept.
            try
            {

                var scanAFiltered = scanA.WLCalibrationFilterRamanScan();
                var scanBFiltered = scanB.WLCalibrationFilterRamanScan();

                var scanAReframed = WavelengthCalibrationHelper.ReframePeak(scanAFiltered);
                var scanBReframed = WavelengthCalibrationHelper.ReframePeak(scanBFiltered);

                var scanAFitResult = WavelengthCalibrationHelper.Gaussian2DFitSingleScan(scanAReframed);
                var scanBFitResult = WavelengthCalibrationHelper.Gaussian2DFitSingleScan(scanBReframed);

                var result = new WavelengthAccuracyResult()
                {
                    PointAExpectedNmEx = pointAScanParameters.ExpectedExNm,
                    PointAExpectedNmEm = pointAScanParameters.ExpectedEmNm,
                    PointBExpectedNmEx = pointBScanParameters.ExpectedExNm,
                    PointBExpectedNmEm = pointBScanParameters.ExpectedEmNm,
                    ScanA = scanA.ToDto(),
                    ScanB = scanB.ToDto(),
                    ScanAFiltered = scanAFiltered.ToDto(),
                    ScanBFiltered = scanBFiltered.ToDto(),
                    ScanAReframed = scanAReframed.ToDto(),
                    ScanBReframed = scanBReframed.ToDto(),
                    ScanAFitResult = scanAFitResult,
                    ScanBFitResult = scanBFitResult
                };
                return result;
            }
            catch (Exception ex)
            {
                throw new WavelengthAccuaryTestEvaluationFailedException("Expected Raman peaks not found in acquired scans",scanA.ToDto(), scanB.ToDto(), ex);
            }
        }
        #endregion Measurement with Res

        private enum ScanProgressStates
        {
            WAIT_FOR_ANALYSIS_START = 0,
            WAIT_FOR_RUN_START = 1,
            WAIT_FOR_FIRST_SCAN_START = 2,
            WAIT_FOR_SECOND_SCAN_START = 3,
            WAIT_FOR_FIRST_SCAN_STOP = 4,
            WAIT_FOR_SECOND_SCAN_STOP = 5,
            WAIT_FOR_RUN_STOP = 6,
            WAIT_FOR_ANALYSIS_STOP = 7,
            COMPLETE = 8,
        }
    }
}
