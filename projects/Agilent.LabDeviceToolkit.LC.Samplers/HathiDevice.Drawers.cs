using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class HathiDevice
    {
        /// <summary>The drawer slots of the sampler, by their drawer number.</summary>
        public enum DrawerPosition
        {
            Left = 1,
            Right = 2
        }

        /// <summary>The state of each drawer (raised as changed by event 29700); empty when the sampler does not tell.</summary>
        public List<DrawerState> Drawer
        {
            get
            {
                List<DrawerState> drawerStates;
                GetDrawerStates(out drawerStates);
                return drawerStates ?? new List<DrawerState>();
            }
        }

        public bool IsDrawerPresent(DrawerPosition position)
        {
            return IsDrawerPresent((int)position);
        }
    }
}
