using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    /// <summary>
    /// Represents the visual style of the status bar.
    /// </summary>
    public class StatusBarStyle : LdtStyleComponent
    {
        private Color _foreColor;
        private Color _backColor;
        private Font _font;
        bool _visible;
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusBarStyle"/> class.
        /// </summary>
        public StatusBarStyle()
        {
            // Defaults are the system menu text colour and control colour.
            _foreColor = SystemColors.MenuText;
            _backColor = SystemColors.Control;
            _font = SystemFonts.MenuFont;
            _visible = true;
        }

        /// <summary>
        /// Gets or sets the fore color.
        /// </summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                // Colors compare by value and name, so a named colour and the same ARGB value
                // without a name count as different.
                if (value != _foreColor)
                {
                    _foreColor = value;
                    this.RegisterUpdate("ForeColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the back color.
        /// </summary>
        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                if (value != _backColor)
                {
                    _backColor = value;
                    this.RegisterUpdate("BackColor");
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
        /// Gets or sets whether the status bar is visible.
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
