using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// A framed label at an arm adjustment screw: the washers to put under it (count and name of
    /// each), the NoWashersText when none are needed, or a measured value.
    /// </summary>
    public class WashersUI : Label
    {
        private int borderWidth = 1;
        private Color borderColor = Color.White;

        public WashersUI()
        {
            AutoSize = true;
            Padding = new Padding(3);
        }

        public string NoWashersText { get; set; } = " --- ";

        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        /// <summary>Shows the washers; only the washer types needed (count above 0) are listed.</summary>
        public void ShowWashers(Washers washers)
        {
            string text = washers == null ? string.Empty
                : string.Join("\n", washers.Where(washer => washer.Count > 0).Select(washer => string.Format(CultureInfo.CurrentCulture, "{0} x {1}", washer.Count, washer.Name)));
            Text = string.IsNullOrEmpty(text) ? NoWashersText : text;
        }

        /// <summary>Shows a value in mm.</summary>
        public void ShowValue(double value)
        {
            Text = string.Format(CultureInfo.CurrentCulture, "{0:0.00} mm", value);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (borderWidth > 0)
                using (Pen pen = new Pen(borderColor, borderWidth))
                    e.Graphics.DrawRectangle(pen, borderWidth / 2, borderWidth / 2, Width - borderWidth, Height - borderWidth);
        }
    }
}
