// Stand-in for an LC instrument (see Program.cs): a fluorescence detector (FLD) of the Nucleus kind
// (it offers RDSIGMON and RAWD) with a sample in its cell, for the FLD scans of part 023. Not a
// model of real hardware: the spectra follow from the module's settings with simple physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Fluorescence detector: the xenon flash lamp (LAMP 0/1, ACT:LAMP?; not ready while it is
    /// off), the settings PMT, AMOD, SFIL, SFIT, LMOD, LREF, EX1, EM1, EXSC, EMSC, ACQM, ~SCAN:FULL3D
    /// (set and read back, PARA:DFLT restores the defaults), the time table (AT:cmd time,params,
    /// AT:DEL, LIST "TT"), the scan storage (RESULT:SCAN:SET|REM, RAWD:SCANSTOR:SET|REM) and the
    /// scans STRS -17 (excitation over EXSC at the EM1 wavelength), -18 (emission over EMSC at
    /// EX1), -19 (lamp over EXSC), which send a scan start, one spectrum and a scan-ready record
    /// (record type 30) on RAWD; STOP ends a scan before its spectrum.
    /// </summary>
    public sealed class FluorescenceDetectorModule : StandInModule
    {
        private const int LampOff = 2;
        private const int ScanStartRecord = 7, ScanDataRecord = 16, ScanReadyRecord = 30;
        private static readonly Dictionary<string, string> Defaults = new Dictionary<string, string>
        {
            { "PMT", "10" }, { "AMOD", "0" }, { "SFIL", "0,0" }, { "SFIT", "0" }, { "LMOD", "0" }, { "LREF", "0" },
            { "EX1", "1,230" }, { "EM1", "1,350" }, { "EXSC", "220,580,5" }, { "EMSC", "280,650,5" }, { "ACQM", "0,0,0" }, { "~SCAN:FULL3D", "0" },
        };
        private readonly Dictionary<string, string> mSettings = new Dictionary<string, string>(Defaults);
        private readonly List<string> mTimeTable = new List<string>();
        private int mScanPhase;
        private int mScanType;
        private int mRecordNumber;
        private DateTime mNextScanStep;

        public FluorescenceDetectorModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            Channels.Add(new ChannelDef("RDSIGMON", 4, 2048, 0, 0));
            Channels.Add(new ChannelDef("RAWD", 4, 8192, 0, 0));
            SetNotReady(NotInitialized, false);
            SetNotReady(LampOff, true);
        }

        public bool LampOn { get; private set; }
        public bool ScanStorage { get; private set; }
        /// <summary>The scans started (STRS), in order.</summary>
        public List<string> Scans { get; } = new List<string>();
        public IList<string> TimeTable { get { lock (Sync) return mTimeTable.ToArray(); } }

        public string Setting(string name)
        {
            lock (Sync)
                return mSettings[name];
        }

        protected override string Execute(string header, string argument)
        {
            if (header.StartsWith("AT:") && header != "AT:DEL")
            {
                mTimeTable.Add(header + " " + argument);
                return "";
            }
            if (mSettings.ContainsKey(header))
            {
                mSettings[header] = argument;
                return "";
            }
            if (header.EndsWith("?") && mSettings.ContainsKey(header.TrimEnd('?')))
                return mSettings[header.TrimEnd('?')];
            switch (header)
            {
                case "LAMP":
                    LampOn = Number(argument, 0, 1) == 1;
                    SetNotReady(LampOff, !LampOn);
                    return "";
                case "LAMP?":
                case "ACT:LAMP?": return LampOn ? "1" : "0";
                case "PARA:DFLT":
                    foreach (KeyValuePair<string, string> setting in Defaults)
                        mSettings[setting.Key] = setting.Value;
                    return "";
                case "AT:DEL": mTimeTable.Clear(); return "";
                case "RESULT:SCAN:SET":
                case "RAWD:SCANSTOR:SET": ScanStorage = true; return "";
                case "RESULT:SCAN:REM":
                case "RAWD:SCANSTOR:REM": ScanStorage = false; return "";
                case "STRS":
                    int type = (int)Number(argument, -19, -17);
                    if (!LampOn || !ScanStorage || mScanPhase != 0)
                        throw new InvalidOperationException();
                    Scans.Add(argument);
                    mScanType = type;
                    mScanPhase = 1;
                    mNextScanStep = DateTime.UtcNow.AddMilliseconds(100);
                    return "";
                case "STOP": mScanPhase = 0; return "";
                default: return null;
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "LAMP " + (LampOn ? "1" : "0");
            foreach (KeyValuePair<string, string> setting in mSettings)
                yield return setting.Key + " " + setting.Value;
        }

        protected override IEnumerable<string> ListValues(string name)
        {
            return name == "TT" ? mTimeTable.ToArray() : null;
        }

        /// <summary>A running scan sends its start, its spectrum and its end, 100 ms apart.</summary>
        protected override void TickModule(DateTime now)
        {
            lock (Sync)
            {
                if (mScanPhase == 0 || now < mNextScanStep)
                    return;
                mNextScanStep = now.AddMilliseconds(100);
                if (mScanPhase == 1)
                    Server.SendToAll(this, "RAWD", ScanStart());
                else if (mScanPhase == 2)
                    Server.SendToAll(this, "RAWD", ScanData());
                else
                    Server.SendToAll(this, "RAWD", Record(ScanReadyRecord, 12));
                mScanPhase = mScanPhase == 3 ? 0 : mScanPhase + 1;
            }
        }

        /// <summary>Relative output of the xenon flash lamp at a wavelength.</summary>
        private static double Lamp(double nm)
        {
            return Math.Exp(-Math.Pow((nm - 450) / 250.0, 2));
        }

        /// <summary>
        /// Counts at an excitation and an emission wavelength: the sample absorbs around 280 nm and
        /// emits around 350 nm; the photomultiplier gain doubles the counts every second step.
        /// </summary>
        private double Counts(double excitation, double emission)
        {
            double gain = Math.Pow(2, (Values("PMT")[0] - 10) / 2.0);
            if (mScanType == -19)
                return 10000 * gain * Lamp(excitation);
            return 100000 * gain * Lamp(excitation) * Math.Exp(-Math.Pow((excitation - 280) / 20.0, 2)) * Math.Exp(-Math.Pow((emission - 350) / 30.0, 2));
        }

        private double[] Values(string setting)
        {
            return mSettings[setting].Split(',').Select(v => Number(v.Trim(), double.MinValue, double.MaxValue)).ToArray();
        }

        /// <summary>Scan start: run 1, scan signal 1, standard scan parameters (30001).</summary>
        private byte[] ScanStart()
        {
            byte[] record = Record(ScanStartRecord, 40);
            Put(record, 10, 1, 4);
            Put(record, 14, 1, 2);
            record[20] = 1;
            Put(record, 37, 30001, 2);
            return record;
        }

        /// <summary>The spectrum: Int32 counts from the first wavelength on at the step of the range scanned.</summary>
        private byte[] ScanData()
        {
            double[] range = Values(mScanType == -18 ? "EMSC" : "EXSC");
            double fixedNm = Values(mScanType == -17 ? "EM1" : "EX1")[1];
            int count = (int)Math.Round((range[1] - range[0]) / range[2]) + 1;
            byte[] record = Record(ScanDataRecord, 58 + 4 * count);
            Put(record, 10, 1, 2);
            Put(record, 12, 1, 4);
            Put(record, 16, mRecordNumber, 4);
            Put(record, 28, 30, 2);
            Put(record, 30, 6, 2);
            Put(record, 32, count, 2);
            Put(record, 34, (long)range[0], 4);
            Put(record, 38, 1, 4);
            Put(record, 42, (long)range[2], 4);
            Put(record, 46, 1, 4);
            Put(record, 50, 1, 4);
            Put(record, 54, 1, 4);
            for (int i = 0; i < count; i++)
            {
                double nm = range[0] + i * range[2];
                Put(record, 58 + 4 * i, (long)Counts(mScanType == -18 ? fixedNm : nm, mScanType == -18 ? nm : fixedNm), 4);
            }
            return record;
        }

        /// <summary>A RAWD record: its number (4 bytes), the format revision and the record type.</summary>
        private byte[] Record(int type, int length)
        {
            byte[] record = new byte[length];
            Put(record, 0, ++mRecordNumber, 4);
            record[4] = 1;
            record[5] = (byte)type;
            return record;
        }

        /// <summary>Writes a number big-endian.</summary>
        internal static void Put(byte[] record, int offset, long value, int length)
        {
            for (int i = length - 1; i >= 0; i--, value >>= 8)
                record[offset + i] = (byte)value;
        }
    }
}
