/*
 * Holds the colors and font for a named value view, defaulting to system menu text on a
 * transparent background with the system highlight colors for selection. Each setter registers an
 * update named after its property only when the value changes.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles {
    public class NamedValueViewStyle : LdtStyleComponent {
        private Color _foreColor;
        private Font _font;
        private Color _backColor;
        private Color _selectionForeColor;
        private Color _selectionBackColor;

        /// <summary>
        /// The constructor writes the fields directly rather than through the setters, so
        /// construction registers no updates.
        /// </summary>
        public NamedValueViewStyle() {
            _foreColor = SystemColors.MenuText;
            // Transparent is a named color, and Color equality also compares names, so assigning
            // an unnamed color with the same ARGB values still counts as a change.
            _backColor = Color.Transparent;
            _selectionForeColor = SystemColors.HighlightText;
            _selectionBackColor = SystemColors.Highlight;
            _font = SystemFonts.MenuFont;
        }

        public Color ForeColor {
            get => _foreColor;
            set {
                if (value != _foreColor) {
                    _foreColor = value;
                    RegisterUpdate("ForeColor");
                }
            }
        }

        public Color BackColor {
            get => _backColor;
            set {
                if (value != _backColor) {
                    _backColor = value;
                    RegisterUpdate("BackColor");
                }
            }
        }

        public Color SelectionForeColor {
            get => _selectionForeColor;
            set {
                if (value != _selectionForeColor) {
                    _selectionForeColor = value;
                    RegisterUpdate("SelectionForeColor");
                }
            }
        }

        public Color SelectionBackColor {
            get => _selectionBackColor;
            set {
                if (value != _selectionBackColor) {
                    _selectionBackColor = value;
                    RegisterUpdate("SelectionBackColor");
                }
            }
        }

        public Font Font {
            get => _font;
            set {
                if (value != _font) {
                    _font = value;
                    RegisterUpdate("Font");
                }
            }
        }
    }
}
