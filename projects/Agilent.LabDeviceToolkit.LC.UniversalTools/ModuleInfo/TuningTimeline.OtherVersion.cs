using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Automation;
using Agilent.LabDeviceToolkit.Automation.ComponentModel;
using Agilent.LabDeviceToolkit.Automation.Design;
using Agilent.LabDeviceToolkit.Common.DataRepresentation;
using Agilent.LabDeviceToolkit.Common.Modules;
using Agilent.LabDeviceToolkit.Data;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LabDevices;
using Agilent.LabDeviceToolkit.LC.Automation;
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ModuleInfo
{
	/// <summary>
	/// a tuning data point
	/// </summary>
	internal class TuningData
	{
		/// <summary>
		/// X is shifted in place by the timeline, so callers see modified timestamps.
		/// </summary>
		public DateTime X;
		public double Y;

		/// <summary>
		/// creates a tuning data point
		/// </summary>
		/// <param name="x">datetime value of the tuning measurement</param>
		/// <param name="y">the actual measurement value</param>
		public TuningData(DateTime x, double y)
		{
			X = x;
			Y = y;
		}
	}

	/// <summary>
	/// provides functionality to timestretch tuning events
	/// </summary>
	internal static class TuningTimeline
	{
		/// <summary>
		/// adds tuning trend values provided to diagram signal
		/// </summary>
		/// <param name="dataLeft">temperature measurements of the left tuning element</param>
		/// <param name="dataRight">temperature measurements of the right optional tuning element</param>
		/// <param name="signalLeft">diagram signal to use for left display</param>
		/// <param name="signalRight">diagram signal to use for right display</param>
		/// <param name="calcPauses">whether or not longer pauses in pump usage should be timestretched</param>
		/// <param name="minutesMinimumPause">minimum pause length in minutes, with 120 being recommended to minimize false positives e.g. running overnight berfore leaving for the holiday weekend</param>
		public static void AddTuningDataToSignalPlots(List<TuningData> dataLeft, List<TuningData> dataRight, DataSignal signalLeft, DataSignal signalRight, bool calcPauses, double minutesMinimumPause)
		{
			// collect issues with pause lengths longer than the defined minimum
			List<TuningData> pauseIssues = new List<TuningData>(); // x = timestamp of new insert, y = pause in minutes

			// 1. search for pauses and shift values by assuming last-value-carried-forward
			// add end point for timestretching extra so that the values are not carried forward past the "chronological" end of the data set
			if (dataRight != null)
			{
				// Both lists must be non-empty here. The list that ends earlier gets a copy of its
				// last Y at the other list's end time, so both lists end together.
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
				// lookup indices and variables to indicate next values for the backwards lookup
				int idxLeft = dataLeft.Count-1;
				// With no right data idxRight stays 0, and only the left list is walked.
				int idxRight = dataRight == null? 0 : dataRight.Count-1;
				bool movedLeft = true;
				TuningData dataPrevious = dataLeft[idxLeft];

				// This walks the merged timeline backwards, from newest to oldest.
				while (idxLeft > 0 || idxRight > 0)
				{
					// every iteration: move to next chronologically lower value in any combination of the data sets
					TuningData dataNext = MoveToNextTuningDataPoint(dataLeft, dataRight, ref idxLeft, ref idxRight, ref movedLeft);

					// determine whether the pause exceeds the minimum length
					double dblMinutesPaused = (dataPrevious.X - dataNext.X).TotalMinutes;
					// The comparison is strict, so a gap of exactly the minimum is kept.
					if (dblMinutesPaused > minutesMinimumPause)
					{
						// round pause length to a full 6 minutes + 1 6 minute phase for temperature update
						dblMinutesPaused -= dblMinutesPaused % 6;
						// The gap is reduced to a multiple of 6 and then one 6-minute phase is
						// kept. For example, 200 minutes becomes 198 and then 192 removed, leaving
						// a gap of 8 minutes. The marker lands 3 minutes after the shifted older
						// point, inside that remaining gap.
						dblMinutesPaused -= 6;

						// add marker for issue visual verification later
						pauseIssues.Add(new TuningData(dataNext.X.AddMinutes(dblMinutesPaused + 3), dblMinutesPaused));

						// update all tuning data that is next chronologically to shift it forward by the length of the calculated pause
						ShiftNextTuningDataPoints(dataLeft, dataRight, idxLeft, idxRight, dblMinutesPaused, movedLeft);
					}

					// dataNext has already been shifted, so the next gap is measured against its
					// new time, consistent with the older points that moved too.
					dataPrevious = dataNext;
				}
			}

			// 2. add data to signal containers in sensible order
			AddTuningSignalToSignalContainer(dataLeft, signalLeft);
			// A null or single-point right list draws nothing.
			AddTuningSignalToSignalContainer(dataRight, signalRight);

			// 3. add time stretch markers to the new timeline
			if (pauseIssues.Count > 0)
			{
				// start date in minutes
				DateTime dtStart = dataLeft[dataLeft.Count - 1].X;
				for (int i = 0; i < pauseIssues.Count; i++)
				{
					// Multiplication binds before the modulo, so the red channel cycles 255, 207,
					// 159, 111, 223, 175. The label shows hours, so 192 minutes becomes "3.2". The
					// X positions are relative to the newest point and therefore negative.
					signalLeft.TestXmlItem.AddSignalMarkerX(String.Format(Strings.TuningTimeline_AddTuningDataToSignalPlots_Pause_for_x_hours, (pauseIssues[i].Y / 60).ToString("F1")), Math.Round((pauseIssues[i].X - dtStart).TotalMinutes, 4), Color.FromArgb(255 - 48 * i % 160, 0, 0));
				}
			}
		}

		/// <summary>
		/// finds the next tuning value chronologically either in the left or the right tuning data
		/// </summary>
		/// <param name="dataLeft">tuning data of the left pump tuning element</param>
		/// <param name="dataRight">tuning data of the right pump tuning element, can be null if unavailable</param>
		/// <param name="idxLeft">last chronologically accessed value of the left tuning data</param>
		/// <param name="idxRight">last chronologically accessed value of the right tuning data</param>
		/// <param name="movedLeft">indicates whether or not the next value is from the left dataset</param>
		/// <returns>next chronological tuning value</returns>
		private static TuningData MoveToNextTuningDataPoint(List<TuningData> dataLeft, List<TuningData> dataRight, ref int idxLeft, ref int idxRight, ref bool movedLeft)
		{
			// When walking backwards, the later of the two candidates comes next. Ties go to the
			// left list. The caller's loop condition keeps the null return from being reached.
			movedLeft = false;

			// all good, both values available
			if (idxLeft > 0 && idxRight > 0)
			{
				// case left before right
				if (dataLeft[idxLeft - 1].X >= dataRight[idxRight - 1].X)
				{
					idxLeft--;
					movedLeft = true;
					return dataLeft[idxLeft];
				}
				// case right before left
				else
				{
					idxRight--;
					return dataRight[idxRight];
				}
			}
			// only left available
			else if (idxLeft > 0)
			{
				idxLeft--;
				movedLeft = true;
				return dataLeft[idxLeft];
			}
			// only right available
			else if (idxRight > 0)
			{
				idxRight--;
				return dataRight[idxRight];
			}

			return null;
		}

		/// <summary>
		/// backshifts tuningvalues by a specific amount of minutes
		/// </summary>
		/// <param name="dataLeft">tuning data of the left pump tuning element</param>
		/// <param name="dataRight">tuning data of the right pump tuning element, can be null if unavailable</param>
		/// <param name="idxLeft">last chronologically accessed value of the left tuning data</param>
		/// <param name="idxRight">last chronologically accessed value of the right tuning data</param>
		/// <param name="minutes">amount of minutes to backshift the elements</param>
		/// <param name="movedLeft">indicates whether or not the next value is from the left dataset</param>
		private static void ShiftNextTuningDataPoints(List<TuningData> dataLeft, List<TuningData> dataRight, int idxLeft, int idxRight, double minutes, bool movedLeft)
		{
			// if the timestamp to shift lies on the left dataset, start from the right dataset discarding the
			// currently last chronological value that we started the backwards look-up with.
			// this value wouldn't be shifted for a pause to be backcalculated immediatly following the last known entry
			for (int i = idxLeft - (movedLeft ? 0 : 1); i >= 0; i--)
			{
				// A list whose current point was already visited above the gap starts one index
				// lower. For example, after a right step with idxLeft 5, the left indices 4 down
				// to 0 shift.
				dataLeft[i].X = dataLeft[i].X.AddMinutes(minutes);
			}
	
			if (dataRight != null)
			{
				for (int i = idxRight - (movedLeft ? 1 : 0); i >= 0; i--)
				{
					dataRight[i].X = dataRight[i].X.AddMinutes(minutes);
				}
			}
		}

		/// <summary>
		/// convert tuning data to signal format and add it to a container
		/// </summary>
		/// <param name="tuningData">tuning data to process</param>
		/// <param name="signalContainer">signal to add points to</param>
		private static void AddTuningSignalToSignalContainer(List<TuningData> tuningData, DataSignal signalContainer)
		{
			// Fewer than two points draws nothing.
			if (tuningData != null && tuningData.Count > 1 && signalContainer != null)
			{
				int iLast = tuningData.Count-1;

				// start time of the time span
				DateTime dtStart = tuningData[iLast].X;

				// begin the graph in a pause to create some filler room in the graph
				for (int i = 0; i < iLast; i++)
				{
					// X is in minutes relative to the newest point, so every point lies at or
					// below 0. The second point repeats Y 0.001667 minutes (about 0.1 s) before
					// the next measurement, which draws a step.
					signalContainer.TestXmlItem.AddDataPointXY(Math.Round((tuningData[i].X - dtStart).TotalMinutes, 4), tuningData[i].Y);
					// make lines straight by lining up a second point of the previous measurement, adjusted by the minutesafterpulses value
					// to make sure this is in line with the vertical beginning of the next plot line section
					signalContainer.TestXmlItem.AddDataPointXY(Math.Round((tuningData[i + 1].X.AddMinutes(-0.001667) - dtStart).TotalMinutes, 4), tuningData[i].Y);
				}

				// twice to create a visual pause at the graph's center
				signalContainer.TestXmlItem.AddDataPointXY(0, tuningData[iLast].Y);
				// The newest value is plotted at 0 and 0.5, giving a half-minute flat tail.
				signalContainer.TestXmlItem.AddDataPointXY(0.5, tuningData[iLast].Y);
			}
		}
	}
}
