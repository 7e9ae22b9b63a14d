/*
 * Drives a fraction-collecting sampler module through the device driver's text command channel.
 * Each read-only property sends a query when it is read and parses the reply, and each setter
 * formats and sends the matching command, so nothing is cached except the scale version. Replies
 * separated by semicolons become string lists, and replies separated by commas fill the
 * position-correction and delay-volume objects, whose Modified and Saved flags record what was
 * edited and what was written back. Incoming device events pass through one handler that raises
 * property-change notifications and forwards certain event types to the base sampler. Make-ready
 * runs the base checks first, then builds and resolves a prerequisite list from the initialization
 * state, which can switch off running pumps and reset the module.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Newtonsoft.Json;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// Exposes the module's configuration, calibration and readiness through device queries, so
    /// callers should expect each property read to cost at least one device round trip.
    /// </summary>
    [ReflectionModule2ClassMapping("[GK]1364|[GK]5664")]
    public class ICL_Afraco : ICL_Sampler
    {
        /// <summary>
        /// Created once in the constructor with a back-reference to this sampler; its State reads
        /// InitializationState, so reading the door state also queries the device.
        /// </summary>
        private ICL_AfracoDoor _door;

        /// <summary>
        /// Raised by RaiseTurnOffPump; a subscriber can set Abort on the arguments to refuse.
        /// </summary>
        public event EventHandler<UserInteractionEventArgs> OnTurnOffPumpRequired;

        /// <summary>
        /// Cache for Version; it stays Unknown until the module options identify a scale, so an
        /// unrecognised module is inspected again on every read.
        /// </summary>
        private AfracoVersion _version = AfracoVersion.Unknown;

        /// <summary>
        /// Registers the event handler at construction, so events are processed from the moment the
        /// sampler exists, not only after a property is read.
        /// </summary>
        internal ICL_Afraco(IIxteVexDevDrv deviceDriver, LC1100Module module) : base(deviceDriver, module)
        {
            _door = new ICL_AfracoDoor(this);
            RegisterRecvHandler<RecvData>(new RecvData(devDriver_DataReceived));
        }

        /// <summary>
        /// Event codes the data handler removes as matching events arrive; a code listed twice
        /// needs two events, because Remove drops one occurrence at a time.
        /// </summary>
        private List<int> _eventNumbersToWaitFor = new List<int>();

        /// <summary>
        /// Only data that is an LCEventData goes further; anything else, including other
        /// LCLabDeviceData, is ignored. The code leaves the waiting list before the notifications
        /// and the forwarding run, so its removal takes effect whatever those calls do.
        /// </summary>
        private void devDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            if (e.Data is LCLabDeviceData)
            {
                LCEventData data = e.Data as LCEventData;
                if (data != null)
                {
                    if (_eventNumbersToWaitFor.Contains(data.CodeNumber))
                    {
                        _eventNumbersToWaitFor.Remove(data.CodeNumber);
                    }

                    // The listed codes only trigger change notifications and pass no value; the
                    // named properties query the device again when a listener reads them. Any
                    // other code raises no notification.
                    switch (data.CodeNumber)
                    {
                        case 10:
                            RaisePropertyChangedEvent("InitializationState");
                            break;

                        case 4865:
                            RaisePropertyChangedEvent("InitializationState");
                            break;

                        case 4866:
                            RaisePropertyChangedEvent("InitializationState");
                            break;

                        case 4358:
                            RaisePropertyChangedEvent("MissingCANPartners");
                            break;

                        case 4359:
                            RaisePropertyChangedEvent("MissingCANPartners");
                            break;

                        case 4460:
                            RaisePropertyChangedEvent("MissingCANPartners");
                            break;
                    }

                    // Only these three event types are forwarded to the base; every other type is
                    // handled by the switch above and nothing more.
                    if ((data.EventType.Equals("EE")) || (data.EventType.Equals("ES")) || (data.EventType.Equals("EV")))
                    {
                        base.OnAnyEventReceived(data);
                    }
                }
            }
        }

        public ICL_AfracoDoor Door
        {
            get
            {
                return _door;
            }
        }

        /// <summary>
        /// Derived lazily from the module's option codes; if both PS and AS are present, PS wins
        /// because it is checked first.
        /// </summary>
        public AfracoVersion Version
        {
            get
            {
                if (_version == AfracoVersion.Unknown)
                {
                    _version = GetVersion();
                }
                return _version;
            }
        }

        /// <summary>
        /// Reads the ready-state bit field on every access; GetInitializationState sets the bit
        /// priority.
        /// </summary>
        public AfracoInitializationState InitializationState
        {
            get
            {
                return GetInitializationState();
            }
        }

        /// <summary>
        /// This property and the list properties after it send their query on every read and return
        /// a fresh list, so editing the returned list changes nothing on the device.
        /// </summary>
        public List<string> PossiblePeakDetectors
        {
            get
            {
                return GetPossiblePeakDetectors();
            }
        }

        public List<string> ConfiguredPeakDetectors
        {
            get
            {
                return GetConfiguredPeakDetectors();
            }
        }

        public List<string> PossibleModulesWithVolumeControl
        {
            get
            {
                return GetPossibleModulesWithVolumeControl();
            }
        }

        public List<string> PossibleSelectionValves
        {
            get
            {
                return GetPossibleSelectionValves();
            }
        }

        public List<string> ConfiguredModulesWithVolumeControl
        {
            get
            {
                return GetConfiguredModulesWithVolumeControl();
            }
        }

        public List<string> PossibleFractionCollectors
        {
            get
            {
                return GetPossibleFractionCollectors();
            }
        }

        public List<string> ConfiguredFractionCollectors
        {
            get
            {
                return GetConfiguredFractionCollectors();
            }
        }

        /// <summary>
        /// The getter returns null when the query is rejected. The setter discards the success flag
        /// that SetConfiguredSelectionValve returns; call that method directly to see the flag.
        /// </summary>
        public string ConfiguredSelectionValve
        {
            get
            {
                return GetConfiguredSelectionValve();
            }
            set
            {
                SetConfiguredSelectionValve(value);
            }
        }

        public List<string> MissingCANPartners
        {
            get
            {
                return GetMissingCANPartners();
            }
        }

        /// <summary>
        /// Gives 0 both for a real zero count and for a failed query; see GetDelaySensorCounts.
        /// </summary>
        public int DelaySensorCounts
        {
            get
            {
                return GetDelaySensorCounts();
            }
        }

        public AfracoVialFillingMode VialFillingMode
        {
            get
            {
                return GetVialFillingMode();
            }
        }

        /// <summary>
        /// There are three outcomes: a reply of "1" gives Installed, any other accepted reply gives
        /// NotInstalled, and a missing or rejected reply gives Unknown.
        /// </summary>
        public AfracoPusherState PusherState
        {
            get
            {
                LCReplyData reply = SendCommand("PINS?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    if (reply.Reply.Equals("1"))
                    {
                        return AfracoPusherState.Installed;
                    }
                    else
                    {
                        return AfracoPusherState.NotInstalled;
                    }
                }
                else
                {
                    return AfracoPusherState.Unknown;
                }
            }
        }

        /// <summary>
        /// The setter waits for a completion event (see SetArmLength) and discards the reply.
        /// </summary>
        public double ArmLength
        {
            get
            {
                return GetArmLength();
            }
            set
            {
                SetArmLength(value);
            }
        }

        /// <summary>
        /// Returns Unknown when there is no module or when none of the three option codes is
        /// present.
        /// </summary>
        private AfracoVersion GetVersion()
        {
            if (LcModule != null)
            {
                if (LcModule.ModuleOptions.Contains("PS"))
                {
                    return AfracoVersion.PreperativeScale;
                }
                else if (LcModule.ModuleOptions.Contains("AS"))
                {
                    return AfracoVersion.AnalyticalScale;
                }
                else if (LcModule.ModuleOptions.Contains("MS"))
                {
                    return AfracoVersion.MicroScale;
                }
            }
            return AfracoVersion.Unknown;
        }

        /// <summary>
        /// A reply of "A;B" yields [A, B]. An empty reply splits into one empty string, and the
        /// first-element check turns that into an empty list rather than [""]. Only the first
        /// element is tested, so a reply like "A;;B" keeps its empty middle entry. A missing or
        /// rejected reply also gives an empty list, not null.
        /// </summary>
        private List<string> GetPossiblePeakDetectors()
        {
            List<string> result = new List<string>();
            LCReplyData reply = base.SendCommand("PCCP?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                string[] splittedReply = reply.Reply.Split(new char[] { ';' });
                if (splittedReply != null && splittedReply.Length > 0)
                {
                    if (!string.IsNullOrEmpty(splittedReply[0]))
                    {
                        result.AddRange(splittedReply);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same split and empty handling as GetPossiblePeakDetectors, with a different
        /// query.
        /// </summary>
        private List<string> GetPossibleModulesWithVolumeControl()
        {
            List<string> result = new List<string>();
            LCReplyData reply = SendCommand("PCCV?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                string[] splittedReply = reply.Reply.Split(new char[] { ';' });
                if (splittedReply != null && splittedReply.Length > 0)
                {
                    if (!String.IsNullOrEmpty(splittedReply[0]))
                    {
                        result.AddRange(splittedReply);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same split and empty handling as GetPossiblePeakDetectors.
        /// </summary>
        private List<string> GetPossibleFractionCollectors()
        {
            List<string> result = new List<string>();
            LCReplyData reply = SendCommand("PCCF?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                string[] splittedReply = reply.Reply.Split(new char[] { ';' });
                if (splittedReply != null && splittedReply.Length > 0)
                {
                    if (!String.IsNullOrEmpty(splittedReply[0]))
                    {
                        result.AddRange(splittedReply);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same split and empty handling as GetPossiblePeakDetectors.
        /// </summary>
        private List<string> GetPossibleSelectionValves()
        {
            List<string> result = new List<string>();
            LCReplyData reply = SendCommand("PCCS?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                string[] splittedReply = reply.Reply.Split(new char[] { ';' });
                if (splittedReply != null && splittedReply.Length > 0)
                {
                    if (!String.IsNullOrEmpty(splittedReply[0]))
                    {
                        result.AddRange(splittedReply);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Also supplies the list that AddDetectorToClusterList and RemoveDetectorFromClusterList
        /// edit and write back with CCP.
        /// </summary>
        private List<string> GetConfiguredPeakDetectors()
        {
            List<string> result = new List<string>();
            LCReplyData reply = SendCommand("CCP?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                string[] splittedReply = reply.Reply.Split(new char[] { ';' });
                if (splittedReply != null && splittedReply.Length > 0)
                {
                    if (!string.IsNullOrEmpty(splittedReply[0]))
                    {
                        result.AddRange(splittedReply);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Read counterpart of SetConfiguredModulesWithVolumeControl, parsed like
        /// GetPossiblePeakDetectors.
        /// </summary>
        private List<string> GetConfiguredModulesWithVolumeControl()
        {
            List<string> result = new List<string>();
            LCReplyData reply = SendCommand("CCV?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                string[] splittedReply = reply.Reply.Split(new char[] { ';' });
                if (splittedReply != null && splittedReply.Length > 0)
                {
                    if (!String.IsNullOrEmpty(splittedReply[0]))
                    {
                        result.AddRange(splittedReply);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Read counterpart of SetConfiguredFractionCollectors, parsed like
        /// GetPossiblePeakDetectors.
        /// </summary>
        private List<string> GetConfiguredFractionCollectors()
        {
            List<string> result = new List<string>();
            LCReplyData reply = SendCommand("CCF?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                string[] splittedReply = reply.Reply.Split(new char[] { ';' });
                if (splittedReply != null && splittedReply.Length > 0)
                {
                    if (!String.IsNullOrEmpty(splittedReply[0]))
                    {
                        result.AddRange(splittedReply);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the list getters, this returns the raw reply text without splitting it, and
        /// returns null instead of an empty value when the query fails.
        /// </summary>
        private string GetConfiguredSelectionValve()
        {
            LCReplyData reply = SendCommand("CCS?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                return reply.Reply;
            }
            return null;
        }

        /// <summary>
        /// Parsed like the other list getters; GetMakeReadyPrerequisites treats any non-empty
        /// result as a missing partner.
        /// </summary>
        private List<string> GetMissingCANPartners()
        {
            List<string> result = new List<string>();
            LCReplyData reply = SendCommand("CCMP?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                string[] splittedReply = reply.Reply.Split(new char[] { ';' });
                if (splittedReply != null && splittedReply.Length > 0)
                {
                    if (!string.IsNullOrEmpty(splittedReply[0]))
                    {
                        result.AddRange(splittedReply);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The code treats int.MaxValue from SendCommand&lt;int&gt; as no value and returns 0
        /// instead.
        /// </summary>
        private int GetDelaySensorCounts()
        {
            int res = SendCommand<int>("ACT:FDS?");
            if (res != int.MaxValue)
            {
                return res;
            }
            return 0;
        }

        /// <summary>
        /// The value comes from the ALEN? reply read here, converted at index 0 by
        /// IOUtilities.ConvertReplyToDouble; a missing or rejected reply gives 0.
        /// </summary>
        private double GetArmLength()
        {
            SendCommand<double>("ALEN?");
            LCReplyData reply = SendCommand("ALEN?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                return IOUtilities.ConvertReplyToDouble(reply, 0);
            }
            return 0;
        }

        /// <summary>
        /// The length is written with three decimals in invariant culture, so 12.5 becomes "ALEN
        /// 12.500". The call returns after event 109 or when the timeout expires.
        /// </summary>
        private ICL_Reply SetArmLength(double armLength)
        {
            // allow 15s for the sampler to response
            return SendAndWaitForEvent(string.Format(CultureInfo.InvariantCulture, "ALEN {0:0.000}", armLength), false, new string[] { "109" }, 15000);
        }

        /// <summary>
        /// Checks run in a fixed order. A DRSF? reply of "1" gives DropSetup and skips the second
        /// query. Otherwise a VCAP? reply of "1" gives IntoLocation. Every other outcome, including
        /// both queries failing, falls back to AboveLocation.
        /// </summary>
        private AfracoVialFillingMode GetVialFillingMode()
        {
            LCReplyData reply = SendCommand("DRSF?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                if (reply.Reply.Equals("1"))
                {
                    return AfracoVialFillingMode.DropSetup;
                }
            }
            reply = SendCommand("VCAP?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                if (reply.Reply.Equals("1"))
                {
                    return AfracoVialFillingMode.IntoLocation;
                }
            }
            return AfracoVialFillingMode.AboveLocation;
        }

        /// <summary>
        /// A ready state of -1 maps to Unknown. Otherwise the bits are tested in the order 2, 512,
        /// 256, 4194304, and the first set bit decides. For example, 514 (bits 2 and 512) gives
        /// Initializing, not BootProcessOngoingDoorOpened, and 0 gives InitializationFinished.
        /// </summary>
        private AfracoInitializationState GetInitializationState()
        {
            int drs = GetDeviceReadyState();

            if (drs == -1)
            {
                return AfracoInitializationState.Unknown;
            }

            if ((drs & 2) > 0)
            {
                return AfracoInitializationState.Initializing;
            }
            else if ((drs & 512) > 0)
            {
                return AfracoInitializationState.BootProcessOngoingDoorOpened;
            }
            else if ((drs & 256) > 0)
            {
                return AfracoInitializationState.BootProcessOngoing;
            }
            else if ((drs & 4194304) > 0)
            {
                return AfracoInitializationState.ResetRequired;
            }
            else
            {
                return AfracoInitializationState.InitializationFinished;
            }
        }

        /// <summary>
        /// The tray number is derived from the plate, so queries and writes address the same tray.
        /// The reply needs at least eight comma-separated fields. Fields 5 to 7 are read as X, Y
        /// and Z in invariant culture, and a non-numeric field throws FormatException. A shorter or
        /// failed reply yields a zero correction, which looks the same as a stored zero.
        /// </summary>
        public ICL_AfracoPositionCorrectionValue GetPositionCorrectionValue(int plate, int row, int col)
        {
            // example format: TRAY:CORR?<SP><tray position#>,<plate#>,<row>,<col>
            LCReplyData reply = SendCommand(string.Format(CultureInfo.InvariantCulture, "TRAY:CORR? {0},{1},{2},{3}", GetWellplateTrayNumber(plate), plate, row, col));
            // A missing reply is treated like a rejected one, as in the other queries.
            if (reply != null && reply.IsAcceptedCommand)
            {
                string[] replyStr = reply.Reply.Split(new char[] { ',' });
                if (replyStr.Length > 7)
                {
                    double corrX = Convert.ToDouble(replyStr[5], CultureInfo.InvariantCulture);
                    double corrY = Convert.ToDouble(replyStr[6], CultureInfo.InvariantCulture);
                    double corrZ = Convert.ToDouble(replyStr[7], CultureInfo.InvariantCulture);
                    return new ICL_AfracoPositionCorrectionValue(plate, row, col, corrX, corrY, corrZ);
                }
            }
            return new ICL_AfracoPositionCorrectionValue(plate, row, col, 0, 0, 0);
        }

        /// <summary>
        /// Any plate below 2 maps to tray 1. Higher plates map to tray 2 unless the left tray is a
        /// WP4, which sends every plate to tray 1. For example, plate 3 gives 2 with another left
        /// tray type and 1 with WP4. TrayConfiguration is read on each call.
        /// </summary>
        public int GetWellplateTrayNumber(int plate)
        {
            ICL_SamplerTrayConfiguration actualConfiguration = TrayConfiguration;
            if (plate < 2 || actualConfiguration.LeftTray == ICL_SamplerTrayType.WP4)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// A null input returns null without sending anything. Saved is set from the outcome, but
        /// Modified is left as it was, so a caller that tracks edits must clear it itself.
        /// </summary>
        public LCReplyData SetPositionCorrectionValue(ICL_AfracoPositionCorrectionValue corrValue)
        {
            if (corrValue == null)
            {
                return null;
            }

            LCReplyData reply = SetPositionCorrectionValue(corrValue.Plate, corrValue.Row, corrValue.Column, corrValue.X, corrValue.Y, corrValue.Z);
            if (reply != null && reply.IsAcceptedCommand)
            {
                corrValue.Saved = true;
                return reply;
            }
            corrValue.Saved = false;
            return reply;
        }

        /// <summary>
        /// The fifth field is fixed at 1, and the deltas are rounded to three decimals. For
        /// example, plate 1, row 2, column 3 with x 0.1234 and y and z at 0 sends "TRAY:CORR
        /// 1,1,2,3,1,0.123,0.000,0.000".
        /// </summary>
        public LCReplyData SetPositionCorrectionValue(int plate, int row, int col, double x, double y, double z)
        {
            // example format: TRAY:CORR<SP><tray position#>,<plate#>,<row>,<col>,1,<deltaX>,<deltaY>,<deltaZ>
            // we can assume 1 as last part, because CircleC is not used here
            string cmd = string.Format(CultureInfo.InvariantCulture, "TRAY:CORR {0},{1},{2},{3},1,{4:0.000},{5:0.000},{6:0.000}", GetWellplateTrayNumber(plate), plate, row, col, x, y, z);
            return SendCommand(cmd);
        }

        /// <summary>
        /// The three branches are exclusive and tested in order, and each test queries the device
        /// again. An open door during boot asks for the door to be closed. A required reset adds a
        /// pump switch-off step only if a pump is running at that moment, listed before the reset
        /// itself. Otherwise, any missing CAN partner adds a confirmation. The reset step takes its
        /// success from DoReset's reply.
        /// </summary>
        internal override List<MissingPrerequisite> GetMakeReadyPrerequisites()
        {
            List<MissingPrerequisite> prerequisites = base.GetMakeReadyPrerequisites();

            if (InitializationState == AfracoInitializationState.BootProcessOngoingDoorOpened)
            {
                prerequisites.Add(new MissingPrerequisite(MissingPrerequisiteReason.DoorCloseRequired,
                                                            string.Format(Strings.SamplerPreReqPleaseCloseTheDoorOfDevice, LcModule.ModuleUniqueIdentifier, MessageBoxButtons.OKCancel),
                                                            MessageBoxButtons.OKCancel, DialogResult.OK));
            }
            else if (InitializationState == AfracoInitializationState.ResetRequired)
            {
                if (FindRunningPump() != null)
                {
                    prerequisites.Add(new MissingPrerequisite(MissingPrerequisiteReason.TurnPumpOffRequired,
                                                string.Format(Strings.AfracoPreReqTurnOffPumps, LcModule.ModuleUniqueIdentifier),
                                                MessageBoxButtons.OKCancel, DialogResult.OK,
                                                delegate() { return TurnOffAnyRunningPump(); }));
                }

                prerequisites.Add(new MissingPrerequisite(MissingPrerequisiteReason.ResetRequired, delegate() { return DoReset().Succeeded; }));
            }
            else if (MissingCANPartners.Count > 0)
            {
                prerequisites.Add(new MissingPrerequisite(MissingPrerequisiteReason.MissingCANPartner,
                                                           string.Format(Strings.AfracoPreReqMissingClusterPartner, LcModule.ModuleUniqueIdentifier),
                                                           MessageBoxButtons.OKCancel, DialogResult.OK));
            }

            return prerequisites;
        }

        /// <summary>
        /// Returns true when there is no subscriber, so a missing handler counts as consent;
        /// returns false only when a handler sets Abort.
        /// </summary>
        public bool RaiseTurnOffPump()
        {
            if (OnTurnOffPumpRequired != null)
            {
                UserInteractionEventArgs args = new UserInteractionEventArgs();
                OnTurnOffPumpRequired.Invoke(OnTurnOffPumpRequired, args);
                if (args.Abort)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Makes the base reset callable through this type.
        /// </summary>
        public new ICL_Reply DoReset()
        {
            return base.DoReset();
        }

        /// <summary>
        /// A null input returns null; otherwise the needle moves to the stored plate position plus
        /// its X, Y and Z correction.
        /// </summary>
        public ICL_Reply MoveNeedleTo(ICL_AfracoPositionCorrectionValue corrValue)
        {
            if (corrValue == null)
            {
                return null;
            }
            return MoveNeedleTo(corrValue.Plate, corrValue.Row, corrValue.Column, corrValue.X, corrValue.Y, corrValue.Z);
        }

        /// <summary>
        /// Uses the same tray derivation and three-decimal formatting as SetPositionCorrectionValue
        /// but has no fixed 1 field. The call returns after event 4260 or 129, or after 10000 ms.
        /// </summary>
        public ICL_Reply MoveNeedleTo(int plate, int row, int col, double x, double y, double z)
        {
            string cmd = string.Format(CultureInfo.InvariantCulture, "NDLE:CORR {0},{1},{2},{3},{4:0.000},{5:0.000},{6:0.000}", GetWellplateTrayNumber(plate), plate, row, col, x, y, z);
            return SendAndWaitForEvent(cmd, false, new string[] { "4260", "129" }, 10000);
        }

        /// <summary>
        /// Returns null when the reply is missing, rejected or has fewer than three comma-separated
        /// fields; field 0 is not read. For a reply "x,500,120" the time is 500 ms and the volume
        /// is 120, with the unit switched to nl on MicroScale. Modified is cleared last, so the
        /// loaded values do not count as edits. The integers are parsed with the current culture.
        /// </summary>
        public ICL_AfracoDelayVolumeInformation GetDelayVolumeInformation(string detectorUniqueIdentifier)
        {
            ICL_AfracoDelayVolumeInformation result = null;
            LCReplyData reply = SendCommand(string.Format("PDDL? \"{0}\"", detectorUniqueIdentifier));
            if (reply != null && reply.IsAcceptedCommand)
            {
                string[] splittedReply = reply.Reply.Split(new char[] { ',' });
                if (splittedReply != null && splittedReply.Length > 2)
                {
                    result = new ICL_AfracoDelayVolumeInformation(detectorUniqueIdentifier);
                    result.Configured = true;
                    result.DelayTimeInMilliSec.Value = Convert.ToInt32(splittedReply[1]);
                    result.DelayVolume.Value = Convert.ToInt32(splittedReply[2]);
                    if (Version == AfracoVersion.MicroScale)
                    {
                        result.DelayVolume.Unit = Strings.Unit_nl;
                    }
                    result.DelayTimeInMilliSec.Modified = false;
                    result.DelayVolume.Modified = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true without sending anything when the detector is already listed. The list
        /// holds at most four entries, and adding to a full list drops the first one: [A,B,C,D]
        /// plus E is written as "B;C;D;E", while [A,B] plus C is written as "A;B;C".
        /// </summary>
        public bool AddDetectorToClusterList(string moduleUniqueIdentifier)
        {
            List<string> configuredDetectors = GetConfiguredPeakDetectors();
            if (configuredDetectors == null || !configuredDetectors.Contains(moduleUniqueIdentifier))
            {
                string newList = "";
                if (configuredDetectors == null)
                {
                    newList = moduleUniqueIdentifier;
                }
                else
                {
                    if (configuredDetectors.Count == 4)
                    {
                        configuredDetectors.RemoveAt(0);
                    }
                    configuredDetectors.Add(moduleUniqueIdentifier);
                    for (int i = 0; i < configuredDetectors.Count; i++)
                    {
                        newList += configuredDetectors[i];
                        if (i < configuredDetectors.Count - 1)
                        {
                            newList += ";";
                        }
                    }
                }
                LCReplyData reply = SendCommand(string.Format("CCP \"{0}\"", newList));
                if (reply != null && reply.IsAcceptedCommand)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the first four entries are written, joined by semicolons, so [A,B,C,D,E] sends CCP
        /// "A;B;C;D". A null or empty list sends an empty quoted list.
        /// </summary>
        public bool SetConfiguredPeakDetectors(List<string> configuredPeakDetectors)
        {
            string newList = "";
            if (configuredPeakDetectors != null)
            {
                int max = Math.Min(configuredPeakDetectors.Count, 4);
                for (int i = 0; i < max; i++)
                {
                    newList += configuredPeakDetectors[i];
                    if (i < max - 1)
                    {
                        newList += ";";
                    }
                }
            }
            LCReplyData reply = SendCommand(string.Format("CCP \"{0}\"", newList));
            if (reply != null && reply.IsAcceptedCommand)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same four-entry truncation and joining as SetConfiguredPeakDetectors, sent with
        /// CCV.
        /// </summary>
        public bool SetConfiguredModulesWithVolumeControl(List<string> modulesWithVolumeControl)
        {
            string newList = "";
            if (modulesWithVolumeControl != null)
            {
                int max = Math.Min(modulesWithVolumeControl.Count, 4);
                for (int i = 0; i < max; i++)
                {
                    newList += modulesWithVolumeControl[i];
                    if (i < max - 1)
                    {
                        newList += ";";
                    }
                }
            }
            LCReplyData reply = SendCommand(string.Format("CCV \"{0}\"", newList));
            if (reply != null && reply.IsAcceptedCommand)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same four-entry truncation and joining as SetConfiguredPeakDetectors, sent with
        /// CCF.
        /// </summary>
        public bool SetConfiguredFractionCollectors(List<string> configuredFractionCollectors)
        {
            string newList = "";
            if (configuredFractionCollectors != null)
            {
                int max = Math.Min(configuredFractionCollectors.Count, 4);
                for (int i = 0; i < max; i++)
                {
                    newList += configuredFractionCollectors[i];
                    if (i < max - 1)
                    {
                        newList += ";";
                    }
                }
            }
            LCReplyData reply = SendCommand(string.Format("CCF \"{0}\"", newList));
            if (reply != null && reply.IsAcceptedCommand)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the identifier in quotes exactly as given; a null identifier is formatted as an
        /// empty quoted string.
        /// </summary>
        public bool SetConfiguredSelectionValve(string selectionValveUniqueIdentifier)
        {
            LCReplyData reply = SendCommand(string.Format("CCS \"{0}\"", selectionValveUniqueIdentifier));
            if (reply != null && reply.IsAcceptedCommand)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true with an empty message and sends nothing when the detector is not listed.
        /// Otherwise only its first occurrence is removed and the rest is written back, so removing
        /// the last detector sends CCP "". errorMessage carries the reply's localized description
        /// whether or not the write was accepted, and stays empty when there is no reply.
        /// </summary>
        public bool RemoveDetectorFromClusterList(string moduleUniqueIdentifier, out string errorMessage)
        {
            errorMessage = "";
            List<string> configuredDetectors = GetConfiguredPeakDetectors();
            if (configuredDetectors != null && configuredDetectors.Contains(moduleUniqueIdentifier))
            {
                configuredDetectors.Remove(moduleUniqueIdentifier);
                string newList = "";
                for (int i = 0; i < configuredDetectors.Count; i++)
                {
                    newList += configuredDetectors[i];
                    if (i < configuredDetectors.Count - 1)
                    {
                        newList += ";";
                    }
                }
                LCReplyData reply = SendCommand(string.Format("CCP \"{0}\"", newList));
                errorMessage = reply != null ? reply.CodeDescriptionLocalized : "";
                if (reply != null && reply.IsAcceptedCommand)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Nothing is sent when neither value is flagged as modified; the call then returns true
        /// but sets Saved to false, so Saved means written by this call. After an accepted write,
        /// both flags are cleared and Saved is true. On failure, the flags stay as they were, so a
        /// retry sends the values again.
        /// </summary>
        public bool SetDelayVolumeInformation(ICL_AfracoDelayVolumeInformation delayVolumeInformation)
        {
            if (delayVolumeInformation == null)
            {
                return false;
            }
            if (!delayVolumeInformation.DelayVolume.Modified && !delayVolumeInformation.DelayTimeInMilliSec.Modified)
            {
                delayVolumeInformation.Saved = false;
                return true;
            }

            LCReplyData reply = SendCommand(string.Format("PDDL \"{0}\", {1}, {2}", delayVolumeInformation.DetectorUniqueIdentifier,
            delayVolumeInformation.DelayTimeInMilliSec.Value, delayVolumeInformation.DelayVolume.Value));

            if (reply != null && reply.IsAcceptedCommand)
            {
                delayVolumeInformation.DelayVolume.Modified = false;
                delayVolumeInformation.DelayTimeInMilliSec.Modified = false;
                delayVolumeInformation.Saved = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans each module whose class name contains "Pump" and returns the first one whose
        /// ACT:PUMP? reply is accepted and is not "0"; each reply is logged to the history first.
        /// An exception while querying one module is swallowed and the scan moves on to the next
        /// module. Returns null when no module qualifies.
        /// </summary>
        public ICL_Pump FindRunningPump()
        {
            ICL_Instrument instrument = new ICL_Instrument(DeviceDriver);
            foreach (LC1100Module mod in DevDrv.Modules)
            {
                if (mod.ModuleClassName.Contains("Pump"))
                {
                    try
                    {
                        LCReplyData pumpStatus = DevDrv.Send(mod, "ACT:PUMP?");
                        ICL_History.Instance.AddReply(pumpStatus, "FindRunningPump");
                        if (pumpStatus.IsAcceptedCommand)
                        {
                            if (("0" != pumpStatus.Reply))
                            {
                                return instrument.GetModule<ICL_Pump>(mod.ModuleUniqueIdentifier);
                            }
                        }
                    }
                    catch
                    { }
                }
            }
            return null;
        }

        /// <summary>
        /// Switches off one pump at a time and rescans after each, reading the device state again
        /// instead of keeping a list. Stops with false at the first failed switch-off.
        /// </summary>
        public bool TurnOffAnyRunningPump()
        {
            ICL_Pump pump = FindRunningPump();
            while (pump != null)
            {
                if (!pump.SwitchOff())
                {
                    return false;
                }
                pump = FindRunningPump();
            }
            return true;
        }

        /// <summary>
        /// The base make-ready must succeed first. Only then is the prerequisite list built and
        /// resolved, so a failing base step skips every check specific to this sampler.
        /// </summary>
        public override bool DoMakeReady()
        {
            if (!base.DoMakeReady())
            {
                return false;
            }

            return MakeReadyPrerequisites.ResolveAll();
        }

        private bool WaitForEvents()
        {
            while (_eventNumbersToWaitFor.Count > 0)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            return true;
        }
    }
}
