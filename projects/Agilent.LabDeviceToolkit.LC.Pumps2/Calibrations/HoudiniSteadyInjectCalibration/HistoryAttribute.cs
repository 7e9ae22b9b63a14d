using System;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Calibrations.HoudiniSteadyInjectCalibration
{
    /// <summary>Marks a member of the calibration's measurement data with the version that added it.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = true)]
    public sealed class HistoryAttribute : Attribute
    {
        public HistoryAttribute(string version)
        {
            Version = version;
        }

        public string Version { get; private set; }
    }
}
