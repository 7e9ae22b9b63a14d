/*
 * Holds flat-style settings for combo boxes, with the same change-only RegisterUpdate setters as
 * the other style classes; only FlatStyle and KeepFlatStyle are exposed, and the other fields are
 * set in the constructor alone.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles {
    public class ComboBoxStyle : LdtStyleComponent {
        private Color _foreColor;
        private Color _backColor;
        private Font _font;
        private FlatStyle _flatStyle;
        private bool _keepFlatStyle;
        private bool _useSystemVisualStyleBackColor;

        public ComboBoxStyle() {
            _foreColor = SystemColors.ControlText;
            _backColor = SystemColors.Control;
            _font = SystemFonts.MenuFont;
            _flatStyle = FlatStyle.Standard;
            _keepFlatStyle = true;
            _useSystemVisualStyleBackColor = true;
        }

        public FlatStyle FlatStyle {
            get => _flatStyle;
            set {
                if (value != _flatStyle) { 
                    _flatStyle = value;
                    RegisterUpdate("FlatStyle");
                    // Choosing a flat style explicitly clears KeepFlatStyle, which registers a
                    // second update, "KeepFlatStyle", after "FlatStyle" if the flag was still
                    // true.
                    KeepFlatStyle = false;
                }
            }
        }

        public bool KeepFlatStyle {
            get => _keepFlatStyle;
            set {
                if (value != _keepFlatStyle) {
                    _keepFlatStyle = value;
                    RegisterUpdate("KeepFlatStyle");
                }
            }
        }
    }
}
