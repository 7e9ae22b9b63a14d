using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Class for combo box items to transport the correction value.
    /// </summary>
    internal class PositionComboBoxItem
    {
        /// <summary>
        /// Backing field for text
        /// </summary>
        private string _text;
        /// <summary>
        /// Backing field for correction value
        /// </summary>
        private AfracoPositionCorrectionValue _correctionValue;
        /// <summary>
        /// Backing field for correction values
        /// </summary>
        private Dictionary<int, AfracoPositionCorrectionValue> _correctionValues;
        /// <summary>
        /// Backing field for the default row
        /// </summary>
        private int _defaultRow;
        /// <summary>
        /// Backing field for the default column
        /// </summary>
        private int _defaultColumn;
        /// <summary>
        /// Property to access the correction values
        /// </summary>
        public Dictionary<int,AfracoPositionCorrectionValue> CorrectionValues
        {
            // Returns the live dictionary, so callers can change the stored values directly.
            get { return _correctionValues; }
        }
        /// <summary>
        /// Property to access the text
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        /// <summary>
        /// Property to access the default row
        /// </summary>
        public int DefaultRow
        {
            get { return _defaultRow; }
            set { _defaultRow = value; }
        }
        /// <summary>
        /// Property to access the default column
        /// </summary>
        public int DefaultColumn
        {
            get { return _defaultColumn; }
            set { _defaultColumn = value; }
        }

        /// <summary>
        /// Constructor with text and initial correction value.
        /// </summary>
        public PositionComboBoxItem(string text, AfracoPositionCorrectionValue correctionValue)
        {
            _text = text;
            _correctionValues = new Dictionary<int,AfracoPositionCorrectionValue>();
            if (correctionValue != null)
            {
                _correctionValues.Add(correctionValue.Plate, correctionValue);
                // The default row and column come only from the constructor's value; later added
                // values never change them.
                _defaultRow = correctionValue.Row;
                _defaultColumn = correctionValue.Column;
            }
            else
            {
                // With no initial value the dictionary stays empty and the defaults are zero.
                _defaultRow = 0;
                _defaultColumn = 0;
            }

            // The first value is also kept in a field, and AddCorrectionValue never changes that
            // field, so it stays the constructor's value even when a later value for the same
            // plate replaces it in the dictionary.
            _correctionValue = correctionValue;
        }
        /// <summary>
        /// Add a correction value for a plate
        /// </summary>
        public void AddCorrectionValue(AfracoPositionCorrectionValue value)
        {
            // A null value is ignored without an error.
            if (value != null)
            {
                // A value for a plate that already has an entry replaces it rather than throwing,
                // so the last value added per plate wins.
                if (_correctionValues.ContainsKey(value.Plate))
                {
                    _correctionValues[value.Plate] = value;
                }
                else
                {
                    _correctionValues.Add(value.Plate, value);
                }
            }
        }

        /// <summary>
        /// Overridden virtual Method
        /// </summary>
        public override string ToString()
        {
            // The combo box shows this text as the item's label.
            return (_text);
        }
    }
}
