/*
 * Draws an integer cell value as a gradient progress bar with optional percentage text inside a
 * DataGridView image cell. The formatted value is always a transparent one-pixel image, so the
 * inherited image painting shows nothing. Paint lets the base class draw background and borders,
 * then works out the bar rectangle from Layout and draws the fill, separators, outline and "v%"
 * text itself. Each setter stores its value and repaints the cell only when the cell belongs to a
 * grid, and Clone carries all seven settings over to the copy.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;


namespace Agilent.LabDeviceToolkit.Windows.Forms
{
	public class DataGridViewProgressCell : DataGridViewImageCell
	{
		/// <summary>
		/// One transparent bitmap is shared by every instance and is created once in the static
		/// constructor.
		/// </summary>
		private static Image emptyImage;
		private Color mColorInnerValid = Color.Lime;
		private Color mColorOuterValid = Color.LimeGreen;
		/// <summary>
		/// The "Exeeded" pair is used only when the value is exactly 100; any other positive value,
		/// including one above 100, uses the valid colors.
		/// </summary>
		private Color mColorInnerExeeded = Color.Lime;
		private Color mColOuterExeeded = Color.LimeGreen;
		/// <summary>
		/// Transparent means no outline is drawn around the bar area.
		/// </summary>
		private Color mColorBorder = Color.Transparent;
		private bool mShowSeparators = true;
		private DataGridViewProgressCellLayout mLayout = DataGridViewProgressCellLayout.TextCentered;

		//
		// Constructor
		//
		public DataGridViewProgressCell() : base() 
		{
			// Paint unboxes the value straight to int, so the bound data must supply int, null or
			// DBNull.
			this.ValueType = typeof(int);
		}

		//
		// Static constructor
		//
		static DataGridViewProgressCell() 
		{
			// Create a completely transparent image.
			emptyImage = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		}

		//
		// Properties
		//
		public Color ColorInnerValid
		{
			get { return mColorInnerValid; }
			set 
			{ 
				mColorInnerValid = value; 
				// A cell with no grid, such as a column template, only stores the color; there is
				// nothing to repaint yet.
				if( this.DataGridView != null ) this.DataGridView.InvalidateCell( this );
			}
		}
	
		public Color ColorOuterValid
		{
			get { return mColorOuterValid; }
			set 
			{ 
				mColorOuterValid = value; 
				if( this.DataGridView != null ) this.DataGridView.InvalidateCell( this );
			}
		}
		public Color ColorInnerExeeded
		{
			get { return mColorInnerExeeded; }
			set 
			{ 
				mColorInnerExeeded = value; 
				if( this.DataGridView != null ) this.DataGridView.InvalidateCell( this );
			}
		}
		
		public Color ColorOuterExeeded
		{
			get { return mColOuterExeeded; }
			set 
			{ 
				mColOuterExeeded = value; 
				if( this.DataGridView != null ) this.DataGridView.InvalidateCell( this );
			}
		}
		
		public Color ColorBorder
		{
			get { return mColorBorder; }
			set 
			{ 
				mColorBorder = value; 
				if( this.DataGridView != null ) this.DataGridView.InvalidateCell( this );
			}
		}
		
		public bool ShowSeparators
		{
			get { return mShowSeparators; }
			set 
			{ 
				mShowSeparators = value; 
				if( this.DataGridView != null ) this.DataGridView.InvalidateCell( this );
			}
		}

		public DataGridViewProgressCellLayout Layout
		{
			get
			{
				return mLayout;
			}
			set 
			{
				mLayout = value;
				if( this.DataGridView != null ) this.DataGridView.InvalidateCell( this );				
			}
		}

		//
		// Overrides
		//

		// Use a transparent image as the cell's formatted value.
		protected override object GetFormattedValue(object value,
			int rowIndex, ref DataGridViewCellStyle cellStyle,
			TypeConverter valueTypeConverter,
			TypeConverter formattedValueTypeConverter,
			DataGridViewDataErrorContexts context)
		{
			// The value is ignored here; Paint reads the raw value and draws everything itself.
			return emptyImage;
		}

		// Draw the progress bar and the percentage text of the cell value.
		protected override void Paint(Graphics g, Rectangle clipBounds, 
			Rectangle cellBounds, int rowIndex,
			DataGridViewElementStates cellState, object value,
			object formattedValue, string errorText,
			DataGridViewCellStyle cellStyle,
			DataGridViewAdvancedBorderStyle advancedBorderStyle,
			DataGridViewPaintParts paintParts)
		{
			// Null and DBNull count as 0. Any other non-int boxed type makes the unboxing on the
			// next line throw InvalidCastException.
			if(value==null || value is DBNull) value = 0;
			int v = (int)value;
			// The value is read as a percentage, e.g. 45 gives 0.45 of the bar width.
			float vlen = v/100f;

			SolidBrush cellBackground = new SolidBrush(cellStyle.BackColor);
			SolidBrush cellForeground = new SolidBrush(cellStyle.ForeColor);
			// Draw cell background.
			base.Paint(g, clipBounds, cellBounds, rowIndex,
				cellState, value, formattedValue, errorText,
				cellStyle, advancedBorderStyle,
				paintParts & ~DataGridViewPaintParts.ContentForeground);

			// The bar is inset from the cell edges: for a 100x22 cell at (0,0), piny is 2 and
			// pinheight is 16.
			int piny = cellBounds.Y+2;
			int pinheight = cellBounds.Height-6;
			int pinWidth;
			int pinX;
			if( mLayout == DataGridViewProgressCellLayout.TextCentered || mLayout == DataGridViewProgressCellLayout.NoText || mLayout == DataGridViewProgressCellLayout.NoProgressBar )
			{
				// These three layouts give the bar the full inner width, e.g. 94 px starting at
				// X+2 for a 100 px cell.
				pinWidth = cellBounds.Width-6;
				pinX = cellBounds.X+2;
			}
			else
			{
				// The split layouts give the bar half the inner width. TextRight puts it on the
				// left; the remaining layout right-aligns it 4 px from the edge, e.g. width 100
				// gives pinWidth 47 and pinX X+49.
				pinWidth = (cellBounds.Width-6)/2;
				if( mLayout == DataGridViewProgressCellLayout.TextRight )
					pinX = cellBounds.X+2;
				else
					pinX = cellBounds.X+cellBounds.Width-pinWidth-4;
			}

			// Zero and negative values draw no fill and no white backing, but the outline and the
			// text are still drawn.
			if( mLayout != DataGridViewProgressCellLayout.NoProgressBar && vlen > 0 )
			{
				Color outerColor = mColorOuterValid;
				Color innerColor = mColorInnerValid;
				Color fillBorderColor = mColorInnerValid;
				Color shadowColor = System.Drawing.Color.Black;
				Color shadowColor2 = System.Drawing.Color.White;
				if( v == 100 )
				{
					outerColor = mColOuterExeeded;
					innerColor = mColorInnerExeeded;
					fillBorderColor = mColorInnerExeeded;
				}

				// The white backing covers the whole bar area, one pixel taller than pinheight, so
				// the unfilled part shows white.
				SolidBrush sb = new SolidBrush( shadowColor2 );
				g.FillRectangle( sb, pinX, piny, pinWidth, pinheight+1 );
				sb.Dispose();

				// Fill width is rounded, e.g. 0.45 * 94 = 42.3 gives 42 px.
				int valw = Convert.ToInt32( vlen*pinWidth );
				// The top half shades from outer to inner color and the bottom half from inner
				// back to outer, which gives a raised look. r3 sits one pixel above r2 and serves
				// only as the brush bounds for the lower half.
				Rectangle r1 = new Rectangle( pinX, piny, valw, pinheight/2 );
				Rectangle r2 = new Rectangle( pinX, piny+pinheight/2, valw, pinheight/2+1 );
				Rectangle r3 = new Rectangle( pinX, piny-1+pinheight/2, valw, pinheight/2+1 );
				LinearGradientBrush br;
				// An empty rectangle cannot define a LinearGradientBrush, so a zero-width or
				// zero-height half is skipped.
				if( r1.Width*r1.Height > 0 )
				{
					br = new LinearGradientBrush(r1, outerColor, innerColor, 90.0f);
					g.FillRectangle( br, r1 );
					br.Dispose();
				}
				if( r3.Width*r3.Height > 0 )
				{
					br = new LinearGradientBrush(r3, innerColor, outerColor, 90.0f);
					g.FillRectangle( br, r2 );
					br.Dispose();
				}
				if( mShowSeparators ) 
				{
					// Separators are spaced at 67% of the bar height. With pinheight 16 the
					// spacing is 10, and a 42 px fill gets 4 lines at offsets 10, 20, 30 and 40.
					int sepw = (int)(pinheight*0.67);
					int sepcnt = sepw > 0 ? valw/sepw : 0;
					for( int i=1;i<=sepcnt;i++ )
					{
						using( Pen sepPen = new Pen(fillBorderColor, 1.0f) )
							g.DrawLine( sepPen, pinX+sepw*i, piny, pinX+sepw*i, piny+pinheight );
					}
				}
			}
			
			// The outline follows pinX and pinWidth in every layout, including NoProgressBar.
			if( mColorBorder != Color.Transparent ) 
				using( Pen borderPen = new Pen(mColorBorder) )
					g.DrawRectangle( borderPen, pinX, piny, pinWidth, pinheight );
			
			if( mLayout != DataGridViewProgressCellLayout.NoText )
			{
				// The number is formatted with the current UI culture, e.g. "45%".
				string s = String.Format(System.Globalization.CultureInfo.CurrentUICulture, "{0}%", v);
				float fw= System.Windows.Forms.TextRenderer.MeasureText(s, cellStyle.Font).Width;
				float fh= System.Windows.Forms.TextRenderer.MeasureText(s, cellStyle.Font).Height;
				float x1; 
				// Text is centered on the cell, on the right half, or on the left half according
				// to Layout. Width/2 uses integer division before the float subtraction.
				if( mLayout == DataGridViewProgressCellLayout.TextCentered || mLayout == DataGridViewProgressCellLayout.NoProgressBar )
					x1 = cellBounds.X+4+cellBounds.Width/2-fw/2;
				else 	if( mLayout == DataGridViewProgressCellLayout.TextRight )
					x1 = cellBounds.X+4+pinWidth+(cellBounds.Width-pinWidth)/2-fw/2;
				else 
					x1 = cellBounds.X+(cellBounds.Width-pinWidth)/2+2-fw/2;
					
				// The text is centered vertically on the whole cell, not on the bar.
				float y1=cellBounds.Y+cellBounds.Height/2-fh/2;
				g.DrawString(s, cellStyle.Font,
					cellForeground,
					x1, y1);
			}
			cellBackground.Dispose();
			cellForeground.Dispose();
		}	
		public override object Clone()
		{
			// The copied settings go through the property setters, so a clone that already belongs
			// to a grid is also repainted.
			DataGridViewProgressCell myclone = base.Clone() as DataGridViewProgressCell;
			if( myclone != null ) 
			{
				myclone.ColorOuterExeeded=this.mColOuterExeeded;
				myclone.ColorInnerExeeded=this.mColorInnerExeeded;
				myclone.ColorOuterValid=this.mColorOuterValid;
				myclone.ColorInnerValid=this.mColorInnerValid;
				myclone.ColorBorder=this.mColorBorder; 
				myclone.ShowSeparators=this.mShowSeparators;
				myclone.Layout=this.mLayout;
			}
			return myclone;
		}
	}
}
