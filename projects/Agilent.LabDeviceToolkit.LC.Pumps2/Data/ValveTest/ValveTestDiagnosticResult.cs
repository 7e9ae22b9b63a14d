/*
 * Evaluates one pump stroke of a valve test on one channel by comparing the pressure asymptotes
 * reached at two valves, then writes the outcome into a test result. For each valve, ValveDetails
 * takes a pressure window, smooths it with a 15-sample moving average, picks three averaged points
 * and fits an exponential rise to get an asymptote and a time constant. Those steps must run in
 * the order SetAndFilterAsymptoteRawData, GetPValues, DoEFit, because each one reads fields the
 * previous one sets. Evaluate then classifies the defect from the two asymptotes.
 * WriteDataIntoTestResult plots the raw pressure with both asymptotes and adds two table rows.
 */
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Resources;
using AnalysisMath = Agilent.LabDeviceToolkit.Analysis.Math;
using LDTStrings = Agilent.LabDeviceToolkit.LC.LocalizedStrings;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data.ValveTest
{
    internal class ValveTestDiagnosticResult
    {
        internal Characterization Characterization { get; private set; }

        internal ValveDetails AIV;
        internal ValveDetails OBV;
        internal Channels Channel { get; private set; }
        internal int Stroke { get; private set; }
        internal double StartPressure { get; set; }
        internal bool UsedForEvaluation { get; set; }

        /// <summary>
        /// Reset to ValvesWorking by the constructor and at the start of every Evaluate call, so it
        /// only reflects the latest evaluation.
        /// </summary>
        internal ValveDefectType Defect;

        //x-axis are data points counter values, y-axis pressure in bar
        internal List<double> Piston;

        /// <summary>
        /// Raw pressure samples for the whole stroke, plotted one sample per dataRate step.
        /// CreateSignals requires this to be set before it runs.
        /// </summary>
        internal List<double> PressureRaw;

        /// <summary>
        /// Spread between the two asymptotes as a percentage of StartPressure. It is only set by
        /// Evaluate and stays 0 until then.
        /// </summary>
        internal double DifferenceOBV_AIV_Percent { get; private set; }


        #region Constructor

        public ValveTestDiagnosticResult(Characterization character, Channels channel, int stroke, double startPressure, int numberOfStrokesToIgnore)
        {
            Characterization = character;
            AIV = new ValveDetails();
            OBV = new ValveDetails();
            this.Channel = channel;
            this.Stroke = stroke;
            this.StartPressure = startPressure;
            Defect = ValveDefectType.ValvesWorking;
            // Strokes up to and including numberOfStrokesToIgnore still get signals but no table
            // rows. For example, with 3 ignored strokes, strokes 4 and later are used.
            UsedForEvaluation = stroke > numberOfStrokesToIgnore;
        }
        #endregion

        public void Evaluate(LIMITRANGE limit)
        {
            // ValveDetails starts with a NaN asymptote, and DoEFit sets it to a number even when
            // the fit fails. So this only throws if DoEFit was never called for a valve.
            if (double.IsNaN(AIV.Asymptote) || double.IsNaN(OBV.Asymptote))
                throw new Exception("Either AIV or OBV asymptote was not evaluated!");

            Defect = ValveDefectType.ValvesWorking;

            // Example: with StartPressure 200, AIV 150 and OBV 140, the difference is 10 / 200 *
            // 100 = 5 percent.
            DifferenceOBV_AIV_Percent = Math.Abs(OBV.Asymptote - AIV.Asymptote) / StartPressure * 100.0;

            // A nonzero CompareTo result marks the difference as not accepted by the limit. Only
            // then is a defect assigned. If the two asymptotes are exactly equal, none of the
            // branches below applies and the result stays ValvesWorking.
            if (limit.CompareTo(DifferenceOBV_AIV_Percent) != 0)
            {
                if (AIV.Asymptote > OBV.Asymptote)
                {
                    Defect = ValveDefectType.OBVdefect;
                }

                if (OBV.Asymptote > AIV.Asymptote)
                {
                    Defect = ValveDefectType.AIVdefect;
                }

                // This overrides the AIVdefect set just above only when the asymptotes are exactly
                // 100 and exactly 0.
                if (OBV.Asymptote > AIV.Asymptote && OBV.Asymptote == 100.0 && AIV.Asymptote == 0.0)
                {
                    Defect = ValveDefectType.AIVorAirInSystem;
                }
            }
        }

        #region Table Data

        internal void WriteDataIntoTestResult(double dataRate, TESTRESULT result)
        {
            // Signals are written for every stroke, but CreateTable returns early for strokes not
            // used for evaluation.
            CreateSignals(dataRate, result);
            CreateTable(dataRate, result);
        }

        void CreateTable(double dataRate, TESTRESULT result)
        {
            if (!UsedForEvaluation)
                return;

            // Table texts are looked up with en-US resources regardless of the current UI culture.
            // The numeric cells below still use the current culture's ToString formatting.
            var culture = new System.Globalization.CultureInfo("en-US");

            // Adds two rows, AIV first and then OBV. They share channel, stroke, start pressure,
            // difference and defect, and differ only in the valve name, asymptote and time
            // constant.
            AddTableData(result, Strings.ResourceManager.GetString("ActualCalibratedPressure_TableName", culture), new List<string> { Strings.ResourceManager.GetString("ResultValChannel", culture), Strings.ResourceManager.GetString("PumpStroke", culture), Strings.ResourceManager.GetString("PumpValve", culture)
                                                                                        , $"{Strings.ResourceManager.GetString("ValveTest_Table_Pressure", culture)} [{LDTStrings.Units.Bar}]", $"{Strings.ResourceManager.GetString("ValveTestAsymptote", culture)} [{LDTStrings.Units.Bar}]"
                                                                                        , $"{Strings.ResourceManager.GetString("Time_TableColumnName", culture)} [{Strings.UnitSeconds}]", $"{Strings.ResourceManager.GetString("ValveTest_Table_Difference", culture)} [{LDTStrings.Units.Percent}]"
                                                                                        , Strings.ResourceManager.GetString("ActualCalibratedPressure_TableName", culture) }
                                                                        , new List<List<String>>() { new List<string> { (Channel == Channels.ChannelA ? Strings.ResourceManager.GetString("MessageChannelA", culture) : Strings.ResourceManager.GetString("MessageChannelB", culture)), Stroke.ToString(), Strings.ResourceManager.GetString("PumpAIV", culture), Math.Round(StartPressure, 3).ToString(), Math.Round(AIV.Asymptote, 3).ToString(), Math.Round(AIV.TimeConstantInSec, 3).ToString(), Math.Round(DifferenceOBV_AIV_Percent, 3).ToString(),  EncodedDefect(Defect, culture) }
                                                                                            , new List<string> { (Channel == Channels.ChannelA ? Strings.ResourceManager.GetString("MessageChannelA", culture) : Strings.ResourceManager.GetString("MessageChannelB", culture)), Stroke.ToString(), Strings.ResourceManager.GetString("PumpOBV", culture), Math.Round(StartPressure, 3).ToString(), Math.Round(OBV.Asymptote, 3).ToString(), Math.Round(OBV.TimeConstantInSec, 3).ToString(), Math.Round(DifferenceOBV_AIV_Percent, 3).ToString(), EncodedDefect(Defect, culture) } });

        }

        #region Custom Table Creation

        /// <summary>
        /// Rows are appended to an existing table with the same title, so the rows of every
        /// evaluated stroke collect in one table.
        /// </summary>
        public void AddTableData(TESTRESULT result, string name, List<string> header, List<List<String>> rows)
        {
            TABLE table = null;
            table = GetTable(result, name, header, table);

            foreach (List<string> row in rows)
            {
                table.AddRow(row);
            }

        }

        /// <summary>
        /// Scans all tables without stopping early, so if several share the title, the last one
        /// found is used. If none matches, a new Advanced table with minimum visibility level 40 is
        /// created with the given header.
        /// </summary>
        private TABLE GetTable(TESTRESULT result, string name, List<string> header, TABLE table)
        {
            if (result.TABLES.TABLE != null)
                for (int i = result.TABLES.TABLE.Length, j = 0; j < i; j++)
                {
                    if (result.TABLES.TABLE[j].TABLETITLE == name) table = result.TABLES.TABLE[j];
                }
            if (table == null)
            {
                table = result.TABLES.Add(name, header, DISPLAYLEVEL.Advanced);
                table.SET_MIN_VISIBILITY_LEVEL = 40;
            }
            return table;
        }


        #endregion
        #endregion

        #region Signals

        private void CreateSignals(double dataRate, TESTRESULT result)
        {
            string channelStroke = string.Format("{0} {1} {2}", Channel == Channels.ChannelA ? Strings.MessageChannelA : Strings.MessageChannelB, Strings.PumpStroke, Stroke);
            // The collection is keyed by the channel and stroke text. A repeated call for the same
            // stroke adds signals to the existing collection instead of creating a new one.
            SIGNALCOLLECTION coll = result.SIGNALCOLLECTIONS[channelStroke];
            if (coll == null)
            {
                coll = result.SIGNALCOLLECTIONS.Add(string.Format("{0}", channelStroke), DISPLAYLEVEL.Advanced);
            }

            // Every stroke except 6, 10 and 15 gets the visibility level 40.
            if (Stroke != 6 && Stroke != 10 && Stroke != 15)
            {
                coll.SET_MIN_VISIBILITY_LEVEL = 40;
            }

            SIGNAL signal = coll.AddSignal(string.Format("{0} {1}", channelStroke, Strings.Pressure_SignalName), Color.Black);
            signal.AddDataPointsY(PressureRaw.ToArray());
            // The x values start at 0 and advance by dataRate for each sample, so x is sample
            // index times dataRate.
            signal.SET_XSTEP(0, dataRate);
            // Observed Asymptote
            signal = coll.AddSignal(string.Format("{0} {1}", channelStroke, Strings.PumpAIV), Color.DarkRed);
            signal.AddDataPointsY(new double[] { AIV.Asymptote, AIV.Asymptote });
            // Each asymptote is drawn as a two-point horizontal line. It starts at the valve
            // window's start sample converted by dataRate and spans one 2.5 x step.
            signal.SET_XSTEP(AIV.WindowStart * dataRate, 2.5);

            signal = coll.AddSignal(string.Format("{0} {1}", channelStroke, Strings.PumpOBV), Color.DarkBlue);
            signal.AddDataPointsY(new double[] { OBV.Asymptote, OBV.Asymptote });
            signal.SET_XSTEP(OBV.WindowStart * dataRate, 2.5);

            // Add blank values after signal
            coll.SET_GRAPH_XAXIS_SCALE(0, (PressureRaw.Count + 10) * dataRate);
        }

        #endregion


        /// <summary>
        /// Maps the defect to its resource text. Any value other than the three listed defects,
        /// including ValvesWorking, gets the ValvesWorking text.
        /// </summary>
        string EncodedDefect(ValveDefectType defect, CultureInfo culture)
        {
            if (defect == ValveDefectType.AIVdefect)
            {
                return Strings.ResourceManager.GetString("AIVDefect", culture);
            }
            else if (defect == ValveDefectType.AIVorAirInSystem)
            {
                return Strings.ResourceManager.GetString("AIVorAIRDefect", culture);
            }
            else if (defect == ValveDefectType.OBVdefect)
            {
                return Strings.ResourceManager.GetString("OBVDefect", culture);
            }
            else
            {
                return Strings.ResourceManager.GetString("ValvesWorking", culture);
            }
            
        }
    }


    /// <summary>
    /// Holds one valve's pressure window and the fitted exponential values derived from it.
    /// Asymptote starts as NaN, which is the value Evaluate checks for.
    /// </summary>
    internal class ValveDetails
    {
        internal List<double> PressureWindow { get; set; }

        internal List<double> PressureWindowFiltered { get; private set; }

        internal double p1;
        internal double p1Position;

        internal double p2;
        internal double p2Position;

        internal double p3;
        internal double p3Position;

        internal double SlopeP1P3;
        internal double Asymptote;
        internal double TimeConstantInSec;
        /// <summary>
        /// Start sample of the window within the stroke. CreateSignals uses it to place the
        /// asymptote line.
        /// </summary>
        internal int WindowStart;

        public ValveDetails()
        {
            p1 = double.NaN;
            p2 = double.NaN;
            p3 = double.NaN;
            Asymptote = double.NaN;
        }

        public void SetAndFilterAsymptoteRawData(int windowStart, List<double> input)
        {
            WindowStart = windowStart;
            PressureWindow = input;

            CreateFilteredData();

        }

        /// <summary>
        /// A moving average over 15 samples. The output has Count minus 14 entries, for example 100
        /// input samples give 86 filtered values. A window shorter than 15 samples gives an empty
        /// list. The Queue constructor argument only sets its initial capacity.
        /// </summary>
        private void CreateFilteredData()
        {
            PressureWindowFiltered = new List<double>();
            Queue<double> tempFilterQueue = new Queue<double>(15);

            for (int i = 0; i < PressureWindow.Count; i++)
            {
                tempFilterQueue.Enqueue(PressureWindow[i]);

                // OnCount 15 this is the filtered value, first record will be by this point the 8th value of the queue
                if (tempFilterQueue.Count == 15)
                {
                    PressureWindowFiltered.Add(AnalysisMath.Mean(tempFilterQueue.ToArray()));
                    tempFilterQueue.Dequeue();
                }
            }
        }

        /// <summary>
        /// Uses three points with equal spacing, p1 &lt; p2 &lt; p3, to solve for the limit of an
        /// exponential rise. GetPValues must have run first. Asymptote is set to 0 before any
        /// check, so a failed fit leaves 0 rather than NaN.
        /// </summary>
        public bool DoEFit(double startPressure, double dataRate)
        {
            double[] x = new double[2];

            double[] y = new double[2];

            double[] f;

            double Offset = 0;   // The y axis offset

            Asymptote = 0;


            // The calculation of the p2 point is placed at the center of the p1 and p3 interval
            p2Position = ((p3Position - p1Position) / 2.0);

            if (p1 < p2 && p2 < p3)
            {
                x[0] = 1;
                x[1] = 3;
                y[0] = p1;
                y[1] = p3;

                // Create Linear fit to conclude P2' position, to check the pressure raise from p1->p3
                f = AnalysisMath.LinFit(x, y, out SlopeP1P3, out Offset, out double dummy);

                // A line through (1, p1) and (3, p3) evaluated at 2 gives (p1 + p3) / 2. So r is
                // how far p2 lies above the straight line.
                double linearP2 = SlopeP1P3 * 2 + Offset;
                double r = p2 - linearP2;

                // For a positive r, the curve must flatten as it rises. It also makes the
                // denominator 2 * p2 - (p1 + p3) equal to 2r, so it can never be zero or negative.
                if (r <= 0.0)
                    return false;

                double inner = Math.Pow(p2 - p1, 2);
                double inner1 = 2 * p2 - (p1 + p3);

                // Example: p1 = 100, p2 = 150, p3 = 175 gives 2500 / 25, so the asymptote is 100 +
                // 100 = 200.
                Asymptote = p1 + (inner / inner1);
                // Uses the base-2 logarithm, so the result is the number of samples over which the
                // remaining gap to the asymptote halves. With the example above, the gap shrinks
                // from 100 to 25, log2 4 = 2, and a 74-sample interval gives 37 samples. That is
                // then scaled by dataRate.
                TimeConstantInSec = (p3Position - p1Position) / Math.Log(((Asymptote - p1) / (Asymptote - p3)), 2);
                TimeConstantInSec *= dataRate;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Averages averagingWindow filtered values at the start, middle and end of the window to
        /// get p1, p2 and p3. The filtered list must hold at least averagingWindow + 2 values,
        /// otherwise GetRange throws.
        /// </summary>
        internal void GetPValues(int averagingWindow)
        {
            List<double> positions = new List<double>();
            for (int i = 0; i < averagingWindow; i++)
            {
                positions.Add(i);
            }

            // The center of positions 0 to averagingWindow - 1. For example, 10 gives 4.5.
            p1Position = AnalysisMath.Mean(positions.ToArray());
            positions.Clear();

            // Last Channel can end below the average window position value, when the av window position will not be directly subtracted below

            if (PressureWindowFiltered.Count % 2 == 0)
            {
                p1 = AnalysisMath.Mean(PressureWindowFiltered.GetRange(0, averagingWindow).ToArray());

                p2 = AnalysisMath.Mean(PressureWindowFiltered.GetRange(((PressureWindowFiltered.Count - 2) / 2) - (averagingWindow / 2), averagingWindow).ToArray());

                p3 = AnalysisMath.Mean(PressureWindowFiltered.GetRange((PressureWindowFiltered.Count - 2) - averagingWindow, averagingWindow).ToArray());

                for (int i = PressureWindowFiltered.Count - 2 - averagingWindow; i < PressureWindowFiltered.Count - 2; i++)
                {
                    positions.Add(i);
                }
                p3Position = AnalysisMath.Mean(positions.ToArray());
            }
            else
            {
                p1 = AnalysisMath.Mean(PressureWindowFiltered.GetRange(0, averagingWindow).ToArray());

                p2 = AnalysisMath.Mean(PressureWindowFiltered.GetRange(((PressureWindowFiltered.Count - 1) / 2) - (averagingWindow / 2), averagingWindow).ToArray());

                p3 = AnalysisMath.Mean(PressureWindowFiltered.GetRange((PressureWindowFiltered.Count - 1) - averagingWindow, averagingWindow).ToArray());

                for (int i = PressureWindowFiltered.Count - 1 - averagingWindow; i < PressureWindowFiltered.Count - 1; i++)
                {
                    positions.Add(i);
                }
                p3Position = AnalysisMath.Mean(positions.ToArray());
            }
        }
    }
}
