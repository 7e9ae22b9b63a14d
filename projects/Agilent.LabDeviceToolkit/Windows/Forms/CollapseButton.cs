/*
 * A flat, borderless button that sizes itself to its background image, shades gray on hover and
 * press, and shows a hand cursor while the mouse is over it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public class CollapseButton : Button
    {

        #region " Class Accessors "

        public CollapseButton()
        {
            // Centered layout together with the resize in the BackgroundImage setter keeps the
            // image exactly filling the button.
            this.BackgroundImageLayout = ImageLayout.Center;
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.MouseOverBackColor = Color.FromArgb(50, Color.Gray);
            this.FlatAppearance.MouseDownBackColor = Color.FromArgb(50, Color.Gray);
        }

        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
                // Sizes the button to the image; a null image only clears it.
                if (value != null)
                {
                    this.Height = value.Height;
                    this.Width = value.Width;
                }
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.Cursor = Cursors.Hand;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Restores the default cursor, not any cursor set before the mouse entered.
            this.Cursor = Cursors.Default;
        }

        #endregion

    }

    
}
