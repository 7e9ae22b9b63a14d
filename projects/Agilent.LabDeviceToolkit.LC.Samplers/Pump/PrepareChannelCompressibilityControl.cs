using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using LdtPump = Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using ComboBoxStyle = System.Windows.Forms.ComboBoxStyle;

namespace Agilent.LabDeviceToolkit.LC.Samplers.Pump
{
    /// <summary>
    /// Controls that enables to select solvent compressibility settings for pumps
    /// </summary>
    public partial class PrepareChannelCompressibilityControl : UserControl, ILdtVisualStyleSupport
    {
        /// <summary>
        /// Starts with A to D and empty lists. The first Init, run from the constructor, therefore
        /// shows four disabled placeholder rows until SetChannels supplies real settings. The
        /// dictionary's order sets the row order.
        /// </summary>
        private Dictionary<PumpChannel, List<ISolventSetting>> PumpAvailableSolventSettings = new Dictionary<PumpChannel, List<ISolventSetting>>() { { PumpChannel.A, new List<ISolventSetting>() }, { PumpChannel.B, new List<ISolventSetting>() }, { PumpChannel.C, new List<ISolventSetting>() }, { PumpChannel.D, new List<ISolventSetting>() } };

        /// <summary>
        /// default constructor
        /// </summary>
        public PrepareChannelCompressibilityControl()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Enables to clear and re-init control area for channels
        /// </summary>
        public void Init()
        {
            var oldControls = panelChannels.Controls.Cast<Control>().ToArray();
            panelChannels.Controls.Clear();
            foreach (var oldControl in oldControls)
                oldControl.Dispose();
            // Any previous choice is discarded here. Init rebuilds the selection from scratch
            // using the current lists.
            this.SelectedSolventSettings.Clear();

            var tbl = new TableLayoutPanel();
            tbl.Dock = DockStyle.Fill;
            tbl.ColumnCount = 1;
            tbl.RowCount = 4;

            var cnt = 0;
            // The whole control stays enabled only if every channel has at least one setting. A
            // single empty channel disables it.
            Enabled = true;

            foreach (var item in PumpAvailableSolventSettings)
            {
                var cb = new ComboBox();
                cb.Name = string.Format("compress{0}", item.Key);

                var selectedIndex = -1;

                if (item.Value.Count > 0)
                {
                    cb.Items.AddRange(item.Value.ToArray());

                    // Only boxes that have real settings get a Tag and a handler, so the cast in
                    // cbCompress_Selection always finds a PumpChannel.
                    cb.Tag = item.Key;
                    // Preselects the last setting flagged CurrentlyConfigured. If none is flagged,
                    // this gives -1, which falls back to the first item below.
                    selectedIndex = item.Value.FindLastIndex(tmp => tmp.CurrentlyConfigured);
                }
                else
                {
                    cb.Enabled = Enabled = false;
                    cb.Items.Add(Strings.NotYetAvailable);
                }

                cb.DropDownStyle = ComboBoxStyle.DropDownList;
                cb.Dock = DockStyle.Fill;

                // This is set before the handler is attached, so it does not raise
                // cbCompress_Selection. The entry is stored directly on the next line instead.
                cb.SelectedIndex = selectedIndex < 0 ? 0 : selectedIndex;

                if (cb.Enabled)
                {
                    SelectedSolventSettings.Add(item.Key, (item.Value[cb.SelectedIndex]));
                    cb.SelectedIndexChanged += new EventHandler(cbCompress_Selection);
                }

                tbl.Controls.Add(cb, 0, cnt);
                tbl.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));

                cnt++;
            }

            panelChannels.Controls.Add(tbl);

        }

        /// <summary>
        /// Set new channel options according to the given Pump instrument.
        /// </summary>
        /// <param name="pump"><see cref="ICL_Pump"/> instrument</param>
        /// <param name="allowSelectionForPump">true to enable pump selection of compressibility.
        /// If false, pump allowed channels will be configured, but compressibility selection will not be allowed.</param>
        public void SetChannels(ICL_Pump pump, bool allowSelectionForPump = true)
        {
            SetChannels(pump, pump.Channels.Select(i => i.ToString()).ToArray(), allowSelectionForPump);
        }

        /// <summary>
        /// Set new channel options according to the given string array (MUST exist in pump).
        /// </summary>
        /// <param name="pump"><see cref="ICL_Pump"/> instrument</param>
        /// <param name="channels">Selection list</param>
        /// <param name="allowSelectionForPump">true to enable pump selection of compressibility.
        /// If false, pump allowed channels will be configured, but compressibility selection will not be allowed.</param>
        public void SetChannels(ICL_Pump pump, string[] channels, bool allowSelectionForPump = true)
        {
            // This only refills the source lists. Init must be called afterwards to rebuild the
            // rows. Channels are matched to the requested names by enum name text, and any channel
            // not listed is dropped.
            PumpAvailableSolventSettings.Clear();

            // If selection is not allowed, or the pump lacks ISolventCompressibility, every listed
            // channel gets an empty list. Init then shows those channels as unavailable and
            // disables the control.
            if (allowSelectionForPump && pump is LdtPump.ISolventCompressibility)
            {
                var con = (pump as LdtPump.ISolventCompressibility).GetSolventSettings();

                foreach (var item in con)
                {
                    if (channels.Contains(item.Key.ToString()))
                        PumpAvailableSolventSettings.Add(item.Key, item.Value);
                }
            }
            else
            {
                pump.Channels.ForEach(i =>
                 {
                     if (channels.Contains(i.ToString()))
                         PumpAvailableSolventSettings.Add(i, new List<ISolventSetting>());
                 });
            }
        }

        private void cbCompress_Selection(object sender, EventArgs e)
        {
            var cb = (ComboBox)sender;
            // Ignores the placeholder string shown for channels that have no settings.
            if (cb.SelectedItem == null || !(cb.SelectedItem is ISolventSetting))
                return;

            SelectedSolventSettings[(PumpChannel)cb.Tag] = (cb.SelectedItem as ISolventSetting);
        }

        /// <summary>
        /// Gets/Sets the properties of selected compressibilities. Call this method if configuration file to be read.
        /// </summary>
        public Dictionary<PumpChannel, ISolventSetting> SelectedSolventSettings
        {
            get; set;
        } = new Dictionary<PumpChannel, ISolventSetting>();

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
        }
    }

}
