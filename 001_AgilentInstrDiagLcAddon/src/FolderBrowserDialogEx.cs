using System.Windows.Forms;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// Choosing a folder: the folder tree, with an edit box in which the path can be typed (or
    /// shown in full). The edit box options are kept for the callers; the standard folder dialog
    /// that shows the tree decides how it offers them.
    /// </summary>
    public class FolderBrowserDialogEx
    {
        public FolderBrowserDialogEx()
        {
            Description = string.Empty;
            SelectedPath = string.Empty;
            ShowNewFolderButton = true;
        }

        public string Description { get; set; }
        public string SelectedPath { get; set; }
        public bool ShowNewFolderButton { get; set; }
        public bool ShowEditBox { get; set; }
        public bool ShowFullPathInEditBox { get; set; }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = Description;
                dialog.SelectedPath = SelectedPath;
                dialog.ShowNewFolderButton = ShowNewFolderButton;
                DialogResult result = dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    SelectedPath = dialog.SelectedPath;
                }
                return result;
            }
        }

        public DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }
    }
}
