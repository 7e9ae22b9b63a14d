using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.UIControls
{
    /// <summary>
    /// A group of control-screen controls (the button panel's GroupControls, with its title and
    /// priority) as AutoPanel stacks it and SubGroupContainer frames it.
    /// </summary>
    public class ControlGroup : GroupControls
    {
        /// <summary>The frame drawn around the group when it is shown as a sub-group.</summary>
        public enum GroupBorderStyle
        {
            None,
            Flat,
            Sunken,
            Raised,
        }

        public GroupBorderStyle SubGroupBorderStyle { get; set; }
    }
}
