using System.Drawing;

namespace Agilent.LabDeviceToolkit.Drawing
{
	/// <summary>
	/// Provides utility operations for determining rectangle behaviors.
	/// </summary>
	public static class RectangleOperations
	{
		/// <summary>
		/// Determines if the specified <b>Rectangle</b> has zero area (surface area).
		/// A <b>Rectangle</b> with a width and height of zero is considered empty.
		/// </summary>
		/// <param name="rectangle">
		/// The rectangle whose empty state should be determined.
		/// </param>
		/// <returns>
		/// True if the rectangle is empty, false otherwise.
		/// </returns>
		public static bool IsEmpty(Rectangle rectangle)
		{
			// This is true when either side is zero, not only both. For example, 10 x 0 is empty.
			return rectangle.Width * rectangle.Height == 0;
		}
	}
}
