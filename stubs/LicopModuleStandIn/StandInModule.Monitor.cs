// Stand-in for an LC instrument (see Program.cs): the monitors a controller starts on a module.
// MONI:STRT n,"ACT:X?;ACT:Y?;" chooses the actual values the module sends on MO (until then it
// sends all of them), MONI:STOP stops them and MONI:STAT? tells the choice; RAWS <mask> chooses
// the raw signals (bit 0 signal A, bit 1 signal B, ...) that RAWD:STRT streams on RD, after a
// monitor header or a module's subtract header, until RAWD:STOP. A command line of several commands joined by ';' runs each of them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace LicopModuleStandIn
{
    public abstract partial class StandInModule
    {
        private const int RawDataMilliseconds = 200;
        private List<string> mMonitored;
        private int mRawSignals = 1;
        private bool mRawRunning;
        private int mRawPoint;
        private DateTime mNextRaw;
        private DateTime mRawStart;
        private int mRawStartPoint;

        /// <summary>The actual-value queries chosen with MONI:STRT; null while the module sends all its actual values.</summary>
        public IList<string> MonitoredActuals { get { lock (Sync) return mMonitored == null ? null : mMonitored.ToArray(); } }

        public bool RawDataRunning { get { return mRawRunning; } }

        /// <summary>
        /// The header that starts a raw data stream (RAWD:STRT): a monitor header (MON), or a module's
        /// subtract header (SubtractHeader).
        /// </summary>
        protected virtual string RawStreamHeader()
        {
            return "RD MON  0000000000  001000";
        }

        /// <summary>
        /// A subtract header: SUB, RSB (raw) or HSB (high resolution), the run time of the stream's
        /// first point (ms, µs for HSB; negative before the run's start) and its interval (0.1 ms).
        /// </summary>
        protected static string SubtractHeader(string kind, long runTime)
        {
            return string.Format(CultureInfo.InvariantCulture, "RD {0}  {1}  {2:D6}", kind,
                runTime < 0 ? "-" + (-runTime).ToString("D9", CultureInfo.InvariantCulture) : runTime.ToString("D10", CultureInfo.InvariantCulture), RawDataMilliseconds * 5);
        }

        /// <summary>The points of each raw signal that a record of the stream carries (every 200 ms): 2, 100 ms apart, unless a module samples faster.</summary>
        protected virtual int RawPointsPerRecord { get { return 2; } }

        /// <summary>When a raw data point of the running stream was taken (RawPointsPerRecord points in 200 ms).</summary>
        protected DateTime RawPointTime(int point)
        {
            return mRawStart.AddMilliseconds((point - mRawStartPoint) * RawDataMilliseconds / (double)RawPointsPerRecord);
        }

        /// <summary>The value of a raw signal (0 = A) at a point, null if the module has no such signal.</summary>
        protected virtual int? RawValue(int signal, int point)
        {
            return null;
        }

        private string Monitor(string header, string argument, List<KeyValuePair<string, byte[]>> followUps)
        {
            switch (header)
            {
                case "MONI:STRT":
                    int comma = argument.IndexOf(',');
                    if (comma < 0)
                        throw new ArgumentException(argument);
                    // The list stands in quotes (double or single); a query's own quotes (ACT:CNT? "D_ON") stand in it as they are or doubled.
                    string queries = argument.Substring(comma + 1).Trim();
                    if (queries.Length > 1 && (queries[0] == '"' || queries[0] == '\'') && queries[queries.Length - 1] == queries[0])
                        queries = queries.Substring(1, queries.Length - 2).Replace("\"\"", "\"");
                    mMonitored = queries
                        .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(q => q.Trim().ToUpperInvariant()).ToList();
                    return "";
                case "MONI:STOP":
                    mMonitored = new List<string>();
                    return "";
                case "MONI:STAT?":
                    return mMonitored == null ? "0,\"\"" : "1,\"" + string.Join(",", mMonitored) + "\"";
                case "RAWS":
                    mRawSignals = (int)Number(argument, 0, 0x3FFFFFF);
                    return "";
                case "RAWS?":
                    return mRawSignals.ToString(Invariant);
                case "RAWD:RSET":
                    mRawPoint = 0;
                    return "";
                case "RAWD:STRT":
                    if (Enumerable.Range(0, 26).All(signal => RawValue(signal, 0) == null))
                        return null;
                    mRawRunning = true;
                    mRawStart = DateTime.UtcNow;
                    mRawStartPoint = mRawPoint;
                    mNextRaw = DateTime.UtcNow.AddMilliseconds(RawDataMilliseconds);
                    Server.SendToAll(this, "RD", Encoding.ASCII.GetBytes(RawStreamHeader()));
                    return "";
                case "RAWD:STOP":
                    mRawRunning = false;
                    return "";
                default:
                    return SignalMonitor(header, argument) ?? (header.Contains(";") && argument.Length == 0 ? Commands(header, followUps) : Odf(header, argument));
            }
        }

        /// <summary>Runs each command of a line such as "RAWS 1;RAWD:STOP;RAWD:RSET;RAWD:STRT"; null if one is unknown.
        /// A line with queries ("TRAY:ALIG?;TRAY:SATR? 1") answers each command, joined by ';' (its echo and value, or the command as sent).</summary>
        private string Commands(string line, List<KeyValuePair<string, byte[]>> followUps)
        {
            var replies = new List<string>();
            bool answered = false;
            foreach (string command in line.Split(';'))
            {
                // A command may end in '!' (RAWD:STRT!): it runs as the command.
                string text = command.Trim().TrimEnd('!');
                int space = text.IndexOf(' ');
                string header = space < 0 ? text : text.Substring(0, space);
                string argument = space < 0 ? "" : text.Substring(space + 1).Trim();
                string value = header.Length == 0 ? "" : Common(header, argument, followUps) ?? Execute(header, argument) ?? UnitCommand(header, argument) ?? Method(header, argument) ?? RemoteServices(header, argument);
                if (value == null)
                    return null;
                answered |= value.Length > 0;
                replies.Add(value.Length == 0 ? text : header.TrimEnd('?') + " " + value);
            }
            return answered ? string.Join(";", replies) : "";
        }

        /// <summary>The module's actual values ("ACT:X v;ACT:Y w") reduced to those chosen with MONI:STRT.</summary>
        private string Monitored(string actuals)
        {
            lock (Sync)
            {
                if (actuals == null || mMonitored == null)
                    return actuals;
                string[] chosen = actuals.Split(';').Where(a => mMonitored.Any(q => q.Split(' ')[0] == a.Split(' ')[0] + "?")).ToArray();
                return chosen.Length == 0 ? null : string.Join(";", chosen);
            }
        }

        /// <summary>Sends the points (RawPointsPerRecord) of each chosen raw signal on RD every 200 ms.</summary>
        private void TickRawData(DateTime now)
        {
            lock (Sync)
            {
                if (!mRawRunning || now < mNextRaw)
                    return;
                mNextRaw = now.AddMilliseconds(RawDataMilliseconds);
                int points = RawPointsPerRecord;
                for (int signal = 0; signal < 26; signal++)
                {
                    int?[] values = Enumerable.Range(mRawPoint, points).Select(point => RawValue(signal, point)).ToArray();
                    if ((mRawSignals & (1 << signal)) != 0 && values[0] != null)
                    {
                        string record = string.Format(CultureInfo.InvariantCulture, "R{0} DEC {1:D4} {2}", (char)('A' + signal), points, string.Join(",", values));
                        Server.SendToAll(this, "RD", Encoding.ASCII.GetBytes(record));
                    }
                }
                mRawPoint += points;
            }
        }
    }

    public sealed partial class DetectorModule
    {
        private DateTime mRunStart;

        /// <summary>Its raw data stream goes as a high-resolution subtract stream (RD HSB), else as a monitor stream.</summary>
        public bool SubtractStream { get; set; }

        /// <summary>What passes its flow cell at a time: the share (0 to 1) of an injected plug, which absorbs 100 mAU; none if not set.</summary>
        public Func<DateTime, double> Cell { get; set; }

        /// <summary>Raw signal A: the absorbance at the wavelength set, and the plug in the cell.</summary>
        protected override int? RawValue(int signal, int point)
        {
            if (signal != 0)
                return null;
            if (mRamanPhase != 0)
                return RamanCounts(point);
            return int.Parse(Absorbance(point), CultureInfo.InvariantCulture) + (Cell == null ? 0 : (int)(100000 * Cell(RawPointTime(point))));
        }

        /// <summary>A subtract stream starts at the run time (µs) of the detector's run, 0 outside a run.</summary>
        protected override string RawStreamHeader()
        {
            if (!SubtractStream)
                return base.RawStreamHeader();
            return SubtractHeader("HSB", Running ? (long)(DateTime.UtcNow - mRunStart).TotalMilliseconds * 1000 : 0);
        }
    }
}
