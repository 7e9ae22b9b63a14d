/*
 * Defines a larger palette of opaque named colors as static readonly fields. Most entries form
 * five-entry groups per hue, named Pale, Soft, base or Status, Shaded and Dark, followed by White
 * and eight grays. Every entry uses Color.FromArgb(red, green, blue), so alpha is always 255, and
 * a byte.MaxValue argument stands for the int 255.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.UI
{
  /// <summary>
  /// In every five-entry hue group, the Dark entry's red, green and blue are each lower than its
  /// Pale entry's, e.g. PaleRed 250, 166, 166 against DarkRed 153, 0, 0. The channels do not fall
  /// step by step through the middle entries: StatusYellow's green of 255 exceeds SoftYellow's 250.
  /// </summary>
  internal static class AgilentUIColor
  {
    /// <summary>
    /// Several names repeat in AgilentCIColor with other values: PaleYellow is 252, 250, 222 here
    /// but 255, 253, 228 there. Pick the class deliberately.
    /// </summary>
    public static readonly Color PaleYellow = Color.FromArgb(252, 250, 222);
    public static readonly Color SoftYellow = Color.FromArgb(byte.MaxValue, 250, 171);
    /// <summary>
    /// Status entries take the base slot in the yellow, red, magenta, cyan and green groups. Each
    /// Status color has at least one channel at 255 and one at 0, e.g. StatusYellow 255, 255, 0.
    /// </summary>
    public static readonly Color StatusYellow = Color.FromArgb(byte.MaxValue, byte.MaxValue, 0);
    public static readonly Color ShadedYellow = Color.FromArgb(207, 191, 5);
    public static readonly Color DarkYellow = Color.FromArgb(158, 143, 5);
    public static readonly Color PaleTangerine = Color.FromArgb(byte.MaxValue, 232, 181);
    public static readonly Color SoftTangerine = Color.FromArgb(byte.MaxValue, 219, 122);
    /// <summary>
    /// Hues without a Status entry keep the plain hue name in the middle slot, as Tangerine does
    /// here.
    /// </summary>
    public static readonly Color Tangerine = Color.FromArgb(byte.MaxValue, 194, 3);
    public static readonly Color ShadedTangerine = Color.FromArgb(222, 166, 5);
    public static readonly Color DarkTangerine = Color.FromArgb(171, 110, 5);
    public static readonly Color PaleOrange = Color.FromArgb(252, 217, 191);
    public static readonly Color SoftOrange = Color.FromArgb(252, 176, 97);
    /// <summary>
    /// Orange, 255, 145, 0, differs from AgilentCIColor.Orange, 249, 108, 37.
    /// </summary>
    public static readonly Color Orange = Color.FromArgb(byte.MaxValue, 145, 0);
    public static readonly Color ShadedOrange = Color.FromArgb(222, 120, 3);
    public static readonly Color DarkOrange = Color.FromArgb(166, 84, 5);
    public static readonly Color PaleCarrot = Color.FromArgb(252, 204, 186);
    public static readonly Color SoftCarrot = Color.FromArgb(byte.MaxValue, 153, 102);
    public static readonly Color Carrot = Color.FromArgb(252, 105, 3);
    public static readonly Color ShadedCarrot = Color.FromArgb(204, 87, 5);
    public static readonly Color DarkCarrot = Color.FromArgb(156, 64, 5);
    public static readonly Color PaleRed = Color.FromArgb(250, 166, 166);
    public static readonly Color SoftRed = Color.FromArgb(byte.MaxValue, 112, 112);
    /// <summary>
    /// StatusRed is pure red: byte.MaxValue converts to 255, giving 255, 0, 0.
    /// </summary>
    public static readonly Color StatusRed = Color.FromArgb(byte.MaxValue, 0, 0);
    public static readonly Color ShadedRed = Color.FromArgb(204, 0, 0);
    public static readonly Color DarkRed = Color.FromArgb(153, 0, 0);
    public static readonly Color PaleStrawberry = Color.FromArgb(byte.MaxValue, 166, 207);
    public static readonly Color SoftStrawberry = Color.FromArgb(252, 105, 163);
    public static readonly Color Strawberry = Color.FromArgb(byte.MaxValue, 0, 102);
    public static readonly Color ShadedStrawberry = Color.FromArgb(214, 5, 99);
    public static readonly Color DarkStrawberry = Color.FromArgb(148, 3, 82);
    public static readonly Color PaleRaspberry = Color.FromArgb(252, 186, 240);
    public static readonly Color SoftRaspberry = Color.FromArgb(250, 105, 204);
    public static readonly Color Raspberry = Color.FromArgb(byte.MaxValue, 0, 153);
    public static readonly Color ShadedRaspberry = Color.FromArgb(199, 5, 130);
    public static readonly Color DarkRaspberry = Color.FromArgb(143, 3, 112);
    public static readonly Color PaleMagenta = Color.FromArgb(247, 180, 252);
    public static readonly Color SoftMagenta = Color.FromArgb(byte.MaxValue, 102, byte.MaxValue);
    public static readonly Color StatusMagenta = Color.FromArgb(byte.MaxValue, 0, byte.MaxValue);
    public static readonly Color ShadedMagenta = Color.FromArgb(196, 10, 191);
    public static readonly Color DarkMagenta = Color.FromArgb(125, 3, 128);
    public static readonly Color PaleLavender = Color.FromArgb(214, 186, 252);
    public static readonly Color SoftLavender = Color.FromArgb(178, 97, 252);
    public static readonly Color Lavender = Color.FromArgb(158, 0, byte.MaxValue);
    public static readonly Color ShadedLavender = Color.FromArgb(120, 3, 181);
    public static readonly Color DarkLavender = Color.FromArgb(87, 5, 135);
    public static readonly Color PaleBlueberry = Color.FromArgb(173, 168, 245);
    public static readonly Color SoftBlueberry = Color.FromArgb(119, 97, 229);
    public static readonly Color Blueberry = Color.FromArgb(88, 51, 204);
    public static readonly Color ShadedBlueberry = Color.FromArgb(65, 39, 170);
    public static readonly Color DarkBlueberry = Color.FromArgb(51, 3, 143);
    public static readonly Color PaleConrnflower = Color.FromArgb(148, 166, 250);
    public static readonly Color SoftConrnflower = Color.FromArgb(87, 79, 245);
    public static readonly Color Conrnflower = Color.FromArgb(79, 0, byte.MaxValue);
    public static readonly Color ShadeConrnflowerd = Color.FromArgb(59, 5, 209);
    public static readonly Color DarkConrnflower = Color.FromArgb(38, 5, 163);
    public static readonly Color PaleAzure = Color.FromArgb(129, 177, 252);
    public static readonly Color SoftAzure = Color.FromArgb(65, 118, 249);
    public static readonly Color Azure = Color.FromArgb(33, 71, 237);
    public static readonly Color ShadedAzure = Color.FromArgb(5, 41, 191);
    public static readonly Color DarkAzure = Color.FromArgb(5, 38, 150);
    /// <summary>
    /// The blue group has no Soft entry. StatusBlue, 0, 153, 255, fills the second slot between
    /// PaleBlue and Blue.
    /// </summary>
    public static readonly Color PaleBlue = Color.FromArgb(144, 210, byte.MaxValue);
    public static readonly Color StatusBlue = Color.FromArgb(0, 153, byte.MaxValue);
    /// <summary>
    /// Blue, 10, 126, 232, and DarkBlue, 7, 67, 155, differ from the same-named AgilentCIColor
    /// fields, which are 0, 133, 213 and 51, 80, 106.
    /// </summary>
    public static readonly Color Blue = Color.FromArgb(10, 126, 232);
    public static readonly Color ShadedBlue = Color.FromArgb(5, 94, 201);
    public static readonly Color DarkBlue = Color.FromArgb(7, 67, 155);
    public static readonly Color PaleSkyBlue = Color.FromArgb(204, 242, byte.MaxValue);
    public static readonly Color SoftSkyBlue = Color.FromArgb(119, 214, 252);
    /// <summary>
    /// SkyBlue, 8, 187, 249, differs from AgilentCIColor.SkyBlue, 156, 219, 216.
    /// </summary>
    public static readonly Color SkyBlue = Color.FromArgb(8, 187, 249);
    /// <summary>
    /// AgilentBlue takes the fourth, Shaded, slot of the sky blue group, between SkyBlue and
    /// DarkSkyBlue. It has the same channels, 0, 133, 213, as AgilentCIColor.Blue.
    /// </summary>
    public static readonly Color AgilentBlue = Color.FromArgb(0, 133, 213);
    public static readonly Color DarkSkyBlue = Color.FromArgb(5, 84, 163);
    public static readonly Color PaleCyan = Color.FromArgb(204, 250, 247);
    public static readonly Color SoftCyan = Color.FromArgb(147, 249, 244);
    public static readonly Color StatusCyan = Color.FromArgb(0, byte.MaxValue, byte.MaxValue);
    public static readonly Color ShadedCyan = Color.FromArgb(19, 202, 214);
    public static readonly Color DarkCyan = Color.FromArgb(9, 139, 170);
    public static readonly Color PaleJade = Color.FromArgb(199, byte.MaxValue, 237);
    public static readonly Color SoftJade = Color.FromArgb(150, 252, 214);
    public static readonly Color Jade = Color.FromArgb(0, byte.MaxValue, 176);
    public static readonly Color ShadedJade = Color.FromArgb(3, 217, 145);
    public static readonly Color DarkJade = Color.FromArgb(0, 133, 92);
    public static readonly Color PaleGreen = Color.FromArgb(204, byte.MaxValue, 204);
    public static readonly Color SoftGreen = Color.FromArgb(148, 252, 148);
    public static readonly Color StatusGreen = Color.FromArgb(51, byte.MaxValue, 0);
    public static readonly Color ShadedGreen = Color.FromArgb(56, 199, 5);
    public static readonly Color DarkGreen = Color.FromArgb(15, 135, 3);
    public static readonly Color PaleApple = Color.FromArgb(227, byte.MaxValue, 199);
    public static readonly Color SoftApple = Color.FromArgb(189, 250, 125);
    public static readonly Color Apple = Color.FromArgb(153, byte.MaxValue, 0);
    public static readonly Color ShadedApple = Color.FromArgb(130, 204, 3);
    public static readonly Color DarkApple = Color.FromArgb(79, 140, 3);
    public static readonly Color PaleLime = Color.FromArgb(235, 250, 199);
    public static readonly Color SoftLime = Color.FromArgb(227, 252, 150);
    public static readonly Color Lime = Color.FromArgb(217, byte.MaxValue, 0);
    public static readonly Color ShadedLime = Color.FromArgb(166, 194, 5);
    public static readonly Color DarkLime = Color.FromArgb(125, 143, 3);
    /// <summary>
    /// White is 255 in every channel, the upper limit FromArgb accepts for each component.
    /// </summary>
    public static readonly Color White = Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue);
    /// <summary>
    /// The eight grays run from AgilentEnclosureGray, 239, 243, 248, to AgilentBlack, 8, 27, 47.
    /// Red, green and blue each strictly decrease at every step, and blue exceeds red in each
    /// entry, which gives them a blue tint.
    /// </summary>
    public static readonly Color AgilentEnclosureGray = Color.FromArgb(239, 243, 248);
    public static readonly Color AgilentLightGray = Color.FromArgb(209, 215, 225);
    public static readonly Color AgilentGray = Color.FromArgb(171, 177, 195);
    public static readonly Color AgilentMediumGray = Color.FromArgb(125, 130, 151);
    public static readonly Color AgilentDarkGray = Color.FromArgb(73, 82, 104);
    public static readonly Color AgilentAnthracite = Color.FromArgb(41, 51, 71);
    public static readonly Color AgilentSoftBlack = Color.FromArgb(19, 36, 56);
    public static readonly Color AgilentBlack = Color.FromArgb(8, 27, 47);
  }
}
