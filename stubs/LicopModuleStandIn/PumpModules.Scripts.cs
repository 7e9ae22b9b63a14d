// Stand-in (see Program.cs): the command scripts of the binary pump, which the pump tests load and
// start, its keep-pressure mode and its leak measurement against a closed outlet. Each script step
// runs on the module's tick.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Scripts: COSY:NEW n makes script n, COSY:ISEQ n,'command' adds a command, COSY:EVNT n,code an
    /// event (300 with the code), COSY:SYNC n,code
    /// waits until that event was raised, COSY:WAIT n,s a pause of s seconds; COSY:CLR n empties it,
    /// COSY:DEL n deletes it, COSY:RSET deletes all. STRS n runs it: event 110 at its start, 111 at
    /// its end (both with the script's number); deleting a running script ends it.
    /// BKPR:STRT p,f,t keeps the pump at pressure p and flow f for t seconds, BKPR:STOP ends it; STOP ends
    /// it and the running script.
    /// With the outlet closed (Blocked, as by a blank nut) the flow builds pressure (BarPerMilliliter)
    /// up to the upper limit and the leak (LeakFlow, ml/min) takes it down. Script steps: WPRS p,m
    /// waits until the pressure reaches p (at most m minutes), WSUC and WDEL go on; LKM n measures the
    /// leak for a second: event 2245 and the leak in nl/min (LKML?: leak,1), or 2246 when the outlet is
    /// open (LKML?: leak,0; a script waits for it). A script step takes a tenth of a second. STRK,
    /// CSTR and FRMP set the stroke volumes and the flow ramp. KPRS:STRT p,f,t controls the pressure:
    /// the pump delivers up to f ml/min until the pressure reaches p and then only what holds it there (against
    /// the closed outlet, the leak), for t seconds; KPRS:STOP ends it. Its signal monitor (a pump that
    /// offers RDSIGMON) has the pressure (signal 0, bar) and the flow delivered (1, ml/min); a 1290 pump's are
    /// 2 and 4. Keeping the pressure (BKPR) against the closed outlet also delivers only the leak.
    /// PURG 1 purges at the purge flow (PFLW) and composition (PCMP, %B) for the purge time (PTME, minutes) through the opened purge
    /// valve, which releases the pressure; event 22131 ends it.
    /// </summary>
    public sealed partial class BinaryPumpModule
    {
        private readonly Dictionary<int, List<string>> mScripts = new Dictionary<int, List<string>>();
        private int mRunning = -1;
        private int mStep;
        private DateTime mWaitUntil;
        private DateTime mKeepUntil;

        private const double BarPerMilliliter = 60000;
        private const int StepMilliseconds = 100;
        private double mBuiltPressure;
        private DateTime mLastTick = DateTime.UtcNow;
        private string mWaitPressure;
        private DateTime? mLeakDue;
        private bool mLeakValid;
        private readonly HashSet<long> mSynced = new HashSet<long>();
        private double? mControlPressure;
        private DateTime mControlUntil;
        private DateTime? mPurgeUntil;
        private double mPurgeMinutes;

        /// <summary>The outlet is closed: the pump's flow builds pressure.</summary>
        public bool Blocked { get; set; }

        /// <summary>The leak of the closed system in ml/min.</summary>
        public double LeakFlow { get; set; }

        /// <summary>The last leak measured (LKM), in nl/min.</summary>
        public double MeasuredLeak { get; private set; }

        public double Stroke { get; private set; }

        /// <summary>The pressure the keep-pressure mode holds; null while it is off.</summary>
        public double? KeptPressure { get; private set; }

        /// <summary>The commands of the scripts the pump holds, by number.</summary>
        public IDictionary<int, List<string>> Scripts { get { return mScripts; } }

        private string Script(string header, string argument)
        {
            switch (header)
            {
                case "COSY:RSET":
                    mScripts.Clear();
                    mRunning = -1;
                    mWaitPressure = null;
                    return "";
                case "COSY:NEW":
                    mScripts[ScriptNumber(argument)] = new List<string>();
                    return "";
                case "COSY:CLR":
                    ScriptOf(argument).Clear();
                    return "";
                case "COSY:DEL":
                    int deleted = ScriptNumber(argument);
                    if (!mScripts.Remove(deleted))
                        throw new ArgumentException(argument);
                    if (deleted == mRunning)
                        EndScript();
                    return "";
                case "COSY:ISEQ":
                    ScriptOf(argument).Add(argument.Substring(argument.IndexOf(',') + 1).Trim().Trim('\''));
                    return "";
                case "COSY:EVNT":
                case "COSY:SYNC":
                case "COSY:WAIT":
                    ScriptOf(argument).Add(header.Substring(5) + " " + Number(argument.Substring(argument.IndexOf(',') + 1), 0, 100000).ToString(Invariant));
                    return "";
                case "STRS":
                    int number = ScriptNumber(argument);
                    if (!mScripts.ContainsKey(number) || mRunning != -1)
                        throw new ArgumentException(argument);
                    mRunning = number;
                    mStep = 0;
                    mSynced.Clear();
                    mWaitUntil = DateTime.MinValue;
                    Raise("ES", 110, number);
                    return "";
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
                    mControlUntil = DateTime.UtcNow.AddSeconds(control[2]);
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
                    if (mRunning != -1)
                        EndScript();
                    return "";
                case "STRK":
                case "CSTR":
                    Stroke = Number(argument, 20, 100);
                    return "";
                case "FRMP": Number(argument, 0, 1000); return "";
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
                default: return null;
            }
        }

        /// <summary>The pressure control has reached its pressure (within the last step's overshoot) against the closed outlet and holds it there.</summary>
        private bool Holding { get { return Blocked && PumpOn && (KeptPressure.HasValue || mControlPressure.HasValue && mBuiltPressure >= mControlPressure.Value); } }

        /// <summary>The flow the pump delivers: while its pressure control holds the closed outlet, the leak.</summary>
        private double DeliveredFlow { get { return !PumpOn ? 0 : Holding ? Math.Min(Flow, LeakFlow) : Flow; } }

        protected override double? SignalValue(int signal)
        {
            if (signal == PressureSignal)
                return Pressure;
            return signal == FlowSignal ? DeliveredFlow : (double?)null;
        }

        private int PressureSignal { get { return Type.Contains("4220") ? 2 : 0; } }
        private int FlowSignal { get { return Type.Contains("4220") ? 4 : 1; } }

        protected override int SignalCounts(int signal, out string unit)
        {
            unit = signal == FlowSignal ? "ml/min" : "bar";
            return signal == FlowSignal ? 1000000 : 100;
        }

        protected override IEnumerable<int> StateEvents()
        {
            yield return PumpOn ? 2104 : 2100;
        }

        private static int ScriptNumber(string argument)
        {
            return (int)Number(argument.Split(',')[0].Trim(), 0, 99);
        }

        private List<string> ScriptOf(string argument)
        {
            List<string> script;
            if (!mScripts.TryGetValue(ScriptNumber(argument), out script))
                throw new ArgumentException(argument);
            return script;
        }

        private void EndScript()
        {
            Raise("ES", 111, mRunning);
            mRunning = -1;
        }

        /// <summary>Runs a step of the running script (unless it waits), ends the keep-pressure time and a leak measurement.</summary>
        protected override void TickModule(DateTime now)
        {
            lock (Sync)
            {
                if (KeptPressure.HasValue && now >= mKeepUntil)
                    KeptPressure = null;
                double seconds = (now - mLastTick).TotalSeconds;
                mLastTick = now;
                if (mControlPressure.HasValue && now >= mControlUntil)
                    mControlPressure = null;
                if (mPurgeUntil.HasValue && now >= mPurgeUntil.Value)
                {
                    mPurgeUntil = null;
                    Raise("ES", 22131, 0);
                }
                if (!Blocked || !PumpOn || mPurgeUntil.HasValue)
                    mBuiltPressure = 0;
                else if (!Holding)
                    mBuiltPressure = Math.Max(0, Math.Min(HighPressureLimit, mBuiltPressure + (Flow - LeakFlow) / 60 * seconds * BarPerMilliliter));
                if (mWaitPressure != null)
                {
                    string[] wait = mWaitPressure.Split(',');
                    if (Pressure >= Number(wait[0], 0, 100000))
                    {
                        mWaitPressure = null;
                        mWaitUntil = now.AddMilliseconds(StepMilliseconds);
                    }
                    else if (now >= mWaitUntil)
                    {
                        mWaitPressure = null;
                        RaiseError(1, mStep);
                        EndScript();
                    }
                }
                if (mLeakDue.HasValue && now >= mLeakDue.Value)
                {
                    mLeakDue = null;
                    mWaitUntil = now.AddMilliseconds(StepMilliseconds);
                    mLeakValid = Blocked && Pressure >= 10;
                    if (!mLeakValid)
                        Raise("ES", 2246, 0);
                    else
                    {
                        MeasuredLeak = LeakFlow * 1000000;
                        Raise("ES", 2245, 0);
                    }
                }
                if (mRunning != -1 && mWaitPressure == null && !mLeakDue.HasValue && now >= mWaitUntil)
                {
                    List<string> script = mScripts[mRunning];
                    if (mStep >= script.Count)
                    {
                        EndScript();
                        return;
                    }
                    string step = script[mStep++];
                    mWaitUntil = now.AddMilliseconds(StepMilliseconds);
                    int space = step.IndexOf(' ');
                    string header = (space < 0 ? step : step.Substring(0, space)).ToUpperInvariant();
                    string argument = space < 0 ? "" : step.Substring(space + 1).Trim();
                    if (header == "EVNT")
                    {
                        mSynced.Add((long)Number(argument, 0, 100000));
                        Raise("ES", 300, (long)Number(argument, 0, 100000));
                    }
                    else if (header == "SYNC")
                    {
                        if (!mSynced.Contains((long)Number(argument, 0, 100000)))
                            mStep--;
                    }
                    else if (header == "WAIT")
                        mWaitUntil = now.AddSeconds(Number(argument, 0, 100000));
                    else if (header == "WPRS")
                    {
                        mWaitPressure = argument;
                        string[] wait = argument.Split(',');
                        mWaitUntil = now.AddMinutes(wait.Length > 1 ? Number(wait[1], 0, 1000) : 1);
                    }
                    else
                    {
                        string reply;
                        try { reply = Execute(header, argument); }
                        catch (ArgumentException) { reply = null; }
                        // A step the pump refuses ends the script with an error.
                        if (reply == null)
                        {
                            RaiseError(1, mStep);
                            if (mRunning != -1)
                                EndScript();
                        }
                    }
                }
            }
        }
    }
}
