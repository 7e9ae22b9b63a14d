/*
 * Pairs a device clock reading with its uptime; BootTime subtracts the two, so 12:00 with 2 hours
 * of uptime gives 10:00.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper
{
    public class OsTimeInfo
    {
        internal OsTimeInfo() { }
        public DateTime OsTime { get; internal set; }

        public TimeSpan TimeSinceStart { get; internal set; }
        public DateTime BootTime => OsTime.Subtract(TimeSinceStart);

    }
}
