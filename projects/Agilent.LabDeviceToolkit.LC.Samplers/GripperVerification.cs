/*
 * Links the gripper verification control to a set of sampler module type names.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class GripperVerification : LCToolBase
    {
        public GripperVerification()
        {
            // This mapping runs in the constructor, so each new instance carries it.
            MapModuleTypeNamesToUserControl("1313A|1329[AB]|1389A|2260A|4282[AB]|4303A|5629A|7129|7157", typeof(GripperVerificationUI));
        }
    }
}
