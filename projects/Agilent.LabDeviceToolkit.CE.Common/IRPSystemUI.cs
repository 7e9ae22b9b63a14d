/*
 * Hosts a service screen for an instrument module, with pump-system, replenishment and core-system
 * tabs whose valve pictures, sensor labels, lifter, tray, lamp and high-voltage controls both show
 * and drive the instrument. The base class raises UIInitialized, device-event and signal-data
 * events. The handlers wired in InitializeComponent turn these into valve images, scaled sensor
 * readouts and graph points, while mouse clicks send commands through the shared InstrumentInfo
 * instance. Long operations run either in the action panel or in a per-action ActionProcessing,
 * and OnAction_Running recomputes which controls are enabled from the running flag, the
 * lost-connection flag, the license level and the three lifters' IsSafe flags. The license level
 * read at initialization decides which tabs exist, and the layout, valve and pump code address
 * those tabs by index.
 */
#region Using directives

using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Threading;
using System.Globalization;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.CE.Common.Actions;
using Agilent.LabDeviceToolkit.CE.Common.Controls;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using Agilent.LabDeviceToolkit.CE.Common.Dialogs;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Common;

#endregion

namespace Agilent.LabDeviceToolkit.CE.Common
{
    /// <summary>
    /// Summary description for IRPSystemUI.
    /// </summary>
    public class IRPSystemUI : LCCustomUIBase, ILdtVisualStyleSupport
    {
        /// <summary>
        /// Static, so one value is shared by every instance; SetColors overwrites it from its own
        /// instance's Tag, so the instance that last ran SetColors decides what every reader of
        /// SetColorsProgrammatically sees.
        /// </summary>
        private static bool m_SetColorsProgrammatically = true;
        /// <summary>
        /// Read-only view of the shared flag; SetColors is the only writer.
        /// </summary>
        public static bool SetColorsProgrammatically
        {
            get { return m_SetColorsProgrammatically; }
        }

        #region Member Declarations

        /// <summary>
        /// Valve pictures: InitializeValves replaces their designer string Tags with ValveTag
        /// values, and UpdateValveState and ValveHandler find and decode valves only through that
        /// Tag type.
        /// </summary>
        private PictureBox pictureBox_ValveHighPressure;
        private PictureBox pictureBox_ValveHighPot;
        private PictureBox pictureBox_ValveGround;
        private PictureBox pictureBox_ValveFlush;
        private PictureBox pictureBox_ValveJunction;
        private PictureBox pictureBox_ValveInternalPressure;
        private PictureBox pictureBox_ValveVacuum;
        private PictureBox pictureBox_ValveAmbient;
        private PictureBox pictureBox_ValveRise;
        private PictureBox pictureBox_ValveFall;
        /// <summary>
        /// Designer order fixes index 0 = pump system, 1 = replenishment, 2 = core system; the
        /// Signals and Vials tabs are appended later. Index-based code (AlignPictures*,
        /// UpdateValveState, DisplayPumpState, the switch buttons) depends on this order.
        /// </summary>
        private TabControl tabControlMain;
        private TabPage tabPage_PumpSystem;
        private TabPage tabPage_Replenishment;
        private Label label_vacuumSensor;
        private Label label_InjectionSensor;
        private Label label_internalSensor;
        private PictureBox pictureBox_ValveFill;
        private PictureBox pictureBox_ValveEmpty;
        private PictureBox pictureBox_ValveLevelSensor;
        private Label label_replenishmentLevelSensor;
        private Label label_VacuumSensor2;
        private Label label_InternalSensor2;
        /// <summary>
        /// Jumps to tab index 1; setButtonsReadOnly lists it as an exception so it stays usable
        /// while another client occupies the instrument.
        /// </summary>
        private Button btnSwitchToReplenishmentSystem;
        private Label label_ExternalSensor;
        private TabPage tabPage_CoreSystem;
        private GroupBox grpTrayPosition;
        private Button btnMoveTray;
        private ComboBox cmbTray;
        private Label label_TrayVialTo;
        private Label label_TrayVial;
        /// <summary>
        /// Designer range 1 to 50, start value 1; typed or dropped text is checked later by
        /// m_TimerValidation before Move Tray is re-enabled.
        /// </summary>
        private NumericUpDown numVialTray;
        private GroupBox grpTemperatures;
        private Label label_Cassette;
        private Label label_PeltierHot;
        private Label label_PeltierCold;
        private Label label_CassetteUnit;
        private Label label_PeltierHotUnit;
        private Label label_PeltierColdUnit;
        private Label label9;
        private Label label_Injection;
        private Label label_Vacuum;
        private Label label_External;
        private Label label_Internal;
        private Label label_Vacuum2;
        private Label label_ReplenishmentSensor;
        private Label label_Internal2;
        private ToolTip toolTip_IRP;
        private TableLayoutPanel tableLayoutPanelMain;
        /// <summary>
        /// Runs the listed actions; its ActionRunning, ProgressEvent and OccupiedStateChecked
        /// events feed the handlers in this class.
        /// </summary>
        private ActionPanel m_ActionPanel;
        /// <summary>
        /// Shows progress and raises AbortProcessing, which OnAction_Abort routes to whichever
        /// runner is active.
        /// </summary>
        private StatusMonitor m_StatusMonitor;
        /// <summary>
        /// Three lifter controls; their IsSafe flags gate most other actions, and an Instrument of
        /// null marks a lifter that InitializeCoreSystemTab still has to initialize.
        /// </summary>
        private LifterMove lifterMoveInlet;
        private LifterMove lifterMoveOutlet;
        private LifterMove lifterMoveReplenish;
        /// <summary>
        /// High-voltage panel; shares the running and progress handlers with the action panel, and
        /// receives measured values from IRPSystemUI_InstrumentSignalData.
        /// </summary>
        private HighVoltageControl m_HighVoltageControl;
        private PictureBox pctLamp;
        private PictureBox pctPump;
        private Button btnSwitchToIRPSystem;
        private Label lblInlet;
        private Label lblOutlet;
        /// <summary>
        /// Picture used as a toggle button; its image always follows the static
        /// InstrumentInfo.PressureControl value, not a field of this class.
        /// </summary>
        private PictureBox pctPumpControlSwitch;

        /// <summary>
       /// Used to retrieve the latest data from the instrument
       /// </summary>
        private Hashtable mDataTable = new Hashtable();

        /// <summary>
        /// Provides methods to accessfrequently needed properties and methods of Agilent.LabDeviceToolkit.LC.LCBase and Agilent.LabDeviceToolkit.LC.LC1100
        /// </summary>
        private InstrumentInfo m_Instrument = new InstrumentInfo();

        /// <summary>
        /// tab for the signals to monitor
        /// </summary>
        private TabPage tabPage_Signals = null;
        /// <summary>
        /// tab for displaying the vial location
        /// </summary>
        private TabPage tabPage_Vials = null;
        /// <summary>
        /// stores an instance of SignalMonitor if User selects tab Setup
        /// </summary>
        private SignalMonitor m_SignalMonitor = null;
        /// <summary>
        /// stores an instance of VialIdentification
        /// </summary>
        private VialIdentification m_VialLocationDisplay = null;

        /// <summary>
        /// stores the type of license level the active GUI
        /// </summary>
        private LicenseLevel m_LicenseLevel = LicenseLevel.LDT;

        /// <summary>
        /// stores an instance of ToolTip
        /// </summary>
        private ToolTip m_ToolTip = new ToolTip();

        /// <summary>
        /// Used to execute and synchronize actions in a separate thread.
        /// </summary>
        private ActionProcessing m_Processing = null;

        /// <summary>
        /// Is True, when connection to hardware lost.
        /// Controls are disabled.
        /// </summary>
        private bool m_ConnectionLost = false;

        /// <summary>
        /// Timer to validate numericUpDownControl when editing via TextBox
        /// </summary>
        private System.Windows.Forms.Timer m_TimerValidation = new System.Windows.Forms.Timer();

        /// <summary>
        /// current state of the pump
        /// </summary>
        private PumpState m_PumpState = PumpState.Inactive;
        /// <summary>
        /// current state of the lamp
        /// </summary>
        private UVLampState m_LampState = UVLampState.Off;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion Member Declarations

        #region Constructor / Destructor

        /// <summary>
        /// Wires child controls to the shared running, progress and occupied handlers;
        /// instrument-specific setup waits for UIInitialized, since the instrument is not assigned
        /// yet.
        /// </summary>
        public IRPSystemUI()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Must follow InitializeComponent, because it writes ValveTag values into the Tag of
            // picture boxes that InitializeComponent creates.
            InitializeValves();
            // Selecting the first tray item raises cmbTray_SelectedIndexChanged, which sets the
            // combo tooltip to that item's text.
            cmbTray.SelectedIndex = 0;

            // The action panel and the high-voltage control report through the same handlers, so
            // whichever starts an action, the same enable rules apply.
            m_ActionPanel.ActionRunning += new OnActionRunning(OnAction_Running);
            m_ActionPanel.ProgressEvent += new ReportProgressEventHandler(OnAction_Progress);
            m_ActionPanel.OccupiedStateChecked += new ActOnOccupiedChange(m_Instrument_OccupiedStateChecked);

            m_HighVoltageControl.ActionRunning += new OnActionRunning(OnAction_Running);
            m_HighVoltageControl.ProgressEvent += new ReportProgressEventHandler(OnAction_Progress);
            // Abort requests from the status monitor go to OnAction_Abort, which picks the action
            // panel, high-voltage control or ActionProcessing to stop.
            m_StatusMonitor.AbortProcessing += new OnActionRunning(OnAction_Abort);

            // Both modules are required; UIInitialized later fills in the CE and detector module
            // references from Instrument.Modules.
            m_Instrument.RequiredModules = InstrumentModule.CE | InstrumentModule.DAD;
            // Occupied-state changes from the instrument itself use the same handler as the action
            // panel's occupied checks.
            m_Instrument.OccupiedStateChanged += new ActOnOccupiedChange(m_Instrument_OccupiedStateChecked);

            // Starts with the progress display hidden until an action reports that it is running.
            m_StatusMonitor.MonitorProgress(false);

            // Each lifter control asks to move through OnMoveLifter, which runs the move in its
            // own ActionProcessing.
            lifterMoveInlet.MoveLifterNow += new LifterMove.ActOnLifterMove(OnMoveLifter);
            lifterMoveOutlet.MoveLifterNow += new LifterMove.ActOnLifterMove(OnMoveLifter);
            lifterMoveReplenish.MoveLifterNow += new LifterMove.ActOnLifterMove(OnMoveLifter);

            m_ToolTip.SetToolTip(btnMoveTray, Resources.Action_MoveTray_Desc);
            // One-second delay between the last edit trigger and the check of the vial number (see
            // m_TimerValidation_Tick).
            m_TimerValidation.Interval = 1000;
            m_TimerValidation.Tick += new EventHandler(m_TimerValidation_Tick);
            // Drag-drop and key presses only start the timer; ValueChanged handles spin-button and
            // programmatic changes at once.
            numVialTray.DragDrop += new DragEventHandler(num_DragDrop);
            numVialTray.KeyUp += new KeyEventHandler(num_Key);
            numVialTray.ValueChanged += new EventHandler(numVialTray_ValueChanged);
            // Sensor labels stay blank until the first signal arrives, instead of showing designer
            // text.
            ClearStatusValues();
        }

        #endregion Constructor / Destructor

        #region Eventhandler Action Processing

        /// <summary>
        /// Central enable logic, run whenever an action starts or stops and when the connection
        /// state flips. Example: not running, connected, LDT license, outlet lifter not safe:
        /// ActionsEnabled is true but IsOnPump is false, so valves, pump, lamp, tray and high
        /// voltage are disabled; inlet and replenish lifters are disabled because they need the
        /// outlet lifter safe, while the outlet lifter stays enabled, as only the other two must be
        /// safe, so it can be moved back.
        /// </summary>
        private void OnAction_Running(Object sender, bool running, bool displayProgress)
        {
            // The progress bar shows only while running and only if the caller asked for it.
            m_StatusMonitor.MonitorProgress(running ? displayProgress : false);

            // Within this method only LDT and FSE licenses can get actions; Full and Lite leave
            // valves, pump, lamp and lifters disabled here.
            bool ActionsEnabled = !m_ConnectionLost && !running && (m_LicenseLevel == LicenseLevel.LDT || m_LicenseLevel == LicenseLevel.FSE);
            // Valves, pump, lamp, high voltage and tray need every lifter in its safe position in
            // addition to ActionsEnabled.
            bool IsOnPump = ActionsEnabled && lifterMoveInlet.IsSafe && lifterMoveOutlet.IsSafe && lifterMoveReplenish.IsSafe;

            this.pictureBox_ValveAmbient.Enabled = IsOnPump;
            this.pictureBox_ValveEmpty.Enabled = IsOnPump;
            this.pictureBox_ValveFall.Enabled = IsOnPump;
            this.pictureBox_ValveFill.Enabled = IsOnPump;
            this.pictureBox_ValveFlush.Enabled = IsOnPump;
            this.pictureBox_ValveGround.Enabled = IsOnPump;
            this.pictureBox_ValveHighPot.Enabled = IsOnPump;
            this.pictureBox_ValveHighPressure.Enabled = IsOnPump;
            this.pictureBox_ValveInternalPressure.Enabled = IsOnPump;
            this.pictureBox_ValveJunction.Enabled = IsOnPump;
            this.pictureBox_ValveLevelSensor.Enabled = IsOnPump;
            this.pictureBox_ValveRise.Enabled = IsOnPump;
            this.pictureBox_ValveVacuum.Enabled = IsOnPump;
            this.pctPumpControlSwitch.Enabled = IsOnPump;

            m_HighVoltageControl.EnableActions(IsOnPump);
            MoveTray_EnableActions(IsOnPump);

            // Each lifter requires the other two lifters to be safe, not itself, so an unsafe
            // lifter can still be returned to safety.
            lifterMoveInlet.EnableActions(ActionsEnabled && lifterMoveOutlet.IsSafe && lifterMoveReplenish.IsSafe);
            lifterMoveOutlet.EnableActions(ActionsEnabled && lifterMoveInlet.IsSafe && lifterMoveReplenish.IsSafe);
            lifterMoveReplenish.EnableActions(ActionsEnabled && lifterMoveInlet.IsSafe && lifterMoveOutlet.IsSafe);

            this.pctLamp.Enabled = IsOnPump;
            this.pctPump.Enabled = IsOnPump;

            PumpPressureControlButtonUpdate();

            // When any lifter needs a reset the two-argument EnableActions overload gets true;
            // otherwise the one-argument form is used; both use the same enable condition.
            if (lifterMoveInlet.IsResetRequired || lifterMoveOutlet.IsResetRequired || lifterMoveReplenish.IsResetRequired)
            {
                // The action panel ignores the license level and depends only on running,
                // connection and lifter safety.
                m_ActionPanel.EnableActions(!running && !m_ConnectionLost && lifterMoveInlet.IsSafe && lifterMoveOutlet.IsSafe && lifterMoveReplenish.IsSafe, true);
            }
            else
            {
                m_ActionPanel.EnableActions(!running && !m_ConnectionLost && lifterMoveInlet.IsSafe && lifterMoveOutlet.IsSafe && lifterMoveReplenish.IsSafe);
            }

            // Once an action run through ActionProcessing has ended, its handlers are detached and
            // the reference dropped, so OnAction_Abort falls back to the action panel and high
            // voltage, and the next move creates a fresh runner. A connection flip calls this with
            // running false and so also takes this branch.
            if (!running && (null != m_Processing))
            {
                m_Processing.ActionRunning -= new OnActionRunning(OnAction_Running);
                m_Processing.ProgressEvent -= new ReportProgressEventHandler(OnAction_Progress);
                m_Processing = null;
            }

        }

