/*
 * Declares the palette tray control field that the designer code creates.
 */
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class HoudiniTraySelectionControl : HoudiniControl
    {
        private SamplerPaletteTrayControl samplerPaletteControl;
    }
}
