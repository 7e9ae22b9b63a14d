using System;
using System.Linq;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Restores a fluorescence detector spectrum that the module sent reduced: smoothing with a
	/// centered moving average (SmoothParam points on each side, at least one) and refining with a
	/// natural cubic spline (SplineParam points inserted between neighbouring points, at least one),
	/// as the spectrum's scan information asks.
	/// </summary>
	internal static class FldSpectraDecompression
	{
		public static void SmoothAndSplineFldSpectrum(LCSignalData data)
		{
			LCScanDataInfo info = data.ScanDataInfo;
			double[] values = data.DataPoints.Select(v => (double)v).ToArray();
			if (values.Length < 2)
				return;

			if (info.SmoothControl > 0)
				values = Smooth(values, Math.Max(1, info.SmoothParam));

			if (info.SplineControl > 0)
			{
				int inserted = Math.Max(1, info.SplineParam);
				values = Spline(values, inserted);
				info.WavelengthStep = info.WavelengthStep / (inserted + 1);
			}

			data.DataPoints = Array.AsReadOnly(values.Select(v => (long)Math.Round(v)).ToArray());
			data.Count = values.Length;
		}

		private static double[] Smooth(double[] values, int halfWidth)
		{
			double[] result = new double[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				int from = Math.Max(0, i - halfWidth);
				int to = Math.Min(values.Length - 1, i + halfWidth);
				double sum = 0;
				for (int j = from; j <= to; j++)
					sum += values[j];
				result[i] = sum / (to - from + 1);
			}
			return result;
		}

		private static double[] Spline(double[] y, int inserted)
		{
			int n = y.Length;
			// Second derivatives of the natural spline (zero at both ends), unit spacing.
			double[] m = new double[n];
			double[] c = new double[n];
			double[] d = new double[n];
			for (int i = 1; i < n - 1; i++)
			{
				double rhs = 6 * (y[i + 1] - 2 * y[i] + y[i - 1]);
				double denominator = 4 - c[i - 1];
				c[i] = 1 / denominator;
				d[i] = (rhs - d[i - 1]) / denominator;
			}
			for (int i = n - 2; i > 0; i--)
				m[i] = d[i] - c[i] * m[i + 1];

			double[] result = new double[(n - 1) * (inserted + 1) + 1];
			for (int i = 0; i < n - 1; i++)
			{
				for (int k = 0; k <= inserted; k++)
				{
					double t = (double)k / (inserted + 1);
					double a = 1 - t;
					result[i * (inserted + 1) + k] = a * y[i] + t * y[i + 1]
						+ ((a * a * a - a) * m[i] + (t * t * t - t) * m[i + 1]) / 6;
				}
			}
			result[result.Length - 1] = y[n - 1];
			return result;
		}
	}
}
