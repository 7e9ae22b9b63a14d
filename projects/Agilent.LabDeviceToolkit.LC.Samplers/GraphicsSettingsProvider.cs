using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	/// <summary>
	/// This class provides properties to configure the Hathi Sampler application.
	/// </summary>
	public class GraphicsSettingsProvider : Component, INotifyPropertyChanged
	{
        /// <summary>
        /// Occurs when the value of a property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Required designer variable!
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The handler subscribed to the shared settings.
		/// </summary>
		private PropertyChangedEventHandler settingsChangedHandler;

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphicsSettingsProvider"/> class.
		/// </summary>
		public GraphicsSettingsProvider()
		{
			// InitializeComponent runs first so components exists before the settings subscription
			// is made.
			InitializeComponent();
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphicsSettingsProvider"/> class.
		/// </summary>
		/// <param name="container">The container.</param>
		public GraphicsSettingsProvider(IContainer container)
		{
			// Adding to the container lets the container dispose this provider along with itself.
			container.Add(this);
			InitializeComponent();
			Initialize();
		}

		/// <summary>
		/// Gets the settings.
		/// </summary>
		/// <value>
		/// The settings.
		/// </value>
		public GraphicsSettings Settings
		{
			get
			{
				// Every provider wraps the same shared settings object, so a value set through one
				// provider is seen by all providers.
				return GraphicsSettings.Instance;
			}
		}

		/// <summary>
		/// Gets or sets the page scale.
		/// </summary>
		/// <value>
		/// The page scale.
		/// </value>
		public float PageScale
		{
			get
			{
				return Settings.PageScale;
			}
			set
			{
				Settings.PageScale = value;
			}

		}

		/// <summary>
		/// Gets or sets the page unit.
		/// </summary>
		/// <value>
		/// The page unit.
		/// </value>
		public GraphicsUnit PageUnit
		{
			get
			{
				return Settings.PageUnit;
			}
			set
			{
				Settings.PageUnit = value;
			}

		}

		/// <summary>
		/// Gets or sets the rotate flip.
		/// </summary>
		/// <value>
		/// The rotate flip.
		/// </value>
		public RotateFlipType RotateFlip
		{
			get
			{
				return Settings.RotateFlip;
			}
			set
			{
				Settings.RotateFlip = value;
			}
		}

		/// <summary>
		/// Gets the horizontal dpi.
		/// </summary>
		/// <value>
		/// The horizontal dpi.
		/// </value>
		internal float DpiX
		{
			get
			{
				return Settings.DpiX;
			}
			set
			{
				Settings.DpiX = value;
			}
		}

		/// <summary>
		/// Gets the vertical dpi.
		/// </summary>
		/// <value>
		/// The vertical dpi.
		/// </value>
		internal float DpiY
		{
			get
			{
				return Settings.DpiY;
			}
			set
			{
				Settings.DpiY = value;
			}
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		private void Initialize()
		{
			// Each settings notice is forwarded under the same name with this provider as sender.
			// This includes names such as Dpi and DimensionsUnit, which this class has no property
			// for.
			settingsChangedHandler = new PropertyChangedEventHandler((sender, e) =>
			{
				RaisePropertyChanged(e.PropertyName);
			});
			GraphicsSettings.Instance.PropertyChanged += settingsChangedHandler;
		}

		/// <summary>
		/// Raises the property changed.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		private void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Only managed resources are released, and only when called with disposing set to
			// true.
			if (disposing && (settingsChangedHandler != null))
			{
				GraphicsSettings.Instance.PropertyChanged -= settingsChangedHandler;
				settingsChangedHandler = null;
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
    }
}
