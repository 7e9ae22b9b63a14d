/*
 * Holds internal options for the prepare dialog; defaults are UserCanDefinePressureInRange mode,
 * ReduceToInstrumentDependentMaxPressure on, no pressure profiles, and both the reduced-pressure
 * hint and the compressibility settings turned off.
 */
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// Consumer will use this class to configure how dialog prepare looks like
    /// </summary>
    public class PrepareDialogConfig
    {
        internal enum WorkingPressure
        {
            NotConfigurable, 
            UserCanDefinePressureInRange,
            UserCanSelectPressureProfile
        }

        internal WorkingPressure WorkingPressureSelectionMode { get; set; } = WorkingPressure.UserCanDefinePressureInRange;

        internal List<PressureProfile> PressureProfiles { get; set; } = null;

        internal bool ReduceToInstrumentDependentMaxPressure { get; set; } = true;

        internal bool ShowReducedPressureHint { get; set; } = false;

        internal bool ShowCompressibilitySettings { get; set; } = false;
    }
}
