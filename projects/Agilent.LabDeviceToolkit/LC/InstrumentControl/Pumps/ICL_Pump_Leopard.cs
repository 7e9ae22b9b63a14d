/*
 * Adds binary-pump behaviour on top of ICL_Pump_Binary: an optional cached degasser, a fixed 600
 * high-pressure limit, a timed purge, leak tests and solvent compressibility selection. SystemLeak
 * uploads firmware script 7 as COSY lines and starts it with STRS 7. It then watches recorded
 * piston signals and events, answers the script with COSY:SND values, reads the result with LKML?
 * and deletes the script. The piston leak tests hand their work to SquareHeadLeakMeasurement and
 * call its CleanUp whether the measurement returns or throws.
 */
using System;
using System.Linq;
using System.Threading;

using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
    [ReflectionModule2ClassMapping("[GK]7112|[GK]4782")]
    public class ICL_Pump_Leopard : ICL_Pump_Binary, IBinaryChannelLeakTests, IBinaryChannelLeakTestsWithDamper, IHaveADegasser, ISolventCompressibility
    {
        /// <summary>
        /// Created on the first read of Degasser and reused afterwards; stays null while the DGAS
        /// option is absent.
        /// </summary>
        private IDegasser _Degasser = null;

        internal ICL_Pump_Leopard(IIxteVexDevDrv devDrv, LC1100Module module)
            : base(devDrv, module)
        {
        }

        /// <summary>
        /// Degasser installation (true, false)
        /// </summary>
        public bool DegasserInstalled
        {
            get
            {
                // True only when the option list reported by LcModule contains DGAS; both Degasser
                // and WaitForVacuumReady check this first.
                return LcModule.ModuleOptions.Contains("DGAS");
            }
        }

        public IDegasser Degasser
        {
            get
            {
                // The getter builds the degasser lazily and caches it, so repeated reads return
                // the same instance. Without the option it throws instead of returning null, so
                // callers must test DegasserInstalled first.
                if (DegasserInstalled)
                {
                    if (_Degasser == null)
                    {
                        _Degasser = new Degasser(this, 2);
                    }
                    return _Degasser;
                }
                throw new Exception("Check .DegasserInstalled first to make sure Degasser is available!");
            }
        }

        public override int HighPressureLimit
        {
            get
            {
                // Constant for this pump class and not queried from the device.
                return 600;
            }
        }

        public override ICL_Reply IsSystemLeakSupported
        {
            get
            {
                // Builds a fresh default reply on each read; no command is sent to the pump.
                return new ICL_Reply();
            }
        }

        [Obsolete("Obsolete: use ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin, CancellationToken token) instead!")]
        public override ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin)
        {
            // Converts whole minutes to a TimeSpan and forwards with no cancellation token, so 5
            // gives a 300-second purge that can't be stopped early.
            return PurgePump(channel, flow, TimeSpan.FromMinutes(timeInMin), CancellationToken.None);
        }

        public override ICL_Reply PurgePump(PumpChannel channel, double flow, TimeSpan purgeTime, CancellationToken token)
        {
            // Selects the channel first; if that reply is unsuccessful, no FLOW command is sent
            // and the channel reply is returned.
            ICL_Reply reply = SetChannel(channel);
            if (reply)
            {
                reply.AddReply(SendCommand("FLOW " + SendCommandPrepare(flow)));
                // Runs one pass per second of purge time. The int counter is compared against the
                // fractional total, so 90.5 s gives 91 passes, and zero time gives none but still
                // ends with FLOW 0.
                for (int loop = 0; loop < purgeTime.TotalSeconds; loop++)
                {
                    Thread.Sleep(1000); // 1000ms per time interval
                    // Cancellation is checked only after each one-second sleep, so a request takes
                    // effect within about a second.
                    if (token.IsCancellationRequested)
                    {
                        // On cancellation the flow is set to 0 before returning.
                        reply.AddReply(SendCommand("FLOW 0"));
                        return reply;
                    }
                }
                // Sending FLOW 0 at the normal end leaves the pump at zero flow after a full
                // purge, the same as after a cancelled one.
                reply.AddReply(SendCommand("FLOW 0"));
            }
            return reply;
        }

        public override bool Stop()
        {
            // The reply to KPRS:STOP is ignored; the result combines only the base stop and the
            // script reset.
            SendCommand("KPRS:STOP");
            // The non-short-circuit & makes COSY:RSET run even when base.Stop() fails, resetting
            // any firmware script such as the one SystemLeak starts.
            return base.Stop() & SendCommand("COSY:RSET").IsAcceptedCommand;
        }

        public override bool GetActualUsedHighPressureLimit(out double value, out string identifier)
        {
            // Firmware 07.28 or newer reports the limit through PressureCluster; older revisions
            // use the base class lookup.
            if (FWRevision >= "07.28")
            {
                return PressureCluster.GetActualUsedHighPressureLimit(this, out value, out identifier);
            }
            return base.GetActualUsedHighPressureLimit(out value, out identifier);
        }

        public override ICL_ReplyLoad<double> SystemLeak(double maxPressure)
        {
            ICL_ReplyLoad<double> reply = new ICL_ReplyLoad<double>();

            SignalContainer signalContainer = new SignalContainer();

            // COMP? is read with default 0. A value of 0 or -1 selects channel A and 100 selects
            // channel B. Any mixed value such as 50 ends with an error before any script is sent.
            int intComp = SendCommand<int>("COMP?", 0);
            int activeChannel = -1;

            switch (intComp)
            {
                case -1:
                case 0: // channel A
                    activeChannel = 0;
                    break;
                case 100: // channel B
                    activeChannel = 1;
                    break;
                default:
                    reply.AddError(Strings.ErrInvalidComposition);

                    return reply;
            }

            // Starts recording the active channel's piston signal before the script runs; the
            // samples are examined after the first 5001 event.
            RecordActual(ACTUAL_PISTON, activeChannel, signalContainer);

            // The script raises event 5001 and has a SYNC 7,5001 step, which pairs with the host's
            // COSY:SND 5001 below. Its IF 7,5099 … FI block pairs with the host's optional
            // COSY:SND 5099.
            string[] scriptLines = new string[] {
                "COSY:RSET",
                "COSY:NEW 7",
                "COSY:ISEQ 7,'STRK 40'",
                "COSY:ISEQ 7,'CSTR 40'",
                "COSY:ISEQ 7,'FLOW 0.2'",
                "COSY:ISEQ 7,'WPRS " + SendCommandPrepare(maxPressure - 100) + ",3'", // pressure - 1 bar
                "COSY:ISEQ 7,'FLOW 0.001'",
                "COSY:EVNT 7,5001",
                "COSY:SYNC 7,5001",
                "COSY:IF 7,5099",
                "COSY:ISEQ 7,'FLOW 0.05'",
                "COSY:ISEQ 7,'WSUC " + activeChannel.ToString() + ",1'",
                "COSY:ISEQ 7,'FLOW 0.001'",
                "COSY:FI 7",
                "COSY:WAIT 7,2",
                string.Format("COSY:ISEQ 7,'LKM:STRT {0},{1}'", activeChannel, SendCommandPrepare(maxPressure)),
                "COSY:WAIT 7,1"
            };

            // The script lines are sent before STRS 7. If the start is refused, piston recording
            // stops and script 7 is deleted.
            SendCommand(scriptLines);
            LCReplyData data = SendCommand("STRS 7");
            if (!data.IsAcceptedCommand)
            {
                reply.AddError(data.CodeDescriptionLocalized);
                signalContainer.Recording = false;
                SendCommand("COSY:DEL 7");
                return reply;
            }

            // Event recording must be running so that FindLastEvent can later look for events 2245
            // and 2246.
            EventContainer events = RecordEvents();

            // Waits up to 300000 ms for event 5001. On timeout, both recordings stop and the
            // script is removed.
            if (WaitForEvent(false, new string[] { "300,5001" }, 300000) == null)
            {
                reply.AddError(Strings.ErrPrimLeakTimeout);
                signalContainer.Recording = false;
                events.Recording = false;
                SendCommand("COSY:DEL 7");
                return reply;
            }

            signalContainer.Recording = false;

            // Counts adjacent piston samples that differ, so [5, 5, 6, 7] gives 2; an empty or
            // single-sample record gives 0.
            int changedPressueCount = 0;
            double[] pressurePoints = signalContainer.PointsY;

            for (int pos = 0; pos < (pressurePoints.Length - 1); pos++)
            {
                if (pressurePoints[pos] != pressurePoints[pos + 1])
                    changedPressueCount += 1;
            }

            // For maxPressure 40000 the limit is 401 changes. A count above that sends 5099 first.
            if (changedPressueCount > maxPressure / 100 + 1) // +1 bar because the accuracy
            {
                SendCommand("COSY:SND 5099");
            }

            // Sent in every case after the optional 5099, matching the script's SYNC 7,5001 step.
            SendCommand("COSY:SND 5001");

            // Waits at most another 300 s for event 111. Recording then stops so the done and fail
            // events can be searched.
            LCEventData eventAfterMeasure = WaitForEvent(false, new string[] { "111" }, 300000);

            events.Recording = false;

            LCEventData eventPrimaryLeakMeasureFail = events.FindLastEvent(2246);
            LCEventData eventPrimaryLeakMeasureDone = events.FindLastEvent(2245);

            // A timeout is reported before the event checks. A fail event, or a missing done
            // event, reports a major leak, with the event's own text first.
            if (eventAfterMeasure == null)
            {
                reply.AddError(Strings.ErrMeasureLeakTimedOut);
            }
            else if (eventPrimaryLeakMeasureFail != null || eventPrimaryLeakMeasureDone == null)
            {
                reply.AddError(string.Format("{0}. {1}", eventAfterMeasure.CodeDescriptionLocalized, Strings.ErrPrimMajorLeak));
            }
            else
            {
                // The LKML? value at index 2 is divided by 1000 to give the returned leak; index 1
                // is the pressure reached.
                double leak = SendCommand<double>("LKML?", 2) / 1000; // result channel A/B

                double measurePressure = SendCommand<double>("LKML?", 1); // input pressure
                // With maxPressure 40000 the floor is 19950. A lower reading adds an error, but
                // the leak value is still set.
                if (measurePressure < (maxPressure - 100) / 2) // maxpressure - 1 bar / 2
                {
                    reply.AddError(Strings.ErrLeakFailPressureToLow);
                }

                reply.SetReturnValue(leak);
            }

            // The script is deleted here and on the early returns above.
            SendCommand("COSY:DEL 7");

            return reply;
        }

        /// <summary>
        /// Secondary piston leak measurement
        /// </summary>
        /// <param name="channel">A/A2/B/B2</param>
        /// <param name="maxPressure">800 bar max</param>
        /// <returns>Reply includes leak rate if successful, error message(s) if failed.</returns>
        public ICL_ReplyLoad<double> LeakSecondaryPiston(string channel, double maxPressure)
        {
            // Assumes a damper is installed.
            return LeakSecondaryPiston(channel, maxPressure, true);
        }

        /// <summary>
        /// Secondary piston leak measurement supports non-installed damper
        /// </summary>
        /// <param name="channel">A/A2/B/B2</param>
        /// <param name="maxPressure">800 bar max</param>
        /// <param name="damperInstalled">Damper installed</param>
        /// <returns>Reply includes leak rate if successful, error message(s) if failed.</returns>
        public ICL_ReplyLoad<double> LeakSecondaryPiston(string channel, double maxPressure, bool damperInstalled)
        {
            // The measurement object does the work; CleanUp runs in finally whether Measure
            // returns or throws.
            SquareHeadLeakMeasurement meas = new SquareHeadLeakMeasurement(this);
            ICL_ReplyLoad<double> reply = new ICL_ReplyLoad<double>();
            try
            {
                reply = meas.Measure(channel, SquareHeadLeakMeasurement.Piston.Secondary, maxPressure, damperInstalled);
            }
            catch (Exception ex)
            {
                // The full exception text goes to the history log under ModuleID. The caller only
                // gets a channel-specific error in the fresh reply created above.
                ICL_History.Instance.AddMessage(ModuleID, "Exception in LeakSecondaryPiston:\r\n" + ex.ToString());
                reply.AddError(string.Format(Strings.ErrMeasureLeakFailedWithChannel, channel));
            }
            finally
            {
                meas.CleanUp();
            }
            return reply;
        }

        /// <summary>
        /// Primary piston leak measurement
        /// </summary>
        /// <param name="channel">A / A2 / B / B2 </param>
        /// <param name="maxPressure">800 bar max</param>
        /// <returns>Reply includes leak rate if successful, error message(s) if failed.</returns>
        public ICL_ReplyLoad<double> LeakPrimaryPiston(string channel, double maxPressure)
        {
            // Assumes a damper is installed.
            return LeakPrimaryPiston(channel, maxPressure, true);
        }

        /// <summary>
        /// Primary piston leak measurement supports non-installed damper
        /// </summary>
        /// <param name="channel">A / A2 / B / B2 </param>
        /// <param name="maxPressure">800 bar max</param>
        /// <param name="damperInstalled">Damper installed</param>
        /// <returns>Reply includes leak rate if successful, error message(s) if failed.</returns>
        public ICL_ReplyLoad<double> LeakPrimaryPiston(string channel, double maxPressure, bool damperInstalled)
        {
            SquareHeadLeakMeasurement meas = new SquareHeadLeakMeasurement(this);
            ICL_ReplyLoad<double> reply = new ICL_ReplyLoad<double>();
            try
            {
                reply = meas.Measure(channel, SquareHeadLeakMeasurement.Piston.Primary, maxPressure, damperInstalled);
            }
            catch (Exception ex)
            {
                ICL_History.Instance.AddMessage(ModuleID, "Exception in LeakPrimaryPiston:\r\n" + ex.ToString());
                reply.AddError(string.Format(Strings.ErrMeasureLeakFailedWithChannel, channel));
            }
            finally
            {
                meas.CleanUp();
            }
            return reply;
        }

        #region ISolventCompressibility

        public System.Collections.Generic.Dictionary<PumpChannel, System.Collections.Generic.List<ISolventSetting>> GetSolventSettings()
        {
            // Builds one entry per pump channel. Each entry lists every item of
            // SolventCompressibilityLeopard.PossibleSolvents after setting that item's
            // AffectingChannel to the channel.
            return Channels.ToDictionary(channel => channel, channel => SolventCompressibilityLeopard.PossibleSolvents.Select(s => { s.AffectingChannel = channel; return (ISolventSetting)s; }).ToList());
        }

        public ICL_Reply ActivateSolventSetting(ISolventSetting setting)
        {
            // Reads both channels' current CCBL values so that the channel not being changed can
            // be sent back as it was.
            int channelA = SendCommand<int>("CCBL?", 0);
            int channelB = SendCommand<int>("CCBL?", 1);

            ICL_Reply reply = new ICL_Reply();

            // The first letter of the channel name picks the slot. For A2 with channel B at 7, the
            // command becomes CCBL followed by the setting's command, a comma and 7.
            reply.AddReply(SendCommand("CCBL " +
                ((setting.AffectingChannel.ToString().StartsWith("A")) ? setting.SolventSettingCommand : channelA.ToString()) + "," +
                ((setting.AffectingChannel.ToString().StartsWith("B")) ? setting.SolventSettingCommand : channelB.ToString())));
            return reply;
        }

        #endregion

        public ICL_Reply WaitForVacuumReady(TimeSpan timeout, CancellationToken token)
        {
            var reply = new ICL_Reply();
            // Without a degasser there is nothing to wait for, so an empty reply is returned at
            // once. Otherwise the method waits on not-ready bit 28 with the given timeout and
            // token.
            if (!DegasserInstalled)
            {
                return reply;
            }
            return WaitForNotReadyBitCleared(28, timeout, token);
        }
    }
}
