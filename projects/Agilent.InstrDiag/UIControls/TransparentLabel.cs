/*
 * Draws a label's text, and an optional background image, straight onto a window that has the
 * transparent extended style, so siblings beneath it show through. After the base window procedure
 * handles each WM_PAINT, DrawText measures the text, works out its position from TextAlign and
 * RightToLeft, and draws it through its own Graphics object. Changes to the text, font, alignment,
 * reading direction, size or background image recreate the window handle, which forces a full
 * repaint. OnPaintBackground repaints the overlapped siblings beneath the label into its own
 * background. With AutoEllipsis on, AbbreviateIfRequired shortens the text until it plus "..."
 * fits on one line.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// Label that draws its own text on top of whatever lies beneath it. Every change that alters
    /// the look recreates the handle and the label repaints from scratch.
    /// </summary>
    public class TransparentLabel : UserControl
    {
        #region Private Members
        private const int WM_PAINT = 0x000F;
        private string labelText;
        private ContentAlignment textAlign = ContentAlignment.TopLeft;
        private bool autoEllipsis ;
        #endregion

        #region Public Members
        public TransparentLabel()
        {
            // Double buffering stays off because DrawText paints straight onto the window through
            // CreateGraphics after each WM_PAINT.
            DoubleBuffered = false;
            autoEllipsis = false;
            Resize += (a, b) => { RecreateHandle(); };

            BackgroundImageChanged += (a, b) => { RecreateHandle(); };

        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Localizable(true)]
        public string LblText
        {
            get { return labelText; }
            set
            {
                labelText = value;
                RecreateHandle();
            }
        }

        /// <summary>
        /// Unlike the other appearance properties, changing this does not recreate the handle. The
        /// new value only shows on the next paint.
        /// </summary>
        public bool AutoEllipsis
        {
            get { return autoEllipsis; }
            set { autoEllipsis = value; }
        }

        public override Font Font
        {
            get

            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                RecreateHandle();
            }
        }

        public ContentAlignment TextAlign
        {
            get
            {
                return textAlign;
            }
            set
            {
                textAlign = value;
                RecreateHandle();
            }
        }

        public override RightToLeft RightToLeft
        {
            get { return base.RightToLeft; }
            set
            {
                base.RightToLeft = value;
                RecreateHandle();
            }
        }


        #endregion


        #region Private Methods
        /// <summary>
        /// Adds the Win32 WS_EX_TRANSPARENT extended style, so the window is painted after the
        /// siblings beneath it and their pixels remain visible.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20;

                return cp;
            }
        }

        /// <summary>
        /// The text has to be drawn after base.WndProc. Otherwise the base paint would cover it.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == WM_PAINT)
            {
                DrawText();
            }
        }

        // Where the window system shows nothing through (Mono), the parent's colour and the
        // siblings beneath are painted here, so a new text does not land on the old one.
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (Parent == null)
                return;
            // Walks from the highest child index down to the one just above this label. Higher
            // indices lie further back in the z-order, so the control furthest back is painted
            // first and nearer ones are painted over it.
            for (int i = Parent.Controls.Count - 1; i > Parent.Controls.GetChildIndex(this); i--)
            {
                Control below = Parent.Controls[i];
                if (!below.Visible || !below.Bounds.IntersectsWith(Bounds))
                    continue;
                PaintEventArgs belowArgs = new PaintEventArgs(e.Graphics, new Rectangle(Point.Empty, below.Size));
                // Moves the origin onto the sibling's position relative to the label. Example: a
                // sibling at Left 10 under a label at Left 30 gives an offset of -20. The reset
                // after each sibling keeps the offsets from adding up.
                e.Graphics.TranslateTransform(below.Left - Left, below.Top - Top);
                InvokePaintBackground(below, belowArgs);
                InvokePaint(below, belowArgs);
                e.Graphics.ResetTransform();
            }
        }

        /// <summary>
        /// Draws the text on the control.
        /// </summary>
        private void DrawText()
        {
            // With neither text nor image there is nothing to draw, so the window keeps whatever
            // the base paint left.
            if (string.IsNullOrEmpty(labelText) && (BackgroundImage == null))
            {
                return;
            }

            using (Graphics graphics = CreateGraphics())
            {
                using (SolidBrush brush = new SolidBrush(ForeColor))
                {
                    // Magenta pixels in the bitmap are made transparent. The image is then
                    // stretched to the full control size.
                    if (BackgroundImage != null)
                    {
                        (BackgroundImage as Bitmap).MakeTransparent(Color.Magenta);
                        graphics.DrawImage(BackgroundImage, 0, 0, Width, Height);
                    }

                    string text;

                    if (autoEllipsis)
                    {
                        text = AbbreviateIfRequired(labelText ?? string.Empty);
                    }
                    else
                    {
                        text = labelText;
                    }

                    SizeF textSize = graphics.MeasureString(text, Font);
                    float yPosition = 0;

                    // Top alignments keep y at 0. Middle alignments centre the text vertically:
                    // with Height 20 and a text height of 14, y is 3.
                    switch (textAlign)
                    {
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.MiddleRight:
                            yPosition = (Height - textSize.Height) / 2;
                            break;

                        case ContentAlignment.BottomLeft:
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.BottomRight:
                            yPosition = Height - textSize.Height;
                            break;
                    }

                    float xPosition = -1;

                    // With RightToLeft set to Yes, the left and right alignments swap sides.
                    // Centred text gets x = (Width - text width) / 2, so 100 and 60 give 20.
                    switch (textAlign)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.BottomLeft:
                            if (RightToLeft == RightToLeft.Yes)
                                xPosition = Width - textSize.Width;
                            else
                                xPosition = -1;
                            break;

                        case ContentAlignment.TopCenter:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.BottomCenter:
                            xPosition = (Width - textSize.Width) / 2;
                            break;

                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.BottomRight:
                            if (RightToLeft == RightToLeft.Yes)
                                xPosition = -1;
                            else
                                xPosition = Width - textSize.Width;
                            break;
                    }

                    graphics.DrawString(text, Font, brush, xPosition, yPosition);
                }
            }
        }

        /// <summary>
        /// Shortens the string by replacing the last 2 characters by "..."
        /// if its width is more than label width.
        /// </summary>
        /// <returns>A string which is a small version of 'text'.</returns>
        private string AbbreviateIfRequired(string text)
        {
            // The available width leaves out the horizontal padding. The height is the whole
            // client height.
            Size proposedSize = new Size(ClientSize.Width - Padding.Horizontal, ClientSize.Height);

            int width = TextRenderer.MeasureText(
                text,
                Font,
                proposedSize,
                TextFormatFlags.SingleLine).Width;

            // Text of two characters or fewer is returned as it is, even if it is too wide.
            if (text.Length > 2 && proposedSize.Width < width)
            {
                // Two characters are gone before the first measurement, because the loop removes
                // one more before measuring. Example: "Temperature" is first tried as
                // "Temperatu...".
                string shorterText = text.Remove(text.Length - 1);

                // Each pass drops one more character and measures the shorter text with "..."
                // added. If every character is gone, the loop stops and the result is just "...".
                while (proposedSize.Width < width)
                {
                    shorterText = shorterText.Remove(shorterText.Length - 1);

                    width = TextRenderer.MeasureText(
                        shorterText + "...",
                        Font,
                        proposedSize,
                        TextFormatFlags.SingleLine).Width;

                    if (shorterText.Length == 0)
                    {
                        break;
                    }
                }

                text = shorterText + "...";
            }

            return text;
        }
        #endregion
    }
}
