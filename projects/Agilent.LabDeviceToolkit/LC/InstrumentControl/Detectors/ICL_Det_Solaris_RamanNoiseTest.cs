/*
 * Runs a one-shot, multi-phase noise test on a Solaris detector and turns the recorded signals
 * into noise statistics. RunAsync checks and prepares the device, then calls RunPhaseAsync for
 * each active phase in a fixed order: Raman, Dark, Rayleigh, Closed. Each phase runs its own
 * setup, waits, records four signals through subscriptions, trims them to a shared time window and
 * stores them in Data. CalculateAndStoreResults then passes the stored arrays to
 * RamanNoiseCalculator and fills Result. When all four phases ran,
 * PerformComplexPhysicsCalculations splits the measured noise variance into modeled components.
 * Progress and live data go out through three subjects, which are completed and disposed when the
 * run ends, so an instance can run only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.Diagnostic.Helper;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal;
using Agilent.SharedTestAlgorithms.Detector.RamanNoise;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
    public class ICL_Det_Solaris_RamanNoiseTest
    {
        /// <summary>
        /// Detector that every phase drives and reads signals from; it is set once by the
        /// constructor.
        /// </summary>
        private ICL_Det_Solaris fy;

        /// <summary>
        /// Device signal IDs recorded in every phase; SignalIdMap ties each one to its SignalType.
        /// </summary>
        private const int SignalIdSampleRaw = 0;
        private const int SignalIdSampleFiltered = 56;
        private const int SignalIdReferenceRaw = 1;
        private const int SignalIdReferenceFiltered = 57;

        public const int RamanDarkSNRLimitSpec = 30000;
        public const int RamanDarkSNRLimitFieldTest = 24000;
        public const int RamanDarkSNRTypical = 53000;
        public const int RamanSNRLimitSpec = 2500;
        public const int RamanSNRLimitFieldTest = 2000;
        public const int RamanSNRTypical = 4000;

        /// <summary>
        /// Declaration order matches the order in which RunAsync runs the phases.
        /// </summary>
        public enum Phase
        {
            Raman,
            Dark,
            Rayleigh,
            Closed
        }

        public enum SignalType
        {
            SampleRaw,
            SampleFiltered,
            ReferenceRaw,
            ReferenceFiltered
        }

        /// <summary>
        /// Payload of OnSignalData: one chunk of scaled points from one signal during one phase,
        /// tagged with the sampling frequency read before the Raman phase.
        /// </summary>
        public class SignalData
        {
            public Phase Phase;
            public SignalType SignalType;
            public double[] Data;
            public double FrequencyHz;
        }

        public ICL_Det_Solaris_RamanNoiseTest(ICL_Det_Solaris sol)
        {
            // The subjects, maps and containers are per instance, because RunAsync completes and
            // disposes the subjects when it ends.
            fy = sol;

            OnPhaseStarted = new Subject<Phase>();
            OnPhaseCompleted = new Subject<Phase>();
            OnSignalData = new Subject<SignalData>();

            SignalIdMap = new Dictionary<SignalType, int>
            {
                { SignalType.SampleRaw, SignalIdSampleRaw },
                { SignalType.SampleFiltered, SignalIdSampleFiltered },
                { SignalType.ReferenceRaw, SignalIdReferenceRaw },
                { SignalType.ReferenceFiltered, SignalIdReferenceFiltered }
            };

            // The two filtered signals must be enabled as hidden signals before ActivateSignal is
            // called with all four IDs.
            HiddenSignalIds = new int[]
            {
                SignalIdSampleFiltered,
                SignalIdReferenceFiltered
            };

            Result = new DetectorNoiseRamanTestResult();
            Config = new DetectorNoiseRamanNoiseTestConfig();
            Data = new DetectorNoiseRamanDataContainer();
        }

        public Subject<Phase> OnPhaseStarted { get; }

        public Subject<Phase> OnPhaseCompleted { get; }

        public Subject<SignalData> OnSignalData { get; }

        public Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.Diagnostic.Helper.DetectorNoiseRamanTestResult Result { get; set; }

        public Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.Diagnostic.Helper.DetectorNoiseRamanNoiseTestConfig Config { get; set; }

        public Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.Diagnostic.Helper.DetectorNoiseRamanDataContainer Data { get; set; }

        private Dictionary<SignalType, int> SignalIdMap;
        private int[] HiddenSignalIds;
        /// <summary>
        /// One-shot guard; RunAsync sets it before any other check, so even a run rejected by
        /// validation uses up the instance.
        /// </summary>
        private bool started = false;

        public async Task RunAsync(CancellationToken cancellationToken = default)
        {
            if (started)
            {
                throw new InvalidOperationException("Raman Noise Test already started, create a new instance if you want to run it again!");
            }

            started = true;

            // Raman and Dark are mandatory because CalculateAndStoreResults always reads
            // Data.Raman and Data.Dark; Rayleigh and Closed are optional.
            if (!Config.ActivePhases.Contains(Phase.Raman) || !Config.ActivePhases.Contains(Phase.Dark))
            {
                throw new InvalidOperationException("Raman and Dark phases are required for Raman Noise Test!");
            }

            fy.EnsureReady();

            try
            {
                // Prepare
                fy.LoadDefaultMethod();

                // Setup environment
                await fy.SendCommandAsync($"SWL:PKWD {Config.PKWD}", cancellationToken);
                // The optical filter is opened before the signals are activated; the Closed phase
                // later moves it to Shutter itself.
                await fy.OpticalFilter_Tilde_SwitchPosAsync(Detectors.Solaris.OpticalFilterPosition.Open, null, cancellationToken);

                foreach (var sigId in HiddenSignalIds)
                {
                    fy.Signals.EnableHiddenSignal(sigId);
                }
                fy.ActivateSignal(SignalIdMap.Values.ToArray());

                // The sample-raw signal's frequency is captured once and reused for every phase's
                // events and for the noise calculation.
                Data.DataFrequencyHz = fy.Signals.FirstOrDefault(s => s.Id == SignalIdSampleRaw).Frequency;

                // 1. Raman Signal
                if (Config.ActivePhases.Contains(Phase.Raman))
                {
                    // Phases differ only in setup action, duration and what they keep: Raman and
                    // Dark store all four signal types, while Rayleigh and Closed store only the
                    // two sample signals.
                    await RunPhaseAsync(Phase.Raman, 
                        async (sol, token) => { await sol.SingleWavelength_SetSignalAAsync(365, 416); },
                        Config.TimeAnalysisRaman,
                        (d) => 
                        {
                            // ToArray materializes the lazy trimmed sequence that RunPhaseAsync
                            // passes in.
                            Data.Raman = d.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToArray());
                        },
                        cancellationToken);
                }

                // 2. Dark Signal
                if (Config.ActivePhases.Contains(Phase.Dark))
                {
                    await RunPhaseAsync(Phase.Dark, 
                        async (sol, token) => { await sol.SingleWavelength_SetSignalAAsync(365, 470); },
                        Config.TimeAnalysisDark,
                        (d) => 
                        {
                            Data.Dark = d.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToArray());
                        },
                        cancellationToken);
                }

                // 3. Rayleigh Signal
                if (Config.ActivePhases.Contains(Phase.Rayleigh))
                {
                    await RunPhaseAsync(Phase.Rayleigh, 
                        async (sol, token) => { await sol.SingleWavelength_SetSignalAAsync(365, 365); },
                        Config.TimeAnalysisRayleigh,
                        (d) => 
                        {
                            Data.Rayleigh[SignalType.SampleRaw] = d[SignalType.SampleRaw].ToArray();
                            Data.Rayleigh[SignalType.SampleFiltered] = d[SignalType.SampleFiltered].ToArray();
                        },
                        cancellationToken);
                }

                // 4. Closed Signal
                if (Config.ActivePhases.Contains(Phase.Closed))
                {
                    await RunPhaseAsync(Phase.Closed, 
                        async (sol, token) => 
                        {
                            // The shutter is switched only after both grating commands and a
                            // one-second pause, so it is the last setup step before the warmup
                            // delay starts.
                            await sol.SendCommandAsync("~GRAT:NM 0,100");
                            await sol.SendCommandAsync("~GRAT:NM 1,100");
                            await Task.Delay(TimeSpan.FromSeconds(1));
                            await sol.OpticalFilter_Tilde_SwitchPosAsync(Detectors.Solaris.OpticalFilterPosition.Shutter);
                        },
                        Config.TimeAnalysisClosed,
                        (d) => 
                        {
                            Data.Closed[SignalType.SampleRaw] = d[SignalType.SampleRaw].ToArray();
                            Data.Closed[SignalType.SampleFiltered] = d[SignalType.SampleFiltered].ToArray();
                        },
                        cancellationToken);
                }

                // Reached only when every active phase completed; cancellation or an exception
                // skips the calculation and leaves Result as it was.
                CalculateAndStoreResults();
            }
            catch (Exception)
            {                
                throw;
            }
            finally
            {
                // Runs on success, failure or cancellation, so subscribers always get OnCompleted;
                // after disposal any further OnNext on these subjects throws
                // ObjectDisposedException.
                OnPhaseStarted.OnCompleted();
                OnPhaseCompleted.OnCompleted();
                OnSignalData.OnCompleted();
                OnPhaseStarted.Dispose();
                OnPhaseCompleted.Dispose();
                OnSignalData.Dispose();
            }
            
        }

        /// <summary>
        /// Runs one phase in this order: announce start, prepare the device, wait out warmup,
        /// record for analysisTime, trim the buffers to their common time window, hand them to
        /// storeData, announce completion.
        /// </summary>
        private async Task RunPhaseAsync(Phase phase, Func<ICL_Det_Solaris, CancellationToken, Task> prepareAction, TimeSpan analysisTime, Action<Dictionary<SignalType, IEnumerable<double>>> storeData, CancellationToken token)
        {
            OnPhaseStarted.OnNext(phase);

            var warmupTime = Config.WarmupTime;

            // DevMode replaces both durations, including the analysisTime passed in by the caller,
            // with fixed 5 s and 120 s.
            if (Config.DevMode)
            {
                warmupTime = TimeSpan.FromSeconds(5);
                analysisTime = TimeSpan.FromSeconds(120);
            }

            await prepareAction(fy, token);

            // Data from the warmup period is never recorded, because the buffers and subscriptions
            // are created only after this delay.
            await Task.Delay(warmupTime, token);

            // Each signal type gets its own list of (tick, value) pairs, so the signals can be
            // aligned in time later.
            var recordBuffers = SignalIdMap.ToDictionary(kvp => kvp.Key, kvp => new List<(long Ticks, double Value)>());

            // Gives each point of a chunk a timestamp: the chunk's raw tick plus its index times
            // the interval numerator. With TicksRaw 1000 and Numerator 50, points 0, 1, 2 get
            // ticks 1000, 1050, 1100.
            var ToTuppleConverter = new Func<LCSignalData, IEnumerable<(long, double)>>(x =>
            {
                return x.ScaledDataPoints.Select((sd, i) =>
                {
                    long ticks = x.TicksRaw.Value + (i * x.IntervalFraction.Value.Numerator);
                    return (ticks, sd);
                });
            });

            // Each subscription looks up its device signal by ID, appends the timestamped points
            // to its buffer and forwards the untimed chunk to OnSignalData.
            var signalSubscriptions = recordBuffers.Select(rb => fy.Signals.FirstOrDefault(s => s.Id == SignalIdMap[rb.Key]).DataObservable.Subscribe((x) =>
            {
                rb.Value.AddRange(ToTuppleConverter(x));

                OnSignalData.OnNext(new SignalData
                {
                    Phase = phase,
                    SignalType = rb.Key,
                    Data = x.ScaledDataPoints,
                    FrequencyHz = Data.DataFrequencyHz
                });
            })).ToList();

            // Wait for recording / averaging
            try
            {
                // If cancelled, the finally block still disposes the subscriptions before the
                // exception propagates, so the device stops feeding the buffers.
                await Task.Delay(analysisTime, token);
            }
            finally
            {
                // Stop recording
                signalSubscriptions.ForEach(ss => ss.Dispose());
            }

            // The window runs from the latest first tick to the earliest last tick, the span that
            // all four buffers cover. With first ticks 100, 120, 110, 105 and last ticks 900, 880,
            // 890, 905, only points in [120, 880] are kept. Every buffer needs at least one point,
            // because First and Last throw on an empty list.
            long globalMinTick = recordBuffers.Max(rb => rb.Value.First().Ticks);
            long globalMaxTick = recordBuffers.Min(rb => rb.Value.Last().Ticks);

            // The filtered sequences are lazy; each phase's storeData lambda calls ToArray on them
            // while the buffers still exist.
            storeData(recordBuffers.ToDictionary(kvp => kvp.Key, 
                kvp => kvp.Value.Where(d => d.Ticks >= globalMinTick && d.Ticks <= globalMaxTick).Select(d => d.Value)));

            // Published only after storeData returns, so listeners see a phase as completed once
            // its data is in Data.
            OnPhaseCompleted.OnNext(phase);
        }

        private void CalculateAndStoreResults()
        {
            // The config is attached before the early return, so Result still shows what was run
            // even when no statistics are computed.
            Result.TestConfig = Config;

            // Only the raw sample arrays are checked; if either is empty, every statistic is left
            // unset.
            if (Data.Raman[SignalType.SampleRaw].Length == 0 || Data.Dark[SignalType.SampleRaw].Length == 0)
                return;

            // A frequency of zero or below falls back to 60 Hz; for example, a reading of 0.0
            // passes 60.0 to every CalculateNoise call.
            double deviceFrequency = Data.DataFrequencyHz > 0.0 ? Data.DataFrequencyHz : 60.0;

            // Analyze Raman, Dark & Rayleigh phases
            var resRamanRaw = RamanNoiseCalculator.CalculateNoise(Data.Raman[SignalType.SampleRaw], deviceFrequency, Data.Dark[SignalType.SampleRaw], deviceFrequency);
            // Raman and Dark go into one call, signal first and dark second, so one result yields
            // both the Raman and the RamanDark statistics.
            var resRamanFilt = RamanNoiseCalculator.CalculateNoise(Data.Raman[SignalType.SampleFiltered], deviceFrequency, Data.Dark[SignalType.SampleFiltered], deviceFrequency);

            Result.Raman = new DetectorNoiseSignalStats { SignalAverage = resRamanRaw.RamanSignalAverage, NoiseP2P = resRamanRaw.RamanNoiseP2P, NoiseRMSE = resRamanRaw.RamanNoiseRMSE, SnrP2P = resRamanRaw.RamanSignalNoiseRatioP2P, SnrRMSE = resRamanRaw.RamanSignalNoiseRatioRMSE };
            Result.RamanFiltered = new DetectorNoiseSignalStats { SignalAverage = resRamanFilt.RamanSignalAverage, NoiseP2P = resRamanFilt.RamanNoiseP2P, NoiseRMSE = resRamanFilt.RamanNoiseRMSE, SnrP2P = resRamanFilt.RamanSignalNoiseRatioP2P, SnrRMSE = resRamanFilt.RamanSignalNoiseRatioRMSE };
            Result.RamanDark = new DetectorNoiseSignalStats { SignalAverage = resRamanRaw.DarkSignalAverage, NoiseP2P = resRamanRaw.DarkNoiseP2P, NoiseRMSE = resRamanRaw.DarkNoiseRMSE, SnrP2P = resRamanRaw.DarkSignalNoiseRatioP2P, SnrRMSE = resRamanRaw.DarkSignalNoiseRatioRMSE };
            Result.RamanDarkFiltered = new DetectorNoiseSignalStats { SignalAverage = resRamanFilt.DarkSignalAverage, NoiseP2P = resRamanFilt.DarkNoiseP2P, NoiseRMSE = resRamanFilt.DarkNoiseRMSE, SnrP2P = resRamanFilt.DarkSignalNoiseRatioP2P, SnrRMSE = resRamanFilt.DarkSignalNoiseRatioRMSE };

            RamanNoiseCalculatorResult resRayleighRaw = null;
            RamanNoiseCalculatorResult resRayleighFilt = null;
            if (Config.ActivePhases.Contains(Phase.Rayleigh))
            {
                // Rayleigh, Closed and Reference pass the same array as both signal and dark, and
                // only the Raman-prefixed fields of the result are read.
                resRayleighRaw = RamanNoiseCalculator.CalculateNoise(Data.Rayleigh[SignalType.SampleRaw], deviceFrequency, Data.Rayleigh[SignalType.SampleRaw], deviceFrequency);
                Result.Rayleigh = new DetectorNoiseSignalStats { SignalAverage = resRayleighRaw.RamanSignalAverage, NoiseP2P = resRayleighRaw.RamanNoiseP2P, NoiseRMSE = resRayleighRaw.RamanNoiseRMSE, SnrP2P = resRayleighRaw.RamanSignalNoiseRatioP2P, SnrRMSE = resRayleighRaw.RamanSignalNoiseRatioRMSE };

                resRayleighFilt = RamanNoiseCalculator.CalculateNoise(Data.Rayleigh[SignalType.SampleFiltered], deviceFrequency, Data.Rayleigh[SignalType.SampleFiltered], deviceFrequency);
                Result.RayleighFiltered = new DetectorNoiseSignalStats { SignalAverage = resRayleighFilt.RamanSignalAverage, NoiseP2P = resRayleighFilt.RamanNoiseP2P, NoiseRMSE = resRayleighFilt.RamanNoiseRMSE, SnrP2P = resRayleighFilt.RamanSignalNoiseRatioP2P, SnrRMSE = resRayleighFilt.RamanSignalNoiseRatioRMSE };
            }

            RamanNoiseCalculatorResult resClosedRaw = null;
            RamanNoiseCalculatorResult resClosedFilt = null;
            if (Config.ActivePhases.Contains(Phase.Closed))
            {
                resClosedRaw = RamanNoiseCalculator.CalculateNoise(Data.Closed[SignalType.SampleRaw], deviceFrequency, Data.Closed[SignalType.SampleRaw], deviceFrequency);
                // Closed statistics are stored without SNR values; only average and noise are
                // copied.
                Result.Closed = new DetectorNoiseSignalStats { SignalAverage = resClosedRaw.RamanSignalAverage, NoiseP2P = resClosedRaw.RamanNoiseP2P, NoiseRMSE = resClosedRaw.RamanNoiseRMSE };

                resClosedFilt = RamanNoiseCalculator.CalculateNoise(Data.Closed[SignalType.SampleFiltered], deviceFrequency, Data.Closed[SignalType.SampleFiltered], deviceFrequency);
                Result.ClosedFiltered = new DetectorNoiseSignalStats { SignalAverage = resClosedFilt.RamanSignalAverage, NoiseP2P = resClosedFilt.RamanNoiseP2P, NoiseRMSE = resClosedFilt.RamanNoiseRMSE };
            }

            // Defaults that PerformComplexPhysicsCalculations receives when no reference data was
            // recorded.
            RamanNoiseCalculatorResult resRefRaw = new RamanNoiseCalculatorResult();
            RamanNoiseCalculatorResult resRefFilt = new RamanNoiseCalculatorResult();
            double refAvgRaw = 0.0;
            double refAvgFilt = 0.0;

            // Reference data comes from the Raman phase recordings; only the raw reference array
            // is checked before the filtered one is used too.
            if (Data.Raman[SignalType.ReferenceRaw].Length != 0)
            {
                resRefRaw = RamanNoiseCalculator.CalculateNoise(Data.Raman[SignalType.ReferenceRaw], deviceFrequency, Data.Raman[SignalType.ReferenceRaw], deviceFrequency);
                Result.Reference = new DetectorNoiseSignalStats { SignalAverage = resRefRaw.RamanSignalAverage, NoiseP2P = resRefRaw.RamanNoiseP2P, NoiseRMSE = resRefRaw.RamanNoiseRMSE };
                refAvgRaw = Data.Raman[SignalType.ReferenceRaw].Average();

                resRefFilt = RamanNoiseCalculator.CalculateNoise(Data.Raman[SignalType.ReferenceFiltered], deviceFrequency, Data.Raman[SignalType.ReferenceFiltered], deviceFrequency);
                Result.ReferenceFiltered = new DetectorNoiseSignalStats { SignalAverage = resRefFilt.RamanSignalAverage, NoiseP2P = resRefFilt.RamanNoiseP2P, NoiseRMSE = resRefFilt.RamanNoiseRMSE };
                refAvgFilt = Data.Raman[SignalType.ReferenceFiltered].Average();
            }
            else
            {
                // With no reference data, both averages are set to 1.0, so the relative lamp noise
                // becomes the default result's RMSE divided by 1.
                refAvgRaw = 1.0;
                refAvgFilt = 1.0;
            }

            // ==========================================
            // Complex physics
            // ========================================== 
            if (new[] { Phase.Raman, Phase.Dark, Phase.Closed, Phase.Rayleigh}.All(p => Config.ActivePhases.Contains(p)))
            {                
                PerformComplexPhysicsCalculations(resRayleighRaw, resRayleighFilt, resRamanRaw, resRamanFilt, resClosedRaw, resClosedFilt, resRefRaw, resRefFilt, refAvgRaw, refAvgFilt);
            }
        }

        /// <summary>
        /// Splits noise variance into dark, shot, lamp and residual parts. A gain is estimated from
        /// the Raman/Dark pair, then the model is applied to the raw Rayleigh data and to the
        /// filtered Raman data.
        /// </summary>
        private void PerformComplexPhysicsCalculations(
            RamanNoiseCalculatorResult resRayleighRaw, RamanNoiseCalculatorResult resRayleighFilt,
            RamanNoiseCalculatorResult resRamanDarkRaw, RamanNoiseCalculatorResult resRamanDarkFilt,
            RamanNoiseCalculatorResult resClosedRaw, RamanNoiseCalculatorResult resClosedFilt,
            RamanNoiseCalculatorResult resRefRaw, RamanNoiseCalculatorResult resRefFilt,
            double refAvgRaw, double refAvgFilt)
        {
            // --- Constants ---
            double NUMBER_SAMPLES = 1.0 * 256 * 1024;
            // 10 divided by 262144 samples gives about 3.815e-5.
            double baselineTime = 10.0 / NUMBER_SAMPLES;
            // Computed from baselineTime: sqrt(4.265e-23 / 3.815e-15) is roughly 1.057e-4; its
            // square, about 1.118e-8, scales every shot-noise term.
            double ampSignalIn = Math.Sqrt(4.264994199708e-23 / (1e-10 * baselineTime));
            // 0.5^9 = 1/512; it appears squared (1/262144) in the filtered shot-noise term.
            double baselineSignalRatio = Math.Pow(0.5, 9);

            // --- Calculations ---

            double relativeLampNoiseRaw = (refAvgRaw != 0) ? resRefRaw.RamanNoiseRMSE / refAvgRaw : 0;
            // Lamp noise is the reference RMSE relative to the reference average; a zero average
            // gives 0 instead of a division by zero.
            double relativeLampNoiseFilt = (refAvgFilt != 0) ? resRefFilt.RamanNoiseRMSE / refAvgFilt : 0;

            // Closed-phase RMSE is the dark noise amplitude subtracted from every measured
            // variance below.
            double darkNoiseAmpRaw = resClosedRaw.RamanNoiseRMSE;
            double darkNoiseAmpFilt = resClosedFilt.RamanNoiseRMSE;

            // Arbitrary Gain Estimation (from Raman + Dark phases)
            double avgAmpRaman = resRamanDarkRaw.RamanSignalAverage;
            double avgAmpDark = resRamanDarkRaw.DarkSignalAverage;
            double noiseSumSquaredRaw = Math.Pow(resRamanDarkRaw.RamanNoiseRMSE, 2);
            double noiseSumSquaredDarkRaw = Math.Pow(resRamanDarkRaw.DarkNoiseRMSE, 2);

            double diffNoiseRaw = noiseSumSquaredRaw - Math.Pow(darkNoiseAmpRaw, 2) - Math.Pow(relativeLampNoiseRaw * avgAmpRaman, 2);
            double diffNoiseDarkRaw = noiseSumSquaredDarkRaw - Math.Pow(darkNoiseAmpRaw, 2) - Math.Pow(relativeLampNoiseRaw * avgAmpDark, 2);

            // Gain is the change in excess variance per unit change in average, divided by
            // ampSignalIn². For example, excess variances 5 and 1 with averages 1000 and 200 give
            // 4 / 800 = 0.005, then 0.005 / 1.118e-8 ≈ 4.47e5. Equal averages use a divisor of 1
            // instead of 0.
            double gainEstimate = (diffNoiseRaw - diffNoiseDarkRaw) / ((avgAmpRaman - avgAmpDark != 0) ? avgAmpRaman - avgAmpDark : 1.0) / Math.Pow(ampSignalIn, 2);

            Result.EstimatedGain = gainEstimate;
            Result.RelativeLampNoise = relativeLampNoiseRaw;

            // Rayleigh & Overall Noise Model (RAW)
            double avgRayleighRaw = resRayleighRaw.RamanSignalAverage;

            // Shot-noise variance grows linearly with the average level: ampSignalIn² × gain ×
            // Rayleigh average.
            double rayleighShotNoiseSquared = ampSignalIn * ampSignalIn * gainEstimate * avgRayleighRaw;
            double darkNoiseSquaredRaw = Math.Pow(darkNoiseAmpRaw, 2);
            double lampNoiseRawSquared = Math.Pow(relativeLampNoiseRaw * avgRayleighRaw, 2);

            double totalNoiseRaw = Math.Pow(resRayleighRaw.RamanNoiseRMSE, 2);
            // Whatever variance the shot, dark and lamp terms do not explain is treated as the
            // residual flow component.
            double rayleighFluxNoiseRawSquared = totalNoiseRaw - (rayleighShotNoiseSquared + darkNoiseSquaredRaw + lampNoiseRawSquared);

            // A negative residual is clamped to 0. The modeled total then exceeds the measured
            // variance, whereas a non-negative residual makes it equal the measured variance.
            if (rayleighFluxNoiseRawSquared < 0) rayleighFluxNoiseRawSquared = 0;

            double totalRawModeled = rayleighShotNoiseSquared + darkNoiseSquaredRaw + lampNoiseRawSquared + rayleighFluxNoiseRawSquared;

            // The four percentages always add up to 100. When the total is not positive, the raw
            // Result fields keep their earlier values.
            if (totalRawModeled > 0)
            {
                Result.TotalRawData = totalRawModeled;
                Result.DarkNoisePercentageSampleRaw = 100.0 * darkNoiseSquaredRaw / totalRawModeled;
                Result.RayleighShotNoisePercentageSampleRaw = 100.0 * rayleighShotNoiseSquared / totalRawModeled;
                Result.RayleighLampNoisePercentageSampleRaw = 100.0 * lampNoiseRawSquared / totalRawModeled;
                Result.RayleighFlowNoisePercentageSampleRaw = 100.0 * rayleighFluxNoiseRawSquared / totalRawModeled;
            }

            // Raman & Overall Noise Model (FILTERED)
            double ramanShotNoiseFiltSquared = ampSignalIn * ampSignalIn * gainEstimate * avgAmpRaman * baselineSignalRatio * baselineSignalRatio;
            double darkNoiseSquaredFilt = Math.Pow(darkNoiseAmpFilt, 2);
            double lampNoiseFiltSquared = Math.Pow(relativeLampNoiseFilt * avgAmpRaman, 2);

            double totalNoiseFilt = Math.Pow(resRamanDarkFilt.RamanNoiseRMSE, 2);
            double ramanFluxNoiseFiltSquared = totalNoiseFilt - (ramanShotNoiseFiltSquared + darkNoiseSquaredFilt + lampNoiseFiltSquared);

            if (ramanFluxNoiseFiltSquared < 0) ramanFluxNoiseFiltSquared = 0;

            double totalFiltModeled = ramanShotNoiseFiltSquared + darkNoiseSquaredFilt + lampNoiseFiltSquared + ramanFluxNoiseFiltSquared;

            // Same rule as the raw branch: the filtered percentages are written only when the
            // modeled total is positive, and they add up to 100.
            if (totalFiltModeled > 0)
            {
                Result.TotalFilteredData = totalFiltModeled;
                Result.DarkNoisePercentageSampleFilt = 100.0 * darkNoiseSquaredFilt / totalFiltModeled;
                Result.RamanShotNoisePercentageSampleFilt = 100.0 * ramanShotNoiseFiltSquared / totalFiltModeled;
                Result.RamanLampNoisePercentageSampleFilt = 100.0 * lampNoiseFiltSquared / totalFiltModeled;
                Result.RamanFlowNoisePercentageSampleFilt = 100.0 * ramanFluxNoiseFiltSquared / totalFiltModeled;
            }
        }
        
    }
}
