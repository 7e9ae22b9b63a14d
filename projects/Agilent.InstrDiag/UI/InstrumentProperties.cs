/*
 * A fixed-size editor row for one instrument. Its type list holds the name of each instrument
 * add-on, and picking a type fills the address box with that add-on's address templates. Name
 * changes and clicks on the remove button are raised as events for the owner, which can also flag
 * the name as wrong.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Props = Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// One instrument of a new system: its name, its type (the instrument add-ons' names) and
    /// its address, with the address patterns of the chosen add-on to pick from, and a button
    /// that removes it from the system.
    /// </summary>
    public class InstrumentProperties : UserControl
    {
        private readonly TextBox tbName = new TextBox { Location = new Point(120, 4), Width = 200, Name = "tbName" };
        private readonly ComboBox cbType = new ComboBox { Location = new Point(120, 32), Width = 200, DropDownStyle = ComboBoxStyle.DropDownList, Name = "cbType" };
        private readonly ComboBox cbAddress = new ComboBox { Location = new Point(120, 60), Width = 200, Name = "cbAddress" };
        private readonly Button btnRemove = new Button { Location = new Point(330, 4), Width = 80, Text = Props.Resources.RemoveInstrument };
        private readonly ErrorProvider error = new ErrorProvider();

        /// <summary>
        /// Raised when the user removes the instrument.
        /// </summary>
        public event EventHandler Remove;

        public event EventHandler NameChanged;

        public InstrumentProperties()
        {
            Size = new Size(420, 90);
            Controls.Add(new Label { Text = "Name", Location = new Point(4, 8), AutoSize = true });
            Controls.Add(new Label { Text = "Type", Location = new Point(4, 36), AutoSize = true });
            Controls.Add(new Label { Text = Resources.Strings.ConnectionAddress, Location = new Point(4, 64), AutoSize = true });
            Controls.AddRange(new Control[] { tbName, cbType, cbAddress, btnRemove });
            foreach (IAddonInstrument addon in LabAddons.InstrumentAddons)
            {
                cbType.Items.Add(addon.AddonName);
            }
            // The handler is attached before the first item is selected, so the initial selection
            // already fills the address templates. With no add-ons nothing is selected,
            // InstrumentType stays empty and so does the address list.
            cbType.SelectedIndexChanged += (s, e) => FillAddresses();
            if (cbType.Items.Count > 0)
            {
                cbType.SelectedIndex = 0;
            }
            // Raised on every change of the text, not only when editing ends.
            tbName.TextChanged += (s, e) => NameChanged?.Invoke(this, EventArgs.Empty);
            btnRemove.Click += (s, e) => Remove?.Invoke(this, EventArgs.Empty);
        }

        public string InstrumentName
        {
            // Leading and trailing spaces are trimmed, so " P1 " reads as "P1". The address is
            // read the same way.
            get { return tbName.Text.Trim(); }
            set { tbName.Text = value; }
        }

        /// <summary>
        /// The chosen instrument add-on; empty when there is none.
        /// </summary>
        public string InstrumentType
        {
            get { return cbType.SelectedItem as string ?? string.Empty; }
        }

        public string InstrumentAddress
        {
            get { return cbAddress.Text.Trim(); }
            set { cbAddress.Text = value; }
        }

        public bool EnabledRemove
        {
            get { return btnRemove.Enabled; }
            set { btnRemove.Enabled = value; }
        }

        public void SetNameError(string message)
        {
            // An empty message clears the mark, as ErrorProvider does.
            error.SetError(tbName, message);
        }

        private void FillAddresses()
        {
            // The address box stays editable, so the templates are suggestions and any other
            // address can be typed.
            cbAddress.Items.Clear();
            // The add-on is found by name, and if two share a name the first one is used.
            IAddonInstrument addon = LabAddons.InstrumentAddons.FirstOrDefault(a => a.AddonName == InstrumentType);
            if (addon != null && addon.InstrumentAddressTemplates != null)
            {
                // Cast<object> turns the templates into the object array AddRange takes.
                cbAddress.Items.AddRange(addon.InstrumentAddressTemplates.Cast<object>().ToArray());
            }
        }
    }
}
