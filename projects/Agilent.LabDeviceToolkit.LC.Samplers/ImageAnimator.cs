using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// An animated directional loading bar. This loading animation uses an ImageAnimator to split a section of an image and move it across the screen.
    /// The loading control can use custom images - which are transparent png images. However, be warned by setting the ScaleFactor after setting the
    /// Image there may be unexpected changes the image due to images being RGB images and those RGB images not being 24bppRgb.
    /// </summary>
    public class ImageAnimator : Control
    {
        // Class private variables.
        int counter;
        int imageSectionWidth;
        Timer updateTimer;
        Image image;
        Color backColor;
        Point offest;

        /// <summary>
        /// Creates an imageAnimator object that splits a section of an image and moves it across the screen.
        /// </summary>
        public ImageAnimator()
        {
            // Initialsie class, counter and image section width to 0 and 96 respectivley
            counter = 0;
            imageSectionWidth = 96;
            image = Images.loader;
            offest = new Point(0, 0);
            ScaleFactor = 1.0M;

            // Set the width and height of the control to the image section and image width.
            this.Width = imageSectionWidth;
            this.Height = image.Height;

            // Set the backround colour to transparent.
            backColor = Color.Transparent;

            // Create a timer which updates the image section.
            updateTimer = new Timer();
            // One section step every 150 ms, so five sections give a full cycle of 750 ms.
            updateTimer.Interval = 150;
            updateTimer.Tick += new EventHandler(UpdateImage);
            updateTimer.Start();
        }

        /// <summary>
        /// Gets or sets a boolean that determines if the image animator is active.
        /// </summary>
        public bool Active
        {
            get
            {
                return this.updateTimer.Enabled;
            }

            set
            {
                this.updateTimer.Enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a speed of the animation in miliseconds.
        /// </summary>
        public int AnimationSpeed
        {
            get
            {
                return this.updateTimer.Interval;
            }

            set
            {
                // A Windows Forms Timer rejects intervals below 1 ms with an
                // ArgumentOutOfRangeException.
                this.updateTimer.Interval = value;
            }
        }

        /// <summary>
        /// Gets or sets the backround image for the image animator.
        /// </summary>
        public Image Image
        {
            get
            {
                return this.image;
            }

            set
            {
                // With a null image only the background is drawn and counter stops advancing.
                this.image = value;
            }
        }

        /// <summary>
        /// Gets or sets the image section width.
        /// </summary>
        public int ImageSectionWidth
        {
            get
            {
                return this.imageSectionWidth;
            }

            set
            {
                // Takes effect on the next tick. The scaled width is used as a divisor, so it must
                // stay at least 1 pixel.
                this.imageSectionWidth = value;
            }
        }

        /// <summary>
        /// Overrides the back colour of the control which reduces the flickering of the control.
        /// </summary>
        public new Color BackColor
        {
            get
            {
                return this.backColor;
            }

            set
            {
                // Flickering occurs when the backround colour is the same as the current colour.
                if (this.backColor == value)
                {
                    return;
                }

                // Set the backround colour and ensure the the image animator is inactive.
                this.backColor = value;
                // The previous Active state is saved so that the redraw leaves the animation
                // running or stopped as it was.
                bool active = this.Active;
                this.Active = false;

                // Draw the current image section.
                this.counter--;
                this.ShowNextImageSection();

                // Restore the image animator to its pre backround colour setting.
                this.Active = active;
            }
        }

        /// <summary>
        /// Gets or sets the scale factor on the image, a scale factor of 1 represents normal size.
        /// </summary>
        public decimal ScaleFactor { get; set; }

        /// <summary>
        /// Gets or sets the offset position of the control.
        /// </summary>
        public Point Offset
        {
            get
            {
                return this.offest; 
            }

            set
            {
                this.offest = value;
            }
        }

        /// <summary>
        /// Shows the next image in the sequence.
        /// </summary>
        public void ShowNextImageSection()
        {
            // Refreshing a disposed control will cause errors - return if this occurs.
            if (!this.IsHandleCreated || this.IsDisposed)
            {
                return;
            }

            // Create a graphics object from the current control handle.
            using (Graphics graphics = Graphics.FromHwnd(this.Handle))
            using (Bitmap nextSection = this.GetNextPictureSection())
            {
                // Using the graphics object draw an image to the control
                graphics.DrawImage(nextSection, 0, 0, this.Width, this.Height);
            }
        }

        /// <summary>
        /// Handles the dispose eventhandler, this is important to ensure that all events are unhooked and the timer is stopped.
        /// </summary>
        /// <param name="disposing">If true the user has called dispose, false otherwise.</param>
        protected override void Dispose(bool disposing)
        {
            // If user has called dispose unhook events and stop timer.
            if (disposing)
            {
                // A new delegate instance still removes the handler, because delegates compare
                // equal by target and method.
                this.updateTimer.Tick -= new EventHandler(UpdateImage);
                this.updateTimer.Stop();
            }

            base.Dispose(disposing);
        }

        private Bitmap GetNextPictureSection()
        {
            // Create a new bitmap - will be the output image.
            Bitmap b = new Bitmap(this.Width, this.Height);

            // Create a graphics object from the empty bitmap for writing.
            using (Graphics gx = Graphics.FromImage(b))
            {
                // If the backround colour is not transparent then set the following colour of the animation to the backround colour.
                if (this.BackColor != Color.Transparent)
                {
                    gx.Clear(this.backColor);
                }
                else 
                {
                    // The colour of the backround is transparent. Therefore, get the colour of the control behind the image animator.
                    if (this.Parent != null)
                    {

                        // Draw the parent control to an image.
                        Bitmap bp = new Bitmap(Parent.Width, Parent.Height);
                        Parent.DrawToBitmap(bp, new Rectangle(0, 0, this.Parent.Width, this.Parent.Height));

                        // Draw portion of image covered by the image animator control to the new bitmap.
                        gx.DrawImage(bp, new Rectangle(0, 0, this.Width, this.Height),
                            new Rectangle(this.Location, this.Size),
                            GraphicsUnit.Pixel);
                        bp.Dispose();
                    }
                }
                
                if (image != null)
                {
                    // Stretch the background image.
                    Bitmap image = new Bitmap(this.image, (int)(ScaleFactor * this.image.Width), (int)(ScaleFactor * this.image.Height));

                    // Increment counter - this causes the image to move across the screen.
                    counter++;

                    // This code ensures that the counter does not value does not overload and produce an error.
                    if (counter == int.MaxValue)
                    {
                        counter = 0;
                    }

                    // Work out the size of the image section
                    int sectionWidth = (int)(ScaleFactor * imageSectionWidth);

                    // Work out the ammount of moves an image is allocated.
                    int moves = image.Width / sectionWidth;

                    // Work out the rectangle representing the area of the image to draw.
                    int imgWidth = image.Width;
                    int imgHeight = image.Height;

                    // P and Q represents the offest of the control in relation to the parent control.
                    int p = this.offest.X + (this.Width / 2 - sectionWidth / 2);
                    int q = this.offest.Y + (this.Height / 2 - imgHeight / 2);

                    // The image moves the ammount given by the counter variable.
                    Rectangle section = new Rectangle(new Point(sectionWidth * (counter % moves), 0), new Size(sectionWidth, imgHeight));

                    // Draw the image section onto the bitmap.
                    Point to = new Point((int)p, (int)q);
                    gx.DrawImage(image, new Rectangle(to.X, to.Y, sectionWidth, imgHeight), section, GraphicsUnit.Pixel);
                    image.Dispose();
                }
            }

            // Return created bitmap.
            return b;
        }

        private void UpdateImage(object sender, EventArgs e)
        {
            // This event is called whenever the timer elapses. Show the next image section.
            ShowNextImageSection();
        }
    }
}
