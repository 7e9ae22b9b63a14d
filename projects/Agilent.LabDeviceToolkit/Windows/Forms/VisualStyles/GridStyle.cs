/*
 * Holds colors, fonts and header settings for grids and list views, and paints owner-drawn column
 * headers with a two-band vertical gradient. The public handlers have the signatures of
 * DataGridView.CellPainting and the ListView DrawColumnHeader, DrawItem and DrawSubItem events.
 * Each header handler splits a rectangle into a top and a bottom band and passes them to
 * DrawHeader, which reads the shared HeaderGradientColors. The list view handlers also borrow a
 * device context from the native header control to paint the strip right of the last column.
 * Setters register an update only when the value changes, and three header setters also clear the
 * visual-styles flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles {
    public class GridStyle : LdtStyleComponent {
        private Color _foreColor;
        private Color _cellForeColor;
        private Color _backColor;
        private Color _cellBackColor;
        private Color _selectionForeColor;
        private Color _selectionBackColor;
        private Color _gridColor;
        private Color _headerForeColor;
        /// <summary>
        /// Shared with callers through HeaderGradientColors; edits made through that object
        /// register on it and leave the visual-styles flag untouched, unlike
        /// HeaderGradientBeginColor and HeaderGradientEndColor.
        /// </summary>
        private GradientColors _headerGradientColors;
        private bool _enableHeadersVisualStyles;
        /// <summary>
        /// Parts the grid paints over the gradient in dataGridView_CellPainting; Background is left
        /// out by default, so the gradient stays visible.
        /// </summary>
        private DataGridViewPaintParts _headerPaintParts;
        private Font _font;
        private Font _headerFont;

        public GridStyle() {
	        _foreColor = SystemColors.ControlText;
	        _backColor = SystemColors.AppWorkspace;
	        _cellForeColor = SystemColors.WindowText;
	        _cellBackColor = SystemColors.Window;
	        _selectionForeColor = SystemColors.HighlightText;
	        _selectionBackColor = SystemColors.Highlight;
	        _gridColor = SystemColors.ControlDark;
	        _headerForeColor = SystemColors.ControlText;
	        _headerGradientColors = new GradientColors();
	        // These calls go through the nested object's setters, so it registers its own updates
	        // during construction; with all four stops at the control color, the default header is
	        // a flat fill.
	        _headerGradientColors.GradientBegin = SystemColors.Control;
	        _headerGradientColors.GradientMiddle = SystemColors.Control;
	        _headerGradientColors.GradientMiddleEnd = SystemColors.Control;
	        _headerGradientColors.GradientEnd = SystemColors.Control;
	        _headerPaintParts = DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground;
	        _enableHeadersVisualStyles = true;
	        _font = SystemFonts.MenuFont;
	        _headerFont = SystemFonts.MenuFont;
        }

        void DrawHeader(Graphics graphics, Rectangle rectTop, Rectangle rectBottom) {
            // An area of zero means an empty band, which LinearGradientBrush rejects with an
            // exception; the bottom band is only painted when the top one was.
            if (rectTop.Width * rectTop.Height != 0) {
                Brush lg = new LinearGradientBrush(rectTop, _headerGradientColors.GradientBegin, _headerGradientColors.GradientMiddle, LinearGradientMode.Vertical);
                graphics.FillRectangle(lg, rectTop);
                lg.Dispose();

                if (rectBottom.Width * rectBottom.Height != 0) {
                    lg = new LinearGradientBrush(rectBottom, _headerGradientColors.GradientMiddleEnd, _headerGradientColors.GradientEnd, LinearGradientMode.Vertical);
                    graphics.FillRectangle(lg, rectBottom);
                    lg.Dispose();
                }
            }
        }

        public void dataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
            DataGridView dataGridView = sender as DataGridView;

            // Only header cells (row index -1) are drawn, and only when the grid's own
            // EnableHeadersVisualStyles is off; the style's field of the same name is not
            // consulted here.
            if (dataGridView != null && e.RowIndex == -1 && !dataGridView.EnableHeadersVisualStyles) {
                dataGridView.AutoResizeColumnHeadersHeight(e.ColumnIndex);
                // Splits the cell at half height minus one: a 24 pixel header gives a top band 11
                // high and a bottom band from Y+11 that is 13 high, so together they cover the
                // whole cell.
                Rectangle rectTop = new Rectangle(e.CellBounds.X, e.CellBounds.Y, e.CellBounds.Width, (e.CellBounds.Height / 2) - 1);
                Rectangle rectBottom = new Rectangle(e.CellBounds.X, rectTop.Bottom, e.CellBounds.Width, e.CellBounds.Height - rectTop.Height);
                DrawHeader(e.Graphics, rectTop, rectBottom);

                // The gradient goes down first and the grid then paints the chosen parts on top;
                // setting Handled stops default painting from covering it.
                e.Paint(e.CellBounds, _headerPaintParts);
                e.Handled = true;
            }
        }

        public void listView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e) {
            // The default background is drawn first, so the strip the bands leave uncovered at the
            // bottom still has a fill.
            e.DrawBackground();

            // For a 24 pixel header the top band is 9 high and the bottom band runs from Y+9 for
            // 13, ending 2 pixels short of the bottom.
            Rectangle rectTop = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, (e.Bounds.Height / 2) - 3);
            Rectangle rectBottom = new Rectangle(e.Bounds.X, rectTop.Bottom, e.Bounds.Width, e.Bounds.Height - rectTop.Height - 2);
            DrawHeader(e.Graphics, rectTop, rectBottom);

            // Extend the gradient to any area right to the last column. Under Mono the header is no
            // window of its own (LVM_GETHEADER answers 0) and user32 has no GetDC: the strip stays.
            var headerHandle = User32.GetHeaderControl(e.Header.ListView);
            if (e.Header.ListView.Columns.Count > 0 && headerHandle != IntPtr.Zero) {
                var dc = User32.GetDC(headerHandle);
                var gx = Graphics.FromHdc(dc);
                // Sums the column widths to find where the last column ends: columns of 100 and 80
                // start the extra strip at x = 179, overlapping the last column by one pixel.
                int totalWidth = 0;
                for (int i = 0; i < e.Header.ListView.Columns.Count; i++) {
                    totalWidth += e.Header.ListView.Columns[i].Width;
                }

                // The strip's width is the header DC's whole visible clip width, so it runs on to
                // the header's right edge, and drawing beyond that edge is clipped.
                rectTop = new Rectangle(totalWidth - 1, e.Bounds.Y, (int)gx.VisibleClipBounds.Width, (e.Bounds.Height / 2) - 3);
                rectBottom = new Rectangle(totalWidth - 1, rectTop.Bottom, (int)gx.VisibleClipBounds.Width, e.Bounds.Height - rectTop.Height - 2);
                DrawHeader(gx, rectTop, rectBottom);

                // The Graphics is disposed before ReleaseDC because it still uses the borrowed
                // device context.
                gx.Dispose();

                User32.ReleaseDC(headerHandle, dc);
            }

            Size textSize = TextRenderer.MeasureText(e.Header.Text, _headerFont);
            // Centres the text vertically, then lifts it 2 pixels: a 24 pixel header with text 15
            // high gives y = Y + 12 - 7 - 2 = Y + 3.
            float y = e.Bounds.Location.Y + (e.Bounds.Height / 2) - (textSize.Height / 2) - 2;
            using (Brush textBrush = new SolidBrush(_headerForeColor)) {
                // Text uses the style's header font and color, not the list view's own.
                if (e.Header.TextAlign == HorizontalAlignment.Center)
                    e.Graphics.DrawString(e.Header.Text, _headerFont, textBrush, e.Bounds.Location.X + e.Bounds.Width / 2 - textSize.Width / 2, y);
                else if (e.Header.TextAlign == HorizontalAlignment.Left)
                    e.Graphics.DrawString(e.Header.Text, _headerFont, textBrush, e.Bounds.Location.X, y);
                else if (e.Header.TextAlign == HorizontalAlignment.Right)
                    e.Graphics.DrawString(e.Header.Text, _headerFont, textBrush, e.Bounds.Location.X + e.Bounds.Width - textSize.Width, y);
            }
        }

        public void listView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e) {
            // Subitems are left entirely to default drawing.
            e.DrawDefault = true;
        }

        /// <summary>
        /// Runs on every item draw, so the strip beside the last column is repainted whenever rows
        /// are drawn. Its height comes from the header DC's clip bounds because e.Bounds here is
        /// the row, not the header.
        /// </summary>
        public void listView_DrawItem(object sender, DrawListViewItemEventArgs e) {
            // Extend the gradient to any area right to the last column (as above, not under Mono)
            var headerHandle = User32.GetHeaderControl(e.Item.ListView);
            if (e.Item.ListView.Columns.Count > 0 && headerHandle != IntPtr.Zero) {
                var dc = User32.GetDC(headerHandle);
                var gx = Graphics.FromHdc(dc);
                int totalWidth = 0;
                for (int i = 0; i < e.Item.ListView.Columns.Count; i++) {
                    totalWidth += e.Item.ListView.Columns[i].Width;
                }

                var rectTop = new Rectangle(totalWidth - 1, (int)gx.VisibleClipBounds.Y, (int)gx.VisibleClipBounds.Width, (int)(gx.VisibleClipBounds.Height / 2 - 3));
                var rectBottom = new Rectangle(totalWidth - 1, rectTop.Bottom, (int)gx.VisibleClipBounds.Width, (int)(gx.VisibleClipBounds.Height - rectTop.Height - 2));
                DrawHeader(gx, rectTop, rectBottom);

                gx.Dispose();
                User32.ReleaseDC(headerHandle, dc);
            }

            // Default drawing still paints the item itself.
            e.DrawDefault = true;
        }

        public Color ForeColor {
            get => _foreColor;
            set {
                if (value != _foreColor) {
                    _foreColor = value;
                    RegisterUpdate("ForeColor");
                }
            }
        }

        public Color CellForeColor {
            get => _cellForeColor;
            set {
                if (value != _cellForeColor) {
                    _cellForeColor = value;
                    RegisterUpdate("CellForeColor");
                }
            }
        }

        public Color BackColor {
            get => _backColor;
            set {
                if (value != _backColor) {
                    _backColor = value;
                    RegisterUpdate("BackColor");
                }
            }
        }

        public Color CellBackColor {
            get => _cellBackColor;
            set {
                if (value != _cellBackColor) {
                    _cellBackColor = value;
                    RegisterUpdate("CellBackColor");
                }
            }
        }

        public Color SelectionForeColor {
            get => _selectionForeColor;
            set {
                if (value != _selectionForeColor) {
                    _selectionForeColor = value;
                    RegisterUpdate("SelectionForeColor");
                }
            }
        }

        public Color SelectionBackColor {
            get => _selectionBackColor;
            set {
                if (value != _selectionBackColor) {
                    _selectionBackColor = value;
                    RegisterUpdate("SelectionBackColor");
                }
            }
        }

        public Color GridColor {
            get => _gridColor;
            set {
                if (value != _gridColor) {
                    _gridColor = value;
                    RegisterUpdate("GridColor");
                }
            }
        }

        public Color HeaderForeColor {
            get => _headerForeColor;
            set {
                if (value != _headerForeColor) {
                    _headerForeColor = value;
                    RegisterUpdate("HeaderForeColor");
                }
            }
        }

        /// <summary>
        /// The only way to reach the middle stops; HeaderGradientBeginColor and
        /// HeaderGradientEndColor wrap just the outer two.
        /// </summary>
        public GradientColors HeaderGradientColors => _headerGradientColors;

        public Color HeaderGradientBeginColor {
            get => _headerGradientColors.GradientBegin;
            set {
                if (value != _headerGradientColors.GradientBegin) {
                    // Setting a custom header color turns header visual styles off by writing the
                    // field directly, so no "EnableHeadersVisualStyles" update is registered for
                    // that change.
                    _enableHeadersVisualStyles = false;
                    _headerGradientColors.GradientBegin = value;
                    RegisterUpdate("HeaderGradientBeginColor");
                }
            }
        }

        public Color HeaderGradientEndColor {
            get => _headerGradientColors.GradientEnd;
            set {
                if (value != _headerGradientColors.GradientEnd) {
                    _enableHeadersVisualStyles = false;
                    _headerGradientColors.GradientEnd = value;
                    RegisterUpdate("HeaderGradientEndColor");
                }
            }
        }

        public DataGridViewPaintParts HeaderPaintParts {
            get => _headerPaintParts;
            set {
                if (value != _headerPaintParts) {
                    // The same rule applies here: changing the paint parts clears the flag without
                    // registering an update for it.
                    _enableHeadersVisualStyles = false;
                    _headerPaintParts = value;
                    RegisterUpdate("HeaderPaintParts");
                }
            }
        }

        public bool EnableHeadersVisualStyles {
            get => _enableHeadersVisualStyles;
            set {
                if (value != _enableHeadersVisualStyles) {
                    _enableHeadersVisualStyles = value;
                    RegisterUpdate("EnableHeadersVisualStyles");
                }
            }
        }

        public Font HeaderFont {
            get => _headerFont;
            set {
                if (value != _headerFont) {
                    _headerFont = value;
                    RegisterUpdate("HeaderFont");
                }
            }
        }

        public Font Font {
            get => _font;
            set {
                if (value != _font) {
                    _font = value;
                    RegisterUpdate("Font");
                }
            }
        }
    }
}
