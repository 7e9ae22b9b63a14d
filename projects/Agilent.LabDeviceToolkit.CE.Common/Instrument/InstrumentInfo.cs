using System;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.Windows.Forms;
using static Agilent.LabDeviceToolkit.LC.LCBase;

namespace Agilent.LabDeviceToolkit.CE.Common.Instrument
{
    /// <summary>
    /// The CE instrument as the screens and actions see it: the CE module and its detector on the
    /// test's instrument, their occupation by this controller, the ready and pressure control
    /// state that the actions change, the commands sent to the modules and the events they
    /// report (the base of every action).
    /// </summary>
    public class InstrumentInfo : IInstrumentInfo, IDisposable
    {
        /// <summary>The lock bit this program sets (OCPY) on the modules it works with.</summary>
        private const int OccupyBit = 1;

        #region shared state
        /// <summary>Set by ForceReady: the CE module was forced ready and is to be restored.</summary>
        public static bool m_NeedToRestoreReadyState;
        public static bool m_NeedToRestoreCASSETTETEMPERATUREENABLEANALYSIS;
        public static byte m_ValueToRestoreCASSETTETEMPERATUREENABLEANALYSIS;

        public static bool NeedToRestoreReadyState
        {
            get { return m_NeedToRestoreReadyState; }
        }

        /// <summary>The pressure control as this program last switched it.</summary>
        public static PressureControlState PressureControl { get; private set; } = PressureControlState.On;
        #endregion

        #region fields
        protected InstrumentControl m_Instrument;
        protected LCBase m_Test;
        protected LC1100Module m_CEModule;
        protected LC1100Module m_DetectorModule;
        protected InstrumentModule m_RequiredModules = InstrumentModule.CE | InstrumentModule.DAD;
        protected OccupyState m_OccupiedState = OccupyState.Free;

        /// <summary>The events an action waits for, and what it saw (TrackEvent).</summary>
        protected int[] m_WaitingForEventIds = new int[0];
        protected bool m_EventObserved;
        protected int m_ObservedEventId;
        protected string m_ObservedEventType = string.Empty;
        protected DateTime m_EventObservedTime = DateTime.MinValue;
        protected bool m_ConnectionLost;
        #endregion

        public event EventHandler<ComponentDataEventArgs> OnEvent;
        public event ActOnOccupiedChange OccupiedStateChanged;

        #region properties
        public InstrumentControl Instrument
        {
            get { return m_Instrument; }
            set
            {
                if (m_Instrument == value)
                    return;
                Unsubscribe();
                m_Instrument = value;
                if (m_Instrument != null)
                {
                    m_Instrument.OnEvent += Instrument_OnEvent;
                    m_Instrument.OnProtocolEvent += Instrument_OnProtocolEvent;
                }
            }
        }

        public LCBase Test
        {
            get { return m_Test; }
            set { m_Test = value; }
        }

        public LC1100Module CEModule
        {
            get { return m_CEModule; }
            set { m_CEModule = value; }
        }

        public LC1100Module DetectorModule
        {
            get { return m_DetectorModule; }
            set { m_DetectorModule = value; }
        }

        public OccupyState OccupiedState
        {
            get { return m_OccupiedState; }
        }

        public InstrumentModule RequiredModules
        {
            get { return m_RequiredModules; }
            set { m_RequiredModules = value; }
        }
        #endregion

        #region status
        public LC1100Module GetModule(InstrumentModule module)
        {
            switch (module)
            {
                case InstrumentModule.CE: return m_CEModule;
                case InstrumentModule.DAD: return m_DetectorModule;
                default: return null;
            }
        }

        /// <summary>The instrument, the test and every required module are known.</summary>
        public virtual bool IsInitialized()
        {
            if (m_Instrument == null || m_Test == null)
                return false;
            if ((m_RequiredModules & InstrumentModule.CE) == InstrumentModule.CE && m_CEModule == null)
                return false;
            if ((m_RequiredModules & InstrumentModule.DAD) == InstrumentModule.DAD && m_DetectorModule == null)
                return false;
            return true;
        }

