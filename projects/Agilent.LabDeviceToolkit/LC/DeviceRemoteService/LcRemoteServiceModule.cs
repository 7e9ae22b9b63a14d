/*
 * Shows one LC module as a picture beside name, type, serial and firmware labels. Changing the
 * type label's text triggers a lookup that builds a temporary LC1100Module, fetches its image and
 * label name through a driver for the current UI culture, and scales the picture into the
 * PictureBox. SmallView switches between a compact and a full layout and reruns that lookup so the
 * picture is rescaled. Label colors depend on whether the nearest enclosing CustomUCTreeNode,
 * found in OnLoad, is selected. Brushes created in OnLoad are kept in Tag and released in Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
    public class LcRemoteServiceModule : UserControl, ILdtVisualStyleSupport
    {
        /// <summary>
        /// Accepts any object, but only an LC1100Module is copied into the labels.
        /// </summary>
        private object mDataSource;
        private PictureBox pbModule;
        private Panel panel1;
        private Panel panel2;
        private Label lblFWV;
        private Label lblType;
        private Label lblSerial;
        private Label lblDevName;
        private Label label1;
        private Label label2;
        private Panel borderLeft;
        private Panel borderCenter;
        private Panel borderRight;
        private Panel borderTop;
        private Panel borderBottom;
        private ToolTip toolTip1;
        /// <summary>
        /// Selects the compact layout and the 0.45 picture scale instead of 0.75.
        /// </summary>
        private bool mSmallView = false;

        /// <summary>
        /// Stays null until OnLoad finds an ancestor node, or when there is none; while null the
        /// unselected colors are used.
        /// </summary>
        private CustomUCTreeNode _treeNode = null;

        private System.ComponentModel.IContainer components = null;

        public LcRemoteServiceModule() {
            InitializeComponent();
        }

        /// <summary>
        /// Type and serial joined by a colon, so type T and serial S give "T:S", the same form the
        /// row splits on ':' to rebuild a module.
        /// </summary>
        public string DevUniqueID {
            get {
                return lblType.Text + ":" + lblSerial.Text;
            }
        }
        public string ToolTipText {
            get { return toolTip1.GetToolTip(this); }
            set {
                // RemoteAll clears every tooltip this component holds, including those set on
                // child controls, not just the one on this control.
                if (string.IsNullOrEmpty(value)) {
                    toolTip1.RemoveAll();
                } else {
                    SetToolTip(this, value);
                }
            }
        }
        public object DataSource {
            get { return mDataSource; }
            set {
                mDataSource = value;
                // Values of other types are stored but leave the labels as they were.
                if (value is LC1100Module) {
                    SetDataSource(value as LC1100Module);
                }
            }
        }
        public bool SmallView {
            get {
                return mSmallView;
            }
            set {
                mSmallView = value;
                // Compact layout: 41 px tall, 56 px picture area, border panels shown, firmware
                // label and its caption hidden.
                if (mSmallView) {
                    this.borderCenter.Visible = true;
                    this.borderTop.Visible = true;
                    this.borderBottom.Visible = true;
                    this.borderLeft.Visible = true;
                    this.borderRight.Visible = true;

                    this.Height = 41;
                    this.pbModule.Width = 56;
                    this.borderCenter.Location = new System.Drawing.Point(57, 0);
                    this.panel1.Location = new System.Drawing.Point(58, 1);
                    this.panel1.Width = 183;

                    this.lblFWV.Visible = false;
                    this.label2.Visible = false;
                } else {
                    this.Height = 60;
                    this.pbModule.Width = 100;
                    this.borderCenter.Location = new System.Drawing.Point(101, 0);
                    this.panel1.Location = new System.Drawing.Point(102, 1);
                    // Fills the remaining width up to one pixel before the right edge.
                    this.panel1.Width = this.Width - panel1.Left -1;

                    this.lblFWV.Visible = true;
                    this.label2.Visible = true;
                }
                // Reruns the lookup so the picture is redrawn with the scale factor of the new
                // mode.
                this.lblType_TextChanged(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // Tag holds the brushes created in OnLoad; they belong to this control and are
            // disposed only if Tag still holds that array.
            if (disposing && (this.Tag is Brush[])) {
                foreach (Brush brush in (Brush[])this.Tag) {
                    if (brush != null) {
                        brush.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Walks up the parent chain until a CustomUCTreeNode or the top is reached, so
            // selection can be read later.
            Control parentControl = this.Parent;
            while ((parentControl != null) && !(parentControl is CustomUCTreeNode)) {
                parentControl = parentControl.Parent;
            }
            _treeNode = parentControl as CustomUCTreeNode;

            Brush backBrush = new SolidBrush(Color.White);
            LdtVisualStyle style = CurrentVisualStyle.VisualStyle;
            Brush selBackBrush = new SolidBrush(style.ModuleGrid.SelectionBackColor);
            this.Tag = new System.Drawing.Brush[] { backBrush, selBackBrush };
        }
        protected override void OnPaintBackground(PaintEventArgs e) {
            LdtVisualStyle style = CurrentVisualStyle.VisualStyle;
            Color foreColor = style.ModuleGrid.ForeColor;
            // A selected node switches every label and panel2 to the selection fore color.
            if ((_treeNode != null) && _treeNode.IsSelected) {
                foreColor = style.ModuleGrid.SelectionForeColor;
            }
            label1.ForeColor = foreColor;
            label2.ForeColor = foreColor;
            lblDevName.ForeColor = foreColor;
            lblFWV.ForeColor = foreColor;
            lblSerial.ForeColor = foreColor;
            lblType.ForeColor = foreColor;
            panel2.BackColor = foreColor;

            base.OnPaintBackground(e);
        }
        /// <summary>
        /// Setting the back color recomputes the fore colors with the same selection rule as
        /// OnPaintBackground.
        /// </summary>
        public override Color BackColor {
            get {
                return base.BackColor;
            }
            set {
                base.BackColor = value;
                LdtVisualStyle style = CurrentVisualStyle.VisualStyle;
                Color foreColor = style.ModuleGrid.ForeColor;
                if ((_treeNode != null) && _treeNode.IsSelected) {
                    foreColor = style.ModuleGrid.SelectionForeColor;
                }
                label1.ForeColor = foreColor;
                label2.ForeColor = foreColor;
                lblDevName.ForeColor = foreColor;
                lblFWV.ForeColor = foreColor;
                lblSerial.ForeColor = foreColor;
                lblType.ForeColor = foreColor;
                panel2.BackColor = foreColor;
            }
        }

        /// <summary>
        /// source must not be null. Setting lblType raises TextChanged when the text actually
        /// changes, and that handler overwrites lblDevName with the looked-up name.
        /// </summary>
        public void SetDataSource(LC1100Module source) {
            lblDevName.Text = source.ModuleLabelName;
            lblType.Text = source.ModuleType;
            lblSerial.Text = source.ModuleSerial;
            lblFWV.Text = source.ModuleFWRevision;
        }
        /// <summary>
        /// Changing the type here also triggers the picture and name lookup.
        /// </summary>
        public void SetData(string devType, string devSerial) {
            lblType.Text = devType;
            lblSerial.Text = devSerial;
        }
        /// <summary>
        /// Recurses so hovering over any child control shows the same text.
        /// </summary>
        private void SetToolTip(Control control, string text) {
            if (control == null) { return; }
            toolTip1.SetToolTip(control, text);
            foreach (Control item in control.Controls) {
                SetToolTip(item, text);
            }
        }

        /// <summary>
        /// The temporary module only serves the lookup of image and label name from the type; if no
        /// image is found, the unknown-module image is shown.
        /// </summary>
        private void lblType_TextChanged(object sender, EventArgs e) {
            IxteVexDevDrv drv = new IxteVexDevDrv(System.Globalization.CultureInfo.CurrentUICulture);
            var lcModule = new LC1100Module(lblType.Text, "DE00004711");
            lcModule.QueryLookupDescriptions(drv);
            var image = lcModule.ModuleImage == null ? lcModule.ModuleImageUnknown : lcModule.ModuleImage;
            SetPicture(image);
            lblDevName.Text = lcModule.ModuleLabelName;
        }

        /// <summary>
        /// modImg must not be null. Sizes are truncated, so a 120x80 image becomes 90x60 at 0.75
        /// and 54x36 at 0.45. The old image is disposed only after it has been replaced, so the
        /// PictureBox never holds a disposed image.
        /// </summary>
        public void SetPicture(System.Drawing.Image modImg) {
            double fScaleFactor = (this.mSmallView)? 0.45: 0.75;

            int nWidth = (int)(modImg.Width * fScaleFactor);
            int nheight = (int)(modImg.Height * fScaleFactor);
            Bitmap scaled = new Bitmap(nWidth, nheight);
            Graphics g = Graphics.FromImage(scaled);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(modImg, 0, 0, nWidth, nheight);
            g.Dispose();
            Image oldImage = this.pbModule.Image;
            this.pbModule.Image = scaled;
            if (oldImage != null) {
                oldImage.Dispose();
            }
        }

        /// <summary>
        /// Does nothing; colors are read from CurrentVisualStyle when painting and when BackColor
        /// is set.
        /// </summary>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle) {
            return;
        }

        /// <summary>
        /// Layout comes from resources. The TextChanged handler is attached to lblType here, so
        /// every later change of the type text runs the lookup.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LcRemoteServiceModule));
            this.pbModule = new PictureBox();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.lblFWV = new Label();
            this.lblType = new Label();
            this.lblSerial = new Label();
            this.lblDevName = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.borderLeft = new Panel();
            this.borderCenter = new Panel();
            this.borderRight = new Panel();
            this.borderTop = new Panel();
            this.borderBottom = new Panel();
            this.toolTip1 = new ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbModule)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbModule
            // 
            resources.ApplyResources(this.pbModule, "pbModule");
            this.pbModule.BackColor = Color.Transparent;
            this.pbModule.Name = "pbModule";
            this.pbModule.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.lblFWV);
            this.panel1.Controls.Add(this.lblType);
            this.panel1.Controls.Add(this.lblSerial);
            this.panel1.Controls.Add(this.lblDevName);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = Color.Black;
            this.panel2.Name = "panel2";
            // 
            // lblFWV
            // 
            resources.ApplyResources(this.lblFWV, "lblFWV");
            this.lblFWV.Name = "lblFWV";
            // 
            // lblType
            // 
            resources.ApplyResources(this.lblType, "lblType");
            this.lblType.Name = "lblType";
            this.lblType.TextChanged += new EventHandler(this.lblType_TextChanged);
            // 
            // lblSerial
            // 
            resources.ApplyResources(this.lblSerial, "lblSerial");
            this.lblSerial.Name = "lblSerial";
            // 
            // lblDevName
            // 
            resources.ApplyResources(this.lblDevName, "lblDevName");
            this.lblDevName.Name = "lblDevName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // borderLeft
            // 
            this.borderLeft.BackColor = Color.LightGray;
            resources.ApplyResources(this.borderLeft, "borderLeft");
            this.borderLeft.Name = "borderLeft";
            // 
            // borderCenter
            // 
            resources.ApplyResources(this.borderCenter, "borderCenter");
            this.borderCenter.BackColor = Color.LightGray;
            this.borderCenter.Name = "borderCenter";
            // 
            // borderRight
            // 
            this.borderRight.BackColor = Color.LightGray;
            resources.ApplyResources(this.borderRight, "borderRight");
            this.borderRight.Name = "borderRight";
            // 
            // borderTop
            // 
            this.borderTop.BackColor = Color.LightGray;
            resources.ApplyResources(this.borderTop, "borderTop");
            this.borderTop.Name = "borderTop";
            // 
            // borderBottom
            // 
            this.borderBottom.BackColor = Color.LightGray;
            resources.ApplyResources(this.borderBottom, "borderBottom");
            this.borderBottom.Name = "borderBottom";
            // 
            // LcRemoteServiceModule
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.borderRight);
            this.Controls.Add(this.borderCenter);
            this.Controls.Add(this.borderLeft);
            this.Controls.Add(this.borderBottom);
            this.Controls.Add(this.borderTop);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pbModule);
            this.Name = "LcRemoteServiceModule";
            ((System.ComponentModel.ISupportInitialize)(this.pbModule)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
