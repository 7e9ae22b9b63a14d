/*
 * Draws a millimetre-sized rounded background into an off-screen square bitmap and paints it onto
 * the control, and keeps a second "click map" bitmap for mouse hit tests. Each added element gets
 * its own colour; a subclass paints it into both bitmaps through the protected OnPaint hook, so
 * FindElementAt can read the pixel under the mouse and match it to an element. Sizes and offsets
 * come from the shared GraphicsSettings singleton, whose change events recompute the layout and
 * repaint. Elements are grouped by ZOrder, and SuppressPaint holds back repaints while many
 * changes are made.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Base panel for the container views; on its own it paints only the background colour, and a
    /// subclass must override the three-argument OnPaint to draw content.
    /// </summary>
    public class HathiContainerPanel : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Background size in dimension units, turned into dots through
        /// GraphicsSettings.DimensionUnitToDots in CalculateOffsets and by subclasses.
        /// </summary>
        protected float backgroundWidth;

        protected float backgroundHeight;

        protected float backgroundCornerRadius;

        //backgroundOffset is set automatically and calculated after setup
        protected float backgroundOffsetX;
        protected float backgroundOffsetY;

        /// <summary>
        /// Top-left position at which OnPaint last drew the square bitmap on the control, often
        /// negative; FindElementAt subtracts it to turn mouse coordinates into click-map pixels.
        /// </summary>
        protected int bitmapX;
        protected int bitmapY;

        public float BackgroundWidth
        {
            set
            {
                backgroundWidth = value;
                Invalidate();
            }
            get
            {
                return backgroundWidth;
            }
        }

        public float BackgroundHeight
        {
            set
            {
                backgroundHeight = value;
                Invalidate();
            }
            get
            {
                return backgroundHeight;
            }
        }

        public float BackgroundCornerRadius
        {
            set
            {
                backgroundCornerRadius = value;
                Invalidate();
            }
            get
            {
                return backgroundCornerRadius;
            }
        }

        /// <summary>
        /// Background size in dots after rotation, set by CalculateOffsets; GetIdealScale divides
        /// by these, so CalculateOffsets must run first.
        /// </summary>
        protected int backgroundDotsX;
        protected int backgroundDotsY;

        /// <summary>
        /// Red channel of the next click-map colour, counting 0 to 255.
        /// </summary>
        protected int clickMapColorR = 0;

        protected bool autoScale = false;

        private Pen pen;
        public Pen Pen
        {
            set
            {
                // Returning on the same reference matters, because otherwise the pen being
                // assigned would be disposed just before it is stored.
                if (ReferenceEquals(pen, value)) { return; }

                // The panel owns its pen and disposes the old one, so a caller must not go on
                // using a pen it has replaced.
                if (pen != null) { pen.Dispose(); }
                pen = value;
                Invalidate();
            }
            get
            {
                return pen;
            }
        }

        protected Bitmap clickMap;
        protected Color clickMapColor;

        protected Color selectedColor;
        protected Color SelectedColor
        {
            set
            {
                if (selectedColor == value) { return; }

                selectedColor = value;
                Invalidate();
            }
            get
            {
                return selectedColor;
            }
        }

        /// <summary>
        /// Unlike the other properties, the two label properties do not invalidate, so a change
        /// shows only at the next repaint.
        /// </summary>
        protected Color labelForeColor;
        public Color LabelForeColor
        {
            set
            {
                labelForeColor = value;
            }
            get
            {
                return labelForeColor;
            }
        }

        protected Brush labelBackGround;
        public Brush LabelBackGround
        {
            set
            {
                labelBackGround = value;
            }
            get
            {
                return labelBackGround;
            }
        }

        /// <summary>
        /// Hands out colours (R, 255, 255) with R counting up from 0, so a panel can tell 256
        /// elements apart; the 257th element gets the same colour as the first, and FindElementAt
        /// then returns whichever it finds first.
        /// </summary>
        public Color GetNextClickMapColor()
        {
            if (clickMapColorR == 256)
            {
                clickMapColorR = 0;
            }

            Color result = Color.FromArgb(clickMapColorR, 255, 255);
            clickMapColorR++;
            return result;
        }

        /// <summary>
        /// While true, AddElement and RemoveElement skip Invalidate and OnPaint draws nothing; set
        /// it through the SuppressPaint scope.
        /// </summary>
        protected bool suppressPaint = false;

        /// <summary>
        /// Elements grouped by their ZOrder value; painting and hit testing walk the keys in the
        /// dictionary's own enumeration order, and a Dictionary does not sort its keys.
        /// </summary>
        protected Dictionary<int, List<HathiContainerElement>> elements;

        private IContainer components = null;

        /// <summary>
        /// Kept in a field so Dispose can remove the same delegate from the long-lived singleton.
        /// </summary>
        private PropertyChangedEventHandler settingsChangedHandler;

        public HathiContainerPanel()
        {
            this.InitializeComponent();

            this.autoScale = false;

            //background width and height are given in mm
            this.bitmapX = 0;
            this.bitmapY = 0;
            this.backgroundWidth = 108;
            this.backgroundHeight = 212;
            this.backgroundCornerRadius = 2.5f;
            CalculateOffsets();

            //create a bitmap representing the pixels under the mouse
            int clickMapSize = Math.Max(Width, Height);
            // Placeholder sized from the initial control size. OnPaint replaces it on every paint
            // with a bitmap sized from the control size.
            this.clickMap = new Bitmap(clickMapSize, clickMapSize);
            this.clickMapColor = Color.Black;
            this.clickMapColorR = 0;

            this.selectedColor = Color.Cyan;
            this.labelForeColor = Color.Cyan;
            this.labelBackGround = Brushes.DarkCyan;

            // On each layout the scale is refitted to the new client size when autoScale is on,
            // and then the offsets are recomputed.
            Layout += (a, b) =>
            {
                if (this.autoScale)
                {
                    GraphicsSettings.Instance.PageScale = GetIdealScale();
                }

                CalculateOffsets();
                Invalidate();
            };

            this.elements = new Dictionary<int, List<HathiContainerElement>>();
            pen = new Pen(this.ForeColor);
            suppressPaint = false;

            // Any change of scale, unit, DPI or rotation moves the centred background, so the
            // offsets are recomputed; only a rotation change refits the scale, because rotation
            // swaps the background's width and height in dots.
            settingsChangedHandler = (object sender, PropertyChangedEventArgs e) =>
            {
                switch (e.PropertyName)
                {
                    case "PageScale":
                    case "DimensionsUnit":
                    case "Dpi":
                        CalculateOffsets();
                        break;
                    case "RotateFlip":
                        CalculateOffsets();

                        if (this.autoScale)
                        {
                            GraphicsSettings.Instance.PageScale = GetIdealScale();
                        }
                        break;
                    default:
                        break;
                }
                Invalidate();
            };
            GraphicsSettings.Instance.PropertyChanged += settingsChangedHandler;
        }

        /// <summary>
        /// The element is filed under its current ZOrder; RemoveElement finds it by that same
        /// value, so the ZOrder must not change while the element is on the panel.
        /// </summary>
        public void AddElement(HathiContainerElement element)
        {
            if (element == null) { return; }

            if (elements.ContainsKey(element.ZOrder))
            {
                elements[element.ZOrder].Add(element);
            }
            else
            {
                elements.Add(element.ZOrder, new List<HathiContainerElement>(new HathiContainerElement[] { element }));
            }
            // The colour is assigned when the element is added, so an element added twice gets a
            // second colour, and only the later one matches the click map.
            element.ClickMapColor = GetNextClickMapColor();

            if (!suppressPaint) { Invalidate(); }
        }

        public void RemoveElement(HathiContainerElement element)
        {
            if (element == null) { return; }

            // Lists left empty by a removal stay in the dictionary.
            if (elements.ContainsKey(element.ZOrder))
            {
                elements[element.ZOrder].Remove(element);
            }

            if (!suppressPaint) { Invalidate(); }
        }

        /// <summary>
        /// This repaints even while painting is suppressed, and it does not reset the colour
        /// counter, so elements added afterwards continue the colour sequence.
        /// </summary>
        public void ClearElements()
        {
            elements.Clear();
            Invalidate();
        }

        public HathiContainerElement FindElementAt(Point mouseLocation)
        {
            if (clickMap == null) { return null; }

            // The mouse position is shifted by the bitmap's draw offset; for example, a bitmap
            // drawn at X = -100 turns mouse X 50 into pixel 150.
            int pixelX = mouseLocation.X - bitmapX;
            int pixelY = mouseLocation.Y - bitmapY;
            if (pixelX < 0 || pixelY < 0 || pixelX >= clickMap.Width || pixelY >= clickMap.Height) { return null; }
            Color mapColor = clickMap.GetPixel(pixelX, pixelY);

            foreach (int key in elements.Keys)
            {
                // A copy of each list is taken so the search is not disturbed if the list is
                // changed while it runs.
                var elemArray = elements[key].ToArray();
                foreach (var element in elemArray)
                {
                    Color eleColor = element.ClickMapColor;

                    if(mapColor.Equals(element.ClickMapColor))
                    {
                        return element;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the largest scale at which the background fits in both directions; for example,
        /// a 400 x 600 control and a 200 x 400-dot background give min(2, 1.5) = 1.5.
        /// </summary>
        public float GetIdealScale()
        {
            return Math.Min((float)Width / backgroundDotsX, (float)Height / backgroundDotsY);
        }

        /// <summary>
        /// For the 90 and 270 degree rotations the background's width and height swap before the
        /// conversion to dots. Each offset is half the space left over after scaling; for example,
        /// Width 400, 200 dots and PageScale 1.5 give (400 - 300) / 2 = 50.
        /// </summary>
        protected void CalculateOffsets()
        {
            switch (GraphicsSettings.Instance.RotateFlip)
            {
                case RotateFlipType.RotateNoneFlipNone:
                case RotateFlipType.Rotate180FlipNone:
                case RotateFlipType.RotateNoneFlipX:
                case RotateFlipType.Rotate180FlipX:
                    backgroundDotsX = GraphicsSettings.Instance.DimensionUnitToDots(backgroundWidth); // in dots
                    backgroundDotsY = GraphicsSettings.Instance.DimensionUnitToDots(backgroundHeight); // in dots

                    backgroundOffsetX = (Width - (backgroundDotsX * GraphicsSettings.Instance.PageScale)) * 0.5f;
                    backgroundOffsetY = (Height - (backgroundDotsY * GraphicsSettings.Instance.PageScale)) * 0.5f;
                    break;
                case RotateFlipType.Rotate90FlipNone:
                case RotateFlipType.Rotate270FlipNone:
                case RotateFlipType.Rotate90FlipX:
                case RotateFlipType.Rotate270FlipX:
                    backgroundDotsX = GraphicsSettings.Instance.DimensionUnitToDots(backgroundHeight); // in dots
                    backgroundDotsY = GraphicsSettings.Instance.DimensionUnitToDots(backgroundWidth); // in dots

                    backgroundOffsetX = (Width - (backgroundDotsX * GraphicsSettings.Instance.PageScale)) * 0.5f;
                    backgroundOffsetY = (Height - (backgroundDotsY * GraphicsSettings.Instance.PageScale)) * 0.5f;
                    break;
                default:
                    break;
            }
        }

            /// <summary>
            /// Scope helper meant for a using block: it turns suppression on and restores the
            /// earlier value on Dispose, so nested scopes do not re-enable painting too soon. A
            /// null panel makes both steps do nothing.
            /// </summary>
            protected class SuppressPaint : IDisposable
            {
            private bool oldValue;
            private HathiContainerPanel element;

            public SuppressPaint(HathiContainerPanel element)
            {
                this.element = element;

                if (this.element != null) { oldValue = element.suppressPaint; this.element.suppressPaint = true; }
            }

            public void Dispose()
            {
                if (element != null) { element.suppressPaint = oldValue; }
            }
        }

        /// <summary>
        /// Returns how many of the current page units make one inch, e.g. 25.4 for millimetres or
        /// 72 for points; pixel-like units use the DPI stored by OnPaint. The Y version below uses
        /// the vertical DPI in the same way.
        /// </summary>
        protected float GetPageUnitToInchXQuotient()
        {
            switch (GraphicsSettings.Instance.PageUnit)
            {
                case GraphicsUnit.Display:
                    return GraphicsSettings.Instance.DpiX;
                case GraphicsUnit.Document:
                    return 300.0f;
                case GraphicsUnit.Inch:
                    return 1;
                case GraphicsUnit.Millimeter:
                    return 25.4f;
                case GraphicsUnit.Pixel:
                    return GraphicsSettings.Instance.DpiX;
                case GraphicsUnit.Point:
                    return 72.0f;
                case GraphicsUnit.World:
                    return 1; //Equals to inch
                default:
                    return GraphicsSettings.Instance.DpiX;
            }
        }

        protected float GetPageUnitToInchYQuotient()
        {
            switch (GraphicsSettings.Instance.PageUnit)
            {
                case GraphicsUnit.Display:
                    return GraphicsSettings.Instance.DpiY;
                case GraphicsUnit.Document:
                    return 300.0f;
                case GraphicsUnit.Inch:
                    return 1;
                case GraphicsUnit.Millimeter:
                    return 25.4f;
                case GraphicsUnit.Pixel:
                    return GraphicsSettings.Instance.DpiY;
                case GraphicsUnit.Point:
                    return 72.0f;
                case GraphicsUnit.World:
                    return 1; //Equals to inch
                default:
                    return GraphicsSettings.Instance.DpiY;
            }
        }

        /// <summary>
        /// Divides each value by the units-per-inch factor and rounds the result to an integer with
        /// Convert.ToInt32.
        /// </summary>
        protected Rectangle ConvertToInch(RectangleF rectangle)
        {
            return new Rectangle(
                Convert.ToInt32(rectangle.X / GetPageUnitToInchXQuotient()),
                Convert.ToInt32(rectangle.Y / GetPageUnitToInchYQuotient()),
                Convert.ToInt32(rectangle.Width / GetPageUnitToInchXQuotient()),
                Convert.ToInt32(rectangle.Height / GetPageUnitToInchYQuotient())
                );
        }

        /// <summary>
        /// Page units to dots: divided into inches, then multiplied by the DPI; for example, 25.4
        /// with PageUnit Millimeter at 96 DPI gives 96.
        /// </summary>
        protected float ConvertXToDots(float valueInPageUnit)
        {
            return (valueInPageUnit / GetPageUnitToInchXQuotient()) * GraphicsSettings.Instance.DpiX;
        }

        protected float ConvertYToDots(float valueInPageUnit)
        {
            return (valueInPageUnit / GetPageUnitToInchYQuotient()) * GraphicsSettings.Instance.DpiY;
        }

        /// <summary>
        /// converts page unit values to dots
        /// </summary>
        /// <param name="rectangleInPageUnit"></param>
        /// <returns></returns>
        protected Rectangle ConvertToDots(RectangleF rectangleInPageUnit)
        {
            return new Rectangle(
                Convert.ToInt32((rectangleInPageUnit.X / GetPageUnitToInchXQuotient()) * GraphicsSettings.Instance.DpiX),
                Convert.ToInt32((rectangleInPageUnit.Y / GetPageUnitToInchYQuotient()) * GraphicsSettings.Instance.DpiY),
                Convert.ToInt32((rectangleInPageUnit.Width / GetPageUnitToInchXQuotient()) * GraphicsSettings.Instance.DpiX),
                Convert.ToInt32((rectangleInPageUnit.Height / GetPageUnitToInchYQuotient()) * GraphicsSettings.Instance.DpiY)
                );
        }

        /// <summary>
        /// Builds a closed path from four straight edges and four quarter arcs of diameter 2 x
        /// radius, going clockwise from the top-left. The fill is drawn first and the outline after
        /// it, so the outline stays visible on top.
        /// </summary>
        protected void DrawRoundRectangle(Graphics graphics, Pen pen, float x, float y, float width, float height, float radius, Brush fillBrush)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddLine(x + radius, y, x + width - (radius * 2), y);
            path.AddArc(x + width - (radius * 2), y, radius * 2, radius * 2, 270, 90);
            path.AddLine(x + width, y + radius, x + width, y + height - (radius * 2));
            path.AddArc(x + width - (radius * 2), y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
            path.AddLine(x + width - (radius * 2), y + height, x + radius, y + height);
            path.AddArc(x, y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
            path.AddLine(x, y + height - (radius * 2), x, y + radius);
            path.AddArc(x, y, radius * 2, radius * 2, 180, 90);
            path.CloseFigure();

            if (fillBrush != null) { using (Region fillRegion = new Region(path)) { graphics.FillRegion(fillBrush, fillRegion); } }
            graphics.DrawPath(pen, path);

            path.Dispose();
        }

        /// <summary>
        /// Draws one circle per grid position, centred on locationX/locationY plus the index times
        /// the spacing. A null allowedPositions map means every position is drawn; otherwise it is
        /// indexed [x][y].
        /// </summary>
        protected void DrawGrid(Graphics graphics, Graphics clickMapGraphics, Pen pen, float locationX, float locationY, float distanceX, float distanceY, int countX, int countY, float markerSize, bool isBottomUp, Dictionary<int, Dictionary<int, bool>> allowedPositions)
        {

            float markerSizeHalf = markerSize / 2;

            for (float x = 0; x < countX; x++)
            {
                for (float y = 0; y < countY; y++)
                {
                    if (allowedPositions != null && !allowedPositions[(int)x][(int)y]) { continue; }

                    // In bottom-up mode the rows are mirrored: with countY = 8, row 0 is drawn at
                    // 7 x distanceY and row 7 at 0.
                    RectangleF grid = new RectangleF(
                        locationX - markerSizeHalf + x * distanceX,
                        isBottomUp ? locationY - markerSizeHalf + (countY - 1 - y) * distanceY : locationY - markerSizeHalf + y * distanceY,
                        markerSize,
                        markerSize
                        );
                    graphics.DrawEllipse(pen, grid);
                }
            }
        }

        /// <summary>
        /// SourceCopy writes pixels over the old ones without blending, so the click map keeps
        /// exact element colours that FindElementAt can match; OnPaint switches the visible bitmap
        /// to blending.
        /// </summary>
        private Graphics CreateGraphics(Bitmap bitmap)
        {
            Graphics bitmapGraphics = Graphics.FromImage(bitmap);
            bitmapGraphics.CompositingMode = CompositingMode.SourceCopy;
            bitmapGraphics.PageUnit = GraphicsUnit.Pixel;
            bitmapGraphics.PageScale = GraphicsSettings.Instance.PageScale;

            return bitmapGraphics;
        }

        /// <summary>
        /// Each paint draws the scene into two square bitmaps whose side is the larger client
        /// dimension, rotates both the same way, and then draws the visible one centred on the
        /// control. Any exception stops the paint and does not leave this method.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                // The square's side comes from the client size, not the clip rectangle.
                int clickMapSize = Math.Max(Width, Height);

                // The click map is swapped before the old one is disposed, so FindElementAt never
                // sees a disposed bitmap; with painting suppressed the new map stays empty, so hit
                // tests find nothing until a full paint.
                Bitmap previousClickMap = clickMap;
                clickMap = new Bitmap(clickMapSize, clickMapSize, pe.Graphics);
                if (previousClickMap != null) { previousClickMap.Dispose(); }

                using (Graphics clickMapGraphics = CreateGraphics(clickMap))
                {
                    clickMapGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                    clickMapGraphics.SmoothingMode = SmoothingMode.None;

                    int bitmapWidth = clickMapSize;
                    int bitmapHeight = clickMapSize;

                    using (Bitmap mainBitmap = new Bitmap(clickMapSize, clickMapSize, pe.Graphics))
                    using (Graphics mainGraphics = CreateGraphics(mainBitmap))
                    {
                        mainGraphics.CompositingMode = CompositingMode.SourceOver;
                        // The DPI of the bitmap graphics is stored in the shared settings before
                        // drawing, because the unit conversions read it from there.
                        GraphicsSettings.Instance.DpiX = mainGraphics.DpiX;
                        GraphicsSettings.Instance.DpiY = mainGraphics.DpiY;


                        if (!suppressPaint)
                        {
                            // Centres the background inside the bitmap in unscaled units. The
                            // first value is the horizontal shift taken from the width, despite
                            // its name; for example, a 600-pixel bitmap at PageScale 2 and a
                            // 200-dot background give (300 - 200) / 2 = 50.
                            float y = (mainBitmap.Width / GraphicsSettings.Instance.PageScale - GraphicsSettings.Instance.DimensionUnitToDots(backgroundWidth)) / 2;
                            float x = (mainBitmap.Height / GraphicsSettings.Instance.PageScale - GraphicsSettings.Instance.DimensionUnitToDots(backgroundHeight)) / 2;

                            mainGraphics.TranslateTransform(y, x, MatrixOrder.Append);
                            clickMapGraphics.TranslateTransform(y, x, MatrixOrder.Append);

                            // Paint handlers run on the control's own graphics, and the Clear that
                            // follows erases whatever they drew there.
                            base.OnPaint(pe);
                            OnPaint(mainGraphics, clickMapGraphics, pe.ClipRectangle);

                            // Both bitmaps are rotated the same way, so the click-map pixels stay
                            // aligned with what is shown.
                            mainBitmap.RotateFlip(GraphicsSettings.Instance.RotateFlip);
                            clickMap.RotateFlip(GraphicsSettings.Instance.RotateFlip);

                            pe.Graphics.Clear(this.BackColor);

                            // The square is centred on the longer side of the control: on a 400 x
                            // 600 control the 600 bitmap is drawn at X = -100; on a 600 x 400
                            // control it is drawn at Y = -100.
                            if (bitmapWidth == this.Width && bitmapHeight == this.Height)
                            {
                                bitmapX = 0;
                                bitmapY = 0;
                            }
                            else if (bitmapWidth > Width)
                            {
                                bitmapX = (int)((Width - bitmapWidth) * 0.5);
                                bitmapY = 0;
                            }
                            else
                            {
                                bitmapX = 0;
                                bitmapY = (int)((Height - bitmapHeight) * 0.5);
                            }

                            pe.Graphics.DrawImage(mainBitmap, bitmapX, bitmapY, bitmapWidth, bitmapHeight);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hook for subclasses: draw the visible scene into graphics and each clickable shape in
        /// its ClickMapColor into clickMapGraphics. Both already carry the centring translation,
        /// and the rotation is applied afterwards.
        /// </summary>
        protected virtual void OnPaint(Graphics graphics, Graphics clickMapGraphics, Rectangle clipRectangle)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Removing the handler matters because the singleton would otherwise keep a reference
            // to this panel and keep calling it.
            if (disposing && settingsChangedHandler != null)
            {
                GraphicsSettings.Instance.PropertyChanged -= settingsChangedHandler;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
