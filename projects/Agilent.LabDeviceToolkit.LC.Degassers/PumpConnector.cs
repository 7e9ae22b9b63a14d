/*
 * Tunnels the degasser's character stream through an LC module by wrapping it in module commands
 * sent through the instrument control. Connect and Disconnect switch the tunnel on and off with
 * DEGA:CONN 1 and 0. Write sends each character as two hex digits, and ReadExisting fetches
 * pending bytes with DEGA:READ and decodes them back to characters. Any decode problem returns an
 * empty string, which the driver treats as no data yet.
 */
using System;
using System.Globalization;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Degassers
{
    /// <summary>
	/// This class provides connection channel between driver and pump module
	/// </summary>
	internal class PumpConnector : IDegasserConnector
    {
        // command to connect to the device, PTMP must be connected before
        private const string CMD_CONNECT = "DEGA:CONN 1";

        // command to disconnect from the device
        private const string CMD_DISCONNECT = "DEGA:CONN 0";

        // command to write data
        private const string CMD_WRITE = "DEGA:WRIT";

        // command to read data
        private const string CMD_READ = "DEGA:READ";

        // IO interface for communication
        private LCBase.InstrumentControl mInstrument;
        private LC1100Module mModule;

        /// <summary>
        /// Create a connection object with instrument and pump
        /// </summary>
        /// <param name="instrument"></param>
        public PumpConnector(LCBase.InstrumentControl instrument, LC1100Module module)
        {
            // Both are required because every operation sends through this instrument to this
            // module.
            if (instrument == null)
                throw new ArgumentNullException("instrument");
            if (module == null)
                throw new ArgumentNullException("module");

            mInstrument = instrument;
            mModule = module;
        }

        public bool Connect()
        {
            try
            {
                LCReplyData reply = mInstrument.SendCommand(mModule, CMD_CONNECT);
                // Success means the module accepted the command; any exception counts as failure.
                return reply.IsAcceptedCommand;
            }
            catch
            {
                return false;
            }
        }

        public void Disconnect()
        {
            try
            {
                mInstrument.SendCommand(mModule, CMD_DISCONNECT);
            }
            catch
            {
            }
        }

        public bool Write(string data)
        {
            // Nothing is sent for null or empty data.
            if (string.IsNullOrEmpty(data))
                return false;

            string str = "";
            for (int i = 0; i < data.Length; i++)
                str += string.Format(CultureInfo.InvariantCulture, "{0:X2}", (byte)data[i]);
            LCReplyData reply = mInstrument.SendCommand(mModule, "DEGA:WRIT \"" + str + "\"");
            return reply.IsAcceptedCommand;
        }

        public string ReadExisting()
        {
            LCReplyData reply = mInstrument.SendCommand(mModule, CMD_READ);
            if (!reply.IsAcceptedCommand)
                return "";

            string data = reply.Reply;
            // A reply of odd length cannot be split into hex pairs, so the whole reply is
            // discarded.
            if(data.Length % 2 != 0)
                return "";

            string str = "";
            for (int i = 0; i < data.Length; i += 2)
            {
                string s = data.Substring(i, 2);
                int v = 0;
                if (int.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
                {
                    // Each pair becomes one character, e.g. "0D" becomes CR.
                    str += (char)v;
                }
                else
                {
                    // One invalid pair discards everything read in this call.
                    return "";
                }
            }

            return str;
        }
	}
}
