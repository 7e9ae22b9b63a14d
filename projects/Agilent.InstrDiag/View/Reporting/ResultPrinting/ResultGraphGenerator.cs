/*
 * Builds one ZedGraph-based graph control for each displayable single signal and each signal
 * collection of a test result, for printing in reports. GetControls deserializes each signal's
 * data and graphs the single signals that have Y data. It then records, for every member of a
 * collection, which collection owns it, and builds that collection's graph. Each graph starts from
 * GetGraphControl and gets one curve per signal through AddSignalData. SetSignalAxisData takes
 * labels and ranges from the owning collection when the signal is mapped, and from the signal
 * itself otherwise. Callers may change DisplayLevel and the two font specs before calling
 * GetControls; the font specs are shared by reference among all graphs.
 */
using System.Collections.Generic;
using System.Drawing;
using ZedGraph;
using Agilent.InstrDiag.Reporting;
using Agilent.LabDeviceToolkit.Xml;
using SignalCollection = Agilent.LabDeviceToolkit.Xml.SIGNALCOLLECTION;
using XSignal = Agilent.LabDeviceToolkit.Xml.SIGNAL;
using RESULT = Agilent.InstrDiag.Reporting.RESULT;

namespace Agilent.InstrDiag.View.Reporting.ResultPrinting
{
    // wrapped for LRS reporting
    internal class ResultGraphGenerator
    {
        /// <summary>
        /// Source of the signals and collections; only GetControls reads it.
        /// </summary>
        private RESULT testResult;
        /// <summary>
        /// Links each signal in a collection to its collection, so the axis labels and ranges come
        /// from the collection and not the signal. Single signals are never added here. The entries
        /// are filled in GetControls before the collection graphs are built. A signal in two
        /// collections is mapped to the one being built.
        /// </summary>
        private Dictionary<XSignal, SIGNALCOLLECTION> sigToCollectionMapper = new Dictionary<XSignal, SIGNALCOLLECTION>();

        /// <summary>
        /// Advanced by default, which lets signals and collections of every level through; any
        /// other value limits graphs to those marked Standard.
        /// </summary>
        public Agilent.LabDeviceToolkit.Xml.DISPLAYLEVEL DisplayLevel;
        public FontSpec FontSpecNormal;
        public FontSpec FontSpecBold;
        
        internal ResultGraphGenerator(RESULT result)
        {
            this.testResult = result;

            // 20 point regular text for axes and the legend base, and 18 point bold text for
            // titles, both in the system default font family with borders hidden.
            FontSpecNormal = new FontSpec(SystemFonts.DefaultFont.FontFamily.Name, 20, Color.Black, false, false, false);
            FontSpecNormal.Border.IsVisible = false;

            FontSpecBold = new FontSpec(SystemFonts.DefaultFont.FontFamily.Name, 18, Color.Black, true, false, false);
            FontSpecBold.Border.IsVisible = false;

            DisplayLevel = Agilent.LabDeviceToolkit.Xml.DISPLAYLEVEL.Advanced;
        }

        public List<JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl> GetControls()
        {
            List<JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl> controls = 
                new List<JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl>();

            // Single-signal graphs come first in the returned list, followed by one graph per
            // collection, in document order; anything filtered out adds no entry.
            if (testResult.SIGNALS != null)
            {
                foreach (XSignal signal in testResult.SIGNALS)
                {
                    // replicates LDTEvent5Handler behaviors
                    signal.DeserializeSignalData();

                    if (signal.GetSignalDataY() != null) // only generate when there is available signal data, not guaranteeing to have XY data
                    {
                        JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl newGraph = GetGraphFromSignal(signal);
                        if (newGraph != null)
                        {
                            controls.Add(newGraph);
                        }
                    }
                }
            }

            if (testResult.SIGNALCOLLECTIONS != null)
            {
                foreach (SIGNALCOLLECTION sigCol in testResult.SIGNALCOLLECTIONS)
                {
                    // A collection without a SIGNALS list is skipped. Its members are mapped
                    // before its graph is built because SetSignalAxisData looks them up while the
                    // curves are added.
                    if (sigCol.SIGNALS != null)
                    {
                        foreach (XSignal signal in sigCol.SIGNALS)
                        {
                            // replicates LDTEvent5Handler behaviors
                            signal.DeserializeSignalData();
                            sigToCollectionMapper[signal] = sigCol;
                        }
                        JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl newGraph = GetGraphFromSignalCollection(sigCol);
                        if (newGraph != null)
                        {
                            controls.Add(newGraph);
                        }
                    }
                }
            }
            return controls;
        }

