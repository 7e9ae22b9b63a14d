/*
 * Implements an instrument control screen: the user picks a module, sends configured or free-text
 * instructions to it, watches its state machines and actual values, and plots selected raw
 * signals. When the host UI is initialized, the handler reads ControlScreenConfig.xml into lists
 * of commands, button groups, actuals and signals, builds the command controls for the selected
 * module, and starts monitoring. Device events, actuals and signal data arrive through Test
 * events. They update fields that the list views, timer and graph read, and they add rows to a
 * TESTRESULT. When the UI is released, monitoring stops and the command history and the collected
 * signal points are written into that result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen
{
    /// <summary>
    /// Short description of ControlScreenUI.
    /// </summary>
	public partial class ControlScreenUI : LCCustomUIBase
	{
		#region string constants
		/// <summary>
		/// Name given to each dynamically created command panel; the command controls are rebuilt
		/// from scratch for every module selection.
		/// </summary>
		private const string GenericControlPanel = "GenericControlPanel";
        private const string GenericDebugOutput = "ListBoxDebugOutput";
        private const string GenericStateLabel = "DeviceStateLabel";
        private const int NUM_SHOWN_GENERIC_CONTROLS = 3;
        #endregion

        #region private members
        /// <summary>
        /// Largest button size seen among the button groups built for the current module, so all
        /// groups can share one button size; reset to zero on each module selection.
        /// </summary>
        private int mButtonGroupButtonWidth = 0;
        private int mButtonGroupButtonHeight = 0;
        /// <summary>
        /// Widths of the first two module grid columns, captured once the grid has an instrument.
        /// </summary>
        private int mModuleGridCol1Width = 0;
        private int mModuleGridCol2Width = 0;
        private XYPlot xyPlot1;
        /// <summary>
        /// Running, newline-separated history of the state texts shown in DeviceStateLabel; the
        /// label's tooltip shows it, and it is emptied whenever the selected module changes.
        /// </summary>
        private string deviceStates;
        private ErrorProvider mErrProv;
        /// <summary>
        /// Helpers attached to the numeric text boxes of the current command panel; they must be
        /// detached before the panel's controls are disposed.
        /// </summary>
        private List<NumEditHelper> mEditHelpers;
        private List<ModuleSpecificControlCommand> mControlCommands;
        private List<ModuleSpecificButtonGroup> mControlButtons;
        private List<ActualParameter> mActuals;
        private List<SignalParameter> mSignals;
        /// <summary>
        /// Command-line history keyed by module type, so modules of the same type share the
        /// accepted commands typed for any of them.
        /// </summary>
        private Dictionary<string, List<string>> mCommandLineHistory = new Dictionary<string, List<string>>();
        /// <summary>
        /// Per-module copies of the configured actuals, keyed by module unique identifier; only
        /// modules whose monitoring start was accepted get an entry.
        /// </summary>
        private Dictionary<string, List<ActualParameter>> mActualsObservedList;
        /// <summary>
        /// Per-module lists of signals being recorded, keyed by module unique identifier; the
        /// signal-data callback, AddSignal and RemoveSignal_Click take a lock on this dictionary
        /// when they read or change it.
        /// </summary>
        private Dictionary<string, List<SignalParameter>> mSignalsObservedList;
        /// <summary>
        /// Maps the two-letter event type of an LCEventData to the label written in the result
        /// tables; events of other types are not recorded.
        /// </summary>
        private Dictionary<string, string> mEventDescriptions = new Dictionary<string, string>();
        private bool mShowCommandLine;
        private bool mShowModuleGrid;
        /// <summary>
        /// One-second UI timer that redraws the actuals list from the values the actuals callback
        /// stores.
        /// </summary>
        private System.Windows.Forms.Timer mActualTimer;
        /// <summary>
        /// Result record for this run; tables, named values and signals are added to it throughout
        /// the session and completed on release.
        /// </summary>
        private TESTRESULT myResult;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public ControlScreenUI()
        {
            // The designer layout must exist before ConfigureModuleGrid touches mModuleGrid.
            InitializeComponent();
            mEditHelpers = new List<NumEditHelper>();
            mErrProv = new ErrorProvider();
            // Overrides the designer's selection style and, outside the LDT host, the grid
            // colours.
            ConfigureModuleGrid();
            // Keys are the event type codes checked by AddEventToResult; only these five produce
            // result rows.
            mEventDescriptions.Add("ES", "State");
            mEventDescriptions.Add("EV", "Info");
            mEventDescriptions.Add("EF", "Feedback");
            mEventDescriptions.Add("EE", "Error");
            mEventDescriptions.Add("EI", "Internal");
        }

        /// <summary>
        /// This method is called when the UI is initialized..
        /// Place initialization code and configuration code here.
        /// </summary>
        void DemoToolUI_UIInitialized(object sender, EventArgs e)
        {
            // Without an instrument nothing is set up, so monitoring, result creation and the
            // config file are all skipped.
            if (null == Instrument) return;

            // The single plot created here is reused for whichever signal is selected; the signal
            // handlers replace its data rather than adding plots.
            xyPlot1 = xyGraph1.AddPlot(System.Drawing.Color.Blue, "Generic plot");
            xyGraph1.Caption = "Generic plot";
            xyGraph1.XAxisCaption = "Time [min]";
            // The result must exist before InitResults and before any event, instruction or signal
            // is recorded, since those write into myResult's tables.
            myResult = GetTestResult();
            InitResults(myResult);
            mModuleGrid.Instrument = Instrument;
            mModuleGrid.SelectedModule = ModuleUnderTest;
            if (mModuleGrid.Grid.ColumnCount > 0) mModuleGridCol1Width = mModuleGrid.Grid.Columns[0].Width;
            if (mModuleGrid.Grid.ColumnCount > 1) mModuleGridCol2Width = mModuleGrid.Grid.Columns[1].Width;
            // The handler is attached and then called once by hand, so the screen reflects the
            // current selection at once. At this point the command lists are not yet loaded and
            // the command group box does not yet exist, so FillCmdGroup has nothing to do.
            mModuleGrid.SelectionChanged += new EventHandler<ModuleGrid.SelectionChangedEventArgs>(mModuleGrid_OnSelectionChanged);
            mModuleGrid_OnSelectionChanged(this.mModuleGrid, new ModuleGrid.SelectionChangedEventArgs(mModuleGrid.SelectedModule, mModuleGrid.SelectedModuleIndex));
            // Loads the XML configuration; this must come before the module grid visibility is
            // applied and before the command group is filled, because both read what it sets.
            AddCommandSets();
            // mShowModuleGrid stays false if the config file could not be loaded, so the grid
            // panel is collapsed in that case.
            splitContainer4.Panel1Collapsed = !mShowModuleGrid; // Enable theModuleGrid if defined in the xml file
            // Creates the group box that FillCmdGroup looks up by name; FillCmdGroup does nothing
            // until this box exists.
            AddGenericControlCommandsGroup(); // Initialisation
            FillCmdGroup(); // Commands from xml file
            
            // Builds the per-module actuals lists and creates mSignalsObservedList;
            // GetAvailableSignals returns nothing until that dictionary exists, so the signal list
            // is filled only after this call.
            StartMonitoring();
            FillAvailableSignalsComboBox();
            // Every event raised by the test is also written into the result tables from now until
            // release.
            Test.OnEvent += new EventHandler<ComponentDataEventArgs>(Test_OnEvent);
        }

        private void Test_OnEvent(object sender, ComponentDataEventArgs e)
        {
            // Events whose data is not LCEventData arrive here as null, and AddEventToResult
            // ignores null.
            LCEventData data = e.Data as LCEventData;
            AddEventToResult(data);
        }

        void ControlScreenUI_UIReleased(object sender, EventArgs e)
        {
            // Order matters: monitoring is stopped and handlers are detached before the data is
            // saved, so no more signal points are added while they are copied into the result.
            myResult.SET_TESTSTATUS = TESTSTATUS.Finished;
            StopMonitoring();
            Test.OnEvent -= new EventHandler<ComponentDataEventArgs>(Test_OnEvent);
            if (mSignalsObservedList != null)
                Test.OnSignalData -= new EventHandler<ComponentDataEventArgs>(Test_OnSignalData);
            // Copies the command history and all recorded signal points into myResult.
            SaveDataToResultFile();
        }

        void Test_OnActual(object sender, ComponentDataEventArgs e)
        {
            // Writes each matching actual's latest value; the timer tick later reads these values
            // into listView3.
            LCActualsData data = e.Data as LCActualsData;

            // Modules whose monitoring start failed have no entry, so their actuals data is
            // ignored.
            if (mActualsObservedList.ContainsKey(data.ModuleUniqueIdentifier))
            {
                List<ActualParameter> act;
                mActualsObservedList.TryGetValue(data.ModuleUniqueIdentifier, out act);
                foreach (ActualParameter act1 in act)
                {
                    if (act1.IsValidForModule(data.ModuleType) == true)
                    {
                        // The same instruction/position pair is used to pick this actual out of
                        // the module's combined monitoring reply.
                        act1.Value = data.GetActualStringParam(act1.Instruction, act1.Position);
                    }
                }
            }
        }

        void Test_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            // Each signal-data packet is matched to a recorded signal by module identifier, module
            // type and signal ID (compared with the configured Position).
            LCSignalData SignalData = e.Data as LCSignalData;

            // Quick check outside the lock; the TryGetValue inside the lock repeats the lookup
            // against the locked dictionary.
            if (mSignalsObservedList.ContainsKey(SignalData.ModuleUniqueIdentifier))
            {
                // This lock is shared with AddSignal and RemoveSignal_Click, which add and remove
                // list entries from the UI thread.
                lock (mSignalsObservedList)
                {
                    List<SignalParameter> act;
                    if (!mSignalsObservedList.TryGetValue(SignalData.ModuleUniqueIdentifier, out act))
                        return;
                    foreach (SignalParameter act1 in act)
                    {
                        if (act1.IsValidForModule(SignalData.ModuleType) == true &&
                            SignalData.SignalID == act1.Position)
                        {
                            // The configured scale is stamped onto the incoming data before its
                            // values are appended to the signal.
                            SignalData.Scale = act1.Scale;
                            act1.AddSignalValues(SignalData);
                            // The points are copied to arrays here so that the UI-thread callback
                            // plots a snapshot, not lists that later packets keep growing.
                            var signalX = act1.SignalX.ToArray();
                            var signalY = act1.SignalY.ToArray();
                            // show only the selected signal
                            cBoxSelectSignal.BeginInvoke((MethodInvoker)(() =>
                            {
                                // BeginInvoke runs this on the combo box's UI thread; only the
                                // signal currently chosen in cBoxSelectSignal is drawn, even
                                // though all recorded signals keep collecting data.
                                SignalParameter sig = cBoxSelectSignal.SelectedItem as SignalParameter;
                                if (act1.Title == sig.Title &&
                                    act1.GetModuleID == sig.GetModuleID)
                                {
                                    xyPlot1.SetDataXY(signalX, signalY);
                                }
                            }));
                        }
                    }
                }
            }
        }

        void DemoToolUI_DeviceEventModuleUnderTest(object sender, ref LCEventData e)
        {
            // Each state event for the selected module updates the label, adds a line to the
            // tooltip history, and reloads the state machine list.
            string state = string.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.DeviceStateWithCode, e.CodeDescription,e.Code);
            SetDeviceStateLabelText(state);
            
            FillStateMachineListView();

            // The label colour is derived from the module's current common state machines, not
            // from this event alone.
            DeviceStateLabel.BackColor = GetDeviceLEDColor(Instrument, ModuleUnderTest);
        }

        /// <summary>
        /// Determines whether the tool is running inside the LDT application
        /// </summary>
        /// <returns></returns>
        private bool IsToolRunningInLDTApplication()
        {
            // Application.CommonAppDataPath includes the executable's product information, so this
            // test tells the LDT host apart from a standalone run.
            return Application.CommonAppDataPath.ToUpperInvariant().Contains("LABDEVICETOOLKIT.EXE");
        }
        /// <summary>
        /// Gets the color of the device LED (real instrument front panel LED equiv.) based on instrument state machines.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="module">The module.</param>
        /// <returns>Color.</returns>
        private Color GetDeviceLEDColor(LCBase.InstrumentControl instrument, LC1100Module module)
        {
            // Checks run in priority order: an error state wins over everything, then busy, then a
            // started analysis, and only then the run state machine.
            if (LC1100ErrorSTM.Error == Instrument.GetCommonStateMachines(module).ErrorSTM)
            {
                return Color.Red;
            }

            // A busy ready-state machine shows yellow even when the run state machine alone would
            // give gray.
            if (LC1100ReadySTM.Busy == Instrument.GetCommonStateMachines(module).ReadySTM)
            {
                return Color.Yellow;
            }

            // Reached only when there is no error and the module is not busy.
            if (LC1100AnalysisSTM.Started == Instrument.GetCommonStateMachines(module).AnalysisSTM) // not visible
            {
                return Color.Yellow;
            }

            Color retColor = Color.Gray;
            // Example: RunSTM Running with ReadySTM Ready gives yellow; Running with any other
            // ReadySTM gives gray, as do NotReady and any unlisted value.
            switch (Instrument.GetCommonStateMachines(module).RunSTM)
            {
                case LC1100RunSTM.Prepping:
                    retColor = Color.Yellow;
                    break;
                case LC1100RunSTM.NotReady:
                    retColor = Color.Gray;
                    break;
                case LC1100RunSTM.Ready:
                    retColor = Color.Yellow;
                    break;
                case LC1100RunSTM.Running:
                    // ReadySTM was already checked against Busy above, so here it is either Ready
                    // or some other non-busy value.
                    if (Instrument.GetCommonStateMachines(module).ReadySTM == LC1100ReadySTM.Ready)
                    {
                        retColor = Color.Yellow;
                    }
                    else
                    {
                        retColor = Color.Gray;
                    }
                    break;
                default:
                    retColor = Color.Gray;
                    break;
            }
            return retColor;
        }

        /// <summary>
        /// Maps a numeric run-state code to a colour; codes outside 0 to 5 return the control's own
        /// background so nothing is highlighted.
        /// </summary>
        private Color GetRunStateColor(int runStateCode)
        {
            switch (runStateCode)
            {
                case 0:     // idle
                case 1:     // not ready
                case 2:     // ready
                    return Color.Blue;

                case 3:     // prep, stb 
                case 5:     // stop, post-time
                    return Color.Yellow;

                case 4:     // run
                    return Color.Red;
                default:
                    return BackColor;
            }
        }

        void ControlScreenUI_DeviceEventModuleOther(object sender, ref LCEventData e)
        {

        }

        /// <summary>
        /// Handles OnSelectionChanged event of the ModuleGrid control arises when the module selection changes.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="args">The event args.</param>
        void mModuleGrid_OnSelectionChanged(object sender, ModuleGrid.SelectionChangedEventArgs args)
        {
            // The grid's selection becomes the module that every command, query and signal
            // operation targets.
            ModuleUnderTest = mModuleGrid.SelectedModule;

            // Clearing the state history and the shared button size means the new module's history
            // and button groups start fresh.
            deviceStates = "";
            mButtonGroupButtonWidth = 0;
            mButtonGroupButtonHeight = 0;

            // Refreshes the group box title, state label and both event lists for the newly
            // selected module.
            DisplayCurrentDeviceState();

            FillCmdGroup();     // Commands
            FillAvailableSignalsComboBox(); // Signals
            // New controls from FillCmdGroup take the current background, including the handling
            // of a transparent background.
            SetBackColor(this, this.BackColor);
        }

        #region signal generic
        /// <summary>
        /// AddSignal_Click.
        /// </summary>
        private void AddSignal_Click(object sender, EventArgs e)
        {
            // Moves the chosen signal from the available list to the selected list, but only once
            // the instrument has accepted the configuration.
            if (cBoxAvailableSignals.SelectedItem != null)
            {
                // AddSignal sends the instructions; if it fails, the signal is not added to either
                // the observed dictionary or the selected list.
                if (AddSignal(cBoxAvailableSignals.SelectedItem as SignalParameter))
                {
                    // Setting SelectedIndex to the new item's index raises SelectedIndexChanged,
                    // which clears the plot and switches the Y-axis caption to this signal.
                    cBoxSelectSignal.SelectedIndex = cBoxSelectSignal.Items.Add(cBoxAvailableSignals.SelectedItem);
                    // SelectedIndex still refers to the item that was just added, because the
                    // available list has not changed yet.
                    cBoxAvailableSignals.Items.RemoveAt(cBoxAvailableSignals.SelectedIndex);
                    if (cBoxAvailableSignals.Items.Count > 0)
                    {
                        cBoxAvailableSignals.SelectedIndex = 0;
                    }
                    else
                    {
                        cBoxAvailableSignals.Text = "";
                    }

                }
                else
                {
                    // Shown when any of the instructions AddSignal sent was refused or a channel
                    // could not be opened.
                    MessageBox.Show("Unable to open rawData CU", "Open raw data");
                }
            }
        }

        /// <summary>
        /// RemoveSignal_Click.
        /// </summary>
        private void RemoveSignal_Click(object sender, EventArgs e)
        {
            // Removes the signal from recording, from the selected list and from the plot, then
            // offers it again in the available list.
            if (cBoxSelectSignal.SelectedItem != null)
            {
                SignalParameter sig = cBoxSelectSignal.SelectedItem as SignalParameter;
                List<SignalParameter> signalsForChannel;
                // GetModuleID holds the module identifier the signal copy was tagged with in
                // GetAvailableSignals, which is the key used for the observed dictionary.
                if (mSignalsObservedList.TryGetValue(sig.GetModuleID, out signalsForChannel))
                {
                    lock (mSignalsObservedList)
                    {
                        signalsForChannel.Remove(sig);
                        // Dropping the empty module entry matters: AddSignal uses the presence of
                        // the key to decide whether the recording channel must be opened again.
                        if (signalsForChannel.Count == 0)
                            mSignalsObservedList.Remove(sig.GetModuleID);

                        cBoxSelectSignal.Items.RemoveAt(cBoxSelectSignal.SelectedIndex);
                        if (cBoxSelectSignal.Items.Count > 0)
                        {
                            cBoxSelectSignal.SelectedIndex = 0;
                        }
                        else
                        {
                            cBoxSelectSignal.Text = "";
                        }

                        // The plot is cleared whichever signal is still selected; new data fills
                        // it again on the next packet.
                        xyPlot1.ClearData();
                    }
                }
                // Rebuilding from the configuration makes the removed signal appear again, since
                // its title no longer matches an observed one.
                FillAvailableSignalsComboBox();
            }
        }

        /// <summary>
        /// Fills the controls.
        /// </summary>
        private void FillAvailableSignalsComboBox()
        {

            // The list is rebuilt from scratch because GetAvailableSignals filters out signals
            // already being recorded for the selected module.
            cBoxAvailableSignals.Items.Clear();
            cBoxAvailableSignals.Items.AddRange(GetAvailableSignals());

            if (cBoxAvailableSignals.Items.Count > 0)
            {
                cBoxAvailableSignals.SelectedIndex = 0;
            }
            else
            {
                cBoxAvailableSignals.Text = "";
            }
        }

        /// <summary>
        /// cBoxSelectSignal_SelectedIndexChanged.
        /// </summary>
        private void cBoxSelectSignal_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The previous signal's points are dropped; the plot fills again as new data arrives
            // for the newly selected signal.
            xyPlot1.ClearData();

            // Also raised when an item is added in AddSignal_Click, so the caption follows each
            // newly added signal.
            SignalParameter sig = cBoxSelectSignal.SelectedItem as SignalParameter;
            (xyGraph1 as LDTGraph).YAxisCaption = sig.Title;
        }


        /// <summary>
        /// cBoxSelectSignal_MouseHover.
        /// </summary>
        private void cBoxSelectSignal_MouseHover(object sender, EventArgs e)
        {
            if (cBoxSelectSignal.SelectedItem != null)
            {
                SignalParameter sig = cBoxSelectSignal.SelectedItem as SignalParameter;
                // The tooltip shows the full text of the selected signal, which may be clipped in
                // the narrow combo box.
                SelectedSignalToolTip.Show(sig.ToString(), cBoxSelectSignal);
            }
        }

        /// <summary>
        /// cBoxAvailableSignals_MouseHover.
        /// </summary>
        private void cBoxAvailableSignals_MouseHover(object sender, EventArgs e)
        {
            if (cBoxAvailableSignals.SelectedItem != null)
            {
                SignalParameter sig = cBoxAvailableSignals.SelectedItem as SignalParameter;
                AvailableSignalsToolTip.Show(sig.ToString(), cBoxAvailableSignals);
            }
        }
        #endregion

        /// <summary>
        /// Configures the module grid. If the application is running 
        /// inside the LDT application the appearance of the module grid
        /// changes to fit into the application gui.
        /// </summary>
        private void ConfigureModuleGrid()
        {
            // single row select

            mModuleGrid.SelectionStyle = SelectionStyle.SingleRow;

            // Inside the LDT host the grid keeps the host's default colours; a standalone run gets
            // its own palette.
            if (!IsToolRunningInLDTApplication())
            {
                mModuleGrid.SelectionBackColor = Color.LightSteelBlue;
                mModuleGrid.SelectionForeColor = Color.DarkSlateGray;
                mModuleGrid.BackColor = Color.GhostWhite;
                mModuleGrid.ForeColor = Color.DarkSlateGray;
            }
        }

        /// <summary>
        /// Initializes ModuleGrid
        /// </summary>
        private void InitModuleGrid()
        {
            // Keeps the previous selection index if it is still inside the new module list,
            // otherwise falls back to the first module. Example: previous index 3 with only 2
            // modules selects index 0.
            int indexToSelect = 0;
            int indexToSelectBackup = mModuleGrid.SelectedModuleIndex;
            mModuleGrid.Modules = Test.Instrument.Modules;
            // A negative backup index means nothing was selected before.
            if (indexToSelectBackup >= 0 && mModuleGrid.Modules.Count > indexToSelectBackup)
            {
                // We have a valid selection from last time, use it for next time.
                indexToSelect = indexToSelectBackup;
            }
            mModuleGrid.SelectedModuleIndex = indexToSelect;
            ModuleUnderTest = mModuleGrid.SelectedModule;
        }

        /// <summary>
        /// get results object for further result information
        /// </summary>
        private TESTRESULT GetTestResult()
        {
            // create new result object for this test run
            List<RESULT> listResults = new List<RESULT>();

            // Existing results in the test XML are kept; a new empty RESULT is appended for this
            // run.
            if (Test.TestXML.RESULTS != null)
            {
                foreach (RESULT result in Test.TestXML.RESULTS)
                {
                    listResults.Add(result);
                }
            }
            // Example: with two stored results the array becomes three long, and the returned
            // TESTRESULT wraps the third one.
            listResults.Add(new RESULT());
            Test.TestXML.RESULTS = listResults.ToArray();

            // The TESTRESULT wraps the entry just appended, so everything this screen records goes
            // into this run's result.
            return new TESTRESULT(Test.TestXML, Test.TestXML.RESULTS[Test.TestXML.RESULTS.Length - 1]);
        }

        /// <summary>
        /// Save data to results file.
        /// </summary>
        private void SaveDataToResultFile()
        {
            // Only the stop time is set here; the start time was set in InitResults.
            myResult.SET_STOPTIME = DateTime.Now;

            // The command history table is created only if at least one instruction was sent
            // during the session.
            if (listView4.Items.Count > 0)
            {
                // The column order matches listView4's columns: reply text, module, time.
                List<string> colHeaders = new List<string>(new string[] { /*0*/"Reply", /*1*/"Module", /*2*/"Time" });
                List<string> rowItems = new List<string>();
                myResult.TABLES.Add("Command history", colHeaders);
                foreach (ListViewItem item in listView4.Items)
                {
                    rowItems.Clear();
                    rowItems.AddRange(new string[] { /*0*/item.SubItems[0].Text, /*1*/item.SubItems[1].Text, /*2*/item.SubItems[2].Text });
                    myResult.TABLES["Command history"].AddRow(rowItems);
                }
            }

            // Every signal that is still recorded at release is stored, not only the one being
            // plotted.
            foreach (KeyValuePair<string, List<SignalParameter>> moduleID in mSignalsObservedList)
            {
                foreach (SignalParameter act in moduleID.Value)
                {
                    // Row 0 holds the X values and row 1 the Y values; this relies on SignalY
                    // having at least as many entries as SignalX.
                    double[,] signals = new double[2, act.SignalX.Count];
                    for(int i=0; i<act.SignalX.Count; i++)
                    {
                        signals[0, i] = act.SignalX[i];
                        signals[1, i] = act.SignalY[i];
                    }

                    // The key combines module identifier and title, so the same signal recorded on
                    // two modules gives two separate result entries.
                    string signal = act.GetModuleID + ":" + act.Title;
                    myResult.SIGNALS.Add(signal, Color.Blue);
                    myResult.SIGNALS[signal].AddDataPointsXY(signals);
                    myResult.SIGNALS[signal].X_LABEL = xyGraph1.XAxisCaption;
                    myResult.SIGNALS[signal].Y_LABEL = act.Title;
                }
            }
        }

        private void InitResults(TESTRESULT result)
        {
            // These four columns are shared by event rows (AddEventToResult) and instruction rows
            // (AddInstructionToResult).
            List<string> colHeaders = new List<string>(new string[] { /*0*/"Time", "Entry type", "Entry", "Description" });
            result.SET_STARTTIME = DateTime.Now;
            IxteVexDevDrv dd = ControlScreen.mLCDevDriver;
            // Records the instrument connection address, then a header row, then one row per
            // module with its serial number.
            result.NAMEDVALUES.Add("Instrument Connection", dd.Connection.Address.ToString(), "");
            result.NAMEDVALUES.Add("Connected modules", "Serial number", "");

            foreach (LC1100Module module1 in Instrument.Modules)
            {
                // Option descriptions, if any, are appended to the module type in the name column.
                string options = OptionsLookup(module1);
                result.NAMEDVALUES.Add(module1.ModuleType + options, module1.ModuleSerial, "");
                result.TABLES.Add(module1.ModuleUniqueIdentifier, colHeaders);
                // One table per module, keyed by its unique identifier; the module's current state
                // machine entries are then written into it as starting rows.
                List<LCEventData> eventList = Instrument.GetStateMachineList(module1);
                if (eventList != null)
                {
                    foreach (LCEventData data1 in eventList)
                    {
                        AddEventToResult(data1);
                    }
                }
            }
        }

        private void AddEventToResult(LCEventData data)
        {
            // Unknown event types and any failure while writing the row are both dropped silently,
            // so recording can never interrupt the event flow.
            if (data == null) return;
                try
                {
                    List<string> rowItems = new List<string>();
                string description = "";

                // TryGetValue both checks that the event type is known and gives the label used in
                // the second column.
                if (mEventDescriptions.TryGetValue(data.EventType, out description)==true)
                {
                    rowItems.Add(DateTime.Now.ToString());
                    // State events record the state machine name and its code; other types record
                    // the code and its parameter, for example "Feedback" with "code, param".
                    if(data.EventType=="ES")
                    {
                        rowItems.Add(description + ": " + data.StateMachine);
                        rowItems.Add(data.Code);
                    }
                    else
                    {
                        rowItems.Add(description);
                        rowItems.Add(data.Code+", "+ data.Param);
                    }
                    rowItems.Add(data.CodeDescription);
                    // Throws, and is swallowed below, if no table exists for the module
                    // identifier.
                    myResult.TABLES[data.ModuleUniqueIdentifier].AddRow(rowItems);
                }

            }
            catch
            {
            }

        }

        /// <summary>
        /// AddInstuctionToResult.
        /// </summary>
        /// <param name="reply">The reply.</param>
        private void AddInstructionToResult(LCReplyData reply)
        {
            // Instruction rows fill the same four columns as event rows: time, the fixed entry
            // type "Instruction", the unparsed reply text and the reply.
            List<string> rowItems = new List<string>();
            rowItems.Add(DateTime.Now.ToString());
            rowItems.Add("Instruction");
            rowItems.Add(reply.UnParsed);
            rowItems.Add(reply.Reply);
            myResult.TABLES[reply.ModuleUniqueIdentifier].AddRow(rowItems);
        }

        /// <summary>
        /// OptionsLookup
        /// </summary>
        /// <param name="mod">Module.</param>
        public string OptionsLookup(LC1100Module mod)
        {
            string modOptions = "";

            // The first comma-separated field is skipped; every other field is trimmed and looked
            // up as a module option description.
            string[] sArr = mod.ModuleOptions.Split(',');
            // Example: options "x,a, b" look up "a" and "b"; if they resolve to "A" and "B" the
            // result is ", Options: A, B". Fields without a description are left out.
            for (int i = 1; i < sArr.Length; ++i)
            {
                string sLookupResult = Instrument.LookupDescription(IxteVexDevDrv.LookupTypes.ModuleOption, sArr[i].Trim(), "");
                // The first description found starts the list; later ones are appended with a
                // comma separator.
                if (!String.IsNullOrEmpty(modOptions))
                {
                    if (!String.IsNullOrEmpty(sLookupResult))
                        modOptions += ", " + sLookupResult;
                }
                else
                {
                    if (!String.IsNullOrEmpty(sLookupResult))
                        modOptions = sLookupResult;
                }
            }

            // An empty string is returned when no option has a description, so the module type is
            // shown alone.
            if (!String.IsNullOrEmpty(modOptions))
                return ", Options: " + modOptions;
            else
                return "";
        }

        /// <summary>
        /// Set m_DeviceStateLabel text.
        /// </summary>
        /// <param name="state">The state Strings.</param>
        private void SetDeviceStateLabelText(string state)
        {
            DeviceStateLabel.Text = state;
            // Each shown state is also added to the history that DeviceStateLabel's tooltip
            // displays.
            deviceStates += state;
            deviceStates += Environment.NewLine;
        }
        /// <summary>
        /// Fills the m_StateMachineListView.
        /// </summary>
        private void FillStateMachineListView()
        {
            ClearStateListView();
            ListViewItem item;
            // The list view is rebuilt completely each time; a null list from the instrument
            // leaves it empty.
            List<LCEventData> dataList = Instrument.GetStateMachineList(ModuleUnderTest);
            if (dataList != null)
            {
                foreach (Agilent.LabDeviceToolkit.IO.LCEventData data in dataList)
                {
                    AddStateListViewItem(data);
                }
            }
        }

        /// <summary>
        /// Fills the ListView ListView2.
        /// @deprecated
        /// </summary>
        private void FillFeedbackEventListView()
        {
            // this function clear ListView
            ClearFeedbackListView();
            // ListView is empty
            ListViewItem item;
            // Uses the same clear-and-refill pattern as the state machine list, on listView2.
            List<LCEventData> dataList = Instrument.GetFeedbackEventList(ModuleUnderTest);
            if (dataList != null)
            {
                foreach (Agilent.LabDeviceToolkit.IO.LCEventData data in dataList)
                {
                    AddFeedbackListViewItem(data);
                }
            }
        }
        /// <summary>
        /// Adds a new item in the ListView m_StateMachineListView.
        /// </summary>
        private void AddStateListViewItem(LCEventData data)
        {
            if (data != null)
            {
                ListViewItem item = this.listView1.Items.Add(data.StateMachineLocalized);
                item.SubItems.Add(data.CodeDescriptionLocalized);
                item.SubItems.Add(data.Code);
            }

        }

        /// <summary>
        /// Adds a new item in the ListView m_StateMachineListView.
        /// @deprecated
        /// </summary>
        private void AddFeedbackListViewItem(LCEventData data)
        {
            if (data != null)
            {
                ListViewItem item = this.listView2.Items.Add(data.CodeDescriptionLocalized);
                item.SubItems.Add(data.Code);
                // Feedback rows with parameter 1 are red; every other parameter value is lime.
                if (1 == data.ParamNumber)
                {
                    item.BackColor = System.Drawing.Color.Red;
                }
                else
                {
                    item.BackColor = System.Drawing.Color.Lime;
                }
            }
        }
        /// <summary>
        /// Clear m_StateMachineListView.
        /// </summary>
        private void ClearStateListView()
        {
            this.listView1.Items.Clear();
        }
        /// <summary>
        /// Clear ListView ListView2.
        /// @deprecated
        /// </summary>
        private void ClearFeedbackListView()
        {
            this.listView2.Items.Clear();
        }

        /// <summary>
        /// DisplayCurrentDeviceState.
        /// </summary>
        private void DisplayCurrentDeviceState()
        {
            // Without both a module and an instrument the panel is reset: empty title, empty
            // lists, gray label.
            if ((null != ModuleUnderTest) && (null != Instrument))
            {
                DeviceGroupBox.Text = string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.DeviceName, ModuleUnderTest.ModuleTypeOriginal, ModuleUnderTest.ModuleLongNameOriginal);

                // The "Ready" state machine gives the initial text for the label; later state
                // events replace it.
                LCEventData data = Instrument.LookupStateMachine(ModuleUnderTest, "Ready");

                if (null != data)
                {
                    string state = string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.DeviceStateWithCode, data.CodeDescriptionLocalized, data.Code);
                    SetDeviceStateLabelText(state);

                    // init the DeviceStateLabel
                    DeviceStateLabel.BackColor = GetDeviceLEDColor(Instrument, ModuleUnderTest);
                }

                else
                {
                    // Gray is the same colour GetDeviceLEDColor uses when no state gives a
                    // specific colour.
                    DeviceStateLabel.BackColor = System.Drawing.Color.Gray;
                }

                FillStateMachineListView();
                FillFeedbackEventListView();
            }
            else
            {
                DeviceGroupBox.Text = "";
                this.ClearStateListView();
                this.ClearFeedbackListView();
                DeviceStateLabel.BackColor = System.Drawing.Color.Gray;
            }
        }

        /// <summary>
        /// DeviceStateLabel_MouseHover.
        /// </summary>
        private void DeviceStateLabel_MouseHover(object sender, EventArgs e)
        {
            // Shows every state text collected since the last module selection, one per line.
            this.DeviceStateToolTip.Show(deviceStates, DeviceStateLabel);
        }

        /// <summary>
        /// Starts the timer that refreshes the actuals list.
        /// </summary>
        private void StartUpdateTimer()
        {
            // A System.Windows.Forms.Timer raises Tick on the UI thread, so UpdateActualsListView
            // can touch listView3 directly.
            mActualTimer = new System.Windows.Forms.Timer();
            //Set desired interval in milliseconds
            mActualTimer.Interval = 1000;
            // Each tick redraws the actuals list from the values Test_OnActual last stored.
            mActualTimer.Tick += new EventHandler(mActualTimer_Tick);
            //Start the timer
            mActualTimer.Start();
        }

        /// <summary>
        /// mActualTimer_Tick.
        /// </summary>
        private void mActualTimer_Tick(object sender, EventArgs e)
        {
            UpdateActualsListView();
        }

        /// <summary>
        /// UpdateActualsListView.
        /// </summary>
        private void UpdateActualsListView()
        {
            // All rows are recreated on each tick, one per monitored actual per module, in
            // dictionary order.
            listView3.Items.Clear();
            foreach (KeyValuePair<string, List<ActualParameter>> moduleID in mActualsObservedList)
            {
                foreach (ActualParameter act in moduleID.Value)
                {
                    ListViewItem item = listView3.Items.Add(moduleID.Key);
                    item.SubItems.Add(act.Title);
                    item.SubItems.Add(act.Value);
                }
            }
        }

        /// <summary>
        /// StartMonitoring.
        /// </summary>
        private void StartMonitoring()
        {
            LCReplyData reply;
            // The placeholder receives all query instructions for one module, joined with
            // semicolons.
            const string startMonitoring = "MONI:STRT 1,\"{0}\"";

            // Both dictionaries are recreated here; until this runs mSignalsObservedList is null,
            // and GetAvailableSignals returns no signals.
            mActualsObservedList = new Dictionary<string, List<ActualParameter>>();
            mSignalsObservedList = new Dictionary<string, List<SignalParameter>>();
            foreach (LC1100Module module1 in Instrument.Modules)
            {
                string queryInstruction = "";
                List<ActualParameter> monitoredActuals = new List<ActualParameter>();
                // Each configured actual that matches the module gets its own copy, tagged with
                // the module identifier and starting at "0".
                foreach (var act in mActuals)
                {
                    if (act.IsValidForModule(module1) == true)
                    {
                        // create new instance for each module
                        ActualParameter newActual = new ActualParameter(act.ValidForModule, act.Title, act.Instruction, act.Position);
                        newActual.SetModuleID = module1.ModuleUniqueIdentifier;
                        newActual.Value = "0";
                        // Example: two actuals with query instructions "A?" and "B?" give
                        // "A?;B?;", which is sent as MONI:STRT 1,"A?;B?;".
                        queryInstruction += newActual.QueryInstruction + ";";
                        monitoredActuals.Add(newActual);
                    }
                }

                if (!string.IsNullOrEmpty(queryInstruction))
                {
                    // The monitoring channel is opened only for modules with at least one matching
                    // actual; a failed open or a refused start shows a message and leaves that
                    // module unmonitored.
                    if (Instrument.OpenChannel(module1, "MO"))
                    {
                        reply = Instrument.SendCommand(module1, string.Format(startMonitoring, queryInstruction));
                        if (!reply.IsAcceptedCommand)
                        {
                            MessageBox.Show(string.Format(Strings.DeviceNoMonitorData, module1.ModuleUniqueIdentifier));
                        }
                        else
                        {
                            // Only here does a module enter the observed list, so Test_OnActual
                            // ignores modules whose start failed.
                            mActualsObservedList.Add(module1.ModuleUniqueIdentifier, monitoredActuals);
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Strings.DeviceNoMonitorData, module1.ModuleUniqueIdentifier));
                    }
                }
            }

            // The actuals handler is attached only if at least one module is monitored;
            // StopMonitoring detaches it under the same condition.
            if (mActualsObservedList.Count > 0)
            {
                Test.OnActual += new EventHandler<ComponentDataEventArgs>(Test_OnActual);
            }

            // The signal handler is attached even when no signal is recorded yet, because signals
            // are added later through AddSignal_Click.
            Test.OnSignalData += new EventHandler<ComponentDataEventArgs>(Test_OnSignalData);

            // A new timer is created on each call.
            StartUpdateTimer();

        }

        /// <summary>
        /// StopMonitoring.
        /// </summary>
        private void StopMonitoring()
        {
            // The timer is always stopped. Channels are closed only when at least one module was
            // observed.
            mActualTimer.Stop();
            // Channels are closed only if at least one module's monitoring was started.
            if (mActualsObservedList.Count > 0)
            {
                Test.OnActual -= new EventHandler<ComponentDataEventArgs>(Test_OnActual);

                foreach (LC1100Module module1 in Instrument.Modules)
                {
                    // The flag ends false when any configured actual matches the module, and only
                    // then is that module's "MO" channel closed.
                    bool hasActuals = true;
                    foreach (ActualParameter act in mActuals)
                    {
                        if (act.IsValidForModule(module1))
                        {
                            hasActuals = false;
                        }
                    }

                    if (!hasActuals)
                    {
                        // This closes the channel for every module with a matching actual, whether
                        // or not its monitoring start had been accepted.
                        Instrument.CloseChannel(module1, "MO");
                    }
                }
            }
        }

        /// <summary>
        /// GetAvailableSignals.
        /// </summary>
        /// <returns>an array of signals.</returns>
        private SignalParameter[] GetAvailableSignals()
        {
            bool bAdd = true;
            List<SignalParameter> signals = new List<SignalParameter>();

            // Returns fresh copies of the configured signals that match the selected module and
            // are not already recorded for it.
            if (mSignals != null)
            {
                foreach (var sig in mSignals)
                {
                    bAdd = true;
                    if (sig.IsValidForModule(ModuleUnderTest))
                    {
                        // Before StartMonitoring has run this dictionary is null, and the method
                        // then returns an empty array.
                        if (mSignalsObservedList != null)
                        {
                            // Example: if "Pressure" is already recorded for this module, a
                            // configured "Pressure" signal is left out even if its position
                            // differs, because matching uses only the title.
                            if (mSignalsObservedList.ContainsKey(ModuleUnderTest.ModuleUniqueIdentifier))
                            {
                                List<SignalParameter> usedSignals = mSignalsObservedList[ModuleUnderTest.ModuleUniqueIdentifier];
                                foreach (SignalParameter usedSig in usedSignals)
                                {
                                    // Matching is by the exact title.
                                    if (usedSig.Title == sig.Title)
                                    {
                                        bAdd = false;
                                        break;
                                    }
                                }
                            }
                            if (bAdd)
                            {
                                // A new instance is made so that each module's recorded points and
                                // module identifier stay separate from the configuration entry.
                                SignalParameter newSig = new SignalParameter(sig.ValidForModule, sig.Title, sig.Instruction, sig.Position, sig.NumDataPoints, sig.Scale);
                                newSig.SetModuleID = ModuleUnderTest.ModuleUniqueIdentifier;
                                signals.Add(newSig);
                            }
                        }
                    }
                }
            }
            return signals.ToArray();
        }

        /// <summary>
        /// AddSignal.
        /// </summary>
        /// <returns>returns true on success.</returns>
        private bool AddSignal(SignalParameter sig)
        {
            bool ret = true;
            bool addSignals = true;
            string setInstruction;
            List<SignalParameter> sigList = new List<SignalParameter>();
            List<SignalParameter> observed = new List<SignalParameter>();
            LCReplyData reply;

            // set channel only if RawData (or SigMon) needs to be acti-ed
            // check for instruction
            if (!string.IsNullOrEmpty(sig.Instruction))
            {
                //send instruction to instrument
                reply = Instrument.SendCommand(ModuleUnderTest, sig.Instruction);
                // The results of all instructions are combined with AND, so one refused
                // instruction makes the whole add fail.
                ret &= reply.IsAcceptedCommand;
            }
            // check for signals
            if (mSignalsObservedList.ContainsKey(ModuleUnderTest.ModuleUniqueIdentifier))
            {
                // When the module already records signals, the full list for the instrument is the
                // existing ones plus the new one, and no channel needs to be opened.
                if (mSignalsObservedList.TryGetValue(ModuleUnderTest.ModuleUniqueIdentifier, out observed))
                {
                    foreach (SignalParameter param in observed)
                    {
                        // Copies are used only to build the instrument instruction; the new signal
                        // is added to the observed list itself further below.
                        sigList.Add(new SignalParameter(param.ValidForModule, param.Title, param.Instruction, param.Position, param.NumDataPoints, param.Scale));
                    }
                    sigList.Add(sig);
                }
                // False means the module already has an entry, so the channel is already open and
                // the new signal is appended to the existing list.
                addSignals = false;
            }
            else
            {
                // First signal for this module: the list holds just the new signal, and it becomes
                // the module's observed list if all instructions succeed.
                sigList = new List<SignalParameter>();
                sigList.Add(sig);
            }

            //configure rawDataCU
            if (ModuleUnderTest.HasCU("RDSIGMON"))
            {
                List<string> cmdNums = new List<string>();
                if (addSignals == true)
                {
                    // Modules that have the RDSIGMON component use this channel; others use the RD
                    // channel in the branch below.
                    ret &= Instrument.OpenChannel(ModuleUnderTest, "RDSIGMON");
                }

                // Lists every selected position separated by commas; the trailing comma is removed
                // below. Example: positions 1 and 3 give "RAWD:CSIGMON:SET 1,3".
                foreach (SignalParameter param in sigList)
                {
                    cmdNums.Add(param.Position.ToString());
                    cmdNums.Add(",");
                }

                // sigList always holds at least the new signal, so there is a trailing comma to
                // remove.
                cmdNums.RemoveAt(cmdNums.Count - 1);

                setInstruction = "RAWD:CSIGMON:SET ";

                foreach (string s in cmdNums) setInstruction += s;

                // The full set of positions is sent each time, so an added signal does not replace
                // the ones already recorded.
                reply = Instrument.SendCommand(ModuleUnderTest, setInstruction);
                ret &= reply.IsAcceptedCommand;

                //start
                reply = Instrument.SendCommand(ModuleUnderTest, "RAWD:SIGMON 1");
                ret &= reply.IsAcceptedCommand;
            }
            else
            {
                if (addSignals == true)
                {
                    // On the first signal for the module the channel is opened and raw data is
                    // stopped, reset and started before the selection is set.
                    ret &= Instrument.OpenChannel(ModuleUnderTest, "RD");
                    // This reset runs only when the channel is newly opened; later additions only
                    // restart via the STOP/STRT pair below.
                    reply = Instrument.SendCommand(ModuleUnderTest, "RAWD:STOP;RAWD:RSET;RAWD:STRT");
                    ret &= reply.IsAcceptedCommand;
                }

                // this command has to contain all selected signals
                int value = 0;
                foreach (SignalParameter param in sigList)
                {
                    // Each position sets one bit of a mask holding all selected signals. Example:
                    // positions 1 and 3 give 2 + 8 = 10, sent as "RAWS 10".
                    value += (int)(1 << param.Position);
                }

                // The mask must contain every selected signal, since this instruction sets the
                // whole selection at once.
                setInstruction = "RAWS " + value.ToString();

                // set signal
                reply = Instrument.SendCommand(ModuleUnderTest, setInstruction);
                ret &= reply.IsAcceptedCommand;

                //restart
                reply = Instrument.SendCommand(ModuleUnderTest, "RAWD:STOP;RAWD:STRT");
                // Raw data is stopped and started again so the new mask takes effect.
                ret &= reply.IsAcceptedCommand;
            }

            if (ret)
            {
                // The dictionary is changed only after every instruction succeeded, and under the
                // same lock the signal-data callback takes.
                lock (mSignalsObservedList)
                {
                    if (addSignals == true)
                        mSignalsObservedList.Add(ModuleUnderTest.ModuleUniqueIdentifier, sigList);
                    else
                        observed.Add(sig);
                }
            }
            return ret;
        }

        #region command generic
        /// <summary>
        /// FillCmdGroup.
        /// fills module specific commands in commands group
        /// </summary>
        private void FillCmdGroup()
        {
            // The group box exists only after AddGenericControlCommandsGroup has run; until then
            // this does nothing.
            if (panel1.Controls.ContainsKey(Strings.GroupBoxGenericCmdText))
            {
                GroupBox cmdGroup = panel1.Controls[Strings.GroupBoxGenericCmdText] as GroupBox;
                ClearCommandGroup(cmdGroup);
                FillCommandGroup(cmdGroup);
            }
        }

        /// <summary>
        /// AddGenericControlPanel.
        /// Creates a generic control panel for the command group.
        /// </summary>
        private Panel AddGenericControlPanel()
        {
            // Each call returns a new panel that fills the group box and scrolls when the command
            // controls exceed its height.
            Panel retPanel = new Panel();
            retPanel.AutoScroll = true;
            retPanel.Location = new System.Drawing.Point(5, 15);
            retPanel.Name = GenericControlPanel;
            retPanel.AutoSize = false;
            retPanel.Padding = new Padding(3);
            retPanel.Dock = DockStyle.Fill;
            // Copies the screen's current background; SetBackColor later also reaches this panel.
            retPanel.BackColor = BackColor;

            return retPanel;
        }
        /// <summary>
        /// AddGenericControlCommandsGroup.
        /// Adds a generic control groupbox command ControlScreen to panel1.
        /// </summary>
        private void AddGenericControlCommandsGroup()
        {
            // Created once during initialization; FillCmdGroup finds it again through the name set
            // below.
            GroupBox retGroupBox = new GroupBox();
            retGroupBox.Location = new System.Drawing.Point(0, 0);
            retGroupBox.Text = Strings.GroupBoxGenericCmdText;
            // The localized text serves as both caption and lookup key, so FillCmdGroup must use
            // the same string.
            retGroupBox.Name = Strings.GroupBoxGenericCmdText;
            retGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            retGroupBox.AutoSize = true;
            retGroupBox.Dock = DockStyle.Fill;
            retGroupBox.BackColor = BackColor;
            panel1.Controls.Add(retGroupBox);
        }

        /// <summary>
        /// Fills the command group with module specific command controls.
        /// </summary>
        /// <param name="gp">The component to contain the controls.</param>
        private void FillCommandGroup(GroupBox gp)
        {
            // Layout is suspended while controls are added and resumed with a forced layout once
            // all are in place.
            Panel genericPanel = AddGenericControlPanel();
            genericPanel.SuspendLayout();
            // Add module specific commands
            // n commands with text input field, textbox title, and a button to send command to device

            int suggestedHeight = 0;
            int genericWidth = genericPanel.Width;
            int positionY = 0;

            // Button groups are added first, then numeric commands, then the free command line;
            // each is filtered by the selected module.
            foreach (ModuleSpecificButtonGroup cmd in mControlButtons)
            {
                if (cmd.IsValidForModule(ModuleUnderTest))
                {
                    suggestedHeight += AddGenericButtonGroup(genericPanel, cmd);
                }
            }

            // Each numeric command may send its query instruction to the module while the panel is
            // being built.
            foreach (ModuleSpecificControlCommand cmd in mControlCommands)
            {
                if (cmd.IsValidForModule(ModuleUnderTest))
                {
                    suggestedHeight += AddGenericNumTextbox(genericPanel, cmd);
                }
            }

            if (mShowCommandLine)
            {
                suggestedHeight += AddGenericCommandbox(genericPanel);
            }

            // Nonzero heights only signal that some controls were added; if none were, a label
            // explains that the module has no control instructions.
            if (0 == suggestedHeight)
            {
                Label noCtrlInfo = AddLabelNoCtrlInstructions(genericPanel);
                suggestedHeight = noCtrlInfo.Height;
            }

            gp.Controls.Add(genericPanel);

            // AddGenericButtonGroup also moves the splitter; this call sets the final distance
            // after all controls are added.
            splitContainer1.SplitterDistance = 10;
            genericPanel.ResumeLayout(true);
        }

        /// <summary>
        /// AddLabelNoCtrlInstructions.
        /// </summary>
        private Label AddLabelNoCtrlInstructions(Panel p)
        {
            Label label = new Label();
            label.Text = Strings.DeviceNoControlInstructions;
            label.AutoSize = true;
            label.Location = new System.Drawing.Point(5, 5);
            p.Controls.Add(label);

            return label;
        }

        /// <summary>
        /// Clears the command group from module specific command controls.
        /// </summary>
        /// <param name="gp">The component to contain the controls.</param>
        private void ClearCommandGroup(GroupBox gp)
        {
            // The helpers are detached before their text boxes are disposed below.
            foreach (NumEditHelper myHelper in mEditHelpers)
            {
                myHelper.RemoveNumEditHelper();
            }
            mEditHelpers.Clear();
            // The controls are copied to a list first, because disposing a control removes it from
            // gp.Controls while it is being iterated.
            foreach (Control c in gp.Controls.Cast<Control>().ToList())
            {
                c.Dispose();
            }
            gp.Controls.Clear();
        }

        /// <summary>
        /// SetBackColor.
        /// </summary>
        public void SetBackColor(Control parent, Color backColor)
        {
            if (parent == null)
            {
                return;
            }
            // Walks the whole control tree depth-first; button groups and group boxes or panels
            // are recoloured, and all other controls are only searched for children.
            foreach (Control c in parent.Controls)
            {
                if (c is ControlScreenButtonGroup)
                {
                    ControlScreenButtonGroup csbg = c as ControlScreenButtonGroup;
                    try
                    {
                        // A transparent colour is replaced with the background of
                        // splitContainer1's first panel, where the command controls live.
                        if (Color.Transparent == backColor)
                        {
                            csbg.BackColor = splitContainer1.Panel1.BackColor;
                        }
                        else
                        {
                            csbg.BackColor = backColor;
                        }
                    }
                    catch { }
                    // The inner group box is given the colour the button group ended up with,
                    // including when the assignment above failed.
                    csbg.GroupBox.BackColor = csbg.BackColor;
                }
                else if (c is GroupBox || c is Panel)
                {
                    try
                    {
                        if (Color.Transparent == backColor)
                        {
                            // For a transparent colour, group boxes and panels take their parent's
                            // current colour instead.
                            if (c.Parent != null)
                            {
                                c.BackColor = c.Parent.BackColor;
                            }
                            else
                            {
                                c.BackColor = backColor;
                            }
                        }
                        else
                        {
                            c.BackColor = backColor;
                        }
                    }
                    catch { }
                }
                // Recursion covers controls nested at any depth, including panels inside the group
                // boxes.
                SetBackColor(c, backColor);
            }
        }

        /// <summary>
        /// CorrectButtonGroupsButtonSizes.
        /// </summary>
        private void CorrectButtonGroupsButtonSizes(Panel p, int minButtonWidth, int minButtonHeight)
        {
            ControlScreenButtonGroup csbg = null;
            // Only direct children of the panel that are button groups get the minimum size.
            foreach (Control c in p.Controls)
            {
                csbg = c as ControlScreenButtonGroup;
                if (csbg != null)
                {
                    csbg.MinButtonWidth = minButtonWidth;
                    csbg.MinButtonHeight = minButtonHeight;
                }
            }
        }

        /// <summary>
        /// CreateGroupBox.
        /// </summary>
        private GroupBox CreateGroupBox(Panel parent, string text)
        {
            GroupBox groupBox = new GroupBox();
            groupBox.Width = 200;
            // Docked at the top with a default width; the real width follows the panel.
            groupBox.Dock = DockStyle.Top;
            groupBox.Text = text;
            groupBox.BackColor = parent.BackColor;
            parent.Controls.Add(groupBox);
            // With top docking, bringing the new box to the front places it below the boxes added
            // before it, so groups stack in the order they were created.
            groupBox.BringToFront();
            return groupBox;
        }

        /// <summary>
        /// CreateTextBoxWithSendButton.
        /// </summary>
        private void CreateTextBoxWithSendButton(GroupBox parent, ref TextBox textbox, ref Button button)
        {
            textbox = new TextBox();
            button = new Button();
            textbox.Location = new System.Drawing.Point(10, 20);
            // The text box fills the width left after the button and margins. Example: a client
            // width of 194 and a default 75-pixel button give a text box 89 pixels wide.
            textbox.Width = parent.ClientSize.Width - button.Width - 30;
            textbox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            button.Text = Strings.BtnSendText;
            // The button sits 20 pixels to the right of where the text box starts, at x = 109 in
            // the example above, and is anchored right so it follows resizes.
            button.Location = new System.Drawing.Point(textbox.Width + 20, 20);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.Click += new System.EventHandler(this.btn_generic_textcontrol_Click);
            // The group box height fits one row: 30 pixels of caption and margin plus the button
            // height, 53 with a default 23-pixel button.
            parent.Height = 30 + button.Height;
            parent.Controls.Add(button);
            parent.Controls.Add(textbox);
        }
        /// <summary>
        /// CreateComboBoxWithSendButton.
        /// </summary>
        private void CreateComboBoxWithSendButton(GroupBox parent, ref ComboBox combobox, ref Button button)
        {
            combobox = new ComboBox();
            button = new Button();
            combobox.Location = new System.Drawing.Point(10, 20);
            combobox.Width = parent.ClientSize.Width - button.Width - 30;
            combobox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            button.Text = Strings.BtnSendText;
            button.Location = new System.Drawing.Point(combobox.Width + 20, 20);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.Click += new System.EventHandler(btn_generic_combobox_Click);
            // The combo box points to its button so the TextChanged and KeyPress handlers can find
            // it.
            combobox.Tag = button as Button;
            // The send button is enabled only while the combo box holds text.
            combobox.TextChanged += new EventHandler(combobox_TextChanged);
            parent.Height = 30 + button.Height;
            parent.Controls.Add(button);
            parent.Controls.Add(combobox);
        }

        private void combobox_TextChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                Button btn = cb.Tag as Button;
                if(btn!=null)
                {
                    // Empty text disables the button, so an empty command line cannot be sent.
                    btn.Enabled = !string.IsNullOrEmpty(cb.Text);
                }
            }
        }

        /// <summary>
        /// AddGenericControl.
        /// </summary>
        /// <param name="p">Panel</param>
        /// <param name="mscc">ModuleSpecificControlCommand</param>
        private int AddGenericNumTextbox(Panel p, ModuleSpecificControlCommand mscc)
        {
            GroupBox groupBox = CreateGroupBox(p, mscc.GroupBoxText);
            System.Windows.Forms.TextBox tBox = null;
            System.Windows.Forms.Button btn = null;
            CreateTextBoxWithSendButton(groupBox, ref tBox, ref btn);
            // The button carries both the text box and the command template; the click handler
            // puts them together into the instruction.
            btn.Tag = new ControlCmdPartner(tBox, mscc.ModuleCmd);

            // initialize the textbox
            double initVal = QueryParameter(mscc);
            // NaN means there was no query instruction or the query failed, so the configured
            // initial value is used instead.
            if (Double.IsNaN(initVal)) initVal = mscc.TextBoxInitialValue;
            // The helper keeps the box within Minimum and Maximum using mErrProv; it is tracked so
            // ClearCommandGroup can detach it.
            NumEditHelper h = new NumEditHelper(tBox, mErrProv, initVal, mscc.Minimum, mscc.Maximum, mscc.Format);
            mEditHelpers.Add(h);

            // Returns the group box height, which the caller uses only to tell whether any control
            // was added.
            return groupBox.Size.Height;

        }

        /// <summary>
        /// QueryParameter.
        /// </summary>
        /// <param name="mscc">ModuleSpecificControlCommand</param>
        private double QueryParameter(ModuleSpecificControlCommand mscc)
        {
            double value = double.NaN;
            bool error = false;
            // Returns NaN when there is no query instruction, when the instruction is refused, or
            // when the reply is not a number.
            if (!string.IsNullOrEmpty(mscc.QueryInstruction))
            {
                LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, mscc.QueryInstruction);
                if (reply.IsAcceptedCommand)
                {
                    string back = reply.Reply;

                    // special treatment for the TempControlCU (has also more parameters in one instruction)
                    if (mscc.ModuleCmd.Contains("@"))
                    {
                        int position = -1;
                        // With several parameters in one instruction, the comma field that holds
                        // "@" picks the reply field. Example: command "TEMP 1,@" gives position 1,
                        // so a reply "1,25.0" yields 25.0.
                        string[] instruction = mscc.ModuleCmd.Split(',');
                        for (int i = 0; i < instruction.Length; ++i)
                        {
                            if (instruction[i].Contains("@"))
                            {
                                position = i;
                                break;
                            }
                        }

                        // The reply is split the same way as the command, and the field at the
                        // same index is used.
                        string[] temp = back.Split(',');
                        back = temp[position];
                    }

                    double dValue = 0.0;
                    // The invariant culture makes the reply parse with a dot as decimal separator
                    // whatever the user's locale.
                    if (Double.TryParse(back, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out dValue))
                    {
                        value = dValue;
                    }
                    else
                    {
                        error = true;
                    }
                }
                else
                {
                    error = true;
                }

                if (error)
                {
                    // The user is told which query failed for which module; the caller then falls
                    // back to the initial value.
                    MessageBox.Show(string.Format(Strings.CSErrorQueryParamter, mscc.QueryInstruction, ModuleUnderTest.ModuleUniqueIdentifier), mscc.GroupBoxText);
                }
            }
            return value;
        }

        /// <summary>
        /// AddGenericButtonGroup.
        /// </summary>
        /// <param name="p">Panel</param>
        /// <param name="msbg">ModuleSpecificButtonGroup</param>
        private int AddGenericButtonGroup(Panel p, ModuleSpecificButtonGroup msbg)
        {
            ControlScreenButtonGroup groupButtonLampControl = new ControlScreenButtonGroup();
            groupButtonLampControl.GroupBox.Text = msbg.GroupBoxText;

            GroupBox cmdGroup = groupButtonLampControl.GroupBox;
            cmdGroup.BackColor = BackColor;

            const int distance = 10;

            foreach (string[] btn in msbg.Buttons)
            {
                // Each configured pair is caption and instruction; the instruction is stored in
                // the button's Tag and sent unchanged on click.
                Button b = groupButtonLampControl.AddButton(btn[0]);
                b.Tag = btn[1];
                b.Click += new EventHandler(btn_generic_button_Click);
            }

            // The largest button height and width seen so far for this module are kept across
            // groups.
            if (groupButtonLampControl.ButtonHeight > mButtonGroupButtonHeight)
                mButtonGroupButtonHeight = groupButtonLampControl.ButtonHeight;

            if (groupButtonLampControl.ButtonWidth > mButtonGroupButtonWidth)
                mButtonGroupButtonWidth = groupButtonLampControl.ButtonWidth;

            p.Controls.Add(groupButtonLampControl);
            // Every button group in the panel gets the shared minimum size, so groups added
            // earlier grow to match the largest buttons.
            CorrectButtonGroupsButtonSizes(p, mButtonGroupButtonWidth, mButtonGroupButtonHeight);
            // Moves splitContainer1's splitter to just past the panel's width.
            splitContainer1.SplitterDistance = p.Width + 1;
            return groupButtonLampControl.Height;

        }

        /// <summary>
        /// AddGenericCommandbox.
        /// </summary>
        /// <param name="p">Panel</param>
        private int AddGenericCommandbox(Panel p)
        {
            GroupBox groupBox = CreateGroupBox(p, Strings.GroupBoxGenericCommand);
            System.Windows.Forms.ComboBox cb = null;
            System.Windows.Forms.Button btn = null;
            CreateComboBoxWithSendButton(groupBox, ref cb, ref btn);
            // The empty command string means the combo box text is sent as the whole instruction
            // by btn_generic_combobox_Click.
            btn.Tag = new ControlCmdPartner(cb, "");
            // Lets c_KeyPress find the send button when Enter is pressed in the combo box.
            cb.Tag = btn;
            cb.KeyPress += new KeyPressEventHandler(c_KeyPress);
            if (null != ModuleUnderTest)
            {
                try
                {
                    // The first time a module type is seen it gets an empty history; on later
                    // builds its stored commands fill the drop-down with the first one selected.
                    if (!mCommandLineHistory.ContainsKey(ModuleUnderTest.ModuleType))
                    {
                        mCommandLineHistory.Add(ModuleUnderTest.ModuleType, new List<string>());
                    }
                    else
                    {
                        List<string> a = null;

                        // The history list itself is shared, so commands added later by
                        // btn_generic_combobox_Click are kept for the next rebuild.
                        if (mCommandLineHistory.TryGetValue(ModuleUnderTest.ModuleType, out a))
                        {
                            cb.Items.AddRange(a.ToArray());
                            if (cb.Items.Count > 0)
                                cb.SelectedIndex = 0;
                        }
                    }

                }
                catch
                {
                    //cannot find pump under test in available pumps
                }
            }
            return groupBox.Size.Height;


        }

        /// <summary>
        /// c_KeyPress.
        /// </summary>
        private void c_KeyPress(object sender, KeyPressEventArgs e)
        {
            //if Enter
            if (e.KeyChar == (char)Keys.Enter || e.KeyChar == (char)Keys.Return)
            {
                // Enter and Return have the same character code, so either check triggers the
                // button linked through the Tag.
                Control c = sender as Control;
                if (c != null)
                {
                    // The Tag is set to the send button by AddGenericCommandbox.
                    Button b = c.Tag as Button;
                    b.PerformClick();
                }
            }
        }

        /// <summary>
        /// btn_generic_textcontrol_Click.
        /// </summary>
        private void btn_generic_textcontrol_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Button btn = sender as Button;
            ControlCmdPartner pair = btn.Tag as ControlCmdPartner;
            string sInstruction = pair.cmd;
            // Example: template "FLOW @" with text "1.5" gives "FLOW 1.5"; template "FLOW" gives
            // the same by appending a space and the text.
            if (pair.cmd.Contains("@"))
            {
                // Each "@" in the template is replaced with the text box content.
                sInstruction = pair.cmd.Replace("@", pair.ctrl.Text);
            }
            else
            {
                sInstruction = pair.cmd + " " + pair.ctrl.Text;
            }

            // Commands go to the module selected at the time of the click.
            SendInstructionToModule(ModuleUnderTest, sInstruction);

        }

        /// <summary>
        /// btn_generic_button_Click.
        /// </summary>
        private void btn_generic_button_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Button btn = sender as Button;
            // The Tag holds the full instruction set from the configuration, so the button sends
            // it as is.
            string sInstruction = btn.Tag as string;
            string cmd = sInstruction;
            SendInstructionToModule(ModuleUnderTest, cmd);
        }

        /// <summary>
        /// btn_generic_combobox_Click.
        /// </summary>
        private void btn_generic_combobox_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Button btn = sender as Button;
            ControlCmdPartner pair = btn.Tag as ControlCmdPartner;
            System.Windows.Forms.ComboBox cb = pair.ctrl as System.Windows.Forms.ComboBox;
            // An empty command line is not sent.
            if (cb != null && !string.IsNullOrEmpty(cb.Text))
            {
                string sInstruction = cb.Text;
                // Only accepted commands are added to the history; a refused one is still logged
                // in listView4 and in the result.
                LCReplyData reply = SendInstructionToModule(ModuleUnderTest, sInstruction);

                if (reply.IsAcceptedCommand)
                {
                    List<string> his = null;
                    // The history is keyed by module type, which was added when the command box
                    // was built for that type.
                    if (mCommandLineHistory.TryGetValue(ModuleUnderTest.ModuleType, out his))
                    {
                        // Duplicates are skipped, so each accepted command appears once in the
                        // history and in the drop-down.
                        if (!his.Contains(reply.Command))
                        {
                            his.Add(reply.Command);
                            cb.Items.Add(reply.Command);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// SendInstructionToModule.
        /// </summary>
        /// <param name="mod">Module</param>
        /// <param name="instruction">string</param>
        private LCReplyData SendInstructionToModule(LC1100Module mod, string instruction)
        {
            LCReplyData reply = Instrument.SendCommand(mod, instruction);
            // Every instruction sent through the screen is logged with reply text, module and
            // local time.
            ListViewItem row = this.listView4.Items.Add(reply.UnParsed);
            row.SubItems.Add(mod.ModuleUniqueIdentifier);
            row.SubItems.Add(DateTime.Now.ToString());
            //scroll to end
            this.listView4.Items[listView4.Items.Count - 1].Selected = true;
            // The newest row was selected just above; this scrolls it into view.
            this.listView4.EnsureVisible(listView4.Items.Count - 1);

            // The same reply is also written into that module's result table.
            AddInstructionToResult(reply);

            return reply;
        }

        /// <summary>
        /// AddCommandSets.
        /// </summary>
        private void AddCommandSets()
        {
            // The lists are recreated before the file is read, so a failed load leaves them empty
            // and no configured controls, actuals or signals are shown.
            mControlCommands = new List<ModuleSpecificControlCommand>();
            mControlButtons = new List<ModuleSpecificButtonGroup>();
            mActuals = new List<ActualParameter>();
            mSignals = new List<SignalParameter>();

            XmlElement tmpRoot = null;
            XmlDocument xDoc = new XmlDocument();
            // first check documents on the Desktop
            string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), @"ControlScreenConfig.xml");
            // A config file on the desktop takes priority; the copy in the default tests directory
            // is used only when none is on the desktop.
            string defaultPath = System.IO.Path.Combine(LdtBase.AutomationControl.DefaultTestsDirectory.FullName, @"ControlScreenConfig.xml");
            if (System.IO.File.Exists(path))
            {
                try
                {
                    xDoc.Load(path);
                }

                catch (Exception e)
                {
                    // A file that exists but cannot be parsed stops loading at once, leaving all
                    // settings at their defaults.
                    MessageBox.Show(e.Message, "Load of " + "ControlScreenConfig.xml" + " failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            else if (System.IO.File.Exists(defaultPath))
            {
                try
                {
                    xDoc.Load(defaultPath);
                }
                catch (Exception ef)
                {
                    MessageBox.Show(ef.Message, "Load of " + "ControlScreenConfig.xml" + " failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                // Without either file, the method returns before the display flags are set, so the
                // module grid stays hidden.
                MessageBox.Show("Error", "Load of " + "ControlScreenConfig.xml" + " failed, and no file specified", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Parsing below runs in one try block: a missing required attribute throws and is
            // reported by the catch at the end, keeping whatever entries were read before it.
            tmpRoot = xDoc.DocumentElement;
            try
            {
                // get global settings
                mShowCommandLine = false;
                bool val;
                // Only the first CommandLine element whose Show attribute parses as a boolean sets
                // the flag; without one the command line stays hidden.
                XmlNodeList nodes = tmpRoot.GetElementsByTagName("CommandLine");
                foreach (XmlNode node in nodes)
                {
                    XmlAttribute attr = node.Attributes["Show"];
                    // Attributes["Show"] is null when the attribute is missing, which throws into
                    // the outer catch.
                    if (bool.TryParse(attr.Value, out val))
                    {
                        mShowCommandLine = val;
                        break;
                    }
                }

                XmlNodeList moduleGridNodes = tmpRoot.GetElementsByTagName("ModuleGrid");
                // The grid is shown by default when there is no ModuleGrid element.
                mShowModuleGrid = true;
                foreach (XmlNode moduleGridNode in moduleGridNodes)
                {
                    XmlAttribute attr = moduleGridNode.Attributes["Show"];
                    // TryParse writes false into the flag when it fails, so an unreadable Show
                    // value hides the grid unless a later element parses.
                    if (bool.TryParse(attr.Value, out mShowModuleGrid))
                    {
                        break;
                    }
                }

                //get configuration for the commands to send
                XmlNodeList nodeList = tmpRoot.GetElementsByTagName("ModuleGroup");
                foreach (XmlNode node2 in nodeList)
                {
                    XmlNodeList modNodes = node2.SelectNodes("Module");
                    foreach (XmlNode modNode in modNodes)
                    {
                        // The Pattern attribute applies to every command, button group, actual and
                        // signal inside this Module element; it is what IsValidForModule checks
                        // later.
                        string module = modNode.Attributes.GetNamedItem("Pattern").Value;
                        XmlNodeList cmdNodes = modNode.SelectNodes("Command");
                        // get all commands
                        foreach (XmlNode cmd in cmdNodes)
                        {
                            string title, instruction, format;
                            string query = "";
                            double init = 0.0, min = 0.0, max = 0.0, formatValue = 0.0;
                            bool bValidAttribute = true;
                            title = cmd.Attributes["Title"].Value;
                            instruction = cmd.Attributes["Instruction"].Value;
                            format = cmd.Attributes["Format"].Value;

                            // An explicit Query attribute overrides the derived query; if it is
                            // present but empty a warning is shown and the query is derived as if
                            // it were absent.
                            if (cmd.Attributes["Query"] != null)
                            {
                                query = cmd.Attributes["Query"].Value;
                                if (string.IsNullOrEmpty(query))
                                    MessageBox.Show(string.Format(Strings.TestSetReadErrorAttribute, "Query", "<empty>"), title);
                            }

                            // Without a query, one is derived from the instruction. Example: "FLOW
                            // @" gives "FLOW?" and "PURGE" gives "PURGE?".
                            if (string.IsNullOrEmpty(query))
                            {
                                // if instruction has no parameter query the setting according to the instruction
                                if (instruction.Contains("@"))
                                {
                                    // Only the text before the first space is kept, so the
                                    // parameter placeholder is dropped from the query.
                                    string[] cmds = instruction.Split(' ');
                                    query = cmds[0] + "?";
                                }
                                else
                                {
                                    // The whole instruction gets a question mark appended.
                                    query = instruction + "?";
                                }
                            }

                            bValidAttribute &= GetAttributeDoubleParam(cmd.Attributes["InitVal"], System.Globalization.CultureInfo.InvariantCulture, out init);
                            bValidAttribute &= GetAttributeDoubleParam(cmd.Attributes["MinVal"], System.Globalization.CultureInfo.InvariantCulture, out min);
                            bValidAttribute &= GetAttributeDoubleParam(cmd.Attributes["MaxVal"], System.Globalization.CultureInfo.InvariantCulture, out max);
                            // Format is kept as text for the command but must also parse as a
                            // number, otherwise the command is skipped.
                            bValidAttribute &= GetAttributeDoubleParam(cmd.Attributes["Format"], System.Globalization.CultureInfo.InvariantCulture, out formatValue);
                            
                            if (bValidAttribute)
                            {
                                // A command is added only when all four numeric attributes parse;
                                // each one that fails has already shown its own message.
                                mControlCommands.Add(new ModuleSpecificControlCommand(module, title, instruction, init, min, max, format, query));
                            }
                        }

                        XmlNodeList controlBtnNodes = modNode.SelectNodes("ButtonGroup");
                        // get all buttons
                        foreach (XmlNode btnNode in controlBtnNodes)
                        {
                            string title, caption, command;
                            XmlNodeList buttonNodes;
                            
                            title = btnNode.Attributes["Title"].Value;

                            // The group gets the module pattern and title; its buttons are added
                            // one per Button child element.
                            ModuleSpecificButtonGroup cs = new ModuleSpecificButtonGroup(module, title);

                            buttonNodes = btnNode.SelectNodes("Button");
                            // get all buttons
                            foreach (XmlNode b in buttonNodes)
                            {
                                caption = b.Attributes["Title"].Value;
                                command = b.Attributes["Instruction"].Value;
                                // The button caption comes from Title and the instruction it sends
                                // from Instruction.
                                cs.AddButton(caption,command);
                            }
                            mControlButtons.Add(cs);
                        }

                        // get all actuals
                        XmlNodeList actuals = modNode.SelectNodes("Actual");
                        foreach (XmlNode node1 in actuals)
                        {
                            string title, instruction;
                            int position;
                           
                            bool bValidAttribute = true;
                            title = node1.Attributes["Title"].Value;
                            instruction = node1.Attributes["Instruction"].Value;

                           
                            // An actual with a non-integer position is skipped after a message;
                            // StartMonitoring copies the accepted ones per module.
                            bValidAttribute &= GetAttributeIntParam(node1.Attributes["Position"], out position);
                            if (bValidAttribute)
                            {
                                mActuals.Add(new ActualParameter(module, title, instruction, position));
                            }

                        }

                        // get all powersignals
                        XmlNodeList signals = modNode.SelectNodes("Signal");
                        foreach (XmlNode node1 in signals)
                        {
                            string title, instruction = "";
                            int position, numberOfDataPoints;
                            double scale;
                            bool bValidAttribute = true;
                            title = node1.Attributes["Title"].Value;
                            // Instruction is optional for signals; AddSignal sends it before
                            // configuring raw data only when it is not empty.
                            if (node1.Attributes["Instruction"] != null)
                            {
                                instruction = node1.Attributes["Instruction"].Value;
                            }

                            bValidAttribute &= GetAttributeIntParam(node1.Attributes["Position"], out position);
                            bValidAttribute &= GetAttributeIntParam(node1.Attributes["NumDataPoints"], out numberOfDataPoints);
                            // Position, NumDataPoints and Scale must all parse, or the signal is
                            // skipped.
                            bValidAttribute &= GetAttributeDoubleParam(node1.Attributes["Scale"], System.Globalization.CultureInfo.InvariantCulture, out scale);

                            if (bValidAttribute)
                            {
                                mSignals.Add(new SignalParameter(module, title, instruction, position, numberOfDataPoints, scale));
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Reports a parse failure without details; the entries read so far stay in the
                // lists.
                MessageBox.Show(Strings.TestSetReadError);
            }

            return;
        }

        /// <summary>
        /// Read a xml attribute as double
        /// </summary>
        bool GetAttributeDoubleParam(XmlAttribute attribute, IFormatProvider culture, out double val)
        {
            // Shows the attribute name and value when parsing fails, so the caller only needs to
            // combine the results.
            if (Double.TryParse(attribute.Value, System.Globalization.NumberStyles.Number, culture, out val) == false)
            {
                MessageBox.Show(string.Format(Strings.TestSetReadErrorAttribute, attribute.Name, attribute.Value));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Read a xml attribute as integer
        /// </summary>
        bool GetAttributeIntParam(XmlAttribute attribute, out int val)
        {
            // Parsed with the current culture, unlike the double attributes, which use the culture
            // passed in.
            if (Int32.TryParse(attribute.Value, out val) == false)
            {
                MessageBox.Show(string.Format(Strings.TestSetReadErrorAttribute, attribute.Name, attribute.Value));
                return false;
            }
            return true;
        }

        #endregion  // command generic

        #region ListView generic
        /// <summary>
        /// listViewGeneric_Resize.
        /// </summary>
        private void listViewGeneric_Resize(object sender, EventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView != null)
            {
                if (listView.Columns.Count > 0)
                {
                    // A width of -2 makes the last column fill the remaining width of the list
                    // view.
                    listView.Columns[listView.Columns.Count - 1].Width = -2;
                    listView.Refresh();
                }
            }
        }

        #endregion  // ListView generic

        #region Event Handler
        private void ControlScreenUI_VisibleChanged(object sender, EventArgs e)
        {
            // Recolours the control tree when visibility changes, so controls created while hidden
            // match the background.
            SetBackColor(this, this.BackColor);
        }

        private void ControlScreenUI_BackColorChanged(object sender, EventArgs e)
        {
            // Outside the LDT host a transparent background is replaced with GhostWhite; that
            // assignment raises this event again, and the else branch then recolours the children.
            if (Color.Transparent == this.BackColor)
            {
                if (!IsToolRunningInLDTApplication())
                    this.BackColor = Color.GhostWhite;
            }
            else
                SetBackColor(this, this.BackColor);
        }
        #endregion


    }
}
