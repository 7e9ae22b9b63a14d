/*
 * Reads and writes a LAN card's IP address, subnet mask and gateway over a telnet client that is
 * already connected. Every read sends "/" and parses the reply into a name-to-value map, and
 * ReadSettings, WriteSettings and ReadDipInitMode all work from that map. WriteSettings sends the
 * three values, reads the map again and compares; on a mismatch it sends the backup values.
 * Disconnect marks the controller invalid even when closing fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Agilent.InstrDiag.Common;
using Agilent.Licop;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp.Controller
{
    /// <summary>
    /// The network settings of a module's LAN card, through the card's telnet dialogue: "/"
    /// lists the settings as "name : value" lines, "name: value" changes one. A change is read
    /// back and the original settings are restored when the card did not take it.
    /// </summary>
    internal class TelnetController : INetworkSettingsController
    {
        /// <summary>
        /// These must match the text the card prints before the first colon, after trimming,
        /// because ReadCardSettings keys the map by it and Write sends "name: value" with it.
        /// </summary>
        private const string KeyHostName = "Host Name";
        private const string KeyIP = "IP Address";
        private const string KeySM = "Subnet Mask";
        private const string KeyGW = "Default Gateway";
        private const string KeyInitMode = "Config Method";

        private readonly TelnetClient telnetClient;
        /// <summary>
        /// DipSettingsToConfigure stays empty until the setter below runs, because the constructor
        /// sets this field, not the property.
        /// </summary>
        private DipMode.DipPlatforms dipPlatform = DipMode.DipPlatforms.Unkown;

        public TelnetController(TelnetClient telnetClient, ILabDevice device)
        {
            this.telnetClient = telnetClient;
            ActiveLabDevice = device;
            IsCap = true;
            IsValid = true;
            DipInitMode = DipModes.Undefined;
            DipSettingsToConfigure = string.Empty;
        }

        public bool IsValid { get; private set; }
        public string InvalidReason { get; private set; }
        public ILabDevice ActiveLabDevice { get; private set; }
        public bool IsCap { get; private set; }
        public DipModes DipInitMode { get; set; }
        public string DipSettingsToConfigure { get; private set; }

        public DipMode.DipPlatforms DipPlatform
        {
            get { return dipPlatform; }
            set
            {
                dipPlatform = value;
                // Setting the platform also picks the user instruction text. An unset or unknown
                // platform gives the "review manual" text.
                DipSettingsToConfigure = DipMode.GetDIPSettingsForStoredIP(value);
            }
        }

        public bool ReadSettings(out NetworkInfo details)
        {
            details = null;
            Dictionary<string, string> settings = ReadCardSettings();
            // A reply with no "IP Address" line counts as a failed read, even if other lines
            // parsed, and details stays null.
            if (settings == null || !settings.ContainsKey(KeyIP))
            {
                return false;
            }

            details = new NetworkInfo(false, ToDetails(settings));
            return true;
        }

        public bool WriteSettings(NetworkAddressDetails newDetails, NetworkAddressDetails backupDetails, out string errorMessage)
        {
            // Write catches nothing, so a telnet failure here throws out of WriteSettings instead
            // of returning false.
            Write(newDetails);
            Dictionary<string, string> settings = ReadCardSettings();
            if (settings == null)
            {
                errorMessage = IPConfigStrings.TelnetReadDataForValidationFailed;
                return false;
            }

            NetworkAddressDetails readBack = ToDetails(settings);
            if (readBack.IP == newDetails.IP && readBack.SM == newDetails.SM && readBack.GW == newDetails.GW)
            {
                errorMessage = string.Empty;
                return true;
            }

            StringBuilder message = new StringBuilder(IPConfigStrings.TelnetDataReadBackInvalid);
            // The backup is sent without being read back.
            Write(backupDetails);
            message.AppendLine().Append(IPConfigStrings.TelnetRestoredOriginal);
            errorMessage = message.ToString();
            return false;
        }

        public DipModes ReadDipInitMode()
        {
            // The mode is cached. A failed read or a missing "Config Method" line leaves it
            // Undefined, so the next call asks the card again.
            if (DipInitMode == DipModes.Undefined)
            {
                Dictionary<string, string> settings = ReadCardSettings();
                string initMode;
                if (settings != null && settings.TryGetValue(KeyInitMode, out initMode))
                {
                    DipInitMode = DipMode.GetDipMode(initMode);
                }
            }
            return DipInitMode;
        }

        public bool Disconnect()
        {
            try
            {
                telnetClient.Send("quit");
                telnetClient.Disconnect();
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // This runs even when quit or disconnect throws, so the controller is invalid
                // after any Disconnect call.
                IsValid = false;
            }
            return true;
        }

        private void Write(NetworkAddressDetails details)
        {
            foreach (KeyValuePair<string, string> setting in new[]
                     {
                         new KeyValuePair<string, string>(KeyIP, details.IP),
                         new KeyValuePair<string, string>(KeySM, details.SM),
                         new KeyValuePair<string, string>(KeyGW, details.GW)
                     })
            {
                // Each change waits for the card's answer, which is otherwise unused, before the
                // next is sent.
                telnetClient.Send(setting.Key + ": " + setting.Value);
                telnetClient.Receive();
            }
        }

        private Dictionary<string, string> ReadCardSettings()
        {
            try
            {
                telnetClient.Send("/");
                Dictionary<string, string> settings = new Dictionary<string, string>();
                foreach (string line in telnetClient.Receive().Split('\n'))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0)
                    {
                        settings[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                }
                return settings;
            }
            catch (Exception ex)
            {
                // The exception's message is kept for callers, and the null return makes each
                // caller report failure.
                InvalidReason = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Any setting the card did not list becomes an empty string.
        /// </summary>
        private static NetworkAddressDetails ToDetails(Dictionary<string, string> settings)
        {
            string value;
            return new NetworkAddressDetails
            {
                HostName = settings.TryGetValue(KeyHostName, out value) ? value : string.Empty,
                IP = settings.TryGetValue(KeyIP, out value) ? value : string.Empty,
                SM = settings.TryGetValue(KeySM, out value) ? value : string.Empty,
                GW = settings.TryGetValue(KeyGW, out value) ? value : string.Empty
            };
        }
    }
}
