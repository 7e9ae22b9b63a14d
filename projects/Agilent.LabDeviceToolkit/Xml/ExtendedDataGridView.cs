using System;
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Xml
{
    /// <summary>
    /// Provides enhanced DataGridView capabilities
    /// </summary>
    public class ExtendedDataGridView : DataGridView
    {
        int mMousedOverColumnIndex;
        int mMousedOverRowIndex;
        static bool USE_OPENLAB_STYLE;

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }


        public ExtendedDataGridView()
        {
            this.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            this.GridColor = Color.FromArgb(171, 177, 195);

            this.BackgroundColor = Color.FromArgb(240, 242, 247);
            // Visual styles must be off, or the header BackColor and ForeColor set below are
            // ignored.
            this.EnableHeadersVisualStyles = false;
            this.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            this.ColumnHeadersHeight = 20;
            // A pixel unit keeps the 12-pixel bold text within the 20-pixel header height.
            this.ColumnHeadersDefaultCellStyle.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            this.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(73, 82, 104);

            this.BorderStyle = BorderStyle.None;
            this.RowHeadersVisible = false;
            this.AllowUserToAddRows = false;

            this.ReadOnly = true;
            this.DefaultCellStyle.BackColor = Color.White;
            this.DefaultCellStyle.SelectionBackColor = Color.FromArgb(0, 153, 255);
            this.AllowUserToResizeRows = false;

            // AllCells sizes each column to fit the header and every row, so columns change width
            // when the data changes.
            this.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
        }

        // "DataGridView.DefaultCellStyle" is an inheritable and localizable property.
        // Do not hardcode its value in the designer.  Place the code in the form's
        // constructor or InitializeComponents method so that it could be easily
        // maintained at a single position.
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            // Every cell is forced to white on each format pass, which overrides any per-cell back
            // colour; SelectionBackColor still applies to selected cells.
            e.CellStyle.BackColor = Color.White;
            base.OnCellFormatting(e);
        }


        // Removes the MouseOverCell when the mouse leaves a DataGridView
        // Exceptions are swallowed because invalidating a cell can throw
        // NullReferenceException or ObjectDisposedException while the grid is being torn down.
        protected override void OnMouseLeave(EventArgs e)
        {
            try
            {
                // Clearing the column means no cell matches the mouse-over test, so the next
                // header repaint uses normal colours.
                mMousedOverColumnIndex = -1;
                this.InvalidateCell(mMousedOverColumnIndex, mMousedOverRowIndex);
            }
            catch (Exception)
            {
            }
            base.OnMouseLeave(e);
        }

        protected override void OnCellMouseLeave(DataGridViewCellEventArgs e)
        {
            try
            {
                // Repaints the cell being left so it drops the mouse-over colours.
                this.InvalidateCell(e.ColumnIndex, e.RowIndex);
            }
            catch (Exception)
            {
            }
            base.OnCellMouseLeave(e);
        }

        // Sets the MouseOverCell when the mouse enters a DataGridViewCell
        protected override void OnCellMouseEnter(DataGridViewCellEventArgs e)
        {
            this.mMousedOverColumnIndex = e.ColumnIndex;
            this.mMousedOverRowIndex = e.RowIndex;
            base.OnCellMouseEnter(e);
            // The indices are stored before invalidating so the repaint sees the new hover target.
            this.InvalidateCell(e.ColumnIndex, e.RowIndex);
        }

        // Applies a gradient to the background of all column headers
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            #region if for header row

            // A row index of -1 is the column header row, so only headers get custom painting and
            // data cells keep the default painting.
            if (e.RowIndex == -1)
            {
                if (USE_OPENLAB_STYLE)
                {
                    Brush brush = new SolidBrush(Color.FromArgb(73, 82, 104));

                    e.Graphics.FillRectangle(brush, e.CellBounds); // OpenLab style
                    brush.Dispose();
                }
                else // gradient style
                {
                    Color selectedBrush1, selectedBrush2, selectedBrush3, selectedBrush4; // for named clarity

                    // This tests the Selected flag, so other state flags alongside it do not
                    // matter.
                    if ((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
                    {
                        // Selected colors
                        selectedBrush1 = Color.FromArgb(144, 210, 255); // light blue
                        selectedBrush2 = Color.FromArgb(0, 153, 255); // middle blue
                        selectedBrush3 = Color.FromArgb(10, 126, 232); // middle bottom
                        selectedBrush4 = Color.FromArgb(7, 67, 155); // bottom blue
                    }
                    else if (e.RowIndex == mMousedOverRowIndex && e.ColumnIndex == mMousedOverColumnIndex)
                    {
                        // Mouseover colors
                        selectedBrush1 = Color.FromArgb(144, 210, 255); // light blue
                        selectedBrush2 = Color.FromArgb(73, 82, 104); // darker gray
                        selectedBrush3 = Color.FromArgb(41, 51, 71); // Middle dark gray
                        selectedBrush4 = Color.FromArgb(8, 27, 47);  // dark gray
                    }
                    else
                    {
                        // Normal colors
                        selectedBrush1 = Color.FromArgb(113, 119, 140); // light gray
                        selectedBrush2 = Color.FromArgb(82, 89, 112); // middle gray
                        selectedBrush3 = Color.FromArgb(47, 59, 75); // Middle middle dark gray
                        selectedBrush4 = Color.FromArgb(15, 34, 51);  // dark gray
                    }

                    // Gradient
                    System.Drawing.Drawing2D.LinearGradientBrush gradientBrush =
                        new System.Drawing.Drawing2D.LinearGradientBrush(
                        e.CellBounds, Color.Red, Color.Blue, 90f, true);

                    System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();

                    // The repeated 0.5 position puts a hard edge at mid-height, so the top half
                    // fades from the first colour to the second and the bottom half from the third
                    // to the fourth.
                    blend.Positions = new float[4] { 0.0f, 0.5f, 0.5f, 1.0f };
                    blend.Colors = new Color[4] { selectedBrush1, selectedBrush2, selectedBrush3, selectedBrush4 };

                    gradientBrush.InterpolationColors = blend;

                    e.Graphics.FillRectangle(gradientBrush, e.CellBounds);
                    gradientBrush.Dispose();
                }

                // Draw text on cells
                e.PaintContent(e.ClipBounds);

                // Unless this is set to true, the default cell painting gets used. 
                e.Handled = true;
            }
            #endregion

            base.OnCellPainting(e);
        }

        private Color enlighten(Color c)
        {
            // Each channel gains a fifth of itself using integer division, capped at 255; for
            // example 100 becomes 120 and 230 becomes 255 instead of 276.
            int r = Math.Min(c.R + c.R / 5, 255);
            int g = Math.Min(c.G + c.G / 5, 255);
            int b = Math.Min(c.B + c.B / 5, 255);

            return Color.FromArgb(r, g, b);
        }
        #endregion
    }
}
