/*
 * Declares two plain enums whose members are numbered from 0 in declaration order, so reordering
 * them changes their numeric values.
 */
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public enum Direction
    {
        Left,
        Bottom,
        Right,
        Top
    }

    public enum DataGridViewProgressCellLayout
    {
        TextLeft,
        TextRight,
        TextCentered,
        NoText,
        NoProgressBar
    }
}
