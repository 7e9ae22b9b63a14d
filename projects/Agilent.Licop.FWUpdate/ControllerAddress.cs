/*
 * Stores a controller address with an optional host name and builds a display label from them: the
 * host name in quotes followed by the address in brackets, or the bare address when no host name
 * is set.
 */
namespace Agilent.Licop.FWUpdate
{
    public class ControllerAddress
    {
        public string Address { get; set; }
        public string HostName { get; set; }

        public string FormattedName
        {
            get
            {
                if (string.IsNullOrEmpty(HostName))
                    return Address;
                else
                    return string.Format("\"{0}\" [{1}]", HostName, Address);
            }
        }

        public ControllerAddress(string address, string hostName)
        {
            Address = address;
            HostName = hostName;
        }

        /// <summary>
        /// String conversion returns the same label as FormattedName.
        /// </summary>
        public override string ToString()
        {
            return FormattedName;
        }
    }
}
