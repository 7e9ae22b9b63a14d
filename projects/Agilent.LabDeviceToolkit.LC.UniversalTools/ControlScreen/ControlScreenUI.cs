/*
 * Runs the control panel for one module of an instrument at a time. The module grid picks the
 * module under test, and each new pick rebuilds the state display, the generated command controls
 * and the list of plottable signals. On UIInitialized the code reads an XML configuration into
 * lists of control commands, button groups, actuals and signals, opens monitor channels for the
 * actuals, and subscribes to the test's event, actual and signal notifications. Actual values are
 * written into shared parameter objects and copied into a list view by a one-second timer. Signal
 * data is collected under a lock on the observed-signals dictionary and plotted through
 * BeginInvoke. Module events and instructions sent from the generated controls are added to a
 * result record, which UIReleased completes with the command history and the collected signal
 * traces after monitoring stops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using System.Xml;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen
{
    /// <summary>
    /// This is the user interface of the Control Screen
    /// </summary>
    public partial class ControlScreenUI : LCCustomUIBase
    {
        #region Privates

        #region Private fields and constants

        /// <summary>
        /// The only plot on xyGraph1, created in DemoToolUI_UIInitialized. Test_OnSignalData and
        /// the signal combo handlers fill or clear it with the series of whichever signal is
        /// selected in cBoxSelectSignal. It stays null if no instrument was present at
        /// initialization.
        /// </summary>
        private XYPlot xyPlot1;

        /// <summary>
        /// Name given to the scrolling panel that FillCommandGroup creates inside the generic
        /// command group box.
        /// </summary>
        private const string GenericControlPanel = "GenericControlPanel";
        private const string GenericDebugOutput = "ListBoxDebugOutput";
        /// <summary>
        /// Used by the designer code as the Name of DeviceStateLabel.
        /// </summary>
        private const string GenericStateLabel = "DeviceStateLabel";


        private const int NUM_SHOWN_GENERIC_CONTROLS = 3;
        /// <summary>
        /// Every state text shown in DeviceStateLabel, one per line, appended by
        /// SetDeviceStateLabelText. mModuleGrid_OnSelectionChanged resets it, so it holds the
        /// history of the current module only. DeviceStateLabel_MouseHover shows it as a tooltip.
        /// </summary>
        private string deviceStates;
        /// <summary>
        /// One error provider shared by every NumEditHelper created in AddGenericNumTextbox.
        /// </summary>
        private ErrorProvider mErrProv;
        /// <summary>
        /// Helpers bound to the numeric text boxes of the current command group. ClearCommandGroup
        /// detaches them with RemoveNumEditHelper before it disposes the boxes, then empties the
        /// list.
        /// </summary>
        private List<NumEditHelper> mEditHelpers;

        /// <summary>
        /// Templates read from the configuration by AddCommandSets. FillCommandGroup filters them
        /// per module with IsValidForModule.
        /// </summary>
        private List<ModuleSpecificControlCommand> mControlCommands;
        private List<ModuleSpecificButtonGroup> mControlButtons;
        /// <summary>
        /// Command line history keyed by ModuleType, not by unique identifier, so modules of the
        /// same type share one history. It is kept across module switches for the lifetime of the
        /// control.
        /// </summary>
        private Dictionary<string, List<string>> mCommandLineHistory = new Dictionary<string, List<string>>();
        /// <summary>
        /// Configured actual templates. StartMonitoring makes per-module copies of them in
        /// mActualsObservedList, so each module has its own Value.
        /// </summary>
        private List<ActualParameter> mActuals;
        /// <summary>
        /// Configured signal templates. GetAvailableSignals returns fresh copies bound to the
        /// module under test.
        /// </summary>
        private List<SignalParameter> mSignals;

        /// <summary>
        /// Keyed by ModuleUniqueIdentifier. A module gets an entry only when its monitor start
        /// command was accepted. Test_OnActual writes values into these objects, and the timer
        /// reads them for display.
        /// </summary>
        Dictionary<string, List<ActualParameter>> mActualsObservedList;
        /// <summary>
        /// Keyed by ModuleUniqueIdentifier, holding the signals the user has added for each module.
        /// AddSignal, RemoveSignal_Click and Test_OnSignalData take the dictionary itself as their
        /// lock while they change or walk it. It stays null until StartMonitoring runs.
        /// </summary>
        Dictionary<string, List<SignalParameter>> mSignalsObservedList;

        /// <summary>
        /// Taken from the Show attribute of the first CommandLine element that parses as a bool.
        /// The default is false, which leaves out the free-text command box.
        /// </summary>
        private bool mShowCommandLine;
        /// <summary>
        /// Taken from the ModuleGrid Show attribute, default true. When it is false the panel
        /// holding the module grid is collapsed.
        /// </summary>
        private bool mShowModuleGrid;
        /// <summary>
        /// Created in StartUpdateTimer and stopped in StopMonitoring. Each tick rebuilds the
        /// actuals list view.
        /// </summary>
        private System.Windows.Forms.Timer mActualTimer;

        /// <summary>
        /// Largest button width and height met so far among the button groups of the current
        /// module. AddGenericButtonGroup applies them to every group so all buttons match. A module
        /// change resets both to zero.
        /// </summary>
        private int mButtonGroupButtonWidth = 0;
        private int mButtonGroupButtonHeight = 0;

        /// <summary>
        /// Column width of the module grid's first column
        /// </summary>
        private int mModuleGridCol1Width = 0;

        /// <summary>
        /// Column width of the module grid's second column
        /// </summary>
        private int mModuleGridCol2Width = 0;

        /// <summary>
        /// Wraps the RESULT entry appended by GetTestResult. Event, instruction, command-history
        /// and signal data are all written through it.
        /// </summary>
        private TESTRESULT myResult;
        private System.Windows.Forms.ToolTip DeviceStateToolTip;
        /// <summary>
        /// Maps event type codes to the label written in the result table. AddEventToResult drops
        /// events whose type is not a key here.
        /// </summary>
        private Dictionary<string, string> mEventDescriptions = new Dictionary<string, string>();

        #endregion Private fields and constants


        #region Some things taken from DriverTool5

        private System.Windows.Forms.SplitContainer splitContainer4;
        private ModuleGrid mModuleGrid;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;

        #endregion Some things taken from DriverTool5
        #endregion Privates



        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ControlScreenUI()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The list must exist before the first ClearCommandGroup call walks it.
            mEditHelpers = new List<NumEditHelper>();
            // Create and connect the control screeens error provider
            mErrProv = new ErrorProvider();

            // Colors the grid here, before any instrument or modules are assigned to it.
            ConfigureModuleGrid();

            // These five keys are the only event types AddEventToResult records.
            mEventDescriptions.Add("ES", "State");
            mEventDescriptions.Add("EV", "Info");
            mEventDescriptions.Add("EF", "Feedback");
            mEventDescriptions.Add("EE", "Error");
            mEventDescriptions.Add("EI", "Internal");
        }
        #endregion Constructor

        #region Event handlers

        /// <summary>
        /// The order of the steps matters. The selection-change call below runs before
        /// AddCommandSets, so FillCmdGroup finds no command group yet and GetAvailableSignals
        /// returns nothing because mSignals is still null. AddGenericControlCommandsGroup then
        /// creates the group that FillCmdGroup fills. StartMonitoring needs mActuals from
        /// AddCommandSets and creates mSignalsObservedList, which GetAvailableSignals requires
        /// before it offers any signal.
        /// </summary>
        private void DemoToolUI_UIInitialized(object sender, EventArgs e)
        {
            // Without an instrument the handler returns and nothing is set up: no plot, no result
            // record, no monitoring.
            if (null == Instrument)
                return;

            //Add a plot to the LDTGraph
            xyPlot1 = xyGraph1.AddPlot(Color.Blue, "Generic plot");
            // The X axis caption set here is also copied into each saved signal's X label.
            xyGraph1.Caption = "Generic plot";
            xyGraph1.XAxisCaption = "Time [min]";

            // Create the result file record entry
            myResult = GetTestResult();
            // Add some test info to the result file
            InitResults(myResult);

            // The instrument must be assigned before SelectedModule so the grid has modules to
            // select from. The column widths are read after this so they reflect the populated
            // grid.
            mModuleGrid.Instrument = Instrument;
            mModuleGrid.SelectedModule = ModuleUnderTest;
            // Each index is read only when the grid has that many columns.
            if (mModuleGrid.Grid.ColumnCount > 0)
            {
                mModuleGridCol1Width = mModuleGrid.Grid.Columns[0].Width;
            }
            if (mModuleGrid.Grid.ColumnCount > 1)
            {
                mModuleGridCol2Width = mModuleGrid.Grid.Columns[1].Width;
            }

            // Subscribe to module selection changes
            mModuleGrid.SelectionChanged += mModuleGrid_OnSelectionChanged;

            // Set the current module selection
            mModuleGrid_OnSelectionChanged(mModuleGrid, new ModuleGrid.SelectionChangedEventArgs(mModuleGrid.SelectedModule));

            // Loads the configuration lists that every later step depends on.
            AddCommandSets();
            // The module grid panel is hidden when the configuration says so.
            splitContainer4.Panel1Collapsed = !mShowModuleGrid;
            // Adds the empty group box that FillCmdGroup looks up by name and fills.
            AddGenericControlCommandsGroup();
            FillCmdGroup();
            // Creates the observed dictionaries and starts the actual monitors and the display
            // timer.
            StartMonitoring();
            FillAvailableSignalsComboBox();
            // Event recording starts only after the result table of every module exists.
            Test.OnEvent += Test_OnEvent;
        }

        private void Test_OnEvent(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e)
        {
            // Any other payload type casts to null, and AddEventToResult ignores null.
            LCEventData evd = e.Data as LCEventData;
            AddEventToResult(evd);
        }

        /// <summary>
        /// Stops monitoring and closes the signal channels before saving, so the stop time is taken
        /// after all channels are closed.
        /// </summary>
        private void ControlScreenUI_UIReleased(object sender, EventArgs e)
        {
            myResult.SET_TESTSTATUS = TESTSTATUS.Done;
            StopMonitoring();
            Test.OnEvent -= Test_OnEvent;

            // The dictionary is null only if StartMonitoring never ran. Otherwise the signal
            // handler is removed, and each module that still has selected signals gets its channel
            // closed.
            if (mSignalsObservedList != null)
            {
                Test.OnSignalData -= Test_OnSignalData;
                foreach (string moduleId in mSignalsObservedList.Keys)
                {
                    CloseSignalChannel(moduleId);
                }
            }
            // Writes the command history and collected signal data into the result record last.
            SaveDataToResultFile();
        }

        /// <summary>
        /// Only updates the Value of the shared ActualParameter objects and does not touch any
        /// control. The one-second timer displays the values. Modules with no observed entry are
        /// ignored.
        /// </summary>
        private void Test_OnActual(object sender, ComponentDataEventArgs e)
        {
            LCActualsData dat = e.Data as LCActualsData;

            // Actuals whose pattern does not match the reporting module type keep their previous
            // value.
            if (mActualsObservedList.ContainsKey(dat.ModuleUniqueIdentifier))
            {
                List<ActualParameter> temList;
                mActualsObservedList.TryGetValue(dat.ModuleUniqueIdentifier, out temList);
                foreach (ActualParameter act in temList)
                {
                    if (act.IsValidForModule(dat.ModuleType))
                    {
                        // The value is pulled out of the data by the actual's instruction and
                        // position.
                        act.Value = dat.GetActualStringParam(act.Instruction, act.Position);
                    }
                }
            }
        }

        /// <summary>
        /// Only a signal whose Position equals the incoming SignalID receives the data. Every
        /// matching signal keeps its own series, but only the one selected in cBoxSelectSignal is
        /// redrawn.
        /// </summary>
        private void Test_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData dat = e.Data as LCSignalData;

            // TryGetValue under the lock checks again, because RemoveSignal_Click can drop the
            // module's entry between this test and taking the lock.
            if (mSignalsObservedList.ContainsKey(dat.ModuleUniqueIdentifier))
            {
                List<SignalParameter> temList;
                lock (mSignalsObservedList)
                {
                    if (!mSignalsObservedList.TryGetValue(dat.ModuleUniqueIdentifier, out temList))
                        return;
                    foreach (SignalParameter act in temList)
                    {
                        if (act.IsValidForModule(dat.ModuleType))
                        {
                            // The signal ID in the data is matched against the position configured
                            // for the signal.
                            if (dat.SignalID == act.Position)
                            {
                                // The signal's configured scale is stamped on the data before its
                                // values are stored.
                                dat.Scale = act.Scale;
                                act.AddSignalValues(dat);
                                // The points are copied under the lock. BeginInvoke queues the plot
                                // update on the thread that owns the combo box without waiting for it.
                                SignalParameter plotSig = act;
                                var sigX = act.SignalX.ToArray();
                                var sigY = act.SignalY.ToArray();
                                cBoxSelectSignal.BeginInvoke((MethodInvoker)delegate
                                                        {
                                                            // Runs later on the UI thread, so it reads the
                                                            // selection at that moment. It draws only when
                                                            // module ID and title match the selected item.
                                                            SignalParameter selSignal = cBoxSelectSignal.SelectedItem as SignalParameter;
                                                            if (selSignal != null && plotSig.Title == selSignal.Title && plotSig.GetModuleID == selSignal.GetModuleID)
                                                            {
                                                                // Replaces the whole plot with the copied series,
                                                                // not just the newest points.
                                                                xyPlot1.SetDataXY(sigX, sigY);
                                                            }
                                                        }
                                    );
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// For the module under test: shows the new state with its code, rebuilds the state machine
        /// list and recolors the label from the common state machines.
        /// </summary>
        private void DemoToolUI_DeviceEventModuleUnderTest(object sender, ref LCEventData e)
        {
            // Formatted with the invariant culture. DisplayCurrentDeviceState formats the same
            // string with the current UI culture.
            string state = string.Format(CultureInfo.InvariantCulture, Strings.DeviceStateWithCode, e.CodeDescription, e.Code);
            SetDeviceStateLabelText(state);
            FillStateMachineListView();
            // The color is derived from the instrument's current state machines, not from this
            // single event.
            DeviceStateLabel.BackColor = GetDeviceLEDColor(Instrument, ModuleUnderTest);
        }

        /// <summary>
        /// Tells whether the tool runs inside its host application. It checks the upper-cased
        /// common application data path for the host executable name.
        /// </summary>
        private bool IsToolRunningInLDTApplication()
        {
            return Application.CommonAppDataPath.ToUpperInvariant().Contains("LABDEVICETOOLKIT.EXE");
        }

        /// <summary>
        /// Checks in a fixed order: Error gives red, NotReady gives yellow, an analysis in progress
        /// gives yellow. Only then does RunSTM decide. For example, no error, Ready, not in
        /// analysis and RunSTM Run gives yellow; the same with PostRun gives gray.
        /// </summary>
        private Color GetDeviceLEDColor(LCBase.InstrumentControl instrument, LC1100Module module)
        {
            if (LC1100ErrorSTM.Error == instrument.GetCommonStateMachines(module).ErrorSTM)
            {
                return Color.Red;
            }
            if (LC1100ReadySTM.NotReady == instrument.GetCommonStateMachines(module).ReadySTM)
            {
                return Color.Yellow;
            }

            if (LC1100AnalysisSTM.Analysis == instrument.GetCommonStateMachines(module).AnalysisSTM)
            {
                return Color.Yellow;
            }

            Color ledColor = Color.Gray;

            // PreRun and Run give yellow. PostRun, Unknown while ready, and any other value give
            // gray.
            switch (instrument.GetCommonStateMachines(module).RunSTM)
            {

                case LC1100RunSTM.PreRun:
                    ledColor = Color.Yellow;
                    break;
                case LC1100RunSTM.PostRun:
                    ledColor = Color.Gray;
                    break;
                case LC1100RunSTM.Run:
                    ledColor = Color.Yellow;
                    break;
                case LC1100RunSTM.Unknown:
                    if (instrument.GetCommonStateMachines(module).ReadySTM == LC1100ReadySTM.NotReady)
                    {
                        ledColor = Color.Yellow;
                    }
                    else
                    {
                        ledColor = Color.Gray;

                    }
                    break;
                default:
                    {
                        ledColor = Color.Gray;
                    }
                    break;
            }
            return ledColor;
        }

        /// <summary>
        /// Codes 0, 1 and 2 give blue, codes 3 and 5 give yellow, code 4 gives red. Any other code
        /// returns the control's current background color.
        /// </summary>
        private Color GetRunStateColor(int runStateCode)
	    {
	        switch (runStateCode)
	        {
	            case 0:// Pump Run Code
	            case 1:
	            case 2:
	                return Color.Blue;
	            case 3:
	            case 5:
	                return Color.Yellow;
	            case 4:
	                return Color.Red;
	            default:
	                return BackColor;
	        }
	    }


        /// <summary>
        /// Events from modules other than the module under test cause no UI change here.
        /// </summary>
        private void ControlScreenUI_DeviceEventModuleOther(object sender, ref LCEventData e)
        {
        }

        #endregion Event handlers

        #region Methods

        /// <summary>
        /// ModuleUnderTest follows the grid and may be null when nothing is selected. The state
        /// history and the button size maxima are reset before the display and command group are
        /// rebuilt, so values from the previous module cannot carry over.
        /// </summary>
        private void mModuleGrid_OnSelectionChanged(object sender, ModuleGrid.SelectionChangedEventArgs args)
        {
            ModuleUnderTest = mModuleGrid.SelectedModule;
            deviceStates = "";
            // Zero lets the first button group of the new module set the sizes again.
            mButtonGroupButtonWidth = 0;
            mButtonGroupButtonHeight = 0;
            DisplayCurrentDeviceState();
            FillCmdGroup();
            // Refreshes which signals can still be added for the newly selected module.
            FillAvailableSignalsComboBox();
            // Applies the current background to the controls FillCmdGroup just created.
            SetBackColor(this, BackColor);

        }



        /// <summary>
        /// Moves the item into the selected box only if AddSignal reports that every instrument
        /// command was accepted. Items.Add returns the new index, and selecting it raises
        /// cBoxSelectSignal_SelectedIndexChanged, which clears the plot and sets the Y caption.
        /// </summary>
        private void AddSignal_Click(object sender, EventArgs e)
        {
            if (cBoxAvailableSignals.SelectedItem != null)
            {
                if (AddSignal(cBoxAvailableSignals.SelectedItem as SignalParameter))
                {
                    //    move the selected signal from available signals to selected signals box
                    cBoxSelectSignal.SelectedIndex = cBoxSelectSignal.Items.Add(cBoxAvailableSignals.SelectedItem);
                    // The available box's SelectedIndex still points at the moved item, so that
                    // item is the one removed.
                    cBoxAvailableSignals.Items.RemoveAt(cBoxAvailableSignals.SelectedIndex);

                    // Selects the first remaining signal, or clears the text when the list is
                    // empty.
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
                    // On failure the signal stays in the available list and nothing is added to
                    // the observed dictionary.
                    MessageBox.Show("Unable to open rawData CU", "Open raw data");
                }
            }
        }

        /// <summary>
        /// Removes the selected signal from its module's list. When that list becomes empty, the
        /// module key is removed and its raw data channel closed. The available list is then
        /// refilled so the signal can be picked again.
        /// </summary>
        private void RemoveSignal_Click(object sender, EventArgs e)
        {
            if (cBoxSelectSignal.SelectedItem != null)
            {
                SignalParameter selSignal = cBoxSelectSignal.SelectedItem as SignalParameter;
                List<SignalParameter> temList;
                if (mSignalsObservedList.TryGetValue(selSignal.GetModuleID, out temList))
                {
                    lock (mSignalsObservedList)
                    {
                        temList.Remove(selSignal);
                        // Without the key, the next AddSignal for this module counts as a new list
                        // and opens the channel again.
                        if (temList.Count == 0)
                            mSignalsObservedList.Remove(selSignal.GetModuleID);

                        // Removing the selected item changes the selection, which clears the plot
                        // through the selection handler.
                        cBoxSelectSignal.Items.RemoveAt(cBoxSelectSignal.SelectedIndex);

                        if (cBoxSelectSignal.Items.Count > 0)
                        {
                            cBoxSelectSignal.SelectedIndex = 0;
                        }
                        else
                        {
                            cBoxSelectSignal.Text = "";
                        }
                        // The plot is cleared even when another signal becomes selected. It shows
                        // data again on that signal's next update.
                        xyPlot1.ClearData();
                    }
                    // The channel is closed after the lock is released.
                    if (temList.Count == 0)
                        CloseSignalChannel(selSignal.GetModuleID);
                }

                FillAvailableSignalsComboBox();
            }
        }

        /// <summary>
        /// Closes the channel of every module with the given identifier. It picks RDSIGMON when the
        /// module has that CU and RD otherwise, the same choice AddSignal makes when opening.
        /// </summary>
        private void CloseSignalChannel(string moduleId)
        {
            foreach (LC1100Module mod in Instrument.Modules)
            {
                if (mod.ModuleUniqueIdentifier == moduleId)
                {
                    Instrument.CloseChannel(mod, mod.HasCU("RDSIGMON") ? "RDSIGMON" : "RD");
                }
            }
        }

        /// <summary>
        /// Rebuilds the available list from scratch and selects the first entry, or clears the text
        /// when there is none.
        /// </summary>
        private void FillAvailableSignalsComboBox()
        {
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
        /// Clearing the plot ensures the old signal's series does not remain. The next data for the
        /// new selection refills it.
        /// </summary>
        private void cBoxSelectSignal_SelectedIndexChanged(object sender, EventArgs e)
        {
            xyPlot1.ClearData();
            SignalParameter sP = cBoxSelectSignal.SelectedItem as SignalParameter;
            if (sP != null)
                xyGraph1.YAxisCaption = sP.Title;
        }

        /// <summary>
        /// Shows the selected signal's string form as a tooltip when one is selected.
        /// </summary>
        private void cBoxSelectSignal_MouseHover(object sender, EventArgs e)
        {
            if (cBoxSelectSignal.SelectedItem != null)
            {
                SignalParameter selSignal = cBoxSelectSignal.SelectedItem as SignalParameter;
                SelectedSignalToolTip.Show(selSignal.ToString(), cBoxSelectSignal);
            }
        }

        /// <summary>
        /// Same as the selected-signal tooltip, for the available-signals box.
        /// </summary>
        private void cBoxAvailableSignals_MouseHover(object sender, EventArgs e)
        {
            if (cBoxAvailableSignals.SelectedItem != null)
            {
                SignalParameter selSignal = cBoxAvailableSignals.SelectedItem as SignalParameter;
                AvailableSignalsToolTip.Show(selSignal.ToString(), cBoxAvailableSignals);
            }
        }

        #region Methods and Children copied from LC5 DriverTool5Form
        /// <summary>
        /// Filled selection style always applies. Outside the host application the grid also gets
        /// its own color set.
        /// </summary>
        private void ConfigureModuleGrid()
        {
            mModuleGrid.SelectionStyle = SelectionStyle.Filled;

            if (!IsToolRunningInLDTApplication())
            {
                // running locally -> different colors for module grid and text controls
                mModuleGrid.SelectionBackColor = Color.LightSteelBlue;
                mModuleGrid.SelectionForeColor = Color.DarkSlateGray;
                mModuleGrid.BackColor = Color.GhostWhite;
                mModuleGrid.ForeColor = Color.DarkSlateGray;
            }
        }

        /// <summary>
        /// Reloads the grid's modules and keeps the previous selection index if it is still in
        /// range, otherwise index 0. For example, a previous index of 3 with only two modules gives
        /// 0, and -1 also gives 0.
        /// </summary>
        private void InitModuleGrid()
        {
            int index = 0;

            // Remember latest selection if available
            int selectedIndex = mModuleGrid.SelectedModuleIndex;

            mModuleGrid.Modules = Test.Instrument.Modules;
            if ((selectedIndex >= 0) && (mModuleGrid.Modules.Count > selectedIndex))
            {
                index = selectedIndex;
            }

            mModuleGrid.SelectedModuleIndex = index;
            ModuleUnderTest = mModuleGrid.SelectedModule;
        }

        /// <summary>
        /// Copies the existing RESULTS array into a list, appends a new RESULT, and stores the
        /// longer array back. It returns a wrapper around that last entry. With two earlier
        /// results, the array grows to three and the wrapper holds index 2.
        /// </summary>
        private TESTRESULT GetTestResult()
        {
            List<RESULT> resultList = new List<RESULT>();

            if (Test.TestXML.RESULTS != null)
            {
                foreach (RESULT rs in Test.TestXML.RESULTS)
                {
                    resultList.Add(rs);
                }
            }
            resultList.Add(new RESULT());
            Test.TestXML.RESULTS = resultList.ToArray();
            return new TESTRESULT(Test.TestXML, Test.TestXML.RESULTS[Test.TestXML.RESULTS.Length - 1]);
        }

        /// <summary>
        /// Writes the stop time, a Command history table built from listView4, and one entry per
        /// observed signal into the result record.
        /// </summary>
        private void SaveDataToResultFile()
        {
            myResult.SET_STOPTIME = DateTime.Now;

            // The Command history table is added only when at least one instruction was sent.
            if (listView4.Items.Count > 0)
            {
                List<string> row;
                List<string> columnHeaders;

                columnHeaders = new List<string>(new string[] { "Reply", "Module", "Time" });
                // One list is cleared and filled again for each row before AddRow.
                row = new List<string>();
                myResult.TABLES.Add("Command history", columnHeaders);

                foreach (ListViewItem item in listView4.Items)
                {
                    // Reply | Module | Time
                    row.Clear();
                    row.AddRange(new string[] { item.SubItems[0].Text, item.SubItems[1].Text, item.SubItems[2].Text });
                    myResult.TABLES["Command history"].AddRow(row);
                }
            }

            // Each observed signal becomes a 2 × N array with X values in row 0 and Y values in
            // row 1. For three points, values[0,0..2] hold SignalX and values[1,0..2] hold
            // SignalY.
            foreach (KeyValuePair<string, List<SignalParameter>> sl in mSignalsObservedList)
            {
                foreach (SignalParameter sp in sl.Value)
                {
                    double[,] values = new double[2, sp.SignalX.Count];
                    for (int i = 0; i < sp.SignalX.Count; i++)
                    {
                        values[0, i] = sp.SignalX[i];
                        values[1, i] = sp.SignalY[i];
                    }
                    // The key combines module identifier and title, for example "moduleId:Title",
                    // so equal titles on different modules stay apart.
                    string sigKey = sp.GetModuleID + ":" + sp.Title;
                    myResult.SIGNALS.Add(sigKey, Color.Blue);
                    myResult.SIGNALS[sigKey].AddDataPointsXY(values);
                    // The X label comes from the graph caption set at initialization, and the Y
                    // label is the signal title.
                    myResult.SIGNALS[sigKey].X_LABEL = xyGraph1.XAxisCaption;
                    myResult.SIGNALS[sigKey].Y_LABEL = sp.Title;
                }
            }
        }

        /// <summary>
        /// Records the start time, the connection address, and one named value per module with
        /// type, options and serial. It creates each module's event table and records the
        /// state-machine events already known.
        /// </summary>
        private void InitResults(TESTRESULT result)
        {
            List<string> columnHeaders;
            columnHeaders = new List<string>(new string[] { "Time", "Entry type", "Entry", "Description" });
            result.SET_STARTTIME = DateTime.Now;
            IxteVexDevDrv driver = ControlScreen.mLCDevDriver;
            // This row acts as a header for the per-module rows that follow.
            result.NAMEDVALUES.Add("Instrument Connection", driver.Connection.Address.ToString(), "");
            result.NAMEDVALUES.Add("Connected modules", "Serial number", "");

            foreach (LC1100Module module in Instrument.Modules)
            {
                var options = OptionsLookup(module);

                result.NAMEDVALUES.Add(module.ModuleType + options, module.ModuleSerial, "");
                // AddEventToResult and AddInstructionToResult index TABLES by
                // ModuleUniqueIdentifier, so this table must exist before any row for the module
                // is written.
                result.TABLES.Add(module.ModuleUniqueIdentifier, columnHeaders);
                List<LCEventData> list = Instrument.GetStateMachineList(module);
                if (null != list)
                {
                    foreach (LCEventData data in list)
                    {
                        AddEventToResult(data);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one row of Time, Entry type, Entry and Description to the module's table. State
        /// events get "State: &lt;state machine&gt;" and the code. Other known types get their
        /// label and "code, param". Unknown types are dropped, and any exception, such as a missing
        /// module table, is swallowed.
        /// </summary>
        private void AddEventToResult(LCEventData data)
        {
            if (null == data)
                return;
            try
            {
                List<string> s = new List<string>();
                string eventType = "";

                if (mEventDescriptions.TryGetValue(data.EventType, out eventType))
                {
                    // The time is formatted with the current culture.
                    s.Add(DateTime.Now.ToString());
                    if (data.EventType == "ES")
                    {
                        s.Add(eventType + ": " + data.StateMachine);
                        s.Add(data.Code);
                    }
                    else
                    {
                        s.Add(eventType);
                        s.Add(data.Code + ", " + data.Param);
                    }
                s.Add(data.CodeDescription);
                    myResult.TABLES[data.ModuleUniqueIdentifier].AddRow(s);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a row with time, "Instruction", the unparsed reply and the reply text. It has no
        /// try block, so the module's table must exist.
        /// </summary>
        private void AddInstructionToResult(LCReplyData reply)
        {
            List<string> s = new List<string>();
            s.Add(DateTime.Now.ToString());
            s.Add("Instruction");
            s.Add(reply.UnParsed);
            s.Add(reply.Reply);
            myResult.TABLES[reply.ModuleUniqueIdentifier].AddRow(s);
        }

        /// <summary>
        /// Splits ModuleOptions at commas and skips element 0. It looks up a description for each
        /// remaining trimmed option and joins the non-empty ones with ", ". For "a,b,c", where b
        /// has description X and c has none, the result is ", Options: X". With no descriptions it
        /// returns an empty string.
        /// </summary>
        public string OptionsLookup(LC1100Module mod)
        {
            string optionString = "";

            string[] options = mod.ModuleOptions.Split(new Char[] { ',' });
            // The loop starts at 1, so the first comma-separated field is never looked up.
            for (int i = 1; i < options.Length; i++)
            {
                var optionDescriptionString = Instrument.LookupDescription(IxteVexDevDrv.LookupTypes.Options, options[i].Trim(), "");
                if (!string.IsNullOrEmpty(optionString))
                {
                    if (!string.IsNullOrEmpty(optionDescriptionString))
                        optionString = optionString + ", " + optionDescriptionString;
                }
                else
                {
                    if (!string.IsNullOrEmpty(optionDescriptionString))
                        optionString = optionDescriptionString;
                }
            }
            if (!string.IsNullOrEmpty(optionString))
                return ", Options: " + optionString;

            return "";
        }

        /// <summary>
        /// Each call appends to the history, which grows until the next module selection resets it.
        /// </summary>
        private void SetDeviceStateLabelText(string state)
        {
            DeviceStateLabel.Text = state;
            deviceStates += state;
            deviceStates += Environment.NewLine;
        }

        /// <summary>
        /// Clears the list first, so a null list from the instrument leaves it empty.
        /// </summary>
        private void FillStateMachineListView()
        {
            ClearStateListView();

            List<LCEventData> list = Instrument.GetStateMachineList(ModuleUnderTest);
            if (null == list)
                return;
            foreach (LCEventData data in list)
            {
                AddStateListViewItem(data);
            }

        }

        /// <summary>
        /// Same pattern as the state machine list, using the feedback event list.
        /// </summary>
        private void FillFeedbackEventListView()
        {
            ClearFeedbackListView();

            List<LCEventData> list = Instrument.GetFeedbackEventList(ModuleUnderTest);
            if (null == list)
                return;
            foreach (LCEventData data in list)
            {
                AddFeedbackListViewItem(data);
            }

        }

        /// <summary>
        /// One row per state machine, with localized machine name, localized description and code.
        /// </summary>
        private void AddStateListViewItem(LCEventData data)
        {
            if (null == data)
                return;
            ListViewItem item1 = listView1.Items.Add(data.StateMachineLocalized);
            item1.SubItems.Add(data.CodeDescriptionLocalized);
            item1.SubItems.Add(data.Code);
        }
        /// <summary>
        /// A row is red when ParamNumber is 1 and lime otherwise.
        /// </summary>
        private void AddFeedbackListViewItem(LCEventData data)
        {
            if (null == data)
                return;
            ListViewItem item1 = listView2.Items.Add(data.CodeDescriptionLocalized);
            item1.SubItems.Add(data.Code);
            if (1 == data.ParamNumber)
            {
                item1.BackColor = Color.Red;
            }
            else
            {
                item1.BackColor = Color.Lime;
            }
        }
        private void ClearStateListView()
        {
            listView1.Items.Clear();
        }
        private void ClearFeedbackListView()
        {
            listView2.Items.Clear();
        }

        /// <summary>
        /// With both a module and an instrument, the group title shows the module name. The label
        /// shows the "Ready" state machine entry and both lists are refilled. Otherwise the title
        /// and lists are cleared and the label turns gray.
        /// </summary>
        private void DisplayCurrentDeviceState()
        {
            if (ModuleUnderTest != null && (null != Instrument))
            {
                DeviceGroupBox.Text = String.Format(CultureInfo.CurrentUICulture, Strings.DeviceName, this.ModuleUnderTest.ModuleTypeOriginal, ModuleUnderTest.ModuleLongNameOriginal);
                // When no "Ready" entry exists, the label text keeps its previous value and only
                // turns gray.
                var item = Instrument.LookupStateMachine(ModuleUnderTest, "Ready");
                if (null != item)
                {
                    var state = String.Format(CultureInfo.CurrentUICulture, Strings.DeviceStateWithCode, item.CodeDescriptionLocalized, item.Code);
                    SetDeviceStateLabelText(state);
                    DeviceStateLabel.BackColor = GetDeviceLEDColor(Instrument, ModuleUnderTest);
                }
                else
                {
                    DeviceStateLabel.BackColor = Color.Gray;
                }
                FillStateMachineListView();
                FillFeedbackEventListView();
            }
            else
            {
                DeviceGroupBox.Text = "";
                ClearStateListView();
                ClearFeedbackListView();
                DeviceStateLabel.BackColor = Color.Gray;
            }
        }

        /// <summary>
        /// Shows the accumulated state history next to the label.
        /// </summary>
        private void DeviceStateLabel_MouseHover(object sender, EventArgs e)
        {
            DeviceStateToolTip.Show(deviceStates, DeviceStateLabel);
        }

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread every 1000 ms. Each call creates a
        /// new timer, and StartMonitoring is its only caller.
        /// </summary>
        private void StartUpdateTimer()
        {
            mActualTimer = new System.Windows.Forms.Timer();
            mActualTimer.Interval = 1000;
            mActualTimer.Tick += mActualTimer_Tick;
            mActualTimer.Start();
        }

        void mActualTimer_Tick(object sender, EventArgs e)
        {
            UpdateActualsListView();
        }

        /// <summary>
        /// Rebuilds the whole list on each tick. Each actual gives one row: module identifier,
        /// title and latest value.
        /// </summary>
        private void UpdateActualsListView()
        {
            listView3.Items.Clear();

            foreach (KeyValuePair<string, List<ActualParameter>> KeyValue in mActualsObservedList)
            {
                foreach (ActualParameter act in KeyValue.Value)
                {
                    ListViewItem item = listView3.Items.Add(KeyValue.Key);
                    item.SubItems.Add(act.Title);
                    item.SubItems.Add(act.Value);
                }
            }
        }

        /// <summary>
        /// For each module, copies every configured actual valid for it and joins their query
        /// instructions, each followed by ';'. The joined string goes into MOCommand on a newly
        /// opened MO channel. For queries Q1 and Q2 this sends MONI:STRT 1,"Q1;Q2;". Only modules
        /// whose command was accepted are added to the observed list.
        /// </summary>
        private void StartMonitoring()
        {
            const string MOCommand = "MONI:STRT 1,\"{0}\"";

            mActualsObservedList = new Dictionary<string, List<ActualParameter>>();
            mSignalsObservedList = new Dictionary<string, List<SignalParameter>>();
            foreach (LC1100Module mod in Instrument.Modules)
            {
                string paramCommandString = "";

                var actsList = new List<ActualParameter>();

                // Find number of actuals available to module
                foreach (ActualParameter act in mActuals)
                {
                    if (act.IsValidForModule(mod))
                    {
                        // A new object per module, so modules of the same type do not share
                        // values.
                        var actual = new ActualParameter(act.ValidForModule, act.Title, act.Instruction, act.Position);
                        actual.SetModuleID = mod.ModuleUniqueIdentifier;
                        // Shown as "0" until the first actual data arrives.
                        actual.Value = "0";
                        paramCommandString = paramCommandString + actual.QueryInstruction + ";";
                        actsList.Add(actual);
                    }
                }

                // Modules with no valid actual get no MO channel and no command.
                if (!string.IsNullOrEmpty(paramCommandString))
                {
                    if (Instrument.OpenChannel(mod, "MO"))
                    {
                        var reply = Instrument.SendCommand(mod, string.Format(MOCommand, paramCommandString));
                        if (!reply.IsAcceptedCommand)
                        {
                            // On rejection or channel failure the user is told and the module is
                            // left out of the observed list.
                            MessageBox.Show(string.Format(Strings.DeviceNoMonitorData, mod.ModuleUniqueIdentifier));
                        }
                        else
                        {
                            mActualsObservedList.Add(mod.ModuleUniqueIdentifier, actsList);
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Strings.DeviceNoMonitorData, mod.ModuleUniqueIdentifier));
                    }
                }
            }

            // OnActual is subscribed only when some module is observed. StopMonitoring tests the
            // same count before unsubscribing, so the two stay paired.
            if (mActualsObservedList.Count > 0)
            {
                Test.OnActual += Test_OnActual;
            }
            // The signal handler is always subscribed. UIReleased removes it when
            // mSignalsObservedList is non-null.
            Test.OnSignalData += Test_OnSignalData;
            StartUpdateTimer();
        }

        /// <summary>
        /// Stops the timer. If any module was observed, it unsubscribes from actuals and closes the
        /// MO channel of each module for which any configured actual is valid.
        /// </summary>
        private void StopMonitoring()
        {
            mActualTimer.Stop();
            if (mActualsObservedList.Count > 0)
            {
                Test.OnActual -= Test_OnActual;

                // Close MO channel if no module is using it
                bool modIsNoUsed;
                foreach (LC1100Module mod in Instrument.Modules)
                {
                    modIsNoUsed = true;
                    foreach (ActualParameter act in mActuals)
                    {
                        if (act.IsValidForModule(mod))
                        {
                            modIsNoUsed = false;
                        }
                    }

                    if (!modIsNoUsed)
                    {
                        Instrument.CloseChannel(mod, "MO");
                    }
                }
            }
        }

        /// <summary>
        /// Returns copies of every configured signal valid for the module under test, bound to its
        /// identifier. Signals already selected for that module are left out. It returns an empty
        /// array while mSignals or mSignalsObservedList is null.
        /// </summary>
        private SignalParameter[] GetAvailableSignals()
        {
            bool SignalAvailable = true;
            List<SignalParameter> availableSignals = new List<SignalParameter>();
            if (mSignals != null)
                foreach (SignalParameter sig in mSignals)
                {
                    SignalAvailable = true;
                    if (sig.IsValidForModule(ModuleUnderTest))
                    {
                        if (mSignalsObservedList != null)
                        {
                            if (mSignalsObservedList.ContainsKey(ModuleUnderTest.ModuleUniqueIdentifier))
                            {
                                List<SignalParameter> selectedSigs = mSignalsObservedList[ModuleUnderTest.ModuleUniqueIdentifier];
                                foreach (SignalParameter selSig in selectedSigs)
                                {
                                    SignalParameter selectedSig = selSig;
                                    // The match is by substring. A selected title "Pressure A"
                                    // hides a configured signal titled "Pressure".
                                    if (selectedSig.Title.Contains(sig.Title))
                                    {
                                        SignalAvailable = false;
                                        break;
                                    }
                                }
                            }

                            if (SignalAvailable)
                            {
                                // A new object is made each time, so adding it later does not
                                // change the template in mSignals.
                                SignalParameter sigP = new SignalParameter(sig.ValidForModule, sig.Title, sig.Instruction, sig.Position, sig.NumDataPoints, sig.Scale);
                                sigP.SetModuleID = ModuleUnderTest.ModuleUniqueIdentifier;
                                availableSignals.Add(sigP);
                            }
                        }
                    }
                }
            return availableSignals.ToArray();
        }

        /// <summary>
        /// Ok is true only if every instruction and channel open succeeds. The signal's own
        /// Instruction, if any, is sent first. sigSelected holds copies of the module's current
        /// signals plus the new one and is used only to build the channel command. The observed
        /// dictionary changes only when Ok stays true.
        /// </summary>
        private bool AddSignal(SignalParameter sig)
        {
            bool Ok = true;
            bool newSignalsList = true;
            List<SignalParameter> sigSelected = new List<SignalParameter>();
            List<SignalParameter> temList = new List<SignalParameter>();
            LCReplyData reply;
            if (!string.IsNullOrEmpty(sig.Instruction))
            {
                reply = Instrument.SendCommand(ModuleUnderTest, sig.Instruction);
                Ok &= reply.IsAcceptedCommand;
            }

            // An existing entry means the raw data channel is already open, so only the signal set
            // is reprogrammed.
            if (mSignalsObservedList.ContainsKey(ModuleUnderTest.ModuleUniqueIdentifier))
            {
                if (mSignalsObservedList.TryGetValue(ModuleUnderTest.ModuleUniqueIdentifier, out temList))
                {
                    foreach (SignalParameter sPa in temList)
                    {
                        SignalParameter child = sPa;
                        // Copies keep the command building separate from the live list that
                        // Test_OnSignalData reads.
                        sigSelected.Add(new SignalParameter(child.ValidForModule, child.Title, child.Instruction, child.Position, child.NumDataPoints, child.Scale));
                    }

                    sigSelected.Add(sig);
                }
                newSignalsList = false;
            }
            else
            {
                sigSelected = new List<SignalParameter>();
                sigSelected.Add(sig);
            }

            // set the signals to be monitored
            if (ModuleUnderTest.HasCU("RDSIGMON"))
            {
                List<string> cmdSignals = new List<string>();
                if (newSignalsList)
                {
                    Ok &= (Instrument.OpenChannel(ModuleUnderTest, "RDSIGMON"));
                }
                foreach (SignalParameter sPa in sigSelected)
                {
                    SignalParameter child = sPa;
                    cmdSignals.Add(child.Position.ToString());
                    cmdSignals.Add(",");
                }
                // Drops the trailing comma. sigSelected always holds at least the new signal, so
                // there is at least one pair. Positions 1 and 4 give "RAWD:CSIGMON:SET 1,4".
                cmdSignals.RemoveAt(cmdSignals.Count - 1);
                string signalCmd = "RAWD:CSIGMON:SET ";
                foreach (string s in cmdSignals)
                    signalCmd += s;
                reply = Instrument.SendCommand(ModuleUnderTest, signalCmd);
                Ok &= reply.IsAcceptedCommand;

                // Start polling RawDRD
                reply = Instrument.SendCommand(ModuleUnderTest, "RAWD:SIGMON 1");
                Ok &= reply.IsAcceptedCommand;
            }
            else // use old RawData CU
            {
                if (newSignalsList)
                {
                    Ok &= (Instrument.OpenChannel(ModuleUnderTest, "RD"));
                    reply = Instrument.SendCommand(ModuleUnderTest, "RAWD:STOP;RAWD:RSET;RAWD:STRT");// start reject all data until length is reached
                    Ok &= reply.IsAcceptedCommand;
                }

                int raws = 0;
                foreach (SignalParameter sPa in sigSelected)
                {
                    SignalParameter child = sPa;
                    // The signals become a bit mask of their positions. Positions 0 and 2 give 1 +
                    // 4 = 5, so "RAWS 5" is sent. Positions must stay below 31 for the mask to
                    // remain a positive int.
                    raws += 1 << child.Position;
                }
                String RAWSCmd = "RAWS " + raws.ToString();
                reply = Instrument.SendCommand(ModuleUnderTest, RAWSCmd);
                Ok &= reply.IsAcceptedCommand;

                reply = Instrument.SendCommand(ModuleUnderTest, "RAWD:STOP;RAWD:STRT");// accept data again until length is reached
                Ok &= reply.IsAcceptedCommand;
            }

            if (Ok)
            {
                // The live list or dictionary is changed under the lock used by Test_OnSignalData.
                // For an existing module the new signal is appended to the stored list, not the
                // copies.
                lock (mSignalsObservedList)
                {
                    if (newSignalsList)
                        mSignalsObservedList.Add(ModuleUnderTest.ModuleUniqueIdentifier, sigSelected);
                    else
                        temList.Add(sig);
                }
            }
            return Ok;
        }


        /// <summary>
        /// Updates the command buttons group
        /// </summary>
        private void FillCmdGroup()
        {
            // Does nothing until AddGenericControlCommandsGroup has added the group box named with
            // GroupBoxGenericCmdText. This is why the first selection change at initialization
            // builds no controls.
            if (panel1.Controls.ContainsKey(Strings.GroupBoxGenericCmdText))
            {
                GroupBox gp = panel1.Controls[Strings.GroupBoxGenericCmdText] as GroupBox;
                ClearCommandGroup(gp);
                FillCommandGroup(gp);
            }
        }

        /// <summary>
        /// Helper, adds a LDT style panel to the generic command group box (groupBoxGenericControl)
        /// </summary>
        /// <returns>The panel added</returns>
        private Panel AddGenericControlPanel()
        {
            // Creates the panel without adding it anywhere. FillCommandGroup adds it to the group
            // box. AutoScroll lets many command groups be scrolled inside the fixed area.
            return new Panel{Name = GenericControlPanel, AutoSize = false,
                Padding = new Padding(3), Dock = DockStyle.Fill, BackColor = BackColor, AutoScroll = true,
                Location = new Point(5, 15)};
        }

        /// <summary>
        /// The group box's Name equals its Text, so FillCmdGroup can find it through
        /// panel1.Controls by that key.
        /// </summary>
        private void AddGenericControlCommandsGroup()
        {
            GroupBox gp = new GroupBox();
            gp.Location = new Point(0, 0);
            gp.Text = Strings.GroupBoxGenericCmdText;
            gp.Name = Strings.GroupBoxGenericCmdText;
            gp.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            gp.AutoSize = true;
            gp.Dock = DockStyle.Fill;
            gp.BackColor = BackColor;
            panel1.Controls.Add(gp);
        }

        /// <summary>
        /// Helper, adds all generic constrol elements (command line, buttons groups, textboxes with buttons and more)
        /// to the dynamic group box
        /// </summary>
        /// <param name="gp">The group to which the generic command elements shall be added</param>
        private void FillCommandGroup(GroupBox gp)
        {
            // Adds button groups first, then numeric text boxes, then the optional command line,
            // for the current module only. The summed height decides only whether the "no control
            // instructions" label is shown instead.
            Panel panel = AddGenericControlPanel();
            panel.SuspendLayout();
            int height = 0;
            foreach (ModuleSpecificButtonGroup mscc in mControlButtons)
            {
                if (mscc.IsValidForModule(ModuleUnderTest))
                {
                    height += AddGenericButtonGroup(panel, mscc);
                }
            }

            foreach (ModuleSpecificControlCommand mscc in mControlCommands)
            {
                if (mscc.IsValidForModule(ModuleUnderTest))
                {
                    height += AddGenericNumTextbox(panel, mscc);
                }
            }

            if (mShowCommandLine)
            {
                height += AddGenericCommandbox(panel);
            }

            if (height == 0)
            {
                Label lbl = AddLabelNoCtrlInstructions(panel);
                height = lbl.Height;
            }

            gp.Controls.Add(panel);

            // This runs after the button groups, so it overrides the splitter distance
            // AddGenericButtonGroup set.
            splitContainer1.SplitterDistance = 10;
            panel.ResumeLayout(true);
        }

        /// <summary>
        /// Placeholder shown when the module has no configured controls and the command line is
        /// off.
        /// </summary>
        private Label AddLabelNoCtrlInstructions(Panel p)
        {
            Label l = new Label();
            l.Text = Strings.DeviceNoControlInstructions;
            l.AutoSize = true;
            l.Location = new System.Drawing.Point(5, 5);
            p.Controls.Add(l);
            return l;
        }

        /// <summary>
        /// Clears the dynamic command group from all included elements.
        /// </summary>
        /// <param name="gp">The group to be cleared</param>
        private void ClearCommandGroup(GroupBox gp)
        {
            // First, clear all NumEdit helpers
            foreach (NumEditHelper helper in mEditHelpers)
            {
                // Helpers are detached before their text boxes are disposed below.
                helper.RemoveNumEditHelper();
            }
            mEditHelpers.Clear();
            // Clear all controls
            while (gp.Controls.Count > 0)
            {
                // Disposing a control removes it from its parent's collection, so index 0 always
                // holds the next control and the loop ends when the collection is empty.
                gp.Controls[0].Dispose();
            }
            gp.Controls.Clear();
        }

        
        /// <summary>
        /// Walks the control tree depth first. Button groups get the color, or
        /// splitContainer1.Panel1's color when the color is transparent, and their inner group box
        /// follows. Group boxes and panels get the color, or their parent's color when it is
        /// transparent. Other controls keep their color but are still walked. Exceptions from
        /// setting a color are swallowed.
        /// </summary>
        public void SetBackColor(Control parent, Color backColor)
        {
            if (null == parent)
                return;
            foreach (Control child in parent.Controls)
            {
                if (child is ControlScreenButtonGroup)
                {
                    ControlScreenButtonGroup bg = child as ControlScreenButtonGroup;
                    try
                    {
                        if (Color.Transparent == backColor)
                        {
                            bg.BackColor = splitContainer1.Panel1.BackColor;
                        }
                        else
                        {
                            bg.BackColor = backColor;
                        }
                    }
                    catch
                    {
                    }
                    bg.GroupBox.BackColor = bg.BackColor;
                }
                else if (child is GroupBox || child is Panel)
                {
                    try
                    {
                        if (Color.Transparent == backColor)
                        {
                            if (null != child.Parent)
                            {
                                child.BackColor = child.Parent.BackColor;
                            }
                            else
                            {
                                child.BackColor = backColor;
                            }
                        }
                        else
                        {
                            child.BackColor = backColor;
                        }
                    }
                    catch
                    {
                    }
                }
                // Recurses into every child, including button groups and controls whose color was
                // left unchanged.
                SetBackColor(child, backColor);
            }
        }

        /// <summary>
        /// Adjusts the sizes of the button groups buttons so they are all the same
        /// </summary>
        /// <param name="p">Generic controles panel</param>
        /// <param name="minButtonWidth">Minimum Button Width</param>
        /// <param name="minButtonHeight">Minimum Button Height</param>
        private void CorrectButtonGroupsButtonSizes(Panel p, int minButtonWidth, int minButtonHeight)
        {
            // Only ControlScreenButtonGroup children get the minimum sizes. Other controls in the
            // panel are skipped.
            foreach (Control meg in p.Controls)
            {
                ControlScreenButtonGroup bg = meg as ControlScreenButtonGroup;
                if (null == bg)
                    continue;
                bg.MinButtonWidth = minButtonWidth;
                bg.MinButtonHeight = minButtonHeight;
            }
        }

        /// <summary>
        /// Helper, adds group box with an optional text to be displayed and adjusts the group box size
        /// </summary>
        /// <param name="text">The text to be displayed in the header of the group box</param>
        /// <returns>The newly created group box</returns>
        private GroupBox CreateGroupBox(Panel parent, string text)
        {
            // Fixed width 200 and docked at the top. BringToFront makes each new top-docked box
            // lay out below the boxes added earlier, so boxes appear in creation order.
            GroupBox gb = new GroupBox();
            gb.Width = 200;
            gb.Dock = DockStyle.Top;
            gb.Text = text;
            gb.BackColor = parent.BackColor;
            parent.Controls.Add(gb);
            gb.BringToFront();
            return gb;
        }
        /// <summary>
        /// Helper, adds a text box with a send button in its header
        /// </summary>
        /// <param name="textbox">The newly created textbox - output param</param>
        /// <param name="button">The newly created button - output param</param>
        private void CreateTextBoxWithSendButton(GroupBox parent, ref TextBox textbox, ref Button button)
        {
            // The text box width is the parent's client width minus the button's default width
            // minus 30, and the button sits just to its right. With a client width of 200 and the
            // 75-pixel default button, the box is 95 wide and the button sits at x = 115. The
            // anchors keep this layout when the panel is resized.
            textbox = new TextBox();
            button = new Button();

            textbox.Location = new Point(10, 20);
            textbox.Width = parent.ClientSize.Width - button.Width - 30;
            textbox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            button.Text = Strings.BtnSendText;
            button.Location = new Point(textbox.Width + 20, 20);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.Click += btn_generic_textcontrol_Click;

            // The parent's height is set to fit one row of controls: 30 plus the button height.
            parent.Height = 30 + button.Height;
            parent.Controls.Add(button);
            parent.Controls.Add(textbox);
        }
        /// <summary>
        /// Helper, adds a combo box with a send button in its header
        /// </summary>
        /// <param name="combobox">The newly created combo box - output param</param>
        /// <param name="button">The newly created button - output param</param>
        private void CreateComboBoxWithSendButton(GroupBox parent, ref ComboBox combobox, ref Button button)
        {
            // Same layout as the text box version. The combo box's Tag holds its button, which
            // combobox_TextChanged and c_KeyPress use.
            combobox = new ComboBox();
            button = new Button();

            combobox.Location = new Point(10, 20);
            combobox.Width = parent.ClientSize.Width - button.Width - 30;
            combobox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            button.Text = Strings.BtnSendText;
            button.Location = new Point(combobox.Width + 20, 20);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.Click += btn_generic_combobox_Click;

            combobox.Tag = button;
            combobox.TextChanged += combobox_TextChanged;

            parent.Height = 30 + button.Height;
            parent.Controls.Add(button);
            parent.Controls.Add(combobox);
        }

        /// <summary>
        /// The Send button is enabled only while the combo box has text.
        /// </summary>
        private void combobox_TextChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                Button but = cb.Tag as Button;
                if (but != null)
                {
                    but.Enabled = !string.IsNullOrEmpty(cb.Text);
                }
            }
        }

        /// <summary>
        /// Helper, extracts the parameters to convert to the cultural format.
        /// Adds a num edit textbox with a send button to the given panel, initializes it
        /// to default values and assigns the send command.
        /// </summary>
        /// <returns>The height (nec. by the panel)</returns>
        private int AddGenericNumTextbox(Panel p, ModuleSpecificControlCommand mscc)
        {
            // The button's Tag pairs the text box with the module command, for
            // btn_generic_textcontrol_Click.
            GroupBox gb = CreateGroupBox(p, mscc.GroupBoxText);
            TextBox tb = null;
            Button btn = null;

            CreateTextBoxWithSendButton(gb, ref tb, ref btn);

            btn.Tag = new ControlCmdPartner(tb, mscc.ModuleCmd);

            // get current module value
            double value = QueryParameter(mscc);

            // On error -> show init value
            if (double.IsNaN(value))
                value = mscc.TextBoxInitialValue;

            // The helper starts from the queried value, or from the configured initial value when
            // the query failed or was absent. It keeps input within the configured minimum and
            // maximum and uses the configured format.
            NumEditHelper nh = new NumEditHelper(tb, mErrProv, value, mscc.Minimum, mscc.Maximum, mscc.Format);

            mEditHelpers.Add(nh);

            // The height of the box is returned so FillCommandGroup can add it to its total.
            return gb.Size.Height;
        }

        /// <summary>
        /// Send a parameter query instruction to a module and extract the returned value
        /// </summary>
        /// <param name="mscc">Module specific command that defines UI elements to be integrated</param>
        /// <returns>The queried value or NaN on error</returns>
        private double QueryParameter(ModuleSpecificControlCommand mscc)
        {
            double val = double.NaN;
            bool error = false;

            // Send query string
            if (!string.IsNullOrEmpty(mscc.QueryInstruction))
            {
                LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, mscc.QueryInstruction);

                if (reply.IsAcceptedCommand)
                {
                    String retString = reply.Reply;
                    // For an indexed command, the reply field at the same comma position as the
                    // '@' piece is used. For example, command "CMD 2,@" splits into "CMD 2" and
                    // "@", so atPos is 1, and reply "2,37.5" yields "37.5". The Contains test
                    // guarantees one piece contains '@', so atPos is never -1 here.
                    if (mscc.ModuleCmd.Contains("@"))
                    {
                        int atPos = -1; //To detect @-position in reply
                        // Some commands contain module index (e.g. RAF <index>)
                        // Check if module contains index @ in addition to BOL command
                        string[] cmds = mscc.ModuleCmd.Split(new char[] { ',' });

                        for (int j = 0; j < cmds.Length; j++)
                        {
                            if (cmds[j].Contains("@"))
                            {
                                atPos = j;
                                break;
                            }
                        }
                        string[] rtn = retString.Split(new Char[] { ',' });
                        retString = rtn[atPos];
                    }


                    double myval = 0;
                    // Parsed with the invariant culture and NumberStyles.Number: sign, decimal
                    // point and thousands separators are accepted, exponents are not.
                    if (double.TryParse(retString, NumberStyles.Number, CultureInfo.InvariantCulture, out myval))
                    {
                        val = myval;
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
                // A rejected command or an unparsable reply shows a message, and NaN is returned.
                if (error)
                {
                    MessageBox.Show(string.Format(Strings.CSErrorQueryParamter, mscc.QueryInstruction, ModuleUnderTest.ModuleUniqueIdentifier), mscc.GroupBoxText);
                }
            }
            // An empty query instruction returns NaN without a message.
            return val;
        }

        /// <summary>
        /// Helper, adds a ButtonGroup for all commands in the CU.
        /// </summary>
        /// <returns>The height (nec. for the group)</returns>
        private int AddGenericButtonGroup(Panel p, ModuleSpecificButtonGroup msbg)
        {
            // Each configured button shows its title and sends its instruction when clicked. The
            // group's button size is compared with the running maxima for the module. All groups
            // in the panel are then resized to the maxima, so groups added earlier grow to match
            // later ones.
            ControlScreenButtonGroup cntrlBtnGrpBox = new ControlScreenButtonGroup();
            cntrlBtnGrpBox.GroupBox.Text = msbg.GroupBoxText;
            var GroupBox = cntrlBtnGrpBox.GroupBox;
            GroupBox.BackColor = BackColor;

            foreach (string[] sArray in msbg.Buttons)
            {
                Button btn = cntrlBtnGrpBox.AddButton(sArray[0]);  // Button's text is 'sArray[0]'
                btn.Tag = sArray[1];                                    // Button's tag is the command
                btn.Click += btn_generic_button_Click;
            }

            if (cntrlBtnGrpBox.ButtonHeight > mButtonGroupButtonHeight)
            {
                mButtonGroupButtonHeight = cntrlBtnGrpBox.ButtonHeight;
            }
            if (cntrlBtnGrpBox.ButtonWidth > mButtonGroupButtonWidth)
            {
                mButtonGroupButtonWidth = cntrlBtnGrpBox.ButtonWidth;
            }

            p.Controls.Add(cntrlBtnGrpBox);
            // Applied to every group already in the panel, not only the new one.
            this.CorrectButtonGroupsButtonSizes(p, mButtonGroupButtonWidth, mButtonGroupButtonHeight);

            // Moves the splitter to just past the panel width. FillCommandGroup sets the splitter
            // again after all groups are added.
            splitContainer1.SplitterDistance = p.Width + 1;
            return cntrlBtnGrpBox.Height;
        }

        /// <summary>
        /// Helper, adds a combo box with a send button to the dynamic command group
        /// </summary>
        /// <returns>The height (nec. for displaying the textbox with button)</returns>
        private int AddGenericCommandbox(Panel p)
        {
            // Builds the free-text command box and fills it with the history for the module type.
            // The first visit for a type creates an empty history. Later visits load it and select
            // its first entry. Nothing is recorded when no module is selected.
            GroupBox gb = CreateGroupBox(p, Strings.GroupBoxGenericCommand);
            ComboBox cb = null;
            Button btn = null;

            CreateComboBoxWithSendButton(gb, ref cb, ref btn);

            // An empty command marks the partner as free text. btn_generic_combobox_Click sends
            // the combo box text unchanged.
            btn.Tag = new ControlCmdPartner(cb, "");
            cb.Tag = btn;
            // Pressing Enter in the combo box triggers its Send button.
            cb.KeyPress += c_KeyPress;

            if (null != ModuleUnderTest)
            {
                try
                {
                    if (!mCommandLineHistory.ContainsKey(ModuleUnderTest.ModuleType))
                    {
                        mCommandLineHistory.Add(ModuleUnderTest.ModuleType, new List<string>());
                    }
                    else
                    {
                        List<string> cmdHist = null;
                        if (mCommandLineHistory.TryGetValue(ModuleUnderTest.ModuleType, out cmdHist))
                        {
                            cb.Items.AddRange(cmdHist.ToArray());
                            if (cb.Items.Count > 0)
                                cb.SelectedIndex = 0;
                        }
                    }
                }
                catch
                {
                }
            }
            return gb.Size.Height;
        }

        /// <summary>
        /// On Enter, clicks the button stored in the sender's Tag.
        /// </summary>
        private void c_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' || e.KeyChar == '\r')
            {
                Control ctrl = sender as Control;
                if (null != ctrl)
                {
                    Button b = ctrl.Tag as Button;
                    b.PerformClick();
                }

            }

        }
        /// <summary>
        /// Every '@' in the configured command is replaced with the text box content. Without '@',
        /// the content is appended after a space. For example, "CMD @,1" with "5" gives "CMD 5,1",
        /// and "CMD" with "5" gives "CMD 5".
        /// </summary>
        private void btn_generic_textcontrol_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            ControlCmdPartner cp = btn.Tag as ControlCmdPartner;

            string cmd = cp.cmd;

            if (cp.cmd.Contains("@"))
            {
                cmd = cp.cmd.Replace("@", cp.ctrl.Text);
            }
            else
            {
                cmd = cp.cmd + " " + cp.ctrl.Text;
            }
            SendInstructionToModule(ModuleUnderTest, cmd);
        }

        /// <summary>
        /// The button's Tag holds the configured instruction, which is sent unchanged.
        /// </summary>
        private void btn_generic_button_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            string cmd = btn.Tag as string;
            string inst = cmd;
            SendInstructionToModule(ModuleUnderTest, inst);
        }

        /// <summary>
        /// Only accepted instructions enter the history. The reply's Command is stored rather than
        /// the typed text, each only once, and new entries go at the end. When the box is rebuilt,
        /// the oldest entry is the one selected first.
        /// </summary>
        private void btn_generic_combobox_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            ControlCmdPartner cp = btn.Tag as ControlCmdPartner;
            ComboBox cb = cp.ctrl as ComboBox;
            if (cb != null && !string.IsNullOrEmpty(cb.Text))
            {
                var instruction = cb.Text;
                LCReplyData reply = SendInstructionToModule(ModuleUnderTest, instruction);
                if (reply.IsAcceptedCommand)
                {
                    List<string> cmdHist = null;
                    if (mCommandLineHistory.TryGetValue(ModuleUnderTest.ModuleType, out cmdHist))
                    {
                        if (!cmdHist.Contains(reply.Command))
                        {
                            cmdHist.Add(reply.Command);
                            cb.Items.Add(reply.Command);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every instruction from the generated controls passes through here. It adds a row to
        /// listView4 with the unparsed reply, module and time, selects and scrolls to that row, and
        /// writes a result row.
        /// </summary>
        private LCReplyData SendInstructionToModule(LC1100Module mod, string instruction)
        {
            LCReplyData reply = Instrument.SendCommand(mod, instruction);
            ListViewItem item = listView4.Items.Add(reply.UnParsed);
            item.SubItems.Add(mod.ModuleUniqueIdentifier);
            item.SubItems.Add(DateTime.Now.ToString());
            listView4.Items[listView4.Items.Count - 1].Selected = true;
            listView4.EnsureVisible(listView4.Items.Count - 1);
            AddInstructionToResult(reply);
            return reply;
        }

        /// <summary>
        /// Helper, reads commands from the configuration xml and initializes element lists
        /// </summary>
        private void AddCommandSets()
        {
            mControlCommands = new List<ModuleSpecificControlCommand>();
            mControlButtons = new List<ModuleSpecificButtonGroup>();
            mActuals = new List<ActualParameter>();
            mSignals = new List<SignalParameter>();
            XmlElement root = null;
            XmlDocument doc = new XmlDocument();
            // With no resolver, external references in the configuration are not fetched.
            doc.XmlResolver = null;
            string documentsDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "ControlScreenConfig.xml");
            string testSetfilePath = System.IO.Path.Combine(LdtBase.AutomationControl.DefaultTestsDirectory.FullName, "ControlScreenConfig.xml");

            if (System.IO.File.Exists(documentsDir))
            {
                try
                {
                    doc.Load(documentsDir);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, "Load of ControlScreenConfig.xml failed, using default", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    doc.LoadXml(Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen.ControlScreenRes.ControlScreenConfig);
                }
            }
            else if (System.IO.File.Exists(testSetfilePath))
            {
                try
                {
                    doc.Load(testSetfilePath);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, "Load of ControlScreenConfig.xml failed, using default", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    doc.LoadXml(Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen.ControlScreenRes.ControlScreenConfig);
                }
            }
            else
            {
                doc.LoadXml(Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen.ControlScreenRes.ControlScreenConfig);
            }

            root = doc.DocumentElement;

            try
            {
                // Reset here so a configuration without a usable CommandLine element leaves the
                // command line off.
                mShowCommandLine = false;

                // Extract all elements of CommandLine, ModuleGrid and ModuleGroup from root
                bool showCommandLine;
                XmlNodeList cmdLine = root.GetElementsByTagName("CommandLine");
                foreach (var node in cmdLine)
                {
                    XmlNode cmdLineNode = (XmlNode)node;
                    XmlAttribute attr = cmdLineNode.Attributes["Show"];
                    // A CommandLine element without a Show attribute throws here, which ends
                    // parsing through the outer catch.
                    if (bool.TryParse(attr.Value, out showCommandLine))
                    {
                        mShowCommandLine = showCommandLine;
                        break;
                    }
                }

                XmlNodeList cmdModuleGrid = root.GetElementsByTagName("ModuleGrid");
                // bool.TryParse sets its output to false when parsing fails, so an unparsable Show
                // value leaves the grid hidden unless a later element parses.
                mShowModuleGrid = true;
                foreach (var node in cmdModuleGrid)
                {
                    XmlNode cmdModuleGridNode = (XmlNode)node;
                    XmlAttribute attr = cmdModuleGridNode.Attributes["Show"];
                    if (bool.TryParse(attr.Value, out mShowModuleGrid))
                    {
                        break;
                    }
                }

                XmlNodeList cmdMGroup = root.GetElementsByTagName("ModuleGroup");
                foreach (XmlNode modGroup in cmdMGroup)
                {
                    // For each group, extract all modules
                    XmlNodeList mCmd = modGroup.SelectNodes("Module");
                    foreach (XmlNode modNode in mCmd)
                    {
                        // For each module, extract all general controls and control button groups
                        string modPattern = modNode.Attributes.GetNamedItem("Pattern").Value;
                        XmlNodeList commandList = modNode.SelectNodes("Command");
                        foreach (XmlNode cmdNode in commandList)
                        {
                            string cmdTitle = "";
                            string cmdStr = "";
                            string formatStr = "";
                            string queryStr = "";
                            double initVal = 0;
                            double maxVal = 0;
                            double minVal = 0;
                            double numFormat = 0;
                            bool conversionError = true;

                            // Title, Instruction and Format are required. A missing one throws and
                            // ends parsing.
                            cmdTitle = cmdNode.Attributes["Title"].Value;
                            cmdStr = cmdNode.Attributes["Instruction"].Value;
                            formatStr = cmdNode.Attributes["Format"].Value;

                            // Extract optional query instruction attribute
                            if (cmdNode.Attributes["Query"] != null)
                            {
                                // An empty Query attribute is reported, and the query is then
                                // derived from the instruction as if the attribute were absent.
                                queryStr = cmdNode.Attributes["Query"].Value;
                                if (string.IsNullOrEmpty(queryStr))
                                    MessageBox.Show(string.Format(Strings.TestSetReadErrorAttribute, "Query", "<empty>"), cmdTitle);
                            }
                            // Automatically create a query according to the instruction
                            if (string.IsNullOrEmpty(queryStr))
                            {
                                // check if instruction is indexed; it then uses only the command
                                // for the query
                                if (cmdStr.Contains("@"))
                                {
                                    // For an indexed instruction only the first word is used, so
                                    // "CMD @" gives the query "CMD?". A plain instruction "CMD"
                                    // also gives "CMD?".
                                    string[] subCmds = cmdStr.Split(new char[] { ' ' });
                                    queryStr = subCmds[0] + "?";
                                }
                                else
                                {
                                    queryStr = cmdStr + "?";
                                }
                            }

                            // Despite its name, conversionError stays true only when all four
                            // values parse. Format is parsed as a number here as well as being
                            // kept as a string.
                            conversionError &= GetAttributeDoubleParam(cmdNode.Attributes["InitVal"], CultureInfo.InvariantCulture, out initVal);
                            conversionError &= GetAttributeDoubleParam(cmdNode.Attributes["MinVal"], CultureInfo.InvariantCulture, out minVal);
                            conversionError &= GetAttributeDoubleParam(cmdNode.Attributes["MaxVal"], CultureInfo.InvariantCulture, out maxVal);
                            conversionError &= GetAttributeDoubleParam(cmdNode.Attributes["Format"], CultureInfo.InvariantCulture, out numFormat);

                            // A command is added only when every numeric attribute parsed. Each
                            // failure has already shown its own message.
                            if (conversionError)
                            {
                                mControlCommands.Add(new ModuleSpecificControlCommand(modPattern,
                                                                                      cmdTitle,
                                                                                      cmdStr,
                                                                                      initVal,
                                                                                      minVal,
                                                                                      maxVal,
                                                                                      formatStr,
                                                                                      queryStr));
                            }
                        }

                        // now, determine all button groups that shall be added
                        XmlNodeList buttonGroupList = modNode.SelectNodes("ButtonGroup");
                        foreach (XmlNode bgNode in buttonGroupList)
                        {
                            // Every Button needs Title and Instruction. The buttons keep their
                            // order in the XML.
                            string title = bgNode.Attributes["Title"].Value;
                            XmlNodeList itemList = bgNode.SelectNodes("Button");
                            ModuleSpecificButtonGroup bg = new ModuleSpecificButtonGroup(modPattern, title);

                            foreach (XmlNode itemNode in itemList)
                            {
                                string btnTitle = itemNode.Attributes["Title"].Value;
                                string btnCmd = itemNode.Attributes["Instruction"].Value;
                                bg.AddButton(btnTitle, btnCmd);
                            }

                            // and add the button group to the list of commands
                            mControlButtons.Add(bg);
                        }

                        // Get all actuals
                        XmlNodeList actualList = modNode.SelectNodes("Actual");
                        foreach (XmlNode actualNode in actualList)
                        {
                            // An actual is added only when its Position parses as an int.
                            bool conversionError = true;
                            string cmdTitle = actualNode.Attributes["Title"].Value;
                            string cmdStr = actualNode.Attributes["Instruction"].Value;
                            int position;
                            conversionError &= GetAttributeIntParam(actualNode.Attributes["Position"], out position);

                            if (conversionError)
                            {
                                mActuals.Add(new ActualParameter(modPattern,
                                                                 cmdTitle,
                                                                 cmdStr,
                                                                 position));
                            }
                        }

                        // Get all signals
                        XmlNodeList signalList = modNode.SelectNodes("Signal");
                        foreach (XmlNode signalNode in signalList)
                        {
                            string cmdStr = "";
                            bool conversionError = true;
                            string cmdTitle = signalNode.Attributes["Title"].Value;
                            // Instruction is optional for signals. When it is empty, AddSignal
                            // sends no setup instruction before programming the channel.
                            if (signalNode.Attributes["Instruction"] != null)
                            {
                                cmdStr = signalNode.Attributes["Instruction"].Value;
                            }
                            int position;
                            int numDataPoints;
                            double scale;
                            // Position, NumDataPoints and Scale must all parse for the signal to
                            // be added.
                            conversionError &= GetAttributeIntParam(signalNode.Attributes["Position"], out position);
                            conversionError &= GetAttributeIntParam(signalNode.Attributes["NumDataPoints"], out numDataPoints);
                            conversionError &= GetAttributeDoubleParam(signalNode.Attributes["Scale"], CultureInfo.InvariantCulture, out scale);

                            if (conversionError)
                            {
                                mSignals.Add(new SignalParameter(modPattern,
                                                                 cmdTitle,
                                                                 cmdStr,
                                                                 position,
                                                                 numDataPoints,
                                                                 scale));
                            }
                        }
                    }   // Next Module In XML
                }   // Next ModuleGroup In XML
            }
            catch (Exception)
            {
                // Single exit point for all exceptions raised above, e.g.
                // when mandatory XML attribute or nodes are missing or 
                // wrongly typed
                MessageBox.Show(Strings.TestSetReadError);
            }
        }

        private bool GetAttributeDoubleParam(XmlAttribute attribute, IFormatProvider culture, out double val)
        {
            // A null attribute throws on .Value, and the caller's catch handles it. A value that
            // does not parse shows its name and text, then returns false.
            if (!double.TryParse(attribute.Value, NumberStyles.Number, culture, out val))
            {
                MessageBox.Show(string.Format(Strings.TestSetReadErrorAttribute, attribute.Name, attribute.Value));
                return false;
            }
            return true;
        }

        private bool GetAttributeIntParam(XmlAttribute attribute, out int val)
        {
            // int.TryParse here uses the current culture and integer styles. On failure the
            // attribute is reported and false is returned.
            if (!int.TryParse(attribute.Value, out val))
            {
                MessageBox.Show(string.Format(Strings.TestSetReadErrorAttribute, attribute.Name, attribute.Value));
                return false;
            }
            return true;
        }

        #region Event handler
        /// <summary>
        /// Event handler to trigger the adaption of a listview column width 
        /// when the view is resized.
        /// </summary>
        /// <param name="sender">The caller</param>
        /// <param name="e">Event data</param>
        private void listViewGeneric_Resize(object sender, EventArgs e)
        {
            // Setting the last column width to -2 makes the ListView size it to fill the remaining
            // width.
            ListView lw = sender as ListView;
            if (null != lw)
            {
                if (lw.Columns.Count > 0)
                {
                    lw.Columns[lw.Columns.Count - 1].Width = -2;
                    lw.Refresh();
                }

            }
        }


        /// <summary>
        /// Becoming visible reapplies the background to the whole tree.
        /// </summary>
        private void ControlScreenUI_VisibleChanged(object sender, EventArgs e)
        {
            SetBackColor(this, BackColor);
        }

        /// <summary>
        /// Transparent is turned into GhostWhite outside the host application. That assignment
        /// raises this event again, and the second pass applies GhostWhite through SetBackColor.
        /// Inside the host, a transparent color is kept and the children are not updated here.
        /// </summary>
        private void ControlScreenUI_BackColorChanged(object sender, EventArgs e)
        {
            if (Color.Transparent == BackColor)
            {
                // transparent back color only valid when running in control panel
                if (!IsToolRunningInLDTApplication())
                {
                    BackColor = Color.GhostWhite;
                }
            }
            else
            {
                SetBackColor(this, BackColor);
            }
        }
        #endregion Event handler

        #endregion Methods and Children copied from LC5 DriverTool5Form
        #endregion Methods
    }
}
