using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
    /// <summary>
    /// ImageMerger is a class, that helps to generate Bitmaps with an equal graphic size with already transparent backgound.
    /// </summary>
    public class ImageMerger
    {
        /// <summary>
        /// Merge mode passed to MergeBitmap.
        /// </summary>
        public enum MergeMode {
            NormalizeWidth,
            NormalizeHeight
        }

        /// <summary>
        /// function MergeBitmap
        /// Fills a canvas of the given size with a background color and draws the
        /// (optionally scaled) picture centered on it.
        /// </summary>
        /// <param name="canvasWidth">Width of desired bitmap</param>
        /// <param name="canvasHeight">Height of desired bitmap</param>
        /// <param name="fillColor">Background color of the canvas.</param>
        /// <param name="picture">to be centered and resized</param>
        /// <param name="pictureMaxExtent">Maximum height of the scaled picture, x == 0 => canvas height is used</param>
        /// <param name="opacity">0.0 = transp. 1.0 = 100% colors</param>
        /// <param name="mode">Merge mode.</param>
        public static Bitmap MergeBitmap(int canvasWidth, int canvasHeight, Color fillColor, Image picture, int pictureMaxExtent, float opacity, MergeMode mode)
        {
            return MergeBitmap(canvasWidth, canvasHeight, fillColor, picture, pictureMaxExtent, opacity, mode, true);
        }

        /// <summary>
        /// The canvas is always filled pixel by pixel first. A null picture returns just the filled
        /// canvas.
        /// </summary>
        public static Bitmap MergeBitmap(int canvasWidth, int canvasHeight, Color fillColor, Image picture, int pictureMaxExtent, float opacity, MergeMode mode, bool scalePicture) {

            Bitmap map = new Bitmap(canvasWidth, canvasHeight);

            map.MakeTransparent();
            for (int w = 0; w < canvasWidth; w++) {
                for (int h = 0; h < canvasHeight; h++) {
                    map.SetPixel(w, h, fillColor);
                }
            }

            if (picture == null) {
                return map;
            }

            // Width is also multiplied by the canvas height/width ratio, so the picture keeps its
            // aspect only on a square canvas. Example: canvas 100x50, picture 80x40, extent 0
            // gives scale min(1, 50/40) = 1, so the result is 40x40.
            double canvasRatio = (double)canvasHeight / (double)canvasWidth;

            double scaleFactor;
            // The scale is capped at 1, so pictures only shrink. An extent of zero or less falls
            // back to the canvas height.
            if (pictureMaxExtent > 0) {
                scaleFactor = Math.Min(1.0, (double)(pictureMaxExtent / (double)picture.Height));
            }
            else {
                scaleFactor = Math.Min(1.0, (double)(canvasHeight / (double)picture.Height));        
            }
            // Without scaling, the picture keeps its size and may exceed the canvas. The centring
            // offsets then go negative and the edges are clipped.
            int pictureH = (scalePicture)? (int)Math.Ceiling(picture.Height * scaleFactor): picture.Height;
            int pictureW = (scalePicture)? (int)Math.Ceiling(picture.Width * canvasRatio * scaleFactor): picture.Width;

            using (Bitmap newImage = new Bitmap(picture, pictureW, pictureH)) {
                using (Graphics gfx = Graphics.FromImage(map)) {
                    gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;

                    ColorMatrix matrix = new ColorMatrix();
                    // Matrix33 multiplies alpha; 0.5 draws the picture at half opacity.
                    matrix.Matrix33 = opacity;
                    using (ImageAttributes attributes = new ImageAttributes()) {
                    attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                    // Centred using integer halves, so odd differences shift the picture one pixel
                    // left or up.
                    gfx.DrawImage(newImage, new Rectangle(map.Width / 2 - newImage.Width / 2,
                                                          map.Height / 2 - newImage.Height / 2,
                                                          newImage.Width, newImage.Height),
                                    0, 0, newImage.Width, newImage.Height,
                                    GraphicsUnit.Pixel, attributes);
                    }
                    gfx.Save();

                    return map;
                }
            }
        }
    }
}
