using System.ComponentModel;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Values display through LocalizedEnumConverter. Connected is the only state in which the
    /// adapter can be used; ConnectionFailed and Disconnected are both terminal states and must be
    /// told apart by value.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum InstrumentConnectionState
    {
        /// <summary>
        /// Status connecting until the instrument is connected to the computer and the drivers are loeaded and up and running
        /// </summary>
        Connecting = 0,

        /// <summary>
        /// An error caused by the instrument or the drivers stoped the initialisation and no instrmet drivers are not availavle.
        /// </summary>
        ConnectionFailed = 1,

        /// <summary>
        /// The instrument is connected, the adapter can be used.
        /// </summary>
        Connected = 2,

        /// <summary>
        /// The instrument should disconnected. The driver are closd and the instrument is released.
        /// </summary>
        Disconnecting = 3,

        /// <summary>
        /// The instrument is disconnected.
        /// </summary>
        Disconnected = 4,
    }
}
