namespace Agilent.LabDeviceToolkit.Windows.Forms
{
 using System;
 using System.Drawing;
 using System.ComponentModel;
 using System.Windows.Forms;
 using System.Drawing.Drawing2D;

 /// <summary>
 /// Provides the GradientLabel, creates a Label with a gradient color executed from color1 to color2 from left to right.
 /// This control is a supplementary feature that Windows Forms Support.
 /// </summary>
 public class UIGradientLabel : System.Windows.Forms.Label
 {
  private Color mColorLeft;
  private Color mColorRight;

  /// <summary>
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.Container components = null;

  /// <summary>
  /// Constructor of GradientLabel Class, initalizes the inherited components and Sets the left color
  /// to ActiveCaption and the right color to Control.
  /// </summary>
  public UIGradientLabel()
  {
   //
   // Required for Windows Form Designer support
   //
   InitializeComponent();
   mColorLeft = SystemColors.ActiveCaption;
   mColorRight = SystemColors.Control;
  }

  /// <summary>
  /// Gets/Sets the mColorLeft for the gradient color starting position.
  /// </summary>
  public Color BeginColor
  {
   get
   {
    return mColorLeft;
   }
   set
   {
    if (value != mColorLeft)
    {
     mColorLeft = value;
     this.Refresh();
    }
   }
  }

  /// <summary>
  /// Gets/Sets the mColorRight for the gradient color ending position.
  /// </summary>
  public Color EndColor
  {
   get
   {
    return mColorRight;
   }
   set
   {
    if (value != mColorRight)
    {
     mColorRight = value;
     this.Refresh();
    }
   }
  }

  

  /// <summary>
  /// To paint to fill gradient color inside the GradientLabel, then
  /// calls the control's base OnPaint routine.
  /// </summary>
  protected override void OnPaint( PaintEventArgs e )
  {
   base.OnPaint( e );
   // The gradient runs horizontally across the full width from BeginColor at the left to EndColor
   // at the right.
   LinearGradientBrush brush = new LinearGradientBrush( new Point(0, 0), new Point(Width, 0), mColorLeft, mColorRight );
   Rectangle rectangle = new Rectangle(0, 0, Width, Height);
   // The fill is drawn after base painting, so it covers the text the base label drew; the text is
   // drawn again below.
   e.Graphics.FillRectangle(brush, rectangle );
   SolidBrush sb = new SolidBrush(this.ForeColor);
   StringFormat format = new StringFormat();
   format.Alignment = StringAlignment.Near;
   // Vertical centring uses integer division. Example: height 30 and font height 13 gives 15 - 6 =
   // top at 9.
   RectangleF relativePosition = new RectangleF(0, Convert.ToSingle(this.Height/2-this.Font.Height/2), this.Width, this.Height);
   // Text is always left-aligned and ignores TextAlign.
   e.Graphics.DrawString(this.Text, this.Font, sb, relativePosition, format);
   brush.Dispose();
   sb.Dispose();
   format.Dispose();
  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing )
  {
   if(disposing)
   {
    if(components != null)
    {
     components.Dispose();
    }
   }
   base.Dispose( disposing );
  }

  #region Component Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
   this.SuspendLayout();
   this.ResumeLayout(false);
  }
  #endregion
 }
}
