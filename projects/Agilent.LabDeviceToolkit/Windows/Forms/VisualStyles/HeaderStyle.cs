using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.Theme;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
	/// <summary>
	/// Represents the visual style of the Header.
	/// </summary>
	public class HeaderStyle : LdtStyleComponent
	{
        private IBackgroundRenderer _backgroundRenderer;
        private int _height;
        private Font _font;
        private Color _foreColor;
        private ITextRenderer _textRenderer;
        private Image _image;
        private Size _imageSize;
        private ImageLayout _imageLayout;
        private Point _imagePosition;
        private int _textLeftPosition;

        private HeaderTransitionStyle _configTransition, _viewerTransition, _testTransition;

        private bool _tintAllowed;
        private bool _tintEclipses;
        private TintProviderDelegate _tintProvider;

        private bool _visible;

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderStyle"/> class.
        /// </summary>
        public HeaderStyle()
        {
            // The default header is a light gradient into the system control colour.
            _backgroundRenderer = new GradientBackgroundRenderer(Color.LightSteelBlue, SystemColors.Control, 0);
            _height = 40;
            // Each instance converts the icon to a new bitmap of its own.
            _image = ThemeResources.IconDefault.ToBitmap();
            // The image box is 31 by 31 at (20, 4). In the 40-pixel header that leaves 5 pixels
            // below it.
            _imageSize = new Size(31, 31);
            _imagePosition = new Point(20, 4);
            _font = new Font(SystemFonts.DefaultFont, FontStyle.Bold);
            // 52 = image left 20 + image width 31 + 1, so the text starts just right of the
            // default image.
            _textLeftPosition = 52;
            _imageLayout = ImageLayout.Stretch;
            _foreColor = SystemColors.ControlText;
            _textRenderer = StandardTextRenderer.Instance;
            // The header does not subscribe to these transition components, so their changes do
            // not raise the header's StyleChanged.
            _configTransition = new HeaderTransitionStyle();
            _testTransition = new HeaderTransitionStyle();
            _viewerTransition = new HeaderTransitionStyle();

            // Only the configuration and test transitions are turned on. The viewer transition
            // keeps its defaults: hidden, with height 0.
            _configTransition.Visible = true;
            _configTransition.Height = 5;

            _testTransition.Visible = true;
            _testTransition.Height = 5;

            _tintAllowed = true;
            _tintEclipses = true;
            
            _visible = true;
        }

        /// <summary>
        /// Gets or sets the renderer used to paint the background.
        /// </summary>
        public IBackgroundRenderer BackgroundRenderer
        {
            get { return _backgroundRenderer; }
            set
            {
                if (value != _backgroundRenderer)
                {
                    _backgroundRenderer = value;
                    this.RegisterUpdate("BackgroundRenderer");
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the header bar.  The value must be greater than 0.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if value is less than 1.</exception>
        public int Height
        {
            get { return _height; }
            set
            {
                // The range check runs before the compare, so an invalid height is never stored or
                // reported.
                if (value < 1) { throw new ArgumentOutOfRangeException("value"); }
                if (value != _height)
                {
                    _height = value;
                    this.RegisterUpdate("Height");
                }
            }
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set
            {
                if (value != _image)
                {
                    _image = value;
                    this.RegisterUpdate("Image");
                }
            }
        }

        /// <summary>
        /// Gets or sets the imageSize.
        /// </summary>
        public Size ImageSize
        {
            get { return _imageSize; }
            set
            {
                if (value != _imageSize)
                {
                    _imageSize = value;
                    this.RegisterUpdate("ImageSize");
                }
            }
        }
        /// <summary>
        /// Gets or sets the imageLayout.
        /// </summary>
        public ImageLayout ImageLayout
        {
            get { return _imageLayout; }
            set
            {
                if (value != _imageLayout)
                {
                    _imageLayout = value;
                    this.RegisterUpdate("ImageLayout");
                }
            }
        }
        /// <summary>
        /// Gets or sets the image position.
        /// </summary>
        public Point ImagePosition
        {
            get { return _imagePosition; }
            set
            {
                if (value != _imagePosition)
                {
                    _imagePosition = value;
                    this.RegisterUpdate("ImagePosition");
                }
            }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
		public Font Font
		{
			get { return _font; }
			set
            {
                if (value != _font)
                {
                    _font = value;
                    this.RegisterUpdate("Font");
                }
            }
		}

        /// <summary>
        /// Gets or sets the object that renders the text.
        /// </summary>
        /// <value>The text renderer.</value>
        public ITextRenderer TextRenderer
        {
            get { return _textRenderer; }
            set
            {
                if (value != _textRenderer)
                {
                    _textRenderer = value;
                    this.RegisterUpdate("TextRenderer");
                }
            }
        }

        /// <summary>
        /// Gets or sets the left position for text.
        /// </summary>
        public int TextLeftPosition
        {
            get { return _textLeftPosition; }
            set
            {
                if (value != _textLeftPosition)
                {
                    _textLeftPosition = value;
                    this.RegisterUpdate("TextLeftPosition");
                }
            }
        }

        /// <summary>
        /// Gets or sets the fore color.
        /// </summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                if (value != _foreColor)
                {
                    _foreColor = value;
                    this.RegisterUpdate("ForeColor");
                }
            }
        }

        /// <summary>
        /// Gets the transition bar visual style for the configuration view of a test.
        /// </summary>
        public HeaderTransitionStyle ConfigurationTransition
        {
            get { return _configTransition; }
        }

        /// <summary>
        /// Gets the transition bar visual style for the viewer.
        /// </summary>
        public HeaderTransitionStyle ViewerTransition
        {
            get { return _viewerTransition; }
        }

        /// <summary>
        /// Gets the transition bar visual style for the test view.
        /// </summary>
        public HeaderTransitionStyle TestTransition
        {
            get { return _testTransition; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether tinting is allowed in the header.
        /// </summary>
        /// <value><c>true</c> if tinting is allowed in the header, <c>false</c> otherwise.</value>
        public bool TintAllowed
        {
            get { return _tintAllowed; }
            set
            {
                if (value != _tintAllowed)
                {
                    _tintAllowed = value;
                    this.RegisterUpdate("TintAllowed");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether eclipses always tint.
        /// </summary>
        /// <value><c>true</c> if eclipses always tint; otherwise, <c>false</c>.</value>
        public bool TintEclipses
        {
            get { return _tintEclipses; }
            set
            {
                if (value != _tintEclipses)
                {
                    _tintEclipses = value;
                    this.RegisterUpdate("TintEclipses");
                }
            }
        }

        /// <summary>
        /// Gets or sets the delegate that provides information about whether tinting is allowed in the header.
        /// </summary>
        /// <value>The tint information provider.</value>
        public TintProviderDelegate TintProvider
        {
            get { return _tintProvider; }
            set
            {
                // Delegates compare by target and method list, so assigning an equivalent delegate
                // raises no update.
                if (value != _tintProvider)
                {
                    _tintProvider = value;
                    this.RegisterUpdate("TintProvider");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the header is visible.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (value != _visible)
                {
                    _visible = value;
                    this.RegisterUpdate("Visible");
                }
            }
        }
	}
}
