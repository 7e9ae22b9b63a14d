/*
 * Lets the user pick a pump head part number from a drop-down list preloaded with two kits.
 * SetSelectedPumpHead selects an entry by part number and can append an unknown one, and
 * GetSelectedPumpHead reads the choice back, or null when nothing is selected.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tools
{
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Form ask user to type the part number of their pumphead. Pumphead part numbers are located in calibration file, we need to set this correctly
    /// to pass the test.
    /// </summary>
    public partial class PrepHeadPartNumberForm : Form
    {
        public PrepHeadPartNumberForm()
        {
            InitializeComponent();

            this.pumpHeadComboBox.Items.Add(new PumpHeadComboboxItem() { PartNumber = "G7161-60023", Description = "Pump Head Kit 50 mL" });
            this.pumpHeadComboBox.Items.Add(new PumpHeadComboboxItem() { PartNumber = "G7161-60021", Description = "Pump Head Kit 200 mL" });

            // OK is enabled only while the selected item has a non-empty part number; before the
            // first selection change it keeps its designer state.
            this.pumpHeadComboBox.SelectedIndexChanged += (a, b) => { this.okButton.Enabled = !string.IsNullOrEmpty(GetSelectedPumpHead()); };
        }

        public string GetSelectedPumpHead()
        {
            return (this.pumpHeadComboBox.SelectedItem as PumpHeadComboboxItem)?.PartNumber;
        }

        public void SetSelectedPumpHead(string partNumber, bool addIfNotExisting)
        {
            // Matching is exact and case-sensitive; the first matching entry wins.
            PumpHeadComboboxItem item = this.pumpHeadComboBox.Items.OfType<PumpHeadComboboxItem>().ToList().Find(x => x.PartNumber == partNumber);

            if (item == null && addIfNotExisting) 
            { item = new PumpHeadComboboxItem() { PartNumber = partNumber, Description = string.Empty }; 
                this.pumpHeadComboBox.Items.Add(item); }
            // A null item here clears the selection.
            this.pumpHeadComboBox.SelectedItem = item;
        }

        private class PumpHeadComboboxItem
        {
            public string PartNumber { get; set; }

            public string Description { get; set; }

            public override string ToString()
            {
                // Shows, for example, "G7161-60023   Pump Head Kit 50 mL"; appended items show
                // only the part number and the spacing.
                return this.PartNumber + "   " + this.Description;
            }
        }
    }
}
