/*
 * Collects calibration results as two parallel lists of flow values and correction factors, plus
 * measured flow, measured pressure and filter pressure readings that the caller sets.
 */
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data
{
    public class FSAC_Result
    {
        List<double> _FlowValues;
        List<double> _CorrectionFactors;
        int _Length;
        double _FilterPressure;
        double _MeasuredPressure;
        double _MeasuredFlow;

        public FSAC_Result()
        {
            _FlowValues = new List<double>();
            _CorrectionFactors = new List<double>();
            _Length = _FlowValues.Count;
        }

        /// <summary>
        /// Appends to both lists together, so index i of FlowValues pairs with index i of
        /// CorrectionFactors, then refreshes the cached Length.
        /// </summary>
        public void AddCalibrationPoint(double flowValue, double corrValue)
        {
            _FlowValues.Add(flowValue);
            _CorrectionFactors.Add(corrValue);
            _Length = _FlowValues.Count;
        }

        public List<double> FlowValues
        {
            get { return _FlowValues; }
        }

        public List<double> CorrectionFactors
        {
            get { return _CorrectionFactors; }
        }

        /// <summary>
        /// This is a cached count refreshed only by AddCalibrationPoint. Items added directly to
        /// the returned lists do not change it.
        /// </summary>
        public int Length
        {
            get { return _Length; }
        }

        public double MeasuredFlow
        {
            get
            {
                return _MeasuredFlow;
            }
            set
            {
                _MeasuredFlow = value;
            }
        }

        public double MeasuredPressure
        {
            get
            {
                return _MeasuredPressure;
            }
            set
            {
                _MeasuredPressure = value;
            }
        }

        public double FilterPressure
        {
            get
            {
                return _FilterPressure;
            }
            set
            {
                _FilterPressure = value;
            }
        }
    }
}
