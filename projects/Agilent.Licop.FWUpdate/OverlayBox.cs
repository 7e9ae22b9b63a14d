/*
 * Shows a modal-looking panel over another control. It takes a darkened snapshot of that control
 * as its own background, adds itself as a child stretched over it, and offers OK and Cancel
 * buttons in a bottom bar. A caller builds it with the target control, optionally sets
 * HostedControl to place content inside the Content panel, calls Show, and listens to CloseClick.
 * The buttons record a DialogResult, raise CloseClick, and then detach the overlay unless
 * AllowClose has been turned off.
 */
using System;
using System.Windows.Forms;   
using System.Drawing;

namespace Agilent.Licop.FWUpdate
{
    public class OverlayBox : UserControl
    {
        private Control _toBeOverlayed = null;
        private Control _hostedControl = null;
        private Panel panel2;
        public Panel Content;
        private Panel panel3;
        private Panel panel1;
        public Label Headline;
        public Button closeButton;
        public Button okButton;
        /// <summary>
        /// Read after CloseClick has been raised, so a handler can set it to false to keep the
        /// overlay open, for example when its input is invalid.
        /// </summary>
        public bool AllowClose = true;
        DialogResult dialogResult = DialogResult.Cancel;

        private System.ComponentModel.IContainer components = null;

        private OverlayBox()
        {
            InitializeComponent();
            GraphicUtilities.SetAutoScaleModeDPI(this);
            this.Content.AutoScroll = true;
        }
        public OverlayBox(Control toBeOverlayed) : this()
        {
            _toBeOverlayed = toBeOverlayed;
        }

        /// <summary>
        /// Must be called on a target that is not null. Calling it again adds a new snapshot
        /// without removing the one already shown.
        /// </summary>
        public void Show()
        {

            int _width = _toBeOverlayed.Width;
            int _height = _toBeOverlayed.Height;
            // Bitmap throws for a zero width or height, so a collapsed target gets a 1×1 image
            // instead.
            if (_width <= 0 || _height <= 0)
            {
                _width = 1; _height = 1;
            }
            Bitmap bitmap = new Bitmap(_width, _height);
            // The snapshot is taken before this control is added, so the overlay does not appear
            // in its own background. A zero-sized target has nothing to draw and leaves it blank.
            if (_toBeOverlayed.Width > 0 && _toBeOverlayed.Height > 0)
            {
                _toBeOverlayed.DrawToBitmap(bitmap, new Rectangle(0, 0, _width, _height));
            }
            // The snapshot is darkened before it is used as the background, so the target looks
            // dimmed beneath the box.
            AddGrey(bitmap);
            this.Location = new System.Drawing.Point(0, 0);
            this.Size = new System.Drawing.Size(_width, _height);
            // Anchoring to all four sides keeps the overlay covering the target when the target is
            // resized, and the Stretch layout scales the snapshot to match.
            this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.BackgroundImage = bitmap;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            _toBeOverlayed.Controls.Add(this);
            this.BringToFront();
            _toBeOverlayed.Refresh();
        }


        private void SetEnabled(Control parent, bool enabled)
        {
            if (parent != null)
            {
                foreach (Control child in parent.Controls)
                {
                    SetEnabled(child, enabled);
                    child.Enabled = enabled;
                }
            }
        }
        public DialogResult DialogResult
        {
            get { return dialogResult; }
            set { dialogResult = value; }
        }
        /// <summary>
        /// Detaches from the target and repaints it. The overlay is not disposed, so its resources
        /// stay with the caller.
        /// </summary>
        public void Destroy()
        {
            _toBeOverlayed.Controls.Remove(this);
            _toBeOverlayed.Refresh();
        }
        /// <summary>
        /// Paints black at alpha 128 over the whole image. A white pixel, for example, ends up at
        /// about 127 per channel.
        /// </summary>
        private static void AddGrey(Bitmap image)
        {
            using (Graphics gr = Graphics.FromImage(image))
            using (Brush brush = new SolidBrush(Color.FromArgb(128, 0, 0, 0)))
            {
                gr.FillRectangle(brush, 0, 0, image.Width, image.Height);
            }
        }
        public Control ToBeOverlayed
        {
            get { return _toBeOverlayed; }
        }

