/*
 * Configures the single-steps tool by mapping groups of sampler module type names, written as
 * alternation patterns, to the user control shown for modules that match each group.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class SingleSteps : LCToolBase
    {
        public SingleSteps()
            : base()
        {
            base.MapModuleTypeNamesToUserControl("[GK]1364A|[GK]1364B|[GK]1364C|[GK]1364D|[GK]5664A", typeof(SingleStepsUI));
            base.MapModuleTypeNamesToUserControl("[GK]7159", typeof(HathiSingleAndInjectorStepsUI));
            base.MapModuleTypeNamesToUserControl("[GK]1364[EF]|[GK]5664B", typeof(CellariusSingleStepsUI));
        }
    }
}
