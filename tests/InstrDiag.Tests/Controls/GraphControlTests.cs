/*
 * xUnit tests for the wrapped graph control: plotting and auto-scaling a signal, zooming, setting
 * an axis range through its dialog, a legend click in single-axis mode, and the colouring of a 3D
 * plot. Each test shows the graph on its own form, so the pane gets a real size and its chart and
 * legend rectangles can serve as pixel positions. Private mouse handlers of LanviMexControl are
 * invoked on the graph by reflection with built MouseEventArgs, so no real mouse input is needed.
 * A modal dialog opened by such a handler is answered by a timer that finds it among the open
 * forms.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Agilent.JALTERIX.GUI.ZedGraphWrapper;
using Xunit;
using ZedGraph;

namespace InstrDiag.Tests.Controls
{
    [Collection(ControlsCollection.Name)]
    public class GraphControlTests
    {
        [Fact]
        public void PlotsASignal_ZoomsAndRescalesAnAxisThroughTheRangeDialog()
        {
            using (var form = new Form { ClientSize = new Size(800, 500) })
            {
                var graph = new AgilentGraphControl { Dock = DockStyle.Fill };
                form.Controls.Add(graph);
                form.Show();
                var points = new PointPairList();
                for (int i = 0; i < 100; i++)
                {
                    // A sine of amplitude 5 around 10 over x from 0 to 99. The argument runs from
                    // 0 to 9.9 rad, so y reaches about 5 and about 15.
                    points.Add(i, 10.0 + 5.0 * Math.Sin(i / 10.0));
                }
                var curve = graph.AddCurve(points, "Pressure");
                var yAxis = graph.GraphPane.YAxisList[curve.YAxisIndex];
                int zoomEvents = 0;
                graph.ZoomEventAgilent += (sender, oldState, newState) => zoomEvents++;

                // the y axis follows the data, with the grace added on both sides
                graph.SetGracePercentage(10);
                graph.SetXScaleRange(0, 99);
                graph.SetYAutoScaleMode(AgilentGraphControl.YAxisScaleMode.AutoScaleFull);
                Assert.InRange(yAxis.Scale.Min, 4.0, 5.0 - 0.9);
                Assert.InRange(yAxis.Scale.Max, 15.0 + 0.9, 16.0);

                // zoom into a part, then back to the whole signal
                graph.SetXScaleRange(20, 40);
                graph.AxisChange();
                Assert.Equal(20.0, graph.GraphPane.XAxis.Scale.Min);
                Assert.Equal(40.0, graph.GraphPane.XAxis.Scale.Max);
                graph.ZoomFull();
                Assert.Equal(0.0, graph.GraphPane.XAxis.Scale.Min);
                Assert.Equal(99.0, graph.GraphPane.XAxis.Scale.Max);
                // Exactly one zoom event is expected over the range settings, AxisChange and
                // ZoomFull above.
                Assert.Equal(1, zoomEvents);

                // double click on the y axis opens the range dialog; a span of 40 around the data
                Application.DoEvents();
                // Starts one pixel left of the chart rectangle at mid height and moves left until
                // FindNearestObject reports the y axis itself. That point is where the double
                // click lands.
                var chart = graph.GraphPane.Chart.Rect;
                int y = (int)(chart.Top + chart.Height / 2), x = (int)chart.Left - 1;
                using (var g = graph.CreateGraphics())
                {
                    object nearest;
                    int index;
                    while (x > 0 && !(graph.GraphPane.FindNearestObject(new PointF(x, y), g, out nearest, out index) && nearest == yAxis))
                        x--;
                }
                // A click count of 2 makes this a double click.
                var onAxis = new MouseEventArgs(MouseButtons.Left, 2, x, y, 0);
                string dialogTitle = null;
                var timer = new Timer { Interval = 50 };
                // The handler invoked below blocks while the range dialog is modal; this timer
                // finds the dialog, types a range of 40 and closes it with OK.
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<ScaleRangeAdjust>().FirstOrDefault();
                    if (dialog == null)
                        return;
                    timer.Stop();
                    dialogTitle = dialog.Text;
                    dialog.EDBRange.Text = "40";
                    dialog.DialogResult = DialogResult.OK;
                };
                timer.Start();
                // The private handler is invoked directly on the graph with the built event, in
                // place of a real double click.
                typeof(LanviMexControl).GetMethod("DoubleClickEventAgilent", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(graph, new object[] { graph, onAxis });
                timer.Dispose();

                Assert.NotNull(dialogTitle);
                // The new span must be 40 to six decimals and centred near 10 to whole units,
                // which is the data's middle. Auto scaling must be switched off so the manual
                // range stays.
                Assert.Equal(40.0, yAxis.Scale.Max - yAxis.Scale.Min, 6);
                Assert.Equal(10.0, (yAxis.Scale.Max + yAxis.Scale.Min) / 2, 0);
                Assert.Equal(AgilentGraphControl.YAxisScaleMode.AutoScaleOff, graph.YAutoScaleMode);
            }
        }

        [Fact]
        public void AddsACurve_AfterTheActiveLegendEntryIsClickedAgain()
        {
            using (var form = new Form { ClientSize = new Size(800, 500) })
            {
                var graph = new AgilentGraphControl { Dock = DockStyle.Fill, SingleYAxisMode = true };
                form.Controls.Add(graph);
                form.Show();
                var points = new PointPairList();
                for (int i = 0; i < 100; i++)
                {
                    points.Add(i, i);
                }
                graph.AddCurve(points, "Pressure");
                graph.AxisChange();
                graph.Refresh();
                Application.DoEvents();

                // a click on the legend entry of the active curve clears the selection
                var legend = graph.GraphPane.Legend.Rect;
                // Moves right along the legend's middle until FindPoint reports entry 0, the
                // Pressure curve's entry.
                int x = (int)legend.Left, y = (int)(legend.Top + legend.Height / 2), index = -1;
                while (x < legend.Right && index != 0)
                    graph.GraphPane.Legend.FindPoint(new PointF(++x, y), graph.GraphPane, 1, out index);
                Assert.Equal(0, index);
                // Sends a single left mouse-down at that point to the private handler, on the
                // active curve's legend entry.
                typeof(LanviMexControl).GetMethod("SwitchSingleAxis_MouseDownEvent", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(graph, new object[] { graph, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });

                // a curve added then still gets its own axis
                var flow = graph.AddCurve(new PointPairList { { 0, 1 }, { 1, 2 } }, "Flow");
                Assert.Equal(2, graph.GraphPane.CurveList.Count);
                Assert.Equal("Flow", graph.GraphPane.YAxisList[flow.YAxisIndex].Title.Text);
            }
        }

        [Fact]
        public void ColoursA3DPlotWhoseIntensitiesStartAtZero_OnAScaleFromLowToHigh()
        {
            using (var form = new Form { ClientSize = new Size(400, 300) })
            {
                var graph = new AgilentGraphControl { Dock = DockStyle.Fill };
                form.Controls.Add(graph);
                form.Show();
                var curve = new D3DataItem("3D", 0.001);
                // Two points at y 0 with intensities 0 and 10, so the lowest intensity is zero.
                curve.Add3DPoint(0, 0, 0.0);
                curve.Add3DPoint(1, 0, 10.0);
                graph.GraphPane.CurveList.Add(curve);
                // The intensity range is taken from the points before the axes are scaled on the
                // graph.
                curve.SetRangeZ();
                curve.ScaleAxes(graph);

                using (var image = graph.GraphPane.GetImage())
                {
                    // Samples the rendered image at a data x and y 0.25, converted to pixels by
                    // the pane's axis scales.
                    Func<double, Color> at = x => image.GetPixel((int)graph.GraphPane.XAxis.Scale.Transform(x), (int)graph.GraphPane.YAxis.Scale.Transform(0.25));
                    // the lowest intensity is blue and the highest red
                    Assert.True(at(0).B > 150 && at(0).R < 100, "lowest " + at(0));
                    // Intensity 0 must be drawn mostly blue, and intensity 10 mostly red.
                    Assert.True(at(1).R > 150 && at(1).B < 100, "highest " + at(1));
                }
            }
        }
    }
}
