namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Adjusts the arm of a fraction collector or sampler of the 7158/7159/7169 family: its auto referencing
    /// screen with the arm's washers, tubes only.
    /// </summary>
    public class HathiArmAdjustment : LCToolBase
    {
        public HathiArmAdjustment()
        {
            MapModuleTypeNamesToUserControl("7158|7159|7169", typeof(HathiAutoReferencingUI));
        }
    }
}
