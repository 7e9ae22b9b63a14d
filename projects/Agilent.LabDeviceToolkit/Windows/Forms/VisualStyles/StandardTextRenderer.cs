/*
 * Draws text for the visual styles through one shared instance. Render maps a ContentAlignment to
 * the matching TextFormatFlags and draws a single line with GDI text rendering, ending in an
 * ellipsis when the text is too wide.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    /// <summary>
    /// The default text renderer of the visual styles: draws one line of text with GDI, aligned in
    /// the given area and cut with an ellipsis where it does not fit.
    /// </summary>
    public class StandardTextRenderer : ITextRenderer
    {
        private static readonly StandardTextRenderer _instance = new StandardTextRenderer();

        /// <summary>
        /// The constructor is private, so Instance is the only object of this class.
        /// </summary>
        private StandardTextRenderer()
        {
        }

        public static StandardTextRenderer Instance
        {
            get
            {
                return _instance;
            }
        }

        public void Render(Rectangle textArea, string text, Font font, Color color,
            System.Drawing.ContentAlignment textAlign, Graphics surface)
        {
            // SingleLine draws line breaks as part of one line, and NoPrefix draws '&' as itself
            // instead of as a mnemonic underline.
            var flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            // A value outside the nine named alignments adds no alignment flags, so the text is
            // drawn top-left, the flags' zero default.
            switch (textAlign)
            {
                case ContentAlignment.TopLeft: flags |= TextFormatFlags.Top | TextFormatFlags.Left; break;
                case ContentAlignment.TopCenter: flags |= TextFormatFlags.Top | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.TopRight: flags |= TextFormatFlags.Top | TextFormatFlags.Right; break;
                case ContentAlignment.MiddleLeft: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Left; break;
                case ContentAlignment.MiddleCenter: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.MiddleRight: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Right; break;
                case ContentAlignment.BottomLeft: flags |= TextFormatFlags.Bottom | TextFormatFlags.Left; break;
                case ContentAlignment.BottomCenter: flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.BottomRight: flags |= TextFormatFlags.Bottom | TextFormatFlags.Right; break;
            }
            TextRenderer.DrawText(surface, text, font, textArea, color, flags);
        }
    }
}