        private JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl GetGraphControl(string title, bool showLegend, FontSpec fontSpecNormal, FontSpec fontSpecBold)
        {
            JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl newGraph = null;
            newGraph = new JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl();
            newGraph.IsShowCopyMessage = false;
            newGraph.YAutoScaleMode = JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl.YAxisScaleMode.AutoScaleFull;
            newGraph.SetGracePercentage(5);
            GraphPane pane = newGraph.GraphPane;
            pane.Border.IsVisible = false;
            // Pen widths and fonts scale with the pane size, so the 20 and 18 point specs follow
            // the size of the printed graph.
            pane.IsPenWidthScaled = true;
            pane.IsFontsScaled = true;

            // Main title
            pane.Title.Text = title;
            pane.Title.FontSpec = fontSpecBold;

            // The legend is only shown for a collection
            pane.Legend.IsVisible = showLegend;
            pane.Legend.Position = LegendPos.Top;
            // The legend gets its own copy, so setting size 10 does not shrink the shared
            // FontSpecNormal used by the axes.
            pane.Legend.FontSpec = new FontSpec(fontSpecNormal);
            pane.Legend.FontSpec.Size = 10;
            pane.Legend.Border.InflateFactor = 5;

            // These are the shared instances, not copies, so a change made through one axis font
            // reaches every graph that uses FontSpecNormal.
            pane.XAxis.Scale.FontSpec = fontSpecNormal;
            pane.XAxis.Title.FontSpec = fontSpecNormal;
            pane.YAxis.Scale.FontSpec = fontSpecNormal;
            pane.YAxis.Title.FontSpec = fontSpecNormal;
            pane.X2Axis.Scale.FontSpec = fontSpecNormal;
            pane.X2Axis.Title.FontSpec = fontSpecNormal;
            pane.Chart.Fill.Type = FillType.Solid;

            // Starting at double.MaxValue and double.MinValue makes the Math.Min and Math.Max in
            // SetSignalAxisData take the first curve's xmin and xmax as the new range.
            pane.XAxis.Scale.Min = double.MaxValue;
            pane.XAxis.Scale.Max = double.MinValue;

            // Remove the Y1 axis: we add new Y axes to pane.YAxisList when we add curves belonging to
            // different Y axes.
            pane.YAxisList.Clear();

            return newGraph;
        }

        private JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl GetGraphFromSignal(XSignal signal)
        {
            if (signal.GetSignalDataY() == null)
                return null;

            // skip if level doesn't suffice
            if ((signal.DISPLAYLEVEL != Agilent.LabDeviceToolkit.Xml.DISPLAYLEVEL.Standard) &&
                (DisplayLevel != Agilent.LabDeviceToolkit.Xml.DISPLAYLEVEL.Advanced))
                return null;

            // A single-signal graph starts with its legend hidden; AddSignalData turns the legend
            // on when the signal carries markers.
            JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl newGraph = 
                GetGraphControl(signal.NAME, false, FontSpecNormal, FontSpecBold);

            AddSignalData(signal, newGraph);

            newGraph.AxisChange();

            return newGraph;
        }

