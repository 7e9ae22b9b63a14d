using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    #region XYPlot

    /// <summary>
    /// Wrapper around the line plot to make it easier for customers to use.
    /// </summary>
    public class XYPlot : PlotBase
    {
        #region Constructors

        /// <summary>
        /// Construction always throws, so no XYPlot instance can exist.
        /// </summary>
        public XYPlot(object plot)
            : base()
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        #endregion

        internal object Plot
        {
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }
        
        /// <summary>
        /// Add data to the plot
        /// </summary>
        public void AddDataXY(double xData, double yData)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Add data to the plot
        /// </summary>
        public void AddDataXY(double[] xData, double[] yData)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// This throws, like every data method here.
        /// </summary>
        public void SetDataXY(double xData, double yData)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        public void SetDataXY(double[] xData, double[] yData)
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

    #region XYPlotCollection

    public class XYPlotCollection : List<XYPlot>
    {
        /// <summary>
        /// Only the string indexer throws. The integer indexer inherited from List still works.
        /// </summary>
        public XYPlot this[string name]
        {
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }
    }
    #endregion
}
