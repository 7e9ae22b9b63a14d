/*
 * Describes a vessel location by floor, room, unit, row and column. Row and column can also be
 * read or set as a letter-number string, and all five parts can be written out as comma-separated
 * integers for commands.
 */
using System;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.Houdini
{
    /// <summary>
    /// Determines veseral position of the vessel
    /// </summary>
    public class VeselPosition
    {
        public int Floor { get; set; }
        public Room Room { get; set; }
        public int Unit { get; set; } = 1;
        public int Row { get; set; } = 1;
        public int Column { get; set; } = 1;

        public string Pos
        {
            // Row 3 and Column 12 give "C12". The setter lowercases, so "c12" or "C12" both
            // restore Row 3 and Column 12.
            get { return Convert.ToChar(65 + Row - 1) + Column.ToString(); }
            set {
                var rowChar = value.ToLowerInvariant();
                Row = rowChar.First() - 'a' + 1;
                Column = int.Parse(value.Substring(1));
            }
        }

        internal string ToFivePartCommand()
        {
            return string.Join(",",
                new[] { Floor.ToString(), ((int)Room).ToString(), Unit.ToString(), Row.ToString(), Column.ToString() });
        }
    }
}
