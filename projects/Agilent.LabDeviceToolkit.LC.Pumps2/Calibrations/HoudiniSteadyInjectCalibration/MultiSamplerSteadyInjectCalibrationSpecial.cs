/*
 * Provides a steady-inject calibration variant that enables factory max-current overwriting when
 * constructed.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2.Calibrations.HoudiniSteadyInjectCalibration
{
    public class MultiSamplerSteadyInjectCalibrationSpecial : MultiSamplerSteadyInjectCalibration
    {
        public MultiSamplerSteadyInjectCalibrationSpecial() : base()
        {
            // This runs after the base constructor, so it replaces any value the base assigned.
            FactoryMaxCurrentOverwriteEnabled = true;
        }
    }
}
