using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.Analysis
{
   /// <summary>
   /// Data structure containing the values of a single peak.
   /// </summary>
   public class PeakData
   {
      /// <summary>
      /// StopIndex starts equal to StartIndex. _MaxIndex of -1 marks "no data yet", so the
      /// maximum-related values return NaN.
      /// </summary>
      internal PeakData(int PeakStartIndex)
      {
         this._StartIndex = PeakStartIndex;
         this._StopIndex = this._StartIndex;
         this._DataArray = new List<double>();
         this._TimeArray = new List<double>();
         this._MaxIndex = -1;
      }

      private int _StartIndex;

      /// <summary>
      /// Returns the peak's measurement start index.
      /// </summary>
      public int StartIndex
      {
         get
         {
            return this._StartIndex;
         }
      }

      private int _StopIndex;

      /// <summary>
      /// Returns the peaks's measurement stop index.
      /// </summary>
      public int StopIndex
      {
         get
         {
            return this._StopIndex;
         }
         internal set
         {
            this._StopIndex = value;
         }
      }

      /// <summary>
      /// Returns the measurement index of the Max of the peak.
      /// </summary>
      public int MaximumIndex
      {
         get
         {
            // Start index plus the offset within the peak; gives StartIndex - 1 while there is no
            // data.
            return this._StartIndex + this._MaxIndex;
         }
      }

      private List<double> _DataArray;

      /// <summary>
      /// Returns the copy of the data array associated with this peak.
      /// </summary>
      public double[] DataValues
      {
         get
         {
            return this._DataArray.ToArray();
         }
         internal set
         {
            // Null input throws in the List constructor, so the null check below is always true.
            this._DataArray = new List<double>(value);
            this._MaxIndex = -1;
            if (this._DataArray != null && this._DataArray.Count > 0)
            {
               this._MaxIndex = 0;
               for (int i = 0; i < this._DataArray.Count; i++)
               {
                  // Strict comparison keeps the first index among equal maxima.
                  if (this._DataArray[i] > this._DataArray[this._MaxIndex])
                  {
                     this._MaxIndex = i;
                  }
               }
            }
         }
      }

      private List<double> _TimeArray;

      /// <summary>
      /// Returns the copy of the time array associated with this peak.
      /// </summary>
      public double[] TimeValues
      {
         get
         {
            return this._TimeArray.ToArray();
         }
         internal set
         {
            this._TimeArray = new List<double>(value);
         }
      }

      /// <summary>
      /// Returns the time of the first data access of the peak.
      /// </summary>
      public double StartTime
      {
         get
         {
            return this._TimeArray[0];
         }
      }

      /// <summary>
      /// Returns the time of the last data access of the peak.
      /// </summary>
      public double StopTime
      {
         get
         {
            return this._TimeArray[this._TimeArray.Count - 1];
         }
      }

      /// <summary>
      /// Returns the time of the max value of the peak.
      /// </summary>
      public double MaximumTime
      {
         get
         {
            if (this._MaxIndex < 0)
            {
               return double.NaN;
            }
            return this._TimeArray[this._MaxIndex];
         }
      }

      /// <summary>
      /// Returns the peak's width
      /// </summary>
      public double Width
      {
         get
         {
            return this.StopTime - this.StartTime;
         }
      }

      /// <summary>
      /// Returns the value of the peak data at first time measurement index.
      /// </summary>
      public double FirstValue
      {
         get
         {
            return this._DataArray[0];
         }
      }
      /// <summary>
      /// Returns the last data point in the peak range. Note that this does not have to be the end of the peak but the end of the input array.
      /// </summary>
      public double LastValue
      {
         get
         {
            return this._DataArray[this._DataArray.Count - 1];
         }
      }

      private int _MaxIndex;

      /// <summary>
      /// Retunrs the maximum data value of the peak.
      /// </summary>
      public double MaximumValue
      {
         get
         {
            if (this._MaxIndex < 0)
            {
               return double.NaN;
            }
            return this._DataArray[this._MaxIndex];
         }
      }

      /// <summary>
      /// Returns the peak's drift.
      /// </summary>
      public double BaselineDrift
      {
         get
         {
            // Slope between the first and last sample. It is infinite or NaN when the peak spans
            // zero time.
            return (this.LastValue - this.FirstValue) / (this.StopTime - this.StartTime);
         }
      }

      /// <summary>
      /// Calculates the integral of the peak using the provided method.
      /// </summary>
      /// <param name="Method">Integration method</param>
      /// <param name="Normalize">Uses normalized values for integral calculation.</param>
      /// <returns>Integral in units of y * peakwidth.</returns>
      public double Integral(IntegrationType Method, bool Normalize)
      {
         return Statistics.CalculateIntegral(this._DataArray.ToArray(), this._TimeArray.ToArray(), 
            0, this._DataArray.Count - 1, Method, Normalize);
      }

      private bool _IsCompatibilityMode;

      internal bool IsCompatibilityMode
      {
         get
         {
            return this._IsCompatibilityMode;
         }
         set
         {
            this._IsCompatibilityMode = value;
         }
      }

      private int GetInflection(int StartIndex, int StopIndex)
      {
         // Three-point moving average, which shortens the range by two.
         int SmoothingPoints = 3;

         // smoothed data
         List<double> SmoothedData = new List<double>();
         // Example: StartIndex 0 and StopIndex 10 give 9 smoothed points and 8 differences.
         for (int i = StartIndex; i <= StopIndex - SmoothingPoints + 1; i++)
         {
            SmoothedData.Add(Statistics.Average(this._DataArray.GetRange(i, SmoothingPoints).ToArray()));
         }

         List<double> FirstDerivative = new List<double>();
         for (int i = 0; i < SmoothedData.Count - 1; i++)
         {
            FirstDerivative.Add(SmoothedData[i + 1] - SmoothedData[i]);
         }

         // In compatibility mode an empty derivative is not caught. The result then depends on how
         // Statistics.Maximum and Minimum treat an empty list.
         if (!this._IsCompatibilityMode)
         {
            if (FirstDerivative.Count == 0)
            {
               return -1;
            }
         }

         // minimum or maximum
         double extreme;
         // A range ending at or before the maximum is the rising flank, so the steepest rise is
         // used; otherwise the steepest fall.
         if (StopIndex <= this._MaxIndex)
         {
            extreme = Statistics.Maximum(FirstDerivative);
         }
         else
         {
            extreme = Statistics.Minimum(FirstDerivative);
         }
         // The + 1 puts the index between the two smoothed points that were differenced. It is
         // relative to StartIndex, not to the peak's raw start.
         return StartIndex + FirstDerivative.IndexOf(extreme) + 1;
      }

      /// <summary>
      /// Calculates the peak symmetry based on the deviation of peak border triangles
      /// from the values of the actual peak top triangles.
      /// </summary>
      /// <remarks>Uses simple trapezoidal integration</remarks>
      /// <returns>Peak symmetry. This should scale arround 1 for an ideal peak</returns>
      public double Symmetry()
      {
         // get indicies: first and second inflection
         int i1 = this.FirstInflectionIndex;
         int i2 = this.SecondInflectionIndex;
         if (!this._IsCompatibilityMode)
         {
            // Outside compatibility mode, a flank too short to hold an inflection gives NaN.
            if (i1 == -1 || i2 == -1)
            {
               return double.NaN;
            }
         }

         // Get area of three triangles
         double max = this.MaximumValue;
         // In compatibility mode an inflection index of -1 is not checked, so an out-of-range
         // index throws here.
         double I1V = this._DataArray[i1];
         double I2V = this._DataArray[i2];

         // unequality time points
         double time1 = this._TimeArray[i1] - this.StartTime;
         double time2 = this.MaximumTime - this._TimeArray[i1];
         double time3 = this._TimeArray[i2] - this.MaximumTime;
         double time4 = this.StopTime - this._TimeArray[i2];

         // integrals without offset
         double s1 = Statistics.CalculateIntegral(this._DataArray.ToArray(), this._TimeArray.ToArray(),
            0, i1, IntegrationType.Trapez, false) - this._DataArray[0] * time1;
         double s2 = Statistics.CalculateIntegral(this._DataArray.ToArray(), this._TimeArray.ToArray(),
            i1, this._MaxIndex, IntegrationType.Trapez, false) - this._DataArray[i1] * time2;
         double s3 = Statistics.CalculateIntegral(this._DataArray.ToArray(), this._TimeArray.ToArray(),
            this._MaxIndex, i2, IntegrationType.Trapez, false) - this._DataArray[i2] * time3;
         double s4 = Statistics.CalculateIntegral(this._DataArray.ToArray(), this._TimeArray.ToArray(),
            i2, this._DataArray.Count - 1, IntegrationType.Trapez, false) - this._DataArray[this._DataArray.Count - 1] * time4;

         // normalized area
         double tArea = s1 * (time1 + s1 / (1.5 * I1V));
         double mArea = s2 * s2 / (0.5 * I1V * 1.5 * max);
         double nArea = s3 * s3 / (0.5 * I2V * 1.5 * max);
         double cArea = s4 * (time4 + s4 / (1.5 * I2V));

      // Ratio of the leading area to the trailing area; NaN if the ratio is negative.
      return (System.Math.Sqrt((tArea + mArea) / (nArea + cArea)));
      }

      /// <summary>
      /// Returns the index of the first Inflection point in the peak raising flank.
      /// </summary>
      public int FirstInflectionIndex
      {
         get
         {
            return this.GetInflection(0, this._MaxIndex);
         }
      }

      /// <summary>
      /// Returns the index of the second Inflection point in the peak falling flank.
      /// </summary>
      public int SecondInflectionIndex
      {
         get
         {
            return this.GetInflection(this._MaxIndex, this._DataArray.Count - 1);
         }
      }

      /// <summary>
      /// Returns the time of the first Inflection point in the peak raising flank.
      /// </summary>
      public double FirstInflectionTime
      {
         get
         {
            int index = this.FirstInflectionIndex;
            if (index == -1)
            {
               return double.NaN;
            }
            return this.TimeValues[index];
         }
      }

      /// <summary>
      /// Returns the time of the second Inflection point in the peak falling flank.
      /// </summary>
      public double SecondInflectionTime
      {
         get
         {
            int index = this.SecondInflectionIndex;
            if (index == -1)
            {
               return double.NaN;
            }
            return this.TimeValues[index];
         }
      }

      /// <summary>
      /// Returns the value of the first Inflection point in the peak raising flank.
      /// </summary>
      public double FirstInflectionValue
      {
         get
         {
            int index = this.FirstInflectionIndex;
            if (index == -1)
            {
               return double.NaN;
            }
            return this.DataValues[index];
         }
      }

      /// <summary>
      /// Returns the value of the second Inflection point in the peak falling flank.
      /// </summary>
      public double SecondInflectionValue
      {
         get
         {
            int index = this.SecondInflectionIndex;
            if (index == -1)
            {
               return double.NaN;
            }
            return this.DataValues[index];
         }
      }
   }
}
