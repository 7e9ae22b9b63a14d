/*
 * Builds and runs a pump-side command sequence ("COSY" list 42) that measures leakage of one
 * piston on one channel, then reads the leak value back. Measure first builds the command list
 * with CreateCosyList and downloads it through CreateAndSendLeakMeasurementCosy. Only if the pump
 * accepts it does RunLeakMeasurement start the list, wait for one of two completion events and
 * inspect the recorded events to pick between a leak value and an error. The list steps depend on
 * the piston, the damper flag and whether the pump is a Leopard. CleanUp resets and deletes list
 * 42 afterwards and can be called whether or not the measurement succeeded.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump
{
    /// <summary>
    /// Holds only the pump it was built with, so one instance can run several measurements; each
    /// run redefines list 42 from scratch.
    /// </summary>
    class SquareHeadLeakMeasurement
    {
        /// <summary>
        /// Completion triggers: the measurement run ends on either 110 or 111.
        /// </summary>
        private const string trigger300_110 = "110";
        private const string trigger300_111 = "111";
        /// <summary>
        /// Event code looked up after the run; seeing it is required before a leak value is read.
        /// </summary>
        private const int cosyDataTrace = 2245;
        /// <summary>
        /// The two failure codes below are checked in order, and this one is checked first; either
        /// one ends the run with a major-leak error.
        /// </summary>
        private const int cosyFailWithLeakResult = 2247;
        private const int cosyFailWithoutLeakResult = 2246;

        /// <summary>
        /// All commands and event recording go through this pump; its concrete type (Leopard or
        /// not) also changes the built list and the result query.
        /// </summary>
        private Pumps.ICL_Pump Pump { get; set; }

        public enum Piston
        {
            Primary,
            Secondary,
        }

        public SquareHeadLeakMeasurement(Pumps.ICL_Pump pump)
        {
            this.Pump = pump;
        }

        /// <summary>
        /// Errors are logged, not thrown, so cleanup can run after a failed measurement.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                this.Pump.SendCommand("COSY:RSET;");
                // Stops list 99, which the no-damper branch of the list starts, and deletes list
                // 42, so a later Measure starts from an empty slot.
                this.Pump.SendCommand("COSY:STOP 99;COSY:DEL 42;");
            }
            catch (Exception ex)
            {
                ICL_History.Instance.AddMessage(Pump.ModuleID, "SquareHeadLeakMeasurement clean up failed:\r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Returns the leak value on success; download failures come back as reply errors, while a
        /// missing start event throws from RunLeakMeasurement instead.
        /// </summary>
        public ICL_ReplyLoad<double> Measure(string channel, Piston piston, double maxPressure, bool damperInstalled)
        {
            if (!damperInstalled)
            {
                // Only damper-installed measurement is supported; without a damper this throws.
                throw new NotImplementedException();
            }
            var wlreturn = new ICL_ReplyLoad<double>();
            // The download must succeed before the run, otherwise starting list 42 would run a
            // missing or stale sequence.
            var createCosySuccess = CreateAndSendLeakMeasurementCosy(channel, maxPressure, damperInstalled, piston);
            if (!createCosySuccess)
            {
                wlreturn.AddError(createCosySuccess.ErrorMessage);
                return wlreturn;
            }
            // The result of the run is returned directly, so the empty wlreturn is only used for
            // the download error.
            return RunLeakMeasurement();
        }

        private ICL_Reply CreateAndSendLeakMeasurementCosy(string channel, double maxPressure, bool damperInstalled, Piston piston)
        {
            var cosyCommands = CreateCosyList(channel, maxPressure, damperInstalled, piston);
            var reply = new ICL_Reply();

            // The whole list is sent in one call, so its order is the order the pump stores the
            // steps.
            var cosyReply = Pump.SendCommand(cosyCommands.ToArray());
            if (!cosyReply.IsAcceptedCommand)
            {
                reply.AddError(Strings.ErrDownloadCosyLeakFailed + ":\r\n" + cosyReply.CodeDescriptionLocalized);
            }
            return reply;
        }

        /// <summary>
        /// The order of entries is the execution order on the pump, so inserting or moving a step
        /// changes the measurement.
        /// </summary>
        internal List<string> CreateCosyList(string channel, double maxPressure, bool damperInstalled, Piston piston)
        {
            var cosyCommands = new List<string>();

            // Uppercasing lets "b" select channel 1 and lets the later comparisons with "A" match
            // "a".
            channel = channel.ToUpper();
            // Only "B" selects channel 1; any other letter, including unknown ones, is treated as
            // channel 0.
            int channelNumber = 0;
            if (channel.Equals("B"))
            {
                channelNumber = 1;
            }

            // Reset and NEW come first so the CLR and ISEQ lines that follow refer to a freshly
            // defined list 42.
            cosyCommands.Add("COSY:RSET");
            cosyCommands.Add("COSY:NEW 42");
            cosyCommands.Add("COSY:CLR 42,5555");
            cosyCommands.Add("COSY:CLR 42,998");
            cosyCommands.Add("COSY:CLR 42,999");
            // The composition value is channelNumber * 100, e.g. channel B gives "COMP 100,0,0".
            cosyCommands.Add(string.Format("COSY:ISEQ 42,'COMP {0},0,0'", channelNumber * 100));
            cosyCommands.Add("COSY:ISEQ 42,'STRK 40'");
            cosyCommands.Add("COSY:ISEQ 42,'CSTR 40'");
            cosyCommands.Add("COSY:ISEQ 42,'FRMP 100'");
            cosyCommands.Add("COSY:ISEQ 42,'FLOW 0.4'");

            // Defaults to a suction-stroke wait; the paired event code is raised after the wait.
            string cmd = "WSUC";
            string eventTrigger = "4996";
            // The first wait is for the delivery stroke when the secondary piston is tested with a
            // damper or the primary without one; otherwise for the suction stroke.
            if ((piston == Piston.Secondary && damperInstalled) || (piston == Piston.Primary && !damperInstalled))
            {
                cmd = "WDEL";
                eventTrigger = "4998";
            }
            // E.g. secondary piston with damper on channel B gives "WDEL 1,5".
            cosyCommands.Add(string.Format("COSY:ISEQ 42,'{0} {1},5'", cmd, channelNumber));

            // Non-Leopard pumps wait for the stroke twice.
            if (!(this.Pump is Pumps.ICL_Pump_Leopard))
            {
                cosyCommands.Add(string.Format("COSY:ISEQ 42,'{0} {1},5'", cmd, channelNumber));
            }

            cosyCommands.Add("COSY:ISEQ 42,'FLOW 0.001'");
            cosyCommands.Add("COSY:EVNT 42," + eventTrigger);
            cosyCommands.Add("COSY:ISEQ 42,'FLOW 0'");
            cosyCommands.Add("COSY:EVNT 42,5555");
            cosyCommands.Add("COSY:SYNC 42,5555");
            if (damperInstalled)
            {
                // With a damper the composition switches to the tested channel; without one to the
                // other channel.
                cosyCommands.Add(string.Format("COSY:ISEQ 42,'COMP {0},0,0'", (channel == "A") ? 0 : 100));
            }
            else
            {
                cosyCommands.Add(string.Format("COSY:ISEQ 42,'COMP {0},0,0'", (channel == "A") ? 100 : 0));
            }
            cosyCommands.Add("COSY:ISEQ 42,'FLOW 0.4'");
            // The list waits for a pressure 100 below the maximum, e.g. 600 becomes "500".
            cosyCommands.Add("COSY:ISEQ 42,'WPRS " + (maxPressure - 100).ToString("0") + ",3'");
            cosyCommands.Add("COSY:ISEQ 42,'FLOW 0.001'");
            cosyCommands.Add("COSY:EVNT 42,4995");
            if (damperInstalled)
            {
                // fluid displace
                cosyCommands.Add("COSY:ISEQ 42,'FLOW 0.4'");
                if (piston == Piston.Primary)
                {
                    // The primary piston waits for a delivery stroke and raises 4998; the
                    // secondary waits for suction and raises 4996, the reverse pairing of the
                    // first wait for the same damper case.
                    cosyCommands.Add(string.Format("COSY:ISEQ 42,'WDEL {0},5'", (channel == "A") ? 0 : 1));
                }
                else
                {
                    cosyCommands.Add(string.Format("COSY:ISEQ 42,'WSUC {0},5'", (channel == "A") ? 0 : 1));
                }
                cosyCommands.Add("COSY:ISEQ 42,'FLOW 0.001'");
                cosyCommands.Add("COSY:EVNT 42," + ((piston == Piston.Primary) ? "4998" : "4996"));
            }
            else
            {
                // pump-off
                cosyCommands.Add("COSY:ISEQ 42,'FLOW 0'");
                cosyCommands.Add("COSY:EVNT 42,998");
                cosyCommands.Add("COSY:SYNC 42,998");
                // Starts list 99 from within list 42; CleanUp stops it later.
                cosyCommands.Add("COSY:ISEQ 42,'COSY:STRT 99'");
                cosyCommands.Add("COSY:ISEQ 42,'FLOW 0.2'");
                cosyCommands.Add("COSY:SEND 42,999");
                cosyCommands.Add("COSY:WAIT 42,3");
                cosyCommands.Add("COSY:EVNT 42,2222");
                cosyCommands.Add("COSY:ISEQ 42,'STOP:WPRS'");
                cosyCommands.Add("COSY:ISEQ 42,'FLOW 0.001'");
                cosyCommands.Add("COSY:WAIT 42,3");
                cosyCommands.Add("COSY:EVNT 42,4999");
            }

            // measurement
            if (this.Pump is Pumps.ICL_Pump_Leopard)
            {
                cosyCommands.Add("COSY:WAIT 42,1");
                cosyCommands.Add("COSY:EVNT 42,1000");
                // Invariant culture keeps the decimal point in maxPressure, e.g. 600.5 prints as
                // "600.5" on any system locale.
                cosyCommands.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "COSY:ISEQ 42,'LKM:STRT {0},{1}'",
                    channelNumber, maxPressure));
                cosyCommands.Add("COSY:WAIT 42,1");
            }
            else
            {
                cosyCommands.Add("COSY:WAIT 42,0.01");
                cosyCommands.Add("COSY:EVNT 42,1000");
                // The non-Leopard measurement embeds the channel letter in the command, e.g. "LKMA
                // 27".
                cosyCommands.Add("COSY:ISEQ 42,'LKM" + channel + " 27'");
                cosyCommands.Add("COSY:WAIT 42,0.017");
            }

            // Last step of the list, raised after the measurement command and its wait.
            cosyCommands.Add("COSY:EVNT 42,5000");
            return cosyCommands;
        }

        private ICL_ReplyLoad<double> RunLeakMeasurement()
        {
            var result = new ICL_ReplyLoad<double>();

            // Recording starts before the list is started so no early event is lost.
            var events = this.Pump.RecordEvents();
            // Waits up to one hour for the end triggers.
            var sendEventWL = this.Pump.SendAndWaitForEvent("STRS 42", true, new string[] { trigger300_110, trigger300_111 }, 3600000);

            // Lets events that arrive after the completion trigger be recorded before recording
            // stops.
            using (var waitHandle = new System.Threading.AutoResetEvent(false)) { waitHandle.WaitOne(500); } // wait for all events
            events.Recording = false;

            // A timeout or rejected start skips all event checks and returns only the wait error.
            if (sendEventWL)
            {
                var measurementStartedEvent = events.FindLastEvent(cosyDataTrace);
                var failureEvent = events.FindLastEvent(cosyFailWithLeakResult);
                if (failureEvent == null)
                {
                    failureEvent = events.FindLastEvent(cosyFailWithoutLeakResult);
                }

                // Either failure event reports a major leak; with none, the start event 2245 must
                // have been seen.
                if (failureEvent == null)
                {
                    if (measurementStartedEvent == null)
                    {
                        throw new Exception(Strings.ErrCouldNotStartLeakMeasurement);
                    }

                    // The query parameter depends on the pump type; e.g. a raw reply of 2500 gives
                    // a leak result of 2.5.
                    int pistonSel = (Pump is Pumps.ICL_Pump_Leopard) ? 2 : 0;

                    // Leopard reads parameter 2, other pumps parameter 0; the value is divided by
                    // 1000.
                    var leakResult = this.Pump.SendCommand<double>("LKML?", pistonSel) / 1000.0;
                    result.SetReturnValue(leakResult);
                }
                else
                {
                    result.AddError(Strings.ErrPrimMajorLeak);
                }
            }
            else
            {
                result.AddError(sendEventWL.ErrorMessage);
            }
            return result;
        }
    }
}
