/*
 * Shows a framed panel with a centred message label and a marquee progress bar that stays still
 * until Active is set, while ShowError swaps the message for red text. The bar's place comes from
 * the dock style, the two offsets and the maximum width. ArrangeControls recomputes the bounds of
 * both children on every layout pass and whenever the dock style changes. Setting Active to true
 * shows the bar and gives the label the control's fore colour again, undoing the red of ShowError;
 * setting it to false only stops the animation.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// The panel a sampler tool shows while the sampler initializes: a message and a running
    /// progress bar, or the reason the initialization waits (ShowError).
    /// </summary>
    public class SamplerInitializeBox : UserControl
    {
        public enum PBDockStyle
        {
            Top,
            Bottom
        }

        internal readonly System.Windows.Forms.ProgressBar mProgressBar;
        internal readonly Label mProgressLabel;
        private bool active;
        private PBDockStyle progressBarDockStyle;

        public SamplerInitializeBox()
        {
            BorderStyle = BorderStyle.FixedSingle;
            mProgressLabel = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleCenter, Text = Strings.MessageSamplerInitializing };
            // A MarqueeAnimationSpeed of 0 keeps the marquee frozen until Active starts it.
            mProgressBar = new System.Windows.Forms.ProgressBar { Style = ProgressBarStyle.Marquee, MarqueeAnimationSpeed = 0 };
            Controls.Add(mProgressLabel);
            Controls.Add(mProgressBar);
        }

        /// <summary>Whether the progress bar runs.</summary>
        [DefaultValue(false)]
        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                // Only true touches the label colour, so an error text stays red after Active is
                // set back to false.
                mProgressBar.MarqueeAnimationSpeed = value ? 30 : 0;
                if (value)
                {
                    mProgressBar.Visible = true;
                    mProgressLabel.ForeColor = ForeColor;
                }
            }
        }

        /// <summary>The instrument the sampler belongs to.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LCBase.InstrumentControl Instrument { get; set; }

        /// <summary>The sampler that initializes.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LC1100Module ModuleUnderTest { get; set; }

        [DefaultValue(PBDockStyle.Top)]
        public PBDockStyle ProgressBarDockStyle
        {
            get { return progressBarDockStyle; }
            set { progressBarDockStyle = value; ArrangeControls(); }
        }

        /// <summary>
        /// Unlike ProgressBarDockStyle, changing this value or the two below does not rearrange the
        /// children; the new value is used at the next layout pass.
        /// </summary>
        [DefaultValue(0)]
        public int ProgressBarHorizontalOffset { get; set; }

        [DefaultValue(0)]
        public int ProgressBarVerticalOffset { get; set; }

        [DefaultValue(0)]
        public int ProgressBarMaxWidth { get; set; }

        /// <summary>Tells why the initialization waits.</summary>
        public void ShowError(string message)
        {
            mProgressLabel.Text = message;
            mProgressLabel.ForeColor = Color.Red;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            ArrangeControls();
        }

        private void ArrangeControls()
        {
            // Example: client width 300 with horizontal offset 20 gives 260; with a maximum width
            // of 200 the bar is 200 wide and starts at (300 - 200) / 2 = 50. The width never drops
            // below 10.
            int width = ClientSize.Width - 2 * ProgressBarHorizontalOffset;
            if (ProgressBarMaxWidth > 0 && width > ProgressBarMaxWidth)
                width = ProgressBarMaxWidth;
            width = System.Math.Max(width, 10);
            // When docked at the bottom, the bar sits the vertical offset above the lower edge; a
            // negative result is clamped to 0 in SetBounds.
            int barY = progressBarDockStyle == PBDockStyle.Top ? ProgressBarVerticalOffset : ClientSize.Height - ProgressBarVerticalOffset - mProgressBar.Height;
            mProgressBar.SetBounds((ClientSize.Width - width) / 2, System.Math.Max(barY, 0), width, mProgressBar.Height);
            // The label goes below the bar when it is docked at the top, otherwise at the top. Its
            // height is the client height minus the bar height and the offset, at least 20: 100 -
            // 23 - 5 gives 72.
            int labelY = progressBarDockStyle == PBDockStyle.Top ? mProgressBar.Bottom : 0;
            mProgressLabel.SetBounds(0, labelY, ClientSize.Width, System.Math.Max(ClientSize.Height - mProgressBar.Height - ProgressBarVerticalOffset, 20));
        }
    }
}
