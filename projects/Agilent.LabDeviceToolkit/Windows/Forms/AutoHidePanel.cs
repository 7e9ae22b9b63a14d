/*
 * Implements a side panel that collapses to a narrow strip showing a drawn tab and expands to its
 * full size when the cursor enters that tab. Orientation, set through Auto_Direction, decides
 * whether Width or Height changes. Initialize must run before any mouse or button handling, since
 * it draws the tab and creates mTweenTimer, mCloseTimer and mDockedPanel. After that the close
 * timer polls every 500 ms and starts a collapse once the cursor is outside, the tween timer steps
 * the size every 10 ms when animation is on, and the dock button switches auto-hide on or off and
 * raises StateChangedEvent.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    [ ToolboxItem( false ) ]
    [ Docking(DockingBehavior.Never)]
    [ ComVisible(true) ]
    [ ClassInterface(ClassInterfaceType.AutoDispatch) ]

    [ Designer( typeof( AutoHidePanelDesigner ), typeof( IDesigner ) )]

    public class AutoHidePanel : Panel
    {
        private Panel mHeaderPanel;
        private Button mDockButton;
        private ToolTip mToolTip;
        private Panel mContentPanel;

        public event StateChangedEventHandler StateChangedEvent;

        /// <summary>
        /// The null check skips raising the event when nobody has subscribed.
        /// </summary>
        protected virtual void OnStateChangedEvent( EventArgs e )
        {
            if( StateChangedEvent != null )
            {
                StateChangedEvent( this, e );
            }
        }

        #region Init

        private int mMovementSpeed = 10;
        private Direction mDirection;
        private Orientation mOrientation = Orientation.Vertical;
        /// <summary>
        /// Initialize reads this to decide whether the tab strip is visible, so Auto_AutoHide must
        /// be set before Initialize to change the starting mode.
        /// </summary>
        private bool mAutoHideActive = true;
        /// <summary>
        /// Direction of the current or next tween: true shrinks toward mHiddenPos, false grows
        /// toward mShownPos.
        /// </summary>
        private bool mIsHiding = false;
        /// <summary>
        /// When false, collapse and expand jump straight to the target size instead of running the
        /// tween timer.
        /// </summary>
        private bool mAnimating = false;
        private System.Windows.Forms.Timer mTweenTimer;
        private System.Windows.Forms.Timer mCloseTimer;
        /// <summary>
        /// Collapsed size along the docking axis, exposed as Auto_MinWidth; mShownPos below is the
        /// expanded size, exposed as Auto_FullWidth.
        /// </summary>
        private int mHiddenPos = 50;
        private int mShownPos = 160;
        private Panel mDockedPanel;
        private String mDockText = "Panel";
        /// <summary>
        /// Tab image built by DrawBackground and shown inside mDockedPanel.
        /// </summary>
        private Bitmap mPanelBack;
        private Bitmap mDockIcon;
        private Color mDockColor = Color.WhiteSmoke;

        private Bitmap mAutoHideImg = Images.AutoHide;
        private Bitmap mAutoHideDockImg = Images.AutoHideDock;

        #endregion

        #region Constructor

        public AutoHidePanel()
            : base()
        {
            // InitializeComponent creates the dock button, and the tooltip must exist before
            // SetButtonImage assigns its text.
            InitializeComponent();

            mToolTip = new ToolTip();

            this.mDockButton.Cursor = Cursors.Hand;

            // Magenta pixels in both button images become transparent; the bitmaps themselves are
            // changed.
            this.mAutoHideImg.MakeTransparent( Color.Magenta );
            this.mAutoHideDockImg.MakeTransparent( Color.Magenta );
            SetButtonImage();

        }

        // The timers are no components of this panel, so they are stopped with it; a tick after
        // disposal would read the handle of the disposed panel.
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                // The null-conditional calls cover a panel disposed before Initialize created its
                // timers.
                mCloseTimer?.Dispose();
                mTweenTimer?.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Interfaces

        [ Description("Panel Content of the hide Panel" ) ]
        [ Localizable( false ) ]
        [ DesignerSerializationVisibility( DesignerSerializationVisibility.Content ) ]
        public Panel Auto_ContentPanelHide
        {
            get { return mContentPanel; }
        } 

        [ Description( "Specifies the size of the Panel in hidden State" ) ]
        public int Auto_MinWidth
        {
            get { return this.mHiddenPos; }
            // Setting this does not resize the panel; it takes effect at the next collapse, and
            // Initialize and DrawBackground also read it for the size of the tab strip and the
            // tab.
            set { mHiddenPos = value; }
        }

        [ Description( "Specifies a value indication whether the Panel is in AutoHide mode" ) ]
        public bool Auto_AutoHide
        {
            get { return this.mAutoHideActive; }
            set { this.mAutoHideActive = value; }
        }

        [ Description( "Specifies a value indication whether the Panel is animating" ) ]
        public bool Auto_Animating
        {
            get { return this.mAnimating; }
            set { this.mAnimating = value; }
        }

        [ Description( "Specifies the size of the panel in expanded state" ) ]
        public int Auto_FullWidth
        {
            get { return this.mShownPos; }
            set 
            { 
                // The new expanded size is applied at once along the docking axis, whatever the
                // current auto-hide state.
                mShownPos = value;
                if( this.mOrientation == Orientation.Vertical )
                {
                    Width = value; 
                } 
                else
                {
                    Height = value;
                }
            }
        }

        [ Browsable( false ) ] 
        [ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
         public Direction Auto_Direction
        {
            get
            {
                return mDirection;
            }
            set
            {
                // Left and Right make Width the animated size, Top and Bottom make it Height; the
                // panel then takes its expanded size along the new axis.
                mDirection = value;
                if ( mDirection == Direction.Left || mDirection == Direction.Right )
                {
                    mOrientation = Orientation.Vertical;
                    this.Width = mShownPos;
                }
                else
                {
                    mOrientation = Orientation.Horizontal;
                    this.Height = mShownPos;
                }

            }
        }	

        [ Description("Specifies the Image of the Hide Button in Hide mode" ) ]
        public Bitmap Auto_AutoHideImage
        {
            get { return this.mAutoHideImg; }
            set
            {
                // The bitmap is changed in place so magenta becomes transparent, then the button
                // shows whichever image fits the current mode.
                this.mAutoHideImg = value;
                this.mAutoHideImg.MakeTransparent( Color.Magenta );
                SetButtonImage();
            }
        }
        [ Description("Specifies the Image of the Hide Button in Dock mode" ) ]
        public Bitmap Auto_AutoHideImageDock
        {
            get { return this.mAutoHideDockImg; }
            set 
            {
                this.mAutoHideDockImg = value;
                this.mAutoHideDockImg.MakeTransparent( Color.Magenta );
                SetButtonImage();
            }
        }

        [ Description( "Specifies the icon in Dock mode" ) ]
        public Bitmap Auto_DockedIcon
        {
            get{ return mDockIcon; }
            set
            {
                // White becomes transparent in the icon. The icon, dock text and dock color are
                // read only by Initialize and DrawBackground, so they must be set before
                // Initialize to appear on the tab.
                mDockIcon = value;
                if ( mDockIcon != null )
                {
                    mDockIcon.MakeTransparent( Color.White );
                }
            }
        }

        [ Description( "Specifies the text in Dock mode" ) ]
        public String Auto_DockedText
        {
            get{ return this.mDockText; }
            set{ this.mDockText = value; }
        }

        [ Description( "Specifies the text in Dock mode" ) ]
        public Color Auto_DockedColor
        {
            get{ return this.mDockColor; }
            set { this.mDockColor = value; }
        }

        [ Description( "Specifies the header color of the AutoHidePanel" ) ]
        public Color Auto_HeaderColor
        {
            get{ return this.mHeaderPanel.BackColor; }
            set{ this.mHeaderPanel.BackColor = value; }
        }

        [ Description( "Specifies the speed of the hiding animation" ) ]
        public int MovementSpeed
        {
            // Pixels per tween tick; at speed 10, collapsing from 160 to 50 takes 11 steps, the
            // last landing exactly on 50.
            get { return this.mMovementSpeed; }
            set{ this.mMovementSpeed = value; }
        }


        #endregion

        /// <summary>
        /// Allow the AutoHidePanel to initialized. This provides a situation where it is much
        /// easier from within a designer to perform initializing tasks for the control.
        /// </summary>
        public void Initialize()
        {
            // DrawBackground must run first, because the tab panel takes its size from mPanelBack.
            DrawBackground();

            Panel panelBack = new Panel();
            panelBack.Width = mPanelBack.Width;
            panelBack.Height = mPanelBack.Height;
            panelBack.BackgroundImage = mPanelBack;
            // Entering the tab is the only event that expands a collapsed panel.
            panelBack.MouseEnter += new EventHandler( Panel1_MouseEnter );

            mDockedPanel = new Panel();
            this.Controls.Add( mDockedPanel ); 

            mDockedPanel.BackColor = mDockColor;

            // Docking keeps the strip's side across the docking edge at mHiddenPos and stretches
            // the other; for Left the strip is mHiddenPos wide and as tall as the panel.
            mDockedPanel.Size = new Size( mHiddenPos, mHiddenPos );
            switch( mDirection )
            {
                case Direction.Left:
                    mDockedPanel.Dock = DockStyle.Left;
                    break;
                case Direction.Right:
                    mDockedPanel.Dock = DockStyle.Right;
                    break;
                case Direction.Top:
                    mDockedPanel.Dock = DockStyle.Top;
                    break;
                case Direction.Bottom:
                    mDockedPanel.Dock = DockStyle.Bottom;
                    break;
            }

            mDockedPanel.Controls.Add( panelBack );
            mDockedPanel.Visible = this.mAutoHideActive;

            // The tween timer steps the size every 10 ms; the close timer checks every 500 ms
            // whether the cursor has left the panel.
            mTweenTimer = new System.Windows.Forms.Timer();
            mTweenTimer.Interval = 10;
            mTweenTimer.Tick += new EventHandler( mTweenTimer_Tick );

            mCloseTimer = new System.Windows.Forms.Timer();
            mCloseTimer.Interval = 500;
            mCloseTimer.Tick += new EventHandler( mCloseTimer_Tick );

            // Starting the close timer here collapses a panel that begins in auto-hide mode once
            // the cursor is outside, or, with auto-hide off, sets the expanded size once and
            // stops; the event then lets the owner size its content.
            mCloseTimer.Start();
			OnStateChangedEvent( new EventArgs() );
		}

        #region Private Methods

        private void SetButtonImage()
        {
            // In auto-hide mode the button offers expanding, otherwise minimizing; RemoveAll keeps
            // a single tooltip on the button.
            if ( mAutoHideActive )
            {
                this.mDockButton.BackgroundImage = this.mAutoHideDockImg;
                mToolTip.RemoveAll();
				mToolTip.SetToolTip(this.mDockButton, "Expand the Navigation Panel" );
            }
            else
            {
                this.mDockButton.BackgroundImage = this.mAutoHideImg;
                mToolTip.RemoveAll();
				mToolTip.SetToolTip(this.mDockButton, "Minimize the Navigation Panel");
            }

        }

        /// <summary>
        /// Renders the tab: a box with rounded top corners and square bottom corners, the optional
        /// icon, and the dock text centered and trimmed with an ellipsis. Text is measured on a
        /// throwaway 1x1 bitmap because a Graphics is needed before the tab bitmap exists. Example:
        /// mHiddenPos 50 and text 60 wide give height 47, width 62 and a bitmap 70 by 50; an icon
        /// 16 wide adds 21 to both the width and the text's left edge.
        /// </summary>
        private void DrawBackground()
        {
            StringFormat sFormat = new StringFormat();
            sFormat.Alignment = StringAlignment.Center;
            sFormat.LineAlignment = StringAlignment.Center;
			sFormat.Trimming = StringTrimming.EllipsisCharacter;

            Bitmap measureBmp = new Bitmap(1,1);
            Graphics g = Graphics.FromImage(measureBmp);
            SizeF size = g.MeasureString(mDockText,this.Font);
            g.Dispose();
            measureBmp.Dispose();

            int left = 3;
            int textLeft = left;
            int top = 5;
            int height = this.mHiddenPos - 3;
            int width = Convert.ToInt32(size.Width) + 2;
            int widthTemp = width;
            int r = 5;

            if ( mDockIcon != null )
            {
               width += mDockIcon.Width + 5;
               textLeft += mDockIcon.Width + 5;
            }

            if ( mOrientation == Orientation.Vertical )
            {
                mPanelBack = new Bitmap( width + 8, height + 3 );
            }
            else
            {
                mPanelBack = new Bitmap( width + 8, height + 3 );
            }

            Graphics back = Graphics.FromImage( mPanelBack );
            back.Clear( this.mDockColor );

            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddLine(left + r, top, left + width - r*2, top); // Line
            gp.AddArc(left + width - r*2, top, r*2, r*2, 270, 90); // Corner
            gp.AddLine(left + width, top + r, left + width, top + height - r); //Line
            gp.AddLine(left + width, top + height, left + r, top + height); //Line
            gp.AddLine(left, top + height, left, top + r); //Line
            gp.AddArc(left, top, r*2, r*2, 180, 90); //Corner
            gp.CloseFigure();

            using ( SolidBrush fillBrush = new SolidBrush(Color.WhiteSmoke) )
                back.FillPath(fillBrush, gp );
            using ( SolidBrush penBrush = new SolidBrush(Color.Gray) )
            using ( Pen pen = new Pen(penBrush) )
                back.DrawPath(pen, gp );

            gp.Dispose();

            if ( mDockIcon != null )
            {
               back.DrawImage(mDockIcon, new Point(left + 5, top + 5) );
            }

            SolidBrush br = new SolidBrush(Color.Gray);
            back.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            // The text box starts after the icon and is only as wide as the measured text plus 2.
            back.DrawString(mDockText, this.Font,br, new Rectangle(textLeft, top, widthTemp, height), sFormat);
            br.Dispose();
            back.Dispose();
            sFormat.Dispose();
 
            if (  mOrientation == Orientation.Vertical )
            {
                // Vertical panels turn the tab 90 degrees clockwise, so the 70 by 50 example
                // becomes 50 wide, matching the collapsed strip, with its rounded edge facing
                // right.
                mPanelBack.RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
        }      

        /// <summary>
        /// Builds the content panel that fills this panel and, docked to its top, a header 20 high
        /// holding the dock button anchored top right.
        /// </summary>
        private void InitializeComponent()
        {
            this.mContentPanel = new System.Windows.Forms.Panel();
            this.mHeaderPanel = new System.Windows.Forms.Panel();
            this.mDockButton = new System.Windows.Forms.Button();
            this.mHeaderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mContentPanel
            // 
            this.mContentPanel.BackColor = System.Drawing.Color.Magenta;
            this.mContentPanel.Controls.Add(this.mHeaderPanel);
            this.mContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // mHeaderPanel
            // 
            this.mHeaderPanel.BackColor = System.Drawing.Color.Gray;
            this.mHeaderPanel.Controls.Add(this.mDockButton);
            this.mHeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mHeaderPanel.Size = new System.Drawing.Size(150, 20);
            // 
            // mDockButton
            // 
			this.mDockButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mDockButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.mDockButton.BackColor = Color.Transparent;
			this.mDockButton.FlatAppearance.BorderColor = Color.Gray;
			this.mDockButton.FlatAppearance.BorderSize = 0;
			this.mDockButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(50,Color.Gray);
			this.mDockButton.FlatAppearance.MouseDownBackColor = Color.FromArgb(50,Color.Gray);
			this.mDockButton.FlatStyle = FlatStyle.Flat;
            this.mDockButton.Location = new System.Drawing.Point(181, 2);
            this.mDockButton.Name = "button1";
            this.mDockButton.Size = new System.Drawing.Size(15, 15);
            this.mDockButton.TabIndex = 0;
            this.mDockButton.UseVisualStyleBackColor = false;
			this.mDockButton.Click += new System.EventHandler(this.button1_Click);
            // 
            // AutoHidePanel
            // 
            this.Controls.Add(this.mContentPanel);
            this.Name = "AutoHidePanel";
            this.mHeaderPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion


        private void mTweenTimer_Tick(object sender, EventArgs e)
        {
            // With auto-hide off the tween only restores the expanded size and stops.
            if ( !mAutoHideActive )
            {
                if ( mOrientation == Orientation.Vertical )
                {
                    this.Width = mShownPos;
                }
                else
                {
                    this.Height = mShownPos;
                }
                mTweenTimer.Stop();
                return;
            }


            // Each tick moves one MovementSpeed step toward the target and clamps at it; the tick
            // after the target is reached stops the timer. Example: Width 160, speed 30 and target
            // 50 give 130, 100, 70, then 40 clamped to 50.
            if (mIsHiding)
            {
                if ( mOrientation == Orientation.Vertical )
                {
                    if (this.Width > mHiddenPos)
                    {
                        this.Width -= mMovementSpeed;
                        if (this.Width < mHiddenPos)
                            this.Width = mHiddenPos;
                    }
                    else
                    {
                        mTweenTimer.Stop();
                    }
                }
                else
                {
                    if ( this.Height > mHiddenPos )
                    {
                        this.Height -= mMovementSpeed;
                        if ( this.Height < mHiddenPos )
                            this.Height = mHiddenPos;
                    }
                    else
                    {
                        mTweenTimer.Stop();
                    }

                }
            }
            else
            {
                if ( mOrientation == Orientation.Vertical )
                {
                    if (this.Width < mShownPos)
                    {
                        this.Width += mMovementSpeed;
                        if (this.Width > mShownPos)
                            this.Width = mShownPos;
                    }
                    else
                    {
                        // Once fully expanded, the close timer takes over to watch for the cursor
                        // leaving.
                        mCloseTimer.Start();
                        mTweenTimer.Stop();
                    }
                }
                else
                {
                    if (this.Height < mShownPos)
                    {
                        this.Height += mMovementSpeed;
                        if (this.Height > mShownPos)
                            this.Height = mShownPos;
                    }
                    else
                    {
                        mCloseTimer.Start();
                        mTweenTimer.Stop();
                    }

                }
            }





        }

        private void mCloseTimer_Tick(object sender, EventArgs e)
        {
            // With auto-hide off the close timer restores the expanded size and stops, which also
            // covers a timer still running when the dock button turned auto-hide off.
            if ( !mAutoHideActive )
            {
                if ( mOrientation == Orientation.Vertical )
                {
                    this.Width = mShownPos;
                }
                else
                {
                    this.Height = mShownPos;
                }
                mCloseTimer.Stop();
                return;
            }

            // The cursor is tested against the panel's client area; a point where X equals Width
            // or Y equals Height still counts as inside.
            Point cursor = this.PointToClient( Control.MousePosition );
            if (cursor.X < 0 | cursor.X > this.Width | cursor.Y < 0 | cursor.Y > this.Height )
            {
                mIsHiding = true;
                // The close timer is restarted only after the next expand, either by the tween
                // reaching full size or by Panel1_MouseEnter.
                mCloseTimer.Stop();
                if ( mAnimating )
                {
                    mTweenTimer.Start();
                }
                else
                {
                    if ( mOrientation == Orientation.Vertical )
                    {
                        this.Width = mHiddenPos;
                    }
                    else
                    {
                        this.Height = mHiddenPos;
                    }
                }
            }
        }

        private void Panel1_MouseEnter(object sender, EventArgs e)
        {
            mIsHiding = false;

            // With animation the close timer starts when the tween reaches the expanded size;
            // without it the size jumps and the close timer starts at once.
            if ( mAnimating )
            {
                mTweenTimer.Start();
            }
            else
            {
                if ( mOrientation == Orientation.Vertical )
                {
                    this.Width = mShownPos;
                }
                else
                {
                    this.Height = mShownPos;
                }
                mCloseTimer.Start();
            }

        }


        private void button1_Click(object sender, EventArgs e)
        {
            // The event is raised before the visuals change, so the owner resizes its content
            // panel for the new mode first.
            this.mAutoHideActive = !mAutoHideActive;
			OnStateChangedEvent( new EventArgs() );
            if ( mAutoHideActive )
            {
                this.mDockedPanel.Visible = true;
                // The tween runs even without animation and resumes the last direction: with
                // mIsHiding true the panel shrinks to the collapsed size, otherwise it grows to
                // the expanded size and hands over to the close timer.
                mTweenTimer.Start();
                this.SetButtonImage();
            }
            else
            {
                this.mDockedPanel.Visible = false;
                this.mTweenTimer.Stop();

                this.SetButtonImage();
            }
            // Refresh repaints at once instead of waiting for the next paint message.
            this.Refresh();
        }
    }
}
