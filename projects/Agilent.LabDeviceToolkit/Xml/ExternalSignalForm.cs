/*
 * Shows test-result signals in a two-tab form: one tab plots curves on a ZedGraph-based graph
 * control, the other is a grid where the user picks which signals to draw and a Y scale factor for
 * each. Initialize sets up the graph, plots the SIGNAL or SIGNALCOLLECTION it was given, then adds
 * one grid row per test-result signal, checked when that signal is already plotted. Each row's Tag
 * holds either the plotted SignalDataClass or the raw SIGNAL, which is converted the first time
 * the row is drawn. On a tab change, tabControl1_Selecting clears the graph and redraws every
 * checked row with its scale, unless a non-numeric scale cell has cleared _AllowTabChange.
 */
using Agilent.JALTERIX.GUI.ZedGraphWrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace Agilent.LabDeviceToolkit.Xml {
    /// <summary>
    /// Summary description for ExternalSignalForm.
    /// </summary>
    public class ExternalSignalForm : Form {
        /// <summary>
        /// Base font for legend and axis texts; InitGraphControl gives each text its own copy, so
        /// changing one text's font leaves the others alone.
        /// </summary>
        FontSpec _FontSpec;
        
        public ExternalSignalForm(string title, bool showLegend, List<SIGNAL> signalsOfTestResult, Object signalsToShow) {
            // Same as the other constructor with single Y axis mode off.
            Initialize(title, showLegend, signalsOfTestResult, signalsToShow, false);
        }
        public ExternalSignalForm(string title, bool showLegend, List<SIGNAL> signalsOfTestResult, Object signalsToShow, bool singleYAxisModePreselected) {
            Initialize(title, showLegend, signalsOfTestResult, signalsToShow, singleYAxisModePreselected);
        }

        /// <summary>
        /// Both constructors run this. The font must be built before InitGraphControl, which copies
        /// it, and the graph must be set up before any curve is added.
        /// </summary>
        private void Initialize(string title, bool showLegend, List<SIGNAL> signalsOfTestResult, Object signalsToShow, bool singleYAxisModePreselected) {
            InitializeComponent();
            // DG10046 ZedGraph 5.1.5 changes text color to black becuase of lacking transparency support
            _FontSpec = new FontSpec(this.Font.FontFamily.Name, 13.333333f, this.ForeColor, false, false, false);
            // The existing note explains the text color; the border is made transparent so texts
            // get no visible frame.
            _FontSpec.Border.Color = Color.Transparent;
            this.Text = title;
            InitGraphControl(ReviewGraph);
            ReviewGraph.SingleYAxisMode = singleYAxisModePreselected;
            // In single Y axis mode, mouse clicks choose the active curve and the Y axis
            // autoscales over all data.
            ReviewGraph.MouseClickSelectsActiveCurve = singleYAxisModePreselected;
            if (singleYAxisModePreselected) {
                ReviewGraph.YAutoScaleMode = AgilentGraphControl.YAxisScaleMode.AutoScaleFull;
            }
            // A single SIGNAL is plotted and rescaled here. A collection goes through
            // AddSigCollection, which also sets the axis labels and rescales. Any other object
            // throws.
            List<SignalDataClass> dataList = new List<SignalDataClass>();
            if (signalsToShow is SIGNAL) {
                dataList.Add(AddSignalToGraph(new SignalDataClass(signalsToShow as SIGNAL), ReviewGraph));
                ReviewGraph.AxisChange();
                ReviewGraph.Refresh();
            } else if (signalsToShow is SIGNALCOLLECTION) {
                SIGNALCOLLECTION sigCol = signalsToShow as SIGNALCOLLECTION;
                dataList = AddSigCollection(sigCol, ReviewGraph);
            } else {
                throw new Exception("Not an valid object");
            }
            // Rows are matched to plotted data with LdtSignal.Equals. A test-result signal with no
            // plotted match gets an unchecked row.
            foreach (SIGNAL testResultSignal in signalsOfTestResult) {
                int index = -1;
                SignalDataClass dataSignal = GetSignal(dataList, testResultSignal);
                if (dataSignal != null) {
                    index = dataGridView1.Rows.Add(CheckState.Checked, testResultSignal.NAME);
                    dataGridView1.Rows[index].Tag = dataSignal;
                } else {
                    index = dataGridView1.Rows.Add(CheckState.Unchecked, testResultSignal.NAME);
                    // the signal is not in the data list yet, keep it as tag and convert it when it is shown.
                    dataGridView1.Rows[index].Tag = testResultSignal;
                }
                // Every row starts at scale 1, written in the current culture so that
                // GetYScaleFromDataGridCell, which parses with the same culture, reads it back as
                // 1.0.
                double zoomFactor = 1.0;
                dataGridView1.Rows[index].Cells["Y_Scale"].Value = zoomFactor.ToString(CultureInfo.CurrentCulture);
            }
        }
        /// <summary>
        /// Sets menus, line widths, fonts and autoscaling once per graph. It also resets the axes
        /// so that the first signal added decides the X range.
        /// </summary>
        private void InitGraphControl(AgilentGraphControl graph) {
            graph.ShowAutoScaleMenuItem = true;
            graph.ShowExportCSVMenuItem = true;
            graph.GraphPane.Title.IsVisible = false;
            graph.GraphPane.Legend.IsVisible = true;
            graph.GraphPane.Legend.Border.InflateFactor = 2;
            graph.ShowYAxisReductionMenuItem = true;
            graph.IsShowCopyMessage = false;
            graph.LineWidth = 1;
            graph.LineWidthActiveCurve = 2;
            // This changes the library-wide default for Y axes created later, not only the axes of
            // this graph.
            YAxis.Default.IsZeroLine = false;
            graph.YAutoScaleMode = AgilentGraphControl.YAxisScaleMode.AutoScaleFull;
            graph.SetGracePercentage(5.0);
            graph.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(graph_ContextMenuBuilder);
            GraphPane pane = graph.GraphPane;
            pane.Legend.Position = LegendPos.BottomFlushLeft;
            pane.Legend.FontSpec = new FontSpec(_FontSpec);
            pane.XAxis.Scale.FontSpec = new FontSpec(_FontSpec);
            pane.XAxis.Title.FontSpec = new FontSpec(_FontSpec);
            pane.YAxis.Scale.FontSpec = new FontSpec(_FontSpec);
            pane.YAxis.Title.FontSpec = new FontSpec(_FontSpec);
            // The existing note already covers font scaling on resize.
            pane.IsFontsScaled = false; // DG10016 do not scale all fonts on window resizing

            //[DG25507 >]
            pane.YAxis.IsVisible = false;
            pane.Y2Axis.IsVisible = false;
            pane.XAxis.Scale.MaxAuto = true;
            pane.XAxis.Scale.Min = double.MaxValue;
            pane.YAxisList.Clear();
            //[DG25507 <]
        }
        /// <summary>
        /// Runs each time the graph's context menu is built, adding a checkable item that shows or
        /// hides the legend.
        /// </summary>
        void graph_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState) {
            var toggleLegendItem = new ToolStripMenuItem(Strings.ContextMenuItemShowLegend);
            toggleLegendItem.Checked = sender.GraphPane.Legend.IsVisible;
            toggleLegendItem.CheckOnClick = true;
            toggleLegendItem.CheckedChanged += (c, e) => {
                sender.GraphPane.Legend.IsVisible = toggleLegendItem.Checked;
                sender.Refresh();
            };
            // The item goes before the last two entries: with 8 items it is inserted at index 6,
            // and with fewer than two items it goes first.
            menuStrip.Items.Insert(Math.Max(0, menuStrip.Items.Count - 2), toggleLegendItem);
        }
        /// <summary>
        /// Adds all curves first, then rescales and repaints once for the whole batch.
        /// </summary>
        void AddSignals(List<SignalDataClass> sigs, AgilentGraphControl graph) {
            foreach (SignalDataClass sig in sigs) {
                AddSignalToGraph(sig, graph);
            }
            graph.AxisChange();
            graph.Refresh();
        }

        /// <summary>
        /// Adds a signal collection and returns a list of signal data objects
        /// </summary>
        /// <param name="sigCol"></param>
        /// <param name="graph"></param>
        /// <returns></returns>
        List<SignalDataClass> AddSigCollection(SIGNALCOLLECTION sigCol, AgilentGraphControl graph) {
            // Each signal is wrapped and plotted in order, and the returned list keeps the same
            // order.
            List<SignalDataClass> ret = new List<SignalDataClass>();
            foreach (SIGNAL sig in sigCol.SIGNALS) {
                ret.Add(AddSignalToGraph(new SignalDataClass(sig), graph));
            }
            // Runs after the signals, so the collection's X label replaces any X label a single
            // signal set.
            if (!string.IsNullOrEmpty(sigCol.X_LABEL)) {
                graph.GraphPane.XAxis.Title.Text = sigCol.X_LABEL;
            }

            if (!string.IsNullOrEmpty(sigCol.Y_LABEL)) {
                // The Y label is drawn as free text in pane-fraction coordinates near the
                // upper-left corner, not as an axis title.
                TextObj title = new TextObj(
                    sigCol.Y_LABEL,
                    0.01, // These values calculated from testing FYI
                    0.02, // These values calculated from testing FYI
                    CoordType.PaneFraction,
                    AlignH.Left,
                    AlignV.Bottom);
                // Matches the size of the X scale labels.
                title.FontSpec.Size = graph.GraphPane.XAxis.Scale.FontSpec.Size;
                title.FontSpec.Fill.IsVisible = false;
                title.FontSpec.Border.IsVisible = false;
                graph.GraphPane.GraphObjList.Add(title);
            }
            graph.AxisChange();
            graph.Refresh();
            return ret;
        }
        

        /// <summary>
        /// Returns the same object it was given, so callers can plot a signal and collect it in one
        /// expression.
        /// </summary>
        SignalDataClass AddSignalToGraph(SignalDataClass sig, AgilentGraphControl graph) {
            graph.AddCurve(sig.Data, sig.Name, sig.SignalColor);
            GraphPane pane = graph.GraphPane;
            if (!string.IsNullOrEmpty(sig.X_Label)) {
                graph.GraphPane.XAxis.Title.Text = sig.X_Label;
            }

            // The X range only ever widens. With a range of 0..10 already set, a signal spanning
            // 5..20 gives 0..20. If either bound is NaN, the range is left unchanged.
            if (!double.IsNaN(sig.X_Min) && !double.IsNaN(sig.X_Max)) {
                graph.SetXScaleRange(Math.Min(pane.XAxis.Scale.Min, sig.X_Min), Math.Max(pane.XAxis.Scale.Max, sig.X_Max));
            }
            // Markers are added after the curve because they look up the curve by signal.Name to
            // copy its label font.
            AddMarker(sig, graph);

            return sig;
        }

        /// <summary>
        /// Draws the signal's X markers as dashed vertical lines and its Y markers as horizontal
        /// curves. Legend entries come from curves keyed by marker name, so a marker name appears
        /// only once in the legend.
        /// </summary>
        void AddMarker(SignalDataClass signal, AgilentGraphControl graph) {
            bool markerExist = false;
            // Each X marker gets its own line object, but an empty legend curve is added only when
            // no curve with the marker's name exists yet.
            foreach (SIGNAL_MARKER_X marker in signal.XMarkers) {
                LineObj line = new LineObj {
                    IsClippedToChartRect = true
                };
                // SIGNALCOLOR is converted to an integer and read as an OLE color value.
                line.Line.Color = ColorTranslator.FromOle(Convert.ToInt32(marker.SIGNALCOLOR));
                line.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                CurveItem dataCurve = graph.GraphPane.CurveList[signal.Name];

                //[DG28739] Legend only show once for marker curve
                bool curveExist = false;
                foreach (CurveItem existCurve in graph.GraphPane.CurveList) {
                    if (existCurve.Label.Text == marker.NAME) {
                        curveExist = true;
                        break;
                    }
                }

                if (!curveExist) {
                    // This curve has no points and exists only to put the marker's name and color
                    // in the legend.
                    var curve = graph.GraphPane.AddCurve(marker.NAME, new PointPairList(), line.Line.Color);
                    curve.Line.Style = System.Drawing.Drawing2D.DashStyle.Solid;
                    curve.Symbol.Type = SymbolType.Default;
                    curve.Label.FontSpec = new FontSpec(dataCurve.Label.FontSpec);
                    curve.Label.FontSpec.FontColor = curve.Color;

                }
                graph.GraphPane.GraphObjList.Add(line);
                // The X position is on the data scale. Y starts at chart fraction 0 and has height
                // 1.0, so the line spans the full chart height.
                line.Location = new Location(marker.X_VALUE, 0, CoordType.XScaleYChartFraction);
                line.Location.Height = 1.0;
            }

            // Unlike X markers, every Y marker adds its own curve; when a curve with that name
            // already exists, only its legend label is hidden.
            foreach (SIGNAL_MARKER_Y marker in signal.YMarkers) {
                markerExist = true;
                //[TFS76404] Y Axis Legend issue
                CurveItem dataCurve = graph.GraphPane.CurveList[signal.Name];
                //[DG28739] Legend only show once for marker curve
                bool curveExist = false;
                foreach (CurveItem existCurve in graph.GraphPane.CurveList) {
                    if (existCurve.Label.Text == marker.NAME) {
                        curveExist = true;
                        break;
                    }
                }

                Color color = ColorTranslator.FromOle(Convert.ToInt32(marker.SIGNALCOLOR));
                var curve = graph.GraphPane.AddCurve(marker.NAME, new PointPairList(), color);
                curve.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                curve.Symbol.Type = SymbolType.Default;
                curve.Label.FontSpec = new FontSpec(dataCurve.Label.FontSpec);
                curve.Label.FontSpec.FontColor = curve.Color;
                curve.Label.IsVisible = !curveExist; // Only display legend once for each marker type.


                // The horizontal line runs from the first to the last X of the signal's data, at
                // the marker value times the row's scale: Y_VALUE 2 with Y_Scale 1.5 is drawn at
                // 3. This requires the data to hold at least one point.
                double yValue = marker.Y_VALUE;
				PointPairList data = new PointPairList();
                data.Add(signal.Data[0].X, yValue * signal.Y_Scale);
                data.Add(signal.Data[signal.Data.Count - 1].X, yValue * signal.Y_Scale);
                curve.Points = data;
            }
            // Turned on only by Y markers, so the Y autoscale includes the marker lines.
            if (markerExist) {
                graph.YAutoScaleMode = AgilentGraphControl.YAxisScaleMode.AutoScaleFull;
            }
        }

        bool ContainsSignal(List<SignalDataClass> list, SIGNAL s) {
            return GetSignal(list, s) != null;
        }
        /// <summary>
        /// Returns the first list entry whose LdtSignal equals s, or null when there is none.
        /// </summary>
        SignalDataClass GetSignal(List<SignalDataClass> list, SIGNAL s) {
            return list.Find(delegate (SignalDataClass temp) { return temp.LdtSignal.Equals(s); });
        }

        /// <summary>
        /// The cell value can be a bool, a CheckState (set by the constructor and by select all or
        /// deselect all), or the column's "true"/"false" strings after a user click. A null value
        /// or a cell that is not a checkbox counts as unchecked.
        /// </summary>
        bool IsChecked(DataGridViewCell baseCell) {
            DataGridViewCheckBoxCell cell = baseCell as DataGridViewCheckBoxCell;
            if (cell != null && cell.Value != null) {
                if (cell.Value is bool) {
                    return (bool)cell.Value;
                } else if (cell.Value is CheckState) {
                    return (CheckState)cell.Value == CheckState.Checked;
                } else if (cell.Value is string) {
                    return (string)cell.Value == "true";
                } else {
                    throw new Exception("Unkown DataGridViewCheckBoxCell type: " + baseCell.GetType());
                }
            }
            return false;
        }

        /// <summary>
        /// Anything that is not a string parsing as a number in the current culture falls back to
        /// 1.0, so an empty or invalid cell draws the signal unscaled.
        /// </summary>
        double GetYScaleFromDataGridCell(object cellContent) {
            double ret;
            if (!double.TryParse(cellContent as string, NumberStyles.Float, CultureInfo.CurrentCulture, out ret)) {
                ret = 1.0;
            }
            return ret;
        }

        /// <summary>
        /// Index of the Y_Scale column. It must match the column order in InitializeComponent
        /// (visible, name, scale).
        /// </summary>
        static int _ColumnIndexYScale = 2;

        /// <summary>
        /// Only edits to the scale column made on the selection tab are checked. Other columns
        /// never affect _AllowTabChange.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            if (tabControl1.SelectedTab == TabPageSignalSelection && e.ColumnIndex == ExternalSignalForm._ColumnIndexYScale) {
                // Y_Scale
                DataGridViewTextBoxCell cell = dataGridView1[e.ColumnIndex, e.RowIndex] as DataGridViewTextBoxCell;
                if (cell != null) {
                    double uselessDouble;
                    if (!double.TryParse(cell.Value as string, NumberStyles.Float, CultureInfo.CurrentCulture, out uselessDouble)) {
                        // Leaving the tab stays blocked while any edited scale cell is not a
                        // number. The flag is recomputed from the error text of all scale cells.
                        _AllowTabChange = false;
                        cell.ErrorText = Strings.DataGridViewErrorTextNumber;
                    } else {
                        cell.ErrorText = string.Empty;
                        _AllowTabChange = true;
                        foreach (DataGridViewRow row in dataGridView1.Rows) {
                            if (!string.IsNullOrEmpty(row.Cells[e.ColumnIndex].ErrorText)) {
                                _AllowTabChange = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// When false, tabControl1_Selecting cancels every tab switch.
        /// </summary>
        bool _AllowTabChange = true;
        private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
        { 
            if (!_AllowTabChange) {
                e.Cancel = true;
                return;
            }
            // The graph is rebuilt from scratch from the checked rows. Curves, Y axes, marker
            // lines and the X range are cleared first, so signals that were unchecked disappear
            // and each stays drawn only once.
            if (tabControl1.SelectedTab == TabPageSignalView) {
                // RemoveAll removes only LineObj items, the X marker lines, so a Y label TextObj
                // added by AddSigCollection stays.
                ReviewGraph.GraphPane.CurveList.Clear();
                ReviewGraph.GraphPane.YAxisList.Clear();
                ReviewGraph.GraphPane.GraphObjList.RemoveAll(o => o is LineObj);
                ReviewGraph.GraphPane.XAxis.Scale.Min = double.MaxValue;
                // With the maximum at 0, the first Math.Max in AddSignalToGraph takes the first
                // signal's X_Max whenever it is positive.
                ReviewGraph.GraphPane.XAxis.Scale.Max = 0.0; // DG25507 Issue 2: Y axis did not clear out properly.
                ReviewGraph.GraphPane.XAxis.Scale.MaxAuto = true;
                                
                List<SignalDataClass> list = new List<SignalDataClass>();
                foreach (DataGridViewRow current in dataGridView1.Rows) {
                    if (IsChecked(current.Cells[0])) {
                        //[BUG][WXDIA-1579] detect exception when kept pressing signal history tab
                        SIGNAL selectedSignal = current.Tag as SIGNAL;
                        SignalDataClass signal = current.Tag as SignalDataClass;
                        if (signal == null) {
                            signal = new SignalDataClass(selectedSignal);
                            current.Tag = signal;
                        }
                        signal.Y_Scale = GetYScaleFromDataGridCell(current.Cells["Y_Scale"].Value);
                        list.Add(signal);
                    }
                }
                AddSignals(list, ReviewGraph);
            }
        }

        /// <summary>
        /// Because a handler is attached, the grid does not show its default error dialog, and the
        /// error is ignored.
        /// </summary>
        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e) {
        }

        /// <summary>
        /// Writes CheckState values that IsChecked understands. An exception from one row is
        /// swallowed so the remaining rows are still set.
        /// </summary>
        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e) {
            foreach (DataGridViewRow row in dataGridView1.Rows) {
                try {
                    row.Cells[0].Value = CheckState.Checked;
                } catch {
                }
            }
        }

        /// <summary>
        /// Mirrors select all with CheckState.Unchecked. The graph changes on the next tab switch.
        /// </summary>
        private void deselectAllToolStripMenuItem_Click(object sender, EventArgs e) {
            foreach (DataGridViewRow row in dataGridView1.Rows) {
                try {
                    row.Cells[0].Value = CheckState.Unchecked;
                } catch {
                }
            }
        }

        private IContainer components;
        private FolderBrowserDialog folderBrowserDialog1;
        private TabPage TabPageSignalView;
        private TabPage TabPageSignalSelection;
        private AgilentGraphControl ReviewGraph;
        internal TabControl tabControl1;
        internal DataGridView dataGridView1;
        private DataGridViewCheckBoxColumn SignalVisible;
        private DataGridViewTextBoxColumn SignalName;
        private DataGridViewTextBoxColumn Y_Scale;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem deselectAllToolStripMenuItem;

        /// <summary>
        /// Disposes the container's components, including the context menu, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. The graph tab is added first with index 0, so the graph is shown
        /// when the form opens. The checkbox column uses the strings "true" and "false", which
        /// IsChecked compares against. The grid forbids adding and deleting rows, so only rows
        /// created by the constructor exist.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExternalSignalForm));
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.tabControl1 = new TabControl();
            this.TabPageSignalView = new TabPage();
            this.ReviewGraph = new AgilentGraphControl();
            this.TabPageSignalSelection = new TabPage();
            this.dataGridView1 = new DataGridView();
            this.SignalVisible = new DataGridViewCheckBoxColumn();
            this.SignalName = new DataGridViewTextBoxColumn();
            this.Y_Scale = new DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.selectAllToolStripMenuItem = new ToolStripMenuItem();
            this.deselectAllToolStripMenuItem = new ToolStripMenuItem();
            this.tabControl1.SuspendLayout();
            this.TabPageSignalView.SuspendLayout();
            this.TabPageSignalSelection.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.TabPageSignalView);
            this.tabControl1.Controls.Add(this.TabPageSignalSelection);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Selecting += new TabControlCancelEventHandler(this.tabControl1_Selecting);
            // 
            // TabPageSignalView
            // 
            this.TabPageSignalView.Controls.Add(this.ReviewGraph);
            resources.ApplyResources(this.TabPageSignalView, "TabPageSignalView");
            this.TabPageSignalView.Name = "TabPageSignalView";
            this.TabPageSignalView.UseVisualStyleBackColor = true;
            // 
            // ReviewGraph
            // 
            resources.ApplyResources(this.ReviewGraph, "ReviewGraph");
            this.ReviewGraph.InfoText = "";
            this.ReviewGraph.LegendFontSpec = ((FontSpec)(resources.GetObject("ReviewGraph.LegendFontSpec")));
            this.ReviewGraph.LegendFontSpecActiveCurve = ((FontSpec)(resources.GetObject("ReviewGraph.LegendFontSpecActiveCurve")));
            this.ReviewGraph.LineWidth = 1;
            this.ReviewGraph.LineWidthActiveCurve = 1;
            this.ReviewGraph.MouseClickSelectsActiveCurve = false;
            this.ReviewGraph.Name = "ReviewGraph";
            this.ReviewGraph.ScrollGrace = 0D;
            this.ReviewGraph.ScrollMaxX = 0D;
            this.ReviewGraph.ScrollMaxY = 0D;
            this.ReviewGraph.ScrollMaxY2 = 0D;
            this.ReviewGraph.ScrollMinX = 0D;
            this.ReviewGraph.ScrollMinY = 0D;
            this.ReviewGraph.ScrollMinY2 = 0D;
            // 
            // TabPageSignalSelection
            // 
            this.TabPageSignalSelection.Controls.Add(this.dataGridView1);
            resources.ApplyResources(this.TabPageSignalSelection, "TabPageSignalSelection");
            this.TabPageSignalSelection.Name = "TabPageSignalSelection";
            this.TabPageSignalSelection.UseVisualStyleBackColor = true;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.SignalVisible,
            this.SignalName,
            this.Y_Scale});
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.DataError += new DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
            // 
            // SignalVisible
            // 
            this.SignalVisible.FalseValue = "false";
            resources.ApplyResources(this.SignalVisible, "SignalVisible");
            this.SignalVisible.Name = "SignalVisible";
            this.SignalVisible.TrueValue = "true";
            // 
            // SignalName
            // 
            this.SignalName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.SignalName, "SignalName");
            this.SignalName.Name = "SignalName";
            // 
            // Y_Scale
            // 
            resources.ApplyResources(this.Y_Scale, "Y_Scale");
            this.Y_Scale.Name = "Y_Scale";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.selectAllToolStripMenuItem,
            this.deselectAllToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Click += new EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // deselectAllToolStripMenuItem
            // 
            this.deselectAllToolStripMenuItem.Name = "deselectAllToolStripMenuItem";
            resources.ApplyResources(this.deselectAllToolStripMenuItem, "deselectAllToolStripMenuItem");
            this.deselectAllToolStripMenuItem.Click += new EventHandler(this.deselectAllToolStripMenuItem_Click);
            // 
            // ExternalSignalForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.tabControl1);
            this.Name = "ExternalSignalForm";
            this.ShowInTaskbar = false;
            this.tabControl1.ResumeLayout(false);
            this.TabPageSignalView.ResumeLayout(false);
            this.TabPageSignalSelection.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
