// Stand-in for an LC instrument (see Program.cs): the signal monitor of a module that offers the
// RDSIGMON channel (the CE modules, the multisampler's sample cooler, the Compact LC column heater).
// RAWD:CSIGMON:SET (ADD adds, REM clears) chooses the signals (GET lists them); once RAWD:SIGMON 1 switches it on,
// the module sends on RDSIGMON, for each chosen signal it has, a complete monitor info record
// (record type 11: the time base, the sample interval that RAWD:SIGMON:TIME sets in the module's
// steps, milliseconds unless it says otherwise, values as 32-bit integers in the signal's counts
// per unit), then data records (type 14; the CE modules' are sample monitor data, type 13, laid
// out alike; while SendsRunData is set, a run's, they go also as data, type 14) with the samples taken since the last one, sent with the
// module's tick (TickSignalMonitor, which a module may also call at its own point of its tick);
// a run's start is marked by a monitor start record (type 9, SendMonitorStart).
// Numbers are big-endian, as the controller reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LicopModuleStandIn
{
    public abstract partial class StandInModule
    {
        private const int MonitorStartRecord = 9, InfoRecord = 11, DataRecord = 14, Int32Data = 6, ScaleInfo = 3;
        private readonly Dictionary<int, List<int>> mSamples = new Dictionary<int, List<int>>();
        private const int MaxRecordSamples = 1000;
        private int mRecordNumber;
        private long mSampleTicks;
        private DateTime mNextSample;

        /// <summary>Milliseconds between two samples of a monitored signal (RAWD:SIGMON:TIME).</summary>
        public int SampleMilliseconds { get; private set; } = 100;
        /// <summary>How many times faster than the wall clock the module's sample clock runs (1; a test may speed it up).</summary>
        public double SamplePace { get; set; } = 1;
        public int[] MonitoredSignals { get; private set; } = new int[0];
        public bool SignalMonitorOn { get; private set; }
        /// <summary>True if the monitor info gives a signal's scale inverted (its counts a unit over one, as the CE modules' firmware does) instead of one over its counts.</summary>
        public bool InvertedScale { get; set; }

        /// <summary>The time of the sample the monitor takes (SignalValue may tell the value of that moment).</summary>
        protected DateTime SampleTime { get { return mNextSample; } }

        /// <summary>Milliseconds of one step of RAWD:SIGMON:TIME.</summary>
        protected virtual int SampleTimeStep { get { return 1; } }

        /// <summary>The record type of the monitor's data records: data (14), unless a module sends sample monitor data (13).</summary>
        protected virtual int DataRecordType { get { return DataRecord; } }

        /// <summary>True while a run goes on: a module that sends sample monitor data (13) sends its samples also as data (14).</summary>
        protected bool SendsRunData { get; set; }

        /// <summary>True if a module's monitor, running, goes on at once with the signals chosen (CSIGMON:SET, ADD).</summary>
        protected virtual bool RechoosesRunningSignals { get { return false; } }

        /// <summary>A signal's value now, null if the module has no such signal.</summary>
        protected virtual double? SignalValue(int signal)
        {
            return null;
        }

        /// <summary>A signal's counts per unit (its values go out in these counts) and its unit.</summary>
        protected virtual int SignalCounts(int signal, out string unit)
        {
            unit = "mbar";
            return 100;
        }

        /// <summary>The signal monitor's commands, on a module that offers RDSIGMON; null if none of them.</summary>
        private string SignalMonitor(string header, string argument)
        {
            if (!Channels.Any(c => c.Name == "RDSIGMON"))
                return null;
            switch (header)
            {
                case "RAWD:CSIGMON:SET":
                case "RAWD:CSIGMON:ADD":
                    int[] signals = argument.Split(',').Select(v => (int)Number(v.Trim(), 0, 99999)).ToArray();
                    MonitoredSignals = header.EndsWith("ADD") ? MonitoredSignals.Union(signals).ToArray() : signals;
                    if (RechoosesRunningSignals)
                        StartSignalMonitor();
                    return "";
                case "RAWD:CSIGMON:REM": MonitoredSignals = new int[0]; return "";
                case "RAWD:CSIGMON:GET": return string.Join(",", MonitoredSignals);
                case "RAWD:SIGMON": SignalMonitorOn = Number(argument, 0, 1) == 1; StartSignalMonitor(); return "";
                case "RAWD:SIGMON:TIME": SampleMilliseconds = (int)Number(argument, 1, 1000) * SampleTimeStep; return "";
                default: return null;
            }
        }

        private void StartSignalMonitor()
        {
            mSamples.Clear();
            if (!SignalMonitorOn)
                return;
            mNextSample = DateTime.UtcNow;
            foreach (int signal in MonitoredSignals)
                if (SignalValue(signal) != null)
                {
                    mSamples[signal] = new List<int>();
                    Server.SendToAll(this, "RDSIGMON", Info(signal));
                }
        }

        /// <summary>Takes the samples due by now and sends them (call under the module's lock).</summary>
        protected void TickSignalMonitor(DateTime now)
        {
            if (!SignalMonitorOn || mSamples.Count == 0)
                return;
            int count = 0;
            for (; mNextSample <= now; mNextSample = mNextSample.AddTicks((long)(SampleMilliseconds * TimeSpan.TicksPerMillisecond / SamplePace)), count++)
                foreach (KeyValuePair<int, List<int>> signal in mSamples)
                {
                    string unit;
                    signal.Value.Add((int)Math.Round(SignalValue(signal.Key).Value * SignalCounts(signal.Key, out unit)));
                }
            foreach (KeyValuePair<int, List<int>> signal in mSamples)
            {
                // A message holds at most 4500 bytes (the protocol's longest): a late tick's samples go out in several records.
                for (int first = 0; first < signal.Value.Count; first += MaxRecordSamples)
                {
                    List<int> part = signal.Value.GetRange(first, Math.Min(MaxRecordSamples, signal.Value.Count - first));
                    long start = mSampleTicks + first * SampleMilliseconds;
                    Server.SendToAll(this, "RDSIGMON", Data(signal.Key, part, DataRecordType, start));
                    if (SendsRunData && DataRecordType != DataRecord)
                        Server.SendToAll(this, "RDSIGMON", Data(signal.Key, part, DataRecord, start));
                }
                signal.Value.Clear();
            }
            mSampleTicks += count * SampleMilliseconds;
        }

        /// <summary>Marks the start of a run on the running monitor: a monitor start record (type 9: the run's number, the monitor's time) (call under the module's lock).</summary>
        protected void SendMonitorStart(int run)
        {
            if (!SignalMonitorOn || mSamples.Count == 0)
                return;
            byte[] record = Header(MonitorStartRecord, 32);
            Put(record, 14, run, 4);
            Put(record, 24, mSampleTicks, 8);
            Server.SendToAll(this, "RDSIGMON", record);
        }

        private byte[] Info(int signal)
        {
            string unit;
            int counts = SignalCounts(signal, out unit);
            byte[] record = Header(InfoRecord, 65 + 8);
            Put(record, 10, 1, 4);       // one tick is 1000 * 1 / 1000 ms
            Put(record, 14, 1000, 4);
            Put(record, 24, mSampleTicks, 8);
            Put(record, 32, signal, 2);
            Put(record, 36, ScaleInfo, 2);
            record[38] = 1;              // equidistant
            Put(record, 39, SampleMilliseconds, 4);   // interval 1000 * n / 1000 ms
            Put(record, 43, 1000, 4);
            Put(record, 51, 1, 4);       // no delay (0 / 1)
            Put(record, 55, Int32Data, 2);
            Put(record, 57, InvertedScale ? 1 : counts, 4);  // divider and multiplier: one count
            Put(record, 61, InvertedScale ? counts : 1, 4);
            Encoding.ASCII.GetBytes(unit).CopyTo(record, 65);
            return record;
        }

        private byte[] Data(int signal, List<int> values, int type, long start)
        {
            byte[] record = Header(type, 30 + 4 * values.Count);
            Put(record, 10, signal, 2);
            Put(record, 16, mRecordNumber, 4);
            Put(record, 20, values.Count, 2);
            Put(record, 22, start, 8);
            for (int i = 0; i < values.Count; i++)
                Put(record, 30 + 4 * i, values[i], 4);
            return record;
        }

        private byte[] Header(int type, int length)
        {
            byte[] record = new byte[length];
            Put(record, 0, ++mRecordNumber, 4);
            record[4] = 1;
            record[5] = (byte)type;
            return record;
        }

        private static void Put(byte[] record, int offset, long value, int length)
        {
            for (int i = length - 1; i >= 0; i--, value >>= 8)
                record[offset + i] = (byte)value;
        }
    }
}
