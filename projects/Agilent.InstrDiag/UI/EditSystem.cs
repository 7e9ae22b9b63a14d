/*
 * Builds a fixed-size dialog in code that renames a lab system, moves it to another group and
 * edits each instrument's address, then applies the edits and saves through
 * AppController.Instance. The constructor keeps one TextBox per instrument in a map keyed by the
 * instrument and grows the window one row at a time. Ok_Click checks the name and every address
 * before it changes anything, so a failed check leaves the system as it was. Only then does it
 * write the name, group and addresses, save, reselect the system by its new name and raise a
 * change notice.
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
    /// The properties of a system: its name, its group and the address of each instrument. OK
    /// takes the changes over and saves the lab data.
    /// </summary>
    public class EditSystem : Form
    {
        private readonly ILabSystem system;
        private readonly TextBox tbName = new TextBox { Location = new Point(110, 12), Width = 240, Name = "tbName" };
        private readonly ComboBox cbGroup = new ComboBox { Location = new Point(110, 40), Width = 240, DropDownStyle = ComboBoxStyle.DropDownList, Name = "cbGroup" };
        /// <summary>
        /// Ok_Click walks this map twice: first to check every address, then to write them back.
        /// </summary>
        private readonly Dictionary<ILabInstrument, TextBox> addresses = new Dictionary<ILabInstrument, TextBox>();
        private readonly ErrorProvider error = new ErrorProvider();

        public EditSystem(ILabSystem system, List<string> groups)
        {
            this.system = system;
            Text = system.SysName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label { Text = "Name", Location = new Point(12, 16), AutoSize = true });
            Controls.Add(new Label { Text = "Group", Location = new Point(12, 44), AutoSize = true });
            tbName.Text = system.SysName;
            cbGroup.Items.AddRange(groups.ToArray());
            cbGroup.SelectedItem = system.SysGroup;
            // With system groups hidden the box is disabled, so its selection stays the current
            // group and Ok_Click leaves the group unchanged.
            cbGroup.Enabled = Globals.ShowSysGroups;
            Controls.Add(tbName);
            Controls.Add(cbGroup);
            int y = 76;
            foreach (ILabInstrument instrument in system.SysInstruments)
            {
                Label label = new Label { Text = instrument.InstrName + " (" + instrument.InstrType + ")", Location = new Point(12, y + 4), Width = 182 };
                // The label has a fixed width, and its height is measured for that width, so a
                // long name and type wrap onto more lines instead of being cut off.
                label.Height = label.GetPreferredSize(new Size(label.Width, 0)).Height;
                Controls.Add(label);
                // An address is editable only when the system status compares at or above
                // Status.Offline in the enum order.
                TextBox address = new TextBox { Location = new Point(200, y), Width = 150, Text = instrument.InstrAddress, Enabled = system.SysStatus >= Status.Offline };
                addresses[instrument] = address;
                Controls.Add(address);
                // A row is at least 28 pixels high, or the label height plus 8 when that is more.
                // Example: a 39-pixel label gives a 47-pixel row.
                y += Math.Max(28, label.Height + 8);
            }
            Button ok = new Button { Text = "OK", Location = new Point(194, y + 10), Name = "btnOk" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, y + 10) };
            ok.Click += Ok_Click;
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(364, y + 46);
        }

        /// <summary>
        /// A failed check marks the control at fault through the ErrorProvider and returns with the
        /// dialog still open; error.Clear first removes the marks of an earlier attempt.
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            error.Clear();
            string name = tbName.Text.Trim();
            if (name.Length == 0)
            {
                error.SetError(tbName, Props.Resources.ErrNameEmpty);
                return;
            }
            AppController control = AppController.Instance;
            // The system may keep its own name; any other system with exactly this name
            // (case-sensitive) blocks it.
            if (name != system.SysName && control.Data.GetSystemList().Exists(s => s.SysName == name))
            {
                error.SetError(tbName, Props.Resources.ErrSysNameExists);
                return;
            }
            foreach (KeyValuePair<ILabInstrument, TextBox> address in addresses)
            {
                // Text of blanks alone counts as empty, and because the loop returns on the first
                // empty address, only that box gets marked.
                if (address.Value.Text.Trim().Length == 0)
                {
                    error.SetError(address.Value, Props.Resources.ErrAddressEmpty);
                    return;
                }
            }
            SystemType sys = (SystemType)system;
            sys.SysName = name;
            // A null selection keeps the group, and the comparison skips the write when the group
            // has not changed.
            if (cbGroup.SelectedItem is string group && group != sys.SysGroup)
            {
                sys.SysGroup = group;
            }
            // Addresses are stored trimmed, the same form the check above tested.
            foreach (KeyValuePair<ILabInstrument, TextBox> address in addresses)
            {
                ((InstrumentType)address.Key).InstrAddress = address.Value.Text.Trim();
            }
            control.SaveData();
            control.SelectSystem(name);
            // The screens find the renamed system again by its new name.
            ((ApplicationData)control.Data).RaisePropertyChanged("SelectedSystem");
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
