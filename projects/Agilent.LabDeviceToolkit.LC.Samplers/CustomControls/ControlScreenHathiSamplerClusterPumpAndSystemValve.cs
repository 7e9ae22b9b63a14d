/*
 * Lets the user view and change which pumps a sampler is clustered with, and which auto scale
 * valve it uses. Setting Instrument or Item resolves the sampler and calls PerformQuerySetpoint.
 * That method rebuilds the grid with one link combo box per matching pump, then the valve combo
 * box and the Send button. Send pushes the pump links first and the valve second, then queries
 * again so the grid shows what the device now reports.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers.CustomControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.HathiSampler;
    using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;

    /// <summary>
    /// The pumps and the system valve a sampler of the 7158/7159/7169 family is clustered with:
    /// for each pump that can serve it, whether it feeds the analytical or the preparative path (or
    /// both), and the auto scale valve that switches between them. Shows the sampler's clustering
    /// and sets it up anew on Send.
    /// </summary>
    public class ControlScreenHathiSamplerClusterPumpAndSystemValve : LCCustomControlBase
    {
        /// <summary>
        /// The combo box index equals the index in this array. Index 0 (Unknown) is shown as "-"
        /// and means no link.
        /// </summary>
        private static readonly PumpLinkState[] LinkStates = { PumpLinkState.Unknown, PumpLinkState.Analytical, PumpLinkState.Preparative, PumpLinkState.Both };
        private readonly TableLayoutPanel pumpsPanel;
        private readonly ComboBox valveComboBox;
        private readonly Button sendButton;
        /// <summary>
        /// Keyed by pump ModuleID. A later pump with the same ModuleID replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<string, ComboBox> pumpComboBoxes = new Dictionary<string, ComboBox>();
        private ICL_HathiSampler sampler;

        public ControlScreenHathiSamplerClusterPumpAndSystemValve()
        {
            this.pumpsPanel = new TableLayoutPanel { Name = "pumpsPanel", ColumnCount = 2, AutoSize = true, Location = new Point(8, 20) };
            this.valveComboBox = new ComboBox { Name = "valveComboBox", DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            this.sendButton = new Button { Name = "sendButton", Text = "Send", Enabled = false, UseVisualStyleBackColor = true };
            this.sendButton.Click += this.sendButton_Click;
            // This also fires when PerformQuerySetpoint sets SelectedIndex, which is why that
            // method disables Send again at its end.
            this.valveComboBox.SelectedIndexChanged += (sender, e) => this.sendButton.Enabled = true;
            var groupBox = new GroupBox { Text = "Pumps and system valve", Dock = DockStyle.Fill };
            groupBox.Controls.Add(this.pumpsPanel);
            this.Controls.Add(groupBox);
            this.Size = new Size(380, 150);
            this.PropertyChanged += this.ControlScreenHathiSamplerClusterPumpAndSystemValve_PropertyChanged;
        }

        private void ControlScreenHathiSamplerClusterPumpAndSystemValve_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The refresh needs both the driver and the module, because the sampler is looked up
            // by the module's unique identifier.
            if ((e.PropertyName == "Instrument" || e.PropertyName == "Item") && this._deviceDriver != null && this._module != null)
            {
                this.sampler = new ICL_Instrument(this._deviceDriver).GetModule<ICL_HathiSampler>(this._module.ModuleUniqueIdentifier);
                this.PerformQuerySetpoint();
            }
        }

        /// <summary>Shows the pumps that can serve the sampler with their link, and the system valve.</summary>
        public override void PerformQuerySetpoint()
        {
            // Controls.Clear also takes the shared valve combo box and Send button out of the
            // grid. They are added back below, so with no sampler the panel stays empty.
            this.pumpsPanel.Controls.Clear();
            this.pumpComboBoxes.Clear();
            this.valveComboBox.Items.Clear();
            if (this.sampler == null)
            {
                return;
            }

            int row = 0;
            foreach (ICL_BaseDevice pump in this.sampler.Clustering.GetMatchingPumps().ReturnValue)
            {
                var comboBox = new ComboBox { Name = "pumpComboBox" + row, DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
                comboBox.Items.AddRange(LinkStates.Select(state => (object)(state == PumpLinkState.Unknown ? "-" : state.ToString())).ToArray());
                ICL_ReplyLoad<PumpLinkState> link = this.sampler.Clustering.IsClusteredWithPump(pump);
                // If the reported state is not in LinkStates, IndexOf gives -1 and Max clamps it
                // to 0 ("-"). Preparative, for example, selects index 2.
                comboBox.SelectedIndex = Math.Max(0, Array.IndexOf(LinkStates, link.ReturnValue));
                // The handler is attached after the initial selection, so showing the current link
                // does not enable Send.
                comboBox.SelectedIndexChanged += (sender, e) => this.sendButton.Enabled = true;
                this.pumpsPanel.Controls.Add(new Label { Text = pump.ModuleID, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
                this.pumpsPanel.Controls.Add(comboBox, 1, row++);
                this.pumpComboBoxes[pump.ModuleID] = comboBox;
            }

            AutoScaleValveData valves = this.sampler.Clustering.IsClusteredWithAutoScaleValve().ReturnValue;
            this.valveComboBox.Items.Add("-");
            this.valveComboBox.Items.AddRange(valves.AvailableValves.Cast<object>().ToArray());
            // If the configured valve is not among the available ones, IndexOf gives -1 and the
            // selection falls back to "-".
            this.valveComboBox.SelectedIndex = Math.Max(0, this.valveComboBox.Items.IndexOf(valves.ConfiguredValve));
            this.pumpsPanel.Controls.Add(new Label { Text = "System valve", AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            this.pumpsPanel.Controls.Add(this.valveComboBox, 1, row++);
            this.pumpsPanel.Controls.Add(this.sendButton, 1, row);
            // Send is disabled again here because setting the valve selection above enabled it
            // through the handler from the constructor.
            this.sendButton.Enabled = false;
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            if (this.sampler == null)
            {
                return;
            }

            // Pumps left on "-" are left out. For example, combo boxes at Analytical (1) and "-"
            // (0) produce one entry, mapped to LinkStates[1].
            var pumps = this.pumpComboBoxes.Where(pump => pump.Value.SelectedIndex > 0).ToDictionary(pump => pump.Key, pump => LinkStates[pump.Value.SelectedIndex]);
            // The name is set before each command whose reply is raised next.
            this.InstructionUserFriendlyName = "Pumps";
            ICL_Reply reply = this.sampler.Clustering.SetupPumps(pumps);
            this.RaiseCommandSent(reply.LCReply);
            // The valve is set only when the pump setup reply converts to true.
            if (reply)
            {
                this.InstructionUserFriendlyName = "System valve";
                // Index 0 ("-") tears the valve down. Any other index sets up the valve with the
                // selected name.
                reply = this.valveComboBox.SelectedIndex > 0
                    ? this.sampler.Clustering.SetupAutoScaleValve((string)this.valveComboBox.SelectedItem)
                    : this.sampler.Clustering.TearDownAutoScaleValve();
                this.RaiseCommandSent(reply.LCReply);
            }

            // This runs whether or not the commands succeeded, so the grid is rebuilt from the
            // device's state and Send is disabled again.
            this.PerformQuerySetpoint();
        }
    }
}
