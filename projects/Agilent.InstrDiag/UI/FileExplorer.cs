using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// Shows the lab data files (AgiInstrDiag.Data*.xml) of a folder and its subfolders, the
    /// folder of the data in use first, with their systems for import: a data node (Tag
    /// "DataNode") per file, under it a group node (Tag "GroupNode", Name the group) per group
    /// holding system nodes in Group mode, or the system nodes alone in System mode (Tag the
    /// system, Name its name). The current data file itself is left out. "Browse" picks
    /// another folder.
    /// </summary>
    public class FileExplorer : UserControl
    {
        public enum SelectMode
        {
            System,
            Group
        }

        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly Button browse = new Button { Dock = DockStyle.Bottom, Text = "Browse..." };
        private SelectMode mode = SelectMode.System;
        private bool expandAll;

        public event TreeViewEventHandler AfterSelect;

        public FileExplorer()
        {
            Controls.Add(tree);
            Controls.Add(browse);
            tree.AfterSelect += (s, e) => AfterSelect?.Invoke(this, e);
            browse.Click += Browse_Click;
        }

        public TreeNode SelectedNode
        {
            get { return tree.SelectedNode; }
            set { tree.SelectedNode = value; }
        }

        /// <summary>
        /// The folder searched for data files.
        /// </summary>
        public string Folder { get; private set; }

        /// <summary>
        /// Fills the tree from the data folder. expandAll opens every node, checkBoxes shows check
        /// boxes, mode picks what can be imported.
        /// </summary>
        public void Init(bool expandAll, bool checkBoxes, SelectMode mode)
        {
            this.expandAll = expandAll;
            this.mode = mode;
            tree.CheckBoxes = checkBoxes;
            Fill(AppSet.Settings.AppDataPath);
        }

        /// <summary>
        /// Shows the data files of the folder.
        /// </summary>
        public void Fill(string folder)
        {
            Folder = folder;
            tree.BeginUpdate();
            tree.Nodes.Clear();
            string current = Path.GetFullPath(Path.Combine(AppSet.Settings.AppDataPath, AppController.DATA_FILE_NAME));
            IEnumerable<string> files = Directory.Exists(folder) ? Directory.GetFiles(folder, "AgiInstrDiag.Data*.xml", SearchOption.AllDirectories) : new string[0];
            foreach (string file in files.Where(f => Path.GetFullPath(f) != current).OrderBy(f => f))
            {
                ApplicationData data = ApplicationData.FileReadFrom(Path.GetDirectoryName(file), Path.GetFileName(file));
                if (data == null)
                {
                    continue;
                }
                TreeNode dataNode = new TreeNode(file) { Name = file, Tag = "DataNode" };
                if (mode == SelectMode.Group)
                {
                    foreach (string group in data.GetSystemGroups())
                    {
                        TreeNode groupNode = new TreeNode(group) { Name = group, Tag = "GroupNode" };
                        foreach (ILabSystem system in data.GetSystemsInGroup(group))
                        {
                            groupNode.Nodes.Add(new TreeNode(system.SysName) { Name = system.SysName, Tag = system });
                        }
                        dataNode.Nodes.Add(groupNode);
                    }
                }
                else
                {
                    foreach (ILabSystem system in data.GetSystemList())
                    {
                        dataNode.Nodes.Add(new TreeNode(system.SysName) { Name = system.SysName, Tag = system });
                    }
                }
                tree.Nodes.Add(dataNode);
                if (expandAll)
                {
                    dataNode.ExpandAll();
                }
                else
                {
                    dataNode.Expand();
                }
            }
            tree.EndUpdate();
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = Folder ?? string.Empty, ShowNewFolderButton = false })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Fill(dialog.SelectedPath);
                }
            }
        }
    }
}
