namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// Structure to hold the info of the LAN neetwork settings 
    /// </summary>
    public class NetworkAddressDetails
    {
        /// <summary>
        /// HostName is filled only by the LC driver read. ToString leaves it out.
        /// </summary>
        internal string HostName { get; set; }
        internal string IP { get; set; }
        internal string SM { get; set; }
        internal string GW { get; set; }

        public override string ToString()
        {
            return "IP: " + IP + ", SM: " + SM + ", GW: " + GW;
        }
    }
}
