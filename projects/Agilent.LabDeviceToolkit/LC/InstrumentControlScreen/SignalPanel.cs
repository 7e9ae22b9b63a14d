/*
 * A Windows Forms control that plots live signals from one or more instrument drivers and lets the
 * user move signals between an available list and a plotted list. Templates passed to
 * RegisterSignal are cloned once per matching module by PopulateSignalList, and ActivateSignals
 * then fills the combo boxes and starts the actuals monitor on a background thread. Selecting a
 * signal either sets up a raw-data stream on its module (AddCSSignal) or only marks an
 * actuals-based signal as plotted (AddCSActual). Each DataReceived event then appends points to
 * the selected signals of the sending module. A save timer watches the total point count and
 * either raises MaxPointsReached so the host can save and trim, or trims old points itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UI.LC;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    /// <summary>
    /// The signal list is guarded by signalsLock and point lists by mPointListLock. Code that needs
    /// both always takes signalsLock first, as the data handler and the save timer do, so the two
    /// locks are never taken in opposite order.
    /// </summary>
    public class SignalPanel : UserControl
    {
        /// <summary>
        /// Templates from RegisterSignal. They are never plotted themselves: PopulateSignalList
        /// clones them per valid module, and StartActMonitor reads them to build the monitor
        /// request for each module.
        /// </summary>
        private List<CSSignal> mXmlDefinedSignals = new List<CSSignal>();

        /// <summary>
        /// This holds the channel communication
        /// </summary>
        private List<IxteVexDevDrv> mLCDrivers;

        /// <summary>
        /// Runs StartActMonitor; StopSignals waits up to one second for it before aborting it.
        /// </summary>
        private Thread startActMonitorThread = null;

        private object signalsLock = new object();
        /// <summary>
        /// Per-module clones of the templates, both selected (plotted) and unselected.
        /// PopulateSignalList replaces this list with a new instance, so references taken earlier
        /// go stale.
        /// </summary>
        private List<CSSignal> signals = new List<CSSignal>();

        /// <summary>
        /// Largest x value, in minutes, of the newest point seen on any signal. A signal selected
        /// later starts its XOffset here, so its curve begins at the current time instead of at
        /// zero.
        /// </summary>
        private double mCurrentXOffset;

        //Trace Probe
        private List<CSSignal> assignedTraceProbeSignals = new List<CSSignal>();

        //Points and Saving
        private bool mCleanUp = true;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread; the constructor sets it to 300000
        /// ms, which is five minutes.
        /// </summary>
        private System.Windows.Forms.Timer mSaveTimer;
        /// <summary>
        /// Limit on the summed raw point count of all selected signals, checked on each save-timer
        /// tick.
        /// </summary>
        private int mMaxPoints = 300000;
        /// <summary>
        /// Used both for the share of points trimmed by the timer and for the cut point in
        /// SaveOldDataToResult; the setter keeps it between 1 and 74.
        /// </summary>
        private int mSavePercentage = 25;
        /// <summary>
        /// Set when MaxPointsReached is raised. While it is set, SavePlotToResult cuts and trims
        /// the signals; SaveOldDataToResult clears it.
        /// </summary>
        private bool mTrimPoints = false;
        /// <summary>
        /// Guards every signal's point list against concurrent Add, GetRaw and TrimTo calls.
        /// </summary>
        private object mPointListLock = new object();
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox grpBoxSignalConfiguration;
        private System.Windows.Forms.CheckBox checkAutoscroll;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.ComboBox cBoxSelectSignal;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cBoxAvailableSignals;
        private Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl agiGraph;
        private System.Windows.Forms.ToolTip AvailableSignalsToolTip;
        private System.Windows.Forms.ToolTip SelectedSignalToolTip;

        /// <summary>
        /// Raised from the save timer when the point limit is exceeded. While a handler is
        /// attached, the timer no longer trims points itself, and trimming happens only through
        /// SavePlotToResult with mTrimPoints set.
        /// </summary>
        public event EventHandler MaxPointsReached;

        /// <summary>
        /// InitializeComponent must run before IniAgilentGraph, because the graph control is
        /// created there. The save timer starts at once, even before any drivers are set.
        /// </summary>
        public SignalPanel()
        {
            this.InitializeComponent();
            this.IniAgilentGraph();
            this.agiGraph.ZoomEventAgilent += new Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl.ZoomEventHandlerAgilent(this.agiGraph_ZoomEventAgilent);
            this.mSaveTimer = new System.Windows.Forms.Timer();
            // 300000 ms, so the point limit is checked every five minutes.
            this.mSaveTimer.Interval = 300000;
            this.mSaveTimer.Tick += new EventHandler(this.mSaveTimer_Tick);
            this.mSaveTimer.Start();
        }

        /// <summary>
        /// Set-once: the list is stored and DataReceived is subscribed on each driver. A second
        /// assignment throws, including after the obsolete DeviceDriver setter has created the
        /// list.
        /// </summary>
        public List<IxteVexDevDrv> DeviceDrivers
        {
            set
            {
                if (this.mLCDrivers == null)
                {
                    this.mLCDrivers = value;
                    foreach (IxteVexDevDrv driver in this.mLCDrivers)
                    {
                        driver.DataReceived += new EventHandler<ComponentDataEventArgs>(this.mLCDriver_DataReceived);
                    }
                }
                else
                {
                    throw new InvalidOperationException("DeviceDrivers already set!");
                }
            }
        }

        /// <summary>
        /// Appends a single driver, creating the list on first use. A driver already in the list is
        /// ignored, so its handler is not subscribed twice.
        /// </summary>
        [Obsolete("Please use DeviceDrivers, as we have systems consisting of multiple LCInstruments now!")]
        public IxteVexDevDrv DeviceDriver
        {
            set
            {
                if (this.mLCDrivers == null)
                {
                    this.mLCDrivers = new List<IxteVexDevDrv>();
                }
                if (!this.mLCDrivers.Contains(value))
                {
                    this.mLCDrivers.Add(value);
                    value.DataReceived += new EventHandler<ComponentDataEventArgs>(this.mLCDriver_DataReceived);
                }
            }
        }

        /// <summary>
        /// Visibility is read from the title text: an empty title counts as hidden.
        /// </summary>
        [Browsable(true)]
        public bool ShowTitle
        {
            get
            {
                return !string.IsNullOrEmpty(this.agiGraph.GraphPane.Title.Text);
            }
            set
            {
                this.agiGraph.GraphPane.Title.Text = value ? Strings.SignalPlotSignalPlotTitle : string.Empty;
            }
        }

        /// <summary>
        /// When false, Dispose leaves monitors, raw-data channels and trace probes untouched and
        /// only unsubscribes and frees resources.
        /// </summary>
        [Browsable(true)]
        public bool CleanUp
        {
            get
            {
                return this.mCleanUp;
            }
            set
            {
                this.mCleanUp = value;
            }
        }

        [Browsable(true)]
        public bool SignalConfigVisible
        {
            get
            {
                return this.grpBoxSignalConfiguration.Visible;
            }
            set
            {
                this.grpBoxSignalConfiguration.Visible = value;
            }
        }

        /// <summary>
        /// The setter moves the CheckedChanged handler from the old checkbox to the new one, so
        /// graph auto-scroll follows whichever checkbox is assigned.
        /// </summary>
        [Browsable(true)]
        public CheckBox AutoScrollSignals
        {
            get
            {
                return this.checkAutoscroll;
            }
            set
            {
                this.checkAutoscroll.CheckedChanged -= new System.EventHandler(this.cBoxAutoscroll_CheckedChanged);
                this.checkAutoscroll = value;
                this.checkAutoscroll.CheckedChanged += new System.EventHandler(this.cBoxAutoscroll_CheckedChanged);
            }
        }

        [Browsable(true)]
        public int MaxPoints
        {
            get
            {
                return this.mMaxPoints;
            }
            set
            {
                this.mMaxPoints = value;
            }
        }

        /// <summary>
        /// Values outside 1..74 are ignored without error; for example, setting 80 keeps the
        /// previous value.
        /// </summary>
        [Browsable(true)]
        public int SavePercentage
        {
            get
            {
                return this.mSavePercentage;
            }
            set
            {
                if (value > 0 && value < 75)
                {
                    this.mSavePercentage = value;
                }
            }
        }

        /// <summary>
        /// Device cleanup runs first, while the drivers are still known, then the handlers are
        /// removed from each driver. The save timer is not in components, so it is stopped and
        /// disposed here on its own.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.CleanUp)
            {
                this.StopActMonitor();
                this.StopRawData();
                this.UnassignTraceProbes();
            }
            if (this.mLCDrivers != null)
            {
                foreach (IxteVexDevDrv driver in this.mLCDrivers)
                {
                    driver.DataReceived -= new EventHandler<ComponentDataEventArgs>(this.mLCDriver_DataReceived);
                }
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            this.mSaveTimer.Stop();
            this.mSaveTimer.Dispose();
            base.Dispose(disposing);
        }

        #region Init

        /// <summary>
        /// Inizializes the Graph
        /// </summary>
        private void IniAgilentGraph()
        {
            // One font spec is shared by the axis titles and the scales.
            ZedGraph.FontSpec fs = new ZedGraph.FontSpec("System", 13, Color.Black, false, false, false);
            fs.Border.IsVisible = false;

            ZedGraph.GraphPane pane = this.agiGraph.GraphPane;
            pane.Title.Text = Strings.SignalPlotSignalPlotTitle;

            // X axis config
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.XAxis.Title.Text = Strings.AxisLabel_Time_min;
            pane.XAxis.Title.FontSpec = fs;
            pane.XAxis.Scale.FontSpec = fs;
            // The x axis starts at 0 to 5 minutes until data and auto-scroll move it.
            pane.XAxis.Scale.Min = 0;
            pane.XAxis.Scale.Max = 5;

            // Y axis config

            pane.YAxis.Scale.FormatAuto = true;
            pane.YAxis.Scale.MinAuto = true;
            pane.YAxis.Scale.MaxAuto = true;
            pane.XAxis.Scale.FontSpec = fs;
            pane.YAxis.Scale.Min = 0;
            pane.YAxis.Scale.Max = 0;
            pane.YAxis.Title.FontSpec = fs;
            pane.YAxis.Title.Text = "";

            // Legend options
            pane.Legend.IsVisible = true;
            pane.Legend.Border.InflateFactor = 2.0f;

            // This auto-fit flag causes the large fonts to be scaled to fit within the smaller graph dimensions
            pane.TitleGap = 1.2f;
            pane.BaseDimension = 0.9f;
            pane.XAxis.Title.Gap = 0.4f;
            pane.IsFontsScaled = false;

            // Removes the pane's default y axis. CreateDummyYAxisIfRequired then adds one empty
            // axis, so the pane still has an axis to draw with no curves.
            this.agiGraph.GraphPane.YAxisList.Clear();
            this.CreateDummyYAxisIfRequired();
            // Leaves a 10 percent margin around the plotted data.
            this.agiGraph.SetGracePercentage(10.0);
            this.agiGraph.AxisChange();
            this.agiGraph.Refresh();
        }

        /// <summary>
        /// Tempory fix to show graph when YAxisList is empty
        /// </summary>
        private ZedGraph.YAxis CreateDummyYAxisIfRequired()
        {
            // Returns the axis it added, or null when axes already exist. The full-zoom menu item
            // is hidden while only the empty axis is present.
            ZedGraph.YAxis returnValue = null;
            if (this.agiGraph.GraphPane.YAxisList.Count == 0)
            {
                returnValue = new ZedGraph.YAxis(String.Empty);
                this.agiGraph.GraphPane.YAxisList.Add(returnValue);
                this.agiGraph.ShowZoomFullMenuItem = false;
            }
            else
            {
                this.agiGraph.ShowZoomFullMenuItem = true;
            }

            return returnValue;
        }

        #endregion Init

        /// <summary>
        /// Keeps only the selected clones and drops unselected ones, then creates a fresh clone of
        /// each template for every module (across all drivers) it is valid for. A module and title
        /// pair that is already selected is not cloned again. For example, if "Pressure" is valid
        /// on modules A and B and A's copy is plotted, only a new B copy is added. Without drivers
        /// the list is left as it is.
        /// </summary>
        public void PopulateSignalList()
        {
            if (this.mLCDrivers == null || this.mLCDrivers.Count == 0)
            {
                return;
            }
            lock (this.signalsLock)
            {
                // A new list instance is assigned here, not filtered in place.
                this.signals = this.signals.Where(s => s.IsSelected).ToList();

                foreach (var plot in this.mXmlDefinedSignals)
                {
                    List<LC1100Module> validModules = new List<LC1100Module>();
                    foreach (IxteVexDevDrv driver in this.mLCDrivers)
                    {
                        // Modules are gathered from every driver, so one template can yield clones
                        // on modules of different instruments.
                        validModules.AddRange(driver.Modules.FindAll(retMod => plot.IsValidForModule(driver, retMod)));
                    }

                    if (validModules.Count == 0)
                    {
                        continue;
                    }

                    foreach (LC1100Module validMod in validModules)
                    {
                        // Matches by title and module among selected signals, which skips modules
                        // whose copy is already plotted.
                        List<CSSignal> invalidSignals = signals.FindAll(retPlot => retPlot.Title == plot.Title
                                                                       && (retPlot.ModuleID == validMod.ModuleUniqueIdentifier)
                                                                       && retPlot.IsSelected);

                        if (invalidSignals.Count > 0)
                        {
                            continue;
                        }

                        // Each module gets its own clone, so point list, XOffset, selection and
                        // ModuleID are kept per module.
                        CSSignal newPlot = (CSSignal)plot.Clone();
                        newPlot.ModuleID = validMod.ModuleUniqueIdentifier;
                        this.signals.Add(newPlot);
                    }

                }
            }
        }

        /// <summary>
        /// Rebuilds both combo boxes from the selection state and selects the first entry of each
        /// non-empty box.
        /// </summary>
        private void UpdateComboBoxes()
        {
            this.cBoxAvailableSignals.Items.Clear();
            this.cBoxSelectSignal.Items.Clear();

            lock (this.signalsLock)
            {
                foreach (CSSignal sig in this.signals)
                {
                    if (sig.IsSelected)
                    {
                        this.cBoxSelectSignal.Items.Add(sig);
                    }
                    else
                    {
                        this.cBoxAvailableSignals.Items.Add(sig);
                    }
                }
            }

            if (this.cBoxAvailableSignals.Items.Count > 0)
            {
                this.cBoxAvailableSignals.SelectedIndex = 0;
            }

            if (this.cBoxSelectSignal.Items.Count > 0)
            {
                this.cBoxSelectSignal.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns the first driver whose module list contains the ID, or null when none does.
        /// </summary>
        private IxteVexDevDrv GetDeviceDriverByModuleID(string moduleID)
        {
            foreach (IxteVexDevDrv differentDriver in this.mLCDrivers)
            {
                LC1100Module mod = differentDriver.Modules.Find(retMod => retMod.ModuleUniqueIdentifier == moduleID);
                if (mod != null)
                {
                    return differentDriver;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets up a raw-data stream signal on its module and plots it. It returns true at once if
        /// the signal is already selected, and false on any failed step. On failure the signal
        /// stays unselected, but commands already sent are not undone. There are two paths. Modules
        /// that report HasCU("RDSIGMON") get a position list command. Other modules get a bit mask
        /// through the "RD" channel.
        /// </summary>
        private bool AddCSSignal(CSSignal sig)
        {
            if (sig == null)
                return false;

            if (sig.IsSelected)
            {
                return true;
            }

            IxteVexDevDrv driver = this.GetDeviceDriverByModuleID(sig.ModuleID);
            if (driver == null || driver.Modules == null || driver.Modules.Count == 0)
            {
                return false;
            }

            LC1100Module mod = driver.Modules.Find(retMod => retMod.ModuleUniqueIdentifier == sig.ModuleID);

            if (mod == null)
            {
                return false;
            }

            // Stream signals already selected on the same module. When this is empty, the channel
            // still has to be opened. Otherwise the new signal joins the existing set, and the
            // start command below lists all of them.
            List<CSSignal> currentSigs = this.signals.FindAll(retSig => retSig.IsDataFromActual
                                                               && retSig.ModuleID == sig.ModuleID
                                                               && retSig.IsSelected);

            // Modules with this capability use the RDSIGMON channel and a comma-separated position
            // list instead of the bit mask path.
            if (mod.HasCU("RDSIGMON"))
            {
                //Use RDSIGMON first
                if (currentSigs.Count == 0)
                {
                    //Open channel
                    if (!this.GetDeviceDriverByModuleID(mod.ModuleUniqueIdentifier).OpenChannel(mod, "RDSIGMON"))
                    {
                        return false;
                    }
                    // The channel was opened for the first signal; the list is rebuilt empty
                    // before the new signal is added.
                    currentSigs = new List<CSSignal>();
                }
                // The trace probe is assigned before the stream is configured; its result is not
                // checked here.
                this.AssignTraceProbe(sig);

                currentSigs.Add(sig);

                if (!String.IsNullOrEmpty(sig.Instruction))
                {
                    if (!this.GetDeviceDriverByModuleID(mod.ModuleUniqueIdentifier).Send(mod, sig.Instruction).IsAcceptedCommand)
                    {
                        return false;
                    }
                }

                // Start
                string instr = "RAWD:CSIGMON:SET ";
                // Joins the positions with commas: positions 2 and 5 give "RAWD:CSIGMON:SET 2,5,"
                // before the trailing comma is removed.
                foreach (CSSignal currentSigPos in currentSigs)
                {
                    if (currentSigPos.IsDataFromActual)
                    {
                        instr += currentSigPos.Position + ",";
                    }
                }

                // Drops the last character, which is the trailing comma left by the loop.
                instr = instr.Remove(instr.Length - 1);

                // An ArgumentNullException from Send is treated as a failed command.
                try
                {
                    if (!this.GetDeviceDriverByModuleID(mod.ModuleUniqueIdentifier).Send(mod, instr).IsAcceptedCommand)
                    {
                        return false;
                    }
                }
                catch (ArgumentNullException)
                {
                    return false;
                }

                // Turns signal monitoring on after the positions are set.
                if (!this.GetDeviceDriverByModuleID(mod.ModuleUniqueIdentifier).Send(mod, "RAWD:SIGMON 1").IsAcceptedCommand)
                {
                    return false;
                }
            }
            else
            {
                //RAWDATA
                if (currentSigs.Count == 0)
                {
                    // Open channel
                    if (!this.GetDeviceDriverByModuleID(mod.ModuleUniqueIdentifier).OpenChannel(mod, "RD"))
                    {
                        return false;
                    }

                    // Reset
                    if (!this.GetDeviceDriverByModuleID(mod.ModuleUniqueIdentifier).Send(mod, "RAWD:STOP;RAWD:RSET;RAWD:STRT").IsAcceptedCommand)
                    {
                        return false;
                    }
                }

                currentSigs.Add(sig);

                if (!String.IsNullOrEmpty(sig.Instruction))
                {
                    if (!this.GetDeviceDriverByModuleID(mod.ModuleUniqueIdentifier).Send(mod, sig.Instruction).IsAcceptedCommand)
                    {
                        return false;
                    }
                }

                // Each stream signal sets the bit at its Position: positions 0 and 3 give 1 + 8 =
                // 9, so "RAWS 9" is sent. C# masks an int shift count to five bits, so positions
                // must stay below 31 to map to distinct positive bits.
                int bitMask = 0;
                foreach (CSSignal currentSigPos in currentSigs)
                {
                    if (currentSigPos.IsDataFromActual)
                    {
                        bitMask += 1 << currentSigPos.Position;
                    }
                }

                // The mask covers every selected stream signal of the module, not only the new
                // one, so adding a signal keeps the existing streams running.
                string instr = "RAWS " + bitMask;

                if (!this.GetDeviceDriverByModuleID(mod.ModuleUniqueIdentifier).Send(mod, instr).IsAcceptedCommand)
                {
                    return false;
                }

                // Start
                if (!this.GetDeviceDriverByModuleID(mod.ModuleUniqueIdentifier).Send(mod, "RAWD:STOP;RAWD:STRT").IsAcceptedCommand)
                {
                    return false;
                }
            }

            // Set Selected
            sig.IsSelected = true;

            // Starts the curve at the current time position shared by all signals.
            sig.XOffset = this.mCurrentXOffset;

            // Add curve to graph
            this.agiGraph.AddCurve(sig.Signal, sig.Title);

            // The curve is labeled by title only here; UpdateGraphSeries adds the module ID when
            // it rebuilds the pane.
            return true;
        }

        /// <summary>
        /// Selects an actuals-based signal. No device command is sent, because StartActMonitor
        /// already requests every applicable actual from each module, and the data handler simply
        /// starts adding points once IsSelected is true.
        /// </summary>
        private bool AddCSActual(CSSignal sig)
        {
            if (sig.IsSelected)
            {
                return true;
            }

            // Set Selected
            sig.IsSelected = true;

            sig.XOffset = this.mCurrentXOffset;

            // Add curve to graph
            this.agiGraph.AddCurve(sig.Signal, sig.Title);

            return true;
        }

        /// <summary>
        /// Runs on the background thread from ActivateSignals. For each module of each driver, it
        /// reads the current monitor status with "MONI:STAT?" and keeps the entries that contain
        /// "ACT:". It then appends the Instruction plus "?" of every applicable non-stream template
        /// and sends "MONI:STRT" on the "MO" channel. Failures are shown in message boxes rather
        /// than thrown.
        /// </summary>
        internal void StartActMonitor()
        {
            if (this.mLCDrivers == null || this.mLCDrivers.Count == 0)
            {
                return;
            }

            try
            {
                // {0} is filled with a semicolon-terminated list such as "ACT:A;ACT:B?;".
                string strStartCommand = @"MONI:STRT 1,""{0}""";
                // Collect all actuals monitor from all registered devices
                foreach (IxteVexDevDrv driver in this.mLCDrivers)
                {
                    try
                    {
                        foreach (LC1100Module mod in driver.Modules)
                        {
                            //Check already started Monitors
                            string alreadyStarted = "";
                            LCReplyData data = driver.Send(mod, "MONI:STAT?");

                            string reply = data.Reply;
                            // The reply is split on double quotes. Only a reply with exactly one
                            // quoted section (three parts) is parsed; otherwise nothing counts as
                            // already started.
                            string[] arrStatinfo = reply.Split(new char[] { '"' });
                            if (arrStatinfo.Length == 3)
                            {

                                // Single quotes are stripped before the comma split, so an entry
                                // like 'ACT:X' becomes ACT:X.
                                arrStatinfo[1] = arrStatinfo[1].Replace("'", "");
                                List<string> startedSignals = new List<string>(arrStatinfo[1].Split(new char[] { ',' }));
                                foreach (string startedSignal in startedSignals)
                                {
                                    if (startedSignal.Contains("ACT:"))
                                    {
                                        alreadyStarted += startedSignal + ";";
                                    }
                                }
                            }
                            foreach (CSSignal plot in this.mXmlDefinedSignals)
                            {
                                if (plot.IsDataFromActual)
                                {
                                    continue;
                                }
                                if (!plot.IsValidForModule(driver, mod))
                                {
                                    continue;
                                }
                                // Compared with the "?;" suffix, so a template already added for
                                // this module is not listed twice.
                                if (!alreadyStarted.Contains(plot.Instruction + "?;"))
                                {
                                    alreadyStarted += plot.Instruction + "?;";
                                }
                            }

                            // With nothing to monitor, no channel is opened for this module.
                            if (alreadyStarted != "")
                            {
                                try
                                {
                                    if (driver.OpenChannel(mod, "MO"))
                                    {
                                        if (!driver.Send(mod, string.Format(strStartCommand, alreadyStarted)).IsAcceptedCommand)
                                        {
                                            // Shown from the background thread that runs this
                                            // method.
                                            MessageBox.Show(string.Format(Strings.SignalPanelCouldNotStartActualsMonitor, mod.ModuleUniqueIdentifier));
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(string.Format(Strings.SignalPanelCouldNotOpenActualsMonitor, mod.ModuleUniqueIdentifier));
                                    }
                                }
                                catch (ArgumentException e)
                                {
                                    MessageBox.Show(string.Format(Strings.SignalPanelCouldNotStartActualsMonitor, e.Message));
                                }
                            }

                        }
                    }
                    catch (InstrumentInvalidException)
                    {
                        // Caught per driver, so a communication error on one driver still lets the
                        // remaining drivers start their monitors.
                        MessageBox.Show(string.Format(Strings.SignalPanelCouldNotStartActualsMonitor, Strings.SignalPanelCommunicationError));
                    }
                    catch (ArgumentNullException e)
                    {
                        // Only an ArgumentNullException whose message mentions "Channel" is
                        // reported; any other one is ignored.
                        if (e.Message.Contains("Channel"))
                        {
                            MessageBox.Show(string.Format(Strings.SignalPanelCouldNotStartActualsMonitor, Strings.SignalPanelCommunicationError));
                        }
                    }
                }
            }
            catch (InvalidAsynchronousStateException ex)
            {
                // These outer catches end the loop, so drivers after the failing one are not
                // started.
                MessageBox.Show(string.Format(Strings.SignalPanelCouldNotStartActualsMonitor, ex.Message));
            }
            catch (InvalidOperationException ex)
            {
                MessageBox.Show(string.Format(Strings.SignalPanelCouldNotStartActualsMonitor, ex.Message));
            }
        }


        /// <summary>
        /// Closes the "MO" channel on every module of every driver. One try block wraps the whole
        /// loop, so a caught exception skips all remaining modules. The listed exception types are
        /// ignored without notice.
        /// </summary>
        private void StopActMonitor()
        {
            try
            {
                if (this.mLCDrivers != null && this.mLCDrivers.Count != 0)
                {
                    // Collect all actuals monitor from all registered devices
                    foreach (IxteVexDevDrv driver in this.mLCDrivers)
                    {
                        if (driver != null && driver.Modules != null)
                        {
                            foreach (LC1100Module mod in driver.Modules)
                            {
                                // Close channel
                                driver.CloseChannel(mod, "MO");
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException)
            {
                // The instrument driver had been disposed
            }
            catch (InstrumentInvalidException)
            {
                // Communication Exception was thrown
            }
            catch (ArgumentNullException)
            {
                // Device no longer supports channel, ignore
            }
            catch (LCChannelNotFoundException)
            {
                // Channel not found, ignore.
            }
        }

        /// <summary>
        /// Ends the raw-data streams on every module. RDSIGMON-capable modules only have that
        /// channel closed. Other modules first get "RAWD:STOP;RAWD:RSET" and then have the "RD"
        /// channel closed. The reply to the stop command is not checked. As in StopActMonitor, a
        /// caught exception skips all remaining modules.
        /// </summary>
        private void StopRawData()
        {
            try
            {
                if (this.mLCDrivers != null && this.mLCDrivers.Count != 0)
                {
                    // Collect all actuals monitor from all registered devices
                    foreach (IxteVexDevDrv driver in this.mLCDrivers)
                    {
                        if (driver != null && driver.Modules != null)
                        {
                            foreach (LC1100Module mod in driver.Modules)
                            {
                                // Check if RDSIGMON is supported
                                if (mod.HasCU("RDSIGMON"))
                                {
                                    //RDSIGMON
                                    driver.CloseChannel(mod, "RDSIGMON");
                                }
                                else
                                {
                                    // Stop sending
                                    LCReplyData data = driver.Send(mod, "RAWD:STOP;RAWD:RSET");

                                    // Close channel
                                    driver.CloseChannel(mod, "RD");
                                }
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException)
            {
                // The instrument driver had been disposed
            }
            catch (InstrumentInvalidException)
            {
                // Communication Exception was thrown
            }
            catch (ArgumentNullException)
            {
                // Device no longer supports channel, ignore
            }
            catch (LCChannelNotFoundException)
            {
                // Channel not found, ignore.
            }
        }

        /// <summary>
        /// Routes the module's trace probe to the signal's Position, choosing the call by
        /// TraceProbeKind. Success is confirmed by reading the signal back and checking IsAssigned.
        /// Only confirmed signals are recorded for later unassignment. It returns true when the
        /// signal has no trace probe specification. If a name lookup finds no point, nothing is
        /// assigned and the read-back decides the result.
        /// </summary>
        private bool AssignTraceProbe(CSSignal sig)
        {
            if (!sig.XmlItem.HasTraceProbeSpezification)
            {
                return true;
            }

            // A new controller is built for each call, bound to the module's driver and ID.
            TraceProbeController traceProbeController = new TraceProbeController(this.GetDeviceDriverByModuleID(sig.ModuleID), sig.ModuleID);
            switch (sig.XmlItem.TraceProbeKind)
            {
                case Signal.TraceProbeKindType.Id:
                    traceProbeController.AssignTraceProbePointToSignal(
                        ((TraceProbePointId)sig.XmlItem.TraceProbe.Item).Id,
                        sig.Position.ToString());
                    break;
                case Signal.TraceProbeKindType.Name:
                    TraceProbePoint tracePoint = traceProbeController.FindTraceProbePointByName(((TraceProbePointName)sig.XmlItem.TraceProbe.Item).Name);
                    if (tracePoint != null)
                    {
                        traceProbeController.AssignTraceProbePointToSignal(
                            tracePoint.Id,
                            sig.Position.ToString());
                    }
                    break;
                case Signal.TraceProbeKindType.FPGAAddress:
                    TraceProbeFPGAAddress fpgaAdress = (TraceProbeFPGAAddress)sig.XmlItem.TraceProbe.Item;
                    traceProbeController.AssignFpgaAdressToSignal(
                        fpgaAdress.Address,
                        fpgaAdress.Size,
                        sig.Position.ToString());
                    break;

                case Signal.TraceProbeKindType.ADCChannel:
                    traceProbeController.AssignTraceProbePointToSignal(
                        ((TraceProbeADCChannel)sig.XmlItem.TraceProbe.Item).Channel,
                        sig.Position.ToString());
                    break;
            }

            // The read-back decides the result, so any kind not handled above also returns false
            // unless the position was already assigned.
            TraceProbeSignal foundSignal = traceProbeController.FindSignal(sig.Position.ToString());
            if (foundSignal != null && foundSignal.IsAssigned)
            {
                this.assignedTraceProbeSignals.Add(sig);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Releases the signal's trace probe position and drops it from the tracking list. It does
        /// nothing when there is no specification or no driver with modules for the signal's module
        /// ID.
        /// </summary>
        private void UnassignTraceProbe(CSSignal sig)
        {
            if (sig.XmlItem.HasTraceProbeSpezification)
            {
                IxteVexDevDrv driver = this.GetDeviceDriverByModuleID(sig.ModuleID);
                if (driver == null || driver.Modules == null || driver.Modules.Count == 0)
                {
                    return;
                }
                TraceProbeController tracePController = new TraceProbeController(this.GetDeviceDriverByModuleID(sig.ModuleID), sig.ModuleID);
                tracePController.UnassignSignal(sig.Position.ToString());
                if (this.assignedTraceProbeSignals.Contains(sig))
                {
                    this.assignedTraceProbeSignals.Remove(sig);
                }
            }
        }

        private void UnassignTraceProbes()
        {
            // Iterates over a copy, because UnassignTraceProbe removes entries from the list, and
            // changing a List<T> while enumerating it throws.
            foreach (CSSignal sig in this.assignedTraceProbeSignals.ToArray())
            {
                this.UnassignTraceProbe(sig);
            }
        }

        /// <summary>
        /// Copies one signal's points into the result under the name "moduleID:title". The lists
        /// are copied inside the point lock, so the data handler can keep adding points while the
        /// copy is written out. When xStart &gt; 0 and trimming is on, only points before the first
        /// x greater than xStart are saved, and the signal is then trimmed.
        /// </summary>
        private void SavePlotToResult(CSSignal plot, TESTRESULT result, double xStart)
        {
            string fullName = plot.ModuleID + ":" + plot.Title;
            result.SIGNALS.Add(fullName, Color.Blue);
            result.SIGNALS[fullName].X_LABEL = Strings.AxisLabel_Time_min;
            result.SIGNALS[fullName].Y_LABEL = plot.Title;
            List<double> raw, calc;
            lock (this.mPointListLock)
            {
                plot.Signal.GetRaw(out raw, out calc);
                // Copies are made before the lock is released, so later Adds cannot change what is
                // saved.
                raw = new List<double>(raw);
                calc = new List<double>(calc);
            }
            int rawCount = raw.Count;
            int removedPointsCount = 0;
            if (xStart > 0 && this.mTrimPoints)
            {
                // FindIndex gives -1 when no x exceeds xStart; the range check below then leaves
                // the lists uncut, and removedPointsCount becomes rawCount + 1.
                int index = raw.FindIndex(retVal => retVal > xStart);
                // This counts the points after the cut, not the points before it; points added
                // since the read are kept as well by TrimTo below.
                removedPointsCount = rawCount - index;
                // Example: 1000 points with the first x above xStart at index 300 saves points
                // 0..299 and gives removedPointsCount 700.
                if (index > 0 && index < raw.Count)
                {
                    raw = raw.GetRange(0, index);
                    calc = calc.GetRange(0, index);
                }
            }
            // When the two lists differ in length, no points are written, but the signal entry
            // stays in the result.
            if (raw.Count == calc.Count)
            {
                // Row 0 holds x values and row 1 holds y values, one column per point.
                double[,] points = new double[2, raw.Count];
                for (int i = 0; i < raw.Count; i++)
                {
                    points[0, i] = raw[i];
                    points[1, i] = calc[i];
                }

                result.SIGNALS[fullName].AddDataPointsXY(points);
            }
            if (this.mTrimPoints)
            {
                lock (this.mPointListLock)
                {
                    if (removedPointsCount > 0)
                    {
                        // Adds the points that arrived since the copy. With 700 removed, 1000 read
                        // and 1020 now present, TrimTo gets 700 + 1020 - 1000 = 720.
                        plot.Signal.TrimTo(removedPointsCount + plot.Signal.NumRawPoints - rawCount);
                    }
                }
            }
        }

        #region Public methods

        /// <summary>
        /// Templates must be registered before ActivateSignals; the same template added twice
        /// yields two sets of clones.
        /// </summary>
        public void RegisterSignal(CSSignal sig)
        {
            this.mXmlDefinedSignals.Add(sig);
        }

        /// <summary>
        /// The signal list is built before the combo boxes read it. The monitor thread copies the
        /// UI culture, so localized messages from that thread use the same language. As a
        /// background thread, it does not keep the process alive.
        /// </summary>
        public void ActivateSignals()
        {
            this.PopulateSignalList();
            this.UpdateComboBoxes();

            this.startActMonitorThread = new Thread(this.StartActMonitor);
            this.startActMonitorThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            this.startActMonitorThread.IsBackground = true;
            this.startActMonitorThread.Start();
        }

        /// <summary>
        /// Waits up to one second for the monitor thread and aborts it if it is still running. Any
        /// exception from Join or Abort is ignored. Then the monitor channels and raw-data streams
        /// are closed and trace probes are released, regardless of CleanUp.
        /// </summary>
        public void StopSignals()
        {
            if (this.startActMonitorThread != null)
            {
                try
                {
                    if (!this.startActMonitorThread.Join(1000))
                    {
                        this.startActMonitorThread.Abort();
                    }
                }
                catch (Exception)
                {
                    // Nothing to do
                }
            }

            this.StopActMonitor();
            this.StopRawData();
            this.UnassignTraceProbes();
        }

        #endregion

        #region Savin/Loading

        /// <summary>
        /// Returns the live list without taking signalsLock.
        /// </summary>
        public List<CSSignal> Signals
        {
            get
            {
                return this.signals;
            }
        }

        /// <summary>
        /// Returns a snapshot taken under the lock, so the caller can iterate it while data keeps
        /// arriving.
        /// </summary>
        public List<CSSignal> GetObservedPlots()
        {
            lock (this.signalsLock)
            {
                return this.signals.Where(s => s.IsSelected).ToList();
            }
        }

        public List<CSSignal> GetAvailablePlots()
        {
            lock (this.signalsLock)
            {
                return this.signals.Where(s => s.IsSelected == false).ToList();
            }
        }

        //Depricated, use method overload
        public void SetObservedPlots(List<string> titles)
        {
            // failedTitles is discarded here.
            List<string> failedTitles = null;
            SetObservedPlots(titles, out failedTitles);
        }

        /// <summary>
        /// Makes exactly the given "moduleID-title" keys the selected set. Matching unselected
        /// signals are added, and selected signals not in the list are deselected. failedTitles
        /// starts with every key and loses a key only when a signal with that key ends up selected.
        /// For example, ["M1-Pressure","M2-Flow"] with no M2 flow signal leaves failedTitles as
        /// ["M2-Flow"]. The combo boxes are not rebuilt here.
        /// </summary>
        public void SetObservedPlots(List<string> titles, out List<string> failedTitles)
        {
            lock (this.signalsLock)
            {
                //Select plots
                List<CSSignal> changedPlots = new List<CSSignal>();
                failedTitles = new List<string>();
                failedTitles.AddRange(titles.ToArray());

                foreach (string title in titles)
                {
                    foreach (CSSignal sig in this.signals)
                    {
                        // Only the first unselected match per key is taken, so each key selects at
                        // most one signal.
                        if (title == sig.ModuleID + "-" + sig.Title && !sig.IsSelected)
                        {
                            changedPlots.Add(sig);
                            break;
                        }
                    }
                }
                foreach (CSSignal changedPlot in changedPlots)
                {
                    if (changedPlot.IsDataFromActual)
                    {
                        try
                        {
                            // A false return leaves the signal unselected, and its key then stays
                            // in failedTitles.
                            this.AddCSSignal(changedPlot);
                        }
                        catch (ArgumentException)
                        {
                            // Not supporting Bitmask, ignore and wait for next call
                        }
                    }
                    else
                    {
                        this.AddCSActual(changedPlot);
                    }
                }

                //Not Selectet plots
                changedPlots = new List<CSSignal>();
                foreach (CSSignal sig in this.signals)
                {
                    if (sig.IsSelected)
                    {
                        if (!titles.Contains(sig.ModuleID + "-" + sig.Title))
                        {
                            changedPlots.Add(sig);
                        }
                        else
                        {
                            failedTitles.Remove(sig.ModuleID + "-" + sig.Title);
                        }
                    }
                }
                foreach (CSSignal changedPlot in changedPlots)
                {
                    changedPlot.IsSelected = false;
                    // A fresh point list means a later re-selection starts with an empty curve.
                    changedPlot.Signal = new Agilent.JALTERIX.GUI.ZedGraphWrapper.EnhFilteredPointList();
                    // Releases the signal's trace probe position on its module, if it has a trace
                    // probe specification.
                    this.UnassignTraceProbe(changedPlot);
                }
            }

            // Called after the lock is released; UpdateGraphSeries takes signalsLock itself.
            this.UpdateGraphSeries();
        }

        /// <summary>
        /// Rebuilds the pane from scratch: all curves and axes are cleared, and each selected
        /// signal is re-added with a "title - moduleID" label. The signal list is copied under the
        /// lock so the graph calls run without holding it.
        /// </summary>
        private void UpdateGraphSeries()
        {
            this.agiGraph.GraphPane.CurveList.Clear();
            this.agiGraph.GraphPane.YAxisList.Clear();

            IEnumerable<CSSignal> signalsCopy;

            // perform a safe copy
            lock (this.signalsLock)
            {
                signalsCopy = this.signals.ToList();
            }

            foreach (CSSignal sig in signalsCopy)
            {
                if (sig.IsSelected)
                {
                    this.agiGraph.AddCurve(sig.Signal, sig.Title + " - " + sig.ModuleID);
                }
            }

            // Adds the empty axis again when no curve created one.
            this.CreateDummyYAxisIfRequired();
            this.agiGraph.AxisChange();
            this.agiGraph.Invalidate();
            this.agiGraph.Refresh();
        }

        /// <summary>
        /// Saves every selected signal in full; passing 0 as xStart skips the cut-and-trim branch
        /// even while mTrimPoints is set.
        /// </summary>
        public void SaveDataToResult(TESTRESULT result)
        {
            lock (this.signalsLock)
            {
                foreach (CSSignal plot in this.signals)
                {
                    if (plot.IsSelected)
                    {
                        this.SavePlotToResult(plot, result, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the older part of all selected signals, using one cut point for all of them. The
        /// cut point is derived from the overall x range and mSavePercentage. Trimming happens only
        /// if MaxPointsReached set mTrimPoints.
        /// </summary>
        public void SaveOldDataToResult(TESTRESULT result)
        {
            double xStart = 0;
            bool xStartSet = false;
            double xEnd = 0;
            IEnumerable<CSSignal> signalsCopy;
            lock (this.signalsLock)
            {
                signalsCopy = this.signals.ToList();
            }
            foreach (CSSignal plot in signalsCopy)
            {
                if (plot.IsSelected)
                {
                    // The first selected signal sets the start; later ones only lower it.
                    double tempX = plot.Signal.GetRawMinX();
                    // The first selected signal sets the start; later ones only lower it.
                    if (!xStartSet || xStart > tempX)
                    {
                        xStart = tempX;
                        xStartSet = true;
                    }
                    // xEnd starts at 0, so it only grows to the largest maximum x of the selected
                    // signals.
                    double tempX2 = plot.Signal.GetRawMaxX();
                    if (xEnd < tempX2)
                    {
                        xEnd = tempX2;
                    }
                }
            }
            // Example: range 0..100 min with mSavePercentage 25 gives 0 + 100 / 100 * 30 = 30, so
            // points up to the first x above 30 min are saved. With no selected signal both ends
            // stay 0, the result is 0 and no trimming happens.
            double startPoint = xStart + (xEnd - xStart) / 100 * (this.mSavePercentage + 5);
            foreach (CSSignal plot in signalsCopy)
            {
                if (plot.IsSelected)
                {
                    this.SavePlotToResult(plot, result, startPoint);
                }
            }
            // Reset so that later saves do not trim until the next MaxPointsReached.
            this.mTrimPoints = false;
        }
        #endregion

        #region Event handler

        #region Graph

        /// <summary>
        /// Keeps the checkbox in step with the graph after a zoom; the resulting CheckedChanged
        /// writes the same value back to DoAutoScroll.
        /// </summary>
        private void agiGraph_ZoomEventAgilent(object sender, ZedGraph.ZoomState oldState, ZedGraph.ZoomState newState)
        {
            this.checkAutoscroll.Checked = this.agiGraph.DoAutoScroll;
        }

        #endregion

        #region GUI (cBoxes, checkboxes)

        /// <summary>
        /// Stream signals go through AddCSSignal and leave both boxes unchanged when it fails.
        /// Actuals-based signals are selected through AddCSActual, which always succeeds.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (this.cBoxAvailableSignals.SelectedItem == null)
            {
                return;
            }

            if (this.cBoxAvailableSignals.SelectedItem is CSSignal)
            {
                CSSignal sig = this.cBoxAvailableSignals.SelectedItem as CSSignal;
                if (sig.IsDataFromActual)
                {
                    if (!this.AddCSSignal(sig))
                    {
                        return;
                    }
                }
                else
                {
                    this.AddCSActual(sig);
                }
            }

            // The combo boxes are moved only when adding did not fail.
            this.cBoxSelectSignal.Items.Add(this.cBoxAvailableSignals.SelectedItem);
            this.cBoxAvailableSignals.Items.Remove(this.cBoxAvailableSignals.SelectedItem);

            // Selects the entry just moved, which is last in the list.
            this.cBoxSelectSignal.SelectedIndex = this.cBoxSelectSignal.Items.Count - 1;

            if (this.cBoxAvailableSignals.Items.Count > 0)
            {
                this.cBoxAvailableSignals.SelectedIndex = 0;
            }
            else
            {
                this.cBoxAvailableSignals.Text = string.Empty;
            }
        }

        /// <summary>
        /// Deselects the signal and gives it an empty point list, then rebuilds the graph. No
        /// device command is sent, and trace probes stay assigned until StopSignals or Dispose
        /// releases them.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (this.cBoxSelectSignal.SelectedItem == null)
            {
                return;
            }
            if (this.cBoxSelectSignal.SelectedItem is CSSignal)
            {
                CSSignal sig = this.cBoxSelectSignal.SelectedItem as CSSignal;
                sig.Signal = new Agilent.JALTERIX.GUI.ZedGraphWrapper.EnhFilteredPointList();
                sig.IsSelected = false;
            }
            else
            {
                return;
            }

            this.cBoxAvailableSignals.Items.Add(this.cBoxSelectSignal.SelectedItem);
            this.cBoxSelectSignal.Items.Remove(this.cBoxSelectSignal.SelectedItem);

            // Safe to index 0 because an item was just added to this box.
            this.cBoxAvailableSignals.SelectedIndex = 0;

            if (this.cBoxSelectSignal.Items.Count > 0)
            {
                this.cBoxSelectSignal.SelectedIndex = 0;
            }
            else
            {
                this.cBoxSelectSignal.Text = "";
            }

            this.UpdateGraphSeries();
        }

        #endregion

        #region LC Code of MWD

        /// <summary>
        /// Handles data received and updates graph.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void mLCDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // Only actuals and stream data carry a module ID here; any other payload leaves it
            // empty, and the event is ignored.
            string moduleID = "";
            if (e.Data is LCActualsData)
            {
                LCActualsData data = e.Data as LCActualsData;
                moduleID = data.ModuleUniqueIdentifier;
            }
            if (e.Data is LCSignalData)
            {
                LCSignalData data = e.Data as LCSignalData;
                moduleID = data.ModuleUniqueIdentifier;
            }
            if (moduleID == "")
            {
                return;
            }

            // Holds signalsLock for the whole pass, so the selection cannot change while points
            // are added.
            lock (this.signalsLock)
            {
                foreach (CSSignal plot in this.signals)
                {
                    if (!plot.IsSelected)
                    {
                        continue;
                    }

                    if (plot.ModuleID != moduleID)
                    {
                        continue;
                    }

                    if (e.Data is LCActualsData && !plot.IsDataFromActual)
                    {
                        LCActualsData data = e.Data as LCActualsData;
                        // Actuals events feed only the non-stream signals; each one reads its
                        // value by Instruction and Position and applies its Scale.
                        double val = data.GetActualDoubleParam(plot.Instruction, plot.Position);
                        lock (this.mPointListLock)
                        {
                            plot.Signal.Add(plot.XOffset, val * plot.Scale);
                        }
                        // Each actuals event advances the curve by 1/60 minute, whatever time has
                        // actually passed between events.
                        plot.XOffset += 1.0 / 60.0;
                    }
                    else if (e.Data is LCSignalData && plot.IsDataFromActual)
                    {
                        LCSignalData data = e.Data as LCSignalData;
                        // A stream packet belongs only to the signal whose Position equals its
                        // SignalID.
                        if (data.SignalID != plot.Position)
                        {
                            continue;
                        }

                        // Scale is set on the data before ScaledDataPoints is read, so the points
                        // come out already scaled.
                        data.Scale = plot.Scale;
                        // Add all points to the signal
                        foreach (double val in data.ScaledDataPoints)
                        {
                            // The lock is taken per point, so savers and the timer can interleave
                            // with a long packet.
                            lock (this.mPointListLock)
                            {
                                plot.Signal.Add(plot.XOffset, val);
                            }
                            // Each point advances x by Interval / 60000; for example, an Interval
                            // of 500 adds about 0.00833 per point.
                            plot.XOffset = plot.XOffset + (data.Interval / 60000.0);
                        }
                    }
                    else
                    {
                        continue;
                    }

                    // Get x axis position
                    lock (this.mPointListLock)
                    {
                        // mCurrentXOffset only grows: it takes the newest point's x when that is
                        // larger.
                        if (plot.Signal.NumRawPoints > 0)
                        {
                            double xval;
                            double yval;
                            plot.Signal.GetRawPointAt(plot.Signal.NumRawPoints - 1, out xval, out yval);
                            if (xval > this.mCurrentXOffset) this.mCurrentXOffset = xval;
                        }
                    }
                }
            }
        }

        #endregion

        #endregion

        #region GUI

        private void cBoxAutoscroll_CheckedChanged(object sender, EventArgs e)
        {
            // Forwards the checkbox state to the graph control.
            this.agiGraph.DoAutoScroll = this.checkAutoscroll.Checked;
        }

        private void cBoxSelectSignal_MouseHover(object sender, EventArgs e)
        {
            if (this.cBoxSelectSignal.SelectedItem != null)
            {
                CSSignal sig = this.cBoxSelectSignal.SelectedItem as CSSignal;

                // Shows the full title, which may be wider than the combo box.
                SelectedSignalToolTip.Show(sig.Title, this.cBoxSelectSignal);
            }
        }

        private void cBoxAvailableSignals_MouseHover(object sender, EventArgs e)
        {
            if (this.cBoxAvailableSignals.SelectedItem != null)
            {
                CSSignal sig = this.cBoxAvailableSignals.SelectedItem as CSSignal;

                AvailableSignalsToolTip.Show(sig.Title, this.cBoxAvailableSignals);
            }
        }

        #endregion

        #region Save & Load

        /// <summary>
        /// Sums the raw points of all selected signals. Above mMaxPoints, it either sets
        /// mTrimPoints and raises MaxPointsReached, or, with no handler attached, trims every
        /// selected signal without saving.
        /// </summary>
        private void mSaveTimer_Tick(object sender, EventArgs e)
        {
            // Get current point count
            int count = 0;

            lock (this.signalsLock)
            {
                foreach (CSSignal plot in this.signals)
                {
                    if (plot.IsSelected)
                    {
                        count += plot.Signal.NumRawPoints;
                    }
                }
            }

            // A count equal to mMaxPoints does not trigger anything; only a larger count does.
            if (count > this.mMaxPoints)
            {
                // Trigger event
                if (this.MaxPointsReached != null)
                {
                    this.mTrimPoints = true;
                    // Raised on the UI thread without holding either lock, so a handler can call
                    // SaveOldDataToResult, which takes the locks itself.
                    this.MaxPointsReached(this, new EventArgs());
                }
                else
                {
                    // delete oldest points (without saving them)
                    lock (this.signalsLock)
                    {
                        // Taken after signalsLock, the same order the data handler uses.
                        lock (this.mPointListLock)
                        {
                            foreach (CSSignal plot in this.signals)
                            {
                                if (plot.IsSelected)
                                {
                                    // Calculate number of oldest points to delete
                                    int beginDeleteIndex = (plot.Signal.NumRawPoints / 100) * this.mSavePercentage;
                                    // The argument uses integer division first: 12345 points at 25
                                    // percent gives (12345 / 100) * 25 = 123 * 25 = 3075.
                                    plot.Signal.TrimTo(beginDeleteIndex);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Builds the layout: a top-docked group box with the two combo boxes, Add and Remove
        /// buttons and the autoscroll checkbox, and the graph filling the rest. The tooltips belong
        /// to components and are disposed with it. The graph is added before the group box, so
        /// WinForms docks the group box first and the graph takes the remaining area.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignalPanel));
            this.grpBoxSignalConfiguration = new System.Windows.Forms.GroupBox();
            this.checkAutoscroll = new System.Windows.Forms.CheckBox();
            this.btnRemove = new System.Windows.Forms.Button();
            this.cBoxSelectSignal = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.cBoxAvailableSignals = new System.Windows.Forms.ComboBox();
            this.agiGraph = new Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl();
            this.AvailableSignalsToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SelectedSignalToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.grpBoxSignalConfiguration.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpBoxSignalConfiguration
            // 
            this.grpBoxSignalConfiguration.Controls.Add(this.checkAutoscroll);
            this.grpBoxSignalConfiguration.Controls.Add(this.btnRemove);
            this.grpBoxSignalConfiguration.Controls.Add(this.cBoxSelectSignal);
            this.grpBoxSignalConfiguration.Controls.Add(this.label2);
            this.grpBoxSignalConfiguration.Controls.Add(this.btnAdd);
            this.grpBoxSignalConfiguration.Controls.Add(this.label1);
            this.grpBoxSignalConfiguration.Controls.Add(this.cBoxAvailableSignals);
            this.grpBoxSignalConfiguration.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpBoxSignalConfiguration.Location = new System.Drawing.Point(0, 0);
            this.grpBoxSignalConfiguration.Name = "grpBoxSignalConfiguration";
            this.grpBoxSignalConfiguration.Size = new System.Drawing.Size(734, 72);
            this.grpBoxSignalConfiguration.TabIndex = 5;
            this.grpBoxSignalConfiguration.TabStop = false;
            this.grpBoxSignalConfiguration.Text = "Signal configuration";
            // 
            // checkAutoscroll
            // 
            this.checkAutoscroll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.checkAutoscroll.AutoSize = true;
            this.checkAutoscroll.Checked = true;
            this.checkAutoscroll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkAutoscroll.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkAutoscroll.Location = new System.Drawing.Point(656, 50);
            this.checkAutoscroll.Name = "checkAutoscroll";
            this.checkAutoscroll.Size = new System.Drawing.Size(72, 17);
            this.checkAutoscroll.TabIndex = 6;
            this.checkAutoscroll.Text = "Autoscroll";
            this.checkAutoscroll.UseVisualStyleBackColor = true;
            this.checkAutoscroll.CheckedChanged += new System.EventHandler(this.cBoxAutoscroll_CheckedChanged);
            // 
            // btnRemove
            // 
            this.btnRemove.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnRemove.Location = new System.Drawing.Point(308, 44);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(60, 23);
            this.btnRemove.TabIndex = 5;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // cBoxSelectSignal
            // 
            this.cBoxSelectSignal.DropDownWidth = 250;
            this.cBoxSelectSignal.FormattingEnabled = true;
            this.cBoxSelectSignal.Location = new System.Drawing.Point(101, 46);
            this.cBoxSelectSignal.Name = "cBoxSelectSignal";
            this.cBoxSelectSignal.Size = new System.Drawing.Size(201, 21);
            this.cBoxSelectSignal.TabIndex = 4;
            this.cBoxSelectSignal.MouseHover += new System.EventHandler(this.cBoxSelectSignal_MouseHover);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(25, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Select signal";
            // 
            // btnAdd
            // 
            this.btnAdd.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnAdd.Location = new System.Drawing.Point(308, 15);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(60, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(7, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(85, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Available signals";
            // 
            // cBoxAvailableSignals
            // 
            this.cBoxAvailableSignals.DropDownWidth = 250;
            this.cBoxAvailableSignals.FormattingEnabled = true;
            this.cBoxAvailableSignals.Location = new System.Drawing.Point(101, 16);
            this.cBoxAvailableSignals.Name = "cBoxAvailableSignals";
            this.cBoxAvailableSignals.Size = new System.Drawing.Size(201, 21);
            this.cBoxAvailableSignals.TabIndex = 0;
            this.cBoxAvailableSignals.MouseHover += new System.EventHandler(this.cBoxAvailableSignals_MouseHover);
            // 
            // agiGraph
            // 
            this.agiGraph.DoAutoScroll = true;
            this.agiGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.agiGraph.EnableAutoUpdate = true;
            this.agiGraph.InfoText = "";
            this.agiGraph.IsShowCopyMessage = false;
            this.agiGraph.LegendFontSpec = ((ZedGraph.FontSpec)(resources.GetObject("agiGraph.LegendFontSpec")));
            this.agiGraph.LegendFontSpecActiveCurve = ((ZedGraph.FontSpec)(resources.GetObject("agiGraph.LegendFontSpecActiveCurve")));
            this.agiGraph.LineWidth = 1;
            this.agiGraph.LineWidthActiveCurve = 2;
            this.agiGraph.Location = new System.Drawing.Point(0, 72);
            this.agiGraph.MouseClickSelectsActiveCurve = true;
            this.agiGraph.Name = "agiGraph";
            this.agiGraph.ScrollGrace = 0;
            this.agiGraph.ScrollMaxX = 0;
            this.agiGraph.ScrollMaxY = 0;
            this.agiGraph.ScrollMaxY2 = 0;
            this.agiGraph.ScrollMinX = 0;
            this.agiGraph.ScrollMinY = 0;
            this.agiGraph.ScrollMinY2 = 0;
            this.agiGraph.ShowAutoScaleMenuItem = true;
            this.agiGraph.ShowExportCSVMenuItem = true;
            this.agiGraph.ShowYAxisReductionMenuItem = true;
            this.agiGraph.ShowZoomFullMenuItem = true;
            this.agiGraph.Size = new System.Drawing.Size(734, 398);
            this.agiGraph.TabIndex = 4;
            this.agiGraph.YAutoScaleMode = Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl.YAxisScaleMode.AutoScaleFull;
            // 
            // SignalPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.agiGraph);
            this.Controls.Add(this.grpBoxSignalConfiguration);
            this.Name = "SignalPanel";
            this.Size = new System.Drawing.Size(734, 470);
            this.grpBoxSignalConfiguration.ResumeLayout(false);
            this.grpBoxSignalConfiguration.PerformLayout();
            this.ResumeLayout(false);

        }

        public string LCResources
        {
            get; set;
        }
    }
}