        /// <summary>Whether an action can start now; the base needs the modules and the connection.</summary>
        public virtual bool IsReadyToRun(out string localizedMessage)
        {
            return IsReadyToStart(out localizedMessage);
        }

        // The vial checks start from this one, not from IsReadyToRun, which vial actions (MoveTray,
        // VialAction, MoveLifter) override to call the vial checks: that recursion overflowed the stack.
        private bool IsReadyToStart(out string localizedMessage)
        {
            localizedMessage = string.Empty;
            if (!IsInitialized())
            {
                localizedMessage = Resources.Error_ActionNotInitialized;
                return false;
            }
            if (m_ConnectionLost)
            {
                localizedMessage = Resources.Error_ConnectionLost;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The vial handler is ready (its state machine reports 15091) and, if asked, the tray
        /// door is closed.
        /// </summary>
        public virtual bool IsReadyToRunVialHandler(bool checkTrayDoor, out string localizedMessage)
        {
            if (!IsReadyToStart(out localizedMessage))
                return false;
            LCEventData handler = m_Instrument.LookupStateMachine(m_CEModule, "VialHandler");
            if (handler == null || handler.CodeNumber != (int)VialHandlerState.Ready)
            {
                localizedMessage = handler == null ? Resources.ModuleState_NotReady : GetErrorMessageFromEvent(handler);
                if (string.IsNullOrEmpty(localizedMessage))
                    localizedMessage = Resources.ModuleState_NotReady;
                return false;
            }
            if (checkTrayDoor)
            {
                LCEventData door = m_Instrument.LookupStateMachine(m_CEModule, "TrayDoor");
                if (door != null && door.CodeNumber == (int)TrayDoorState.Open)
                {
                    localizedMessage = Resources.AlignmentStart_DoorIsOpen;
                    return false;
                }
            }
            return true;
        }

        /// <summary>The vial is a tray vial (1..50) that stands in the tray or on a lifter (TRAY:GETVIALSTATE?).</summary>
        public virtual bool IsReadyToRunVial(int vial, out string localizedMessage)
        {
            if (!IsReadyToStart(out localizedMessage))
                return false;
            if (vial < 1 || vial > 50)
            {
                localizedMessage = string.Format(CultureInfo.CurrentCulture, Resources.Vial_OutOfRange, vial);
                return false;
            }
            int state;
            string reply = SendCommandWithReplyParam(m_CEModule, string.Format(CultureInfo.InvariantCulture, "TRAY:GETVIALSTATE? {0}", vial), 1, false);
            if (!int.TryParse(reply, out state) || !IsVialStateValid(state))
            {
                localizedMessage = string.Format(CultureInfo.CurrentCulture, Resources.Vial_Unknown, vial);
                return false;
            }
            return true;
        }

        /// <summary>A vial state the tray reports for a known vial place (tray or a lifter).</summary>
        public static bool IsVialStateValid(int vialState)
        {
            return vialState >= (int)VialState.Tray && vialState < (int)VialState.Unknown;
        }

        public static bool IsVialStateLifter(int state)
        {
            return (int)VialState.Inlet == state || (int)VialState.Outlet == state || (int)VialState.Replenish == state;
        }

        /// <summary>A duration as the messages show it, e.g. "1:05 min".</summary>
        public static string DurationString(TimeSpan duration)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0}:{1:00} min", (int)duration.TotalMinutes, duration.Seconds);
        }

        /// <summary>The protocol event tells that the connection to the instrument is lost.</summary>
        public static bool IsConnectionLost(ComponentDataEventArgs e)
        {
            LCProtocolData data = e == null ? null : e.Data as LCProtocolData;
            return data != null && (data.EventType == LCProtocolData.ProtocolEventType.ErrorDisconnect ||
                                    data.EventType == LCProtocolData.ProtocolEventType.ProtocolErrorSocketFailed);
        }
        #endregion

