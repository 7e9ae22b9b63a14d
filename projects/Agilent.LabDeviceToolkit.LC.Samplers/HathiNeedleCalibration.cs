namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Calibrates the needle of a sampler of the 7158/7159/7169 family: its auto referencing screen,
    /// needle calibration only.
    /// </summary>
    public class HathiNeedleCalibration : LCToolBase
    {
        public HathiNeedleCalibration()
        {
            MapModuleTypeNamesToUserControl("7158|7159|7169", typeof(HathiAutoReferencingUI));
        }
    }
}
