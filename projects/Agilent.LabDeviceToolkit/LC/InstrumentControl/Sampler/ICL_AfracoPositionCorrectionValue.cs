/*
 * Carries one plate position and its X, Y and Z correction, plus three flags. The coordinate
 * setters mark the value modified only when it actually changes, setting Modified to true clears
 * Saved, and the sampler sets Saved from the outcome of a write. Handled is a plain flag for
 * callers.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    public class ICL_AfracoPositionCorrectionValue
    {
        private bool _modified;
        private bool _handled;
        private bool _saved;

        private int _plate;
        private int _row;
        private int _column;
        private double _x;
        private double _y;
        private double _z;

        /// <summary>
        /// Setting this to true also clears Saved; setting it to false leaves Saved as it was.
        /// </summary>
        public bool Modified
        {
            get
            {
                return _modified;
            }
            set
            {
                _modified = value;
                if (_modified)
                {
                    _saved = false;
                }
            }
        }

        /// <summary>
        /// A plain flag; no other member in this class reads or sets it.
        /// </summary>
        public bool Handled
        {
            get
            {
                return _handled;
            }
            set
            {
                _handled = value;
            }
        }

        public bool Saved
        {
            get
            {
                return _saved;
            }
            set
            {
                _saved = value;
            }
        }

        /// <summary>
        /// Each coordinate setter writes _modified directly rather than through Modified, so a
        /// change marks the value as modified without clearing Saved.
        /// </summary>
        public int Plate
        {
            get
            {
                return _plate;
            }
            set
            {
                if (_plate != value)
                {
                    _plate = value;
                    _modified = true;
                }
            }
        }

        public int Row
        {
            get
            {
                return _row;
            }
            set
            {
                if (_row != value)
                {
                    _row = value;
                    _modified = true;
                }
            }
        }

        public int Column
        {
            get
            {
                return _column;
            }
            set
            {
                if (_column != value)
                {
                    _column = value;
                    _modified = true;
                }
            }
        }

        /// <summary>
        /// Doubles are compared exactly: assigning 0.1 + 0.2 to an X of 0.3 counts as a change,
        /// because the sum is not exactly 0.3.
        /// </summary>
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                if (_x != value)
                {
                    _x = value;
                    _modified = true;
                }
            }
        }

        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                if (_y != value)
                {
                    _y = value;
                    _modified = true;
                }
            }
        }

        public double Z
        {
            get
            {
                return _z;
            }
            set
            {
                if (_z != value)
                {
                    _z = value;
                    _modified = true;
                }
            }
        }

        /// <summary>
        /// Every flag starts false, so a value freshly loaded from the device, or a zero default,
        /// is neither modified nor saved.
        /// </summary>
        public ICL_AfracoPositionCorrectionValue(int plate, int row, int col, double x, double y, double z)
        {
            _plate = plate;
            _row = row;
            _column = col;
            _x = x;
            _y = y;
            _z = z;
        }
    }
}
