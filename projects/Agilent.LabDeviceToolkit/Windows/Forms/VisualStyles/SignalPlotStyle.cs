/*
 * Holds the look of a signal plot: fore and back colors, caption fore and back colors, a font and
 * the Y axis orientation. The constructor takes the body colors from the system menu colors, with
 * a transparent background, and the caption colors from the active-caption pair. It uses the menu
 * font and sets the Y axis orientation to Horizontal. Each setter stores a value only when it
 * differs from the current one, then calls the inherited RegisterUpdate with the property name.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class SignalPlotStyle : LdtStyleComponent
    {
        private Color _foreColor;
        private Color _backColor;
        private Color _captionForeColor;
        private Color _captionBackColor;
        private Font _font;
        /// <summary>
        /// The orientation type is nested in LDTGraph, so its allowed values come from that class.
        /// </summary>
        private LDTGraph.LDTGraphAxisOrientation _yaxisOrientation;

        public SignalPlotStyle()
        {
            _foreColor = System.Drawing.SystemColors.MenuText;
            _backColor = Color.Transparent;
            // The caption colors come from the system ActiveCaptionText and ActiveCaption pair,
            // not from the menu colors used for the body.
            _captionForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            _captionBackColor = System.Drawing.SystemColors.ActiveCaption;
            _font = System.Drawing.SystemFonts.MenuFont;
            _yaxisOrientation = LDTGraph.LDTGraphAxisOrientation.Horizontal;
        }

        public LDTGraph.LDTGraphAxisOrientation YAxisOrientation
        {
            get
            {
                return _yaxisOrientation;
            }
            set
            {
                // This is an enum comparison. Reassigning the current orientation does nothing,
                // while any other value, including one outside the named members, is stored and
                // reported.
                if (value != _yaxisOrientation)
                {
                    _yaxisOrientation = value;
                    RegisterUpdate("YAxisOrientation");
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

        public Color CaptionForeColor
        {
            get
            {
                return _captionForeColor;
            }
            set
            {
                if (value != _captionForeColor)
                {
                    _captionForeColor = value;
                    RegisterUpdate("CaptionForeColor");
                }
            }
        }

        public Color CaptionBackColor
        {
            get
            {
                return _captionBackColor;
            }
            set
            {
                if (value != _captionBackColor)
                {
                    _captionBackColor = value;
                    RegisterUpdate("CaptionBackColor");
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
                    // Fonts are compared by reference, so a new Font with the same settings is
                    // stored and reported again.
                    RegisterUpdate("Font");
                }
            }
        }
    }
}
