/*
 * Extends the ZedGraph chart control with one y axis per distinct curve label, several y-axis
 * autoscale modes, a timer-driven auto-scroll along x, and its own mouse, wheel and key handling
 * for panning, box zooming and point marking. AddCurve gives each curve a palette color and, when
 * its label is new, a y axis of its own; AxisChange then sets the axis ranges according to
 * YAutoScaleMode. Zoom, pan and wheel changes pass the x window to any PointListFilter data
 * through SetXScaleRange. They then go through SendZoomEvent, which may switch autoscale and
 * auto-scroll off, reruns AxisChange and raises ZoomEventAgilent. Clicks on the legend or on
 * curves choose an active curve. With marking enabled, clicked points are kept in a
 * ClickedItemContainer and reported through DataPointsClicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Agilent.JALTERIX.GUI.ZedGraphWrapper.Resources;
using ZedGraph;

namespace Agilent.JALTERIX.GUI.ZedGraphWrapper
{
    public class LanviMexControl : ZedGraphControl
    {
        #region variables & consts

        // Private consts
        private static readonly Color[] Colors = new[]
        {
            Color.Red,
            Color.Blue,
            Color.Green,
            Color.Orange,
            Color.DarkMagenta,
            Color.DarkTurquoise,
            Color.DeepPink,
            Color.YellowGreen,
            Color.Purple,
            Color.BlueViolet
        };

        // privat atributes
        private bool _doAutoUpdate;
        /// <summary>
        /// Text drawn in the lower left of the pane. The constructor creates it and adds it to the
        /// pane's GraphObjList; InfoText reads and writes its Text.
        /// </summary>
        private readonly TextObj _infoTextObj;
        /// <summary>
        /// Axis grabbed at the start of a pan. It is null when the pan started on empty space, and
        /// then HandlePanMove shifts every axis of the pane instead of one.
        /// </summary>
        private Axis _dragAxis;
        /// <summary>
        /// _isPanning and _isZooming are set by MouseDownHandler and steer MouseMoveHandler and
        /// MouseUpHandler; both are reset on every mouse-up.
        /// </summary>
        private bool _isPanning;
        private bool _isZooming;
        /// <summary>
        /// Backing field for MouseClickMarkSelectedDataPoint. AxisChange, the marker mouse handler
        /// and the key handlers read this field directly.
        /// </summary>
        private bool _mouseClickMarkSelectedPoint;

        /// <summary>
        /// Index into GraphPane.CurveList of the curve chosen as active, with -1 for none. It
        /// starts at 0, AddCurve clamps it to the last curve index, and the legend handler compares
        /// clicks against it.
        /// </summary>
        private int _selectedAxis;
        /// <summary>
        /// Both legend fonts are built lazily by their property getters when null; the constructor
        /// already fills both.
        /// </summary>
        private FontSpec _legendFontSpec;
        private FontSpec _legendFontSpecActiveCurve;
        /// <summary>
        /// Pixel positions of a drag. During a pan, _dragStartPt is moved to the current mouse
        /// point after each step, so each move applies only the change since the previous one.
        /// During a box zoom, _dragEndPt holds the last rubber-band corner.
        /// </summary>
        private Point _dragStartPt;
        private Point _dragEndPt;
        /// <summary>
        /// Pane under the mouse when the drag began. MouseUpHandler finishes a zoom or pan only
        /// while this is non-null.
        /// </summary>
        private GraphPane _dragPane;
        /// <summary>
        /// Single pending zoom state: ZoomStateSave replaces it, ZoomStatePush moves it onto the
        /// pane's ZoomStack, and ZoomStateClear drops it.
        /// </summary>
        private ZoomState _zoomState;
        /// <summary>
        /// Drives OnAutoUpdateTimer_Tick. It is created in the constructor with an interval of 1000
        /// and is stopped and disposed in Dispose.
        /// </summary>
        private readonly Timer _autoUpdateTimer;
        /// <summary>
        /// Padding that AxisChange adds above and below each computed y range, as a percentage of
        /// that range. It stays 0 until SetGracePercentage is called.
        /// </summary>
        private double _gracePercentage;
        /// <summary>
        /// Holds the data points picked by mouse or moved by arrow keys; its ClickedCurveItems are
        /// what DataPointsClicked hands out.
        /// </summary>
        private readonly ClickedItemContainer _clickedPointContainer;

        #endregion

        #region events, eventhandlers and eventhandler delegates

        /// <summary>
        /// Modes read by AxisChange. Off keeps each y-axis Min and Max and only lets PickScale
        /// settle the scale. Lanes stacks each curve in its own horizontal band. Full fits each y
        /// axis to its own curve. Unified gives all y axes one common range. ZedGraphDefaultScaling
        /// hands the work to the base AxisChange.
        /// </summary>
        public enum YAxisScaleMode
        {
            AutoScaleOff = 0,
            AutoScaleLanes = 1,
            AutoScaleFull = 2,
            ZedGraphDefaultScaling = 3,
            AutoScaleUnified = 4
        }

        /// <summary>
        /// AxisChange reads this on every call. SendZoomEvent sets it back to AutoScaleOff after
        /// box zooms, pans and y-axis wheel steps, so a chosen mode lasts until the user zooms.
        /// </summary>
        [Bindable(true), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("selects initial YAxis scale mode")]
        [DefaultValue(YAxisScaleMode.AutoScaleOff)]
        public YAxisScaleMode YAutoScaleMode { get; set; }

        /// <summary>
        /// Read on each auto-update tick. When true, the x window keeps its width and slides so
        /// that its right edge sits at the newest data. Box zooms and arrow-key marker moves set it
        /// back to false.
        /// </summary>
        [Bindable(true), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("true to enable autoscroll")]
        [DefaultValue(false)]
        public bool DoAutoScroll { get; set; }

        /// <summary>
        /// The Show...MenuItem flags are checked each time the context menu is built, so a change
        /// takes effect on the next right-click.
        /// </summary>
        [Bindable(true), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("true to show zoom full menu item")]
        [DefaultValue(false)]
        public bool ShowZoomFullMenuItem { get; set; }

        [Bindable(true), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("true to show autoscale menu item")]
        [DefaultValue(false)]
        public bool ShowAutoScaleMenuItem { get; set; }

        [Bindable(true), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("true to show Export CSV menu item")]
        [DefaultValue(false)]
        public bool ShowExportCSVMenuItem { get; set; }

        /// <summary>
        /// Only adds the menu entry; the scrolling itself follows DoAutoScroll alone.
        /// </summary>
        [Bindable(true), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("true to show autoscroll menu item and to enable autoscroll feature")]
        [DefaultValue(false)]
        public bool ShowAutoScrollMenuItem { get; set; }

        /// <summary>
        /// Get and set go straight to _autoUpdateTimer.Interval; there is no separate backing
        /// field.
        /// </summary>
        [Bindable(true), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("Defines the update rate in seconds")]
        [DefaultValue(1000)]
        public int AutoUpdatePeriod { get => _autoUpdateTimer.Interval;
             set => _autoUpdateTimer.Interval = value;
        }

        [Bindable(true), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("Enables the auto update of the graph control")]
        [DefaultValue(false)]
        public bool EnableAutoUpdate
        {
            get => _doAutoUpdate;
             // Starting is skipped in design mode, so the timer does not redraw the graph inside
             // the designer. Setting false always stops the timer.
             set
            {
                _doAutoUpdate = value;

                if (_doAutoUpdate && !DesignMode)
                {
                    _autoUpdateTimer.Start();
                }
                else
                {
                    _autoUpdateTimer.Stop();
                }
            }
        }

        [Bindable(true), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("true to show Show only one y-axis menu item and enable switching of y-axis")]
        [DefaultValue(false)]
        public bool ShowYAxisReductionMenuItem { get; set; }

        /// <summary>
        /// Setting this property alone does not change axis visibility.
        /// OnContextMenuNumYAxisClicked toggles it and then calls SetSingleYAxisVisibility or
        /// SetAllYAxisVisibility. AddCurve and SetActiveCurve read it when styling curves.
        /// </summary>
        [Bindable(true), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("true to show only one y-axis the switching between the axes is done by clicking the legend of curve")]
        [DefaultValue(false)]
        public bool SingleYAxisMode { get; set; }

        [Bindable(false), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("Defines font spec for non-active curves in case of single y-axis mode")]
        public FontSpec LegendFontSpec
        {
            // Rebuilds the default if a caller set it to null. The default is a clone of the
            // pane's legend font with size 9 and angle 0.
            get
            {
                if (_legendFontSpec == null)
                    DefineLegendFontSpec();
                return _legendFontSpec;
            }
            set => _legendFontSpec = value;
        }

        [Bindable(false), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("Defines font spec for active curves in case of single y-axis mode")]
        public FontSpec LegendFontSpecActiveCurve
        {
            // Falls back to a bold, underlined clone of LegendFontSpec when null.
            get
            {
                if (_legendFontSpecActiveCurve == null)
                    DefineLegendFontSpecActiveCurve();
                return _legendFontSpecActiveCurve;
            }
            set => _legendFontSpecActiveCurve = value;
        }

        /// <summary>
        /// SetActiveCurve applies this to every LineItem, but only while SingleYAxisMode is on. The
        /// active curve then gets LineWidthActiveCurve, provided there is more than one curve.
        /// </summary>
        [Bindable(false), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("Defines line width for non-active curves in case of single y-axis mode")]
        public int LineWidth { get; set; } = 1;

        [Bindable(false), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("Defines line width for active curve in case of single y-axis mode")]
        public int LineWidthActiveCurve { get; set; } = 1;

        /// <summary>
        /// SetActiveCurve stores whatever index it receives here, with -1 meaning none; an
        /// out-of-range index is stored as given.
        /// </summary>
        [Bindable(false), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("Returns the curve that has marked as to be the active one.")]
        public int ActiveCurve { get; private set; } = -1;

        /// <summary>
        /// Checked in SwitchSingleAxis_MouseDownEvent, together with SingleYAxisMode, the left
        /// button and Control held on its own.
        /// </summary>
        [Bindable(false), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("Defines whether the active curve can be selected by mouse click (Left Button + CTRL, single y-axis mode only)")]
        public bool MouseClickSelectsActiveCurve { get; set; }

        [Bindable(false), Category("Agilent Extensions")]
        [NotifyParentProperty(true)]
        [Description("Sets or gets whether a marker is drawn on the point where the user clicks on a signal " +
                     "(Left Button[ + Shift (= Select multiple points)])")]
        public bool MouseClickMarkSelectedDataPoint
        {
            get => _mouseClickMarkSelectedPoint;
            // Any assignment, even of the same value, empties the current point selection without
            // raising DataPointsClicked.
            set
            {
                _mouseClickMarkSelectedPoint = value;
                _clickedPointContainer.ClearSelection();
            }
        }

        public string InfoText
        {
            get => _infoTextObj.Text;
             set
            {
                _infoTextObj.Text = value;

                // Invalidate marks the control for repainting and Update paints it at once, so the
                // new text shows before the setter returns.
                Invalidate();
                Update();
            }
        }

        /// <summary>
        /// Delegate for custom ZedGraphControl Zoom event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="oldState"></param>
        /// <param name="newState"></param>
        public delegate void ZoomEventHandlerAgilent(Object sender, ZoomState oldState, ZoomState newState);

        /// <summary>
        /// Delegate to handle additional context menu items.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="clickedCurves"></param>
        public delegate void MarkedDataPointsEventHandler(LanviMexControl sender, List<IClickedCurveItem> clickedCurves);

        [Bindable(false)]
        [Browsable(false)]
        public new event ZoomEventHandler ZoomEvent;

        /// <summary>
        /// Raised at the end of SendZoomEvent, after the autoscale mode has been reapplied and the
        /// magnitude labels updated. The sender is the pane, or the axis that was wheeled, panned
        /// or edited.
        /// </summary>
        [Bindable(true), Category("Agilent Extensions")]
        [Description("Subscribe to this event to be notified when the graph is zoomed or panned")]
        public event ZoomEventHandlerAgilent ZoomEventAgilent;

        /// <summary>
        /// Raised with the container's ClickedCurveItems after a handled click on a curve point,
        /// after a successful marker move, and on Escape.
        /// </summary>
        [Bindable(true), Category("Agilent Extensions")]
        [Description("Subscribe to this event to be notified when click on data point occured. Event will contain all currently clicked points.")]
        public event MarkedDataPointsEventHandler DataPointsClicked;

        /// <summary>
        /// Raised by every SetActiveCurve call, whether or not the index changed.
        /// </summary>
        public event EventHandler ActiveCurveChanged;

        /// <summary>
        /// Windows Forms timer ticks run on the UI thread. Even without auto-scroll, each tick
        /// reapplies the current x window through SetXScaleRange and reruns UpdateMagnitudeLabel
        /// and AxisChange.
        /// </summary>
        private void OnAutoUpdateTimer_Tick(object sender, EventArgs e)
        {
            // auto update graph
            if (GraphPane?.XAxis?.Scale != null)
            {
                var xScale = GraphPane.XAxis.Scale;

                if (DoAutoScroll && GraphPane.CurveList.Count > 0)
                {
                    // calculate range
                    var range = xScale.Max - xScale.Min;
                    // Starting from the current Min keeps the right edge at or after the old left
                    // edge. Example: Min 100 and Max 160 give a range of 60; if the newest X among
                    // the curves is 200, the window becomes 140..200.
                    var maxX = xScale.Min;

                    foreach (var curveItem in GraphPane.CurveList)
                    {
                        if (curveItem.NPts > 0)
                        {
                            // A PointListFilter is asked for GetRawMaxX. For other lists the last
                            // point's X is taken as the largest, which assumes data in ascending X
                            // order.
                            if (curveItem.Points is PointListFilter filterList)
                                maxX = Math.Max(maxX, filterList.GetRawMaxX());
                            else
                                maxX = Math.Max(maxX, curveItem.Points[curveItem.NPts - 1].X);
                        }
                    }

                    // push scale range
                    xScale.Min = maxX - range;
                    xScale.Max = maxX;
                }
                // SetXScaleRange also turns the x scale's MinAuto and MaxAuto off, so the
                // following AxisChange keeps this window instead of fitting x to the data.
                SetXScaleRange(xScale.Min, xScale.Max);
                UpdateMagnitudeLabel();
                AxisChange();
            }
        }
        #endregion events

        #region methods

        public LanviMexControl()
        {
            InitializeComponent();

            // make sure that at first my MouseDownHandler is being called and do the zooming, panning etc
            MouseDownEvent += MouseDownHandler;
            // and after that do the drag/drop curve switching
            MouseDownEvent += SwitchSingleAxis_MouseDownEvent;
            // and do the marker switching 
            MouseDownEvent += MarkAndPropagateDataPoints_MouseDownEvent;
            MouseUpEvent += MouseUpHandler;
            MouseMoveEvent += MouseMoveHandler;

            // The base wheel handler is removed before MouseWheelHandler is added, so each wheel
            // step is processed only once, by the code here.
            MouseWheel -= ZedGraphControl_MouseWheel;
            MouseWheel += MouseWheelHandler;

            // The base ZoomEvent is routed through LanviMexControl_ZoomEvent, so every ZedGraph
            // zoom also re-bounds the filters and resets the modes.
            base.ZoomEvent += LanviMexControl_ZoomEvent;

            // Subscribe to key up event to move the selected marker to the left/right
            KeyDown += LanviMexControl_KeyDown;
            // Windows Forms otherwise treats Left and Right as navigation keys. The preview
            // handler marks them as input keys so that KeyDown receives them.
            PreviewKeyDown += LanviMexControl_PreviewKeyDown;

            // Setup Info Text Object
            _infoTextObj = new TextObj("", 0.01, 0.99, CoordType.PaneFraction, AlignH.Left, AlignV.Bottom)
            {
                FontSpec = { Size = 7, Fill = { IsVisible = false } }
            };
            _infoTextObj.FontSpec.Border.IsVisible = false;
            // Added to GraphObjList so it is drawn with the pane. Its position is in pane
            // fractions, 0.01 from the left and 0.99 down, anchored bottom-left.
            GraphPane.GraphObjList.Add(_infoTextObj);

            // Set localised menu items texts 
            if (!DesignMode)
            {
                ContextMenuBuilder += LanviMexControl_ContextMenuBuilder;
            }

            GraphPane.Legend.Position = LegendPos.TopFlushLeft;
            GraphPane.Legend.Border.InflateFactor = 2;

            // Both legend font specs are built here from the pane's legend font, before any curve
            // can be added with SingleYAxisMode on.
            DefineLegendFontSpec();
            DefineLegendFontSpecActiveCurve();

            _autoUpdateTimer = new Timer { Interval = 1000 };
            _autoUpdateTimer.Tick += OnAutoUpdateTimer_Tick;
            // The container receives this control. It must exist before
            // MouseClickMarkSelectedDataPoint is assigned, because that setter clears it.
            _clickedPointContainer = new ClickedItemContainer(this);
            // Makes ZoomScale keep the value under the cursor fixed during a wheel zoom, instead
            // of the axis midpoint.
            IsZoomOnMouseCenter = true;
        }

        // Use own default scaling
        private void DefineLegendFontSpec()
        {
            // Cloned so that the later size and angle changes leave the pane's own legend font
            // untouched.
            _legendFontSpec = GraphPane.Legend.FontSpec.Clone();
            _legendFontSpec.Size = 9;
            _legendFontSpec.Angle = 0;
        }

        private void DefineLegendFontSpecActiveCurve()
        {
            // Built through the LegendFontSpec getter, so it follows a custom non-active font if
            // one was assigned first.
            _legendFontSpecActiveCurve = LegendFontSpec.Clone();
            _legendFontSpecActiveCurve.IsBold = true;
            _legendFontSpecActiveCurve.IsUnderline = true;
        }
        /// <summary>
        /// Handles zooms raised by ZedGraph's own code. The states pass through unchanged, so a
        /// Zoom-typed new state turns autoscale and auto-scroll off in SendZoomEvent.
        /// </summary>
        private void LanviMexControl_ZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            // Always update the scale range before doing anything else!
            // Otherwise all dependent functions and events don't take the scalerange properly into account.
            SetXScaleRange(GraphPane.XAxis.Scale.Min, GraphPane.XAxis.Scale.Max);

            // and propagate it
            SendZoomEvent(GraphPane, oldState, newState);
        }

        /// <summary>
        /// Add one Curve with a predefined color
        /// </summary>
        /// <param name="pointList"></param>
        /// <param name="name"></param>
        public LineItem AddCurve(IPointList pointList, string name)
        {
            // The color is picked from the ten-entry palette by the current curve count and wraps
            // around: the eleventh curve (index 10) gets Red again.
            var index = GraphPane.CurveList.Count;
            var color = Colors[index % Colors.Length];
            return AddCurve(pointList, name, color);
        }

        /// <summary>
        /// A curve whose label matches an existing curve shares that curve's y axis and hides its
        /// own legend entry; any other name gets a new YAxis appended to YAxisList. Every entry in
        /// CurveList must be a LineItem, because the loop casts each one.
        /// </summary>
        public LineItem AddCurve(IPointList pointList, string name, Color color)
        {
            var thePane = GraphPane;
            var newYAxis = true;
            var YAxisIndex = 0;

            for (int i = 0; i < thePane.CurveList.Count; i++)
            {
                var curve = (LineItem)thePane.CurveList[i];
                if (curve.Label.Text == name)
                {
                    newYAxis = false;
                    YAxisIndex = curve.YAxisIndex;
                    break;
                }
            }

            // The axis is always built but is added to the pane only for a new name. Its tick
            // labels use the x-axis tick font in the curve color, rotated 90 degrees.
            YAxis yAxis = new YAxis(name) { Color = color, AxisGap = 1 };
            yAxis.MajorGrid.IsZeroLine = false; // fixing critical defect that this specific x-axis doesn't reflect one line only which is being selected (solid line) 
            yAxis.Title.IsOmitMag = true;
            yAxis.Title.IsVisible = false;
            yAxis.Scale.FormatAuto = true;
            yAxis.Scale.MagAuto = false;
            yAxis.Scale.FontSpec = new FontSpec(thePane.XAxis.Scale.FontSpec) {FontColor = color, Angle = 90};

            // pane.AddCurve appends the curve to CurveList, so from here on the count includes the
            // new curve.
            var line = thePane.AddCurve(name, pointList, color);
            line.Symbol.Type = SymbolType.Default;
            line.YAxisIndex = YAxisIndex;
            // The legend text starts from the axis tick font. Single-axis mode replaces it with a
            // LegendFontSpec clone in the curve color; otherwise it is set upright and shrunk to
            // three quarters, so size 12 becomes 9.
            line.Label.FontSpec = new FontSpec(yAxis.Scale.FontSpec);
            if (SingleYAxisMode)
            {
                line.Label.FontSpec = LegendFontSpec.Clone();
                line.Label.FontSpec.FontColor = line.Color;
            }
            else
            {
                line.Label.FontSpec.Angle = 0;
                line.Label.FontSpec.Size *= 0.75f;
            }
            line.Label.IsVisible = newYAxis;

            if (newYAxis)
            {
                thePane.YAxisList.Add(yAxis);
                // The index is taken after the Add, so it points at the new axis's slot in
                // YAxisList.
                line.YAxisIndex = thePane.YAxisList.IndexOf(yAxis);
            }

            // Example: _selectedAxis 5 with three curves, the new one included, drops to 2.
            if (_selectedAxis > GraphPane.CurveList.Count - 1)
                _selectedAxis = GraphPane.CurveList.Count - 1; // assure that defined focused line is still available

            // In single-axis mode only the selected curve's axis is shown. When the selection is
            // valid and points at another curve, the new axis stays hidden. Otherwise the axis is
            // shown and the curve made active; for the very first curve, _selectedAxis 0 is the
            // new line, so it becomes active.
            if (SingleYAxisMode)
            {
                if (_selectedAxis >= 0 && thePane.CurveList.Count > _selectedAxis && !((LineItem)thePane.CurveList[_selectedAxis]).Equals(line))
                    yAxis.IsVisible = false;
                else
                {
                    yAxis.IsVisible = true;
                    SetActiveCurve(_selectedAxis);
                }
            }
            return line;
        }

        /// <summary>
        /// Replaces ZedGraph's scale fitting in every mode except ZedGraphDefaultScaling. It runs
        /// under a lock on the control, returns early once disposed, and takes a Graphics from
        /// CreateGraphics for the PickScale calls.
        /// </summary>
        public override void AxisChange()
        {
            // use ZedGraph Implementation if ZedGraphDefaultScaling
            if (YAutoScaleMode == YAxisScaleMode.ZedGraphDefaultScaling)
            {
                base.AxisChange();
                return;
            }
            lock (this)
            {
                // Go ahead and do it manually 
                if (BeenDisposed || MasterPane == null)
                    return;

                var graphics = CreateGraphics();
                var thePane = GraphPane;
                var scaleMax = Double.MinValue;
                var scaleMin = Double.MaxValue;
                // Only curves with at least one point count toward lanes. When point marking is
                // on, the container's visible marker curves are subtracted from that count, so
                // they get no lane.
                var numberOfCurves = thePane.CurveList.Where(curve => curve.Points.Count > 0).Count();
                var numberScaleToUse = 0;
                var tempActiveCurveList = new List<CurveItem>();
                if (_mouseClickMarkSelectedPoint)
                {
                    tempActiveCurveList = _clickedPointContainer.VisibleMarkers;
                    numberOfCurves -= tempActiveCurveList.Count;
                }

                Axis yAxis;
                double gap;
                double maxVal;
                double minVal;
                // Unified range: the lowest minimum and highest maximum over all curves, widened
                // by 0.1 each way if flat, then padded by the grace percentage. Example: curves
                // spanning 0..4 and 2..10 with 10% grace give 0..10 and a gap of 1, so every axis
                // gets -1..11.
                if (YAutoScaleMode == YAxisScaleMode.AutoScaleUnified)
                {
                    // Iterate over all Curve to get the common range
                    foreach (var curveItem in thePane.CurveList)
                    {
                        curveItem.GetRange(out _, out _, out var curveMin, out var curveMax, thePane.IsIgnoreInitial, thePane.IsBoundedRanges, thePane);
                        scaleMin = Math.Min(scaleMin, curveMin);
                        scaleMax = Math.Max(scaleMax, curveMax);
                    }

                    if (scaleMax == scaleMin)
                    {
                        scaleMax += 0.1;
                        scaleMin -= 0.1;
                    }

                    // we will zoom a bit out so that the data are not directly touching the upper and lower borders
                    gap = (scaleMax - scaleMin) * (_gracePercentage / 100f);
                    scaleMax += gap;
                    scaleMin -= gap;
                }


                // calculate the individual axis scale values
                foreach (var curveItem in thePane.CurveList.Where(curve => curve.Points.Count > 0))
                {
                    // Each curve's range is made non-empty the same way, so a curve holding only
                    // the value 5 becomes 4.9..5.1 before padding.
                    curveItem.GetRange(out _, out _, out minVal, out maxVal, thePane.IsIgnoreInitial,
                        thePane.IsBoundedRanges, thePane);

                    // check if both determined values are equal (only one value given) or having no range (max==min)
                    // to make sure the graph does have a range it's increased and decreased by 0.1 unit afterwards
                    // (to prevent errors and exceptions by having just one single value displayed)
                    if (maxVal == minVal)
                    {
                        maxVal += 0.1;
                        minVal -= 0.1;
                    }

                    // we will zoom a bit out so that the data are not directly touching the upper and lower borders
                    gap = (maxVal - minVal) * (_gracePercentage / 100f);
                    // Example: a range of 0..10 with 5% grace gives a gap of 0.5, so -0.5..10.5.
                    maxVal += gap; 
                    minVal -= gap; 

                    // retrieve the individual y-axis scale
                    yAxis = curveItem.GetYAxis(thePane);

                    // Full gives each axis exactly its padded curve range, so every curve spans
                    // the whole plot height. Unified ignores the per-curve values and writes the
                    // common range. Off leaves Min and Max alone and only lets PickScale settle
                    // the scale.
                    switch (YAutoScaleMode)
                    {
                        // Compute Scales for lanes
                        case YAxisScaleMode.AutoScaleFull:
                            // Set and Apply Scale
                            yAxis.Scale.Min = minVal;
                            yAxis.Scale.Max = maxVal;
                            yAxis.Scale.PickScale(thePane, graphics, thePane.CalcScaleFactor());
                            break;
                        // Lanes: each axis is stretched so its curve fills one of numberOfCurves
                        // equal bands, counted from the top by numberScaleToUse. Example: three
                        // curves each 0..10 and no grace give an interval of 10. Curve 0 gets
                        // -20..10 (top band), curve 1 gets -10..20 (middle) and curve 2 gets 0..30
                        // (bottom).
                        case YAxisScaleMode.AutoScaleLanes:
                            // Compute Scales for lanes
                            // ignore hiding traces if marker mode is selected
                            if (_mouseClickMarkSelectedPoint && tempActiveCurveList.Contains(curveItem))
                            {
                                // Marker curves keep their scale. The decrement cancels the
                                // increment after the switch, so the following curves keep
                                // consecutive band numbers.
                                numberScaleToUse--;
                                break;
                            }

                            var interval = maxVal - minVal;

                            // Set Max/Min range to current Scale
                            yAxis.Scale.Max = maxVal + numberScaleToUse * interval;
                            yAxis.Scale.Min = minVal - (numberOfCurves - numberScaleToUse - 1) * interval;

                            // Validate and pick scale
                            yAxis.Scale.PickScale(thePane, graphics, thePane.CalcScaleFactor());
                            break;
                        case YAxisScaleMode.AutoScaleOff:
                            yAxis.Scale.PickScale(thePane, graphics, thePane.CalcScaleFactor());
                            break;
                        case YAxisScaleMode.AutoScaleUnified:
                            // Apply whole Scale Range to every Axis
                            yAxis.Scale.Min = scaleMin;
                            yAxis.Scale.Max = scaleMax;
                            yAxis.Scale.PickScale(thePane, graphics, thePane.CalcScaleFactor());
                            break;
                    }
                    // Counts lanes; it runs for every curve with points, whatever the mode.
                    numberScaleToUse++;
                }

                // The x axis gets no new Min or Max here; PickScale works from its current
                // settings, so the window set by SetXScaleRange or a zoom is kept.
                thePane.XAxis.Scale.PickScale(thePane, graphics, thePane.CalcScaleFactor());
                graphics.Dispose();
                Invalidate();
            }
        }

        /// <summary>
        /// Restyles the whole legend. Every curve gets the plain legend font in its own color and
        /// its axis grid hidden, plus LineWidth in single-axis mode. A valid idx then gets the
        /// active font, a visible grid and, with two or more curves, the active line width. Any idx
        /// is stored in ActiveCurve, but _selectedAxis changes only for a valid one.
        /// </summary>
        public void SetActiveCurve(int idx)
        {
            foreach (var curveItem in GraphPane.CurveList)
            {
                // Each label gets its own clone; one shared FontSpec would end up with the color
                // of whichever curve was set last.
                curveItem.Label.FontSpec = LegendFontSpec.Clone();
                curveItem.Label.FontSpec.FontColor = curveItem.Color;
                curveItem.GetYAxis(GraphPane).MajorGrid.IsVisible = false;
                if (SingleYAxisMode)
                    {
                    if (curveItem is LineItem line)
                        line.Line.Width = LineWidth;
                }
            }
            if (idx >= 0 && idx < GraphPane.CurveList.Count)
            {
                _selectedAxis = idx;
                GraphPane.CurveList[idx].Label.FontSpec = LegendFontSpecActiveCurve.Clone();
                GraphPane.CurveList[idx].Label.FontSpec.FontColor = GraphPane.CurveList[idx].Color;
                GraphPane.CurveList[idx].GetYAxis(GraphPane).MajorGrid.IsVisible = true;
                if (GraphPane.CurveList.Count > 1 && SingleYAxisMode)
                {
                    if (GraphPane.CurveList[idx] is LineItem activeCurve)
                        activeCurve.Line.Width = LineWidthActiveCurve;
                }
            }
            ActiveCurve = idx;
            ActiveCurveChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Set the desired mode how the y-Axis should scale
        /// </summary>
        /// <param name="mode"></param>
        public void SetYAutoScaleMode(YAxisScaleMode mode)
        {
            // Applies the mode at once: AxisChange recomputes every y axis and Refresh repaints
            // before returning.
            YAutoScaleMode = mode;
            AxisChange();
            Refresh();
        }

        /// <summary>
        /// Returns the current mode how the y-Axis should scale
        /// </summary>
        public YAxisScaleMode GetYAutoScaleMode()
        {
            return YAutoScaleMode;
        }

        /// <summary>
        /// Takes effect on the next AxisChange, not immediately. The value is a percentage, so 10
        /// pads each range by a tenth of its span on both sides; no range check is made.
        /// </summary>
        public void SetGracePercentage(double percentage)
        {
            _gracePercentage = percentage;
        }

        /// <summary>
        /// Set Filter Range to all  PointListFilter and Axis
        /// </summary>
        /// <param name="xMin">Timestamp from</param>
        /// <param name="xMax">Timestamp to</param>
        public void SetXScaleRange(double xMin, double xMax)
        {
            // Prepare filter list
            foreach (var curve in GraphPane.CurveList)
            {
                // Each PointListFilter receives the window and the control's width in pixels;
                // other point lists are left alone.
                if (curve.Points is PointListFilter filter)
                    filter.SetBounds(xMin, xMax, DisplayRectangle.Width);
            }

            // Set Xscale
            GraphPane.XAxis.Scale.MinAuto = false; GraphPane.XAxis.Scale.Min = xMin;
            // Together with the line above, both auto flags are set to false, so ZedGraph keeps
            // this window when it next picks the x scale.
            GraphPane.XAxis.Scale.MaxAuto = false; GraphPane.XAxis.Scale.Max = xMax;
        }

        /// <summary>
        /// Common follow-up for range changes made here. With changeScaleAndZoomMode true, a box
        /// zoom turns autoscale and auto-scroll off, while a wheel step with a YAxis sender or any
        /// pan turns only autoscale off. Other cases keep both modes.
        /// </summary>
        private void SendZoomEvent(Object sender, ZoomState oldState, ZoomState newState, bool changeScaleAndZoomMode = true)
        {
            if (changeScaleAndZoomMode)
            {
                // Disable the autoscale feature when zooming is active.
                // No effect if
                // - unifying the Y Axis
                // - zooming on YAxis itself
                // - panning occurs (which is annoying)
                // - no normal zoom state (find only works with normal zoom states)
                if (newState.Type == ZoomState.StateType.Zoom)
                {
                    YAutoScaleMode = YAxisScaleMode.AutoScaleOff;
                    DoAutoScroll = false;
                }
                else if (newState.Type == ZoomState.StateType.WheelZoom && sender is YAxis)
                {
                    YAutoScaleMode = YAxisScaleMode.AutoScaleOff;
                }
                else if (newState.Type == ZoomState.StateType.Pan)
                {
                    YAutoScaleMode = YAxisScaleMode.AutoScaleOff;
                }
            }
            // Runs AxisChange and Refresh even when no mode was switched, so ZoomEventAgilent
            // listeners see the final scales.
            SetYAutoScaleMode(YAutoScaleMode);
            UpdateMagnitudeLabel();

            // Need to wait so that all updates on the graph are done before refreshing the graphpane (at least on .NET 3.5 is crashing the program)
            if (changeScaleAndZoomMode && newState.Type == ZoomState.StateType.Pan)
            {
                Refresh();
            }

            // send an event
            if (ZoomEventAgilent != null)
            {
                ZoomEventAgilent(sender, oldState, newState);
            }
        }


        /// <summary>
        /// Keeps each legend label in the form "name * 10^mag" for its axis's Scale.Mag. Any old
        /// suffix is cut at the first " * 10^", and a new one is appended only for a non-zero Mag.
        /// Example: "Flow * 10^3" with Mag 0 becomes "Flow", and "Flow" with Mag -2 becomes "Flow *
        /// 10^-2".
        /// </summary>
        private void UpdateMagnitudeLabel()
        {
            // transform Magnitude information to axis label
            foreach (var curveItem in GraphPane.CurveList)
            {
                var scaleMag = GraphPane.YAxisList[curveItem.YAxisIndex].Scale.Mag;
                var magIndex = curveItem.Label.Text.IndexOf(" * 10^", StringComparison.Ordinal);
                var curveText = curveItem.Label.Text;
                if (magIndex != -1)
                    curveText = curveText.Substring(0, magIndex);
                if (scaleMag != 0)
                    curveItem.Label.Text = curveText + " * 10^" + scaleMag;
                else
                    curveItem.Label.Text = curveText;
            }
        }

        // Wrapper function to be used for custom context menu additions
        private void LanviMexControl_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ContextMenuObjectState objState)
        {
            // Each item is relabeled from the resource strings for the UI culture, keyed by its
            // Name; items without a resource keep ZedGraph's text.
            foreach (ToolStripMenuItem item in menuStrip.Items)
            {
                // Remove set as default
                if ("set_default" == item.Name)
                {
                    // Removing an item during a foreach invalidates the enumerator, so the loop
                    // has to end right here.
                    menuStrip.Items.Remove(item);
                    break;
                }

                string str = Strings.ResourceManager.GetString(item.Name, CultureInfo.CurrentUICulture);
                if (!string.IsNullOrEmpty(str))
                    item.Text = Strings.ResourceManager.GetString(item.Name, CultureInfo.CurrentUICulture);
            }

            // Items inserted at index 0 stack in reverse order. With all three flags on, the menu
            // starts with auto-scroll, then the auto-scaling submenu, then zoom full, then
            // ZedGraph's items. Export CSV, the single-axis item and About are appended at the
            // end.
            if (ShowZoomFullMenuItem)
            {
                var item = new ToolStripMenuItem(Strings.MNU_ScaleFull, null, OnMenuItemZoomFull);
                menuStrip.Items.Insert(0, item);
            }

            if (ShowAutoScaleMenuItem)
            {
                // Each submenu entry carries its mode in Tag for OnTlspAutoscaleClk. The switch
                // below checks the entry of the current mode; ZedGraphDefaultScaling has no entry,
                // so then nothing is checked.
                var itemAutoScaleSubmenu = new List<ToolStripItem>
                {
                    new ToolStripMenuItem(Strings.MNU_AutoScaleOff, null, OnTlspAutoscaleClk){Tag = YAxisScaleMode.AutoScaleOff},
                    new ToolStripMenuItem(Strings.MNU_AutoScaleLanes, null, OnTlspAutoscaleClk){Tag = YAxisScaleMode.AutoScaleLanes},
                    new ToolStripMenuItem(Strings.MNU_AutoScaleFull, null, OnTlspAutoscaleClk){Tag = YAxisScaleMode.AutoScaleFull},
                    new ToolStripMenuItem(Strings.MNU_AutoScaleUnified, null, OnTlspAutoscaleClk){Tag = YAxisScaleMode.AutoScaleUnified}
                };
                switch (YAutoScaleMode)
                {
                    case YAxisScaleMode.AutoScaleOff:
                        (itemAutoScaleSubmenu[0] as ToolStripMenuItem).CheckState = CheckState.Checked;
                        break;
                    case YAxisScaleMode.AutoScaleLanes:
                        (itemAutoScaleSubmenu[1] as ToolStripMenuItem).CheckState = CheckState.Checked;
                        break;
                    case YAxisScaleMode.AutoScaleFull:
                        (itemAutoScaleSubmenu[2] as ToolStripMenuItem).CheckState = CheckState.Checked;
                        break;
                    case YAxisScaleMode.AutoScaleUnified:
                        (itemAutoScaleSubmenu[3] as ToolStripMenuItem).CheckState = CheckState.Checked;
                        break;
                }
                var itemAutoScale = new ToolStripMenuItem(Strings.MNU_AutoScaling, null, itemAutoScaleSubmenu.ToArray());
                menuStrip.Items.Insert(0, itemAutoScale);
            }

            if (ShowAutoScrollMenuItem)
            {
                // CheckOnClick flips the check mark before Click fires, so OnMenuItemAutoScroll
                // reads the new state.
                var item = new ToolStripMenuItem(Strings.MNU_AutoScroll, null, OnMenuItemAutoScroll) { Checked = DoAutoScroll, CheckOnClick = true };
                menuStrip.Items.Insert(0, item);
            }

            if (ShowExportCSVMenuItem)
            {
                var item = new ToolStripMenuItem(Strings.MNU_Export_CSV, null, OnMenuItemExportCSV);
                menuStrip.Items.Add(item);
            }
            if (ShowYAxisReductionMenuItem)
            {
                var item = new ToolStripMenuItem(Strings.MNU_ShowSingleAxis, null, OnContextMenuNumYAxisClicked);
                // The check mark only mirrors SingleYAxisMode; the click handler toggles the
                // property itself and does not read the check.
                item.Checked = SingleYAxisMode;
                item.CheckOnClick = true;
                menuStrip.Items.Add(item);
            }
            var itemAbout = new ToolStripMenuItem
            {
                Name = Strings.MNU_About,
                Tag = Strings.MNU_About,
                Text = Strings.MNU_About
            };
            itemAbout.Click += MenuItem_About_Click;

            menuStrip.Items.Add(itemAbout);
        }

        /// <summary>
        /// Autoscale Menu Click Action
        /// </summary>
        private void OnTlspAutoscaleClk(object sender, EventArgs e)
        {
            // The switch maps the tag one-to-one onto the mode, and any unknown value falls back
            // to ZedGraphDefaultScaling. Choosing the mode that is already active does nothing;
            // otherwise SetYAutoScaleMode rescales and repaints.
            var initialScale = YAutoScaleMode;
            var tag = (sender as ToolStripMenuItem)?.Tag;
            if (tag != null)
            {
                switch ((YAxisScaleMode)tag)
                {
                    case YAxisScaleMode.AutoScaleOff:
                        YAutoScaleMode = YAxisScaleMode.AutoScaleOff;
                        break;
                    case YAxisScaleMode.AutoScaleLanes:
                        YAutoScaleMode = YAxisScaleMode.AutoScaleLanes;
                        break;
                    case YAxisScaleMode.AutoScaleFull:
                        YAutoScaleMode = YAxisScaleMode.AutoScaleFull;
                        break;
                    case YAxisScaleMode.AutoScaleUnified:
                        YAutoScaleMode = YAxisScaleMode.AutoScaleUnified;
                        break;
                    case YAxisScaleMode.ZedGraphDefaultScaling:
                        YAutoScaleMode = YAxisScaleMode.ZedGraphDefaultScaling;
                        break;
                    default:
                        YAutoScaleMode = YAxisScaleMode.ZedGraphDefaultScaling;
                        break;
                }
            }
            if (initialScale != YAutoScaleMode)
                SetYAutoScaleMode(YAutoScaleMode);
        }

        /// <summary>
        /// Reads the state after CheckOnClick has flipped it.
        /// </summary>
        private void OnMenuItemAutoScroll(object sender, EventArgs e)
        {
            DoAutoScroll = ((ToolStripMenuItem)sender).CheckState == CheckState.Checked;
        }

        /// <summary>
        /// Writes one CSV file per curve that has points. A PointListFilter supplies its values
        /// through GetCurrentVals, and other lists are copied point by point. The overwrite prompt
        /// is off, and FileMode.Create replaces an existing file.
        /// </summary>
        private void OnMenuItemExportCSV(object sender, EventArgs e)
        {
            // image type filter
            var saveFileDialog = new SaveFileDialog
            {
                OverwritePrompt = false,
                Filter = Strings.DLGSaveFileFilter,
                DefaultExt = ".CSV",
            };

            if (DialogResult.OK == saveFileDialog.ShowDialog(this))
            {
                foreach (var curveItem in GraphPane.CurveList)
                {
                    List<PointPair> curvePoints = null;

                    if (curveItem.NPts > 0)
                    {
                        var filterList = curveItem.Points as PointListFilter;
                        if (filterList != null)
                            curvePoints = filterList.GetCurrentVals();
                        else
                        {
                            curvePoints = new List<PointPair>();
                            for (var index = 0; index < curveItem.NPts; index++)
                            {
                                curvePoints.Add(new PointPair(curveItem.Points[index].X, curveItem.Points[index].Y));
                            }
                        }
                    }

                    if (curvePoints != null && curvePoints.Count > 0)
                    {
                        string fileName;
                        // With more than one curve in the list, empty ones included, each file
                        // name gets the curve label appended, and invalid file-name characters
                        // become '_'. Example: data.csv with a curve "Flow/min" gives
                        // data_Flow_min.csv in the same folder.
                        if (GraphPane.CurveList.Count > 1)
                        {
                            fileName = Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
                            fileName = fileName + "_" + curveItem.Label.Text + Path.GetExtension(saveFileDialog.FileName);
                            fileName = Path.GetInvalidFileNameChars().Aggregate(fileName, (current, ch) => current.Replace(ch, '_'));
                            fileName = Path.Combine(Path.GetDirectoryName(saveFileDialog.FileName) ?? "csv", fileName);
                        }
                        else
                            fileName = saveFileDialog.FileName;

                        using (var streamWriter = new StreamWriter(new FileStream(fileName ?? "C:\\temp\\csv.csv", FileMode.Create)))
                        {
                            // The header holds the x-axis title and the curve label. Rows use the
                            // invariant culture, so 1.5 is written with a point and the comma
                            // stays a pure separator.
                            streamWriter.WriteLine("{0},{1}", GraphPane.XAxis.Title.Text, curveItem.Label.Text);
                            foreach (var point in curvePoints)
                            {
                                streamWriter.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0},{1}", point.X, point.Y));
                            }
                            streamWriter.Close();
                        }
                    }
                }
            }
        }

        private void OnMenuItemZoomFull(object sender, EventArgs e)
        {
            ZoomFull();
        }
 
        /// <summary>
        /// Fits x to the full data and applies lane scaling. Filtered lists report their limits
        /// through GetRawMinX and GetRawMaxX; other lists use their first and last point. The
        /// closing SendZoomEvent gets Zoom-typed states with the mode switch enabled, so after the
        /// lane scales have been applied the mode ends as AutoScaleOff and DoAutoScroll as false.
        /// If no curve has points, minX stays Double.MaxValue and maxX stays Double.MinValue, and
        /// these are written to the scale.
        /// </summary>
        public void ZoomFull()
        {
            var xScale = GraphPane.XAxis.Scale;
            double maxX = Double.MinValue;
            double minX = Double.MaxValue;

            // we want to see all the individual y-axis scales
            SetYAutoScaleMode(YAxisScaleMode.AutoScaleLanes);

            foreach (var curveItem in GraphPane.CurveList)
            {
                if (curveItem.Points is PointListFilter filterList)
                {
                    maxX = Math.Max(maxX, filterList.GetRawMaxX());
                    minX = Math.Min(minX, filterList.GetRawMinX());
                }
                else
                {
                    if (curveItem.Points.Count > 0)
                    {
                        minX = Math.Min(minX, curveItem.Points[0].X);
                        maxX = Math.Max(maxX, curveItem.Points[curveItem.Points.Count - 1].X);
                    }
                }
            }

            // Apply new range
            xScale.Min = minX;
            xScale.Max = maxX;

            SetXScaleRange(xScale.Min, xScale.Max);
            UpdateMagnitudeLabel();
            AxisChange();

            // Send ZoomEvent to parent control
            SendZoomEvent(GraphPane, new ZoomState(GraphPane, ZoomState.StateType.Zoom), new ZoomState(GraphPane, ZoomState.StateType.Zoom));
        }

        private void MenuItem_About_Click(object sender, EventArgs e)
        {
            using (var aboutBox = new AboutBox())
            {
                aboutBox.ShowDialog(this);
            }
        }


        /// <summary>
        /// Turning single-axis mode on shows only the first curve's axis and makes curve 0 active.
        /// Turning it off shows every axis and clears the active curve with -1. With no curves,
        /// SetSingleYAxisVisibility returns at once and SetActiveCurve(0) only records 0 and fires
        /// its event.
        /// </summary>
        private void OnContextMenuNumYAxisClicked(object sender, EventArgs e)
        {
            SingleYAxisMode = !SingleYAxisMode;

            if (SingleYAxisMode)
            {
                SetSingleYAxisVisibility(0);
                SetActiveCurve(0);
            }
            else
            {
                SetAllYAxisVisibility();
                SetActiveCurve(-1);
            }
            AxisChange();
            Refresh();
        }

        /// <summary>
        /// Starts a drag. The pan button and modifier on an axis pan only that axis; the zoom
        /// button and modifier inside the chart rectangle start a rubber-band zoom; the pan
        /// combination on empty space pans every axis. Each start saves a pending ZoomState. A true
        /// return tells ZedGraph the press is handled, so its own pan and zoom start does not run.
        /// </summary>
        private bool MouseDownHandler(ZedGraphControl sender, MouseEventArgs e)
        {
            var mousePt = new Point(e.X, e.Y);
            var pane = MasterPane.FindPane(mousePt);
            // With no pane under the mouse or no curves there is nothing to drag, and returning
            // true still keeps ZedGraph's own press handling from running.
            if (pane == null || GraphPane.CurveList.Count <= 0)
                return true;

            // find out what was clicked on
            object nearestObject;
            int index;
            try
            {
                using (var g = CreateGraphics())
                    pane.FindNearestObject(mousePt, g, out nearestObject, out index);
            }
            catch (Exception)
            {
                return true; // Someone is calling us without calculated scale. Prevent from crashing.
            }

            // check if clicked on axis
            if (nearestObject is Axis axis)
            {
                // An axis hit with the pan combination takes priority. Otherwise the click falls
                // through to the zoom check, so the zoom combination still starts a zoom if the
                // point lies in the chart rectangle.
                if (IsEnableHPan || IsEnableVPan)
                {
                    if ((e.Button == PanButtons && Control.ModifierKeys == PanModifierKeys) ||
                        (e.Button == PanButtons2 && Control.ModifierKeys == PanModifierKeys2))
                    {
                        _isPanning = true;
                        _dragStartPt = mousePt;
                        _dragPane = pane;
                        _dragAxis = axis;

                        ZoomStateSave(pane, ZoomState.StateType.Pan);
                        return true;
                    }
                }
            }
            if (IsEnableHZoom || IsEnableVZoom)
            {
                if (pane.Chart.Rect.Contains(mousePt))
                {
                    if ((e.Button == ZoomButtons && Control.ModifierKeys == ZoomModifierKeys) 
                        || (e.Button == ZoomButtons2 && Control.ModifierKeys == ZoomModifierKeys2))
                    {
                        _isZooming = true;
                        _dragStartPt = mousePt;
                        // The end point starts one pixel away from the start, so the first rubber
                        // band already has a size; HandleZoomMove redraws from this rectangle.
                        _dragEndPt = mousePt;
                        _dragEndPt.Offset(1, 1);
                        _dragPane = pane;

                        ZoomStateSave(pane, ZoomState.StateType.Zoom);
                        return true;
                    }
                }
            }
            if (nearestObject == null) // if clicked outside axis and graph but on form
            {
                if (IsEnableHPan || IsEnableVPan)
                {
                    if ((e.Button == PanButtons && Control.ModifierKeys == PanModifierKeys) ||
                        (e.Button == PanButtons2 && Control.ModifierKeys == PanModifierKeys2))
                    {
                        _isPanning = true;
                        _dragStartPt = mousePt;
                        _dragPane = pane;

                        // _dragAxis stays null here, which makes HandlePanMove shift every axis;
                        // the method still ends by returning true.
                        ZoomStateSave(pane, ZoomState.StateType.Pan);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Acts only during a drag; otherwise it returns false, so ZedGraph's own mouse-move
        /// handling goes ahead.
        /// </summary>
        private bool MouseMoveHandler(object sender, MouseEventArgs e)
        {
            if (MasterPane == null || (!_isZooming && !_isPanning))
                return false;

            SetCursor(e.Location);

            if (_isZooming)
                HandleZoomMove(e.Location);

            if (_isPanning)
                HandlePanMove(e.Location);

            return true;
        }

        /// <summary>
        /// Finishes whichever drag is running, with zoom taking precedence. It then clears all drag
        /// state and resets the cursor, even when no drag was active.
        /// </summary>
        private bool MouseUpHandler(object sender, MouseEventArgs e)
        {
            if (MasterPane != null && _dragPane != null)
            {
                if (_isZooming)
                    HandleZoomFinish(e);
                else if (_isPanning)
                    HandlePanFinish(_dragAxis);
            }
            _dragAxis = null;
            _dragPane = null;
            _isZooming = false;
            _isPanning = false;

            Cursor.Current = Cursors.Default;

            return true;
        }

        /// <summary>
        /// Zoom Event
        /// </summary>
        private void MouseWheelHandler(object sender, MouseEventArgs e)
        {
            // prevent any wheeling if no curves available
            if (GraphPane.CurveList.Count == 0)
                return;

            // A wheel zoom needs at least one zoom direction enabled and a non-zero Delta.
            if ((!IsEnableVZoom && !IsEnableHZoom) || MasterPane == null || e.Delta == 0)
                return;

            // Determine the pane where the mouse event occurred,
            // and set the current pane to that pane
            var primaryPane = MasterPane.FindChartRect(new PointF(e.X, e.Y));
            // A hit inside a chart rectangle counts as the pane itself. Outside it, the nearest
            // object in the pane under the mouse, such as an axis, is looked up instead.
            object nearestObject = primaryPane;
            if (nearestObject == null)
            {
                primaryPane = MasterPane.FindPane(new PointF(e.X, e.Y));
                if (primaryPane != null)
                    primaryPane.FindNearestObject(new PointF(e.X, e.Y), CreateGraphics(), out nearestObject, out _);
            }

            if (nearestObject == null)
                return;

            var zoomState = ZoomStateSave(primaryPane, ZoomState.StateType.WheelZoom);

            // Ratio of new range to old range for ZoomScale. Wheel down (negative Delta) gives 1 +
            // ZoomStepFraction and widens the range; wheel up gives 1 - ZoomStepFraction and
            // narrows it. With a step of 0.1, the range goes to 110% or 90%.
            var zoomFraction = 1.0 + (e.Delta < 0 ? 1.0 : -1.0) * ZoomStepFraction;
            // Over a y axis the zoom is centered on the value under the cursor, with a factor of
            // Delta/2000. One notch of 120 pulls Max and Min 6% of their distance toward that
            // value, so a 0..100 axis with the cursor at 50 becomes 3..97.
            if (nearestObject is YAxis axis)
            {
                var closestValue = axis.Scale.ReverseTransform(e.Y);
                axis.Scale.Max -= (axis.Scale.Max - closestValue) * e.Delta / 2000;
                axis.Scale.Min += (closestValue - axis.Scale.Min) * e.Delta / 2000;
            }
            else if (nearestObject is XAxis xAxis)
            {
                // Over the x axis only Min moves, by Delta/1000 of its distance to the cursor
                // value: one notch of 120 on 0..100 with the cursor at 50 gives Min 6, and Max
                // stays at 100.
                var closestValue = xAxis.Scale.ReverseTransform(e.X);
                xAxis.Scale.Min += (e.Delta / 1000.0) * (closestValue - xAxis.Scale.Min);
            }
            else if (nearestObject is GraphPane)
            {
                var point = new PointF(e.X, e.Y);
                primaryPane.ReverseTransform(point, out var xVal, out var x2Val, out double[] yVals, out double[] y2Vals);

                if (IsEnableHZoom)
                {
                    ZoomScale(primaryPane.XAxis, zoomFraction, xVal, IsZoomOnMouseCenter);
                    ZoomScale(primaryPane.X2Axis, zoomFraction, x2Val, IsZoomOnMouseCenter);
                }
                if (IsEnableVZoom)
                {
                    // ReverseTransform returns yVals and y2Vals in the same order as YAxisList and
                    // Y2AxisList, so index i belongs to axis i.
                    for (var i = 0; i < primaryPane.YAxisList.Count; i++)
                    {
                        ZoomScale(primaryPane.YAxisList[i], zoomFraction, yVals[i], IsZoomOnMouseCenter);
                    }
                    for (var i = 0; i < primaryPane.Y2AxisList.Count; i++)
                    {
                        ZoomScale(primaryPane.Y2AxisList[i], zoomFraction, y2Vals[i], IsZoomOnMouseCenter);
                    }
                }
            }
            // The filters are given the possibly changed x window before the pane refits its axes.
            SetXScaleRange(GraphPane.XAxis.Scale.Min, GraphPane.XAxis.Scale.Max);

            using (var graphics = CreateGraphics())
            {
                primaryPane.AxisChange(graphics);
            }

            // The state saved before the step goes onto the ZoomStack, so ZoomOut can undo one
            // wheel step. nearestObject is then passed as the sender, and only a YAxis sender
            // switches autoscale off for a wheel zoom.
            ZoomStatePush(primaryPane);

            // Must be called *before* Refresh() otherwise database is not being updated fast enough
            SendZoomEvent(nearestObject, zoomState, new ZoomState(primaryPane, ZoomState.StateType.WheelZoom));

            // Be sure to signal that you handled the event!
            if (e is HandledMouseEventArgs args)
                args.Handled = true;

            Refresh();
        }

        // zoomFraction = new range / old range
        // centerVal: value of point @ cursor (unaffected by zoom)
        protected void ZoomScale(Axis axis, double zoomFraction, double centerVal, bool isZoomOnCenter)
        {
            // Null axes and factors outside the range 0.0001 to 1000 are ignored.
            if (axis == null || zoomFraction <= 0.0001 || zoomFraction >= 1000)
                return;

            var min = axis.Scale.Min;
            var max = axis.Scale.Max;

            // Without zoom-on-center the midpoint is used, so the axis shrinks or grows evenly
            // about its middle.
            if (!isZoomOnCenter)
                centerVal = (max + min)/2.0;
                
            // Converted to the share cut from each side. A factor of 0.9 becomes 0.1, so Max and
            // Min each move 10% of their distance to centerVal: 0..100 around 50 gives 5..95. A
            // factor of 1.1 becomes -0.1 and gives -5..105.
            zoomFraction = 1.0f - zoomFraction;

            // Scale already has all needed axis type info, so we don't need to worry on safety for log etc. 
            axis.Scale.Max -= (axis.Scale.Max - centerVal) * zoomFraction;
            axis.Scale.Min += (centerVal - axis.Scale.Min) * zoomFraction;
        }

        /// <summary>
        /// Runs after MouseDownHandler on every press. A click on a legend entry makes that curve
        /// active, or clears the active curve if it was already active. In single-axis mode the
        /// axes are then reduced to the active curve's and rescaled. Ctrl+left-click on a curve
        /// does the same when MouseClickSelectsActiveCurve and single-axis mode are both on.
        /// </summary>
        private bool SwitchSingleAxis_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            // FindPoint leaves index at -1 when the point is not on a legend entry.
            GraphPane.Legend.FindPoint(new PointF(e.X, e.Y), GraphPane, 1, out var index);
            if (index != -1)
            {
                // user clicked in one of the legend entries
                if (index != _selectedAxis)
                {
                    SetActiveCurve(index);

                    if (!SingleYAxisMode)
                        return true;

                    SetSingleYAxisVisibility(index);
                    AxisChange();
                    Refresh();
                }
                else
                {
                    // _selectedAxis is cleared here because SetActiveCurve updates it only for a
                    // valid index. SetSingleYAxisVisibility(-1) returns without changes, so the
                    // axes shown stay as they were.
                    _selectedAxis = -1;
                    SetActiveCurve(-1);
                    SetSingleYAxisVisibility(-1);
                    AxisChange();
                    Refresh();
                }
            }
            else
            {
                // Picking a curve by click needs all four: single-axis mode, the option, the left
                // button and Control held on its own.
                if (!SingleYAxisMode || !MouseClickSelectsActiveCurve
                    || e.Button != MouseButtons.Left || ModifierKeys != Keys.Control)
                    return true;

                // find out what was clicked on
                // make sure, that pane is master, otherwise chart values are not absolute to mouse position.
                using var graphics = CreateGraphics();
                GraphPane.FindNearestObject(new PointF(e.X, e.Y), graphics, out var nearestObject, out _);

                // check if clicked on curve
                if (!(nearestObject is LineItem lineItem)) return true;

                // get index of curve;
                index = GraphPane.CurveList.IndexOf(lineItem);
                if (index == -1) return true;

                // if axis is not active
                if (index != _selectedAxis)
                {
                    SetActiveCurve(index);

                    if (!SingleYAxisMode)
                        return true;

                    SetSingleYAxisVisibility(index);
                    AxisChange();
                    Refresh();
                }
                else
                {
                    _selectedAxis = -1;
                    SetActiveCurve(-1);
                    SetSingleYAxisVisibility(-1);
                    AxisChange();
                    Refresh();

                }
            }
            return true;
        }

        /// <summary>
        /// Shows the y axis of the curve at the given index and hides every other curve's axis. An
        /// index that is negative or beyond the list leaves visibility untouched.
        /// </summary>
        private void SetSingleYAxisVisibility(int axis)
        {
            if (GraphPane.CurveList.Count <= axis || axis < 0)
                return;

            var lineItemList = GraphPane.CurveList[axis];

            // set all axis invisible except of the active one
            foreach (var item in GraphPane.CurveList)
            {
                item.GetYAxis(GraphPane).IsVisible = lineItemList.Equals(item);
            }
        }

        private void SetAllYAxisVisibility()
        {
            foreach (var item in GraphPane.CurveList)
            {
                item.GetYAxis(GraphPane).IsVisible = true;
            }
        }

        /// <summary>
        /// With marking on, a left click finds the nearest curve point, skips curves labeled
        /// "CrossHair", and records the point. Without Shift the previous selection is cleared
        /// first; with Shift the point is added to it. DataPointsClicked is raised afterwards.
        /// </summary>
        private bool MarkAndPropagateDataPoints_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            if (!_mouseClickMarkSelectedPoint || e.Button != MouseButtons.Left)
                return true;

            // Find the selected point
            using var graphics = CreateGraphics();
            // FindNearestObject returns false when nothing lies close enough. index is the point's
            // position in the curve's point list as drawn.
            if (!GraphPane.FindNearestObject(new PointF(e.X, e.Y), graphics, out var nearestObject, out var index))
            {
                return true;
            }

            if (!(nearestObject is CurveItem curveItem))
                return true;

            if (curveItem.Label.Text == "CrossHair") // LabelTexts: Crosshair for Cursors, Default for others
                return true;

            // Clear Label Selection
            if (!IsModifiedKeyPressed(Keys.Shift))
                _clickedPointContainer.ClearSelection();

            // In case we have a lazy loading/filter dataset attached, convert to master index
            int masterIndex = -1;
            // For a list that is both a PointListFilter and an IPointListDataSource, the index is
            // mapped with GetRawIndex. Only a mapped index above 0 is used, and the third
            // ClickedCurveItem argument is true only in that case.
            if(curveItem.Points is PointListFilter && curveItem.Points is IPointListDataSource)
                masterIndex = ((PointListFilter)curveItem.Points).GetRawIndex(index);

            // Convert indexes to a clicked item containing the curve and their index
            _clickedPointContainer.AddClickedPoint(new ClickedCurveItem(curveItem, masterIndex > 0 ? masterIndex : index, masterIndex > 0), 
                IsModifiedKeyPressed(Keys.Shift));

            PropagateDataPointSelection();
            return true;
        }

        /// <summary>
        /// Acts only while marking is on, so otherwise the arrow keys keep their usual focus
        /// behavior.
        /// </summary>
        private void LanviMexControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (!_mouseClickMarkSelectedPoint)
                return;

            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                e.IsInputKey = true;
            }
        }


        /// <summary>
        /// The arrow keys move markers one point per press, ten with Alt, and in the negative
        /// direction for Left. Shift passes 1 instead of 0 as MoveMarker's first argument. Any
        /// arrow press switches auto-scroll off; Escape clears the selection and reports the empty
        /// list.
        /// </summary>
        private void LanviMexControl_KeyDown(object sender, KeyEventArgs e)
        {
            var shiftRights = 1;

            if (!_mouseClickMarkSelectedPoint)
                return;

            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Left)
            {
                // Big steps
                if (IsModifiedKeyPressed(Keys.Alt))
                    shiftRights = 10;

                // Turn Off Auto Scroll
                DoAutoScroll = false;
                if (_clickedPointContainer.MoveMarker(IsModifiedKeyPressed(Keys.Shift) ? 1 : 0,
                    (e.KeyCode == Keys.Left) ? (-1 * shiftRights) : shiftRights))
                {
                    PropagateDataPointSelection();
                }

            }
            else if (e.KeyCode == Keys.Escape)
            {
                _clickedPointContainer.ClearSelection();
                PropagateDataPointSelection();
            }
        }

        /// <summary>
        /// True when every bit of check is held, whatever other modifiers are down: with Shift and
        /// Control held, checking Shift gives true.
        /// </summary>
        private static bool IsModifiedKeyPressed(Keys check)
        {
            return (ModifierKeys & check) == check;
        }

        private void PropagateDataPointSelection()
        {
            DataPointsClicked?.Invoke(this, _clickedPointContainer.ClickedCurveItems);
        }

        /// <summary>
        /// Scales the range of one Y-Axis independently relative to his curve min and max values.
        /// It's up to the caller that the tuples provide per-Definition parallel arrays.
        /// Always Change the initial provided curveItem at first position.
        /// </summary>
        private bool ScaleOneYAxis(ZoomState oldState, CurveItem curve, YAxis axis, ScaleRangeAdjust scaleRangeDlg)
        {
            // The range text is parsed with the current culture, and an unparsable or non-positive
            // range returns false with the axis unchanged. The closing WheelZoom event with the
            // axis as sender switches autoscale off, so a later AxisChange does not undo the new
            // range.
            if (!double.TryParse(scaleRangeDlg.EDBRange.Text, out var range)) 
                return false;

            if (range <= 0) 
                return false;

            // Start-value index 0 centers the range on the curve's visible data: visible 2..8 with
            // range 10 gives 0..10. Otherwise the combo text becomes the new Min, so start 5 with
            // range 10 gives 5..15.
            if (scaleRangeDlg.CbxStartVal.SelectedIndex == 0)
            {
                // Adjust range to visible Graph Data
                curve.GetRange(out _, out _, out var minVisible, out var maxVisible, true, false, GraphPane);
                var midVal = (minVisible + maxVisible) / 2;
                axis.Scale.Max = midVal + range / 2;
                axis.Scale.Min = midVal - range / 2;
            }
            else
            {
                if (!double.TryParse(scaleRangeDlg.CbxStartVal.Text, out var min)) 
                    return false;
                
                axis.Scale.Max = min + range;
                axis.Scale.Min = min;
            }

            // Propagtate Events
            SendZoomEvent(axis, oldState, new ZoomState(GraphPane, ZoomState.StateType.WheelZoom));
            return true;
        }

        private void LanviMexControl_MouseClick(object sender, MouseEventArgs e)
        {
            // if not required we wont start the component, so don't look
            if (!SingleYAxisMode)
                return;

            // find out what was clicked on
            using var graphics = CreateGraphics();
            GraphPane.FindNearestObject(new PointF(e.X, e.Y), graphics, out var nearestObject, out _);
            _ = nearestObject as LineItem; // true for curves, false for axes and graph area
        }


        /// <summary>
        /// Shows the scale editing dialog if axis or X Lable is double clicked
        /// </summary>
        private bool DoubleClickEventAgilent(ZedGraphControl sender, MouseEventArgs e)
        {
            // find out what was clicked on
            using var graphics = CreateGraphics();
            // Subscribed to ZedGraph's DoubleClickEvent in InitializeComponent. A y axis opens the
            // range dialog for that axis, the x axis opens a timespan dialog, and anything else
            // undoes one zoom step. Returning true marks the double click as handled.
            GraphPane.FindNearestObject(new PointF(e.X, e.Y), graphics, out var nearestObject, out _);
            if (nearestObject is YAxis axis) // check if clicked on axis
            {
                foreach (var curveItem in GraphPane.CurveList)
                {
                    // Only the first curve on the clicked axis is used; the loop ends after the
                    // dialog, whatever its result.
                    if (curveItem.GetYAxis(GraphPane) == axis)
                    // The hit y-axis scale will be set according to the given range and be adjustable by enduser
                    {
                        // collect all further curves on same graph.
                        var alternateCurves = new List<CurveItem>();
                        // Other curves with visible axes are offered in the dialog, so the same
                        // range can be applied to several axes at once.
                        foreach (var further in GraphPane.CurveList)
                        {
                            if (further.GetYAxis(GraphPane).IsVisible && further.GetYAxis(GraphPane) != axis)
                            {
                                alternateCurves.Add(further);
                            }
                        }

                        // Build dialog
                        var scaleRangeDlg = new ScaleRangeAdjust();
                        var scrPnt = PointToScreen(e.Location);
                        scaleRangeDlg.Top = scrPnt.Y;
                        scaleRangeDlg.Left = scrPnt.X;
                        scaleRangeDlg.Text = string.Format(CultureInfo.CurrentUICulture,
                            Strings.ScaleRangeAdjustTitle, curveItem.Label.Text); // Pre-Set ListBox
                        // Index 0 of the start-value box makes ScaleOneYAxis center the range on
                        // the visible data.
                        scaleRangeDlg.CbxStartVal.SelectedIndex = 0;

                        // Fill comboboxes with further curves
                        scaleRangeDlg.AddFurtherCurvesToSelectBox(alternateCurves);

                        // Abort if not OK
                        if (DialogResult.OK != scaleRangeDlg.ShowDialog(this))
                            break;

                        // One saved state serves as the old state for every ScaleOneYAxis call,
                        // and each call raises its own zoom event. The first axis that fails ends
                        // the handler without AxisChange.
                        var oldState = ZoomStateSave(GraphPane, ZoomState.StateType.WheelZoom);

                        // Adjust whole range for current context (with yAxis previously selected)
                        if (!ScaleOneYAxis(oldState, curveItem, axis, scaleRangeDlg))
                            return true;

                        // Adjust all other selected different y-axis (if choosen, only visible graphs)
                        foreach (var furtherSelectedCurve in scaleRangeDlg.GetSelectedFurtherCurves())
                        {
                            var yAx = (YAxis) furtherSelectedCurve.GetYAxis(GraphPane);
                            if (!ScaleOneYAxis(oldState, furtherSelectedCurve, yAx, scaleRangeDlg))
                                return true;
                        }

                        // Finish
                        AxisChange();
                        Update();
                        // Zoom-typed states switch autoscale and auto-scroll off here.
                        SendZoomEvent(GraphPane, new ZoomState(GraphPane, ZoomState.StateType.Zoom),
                            new ZoomState(GraphPane, ZoomState.StateType.Zoom)); // We've changed the scaling, inform all listeners
                        break;
                    }
                }
            }
            else // not having double clicked on a Y-Axis -> try to find for timestamp range axis
            {
                // The span keeps the right edge and moves Min: Max 500 with span 60 gives
                // 440..500. The final SendZoomEvent passes false, so autoscale and auto-scroll
                // stay as they were, and a scrolling view keeps scrolling with the new width.
                if (nearestObject is XAxis xAxis)
                {
                    // Show editable Timespan Dialog (in seconds)
                    var scaleRangeDlg = new ScaleRangeAdjust();
                    var scrPnt = PointToScreen(e.Location);
                    scaleRangeDlg.Top = scrPnt.Y;
                    scaleRangeDlg.Left = scrPnt.X;
                    scaleRangeDlg.CbxStartVal.Enabled = false; // Make sure user doesn't set minimum time here (visually can be confusing)
                    scaleRangeDlg.Text = Strings.ScaleRangeAdjustTitleTimespan; // change span label, range is computed in seconds here
                    if (DialogResult.OK != scaleRangeDlg.ShowDialog())
                        return true;

                    // Set the timestamp axis scale to the desired ranges
                    if (!double.TryParse(scaleRangeDlg.EDBRange.Text, out var span))
                        return true;

                    if (span <= 0)
                        return true;

                    xAxis.Scale.Min = xAxis.Scale.Max - span;
                    SetXScaleRange(xAxis.Scale.Min, xAxis.Scale.Max);
                    AxisChange();
                    Update();
                    SendZoomEvent(GraphPane, new ZoomState(GraphPane, ZoomState.StateType.Zoom),
                        new ZoomState(GraphPane, ZoomState.StateType.Zoom), false);
                }
                else
                {
                    // Set back to the original view
                    ZoomOut(GraphPane);
                    // ZoomOut restores the last state from the ZoomStack. The filters then get the
                    // restored x window, and listeners are told with Zoom-typed states, which also
                    // switch autoscale and auto-scroll off.
                    SetXScaleRange(GraphPane.XAxis.Scale.Min, GraphPane.XAxis.Scale.Max);
                    SendZoomEvent(GraphPane, new ZoomState(GraphPane, ZoomState.StateType.Zoom),
                        new ZoomState(GraphPane, ZoomState.StateType.Zoom)); // We've changed the scaling, inform all listeners
                    Refresh();
                }
            }
            return true;
        }

        /// <summary>
        /// Converts both the previous and the current mouse point to data values for every axis.
        /// With a grabbed axis only that axis moves, along x or y; otherwise the x axes and all y
        /// axes move by the data distance between the two points.
        /// </summary>
        private void HandlePanMove(Point mousePt)
        {
            _dragPane.ReverseTransform(_dragStartPt, out var x1, out var x21, out double[] y1, out double[] y21);
            _dragPane.ReverseTransform(mousePt, out var x2, out var x22, out double[] y2, out double[] y22);

            if (_dragAxis != null)
            {
                if (IsEnableHPan && _dragAxis is XAxis)
                {
                    var dStart = _dragAxis.Scale.ReverseTransform(_dragStartPt.X);
                    var dEnd = _dragAxis.Scale.ReverseTransform(mousePt.X);
                    PanScale(_dragAxis, dStart, dEnd);
                }
                if (IsEnableVPan && _dragAxis is YAxis)
                {
                    var dStart = _dragAxis.Scale.ReverseTransform(_dragStartPt.Y);
                    var dEnd = _dragAxis.Scale.ReverseTransform(mousePt.Y);
                    PanScale(_dragAxis, dStart, dEnd);
                }
                Refresh();
            }
            else
            {
                // move XAxis range according to time difference
                if (IsEnableHPan)
                {
                    PanScale(_dragPane.XAxis, x1, x2);
                    PanScale(_dragPane.X2Axis, x21, x22);
                }
                // move YAxis range according to pixel difference
                if (IsEnableVPan)
                {
                    for (var i = 0; i < y1.Length; i++)
                        PanScale(_dragPane.YAxisList[i], y1[i], y2[i]);

                    for (var i = 0; i < y21.Length; i++)
                        PanScale(_dragPane.Y2AxisList[i], y21[i], y22[i]);
                }
                Refresh();
            }

            // Moving the start point makes each call pan only by the movement since the previous
            // call.
            _dragStartPt = mousePt;
        }

        /// <summary>
        /// Nothing is pushed or sent when the pane's scales match the saved state, so a press
        /// without movement leaves the ZoomStack alone. The grabbed axis, if any, is the sender of
        /// the zoom event; otherwise the pane is.
        /// </summary>
        private void HandlePanFinish(Axis axis)
        {
            // Refresh the axes to reset any previous alternate labels
            if (_dragPane == null || _zoomState == null || !_zoomState.IsChanged(_dragPane)) 
                return;
           
            ZoomStatePush(_dragPane);

            // Update whole master graph.
            // Without this call all Filter graphs would be updated on every graph pane individually.
            SetXScaleRange(GraphPane.XAxis.Scale.Min, GraphPane.XAxis.Scale.Max);

            if (axis != null)
            {
                SendZoomEvent(axis, _zoomState, new ZoomState(_dragPane, ZoomState.StateType.Pan));
            }
            else
            {
                SendZoomEvent(GraphPane, _zoomState, new ZoomState(_dragPane, ZoomState.StateType.Pan));
            }
            Refresh();
        }

        /// <summary>
        /// Draws the frame twice per move: first at the previous rectangle, then at the new one,
        /// with the end point clamped to the chart rectangle beforehand. Graphics.FromHwnd draws
        /// straight onto the window, outside the normal paint cycle.
        /// </summary>
        private void HandleZoomMove(Point mousePt)
        {
            using (var g = Graphics.FromHwnd(Handle))
            {
                var rect = CalcScreenRect(_dragStartPt, _dragEndPt);

                ReversibleFrame.Draw(g, BackColor, rect);

                _dragEndPt = Point.Round(BoundPointToRect(mousePt, _dragPane.Chart.Rect));

                // calling CalcScreenRect after setting _dragEndPt as we need to get _dragEndPt bounded to chart rect first
                rect = CalcScreenRect(_dragStartPt, _dragEndPt);

                ReversibleFrame.Draw(g, BackColor, rect);
            }
        }

        /// <summary>
        /// A drag of 4 pixels or less along an enabled zoom direction cancels the zoom: with
        /// horizontal zoom on, a box 3 pixels wide is ignored however tall it is. The saved state
        /// is then not pushed.
        /// </summary>
        private void HandleZoomFinish(MouseEventArgs e)
        {
            var boundedPt = BoundPointToRect(new Point(e.X, e.Y), _dragPane.Chart.Rect);

            if (((Math.Abs(boundedPt.X - _dragStartPt.X) <= 4) && IsEnableHZoom) || ((Math.Abs(boundedPt.Y - _dragStartPt.Y) <= 4) && IsEnableVZoom))
                return;

            // Both corners become data values for each axis. Min and Max sort them so the drag
            // direction does not matter, and the auto flags are set to false so the box is kept.
            _dragPane.ReverseTransform(_dragStartPt, out var x1, out var x21, out double[] y1, out double[] y21);
            _dragPane.ReverseTransform(boundedPt, out var x2, out var x22, out double[] y2, out double[] y22);

            if (IsEnableHZoom)
            {
                _dragPane.XAxis.Scale.Min = Math.Min(x1, x2);
                _dragPane.XAxis.Scale.MinAuto = false;
                _dragPane.XAxis.Scale.Max = Math.Max(x1, x2);
                _dragPane.XAxis.Scale.MaxAuto = false;
                _dragPane.X2Axis.Scale.Min = Math.Min(x21, x22);
                _dragPane.X2Axis.Scale.MinAuto = false;
                _dragPane.X2Axis.Scale.Max = Math.Max(x21, x22);
                _dragPane.X2Axis.Scale.MaxAuto = false;
            }

            if (IsEnableVZoom)
            {
                for (var i = 0; i < y1.Length; i++)
                {
                    _dragPane.YAxisList[i].Scale.Min = Math.Min(y1[i], y2[i]);
                    _dragPane.YAxisList[i].Scale.Max = Math.Max(y1[i], y2[i]);
                    _dragPane.YAxisList[i].Scale.MinAuto = false;
                    _dragPane.YAxisList[i].Scale.MaxAuto = false;
                }

                for (var i = 0; i < y21.Length; i++)
                {
                    _dragPane.Y2AxisList[i].Scale.Min = Math.Min(y21[i], y22[i]);
                    _dragPane.Y2AxisList[i].Scale.Max = Math.Max(y21[i], y22[i]);
                    _dragPane.Y2AxisList[i].Scale.MinAuto = false;
                    _dragPane.Y2AxisList[i].Scale.MaxAuto = false;
                }
            }

            ZoomStatePush(_dragPane);

            // Update whole master graph.
            // Without this call all Filter graphs would be updated on every graph pane individually. (Self-zooming GraphPane)
            SetXScaleRange(GraphPane.XAxis.Scale.Min, GraphPane.XAxis.Scale.Max);

            // The Zoom type makes SendZoomEvent switch autoscale and auto-scroll off; the pane's
            // own AxisChange runs afterwards.
            SendZoomEvent(GraphPane, _zoomState, new ZoomState(_dragPane, ZoomState.StateType.Zoom));

            _dragPane.AxisChange(CreateGraphics());
            Refresh();
        }

        /// <summary>
        /// Clamps each coordinate to the rectangle: for a chart spanning x 50..450, a mouse x of 20
        /// becomes 50 and 500 becomes 450.
        /// </summary>
        private PointF BoundPointToRect(Point mousePt, RectangleF rect)
        {
            var zoomPt = new PointF(mousePt.X, mousePt.Y);
            if (mousePt.X < rect.X)
            {
                zoomPt.X = rect.X;
            }
            if (mousePt.X > rect.Right)
            {
                zoomPt.X = rect.Right;
            }
            if (mousePt.Y < rect.Y)
            {
                zoomPt.Y = rect.Y;
            }
            if (mousePt.Y > rect.Bottom)
            {
                zoomPt.Y = rect.Bottom;
            }
            return zoomPt;
        }

        /// <summary>
        /// Width and height are negative when dragging left or up. While zooming with only one
        /// direction enabled, the band spans the whole chart in the other direction plus one pixel,
        /// so the frame shows the area that will be zoomed.
        /// </summary>
        private Rectangle CalcScreenRect(Point mousePt1, Point mousePt2)
        {
            // Make it a band, with the dimension that will not be zoomed
            var rect = new Size(mousePt2.X - mousePt1.X,mousePt2.Y - mousePt1.Y);
            var drawRect = new Rectangle(mousePt1, rect);

            // If zoom is occurring, make the band go exactly from one axis to the other in the case
            // so that it shows accurately the area that will be zoomed.
            // Do not draw this way when scrolling though, else when the zoom rectangle passes
            // the limits of the axes, the code will draw the whole area otherwise;
            if (!_isZooming) 
                return drawRect;

            var masterRect = Rectangle.Round(_dragPane.Chart.Rect);
            var newPos = masterRect.Location;

            if (!IsEnableVZoom)
            {
                drawRect.Y = newPos.Y;
                drawRect.Height = masterRect.Height + 1;
            }
            else if (!IsEnableHZoom)
            {
                drawRect.X = newPos.X;
                drawRect.Width = masterRect.Width + 1;
            }

            return drawRect;
        }

        /// <summary>
        /// Stores initial zoom state temporarily
        /// </summary>
        private ZoomState ZoomStateSave(GraphPane primaryPane, ZoomState.StateType type)
        {
            // Replaces any pending state with one holding the pane's current scales, and returns
            // it to callers that pass it on as the old state.
            ZoomStateClear();
            _zoomState = new ZoomState(primaryPane, type);
            return _zoomState;
        }

        /// <summary>
        /// State will be stored after validating there has been a change
        /// </summary>
        private void ZoomStatePush(GraphPane primaryPane)
        {
            // Only a saved state is pushed; the pending slot is empty afterwards either way.
            if ( _zoomState != null)
                primaryPane.ZoomStack.Add(_zoomState);
            ZoomStateClear();
        }

        /// <summary>
        /// Clears the unpushed zoom state
        /// </summary>
        private void ZoomStateClear()
        {
            _zoomState = null;
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is stopped and disposed whether disposing is true or false.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            
            if(_autoUpdateTimer != null)
            {
                _autoUpdateTimer.Stop();
                _autoUpdateTimer.Dispose();
            }

            base.Dispose(disposing);
        }

        private IContainer components;

        /// <summary>
        /// Also wires the click and double-click handlers. It runs first in the constructor, so
        /// DoubleClickEventAgilent is subscribed before the mouse-down handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LanviMexControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LanviMexControl";
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.LanviMexControl_MouseClick);
            this.DoubleClickEvent += DoubleClickEventAgilent;
            this.ResumeLayout(false);

        }

        #endregion methods
    }
}
