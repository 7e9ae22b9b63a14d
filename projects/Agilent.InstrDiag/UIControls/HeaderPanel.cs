using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Agilent.InstrDiag.UIControls
{
	/// <summary>
	/// Title strip painted as two vertical gradients: upper half from GradientBeginColor to
	/// GradientCenterBeginColor, lower half from GradientCenterEndColor to GradientEndColor.
	/// </summary>
	public class HeaderPanel : UserControl
	{
		private Color gradientBeginColor;
		public Color GradientBeginColor
		{
			// The color setters do not invalidate; a new color shows on the next repaint.
			set { this.gradientBeginColor = value; }
			get { return this.gradientBeginColor; }
		}

		private Color gradientCenterBeginColor;
		public Color GradientCenterBeginColor
		{
			set { this.gradientCenterBeginColor = value; }
			get { return this.gradientCenterBeginColor; }
		}

		private Color gradientCenterEndColor;
		public Color GradientCenterEndColor
		{
			set { this.gradientCenterEndColor = value; }
			get { return this.gradientCenterEndColor; }
		}

		private Color gradientEndColor;
		public Color GradientEndColor
		{
			set { this.gradientEndColor = value; }
			get { return this.gradientEndColor; }
		}

		private LinearGradientMode gradientMode;


		private System.ComponentModel.IContainer components = null;
		public HeaderPanel()
		{
			this.InitializeComponent();
			// Set after InitializeComponent so it overrides the designer height of 29.
			this.Height = 20;
			this.ForeColor = Color.White;

			this.gradientBeginColor = Color.FromArgb(113, 119, 140);
			this.gradientCenterBeginColor = Color.FromArgb(79, 86, 109);
			this.gradientCenterEndColor = Color.FromArgb(47, 59, 75);
			this.gradientEndColor = Color.FromArgb(11, 31, 48);
			this.gradientMode = LinearGradientMode.Vertical;
		}
		private void label_LocationChanged(Object sender,
			System.EventArgs e)
		{
			// Force a paint event.
			Invalidate(true);
		}

		private void label_SizeChanged(Object sender, System.EventArgs e)
		{
			// Force a paint event.
			Invalidate(true);
		}

		private void CustomUcTreeHeaderPanel_Resize(object sender, EventArgs e)
		{
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Both halves are computed from the client rectangle. The upper half is the truncated
			// half height: a 29 pixel control gives 14.
			RectangleF rectf = new RectangleF(this.ClientRectangle.Location, new Size(this.ClientRectangle.Width, (int)Math.Truncate((decimal)this.ClientRectangle.Height / 2.0m)));

			// The lower part starts one row above the upper half's bottom and is one row taller,
			// so the fills overlap with no gap. For height 29: upper rows 0 to 13, lower from 13
			// with height 16. The upper half is drawn last and covers the shared row.
			RectangleF rectfUnderLabels = new RectangleF(rectf.X, rectf.Y + (rectf.Height - 1), rectf.Width, this.ClientRectangle.Height - rectf.Height + 1);
			using (Brush brush = new LinearGradientBrush(rectfUnderLabels, this.gradientCenterEndColor, this.gradientEndColor, this.gradientMode))
				//Draw the gradient to the defined rectangle
				e.Graphics.FillRectangle(brush, rectfUnderLabels);
			using (Brush brush = new LinearGradientBrush(rectf, this.gradientBeginColor, this.gradientCenterBeginColor, this.gradientMode))
				//Draw the gradient to the defined rectangle
				e.Graphics.FillRectangle(brush, rectf);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// HeaderPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "HeaderPanel";
			this.Size = new System.Drawing.Size(483, 29);
			this.Resize += new System.EventHandler(this.CustomUcTreeHeaderPanel_Resize);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
