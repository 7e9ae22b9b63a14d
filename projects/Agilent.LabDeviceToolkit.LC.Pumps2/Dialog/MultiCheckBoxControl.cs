using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Dialog
{
    /// <summary>
    /// One group of the multi check box dialog: a frame titled with the group's key holding a
    /// check box for each item; a tick changes the item's value and raises SelectionChanged.
    /// </summary>
    public class MultiCheckBoxControl : UserControl
    {
        private readonly GroupBox mGroup = new GroupBox { Dock = DockStyle.Fill, AutoSize = true };
        private readonly FlowLayoutPanel mItems = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };

        public MultiCheckBoxControl()
        {
            AutoSize = true;
            mGroup.Controls.Add(mItems);
            Controls.Add(mGroup);
            Values = new List<CheckBoxDialogItem>();
        }

        public MultiCheckBoxControl(string key, List<CheckBoxDialogItem> items) : this()
        {
            Key = key;
            mGroup.Text = key;
            Values = items;
            foreach (CheckBoxDialogItem item in items)
            {
                CheckBox box = new CheckBox { Text = item.Text, Checked = item.Value, AutoSize = true, Tag = item };
                box.CheckedChanged += (s, e) =>
                {
                    ((CheckBoxDialogItem)box.Tag).Value = box.Checked;
                    SelectionChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Values)));
                };
                mItems.Controls.Add(box);
            }
        }

        /// <summary>The group's key (its title).</summary>
        public string Key { get; private set; }

        /// <summary>The group's items with their values as ticked.</summary>
        public List<CheckBoxDialogItem> Values { get; private set; }

        public event PropertyChangedEventHandler SelectionChanged;
    }
}
