/*
 * Implements the client side of a socket-multiplexed device protocol over a physical link. Connect
 * checks the address, may read LAN card settings over telnet, and opens the link.
 * InitializeCommunication then runs the red-card handshake, which returns the config, event and
 * open control sockets, starts the write and read threads, sets the controller heartbeat, reads
 * version, controller info and module configuration, and finally starts the event thread. Outgoing
 * payloads go through mWriteQueue; the write thread frames each one with a 16-bit length and
 * socket header, and the read thread reassembles incoming frames and routes them through Dispatch
 * to the CommunicationUnit mapped to their socket. Errors from any thread end up in
 * RaiseErrorOccurred, which stops communication under mConnectionLock before raising
 * ErrorOccurred, while mConfigurationLock serialises descriptor and socket-map changes.
 */
using Agilent.Licop.Data;
using Agilent.Licop.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace Agilent.Licop
{
    /// <summary>
    /// Provides the LICOP protocol.
    /// <para>
    /// This class provides the underlying protocol for the LICOP
    /// protocol.<br/>
    /// It is not API-stable and will be subject of changes (design, naming, versioning...).
    /// </para>
    /// </summary>
    internal class ProtocolHandler
    {
        /// <summary>
        /// Product, version and label text built once by the static constructor and written to the
        /// log at the start of every Connect call.
        /// </summary>
        private static readonly string mAssemblyInfo;

        /// <summary>
        /// Silence limit for the read thread, receive timeout of the link after the handshake, and
        /// send/receive timeout of the telnet session.
        /// </summary>
        private readonly TimeSpan mDeviceTimeout;

        /// <summary>
        /// Sent to the access controller as the heartbeat value, truncated to whole seconds by
        /// SetControllerTimeout.
        /// </summary>
        private readonly TimeSpan mControllerTimeout;

        /// <summary>
        /// When true, a failed telnet session while reading LAN card settings is rethrown and
        /// aborts Connect; when false it is only logged and the connection attempt continues.
        /// </summary>
        private readonly bool mEnforceTelnetConnect;

        /// <summary>
        /// Together with the link's SupportsTls, decides whether StartCommunication negotiates TLS
        /// before sending the red card.
        /// </summary>
        private readonly bool mTryTls;

        /// <summary>
        /// Maps socket numbers to their CommunicationUnit: the three control units plus every
        /// opened channel. The read thread routes by it, SendMessage and SendTrigger refuse sockets
        /// missing from it, and StopCommunication clears it.
        /// </summary>
        private SocketMap mSockets;

        /// <summary>
        /// Known modules with their channel lists. ReadConfiguration adds and removes entries by
        /// diffing against what the device reports, and Open refuses modules missing from it.
        /// </summary>
        private DescriptorMap mDescriptors;

        /// <summary>
        /// Created by Connect and reset to null when opening fails; TryTls replaces it in the
        /// middle of a handshake.
        /// </summary>
        private IPhysicalLink mLink;

        /// <summary>
        /// Runs WriteThreadFunction; created in StartCommunication and set back to null once
        /// StopCommunication has joined it.
        /// </summary>
        private Thread mWriteThread;

        /// <summary>
        /// Runs ReadThreadFunction, the only reader of the link once the handshake is done.
        /// </summary>
        private Thread mReadThread;

        /// <summary>
        /// Runs EventThreadFunction; it is created with the others but started only after the whole
        /// configuration has been read.
        /// </summary>
        private Thread mEventThread;

        /// <summary>
        /// Created in StartCommunication and set to null in StopCommunication, so code outside
        /// mConnectionLock must check it for null before use.
        /// </summary>
        private WaitQueue<WriteRequest> mWriteQueue;

        /// <summary>
        /// Control unit that carries heartbeat, version, controller-info and module/channel
        /// enumeration requests. Its socket also goes into every keep-alive trigger the write
        /// thread sends.
        /// </summary>
        private CommunicationUnit mConfigUnit;

        /// <summary>
        /// Control unit that receives asynchronous device events. Disposing it is how
        /// StopCommunication wakes the event thread from its infinite read.
        /// </summary>
        private CommunicationUnit mEventUnit;

        /// <summary>
        /// Control unit for open, close and open-sockets requests. Its socket is also the target of
        /// the disconnect message sent by StopCommunication.
        /// </summary>
        private CommunicationUnit mOpenUnit;

        /// <summary>
        /// Label/value pairs parsed from the link settings. ReadLanCardSettings replaces the
        /// dictionary, InitializeCommunication installs a copy on success, and StopCommunication
        /// clears it.
        /// </summary>
        private Dictionary<string, string> mLinkInfo;

        /// <summary>
        /// Connecting and Connected keep all three worker loops running; any other value makes them
        /// exit at their next check.
        /// </summary>
        private LinkStatus mStatus;

        /// <summary>
        /// Guards mDescriptors together with socket-map changes made by Open, Close and
        /// ReadConfiguration.
        /// </summary>
        private object mConfigurationLock;

        /// <summary>
        /// Guards connection state: Connect, Disconnect, StopCommunication, SendMessage and the
        /// status check in RaiseErrorOccurred. The lock is re-entrant, so nested calls on one
        /// thread do not deadlock.
        /// </summary>
        private object mConnectionLock;

        /// <summary>
        /// Null until ReadVersion succeeds and reset to null on stop. ReadModules and ReadSockets
        /// compare it with fixed versions to choose between plain and extended commands.
        /// </summary>
        private ProtocolVersion mVersion;

        /// <summary>
        /// Fixed en-US resource set, so log lines are written in the same language everywhere,
        /// while exceptions and events carry the Messages texts.
        /// </summary>
        private ResourceSet mNeutralResourceSet;

        /// <summary>
        /// Raised at most once per connection, and only after communication has already been
        /// stopped; see RaiseErrorOccurred.
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorOccurred;

        /// <summary>
        /// Raised on the event thread when a configuration-change event reveals added or removed
        /// modules.
        /// </summary>
        public event EventHandler<ConfigurationEventArgs> ConfigurationChanged;

        /// <summary>
        /// Runs once before the type is first used, so the assembly attributes are read only once
        /// per process.
        /// </summary>
        static ProtocolHandler()
        {
            mAssemblyInfo = GetAssemblyInfoText();
        }

        /// <summary>
        /// Initializes a new instance of the ProtocolHandler class.
        /// </summary>
        /// <param name="deviceTimeout">
        /// The timeout for communication with the device in milliseconds.
        /// </param>
        /// <param name="controllerTimeout">
        /// The timeout for communication with the access controller in milliseconds.
        /// </param>
        public ProtocolHandler(int deviceTimeout, int controllerTimeout) :
            this(TimeSpan.FromMilliseconds(deviceTimeout),
                 TimeSpan.FromMilliseconds(controllerTimeout)) { }


        /// <summary>
        /// Initializes a new instance of the ProtocolHandler class.
        /// </summary>
        /// <param name="deviceTimeout">
        /// The timeout for communication with the device.
        /// </param>
        /// <param name="controllerTimeout">
        /// The timeout for communication with the access controller.
        /// </param>
        public ProtocolHandler(TimeSpan deviceTimeout, TimeSpan controllerTimeout) : this(deviceTimeout, controllerTimeout, true, true) { }

        /// <summary>
        /// Sets only timeouts, flags, empty maps and the Disconnected status. The link, threads,
        /// units, queue and version stay null until a Connect call creates them.
        /// </summary>
        public ProtocolHandler(TimeSpan deviceTimeout, TimeSpan controllerTimeout, bool enforceTelnetConnect, bool tryTls)
        {
            // Empty event listeners to avoid test-for-null.
            this.ConfigurationChanged
              += new EventHandler<ConfigurationEventArgs>((Object e, ConfigurationEventArgs i) => { });
            this.ErrorOccurred
              += new EventHandler<ErrorEventArgs>((Object e, ErrorEventArgs i) => { });

            mDeviceTimeout = deviceTimeout;
            mControllerTimeout = controllerTimeout;
            mSockets = new SocketMap();
            mDescriptors = new DescriptorMap();
            mLinkInfo = new Dictionary<string, string>();
            mStatus = LinkStatus.Disconnected;
            mConfigurationLock = new Object();
            mConnectionLock = new Object();
            mEnforceTelnetConnect = enforceTelnetConnect;
            mTryTls = tryTls;

            mLink = null;
            mWriteThread = null;
            mWriteQueue = null;
            mReadThread = null;
            mEventThread = null;
            mConfigUnit = null;
            mEventUnit = null;
            mOpenUnit = null;
            mVersion = null;

            // The two true arguments let the resource manager create the set if needed and fall
            // back to parent cultures for missing resources.
            mNeutralResourceSet = Messages.ResourceManager.GetResourceSet(new CultureInfo("en-US"), true, true);
        }


        /// <summary>
        /// Converts the millisecond count to a TimeSpan and calls the main overload.
        /// </summary>
        public void Connect(String address, int timeout, bool doInitCommunication)
        {
            this.Connect(address, TimeSpan.FromMilliseconds(timeout), doInitCommunication);
        }

        /// <summary>
        /// The whole attempt runs under mConnectionLock, so Disconnect and SendMessage wait for it.
        /// Every failure is turned into a ConnectException: an invalid address fails at once; while
        /// opening the link, a TimeoutException maps to Timeout, a SocketException to
        /// InvalidAddress with the socket message, and anything else to InvalidAddress with the
        /// generic text. Handshake failures get their own codes in InitializeCommunication.
        /// </summary>
        public void Connect(String address, TimeSpan timeout, bool doInitCommunication)
        {
            lock (mConnectionLock)
            {
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "----- {0} -----", mAssemblyInfo);
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Connecting to {0}...", address);
                // Set before validation, because the worker threads started during the handshake
                // loop only while the status is Connecting or Connected.
                mStatus = LinkStatus.Connecting;

                // 1) Test address.
                if (!PhysicalLinkFactory.IsValidLinkAddress(address))
                {
                    // Writes the neutral-language text to the log, then throws with the localised
                    // message.
                    Logbook.Write(LogCategory.Protocol, LogLevel.Information, "{0} {1}",
                                  mNeutralResourceSet.GetString("ConnectError"),
                                  mNeutralResourceSet.GetString("ConnectErrorInvalidAddress"));
                    // This early failure passes the timeout as milliseconds and has no link info
                    // yet; the later throws pass the TimeSpan and the collected link info.
                    throw new ConnectException(Messages.ConnectErrorInvalidAddress, ConnectError.InvalidAddress, address,
                                               (int)timeout.TotalMilliseconds);
                }

                // 2) Open link.
                try
                {
                    // With false, only a new link is created and connected. TryTls relies on this
                    // to replace the link during StartCommunication, which then continues the
                    // handshake on the new link.
                    if (doInitCommunication)
                    {
                        ReadLanCardSettings(address, timeout);
                    }
                    // The link is created from the full address, including parameters, but
                    // connected with the parameters removed.
                    mLink = PhysicalLinkFactory.CreateLink(address);
                    mLink.Connect(PhysicalLinkFactory.RemoveAddressParams(address), timeout);
                }
                catch (Exception e)
                {
                    // Leaves no half-opened link behind, so Link reads null after a failed
                    // attempt.
                    mLink = null;
                    if (e is TimeoutException)
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Information, "{0} {1}",
                                      mNeutralResourceSet.GetString("ConnectError"),
                                      mNeutralResourceSet.GetString("ConnectErrorTimeout"));

                        // No luck with connect...
                        throw new ConnectException(Messages.ConnectErrorTimeout, ConnectError.Timeout, address, timeout, mLinkInfo,
                                                   e);
                    }
                    else if (e is System.Net.Sockets.SocketException)
                    {
                        // The socket message is used as the exception text, so the caller sees the
                        // operating system's reason.
                        System.Net.Sockets.SocketException se = (System.Net.Sockets.SocketException)e;

                        Logbook.Write(LogCategory.Protocol, LogLevel.Information, "{0} {1} ({2})",
                                      mNeutralResourceSet.GetString("ConnectError"),
                                      mNeutralResourceSet.GetString("ConnectErrorInvalidAddress"), se.Message);

                        // No luck with connect...
                        throw new ConnectException(se.Message, ConnectError.InvalidAddress, address, timeout, mLinkInfo, se);
                    }
                    else
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Information, "{0} {1} ({2})",
                                      mNeutralResourceSet.GetString("ConnectError"),
                                      mNeutralResourceSet.GetString("ConnectErrorInvalidAddress"), e.Message);

                        // Any other failure, including a rethrown telnet error when
                        // mEnforceTelnetConnect is set, is reported as an invalid address.
                        throw new ConnectException(Messages.ConnectErrorInvalidAddress, ConnectError.InvalidAddress, address, timeout,
                                                   mLinkInfo, e);
                    }
                }

                // A copy of the link info is passed, because StopCommunication clears mLinkInfo
                // when initialisation fails, while the ConnectException must still carry it.
                if (doInitCommunication)
                {
                    // 3) Initialize communication.
                    InitializeCommunication(address, timeout, new Dictionary<string, string>(mLinkInfo));
                }
            }
        }

        /// <summary>
        /// Parses the settings into a new dictionary, starting from the settings text taken from
        /// the address. For TCP addresses without parameters the telnet helper always replaces that
        /// text: it sets its out argument to empty first, so an unrecognised banner or a failed
        /// session leaves empty text and therefore no link info.
        /// </summary>
        private void ReadLanCardSettings(String address, TimeSpan timeout)
        {
            // No informational text as this is called "internally".
            String settings = PhysicalLinkFactory.GetLinkSettings(address);
            mLinkInfo = new Dictionary<string, string>();

            if (PhysicalLinkFactory.GetLinkType(address) == LinkType.TCP)
            {
                // A parameterised TCP address keeps its own settings and skips the telnet session
                // entirely.
                if (PhysicalLinkFactory.GetAddressParams(address) == "")    // Only do telnet if the address has no parameters.
                {
                    try
                    {
                        ReadLanCardSettings(address, timeout, out settings);
                    }
                    catch (Exception e)
                    {
                        // The bare throw keeps the original exception and stack; Connect's catch
                        // then wraps it in a ConnectException.
                        if (mEnforceTelnetConnect == true) throw;

                        Logbook.Write(LogCategory.Protocol, LogLevel.Warning, "Exception while doing telnet to LAN card " + e.ToString());
                    }
                }
            }
            // Parsing never throws; on a parsing error it leaves the dictionary empty.
            ParseLinkSettings(settings, mLinkInfo);

            // Logs every parsed pair at information level.
            foreach (KeyValuePair<String, String> kv in mLinkInfo)
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Link info: {0} = {1}.", kv.Key, kv.Value);
        }

        /// <summary>
        /// Initializes this instance to use the provided underlying physical link.
        /// </summary>
        /// <param name="transport">
        /// The physical link to use.
        /// </param>
        /// <param name="timeout">
        /// The timeout for communication with the device.
        /// </param>
        public void Connect(IPollableStream transport, int timeout)
        {
            // Converts the millisecond count to a TimeSpan and calls the stream overload.
            Connect(transport, TimeSpan.FromMilliseconds(timeout));
        }

        /// <summary>
        /// Initializes this instance to use the provided underlying physical link.
        /// </summary>
        /// <param name="transport">
        /// The physical link to use.
        /// </param>
        /// <param name="timeout">
        /// The timeout for communication with the device.
        /// </param>
        public void Connect(IPollableStream transport, TimeSpan timeout)
        {
            // Unlike the address overload, this path takes no lock, validates nothing and reads no
            // LAN card settings. The link info stays empty, and "ByteStream" is only a label used
            // in messages and exceptions.
            mLink = new PollableByteStreamLink(transport);
            Dictionary<string, string> linkInfo = new Dictionary<string, string>();
            // Must be Connecting before the handshake starts, or the worker loops would exit at
            // once.
            mStatus = LinkStatus.Connecting;

            // Initialize communication
            InitializeCommunication("ByteStream", timeout, linkInfo);
        }

        /// <summary>
        /// Disconnects from the device.
        /// </summary>
        public void Disconnect()
        {
            // Acts only on a fully connected link. While a connection is still being set up it
            // does nothing, and TryTls relies on that.
            lock (mConnectionLock)
            {
                if (mStatus == LinkStatus.Connected)
                {
                    // The address is logged before StopCommunication clears the state.
                    Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Disconnecting from {0}...",
                                  mLink.Address);

                    // stop communication disconnecting from the device.
                    StopCommunication(true);

                    Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Disconnected.");
                }
            }
        }

        /// <summary>
        /// Determines whether this instance is connected to the device.
        /// </summary>
        /// <returns>
        /// True, if the communication is connected, otherwise False.
        /// </returns>
        public Boolean IsConnected
        {
            // True only after InitializeCommunication has completed every step. It turns false as
            // soon as StopCommunication begins.
            get { return (mStatus == LinkStatus.Connected); }
        }

        /// <summary>
        /// Returns a mapping of string and string for link-specific parameters.
        /// </summary>
        /// <returns>The dictionary of string containing parameters. Never null.
        /// Empty if nothing is connected, then there is no linkParams yet.   </returns>
        public Dictionary<string, string> LinkInfo
        {
            // Returns the live dictionary, not a snapshot, so its contents change when a
            // connection is made or stopped.
            get { return mLinkInfo; }
        }

        /// <summary>
        /// Gets the underlying physical link.
        /// </summary>
        public IPhysicalLink Link
        {
            // May be null before Connect and after a failed link open.
            get { return mLink; }
        }

        /// <summary>
        /// Taking the configuration lock keeps the result consistent with a ReadConfiguration
        /// running on the event thread.
        /// </summary>
        public List<ModuleDescriptor> GetModules()
        {
            lock (mConfigurationLock)
            {
                return mDescriptors.GetModules();
            }
        }

        /// <summary>
        /// Never returns null: a module unknown to the descriptor map, for example one removed by a
        /// configuration change, yields a new empty list.
        /// </summary>
        public List<ChannelDescriptor> GetChannels(ModuleDescriptor module)
        {
            lock (mConfigurationLock)
            {
                List<ChannelDescriptor> channels = null;
                if (mDescriptors.TryGetValue(module, out channels) == true)
                {
                    return channels;
                }
                else
                {
                    return new List<ChannelDescriptor>();
                }
            }
        }

        /// <summary>
        /// Runs entirely under the configuration lock, so opening cannot interleave with a
        /// configuration reread. It sends one request on the open unit and checks that the reply
        /// echoes the same module type, serial and channel name. On success it creates a
        /// CommunicationUnit for the socket number the device assigned and registers it in
        /// mSockets, so the read thread can route data to it. Every failure path throws
        /// OpenException, and some of them also tear down the connection.
        /// </summary>
        public void Open(ModuleDescriptor module, ChannelDescriptor channel, out CommunicationUnit unit)
        {
            lock (mConfigurationLock)
            {
                // The out parameter is assigned first, so it is null whenever an exception leaves
                // the method.
                unit = null;

                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Opening channel {0}:{1}...",
                              module.Identifier, channel.Name);

                // Modules dropped by ReadConfiguration are refused here, before any request is
                // sent.
                if (!mDescriptors.ContainsKey(module))
                {
                    Logbook.Write(LogCategory.Protocol, LogLevel.Information,
                                  mNeutralResourceSet.GetString("ChannelOpenFailed"), module.Identifier, channel.Name,
                                  mNeutralResourceSet.GetString("OpenErrorModuleRemoved"));
                    throw new OpenException(OpenError.ModuleRemoved, Messages.OpenErrorModuleRemoved, module.Identifier,
                                            channel.Name);
                }

                int index = 0;
                // Same 57-byte size as the channel request in ReadChannels. Only the first index
                // bytes are sent, so the unused tail does not matter.
                byte[] buffer = new byte[57];

                // Request layout: command, module type, module serial, channel name, then output
                // buffer count and size and input buffer count and size, taken from the channel
                // descriptor.
                NetworkWriter.WriteToBuffer(buffer, ref index, Protocol.CMD_OPEN);
                NetworkWriter.WriteToBuffer(buffer, ref index, module.Type);
                NetworkWriter.WriteToBuffer(buffer, ref index, module.Serial);
                NetworkWriter.WriteToBuffer(buffer, ref index, channel.Name);
                NetworkWriter.WriteToBuffer(buffer, ref index, channel.NumOutBuffers);
                NetworkWriter.WriteToBuffer(buffer, ref index, channel.OutBufferSize);
                NetworkWriter.WriteToBuffer(buffer, ref index, channel.NumInBuffers);
                NetworkWriter.WriteToBuffer(buffer, ref index, channel.InBufferSize);

                byte[] reply = null;
                byte messageID;

                try
                {
                    // Discards replies left over from earlier requests, for example one that timed
                    // out, so the next Read returns the answer to this request.
                    mOpenUnit.ClearMessages();
                    mOpenUnit.Write(buffer, index);
                    // The unit throws ObjectDisposedException after it has been disposed; that
                    // case is reported as OpenError.Disconnected. A timeout is reported with the
                    // inner message appended.
                    mOpenUnit.Read(out reply);
                }
                catch (ObjectDisposedException)
                {
                    Logbook.Write(LogCategory.Protocol, LogLevel.Information,
                                  mNeutralResourceSet.GetString("ChannelOpenFailed"), module.Identifier, channel.Name,
                                  mNeutralResourceSet.GetString("OpenErrorDisconnected"));
                    throw new OpenException(OpenError.Disconnected, Messages.OpenErrorDisconnected, module.Identifier,
                                            channel.Name);
                }
                catch (TimeoutException te)
                {
                    Logbook.Write(LogCategory.Protocol, LogLevel.Warning,
                                  mNeutralResourceSet.GetString("ChannelOpenFailed"),
                                   module.Identifier, channel.Name, mNeutralResourceSet.GetString("OpenErrorTimeout"));
                    throw new OpenException(OpenError.Timeout,
                                            Messages.OpenErrorTimeout + "(" + te.Message + ")",
                                            module.Identifier, channel.Name);
                }

                // Parsing restarts at the beginning of the reply.
                index = 0;
                // The first reply byte decides the layout: an echoed open command, an error reply,
                // or something unexpected.
                messageID = NetworkReader.ReadByteFromBuffer(reply, ref index);

                switch (messageID)
                {
                    // Success reply: it echoes type, serial, name and the four buffer values, then
                    // adds the 16-bit socket number assigned by the device.
                    case Protocol.CMD_OPEN:
                        {
                            String modType = NetworkReader.ReadStringFromBuffer(reply, ref index);
                            String serNo = NetworkReader.ReadStringFromBuffer(reply, ref index);
                            String chlName = NetworkReader.ReadStringFromBuffer(reply, ref index);
                            byte numOutBuffers = NetworkReader.ReadByteFromBuffer(reply, ref index);
                            ushort outBufferSize = NetworkReader.ReadUInt16FromBuffer(reply, ref index);
                            byte numInBuffers = NetworkReader.ReadByteFromBuffer(reply, ref index);
                            ushort inBufferSize = NetworkReader.ReadUInt16FromBuffer(reply, ref index);
                            ushort socket = NetworkReader.ReadUInt16FromBuffer(reply, ref index);

                            // Only the identity fields are compared; the buffer counts and sizes
                            // in the reply are read but not checked.
                            if ((modType != module.Type) || (serNo != module.Serial) || (chlName != channel.Name))
                            {
                                Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, reply, reply.Length,
                                                    mNeutralResourceSet.GetString("ChannelOpenFailed"),
                                                    module.Identifier, channel.Name,
                                                    mNeutralResourceSet.GetString("MessageUnexpectedReply"));
                                ProtocolException pe = new ProtocolException(Messages.MessageUnexpectedReply);
                                // RaiseErrorOccurred stops the whole connection if it is up, so a
                                // mismatched echo disconnects the device before the OpenException
                                // reaches the caller.
                                RaiseErrorOccurred(CommunicationError.Internal, Messages.MessageUnexpectedReply, pe);
                                throw new OpenException(OpenError.Disconnected, module.Identifier, channel.Name);
                            }

                            // The unit is keyed by the device-assigned socket, which is the header
                            // value the read thread will see on incoming data for this channel.
                            unit = new CommunicationUnit(this, module, channel, socket);
                            mSockets.Add(socket, unit);

                            Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Opened channel {0}:{1} (0x{2:X4}).",
                                          module.Identifier, channel.Name, socket);
                            break;
                        }
                    // Error reply layout: 16-bit error code, the id of the failed request, then
                    // the echoed type, serial and channel name.
                    case Protocol.CMD_ERROR:
                        {
                            ushort errCode = NetworkReader.ReadUInt16FromBuffer(reply, ref index);
                            byte reqID = NetworkReader.ReadByteFromBuffer(reply, ref index);
                            String modType = NetworkReader.ReadStringFromBuffer(reply, ref index);
                            String serNo = NetworkReader.ReadStringFromBuffer(reply, ref index);
                            String chlName = NetworkReader.ReadStringFromBuffer(reply, ref index);

                            // The error counts as the answer to this request only if it names the
                            // open command and the same module and channel; otherwise it is
                            // treated like any unexpected reply.
                            if ((reqID != Protocol.CMD_OPEN) || (modType != module.Type) || (serNo != module.Serial) || (chlName != channel.Name))
                            {
                                Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, reply, reply.Length,
                                                    mNeutralResourceSet.GetString("ChannelOpenFailed"),
                                                    module.Identifier, channel.Name,
                                                    mNeutralResourceSet.GetString("MessageUnexpectedReply"));
                                ProtocolException pe = new ProtocolException(Messages.MessageUnexpectedReply);
                                RaiseErrorOccurred(CommunicationError.Internal, Messages.MessageUnexpectedReply, pe);
                                throw new OpenException(OpenError.Disconnected, module.Identifier, channel.Name);
                            }

                            // Open error
                            OpenError error = OpenError.Unspecified;
                            // Known error codes are cast directly, so the OpenError members carry
                            // the protocol's numeric codes; any unknown code becomes Unspecified.
                            if (Protocol.IsError(errCode)) error = (OpenError)errCode;

                            // The short text goes into the exception, the detailed text into the
                            // log.
                            String errMessage = Protocol.GetErrorText(errCode);
                            String errMessageDetailled = Protocol.GetErrorText(errCode, true);

                            Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Warning, reply, reply.Length,
                                                mNeutralResourceSet.GetString("ChannelOpenFailed"),
                                                module.Identifier, channel.Name, errMessageDetailled);

                            // A genuine open error leaves the connection up; only the
                            // malformed-reply paths stop it.
                            throw new OpenException(error, errMessage, module.Identifier, channel.Name);
                        }
                    default:
                        {
                            // Any other message id means the request/reply pairing is lost, so the
                            // connection is torn down.
                            Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, reply, reply.Length,
                                                mNeutralResourceSet.GetString("ChannelOpenFailed"), module.Identifier, channel.Name,
                                                mNeutralResourceSet.GetString("MessageUnexpectedReply"));
                            ProtocolException pe = new ProtocolException(Messages.MessageUnexpectedReply);
                            RaiseErrorOccurred(CommunicationError.Internal, Messages.MessageUnexpectedReply, pe);
                            throw new OpenException(OpenError.Disconnected, module.Identifier, channel.Name);
                        }
                }
            }
        }

        /// <summary>
        /// A unit that is already disposed returns at once without taking the lock. The socket is
        /// removed from the map before the close request is sent, so data still arriving for it is
        /// logged as being for an unknown socket. No failure is thrown: timeouts, disconnects and
        /// error replies are only logged, and malformed replies stop the connection through
        /// RaiseErrorOccurred.
        /// </summary>
        public void Close(CommunicationUnit unit)
        {
            if (unit.IsDisposed == true) return;

            lock (mConfigurationLock)
            {
                // Only units still registered produce a request, so a second Close for the same
                // socket sends nothing.
                if (mSockets.Remove(unit.Socket) == true)
                {
                    Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Closing channel {0}:{1} (0x{2:X4})...",
                                  unit.Module.Identifier, unit.Channel.Name, unit.Socket);

                    int index = 0;
                    // Three bytes: the close command followed by the 16-bit socket number.
                    byte[] buffer = new byte[3];

                    NetworkWriter.WriteToBuffer(buffer, ref index, Protocol.CMD_CLOSE);
                    NetworkWriter.WriteToBuffer(buffer, ref index, unit.Socket);

                    byte[] reply = null;
                    byte messageID;

                    try
                    {
                        // Drops leftover replies so the following Read pairs with this close
                        // request.
                        mOpenUnit.ClearMessages();
                        mOpenUnit.Write(buffer);
                        mOpenUnit.Read(out reply);
                    }
                    catch (ObjectDisposedException)
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Information,
                                      mNeutralResourceSet.GetString("ChannelCloseFailed"),
                                      unit.Module.Identifier, unit.Channel.Name, unit.Socket,
                                      mNeutralResourceSet.GetString("CloseErrorDisconnected"));
                        // The map entry is already gone, so the channel counts as closed locally
                        // even though the device did not confirm it.
                        return;
                    }
                    catch (TimeoutException)
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Information,
                                      mNeutralResourceSet.GetString("ChannelCloseFailed"),
                                      unit.Module.Identifier, unit.Channel.Name, unit.Socket,
                                      mNeutralResourceSet.GetString("CloseErrorTimeout"));
                        return;
                    }

                    index = 0;
                    messageID = NetworkReader.ReadByteFromBuffer(reply, ref index);

                    switch (messageID)
                    {
                        // Success reply: the close command echoed with the socket number.
                        case Protocol.CMD_CLOSE:
                            {
                                ushort socket = NetworkReader.ReadUInt16FromBuffer(reply, ref index);

                                // A different socket number means the reply belongs to another
                                // request; the connection is stopped.
                                if (socket != unit.Socket)
                                {
                                    Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, reply, reply.Length,
                                                        mNeutralResourceSet.GetString("ChannelCloseFailed"),
                                                        unit.Module.Identifier, unit.Channel.Name, unit.Socket,
                                                        mNeutralResourceSet.GetString("MessageUnexpectedReply"));
                                    ProtocolException pe = new ProtocolException(Messages.MessageUnexpectedReply);
                                    RaiseErrorOccurred(CommunicationError.Internal, Messages.MessageUnexpectedReply, pe);
                                    return;
                                }

                                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Closed channel {0}:{1} (0x{2:X4}).",
                                              unit.Module.Identifier, unit.Channel.Name, unit.Socket);
                                break;
                            }
                        // Error reply layout: error code, id of the failed request, and the socket
                        // number.
                        case Protocol.CMD_ERROR:
                            {
                                ushort errCode = NetworkReader.ReadUInt16FromBuffer(reply, ref index);
                                byte reqID = NetworkReader.ReadByteFromBuffer(reply, ref index);
                                ushort socket = NetworkReader.ReadUInt16FromBuffer(reply, ref index);

                                // The error must refer to this close request and this socket to be
                                // accepted as its answer.
                                if ((reqID != Protocol.CMD_CLOSE) || (socket != unit.Socket))
                                {
                                    Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, reply, reply.Length,
                                                        mNeutralResourceSet.GetString("ChannelCloseFailed"),
                                                        unit.Module.Identifier, unit.Channel.Name, unit.Socket,
                                                        mNeutralResourceSet.GetString("MessageUnexpectedReply"));
                                    ProtocolException pe = new ProtocolException(Messages.MessageUnexpectedReply);
                                    RaiseErrorOccurred(CommunicationError.Internal, Messages.MessageUnexpectedReply, pe);
                                    return;
                                }

                                // A close error is only logged in detail; the caller is not told.
                                String message = Protocol.GetErrorText(errCode, true);

                                Logbook.Write(LogCategory.Protocol, LogLevel.Warning,
                                              mNeutralResourceSet.GetString("ChannelCloseFailed"), unit.Module.Identifier,
                                              unit.Channel.Name, unit.Socket, message);
                                break;
                            }
                        default:
                            {
                                Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, reply, reply.Length,
                                                    mNeutralResourceSet.GetString("ChannelCloseFailed"),
                                                    unit.Module.Identifier, unit.Channel.Name, unit.Socket,
                                                    mNeutralResourceSet.GetString("MessageUnexpectedReply"));
                                ProtocolException pe = new ProtocolException(Messages.MessageUnexpectedReply);
                                RaiseErrorOccurred(CommunicationError.Internal, Messages.MessageUnexpectedReply, pe);
                                return;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the first length bytes, so the caller may reuse its buffer as soon as the call
        /// returns. Returns false for sockets not in the map, which covers every socket after
        /// StopCommunication has cleared it, so the queue is never touched once it is null. length
        /// must not exceed buffer.Length, or Array.Copy throws. A zero length is queued, but the
        /// write thread rejects it as an invalid send and stops communication.
        /// </summary>
        public Boolean SendMessage(UInt16 socket, Byte[] buffer, Int32 length)
        {
            lock (mConnectionLock)
            {
                if (mSockets.ContainsKey(socket) == true)
                {
                    Byte[] msg = new Byte[length];
                    Array.Copy(buffer, msg, length);
                    // The payload only waits here; framing with the length and socket header
                    // happens later on the write thread.
                    mWriteQueue.AddItem(new WriteRequest(socket, msg, length));
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A trigger is sent to pseudo-socket 0xFFFF as 2-byte target socket plus 1-byte code. This
        /// path does not take mConnectionLock: Open reaches it under the socket map's lock, which
        /// StopCommunication takes under mConnectionLock. The write queue is read once, as
        /// StopCommunication drops it before it clears the sockets.
        /// </summary>
        public Boolean SendTrigger(UInt16 socket, Byte triggers)
        {
            WaitQueue<WriteRequest> writeQueue = mWriteQueue;
            if ((writeQueue != null) && (mSockets.ContainsKey(socket) == true))
            {
                byte[] buffer = new byte[3];
                int index = 0;
                // A three-byte payload. After the write thread adds its four-byte header for
                // FLOW_SOCKET, the frame on the wire is 7 bytes.
                NetworkWriter.WriteToBuffer(buffer, ref index, socket);
                NetworkWriter.WriteToBuffer(buffer, ref index, triggers);
                writeQueue.AddItem(new WriteRequest(Protocol.FLOW_SOCKET, buffer, buffer.Length));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs three phases, each with its own error code: the handshake (NotReady), the
        /// controller heartbeat (InitFailed), and version, controller info and configuration
        /// (NoConfiguration). The status becomes Connected only after all of them succeed and the
        /// event thread has started. Any failure stops communication and rethrows as a
        /// ConnectException carrying the link info passed in.
        /// </summary>
        private void InitializeCommunication(String address, TimeSpan timeout, Dictionary<String, String> linkInfo)
        {
            // Start communication...
            try
            {
                StartCommunication(address, timeout);
            }
            catch (Exception e)
            {
                // False means no disconnect message is sent, which also keeps StopCommunication
                // from touching mOpenUnit; it is still null if the handshake failed before the
                // control units were created.
                StopCommunication(false);
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "{0} {1} ({2})",
                              mNeutralResourceSet.GetString("ConnectError"),
                              mNeutralResourceSet.GetString("ConnectErrorNotReady"), e.Message);
                throw new ConnectException(Messages.ConnectErrorNotReady, ConnectError.NotReady, address,
                                           timeout, linkInfo, e);
            }

            // Configure controller...
            try
            {
                // The heartbeat must be set before anything else is read from the controller.
                SetControllerTimeout(mControllerTimeout);
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Controller timeout: {0} ms.",
                              mControllerTimeout.TotalMilliseconds);
            }
            catch (Exception e)
            {
                // From here on the control sockets exist, so the device is told to disconnect.
                StopCommunication(true);
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "{0} {1} ({2})",
                              mNeutralResourceSet.GetString("ConnectError"),
                              mNeutralResourceSet.GetString("ConnectErrorInitFailed"), e.Message);
                throw new ConnectException(Messages.ConnectErrorInitFailed, ConnectError.InitFailed, address,
                                           timeout, linkInfo, e);
            }

            // Read configuration...
            try
            {
                // The order matters: ReadVersion sets mVersion, which ReadModules and ReadSockets
                // (inside ReadConfiguration) use to choose plain or extended commands.
                ReadVersion();
                ReadControllerInfo();
                ReadConfiguration();
            }
            catch (Exception e)
            {
                StopCommunication(true);
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "{0} {1} ({2})",
                              mNeutralResourceSet.GetString("ConnectError"),
                              mNeutralResourceSet.GetString("ConnectErrorNoConfiguration"), e.Message);
                throw new ConnectException(Messages.ConnectErrorNoConfiguration, ConnectError.NoConfiguration, address,
                                           timeout, linkInfo, e);
            }

            // Start event thread...
            mEventThread.Start();

            // The copy taken by Connect becomes the live link info; for the stream overload this
            // installs its empty dictionary.
            mLinkInfo = linkInfo;

            // Now we're connected :)
            mStatus = LinkStatus.Connected;
            // From this point IsConnected is true and RaiseErrorOccurred will raise errors.
            Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Connected.");
        }

        /// <summary>
        /// Gathers bytes in a buffer of MAX_MESSAGELENGTH. Each message starts with a 16-bit length
        /// (header included) and a 16-bit socket. The header is parsed once per message, the thread
        /// waits until the whole message has arrived, then the payload is copied out and dispatched
        /// and the remaining bytes are moved to the front. When no data arrives for mDeviceTimeout,
        /// or a receive fails, a Timeout error is raised; a bad header raises an Internal error.
        /// Either way the thread ends.
        /// </summary>
        private void ReadThreadFunction()
        {
            int bufferSize = Protocol.MAX_MESSAGELENGTH;
            int byteReceived = 0;
            int bytesRead = 0;
            int msgLength = 0;
            int lastLength = 0;
            UInt16 msgSocket = Protocol.INVALID_SOCKET;
            byte[] buffer = new byte[bufferSize];
            // Keeps up to the first 32 bytes of the last complete message, so an invalid header
            // can be logged next to what came before it.
            byte[] lastBuffer = new byte[32];
            // lastSent holds the tick count of the most recent receipt; lastCheck holds the time
            // of the last poll that found nothing while still inside the timeout.
            int lastSent = Environment.TickCount;
            int lastCheck = Environment.TickCount;

            try
            {
                // Checked once per iteration, so after StopCommunication changes the status the
                // thread exits within one poll.
                while ((mStatus == LinkStatus.Connecting) || (mStatus == LinkStatus.Connected))
                {
                    // When Poll reports no data, only the silence since the last receipt is
                    // examined; while it stays under mDeviceTimeout the loop simply polls again.
                    if (mLink.Poll(100))
                    {
                        try
                        {
                            bytesRead = mLink.Receive(buffer, byteReceived, bufferSize - byteReceived);
                        }
                        catch (Exception e)
                        {
                            // A failed receive counts as zero bytes and ends the thread through
                            // the timeout path below.
                            Logbook.Write(LogCategory.Protocol, LogLevel.Warning, e.Message);
                            bytesRead = 0;
                        }
                    }
                    else
                    {
                        int nowTicks = Environment.TickCount;
                        // Milliseconds times 10000 gives TimeSpan ticks of 100 ns; for example,
                        // 2500 ms becomes 25,000,000 ticks, which is 2.5 s.
                        TimeSpan tsSent = new TimeSpan((nowTicks - lastSent) * 10000);
                        TimeSpan tsCheck = new TimeSpan((nowTicks - lastCheck) * 10000);

                        // Only the time since the last receipt is compared with the limit; tsCheck
                        // appears only in the log line.
                        if (tsSent >= mDeviceTimeout)
                        {
                            Logbook.Write(LogCategory.Protocol, LogLevel.Information,
                                          "No message within {0}ms, last check {1}ms ago.", (int)tsSent.TotalMilliseconds,
                                          (int)tsCheck.TotalMilliseconds);
                            bytesRead = 0;
                        }
                        else
                        {
                            // Records this quiet poll so a later timeout log can say how long ago
                            // the last check ran.
                            lastCheck = nowTicks;
                            continue;
                        }
                    }

                    // A closed link, a receive failure and a silence timeout all arrive here and
                    // are all reported as Timeout, which RaiseErrorOccurred handles without
                    // sending a disconnect message.
                    if (bytesRead == 0)
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Error, mNeutralResourceSet.GetString("InstrumentTimeout"));
                        RaiseErrorOccurred(CommunicationError.Timeout, mNeutralResourceSet.GetString("InstrumentTimeout"), null);
                        return;
                    }

                    // Measured before lastSent is reset, so it is the pause between this receipt
                    // and the previous one.
                    TimeSpan gap = new TimeSpan((Environment.TickCount - lastSent) * 10000);

                    // Warns only when the pause is at least half the device timeout and also at
                    // least 3 s. With a 10 s timeout a 6 s gap is logged as 6000ms, 60%; with a 4
                    // s timeout a 2.5 s gap exceeds half the limit but is under 3 s, so nothing is
                    // logged.
                    if ((gap.TotalMilliseconds >= (mDeviceTimeout.TotalMilliseconds / 2)) &&
                        (gap >= TimeSpan.FromSeconds(3)))
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Warning,
                                        string.Format("Delayed message: {0}ms gap, {1} of timeout.",
                                 (int)gap.TotalMilliseconds,
                                 (gap.TotalMilliseconds / mDeviceTimeout.TotalMilliseconds).ToString("0%")));
                    }

                    lastSent = Environment.TickCount;
                    // New bytes are appended after those already held, since the receive wrote at
                    // offset byteReceived.
                    byteReceived += bytesRead;

                    // Loops because one receive can contain several complete messages.
                    while (byteReceived >= Protocol.LEN_HEADER)
                    {
                        // Both fields are reset only after a message is dispatched, so a partly
                        // received message keeps its header values across receives.
                        if ((msgLength == 0) && (msgSocket == Protocol.INVALID_SOCKET))
                        {
                            int index = 0;
                            msgLength = NetworkReader.ReadUInt16FromBuffer(buffer, ref index);
                            msgSocket = NetworkReader.ReadUInt16FromBuffer(buffer, ref index);

                            // The length includes the header. Zero, or a value that fills or
                            // exceeds the buffer, cannot be a valid message, so the stream is
                            // considered out of step and the connection is stopped.
                            if ((msgLength >= bufferSize) || (msgLength == 0))
                            {
                                Logbook.Write(LogCategory.Protocol, LogLevel.Error, mNeutralResourceSet.GetString("MessageInvalidHeader"),
                                              msgLength);
                                Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Information, buffer, byteReceived,
                                                    "Received message:");
                                Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Information, lastBuffer, lastLength,
                                                    "Previous message:");
                                ProtocolException pe = new ProtocolException(Messages.MessageInvalidHeader);
                                RaiseErrorOccurred(CommunicationError.Internal, Messages.MessageInvalidHeader, pe);
                                return;
                            }
                        }

                        // The message is incomplete; the next receive appends more bytes.
                        if (byteReceived < msgLength)
                            break;

                        // Empty trigger messages are only logged verbosely.
                        if ((msgLength == 7) && (msgSocket == Protocol.FLOW_SOCKET) && (buffer[6] == 0))
                            Logbook.WriteBinary(LogCategory.Capture, LogLevel.Verbose, buffer, msgLength,
                                                mNeutralResourceSet.GetString("MessageReceived"), msgLength);
                        else
                            Logbook.WriteBinary(LogCategory.Capture, LogLevel.Information, buffer, msgLength,
                                                mNeutralResourceSet.GetString("MessageReceived"), msgLength);

                        // The payload is copied into its own array because the receive buffer is
                        // reused for the next message.
                        int readSize = msgLength - Protocol.LEN_HEADER;
                        byte[] readBuffer = new byte[readSize];

                        Array.Copy(buffer, Protocol.LEN_HEADER, readBuffer, 0, readSize);

                        // Takes the smaller of 32 and the message length.
                        lastLength = (lastBuffer.Length < msgLength) ? lastBuffer.Length : msgLength;
                        Array.Copy(buffer, 0, lastBuffer, 0, lastLength);
                        // Moves the unread remainder to the front. For example, with 30 bytes held
                        // and a 12-byte message, 18 bytes move to offset 0 and byteReceived
                        // becomes 18.
                        Array.Copy(buffer, msgLength, buffer, 0, byteReceived - msgLength);

                        byteReceived -= msgLength;
                        // Runs on the read thread, so a slow unit delays all further reading.
                        Dispatch(msgSocket, readBuffer);

                        // Resetting both fields makes the next loop pass parse a fresh header.
                        msgLength = 0;
                        msgSocket = Protocol.INVALID_SOCKET;
                    }
                }
            }
            catch (Exception e)
            {
                // Any unexpected exception ends the thread and is reported as an Internal error,
                // which stops communication if it is connected.
                Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
                RaiseErrorOccurred(CommunicationError.Internal, e.Message, e);
            }
        }

        /// <summary>
        /// Payloads on FLOW_SOCKET are a series of 3-byte trigger pairs: a 16-bit target socket and
        /// a code. A zero code marks padding and ends processing, so a 6-byte payload with codes 5
        /// and 0 delivers exactly one trigger. Any other socket passes its whole payload to the
        /// unit registered for it. Unknown sockets are logged only at verbose level. A disposed
        /// unit ends processing of the current message silently.
        /// </summary>
        private void Dispatch(UInt16 socket, Byte[] buffer)
        {
            if (socket == Protocol.FLOW_SOCKET)
            {
                int pos = 0;

                // Triggers are received in pairs of socket + code.
                // Possibly several pairs are received in one go, so loop through the buffer
                // until a zero code is encountered.

                while (pos < buffer.Length)
                {
                    ushort s = NetworkReader.ReadUInt16FromBuffer(buffer, ref pos);
                    byte code = NetworkReader.ReadByteFromBuffer(buffer, ref pos); // Trigger code

                    if (code == 0)
                    {
                        // Here there is no more data, but some ZERO-padding
                        // to fill up the message to a certain minimum length.
                        return;
                    }

                    CommunicationUnit unit;

                    if (mSockets.TryGetValue(s, out unit))
                    {
                        try
                        {
                            unit.AddTrigger(code);
                        }
                        catch (ObjectDisposedException)
                        {
                            // The rest of this trigger payload is dropped once a target unit has
                            // been disposed.
                            return;
                        }
                    }
                    else
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Verbose, "Trigger for unknown socket 0x{0:X4}.", s);
                    }
                }
            }
            else
            {
                CommunicationUnit unit;

                if (mSockets.TryGetValue(socket, out unit))
                {
                    try
                    {
                        unit.AddMessage(buffer);
                    }
                    catch (ObjectDisposedException)
                    {
                        // A unit disposed between lookup and delivery loses the message without
                        // any error being raised.
                        return;
                    }
                }
                else Logbook.Write(LogCategory.Protocol, LogLevel.Verbose, "Message for unknown socket 0x{0:X4}.", socket);
            }
        }

        /// <summary>
        /// Waits up to 2000 for the next request and frames it into a reusable buffer. When the
        /// wait times out, it sends a 7-byte keep-alive instead: an empty trigger for the config
        /// socket on FLOW_SOCKET. It ends on Abort, on a send failure (silently), or on an invalid
        /// request (which raises an Internal error).
        /// </summary>
        private void WriteThreadFunction()
        {
            byte[] buffer = new byte[Protocol.MAX_MESSAGELENGTH];

            try
            {
                while ((mStatus == LinkStatus.Connecting) || (mStatus == LinkStatus.Connected))
                {
                    WriteRequest item = null;
                    WaitResult status = mWriteQueue.WaitForItem(out item, 2000);
                    switch (status)
                    {
                        case WaitResult.Success:
                            {
                                // The frame length counts the 4-byte header, so a 10-byte payload
                                // becomes a 14-byte frame.
                                int length = Protocol.LEN_HEADER + item.Length;
                                // Rejects an invalid socket, a missing buffer, a zero length, a
                                // length longer than the buffer, and any frame that would exceed
                                // MAX_MESSAGELENGTH. A rejection raises an Internal error, which
                                // stops the connection.
                                if ((item.Socket == Protocol.INVALID_SOCKET) || (item.Buffer == null) || (item.Length == 0) ||
                                    (item.Length > item.Buffer.Length) || (length > Protocol.MAX_MESSAGELENGTH))
                                {
                                    Logbook.Write(LogCategory.Protocol, LogLevel.Error,
                                                  mNeutralResourceSet.GetString("MessageInvalidSend") +
                                                  " Socket = {0}, Buffer = {1}, Length = {2}.", item.Socket, (item.Buffer != null),
                                                  item.Length);
                                    ProtocolException pe = new ProtocolException(Messages.MessageInvalidSend);
                                    RaiseErrorOccurred(CommunicationError.Internal, Messages.MessageInvalidSend, pe);
                                    return;
                                }

                                int index = 0;
                                // Header: the total length, then the target socket.
                                NetworkWriter.WriteToBuffer(buffer, ref index, (ushort)length);
                                NetworkWriter.WriteToBuffer(buffer, ref index, item.Socket);
                                // Only item.Length bytes are copied, so a larger request buffer is
                                // allowed.
                                Array.Copy(item.Buffer, 0, buffer, index, item.Length);
                                index += item.Length;

                                try
                                {
                                    Logbook.WriteBinary(LogCategory.Capture, LogLevel.Information, buffer, length,
                                                        mNeutralResourceSet.GetString("MessageSent"), length);
                                    mLink.Send(buffer, 0, length);
                                }
                                catch (Exception)
                                {
                                    // A failed send ends the thread without raising an error.
                                    return;
                                }
                                break;
                            }
                        // Keep-alive while idle: length 7, FLOW_SOCKET, the config socket and a
                        // zero code, the same shape the read thread logs only at verbose level.
                        case WaitResult.Timeout:
                            {
                                int index = 0;
                                int length = 7;
                                NetworkWriter.WriteToBuffer(buffer, ref index, (ushort)length);
                                NetworkWriter.WriteToBuffer(buffer, ref index, Protocol.FLOW_SOCKET);
                                NetworkWriter.WriteToBuffer(buffer, ref index, mConfigUnit.Socket);
                                NetworkWriter.WriteToBuffer(buffer, ref index, (byte)0);

                                try
                                {
                                    Logbook.WriteBinary(LogCategory.Capture, LogLevel.Verbose, buffer, length,
                                                        mNeutralResourceSet.GetString("MessageSent"), length);
                                    mLink.Send(buffer, 0, length);
                                }
                                catch (Exception)
                                {
                                    return;
                                }
                                break;
                            }
                        // Signalled by mWriteQueue.Abort in StopCommunication.
                        case WaitResult.Abort:
                            return;
                    }
                }
            }
            catch (Exception e)
            {
                Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
                RaiseErrorOccurred(CommunicationError.Internal, e.Message, e);
            }
        }

        /// <summary>
        /// Blocks on the event unit with no timeout. Each event starts with a message id byte and a
        /// 16-bit event id. A configuration-change event rereads the configuration and raises
        /// ConfigurationChanged only when modules were added or removed. Any other event is logged
        /// and, except for WrongSocket, raised as an error, which stops communication. The thread
        /// ends when the event unit is disposed or the status leaves Connecting/Connected.
        /// </summary>
        private void EventThreadFunction()
        {
            try
            {
                while ((mStatus == LinkStatus.Connecting) || (mStatus == LinkStatus.Connected))
                {
                    byte[] message = null;

                    try
                    {
                        // StopCommunication disposes the event unit, and the resulting
                        // ObjectDisposedException is the normal way out of this wait.
                        mEventUnit.Read(out message, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }

                    int index = 0;
                    // The message id is read only to move the index to the event id.
                    byte msgId = NetworkReader.ReadByteFromBuffer(message, ref index);
                    UInt16 eventId = NetworkReader.ReadUInt16FromBuffer(message, ref index);

                    if (eventId == Protocol.EVT_CONFIGCHANGE)
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Information, mNeutralResourceSet.GetString("EventConfigChange"));

                        List<ModuleDescriptor> newModules;
                        List<ModuleDescriptor> removedModules;
                        List<ModuleDescriptor> currentModules;

                        try
                        {
                            // Rereads under the configuration lock on this thread. A timeout or a
                            // disposed unit ends the thread quietly, without raising an error.
                            ReadConfiguration(out newModules, out removedModules, out currentModules);
                        }
                        catch (TimeoutException)
                        {
                            return;
                        }
                        catch (ObjectDisposedException)
                        {
                            return;
                        }

                        // A reread that finds no difference only writes a log line.
                        if (removedModules.Count > 0 || newModules.Count > 0)
                            RaiseConfigurationChanged(newModules, removedModules, currentModules);
                        else
                            Logbook.Write(LogCategory.Protocol, LogLevel.Information, "No changes detected.");
                    }
                    else
                    {
                        // The short text is used for the error event, the detailed text for the
                        // log.
                        String eventString = Protocol.GetEventText(eventId);
                        String eventStringDetailled = Protocol.GetEventText(eventId, true);

                        Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, message, message.Length,
                                            "{0} (0x{1:X4}).", eventStringDetailled, eventId);

                        CommunicationError error = CommunicationError.Unspecified;
                        // Known event ids are cast directly, so the CommunicationError members
                        // carry the protocol's event ids; unknown ids become Unspecified.
                        if (Protocol.IsEvent(eventId)) error = (CommunicationError)eventId;

                        // A WrongSocket event is only logged. Every other event goes through
                        // RaiseErrorOccurred and therefore ends the connection.
                        if (error != CommunicationError.WrongSocket)
                            RaiseErrorOccurred(error, eventString, null);
                    }
                }
            }
            catch (Exception e)
            {
                Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
                RaiseErrorOccurred(CommunicationError.Internal, e.Message, e);
            }
        }

        /// <summary>
        /// Connects a telnet client and reads the banner. If it contains either of two recognised
        /// vendor strings, it sends "/" and keeps the reply as the settings text. For the second
        /// vendor it also sends three configuration commands and quit, discarding the replies.
        /// Exceptions after the connect are logged and swallowed, and the client is then
        /// disconnected; a failing connect propagates to the caller.
        /// </summary>
        private void ReadLanCardSettings(String address, TimeSpan timeout, out String settings)
        {
            // Written through to the caller at once, so any early exit leaves empty settings.
            settings = "";

            LinkType type = PhysicalLinkFactory.GetLinkType(address);
            TelnetClient tc = new TelnetClient(type);

            // Send and receive use the device timeout; only the connect uses the caller's timeout.
            tc.ReceiveTimeout = (int)mDeviceTimeout.TotalMilliseconds;
            tc.SendTimeout = (int)mDeviceTimeout.TotalMilliseconds;
            tc.Connect(address, (int)timeout.TotalMilliseconds);

            try
            {
                String receive = tc.Receive();

                if ((receive.Contains("Agilent Technologies") == true) ||
                    (receive.Contains("HP JetDirect") == true))
                {
                    tc.Send("/");
                    settings = tc.Receive();

                    // Only the second banner gets the extra configuration commands before
                    // quitting.
                    if (receive.Contains("HP JetDirect") == true)
                    {
                        tc.Send("write-mode:eoi_push");
                        String junk = tc.Receive();
                        tc.Send("buffer-packing:off");
                        junk = tc.Receive();
                        tc.Send("other-protocols:1");
                        junk = tc.Receive();

                        tc.Send("quit");
                        junk = tc.Receive();
                    }
                }
            }
            catch (Exception e)
            {
                Logbook.Write(LogCategory.Protocol, LogLevel.Warning, e.ToString());
            }

            tc.Disconnect();
        }

        /// <summary>
        /// Sets the connect timeout on the link for the handshake and optionally negotiates TLS. It
        /// then sends the red card and reads back exactly its echo plus three 16-bit socket
        /// numbers, builds the three control units on those sockets, and switches the link to the
        /// device and write timeouts. Finally it creates the queue and threads, registers the
        /// control sockets and starts the write and read threads; the event thread is left for
        /// InitializeCommunication to start.
        /// </summary>
        private void StartCommunication(String address, TimeSpan timeout)
        {
            // During the handshake the caller's connect timeout applies; the device timeouts are
            // set only once it completes.
            mLink.ReceiveTimeout = (int)timeout.TotalMilliseconds;
            mLink.SendTimeout = (int)timeout.TotalMilliseconds;

            if (mTryTls == true && mLink.SupportsTls == true)
            {
                this.TryTls(address, timeout);
            }

            // Send red card.
            Logbook.WriteBinary(LogCategory.Capture, LogLevel.Information, Protocol.MSG_REDCARD, Protocol.MSG_REDCARD.Length,
                                mNeutralResourceSet.GetString("MessageSent"), Protocol.MSG_REDCARD.Length);
            // Sent directly on the link, because the write thread does not exist yet.
            mLink.Send(Protocol.MSG_REDCARD, 0, Protocol.MSG_REDCARD.Length);

            // Prepare receive buffer.
            int responseLength = Protocol.MSG_REDCARD.Length + 6;
            // Six extra bytes hold the config, event and open socket numbers, two bytes each.
            byte[] response = new byte[responseLength];

            int readSize = 0;
            int sizeRead = 0;

            // Receive response.
            while (readSize < responseLength)
            {
                // Loops because Receive may return fewer bytes than requested. A zero-byte read is
                // treated as a timeout, which InitializeCommunication reports as NotReady.
                sizeRead = mLink.Receive(response, readSize, responseLength - readSize);

                if (sizeRead == 0)
                {
                    throw new TimeoutException();
                }

                readSize += sizeRead;
            }

            Logbook.WriteBinary(LogCategory.Capture, LogLevel.Information, response, responseLength,
                                mNeutralResourceSet.GetString("MessageReceived"), responseLength);

            // Initialize local variables.
            UInt16 configSocket = Protocol.INVALID_SOCKET;
            UInt16 eventSocket = Protocol.INVALID_SOCKET;
            UInt16 openSocket = Protocol.INVALID_SOCKET;

            // Response is the red card followed by [CC] [EE] [OO],
            // with CC/EE/OO being config, event and open socket numbers.

            readSize = Protocol.MSG_REDCARD.Length;
            // Parsing starts right after the echoed red card; the echo itself is not compared.
            configSocket = NetworkReader.ReadUInt16FromBuffer(response, ref readSize);
            eventSocket = NetworkReader.ReadUInt16FromBuffer(response, ref readSize);
            openSocket = NetworkReader.ReadUInt16FromBuffer(response, ref readSize);

            Logbook.Write(LogCategory.Protocol, LogLevel.Verbose,
                          "Received redcard, config socket = 0x{0:X4}, event socket = 0x{1:X4}, open socket = 0x{2:X4}",
                           configSocket, eventSocket, openSocket);

            // Initialize protocol.
            ModuleDescriptor accessController = new ModuleDescriptor("LICOP", mLink.Address);

            // Fixed descriptors for the control channels, in the order name, output buffer count,
            // output size, input buffer count, input size; the event channel has no input buffers.
            ChannelDescriptor configChannel = new ChannelDescriptor("CONFIG", 1, 2048, 1, 128);
            ChannelDescriptor eventChannel = new ChannelDescriptor("EVENT", 1, 2048, 0, 0);

            ChannelDescriptor openChannel = new ChannelDescriptor("OPEN", 1, 2048, 1, 128);

            // All three control units share the access-controller descriptor, built from the link
            // address.
            mConfigUnit = new CommunicationUnit(this, accessController, configChannel, configSocket);
            mEventUnit = new CommunicationUnit(this, accessController, eventChannel, eventSocket);
            mOpenUnit = new CommunicationUnit(this, accessController, openChannel, openSocket);

            mLink.ReceiveTimeout = (int)mDeviceTimeout.TotalMilliseconds;
            // From here on, receives wait up to the device timeout and sends use the protocol's
            // fixed write timeout.
            mLink.SendTimeout = Protocol.WRITE_TIMEOUT;

            Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Device timeout: {0} ms.", mDeviceTimeout.TotalMilliseconds);

            // The queue must exist before the write thread starts, because that thread reads
            // mWriteQueue at once.
            mWriteQueue = new WaitQueue<WriteRequest>();
            mWriteThread = new Thread(WriteThreadFunction);
            mWriteThread.Name = "LicopWriteThread";
            // Background threads do not keep the process alive after the application exits.
            mWriteThread.IsBackground = true;
            mReadThread = new Thread(ReadThreadFunction);
            mReadThread.Name = "LicopReadThread";
            mReadThread.IsBackground = true;
            mEventThread = new Thread(EventThreadFunction);
            mEventThread.Name = "LicopEventThread";
            mEventThread.IsBackground = true;

            // The control sockets are registered before the read thread starts, so their first
            // replies are not dropped as belonging to unknown sockets.
            mSockets.Add(configSocket, mConfigUnit);
            mSockets.Add(eventSocket, mEventUnit);
            mSockets.Add(openSocket, mOpenUnit);

            // Both threads start while the status is still Connecting, which keeps their loops
            // running.
            mWriteThread.Start();
            mReadThread.Start();
        }

        /// <summary>
        /// Sends the TLS request and reads one reply of the accepted-response length. An accepting
        /// reply switches the link to TLS, and a denying reply keeps it plain. Anything else,
        /// including a receive failure, closes the link and opens a fresh one through Connect with
        /// initialisation off, so StartCommunication continues with the red card on the new link.
        /// </summary>
        private void TryTls(String address, TimeSpan timeout)
        {
            Logbook.Write(LogCategory.Protocol, LogLevel.Information, mNeutralResourceSet.GetString("ConnectTryTls"));

            // Try Tls.
            byte[] response = new byte[Protocol.MSG_TLS_FUS_RESPONSE.Length];

            Logbook.WriteBinary(LogCategory.Capture, LogLevel.Information, Protocol.MSG_TLS, Protocol.MSG_TLS.Length,
                                mNeutralResourceSet.GetString("MessageSent"), Protocol.MSG_TLS.Length);
            mLink.Send(Protocol.MSG_TLS, 0, Protocol.MSG_TLS.Length);

            // Receive TLS response from device.
            try
            {
                // A single receive; a reply split across several reads does not match and falls
                // through to the reconnect.
                int length = mLink.Receive(response, 0, response.Length);

                if ((length == Protocol.MSG_TLS_FUS_RESPONSE.Length) &&
                    (Enumerable.SequenceEqual(response, Protocol.MSG_TLS_FUS_RESPONSE) == true))
                {
                    Logbook.Write(LogCategory.Protocol, LogLevel.Information, mNeutralResourceSet.GetString("ConnectTryTlsSuccess"));

                    // After StartTls the red card and all later traffic travel over the TLS layer
                    // of the same link.
                    mLink.StartTls();

                    return;
                }
                else if ((length == Protocol.MSG_TLS_NUC_RESPONSE.Length) &&
                         (Enumerable.SequenceEqual(response, Protocol.MSG_TLS_NUC_RESPONSE) == true))
                {
                    Logbook.Write(LogCategory.Protocol, LogLevel.Information, mNeutralResourceSet.GetString("ConnectTryTlsDenied"));
                    // The device refused TLS, so the handshake continues unencrypted on the
                    // current link.
                    return;
                }
            }
            catch
            {
            }

            Logbook.Write(LogCategory.Protocol, LogLevel.Information, mNeutralResourceSet.GetString("ConnectTryTlsFailed"));

            this.Disconnect();
            // Disconnect leaves the link open while connecting, so the old link is closed here.
            try
            {
                mLink.Disconnect();
            }
            catch (Exception e)
            {
                Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
            }
            // Creates a new mLink. If this fails, the ConnectException leaves StartCommunication
            // and InitializeCommunication reports it as NotReady.
            this.Connect(address, timeout, false);
        }

        /// <summary>
        /// Does nothing once the status is Disconnected, so repeated calls are harmless. Setting
        /// Disconnecting makes every worker loop exit. Each worker thread is joined for up to 10 s,
        /// except the calling thread itself, so a worker that reports its own error does not wait
        /// for itself. The write thread is woken by aborting the queue and the event thread by
        /// disposing the event unit. It then optionally sends the disconnect message, closes the
        /// link and clears sockets, descriptors, link info and version.
        /// </summary>
        private void StopCommunication(Boolean disconnectFromDevice)
        {
            lock (mConnectionLock)
            {
                if (mStatus == LinkStatus.Disconnected) return;

                mStatus = LinkStatus.Disconnecting;
                // Thread hash codes are compared to recognise the calling thread, because Join on
                // the current thread would block for the full timeout.
                var currentThreadHash = Thread.CurrentThread.GetHashCode();

                // Stop threads...
                if ((mReadThread != null) && (currentThreadHash != mReadThread.GetHashCode()))
                {
                    try
                    {
                        // Unstarted or stopped threads are not joined; for example, the event
                        // thread is still unstarted when the handshake fails, and mEventUnit may
                        // then be null.
                        if ((mReadThread.ThreadState & (ThreadState.Unstarted | ThreadState.Stopped)) == 0)
                            mReadThread.Join(10000);
                    }
                    catch (Exception e)
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
                    }
                    mReadThread = null;
                }

                if ((mWriteThread != null) && (currentThreadHash != mWriteThread.GetHashCode()))
                {
                    try
                    {
                        if ((mWriteThread.ThreadState & (ThreadState.Unstarted | ThreadState.Stopped)) == 0)
                        {
                            mWriteQueue.Abort();
                            mWriteThread.Join(10000);
                        }
                    }
                    catch (Exception e)
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
                    }
                    // Set to null even if the thread never started, which is why SendTrigger
                    // checks for null.
                    mWriteQueue = null;
                    mWriteThread = null;
                }

                if ((mEventThread != null) && (currentThreadHash != mEventThread.GetHashCode()))
                {
                    try
                    {
                        if ((mEventThread.ThreadState & (ThreadState.Unstarted | ThreadState.Stopped)) == 0)
                        {
                            // Disposing the unit makes the infinite Read in EventThreadFunction
                            // throw ObjectDisposedException, which ends the loop.
                            mEventUnit.Dispose();
                            mEventThread.Join(10000);
                        }
                    }
                    catch (Exception e)
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
                    }
                    mEventThread = null;
                }

                // Red card.
                if (disconnectFromDevice == true)
                {
                    // Five bytes: length 5, the open socket, and the disconnect command. They are
                    // written directly to the link because the write thread has already stopped.
                    int redLength = 5;
                    byte[] redByte = new byte[redLength];
                    int redIndex = 0;

                    NetworkWriter.WriteToBuffer(redByte, ref redIndex, (ushort)redLength);
                    NetworkWriter.WriteToBuffer(redByte, ref redIndex, mOpenUnit.Socket);
                    NetworkWriter.WriteToBuffer(redByte, ref redIndex, Protocol.CMD_DISCONNECT);

                    try
                    {
                        Logbook.WriteBinary(LogCategory.Capture, LogLevel.Information, redByte, redLength,
                                            mNeutralResourceSet.GetString("MessageSent"), redLength);
                        mLink.Send(redByte, 0, redLength);
                    }
                    catch (Exception e)
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
                    }
                }

                // Close connection.
                try
                {
                    // The link is closed whether or not the disconnect message was sent; failures
                    // are only logged.
                    mLink.Disconnect();
                }
                catch (Exception e)
                {
                    Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
                }

                // With the socket map empty, SendMessage and SendTrigger return false and Dispatch
                // treats all data as belonging to unknown sockets.
                mSockets.Clear();
                mDescriptors.Clear();
                mLinkInfo.Clear();

                mVersion = null;

                // Only now can a new Connect start cleanly; Disconnect and RaiseErrorOccurred also
                // check this status.
                mStatus = LinkStatus.Disconnected;
            }
        }

        /// <summary>
        /// Sends the heartbeat command with the timeout cast to a 16-bit count of whole seconds, so
        /// 7.9 s becomes 7. The reply is read only to complete the exchange; its contents are not
        /// checked, and a timeout makes initialisation fail.
        /// </summary>
        private void SetControllerTimeout(TimeSpan timeout)
        {
            byte[] buffer = new byte[3];

            int index = 0;
            NetworkWriter.WriteToBuffer(buffer, ref index, Protocol.CMD_HEARTBEAT);
            NetworkWriter.WriteToBuffer(buffer, ref index, (ushort)timeout.TotalSeconds);

            mConfigUnit.Write(buffer);
            buffer = null;
            mConfigUnit.Read(out buffer);
        }

        /// <summary>
        /// Runs the full reread and discards the change lists, which only matter to the event
        /// thread.
        /// </summary>
        private void ReadConfiguration()
        {
            List<ModuleDescriptor> addedModules;
            List<ModuleDescriptor> removedModules;
            List<ModuleDescriptor> currentModules;
            ReadConfiguration(out addedModules, out removedModules, out currentModules);
        }

        /// <summary>
        /// Lists masters, then slaves, and diffs the result against mDescriptors. Removed modules
        /// leave both maps. New modules have their channels read, and any without channels are
        /// dropped from both the current and added lists. Finally the open-socket list is compared
        /// with mSockets: a non-control socket the device no longer reports marks its module as
        /// cleared, reported as both removed and added.
        /// </summary>
        private void ReadConfiguration(out List<ModuleDescriptor> addedModules, out List<ModuleDescriptor> removedModules, out List<ModuleDescriptor> currentModules)
        {
            lock (mConfigurationLock)
            {
                // This list becomes the currentModules result, so slave modules are appended to it
                // in place.
                currentModules = ReadModules(ModuleType.Master);

                List<ModuleDescriptor> slaveModules = ReadModules(ModuleType.Slave);

                if (currentModules.Count > 0 || slaveModules.Count > 0)
                {
                    currentModules.AddRange(slaveModules);
                }

                // Computed before any additions, so these are modules known earlier that the
                // device no longer reports.
                removedModules = mDescriptors.GetRemovedModules(currentModules);

                foreach (ModuleDescriptor md in removedModules)
                {
                    Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Removed module: {0}.", md.Identifier);
                    // The module is dropped from the socket map and from the descriptor map, so
                    // Open refuses it from now on.
                    mSockets.Remove(md);
                    mDescriptors.Remove(md);
                }

                // Modules the device reports that mDescriptors does not yet hold.
                addedModules = mDescriptors.GetNewModules(currentModules);

                // The list shrinks inside the loop, so count and i are stepped back together. For
                // example, with [A, B, C] and B having no channels, B is removed at i = 1, count
                // becomes 2, i goes back to 1, and C is examined next.
                int count = addedModules.Count;
                for (int i = 0; i < count; i++)
                {
                    ModuleDescriptor md = addedModules[i];
                    List<ChannelDescriptor> channels = ReadChannels(md);

                    if (channels.Count > 0)
                    {
                        Logbook.Write(LogCategory.Protocol, LogLevel.Information, "New module: {0}.", md.Identifier);

                        mDescriptors.Add(md, channels);
                    }
                    else
                    {
                        currentModules.Remove(md);
                        addedModules.Remove(md);

                        count--;
                        i--;
                    }
                }

                // Asked through the open unit, unlike the module and channel queries, which use
                // the config unit.
                List<UInt16> currentSockets = ReadSockets();
                List<UInt16> removedSockets = mSockets.GetRemovedSockets(currentSockets);

                foreach (UInt16 socket in removedSockets)
                {
                    CommunicationUnit unit = null;

                    if (mSockets.TryGetValue(socket, out unit) == true)
                    {
                        // The three control sockets are skipped, because losing them does not
                        // affect any module.
                        if (unit.IsControl == true)
                        {
                            continue;
                        }

                        // The module is dropped from the socket map and reported as both removed
                        // and added, so listeners see it leave and return. Its entry in
                        // mDescriptors stays, and its channels are not reread.
                        if (removedModules.Contains(unit.Module) == false)
                        {
                            mSockets.Remove(unit.Module);
                            removedModules.Add(unit.Module);
                            addedModules.Add(unit.Module);
                            Logbook.Write(LogCategory.Protocol, LogLevel.Warning, "Cleared module: {0}.", unit.Module.Identifier);
                        }
                    }
                }

                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Available modules: {0}.", currentModules.Count);
            }
        }

        /// <summary>
        /// Sends the controller command on the config unit. An error reply is accepted silently;
        /// any other reply is parsed as controller count, connected-controller count and free RAM,
        /// and only the first and last of these are logged.
        /// </summary>
        private void ReadControllerInfo()
        {
            byte[] buffer = new byte[1];

            int index = 0;
            NetworkWriter.WriteToBuffer(buffer, ref index, Protocol.CMD_CONTROLLER);

            mConfigUnit.Write(buffer);
            buffer = null;
            mConfigUnit.Read(out buffer);

            index = 0;
            byte messageID = NetworkReader.ReadByteFromBuffer(buffer, ref index);

            if (messageID != Protocol.CMD_ERROR)
            {
                byte numControllers = NetworkReader.ReadByteFromBuffer(buffer, ref index);
                // Read only to move the index to the free-RAM field.
                byte connectedControllers = NetworkReader.ReadByteFromBuffer(buffer, ref index);
                UInt16 freeRAM = NetworkReader.ReadUInt16FromBuffer(buffer, ref index);

                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Controllers at access point: {0}.",
                              numControllers);
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Free RAM at access point: {0} KB.",
                              freeRAM);
            }
        }

        /// <summary>
        /// Only a reply carrying the version command sets mVersion. Any other reply leaves it null,
        /// and later commands are chosen by comparing with that value.
        /// </summary>
        private void ReadVersion()
        {
            byte[] buffer = new byte[1];

            int index = 0;
            NetworkWriter.WriteToBuffer(buffer, ref index, Protocol.CMD_VERSION);

            mConfigUnit.Write(buffer);
            buffer = null;
            mConfigUnit.Read(out buffer);

            index = 0;
            byte messageID = NetworkReader.ReadByteFromBuffer(buffer, ref index);

            if (messageID == Protocol.CMD_VERSION)
            {
                String version = NetworkReader.ReadStringFromBuffer(buffer, ref index);

                mVersion = new ProtocolVersion(version);

                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "Protocol version: {0}.", mVersion);
            }
        }

        /// <summary>
        /// Walks the device's module list one descriptor at a time: a first request, then next
        /// requests naming the last module received. Masters use the extended commands from
        /// protocol version B.3.0 on, and slaves use the slave commands. The walk ends on the
        /// last-module or unknown-command error. An unknown-module error restarts it from the first
        /// descriptor with an emptied list. Any other reply throws a ProtocolException.
        /// </summary>
        private List<ModuleDescriptor> ReadModules(ModuleType modType)
        {
            List<ModuleDescriptor> modules = new List<ModuleDescriptor>();
            ModuleDescriptor module = null;

            int index = 0;
            byte[] buffer = new byte[1 + 8 + 8 + 2 + 14];
            byte messageID = ((modType == ModuleType.Master) ? ((mVersion >= new ProtocolVersion("B", 3, 0)) ? Protocol.CMD_FIRSTMODULEDESC_EX : Protocol.CMD_FIRSTMODULEDESC) : Protocol.CMD_FIRSTSLAVEDESC);

            NetworkWriter.WriteToBuffer(buffer, ref index, messageID);

            // Only the one command byte is sent for the first request.
            mConfigUnit.Write(buffer, index);

            while (true)
            {
                byte[] reply = null;

                // Each loop pass reads exactly one reply, matching the one request written before
                // it.
                mConfigUnit.Read(out reply);

                index = 0;
                messageID = NetworkReader.ReadByteFromBuffer(reply, ref index);

                switch (messageID)
                {
                    case Protocol.CMD_FIRSTMODULEDESC:
                    case Protocol.CMD_NEXTMODULEDESC:
                    case Protocol.CMD_FIRSTSLAVEDESC:
                    case Protocol.CMD_NEXTSLAVEDESC:
                    case Protocol.CMD_FIRSTMODULEDESC_EX:
                    case Protocol.CMD_NEXTMODULEDESC_EX:
                        {
                            String type = NetworkReader.ReadStringFromBuffer(reply, ref index);
                            String serial = NetworkReader.ReadStringFromBuffer(reply, ref index);
                            bool masterAddr = false;
                            // Extended replies carry one more byte after the serial; the value 1
                            // marks the module's master address flag.
                            if (messageID == Protocol.CMD_FIRSTMODULEDESC_EX || messageID == Protocol.CMD_NEXTMODULEDESC_EX)
                            {
                                masterAddr = (NetworkReader.ReadByteFromBuffer(reply, ref index) == 1 ? true : false);
                            }

                            // An empty or blank serial is only warned about; the module is still
                            // added.
                            if (String.IsNullOrWhiteSpace(serial))
                            {
                                Logbook.Write(LogCategory.Protocol, LogLevel.Warning, "Received empty serial number for module {0}", type);
                            }

                            // The slave flag comes from which list is being walked, not from the
                            // reply.
                            module = new ModuleDescriptor(type, serial, modType == ModuleType.Slave, masterAddr);
                            modules.Add(module);

                            Logbook.Write(LogCategory.Protocol, LogLevel.Verbose, "Module: {0}.", module.ToString());
                            break;
                        }
                    case Protocol.CMD_ERROR:
                        {
                            int errCode = NetworkReader.ReadUInt16FromBuffer(reply, ref index);

                            switch (errCode)
                            {
                                case Protocol.ERR_LASTMODULE:
                                    {
                                        return modules;
                                    }
                                // Treated like the end of the list, returning whatever has been
                                // collected so far.
                                case Protocol.ERR_UNKNOWNCOMMAND:
                                    {
                                        return modules;
                                    }
                                case Protocol.ERR_UNKNOWNMODULE:
                                    {
                                        // Some aberration like a pre-existing not-yet-discovered expansion node:
                                        // Read Type, Serial, then retry.
                                        messageID = NetworkReader.ReadByteFromBuffer(reply, ref index);
                                        // Read only for the log line; the enumeration restarts
                                        // regardless of which module is named.
                                        String type = NetworkReader.ReadStringFromBuffer(reply, ref index);
                                        String serial = NetworkReader.ReadStringFromBuffer(reply, ref index);

                                        Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Information, reply, reply.Length,
                                                            "Unknown Module: {0}:{1}.", type, serial);

                                        index = 0;
                                        messageID = ((modType == ModuleType.Master) ? ((mVersion >= new ProtocolVersion("B", 3, 0)) ? Protocol.CMD_FIRSTMODULEDESC_EX : Protocol.CMD_FIRSTMODULEDESC) : Protocol.CMD_FIRSTSLAVEDESC);

                                        NetworkWriter.WriteToBuffer(buffer, ref index, messageID);

                                        mConfigUnit.Write(buffer, index);
                                        // The partial list belongs to the abandoned walk, so it is
                                        // emptied before the restarted first request's reply is
                                        // read.
                                        modules.Clear();
                                        continue;
                                    }
                                default:
                                    {
                                        ProtocolException pe = new ProtocolException(Messages.MessageUnexpectedReply);
                                        Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, reply, reply.Length,
                                                            mNeutralResourceSet.GetString("MessageUnexpectedReply") + " ErrCode: " +
                                                            errCode.ToString("X2"));
                                        // The error code is logged in hexadecimal before the
                                        // exception ends the enumeration.
                                        throw pe;
                                    }
                            }
                        }
                    default:
                        {
                            ProtocolException pe = new ProtocolException(Messages.MessageUnexpectedReply);
                            Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, reply, reply.Length,
                                                mNeutralResourceSet.GetString("MessageUnexpectedReply"));
                            throw pe;
                        }
                }

                // The next request names the module just added, so the device continues after it;
                // the buffer is reused and only index bytes are sent.
                index = 0;
                messageID = ((modType == ModuleType.Master) ? ((mVersion >= new ProtocolVersion("B", 3, 0)) ? Protocol.CMD_NEXTMODULEDESC_EX : Protocol.CMD_NEXTMODULEDESC) : Protocol.CMD_NEXTSLAVEDESC);

                NetworkWriter.WriteToBuffer(buffer, ref index, messageID);
                NetworkWriter.WriteToBuffer(buffer, ref index, module.Type);
                NetworkWriter.WriteToBuffer(buffer, ref index, module.Serial);

                mConfigUnit.Write(buffer, index);
            }
        }

        /// <summary>
        /// Walks one module's channels the same way: a first request naming the module, then next
        /// requests naming the module and the last channel. A last-channel error ends the walk. An
        /// unknown-module error returns an empty list, which ReadConfiguration treats as a module
        /// to drop. Any other reply throws.
        /// </summary>
        private List<ChannelDescriptor> ReadChannels(ModuleDescriptor module)
        {
            List<ChannelDescriptor> channels = new List<ChannelDescriptor>();
            ChannelDescriptor channel = null;

            int index = 0;
            // Sized for the longest request, the next request with type, serial and channel name;
            // only index bytes are sent.
            byte[] buffer = new byte[57];
            byte messageID = Protocol.CMD_FIRSTCUDESC;

            NetworkWriter.WriteToBuffer(buffer, ref index, messageID);
            NetworkWriter.WriteToBuffer(buffer, ref index, module.Type);
            NetworkWriter.WriteToBuffer(buffer, ref index, module.Serial);

            mConfigUnit.Write(buffer, index);

            while (true)
            {
                byte[] reply = null;

                mConfigUnit.Read(out reply);

                index = 0;
                messageID = NetworkReader.ReadByteFromBuffer(reply, ref index);

                switch (messageID)
                {
                    case Protocol.CMD_FIRSTCUDESC:
                    case Protocol.CMD_NEXTCUDESC:
                        {
                            String type = NetworkReader.ReadStringFromBuffer(reply, ref index);
                            String serial = NetworkReader.ReadStringFromBuffer(reply, ref index);
                            String name = NetworkReader.ReadStringFromBuffer(reply, ref index);
                            byte numOutBuffers = NetworkReader.ReadByteFromBuffer(reply, ref index);
                            UInt16 outBufferSize = NetworkReader.ReadUInt16FromBuffer(reply, ref index);
                            byte numInBuffers = NetworkReader.ReadByteFromBuffer(reply, ref index);
                            UInt16 inBufferSize = NetworkReader.ReadUInt16FromBuffer(reply, ref index);

                            // The buffer values become part of the descriptor, and Open later
                            // sends them back unchanged.
                            channel = new ChannelDescriptor(name, numOutBuffers, outBufferSize, numInBuffers, inBufferSize);
                            channels.Add(channel);

                            Logbook.Write(LogCategory.Protocol, LogLevel.Verbose,
                                          "Channel: {0} (Out {1}*{2}, In {3}*{4}).",
                                           name, numOutBuffers, outBufferSize, numInBuffers, inBufferSize);
                            break;
                        }
                    case Protocol.CMD_ERROR:
                        {
                            int errCode = NetworkReader.ReadUInt16FromBuffer(reply, ref index);

                            switch (errCode)
                            {
                                case Protocol.ERR_LASTCU:
                                    return channels;

                                case Protocol.ERR_UNKNOWNMODULE:
                                    {
                                        // Some aberration like a pre-existing not-yet-discovered expansion node:
                                        // Read Type, Serial.
                                        messageID = NetworkReader.ReadByteFromBuffer(reply, ref index);
                                        String type = NetworkReader.ReadStringFromBuffer(reply, ref index);
                                        String serial = NetworkReader.ReadStringFromBuffer(reply, ref index);

                                        Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Information, reply, reply.Length,
                                                            "Unknown Module: {0}:{1}.", type, serial);

                                        // Any channels already collected are discarded, so the
                                        // whole module counts as having no channels.
                                        channels.Clear();
                                        return channels;
                                    }
                                default:
                                    {
                                        ProtocolException pe = new ProtocolException(Messages.MessageUnexpectedReply);
                                        Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, reply, reply.Length,
                                                            mNeutralResourceSet.GetString("MessageUnexpectedReply"));
                                        throw pe;
                                    }
                            }
                        }
                    default:
                        {
                            ProtocolException pe = new ProtocolException(Messages.MessageUnexpectedReply);
                            Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, reply, reply.Length,
                                                mNeutralResourceSet.GetString("MessageUnexpectedReply"));
                            throw pe;
                        }
                }

                index = 0;
                // Names the last channel received so the device returns the one after it.
                NetworkWriter.WriteToBuffer(buffer, ref index, Protocol.CMD_NEXTCUDESC);
                NetworkWriter.WriteToBuffer(buffer, ref index, module.Type);
                NetworkWriter.WriteToBuffer(buffer, ref index, module.Serial);
                NetworkWriter.WriteToBuffer(buffer, ref index, channel.Name);

                mConfigUnit.Write(buffer, index);
            }
        }

        /// <summary>
        /// Uses the extended open-sockets command from protocol version B.1.0 on and the older one
        /// otherwise. Both replies are read the same way: the message id, then 16-bit socket
        /// numbers until the end of the buffer, so a 7-byte reply yields three sockets.
        /// </summary>
        private List<UInt16> ReadSockets()
        {
            List<UInt16> currentSockets = new List<ushort>();
            byte[] cbuffer = new byte[1];
            byte cmd = 0;

            if (mVersion >= new ProtocolVersion("B", 1, 0))
            {
                cmd = Protocol.CMD_OPENSOCKETS_EX;
            }
            else
            {
                // Older controller versions only support the older request.
                cmd = Protocol.CMD_OPENSOCKETS;
            }

            int index = 0;
            NetworkWriter.WriteToBuffer(cbuffer, ref index, cmd);
            // Sent on the open unit without clearing old messages first, unlike Open and Close.
            mOpenUnit.Write(cbuffer);
            cbuffer = null;
            mOpenUnit.Read(out cbuffer);

            index = 0;

            byte messageID = NetworkReader.ReadByteFromBuffer(cbuffer, ref index);

            switch (messageID)
            {
                case Protocol.CMD_OPENSOCKETS:
                case Protocol.CMD_OPENSOCKETS_EX:
                    {
                        while (index < cbuffer.Length)
                        {
                            UInt16 socket = NetworkReader.ReadUInt16FromBuffer(cbuffer, ref index);
                            currentSockets.Add(socket);
                        }
                        break;
                    }
                default:
                    {
                        ProtocolException pe = new ProtocolException(Messages.MessageUnexpectedReply);
                        Logbook.WriteBinary(LogCategory.Protocol, LogLevel.Error, cbuffer, cbuffer.Length,
                                            mNeutralResourceSet.GetString("MessageUnexpectedReply"));
                        throw pe;
                    }
            }

            return currentSockets;
        }

        /// <summary>
        /// Converts the three module lists to identifier arrays and invokes the handlers on the
        /// calling thread, the event thread. A handler exception is logged and reported as an
        /// Internal error, which stops communication.
        /// </summary>
        private void RaiseConfigurationChanged(List<ModuleDescriptor> newModules, List<ModuleDescriptor> removedModules,
                                               List<ModuleDescriptor> currentModules)
        {
            Converter<ModuleDescriptor, string> func = (desc => desc.Identifier);

            String[] addedArray = newModules.ConvertAll(func).ToArray();
            String[] removedArray = removedModules.ConvertAll(func).ToArray();
            String[] currentArray = currentModules.ConvertAll(func).ToArray();

            try
            {
                ConfigurationChanged(this, new ConfigurationEventArgs(addedArray, removedArray, currentArray));
            }
            catch (Exception e)
            {
                Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
                Logbook.Write(LogCategory.Protocol, LogLevel.Error, mNeutralResourceSet.GetString("InstrumentConfigChangeFailed"));

                RaiseErrorOccurred(CommunicationError.Internal, Messages.InstrumentConfigChangeFailed, e);
            }
        }

        /// <summary>
        /// Acts only while Connected, so failures during the handshake and any errors after the
        /// first one are not raised. The connection is stopped under mConnectionLock; a Timeout
        /// skips the disconnect message, since the device is presumed unreachable. The event is
        /// raised only after the lock is released, and handler exceptions are logged.
        /// </summary>
        private void RaiseErrorOccurred(CommunicationError error, String message, Exception innerException)
        {
            Boolean doRaise = false;

            lock (mConnectionLock)
            {
                if (mStatus == LinkStatus.Connected)
                {
                    doRaise = true;

                    Boolean doDisconnect = (error != CommunicationError.Timeout);
                    // When this runs on a worker thread, StopCommunication skips joining that
                    // thread and joins only the others.
                    StopCommunication(doDisconnect);
                }
            }

            if (doRaise == true)
            {
                try
                {
                    ErrorOccurred(this, new ErrorEventArgs(error, message, innerException));
                }
                catch (Exception e)
                {
                    Logbook.Write(LogCategory.Protocol, LogLevel.Error, e.ToString());
                    Logbook.Write(LogCategory.Protocol, LogLevel.Error, mNeutralResourceSet.GetString("InstrumentErrorOccurredFailed"));
                }
            }
        }

        /// <summary>
        /// Splits on line feeds. A line with a colon gives a trimmed label (text before the first
        /// colon) and a trimmed value (text after it); empty labels are ignored and the first
        /// occurrence of a label wins. A line without a colon is appended to the Controllers value,
        /// comma-separated, but only while that is the current label and the line parses as an IP
        /// address. Trimming drops carriage returns, so "Mode: auto\r" gives Mode = auto. A null
        /// text throws inside the try and leaves the dictionary empty.
        /// </summary>
        private static void ParseLinkSettings(String linkSettings, Dictionary<String, String> linkInfo)
        {
            try
            {
                String currentLabel = "";

                String[] lines = linkSettings.Split('\n');
                foreach (String line in lines)
                {
                    if (line.Contains(":") == true)
                    {
                        int index = line.IndexOf(':');

                        // Only the first colon splits the line, so "Type: A:1" gives label Type
                        // and value "A:1".
                        String label = line.Substring(0, index).Trim();
                        String info = "";

                        // A colon at the very end of the line leaves the value empty.
                        if (index < line.Length - 1)
                            info = line.Substring(index + 1).Trim();

                        if ((label != "") && (!linkInfo.ContainsKey(label)))
                        {
                            linkInfo.Add(label, info);
                            // A duplicate label does not change currentLabel, so continuation
                            // lines still go to the label added before it.
                            currentLabel = label;
                        }

                    }
                    else  // continuation line for "Controllers:" key
                    {
                        if (currentLabel == "Controllers")
                        {
                            String trimmed = line.Trim();
                            IPAddress ip = null;
                            if (IPAddress.TryParse(trimmed, out ip))
                                linkInfo[currentLabel] = linkInfo[currentLabel] + ", " + trimmed;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any error discards partly parsed entries, so the caller gets either a complete
                // result or an empty one.
                linkInfo.Clear();
                Logbook.Write(LogCategory.Protocol, LogLevel.Warning, e.ToString());
            }
        }

        /// <summary>
        /// Builds the log banner from the assembly version and the product, description and
        /// file-version attributes. Attributes that are missing leave empty text.
        /// </summary>
        private static String GetAssemblyInfoText()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            String version = assembly.GetName().Version.ToString();
            String name = "";
            String description = "";
            String fileVersion = "";
            foreach (object attr in assembly.GetCustomAttributes(false))
            {
                if (attr is AssemblyProductAttribute)
                    name = (attr as AssemblyProductAttribute).Product;
                else if (attr is AssemblyDescriptionAttribute)
                    description = (attr as AssemblyDescriptionAttribute).Description;
                else if (attr is AssemblyFileVersionAttribute)
                    fileVersion = (attr as AssemblyFileVersionAttribute).Version;
            }

            String labelInfo = "unlabeled";
            int textPos = description.IndexOf("LICOP_");
            // Requires the marker after the first character, so a description that starts with it
            // still yields "unlabeled"; otherwise everything from the marker to the end becomes
            // the label.
            if (textPos > 0)
                labelInfo = description.Substring(textPos);

            return String.Format("{0} {1}, File Version {2}, {3}", name, version, fileVersion, labelInfo);
        }

        /// <summary>
        /// The lifecycle order used by the worker loops: they run in the first two states and exit
        /// in the last two.
        /// </summary>
        private enum LinkStatus
        {
            Connecting,
            Connected,
            Disconnecting,
            Disconnected
        }

        /// <summary>
        /// One queued send. Length may be smaller than Buffer.Length; the write thread checks both
        /// before framing.
        /// </summary>
        private class WriteRequest
        {
            public readonly UInt16 Socket;

            public readonly Byte[] Buffer;

            public readonly Int32 Length;

            public WriteRequest(UInt16 socket, Byte[] buffer, Int32 length)
            {
                this.Socket = socket;
                this.Buffer = buffer;
                this.Length = length;
            }
        }

        /// <summary>
        /// Selects the command family in ReadModules and sets the slave flag on each module
        /// descriptor.
        /// </summary>
        private enum ModuleType
        {
            Master,
            Slave
        }
    }
}
