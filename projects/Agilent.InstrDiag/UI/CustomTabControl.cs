using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Resources;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    /// <summary>
    /// A strip of tabs (the system groups): each tab has an ID and a shown text. With
    /// AllowAdding a "+" tab adds a new one; with ShowContextMenu a right click offers to rename
    /// or delete a tab. Adding, deleting and renaming raise events first; a handler can cancel a
    /// deletion.
    /// </summary>
    public class CustomTabControl : UserControl
    {
        private readonly FlowLayoutPanel strip;
        private readonly Label addTab;
        private readonly ContextMenuStrip tabMenu;
        private readonly TextBox renameBox;
        private TabRect selectedTab;
        private TabRect menuTab;

        public event EventHandler TabSelectionChanged;
        public event EventHandler<TabEvnetArgs> TabAdded;
        public event EventHandler<TabEvnetArgs> TabDeleted;
        public event EventHandler<TabTextChangedEventArgs> TabTextChanged;

        public CustomTabControl()
        {
            TabPages = new List<TabRect>();
            strip = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
            addTab = new Label { Text = "+", AutoSize = false, Size = new Size(24, 22), TextAlign = ContentAlignment.MiddleCenter, Cursor = Cursors.Hand, Visible = false, Margin = new Padding(1, 2, 1, 0) };
            new ToolTip().SetToolTip(addTab, Strings.SystemGroupsAddNewGroup);
            addTab.Click += (s, e) => AddNewTab();
            strip.Controls.Add(addTab);
            Controls.Add(strip);

            tabMenu = new ContextMenuStrip();
            tabMenu.Items.Add("Rename", null, (s, e) => BeginRename(menuTab));
            tabMenu.Items.Add("Delete", null, (s, e) => DeleteTab(menuTab));

            renameBox = new TextBox { Visible = false };
            renameBox.KeyDown += RenameBox_KeyDown;
            renameBox.LostFocus += (s, e) => EndRename(true);
            Controls.Add(renameBox);
            renameBox.BringToFront();
            Height = 26;
        }

        /// <summary>
        /// Whether the "+" tab is shown.
        /// </summary>
        public bool AllowAdding
        {
            get { return addTab.Visible; }
            set { addTab.Visible = value; }
        }

        /// <summary>
        /// Whether a right click on a tab offers rename and delete.
        /// </summary>
        public bool ShowContextMenu { get; set; }

        public List<TabRect> TabPages { get; private set; }

        public List<string> TabIDs
        {
            get { return TabPages.ConvertAll(t => t.ID); }
        }

        public TabRect SelectedTab
        {
            get { return selectedTab; }
        }

        /// <summary>
        /// The ID of the selected tab; setting an ID that no tab has leaves the selection.
        /// </summary>
        public string SelectedTabID
        {
            get { return selectedTab == null ? string.Empty : selectedTab.ID; }
            set
            {
                TabRect tab = TabPages.Find(t => t.ID == value);
                if (tab != null)
                {
                    Select(tab);
                }
            }
        }

        /// <summary>
        /// Adds a tab (selected if it is the first) and raises TabAdded.
        /// </summary>
        public void AddTab(string id, string text)
        {
            TabRect tab = new TabRect(this, id, text);
            TabPages.Add(tab);
            strip.Controls.Add(tab.Label);
            strip.Controls.SetChildIndex(addTab, strip.Controls.Count - 1);
            TabAdded?.Invoke(this, new TabEvnetArgs(id));
            if (selectedTab == null)
            {
                Select(tab);
            }
        }

        /// <summary>
        /// Removes every tab without raising events.
        /// </summary>
        public void Clear()
        {
            foreach (TabRect tab in TabPages)
            {
                strip.Controls.Remove(tab.Label);
                tab.Label.Dispose();
            }
            TabPages.Clear();
            selectedTab = null;
        }

        /// <summary>
        /// What the "+" tab does: a new tab with an unused default name, selected.
        /// </summary>
        public void AddNewTab()
        {
            int number = 1;
            while (TabIDs.Contains(Strings.sysGroupAddTabDefault + number))
            {
                number++;
            }
            string name = Strings.sysGroupAddTabDefault + number;
            AddTab(name, name);
            SelectedTabID = name;
        }

        /// <summary>
        /// Deletes the tab unless a TabDeleted handler cancels; the tab before it is selected then.
        /// </summary>
        public void DeleteTab(TabRect tab)
        {
            if (tab == null)
            {
                return;
            }
            TabEvnetArgs args = new TabEvnetArgs(tab.ID);
            TabDeleted?.Invoke(this, args);
            if (args.Canceled)
            {
                return;
            }
            int index = TabPages.IndexOf(tab);
            TabPages.Remove(tab);
            strip.Controls.Remove(tab.Label);
            tab.Label.Dispose();
            if (tab == selectedTab)
            {
                selectedTab = null;
                if (TabPages.Count > 0)
                {
                    Select(TabPages[Math.Max(0, index - 1)]);
                }
            }
        }

        /// <summary>
        /// Renames a tab (its ID and text) and raises TabTextChanged; an empty name or one that
        /// another tab has is refused.
        /// </summary>
        public bool RenameTab(TabRect tab, string newName)
        {
            newName = (newName ?? string.Empty).Trim();
            if (tab == null || newName.Length == 0 || newName == tab.ID || TabIDs.Contains(newName))
            {
                return false;
            }
            string oldName = tab.ID;
            tab.ID = newName;
            tab.Text = newName;
            TabTextChanged?.Invoke(this, new TabTextChangedEventArgs(oldName, newName));
            return true;
        }

        /// <summary>
        /// Shows the edit box over the tab; Enter renames, Escape cancels.
        /// </summary>
        public void BeginRename(TabRect tab)
        {
            if (tab == null)
            {
                return;
            }
            menuTab = tab;
            renameBox.Bounds = new Rectangle(tab.Label.Left, tab.Label.Top, Math.Max(tab.Label.Width, 80), tab.Label.Height);
            renameBox.Text = tab.ID;
            renameBox.Visible = true;
            renameBox.Focus();
            renameBox.SelectAll();
        }

        private void EndRename(bool commit)
        {
            if (!renameBox.Visible)
            {
                return;
            }
            renameBox.Visible = false;
            if (commit)
            {
                RenameTab(menuTab, renameBox.Text);
            }
        }

        private void RenameBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                EndRename(e.KeyCode == Keys.Enter);
                e.SuppressKeyPress = true;
            }
        }

        private void Select(TabRect tab)
        {
            if (tab == selectedTab)
            {
                return;
            }
            selectedTab = tab;
            foreach (TabRect t in TabPages)
            {
                t.Label.BackColor = t == tab ? VisualStyle.TreeHeader.ColSelected : VisualStyle.TreeHeader.ColBack;
                t.Label.ForeColor = t == tab ? Color.White : Color.Black;
            }
            TabSelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Tab_MouseUp(TabRect tab, MouseEventArgs e)
        {
            if (!Enabled)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                Select(tab);
            }
            else if (e.Button == MouseButtons.Right && ShowContextMenu)
            {
                menuTab = tab;
                tabMenu.Show(tab.Label, e.Location);
            }
        }

        /// <summary>
        /// One tab: its ID (the group's name) and the text shown.
        /// </summary>
        public class TabRect
        {
            internal readonly Label Label;

            internal TabRect(CustomTabControl owner, string id, string text)
            {
                ID = id;
                Label = new Label { AutoSize = true, Padding = new Padding(6, 4, 6, 4), Margin = new Padding(1, 2, 1, 0), BackColor = VisualStyle.TreeHeader.ColBack, Cursor = Cursors.Hand };
                Label.MouseUp += (s, e) => owner.Tab_MouseUp(this, e);
                Text = text;
            }

            public string ID { get; set; }

            public string Text
            {
                get { return Label.Text; }
                set { Label.Text = value; }
            }
        }

        public class TabEvnetArgs : EventArgs
        {
            public TabEvnetArgs(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }

            /// <summary>
            /// Set by a handler to keep the tab.
            /// </summary>
            public bool Canceled { get; set; }
        }

        public class TabTextChangedEventArgs : EventArgs
        {
            public TabTextChangedEventArgs(string oldName, string newName)
            {
                OldName = oldName;
                NewName = newName;
            }

            public string OldName { get; private set; }

            public string NewName { get; private set; }
        }
    }
}
