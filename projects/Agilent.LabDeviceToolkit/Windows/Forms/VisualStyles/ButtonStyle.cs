/*
 * Holds the colors, font, flat style and system back-color flag for buttons, seeded from system
 * colors and the menu font. Each setter stores a new value and calls the inherited RegisterUpdate
 * with a property name only when the value differs, so assigning the current value again registers
 * nothing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles {
    public class ButtonStyle : LdtStyleComponent {
        private Color _foreColor;
        private Color _backColor;
        private Font _font;
        private FlatStyle _flatStyle;
        private bool _useSystemVisualStyleBackColor;

        /// <summary>
        /// Defaults follow the system theme: control text on the control color, standard flat
        /// style, and the system visual-style back color on. Fields are written directly, so
        /// construction registers no updates.
        /// </summary>
        public ButtonStyle() {
            _foreColor = SystemColors.ControlText;
            _backColor = SystemColors.Control;
            _font = SystemFonts.MenuFont;
            _flatStyle = FlatStyle.Standard;
            _useSystemVisualStyleBackColor = true;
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

        public Color ForeColor {
            get => _foreColor;
            set {
                if (value != _foreColor) {
                    _foreColor = value;
                    RegisterUpdate("ForeColor");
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

        public FlatStyle FlatStyle {
            get => _flatStyle;
            set {
                if (value != _flatStyle) {
                    _flatStyle = value;
                    RegisterUpdate("FlatStyle");
                }
            }
        }

        public bool UseSystemVisualStyleBackColor {
            get => _useSystemVisualStyleBackColor;
            set {
                if (value != _useSystemVisualStyleBackColor) {
                    _useSystemVisualStyleBackColor = value;
                    // Registers under "UseSystemVisualStyle" rather than the full property name,
                    // so code matching update names must look for that string.
                    RegisterUpdate("UseSystemVisualStyle");
                }
            }
        }
    }
}
