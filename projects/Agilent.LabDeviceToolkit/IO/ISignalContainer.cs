using System;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Represents a container of recorded signal points.
    /// </summary>
    public interface ISignalContainer
    {
        /// <summary>
        /// Indicates whether start recording or not.
        /// </summary>
        bool Recording { get; set; }

        /// <summary>
        /// Gets or sets the interval time.
        /// </summary>
        /// <value>
        /// The interval time.
        /// </value>
        double Interval { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        DateTime StartTime { get; set; }

        /// <summary>
        /// Gets the points y.
        /// </summary>
        /// <value>
        /// The points y.
        /// </value>
        double[] PointsY { get; }

        /// <summary>
        /// Adds the points y.
        /// </summary>
        /// <param name="y">The y.</param>
        void AddPointsY(double[] y);
    }
}
