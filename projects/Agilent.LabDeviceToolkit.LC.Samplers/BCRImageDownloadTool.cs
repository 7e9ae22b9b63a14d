/*
 * Registers the image download UI for the sampler module types matched by the pattern.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class BCRImageDownloadTool : LCToolBase
    {
        public BCRImageDownloadTool() : base()
        {
            MapModuleTypeNamesToUserControl("7167[ABCD]|5668|4767|7137|3167", typeof(BCRImageDownloadToolUI));
        }
    }
}
