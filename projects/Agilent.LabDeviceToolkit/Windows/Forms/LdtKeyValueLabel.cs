using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Displays a key and a value side by side in two columns.
    /// </summary>
    public class LdtKeyValueLabel : Control
    {
        #region Private Variables

        private int _spacerWidth;
        private Font _keyFont;
        private Color _keyForeColor;
        private string _keyText;
        private ContentAlignment _keyTextAlignment;
        private int _keyWidth;
        private bool _keyVisible;
        private Font _valueFont;
        private Color _valueForeColor;
        private string _valueText;
        private ContentAlignment _valueTextAlignment;
        private float _fontScaleFactor;
        private ITextRenderer _textRenderer;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of a two-column label
        /// </summary>
        public LdtKeyValueLabel()
            : base()
        {
            // UserPaint with double buffering means OnPaint draws everything. ResizeRedraw
            // repaints when the control is resized.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);

            //Variable Initialization
            _spacerWidth = 2;
            // A factor of 1.0 draws the fonts at their set size.
            _fontScaleFactor = 1.0f;

            _keyVisible = true;
            _keyForeColor = SystemColors.ControlText;
            _keyText = "Key";
            _keyTextAlignment = ContentAlignment.MiddleRight;
            _keyWidth = 50;

            _valueForeColor = SystemColors.ControlText;
            _valueText = "Value";
            _valueTextAlignment = ContentAlignment.MiddleLeft;

            // Text is drawn through a replaceable renderer so callers can swap the drawing method.
            _textRenderer = StandardTextRenderer.Instance;
        }

        #endregion

        #region Properties

        #region Hidden
        /// <summary>
        /// Always returns false.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool AutoSize
        {
            get
            {
                // This is fixed at false so the control keeps its set size, and the setter ignores
                // values.
                return false;
            }
            set
            {
            }
        }


        /// <summary>
        /// This class doesn't use the Text property don't allow designers to set it to something.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string Text
        {
            get
            {
                // This hides Control.Text with a constant. Values set through this property are
                // discarded.
                return "Text";
            }
            set
            {
            }
        }

        /// <summary>
        /// Instead of the ForeColor property use ValueForeColor and KeyForeColor.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override Color ForeColor
        {
            get
            {
                // Callers see Transparent, because each column has its own color.
                return Color.Transparent;
            }
            set
            {
            }
        }

        /// <summary>
        /// Instead of the Font property use ValueFont and KeyFont.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override Font Font
        {
            get
            {
                // The value is fixed, and each column uses its own font instead.
                return SystemFonts.DefaultFont;
            }
            set
            {
            }
        }
        #endregion

        /// <summary>
        /// A factor to scale the font with. The size of the font as set by the ValueFont and KeyFont properties are multipled by this factor before they are used. For example, if FontScaleFactor is 1.2 the displayed font will be 120% (20% larger) than the size set in the font property.
        /// </summary>
        [Browsable(true), DefaultValue(1.0f), Category("Appearance")]
        public float FontScaleFactor
        {
            get { return _fontScaleFactor; }
            set
            {
                // An unchanged value skips the repaint.
                if (_fontScaleFactor == value) { return; }

                // The check applies to the incoming value.
                if (value <= 0.0f) { throw new ArgumentOutOfRangeException("value"); }

                _fontScaleFactor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// This object is responsible for rendering text.
        /// </summary>
        [Browsable(false)]
        public ITextRenderer TextRenderer
        {
            get { return _textRenderer; }
            set
            {
                // Null is rejected because OnPaint calls the renderer without checking.
                if (value == null) { throw new ArgumentNullException("value"); }

                _textRenderer = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The Key column will be this wide.
        /// </summary>
        [Browsable(true), DefaultValue(50), Category("Layout")]
        public int KeyWidth
        {
            get { return _keyWidth; }
            set
            {
                // Zero is allowed and gives an empty key column.
                if (value < 0) { throw new ArgumentOutOfRangeException("value"); }

                _keyWidth = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The white space between the key and the value column will be this size.
        /// </summary>
        [Browsable(true), DefaultValue(2), Category("Layout")]
        public int SpacerWidth
        {
            get { return _spacerWidth; }
            set
            {
                // Zero puts the value column directly against the key column.
                if (value < 0) { throw new ArgumentOutOfRangeException("value"); }

                _spacerWidth = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The color used to draw the Value.
        /// </summary>
        [Browsable(true), Category("Appearance")]
        public Color ValueForeColor
        {
            get { return _valueForeColor; }
            set
            {
                _valueForeColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The color used to draw the Key.
        /// </summary>
        [Browsable(true), Category("Appearance")]
        public Color KeyForeColor
        {
            get { return _keyForeColor; }
            set
            {
                _keyForeColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The text in the Key column.
        /// </summary>
        [Browsable(true), DefaultValue("Key"), Category("Appearance")]
        public string KeyText
        {
            get { return _keyText; }
            set
            {
                // Null is stored as given and passed straight to the renderer.
                _keyText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The text in the Value column.
        /// </summary>
        [Browsable(true), DefaultValue("Value"), Category("Appearance")]
        public string ValueText
        {
            get { return _valueText; }
            set
            {
                _valueText = value;
                Invalidate();
            }
        }

        [Browsable(true), Category("Appearance")]
        public Font KeyFont
        {
            get { return _keyFont; }
            set
            {
                // This is read in OnPaint to build the scaled key font.
                _keyFont = value;
                Invalidate();
            }
        }

        [Browsable(true), Category("Appearance")]
        public Font ValueFont
        {
            get { return _valueFont; }
            set
            {
                // This is read in OnPaint to build the scaled value font.
                _valueFont = value;
                Invalidate();
            }
        }

        [Browsable(true), Category("Appearance")]
        public ContentAlignment KeyTextAlignment
        {
            get { return _keyTextAlignment; }
            set
            {
                _keyTextAlignment = value;
                Invalidate();
            }
        }

        [Browsable(true), Category("Appearance")]
        public ContentAlignment ValueTextAlignment
        {
            get { return _valueTextAlignment; }
            set
            {
                _valueTextAlignment = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Indicates if the Key column is visible.
        /// </summary>
        [Browsable(true), Category("Behavoir"), DefaultValue(true)]
        public bool KeyVisible
        {
            get { return _keyVisible; }
            set
            {
                // An unchanged value skips the repaint.
                if (_keyVisible == value) { return; }

                _keyVisible = value;
                Invalidate();
            }
        }
        #endregion

        #region Control Overrides

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Calculate destination rectangles
            Rectangle keyRectangle = new Rectangle(Padding.Left, Padding.Top, _keyWidth, Height - Padding.Top - Padding.Bottom);
            // The value column takes the width left after the key column, the spacer and the right
            // padding.
            Rectangle valueRectangle;

            if (_keyVisible)
            {
                // For example, Width 200, padding 0, key 50 and spacer 2 give a value column at
                // X=52 that is 148 wide.
                valueRectangle = new Rectangle(keyRectangle.Left + keyRectangle.Width + _spacerWidth, Padding.Top, Width - (keyRectangle.Left + keyRectangle.Width + _spacerWidth) - Padding.Right, Height - Padding.Top - Padding.Bottom);
            }
            else
            {
                // When the key is hidden, the value column spans the full padded width.
                valueRectangle = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Left - Padding.Right, Height - Padding.Top - Padding.Bottom);
            }

            // Clip destination rectangles with the clip rectangle
            Rectangle keyDestRectangle = Rectangle.Intersect(keyRectangle, e.ClipRectangle);
            // Each column is drawn only if its area overlaps the region being repainted.
            Rectangle valueDestRectangle = Rectangle.Intersect(valueRectangle, e.ClipRectangle);

            // Draw
            if (_keyVisible && !IsRectangleEmpty(keyDestRectangle))
            {
                // The full rectangle is passed rather than the clipped one, so alignment does not
                // shift during partial repaints. The font is rebuilt on each paint with its size
                // times the scale factor.
                Font keyBaseFont = _keyFont ?? SystemFonts.DefaultFont;
                using (Font keyFont = new Font(keyBaseFont.FontFamily, keyBaseFont.Size * _fontScaleFactor, keyBaseFont.Style))
                {
                    _textRenderer.Render(keyRectangle, _keyText, keyFont, _keyForeColor, _keyTextAlignment, e.Graphics);
                }
            }

            if (!IsRectangleEmpty(valueDestRectangle))
            {
                // For example, a 10 point font with factor 1.2 is drawn at 12 points.
                Font valueBaseFont = _valueFont ?? SystemFonts.DefaultFont;
                using (Font valueFont = new Font(valueBaseFont.FontFamily, valueBaseFont.Size * _fontScaleFactor, valueBaseFont.Style))
                {
                    _textRenderer.Render(valueRectangle, _valueText, valueFont, _valueForeColor, _valueTextAlignment, e.Graphics);
                }
            }
        }

        private static bool IsRectangleEmpty(Rectangle rect)
        {
            // Either side being zero counts as empty.
            return rect.Width * rect.Height == 0;
        }
        #endregion
    }
}
