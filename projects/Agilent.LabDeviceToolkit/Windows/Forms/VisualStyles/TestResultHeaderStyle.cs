/*
 * Holds the layout and colors of a test result header made of key/value items. It covers the
 * background renderer, padding and back color, item spacing, key column width, fonts, alignments,
 * text renderer, header position, and one fore color per test status. Most setters return early
 * when the value is unchanged, then check the new value, and only then store it and call the
 * inherited RegisterUpdate with the property name. BackColor and ItemDefaultFont skip the change
 * check and report every assignment. Numeric sizes reject negatives, and the two renderers and the
 * key font reject null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class TestResultHeaderStyle : LdtStyleComponent
    {
        private IBackgroundRenderer _backgroundRenderer;
        private Padding _padding;
        private int _itemSpacerWidth;
        private int _itemSpacerHeight;
        private int _itemKeyWidth;
        private Font _itemKeyFont;
        private Padding _itemPadding;
        private int _itemDefaultHeight;
        private Color _itemKeyForeColor;
        private Color _itemValueDefaultForeColor;
        private Font _itemDefaultFont;
        private ContentAlignment _itemKeyTextAlignment;
        private ContentAlignment _itemValueTextAlignment;
        private ITextRenderer _textRenderer;
        private TestResultHeaderPosition _position;
        private Color _statusNotSetForeColor;
        private Color _statusRunningForeColor;
        private Color _statusPassedForeColor;
        private Color _statusDoneForeColor;
        private Color _statusFailedForeColor;
        private Color _statusAbortedBySystemForeColor;
        private Color _statusAbortedByUserForeColor;
        private Color _backColor;

        /// <summary>
        /// Gives every field a non-null, in-range starting value. The setters rely on this because
        /// they check for "unchanged" before they check the input: since the stored value is always
        /// valid, matching it can never let an invalid value through.
        /// </summary>
        public TestResultHeaderStyle()
        {
            // Starts with a solid background in the Control system color, so BackgroundRenderer is
            // never null from construction onward.
            _backgroundRenderer = new SolidColorBackgroundRenderer(SystemColors.Control);
            _padding = new Padding(0);
            // Default sizes: 2 horizontally and 4 vertically between items, 100 for the key column
            // width and 22 for the default item height.
            _itemSpacerWidth = 2;
            _itemSpacerHeight = 4;
            _itemKeyWidth = 100;
            // Creates a bold copy of the system default font. ItemDefaultFont, set at the end of
            // this constructor, keeps the regular style.
            _itemKeyFont = new Font(SystemFonts.DefaultFont, FontStyle.Bold);
            _itemPadding = new Padding(0);
            _itemDefaultHeight = 22;
            _itemKeyForeColor = SystemColors.ControlText;
            _itemValueDefaultForeColor = SystemColors.ControlText;
            // Keys and values both start right-aligned and vertically centered.
            _itemKeyTextAlignment = ContentAlignment.MiddleRight;
            _itemValueTextAlignment = ContentAlignment.MiddleRight;
            _textRenderer = StandardTextRenderer.Instance;
            _position = TestResultHeaderPosition.AboveTabs;
            // Default status colors: both aborted states orange, failed red, not-set and running
            // black, passed and done green.
            _statusAbortedBySystemForeColor = Color.Orange;
            _statusAbortedByUserForeColor = Color.Orange;
            _statusFailedForeColor = Color.Red;
            _statusNotSetForeColor = Color.Black;
            _statusPassedForeColor = Color.Green;
            _statusRunningForeColor = Color.Black;
            _statusDoneForeColor = System.Drawing.Color.Green;
            _backColor = System.Drawing.SystemColors.Window;
            _itemDefaultFont = System.Drawing.SystemFonts.DefaultFont;
        }

        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                // There is no equality check here, so every assignment, even of the current color,
                // calls RegisterUpdate.
                _backColor = value;
                this.RegisterUpdate("BackColor");
            }
        }

        public Font ItemDefaultFont
        {
            get { return _itemDefaultFont; }
            set
            {
                // Like BackColor, this setter reports every assignment. It also accepts null,
                // unlike ItemKeyFont, which rejects it.
                _itemDefaultFont = value;
                this.RegisterUpdate("ItemDefaultFont");
            }
        }

        public IBackgroundRenderer BackgroundRenderer
        {
            get
            {
                return _backgroundRenderer;
            }
            set
            {
                // This check runs before the null test. The stored renderer is never null, so a
                // null value cannot match here and always reaches the throw.
                if (_backgroundRenderer == value)
                {
                    return;
                }
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _backgroundRenderer = value;
                RegisterUpdate("BackgroundRenderer");
            }
        }

        public Padding Padding
        {
            get
            {
                return _padding;
            }
            set
            {
                // Padding compares all four edges, so assigning new Padding(0) over the default is
                // treated as no change.
                if (_padding == value)
                {
                    return;
                }
                _padding = value;
                RegisterUpdate("Padding");
            }
        }

        public int ItemSpacerWidth
        {
            get
            {
                return _itemSpacerWidth;
            }
            set
            {
                if (_itemSpacerWidth == value)
                {
                    return;
                }
                // Zero is allowed. A value of -1 throws ArgumentOutOfRangeException and leaves the
                // stored width unchanged.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _itemSpacerWidth = value;
                RegisterUpdate("ItemSpacerWidth");
            }
        }

        public int ItemSpacerHeight
        {
            get
            {
                return _itemSpacerHeight;
            }
            set
            {
                if (_itemSpacerHeight == value)
                {
                    return;
                }
                // Same rule as ItemSpacerWidth: 0 or more is accepted, checked only after the
                // no-change shortcut.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _itemSpacerHeight = value;
                RegisterUpdate("ItemSpacerHeight");
            }
        }

        public int ItemKeyWidth
        {
            get
            {
                return _itemKeyWidth;
            }
            set
            {
                if (_itemKeyWidth == value)
                {
                    return;
                }
                // A key width of 0 is accepted, and negatives throw.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _itemKeyWidth = value;
                RegisterUpdate("ItemKeyWidth");
            }
        }

        public Font ItemKeyFont
        {
            get
            {
                return _itemKeyFont;
            }
            set
            {
                // Fonts are compared by reference, so a different Font object with identical
                // settings is still stored and reported.
                if (_itemKeyFont == value)
                {
                    return;
                }
                // Rejecting null here means ItemKeyFont never returns null.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _itemKeyFont = value;
                RegisterUpdate("ItemKeyFont");
            }
        }

        public Padding ItemPadding
        {
            get
            {
                return _itemPadding;
            }
            set
            {
                if (_itemPadding == value)
                {
                    return;
                }
                _itemPadding = value;
                RegisterUpdate("ItemPadding");
            }
        }

        public int ItemDefaultHeight
        {
            get
            {
                return _itemDefaultHeight;
            }
            set
            {
                if (_itemDefaultHeight == value)
                {
                    return;
                }
                // A height of 0 is accepted and negatives throw. The default of 22 comes from the
                // constructor.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _itemDefaultHeight = value;
                RegisterUpdate("ItemDefaultHeight");
            }
        }

        public Color ItemKeyForeColor
        {
            get
            {
                return _itemKeyForeColor;
            }
            set
            {
                // Color equality includes how the color was created. SystemColors.ControlText and
                // a FromArgb color with the same value therefore count as different.
                if (_itemKeyForeColor == value)
                {
                    return;
                }
                _itemKeyForeColor = value;
                RegisterUpdate("ItemKeyForeColor");
            }
        }

        public Color ItemValueDefaultForeColor
        {
            get
            {
                return _itemValueDefaultForeColor;
            }
            set
            {
                if (_itemValueDefaultForeColor == value)
                {
                    return;
                }
                _itemValueDefaultForeColor = value;
                RegisterUpdate("ItemValueDefaultForeColor");
            }
        }

        public ContentAlignment ItemKeyTextAlignment
        {
            get
            {
                return _itemKeyTextAlignment;
            }
            set
            {
                if (_itemKeyTextAlignment == value)
                {
                    return;
                }
                _itemKeyTextAlignment = value;
                RegisterUpdate("ItemKeyTextAlignment");
            }
        }

        public ContentAlignment ItemValueTextAlignment
        {
            get
            {
                return _itemValueTextAlignment;
            }
            set
            {
                if (_itemValueTextAlignment == value)
                {
                    return;
                }
                _itemValueTextAlignment = value;
                RegisterUpdate("ItemValueTextAlignment");
            }
        }

        public ITextRenderer TextRenderer
        {
            get
            {
                return _textRenderer;
            }
            set
            {
                if (_textRenderer == value)
                {
                    return;
                }
                if (value == null)
                {
                    // Null is rejected, so TextRenderer always returns a renderer. The default is
                    // the shared StandardTextRenderer.Instance.
                    throw new ArgumentNullException("value");
                }
                _textRenderer = value;
                RegisterUpdate("TextRenderer");
            }
        }

        public TestResultHeaderPosition Position
        {
            get
            {
                return _position;
            }
            set
            {
                // Enum values are not range-checked, so any TestResultHeaderPosition value, named
                // or not, is stored and reported.
                if (_position == value)
                {
                    return;
                }
                _position = value;
                RegisterUpdate("Position");
            }
        }

        public Color StatusNotSetForeColor
        {
            get
            {
                return _statusNotSetForeColor;
            }
            set
            {
                // Each status color setter follows the same rule: return when the value is equal,
                // otherwise store it and report its own property name. No color is rejected.
                if (_statusNotSetForeColor == value)
                {
                    return;
                }
                _statusNotSetForeColor = value;
                RegisterUpdate("StatusNotSetForeColor");
            }
        }

        public Color StatusRunningForeColor
        {
            get
            {
                return _statusRunningForeColor;
            }
            set
            {
                if (_statusRunningForeColor == value)
                {
                    return;
                }
                _statusRunningForeColor = value;
                RegisterUpdate("StatusRunningForeColor");
            }
        }

        public Color StatusPassedForeColor
        {
            get
            {
                return _statusPassedForeColor;
            }
            set
            {
                if (_statusPassedForeColor == value)
                {
                    return;
                }
                _statusPassedForeColor = value;
                RegisterUpdate("StatusPassedForeColor");
            }
        }

        public Color StatusDoneForeColor
        {
            get
            {
                return this._statusDoneForeColor;
            }
            set
            {
                // Done and Passed both start green but are stored and reported separately, so
                // either can change without the other.
                if (this._statusDoneForeColor == value)
                {
                    return;
                }
                this._statusDoneForeColor = value;
                this.RegisterUpdate("StatusDoneForeColor");
            }
        }

        public Color StatusFailedForeColor
        {
            get
            {
                return _statusFailedForeColor;
            }
            set
            {
                if (_statusFailedForeColor == value)
                {
                    return;
                }
                _statusFailedForeColor = value;
                RegisterUpdate("StatusFailedForeColor");
            }
        }

        public Color StatusAbortedBySystemForeColor
        {
            get
            {
                return _statusAbortedBySystemForeColor;
            }
            set
            {
                if (_statusAbortedBySystemForeColor == value)
                {
                    return;
                }
                _statusAbortedBySystemForeColor = value;
                RegisterUpdate("StatusAbortedBySystemForeColor");
            }
        }

        public Color StatusAbortedByUserForeColor
        {
            get
            {
                return _statusAbortedByUserForeColor;
            }
            set
            {
                if (_statusAbortedByUserForeColor == value)
                {
                    return;
                }
                _statusAbortedByUserForeColor = value;
                RegisterUpdate("StatusAbortedByUserForeColor");
            }
        }
    }
}
