/*
 * Checks three numeric routines of the detector algorithms against synthetic data whose answers
 * are known in closed form: per-minute Raman noise after drift removal, a 2D Gaussian fit of an
 * excitation/emission map, and a bounded Levenberg–Marquardt fit. Each test builds its input from
 * formulas, calls one static method or one solver once, and compares the results to a stated
 * number of decimal places.
 */
using System;
using System.Linq;
using Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration;
using Agilent.SharedTestAlgorithms.Detector.RamanNoise;
using Xunit;

namespace InstrDiag.Tests.Analysis
{
    public class DetectorAlgorithmTests
    {
        [Fact]
        public void RamanNoise_IsMeasuredPerMinuteAfterDetrending()
        {
            // 3 minutes at 2 Hz: Raman 100 with +-1 noise (+--+ repeating) on a slow drift, dark 10 with +-0.5
            var raman = Enumerable.Range(0, 360).Select(i => 100.0 + 0.01 * i + (i % 4 == 0 || i % 4 == 3 ? 1.0 : -1.0)).ToArray();
            var dark = Enumerable.Range(0, 360).Select(i => 10.0 + (i % 4 == 0 || i % 4 == 3 ? 0.5 : -0.5)).ToArray();

            // 360 samples at 2 Hz span 180 s, which makes three one-minute intervals. The expected
            // height is the Raman mean minus the dark mean, 100 − 10 = 90, plus the drift's mean
            // 0.01 × 179.5, where 179.5 is the mean index of 0..359. Once the slope is removed,
            // the +1, −1, −1, +1 pattern has a peak-to-peak of 2 and an RMS of 1, and the dark
            // pattern has a peak-to-peak of 1.
            var result = RamanNoiseCalculator.CalculateNoise(raman, 2.0, dark, 2.0);

            Assert.Equal(3, result.NumRamanIntervals);
            Assert.Equal(90.0 + 0.01 * 179.5, result.RamanSignalHeight, 9);
            Assert.Equal(2.0, result.RamanNoiseP2P, 6);
            Assert.Equal(1.0, result.RamanNoiseRMSE, 6);
            Assert.Equal(1.0, result.DarkNoiseP2P, 6);
            Assert.Equal(result.RamanSignalHeight / result.RamanNoiseP2P, result.RamanSignalNoiseRatioP2P, 9);
            // A Raman sample rate of zero must be rejected. xUnit's Assert.Throws passes only for
            // exactly ArgumentException, not for a subclass of it.
            Assert.Throws<ArgumentException>(() => RamanNoiseCalculator.CalculateNoise(raman, 0.0, dark, 2.0));
        }

        [Fact]
        public void Gaussian2DFit_FindsPeakCentreAndWidths()
        {
            var ex = Enumerable.Range(0, 31).Select(i => 330.0 + i).ToArray();
            var em = Enumerable.Range(0, 41).Select(j => 430.0 + j).ToArray();
            var data = new double[ex.Length, em.Length];
            for (int i = 0; i < ex.Length; i++)
                for (int j = 0; j < em.Length; j++)
                    data[i, j] = 2.0 + 100.0 * Math.Exp(-Math.Pow(ex[i] - 345.3, 2) / (2 * 3.0 * 3.0) - Math.Pow(em[j] - 452.1, 2) / (2 * 5.0 * 5.0));

            // The grids step by 1 over 330–360 and 430–470, so the true centre (345.3, 452.1) lies
            // between grid points and the fit has to place it there. The peak sits on an offset of
            // 2 with σ of 3 and 5. Widths are compared as absolute values because the fit can
            // return either sign for σ.
            var fit = Gaussian2DFit.FitPeakGaussian2DEx(data, ex, em, 20.0);

            Assert.True(fit.Converged);
            Assert.Equal(345.3, fit.Mux, 2);
            Assert.Equal(452.1, fit.Muy, 2);
            Assert.Equal(3.0, Math.Abs(fit.Sigx), 2);
            Assert.Equal(5.0, Math.Abs(fit.Sigy), 2);
            Assert.Equal(100.0, fit.Amplitude, 1);
        }

        [Fact]
        public void Gaussian2DFit_RefusesAWindowOfFivePointsForItsSixParameters()
        {
            // One excitation row and five emission columns fall within 12 nm of the centroid (350, 450).
            var ex = new[] { 300.0, 350.0, 400.0 };
            var em = new[] { 440.0, 445.0, 450.0, 455.0, 460.0 };
            var data = new double[ex.Length, em.Length];
            for (int i = 0; i < ex.Length; i++)
                for (int j = 0; j < em.Length; j++)
                    data[i, j] = 2.0 + 100.0 * Math.Exp(-Math.Pow(ex[i] - 350.0, 2) / (2 * 20.0 * 20.0) - Math.Pow(em[j] - 450.0, 2) / (2 * 5.0 * 5.0));

            // Assert.Throws<Exception> passes only if the thrown object's type is exactly
            // System.Exception; a derived exception type would fail this check.
            Assert.Throws<Exception>(() => Gaussian2DFit.FitPeakGaussian2DEx(data, ex, em, 12.0));
        }

        [Fact]
        public void LevenbergMarquardt_FitsAnExponentialDecay()
        {
            var x = Enumerable.Range(0, 40).Select(i => i * 0.25).ToArray();
            var y = x.Select(v => 5.0 * Math.Exp(-0.7 * v) + 1.0).ToArray();
            var sig = x.Select(v => 1.0).ToArray();
            // The delegate returns the model through yModel and fills dYdA with the partial
            // derivatives for a[0] (amplitude), a[1] (decay rate) and a[2] (offset). These are e,
            // −a[0]·x·e and 1.
            MLNLF_ModelFunc_PartDeriv model = (double xv, out double yModel, double[] dYdA, double[] a) =>
            {
                double e = Math.Exp(-a[1] * xv);
                yModel = a[0] * e + a[2];
                dYdA[0] = e;
                dYdA[1] = -a[0] * xv * e;
                dYdA[2] = 1.0;
            };

            // The 40 points cover x = 0 to 9.75 with unit sigma. The fit starts from (3, 0.3, 0)
            // with every entry of the bool array true, lower bounds (−100, 0, −100) and upper
            // bounds (100, 10, 100). The true values 5, 0.7 and 1 lie inside these bounds.
            var solver = new MrqLevNonLinFit(x, y, sig, model, new[] { 3.0, 0.3, 0.0 }, 1000, 200, 5, 1e-10, 0.0,
                new[] { true, true, true }, new[] { -100.0, 0.0, -100.0 }, new[] { 100.0, 10.0, 100.0 });
            solver.FitPerform();

            // The upper 16 bits of StopCondHit must be clear. unchecked is needed because
            // 0xFFFF0000 exceeds int.MaxValue and would not compile as an int constant.
            Assert.Equal(0, solver.StopCondHit & unchecked((int)0xFFFF0000));
            Assert.Equal(5.0, solver.A[0], 4);
            Assert.Equal(0.7, solver.A[1], 4);
            Assert.Equal(1.0, solver.A[2], 4);
        }
    }
}
