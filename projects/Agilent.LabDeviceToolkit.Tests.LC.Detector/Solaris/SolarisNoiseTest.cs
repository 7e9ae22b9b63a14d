/*
 * Runs a Raman noise test on a real detector and rates two peak-to-peak signal-to-noise ratios
 * against fixed limits. Prepare registers the limits, rejects simulators, checks readiness and
 * cell flushing, and brings the lamp and Analysis state machine into shape. It then builds the
 * noise test with only the Raman and Dark phases and subscribes to its phase and signal streams.
 * While RecordData runs the test, those subscriptions update the comment and plot points on the UI
 * thread into one shared signal collection. Evaluate stores the full result as JSON and sets pass
 * or fail, and Abort and Dispose release the subscriptions.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
using Agilent.LabDeviceToolkit.UIControls.Dialogs;
using Agilent.LabDeviceToolkit.Xml;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector.Solaris
{
    public class SolarisNoiseTest : SolarisBaseTest
    {
        /// <summary>
        /// Set only by Prepare after all its checks pass; it stays null if Prepare throws or
        /// returns early.
        /// </summary>
        private ICL_Det_Solaris_RamanNoiseTest? noiseTest;
        private IDisposable? phaseSubscription;
        private IDisposable? signalSubscription;
        private const string MAIN_SIGNAL_COLLECTION_NAME = "Raman_SignalCollectionName";

        /// <summary>
        /// LIMITVAL is what gets shown with the result, while Evaluate compares against its own
        /// literal 2000, so both have to change together.
        /// </summary>
        private LIMITVALUE snrLimit = new LIMITVALUE
        {
            ID = "RamanSNR_Limit",
            NAME_LOCALIZED = Strings.SolarisNoiseTest_ResultValueName_RamanSNR_Limit,
            LIMITVAL = 2000,
            FORMAT = "N0"
        };

        /// <summary>
        /// Paired with the literal 24000 in Evaluate in the same way as the Raman limit.
        /// </summary>
        private LIMITVALUE ramanDarkSnrLimit = new LIMITVALUE
        {
            ID = "RamanDarkSNR_Limit",
            NAME_LOCALIZED = Strings.SolarisNoiseTest_ResultValueName_RamanDarkSNR_Limit,
            LIMITVAL = 24000,
            FORMAT = "N0"
        };

        /// <summary>
        /// Both mappings cover all four phases; GetSignalBasedOnPhase throws if a phase is missing
        /// from either one.
        /// </summary>
        private readonly Dictionary<ICL_Det_Solaris_RamanNoiseTest.Phase, Color> phaseColorMappings = new Dictionary<ICL_Det_Solaris_RamanNoiseTest.Phase, Color>()
        {
            { ICL_Det_Solaris_RamanNoiseTest.Phase.Raman, Color.Red },
            { ICL_Det_Solaris_RamanNoiseTest.Phase.Dark, Color.Black },
            { ICL_Det_Solaris_RamanNoiseTest.Phase.Rayleigh, Color.Green },
            { ICL_Det_Solaris_RamanNoiseTest.Phase.Closed, Color.Blue }
        };

        private readonly Dictionary<ICL_Det_Solaris_RamanNoiseTest.Phase, string> phaseSignalNameMappings = new Dictionary<ICL_Det_Solaris_RamanNoiseTest.Phase, string>()
        {
            { ICL_Det_Solaris_RamanNoiseTest.Phase.Raman, Strings.NoiseTest_SignalName_Raman },
            { ICL_Det_Solaris_RamanNoiseTest.Phase.Dark, Strings.NoiseTest_SignalName_Dark },
            { ICL_Det_Solaris_RamanNoiseTest.Phase.Rayleigh, Strings.NoiseTest_SignalName_Rayleigh },
            { ICL_Det_Solaris_RamanNoiseTest.Phase.Closed, Strings.NoiseTest_SignalName_Closed }
        };

        /// <summary>
        /// Throws when Prepare has not created the test, for example after it returned early
        /// because the cell was not flushed.
        /// </summary>
        private ICL_Det_Solaris_RamanNoiseTest NoiseTest
            => noiseTest ?? throw new InvalidOperationException("Noise Test interface not available");

        public void Prepare() => PrepareInternal(CancellationToken).Wait();
        public async Task PrepareInternal(CancellationToken cancellationToken)
        {
            // The limits are added before any check, so they are on the test XML even if Prepare
            // throws or returns early.
            TestXML.LIMITS.Add(snrLimit);
            TestXML.LIMITS.Add(ramanDarkSnrLimit);

            if (Sol.LcModule.IsSimulator) throw new Exception("Cannot perform Noise Test on a Simulator");

            EnsureNoPermanentNotReadies();

            // If flushing is not confirmed, Prepare ends without creating the noise test, so
            // RecordData and Evaluate later throw through the NoiseTest property.
            if (EnsureCellFlushed() == false)
            {
                return;
            }

            await TurnLampOnIfOffAsync();

            // Sends ABRT only when the Analysis state machine is not already in state 111, then
            // waits up to 30 seconds for that state.
            await Sol.SendCommandIfNotInStateAndThenWaitForState(
                stateMachineName: "Analysis",
                stateCode: 111,
                command: "ABRT",
                timeout: TimeSpan.FromSeconds(30),
                cancellationToken: cancellationToken);

            await WaitForLampBurnTime(TimeSpan.FromMinutes(30));

            await EnsureReadyAsync(cancellationToken);

            noiseTest = new ICL_Det_Solaris_RamanNoiseTest(Sol);
            noiseTest.Config.ActivePhases = new[]
            {
                ICL_Det_Solaris_RamanNoiseTest.Phase.Raman,
                ICL_Det_Solaris_RamanNoiseTest.Phase.Dark
            };
            noiseTest.Config.WarmupTime = TimeSpan.FromMinutes(1);
            phaseSubscription = noiseTest.OnPhaseStarted.Subscribe(phase =>
            {
                // The default arm throws for any phase value outside the four known ones.
                TestResult.SET_COMMENT = phase switch
                {
                    ICL_Det_Solaris_RamanNoiseTest.Phase.Raman => "Recording Raman",
                    ICL_Det_Solaris_RamanNoiseTest.Phase.Dark => "Recording Dark Wavelength",
                    ICL_Det_Solaris_RamanNoiseTest.Phase.Rayleigh => "Recording Rayleigh",
                    ICL_Det_Solaris_RamanNoiseTest.Phase.Closed => "Recording Closed Shutter",
                    _ => throw new InvalidOperationException()
                };
            });
            // Data is grouped by phase and then by signal type. Each group's samples are flattened
            // and cut into chunks of DataFrequencyHz/4 samples, and only the last sample of a
            // chunk is plotted. For example, at 20 Hz the chunks hold 5 samples, giving four
            // points per second of data. The cast truncates, so 10 Hz gives chunks of 2.
            signalSubscription = noiseTest.OnSignalData
                .GroupBy(sd => sd.Phase)
                .SelectMany(phaseGroup => phaseGroup
                    .GroupBy(sd => sd.SignalType)
                    .SelectMany(signalTypeGroup => signalTypeGroup
                        .SelectMany(sd => sd.Data)
                        .Buffer((int)noiseTest.Data.DataFrequencyHz / 4)
                        .Select(bufferedData => new
                        {
                            Phase = phaseGroup.Key,
                            SignalType = signalTypeGroup.Key,
                            Frequency = noiseTest.Data.DataFrequencyHz,
                            Value = bufferedData.Last()
                        })))
                .Subscribe(sd =>
                {
                    AddPlotSignalData(sd.Phase, sd.SignalType, sd.Frequency, sd.Value);
                });
        }

        /// <summary>
        /// Creates the collection on first access and returns the existing one after that, so every
        /// phase's signal lands in the same collection.
        /// </summary>
        private SIGNALCOLLECTION RecordingSignalCollection
        {
            get
            {
                var sc = TestResult.SIGNALCOLLECTIONS[MAIN_SIGNAL_COLLECTION_NAME];
                if (sc == null)
                {
                    sc = TestResult.SIGNALCOLLECTIONS.Add(MAIN_SIGNAL_COLLECTION_NAME);
                    sc.NAME_LOCALIZED = Strings.NoiseTest_SignalCollectionName;
                    sc.Y_LABEL = Strings.SpectralScanSpectrumCurveLabelCnts;
                    sc.X_LABEL = Strings.AxisLabel_Time_min;
                }
                return sc;
            }
        }

        private SIGNAL GetSignalBasedOnPhase(ICL_Det_Solaris_RamanNoiseTest.Phase phase)
        {
            // Signals are found by this internal name, so each phase gets one signal, and later
            // points for that phase are appended to it.
            string signalName = $"NoiseTest_SignalName_{phase}";
            SIGNAL result = RecordingSignalCollection?.SIGNALS?.FirstOrDefault(s => s.NAME == signalName);
            if (result == null)
            {
                // signal not yet present => create a new one
                // retrieve end of last signal (or 0 if it is the first signal)
                double xStart = 0;
                // A new signal starts where the signal with the largest X_START ends, which places
                // phases one after another on the X axis. For example, a signal starting at 0 with
                // 480 points and step 1/240 ends at 2.0, so the next one starts there.
                var lastSignalInCollection = RecordingSignalCollection?.SIGNALS?.OrderByDescending(s => s.X_START)?.FirstOrDefault();
                if (lastSignalInCollection != null)
                {
                    xStart = lastSignalInCollection.X_START + lastSignalInCollection.X_STEP * lastSignalInCollection.GetSignalDataY().Length;
                }
                if (!phaseColorMappings.TryGetValue(phase, out Color c))
                    throw new InvalidOperationException($"No color mapping defined for phase {phase}");
                if (!phaseSignalNameMappings.TryGetValue(phase, out string signalDisplayName))
                    throw new InvalidOperationException($"No signal name mapping defined for phase {phase}");
                result = RecordingSignalCollection.AddSignal(signalName, c);
                // The X axis uses the time-in-minutes label, and 1/240 of a minute is a quarter
                // second, one step per point at the four points per second produced by the
                // buffering in Prepare.
                double xStep = 1.0 / 240; // (= 0.004166666666666667)
                result.SET_XSTEP(xStart, xStep);
                result.Y_LABEL = Strings.SCUnitCounts;
                result.NAME_LOCALIZED = signalDisplayName;
            }
            return result;
        }

        private void AddPlotSignalData(ICL_Det_Solaris_RamanNoiseTest.Phase phase, ICL_Det_Solaris_RamanNoiseTest.SignalType signalType, double frequency, double value)
        {
            // Only the SampleFiltered signal type is plotted; other types are dropped before
            // anything is queued to the UI thread.
            if (signalType != ICL_Det_Solaris_RamanNoiseTest.SignalType.SampleFiltered) return;
            // get sure that plotted data is consumed in UI thread in order to avoid concurrency issues
            MethodInvoker.Invoke(new Action(() =>
            {
                // Errors are logged instead of rethrown, so one bad point does not end the
                // plotting subscription.
                try
                {
                    var sig = GetSignalBasedOnPhase(phase);
                    sig.AddDataPointY(value);
                }
                catch (Exception ex)
                {
                    AddLogLine($"Error adding signal data point: {ex}", LOG_CATEGORY.LogError);
                }
            }));
        }

        public void Abort() => AbortInternal(CancellationToken).Wait();
        public async Task AbortInternal(CancellationToken cancellationToken)
        {
            AddLogLine("Abort requested", LOG_CATEGORY.LogMessage);
            // Abort itself only disposes the subscriptions; it sends nothing to the noise test.
            phaseSubscription?.Dispose();
            signalSubscription?.Dispose();
        }

        public void RecordData() => RecordDataInternal(CancellationToken).Wait();

        public async Task RecordDataInternal(CancellationToken cancellationToken)
        {
            await NoiseTest.RunAsync(cancellationToken);
            // Clears the phase comment, but only when the run completes without throwing.
            TestResult.SET_COMMENT = "";
        }

        public void Evaluate() => EvaluateInternal(CancellationToken).Wait();

        public async Task EvaluateInternal(CancellationToken cancellationToken)
        {
            // save whole data in JSON form to ease post-processing
            string resultJson = JsonConvert.SerializeObject(NoiseTest.Result);
            var nvResultJson = TestResult.NAMEDVALUES.Add("NoiseTestResult", resultJson, "json", DISPLAYLEVEL.Advanced, false);
            nvResultJson.MIN_VISIBILITY_LEVEL = 50;

            // The raw SNR is stored in invariant culture, while the displayed value is rounded and
            // formatted with N0 in the current culture.
            var ramanDarkSnrNV = TestResult.NAMEDVALUES.Add("RamanDarkSNR", NoiseTest.Result.RamanDarkFiltered.SnrP2P.Value.ToString(CultureInfo.InvariantCulture), "", DISPLAYLEVEL.Standard);
            ramanDarkSnrNV.Replace_Limit(ramanDarkSnrLimit);
            ramanDarkSnrNV.NAME_LOCALIZED = Strings.SolarisNoiseTest_ResultValueName_RamanDarkSNR;
            // The comparison uses the rounded value, so 23999.5 rounds to even, becomes 24000 and
            // passes.
            int ramanDarkValueRounded = (int)Math.Round(NoiseTest.Result.RamanDarkFiltered.SnrP2P.Value);
            ramanDarkSnrNV.NAMEDVALUE_VALUE_LOCALIZED = ramanDarkValueRounded.ToString("N0");
            ramanDarkSnrNV.ValidState = ramanDarkValueRounded >= 24000
                ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid
                : NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;
            ramanDarkSnrNV.Show();

            var ramanNoiseNV = TestResult.NAMEDVALUES.Add("RamanSNR", NoiseTest.Result.RamanFiltered.SnrP2P.Value.ToString(CultureInfo.InvariantCulture), "", DISPLAYLEVEL.Standard);
            ramanNoiseNV.Replace_Limit(snrLimit);
            int ramanNoiseValueRounded = (int)Math.Round(NoiseTest.Result.RamanFiltered.SnrP2P.Value);
            ramanNoiseNV.NAMEDVALUE_VALUE_LOCALIZED = ramanNoiseValueRounded.ToString("N0"); 
            ramanNoiseNV.NAME_LOCALIZED = Strings.SolarisNoiseTest_ResultValueName_RamanSNR;
            ramanNoiseNV.ValidState = ramanNoiseValueRounded >= 2000
                ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid
                : NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;
            ramanNoiseNV.Show();

            // The test passes only if both SNRs meet their limits.
            bool allValid = ramanNoiseNV.ValidState == NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid
                && ramanDarkSnrNV.ValidState == NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid;
            TestStatus = allValid ? TESTSTATUS.Passed : TESTSTATUS.Failed;
        }

        /// <summary>
        /// Releases the subscriptions in case Abort was not called, then hands off to the base
        /// disposal.
        /// </summary>
        public override void Dispose()
        {
            phaseSubscription?.Dispose();
            signalSubscription?.Dispose();
            base.Dispose();
        }
    }
}
