using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.Xml
{
    public partial class UIXMLSignalView : System.Windows.Forms.UserControl, IResultObserver, INotifyPropertyChanged, ILdtVisualStyleSupport
    {
        #region --- Declarations ---
        // Display mode
        private DISPLAYLEVEL mDisplayMode = DISPLAYLEVEL.Standard;

        // has signal data to show?
        private bool mHasDataToShow = false;
        // current TEST from XML
        private TEST mCurrentTestXML = null;
        /// <summary>
        /// Non-null only in run mode, while this view is registered as an observer of it.
        /// </summary>
        private TESTRESULT mCurrentTestResults = null;
        // dictionary to store signals and corresponding graph
        private Hashtable mSignalGraphColl = null;

        // dictionary to store SIGNALCollection and corresponding graph
        private Hashtable mSignalCollectionGraphColl = null;

        // Current signal panel
        private Panel mCurrentSignalPanel = null;

        // Current visual style
        private LdtVisualStyle mVisualStyle = null;
        #endregion

        #region--- Events ---

        // event to fire a property change event
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region --- Constructors ---
        /// <summary>
        /// Initializes a new instance of the Signals class.
        /// </summary>
        public UIXMLSignalView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #endregion

        #region --- Properties ---

        /// <summary>
        /// Default is <b>false</b>
        /// <para>If set <b>true</b> the UI is displaying something</para>
        /// </summary>
        public bool HasDataToShow
        {
            get
            {
                return mHasDataToShow;
            }
            private set
            {
                if (value != mHasDataToShow)
                {
                    mHasDataToShow = value;

                    // adjust height of set control
                    if (!value)
                    {
                        // Height collapses to 0 only when the flag turns false. Turning it true
                        // leaves sizing to CalculateSize.
                        this.Height = 0;
                    }

                    if (PropertyChanged != null)
                    {
                        // The args are null, so handlers get no property name and must not
                        // dereference them.
                        PropertyChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// View signal data based on given display mode
        /// </summary>
        public DISPLAYLEVEL DisplayMode
        {
            set
            {
                // None is treated as Standard, so the visibility rule never sees None as the mode.
                // The setter only stores the mode; graphs already shown stay until the next
                // Initialize.
                if (value == DISPLAYLEVEL.None)
                {
                    value = DISPLAYLEVEL.Standard;
                }
                mDisplayMode = value;
            }
        }
        #endregion

        #region --- Public Methods ---

        /// <summary>
        /// Initialize signal data from run mode. Sets all data back to default.
        /// </summary>
        /// <param name="testXML">TEST object from XML</param>
        public void Initialize(TEST testXML, TESTRESULT testResults)
        {
            // Marshals the call to the UI thread. If the control is disposed or has no handle,
            // Invoke throws, and the call is dropped silently.
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new ThreadSafeDelegates.InitializeCallRunMode2(Initialize), new object[] { testXML, testResults });
                }
                catch (ObjectDisposedException)
                {
                    // ui is not available anymore
                }
                catch (System.InvalidOperationException)
                {
                }
            }
            else
            {
                RESULT result = null;
                if (testResults != null)
                {
                    if ((testResults.Count()) > 0)
                    {
                        // Only the last RESULT is passed on, and run mode reads signals from
                        // testResults, not from this result.
                        result = testResults.Last();
                    }
                }

                Initialize(testXML, result, true, testResults);
            }

        }

        /// <summary>
        /// Initialize signal data from view mode. Sets all data back to default.
        /// </summary>
        /// <param name="testXML">TEST object from XML</param>
        /// <param name="result">RESULT object from XML</param>
        public void InitializeViewMode(TEST testXML, RESULT result)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new ThreadSafeDelegates.InitializeCallViewMode2(InitializeViewMode), new object[] { testXML, result });
                }
                catch (ObjectDisposedException)
                {
                    // ui is not available anymore
                }
                catch (System.InvalidOperationException)
                {
                }
            }
            else
            {
                Initialize(testXML, result, false, null);
            }
        }

        /// <summary>
        /// Reset all data and UI.
        /// </summary>
        public void Reset()
        {
            // The field is set directly, so no PropertyChanged is raised and the height is not
            // changed here. Because the field is false again, the next graph that sets
            // HasDataToShow to true raises the event again.
            mHasDataToShow = false;

            // Reset collections
            if (mSignalCollectionGraphColl != null)
            {
                mSignalCollectionGraphColl.Clear();
                mSignalCollectionGraphColl = null;
            }

            if (mSignalGraphColl != null)
            {
                mSignalGraphColl.Clear();
                mSignalGraphColl = null;
            }

            // Clear signal panel
            if (mCurrentSignalPanel != null)
            {
                foreach (Control control in new ArrayList(mCurrentSignalPanel.Controls))
                {
                    control.Dispose();
                }
                mCurrentSignalPanel.Controls.Clear();
                mCurrentSignalPanel = null;
            }

            // remove all controls
            this.Controls.Clear();

            mCurrentTestXML = null;

            // unregister from result parser
            if (mCurrentTestResults != null)
            {
                // Unregister before dropping the reference, so no further callbacks reach this
                // view.
                mCurrentTestResults.UnregisterResultObserver(this);
                mCurrentTestResults = null;
            }
        }

        #endregion

        #region --- Implementation of 'IResultObserver' ---

        #region Not used interface methods
        /// <summary>
        /// LimitAdded
        /// </summary>
        /// <param name="limit"></param>
        void IResultObserver.LimitAdded(object limit)
        {
            return;
        }

        /// <summary>
        /// NamedValueAdded
        /// </summary>
        /// <param name="namedValue"></param>
        public void NamedValueAdded(NAMEDVALUE namedValue)
        {
            return;
        }

        /// <summary>
        /// NamedValueAdded
        /// </summary>
        /// <param name="namedValue"></param>
        void IResultObserver.NamedValueAdded(NAMEDVALUE namedValue)
        {
            this.NamedValueAdded(namedValue);
        }

        /// <summary>
        /// NamedValueChanged
        /// </summary>
        /// <param name="namedValue"></param>
        public void NamedValueChanged(NAMEDVALUE namedValue)
        {
            return;
        }

        /// <summary>
        /// NamedValueChanged
        /// </summary>
        /// <param name="namedValue"></param>
        void IResultObserver.NamedValueChanged(NAMEDVALUE namedValue)
        {
            this.NamedValueChanged(namedValue);
        }

        /// <summary>
        /// TestCommentChanged
        /// </summary>
        /// <param name="newComment"></param>
        /// <param name="oldComment"></param>
        public void TestCommentChanged(string newComment, string oldComment)
        {
            return;
        }

        /// <summary>
        /// TestCommentChanged
        /// </summary>
        /// <param name="newComment"></param>
        /// <param name="oldComment"></param>
        void IResultObserver.TestCommentChanged(string newComment, string oldComment)
        {
            this.TestCommentChanged(newComment, oldComment);
        }

        /// <summary>
        /// TestEnvironmentIDChanged
        /// </summary>
        /// <param name="newID"></param>
        /// <param name="oldID"></param>
        public void TestEnvironmentIDChanged(string newID, string oldID)
        {
            return;
        }

        /// <summary>
        /// TestEnvironmentIDChanged
        /// </summary>
        /// <param name="newID"></param>
        /// <param name="oldID"></param>
        void IResultObserver.TestEnvironmentIDChanged(string newID, string oldID)
        {
            this.TestEnvironmentIDChanged(newID, oldID);
        }

        /// <summary>
        /// ProgressChanged
        /// </summary>
        /// <param name="progress"></param>
        public void TestProgressChanged(PROGRESS progress)
        {
            return;
        }

        /// <summary>
        /// ProgressChanged
        /// </summary>
        /// <param name="progress"></param>
        void IResultObserver.TestProgressChanged(PROGRESS progress)
        {
            this.TestProgressChanged(progress);
        }

        /// <summary>
        /// StartTimeChanged
        /// </summary>
        /// <param name="newTime"></param>
        /// <param name="oldTime"></param>
        public void TestStartTimeChanged(DateTime newTime, DateTime oldTime)
        {
            return;
        }

        /// <summary>
        /// StartTimeChanged
        /// </summary>
        /// <param name="newTime"></param>
        /// <param name="oldTime"></param>
        void IResultObserver.TestStartTimeChanged(DateTime newTime, DateTime oldTime)
        {
            this.TestStartTimeChanged(newTime, oldTime);
        }

        /// <summary>
        /// TestStatusChanged
        /// </summary>
        /// <param name="newState"></param>
        /// <param name="oldState"></param>
        public void TestStatusChanged(TESTSTATUS newState, TESTSTATUS oldState)
        {
            return;
        }

        /// <summary>
        /// TestStatusChanged
        /// </summary>
        /// <param name="newState"></param>
        /// <param name="oldState"></param>
        void IResultObserver.TestStatusChanged(TESTSTATUS newState, TESTSTATUS oldState)
        {
            this.TestStatusChanged(newState, oldState);
        }

        /// <summary>
        /// StopTimeChanged
        /// </summary>
        /// <param name="newTime"></param>
        /// <param name="oldTime"></param>
        public void TestStopTimeChanged(DateTime newTime, DateTime oldTime)
        {
            return;
        }

        /// <summary>
        /// StopTimeChanged
        /// </summary>
        /// <param name="newTime"></param>
        /// <param name="oldTime"></param>
        void IResultObserver.TestStopTimeChanged(DateTime newTime, DateTime oldTime)
        {
            this.TestStopTimeChanged(newTime, oldTime);
        }

        /// <summary>
        /// TablesCellChanged
        /// </summary>
        /// <param name="table">changed table</param>
        /// <param name="row">changed row</param>
        /// <param name="cell">changed cell</param>
        public void TablesCellChanged(TABLE table, ROW row, CELL cell)
        {
            return;
        }

        /// <summary>
        /// TablesCellChanged
        /// </summary>
        /// <param name="table">changed table</param>
        /// <param name="row">changed row</param>
        /// <param name="cell">changed cell</param>
        void IResultObserver.TablesCellChanged(TABLE table, ROW row, CELL cell)
        {
            this.TablesCellChanged(table, row, cell);
        }

        /// <summary>
        /// TablesRowAdded
        /// </summary>
        /// <param name="table">changed table</param>
        /// <param name="row">changed row</param>
        public void TablesRowAdded(TABLE table, ROW row)
        {
            return;
        }

        /// <summary>
        /// TablesRowAdded
        /// </summary>
        /// <param name="table">changed table</param>
        /// <param name="row">changed row</param>
        void IResultObserver.TablesRowAdded(TABLE table, ROW row)
        {
            this.TablesRowAdded(table, row);
        }

        /// <summary>
        /// TestConfigurationChanged
        /// </summary>
        /// <param name="confDescription">new description</param>
        public void TestConfigurationChanged(string confDescription)
        {
            return;
        }

        /// <summary>
        /// TestConfigurationChanged
        /// </summary>
        /// <param name="confDescription">new description</param>
        void IResultObserver.TestConfigurationChanged(string confDescription)
        {
            this.TestConfigurationChanged(confDescription);
        }

        /// <summary>
        /// TestApproximateTimeChanged
        /// </summary>
        /// <param name="newTimeLabel">new time label</param>
        public void TestApproximateTimeChanged(string newTimeLabel)
        {
            return;
        }

        /// <summary>
        /// TestApproximateTimeChanged
        /// </summary>
        /// <param name="newTimeLabel">new time label</param>
        void IResultObserver.TestApproximateTimeChanged(string newTimeLabel)
        {
            this.TestApproximateTimeChanged(newTimeLabel);
        }
        #endregion

        #region Signal related interface implementations

        /// <summary>
        /// SignalChanged
        /// </summary>
        /// <param name="signal">Signal object</param>
        public void SignalChanged(SIGNAL signal)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    SIGNALS.SignalChangedEventHandler seh = new SIGNALS.SignalChangedEventHandler(this.SignalChanged);
                    this.Invoke(seh, new object[] { signal });
                }
                catch (ObjectDisposedException)
                {
                    // ui is not available anymore
                }
                catch (System.InvalidOperationException)
                {
                    // ui is not available anymore
                }
            }
            else
            {
                // Visibility rule used throughout: an item is shown if its level is Standard or
                // the view is in Advanced mode.
                if (signal.DISPLAYLEVEL == DISPLAYLEVEL.Standard || mDisplayMode == DISPLAYLEVEL.Advanced)
                {
                    // A signal without data gets no graph; it is added once data arrives.
                    if (signal.GetSignalDataY() != null || signal.GetSignalDataXY() != null)      // has signal data
                    {
                        // A null table means no single-signal graph exists yet. AddSignalToUI
                        // creates the table.
                        if (mSignalGraphColl != null)
                        {
                            // The Hashtable indexer yields null for a missing key. A signal seen
                            // for the first time gets a new graph, and later changes update that
                            // graph's first plot.
                            if (mSignalGraphColl[signal] == null)
                            {
                                AddSignalToUI(signal);
                            }
                            else // update plot
                            {
                                if (signal.GetSignalDataXY() != null)      // has XY signal data
                                {
                                    XYGraph graph = (XYGraph)(mSignalGraphColl[signal]);
                                    // The cast assumes the signal keeps the kind of data (XY or Y
                                    // only) it had when its graph was created in AddSignalToUI.
                                    graph.Plots[0].SetDataXY(signal.GetSignalDataX(), signal.GetSignalDataY());
                                }
                                else if (signal.GetSignalDataY() != null)      // has Y signal data
                                {
                                    SimpleGraph simpleGraph = (SimpleGraph)(mSignalGraphColl[signal]);
                                    // Start and step are applied only when both are specified.
                                    // When either differs from the plot's values, ClearData drops
                                    // the existing data before the new Y data is set, so nothing
                                    // plotted with the old start or step remains.
                                    if (signal.X_STEPSpecified && signal.X_STARTSpecified)
                                    {
                                        if (simpleGraph.Plots[0].xStart != signal.X_START || simpleGraph.Plots[0].xIncrement != signal.X_STEP)
                                        {
                                            simpleGraph.Plots[0].xStart = signal.X_START;
                                            simpleGraph.Plots[0].xIncrement = signal.X_STEP;
                                            simpleGraph.Plots[0].ClearData();
                                        }
                                    }
                                    simpleGraph.Plots[0].SetDataY(signal.GetSignalDataY());
                                }
                            }
                        }
                        else
                        {
                            AddSignalToUI(signal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SignalChanged
        /// </summary>
        /// <param name="signal">Signal object</param>
        void IResultObserver.SignalChanged(SIGNAL signal)
        {
            this.SignalChanged(signal);
        }

        /// <summary>
        /// SigCollAdded
        /// </summary>
        /// <param name="sigColl">signal collection object</param>
        public void SignalCollectionAdded(SIGNALCOLLECTION sigColl)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    SIGNALCOLLECTIONS.SignalCollectionAddedEventHandler scah = new SIGNALCOLLECTIONS.SignalCollectionAddedEventHandler(this.SignalCollectionAdded);
                    this.Invoke(scah, new object[] { sigColl });
                }
                catch (ObjectDisposedException)
                {
                    // ui is not available anymore
                }
                catch (System.InvalidOperationException)
                {
                    // ui is not available anymore
                }
            }
            else
            {
                AddSignalCollectionToUI(sigColl);
            }
        }

        /// <summary>
        /// SigCollAdded
        /// </summary>
        /// <param name="sigColl">signal collection object</param>
        void IResultObserver.SignalCollectionAdded(SIGNALCOLLECTION sigColl)
        {
            this.SignalCollectionAdded(sigColl);
        }

        /// <summary>
        /// SignalAdded
        /// </summary>
        /// <param name="signal">signal object</param>
        public void SignalCollectionSignalAdded(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    SIGNALCOLLECTIONS.SignalAddedEventHandler sah = new SIGNALCOLLECTIONS.SignalAddedEventHandler(this.SignalCollectionSignalAdded);
                    this.Invoke(sah, new object[] { sigColl, signal });
                }
                catch (ObjectDisposedException)
                {
                    // ui is not available anymore
                }
                catch (System.InvalidOperationException)
                {
                    // ui is not available anymore
                }
            }
            else
            {
                if (sigColl.DISPLAYLEVEL == DISPLAYLEVEL.Standard || mDisplayMode == DISPLAYLEVEL.Advanced)
                {
                    // A visible collection without a handler yet, for example one without data at
                    // Initialize, is registered here first. The display-level condition matches the
                    // one in AddSignalCollectionToUI, so a handler exists afterwards.
                    GraphPlotCollectionHandler plotCollHandler = null;
                    if (mSignalCollectionGraphColl != null)
                    {
                        plotCollHandler = (GraphPlotCollectionHandler)mSignalCollectionGraphColl[sigColl];
                    }
                    if (plotCollHandler == null)
                    {
                        AddSignalCollectionToUI(sigColl);
                        plotCollHandler = (GraphPlotCollectionHandler)mSignalCollectionGraphColl[sigColl];
                    }
                    plotCollHandler.AddPlot(signal);
                }
            }
        }

        void IResultObserver.SignalCollectionSignalAdded(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
            this.SignalCollectionSignalAdded(sigColl, signal);
        }

        #endregion

        #region Signal changed methods

        /// <summary>
        /// No marshalling is done here. The helpers it reaches that touch controls switch to the UI
        /// thread themselves.
        /// </summary>
        public void SignalCollectionSignalChanged(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
            GraphPlotCollectionHandler plotCollHandler = null;
            if (sigColl.DISPLAYLEVEL == DISPLAYLEVEL.Standard || mDisplayMode == DISPLAYLEVEL.Advanced)
            {
                if (mSignalCollectionGraphColl != null)
                {
                    plotCollHandler = (GraphPlotCollectionHandler)mSignalCollectionGraphColl[sigColl];

                    if (plotCollHandler != null)
                    {
                        plotCollHandler.OnSignalDataChanged(signal);
                    }
                }
            }
        }

        void IResultObserver.SignalCollectionSignalChanged(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
            this.SignalCollectionSignalChanged(sigColl, signal);
        }

        #endregion

        #region Graph scale related

        /// <summary>
        /// GraphScaleChanged
        /// </summary>
        /// <param name="sigColl">signal collection with changed scale</param>
        public void SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION sigColl)
        {
            // No marshalling here either; the handler's graph properties are set through
            // SetGraphProperties, which invokes on the UI thread itself.
            GraphPlotCollectionHandler plotCollHandler = null;
            if (sigColl.DISPLAYLEVEL == DISPLAYLEVEL.Standard || mDisplayMode == DISPLAYLEVEL.Advanced)
            {
                if (mSignalCollectionGraphColl != null)
                {
                    plotCollHandler = (GraphPlotCollectionHandler)mSignalCollectionGraphColl[sigColl];
                    if (plotCollHandler != null)
                    {
                        plotCollHandler.OnGraphScaleChanged();
                    }
                }
            }
        }

        /// <summary>
        /// GraphScaleChanged
        /// </summary>
        /// <param name="sigColl">signal collection with changed scale</param>
        void IResultObserver.SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION sigColl)
        {
            this.SignalCollectionsGraphScaleChanged(sigColl);
        }

        /// <summary>
        /// GraphScaleChanged
        /// </summary>
        /// <param name="signal">signal with changed scale</param>
        public void SignalGraphScaleChanged(SIGNAL signal)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    SIGNALS.GraphScaleChangedEventHandler gsceh = new SIGNALS.GraphScaleChangedEventHandler(this.SignalGraphScaleChanged);
                    this.Invoke(gsceh, new object[] { signal });
                }
                catch (ObjectDisposedException)
                {
                    // ui is not available anymore
                }
                catch (System.InvalidOperationException)
                {
                    // ui is not available anymore
                }
            }
            else
            {
                LDTGraph ldtGraph = null;
                if (signal.DISPLAYLEVEL == DISPLAYLEVEL.Standard || mDisplayMode == DISPLAYLEVEL.Advanced)
                {
                    if (mSignalGraphColl != null)
                    {
                        ldtGraph = (LDTGraph)(mSignalGraphColl[signal]);
                        if (ldtGraph != null)
                        {
                            // Only axes with a specified length are switched to Manual. An axis
                            // without one keeps its current mode, so once Manual it stays Manual.
                            if (signal.X_AXISLENGTH != null)
                            {
                                ldtGraph.SetXAxisRange(signal.X_AXISLENGTH.AXISMIN, signal.X_AXISLENGTH.AXISMAX);
                                ldtGraph.XAxisScaleMode = GraphScaleMode.Fixed;
                            }
                            if (signal.Y_AXISLENGTH != null)
                            {
                                ldtGraph.SetYAxisRange(signal.Y_AXISLENGTH.AXISMIN, signal.Y_AXISLENGTH.AXISMAX);
                                ldtGraph.YAxisScaleMode = GraphScaleMode.Fixed;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// GraphScaleChanged
        /// </summary>
        /// <param name="signal">signal with changed scale</param>
        void IResultObserver.SignalGraphScaleChanged(SIGNAL signal)
        {
            this.SignalGraphScaleChanged(signal);
        }

        #endregion

        /// <summary>
        /// Helper class to handle graph plot for a certain signal collection.
        /// </summary>
        private class GraphPlotCollectionHandler
        {
            /// <summary>
            /// Maps each SIGNAL to its plot in this collection's graph.
            /// </summary>
            private Hashtable mPlotSignalColl = new Hashtable();
            private UIXMLSignalView mParentView = null;
            private SIGNALCOLLECTION mSignalCollection = null;

            /// <summary>
            /// Becomes true when the collection's graph is created and stays true afterwards.
            /// </summary>
            public bool AnyPlotVisible = false;

            private XYGraph mXYCollectionGraph = null;
            private SimpleGraph mSimpleCollectionGraph = null;

            /// <summary>
            /// Initializes a new instance of the GraphPlotCollectionHandler class.
            /// </summary>
            /// <param name="parentView">parent UIXMLSignalView</param>
            /// <param name="signalColl">signal collections for this plot collection</param>
            public GraphPlotCollectionHandler(UIXMLSignalView parentView, SIGNALCOLLECTION signalColl)
            {
                this.mParentView = parentView;
                this.mSignalCollection = signalColl;
                this.mPlotSignalColl = null;
            }

            /// <summary>
            /// Adds plots for already available signals in this signal collection.
            /// </summary>
            public void CheckSignalsOfCollection()
            {
                if (this.mSignalCollection.SIGNALS != null)
                {
                    foreach (SIGNAL signal in this.mSignalCollection.SIGNALS)
                    {
                        if (signal.GetSignalDataXY() != null || signal.GetSignalDataY() != null)      // has signal data
                        {
                            OnSignalDataChanged(signal);
                        }
                    }
                }
            }

            /// <summary>
            /// Adds a plot to graph.
            /// </summary>
            /// <param name="signal">signal collection to add to graph</param>
            public void AddPlot(SIGNAL signal)
            {
                if (signal.GetSignalDataXY() != null || signal.GetSignalDataY() != null)      // has signal data
                {
                    OnSignalDataChanged(signal);
                }
            }

            /// <summary>
            /// Creates a new graph for signal collection. Collection has no signals yet, graph has no plots.
            /// </summary>
            /// <param name="xyGraph">true for an XY graph, false for a simple graph</param>
            private void CreateGraph(bool xyGraph)
            {
                // Each kind of signal data (XY or Y only) gets its own graph, created for the
                // first signal of that kind that has data.
                if (!xyGraph)
                {
                    // pass collection to parent class to create graph
                    this.mSimpleCollectionGraph = mParentView.AddSimpleGraphToUI(this.mSignalCollection.NAME, this.mSignalCollection.X_LABEL, this.mSignalCollection.Y_LABEL);
                    // set defined range for graph
                    mParentView.SetGraphProperties(this.mSimpleCollectionGraph, this.mSignalCollection);
                }
                else
                {
                    // pass collection to parent class to create graph
                    this.mXYCollectionGraph = mParentView.AddXYGraphToUI(this.mSignalCollection.NAME, this.mSignalCollection.X_LABEL, this.mSignalCollection.Y_LABEL);
                    // set defined range for graph
                    mParentView.SetGraphProperties(this.mXYCollectionGraph, this.mSignalCollection);
                }
            }

            /// <summary>
            /// If signal changed, graph is either created or changed.
            /// </summary>
            /// <param name="signal">new signal</param>
            internal void OnSignalDataChanged(SIGNAL signal)
            {
                // A graph is created the first time a signal of its kind of data (XY or Y only)
                // has data. The flag stays true from then on.
                if (signal.GetSignalDataXY() != null ? this.mXYCollectionGraph == null : this.mSimpleCollectionGraph == null)      // if no graph for this data is available, create graph
                {
                    this.AnyPlotVisible = true;
                    CreateGraph(signal.GetSignalDataXY() != null);
                }

                // The constructor sets this table to null, so it is created here on the first data
                // change.
                if (mPlotSignalColl == null)
                {
                    mPlotSignalColl = new Hashtable();
                }

                if (signal.GetSignalDataXY() != null)      // has XY signal data
                {
                    // The table lookup yields null for a signal not plotted yet. The helper then
                    // creates the plot and stores it in this same table, so later changes update
                    // that plot instead of adding another.
                    mParentView.AddSignalPointsToPlotXY((XYPlot)(this.mPlotSignalColl[signal]), signal, this.mPlotSignalColl, mXYCollectionGraph);
                }
                else if (signal.GetSignalDataY() != null)      // has Y signal data
                {
                    mParentView.AddSignalPointsToPlotSimple((SimplePlot)(this.mPlotSignalColl[signal]), signal, this.mPlotSignalColl, mSimpleCollectionGraph);
                }
            }

            /// <summary>
            /// If graph scale of collection changed, the range of the graph is set again.
            /// </summary>
            internal void OnGraphScaleChanged()
            {
                if (mXYCollectionGraph != null)
                {
                    mParentView.SetGraphProperties(this.mXYCollectionGraph, this.mSignalCollection);
                }
                if (mSimpleCollectionGraph != null)
                {
                    mParentView.SetGraphProperties(this.mSimpleCollectionGraph, this.mSignalCollection);
                }
            }
        }

        #endregion

        #region --- Internal, Private ---

        #region -- UI Modification --

        /// <summary>
        /// Add single signal to UI
        /// </summary>
        /// <param name="signal">signal to add to UI</param>
        private void AddSignalToUI(SIGNAL signal)
        {
            // signal not visible in current display mode, ignore data
            if (!(signal.DISPLAYLEVEL == DISPLAYLEVEL.Standard || mDisplayMode == DISPLAYLEVEL.Advanced))
            {
                return;
            }

            if (mSignalGraphColl == null)
            {
                mSignalGraphColl = new Hashtable();
            }

            if (mCurrentSignalPanel == null)
            {
                mCurrentSignalPanel = new Panel();
                mCurrentSignalPanel.Padding = new Padding(2);

                this.Controls.Add(mCurrentSignalPanel);
                mCurrentSignalPanel.Dock = DockStyle.Fill;
                mCurrentSignalPanel.AutoScroll = true;
                mCurrentSignalPanel.BackColor = this.BackColor;
            }

            // Create graph control
            LDTGraph graph;

            if (signal.GetSignalDataXY() == null)
            {
                graph = new SimpleGraph();
            }
            else
            {
                graph = new XYGraph();
            }

            if (!graph.IsHandleCreated)
            {
                graph.CreateControl();
            }
            graph.Dock = DockStyle.Top;
            graph.Height = 255;
            graph.Caption = signal.NAME;
            graph.XAxisCaption = signal.X_LABEL;
            graph.YAxisCaption = signal.Y_LABEL;
            // Each graph here holds a single plot, and the caption already shows the signal name.
            graph.LegendVisible = false;

            graph.ApplyVisualStyle(mVisualStyle);

            mCurrentSignalPanel.Controls.Add(graph);
            // mSignalGraphColl.Count is read before the Add below, so it equals the number of
            // single-signal graphs already shown. The child index therefore fixes this graph's
            // place in the docking order among them, rather than leaving it where Controls.Add put
            // it.
            mCurrentSignalPanel.Controls.SetChildIndex(graph, mSignalGraphColl.Count);

            // The Y orientation comes from the visual style when one is set, otherwise Normal.
            if (mVisualStyle != null)
            {
                graph.YAxisOrientation = mVisualStyle.TestResult.SignalPlot.YAxisOrientation;
            }
            else
            {
                graph.YAxisOrientation = LDTGraph.LDTGraphAxisOrientation.Horizontal;
            }

            if (signal.GetSignalDataXY() != null)      // has XY signal data
            {
                XYGraph xyGraph = (XYGraph)graph;
                xyGraph.AddPlot(signal.DrawingSignalColor, signal.NAME);
                xyGraph.Plots[0].SetDataXY(signal.GetSignalDataX(), signal.GetSignalDataY());
            }
            else if (signal.GetSignalDataY() != null)      // has Y signal data
            {
                SimpleGraph simpleGraph = (SimpleGraph)graph;
                simpleGraph.AddPlot(signal.DrawingSignalColor, signal.NAME);
                if (signal.X_STARTSpecified && signal.X_STEPSpecified)
                {
                    simpleGraph.Plots[0].xStart = signal.X_START;
                    simpleGraph.Plots[0].xIncrement = signal.X_STEP;
                }
                simpleGraph.Plots[0].SetDataY(signal.GetSignalDataY());
            }

            if (signal.X_AXISLENGTH != null)       // axis length specified?
            {
                graph.SetXAxisRange(signal.X_AXISLENGTH.AXISMIN, signal.X_AXISLENGTH.AXISMAX);
                graph.XAxisScaleMode = GraphScaleMode.Fixed;     // the setXAxisRange method didn't update the axis
            }
            if (signal.Y_AXISLENGTH != null)       // axis length specified?
            {
                graph.SetYAxisRange(signal.Y_AXISLENGTH.AXISMIN, signal.Y_AXISLENGTH.AXISMAX);
                graph.YAxisScaleMode = GraphScaleMode.Fixed;     // the setYAxisRange method didn't update the axis
            }

            // Adding a signal that is already present throws. SignalChanged only calls this method
            // when the signal has no graph yet.
            mSignalGraphColl.Add(signal, graph);

            HasDataToShow = true;

            CalculateSize();

            this.Invalidate();
        }

        internal delegate XYGraph AddXYGraphToUICall(string caption, string xLabel, string yLabel);

        /// <summary>
        /// When called from another thread and the control is gone, this returns null, and the
        /// calling handler keeps a null graph.
        /// </summary>
        internal XYGraph AddXYGraphToUI(string caption, string xLabel, string yLabel)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    return (XYGraph)this.Invoke(
                        new AddXYGraphToUICall(this.AddXYGraphToUI), new object[] { caption, xLabel, yLabel });
                }
                catch (ObjectDisposedException)
                {
                    // ui is not available anymore
                }
                catch (System.InvalidOperationException)
                {
                    // ui is not available anymore
                }
                return null;
            }

            XYGraph graph = null;

            if (mCurrentSignalPanel == null)
            {
                mCurrentSignalPanel = new Panel();
                mCurrentSignalPanel.Padding = new Padding(2);

                this.Controls.Add(mCurrentSignalPanel);
                mCurrentSignalPanel.Dock = DockStyle.Fill;
                mCurrentSignalPanel.AutoScroll = true;
            }

            graph = new XYGraph();
            if (!graph.IsHandleCreated)
            {
                graph.CreateControl();
            }
            graph.Dock = DockStyle.Top;
            graph.Height = 255;
            graph.Caption = caption;
            graph.Visible = true;
            graph.XAxisCaption = xLabel;
            graph.YAxisCaption = yLabel;

            graph.ApplyVisualStyle(mVisualStyle);

            mCurrentSignalPanel.Controls.Add(graph);
            mCurrentSignalPanel.Controls.SetChildIndex(graph, mCurrentSignalPanel.Controls.Count - 1);

            if (mVisualStyle != null)
            {
                graph.YAxisOrientation = mVisualStyle.TestResult.SignalPlot.YAxisOrientation;
            }
            else
            {
                graph.YAxisOrientation = LDTGraph.LDTGraphAxisOrientation.Horizontal;
            }

            HasDataToShow = true;

            CalculateSize();

            this.Invalidate();

            return graph;
        }

        internal delegate SimpleGraph AddSimpleGraphToUICall(string caption, string xLabel, string yLabel);

        /// <summary>
        /// Same as AddXYGraphToUI: returns null when the call cannot reach the UI thread.
        /// </summary>
        internal SimpleGraph AddSimpleGraphToUI(string caption, string xLabel, string yLabel)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    return (SimpleGraph)this.Invoke(
                        new AddSimpleGraphToUICall(this.AddSimpleGraphToUI), new object[] { caption, xLabel, yLabel });
                }
                catch (ObjectDisposedException)
                {
                    // ui is not available anymore
                }
                catch (System.InvalidOperationException)
                {
                    // ui is not available anymore
                }
                return null;
            }

            SimpleGraph graph = null;

            if (mCurrentSignalPanel == null)
            {
                mCurrentSignalPanel = new Panel();
                mCurrentSignalPanel.Padding = new Padding(2);

                this.Controls.Add(mCurrentSignalPanel);
                mCurrentSignalPanel.Dock = DockStyle.Fill;
                mCurrentSignalPanel.AutoScroll = true;
            }

            graph = new SimpleGraph();
            if (!graph.IsHandleCreated)
            {
                graph.CreateControl();
            }
            graph.Dock = DockStyle.Top;
            graph.Height = 255;
            graph.Caption = caption;
            graph.Visible = true;
            graph.XAxisCaption = xLabel;
            graph.YAxisCaption = yLabel;

            graph.ApplyVisualStyle(mVisualStyle);

            mCurrentSignalPanel.Controls.Add(graph);
            mCurrentSignalPanel.Controls.SetChildIndex(graph, mCurrentSignalPanel.Controls.Count - 1);

            if (mVisualStyle != null)
            {
                graph.YAxisOrientation = mVisualStyle.TestResult.SignalPlot.YAxisOrientation;
            }
            else
            {
                graph.YAxisOrientation = LDTGraph.LDTGraphAxisOrientation.Horizontal;
            }

            HasDataToShow = true;

            CalculateSize();

            this.Invalidate();

            return graph;
        }

        private delegate void SetGraphPropertiesCall(LDTGraph graph, SIGNALCOLLECTION sigColl);

        internal void SetGraphProperties(LDTGraph graph, SIGNALCOLLECTION sigColl)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(
                        new SetGraphPropertiesCall(this.SetGraphProperties), new object[] { graph, sigColl });
                }
                catch (ObjectDisposedException)
                {
                    // ui is not available anymore
                }
                catch (System.InvalidOperationException)
                {
                    // ui is not available anymore
                }
            }
            else
            {
                // Collection graphs use the collection's axis lengths, not those of its individual
                // signals.
                if ((sigColl.X_AXISLENGTH != null))       // axis length specified?
                {
                    graph.SetXAxisRange(sigColl.X_AXISLENGTH.AXISMIN, sigColl.X_AXISLENGTH.AXISMAX);
                    graph.XAxisScaleMode = GraphScaleMode.Fixed;     // the setXAxisRange method didn't update the axis
                }
                if ((sigColl.Y_AXISLENGTH != null))       // axis length specified?
                {
                    graph.SetYAxisRange(sigColl.Y_AXISLENGTH.AXISMIN, sigColl.Y_AXISLENGTH.AXISMAX);
                    graph.YAxisScaleMode = GraphScaleMode.Fixed;     // the setYAxisRange method didn't update the axis
                }
            }
        }

        private delegate void AddSignalPointsToPlotCallSimple(SimplePlot plot, SIGNAL signal, Hashtable plotSigColl, SimpleGraph graph);

        internal void AddSignalPointsToPlotSimple(SimplePlot plot, SIGNAL signal, Hashtable plotSigColl, SimpleGraph graph)
        {
            // Support background thread
            if (this.InvokeRequired)
            {
                try
                {
                    // UI-Refresh call
                    this.Invoke(
                        new AddSignalPointsToPlotCallSimple(this.AddSignalPointsToPlotSimple),
                        new object[] { plot, signal, plotSigColl, graph });
                }
                catch (ObjectDisposedException)
                {
                    // ui is not available anymore
                }
                catch (System.InvalidOperationException)
                {
                    // ui is not available anymore
                }
            }
            else
            {
                // A null plot means the signal is not yet in plotSigColl. The new plot is
                // registered there, so the next change takes the update branch.
                if (plot == null)       // initial signal data
                {
                    #region new plot
                    plot = graph.AddPlot(signal.DrawingSignalColor, signal.NAME);

                    // Start and step are applied only when the plot is created. Later updates only
                    // replace the Y data.
                    if (signal.X_STARTSpecified && signal.X_STEPSpecified)
                    {
                        plot.xIncrement = signal.X_STEP;
                        plot.xStart = signal.X_START;
                    }
                    plot.SetDataY(signal.GetSignalDataY());

                    // add plot to plot collection hashtable
                    plotSigColl.Add(signal, plot);

                    #endregion
                }
                else            // update signal data
                {
                    #region update plot
                    // An update keeps the plot's start and step and replaces only its data.
                    plot.SetDataY(signal.GetSignalDataY());
                    #endregion
                }
            }
        }

        private delegate void AddSignalPointsToPlotCallXY(XYPlot plot, SIGNAL signal, Hashtable plotSigColl, XYGraph graph);

        internal void AddSignalPointsToPlotXY(XYPlot plot, SIGNAL signal, Hashtable plotSigColl, XYGraph graph)
        {
            // Support background thread
            if (this.InvokeRequired)
            {
                try
                {
                    // UI-Refresh call
                    this.Invoke(
                        new AddSignalPointsToPlotCallXY(this.AddSignalPointsToPlotXY),
                        new object[] { plot, signal, plotSigColl, graph });
                }
                catch (ObjectDisposedException)
                {
                    // ui is not available anymore
                }
                catch (System.InvalidOperationException)
                {
                    // ui is not available anymore
                }
            }
            else
            {
                if (plot == null)       // initial signal data
                {
                    #region new plot
                    plot = graph.AddPlot(signal.DrawingSignalColor, signal.NAME);

                    plot.SetDataXY(signal.GetSignalDataX(), signal.GetSignalDataY());

                    // add plot to plot collection hashtable
                    plotSigColl.Add(signal, plot);
                    #endregion
                }
                else            // update signal data
                {
                    #region update plot
                    // The update replaces both X and Y data of the existing plot.
                    plot.SetDataXY(signal.GetSignalDataX(), signal.GetSignalDataY());
                    #endregion
                }
            }
        }

        private void AddSignalCollectionToUI(SIGNALCOLLECTION signalColl)
        {
            GraphPlotCollectionHandler plotCollHandler = null;

            // Collections that fail the visibility rule get no handler. Later signal callbacks for
            // them are then ignored by the same check.
            if (signalColl.DISPLAYLEVEL == DISPLAYLEVEL.Standard || mDisplayMode == DISPLAYLEVEL.Advanced)
            {
                if (mSignalCollectionGraphColl == null)
                {
                    mSignalCollectionGraphColl = new Hashtable();
                }

                plotCollHandler = new GraphPlotCollectionHandler(this, signalColl);

                // add plot coll handler to collection
                mSignalCollectionGraphColl.Add(signalColl, plotCollHandler);

                // check all signals of the current collection,
                // because it is possible that such a signal was already added
                plotCollHandler.CheckSignalsOfCollection();

                // Set as soon as the collection is registered, even if none of its signals has
                // data yet and no graph was created.
                HasDataToShow = true;
            }
        }

        private void CalculateSize()
        {
            // With no graph tables at all, the control collapses to zero height.
            if (mSignalGraphColl == null && mSignalCollectionGraphColl == null)
            {
                this.Height = 0;
                return;
            }

            if (mSignalGraphColl == null)
            {
                // Every graph is 255 high, plus 10 in total. For example, 2 signal graphs and 1
                // collection gives 10 + 3 * 255 = 775. Every entry in mSignalCollectionGraphColl
                // counts, whether or not its graph has been created yet.
                this.Height = 10 + (mSignalCollectionGraphColl.Count * 255);
                return;
            }
            else if (mSignalCollectionGraphColl == null)
            {
                this.Height = 10 + (mSignalGraphColl.Count * 255);
                return;
            }
            else
            {
                this.Height = 10 + (mSignalGraphColl.Count * 255) + (mSignalCollectionGraphColl.Count * 255);
                return;
            }
        }
        #endregion

        #region -- Initialization --

        /// <summary>
        /// Initialize signal data. Sets all data back to default.
        /// </summary>
        /// <param name="testXML">TEST object from XML</param>
        /// <param name="result">RESULT object from XML</param>
        /// <param name="runMode">use 'True' for RUN-Mode and 'False' for VIEW-Mode</param>
        internal void Initialize(TEST testXML, RESULT result, bool runMode, TESTRESULT testResults)
        {
            // Reset unregisters from any previous results first, so the view never observes two
            // result sets at once.
            Reset();

            // keep references in case of application mode
            if (runMode)
            {
                this.mCurrentTestXML = testXML;
                this.mCurrentTestResults = testResults;
                if (mCurrentTestResults != null)
                {
                    // Only run mode registers as an observer and keeps references. View mode shows
                    // a finished result and gets no updates.
                    mCurrentTestResults.RegisterResultObserver(this);
                }
            }

            // reset everything
            mSignalGraphColl = null;
            mSignalCollectionGraphColl = null;

            mCurrentSignalPanel = null;

            this.Controls.Clear();

            SIGNAL[] signals = null;
            SIGNALCOLLECTION[] signalColl = null;

            // in view mode each series of signals is arranged reversed
            int increment;
            if (runMode)
            {
                #region runMode
                if (testResults != null)
                {
                    if (testResults.SIGNALS != null)
                        signals = testResults.SIGNALS.SIGNAL;

                    if (testResults.SIGNALCOLLECTIONS != null)
                        signalColl = testResults.SIGNALCOLLECTIONS.SIGNALCOLLECTION;
                }

                // Run mode keeps the array order; view mode reverses it.
                increment = 1;
                #endregion
            }
            else
            {
                #region viewMode
                if (result != null)
                {
                    signals = result.SIGNALS;
                    signalColl = result.SIGNALCOLLECTIONS;
                }

                increment = -1;
                #endregion
            }

            // show signals
            if (signals != null)
            {
                int start, stop;
                // start & stop date for the different modes
                if (runMode)
                {
                    #region runMode
                    start = 0;
                    stop = signals.Length;
                    #endregion
                }
                else
                {
                    #region viewMode
                    // View mode walks the array from the last index down to 0, with stop one past
                    // the end. With Length 3 that gives 2, 1, 0. With Length 0, start and stop are
                    // both -1, so the loop body never runs.
                    start = signals.Length - 1;
                    stop = -1;
                    #endregion
                }
                for (int count = start; count != stop; count += increment)
                {
                    SIGNAL sig = signals[count];

                    // Only view mode deserializes, and it must happen before the has-data check
                    // below. In run mode the data arrives through the observer callbacks.
                    if (!runMode)
                        sig.DeserializeSignalData();

                    if (sig.GetSignalDataXY() != null || sig.GetSignalDataY() != null)      // has signal data
                    {
                        AddSignalToUI(sig);
                    }
                }
            }

            // show signal collection
            if (signalColl != null)
            {
                int start, stop;
                // start & stop data for the different modes
                if (runMode)
                {
                    #region runMode
                    start = 0;
                    stop = signalColl.Length;
                    increment = 1;
                    #endregion
                }
                else
                {
                    #region viewMode
                    start = signalColl.Length - 1;
                    stop = -1;
                    increment = -1;
                    #endregion
                }
                for (int count = start; count != stop; count = count + increment)
                {
                    SIGNALCOLLECTION sigCol = signalColl[count];

                    // we have to prove each signal because for a defined displaylevel maybe only one signal is visible.
                    // In such a case we don't have to show the whole collection.
                    if (sigCol.SIGNALS != null)
                    {
                        // All signals of the collection are deserialized before any check.
                        // CheckSignalsOfCollection, reached through AddSignalCollectionToUI, walks
                        // every signal of the collection, and signals left undeserialized would
                        // get no plot.
                        if (!runMode)
                        {
                            foreach (SIGNAL sig in sigCol.SIGNALS)
                            {
                                sig.DeserializeSignalData();
                            }
                        }

                        foreach (SIGNAL sig in sigCol.SIGNALS)
                        {
                            if (sig.GetSignalDataXY() != null || sig.GetSignalDataY() != null)      // has signal data
                            {
                                // Hashtable.Add throws on a duplicate key, so the break ensures a
                                // collection is added only once, no matter how many of its signals
                                // have data. The whole collection is shown as soon as any one of
                                // its signals has data.
                                AddSignalCollectionToUI(sigCol);
                                break;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region ILdtVisualStyleSupport Members

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            mVisualStyle = visualStyle;

            // The style is always stored, so graphs created later use it. Existing graphs and
            // colours are restyled only for a non-null style whose back colour is not Transparent.
            if (mVisualStyle != null && mVisualStyle.TestResult.BackColor != System.Drawing.Color.Transparent)
            {
                this.BackColor = mVisualStyle.TestResult.BackColor;
                if (mCurrentSignalPanel != null)
                {
                    if (mVisualStyle.TestResult.BackColor != System.Drawing.Color.Transparent)
                    {
                        mCurrentSignalPanel.BackColor = mVisualStyle.TestResult.BackColor;
                    }

                    foreach (Control childControl in mCurrentSignalPanel.Controls)
                    {
                        // Children that are not LDTGraph are skipped.
                        LDTGraph graphControl = childControl as LDTGraph;
                        if (graphControl != null)
                        {
                            graphControl.ApplyVisualStyle(mVisualStyle);
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
