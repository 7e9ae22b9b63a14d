using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// An action that a test or an external window offers in the host's menu: its menu, title,
    /// tool tip, image and click handler. Made from a menu item, it follows that item's state.
    /// </summary>
    public class LdtUIAction
    {
        private readonly ToolStripItem item;
        private bool enabled;
        private bool isChecked;

        public LdtUIAction(string parentMenuName, string title, string toolTip, bool enabled, Image image, EventHandler onClick)
        {
            ID = Guid.NewGuid().ToString();
            ParentMenuName = parentMenuName;
            Title = title;
            ToolTip = toolTip;
            Image = image;
            Click = onClick;
            this.enabled = enabled;
        }

        public LdtUIAction(ToolStripItem item)
            : this(item.OwnerItem != null ? item.OwnerItem.Name : null, item.Text, item.ToolTipText, item.Enabled, item.Image, null)
        {
            this.item = item;
            isChecked = (item as ToolStripMenuItem) != null && ((ToolStripMenuItem)item).Checked;
            Click = (sender, e) => item.PerformClick();
        }

        /// <summary>
        /// Unique identifier of the action; menu items made for it carry it as their name.
        /// </summary>
        public string ID { get; private set; }

        public string ParentMenuName { get; private set; }

        public string Title { get; private set; }

        public string ToolTip { get; private set; }

        public Image Image { get; private set; }

        public EventHandler Click { get; private set; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (item != null)
                    item.Enabled = value;
            }
        }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (item is ToolStripMenuItem)
                    ((ToolStripMenuItem)item).Checked = value;
            }
        }
    }
}
