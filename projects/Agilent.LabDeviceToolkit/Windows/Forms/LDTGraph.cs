/*
 * Abstract base for graph controls built on UserControl. A derived class supplies the Graph
 * object, and this class declares the caption, plot-area, mouse, cursor, legend and axis members
 * that callers program against. Each of those members throws NotImplementedException when it is
 * called, read or assigned, so none of them returns a value or changes state. The code that does
 * run is the constructor, which calls an empty InitializeComponent, the empty ApplyVisualStyle,
 * and the Dispose override that releases the components container. The nested enum names the two
 * Y-axis caption orientations.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System.Drawing.Drawing2D;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Derived classes must implement Graph; being abstract, this control is only ever placed on a
    /// form through a concrete subclass.
    /// </summary>
    public abstract class LDTGraph : UserControl, ILdtVisualStyleSupport
    {
        #region Private Variables

        private bool mZooming;
        private LDTGraphTitleBox mTitleBox;
        private LDTGraphYAxisCaptionBox mYAxisCaptionBox;
        private LdtVisualStyle mVisualStyle;
        private BorderStyle mCaptionBorder;
        /// <summary>
        /// Container that the Dispose override releases when the control is disposed explicitly and
        /// this field is not null.
        /// </summary>
        private IContainer components;

        #endregion

        /// <summary>
        /// Protected so derived graph controls can reach it; nothing in this class assigns it a
        /// value.
        /// </summary>
        protected SplitContainer splitContainer;

        #region Constructor

        /// <summary>
        /// Runs before any derived constructor body; because InitializeComponent is empty, this
        /// class contributes no child controls at construction.
        /// </summary>
        public LDTGraph()
        {
            InitializeComponent();
        }

        #endregion

        #region Graph
       
        /// <summary>
        /// Gets the underlying graph assembly
        /// </summary>
        protected abstract object Graph { get; }

        #endregion
                        
        #region Caption

        /// <summary>
        /// Gets and sets the caption at the top of the graph
        /// </summary>
        public string Caption
        {
            // Both accessors throw, so any code that reads or writes Caption, including code that
            // walks the control's public properties, gets NotImplementedException.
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
        /// Gets and set the backcolor of the center of the graph
        /// </summary>
        public Color PlotAreaColor
        {
            // Unlike an ordinary Color property this never reports a value: both get and set
            // throw.
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
            set
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }

        #endregion

        #region Graph Mouse Functions

        /// <summary>
        /// Throws whenever it is invoked, so wiring it to an event makes that event raise
        /// NotImplementedException each time it fires.
        /// </summary>
        protected void Graph_Zoom(object sender, object e)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// A double click routed here throws in the same way as Graph_Zoom.
        /// </summary>
        protected void Graph_DoubleClick(object sender, EventArgs e)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        #endregion

        #region Cursors

        /// <summary>
        /// Add's a horizontal cursor. The default is to allow the value axis (Y) to be dragged.
        /// </summary>
        public void AddHorizontalCursor(Color color, string name, double position)
        {
            // This overload throws on its own rather than forwarding to the four-argument overload
            // or to AddHorizontalCursorCall.
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Throws whatever the value of addToLegend, before any argument is looked at.
        /// </summary>
        public void AddHorizontalCursor(Color color, string name, double position, bool addToLegend)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Adds a horizontal cursor.
        /// </summary>
        /// <param name="color">Color of the cursor</param>
        /// <param name="name">Name of the cursor</param>
        /// <param name="position">The initial cursor position</param>
        private void AddHorizontalCursorCall(Color color, string name, double position, bool addToLegend)
        {
            // Private helper that throws in the same way as its public overloads.
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Throws for every name, including one that was never added as a cursor.
        /// </summary>
        public void SetNewHorizontalCursorPosition(string name, double value)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Add's a vertical cursor. The default is to allow the time axis (X) to be dragged.
        /// </summary>
        public void AddVerticalCursor(Color color, string name, double position)
        {
            // Vertical counterpart of AddHorizontalCursor; it also throws without forwarding to
            // another overload.
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Add's a vertical cursor. The default is to allow the time axis (X) to be dragged.
        /// </summary>
        public void AddVerticalCursor(Color color, string name, double position, bool addToLegend)
        {
            // Throws whatever the value of addToLegend.
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Adds a vertical cursor.
        /// </summary>
        private void AddVerticalCursorCall(Color color, string name, double position, bool addToLegend)
        {
            // Private helper that throws in the same way as the public vertical overloads.
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Throws for every name and value, as the horizontal version does.
        /// </summary>
        public void SetNewVerticalCursorPosition(string name, double value)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Throws even when no cursors exist, so calling it cannot serve as a harmless reset.
        /// </summary>
        public void ClearAllCursors()
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Throws for any CursorName, null included.
        /// </summary>
        public void RemoveCursor(string CursorName)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }
        #endregion

        #region Legend
        /// <summary>
        /// Protected flag that sits alongside LegendVisible; both accessors throw.
        /// </summary>
        protected bool LegendVisibleSpecified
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
        /// Both accessors throw, so the legend's visibility can neither be read nor changed.
        /// </summary>
        public bool LegendVisible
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
        /// The int signature accepts any width, but every get or set throws before any value is
        /// checked.
        /// </summary>
        public int LegendWidth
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
        /// Declared to return object rather than a typed legend item, yet it never returns, because
        /// the body throws.
        /// </summary>
        protected object AddLegendItem(object source, string name)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Throws for any item, null included.
        /// </summary>
        protected void RemoveLegendItem(object item)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Throws even when the legend holds no items.
        /// </summary>
        protected void RemoveAllLegendItems()
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        #endregion

        #region X Axis

        /// <summary>
        /// Both accessors throw; the X-axis caption cannot be read or set.
        /// </summary>
        public string XAxisCaption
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
        /// Both accessors throw, so the X axis cannot be shown or hidden through this property.
        /// </summary>
        public bool XAxisVisible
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
        /// Typed as GraphScaleMode; both accessors throw.
        /// </summary>
        public GraphScaleMode XAxisScaleMode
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
        /// The X range is set only as a minimum and maximum pair through this method and read back
        /// through the two get-only properties below; all three throw.
        /// </summary>
        public void SetXAxisRange(double minimum, double maximum)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Get-only; reading it throws.
        /// </summary>
        public double XAxisRangeMinimum
        {
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }

        /// <summary>
        /// Get-only; reading it throws.
        /// </summary>
        public double XAxisRangeMaximum
        {
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }

        #endregion

        #region Y Axis

        /// <summary>
        /// Enumeration of the available caption orientations
        /// </summary>
        public enum LDTGraphAxisOrientation : int
        {
            /// <summary>
            /// Sets the caption for the Y-Axis to orient horizontally
            /// </summary>
            Horizontal = 0,
            /// <summary>
            /// Sets the caption for the Y-Axis to orient vertically
            /// </summary>
            Vertical = 1
        }

        /// <summary>
        /// Setting for the Y-Axis caption orientation
        /// </summary>
        public LDTGraphAxisOrientation YAxisOrientation
        {
            // Backed by the nested enum, where Horizontal is 0 and Vertical is 1; both accessors
            // throw.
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
        /// Gets or sets the value in the Y-Axis.
        /// </summary>
        public string YAxisCaption
        {
            // Both accessors throw, matching XAxisCaption.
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
        /// Gets or sets the visibility of the Y-Axis.
        /// </summary>
        public bool YAxisVisible
        {
            // Both accessors throw, matching XAxisVisible.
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
        /// Y-axis counterpart of SetXAxisRange; it throws for any pair of values.
        /// </summary>
        public void SetYAxisRange(double minimum, double maximum)
        {
            throw new NotImplementedException("National Instruments has been removed from LDT");
        }

        /// <summary>
        /// Get-only; reading it throws.
        /// </summary>
        public double YAxisRangeMinimum
        {
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }

        /// <summary>
        /// Get-only; reading it throws.
        /// </summary>
        public double YAxisRangeMaximum
        {
            get
            {
                throw new NotImplementedException("National Instruments has been removed from LDT");
            }
        }

        /// <summary>
        /// Typed as GraphScaleMode, like XAxisScaleMode; both accessors throw.
        /// </summary>
        public GraphScaleMode YAxisScaleMode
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

        #endregion

        #region IVisualStyleSupport Members
        /// <summary>
        /// Satisfies ILdtVisualStyleSupport with an empty body: the style is neither stored nor
        /// applied, and a null argument passes without error.
        /// </summary>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
        }
        #endregion

        #region Component Designer

        /// <summary>
        /// Standard disposal pattern: disposing is true when Dispose() is called directly and false
        /// when called from a finalizer, where managed objects such as components must not be
        /// touched.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check lets disposal succeed when no container was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Called on both paths and called last, so the UserControl base releases its handle
            // and child controls after this class has released its own resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Empty, so the call from the constructor adds no controls and sets no properties.
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion
    }
}
