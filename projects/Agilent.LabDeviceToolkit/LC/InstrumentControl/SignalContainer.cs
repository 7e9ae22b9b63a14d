using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    /// Collects the points of one signal or actual (see ICL_BaseDevice.RecordSignal/RecordActual)
    /// until Recording is set to false.
    /// </summary>
    public class SignalContainer : ISignalContainer
    {
        private readonly List<double> _Points = new List<double>();

        public SignalContainer()
        {
            Recording = true;
            StartTime = DateTime.Now;
        }

        public bool Recording { get; set; }

        /// <summary>Time between two points, in milliseconds.</summary>
        public double Interval { get; set; }

        public DateTime StartTime { get; set; }

        public double[] PointsY
        {
            get { lock (_Points) return _Points.ToArray(); }
        }

        public void AddPointsY(double[] y)
        {
            lock (_Points)
                _Points.AddRange(y);
        }

        /// <summary>The last count points (all of them when there are fewer).</summary>
        public double[] GetLastPoints(int count)
        {
            lock (_Points)
                return _Points.Skip(Math.Max(0, _Points.Count - count)).ToArray();
        }
    }

    /// <summary>
    /// Collects the events of one module (see ICL_BaseDevice.RecordEvents) until Recording is set
    /// to false.
    /// </summary>
    public class EventContainer
    {
        private readonly List<LCEventData> _Events = new List<LCEventData>();

        public bool Recording { get; set; } = true;

        public List<LCEventData> Events
        {
            get { lock (_Events) return new List<LCEventData>(_Events); }
        }

        internal void Add(LCEventData ev)
        {
            lock (_Events)
                _Events.Add(ev);
        }

        /// <summary>The last recorded event with this code, or null.</summary>
        public LCEventData FindLastEvent(int code) => Events.LastOrDefault(ev => ev.CodeNumber == code);

        /// <summary>The last recorded event with this code and parameter, or null.</summary>
        public LCEventData FindLastEvent(int code, int param) => Events.LastOrDefault(ev => ev.CodeNumber == code && ev.ParamNumber == param);
    }

    /// <summary>
    /// Collects the trace (TR) output of one module (see ICL_BaseDevice.RecordTraceOutput) until
    /// Recording is set to false.
    /// </summary>
    public class TrContainer
    {
        private readonly List<string> _Lines = new List<string>();

        public bool Recording { get; set; } = true;

        public string[] Lines
        {
            get { lock (_Lines) return _Lines.ToArray(); }
        }

        internal void Add(string line)
        {
            lock (_Lines)
                _Lines.Add(line);
        }
    }
}
