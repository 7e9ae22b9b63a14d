/*
 * Holds the fore color, back color and font for a procedure view. They default to the menu text
 * color, a transparent background and the system menu font. Each setter stores a value and calls
 * the inherited RegisterUpdate with its property name only when the value differs from the current
 * one.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class ProcedureViewStyle : LdtStyleComponent
    {
        private Color _foreColor;
        private Font _font;
        private Color _backColor;

        public ProcedureViewStyle()
        {
            _foreColor = System.Drawing.SystemColors.MenuText;
            // Transparent is a known color, so a FromArgb color with the same ARGB value compares
            // unequal and counts as a change.
            _backColor = System.Drawing.Color.Transparent;
            _font = System.Drawing.SystemFonts.MenuFont;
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
