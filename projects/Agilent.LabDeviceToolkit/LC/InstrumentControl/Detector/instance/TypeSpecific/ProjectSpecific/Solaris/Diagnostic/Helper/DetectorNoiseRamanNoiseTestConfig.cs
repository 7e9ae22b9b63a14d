/*
 * Settings for a Raman noise test: which phases run, a warm-up time and an analysis time per
 * phase, with defaults of 30 seconds and three minutes each.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.Diagnostic.Helper
{
    using System;
    using static Detectors.ICL_Det_Solaris_RamanNoiseTest;

    public class DetectorNoiseRamanNoiseTestConfig
    {
        public bool DevMode { get; set; }

        public int PKWD { get; set; } = 6;

        /// <summary>
        /// Defaults to all four phases in the order Raman, Dark, Rayleigh, Closed.
        /// </summary>
        public Phase[] ActivePhases { get; set; } = { Phase.Raman, Phase.Dark, Phase.Rayleigh, Phase.Closed };

        public TimeSpan WarmupTime { get; set; } = TimeSpan.FromSeconds(30);

        public TimeSpan TimeAnalysisRaman { get; set; } = TimeSpan.FromMinutes(3);

        public TimeSpan TimeAnalysisDark { get; set; } = TimeSpan.FromMinutes(3);

        public TimeSpan TimeAnalysisRayleigh { get; set; } = TimeSpan.FromMinutes(3);

        public TimeSpan TimeAnalysisClosed { get; set; } = TimeSpan.FromMinutes(3);
    }
}
