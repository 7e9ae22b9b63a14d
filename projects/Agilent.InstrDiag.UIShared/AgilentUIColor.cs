using System.Drawing;

namespace Agilent.InstrDiag.UIShared
{
    /// <summary>
    /// The named colours of the program's screens (the same palette as the instrument control
    /// screens of the toolkit).
    /// </summary>
    public static class AgilentUIColor
    {
        public static readonly Color Orange = Color.FromArgb(255, 145, 0);
        public static readonly Color StatusRed = Color.FromArgb(255, 0, 0);
        public static readonly Color Strawberry = Color.FromArgb(255, 0, 102);
        public static readonly Color StatusBlue = Color.FromArgb(0, 153, 255);
        public static readonly Color AgilentBlue = Color.FromArgb(0, 133, 213);
        public static readonly Color AgilentBlack = Color.FromArgb(8, 27, 47);
    }
}
