using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.Analysis;
using System.Diagnostics;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    /// <summary>
    /// Keeps one channel's samples and the thresholds used to judge them; IsValid stays false until
    /// Calculate passes.
    /// </summary>
    internal class HealthChannel
    {
        #region Class Data Members

        private const double _cDATARATE = 10.012135922330097;

        private List<double> _DataPoints;

        private bool _IsValid;

        private int _NumDataPointsNeededForAnalyisis;

        private double _AllowedVariance;

        private double _MinValue;

        private int _MinConstSignalTime;

        private List<double> _ValuesX;

        private string _ChannelName;

        #endregion  // Class Data Members

        #region Properties

        /// <summary>
        /// Name of Channel
        /// </summary>
        public string ChannelName
        {
            get { return _ChannelName; }
            set { _ChannelName = value; }
        }

        #endregion  // Properties

        #region Class Constructors

        /// <summary>
        /// Constructor at Create
        /// </summary>
        /// <param name="channelName">Name of the channel</param>
        /// <param name="minValue">minimum value for pressure</param>
        /// <param name="allowedVariance">allowed variance/noise</param>
        /// <param name="minConstSignalTime">const. signal time in minutes</param>
        public HealthChannel(string channelName, double minValue, double allowedVariance, int minConstSignalTime )
        {
            _ChannelName = channelName;
            // Set through the property so the required sample count is derived too; assigning the
            // field directly would leave that count at zero.
            MinConstantSignalTime = minConstSignalTime;
            _AllowedVariance = allowedVariance;
            _DataPoints = new List<double>();
            _ValuesX = new List<double>();
            _IsValid = false;
            _MinValue = minValue;
        }

        #endregion  // Class Constructors

        #region Functions

        /// <summary>
        /// Minimum Time Span the measurement is constant
        /// </summary>
        public int MinConstantSignalTime
        {
            get { return _MinConstSignalTime; }
            set
            {
                _MinConstSignalTime = value;
                // Truncated to whole samples, so 3 minutes gives (int)(3 * 10.0121...) = 30
                // samples needed for the constant-signal check.
                _NumDataPointsNeededForAnalyisis = (int)(_MinConstSignalTime * _cDATARATE);
            }
        }

        /// <summary>
        /// Min Allowed Value
        /// </summary>
        public double MinValue
        {
            get { return _MinValue; }
            set { _MinValue = value; }
        }

        /// <summary>
        /// Max. Variance allowed in the signal. -1 is don't check.
        /// </summary>
        public double AllowedVariance
        {
            get { return _AllowedVariance; }
            set { _AllowedVariance = value; }
        }

        /// <summary>
        /// Is recorded Data valid
        /// </summary>
        public bool IsValid
        {
            get { return _IsValid; }
            set { _IsValid = value; }
        }

        /// <summary>
        /// Recorded Data Points
        /// </summary>
        public List<double> DataPoints
        {
            get { return _DataPoints; }
            set { _DataPoints = value; }
        }

        /// <summary>
        /// Start calculation
        /// </summary>
        /// <returns></returns>
        public bool Calculate()
        {
            double mean = Math.Mean(DataPoints.ToArray());
            // A low mean ends the check early, skipping the fit and the steadiness check.
            if (mean < _MinValue)
            {
                //note Mean of all data points is below the minimum threshold
                _IsValid = false;
                return (false);
            }

            //Generate x values array for analysis
            for (int i = _ValuesX.Count; i < _DataPoints.Count; i++)
            {
                _ValuesX.Add(i * _cDATARATE);
            }

            double slope, intercept, wme;
            // The fit is only written to debug output; validity comes from CheckPressure alone.
            Math.LinFit(_ValuesX.ToArray(), _DataPoints.ToArray(), out slope, out intercept, out wme);
            Debug.WriteLine(string.Format(CultureInfo.InvariantCulture, "LinFit: {0}: Datapoints: mean {1}, slope: {2}, intercept: {3}, wme: {4}",_ChannelName, mean, slope, intercept, wme));

            //check if constant signal and (optional) recorded data is within limit
            _IsValid = PumpTests.CheckPressure(DataPoints.ToArray(), _NumDataPointsNeededForAnalyisis, mean, _AllowedVariance);              

            return (_IsValid);
        }

        /// <summary>
        /// Clear the recorded data.
        /// </summary>
        public void Clear()
        {
            _DataPoints.Clear();
            // Both lists are cleared together so the next Calculate rebuilds x values from index
            // 0.
            _ValuesX.Clear();
            _IsValid = false;
        }
        #endregion  // Functions
    }
}
