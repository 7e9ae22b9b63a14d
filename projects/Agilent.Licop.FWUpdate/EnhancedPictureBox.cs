using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Threading.Tasks;
using Agilent.InstrDiag.NetServices;

namespace Agilent.Licop.FWUpdate
{
    public class EnhancedPictureBox : PictureBox
    {

        #region Fields (20) 

        private int opacity;
        private int pulseOpacityMin;
        private int pulseOpacityMax;
        private int pulseSpeed;
        private int pulseStep;
        private bool pulsing;
        private int pulseGeneration;
        private bool greyScale;

        private Image image;
        private Bitmap bitmap;
        private object imageLock;

        private int numberOfSections;
        private int sectionWidth;
        private int currentSection;
        private int sectionOffset;
        private bool isRepaintPending;

        private System.ComponentModel.IContainer components = null;

        #endregion Fields 

        #region Constructors (1) 

        public EnhancedPictureBox()
        {
            this.InitializeComponent();
            image = null;
            bitmap = null;
            imageLock = new object();
            pulseOpacityMin = 32;
            pulseOpacityMax = 255;
            pulseSpeed = 50;
            pulseStep = 15;
            Opacity = 255;

            numberOfSections = 0;
            currentSection = 0;
            sectionWidth = 0;
            sectionOffset = -1;
            isRepaintPending = false;
        }

        #endregion Constructors 

        #region Properties (15) 

        /// <summary>
        /// The image's opacity (0=invisible, 255=completely opaque).
        /// </summary>
        public int Opacity
        {
            get { return opacity; }
            set
            {
                // The value is clamped to 0..255, the range Color.FromArgb accepts for alpha.
                opacity = Math.Max(value, 0);
                opacity = Math.Min(opacity, 255);
                SetImageOpacity(opacity);
            }
        }

        /// <summary>
        /// Determines whether to show the picture grayscale.
        /// </summary>
        public bool GreyScale
        {
            get { return greyScale; }
            set
            {
                if (greyScale == value)
                    return;
                greyScale = value;
                // While pulsing, base.Image isn't shown. The new greyscale setting only reaches
                // the strip the next time CreateBitmap runs.
                if (!pulsing)
                    SetImageOpacity(opacity);
            }
        }

        /// <summary>
        /// Determines whether the image is pulsing.
        /// </summary>
        public bool Pulsing
        {
            get { return pulsing; }
            set
            {
                if (value == pulsing)
                    return;

                pulsing = value;
                if (pulsing)
                {
                    // this is the only way to make the asynchronous pulsing happen effectively
                    int generation = ++pulseGeneration;
                            Task.Run(() => DoPulse(generation));
                }
                else
                    SetImageOpacity(opacity);
            }
        }

        /// <summary>
        /// The image's smallest opacity value when pulsing (0=invisible, 255=completely opaque).
        /// </summary>
        public int PulseOpacityMin
        {
            get { return pulseOpacityMin;  }
            set
            {
                pulseOpacityMin = Math.Max(value, 0);
                pulseOpacityMin = Math.Min(pulseOpacityMin, 255);
                // the bitmap is recreated if necessary
                CreateBitmap();
            }
        }

        /// <summary>
        /// The image's largest opacity value when pulsing (0=invisible, 255=completely opaque).
        /// </summary>
        public int PulseOpacityMax
        {
            get { return pulseOpacityMax; }
            set
            {
                pulseOpacityMax = Math.Max(value, 0);
                pulseOpacityMax = Math.Min(pulseOpacityMax, 255);
                // the bitmap is recreated if necessary
                CreateBitmap();
            }
        }

        /// <summary>
        /// Determines the rate at which the image will be repainted when pulsing.
        /// </summary>
        public int PulseSpeed
        {
            get { return pulseSpeed; }
            set { pulseSpeed = Math.Max(1, value); }
        }

        /// <summary>
        /// Determines the opacity increment between image sections when pulsing.
        /// </summary>
        public int PulseStep
        {
            get { return pulseStep; }
            set
            {
                pulseStep = Math.Max(1, value);
                CreateBitmap();
            }
        }

