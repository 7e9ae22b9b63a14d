/*
 * Paints a device card by hand: a DPI-scaled device picture on the left and, to its right, the
 * device name, type, serial number and, in the full view, the firmware revision. The card keeps
 * its state in fields rather than child controls. The type and serial texts come either from the
 * bound device's PropertyChanged or from SetData. Two layout rectangles, set by the constructor
 * and SmallView, split the card into image and info areas, and OnPaint resizes them to the current
 * size and lays all text out relative to the info area.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.UIControls
{
	using Resources = Agilent.InstrDiag.Properties.Resources;
	public class LcModule : UserControl
	{
		/// <summary>
		/// Used only in the small view, for the outer border and the divider between image and info
		/// areas.
		/// </summary>
		public Color BorderColor;

		private ILabDevice dataSource = null;

		/// <summary>
		/// Drawn even when no device is bound, so SetData alone can fill the card.
		/// </summary>
		private string deviceTypeText = "";
		private string deviceSerialText = "";
		private bool smallView = false;


		/// <summary>
		/// Area right of the image; its X comes from the view mode and its width is recomputed in
		/// every OnPaint.
		/// </summary>
		private Rectangle infoSectionBox = new Rectangle();
		private Rectangle modImageBox = new Rectangle();

		private Font fatFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point);
		private Font smallFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point);


		public LcModule()
		{
			using (Graphics graphics = CreateGraphics())
			{
				// 239 by 80 logical pixels scaled with Math.Round, which rounds halves to even: at
				// 144 DPI the width is 239*144/96 = 358.5, which gives 358, and the height is 120.
				Width = (int)Math.Round((double)(239 * graphics.DpiX) / 96);
				Height = (int)Math.Round((double)(80 * graphics.DpiY) / 96);
			}
			// UserPaint with double buffering makes OnPaint draw the whole card, and ResizeRedraw
			// repaints it when its size changes.
			SetStyle(ControlStyles.UserPaint
				| ControlStyles.ResizeRedraw
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.DoubleBuffer
				| ControlStyles.OptimizedDoubleBuffer, true);
			modImageBox.Height = Height;
			infoSectionBox.Height = Height;
			// scaleToDPI truncates: at 120 DPI this gives 125 for both the image width and the
			// info X.
			modImageBox.Width = scaleToDPI(100);
			infoSectionBox.Location = new Point(scaleToDPI(100), 0);
		}

		#region Public Properties

		public string DevUniqueID => "";

		public ILabDevice DataSource
		{
			get => this.dataSource;
			set
			{
				// Setting null only unsubscribes; the last type and serial texts stay in the
				// fields and are still painted.
				if (value != null)
				{
					this.SetDataSource(value);
				}
				else
				{
					if (this.dataSource != null)
					{
						this.dataSource.PropertyChanged -= this.dataSource_PropertyChanged;
					}
					this.dataSource = null;
				}
			}
		}

		/// <summary>
		/// Switches between a 50 and an 80 logical pixel tall card, with a 58 or 100 wide image
		/// area; the info area always starts where the image area ends.
		/// </summary>
		public bool SmallView
		{
			set
			{
				smallView = value;

				if(smallView)
				{
					Height = scaleToDPI(50);

					modImageBox.Width = scaleToDPI(58);
					this.infoSectionBox.Location = new Point(scaleToDPI(58), 0);
				}
				else
				{
					Height = scaleToDPI(80);

					modImageBox.Width = scaleToDPI(100);
					this.infoSectionBox.Location = new Point(scaleToDPI(100), 0);
				}
			}

			get => this.smallView;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Sets the texts directly, independent of any bound device; a later device PropertyChanged
		/// overwrites them.
		/// </summary>
		public void SetData(string devType, string devSerial)
		{
			this.deviceTypeText = devType;
			this.deviceSerialText = devSerial;
			this.Invalidate();
		}

		#endregion

		#region Overrides
		private void SetDataSource(ILabDevice source)
		{
			if (this.dataSource != null)
			{
				this.dataSource.PropertyChanged -= this.dataSource_PropertyChanged;
			}

			this.dataSource = source;
			this.dataSource.PropertyChanged += this.dataSource_PropertyChanged;

			// Calls the handler once to copy the current type and serial; the handler never reads
			// its event arguments, so null is acceptable here.
			this.dataSource_PropertyChanged(source, null);
		}

		private void dataSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any property change refreshes both texts and repaints, whatever property was named.
			ILabDevice curDev = (ILabDevice)sender;
			this.deviceTypeText = curDev.Type;
			this.deviceSerialText = curDev.Serial;
			this.Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if(this.dataSource != null)
			{
				this.dataSource.PropertyChanged -= this.dataSource_PropertyChanged;
			}

			if (disposing)
			{
				fatFont.Dispose();
				smallFont.Dispose();
			}

			base.Dispose(disposing);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
		}
		#endregion

		private void DrawImage(PaintEventArgs e)
		{
			// Image size in logical pixels is 45 or 75 percent of the source, times DpiX/96: a
			// 120x80 source in the full view at 96 DPI becomes 90x60.
			double scale = (smallView) ? 0.45 : 0.75;
			using (Graphics graphics = CreateGraphics())
			{
				scale *= graphics.DpiX / 96;
			}

			var devImage = dataSource.DeviceImage;
			int width = (int)((double)devImage.Width * scale);
			int height = (int)((double)devImage.Height * scale);

			InterpolationMode prevMode = e.Graphics.InterpolationMode;

			if (smallView)
			{
				// Set interpolation mode to High Quality Bicubic
				e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			}
			else
			{
				// Set interpolation mode to low
				e.Graphics.InterpolationMode = InterpolationMode.Low;
			}

			// Centres the image in its box: a 90x60 image in a 100x80 box is placed at (5, 10),
			// and in the small view it is moved one more pixel right.
			Point location = new Point((int)(((float)modImageBox.Width - (float)width) / 2), (int)(((float)modImageBox.Height - (float)height) / 2));
			if (smallView)
			{
				location.Offset(1, 0);
			}

			e.Graphics.DrawImage(devImage, new Rectangle(location, new Size(width, height)));
			// Restores the caller's interpolation mode so the text drawn later in OnPaint uses the
			// original setting.
			e.Graphics.InterpolationMode = prevMode;
		}

		/// <summary>
		/// Returns the right edge of the measured text plus one, truncated to int, or 0 for null or
		/// empty text. The 1000 by 1000 layout box limits how wide the text can measure. Callers
		/// subtract this from infoSectionBox.Right to right-align a string.
		/// </summary>
		public static int MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
		{
			if (text == null || text.Length == 0) return 0;
			StringFormat format = new StringFormat();
			RectangleF rect = new RectangleF(0, 0, 1000, 1000);

			CharacterRange[] ranges =
				{
								new CharacterRange(0, text.Length)
						};

			Region[] regions = new Region[1];

			format.SetMeasurableCharacterRanges(ranges);

			regions = graphics.MeasureCharacterRanges(text, font, rect, format);
			rect = regions[0].GetBounds(graphics);
			regions[0].Dispose();
			format.Dispose();

			return (int)(rect.Right + 1.0f);
		}

		/// <summary>
		/// Converts logical pixels at 96 DPI to device pixels by truncation, using a new Graphics
		/// on every call.
		/// </summary>
		private int scaleToDPI(double value)
		{
			using (Graphics graphics = CreateGraphics())
			{
				return (int)((value * graphics.DpiX) / 96);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{

			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.HighQuality;
			using (SolidBrush backBrush = new SolidBrush(BackColor))
			{
				g.FillRectangle(backBrush, e.ClipRectangle);
			}

			// The info area is resized here so it tracks the control's current width after any
			// resize or SmallView change.
			infoSectionBox.Width = Width - infoSectionBox.Location.X;
			infoSectionBox.Height = Height;
			modImageBox.Height = Height;

			if (dataSource != null)
			{
				DrawImage(e);
			}

			Point curLocation = infoSectionBox.Location;
			curLocation.Offset(0, scaleToDPI(3));
			if (dataSource != null)
			{
				// The name is right-aligned on the top row with a 5 pixel right margin, sharing
				// that row with the left-aligned type text.
				int width = MeasureDisplayStringWidth(g, dataSource.Name, fatFont);
				g.DrawString(dataSource.Name, fatFont, Brushes.Black, new Point(
				infoSectionBox.Right - width - scaleToDPI(5), curLocation.Y));
			}
			curLocation.Offset(scaleToDPI(3), 0);

			g.DrawString(this.deviceTypeText, fatFont, Brushes.Black, curLocation);
			// Separator under the top row at a fixed logical y of 19, inset 5 pixels at both ends
			// of the info area.
			g.DrawLine(Pens.Black, new Point(infoSectionBox.Location.X + scaleToDPI(5), scaleToDPI(19)), new Point(infoSectionBox.Right - scaleToDPI(5), scaleToDPI(19)));
			curLocation.Offset(0, scaleToDPI(18));
			g.DrawString(Resources.RowModuleSerialNumber, smallFont, Brushes.Black, curLocation);
			int sWidth = MeasureDisplayStringWidth(g, deviceSerialText, smallFont);
			g.DrawString(deviceSerialText, smallFont, Brushes.Black, new Point(
				infoSectionBox.Right - sWidth - scaleToDPI(5), curLocation.Y));

			// The firmware row is drawn only in the full view, 20 logical pixels below the serial
			// row, because the small card is too short for it.
			if (!smallView && dataSource != null)
			{
				curLocation.Offset(0, scaleToDPI(20));
				g.DrawString(Resources.RowModuleFirmware, smallFont, Brushes.Black, curLocation);
				int fWidth = MeasureDisplayStringWidth(g, dataSource.FwRevision, smallFont);
				g.DrawString(dataSource.FwRevision, smallFont, Brushes.Black, new Point(
				infoSectionBox.Right - fWidth - scaleToDPI(5), curLocation.Y));
			}

			if (smallView)
			{
				Pen linePen = new Pen(BorderColor);
				Rectangle recBorder = new Rectangle(0, 0, Width - 1, Height - 1);
				g.DrawRectangle(linePen, recBorder);
				// Vertical divider on the boundary between the image and info areas, from top to
				// bottom.
				g.DrawLine(linePen, infoSectionBox.Location, new Point(infoSectionBox.Location.X, Height));
				linePen.Dispose();
			}
		}
	}
}
