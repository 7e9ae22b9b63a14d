/*
 * Makes a collapsible panel with a header strip (TopPanel holding a bold headline and a collapse
 * button) and a white content panel that fills the rest. Collapsing sets the control's height to
 * the header height. Expanding restores header height plus the content height recorded in OnLoad.
 * Before the control loads, or in the designer, ExpBar_Collapsed only stores the flag, and OnLoad
 * applies it. After load it toggles through the button handler. ChangedStateEvent fires once at
 * load and after every toggle.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
	/// <summary>
	/// Design-time behavior comes from ExplorerBarDesigner.
	/// </summary>
	[Designer(typeof(ExplorerBarDesigner))]
	public class ExplorerBar : UserControl
	{
		#region member variables
		/// <summary>
		/// Set at the end of OnLoad. Until then, ExpBar_Collapsed changes only the stored flag.
		/// </summary>
		bool mControlLoaded;
		bool mCollapsed;
		protected TopPanel mHead;
		protected CollapseButton mCollapseButton;
		protected Label mHeadline;
		protected Panel mContent;
		/// <summary>
		/// Content height recorded in OnLoad, before any collapse, and used to restore the height
		/// on expand.
		/// </summary>
		private int mContentInnerHeight;
		#endregion

		Bitmap mExpandedImage = Images.ArrowsUp;
		Bitmap mCollapsedImage = Images.ArrowsDown;


		public event EventHandler ChangedStateEvent;

		protected virtual void OnChangedStateEvent(EventArgs e)
		{
			if( ChangedStateEvent != null )
				ChangedStateEvent(this, e);
		}

		#region constructor
		public ExplorerBar()
		{
			// MakeTransparent changes these bitmaps in place, turning magenta pixels transparent.
			mExpandedImage.MakeTransparent(Color.Magenta);
			mCollapsedImage.MakeTransparent(Color.Magenta);

			//Init Headline
			mHeadline = new Label();
			mHeadline.AutoSize = true;
			mHeadline.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			mHeadline.ForeColor = Color.Blue;
			mHeadline.BackColor = Color.Transparent;
			mHeadline.Location = new System.Drawing.Point(4, 4);
			mHeadline.Size = new System.Drawing.Size(57, 13);
			mHeadline.TabIndex = 1;
			mHeadline.Text = "Headline";

			//Init Button
			mCollapseButton = new CollapseButton();
			mCollapseButton.BackColor = Color.Transparent;
			mCollapseButton.Location = new System.Drawing.Point(130, 2);
			// The anchor keeps the button at the header's right edge when the width changes.
			mCollapseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			mCollapseButton.Click += new EventHandler(mCollapseButton_Click);

			//Init Panel1
			mHead = new TopPanel();
			mHead.Controls.AddRange(new Control[] { this.mHeadline, this.mCollapseButton });
			mHead.Dock = DockStyle.Top;
			mHead.Location = new System.Drawing.Point(0, 0);
			mHead.Size = new System.Drawing.Size(157, 21);
			mHead.TabIndex = 0;

			//Init Panel2
			mContent = new Panel();
			mContent.BackColor = Color.White;
			mContent.Dock = DockStyle.Fill;
			mContent.Location = new System.Drawing.Point(0, 21);
			mContent.Name = "panel1";
			mContent.Size = new System.Drawing.Size(157, 129);
			mContent.TabIndex = 2;

			// WinForms docks controls from the last added to the first, so the header docks to the
			// top before the content fills what remains. Swapping these two lines would change the
			// layout.
			Controls.Add(mContent);
			Controls.Add(mHead);

			SetButtonImage();

			// Runs the resize logic once so the initial layout is in place before the control is
			// shown.
			OnResize(new EventArgs());
		}
		#endregion

		#region properties
		// Properties for the explorer bar
		[Category("Appearance"),
			Description("Specifies the State.")]
		public bool ExpBar_Collapsed
		{
			get{return mCollapsed;}
			set
			{
				// After load, a real change goes through the click handler, which resizes and
				// raises ChangedStateEvent. Setting the current value again does nothing.
				if(!DesignMode && mControlLoaded)
				{
					if(mCollapsed != value)
						mCollapseButton_Click(this, new System.EventArgs());
				}
				else
					mCollapsed = value;
			}
		}
		[Category("Appearance"),
			Description("Specifies the left Color of the header gradient.")]
		public Color ExpBar_GradientColorLeft
		{
			get{return mHead.LeftColor;}
			set{mHead.LeftColor = value;}
		}
		[Category("Appearance"),
			Description("Specifies the left Color of the header gradient.")]
		public Color ExpBar_GradientColorRight
		{
			get{return mHead.RightColor;}
			set{mHead.RightColor = value;}
		}
		[Category("Appearance"),
			Description("Specifies the radius of the header corners.")]
		public int ExpBar_CornerRadius
		{
			get{return mHead.Radius;}
			set{mHead.Radius = value;}
		}
		[Category("Appearance"),
			Description("Specifies the Headline text.")]
		public string ExpBar_Headline
		{
			get{return mHeadline.Text;}
			set{mHeadline.Text = value;}
		}

		[Category("Appearance"),
			Description("Specifies the Color of the headline.")]
		public Color ExpBar_HeadlineColor
		{
			get{return mHeadline.ForeColor;}
			set{mHeadline.ForeColor = value;}
		}
		[Category("Appearance"),
			Description("Specifies the height Head Panel.")]
		public int ExpBar_HeadHeight
		{
			get{return mHead.Height;}
			set{mHead.Height = value;}
		}
		public int ExpBar_ExpandedHeight
		{
			// Until OnLoad runs, mContentInnerHeight is 0, so this returns only the header height.
			get{return mHead.Height + mContentInnerHeight;}
		}
		[Category("Appearance"),
			Description("Specifies the Image of the Button in Expanded mode.")]
		public Bitmap ExpBar_ButtonExpandedImage
		{
			get{return mExpandedImage;}
			set
			{
				// Null is ignored. The bitmap passed in is changed in place: its magenta pixels
				// become transparent.
				if(value == null) return;
				mExpandedImage = value;
				mExpandedImage.MakeTransparent(Color.Magenta);
				SetButtonImage();
			}
		}

		[Category("Appearance"),
			Description("Specifies the Image of the Button in Collapsed mode.")]
		public Bitmap ExpBar_ButtonCollapsedImage
		{
			get{return mCollapsedImage;}
			set
			{
				if(value == null) return;
				mCollapsedImage = value;
				mCollapsedImage.MakeTransparent(Color.Magenta);
				SetButtonImage();
			}
		}

		/// <summary>
		/// Content serialization makes the designer save the panel's child controls rather than
		/// replace the panel.
		/// </summary>
		[Category("Appearance"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Panel ExpBar_ContentPanel
		{
			get{return mContent;}
		}
		[Category("Appearance"),
			Description("Specifies the Image of the Button in Collapsed mode.")]
		public Color ExpBar_ContentPanelBackColor
		{
			get{return mContent.BackColor;}
			set{mContent.BackColor = value;}
		}
		#endregion

		#region overrides
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Remember the height of the content panel
			mContentInnerHeight = mContent.Height;

			if(mCollapsed)
			{
				Height = mHead.Height;
				SetButtonImage();
			}							
			mControlLoaded = true;
			// Raised once at load, so listeners learn the starting state.
			OnChangedStateEvent(new EventArgs());
		}
		#endregion

		#region Click Events
		private void SetButtonImage()
		{
			if(mCollapsed)
				mCollapseButton.BackgroundImage = mCollapsedImage;
			else
				mCollapseButton.BackgroundImage = mExpandedImage;
		}

		private void mCollapseButton_Click(object sender, System.EventArgs e)
		{
			// We either set the size to the standard panel size or only to the one of Panel1
			if(mCollapsed)
			{
				// With a 21 px header and 129 px content, expanding gives 150 and collapsing gives
				// 21.
				this.Height = mHead.Height + mContentInnerHeight;
			}
			else
				this.Height = mHead.Height;

			// The flag flips after the resize, so the image and the event both reflect the new
			// state.
			mCollapsed = !mCollapsed;			
			SetButtonImage();

			OnChangedStateEvent(new System.EventArgs());
		}
		#endregion
	}
}