        /// <summary>
        /// Forwards every progress report to the status monitor; a completed clean-up action
        /// additionally resets all three lifters.
        /// </summary>
        private void OnAction_Progress(object sender, ProgressInfo info)
        {
            m_StatusMonitor.UpdateProgress(info);
            if (info.Action.Equals(Resources.Action_CleanUp) && info.State.Equals(ActionState.Completed))
            {
                // Clearing IsResetRequired and setting Instrument to null makes
                // InitializeCoreSystemTab, called next, re-initialize each lifter from scratch.
                lifterMoveInlet.IsResetRequired = false;
                lifterMoveInlet.Instrument = null;
                lifterMoveOutlet.IsResetRequired = false;
                lifterMoveOutlet.Instrument = null;
                lifterMoveReplenish.IsResetRequired = false;
                lifterMoveReplenish.Instrument = null;
                InitializeCoreSystemTab();
                // Re-enables the action panel on connection and lifter safety alone, without
                // waiting for an ActionRunning callback.
                m_ActionPanel.EnableActions(!m_ConnectionLost && lifterMoveInlet.IsSafe && lifterMoveOutlet.IsSafe && lifterMoveReplenish.IsSafe);
            }
        }

        /// <summary>
        /// Reacts only when the abort signal carries running false; with no ActionProcessing active
        /// it stops both the action panel and the high-voltage control, otherwise only the
        /// ActionProcessing.
        /// </summary>
        private void OnAction_Abort(Object sender, bool running, bool displayProgress)
        {
            if (!running)
            {
                if (null == m_Processing)
                {
                    m_ActionPanel.Abort();
                    m_HighVoltageControl.Abort();
                }
                else
                {
                    m_Processing.Abort();
                }
            }
        }

        #endregion Eventhandler Action Processing

        #region Eventhandler LCBase