        #region occupation
        /// <summary>
        /// Reads who holds the module (AOCP? all controllers, OCPY? this one); with setOccupy a
        /// module that no other controller holds is taken (OCPY). Tells the listeners.
        /// </summary>
        public OccupyState CheckAndSetOccupy(LC1100Module module, bool setOccupy)
        {
            if (module == null || m_Instrument == null)
                return m_OccupiedState;
            OccupyState state = OccupyState.Error;
            LCReplyData all = m_Instrument.SendCommand(module, "AOCP?");
            if (all.IsAcceptedCommand)
            {
                if (all.Reply.Trim() == "0")
                    state = OccupyState.Free;
                else
                {
                    LCReplyData own = m_Instrument.SendCommand(module, "OCPY?");
                    if (own.IsAcceptedCommand)
                        state = own.Reply.Trim() == "0" ? OccupyState.OccupiedByOther : OccupyState.OccupiedByThis;
                }
            }
            if (setOccupy && state == OccupyState.Free && m_Instrument.SendCommand(module, "OCPY " + OccupyBit.ToString(CultureInfo.InvariantCulture)).IsAcceptedCommand)
                state = OccupyState.OccupiedByThis;
            m_OccupiedState = state;
            OccupiedStateChanged?.Invoke(this, state, setOccupy);
            return state;
        }

        /// <summary>Gives the modules this program holds free again (RLSE).</summary>
        public void ReleaseOccupiedState(bool notify)
        {
            if (m_Instrument != null)
            {
                foreach (LC1100Module module in new[] { m_CEModule, m_DetectorModule })
                {
                    if (module != null)
                        m_Instrument.SendCommand(module, "RLSE " + OccupyBit.ToString(CultureInfo.InvariantCulture));
                }
            }
            m_OccupiedState = OccupyState.Free;
            if (notify)
                OccupiedStateChanged?.Invoke(this, m_OccupiedState, false);
        }
        #endregion

        #region ready state and pressure
        /// <summary>
        /// Undoes a forced ready state (ForceReady): the analysis temperature flag gets its old
        /// value back and the CE module leaves the forced state. With force the flags are
        /// cleared even when no command could be sent.
        /// </summary>
        public void RestoreReadyState(bool force)
        {
            if (!m_NeedToRestoreReadyState)
                return;
            bool sent = false;
            if (m_CEModule != null && m_Instrument != null)
            {
                if (m_NeedToRestoreCASSETTETEMPERATUREENABLEANALYSIS)
                    SendCommand(m_CEModule, "CASSETTETEMPERATUREENABLEANALYSIS " + m_ValueToRestoreCASSETTETEMPERATUREENABLEANALYSIS.ToString(CultureInfo.InvariantCulture), false);
                sent = SendCommand(m_CEModule, "PRSC 1", false);
            }
            if (sent || force)
            {
                m_NeedToRestoreReadyState = false;
                m_NeedToRestoreCASSETTETEMPERATUREENABLEANALYSIS = false;
            }
        }

        public void SwitchPressureControlOn()
        {
            if (SendCommandCE("PRSC 1"))
                PressureControl = PressureControlState.On;
        }

        public void SwitchPressureControlOff()
        {
            if (SendCommandCE("PRSC 0"))
                PressureControl = PressureControlState.Off;
        }
        #endregion

        #region commands
        /// <summary>Sends a command to a module (taking it first if asked); true if the module accepted it.</summary>
        public virtual bool SendCommand(LC1100Module module, string command, bool setOccupy)
        {
            LCReplyData reply = Send(module, command, setOccupy);
            return reply != null && reply.IsAcceptedCommand;
        }

        public bool SendCommandCE(string command)
        {
            return SendCommand(m_CEModule, command, true);
        }

