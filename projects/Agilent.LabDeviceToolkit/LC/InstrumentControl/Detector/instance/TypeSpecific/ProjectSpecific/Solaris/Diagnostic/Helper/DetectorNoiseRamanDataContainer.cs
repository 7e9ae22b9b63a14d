/*
 * Holds the raw signal arrays of a Raman noise test for the four measurement phases, together with
 * the data rate. Each dictionary starts empty and is keyed by the SignalType of
 * ICL_Det_Solaris_RamanNoiseTest.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.Diagnostic.Helper
{
    using System.Collections.Generic;
    using static Detectors.ICL_Det_Solaris_RamanNoiseTest;

    public class DetectorNoiseRamanDataContainer
    {
        // to be used for every signalType we got: should contain raw signal
        public Dictionary<SignalType, double[]> Raman { get; set; } = new Dictionary<SignalType, double[]>();

        public Dictionary<SignalType, double[]> Dark { get; set; } = new Dictionary<SignalType, double[]>();

        public Dictionary<SignalType, double[]> Rayleigh { get; set; } = new Dictionary<SignalType, double[]>();

        public Dictionary<SignalType, double[]> Closed { get; set; } = new Dictionary<SignalType, double[]>();

        /// <summary>
        /// Frequency in hertz that applies to the arrays above.
        /// </summary>
        public double DataFrequencyHz { get; set; }
    }
}
