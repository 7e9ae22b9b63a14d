/*
 * Two graph controls, SimpleGraph and XYGraph, both derive from LDTGraph and keep only the control
 * shell: constructor, designer hook and disposal. Their plot members and the Graph property throw
 * NotImplementedException whenever they are called. SimpleGraph's AddPlot and RemovePlot also
 * carry Obsolete, so callers see a compiler warning before the runtime exception. XYGraph's
 * matching members have no attribute and fail only at run time.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections.ObjectModel;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public class SimpleGraph : LDTGraph
    {
        private SimplePlotCollection mPlots;
        private IContainer components;

        public SimpleGraph()
        {
            InitializeComponent();
        }

        public ReadOnlyCollection<SimplePlot> Plots
        {
            get
            {
                return mPlots.AsReadOnly();
            }
        }

        /// <summary>
        /// Obsolete marks the call at compile time, and the throw stops any call that still gets
        /// through, so no plot is ever created here.
        /// </summary>
        [Obsolete("National Instruments has been removed from LDT")]
        public SimplePlot AddPlot(Color color, string name)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        [Obsolete("National Instruments has been removed from LDT")]
        public void RemovePlot(SimplePlot plot)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Any read of Graph throws, including reads made by LDTGraph code.
        /// </summary>
        protected override object Graph
        {
            get { throw new NotImplementedException("National Instruments has been removed from LDT"); }
        }

        /// <summary>
        /// The components container is released only on the explicit path, where disposing is true;
        /// on the finalizer path only the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }
    }

    /// <summary>
    /// XYGraph mirrors SimpleGraph, except that its Plots getter also throws rather than reading a
    /// field.
    /// </summary>
    public class XYGraph : LDTGraph
    {
        private IContainer components;

        public XYGraph()
        {
            InitializeComponent();
        }

        public ReadOnlyCollection<XYPlot> Plots
        {
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }

        /// <summary>
        /// This call has no Obsolete attribute, so callers compile without a warning and find out
        /// only when it throws.
        /// </summary>
        public XYPlot AddPlot(Color color, string name)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        public void RemovePlot(XYPlot plot)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        protected override object Graph
        {
            get { throw new NotImplementedException("National Instruments has been removed from LDT"); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }
    }
}
