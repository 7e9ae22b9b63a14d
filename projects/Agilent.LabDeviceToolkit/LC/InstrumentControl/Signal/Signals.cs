/*
 * Builds the list of a device's signals from the reply to LIST "RAWD:SIG" and exposes it for
 * enumeration. Refresh parses each row into a SignalInfo and leaves out hidden rows unless their
 * id was passed to EnableHiddenSignal, which then refreshes. The finished list replaces the old
 * one under a lock, so an enumeration walks a list that no longer changes. Each SignalInfo streams
 * data by filtering the device's received module data on its id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal
{
    /// <summary>
    /// The signals a (Nucleus) device offers, read by Refresh from its list "RAWD:SIG" (one row a
    /// signal: id, name, unit, frequency in Hz, and 1 when the signal is hidden).
    /// </summary>
    public class Signals : IEnumerable<ISignalInfo>
    {
        private readonly ICL_BaseDevice _Device;
        private List<ISignalInfo> _Signals = new List<ISignalInfo>();
        private readonly List<int> _Hidden = new List<int>();

        internal Signals(ICL_BaseDevice device)
        {
            _Device = device;
        }

        internal void Refresh()
        {
            List<ISignalInfo> signals = new List<ISignalInfo>();
            LCListData list = _Device.SendCommand("LIST \"RAWD:SIG\"").AdditionalLabDeviceData as LCListData;
            foreach (string row in list?.Data.SelectMany(r => r.Values) ?? new List<string>())
            {
                // Fields are split on commas and stripped of spaces and quotes; e.g. 3, "Flow",
                // "ml/min", "10", "1" gives id 3, unit ml/min, frequency 10 Hz, and marks the
                // signal hidden.
                string[] v = row.Split(',').Select(s => s.Trim().Trim('"')).ToArray();
                // Rows with fewer than two fields or a non-integer id are skipped.
                if (v.Length < 2 || !int.TryParse(v[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int id))
                    continue;
                if (v.Length > 4 && v[4] == "1" && !_Hidden.Contains(id))
                    continue;
                // A missing or unparsable frequency becomes 0.
                double.TryParse(v.Length > 3 ? v[3] : "0", NumberStyles.Float, CultureInfo.InvariantCulture, out double frequency);
                signals.Add(new SignalInfo(_Device, id, v[1], v.Length > 2 ? v[2] : string.Empty, frequency));
            }
            // The list is built locally and swapped in whole, so a running enumeration keeps the
            // old list.
            lock (this)
                _Signals = signals;
        }

        /// <summary>Lists the hidden signal with this id too.</summary>
        public void EnableHiddenSignal(int id)
        {
            // Ids are not added twice; the hidden row appears only after the refresh that follows.
            if (!_Hidden.Contains(id))
                _Hidden.Add(id);
            Refresh();
        }

        public IEnumerator<ISignalInfo> GetEnumerator()
        {
            lock (this)
                return _Signals.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private class SignalInfo : ISignalInfo
        {
            public SignalInfo(ICL_BaseDevice device, int id, string name, string unit, double frequency)
            {
                Device = device;
                Id = id;
                Name = name;
                Unit = unit;
                Frequency = frequency;
            }

            /// <summary>
            /// E.g. module ID M1 and signal 3 give "M1-&gt;3".
            /// </summary>
            public string UniqueId => Device.ModuleID + "->" + Id.ToString(CultureInfo.InvariantCulture);
            public ICL_BaseDevice Device { get; }
            public int Id { get; }
            public SignalType Type => SignalType.SIGNAL;
            public string Name { get; }
            public string Unit { get; }
            public double Frequency { get; }

            public IObservable<LCSignalData> DataObservable =>
                Device.ModuleDataReceived.OfType<LCSignalData>().Where(s => s.SignalID == Id);

            public void Dispose() { }

            public override string ToString() => UniqueId;
        }
    }
}
