using Agilent.InstrDiag.Common;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// Row control showing an LC module next to custom row content.
    /// </summary>
    public partial class RowLcModule : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RowLcModule" /> class.
        /// </summary>
        public RowLcModule()
        {
            InitializeComponent();
            // Horizontal DPI is read once, at construction. OnLayout scales its section widths
            // from a 96 DPI baseline with it.
            using (Graphics graphics = CreateGraphics())
            {
                dpiX = graphics.DpiX;
            }
        }

        /// <summary>
        /// DataSource accessor.
        /// Underlying datasource for LcModule control.
        /// </summary>
        public ILabDevice DataSource
        {
            get { return lcModule1.DataSource; }
            set { lcModule1.DataSource = value; }
        }

        /// <summary>
        /// Gets the module.
        /// </summary>
        public LcModule Module
        {
            get { return lcModule1; }
        }

        /// <summary>
        /// Row control accessor.
        /// Underlying control for row section of RwLcModule control.
        /// </summary>
        public Control RowControl
        {
            // The setter needs a non-null control. The row takes the taller of the control and the
            // module before the control is docked into the content box.
            get
            {
                return rowControl;
            }
            set
            {
                rowControl = value;
                value.Dock = DockStyle.Fill;
                AdjustHeight();
                contentBox.Controls.Clear();
                contentBox.Controls.Add(rowControl);
                rowControl.Dock = DockStyle.Fill;
            }
        }
        /// <summary>
        /// Helper to adjust the height of the control.<br/>
        /// This will simply update the heights of underlying controls
        /// to the appropriate height by <see cref="System.Math.Max()"/>.
        /// </summary>
        public void AdjustHeight()
        {
            // Needs RowControl to be set first. Example: row 40, module 60 gives a height of 60
            // for both the row and the content box.
            Height = Math.Max(rowControl.Height, lcModule1.Height);
            contentBox.Height = Height;
        }
        #region Private members
        private Control rowControl = null;
        private float dpiX = default;
        #endregion
        #region Event handlers
        protected override void Dispose(bool disposing)
        {
            // The context menu is closed, disposed and cleared on every call, whatever the
            // disposing flag.
            if (ContextMenuStrip != null)
            {
                ContextMenuStrip.Close();
                ContextMenuStrip.Dispose();
            }
            ContextMenuStrip = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            contentBox.Height = Height;
            int sectionWidth = 0;
            if (lcModule1.SmallView)
            {
                // Example at 144 DPI: 272 * 144 / 96 = 408 pixels. The small view keeps the module
                // 50 pixels high at the top.
                sectionWidth = (int)Math.Round(272 * dpiX / 96);
                lcModule1.Location = new Point(0, 0);
                lcModule1.Height = 50;
            }
            else
            {
                // Example at 144 DPI: 316 * 144 / 96 = 474 pixels. The full view starts one pixel
                // down and is one pixel shorter than the row.
                sectionWidth = (int)Math.Round(316 * dpiX / 96);
                lcModule1.Location = new Point(0, 1);
                lcModule1.Height = Height - 1;
            }
            lcModule1.Width = sectionWidth;
            // The content box takes whatever width is left to the right of the module section.
            contentBox.Location = new Point(sectionWidth, 0);
            contentBox.Width = Width - sectionWidth;
        }
        #endregion
    }
}