        /// <summary>
        /// Device events from the module under test: the event types "EE", "ES" and "EV" are
        /// logged, and others are ignored. "ES" events with a state-machine name refresh the
        /// matching valve picture; "EV" events with code 15500 refresh one lifter position.
        /// </summary>
        private void PumpSystemUI_DeviceEventModuleUnderTest(object sender, ref LCEventData e)
        {
            if (String.Compare(e.EventType, "EE") == 0)
            {
                Test.AddLogLine(e.ToString(), LOG_CATEGORY.LogMessage);
            }
            else if (String.Compare(e.EventType, "ES") == 0)
            {
                Test.AddLogLine(e.ToString(), LOG_CATEGORY.LogMessage);
                // Events without a state-machine name are skipped so UpdateValveState is not
                // called with an empty name.
                if ((null != e.StateMachine) && (0 < e.StateMachine.Length))
                {
                    UpdateValveState(e);
                }
            }
            else if (String.Compare(e.EventType, "EV") == 0)
            {
                Test.AddLogLine(e.ToString(), LOG_CATEGORY.LogMessage);
                if (e.CodeNumber == 15500)
                {
                    // Param must be a decimal integer for Int32.Parse; 1, 2 and 3 select inlet,
                    // outlet and replenish lifter, and any other value does nothing.
                    switch (Int32.Parse(e.Param))
                    {
                        case 1:
                            lifterMoveInlet.UpdateLifterPosition(false);
                            break;
                        case 2:
                            lifterMoveOutlet.UpdateLifterPosition(false);
                            break;
                        case 3:
                            lifterMoveReplenish.UpdateLifterPosition(false);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Signal samples: for each known ID the raw value's Scale is set before ScaledAvgValue is
        /// read, so the scale must be assigned first or the scaled value would use whatever scale
        /// the sample carried. Values go to labels, the high-voltage panel and the graph; unknown
        /// IDs are only logged.
        /// </summary>
        private void IRPSystemUI_InstrumentSignalData(object sender, ref LCSignalData e)
        {
            if (e.ModuleType == Signals.ModuleTypeIRP)
            {

                switch (e.SignalID)
                {
                    // High-voltage values update both the high-voltage panel readout and the
                    // signal graph.
                    case Signals.HV_Voltage:
                        e.Scale = Signals.HV_VoltageResolution;
                        m_HighVoltageControl.SetActualVoltage(e.ScaledAvgValue);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    case Signals.HV_Current:
                        e.Scale = Signals.HV_CurrentResolution;
                        m_HighVoltageControl.SetActualCurrent(e.ScaledAvgValue);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    case Signals.HV_Power:
                        e.Scale = Signals.HV_PowerResolution;
                        m_HighVoltageControl.SetActualPower(e.ScaledAvgValue);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    case Signals.HV_Leak_Current:
                        e.Scale = Signals.HV_LeakCurrentResolution;
                        m_HighVoltageControl.SetActualLeakCurrent(e.ScaledAvgValue);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    // Pressures print with three decimals plus the bar unit text, e.g. a scaled
                    // value of 1.23456 shows as 1.235 followed by Resources.Unit_Bar in the
                    // current culture's number format. Internal and vacuum pressure appear on both
                    // the pump and replenishment tabs.
                    case Signals.PressureInternal:
                        e.Scale = Signals.PressureInternalResolution;
                        label_internalSensor.Text = String.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:N3} {1}", e.ScaledAvgValue, Resources.Unit_Bar);
                        label_InternalSensor2.Text = String.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:N3} {1}", e.ScaledAvgValue, Resources.Unit_Bar);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    case Signals.PressureVacuum:
                        e.Scale = Signals.PressureVacuumResolution;
                        label_vacuumSensor.Text = String.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:N3} {1}", e.ScaledAvgValue, Resources.Unit_Bar);
                        label_VacuumSensor2.Text = String.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:N3} {1}", e.ScaledAvgValue, Resources.Unit_Bar);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    case Signals.PressureReplenish:
                        e.Scale = Signals.PressureFillReplenishResolution;
                        label_replenishmentLevelSensor.Text = String.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:N3} {1}", e.ScaledAvgValue, Resources.Unit_Bar);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    case Signals.PressureInjection:
                        e.Scale = Signals.PressureInjectionResolution;
                        label_InjectionSensor.Text = String.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:N3} {1}", e.ScaledAvgValue, Resources.Unit_Bar);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    case Signals.PressureAmbiente:
                        e.Scale = Signals.PressureAmbientResolution;
                        label_ExternalSensor.Text = String.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:N3} {1}", e.ScaledAvgValue, Resources.Unit_Bar);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    // Temperatures use two decimals plus the degrees unit text, e.g. 25.678 shows
                    // as 25.68.
                    case Signals.TemperatureCassette:
                        e.Scale = Signals.TemperatureCassetteScale;
                        label_CassetteUnit.Text = String.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:N2} {1}", e.ScaledAvgValue, Resources.Unit_DegreesCentigrade);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    case Signals.TemperaturePeltierCold:
                        e.Scale = Signals.TemperaturePeltierColdScale;
                        label_PeltierColdUnit.Text = String.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:N2} {1}", e.ScaledAvgValue, Resources.Unit_DegreesCentigrade);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    case Signals.TemperaturePeltierHot:
                        e.Scale = Signals.TemperaturePeltierHotScale;
                        label_PeltierHotUnit.Text = String.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:N2} {1}", e.ScaledAvgValue, Resources.Unit_DegreesCentigrade);
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    // Polarity and pump indicator have no label; with scale 1 the averaged value
                    // is graphed unchanged.
                    case Signals.HV_Set_Polarity:
                        e.Scale = 1;
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    case Signals.PumpIndicator:
                        e.Scale = 1;
                        this.UpdateGraph( InstrumentModule.CE, e.ScaledAvgValue, e.SignalID);
                        break;
                    default:
                        Test.AddLogLine(String.Format(CultureInfo.CurrentCulture.NumberFormat, Resources.MonitorSignals_SignalNotFound, Resources.Module_CE, e.SignalID), LOG_CATEGORY.LogMessage);
                        break;
                }

            }
            else if (e.ModuleType == Signals.ModuleTypeDetector)
            {
                // All eight detector wavelength signals share one fixed scale and go only to the
                // graph under the DAD module.
                switch (e.SignalID)
                {
                    case Signals.Wavelength_A:
                    case Signals.Wavelength_B:
                    case Signals.Wavelength_C:
                    case Signals.Wavelength_D:
                    case Signals.Wavelength_E:
                    case Signals.Wavelength_F:
                    case Signals.Wavelength_G:
                    case Signals.Wavelength_H:
                        e.Scale = 0.000476837158203125;
                        this.UpdateGraph( InstrumentModule.DAD, e.ScaledAvgValue, e.SignalID);
                        break;
                    default:
                        Test.AddLogLine(String.Format(CultureInfo.CurrentCulture.NumberFormat, Resources.MonitorSignals_SignalNotFound, Resources.Module_Detector, e.SignalID), LOG_CATEGORY.LogMessage);
                        break;
                }
            }
        }

        /// <summary>
        /// Graph points are forwarded only when a Signals tab and a monitor both exist; with a Full
        /// license the monitor exists without a tab, so points are dropped.
        /// </summary>
        private void UpdateGraph( InstrumentModule moduleType, double yVal, Int32 listIndex)
        {
            if ((tabPage_Signals != null) && (null != m_SignalMonitor))
            {
                m_SignalMonitor.UpdateGraph( moduleType, yVal, listIndex);
            }
        }

        /// <summary>
        /// One-time setup once the base class has an instrument: reads the license, binds
        /// InstrumentInfo to the modules, hooks instrument events, builds license-dependent tabs,
        /// then lays out and colours the control. Redraw is suppressed and a wait cursor shown for
        /// the whole sequence.
        /// </summary>
        private void PumpSystemUI_UIInitialized(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                using ( RedrawSuppressor suppressRedraw = new RedrawSuppressor( this ) )
                {
                    // Initialize Valve Images
                    UpdateValveState(null);
                    
                    RetrieveLicenseLevel();

                    m_Instrument.Test = this.Test;
                    m_Instrument.Instrument = this.Instrument;
                    // ModuleUnderTest is only the fallback; the loop below replaces it with the
                    // IRP-type module found, and with several matches the last one wins.
                    m_Instrument.CEModule = ModuleUnderTest;

                    foreach (LC1100Module mod in Instrument.Modules)
                    {
                        if (mod.ModuleType == Signals.ModuleTypeIRP)
                        {
                            m_Instrument.CEModule = mod;
                        }
                        else if (mod.ModuleType == Signals.ModuleTypeDetector)
                        {
                            m_Instrument.DetectorModule = mod;
                        }
                    }
                    // Every instrument event reaches m_Instrument_OnEvent, which updates the lamp
                    // and pump pictures.
                    m_Instrument.OnEvent += new EventHandler<ComponentDataEventArgs>(m_Instrument_OnEvent);

                    if( Instrument != null )
                        Instrument.OnProtocolEvent += new EventHandler<ComponentDataEventArgs>(Instrument_OnProtocolEvent);

                    // Lite users may not release the instrument from the status monitor.
                    m_StatusMonitor.AllowReleaseInstrument = (m_LicenseLevel != LicenseLevel.Lite);

                    // LDT and FSE get every tab, the pump pressure-control switch and initial pump
                    // and lamp states.
                    if ((m_LicenseLevel == LicenseLevel.FSE) || (m_LicenseLevel == LicenseLevel.LDT))
                    {
                        AddSignalsTab();
                        AddVialsTab();

                        // show pump control switch
                        pctPumpControlSwitch.Visible = true;
                        PumpPressureControlButtonUpdate();
                        GetInitialPumpState();
                        GetInitialLampState();     

                    }
                    else
                    {
                        // hide pump control switch

                        pctPumpControlSwitch.Visible = false;
                        
                        if (m_LicenseLevel == LicenseLevel.Full)
                        {
                            GetInitialPumpState();    
                            // Full license: a signal monitor without a Signals tab, the
                            // core-system tab removed (so Vials becomes index 2), and the shared
                            // enable logic run as if an action were running, which disables
                            // valves, pump, lamp and lifters; the action panel is then re-enabled
                            // on its own.
                            m_SignalMonitor = new SignalMonitor();
                            m_SignalMonitor.Instrument = m_Instrument;
                            m_SignalMonitor.StartMonitoring();
                            tabControlMain.TabPages.Remove(tabPage_CoreSystem);
                            AddVialsTab();
                            OnAction_Running(sender, true, false);
                            m_ActionPanel.EnableActions(true);
                        }
                        else // (m_LicenseLevel == LicenseLevel.Lite)) 
                        {
                            // Lite license: the tab control leaves the layout and the action panel
                            // moves into cell (0,0), leaving only actions and the status monitor.
                            tableLayoutPanelMain.Controls.Remove(tabControlMain);
                            tableLayoutPanelMain.Controls.Remove(m_ActionPanel);
                            tableLayoutPanelMain.Controls.Add(m_ActionPanel, 0, 0);                   // show only actionpanel
                        }
                    }

                    // Child controls get the instrument only after the license branch, so each
                    // starts with the final tab layout.
                    m_ActionPanel.ApplyLicense(m_LicenseLevel);
                    m_ActionPanel.Instrument = m_Instrument;
                    m_StatusMonitor.Instrument = m_Instrument;
                    m_HighVoltageControl.Instrument = m_Instrument;
                    m_StatusMonitor.MonitorProgress(false);
                    // Layout runs last because it reads the tab count and background images that
                    // the license branch has settled.
                    AlignPictures();
                    SetColors();


                }
            }
        }

        /// <summary>
        /// Protocol events can arrive on another thread, so the call is re-run on the UI thread
        /// first. Only a change of the lost-connection flag matters: it stops a pending vial
        /// validation and recomputes every enable state with running false.
        /// </summary>
        private void Instrument_OnProtocolEvent(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<ComponentDataEventArgs>(Instrument_OnProtocolEvent), sender, e);
                return;
            }
            bool oldState = m_ConnectionLost;
            m_ConnectionLost = Agilent.LabDeviceToolkit.CE.Common.Instrument.InstrumentInfo.IsConnectionLost(e);
            if (m_ConnectionLost != oldState)
            {
                m_TimerValidation.Stop();
                OnAction_Running(this, false, false);
            }
        }

        /// <summary>
        /// Maps the product level name to a license. An empty or null name means LDT; "IS" or "CE"
        /// mean FSE; "FULL" or "Full" mean Full; anything else, including "full" since the match is
        /// case-sensitive, means Lite. The result is stored in m_LicenseLevel as well as returned.
        /// </summary>
        private LicenseLevel RetrieveLicenseLevel()
        {
            string licenseLevel = Test.CurrentProductLevelName;
            if (String.IsNullOrEmpty(licenseLevel))
            {
                // infinity / no license, i.e. LDT
                m_LicenseLevel = LicenseLevel.LDT;
            }
            else
            {
                switch (licenseLevel)
                {
                    case "IS":
                    case "CE":
                        m_LicenseLevel = LicenseLevel.FSE;
                        break;

                    case "FULL":
                    case "Full":
                        m_LicenseLevel = LicenseLevel.Full;
                        break;

                    default:
                        m_LicenseLevel = LicenseLevel.Lite;
                        break;
                }
            }

            return m_LicenseLevel;
        }

        #endregion Eventhandler LCBase

        #region Eventhandler Tab Signals anf Core System


        /// <summary>
        /// Dynamically adds the signal tab, creates the multi-pane graph display and starts monitoring
        /// </summary>
        private void AddSignalsTab()
        {
            // The monitor is docked into a new tab appended after the fixed tabs, and monitoring
            // starts once it is in place.
            m_SignalMonitor = new SignalMonitor();
            m_SignalMonitor.Instrument = m_Instrument;
            m_SignalMonitor.Dock = DockStyle.Fill;
            tabPage_Signals = new TabPage( Resources.TabPage_Signals );
            tabPage_Signals.Controls.Add(m_SignalMonitor);
            tabControlMain.TabPages.Add(tabPage_Signals);
            m_SignalMonitor.StartMonitoring();
        }

        /// <summary>
        /// Dynamically adds the vial tab and creates the vial identification display
        /// </summary>
		private void AddVialsTab()
		{
			// Appended after every other tab, which is why tabControlMain_SelectedIndexChanged
			// treats the last tab index as the vials display.
			m_VialLocationDisplay = new VialIdentification();
			m_VialLocationDisplay.Instrument = m_Instrument;
			m_VialLocationDisplay.Dock = DockStyle.Fill;
			tabPage_Vials = new TabPage( Resources.TabPage_Vials );
			tabPage_Vials.Controls.Add(m_VialLocationDisplay);
			tabControlMain.TabPages.Add(tabPage_Vials);
		}

        /// <summary>
        /// Sets the current tab to the Replenishment tab
        /// </summary>
        private void btnSwitchToReplenishmentSystem_Click(object sender, EventArgs e)
        {
            // Index 1 is the replenishment tab in the designer order.
            tabControlMain.SelectedIndex = 1;
        }

        /// <summary>
        /// Sets the current tab to the IRP System Tab
        /// </summary>
        private void btnSwitchToIRPSystem_Click(object sender, EventArgs e)
        {
            // Index 0 is the pump-system tab.
            tabControlMain.SelectedIndex = 0;
        }

        /// <summary>
        /// not used right now
        /// </summary>
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Copies the checked state of the node to its direct children; on a TreeView, each
            // child assignment raises AfterCheck for that child, so the state cascades down the
            // subtree.
            TreeNode node = e.Node;
            Test.AddLogLine(node.Nodes.Count.ToString(), LOG_CATEGORY.LogMessage);

            TreeNodeCollection treeNodes = node.Nodes;
            if (treeNodes.Count > 0)
            {
                foreach (TreeNode child in treeNodes)
                {
                    child.Checked = node.Checked;
                }
            }
        }

        /// <summary>
        /// Tear-down when the UI is released: stops signal monitoring, stops lifter monitoring
        /// where LDT or FSE created it, releases and restores the instrument, and turns pressure
        /// control back on so leaving the screen does not leave it off.
        /// </summary>
        private void IRPSystemUI_UIReleased(object sender, EventArgs e)
        {
            if (null != m_SignalMonitor)
            {
                m_SignalMonitor.StopMonitoring();
            }
            if (m_LicenseLevel == LicenseLevel.FSE || m_LicenseLevel == LicenseLevel.LDT)
            {
                lifterMoveInlet.StopMonitoring();
                lifterMoveOutlet.StopMonitoring();
                lifterMoveReplenish.StopMonitoring();
            }
            m_Instrument.ReleaseOccupiedState(true);
            m_Instrument.RestoreReadyState(true);
            m_Instrument.SwitchPressureControlOn();
            PumpPressureControlButtonUpdate();
        }

        /// <summary>
        /// Lays out the controls in tab "core system"
        /// </summary>
        private void grpTrayPosition_Resize(object sender, EventArgs e)
        {
            // Keeps the Move Tray button 5 pixels below the tray combo; wired to both the group's
            // and the combo's Resize events.
            btnMoveTray.Top = cmbTray.Top + cmbTray.Height + 5;
        }

        #endregion Eventhandler Tab Signals anf Core System

        #region Methods

        /// <summary>
        /// Lays out the IRP Pictures for the different background image sizes
        /// </summary>
        private void AlignPictures()
        {
            // Re-lays out all three fixed tabs inside one redraw suppression; each helper checks
            // its own preconditions.
            using (new RedrawSuppressor( this ))
            {

                AlignPicturesIRP();
                AlignPicturesReplenish();
                AlignPicturesCore();
                
            }
        }

        /// <summary>
        /// Positions pump-tab controls at coordinates authored for an 800 x 600 background, scaled
        /// to the actual image. Example: a 1000 x 750 image gives factors 1.25 and 1.25, so the
        /// internal-pressure valve at (83,132) lands at (103,165) after truncation to int.
        /// </summary>
        private void AlignPicturesIRP()
        {
            using (RedrawSuppressor suppressRedraw = new RedrawSuppressor(this))
            {
                // Skips when the tab control is hidden, has no tabs or the license is Lite;
                // TabPages[0] must have a BackgroundImage or the next line throws.
                if (tabControlMain != null && tabControlMain.Visible
                   && tabControlMain.TabPages.Count > 0 && m_LicenseLevel != LicenseLevel.Lite)
                {
                    int heightImage = tabControlMain.TabPages[0].BackgroundImage.Height;
                    int widthImage = tabControlMain.TabPages[0].BackgroundImage.Width;
                    int heightAVI = 600;
                    int widthAVI = 800;
                    float HeightContollerToImage = ((float)heightImage) / ((float)heightAVI);
                    float WidthContollerToImage = ((float)widthImage) / ((float)widthAVI);

                    // TabPage PumpSystem
                    pictureBox_ValveInternalPressure.Location = new Point((int)(83 * (WidthContollerToImage)), (int)(132 * (HeightContollerToImage)));
                    // The switch keeps a fixed 24 x 24 size; only its position scales.
                    pctPumpControlSwitch.Location = new Point((int)(67 * (WidthContollerToImage)), (int)(316* (HeightContollerToImage)));
                    pctPumpControlSwitch.Size = new Size(24, 24);
                    // Re-displays the pump picture, whose position also depends on the same
                    // background scale.
                    GetInitialPumpState();
                    btnSwitchToReplenishmentSystem.Location = new Point((int)(217 * (WidthContollerToImage)), (int)(300 * (HeightContollerToImage)));
                    pictureBox_ValveVacuum.Location = new Point((int)(83 * (WidthContollerToImage)), (int)(482 * (HeightContollerToImage)));
                    pictureBox_ValveRise.Location = new Point((int)(345 * (WidthContollerToImage)), (int)(214 * (HeightContollerToImage)));
                    pictureBox_ValveFall.Location = new Point((int)(344 * (WidthContollerToImage)), (int)(398 * (HeightContollerToImage)));
                    pictureBox_ValveFlush.Location = new Point((int)(460 * (WidthContollerToImage)), (int)(302 * (HeightContollerToImage)));
                    pictureBox_ValveHighPressure.Location = new Point((int)(491 * (WidthContollerToImage)), (int)(125 * (HeightContollerToImage)));
                    pictureBox_ValveAmbient.Location = new Point((int)(523 * (WidthContollerToImage)), (int)(398 * (HeightContollerToImage)));
                    pictureBox_ValveGround.Location = new Point((int)(643 * (WidthContollerToImage)), (int)(118 * (HeightContollerToImage)));
                    pictureBox_ValveHighPot.Location = new Point((int)(642 * (WidthContollerToImage)), (int)(201 * (HeightContollerToImage)));
                    pictureBox_ValveJunction.Location = new Point((int)(721 * (WidthContollerToImage)), (int)(208 * (HeightContollerToImage)));
                    label_Internal.Location = new Point((int)(173 * (WidthContollerToImage)), (int)(31 * (HeightContollerToImage)));
                    label_internalSensor.Location = new Point((int)(173 * (WidthContollerToImage)), (int)(46 * (HeightContollerToImage)));
                    label_Vacuum.Location = new Point((int)(118 * (WidthContollerToImage)), (int)(382 * (HeightContollerToImage)));
                    label_vacuumSensor.Location = new Point((int)(118 * (WidthContollerToImage)), (int)(397 * (HeightContollerToImage)));
                    label_External.Location = new Point((int)(522 * (WidthContollerToImage)), (int)(31 * (HeightContollerToImage)));
                    label_ExternalSensor.Location = new Point((int)(522 * (WidthContollerToImage)), (int)(46 * (HeightContollerToImage)));
                    label_Injection.Location = new Point((int)(578 * (WidthContollerToImage)), (int)(381 * (HeightContollerToImage)));
                    label_InjectionSensor.Location = new Point((int)(578 * (WidthContollerToImage)), (int)(396 * (HeightContollerToImage)));
               }
            }
        }

        private void AlignPicturesReplenish()
        {
            using (RedrawSuppressor suppressRedraw = new RedrawSuppressor(this))
            {
                // Needs at least two tabs because it reads the replenishment background at index
                // 1.
                if (tabControlMain != null && tabControlMain.Visible
                    && tabControlMain.TabPages.Count > 1 && m_LicenseLevel != LicenseLevel.Lite)
                {
                    int heightImage = tabControlMain.TabPages[1].BackgroundImage.Height;
                    int widthImage = tabControlMain.TabPages[1].BackgroundImage.Width;
                    int heightAVI = 600;
                    int widthAVI = 800;
                    float HeightContollerToImage = ((float)heightImage) / ((float)heightAVI);
                    float WidthContollerToImage = ((float)widthImage) / ((float)widthAVI);

                    // TabPage Replenishment
                    btnSwitchToIRPSystem.Location = new Point((int)(217 * (WidthContollerToImage)), (int)(300 * (HeightContollerToImage)));
                    pictureBox_ValveFill.Location = new Point((int)(357 * (WidthContollerToImage)), (int)(259 * (HeightContollerToImage)));
                    pictureBox_ValveEmpty.Location = new Point((int)(357 * (WidthContollerToImage)), (int)(339 * (HeightContollerToImage)));
                    pictureBox_ValveLevelSensor.Location = new Point((int)(485 * (WidthContollerToImage)), (int)(302 * (HeightContollerToImage)));
                    label_Internal2.Location = new Point((int)(318 * (WidthContollerToImage)), (int)(22 * (HeightContollerToImage)));
                    label_InternalSensor2.Location = new Point((int)(318 * (WidthContollerToImage)), (int)(37 * (HeightContollerToImage)));
                    label_Vacuum2.Location = new Point((int)(264 * (WidthContollerToImage)), (int)(377 * (HeightContollerToImage)));
                    label_VacuumSensor2.Location = new Point((int)(264 * (WidthContollerToImage)), (int)(392 * (HeightContollerToImage)));
                    label_ReplenishmentSensor.Location = new Point((int)(561 * (WidthContollerToImage)), (int)(154 * (HeightContollerToImage)));
                    label_replenishmentLevelSensor.Location = new Point((int)(561 * (WidthContollerToImage)), (int)(169 * (HeightContollerToImage)));
                }
            }
        }

        private void AlignPicturesCore()
        {
            using (RedrawSuppressor suppressRedraw = new RedrawSuppressor(this))
            {
                // Needs more than three tabs and an LDT or FSE license, the only case where index
                // 2 is still the core-system tab; with Full, index 2 holds the Vials tab.
                if (tabControlMain != null && tabControlMain.Visible && tabControlMain.Controls.Count > 0 
                    && tabControlMain.TabPages.Count > 3 && m_LicenseLevel != LicenseLevel.Lite
                    && m_LicenseLevel != LicenseLevel.Full)
                {
                    int heightImage = tabControlMain.TabPages[2].BackgroundImage.Height;
                    int widthImage = tabControlMain.TabPages[2].BackgroundImage.Width;
                    int heightAVI = 600;
                    int widthAVI = 800;

                    float heightControlToImage = ((float)heightImage) / ((float)heightAVI);
                    float widthControlToImage = ((float)widthImage) / ((float)widthAVI);

                    // TabPage Multitools
                    // Highvoltage
                    m_HighVoltageControl.Location = new Point((int)(13 * (widthControlToImage)), (int)(86 * (heightControlToImage)));

                    // Outlet (Instrument -> ModuleUnderTest)
                    lifterMoveOutlet.Location = new Point((int)(185 * (widthControlToImage)), (int)(326 * (heightControlToImage)));

                    // Inlet (Instrument -> LC-Base)
                    lifterMoveInlet.Location = new Point((int)(522 * (widthControlToImage)), (int)(200 * (heightControlToImage)));

                    lifterMoveReplenish.Location = new Point((int)(624 * (widthControlToImage)), (int)(338 * (heightControlToImage)));

                    grpTrayPosition.Location = new Point((int)(370 * (widthControlToImage)), (int)(444 * (heightControlToImage)));
                    grpTemperatures.Location = new Point((int)(531 * (widthControlToImage)), (int)(14 * (heightControlToImage)));
                    pctLamp.Location = new Point((int)(323 * (widthControlToImage)), (int)(115 * (heightControlToImage)));
                }
            }

        }
      

        /// <summary>
        /// Resets all sensor labels
        /// </summary>
        private void ClearStatusValues()
        {
            // Blanks every sensor readout until the first signal sample fills it.
            label_internalSensor.Text = String.Empty;
            label_ExternalSensor.Text = String.Empty;
            label_InjectionSensor.Text = String.Empty;
            label_InternalSensor2.Text = String.Empty;
            label_vacuumSensor.Text = String.Empty;
            label_VacuumSensor2.Text = String.Empty;
            label_replenishmentLevelSensor.Text = String.Empty;
            label_CassetteUnit.Text = String.Empty;
            label_PeltierColdUnit.Text = String.Empty;
            label_PeltierHotUnit.Text = String.Empty;
        }

        /// <summary>
        /// Change the GUI backcolor programmatically: since version 2.1.0.0 this is not preferred
        /// Control colors should be changed only in theme *.stheme
        /// Please do not use [ctrl]-[R]-[S] anymore for this GUI !!!
        /// </summary>
        public void SetColors()
        {
            // Tab backgrounds are set first, whether or not programmatic colours are on; tabs not
            // yet created are skipped.
            if( null != tabPage_PumpSystem )
                tabPage_PumpSystem.BackColor = ApplicationColors.ImageBackground;
            
            if( null != tabPage_Replenishment )
                tabPage_Replenishment.BackColor = ApplicationColors.ImageBackground;
            
            if( null != tabPage_CoreSystem )
                tabPage_CoreSystem.BackColor = ApplicationColors.ImageBackground;
            
            if (null != tabPage_Signals)
                tabPage_Signals.BackColor = System.Drawing.SystemColors.Window;
            
            if (null != tabPage_Vials)
                tabPage_Vials.BackColor = System.Drawing.SystemColors.Window;
            
            // The designer sets Tag to "SetColorsProgrammatically"; ApplyVisualStyle clears Tag
            // before calling here, which turns the programmatic branch off.
            m_SetColorsProgrammatically = (Tag as string) == "SetColorsProgrammatically";
            
            if (m_SetColorsProgrammatically)
            {
                this.BackColor = ApplicationColors.ControlBackground;
                tableLayoutPanelMain.BackColor = ApplicationColors.ControlBackground;
                m_ActionPanel.BackColor = ApplicationColors.ControlBackground;
                m_StatusMonitor.BackColor = ApplicationColors.ControlBackground;
                // In the programmatic branch every tab, including Signals and Vials set to Window
                // just above, ends with the image background colour.
                foreach (TabPage tab in tabControlMain.TabPages)
                {
                    tab.BackColor = ApplicationColors.ImageBackground;
                }
                m_ActionPanel.SetColors();
                m_StatusMonitor.SetColors();
            }
        }

        #endregion Methods

        #region ActionHandling

        /// <summary>
        /// Builds a MoveLifter action from the lifter's request and runs it in a new
        /// ActionProcessing. The running and progress handlers wired here are detached again by
        /// OnAction_Running when the action ends; until then m_Processing is what OnAction_Abort
        /// stops.
        /// </summary>
        private void OnMoveLifter(object sender, VialState lifter, LifterPositionIndex position, double height, int vial)
        {
            MoveLifter action = new MoveLifter();
            action.Lifter = lifter;
            action.Position = position;
            action.Height = height;
            action.VialPosition = vial;
            m_Processing = new ActionProcessing();
            m_Processing.ActionRunning += new OnActionRunning(OnAction_Running);
            m_Processing.ProgressEvent += new ReportProgressEventHandler(OnAction_Progress);
            m_Processing.Instrument = m_Instrument;
            m_Processing.HostingApplication = FindForm();
            m_Processing.Run(action);
        }


        /// <summary>
        /// Free re-enables and OccupiedByOther disables every button except the two tab-switch
        /// buttons; the occupied message is shown only when setOccupy is true. Errors,
        /// OccupiedByThis and any other state change nothing.
        /// </summary>
        private void m_Instrument_OccupiedStateChecked(object sender, OccupyState occupiedState, bool setOccupy)
        {
            switch (occupiedState)
            {
                case OccupyState.Error:
                    // silent error handling --> do nothing
                    break;

                case OccupyState.Free:
                    setButtonsReadOnly(this, new Button[] { btnSwitchToReplenishmentSystem, btnSwitchToIRPSystem }, false);
                    break;
                
                case OccupyState.OccupiedByOther:
                    setButtonsReadOnly(this, new Button[] { btnSwitchToReplenishmentSystem, btnSwitchToIRPSystem }, true);
                    if (setOccupy)
                    {
                        m_Instrument.ShowLDTMessageBox(Resources.ModuleState_Occupied, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok );
                    }
                    break;
                
                case OccupyState.OccupiedByThis:
                    // currently this GUI has locked the Instrument --> do nothing
                    break;

                default:
                    // OccupyState.NotImplemented --> do nothing
                    break;
            }
        }
        /// <summary>
        /// Disables all button-controls of the UI
        /// </summary>
        /// <param name="control">This GUI: Display</param>
        /// <param name="exceptions">List of exceptions</param>
        /// <param name="value">True to disable all buttons</param>
        private void setButtonsReadOnly(Control control, Button[] exceptions, bool value)
        {
            // Walks the control tree; only controls without children are tested as buttons, and
            // the two exception buttons are left as they are. value true disables, false enables.
            if (control.Controls.Count == 0)
            {
                Button button = control as Button;
                if (button != null)
                {

                    // allow enable / disable exception buttons manually
                    foreach (Button exception in exceptions)
                    {
                        if (exception.Equals(button))
                        {
                            // return only leaves this leaf's call, so the remaining controls are
                            // still processed.
                            return;
                        }
                    }

                    // disable all buttons of the Control
                    button.Enabled = !value;
                }
            }
            else
            {
                foreach (Control child in control.Controls)
                {
                    setButtonsReadOnly(child, exceptions, value);
                }
            }

            // enable button controls manually
            
            if ((m_SignalMonitor != null) && (null != tabPage_Signals))
            {
                // Signal-monitor buttons are re-enabled whatever value is.
                m_SignalMonitor.EnableButtons( true );
            }
            // Lamp and pressure-control pictures are not Buttons, so they are set here to match
            // value.
            this.pctLamp.Enabled = !value;
            this.pctPumpControlSwitch.Enabled = !value;

            // enable button controls of sub-UI - CoreSystem
            if (lifterMoveInlet.Instrument != null)
            {
                lifterMoveInlet.Enabled = !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther));
            }
            if (lifterMoveOutlet.Instrument != null)
            {
                lifterMoveOutlet.Enabled = !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther));
            }
            if (lifterMoveReplenish.Instrument != null)
            {
                lifterMoveReplenish.Enabled = !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther));
            }

        }

        /// <summary>
        /// On a tab change: matches the tab colour to the top-left pixel of its background bitmap,
        /// or copies the pump tab colour; tells the vial display whether it is visible; lazily
        /// prepares the core or signals tab; and suppresses graph updates unless Signals is shown.
        /// </summary>
        private void tabControlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            Bitmap selectedBackImage = tabControlMain.SelectedTab.BackgroundImage as Bitmap;
            if (selectedBackImage != null)
            {
                tabControlMain.SelectedTab.BackColor = selectedBackImage.GetPixel(0, 0);
            }
            else
            {
                tabControlMain.SelectedTab.BackColor = tabPage_PumpSystem.BackColor;
            }

            if (m_VialLocationDisplay != null && tabControlMain.TabPages.Count > 0)
            {
                // The Vials tab is appended last, so being on the last index means it is shown.
                m_VialLocationDisplay.IsDisplayed = (tabControlMain.SelectedIndex == tabControlMain.TabPages.Count - 1) ? true : false;
            }

            if (tabControlMain.SelectedTab == tabPage_CoreSystem)
            {
                InitializeCoreSystemTab();
            }
            else if (tabControlMain.SelectedTab == tabPage_Signals)
            {
                InitializeSignalsTab();
            }

            if (m_SignalMonitor != null)
            {
                m_SignalMonitor.SuppressGraphUpdates = (tabControlMain.SelectedTab != tabPage_Signals);
            }
        }


        /// <summary>
        /// Refresh paints the new enabled states under the wait cursor before the lifter set-up,
        /// which runs with redraw suppressed.
        /// </summary>
        private void InitializeCoreSystemTab()
        {
            using (WaitCursor waitCursor = new WaitCursor())
            {
                grpTrayPosition.Enabled = !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther));
                m_HighVoltageControl.Enabled = !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther));
                Refresh();

                using (RedrawSuppressor suppress = new RedrawSuppressor(this))
                {
                    // Each lifter is initialized only while its Instrument is null, so switching
                    // back to this tab does not re-initialize it; a completed clean-up resets it
                    // to null.
                    if (lifterMoveInlet.Instrument == null)
                    {
                        lifterMoveInlet.Initialize(VialState.Inlet, m_Instrument);
                        lifterMoveInlet.EnableActions(true);
                        lifterMoveInlet.Enabled = !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther));
                    }
                    if (lifterMoveOutlet.Instrument == null)
                    {
                        lifterMoveOutlet.Initialize(VialState.Outlet, m_Instrument);
                        lifterMoveOutlet.EnableActions(true);
                        lifterMoveOutlet.Enabled = !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther));
                    }
                    if (lifterMoveReplenish.Instrument == null)
                    {
                        lifterMoveReplenish.Initialize(VialState.Replenish, m_Instrument);
                        lifterMoveReplenish.EnableActions(true);
                        lifterMoveReplenish.Enabled = !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther));
                    }
                }
            }
        }

        /// <summary>
        /// With LDT or FSE, AddSignalsTab has already created the monitor, so this makes a
        /// difference only when m_SignalMonitor is still null.
        /// </summary>
        private void InitializeSignalsTab()
        {
            using (WaitCursor waitCursor = new WaitCursor())
            {
                CreateAndStartSignalMonitor();
            }
        }

        private void CreateAndStartSignalMonitor()
        {
            using (WaitCursor waitCursor = new WaitCursor())
            {
                // Creates and starts a monitor only once; later calls do nothing.
                if (m_SignalMonitor == null)
                {
                    m_SignalMonitor = new SignalMonitor();
                    m_SignalMonitor.Instrument = m_Instrument;
                    m_SignalMonitor.StartMonitoring();
                }
            }
        }

        /// <summary>
        /// One-shot tick: if text is present, reading Value makes the NumericUpDown parse the typed
        /// text and clamp it to 1 to 50 (typing 75 gives 50), and writing it back refreshes the
        /// text; Move Tray is then re-enabled unless another client occupies the instrument. The
        /// timer stops either way.
        /// </summary>
        private void m_TimerValidation_Tick(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(numVialTray.Text))
            {
                numVialTray.Value = numVialTray.Value;
                btnMoveTray.Enabled = !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther));
            }
            m_TimerValidation.Stop();
        }

        private void num_Key(object sender, KeyEventArgs e)
        {
            RequestValidation(sender);
        }

        private void num_DragDrop(object sender, DragEventArgs e)
        {
            RequestValidation(sender);
        }

        /// <summary>
        /// Starting an already running timer does not restart its interval, so the check fires one
        /// second after the first edit of a burst.
        /// </summary>
        private void RequestValidation(object sender)
        {
                m_TimerValidation.Start();
                // Move Tray stays disabled until the typed value has been validated, so an
                // unparsed entry cannot be sent.
                btnMoveTray.Enabled = false;
        }

        /// <summary>
        /// If the text box was emptied, the current Value is written back so the field is never
        /// blank after a change.
        /// </summary>
        private void numVialTray_ValueChanged(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(numVialTray.Text))
            {
                numVialTray.Text = numVialTray.Value.ToString();
            }
            btnMoveTray.Enabled = !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther));
        }

        /// <summary>
        /// The combo index is zero-based and the tray target one-based: selecting the third item
        /// sends position 3 with the vial number from numVialTray. The action runs in its own
        /// ActionProcessing, released by OnAction_Running when done.
        /// </summary>
        private void button_MoveTray_Click(object sender, EventArgs e)
        {
            if (cmbTray.SelectedIndex >= 0 && cmbTray.SelectedIndex < cmbTray.Items.Count)
            {
                MoveTray action = new MoveTray();
                action.Vial = (int)numVialTray.Value;
                action.VialTrayTargetPosition = cmbTray.SelectedIndex + 1;
                m_Processing = new ActionProcessing();
                m_Processing.ActionRunning += new OnActionRunning(OnAction_Running);
                m_Processing.ProgressEvent += new ReportProgressEventHandler(OnAction_Progress);
                m_Processing.Instrument = m_Instrument;
                m_Processing.HostingApplication = FindForm();
                m_Processing.Run(action);
            }
        }

        /// <summary>
        /// The tooltip shows the full text of the selected item, useful when the combo is too
        /// narrow.
        /// </summary>
        private void cmbTray_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbTray.SelectedIndex >= 0 && cmbTray.SelectedIndex < cmbTray.Items.Count)
            {
                m_ToolTip.SetToolTip(cmbTray, (string)cmbTray.SelectedItem);
            }
        }

        /// <summary>
        /// enable false disables all three tray controls; enable true enables them unless another
        /// client occupies the instrument.
        /// </summary>
        private void MoveTray_EnableActions(bool enable)
        {
            btnMoveTray.Enabled = (enable) ? !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther)) : enable;
            numVialTray.Enabled = (enable) ? !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther)) : enable;
            cmbTray.Enabled = (enable) ? !(m_Instrument.OccupiedState.Equals(OccupyState.OccupiedByOther)) : enable;
        }


        #endregion ActionHandling

        #region ControlValvesPumpAndLamp

        /// <summary>
        /// Describes one valve picture: the instrument state-machine name to query, the images for
        /// open and closed state, and the number sent in switch commands. Stored in the picture box
        /// Tag, where its type marks the control as a valve.
        /// </summary>
        private struct ValveTag
        {
            public string StateMachine;
            public Image OpenImage;
            public Image CloseImage;
            public int ValveNumber;
        }

        /// <summary>
        /// Gives the thirteen valve pictures numbers 1 to 13 and their state-machine names; the
        /// tripple03/04 image pair is used in opposite open and closed roles on different valves,
        /// so each pair is set per valve.
        /// </summary>
        private void InitializeValves()
        {
            ValveTag tagInternalPressure;
            tagInternalPressure.StateMachine = "ValveInternalPressure";
            tagInternalPressure.ValveNumber = 1;
            tagInternalPressure.CloseImage = Resources.Valve_tripple02;
            tagInternalPressure.OpenImage = Resources.Valve_tripple01;
            pictureBox_ValveInternalPressure.Tag = tagInternalPressure;

            ValveTag tagVacuum;
            tagVacuum.StateMachine = "ValveVacuum";
            tagVacuum.ValveNumber = 2;
            tagVacuum.CloseImage = Resources.Valve_tripple02;
            tagVacuum.OpenImage = Resources.Valve_tripple01;
            pictureBox_ValveVacuum.Tag = tagVacuum;

            ValveTag tagFill;
            tagFill.StateMachine = "ValveFill";
            tagFill.ValveNumber = 3;
            tagFill.CloseImage = Resources.Valve_closed02;
            tagFill.OpenImage = Resources.Valve_opened02;
            pictureBox_ValveFill.Tag = tagFill;

            ValveTag tagEmpty;
            tagEmpty.StateMachine = "ValveEmpty";
            tagEmpty.ValveNumber = 4;
            tagEmpty.CloseImage = Resources.Valve_closed02;
            tagEmpty.OpenImage = Resources.Valve_opened02;
            pictureBox_ValveEmpty.Tag = tagEmpty;

            ValveTag tagLevel;
            tagLevel.StateMachine = "ValveLevelSensor";
            tagLevel.ValveNumber = 5;
            tagLevel.CloseImage = Resources.Valve_closed01;
            tagLevel.OpenImage = Resources.Valve_opened01;
            pictureBox_ValveLevelSensor.Tag = tagLevel;

            ValveTag tagRise;
            tagRise.StateMachine = "ValveRise";
            tagRise.ValveNumber = 6;
            tagRise.CloseImage = Resources.Valve_closed02;
            tagRise.OpenImage = Resources.Valve_opened02;
            pictureBox_ValveRise.Tag = tagRise;

            ValveTag tagFall;
            tagFall.StateMachine = "ValveFall";
            tagFall.ValveNumber = 7;
            tagFall.CloseImage = Resources.Valve_closed02;
            tagFall.OpenImage = Resources.Valve_opened02;
            pictureBox_ValveFall.Tag = tagFall;

            ValveTag tagFlush;
            tagFlush.StateMachine = "ValveFlush";
            tagFlush.ValveNumber = 8;
            tagFlush.CloseImage = Resources.Valve_tripple04;
            tagFlush.OpenImage = Resources.Valve_tripple03;
            pictureBox_ValveFlush.Tag = tagFlush;

            ValveTag tagAmbient;
            tagAmbient.StateMachine = "ValveAmbient";
            tagAmbient.ValveNumber = 9;
            tagAmbient.CloseImage = Resources.Valve_tripple05;
            tagAmbient.OpenImage = Resources.Valve_tripple06;
            pictureBox_ValveAmbient.Tag = tagAmbient;

            ValveTag tagJunction;
            tagJunction.StateMachine = "ValveJunction";
            tagJunction.ValveNumber = 10;
            tagJunction.CloseImage = Resources.Valve_tripple03;
            tagJunction.OpenImage = Resources.Valve_tripple04;
            pictureBox_ValveJunction.Tag = tagJunction;

            ValveTag tagHighPot;
            tagHighPot.StateMachine = "ValveHighPot";
            tagHighPot.ValveNumber = 11;
            tagHighPot.CloseImage = Resources.Valve_tripple04;
            tagHighPot.OpenImage = Resources.Valve_tripple03;
            pictureBox_ValveHighPot.Tag = tagHighPot;

            ValveTag tagGround;
            tagGround.StateMachine = "ValveGround";
            tagGround.ValveNumber = 12;
            tagGround.CloseImage = Resources.Valve_tripple03;
            tagGround.OpenImage = Resources.Valve_tripple04;
            pictureBox_ValveGround.Tag = tagGround;

            // Valve 13 is special-cased in ValveHandler and is switched with a pressure command
            // instead of VALVE:SWITCH.
            ValveTag tagHighPressure;
            tagHighPressure.StateMachine = "ValveHighPressure";
            tagHighPressure.ValveNumber = 13;
            tagHighPressure.CloseImage = Resources.Valve_closed01;
            tagHighPressure.OpenImage = Resources.Valve_opened01;
            pictureBox_ValveHighPressure.Tag = tagHighPressure;
        }

        /// <summary>
        /// If "null" the state of every valve is requested from the instrument.
        /// If "not null" only the picture box of the matching valve is updated.
        /// </summary>
        /// <param name="e"></param>
        private void UpdateValveState(LCEventData e)
        {
            if (tabControlMain != null
                        && tabControlMain.TabPages.Count >= 2
                        && LicenseLevel.Lite != m_LicenseLevel)
            {
                for (int tabPageIndex = 0; tabPageIndex <= 1; tabPageIndex++)
                {
                    foreach (Control control in tabControlMain.TabPages[tabPageIndex].Controls)
                    {
                        if (control.Tag is ValveTag)
                        {
                            PictureBox pictureBoxCurrent = control as PictureBox;
                            ValveTag tagCurrent = (ValveTag)pictureBoxCurrent.Tag;
                            if (null == e)
                            {
                                LCEventData eventData = this.Instrument.LookupStateMachine( ModuleUnderTest , tagCurrent.StateMachine);
                                if (null != eventData)
                                {
                                    SetValveState(pictureBoxCurrent, tagCurrent, eventData.CodeNumber);
                                }
                            }
                            else
                            {
                                if (tagCurrent.StateMachine == e.StateMachine)
                                {
                                    SetValveState(pictureBoxCurrent, tagCurrent, e.CodeNumber);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Even state codes show the closed image, odd codes the open image: 0 or 2 closed, 1 open;
        /// since -1 % 2 is -1, a code of -1 shows open.
        /// </summary>
        private void SetValveState(PictureBox currentBox, ValveTag currentTag, int currentState)
        {
            if (currentState % 2 == 0)
            {
                currentBox.Image = currentTag.CloseImage;
            }
            else
            {
                currentBox.Image = currentTag.OpenImage;
            }
        }

        /// <summary>
        /// Lets DisplayPumpState re-invoke itself on the UI thread.
        /// </summary>
        private delegate void DisplayPumpStateDelegate();

        /// <summary>
        /// Right button opens the valve-naming dialog for this valve number. Any other button,
        /// unless another client occupies the instrument, looks up the valve's current state and
        /// requests the opposite: requestValue = (code + 1) % 2, so 0 gives 1 and 1 gives 0. Valve
        /// 13 sends "hprs_pressure -1" or "hprs_pressure 0"; others send e.g. "VALVE:SWITCH 6,1".
        /// Nothing is sent when the lookup returns null.
        /// </summary>
        private void ValveHandler(object sender, System.EventArgs e)
        {
            PictureBox sourceObj = sender as PictureBox;
            ValveTag sourceTag = (ValveTag)sourceObj.Tag;
            MouseEventArgs me = e as MouseEventArgs;

            // right button opens UI to change the name of the valve 
            // - as saved in the LC-Runfeature documentation
            if (me.Button == MouseButtons.Right)
            {
                new ValveIdentifikation(FindForm(), sourceTag.ValveNumber);
            }

            // left button - opens or closes the valve
            // otherwise send digital commad directly to the EI
            else
            {

                if (OccupyState.OccupiedByOther == m_Instrument.OccupiedState)
                {
                    return; // no Button-actions allowed when instrument is occupied by another client
                }
                LCEventData eventData = Instrument.LookupStateMachine( ModuleUnderTest , sourceTag.StateMachine);

                if (null != eventData)
                {
                    Test.AddLogLine(eventData.ToString(), LOG_CATEGORY.LogMessage);
                    int requestValue = (eventData.CodeNumber + 1) % 2;  
                    if (sourceTag.ValveNumber == 13)
                    {
                        m_Instrument.SendCommandCE("hprs_pressure " + (requestValue * -1));
                    }
                    else
                    {
                        m_Instrument.SendCommandCE("VALVE:SWITCH " + sourceTag.ValveNumber + "," + requestValue);
                    }
                }
            }
        }

        /// <summary>
        /// Normal image and tooltip for the pressure-control switch, chosen from the static
        /// PressureControl state.
        /// </summary>
        private void PumpPressureControlButtonUpdate()
        {
            if(InstrumentInfo.PressureControl == PressureControlState.On)
            {
                this.pctPumpControlSwitch.Image = Resources.OnButton_active;
                this.m_ToolTip.SetToolTip(pctPumpControlSwitch, Resources.PumpControl_On_Tip);
            }
            else
            {
                this.pctPumpControlSwitch.Image = Resources.OffButton_active;
                this.m_ToolTip.SetToolTip(pctPumpControlSwitch, Resources.PumpControl_Off_Tip);
            }
        }

        /// <summary>
        /// Hover image variant for the current pressure-control state.
        /// </summary>
        private void PumpPressureControlButtonOver()
        {
            if (InstrumentInfo.PressureControl == PressureControlState.On)
            {
                this.pctPumpControlSwitch.Image = Resources.OnButton_mouseover;
            }
            else
            {
                this.pctPumpControlSwitch.Image = Resources.OffButton_mouseover;
            }
        }

        /// <summary>
        /// Toggles pressure control and redraws. Click fires before MouseUp, whose handler redraws
        /// again with the new state.
        /// </summary>
        private void pctPumpControlSwitch_Click(object sender, EventArgs e)
        {
            if(InstrumentInfo.PressureControl == PressureControlState.On)
            {
                m_Instrument.SwitchPressureControlOff();
            }
            else
            {
                m_Instrument.SwitchPressureControlOn();
            }
            PumpPressureControlButtonUpdate();
        }

        /// <summary>
        /// Pressed image while the button is held, for the state before the toggle.
        /// </summary>
        private void pctPumpControlSwitch_MouseDown(object sender, MouseEventArgs e)
        {
            if (InstrumentInfo.PressureControl == PressureControlState.On)
            {
                this.pctPumpControlSwitch.Image = Resources.OnButton_pressed;
            }
            else
            {
                this.pctPumpControlSwitch.Image = Resources.OffButton_pressed;
            }
        }

        private void pctPumpControlSwitch_MouseEnter(object sender, EventArgs e)
        {
            PumpPressureControlButtonOver();
        }

        private void pctPumpControlSwitch_MouseHover(object sender, EventArgs e)
        {
            PumpPressureControlButtonOver();
        }

        private void pctPumpControlSwitch_MouseMove(object sender, MouseEventArgs e)
        {
            PumpPressureControlButtonOver();
        }

        private void pctPumpControlSwitch_MouseLeave(object sender, EventArgs e)
        {
            PumpPressureControlButtonUpdate();
        }

        private void pctPumpControlSwitch_MouseUp(object sender, MouseEventArgs e)
        {
            PumpPressureControlButtonUpdate();
        }

        /// <summary>
        /// starts receiving the current pump state from active GUI revision 2.1.3.0
        /// </summary>
        private void GetInitialPumpState()
        {
            // State is reset to Inactive before the lookup; if the AirPumpSW lookup returns null
            // nothing is redrawn and Inactive stays. With an uninitialized instrument the Inactive
            // picture is drawn directly. Exceptions are logged, not thrown.
            try
            {
                // initialize state before the request
                m_PumpState = PumpState.Inactive;

                // get current state
                if ((m_Instrument != null) 
                    && m_Instrument.IsInitialized() 
                    && (m_Instrument.CEModule != null) 
                    && (null != m_Instrument.Instrument))
                {
                    LCEventData eventData = m_Instrument.Instrument.LookupStateMachine(m_Instrument.CEModule, "AirPumpSW");
                    ReceiveAndDisplayPumpState(eventData, true);
                } 
                else
                {
                    DisplayPumpState();
                }
            }
            catch (Exception ex)
            {
                CEException.LogError(ex);
            }
        }

        /// <summary>
        /// receives and updates / refreshs the pump state display 
        /// - call from other thread possiple
        /// </summary>
        /// <param name="eventData"></param>
        /// <param name="refreshDisplay">to be true, when the display is to be refreshed regardless of a state change</param>
        private void ReceiveAndDisplayPumpState(LCEventData eventData, bool refreshDisplay)
        {
            // Only "ES" events whose code equals a PumpState value change the state; other events
            // and codes leave it as it is. The picture is redrawn on a change or when
            // refreshDisplay is true, and can run on a non-UI thread because DisplayPumpState
            // marshals itself.
            try
            {
                if (null != eventData)
                {
                    PumpState oldState = m_PumpState;

                    if (eventData.EventType == "ES")
                    {
                        if (eventData.CodeNumber == (int)PumpState.Active)
                        {
                            m_PumpState = PumpState.Active;
                        }
                        else if (eventData.CodeNumber == (int)PumpState.Error)
                        {
                            m_PumpState = PumpState.Error;
                        }
                        else if (eventData.CodeNumber == (int)PumpState.Inactive)
                        {
                            m_PumpState = PumpState.Inactive;
                        }
                    }
                    if (oldState != m_PumpState || refreshDisplay)
                    {
                        DisplayPumpState();
                    }
                }
            }
            catch (Exception ex)
            {
                CEException.LogError(ex);
            }


        }

        /// <summary>
        /// displays the current state of the pump - 
        /// - invokes itself on the UI thread if required
        /// - located images depending on background image size
        /// </summary>
        private void DisplayPumpState()
        {
            // Invoke is synchronous, so the caller waits until the picture has been updated on the
            // UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new DisplayPumpStateDelegate(DisplayPumpState));
            }
            else
            {
                // Uses the pump tab background at index 0 for scaling, like AlignPicturesIRP; that
                // tab must exist with an image.
                int heightImage = tabControlMain.TabPages[0].BackgroundImage.Height;
                int widthImage = tabControlMain.TabPages[0].BackgroundImage.Width;
                int heightAVI = 600;
                int widthAVI = 800;

                float heightControlToImage = ((float)heightImage) / ((float)heightAVI);
                float widthControlToImage = ((float)widthImage) / ((float)widthAVI);

                switch (m_PumpState)
                {
                    // Pump is Off
                    case PumpState.Inactive:
                        // Inactive and Error use a 109-pixel-high image at y 278; Active uses 123
                        // pixels at y 264. In the 800 x 600 layout both end at 387, so the taller
                        // image grows upwards.
                        pctPump.Location = new Point((int)(12 * (widthControlToImage)), (int)(278 * (heightControlToImage)));
                        pctPump.Size = new Size(49, 109);
                        pctPump.Image = Resources.PumpInactive;
                        m_ToolTip.SetToolTip(pctPump, Resources.Pump_Inactive);
                        break;

                    // Pump is On
                    case PumpState.Active:
                        pctPump.Location = new Point((int)(12 * (widthControlToImage)), (int)(264 * (heightControlToImage)));
                        pctPump.Size = new Size(49, 123);
                        pctPump.Image = Resources.PumpActive;
                        m_ToolTip.SetToolTip(pctPump, Resources.Pump_Active);
                        break;

                    // Pump is not ready
                    case PumpState.Error:
                        pctPump.Location = new Point((int)(12 * (widthControlToImage)), (int)(278 * (heightControlToImage)));
                        pctPump.Size = new Size(49, 109);
                        pctPump.Image = Resources.PumpError;
                        m_ToolTip.SetToolTip(pctPump, Resources.Pump_Error);
                        break;
                }
            }


        }

        /// <summary>
        /// Hovering re-applies the picture and tooltip for the current state.
        /// </summary>
        private void pctPump_MouseEnter(object sender, EventArgs e)
        {
            DisplayPumpState();
        }

        private void pctPump_MouseHover(object sender, EventArgs e)
        {
            DisplayPumpState();
        }

        /// <summary>
        /// retrieves and displays the current lamp state
        /// - retrieve is initiated once while UI is created
        /// - the state is then updated by incoming instrument events
        /// </summary>
        private void GetInitialLampState()
        {
            // Same pattern as GetInitialPumpState, with the UVLamp state machine of the detector
            // module; a null lookup result leaves Off without redrawing.
            try
            {
                // initialize state before the request
                m_LampState = UVLampState.Off;

                // get current status as requested
                if ((m_Instrument != null)
                    && m_Instrument.IsInitialized()
                    && (m_Instrument.DetectorModule != null)
                    && (null != m_Instrument.Instrument))
                {
                    ReceiveAndDisplayLampState(m_Instrument.Instrument.LookupStateMachine( m_Instrument.DetectorModule, "UVLamp") ,true);
                }
                else
                {
                    DisplayLampState();
                }
            }
            catch (Exception ex)
            {
                CEException.LogError(ex);
            }
        }

        /// <summary>
        /// receive the Instrument event of the lamp and pump data
        /// - called for any Instrument event
        /// </summary>
        private void m_Instrument_OnEvent(object sender, ComponentDataEventArgs e)
        {
            // Every instrument event is offered to both receivers, which each ignore events that
            // do not match their state codes.
            ReceiveAndDisplayLampState(( LCEventData )e.Data, false);
            ReceiveAndDisplayPumpState(( LCEventData )e.Data, false);
        }

        /// <summary>
        /// Receives the lamp state from the instrument state codes and refreshes the display
        /// </summary>
        /// <param name="eventData"></param>
        /// <param name="refreshDisplay"></param>
        private void ReceiveAndDisplayLampState(LCEventData eventData, bool refreshDisplay)
        {

            // "ES" codes 7404, 7400 and 7403 map to On, Ignition and Off; other codes keep the
            // previous state. Redraw follows the same rule as for the pump.
            try
            {
                if (null != eventData)
                {
                    UVLampState oldState = m_LampState;
                    if( eventData.EventType == "ES")
                    {
                        if (eventData.CodeNumber == 7404)
                        {
                            m_LampState = UVLampState.On;
                        }
                        else if (eventData.CodeNumber == 7400)
                        {
                            m_LampState = UVLampState.Ignition;
                        }
                        else if (eventData.CodeNumber == 7403)
                        {
                            m_LampState = UVLampState.Off;
                        }
                    }
                    if (oldState != m_LampState || refreshDisplay)
                    {
                        DisplayLampState();
                    }
                }
            }
            catch (Exception ex)
            {
                CEException.LogError(ex);
            }
        }

        /// <summary>
        /// Displays the picture and tooltip of the current lamp state
        /// </summary>
        private void DisplayLampState()
        {
            // Marshals to the UI thread before touching the picture; any other state value leaves
            // image and tooltip unchanged.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(DisplayLampState));
                return;
            }

            switch (m_LampState)
            {
                case UVLampState.Off:
                    this.pctLamp.Image = Resources.LampOff;
                    this.m_ToolTip.SetToolTip(pctLamp, Resources.Lamp_Off);
                    break;
                case UVLampState.On:
                    this.pctLamp.Image = Resources.LampOnShining;
                    this.m_ToolTip.SetToolTip(pctLamp, Resources.Lamp_On);
                    break;
                case UVLampState.Ignition:
                    this.pctLamp.Image = Resources.LampIgnition;
                    this.m_ToolTip.SetToolTip(pctLamp, Resources.Lamp_Ignition);
                    break;
                default:
                    break;
            }


        }

        private void pctLamp_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Hovering re-applies the image and tooltip for the current lamp state.
        /// </summary>
        private void pctLamp_MouseEnter(object sender, EventArgs e)
        {
            DisplayLampState();
        }

        private void pctLamp_MouseHover(object sender, EventArgs e)
        {
            DisplayLampState();
        }
        #endregion

        #region GuiFromIRPRevision2.1.0.0OwnImplementation

        /// <summary>
        /// Applies the visual style, then clears Tag so SetColors runs without its programmatic
        /// branch and the shared flag becomes false. Labels and group boxes are made transparent;
        /// the three fixed tabs then take the top-left pixel colour of the pump background.
        /// </summary>
        void ILdtVisualStyleSupport.ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
            this.Tag = "";

            SetColors();

            m_ActionPanel.SetColors();
            m_StatusMonitor.SetColors();


            ApplyBackColor(this, Color.Transparent, typeof(Label));
            ApplyBackColor(this, Color.Transparent, typeof(GroupBox));

            Bitmap TabIRPBackgroundImage = tabPage_PumpSystem.BackgroundImage as Bitmap;

            if (TabIRPBackgroundImage != null)
            {
                // The transparency pass also reaches the tab pages, so their colour is set again
                // here after it.
                tabPage_PumpSystem.BackColor = TabIRPBackgroundImage.GetPixel(0, 0);
                tabPage_Replenishment.BackColor = TabIRPBackgroundImage.GetPixel(0, 0);
                tabPage_CoreSystem.BackColor = TabIRPBackgroundImage.GetPixel(0, 0);
            }


        }

        /// <summary>
        /// Recurses into every child whatever its type, assigning the colour to children that match
        /// filter and then to parentControl itself. Each assignment is wrapped so that controls
        /// refusing the colour keep their own.
        /// </summary>
        private void ApplyBackColor(Control parentControl, Color backColor, Type filter)
        {
            if (parentControl == null) return;

            foreach (Control ctrl in parentControl.Controls)
            {
                try
                {
                    if (filter.IsInstanceOfType(ctrl) || ctrl.GetType().IsSubclassOf(filter))
                        ctrl.BackColor = backColor;
                }
                catch { }

                ApplyBackColor(ctrl, backColor, filter);
            }

            try
            {
                parentControl.BackColor = backColor;
            }
            catch { }
        }

        /// <summary>
        /// Left clicks only: when the lamp is Off "LAMP 1" is sent, in any other state (On or
        /// Ignition) "LAMP 0". The picture changes later, when the instrument reports the new state
        /// through ES events.
        /// </summary>
        private void pctLamp_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;

            // Switch the detector lamp on or off
            try    
            {
                if ((m_Instrument != null) && (null != m_Instrument.DetectorModule))
                {
                    string ignition = string.Empty;
                    switch (m_LampState)
                    {
                        case UVLampState.Off:
                            ignition = m_Instrument.SendCommandWithReplyParam(m_Instrument.DetectorModule, "LAMP 1", 0, false);
                            break;
                        default:
                            ignition = m_Instrument.SendCommandWithReplyParam(m_Instrument.DetectorModule, "LAMP 0", 0, false);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                CEException.LogError(ex);
            }
        }

        /// <summary>
        /// Releases the designer components, the validation timer and the own instrument instance.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                // stop,  //release manual resources
                this.m_TimerValidation.Stop();
                // The timer is stopped and unhooked so no validation tick runs against a disposed
                // control.
                this.m_TimerValidation.Tick -= new System.EventHandler(this.m_TimerValidation_Tick);
                if (null != m_Instrument)   // destroy the own instance
                {
                    // m_Instrument is set to null after disposal, so a second Dispose call skips
                    // it.
                    m_Instrument.Dispose(); // Dispose the own resources
                    m_Instrument = null;
                }
            }
            catch
            {           // silent exception handling
            }
            // Any exception above is swallowed, so the base class always gets to dispose.
            base.Dispose(disposing);
        }
        #endregion  // GuiFromIRPRevision2.1.0.0OwnImplementation

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IRPSystemUI));
            Agilent.LabDeviceToolkit.CE.Common.Instrument.InstrumentInfo instrumentInfo1 = new Agilent.LabDeviceToolkit.CE.Common.Instrument.InstrumentInfo();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tabPage_PumpSystem = new System.Windows.Forms.TabPage();
            this.pctPumpControlSwitch = new System.Windows.Forms.PictureBox();
            this.lblInlet = new System.Windows.Forms.Label();
            this.lblOutlet = new System.Windows.Forms.Label();
            this.pctPump = new System.Windows.Forms.PictureBox();
            this.label_Injection = new System.Windows.Forms.Label();
            this.label_Vacuum = new System.Windows.Forms.Label();
            this.label_External = new System.Windows.Forms.Label();
            this.label_Internal = new System.Windows.Forms.Label();
            this.label_InjectionSensor = new System.Windows.Forms.Label();
            this.label_vacuumSensor = new System.Windows.Forms.Label();
            this.label_ExternalSensor = new System.Windows.Forms.Label();
            this.label_internalSensor = new System.Windows.Forms.Label();
            this.pictureBox_ValveHighPot = new System.Windows.Forms.PictureBox();
            this.pictureBox_ValveGround = new System.Windows.Forms.PictureBox();
            this.pictureBox_ValveHighPressure = new System.Windows.Forms.PictureBox();
            this.btnSwitchToReplenishmentSystem = new System.Windows.Forms.Button();
            this.pictureBox_ValveFlush = new System.Windows.Forms.PictureBox();
            this.pictureBox_ValveInternalPressure = new System.Windows.Forms.PictureBox();
            this.pictureBox_ValveVacuum = new System.Windows.Forms.PictureBox();
            this.pictureBox_ValveAmbient = new System.Windows.Forms.PictureBox();
            this.pictureBox_ValveJunction = new System.Windows.Forms.PictureBox();
            this.pictureBox_ValveRise = new System.Windows.Forms.PictureBox();
            this.pictureBox_ValveFall = new System.Windows.Forms.PictureBox();
            this.tabPage_Replenishment = new System.Windows.Forms.TabPage();
            this.btnSwitchToIRPSystem = new System.Windows.Forms.Button();
            this.label_Vacuum2 = new System.Windows.Forms.Label();
            this.label_ReplenishmentSensor = new System.Windows.Forms.Label();
            this.label_Internal2 = new System.Windows.Forms.Label();
            this.label_InternalSensor2 = new System.Windows.Forms.Label();
            this.label_replenishmentLevelSensor = new System.Windows.Forms.Label();
            this.label_VacuumSensor2 = new System.Windows.Forms.Label();
            this.pictureBox_ValveLevelSensor = new System.Windows.Forms.PictureBox();
            this.pictureBox_ValveFill = new System.Windows.Forms.PictureBox();
            this.pictureBox_ValveEmpty = new System.Windows.Forms.PictureBox();
            this.tabPage_CoreSystem = new System.Windows.Forms.TabPage();
            this.pctLamp = new System.Windows.Forms.PictureBox();
            this.grpTemperatures = new System.Windows.Forms.GroupBox();
            this.label_CassetteUnit = new System.Windows.Forms.Label();
            this.label_PeltierHotUnit = new System.Windows.Forms.Label();
            this.label_PeltierColdUnit = new System.Windows.Forms.Label();
            this.label_Cassette = new System.Windows.Forms.Label();
            this.label_PeltierHot = new System.Windows.Forms.Label();
            this.label_PeltierCold = new System.Windows.Forms.Label();
            this.grpTrayPosition = new System.Windows.Forms.GroupBox();
            this.numVialTray = new System.Windows.Forms.NumericUpDown();
            this.btnMoveTray = new System.Windows.Forms.Button();
            this.cmbTray = new System.Windows.Forms.ComboBox();
            this.label_TrayVialTo = new System.Windows.Forms.Label();
            this.label_TrayVial = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.toolTip_IRP = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.m_HighVoltageControl = new Agilent.LabDeviceToolkit.CE.Common.Controls.HighVoltageControl();
            this.lifterMoveReplenish = new Agilent.LabDeviceToolkit.CE.Common.Dialogs.LifterMove();
            this.lifterMoveInlet = new Agilent.LabDeviceToolkit.CE.Common.Dialogs.LifterMove();
            this.lifterMoveOutlet = new Agilent.LabDeviceToolkit.CE.Common.Dialogs.LifterMove();
            this.m_ActionPanel = new Agilent.LabDeviceToolkit.CE.Common.Actions.ActionPanel();
            this.m_StatusMonitor = new Agilent.LabDeviceToolkit.CE.Common.Instrument.StatusMonitor();
            this.tabControlMain.SuspendLayout();
            this.tabPage_PumpSystem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctPumpControlSwitch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctPump)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveHighPot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveGround)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveHighPressure)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveFlush)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveInternalPressure)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveVacuum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveAmbient)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveJunction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveRise)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveFall)).BeginInit();
            this.tabPage_Replenishment.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveLevelSensor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveFill)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveEmpty)).BeginInit();
            this.tabPage_CoreSystem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctLamp)).BeginInit();
            this.grpTemperatures.SuspendLayout();
            this.grpTrayPosition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numVialTray)).BeginInit();
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlMain
            // 
            resources.ApplyResources(this.tabControlMain, "tabControlMain");
            this.tabControlMain.Controls.Add(this.tabPage_PumpSystem);
            this.tabControlMain.Controls.Add(this.tabPage_Replenishment);
            this.tabControlMain.Controls.Add(this.tabPage_CoreSystem);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.SelectedIndexChanged += new System.EventHandler(this.tabControlMain_SelectedIndexChanged);
            // 
            // tabPage_PumpSystem
            // 
            this.tabPage_PumpSystem.BackgroundImage = global::Agilent.LabDeviceToolkit.CE.Common.Resources.PumpSystem_Background;
            resources.ApplyResources(this.tabPage_PumpSystem, "tabPage_PumpSystem");
            this.tabPage_PumpSystem.Controls.Add(this.pctPumpControlSwitch);
            this.tabPage_PumpSystem.Controls.Add(this.lblInlet);
            this.tabPage_PumpSystem.Controls.Add(this.lblOutlet);
            this.tabPage_PumpSystem.Controls.Add(this.pctPump);
            this.tabPage_PumpSystem.Controls.Add(this.label_Injection);
            this.tabPage_PumpSystem.Controls.Add(this.label_Vacuum);
            this.tabPage_PumpSystem.Controls.Add(this.label_External);
            this.tabPage_PumpSystem.Controls.Add(this.label_Internal);
            this.tabPage_PumpSystem.Controls.Add(this.label_InjectionSensor);
            this.tabPage_PumpSystem.Controls.Add(this.label_vacuumSensor);
            this.tabPage_PumpSystem.Controls.Add(this.label_ExternalSensor);
            this.tabPage_PumpSystem.Controls.Add(this.label_internalSensor);
            this.tabPage_PumpSystem.Controls.Add(this.pictureBox_ValveHighPot);
            this.tabPage_PumpSystem.Controls.Add(this.pictureBox_ValveGround);
            this.tabPage_PumpSystem.Controls.Add(this.pictureBox_ValveHighPressure);
            this.tabPage_PumpSystem.Controls.Add(this.btnSwitchToReplenishmentSystem);
            this.tabPage_PumpSystem.Controls.Add(this.pictureBox_ValveFlush);
            this.tabPage_PumpSystem.Controls.Add(this.pictureBox_ValveInternalPressure);
            this.tabPage_PumpSystem.Controls.Add(this.pictureBox_ValveVacuum);
            this.tabPage_PumpSystem.Controls.Add(this.pictureBox_ValveAmbient);
            this.tabPage_PumpSystem.Controls.Add(this.pictureBox_ValveJunction);
            this.tabPage_PumpSystem.Controls.Add(this.pictureBox_ValveRise);
            this.tabPage_PumpSystem.Controls.Add(this.pictureBox_ValveFall);
            this.tabPage_PumpSystem.Name = "tabPage_PumpSystem";
            this.tabPage_PumpSystem.UseVisualStyleBackColor = true;
            // 
            // pctPumpControlSwitch
            // 
            resources.ApplyResources(this.pctPumpControlSwitch, "pctPumpControlSwitch");
            this.pctPumpControlSwitch.Name = "pctPumpControlSwitch";
            this.pctPumpControlSwitch.TabStop = false;
            this.pctPumpControlSwitch.MouseLeave += new System.EventHandler(this.pctPumpControlSwitch_MouseLeave);
            this.pctPumpControlSwitch.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pctPumpControlSwitch_MouseMove);
            this.pctPumpControlSwitch.Click += new System.EventHandler(this.pctPumpControlSwitch_Click);
            this.pctPumpControlSwitch.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pctPumpControlSwitch_MouseDown);
            this.pctPumpControlSwitch.MouseHover += new System.EventHandler(this.pctPumpControlSwitch_MouseHover);
            this.pctPumpControlSwitch.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pctPumpControlSwitch_MouseUp);
            this.pctPumpControlSwitch.MouseEnter += new System.EventHandler(this.pctPumpControlSwitch_MouseEnter);
            // 
            // lblInlet
            // 
            resources.ApplyResources(this.lblInlet, "lblInlet");
            this.lblInlet.Name = "lblInlet";
            // 
            // lblOutlet
            // 
            resources.ApplyResources(this.lblOutlet, "lblOutlet");
            this.lblOutlet.Name = "lblOutlet";
            // 
            // pctPump
            // 
            this.pctPump.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pctPump, "pctPump");
            this.pctPump.Name = "pctPump";
            this.pctPump.TabStop = false;
            this.pctPump.MouseHover += new System.EventHandler(this.pctPump_MouseHover);
            this.pctPump.MouseEnter += new System.EventHandler(this.pctPump_MouseEnter);
            // 
            // label_Injection
            // 
            this.label_Injection.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Injection, "label_Injection");
            this.label_Injection.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_Injection.Name = "label_Injection";
            // 
            // label_Vacuum
            // 
            this.label_Vacuum.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Vacuum, "label_Vacuum");
            this.label_Vacuum.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_Vacuum.Name = "label_Vacuum";
            // 
            // label_External
            // 
            this.label_External.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_External, "label_External");
            this.label_External.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_External.Name = "label_External";
            // 
            // label_Internal
            // 
            this.label_Internal.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Internal, "label_Internal");
            this.label_Internal.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_Internal.Name = "label_Internal";
            // 
            // label_InjectionSensor
            // 
            this.label_InjectionSensor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_InjectionSensor, "label_InjectionSensor");
            this.label_InjectionSensor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_InjectionSensor.Name = "label_InjectionSensor";
            // 
            // label_vacuumSensor
            // 
            this.label_vacuumSensor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_vacuumSensor, "label_vacuumSensor");
            this.label_vacuumSensor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_vacuumSensor.Name = "label_vacuumSensor";
            // 
            // label_ExternalSensor
            // 
            this.label_ExternalSensor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_ExternalSensor, "label_ExternalSensor");
            this.label_ExternalSensor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_ExternalSensor.Name = "label_ExternalSensor";
            // 
            // label_internalSensor
            // 
            this.label_internalSensor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_internalSensor, "label_internalSensor");
            this.label_internalSensor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_internalSensor.Name = "label_internalSensor";
            // 
            // pictureBox_ValveHighPot
            // 
            this.pictureBox_ValveHighPot.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveHighPot.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveHighPot.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_tripple03;
            resources.ApplyResources(this.pictureBox_ValveHighPot, "pictureBox_ValveHighPot");
            this.pictureBox_ValveHighPot.Name = "pictureBox_ValveHighPot";
            this.pictureBox_ValveHighPot.TabStop = false;
            this.pictureBox_ValveHighPot.Tag = "11";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveHighPot, resources.GetString("pictureBox_ValveHighPot.ToolTip"));
            this.pictureBox_ValveHighPot.Click += new System.EventHandler(this.ValveHandler);
            // 
            // pictureBox_ValveGround
            // 
            this.pictureBox_ValveGround.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveGround.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveGround.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_tripple03;
            resources.ApplyResources(this.pictureBox_ValveGround, "pictureBox_ValveGround");
            this.pictureBox_ValveGround.Name = "pictureBox_ValveGround";
            this.pictureBox_ValveGround.TabStop = false;
            this.pictureBox_ValveGround.Tag = "12";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveGround, resources.GetString("pictureBox_ValveGround.ToolTip"));
            this.pictureBox_ValveGround.Click += new System.EventHandler(this.ValveHandler);
            // 
            // pictureBox_ValveHighPressure
            // 
            this.pictureBox_ValveHighPressure.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveHighPressure.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveHighPressure.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_closed01;
            resources.ApplyResources(this.pictureBox_ValveHighPressure, "pictureBox_ValveHighPressure");
            this.pictureBox_ValveHighPressure.Name = "pictureBox_ValveHighPressure";
            this.pictureBox_ValveHighPressure.TabStop = false;
            this.pictureBox_ValveHighPressure.Tag = "13";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveHighPressure, resources.GetString("pictureBox_ValveHighPressure.ToolTip"));
            this.pictureBox_ValveHighPressure.Click += new System.EventHandler(this.ValveHandler);
            // 
            // btnSwitchToReplenishmentSystem
            // 
            resources.ApplyResources(this.btnSwitchToReplenishmentSystem, "btnSwitchToReplenishmentSystem");
            this.btnSwitchToReplenishmentSystem.Name = "btnSwitchToReplenishmentSystem";
            this.btnSwitchToReplenishmentSystem.UseVisualStyleBackColor = true;
            this.btnSwitchToReplenishmentSystem.Click += new System.EventHandler(this.btnSwitchToReplenishmentSystem_Click);
            // 
            // pictureBox_ValveFlush
            // 
            this.pictureBox_ValveFlush.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveFlush.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveFlush.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_tripple03;
            resources.ApplyResources(this.pictureBox_ValveFlush, "pictureBox_ValveFlush");
            this.pictureBox_ValveFlush.Name = "pictureBox_ValveFlush";
            this.pictureBox_ValveFlush.TabStop = false;
            this.pictureBox_ValveFlush.Tag = "8";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveFlush, resources.GetString("pictureBox_ValveFlush.ToolTip"));
            this.pictureBox_ValveFlush.Click += new System.EventHandler(this.ValveHandler);
            // 
            // pictureBox_ValveInternalPressure
            // 
            this.pictureBox_ValveInternalPressure.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveInternalPressure.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveInternalPressure.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_tripple01;
            resources.ApplyResources(this.pictureBox_ValveInternalPressure, "pictureBox_ValveInternalPressure");
            this.pictureBox_ValveInternalPressure.Name = "pictureBox_ValveInternalPressure";
            this.pictureBox_ValveInternalPressure.TabStop = false;
            this.pictureBox_ValveInternalPressure.Tag = "1";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveInternalPressure, resources.GetString("pictureBox_ValveInternalPressure.ToolTip"));
            this.pictureBox_ValveInternalPressure.Click += new System.EventHandler(this.ValveHandler);
            // 
            // pictureBox_ValveVacuum
            // 
            this.pictureBox_ValveVacuum.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveVacuum.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveVacuum.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_tripple01;
            resources.ApplyResources(this.pictureBox_ValveVacuum, "pictureBox_ValveVacuum");
            this.pictureBox_ValveVacuum.Name = "pictureBox_ValveVacuum";
            this.pictureBox_ValveVacuum.TabStop = false;
            this.pictureBox_ValveVacuum.Tag = "2";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveVacuum, resources.GetString("pictureBox_ValveVacuum.ToolTip"));
            this.pictureBox_ValveVacuum.Click += new System.EventHandler(this.ValveHandler);
            // 
            // pictureBox_ValveAmbient
            // 
            this.pictureBox_ValveAmbient.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveAmbient.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveAmbient.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_tripple05;
            resources.ApplyResources(this.pictureBox_ValveAmbient, "pictureBox_ValveAmbient");
            this.pictureBox_ValveAmbient.Name = "pictureBox_ValveAmbient";
            this.pictureBox_ValveAmbient.TabStop = false;
            this.pictureBox_ValveAmbient.Tag = "9";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveAmbient, resources.GetString("pictureBox_ValveAmbient.ToolTip"));
            this.pictureBox_ValveAmbient.Click += new System.EventHandler(this.ValveHandler);
            // 
            // pictureBox_ValveJunction
            // 
            this.pictureBox_ValveJunction.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveJunction.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveJunction.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_tripple03;
            resources.ApplyResources(this.pictureBox_ValveJunction, "pictureBox_ValveJunction");
            this.pictureBox_ValveJunction.Name = "pictureBox_ValveJunction";
            this.pictureBox_ValveJunction.TabStop = false;
            this.pictureBox_ValveJunction.Tag = "10";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveJunction, resources.GetString("pictureBox_ValveJunction.ToolTip"));
            this.pictureBox_ValveJunction.Click += new System.EventHandler(this.ValveHandler);
            // 
            // pictureBox_ValveRise
            // 
            this.pictureBox_ValveRise.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveRise.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveRise.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_closed02;
            resources.ApplyResources(this.pictureBox_ValveRise, "pictureBox_ValveRise");
            this.pictureBox_ValveRise.Name = "pictureBox_ValveRise";
            this.pictureBox_ValveRise.TabStop = false;
            this.pictureBox_ValveRise.Tag = "6";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveRise, resources.GetString("pictureBox_ValveRise.ToolTip"));
            this.pictureBox_ValveRise.Click += new System.EventHandler(this.ValveHandler);
            // 
            // pictureBox_ValveFall
            // 
            this.pictureBox_ValveFall.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveFall.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveFall.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_closed02;
            resources.ApplyResources(this.pictureBox_ValveFall, "pictureBox_ValveFall");
            this.pictureBox_ValveFall.Name = "pictureBox_ValveFall";
            this.pictureBox_ValveFall.TabStop = false;
            this.pictureBox_ValveFall.Tag = "7";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveFall, resources.GetString("pictureBox_ValveFall.ToolTip"));
            this.pictureBox_ValveFall.Click += new System.EventHandler(this.ValveHandler);
            // 
            // tabPage_Replenishment
            // 
            this.tabPage_Replenishment.BackgroundImage = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Replenish_Background;
            resources.ApplyResources(this.tabPage_Replenishment, "tabPage_Replenishment");
            this.tabPage_Replenishment.Controls.Add(this.btnSwitchToIRPSystem);
            this.tabPage_Replenishment.Controls.Add(this.label_Vacuum2);
            this.tabPage_Replenishment.Controls.Add(this.label_ReplenishmentSensor);
            this.tabPage_Replenishment.Controls.Add(this.label_Internal2);
            this.tabPage_Replenishment.Controls.Add(this.label_InternalSensor2);
            this.tabPage_Replenishment.Controls.Add(this.label_replenishmentLevelSensor);
            this.tabPage_Replenishment.Controls.Add(this.label_VacuumSensor2);
            this.tabPage_Replenishment.Controls.Add(this.pictureBox_ValveLevelSensor);
            this.tabPage_Replenishment.Controls.Add(this.pictureBox_ValveFill);
            this.tabPage_Replenishment.Controls.Add(this.pictureBox_ValveEmpty);
            this.tabPage_Replenishment.Name = "tabPage_Replenishment";
            this.tabPage_Replenishment.UseVisualStyleBackColor = true;
            // 
            // btnSwitchToIRPSystem
            // 
            resources.ApplyResources(this.btnSwitchToIRPSystem, "btnSwitchToIRPSystem");
            this.btnSwitchToIRPSystem.Name = "btnSwitchToIRPSystem";
            this.btnSwitchToIRPSystem.UseVisualStyleBackColor = true;
            this.btnSwitchToIRPSystem.Click += new System.EventHandler(this.btnSwitchToIRPSystem_Click);
            // 
            // label_Vacuum2
            // 
            this.label_Vacuum2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Vacuum2, "label_Vacuum2");
            this.label_Vacuum2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_Vacuum2.Name = "label_Vacuum2";
            // 
            // label_ReplenishmentSensor
            // 
            this.label_ReplenishmentSensor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_ReplenishmentSensor, "label_ReplenishmentSensor");
            this.label_ReplenishmentSensor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_ReplenishmentSensor.Name = "label_ReplenishmentSensor";
            // 
            // label_Internal2
            // 
            this.label_Internal2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Internal2, "label_Internal2");
            this.label_Internal2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_Internal2.Name = "label_Internal2";
            // 
            // label_InternalSensor2
            // 
            this.label_InternalSensor2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_InternalSensor2, "label_InternalSensor2");
            this.label_InternalSensor2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_InternalSensor2.Name = "label_InternalSensor2";
            // 
            // label_replenishmentLevelSensor
            // 
            this.label_replenishmentLevelSensor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_replenishmentLevelSensor, "label_replenishmentLevelSensor");
            this.label_replenishmentLevelSensor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_replenishmentLevelSensor.Name = "label_replenishmentLevelSensor";
            // 
            // label_VacuumSensor2
            // 
            this.label_VacuumSensor2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_VacuumSensor2, "label_VacuumSensor2");
            this.label_VacuumSensor2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_VacuumSensor2.Name = "label_VacuumSensor2";
            // 
            // pictureBox_ValveLevelSensor
            // 
            this.pictureBox_ValveLevelSensor.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveLevelSensor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveLevelSensor.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_closed01;
            resources.ApplyResources(this.pictureBox_ValveLevelSensor, "pictureBox_ValveLevelSensor");
            this.pictureBox_ValveLevelSensor.Name = "pictureBox_ValveLevelSensor";
            this.pictureBox_ValveLevelSensor.TabStop = false;
            this.pictureBox_ValveLevelSensor.Tag = "13";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveLevelSensor, resources.GetString("pictureBox_ValveLevelSensor.ToolTip"));
            this.pictureBox_ValveLevelSensor.Click += new System.EventHandler(this.ValveHandler);
            // 
            // pictureBox_ValveFill
            // 
            this.pictureBox_ValveFill.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveFill.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveFill.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_closed02;
            resources.ApplyResources(this.pictureBox_ValveFill, "pictureBox_ValveFill");
            this.pictureBox_ValveFill.Name = "pictureBox_ValveFill";
            this.pictureBox_ValveFill.TabStop = false;
            this.pictureBox_ValveFill.Tag = "6";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveFill, resources.GetString("pictureBox_ValveFill.ToolTip"));
            this.pictureBox_ValveFill.Click += new System.EventHandler(this.ValveHandler);
            // 
            // pictureBox_ValveEmpty
            // 
            this.pictureBox_ValveEmpty.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_ValveEmpty.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ValveEmpty.Image = global::Agilent.LabDeviceToolkit.CE.Common.Resources.Valve_closed02;
            resources.ApplyResources(this.pictureBox_ValveEmpty, "pictureBox_ValveEmpty");
            this.pictureBox_ValveEmpty.Name = "pictureBox_ValveEmpty";
            this.pictureBox_ValveEmpty.TabStop = false;
            this.pictureBox_ValveEmpty.Tag = "6";
            this.toolTip_IRP.SetToolTip(this.pictureBox_ValveEmpty, resources.GetString("pictureBox_ValveEmpty.ToolTip"));
            this.pictureBox_ValveEmpty.Click += new System.EventHandler(this.ValveHandler);
            // 
            // tabPage_CoreSystem
            // 
            this.tabPage_CoreSystem.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage_CoreSystem.BackgroundImage = global::Agilent.LabDeviceToolkit.CE.Common.Resources.MultiTool_Background;
            resources.ApplyResources(this.tabPage_CoreSystem, "tabPage_CoreSystem");
            this.tabPage_CoreSystem.Controls.Add(this.pctLamp);
            this.tabPage_CoreSystem.Controls.Add(this.grpTemperatures);
            this.tabPage_CoreSystem.Controls.Add(this.grpTrayPosition);
            this.tabPage_CoreSystem.Controls.Add(this.m_HighVoltageControl);
            this.tabPage_CoreSystem.Controls.Add(this.lifterMoveReplenish);
            this.tabPage_CoreSystem.Controls.Add(this.lifterMoveInlet);
            this.tabPage_CoreSystem.Controls.Add(this.lifterMoveOutlet);
            this.tabPage_CoreSystem.Name = "tabPage_CoreSystem";
            // 
            // pctLamp
            // 
            this.pctLamp.BackColor = System.Drawing.Color.Transparent;
            this.pctLamp.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pctLamp, "pctLamp");
            this.pctLamp.Name = "pctLamp";
            this.pctLamp.TabStop = false;
            this.pctLamp.Click += new System.EventHandler(this.pctLamp_Click);
            this.pctLamp.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pctLamp_MouseClick);
            this.pctLamp.MouseHover += new System.EventHandler(this.pctLamp_MouseHover);
            this.pctLamp.MouseEnter += new System.EventHandler(this.pctLamp_MouseEnter);
            // 
            // grpTemperatures
            // 
            this.grpTemperatures.BackColor = System.Drawing.Color.Transparent;
            this.grpTemperatures.Controls.Add(this.label_CassetteUnit);
            this.grpTemperatures.Controls.Add(this.label_PeltierHotUnit);
            this.grpTemperatures.Controls.Add(this.label_PeltierColdUnit);
            this.grpTemperatures.Controls.Add(this.label_Cassette);
            this.grpTemperatures.Controls.Add(this.label_PeltierHot);
            this.grpTemperatures.Controls.Add(this.label_PeltierCold);
            resources.ApplyResources(this.grpTemperatures, "grpTemperatures");
            this.grpTemperatures.Name = "grpTemperatures";
            this.grpTemperatures.TabStop = false;
            // 
            // label_CassetteUnit
            // 
            this.label_CassetteUnit.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_CassetteUnit, "label_CassetteUnit");
            this.label_CassetteUnit.Name = "label_CassetteUnit";
            // 
            // label_PeltierHotUnit
            // 
            this.label_PeltierHotUnit.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_PeltierHotUnit, "label_PeltierHotUnit");
            this.label_PeltierHotUnit.Name = "label_PeltierHotUnit";
            // 
            // label_PeltierColdUnit
            // 
            this.label_PeltierColdUnit.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_PeltierColdUnit, "label_PeltierColdUnit");
            this.label_PeltierColdUnit.Name = "label_PeltierColdUnit";
            // 
            // label_Cassette
            // 
            this.label_Cassette.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Cassette, "label_Cassette");
            this.label_Cassette.Name = "label_Cassette";
            // 
            // label_PeltierHot
            // 
            this.label_PeltierHot.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_PeltierHot, "label_PeltierHot");
            this.label_PeltierHot.Name = "label_PeltierHot";
            // 
            // label_PeltierCold
            // 
            this.label_PeltierCold.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_PeltierCold, "label_PeltierCold");
            this.label_PeltierCold.Name = "label_PeltierCold";
            // 
            // grpTrayPosition
            // 
            this.grpTrayPosition.BackColor = System.Drawing.Color.Transparent;
            this.grpTrayPosition.Controls.Add(this.numVialTray);
            this.grpTrayPosition.Controls.Add(this.btnMoveTray);
            this.grpTrayPosition.Controls.Add(this.cmbTray);
            this.grpTrayPosition.Controls.Add(this.label_TrayVialTo);
            this.grpTrayPosition.Controls.Add(this.label_TrayVial);
            resources.ApplyResources(this.grpTrayPosition, "grpTrayPosition");
            this.grpTrayPosition.Name = "grpTrayPosition";
            this.grpTrayPosition.TabStop = false;
            this.grpTrayPosition.Resize += new System.EventHandler(this.grpTrayPosition_Resize);
            // 
            // numVialTray
            // 
            resources.ApplyResources(this.numVialTray, "numVialTray");
            this.numVialTray.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numVialTray.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numVialTray.Name = "numVialTray";
            this.numVialTray.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // btnMoveTray
            // 
            this.btnMoveTray.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.btnMoveTray, "btnMoveTray");
            this.btnMoveTray.Name = "btnMoveTray";
            this.btnMoveTray.UseVisualStyleBackColor = false;
            this.btnMoveTray.Click += new System.EventHandler(this.button_MoveTray_Click);
            // 
            // cmbTray
            // 
            this.cmbTray.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cmbTray.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbTray, "cmbTray");
            this.cmbTray.FormattingEnabled = true;
            this.cmbTray.Items.AddRange(new object[] {
            resources.GetString("cmbTray.Items"),
            resources.GetString("cmbTray.Items1"),
            resources.GetString("cmbTray.Items2"),
            resources.GetString("cmbTray.Items3"),
            resources.GetString("cmbTray.Items4")});
            this.cmbTray.Name = "cmbTray";
            this.cmbTray.Resize += new System.EventHandler(this.grpTrayPosition_Resize);
            this.cmbTray.SelectedIndexChanged += new System.EventHandler(this.cmbTray_SelectedIndexChanged);
            // 
            // label_TrayVialTo
            // 
            this.label_TrayVialTo.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_TrayVialTo, "label_TrayVialTo");
            this.label_TrayVialTo.Name = "label_TrayVialTo";
            // 
            // label_TrayVial
            // 
            this.label_TrayVial.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_TrayVial, "label_TrayVial");
            this.label_TrayVial.Name = "label_TrayVial";
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label9.Name = "label9";
            // 
            // toolTip_IRP
            // 
            this.toolTip_IRP.AutomaticDelay = 0;
            this.toolTip_IRP.AutoPopDelay = 5000;
            this.toolTip_IRP.InitialDelay = 0;
            this.toolTip_IRP.ReshowDelay = 0;
            this.toolTip_IRP.UseAnimation = false;
            this.toolTip_IRP.UseFading = false;
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanelMain.Controls.Add(this.tabControlMain, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.m_ActionPanel, 1, 0);
            this.tableLayoutPanelMain.Controls.Add(this.m_StatusMonitor, 0, 1);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // m_HighVoltageControl
            // 
            this.m_HighVoltageControl.BackColor = System.Drawing.Color.Transparent;
            this.m_HighVoltageControl.Instrument = null;
            resources.ApplyResources(this.m_HighVoltageControl, "m_HighVoltageControl");
            this.m_HighVoltageControl.Name = "m_HighVoltageControl";
            // 
            // lifterMoveReplenish
            // 
            this.lifterMoveReplenish.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lifterMoveReplenish, "lifterMoveReplenish");
            this.lifterMoveReplenish.Instrument = null;
            this.lifterMoveReplenish.IsResetRequired = false;
            this.lifterMoveReplenish.IsSafe = true;
            this.lifterMoveReplenish.LifterIndex = Agilent.LabDeviceToolkit.CE.Common.VialState.Inlet;
            this.lifterMoveReplenish.LifterName = null;
            this.lifterMoveReplenish.Name = "lifterMoveReplenish";
            // 
            // lifterMoveInlet
            // 
            this.lifterMoveInlet.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lifterMoveInlet, "lifterMoveInlet");
            this.lifterMoveInlet.Instrument = null;
            this.lifterMoveInlet.IsResetRequired = false;
            this.lifterMoveInlet.IsSafe = true;
            this.lifterMoveInlet.LifterIndex = Agilent.LabDeviceToolkit.CE.Common.VialState.Inlet;
            this.lifterMoveInlet.LifterName = null;
            this.lifterMoveInlet.Name = "lifterMoveInlet";
            // 
            // lifterMoveOutlet
            // 
            this.lifterMoveOutlet.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lifterMoveOutlet, "lifterMoveOutlet");
            this.lifterMoveOutlet.Instrument = null;
            this.lifterMoveOutlet.IsResetRequired = false;
            this.lifterMoveOutlet.IsSafe = true;
            this.lifterMoveOutlet.LifterIndex = Agilent.LabDeviceToolkit.CE.Common.VialState.Inlet;
            this.lifterMoveOutlet.LifterName = null;
            this.lifterMoveOutlet.Name = "lifterMoveOutlet";
            // 
            // m_ActionPanel
            // 
            this.m_ActionPanel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_ActionPanel, "m_ActionPanel");
            this.m_ActionPanel.Instrument = null;
            this.m_ActionPanel.Name = "m_ActionPanel";
            // 
            // m_StatusMonitor
            // 
            this.m_StatusMonitor.AllowReleaseInstrument = false;
            this.m_StatusMonitor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(215)))), ((int)(((byte)(225)))));
            this.m_StatusMonitor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tableLayoutPanelMain.SetColumnSpan(this.m_StatusMonitor, 2);
            resources.ApplyResources(this.m_StatusMonitor, "m_StatusMonitor");
            instrumentInfo1.CEModule = null;
            instrumentInfo1.DetectorModule = null;
            instrumentInfo1.Instrument = null;
            instrumentInfo1.RequiredModules = Agilent.LabDeviceToolkit.CE.Common.Instrument.InstrumentModule.CE;
            instrumentInfo1.Test = null;
            this.m_StatusMonitor.Instrument = instrumentInfo1;
            this.m_StatusMonitor.Name = "m_StatusMonitor";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.DoubleBuffered = true;
            this.Name = "IRPSystemUI";
            this.Tag = "SetColorsProgrammatically";
            this.UIReleased += new System.EventHandler(this.IRPSystemUI_UIReleased);
            this.UIInitialized += new System.EventHandler(this.PumpSystemUI_UIInitialized);
            this.InstrumentSignalData += new Agilent.LabDeviceToolkit.LC.SignalDataEventHandler(this.IRPSystemUI_InstrumentSignalData);
            this.DeviceEventModuleUnderTest += new Agilent.LabDeviceToolkit.LC.DeviceEventHandler(this.PumpSystemUI_DeviceEventModuleUnderTest);
            this.tabControlMain.ResumeLayout(false);
            this.tabPage_PumpSystem.ResumeLayout(false);
            this.tabPage_PumpSystem.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctPumpControlSwitch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctPump)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveHighPot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveGround)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveHighPressure)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveFlush)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveInternalPressure)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveVacuum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveAmbient)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveJunction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveRise)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveFall)).EndInit();
            this.tabPage_Replenishment.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveLevelSensor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveFill)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ValveEmpty)).EndInit();
            this.tabPage_CoreSystem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctLamp)).EndInit();
            this.grpTemperatures.ResumeLayout(false);
            this.grpTrayPosition.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numVialTray)).EndInit();
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
