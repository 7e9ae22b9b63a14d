using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
	/// <summary>
	/// Represents the visual style of the Menu.
	/// </summary>
	public class MenuStyle : LdtStyleComponent
	{
        private IBackgroundRenderer _backgroundRenderer;
        private Color _foreColor;
        private AgilentLogoColor _logoColor;
        private Font _font;
        private int _height;
        private bool _visible;

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuStyle"/> class.
        /// </summary>
        public MenuStyle()
        {
            // Defaults follow the current system menu colours and font.
            _foreColor = SystemColors.MenuText;
            _backgroundRenderer = new SolidColorBackgroundRenderer(SystemColors.MenuBar);
            _logoColor = AgilentLogoColor.Black;
            _font = SystemFonts.MenuFont;
            // Default bar height in pixels. The setter rejects anything below 1.
            _height = 24;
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
                // Renderers compare by reference, so assigning the same instance again raises no
                // event.
                if (value != _backgroundRenderer)
                {
                    _backgroundRenderer = value;
		            this.RegisterUpdate("BackgroundRenderer");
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
        /// Gets or sets the logo color.
        /// </summary>
        public AgilentLogoColor LogoColor
        {
            get { return _logoColor; }
            set
            {
                if (value != _logoColor)
                {
                    _logoColor = value;
                    this.RegisterUpdate("LogoColor");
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
                // Fonts compare by reference here, so a new but identical Font still raises an
                // update.
                if (value != _font)
                {
                    _font = value;
		            this.RegisterUpdate("Font");
                }
            }
		}

        /// <summary>
        /// Gets or sets the height of the menu bar.  The value must be greater than 0.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if value is less than 1.</exception>
        public int Height
        {
            get { return _height; }
            set
            {
                // The range check runs before the compare, so an invalid value is never stored or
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
        /// Gets or sets whether the menu bar is visible.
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
