/*
 * Holds a lamp's serial number, burn time and ignition count. The values are fixed in the
 * constructor, have no setters, and are combined into a single line by ToString.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
    public class LampInfo
    {
        public LampInfo(string SerialNumber, TimeSpan BurnTime, uint Ignitions)
        {
            this.SerialNumber = SerialNumber;
            this.BurnTime = BurnTime;
            this.Ignitions = Ignitions;
        }

        public string SerialNumber { get; }
        public TimeSpan BurnTime { get; }
        public uint Ignitions { get; }

        public override string ToString()
        {
            return $"LampInfo(SerialNumber: {SerialNumber}, BurnTime: {BurnTime}, Ignitions: {Ignitions})";
        }
    }
}
