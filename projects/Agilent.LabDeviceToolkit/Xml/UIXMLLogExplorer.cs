/*
 * Hosts a tree pane beside a list pane under a toolbar. Construction builds the designer layout,
 * then routes the five view menu items through SetView and every tree selection into LoadListView.
 * SetView keeps the dropdown's check marks in step with ListView.View, so exactly one of those
 * items is checked. LoadTree, LoadListView and SetUpListViewColumns fill the panes with fixed
 * placeholder text rather than data read from XML.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Agilent.LabDeviceToolkit.Xml
{
    public partial class UIXMLLogExplorer : UserControl
    {
        private bool ChangingSelectedNode;

        public UIXMLLogExplorer()
        {
            // Must run before the handler wiring below, because the menu items and TreeView fields
            // stay null until it creates them.
            InitializeComponent();

            ListToolStripMenuItem.Click += ListToolStripMenuItem_Click;
            DetailsToolStripMenuItem.Click += DetailsToolStripMenuItem_Click;
            LargeIconsToolStripMenuItem.Click += LargeIconsToolStripMenuItem_Click;
            SmallIconsToolStripMenuItem.Click += SmallIconsToolStripMenuItem_Click;
            TileToolStripMenuItem.Click += TileToolStripMenuItem_Click;
            TreeView.AfterSelect += TreeView_AfterSelect;
        }

        private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.Exit();
        }

        #region View Handlers

        /// <summary>
        /// Maps each view mode to its menu item, then checks that item and unchecks the rest, so
        /// the dropdown and the list always agree.
        /// </summary>
        private void SetView(View View)
        {
            ToolStripMenuItem ViewMenu = null;
            switch (View)
            {
                case View.Details:
                    {
                        ViewMenu = DetailsToolStripMenuItem;
                        break;
                    }

                case View.LargeIcon:
                    {
                        ViewMenu = LargeIconsToolStripMenuItem;
                        break;
                    }

                case View.List:
                    {
                        ViewMenu = ListToolStripMenuItem;
                        break;
                    }

                case View.SmallIcon:
                    {
                        ViewMenu = SmallIconsToolStripMenuItem;
                        break;
                    }

                case View.Tile:
                    {
                        ViewMenu = TileToolStripMenuItem;
                        break;
                    }

                // An out-of-range View value (for example an int cast to View) is replaced with
                // Details, so the list view never gets an undefined mode and the Details item is
                // the one checked.
                default:
                    {
                        View = View.Details;
                        ViewMenu = DetailsToolStripMenuItem;
                        break;
                    }
            }

            // Every dropdown entry is cast to ToolStripMenuItem, so adding a separator or other
            // item type to this dropdown would make the loop throw InvalidCastException.
            foreach (ToolStripMenuItem Item in ListViewToolStripButton.DropDownItems)
            {
                if (Item == ViewMenu)
                {
                    Item.Checked = true;
                }
                else
                {
                    Item.Checked = false;
                }
            }

            ListView.View = View;
        }


        private void ListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetView(View.List);
        }

        private void DetailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetView(View.Details);
        }

        private void LargeIconsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetView(View.LargeIcon);
        }

        private void SmallIconsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetView(View.SmallIcon);
        }

        private void TileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetView(View.Tile);
        }

        private void OpenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog f = new OpenFileDialog();
            Microsoft.VisualBasic.Devices.Computer c = new Microsoft.VisualBasic.Devices.Computer();
            // Starts the dialog in the user's Documents folder, located through the Visual Basic
            // Computer helper.
            f.InitialDirectory = c.FileSystem.SpecialDirectories.MyDocuments;
            f.Filter = Strings.OpenSaveFileDialog_Filter;
            f.ShowDialog(this);
            var FileName = f.FileName;
        }

        private void SaveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog f = new SaveFileDialog();
            Microsoft.VisualBasic.Devices.Computer c = new Microsoft.VisualBasic.Devices.Computer();
            f.InitialDirectory = c.FileSystem.SpecialDirectories.MyDocuments;
            f.Filter = Strings.OpenSaveFileDialog_Filter;
            f.ShowDialog(this);
            var FileName = f.FileName;
        }

        #endregion

        /// <summary>
        /// Reloads the list on every selection, whichever node was chosen; the node in e is not
        /// consulted.
        /// </summary>
        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            LoadListView();
        }




        /// <summary>
        /// Each call adds another "Root" node with three children instead of replacing the existing
        /// tree.
        /// </summary>
        private void LoadTree()
        {
            TreeNode R = TreeView.Nodes.Add("Root");
            R.Nodes.Add("TreeItem1");
            R.Nodes.Add("TreeItem2");
            R.Nodes.Add("TreeItem3");
        }

        private void LoadListView()
        {
            // Clearing first keeps repeated selections from stacking duplicate rows.
            ListView.Items.Clear();
            // The item text fills the first column and the two subitems fill columns two and
            // three, which are visible only in Details view.
            ListView.Items.Add("ListViewItem1").SubItems.AddRange(new string[] { "Column2", "Column3" });
            ListView.Items.Add("ListViewItem2").SubItems.AddRange(new string[] { "Column2", "Column3" });
            ListView.Items.Add("ListViewItem3").SubItems.AddRange(new string[] { "Column2", "Column3" });
        }

        private void SetUpListViewColumns()
        {
            ListView.Columns.Add("Column1");
            ListView.Columns.Add("Column2");
            ListView.Columns.Add("Column3");
            // Switches to Details because that is the view that displays the column headers just
            // added.
            SetView(View.Details);
        }
    }
}
