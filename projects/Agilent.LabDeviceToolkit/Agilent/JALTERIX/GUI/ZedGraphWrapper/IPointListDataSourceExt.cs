using ZedGraph;

namespace Agilent.JALTERIX.GUI.ZedGraphWrapper {
    /// <summary>
    /// Extends the already existing <see cref="Agilent.JALTERIX.GUI.ZedGraphWrapper.IPointListDataSource"/>
    /// to offer direct access to minimum and maximum data range of the underlying
    /// collection.
    /// </summary>
    public interface IPointListDataSourceExt : IPointListDataSource {
		/// <summary>
		/// Looks for the maximum value inside the specified start/stop range. If 
		/// no error occurs, the method returns true and a useful maximum value
		/// and position will be returned. On error, NaN and -1 will be returned.
        /// Own implementations may throw a wadexception because a
        /// data source might not be available (i.e. during real-time data transfer
        /// from the machine with a background thread, etc.).
		/// </summary>
		bool GetMaxY(int startPos, int stopPos, out double yVal, out int indexPos);

		/// <summary>
		/// Looks for the minimum value inside the specified start/stop range. If 
		/// no error occurs, the method returns true and a useful minumum value
		/// and position will be returned. On error, NaN and -1 will be returned.
		/// Own implementations may throw a wadexception because a
        /// data source might not be available (i.e. during real-time data transfer
        /// from the machine with a background thread, etc.).
		/// </summary>
		bool GetMinY(int startPos, int stopPos, out double yVal, out int indexPos);
    }
}
