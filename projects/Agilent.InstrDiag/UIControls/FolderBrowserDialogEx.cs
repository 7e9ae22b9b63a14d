/*
 * Wraps the Windows Forms FolderBrowserDialog. ShowDialog works out a start folder, copies the
 * settings into a new dialog, shows it and copies the chosen path back. The start folder is
 * SelectedPath if the caller set one, otherwise the path stored in UserSettings under a key built
 * from UserSettingsBaseName. If that path is empty or does not exist, the first existing folder in
 * CustomPlaces is used instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// The folder browser: the system's folder dialog with a start folder. With
    /// UserSettingsBaseName set it starts at the folder last chosen under that name when no
    /// SelectedPath is given, and remembers the folder chosen.
    /// </summary>
    public class FolderBrowserDialogEx : Component
    {
        public FolderBrowserDialogEx()
        {
            RootFolder = Environment.SpecialFolder.Desktop;
            SelectedPath = string.Empty;
            Description = string.Empty;
            ShowNewFolderButton = true;
            CustomPlaces = new List<string>();
        }

        public string Description { get; set; }

        public string SelectedPath { get; set; }

        public Environment.SpecialFolder RootFolder { get; set; }

        public bool ShowNewFolderButton { get; set; }

        public bool ShowEditBox { get; set; }

        public bool ShowFullPathInEditBox { get; set; }

        public string UserSettingsBaseName { get; set; }

        /// <summary>
        /// Folders offered besides the start folder.
        /// </summary>
        public List<string> CustomPlaces { get; private set; }

        public DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            // For example, UserSettingsBaseName "Export" gives the key
            // "Export.FolderBrowser.LastPath". Without a base name the key is null and nothing is
            // read or saved.
            string key = string.IsNullOrEmpty(UserSettingsBaseName) ? null : UserSettingsBaseName + ".FolderBrowser.LastPath";
            // The stored path is used only when the caller has given no path.
            if (string.IsNullOrEmpty(SelectedPath) && key != null)
            {
                SelectedPath = UserSettings.GetInstance().Get<string>(key, string.Empty);
            }
            if (string.IsNullOrEmpty(SelectedPath) || !Directory.Exists(SelectedPath))
            {
                // Find returns null when no CustomPlaces folder exists, and SelectedPath then
                // stays as it was.
                SelectedPath = CustomPlaces.Find(Directory.Exists) ?? SelectedPath;
            }
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = Description;
                dialog.RootFolder = RootFolder;
                dialog.SelectedPath = SelectedPath;
                dialog.ShowNewFolderButton = ShowNewFolderButton;
                DialogResult result = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    // On Cancel, SelectedPath keeps the start folder worked out above rather than
                    // the value the caller set.
                    SelectedPath = dialog.SelectedPath;
                    if (key != null)
                    {
                        // Only a folder confirmed with OK is remembered for the next call.
                        UserSettings.GetInstance().Set(key, SelectedPath);
                    }
                }
                return result;
            }
        }
    }
}
