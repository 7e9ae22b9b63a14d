/*
 * Draws a 20-pixel header strip from two stacked gradient panels and overlays text labels on it.
 * Each Header wraps a transparent label. Adding a Header to Headers puts its label into this
 * control's Controls and hooks its size and location events so the strip repaints behind it;
 * removing a Header undoes both. The four gradient colour properties and ApplyVisualStyle feed the
 * two panels' gradient end colours, and a Resize handler pins the height back to 20.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public class CustomUcTreeHeaderPanel : UserControl, ILdtVisualStyleSupport
    {
        /// <summary>
        /// A panel whose background is a linear gradient from GradCol1 to GradCol2 in the
        /// GradientMode direction. The property setters only store the value and do not repaint, so
        /// callers invalidate the panel afterwards, as ApplyVisualStyle does.
        /// </summary>
        protected class GradPanel : Panel
        {
	        private IContainer components;

        	private Color mColLeft = Color.Red;
	        private Color mColRight = Color.Blue;
	        private LinearGradientMode mMode = LinearGradientMode.Vertical;

	        public GradPanel()
	        {
		        InitializeComponent();
	        }
	        /// <summary>
	        /// Adding the panel to the container lets the owner's components container dispose it
	        /// with the rest. A null container throws before InitializeComponent runs.
	        /// </summary>
	        public GradPanel(IContainer container)
	        {
		        container.Add(this);

		        InitializeComponent();
	        }

	        public Color GradCol1
	        {
		        get { return mColLeft; }
		        set { mColLeft = value; }
	        }
	        public Color GradCol2
	        {
		        get { return mColRight; }
		        set { mColRight = value; }
	        }
	        public LinearGradientMode GradientMode
	        {
		        get { return mMode; }
		        set { mMode = value; }
	        }

	        protected override void OnPaintBackground(PaintEventArgs e)
	        {
		        // The brush spans the whole client area, so a partial repaint fills the dirty strip
		        // with its own part of the gradient. A panel of zero width or height would make the
		        // LinearGradientBrush constructor throw.
		        using (Brush brush = new LinearGradientBrush(this.ClientRectangle, mColLeft, mColRight, mMode))
		        {
		            e.Graphics.FillRectangle(brush, e.ClipRectangle);
		        }
	        }

            /// <summary>
            /// Disposes the panel's own components container created in InitializeComponent, then
            /// the panel itself.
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
		        components = new Container();
	        }
        }

        /// <summary>
        /// Wraps one CustomUcTransparentLabel, so Left, Width, ForeColor and Text read and write
        /// the label directly. Once the Header is in a panel's Headers list, moving or resizing it
        /// repaints that panel.
        /// </summary>
        public class Header
        {
            private CustomUcTransparentLabel _label;

            internal CustomUcTransparentLabel Label { get { return _label; } }

            public string Text
            {
                get { return _label.LblText; }
                set
                {
                    _label.LblText = value;
                    // Width is the measured text width plus one pixel per character: text
                    // measuring 30 px with 4 characters gives 34. A null value throws on
                    // value.Length.
                    _label.Width = TextRenderer.MeasureText(value, _label.Font).Width + value.Length;
                }
            }
            public int Left
            {
                get { return _label.Left; }
                set { _label.Left = value; }
            }
            public int Width
            {
                get { return _label.Width; }
                set { _label.Width = value; }
            }
            public Color ForeColor
            {
                get { return _label.ForeColor; }
                set { _label.ForeColor = value; }
            }

            /// <summary>
            /// Leaves the label at its control defaults, with no bold font, top or height set.
            /// </summary>
            public Header()
            {
                _label = new CustomUcTransparentLabel();
            }

            /// <summary>
            /// The label sits at the top edge and is 20 high to match the strip, with bold,
            /// centred, white text.
            /// </summary>
            public Header(string text, int leftPositon)
            {
                _label = new CustomUcTransparentLabel();
                _label.LblText = text;
                _label.Left = leftPositon;
                _label.Top = 0;
                _label.Height = 20;
                _label.TextAlign = ContentAlignment.MiddleCenter;
                _label.ForeColor = Color.White;
                _label.Font = new Font(_label.Font, FontStyle.Bold);
                // Width here is the measured width plus 4 plus two pixels per character: text
                // measuring 30 px with 4 characters gives 42. It is measured after the bold font
                // is set so the bold text fits.
                _label.Width = TextRenderer.MeasureText(text, _label.Font).Width + 4 + (text.Length*2) ;
            }
        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The two panels are 10 px high at y 0 and y 10 and docked to the top, so together they
        /// fill the 20-pixel strip.
        /// </summary>
        private GradPanel panelHeadTop;
        private GradPanel panelHeadBottom;

        /// <summary>
        /// The four colours run top-panel start, top-panel end, bottom-panel start and bottom-panel
        /// end, giving one gradient split at the middle. Setting them does not repaint the panels.
        /// </summary>
        public System.Drawing.Color GradientBeginColor
        {
            get
            {
                return panelHeadTop.GradCol1;
            }
            set
            {
                panelHeadTop.GradCol1 = value;
            }
        }
        public System.Drawing.Color GradientCenterBeginColor
        {
            get { return panelHeadTop.GradCol2; }
            set { panelHeadTop.GradCol2 = value; }
        }
        public System.Drawing.Color GradientCenterEndColor
        {
            get { return panelHeadBottom.GradCol1; }
            set { panelHeadBottom.GradCol1 = value; }
        }
        public System.Drawing.Color GradientEndColor
        {
            get { return panelHeadBottom.GradCol2; }
            set { panelHeadBottom.GradCol2 = value; }
        }

        /// <summary>
        /// Hidden from designer serialization, so headers are added in code. The list's add and
        /// remove events, hooked in the constructor, show and hide the labels.
        /// </summary>
        private NotifyingList<Header> _headers = new NotifyingList<Header>();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         Browsable(false),
         EditorBrowsable(EditorBrowsableState.Advanced)]
        public NotifyingList<Header> Headers { get { return _headers; } }

        public CustomUcTreeHeaderPanel()
        {
            InitializeComponent();
            this.Height = 20;
            panelHeadTop.GradCol1 = Color.FromArgb(113, 119, 140);
            panelHeadTop.GradCol2 = Color.FromArgb(79, 86, 109);
            panelHeadBottom.GradCol1 = Color.FromArgb(47, 59, 75);
            panelHeadBottom.GradCol2 = Color.FromArgb(11, 31, 48);
            this.ForeColor = Color.White;
            _headers.ItemAdded += _headers_ItemAdded;
            _headers.ItemRemoved += _headers_ItemRemoved;
        }

        /// <summary>
        /// The label takes this control's current ForeColor, replacing the Header's own.
        /// BringToFront places it above the gradient panels in z-order so it is not hidden behind
        /// them.
        /// </summary>
        void _headers_ItemAdded(object sender, NotifyingListEventArgs e)
        {
            CustomUcTransparentLabel label = ((Header)e.Item).Label;
            label.ForeColor = this.ForeColor;
            this.Controls.Add(label);
            label.BringToFront();
            label.SizeChanged += label_SizeChanged;
            label.LocationChanged += label_LocationChanged;
        }

        /// <summary>
        /// The event handlers are detached and the label is taken out of Controls, so it no longer
        /// shows after its Header is removed.
        /// </summary>
        void _headers_ItemRemoved(object sender, NotifyingListEventArgs e)
        {
            CustomUcTransparentLabel label = ((Header)e.Item).Label;
            label.SizeChanged -= label_SizeChanged;
            label.LocationChanged -= label_LocationChanged;
            this.Controls.Remove(label);
        }

        /// <summary>
        /// Refresh repaints the whole control at once, so the gradient is redrawn where the
        /// transparent label used to be.
        /// </summary>
        void label_LocationChanged(object sender, EventArgs e)
        {
            this.Refresh();
        }

        void label_SizeChanged(object sender, EventArgs e)
        {
            this.Refresh();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelHeadTop = new CustomUcTreeHeaderPanel.GradPanel(this.components);
            this.panelHeadBottom = new CustomUcTreeHeaderPanel.GradPanel(this.components);
            this.SuspendLayout();
            // 
            // panelHeadTop
            // 
            this.panelHeadTop.BackColor = System.Drawing.Color.LightSteelBlue;
            this.panelHeadTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeadTop.GradCol1 = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(119)))), ((int)(((byte)(140)))));
            this.panelHeadTop.GradCol2 = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(86)))), ((int)(((byte)(109)))));
            this.panelHeadTop.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelHeadTop.Location = new System.Drawing.Point(0, 0);
            this.panelHeadTop.Name = "panelHeadTop";
            this.panelHeadTop.Size = new System.Drawing.Size(483, 10);
            this.panelHeadTop.TabIndex = 2;
            // 
            // panelHeadBottom
            // 
            this.panelHeadBottom.BackColor = System.Drawing.Color.Transparent;
            this.panelHeadBottom.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeadBottom.GradCol1 = System.Drawing.Color.FromArgb(((int)(((byte)(47)))), ((int)(((byte)(59)))), ((int)(((byte)(75)))));
            this.panelHeadBottom.GradCol2 = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(31)))), ((int)(((byte)(48)))));
            this.panelHeadBottom.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelHeadBottom.Location = new System.Drawing.Point(0, 10);
            this.panelHeadBottom.Name = "panelHeadBottom";
            this.panelHeadBottom.Size = new System.Drawing.Size(483, 10);
            this.panelHeadBottom.TabIndex = 3;
            // 
            // CustomUcTreeHeaderPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelHeadBottom);
            this.Controls.Add(this.panelHeadTop);
            this.Name = "CustomUcTreeHeaderPanel";
            this.Size = new System.Drawing.Size(483, 29);
            this.Resize += new System.EventHandler(this.CustomUcTreeHeaderPanel_Resize);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Any resize, including the designer's 29-pixel size, snaps the height back to 20; the
        /// width still follows the parent.
        /// </summary>
        private void CustomUcTreeHeaderPanel_Resize(object sender, EventArgs e)
        {
            this.Height = 20;
        }

        /// <summary>
        /// The panels are invalidated after their colours change because the GradPanel setters do
        /// not repaint. A new font is set on each label without re-measuring its width, which stays
        /// as it was until Text is set again.
        /// </summary>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            this.panelHeadTop.GradCol1 = visualStyle.Global.TreeHeaderPanel.ToolStripGradientBegin;
            this.panelHeadTop.GradCol2 = visualStyle.Global.TreeHeaderPanel.ToolStripGradientMiddle;
            this.panelHeadBottom.GradCol1 = visualStyle.Global.TreeHeaderPanel.ToolStripGradientMiddleEnd;
            this.panelHeadBottom.GradCol2 = visualStyle.Global.TreeHeaderPanel.ToolStripGradientEnd;
            this.panelHeadTop.Invalidate();
            this.panelHeadBottom.Invalidate();
            foreach (Header header in (List<Header>)this.Headers)
            {
                header.ForeColor = visualStyle.Global.TreeHeaderPanel.TextColor;
                header.Label.Font = visualStyle.Global.TreeHeaderPanel.TextFont;
            }
        }
    }
}
