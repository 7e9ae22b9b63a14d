using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    #region PlotBase

    /// <summary>
    /// Common interface for working with plots on the control
    /// </summary>
    public class PlotBase
    {
        /// <summary>
        /// This field is never read or written.
        /// </summary>
        private string mName;

        /// <summary>
        /// Gets or sets the name of the plot
        /// </summary>
        public string Name
        {
            // Both accessors throw, so a plot's name cannot be set or looked up.
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
            set
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }

        /// <summary>
        /// Gets or sets the capacity of the plot
        /// </summary>
        public int Capacity
        {
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
            set
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }
    }

    #endregion

    #region SimplePlot

    /// <summary>
    /// Wrapper around the line plot to make it easier for customers to use.
    /// </summary>
    public class SimplePlot : PlotBase
    {
        /// <summary>
        /// Every member of this class throws NotImplementedException.
        /// </summary>
        internal object Plot
        {
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }

        /// <summary>
        /// This is the step between derived X values. It throws on every access.
        /// </summary>
        public double xIncrement
        {
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
            set
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }

        public double xStart
        {
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
            set
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }

        /// <summary>
        /// Adds data to the plot based on the derived X values
        /// </summary>
        public void AddDataY(double data)
        {
            // This single value and the array overload below throw the same way.
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Adds data to the plot based on the derived X values
        /// </summary>
        public void AddDataY(double[] data)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Sets the data to the plot based on the derived X values
        /// </summary>
        public void SetDataY(double data)
        {
            // Set replaces existing data rather than appending, but it throws on every call.
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Sets the data to the plot based on the derived X values
        /// </summary>
        public void SetDataY(double[] data)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Clears all prior data plot from the plots record.
        /// </summary>
        public void ClearData()
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }
    }
    #endregion

    #region SimplePlotCollection

    /// <summary>
    /// List operations work, but name lookup through the indexer throws.
    /// </summary>
    public class SimplePlotCollection : List<SimplePlot>
    {
        public SimplePlot this[string name]
        {
            get
            {
                // Lookup by name throws on every call, including when a matching plot is present.
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }
    }
    #endregion
}
