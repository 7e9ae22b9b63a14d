/*
 * Wraps a sampler module of an LC system. ICL_Sampler sends text queries through the base device's
 * command channel and turns the replies into door, tray, needle and arm-position objects. A
 * receive handler maps incoming event codes to PropertyChanged notifications, so bound views know
 * to re-read the matching property. Make-ready first runs the base step, then resolves the
 * prerequisites that the list gathers through GetMakeReadyPrerequisites. DeviceValue and DeviceInt
 * are observable value holders that flag themselves as modified on any change, and
 * UserInteractionEventArgs carries an abort flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// The pattern is a G or K followed by one of the listed four-digit numbers, for example G1367
    /// or K4226.
    /// </summary>
    [ReflectionModule2ClassMapping("([GK])(1313|1329|1330|1364|1367|1368|1377|1378|2258|2260|2261|4226|4282|5664|5667|7129|7157|7167|5668|4767|3167|7137|7169)")]
    public class ICL_Sampler : ICL_BaseDevice, System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// Reasons a make-ready step can be blocked. In the code shown, only DoorCloseRequired is
        /// produced, and None is the base result of CheckMakeReadyPrerequisites.
        /// </summary>
        public enum MissingPrerequisiteReason
        {
            DoorCloseRequired,
            InsertTrayRequired,
            RemoveTrayRequired,
            TurnPumpOffRequired,
            MissingCANPartner,
            ResetRequired,
            None
        };

        /// <summary>
        /// The first four values equal the needle event codes 4861–4864. This lets GetNeedleState
        /// cast an event code straight to the enum. UNDETERMINED is the fallback whenever no such
        /// code is available.
        /// </summary>
        public enum SamplerNeedleState
        {
            ES_AFC_NEEDLE_BENT = 4861, // needle configuration is not OK --> need to be changed
            ES_AFC_NEEDLE_NEAR_OK = 4862,// needle configuration is accepted
            ES_AFC_NEEDLE_OK = 4863,// the expected needle is plugged in
            ES_AFC_NEEDLE_UNKNOWN = 4864,// non nominal port card needle hardware is connected

            UNDETERMINED = 0 // Internal use only
        }

        private ICL_SamplerDoor _Door;
        private ICL_SamplerIndoorLight _IndoorLight;
        private ICL_SamplerMaintenance _Maintenance;
        private MissingPrerequisiteList _MakeReadyPrerequisites;
        /// <summary>
        /// The prerequisite list holds a delegate to the virtual GetMakeReadyPrerequisites, so an
        /// override in a derived sampler is the one called whenever the list updates.
        /// </summary>
        internal ICL_Sampler(IIxteVexDevDrv devDriver, LC1100Module module) : base(devDriver, module)
        {
            _Door = new ICL_SamplerDoor(this);
            _IndoorLight = new ICL_SamplerIndoorLight(this);
            _Maintenance = new ICL_SamplerMaintenance(this);
            RegisterRecvHandler<RecvData>(new RecvData(devDriver_DataReceived));
            _MakeReadyPrerequisites = new MissingPrerequisiteList(GetMakeReadyPrerequisites);

        }

        /// <summary>
        /// Turns device events into PropertyChanged notifications; codes not listed below are
        /// ignored.
        /// </summary>
        private void devDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            if (e.Data is LCLabDeviceData)
            {
                // Data that is LCLabDeviceData but not LCEventData yields null here and is
                // skipped.
                LCEventData r = e.Data as LCEventData;
                if (r != null)
                {
                    switch (r.CodeNumber)
                    {
                        case 4350: // door open
                        case 4351: // door closed
                            RaisePropertyChangedEvent("Door");
                            break;
                        // Both 4768 and 4252 signal a tray change and raise the same notification.
                        case 4768: // tray config changed
                        case 4252:
                            RaisePropertyChangedEvent("TrayConfiguration");
                            break;
                        case 4255: // Arm Position changed
                            RaisePropertyChangedEvent("ArmPosition");
                            break;
                        case 4258: // tray unit defined
                        case 4259: // tray unit undefined
                            RaisePropertyChangedEvent("TrayUnitDefinitions");
                            break;
                        case 4861: // ES_AFC_NEEDLE_BENT
                        case 4862: // ES_AFC_NEEDLE_NEAR_OK
                        case 4863: // ES_AFC_NEEDLE_OK
                        case 4864: // ES_AFC_NEEDLE_UNKNOWN
                            RaisePropertyChangedEvent("Needle");
                            break;
                    }
                }
            }
        }

        /// <summary>Raised by OnAnyEventReceived for each error, status or other event of the sampler.</summary>
        public event EventHandler<ComponentDataEventArgs> AnyEventReceived;

        /// <summary>
        /// The first argument of the event args is passed as null; only the event data is filled
        /// in.
        /// </summary>
        protected void OnAnyEventReceived(LCEventData data) => AnyEventReceived?.Invoke(this, new ComponentDataEventArgs(null, data));

        public ICL_SamplerDoor Door => _Door;
        public ICL_SamplerIndoorLight IndoorLight => _IndoorLight;
        /// <summary>
        /// These getters have no backing field. Each read calls its Get method again, and for tray
        /// configuration, tray units and arm position this sends a new command to the device.
        /// </summary>
        public SamplerNeedleState NeedleState => GetNeedleState();
        public ICL_SamplerTrayConfiguration TrayConfiguration => GetTrayConfiguration();
        public ICL_SamplerMaintenance Maintenance => _Maintenance;
        public Dictionary<string, ICL_TrayUnitDefinition> TrayUnitDefinitions => GetTrayUnitDefinitions();
        public SamplerArmPosition ArmPosition => GetArmPosition();
        /// <summary>
        /// A module is treated as a manual injector when its type matches G1328 or K1328. Tray,
        /// needle and reset calls then return defaults without contacting the device.
        /// </summary>
        public bool IsManualInjector => MatchesType("[GK]1328");

        internal IIxteVexDevDrv DeviceDriver => DevDrv;
        /// <summary>
        /// Update runs before the list is returned, so every read reflects the current door state
        /// rather than an earlier snapshot.
        /// </summary>
        public MissingPrerequisiteList MakeReadyPrerequisites { get { _MakeReadyPrerequisites.Update(); return _MakeReadyPrerequisites; } }

        /// <summary>
        /// A 4226 gives 1200 and a 1367A, 1367B or 2258A gives 400. Any other type, for example a
        /// 1367C, falls through to 600.
        /// </summary>
        public virtual int MaxPressure
        {
            get
            {
                if (MatchesType("[GK]4226"))
                    return 1200;
                if (MatchesType("[GK]1367[AB]|[GK]2258A"))
                    return 400;
                return 600;
            }
        }

        public override bool SwitchOn()
        {
            bool ret = base.SwitchOn();
            return ret;
        }

        public override bool SwitchOff()
        {
            bool ret = base.SwitchOff();
            return ret;
        }

        /// <summary>
        /// Prerequisites are resolved only after the base make-ready succeeds. A failure in either
        /// step returns false.
        /// </summary>
        public override bool DoMakeReady()
        {
            bool ret = base.DoMakeReady();
            if (ret)
            {
                ret = MakeReadyPrerequisites.ResolveAll();
            }
            return ret;
        }

        public virtual MissingPrerequisiteReason CheckMakeReadyPrerequisites()
        {
            return MissingPrerequisiteReason.None;
        }

        /// <summary>
        /// The cancel command is sent only when stop is true, and its reply is discarded. The
        /// caller always receives an empty reply.
        /// </summary>
        public virtual ICL_Reply CheckPurgeRoutineActive(bool stop)
        {
            // cancel the purging routine
            if (stop)
                SendCommand("PURGE:CANCEL");

            return new ICL_Reply();
        }

        /// <summary>
        /// These base versions return an empty reply without sending anything; derived samplers can
        /// override them with device commands.
        /// </summary>
        public virtual ICL_Reply SwitchMainpassNeedleInSeat()
        {
            return new ICL_Reply();
        }
        public virtual ICL_Reply SwitchMainpassNeedleInBlindseat()
        {
            return new ICL_Reply();
        }
        public virtual ICL_Reply SwitchMainpassNeedleInWaste()
        {
            return new ICL_Reply();
        }
        public virtual ICL_Reply SwitchMainpassNeedleInWash()
        {
            return new ICL_Reply();
        }
        public virtual ICL_Reply ValveToMainpass()
        {
            return new ICL_Reply();
        }
        public virtual ICL_Reply ValveToBypass()
        {
            return new ICL_Reply();
        }

        /// <summary>
        /// if delay time remains, the result is larger than 0  if no delay time is necessary, the result is exactly 0
        /// if the delay time is unknown or the device is unable to calculate it, the result is -1
        /// </summary>
        public int GetDeviceReadyState()
        {
            int result = SendCommand<int>("ACT:NRDY?");
            // The device reports Int32.MaxValue when it cannot calculate the delay, and that value
            // is turned into -1. A reply of 0 or 35 passes through unchanged.
            if (result == System.Int32.MaxValue)
                result = -1;
            return result;
        }

        public ICL_Reply DoReset()
        {
            if (IsManualInjector)
                return new ICL_Reply();
            // Sends RSET and waits for event 129, with the timeout value 300000 passed on as is.
            return SendAndWaitForEvent("RSET", true, new string[] { "129" }, 300000);
        }
        /// <summary>
        /// Returns an empty list when the door is closed. An open door adds a single entry with
        /// OK/Cancel buttons, OK as the default and the module identifier in its text.
        /// </summary>
        internal virtual List<MissingPrerequisite> GetMakeReadyPrerequisites()
        {
            List<MissingPrerequisite> prerequisites = new List<MissingPrerequisite>();

            if (Door.State == ICL_SamplerDoor.DoorState.Open)
            {
                prerequisites.Add(new MissingPrerequisite(MissingPrerequisiteReason.DoorCloseRequired, string.Format(Strings.SamplerPreReqPleaseCloseTheDoorOfDevice, LcModule.ModuleUniqueIdentifier),
                     MessageBoxButtons.OKCancel, DialogResult.OK));
            }
            return prerequisites;
        }

        public SamplerNeedleState GetNeedleState()
        {
            // Without a driver or module, no state-machine lookup is attempted.
            if (DevDrv == null || LcModule == null || IsManualInjector)
                return SamplerNeedleState.UNDETERMINED;

            LCEventData stateMachine = LookupStateMachine("NeedleCondition");
            // IsDefined limits the cast to codes 4861–4864 and 0. For example, 4862 gives
            // ES_AFC_NEEDLE_NEAR_OK, while 4350 (a door event) falls through to UNDETERMINED.
            if (stateMachine != null && Enum.IsDefined(typeof(SamplerNeedleState), stateMachine.CodeNumber))
                return (SamplerNeedleState)stateMachine.CodeNumber;

            return SamplerNeedleState.UNDETERMINED;
        }

        public ICL_SamplerTrayConfiguration GetTrayConfiguration()
        {
            if (LcModule == null || IsManualInjector)
                return new ICL_SamplerTrayConfiguration();

            // Modules with the AI option use the automation interface instead of a tray
            if (LcModule.ModuleOptionsList != null)
            {
                foreach (string opt in LcModule.ModuleOptionsList)
                {
                    // The option is trimmed and compared without regard to case, so " ai " also
                    // counts. The tray query is then skipped.
                    if (opt.Trim().Equals("AI", StringComparison.InvariantCultureIgnoreCase))
                        return new ICL_SamplerTrayConfiguration(ICL_SamplerTrayType.AUTOMATIONINTERFACE, ICL_SamplerTrayType.NoTray);
                }
            }

            LCReplyData reply = this.SendCommand("TRAY:TYPE?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                try
                {
                    // Both tray codes come back as doubles and are converted to int. A missing
                    // parameter or a failed conversion throws, is swallowed, and ends in the
                    // Unsupported result below.
                    int param1 = System.Convert.ToInt32(reply.GetDoubleParam(0));
                    int param2 = System.Convert.ToInt32(reply.GetDoubleParam(1));

                    return new ICL_SamplerTrayConfiguration(param1, param2);

                }
                catch { }
            }
            // Reached when the reply is null, the command is refused, or parsing failed.
            return new ICL_SamplerTrayConfiguration(ICL_SamplerTrayType.Unsupported, ICL_SamplerTrayType.Unsupported);
        }

        // returns Tray Unit definitions (Tray Names), same names as in GetTrayUnitDefinition()
        public Dictionary<string, ICL_TrayUnitDefinition> GetTrayUnitDefinitions()
        {
            // A new, empty dictionary is returned on every failure path, so callers never receive
            // null.
            Dictionary<string, ICL_TrayUnitDefinition> trayUnitDefinitions = new Dictionary<string, ICL_TrayUnitDefinition>();
            if (LcModule == null || IsManualInjector)
                return trayUnitDefinitions;

            // the tray unit definitions are read via the list command
            LCReplyData reply = SendCommand("LIST \"DFUX\"");
            if (reply == null || !reply.IsAcceptedCommand)
                return trayUnitDefinitions;

            LCListData listData = reply.AdditionalLabDeviceData as LCListData;

            if (listData == null || listData.Data == null || listData.Data.Count == 0)
                return trayUnitDefinitions;

            // Only the first list record is read, and each of its values becomes one definition
            // keyed by its Id. Two values with the same Id would make Dictionary.Add throw an
            // ArgumentException.
            LCListDataRecord record = listData.Data[0];
            if (record == null)
                return trayUnitDefinitions;

            foreach (string s in record.Values)
            {
                ICL_TrayUnitDefinition definition = new ICL_TrayUnitDefinition(s);
                trayUnitDefinitions.Add(definition.Id, definition);
            }
            return trayUnitDefinitions;
        }

        // returns Tray Unit definitions (Tray Names), same names as in GetTrayUnitDefinitions()
        public ICL_TrayUnitDefinition GetTrayUnitDefinition(int tray, int unit)
        {
            if (LcModule == null || IsManualInjector)
                return null;

            // The invariant culture keeps the tray and unit numbers free of locale formatting in
            // the command text.
            LCReplyData reply = this.SendCommand(String.Format(CultureInfo.InvariantCulture, "SETU? {0},{1}", tray, unit));
            if (reply == null)
                return null;

            if (!reply.IsAcceptedCommand)
            {
                // A refusal with code 3803 means the unit exists but is undefined, so an empty
                // definition is returned. Any other refusal returns null.
                if (reply.CodeNumber == 3803)  // unit undefined
                    return new ICL_TrayUnitDefinition("");
                else
                    return null;
            }

            //returns for tray undefined for undefined unit (no. 1-3):   "","","",1,0,0,0     so no name, type and status field, not aspirated and not disabled
            string[] arr = reply.Reply.Split(new char[] { ',' });

            // Only a seven-field reply counts as a defined tray. Its third field, with the quotes
            // stripped, is looked up in a freshly read definition list, which sends a second
            // command. The undefined reply shown above gives an empty name, and unless some
            // definition has that Id, an empty definition is returned.
            if (arr.Length == 7)  // tray defined
            {
                string trayName = arr[2].Trim(new char[] { '"' });

                Dictionary<string, ICL_TrayUnitDefinition> definitions = GetTrayUnitDefinitions();
                if (definitions.ContainsKey(trayName))
                    return definitions[trayName];
            }
            return new ICL_TrayUnitDefinition("");
        }

        /// <summary>
        /// Unlike the tray methods, this does not check for a manual injector. A missing module or
        /// a refused command yields a position built from an empty string.
        /// </summary>
        public SamplerArmPosition GetArmPosition()
        {
            if (LcModule != null)
            {
                LCReplyData reply = this.SendCommand("ACT:APOS?");
                if (reply != null && reply.IsAcceptedCommand)
                    return new SamplerArmPosition(reply.Reply);
            }
            return new SamplerArmPosition("");
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChangedEvent(string propertyName)
        {
            // if PropertyChanged is null, nobody is listening
            if (PropertyChanged != null)
            {
                // raise the event by  calling the delegates stored in PropertyChanged
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Any property change sets Modified to true. Nothing here clears it, so the owner resets it
    /// through the setter once the value has been handled.
    /// </summary>
    public class DeviceValue : System.ComponentModel.INotifyPropertyChanged
    {
        protected bool _modified = false;
        public bool Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName)
        {
            _modified = true;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Each setter raises a notification, and so sets Modified, only when the new value differs.
    /// Assigning the same value again leaves Modified unchanged. Min and Max are stored but not
    /// applied to Value.
    /// </summary>
    public class DeviceInt : DeviceValue
    {
        private int _value;
        private int _min;
        private int _max;
        private String _unit;

        public int Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    RaisePropertyChanged("Value");
                }
            }
        }

        public int Min
        {
            get { return _min; }
            set
            {
                if (_min != value)
                {
                    _min = value;
                    RaisePropertyChanged("Min");
                }
            }
        }

        public int Max
        {
            get { return _max; }
            set
            {
                if (_max != value)
                {
                    _max = value;
                    RaisePropertyChanged("Max");
                }
            }
        }

        public String Unit
        {
            get { return _unit; }
            set
            {
                if (_unit != value)
                {
                    _unit = value;
                    RaisePropertyChanged("Unit");
                }
            }
        }

        /// <summary>
        /// Value 250 with unit "ul" gives "250 ul". A null unit gives "250 " with a trailing space.
        /// </summary>
        public override string ToString()
        {
            return (_value + " " + _unit);
        }
    }

    /// <summary>
    /// Abort starts as false, and a handler sets it to true to ask the raiser to stop.
    /// </summary>
    public class UserInteractionEventArgs : EventArgs
    {
        private bool _abort;
        public bool Abort
        {
            get { return _abort; }
            set { _abort = value; }
        }
    } // End_UserInteractionEventArgs
}
