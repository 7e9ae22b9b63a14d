/*
 * Shared color palette. Seven opaque base shades run from the lightest grey (EnclosureGrey) to the
 * darkest (Black). Role colors for buttons, control backgrounds and image backgrounds are taken
 * from those base shades. SetButtonStyle is a per-button hook that dialogs call when colors are
 * applied programmatically.
 */
namespace Agilent.LabDeviceToolkit.CE.Common {
	using System.Windows.Forms;

  public static class ApplicationColors {
    /// <summary>
    /// Every base color uses alpha 0xFF, so all are fully opaque, and each following shade is
    /// darker in all three channels than the one before it.
    /// </summary>
    public static readonly System.Drawing.Color AgilentEnclosureGrey = System.Drawing.Color.FromArgb(0xFF,0xEF,0xF3,0xF8);
    public static readonly System.Drawing.Color AgilentLightGrey =     System.Drawing.Color.FromArgb(0xFF,0xD1,0xD7,0xE1);
    public static readonly System.Drawing.Color AgilentGrey =          System.Drawing.Color.FromArgb(0xFF,0xAB,0xB1,0xC3);
    public static readonly System.Drawing.Color AgilentMediumGrey =    System.Drawing.Color.FromArgb(0xFF,0x7D,0x82,0x97);
    public static readonly System.Drawing.Color AgilentDarkGrey =      System.Drawing.Color.FromArgb(0xFF,0x49,0x52,0x68);
    public static readonly System.Drawing.Color AgilentAnthracite =    System.Drawing.Color.FromArgb(0xFF,0x28,0x36,0x46);
    public static readonly System.Drawing.Color AgilentBlack =         System.Drawing.Color.FromArgb(0xFF,0x08,0x1D,0x2F);

    public static readonly System.Drawing.Color ButtonForeground =     System.Drawing.Color.White;
    /// <summary>
    /// The role colors read the base fields. Static readonly initializers run in textual order, so
    /// the base fields must stay declared above these. If a role field is moved above its source,
    /// it would copy an empty Color.
    /// </summary>
    public static readonly System.Drawing.Color ButtonBackground =     ApplicationColors.AgilentBlack;
    public static readonly System.Drawing.Color ButtonFrame =          ApplicationColors.AgilentMediumGrey;
    public static readonly System.Drawing.Color ButtonPressed =        ApplicationColors.AgilentEnclosureGrey;
    public static readonly System.Drawing.Color ButtonMouseHover =     ApplicationColors.AgilentDarkGrey;
    public static readonly System.Drawing.Color ButtonDisabled =       ApplicationColors.AgilentGrey;

    public static readonly System.Drawing.Color ControlBackground =    ApplicationColors.AgilentLightGrey;

    /// <summary>
    /// Opaque white, given as explicit ARGB components rather than through a named color.
    /// </summary>
    public static readonly System.Drawing.Color ImageBackground =      System.Drawing.Color.FromArgb(0xFF,0xFF,0xFF,0xFF);
    
    /// <summary>
    /// AlignmentCenterStart calls this for its Continue and Cancel buttons, but only when
    /// programmatic coloring is switched on.
    /// </summary>
    public static void SetButtonStyle(System.Windows.Forms.Button button) {
    }
    
  } // static class ApplicationColors
} // namespace Agilent.LabDeviceToolkit.CE.Common
