/*
 * Shows a sample container as a rounded plate with reflector marks and a grid of sample positions,
 * each drawn as a labelled circle. ApplyContainerData builds the reflectors and the elements from
 * the first grid of the first plate of the first location, and the panel's paint pass calls the
 * three-argument OnPaint to draw the background, the reflectors and each element in turn. Circles
 * are also filled into the click map in their own colours, so a mouse click finds the circle under
 * the pointer and toggles its Selected flag. IsShowFrontAtBottom mirrors the layout vertically.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class HathiContainerView : HathiContainerPanel
    {
        private bool isShowFrontAtBottom;

        /// <summary>
        /// Upper and lower point sizes that GetAdjustedFont tries when it shrinks a label to fit
        /// its circle.
        /// </summary>
        public int MaxFontSize
        {
            get { return maxFontSize; }
            set { maxFontSize = value; Invalidate(); }
        }
        protected int maxFontSize;

        public int MinFontSize
        {
            get { return minFontSize; }
            set { minFontSize = value; Invalidate(); }
        }
        protected int minFontSize;

        /// <summary>
        /// Setting this only repaints; the scale is refitted later by the panel's Layout handler or
        /// by a rotation change.
        /// </summary>
        public bool AutoScale
        {
            set
            {
                if (autoScale == value) { return; }

                autoScale = value;
                Invalidate();
            }
            get
            {
                return autoScale;
            }
        }

        private IContainer components = null;

        public HathiContainerView()
        {
            InitializeComponent();

            // The largest label size starts at the control's font size, rounded down to a whole
            // point.
            this.maxFontSize = (int)Font.Size;
            this.minFontSize = 1;

            // The list must exist before CreateDefaultReflectors runs, because that method clears
            // it first.
            this.reflectors = new NotifyingList<HathiContainerCylinder>();
            CreateDefaultReflectors();

            this.ForeColorChanged += (a, b) =>
            {
                Invalidate();
            };
            this.MouseClick += HathiContainerView_MouseClick;
        }

        public bool IsShowFrontAtBottom
        {
            get { return isShowFrontAtBottom; }
            // Changing the orientation rebuilds the three default reflectors, which replaces any
            // reflectors taken from container data.
            set
            {
                if (isShowFrontAtBottom == value) { return; }

                isShowFrontAtBottom = value;
                CreateDefaultReflectors();
                Invalidate();
            }
        }

        public NotifyingList<HathiContainerCylinder> Reflectors
        {
            get { return reflectors; }
        }
        private NotifyingList<HathiContainerCylinder> reflectors;

        /// <summary>
        /// Replaces all content. Reflectors come from every refmark, but the grid comes only from
        /// the first grid of the first plate of the first location; if any of these is missing,
        /// only the reflectors are shown.
        /// </summary>
        public void ApplyContainerData(CustomContainerData data)
        {
            ClearElements();

            Reflectors.Clear();

            float reflectorDiameter = 10;

            foreach (CustomContainerDataRefmark refmark in data.Refmarks)
            {
                // Each refmark is centred across the width, moved by PosX, and placed half the
                // height away from the top, moved by PosY; with Width 108, Height 212,
                // RadiusAverage 5 and PosX 0, the diameter is 10 and x is 49, while y is 101 +
                // PosY front-at-bottom and 101 - PosY otherwise.
                reflectorDiameter = 2 * (float)refmark.RadiusAverage;

                float y;

                if (isShowFrontAtBottom)
                {
                    y = BackgroundHeight / 2 - (float)(refmark.RadiusAverage - refmark.PosY);
                }
                else
                {
                    y = BackgroundHeight / 2 - (float)(refmark.RadiusAverage + refmark.PosY);
                }

                HathiContainerCylinder refmarkCylinder = new HathiContainerCylinder(1, new PointF((BackgroundWidth - reflectorDiameter) / 2 - refmark.PosX, y), reflectorDiameter, Color.White, Color.Silver);
                Reflectors.Add(refmarkCylinder);
            }

            CustomContainerDataLocation location = null;
            CustomContainerDataPlate plate = null;
            CustomContainerDataGrid grid = null;

            if (data.Locations.Count > 0 && data.Locations[0].Plates.Count > 0 && data.Locations[0].Plates[0].Grids.Count > 0)
            {
                location = data.Locations[0];
                plate = data.Locations[0].Plates[0];
                grid = data.Locations[0].Plates[0].Grids[0];
            }

            if (grid != null)
            {
                // The rotation is reset, so the grid is laid out unrotated.
                GraphicsSettings.Instance.RotateFlip = RotateFlipType.RotateNoneFlipNone;

                //internal Hathi rotates plate and container. So x and y must be exchanged
                float locationX = grid.OffsetX;
                float locationY = grid.OffsetY;

                // An offset of zero means the grid is centred, and X is centred along the
                // background height because the axes are swapped; for example, with a height of
                // 212, 8 points and a spacing of 9, the offset is (212 - 63) / 2 = 74.5.
                if (locationX == 0)
                {
                    locationX = (float)((BackgroundHeight - ((grid.NumberOfPointsX - 1) * grid.DistanceX)) / 2);
                }
                if (locationY == 0)
                {
                    locationY = (float)((BackgroundWidth - ((grid.NumberOfPointsY - 1) * grid.DistanceY)) / 2);
                }

                // X and Y values are passed crosswise, matching the axis swap noted above.
                HathiContainerGrid dataGrid = new HathiContainerGrid(locationY,
                    locationX,
                    (float)grid.DistanceY,
                    (float)grid.DistanceX,
                    grid.NumberOfPointsY,
                    grid.NumberOfPointsX,
                    Color.Turquoise, 0.5f,
                    isShowFrontAtBottom
                    );

                // The grid is added first, so it gets the first click-map colour of this batch,
                // before the sample circles.
                AddElement(dataGrid);

                Color sampleColor = Color.LightCyan;
                Color markerColor = Color.FromArgb(41, 51, 71);

                // DiameterX sets both the width and the height of each circle, so the circles are
                // round.
                float sampleDiameter = grid.DiameterX;

                for (int x1 = 0; x1 < dataGrid.CountX; x1++)
                {
                    for (int y1 = 0; y1 < dataGrid.CountY; y1++)
                    {
                        if (!dataGrid.AllowedPositions[x1][y1]) { continue; }

                        PointF point = dataGrid[x1, y1];

                        // The circle's position is its top-left corner, so half the diameter is
                        // subtracted from the grid point; the label is the 1-based column and row,
                        // e.g. "1,1".
                        HathiContainerCylinder cylinder = new HathiContainerCylinder(new PointF(point.X - (sampleDiameter * 0.5f), point.Y - (sampleDiameter * 0.5f)), sampleDiameter, sampleColor, markerColor);
                        cylinder.PenWidth = 2f;
                        cylinder.Text = string.Format("{0},{1}", x1 + 1, y1 + 1);

                        AddElement(cylinder);
                    }
                }
            }
        }

        /// <summary>
        /// Only elements drawn into the click map can be hit, which is why reflectors can never be
        /// selected here.
        /// </summary>
        private void HathiContainerView_MouseClick(object sender, MouseEventArgs e)
        {
            HathiContainerElement element = FindElementAt(e.Location);

            if (element != null)
            {
                element.Selected = !element.Selected;
                Invalidate();
            }
        }

        /// <summary>
        /// Builds three 10-unit reflectors set 5 units in from the edges: one centred at one end
        /// and two in the corners of the other end. With Width 108 and Height 212 the centred one
        /// is at x 49, the corner ones at x 5 and 93, and front-at-bottom puts the centred one at y
        /// 197.
        /// </summary>
        public void CreateDefaultReflectors()
        {
            reflectors.Clear();

            float cylinderDiameter = 10;

            // cross-hair top
            float y0, y1;

            if (isShowFrontAtBottom)
            {
                y0 = backgroundHeight - cylinderDiameter - 5;
                y1 = 5;
            }
            else
            {
                y0 = 5;
                y1 = backgroundHeight - cylinderDiameter - 5;
            }

            HathiContainerCylinder cylinder = new HathiContainerCylinder(1, new PointF((backgroundWidth - cylinderDiameter) / 2, y0), cylinderDiameter, Color.White, Color.Silver);
            cylinder.PenWidth = 1.25f;
            reflectors.Add(cylinder);

            // cross-hair bottom
            cylinder = new HathiContainerCylinder(1, new PointF(5, y1), cylinderDiameter, Color.White, Color.Silver);
            cylinder.PenWidth = 1.25f;
            reflectors.Add(cylinder);

            cylinder = new HathiContainerCylinder(1, new PointF(backgroundWidth - cylinderDiameter - 5, y1), cylinderDiameter, Color.White, Color.Silver);
            cylinder.PenWidth = 1.25f;
            reflectors.Add(cylinder);
        }

        protected void PaintBackground(Graphics graphics, Rectangle clipRectangle, bool showReflectors, bool frontAtBottom)
        {
            // The plate uses the control's Pen for its outline; its sizes go through
            // ConvertXToDots and ConvertYToDots, which work from the page unit.
            using (Brush backBrush = new SolidBrush(Color.FromArgb(73, 82, 104)))
            {
                DrawRoundRectangle(
                    graphics,
                    Pen, 0, 0,
                    ConvertXToDots(backgroundWidth),
                    ConvertYToDots(backgroundHeight),
                    ConvertXToDots(backgroundCornerRadius),
                    backBrush
                    );
            }

            if (showReflectors) { PaintReflectors(graphics, clipRectangle, frontAtBottom); }
        }

        protected void PaintReflectors(Graphics graphics, Rectangle clipRectangle, bool frontAtBottom)
        {
            // A null click-map graphics is passed, so reflectors are drawn but never hit-tested.
            foreach (HathiContainerCylinder cylinder in (List<HathiContainerCylinder>)reflectors)
            {
                PaintCylinder(graphics, null, clipRectangle, cylinder);
            }
        }

        protected void PaintGrid(Graphics graphics, Graphics clickMapGraphics, Rectangle clipRectangle, HathiContainerGrid grid)
        {
            // The grid's orientation is refreshed from the view on each paint, so it follows
            // IsShowFrontAtBottom.
            grid.IsBottomUp = IsShowFrontAtBottom;

            DrawGrid(graphics, clickMapGraphics, grid.Pen,
                GraphicsSettings.Instance.DimensionUnitToDots(grid.X),
                GraphicsSettings.Instance.DimensionUnitToDots(grid.Y),
                GraphicsSettings.Instance.DimensionUnitToDots(grid.DistanceX),
                GraphicsSettings.Instance.DimensionUnitToDots(grid.DistanceY),
                grid.CountX, grid.CountY,
                GraphicsSettings.Instance.DimensionUnitToDots(grid.MarkerSize),
                grid.IsBottomUp,
                grid.AllowedPositions);
        }

        /// <summary>
        /// Maps the nine ContentAlignment values to a vertical and a horizontal StringAlignment
        /// pair.
        /// </summary>
        protected void DrawText(Graphics graphics, RectangleF dimension, ContentAlignment textAlignment, string text, Font font, FontStyle fontStyle, Color foreColor)
        {
            switch (textAlignment)
            {
                case ContentAlignment.BottomCenter:
                    DrawText(graphics, dimension, StringAlignment.Far, StringAlignment.Center, text, font, fontStyle, foreColor);
                    break;
                case ContentAlignment.BottomLeft:
                    DrawText(graphics, dimension, StringAlignment.Far, StringAlignment.Near, text, font, fontStyle, foreColor);
                    break;
                case ContentAlignment.BottomRight:
                    DrawText(graphics, dimension, StringAlignment.Far, StringAlignment.Far, text, font, fontStyle, foreColor);
                    break;
                case ContentAlignment.MiddleCenter:
                    DrawText(graphics, dimension, StringAlignment.Center, StringAlignment.Center, text, font, fontStyle, foreColor);
                    break;
                case ContentAlignment.MiddleLeft:
                    DrawText(graphics, dimension, StringAlignment.Center, StringAlignment.Near, text, font, fontStyle, foreColor);
                    break;
                case ContentAlignment.MiddleRight:
                    DrawText(graphics, dimension, StringAlignment.Center, StringAlignment.Far, text, font, fontStyle, foreColor);
                    break;
                case ContentAlignment.TopCenter:
                    DrawText(graphics, dimension, StringAlignment.Near, StringAlignment.Center, text, font, fontStyle, foreColor);
                    break;
                case ContentAlignment.TopLeft:
                    DrawText(graphics, dimension, StringAlignment.Near, StringAlignment.Near, text, font, fontStyle, foreColor);
                    break;
                case ContentAlignment.TopRight:
                    DrawText(graphics, dimension, StringAlignment.Near, StringAlignment.Far, text, font, fontStyle, foreColor);
                    break;
            }
        }

        /// <summary>
        /// Empty or null text draws nothing. The font passed in (or the control's font when null)
        /// is copied with the requested style and then shrunk to fit the width of the given
        /// rectangle, and both temporary fonts are disposed.
        /// </summary>
        protected void DrawText(Graphics graphics, RectangleF dimensions, StringAlignment verticalAlignment, StringAlignment horizontalAlignment, string text, Font font, FontStyle fontStyle, Color textColor)
        {
            if (string.IsNullOrEmpty(text)) { return; }

            Font nonNullFont = font == null ? new Font(Font, fontStyle) : new Font(font, fontStyle);
            font = nonNullFont;

            using (nonNullFont)
            {
                using (StringFormat text_style = new StringFormat())
                {
                    text_style.LineAlignment = verticalAlignment;
                    text_style.Alignment = horizontalAlignment;
                    // NoWrap keeps each label on one line, which is what GetAdjustedFont measures.
                    text_style.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

                    using (Brush newTextBrush = new SolidBrush(textColor))
                    {
                        font = GetAdjustedFont(graphics, text, font, (int)dimensions.Width, true);
                        using (font)
                        {
                            graphics.DrawString(text, font, newTextBrush, dimensions, text_style);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries whole point sizes from maxFontSize down to minFontSize and returns the first one
        /// whose measured width, rounded, is strictly less than maxWidth. For example, with a width
        /// of 20 and measured widths of 24, 21 and 19 at sizes 9, 8 and 7, it returns size 7. If
        /// maxFontSize is below minFontSize, the loop never runs. The caller owns the returned
        /// font, except for the fallback that hands back originalFont itself.
        /// </summary>
        protected Font GetAdjustedFont(Graphics graphics, string text, Font originalFont, int maxWidth, bool smallestOnFail)
        {
            for (int adjustedSize = maxFontSize; adjustedSize >= minFontSize; adjustedSize--)
            {
                Font testFont = new Font(originalFont.Name, adjustedSize, originalFont.Style);
                SizeF adjustedSizeNew = graphics.MeasureString(text, testFont);
                if (maxWidth > Convert.ToInt32(adjustedSizeNew.Width))
                {
                    return testFont;
                }
                testFont.Dispose();
            }

            if (smallestOnFail)
            {
                return new Font(originalFont.Name, minFontSize, originalFont.Style);
            }
            else
            {
                return originalFont;
            }
        }

        protected PointF GetCenter(RectangleF dimension)
        {
            return new PointF(dimension.X + dimension.Width / 2, dimension.Y + dimension.Height / 2);
        }

        /// <summary>
        /// The circle is moved by half the pen width in dots, and its diameter is reduced by half
        /// the PenWidth. Selected circles get an outline in SelectedColor, the rest use the
        /// cylinder's pen brush, and the label is fitted to the circle's width.
        /// </summary>
        protected void PaintCylinder(Graphics graphics, Graphics clickMapGraphics, Rectangle clipRectangle, HathiContainerCylinder cylinder)
        {
            float penWidthHalf = GraphicsSettings.Instance.DimensionUnitToDots(cylinder.Pen.Width) / 2;

            RectangleF ellipse = new RectangleF(
                penWidthHalf + GraphicsSettings.Instance.DimensionUnitToDots(cylinder.Location.X),
                penWidthHalf + GraphicsSettings.Instance.DimensionUnitToDots(cylinder.Location.Y),
                GraphicsSettings.Instance.DimensionUnitToDots(cylinder.Diameter - cylinder.PenWidth / 2),
                GraphicsSettings.Instance.DimensionUnitToDots(cylinder.Diameter - cylinder.PenWidth / 2)
                );

            graphics.FillEllipse(cylinder.Brush, ellipse);

            using (Pen pen = cylinder.Selected ? new Pen(SelectedColor, GraphicsSettings.Instance.DimensionUnitToDots(cylinder.PenWidth)) : new Pen(cylinder.Pen.Brush, GraphicsSettings.Instance.DimensionUnitToDots(cylinder.PenWidth)))
            {
                graphics.DrawEllipse(pen, ellipse);
            }

            DrawText(graphics, ellipse, ContentAlignment.MiddleCenter, cylinder.Text, this.Font, FontStyle.Regular, labelForeColor);


            // Only the fill goes into the click map, so the part of the outline that lies outside
            // the ellipse does not register a hit.
            if (clickMapGraphics != null)
            {
                Color color = cylinder.ClickMapColor;
                using (Brush newBrush = new SolidBrush(color))
                {
                    clickMapGraphics.FillEllipse(newBrush, ellipse);
                }
            }
        }

        protected void PaintElement(Graphics graphics, Graphics clickMapGraphics, Rectangle clipRectangle, HathiContainerElement element)
        {
            // Grids and cylinders are painted; any other element type is skipped.
            if (element is HathiContainerGrid)
            {
                PaintGrid(graphics, clickMapGraphics, clipRectangle, element as HathiContainerGrid);
            }
            else if (element is HathiContainerCylinder)
            {
                PaintCylinder(graphics, clickMapGraphics, clipRectangle, element as HathiContainerCylinder);
            }
        }

        protected override void OnPaint(Graphics graphics, Graphics clickMapGraphics, Rectangle clipRectangle)
        {
            // The background goes into the click map too; its fill colour does not have the (R,
            // 255, 255) form of element colours, so clicks on bare background match no element.
            PaintBackground(graphics, clipRectangle, true, isShowFrontAtBottom);
            PaintBackground(clickMapGraphics, clipRectangle, true, isShowFrontAtBottom);

            // Elements are painted group by group in the order the keys are enumerated, so a shape
            // painted later covers an earlier one in both bitmaps.
            foreach (int zOrder in elements.Keys)
            {
                foreach (HathiContainerElement element in elements[zOrder])
                {
                    PaintElement(graphics, clickMapGraphics, clipRectangle, element);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
