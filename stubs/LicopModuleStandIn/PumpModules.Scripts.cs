// Stand-in (see Program.cs): the binary pump's keep-pressure mode, its leak measurement against a
// closed outlet and the steps its command lists (the shared ones, StandInModule.CommandLists.cs,
// which the pump tests load and start) wait for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Command lists (COSY, STRS): the shared ones. BKPR:STRT p,f,t keeps the pump at pressure p and
    /// flow f for t seconds, BKPR:STOP ends it; STOP ends it and the running list.
    /// With the outlet closed (Blocked, as by a blank nut) the flow builds pressure (BarPerMilliliter)
    /// up to the upper limit and the leak (LeakFlow, ml/min) takes it down. In a list: WPRS p,m
    /// waits until the pressure reaches p (at most m minutes; else error 1 ends the list), WSUC and WDEL go on; LKM n measures the
    /// leak for a second: event 2245 and the leak in nl/min (LKML?: leak,1), or 2246 when the outlet is
    /// open (LKML?: leak,0); a list waits for both. STRK,
    /// CSTR and FRMP set the stroke volumes and the flow ramp. KPRS:STRT p,f,t controls the pressure:
    /// the pump delivers up to f ml/min until the pressure reaches p and then only what holds it there (against
    /// the closed outlet, the leak), for t seconds; KPRS:STOP ends it. Its signal monitor (a pump that
    /// offers RDSIGMON) has the pressure (signal 0, bar) and the flow delivered (1, ml/min); a 1290 pump's are
    /// 2 and 4, and it has the health of its channels A and B (40, 41, %). Keeping the pressure (BKPR) against the closed outlet also delivers only the leak.
    /// PURG 1 purges at the purge flow (PFLW) and composition (PCMP, %B) for the purge time (PTME, minutes) through the opened purge
    /// valve, which releases the pressure; event 22131 ends it.
    /// </summary>
    public sealed partial class BinaryPumpModule
    {
        private DateTime mWaitUntil;
        private DateTime mKeepUntil;

        private const double BarPerMilliliter = 60000;
        private double mBuiltPressure;
        private DateTime mLastTick = DateTime.UtcNow;
        private string mWaitPressure;
        private DateTime? mLeakDue;
        private bool mLeakValid;
        private double? mControlPressure;
        private DateTime mControlUntil;
        private DateTime? mPurgeUntil;
        private double mPurgeMinutes;

        /// <summary>The outlet is closed: the pump's flow builds pressure.</summary>
        public bool Blocked { get; set; }

        /// <summary>The leak in ml/min: it takes the closed system's pressure down, and in the open path the flow through the restriction.</summary>
        public double LeakFlow { get; set; }

        /// <summary>The last leak measured (LKM), in nl/min.</summary>
        public double MeasuredLeak { get; private set; }

        public double Stroke { get; private set; }

        /// <summary>The pressure the keep-pressure mode holds; null while it is off.</summary>
        public double? KeptPressure { get; private set; }

        private string Script(string header, string argument)
        {
            switch (header)
            {
                case "WPRS":
                    {
                        string[] wait = argument.Split(',');
                        Number(wait[0], 0, 100000);
                        mWaitPressure = argument;
                        mWaitUntil = DateTime.UtcNow.AddMinutes(wait.Length > 1 ? Number(wait[1], 0, 1000) : 1);
                        return "";
                    }
                case "BKPR:STRT":
                    double[] values = argument.Split(',').Select(v => Number(v.Trim(), 0, 100000)).ToArray();
                    if (values.Length != 3 || values[0] > HighPressureLimit)
                        throw new ArgumentException(argument);
                    KeptPressure = values[0];
                    Flow = values[1];
                    PumpOn = true;
                    mKeepUntil = DateTime.UtcNow.AddSeconds(values[2]);
                    return "";
                case "KPRS:STRT":
                    double[] control = argument.Split(',').Select(v => Number(v.Trim(), -10, 100000)).ToArray();
                    if (control.Length != 3 || control[0] > HighPressureLimit)
                        throw new ArgumentException(argument);
                    mControlPressure = control[0];
                    Flow = Math.Abs(control[1]);
                    PumpOn = true;
                    // A time of 0 holds the pressure until KPRS:STOP.
                    mControlUntil = control[2] > 0 ? DateTime.UtcNow.AddSeconds(control[2]) : DateTime.MaxValue;
                    return "";
                case "KPRS:STOP":
                    if (mControlPressure.HasValue)
                        Flow = 0;
                    mControlPressure = null;
                    return "";
                case "BKPR:STOP":
                    KeptPressure = null;
                    return "";
                case "STOP":
                    KeptPressure = null;
                    return CommandList("COSY:STOP", "");
                case "STRK":
                case "CSTR":
                    Stroke = Number(argument, 20, 100);
                    return "";
                case "FRMP": mFlowRamp = Number(argument, 0, 1000); return "";
                case "PCMP":
                case "PFLW": Number(argument, 0, 10); return "";
                case "PTME": mPurgeMinutes = Number(argument, 0, 100); return "";
                case "PURG":
                    if (Number(argument, 0, 1) == 1)
                    {
                        KeptPressure = null;
                        mControlPressure = null;
                        mBuiltPressure = 0;
                        mPurgeUntil = DateTime.UtcNow.AddMinutes(mPurgeMinutes);
                    }
                    return "";
                case "WSUC":
                case "WDEL": return "";
                case "LKM":
                    Number(argument, 0, 100);
                    mLeakDue = DateTime.UtcNow.AddSeconds(1);
                    return "";
                case "LKML?": return MeasuredLeak.ToString("0.0", Invariant) + (mLeakValid ? ",1" : ",0");
                default: return PressureTestCommand(header, argument) ?? Calibration(header, argument) ?? CommandList(header, argument);
            }
        }

        /// <summary>The pressure control has reached its pressure (within the last step's overshoot) against the closed outlet and holds it there.</summary>
        private bool Holding { get { return Blocked && PumpOn && (KeptPressure.HasValue || mControlPressure.HasValue && mBuiltPressure >= mControlPressure.Value); } }

        /// <summary>The flow the pump delivers: while its pressure control holds the closed outlet, the leak.</summary>
        private double DeliveredFlow { get { return !PumpOn ? 0 : Holding ? Math.Min(Flow, LeakFlow) : Flow; } }

        /// <summary>What the signal monitor's pressure reads above the pressure (the sensor's zero error), in bar.</summary>
        public double PressureZeroError { get; set; }

        protected override double? SignalValue(int signal)
        {
            if (signal == PressureSignal)
                return Pressure + PressureZeroError;
            if (Type.Contains("4220") && (signal == 40 || signal == 41))
                return Health(signal == 40 ? 100 - Composition : Composition);
            return signal == FlowSignal ? DeliveredFlow : (double?)null;
        }

        /// <summary>A 1290 pump's health of a channel (signal 40 A, 41 B) in %: while it delivers its share (%) of the flow, the part of the flow not lost to the leak; else 0.</summary>
        private double Health(double share)
        {
            return PumpOn && Flow > 0 && share > 0 ? Math.Max(0, 100 * (1 - LeakFlow / Flow)) : 0;
        }

        /// <summary>Its signal list (LIST "RAWD:SIG"), on a pump that offers the signal monitor: its pressure and flow.</summary>
        protected override IEnumerable<string> ListValues(string name)
        {
            if (name != "RAWD:SIG" || !Channels.Any(c => c.Name == "RDSIGMON"))
                return null;
            return new[] { "id,name,unit,frequency,hidden", PressureSignal + ",\"Pressure\",bar,10,0", FlowSignal + ",\"Flow\",ml/min,10,0" };
        }

        private int PressureSignal { get { return Type.Contains("4220") ? 2 : 0; } }
        private int FlowSignal { get { return Type.Contains("4220") ? 4 : 1; } }

        protected override int SignalCounts(int signal, out string unit)
        {
            unit = signal == FlowSignal ? "ml/min" : signal >= 40 ? "%" : "bar";
            return signal == FlowSignal ? 1000000 : 100;
        }

        protected override IEnumerable<int> StateEvents()
        {
            yield return PumpOn ? 2104 : 2100;
        }

        protected override bool CommandLineBusy { get { lock (Sync) return mWaitPressure != null || mLeakDue.HasValue; } }

        /// <summary>Ends the keep-pressure time, a wait for the pressure and a leak measurement.</summary>
        protected override void TickModule(DateTime now)
        {
            lock (Sync)
            {
                if (KeptPressure.HasValue && now >= mKeepUntil)
                    KeptPressure = null;
                double seconds = (now - mLastTick).TotalSeconds;
                mLastTick = now;
                TickPressureTest(seconds);
                if (mControlPressure.HasValue && now >= mControlUntil)
                    mControlPressure = null;
                if (mPurgeUntil.HasValue && now >= mPurgeUntil.Value)
                {
                    mPurgeUntil = null;
                    Raise("ES", 22131, 0);
                }
                if (!Blocked || !PumpOn || mPurgeUntil.HasValue || PurgeValveOpen)
                    mBuiltPressure = 0;
                else if (!Holding)
                    mBuiltPressure = Math.Max(0, Math.Min(HighPressureLimit, mBuiltPressure + (Flow - LeakFlow) / 60 * seconds * BarPerMilliliter));
                if (mWaitPressure != null)
                {
                    string[] wait = mWaitPressure.Split(',');
                    if (Pressure >= Number(wait[0], 0, 100000))
                        mWaitPressure = null;
                    else if (now >= mWaitUntil)
                    {
                        mWaitPressure = null;
                        RaiseError(1, 0);
                        CommandList("COSY:STOP", "");
                    }
                }
                if (mLeakDue.HasValue && now >= mLeakDue.Value)
                {
                    mLeakDue = null;
                    mLeakValid = Blocked && Pressure >= 10;
                    if (!mLeakValid)
                        Raise("ES", 2246, 0);
                    else
                    {
                        MeasuredLeak = LeakFlow * 1000000;
                        Raise("ES", 2245, 0);
                    }
                }
            }
        }
    }
}
