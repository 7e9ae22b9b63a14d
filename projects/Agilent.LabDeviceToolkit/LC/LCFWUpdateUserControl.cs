using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// The firmware update screen's settings: the status messages an LCFWUpdateInstrument shows
    /// while it connects.
    /// </summary>
    public class LCFWUpdateUserControl : UserControl
    {
        /// <summary>The texts shown for each step of connecting to the instrument.</summary>
        [TypeConverter(typeof(LCFWUpdateStatusMessagesConverter))]
        public class LCFWUpdateStatusMessages
        {
            public string Connecting { get; set; } = Strings.FWUpdateConnectInProgress;

            public string Connected { get; set; } = Strings.FWUpdateConnected;

            public string ConnectionFailed { get; set; } = Strings.FWUpdateErrorConnectionFailure;

            public string ConnectionFailedWithHint { get; set; } = Strings.FWUpdateErrorConnectionFailureInstrumentLocked;

            public override string ToString() => string.Empty;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LCFWUpdateStatusMessages StatusMessages { get; } = new LCFWUpdateStatusMessages();
    }
}
