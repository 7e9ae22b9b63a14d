using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Windows.Forms.Theme;

namespace Agilent.LabDeviceToolkit.Drawing
{
    #region LdtMenuStripRenderer

    /// <summary>
    /// Provides customization of the MenuStrip related controls.
    /// </summary>
    public static class LdtMenuStripRenderer
    {
        #region Render

        /// <summary>
        /// Renders the header from the specified visual style.
        /// </summary>
        /// <param name="menu">
        /// The MenuStrip to be rendered.
        /// </param>
        /// <param name="surface">
        /// The surface to which the Graphics should be rendered.
        /// </param>
        /// <param name="clipRectangle">
        /// A clipping rectangle that defines the clipping area for the MenuStrip render.
        /// </param>
        /// <param name="visualStyle">
        /// The visual style from which the MenuStrip is to be rendered.
        /// </param>
        public static void Render(MenuStrip menu, Graphics surface, Rectangle clipRectangle, LdtVisualStyle visualStyle)
        {
            // A null menu draws nothing, not even the logo.
            if (menu == null)
                return;

            // Without a style the menu keeps its current ForeColor.
            if(visualStyle != null)
                menu.ForeColor = visualStyle.Menu.ForeColor;

            // Render the background
            if ((visualStyle != null) && (visualStyle.Menu.BackgroundRenderer != null))
            {
                // The background is drawn first so the logo painted below lands on top of it.
                visualStyle.Menu.BackgroundRenderer.Render(menu.ClientRectangle, clipRectangle, 0, surface);
            }

            // Render the Agilent Logo Box
            Image logoImage = GetAgilentLogo(visualStyle);

            // This centers the logo vertically and rounds half pixels down the bar. For example, a
            // 25 pixel bar and a 20 pixel logo give Ceiling(2.5) = 3.
            int logoTop = Convert.ToInt32(Math.Ceiling((menu.Height - logoImage.Height) / 2.0));
            // The logo sits flush against the right edge of the menu.
            Rectangle logoRectangle = new Rectangle(menu.Width - logoImage.Width, logoTop, logoImage.Width, logoImage.Height);
            // Only the part of the logo inside the clip area is repainted.
            Rectangle destRect = Rectangle.Intersect(clipRectangle, logoRectangle);
            // When the clip area misses the logo, the intersection has zero area and no drawing is
            // done.
            if (!RectangleOperations.IsEmpty(destRect))
            {
                // The center the image in the logoRectangle. Coordinates returned are relative to the client area.
                Rectangle sourceRect = Rectangle.Intersect(clipRectangle, logoRectangle);
                // These shift the clipped area into the image's own coordinates. For example, a
                // logo at X=300 clipped from X=310 reads from source X=10.
                sourceRect.X -= logoRectangle.X;
                sourceRect.Y -= logoRectangle.Y;

                // Draw the logo
                surface.DrawImage(logoImage, destRect, sourceRect, GraphicsUnit.Pixel);
            }
        }
        #endregion
        /// <summary>
        /// Gets the correct logo image based on the visual style.
        /// </summary>
        public static Image GetAgilentLogo(LdtVisualStyle visualStyle)
        {
            // With no style the black logo is used, matching the default case below.
            if (visualStyle == null)
                return ThemeResources.AgilentLogo_Black;

            // Any LogoColor value not listed falls back to the black logo.
            switch (visualStyle.Menu.LogoColor)
            {
                case AgilentLogoColor.FullColor:
                    return ThemeResources.AgilentLogo_Color;

                case AgilentLogoColor.Black:
                    return ThemeResources.AgilentLogo_Black;

                case AgilentLogoColor.White:
                    return ThemeResources.AgilentLogo_White;

                default:
                    return ThemeResources.AgilentLogo_Black;
            }
        }
    }
    #endregion
}
