/*
 * Holds the colors, font and selection style for a module grid, with system defaults and setters
 * that register an update named after the property only when the value changes.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles {
    public class ModuleGridStyle : LdtStyleComponent {
        /// <summary>
        /// Three selection looks; the constructor starts with Filled, not Default.
        /// </summary>
        public enum ModuleGridSelectionStyle {
            Default,
            Grid,
            Filled
        }

        /// <summary>
        /// Backing fields; each is changed only through its setter after construction, which keeps
        /// RegisterUpdate in step with the stored value.
        /// </summary>
        private Color _foreColor;
        private Font _font;
        private Color _backColor;
        private Color _selectionBackColor;
        private Color _selectionForeColor;
        private ModuleGridSelectionStyle _selectionStyle;

        /// <summary>
        /// Uses the menu text color and the default font, whereas the other style classes in these
        /// files that set a font use the menu font.
        /// </summary>
        public ModuleGridStyle() {
            _foreColor = SystemColors.MenuText;
            _backColor = SystemColors.Control;
            _font = SystemFonts.DefaultFont;
            _selectionBackColor = SystemColors.Highlight;
            _selectionForeColor = SystemColors.HighlightText;
            _selectionStyle = ModuleGridSelectionStyle.Filled;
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

        public Font Font {
            get => _font;
            set {
                if (value != _font) {
                    _font = value;
                    RegisterUpdate("Font");
                }
            }
        }

        /// <summary>
        /// Selection colors start from the system highlight pair, so they follow the system
        /// highlight colors until set.
        /// </summary>
        public Color SelectionBackColor {
            get => _selectionBackColor;
            set {
                if (value != _selectionBackColor) {
                    _selectionBackColor = value;
                    RegisterUpdate("SelectionBackColor");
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

        /// <summary>
        /// An integer cast to this enum outside its three names is stored as given; the setter only
        /// checks for a change.
        /// </summary>
        public ModuleGridSelectionStyle SelectionStyle {
            get => _selectionStyle;
            set {
                if (value != _selectionStyle) {
                    _selectionStyle = value;
                    RegisterUpdate("SelectionStyle");
                }
            }
        }
    }
}
