using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIShared
{
    /// <summary>
    /// A text box that tells what to type into it: while it is empty and has no focus, it shows
    /// its hint in the hint colour. The hint is never its text.
    /// </summary>
    public class DescriptiveTextBox : TextBox
    {
        private readonly Label hintLabel = new Label { AutoSize = false, Dock = DockStyle.Fill, BackColor = Color.Transparent, ForeColor = Color.Gray };

        public DescriptiveTextBox()
        {
            hintLabel.Click += (s, e) => Focus();
            Controls.Add(hintLabel);
        }

        /// <summary>
        /// The text shown while the box is empty.
        /// </summary>
        public string Hint
        {
            get { return hintLabel.Text; }
            set { hintLabel.Text = value; }
        }

        public Color HintColor
        {
            get { return hintLabel.ForeColor; }
            set { hintLabel.ForeColor = value; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ShowHint();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            ShowHint();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            ShowHint();
        }

        private void ShowHint()
        {
            hintLabel.Visible = TextLength == 0 && !Focused;
        }
    }
}
