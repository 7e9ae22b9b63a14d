/*
 * Adds single-channel pump behaviour on top of ICL_Pump_IsoQuat: an optional cached degasser, a
 * valve type query, a stop that also resets firmware scripts, and leak tests. SystemLeak and
 * LeakPrimaryPiston both upload firmware script 7 as COSY lines, start it with STRS 7 and record
 * events until event 0111 arrives or 300 seconds pass. Each run is then judged by which of events
 * 2245, 2246, 2249 or 2251 appeared, and the leak is read with LKML?. LeakSecondaryPiston reuses
 * SystemLeak after changing FRMP, STRK and the user pressure limit, and restores all three
 * afterwards.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;
using System;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
    [ReflectionModule2ClassMapping("[GK]711[01]|[GK]5654")]
    public class ICL_Pump_Tiger : ICL_Pump_IsoQuat, ISingleChannelLeakTests, IHaveADegasser
    {
        /// <summary>
        /// Created lazily by Degasser and kept for later reads; remains null while the DGAS option
        /// is absent.
        /// </summary>
        private IDegasser _Degasser = null;
        /// <summary>
        /// Degasser installation (true, false)
        /// </summary>
        public bool DegasserInstalled
        {
            get
            {
                return LcModule.ModuleOptions.Contains("DGAS");
            }
        }

        public IDegasser Degasser
        {
            get
            {
                // Follows the same lazy, throw-if-missing rule as the binary pump, but passes 4
                // instead of 2 to the Degasser constructor.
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

        internal ICL_Pump_Tiger(IIxteVexDevDrv devDrv, LC1100Module module)
            : base(devDrv, module)
        {
        }

        public override McgvState Mcgv
        {
            get
            {
                // Only an accepted reply whose first parameter truncates to 1 maps to XWing; a
                // refused query or any other type reads as Unknown. Each read sends a new query.
                var data = SendCommand("MCGV:TYPE?");
                if (data.IsAcceptedCommand && 1 == (int)data.GetDoubleParam(0)) // 1 our old MCGV with X-Wing
                {
                    return McgvState.XWing;
                }
                return McgvState.Unknown;
            }
        }

        public override bool Stop()
        {
            SendCommand("KPRS:STOP");
            // The single & runs COSY:RSET even when base.Stop() returns false.
            return base.Stop() & SendCommand("COSY:RSET").IsAcceptedCommand;
        }

        public override ICL_ReplyLoad<double> SystemLeak(double maxPressure)
        {
            // Multiplied by 1000 to give the 300000 ms event wait.
            int StartDelay = 300; // Delay 
            ICL_ReplyLoad<double> reply = new ICL_ReplyLoad<double>();
            // For maxPressure 40000 the script waits for 39900, and the pressure check later needs
            // at least 19950.
            double pressureThreshold = maxPressure - 100; // 1bar before maxpressure
            string[] scriptLines = new string[0];
            // Only channel 0 is used. The script ramps at FLOW 1 to the threshold, marks events
            // 1000 and 1001 around the FLOW 0.1 and WSUC 0,1 steps, stops flow, and starts
            // LKM:STRT with maxPressure.
            scriptLines = new[] { "COSY:RSET",
                    "COSY:NEW 7",
                    "COSY:ISEQ 7,'STRK 40'",
                    "COSY:ISEQ 7,'FLOW 1'",
                    "COSY:ISEQ 7,'WPRS " + SendCommandPrepare(pressureThreshold) + ",1'",

                    "COSY:EVNT 7,1000",
                    "COSY:ISEQ 7, 'FLOW 0'",
                    "COSY:ISEQ 7,'FLOW 0.1'",
                    "COSY:ISEQ 7,'WSUC 0,1'",
                    "COSY:EVNT 7,1001",
                    "COSY:WAIT 7,1",

                    "COSY:ISEQ 7,'FLOW 0'",
                    string.Format("COSY:ISEQ 7,'LKM:STRT 0,{0}'", SendCommandPrepare(maxPressure)),
                    "COSY:WAIT 7,1"
            };

            SendCommand(scriptLines);

            LCReplyData data = SendCommand("STRS 7");
            // A refused start returns the error without recording events.
            if (!data.IsAcceptedCommand)
            {
                reply.AddError(data.CodeDescriptionLocalized);
                return reply;
            }

            EventContainer events = RecordEvents();

            // Blocks up to 300 s for event 0111, and recording stops right after so FindLastEvent
            // can search what was captured.
            LCEventData eventAfterMeasure = WaitForEvent(false, new string[] { "0111" }, StartDelay * 1000);
            events.Recording = false;
            LCEventData eventMeasureStarted = events.FindLastEvent(2251);
            LCEventData eventPrimaryLeakMeasureDone = events.FindLastEvent(2245);

            // The checks run in order: timeout, then a missing done event 2245, then a missing
            // start event 2251. Each has its own error and returns no leak value.
            if (eventAfterMeasure == null)
            {
                reply.AddError(Strings.ErrMeasureLeakTimedOut);
                return reply;
            }

            if (eventPrimaryLeakMeasureDone == null)
            {
                reply.AddError(Strings.ErrMeasureLeakFailed);
                return reply;
            }

            if (eventMeasureStarted == null)
            {
                reply.AddError(Strings.ErrPrimMajorLeak);
                return reply;
            }

            // Index 2 divided by 1000 is returned even if the pressure check below adds an error.
            double leak = SendCommand<double>("LKML?", 2) / 1000; // result channel A
            double measurePressure = SendCommand<double>("LKML?", 1); // input pressure

            if (measurePressure < pressureThreshold / 2)
            {
                reply.AddError(Strings.ErrLeakFailPressureToLow);
            }

            reply.SetReturnValue(leak);
            return reply;
        }

        public override bool GetActualUsedHighPressureLimit(out double value, out string identifier)
        {
            // Firmware 07.28 or newer takes the limit from PressureCluster; older firmware falls
            // back to the base lookup.
            if (FWRevision >= "07.28")
            {
                return PressureCluster.GetActualUsedHighPressureLimit(this, out value, out identifier);
            }
            return base.GetActualUsedHighPressureLimit(out value, out identifier);
        }

        public ICL_ReplyLoad<double> LeakPrimaryPiston(double maxPressure)
        {
            ICL_ReplyLoad<double> reply = new ICL_ReplyLoad<double>();
            int StartDelay = 300; // Delay 
            double pressureThreshold = maxPressure - 100; // 1bar before maxpressure
            string[] scriptLines = new string[0];
            // Like SystemLeak, but with FRMP 100 inside the script, a WDEL step instead of WSUC,
            // and events 5090, 5091 and 5002 around LKM:STRT.
            scriptLines = new[] { "COSY:RSET",
                    "COSY:NEW 7",

                    "COSY:ISEQ 7,'FRMP 100'",

                    "COSY:ISEQ 7,'STRK 40'",
                    "COSY:ISEQ 7,'FLOW 1'",

                    "COSY:ISEQ 7,'WPRS " + SendCommandPrepare(pressureThreshold) + ",1'",
                    "COSY:ISEQ 7, 'FLOW 0'",
                    "COSY:EVNT 7,5001",

                    "COSY:ISEQ 7,'FLOW 0.1'",
                    "COSY:ISEQ 7,'WDEL 0,1'",

                    "COSY:ISEQ 7,'FLOW 0.01'",
                    "COSY:WAIT 7,3",

                    "COSY:ISEQ 7,'FLOW 0'",
                    "COSY:EVNT 7, 5090",
                    string.Format("COSY:ISEQ 7,'LKM:STRT 0,{0}'", SendCommandPrepare(maxPressure)),
                    "COSY:EVNT 7, 5091",
                    "COSY:EVNT 7, 5002",
                    "COSY:WAIT 7,1"
            };

            // Here the reply to the upload itself is checked; a refusal is copied into the reply
            // unchanged.
            LCReplyData data = SendCommand(scriptLines);
            if (!data.IsAcceptedCommand)
            {
                reply.AddReply(data);
                return reply;
            }

            // Recording starts before SendAndWaitForEvent issues STRS 7, so events from the start
            // onward are captured.
            EventContainer events = RecordEvents();

            // Start and wait for Leakmeasure finish (Response of Leakmeasurement Done)
            ICL_Reply replyEvent = SendAndWaitForEvent(
                "STRS 7",
                true,
                new string[] { "0111" },
                StartDelay * 1000);
            events.Recording = false;

            // A timeout gets its own message; any other unsuccessful result passes on the wait's
            // error text.
            if (replyEvent.Result == ICL_Reply.MethodResult.Timeout)
            {
                reply.AddError(Strings.ErrPrimLeakTimeout);
                return reply;
            }

            if (!replyEvent.Succeeded)
            {
                reply.AddError(replyEvent.ErrorMessage);
                return reply;
            }

            LCEventData eventMeasureLeakStarted = events.FindLastEvent(2249); // Test scripr event 5090  eventFlowZero
            LCEventData eventMeasureLeakFailed = events.FindLastEvent(2246);
            LCEventData eventMeasureLeakDone = events.FindLastEvent(2245);

            // The fail and done checks come before the start check, so a missing 2249 only counts
            // when the measurement otherwise completed.
            if (eventMeasureLeakFailed != null ||
                eventMeasureLeakDone == null)
            {
                reply.AddError(Strings.ErrMeasureLeakFailed);
                return reply;
            }

            if (eventMeasureLeakStarted == null) // not reach threshold pressure for primary leak measure
            {
                reply.AddError(Strings.ErrLeakMeasurementDidNotStartAsPressureExceeded);
                return reply;
            }

            // There is no pressure floor check here, unlike SystemLeak; the value is index 2
            // divided by 1000.
            double leak = SendCommand<double>("LKML?", 2) / 1000; // result channel A

            reply.SetReturnValue(leak);

            return reply;
        }

        public ICL_ReplyLoad<double> LeakSecondaryPiston(double maxPressure)
        {
            // Saves the frame, stroke and high-pressure settings as ints before changing them, so
            // finally can put each one back.
            int frameValue = SendCommand<int>("FRMP?", 0);
            int strokeValue = SendCommand<int>("STRK?", 0);
            int hipr = SendCommand<int>("HIPR?", 0);

            SendCommand("FRMP 100");
            SendCommand("STRK 40");
            // Raises the user limit to the class's HighPressureLimit for the duration of the test.
            UserHighPressureLimit = HighPressureLimit;
            try
            {
                return SystemLeak(maxPressure);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally // gauranteed execution
            {
                // Restoration runs whether SystemLeak returns or throws.
                SendCommand(string.Format("FRMP {0}", frameValue));
                SendCommand(string.Format("STRK {0}", strokeValue));
                UserHighPressureLimit = hipr;
            }
        }

        public ICL_Reply WaitForVacuumReady(TimeSpan timeout, CancellationToken token)
        {
            var reply = new ICL_Reply();
            // Returns an empty reply at once when no degasser is installed; otherwise waits on
            // not-ready bit 28 with the given timeout and token.
            if (!DegasserInstalled)
            {
                return reply;
            }
            return WaitForNotReadyBitCleared(28, timeout, token);
        }
    }
}
