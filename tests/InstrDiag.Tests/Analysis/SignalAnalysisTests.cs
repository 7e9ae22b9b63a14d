/*
 * Exercises the signal analysis library on synthetic data: drift and noise from a streaming
 * calculator, peak finding and integration by two peak analyzers, descriptive statistics and
 * numerical integrals, and real and complex radix-2 FFTs. Each expected value follows from the
 * closed form used to build the input, so the tests need no stored reference data.
 */
using System;
using System.Linq;
using Agilent.LabDeviceToolkit.Analysis;
using Xunit;

namespace InstrDiag.Tests.Analysis
{
    public class SignalAnalysisTests
    {
        [Fact]
        public void AstmCalculator_GivesDriftPerHourAndPeakToPeakNoise()
        {
            // 1 s samples rising 0.001 per second (3.6 per hour) with +-0.05 noise (+--+ repeating)
            var calc = new ASTMCalculator(10, 10, 1.0) { AnalysisDataWindow = 60 };
            double newDrift = double.NaN, newNoise = double.NaN;
            calc.NewDriftCalculation += value => newDrift = value;
            calc.NewNoiseCalculation += value => newNoise = value;
            calc.InitRun();
            calc.AddAllData(Enumerable.Range(0, 600).Select(t => 2.0 + 0.001 * t + (t % 4 == 0 || t % 4 == 3 ? 0.05 : -0.05)).ToArray());

            // CurrentDrift and CurrentDriftPerHour both must equal 3.6, so both report per hour
            // here. The ±0.05 pattern gives a peak-to-peak of 0.1.
            Assert.Equal(3.6, calc.CurrentDrift, 6);
            Assert.Equal(3.6, calc.CurrentDriftPerHour, 6);
            Assert.Equal(0.1, calc.CurrentNoise, 4);
            // The values the last events carried must equal the final Current values, so the last
            // events report the last calculation.
            Assert.Equal(calc.CurrentDrift, newDrift, 9);
            Assert.Equal(calc.CurrentNoise, newNoise, 9);
        }

        [Fact]
        public void AstmCalculator_WithoutTimeIntervalRefusesData()
        {
            // Built with the parameterless constructor, the calculator has no time interval, so
            // even a single sample must make AddData throw DriftNoiseException.
            Assert.Throws<DriftNoiseException>(() => new ASTMCalculator().AddData(new double[] { 1.0 }));
        }

        /// <summary>
        /// sigma and center are in samples. Each point is baseline + height · exp(−((i −
        /// center)/σ)²/2).
        /// </summary>
        private static double[] GaussianPeakOnBaseline(int count, double center, double sigma, double height, double baseline)
        {
            return Enumerable.Range(0, count).Select(i => baseline + height * System.Math.Exp(-System.Math.Pow((i - center) / sigma, 2) / 2)).ToArray();
        }

        [Fact]
        public void EnhancedPeakAnalyzer_FindsPeakTimeAndArea()
        {
            var data = GaussianPeakOnBaseline(400, 200, 10, 5.0, 0.0);
            var time = Enumerable.Range(0, 400).Select(i => i * 0.5).ToArray();
            var analyzer = new EnhancedPeakAnalyzer(data, time);
            // At 0.5 s per sample, the peak at sample 200 lies at 100 s and its σ of 10 samples is
            // 5 s. The full area is therefore 5 × 5 × √(2π) ≈ 62.7, and the lower bound of 90 %
            // leaves room for the tails cut off before the threshold crossings.
            analyzer.StartAnalysis(0.5, 2.0);

            var peak = Assert.Single(analyzer.Peaks);
            Assert.Equal(100.0, peak.MaximumTime, 0);
            // area of the peak above the threshold crossing: height * sigma * sqrt(2 pi), in seconds
            Assert.InRange(peak.Integral(IntegrationType.Simpson, false), 0.9 * 5.0 * 5.0 * System.Math.Sqrt(2 * System.Math.PI), 5.0 * 5.0 * System.Math.Sqrt(2 * System.Math.PI));
        }

        [Fact]
        public void PeakAnalyzer_FindsEachPeakMaximum()
        {
            // The peaks have heights 4 and 8 at samples 80 and 200, each with σ 6. PeakMaximum(0)
            // must be the earlier and lower one, so peaks are numbered by position, not by size.
            var data = GaussianPeakOnBaseline(300, 80, 6, 4.0, 0.0).Zip(GaussianPeakOnBaseline(300, 200, 6, 8.0, 0.0), (a, b) => a + b).ToArray();
            var analyzer = new PeakAnalyzer(data, 1.0);

            // ErrorDescription is joined into the failure message so that a failing check shows
            // the analyzer's reasons.
            Assert.False(analyzer.ErrorOccurred, string.Join("; ", analyzer.ErrorDescription));
            Assert.Equal(2, analyzer.NumberOfPeaks);
            Assert.Equal(4.0, analyzer.PeakMaximum(0), 1);
            Assert.Equal(8.0, analyzer.PeakMaximum(1), 1);
        }

