/*
 * Plots live data that a set of device drivers push in, and lets the user choose which per-module
 * signals to watch. Callers register signal templates, then call ActivateSignals. That clones each
 * template for every module it suits and starts the actuals monitor on a background thread.
 * Selecting a raw signal sends channel and acquisition commands to its module's driver and adds a
 * curve. Each DataReceived event appends points to the matching selected signals under
 * mPointListLock, and saving and timer trimming take the same lock. A five-minute timer either
 * raises MaxPointsReached so the host can save and trim, or trims the point lists itself.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Globalization;
using System.Threading;
using ZedGraph;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.JALTERIX.GUI.ZedGraphWrapper;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.Xml;

using TESTRESULT = Agilent.LabDeviceToolkit.Xml.TESTRESULT;
using Strings = Agilent.LabDeviceToolkit.LC.Strings;

namespace Agilent.LabDeviceToolkit.UI.LC
{
    using Strings = Agilent.LabDeviceToolkit.LC.Strings;

    /// <summary>
    /// This class represents a panel in our application, which
    /// is able to display signals acquired from a loaded region.
    /// </summary>
    public class SignalPanel : UserControl
    {
        /// <summary>
        /// Drivers whose DataReceived events feed the plots. Each one is subscribed when it is
        /// added and unsubscribed in Dispose.
        /// </summary>
        private List<IxteVexDevDrv> mLCDrivers;
        /// <summary>
        /// Runs StartActMonitor. StopSignals waits up to one second for it before aborting it.
        /// </summary>
        private Thread startActMonitorThread;

        /// <summary>
        /// Largest X value, in minutes, reached by any selected signal. A newly selected signal
        /// starts at this X so its curve lines up in time with the curves already running.
        /// </summary>
        private double mCurrentXOffset = 0;
        /// <summary>
        /// Templates added by RegisterSignal. They are never plotted themselves; PopulateSignalList
        /// clones them once per module they are valid for.
        /// </summary>
        private List<CSSignal> mXmlDefinedSignals = new List<CSSignal>();
        /// <summary>
        /// Per-module clones, both selected and unselected. The combo boxes, the graph and the data
        /// handler all read this list.
        /// </summary>
        private List<CSSignal> signals = new List<CSSignal>();
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and checks the total point count.
        /// </summary>
        private System.Windows.Forms.Timer mSaveTimer;
        private bool mCleanUp = true;
        /// <summary>
        /// Limit on the summed raw point count of all selected signals, checked on each timer tick.
        /// </summary>
        private int mMaxPoints = 300000;
        /// <summary>
        /// Share used both when the timer trims lists and when SaveOldDataToResult places its cut
        /// point. The setter keeps it within 1 to 74.
        /// </summary>
        private int mSavePercentage = 25;

        //If we store the data for a max run time (1h e.g.) we need to remove the points which are 
        //not within the valid range (the remaining ones)
        private bool mTrimPoints = false;
        /// <summary>
        /// Guards the point lists of the signals. The data handler, SavePlotToResult and the timer
        /// read, add or trim points under it.
        /// </summary>
        private object mPointListLock = new object();
        
        public SignalPanel()
        {
            // The controls must exist before IniAgilentGraph configures agiGraph's pane.
            InitializeComponent();
            IniAgilentGraph();
            agiGraph.ZoomEventAgilent += new AgilentGraphControl.ZoomEventHandlerAgilent(agiGraph_ZoomEventAgilent);
            mSaveTimer = new System.Windows.Forms.Timer();
            // 3 * 100000 ms is 300000 ms, which is five minutes between point-count checks.
            mSaveTimer.Interval = 3 * 100000; //5 Min
            mSaveTimer.Tick += new EventHandler(mSaveTimer_Tick);
            mSaveTimer.Start();
        }
        /// <summary>
        /// Setter Method, which allows the settings of the devices, which will be monitored
        /// </summary>
        public List<IxteVexDevDrv> DeviceDrivers
        {
            set
            {
                // The list can be set only once. Once the obsolete DeviceDriver setter has created
                // the list, this setter throws as well.
                if(mLCDrivers == null)
                {
                    mLCDrivers = value;
                    foreach (IxteVexDevDrv lcDevDrv in mLCDrivers)
                    {
                        lcDevDrv.DataReceived += new EventHandler<ComponentDataEventArgs>(mLCDriver_DataReceived);
                    }
                }
                else 
                {
                    throw new System.InvalidOperationException("DeviceDrivers already set!");
                }
            }
        }

        /// <summary>
        /// Please use DeviceDrivers.
        /// </summary>
        [Obsolete("Please use DeviceDrivers, as we have systems consisting of multiple LCInstruments now!")]
        public IxteVexDevDrv DeviceDriver
        {
            set
            {
                // This setter may be called many times. The Contains check keeps the same driver
                // from being added and subscribed twice.
                if (mLCDrivers == null)
                    mLCDrivers = new List<IxteVexDevDrv>();
                if (!mLCDrivers.Contains(value))
                {
                    mLCDrivers.Add(value);
                    value.DataReceived += new EventHandler<ComponentDataEventArgs>(mLCDriver_DataReceived);
                }
            }
        }

        /// <summary>
        /// This setting determines if signals panel title will be visible. Default is true.
        /// </summary>
        [Browsable(true)]
        public bool ShowTitle
        {
            get
            {
                // Reports true whenever the title text is not empty, whatever set it.
                return (string.IsNullOrEmpty(agiGraph.GraphPane.Title.Text)) ? false : true;
            }
            set
            {
                if (value)
                {
                    agiGraph.GraphPane.Title.Text = Strings.SignalPlotSignalPlotTitle;
                }
                else
                {
                    agiGraph.GraphPane.Title.Text = "";
                }
            }
        }
        /// <summary>
        /// This setting lets the user decide if the device drivers should be cleaned up within the Dispose call. Default if true.
        /// </summary>
        [Browsable(true)]
        public bool CleanUp
        {
            get { return mCleanUp; }
            set { mCleanUp = value; }
        }
        /// <summary>
        /// This setting determines the visibility of the signal configuration panel.
        /// </summary>
        [Browsable(true)]
        public bool SignalConfigVisible
        {
            get { return grpBoxSignalConfiguration.Visible; }
            set { grpBoxSignalConfiguration.Visible = value; }
        }
        /// <summary>
        /// This setting lets the user decide if autodscrolling should be enabled. Default is true.
        /// </summary>
        [Browsable(true)]
        public CheckBox AutoScrollSignals
        {
            get
            {
                return checkAutoscroll;
            }
            set
            {
                // The handler moves to the new checkbox, so only the checkbox set last drives
                // autoscrolling.
                checkAutoscroll.CheckedChanged -= new EventHandler(cBoxAutoscroll_CheckedChanged);
                checkAutoscroll = value;
                checkAutoscroll.CheckedChanged += new EventHandler(cBoxAutoscroll_CheckedChanged);
            }
        }

        [Browsable(true)]
        public int MaxPoints
        {
            // No range check here. The timer compares this value with the summed point counts of
            // the selected signals.
            get { return mMaxPoints; }
            set { mMaxPoints = value;}
        }

        [Browsable(true)]
        public int SavePercentage
        {
            get { return mSavePercentage; }
            set {
                // A value outside 1 to 74 is ignored silently, and the previous percentage stays.
                if (value > 0 && value < 75)
                {
                    mSavePercentage = value;
                } 
            }
        }

        protected override void Dispose(bool disposing)
        {
            // With CleanUp false the device channels are left open, but the event handlers below
            // are still removed.
            if(CleanUp)
            {
                StopActMonitor();
                StopRawData();
            }
            if (mLCDrivers != null)
            {
                foreach (IxteVexDevDrv lcDevDrv in mLCDrivers)
                {
                    // Removing works with a new delegate because delegates compare equal when
                    // their target and method match.
                    lcDevDrv.DataReceived -= new EventHandler<ComponentDataEventArgs>(mLCDriver_DataReceived);
                }
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The timer is stopped and disposed whether or not disposing is true.
            mSaveTimer.Stop();
            mSaveTimer.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Set Device Agi Graph to our Values
        /// </summary>
        private void IniAgilentGraph()
        {
            // One font serves both axis titles and scale labels. Font scaling is turned off below,
            // so it keeps size 13.
            FontSpec font = new FontSpec("System", 13, Color.Black, false, false, false);
            //Title Display
            font.Border.IsVisible = false;

            GraphPane MyPane = agiGraph.GraphPane;
            //Title of the Graph
            MyPane.Title.Text = Strings.SignalPlotSignalPlotTitle;

            MyPane.XAxis.MajorGrid.IsVisible = true;
            MyPane.XAxis.Title.Text = Strings.AxisLabel_Time_min;
            MyPane.XAxis.Title.FontSpec = font;
            MyPane.XAxis.Scale.FontSpec = font;
            // The X axis starts at 0 to 5 minutes. The Y range is left to auto scaling, which
            // takes over once curves exist.
            MyPane.XAxis.Scale.Min = 0;
            MyPane.XAxis.Scale.Max = 5;

            MyPane.YAxis.Scale.FormatAuto = true;
            MyPane.YAxis.Scale.MinAuto = true;
            MyPane.YAxis.Scale.MaxAuto = true;

            MyPane.XAxis.Scale.FontSpec = font;
            MyPane.YAxis.Scale.Min = 0;
            MyPane.YAxis.Scale.Max = 0;

            MyPane.YAxis.Title.FontSpec = font;
            MyPane.YAxis.Title.Text = "";

            MyPane.Legend.IsVisible = true;
            MyPane.Legend.Border.InflateFactor = 2;


            MyPane.TitleGap = 1.2f;
            MyPane.BaseDimension = 0.9f;
            MyPane.XAxis.Title.Gap = 0.4f;
            MyPane.IsFontsScaled = false;

            agiGraph.GraphPane.YAxisList.Clear(); //Otherwise considered as "not in sync" due to hardcoded dummyAxis choice below
            CreateDummyYAxisIfRequired();
            // Grace percentage, axis change and refresh come after the dummy axis is added, so the
            // empty graph draws with one blank Y axis.
            agiGraph.SetGracePercentage(10.0);
            agiGraph.AxisChange();
            agiGraph.Refresh();
        }

        /// <summary>
        /// Adds a scale-less Y axis only when none exists, and returns it; otherwise it returns
        /// null. The "zoom full" menu item is shown only when real axes exist.
        /// </summary>
        private YAxis CreateDummyYAxisIfRequired()
        {
            YAxis dummyAxis = null;
            if(agiGraph.GraphPane.YAxisList.Count == 0)
            {
                dummyAxis = new YAxis(""); //In order not to show any Y Axis without plot we just add a dummy Axis with no scale
                agiGraph.GraphPane.YAxisList.Add(dummyAxis);
                agiGraph.ShowZoomFullMenuItem = false;
            }
            else
            {
                agiGraph.ShowZoomFullMenuItem = true;
            }
            return dummyAxis;
        }

        /// <summary>
        /// Used by e.g. DeviceMainPage. PopulateSignallist adds "instantiated" CSSignals to "signals".
        /// Different devices in a "DeviceSystem" can be of the same class but have different serial numbers.
        /// Some signals are exclusively for a specific class of device, while other signals are for all devices
        /// Therefore, the list of valid signals depends on combination of classes selected: modules
        /// </summary>
        public void PopulateSignalList()
        {
            // Without drivers there are no modules to match templates against, so the list is left
            // as it is.
            if (mLCDrivers == null || mLCDrivers.Count == 0)
                return;
            // Unselected clones are dropped and rebuilt. Selected clones are kept so that their
            // accumulated points and curves survive.
            List<CSSignal> removeSignals = new List<CSSignal>();
            //First of all we should remove signals that are not plotted for now
            foreach (CSSignal sig in signals)
            {
                if (!sig.IsSelected)
                    removeSignals.Add(sig);
            }

            foreach (CSSignal sig in removeSignals)
            {
                signals.Remove(sig);
            }
            // Modules are gathered from every driver. A template valid for two modules on
            // different drivers yields two clones.
            foreach (CSPlotBase plot in mXmlDefinedSignals)
            {
                List<LC1100Module> modules = new List<LC1100Module>();
                foreach (IxteVexDevDrv driver in mLCDrivers)
                {
                    modules.AddRange(driver.Modules.FindAll(delegate(LC1100Module retMod) { return plot.IsValidForModule(retMod); }));
                }
                if (modules.Count == 0)
                    continue;
                foreach (LC1100Module validMod in modules)
                {
                    List<CSSignal> plots = signals.FindAll(delegate(CSSignal retPlot)
                    {
                        return retPlot.Title == plot.Title &&
                               retPlot.ModuleID == validMod.ModuleUniqueIdentifier &&
                               retPlot.IsSelected;
                    });
                    // Example: template "Pressure" is valid for modules A and B, and A's clone is
                    // currently selected. A keeps that clone and B gets a fresh one.
                    if (plots.Count > 0) // Plot was selected; hence, same reference addeded twice.  This fixes KCQ : AGINE00020305
                        continue;
                    CSSignal sig = (CSSignal)plot.Clone();
                    // The clone is tied to one module. Its ModuleID is how incoming data and
                    // device commands find it later.
                    sig.ModuleID = validMod.ModuleUniqueIdentifier;
                    signals.Add(sig);
                }
                
            }
            
        }
       
        private void UpdateComboBoxes()
        {
            // Both boxes are refilled from signals: selected ones go to cBoxSelectSignal, the rest
            // to cBoxAvailableSignals. The first entry of each is preselected.
            cBoxAvailableSignals.Items.Clear();
            cBoxSelectSignal.Items.Clear();
            foreach (CSSignal sig in signals)
            {
                if (sig.IsSelected)
                    cBoxSelectSignal.Items.Add(sig);
                else
                    cBoxAvailableSignals.Items.Add(sig);
            }
            if (cBoxAvailableSignals.Items.Count > 0)
                cBoxAvailableSignals.SelectedIndex = 0;
            if (cBoxSelectSignal.Items.Count > 0)
                cBoxSelectSignal.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns the first driver that has a module with this ID, or null when no driver has one.
        /// </summary>
        private IxteVexDevDrv GetDeviceDriverByModuleID(string moduleID)
        {
            foreach (IxteVexDevDrv driver in mLCDrivers)
            {
                if (driver.Modules.Find(delegate(LC1100Module retMod) { return retMod.ModuleUniqueIdentifier == moduleID; }) != null)
                    return driver;
            }
            return null;
        }

        private bool AddCSSignal(CSSignal sig)
        {
            // A signal that is already selected needs no device commands; it reports success.
            if (sig.IsSelected.Equals(true))
                return true;
            LC1100Module retModule = GetDeviceDriverByModuleID(sig.ModuleID).Modules.Find(delegate(LC1100Module retMod) { return retMod.ModuleUniqueIdentifier == sig.ModuleID; });

            if (retModule == null)
                return false;
            // Other raw signals of the same module that are already selected. Their positions must
            // be resent together with the new one, because each command replaces the module's
            // whole signal set.
            List<CSSignal> retSignals = signals.FindAll(delegate(CSSignal retSig) { return retSig.IsSignal && retSig.ModuleID == sig.ModuleID && retSig.IsSelected; });

            // Modules with an RDSIGMON unit get a position list over that channel. The others use
            // the RD channel and a bit mask.
            if (retModule.HasCU("RDSIGMON"))
            {
                // The channel is opened only for the first raw signal of a module; later signals
                // reuse it.
                if (retSignals.Count == 0)
                {
                    if (!GetDeviceDriverByModuleID(retModule.ModuleUniqueIdentifier).OpenChannel(retModule, "RDSIGMON"))
                        return false;
                    retSignals = new List<CSSignal>();
                }
                retSignals.Add(sig);

                if (!string.IsNullOrEmpty(sig.Instruction))
                {
                    if (!GetDeviceDriverByModuleID(retModule.ModuleUniqueIdentifier).Send(retModule, sig.Instruction).IsAcceptedCommand)
                        return false;
                }

                // Example: selected positions 2 and 5 produce "RAWD:CSIGMON:SET 2,5".
                string command = "RAWD:CSIGMON:SET ";
                foreach (CSSignal sSig in retSignals)
                {
                    if (sSig.IsSignal)
                    {
                        command += sSig.Position.ToString() + ",";

                    }
                }
                // Both callers pass only signals whose IsSignal is true, so at least one position
                // is appended and a trailing comma is there to drop.
                command = command.Remove(command.Length - 1);
                try
                {
                    if (!GetDeviceDriverByModuleID(retModule.ModuleUniqueIdentifier).Send(retModule, command).IsAcceptedCommand)
                        return false;
                }
                catch (ArgumentNullException)
                {
                    return false;
                }
                if (!GetDeviceDriverByModuleID(retModule.ModuleUniqueIdentifier).Send(retModule, "RAWD:SIGMON 1").IsAcceptedCommand)
                {
                    return false;
                }

            }
            else
            {
                // The first raw signal on an RD module opens the channel and stops, resets and
                // starts raw acquisition before any mask is sent.
                if (retSignals.Count == 0)
                {
                    if (!GetDeviceDriverByModuleID(retModule.ModuleUniqueIdentifier).OpenChannel(retModule, "RD"))
                        return false;
                    if (!GetDeviceDriverByModuleID(retModule.ModuleUniqueIdentifier).Send(retModule, "RAWD:STOP;RAWD:RSET;RAWD:STRT").IsAcceptedCommand)
                    {
                        return false;
                    }
                }

                retSignals.Add(sig);


                if (!string.IsNullOrEmpty(sig.Instruction))
                {
                    if (!GetDeviceDriverByModuleID(retModule.ModuleUniqueIdentifier).Send(retModule, sig.Instruction).IsAcceptedCommand)
                        return false;
                }


                // Each position sets one bit. Example: positions 0 and 3 give 1 + 8 = 9, so "RAWS
                // 9" is sent.
                int retVal = 0;
                foreach (CSSignal sSig in retSignals)
                {
                    if (sSig.IsSignal)
                    {
                        retVal += (1 << sSig.Position);
                    }
                }
                string result = "RAWS " + retVal.ToString();
                if (!GetDeviceDriverByModuleID(retModule.ModuleUniqueIdentifier).Send(retModule, result).IsAcceptedCommand)
                {
                    return false;
                }

                // Acquisition is restarted so the module applies the new mask.
                if (!GetDeviceDriverByModuleID(retModule.ModuleUniqueIdentifier).Send(retModule, "RAWD:STOP;RAWD:STRT").IsAcceptedCommand)
                {
                    return false;
                }
            }


            // The signal is marked selected and plotted only after every device command was
            // accepted. An early false return leaves it unselected.
            sig.IsSelected = true;
            sig.XOffset = mCurrentXOffset;
            // Here the curve label is the title alone. UpdateGraphSeries later rebuilds curves
            // labelled with title and module.
            agiGraph.AddCurve(sig.Signal, sig.Title);
            return true;
        }

        /// <summary>
        /// Actuals need no device command, because StartActMonitor already asked every module for
        /// all valid actual templates. Only the curve is added.
        /// </summary>
        private bool AddCSActual(CSSignal sig)
        {
            if (sig.IsSelected.Equals(true))
                return true;
            sig.IsSelected = true;
            sig.XOffset = mCurrentXOffset;
            agiGraph.AddCurve(sig.Signal, sig.Title);
            return true;
        }

        internal void StartActMonitor()
        {
            if (mLCDrivers == null || mLCDrivers.Count == 0)
                return;
            try
            {
                // The {0} placeholder receives the semicolon-separated query list built for each
                // module.
                String monStr = "MONI:STRT 1,\"{0}\"";

                foreach (IxteVexDevDrv LCDrv in mLCDrivers)
                {
                    foreach (LC1100Module module in LCDrv.Modules)
                    {
                        String payload = "";
                        // Asks the module which monitors it already runs, so those ACT: entries
                        // stay in the restart command.
                        LCReplyData replyData = LCDrv.Send(module, "MONI:STAT?");
                        string monStatData = replyData.Reply;

                        //Activate internally started 
                        string[] monitor = monStatData.Split('"');
                        // Only a reply with exactly one quoted section is parsed. Example:
                        // 1,"'ACT:X','ACT:Y'" splits into three parts; the quotes are stripped,
                        // giving "ACT:X;ACT:Y;".
                        if (monitor.Length == 3)
                        {
                            monitor[1] = monitor[1].Replace("'", "");
                            List<string> monitorIDs = new List<string>(monitor[1].Split(','));
                            foreach (string str in monitorIDs)
                            {
                                if (str.Contains("ACT:"))
                                {
                                    payload += str + ";";
                                }
                            }
                        }
                        foreach (CSSignal sig in mXmlDefinedSignals)
                        {
                            // Raw signals are skipped; they travel over the raw-data channels set
                            // up in AddCSSignal.
                            if (sig.IsSignal)
                                continue;
                            if (sig.IsValidForModule(module))
                            {
                                // The substring check keeps an instruction from being queued twice
                                // when several templates share it.
                                if (!payload.Contains(sig.Instruction + "?;"))
                                    payload += sig.Instruction + "?;";
                            }
                        }
                        // A module with nothing to monitor gets no MO channel at all.
                        if (payload != "")
                        {
                            try
                            {
                                if (LCDrv.OpenChannel(module, "MO"))
                                {
                                    if (!LCDrv.Send(module, String.Format(monStr, payload)).IsAcceptedCommand)
                                    {
                                        MessageBox.Show(String.Format(Strings.SignalPanelCouldNotStartActualsMonitor, module.ModuleUniqueIdentifier));
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(String.Format(Strings.SignalPanelCouldNotOpenActualsMonitor, module.ModuleUniqueIdentifier));
                                }
                            }
                            catch (ArgumentException ai)
                            {
                                MessageBox.Show(String.Format(Strings.SignalPanelCouldNotStartActualsMonitor, ai.Message));
                            }
                                
                        }
                    }
                }
            }
            catch (InvalidAsynchronousStateException ai)
            {
                MessageBox.Show(String.Format(Strings.SignalPanelCouldNotStartActualsMonitor, ai.Message));
            }
            catch (System.InvalidOperationException ai)
            {
                MessageBox.Show(String.Format(Strings.SignalPanelCouldNotStartActualsMonitor, ai.Message));
            }
        }
        /// <summary>
        /// Closes the MO channel on every module of every driver. Null and invalid-instrument
        /// exceptions are swallowed so that disposal can finish.
        /// </summary>
        private void StopActMonitor()
        {
            try
            {
                if (mLCDrivers == null || mLCDrivers.Count == 0)
                    return;

                foreach (IxteVexDevDrv LCDrv in mLCDrivers)
                {
                    // Null drivers or module lists are skipped rather than ending the loop.
                    if ((LCDrv == null) || (LCDrv.Modules == null))
                        continue;
                    foreach (LC1100Module module in LCDrv.Modules)
                    {
                        LCDrv.CloseChannel(module, "MO");
                    }
                }
            }
            catch (NullReferenceException) { }
            catch (InstrumentInvalidException) { }
        }
        private void StopRawData()
        {
            try
            {
                if (mLCDrivers == null || mLCDrivers.Count == 0)
                    return;

                foreach (IxteVexDevDrv LCDrv in mLCDrivers)
                {
                    if ((LCDrv == null) || (LCDrv.Modules == null))
                        continue;

                    foreach (LC1100Module module in LCDrv.Modules)
                    {
                        // Each module is shut down the way AddCSSignal opened it: by closing
                        // RDSIGMON, or by stopping and resetting raw data and then closing RD.
                        if (module.HasCU("RDSIGMON"))
                        {
                            LCDrv.CloseChannel(module, "RDSIGMON");
                        }
                        else
                        {
                            LCReplyData replyData = LCDrv.Send(module, "RAWD:STOP;RAWD:RSET");
                            LCDrv.CloseChannel(module, "RD");
                           
                        }
                    }
                }
            }
            catch (NullReferenceException) { }
            catch (InstrumentInvalidException) { }
        }

        private void SavePlotToResult(CSSignal plot, TESTRESULT result, double xStart)
        {
            // The key "moduleID:title" keeps same-titled signals from different modules apart in
            // the result.
            string plotID = plot.ModuleID + ":" + plot.Title;
            result.SIGNALS.Add(plotID, Color.Blue);
            result.SIGNALS[plotID].X_LABEL = Strings.AxisLabel_Time_min;
            result.SIGNALS[plotID].Y_LABEL = plot.Title;

            List<double> xVals,yVals;
            // Copying under the lock gives a snapshot, so points arriving during the export do not
            // shift indexes or lengths.
            lock (mPointListLock)
            {
                plot.Signal.GetRaw(out xVals, out yVals);
                xVals = new List<double>(xVals);
                yVals = new List<double>(yVals);
            }
            int rawCount = xVals.Count;
            
            int shrink = 0;
            //Only if xStart is greater than zero and only when we need to "Trim" yet - don't do this anymore after the first save.
            if (xStart > 0 && mTrimPoints)
            {
                // idx is the first point with X above xStart; only points before it are exported.
                // Example: rawCount 1000 and idx 300 export 300 points and give shrink 700.
                int idx = xVals.FindIndex(retVal => retVal > xStart);

                // shrink is how many trailing points of the rawCount read stay in the live list.
                // It is computed even when idx is 0 or -1; points added since are kept as well.
                shrink = rawCount - idx; //  NumRawPoints - idx;
                if (idx > 0 && idx < xVals.Count)
                {
                    xVals = xVals.GetRange(0, idx);
                    yVals = yVals.GetRange(0, idx);
                }
            }
            
            // The data is written only when both lists are equal in length. Otherwise the signal
            // entry stays empty.
            if (xVals.Count == yVals.Count)
            {
                double[,] vals = new double[2, xVals.Count];
                for (int x = 0; x < xVals.Count; x++)
                {
                    vals[0, x] = xVals[x];
                    vals[1, x] = yVals[x];
                }
                result.SIGNALS[plotID].AddDataPointsXY(vals);
            }
            if(mTrimPoints)
            {
                lock (mPointListLock)
                {
                    if (shrink > 0)
                    {
                        // Continuing the example: if 50 points arrived meanwhile, NumRawPoints is
                        // 1050 and TrimTo gets 700 + 1050 - 1000 = 750, the unsaved points plus
                        // the new ones.
                        plot.Signal.TrimTo(shrink + plot.Signal.NumRawPoints - rawCount);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a signal of the list of signals, which can be displayed and monitored by this signal panel
        /// </summary>
        /// <param name="sig"></param>
        public void RegisterSignal(CSSignal sig)
        {
            mXmlDefinedSignals.Add(sig);
        }
        /// <summary>
        /// Must be called after Signals have been registered and before real-time data should be displayed.
        /// </summary>
        public void ActivateSignals()
        {
            // Needs DeviceDrivers and the registered templates in place; with no drivers the list
            // and boxes are left as they were.
            PopulateSignalList();
            UpdateComboBoxes();
            startActMonitorThread = new Thread(StartActMonitor);
            // The thread takes the UI culture so the localized message texts it shows match the
            // rest of the interface.
            startActMonitorThread.CurrentUICulture = CultureInfo.CurrentUICulture;
            startActMonitorThread.IsBackground = true;
            startActMonitorThread.Start();
        }
        /// <summary>
        /// Stops all currently active signal monitoring 
        /// </summary>
        public void StopSignals()
        {
            if (startActMonitorThread != null)
            {
                try
                {
                    // Waits up to one second for StartActMonitor to finish, then aborts it. Any
                    // exception from joining or aborting is ignored.
                    if (!startActMonitorThread.Join(1000))
                    {
                        startActMonitorThread.Abort();
                    }
                }
                catch (Exception) { }
            }
            // Channels are closed after the monitor thread stops, so it cannot reopen MO
            // afterwards.
            StopActMonitor();
            StopRawData();
        }
        

        #region Public Parameters

        /// <summary>
        /// All available signals as list. Selected and deselected signals included.
        /// </summary>
        public List<CSSignal> Signals
        {
            // Returns the live list itself, not a copy, so callers see and can change the panel's
            // own signals.
            get { return signals; }
        }
        /// <summary>
        /// Retrieve a List of all CSSignals marked as selected.
        /// </summary>
        /// <returns> A List of CSModuleSignals setting.</returns>
        public List<CSPlotBase> GetObservedPlots()
        {
            // Holds only the clones whose IsSelected is true, in the order of the signals list.
            List<CSPlotBase> selectedSignals = new List<CSPlotBase>();

            foreach (CSSignal s in signals)
            {
                if (s.IsSelected)
                    selectedSignals.Add(s);
            }

            return selectedSignals;
        }

        /// <summary>
        /// Retrieve a List of all CSSignals not selected.
        /// </summary>
        /// <returns> A List of CSModuleSignals setting.</returns>
        public List<CSPlotBase> GetAvailablePlots()
        {
            // The opposite of GetObservedPlots: clones whose IsSelected is false.
            List<CSPlotBase> list = new List<CSPlotBase>();

            foreach (CSSignal s in signals)
            {
                if (!s.IsSelected)
                    list.Add(s);
            }

            return list;
        }

        /// <summary>
        /// Sets the signals to be observed.
        /// </summary>
        /// <param name="titles">
        /// List of strings, each of which is a signal title, e.g. "Pump Module - Pressure 1" <br/>
        /// NOTE: To get the correct/available signal titles, first create a list using "GetAvailablePlots()" method.
        /// </param>
        public void SetObservedPlots(List<string> titles)
        {
            // Convenience overload that discards the failed titles.
            List<String> failedTitles = null;
            SetObservedPlots(titles, out failedTitles);
        }
        /// <summary>
        /// Sets the signals to be observed.
        /// </summary>
        /// <param name="titles">
        /// List of strings, each of which is a signal title, e.g. "Pump Module - Pressure 1" <br/>
        /// NOTE: To get the correct/available signal titles, first create a list using "GetAvailablePlots()" method.
        /// </param>
        /// <param name="failedTitles">
        /// List of signal titles that were not added because
        /// they do not exist in the list of available signals.
        /// </param>
        public void SetObservedPlots(List<string> titles, out List<String> failedTitles)
        {
            // Titles are matched against "ModuleID-Title", for example "P1-Pressure". This first
            // list holds unselected signals that must now be selected.
            List<CSSignal> toBeUnselected = new List<CSSignal>();
            failedTitles = new List<string>();
            // Every title starts as failed. A title leaves this list only if its signal ends up
            // selected.
            failedTitles.AddRange(titles.ToArray());

            //Find titles to be unselected and failedTitles
            foreach (string instruction in titles)
            {
                foreach (CSSignal s in signals)
                {
                    if (instruction == s.ModuleID + "-" + s.Title && !s.IsSelected)
                    {
                        toBeUnselected.Add(s);
                        // Only the first unselected clone with a matching key is taken per title.
                        break;
                    }
                }
            }

            foreach (CSSignal s in toBeUnselected)
            {
                if (s.IsSignal)
                {
                    try
                    {
                        // A failed or throwing device command leaves the signal unselected, so its
                        // title stays in failedTitles.
                        AddCSSignal(s);
                    }
                    catch (ArgumentException) { }
                }
                else
                {
                    AddCSActual(s);
                }
            }

            //Find titles still selected and not failedTitles
            toBeUnselected = new List<CSSignal>();
            foreach (CSSignal s in signals)
            {
                if (s.IsSelected)
                {
                    if (!titles.Contains(s.ModuleID + "-" + s.Title))
                    {
                        toBeUnselected.Add(s);
                    }
                    else
                    {
                        failedTitles.Remove(s.ModuleID + "-" + s.Title);
                    }
                }
            }

            //Unselect remaining signals
            foreach (CSSignal s in toBeUnselected)
            {
                s.IsSelected = false;
                // An unselected signal gets a fresh, empty point list, so selecting it again
                // starts from no data.
                s.Signal = new EnhFilteredPointList();
            }

            // The curves are rebuilt from scratch, so curves added during selection are replaced
            // by labelled ones.
            UpdateGraphSeries();
        }

        private void UpdateGraphSeries()
        {
            // Clearing the Y axes as well lets CreateDummyYAxisIfRequired add the blank axis when
            // no signal remains.
            agiGraph.GraphPane.CurveList.Clear();
            agiGraph.GraphPane.YAxisList.Clear();
            foreach (CSSignal s in signals)
            {
                if (s.IsSelected)
                    agiGraph.AddCurve(s.Signal, s.Title + " - " + s.ModuleID);
            }
            CreateDummyYAxisIfRequired();
            agiGraph.AxisChange();
            agiGraph.Invalidate();
            agiGraph.Refresh();
        }

        /// <summary>
        /// Used to persist data in the result structure.
        /// </summary>
        /// <param name="result"></param>
        public void SaveDataToResult(TESTRESULT result)
        {
            foreach (CSSignal sig in signals)
            {
                if (sig.IsSelected)
                {
                    SavePlotToResult(sig, result, 0);

                }
            }
        }
        /// <summary>
        /// Used to persist a partial amount of data in the result structure.
        /// </summary>
        /// <param name="result"></param>
        public void SaveOldDataToResult(TESTRESULT result)
        {
            double minX = 0;
            bool minXSet = false;
            double maxX = 0;
            foreach (CSSignal sig in signals)
            {
                if (sig.IsSelected)
                {
                    // The minimum is seeded from the first selected signal, so a minimum above 0
                    // is kept instead of the initial 0.
                    double sigMinX = sig.Signal.GetRawMinX();
                    // The first selected signal sets minX; later ones only lower it.
                    if (!minXSet || minX > sigMinX)
                    {
                        minX = sigMinX;
                        minXSet = true;
                    }

                    double sigMaxX = sig.Signal.GetRawMaxX();
                    if (maxX < sigMaxX)
                    {
                        maxX = sigMaxX;
                    }
                }
            }
            // Example: minX 0, maxX 60 and a percentage of 25 give 0 + 60 / 100 * 30 = 18. With no
            // selected signal both are 0, and xStart is 0.
            double xStart = minX + ((maxX - minX) / 100 * (mSavePercentage + 5));
            foreach (CSSignal sig in signals)
            {
                if (sig.IsSelected)
                {
                    SavePlotToResult(sig, result, xStart);

                }
            }
            // Only one save after a MaxPointsReached event trims; the next tick sets the flag
            // again if the count is still too high.
            mTrimPoints = false;
        }
         
        #endregion
        #region Local Events

        private void agiGraph_ZoomEventAgilent(object sender, ZoomState oldState, ZoomState newState)
        {
            // Keeps the checkbox in step when zooming changes the graph's autoscroll state.
            checkAutoscroll.Checked = agiGraph.DoAutoScroll;
        }
       
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (cBoxAvailableSignals.SelectedItem == null)
                return;
            if (cBoxAvailableSignals.SelectedItem is CSSignal)
            {
                CSSignal sig = cBoxAvailableSignals.SelectedItem as CSSignal;
                if (sig.IsSignal)
                {
                    // If the device refuses the signal, the item stays in the available list.
                    if (!AddCSSignal(sig))
                        return;
                }
                else
                {
                    AddCSActual(sig);
                }
            }
            // The item is moved between the boxes even when it is not a CSSignal.
            cBoxSelectSignal.Items.Add(cBoxAvailableSignals.SelectedItem);
            cBoxAvailableSignals.Items.Remove(cBoxAvailableSignals.SelectedItem);
            cBoxSelectSignal.SelectedIndex = cBoxSelectSignal.Items.Count - 1;
            if (cBoxAvailableSignals.Items.Count > 0)
                cBoxAvailableSignals.SelectedIndex = 0;
            else
                cBoxAvailableSignals.Text = string.Empty;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (cBoxSelectSignal.SelectedItem == null)
                return;
            if (cBoxSelectSignal.SelectedItem is CSSignal)
            {
                CSSignal sig = cBoxSelectSignal.SelectedItem as CSSignal;
                // The point list is replaced before deselecting, so incoming data and later saves
                // no longer touch the old points.
                sig.Signal = new EnhFilteredPointList();
                sig.IsSelected = false;
            }
            else
                return;

            cBoxAvailableSignals.Items.Add(cBoxSelectSignal.SelectedItem);
            cBoxSelectSignal.Items.Remove(cBoxSelectSignal.SelectedItem);
            // Index 0 always exists here, because the removed item was just added to this box.
            cBoxAvailableSignals.SelectedIndex = 0;
            if (cBoxSelectSignal.Items.Count > 0)
                cBoxSelectSignal.SelectedIndex = 0;
            else
                cBoxSelectSignal.Text = "";

            // The graph is rebuilt, because the removed curve still references the old point list.
            UpdateGraphSeries();
        }

        private void mLCDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            String moduleUniqueIdentifier = "";

            if (e.Data is LCActualsData)
            {
                LCActualsData actData = e.Data as LCActualsData;
                moduleUniqueIdentifier = actData.ModuleUniqueIdentifier;
            }

            if (e.Data is LCSignalData)
            {
                LCSignalData sigData = e.Data as LCSignalData;
                moduleUniqueIdentifier = sigData.ModuleUniqueIdentifier;
            }


            // Data of any other type, or data without a module identifier, is ignored.
            if (moduleUniqueIdentifier == "")
                return;

            foreach (CSSignal s in signals)
            {
                if (!s.IsSelected)
                    continue;
                if (s.ModuleID != moduleUniqueIdentifier)
                    continue;

                // Actuals feed only actual signals and raw data feeds only raw signals. A clone of
                // the other kind is skipped.
                if (e.Data is LCActualsData && !s.IsSignal)
                {
                    LCActualsData actual = e.Data as LCActualsData;

                    // One point per actuals event. X then advances 1/60 minute, so each event
                    // counts as one second.
                    double val = actual.GetActualDoubleParam(s.Instruction, s.Position);
                    lock (mPointListLock)
                    {
                        s.Signal.Add(s.XOffset, val * s.Scale);
                    }
                    s.XOffset += (1.0 / 60.0);
                }
                else if (e.Data is LCSignalData && s.IsSignal)
                {
                    LCSignalData lcSignalData = e.Data as LCSignalData;
                    if (!(lcSignalData.SignalID == s.Position))
                        continue;

                    // The scale is set on the data object before ScaledDataPoints is read.
                    lcSignalData.Scale = s.Scale;
                    foreach (double dVal in lcSignalData.ScaledDataPoints)
                    {
                        lock(mPointListLock)
                        {
                            s.Signal.Add(s.XOffset, dVal);
                        }
                        // Interval is divided by 60000 to convert milliseconds to minutes.
                        // Example: 100 ms advances X by about 0.00167 minutes per point.
                        s.XOffset += (lcSignalData.Interval / 60000.0);

                    }
                }
                else
                    continue;

                lock (mPointListLock)
                {
                    // The last point's X raises the shared offset, so a signal selected later
                    // starts at the newest time.
                    if (s.Signal.NumRawPoints > 0)
                    {
                        double plotX, plotY;
                        s.Signal.GetRawPointAt(s.Signal.NumRawPoints - 1, out plotX, out plotY);
                        if (plotX > mCurrentXOffset) mCurrentXOffset = plotX;
                    }
                }
            }

        }

        private void cBoxAutoscroll_CheckedChanged(object sender, EventArgs e)
        {
            agiGraph.DoAutoScroll = checkAutoscroll.Checked;
        }

        private void cBoxSelectSignal_MouseHover(object sender, EventArgs e)
        {
            if (cBoxSelectSignal.SelectedItem != null)
            {
                CSPlotBase currentSig = cBoxSelectSignal.SelectedItem as CSPlotBase;
                // The tooltip shows the full title, which a narrow combo box may cut off.
                SelectedSignalToolTip.Show(currentSig.Title, cBoxSelectSignal);
            }
        }
        private void cBoxAvailableSignals_MouseHover(object sender, EventArgs e)
        {
            if (cBoxAvailableSignals.SelectedItem != null)
            {
                CSPlotBase currentSig = cBoxAvailableSignals.SelectedItem as CSPlotBase;
                AvailableSignalsToolTip.Show(currentSig.Title, cBoxAvailableSignals);
            }
        }

        private void mSaveTimer_Tick(object sender, EventArgs e)
        {
            // Only selected signals count toward the limit; unselected clones hold empty lists.
            int numPoints = 0;
            foreach (CSSignal sig in signals)
            {
                if (!sig.IsSelected)
                    continue;
                numPoints += sig.Signal.NumRawPoints;
            }
            if (numPoints > mMaxPoints)
            {
                // With a subscriber, the panel only sets the trim flag. The host's handler can
                // then call SaveOldDataToResult, which exports the old points and trims them.
                if (MaxPointsReached != null)
                {
                    mTrimPoints = true;
                    MaxPointsReached.Invoke(this, new EventArgs());
                }
                else
                {
                    lock (mPointListLock)
                    {
                        foreach (CSSignal sig in signals)
                        {
                            if (!sig.IsSelected)
                                continue;

                            // The integer division comes first. Example: 1234 points at 25 percent
                            // give 12 * 25 = 300, and fewer than 100 points give 0.
                            int shrinkTo = (sig.Signal.NumRawPoints / 100) * mSavePercentage;
                            //Trim by means of deleting points.
                            sig.Signal.TrimTo(shrinkTo);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Raised from the timer when the point limit is exceeded. Subscribing turns off the
        /// panel's own trimming.
        /// </summary>
        public event EventHandler MaxPointsReached;

        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Holds the two tooltips; Dispose disposes it when disposing is true.
        /// </summary>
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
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
            this.agiGraph.InfoText = Strings.EmptyString;
            this.agiGraph.IsShowCopyMessage = false;
            this.agiGraph.Location = new System.Drawing.Point(0, 72);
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
        #endregion
    }
}
