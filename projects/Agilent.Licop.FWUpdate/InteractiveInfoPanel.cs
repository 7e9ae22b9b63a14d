/*
 * A notification bar docks at the top of its parent and shows a message, an icon and two buttons.
 * Showing or hiding it, or setting Size, runs Animate, which moves the height between 0 and the
 * stored full height in _height. A button click may hide the panel, then signals modalAutoReset so
 * that ShowModal's message-pumping wait can end, then raises LeftButtonClick or RightButtonClick.
 * The width of the button strip is recomputed whenever either button is resized or shown or
 * hidden.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Agilent.Licop.FWUpdate;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// This class defines the control used to inform the user about some events and to request the user for input
    /// </summary>
    public partial class InteractiveInfoPanel : UserControl
    {
        /// <summary>
        /// Full expanded height that Animate grows to; the real Height stays 0 while the panel is
        /// collapsed, so this is the only record of the wanted height.
        /// </summary>
        private int _height;

        /// <summary>
        /// Constructor  for the control 
        /// </summary>
        public InteractiveInfoPanel()
        {
            this.Visible = false;
            InitializeComponent();
            // Recurses into nested ContainerControls and sets each one, and then this control, to
            // Dpi scaling, replacing the Font mode that InitializeComponent assigned.
            GraphicUtilities.SetAutoScaleModeDPI(this);
            this.Dock = DockStyle.Top;
            this.textBox1.Text = _message;

            // Up to now the control does not absorve any event
            this.leftButton.Click += new EventHandler(leftButton_Click);
            this.leftButton.Resize += new EventHandler(leftButton_Resize);
            this.leftButton.VisibleChanged += new EventHandler(leftButton_VisibleChanged);

            this.rightButton.Click += new EventHandler(rightButton_Click);
            this.rightButton.Resize += new EventHandler(rightButton_Resize);
            this.rightButton.VisibleChanged += new EventHandler(rightButton_VisibleChanged);

            // MakeTransparent exists only on Bitmap, so other Image types keep their background.
            if (pictureBox1.Image != null)
            {
                if (pictureBox1.Image is Bitmap)
                {
                    ((Bitmap)pictureBox1.Image).MakeTransparent();
                }
            }
            // Keeps the designer height (34 px) as the expanded height, then collapses to 0; the
            // VisibleChanged handler is attached only afterwards, so these setup changes start no
            // animation.
            _height = this.Height;
            this.Height = 0;
            this.VisibleChanged += new EventHandler(InteractiveInfoPanel_VisibleChanged);
            modalAutoReset = null;
            overlayBox = null;
        }

        private void leftButton_Resize(object sender, EventArgs e)
        {
            CalculateButtonPanelLayout();
        }

        private void leftButton_VisibleChanged(object sender, EventArgs e)
        {
            CalculateButtonPanelLayout();
        }

        private void rightButton_Resize(object sender, EventArgs e)
        {
            CalculateButtonPanelLayout();
        }

        private void rightButton_VisibleChanged(object sender, EventArgs e)
        {
            CalculateButtonPanelLayout();
        }

        private void CalculateButtonPanelLayout()
        {
            // Leaves a 3 px margin on each side and a 2 px gap between visible buttons. With both
            // 75 px buttons visible: 6 + 75 + 75 + 2 = 158, and the right button sits at 78 + 2 =
            // 80. With only the right one visible: 6 + 77 = 83, and it moves to 3.
            buttonPanel.Width = 6 + (this.leftButton.Visible ? this.leftButton.Width : 0) + (this.rightButton.Visible ? this.rightButton.Width + 2 : 0);
            this.rightButton.Left = this.leftButton.Visible ? this.leftButton.Right + 2 : 3;
        }
        #region Events
        /// <summary>
        /// Event triggered when "Left" button is clicked
        /// </summary>
        public event EventHandler LeftButtonClick;
        /// <summary>
        /// Event triggered when "Right" button is clicked
        /// </summary>
        public event EventHandler RightButtonClick;

        #endregion Events

        /// <summary>
        /// Serves in Animate as both the step count and the divisor of the height, so it must be
        /// non-zero; values above the height make each step 0 px, and the final snap then does all
        /// the work.
        /// </summary>
        int _animationSpeed = 20;
        public int AnimationSpeed
        {
            get { return _animationSpeed; }
            set { _animationSpeed = value; }
        }



        #region public properties
        public bool AutoHidePanel
        {
            get { return this.autoHidePanel; }
            set { this.autoHidePanel = value; }
        }
        /// <summary>
        /// Left defined button
        /// </summary>
        public System.Windows.Forms.Button LeftButton
        {
            get { return this.leftButton; }
        }

        /// <summary>
        /// Right defined button
        /// </summary>
        public System.Windows.Forms.Button RightButton
        {
            get { return this.rightButton; }
        }

        /// <summary>
        /// Image along with the text
        /// </summary>
        public System.Windows.Forms.PictureBox PictureBox
        {
            get { return this.pictureBox1; }
        }


        // control colors
        /// <summary>
        /// BackGround color of the control
        /// </summary>
        public new Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // Transparent is ignored and the current colour stays; any other colour goes to
                // the text box and icon too, so the bar looks uniform.
                if (value == Color.Transparent)
                {
                    return;
                }
                base.BackColor = value;
                textBox1.BackColor = value;
                pictureBox1.BackColor = value;
            }
        }

        /// <summary>
        /// Text forecolor of the control
        /// </summary>
        public Color MessageForeColor
        {
            get { return textBox1.ForeColor; }
            set { textBox1.ForeColor = value; }
        }

        // control sizes
        /// <summary>
        /// Size of the control
        /// </summary>
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            // The width applies at once, but the height is reset to 0 and animated back to the new
            // value only if the panel is visible; while hidden it stays 0 until it is shown.
            set
            {
                // For the animation we need to store the size because
                // the animation calculates the increment based upon the 
                // size
                this._height = value.Height;

                base.Size = new Size(value.Width, 0);
                Animate(this._height, this.Visible, _animationSpeed);
            }
        }

        // messages
        string _message = "'Message' goes here...";
        /// <summary>
        /// Message of the control
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                textBox1.Text = this._message;
            }
        }
        bool autoHidePanel = true;
        #endregion public properties


        #region public methods
        OverlayBox overlayBox;



        #endregion public methods
        #region private methods

        /// <summary>
        /// Hides first, then releases a pending ShowModal, then raises the public event, so
        /// subscribers run after the modal wait has been released.
        /// </summary>
        private void leftButton_Click(object sender, EventArgs e)
        {
            if (this.autoHidePanel)
            {
                this.Visible = false;
            }

            if (modalAutoReset != null)
            {
                modalAutoReset.Set();
            }

            if (this.LeftButtonClick != null)
            {
                this.LeftButtonClick(sender, e);
            }
        }

        private void rightButton_Click(object sender, EventArgs e)
        {
            if (this.autoHidePanel)
            {
                this.Visible = false;
            }

            if (modalAutoReset != null)
            {
                modalAutoReset.Set();
            }

            if (this.RightButtonClick != null)
            {
                this.RightButtonClick(sender, e);
            }
        }

        /// <summary>
        /// Non-null only while ShowModal is waiting; the click handlers check for null, so clicks
        /// outside a modal wait just skip the signal.
        /// </summary>
        AutoResetEvent modalAutoReset;
        /// <summary>
        /// Waits, handling the window messages meanwhile, until a click handler sets modalAutoReset.
        /// </summary>
        public void ShowModal(Control controlToBlock)
        {
            // The panel is hosted in an OverlayBox on its parent with the close button hidden, so
            // only the panel's own buttons can end the wait below.
            overlayBox = new OverlayBox(this.Parent);
            overlayBox.CloseButton.Visible = false;
            overlayBox.HostedControl = this;
            overlayBox.HostedControl = this;
            modalAutoReset = new AutoResetEvent(false);
            // Polls every 10 ms and pumps messages between polls; the click handler runs on this
            // same UI thread, so a plain blocking wait would never see Set.
            while (!modalAutoReset.WaitOne(10))
            {
                Application.DoEvents();
            }
            // Released and cleared so that later clicks do not touch a closed handle.
            modalAutoReset.Close();
            modalAutoReset = null;
        }

        private void WaitForButtonClickHandler()
        {
            modalAutoReset = new AutoResetEvent(false);
            modalAutoReset.WaitOne();
        }

        /// <summary>
        /// Integer steps of height / interval. Example: height 34 and interval 20 give an increment
        /// of 1, so showing grows to 20 px over 20 refreshed steps, 10 ms apart, and the final
        /// check snaps it to 34. Hiding shrinks without refresh or sleep, so it looks almost
        /// instant.
        /// </summary>
        private void Animate(int height, bool visible, int interval)
        {
            if (visible)
            {
                this.Height = 0;
            }

            int increment = height / interval;
            for (int i = 0; i < interval; i++)
            {
                if (!visible)
                {
                    if (this.Height - increment > 0)
                    {
                        this.Height -= increment;
                    }
                    else
                    {
                        this.Height = 0;
                    }
                }
                else
                {
                    if (this.Height + increment < height)
                    {
                        this.Height += increment;
                        this.Refresh();
                        System.Threading.Thread.Sleep(10);
                    }
                    else
                    {
                        this.Height = height;
                    }

                }
            }


            // The integer increments can fall short of the target, so the exact end height is
            // forced here.
            if (visible)
            {
                if (this.Height < height)
                    this.Height = height;
            }
            else
            {
                if (this.Height > 0)
                    this.Height = 0;
            }

        }
        #endregion private methods

        /// <summary>
        /// Runs on every Visible change, including the hide done by the click handlers, so each
        /// show or hide is animated with the stored full height.
        /// </summary>
        private void InteractiveInfoPanel_VisibleChanged(object sender, EventArgs e)
        {
            Animate(_height, Visible, _animationSpeed);
        }
    }


}
