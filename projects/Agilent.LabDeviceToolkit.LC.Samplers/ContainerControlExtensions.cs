using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>The toolkit's scaling helper, called on the control it scales.</summary>
    internal static class ContainerControlExtensions
    {
        /// <summary>Sets the auto-scale mode the toolkit's screens use (UIControls2.Utilities).</summary>
        public static void SetCorrectAutoScaleMode(this ContainerControl control)
        {
            Agilent.LabDeviceToolkit.UIControls2.Utilities.SetCorrectAutoScaleMode(control);
        }
    }
}
