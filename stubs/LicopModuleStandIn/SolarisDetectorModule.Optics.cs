// Stand-in for an LC instrument (see Program.cs): the optics of the HgXe fluorescence detector
// (G7123A/B, SolarisDetectorModule.cs holds its lamp) for the detector plug-in's Solaris tests: two
// gratings, the optical filter wheel, the reference diode and the photomultiplier. The light follows
// from the lamp, the gratings' angles, the filter and the gains with simple physics; not a model of
// real hardware.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LicopModuleStandIn
{
    /// <summary>
    /// The gratings (0 Ex, 1 Em): ~GRAT:POS[?] (event 30003 when a move is done), CONV:NM2STEP, their
    /// calibration GRAT:CAL[?] and factory data ~GRAT:CAL:JSON?; the velocity scans ~SCAN:VELO (steps)
    /// and ~SCAN:VELO:NM (nm, 10 points more on each side) that fill the buffers EXEC_SCN_SAMPLE,
    /// EXEC_SCN_REF and EXEC_SCN_EX|EM (newest first) and end with event 30004; the filter wheel
    /// ~OFIL:POS[?], ~OFIL:STEPS (event 30035 with the position), ~OFIL:SECORDWL and its alignment
    /// OFIL:ALIGN 1 (event 30039: 1 valid, 0 not; buffers OFIL_ALIGN, OFIL_ALIGN_OFFSETS); ACQM,
    /// ACQM:EVAL, PMT, REF:GAIN; the lamp's counter ACT:CNT? "LAMP_ON" (seconds); the 3D scan: STRS -1
    /// (or COSY:STRT -21 while uncalibrated) starts the analysis and run (states 110, 104), ~SCAN:SELECT takes it (the sample and reference
    /// of every Em by Ex point on RAWD as scan signals 5 and 6, between the analysis, run and scan
    /// start and stop records), ABRT ends it (states 103, 129 ready to start a scan, and 111 last).
    /// The reference diode sees the Ex grating's light behind the filter wheel, its zero order a
    /// quarter of the slits' angle further on than the cell; the wheel blocks the light while it
    /// stands off its aligned angle (FilterOffsetSteps not a multiple of 3200). The flow cell (CELL:INFO?,
    /// the registry LIST 'CELL:REG' of the cells calibrated) keeps the stored calibration, which
    /// ~GRAT:CAL:ERASE takes away; a GRAT:CAL with a last 0 is only temporary. SWL:SIGA Ex,Em (nm) sets the
    /// gratings for the signal monitor's signals (LIST 'RAWD:SIG'), SWL:PKWD their filter.
    /// </summary>
    public sealed partial class SolarisDetectorModule
    {
        private const int StepsPerTurn = 1843200, FilterStepsPerTurn = 3200;
        private const double SlitsAngle = 0.40142572795869574, ReferenceZeroOrderShift = SlitsAngle * StepsPerTurn / (8 * Math.PI);
        private const int AnalysisStartRecord = 1, AnalysisStopRecord = 2, RunStartRecord = 3, RunStopRecord = 4, ScanStartRecord = 7, ScanStopRecord = 8, ScanDataRecord = 16;
        private const int GratingMoved = 30003, VeloScanDone = 30004, FilterMoved = 30035, FilterAlignValid = 30039;
        private static readonly int[] GroovesPerM = { 1125000, 1500000 };
        private static readonly int[] DiffractionOrder = { -1, 1 };
        /// <summary>The mercury lines of the lamp (nm) and their height against the zero order.</summary>
        private static readonly double[,] MercuryLines = { { 253.7, 0.30 }, { 296.7, 0.08 }, { 313.2, 0.12 }, { 365.0, 0.25 }, { 404.7, 0.15 }, { 435.8, 0.20 }, { 546.1, 0.18 }, { 577.0, 0.09 }, { 579.1, 0.08 } };
        private readonly int[] mZeroOrder = { 285311, 240000 };
        private readonly int[] mPosition = { 285311, 240000 };
        private double[] mCalibration = { 285311, 0, 0, 0, 240000, 0, 0, 0 };
        private readonly Dictionary<string, List<string>> mBuffers = new Dictionary<string, List<string>>();
        private int mRecordNumber;
        private int mMasterMode, mPmtGain = 1, mRefGain = 1, mFilterPosition = 1;
        private string mSecondOrderAutomatic = "1,340";
        private static readonly Dictionary<int, string> SignalNames = new Dictionary<int, string> { { 0, "Sample" }, { 1, "Reference" }, { 56, "Sample filtered" }, { 57, "Reference filtered" } };
        private readonly Dictionary<int, Queue<double>> mFiltered = new Dictionary<int, Queue<double>>();
        private readonly Random mRandom = new Random();
        private int mPeakWidth = 6;

        /// <summary>The photomultiplier's and reference diode's electronic noise (counts, one sigma): a twentieth of a count.</summary>
        public double ElectronicNoise { get; set; } = 0.05;
        /// <summary>The filter wheel's angle off its aligned angle, in wheel steps (3200 a turn).</summary>
        public int FilterOffsetSteps { get; set; }
        public bool EvalMode { get; private set; }
        /// <summary>The last filter alignment's outcome (null: none ran).</summary>
        public bool? FilterAligned { get; private set; }
        /// <summary>The grating calibration: Ex zero offset, its a, b, c, then Em's; and whether it is stored (not only temporary).</summary>
        public IList<double> Calibration { get { return mCalibration; } }
        public bool CalibrationStored { get; private set; } = true;
        public string CellSerial { get; set; } = "FC-0008";

        private string Optics(string header, string argument)
        {
            string[] values = argument.Split(',').Select(v => v.Trim()).ToArray();
            switch (header)
            {
                case "ACQM": mMasterMode = (int)Number(values[0], 0, 3); return "";
                case "ACQM?": return mMasterMode.ToString(Invariant);
                case "ACQM:EVAL": EvalMode = Number(argument, 0, 1) == 1; return "";
                case "PMT": mPmtGain = (int)Number(argument, 0, 2); return "";
                case "REF:GAIN": mRefGain = (int)Number(argument, 0, 1); return "";
                case "ABRT":
                    Raise("ES", 103, 0);
                    Raise("ES", 129, 0);
                    Raise("ES", 111, 0);
                    return "";
                case "RAWD:SCANSTOR:SET":
                case "RESULT:SCAN:SET":
                case "STPT":
                    return "";
                case "STRS":
                case "COSY:STRT":
                    if (!LampOn)
                        throw new InvalidOperationException();
                    Raise("ES", 110, 0);
                    Raise("ES", 104, 0);
                    return "";
                case "~SCAN:SELECT":
                    {
                        double[] scan = values.Select(v => Number(v, 0, 100000)).ToArray();
                        if (scan.Length < 9 || scan[2] <= 0 || scan[7] <= 0)
                            throw new ArgumentException(argument);
                        List<int> sample = new List<int>(), reference = new List<int>();
                        for (double em = scan[0]; em <= scan[1]; em += scan[2])
                            for (double ex = scan[3]; ex <= scan[4]; ex += scan[7])
                            {
                                mPosition[0] = Steps(0, ex);
                                mPosition[1] = Steps(1, em);
                                sample.Add((int)Sample(mPosition[0], mPosition[1]));
                                reference.Add((int)Math.Min(Reference(mPosition[0]), int.MaxValue));
                            }
                        After(50, () =>
                        {
                            // The points go an Em row a record.
                            int row = (int)((scan[4] - scan[3]) / scan[7]) + 1;
                            IEnumerable<byte[]> rows = Enumerable.Range(0, sample.Count / row).SelectMany(i => new[] { ScanData(5, sample.Skip(i * row).Take(row).ToList()), ScanData(6, reference.Skip(i * row).Take(row).ToList()) });
                            foreach (byte[] record in new[] { Record(AnalysisStartRecord, 44, 10, 1, 14, 1000), Record(RunStartRecord, 30, 18, 1), ScanStart(5), ScanStart(6) }.Concat(rows)
                                .Concat(new[] { ScanStop(5), ScanStop(6), Record(RunStopRecord, 30, 18, 1), Record(AnalysisStopRecord, 30, 18, 1) }))
                                Server.SendToAll(this, "RAWD", record);
                        });
                        return "";
                    }
                case "ACT:CNT?":
                    if (argument.Trim('"', '\'') != "LAMP_ON")
                        throw new ArgumentException(argument);
                    return string.Format(Invariant, "{0},{1:0},{1:0},0", Quote("LAMP_ON"), BurnTime.TotalSeconds);
                case "~GRAT:POS?": return string.Format(Invariant, "{0},{1}", Grating(values[0]), mPosition[Grating(values[0])]);
                case "~GRAT:POS":
                    mPosition[Grating(values[0])] = (int)Number(values[1], 0, StepsPerTurn);
                    After(20, () => Raise("EF", GratingMoved, 0));
                    return "";
                case "CONV:NM2STEP":
                    return string.Format(Invariant, "{0},{1},{2}", Grating(values[0]), values[1], Steps(Grating(values[0]), Number(values[1], 0, 1300)));
                case "GRAT:CAL?": return string.Join(",", mCalibration.Select(c => c.ToString("R", Invariant)));
                case "GRAT:CAL":
                    if (values.Length < 9)
                        throw new ArgumentException(argument);
                    mCalibration = values.Take(8).Select(v => Number(v, -StepsPerTurn, StepsPerTurn)).ToArray();
                    CalibrationStored = values.Length == 9 || Number(values[9], 0, 1) == 1;
                    return "";
                case "~GRAT:CAL:ERASE":
                    if (Number(argument, -3, 2) != -1 && Number(argument, -3, 2) != 1)
                        return "";
                    mCalibration = new double[8];
                    CalibrationStored = false;
                    return "";
                case "CELL:INFO?":
                    return "'{\"productNumber\":\"FC-8UL\",\"serialNumber\":\"" + CellSerial + "\",\"cellVolume\":8,\"pressureLimit\":20,\"temperatureControlled\":0}'";
                case "~GRAT:CAL:JSON?":
                    {
                        int grating = Grating(values[0]);
                        return string.Format(Invariant, "{0},'{{\"DiffracOrder\":{1},\"GroovesPerM\":{2},\"SlitsAngleInRad\":{3},\"UStepOffsetTo0Order\":{4},\"UStepsPerRot\":{5}}}'",
                            grating, DiffractionOrder[grating], GroovesPerM[grating], SlitsAngle.ToString("R", Invariant), mZeroOrder[grating], StepsPerTurn);
                    }
                case "~SCAN:VELO":
                    {
                        int grating = Grating(values[0]), speed = (int)Number(values[2], 1, 100), steps = (int)Number(values[1], 1, StepsPerTurn);
                        int start = mPosition[grating];
                        // One point every 64 steps at speed 1, and one more at the end.
                        Scan(grating, Enumerable.Range(0, steps / (64 * speed) + 2).Select(i => Math.Min(start + i * 64 * speed, start + steps + 64 * speed)));
                        return "";
                    }
                case "~SCAN:VELO:NM":
                    {
                        int grating = Grating(values[0]), speed = (int)Number(values[3], 1, 100);
                        int from = (int)Number(values[1], 0, 1300) - 10 * speed, to = (int)Number(values[2], from, 1300) + 10 * speed;
                        Scan(grating, Enumerable.Range(0, (to - from) / speed + 1).Select(i => Steps(grating, from + i * speed)));
                        return "";
                    }
                case "~OFIL:POS?": return mFilterPosition.ToString(Invariant);
                case "~OFIL:POS":
                    mFilterPosition = (int)Number(argument, 0, 5);
                    After(20, () => Raise("EF", FilterMoved, mFilterPosition));
                    return "";
                case "~OFIL:STEPS":
                    FilterOffsetSteps = (FilterOffsetSteps + (int)Number(argument, -FilterStepsPerTurn, FilterStepsPerTurn)) % FilterStepsPerTurn;
                    After(20, () => Raise("EF", FilterMoved, mFilterPosition));
                    return "";
                case "~OFIL:SECORDWL": Number(values[0], 0, 1); Number(values[1], 200, 1200); mSecondOrderAutomatic = argument; return "";
                case "OFIL:ALIGN":
                    AlignFilter();
                    return "";
                case "SWL:PKWD": mPeakWidth = (int)Number(argument, 0, 12); return "";
                case "SWL:SIGA":
                    mPosition[0] = Steps(0, Number(values[0], 200, 1200));
                    mPosition[1] = Steps(1, Number(values[1], 200, 1200));
                    return "";
                default: return null;
            }
        }

        private static int Grating(string value)
        {
            return (int)Number(value, 0, 1);
        }

        /// <summary>The grating position of a wavelength by the module's calibration (the grating equation).</summary>
        private int Steps(int grating, double nm)
        {
            double angle = Math.Asin(nm * 1e-9 * GroovesPerM[grating] / (2 * Math.Cos(SlitsAngle / 2) * DiffractionOrder[grating]));
            return (int)(angle * StepsPerTurn / (2 * Math.PI)) + (int)mCalibration[grating * 4];
        }

        /// <summary>The wavelength that truly leaves a grating at a position (0 in its zero order).</summary>
        private double Wavelength(int grating, int position)
        {
            return Math.Sin((double)(position - mZeroOrder[grating]) / StepsPerTurn * 2 * Math.PI) * 2 * Math.Cos(SlitsAngle / 2) / GroovesPerM[grating] * DiffractionOrder[grating] * 1e9;
        }

        /// <summary>The light leaving the Ex grating at a position, 1 at its zero order: the zero order, the lamp's lines and its continuum.</summary>
        private double ExLight(int position, double zeroOrderShift = 0)
        {
            if (!LampOn)
                return 0;
            double fromZero = (position - mZeroOrder[0] - zeroOrderShift) / 1500.0;
            double nm = Wavelength(0, position);
            double light = Math.Exp(-fromZero * fromZero / 2);
            if (nm < 200 || nm > 1200)
                return light;
            for (int i = 0; i < MercuryLines.GetLength(0); i++)
                light += MercuryLines[i, 1] * Math.Exp(-Math.Pow((nm - MercuryLines[i, 0]) / 1.5, 2) / 2);
            return light + 0.02 * Math.Exp(-Math.Pow((nm - 480) / 250, 2) / 2);
        }

        /// <summary>What the filter wheel lets through at a wavelength: open, the second-order filter (above 280 nm and the zero order), shutter.</summary>
        private double FilterTransmission(double nm)
        {
            if (FilterOffsetSteps % FilterStepsPerTurn != 0)
                return 0;
            switch (mFilterPosition)
            {
                case 2: return nm < 1 ? 0.5 : nm >= 280 ? 0.9 : 0.001;
                case 3: return 0;
                default: return 1;
            }
        }

        /// <summary>The reference diode's counts: dark plus the filtered Ex light at its gain.</summary>
        private double Reference(int exPosition)
        {
            return 10000 + ExLight(exPosition, ReferenceZeroOrderShift) * FilterTransmission(Wavelength(0, exPosition)) * (mRefGain == 0 ? 2e6 : 1.6e7);
        }

        /// <summary>
        /// The photomultiplier's counts: the Ex light scattered in the cell (Rayleigh at its own
        /// wavelength, water Raman at 3400 1/cm less) that passes the Em grating, all of it near the Em
        /// grating's zero order (a mirror); the ADC ends at 47144.
        /// </summary>
        private double Sample(int exPosition, int emPosition)
        {
            double ex = Wavelength(0, exPosition), em = Wavelength(1, emPosition);
            double raman = ex < 1 ? 0 : 1e7 / (1e7 / ex - 3400);
            double scattered = Math.Exp(-Math.Pow((em - ex) / 2, 2) / 2) + 0.2 * Math.Exp(-Math.Pow((em - raman) / 5, 2) / 2) + 0.3 * Math.Exp(-Math.Pow((emPosition - mZeroOrder[1]) / 1500.0, 2) / 2);
            return Math.Min(200 + ExLight(exPosition) * FilterTransmission(ex) * scattered * new[] { 4000, 30000, 300000 }[mPmtGain], 47144);
        }

        /// <summary>Moves the grating through the positions, records each point (buffers newest first) and reports the scan done.</summary>
        private void Scan(int grating, IEnumerable<int> positions)
        {
            List<string> sample = new List<string>(), reference = new List<string>(), steps = new List<string>();
            foreach (int position in positions)
            {
                mPosition[grating] = position;
                sample.Insert(0, Sample(mPosition[0], mPosition[1]).ToString("0", Invariant));
                reference.Insert(0, Reference(mPosition[0]).ToString("0", Invariant));
                steps.Insert(0, position.ToString(Invariant));
            }
            mBuffers["EXEC_SCN_SAMPLE"] = sample;
            mBuffers["EXEC_SCN_REF"] = reference;
            mBuffers[grating == 0 ? "EXEC_SCN_EX" : "EXEC_SCN_EM"] = steps;
            After(50, () => Raise("EF", VeloScanDone, 0));
        }

        /// <summary>
        /// Turns the wheel through a turn with the Ex grating where it stands, records the reference
        /// at each angle and the angle of the most light; valid with the lamp on, the wheel aligned
        /// and the Ex grating in its zero order.
        /// </summary>
        private void AlignFilter()
        {
            int offset = FilterOffsetSteps;
            List<string> angles = new List<string>();
            for (int step = 0; step < FilterStepsPerTurn; step += 100)
            {
                FilterOffsetSteps = (offset + step) % FilterStepsPerTurn;
                angles.Add(string.Format(Invariant, "{0},{1:0}", FilterOffsetSteps, Reference(mPosition[0])));
            }
            FilterOffsetSteps = offset;
            int fromZeroOrder = (int)(mPosition[0] - mZeroOrder[0] - ReferenceZeroOrderShift);
            FilterAligned = LampOn && offset % FilterStepsPerTurn == 0 && Math.Abs(fromZeroOrder) <= 200;
            mBuffers["OFIL_ALIGN"] = angles;
            mBuffers["OFIL_ALIGN_OFFSETS"] = new List<string> { offset.ToString(Invariant), fromZeroOrder.ToString(Invariant) };
            bool valid = FilterAligned.Value;
            After(50, () => Raise("EF", FilterAlignValid, valid ? 1 : 0));
        }

        protected override IEnumerable<string> ListValues(string name)
        {
            if (name == "RAWD:SIG")
                return new[] { "id,name,unit,frequency,hidden" }.Concat(SignalNames.Select(n => string.Format(Invariant, "{0},{1},counts,{2},{3}", n.Key, Quote(n.Value), 1000.0 / SampleMilliseconds, n.Key > 1 ? 1 : 0)));
            return name == "CELL:REG" ? new[] { "cell type,serial number", "1," + CellSerial } : null;
        }

        /// <summary>
        /// The monitor's signals at the gratings' positions: the photomultiplier (0) and the reference
        /// diode (1) with the shot noise of their light (three thousand photoelectrons a count) and the
        /// electronic noise, and both through the peak-width filter (56, 57: an average over the last
        /// 2^PKWD samples).
        /// </summary>
        protected override double? SignalValue(int signal)
        {
            if (!SignalNames.ContainsKey(signal))
                return null;
            double counts = signal % 56 == 0 ? Sample(mPosition[0], mPosition[1]) : Reference(mPosition[0]);
            double light = counts - (signal % 56 == 0 ? 200 : 10000);
            double raw = counts + Math.Sqrt(light / 3000 + ElectronicNoise * ElectronicNoise) * Math.Sqrt(-2 * Math.Log(1 - mRandom.NextDouble())) * Math.Cos(2 * Math.PI * mRandom.NextDouble());
            if (signal < 56)
                return raw;
            Queue<double> window;
            if (!mFiltered.TryGetValue(signal, out window))
                mFiltered[signal] = window = new Queue<double>();
            for (window.Enqueue(raw); window.Count > 1 << mPeakWidth; )
                window.Dequeue();
            return window.Average();
        }

        /// <summary>The photomultiplier's signals go out in ten-thousandths of a count, the reference diode's in counts.</summary>
        protected override int SignalCounts(int signal, out string unit)
        {
            unit = "counts";
            return signal % 56 == 0 ? 10000 : 1;
        }

        protected override DiagBuffer TestRows(string name)
        {
            List<string> rows;
            return mBuffers.TryGetValue(name, out rows) ? new DiagBuffer(rows, 0, 0) : null;
        }

        protected override IEnumerable<int> StateEvents()
        {
            yield return LampOn ? LampStateOn : LampStateOff;
            yield return 103;
            yield return 129;
        }

        /// <summary>A RAWD record of a type: its number, format revision 1, and 4-byte numbers at the given offsets (offset, value, ...).</summary>
        private byte[] Record(int type, int length, params int[] numbers)
        {
            byte[] record = new byte[length];
            FluorescenceDetectorModule.Put(record, 0, ++mRecordNumber, 4);
            record[4] = 1;
            record[5] = (byte)type;
            for (int i = 0; i + 1 < numbers.Length; i += 2)
                FluorescenceDetectorModule.Put(record, numbers[i], numbers[i + 1], 4);
            return record;
        }

        /// <summary>A scan signal's start: run 1, the signal, standard scan parameters (30001).</summary>
        private byte[] ScanStart(int signal)
        {
            byte[] record = Record(ScanStartRecord, 40, 10, 1);
            FluorescenceDetectorModule.Put(record, 14, signal, 2);
            record[20] = 1;
            FluorescenceDetectorModule.Put(record, 37, 30001, 2);
            return record;
        }

        /// <summary>A scan signal's stop: run 1, the signal, stopped normally.</summary>
        private byte[] ScanStop(int signal)
        {
            byte[] record = Record(ScanStopRecord, 18, 10, 1);
            FluorescenceDetectorModule.Put(record, 14, signal, 2);
            return record;
        }

        /// <summary>A scan signal's points as Int32 counts, scale 1.</summary>
        private byte[] ScanData(int signal, IList<int> counts)
        {
            byte[] record = Record(ScanDataRecord, 58 + 4 * counts.Count, 12, 1, 16, mRecordNumber + 1, 38, 1, 46, 1, 50, 1, 54, 1);
            FluorescenceDetectorModule.Put(record, 10, signal, 2);
            FluorescenceDetectorModule.Put(record, 28, 30, 2);
            FluorescenceDetectorModule.Put(record, 30, 6, 2);
            FluorescenceDetectorModule.Put(record, 32, counts.Count, 2);
            for (int i = 0; i < counts.Count; i++)
                FluorescenceDetectorModule.Put(record, 58 + 4 * i, counts[i], 4);
            return record;
        }

        /// <summary>Does an action under the module's lock a little later (an event after the command's reply).</summary>
        private void After(int milliseconds, Action action)
        {
            Task.Delay(milliseconds).ContinueWith(_ => { lock (Sync) action(); });
        }
    }
}
