using System.Collections.Generic;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// Using the controller a few messages are generated to give hints to the customer before or after the IP configuration read or write
    /// These meesages has to be formatted so that the controller does not need to consider formatting as its main responsibility is the
    /// interaction with the firmware.  That es why we define a class for this purpose to help the formatting.
    /// </summary>
    internal class HintMessagge
    {
        /// <summary>
        /// Each hint is one list entry. Formatting is done by the ToString methods below.
        /// </summary>
        public List<string> BeAwareHints { get; internal set; }

        public List<string> FinalizeHints { get; internal set; }

        public HintMessagge()
        {
            BeAwareHints = new List<string>();
            FinalizeHints = new List<string>();
        }

        public string BeAwareHintsToString()
        {
            // For ["a","b"] this gives "* a\r\n* b". An empty list still yields "* ".
            return "* " + string.Join("\r\n* ", BeAwareHints);
        }
        public string FinalizeHintsToString()
        {
            return "* " + string.Join("\r\n* ", FinalizeHints);
        }
    }
}
