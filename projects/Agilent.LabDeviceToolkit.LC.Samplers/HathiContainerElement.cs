using System;
using System.ComponentModel;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	/// <summary>
	/// This class defines an element of a Hathi Container.
	/// </summary>
	public class HathiContainerElement : INotifyPropertyChanged
    {
		#region Private fields

		/// <summary>
		/// Stores the z-Order for precedence of the containers if overlap.
		/// </summary>
		protected int zOrder;

		/// <summary>
		/// Stores the depth (in a dimension unit).
		/// </summary>
		protected float depth;

		/// <summary>
		/// Stores the depth in inch.
		/// </summary>
		protected float depthInInch;

		/// <summary>
		/// Stores the fore color.
		/// </summary>
		protected Color foreColor;

		/// <summary>
		/// Stores the back color.
		/// </summary>
		protected Color backColor;

		/// <summary>
		/// Stores the click map color.
		/// </summary>
		protected Color clickMapColor;

		/// <summary>
		/// Stores the pen.
		/// </summary>
		protected Pen pen;

		/// <summary>
		/// Stores the width of the pen.
		/// </summary>
		protected float penWidth;

		/// <summary>
		/// Stores the brush.
		/// </summary>
		protected Brush brush;

		/// <summary>
		/// The location (in a dimension unit).
		/// </summary>
		protected PointF location;

		/// <summary>
		/// The location in inch.
		/// </summary>
		protected PointF locationInInch;

		/// <summary>
		/// Stores the text.
		/// </summary>
		protected string text;

		/// <summary>
		/// Stores, if are selected.
		/// </summary>
		private bool selected;

		#endregion

		/// <summary>
		/// Occurs when a value within the properties of this element changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="HathiContainerElement"/> class.
		/// </summary>
		public HathiContainerElement()
		{
			// zOrder stays int.MaxValue until a subclass or the ZOrder setter assigns it.
			zOrder = int.MaxValue;

			pen = null;
			// NaN means no width was chosen, and Pen then builds its pen without an explicit
			// width.
			penWidth = Single.NaN;

			// The colours go through the setters, which also drop any cached pen and brush.
			ForeColor = Color.Black;

			BackColor = Color.DarkGray;

			// ClickMapColor can only be set from inside this assembly.
			this.ClickMapColor = this.CreateUniqueColor();

		}

		/// <summary>
		/// Gets or sets the color of the fore.
		/// </summary>
		/// <value>
		/// The color of the fore.
		/// </value>
		public Color ForeColor
		{
			get
			{
				return foreColor;
			}
			set
			{
				// The cached pen carries the old colour, so clearing it makes the next Pen read
				// build one with the new colour. Colour changes raise no PropertyChanged.
				pen = null;

				foreColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the color of the back.
		/// </summary>
		/// <value>
		/// The color of the back.
		/// </value>
		public Color BackColor
		{
			get
			{
				return backColor;
			}
			set
			{
				// The cached brush carries the old colour, so the next Brush read builds a new
				// one.
				brush = null;

				this.backColor = value;
			}
		}

		/// <summary>
		/// Gets the color of the click map.
		/// </summary>
		/// <value>
		/// The color of the click map.
		/// </value>
		public Color ClickMapColor
		{
			get
			{
				return clickMapColor;
			}
			internal set
			{
				clickMapColor = value;
			}
		}

		/// <summary>
		/// Gets or sets, if this element is selected.
		/// </summary>
		/// <value>
		/// <c>true</c> if selected; otherwise, <c>false</c>.
		/// </value>
		public bool Selected
        {
            get
            {
				return selected;
            }
            set
            {
                // Only a real change raises a notice.
                if (selected == value) return;
                selected = value;

                RaisePropertyChanged("Selected");
            }
        }

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>
		/// The text.
		/// </value>
		public string Text
        {
            get
            {
				return text;
            }
            set
            {
                // Strings compare by value here, and null and the empty string count as different.
                if (text == value) return;
                text = value;

                RaisePropertyChanged("Text");
            }
        }

		/// <summary>
		/// Gets or sets the z-Order for precedence of the containers if overlap.
		/// </summary>
		/// <value>
		/// The z-Order for precedence of the containers if overlap.
		/// </value>
		public int ZOrder
		{
			get
			{
				return zOrder;
			}
			set
			{
				if (zOrder == value) return;
				zOrder = value;

				RaisePropertyChanged("ZOrder");
			}
		}

		/// <summary>
		/// Gets or sets the depth.
		/// </summary>
		/// <value>
		/// The depth.
		/// </value>
		public float Depth
        {
            get
            {
				return depth;
            }
            set
            {
                if (depth == value) return;
                depth = value;
				// The inch copy uses the unit current at set time and does not follow later unit
				// changes.
				depthInInch = GraphicsSettings.Instance.ToInch(value);

                RaisePropertyChanged("Depth");
                RaisePropertyChanged("DepthInInch");
            }
        }

		/// <summary>
		/// Gets the depth in inch.
		/// </summary>
		/// <value>
		/// The depth in inch.
		/// </value>
		public float DepthInInch
        {
            get
            {
				return depthInInch;
            }
        }

		/// <summary>
		/// Gets or sets the location (in a dimension unit).
		/// </summary>
		/// <value>
		/// The location (in a dimension unit).
		/// </value>
		public PointF Location
        {
            get
            {
				return location;
            }
            set
            {
                if (location == value) return;
                location = value;
				locationInInch = GraphicsSettings.Instance.ToInch(value);

                RaisePropertyChanged("Location");
                RaisePropertyChanged("LocationInInch");
            }
        }

		/// <summary>
		/// Gets the location in inch.
		/// </summary>
		/// <value>
		/// The location in inch.
		/// </value>
		public PointF LocationInInch
        {
            get
            {
				return locationInInch;
            }
        }

		/// <summary>
		/// Gets the pen.
		/// </summary>
		/// <value>
		/// The pen.
		/// </value>
		public Pen Pen
        {
            get
            {
				if (pen == null)
				{
					// Single.Equals treats NaN as equal to NaN, whereas == would always be false
					// for it.
					if (penWidth.Equals(Single.NaN))
					{
						pen = new Pen(ForeColor);
					}
					else
					{
						pen = new Pen(ForeColor, penWidth);
					}
				}

				return pen;
            }
        }


		/// <summary>
		/// Gets or sets the width of the pen.
		/// </summary>
		/// <value>
		/// The width of the pen.
		/// </value>
		public float PenWidth
        {
            get
            {
				if (penWidth.Equals(Single.NaN))
				{
					// Without an explicit width, the reported width is 1 before any pen exists,
					// and afterwards it is the width of the cached pen.
					return pen == null ? 1 : pen.Width;
				}
				return penWidth;
            }
            set
            {
				// The cached pen is dropped so the next read uses the new width. Setting NaN
				// returns to building pens without a width.
				pen = null;
                penWidth = value;
            }
        }

		/// <summary>
		/// Gets the brush.
		/// </summary>
		/// <value>
		/// The brush.
		/// </value>
		public Brush Brush
        {
            get
            {
				if (brush == null)
				{
					brush = new SolidBrush(BackColor);
				}

				return brush;
            }
        }

		/// <summary>
		/// Determines whether the location of the mouse is in rectangle of the given width and height.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <param name="mouseX">The mouse x location in dots.</param>
		/// <param name="mouseY">The mouse y location in dots.</param>
		/// <returns>
		///   <c>true</c> if in rectangle; otherwise, <c>false</c>.
		/// </returns>
		public bool IsInRectangle(float width, float height, float mouseX, float mouseY)
        {
			// Dots are converted with the averaged dpi. For example, 48 dots at 96 dpi under Inch
			// is 0.5. Both edges count as inside.
			mouseX = GraphicsSettings.Instance.DotsToDimensionUnit(mouseX);
			mouseY = GraphicsSettings.Instance.DotsToDimensionUnit(mouseY);

			if (mouseX < this.location.X || mouseX > this.location.X + width)
			{
				return false;
			}
			if (mouseY < this.location.Y || mouseY > this.location.Y + height)
			{
                return false;
			}

			return true;
        }

		/// <summary>
		/// Determines whether the location of the mouse is in circle of the given radius.
		/// </summary>
		/// <param name="radius">The radius.</param>
		/// <param name="mouseX">The mouse x location in dots.</param>
		/// <param name="mouseY">The mouse y location in dots.</param>
		/// <returns>
		///   <c>true</c> if in circle; otherwise, <c>false</c>.
		/// </returns>
		public bool IsInCircle(float radius, float mouseX, float mouseY)
        {
			// X is converted and tested first, so a miss on X returns before Y is converted. Each
			// axis must lie between location and location plus twice the radius before the
			// distance test runs.
			mouseX = GraphicsSettings.Instance.DotsToDimensionUnit(mouseX);
			if (mouseX < this.location.X || mouseX > this.location.X + 2 * radius)
			{
				return false;
			}
			mouseY = GraphicsSettings.Instance.DotsToDimensionUnit(mouseY);
			if (mouseY < this.location.Y || mouseY > this.location.Y + 2 * radius)
			{
                return false;
			}

			// The squared distance from the centre (location plus radius) is compared with the
			// squared radius, so no square root is needed. For example, offsets 3 and 4 give 25,
			// which is inside for a radius of 5.
			float hPoints = this.location.X + radius - mouseX;
			float kPoints = this.location.Y + radius - mouseY;

			hPoints *= hPoints;
			kPoints *= kPoints;

			float radiusTotal = hPoints + kPoints;

			float radiusHalfSqrt = radius * radius;

			return radiusTotal <= radiusHalfSqrt;
        }

		/// <summary>
		/// Determines whether the specified mouse position is within this element.
		/// </summary>
		/// <param name="mouseLocation">The location of the mouse point.</param>
		/// <returns>
		///   <c>true</c> if the positions matches this element; otherwise, <c>false</c>
		/// </returns>
		public virtual bool Contains(Point mouseLocation)
        {
            // A plain element never reports a hit, so subclasses override this.
            return false;
        }

		/// <summary>
		/// Raises the property changed.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps a subscriber that unsubscribes between the
            // check and the call from causing a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

		/// <summary>
		/// Creates the click map color.
		/// </summary>
		/// <returns>The click map Color.</returns>
		private Color CreateUniqueColor()
		{
			return Color.Red;
		}
	}
}
