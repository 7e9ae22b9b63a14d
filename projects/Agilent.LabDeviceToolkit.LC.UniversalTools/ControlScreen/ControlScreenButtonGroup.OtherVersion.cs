/*
 * Lays out buttons as a vertical stack inside the base control's GroupBox, giving each button the
 * same width and height and centering it horizontally. AddButton creates an auto-sized button,
 * passes it to AddControl, records it in mButtons and reruns the layout. The layout also reruns
 * when the group or an added button resizes, or when the gap or a minimum size changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen
{
    public partial class ControlScreenButtonGroup : ControlScreenControlBase
    {
        /// <summary>
        /// Holds the buttons in the order they were added, which is their top-to-bottom order in
        /// the stack.
        /// </summary>
        private List<Button> mButtons;
        private int mButtonDistance = 10;
        private int mButtonHeight = 0;
        private int mButtonWidth = 0;
        private int mMinButtonHeight = -1;
        private int mMinButtonWidth = -1;

        public ControlScreenButtonGroup()
        {
            InitializeComponent();
            // A temporary button supplies the default size for the initial height, and it is
            // disposed at once.
            using (Button b = new Button())
            {
                mButtonHeight = b.Height;
                mButtonWidth = b.Width;
            }
            mButtons = new List<Button>();
            this.Height = 2 * mButtonDistance + mButtonHeight;
            this.Resize += new EventHandler(ControlScreenButtonGroup_Resize);
        }

        void ControlScreenButtonGroup_Resize(object sender, EventArgs e)
        {
            this.CorrectButtonSizeAndPosition();
        }

        public int ButtonDistance
        {
            get { return mButtonDistance; }
            set { mButtonDistance = value; CorrectButtonSizeAndPosition(); }
        }

        public int ButtonHeight
        {
            get { return mButtonHeight; }
        }

        public int ButtonWidth
        {
            get { return mButtonWidth; }
        }

        public Button AddButton(String text)
        {
            Button b = new Button();
            b.Text = text;
            b.AutoSize = true;
            // Adds 10 pixels on the left and right and keeps the vertical padding, so each
            // auto-sized button is wider than its text.
            b.Padding = new Padding(10, b.Padding.Top, 10, b.Padding.Bottom);
            AddControl(b);   
            mButtons.Add(b);
            // The minimum height follows the layout result, and the minimum width is kept as it is.
            MinimumSize = new Size(MinimumSize.Width, CorrectButtonSizeAndPosition());

            b.Resize += new EventHandler(button_Resize);
            return b;
        }

        public int MinButtonHeight
        {
            get
            {
                return mMinButtonHeight;
            }
            set
            {
                if (mMinButtonHeight != value)
                {
                    mMinButtonHeight = value;
                    CorrectButtonSizeAndPosition();
                }
            }
        }

        public int MinButtonWidth
        {
            get
            {
                return mMinButtonWidth;
            }
            set
            {
                if (mMinButtonWidth != value)
                {
                    mMinButtonWidth = value;
                    CorrectButtonSizeAndPosition();
                }
            }
        }

        void button_Resize(object sender, EventArgs e)
        {
            CorrectButtonSizeAndPosition();
        }

        public int CorrectButtonSizeAndPosition()
        {
            // Stacking starts one gap below the GroupBox top plus the GroupBox's vertical padding.
            int y = mButtonDistance + GroupBox.Top + GroupBox.Padding.Vertical;
            int n = 0;

            // Starting from the minimums means no button ends up smaller than them. The -1
            // defaults let any real button size win, and an empty list leaves the sizes at the
            // minimums.
            mButtonHeight = mMinButtonHeight;
            mButtonWidth = mMinButtonWidth;

            foreach (Button bR in mButtons)
            {
                Button b = bR as Button;

                if( b.Height > mButtonHeight )
                {
                    mButtonHeight = b.Height;
                }

                if( b.Width > mButtonWidth )
                {
                    mButtonWidth = b.Width;
                }
            }            

            foreach (Button bR in mButtons)
            {
                Button b = bR as Button;

                if (null != b)
                {                  
                    b.Height = mButtonHeight;
                    b.Width = mButtonWidth;

                    // Centers the button in the GroupBox client width: a width of 200 and a
                    // 75-pixel button give 100 - 37 = 63.
                    b.Left = GroupBox.ClientRectangle.Width / 2 - b.Width / 2;
                    b.Top = y;
                    y += mButtonDistance + mButtonHeight;
                    ++n;
                }
            }

            // Example: a gap of 10, a GroupBox top of 0, vertical padding of 6 and two 23-pixel
            // buttons give tops of 16 and 49 and a result of 82, one gap below the last button.
            return y;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
    }
}
