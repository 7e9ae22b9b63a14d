/*
 * Holds a four-stop gradient (begin, middle, middle end and end) that defaults to alice blue
 * fading to light gray. Each setter registers an update named after its property only on a real
 * change.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles {
    public class GradientColors : LdtStyleComponent {
        /// <summary>
        /// In GridStyle.DrawHeader the begin and middle colors fill the top band and the middle end
        /// and end colors the bottom band, so a middle and middle end that differ give a hard step
        /// where the bands meet.
        /// </summary>
        private Color _gradientBegin = Color.AliceBlue;
        private Color _gradientMiddle = Color.AliceBlue;
        private Color _gradientMiddleEnd = Color.AliceBlue;
        private Color _gradientEnd = Color.LightGray;

        public Color GradientBegin {
            get => _gradientBegin;
            set {
                if (value != _gradientBegin) {
                    _gradientBegin = value;
                    RegisterUpdate("GradientBegin");
                }
            }
        }

        public Color GradientMiddle {
            get => _gradientMiddle;
            set {
                if (value != _gradientMiddle) {
                    _gradientMiddle = value;
                    RegisterUpdate("GradientMiddle");
                }
            }
        }

        public Color GradientMiddleEnd {
            get => _gradientMiddleEnd;
            set {
                if (value != _gradientMiddleEnd) {
                    _gradientMiddleEnd = value;
                    RegisterUpdate("GradientMiddleEnd");
                }
            }
        }

        public Color GradientEnd {
            get => _gradientEnd;
            set {
                if (value != _gradientEnd) {
                    _gradientEnd = value;
                    RegisterUpdate("GradientEnd");
                }
            }
        }
    }
}
