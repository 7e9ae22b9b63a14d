/*
 * Drives a family of quaternary pumps through text commands, adding the following to the iso/quat
 * base: channel selection and purging, degasser access, a system leak test, per-piston leak tests,
 * pressure release and solvent compressibility settings. Most operations send commands, may record
 * signals or events, and then wait for an event code or a pressure condition. The outcome goes
 * into an ICL_Reply or ICL_ReplyLoad, whose truth value callers test. SystemLeak calls
 * ReleasePressure in its finally block, so every leak test ends with a release attempt.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
    /// <summary>
    /// The mapping pattern covers G or K followed by 4204, 7104 or 7131, the same type families
    /// that HighPressureLimit tells apart.
    /// </summary>
    [ReflectionModule2ClassMapping("([GK])(4204|7104|7131)")]
    public class ICL_Pump_Wildcat : ICL_Pump_IsoQuat, ISolventCompressibility,
                                    ISingleChannelLeakTests, IHaveADegasser, ISystemLeak

    {
        #region initialization
        internal ICL_Pump_Wildcat(IIxteVexDevDrv devDrv, LC1100Module module)
            : base(devDrv, module)
        { }
        #endregion

        #region ISingleChannelLeakTests
        /// <summary>
        /// Created on the first read of Degasser and reused after that.
        /// </summary>
        private IDegasser _Degasser;

        /// <summary>
        /// True only when the module option list contains the exact entry "DGAS". Degasser and
        /// WaitForVacuumReady both depend on it.
        /// </summary>
        public bool DegasserInstalled
        {
            get
            {
                return LcModule.ModuleOptions.Contains("DGAS");
            }
        }
        /// <summary>
        /// Chooses which branch ReleasePressure takes: true runs the stored command list, false
        /// uses a short purge.
        /// </summary>
        public bool UseSecondaryPressureRelease { get; set; }
        #endregion

        #region ICL_Pump_IsoQuat
        public override bool AutomatedPurgeValve
        {
            get { return true; }
        }
        #endregion

        #region IHaveADegasser
        /// <summary>
        /// Throws instead of returning null when no degasser is installed, so callers must check
        /// DegasserInstalled first.
        /// </summary>
        public IDegasser Degasser
        {
            get
            {
                if (DegasserInstalled)
                {
                    if (_Degasser == null)
                    {
                        _Degasser = new Degasser(this, 4);
                    }
                    return _Degasser;
                }
                throw new Exception("Check .DegasserInstalled first to make sure Degasser is available!");
            }
        }

        /// <summary>
        /// Without a degasser this returns a new, empty reply at once and does not wait. Otherwise
        /// it hands off to WaitForNotReadyBitCleared for bit 13 with the given timeout and token.
        /// </summary>
        public ICL_Reply WaitForVacuumReady(TimeSpan timeout, CancellationToken token)
        {
            ICL_Reply ret = new ICL_Reply();
            if (!DegasserInstalled)
            {
                return ret;
            }

            return WaitForNotReadyBitCleared(13, timeout, token);
        }
        #endregion

        #region ICLisVIPCapable implementation
        /// <summary>
        /// The C variants are tested before the plain 7104/7131 pattern, because that pattern also
        /// matches them. G7104C gives 800. G7104 gives 1300 unless its original type matches a C
        /// variant, in which case it gives 800. Any other type falls back to the base value.
        /// </summary>
        public override int HighPressureLimit
        {
            get
            {
                if (MatchesType(@"[GK]4204"))
                {
                    return 1200;
                }
                else if (MatchesType(@"([GK])(7104C|7131C)"))
                {
                    return 800;
                }
                else if (MatchesType(@"([GK])(7104|7131)"))
                {
                    if (MatchesTypeOriginal(@"([GK])(7104C|7131C)"))
                    {
                        return 800;
                    }
                    return 1300;
                }
                else
                { return base.HighPressureLimit; }
            }
        }
        #endregion

        #region ICL_Pump override implementation
        /// <summary>
        /// Returns a new list on each call, so callers may change it. GetSolventSettings walks it
        /// to build one entry per channel.
        /// </summary>
        public override List<PumpChannel> Channels
        {
            get
            {
                return new List<PumpChannel>
                    { PumpChannel.A, PumpChannel.B, PumpChannel.C, PumpChannel.D };
            }
        }
        #endregion

        #region ISystemLeak
        /// <summary>
        /// Returns a new reply with nothing added to it.
        /// </summary>
        public override ICL_Reply IsSystemLeakSupported
        {
            get
            {
                return new ICL_Reply();
            }
        }
        #endregion

        #region ICL_Pump_IsoQuat overrides
        /// <summary>
        /// Casts the first reply parameter to int, so 2.0 maps to XWing. A rejected query, or any
        /// value outside -2..2, gives Unknown.
        /// </summary>
        public override McgvState Mcgv
        {
            get
            {
                LCReplyData reply = SendCommand("MCGV:TYPE?");
                if (!reply.IsAcceptedCommand)
                {
                    return McgvState.Unknown;
                }
                switch ((int)reply.GetDoubleParam(0))
                {
                    case -2: return McgvState.Defective;
                    case -1: return McgvState.NotConnected;
                    case 0: return McgvState.Unknown;
                    case 1: return McgvState.Default;
                    case 2: return McgvState.XWing;
                    default: return McgvState.Unknown;
                }
            }
        }

        /// <summary>
        /// Only the COMP reply is collected; the QPCP command after it is sent for its effect, and
        /// its acceptance does not affect the result. Channel A uses -1 in all three COMP slots and
        /// zeros for QPCP. B, C and D each put 100 into the first, second or third slot.
        /// </summary>
        public override ICL_Reply SetChannel(PumpChannel channel)
        {
            ICL_Reply reply = new ICL_Reply();
            switch (channel)
            {
                case PumpChannel.A:
                    reply.AddReply(SendCommand("COMP -1,-1,-1"));
                    SendCommand("QPCP 0,0,0");
                    break;
                case PumpChannel.B:
                    reply.AddReply(SendCommand("COMP 100,-1,-1"));
                    SendCommand("QPCP 100,0,0");
                    break;
                case PumpChannel.C:
                    reply.AddReply(SendCommand("COMP -1,100,-1"));
                    SendCommand("QPCP 0,100,0");
                    break;
                case PumpChannel.D:
                    reply.AddReply(SendCommand("COMP -1,-1,100"));
                    SendCommand("QPCP 0,0,100");
                    break;
                default:
                    reply.AddError(string.Format(Strings.ChannelNotValid, channel));
                    break;
            }

            return reply;
        }

        /// <summary>
        /// The pressure argument is ignored, and the same five flows are offered in descending
        /// order.
        /// </summary>
        public override List<int> GetPossiblePurgeFlows(double pressure)
        {
            return new List<int> { 5, 4, 3, 2, 1 };
        }

        [Obsolete("Obsolete: use ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin, CancellationToken token) instead!")]
        public override ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin)
        {
            return this.PurgePump(channel, flow, TimeSpan.FromMinutes(timeInMin), CancellationToken.None);
        }

        /// <summary>
        /// Sends QPCP for the channel, then sets purge flow and time, starts the purge with PURG 1
        /// and waits for event 29128. An invalid channel puts an error in the reply, so none of the
        /// purge commands are sent.
        /// </summary>
        public override ICL_Reply PurgePump(PumpChannel channel, double flow, TimeSpan purgeTime, CancellationToken token)
        {
            ICL_Reply reply = new ICL_Reply();
            switch (channel)
            {
                case PumpChannel.A:
                    reply.AddReply(SendCommand("QPCP 0,0,0"));
                    break;
                case PumpChannel.B:
                    reply.AddReply(SendCommand("QPCP 100,0,0"));
                    break;
                case PumpChannel.C:
                    reply.AddReply(SendCommand("QPCP 0,100,0"));
                    break;
                case PumpChannel.D:
                    reply.AddReply(SendCommand("QPCP 0,0,100"));
                    break;
                default:
                    reply.AddError(string.Format(Strings.ChannelNotValid, channel));
                    break;
            }
            if (reply)
            {
                // Purge time is written in minutes with two decimals in the invariant culture. For
                // example, a two-minute TimeSpan becomes PTME 2.00.
                string cmdLine = "PFLW " + SendCommandPrepare(flow) + ";PTME " + Convert.ToDecimal(purgeTime.TotalMinutes).ToString("#.00", CultureInfo.InvariantCulture) + ";";
                reply.AddReply(SendCommand(cmdLine));
                if (!reply)
                {
                    return reply;
                }
                // The wait allows 5 seconds beyond the purge time. On a timeout the error is added
                // to the existing reply; otherwise the event reply replaces it entirely.
                ICL_Reply replySendEvent = SendAndWaitForEvent("PURG 1", true, new string[] { "29128" }, purgeTime.Add(TimeSpan.FromSeconds(5)));
                if (replySendEvent.Result == ICL_Reply.MethodResult.Timeout)
                {
                    reply.AddError(Strings.PurgeTimeoutReached);
                }
                else
                {
                    reply = replySendEvent;
                }
            }
            return reply;
        }

        /// <summary>
        /// Reads the module's "Pump" state machine entry, and a missing entry gives false. If the
        /// code is already 29116, no command is sent and the result is true. Otherwise PUMP 1 is
        /// sent and the method waits for state 29116 with a limit of 60.
        /// </summary>
        public override bool SwitchOn()
        {
            LCEventData StateEvent = this.DevDrv.LookupStateMachine(this.LcModule, "Pump");
            if (StateEvent == null)
            { return false; }

            bool WorkResult = true;
            if (StateEvent.CodeNumber != 29116)
            {
                if (!SendCommand("PUMP 1").IsAcceptedCommand)
                { return false; }

                WorkResult &= WaitForDefinedState(29116, 60);
            }
            return WorkResult;
        }

        public override bool DoMakeReady()
        {
            return this.SwitchOn();
        }

        /// <summary>
        /// The non-short-circuit &amp; sends BKPR:STOP even when base.Stop returns false. The
        /// result is true only if both succeed.
        /// </summary>
        public override bool Stop()
        {
            return base.Stop() & SendCommand("BKPR:STOP").IsAcceptedCommand;
        }
        #endregion

        #region ISystemLeak
        /// <summary>
        /// Runs the cancellable overload with its default times and reduces the result to the leak
        /// value. On failure only the error message is copied.
        /// </summary>
        public override ICL_ReplyLoad<double> SystemLeak(double maxPressure)
        {
            var pr = this.SystemLeak(maxPressure, CancellationToken.None);
            var result = new ICL_ReplyLoad<double>();
            if (pr)
            {
                result.SetReturnValue(pr.ReturnValue.LeakInUlPerMinute);
            }
            else
            {
                result.AddError(pr.ErrorMessage);
            }
            return result;
        }

        public ICL_ReplyLoad<ISystemLeakResult> SystemLeak(double maxPressure, CancellationToken token)
        {
            return this.SystemLeak(maxPressure, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(45), token);
        }
        /// <summary>
        /// Records pressure and flow, raises the pressure to maxPressure and waits for it to
        /// settle. It then measures over measurementTime and computes the leak from two parameters
        /// of the ACT:TIVO? reply.
        /// </summary>
        public ICL_ReplyLoad<ISystemLeakResult> SystemLeak(double maxPressure, TimeSpan waitTime, TimeSpan measurementTime, CancellationToken token)
        {
            var result = new SystemLeakResult();
            var minimumMeasurementTime = TimeSpan.FromSeconds(15);
            var maximumMeasurementTime = TimeSpan.FromSeconds(120);

            // Measurement time is clamped to 15..120 seconds, so 10 s becomes 15 s and 200 s
            // becomes 120 s. The clamped value is the one reported in the result.
            measurementTime = measurementTime < minimumMeasurementTime ? minimumMeasurementTime : measurementTime;
            measurementTime = measurementTime > maximumMeasurementTime ? maximumMeasurementTime : measurementTime;

            result.ActualMeasurementTime = measurementTime;

            // Wait time is clamped to 5..120 seconds; for example, 2 s becomes 5 s.
            waitTime = waitTime > maximumMeasurementTime ? maximumMeasurementTime : waitTime;
            waitTime = waitTime < TimeSpan.FromSeconds(5) ? TimeSpan.FromSeconds(5) : waitTime;

            // The result object is attached before any command runs, so even a failed run returns
            // it with ActualMeasurementTime set.
            var returnedWL = new ICL_ReplyLoad<ISystemLeakResult>();
            returnedWL.SetReturnValue(result);
            SignalContainer PressureContainer = new SignalContainer();
            SignalContainer FlowContainer = new SignalContainer();
            var pressureWaiter = new WaitPressure(PressureContainer, maxPressure);

            this.SendCommand("FRUP 100;FRDW 100;");
            try
            {
                // Signal 2 feeds PressureContainer, which pressureWaiter watches. The flow signal
                // is found by the name "Flow" on Instrument.ActivePump.
                this.RecordSignal(2, PressureContainer);
                var leakThresholdSignalId = Instrument.ActivePump.Signals.FirstOrDefault(s => s.Name.Equals("Flow")).Id;
                this.RecordSignal(leakThresholdSignalId, FlowContainer);

                this.SendCommand("BKPR:STRT " + SendCommandPrepare(maxPressure) + ",0.15,600", "MeasureLeak");

                // Cancellation is checked only between waits. The UserCancellation thrown here
                // lands in the catch, which stores its message, and the finally still stops
                // recording and releases pressure.
                pressureWaiter.WaitForPressure(60);
                if (token.IsCancellationRequested)
                {
                    throw new UserCancellation();
                }

                // The settling wait passes waitTime in whole seconds and 125, which is the
                // 120-second maximum plus 5.
                pressureWaiter.WaitForConstantPressure(50, 3, (int)waitTime.TotalSeconds, (int)(maximumMeasurementTime.TotalSeconds) + 5);
                if (token.IsCancellationRequested)
                {
                    throw new UserCancellation();
                }

                // The TIVO period is measurementTime plus 10 seconds, written in minutes. For
                // example, 45 s becomes 55 s, which is sent as 0.92.
                this.SendCommand("TIVO " + measurementTime.Add(TimeSpan.FromSeconds(10)).TotalMinutes.ToString("0.00", CultureInfo.InvariantCulture), "MeasureLeak");
                pressureWaiter.WaitForConstantPressure(15, 3, (int)(measurementTime.Add(waitTime)).TotalSeconds, (int)(maximumMeasurementTime.TotalSeconds) + 5);
                if (token.IsCancellationRequested)
                {
                    throw new UserCancellation();
                }

                this.SendCommand("TIVO:STOP", "MeasureLeak");

                // Number of flow points to keep is measurement seconds times 1000 / Interval. For
                // example, 45 s with an Interval of 500 gives 90 points, taken from the end of the
                // recording.
                var totalTests = (int)result.ActualMeasurementTime.TotalSeconds * (1000.0 / FlowContainer.Interval);
                var flowdata = FlowContainer.GetLastPoints((int)totalTests);

                var pum30 = SendCommand<double>("ACT:TIVO?", 1);
                var pum43 = SendCommand<double>("ACT:TIVO?", 0);

                // Leak equals parameter 1 times 1000, divided by parameter 0. For example, values
                // 0.05 and 2 give 25.
                var leakmax = ((double)pum30 * 1000) / ((double)pum43);

                result.LeakInUlPerMinute = leakmax;
                result.FlowData = flowdata;
            }
            catch (Exception ex)
            {
                returnedWL.AddError(ex.Message);
            }
            finally
            {
                // Always stops TIVO and both recordings, then releases pressure. A failed release
                // adds an error even after a successful measurement.
                this.SendCommand("TIVO:STOP");
                PressureContainer.Recording = false;
                FlowContainer.Recording = false;

                if (!ReleasePressure())
                {
                    returnedWL.AddError(Strings.ErrReleasePressure);
                }
            }

            return returnedWL;
        }

        public ICL_Reply ReleasePressure()
        {
            var reply = new ICL_Reply();
            // The secondary path stops BKPR and flow, then redefines command list 500 and starts
            // it. COSY:STOP 500 is sent before the list is redefined.
            if (UseSecondaryPressureRelease)
            {
                SendCommand("BKPR:STOP;FLOW 0;");
                var cosyList = new List<string> {
                  "COSY:NEW 500"
                , "COSY:IPAR 500,'BKPR:STRT 5,5,60'"
                , "COSY:ISEQ 500,'WPRR 0,10,0.1,70'"
                , "COSY:ISEQ 500,'BKPR:STOP'"
                , "COSY:EVNT 500,1000"
                , "COSY:ISEQ 500,'VAPO 7,0.05'"
                , "COSY:EVNT 500,2000" };
                SendCommand("COSY:STOP 500");
                if (!SendCommand(cosyList, true).IsAcceptedCommand)
                {
                    reply.AddError("Error configuring pressure release cosy list");
                    return reply;
                }
                // The awaited event string contains 2000, the same number as the list's last
                // COSY:EVNT entry, and the wait is limited to 100 seconds. A failed wait adds a
                // timeout error.
                reply = this.SendAndWaitForEvent("COSY:STRT 500", true, new string[] { "300,2000" }, TimeSpan.FromSeconds(100));
                if (!reply)
                {
                    reply.AddError("Timout while trying to release pressure");
                }
            }
            else
            {
                // The default path stops BKPR, sets a zero purge flow with a 0.01-minute purge
                // time, starts a purge and waits for event 29128 with a limit of 10000.
                SendCommand("BKPR:STOP");
                SendCommand("PFLW 0; PTME 0.01");
                reply = SendAndWaitForEvent("PURG 1", true, new string[] { "29128" }, 10000);
            }

            return reply;
        }
        #endregion

        #region Leak Measurement Calculation
        /// <summary>
        /// Hands off to PressureCluster, which briefly sets the user limit to HighPressureLimit and
        /// restores it afterwards.
        /// </summary>
        public override bool GetActualUsedHighPressureLimit(out double value, out string identifier)
        {
            return PressureCluster.GetActualUsedHighPressureLimit(this, out value, out identifier);
        }

        /// <summary>
        /// Event recording starts before MPD is sent, so events raised by the command itself are
        /// caught. After waiting up to 180000 for 29112 or 29114, and one more second for late
        /// events, checks run in a fixed order. A missing 29189 or no wait result means timeout. A
        /// missing 300/3063 means a list failure. Code 29114 means failure. A 29189 parameter above
        /// 1 means poor quality. Event 300 with 1000 or 1001 means a major leak. Only then is MPDF?
        /// read.
        /// </summary>
        public ICL_ReplyLoad<double> LeakPrimaryPiston(double maxPressure)
        {
            var result = new ICL_ReplyLoad<double>();
            // Firmware below 07.30 gets FRUP/FRDW set to 1000 before the test.
            if (this.FWRevision < "07.30")
            {
                this.SendCommand("FRUP 1000;FRDW 1000;");
            }
            var events = this.RecordEvents();
            var passEvent = 29112;
            var failEvent = 29114;
            this.SendCommand("MPD " + SendCommandPrepare(maxPressure));

            // A fail event already recorded right after MPD ends the test at once, and recording
            // is stopped on this path too.
            if (events.FindLastEvent(failEvent) != null)
            {
                events.Recording = false;
                result.AddError(Strings.ErrMeasureLeakFailed);
                return result;
            }

            var eventWL = this.WaitForEvent(false, new string[] { passEvent.ToString(CultureInfo.InvariantCulture), failEvent.ToString(CultureInfo.InvariantCulture) }, 180000);
            Thread.Sleep(1000); // wait for all events 

            events.Recording = false;

            var cosySuccessOption3 = events.FindLastEvent(300, 3063);
            var errorEvent = events.FindLastEvent(29189);
            if ((errorEvent == null) || (eventWL == null))
            {
                result.AddError(Strings.ErrPrimLeakTimeout);
                return result;
            }

            if (cosySuccessOption3 == null)
            {
                result.AddError(Strings.ErrPrimLeakCosyFail);
                return result;
            }

            if (eventWL.CodeNumber == failEvent)
            {
                result.AddError(Strings.ErrMeasureLeakFailed);
                return result;
            }

            // Parameter 2 selects the quality-2 message; any higher value selects the quality-3
            // message.
            if (errorEvent.ParamNumber > 1)
            {
                var errorString = errorEvent.ParamNumber == 2 ? Strings.ErrLeakQuality2 : Strings.ErrLeakQuality3;

                result.AddError(string.Format(errorString, errorEvent.CodeNumber, errorEvent.ParamNumber));
                return result;
            }

            var majorLeak1 = events.FindLastEvent(300, 1000);
            var majorLeak2 = events.FindLastEvent(300, 1001);
            if ((majorLeak1 != null) || (majorLeak2 != null))
            {
                result.AddError(Strings.ErrPrimMajorLeak);
                return result;
            }

            var ret = this.SendCommand<double>("MPDF?");
            result.SetReturnValue(ret);
            return result;
        }

        /// <summary>
        /// Follows the same steps as LeakPrimaryPiston but uses MSS. After the wait, the only
        /// errors are no wait result (timeout) or the fail code, and the value comes from MSSF?.
        /// </summary>
        public ICL_ReplyLoad<double> LeakSecondaryPiston(double maxPressure)
        {
            var result = new ICL_ReplyLoad<double>();
            if (this.FWRevision < "07.30")
            {
                this.SendCommand("FRUP 1000;FRDW 1000;");
            }
            var events = this.RecordEvents();
            var passEvent = 29112;
            var failEvent = 29114;
            this.SendCommand("MSS " + SendCommandPrepare(maxPressure));

            if (events.FindLastEvent(failEvent) != null)
            {
                events.Recording = false;
                result.AddError(Strings.ErrMeasureLeakFailed);
                return result;
            }

            var eventWL = this.WaitForEvent(false, new string[] { passEvent.ToString(CultureInfo.InvariantCulture), failEvent.ToString(CultureInfo.InvariantCulture) }, 180000);
            Thread.Sleep(1000); // wait for all events 

            events.Recording = false;

            if (eventWL == null)
            {
                result.AddError(Strings.ErrMeasureLeakTimedOut);
                return result;
            }

            if (eventWL.CodeNumber == failEvent)
            {
                // pump failed leak measurement
                result.AddError(Strings.ErrMeasureLeakFailed);
                return result;
            }

            var ret = SendCommand<double>("MSSF?");
            result.SetReturnValue(ret);
            return result;

        }
        #endregion

        #region ISolventCompressiblity

        /// <summary>
        /// Builds one settings list per channel through SolventCompressibilityWildcat. If any
        /// channel throws, the exception is logged to history and the whole dictionary is cleared,
        /// so callers get all channels or none.
        /// </summary>
        public Dictionary<PumpChannel, List<ISolventSetting>> GetSolventSettings()
        {
            var dict = new Dictionary<PumpChannel, List<ISolventSetting>>();
            try
            {
                this.Channels.ForEach(c => { dict.Add(c, SolventCompressibilityWildcat.GetSolventSettings(this, c)); });
            }
            catch (Exception ex)
            {
                ICL_History.Instance.AddMessage(this.ModuleID, "Exception while getting solvent settings: " + ex.ToString());
                dict.Clear();
            }

            return dict;
        }

        /// <summary>
        /// Sends the setting's SolventSettingCommand unchanged as a command and wraps the device
        /// reply.
        /// </summary>
        public ICL_Reply ActivateSolventSetting(ISolventSetting setting)
        {
            ICL_Reply reply = new ICL_Reply();
            reply.AddReply(this.SendCommand(setting.SolventSettingCommand));
            return reply;
        }
        #endregion
    }
}
