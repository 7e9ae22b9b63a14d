// Stand-in for an LC instrument (see Program.cs): the three modules of the stack. Each keeps its
// setpoints and answers from them; the values are simple physics, not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Pump: FLOW (ml/min) and PMAX (bar) are set and read back; the pressure follows the flow
    /// (100 bar per ml/min). A flow whose pressure exceeds PMAX stops the pump with error 2011.
    /// </summary>
    public sealed class PumpModule : StandInModule
    {
        private const double BarPerFlow = 100.0;

        public PumpModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            Options = "AB8";
            MaxPressure = 400;
            Counters["LITR"] = 0;
        }

        public double Flow { get; private set; }
        public double MaxPressure { get; private set; }
        public double Pressure { get { return Flow * BarPerFlow; } }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "FLOW":
                    Flow = Number(argument, 0, 10);
                    if (Pressure > MaxPressure)
                    {
                        long pressure = (long)Pressure;
                        Flow = 0;
                        RaiseError(2011, pressure);
                    }
                    return "";
                case "FLOW?": return Flow.ToString("0.000", Invariant);
                case "PMAX": MaxPressure = Number(argument, 0, 600); return "";
                case "PMAX?": return MaxPressure.ToString("0.0", Invariant);
                case "PRES?": return Pressure.ToString("0.0", Invariant);
                default: return null;
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "FLOW " + Flow.ToString("0.000", Invariant);
            yield return "PMAX " + MaxPressure.ToString("0.0", Invariant);
        }

        protected override string Actuals()
        {
            lock (Sync)
                return string.Format(Invariant, "ACT:FLOW {0:0.000};ACT:PRES {1:0.0}", Flow, Pressure);
        }

        protected override void TickModule(DateTime now)
        {
            // Liters pumped, counted in milliliters: the flow over one 100 ms tick.
            lock (Sync)
                Counters["LITR"] += Flow / 600.0;
        }
    }

    /// <summary>
    /// Sampler: VOL (µl) is set and read back; INJ injects once it is initialized (INIT), counts
    /// the injection and reports feedback event 601 with the injection count; MONA:DOOR? (1: its
    /// front door is closed; nobody opens it here).
    /// </summary>
    public sealed class SamplerModule : StandInModule
    {
        public SamplerModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            Volume = 5;
            Counters["SCNT"] = 0;
            Counters["NCNT"] = 0;
        }

        public double Volume { get; private set; }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "VOL": Volume = Number(argument, 0.1, 100); return "";
                case "VOL?": return Volume.ToString("0.0", Invariant);
                case "MONA:DOOR?": return "1";
                case "INJ":
                    if (NotReadyBits != 0)
                        throw new InvalidOperationException();
                    Counters["SCNT"]++;
                    Counters["NCNT"]++;
                    Raise("EF", 601, (long)Counters["SCNT"]);
                    return "";
                default: return null;
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "VOL " + Volume.ToString("0.0", Invariant);
        }
    }

    /// <summary>
    /// Detector: LAMP (0/1) and WAVE (nm) are set and read back; the module is not ready while the
    /// lamp is off (bit 2). STRT starts a run that sends signal A on RD every 200 ms (two points,
    /// 100 ms apart, the absorbance of the lamp in µAU), STOP ends it.
    /// </summary>
    public sealed partial class DetectorModule : StandInModule
    {
        private const int LampOff = 2;
        private DateTime mNextData;
        private int mPoint;
        private double[] mIntensity;

        public DetectorModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            Wavelength = 254;
            Channels.Add(new ChannelDef("RD", 8, 2048, 0, 0));
            if (IsCompactLC)
                Channels.Add(new ChannelDef("RDSIGMON", 4, 2048, 0, 0));
            Counters["D_TI"] = 0;
            Counters["D_SW"] = 0;
            SetNotReady(LampOff, true);
            // A variable wavelength detector's grating scans 190..600 nm.
            if (IsVwd)
                mScanTo = 600;
        }

        public bool LampOn { get; private set; }
        public int Wavelength { get; private set; }
        public bool Running { get; private set; }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "LAMP":
                case "UVON":
                    bool on = Number(argument, 0, 1) == 1;
                    if (on && !LampOn)
                        Counters["D_SW"]++;
                    LampOn = on;
                    SetNotReady(LampOff, !on);
                    LampSwitched(on);
                    return "";
                case "LAMP?":
                case "UVON?": return LampOn ? "1" : "0";
                case "TEST:INT":
                    // Lamp intensity test: needs the lamp; measures the spectrum from 190 nm over its diode array and
                    // reports the test's start, steps and end; not while a run or another module test goes on.
                    if (!LampOn || Running || DarkCurrentMode)
                        throw new InvalidOperationException();
                    mIntensity = Enumerable.Range(190, IntensityPoints).Select(nm => LampSpectrum(nm)).ToArray();
                    foreach (int code in new[] { 112, 1160, 7200, 7090, 113 })
                        Raise("ES", code, 0);
                    return "";
                case "WAVE": Wavelength = (int)Number(argument, 190, 950); return "";
                case "WAVE?": return Wavelength.ToString(Invariant);
                case "STRT":
                    if (!LampOn || Running)
                        throw new InvalidOperationException();
                    Running = true;
                    mRunStart = DateTime.UtcNow;
                    mPoint = 0;
                    mNextData = DateTime.UtcNow.AddMilliseconds(200);
                    Server.SendToAll(this, "RD", Ascii("RD RUN  0000000000  001000"));
                    Raise("ES", 104, 0);
                    return "";
                case "STOP":
                    if (Running)
                    {
                        Running = false;
                        Server.SendToAll(this, "RD", Ascii("RD OFF"));
                        Raise("ES", 105, 0);
                    }
                    return "";
                default: return ExecuteTest(header, argument);
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "LAMP " + (LampOn ? "1" : "0");
            yield return "WAVE " + Wavelength.ToString(Invariant);
        }

        protected override void TickModule(DateTime now)
        {
            lock (Sync)
            {
                if (LampOn)
                    Counters["D_TI"] += 0.1;
                if (!Running || now < mNextData)
                    return;
                mNextData = now.AddMilliseconds(200);
                string values = Absorbance(mPoint++) + "," + Absorbance(mPoint++);
                Server.SendToAll(this, "RD", Ascii("RA DEC 0002 " + values));
            }
        }

        protected override IList<double> TestBuffer(string name)
        {
            return name == "INT" ? mIntensity : null;
        }

        /// <summary>Lamp intensity in counts at a wavelength: a broad emission around 230 nm; the lamp's on-time ages it.</summary>
        private double Intensity(int nm)
        {
            double ageing = 1.0 / (1.0 + Counters["D_TI"] / 2000.0);
            return 400000.0 * ageing * Math.Exp(-Math.Pow((nm - 230) / 120.0, 2));
        }

        /// <summary>A baseline that rises with the wavelength plus a slow wave, in µAU.</summary>
        private string Absorbance(int point)
        {
            return ((int)(Wavelength * 4 + 50 * Math.Sin(point / 10.0))).ToString(CultureInfo.InvariantCulture);
        }

        private static byte[] Ascii(string text)
        {
            return System.Text.Encoding.ASCII.GetBytes(text);
        }
    }
}