        private JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl GetGraphFromSignalCollection(SignalCollection sigCol)
        {
            // skip if level doesn't suffice
            if ((sigCol.DISPLAYLEVEL != Agilent.LabDeviceToolkit.Xml.DISPLAYLEVEL.Standard) &&
                (DisplayLevel != Agilent.LabDeviceToolkit.Xml.DISPLAYLEVEL.Advanced))
                return null;

            JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl newGraph = 
                GetGraphControl(sigCol.NAME, true, FontSpecNormal, FontSpecBold);

            // Only the collection's display level is checked, not the members' levels. Each member
            // gets a curve, even one with no data; its empty point list leaves the X range
            // untouched.
            foreach (XSignal signal in sigCol.SIGNALS)
            {
                AddSignalData(signal, newGraph);
            }

            newGraph.AxisChange();

            return newGraph;
        }

        private static PointPairList GetPointList(XSignal signal,
                                        out double xmin, out double xmax, out double ymin, out double ymax)
        {
            PointPairList list = new PointPairList();

            // After these assignments xmin and ymin start at double.MaxValue and xmax and ymax at
            // double.MinValue, so the first point sets all four. With no points they stay inverted
            // (xmin > xmax), which SetSignalAxisData treats as having no X range.
            ymin = ymax = xmin = xmax = 0.0;
            ymin = ymax = double.MaxValue;
            xmin = ymax;
            ymax = xmax = double.MinValue;

            double[,] xy = signal.GetSignalDataXY();
            if (xy == null) // in case of a Y-only data set, like a strip chart
            {
                double[] yData = signal.GetSignalDataY();
                double xStart = 0;
                double xStep = 1;
                // Without both X_START and X_STEP the points are numbered 0, 1, 2 and so on. For
                // example, X_START 10 and X_STEP 0.5 with three Y values give x = 10, 10.5, 11.
                if ((signal.X_STARTSpecified) && (signal.X_STEPSpecified))
                {
                    xStart = signal.X_START;
                    xStep = signal.X_STEP;
                }
                double xCurrent = xStart;

                if (yData != null)
                {
                    foreach (double y in yData)
                    {
                        if (xCurrent < xmin) xmin = xCurrent;
                        if (xCurrent > xmax) xmax = xCurrent;
                        if (y < ymin) ymin = y;
                        if (y > ymax) ymax = y;
                        list.Add(xCurrent, y);
                        xCurrent += xStep;
                    }
                }
            }
            else
            {
                // Row 0 holds X and row 1 holds Y; the column count is the number of points.
                for (int ind = 0; ind < xy.GetLength(1); ind++)
                {
                    double x = xy[0, ind];
                    double y = xy[1, ind];
                    if (x < xmin) xmin = x;
                    if (x > xmax) xmax = x;
                    if (y < ymin) ymin = y;
                    if (y > ymax) ymax = y;
                    list.Add(x, y);
                }
            }
            return list;
        }

