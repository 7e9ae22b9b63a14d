using System;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Arm Position of a Wellplate Sampler
    /// </summary>
    public class ArmPosition
    {
        /// <summary>
        /// -1 in any field means that part was missing from the APOS? reply, or that the reply was
        /// empty.
        /// </summary>
        private string _aposCommandReturnValue = "";
        private int _tray = -1;
        private int _unit = -1;
        private int _row = -1;
        private int _column = -1;

        /// <summary>
        /// Create an object of an arm position of a Wellplate Sampler
        /// </summary>
        /// <param name="aposCommandReturnValue">The result string of an executed APOS? command.</param>
        public ArmPosition(string aposCommandReturnValue)
        {
            // The raw reply is kept as given; all parsing happens once, here in the constructor.
            _aposCommandReturnValue = aposCommandReturnValue;
            SplitAPOSCommandReturnValue(aposCommandReturnValue, out _tray, out _unit, out _row, out _column);
        }

        #region Private methods

        /// <summary>
        /// Parses "tray,unit,row,column", for example "2,1,3,4", reading fields left to right. Any
        /// trailing fields that are absent stay -1.
        /// </summary>
        private void SplitAPOSCommandReturnValue(string aposCommandReturnValue, out int tray, out int unit, out int row, out int column)
        {
            tray = -1;
            unit = -1;
            row = -1;
            column = -1;
            // A null or empty reply leaves all four values at -1.
            if (String.IsNullOrEmpty(aposCommandReturnValue))
                return;

            String[] strVal = aposCommandReturnValue.Split(',');
            // A non-numeric field throws a FormatException out of the constructor.
            tray = Convert.ToInt32(strVal[0], CultureInfo.InvariantCulture);
            if (strVal.Length > 1)
            {
                unit = Convert.ToInt32(strVal[1], CultureInfo.InvariantCulture);
            }

            if (strVal.Length > 2)
            {
                row = Convert.ToInt32(strVal[2], CultureInfo.InvariantCulture);
            }
            if (strVal.Length > 3)
            {
                column = Convert.ToInt32(strVal[3], CultureInfo.InvariantCulture);
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The number of the current tray
        /// </summary>
        public int Tray { get { return _tray; } }
        /// <summary>
        /// The number of the current unit
        /// </summary>
        public int Unit { get { return _unit; } }
        /// <summary>
        /// The number of the current row within the tray
        /// </summary>
        public int Row { get { return _row; } }
        /// <summary>
        /// The number of the current column within the tray
        /// </summary>
        public int Column { get { return _column; } }

        /// <summary>
        /// Calculates the vial position based on the queried APOS values.
        /// </summary>
        /// Description see G1313-90048 (GC Programming Guide) appendix F
        /// Calculation: 100 * (tray -1) + 10 * (column -1) + row
        public int VialPosition
        {
            get
            {
                // If any of the four values is negative, -1 is returned. With all four
                // present and positive, the position is computed.
                if (_tray < 0 || _unit < 0 || _row < 0 || _column < 0)
                    return -1;

                // Example: tray 2, column 4, row 3 gives 100*1 + 10*3 + 3 = 133. The unit value
                // does not enter the result.
                return 100 * (_tray - 1) + 10 * (_column - 1) + _row;
            }
        }

        /// <summary>
        /// Calculates the vial position based on the queried APOS values returned as string.
        /// </summary>
        /// Description see G1313-90048 (GC Programming Guide) appendix F
        /// Calculation: 100 * (tray -1) + 10 * (column -1) + row
        public string VialPositionString
        {
            get
            {
                int vialPosition = this.VialPosition;
                // -1 from VialPosition becomes an empty string, so callers never see "-1".
                if (vialPosition == -1)
                    return "";

                return Convert.ToString(vialPosition, CultureInfo.InvariantCulture);
            }
        }
        #endregion

    }
}