        /// <summary>
        /// The current image for the picture box
        /// </summary>
        new public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                // The pulse strip and the static image are both rebuilt, so a new image shows
                // correctly whether pulsing is on or off.
                CreateBitmap();
                SetImageOpacity(opacity);
            }
        }

        #endregion Properties 

        #region Methods (10) 

        // Public Methods (4) 

        /// <summary>
        /// Sets the opacity of the image.
        /// </summary>
        /// <param name="opacity">Opacity value from 0 to 255.</param>
        private void SetImageOpacity(int opacity)
        {
            if (image == null)
            {
                // A null image clears the displayed picture so that an old frame doesn't stay on
                // screen.
                base.Image = null;
                return;
            }

            // this lock statement is used to ensure that image doesn't
            // change while opacity issues are being dealt with
            lock (imageLock)
            {
                try
                {
                    // 1. create copy of image
                    Bitmap bitmap;
                    if (SizeMode == PictureBoxSizeMode.StretchImage)
                    {
                        try
                        {
                                // Stretch mode shrinks the copy to fit the control but never makes
                                // it larger than the image, which limits how many pixels the loop
                                // below must touch. If the control has zero size this throws, and
                                // the full-size copy is used instead.
                                bitmap = new Bitmap(image,
                                    new Size(Math.Min(Width, image.Width),
                                        Math.Min(Height, image.Height)));
                        }
                        catch
                        {
                            bitmap = new Bitmap(image);
                        }
                    }
                    else
                        bitmap = new Bitmap(image);

                    // 3. perform grayscale function
                    if (greyScale)
                    {
                        Bitmap plain = bitmap;
                        bitmap = MakeGrayscale(plain);
                        plain.Dispose();
                    }

                    // 2. perform opacity operation pixel by pixel
                    for (int x = 0; x < bitmap.Width; ++x)
                    {
                        for (int y = 0; y < bitmap.Height; ++y)
                        {
                            Color c = bitmap.GetPixel(x, y);
                            // Opacity only caps alpha and never raises it, so pixels that are
                            // already transparent stay transparent.
                            bitmap.SetPixel(x, y, Color.FromArgb(Math.Min(c.A, opacity), c.R, c.G, c.B));
                        }
                    }

                    // 4. actually change the displayed image
                    Image previous = base.Image;
                    base.Image = bitmap;
                    if (previous != null)
                        previous.Dispose();
                }
                catch { }
            }
        }

        /// <summary>
        /// Converts the given bitmap to a gray scale version of itself.
        /// </summary>
        /// <param name="bitmap">Bitmap to be converted to gray scale.</param>
        /// <returns>The converted bitmap.</returns>
        public Bitmap MakeGrayscale(Bitmap bitmap)
        {
            Bitmap newBitmap = new Bitmap(bitmap.Width, bitmap.Height);

            using (Graphics g = Graphics.FromImage(newBitmap))
            {
                // create the grayscale ColorMatrix
                ColorMatrix colorMatrix = new ColorMatrix(
                    new float[][]
                    {
                        new float[] { 0.3f, 0.3f, 0.3f, 0, 0 },
                        new float[] { 0.59f, 0.59f, 0.59f, 0, 0 },
                        new float[] { 0.11f, 0.11f, 0.11f, 0, 0 },
                        new float[] { 0, 0, 0, 1, 0 },
                        new float[] { 0, 0, 0, 0, 1 }
                    });

                // create some image attributes
                ImageAttributes attributes = new ImageAttributes();
                // set the color matrix attribute
                attributes.SetColorMatrix(colorMatrix);
                // draw the original image on the new image using the grayscale color matrix
                g.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                   0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);

                return newBitmap;
            }
        }

        // Private Methods (6) 

        /// <summary>
        /// This method runs on a separate thread and is used to change the opacity of the source bitmap when 
        /// an opacity pulse effect is being applied to the image.
        /// </summary>
        private void DoPulse(int generation)
        {
            // The strip may not exist yet if pulsing was switched on before the control had a size
            // or image.
            if (bitmap == null)
                CreateBitmap();

            currentSection = 0;
            sectionOffset = -1;
            isRepaintPending = false;

            while (pulsing && generation == pulseGeneration)
            {
                // The handle check stops Invoke from running before the window exists or after
                // disposal. If the image is null the loop just sleeps and keeps polling.
                if (this.IsHandleCreated && !this.IsDisposed && bitmap != null)
                {
                    // Only one repaint is queued at a time: this flag is set here and cleared in
                    // OnPaint, so a slow GUI thread doesn't pile up Invalidate calls while the
                    // loop keeps sleeping.
                    if (!isRepaintPending)
                    {
                        isRepaintPending = true;

                        // show next section

                        currentSection += sectionOffset;
                        // Sections run 0..numberOfSections-1 and back down, so opacity rises then
                        // falls. At the top section the offset turns to -1; stepping below 0
                        // resets to section 0 and turns the offset to +1. The first pass starts at
                        // 0 with offset -1, so it lands on -1 and is reset to 0 at once.
                        if (currentSection >= numberOfSections - 1)
                        {
                            currentSection = numberOfSections - 1;
                            sectionOffset = -1;
                        }
                        else if (currentSection == -1)
                        {
                            sectionOffset = 1;
                            currentSection = 0;
                        }

                            try
                            {
                                // tell the GUI thread to repaint
                                this.Invoke(new MethodInvoker(
                                    () => { this.Invalidate(); }));
                            }
                            catch { } // this can be thrown when closing the form while pulsing
                        }
                }
                // pulseSpeed is kept at 1 or more, so the loop always yields and the delay between
                // frames is at least this many milliseconds.
                Thread.Sleep(pulseSpeed);
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                if (pulsing)
                {
                    // otherwise there can be a backlog of invalidates;
                    // which causes a bunch of unneeded repaints to occur after
                    // pulsing has been set to false. That is why DoPulse and this
                    // method are interdependent
                    isRepaintPending = false;

                    // Pulsing frames are drawn here instead of by the base class. The background
                    // is painted first so that partly transparent pixels from the previous frame
                    // don't build up.
                    using (SolidBrush bkgBrush = new SolidBrush(this.BackColor))
                    using (Pen bkgPen = new Pen(bkgBrush))
                    {
                        pe.Graphics.DrawRectangle(bkgPen, this.ClientRectangle);
                        pe.Graphics.FillRectangle(bkgBrush, this.ClientRectangle);
                    }

                    // if picturebox's size mode is set to center, then the single section displayed has to be centered as well
                    switch (SizeMode)
                    {
                        case PictureBoxSizeMode.Normal:
                        case PictureBoxSizeMode.StretchImage:
                        case PictureBoxSizeMode.AutoSize:
                            using (Bitmap section = GetNextSection())
                                pe.Graphics.DrawImageUnscaled(section,
                                    new Point(0, 0));
                            break;
                        case PictureBoxSizeMode.CenterImage:
                        case PictureBoxSizeMode.Zoom:
                            // draw the image, centered in the picture box
                            using (Bitmap section = GetNextSection())
                                pe.Graphics.DrawImageUnscaled(section,
                                    new Point((int)(0.5f * (Width - sectionWidth)),
                                        (int)(0.5f * (Height - bitmap.Height))));
                            break;
                    }
                }
                else
                    base.OnPaint(pe);
            }
            catch { } // on rare occassions the program boots up with an exception resulting from the base.OnPaint call
        }

        /// <summary>
        /// Resizes an image to fit in the given size
        /// </summary>
        /// <param name="image"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private Image ScaleImage(Image image, Size size)
        {
            // a scale of 1 just means that the image will be resized so that it's as large as possible and one of the sides
            // will fill.  But I want it to fill so scale is set slightly above 1 to guarantee that one of the sides fills.
            float sy = (float)size.Height / (float)image.Height;
            float sx = (float)size.Width / (float)image.Width;
            // now we want the smaller of the sx and sy
            float s = Math.Min(sy, sx) * 1.1f;//1.1f guarantees that the image will not be smaller than PictureBox in either dimension
            int newWidth = (int)(image.Width * s);
            int newHeight = (int)(image.Height * s);
            Bitmap scaledImage = new Bitmap(newWidth, newHeight);
            using (Graphics newg = Graphics.FromImage(scaledImage))
            {
                newg.InterpolationMode = InterpolationMode.Low;
                newg.DrawImage(image, new Rectangle(0, 0, newWidth, newHeight));
            }
            return scaledImage;
        }
        

        /// <summary>
        /// Initializes the bitmap field by creating a bitmap with enough sections to get where 
        /// you want from pulseOpacityMin to pulseOpacityMax using the interval pulseStep.
        /// </summary>
        private void CreateBitmap()
        {
            if (image == null)
            {
                // set the bitmap to null whenever image is null so that old images will not be displayed
                bitmap = null;
                base.Image = null;
            }
            else
            {

                int width, height;
                Bitmap image;
                try
                {
                    switch (SizeMode)
                    {
                        case PictureBoxSizeMode.StretchImage:
                            width = Width;
                            height = Height;
                            image = new Bitmap(this.image, new Size(width, height));
                            break;
                        case PictureBoxSizeMode.Zoom:
                            image = (Bitmap)ScaleImage(this.image, Size);
                            width = image.Width;
                            height = image.Height; ;
                            break;
                        case PictureBoxSizeMode.Normal:
                        case PictureBoxSizeMode.CenterImage:
                        case PictureBoxSizeMode.AutoSize:
                        default:
                            width = this.image.Width;
                            height = this.image.Height;
                            image = new Bitmap(this.image);
                            break;
                    }
                }
                catch // will throw an exception if Width or Height are zero
                {
                    // just make the bitmap really small, since the control doesn't know how
                    // to calc it's own size
                    currentSection = 0;
                    // This fallback gives a single blank section the size of the control. If Width
                    // or Height is zero this constructor also throws, and that propagates to the
                    // caller.
                    bitmap = new Bitmap(Width, Height);
                    sectionWidth = Width;
                    numberOfSections = 1;
                    return; // can't proceed
                }

                // will not necessarily achieve the exact pulseOpacityMax
                decimal sectionRange = pulseOpacityMax - pulseOpacityMin;
                // The section count is the opacity range divided by the step, rounded. With the
                // defaults (32 to 255, step 15) that is 223 / 15 = 14.87, so 15 sections, and the
                // opacities drawn are 32, 47, ..., 242. The last one can fall short of or pass
                // pulseOpacityMax. If min is not below max the count is zero or negative, and the
                // Bitmap below cannot be built with that width.
                int sections = (int)Math.Round(sectionRange / pulseStep);

                // Every opacity level sits side by side in one wide strip, each sectionWidth
                // pixels wide. GetNextSection copies out the column at currentSection *
                // sectionWidth.
                Bitmap fullBitmap = new Bitmap(sections * width, height);

                // the offset into the fullBitmap for the next image
                int next = 0;
                int opacity = pulseOpacityMin;

                // stitch the bitmaps together
                for (int section = 0; section < sections; ++section)
                {
                    for (int x = 0; x < image.Width; ++x)
                    {
                        for (int y = 0; y < image.Height; ++y)
                        {
                            Color c = image.GetPixel(x, y);
                            fullBitmap.SetPixel(next + x, y,
                                Color.FromArgb(Math.Min(c.A, opacity), c.R, c.G, c.B));
                        }
                    }
                    next += image.Width;
                    opacity += pulseStep;
                }

                // Greyscale is applied to the whole strip after stitching. The matrix copies alpha
                // across, so each section keeps its own opacity.
                if (greyScale)
                {
                    Bitmap plain = fullBitmap;
                    fullBitmap = MakeGrayscale(plain);
                    plain.Dispose();
                }
                image.Dispose();

                currentSection = 0;
                Bitmap previous = bitmap;
                bitmap = fullBitmap;
                if (previous != null)
                    previous.Dispose();
                sectionWidth = width;
                numberOfSections = sections;
            }
        }


        /// <summary>
        /// Gets the next iteration of the pulse Bitmap.
        /// </summary>
        /// <returns>The next pulse image to be drawn.</returns>
        private Bitmap GetNextSection()
        {
            // Each call makes a new bitmap the size of one section.
            Bitmap returnValue = new Bitmap(sectionWidth, bitmap.Height);
            using (Graphics g = Graphics.FromImage(returnValue))
            {
                // by setting Pixel and then providing a rectangle argument to destRect
                // specifies that the image should be clipped, not scaled
                g.DrawImage(bitmap, 0, 0,
                    new Rectangle(currentSection * sectionWidth, 0, sectionWidth,
                        bitmap.Height), GraphicsUnit.Pixel);
            }

            return returnValue;
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Setting this to false ends the DoPulse loop. Any Invoke already in flight fails and
            // its exception is caught there.
            Pulsing = false; // kill the pulser thread if it's running
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Methods 

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
