using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// The workgroup settings page: the settings shared by all users of this installation, a
    /// name and value each; a changed value is stored at once.
    /// </summary>
    public class ConfigGlobalSettings : UserControl
    {
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, Name = "grid" };

        public ConfigGlobalSettings()
        {
            IUserSettings settings = UserSettings.GetGlobalInstance();
            grid.Columns.Add("Name", "Name");
            grid.Columns.Add("Value", "Value");
            grid.Columns[0].ReadOnly = true;
            grid.ReadOnly = !settings.CanWrite;
            foreach (KeyValuePair<string, string> setting in settings.GetAll())
            {
                grid.Rows.Add(setting.Key, setting.Value);
            }
            grid.CellValueChanged += (s, e) =>
            {
                if (e.RowIndex >= 0 && e.ColumnIndex == 1)
                {
                    settings.Set((string)grid.Rows[e.RowIndex].Cells[0].Value, (string)grid.Rows[e.RowIndex].Cells[1].Value ?? string.Empty);
                }
            };
            Controls.Add(grid);
        }
    }
}
