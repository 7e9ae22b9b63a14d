using System;
using System.Collections.Generic;
using System.Resources;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Analysis;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
	/// <summary>
	/// Represents calibration points for a pump
	/// </summary>
	public class FSAC_Result
	{
		private List<double> _FlowValues;
		private List<double> _CorrectionFactors;
		private int _Length;
		private double _FilterPressure;
		private double _MeasuredPressure;
		private double _MeasuredFlow;

		/// <summary>
		/// Standard constructor, creates an empty calibration curve.
		/// </summary>
		public FSAC_Result()
		{
			_FlowValues = new List<double>();
			_CorrectionFactors = new List<double>();
			// Length caches the point count and must be refreshed whenever a point is added, as it
			// is here.
			_Length = _FlowValues.Count;
		}

		/// <summary>
		/// Adds the calibration points for particular flow values.
		/// </summary>
		/// <param name="flowValue">double Value - the flow value for which the pump is requested to make a calibration point.</param>
		/// <param name="corrValue">double Value - the correction value the pump returns.</param>
		public void AddCalibrationPoint(double flowValue, double corrValue)
		{
			_FlowValues.Add(flowValue);
			_CorrectionFactors.Add(corrValue);
			// Points are appended in call order with no duplicate or sort check, so the same flow
			// value can appear twice.
			_Length = _FlowValues.Count;
		}

		/// <summary>
		/// Returns te FlowValues (types: Double) in a List
		/// </summary>
		public List<double> FlowValues
		{
			// The live list is returned; adding to it directly bypasses AddCalibrationPoint and
			// leaves Length stale.
			get { return _FlowValues; }
		}

		/// <summary>
		/// Returns the Correction values in a List.
		/// </summary>
		public List<double> CorrectionFactors
		{
			get{ return _CorrectionFactors;}
		}

		/// <summary>
		/// Returns the amount of Calibration points added.
		/// </summary>
		public int Length
		{
			get { return _Length; }
		}

		/// <summary>
		/// Returns or sets the measured flow from the sensor.
		/// </summary>
		public double MeasuredFlow
		{
			get { return _MeasuredFlow; }
			set { _MeasuredFlow = value; }
		}

		/// <summary>
		/// Returns or sets the measured pressure from the pump.
		/// </summary>
		public double MeasuredPressure
		{
			get { return _MeasuredPressure; }
			set { _MeasuredPressure = value; }
		}

		/// <summary>
		/// Returns or sets the filter pressure measured from the pump.
		/// </summary>
		public double FilterPressure
		{
			get { return _FilterPressure; }
			set { _FilterPressure = value; }
		}
	}
}
