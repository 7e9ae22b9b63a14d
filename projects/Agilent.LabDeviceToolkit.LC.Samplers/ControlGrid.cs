/*
 * Keeps a map from (column, row) cells to controls and lays the controls out on demand. AddControl
 * and SuppressRedraw both lead to DoArrangeControls. It measures every column and row from the map
 * and the sizing properties, then places each control in its cell, with Offset applying
 * ContentAlignment inside the cell. Invisible heights set through SetInvisibleHeight are read by
 * CellHeight while measuring and stacking.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// A scrollable panel that places its controls in cells of a grid (column, row), separated by
    /// Gap. Cells are ColumnWidth x RowHeight, or as wide and high as their widest and highest
    /// control (ColumnAutoSize, RowAutoSize); CondensedView stacks the visible controls of a
    /// column without gaps for hidden ones. A control's invisible height is the height its cell
    /// keeps while it is hidden.
    /// </summary>
    public class ControlGrid : Panel
    {
        /// <summary>
        /// Keyed by column (X) and row (Y), with at most one control per cell. DoArrangeControls
        /// uses these indices as array positions, so they must be zero or more.
        /// </summary>
        private readonly Dictionary<Point, Control> cells = new Dictionary<Point, Control>();
        private readonly Dictionary<Control, int> invisibleHeights = new Dictionary<Control, int>();
        private bool suppressRedraw;

        public ControlGrid()
        {
            DoubleBuffered = true;
        }

        [DefaultValue(false)]
        public bool AlignColumnWidths { get; set; }

        [DefaultValue(false)]
        public bool AlignRowHeights { get; set; }

        [DefaultValue(false)]
        public bool ColumnAutoSize { get; set; }

        [DefaultValue(false)]
        public bool RowAutoSize { get; set; }

        [DefaultValue(0)]
        public int ColumnWidth { get; set; }

        [DefaultValue(0)]
        public int RowHeight { get; set; }

        [DefaultValue(false)]
        public bool CondensedView { get; set; }

        [DefaultValue(ContentAlignment.TopLeft)]
        public ContentAlignment ContentAlignment { get; set; } = ContentAlignment.TopLeft;

        public Size Gap { get; set; }

        /// <summary>While set, controls are added without arranging; clearing it arranges them.</summary>
        [DefaultValue(false)]
        public bool SuppressRedraw
        {
            get { return suppressRedraw; }
            set
            {
                suppressRedraw = value;
                // A true setting calls SuspendLayout, and a false one calls ResumeLayout and then
                // does a full arrangement, so settings should alternate like those calls.
                if (value)
                    SuspendLayout();
                else
                {
                    ResumeLayout();
                    DoArrangeControls();
                }
            }
        }

        /// <summary>
        /// Counts up to the highest used index, not the number of used columns. A single control at
        /// column 3 gives 4, and columns 0 to 2 are measured as zero wide.
        /// </summary>
        public int ColumnCount { get { return cells.Count == 0 ? 0 : cells.Keys.Max(cell => cell.X) + 1; } }

        public int RowCount { get { return cells.Count == 0 ? 0 : cells.Keys.Max(cell => cell.Y) + 1; } }

        public int ColumnMaxIndex { get { return ColumnCount - 1; } }

        public void AddControl(int column, int row, Control control)
        {
            Point cell = new Point(column, row);
            Control old;
            // A control already in the cell is taken out of Controls before the new one replaces
            // it in the map.
            if (cells.TryGetValue(cell, out old))
                Controls.Remove(old);
            cells[cell] = control;
            Controls.Add(control);
            if (!suppressRedraw)
                DoArrangeControls();
        }

        public Control GetControl(int column, int row)
        {
            Control control;
            return cells.TryGetValue(new Point(column, row), out control) ? control : null;
        }

        public IEnumerable<Control> GetAllControls()
        {
            // Returns a list copy in row-major order: all of row 0 from left to right, then row 1,
            // and so on.
            return cells.OrderBy(cell => cell.Key.Y).ThenBy(cell => cell.Key.X).Select(cell => cell.Value).ToList();
        }

        public IEnumerable<Control> GetControlsByRow(int row)
        {
            return cells.Where(cell => cell.Key.Y == row).OrderBy(cell => cell.Key.X).Select(cell => cell.Value).ToList();
        }

        public void SetInvisibleHeight(Control control, int height)
        {
            invisibleHeights[control] = height;
        }

        public void Clear()
        {
            // Controls leave the panel and are disposed. The grid is not rearranged afterwards.
            foreach (Control control in cells.Values)
            {
                Controls.Remove(control);
                control.Dispose();
            }
            cells.Clear();
            invisibleHeights.Clear();
        }

        private int CellHeight(Control control)
        {
            int hidden;
            // A hidden control with no registered invisible height still counts with its own
            // Height.
            if (!control.Visible && invisibleHeights.TryGetValue(control, out hidden))
                return hidden;
            return control.Height;
        }

        /// <summary>Places every control in its cell.</summary>
        public void DoArrangeControls()
        {
            int columns = ColumnCount;
            int rows = RowCount;
            int[] widths = new int[columns];
            int[] heights = new int[rows];
            foreach (var cell in cells)
            {
                // Without ColumnAutoSize every column is ColumnWidth wide, whatever its controls
                // measure. Row heights fall back to cell heights when RowHeight is 0.
                widths[cell.Key.X] = Math.Max(widths[cell.Key.X], ColumnAutoSize ? cell.Value.Width : ColumnWidth);
                heights[cell.Key.Y] = Math.Max(heights[cell.Key.Y], RowAutoSize || RowHeight == 0 ? CellHeight(cell.Value) : RowHeight);
            }
            if (AlignColumnWidths && columns > 0)
                widths = Enumerable.Repeat(widths.Max(), columns).ToArray();
            // Not applied in CondensedView, where each column stacks its controls by their own
            // heights.
            if (AlignRowHeights && rows > 0 && !CondensedView)
                heights = Enumerable.Repeat(heights.Max(), rows).ToArray();

            // AutoScrollPosition is zero or negative once scrolled, so adding it shifts the grid
            // up and left with the scroll.
            Point origin = new Point(Padding.Left + AutoScrollPosition.X, Padding.Top + AutoScrollPosition.Y);
            for (int column = 0; column < columns; column++)
            {
                // Example: with widths 100 and 80 and Gap.Width 10, column 1 starts 100 + 10 = 110
                // past the origin.
                int x = origin.X + widths.Take(column).Sum() + column * Gap.Width;
                int y = origin.Y;
                for (int row = 0; row < rows; row++)
                {
                    Control control = GetControl(column, row);
                    if (control != null)
                    {
                        control.Location = new Point(x + Offset(widths[column] - control.Width, true), y + Offset(heights[row] - control.Height, false));
                        // Example with Gap.Height 5: row 0 holds a control 20 high, row 1 is
                        // empty, and row 2 holds a control 30 high. Condensed, the second control
                        // lands at y 25. Otherwise it also skips row 1's height plus another 5.
                        y += (CondensedView ? CellHeight(control) : heights[row]) + Gap.Height;
                    }
                    else if (!CondensedView)
                    {
                        y += heights[row] + Gap.Height;
                    }
                }
            }
            if (!suppressRedraw)
                Invalidate();
        }

        /// <summary>
        /// Splits a cell's spare room by the name of ContentAlignment: Center or Middle gets half,
        /// Right or Bottom gets all, anything else none. Example: space 20 with MiddleRight gives
        /// 20 across and 10 down. A control larger than its cell gets 0.
        /// </summary>
        private int Offset(int space, bool horizontal)
        {
            if (space <= 0)
                return 0;
            string alignment = ContentAlignment.ToString();
            if (horizontal)
                return alignment.EndsWith("Center", StringComparison.Ordinal) ? space / 2 : alignment.EndsWith("Right", StringComparison.Ordinal) ? space : 0;
            return alignment.StartsWith("Middle", StringComparison.Ordinal) ? space / 2 : alignment.StartsWith("Bottom", StringComparison.Ordinal) ? space : 0;
        }
    }
}
