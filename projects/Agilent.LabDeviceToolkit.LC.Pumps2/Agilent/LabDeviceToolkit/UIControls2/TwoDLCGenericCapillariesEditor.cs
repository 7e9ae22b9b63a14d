/*
 * Edits three capillaries of a 2D-LC set-up, each held in a CapillaryRow that owns a group box
 * with diameter and length inputs and a volume label. SetInstrument has each row read its ODF
 * object through OdfHelpers by its DB volume and name key, clamps the stored values into the
 * inputs, and then recomputes IsActive and IsValid. Input edits flow from each row's ValueChanged
 * handlers back to the editor's CheckValid, which raises PropertyChanged only when IsValid flips.
 * WriteCapillaryDataToOdf turns each row into a TwoDLCCapillary and stores it, in the order sample
 * loop, transfer, ASM, stopping at the first refused reply.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;

namespace Agilent.LabDeviceToolkit.UIControls2
{
    /// <summary>
    /// Editor for the three capillaries of a 2D-LC sampler set-up (sample loop, transfer capillary,
    /// ASM capillary), which the module keeps as ODF objects under a name key each: the inner
    /// diameter and the length (mm) of each; the volume (uL) follows from them. Reads them from the
    /// module when the instrument is set and writes them back with their user string.
    /// </summary>
    public class TwoDLCGenericCapillariesEditor : UserControl, INotifyPropertyChanged
    {
        private readonly CapillaryRow sampleLoop;
        private readonly CapillaryRow transferCapillary;
        private readonly CapillaryRow asmCapillary;
        /// <summary>
        /// Kept from SetInstrument for WriteCapillaryDataToOdf; both stay null until SetInstrument
        /// runs.
        /// </summary>
        private IxteVexDevDrv deviceDriver;
        private LC1100Module module;
        private bool isValid;
        private bool isActive;

        public TwoDLCGenericCapillariesEditor()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3 };
            sampleLoop = new CapillaryRow(this, "Sample loop");
            transferCapillary = new CapillaryRow(this, "Transfer capillary");
            asmCapillary = new CapillaryRow(this, "ASM capillary");
            // The table's row order matches the order in which the rows are read and written.
            table.Controls.Add(sampleLoop.Box, 0, 0);
            table.Controls.Add(transferCapillary.Box, 0, 1);
            table.Controls.Add(asmCapillary.Box, 0, 2);
            Controls.Add(table);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setting a name key does not re-read the module; the new key takes effect at the next
        /// SetInstrument or write.
        /// </summary>
        public string OdfNameKeySampleLoop { get { return sampleLoop.NameKey; } set { sampleLoop.NameKey = value; } }
        public string OdfNameKeyTransferCapillary { get { return transferCapillary.NameKey; } set { transferCapillary.NameKey = value; } }
        public string OdfNameKeyAsmCapillary { get { return asmCapillary.NameKey; } set { asmCapillary.NameKey = value; } }

        /// <summary>
        /// Each row's DB volume defaults to "user" and is passed both when reading and when writing
        /// that row.
        /// </summary>
        public string OdfDBVolumeSampleLoop { get { return sampleLoop.DBVolume; } set { sampleLoop.DBVolume = value; } }
        public string OdfDBVolumeTransferCapillary { get { return transferCapillary.DBVolume; } set { transferCapillary.DBVolume = value; } }
        public string OdfDBVolumeAsmCapillary { get { return asmCapillary.DBVolume; } set { asmCapillary.DBVolume = value; } }

        /// <summary>The user string written with a capillary: {0} diameter, {1} length, {2} volume.</summary>
        public string OdfUserStringTemplateSampleLoop { get { return sampleLoop.UserStringTemplate; } set { sampleLoop.UserStringTemplate = value; } }
        public string OdfUserStringTemplateTransferCapillary { get { return transferCapillary.UserStringTemplate; } set { transferCapillary.UserStringTemplate = value; } }
        public string OdfUserStringTemplateAsmCapillary { get { return asmCapillary.UserStringTemplate; } set { asmCapillary.UserStringTemplate = value; } }

        /// <summary>The title of a capillary's box: {0} its name, {1} its user string.</summary>
        public string TitleTemplateSampleLoop { get { return sampleLoop.TitleTemplate; } set { sampleLoop.TitleTemplate = value; sampleLoop.ShowTitle(); } }
        public string TitleTemplateTransferCapillary { get { return transferCapillary.TitleTemplate; } set { transferCapillary.TitleTemplate = value; transferCapillary.ShowTitle(); } }
        public string TitleTemplateAsmCapillary { get { return asmCapillary.TitleTemplate; } set { asmCapillary.TitleTemplate = value; asmCapillary.ShowTitle(); } }

        /// <summary>Every capillary has a diameter and a length above zero.</summary>
        [Browsable(false)]
        public bool IsValid
        {
            get { return isValid; }
            // PropertyChanged is raised only on a real change; the field starts false, so the
            // first all-valid check notifies.
            private set { if (value != isValid) { isValid = value; OnPropertyChanged(nameof(IsValid)); } }
        }

        /// <summary>The editor is bound to a module.</summary>
        [Browsable(false)]
        public bool IsActive
        {
            get { return isActive; }
            private set { if (value != isActive) { isActive = value; OnPropertyChanged(nameof(IsActive)); } }
        }

        /// <summary>Binds the editor to the module and shows its capillaries (a capillary the module does not hold starts empty).</summary>
        public void SetInstrument(IxteVexDevDrv driver, LC1100Module lcModule)
        {
            deviceDriver = driver;
            module = lcModule;
            // The rows are read before IsActive is set, so listeners of IsActive already see the
            // new values in the inputs.
            foreach (CapillaryRow row in new[] { sampleLoop, transferCapillary, asmCapillary })
                row.Read(driver, lcModule);
            IsActive = driver != null && lcModule != null;
            // Needed because setting an input to its current value raises no ValueChanged, so the
            // rows' handlers may not have rechecked validity.
            CheckValid();
        }

        /// <summary>Writes the three capillaries to the module; the reply of the first refused command, else the last.</summary>
        public LCReplyData WriteCapillaryDataToOdf()
        {
            // Replaced on each pass. Rows after a refused one are left unwritten, and only
            // accepted rows get their title refreshed from the new user string.
            LCReplyData reply = new LCReplyData();
            foreach (CapillaryRow row in new[] { sampleLoop, transferCapillary, asmCapillary })
            {
                reply = OdfHelpers.AddOdfObjectData(deviceDriver, module, row.DBVolume, row.ToCapillary().ToOdfJson());
                if (!reply.IsAcceptedCommand)
                    break;
                row.ShowTitle();
            }
            return reply;
        }

        private void CheckValid()
        {
            IsValid = sampleLoop.IsValid && transferCapillary.IsValid && asmCapillary.IsValid;
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>One capillary: its box with the diameter and length inputs and the volume.</summary>
        private sealed class CapillaryRow
        {
            private readonly TwoDLCGenericCapillariesEditor editor;
            private readonly string name;
            /// <summary>
            /// Diameter runs from 0 to 10 mm in 0.005 steps with three decimals; length is a whole
            /// number of mm up to 100000. Read values outside these ranges are clamped.
            /// </summary>
            private readonly NumericUpDown diameter = new NumericUpDown { DecimalPlaces = 3, Maximum = 10, Increment = 0.005M, Width = 70 };
            private readonly NumericUpDown length = new NumericUpDown { DecimalPlaces = 0, Maximum = 100000, Width = 70 };
            private readonly Label volume = new Label { AutoSize = true };
            /// <summary>
            /// Replaced by each Read, so fields of the stored object that the row does not edit
            /// carry over into ToCapillary.
            /// </summary>
            private TwoDLCCapillary capillary = new TwoDLCCapillary();

            public CapillaryRow(TwoDLCGenericCapillariesEditor editor, string name)
            {
                this.editor = editor;
                this.name = name;
                NameKey = string.Empty;
                DBVolume = "user";
                UserStringTemplate = "{0}x{1} ({2} uL)";
                TitleTemplate = "{0}: {1}";
                Box = new GroupBox { Dock = DockStyle.Fill, Text = name };
                var row = new FlowLayoutPanel { Dock = DockStyle.Fill };
                row.Controls.Add(new Label { Text = "Diameter (mm)", AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
                row.Controls.Add(diameter);
                row.Controls.Add(new Label { Text = "Length (mm)", AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
                row.Controls.Add(length);
                row.Controls.Add(volume);
                Box.Controls.Add(row);
                // Each edit refreshes the volume label and makes the editor recheck IsValid across
                // all three rows.
                diameter.ValueChanged += (s, e) => Changed();
                length.ValueChanged += (s, e) => Changed();
            }

            public GroupBox Box { get; }
            public string NameKey { get; set; }
            public string DBVolume { get; set; }
            public string UserStringTemplate { get; set; }
            public string TitleTemplate { get; set; }
            public bool IsValid { get { return diameter.Value > 0 && length.Value > 0; } }

            private double Volume { get { return TwoDLCCapillary.CalculateVolume((double)diameter.Value, (double)length.Value); } }

            public void Read(IxteVexDevDrv driver, LC1100Module module)
            {
                string json = OdfHelpers.GetOdfObjectByNameKey(driver, module, DBVolume, NameKey);
                // When no object is stored (null or empty JSON), a fresh capillary is used and its
                // values fill the inputs.
                capillary = string.IsNullOrEmpty(json) ? new TwoDLCCapillary() : new TwoDLCCapillary(json);
                diameter.Value = Clamp(diameter, capillary.Diameter);
                length.Value = Clamp(length, capillary.Length);
                ShowTitle();
            }

            /// <summary>The capillary with the values entered, under the row's name key.</summary>
            public TwoDLCCapillary ToCapillary()
            {
                capillary.NameKey = NameKey;
                capillary.DBVolume = DBVolume;
                // Defaults are filled in only where the read object left them empty, so values
                // taken from the module are kept.
                if (string.IsNullOrEmpty(capillary.TypeName))
                    capillary.TypeName = "topo_capillary";
                if (string.IsNullOrEmpty(capillary.ObjectID))
                    capillary.ObjectID = "0";
                if (string.IsNullOrEmpty(capillary.TypeFromOdf))
                    capillary.TypeFromOdf = "capillary";
                capillary.Diameter = (double)diameter.Value;
                capillary.Length = (double)length.Value;
                capillary.Volume = Volume;
                // Invariant culture keeps a dot as the decimal separator in the stored string:
                // diameter 0.12, length 350 and volume 3.9584 give "0.12x350 (3.96 uL)" with the
                // default template.
                capillary.UserString = string.Format(CultureInfo.InvariantCulture, UserStringTemplate, capillary.Diameter, capillary.Length, Math.Round(capillary.Volume, 2));
                return capillary;
            }

            public void ShowTitle()
            {
                // Uses the user string from the last Read or ToCapillary, not the current inputs,
                // so input edits reach the title only once a write accepts the row.
                Box.Text = string.Format(CultureInfo.CurrentCulture, TitleTemplate, name, capillary.UserString);
            }

            private void Changed()
            {
                // Shows at most two decimals in the current culture, e.g. a volume of 3.9584 gives
                // "3.96 uL".
                volume.Text = string.Format(CultureInfo.CurrentCulture, "{0:0.##} uL", Volume);
                editor.CheckValid();
            }

            private static decimal Clamp(NumericUpDown input, double value)
            {
                // NaN falls to the input's minimum. Other values are limited to the input's range,
                // e.g. a diameter of 12.5 becomes 10, and a length of -3 becomes 0 with the
                // default minimum of zero.
                if (double.IsNaN(value))
                    return input.Minimum;
                return Math.Max(input.Minimum, Math.Min(input.Maximum, (decimal)value));
            }
        }
    }
}
