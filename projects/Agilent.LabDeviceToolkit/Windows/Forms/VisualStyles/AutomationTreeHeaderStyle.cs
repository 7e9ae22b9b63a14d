/*
 * Holds the settings for a header strip: whether it is enabled, its height, background and text
 * renderers, font and text alignment. Each setter stores a new value only when it differs from the
 * current one, then passes the property's name to the inherited RegisterUpdate. Assigning the
 * current value again therefore does nothing. Height is the only property that checks its input.
 */
using System;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class AutomationTreeHeaderStyle : LdtStyleComponent
    {
        private bool _enabled;
        private int _height;
        private IBackgroundRenderer _backgroundRenderer;
        private ContentAlignment _textAlignment;
        private Font _font;
        private ITextRenderer _textRenderer;

        public AutomationTreeHeaderStyle()
        {
            // Only the alignment gets an explicit default. Enabled starts false, the renderers and
            // Font start null, and Height starts at 0 even though its setter rejects anything
            // below 1.
            _textAlignment = ContentAlignment.MiddleCenter;
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (value != _enabled)
                {
                    _enabled = value;
                    RegisterUpdate("Enabled");
                }
            }
        }

        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                // The range check runs before the change check, so 0 or a negative value always
                // throws, even while the stored height is still 0. The smallest accepted value is
                // 1.
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (value != _height)
                {
                    _height = value;
                    RegisterUpdate("Height");
                }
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
                // Renderers are compared by reference, so a different instance counts as a change.
                // Null is accepted and clears the renderer.
                if (value != _backgroundRenderer)
                {
                    _backgroundRenderer = value;
                    RegisterUpdate("BackgroundRenderer");
                }
            }
        }

        public ContentAlignment TextAlignment
        {
            get
            {
                return _textAlignment;
            }
            set
            {
                if (value != _textAlignment)
                {
                    _textAlignment = value;
                    RegisterUpdate("TextAlignment");
                }
            }
        }

        public Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                // Font has no equality operator of its own, so this compares references. A new
                // Font with the same family and size still counts as a change.
                if (value != _font)
                {
                    _font = value;
                    RegisterUpdate("Font");
                }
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
                if (value != _textRenderer)
                {
                    _textRenderer = value;
                    RegisterUpdate("TextRenderer");
                }
            }
        }
    }
}
