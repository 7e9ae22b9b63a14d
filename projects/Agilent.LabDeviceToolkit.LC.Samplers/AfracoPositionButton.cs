/*
 * A button that shows one of three stored correction values as its text. The value is shown as an
 * absolute number with at most two decimals. While AutoConvert is on, changing the flag, the
 * selection or any of the X, Y or Z values rewrites Text at once. The selection starts as Initial,
 * which writes nothing, so the button keeps whatever Text it was given. The first correction value
 * set, whichever axis it is, switches the selection to X.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class AfracoPositionButton : Button
    {
        #region Definitions
        /// <summary>
        /// Initial means no axis has been chosen yet. DoConvertValueToText returns without touching
        /// Text for it.
        /// </summary>
        public enum AutoConvertValueSelection
        {
            /// <summary>
            /// Selects the x value the convert to text
            /// </summary>
            X = 0,
            /// <summary>
            /// Selects the y value the convert to text
            /// </summary>
            Y = 1,
            /// <summary>
            /// Selects the z value the convert to text
            /// </summary>
            Z = 2,
            Initial = 3
        }
        #endregion
        #region Background fields
        private bool _autoConvert = true;
        private double _xCorrectionValue = 0.0;
        private double _yCorrectionValue = 0.0;
        private double _zCorrectionValue = 0.0;
        /// <summary>
        /// Starting at Initial makes the constructor's conversion call a no-op.
        /// </summary>
        private AutoConvertValueSelection _autoConvertValue = AutoConvertValueSelection.Initial;
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region Public properties
        public bool AutoConvert
        {
            get
            {
                return _autoConvert;
            }
            set
            {
                _autoConvert = value;
                // Switching auto-convert back on redraws the text at once. Switching it off leaves
                // the last text in place.
                if (_autoConvert) DoConvertValueToText(_autoConvertValue);
            }
        }

        public AutoConvertValueSelection AutoConvertValue
        {
            get
            {
                return _autoConvertValue;
            }
            set
            {
                _autoConvertValue = value;
                if (_autoConvert) DoConvertValueToText(_autoConvertValue);
            }
        }

        public double XCorrectionValue
        {
            get
            {
                return _xCorrectionValue;
            }
            set
            {
                _xCorrectionValue = value;
                // While the selection is still Initial, the first correction value sets it to X so
                // the text can be drawn. The Y and Z setters also pick X, not their own axis.
                if (_autoConvertValue == AutoConvertValueSelection.Initial) _autoConvertValue = AutoConvertValueSelection.X;
                if (_autoConvert) DoConvertValueToText(_autoConvertValue);
            }
        }

        public double YCorrectionValue
        {
            get
            {
                return _yCorrectionValue;
            }
            set
            {
                _yCorrectionValue = value;
                if (_autoConvertValue == AutoConvertValueSelection.Initial) _autoConvertValue = AutoConvertValueSelection.X;
                if (_autoConvert) DoConvertValueToText(_autoConvertValue);
            }
        }
        public double ZCorrectionValue
        {
            get
            {
                return _zCorrectionValue;
            }
            set
            {
                _zCorrectionValue = value;
                if (_autoConvertValue == AutoConvertValueSelection.Initial) _autoConvertValue = AutoConvertValueSelection.X;
                if (_autoConvert) DoConvertValueToText(_autoConvertValue);
            }
        }
        /// <summary>
        /// Public, so callers can draw a chosen axis even while AutoConvert is off. Tracing: -1.236
        /// gives "1.24" and 2.0 gives "2". String.Format without a culture uses the current
        /// culture's decimal separator.
        /// </summary>
        public void DoConvertValueToText(AutoConvertValueSelection convertValue)
        {
            if (convertValue == AutoConvertValueSelection.Initial)
            {
                return;
            }
            switch (convertValue)
            {
                case AutoConvertValueSelection.X:
                    // Math.Abs drops the sign, so -0.5 and 0.5 both show as "0.5".
                    this.Text = String.Format("{0:0.##}", Math.Abs(_xCorrectionValue));
                    break;
                case AutoConvertValueSelection.Y:
                    this.Text = String.Format("{0:0.##}", Math.Abs(_yCorrectionValue));
                    break;
                case AutoConvertValueSelection.Z:
                    this.Text = String.Format("{0:0.##}", Math.Abs(_zCorrectionValue));
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region Constructors
        public AfracoPositionButton() : base()
        {
            InitializeComponent();
            // At this point the selection is Initial, so this call returns without changing Text.
            if (_autoConvert) DoConvertValueToText(_autoConvertValue);
        }
        #endregion
        #region Component
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
