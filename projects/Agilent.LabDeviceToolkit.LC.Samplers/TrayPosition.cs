using System;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>The tray a vial position lies in.</summary>
    public enum TrayPosition
    {
        Undefined,
        Left,
        Right,
        Third
    }

    /// <summary>Thrown when the trays a sampler reports cannot be installed together.</summary>
    [Serializable]
    public class InvalidTrayInformationException : Exception
    {
        public InvalidTrayInformationException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Numbers the vials of a tray of columns x rows: turned by 90 degrees (the usual placement)
    /// the vials count down each column, unturned along each row.
    /// </summary>
    public class TrayPosCalculator
    {
        public enum TrayRotation
        {
            rotate0,
            rotate90
        }

        private readonly int columns;
        private readonly int rows;
        private readonly TrayRotation rotation;

        public TrayPosCalculator(int columns, int rows, TrayRotation rotation)
        {
            this.columns = columns;
            this.rows = rows;
            this.rotation = rotation;
        }

        /// <summary>The vial number (from 1) at a column and row (from 1), -1 outside the tray.</summary>
        public int GetVialNumber(int column, int row)
        {
            if (column < 1 || column > columns || row < 1 || row > rows)
                return -1;
            return rotation == TrayRotation.rotate90 ? (column - 1) * rows + row : (row - 1) * columns + column;
        }
    }
}
