/*
 * Draws one instrument module as a WPF control for the firmware update report. A picture sits on
 * the left, and to its right are the type and description, a rule, and labelled serial and
 * firmware rows. Five dependency properties hold the data and share one change callback, so any
 * change leads to a new OnRender. ToWpfImage turns the stored System.Drawing image into a WPF
 * bitmap for drawing.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Agilent.InstrDiag.LcAddon.LcScreens.FWUpdateReport
{
	internal class LCModule : UserControl
	{
		public LCModule()
		{
		}

		public string DeviceType
		{
			get
			{
				return (string)GetValue(DeviceTypeProperty);
			}
			set
			{
				SetValue(DeviceTypeProperty, value);
			}
		}

		public static DependencyProperty DeviceTypeProperty =
			DependencyProperty.Register("DeviceType", typeof(string), typeof(LCModule), new PropertyMetadata(String.Empty, new PropertyChangedCallback(OnPropertyChanged)));

		public string DeviceDescription
		{
			get
			{
				return (string)GetValue(DeviceDescriptionProperty);
			}
			set
			{
				SetValue(DeviceDescriptionProperty, value);
			}
		}

		/// <summary>
		/// This callback is shared by all five properties; InvalidateVisual makes WPF call OnRender
		/// again with the new values.
		/// </summary>
		private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is LCModule)
			{
				(d as LCModule).InvalidateVisual();
			}
		}

		public static DependencyProperty DeviceDescriptionProperty =
			DependencyProperty.Register("DeviceDescription", typeof(string), typeof(LCModule), new PropertyMetadata(String.Empty, new PropertyChangedCallback(OnPropertyChanged)));

		public string DeviceFirmware
		{
			get
			{
				return (string)GetValue(DeviceFirmwareProperty);
			}
			set
			{
				SetValue(DeviceFirmwareProperty, value);
			}
		}

		public static DependencyProperty DeviceFirmwareProperty =
			DependencyProperty.Register("DeviceFirmware", typeof(string), typeof(LCModule), new PropertyMetadata(String.Empty, new PropertyChangedCallback(OnPropertyChanged)));

		public string DeviceSerial
		{
			get
			{
				return (string)GetValue(DeviceSerialProperty);
			}
			set
			{
				SetValue(DeviceSerialProperty, value);
			}
		}

		public static DependencyProperty DeviceSerialProperty =
			DependencyProperty.Register("DeviceSerial", typeof(string), typeof(LCModule), new PropertyMetadata(String.Empty, new PropertyChangedCallback(OnPropertyChanged)));

		public System.Drawing.Image DeviceImage
		{
			get
			{
				return (System.Drawing.Image)GetValue(DeviceImageProperty);
			}
			set
			{
				SetValue(DeviceImageProperty, value);
			}
		}

		/// <summary>
		/// The default is null, in which case OnRender skips the picture and draws only the text.
		/// </summary>
		public static DependencyProperty DeviceImageProperty =
			DependencyProperty.Register("DeviceImage", typeof(System.Drawing.Image), typeof(LCModule), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));

		/// <summary>
		/// The image is encoded as PNG into memory and decoded back. BitmapCacheOption.OnLoad reads
		/// all pixels during Create, which is why the stream can be disposed before the frame is
		/// returned.
		/// </summary>
		public static BitmapSource ToWpfImage(System.Drawing.Image img)
		{
			var stream = new MemoryStream();
			img.Save(stream, ImageFormat.Png);
			stream.Position = 0;

			var frame = BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
			stream.Dispose();

			return frame.Frames[0];
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			// Draw the picture first 
			if (DeviceImage != null)
			{
				double imageAreaWidth = 132.0;
				double outputAreaHeight = Math.Min(95, this.Height);
				var bmp = ToWpfImage(DeviceImage);
				// The picture is scaled so that a source 132 units wide comes out as wide as the
				// output height, which is capped at 95. Example: a 132x66 bitmap in a 200-high
				// control gives width 132/132*95 = 95 and height 66*(95/132) = 47.5. It is drawn
				// at x = 50-47.5 = 2.5 and y = 100-23.75 = 76.25.
				double width = bmp.Width / imageAreaWidth * outputAreaHeight;
				Size imageSize = new Size(width, bmp.Height * (width / bmp.Width));
				Point imagePos = new Point(50 - imageSize.Width / 2, this.Height / 2 - imageSize.Height / 2); // These adjust the centering formula used for the text.
				drawingContext.DrawImage(bmp, new Rect(imagePos, imageSize));
			}

			// Now draw the text
			var pos = new Point(100, this.Height / 2 - 24);

			// Text starts at x = 100, right of the picture, which is centred on x = 50. The first
			// row sits 24 units above the vertical centre, and later rows step down by 15, 3 and
			// 15.
			var tf1 = new FormattedText(DeviceType, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
										new Typeface("Microsoft Sans Serif"), 12, Brushes.Black, 1);
			tf1.SetFontWeight(FontWeights.Bold);
			drawingContext.DrawText(tf1, pos);

			var tf2 = new FormattedText(DeviceDescription, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
										new Typeface("Microsoft Sans Serif"), 12, Brushes.Black, 1);
			// With Right alignment the origin marks the text's right end, so placing it at Width
			// aligns the description against the control's right edge.
			tf2.TextAlignment = TextAlignment.Right;
			tf2.SetFontWeight(FontWeights.Bold);
			pos.X = this.Width;
			drawingContext.DrawText(tf2, pos);

			pos.X = 100;
			pos.Y += 15;
			// The rule runs from the text column to the right edge.
			drawingContext.DrawLine(new Pen(Brushes.Black, 1), pos, new Point(this.Width, pos.Y));

			var tf3 = new FormattedText(Strings.FirmwareUpdateReport_UI_SerialNumber, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
										new Typeface("Microsoft Sans Serif"), 12, Brushes.Black, 1);
			pos.X = 100;
			pos.Y += 3;
			drawingContext.DrawText(tf3, pos);

			// RightToLeft flow with the origin at Width likewise makes the serial end at the right
			// edge.
			var tf4 = new FormattedText(DeviceSerial, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.RightToLeft,
										new Typeface("Microsoft Sans Serif"), 12, Brushes.Black, 1);
			pos.X = this.Width;
			drawingContext.DrawText(tf4, pos);

			var tf5 = new FormattedText(Strings.FirmwareUpdateReport_UI_Firmware, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
										new Typeface("Microsoft Sans Serif"), 12, Brushes.Black, 1);
			pos.X = 100;
			pos.Y += 15;
			drawingContext.DrawText(tf5, pos);

			// U+200E is the Unicode left-to-right mark. Placed after the closing bracket, it gives
			// the trailing bracket characters a strong left-to-right neighbour, so they keep their
			// place at the end under right-to-left flow.
			string fw = DeviceFirmware + "\x200E"; //bugfix: trailing "[###]" missing
			var tf6 = new FormattedText(fw, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.RightToLeft,
										new Typeface("Microsoft Sans Serif"), 12, Brushes.Black, 1);
			pos.X = this.Width;
			drawingContext.DrawText(tf6, pos);
		}
	}
}
