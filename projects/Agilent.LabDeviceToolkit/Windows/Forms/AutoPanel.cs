/*
 * Shows groups of controls in one scrolling column, beside a column of checkboxes that hide or
 * show them by category. Each added group gets a checkbox titled after it, and the first checkbox
 * in mCatChecks is the master that checks or clears every other one. A checkbox and its group are
 * tied only by equal text, and catCheck_CheckedChanged sets each group's Visible from its
 * checkbox.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class AutoPanel : UserControl
    {
        private List<GroupControls> mGroups = new List<GroupControls>();
        /// <summary>
        /// Index 0 is always the master checkbox, because the constructor and ClearPanel add it
        /// before any group.
        /// </summary>
        private List<CheckBox> mCatChecks = new List<CheckBox>();

        private string mLocalizedGroupText = "All Categories";

        public AutoPanel()
        {
            InitializeComponent();
            AddCategoryBtn(mLocalizedGroupText, null, 0);
        }

        public int CategoryHeight
        {
            get
            {
                return panelCat.Height;
            }
            set
            {
                panelCat.Height = value;
            }
        }

        /// <summary>
        /// A new value also renames the master checkbox; the handler matches the master box by
        /// this text.
        /// </summary>
        public string LocalizedGroupText
        {
            get
            {
                return mLocalizedGroupText;
            }
            set
            {
                mLocalizedGroupText = value;
                mCatChecks[0].Text = value;
            }
        }

        private void AddCategoryBtn(string Title, Image icon, int index)
        {
            icon = null;
            CheckBox baseBtn = new CheckBox();
            baseBtn.Height = 28;
            baseBtn.Padding = new Padding(2, 0, 0, 0);
            // The checkbox is docked to the top, so its child index in panelCat, set below,
            // decides where it appears in the column.
            baseBtn.Dock = DockStyle.Top;
            baseBtn.FlatStyle = FlatStyle.Flat;
            baseBtn.FlatAppearance.BorderSize = 0;
            baseBtn.ImageAlign = ContentAlignment.TopLeft;
            baseBtn.TextAlign = ContentAlignment.MiddleLeft;
            baseBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            baseBtn.Text = Title;
            // New categories start checked, matching the groups, which AddGroup makes visible.
            baseBtn.Checked = true;
            baseBtn.CheckedChanged += new EventHandler(catCheck_CheckedChanged);

            baseBtn.ImageAlign = ContentAlignment.MiddleLeft;
            baseBtn.TextAlign = ContentAlignment.MiddleLeft;
            baseBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            if (icon != null)
            {
                Bitmap resized = new Bitmap(20, 20);
                Graphics g = Graphics.FromImage(resized);

                g.DrawImage(icon,
                  new Rectangle(0, 0, 20, 20),
                  0, 0, icon.Width, icon.Height, GraphicsUnit.Pixel);

                g.Dispose();
                baseBtn.Image = resized;
            }
            mCatChecks.Add(baseBtn);
            this.panelCat.Controls.Add(baseBtn);
            this.panelCat.Controls.SetChildIndex(baseBtn, index);
        }


        public void AddGroup(GroupControls group)
        {
            mGroups.Add(group);

            group.Visible = true;
            group.Dock = DockStyle.Top;
            panelBtn.Controls.Add(group);

            // Controls are scanned in child-index order, and the new group moves to the index of
            // the first group with a lower Priority; it stays at the end when there is none.
            // Example: priorities 5 and 1 at indexes 0 and 1; a new group with 3 takes index 1 and
            // the group with 1 shifts to 2.
            foreach (Control c in panelBtn.Controls)
            {
                if ((c is GroupControls) && (c as GroupControls).Priority < group.Priority)
                {
                    panelBtn.Controls.SetChildIndex(group, panelBtn.Controls.GetChildIndex(c));
                    break;
                }
            }

            // The group's final index in panelBtn is reused as the checkbox's index in panelCat,
            // which also holds the master box.
            AddCategoryBtn(group.Title, null, panelBtn.Controls.GetChildIndex(group));
        }

        public void ClearPanel()
        {
            // A new list replaces the old one; the groups are removed from panelBtn but not
            // disposed here.
            mGroups = new List<GroupControls>();
            panelBtn.Controls.Clear();
            panelCat.Controls.Clear();
            foreach (CheckBox b in mCatChecks)
                b.Dispose();
            mCatChecks.Clear();
            // The master box is recreated at index 0, so mCatChecks[0] and LocalizedGroupText keep
            // working.
            AddCategoryBtn(mLocalizedGroupText, null, 0);
        }

        private void catCheck_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox clickedbtn = sender as CheckBox;

            // The master is recognised by its text, so any category whose title equals
            // mLocalizedGroupText is treated as the master. Setting all boxes includes the clicked
            // one, whose value does not change.
            if (clickedbtn.Text == mLocalizedGroupText)
            {
                foreach (CheckBox b in mCatChecks)
                {
                    b.CheckedChanged -= new EventHandler(catCheck_CheckedChanged);//Avoid infinite events
                    b.Checked = clickedbtn.Checked;
                    b.CheckedChanged += new EventHandler(catCheck_CheckedChanged);
                }
            }
            else
            {
                // Checking a category rechecks the master only if every category from index 1 on
                // is checked; unchecking any category clears the master. Example: with three
                // categories, two of them checked, checking the third makes the master checked.
                if (clickedbtn.Checked)
                {
                    mCatChecks[0].CheckedChanged -= new EventHandler(catCheck_CheckedChanged);
                    bool allChecked = true;
                    for (int i = 1; i < mCatChecks.Count; i++)
                    {
                        if (!mCatChecks[i].Checked)
                        {
                            allChecked = false;
                            break;
                        }
                    }
                    mCatChecks[0].Checked = allChecked;
                    mCatChecks[0].CheckedChanged += new EventHandler(catCheck_CheckedChanged);
                }
                else
                {
                    mCatChecks[0].CheckedChanged -= new EventHandler(catCheck_CheckedChanged);//Avoid infinite events
                    mCatChecks[0].Checked = false;
                    mCatChecks[0].CheckedChanged += new EventHandler(catCheck_CheckedChanged);
                }
            }

            // Each checkbox sets Visible on the first group with the same title; the master box
            // normally matches no group and changes nothing here.
            foreach (CheckBox b in mCatChecks)
            {
                foreach (GroupControls g in mGroups)
                {
                    if (g.Title == b.Text)
                    {
                        g.Visible = b.Checked;
                        break;
                    }
                }
            }
        }
    }
}
