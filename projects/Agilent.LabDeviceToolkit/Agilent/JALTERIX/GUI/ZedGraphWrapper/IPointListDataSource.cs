using ZedGraph;

namespace Agilent.JALTERIX.GUI.ZedGraphWrapper {
    /// <summary>
    /// JALTERIX defines this interface to have access to unoptimized data stored
    /// inside a JALTERIX diagram control while we are in a graphic context.
    /// </summary>
    public interface IPointListDataSource
    {
        /// <summary>
        /// Gets the amount of raw points. Own implementations may throw a wadexception
        /// because a data source might not be available (i.e. during real-time
        /// data transfer from the machine with a background thread, etc.).
        /// </summary>
        int NumRawPoints {
            // The count can change or be unavailable while data is still arriving. Read it close
            // to any GetRawPointAt call and be ready for an exception from either one.
            get;
        }

        /// <summary>
        /// Returns the unoptimized point at a non-scaled position. If the call was
        /// valid, the method returns <b>true</b> and sets x and y to their appropriate
        /// values. Otherwise x and y become <b>double.NaN</b> and the method returns
        /// <b>false</b>. Own implementations may throw a wadexception because a
        /// data source might not be available (i.e. during real-time data transfer
        /// from the machine with a background thread, etc.).
        /// 
        /// Precondition: pos <= NumRawPoints!
        /// </summary>
        bool GetRawPointAt(int pos, out double x, out double y);
    }
}
