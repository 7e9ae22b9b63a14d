/*
 * Shows one solvent-compressibility combo per pump channel and keeps the chosen ISolventSetting
 * per channel in SelectedSolventSettings. SetChannels refills PumpAvailableSolventSettings from a
 * pump, and Init rebuilds the combos from it. The constructor runs Init on four empty placeholder
 * channels, so SetChannels must be followed by another Init to take effect. A channel without
 * settings shows a "not available" entry and disables the whole control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using ComboBoxStyle = System.Windows.Forms.ComboBoxStyle;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public partial class PrepareChannelCompressibilityControl : UserControl, ILdtVisualStyleSupport
    {

        /// <summary>
        /// Starts with empty lists for A to D, so until SetChannels and Init run, every combo is a
        /// disabled placeholder.
        /// </summary>
        private Dictionary<PumpChannel, List<ISolventSetting>> PumpAvailableSolventSettings = new Dictionary<PumpChannel, List<ISolventSetting>>
        {
            {PumpChannel.A, new List<ISolventSetting>() },
            {PumpChannel.B, new List<ISolventSetting>() },
            {PumpChannel.C, new List<ISolventSetting>() },
            {PumpChannel.D, new List<ISolventSetting>() }
        };
        /// <summary>
        /// Cleared by Init, refilled with the preselected settings of enabled channels only, and
        /// kept current by the selection handler.
        /// </summary>
        public Dictionary<PumpChannel, ISolventSetting> SelectedSolventSettings { get; set; } = new Dictionary<PumpChannel, ISolventSetting>();

        public PrepareChannelCompressibilityControl()
        {
            InitializeComponent();

            this.Init();
        }

        #region Methods

        public void Init()
        {

            var oldControls = this.panelChannels.Controls.Cast<Control>().ToList();
            this.panelChannels.Controls.Clear();
            // Old controls are removed from the panel before they are disposed.
            oldControls.ForEach(c => c.Dispose());
            this.SelectedSolventSettings.Clear();

            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 1;
            table.RowCount = 4;

            int row = 0;

            this.Enabled = true;

            foreach (var kvp in PumpAvailableSolventSettings)
            {
                var cb4 = new ComboBox();
                cb4.Name = string.Format("compress{0}", kvp.Key);
                int index = -1;
                if (kvp.Value.Count > 0)
                {
                    cb4.Items.AddRange(kvp.Value.ToArray());
                    cb4.Tag = kvp.Key;

                    // Picks the last setting flagged CurrentlyConfigured; with none flagged, the
                    // fallback below selects index 0.
                    index = kvp.Value.FindLastIndex(
                        tmp => tmp.CurrentlyConfigured);

                }
                else
                {
                    // A single channel without settings disables the whole control, not just its
                    // own combo.
                    this.Enabled = cb4.Enabled = false;
                    cb4.Items.Add(Strings.NotYetAvailable);
                }
                cb4.DropDownStyle = ComboBoxStyle.DropDownList;
                cb4.Dock = DockStyle.Fill;

                if (index < 0) {
                    index = 0;
                }
                cb4.SelectedIndex = index;

                // Only channels with real settings get an entry and a handler; placeholder combos
                // record nothing.
                if (cb4.Enabled)
                {
                    SelectedSolventSettings.Add(kvp.Key, kvp.Value[index]);
                    cb4.SelectedIndexChanged += this.cbCompress_Selection;
                }
                table.Controls.Add(cb4, 0, row);
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));
                row++;
            }
            panelChannels.Controls.Add(table);
        }

        public void SetChannels(ICL_Pump pump, bool allowSelectionForPump = true)
        {
            this.SetChannels(pump, pump.Channels.Select(i => i.ToString()).ToArray(), allowSelectionForPump);
        }

        /// <summary>
        /// Keeps only channels whose names appear in channels. With allowSelectionForPump and an
        /// ISolventCompressibility pump they get the pump's settings; otherwise each matching pump
        /// channel gets an empty list, which Init shows as disabled.
        /// </summary>
        public void SetChannels(ICL_Pump pump, string[] channels, bool allowSelectionForPump = true)
        {
            this.PumpAvailableSolventSettings.Clear();

            if (allowSelectionForPump && pump is ISolventCompressibility solventCompressibility)
            {
                var availableSolventSettings = solventCompressibility.GetSolventSettings();
                foreach (var kvp in availableSolventSettings)
                {
                    if (channels.Contains(kvp.Key.ToString()))
                    {
                        PumpAvailableSolventSettings.Add(kvp.Key, kvp.Value);
                    }
                }
            }
            else
            {
                pump.Channels.ForEach(i => {
                    if (channels.Contains(i.ToString())) {
                        PumpAvailableSolventSettings.Add(i, new List<ISolventSetting>());
                    }
                });
            }
        }

        #endregion Methods


        #region Events
        private void cbCompress_Selection(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedItem == null || !(cb.SelectedItem is ISolventSetting)) return;

            // Tag holds the PumpChannel key set by Init.
            SelectedSolventSettings[(PumpChannel)cb.Tag] = cb.SelectedItem as ISolventSetting;
        }
        #endregion Events
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
        }
    }
}
