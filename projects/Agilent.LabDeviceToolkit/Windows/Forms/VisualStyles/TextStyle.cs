/*
 * Defines a reusable text style made of a font, a renderer and a fore color, plus a subclass that
 * adds a content alignment. Each setter stores a value and calls the inherited RegisterUpdate with
 * its property name only when the value differs. The subclass reports Alignment the same way.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class TextStyle : LdtStyleComponent
    {
        private Font _font;
        private ITextRenderer _renderer;
        private Color _foreColor;

        public TextStyle()
        {
            _font = SystemFonts.DefaultFont;
            // Starts with the shared StandardTextRenderer.Instance. The Renderer setter accepts
            // null, so readers of Renderer should allow for it.
            _renderer = StandardTextRenderer.Instance;
            _foreColor = SystemColors.WindowText;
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

        public ITextRenderer Renderer
        {
            get
            {
                return _renderer;
            }
            set
            {
                // Renderers are compared by reference, so a different instance of the same
                // renderer type still counts as a change.
                if (value != _renderer)
                {
                    _renderer = value;
                    RegisterUpdate("Renderer");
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
    }

    public class ExtendedTextStyle : TextStyle
    {
        private System.Drawing.ContentAlignment _alignment;

        public System.Drawing.ContentAlignment Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                // This is an enum comparison. On a fresh instance, assigning MiddleCenter is no
                // change and reports nothing.
                if (value != _alignment)
                {
                    _alignment = value;
                    RegisterUpdate("Alignment");
                }
            }
        }

        public ExtendedTextStyle()
            : base()
        {
            // Runs after the TextStyle constructor has set the font, renderer and fore color, so
            // only the alignment is set here.
            _alignment = System.Drawing.ContentAlignment.MiddleCenter;
        }
    }
}