        private void AddSignalData(XSignal signal, JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl newGraph)
        {
            double xmin, xmax, ymin, ymax;
            PointPairList list = GetPointList(signal, out xmin, out xmax, out ymin, out ymax);

            LineItem curve;
            // SIGNALCOLOR holds an OLE color value, which ColorTranslator converts; the curve
            // label shares the X scale font.
            curve = newGraph.AddCurve(list, signal.NAME, ColorTranslator.FromOle((int)signal.SIGNALCOLOR));
            curve.Line.Width = 2;
            curve.Line.IsAntiAlias = true;
            curve.Label.FontSpec = newGraph.GraphPane.XAxis.Scale.FontSpec;

            SetSignalAxisData(signal, newGraph, xmin, xmax);

            // Draw markers
            if (signal.SIGNAL_MARKER_X != null)
            {
                foreach (SIGNAL_MARKER_X signalMarkerX in signal.SIGNAL_MARKER_X)
                {
                    LineObj markerLine = new LineObj();
                    markerLine.IsClippedToChartRect = true;
                    markerLine.Line.Color = ColorTranslator.FromOle(System.Convert.ToInt32(signalMarkerX.SIGNALCOLOR));
                    markerLine.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;

                    // Each marker name gets one empty curve that exists only for its legend entry.
                    // If a curve already carries that label, such as the same marker on another
                    // member of a collection, no second entry is added.
                    bool found = false;
                    foreach (CurveItem item in newGraph.GraphPane.CurveList)
                    {
                        if (item.Label.Text == signalMarkerX.NAME)
                        {
                            // The signal already exists
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        LineItem lineItem;

                        lineItem = newGraph.GraphPane.AddCurve(signalMarkerX.NAME, 
                            new JALTERIX.GUI.ZedGraphWrapper.EnhFilteredPointList(), 
                            markerLine.Line.Color);
                        lineItem.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                        lineItem.Symbol.Type = SymbolType.Default;
                        lineItem.Label.FontSpec = FontSpecNormal;
                    }

                    // The dashed line is added for every marker even when its legend entry already
                    // exists, and the legend is turned on even for single-signal graphs.
                    newGraph.GraphPane.GraphObjList.Add(markerLine);
                    newGraph.GraphPane.Legend.IsVisible = true;
                    // X is in scale units and Y is a chart fraction, so the line starts at the
                    // chart's top edge at X_VALUE and, with height 1.0, spans the full chart
                    // height.
                    markerLine.Location = new Location(signalMarkerX.X_VALUE, 0, CoordType.XScaleYChartFraction);
                    markerLine.Location.Height = 1.0;
                }
            }

            if (signal.SIGNAL_MARKER_Y != null)
            {
                foreach (SIGNAL_MARKER_Y signalMarkerY in signal.SIGNAL_MARKER_Y)
                {
                    LineObj markerLine = new LineObj();
                    markerLine.IsClippedToChartRect = true;
                    markerLine.Line.Color = ColorTranslator.FromOle(System.Convert.ToInt32(signalMarkerY.SIGNALCOLOR));
                    markerLine.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;

                    bool found = false;
                    foreach (CurveItem item in newGraph.GraphPane.CurveList)
                    {
                        if (item.Label.Text == signalMarkerY.NAME)
                        {
                            // The signal already exists
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        LineItem lineItem;

                        lineItem = newGraph.GraphPane.AddCurve(signalMarkerY.NAME, 
                            new JALTERIX.GUI.ZedGraphWrapper.EnhFilteredPointList(), 
                            markerLine.Line.Color);
                        lineItem.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                        lineItem.Symbol.Type = SymbolType.Default;
                        lineItem.Label.FontSpec = new FontSpec(FontSpecNormal);
                    }

                    newGraph.GraphPane.GraphObjList.Add(markerLine);
                    newGraph.GraphPane.Legend.IsVisible = true;
                    // Mirror of the X case: Y_VALUE is in scale units, and the line runs from the
                    // left chart edge across the whole width.
                    markerLine.Location = new Location(0, signalMarkerY.Y_VALUE, CoordType.XChartFractionYScale);
                    markerLine.Location.Width = 1.0;    // w/ ChartFraction type, this is a relative value within 0-1
                }
            }
        }
        
        private void SetSignalAxisData(XSignal signal, JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl newGraph, double xmin, double xmax)
        {
            GraphPane pane = newGraph.GraphPane;

            SIGNALCOLLECTION collection = null;
            // Mapped signals are collection members; signals not in the mapper use their own
            // labels and ranges.
            if (sigToCollectionMapper.ContainsKey(signal))
                collection = sigToCollectionMapper[signal];

            // X-axis settings
            if (collection != null)
            {
                if (!string.IsNullOrEmpty(collection.X_LABEL))
                    pane.XAxis.Title.Text = collection.X_LABEL;

                // A fixed axis length takes precedence; otherwise the range is widened to take in
                // this curve. With the pane at MaxValue..MinValue, a first curve over 0..10 passes
                // 0..10. If the pane then holds 0..10, a second curve over 5..20 passes 0..20.
                if (collection.X_AXISLENGTH != null)
                    newGraph.SetXScaleRange(collection.X_AXISLENGTH.AXISMIN, collection.X_AXISLENGTH.AXISMAX);
                else
                {
                    // Skipped when xmin > xmax, which happens only for a signal with no points.
                    if (xmin <= xmax)
                        newGraph.SetXScaleRange(System.Math.Min(pane.XAxis.Scale.Min, xmin),
                                                System.Math.Max(pane.XAxis.Scale.Max, xmax));
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(signal.X_LABEL))
                    pane.XAxis.Title.Text = signal.X_LABEL;

                if (signal.X_AXISLENGTH != null)
                    newGraph.SetXScaleRange(signal.X_AXISLENGTH.AXISMIN, signal.X_AXISLENGTH.AXISMAX);
                else
                {
                    if (xmin <= xmax)
                        newGraph.SetXScaleRange(System.Math.Min(pane.XAxis.Scale.Min, xmin),
                                                System.Math.Max(pane.XAxis.Scale.Max, xmax));
                }

            }

            // Only single signals get the Y axis and its scale font forced to black.
            if (collection != null)
                SetSignalYAxisData(pane, collection.Y_LABEL, collection.Y_AXISLENGTH);
            else
            {
                SetSignalYAxisData(pane, signal.Y_LABEL, signal.Y_AXISLENGTH);
                pane.YAxis.Color = Color.Black;
                pane.YAxis.Scale.FontSpec.FontColor = Color.Black;
            }

            // Gaps and label flags are applied again for every curve added; the values are the
            // same each time.
            pane.TitleGap = 1.7f;
            pane.XAxis.Title.Gap = 0.4f;
            pane.XAxis.Title.IsTitleAtCross = false;

            // make sure titles and tick labels on X-axis show wherever possible
            pane.XAxis.Scale.IsPreventLabelOverlap = false;
            pane.XAxis.Scale.IsSkipFirstLabel = false;
            pane.XAxis.Scale.IsSkipLastLabel = false;

            // Lines on Y Axis
            pane.YAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.DashOff = 0; // Don't draw the grid in the dashed gaps

            // Scales are recalculated and the control is redrawn after each curve, besides the
            // AxisChange the callers run once all curves are in.
            newGraph.AxisChange();
            newGraph.Refresh();
        }

        private void SetSignalYAxisData(GraphPane pane, string yAxisLabel, Y_AXISLENGTH yAxisLength)
        {
            if (!string.IsNullOrEmpty(yAxisLabel))
            {
                // The Y label is drawn as a text object rather than as the axis title. It sits at
                // 0.01 of the pane width and -0.04 of the chart height, just above the chart's top
                // edge, left-aligned and anchored at its bottom.
                TextObj yAxisStartIndex = new TextObj(yAxisLabel, 0.01, -0.04, CoordType.XPaneFractionYChartFraction, AlignH.Left, AlignV.Bottom);
                // A copy, so turning on its fill does not change the shared FontSpecNormal.
                yAxisStartIndex.FontSpec = new FontSpec(FontSpecNormal);
                yAxisStartIndex.FontSpec.Fill.IsVisible = true;
                yAxisStartIndex.FontSpec.Border.IsVisible = false;
                yAxisStartIndex.IsClippedToChartRect = false;

                pane.GraphObjList.Add(yAxisStartIndex);
            }

            // Without Y_AXISLENGTH the Y scale is left to autoscale.
            if (yAxisLength != null)
            {
                pane.YAxis.Scale.Min = yAxisLength.AXISMIN;
                pane.YAxis.Scale.Max = yAxisLength.AXISMAX;
            }
        }
    }
}
