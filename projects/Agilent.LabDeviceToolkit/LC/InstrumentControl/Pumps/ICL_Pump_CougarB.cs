using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
    /// <summary>
    /// Implementation for Cougar B specifics
    /// </summary>
    [ReflectionModule2ClassMapping(@"([GK])(4220|7120|7132)")]
    public class ICL_Pump_CougarB : ICL_Pump_Binary, ISolventCompressibility, IBinaryChannelLeakTests, IHaveADegasser, ISystemLeak
    {
        #region IHaveADegasser members
        private IDegasser _Degasser = null;

        public bool DegasserInstalled => LcModule.ModuleOptions.Contains("DGAS");

        public bool UseSecondaryPressureRelease { get; set; }

        public bool Pump2DLcEnabled
        {
            get
            {
                var t = LookupStateMachine("TwoDimActive");
                // The state counts as active only when the state machine reports code 35802; a
                // missing entry reads as inactive.
                return t != null && t.CodeNumber == 35802;
            }
        }

        public bool Pump2DLcServiceModeEnabled
        {
            get
            {
                var t = LookupStateMachine("ServiceMode2DLC");
                return t != null && t.CodeNumber == 35804;
            }
            set
            {
                // Firmware below 07.32 does not get the service switch, so the setter does nothing
                // there.
                if (FWRevision < "07.32")
                    return;

                // Turning service mode on needs 2D-LC to be active first; turning it off is always
                // sent.
                if (value && !Pump2DLcEnabled)
                    return;

                SendCommand("P2DLC:SERVICE " + (value ? "1" : "0"));
            }
        }

        public override bool AutomatedPurgeValve => true;

        public IDegasser Degasser
        {
            get
            {
                if (DegasserInstalled)
                {
                    if (_Degasser == null) _Degasser = new Pump.characterisitics.Degasser(this, 2);
                    return _Degasser;
                }
                throw new Exception("Check .DegasserInstalled first to make sure Degasser is available!");
            }
        }
        #endregion

        #region Ctor
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="devDrv">The device driver</param>
        /// <param name="module">The module</param>
        /// <remarks>
        /// no api
        /// </remarks>
        internal ICL_Pump_CougarB(IIxteVexDevDrv devDrv, LC1100Module module) : base(devDrv, module) { }
        #endregion

        #region VacPump
        /// <summary>
        /// API for waiting for vac pump task ready
        /// </summary>
        /// <param name="timeout">The timeout</param>
        /// <returns></returns>
        /// <remarks>
        /// api:Availability=AddedIn510
        /// </remarks>
        public ICL_Reply WaitForVacuumReady(TimeSpan timeout, CancellationToken token)
        {
            var result = new ICL_Reply();

            if (!DegasserInstalled)
                return result;

            return WaitForNotReadyBitCleared(13, timeout, token);
        }

        #endregion
        #region System Leak Test
        public override ICL_Reply IsSystemLeakSupported
        {
            get
            {
                return new ICL_Reply();
            }
        }
        #endregion
        #region New Server Handling
        LCRemoteService remoteServiceController = null;
        private LCRemoteService RemoteServiceController
        {
            get
            {
                if (remoteServiceController == null)
                {
                    remoteServiceController = new LCRemoteService(this.DevDrv, this.LcModule);
                }
                return remoteServiceController;
            }
        }
        #endregion New Server Handling

        #region ChannelInfo for A,B

        /// <summary>
        /// Sets the new channel. 
        /// </summary>
        /// <param name="channel">The new channel</param>
        /// <remarks>
        /// api:Availability=AddedIn343
        /// </remarks>
        public override ICL_Reply SetChannel(PumpChannel channel)
        {
            var result = base.SetChannel(channel);

            if (result)
            {
                switch (channel)
                {
                    case PumpChannel.A:
                    case PumpChannel.A1:
                    case PumpChannel.A2:
                        // PCMP selects the composition: 0 routes all flow to channel A and 100 to
                        // channel B, whatever its sub-channel.
                        result.AddReply(SendCommand(@"PCMP 0"));
                        break;

                    case PumpChannel.B:
                    case PumpChannel.B1:
                    case PumpChannel.B2:
                        result.AddReply(SendCommand(@"PCMP 100"));
                        break;

                    default:
                        result.AddError(string.Format(Strings.ChannelNotValid, channel));
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the HighPressureLimit in bar the pump can achieve depending on pump type.
        /// </summary>
        /// <remarks>
        /// api:Availability=AddedIn510
        /// </remarks>
        public override int HighPressureLimit
        {
            get
            {
                if (MatchesType(@"[GK]4220A"))
                    return 1200;

                if (MatchesType(@"[GK]4220B"))
                    return LcModule.IsFWRevisionAtLeast(6,42) ? 1200 : 1050;

                if (MatchesType(@"([GK])(7120|7132)"))
                    return 1300;

                return base.HighPressureLimit;
            }
        }
		
        public override List<int> GetPossiblePurgeFlows(double pressure)
        {
            if (MatchesType(@"[GK]4220B"))
                return new List<int> { 2, 1 };
            
            return base.GetPossiblePurgeFlows(pressure);
        }
        
		/// <summary>
        /// Purges the solvents for channel. Use it after installing a new one into pump
        /// </summary>
        /// <param name="channel">The channel to purge</param>
        /// <param name="flow">The flow to use</param>
        /// <param name="timeInMin">The purge time in minutes</param>
        /// <remarks>
        /// api:Availability=AddedIn510
        /// </remarks>
        [Obsolete("Obsolete: use ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin, CancellationToken token) instead!")]
        public override ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin) => PurgePump(channel, flow, TimeSpan.FromMinutes(timeInMin), CancellationToken.None);

        /// <summary>
        /// Purges the solvents for channel. Use it after installing a new one into pump
        /// </summary>
        /// <param name="channel">The channel to purge</param>
        /// <param name="flow">The flow to use</param>
        /// <param name="purgeTime">The purge time</param>
        /// <remarks>
        /// api:Availability=AddedIn630
        /// </remarks>
        public override ICL_Reply PurgePump(PumpChannel channel, double flow, TimeSpan purgeTime, CancellationToken token)
        {
            var result = new ICL_Reply();

            // Composition first, then for the numbered sub-channels the solvent selection valve
            // (SSVA/SSVB) position 0 or 1.
            switch (channel)
            {
                case PumpChannel.A:
                    result.AddReply(SendCommand("PCMP 0"));
                    break;

                case PumpChannel.A1:
                    result.AddReply(SendCommand("PCMP 0"));
                    result.AddReply(SendCommand("SSVA 0"));
                    break;

                case PumpChannel.A2:
                    result.AddReply(SendCommand("PCMP 0"));
                    result.AddReply(SendCommand("SSVA 1"));
                    break;

                case PumpChannel.B:
                    result.AddReply(SendCommand("PCMP 100"));
                    break;

                case PumpChannel.B1:
                    result.AddReply(SendCommand("PCMP 100"));
                    result.AddReply(SendCommand("SSVB 0"));
                    break;

                case PumpChannel.B2:
                    result.AddReply(SendCommand("PCMP 100"));
                    result.AddReply(SendCommand("SSVB 1"));
                    break;

                default:
                    result.AddError(string.Format(Strings.ChannelNotValid, channel));
                    break;
            }

            if (result)
            {
                // Sets purge flow and time in minutes with two decimals, so 90 s goes out as 1.50.
                // A purge under 0.005 min formats as ".00".
                result.AddReply(SendCommand($"PFLW {SendCommandPrepare(flow)};PTME {Convert.ToDecimal(purgeTime.TotalMinutes).ToString("#.00", CultureInfo.InvariantCulture)};"));

                if (!result)
                    return result;

                // Waits for event 22131, which ends the purge, with a 10 s margin over the purge
                // time so normal firmware delay does not count as timeout.
                var res = SendAndWaitForEvent("PURG 1", true, new[] { "22131" }, purgeTime.Add(TimeSpan.FromSeconds(10)));

                if (res.Result == ICL_Reply.MethodResult.Timeout)
                {
                    result.AddError(Strings.PurgeTimeoutReached);
                }
                else
                    result = res;
            }

            return result;
        }

        /// <summary>
        /// New shortleak API. Checks the pump for leaks. 
        /// </summary>
        /// The maxPressure is maximum range 1200 bars. But is limited to current HighPressureLimit
        /// <returns>ICL_ReplyLoad</returns>
        /// <remarks>
        /// api:Availability=AddedIn630
        /// </remarks>
        public override ICL_ReplyLoad<double> SystemLeak(double maxPressure)
        {
            var ra = SystemLeak(maxPressure, CancellationToken.None);
            var result = new ICL_ReplyLoad<double>();

            if (ra)
                result.SetReturnValue(ra.ReturnValue.LeakInUlPerMinute);
            else
                result.AddError(ra.ErrorMessage);

            return result;
        }
        #endregion

		#region Pressure Relevant API
        /// <summary>
        /// Returns the actual used HighPressureLimit (for temporary limits) in Bar for the pump.
        /// </summary>
        public override bool GetActualUsedHighPressureLimit(out double value, out string identifier)
        {
            return PressureCluster.GetActualUsedHighPressureLimit(this, out value, out identifier);
        }
        #endregion

        /// <summary>
        /// Stops pump
        /// </summary>
        /// <remarks>
        /// api:Availability=AddedIn610
        /// </remarks>
        public override bool Stop() => base.Stop() & SendCommand("BKPR:STOP").IsAcceptedCommand;
        
        /// <summary>
        /// Sets the compressibility of the solvent setting.
        /// </summary>
        /// <param name="value">The value in 1/bar^-6</param>
        /// <param name="option">The option for submodule or combined module</param>
        /// <param name="throwIfInvalidChannel">throw exception if invalid channel</param>
        /// <remarks>
        /// api:Availability=AddedIn630
        /// </remarks>
        public override ICL_Reply SetCompressibility(double value, CompressibilityOptions option = CompressibilityOptions.ALL, bool throwIfInvalidChannel = false)
        {
            var result = new ICL_Reply();
            var masterValue = value;

            if (option == CompressibilityOptions.ALL || option == CompressibilityOptions.LEFT)
                result.AddReply( SendCommand(FormattableString.Invariant($"ASLV {2},{100.0:F2},{0},{masterValue:F2}")));

            if (option == CompressibilityOptions.ALL || option == CompressibilityOptions.RIGHT)
                result.AddReply(SendCommand(FormattableString.Invariant($"BSLV {2},{100.0:F2},{0},{masterValue:F2}")));

            return result;
        }

        /// <summary>
        /// Standard leak test for the primary piston
        /// </summary>
        /// <param name="channel">The channel</param>
        /// <param name="maxPressure">The maximum pressure</param>
        /// <returns>ICL_ReplyLoad</returns>
        /// <remarks>
        /// api:Availability=AddedIn437
        /// </remarks>
        public ICL_ReplyLoad<double> LeakPrimaryPiston(string channel, double maxPressure)
        {
            var result = new ICL_ReplyLoad<double>();
            // Firmware 06.50 and later use the MDS/LKS command pair; older firmware uses MDL/LKD.
            string pumpKindOfQueryValue = FWRevision >= "06.50" ? "MDS" : "MDL";
            string pumpReadValue = FWRevision >= "06.50" ? "LKS" : "LKD";

            var successEvent = string.Empty;
            
            switch (channel)
            {
                case "A":
                    successEvent = "22141";
                    break;

                case "B":
                    successEvent = "22143";
                    break;

                default:
                    throw new Exception("No such channel available for pump: " + channel);
            }
            
            // Service mode has to be on before the test command is sent and is switched off again
            // once the wait ends.
            Pump2DLcServiceModeEnabled = true;

            //somehow for some module types 2DLC active state is reported wrongly for old fw (up to...?)
            if (FWRevision < "07.30")
            {
                // Firmware below 07.30 first gets ramp rates of 1000 up and down before the test
                // is sent.
                SendCommand("FRUP 1000;FRDW 1000;");
            }

            // Recording starts before the test command so events raised during the test are not
            // lost.
            var container = RecordEvents();
            SendCommand(pumpKindOfQueryValue + channel + " " + SendCommandPrepare(maxPressure));

            // wait for done
            var eventData = WaitForEvent(false, new[] { successEvent }, 600000);

            // clear 2D Service switch again
            Pump2DLcServiceModeEnabled = false;

            // Waits one second before recording stops so late events are still captured.
            System.Threading.Thread.Sleep(1000);

            container.Recording = false;

            var SpeedLimit = container.FindLastEvent(300, 3060);
            var PathLimit = container.FindLastEvent(22457);

            // On 06.50+ a missing path-limit event also counts as timeout, and this check must
            // come before PathLimit.ParamNumber is read below.
            if (eventData == null || (PathLimit == null && FWRevision >= "06.50"))
            {
                result.AddError(Strings.ErrPrimLeakTimeout);
                return result;
            }

            if (SpeedLimit == null)
            {
                result.AddError(Strings.ErrPrimLeakCosyFail);
                return result;
            }

            // Path-limit parameter 2 or higher means a quality fault; 2 and 3 or more map to two
            // different messages.
            if (FWRevision >= "06.50" && PathLimit.ParamNumber > 1)
            {
                string msgToShow;

                if (PathLimit.ParamNumber == 2)
                    msgToShow = Strings.ErrLeakQuality2;
                else
                    msgToShow = Strings.ErrLeakQuality3;

                result.AddError(String.Format(msgToShow, PathLimit.CodeNumber, PathLimit.ParamNumber));
                return result;
            }

            var analogLimit = container.FindLastEvent(300, 1000);
            var digitalLimit = container.FindLastEvent(300, 1001);

            // A limit event 1000 or 1001 under code 300 marks a major leak, and then no leak value
            // is read.
            if (analogLimit != null || digitalLimit != null)
            {
                result.AddError(Strings.ErrPrimMajorLeak);
                return result;
            }

            double value = SendCommand<double>(pumpReadValue + channel + "?", 0);
            result.SetReturnValue(value);

            return result;
        }

        /// <summary>
        /// Standard secondary piston leak test
        /// </summary>
        /// <param name="channel">The channel</param>
        /// <param name="maxPressure">The maximum pressure</param>
        /// <returns></returns>
        /// <remarks>
        /// api:Availability=AddedIn437
        /// </remarks>
        public ICL_ReplyLoad<double> LeakSecondaryPiston(string channel, double maxPressure)
        {
            var result = new ICL_ReplyLoad<double>();
            int leakEventNumber = 0;
            int failEventNumber = 0;
            int leakTimerEventNumber = 22022;
            switch (channel)
            {
                case "A":
                    leakEventNumber = 22141;
                    failEventNumber = 22244;
                    break;

                case "B":
                    leakEventNumber = 22143;
                    failEventNumber = 22245;
                    break;

                default:
                    throw new Exception("No such channel available for pump: " + channel);
            }

            Pump2DLcServiceModeEnabled = true;

            //somehow for some module types 2DLC active state is reported wrongly for old fw (up to...?)
            if (FWRevision < "07.30")
            {
                SendCommand("FRUP 1000;FRDW 1000;");
            }

            var events = RecordEvents();
            SendCommand("MLK" + channel + " " + SendCommandPrepare(maxPressure));
            // Checked straight after sending, to catch a failure reported at once before the long
            // wait.
            if (events.FindLastEvent(failEventNumber) != null)
            {
                result.AddError(string.Format(Strings.ErrMeasureLeakFailedWithChannel, channel));
                Pump2DLcServiceModeEnabled = false;
                return result;
            }

            // Ends on the first of leak done, failure or the 22022 leak timer, which means
            // pressure was not reached; waits up to 300000 ms (5 minutes).
            var eventData = WaitForEvent(false, new[] { leakEventNumber.ToString(CultureInfo.InvariantCulture), failEventNumber.ToString(CultureInfo.InvariantCulture), leakTimerEventNumber.ToString(CultureInfo.InvariantCulture) }, 300000);
            Pump2DLcServiceModeEnabled = false;
            System.Threading.Thread.Sleep(1000);
            events.Recording = false;

            if (eventData == null)
            {
                result.AddError(string.Format(Strings.ErrMeasureLeakTimedOutWithChannel, channel));
                return result;
            }
            if (eventData.CodeNumber == failEventNumber)
            {
                result.AddError(string.Format(Strings.ErrMeasureLeakFailedWithChannel, channel));
                return result;
            }
            if (eventData.CodeNumber == leakTimerEventNumber)
            {
                result.AddError(Strings.ErrPressureNotReached + " " + string.Format(Strings.ErrMeasureLeakFailedWithChannel, channel));
                return result;
            }
            double leak_rate_value = SendCommand<double>("LK" + channel + "?", 0);
            // A read-back below -1000 means no direct leak rate, so the value is taken from the
            // diagnostic list instead.
            if (leak_rate_value < -1000)
            {
                var res = SendCommand("DIAG:LIST \"MLK" + channel + "\"").AdditionalLabDeviceData as LCDiagData;
                foreach (string valStr in res.Data[0].Values)
                {
                    var s = valStr.Split(',');
                    // Takes the third field of the first row that has over three fields, a '2' in
                    // the second and no NaN in the third. If no row matches, an error is returned.
                    if (s.Length > 3 && s[1].Contains("2") && !s[2].Contains("NaN"))
                    {
                        result.SetReturnValue(double.Parse(s[2], CultureInfo.InvariantCulture));
                        return result;
                    }
                }
                result.AddError(Strings.ErrSecLeakFail);
                return result;
            }
            result.SetReturnValue(leak_rate_value);
            return result;
        }

        /// <summary>
        /// Releases pressure in a pump from an active channel.  
        /// </summary>
        /// <remarks>
        /// api:Availability=AddedIn222
        /// </remarks>
        public bool ReleasePressure()
        {
            var result = new ICL_Reply();

            if (UseSecondaryPressureRelease)
            {
                // release pressure
                SendCommand("FLOW 0;");

                // The firmware runs this sequence as list 500: back-pressure start, wait for
                // pressure fall, stop, event 1000, then a short zero-flow purge and event 2000,
                // which the caller waits for.
                var cosyCommands = new List<string>
                {
                    "COSY:NEW 500",
                    "COSY:IPAR 500,'BKPR:STRT 5,5,60'",
                    "COSY:ISEQ 500,'WPRR 0,10,0.1,70'",
                    "COSY:ISEQ 500,'BKPR:STOP'",
                    "COSY:EVNT 500,1000",
                    "COSY:ISEQ 500,'PFLW 0'",
                    "COSY:ISEQ 500,'PTME 0.01'",
                    "COSY:ISEQ 500,'PURG 1'",
                    "COSY:EVNT 500,2000"
                };
                
                // Stops any list 500 still running before it is rebuilt.
                SendCommand("COSY:STOP 500");

                // configure cosy list
                if (!SendCommand(cosyCommands, false).IsAcceptedCommand)
                {
                    result.AddError("Error configuring pressure release cosy list");
                    return false;
                }

                // start cosy list
                result = SendAndWaitForEvent("COSY:STRT 500", true, new string[] { "300,2000" }, TimeSpan.FromSeconds(100));

                if (!result)
                {
                    result.AddError("Timout while trying to release pressure");
                }
            }
            else
            {
                // release pressure
                if (!SendCommand("BKPR:STOP;FLOW 0;PFLW 0;PTME 0.01;").IsAcceptedCommand)
                    return false;
                // Without a list the release is a 0.01 min purge at zero flow, waited for by event
                // 22131 for up to 10 s.
                result = SendAndWaitForEvent("PURG 1", true, new[] { "22131" }, TimeSpan.FromSeconds(10));
            }

            return result.Succeeded;
        }

        /// <summary>
        /// Gets a list of all solventsettings in the pump.
        /// </summary>
        /// Only pumps configured in setup will retrieve solvent settings.
        /// All configured solvent will be returned regardless of solvent settings not having run or having run.
        /// <remarks>
        /// api:Availability=AddedIn630
        /// </remarks>
        public Dictionary<PumpChannel, List<ISolventSetting>> GetSolventSettings()
        {
            var dic = new Dictionary<PumpChannel, List<ISolventSetting>>();

            try
            {
                var all_channel_A_List = SolventCompressibilityCougarB.GetSolventSettings(this, PumpChannel.A);
                var all_channel_B_List = SolventCompressibilityCougarB.GetSolventSettings(this, PumpChannel.B);

                // Pumps with plain A/B channels get two entries; otherwise each sub-channel shares
                // the list of its side (A1 and A2 share A's list).
                if (Channels.Contains(PumpChannel.A))
                {
                    dic.Add(PumpChannel.A, all_channel_A_List);
                    dic.Add(PumpChannel.B, all_channel_B_List);
                }
                else
                {
                    dic.Add(PumpChannel.A1, all_channel_A_List);
                    dic.Add(PumpChannel.A2, all_channel_A_List);

                    dic.Add(PumpChannel.B1, all_channel_B_List);
                    dic.Add(PumpChannel.B2, all_channel_B_List);
                }
            }
            catch(Exception e)
            {
                ICL_History.Instance.AddMessage(this.ModuleID, "Exception while getting solvent settings: " + e.ToString());
                // On any failure the result is empty, not partly filled.
                dic.Clear();
            }
            
            return dic;
        }

        /// <summary>
        /// Activates the specified solventsetting in the pump.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <remarks>
        /// api:Availability=AddedIn630
        /// </remarks>
        public ICL_Reply ActivateSolventSetting(ISolventSetting setting)
        {
            var ret = new ICL_Reply();
            ret.AddReply(SendCommand(setting.SolventSettingCommand));
            return ret;
        }

        #region 2DLC
        public Dictionary<KnownRemoteClientServerIndex, string> Get2DLCValveConfiguration()
        {
            var result = new Dictionary<KnownRemoteClientServerIndex, string>()
            {
                { KnownRemoteClientServerIndex.Pump2DLCASMValve, string.Empty },
                { KnownRemoteClientServerIndex.Pump2DLCDeckValveA, string.Empty },
                { KnownRemoteClientServerIndex.Pump2DLCDeckValveB, string.Empty },
                { KnownRemoteClientServerIndex.Pump2DLCDiverterValve, string.Empty },
                { KnownRemoteClientServerIndex.Pump2DLCSingleStackValve, string.Empty },
                { KnownRemoteClientServerIndex.Pump2DLCStandardDuoValve, string.Empty },
            };

            try
            {
                RemoteServiceController.Refresh();

                foreach (var servers in RemoteServiceController.ConfiguredServersIndexed.Where(i => i.Key == "ValvePath"))
                {
                    foreach (var server in servers.Value)
                    {
                        // Valve servers are stored at index + 1000 in the enum; only the six keys
                        // set up above are ever filled.
                        if (result.ContainsKey((KnownRemoteClientServerIndex)(1000 + server.Index)))
                            result[(KnownRemoteClientServerIndex)(1000 + server.Index)] = server.Server;
                    }
                }
            }
            catch (Exception e)
            {
                ICL_History.Instance.AddMessage(this.ModuleID, "Exception while getting 2DLC valve configuration: " + e.ToString());
            }

            return result;
        }

        public ICL_Reply Set2DLCValvePosition(KnownRemoteClientServerIndex valve, int position)
        {
            var result = new ICL_Reply();

            int valveIndex = -1;
            switch (valve)
            {
                case KnownRemoteClientServerIndex.Pump2DLCASMValve:
                case KnownRemoteClientServerIndex.Pump2DLCStandardDuoValve:
                    //ASM and/or Stacked are configured as Standard Duo valve
                    valveIndex = 0;
                    break;
                case KnownRemoteClientServerIndex.Pump2DLCDeckValveA:
                    valveIndex = 1;
                    break;
                case KnownRemoteClientServerIndex.Pump2DLCDeckValveB:
                    valveIndex = 2;
                    break;
                case KnownRemoteClientServerIndex.Pump2DLCDiverterValve:
                    valveIndex = 3;
                    break;
                case KnownRemoteClientServerIndex.Pump2DLCSingleStackValve:
                    valveIndex = 4;
                    break;
                default:
                    break;
            }

            // An unknown valve is sent as index -1.
            result.AddReply(SendCommand($"P2DLC:VALVE:SWITCH {valveIndex}, {position}"));

            // If the pump is busy afterward, the reply is reported as unsupported.
            if (Status == LC1100ModuleState.Measurement)
            {
                // the TCL command interface always returns 0 for the above commands
                // so we will explicitly return what we want it to
                // if the pump is busy, no matter how many valves we wanted to switch
                // we only can switch one at a time
                // so in that case we want to return an appropriate response
                // this seems to work on Cougar and CompactLC firmware
                result.LCReply.Type = LCReplyData.ReplyType.ReplyImpossible;
                result.LCReply.CodeDescription = Strings.ResourceManager.GetString("ErrValveSwitchingNotAllowed", CultureInfo.InvariantCulture);
                result.LCReply.CodeDescriptionLocalized = Strings.ErrValveSwitchingNotAllowed;
            }

            return result;
        }

        public KnownRemoteClientServerIndex Get2DLCServerIndex(string moduleUniqueIdentifier)
        {
            if (string.IsNullOrEmpty(moduleUniqueIdentifier))
                return KnownRemoteClientServerIndex.Empty;

            try
            {
                RemoteServiceController.Refresh();

                foreach (var servers in RemoteServiceController.ConfiguredServersIndexed.Where(i => i.Key == "ValvePath"))
                {
                    foreach (var server in servers.Value)
                    {
                        // Returns the first defined valve index served by the given module.
                        if (Enum.IsDefined(typeof(KnownRemoteClientServerIndex), 1000 + server.Index) &&
                            server.Server == moduleUniqueIdentifier)
                        {
                            return (KnownRemoteClientServerIndex)(1000 + server.Index);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ICL_History.Instance.AddMessage(this.ModuleID, "Exception while getting 2DLC server index: " + e.ToString());
            }

            return KnownRemoteClientServerIndex.Empty;
        }
        #endregion
        #region System Leak Test
        /// <summary>
        /// Checks the pump for leaks. 
        /// </summary>
        /// <param name="maxPressure">The user defined pressure</param>
        /// <param name="token">An CancellationToken to allow cancellation of the running operation</param>
        /// The maxPressure is maximum range 1200 bars. But is limited to current HighPressureLimit
        /// <remarks>
        /// api:Availability=AddedIn630
        /// </remarks>
        public ICL_ReplyLoad<ISystemLeakResult> SystemLeak(double maxPressure, CancellationToken token)
        {
            // Defaults: no wait and 45 s measurement.
            return SystemLeak(maxPressure, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(45), token);
        }

        /// <summary>
        /// Checks the pump for leaks. 
        /// </summary>
        /// <param name="maxPressure">The user defined pressure</param>
        /// <param name="waitTime">The time to wait before starting measurement </param>
        /// <param name="measurementTime">The time to measure</param>
        /// <param name="token"> An CancellationToken to allow cancellation of the running operation</param>
        /// The maxPressure is maximum range 1200 bars. But is limited to current HighPressureLimit
        /// <remarks>
        /// api:Availability=AddedIn630
        /// </remarks>
        public ICL_ReplyLoad<ISystemLeakResult> SystemLeak(double maxPressure, TimeSpan waitTime, TimeSpan measurementTime, CancellationToken token)
        {
            var rec = new SystemLeakResult();

            //measurement time shall be limited to 15s<=x<=90s
            var minMeasurementTime = TimeSpan.FromSeconds(15);
            var maxMeasurementTime = TimeSpan.FromSeconds(90);

            // Clamps measurement time to 15..90 s, so 5 s becomes 15 s and 120 s becomes 90 s.
            measurementTime = measurementTime < minMeasurementTime ? minMeasurementTime : measurementTime;
            measurementTime = measurementTime > maxMeasurementTime ? maxMeasurementTime : measurementTime;

            rec.ActualMeasurementTime = measurementTime;
            
            var result = new ICL_ReplyLoad<ISystemLeakResult>();
            // The result object is set first so that even on failure the caller gets the
            // measurement time that was used.
            result.SetReturnValue(rec);

            var sigP = new SignalContainer();
            var sigF = new SignalContainer();
            var waitFor = new WaitPressure(sigP, maxPressure);

            // Ramp rates of 100 up and down are set before the pressure run.
            SendCommand("FRUP 100;FRDW 100;");
            try
            {
                // Set Pump 2nd LC active and service mode (for this function it is not distinguishable between
                // service mode sw and service from setup. So setting of pump service mode will take effect)
                Pump2DLcServiceModeEnabled = true;

                RecordSignal(02, sigP);
                RecordSignal(04, sigF);

                //------------------
                //Start the pump with specific pressure
                //------------------
                SendCommand("BKPR:STRT " + SendCommandPrepare(maxPressure) + ",0.1,600");

                //Now check if fail conditions apply before pressure limit is reached
                waitFor.WaitForPressure(60); //it is not 3% of 1000bar, so a bigger value is used

                //Check if cancel is requested
                if (token.IsCancellationRequested)
                    throw new UserCancellation();

                //Wait until pressure is constant
                waitFor.WaitForConstantPressure(
                    50,  //For example, for deviation 0.3 mL/min, and flow variation 0.005 mL/min at 50 MPa, the pressure variation is 0.018 MPa.
                    3, //Per SW team the time for pressure to be constant may varies from system to system, or module to module. For safety, 3 seconds is good enough.
                    (int)rec.ActualMeasurementTime.TotalSeconds + 30, //waitPressureTimeSec (timeout for pressure to be constant)
                    (int)(rec.ActualMeasurementTime.TotalSeconds + 30 + 45)// timeout for waitForPressure
                );

                //Check if cancel is requested
                if (token.IsCancellationRequested)
                    throw new UserCancellation();

                //------------------
                //Record Data and calculate
                //------------------
                int count = (int)((int)rec.ActualMeasurementTime.TotalSeconds * (1000 / sigF.Interval));
                double[] data = sigF.GetLastPoints(count);

                double avr = 0;
                Array.ForEach(data, i => avr += i);
                avr = avr / data.Length;

                // The averaged flow times 1000 is stored as the leak in µl/min.
                rec.LeakInUlPerMinute = avr * 1000;
                rec.FlowData = data;
            }
            catch (UserCancellation)
            {
                result.AddError("User cancellation");
            }
            catch (Exception ex)
            {
                result.AddError(ex.Message);
            }
            finally
            {
                // Always stops the run and releases pressure, then leaves service mode last so the
                // release still runs under it.
                SendCommand("BKPR:STOP");
                sigP.Recording = false;
                sigF.Recording = false;

                //--------------------------------
                //release pressure
                //--------------------------------
                if (!ReleasePressure())
                    result.AddError(Strings.ErrReleasePressure);

                Pump2DLcServiceModeEnabled = false;
            }
            return result;
        }
        #endregion
    }
}
