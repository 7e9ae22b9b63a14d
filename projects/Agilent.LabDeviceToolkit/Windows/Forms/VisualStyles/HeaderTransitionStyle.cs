using System;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    /// <summary>
    /// Represents the visual style of the header's transition bar.
    /// </summary>
    public class HeaderTransitionStyle : LdtStyleComponent
    {
        /// <summary>
        /// Defaults are hidden, height 0, and no renderer. Height can read 0 even though the setter
        /// rejects values below 1.
        /// </summary>
        private bool _visible;
        private int _height;
        private IBackgroundRenderer _renderer;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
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

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        /// <exception cref="ArgumentOutOfRangeException"> The value is less than 1.</exception>
        public int Height
        {
            get { return _height; }
            set
            {
                // The check runs before the compare, so 0 or a negative value throws even when the
                // stored height is already 0.
                if (value < 1) { throw new ArgumentOutOfRangeException("value"); }
                if (value != _height)
                {
                    _height = value;
                    this.RegisterUpdate("Height");
                }
            }
        }

        /// <summary>
        /// Gets or sets the background renderer.
        /// </summary>
        /// <value>The renderer.</value>
        public IBackgroundRenderer Renderer
        {
            get { return _renderer; }
            set
            {
                // Renderers compare by reference, so only a different instance raises an update.
                if (value != _renderer)
                {
                    _renderer = value;
                    this.RegisterUpdate("Renderer");
                }
            }
        }
    }
}
