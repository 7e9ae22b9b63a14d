using System;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// One early maintenance feedback (EMF) counter of a module: what it counts, its value and
    /// limit (scaled to its unit), when it was last reset.
    /// </summary>
    public interface IEmfCounter
    {
        /// <summary>The counter's ID on the module.</summary>
        string Name { get; }
        string Title { get; }
        double Value { get; }
        double Limit { get; }
        string Unit { get; }
        DateTime LastReset { get; }
        /// <summary>The module, "TYPE:SERIAL".</summary>
        string DeviceId { get; }
        /// <summary>The counter cannot be reset by the user (its reset is recorded).</summary>
        bool Tagged { get; }
        /// <summary>Kept for reports, not shown in the EMF list.</summary>
        bool Hidden { get; }
    }

    public class EmfCounter : IEmfCounter
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public double Value { get; set; }
        public double Limit { get; set; }
        public string Unit { get; set; }
        public DateTime LastReset { get; set; }
        public string DeviceId { get; set; }
        public bool Tagged { get; set; }
        public bool Hidden { get; set; }

        /// <summary>
        /// The counter has a limit and has reached it.
        /// </summary>
        public bool IsLimitExceeded
        {
            get { return Limit > 0 && Value >= Limit; }
        }

        public override string ToString()
        {
            return string.Format("{0}: {1} {2} (limit {3})", Title, Value, Unit, Limit);
        }
    }
}
