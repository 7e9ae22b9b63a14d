using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	/// <summary>
	/// This class provides properties to configure the Hathi Sampler application.
	/// </summary>
	public sealed class GraphicsSettings : INotifyPropertyChanged
    {
		#region Public definitions

		/// <summary>
		/// This enum lists the supported units of measure of the software.
		/// </summary>
		public enum DimensionsUnits
		{
			/// <summary>
			/// The inch as a unit of measure.
			/// </summary>
			Inch,
			/// <summary>
			/// The centimeter as a unit of measure.
			/// </summary>
			Centimeter,
			/// <summary>
			/// The millimeter as a unit of measure.
			/// </summary>
			Millimeter
		};

		//Singleton instantiate pattern!!!
		//This pattern is used because no lock is required in c#!
		//see http://msdn.microsoft.com/en-us/library/ff650316.aspx for more information.

		/// <summary>
		/// The instance of the application settings (the Singleton pattern).
		/// </summary>
		private static readonly GraphicsSettings instance = new GraphicsSettings();

		#endregion

		#region Private fields

		/// <summary>
		/// Stores the page scaling.
		/// </summary>
		private float pageScale;

		/// <summary>
		/// Stores the page unit.
		/// </summary>
		private GraphicsUnit pageUnit;
		
		/// <summary>
		/// Stores the flip rotation.
		/// </summary>
		private RotateFlipType rotateFlip;

		/// <summary>
		/// Stores the horizontal dots per inch (dpi).
		/// </summary>
		private float dpiX;

		/// <summary>
		/// Stores the vertical dots per inch (dpi).
		/// </summary>
		private float dpiY;

		/// <summary>
		/// Stores average value of the dpi.
		/// </summary>
		private float dpi;

		/// <summary>
		/// The dimensions unit.
		/// </summary>
		private DimensionsUnits dimensionsUnit;
		#endregion

		/// <summary>
		/// Occurs when the value of a property changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphicsSettings"/> class. This constructor is called
		/// by <see cref="GraphicsSettings.instance"/>.
		/// </summary>
		private GraphicsSettings()
		{
			//default values
			pageScale = 1;
			// dimensionsUnit is not set here, so it starts as Inch, the first enum value.
			pageUnit = GraphicsUnit.Millimeter;
			// The dpi values stay at 96 until DpiX or DpiY is set, and dpi is always the average
			// of the two.
			dpiX = 96;
			dpiY = 96;
			dpi = 96;
		}

		/// <summary>
		/// Gets the instance of the singleton class.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static GraphicsSettings Instance
        {
            get
            {
				return instance;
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
				return pageScale;
            }
            set
            {
				if (pageScale == value) return;

				pageScale = value;
                RaisePropertyChanged("PageScale");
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
				return pageUnit;
            }
            set
            {
				if (pageUnit == value) return;

				pageUnit = value;
				RaisePropertyChanged("PageUnit");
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
				return rotateFlip;
            }
            set
            {
				if (rotateFlip == value) return;

				rotateFlip = value;
                RaisePropertyChanged("RotateFlip");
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
				return dpiX;
            }
            set
            {
				if (dpiX == value) return;

				dpiX = value;
				// For example, DpiX 96 and DpiY 120 give a dpi of 108. Dpi has no property of its
				// own, so its notice is raised here.
				dpi = (dpiX + dpiY) / 2;
                RaisePropertyChanged("DpiX");
                RaisePropertyChanged("Dpi");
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
				return dpiY;
            }
            set
            {
				if (dpiY == value) return;

				dpiY = value;
				// The same averaging applies here, keeping dpi in step whichever axis changes.
				dpi = (dpiX + dpiY) / 2;
                RaisePropertyChanged("DpiY");
                RaisePropertyChanged("Dpi");
            }
        }

		/// <summary>
		/// Gets or sets the dimensions unit.
		/// </summary>
		/// <value>The dimensions unit.</value>
		public DimensionsUnits DimensionsUnit
		{
			get
			{
				return dimensionsUnit;
			}
			set
			{
				if (dimensionsUnit == value) return;

				dimensionsUnit = value;
				RaisePropertyChanged("DimensionsUnit");
			}
		}

		/// <summary>
		/// Converts the given dimension to inch.
		/// </summary>
		/// <param name="dimension">The dimension to convert.</param>
		/// <returns>The dimension in inch.</returns>
		public float ToInch(float dimension)
		{
			// This reads the unit from the single shared instance.
			switch (GraphicsSettings.Instance.DimensionsUnit)
			{
				case DimensionsUnits.Inch:
					return dimension;
				case DimensionsUnits.Centimeter:
					// There are 2.54 centimetres and 25.4 millimetres per inch. For example, 50.8
					// mm becomes 2 in.
					return dimension / 2.54f;
				case DimensionsUnits.Millimeter:
					return dimension / 25.4f;
			}
			// A value outside the three named units passes through unchanged, as if it were inch.
			return dimension;
		}

		/// <summary>
		/// Converts the given location to inch.
		/// </summary>
		/// <param name="location">The location to convert.</param>
		/// <returns>The location in Inch.</returns>
		public PointF ToInch(PointF location)
		{
			return new PointF(
					ToInch(location.X),
					ToInch(location.Y));
		}

		/// <summary>
		/// Converts the given dimension in the current used dimension unit to dots.
		/// <seealso cref="GraphicsSettings.DimensionsUnit"/>
		/// </summary>
		/// <param name="dimension">The dimension.</param>
		/// <returns>The dimension in dots.</returns>
		public int DimensionUnitToDots(float dimension)
		{
			switch (GraphicsSettings.Instance.DimensionsUnit)
			{
				case DimensionsUnits.Inch:
					// Convert.ToInt32 rounds half to even. For example, 0.5 in at 97 dpi is 48.5,
					// which becomes 48.
					return Convert.ToInt32(dimension * this.dpi);
				case DimensionsUnits.Centimeter:
				case DimensionsUnits.Millimeter:
					// Metric values go through inch first. For example, 10 mm at 96 dpi is about
					// 37.8, which becomes 38.
					return Convert.ToInt32(ToInch(dimension) * this.dpi);
			}
			return Convert.ToInt32(dimension * this.dpi);
		}

		/// <summary>
		/// Converts the given location in the current used dimension unit to dots.
		/// <seealso cref="GraphicsSettings.DimensionsUnit"/>
		/// </summary>
		/// <param name="location">The location.</param>
		/// <returns>The location in dots</returns>
		public Point DimensionUnitToDots(PointF location)
		{
			return new Point(
					DimensionUnitToDots(location.X),
					DimensionUnitToDots(location.Y));
		}

		/// <summary>
		/// Converts the given dimension in inch to dimension in the current used dimension unit.
		/// </summary>
		/// <param name="dimensionInInch">The dimension in inch.</param>
		/// <returns>The dimension in the current used dimension unit.</returns>
		public float InchToDimensionUnit(float dimensionInInch)
		{
			switch (GraphicsSettings.Instance.DimensionsUnit)
			{
				case DimensionsUnits.Inch:
					return dimensionInInch;
				case DimensionsUnits.Centimeter:
				    return dimensionInInch * 2.54f;
				case DimensionsUnits.Millimeter:
				    return dimensionInInch * 25.4f;
			}
			return dimensionInInch;
		}

		/// <summary>
		/// Converts the given dimension in dots to dimension in inch.
		/// </summary>
		/// <param name="dimension">The dimension in dots.</param>
		/// <returns>The dimension in inch.</returns>
		public float DotsToInch(float dimension)
		{
			// Both axes use the averaged dpi rather than DpiX or DpiY.
			return dimension / this.dpi;
		}

		/// <summary>
		/// Converts the given dimension in dots to dimension in the current used dimension unit.
		/// </summary>
		/// <param name="dimensionInDots">The dimension in dots.</param>
		/// <returns>The dimension in the current used dimension unit.</returns>
		public float DotsToDimensionUnit(float dimensionInDots)
		{
			// For example, 96 dots at 96 dpi under Millimeter gives 1 inch, which becomes 25.4.
			return InchToDimensionUnit(DotsToInch(dimensionInDots));
		}

		/// <summary>
		/// Raises the property changed.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		private void RaisePropertyChanged(string propertyName)
        {
            // The local copy guards against a subscriber leaving between the null check and the
            // call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
