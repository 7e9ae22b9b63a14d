using System;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Pumps.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2.Tools;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// The solvent tool's screen: for each channel of the binary pump the solvent it is set to
    /// (the name of its compressibility table) and a list of solvents to choose from, filled from
    /// solvent calibration files (written by the solvent calibration); Apply sends the chosen
    /// solvent's compressibility table and thermal expansion to the channel.
    /// </summary>
    internal class SolventToolUI : UserControl
    {
        private static readonly string[] Channels = { "A", "B" };

        private readonly SolventTool mTool;
        private readonly Label[] mCurrent = new Label[2];
        private readonly ComboBox[] mSolvents = new ComboBox[2];
        private readonly Label mMessage = new Label { AutoSize = true };

        public SolventToolUI(SolventTool tool)
        {
            mTool = tool;
            Dock = DockStyle.Fill;
        }

        /// <summary>Builds the screen and shows the solvents the channels are set to.</summary>
        public void Initialize()
        {
            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 4, Dock = DockStyle.Top, AutoSize = true };
            for (int i = 0; i < Channels.Length; i++)
            {
                int channel = i;
                mCurrent[i] = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
                mSolvents[i] = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
                Button load = new Button { Text = "...", Width = 30 };
                Button apply = new Button { Text = "Apply", AutoSize = true };
                load.Click += (s, e) => LoadCalibrationFile(channel);
                apply.Click += (s, e) => Apply(channel);
                table.Controls.Add(mCurrent[i]);
                table.Controls.Add(mSolvents[i]);
                table.Controls.Add(load);
                table.Controls.Add(apply);
            }
            table.Controls.Add(mMessage);
            table.SetColumnSpan(mMessage, 4);
            Controls.Add(table);
            ShowCurrentSolvents();
        }

        /// <summary>Adds the solvent of a calibration file to the channel's list and selects it.</summary>
        public bool AddCalibrationFile(int channel, string fileName)
        {
            try
            {
                SolventCompressibility solvent = SolventCompressibility.DeserializeFromFile(fileName);
                if (solvent == null || solvent.CompressTable == null || solvent.CompressTable.CompressValue == null
                    || solvent.CompressTable.CompressValue.Length < 7 || solvent.ThermalExpansion == null)
                    throw new FormatException();
                CustomSolventEntry entry = new CustomSolventEntry(solvent);
                mSolvents[channel].Items.Add(entry);
                mSolvents[channel].SelectedItem = entry;
                mMessage.Text = "";
                return true;
            }
            catch (Exception)
            {
                mMessage.Text = SolventToolRes.MessageInvalidCalibrationFile;
                return false;
            }
        }

        /// <summary>Sends the selected solvent to the channel; false (with the reason shown) when it fails.</summary>
        public bool Apply(int channel)
        {
            CustomSolventEntry entry = mSolvents[channel].SelectedItem as CustomSolventEntry;
            if (entry == null)
            {
                mMessage.Text = SolventToolRes.MessageNoSolventSelected;
                return false;
            }
            SolventCompressibility solvent = entry.Compressibility;
            int[] table = solvent.CompressTable.CompressValue;
            string c = Channels[channel];
            string command = string.Format(CultureInfo.InvariantCulture,
                "CT{0}1 {1},{2},{3};CT{0}2 {4},{5},{6};CT{0}3 {7};CTH{0} {8},{9},{10};CT{0}N \"{11}\"",
                c, table[0], table[1], table[2], table[3], table[4], table[5], table[6],
                solvent.ThermalExpansion.FRO, solvent.ThermalExpansion.FDEL, solvent.ThermalExpansion.FDR,
                (solvent.SolventName ?? "").Replace("\"", ""));
            LCReplyData reply = mTool.Instrument.SendCommand(mTool.ModuleUnderTest, command);
            if (reply == null || !reply.IsAcceptedCommand)
            {
                mMessage.Text = SolventToolRes.MessageSetSolventFailed + " " + SolventToolRes.ErrorReply + " " + (reply == null ? "" : reply.CodeDescriptionLocalized);
                return false;
            }
            mMessage.Text = "";
            ShowCurrentSolvents();
            return true;
        }

        /// <summary>The solvent (table name) the channel is set to, as the pump reports it.</summary>
        public string CurrentSolvent(int channel)
        {
            return mCurrent[channel].Text;
        }

        private void ShowCurrentSolvents()
        {
            for (int i = 0; i < Channels.Length; i++)
            {
                LCReplyData reply = mTool.Instrument.SendCommand(mTool.ModuleUnderTest, "CT" + Channels[i] + "N?");
                mCurrent[i].Text = reply != null && reply.IsAcceptedCommand ? reply.Reply.Trim().Trim('"') : "";
            }
        }

        private void LoadCalibrationFile(int channel)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Solvent calibration (*.xml)|*.xml" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    AddCalibrationFile(channel, dialog.FileName);
            }
        }
    }
}
