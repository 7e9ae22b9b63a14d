/*
 * Registers which injector-steps user control serves each group of sampler module type names, one
 * call per control, with each group given as one pattern string whose entries are separated by "|"
 * and may use bracketed letter choices such as [AB].
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers {


    /// <summary>
    /// InjectorSteps
    /// </summary>
    /// <remarks>only map one User Control </remarks>
    public class InjectorSteps : LCToolBase {
        /// <summary>
        /// InjectorSteps
        /// </summary>
        public InjectorSteps() {
            this.MapModuleTypeNamesToUserControl("1313A|1329[AB]|1389A|2260A|4282[AB]|4303A|5629A|7129|7157", typeof(ALSInjectorStepsUI));
            this.MapModuleTypeNamesToUserControl("1367[A-E]|1377A|4226A|4304A|5667A", typeof(WPSInjectorStepsUI));
            this.MapModuleTypeNamesToUserControl("2258A", typeof(DLAInjectorStepsUI));
            this.MapModuleTypeNamesToUserControl("7167[ABCD]|5668|4767|7137|3167", typeof(HoudiniInjectorStepsUI));//ZETA
            // Here the bracket choice leads each entry, as in [GK]7158, rather than ending it.
            this.MapModuleTypeNamesToUserControl("[GK]7158|[GK]7159|[GK]7169", typeof(HathiSingleAndInjectorStepsUI));
        }
    }
}
