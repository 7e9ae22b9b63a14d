/*
 * Holds the fore color, back color and font for text boxes, defaulting to the WindowText and
 * Window system colors and the system menu font. Each setter stores and reports a value through
 * the inherited RegisterUpdate only when it differs from the current one. Font is compared by
 * reference.
 */
using System.Drawing;


namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class TextBoxStyle : LdtStyleComponent
    {
        private Color _foreColor;
        private Color _backColor;
        private Font _font;

        public TextBoxStyle()
        {
            _foreColor = SystemColors.WindowText;
            _backColor = SystemColors.Window;
            // The default font is the system menu font, not SystemFonts.DefaultFont.
            _font = SystemFonts.MenuFont;
        }

        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                if (value != _backColor)
                {
                    _backColor = value;
                    RegisterUpdate("BackColor");
                }
            }
        }

        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                if (value != _foreColor)
                {
                    _foreColor = value;
                    RegisterUpdate("ForeColor");
                }
            }
        }

        public Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                if (value != _font)
                {
                    _font = value;
                    RegisterUpdate("Font");
                }
            }
        }
    }
}
