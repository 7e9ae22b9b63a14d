/*
 * Describes a loading screen: a background image with its layout and back color, the placement of
 * product information, and three separate text styles for product, version and status text. The
 * constructor builds each TextStyle and sets its font, color and renderer between calls to
 * SuspendStyleChangedEvent and ResumeStyleChangedEvent(true) on that object. The text styles have
 * only getters, so callers restyle them in place. The other properties store a changed value and
 * pass the property name to the inherited RegisterUpdate.
 */
using System.Drawing;

using Agilent.LabDeviceToolkit.Windows.Forms.Theme;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class TestLoadingScreenStyle : LdtStyleComponent
    {
        private Image _background;
        private TextStyle _productText;
        private TextStyle _versionText;
        private TextStyle _statusText;
        private ProductInfoAlignment _productAlignment;
        private System.Windows.Forms.ImageLayout _backgroundLayout;
        private Color _backColor;

        public TestLoadingScreenStyle()
        {
            _productAlignment = ProductInfoAlignment.ContentCenteredOffset;

            _productText = new TextStyle();
            // The three assignments below run between the suspend and resume calls on this object.
            // The version and status styles repeat the same pattern.
            _productText.SuspendStyleChangedEvent();
            // Font sizes are in points: 20 for product text, 15 for version text and 8.25 for
            // status text, all bold. Each TextStyle gets its own Font object.
            _productText.Font = new Font("Microsoft Sans Serif", 20, FontStyle.Bold);
            _productText.ForeColor = Color.White;
            _productText.Renderer = StandardTextRenderer.Instance;
            _productText.ResumeStyleChangedEvent(true);

            _versionText = new TextStyle();
            _versionText.SuspendStyleChangedEvent();
            _versionText.Font = new Font("Microsoft Sans Serif", 15, FontStyle.Bold);
            _versionText.ForeColor = Color.White;
            _versionText.Renderer = StandardTextRenderer.Instance;
            _versionText.ResumeStyleChangedEvent(true);

            _statusText = new TextStyle();
            _statusText.SuspendStyleChangedEvent();
            _statusText.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            _statusText.ForeColor = Color.White;
            _statusText.Renderer = StandardTextRenderer.Instance;
            _statusText.ResumeStyleChangedEvent(true);

            // The background image comes from ThemeResources and is stretched by default, with the
            // Control system color as the back color.
            _background = ThemeResources.Loading_Default;
            _backgroundLayout = System.Windows.Forms.ImageLayout.Stretch;
            _backColor = SystemColors.Control;
        }

        public Image Background
        {
            get
            {
                return _background;
            }
            set
            {
                // Images are compared by reference, so assigning any different Image object counts
                // as a change.
                if (value != _background)
                {
                    _background = value;
                    RegisterUpdate("Background");
                }
            }
        }

        public System.Windows.Forms.ImageLayout BackgroundLayout
        {
            get
            {
                return _backgroundLayout;
            }
            set
            {
                if (value != _backgroundLayout)
                {
                    _backgroundLayout = value;
                    RegisterUpdate("BackgroundLayout");
                }
            }
        }

        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                if (value != _backColor)
                {
                    _backColor = value;
                    RegisterUpdate("BackColor");
                }
            }
        }

        public TextStyle ProductTextStyle
        {
            get { return _productText; }
        }

        public TextStyle VersionTextStyle
        {
            get { return _versionText; }
        }

        public TextStyle StatusTextStyle
        {
            get { return _statusText; }
        }

        public ProductInfoAlignment ProductAlignment
        {
            get
            {
                return _productAlignment;
            }
            set
            {
                if (value != _productAlignment)
                {
                    _productAlignment = value;
                    // ProductInfoAlignment is an enum and is not range-checked. It starts as
                    // ContentCenteredOffset.
                    RegisterUpdate("ProductAlignment");
                }
            }
        }
    }
}
