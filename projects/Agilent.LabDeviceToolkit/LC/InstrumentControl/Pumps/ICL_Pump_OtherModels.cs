/*
 * Per-model pump drivers, each bound to a set of module types by the pattern in its
 * ReflectionModule2ClassMapping attribute. Most classes override the channel list and select a
 * channel by sending a COMP composition command, plus SSVA/SSVB valve commands where solvent
 * selection valves exist. The replies of all commands sent are merged into one ICL_Reply, so any
 * rejected command marks the whole operation. The nano pump picks its purge flows from a mode read
 * off the module's state machine. The isocratic/quaternary class loads a COSY command sequence 7
 * onto the module, starts it and waits for its leak events; the preparative class parks heads and
 * measures per-head leaks, with SSV activation before and after. Long operations block the calling
 * thread with Sleep or timed event waits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
	/// <summary>
	/// The bracketed pattern decides which module type strings this class serves; the [GK] and [AB]
	/// parts let either letter appear in that position.
	/// </summary>
	[ReflectionModule2ClassMapping("[GK]4281[AB]")]
	public class ICL_Pump_G4281 : ICL_Pump_CompactLC
    {
        internal ICL_Pump_G4281(IIxteVexDevDrv devDrv, LC1100Module module) : base(devDrv, module)
        {
        }

		/// <summary>
		/// The list is rebuilt on every get from the current module options. With the SSV option
		/// each of A and B has two valve positions, giving four channels; otherwise only the plain
		/// A and B.
		/// </summary>
		public override List<PumpChannel> Channels
		{
			get
			{
				List<PumpChannel> list = new List<PumpChannel>();
                if (LcModule.ModuleOptions.Contains("SSV"))
                {
                    list.Add(PumpChannel.A1);
                    list.Add(PumpChannel.A2);
                    list.Add(PumpChannel.B1);
                    list.Add(PumpChannel.B2);
                }
                else
                {
                    list.Add(PumpChannel.A);
                    list.Add(PumpChannel.B);
                }
				return list;
			}
		}

		/// <summary>
		/// Channel A and its numbered forms send Comp with first value 0, channel B and its forms
		/// with 100. A numbered channel then also sets its valve, e.g. A2 sends "Comp 0,0,0" and
		/// then "SSVA 1". Any channel not listed, such as C, sends nothing and only adds an error.
		/// </summary>
		public override ICL_Reply SetChannel(PumpChannel channel)
		{
            ICL_Reply reply = new ICL_Reply();

            switch (channel)
			{
                case PumpChannel.A:
                    reply.AddReply(SendCommand("Comp 0,0,0"));
                    break;
                case PumpChannel.A1:
                    reply.AddReply(SendCommand("Comp 0,0,0"));
                    reply.AddReply(SendCommand("SSVA 0"));
                    break;
                case PumpChannel.A2:
                    reply.AddReply(SendCommand("Comp 0,0,0"));
                    reply.AddReply(SendCommand("SSVA 1"));
                    break;
                case PumpChannel.B:
                    reply.AddReply(SendCommand("Comp 100,0,0"));
                    break;
                case PumpChannel.B1:
                    reply.AddReply(SendCommand("Comp 100,0,0"));
                    reply.AddReply(SendCommand("SSVB 0"));
                    break;
                case PumpChannel.B2:
                    reply.AddReply(SendCommand("Comp 100,0,0"));
                    reply.AddReply(SendCommand("SSVB 1"));
                    break;
                default:
                    reply.AddError(string.Format(Strings.ChannelNotValid, channel), true);
                    break;
			}
			return reply;
		}

	}

	[ReflectionModule2ClassMapping("[GK]7110")]
	public class ICL_Pump_G7110 : ICL_Pump_Tiger
	{
		internal ICL_Pump_G7110(IIxteVexDevDrv devDrv, LC1100Module module) : base(devDrv, module)
		{
		}

		/// <summary>
		/// With SSV there are three channels and B has only its second position; without SSV the
		/// pump offers the single channel A.
		/// </summary>
		public override List<PumpChannel> Channels
		{
			get
			{
				List<PumpChannel> list = new List<PumpChannel>();
				if (LcModule.ModuleOptions.Contains("SSV"))
				{
					list.Add(PumpChannel.A1);
					list.Add(PumpChannel.A2);
					list.Add(PumpChannel.B2);
				}
				else
				{
					list.Add(PumpChannel.A);
				}
				return list;
			}
		}

		/// <summary>
		/// Every channel sends the same "COMP -1,-1,-1", so only the valve commands tell them
		/// apart. A1 and A2 set both valves, with SSVB at 0 and SSVA at 0 or 1. B2 sets only SSVB
		/// to 1 and leaves SSVA as it was.
		/// </summary>
		public override ICL_Reply SetChannel(PumpChannel channel)
		{
            ICL_Reply reply = new ICL_Reply();

            switch (channel)
			{
				case PumpChannel.A:
                    reply.AddReply(SendCommand("COMP -1,-1,-1"));
					break;
                case PumpChannel.A1:
                    reply.AddReply(SendCommand("COMP -1,-1,-1"));
                    reply.AddReply(SendCommand("SSVA 0"));
                    reply.AddReply(SendCommand("SSVB 0"));
                    break;
                case PumpChannel.A2:
                    reply.AddReply(SendCommand("COMP -1,-1,-1"));
                    reply.AddReply(SendCommand("SSVA 1"));
                    reply.AddReply(SendCommand("SSVB 0"));
                    break;
                case PumpChannel.B2:
                    reply.AddReply(SendCommand("COMP -1,-1,-1"));
                    reply.AddReply(SendCommand("SSVB 1"));
                    break;
                default:
                    reply.AddError(string.Format(Strings.ChannelNotValid, channel), true);
                    break;
			}
			return reply;
		}
	}

	[ReflectionModule2ClassMapping("[GK]7111|[GK]5654")]
	public class ICL_Pump_G7111 : ICL_Pump_Tiger
	{
		internal ICL_Pump_G7111(IIxteVexDevDrv devDrv, LC1100Module module) : base(devDrv, module)
		{
		}

		/// <summary>
		/// Four fixed channels, whatever options the module reports.
		/// </summary>
		public override List<PumpChannel> Channels
		{
			get
			{
				return new List<PumpChannel> { PumpChannel.A, PumpChannel.B, PumpChannel.C, PumpChannel.D };
			}
		}

		/// <summary>
		/// A puts -1 in all three composition values, and B, C and D each put 100 in the first,
		/// second and third value, e.g. C sends "COMP -1,100,-1".
		/// </summary>
		public override ICL_Reply SetChannel(PumpChannel channel)
		{
            ICL_Reply reply = new ICL_Reply();

            switch (channel)
			{
				case PumpChannel.A:
                    reply.AddReply(SendCommand("COMP -1,-1,-1"));
                    break;
				case PumpChannel.B:
                    reply.AddReply(SendCommand("COMP 100,-1,-1"));
					break;
				case PumpChannel.C:
                    reply.AddReply(SendCommand("COMP -1,100,-1"));
					break;
				case PumpChannel.D:
                    reply.AddReply(SendCommand("COMP -1,-1,100"));
					break;

				default:
                    reply.AddError(string.Format(Strings.ChannelNotValid, channel), true);
					break;
			}
			return reply;
		}

	}

    [ReflectionModule2ClassMapping("[GK]1376|[GK]2226")]
    public class ICL_Pump_NanoCap : ICL_Pump_Binary
    {
        internal ICL_Pump_NanoCap(IIxteVexDevDrv devDrv, LC1100Module module)
            : base(devDrv, module)
        {
        }

        public enum CapNanoMode
        {
            Unknown = -1,
            Normal = 0,
            Micro = 1,
            Test = 2
        }
        /// <summary>
        /// Reads the "PumpMode" entry of the module's state machine on each get and maps its code
        /// number through the codes named in the comments below. A missing entry or any other code
        /// gives Unknown.
        /// </summary>
        public CapNanoMode PumpMode
        {
            get
            {
                var ret = CapNanoMode.Unknown;
                var eventBoardInfo = LookupStateMachine("PumpMode");
                if (eventBoardInfo != null)
                {
                    if (eventBoardInfo.CodeNumber == 2116)// PMC.VALVE_MODE_NORMAL
                    {
                        ret = CapNanoMode.Normal;
                    }
                    else if (eventBoardInfo.CodeNumber == 2117)// PMC.VALVE_MODE_MICRO
                    {
                        ret = CapNanoMode.Micro;
                    }
                    else if (eventBoardInfo.CodeNumber == 2118)// PMC.VALVE_MODE_TEST
                    {
                        ret = CapNanoMode.Test;
                    }
                }

                return ret;
            }
        }

		/// <summary>
		/// Always the four valve channels; plain A and B are not offered and fall to the error
		/// branch of SetChannel.
		/// </summary>
		public override List<PumpChannel> Channels
		{
			get
			{
				return new List<PumpChannel> {
                    PumpChannel.A1
                    , PumpChannel.A2
                    , PumpChannel.B1
                    , PumpChannel.B2
                };
			}
		}

        /// <summary>
        /// PumpMode is read once here. Normal mode wins over any flow sensor option, so a
        /// Normal-mode pump always gets the 2500 to 500 list. In the other modes, including
        /// Unknown, the options are tried in the order FS1, FS2, FS3, and the first match decides.
        /// No match falls back to the Normal list. Every list is in descending order.
        /// </summary>
        public override List<int> GetPossiblePurgeFlows(double pressure)
        {
            List<int> flows;

            if (PumpMode == CapNanoMode.Normal)
            {
                flows = new List<int>() { 2500, 2000, 1500, 1000, 500 };
            }
            else if (LcModule.ModuleOptions.Contains("FS1"))
            {
                flows = new List<int>() { 20, 15, 10, 5, 2 };
            }
            else if (LcModule.ModuleOptions.Contains("FS2"))
            {
                flows = new List<int>() { 100, 50, 25, 10, 5 };
            }
            else if (LcModule.ModuleOptions.Contains("FS3"))
            {
                flows = new List<int>() { 4, 3, 2, 1 };
            }
            else
            {
                flows = new List<int>() { 2500, 2000, 1500, 1000, 500 };
            }

            return flows;
        }

        /// <summary>
        /// Same valve mapping as the SSV variant of ICL_Pump_G4281, e.g. B1 sends "Comp 100,0,0"
        /// then "SSVB 0".
        /// </summary>
        public override ICL_Reply SetChannel(PumpChannel channel)
        {
            ICL_Reply reply = new ICL_Reply();

            switch (channel)
            {
                case PumpChannel.A1:
                    reply.AddReply(SendCommand("Comp 0,0,0"));
                    reply.AddReply(SendCommand("SSVA 0"));
                    break;
                case PumpChannel.A2:
                    reply.AddReply(SendCommand("Comp 0,0,0"));
                    reply.AddReply(SendCommand("SSVA 1"));
                    break;
                case PumpChannel.B1:
                    reply.AddReply(SendCommand("Comp 100,0,0"));
                    reply.AddReply(SendCommand("SSVB 0"));
                    break;
                case PumpChannel.B2:
                    reply.AddReply(SendCommand("Comp 100,0,0"));
                    reply.AddReply(SendCommand("SSVB 1"));
                    break;
                default:
                    reply.AddError(string.Format(Strings.ChannelNotValid, channel), true);
                    break;
            }
            return reply;
        }

        /// <summary>
        /// Converts whole minutes to a TimeSpan, e.g. 3 becomes 180 seconds, and runs the purge
        /// with no way to cancel it.
        /// </summary>
        [Obsolete("Obsolete: use ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin, CancellationToken token) instead!")]
        public override ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin)
        {
            return PurgePump(channel, flow, TimeSpan.FromMinutes(timeInMin), CancellationToken.None);
        }

        /// <summary>
        /// The purge runs only when channel selection succeeded; the ICL_Reply is tested as a bool.
        /// Mode, flow and stroke settings are sent before the wait, and the three restoring
        /// commands after it. Those restoring commands also run when the wait ends early through
        /// cancellation.
        /// </summary>
        public override ICL_Reply PurgePump(PumpChannel channel, double flow, TimeSpan purgeTime, CancellationToken token)
        {
            ICL_Reply reply = SetChannel(channel);

            if (reply)
            {
                reply.AddReply(SendCommand("MODE 2"));
                reply.AddReply(SendCommand("MFLO " + SendCommandPrepare(flow))); //in nl/min
                reply.AddReply(SendCommand("STRK 100"));
                reply.AddReply(SendCommand("CSTR 100")); //smallest condition of either full stroke or travelled to any position within the stroke

                reply.AddReply(SendCommand("TEST:EMPV 100")); //empty pistons and integrated intake valve
                // Each pass sleeps one second and then checks the token, so cancellation takes
                // effect within about a second. A non-whole time rounds up, e.g. 90.5 s gives 91
                // passes, and a zero time skips the wait entirely.
                for (int i = 0; i < purgeTime.TotalSeconds; i++)
                {
                    System.Threading.Thread.Sleep(1000);
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                }
                // Flow goes to zero first, then the valve is returned to normal pumping, and only
                // then is MODE 0 set.
                reply.AddReply(SendCommand("MFLO 0"));
                reply.AddReply(SendCommand("TEST:PVLV 0")); //to operational condition (normal pumping)
                reply.AddReply(SendCommand("MODE 0"));
            }

            return reply;
        }
    }

	[ReflectionModule2ClassMapping("[GK]1361|[GK]7161")]
	public class ICL_Pump_Prep: ICL_Pump
	{
		/// <summary>
		/// Adds no behaviour of its own; every member comes from ICL_Pump.
		/// </summary>
		internal ICL_Pump_Prep(IIxteVexDevDrv devDrv, LC1100Module module)
            : base(devDrv, module)
		{
		}

	}

	[ReflectionModule2ClassMapping("[GK]131[01]|[GK]56[01]")]
	public class ICL_Pump_Aegir : ICL_Pump_IsoQuat, ISingleChannelLeakTests
	{
        internal ICL_Pump_Aegir(IIxteVexDevDrv devDrv, LC1100Module module) : base(devDrv, module)
        {
        }

        #region ISingleChannelLeakTests
        /// <summary>
        /// Starts with an empty reply, which counts as supported, and adds one error for each
        /// A-revision type that the original module type matches. The message names the revisions
        /// that can run the test.
        /// </summary>
        public override ICL_Reply IsSystemLeakSupported
        {
            get
            {
                ICL_Reply reply = new ICL_Reply();
                if (MatchesTypeOriginal("[GK]1311A"))
                {
                    reply.AddError(string.Format(Strings.ErrSystemLeakTypeOtypeMismatch, LcModule.ModuleType, "G1311B/G1311C"), true);
                }
                if (MatchesTypeOriginal("[GK]1310A"))
                {
                    reply.AddError(string.Format(Strings.ErrSystemLeakTypeOtypeMismatch, LcModule.ModuleType, "G1310B"), true);
                }
                return reply;
            }
        }
        /// <summary>
        /// KPRS:STOP is sent first and its reply is ignored. The non-short-circuit &amp; makes sure
        /// COSY:RSET is still sent when base.Stop returns false.
        /// </summary>
        public override bool Stop()
        {
            SendCommand("KPRS:STOP");
            return base.Stop() & SendCommand("COSY:RSET").IsAcceptedCommand;
        }

        /// <summary>
        /// Checks support, then builds sequence 7 on the module and starts it with STRS 7. The
        /// result comes from the leak event that ends the run.
        /// </summary>
        public override ICL_ReplyLoad<double> SystemLeak(double maxPressure)
        {
            var result = new ICL_ReplyLoad<double>();
            var reply = IsSystemLeakSupported;
            if (!reply)
            {
                result.AddError(reply.ErrorMessage, true);
                return result;
            }
            // The sequence waits for a pressure 100 below the requested maximum, e.g. 400 gives
            // 300.
            double useTargetPressure = maxPressure - 100;
            var lines = new string[] { };
            // Firmware newer than 06.32 gets the longer sequence with a stroke speedup and a small
            // leak flow before the LKM step; older firmware gets the shorter FLOW 0.2 form. Both
            // begin with COSY:RSET and COSY:NEW 7 and end by deleting sequence 7.
            if(FWRevision > "06.32")
            {
                lines = new string[] {
                    "COSY:RSET",
                    "COSY:NEW 7",
                    "COSY:ISEQ 7,'FLOW 1'",//Turn flow on
                    "COSY:ISEQ 7,'STRK 40'",//Speedup
                    "COSY:ISEQ 7,'WPRS " + SendCommandPrepare(useTargetPressure) + ",3'",//Wait for pr
                    "COSY:ISEQ 7,'FLOW 0'",//Set Flow to 0
                    "COSY:ISEQ 7,'FLOW 0.05'",//Start Leak flow
                    "COSY:ISEQ 7,'WSUC 0,1'",
                    "COSY:ISEQ 7,'FLOW 0.0'",//Stop flow
                    "COSY:ISEQ 7,'LKM 27'",//Measure leak
                    "COSY:ISEQ 7,'COSY:DEL 7'" };
            } else {
                lines = new string[] {
                    "COSY:RSET",
                    "COSY:NEW 7",
                    "COSY:ISEQ 7,'FLOW 0.2'",
                    "COSY:ISEQ 7,'WPRS " + SendCommandPrepare(useTargetPressure) + ",3'",
                    "COSY:ISEQ 7,'FLOW 0'" ,
                    "COSY:ISEQ 7,'LKM 1'" ,
                    "COSY:ISEQ 7,'COSY:DEL 7'" };
            }
            // The reply of this batch is not inspected; acceptance is judged by the STRS 7 start
            // command below.
            SendCommand(lines);
            var sendReply = SendCommand("STRS 7");
            if (!sendReply.IsAcceptedCommand)
            {
                result.AddError(sendReply.CodeDescriptionLocalized, true);
                return result;
            }

            // The two waits run one after the other, so the status event 0111 is awaited for up to
            // 10 s only after a leak event arrived, or after the 300 s wait ran out. Either wait
            // returning null is reported as a timeout.
            var replyEvent = WaitForEvent(false, new[] { "2245", "2246", "2247" }, 300000);
            var replyEventStatus = WaitForEvent(false, new[] { "0111" }, 10000);

            if (replyEvent == null || replyEventStatus == null)
            {
                result.AddError(Strings.ErrMeasureLeakTimedOut, true);
            }
            else
            {
                // 2246 and 2247 end with the event's own description as the error. 2245 reads the
                // leak result.
                if (replyEvent.CodeNumber == 2246 || replyEvent.CodeNumber == 2247)
                {
                    result.AddError(replyEvent.CodeDescriptionLocalized, true);
                }
                else if (replyEvent.CodeNumber == 2245)
                {
                    // The value from LKML? is divided by 1000, e.g. 2500 gives 2.5.
                    result.SetReturnValue(this.SendCommand<double>("LKML?") / 1000);
                }
            }
            return result;
        }
        #endregion

        #region FW >= 6.32
        /// <summary>
        /// Leaktest for piston inlet, only works on Aegir with Firmware 6.32 and greater.
        /// </summary>
        /// <param name="maxPressure">Targetpressure</param>
        /// <returns></returns>
        public ICL_ReplyLoad<double> LeakPrimaryPiston(double maxPressure)
        {
            // Needs the same type support as SystemLeak and rejects firmware below 06.32 before
            // sending anything.
            var result = new ICL_ReplyLoad<double>();

            var reply = IsSystemLeakSupported;
            if (!reply)
            {
                result.AddError(reply.ErrorMessage, true);
                return result;
            }

            if(FWRevision < "06.32")
            {
				result.AddError("Leak Primary Piston requires FW > 6.32!", true);
				return result;
			}

            // One timeout in seconds, turned into milliseconds for the wait below.
            var eventTimeOutInSeconds = 300;
            // Same 100 below the requested maximum as in SystemLeak.
            double useTargetPressure = maxPressure - 100;
            var lines = new string[] { };
            // The COSY:EVNT steps put marker events between the phases, and the KPRS low-leak
            // events decide the outcome afterwards.
            lines = new string[] {
                    "COSY:RSET",
                    "COSY:NEW 7",
					"COSY:ISEQ 7,'FRMP 100'",  // speed up for time savings
                    "COSY:ISEQ 7,'STRK 40'",//Speedup
                    "COSY:ISEQ 7,'FLOW 1'",//Turn flow on
                    "COSY:ISEQ 7,'WPRS " + SendCommandPrepare(useTargetPressure) + ",3'",//Wait for pr
                    "COSY:ISEQ 7, 'FLOW 0'", //Set Flow to 0
                    "COSY:EVNT 7,5001", //Flush line equilibration start
                    "COSY:ISEQ 7,'FLOW 0.05'", // Start Leak flow (flush)
                    "COSY:ISEQ 7,'WDEL 0,1'", // Wait for a little while
                    "COSY:ISEQ 7,'FLOW 0.0'", // Set Flow to 0
                    "COSY:WAIT 7," + SendCommandPrepare(0.0), // Wait for pressure to stabilize
                    "COSY:ISEQ 7,'FLOW 0.01'", // Flush line
                    "COSY:WAIT 7,0.2", // Wait for a little while
                    "COSY:ISEQ 7,'FLOW 0.0'", // Set Flow to 0
                    "COSY:EVNT 7, 5090", // Flush line equilibration end
                    "COSY:ISEQ 7,'LKM 27'", // Measure leak
                    "COSY:EVNT 7, 5091", // Wait for pressure leveling, end
                    "COSY:EVNT 7, 5002", // Measurement finished
                    "COSY:WAIT 7, 0.1" }; // Wait for stabilizing
            // Unlike SystemLeak, this method checks the batch reply and returns the rejection as
            // it came back.
            var sendReply = SendCommand(lines);
            if (!sendReply.IsAcceptedCommand)
            {
                result.AddReply(sendReply);
                return result;
            }

            // Recording starts before STRS 7 starts the sequence, so events raised while it runs
            // are collected for the checks below.
            var eventsHandler = RecordEvents();

            // Waits up to 300 s for the status event 0111 after starting sequence 7.
            var replyEventStatus = SendAndWaitForEvent("STRS 7", true, new[] { "0111" }, eventTimeOutInSeconds * 1000);

            // Recording stops before evaluation, so later events cannot change which KPRS events
            // are found.
            eventsHandler.Recording = false;

            if (replyEventStatus.Result == ICL_Reply.MethodResult.Timeout)
            {
                result.AddError(Strings.ErrPrimLeakTimeout, true);
                return result;
            }

            if (!replyEventStatus.Succeeded)
            {
                result.AddError(replyEventStatus.ErrorMessage, true);
                return result;
            }

            // Only events recorded during the run count. The checks below give abort priority over
            // stop, a missing finish event means failure, and only a finish with neither abort nor
            // stop reads LKML?.
            var replyEventAbort = eventsHandler.FindLastEvent((int)CyLC_Events.EV_KPRS_MEAS_LEAK_LOW_ABORTED);
            var replyEventStopped = eventsHandler.FindLastEvent((int)CyLC_Events.EV_KPRS_MEAS_LEAK_LOW_STOPPED);
            var replyEventFinished = eventsHandler.FindLastEvent((int)CyLC_Events.EV_KPRS_MEAS_LEAK_LOW_FINISHED);

            if (replyEventAbort != null)
            {
                result.AddError(replyEventAbort.CodeDescriptionLocalized, true);
            }
            else if (replyEventStopped != null)
            {
                result.AddError(replyEventStopped.CodeDescriptionLocalized, true);
            }
            else if (replyEventFinished == null)
            {
                result.AddError(Strings.ErrMeasureLeakFailed, true);
            }
            else
            {
                // Same scaling as SystemLeak: the LKML? value divided by 1000.
                result.SetReturnValue(this.SendCommand<double>("LKML?") / 1000);
            }
            return result;
        }

        /// <summary>
        /// Runs SystemLeak with temporary settings: FRMP 100, STRK 40 and the user high pressure
        /// limit raised to the module maximum.
        /// </summary>
        public ICL_ReplyLoad<double> LeakSecondaryPiston(double maxPressure)
        {
            var result = new ICL_ReplyLoad<double>();
            var reply = IsSystemLeakSupported;
            if (!reply)
            {
                result.AddError(reply.ErrorMessage, true);
                return result;
            }

            if (FWRevision < "06.32")
            {
                result.AddError("Leak Primary Piston requires FW > 6.32!", true);
                return result;
            }

            // The three current values are read before any of them is changed, so the finally
            // block can put them back.
            var origFreezePumpError = this.SendCommand<int>("FRMP?");

            var origStrokeLengthPiston = this.SendCommand<int>("STRK?");

            var origHighPressureLimit = this.SendCommand<int>("HIPR?");

            SendCommand("FRMP 100"); // speed up for time savings

            SendCommand("STRK 40"); // short stroke for high speed

            UserHighPressureLimit = HighPressureLimit; // high pressure limit to max

            try
            {
                // The finally block restores all three settings after SystemLeak returns or
                // throws.
                return SystemLeak(maxPressure);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // restore settings
                SendCommand($"FRMP {origFreezePumpError}");
                SendCommand($"STRK {origStrokeLengthPiston}");
                // Restores the limit read from HIPR?, assigned through the property rather than a
                // direct command.
                UserHighPressureLimit = origHighPressureLimit;
            }
        }

        #endregion
    }

    /// <summary>
    /// G7161A - Cetus
    /// </summary>
    [ReflectionModule2ClassMapping("[GK]7161")]
    public class ICL_Pump_Cetus : ICL_Pump_Prep
    {
        /// <summary>
        /// Preparative pump with four heads. Leak tests and head parking run through LKTF, LKTP and
        /// PARK commands whose end is reported by the events below.
        /// </summary>
        internal ICL_Pump_Cetus(IIxteVexDevDrv devDrv, LC1100Module module)
            : base(devDrv, module)
        {
        }

        #region Enums

        /// <summary>
        /// Every member of this enum becomes part of the event list MeasureHeadLeak waits on, so
        /// adding a member adds a code to that wait.
        /// </summary>
        public enum LeakTestEvents
        {
            //the possible reports for pressure after a leaktest
            NoLeakFound = 28271,//Cetus Prep Pump - NO_LEAK_OUTBOARD
            LeakMeasured = 28272,//Cetus Prep Pump - LEAK_OUTBOARD
            ExceedMaxFlow = 28268,//Leak measurement is Lmited to the specified maximum flow.
            ExceedDuration = 28269,//Leak measurement is Lmited to the specified maximum duration.
            HighPressureInLeakTest = 28148,
            HighPressure = 28037,//high pressure, shouldn´t happen during manual leaktest
            LeakTestExceededHighPressureLimit = 28365,
            HighPressureOutsideRun = 28328,
        }

        /// <summary>
        /// Both completion codes count as a finished park in InternParkHead.
        /// </summary>
        public enum ParkEvents
        {
            ParkHeadComplete = 28228,
            ParkHeadFailed = 28229,
            ParkHeadCompleteOld = 28143
        }
        #region Heads
        /// <summary>
        /// Single heads are bits, so AHeads is 0x03, BHeads 0x0C and All 0x0F. ToString gives a
        /// named value's name, e.g. "AHeads". An unnamed mix such as AL | BL gives "AL, BL", and
        /// that text goes into the PARK and LKTP commands.
        /// </summary>
        [Flags]
        public enum Heads
        {
            AL = 0x01,
            AR = 0x02,
            BL = 0x04,
            BR = 0x08,
            None = 0, AHeads = AL | AR, BHeads = BL | BR, All = AHeads | BHeads
        }
        #endregion

        #region Head types
        /// <summary>
        /// Numbered from 0, so Prep is 1 and Unknown is 2.
        /// </summary>
        public enum HeadTypes
        {
            AtP = 0,
            Prep,
            Unknown
        }
        #endregion
        #endregion

        #region Local constants
        /// <summary>
        /// Compared with the state machine's code number in SwitchOn and SwitchOff.
        /// </summary>
        public const int STATE_PUMP_ON = 28003;
        public const int STATE_PUMP_TURNING_OFF = 28002;
        public const int STATE_PUMP_OFF = 28001;
        #endregion

        #region Properties
        /// <summary>
        /// Not cached: every read sends SYS:HTYPE? again through InstalledHeadInfo.
        /// </summary>
        public HeadTypes InstalledHeads
        {
            get
            {
                return InstalledHeadInfo.HeadType;
            }
        }

        public IPrepPumpHeadInfo InstalledHeadInfo
        {
            get
            {
                return new PrepPumpHeadInfo(SendCommand("SYS:HTYPE?"));
            }
        }

        /// <summary>
        /// Queried from the module on every read.
        /// </summary>
        public int MaxFlow
        {
            get
            {
                return SendCommand<int>("SYS:MAX_FLOW?");
            }
        }

        /// <summary>
        /// True only when ACT:CFG:ISO? returns exactly 1; any other value means false.
        /// </summary>
        public bool IndependentPumpMode
        {
            get
            {
                return SendCommand<int>("ACT:CFG:ISO?") == 1;
            }
        }

        /// <summary>
        /// Same channel rules as ICL_Pump_G4281: four valve channels with SSV, otherwise A and B.
        /// </summary>
        public override List<PumpChannel> Channels
        {
            get
            {
                List<PumpChannel> list = new List<PumpChannel>();
                if (LcModule.ModuleOptions.Contains("SSV"))
                {
                    list.Add(PumpChannel.A1);
                    list.Add(PumpChannel.A2);
                    list.Add(PumpChannel.B1);
                    list.Add(PumpChannel.B2);
                }
                else
                {
                    list.Add(PumpChannel.A);
                    list.Add(PumpChannel.B);
                }
                return list;
            }
        }

        /// <summary>
        /// A fresh reply with no errors, so the system leak test counts as supported on every
        /// module this class serves.
        /// </summary>
        public override ICL_Reply IsSystemLeakSupported
        {
            get
            {
                ICL_Reply reply = new ICL_Reply();
                return reply;
            }
        }

        /// <summary>
        /// Same mapping as ICL_Pump_G4281, sent with upper-case COMP.
        /// </summary>
        public override ICL_Reply SetChannel(PumpChannel channel)
        {
            ICL_Reply reply = new ICL_Reply();

            switch (channel)
            {
                case PumpChannel.A:
                    reply.AddReply(SendCommand("COMP 0,0,0"));
                    break;
                case PumpChannel.A1:
                    reply.AddReply(SendCommand("COMP 0,0,0"));
                    reply.AddReply(SendCommand("SSVA 0"));
                    break;
                case PumpChannel.A2:
                    reply.AddReply(SendCommand("COMP 0,0,0"));
                    reply.AddReply(SendCommand("SSVA 1"));
                    break;
                case PumpChannel.B:
                    reply.AddReply(SendCommand("COMP 100,0,0"));
                    break;
                case PumpChannel.B1:
                    reply.AddReply(SendCommand("COMP 100,0,0"));
                    reply.AddReply(SendCommand("SSVB 0"));
                    break;
                case PumpChannel.B2:
                    reply.AddReply(SendCommand("COMP 100,0,0"));
                    reply.AddReply(SendCommand("SSVB 1"));
                    break;
                default:
                    reply.AddError(string.Format(Strings.ChannelNotValid, channel), true);
                    break;
            }
            return reply;
        }

        #region High Pressure Limit handling
        /// <summary>
        /// Read from SYS:MAX_PRESS? on every get instead of from a stored value.
        /// </summary>
        public override int HighPressureLimit
        {
            get
            {
                return SendCommand<int>("SYS:MAX_PRESS?");
            }
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// A fixed descending list, the same for any pressure.
        /// </summary>
        public override List<int> GetPossiblePurgeFlows(double pressure)
        {
            return new List<int>() { 50, 40, 30, 20, 10, 5 };
        }

        /// <summary>
        /// Returns false when the "Pump" state cannot be found. When the pump is already in
        /// STATE_PUMP_ON it returns true without sending anything. Otherwise it sends PUMP 1, waits
        /// for the on state with a limit of 60, and succeeds only if the wait succeeded and the
        /// command was accepted. The wait runs even when the command was rejected.
        /// </summary>
        public override bool SwitchOn()
        {
            var eventBoardInfo = DevDrv.LookupStateMachine(LcModule, "Pump");
            if (eventBoardInfo == null)
            {
                return false;
            }
            bool ok = true;
            if (ok && (eventBoardInfo.CodeNumber != STATE_PUMP_ON))
            {
                LCReplyData retVal = SendCommand("PUMP 1");
                ok &= WaitForDefinedState(STATE_PUMP_ON, 60);
                return ok && retVal.IsAcceptedCommand;
            }
            return ok;
        }

        /// <summary>
        /// A pump already in STATE_PUMP_OFF counts as switched off and no command is sent.
        /// Otherwise the base switch-off must succeed, and then the result is whether the off state
        /// is reached within a limit of 600.
        /// </summary>
        public override bool SwitchOff()
        {
            if (DevDrv.LookupStateMachine(LcModule, new[] { STATE_PUMP_OFF }) != null)
            {
                return true;
            }
            var reply = base.SwitchOff();
            if (!reply)
            {
                return false;
            }
            return WaitForDefinedState(STATE_PUMP_OFF, 600);
        }

        /// <summary>
        /// The non-short-circuit &amp; runs SwitchOff even when base.Stop returns false.
        /// </summary>
        public override bool Stop()
        {
            return base.Stop() & SwitchOff();
        }

        /// <summary>
        /// Making ready means only switching the pump on.
        /// </summary>
        public override bool DoMakeReady()
        {
            return SwitchOn();
        }

        [Obsolete("Obsolete: use ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin, CancellationToken token) instead!")]
        public override ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin)
        {
            return PurgePump(channel, flow, TimeSpan.FromMinutes(timeInMin), CancellationToken.None);
        }

        /// <summary>
        /// Selects the channel, sets the purge flow, waits in one-second steps that can be
        /// cancelled, and sets the flow to 0. Then the pump is switched off and on again. A failed
        /// switch-off adds an error and leaves the pump off. The result of the following SwitchOn
        /// is not recorded.
        /// </summary>
        public override ICL_Reply PurgePump(PumpChannel channel, double flow, TimeSpan purgeTime, CancellationToken token)
        {
            ICL_Reply reply = SetChannel(channel);

            if (reply)
            {
                reply.AddReply(SendCommand("FLOW " + SendCommandPrepare(flow))); //in ul/min

                for (int i = 0; i < purgeTime.TotalSeconds; i++)
                {
                    System.Threading.Thread.Sleep(1000);
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                }

                reply.AddReply(SendCommand("FLOW 0"));

                if (!SwitchOff())
                {
                    reply.AddError(Strings.ErrSwitchOffFailed, true);
                }
                else
                {
                    SwitchOn();
                }
            }
            return reply;
        }

        /// <summary>
        /// COMP? returning exactly 100 picks head BL; any other value picks AL. The pressure is
        /// lowered by 20 before the head measurement, e.g. 400 becomes 380.
        /// </summary>
        public ICL_ReplyLoad<double> SystemLeak(double maxPressure, double maxFlow)
        {
            long comp = SendCommand<int>("COMP?");

            Heads head = comp == 100 ? Heads.BL : Heads.AL; // chosed head depends on active channel

            maxPressure = maxPressure - 20;

            return MeasureHeadLeak(head, maxPressure, maxFlow);
        }

        public override ICL_ReplyLoad<double> SystemLeak(double maxPressure)
        {
            // Uses a maximum flow of 2, the same default as MeasureHeadLeak.
            return SystemLeak(maxPressure, 2);
        }

        public override bool GetActualUsedHighPressureLimit(out double value, out string identifier)
        {
            // The limit and its identifier both come from PressureCluster for this pump.
            return InstrumentControl.Pump.characterisitics.PressureCluster.GetActualUsedHighPressureLimit(this, out value, out identifier);
        }
        #endregion

        #region Additional methods
        /// <summary>
        /// Chooses the head by the same COMP? rule as SystemLeak, so parking and measuring use the
        /// same head as long as the composition does not change in between.
        /// </summary>
        public ICL_Reply ParkHeadForSystemLeak()
        {
            long comp = SendCommand<int>("COMP?");

            Heads head = comp == 100 ? Heads.BL : Heads.AL; // chosed head depends on active channel

            return ParkHeadForLeaktest(head);
        }

        /// <summary>
        /// Makes the user select one of the Four heads, AL AR BL BR
        /// by sending one command "PARK".
        /// </summary>
        /// <param name="head"></param>
        /// <returns></returns>
        public ICL_Reply ParkHead(Heads head)
        {
            // The head name is wrapped in the command, e.g. Heads.BR sends "PARK 'HeadBR'".
            return InternParkHead($"PARK 'Head{head.ToString()}'");
        }

        /// <summary>
        /// Makes the user select "AL" or "BL" selected by sending one command "LKTP".
        /// </summary>
        /// <param name="head"></param>
        /// <returns></returns>
        public ICL_Reply ParkHeadForLeaktest(Heads head)
        {
            // Sends the bare head name, e.g. Heads.AL sends "LKTP 'AL'".
            return InternParkHead($"LKTP '{head.ToString()}'");
        }

        /// <summary>
        /// Measure System Leak per Head
        /// </summary>
        /// <param name="head"></param>
        /// <param name="maxPressure"></param>
        /// <returns></returns>
        public ICL_ReplyLoad<double> MeasureHeadLeak(Heads head, double maxPressure)
        {
            // Default maximum flow of 2.
            return MeasureHeadLeak(head, maxPressure, 2);
        }

        /// <summary>
        /// Measures the Head Leak
        /// </summary>
        /// <param name="head"></param>
        /// <param name="maxPressure"></param>
        /// <param name="maxFlow"></param>
        /// <returns></returns>
        public ICL_ReplyLoad<double> MeasureHeadLeak(Heads head, double maxPressure, double maxFlow)
        {
            // Switches SSV on, sends LKTF and waits up to 120 s for any LeakTestEvents code, then
            // reads the result from the event that arrived. SSV is switched off again on every
            // path after a successful activation.
            var result = new ICL_ReplyLoad<double>();

            // list of predefined events known in cetus
            string[] predefinedEvents = Enum.GetValues(typeof(LeakTestEvents))
                                            .OfType<LeakTestEvents>()
                                            .Select(ev => ((int)ev).ToString())
                                            .ToArray();

            // The one-second wait after switching is part of the call. If activation fails, the
            // method returns before LKTF is sent.
            var reply = SwitchSSVActivation(true, true);
            if (!reply)
            {
                result.AddError(reply.ErrorMessage, true);
                return result;
            }
            //for checking the time.
            this.SendCommand<int>("TIME?");

            // The arguments are written with string.Format, e.g. head BL, 380 and 2 give "LKTF
            // 'BL',380,2".
            ICL_Reply replyTemp = SendAndWaitForEvent(string.Format("LKTF '{0}',{1},{2}", head.ToString(), maxPressure, maxFlow), false, predefinedEvents, 120000);
            if (replyTemp.Result == ICL_Reply.MethodResult.Timeout)
            {
                result.AddError(Strings.ErrMeasureLeakTimedOut, true);
                result.SetReturnValue(-1);
            }
            else if (!replyTemp.Succeeded)
            {
                result.AddError(replyTemp.ErrorMessage, true);
                result.SetReturnValue(-1);
            }
            else
            {
                var replyEvent1 = replyTemp.LCReply.AdditionalLabDeviceData as LCEventData;

                // The two limit events add an error but leave the return value unset, unlike the
                // high-pressure and unexpected cases, which set -1.
                if (replyEvent1.CodeNumber == (int)LeakTestEvents.ExceedMaxFlow)
                {
                    result.AddError(Strings.ErrLeakFailExceedMaxFlow, true);
                }
                else if (replyEvent1.CodeNumber == (int)LeakTestEvents.ExceedDuration)
                {
                    result.AddError(Strings.ErrLeakFailExceedDuration, true);
                }
                else if (replyEvent1.CodeNumber == (int)LeakTestEvents.HighPressure
                    || replyEvent1.CodeNumber == (int)LeakTestEvents.HighPressureInLeakTest
                    || replyEvent1.CodeNumber == (int)LeakTestEvents.LeakTestExceededHighPressureLimit
                    || replyEvent1.CodeNumber == (int)LeakTestEvents.HighPressureOutsideRun)
                {
                    result.AddError(replyEvent1.CodeDescriptionLocalized, true);
                    result.SetReturnValue(-1);
                }
                else if (replyEvent1.CodeNumber == (int)LeakTestEvents.NoLeakFound)
                {
                    // A no-leak event gives 0 without asking the module for a measured value.
                    result.SetReturnValue(0);
                }
                else if (replyEvent1.CodeNumber == (int)LeakTestEvents.LeakMeasured)
                {
                    // The ACT:LKTF? value is multiplied by 1000, and firmware older than 7.37
                    // divides that by 10 more. For example 0.0123 becomes 12.3, or 1.23 on older
                    // firmware.
                    var returnVal = SendCommand<double>("ACT:LKTF?", 4) * 1000;
                    if (FWRevision < new ICL_FWRevision(7, 37, null, 4))
                    {
                        returnVal /= 10;
                    }
                    result.SetReturnValue(returnVal);
                }
                else
                {
                    // Any other event from the list gives -1, an error naming the code, and a
                    // history entry with the event type and code.
                    result.SetReturnValue(-1);
                    result.AddError(Strings.ErrUnexpectedEvent + ": " + replyEvent1.CodeNumber, true);
                    ICL_History.Instance.AddMessage(ModuleID, "Measure Head Leak: Unexpected Event " + replyEvent1.EventType + " " + replyEvent1.CodeNumber);
                }
            }

            SwitchSSVActivation(false, true);

            return result;
        }


        /// <summary>
        /// SSV is sent only when the module option list contains "SSV". Without it nothing is sent
        /// and the reply has no errors. The one-second wait happens whenever it is requested, even
        /// if no command was sent.
        /// </summary>
        public ICL_Reply SwitchSSVActivation(bool turnOn, bool waitAfterSwitching = false)
        {
            var result = new ICL_Reply();
            if (LcModule.ModuleOptionsList.Contains("SSV"))
            {
                if (!SendCommand("SSV " + (turnOn ? "1" : "0")).IsAcceptedCommand)
                {
                    result.AddError(Strings.ErrSSVActivationFailed, true);
                }
            }

            if (waitAfterSwitching)
            {
                System.Threading.Thread.Sleep(1000);
            }

            return result;
        }
        #endregion

        #region Private helpers

        /// <summary>
        /// The pump is switched off first and that result is not checked. SSV must turn on, without
        /// the extra wait, before the park command is sent. Up to 100 s is allowed for a park or
        /// high-pressure event.
        /// </summary>
        private ICL_Reply InternParkHead(string parkCmd)
        {
            var reply = new ICL_Reply();

            SwitchOff();

            reply = SwitchSSVActivation(true, false);
            if (!reply)
            {
                return reply;
            }

            reply = SendAndWaitForEvent(parkCmd, false, new[] {
                ((int)ParkEvents.ParkHeadComplete).ToString(),
                ((int)ParkEvents.ParkHeadCompleteOld).ToString(),
                ((int)ParkEvents.ParkHeadFailed).ToString(),
                ((int)LeakTestEvents.HighPressure).ToString(),
                ((int)LeakTestEvents.HighPressureInLeakTest).ToString()}, 100000);
            // Because || short-circuits, the event data is read only from a reply that succeeded.
            // A failed wait or the ParkHeadFailed code gives the park error.
            if (!reply || (reply.LCReply.AdditionalLabDeviceData as LCEventData).CodeNumber == (int)ParkEvents.ParkHeadFailed)
            {
                reply.AddError(Strings.ErrCetusParkHeadFail);
            }
            else if ((reply.LCReply.AdditionalLabDeviceData as LCEventData).CodeNumber == (int)LeakTestEvents.HighPressure
                  || (reply.LCReply.AdditionalLabDeviceData as LCEventData).CodeNumber == (int)LeakTestEvents.HighPressureInLeakTest)
            {
                reply.AddError(Strings.ErrOverPressureWhileParking, true);
            }

            // SSV is switched off after every park attempt that got past activation, whatever the
            // park result.
            SwitchSSVActivation(false, false);

            return reply;
        }

        #endregion
	}
}
