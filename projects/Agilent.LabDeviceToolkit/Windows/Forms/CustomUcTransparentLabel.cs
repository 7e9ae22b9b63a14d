/*
 * Renders a text string over whatever its parent paints behind it. The control has no fill of its
 * own, and OnPaint only renders LblText in the current Font and ForeColor, placed by TextAlign.
 * Setting LblText or TextAlign repaints it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Label without a background of its own: it draws only LblText, so the gradient of the
    /// header panel behind it shows through.
    /// </summary>
    public class CustomUcTransparentLabel : Control
    {
        private string mLblText = string.Empty;
        private ContentAlignment mTextAlign = ContentAlignment.MiddleLeft;

        public CustomUcTransparentLabel()
        {
            // UserPaint routes all drawing through OnPaint. SupportsTransparentBackColor must be
            // set before BackColor may be Transparent, or the next assignment throws. Double
            // buffering avoids flicker.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
        }

        public string LblText
        {
            get { return mLblText; }
            set
            {
                mLblText = value;
                Invalidate();
            }
        }

        public ContentAlignment TextAlign
        {
            get { return mTextAlign; }
            set
            {
                mTextAlign = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            VisualStyles.StandardTextRenderer.Instance.Render(ClientRectangle, mLblText, Font, ForeColor, mTextAlign, e.Graphics);
        }
    }
}
