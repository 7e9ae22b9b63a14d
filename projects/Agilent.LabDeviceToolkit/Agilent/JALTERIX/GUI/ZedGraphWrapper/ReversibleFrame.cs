/*
 * Draws a dotted rectangle outline directly through GDI with an XOR-style raster operation, so
 * drawing the same rectangle a second time restores the pixels beneath. Draw borrows the Graphics
 * object's device context and swaps in the raster mode, a null brush and a temporary pen for one
 * Rectangle call. It then restores the previous settings before deleting the pen and releasing the
 * context. The enums hold the GDI constants passed to these calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.JALTERIX.GUI.ZedGraphWrapper
{
    internal class ReversibleFrame
    {
        #region Structs

        enum PenStyle
        {
            Solid = 0,
            Dash = 1,
            Dot = 2,
            DashDot = 3,
            DashDotDot = 4,
            Invisible = 5,
            InsideFrame = 6,
        }

        enum RasterOperation
        {
            Black = 0X0001,
            NOTMERGEPEN = 0X0002,
            MASKNOTPEN = 0X0003,
            NOTCOPYPEN = 0X0004,
            MASKPENNOT = 0X0005,
            NOT = 0X0006,
            XORPEN = 0X0007,
            NOTMASKPEN = 0X0008,
            MASKPEN = 0X0009,
            NOTXORPEN = 0X000A,
            NOP = 0X000B,
            MERGENOTPEN = 0X000C,
            COPYPEN = 0X000D,
            MERGEPENNOT = 0X000E,
            MERGEPEN = 0X000F,
            LAST = 0x10,
            WHITE = 0X00010,
        }

        enum StockObject
        {
            WhiteBrush = 0,
            LightGrayBrush = 1,
            GrayBrush = 2,
            DarkGrayBrush = 3,
            BlackBrush = 4,
            NullBrush = 5,

            WhitePen = 6,
            BlackPen = 7,
            NullPen = 8,

            OemFixedFont = 10,
            AnsiFixedFont = 11,
            AnsiVaribleFont = 12,
            SystemFont = 13,
            DeviceDefaultFont = 14,
            DefaultPalette = 15,
            SystemFixedFont = 16,
        }

        #endregion


        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr CreatePen(int style, int width, int color);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool DeleteObject(HandleRef obj);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr GetStockObject(int index);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool Rectangle(HandleRef dc, int left, int top, int right, int bottom);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr SelectObject(HandleRef dc, HandleRef obj);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int SetBkColor(HandleRef dc, int color);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int SetROP2(HandleRef dc, int drawMode);

        
        public static void Draw(Graphics g, Color backgroundColor, Rectangle rectangle)
        {
            RasterOperation raster;
            Color contrastColor;

            // The raster mode is chosen so that pixels matching the background end up contrasting.
            // XOR of the pen, which has the background color, with a background pixel gives 0
            // (black), and NOT-XOR gives white. Applying either operation twice restores the
            // original pixel.
            if (backgroundColor.GetBrightness() < 0.5)
                // Dark background --> draw white rectangle
            {
                raster = RasterOperation.NOTXORPEN;
                contrastColor = Color.White;
            }
            else
                // Bright background --> draw black rectangle
            {
                raster = RasterOperation.XORPEN;
                contrastColor = Color.Black;
            }

            IntPtr dc = g.GetHdc();
            try
            {
                // A dotted GDI pen must be one pixel wide, hence width 1.
                IntPtr solidPen = CreatePen(
                    (int)PenStyle.Dot, 1, ColorTranslator.ToWin32(backgroundColor));
                int oldDrawMode = SetROP2(new HandleRef(null, dc), (int)raster);
                // The null stock brush leaves the rectangle's interior unfilled, so only the
                // outline is drawn.
                IntPtr oldBrush = SelectObject(new HandleRef(null, dc), new HandleRef(
                    null, GetStockObject((int)StockObject.NullBrush)));
                IntPtr oldPen = SelectObject(new HandleRef(null, dc), new HandleRef(
                    null, solidPen));
                SetBkColor(new HandleRef(null, dc), ColorTranslator.ToWin32(contrastColor));
                ReversibleFrame.Rectangle(new HandleRef(null, dc), rectangle.X, rectangle.Y, rectangle.Right, rectangle.Bottom);
                // The old mode, brush and pen are restored before DeleteObject, because GDI must
                // not delete a pen that is still selected into a device context.
                SetROP2(new HandleRef(null, dc), oldDrawMode);
                SelectObject(new HandleRef(null, dc), new HandleRef(null, oldBrush));
                SelectObject(new HandleRef(null, dc), new HandleRef(null, oldPen));
                if (solidPen != IntPtr.Zero)
                    DeleteObject(new HandleRef(null, solidPen));
            }
            finally
            {
                // ReleaseHdc runs even if a GDI call throws; until it does, the Graphics object
                // cannot be used for drawing.
                g.ReleaseHdc();
            }
        }
    }

}
