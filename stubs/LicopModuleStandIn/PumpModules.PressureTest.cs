// Stand-in (see Program.cs): what the binary pump's own pressure test (the pump plug-in's
// PumpPressureTest) asks of the pump: its pump state, the settings it reads and restores, and the
// raw data of the pressure control against the closed outlet.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// ACT:PUMP? (1 on, 0 off); FRMP? and KPRS:~PID (with ?) read back what was set; DIR:HIPR sets the
    /// upper limit as HIPR does; ~RDTB n sets the raw data time base: a point every 12.5 ms times n
    /// (RAWF, ~RDPR, WPVR and KPRS:AIV are taken). Its raw signals (RAWS, RAWD:STRT): A (0) the pressure in
    /// 0.01 bar, E and F (4, 5) the piston of channel A and B that delivers (1 the first, 2 the second, each
    /// half of a stroke), I and J (8, 9) the encoder of channel A and B, a count every 6.7 nl the pump has
    /// delivered. ACT:PVR? is the variance (bar²) of the pressure over its last second; the actual values
    /// on MO also carry the strokes (ACT:STRK, ACT:CSTR). The operator opens the purge valve (PurgeValveOpen).
    /// </summary>
    public sealed partial class BinaryPumpModule
    {
        private const double NanoliterPerCount = 6.7;
        private double mFlowRamp = 100;
        private string mPid = "1,1,100";
        private int mTimeBase = 24;
        private double mDeliveredNanoliter;
        private readonly Queue<double> mLastPressures = new Queue<double>();

        /// <summary>The operator has opened the purge valve: the flow goes to waste, the pump builds no pressure.</summary>
        public bool PurgeValveOpen { get; set; }

        private string PressureTestCommand(string header, string argument)
        {
            switch (header)
            {
                case "ACT:PUMP?": return PumpOn ? "1" : "0";
                case "FRMP?": return mFlowRamp.ToString("0.0", Invariant);
                case "KPRS:~PID":
                    mPid = string.Join(",", argument.Split(',').Select(v => Number(v.Trim(), 0, 100000).ToString(Invariant)));
                    return "";
                case "KPRS:~PID?": return mPid;
                case "DIR:HIPR": return Execute("HIPR", argument);
                case "~RDTB": mTimeBase = (int)Number(argument, 1, 100); return "";
                case "~RDPR":
                case "KPRS:AIV": Number(argument, 0, 1); return "";
                case "RAWF":
                case "WPVR":
                    foreach (string value in argument.Split(','))
                        Number(value.Trim(), 0, 100000);
                    return "";
                case "ACT:PVR?": return PressureVariance().ToString("0.000", Invariant);
                case "ACT:STRK?":
                case "ACT:CSTR?": return Stroke.ToString("0", Invariant);
                default: return null;
            }
        }

        /// <summary>Points of 12.5 ms times the time base in the 200 ms of a record (at least one).</summary>
        protected override int RawPointsPerRecord { get { return Math.Max(1, (int)(200 / (12.5 * mTimeBase))); } }

        protected override int? RawValue(int signal, int point)
        {
            lock (Sync)
            {
                double halfStroke = Math.Max(Stroke, 20) * 1000 / 2;
                switch (signal)
                {
                    case 0: return (int)Math.Round(Pressure * 100);
                    case 4:
                    case 5: return (int)(mDeliveredNanoliter / halfStroke) % 2 == 0 ? 1 : 2;
                    case 8:
                    case 9: return (int)(mDeliveredNanoliter / NanoliterPerCount);
                    default: return null;
                }
            }
        }

        /// <summary>The delivered volume and the pressures of the last second, a tick of the given seconds later.</summary>
        private void TickPressureTest(double seconds)
        {
            mDeliveredNanoliter += DeliveredFlow * 1000000 / 60 * seconds;
            mLastPressures.Enqueue(Pressure);
            while (mLastPressures.Count > 1 && mLastPressures.Count * seconds > 1)
                mLastPressures.Dequeue();
        }

        private double PressureVariance()
        {
            if (mLastPressures.Count == 0)
                return 0;
            double mean = mLastPressures.Average();
            return mLastPressures.Average(p => (p - mean) * (p - mean));
        }

        protected override string Actuals()
        {
            lock (Sync)
                return string.Format(Invariant, "ACT:FLOW {0:0.000};ACT:PRES {1:0.0};ACT:STRK {2:0};ACT:CSTR {2:0}", PumpOn ? Flow : 0, Pressure, Stroke);
        }
    }
}
