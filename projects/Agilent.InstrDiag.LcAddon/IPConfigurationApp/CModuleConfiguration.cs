/*
 * Builds a docked panel that shows a module's network settings: a bold title, an optional host
 * name box, IP, subnet mask and gateway boxes, and an optional DIP switch box. Values come in
 * through a constructor or the Set methods and are read back through the string properties or
 * NetworkDetails. Each change reported by a wired box raises TCPIPPropertyChanged with the
 * combined validity of IP, mask and gateway.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// Grouping module configuration information into this container
    /// </summary>
    public partial class CModuleConfiguration : UserControl
    {
        /// <summary>
        /// Raised after any wired box reports a change; its arguments say whether IP, mask and
        /// gateway are all valid at that moment, not only the box that changed.
        /// </summary>
        public event EventHandlerInputValid TCPIPPropertyChanged;

        private bool ReadOnly { get; set; }

        private bool ShowDipSwitches { get; }
        private bool ShowHostname { get; }
        private string Title { get; }

        private CIPAddressBox CHN { get; set; }
        private CIPAddressBox CIP { get; set; }
        private CIPAddressBox CSM { get; set; }
        private CIPAddressBox CGW { get; set; }
        private CIPAddressBox DipSwitches { get; set; }

        public string Hostname => CHN.Value;
        public string IP => CIP.Value;
        public string SM => CSM.Value;
        public string GW => CGW.Value;
        /// <summary>
        /// Builds a new snapshot on every read, so later edits in the boxes do not change an object
        /// already taken.
        /// </summary>
        public NetworkAddressDetails NetworkDetails => new NetworkAddressDetails() { HostName = Hostname, IP = IP, SM = SM, GW = GW };

        /// <summary>
        /// Sets the title and flags before CreateControls runs, because CreateControls reads Title,
        /// ReadOnly, ShowHostname and ShowDipSwitches.
        /// </summary>
        private CModuleConfiguration(string title, bool readOnly, bool showDipSwitches, bool showHostName)
        {
            InitializeComponent();

            Title = title;
            ReadOnly = readOnly;
            Dock = DockStyle.Fill;
            ShowDipSwitches = showDipSwitches;
            ShowHostname = showHostName;
            // Margin is a struct, so it is copied, changed and written back; assigning Margin.Left
            // directly would not compile.
            var p = Margin;
            p.Left = 30;
            Margin = p;

            CreateControls();
        }

        /// <summary>
        /// Copies the current values of another instance; the copy always hides DIP switches.
        /// </summary>
        public CModuleConfiguration(string title, bool readOnly, CModuleConfiguration source, bool showHostName)
            : this(title, readOnly, source.NetworkDetails, false, showHostName)
        { }

        public CModuleConfiguration(string title, bool readOnly, NetworkAddressDetails networkDetails, bool showDipSwitches, bool showHostName)
            : this(title, readOnly, showDipSwitches, showHostName)
        {
            // The host name is dropped when ShowHostname is false, since SetHostName checks that
            // flag.
            SetHostName(networkDetails.HostName);
            SetIP(networkDetails.IP);
            SetSM(networkDetails.SM);
            SetGW(networkDetails.GW);
        }

        /// <summary>
        /// Initialize user controls
        /// </summary>
        private void CreateControls()
        {
            TableLayoutPanel pTable = new TableLayoutPanel();
            Controls.Add(pTable);
            pTable.Dock = DockStyle.Fill;

            Label lblTitle = new Label()
            {
                Text = Title,
                Dock = DockStyle.Fill,
                Font = new Font(Font, FontStyle.Bold)
            };

            // The host name box is always created, so Hostname can be read even when hidden, but
            // it is only added and wired when ShowHostname is set.
            CHN = new CIPAddressBox(IPConfigStrings.ModuleHostName);
            CIP = new CIPAddressBox(IPConfigStrings.ModuleIP, CIPAddressBox.ValidationType.IP, IPConfigStrings.ModuleIPInvalid, ReadOnly);
            CSM = new CIPAddressBox(IPConfigStrings.ModuleSM, CIPAddressBox.ValidationType.SM, IPConfigStrings.ModuleSMInvalid, ReadOnly);
            CGW = new CIPAddressBox(IPConfigStrings.ModuleGW, CIPAddressBox.ValidationType.IP, IPConfigStrings.ModuleGWInvalid, ReadOnly);

            // Controls are added in display order: title, host name, IP, mask, gateway, then DIP
            // switches.
            pTable.Controls.Add(lblTitle);
            if (ShowHostname)
            {
                pTable.Controls.Add(CHN);
                CHN.AdressChanged += AdressChanged;
            }
            pTable.Controls.Add(CIP);
            pTable.Controls.Add(CSM);
            pTable.Controls.Add(CGW);

            if (ShowDipSwitches)
            {
                // DipSwitches stays null when ShowDipSwitches is false, which is why SetDipSetting
                // checks the flag first.
                DipSwitches = new CIPAddressBox(IPConfigStrings.ModuleDipSwitches);
                DipSwitches.Value = IPConfigStrings.Loading;
                pTable.Controls.Add(DipSwitches);
            }

            CIP.AdressChanged += AdressChanged;
            CSM.AdressChanged += AdressChanged;
            CGW.AdressChanged += AdressChanged;
        }

        private void AdressChanged(object sender, ValidEventArgs e)
        {
            // The host name is left out, so an invalid host name never marks the configuration
            // invalid.
            var valid = CIP.IsValid && CSM.IsValid && CGW.IsValid;
            TCPIPPropertyChanged?.Invoke(this, new ValidEventArgs(valid));
        }

        public void SetHostName(string hostname)
        {
            if (ShowHostname)
            {
                CHN.Value = hostname;
            }
        }

        public void SetIP(string ip)
        {
            CIP.Value = ip;
        }

        public void SetSM(string sm)
        {
            CSM.Value = sm;
        }

        public void SetGW(string gw)
        {
            CGW.Value = gw;
        }

        public void SetDipSetting(string dipSetting)
        {
            if (ShowDipSwitches)
            {
                DipSwitches.Value = dipSetting;
            }
        }

        public void OverwriteReadOnly(bool readOnly)
        {
            ReadOnly = readOnly;
            // Only the three address boxes follow the new flag; the host name and DIP switch boxes
            // keep their state.
            CIP.ReadOnly = CSM.ReadOnly = CGW.ReadOnly = ReadOnly;
        }
    }
}
