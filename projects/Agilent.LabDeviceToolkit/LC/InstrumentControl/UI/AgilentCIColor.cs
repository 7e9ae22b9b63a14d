/*
 * Defines a fixed palette of named opaque colors as static readonly fields, each built once when
 * the class is first used. The entry names carry no Pale/Soft/Shaded/Dark tiers, and no Status
 * entries appear here.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.UI
{
  /// <summary>
  /// Each entry comes from Color.FromArgb(red, green, blue), which sets alpha to 255, so every
  /// color is fully opaque. Because Color is a struct, callers receive copies, and readonly
  /// prevents reassignment of the fields.
  /// </summary>
  internal static class AgilentCIColor
  {
    /// <summary>
    /// Blue has the same channels, 0, 133, 213, as AgilentUIColor.AgilentBlue, so either field
    /// gives the same color.
    /// </summary>
    public static readonly Color Blue = Color.FromArgb(0, 133, 213);
    public static readonly Color DarkPurple = Color.FromArgb(103, 32, 105);
    public static readonly Color VibrantLavender = Color.FromArgb(59, 47, 110);
    public static readonly Color LightPurple = Color.FromArgb(177, 109, 205);
    public static readonly Color NavyBlue = Color.FromArgb(0, 57, 114);
    public static readonly Color DarkBlue = Color.FromArgb(51, 80, 106);
    public static readonly Color VibrantBlue = Color.FromArgb(122, 149, 210);
    public static readonly Color MediumBlue = Color.FromArgb(83, 118, 181);
    public static readonly Color LightBlue = Color.FromArgb(139, 175, 224);
    public static readonly Color Aqua = Color.FromArgb(25, 179, 179);
    public static readonly Color SkyBlue = Color.FromArgb(156, 219, 216);
    public static readonly Color Turquoise = Color.FromArgb(0, 181, 172);
    public static readonly Color LightTurquoise = Color.FromArgb(165, 218, 211);
    public static readonly Color BlueGreen = Color.FromArgb(0, 136, 115);
    public static readonly Color VibrantGreen = Color.FromArgb(43, 122, 92);
    public static readonly Color GrassGreen = Color.FromArgb(0, 169, 79);
    public static readonly Color LimeGreen = Color.FromArgb(126, 172, 40);
    public static readonly Color SoftGreen = Color.FromArgb(194, 219, 115);
    public static readonly Color LightGreen = Color.FromArgb(179, 187, 0);
    public static readonly Color BrightGreen = Color.FromArgb(216, 224, 34);
    /// <summary>
    /// byte.MaxValue converts to the int 255, so PaleYellow is 255, 253, 228.
    /// </summary>
    public static readonly Color PaleYellow = Color.FromArgb(byte.MaxValue, 253, 228);
    public static readonly Color SoftYellow = Color.FromArgb(243, 240, 152);
    public static readonly Color Yellow = Color.FromArgb(byte.MaxValue, 215, 0);
    public static readonly Color VibrantOrange = Color.FromArgb(byte.MaxValue, 186, 0);
    /// <summary>
    /// Orange here, 249, 108, 37, differs from AgilentUIColor.Orange, 255, 145, 0, so the two
    /// palettes are not interchangeable by name.
    /// </summary>
    public static readonly Color Orange = Color.FromArgb(249, 108, 37);
    public static readonly Color Peach = Color.FromArgb(242, 148, 107);
    public static readonly Color Mustard = Color.FromArgb(219, 142, 30);
    public static readonly Color Brown = Color.FromArgb(158, 83, 22);
    public static readonly Color VibrantOlive = Color.FromArgb(145, 119, 0);
    public static readonly Color LightPink = Color.FromArgb(249, 193, 206);
    public static readonly Color Rose = Color.FromArgb(208, 107, 135);
    public static readonly Color Red = Color.FromArgb(225, 43, 51);
    public static readonly Color VibrantRed = Color.FromArgb(178, 24, 17);
    public static readonly Color Maroon = Color.FromArgb(122, 28, 53);
    public static readonly Color Berry = Color.FromArgb(179, 33, 79);
    public static readonly Color VibrantViolet = Color.FromArgb(137, 12, 76);
    /// <summary>
    /// PaleGray, LightGray, DarkGray and CharcoalGray have equal red, green and blue channels and
    /// so are neutral grays. MediumGray, 181, 176, 173, has unequal channels.
    /// </summary>
    public static readonly Color PaleGray = Color.FromArgb(229, 229, 229);
    public static readonly Color LightGray = Color.FromArgb(178, 178, 178);
    public static readonly Color MediumGray = Color.FromArgb(181, 176, 173);
    public static readonly Color DarkGray = Color.FromArgb(119, 119, 119);
    public static readonly Color CharcoalGray = Color.FromArgb(68, 68, 68);
  }
}
