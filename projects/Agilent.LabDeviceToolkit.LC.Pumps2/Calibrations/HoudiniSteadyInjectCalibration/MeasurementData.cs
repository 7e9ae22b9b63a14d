/*
 * Holds the pressure and meter-current readings of one calibration run and predicts the pressure
 * expected at the next step. GetNextEstimatedPressure doubles the last pressure while there is
 * only one step or the last pressure is under 100. Otherwise it uses CalculateLinFit, which fits
 * pressure against meter current over the steps above 10. The fit's integer slope and offset are
 * applied one count beyond the last current.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Calibrations.HoudiniSteadyInjectCalibration
{
	public class MeasurementData
	{
		public MeasurementData(string moduleType, string moduleSerial)
		{
			ModuleType = moduleType;
			ModuleSerial = moduleSerial;
			Steps = new List<MeasurementStep>();
		}

		[History("4.2.2.0")]
		public string ModuleType { get; internal set; }

		[History("4.2.2.0")]
		public string ModuleSerial { get; internal set; }

		[History("4.2.2.0")]
		public List<MeasurementStep> Steps { get; }

		public MeasurementStep Last() => Steps.Last();

		public double GetNextEstimatedPressure()
		{
			// no step available yet
			if (!Steps.Any()) return 0;

			var lastStep = Steps.Last();
			// Early phase: with a last pressure of 40 the estimate is 80; with no steps the
			// estimate is 0.
			if (Steps.Count == 1 || lastStep.Pressure < 100) return lastStep.Pressure * 2.0;

			int slope = 1;
			int yShift = 0;
			(slope, yShift, _) = CalculateLinFit();

			// The fit works on pressure times 1000, so dividing by 1000 gives the result back in
			// pressure units. Example: current 500, slope 2000, yShift 0 gives 501 * 2000 / 1000 =
			// 1002.
			return ((lastStep.MeterCurrent + 1) * slope + yShift) / 1000;
		}

		public (int slope, int yShift, double linDev) CalculateLinFit()
		{
			// use all values with pressure over 10 bar to make the fit
			var vals = Steps.Where(m => m.Pressure > 10)
				.Select(m => new { m.MeterCurrent, Pressure = m.Pressure * 1000})
				.ToList();

			// The fit needs at least two points above 10, so this throws even when several steps
			// exist but most are low.
			if (vals.Count < 2)
			{
				throw new AbortedBySystemException(404, "Calculation failed: No pressure values or only pressure values <= 10bar found!");
			}

			Analysis.Math.LinFit(vals.Select(l => l.MeterCurrent).ToArray(),
						vals.Select(l => l.Pressure).ToArray(),
						out var slope, out var yShift, out var linDev);
			// Scaling pressure by 1000 before rounding keeps three decimals of resolution in the
			// integer slope and offset.
			return ((int)Math.Round(slope, MidpointRounding.AwayFromZero), (int)Math.Round(yShift, MidpointRounding.AwayFromZero), linDev);
		}
	}
}