        [Fact]
        public void PeakAnalyzer_MeasuresTheFullWidthAtHalfMaximum()
        {
            var data = GaussianPeakOnBaseline(300, 150, 8, 5.0, 0.0);
            var analyzer = new PeakAnalyzer(data, 1.0);

            // 2√(2 ln 2) × 8 ≈ 18.84. The range 18–19.5 allows for the width being taken between
            // sampled points, with 50 passed as the level.
            Assert.Equal(1, analyzer.NumberOfPeaks);
            // full width at half maximum of a Gaussian: 2 sqrt(2 ln 2) sigma, about 18.8 samples
            Assert.InRange(analyzer.PeakWidth(0, 50), 18.0, 19.5);
        }

        [Fact]
        public void Statistics_GiveMeanSpreadAndIntegrals()
        {
            var values = new double[] { 2, 4, 4, 4, 5, 5, 7, 9 };
            // The sum 40 over 8 values gives a mean of 5. The squared deviations sum to
            // 9+1+1+1+0+0+4+16 = 32, divided by n − 1 = 7, so this is the sample variance. RSTD is
            // the standard deviation as a percentage of the mean: √(32/7) × 100 / 5.
            Assert.Equal(5.0, Statistics.Average(values));
            Assert.Equal(32.0 / 7.0, Statistics.Variance(values), 12);
            Assert.Equal(System.Math.Sqrt(32.0 / 7.0) * 100.0 / 5.0, Statistics.RSTD(values), 12);
            Assert.Equal(2.0, Statistics.Minimum(values));
            Assert.Equal(9.0, Statistics.Maximum(values));

            // a peak of area 5 * 4 * sqrt(2 pi) * 0.1 on a baseline of 1, 100 intervals of 0.1 s
            var peak = GaussianPeakOnBaseline(101, 50, 4, 5.0, 1.0);
            double area = 5.0 * 4.0 * System.Math.Sqrt(2 * System.Math.PI) * 0.1;
            foreach (var method in new[] { IntegrationType.Simpson, IntegrationType.Trapez, IntegrationType.Bode })
            {
                // 101 points give 100 intervals of 0.1 s, so the baseline of 1 adds 1 × 10 = 10 to
                // the raw integral. With the last argument true, that baseline is removed and only
                // the peak's area of about 5.013 remains. The same holds for all three rules, and
                // 100 intervals is both even and a multiple of four.
                Assert.Equal(area + 10.0, Statistics.CalculateIntegral(peak, 0.1, method, false), 3);
                Assert.Equal(area, Statistics.CalculateIntegral(peak, 0.1, method, true), 3);
            }
            // the baseline joining rising end values is removed as well
            var ramp = peak.Select((v, i) => v + 0.02 * i).ToArray();
            // Adding 0.02 × i lifts the end values to about 1 and 3 and is itself a straight line
            // between them. Removing the line through the end values therefore leaves the same
            // area as before.
            Assert.Equal(area, Statistics.CalculateIntegral(ramp, 0.1, IntegrationType.Simpson, true), 3);
        }

        [Fact]
        public void RealFft_FindsTheToneAndTransformsBack()
        {
            const int n = 64;
            // A cosine of amplitude 2 in bin 5 of 64, on an offset of 3. With ScaleModes.FFT, the
            // DC bin must hold the mean 3 and bin 5 half the amplitude, 1. Every other bin of the
            // spectrum must be zero.
            var signal = Enumerable.Range(0, n).Select(i => 3.0 + 2.0 * System.Math.Cos(2 * System.Math.PI * 5 * i / n)).ToArray();
            var fft = new FFTRad2Real(n, ScaleModes.FFT);
            Assert.True(fft.IsValidLength());
            var spectrum = new Complex[fft.GetSpectrumLength()];
            // The spectrum array is sized by GetSpectrumLength, the length fft fills for a real
            // input of 64 samples.
            fft.fft(signal, spectrum);

            Func<Complex, double> abs = c => System.Math.Sqrt(c.Re * c.Re + c.Im * c.Im);
            Assert.Equal(3.0, spectrum[0].Re, 9);
            Assert.Equal(1.0, abs(spectrum[5]), 9);
            Assert.All(spectrum.Where((c, k) => k != 0 && k != 5), c => Assert.Equal(0.0, abs(c), 9));

            var back = new double[n];
            // The inverse must restore all 64 input samples to nine decimals.
            fft.ifft_preservespectrum(spectrum, back);
            for (int i = 0; i < n; i++)
            {
                Assert.Equal(signal[i], back[i], 9);
            }
        }

        [Fact]
        public void ComplexFft_RoundTripsAndRefusesBadLength()
        {
            var fft = new FFTRad2(8, ScaleModes.Symmetric);
            var time = Enumerable.Range(0, 8).Select(i => new Complex(i, -i)).ToArray();
            var freq = new Complex[8];
            fft.fft(time, freq);
            // The real parts 0 + 1 + … + 7 sum to 28. Symmetric scaling divides by √8 in each
            // direction, so ifft restores i − i·j.
            Assert.Equal(28.0 / System.Math.Sqrt(8), freq[0].Re, 9);
            var back = new Complex[8];
            fft.ifft(freq, back);
            for (int i = 0; i < 8; i++)
            {
                Assert.Equal(i, back[i].Re, 9);
                Assert.Equal(-i, back[i].Im, 9);
            }
            int actual;
            // A length of zero must be rejected; the value written to actual is not checked.
            Assert.False(FFTRad2.CheckValidLength(0, out actual));
        }
    }
}
