/*
 * Holds the autoscale valve candidates found for a sampler and derives a status from them.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.HathiSampler
{
    using System;
    using System.Collections.Generic;

    public class AutoScaleValveData
    {
        public List<string> AvailableValves { get; internal set; } = new List<string>();
        public string ConfiguredValve { get; internal set; } = String.Empty;
        /// <summary>
        /// A configured valve takes precedence, so the status is Configured even when the available
        /// list is empty.
        /// </summary>
        public AutoScaleValveStatus Status
        {
            get
            {
                if (!String.IsNullOrEmpty(this.ConfiguredValve))
                    return AutoScaleValveStatus.Configured;
                if (this.AvailableValves.Count > 0)
                    return AutoScaleValveStatus.Available;
                return AutoScaleValveStatus.Missing;
            }
        }
    }
}
