namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// Info class to share between the controller and the caller
    /// </summary>
    class NetworkInfo
    {
        /// <summary>
        /// ReadOnly tells the view to show Info in place of editable fields.
        /// </summary>
        public bool ReadOnly { get; private set; }
        public NetworkAddressDetails NetworkDetails { get; private set; }
        /// <summary>
        /// Set after construction, and only needed when ReadOnly is true.
        /// </summary>
        public string Info { get; set; }



        public NetworkInfo(bool readOnly, NetworkAddressDetails networkDetails)
        {
            ReadOnly = readOnly;
            NetworkDetails = networkDetails;
        }
    }
}
