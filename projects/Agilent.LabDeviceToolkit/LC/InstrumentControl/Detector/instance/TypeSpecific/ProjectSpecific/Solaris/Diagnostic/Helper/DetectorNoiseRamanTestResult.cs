/*
 * Result model for the Raman noise test: signal statistics, raw and filtered, for each phase and
 * for the reference, the configuration used, and derived gain and noise share figures. It only
 * carries data; nothing here computes the values.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.Diagnostic.Helper
{
    using System;

    /// <summary>
    /// Mean and noise figures for one signal; the two SNR values are nullable, so they can be left
    /// unset.
    /// </summary>
    public class DetectorNoiseSignalStats
    {
        // mean of signal in progress
        public double SignalAverage { get; set; }

        // peak to peak noise
        public double NoiseP2P { get; set; }

        // root mean square noise
        public double NoiseRMSE { get; set; }

        // simple SNR based on p2p noise
        public double? SnrP2P { get; set; }

        // simple SNR based on RMSE noise
        public double? SnrRMSE { get; set; }
    }

    public class DetectorNoiseRamanTestResult
    {
        /// <summary>
        /// Fixed default written into every new result instance.
        /// </summary>
        public long Version { get; set; } = 20260204001;

        public DetectorNoiseRamanNoiseTestConfig TestConfig { get; set; }

        // stats independent of each other
        public DetectorNoiseSignalStats Raman { get; set; }

        public DetectorNoiseSignalStats RamanFiltered { get; set; }

        public DetectorNoiseSignalStats RamanDark { get; set; }

        public DetectorNoiseSignalStats RamanDarkFiltered { get; set; }

        public DetectorNoiseSignalStats Rayleigh { get; set; }

        public DetectorNoiseSignalStats RayleighFiltered { get; set; }

        public DetectorNoiseSignalStats Closed { get; set; }

        public DetectorNoiseSignalStats ClosedFiltered { get; set; }

        public DetectorNoiseSignalStats Reference { get; set; }

        public DetectorNoiseSignalStats ReferenceFiltered { get; set; }

        // some values dependent on each other
        public double EstimatedGain { get; set; }

        public double RelativeLampNoise { get; set; }

        /// <summary>
        /// Raw-data breakdown: a total plus dark, shot, lamp and flow noise shares, named as
        /// percentages of the sample.
        /// </summary>
        public double TotalRawData { get; set; }
        public double DarkNoisePercentageSampleRaw { get; set; }
        public double RayleighShotNoisePercentageSampleRaw { get; set; }
        public double RayleighLampNoisePercentageSampleRaw { get; set; }
        public double RayleighFlowNoisePercentageSampleRaw { get; set; }

        /// <summary>
        /// The same breakdown for filtered data, using Raman terms where the raw set uses Rayleigh
        /// ones.
        /// </summary>
        public double TotalFilteredData { get; set; }
        public double DarkNoisePercentageSampleFilt { get; set; }
        public double RamanShotNoisePercentageSampleFilt { get; set; }
        public double RamanLampNoisePercentageSampleFilt { get; set; }
        public double RamanFlowNoisePercentageSampleFilt { get; set; }
    }
}
