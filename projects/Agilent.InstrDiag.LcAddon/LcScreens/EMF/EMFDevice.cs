/*
 * Holds one device's identity fields, its picture and its list of titled value entries for
 * display.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Agilent.InstrDiag.LcAddon.LcScreens.EMF
{
    public class EMFDevice
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public Bitmap Img { get; set; }
        public string Serial { get; set; }
        public string Firmware { get; set; }

        public List<EMFValue> EMFs { get; set; }
    }
}
