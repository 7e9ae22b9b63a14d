/*
 * Pairs a Raman series with a dark series and takes the signal height from the difference of their
 * averages. It passes that height into both series whenever it recomputes their intervals and
 * signal-to-noise ratios. Assigning a signal through its private setter triggers a recalculation
 * once both series are present and non-empty, so the constructors depend on the order of
 * assignment. RecalculateSNR can be called later with another interval length.
 */
using System;
using System.Linq;

namespace Agilent.SharedTestAlgorithms.Detector.RamanNoise.Implementation
{
    /// <summary>
    /// Provides all methods to load raman and dark response and examine signal-to-noise ratio (SNR).
    /// </summary>
    public class RamanNoiseData
    {
        private RamanTimeSeries _RamanSignal;

        public RamanTimeSeries RamanSignal
        {
            get { return _RamanSignal; }
            private set
            {
                // Null and same-reference assignments are ignored, so a signal can never be reset
                // to null.
                if (this._RamanSignal != value && value != null)
                {
                    this._RamanSignal = value;

                    if (this.DataIsValid)
                    {
                        this.RecalculateSNR();
                    }
                }

            }
        }

        private RamanTimeSeries _DarkSignal;

        public RamanTimeSeries DarkSignal
        {
            get { return _DarkSignal; }
            private set
            {
                if (this._DarkSignal != value && value != null)
                {
                    this._DarkSignal = value;

                    if (this.DataIsValid)
                    {
                        this.RecalculateSNR();
                    }
                }

            }
        }

        /// <summary>
        /// Gets the height of the raman signal that is equal to the difference between the average of the Raman signal and average of the dark signal.
        /// Case: The only object that knows both the raman signal and the dark signal.
        /// </summary>
        public double RamanSignalHeight
        {
            get
            {
                // If either series is missing the result is NaN; an empty series makes Average
                // throw.
                return (this.RamanSignal?.intensityData?.Average() ?? double.NaN) - (this._DarkSignal?.intensityData?.Average() ?? double.NaN);
            }
        }

        public RamanNoiseData(RamanTimeSeries RamanSignal, RamanTimeSeries DarkSignal)
        {
            // Assigning the Raman signal first does not recalculate, because the dark signal is
            // still null. The dark assignment does recalculate, and the explicit call repeats it.
            // That call throws if either argument was null or empty.
            this.RamanSignal = RamanSignal;
            this.DarkSignal = DarkSignal;
            this.RecalculateSNR();
        }

        public RamanNoiseData(System.Collections.Generic.IEnumerable<double> RamanData, double RamanFrequency, System.Collections.Generic.IEnumerable<double> DarkData, double DarkFrequency)
        {
            // The height is read before either signal is assigned, so both series are first built
            // with a NaN height. The dark assignment then recalculates both with the real height
            // when both have data.
            this.RamanSignal = new RamanTimeSeries(RamanData, RamanFrequency, this.RamanSignalHeight);
            this.DarkSignal = new RamanTimeSeries(DarkData, DarkFrequency, this.RamanSignalHeight);
        }

        public void RecalculateSNR(double intervalInSeconds)
        {
            this.RecalculateSNR(TimeSpan.FromSeconds(intervalInSeconds));
        }

        private bool DataIsValid
        {
            get
            {
                if (this.RamanSignal is null) return false;
                if (this.DarkSignal is null) return false;
                if (this.RamanSignal.intensityData.Count() == 0) return false;
                if (this.DarkSignal.intensityData.Count() == 0) return false;

                return true;
            }
        }

        /// <summary>
        /// Despite its name the argument is a full TimeSpan; a zero value means one minute.
        /// </summary>
        public void RecalculateSNR(TimeSpan IntervalTimeInMin = default(TimeSpan))
        {
            if (IntervalTimeInMin == default(TimeSpan)) IntervalTimeInMin = TimeSpan.FromMinutes(1);

            if (!this.DataIsValid) throw new InvalidOperationException("Data is not valid!");

            this._RamanSignal.RecalculateIntervals(IntervalTimeInMin, this.RamanSignalHeight);
            this._DarkSignal.RecalculateIntervals(IntervalTimeInMin, this.RamanSignalHeight);
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
