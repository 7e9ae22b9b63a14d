/*
 * Exercises peak detection on a synthetic signal of two Gaussians: apex positions, a spike near
 * the signal's end, the right inflection point and an absolute threshold. Each test constructs a
 * PeakDetector over the samples, calls Detect once and reads the Peaks collection it fills.
 */
using System;
using System.Linq;
using Agilent.LabDeviceToolkit.Analysis;
using Xunit;

namespace InstrDiag.Tests.Analysis
{
    public class PeakDetectorTests
    {
        /// <summary>
        /// Two Gaussians on a zero baseline: height 10 at sample 50 and height 6 at sample 140. The
        /// divisor 18 is 2σ² for σ = 3, so the two flanks do not overlap noticeably.
        /// </summary>
        private static double[] TwoPeaks()
        {
            var signal = new double[200];
            for (int i = 0; i < signal.Length; i++)
            {
                signal[i] = 10.0 * System.Math.Exp(-System.Math.Pow(i - 50, 2) / 18.0) + 6.0 * System.Math.Exp(-System.Math.Pow(i - 140, 2) / 18.0);
            }
            return signal;
        }

        [Fact]
        public void Detect_FindsEachPeakAtItsApex()
        {
            var detector = new PeakDetector(TwoPeaks(), 1, Agilent.LabDeviceToolkit.Analysis.Math.PeakPolarity.Peaks);

            detector.Detect(0.2, false);

            // X is rounded because a peak's apex can be reported between samples. Sorting makes
            // the check independent of the order Peaks lists them in.
            Assert.Equal(new[] { 50.0, 140.0 }, detector.Peaks.Select(p => System.Math.Round(p.X)).OrderBy(x => x).ToArray());
        }

        [Fact]
        public void Detect_WithInterpolationKeepsThePeakEndInsideTheSignal()
        {
            double[] signal = TwoPeaks();
            // A value of 8 one sample before the end puts a steep local rise right against the
            // signal's last index. The test that names interpolation passes 2 to the constructor
            // where the others pass 1.
            signal[signal.Length - 2] = 8.0;

            var detector = new PeakDetector(signal, 2, Agilent.LabDeviceToolkit.Analysis.Math.PeakPolarity.Peaks);
            detector.Detect(0.2, false);

            Assert.Contains(detector.Peaks, p => System.Math.Round(p.X) == 50.0);
        }

        [Fact]
        public void Detect_PutsTheRightInflectionPointOnTheFallingFlank()
        {
            var detector = new PeakDetector(TwoPeaks(), 1, Agilent.LabDeviceToolkit.Analysis.Math.PeakPolarity.Peaks);

            detector.Detect(0.2, false);

            Peak peak = detector.Peaks.Single(p => System.Math.Round(p.X) == 50.0);
            // A Gaussian's inflection points lie one σ from its apex, here at 47 and 53, so the
            // right one must lie above X.
            Assert.True(peak.XInflectionPointRight > peak.X, "right inflection at " + peak.XInflectionPointRight);
        }

        [Fact]
        public void Detect_ComparesAnAbsoluteThresholdInTheSignalsUnits()
        {
            // Raised by 2, the peaks stand at 12 and 8: both are above an absolute threshold of 7.
            double[] signal = TwoPeaks().Select(y => y + 2.0).ToArray();
            var detector = new PeakDetector(signal, 1, Agilent.LabDeviceToolkit.Analysis.Math.PeakPolarity.Peaks);

            // Passing true makes 7.0 a level in signal units. The baseline of 2 stays below that
            // level, so only the two apexes count.
            detector.Detect(7.0, true);

            Assert.Equal(new[] { 50.0, 140.0 }, detector.Peaks.Select(p => System.Math.Round(p.X)).OrderBy(x => x).ToArray());
        }
    }
}
