using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.Analysis
{
   /// <summary>
   /// Peak detection and data analysis.
   /// </summary>
   /// <remarks>
   /// 2.0.0 EnhancedPeakAnalyzer introduced.
   /// 2.1.1 NEWS
   /// </remarks>
   public class EnhancedPeakAnalyzer
   {
      /// <summary>
      /// Raw samples, copied from the constructor argument; NormalizeData shifts them in place.
      /// </summary>
      private List<double> _DataArray;
      /// <summary>
      /// Sample times in seconds, index-aligned with _DataArray; StartAnalysis assumes both lists
      /// have the same length.
      /// </summary>
      private List<double> _TimeArray;
      private List<PeakData> _AllPeaks;
      private double _PeakWidth;
      private double _Threshold;

      private EnhancedPeakAnalyzer()
      {
         // Zero means "not normalized"; NormalizeData and isNormalized both rely on this sentinel.
         this._Normalizer = 0.0;
         this._AllPeaks = new List<PeakData>();
         // NaN until StartAnalysis runs, so usedPeakWidth and usedThreshold report NaN before any
         // analysis.
         this._PeakWidth = double.NaN;
         this._Threshold = double.NaN;
         // downward compatibility with known errors...
         this._IsCompatibilityMode = true;
      }

      /// <summary>
      /// Initialize the PeakAnalyzer
      /// </summary>
      /// <param name="DataArray">Array with data containing at least one wave. Values can be positive or negative.</param>
      /// <param name="TimeArray">Array with timing information in seconds.</param>
      public EnhancedPeakAnalyzer(double[] DataArray, double[] TimeArray) : this()
      {
         this._DataArray = new List<double>(DataArray);
         this._TimeArray = new List<double>(TimeArray);
         this._IsCompatibilityMode = true;
      }

      /// <summary>
      /// Initialize the PeakAnalyzer
      /// </summary>
      /// <param name="DataArray">Array with data containing at least one wave. Values can be positive or negative.</param>
      /// <param name="Interval">Measurement interval in seconds.</param>
      public EnhancedPeakAnalyzer(double[] DataArray, double Interval) : this()
      {
         this._DataArray = new List<double>(DataArray);
         this._TimeArray = new List<double>();
         for (int i = 0; i < this._DataArray.Count; i++)
         {
            // Evenly spaced times starting at 0, e.g. Interval 0.01 gives 0, 0.01, 0.02, ...
            this._TimeArray.Add(i * Interval);
         }
         this._IsCompatibilityMode = true;
      }

      private double _Normalizer;

      /// <summary>
      /// Normalizes the provided data set by the mimimum value.
      /// This method can be used to remove constant noise in the data.
      /// </summary>
      public void NormalizeData()
      {
         // Guards against shifting twice. If the minimum was exactly 0 the guard never trips, but
         // subtracting 0 again changes nothing.
         if (this._Normalizer != 0.0)
         {
            return;
         }

         // Seeds the running minimum with the first sample; an empty data array throws here.
         this._Normalizer = this._DataArray[0];
         foreach (double Item in this._DataArray)
         {
            if (this._Normalizer > Item)
            {
               this._Normalizer = Item;
            }
         }

         // After this loop the smallest sample is 0 and all others are positive.
         for (int i = 0; i < this._DataArray.Count; i++)
         {
            this._DataArray[i] -= this._Normalizer;
         }
      }

      /// <summary>
      /// Returns wether normalization of the input has occured or not.
      /// </summary>
      public bool isNormalized
      {
         get
         {
            // Stays false when the minimum was 0, because the shift then left the data unchanged.
            return this._Normalizer != 0.0;
         }
      }

      private bool _IsCompatibilityMode;

      /// <summary>
      /// Returns or sets wether the methods calculate (inflection points) should use the 2.0.0 known errors.
      /// </summary>
      public bool IsCompatibilityMode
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

      /// <summary>
      /// Returns a copy of the (normalized) data.
      /// </summary>
      public double[] Data
      {
         get
         {
            if (this._DataArray != null)
            {
               return this._DataArray.ToArray();
            }

            return null;
         }
      }

      /// <summary>
      /// Start analysis of the data set by providing the peak width and the signal amplitude threshold
      /// </summary>
      /// <param name="Threshold">Minimum height of peaks</param>
      /// <param name="PeakWidth">Minimum width of peaks in seconds.</param>
      public void StartAnalysis(double Threshold, double PeakWidth)
      {
         this._PeakWidth = PeakWidth;
         this._Threshold = Threshold;

         List<double> FullWidthTimes = new List<double>();
         // Sample spacings; their mean turns PeakWidth in seconds into a sample count.
         for (int i = 1; i < this._TimeArray.Count; i++)
         {
            FullWidthTimes.Add(this._TimeArray[i] - this._TimeArray[i - 1]);
         }
         // length of the data array for PeakWidth
         int W = (int)(PeakWidth / Statistics.Average(FullWidthTimes.ToArray()));

         List<double> SmoothedData = new List<double>();
         List<double> SmoothedTime = new List<double>();
         // Moving average over W samples. The smoothed series is W shorter than the input, and
         // each point sits at the mean time of its window.
         for (int i = 0; i < this._DataArray.Count - W; i++)
         {
            SmoothedData.Add(Statistics.Average(this._DataArray.GetRange(i, W).ToArray()));
            SmoothedTime.Add(Statistics.Average(this._TimeArray.GetRange(i, W).ToArray()));
         }

         // Each call replaces the earlier results, so peaks never pile up across analyses.
         this._AllPeaks.Clear();
         // Scans the smoothed series. The indices of each found peak move i forward so the next
         // search starts after the previous stop; the loop increment then adds one more.
         for (int i = 1; i < SmoothedData.Count; i++)
         {
            PeakData newPeak = this.GetPeakStart(i, SmoothedData, Threshold, W);
            if (newPeak == null)
            {
               // No further rising window reaches the threshold, so no later peak can follow.
               break;
            }

            i = newPeak.StartIndex;
            this.GetPeakEnd(newPeak, SmoothedData, Threshold, W);
            i = newPeak.StopIndex;
            this.AddPeakData(newPeak, SmoothedTime);
         }
      }

      /// <summary>
      /// Start analysis based on autodetected parameters. Needs string signal to noise ratio.
      /// </summary>
      public void StartAnalysis()
      {
         double Min = Statistics.Minimum(this._DataArray);
         double Max = Statistics.Maximum(this._DataArray);
         // Threshold is the midpoint of the data range, e.g. Min 2 and Max 10 give 6.
         double Thresh = (Min + Max) / 2.0;
         // Fallback width used when no falling crossing below the threshold is found.
         double WidthSeconds = 0.1;

         // forward while to maximum
         for (int MaxStart = 0; MaxStart < this._DataArray.Count; MaxStart++)
         {
            // Skips to the first sample at or above the threshold.
            if (this._DataArray[MaxStart] < Thresh)
            {
               continue;
            }

            for (int MaxEnd = MaxStart; MaxEnd < this._DataArray.Count; MaxEnd++)
            {
               if (MaxEnd == 0)
               {
                  continue;
               }
               // Keeps moving while the signal still rises. The first non-rising sample that is
               // below the threshold ends the search.
               if (this._DataArray[MaxEnd] > this._DataArray[MaxEnd - 1])
               {
                  continue;
               }

               if (this._DataArray[MaxEnd] < Thresh)
               {
                  // Half the time spent above the threshold on the first excursion becomes the
                  // minimum peak width.
                  WidthSeconds = (this._TimeArray[MaxEnd] - this._TimeArray[MaxStart]) / 2.0;
                  goto GoOn;
               }
            }

            // when reaching this point, we don't fulfill criteria any more
            break;
         }
         // Reached either from the goto or after the break, with WidthSeconds still at its 0.1
         // fallback.
         GoOn:
         this.StartAnalysis(Thresh, WidthSeconds);
      }

      /// <summary>
      /// Returns the used Threshold for analysis.
      /// </summary>
      public double usedThreshold
      {
         get
         {
            return this._Threshold;
         }
      }

      /// <summary>
      /// Returns the used Width for analysis.
      /// </summary>
      public double usedPeakWidth
      {
         get
         {
            return this._PeakWidth;
         }
      }

      /// <summary>
      /// Returns the array of found peaks in the data.
      /// </summary>
      public PeakData[] Peaks
      {
         get
         {
            return this._AllPeaks.ToArray();
         }
      }

      private void AddPeakData(PeakData Peak, List<double> smoothedTime)
      {
         PeakData tmp = null;
         // StopTime is never used; the stop time is read again inside the loop below.
         double StopTime = smoothedTime[Peak.StopIndex];
         // Maps the smoothed start back to the first raw sample at or after the smoothed window's
         // mean time.
         for (int i = 0; i < this._TimeArray.Count; i++)
         {
            if (smoothedTime[Peak.StartIndex] <= this._TimeArray[i])
            {
               tmp = new PeakData(i);
               break;
            }
         }
         if (tmp == null)
         {
            return;
         }

         for (int i = tmp.StartIndex; i < this._TimeArray.Count; i++)
         {
            if (smoothedTime[Peak.StopIndex] <= this._TimeArray[i])
            {
               tmp.StopIndex = i;
               break;
            }
         }
         // No raw time reaches the smoothed stop time, so the peak runs to the last sample.
         if (tmp.StopIndex <= tmp.StartIndex)
         {
            tmp.StopIndex = this._TimeArray.Count - 1;
         }

         // The range excludes StopIndex, so the last raw sample is never part of a peak.
         tmp.DataValues = this._DataArray.GetRange(tmp.StartIndex, tmp.StopIndex - tmp.StartIndex).ToArray();
         tmp.TimeValues = this._TimeArray.GetRange(tmp.StartIndex, tmp.StopIndex - tmp.StartIndex).ToArray();

         this._AllPeaks.Add(tmp);
      }

      private void GetPeakEnd(PeakData newPeak, List<double> Data, double Threshold, int PeakWidth)
      {
         // Detect point above threshold or move to threshold!
         int start = newPeak.StartIndex;
         // Jumps W samples past the first point at or above the threshold, so the top of the peak
         // is not taken as its end.
         for (int i = newPeak.StartIndex; i < Data.Count; i++)
         {
            if (Data[i] >= Threshold)
            {
               start = i + PeakWidth;
               break;
            }
         }
         if (start >= Data.Count)
         {
            newPeak.StopIndex = Data.Count - 1;
            return;
         }

         // narrowing down 
         bool success = false;
         // Looks for a point at or below the threshold that starts W non-rising samples. Near the
         // end of the series the window is cut short and counts as accepted.
         for (int u = start; u < Data.Count; u++)
         {
            if (!(Data[u] > Threshold))
            {
               double Min = Data[u];
               bool minOK = true;
               for (int b = 0; b < PeakWidth; b++)
               {
                  if (u + b >= Data.Count)
                  {
                     Min = Data[Data.Count - 1];
                  }
                  else
                  {
                     if (Data[u + b] > Min)
                     {
                        minOK = false;
                        break;
                     }
                     Min = Data[u + b];
                  }
               }
               if (minOK)
               {
                  success = true;
                  start = u;
                  break;
               }
            }
         }

         // No settled valley was found, so the peak is taken to run to the end of the data.
         if (!success)
         {
            newPeak.StopIndex = Data.Count - 1;
            return;
         }

         // detect rising flank after the minimum -> peak end detected
         for (int i = start; i < Data.Count; i++)
         {
            // The end is the first sample higher than both of its two predecessors. Because start
            // is at least W, this needs W >= 2 so that i - 2 stays in range.
            if (Data[i] > Data[i - 1] && Data[i] > Data[i - 2])
            {
               newPeak.StopIndex = i;
               return;
            }
         }
         newPeak.StopIndex = Data.Count - 1;
      }

      private PeakData GetPeakStart(int StartIndex, List<double> Data, double Threshold, int PeakWidth)
      {
         // Narrow down to width (make sure there are at least the width values!)
         for (int u = StartIndex; u < Data.Count - PeakWidth; u++)
         {
            double Max = Data[u];
            bool MaxOK = true;
            // A start qualifies only if the next W - 1 samples never decrease.
            for (int b = 1; b < PeakWidth; b++)
            {
               if (Max > Data[u + b])
               {
                  MaxOK = false;
                  break;
               }
               Max = Data[u + b];
            }
            if (!MaxOK)
            {
               continue;
            }

            // Detect point above threshold or maximum!
            for (int i = u; i < Data.Count; i++)
            {
               // The rising run has to reach the threshold before the signal turns down.
               if (Data[i] >= Threshold)
               {
                  return new PeakData(u);
               }
               // Two falling steps in a row mean the bump died out below the threshold. The scan
               // then tries the next start.
               if (i >= 3 && Data[i] < Data[i - 1] && Data[i] < Data[i - 2])
               {
                  // down flank without threshold super -> discard
                  break;
               }
            }
         }
         return null;
      }
   }
}
