/*
 * Turns a test result's signal data into ZedGraph-based graph controls: one per standalone signal
 * with Y data, and one per signal collection with at least one such signal, its signals overlaid
 * as curves. GetControls drives the flow: each graph comes from GetGraphControl and is filled
 * curve by curve by AddSignalData, which takes points from GetPointList and then sets axes in
 * SetSignalAxisData. sigToCollectionMapper is the state these steps share, filled per collection
 * so axis setup reads labels and ranges from the collection instead of the signal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Agilent.JALTERIX.GUI.ZedGraphWrapper;

namespace Agilent.LabDeviceToolkit.Xml
{
    internal class ResultGraphGenerator
    {
        RESULT testResult;

        /// <summary>
        /// Maps each signal with data to the collection whose graph it belongs to. It is empty
        /// while standalone signals are built, so those use their own axis settings, and it keeps
        /// its entries until the next GetControls call clears it.
        /// </summary>
        private Dictionary<SIGNAL, SIGNALCOLLECTION> sigToCollectionMapper = new Dictionary<SIGNAL, SIGNALCOLLECTION>();
        /// <summary>
        /// Filter for graphs: Standard items are always drawn, others only when this is Advanced,
        /// which the constructor sets.
        /// </summary>
        public DISPLAYLEVEL DisplayLevel;
        public ZedGraph.FontSpec FontSpecNormal;
        public ZedGraph.FontSpec FontSpecBold;

        internal ResultGraphGenerator(RESULT result)
        {
            this.testResult = result;
            FontSpecNormal = new ZedGraph.FontSpec(SystemFonts.DefaultFont.FontFamily.Name, 20, Color.Black, false, false, false);

            FontSpecNormal.Border.IsVisible = false;
            FontSpecBold = new ZedGraph.FontSpec(SystemFonts.DefaultFont.FontFamily.Name, 18, Color.Black, true, false, false);

            FontSpecBold.Border.IsVisible = false;
            this.DisplayLevel = DISPLAYLEVEL.Advanced;

        }
        /// <summary>
        /// Builds every graph for the result, standalone signals first and collections after, each
        /// in list order. Returns an empty list when neither list exists or nothing has data;
        /// graphs dropped by display level are simply left out.
        /// </summary>
        public List<AgilentGraphControl> GetControls()
        {
            List<AgilentGraphControl> controls = new List<AgilentGraphControl>();
            AgilentGraphControl newControl;
            sigToCollectionMapper.Clear();
            if (testResult.SIGNALS != null)
            {
                foreach (SIGNAL signal in testResult.SIGNALS)
                {
                    // Deserialization runs before the check, so a signal whose Y data is still
                    // null afterwards gets no graph.
                    signal.DeserializeSignalData();
                    if (signal.GetSignalDataY() != null)
                    {
                        newControl = GetGraphFromSignal(signal);
                        if (newControl != null)
                            controls.Add(newControl);
                    }
                }
                // focus on SIGNALCOLLECTIONS
            }
            if (testResult.SIGNALCOLLECTIONS != null)
            {
                foreach (SIGNALCOLLECTION sigCol in testResult.SIGNALCOLLECTIONS)
                {
                    if (sigCol.SIGNALS != null)
                    {
                        int signalsWithData = 0;
                        foreach (SIGNAL signal in sigCol.SIGNALS)
                        {
                            signal.DeserializeSignalData();
                            if (signal.GetSignalDataY() != null)
                            {
                                // Must be filled before GetGraphFromSignalCollection runs so the
                                // axis setup finds the collection. A signal that appears in two
                                // collections is mapped to the one being built.
                                sigToCollectionMapper[signal] = sigCol;
                                signalsWithData++;
                            }
                        }
                        // The count covers only this collection.
                        if (signalsWithData > 0)
                        {
                            // Every signal in the collection is passed on, including ones counted
                            // as having no Y data; for those GetPointList uses XY data if present,
                            // else returns no points.
                            newControl = GetGraphFromSignalCollection(sigCol);
                            if (newControl != null)
                                controls.Add(newControl);
                        }
                    }
                }
            }
            return controls;
        }

        /// <summary>
        /// Creates an empty titled graph with the given fonts and a legend on the right, shown only
        /// if asked, with the X scale primed so SetSignalAxisData can widen it curve by curve.
        /// </summary>
        private AgilentGraphControl GetGraphControl(string title, bool showLegend, ZedGraph.FontSpec fontSpecNormal, ZedGraph.FontSpec fontSpecBold)
        {
            AgilentGraphControl newGraph = new AgilentGraphControl();
            newGraph.IsShowCopyMessage = false;
            newGraph.YAutoScaleMode = AgilentGraphControl.YAxisScaleMode.AutoScaleFull;
            newGraph.SetGracePercentage(5);

            ZedGraph.GraphPane pane = newGraph.GraphPane;
            pane.Border.IsVisible = false;
            pane.IsPenWidthScaled = true;
            pane.IsFontsScaled = true;
            pane.Title.Text = title;
            pane.Title.FontSpec = fontSpecBold;
            pane.Legend.IsVisible = showLegend;
            pane.Legend.Position = ZedGraph.LegendPos.Right;
            // The legend gets a copy, so its size of 10 leaves the shared normal font untouched.
            pane.Legend.FontSpec = new ZedGraph.FontSpec(fontSpecNormal);
            pane.Legend.FontSpec.Size = 10;
            pane.Legend.Border.InflateFactor = 5;

            // These six share the single FontSpecNormal object, so a change through one, such as
            // the black font colour set in SetSignalAxisData, reaches all of them and every later
            // graph.
            pane.XAxis.Scale.FontSpec = fontSpecNormal;
            pane.XAxis.Title.FontSpec = fontSpecNormal;
            pane.YAxis.Scale.FontSpec = fontSpecNormal;
            pane.YAxis.Title.FontSpec = fontSpecNormal;
            pane.X2Axis.Scale.FontSpec = fontSpecNormal;
            pane.X2Axis.Title.FontSpec = fontSpecNormal;


            pane.Chart.Fill.Type = ZedGraph.FillType.Solid;
            // MaxValue and MinValue as starting points let the first Math.Min and Math.Max in
            // SetSignalAxisData take the signal's own xmin and xmax.
            pane.XAxis.Scale.Min = double.MaxValue;
            pane.XAxis.Scale.Max = double.MinValue;
            pane.YAxisList.Clear();
            return newGraph;
        }

        /// <summary>
        /// Returns null for a signal without Y data or one filtered out by display level; otherwise
        /// a graph titled with the signal name, holding one curve, with the legend hidden unless
        /// markers turn it on.
        /// </summary>
        private AgilentGraphControl GetGraphFromSignal(SIGNAL signal)
        {
            if (signal.GetSignalDataY() == null)
            {
                return null;
            }
            // A signal not marked Standard is kept only when DisplayLevel is Advanced.
            if ((signal.DISPLAYLEVEL != DISPLAYLEVEL.Standard)
                && (this.DisplayLevel != DISPLAYLEVEL.Advanced))
            {
                return null;
            }

            AgilentGraphControl newGraph = GetGraphControl(signal.NAME, false, FontSpecNormal, FontSpecBold);

            AddSignalData(signal, newGraph);

            newGraph.AxisChange();

            return newGraph;
        }

        private AgilentGraphControl GetGraphFromSignalCollection(SIGNALCOLLECTION sigCol)
        {
            if ((sigCol.DISPLAYLEVEL != DISPLAYLEVEL.Standard)
                && (this.DisplayLevel != DISPLAYLEVEL.Advanced))
            {
                return null;
            }
            AgilentGraphControl newGraph = GetGraphControl(sigCol.NAME, true, FontSpecNormal, FontSpecBold);
            foreach (SIGNAL signal in sigCol.SIGNALS)
            {
                AddSignalData(signal, newGraph);
            }

            newGraph.AxisChange();

            return newGraph;
        }

        /// <summary>
        /// Collects a signal's points with their X and Y extremes. Two-dimensional XY data wins
        /// when present, row 0 as X and row 1 as Y. Otherwise Y values get X positions from X_START
        /// stepping by X_STEP when both are specified, else 0, 1, 2 and so on. Example: X_START 10,
        /// X_STEP 0.5 and Y values 3, 7, 5 give (10,3), (10.5,7), (11,5), xmin 10, xmax 11, ymin 3,
        /// ymax 7.
        /// </summary>
        private static ZedGraph.PointPairList GetPointList(SIGNAL signal, out double xmin, out double xmax, out double ymin, out double ymax)
        {
            ZedGraph.PointPairList signalPointList = new ZedGraph.PointPairList();
            // With no points the extremes stay inverted (xmin above xmax), which SetSignalAxisData
            // reads as no range to apply.
            xmin = ymin = double.MaxValue;
            xmax = ymax = double.MinValue;

            double[,] readResult = signal.GetSignalDataXY();
            if (readResult == null)
            {
                double[] values = signal.GetSignalDataY();
                double xValue = 0;
                double xInterval = 1;
                if ((signal.X_STARTSpecified) && (signal.X_STEPSpecified))
                {
                    xValue = signal.X_START;
                    xInterval = signal.X_STEP;
                }
                double localX = xValue;
                if (values != null)
                {
                    foreach (double yValue in values)
                    {
                        if (localX < xmin)
                            xmin = localX;
                        if (localX > xmax)
                            xmax = localX;
                        if (yValue < ymin)
                            ymin = yValue;
                        if (yValue > ymax)
                            ymax = yValue;
                        signalPointList.Add(localX, yValue);
                        localX += xInterval;
                    }
                }
            }
            else
            {
                int readLength = readResult.GetLength(1);
                for (int i = 0; i < readLength; i++)
                {
                    double localX = readResult[0, i];
                    double localY = readResult[1, i];
                    if (localX < xmin)
                        xmin = localX;
                    if (localX > xmax)
                        xmax = localX;
                    if (localY < ymin)
                        ymin = localY;
                    if (localY > ymax)
                        ymax = localY;
                    signalPointList.Add(localX, localY);
                }
            }
            return signalPointList;
        }

        /// <summary>
        /// Adds one signal as a curve of width 2 in its OLE colour and fits the axes to it, then
        /// draws its markers. X markers become dashed vertical lines and Y markers dashed
        /// horizontal lines, each spanning the whole chart.
        /// </summary>
        private void AddSignalData(SIGNAL signal, AgilentGraphControl newGraph)
        {
            double xmin, xmax, ymin, ymax;

            ZedGraph.PointPairList signalPointList = GetPointList(signal, out xmin, out xmax, out ymin, out ymax);
            ZedGraph.LineItem curve = newGraph.AddCurve(signalPointList, signal.NAME, ColorTranslator.FromOle((int)(signal.SIGNALCOLOR)));

            curve.Line.Width = 2.0f;
            curve.Line.IsAntiAlias = true;
            curve.Label.FontSpec = newGraph.GraphPane.XAxis.Scale.FontSpec;

            // Runs after AddCurve so the axis setup and its AxisChange include this curve.
            SetSignalAxisData(signal, newGraph, xmin, xmax);

            // Draw corresponding in V_MARKER
            if (signal.SIGNAL_MARKER_X != null)
            {
                foreach (SIGNAL_MARKER_X marker in signal.SIGNAL_MARKER_X)
                {
                    ZedGraph.LineObj newMarker = new ZedGraph.LineObj();

                    newMarker.IsClippedToChartRect = true;
                    newMarker.Line.Color = ColorTranslator.FromOle(Convert.ToInt32(marker.SIGNALCOLOR));
                    newMarker.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                    ZedGraph.CurveItem curveIterm = newGraph.GraphPane.CurveList[signal.NAME];
                    bool flagFound = false;
                    // The legend entry is added only once per name, so several markers sharing a
                    // name, or a name already used by a curve, give one legend line.
                    foreach (ZedGraph.CurveItem item in newGraph.GraphPane.CurveList)
                    {
                        if (item.Label.Text == marker.NAME)
                        {
                            flagFound = true;
                            break;
                        }
                    }
                    if (flagFound == false)
                    {
                        // This curve is built on a new EnhFilteredPointList rather than marker
                        // data and serves as the marker's dashed legend entry.
                        ZedGraph.LineItem newCurve = newGraph.GraphPane.AddCurve(marker.NAME,
                            new EnhFilteredPointList(), newMarker.Line.Color);
                        newCurve.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                        newCurve.Symbol.Type = ZedGraph.SymbolType.Default;
                        newCurve.Label.FontSpec = this.FontSpecNormal;
                    }
                    newGraph.GraphPane.GraphObjList.Add(newMarker);
                    newGraph.GraphPane.Legend.IsVisible = true;
                    // X is in scale units and Y in chart fraction, so Y 0 with height 1 runs from
                    // the chart's top to its bottom at X_VALUE.
                    newMarker.Location = new ZedGraph.Location(marker.X_VALUE, 0, ZedGraph.CoordType.XScaleYChartFraction);
                    newMarker.Location.Height = 1;
                }
            }
            if (signal.SIGNAL_MARKER_Y != null)
            {
                foreach (SIGNAL_MARKER_Y marker in signal.SIGNAL_MARKER_Y)
                {
                    ZedGraph.LineObj newMarker = new ZedGraph.LineObj();
                    newMarker.IsClippedToChartRect = true;
                    newMarker.Line.Color = ColorTranslator.FromOle(Convert.ToInt32(marker.SIGNALCOLOR));
                    newMarker.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                    ZedGraph.CurveItem curveIterm = newGraph.GraphPane.CurveList[signal.NAME];
                    bool flagFound = false;
                    foreach (ZedGraph.CurveItem item in newGraph.GraphPane.CurveList)
                    {
                        if (item.Label.Text == marker.NAME)
                        {
                            flagFound = true;
                            break;
                        }
                    }
                    if (flagFound == false)
                    {
                        ZedGraph.LineItem newCurve = newGraph.GraphPane.AddCurve(marker.NAME,
                             new EnhFilteredPointList(), newMarker.Line.Color);
                        newCurve.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                        newCurve.Symbol.Type = ZedGraph.SymbolType.Default;
                        newCurve.Label.FontSpec = new ZedGraph.FontSpec(this.FontSpecNormal);
                    }
                    newGraph.GraphPane.GraphObjList.Add(newMarker);
                    newGraph.GraphPane.Legend.IsVisible = true;
                    // Mirrors the X case: X chart fraction 0 with width 1 spans the chart's width
                    // at Y_VALUE in scale units.
                    newMarker.Location = new ZedGraph.Location(0, marker.Y_VALUE, ZedGraph.CoordType.XChartFractionYScale);
                    newMarker.Location.Width = 1;
                }
            }
        }

        /// <summary>
        /// Applies axis labels and ranges for one curve, taken from the signal's collection when
        /// sigToCollectionMapper holds one, else from the signal. An explicit axis length wins;
        /// otherwise the range is set to cover the pane's current X range and this signal. Example:
        /// with the primed MaxValue and MinValue, a first signal over 0 to 10 gives
        /// Math.Min(MaxValue, 0) = 0 and Math.Max(MinValue, 10) = 10.
        /// </summary>
        private void SetSignalAxisData(SIGNAL signal, AgilentGraphControl newGraph, double xmin, double xmax)
        {
            ZedGraph.GraphPane pane = newGraph.GraphPane;
            SIGNALCOLLECTION parentCollection = null;
            if (sigToCollectionMapper.ContainsKey(signal))
                parentCollection = sigToCollectionMapper[signal];
            if (parentCollection != null)
            {
                if (!string.IsNullOrEmpty(parentCollection.X_LABEL))
                {
                    pane.XAxis.Title.Text = parentCollection.X_LABEL;
                }
                if (parentCollection.X_AXISLENGTH != null)
                {
                    newGraph.SetXScaleRange(parentCollection.X_AXISLENGTH.AXISMIN, parentCollection.X_AXISLENGTH.AXISMAX);
                }
                else
                {
                    // False only for a signal with no points, whose extremes stay inverted; the X
                    // range is then left as it is.
                    if (xmin <= xmax)
                        newGraph.SetXScaleRange(Math.Min(pane.XAxis.Scale.Min, xmin), Math.Max(pane.XAxis.Scale.Max, xmax));
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(signal.X_LABEL))
                {
                    pane.XAxis.Title.Text = signal.X_LABEL;
                }
                if (signal.X_AXISLENGTH != null)
                {
                    newGraph.SetXScaleRange(signal.X_AXISLENGTH.AXISMIN, signal.X_AXISLENGTH.AXISMAX);
                }
                else
                {
                    if (xmin <= xmax)
                        newGraph.SetXScaleRange(Math.Min(pane.XAxis.Scale.Min, xmin), Math.Max(pane.XAxis.Scale.Max, xmax));
                }
            }
            if (parentCollection != null)
            {
                SetSignalYAxisData(pane, parentCollection.Y_LABEL, parentCollection.Y_AXISLENGTH);
            }
            else
            {
                SetSignalYAxisData(pane, signal.Y_LABEL, signal.Y_AXISLENGTH);
                // Setting FontColor below writes to the shared FontSpecNormal, recolouring every
                // axis and label font that uses it.
                pane.YAxis.Color = Color.Black;
                pane.YAxis.Scale.FontSpec.FontColor = Color.Black;
            }
            // Misc. Setup
            pane.TitleGap = 1.7f;
            // Fix title attach to X axis
            pane.XAxis.Title.Gap = 0.4f;
            pane.XAxis.Title.IsTitleAtCross = false;
            // Show all labels on X axis
            pane.XAxis.Scale.IsPreventLabelOverlap = false;
            pane.XAxis.Scale.IsSkipFirstLabel = false;
            pane.XAxis.Scale.IsSkipLastLabel = false;
            // Show major grid line
            pane.YAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.DashOff = 0;
            newGraph.AxisChange();
            newGraph.Refresh();
        }

        /// <summary>
        /// Draws the Y label as free text above the chart's top-left corner instead of as an axis
        /// title, and applies a fixed Y range when one is given. It runs once for each curve added.
        /// </summary>
        private void SetSignalYAxisData(ZedGraph.GraphPane pane, string yAxisLabel, Y_AXISLENGTH yAxisLength)
        {
            // Try using a plain TextObj

            if (!string.IsNullOrEmpty(yAxisLabel))
            {

                // X is 1% of the pane width from its left edge; Y at -0.04 in chart fraction lies
                // just above the chart's top, and bottom alignment keeps the text above that
                // point.
                ZedGraph.TextObj xAxisTitle = new ZedGraph.TextObj(yAxisLabel, 0.01,
                    -0.04, ZedGraph.CoordType.XPaneFractionYChartFraction, ZedGraph.AlignH.Left, ZedGraph.AlignV.Bottom);

                // Fill the background and hide the frame
                xAxisTitle.FontSpec = new ZedGraph.FontSpec(this.FontSpecNormal);
                xAxisTitle.FontSpec.Fill.IsVisible = true;
                xAxisTitle.FontSpec.Border.IsVisible = false;
                xAxisTitle.IsClippedToChartRect = false;

                pane.GraphObjList.Add(xAxisTitle);
            }

            if (yAxisLength != null)
            {
                pane.YAxis.Scale.Min = yAxisLength.AXISMIN;
                pane.YAxis.Scale.Max = yAxisLength.AXISMAX;
            }
        }
    }
}
