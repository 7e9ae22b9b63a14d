using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using ZedGraph;

namespace Agilent.LabDeviceToolkit.Xml
{
    /// <summary>
    /// The signal view of the result view's signal tab: a graph (ZedGraph) for each signal and
    /// each signal collection with data that the display mode shows (Standard ones, all in
    /// Advanced), with the settings that the result view passes on (signal pop-up, CSV export,
    /// single Y axis, legend culture, visibility level). The old signal view (UIXMLSignalView) draws
    /// on the toolkit's graphs, which are removed (they throw).
    /// </summary>
    public class UIXMLSignalView2 : UserControl, IVisibilityAware, INotifyPropertyChanged, ILdtVisualStyleSupport
    {
        private DISPLAYLEVEL mDisplayMode = DISPLAYLEVEL.Standard;

        public event PropertyChangedEventHandler PropertyChanged;

        public UIXMLSignalView2()
        {
            AutoScroll = true;
        }

        public bool AllowSignalPopup { get; set; }

        public bool AllowCSVExport { get; set; }

        public bool AllowSingleYAxisMode { get; set; }

        public CultureInfo LegendCulture { get; set; } = CultureInfo.CurrentCulture;

        public int VisibilityLevel { get; set; }

        /// <summary>
        /// True while a graph is shown; a change raises PropertyChanged.
        /// </summary>
        public bool HasDataToShow { get; private set; }

        public DISPLAYLEVEL DisplayMode
        {
            set { mDisplayMode = value == DISPLAYLEVEL.None ? DISPLAYLEVEL.Standard : value; }
        }

        public void InitializeViewMode(TEST testXML, RESULT result)
        {
            Initialize(testXML, result, false, null);
        }

        /// <summary>
        /// Shows the signals of the result (view mode, their data read from the file) or those that
        /// the running test holds so far (run mode).
        /// </summary>
        internal void Initialize(TEST testXML, RESULT result, bool runMode, TESTRESULT testResults)
        {
            Reset();
            SIGNAL[] signals = runMode ? testResults?.SIGNALS?.SIGNAL : result?.SIGNALS;
            SIGNALCOLLECTION[] collections = runMode ? testResults?.SIGNALCOLLECTIONS?.SIGNALCOLLECTION : result?.SIGNALCOLLECTIONS;
            foreach (SIGNAL signal in signals ?? new SIGNAL[0])
            {
                if (!runMode)
                    signal.DeserializeSignalData();
                SignalChanged(signal);
            }
            foreach (SIGNALCOLLECTION collection in collections ?? new SIGNALCOLLECTION[0])
            {
                foreach (SIGNAL signal in collection.SIGNALS ?? new SIGNAL[0])
                {
                    if (!runMode)
                        signal.DeserializeSignalData();
                }
                if (Shown(collection.DISPLAYLEVEL) && collection.SIGNALS != null)
                    AddGraph(collection, collection.NAME, collection.X_LABEL, collection.Y_LABEL, collection.SIGNALS);
            }
        }

        /// <summary>
        /// Shows the signal's data in its own graph, in place of the one shown for it before.
        /// </summary>
        public void SignalChanged(SIGNAL signal)
        {
            if (!Shown(signal.DISPLAYLEVEL) || signal.GetSignalDataY() == null)
                return;
            foreach (Control graph in Controls)
            {
                if (graph.Tag == signal)
                {
                    Controls.Remove(graph);
                    graph.Dispose();
                    break;
                }
            }
            AddGraph(signal, signal.NAME, signal.X_LABEL, signal.Y_LABEL, new[] { signal });
        }

        public void Reset()
        {
            while (Controls.Count > 0)
                Controls[0].Dispose();
            SetHasDataToShow(false);
        }

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
        }

        private bool Shown(DISPLAYLEVEL level)
        {
            return level == DISPLAYLEVEL.Standard || mDisplayMode == DISPLAYLEVEL.Advanced;
        }

        /// <summary>
        /// A graph with a curve for each signal with data (X from its data, else from start and
        /// step where both are given, else 0, 1, 2, ...), below those shown before.
        /// </summary>
        private void AddGraph(object source, string caption, string xLabel, string yLabel, SIGNAL[] signals)
        {
            ZedGraphControl graph = new ZedGraphControl { Dock = DockStyle.Top, Height = 255, Tag = source };
            graph.GraphPane.Title.Text = caption;
            graph.GraphPane.XAxis.Title.Text = xLabel;
            graph.GraphPane.YAxis.Title.Text = yLabel;
            graph.GraphPane.Legend.IsVisible = signals.Length > 1;
            foreach (SIGNAL signal in signals)
            {
                double[] y = signal.GetSignalDataY();
                if (y == null)
                    continue;
                double[] x = signal.GetSignalDataX();
                if (x == null)
                {
                    bool stepped = signal.X_STARTSpecified && signal.X_STEPSpecified;
                    x = new double[y.Length];
                    for (int i = 0; i < y.Length; i++)
                        x[i] = stepped ? signal.X_START + i * signal.X_STEP : i;
                }
                graph.GraphPane.AddCurve(signal.NAME, x, y, signal.DrawingSignalColor, SymbolType.None);
            }
            graph.AxisChange();
            Controls.Add(graph);
            graph.BringToFront();
            SetHasDataToShow(true);
        }

        private void SetHasDataToShow(bool value)
        {
            if (value != HasDataToShow)
            {
                HasDataToShow = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HasDataToShow"));
            }
        }
    }
}
