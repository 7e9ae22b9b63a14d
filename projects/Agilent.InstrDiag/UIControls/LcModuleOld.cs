/*
 * Shows a device card built from child controls: a picture box for the device image and a panel of
 * labels for name, type, serial and firmware. The type, serial and firmware labels are bound to
 * the device through a DataBinder. A change in the type label's text reloads the scaled image and
 * the device name, so the binding also drives the picture refresh. A device can be assigned only
 * once, through the constructor or the DataSource setter, and SmallView reshapes the layout for
 * the current DPI and hides the firmware row.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Agilent.InstrDiag.Common;
using System.ComponentModel;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.UIControls
{
	public class LcModuleOld : UserControl
	{
		#region Data Members

		private ILabDevice dataSource;
		private PictureBox pbModule;
		private Panel panel1;
		private Panel panel2;
		private Label lblFWV;
		private Label lblType;
		private Label lblSerial;
		private Label lblDevName;
		private Label label1;
		private Label label2;

		/// <summary>
		/// Holds the three label-to-device bindings made in SetDataSource; they are cleared on
		/// dispose.
		/// </summary>
		private DataBinder dataBinder = new DataBinder();

		private bool smallView = false;
		private Color borderColor = Color.LightGray;
		private IContainer components = null;

		#endregion

		#region Constructor

		public LcModuleOld() { InitializeComponent(); }

		public LcModuleOld(ILabDevice dev)
		{
			this.InitializeComponent();
			this.SetDataSource(dev);
		}
		#endregion



		#region Public Properties
		/// <summary>
		/// Built from the label texts, so it reads e.g. "Pump:123" and follows whatever the
		/// bindings or SetData last put there.
		/// </summary>
		public string DevUniqueID => this.lblType.Text + ":" + this.lblSerial.Text;

		public ILabDevice DataSource
		{
			get => this.dataSource;

			set
			{
				// Once a device is set, any further assignment throws, including null; a null
				// first assignment is ignored.
				if (this.dataSource == null)
				{
					if (value != null)
					{
						this.SetDataSource(value);
					}
				}
				else
					throw new Exception("LcModule.cs --- DataSource cannot be set twice");
			}
		}

		public bool SmallView
		{
			set
			{
				this.smallView = value;

				Graphics dpiGraphics = this.CreateGraphics();
				if (this.smallView)
				{
					// Small view: 50 logical pixels tall, a 56 wide picture, and the label panel
					// from x=58 with width 183. The full view uses 80, 100, 102 and 139.
					this.Height = (int)Math.Round((double)(50 * dpiGraphics.DpiY) / 96);
					this.pbModule.Width = (int)Math.Round((double)(56 * dpiGraphics.DpiX) / 96);
					this.panel1.Location = new Point((int)Math.Round((double)(58 * dpiGraphics.DpiX) / 96), 1);
					this.panel1.Width = (int)Math.Round((double)(183 * dpiGraphics.DpiX) / 96);
					// The firmware value and its caption are hidden together in the small view.
					this.lblFWV.Visible = false;
					this.label2.Visible = false;
				}
				else
				{
					this.Height = (int)Math.Round((double)(80 * dpiGraphics.DpiY) / 96);
					this.pbModule.Width = (int)Math.Round((double)(100 * dpiGraphics.DpiX) / 96);
					this.panel1.Location = new Point((int)Math.Round((double)(102 * dpiGraphics.DpiX) / 96), 1);
					this.panel1.Width = (int)Math.Round((double)(139 * dpiGraphics.DpiX) / 96);
					this.lblFWV.Visible = true;
					this.label2.Visible = true;
				}
				dpiGraphics.Dispose();

				this.pbModule.Height = this.Height;
				// Reloads the image at the new scale and refreshes the name, but only when a
				// device is bound.
				this.Type_TextChanged(this, new EventArgs());
			}

			get => this.smallView;
		}

		public Color BorderColor
		{
			set
			{
				this.borderColor = value;
				this.Invalidate();
			}

			get => this.borderColor;
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			// The border and divider exist only in the small view; the full view just paints the
			// normal background.
			if (this.smallView)
			{
				SolidBrush lineBrush = new SolidBrush(this.BorderColor);
				Pen linePen = new Pen(lineBrush);
				e.Graphics.DrawLine(linePen, new Point(0, 0), new Point(this.Width, 0));
				e.Graphics.DrawLine(linePen, new Point(0, this.Height - 1), new Point(this.Width, this.Height - 1));
				e.Graphics.DrawLine(linePen, new Point(0, 0), new Point(0, this.Height));
				e.Graphics.DrawLine(linePen, new Point(this.Width - 1, 0), new Point(this.Width - 1, this.Height));
				if (this.smallView)
					e.Graphics.DrawLine(linePen, new Point((int)Math.Round(e.Graphics.DpiX / 96 * 57), 0), new Point((int)Math.Round(e.Graphics.DpiX / 96 * 57), this.Height));
				else
					e.Graphics.DrawLine(linePen, new Point((int)Math.Round(e.Graphics.DpiX / 96 * 101), 0), new Point((int)Math.Round(e.Graphics.DpiX / 96 * 101), this.Height));
				linePen.Dispose();
				lineBrush.Dispose();

			}
		}


		public override Color BackColor
		{
			get => base.BackColor;

			set
			{
				base.BackColor = value;
				if (this.Parent != null)
				{
					Color color = Color.White;
					// Black text and separator on white or transparent parents, white on any other
					// parent colour.
					if (this.Parent.BackColor == Color.White || this.Parent.BackColor == Color.Transparent)
					{
						color = Color.Black;
					}

					this.label1.ForeColor = color;
					this.label2.ForeColor = color;
					this.lblDevName.ForeColor = color;
					this.lblFWV.ForeColor = color;
					this.lblSerial.ForeColor = color;
					this.lblType.ForeColor = color;

					// panel2 is drawn as a separator line, so it takes the text colour.
					this.panel2.BackColor = color;
				}
			}
		}
		#endregion

		#region Public Methods

		public void SetData(string devType, string devSerial)
		{
			// Setting the type text raises lblType.TextChanged, which reloads the image only when
			// a device is bound.
			this.lblType.Text = devType;
			this.lblSerial.Text = devSerial;
		}

		#endregion

		#region Protected Internal Methods

		#region Virtual Methods

		protected override void Dispose(bool disposing)
		{
			// Bindings are removed before disposal so the device no longer writes into these
			// labels.
			this.dataBinder.ClearBindings();

			if(this.dataSource != null)
			{
				this.dataSource.PropertyChanged -= this.source_PropertyChanged;
			}

			// Clean up any resources being used.
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			Brush brushWhite = new SolidBrush(Color.White);
			Brush brushBlue = new SolidBrush(Color.FromArgb(0, 0x99, 0xFF));
			// Tag holds a two-element brush array, white first, then blue.
			this.Tag = new Brush[] { brushWhite, brushBlue };
		}

		#endregion

		#region Private Methods

		private void SetDataSource(ILabDevice source)
		{
			this.dataSource = source;
			// The bound property names must match the device's property names, because the binder
			// links them by string.
			this.dataBinder.AddBinding(this.lblType, "Text", source, "Type");
			this.dataBinder.AddBinding(this.lblSerial, "Text", source, "Serial");
			this.dataBinder.AddBinding(this.lblFWV, "Text", source, "FwRevision");

			this.dataSource.PropertyChanged += this.source_PropertyChanged;
		}
		#endregion

		/// <summary>
		/// Scales down to fit while keeping the aspect ratio, and never scales up: 200x100 into
		/// 100x100 gives ratios 0.5 and 1, so the result is 100x50. When both ratios exceed 1 the
		/// original size is returned.
		/// </summary>
		System.Drawing.Size ResizeFit(Size originalSize, Size maxSize)
		{
			double ratioX = (double)maxSize.Width / originalSize.Width;
			double ratioY = (double)maxSize.Height / originalSize.Height;

			double min = Math.Min(ratioX, ratioY);
			if (min > 1)
				return originalSize;
			else
				return new Size((int)(originalSize.Width * min), (int)(originalSize.Height * min));
		}

		/// <summary>
		/// Returns a new Bitmap at the fitted size; the caller owns and disposes it.
		/// </summary>
		Image ResizeImageToFit(Image image, Size maxSize)
		{
			Size newSize = ResizeFit(image.Size, maxSize);

			return new Bitmap(image, newSize);
		}
		private void source_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only an image change is handled here; type, serial and firmware reach the labels
			// through the bindings.
			if (e.PropertyName == "DeviceImage")
				this.LoadImage();
		}


		private void LoadImage()
		{
			//Load device pic
			pbModule.Height = Height;
			// Image size is 45 or 75 percent of the source, times DpiX/96, so a 120x80 source in
			// the full view at 96 DPI becomes 90x60.
			double scale = (smallView) ? 0.45 : 0.75;
			using (Graphics dpiGraphics = CreateGraphics())
				scale *= dpiGraphics.DpiX/96;
			Image curImg = dataSource.DeviceImage;
			int width = (int)((double)curImg.Width * scale);
			int height = (int)((double)curImg.Height * scale);
			Bitmap retBitMap = new Bitmap(width, height);
			using (Graphics graphics = Graphics.FromImage(retBitMap))
			{
				if (smallView)
				{
					// Set interpolation mode to High Quality Bicubic
					graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				}
				else
				{
					// Set interpolation mode to low
					graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
				}

				graphics.DrawImage(curImg, new Rectangle(0, 0, width, height));
			}
			// The new bitmap replaces the old one before the old image is disposed, so the picture
			// box never holds a disposed image.
			Image oldImage = this.pbModule.Image;
			this.pbModule.Image = retBitMap;
			if (oldImage != null)
				oldImage.Dispose();
		}

		/// <summary>
		/// Runs whenever lblType's text changes, including binding updates and SetData, and is also
		/// called from SmallView to redraw at the new size.
		/// </summary>
		private void Type_TextChanged(object sender, EventArgs e)
		{
			if (dataSource == null)
				return;

			this.LoadImage();
			this.lblDevName.Text = dataSource.Name;
		}
		#region Designer Code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LcModuleOld));
			this.pbModule = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblFWV = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.lblType = new System.Windows.Forms.Label();
			this.lblSerial = new System.Windows.Forms.Label();
			this.lblDevName = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pbModule)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pbModule
			// 
			resources.ApplyResources(this.pbModule, "pbModule");
			this.pbModule.BackColor = System.Drawing.Color.Transparent;
			this.pbModule.Image = global::Agilent.InstrDiag.Properties.Resources.Generic_System;
			this.pbModule.Name = "pbModule";
			this.pbModule.TabStop = false;
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.lblFWV);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.lblType);
			this.panel1.Controls.Add(this.lblSerial);
			this.panel1.Controls.Add(this.lblDevName);
			this.panel1.Name = "panel1";
			// 
			// lblFWV
			// 
			resources.ApplyResources(this.lblFWV, "lblFWV");
			this.lblFWV.Name = "lblFWV";
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.BackColor = System.Drawing.Color.Black;
			this.panel2.Name = "panel2";
			// 
			// lblType
			// 
			resources.ApplyResources(this.lblType, "lblType");
			this.lblType.Name = "lblType";
			this.lblType.TextChanged += new System.EventHandler(this.Type_TextChanged);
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
			// LcModule
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pbModule);
			this.Name = "LcModule";
			((System.ComponentModel.ISupportInitialize)(this.pbModule)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
