using System;
using System.Collections.Generic;
using System.Drawing;
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ModuleInfo
{
    static class TuningTimeline
    {
        /// <summary>
        /// Adds the tuning data to the individual signal containers.
        /// Data comes flipped of all recorded dates and must be updated with current time.
        /// As there may be any number of pauses (idle times) due to continuous tunings, these need to be eliminated and the time shifted
        /// but with some margin.
        /// Eliminating idle times will enable zooming into single steps.
        /// The individual datas need to be chronologically sorted (are sorted after query).
        /// </summary>
        /// <param name="dataLeft">The data left.</param>
        /// <param name="dataRight">The data right.</param>
        /// <param name="signalLeft">The signal left.</param>
        /// <param name="signalRight">The signal right.</param>
        /// <param name="calcPauses">if set to <c>true</c> calculate pause, is set to false when user doesn't want them, for example when querying more than once (session update, user update)!.</param>
        /// <param name="minutesMinimumPause">Minimum length of pauses to perform the elimination of. Every bit longer could be a valid pause also.</param>
        public static void AddTuningDataToSignalPlots(List<TuningData> dataLeft, List<TuningData> dataRight, DataSignal signalLeft, DataSignal signalRight, bool calcPauses, double minutesMinimumPause)
        {
            // For each pause, X holds the marker time and Y the minutes removed.
            List<TuningData> pauses = new List<TuningData>();

            if (dataRight != null)
            {
                // The list whose last point is earlier gets a copy of its last value at the other
                // list's last time, so both end at the same instant. This changes the caller's
                // lists.
                if (dataLeft[dataLeft.Count - 1].X < dataRight[dataRight.Count - 1].X)
                {
                    dataLeft.Add(new TuningData(dataRight[dataRight.Count - 1].X, dataLeft[dataLeft.Count - 1].Y));
                }
                else
                {
                    dataRight.Add(new TuningData(dataLeft[dataLeft.Count - 1].X, dataRight[dataRight.Count - 1].Y));
                }
            }

            if (calcPauses)
            {
                int idxLeft = dataLeft.Count - 1;
                int idxRight = dataRight == null ? 0 : dataRight.Count - 1;
                bool movedLeft = true;
                TuningData last = dataLeft[idxLeft];

                // Walks backwards from the newest point, merging both lists by time.
                while (idxLeft > 0 || idxRight > 0)
                {
                    TuningData current = MoveToNextTuningDataPoint(dataLeft, dataRight, ref idxLeft, ref idxRight, ref movedLeft);
                    // last is the later point, so a positive value is the gap to the next earlier
                    // point.
                    double minutes = (last.X - current.X).TotalMinutes;
                    if (minutes > minutesMinimumPause)
                    {
                        // Removes whole 6-minute steps, then one step more, so the kept gap is
                        // between 6 and 12 minutes. For example, a gap of 200 keeps 200 - 192 = 8
                        // minutes and records 192 minutes removed.
                        minutes -= minutes % 6.0;
                        minutes -= 6;
                        // The marker sits 3 minutes after the current point's shifted position.
                        pauses.Add(new TuningData(current.X.AddMinutes(minutes + 3.0), minutes));
                        ShiftNextTuningDataPoints(dataLeft, dataRight, idxLeft, idxRight, minutes, movedLeft);
                    }
                    // current is the list object that was just shifted, so later gaps are measured
                    // on shifted times.
                    last = current;
                }
            }
            
            AddTuningSignalToSignalContainer(dataLeft, signalLeft);
            AddTuningSignalToSignalContainer(dataRight, signalRight);

            // No matter what, all datas have the last tuning occurence lined up at the very end as being "current".
            // As such all markers should use this as their time of reference.
            DateTime relativeTo = dataLeft[dataLeft.Count-1].X;

            for (int i = 0; i < pauses.Count; i++)
            {
                // Markers go on the left signal only, in minutes relative to the newest point. The
                // red level steps by 48 modulo 160, so it cycles through a small set of shades.
                // 192 minutes is labelled "Pause for 3.2h".
                signalLeft.TestXmlItem.AddSignalMarkerX("Pause for " + ((pauses[i].Y / 60.0).ToString("F1")) + "h", Math.Round((pauses[i].X - relativeTo).TotalMinutes, 4), Color.FromArgb(255 - (3 * 16 * i) % (10 * 16), 0, 0));
            }
        }

        /// <summary>
        /// Moves to next tuning data point, subtract from total list(s).
        /// </summary>
        /// <param name="dataLeft">The data left.</param>
        /// <param name="dataRight">The data right.</param>
        /// <param name="idxLeft">The index left.</param>
        /// <param name="idxRight">The index right.</param>
        /// <param name="movedLeft">if set to <c>true</c> [moved left].</param>
        /// <returns></returns>
        private static TuningData MoveToNextTuningDataPoint(List<TuningData> dataLeft, List<TuningData> dataRight, ref int idxLeft, ref int idxRight, ref bool movedLeft)
        {
            movedLeft = false;

            if (idxLeft > 0 && idxRight > 0)
            {
                if (dataLeft[idxLeft-1].X >= dataRight[idxRight-1].X) // if the marker lines should be shown exactly at the times that tuning signals indicate, this comparison operator should be changed to ">". Otherwise exact times at points of shift are not recognized.
                {
                    idxLeft--;
                    movedLeft = true;
                    return dataLeft[idxLeft];
                }
                else
                {
                    idxRight--;
                    return dataRight[idxRight];
                }
            }
            else if (idxLeft > 0)
            {
                idxLeft--;
                movedLeft = true;
                return dataLeft[idxLeft];
            }
            else if (idxRight > 0)
            {
                idxRight--;
                return dataRight[idxRight];
            }

            // Reached only when both indices are 0, which the caller's loop condition excludes.
            return null;
        }

        /// <summary>
        /// Shifts the next tuning data points.
        /// </summary>
        /// <param name="dataLeft">The data left.</param>
        /// <param name="dataRight">The data right.</param>
        /// <param name="idxLeft">The index left.</param>
        /// <param name="idxRight">The index right.</param>
        /// <param name="minutes">The minutes.</param>
        /// <param name="movedLeft">if set to <c>true</c> [moved left].</param>
        private static void ShiftNextTuningDataPoints(List<TuningData> dataLeft, List<TuningData> dataRight, int idxLeft, int idxRight, double minutes, bool movedLeft)
        {
            // When the current point came from the right list, idxLeft still points at a newer,
            // already visited left point, so shifting starts one below it.
            int idx = idxLeft - (movedLeft ? 0 : 1);

            while (idx >= 0)
            {
                dataLeft[idx].X = dataLeft[idx].X.AddMinutes(minutes);
                idx--;
            }

            if (dataRight != null)
            {
                // if data right is set, the data left was shifted 1 iteration, too far, therefore a shift by 1
                idx = idxRight - (movedLeft ? 1 : 0);

                while (idx >= 0)
                {
                    dataRight[idx].X = dataRight[idx].X.AddMinutes(minutes);
                    idx--;
                }
            }
        }

        /// <summary>
        /// Adds the tuning data to plottable signal container.
        /// </summary>
        /// <param name="tuningData">The tuning data.</param>
        /// <param name="signalContainer">The signal container.</param>
        private static void AddTuningSignalToSignalContainer(List<TuningData> tuningData, DataSignal signalContainer)
        {
            // Lists with fewer than two points are skipped without adding anything.
            if (tuningData != null && tuningData.Count > 1 && signalContainer != null)
            {
                int last = tuningData.Count - 1;
                DateTime relativeTo = tuningData[last].X;

                // Draws a step line: each value is held until just before the next point. X is in
                // minutes relative to the newest point, so earlier points are negative.
                for (int i = 0; i < last; i++)
                {
                    signalContainer.TestXmlItem.AddDataPointXY(Math.Round((tuningData[i].X - relativeTo).TotalMinutes, 4), tuningData[i].Y);
                    signalContainer.TestXmlItem.AddDataPointXY(Math.Round((tuningData[i + 1].X.AddMinutes(-0.001667) - relativeTo).TotalMinutes, 4), tuningData[i].Y); // 0.1 seconds shy of next value, one line
                }

                // Last and most current element outside of loop.
                signalContainer.TestXmlItem.AddDataPointXY(0, tuningData[last].Y);
                // The newest point is the x origin. A second point 0.5 minutes later gives it a
                // flat segment like the others.
                signalContainer.TestXmlItem.AddDataPointXY(0.5 /* 30 seconds */, tuningData[last].Y);
            }
        }
    }
}
