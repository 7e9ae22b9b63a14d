/*
 * Per-cell state for the plate calibration: the cell, a skipped flag, the three result values and
 * the load-cell and ADC signal wrappers. It reads the latest samples, places markers and estimates
 * the recent slope with a linear fit over a trailing time window. LsCalibrationEpcs finds the
 * three result values by names built from the cell.
 */
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2.Extensions;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Calibrations.LevelSensing
{
	internal class LsPlateCalibrationResult
	{
		public LsPlateCalibrationResult(LoadCell cell, LsCalibrationEpcs epcResults)
		{
			Cell = cell;
			Skipped = false;
			Results = epcResults;
		}

		public LoadCell Cell { get; }

		internal bool Skipped { get; set; }

		internal LsCalibrationEpcs Results { get; }

		internal LevelSensingSignal SignalLoadCell { get; set; }

		internal LevelSensingSignal SignalAdc { get; set; }

		public double GetAdc() => GetAdc(false, string.Empty);

		/// <summary>
		/// Both signal wrappers must be set, or this throws. A marker goes at the last index of
		/// each curve, and its colour is chosen from the number of markers already on that curve.
		/// </summary>
		public double GetAdc(bool addMarker, string label)
		{
			// Get continuous ADC value
			var adcData = SignalAdc.SignalEpc.GetSignalDataY();
			var lastWeightIndex = SignalLoadCell.SignalEpc.GetSignalDataY().Length - 1;

			if (!addMarker) return adcData.Last();

			// Add marker
			SignalAdc.SignalEpc.AddXMarkerToIndex(label, Helper.GetColor(SignalAdc.SignalEpc.SIGNAL_MARKER_X?.Length ?? 0), adcData.Length - 1);
			SignalLoadCell.SignalEpc.AddXMarkerToIndex(label, Helper.GetColor(SignalLoadCell.SignalEpc.SIGNAL_MARKER_X?.Length ?? 0), lastWeightIndex);

			return adcData.Last();
		}

		public (double x, double slope) GetAdcSignalChange(TimeSpan window) => GetSignalChange(SignalAdc, window);

		public (double x, double slope) GetLoadCellSignalChange(TimeSpan window) => GetSignalChange(SignalLoadCell, window);

		/// <summary>
		/// Callers receive the latest sample together with the fitted slope.
		/// </summary>
		private (double x, double slope) GetSignalChange(LevelSensingSignal signal, TimeSpan window)
		{
			var yValues = signal.SignalEpc.GetSignalDataY();
			var step = signal.SignalEpc.X_STEP;
			var latestY = yValues.Last();
			// Holds the number of samples in the window. Example: an 8 s window with X_STEP 0.5
			// gives 16 samples.
			var signalAcquisitionRateHz = (int)(window.TotalSeconds / step);

			// A window with fewer than two samples, or more than the data holds, returns slope 0.
			// WaitTillAdcStable treats a 0 slope as stable once the threshold is reached.
			if (signalAcquisitionRateHz < 2 || signalAcquisitionRateHz > yValues.Length)
			{
				// not supported
				return (latestY, 0);
			}

			var targetY = yValues.Skip(yValues.Length - signalAcquisitionRateHz).ToArray();
			var x = new double[signalAcquisitionRateHz];
			var y = new double[signalAcquisitionRateHz];

			for (int i = 0; i < signalAcquisitionRateHz; i++)
			{
				// X values restart at 0 for each window, so the slope is in Y units per X_STEP
				// unit of time.
				x[i] = i * step;
				y[i] = targetY[i];
			}

			Analysis.Math.LinFit(x, y, out var slope, out var yshift, out var linDev);
			return (latestY, slope);
		}

		public double GetWeight()
		{
			// Throws on an empty signal because Last needs at least one sample.
			var weightData = SignalLoadCell.SignalEpc.GetSignalDataY();
			return weightData.Last();
		}
	}

	internal class LsCalibrationEpcs
	{
		public LsCalibrationEpcs(DataResultValue oldCalib, DataResultValue newCalib, DataResultValue newWeight)
		{
			OldCalibration = oldCalib;
			NewCalibration = newCalib;
			NewWeight = newWeight;
		}

		internal DataResultValue OldCalibration { get; }

		internal DataResultValue NewCalibration { get; }

		internal DataResultValue NewWeight { get; }

		/// <summary>
		/// Each cell needs three entries named after it, ending in CalibrationOld, CalibrationNew
		/// and CalibratedWeight; a missing one throws.
		/// </summary>
		internal static LsCalibrationEpcs CreateForCell(LoadCell cell, TestXmlData xmlData)
		{
			if (!xmlData.ResultValues.TryGetValue($"{cell}CalibrationOld", out var oldCalib))
			{
				throw new Exception($"Result Value '{cell}CalibrationOld' missing in EPC results");
			}

			if (!xmlData.ResultValues.TryGetValue($"{cell}CalibrationNew", out var newCalib))
			{
				throw new Exception($"Result Value '{cell}CalibrationNew' missing in EPC results");
			}

			if (!xmlData.ResultValues.TryGetValue($"{cell}CalibratedWeight", out var newWeight))
			{
				throw new Exception($"Result Value '{cell}CalibratedWeight' missing in EPC results");
			}

			return new LsCalibrationEpcs(oldCalib, newCalib, newWeight);
		}
	}
}