        /// <summary>
        /// The control is put inside Content at its full client size. Content_Resize then keeps it
        /// that size, because it is positioned by size and not by docking.
        /// </summary>
        public Control HostedControl
        {
            set
            {
                _hostedControl = value;
                if (_hostedControl != null)
                {
                    _hostedControl.Parent = this.Content;
                    _hostedControl.Top = 0;
                    _hostedControl.Left = 0;
                    _hostedControl.Width = Content.ClientSize.Width;
                    _hostedControl.Height = Content.ClientSize.Height;
                }
            }
            get { return _hostedControl; }
        }

        public event EventHandler CloseClick;
        protected virtual void OnCloseClick(EventArgs e)
        {
            if (CloseClick != null)
                CloseClick(this, e);
        }

        public Button OkButton
        {
            get { return this.okButton; }
        }

        public Button CloseButton
        {
            get { return this.closeButton; }
        }


        /// <summary>
        /// DialogResult is set before CloseClick is raised, so handlers already see Cancel when
        /// they run.
        /// </summary>
        private void closeButton_Click(object sender, System.EventArgs e)
        {
            dialogResult = DialogResult.Cancel;
            this.OnCloseClick(new System.EventArgs());
            if (this.AllowClose)
            {
                this.Destroy();
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            dialogResult = DialogResult.OK;
            this.OnCloseClick(new System.EventArgs());
            if (this.AllowClose)
            {
                this.Destroy();
            }
        }

        private void Content_Resize(object sender, EventArgs e)
        {
            if (_hostedControl != null)
            {
                _hostedControl.Top = 0;
                _hostedControl.Left = 0;
                _hostedControl.Width = Content.ClientSize.Width;
                _hostedControl.Height = Content.ClientSize.Height;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Layout: panel2 fills the box inside a 15-pixel padding. Within its 5-pixel padding,
        /// panel1 (the 43-pixel button bar) and then panel3 (a 5-pixel gap) dock to the bottom, and
        /// Content fills the rest. Example: the inner height of 281 − 10 = 271, minus 43 and 5,
        /// leaves 223 for Content.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel2 = new System.Windows.Forms.Panel();
            this.Content = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.okButton = new System.Windows.Forms.Button();
            this.Headline = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.Content);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(15, 15);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(5);
            this.panel2.Size = new System.Drawing.Size(682, 281);
            this.panel2.TabIndex = 3;
            // 
            // Content
            // 
            this.Content.AutoScroll = true;
            this.Content.BackColor = System.Drawing.Color.FromArgb(73, 82, 104);
            this.Content.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Content.Location = new System.Drawing.Point(5, 5);
            this.Content.Name = "Content";
            this.Content.Size = new System.Drawing.Size(672, 223);
            this.Content.TabIndex = 1;
            this.Content.Resize += new System.EventHandler(this.Content_Resize);
            // 
            // panel3
            // 
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(5, 228);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(672, 5);
            this.panel3.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(209, 215, 225);
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.Headline);
            this.panel1.Controls.Add(this.closeButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(5, 233);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(5);
            this.panel1.Size = new System.Drawing.Size(672, 43);
            this.panel1.TabIndex = 3;
            // 
            // okButton
            // 
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.okButton.Location = new System.Drawing.Point(478, 8);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(90, 28);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "Ok";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // Headline
            // 
            this.Headline.AutoSize = true;
            this.Headline.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Headline.Location = new System.Drawing.Point(8, 14);
            this.Headline.Name = "Headline";
            this.Headline.Size = new System.Drawing.Size(99, 16);
            this.Headline.TabIndex = 1;
            this.Headline.Text = "#HEADLINE#";
            // 
            // closeButton
            // 
            this.closeButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.closeButton.Location = new System.Drawing.Point(574, 8);
            this.closeButton.Name = "CloseButton";
            this.closeButton.Size = new System.Drawing.Size(90, 28);
            this.closeButton.TabIndex = 0;
            this.closeButton.Text = "Cancel";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // OverlayBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(73, 82, 104);
            this.Controls.Add(this.panel2);
            this.Name = "OverlayBox";
            this.Padding = new System.Windows.Forms.Padding(15);
            this.Size = new System.Drawing.Size(712, 311);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
