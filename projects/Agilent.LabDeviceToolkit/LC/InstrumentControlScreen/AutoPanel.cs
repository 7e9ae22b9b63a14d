/*
 * Shows ControlGroup instances in one column (panelBtn) and a column of category check boxes
 * (panelCat) that show or hide them. AddGroup places each group by priority and adds a box titled
 * like it. The check handler keeps an all-categories box in step with the others, then sets each
 * group's visibility by matching titles. AutoPositionHelpers separately shortens a control's text
 * to fit a width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public partial class AutoPanel : UserControl
    {
        private List<ControlGroup> mGroups = new List<ControlGroup>();
        /// <summary>
        /// Index 0 is always the all-categories box, because the constructor and ClearPanel add it
        /// before any group box; the handler reads mCatChecks[0] on that basis.
        /// </summary>
        private List<CheckBox> mCatChecks = new List<CheckBox>();
        private System.Windows.Forms.Panel panelBtn;
        private System.Windows.Forms.Panel panelCat;
        private string mLocalizedGroupText = "All Categories";

        public AutoPanel()
        {
            InitializeComponent();
            AddCategoryBtn(mLocalizedGroupText, null, 0);
        }

        public int CategoryHeight
        {
            get { return panelCat.Height;  }
            set { panelCat.Height = value; }
        }

        /// <summary>
        /// A new value also renames the existing all-categories box; the handler finds it by
        /// text.
        /// </summary>
        public string LocalizedGroupText
        {
            get { return mLocalizedGroupText; }
            set { mLocalizedGroupText = value; mCatChecks[0].Text = value; }
        }

        private void AddCategoryBtn(String Title, Image icon, Int32 index)
        {
            icon = null;
            CheckBox tempButton = new CheckBox();
            tempButton.Height = 28;
            tempButton.Padding = new Padding(2, 0, 0, 0);
            tempButton.Dock = DockStyle.Top;
            tempButton.FlatStyle = FlatStyle.Flat;
            tempButton.FlatAppearance.BorderSize = 0;
            tempButton.ImageAlign = ContentAlignment.TopLeft;
            tempButton.TextAlign = ContentAlignment.MiddleLeft;
            tempButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            tempButton.Text = Title;
            tempButton.Checked = true;
            tempButton.CheckedChanged += new EventHandler(catCheck_CheckedChanged);
            tempButton.ImageAlign = ContentAlignment.MiddleLeft;
            tempButton.TextAlign = ContentAlignment.MiddleLeft;
            tempButton.TextImageRelation = TextImageRelation.ImageBeforeText;

            if (icon != null)
            {
                Bitmap imge = new Bitmap(20, 20);
                using (Graphics grp = Graphics.FromImage(imge))
                {
                    grp.DrawImage(icon, new Rectangle(0, 0, 20, 20), 0, 0, icon.Width, icon.Height, GraphicsUnit.Pixel);
                    grp.Dispose();
                }
                tempButton.Image = imge;
            }
            mCatChecks.Add(tempButton);
            panelCat.Controls.Add(tempButton);
            panelCat.Controls.SetChildIndex(tempButton, index);
        }

        public void AddGroup(ControlGroup group)
        {
            mGroups.Add(group);
            group.Visible = true;
            group.Dock = DockStyle.Top;
            panelBtn.Controls.Add(group);

            // The new group starts at the end of the collection and takes the index of the first
            // group with lower Priority. Example: with priorities 5 and 3 present, adding 4 gives
            // the order 5, 4, 3; if no group is lower, it stays last.
            foreach (System.Windows.Forms.Control ctrl in panelBtn.Controls)
            {
                if (ctrl is ControlGroup)
                {
                    if ((ctrl as ControlGroup).Priority < group.Priority)
                    {
                        panelBtn.Controls.SetChildIndex(group, panelBtn.Controls.GetChildIndex(ctrl));
                        break;
                    }
                }
            }

            // The check box gets the same child index in panelCat that the group just received in
            // panelBtn; mCatChecks itself keeps insertion order.
            AddCategoryBtn(group.Title, null, panelBtn.Controls.GetChildIndex(group));
        }

        public void ClearPanel()
        {
            // Controls.Clear removes the check boxes without disposing them, so they are disposed
            // explicitly before the list is emptied.
            mGroups = new List<ControlGroup>();
            panelBtn.Controls.Clear();
            panelCat.Controls.Clear();
            foreach (CheckBox b in mCatChecks)
                b.Dispose();
            mCatChecks.Clear();
            AddCategoryBtn(mLocalizedGroupText, null, 0); 
        }

        private void catCheck_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;

            // Any box whose text equals mLocalizedGroupText acts as the all-categories box and
            // copies its state to every box.
            if (chk.Text == mLocalizedGroupText)
            {
                foreach (CheckBox allClickCheck in mCatChecks)
                {
                    // The handler is detached while Checked is set so the programmatic change does
                    // not re-enter this method for each box.
                    allClickCheck.CheckedChanged -= catCheck_CheckedChanged;
                    allClickCheck.Checked = chk.Checked;
                    allClickCheck.CheckedChanged += catCheck_CheckedChanged;
                }
            }
            else if (chk.Checked)
            {
                // After a category is checked, the all-categories box becomes checked only if
                // every other box is checked, set without re-entering the handler.
                mCatChecks[0].CheckedChanged -= catCheck_CheckedChanged;
                bool allChecked = true;
                for (int i = 1; i < mCatChecks.Count; i++)
                {
                    if (mCatChecks[i].Checked == false)
                    {
                        allChecked = false;
                        break;
                    }
                }
                mCatChecks[0].Checked = allChecked;
                mCatChecks[0].CheckedChanged += catCheck_CheckedChanged;
            }
            else
            {
                mCatChecks[0].CheckedChanged -= catCheck_CheckedChanged;
                mCatChecks[0].Checked = false;
                mCatChecks[0].CheckedChanged += catCheck_CheckedChanged;
            }

            // Each box shows or hides the first group whose Title equals its text. Example:
            // unchecking one of three categories clears the all box and hides only that group.
            foreach (CheckBox catCheck in mCatChecks)
            {
                foreach (ControlGroup group in mGroups)
                {
                    if (group.Title == catCheck.Text)
                    {
                        group.Visible = catCheck.Checked;
                        break;
                    }
                }
            }
        }
    }

    class AutoPositionHelpers
    {
        public static void RenderControlText(string text, string toolTip, Size controlSize, System.Windows.Forms.Control control1, ToolTip toolTip1)
        {
            control1.Text = text;
            Size s = TextRenderer.MeasureText(control1.Text, control1.Font);
            // Needs the text plus 20 pixels to fit. If it does not, characters are removed until
            // the shortened text with "..." fits, ending at just "..." if nothing fits. The
            // tooltip then holds the full text and the given tooltip in parentheses.
            if (controlSize.Width < s.Width + 20)
            {
                while (controlSize.Width < s.Width + 20 && control1.Text.Length > 0)
                {
                    control1.Text = control1.Text.Remove(control1.Text.Length-1);
                    s = TextRenderer.MeasureText(control1.Text + "...", control1.Font);
                }
                control1.Text = control1.Text + "...";
                toolTip1.SetToolTip(control1, text + "\r\n(" + toolTip + ")");
            }
            else
                toolTip1.SetToolTip(control1, toolTip);
        }
    }

}
