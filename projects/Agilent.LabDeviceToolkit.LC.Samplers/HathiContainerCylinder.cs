using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	/// <summary>
	/// This class defines a cylinder for a Hathi Container.
	/// </summary>
	public class HathiContainerCylinder : HathiContainerElement
    {
		private float diameter;
		private float diameterInInch;

		/// <summary>
		/// Initializes a new instance of the <see cref="HathiContainerCylinder"/> class.
		/// </summary>
		public HathiContainerCylinder()
        {
			// The default diameter is one inch in the dimension unit that is current at
			// construction. For example, under Millimeter it is 25.4.
			Initialize(0, new PointF(), GraphicsSettings.Instance.InchToDimensionUnit(1f), 0f, Color.LightGray, Color.DarkGray);
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="HathiContainerCylinder"/> class.
		/// </summary>
		/// <param name="location">The location.</param>
		/// <param name="diameter">The diameter.</param>
		/// <param name="foreColor">Color of the fore.</param>
		/// <param name="backColor">Color of the back.</param>
		public HathiContainerCylinder(PointF location, float diameter, Color foreColor, Color backColor)
        {
            Initialize(0, location, diameter, 0f, foreColor, backColor);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HathiContainerCylinder"/> class.
        /// </summary>
		/// <param name="zOrder">The z-Order.</param>
        /// <param name="location">The location.</param>
        /// <param name="diameter">The diameter.</param>
        /// <param name="foreColor">Color of the fore.</param>
        /// <param name="backColor">Color of the back.</param>
		public HathiContainerCylinder(int zOrder, PointF location, float diameter, Color foreColor, Color backColor)
        {
			Initialize(zOrder, location, diameter, 0f, foreColor, backColor);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HathiContainerCylinder"/> class.
        /// </summary>
		/// <param name="zOrder">The z-Order.</param>
		/// <param name="location">The location.</param>
		/// <param name="diameter">The diameter.</param>
        /// <param name="depth">The depth.</param>
		/// <param name="foreColor">Color of the fore.</param>
		/// <param name="backColor">Color of the back.</param>
		public HathiContainerCylinder(int zOrder, PointF location, float diameter, float depth, Color foreColor, Color backColor)
        {
			Initialize(zOrder, location, diameter, depth, foreColor, backColor);
        }

        /// <summary>
        /// Initializes the specified z order.
        /// </summary>
        /// <param name="zOrder">The z order.</param>
        /// <param name="location">The location.</param>
        /// <param name="diameter">The diameter.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="foreColor">Color of the fore.</param>
        /// <param name="backColor">Color of the back.</param>
        private void Initialize(int zOrder, PointF location, float diameter, float depth, Color foreColor, Color backColor)
        {
            // The field is set directly and skips the ZOrder setter, so no ZOrder notice is raised
            // here.
            this.zOrder = zOrder;
            // Diameter, Depth and Location go through their setters so their inch copies get
            // computed. A value of 0 or an empty point matches the field default and is skipped,
            // which leaves the inch copy at its matching default of 0.
            Diameter = diameter;
            Depth = depth;
            Location = location;
            this.foreColor = foreColor;
            this.backColor = backColor;
        }

		/// <summary>
		/// Gets or sets the diameter (in a dimension unit).
		/// </summary>
		/// <value>
		/// The diameter (in a dimension unit).
		/// </value>
		public float Diameter
        {
            get
            {
				return diameter;
            }
            set
            {
                // An equal value returns early, with no inch recomputation and no change notices.
                if (diameter == value) return;
                diameter = value;
				// The inch copy uses the unit current at this moment, and a later change of
				// DimensionsUnit does not update it. For example, 25.4 under Millimeter stores 1.
				diameterInInch = GraphicsSettings.Instance.ToInch(value);

                // DiameterInInch has no setter, so its notice is raised here together with
                // Diameter.
                RaisePropertyChanged("Diameter");
                RaisePropertyChanged("DiameterInInch");
            }
        }

		/// <summary>
		/// Gets the diameter in inch.
		/// </summary>
		/// <value>
		/// The diameter in inch.
		/// </value>
		public float DiameterInInch
        {
            get
            {
				return diameterInInch;
            }
        }

		/// <summary>
		/// Determines whether the specified mouse position is within this element.
		/// </summary>
		/// <param name="mouseLocation">The location of the mouse point.</param>
		/// <returns>
		///   <c>true</c> if the positions matches this element; otherwise, <c>false</c>
		/// </returns>
		public override bool Contains(Point mouseLocation)
        {
            // The mouse location is in dots, and IsInCircle converts it to the dimension unit
            // before comparing it with half the diameter.
            return IsInCircle(diameter / 2, mouseLocation.X, mouseLocation.Y);
        }
    }
}
