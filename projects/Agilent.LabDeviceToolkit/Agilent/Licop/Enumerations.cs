using System.Linq;
using System.Threading;
using System.Management;

using Agilent.Licop.Logging;
using Agilent.Licop.Data;

namespace Agilent.Licop
{
    #region Enumerations

    /// <summary>
    /// Specifies the underlying communication type
    /// </summary>
    public enum LinkType
    {
        /// <summary>
        /// Specifies an underlying Internet Protocol Ver 4 connection.
        /// </summary>
        TCP,

        /// <summary>
        /// Specifies an underlying Internet Protocol Ver6 connection.
        /// </summary>
        TCP6,

        /// <summary>
        /// Specifies an underlying RS232 connection/
        /// </summary>
        RS232,

        /// <summary>
        /// Specifies an underlying USB connection.
        /// </summary>
        USB,

        /// <summary>
        /// Specifies an unknown communication type, which is used as a default value when
        /// opening new connections.
        /// </summary>
        Invalid
    }

    /// <summary>
    /// Specifies errors when connecting to a controller.
    /// </summary>
    public enum ConnectError
    {
        /// <summary>
        /// An invalid address was specified when connecting to a controller.
        /// </summary>
        InvalidAddress,

        /// <summary>
        /// The instance is already connected to a controller.
        /// </summary>
        AlreadyConnected,

        /// <summary>
        /// A timeout occurred when trying to establish a connection to a controller.
        /// </summary>
        Timeout,

        /// <summary>
        /// The instance is not ready to establish a connection.
        /// </summary>
        NotReady,

        /// <summary>
        /// The connection failed to initialize.
        /// </summary>
        InitFailed,

        /// <summary>
        /// Additional settings are requried before establishing connection.
        /// </summary>
        NoConfiguration
    }

    /// <summary>
    /// Specifies non-standard polling modes.
    /// </summary>
    public enum ReadMode
    {
        /// <summary>
        /// Polling in mode
        /// </summary>
		Polling,

        /// <summary>
        /// Specifies that the <see cref="IChannel.DataReceived"/> events is fired
        /// when data arrives on a channel and the channel is open in polling mode.\n
        /// This is not the default operation when using events, use <see cref="IChannel.Open(Agilent.Licop.ReadMode)"/>
        /// with this enumeration value.
        /// </summary>
        Events
    }

    /// <summary>
    /// Specifies the formatting of data.
    /// </summary>
    public enum DataFormat
    {
        /// <summary>
        /// Specifies binary formatting of data.
        /// </summary>
        Binary,

        /// <summary>
        /// Specifies ASCII Encoded formatting of data.
        /// </summary>
        ASCII
    };

    /// <summary>
    /// Specifies errors when opening a channel.
    /// </summary>
    public enum OpenError
    {
        /// <summary>
        /// Specifies an unspecified error.
        /// </summary>
        Unspecified = 1,

        /// <summary>
        /// Invalid format of the module or channel name was specified.
        /// </summary>
        InvalidFormat = 3,

        /// <summary>
        /// The specified module was unknown and the controller could not open the channel.
        /// </summary>
        UnknownModule = 9,

        /// <summary>
        /// The specified channel name was not found, the controller could not open the channel.
        /// </summary>
        UnknownChannel = 5,

        /// <summary>
        /// No channels are registered for the specified module.
        /// </summary>
        NoChannelsRegistered = 7,

        /// <summary>
        /// The controller refused to open the channel.
        /// </summary>
        OpenRefused = 11,

        /// <summary>
        /// No new socket handles are available.
        /// </summary>
        NoNewSocket = 10,

        /// <summary>
        /// A timeout occurred when the controller attempted to open the specified channel.
        /// </summary>
        Timeout = 128,

        /// <summary>
        /// The module was removed before the operation could complete.
        /// </summary>
        ModuleRemoved = 129,

        /// <summary>
        /// The controller has disconnected.
        /// </summary>
        Disconnected = 130
    }

    /// <summary>
    /// Specifies errors when reading from a channel.
    /// </summary>
    public enum ReadError
    {
        /// <summary>
        /// Invalid data format was read by the device.
        /// </summary>
        InvalidFormat,

        /// <summary>
        /// The channel is open in an invalid mode to read.
        /// </summary>
        InvalidMode,

        /// <summary>
        /// An internal error occurred when attempting to read data.
        /// </summary>
        CannotRead,

        /// <summary>
        /// The channel is not open.
        /// </summary>
        ChannelNotOpen,

        /// <summary>
        /// A timeout occurred when attempting to read data.
        /// </summary>
        Timeout,

        /// <summary>
        /// The module was removed when a read was attempted.
        /// </summary>
        ModuleRemoved,

        /// <summary>
        /// The controller has disconnected.
        /// </summary>
        Disconnected,

        /// <summary>
        /// No data was available to read.
        /// </summary>
        EmptyData
    }

    /// <summary>
    /// Specifies errors when writing to a channel.
    /// </summary>
    public enum WriteError
    {
        /// <summary>
        /// An attempt was made to write data of an invalid format.
        /// </summary>
        InvalidFormat,

        /// <summary>
        /// Internal error when attempting to write data.
        /// </summary>
        CannotWrite,

        /// <summary>
        /// The specified channel is not open.
        /// </summary>
        ChannelNotOpen,

        /// <summary>
        /// A timeout occurred when attempting to write data.
        /// </summary>
        Timeout,

        /// <summary>
        /// The module was removed when attempting to write data.
        /// </summary>
        ModuleRemoved,

        /// <summary>
        /// The controller has disconnected.
        /// </summary>
        Disconnected
    }

    /// <summary>
    /// Specifies communication errors.
    /// </summary>
    public enum CommunicationError
    {
        /// <summary>
        /// An uspecified error occurred.
        /// </summary>
        Unspecified = 0x01,

        /// <summary>
        /// A buffer overflow occurred.
        /// </summary>
        Overflow = 0x02,

        /// <summary>
        /// The wrong socket handle was specified.
        /// </summary>
        WrongSocket = 0x03,

        /// <summary>
        /// No buffers were avaialbe to receive data.
        /// </summary>
        OutOfBuffers = 0x04,

        /// <summary>
        /// The channel could not be opened with the specified settings.
        /// </summary>
        SocketFailed = 0x06,

        /// <summary>
        /// A timeout occurred.
        /// </summary>
        Timeout = 0x80,

        /// <summary>
        /// An internal error occurred.
        /// </summary>
        Internal = 0x81
    }

    #endregion
}
