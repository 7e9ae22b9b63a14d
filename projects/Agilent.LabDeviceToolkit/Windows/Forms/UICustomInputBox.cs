using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// A dialog that asks the user for one or more values: a note on top, then one row a value
    /// (label, text box, unit), then OK and Cancel. A value given an allowed range must be a number
    /// in it before OK closes the dialog; Values holds the texts as entered.
    /// </summary>
    public class UICustomInputBox : Form
    {
        private readonly Label mNote = new Label { AutoSize = true, Padding = new Padding(0, 0, 0, 8) };
        private readonly TableLayoutPanel mRows = new TableLayoutPanel { ColumnCount = 3, AutoSize = true };
        private readonly List<NumericTextBox> mTextBoxes = new List<NumericTextBox>();

        public UICustomInputBox()
        {
            TextBoxDefaultWidth = 100;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(10);

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Anchor = AnchorStyles.Right };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            // Stacked in a column that sizes itself: Mono gives an auto-sized form no width from
            // children docked to its top.
            FlowLayoutPanel column = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
            column.Controls.Add(mNote);
            column.Controls.Add(mRows);
            column.Controls.Add(buttons);
            Controls.Add(column);
        }

        /// <summary>A new input box with the toolkit's dialog look.</summary>
        public static UICustomInputBox CreateInLDTStyle()
        {
            UICustomInputBox box = new UICustomInputBox();
            box.Font = SystemFonts.MessageBoxFont;
            box.Icon = null;
            box.ShowIcon = false;
            return box;
        }

        /// <summary>The text shown above the values.</summary>
        public string Note
        {
            get { return mNote.Text; }
            set { mNote.Text = value; }
        }

        /// <summary>The width of the text boxes added from now on.</summary>
        public int TextBoxDefaultWidth { get; set; }

        public IList<NumericTextBox> TextBoxes
        {
            get { return mTextBoxes; }
        }

        /// <summary>The texts of the text boxes, in the order they were added.</summary>
        public string[] Values
        {
            get { return mTextBoxes.Select(t => t.Text).ToArray(); }
        }

        public void AddTextBox(string label, string unit, string value)
        {
            AddTextBox(label, unit, value, null);
        }

        /// <summary>Adds a row; a value with a range must be a number inside it.</summary>
        public void AddTextBox(string label, string unit, string value, NumericValue.Range range)
        {
            NumericTextBox textBox = new NumericTextBox { Width = TextBoxDefaultWidth };
            if (range != null)
            {
                textBox.NumberRanges.Add(range);
                textBox.ValidateOnTextChange = true;
            }
            textBox.Text = value ?? string.Empty;
            mTextBoxes.Add(textBox);
            mRows.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            mRows.Controls.Add(textBox);
            mRows.Controls.Add(new Label { Text = unit, AutoSize = true, Anchor = AnchorStyles.Left });
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && mTextBoxes.Any(t => t.NumberRanges.Count > 0 && !t.IsValidNumber))
                e.Cancel = true;
            base.OnFormClosing(e);
        }
    }
}
