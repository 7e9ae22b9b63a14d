using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{ 
    /// <summary>
    /// Holds a sampler arm position reported by the instrument, and derives a vial number from its
    /// tray, unit, row and column.
    /// </summary>
    public class SamplerArmPosition
    {
        private string _aposCommandReturnValue = "";

        //vial position (1-100)
        private int _tray = -1; //100 vials: T1 or T2, etc.
        private int _unit = -1; //tray unit 1 (vials 1-10), tray unit 2 (vials 11-20), ...
        private int _row = -1; //row position of vial (1-10 vials), ... for 100 vials in two ROWS of 5 Vials
        private int _column = -1; //column position of vial (e.g. PL diode lamp vials), ...

        public SamplerArmPosition(string aposCommandReturnValue)
        {
            _aposCommandReturnValue = aposCommandReturnValue;
            SplitAPOSCommandReturnValue(aposCommandReturnValue, out _tray, out _unit, out _row, out _column);
        }

        /// <summary>
        /// Missing fields stay -1. A null or empty reply leaves all four at -1. A non-numeric field
        /// throws a FormatException, and an empty field between commas does the same.
        /// </summary>
        private void SplitAPOSCommandReturnValue(string aposCommandReturnValue,
            out int tray, out int unit, out int row, out int column)
        {
            tray = -1;
            unit = -1;
            row = -1;
            column = -1;

            if (string.IsNullOrEmpty(aposCommandReturnValue))
            {
                return;
            }

            string[] split_result = aposCommandReturnValue.Split(',');
            tray = Convert.ToInt32(split_result[0], System.Globalization.CultureInfo.InvariantCulture);
            if (split_result.Length > 1)
                unit = Convert.ToInt32(split_result[1], System.Globalization.CultureInfo.InvariantCulture);
            if (split_result.Length > 2)
                row = Convert.ToInt32(split_result[2], System.Globalization.CultureInfo.InvariantCulture);
            if (split_result.Length > 3)
                column = Convert.ToInt32(split_result[3], System.Globalization.CultureInfo.InvariantCulture);
        }

        
        public int Tray { get { return _tray; } }

        public int Unit { get { return _unit; } }

        public int Row { get { return _row; } }

        public int Column { get { return _column; } }

        public int VialPosition
        {
            get
            {
                // A vial number only exists when all four parts are known. A reply that is empty
                // or lacks fields leaves some parts at -1.
                if (_tray < 0 || _unit < 0 || _row < 0 || _column < 0)
                {
                    return -1;
                }
                // Ten rows per column and 100 vials per tray. For example, tray 2, column 3, row 4
                // gives 100*1 + 10*2 + 4 = 124.
                return 100 * (_tray - 1) + 10 * (_column - 1) + _row;
            }
        }

        public string VialPositionString
        {
            get
            {
                // -1 maps to an empty string, so callers can test for an unknown position with
                // string.IsNullOrEmpty.
                if (VialPosition == -1)
                {
                    return "";
                }
                return Convert.ToString(VialPosition, System.Globalization.CultureInfo.InvariantCulture);
            }
        }


        
    }
}
