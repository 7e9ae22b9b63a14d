/*
 * Holds the result of a holmium oxide test: a spectrum plus a list of expected versus measured
 * peak positions. Peak objects can only be made through its two factory methods, which fill all
 * three values together so that Deviation equals PositionMeasured minus PositionExpected.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.Data
{
    using System.Collections.Generic;

    public class HolmiumOxideData
    {
        public SpectrumData Spectrum { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add peaks without a null check.
        /// </summary>
        public List<Peak> Peaks { get; set; } = new List<Peak>();
    }

    public class Peak
    {
        public double PositionExpected { get; private set; }

        public double PositionMeasured { get; private set; }

        public double Deviation { get; private set; }

        private Peak()
        {
        }

        /// <summary>
        /// Example: expected 100 and measured 101 gives a Deviation of 1.
        /// </summary>
        public static Peak PeakByMeasurement(double expected, double measured)
        {
            return new Peak()
            {
                PositionExpected = expected,
                PositionMeasured = measured,
                Deviation = measured - expected
            };
        }

        /// <summary>
        /// Derives the measured position from the deviation; for example, expected 100 with
        /// deviation -0.5 gives a measured position of 99.5.
        /// </summary>
        public static Peak PeakByDeviation(double expected, double deviation)
        {
            return new Peak()
            {
                PositionExpected = expected,
                PositionMeasured = expected + deviation,
                Deviation = deviation
            };
        }
    }

    public class SpectrumData
    {
        public enum SpectrumType
        {
            Unknown,
            Absorbance,
            Intensity,
        }

        /// <summary>
        /// Start, Stop and Step describe the axis that Data is sampled on; this class does not
        /// check that Data's length fits them.
        /// </summary>
        public double Start { get; set; }

        public double Stop { get; set; }

        public double Step { get; set; }

        public SpectrumType Type { get; set; }

        public double[] Data { get; set; }
    }
}
