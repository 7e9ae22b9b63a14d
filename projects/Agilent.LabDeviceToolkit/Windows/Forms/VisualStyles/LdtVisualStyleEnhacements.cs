/*
 * Applies a visual style to one control by passing the control to the style's own
 * ApplyVisualStyle.
 */
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles {
    public class LdtVisualStyleEnhacements {
        public static void ApplyVisualStyle(LdtVisualStyle visualStyle, Control control) {
            // A null style or control makes the call do nothing instead of throwing.
            if(visualStyle == null || control == null)
                return;

            visualStyle.ApplyVisualStyle(control);
        }

    }
}
