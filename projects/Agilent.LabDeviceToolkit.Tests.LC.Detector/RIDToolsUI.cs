/*
 * Drives a reference-cell purge and an optical balance display for the detector module under test.
 * Initialize reads the recycle valve and looks for exactly one non-clustered pump, which
 * GetPumpClass sorts into a flow class from test values. InitPumpSettings then fills the flow list
 * to match that class. A purge-button click runs BeginPurge: it moves the recycle valve to waste,
 * sets the pump flow through a RestoreModule and starts the pump. The purge valve then switches at
 * once or after the awaited pump-on event, with a 60-tick timeout. A purge ends by the device's
 * purge-off event, a second click (EndPurge) or the timeout, and each path restores the recycle
 * valve and pump settings. The fields m_purgeRunning, m_pendingPumpOnEvent, m_valveWasSwitched and
 * m_DoRecycleValveRestore carry this state between the handlers.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	using Agilent.LabDeviceToolkit;
	using Agilent.LabDeviceToolkit.Xml;
	using Agilent.LabDeviceToolkit.Common;
	using Agilent.LabDeviceToolkit.Globalization;
	using Agilent.LabDeviceToolkit.Windows.Forms;
	using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
	using Agilent.LabDeviceToolkit.IO;
	using Agilent.LabDeviceToolkit.LC;
	using System;
	using System.Threading;
	using System.ComponentModel;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Windows.Forms;
    using System.Diagnostics;    
	
	#region RIDToolsUI Control Class

	/// <summary>
    /// An LC test support Windows Forms control.
	/// </summary>
	public class RIDToolsUI : LCCustomUIBase, ILdtVisualStyleSupport
	{
        #region private constants

        /// <summary>
        /// Counted in ticks of timerPumpInitTimeout; with the 1000 ms interval set in
        /// ProvidePumpFlow, 60 ticks give about 60 seconds before EndPurge is forced.
        /// </summary>
        private const int PUMP_INIT_TIMEOUT = 60;                       //timeout for pump init
        /// <summary>
        /// Written to m_nudPurgeTime by InitPumpSettings, replacing the designer value of 1; the
        /// control accepts 1 to 9999.
        /// </summary>
        private const int DEFAULT_PURGE_TIME = 5;                       //default purge time in minutes

        /// <summary>
        /// Compared with the pump's "Pump" state machine entry and with incoming events;
        /// GetPumpOnEvent returns this code for every status except ReadyHighFlowPump.
        /// </summary>
        private const int EV_PUMP_ON_STANDARD = 2104;                   //event code for pump on in standard mode
        private const int EV_PUMP_ON_HIGH_FLOW = 2551;                  //event code for pump on in high flow mode

        /// <summary>
        /// In milliseconds, so about three ACT:DIOD? queries per second while optical balance is
        /// on.
        /// </summary>
        private const int TIMER_OPTICAL_BALANCE_INTERVAL = 333;			//timer for updating optical balance view
        private const int TIMER_PUMP_INIT_INTERVAL = 1000;              //timer for updating pump init timeout view

        /// <summary>
        /// Matched against the detector's state machine list in BeginPurge and against device
        /// events in RIDToolsUI_DeviceEventModuleOther.
        /// </summary>
        private const int EV_PURGE_ON = 2600;                           //event code for purge on
        private const int EV_PURGE_OFF = 2601;                          //event code for purge off

        /// <summary>
        /// These events only check a radio button; the radio handler then calls SwitchRecycleValve,
        /// which sends nothing when the valve already stands in that position.
        /// </summary>
        private const int EV_RECYCLE_ON = 2604;                         //event code for recylce valve on: Recycle
        private const int EV_RECYCLE_OFF = 2605;                        //event code for recylce valve off: Waste      

        #endregion

        #region private enums

        /// <summary>
        /// Set by GetPumpStatus and GetPumpClass, or by an error event; InitPumpSettings picks the
        /// flow list from it and UpdateUI picks the message. Only the three Ready values enable the
        /// use-pump checkbox.
        /// </summary>
        private enum RIDToolsStatus
        {
            ReadyStdPump,               //dac connected, single instrument, single pump available
            ReadyLowFlowPump,           //dac connected, single instrument, single low flow pump available
            ReadyHighFlowPump,          //dac connected, single instrument, single high flow pump available
            NoPumpAvailable,            //no pump available in connected instrument
            TooManyPumpsAvailable,      //to many pumps available, no purge possible
            ClusteredPumpNotSupported,  //in usage clustered pumps
            UnknownPump,                //unknown pump found
            ErrorOccured,               //an error occured
        }

        #endregion

        #region private colors

        private Color m_enableBackColor;

        #endregion

        #region controls

        protected System.Windows.Forms.Button m_btnPurgeCell;
        private System.Windows.Forms.Label m_lblMessage;
        private System.Windows.Forms.Label m_SliderBackRed;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox opticalBalanceGroup;
        private System.Windows.Forms.GroupBox referenceCellGroup;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton m_radioOpticalBalanceOff;
        private System.Windows.Forms.Label m_OpticalBalanceSlider;
        private System.Windows.Forms.Timer timerOpticalBalance;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar m_prgbPurgeProgress;
        private System.Windows.Forms.Timer timerPurgeProgress;
        protected System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label m_ActDiodValue;
        private System.Windows.Forms.Label m_lastPurgeTime;
        protected System.Windows.Forms.Label label7;
        protected System.Windows.Forms.Label label8;
        protected System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label m_lblPurgeChannel;
        private System.Windows.Forms.Timer timerPumpInitTimeout;
        private System.Windows.Forms.NumericUpDown m_nudPurgeTime;
        /// <summary>
        /// Read-only in the designer, so the user can pick only entries that InitPumpSettings
        /// placed in the list.
        /// </summary>
        private System.Windows.Forms.DomainUpDown m_dupPurgeFlow;
        private System.Windows.Forms.GroupBox recycleGroup;
        private System.Windows.Forms.RadioButton m_radioRecycleValveRecycle;
        private System.Windows.Forms.RadioButton m_radioRecycleValveWaste;
        private System.Windows.Forms.CheckBox m_cbUsePump;
        private System.Windows.Forms.GroupBox m_grpPump;

        #endregion

        #region private class members

        /// <summary>
        /// Stays NoPumpAvailable until GetPumpStatus runs; an "EE" event later overwrites it with
        /// ErrorOccured.
        /// </summary>
        private RIDToolsStatus m_currentStatus = RIDToolsStatus.NoPumpAvailable;    //used device status
        /// <summary>
        /// Left null by GetPumpStatus when no pump, more than one pump or a clustered pump was
        /// found.
        /// </summary>
        private LC1100Module m_activePump = null;                                   //currently active pump
        private LCEventData m_activeError = null;                                   //currently active error, if any, null if none

        /// <summary>
        /// UpdateUI shows it for Ready states while no purge runs; failure paths set it so the
        /// reason stays on screen after the purge is over.
        /// </summary>
        private string m_nextNormalText = "";                           //if purge is not active and the test is not running, this text is diplayed in message box 

        /// <summary>
        /// Decides whether a button click calls BeginPurge or EndPurge.
        /// </summary>
        private bool m_purgeRunning = false;                            //true: purge is running, progress bar active, purge time elapsed
        /// <summary>
        /// Created anew by each ProvidePumpFlow call with a nonzero flow; its restore instructions
        /// are sent only while m_doNotUsePump is false.
        /// </summary>
        private RestoreModule m_RestorePumpModule;                      //used to store and restory the pump flow settings
        /// <summary>
        /// Zero means nothing is awaited; otherwise it holds the pump-on code whose arrival
        /// triggers SwitchPurgeValve in the device event handler.
        /// </summary>
        private int m_pendingPumpOnEvent = 0;                           //stores the argumented pending pump on event here to verify its arrival 
        private double m_purgeTime = 0;                                 //stores the actual purge time
        /// <summary>
        /// Set only when SwitchPurgeValve's VREF 1 command is accepted; EndPurge sends VREF 0 only
        /// while it is set.
        /// </summary>
        private bool m_valveWasSwitched = false;                        //true: we have to switch the valve back, detector error, traget idle event.
        /// <summary>
        /// Decremented once per tick of timerPumpInitTimeout; EndPurge and the pump-on event reset
        /// it to PUMP_INIT_TIMEOUT.
        /// </summary>
        private int m_initTimeoutCounter = PUMP_INIT_TIMEOUT;           //pump init timeout counter
        /// <summary>
        /// Set by ProvidePumpFlow when the flow is exactly 0.0, as BeginPurge passes when the
        /// use-pump checkbox is cleared.
        /// </summary>
        private bool m_doNotUsePump = false;                            //true: skip all stuff to set pump and poll for init status, pump flow set to 0.0

        private bool m_RecycleValveRestorePos = false;                  //state of the recycle valve before test starts
        /// <summary>
        /// Example: BeginPurge finds the valve at recycle, sets 1 and sends VREC 0; the recycle-off
        /// event checks the waste radio, and that handler moves 1 to 2. Any other radio change sets
        /// 0. EndPurge and the purge-off event restore the valve whenever the value is above 0.
        /// </summary>
        private Int32 m_DoRecycleValveRestore = 0;                      //0 = no, 1 = update required but not done yet, 2 = do update and restore

        private System.ComponentModel.IContainer components = null;

        #endregion
                
        /// <summary>
        /// Initializes a new instance of the <c>RIDToolsUI</c> class.
        /// </summary>
        public RIDToolsUI()
		{
            // The labels created by InitializeComponent must exist before LocalizeComponent writes
            // to them.
            InitializeComponent();
            LocalizeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <c>RIDToolsUI</c> class.
        /// </summary>
        public RIDToolsUI(LCBase test)
        {
            InitializeComponent();
            LocalizeComponent();
            // Initialize sends instrument commands, so this constructor needs a test with a
            // connected instrument.
            Initialize(test);
        }

        /// <summary>
        /// Allows to control control-related changes on a test's Initialize call.
        /// </summary>
        public override void Initialize(LCBase test)
        {
            base.Initialize(test);
            // Without a test, the controls keep their designer state and no commands are sent.
            if (null == Test) return;
            
            //Initialize Controls
            m_OpticalBalanceSlider.Visible = false;
            m_ActDiodValue.Text = "";
                       
            // Checking the recycle radio unchecks the waste radio and fires its handler, which
            // asks for the position just read, so no VREC is sent; the handler also sets
            // m_DoRecycleValveRestore to 0.
            m_radioRecycleValveRecycle.Checked = CheckRecycleValve(); //true == recycle, false == waste

            m_btnPurgeCell.Text = Strings.RIDToolsPurgeButton;

            // Must run before InitPumpSettings, which builds the flow list from the
            // m_currentStatus set here.
            GetPumpStatus();
            InitPumpSettings();
        }

        #region private methods

        /// <summary>
        /// Builds the flow list for the current pump class and sets the defaults. Changing
        /// m_cbUsePump.Checked inside the switch raises cbUsePump_CheckedChanged, which reenters
        /// this method or runs DeInitPumpSettings before the rest of this method continues.
        /// </summary>
        private void InitPumpSettings()
        {
            // Fixed text; ProvidePumpFlow sends SSVA 0 so the pump draws from this channel.
            m_lblPurgeChannel.Text = "A/A1";
            m_nudPurgeTime.Value = DEFAULT_PURGE_TIME;

            m_dupPurgeFlow.Items.Clear();
            switch (m_currentStatus)
            {
                case RIDToolsStatus.ReadyStdPump:
                    m_dupPurgeFlow.Items.AddRange( new string[] { "5.0", "4.5", "4.0", "3.5", "3.0", "2.5", "2.0", "1.5", "1.0", "0.5" } );
                    // Index 8 selects "1.0" as the default flow.
                    m_dupPurgeFlow.SelectedIndex = 8;
                    m_cbUsePump.Checked = true;
                    m_cbUsePump.Enabled = true;
                    break;

                case RIDToolsStatus.ReadyLowFlowPump:
                    m_dupPurgeFlow.Items.AddRange( new string[] {"2.5", "2.0", "1.5", "1.2", "1.0", "0.7", "0.5", "0.2"} );
                    // Index 5 selects "0.7"; ProvidePumpFlow sends it to the low flow pump as 700.
                    m_dupPurgeFlow.SelectedIndex = 5;
                    m_cbUsePump.Checked = true;
                    m_cbUsePump.Enabled = true;
                    break;

                case RIDToolsStatus.ReadyHighFlowPump:
                    m_dupPurgeFlow.Items.AddRange( new string[] { "20.0", "10.0", "5.0", "4.0", "3.0", "2.5", "2.0", "1.5", "1.0", "0.5" } );
                    // Index 8 selects "1.0" here as well.
                    m_dupPurgeFlow.SelectedIndex = 8;
                    m_cbUsePump.Checked = true;
                    m_cbUsePump.Enabled = true;
                    break;

                default:
                    // A single "0" entry makes BeginPurge pass 0.0, so ProvidePumpFlow skips every
                    // pump command.
                    m_dupPurgeFlow.Items.AddRange( new string[] { "0" });
                    m_dupPurgeFlow.SelectedIndex = 0;
                    m_cbUsePump.Checked = false;
                    m_cbUsePump.Enabled = false;
                    break;
            }

            //must format the numbers here manually
            for ( int i = 0; i < m_dupPurgeFlow.Items.Count; i++ )
            {
                m_dupPurgeFlow.Items[i] = StringConvert.ToUserReadableString((string)m_dupPurgeFlow.Items[i], "0.0");
            }

            // Reenables the controls that DeInitPumpSettings disables.
            m_dupPurgeFlow.Enabled = true;
            label8.Enabled = true;
            label9.Enabled = true;
            m_lblPurgeChannel.Enabled = true;
        }
        
        /// <summary>
        /// Runs when the use-pump checkbox is cleared; BeginPurge then ignores the flow text and
        /// uses 0.0.
        /// </summary>
        private void DeInitPumpSettings()
        {
            m_lblPurgeChannel.Text = "";

            m_dupPurgeFlow.Items.Clear();
            m_dupPurgeFlow.Items.AddRange(new string[] { "" });
            m_dupPurgeFlow.Text = "";

            m_dupPurgeFlow.Enabled = false;
            label8.Enabled = false;
            label9.Enabled = false;
            m_lblPurgeChannel.Enabled = false;
        }

        /// <summary>
        /// Writes the +1.000 and -1.000 end labels of the optical balance scale in the user's
        /// number format.
        /// </summary>
        private void LocalizeComponent()
        {
            label1.Text = StringConvert.ToUserReadableString(1.0, "0.000");
            label4.Text = StringConvert.ToUserReadableString(-1.0, "0.000");
        }

        /// <summary>
        /// Queries ACT:VREC? on the detector; a first parameter of "1" means recycle. A rejected
        /// reply is logged as an error and reported as waste (false).
        /// </summary>
        private bool CheckRecycleValve()
        {
            bool valveIsRecycle = false;

            LCReplyData r = Instrument.SendCommand(this.ModuleUnderTest, "ACT:VREC?");

            if (r.IsAcceptedCommand)
            {
                Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogMessage);
                valveIsRecycle = r.GetStringParam(0).Equals("1");
            }
            else
            {
                Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogError);
            }

            return valveIsRecycle;
        }

        /// <summary>
        /// Queries first, so a command goes out only when the position must change; a rejected
        /// command is only logged and leaves no trace in the return value.
        /// </summary>
        private void SwitchRecycleValve(bool toRecycle)
        {
            if (CheckRecycleValve() != toRecycle)
            {
                string command = "VREC 0";
                if (toRecycle) command = "VREC 1";

                LCReplyData r = Instrument.SendCommand(this.ModuleUnderTest, command);

                if (r.IsAcceptedCommand)
                {
                    Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogMessage);
                }
                else
                {
                    Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogError);
                }
            }
        }

        /// <summary>
        /// Called when a purge ends so the flow, time and pump settings can be edited again.
        /// </summary>
        private void EnablePurgeValueControls()
        {
            m_dupPurgeFlow.Enabled = true;
            m_nudPurgeTime.Enabled = true;
            m_grpPump.Enabled = true;
        }

        /// <summary>
        /// Called once BeginPurge has set the pump, so the settings stay fixed while the purge
        /// runs.
        /// </summary>
        private void DisablePurgeValueControls()
        {
            m_dupPurgeFlow.Enabled = false;
            m_nudPurgeTime.Enabled = false;
            m_grpPump.Enabled = false;
        }

        /// <summary>
        /// Walks the instrument's modules and keeps the one whose class name is "Pump". A second
        /// pump gives TooManyPumpsAvailable and stops the scan. A pump of known class is asked
        /// CCFG? and rejected as clustered when the reply has a non-empty first parameter. A
        /// clustered rejection leaves m_activePump null, so a pump later in the list is then taken
        /// as the first one. An UnknownPump keeps m_activePump set.
        /// </summary>
        private void GetPumpStatus()
        {
            // m_activePump is reset here, so only pumps found by this call count toward the
            // too-many-pumps check.
            m_currentStatus = RIDToolsStatus.NoPumpAvailable;
            m_activePump = null;

            foreach ( LC1100Module module in Instrument.Modules )
            {
                if ( module.ModuleClassName.Equals( "Pump" ) )
                {
                    if ( null != m_activePump )
                    {
                        m_currentStatus = RIDToolsStatus.TooManyPumpsAvailable;
                        m_activePump = null;
                        Test.AddLogLine( module.ToString(), LOG_CATEGORY.LogError );
                        break;
                    }

                    m_activePump = module;
                    
                    m_currentStatus = GetPumpClass(m_activePump);
                    Test.AddLogLine(m_activePump.ToString(), LOG_CATEGORY.LogMessage);

                    if (m_currentStatus != RIDToolsStatus.UnknownPump)
                    {             
                        bool isClustered = false;
                        LCReplyData r = Instrument.SendCommand(m_activePump, "CCFG?");
                        Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogMessage);
                        if (true == r.IsAcceptedCommand)
                        {
                            // A rejected CCFG? reply leaves isClustered false, so the pump counts
                            // as not clustered.
                            isClustered = false == r.GetStringParam(0).Equals("");
                        }

                        if (true == isClustered)
                        {
                            m_currentStatus = RIDToolsStatus.ClusteredPumpNotSupported;
                            m_activePump = null;
                            Test.AddLogLine("Pump is clustered. Not applicable.", LOG_CATEGORY.LogError );
                        }
                    }
                }
            }

            // Refreshes the last purge label and the message for the status just found.
            UpdateLastPurgeInfo();
            UpdateUI();
        }

        /// <summary>
        /// Looks up the ClassStdPumps, ClassLowFlowPumps and ClassHighFlowPumps values in that
        /// order; the first whose upper-cased text contains the module type as a substring wins.
        /// Missing values, or an empty value list, give UnknownPump. Only the value text is
        /// upper-cased, not the module type.
        /// </summary>
        private RIDToolsStatus GetPumpClass(LC1100Module activePump)
        {
            RIDToolsStatus pumpClass = RIDToolsStatus.UnknownPump;

            if (Test.Values != null && Test.Values.VALUE != null
                && Test.Values.VALUE.Length > 0)
            {

                VALUE tmpValue = Test.Values["ClassStdPumps"];
                if (tmpValue != null && tmpValue.VALUEVAL.ToUpper().Contains(activePump.ModuleType))
                {
                    Test.AddLogLine("pumpClass:Std " + activePump.ModuleType.ToString(), LOG_CATEGORY.LogMessage);
                    pumpClass = RIDToolsStatus.ReadyStdPump;
                }
                else
                {
                    tmpValue = Test.Values["ClassLowFlowPumps"];
                    if (tmpValue != null && tmpValue.VALUEVAL.ToUpper().Contains(activePump.ModuleType))
                    {
                        Test.AddLogLine("pumpClass:Low " + activePump.ModuleType.ToString(), LOG_CATEGORY.LogMessage);
                        pumpClass = RIDToolsStatus.ReadyLowFlowPump;
                    }
                    else
                    {
                        tmpValue = Test.Values["ClassHighFlowPumps"];
                        if (tmpValue != null && tmpValue.VALUEVAL.ToUpper().Contains(activePump.ModuleType))
                        {
                            Test.AddLogLine("pumpClass:High " + activePump.ModuleType.ToString(), LOG_CATEGORY.LogMessage);
                            pumpClass = RIDToolsStatus.ReadyHighFlowPump;
                        }
                    }
                }
            }
            return pumpClass;
        }

        private void UpdateLastPurgeInfo()
        {
            // Picks the diagnostic list by whether the module type contains "1362"; every other
            // detector type uses RFHS.
            String listName = this.ModuleUnderTest.ModuleType.Contains("1362") ? "VREF" : "RFHS";
            LCReplyData r = Instrument.SendCommand(this.ModuleUnderTest, "DIAG:LIST \""+listName+"\"");

            if ( r.IsAcceptedCommand && r.AdditionalLabDeviceData != null
                && (r.AdditionalLabDeviceData as LCDiagData) != null )
            {
                Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogMessage);

                LCDiagData diagData = r.AdditionalLabDeviceData as LCDiagData;
                // Only the first record is read; a first record with no values leaves the label's
                // previous text unchanged.
                LCDiagDataRecord record = diagData.Data[0];

                if (record.Values.Count > 0)
                {
                    m_lastPurgeTime.Text = Strings.RIDToolsLastPurge + record.GetValueDateTimeParam(0, 0).ToString();
                }
            }
            else
            {
                Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogError);
            }
        }
  
        /// <summary>
        /// Sets only the message label. The ErrorOccured branch also disables the purge button, and
        /// nothing in this class enables it again.
        /// </summary>
        private void UpdateUI()
        {
            switch ( m_currentStatus )
            {
                case RIDToolsStatus.ReadyStdPump:
                case RIDToolsStatus.ReadyLowFlowPump:
                case RIDToolsStatus.ReadyHighFlowPump:
                    if ( m_purgeRunning )
                    {
                        //pump ready (flow set, pump on) and valve switched - purge is active
                        if ( m_valveWasSwitched ) m_lblMessage.Text = Strings.RIDToolsPurgeActive;
                        else m_lblMessage.Text = Strings.RIDToolsInitPump;
                    }
                    else
                    {
                        // Holds any failure text left by the last purge, or is empty after a purge
                        // started normally.
                        m_lblMessage.Text = m_nextNormalText;
                    }
                    break;

                case RIDToolsStatus.NoPumpAvailable:
                    m_lblMessage.Text = Strings.RIDToolsNoPumpAvailable;
                    break;

                case RIDToolsStatus.TooManyPumpsAvailable:
                    m_lblMessage.Text = Strings.RIDToolsTooManyPumps;
                    break;
                    	
                case RIDToolsStatus.ClusteredPumpNotSupported:
                    m_lblMessage.Text = Strings.RIDToolsClusteredPumpsNotSupported;
                    break;
                    
                    case RIDToolsStatus.UnknownPump:
                    m_lblMessage.Text = Strings.RIDToolsUnknownPumpNotSupported;
                    break;

                case RIDToolsStatus.ErrorOccured:
                    if ( null != m_activeError )
                    {
                        m_lblMessage.Text = string.Format( Strings.RIDToolsErrorOccured, m_activeError.ToString() );
                    }
                    else
                    {
                        m_lblMessage.Text = string.Format(Strings.RIDToolsErrorOccured, "");
                    }
                    m_btnPurgeCell.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// ReadyStdPump, ReadyLowFlowPump and every other status share the standard code; only
        /// ReadyHighFlowPump gets the high flow code.
        /// </summary>
        private int GetPumpOnEvent()
        {
            int eventCode = EV_PUMP_ON_STANDARD;
            if (m_currentStatus == RIDToolsStatus.ReadyHighFlowPump)
            {
                eventCode = EV_PUMP_ON_HIGH_FLOW;
            }

            return eventCode;
        }

        /// <summary>
        /// Reads the "Pump" entry of the pump's state machine and compares its code with
        /// GetPumpOnEvent. A missing entry is logged and returns false, so ProvidePumpFlow sends
        /// PUMP 1.
        /// </summary>
        private bool CheckPumpOnState ( LC1100Module pump )
        {
            bool bPumpIsOn = false;

            LCEventData stateMachineEvent = Instrument.LookupStateMachine(pump, "Pump");

            if (null != stateMachineEvent)
            {
                bPumpIsOn = GetPumpOnEvent() == stateMachineEvent.CodeNumber;
            }
            else
            {
                Test.AddLogLine("Checking pump state failed", LOG_CATEGORY.LogError);
            }

            return bPumpIsOn;
        }

        /// <summary>
        /// Returns true without any command when flow is 0.0. Otherwise it sets mode, composition,
        /// flow and solvent valve through a new RestoreModule and checks the flow with FLOW?. It
        /// starts the pump when needed and, if the pump does not report on, arms the init timeout.
        /// A flow mismatch sends the restore instructions and returns false; a rejected PUMP 1
        /// returns false without them.
        /// </summary>
        private bool ProvidePumpFlow ( LC1100Module pump, Double flow )
        {
            // Cleared first so a code left by an earlier purge cannot start the valve on this run.
            m_pendingPumpOnEvent = 0;
            
            // Exact comparison; only the 0.0 that BeginPurge passes for a cleared checkbox, or the
            // "0" list entry, matches.
            m_doNotUsePump = flow.Equals(0.0);

            if (m_doNotUsePump)
            {
                return true;
            }
           
            //set flow value to pump
            string commandSetFlow = "FLOW " + flow.ToString(System.Globalization.CultureInfo.InvariantCulture);
            
            //for detectors with attached low flow pump cool down pump we must use the µL unit
            //Mainly each interference from outside must be minimized,
            //so we use direct pump commands instead of event codes
            if (m_currentStatus == RIDToolsStatus.ReadyLowFlowPump)
            {
                // The low flow pump takes the value in the smaller unit: 0.7 becomes 700 and the
                // command "FLOW 700". The scaled value is also what CheckFlowValue compares.
                flow = flow * 1000.0;
                commandSetFlow = "FLOW " + flow.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            //stores the modified pump settings so that it can be restored when purge has finished
            m_RestorePumpModule = new RestoreModule(this.Test, pump, new string[] { "ACT:PUMP?" } );

            //disables due flow settings and stop command if any 
            m_RestorePumpModule.SendMultilineInstructionSet(
                new string[] {
                "MODE 0",
                "COMP 0,0,0",
                commandSetFlow,                    
                "SSVA 0"   //Solvent switch valve to A
            });

            // Must pass before the pump is started; the pump reply is compared with the value
            // sent.
            bool validSetting = CheckFlowValue(pump, flow);

            if (validSetting)
            {
                //check if pump is already runnning                        
                if (!CheckPumpOnState(pump))
                {
                    //switch pump on
                    Test.AddLogLine("switch pump on: PUMP 1", LOG_CATEGORY.LogMessage);
                    // Sent only when the state machine does not already show the pump on, so a
                    // running pump is left untouched.
                    LCReplyData r = Instrument.SendCommand(pump, "PUMP 1");

                    if (r.IsAcceptedCommand)
                    {
                        // self check if pump is now on
                        if (!CheckPumpOnState(pump))
                        {
                            //m_pendingPumpOnEvent stores the pump on event that has to be waited for
                            //the pump module is in Initialization mode but does not support events that show this,
                            //so a time out is necessary
                            m_pendingPumpOnEvent = GetPumpOnEvent();
                            Test.AddLogLine("Start timeout for PumpInit", LOG_CATEGORY.LogMessage);
                            // Restarts the 60-tick count at one tick per second; the tick handler
                            // calls EndPurge when it reaches zero.
                            m_initTimeoutCounter = PUMP_INIT_TIMEOUT;
                            timerPumpInitTimeout.Interval = TIMER_PUMP_INIT_INTERVAL;
                            timerPumpInitTimeout.Enabled = true;
                        }
                    }
                    else
                    {
                        Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogError);
                        validSetting = false;
                    }
                }
            }
            else
            {
                // Undoes the settings just sent, because the pump did not take the requested flow.
                m_RestorePumpModule.SendRestoreInstructions();
            }

            return validSetting;
        }

        /// <summary>
        /// Compares the parsed FLOW? reply with the requested value by exact double equality, so
        /// any difference in the returned digits fails. A rejected query also returns false.
        /// </summary>
        private bool CheckFlowValue(LC1100Module pump, double flow)
        {
            bool doubleSet = false;
            LCReplyData r = Instrument.SendCommand(pump, "FLOW?");
            if (r.IsAcceptedCommand)
            {
                Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogMessage);
                if (r.GetDoubleParam(0).Equals(flow))
                {
                    string receivedString = String.Format("'FLOW?': 'FLOW {0}' expected and received", flow.ToString());
                    Test.AddLogLine(receivedString, LOG_CATEGORY.LogMessage);
                    doubleSet = true;
                }
                else
                {
                    string receivedString = String.Format("''FLOW?': FLOW {0}' expected, but 'FLOW {1}' received", flow.ToString(), r.GetStringParam(0));
                    Test.AddLogLine(receivedString, LOG_CATEGORY.LogError);
                }
            }
            else
            {
                Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogError);
            }

            return doubleSet;
        }

        /// <summary>
        /// Reads the detector's state machine list and acts on each purge entry. EV_PURGE_ON only
        /// logs. EV_PURGE_OFF runs the whole setup: it reads time and flow, moves the recycle valve
        /// to waste, provides pump flow and switches the purge valve now or later. With neither
        /// entry present, only UpdateUI runs.
        /// </summary>
        private void BeginPurge()
        {
            List<LCEventData> eventList = Instrument.GetStateMachineList(this.ModuleUnderTest);

            foreach (LCEventData ev in eventList)
            {
                switch (ev.CodeNumber)
                {
                    case EV_PURGE_ON:       //purge is already running, no further action required
                        Test.AddLogLine("Purge already running!", LOG_CATEGORY.LogMessage);
                        break;

                    case EV_PURGE_OFF:      //no purge is running, start one
                        Test.AddLogLine("Begin Purge", LOG_CATEGORY.LogMessage);

                        //show the UI we are busy
                        m_purgeRunning = true;
                        m_btnPurgeCell.Text = Strings.RIDToolsEndPurgeButton;
                        m_lblMessage.Text = Strings.RIDToolsPurgeActive;
                        m_nextNormalText = "";

                        //read the purge time setting from the numeric up/down control
                        m_purgeTime = (Double)m_nudPurgeTime.Value;
                        Test.AddLogLine("PurgeTime: " + m_purgeTime.ToString(), LOG_CATEGORY.LogMessage);

                        //read the purge flow setting from the combobox 
                        Double purgeFlow = 0.0;
                        // A cleared checkbox leaves 0.0, which ProvidePumpFlow treats as running
                        // without the pump.
                        if ( m_cbUsePump.Checked )
                        {
                            purgeFlow = StringConvert.ToDouble(m_dupPurgeFlow.Text);
                        }
                        Test.AddLogLine("PurgeFlow: " + purgeFlow.ToString(), LOG_CATEGORY.LogMessage);

                        //value is Double.Not a Number if convertion not successful
                        if ( !Double.IsNaN( purgeFlow ) )
                        {
                            //invoke mechanism for charanges or restore recylce valve
                            m_RecycleValveRestorePos = CheckRecycleValve();
                            // Only a valve standing at recycle is switched to waste and marked for
                            // restore; a valve at waste keeps the marker unchanged.
                            if (m_RecycleValveRestorePos)
                            {
                                m_DoRecycleValveRestore = 1;
                                SwitchRecycleValve(false);
                            }

                            //check if flow setting to pump, pump on and ready for purge
                            if ( ProvidePumpFlow( m_activePump, purgeFlow ) )
                            {
                                //provide all prequirements for the purge process
                                DisablePurgeValueControls();

                                // No pending code means the pump was already on or is skipped, so
                                // the purge valve switches now. Otherwise the pump-on event calls
                                // SwitchPurgeValve, or the timeout ends the purge.
                                if (0 == m_pendingPumpOnEvent)
                                {
                                    SwitchPurgeValve();
                                }
                            }
                            else
                            {
                                //something went wrong, not ready for purge. Wrong flow setting?
                                m_purgeRunning = false;
                                m_btnPurgeCell.Text = Strings.RIDToolsPurgeButton;
                                // UpdateUI at the end of this method shows this text because
                                // m_purgeRunning is now false.
                                m_nextNormalText = Strings.RIDToolsInvalidFlowValue;
                            }
                        }
                        else
                        {
                            //something went wrong, not ready for purge. Wrong flow setting?
                            m_purgeRunning = false;
                            m_btnPurgeCell.Text = Strings.RIDToolsPurgeButton;
                            m_nextNormalText = Strings.RIDToolsInvalidFlowValue;
                        }
                        break;
                }
            }

            // While waiting for the pump, m_purgeRunning is true and m_valveWasSwitched false, so
            // UpdateUI shows the init-pump text instead of purge active.
            UpdateUI();
        }

        /// <summary>
        /// Used by a second button click and by the init timeout. It stops the timeout and clears
        /// the pending code so a late pump-on event no longer matches. It then restores the recycle
        /// valve, resets the progress bar and sends VREF 0 only after a successful switch. Last, it
        /// restores the pump unless the pump was skipped.
        /// </summary>
        private void EndPurge()
        {
            Test.AddLogLine("Purge ended by user.", LOG_CATEGORY.LogMessage);

            //show the UI for enabled valve switch - reset progress bar, reenable the valve switch settings
            EnablePurgeValueControls();
            timerPumpInitTimeout.Enabled = false;
            m_initTimeoutCounter = PUMP_INIT_TIMEOUT;
            m_pendingPumpOnEvent = 0;

            //restore recycle state
            if(m_DoRecycleValveRestore > 0)
            {
                // Also runs while the marker is still 1, i.e. before the recycle-off event
                // arrived.
                SwitchRecycleValve(m_RecycleValveRestorePos);
            }

            //show the UI for ready to purge
            m_btnPurgeCell.Text = Strings.RIDToolsPurgeButton;
            // The timeout handler sets m_nextNormalText before calling here, so its failure text
            // appears.
            m_lblMessage.Text = m_nextNormalText;
            timerPurgeProgress.Enabled = false;
            m_prgbPurgeProgress.Value = 0;

            //Switch the purge valve back just to make sure it is no longer switched
            if ( m_valveWasSwitched )
            {
                m_valveWasSwitched = false;
                LCReplyData r = Instrument.SendCommand( this.ModuleUnderTest, "VREF 0" );

                if (r.IsAcceptedCommand)
                {
                    Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogMessage);
                }
                else
                {
                    Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogError);
                }
	        }

            m_purgeRunning = false;

            //restores all modified settings for pump and valves without changing their event states
            if ( ! m_doNotUsePump)
            {
                // Uses the RestoreModule from the most recent ProvidePumpFlow call.
                m_RestorePumpModule.SendRestoreInstructions();
            }

            UpdateLastPurgeInfo();
            UpdateUI();
        }

        /// <summary>
        /// Sends VREF 1 with the purge time in minutes and starts the progress timer. Example: 5
        /// minutes give (int)(5 * 60.0) * 5 = 1500 ticks of 200 ms, about 300 s. A rejected command
        /// shows the abort text, ends the purge state and restores the pump. In that case
        /// m_valveWasSwitched stays false, so no VREF 0 follows later.
        /// </summary>
        private void SwitchPurgeValve()
        {

            Test.AddLogLine("Start Purge for " + m_purgeTime.ToString() + "min", LOG_CATEGORY.LogMessage);
            string commandVREF = "VREF 1," + m_purgeTime.ToString();
            LCReplyData r = Instrument.SendCommand( this.ModuleUnderTest, commandVREF );

            //this will result in success even if the valve is already switched
            if ( r.IsAcceptedCommand )
            {
                Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogMessage);
	            
                //so we are waiting for an event if we want to know that we can stop
                //by that we use a timer shown as progress bar that times out
                timerPurgeProgress.Interval = 200; //5 ticks per sec, will smooth the progress bar
                timerPurgeProgress.Enabled = true;
                m_prgbPurgeProgress.Maximum = (int)(m_purgeTime * 60.0) * 5; //elapsed time in sec * the ticks
                m_valveWasSwitched = true; //just to make sure we have to reset it after all
            }
            else
            {
                Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogError);

                m_btnPurgeCell.Text = Strings.RIDToolsPurgeButton;
                m_nextNormalText = Strings.RIDToolsPurgeAbortedVREF;
                m_lblMessage.Text = m_nextNormalText;
	            
	            // Guards against a second restore, so pump settings are sent back only once per
	            // purge.
	            if (m_purgeRunning)
	            {
		            m_purgeRunning = false;
	            
		            // restores all modified settings for pump and valves without changing their event states
		            if ( ! m_doNotUsePump )
		            {
			            m_RestorePumpModule.SendRestoreInstructions();
		            }
	            }

	            UpdateLastPurgeInfo();
	            UpdateUI();
            }

            // Cleared on both paths, so the time must be read again from the control before the
            // next VREF.
            m_purgeTime = 0.0;
        }

        /// <summary>
        /// Maps the ACT:DIOD? reading to a pixel offset: reading * 100 + 99, truncated, plus the
        /// red bar's left edge. Example: -0.25 gives -25 + 99 = 74 pixels right of that edge. A
        /// rejected reply leaves the slider and text as they were, without a log entry.
        /// </summary>
        private void UpdateOpticalBalanceSlider()
        {
            LCReplyData r = Instrument.SendCommand(this.ModuleUnderTest, "ACT:DIOD?");

            if (r.IsAcceptedCommand)
            {
                double value = (r.GetDoubleParam(0) * 100 + 99);
                int intValue = (int)value;
                intValue = intValue + m_SliderBackRed.Location.X;
                m_OpticalBalanceSlider.Location = new System.Drawing.Point(intValue, m_OpticalBalanceSlider.Location.Y);
                m_ActDiodValue.Text = StringConvert.ToUserReadableString(r.GetStringParam(0), "0.000");
            }
        }

        #endregion

        #region private events

        /// <summary>
        /// m_purgeRunning is already true while waiting for the pump, so a click in that phase
        /// calls EndPurge.
        /// </summary>
        private void btnPurgeReferenceCell_Click(object sender, EventArgs e)
		{
			if(!m_purgeRunning)
			{
				BeginPurge();
			}
			else
			{
				EndPurge();
			}
		}

		/// <summary>
		/// An "EE" event stores the error and sets ErrorOccured, and UpdateUI then disables the
		/// purge button; it runs no purge cleanup. Every other event is logged and dispatched by
		/// code number.
		/// </summary>
		private void RIDToolsUI_DeviceEventModuleOther(object sender, ref LCEventData e)
		{
            if ( e.EventType == "EE" )
            {
                //error event
                Test.AddLogLine(e.ToString(), LOG_CATEGORY.LogError);
                m_activeError = e;
                m_currentStatus = RIDToolsStatus.ErrorOccured;
                UpdateUI();
            }
            else
            {
                //standard event, analyse status
                Test.AddLogLine(e.ToString(), LOG_CATEGORY.LogMessage);
	            
                switch(e.CodeNumber)
                {
                    case EV_PURGE_ON:
                        // A purge started outside this control only changes the labels;
                        // m_purgeRunning stays as it was.
                        m_btnPurgeCell.Text = Strings.RIDToolsEndPurgeButton;
                        m_lblMessage.Text = Strings.RIDToolsPurgeActive;
                        break;

                    case EV_PURGE_OFF:
                        //enable the UI after purge is finished
                        m_btnPurgeCell.Text = Strings.RIDToolsPurgeButton;
                        // UpdateUI at the end of this case overwrites this for Ready states with
                        // m_nextNormalText.
                        m_lblMessage.Text = "";
                        timerPurgeProgress.Enabled = false;
                        m_prgbPurgeProgress.Value = 0;

                        // Cleanup runs only for a purge this control started and has not yet ended
                        // through EndPurge.
                        if (m_purgeRunning)
                        {
                            //invoke mechanism for recycle valve restore
                            EnablePurgeValueControls();
                            if(m_DoRecycleValveRestore > 0)
                            {
                                SwitchRecycleValve(m_RecycleValveRestorePos);
                            }

                            LCReplyData r;
                            // Its reply is logged as a message whether or not the command was
                            // accepted.
                            r = Instrument.SendCommand( this.ModuleUnderTest, "ZOUT" );
                            Test.AddLogLine(r.ToString(), LOG_CATEGORY.LogMessage);

                            Test.AddLogLine("Purge finished", LOG_CATEGORY.LogMessage);

                            m_purgeRunning = false;

                            //restores all modified settings for pump and valves without changing their event states
                            if (!m_doNotUsePump)
                            {
                                m_RestorePumpModule.SendRestoreInstructions();
                            }
                            // Cleared here so a later EndPurge sends no VREF 0 for a purge the
                            // device already ended.
                            m_valveWasSwitched = false;
                        }

                        UpdateLastPurgeInfo();
                        UpdateUI();
                        break;

                    case EV_RECYCLE_ON:
                        m_radioRecycleValveRecycle.Checked = true;
                        break;

                    case EV_RECYCLE_OFF:
                        m_radioRecycleValveWaste.Checked = true;
                        break;

                    case EV_PUMP_ON_STANDARD:
                    case EV_PUMP_ON_HIGH_FLOW:
                        // Pending is zero when nothing is awaited, so pump-on events from other
                        // causes never match and never switch the valve.
                        if ( m_pendingPumpOnEvent == e.CodeNumber )
                        {
                            //stop timeout for pump init
                            Test.AddLogLine("Stop timeout for PumpInit", LOG_CATEGORY.LogMessage);
                            timerPumpInitTimeout.Enabled = false;
                            m_initTimeoutCounter = PUMP_INIT_TIMEOUT;
                            SwitchPurgeValve();
                            m_pendingPumpOnEvent = 0;
                        }
                        break;

                    case 2602:
                        break;

                    case 2603:
                        break;

                    default:
                        break;
                }
            }
		}

		/// <summary>
		/// CheckedChanged fires when the Off radio is checked and when it is unchecked, i.e. when
		/// radioButton2 is chosen; the timer runs only while Off is unchecked. The immediate update
		/// shows the slider without waiting for the first tick.
		/// </summary>
		private void radioOpticalBalanceOff_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton r = sender as RadioButton;
			
			if(r != null)
			{				
                timerOpticalBalance.Interval = TIMER_OPTICAL_BALANCE_INTERVAL;
				timerOpticalBalance.Enabled = !r.Checked;
			}

			if(timerOpticalBalance.Enabled)
			{
				m_OpticalBalanceSlider.Visible = true;
                UpdateOpticalBalanceSlider();
                Test.AddLogLine("Optical Balance On", LOG_CATEGORY.LogMessage);
			}
			else
			{
				m_ActDiodValue.Text = "";
                m_OpticalBalanceSlider.Visible = false;
                Test.AddLogLine("Optical Balance Off", LOG_CATEGORY.LogMessage);
			}
		}

		private void timerOpticalBalance_Tick(object sender, EventArgs e)
		{
            UpdateOpticalBalanceSlider();
		}

		private void timerPurgeProgress_Tick(object sender, EventArgs e)
		{
			// Increments once per tick up to Maximum; the purge-off event or
			// EndPurge stops the timer and sets the value back to 0.
			if (m_prgbPurgeProgress.Value < m_prgbPurgeProgress.Maximum)
				++m_prgbPurgeProgress.Value;
        }

        /// <summary>
        /// Each tick takes one off the counter. At zero it sets the failure text first, because
        /// EndPurge copies m_nextNormalText to the message label. EndPurge also stops this timer
        /// and resets the counter.
        /// </summary>
        private void timerPumpInitTimeout_Tick(object sender, EventArgs e)
        {
            --m_initTimeoutCounter;
            if (0 == m_initTimeoutCounter)
            {
                m_nextNormalText = Strings.RIDToolsPumpInitFailed;
                Test.AddLogLine("Timeout for PumpInit", LOG_CATEGORY.LogMessage);
                EndPurge();
            }
        }

        /// <summary>
        /// Rebuilds the flow list when checked and blanks it when cleared.
        /// </summary>
        private void cbUsePump_CheckedChanged(object sender, EventArgs e)
        {
            if (m_cbUsePump.Checked)
            {
                InitPumpSettings();
            }
            else
            {
                DeInitPumpSettings();
            }
        }

        /// <summary>
        /// Wired only to the waste radio, but it fires on check and uncheck, so it handles both
        /// directions: checked sends waste, unchecked sends recycle. A marker of 1 means the change
        /// came from BeginPurge's switch and becomes 2. Any other change sets 0 and cancels the
        /// restore.
        /// </summary>
        private void radioRecycleValvePosWaste_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton r = sender as RadioButton;

            if (r != null)
            {
                SwitchRecycleValve(!r.Checked);

                if(m_DoRecycleValveRestore == 1)
                {
                    //execute the restore test shutdown
                    m_DoRecycleValveRestore = 2;
                }
                else
                {
                    //this COULD be a manual switch by user, so don't do any restore operation at all
                    m_DoRecycleValveRestore = 0;
                }

                Test.AddLogLine("Recycle Valve Switch", LOG_CATEGORY.LogMessage);
            }
        }

        #endregion events

        #region ILdtVisualStyleSupport Members

        /// <summary>
        /// this.Controls holds only the direct children, the three group boxes added in
        /// InitializeComponent, so the checks here are run against those. The four color labels
        /// keep their colors through the BackColorChanged handlers below.
        /// </summary>
        void ILdtVisualStyleSupport.ApplyVisualStyle(LdtVisualStyle visualStyle)
		{
			if(visualStyle == null) return;
			foreach(Control c in this.Controls)
			{
				if(c != label3 && c != label2 && c != m_SliderBackRed 
					&& c != m_OpticalBalanceSlider) 
					visualStyle.ApplyVisualStyle(c);
            }
		}

		#endregion

		/// <summary>
		/// Unsubscribes before setting the color, so the assignment does not reenter this handler,
		/// then subscribes again. Any BackColor change snaps back to Lime.
		/// </summary>
		private void label3_BackColorChanged(object sender, EventArgs e)
		{
			label3.BackColorChanged -= new EventHandler(label3_BackColorChanged);
			label3.BackColor = Color.Lime; // reset to original value
			label3.BackColorChanged += new EventHandler(label3_BackColorChanged);
		}

		/// <summary>
		/// Same pattern as label3, holding Yellow.
		/// </summary>
		private void label2_BackColorChanged(object sender, EventArgs e)
		{
			label2.BackColorChanged -= new EventHandler(label2_BackColorChanged);
			label2.BackColor = Color.Yellow; // reset to original value
			label2.BackColorChanged += new EventHandler(label2_BackColorChanged);
		}

		/// <summary>
		/// Same pattern, holding Red for the scale bar that UpdateOpticalBalanceSlider measures
		/// from.
		/// </summary>
		private void m_SliderBackRed_BackColorChanged(object sender, EventArgs e)
		{
			m_SliderBackRed.BackColorChanged -= new EventHandler(m_SliderBackRed_BackColorChanged);
			m_SliderBackRed.BackColor = Color.Red; // reset to original value
			m_SliderBackRed.BackColorChanged += new EventHandler(m_SliderBackRed_BackColorChanged);
		}
		
		/// <summary>
		/// Same pattern, holding Black for the moving marker.
		/// </summary>
		private void m_OpticalBalanceSlider_BackColorChanged(object sender, EventArgs e)
		{
			m_OpticalBalanceSlider.BackColorChanged -= new EventHandler(m_OpticalBalanceSlider_BackColorChanged);
			m_OpticalBalanceSlider.BackColor = Color.Black; // reset to original value
			m_OpticalBalanceSlider.BackColorChanged += new EventHandler(m_OpticalBalanceSlider_BackColorChanged);
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds the three timers created with it in InitializeComponent, so they
            // are disposed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Checked values for the Off radio, the waste radio and the use-pump checkbox are set
        /// before their handlers are attached, so no handler runs during construction. The three
        /// timers are created through components so Dispose releases them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RIDToolsUI));
            this.m_btnPurgeCell = new System.Windows.Forms.Button();
            this.m_lblMessage = new System.Windows.Forms.Label();
            this.m_SliderBackRed = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.opticalBalanceGroup = new System.Windows.Forms.GroupBox();
            this.m_ActDiodValue = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_OpticalBalanceSlider = new System.Windows.Forms.Label();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.m_radioOpticalBalanceOff = new System.Windows.Forms.RadioButton();
            this.referenceCellGroup = new System.Windows.Forms.GroupBox();
            this.m_grpPump = new System.Windows.Forms.GroupBox();
            this.m_cbUsePump = new System.Windows.Forms.CheckBox();
            this.m_dupPurgeFlow = new System.Windows.Forms.DomainUpDown();
            this.m_lblPurgeChannel = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.m_nudPurgeTime = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.m_lastPurgeTime = new System.Windows.Forms.Label();
            this.m_prgbPurgeProgress = new System.Windows.Forms.ProgressBar();
            this.timerOpticalBalance = new System.Windows.Forms.Timer(this.components);
            this.timerPurgeProgress = new System.Windows.Forms.Timer(this.components);
            this.timerPumpInitTimeout = new System.Windows.Forms.Timer(this.components);
            this.recycleGroup = new System.Windows.Forms.GroupBox();
            this.m_radioRecycleValveRecycle = new System.Windows.Forms.RadioButton();
            this.m_radioRecycleValveWaste = new System.Windows.Forms.RadioButton();
            this.opticalBalanceGroup.SuspendLayout();
            this.referenceCellGroup.SuspendLayout();
            this.m_grpPump.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudPurgeTime)).BeginInit();
            this.recycleGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnPurgeCell
            // 
            resources.ApplyResources(this.m_btnPurgeCell, "m_btnPurgeCell");
            this.m_btnPurgeCell.Name = "m_btnPurgeCell";
            this.m_btnPurgeCell.UseVisualStyleBackColor = true;
            this.m_btnPurgeCell.Click += new System.EventHandler(this.btnPurgeReferenceCell_Click);
            // 
            // m_lblMessage
            // 
            resources.ApplyResources(this.m_lblMessage, "m_lblMessage");
            this.m_lblMessage.Name = "m_lblMessage";
            // 
            // m_SliderBackRed
            // 
            this.m_SliderBackRed.BackColor = System.Drawing.Color.Red;
            this.m_SliderBackRed.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.m_SliderBackRed, "m_SliderBackRed");
            this.m_SliderBackRed.Name = "m_SliderBackRed";
            this.m_SliderBackRed.BackColorChanged += new System.EventHandler(this.m_SliderBackRed_BackColorChanged);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Yellow;
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.label2.BackColorChanged += new System.EventHandler(this.label2_BackColorChanged);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Lime;
            this.label3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.label3.BackColorChanged += new System.EventHandler(this.label3_BackColorChanged);
            // 
            // opticalBalanceGroup
            // 
            this.opticalBalanceGroup.Controls.Add(this.m_ActDiodValue);
            this.opticalBalanceGroup.Controls.Add(this.label6);
            this.opticalBalanceGroup.Controls.Add(this.label5);
            this.opticalBalanceGroup.Controls.Add(this.label4);
            this.opticalBalanceGroup.Controls.Add(this.label1);
            this.opticalBalanceGroup.Controls.Add(this.m_OpticalBalanceSlider);
            this.opticalBalanceGroup.Controls.Add(this.radioButton2);
            this.opticalBalanceGroup.Controls.Add(this.m_radioOpticalBalanceOff);
            this.opticalBalanceGroup.Controls.Add(this.label3);
            this.opticalBalanceGroup.Controls.Add(this.label2);
            this.opticalBalanceGroup.Controls.Add(this.m_SliderBackRed);
            resources.ApplyResources(this.opticalBalanceGroup, "opticalBalanceGroup");
            this.opticalBalanceGroup.Name = "opticalBalanceGroup";
            this.opticalBalanceGroup.TabStop = false;
            // 
            // m_ActDiodValue
            // 
            this.m_ActDiodValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.m_ActDiodValue, "m_ActDiodValue");
            this.m_ActDiodValue.Name = "m_ActDiodValue";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_OpticalBalanceSlider
            // 
            this.m_OpticalBalanceSlider.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_OpticalBalanceSlider, "m_OpticalBalanceSlider");
            this.m_OpticalBalanceSlider.Name = "m_OpticalBalanceSlider";
            this.m_OpticalBalanceSlider.BackColorChanged += new System.EventHandler(this.m_OpticalBalanceSlider_BackColorChanged);
            // 
            // radioButton2
            // 
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // m_radioOpticalBalanceOff
            // 
            resources.ApplyResources(this.m_radioOpticalBalanceOff, "m_radioOpticalBalanceOff");
            this.m_radioOpticalBalanceOff.Checked = true;
            this.m_radioOpticalBalanceOff.Name = "m_radioOpticalBalanceOff";
            this.m_radioOpticalBalanceOff.TabStop = true;
            this.m_radioOpticalBalanceOff.UseVisualStyleBackColor = true;
            this.m_radioOpticalBalanceOff.CheckedChanged += new System.EventHandler(this.radioOpticalBalanceOff_CheckedChanged);
            // 
            // referenceCellGroup
            // 
            this.referenceCellGroup.Controls.Add(this.m_grpPump);
            this.referenceCellGroup.Controls.Add(this.m_nudPurgeTime);
            this.referenceCellGroup.Controls.Add(this.label7);
            this.referenceCellGroup.Controls.Add(this.m_lastPurgeTime);
            this.referenceCellGroup.Controls.Add(this.m_prgbPurgeProgress);
            this.referenceCellGroup.Controls.Add(this.m_lblMessage);
            this.referenceCellGroup.Controls.Add(this.m_btnPurgeCell);
            resources.ApplyResources(this.referenceCellGroup, "referenceCellGroup");
            this.referenceCellGroup.Name = "referenceCellGroup";
            this.referenceCellGroup.TabStop = false;
            // 
            // m_grpPump
            // 
            this.m_grpPump.Controls.Add(this.m_cbUsePump);
            this.m_grpPump.Controls.Add(this.m_dupPurgeFlow);
            this.m_grpPump.Controls.Add(this.m_lblPurgeChannel);
            this.m_grpPump.Controls.Add(this.label9);
            this.m_grpPump.Controls.Add(this.label8);
            resources.ApplyResources(this.m_grpPump, "m_grpPump");
            this.m_grpPump.Name = "m_grpPump";
            this.m_grpPump.TabStop = false;
            // 
            // m_cbUsePump
            // 
            resources.ApplyResources(this.m_cbUsePump, "m_cbUsePump");
            this.m_cbUsePump.Checked = true;
            this.m_cbUsePump.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbUsePump.Name = "m_cbUsePump";
            this.m_cbUsePump.UseVisualStyleBackColor = true;
            this.m_cbUsePump.CheckedChanged += new System.EventHandler(this.cbUsePump_CheckedChanged);
            // 
            // m_dupPurgeFlow
            // 
            resources.ApplyResources(this.m_dupPurgeFlow, "m_dupPurgeFlow");
            this.m_dupPurgeFlow.Name = "m_dupPurgeFlow";
            this.m_dupPurgeFlow.ReadOnly = true;
            // 
            // m_lblPurgeChannel
            // 
            this.m_lblPurgeChannel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.m_lblPurgeChannel, "m_lblPurgeChannel");
            this.m_lblPurgeChannel.Name = "m_lblPurgeChannel";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // m_nudPurgeTime
            // 
            resources.ApplyResources(this.m_nudPurgeTime, "m_nudPurgeTime");
            this.m_nudPurgeTime.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.m_nudPurgeTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudPurgeTime.Name = "m_nudPurgeTime";
            this.m_nudPurgeTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_lastPurgeTime
            // 
            resources.ApplyResources(this.m_lastPurgeTime, "m_lastPurgeTime");
            this.m_lastPurgeTime.Name = "m_lastPurgeTime";
            // 
            // m_prgbPurgeProgress
            // 
            resources.ApplyResources(this.m_prgbPurgeProgress, "m_prgbPurgeProgress");
            this.m_prgbPurgeProgress.Maximum = 120;
            this.m_prgbPurgeProgress.Name = "m_prgbPurgeProgress";
            // 
            // timerOpticalBalance
            // 
            this.timerOpticalBalance.Tick += new System.EventHandler(this.timerOpticalBalance_Tick);
            // 
            // timerPurgeProgress
            // 
            this.timerPurgeProgress.Interval = 1000;
            this.timerPurgeProgress.Tick += new System.EventHandler(this.timerPurgeProgress_Tick);
            // 
            // timerPumpInitTimeout
            // 
            this.timerPumpInitTimeout.Interval = 1000;
            this.timerPumpInitTimeout.Tick += new System.EventHandler(this.timerPumpInitTimeout_Tick);
            // 
            // recycleGroup
            // 
            this.recycleGroup.Controls.Add(this.m_radioRecycleValveRecycle);
            this.recycleGroup.Controls.Add(this.m_radioRecycleValveWaste);
            resources.ApplyResources(this.recycleGroup, "recycleGroup");
            this.recycleGroup.Name = "recycleGroup";
            this.recycleGroup.TabStop = false;
            // 
            // m_radioRecycleValveRecycle
            // 
            resources.ApplyResources(this.m_radioRecycleValveRecycle, "m_radioRecycleValveRecycle");
            this.m_radioRecycleValveRecycle.Name = "m_radioRecycleValveRecycle";
            this.m_radioRecycleValveRecycle.UseVisualStyleBackColor = true;
            // 
            // m_radioRecycleValveWaste
            // 
            resources.ApplyResources(this.m_radioRecycleValveWaste, "m_radioRecycleValveWaste");
            this.m_radioRecycleValveWaste.Checked = true;
            this.m_radioRecycleValveWaste.Name = "m_radioRecycleValveWaste";
            this.m_radioRecycleValveWaste.TabStop = true;
            this.m_radioRecycleValveWaste.UseVisualStyleBackColor = true;
            this.m_radioRecycleValveWaste.CheckedChanged += new System.EventHandler(this.radioRecycleValvePosWaste_CheckedChanged);
            // 
            // RIDToolsUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.recycleGroup);
            this.Controls.Add(this.referenceCellGroup);
            this.Controls.Add(this.opticalBalanceGroup);
            this.Name = "RIDToolsUI";
            this.DeviceEventModuleOther += new Agilent.LabDeviceToolkit.LC.DeviceEventHandler(this.RIDToolsUI_DeviceEventModuleOther);
            this.opticalBalanceGroup.ResumeLayout(false);
            this.opticalBalanceGroup.PerformLayout();
            this.referenceCellGroup.ResumeLayout(false);
            this.referenceCellGroup.PerformLayout();
            this.m_grpPump.ResumeLayout(false);
            this.m_grpPump.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudPurgeTime)).EndInit();
            this.recycleGroup.ResumeLayout(false);
            this.recycleGroup.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
	}

	#endregion
}
