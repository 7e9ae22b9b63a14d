using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Control that draws its own text and scrolls it on a timer only while the text is wider than
    /// the client area less a 10 px margin.
    /// </summary>
    public class MarqueeBox : Control
    {
        /// <summary>   Values that represent BehaviourType.    </summary>
        public enum BehaviourType
        {
            /// <summary>   An enum constant representing the standard option.  </summary>
            Standard,
            /// <summary>   An enum constant representing the alternate option. </summary>
            Alternate
        }
        private BehaviourType _Behaviour = BehaviourType.Standard;

        /// <summary>   Gets or sets the behaviour which is applied to the MarqueeBox. </summary>
        ///
        /// <returns>   behaviour. </returns>
        public BehaviourType Behaviour
        {
            get
            {
                return _Behaviour;
            }
            set
            {
                _Behaviour = value;
                // Re-assigning Text runs the Text setter, so switching behaviour resets the scroll
                // offset, direction and rotated text to the start.
                Text = base.Text;
            }
        }

        private float _Step = 1;
        /// <summary>   Gets or sets the speed at which the MarqueeBox will scroll. </summary>
        ///
        /// <returns>   The step. </returns>
        public float Step
        {
            get
            {
                return _Step;
            }
            set
            {
                // Pixels moved per tick, used only in Alternate mode.
                _Step = value;
            }
        }

        /// <summary>   Gets or sets the interval between each text refresh. </summary>
        ///
        /// <returns>   The interval in milliseconds. </returns>
        public int Interval
        {
            get
            {
                return _Timer.Interval;
            }
            set
            {
                // The timer rejects values below 1. The default is 150 ms.
                _Timer.Interval = value;
            }
        }

        private bool _DelayOnDirectionChange = true;
        /// <summary>   Gets or sets a value indicating whether to delay once the text has scrolled
        ///             to the end.  </summary>
        ///
        /// <returns>   true if delay on direction change, false if not. </returns>
        public bool DelayOnDirectionChange
        {
            get
            {
                return _DelayOnDirectionChange;
            }
            set
            {
                _DelayOnDirectionChange = value;
            }
        }

        private Color _BorderColor = Color.Transparent;
        /// <summary>   Gets or sets the color of the border. </summary>
        ///
        /// <returns>   The color of the border. </returns>
        public Color BorderColor
        {
            get
            {
                return _BorderColor;
            }
            set
            {
                _BorderColor = value;
            }
        }

        private Color _BorderShadeColor = Color.Transparent;
        
        /// <summary>   Gets or sets the color of the border shade. </summary>
        ///
        /// <returns>   The color of the border shade. </returns>
        public Color BorderShadeColor
        {
            get
            {
                return _BorderShadeColor;
            }
            set
            {
                _BorderShadeColor = value;
            }
        }

        /// <summary>   Gets or sets the text associated with this control.  </summary>
        ///
        /// <returns>   The text associated with this control.  </returns>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                _CurrentText = base.Text;
                _StartX = 10F;
                _MoveForward = true;

                Size textSize = TextRenderer.MeasureText(_CurrentText, Font);
                _TextWidth = textSize.Width;
                _TextHeight = textSize.Height;

                // Scrolling runs only for non-empty text that does not fit. For example, width 100
                // with text 95 gives 100 > 105 false, so the timer runs; width 110 with text 95
                // stops it.
                _Timer.Enabled = (!string.IsNullOrEmpty(_CurrentText)) && !(ClientRectangle.Width > (_TextWidth + 10));
            }
        }

        private System.Windows.Forms.Timer _Timer = new System.Windows.Forms.Timer();
        private string _CurrentText = "";
        private bool _MoveForward = true;
        private int _TextWidth = 0;
        private int _TextHeight = 0;
        private float _StartX = 10F;
        private int _WaitTicks = 0;
        private ContextMenuStrip _ContextMenu = new ContextMenuStrip();

        /// <summary>   Releases the resources used by the control.   </summary>
        ///
        /// <param name="disposing">    true to release managed resources. </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _Timer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>   Default constructor.    </summary>
        public MarqueeBox()
        {
            ToolStripMenuItem copyToolStripItem = new ToolStripMenuItem(Strings.ContextMenuItemCopy);
            copyToolStripItem.Click += new System.EventHandler(copyToolStripItem_Click);
            _ContextMenu.Items.Add(copyToolStripItem);
            ContextMenuStrip = _ContextMenu;

            _Timer.Enabled = false;
            _Timer.Interval = 150;
            _Timer.Tick += _Timer_Tick;

            TextChanged += MarqueeBox_TextChanged;
            Resize += MarqueeBox_Resize;
        }

        private void copyToolStripItem_Click(object sender, System.EventArgs e)
        {
            // Copy text to the clipboard.
            if (!string.IsNullOrEmpty(Text))
            {
                // Clipboard.SetText rejects null or empty text, hence the check above.
                Clipboard.SetText(Text);
            }
        }

        private void MarqueeBox_Resize(object sender, System.EventArgs e)
        {
            // Disable the scrolling text if space allows for the whole string to show
            // and reset the position of start. Otherwise start the timer.
            if (ClientRectangle.Width > (_TextWidth + 10))
            {
                if (_Timer.Enabled)
                {
                    _Timer.Enabled = false;
                    _StartX = 10F;
                    _MoveForward = true;
                }

                Invalidate();
            }
            else
            {
                if (!_Timer.Enabled)
                {
                    _Timer.Enabled = true;
                }
            }
        }

        private void MarqueeBox_TextChanged(object sender, System.EventArgs e)
        {
            // Routes changes made through base.Text into the setter so the text is re-measured.
            // base.Text raises TextChanged only when the value differs, so re-assigning the same
            // value ends the loop.
            Text = base.Text;
        }

        private void DoWait(int waitTime)
        {
            // The pause is counted in timer ticks so the UI thread keeps running.
            _WaitTicks = waitTime / _Timer.Interval;
        }

        private void _Timer_Tick(object sender, System.EventArgs e)
        {
            if (_WaitTicks > 0)
            {
                _WaitTicks--;
                return;
            }
            if (!string.IsNullOrEmpty(_CurrentText))
            {
                SetStyle(ControlStyles.UserPaint, true);

                if (Behaviour == BehaviourType.Standard)
                {
                    // Standard mode rotates one character per tick ("abc" becomes "bca") and
                    // ignores Step.
                    _CurrentText = _CurrentText.Substring(1) + _CurrentText[0].ToString();
                    Invalidate();
                }
                else
                {
                    bool sleep = false;
                    if (_MoveForward)
                    {
                        _StartX -= _Step;
                        // The text moves left until its right end sits 10 px inside the right
                        // edge. With Width 100 and text 150 the bound is -60, so StartX travels
                        // from 10 to below -60 before turning.
                        if (_StartX < -(_TextWidth - Width + 10))
                        {
                            _MoveForward = false;
                            sleep = _DelayOnDirectionChange;
                        }
                    }
                    else
                    {
                        _StartX += _Step;
                        // The text moves back until it reaches the starting offset of 10.
                        if (_StartX >= 10F)
                        {
                            _MoveForward = true;
                            sleep = _DelayOnDirectionChange;
                        }
                    }
                    Invalidate();
                    if (sleep)
                    {
                        // The pause at each end is two intervals, 300 ms at the default 150.
                        DoWait(2 * _Timer.Interval);
                    }
                }
            }
        }

        /// <summary>   Raises the paint event.  </summary>
        ///
        /// <param name="e">    Paint event information. </param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Protect against invalid X coordinate.
            float paintStartX = System.Math.Max(0F, ((ClientSize.Width - _TextWidth - 20F) / 2F));

            using (SolidBrush textBrush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(_CurrentText, Font, textBrush, new PointF(_StartX + paintStartX, (ClientSize.Height - _TextHeight) / 2F - 1F));
            }
            if (_BorderColor != Color.Transparent)
            {
                // Border covers the top and right edges. Transparent means no border.
                Point[] sharpEdge = { new Point(ClientRectangle.X + ClientRectangle.Width, ClientRectangle.Y),
                    new Point(ClientRectangle.X, ClientRectangle.Y),
                    new Point(ClientRectangle.X - 1 + ClientRectangle.Width, ClientRectangle.Y),
                    new Point(ClientRectangle.X - 1 + ClientRectangle.Width, ClientRectangle.Y - 1 + ClientRectangle.Height) };

                using (Pen borderPen = new Pen(_BorderColor))
                {
                    e.Graphics.DrawLines(borderPen, sharpEdge);
                }
            }
            if (_BorderShadeColor != Color.Transparent)
            {
                // Shade covers the left and bottom edges, inside the border's corner.
                Point[] sharpEdge = { new Point(ClientRectangle.X, ClientRectangle.Y + 1),
                    new Point(ClientRectangle.X, ClientRectangle.Y + ClientRectangle.Height),
                    new Point(ClientRectangle.X + 1, ClientRectangle.Y - 1 + ClientRectangle.Height),
                    new Point(ClientRectangle.X - 2 + ClientRectangle.Width, ClientRectangle.Y - 1 + ClientRectangle.Height) };

                using (Pen shadePen = new Pen(_BorderShadeColor))
                {
                    e.Graphics.DrawLines(shadePen, sharpEdge);
                }
            }
        }
    }
}
