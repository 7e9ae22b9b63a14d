/*
 * Builds a fixed-size dialog in code that creates a lab system or edits one, and on OK writes the
 * values into the application data held by AppController.Instance. The constructor fills the
 * fields from the given system, or, when it is null, from a generated name and the active group.
 * It lays out optional remove buttons one row each and sizes the window from the running row
 * position. Ok_Click checks the name, then either imports a new SystemType or updates the existing
 * one, sets the description, saves and selects the system.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;
using Props = Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// A system of the review data: its name, group and description. Without a system the dialog
    /// adds a new (empty) one to the group given. With allowInstrumentRemove the instruments of
    /// the system are listed, each with a button that takes it out of the system.
    /// </summary>
    public class EditReviewDlg : Form
    {
        /// <summary>
        /// Null when the dialog creates a new system; the constructor and Ok_Click both branch on
        /// this.
        /// </summary>
        private readonly ILabSystem system;
        private readonly TextBox tbName = new TextBox { Location = new Point(110, 12), Width = 240, Name = "tbName" };
        private readonly ComboBox cbGroup = new ComboBox { Location = new Point(110, 40), Width = 240, DropDownStyle = ComboBoxStyle.DropDownList, Name = "cbGroup" };
        private readonly TextBox tbDescription = new TextBox { Location = new Point(110, 68), Width = 240, Name = "tbDescription" };
        private readonly ErrorProvider error = new ErrorProvider();

        public EditReviewDlg(ILabSystem system, List<string> groups, string activeGroup, bool allowInstrumentRemove)
        {
            this.system = system;
            Text = system == null ? Resources.Strings.reviewNewSystemName : system.SysName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label { Text = "Name", Location = new Point(12, 16), AutoSize = true });
            Controls.Add(new Label { Text = "Group", Location = new Point(12, 44), AutoSize = true });
            Controls.Add(new Label { Text = "Description", Location = new Point(12, 72), AutoSize = true });
            cbGroup.Items.AddRange(groups.ToArray());
            // If the wanted group is not among the items, the drop-down list stays without a
            // selection, and Ok_Click then falls back to the data's selected group.
            cbGroup.SelectedItem = system == null ? activeGroup : system.SysGroup;
            // A new system starts with a name that the data layer makes unique from the default
            // text.
            tbName.Text = system == null ? AppController.Instance.Data.CreateUniqueName(Resources.Strings.reviewNewSystemName) : system.SysName;
            tbDescription.Text = system == null ? string.Empty : system.SysInfo;
            Controls.AddRange(new Control[] { tbName, cbGroup, tbDescription });
            // y is the top of the next row: it starts below the three fixed rows and grows by 28
            // for each instrument, and the buttons and ClientSize follow its final value. Example:
            // two instruments give y = 156, buttons at 166 and a client height of 202.
            int y = 100;
            if (system != null && allowInstrumentRemove)
            {
                foreach (ILabInstrument instrument in system.SysInstruments)
                {
                    Controls.Add(new Label { Text = instrument.InstrName, Location = new Point(12, y + 4), AutoSize = true });
                    Button remove = new Button { Text = Resources.Strings.EditReview_InstrRemove, Location = new Point(250, y), Width = 100 };
                    // The removal acts on the system at once, not on OK, so Cancel does not bring
                    // the instrument back; disabling the button keeps the same name from being
                    // removed twice.
                    remove.Click += (s, e) =>
                    {
                        ((SystemType)system).RemoveInstr(instrument.InstrName);
                        remove.Enabled = false;
                    };
                    Controls.Add(remove);
                    y += 28;
                }
            }
            Button ok = new Button { Text = "OK", Location = new Point(194, y + 10), Name = "btnOk" };
            // Cancel closes through its DialogResult alone; OK has none and closes only once
            // Ok_Click passes its checks.
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, y + 10) };
            ok.Click += Ok_Click;
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(364, y + 46);
        }

        /// <summary>
        /// Each failed check marks the name box and returns with the dialog still open; error.Clear
        /// first removes the marks of an earlier attempt.
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            error.Clear();
            string name = tbName.Text.Trim();
            // With nothing selected, SelectedItem is null and the group the data reports as
            // selected is used.
            string group = cbGroup.SelectedItem as string ?? AppController.Instance.Data.GetSelectedGroup();
            if (name.Length == 0)
            {
                error.SetError(tbName, Props.Resources.ErrNameEmpty);
                return;
            }
            AppController control = AppController.Instance;
            // An edited system may keep its own name; otherwise any system with exactly this name
            // (ordinal, case-sensitive comparison) blocks it.
            if ((system == null || name != system.SysName) && control.Data.GetSystemList().Exists(s => s.SysName == name))
            {
                error.SetError(tbName, Props.Resources.ErrSysNameExists);
                return;
            }
            SystemType sys = (SystemType)system;
            // After either branch, the description is set on the list entry found by the new name
            // rather than on sys, so for a new system it reaches whatever entry ImportSystem put
            // in the list under that name.
            if (sys == null)
            {
                sys = new SystemType { SysName = name, SysGroup = group, SysStatus = Status.Offline };
                control.ImportSystem(sys);
            }
            else
            {
                sys.SysName = name;
                sys.SysGroup = group;
            }
            ((SystemType)control.Data.GetSystemList().Find(s => s.SysName == name)).Description = tbDescription.Text;
            control.SaveData();
            // Selecting by name after saving makes the new or edited system the current one.
            control.SelectSystem(name);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
