/*
 * Shows fixed software information and edits two settings, each saved as soon as it changes. The
 * constructor fills the controls from the settings before attaching the change handlers, so
 * loading values does not save them. The system-groups handler uses the data source passed in to
 * refuse switching groups off while more than one group holds systems; the language handler maps
 * the combo box index to a culture name and asks for a restart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;

    /// <summary>
    /// The software page of the configuration: the version and how the program is deployed,
    /// where its data is, whether systems are shown in groups, and the language (which takes
    /// effect at the next start).
    /// </summary>
    public class ConfigSW : UserControl, IConfigScreen
    {
        private readonly IObserveData data;
        private readonly CheckBox cbSystemGroups = new CheckBox { Text = Strings.configSystemGroups, AutoSize = true, Location = new Point(12, 92), Name = "cbSystemGroups" };
        private readonly ComboBox cbLanguage = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(160, 120), Width = 160, Name = "cbLanguage" };
        /// <summary>
        /// Index order must match the combo box items added in the constructor: English, Chinese,
        /// Japanese.
        /// </summary>
        private static readonly string[] Languages = { "en-US", "zh-CN", "ja-JP" };

        public ConfigSW(IObserveData data)
        {
            this.data = data;
            AddLine(0, "Version", Globals.AppVersion);
            AddLine(1, "Deployment", DeployModeText(AppSet.GetDeployMode()));
            AddLine(2, "Data folder", AppSet.Settings.RootPath);
            Controls.Add(cbSystemGroups);
            Controls.Add(new Label { Text = "Language", Location = new Point(12, 124), AutoSize = true });
            cbLanguage.Items.AddRange(new object[] { Strings.LangEnglish, Strings.LangChinese, Strings.LangJapanese });
            // IndexOf returns -1 for a language not in the list, which Math.Max turns into 0, so
            // English is shown.
            cbLanguage.SelectedIndex = Math.Max(0, Array.IndexOf(Languages, AppSet.Settings.Language));
            Controls.Add(cbLanguage);
            cbSystemGroups.Checked = AppSet.Settings.ShowSystemGroups;
            cbSystemGroups.CheckedChanged += SystemGroups_CheckedChanged;
            cbLanguage.SelectedIndexChanged += Language_SelectedIndexChanged;
        }

        /// <summary>
        /// Rows start at 12 and step by 24, so rows 0, 1 and 2 sit at 12, 36 and 60.
        /// </summary>
        private void AddLine(int row, string name, string value)
        {
            Controls.Add(new Label { Text = name, Location = new Point(12, 12 + row * 24), AutoSize = true });
            Controls.Add(new Label { Text = value, Location = new Point(160, 12 + row * 24), AutoSize = true });
        }

        private static string DeployModeText(DeployMode mode)
        {
            switch (mode)
            {
                case DeployMode.DeployLocalDrive: return Strings.DeployModeStandard;
                case DeployMode.DeployUSBKey:
                // Both USB key and thumb drive deployments display as portable.
                case DeployMode.DeployThumbDrive: return Strings.DeployModePortable;
                case DeployMode.Server: return Strings.DeployModeServer;
                case DeployMode.DeployNetworkShare: return Strings.DeployModeShare;
                case DeployMode.CustomDataFolder: return Strings.DeployModeInstant;
                default: return Strings.DeployModeUnknown;
            }
        }

        /// <summary>
        /// Groups can be switched off only while every system is in one group.
        /// </summary>
        private void SystemGroups_CheckedChanged(object sender, EventArgs e)
        {
            // Only groups holding at least one system count: with groups holding 3, 0 and 2
            // systems the count is 2, so switching off is refused.
            if (!cbSystemGroups.Checked && data.GetSystemGroups().FindAll(g => data.GetSystemsInGroup(g).Count > 0).Count > 1)
            {
                MessageBox.Show(this, Strings.SystemGroupsCannotSwitchOff, Strings.configSystemGroups, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The handler is detached while the box is re-checked, so the revert neither
                // repeats this check nor saves.
                cbSystemGroups.CheckedChanged -= SystemGroups_CheckedChanged;
                cbSystemGroups.Checked = true;
                cbSystemGroups.CheckedChanged += SystemGroups_CheckedChanged;
                return;
            }
            AppSet.Settings.ShowSystemGroups = cbSystemGroups.Checked;
            AppSet.Save();
        }

        private void Language_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index i picks Languages[i]; saving and the restart message happen only for a real
            // change.
            string language = Languages[cbLanguage.SelectedIndex];
            if (language != AppSet.Settings.Language)
            {
                AppSet.Settings.Language = language;
                AppSet.Save();
                MessageBox.Show(this, Strings.LangRestartText, Strings.LangRestartTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public void EnteringScreen()
        {
            // The handler is attached by now, so a stored value that differs from the box runs
            // SystemGroups_CheckedChanged as a user change would.
            cbSystemGroups.Checked = AppSet.Settings.ShowSystemGroups;
        }

        public void LeavingScreen(ref bool canLeave)
        {
        }
    }
}
