/*
 * Lets the user pick a system group or a single system in a file explorer and imports it into the
 * current data. Add is enabled only for nodes that are not data nodes. Its click handler picks the
 * target group, checks the per-group system limit, asks whether to merge or rename, and then
 * passes each system node to AddSystem. All systems of one click share the stored importDublicates
 * answer, so the duplicate question is asked at most once per import.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;
using System;
using System.Windows.Forms;
using Props = Agilent.InstrDiag.Properties;
using Strings = Agilent.InstrDiag.Resources.Strings;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    public partial class AddReviewDlg : Form
    {
        private IObserveData data;
        private string activeGroup;

        /// <summary>
        /// Holds the answer to the duplicate-name question for the current click. Indeterminate
        /// means not asked yet, Checked means rename and import every duplicate, and Unchecked
        /// means skip them. Add_Click resets it before each import.
        /// </summary>
        private CheckState importDublicates;

        public AddReviewDlg(IObserveData data, FileExplorer.SelectMode mode, string activeGroup)
        {
            InitializeComponent();
            // Only Group and System modes set a title here; any other mode keeps the title applied
            // from resources.
            switch (mode)
            {
                case FileExplorer.SelectMode.Group:
                    Text = Strings.popupImportGroup;
                    break;
                case FileExplorer.SelectMode.System:
                    Text = Strings.popupImportSystem;
                    break;
            }
            this.data = data;
            this.activeGroup = activeGroup;
            fileExplorer1.Init(false, false, mode);
            fileExplorer1.AfterSelect += FileExplorer_AfterSelect;
            // Add stays disabled until FileExplorer_AfterSelect sees a node it accepts.
            btnAdd.Enabled = false;
        }

        /// <summary>
        /// Imports one system node into sysGroup. When ImportSystem returns false, the stored
        /// answer decides what happens. The first time, the user is asked: Yes gives the system a
        /// unique name and imports it again, while No, like a stored Unchecked, skips it without
        /// selecting it. Any system that gets past this is selected by its final name.
        /// </summary>
        private void AddSystem(string sysGroup, TreeNode sysNode)
        {
            SystemType subSystem = sysNode.Tag as SystemType;
            subSystem.SysGroup = sysGroup;
            if (!AppController.Instance.ImportSystem(subSystem))
            {
                switch (importDublicates)
                {
                    case CheckState.Indeterminate:
                        DialogResult answer = MessageBox.Show(string.Format(Props.Resources.ImportSysExists, subSystem.SysName),
                                                             Props.Resources.TitleSysExists, MessageBoxButtons.YesNo);
                        if (answer == DialogResult.Yes)
                        {
                            importDublicates = CheckState.Checked;
                            subSystem.SysName = AppController.Instance.Data.CreateUniqueName(subSystem.SysName);
                            AppController.Instance.ImportSystem(subSystem);
                        }
                        else
                        {
                            importDublicates = CheckState.Unchecked;
                            return;
                        }
                        break;
                    case CheckState.Checked:
                        subSystem.SysName = AppController.Instance.Data.CreateUniqueName(subSystem.SysName);
                        AppController.Instance.ImportSystem(subSystem);
                        break;
                    case CheckState.Unchecked:
                    default:
                        return;
                }
            }
            AppController.Instance.SelectSystem(subSystem.SysName);
        }

        private void Add_Click(object sender, EventArgs e)
        {
            FileLogger.Write(LogCategory.UI, LogLevel.Verbose, "UI", "AddReviewDlg - Add_Click");
            // The result starts as OK and becomes Cancel only where the user declines or the limit
            // blocks the import; Close at the end runs in every case.
            DialogResult = DialogResult.OK;
            this.importDublicates = CheckState.Indeterminate;
            // A group node brings all of its child system nodes. If a group of that name already
            // exists, the incoming children plus the systems already in it must not exceed the
            // limit. For example, 4 children and 6 existing systems give 10, which is accepted
            // only if the limit is at least 10.
            if (fileExplorer1.SelectedNode.Tag.ToString() == "GroupNode")
            {
                if (data.GetSystemGroups().Contains(fileExplorer1.SelectedNode.Name))
                {
                    int systemsToMerge = AppController.Instance.GetSystemsPerGroup(fileExplorer1.SelectedNode.Name);
                    if (fileExplorer1.SelectedNode.Nodes.Count + systemsToMerge > Globals.MaxSystemsPerSystemGroup)
                    {
                        FileLogger.Write(LogCategory.UI, LogLevel.Verbose, "UI", "AddReviewDlg - Ask for group rename");
                        // Over the limit, the children are not merged; after an OK they go into a
                        // new group with a generated unique name.
                        string sysGroup = AppController.Instance.CreateUniqueGroupName(fileExplorer1.SelectedNode.Name);
                        DialogResult result = MessageBox.Show(string.Format(Strings.importGroupMerge, sysGroup), 
                                                             Strings.popupSystemAlert, MessageBoxButtons.OKCancel);
                        if (result == DialogResult.OK)
                        {
                            FileLogger.Write(LogCategory.UI, LogLevel.Verbose, "UI", "AddReviewDlg - rename accepted");
                            foreach (var node in fileExplorer1.SelectedNode.Nodes)
                            {
                                var group = node as TreeNode;
                                AddSystem(sysGroup, group);
                            }
                        }
                        else
                        {
                            DialogResult = DialogResult.Cancel;
                        }
                    }
                    else
                    {
                        // Within the limit, the children are merged into the existing group after
                        // a Yes.
                        FileLogger.Write(LogCategory.UI, LogLevel.Verbose, "UI", "AddReviewDlg - Ask for group merge");
                        string question = fileExplorer1.SelectedNode.Name;
                        DialogResult result = MessageBox.Show(string.Format(Strings.importGroupExists, question), 
                                                             Strings.popupSystemAlert, MessageBoxButtons.YesNo);
                        if (result == DialogResult.Yes)
                        {
                            FileLogger.Write(LogCategory.UI, LogLevel.Verbose, "UI", "AddReviewDlg - rename merge");
                            foreach (var node in fileExplorer1.SelectedNode.Nodes)
                            {
                                var group = node as TreeNode;
                                AddSystem(fileExplorer1.SelectedNode.Name, group);
                            }
                        }
                        else
                        {
                            DialogResult = DialogResult.Cancel;
                        }
                    }
                }
                else
                {
                    // For a group name that does not exist yet, the children are imported under
                    // the node's own name.
                    foreach (var node in fileExplorer1.SelectedNode.Nodes)
                    {
                        var group = node as TreeNode;
                        AddSystem(fileExplorer1.SelectedNode.Name, group);
                    }
                }
            }
            else if (fileExplorer1.SelectedNode.Tag is ILabSystem)
            {
                // A single system goes into the active group. The group must hold fewer systems
                // than the limit beforehand, so the count after adding stays within it.
                string sysGroup = activeGroup;
                int systemsToMerge = AppController.Instance.GetSystemsPerGroup(sysGroup);
                if (systemsToMerge < Globals.MaxSystemsPerSystemGroup)
                {
                    AddSystem(sysGroup, fileExplorer1.SelectedNode);
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                    MessageBox.Show(string.Format(Strings.importSysDenied, fileExplorer1.SelectedNode.Name, sysGroup), 
                                    Strings.popupSystemAlert, MessageBoxButtons.OK);
                }
            }
            Close();
        }

        /// <summary>
        /// Any node whose tag text is not "DataNode" enables Add, and a data node disables it.
        /// </summary>
        private void FileExplorer_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag.ToString() != "DataNode")
            {
                btnAdd.Enabled = true;
            }
            else
            {
                btnAdd.Enabled = false;
            }
        }
    }
}
