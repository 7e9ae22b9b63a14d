/*
 * Sizes a check box to its word-wrapped text. GetPreferredSize measures the text in the width left
 * beside the check mark and returns that width with a height taken from the text. Text and font
 * changes call it with the current width to resize the control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Check box whose text wraps onto several lines: its height follows the text at its width
    /// (at least MinimumSize.Width).
    /// </summary>
    public class UIMultilineCheckBox : CheckBox
    {
        private const int CheckMarkWidth = 20;

        public UIMultilineCheckBox()
        {
            AutoSize = false;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // A proposed width of 0 or int.MaxValue means no limit and falls back to the current
            // Width; e.g. proposed 0, Width 80, MinimumSize.Width 100 gives 100.
            int width = System.Math.Max(MinimumSize.Width, proposedSize.Width > 0 && proposedSize.Width < int.MaxValue ? proposedSize.Width : Width);
            var text = TextRenderer.MeasureText(Text, Font, new Size(System.Math.Max(1, width - CheckMarkWidth), int.MaxValue), TextFormatFlags.WordBreak);
            return new Size(width, System.Math.Max(text.Height + Padding.Vertical + 4, MinimumSize.Height));
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Size = GetPreferredSize(new Size(Width, 0));
        }

        protected override void OnFontChanged(System.EventArgs e)
        {
            base.OnFontChanged(e);
            Size = GetPreferredSize(new Size(Width, 0));
        }
    }
}
