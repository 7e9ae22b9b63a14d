using System.Collections.Generic;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	/// <summary>
	/// This class defines a grid for a Hathi Container.
	/// </summary>
	public class HathiContainerGrid : HathiContainerElement
    {
		/// <summary>
		/// Gets or sets the X value of the origin point of the values in this grid.
		/// </summary>
		/// <value>
		/// The X value of the origin point of the values in this grid dimension unit.
		/// </value>
		public float X
		{
			// X and Y are separate from the inherited Location and raise no change notices.
			get; set;
		}

		/// <summary>
		/// Gets or sets the Y value of the origin point of the values in this grid.
		/// </summary>
		/// <value>
		/// The Y value of the origin point of the values in this grid in dimension unit.
		/// </value>
		public float Y
		{
			get; set;
		}

		/// <summary>
		/// Gets the distance (in a dimension unit) in x.
		/// </summary>
		/// <value>
		/// The distance in x.
		/// </value>
		public float DistanceX
		{
			get; set;
		}
		
		/// <summary>
		/// Gets the distance (in a dimension unit) in y.
		/// </summary>
		/// <value>
		/// The distance in y.
		/// </value>
		public float DistanceY
        {
			get; set;
        }

		/// <summary>
		/// Gets the count of the X grid positions.
		/// </summary>
		/// <value>
		/// The count of the X grid positions.
		/// </value>
		public int CountX
        {
			// allowedPositions is built from the counts once, during construction, and does not
			// follow later changes to them.
			get; protected set;
        }

		/// <summary>
		/// Gets the count of the Y grid positions.
		/// </summary>
		/// <value>
		/// The count of the Y grid positions.
		/// </value>
		public int CountY
        {
			get; protected set;
		}

		/// <summary>
		/// Gets or sets the size of the marker.
		/// </summary>
		/// <value>
		/// The size of the marker.
		/// </value>
		public float MarkerSize
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this the grid is filled bottom up.
		/// </summary>
		/// <value>
		///   <c>true</c> if grid is filled bottom up; otherwise, <c>false</c>.
		/// </value>
		public bool IsBottomUp
        {
			get; set;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="HathiContainerGrid"/> class.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <param name="distanceX">The distance x.</param>
		/// <param name="distanceY">The distance y.</param>
		/// <param name="countX">The count x.</param>
		/// <param name="countY">The count y.</param>
		/// <param name="foreColor">Color of the fore.</param>
		/// <param name="markerSize">Size of the marker.</param>
		/// <param name="isBottomUp">if set to <c>true</c> [is bottom up].</param>
		public HathiContainerGrid(float x, float y, float distanceX, float distanceY, int countX, int countY, Color foreColor, float markerSize, bool isBottomUp)
        {
			// This overload marks every position as allowed.
			Initialize(x, y, distanceX, distanceY, countX, countY, foreColor, markerSize, isBottomUp, true);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HathiContainerGrid" /> class.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <param name="distanceX">The distance x.</param>
		/// <param name="distanceY">The distance y.</param>
		/// <param name="countX">The count x.</param>
		/// <param name="countY">The count y.</param>
		/// <param name="foreColor">Color of the fore.</param>
		/// <param name="markerSize">Size of the marker.</param>
		/// <param name="isBottomUp">if set to <c>true</c> [is bottom up].</param>
		/// <param name="allowedState">if set to <c>true</c> [allowed state].</param>
		public HathiContainerGrid(float x, float y, float distanceX, float distanceY, int countX, int countY, Color foreColor, float markerSize, bool isBottomUp, bool allowedState)
		{
			Initialize(x, y, distanceX, distanceY, countX, countY, foreColor, markerSize, isBottomUp, allowedState);
		}

		/// <summary>
		/// Gets the allowed positions.
		/// </summary>
		/// <value>
		/// The allowed positions.
		/// </value>
		public Dictionary<int,Dictionary<int,bool>> AllowedPositions
		{
			get
			{
				// This returns the live dictionary, so callers change allowed flags in place.
				return allowedPositions;
			}
		}

		/// <summary>
		/// Stores a bool inforation about the allowed vials in a grid.
		/// </summary>
		private Dictionary<int, Dictionary<int, bool>> allowedPositions;

		/// <summary>
		/// Initializes the specified x.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <param name="distanceX">The distance x.</param>
		/// <param name="distanceY">The distance y.</param>
		/// <param name="countX">The count x.</param>
		/// <param name="countY">The count y.</param>
		/// <param name="foreColor">Color of the fore.</param>
		/// <param name="markerSize">Size of the marker.</param>
		/// <param name="isBottomUp">if set to <c>true</c> [is bottom up].</param>
		/// <param name="allowedState">The initial allowed state of every position.</param>
		private void Initialize(float x, float y, float distanceX, float distanceY, int countX, int countY, Color foreColor, float markerSize, bool isBottomUp, bool allowedState)
		{
			X = x;
			Y = y;
			DistanceX = distanceX;
			DistanceY = distanceY;
			CountX = countX;
			CountY = countY;
			this.foreColor = foreColor;
			MarkerSize = markerSize;
			IsBottomUp = isBottomUp;


			// The outer key is the x index, from 0 to countX - 1, and the inner key is the y
			// index. A countY of zero or less creates no inner dictionaries, and the map is then
			// empty.
			allowedPositions = new Dictionary<int, Dictionary<int, bool>>();

			for (int i = 0; i < countX; i++)
			{
				for (int j = 0; j < countY; j++)
				{
					// Each column's inner dictionary is created on its first y.
					if (j == 0)
					{
						allowedPositions.Add(i, new Dictionary<int, bool>());
					}

					allowedPositions[i].Add(j, allowedState);
				}
			}
		}


		/// <summary>
		/// Gets the <see cref="PointF"/> with the specified x.
		/// </summary>
		/// <param name="x">The x index.</param>
		/// <param name="y">The y index.</param>
		/// <returns>The <see cref="PointF"/>.</returns>
		public PointF this[int x, int y]
        {
            // The indices are not range checked, so indices outside the grid still give a point.
            get
            {
                if (IsBottomUp)
                {
					// Bottom up puts y 0 on the last row. For example, with Y 10, DistanceY 5 and
					// CountY 4, y 0 maps to 25 and y 3 maps to 10.
					return new PointF(X + x * DistanceX, Y + (CountY - 1 - y) * DistanceY);
                }
                else
                {
					return new PointF(X + x * DistanceX, Y + y * DistanceY);
                }
            }
        }
    }
}
