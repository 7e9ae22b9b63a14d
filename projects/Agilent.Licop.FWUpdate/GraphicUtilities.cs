using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// Provides graphic functionalities to other classes
    /// </summary>
    public class GraphicUtilities
    {

        /// <summary>
        /// Stretches the image to exactly newSize without keeping its aspect ratio, and returns a
        /// new Bitmap that the caller owns.
        /// </summary>
        public static Image ResizeImage(Image image, Size newSize)
        {
            return new Bitmap(image, newSize);
        }

        public static Image ScaleImageLikeLabAdvisorDoes(Image image)
        {
            bool SetHighQuality = true;
            // SetHighQuality is fixed to true, so every image is reduced to 45% of its size,
            // truncated; for example, 200x100 becomes 90x45.
            double scaleFactor = SetHighQuality ? 0.45 : 0.75;

            int newWidth = (int)(image.Width * scaleFactor);
            int newHeight = (int)(image.Height * scaleFactor);
            Bitmap newImage = new Bitmap(newWidth, newHeight);

            Graphics graph = Graphics.FromImage(newImage);
            if (SetHighQuality)
            {
                graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            else
            {
                graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
            }

            graph.DrawImage(image, new Rectangle(0, 0, newWidth, newHeight));
            graph.Dispose();
            return newImage;

        }

        /// <summary>
        /// Fits the image inside maxWidth x maxHeight while keeping its aspect ratio, using the
        /// smaller of the two ratios. For example, 400x200 into 100x100 gives ratios 0.25 and 0.5,
        /// so the result is 100x50. Images smaller than the box are enlarged.
        /// </summary>
        public static Image ScaleImage(Image image, int maxWidth, int maxHeight)
        {
            var ratioX = (double)maxWidth / image.Width;
            var ratioY = (double)maxHeight / image.Height;
            var ratio = Math.Min(ratioX, ratioY);

            var newWidth = (int)(image.Width * ratio);
            var newHeight = (int)(image.Height * ratio);

            var newImage = new Bitmap(newWidth, newHeight);
            using (Graphics graphics = Graphics.FromImage(newImage)) graphics.DrawImage(image, 0, 0, newWidth, newHeight);
            return newImage;
        }
        /// <summary>
        /// This function resizes an image and draws it inside a border
        /// </summary>
        /// <param name="image">Image to be resized</param>
        /// <param name="newSize">Image size</param>
        /// <param name="borderWidth">Image border</param>
        /// <returns>image with border and new size</returns>
        public static Image ResizeImage(Image image, Size newSize, int borderWidth)
        {
            if (image == null)
            {
                return null;
            }

            Bitmap newImage = new Bitmap(newSize.Width, newSize.Height);
            // The longer side of the drawn image is newSize.Width minus the border, never below 0.
            // Both branches use only the width of newSize.
            double ratioX = Math.Max(0, newSize.Width - borderWidth);

            using (Graphics graphics = Graphics.FromImage(newImage))
            {
                graphics.Clear(Color.Transparent);
                if (image != null)
                {

                    if (image.Width > image.Height)
                    {
                        // For example, a 100x50 image with newSize 60x60 and border 4 gives ratioX
                        // 56 and ratio 0.5, so it is drawn at (4, 8) with size 56x28.
                        double ratio = (double)image.Height / image.Width;
                        // A zero-height image gives ratio 0, so the top offset falls back to
                        // borderWidth instead of dividing by zero.
                        graphics.DrawImage(image, borderWidth, ratio == 0 ? borderWidth : ((int)(borderWidth / ratio)), (int)ratioX, (int)(ratioX * ratio));
                    }
                    else
                    {
                        // A zero height counts as ratio 1, and a zero width gives ratio 0, so
                        // neither case divides by zero.
                        double ratio = image.Height == 0 ? 1 : (double)image.Width / image.Height;
                        graphics.DrawImage(image, ratio == 0 ? borderWidth : ((int)(borderWidth / ratio)), borderWidth, (int)(ratioX * ratio), (int)ratioX);
                    }
                }
            }
            return newImage;
        }

        /// <summary>
        /// This function fits image to a box given by its MaxSize
        /// </summary>
        /// <param name="image">Image to be resized</param>
        /// <param name="maxSize">Box where to fit image</param>
        /// <returns>image resized</returns>
        public static Image LimitImageSize(Image image, Size maxSize)
        {
            if (image == null)
            {
                return null;
            }

            if (image.Width > maxSize.Width)
            {
                Size newImageSize = new Size((int)(maxSize.Width * ((double)Math.Min(image.Width, image.Height) / Math.Max(image.Width, image.Height))), image.Height);
                image = GraphicUtilities.ResizeImage(image, newImageSize);
            }
            // This check sees the image as resized by the width step above, not the original.
            if (image.Height > maxSize.Height)
            {
                Size newImageSize = new Size(image.Width, (int)(maxSize.Height * ((double)Math.Min(image.Width, image.Height) / Math.Max(image.Width, image.Height))));
                return GraphicUtilities.ResizeImage(image, newImageSize);
            }
            return image;

        }

        /// <summary>
        /// This function fits image to a box given by its width and height
        /// </summary>
        /// <param name="width">Width of the box</param>
        /// <param name="height">Height of the box</param>
        /// <param name="src">Image to be resized</param>
        /// <returns>image fitted into the box</returns>
        private static Image fitImageToBox(int width, int height, Image src)
        {
            // Returns the source object itself rather than a copy, so the result and src are the
            // same image.
            if (src.Width <= width && src.Height <= height)
            {
                //no changes needed, so just return the source
                return src;
            }

            Image dest = new Bitmap(width, height);

            int rWidth, rHeight;
            // The longer side of the source is set to the box size, and the other side is scaled
            // by the same ratio.
            if (src.Width > src.Height)
            {
                rWidth = width;
                rHeight = (int)(((double)width / src.Width) * src.Height);
            }
            else
            {
                rWidth = (int)(((double)height / src.Height) * src.Width);
                rHeight = height;
            }

            // Centres the drawn image in the box. For example, a 200x100 source in a 100x100 box
            // is drawn at 100x50 with rTop 25.
            int rLeft;
            if (rWidth < width)
            {
                rLeft = (width - rWidth) / 2;
            }
            else
            {
                rLeft = 0;
            }
            int rTop;
            if (rHeight < height)
            {
                rTop = (height - rHeight) / 2;
            }
            else
            {
                rTop = 0;
            }

            using (Graphics g = Graphics.FromImage(dest))
            {
                g.DrawImage(src, new Rectangle(rLeft, rTop, rWidth, rHeight), new Rectangle(0, 0, src.Width, src.Height), GraphicsUnit.Pixel);
            }

            return dest;
        }

        /// <summary>
        /// This function changes the parent containers AutoScaleMode to Dpi
        /// </summary>
        /// <param name="parent">Main container to be changed</param>
        public static void SetAutoScaleModeDPI(ContainerControl parent)
        {
            SetAutoScaleMode(parent, AutoScaleMode.Dpi);
        }

        /// <summary>
        /// This function changes the parent containers AutoScaleMode to  autoScaleMode property 
        /// </summary>
        /// <param name="parent">Main container to be changed</param>
        /// <param name="autoScaleMode">AutoScalemode to be assigned</param>
        public static void SetAutoScaleMode(ContainerControl parent, AutoScaleMode autoScaleMode)
        {
            // A null parent is ignored.
            if (parent == null)
            {
                return;
            }

            // The method only descends into ContainerControl children such as UserControls. A
            // plain Panel is not a ContainerControl, so containers nested inside one are not
            // reached.
            foreach (Control control in parent.Controls)
            {
                if (control is ContainerControl)
                {
                    SetAutoScaleMode(control as ContainerControl, autoScaleMode);
                }
            }
            parent.AutoScaleMode = autoScaleMode;
        }
    }
}
