using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.TaskList
{
    public class BorderedPanel : Panel
    {
        private System.Windows.Forms.Border3DStyle borderStyle;

        private BorderedPanel.BorderPositionType borderPosition;

        public System.Windows.Forms.Border3DStyle BorderStyle
        {
            get
            {
                return this.borderStyle;
            }
            set
            {
                this.borderStyle = value;
                this.Invalidate(true);
            }
        }

        public BorderedPanel.BorderPositionType BorderPosition
        {
            get
            {
                return this.borderPosition;
            }
            set
            {
                this.borderPosition = value;
                this.Invalidate(true);
            }
        }

        public enum BorderPositionType
        {
            All = 0,
            Left = 1,
            Top = 2,
            Right = 3,
            Bottom = 4,
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public BorderedPanel()
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();

            this.Text = string.Empty; // even if user tries to set text property to non-empty string, none will be shown on panel
            this.borderStyle = Border3DStyle.Adjust;
            this.borderPosition = BorderPositionType.All;
            this.ResizeRedraw = true;
        }

        /// <summary>
        /// Paints border on the panel
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Calling the base class OnPaint
            base.OnPaint(pe);

            int borderWidth = 1;

            switch (this.borderPosition)
            {
                case BorderPositionType.All:
                    ControlPaint.DrawBorder3D(pe.Graphics, ClientRectangle, this.borderStyle);
                    break;
                case BorderPositionType.Left:
                    ControlPaint.DrawBorder3D
                    (
                        pe.Graphics,
                        new Rectangle
                        (
                            ClientRectangle.Left,
                            ClientRectangle.Top,
                            borderWidth,
                            ClientRectangle.Height
                        ),
                        borderStyle
                    );
                    break;
                case BorderPositionType.Top:
                    ControlPaint.DrawBorder3D
                    (
                        pe.Graphics,
                        new Rectangle
                        (
                            ClientRectangle.Left,
                            ClientRectangle.Top,
                            ClientRectangle.Width,
                            borderWidth
                        ),
                        borderStyle
                    );
                    break;
                case BorderPositionType.Right:
                    ControlPaint.DrawBorder3D
                    (
                        pe.Graphics,
                        new Rectangle
                        (
                            ClientRectangle.Right - borderWidth,
                            ClientRectangle.Top,
                            borderWidth,
                            ClientRectangle.Height
                        ),
                        borderStyle
                    );
                    break;
                case BorderPositionType.Bottom:
                    ControlPaint.DrawBorder3D
                    (
                        pe.Graphics,
                        new Rectangle
                        (
                            ClientRectangle.Left,
                            ClientRectangle.Bottom - borderWidth,
                            ClientRectangle.Width,
                            borderWidth
                        ),
                        borderStyle
                    );
                    break;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
