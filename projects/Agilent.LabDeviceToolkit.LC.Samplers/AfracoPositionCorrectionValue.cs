/*
 * Holds one correction record: a plate, row and column position plus X, Y and Z offsets, with
 * three status flags. The constructor writes the fields directly, so a new record starts with
 * Modified, Handled and Saved all false. The position and offset setters raise Modified only when
 * the value actually changes. They write the field directly, so they leave Saved as it is. Setting
 * Modified to true through its property also clears Saved.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class AfracoPositionCorrectionValue
    {
        private bool _modified = false;
        
        public bool Modified
        {
            get
            {
                return _modified;
            }

            set
            {
                _modified = value;
                // A record marked as modified can no longer count as saved. Clearing Modified
                // leaves Saved unchanged.
                if (_modified) _saved = false;
            }
        }

        /// <summary>
        /// Only stored here. No code in this class reads or sets it.
        /// </summary>
        private bool _handled = false;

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

        /// <summary>
        /// Set by callers. PositionAccuracyCalibrationUI reads it to put "*" in the first cell of a
        /// record's result row.
        /// </summary>
        private bool _saved = false;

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

        #region Background fields
        private int _plate = 0;
        private int _row = 0;
        private int _column = 0;

        private double _x = 0.0;
        private double _y = 0.0;
        private double _z = 0.0;
        #endregion
        #region Public properties
        public int Plate
        {
            get
            {
                return _plate;
            }
            set
            {
                // Assigning the same value again does not flag the record. The X, Y and Z setters
                // compare doubles exactly, so 1.0 then 1.0 is no change, but 1.0 then 1.0000001
                // is.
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
        #endregion
        #region Constructors
        /// <summary>
        /// Values passed here are taken as the baseline and do not mark the record as modified.
        /// </summary>
        public AfracoPositionCorrectionValue(int plate, int row, int col, double x, double y, double z)
        {
            _plate = plate;
            _row = row;
            _column = col;
            _x = x;
            _y = y;
            _z = z;
        }
        #endregion
    }
}
