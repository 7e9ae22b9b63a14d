// Stand-in for an LC instrument (see Program.cs): the detector's service side, for the detector
// tests and tools. Lamps (UV/deuterium on LAMP, visible/tungsten on VIS for the diode array
// detectors) with their on-time and tags, the flow cell and its tag, the built-in module tests
// (TEST:..., their events and DIAG:LIST result buffers), the wavelength calibration (WCAL), the
// spectral scans, the test chromatogram and the analog output test. The detector families (VWD,
// DAD, FLD, RID) differ in what they measure; every value is computed from the module's state
// (lamp age, wavelength error, cell, its family) with simple physics, none is canned.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace LicopModuleStandIn
{
    public sealed partial class DetectorModule
    {
        /// <summary>Events of a module test: started, finished (ES).</summary>
        private const int TestStarted = 112, TestFinished = 113;
        /// <summary>Events of a DAD scan (started, finished) and of a VWD scan (finished).</summary>
        private const int ScanStarted = 1170, ScanFinished = 1171, VwdScanFinished = 0x1CB7;
        /// <summary>Events of the holmium filter test (WHOL): failed, finished.</summary>
        private const int HolmiumFailed = 7318, HolmiumFinished = 7319;
        /// <summary>Lamp events: UV ignition, UV on, UV off; visible on, visible off; cell and lamp tag found.</summary>
        private const int UvIgnition = 7400, UvOn = 7404, UvOff = 7403, VisOn = 1023, VisOff = 1024, CellTagFound = 1178, LampTagFound = 1181;
        private const double AlphaLine = 656.1, BetaLine = 486.0;
        private static readonly double[] HolmiumLines = { 361.0, 418.9, 453.7, 536.7 };

        private readonly Dictionary<string, DiagBuffer> mBuffers = new Dictionary<string, DiagBuffer>();
        private DateTime mUvIgnited, mVisIgnited;
        private double mDacLevel;
        private string mCellPassed = "0", mLampPassed = "0,0";
        private double mScanFrom = 190, mScanTo = 950, mScanStep = 2;
        private bool mBlankScanTaken, mLampWasOn;
        /// <summary>Fluorescence detector: its multi-wavelength acquisition (ACQM: excitation, emission, spectra; 0,0,0 is off).</summary>
        private string mAcquisitionMode = "1,1,0";
        /// <summary>Fluorescence detector: its emission wavelength (EM1), and the phase of its Raman test (EV 300 4001..4008; 0 if none runs).</summary>
        public double Emission { get; private set; } = 440;
        private int mRamanPhase;
        private System.Threading.Timer mRamanTimer;
        /// <summary>Signal A's bandwidth, reference wavelength and reference bandwidth (nm).</summary>
        private string mSignalReference = "4,360,100";

        /// <summary>The detector family, from the module type.</summary>
        public bool IsVwd => Regex.IsMatch(Type, "^[GK](1314|4284|7114)");
        public bool IsDad => Regex.IsMatch(Type, "^[GK](1315|1365|4212|7115|7117|7151)");
        public bool IsFld => Regex.IsMatch(Type, "^[GK](1321|7121)");
        public bool IsRid => Regex.IsMatch(Type, "^[GK](1362|7162)");
        /// <summary>The diode arrays that reach 950 nm (the spectral scan's range for them); the others end at 640 or 600 nm.</summary>
        private bool IsWideDad => Regex.IsMatch(Type, "^[GK](1315|1365|7115|7151)");

        /// <summary>The visible (tungsten) lamp of a diode array detector.</summary>
        public bool VisLampOn { get; private set; }
        /// <summary>Wavelength errors at the deuterium alpha (656.1 nm) and beta (486.0 nm) lines, in nm; WCAL corrects them.</summary>
        public double AlphaError { get; set; } = FactoryAlphaError;
        public double BetaError { get; set; } = FactoryBetaError;
        private const double FactoryAlphaError = 0.35, FactoryBetaError = 0.25;
        /// <summary>Share of the light the flow cell lets through (a dirty cell lets less).</summary>
        public double CellTransmission { get; set; } = 0.8;
        public bool CellTagAttached { get; set; } = true;
        public bool LampTagAttached { get; set; } = true;
        /// <summary>A module test in progress that keeps the module in a test state (TEST:DARK).</summary>
        public bool DarkCurrentMode { get; private set; }
        /// <summary>The test chromatogram is on (SIMU).</summary>
        public bool TestChromatogram { get; private set; }
        /// <summary>Refractive index detector: its refractive index unit setting (NRIU) and auto recalibration (VREC).</summary>
        public double RefractiveIndexUnit { get; private set; } = 1.0;
        public bool AutoRecalibration { get; private set; } = true;
        /// <summary>Minutes the UV lamp has been on since its ignition (a test may claim an earlier ignition).</summary>
        public double UvLampOnMinutes => LampOn ? (DateTime.UtcNow - mUvIgnited).TotalMinutes : 0;

        /// <summary>Lets the lamps count as ignited that many minutes ago (for tests that need a warm lamp).</summary>
        public void WarmUp(double minutes)
        {
            lock (Sync)
            {
                mUvIgnited = mVisIgnited = DateTime.UtcNow.AddMinutes(-minutes);
            }
        }

        /// <summary>Points of the lamp intensity spectrum (INT, from 190 nm in 1 nm steps).</summary>
        private int IntensityPoints => IsWideDad ? 761 : Regex.IsMatch(Type, "4212|7117") ? 451 : IsFld ? 501 : 411;

        private void LampSwitched(bool on)
        {
            if (on == mLampWasOn)
                return;
            mLampWasOn = on;
            if (on)
            {
                mUvIgnited = DateTime.UtcNow;
                Raise("ES", UvIgnition, 0);
                Raise("ES", UvOn, 0);
            }
            else
                Raise("ES", UvOff, 0);
        }

        /// <summary>Commands of the detector's service side; null if unknown.</summary>
        private string ExecuteTest(string header, string argument)
        {
            // A chain of commands ("SIG1 300; SIG1 254") runs command by command.
            if (argument.Contains(";"))
            {
                string[] parts = (header + " " + argument).Split(';');
                string reply = "";
                foreach (string part in parts.Select(p => p.Trim()).Where(p => p.Length > 0))
                {
                    int space = part.IndexOf(' ');
                    reply = Execute(space < 0 ? part.ToUpperInvariant() : part.Substring(0, space).ToUpperInvariant(), space < 0 ? "" : part.Substring(space + 1).Trim());
                    if (reply == null)
                        return null;
                }
                return reply;
            }

            switch (header)
            {
                case "ACT:LAMP?": return LampOn ? "1" : "0";
                case "ACT:VIS?": return IsDad ? (VisLampOn ? "1" : "0") : null;
                case "VIS":
                    if (!IsDad)
                        return null;
                    bool on = Number(argument, 0, 1) == 1;
                    if (on && !VisLampOn)
                        mVisIgnited = DateTime.UtcNow;
                    VisLampOn = on;
                    Raise("ES", on ? VisOn : VisOff, 0);
                    return "";
                case "ACT:LTIM?":
                    // UV lamp: total hours, minutes since ignition; visible lamp the same.
                    return string.Format(Invariant, "{0:0.0},{1:0.0},{2:0.0},{3:0.0}", Counters["D_TI"] / 3600.0, UvLampOnMinutes,
                        Counters["D_TI"] / 7200.0, VisLampOn ? (DateTime.UtcNow - mVisIgnited).TotalMinutes : 0);
                // Signal A: the VWD's wavelength; the others' wavelength, bandwidth, reference wavelength and bandwidth.
                case "SIG1?": return IsVwd ? Wavelength.ToString(Invariant) : string.Format(Invariant, "{0},{1}", Wavelength, mSignalReference);
                case "SIG1":
                    {
                        int comma = argument.IndexOf(',');
                        if (comma >= 0 && !IsVwd)
                            mSignalReference = argument.Substring(comma + 1).Replace(" ", "");
                        return Execute("WAVE", comma < 0 ? argument : argument.Substring(0, comma));
                    }

                // Flow cell and lamp with their tags (RFID).
                case "CELL?": return CellTransmission > 0 ? "1" : "0";
                case "CELL:INFO?":
                    if (!CellTagAttached)
                        throw new InvalidOperationException();
                    return "G1315-60022," + Serial.Substring(5) + "C,20240115,1,10,13,120," + mCellPassed;
                case "CELL:NAME?": return "Standard flow cell";
                case "CELL:PASS": mCellPassed = ((long)Number(argument, 0, 1e10)).ToString(Invariant); return "";
                case "LAMP:INFO?":
                    if (!LampTagAttached)
                        throw new InvalidOperationException();
                    return "2140-0820," + Serial.Substring(5) + "L,20240110,1,2000," + Counters["D_SW"].ToString("0", Invariant) + ","
                        + (Counters["D_TI"] / 3600.0).ToString("0", Invariant) + "," + mLampPassed;
                case "LAMP:PASS":
                    mLampPassed = argument.Replace(" ", "");
                    return "";

                // Test chromatogram and analog output (DAC) test.
                case "SIMU?": return TestChromatogram ? "1" : "0";
                case "SIMU": TestChromatogram = Number(argument, 0, 1) == 1; return "";
                case "TEST:DAC?": return mDacLevel != 0 ? "1" : "0";
                case "TEST:DAC":
                    // The analog output steps through its range; its level is reported as the reply.
                    mDacLevel = Number(argument, 0, 1) == 1 ? 1000 : 0;
                    return mDacLevel.ToString("0", Invariant);

                // Refractive index detector.
                case "ACT:VREC?": return IsRid ? (AutoRecalibration ? "1" : "0") : null;
                case "VREC": if (!IsRid) return null; AutoRecalibration = Number(argument, 0, 1) == 1; return "";
                case "NRIU?": return IsRid ? RefractiveIndexUnit.ToString("0.000", Invariant) : null;
                case "NRIU": if (!IsRid) return null; RefractiveIndexUnit = Number(argument, 0.5, 2); return "";
                case "ACT:DIOD?": return IsRid ? string.Format(Invariant, "{0:0.000},{1:0.000}", 1.25 * RefractiveIndexUnit, 1.25) : null;
                case "ZOUT": return IsRid ? "" : null;
                case "ACQM?": return IsFld ? mAcquisitionMode : null;
                case "ACQM":
                    if (!IsFld)
                        return null;
                    mAcquisitionMode = string.Join(",", argument.Split(',').Select(v => ((int)Number(v.Trim(), 0, 1)).ToString(Invariant)));
                    return "";
                case "ASSY":
                    // The gratings are homed again and take their factory calibration back; not
                    // while the detector acquires on several wavelengths.
                    if (!IsFld)
                        return null;
                    if (mAcquisitionMode != "0,0,0")
                        throw new InvalidOperationException();
                    AlphaError = FactoryAlphaError;
                    BetaError = FactoryBetaError;
                    return "";

                // Wavelength calibration: the deviations are thousandths of a nanometer.
                case "WCAL?":
                    return IsVwd ? string.Format(Invariant, "{0:0.000},{1:0.000},{2:0.000}", BetaError * 10, AlphaError * 10, Math.Max(AlphaError, BetaError) * 10)
                        : string.Format(Invariant, "{0:0.000},{1:0.000}", AlphaError, BetaError);
                case "WCAL":
                    {
                        double[] values = argument.Split(',').Select(v => Number(v.Trim(), -1e6, 1e6)).ToArray();
                        if (IsVwd && values.Length == 3)
                        {
                            // The gaps (0.1 nm) of the zero order and the 656 nm line.
                            AlphaError -= values[1] / 10;
                            BetaError -= values[0] / 10;
                        }
                        else if (values.Length == 2)
                        {
                            AlphaError -= IsFld ? values[0] : values[0] / 1000;
                            BetaError -= IsFld ? values[1] : values[1] / 1000;
                        }
                        else
                            throw new ArgumentException(argument);
                        return "";
                    }

                case "TEST:DARK?": return DarkCurrentMode ? "1" : "0";
                case "TEST:DARK":
                    DarkCurrentMode = Number(argument, 0, 1) == 1;
                    if (DarkCurrentMode)
                        RunTest("DARK", DarkCurrentBuffer());
                    return "";
                case "TEST:CELL":
                    if (!LampOn)
                        throw new InvalidOperationException();
                    if (IsVwd)
                        return string.Format(Invariant, "{0:0},{1:0}", LampSpectrum(Wavelength) * CellTransmission, LampSpectrum(Wavelength));
                    RunTest("CELL", Spectrum(nm => LampSpectrum(nm) * CellTransmission, nm => LampSpectrum(nm)));
                    return "";
                case "TEST:FILT":
                    if (!LampOn)
                        throw new InvalidOperationException();
                    // Absorbance (mAU) of the built-in cut-off filter and the light through it.
                    RunTest("FSCN", Spectrum(nm => FilterAbsorbance(nm), nm => LampSpectrum(nm) * Math.Pow(10, -FilterAbsorbance(nm) / 1000)));
                    return "";
                case "TEST:FMOT":
                case "TEST:GMOT":
                    // Motor tests of the VWD: steps lost on a full turn (none while the lamp cover is closed).
                    return IsVwd ? "0" : null;
                case "TEST:SLIT":
                    if (!LampOn)
                        throw new InvalidOperationException();
                    // Intensity at 300, 600 and 800 nm for the slit widths 1, 2, 4, 8, 16 nm: it doubles with the width.
                    RunTest("SLIT", Enumerable.Range(0, 5).Select(i => string.Join(",", new[] { 300, 600, 800 }.Select(nm =>
                        (LampSpectrum(nm) * Math.Pow(2, i) * (1 - 0.01 * i)).ToString("0.0", Invariant)))), 0, 0);
                    return "";
                case "TEST:HOLM":
                    if (!LampOn)
                        throw new InvalidOperationException();
                    RunTest("HOLM", Spectrum(nm => HolmiumAbsorbance(nm)));
                    return "";
                case "WHOL":
                    // Holmium filter test of the firmware: scans around three lines, reports the deviations.
                    if (!LampOn)
                        throw new InvalidOperationException();
                    mBuffers["HOLM"] = new DiagBuffer(Spectrum(nm => HolmiumAbsorbance(nm)), 190, 1);
                    // Per row, at 40 wavelengths around each line: the light through the second order
                    // filter, through the holmium filter, and the holmium absorbance from the two.
                    mBuffers["HOSCNS"] = new DiagBuffer(Enumerable.Range(0, 41).Select(i =>
                    {
                        double[] nms = new[] { 0, 2, 3 }.Select(l => HolmiumLines[l] - 20 + i).ToArray();
                        return string.Join(",", nms.Select(nm => LampSpectrum(nm))
                            .Concat(nms.Select(nm => LampSpectrum(nm) * Math.Pow(10, -HolmiumAbsorbance(nm) / 1000)))
                            .Concat(nms.Select(nm => HolmiumAbsorbance(nm))).Select(v => v.ToString("0.000", Invariant)));
                    }), 0, 0);
                    double[] deviations = new[] { 0, 2, 3 }.Select(l => WavelengthError(HolmiumLines[l])).ToArray();
                    mBuffers["WHOL"] = new DiagBuffer(new[] { string.Join(",", deviations.Concat(new[] { deviations.Max(Math.Abs) }).Select(d => d.ToString("0.000", Invariant))) }, 0, 0);
                    Raise("ES", HolmiumFinished, 0);
                    return "";
                case "TEST:WCAL":
                    if (!LampOn)
                        throw new InvalidOperationException();
                    if (IsVwd)
                        RunTest("WCAL", new[] { string.Format(Invariant, "{0:0.000},{1:0.000},{2:0.000}", BetaError * 10, AlphaError * 10, Math.Max(AlphaError, BetaError) * 10) });
                    else if (IsFld)
                        RunTest("WCAL", new[] { string.Format(Invariant, "{0:0.000},{1:0.000}", AlphaError, BetaError) });
                    else
                        // Relative and absolute deviation at the alpha and beta lines, found from the lamp's lines.
                        RunTest("WCAL", new[] { string.Format(Invariant, "0,{0:0.000},{1:0.000},{2:0.000},{3:0.000}",
                            LinePosition(AlphaLine) - AlphaLine, LinePosition(BetaLine) - BetaLine, LinePosition(AlphaLine) - AlphaLine, LinePosition(BetaLine) - BetaLine) });
                    return "";
                case "EM1?": return IsFld ? string.Format(Invariant, "1,{0:0}", Emission) : null;
                case "EM1":
                    if (!IsFld)
                        return null;
                    Emission = Number(argument.Split(',').Last().Trim(), 200, 900);
                    return "";
                case "TEST:RAMN":
                    // Raman test of water (excitation 350 nm, emission on its Raman line, 397 nm):
                    // phases of 1.5 s, each begun with EV 300 4001..4008, the signal A stream
                    // following them; then the test's end.
                    if (!IsFld || !LampOn || CellTransmission <= 0 || mRamanPhase != 0)
                        throw new InvalidOperationException();
                    Raise("ES", TestStarted, 0);
                    Emission = 397;
                    mRamanPhase = 4000;
                    mRamanTimer = new System.Threading.Timer(_ => NextRamanPhase(), null, 100, 1500);
                    return "";
                case "TEST:WLAC":
                    // Fluorescence detector: excitation scan (emission at 397 nm) and emission scan
                    // (excitation at 350 nm) of water: its Raman line.
                    if (!IsFld || !LampOn)
                        throw new InvalidOperationException();
                    mBuffers["WLEX"] = new DiagBuffer(Enumerable.Range(300, 101).Select(nm => RamanPeak(nm, 350 + AlphaError).ToString("0.000", Invariant)), 300, 1);
                    RunTest("WLEM", Enumerable.Range(350, 101).Select(nm => RamanPeak(nm, 397 + BetaError).ToString("0.000", Invariant)), 350, 1);
                    return "";
                case "TEST:NOIS":
                    if (!LampOn)
                        throw new InvalidOperationException();
                    RunNoiseTest(Number(argument.Length == 0 ? "600" : argument, 60, 7200));
                    return "";
                case "TEST:LAMP":
                    // Lamp ignition record: heater and anode voltages and currents, anode voltage read back.
                    RunTest("LAMPT", Enumerable.Range(0, 50).Select(i => string.Format(Invariant, "{0:0.00},{1:0.00},{2:0.0},{3:0.000},{4:0.0}",
                        i < 20 ? 2.5 : 0.0, i < 20 ? 4.0 : 0.0, i < 20 ? 600.0 : 85.0, i < 20 ? 0.0 : 0.32, i < 20 ? 590.0 : 84.0 + 0.01 * i)), 0, 1);
                    return "";
                case "TEST:HIST":
                    // Fluorescence detector: its wavelength calibration history (date, excitation and emission correction).
                    RunTest("WCALHIST", Enumerable.Range(0, 3).Select(i => string.Format(Invariant, "2024-0{0}-15,{1:0.00},{2:0.00}", i + 1, AlphaError * (3 - i), BetaError * (3 - i))));
                    return "";

                // Spectral scan of the diode array detector (WLRG, SCAN) and of the VWD (SCAN, SCAN:TAKE).
                case "WLRG?": return string.Format(Invariant, "{0:0.0},{1:0.0},{2:0.0}", mScanFrom, mScanTo, mScanStep);
                case "WLRG":
                    {
                        string[] parts = argument.Split(',');
                        if (parts.Length != 3)
                            throw new ArgumentException(argument);
                        double[] range = { Number(parts[0].Trim(), 190, 950), Number(parts[1].Trim(), 190, 950), Number(parts[2].Trim(), 0.1, 10) };
                        if (range[1] <= range[0])
                            throw new ArgumentException(argument);
                        mScanFrom = range[0];
                        mScanTo = range[1];
                        mScanStep = range[2];
                        return "";
                    }
                case "SCAN":
                    if (IsVwd)
                    {
                        double[] range = argument.Split(',').Select(v => Number(v.Trim(), 0, 600)).ToArray();
                        mScanFrom = range[1];
                        mScanTo = range[2];
                        mScanStep = Math.Max(1, range[3]);
                        return "";
                    }
                    if (!IsDad || !LampOn)
                        throw new InvalidOperationException();
                    Raise("ES", ScanStarted, 0);
                    mBuffers["SCN"] = new DiagBuffer(ScanPoints().Select(nm => Baseline(nm).ToString("0.000", Invariant)), (long)mScanFrom, (long)mScanStep);
                    Raise("ES", ScanFinished, 0);
                    return "";
                case "SCAN?": return IsVwd ? string.Format(Invariant, "0,{0:0},{1:0},{2:0}", mScanFrom, mScanTo, mScanStep) : null;
                case "SCAN:TAKE?": return IsVwd && mBlankScanTaken ? "1" : null;
                case "SCAN:TAKE":
                    {
                        if (!IsVwd || !LampOn)
                            throw new InvalidOperationException();
                        bool blank = argument.StartsWith("1", StringComparison.Ordinal);
                        if (blank)
                        {
                            mBlankScanTaken = true;
                            mBuffers["SPE1"] = new DiagBuffer(Enumerable.Range(190, 411).Select(nm => LampSpectrum(nm).ToString("0.0", Invariant)), 190, 1);
                        }
                        else
                        {
                            if (!mBlankScanTaken)
                                throw new InvalidOperationException();
                            mBuffers["SPE0"] = new DiagBuffer(ScanPoints().Select(nm => Baseline(nm).ToString("0.000", Invariant)), (long)mScanFrom, (long)mScanStep);
                        }
                        Raise("ES", VwdScanFinished, 0);
                        return "";
                    }
                default: return ActualValue(header);
            }
        }

        protected override DiagBuffer TestRows(string name)
        {
            DiagBuffer buffer;
            return mBuffers.TryGetValue(name, out buffer) ? buffer : base.TestRows(name);
        }

        /// <summary>A module test: started, its result buffer filled, finished.</summary>
        private void RunTest(string buffer, IEnumerable<string> rows, long xStart = 190, long xSpace = 1)
        {
            Raise("ES", TestStarted, 0);
            mBuffers[buffer] = new DiagBuffer(rows, xStart, xSpace);
            Raise("ES", TestFinished, 0);
        }

        /// <summary>Rows "v1,v2,..." of functions of the wavelength, from 190 nm in 1 nm steps over the diode array.</summary>
        private IEnumerable<string> Spectrum(params Func<double, double>[] columns)
        {
            return Enumerable.Range(190, IntensityPoints).Select(nm => string.Join(",", columns.Select(c => c(nm).ToString("0.000", Invariant))));
        }

        private IEnumerable<double> ScanPoints()
        {
            for (double nm = mScanFrom; nm <= mScanTo + 1e-9; nm += mScanStep)
                yield return nm;
        }

        /// <summary>
        /// Light of the lamps (counts) at a wavelength as the detector sees it: the deuterium
        /// continuum (aged by the lamp's on-time) with its alpha and beta lines, shifted by the
        /// wavelength error, and the tungsten lamp's broad band when it is on.
        /// </summary>
        private double LampSpectrum(double nm)
        {
            double light = 0;
            if (LampOn)
            {
                double ageing = 1.0 / (1.0 + Counters["D_TI"] / 2000.0);
                light += Intensity((int)Math.Round(nm)) + 400000.0 * ageing * 0.02 * Math.Exp(-(nm - 230) / 300);
                light += 40000.0 * ageing * (Line(nm, AlphaLine + AlphaError) + Line(nm, BetaLine + BetaError));
            }
            if (VisLampOn)
                light += 150000.0 * Math.Exp(-Math.Pow((nm - 700) / 250, 2));
            return light;
        }

        private static double Line(double nm, double center)
        {
            return Math.Exp(-Math.Pow((nm - center) / 1.5, 2));
        }

        /// <summary>The wavelength error at a wavelength: linear between the beta and alpha lines.</summary>
        private double WavelengthError(double nm)
        {
            return BetaError + (AlphaError - BetaError) * (nm - BetaLine) / (AlphaLine - BetaLine);
        }

        /// <summary>Where the detector finds a lamp line: the centroid of the measured light around it.</summary>
        private double LinePosition(double line)
        {
            double[] nms = Enumerable.Range(0, 81).Select(i => line - 4 + i * 0.1).ToArray();
            // The continuum under the line: a straight line between the window's ends.
            double left = LampSpectrum(line - 4), right = LampSpectrum(line + 4);
            double[] weights = nms.Select(nm => Math.Max(0, LampSpectrum(nm) - (left + (right - left) * (nm - line + 4) / 8))).ToArray();
            return nms.Zip(weights, (nm, w) => nm * w).Sum() / weights.Sum();
        }

        /// <summary>
        /// Absorbance (mAU) of the holmium oxide filter, its lines shifted by the wavelength error;
        /// the glass it sits in cuts off below 390 nm.
        /// </summary>
        private double HolmiumAbsorbance(double nm)
        {
            double[] heights = { 650, 420, 380, 560 };
            return 40 + 1500 / (1 + Math.Exp((nm - 390) / 5)) + HolmiumLines.Select((line, i) => heights[i] * Math.Exp(-Math.Pow((nm - line - WavelengthError(line)) / 3.5, 2))).Sum();
        }

        private static double FilterAbsorbance(double nm)
        {
            return 20 + 1500 / (1 + Math.Exp((nm - 420) / 8));
        }

        /// <summary>Absorbance (mAU) of the baseline of a scan: flat, a little ripple that grows as the lamp ages.</summary>
        private double Baseline(double nm)
        {
            return (0.3 + Counters["D_TI"] / 20000.0) * Math.Sin(nm / 7.0);
        }

        private void NextRamanPhase()
        {
            lock (Sync)
            {
                if (mRamanPhase == 0)
                    return;
                if (mRamanPhase == 4008)
                {
                    mRamanPhase = 0;
                    mRamanTimer.Dispose();
                    Raise("ES", TestFinished, 0);
                    return;
                }
                Raise("EV", 300, ++mRamanPhase);
            }
        }

        /// <summary>
        /// Signal A during the Raman test in counts (100 / 2^24 a count): the Raman line of water
        /// through the cell, the dark signal (4005..4006) and the stray light at the excitation
        /// wavelength (4007..4008), with a noise that grows as the lamp ages.
        /// </summary>
        private int RamanCounts(int point)
        {
            double ageing = 1.0 + Counters["D_TI"] / 2000.0;
            double level = mRamanPhase >= 4007 ? 2.5 : mRamanPhase >= 4005 ? 2.0 : 2.0 + 10.0 * CellTransmission / 0.8 / ageing;
            double noise = 0.005 * ageing * (Math.Sin(point * 2.1) + 0.5 * Math.Sin(point * 5.3));
            return (int)((level + noise) * (1 << 24) / 100);
        }

        private double RamanPeak(double nm, double center)
        {
            return 50 + 2000 * Math.Exp(-Math.Pow((nm - center) / 6, 2)) * (LampOn ? 1 : 0);
        }

        /// <summary>
        /// Dark current: counts per diode (DAD), sample and reference diode over 60 s (VWD), the
        /// photomultiplier and the reference diode (FLD). It rises with the wavelength and with
        /// the lamp's heat, and is read with the lamp's light blocked.
        /// </summary>
        private IEnumerable<string> DarkCurrentBuffer()
        {
            double heat = LampOn ? 1.05 : 1.0;
            if (IsVwd)
                return Enumerable.Range(0, 60).Select(s => string.Format(Invariant, "{0:0.0},{1:0.0}", heat * (1800 + 40 * Math.Sin(s)), heat * (1650 + 35 * Math.Cos(s))));
            if (IsFld)
                return new[] { string.Format(Invariant, "{0:0.0},{1:0.0}", heat * 120, heat * 4.5) };
            return Enumerable.Range(190, IntensityPoints).Select(nm => (heat * (6800 + 1.2 * (nm - 190) + 60 * Math.Sin(nm / 3.0))).ToString("0.0", Invariant));
        }

        /// <summary>
        /// Baseline noise test: the signal (µAU) at 254 nm (UV) and 750 nm (visible lamp) once a
        /// second, its short-term noise growing as the lamp ages, its drift as it warms up; NOISRES
        /// holds the ASTM noise (peak to peak per 30 s segment, averaged, in mAU) and drift (mAU/h).
        /// </summary>
        private void RunNoiseTest(double seconds)
        {
            double ageing = 1.0 + Counters["D_TI"] / 2000.0;
            double warm = Math.Min(1.0, UvLampOnMinutes / 60.0);
            Func<int, double, double> signal = (s, amplitude) =>
                amplitude * ageing * (Math.Sin(s * 2.1) + 0.5 * Math.Sin(s * 5.3)) + (1.0 - warm) * 0.8 * s;
            int count = (int)seconds;
            double[] uv = Enumerable.Range(0, count).Select(s => signal(s, 8)).ToArray();
            double[] vis = Enumerable.Range(0, count).Select(s => signal(s, 12)).ToArray();
            Func<double[], double> noise = values => Enumerable.Range(0, Math.Max(1, values.Length / 30))
                .Select(i => values.Skip(i * 30).Take(30)).Where(v => v.Any()).Average(v => v.Max() - v.Min()) / 1000;
            Func<double[], double> drift = values => (values.Skip(values.Length - 30).Average() - values.Take(30).Average()) / 1000 * 3600 / seconds;
            mBuffers["NOISRES"] = new DiagBuffer(new[] { string.Format(Invariant, "{0:0.00000},{1:0.000},{2:0.00000},{3:0.000}", noise(uv), drift(uv), noise(vis), drift(vis)) }, 0, 0);
            RunTest("NOIS", uv.Zip(vis, (u, v) => string.Format(Invariant, "{0:0.0},{1:0.0}", u, v)), 0, 1);
        }
    }
}
