/*
 * Init fills the combo box with one entry per module of each LC-controlled instrument whose status
 * ranks below Offline. Choosing an entry, or calling the public SelectModule, disconnects the
 * previous controller and gets a new one from ControllerFactory; if that controller is valid, the
 * module's settings are read into a new CDetails control in the panel. CDetails reports each edit
 * through SettingsModifiedChanged, and Save is enabled only while the edits are valid and differ
 * in IP, subnet mask or gateway. Save writes through the same controller and, on success, reads
 * the settings back. The controller field is shared state: ShowSettings and Save rely on a
 * controller that SelectModule set, and Release disconnects it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.LcAddon.Properties;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// The IP configuration app: pick a module of a connected LC system, see its network settings
    /// (stored and active) and change IP address, subnet mask and gateway. The module's way of
    /// configuration is chosen by ControllerFactory; Save is possible only while the changed
    /// settings are valid.
    /// </summary>
    public class IPConfiguration : UserControl, IAppScreen
    {
        /// <summary>
        /// One combo box entry pairs an instrument with one of its modules; the ComboBox shows
        /// ToString, in the form "instrument: name type (serial)".
        /// </summary>
        private class ModuleChoice
        {
            public ILabInstrument Instrument;
            public ILabDevice Device;

            public override string ToString()
            {
                return string.Format("{0}: {1} {2} ({3})", Instrument.InstrName, Device.Name, Device.Type, Device.Serial);
            }
        }

        private readonly ComboBox moduleComboBox;
        private readonly Panel detailsPanel;
        private readonly Label messageLabel;
        private readonly Button saveButton;
        /// <summary>
        /// Null until a module is chosen and after Release; each new choice disconnects the old
        /// controller before replacing it.
        /// </summary>
        private INetworkSettingsController controller;
        /// <summary>
        /// Replaced with a new instance each time settings are shown, not updated in place.
        /// </summary>
        private CDetails details;

        public event EventHandler<AppCallEventArgs> CallbackEvent;

        public IPConfiguration()
        {
            Label selectLabel = new Label { Text = IPConfigStrings.NavigationSelectModuleAndChange, Location = new Point(10, 12), AutoSize = true };
            moduleComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(130, 8), Width = 420 };
            saveButton = new Button { Text = IPConfigStrings.NavigationSave, Location = new Point(560, 7), Enabled = false };
            messageLabel = new Label { Location = new Point(10, 40), Size = new Size(640, 40) };
            detailsPanel = new Panel { Location = new Point(10, 85), Size = new Size(640, 400) };
            // SelectedItem is null when nothing is selected; SelectModule then only releases the
            // controller.
            moduleComboBox.SelectedIndexChanged += (sender, e) => SelectModule(moduleComboBox.SelectedItem as ModuleChoice);
            saveButton.Click += (sender, e) => Save();
            Controls.AddRange(new Control[] { selectLabel, moduleComboBox, saveButton, messageLabel, detailsPanel });
            Size = new Size(670, 500);
        }

        public string AppName
        {
            get { return IPConfigStrings.AppName; }
        }

        public string Description
        {
            get { return IPConfigStrings.AppDescription; }
        }

        public Image Icon
        {
            get { return LcResources.InstrumentControl_32; }
        }

        public int Priority
        {
            get { return 6100; }
        }

        public string HelpName
        {
            get { return "LabAdvisorApps"; }
        }

        public string HelpID
        {
            get { return "Apps_IPConfiguration_Descr.htm"; }
        }

        public string DataStoragePath { get; set; }

        public ProductLevel ValidForLevel
        {
            get { return ProductLevel.Lite; }
        }

        public List<int> ValidForProductNumbers
        {
            get { return null; }
        }

        public bool ShowBuyHint
        {
            get { return false; }
        }

        /// <summary>
        /// The text shown above the settings (why a module cannot be configured, the result of
        /// Save).
        /// </summary>
        public string Message
        {
            get { return messageLabel.Text; }
        }

        public bool CheckPrerequisites(List<IAddonInstrument> availableAddons)
        {
            // The app is offered only when some add-on's name begins with "IxteVex", as the LC
            // add-on "IxteVex/CE" does.
            return availableAddons.Exists(addon => addon.AddonName.StartsWith("IxteVex"));
        }

        /// <summary>
        /// Lists the modules of the connected LC instruments.
        /// </summary>
        public void Init()
        {
            messageLabel.Text = IPConfigStrings.AppInitializing;
            moduleComboBox.Items.Clear();
            foreach (ILabInstrument instrument in AppController.Instance.Data.GetInstrList())
            {
                // Only instruments driven by an LcController with a status below Offline are
                // listed, and each of their devices becomes its own entry, so an instrument with
                // three modules gives three entries.
                if (instrument.Control is LcController && instrument.InstrStatus < Status.Offline)
                {
                    foreach (ILabDevice device in instrument.InstrDevList)
                    {
                        moduleComboBox.Items.Add(new ModuleChoice { Instrument = instrument, Device = device });
                    }
                }
            }
            // The hint replaces the initializing text only when no module was found; otherwise the
            // message is cleared.
            messageLabel.Text = moduleComboBox.Items.Count == 0 ? IPConfigStrings.AppHintSelectModule : string.Empty;
        }

        public void Release()
        {
            ReleaseController();
        }

        /// <summary>
        /// Shows the network settings of a module of an instrument.
        /// </summary>
        public void SelectModule(ILabInstrument instrument, ILabDevice device)
        {
            // Wraps the pair so it takes the same path as a combo box choice; the combo box
            // selection itself is not changed.
            SelectModule(new ModuleChoice { Instrument = instrument, Device = device });
        }

        public bool CanSave
        {
            get { return saveButton.Enabled; }
        }

        /// <summary>
        /// Writes the changed settings to the module; on failure the module gets its former ones.
        /// </summary>
        public bool Save()
        {
            // Calling Save directly follows the same rule as the button: settings must be shown
            // and the button must be enabled, meaning the edits are valid and changed.
            if (controller == null || details == null || !saveButton.Enabled)
            {
                return false;
            }

            string errorMessage;
            // Both the new and the current settings go to the controller; on failure its error
            // message becomes the shown message.
            bool written = controller.WriteSettings(details.ModifiedNetworkSettings, details.CurrentNetworkSettings, out errorMessage);
            messageLabel.Text = written ? IPConfigStrings.AppSuccessfullySaved : errorMessage;
            if (written)
            {
                // Reading the settings back rebuilds the details from the module, so the saved
                // values become the current ones and Save stays disabled until the next edit.
                ShowSettings(controller.ActiveLabDevice);
            }
            return written;
        }

        private void SelectModule(ModuleChoice choice)
        {
            // Runs first, even when choice is null or the new controller turns out invalid.
            ReleaseController();
            if (choice == null)
            {
                return;
            }

            controller = ControllerFactory.GetController(choice.Instrument, choice.Device);
            // An invalid controller stays in the field, so Release later disconnects it; its
            // reason is shown and no settings are read.
            if (!controller.IsValid)
            {
                messageLabel.Text = controller.InvalidReason;
                return;
            }
            ShowSettings(choice.Device);
        }

        private void ShowSettings(ILabDevice device)
        {
            NetworkInfo networkInfo;
            // When the read fails or yields no info, the existing details control and the Save
            // button's state are left as they were.
            if (!controller.ReadSettings(out networkInfo) || networkInfo == null)
            {
                messageLabel.Text = IPConfigStrings.AppErrorReadingNetworkConfig;
                return;
            }

            // The handler is detached before disposal so that the old control can no longer switch
            // Save on.
            if (details != null)
            {
                details.SettingsModifiedChanged -= Details_SettingsModifiedChanged;
                detailsPanel.Controls.Remove(details);
                details.Dispose();
            }
            // The device can be null when it comes from controller.ActiveLabDevice after Save; the
            // name shown is then empty.
            details = new CDetails(device == null ? string.Empty : device.Name, networkInfo, true) { Dock = DockStyle.Fill };
            details.SettingsModifiedChanged += Details_SettingsModifiedChanged;
            detailsPanel.Controls.Add(details);
            // Combines the DIP mode read from the module, as text, with the controller's text for
            // the settings to configure, giving "mode / settings".
            details.SetDipSetting(DipMode.ToText(controller.ReadDipInitMode()) + " / " + controller.DipSettingsToConfigure);
            // Freshly read settings equal the current ones, so there is nothing to save yet.
            saveButton.Enabled = false;
            // Info replaces the message only when it is non-empty; otherwise an earlier message,
            // such as the success text from Save, stays.
            if (!string.IsNullOrEmpty(networkInfo.Info))
            {
                messageLabel.Text = networkInfo.Info;
            }
        }

        private void Details_SettingsModifiedChanged(object sender, ValidEventArgs e)
        {
            // For example, a valid edit that restores the original IP, mask and gateway leaves
            // Save disabled.
            saveButton.Enabled = e.IsValid && !networkSettingsEqual(details.ModifiedNetworkSettings, details.CurrentNetworkSettings);
        }

        private static bool networkSettingsEqual(NetworkAddressDetails a, NetworkAddressDetails b)
        {
            // Only these three fields decide whether anything changed.
            return a.IP == b.IP && a.SM == b.SM && a.GW == b.GW;
        }

        private void ReleaseController()
        {
            if (controller != null)
            {
                controller.Disconnect();
                controller = null;
            }
        }
    }
}
