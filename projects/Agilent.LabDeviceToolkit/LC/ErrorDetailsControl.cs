using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC
{
    public partial class ErrorDetailsControl : UserControl
    {
        private List<ErrorDetails.HelpItem> possibleCauseHelpItems;
        private List<ErrorDetails.HelpItem> suggestedActionHelpItems;

        public event EventHandler PossibleCauseHelpClicked;
        public event EventHandler SuggestedActionHelpClicked;

        public ErrorDetailsControl()
        {
            InitializeComponent();
            
            // Created once. The setters copy into these lists, so a list obtained from a getter
            // stays the live one.
            possibleCauseHelpItems = new List<ErrorDetails.HelpItem>();
            suggestedActionHelpItems = new List<ErrorDetails.HelpItem>();

            // The icons stay hidden until help items are assigned.
            ShowPossibleCauseHelpIcon = false;
            ShowSuggestedActionHelpIcon = false;
            
            // The click is re-raised with this control as sender rather than the icon.
            possibleCauseHelpIcon.Click += (object e, EventArgs s) =>
            {
                PossibleCauseHelpClicked?.Invoke(this, new EventArgs());
            };

            suggestedActionHelpIcon.Click += (object e, EventArgs s) =>
            {
                SuggestedActionHelpClicked?.Invoke(this, new EventArgs());
            };
        }

        public string ErrorText
        {
            get => errorLabel.Text;
            set => errorLabel.Text = value;
        }
        public string PossibleCauseText
        {
            get => possibleCauseTextBox.Text;
            set
            {
                possibleCauseTextBox.Text = value;
                // The caret is moved to the end of the new text with nothing selected.
                possibleCauseTextBox.SelectionStart = possibleCauseTextBox.Text.Length;
                possibleCauseTextBox.SelectionLength = 0;
            }
        }
        public string SuggestedActionText
        {
            get => suggestedActionTextBox.Text;
            set
            {
                suggestedActionTextBox.Text = value;
                suggestedActionTextBox.SelectionStart = suggestedActionTextBox.Text.Length;
                suggestedActionTextBox.SelectionLength = 0;
            }
        }

        /// <summary>
        /// Changes the height of the TableLayoutPanel containing the Text and HelpIcon. The controls Height to 
        /// change depending on the available resource and number of ErrorDetail to be displayed.
        /// </summary>
        public int PossibleCauseHeight
        {
            get
            {
                // Padding is excluded here and added back by the setter, so get returns what was
                // set. E.g. padding 3+3 and a set of 100 give a panel height of 106.
                return tableLayoutPanel1.Height - tableLayoutPanel1.Padding.Vertical;
            }
            set
            {
                tableLayoutPanel1.Height = value + tableLayoutPanel1.Padding.Vertical;
            }
        }

        /// <summary>
        /// Changes the height of the TableLayoutPanel containing the Text and HelpIcon. The controls Height to 
        /// change depending on the available resource and number of ErrorDetail to be displayed.
        /// </summary>
        public int SuggestedActionHeight
        {
            get
            {
                return tableLayoutPanel2.Height - tableLayoutPanel2.Padding.Vertical;
            }
            set
            {
                tableLayoutPanel2.Height = value + tableLayoutPanel2.Padding.Vertical;
            }
        }

        /// <summary>
        /// Measures and returns the total Height of this control, if the content of the
        /// PossibleCauseText does not required scrolling at the current Width {This user control
        /// does not change its width}.
        /// </summary>
        public int PreferredPossibleCauseHeight
        {
            get
            {
                // The text is measured word-wrapped at the text box's current size, plus a fixed
                // 23.
                return TextRenderer.MeasureText(PossibleCauseText, possibleCauseTextBox.Font,
                        possibleCauseTextBox.Size, TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak).Height + 23;
            }
        }

        /// <summary>
        /// Measures and returns the total Height of this control, if the content of the
        /// SuggestedActionText does not required scrolling at the current Width {This user control
        /// does not change its width}.
        /// </summary>
        public int PreferredSuggestedActionHeight
        { 
            get
            {
                return TextRenderer.MeasureText(SuggestedActionText, suggestedActionTextBox.Font,
                        suggestedActionTextBox.Size, TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak).Height + 23;
            }
        }

        /// <summary>
        /// Measures and returns the total Height of this control, if the content of the
        /// PossibleCauseText and SuggestedActionText does not required scrolling at the current Width
        /// {This user control does not change its width}
        /// </summary>
        public int PreferredHeight
        {
            get
            {
                // The fixed panels plus both measured text heights.
                return panel1.Height + panel2.Height + panel3.Height + panel4.Height + PreferredPossibleCauseHeight + PreferredSuggestedActionHeight;
            }
        }

        public bool ShowPossibleCauseHelpIcon
        {
            get => possibleCauseHelpIcon.Visible;
            set => possibleCauseHelpIcon.Visible = value;
        }

      
        public bool ShowSuggestedActionHelpIcon
        {
            get => suggestedActionHelpIcon.Visible;
            set => suggestedActionHelpIcon.Visible = value;
        }

        public List<ErrorDetails.HelpItem> PossibleCauseHelpItems
        {
            get => possibleCauseHelpItems;
            set
            {
                // Items are copied into the existing list rather than keeping value. A null value
                // makes AddRange throw after the list is cleared. The icon shows only when at
                // least one item remains.
                IEnumerable<ErrorDetails.HelpItem> items = ReferenceEquals(value, possibleCauseHelpItems) ? possibleCauseHelpItems.ToArray() : value;
                possibleCauseHelpItems.Clear();
                possibleCauseHelpItems.AddRange(items);
                ShowPossibleCauseHelpIcon = possibleCauseHelpItems.Count > 0;
            }
        }

        public List<ErrorDetails.HelpItem> SuggestedActionHelpItems
        {
            get => suggestedActionHelpItems;
            set
            {
                IEnumerable<ErrorDetails.HelpItem> items = ReferenceEquals(value, suggestedActionHelpItems) ? suggestedActionHelpItems.ToArray() : value;
                suggestedActionHelpItems.Clear();
                suggestedActionHelpItems.AddRange(items);
                ShowSuggestedActionHelpIcon = suggestedActionHelpItems.Count > 0;
            }
        }
    }
}
