using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.UI.LC
{
	/// <summary>
	/// 自绘按钮类 : 有提示功能,激活/冻结界面
	/// </summary>
	public class TippedButton : Button
	{
		/// <summary>
		/// 激活时,鼠标停按钮上时显示的文本
		/// </summary>
		private string mTipTextEnabled;
		/// <summary>
		/// 冻结时,鼠标停按钮上时显示的文本
		/// </summary>
		private string mTipTextDisabled;
		/// <summary>
		/// 按钮状态 : 缺省为激活的可用按钮
		/// </summary>
		private bool mEnabled = true;
		/// <summary>
		/// 设计时变量声明容器
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// 提示面板
		/// </summary>
		private System.Windows.Forms.ToolTip mTip = new ToolTip();
		/// <summary>
		/// 类的构造函数,不带任何参数
		/// </summary>
		public TippedButton() 
		{
			InitializeComponent();
			//平面样式下不显示边框
			this.FlatAppearance.BorderSize = 0;
		}
		/// <summary>
		/// 类的构造函数，带有设计时变量声明容器对象的引用
		/// </summary>
		/// <param name="container">设计时变量声明容器对象的引用</param>
		public TippedButton(System.ComponentModel.IContainer container)
		{
			// The button is added to the container before initialisation, so the container
			// disposes it. A null container throws here.
			container.Add(this);
			InitializeComponent();
			//平面样式下不显示边框
			this.FlatAppearance.BorderSize = 0;
		}

		/// <summary>
		/// 设置按钮可用状态的 ``激活/冻结'' 的属性
		/// </summary>
		public bool Enabled 
		{
			// This property has no override keyword, so it hides Control.Enabled. The base control
			// stays enabled and keeps receiving input, which is why every input override below
			// checks mEnabled before passing the event on. Code holding this button as a Control
			// reads and writes the base property instead.
			get 
			{
				return mEnabled;
			}
			set 
			{
				mEnabled = value;
				//改变按钮外观颜色
				if (mEnabled) 
				{
					//使用默认外观
					this.ForeColor = Color.Gray;    
					// With FlatStyle.System the operating system draws the button. The custom
					// frame in DrawRoundRect is painted only in the frozen state.
					this.FlatStyle = FlatStyle.System;
				} 
				else 
				{
					//改变按钮外观(前景色)
					this.ForeColor = Color.Black;    
					//按钮外观平面化
					this.FlatStyle = FlatStyle.Flat;
				}
				//重绘按钮
				this.Invalidate();
			}
		}//end of Enable

		/// <summary>
		/// 激活状态下,鼠标停按钮上时显示的文本
		/// </summary>
		[Browsable(true),Localizable(true)]
		public string TipTextEnabled
		{
			get
			{
				return mTipTextEnabled;
			}
			set
			{
				mTipTextEnabled  = value;
			}
		}//end of mTipTextEnabled
	 
		/// <summary>
		/// 冻结状态下,鼠标停按钮上时显示的文本
		/// </summary>
		[Browsable(true),Localizable(true)]
		public string TipTextDisabled
		{
			get
			{
				return mTipTextDisabled;
			}
			set
			{
				mTipTextDisabled = value;
			}
		}//end of mTipTextDisabled

		private void DrawRoundRect(Graphics g,Pen p,float x,float y,float width,float height,float radius) 
		{
			// The frame and text are drawn only when frozen. While active, OnPaint leaves the base
			// appearance untouched.
			if (!mEnabled) 
			{
				//绘制圆角矩形
				System.Drawing.Drawing2D.GraphicsPath gp =
					new System.Drawing.Drawing2D.GraphicsPath();
				// The path runs clockwise from the top edge. Each corner is an arc whose box is
				// radius*2 on a side. For example, from OnPaint with a 100x30 button, width 99,
				// height 29 and radius 5, the top-right arc's box starts at x 89 and is 10x10.
				gp.AddLine(x + radius , y, x + width - radius * 2, y);
				gp.AddArc(x + width - radius * 2, y, radius * 2, radius * 2, 270, 90);
				gp.AddLine(x + width, y + radius, x + width, y + height - radius * 2);
				gp.AddArc(x + width - radius * 2, y + height - radius * 2, radius * 2, radius * 2, 0, 90);
				gp.AddLine(x + width - radius * 2, y + height, x + radius, y + height);
				gp.AddArc(x, y + height - radius * 2, radius * 2, radius * 2, 90, 90);
				gp.AddLine(x, y + height - radius * 2, x, y + radius);
				gp.AddArc(x, y, radius * 2, radius * 2, 180, 90);
				gp.CloseFigure();

				//填充圆角矩形
				using (SolidBrush fillBrush = new SolidBrush(Color.WhiteSmoke))
					g.FillPath(fillBrush, gp);
				//绘制圆角矩形框
				g.DrawPath(p , gp); 
				// The path is disposed only after both the fill and the outline have used it.
				gp.Dispose();

				//计算对齐文本字符串所需的域
				SizeF strSize   = g.MeasureString(this.Text, this.Font);
				//按钮居中处理
				int centerWidth = (int)  ((this.Width  - strSize.Width) / 2) + 1;
				// Text is centred and nudged one pixel. For example, a height of 30 with a text
				// height of 13 gives (17/2)+1 = 9, after truncation to int.
				int centerHigh  = (int)  ((this.Height - strSize.Height)/ 2) + 1;
				//绘制可见的按钮文本
				if (mEnabled) 
				{
					//缺省为``激活状态''
					using (SolidBrush textBrush = new SolidBrush(this.ForeColor))
						g.DrawString(this.Text, this.Font, textBrush, 
							         (float)centerWidth, (float)centerHigh);
				} 
				else 
				{
					//可用状态为``冻结状态''
					using (SolidBrush textBrush = new SolidBrush(SystemColors.ButtonShadow))
						g.DrawString(this.Text, this.Font, textBrush, 
							         (float)centerWidth, (float)centerHigh);
				}
			}
		}//end of DrawRoundRect

		/// <summary>
		/// 覆盖父控件中的Dispose函数, 它在所有托付对象被回收之前运行
		/// </summary>
		/// <param name="disposing">GC的控制器</param>
		protected override void Dispose( bool disposing )
		{
			//释放提示面板
			if (mTip != null)
			{
				// The tooltip is released whatever the value of disposing, and the field is set to
				// null so that a second Dispose call skips this block.
				mTip.RemoveAll();
				mTip.Dispose();
				mTip = null;
			}
			//释放设计时变量声明容器(若被分配)
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}//end of Dispose

		/// <summary>
		/// 覆盖父控件中的OnPaint函数,进行``绘制''
		/// </summary>
		/// <param name="pevent">绘制事件参数指针</param>
		protected override void OnPaint(PaintEventArgs pevent) 
		{
			// The base button paints first, so in the frozen state the rounded frame and text are
			// drawn over it.
			base.OnPaint(pevent);

			//画按钮的圆角形边框
			using (SolidBrush frameBrush = new SolidBrush(Color.Gray))
			using (Pen framePen = new Pen(frameBrush))
				DrawRoundRect(pevent.Graphics, framePen,
					0, 0, this.Width - 1, this.Height - 1, 5);
		}//end of OnPaint

		/// <summary>
		/// 覆盖父控件中的OnMouseEnter函数, 设置鼠标停留提示
		/// </summary>
		/// <param name="e">时间参数指针</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			if (mEnabled) 
			{
				//设置鼠标停按钮上时显示的文本
				base.OnMouseEnter(e);
				// In the active state the base MouseEnter event is raised as usual. When frozen it
				// is not raised, and only the frozen tip is set.
				mTip.SetToolTip(this,mTipTextEnabled);
			} 
			else 
			{
				mTip.SetToolTip(this,mTipTextDisabled);
			}
		}//end of OnMouseEnter

		/// <summary>
		/// 覆盖父控件中的OnMouseLeave函数, 清除鼠标停留提示
		/// </summary>
		/// <param name="e">时间参数指针</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			//清除显示的文本
			mTip.RemoveAll();
			// RemoveAll clears whichever tip was set. OnMouseEnter sets the matching one again on
			// the next entry.
			base.OnMouseLeave(e);
		}//end of OnMouseLeave

		/// <summary>
		/// 覆盖父控件中的OnClick函数,追加``激活/冻结''处理
		/// </summary>
		/// <param name="e">时间参数指针</param>
		protected override void OnClick(EventArgs e)
		{
			// When frozen the Click event is not raised. Subscribers never see clicks while the
			// button looks frozen.
			if (mEnabled) 
			{
				//处理外部事件
				base.OnClick(e);
			}
		}//end of OnClick

		/// <summary>
		/// 覆盖父控件中的OnMouseDown
		/// </summary>
		/// <param name="mevent">时间参数指针</param>
		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			// Suppressing MouseDown also keeps the base button from showing its pressed state.
			if (mEnabled) 
			{
				//处理外部事件
				base.OnMouseDown(mevent);
			}
		}//end of OnMouseDown

		/// <summary>
		/// 覆盖父控件中的OnMouseUp
		/// </summary>
		/// <param name="mevent">时间参数指针</param>
		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			if (mEnabled) 
			{
				//处理外部事件
				base.OnMouseUp(mevent);
			}
		}//end of OnMouseUp

		/// <summary>
		/// 覆盖父控件中的OnMouseDoubleClick
		/// </summary>
		/// <param name="e">时间参数指针</param>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (mEnabled) 
			{
				//处理外部事件
				base.OnMouseDoubleClick(e);
			}
		}//end of OnMouseDoubleClick

		/// <summary>
		/// 覆盖父控件中的OnMouseHover
		/// </summary>
		/// <param name="e">时间参数指针</param>
		protected override void OnMouseHover(EventArgs e)
		{
			if (mEnabled) 
			{
				//处理外部事件
				base.OnMouseHover(e);
			}
		}//end of OnMouseHover

		/// <summary>
		/// 覆盖父控件中的OnMouseWheel
		/// </summary>
		/// <param name="e">时间参数指针</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (mEnabled) 
			{
				//处理外部事件
				base.OnMouseWheel(e);
			}
		}//end of OnMouseWheel

		/// <summary>
		/// 覆盖父控件中的OnKeyDown
		/// </summary>
		/// <param name="kevent">时间参数指针</param>
		protected override void OnKeyDown(KeyEventArgs kevent)
		{
			// Key events are filtered too, so Space or Enter cannot trigger the button while it is
			// frozen.
			if (mEnabled) 
			{
				//处理外部事件
				base.OnKeyDown(kevent);
			}
		}//end of OnKeyDown

		/// <summary>
		/// 覆盖父控件中的OnKeyUp
		/// </summary>
		/// <param name="kevent">时间参数指针</param>
		protected override void OnKeyUp(KeyEventArgs kevent)
		{
			if (mEnabled) 
			{
				//处理外部事件
				base.OnKeyUp(kevent);
			}
		}//end of OnKeyUp

		/// <summary>
		/// 覆盖父控件中的OnKeyPress
		/// </summary>
		/// <param name="e">时间参数指针</param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (mEnabled) 
			{
				//处理外部事件
				base.OnKeyPress(e);
			}
		}//end of OnKeyPress

		/// <summary>
		/// 调用该函数初始化按钮对象,设计器调用
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);
		}//end of InitializeComponent
	}//end of Class TippedButton
}//end of Namespace Agilent.LabDeviceToolkit.UI.LC
