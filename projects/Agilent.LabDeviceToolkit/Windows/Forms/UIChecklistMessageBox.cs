using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// A message box that contains a list of checkboxes that need to be checked to enable the
    /// button "Ok" (e.g. read before continue scenario)
    /// </summary>
    public class UIChecklistMessageBox : UICustomMessageBox
    {
        /// <summary>
        /// Only boxes that AddControl accepted are kept here, and the OK state is worked out from
        /// this list alone.
        /// </summary>
        private List<CheckBox> mCheckBoxes = new List<CheckBox>();
        /// <summary>
        /// Used as the minimum width of each box when it is created; 250 pixels unless changed.
        /// </summary>
        private int mCheckBoxMinWidth = 250;

        /// <summary>
        /// Initializes a new instance of the <see cref="UIChecklistMessageBox" /> class.
        /// </summary>
        public UIChecklistMessageBox()
        {
            // OK starts disabled and is enabled only from checkBox_CheckedChanged, so a dialog
            // with no check boxes keeps OK disabled.
            OkButton.Enabled = false;
        }

        /// <summary>
        /// gets or sets the check box minimum width.
        /// </summary>
        /// <value>
        /// The minimum check box width.
        /// </value>
        public int CheckBoxMinWidth
        {
            get
            {
                return mCheckBoxMinWidth;
            }
            set
            {
                // Applies only to boxes added afterwards; existing boxes keep the width they were
                // created with.
                mCheckBoxMinWidth = value;
            }
        }

        /// <summary>
        /// Creates a message box in LDT style.
        /// </summary>
        /// <returns></returns>
        public static UIChecklistMessageBox CreateInLDTStyle()
        {
            // Form.ActiveForm is null when no form of the application is active, and the dialog
            // then has no owner.
            Form parent = Form.ActiveForm;
            UIChecklistMessageBox dlg = new UIChecklistMessageBox();
            dlg.Owner = parent;

            VisualStyles.CurrentVisualStyle.VisualStyle.ApplyVisualStyle(dlg);

            return dlg;
        }

        /// <summary>
        /// Shows a message that covers the current machine state
        /// </summary>
        /// <param name="caption">The caption.</param>
        /// <param name="note">The note.</param>
        /// <param name="checkBoxMinWidth">Minimum width of the displayed check boxes in pixel.</param>
        /// <param name="showSkipButton">if set to <c>true</c> a skip button that closes the message box is shown.</param>
        /// <param name="checkListItems">The checkbox list contents.</param>
        /// <returns>
        /// The result of the dialog box i.e. OK or SKIP.
        /// </returns>
        public static DialogResult ShowChecklistMessageBox(string caption,
                                                           string note,
                                                           int checkBoxMinWidth,
                                                           bool showSkipButton,
                                                           string[] checkListItems)
        {
            UIChecklistMessageBox msgBox = CreateInLDTStyle();

            msgBox.Text = caption;
            // Set before the boxes are added, because the width is read only when each box is
            // created.
            msgBox.CheckBoxMinWidth = checkBoxMinWidth;
            msgBox.Note = note;
            msgBox.SkipButtonVisible = showSkipButton;

            // A null list shows the dialog without any boxes.
            if (checkListItems != null)
            {
                foreach (string item in checkListItems)
                {
                    msgBox.AddCheckBox(item);
                }
            }

            DialogResult result = msgBox.ShowDialog();
            msgBox.Dispose();
            return result;
        }

        /// <summary>
        /// Adds a checkbox to the <see cref="UIChecklistMessageBox"/>.
        /// </summary>
        /// <param name="text">The check box text.</param>
        /// <returns>The check box object as reference.</returns>
        public CheckBox AddCheckBox(string text)
        {
            return this.AddCheckBox(text, false);
        }

        /// <summary>
        /// Adds a check box with initial state to the <see cref="UIChecklistMessageBox"/>.
        /// </summary>
        /// <param name="text">The check box text.</param>
        /// <param name="initialValue">The initial value of the check box.</param>
        /// <returns>The check box object as reference.</returns>
        public CheckBox AddCheckBox(string text, bool initialValue)
        {
            // Null or empty text adds nothing and returns null, so callers must check the result.
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            // Strips only line breaks at both ends; spaces and inner line breaks stay.
            text = text.Trim(new char[] { '\n', '\r' });

            UIMultilineCheckBox box = new UIMultilineCheckBox();
            box.MinimumSize = new Size(this.mCheckBoxMinWidth, box.MinimumSize.Height);

            box.Text = text;
            box.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            box.CheckAlign = System.Drawing.ContentAlignment.TopLeft;

            if (this.AddControl(0, box))
            {
                // The box is tracked and subscribed before Checked is set, so a true initial value
                // raises CheckedChanged and is counted when OK is recalculated.
                this.mCheckBoxes.Add(box);
                box.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);

                box.Checked = initialValue;

                return box;
            }
            else
            {
                return null;
            }            
        }

        /// <summary>
        /// OK is enabled only when every tracked box is checked; a single unchecked box disables it
        /// again.
        /// </summary>
        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            bool enable = true;
            foreach (CheckBox box in this.mCheckBoxes)
            {
                if (!box.Checked)
                {
                    enable = false;
                }
            }

            this.OkButton.Enabled = enable;
        }
    }
}