        /// <summary>
        /// Sends a query and returns the reply's parameter at the index (comma separated, quotes
        /// removed); empty if the module refused it.
        /// </summary>
        public virtual string SendCommandWithReplyParam(LC1100Module module, string command, int paramIndex, bool setOccupy)
        {
            LCReplyData reply = Send(module, command, setOccupy);
            if (reply == null || !reply.IsAcceptedCommand || reply.Reply == null)
                return string.Empty;
            string[] parameters = reply.Reply.Split(',');
            return paramIndex < parameters.Length ? parameters[paramIndex].Trim().Trim('"') : string.Empty;
        }

        public string SendCommandWithReplyParamCE(string command, int paramIndex)
        {
            return SendCommandWithReplyParam(m_CEModule, command, paramIndex, true);
        }

        private LCReplyData Send(LC1100Module module, string command, bool setOccupy)
        {
            if (module == null || m_Instrument == null)
                return null;
            if (setOccupy && m_OccupiedState != OccupyState.OccupiedByThis)
                CheckAndSetOccupy(module, true);
            LCReplyData reply = m_Instrument.SendCommand(module, command);
            if (reply != null && !reply.IsAcceptedCommand && m_Test != null)
                m_Test.AddLogLine(command + ": " + reply.CodeDescriptionLocalized, Xml.LOG_CATEGORY.LogWarning);
            return reply;
        }

        public virtual DialogResult ShowLDTMessageBox(string message, UIMessageDialog.Icons icons, UIMessageDialog.Buttons buttons)
        {
            if (m_Test != null)
                return m_Test.ShowMessageBox(message, icons, buttons);
            return MessageBox.Show(message);
        }
        #endregion

        #region events
        /// <summary>The localized description of an error or state event.</summary>
        public string GetErrorMessageFromEvent(LCEventData eventData)
        {
            if (eventData == null)
                return string.Empty;
            if (!string.IsNullOrEmpty(eventData.CodeDescriptionLocalized))
                return eventData.CodeDescriptionLocalized;
            if (m_Instrument != null)
                return m_Instrument.LookupDescription(IxteVexDevDrv.LookupTypes.Events, eventData.Code, eventData.Param);
            return eventData.CodeDescription ?? string.Empty;
        }

        /// <summary>Notes an event that an action waits for (m_WaitingForEventIds).</summary>
        public void TrackEvent(LCEventData eventData)
        {
            if (eventData != null && m_WaitingForEventIds != null && Array.IndexOf(m_WaitingForEventIds, eventData.CodeNumber) >= 0)
            {
                m_ObservedEventId = eventData.CodeNumber;
                m_ObservedEventType = eventData.EventType;
                m_EventObservedTime = DateTime.Now;
                m_EventObserved = true;
            }
        }

        /// <summary>An event of the CE module or its detector.</summary>
        public virtual void OnInstrumentEvent(object sender, ComponentDataEventArgs e)
        {
            TrackEvent(e.Data as LCEventData);
        }

        public virtual void OnInstrumentProtocolEvent(object sender, ComponentDataEventArgs e)
        {
            m_ConnectionLost = IsConnectionLost(e);
        }

        private void Instrument_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData eventData = e.Data as LCEventData;
            if (eventData == null || !(IsModule(eventData, m_CEModule) || IsModule(eventData, m_DetectorModule)))
                return;
            OnInstrumentEvent(sender, e);
            OnEvent?.Invoke(sender, e);
        }

        private void Instrument_OnProtocolEvent(object sender, ComponentDataEventArgs e)
        {
            OnInstrumentProtocolEvent(sender, e);
        }

        private static bool IsModule(LCEventData eventData, LC1100Module module)
        {
            return module != null && eventData.ModuleType == module.ModuleType && eventData.ModuleSerial == module.ModuleSerial;
        }

        private void Unsubscribe()
        {
            if (m_Instrument != null)
            {
                m_Instrument.OnEvent -= Instrument_OnEvent;
                m_Instrument.OnProtocolEvent -= Instrument_OnProtocolEvent;
            }
        }
        #endregion

        public void Dispose()
        {
            Unsubscribe();
            m_Instrument = null;
        }
    }
}
