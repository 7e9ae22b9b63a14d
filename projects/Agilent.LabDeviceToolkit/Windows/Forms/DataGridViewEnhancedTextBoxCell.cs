using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Text box cell that can show the system error icon instead of the grid's own icon for a
    /// cell with an error text.
    /// </summary>
    public class DataGridViewEnhancedTextBoxCell : DataGridViewTextBoxCell
    {
        public bool UseSystemErrorIcon { get; set; }

        public override object Clone()
        {
            var clone = (DataGridViewEnhancedTextBoxCell)base.Clone();
            clone.UseSystemErrorIcon = UseSystemErrorIcon;
            return clone;
        }

        protected override void PaintErrorIcon(Graphics graphics, Rectangle clipBounds, Rectangle cellValueBounds, string errorText)
        {
            if (!UseSystemErrorIcon || string.IsNullOrEmpty(errorText))
            {
                base.PaintErrorIcon(graphics, clipBounds, cellValueBounds, errorText);
                return;
            }
            int size = System.Math.Min(16, cellValueBounds.Height);
            var bounds = new Rectangle(cellValueBounds.Right - size - 2, cellValueBounds.Y + (cellValueBounds.Height - size) / 2, size, size);
            graphics.DrawIcon(SystemIcons.Error, bounds);
        }
    }
}
