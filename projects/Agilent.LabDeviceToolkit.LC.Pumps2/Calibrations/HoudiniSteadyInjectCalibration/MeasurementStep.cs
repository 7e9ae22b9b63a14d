/*
 * Records one calibration reading: meter current, position, pressure and raw pressure, with a UTC
 * timestamp and an optional estimated pressure. ToString formats the reading as a log line.
 */
using System;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Calibrations.HoudiniSteadyInjectCalibration
{
	public class MeasurementStep
	{
		/// <summary>
		/// Set once to the construction time; the setter-free property keeps it fixed.
		/// </summary>
		public DateTime TimeStampUtC { get; }

		[History("4.2.2.0")]
		public double MeterCurrent { get; set; }

		[History("4.2.2.0")]
		public double MeterPosition { get; set; }

		[History("4.2.2.0")]
		public double Pressure { get; set; }

		[History("4.2.2.0")]
		public double PressureRaw { get; set; }

		public double EstimatedPressure { get; set; }

		public MeasurementStep()
		{
			TimeStampUtC = DateTime.UtcNow;
		}

		public override string ToString()
		{
			// The estimate part is added only when the estimate is positive. Example: Pressure 102
			// and Estimated 100 give " || Estimated: 100 bar Delta: 2.00 bar".
			var estimatedPressure = EstimatedPressure > 0
				? $" || Estimated: {EstimatedPressure.ToString("0", CultureInfo.InvariantCulture) } bar " +
					$"Delta: {(Pressure - EstimatedPressure).ToString("0.00", CultureInfo.InvariantCulture)} bar"
				: "";
				// Apart from the estimate part, the numbers and the timestamp use current-culture
				// formatting because no culture is passed.
				return $"{TimeStampUtC}: MeterCurrent: {MeterCurrent} counts " +
				$" MeterPosition: {MeterPosition} ul " +
				$" PumpPressure: {Pressure} bar" +
				$"  PumpRawPressure: {PressureRaw} bar{estimatedPressure}";
		}
	}
}
