/*
 * Connects to a lab instrument through a ProtocolHandler, using either an address string or a
 * pollable byte stream. It caches the handler's module list and builds Module objects from those
 * descriptors on request. All mutable state (mProtocolHandler, mModules, mAddress) is read and
 * written under mLock, and queries treat a non-null mProtocolHandler as the connected state.
 * Handler events are forwarded: an error tears down the cached state before ErrorOccurred is
 * raised, and a configuration change refreshes the module list before ConfigurationChanged is
 * raised. Module queries return empty results until Connect succeeds, and Disconnect or a handler
 * error returns the instance to that empty state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

using Agilent.Licop.Logging;
using IPollableStream = Agilent.Licop.Data.IPollableStream;
using PhysicalLinkToByteStreamAdapter = Agilent.Licop.Data.PhysicalLinkToByteStreamAdapter;

namespace Agilent.Licop
{
    public class Instrument : IInstrument
    {
        /// <summary>
        /// Raised only if a handler was still attached when its error arrived; by then the handler
        /// is detached and cleared, so IsConnected is false and Connect may be called again.
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorOccurred;
        /// <summary>
        /// Raised after mModules has been refreshed from the handler, so GetModuleIdentifiers and
        /// NumModules already reflect the new configuration inside subscribers.
        /// </summary>
        public event EventHandler<ConfigurationEventArgs> ConfigurationChanged;

        /// <summary>
        /// Used by the parameterless constructor; both values lie inside the 3 s to 3600 s range
        /// that Init enforces.
        /// </summary>
        private readonly TimeSpan mDefaultDeviceTimeout = TimeSpan.FromSeconds(30);
        private readonly TimeSpan mDefaultControllerTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Passed to every ProtocolHandler this instance creates and never changed after Init.
        /// </summary>
        private TimeSpan mDeviceTimeout;
        private TimeSpan mControllerTimeout;

        private string mAddress;
        /// <summary>
        /// Non-null means a connection attempt succeeded and has not yet been torn down by
        /// Disconnect or an error; Connect refuses to run while it is set, even if the link itself
        /// has dropped.
        /// </summary>
        private ProtocolHandler mProtocolHandler;
        /// <summary>
        /// Snapshot of the handler's modules taken at connect time and refreshed on configuration
        /// change; index 0 is treated as the access point. Null whenever mProtocolHandler is null,
        /// so readers check the handler first.
        /// </summary>
        private List<ModuleDescriptor> mModules;

        /// <summary>
        /// Guards the three connection fields above; Monitor locks are reentrant, so methods that
        /// call each other while holding it, such as CreateModules calling CreateModule, do not
        /// deadlock.
        /// </summary>
        private object mLock;

        public Instrument()
        {
            Init(mDefaultDeviceTimeout, mDefaultControllerTimeout);
        }

        public Instrument(TimeSpan deviceTimeout, TimeSpan controllerTimeout)
        {
            Init(deviceTimeout, controllerTimeout);
        }

        /// <summary>
        /// Values are milliseconds; e.g. 2000 becomes 2 s and Init throws, while 3000 is accepted.
        /// </summary>
        public Instrument(int deviceTimeout, int controllerTimeout)
            : this(TimeSpan.FromMilliseconds(deviceTimeout), TimeSpan.FromMilliseconds(controllerTimeout))
        {
        }

        private void Init(TimeSpan deviceTimeout, TimeSpan controllerTimeout)
        {
            // Inclusive range of 3 to 3600 seconds; TotalSeconds is fractional, so 2.9 s is
            // rejected and exactly 3600 s is accepted.
            if (deviceTimeout.TotalSeconds < 3 || deviceTimeout.TotalSeconds > 3600)
                throw new ArgumentOutOfRangeException(nameof(deviceTimeout), "Parameter is less than 3s or greater than 3600s.");
            if (controllerTimeout.TotalSeconds < 3 || controllerTimeout.TotalSeconds > 3600)
                throw new ArgumentOutOfRangeException(nameof(controllerTimeout), "Parameter is less than 3s or greater than 3600s.");

            mDeviceTimeout = deviceTimeout;
            mControllerTimeout = controllerTimeout;

            mAddress = "";
            mProtocolHandler = null;
            mModules = null;

            mLock = new object();

            // Avoid rewriting the event invocations below every time.
            ConfigurationChanged += (_, __) => { };
            ErrorOccurred += (_, __) => { };
        }

        public void Connect(string address, int timeout) => Connect(address, TimeSpan.FromMilliseconds(timeout));

        public void Connect(string address, TimeSpan timeout) => Connect(address, timeout, true, true);

        /// <summary>
        /// enforceTelnetConnect and tryTls are passed unchanged to the ProtocolHandler constructor;
        /// the shorter overloads pass true for both.
        /// </summary>
        public void Connect(string address, TimeSpan timeout, bool enforceTelnetConnect, bool tryTls)
        {
            if (address == null)
                throw new ArgumentNullException("address", Messages.ParameterNull);
            if (address == string.Empty)
                throw new ArgumentException(Messages.ParameterEmpty, "address");
            // Zero is allowed; only negative spans are rejected.
            if (timeout.TotalMilliseconds < 0)
                throw new ArgumentOutOfRangeException("timeout", Messages.ParameterNegative);

            lock (mLock)
            {
                // Checked under the lock so two concurrent Connect calls cannot both create a
                // handler.
                if (mProtocolHandler != null)
                    throw new ConnectException(Messages.ConnectErrorAlreadyConnected, ConnectError.AlreadyConnected, address, (int)timeout.TotalMilliseconds);

                mProtocolHandler = new ProtocolHandler(mDeviceTimeout, mControllerTimeout, enforceTelnetConnect, tryTls);
                try
                {
                    mProtocolHandler.Connect(address, timeout, true);
                }
                catch (ConnectException)
                {
                    // Clearing the field lets a later Connect proceed instead of failing as
                    // already connected; the exception is rethrown unchanged.
                    mProtocolHandler = null;
                    throw;
                }

                mAddress = address;
                // The module cache is filled before events are attached, so the instance state is
                // complete when the first forwarded event can arrive.
                mModules = mProtocolHandler.GetModules();

                // The matching detach in Disconnect and the error handler builds a new delegate,
                // which still removes this one because delegate equality compares target and
                // method.
                mProtocolHandler.ConfigurationChanged += new EventHandler<ConfigurationEventArgs>(mProtocolHandler_ConfigurationChanged);
                mProtocolHandler.ErrorOccurred += new EventHandler<ErrorEventArgs>(mProtocolHandler_ErrorOccurred);
            }
        }

        /// <summary>
        /// Connect to the instrument using a pollable byte stream IO interface.
        /// </summary>
        /// <param name="byteStream">The byte stream to use.</param>
        /// <param name="timeout">The timeout to use for connection.</param>
        public void Connect(IPollableStream byteStream, int timeout)
        {
            lock (mLock)
            {
                if (mProtocolHandler != null)
                    throw new ConnectException(Messages.ConnectErrorAlreadyConnected, ConnectError.AlreadyConnected, "ByteStream", timeout);

                mProtocolHandler = new ProtocolHandler(mDeviceTimeout, mControllerTimeout);
                try
                {
                    mProtocolHandler.Connect(byteStream, timeout);
                }
                catch (ConnectException)
                {
                    mProtocolHandler = null;
                    throw;
                }

                // Fixed marker reported by Address for stream connections, which have no address
                // string.
                mAddress = "ByteStream";
                mModules = mProtocolHandler.GetModules();

                mProtocolHandler.ConfigurationChanged += new EventHandler<ConfigurationEventArgs>(mProtocolHandler_ConfigurationChanged);
                mProtocolHandler.ErrorOccurred += new EventHandler<ErrorEventArgs>(mProtocolHandler_ErrorOccurred);
            }
        }

        /// <summary>
        /// Connects to a specified unit and creates and returns a pollable byte stream over the Licop physical link.
        /// An existing connection of this instrument is closed first.
        /// </summary>
        /// <param name="address">Address string</param>
        /// <param name="timeout">Connection timeout in milliseconds</param>
        /// <returns>A pollable byte stream over the Licop connection to the instrument.</returns>
        public IPollableStream ConnectGetStream(string address, int timeout)
        {
            if (address == null)
                throw new ArgumentNullException("address", Messages.ParameterNull);
            if (address == string.Empty)
                throw new ArgumentException(Messages.ParameterEmpty, "address");
            if (timeout < 0)
                throw new ArgumentOutOfRangeException("timeout", Messages.ParameterNegative);

            // Unlike Connect, an existing connection is closed here instead of refused.
            if (IsConnected)
                Disconnect();

            // No events are attached, so this instance raises no ErrorOccurred or
            // ConfigurationChanged for the new link.
            mProtocolHandler = new ProtocolHandler(mDeviceTimeout, mControllerTimeout);
            // Only mModules is set afterwards; mAddress keeps the empty value from Init or
            // Disconnect, so Address reads "" for this connection.
            try
            {
                mProtocolHandler.Connect(address, timeout, true);
            }
            catch (ConnectException)
            {
                mProtocolHandler = null;
                throw;
            }

            mModules = mProtocolHandler.GetModules();

            // The adapter wraps the handler's Link; the handler stays in mProtocolHandler, so
            // IsConnected, module queries and a later Disconnect still act on this link.
            return new PhysicalLinkToByteStreamAdapter(mProtocolHandler.Link);
        }

        /// <summary>
        /// Tears down the cached state under the lock, then raises ErrorOccurred outside it so
        /// subscriber code never runs while mLock is held; if Disconnect has already cleared the
        /// handler, nothing is raised.
        /// </summary>
        private void mProtocolHandler_ErrorOccurred(object sender, ErrorEventArgs e)
        {
            var invokeEvent = false;
            lock (mLock)
            {
                if (mProtocolHandler != null)
                {
                    mProtocolHandler.ConfigurationChanged -= new EventHandler<ConfigurationEventArgs>(mProtocolHandler_ConfigurationChanged);
                    mProtocolHandler.ErrorOccurred -= new EventHandler<ErrorEventArgs>(mProtocolHandler_ErrorOccurred);

                    mProtocolHandler = null;
                    mModules = null;
                    mAddress = "";

                    invokeEvent = true;
                }
            }
            if (invokeEvent)
            {
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "ErrorOccurred, notifying client...");
                ErrorOccurred(this, e);
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "ErrorOccurred, notification done.");
            }
        }

        /// <summary>
        /// Refreshes mModules under the lock and raises ConfigurationChanged outside it; a change
        /// that arrives after the handler has been cleared is ignored.
        /// </summary>
        private void mProtocolHandler_ConfigurationChanged(object sender, ConfigurationEventArgs e)
        {
            var invokeEvent = false;
            lock (mLock)
            {
                if (mProtocolHandler != null)
                {
                    mModules = mProtocolHandler.GetModules();

                    invokeEvent = true;
                }
            }

            if (invokeEvent)
            {
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "ConfigurationChanged, notifying client...");
                ConfigurationChanged(this, e);
                Logbook.Write(LogCategory.Protocol, LogLevel.Information, "ConfigurationChanged, notification done.");
            }
        }

        public bool TryConnect(string address, int timeout) => TryConnect(address, TimeSpan.FromMilliseconds(timeout));

        public bool TryConnect(string address, TimeSpan timeout) => TryConnect(address, timeout, true, true);

        /// <summary>
        /// Any exception, including argument errors and an already-connected instance, yields false
        /// without reporting the reason.
        /// </summary>
        public bool TryConnect(string address, TimeSpan timeout, bool enforceTelnetConnect, bool tryTls)
        {
            try
            {
                Connect(address, timeout, enforceTelnetConnect, tryTls);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing when not connected. Events are detached before the handler is disconnected,
        /// so events raised while the link closes do not reach this instance's subscribers.
        /// </summary>
        public void Disconnect()
        {
            lock (mLock)
            {
                if (mProtocolHandler != null)
                {
                    mProtocolHandler.ConfigurationChanged -= new EventHandler<ConfigurationEventArgs>(mProtocolHandler_ConfigurationChanged);
                    mProtocolHandler.ErrorOccurred -= new EventHandler<ErrorEventArgs>(mProtocolHandler_ErrorOccurred);

                    mProtocolHandler.Disconnect();
                    mProtocolHandler = null;

                    mModules = null;
                    mAddress = "";
                }
            }
        }

        /// <summary>
        /// Returns the identifier of the first cached module, the one CreateModule marks as access
        /// point, or an empty string when not connected.
        /// </summary>
        public string GetAccessPointIdentifier()
        {
            lock (mLock)
            {
                if (mProtocolHandler != null)
                {
                    return mModules[0].Identifier;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// ".+" matches any non-empty type, so every module with a non-empty type is returned.
        /// </summary>
        public string[] GetModuleIdentifiers() => GetModuleIdentifiers(new Regex(".+"));

        public string[] GetModuleIdentifiers(string type)
        {
            if (type == null)
                throw new ArgumentNullException("type", Messages.ParameterNull);
            if (type == string.Empty)
                throw new ArgumentException(Messages.ParameterEmpty, "type");

            // The string is used as a regex pattern anchored at both ends without escaping, so
            // "AB1" matches only that exact type while "AB.*" matches every type starting with AB.
            return GetModuleIdentifiers(new Regex("^" + type + "$"));
        }

        /// <summary>
        /// Identifiers come back in module-list order; the array is empty both when nothing matches
        /// and when not connected.
        /// </summary>
        public string[] GetModuleIdentifiers(Regex type)
        {
            if (type == null)
                throw new ArgumentNullException("type", Messages.ParameterNull);

            lock (mLock)
            {
                if (mProtocolHandler != null)
                {
                    var identifiers = new List<string>();
                    foreach (ModuleDescriptor module in mModules)
                    {
                        if (type.IsMatch(module.Type))
                            identifiers.Add(module.Identifier);
                    }

                    return identifiers.ToArray();
                }
            }

            return new string[0];
        }

        public bool ModuleExists(string type)
        {
            if (type == null)
                throw new ArgumentNullException("type", Messages.ParameterNull);
            if (type == string.Empty)
                throw new ArgumentException(Messages.ParameterEmpty, "type");

            return ModuleExists(new Regex("^" + type + "$"));
        }

        /// <summary>
        /// Returns false when not connected, so the result cannot distinguish an absent module from
        /// a closed connection.
        /// </summary>
        public bool ModuleExists(Regex type)
        {
            if (type == null)
                throw new ArgumentNullException("type", Messages.ParameterNull);

            lock (mLock)
            {
                if (mProtocolHandler != null)
                {
                    foreach (ModuleDescriptor module in mModules)
                    {
                        if (type.IsMatch(module.Type))
                            return true;
                    }
                }

                return false;
            }
        }

        [Obsolete("Please use IInstrument.CreateModule")]
        public Module CreateModule(string identifier)
        {
            if (identifier == null)
                throw new ArgumentNullException("identifier", Messages.ParameterNull);
            if (identifier == string.Empty)
                throw new ArgumentException(Messages.ParameterEmpty, "identifier");

            lock (mLock)
            {
                if (mProtocolHandler == null)
                    throw new InvalidOperationException(Messages.InstrumentNotConnected);

                // Exact, case-sensitive identifier match; if identifiers repeat, the first
                // occurrence wins and also decides the access-point flag.
                int index = mModules.FindIndex(module => module.Identifier == identifier);
                if (index == -1)
                    throw new ArgumentException(Messages.ParameterNoModule, "identifier");

                // Channels are requested from the handler on every call rather than cached here.
                List<ChannelDescriptor> channels = mProtocolHandler.GetChannels(mModules[index]);
                // An empty channel list means the module is unusable: if the link is still up, the
                // module is reported as removed, otherwise the instrument as disconnected.
                if (channels.Count == 0)
                {
                    if (mProtocolHandler.IsConnected)
                        throw new InvalidOperationException(Messages.ModuleRemoved);
                    else
                        throw new InvalidOperationException(Messages.InstrumentDisconnected);
                }

                // The Module holds the same handler object as this instance, and only position 0
                // in the list gets the access-point flag.
                return new Module(mProtocolHandler, mModules[index], channels, index == 0/*mIsAccessPoint*/);
            }
        }

        IModule IInstrument.CreateModule(string identifier) => CreateModule(identifier);

        [Obsolete("Please use IInstrument.TryCreateModule")]
        public bool TryCreateModule(string identifier, out Module module)
        {
            try
            {
                module = CreateModule(identifier);
            }
            catch
            {
                module = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adapts the concrete Module out parameter to IModule for the interface.
        /// </summary>
        bool IInstrument.TryCreateModule(string identifier, out IModule module)
        {
            if (TryCreateModule(identifier, out Module moduleHelper))
            {
                module = moduleHelper;
                return true;
            }
            else
            {
                module = null;
                return false;
            }
        }

        [Obsolete("Please use IInstrument.CreateModules")]
        public Module[] CreateModules(string[] identifiers)
        {
            if (identifiers == null)
                throw new ArgumentNullException("identifiers");

            lock (mLock)
            {
                if (mProtocolHandler != null)
                {
                    var modules = new List<Module>();
                    // CreateModule takes mLock again on this thread, which the reentrant lock
                    // allows.
                    foreach (string identifier in identifiers)
                        modules.Add(CreateModule(identifier));

                    return modules.ToArray();
                }
            }

            return new Module[0];
        }

        /// <summary>
        /// Same behaviour as the public overload, built with LINQ; ToArray runs inside the lock, so
        /// every CreateModule call happens while it is held.
        /// </summary>
        IModule[] IInstrument.CreateModules(string[] identifiers)
        {
            if (identifiers == null)
                throw new ArgumentNullException("identifiers");

            lock (mLock)
            {
                return mProtocolHandler != null ? identifiers.Select(i => (IModule)CreateModule(i)).ToArray() : new IModule[0];
            }
        }

        [Obsolete("Please use IInstrument.TryCreateModules")]
        public bool TryCreateModules(string[] identifiers, out Module[] modules)
        {
            try
            {
                // Returns false for a null array as well as for any identifier that fails.
                modules = CreateModules(identifiers);
            }
            catch
            {
                modules = null;
                return false;
            }

            return true;
        }

        bool IInstrument.TryCreateModules(string[] identifiers, out IModule[] modules)
        {
            if (TryCreateModules(identifiers, out Module[] modulesHelper))
            {
                modules = modulesHelper;
                return true;
            }
            else
            {
                modules = null;
                return false;
            }
        }

        [Obsolete("Please use IInstrument.CreateModules")]
        public Module[] CreateModules() => CreateModules(new Regex(".+"));

        IModule[] IInstrument.CreateModules() => CreateModules();

        [Obsolete("Please use IInstrument.TryCreateModules")]
        public bool TryCreateModules(out Module[] modules)
        {
            try
            {
                modules = CreateModules();
            }
            catch
            {
                modules = null;
                return false;
            }

            return true;
        }

        bool IInstrument.TryCreateModules(out IModule[] modules)
        {
            if (TryCreateModules(out Module[] modulesHelper))
            {
                modules = modulesHelper;
                return true;
            }
            else
            {
                modules = null;
                return false;
            }
        }

        [Obsolete("Please use IInstrument.CreateModules")]
        public Module[] CreateModules(string type)
        {
            if (type == null)
                throw new ArgumentNullException("type", Messages.ParameterNull);
            if (type == string.Empty)
                throw new ArgumentException(Messages.ParameterEmpty, "type");

            return CreateModules(new Regex("^" + type + "$"));
        }

        IModule[] IInstrument.CreateModules(string type) => CreateModules(type);

        [Obsolete("Please use IInstrument.CreateModules")]
        public Module[] CreateModules(Regex type)
        {
            if (type == null)
                throw new ArgumentNullException("type", Messages.ParameterNull);

            lock (mLock)
            {
                if (mProtocolHandler != null)
                {
                    var modules = new List<Module>();
                    for (int index = 0; index < mModules.Count; index++)
                    {
                        if (type.IsMatch(mModules[index].Type))
                        {
                            List<ChannelDescriptor> channels = mProtocolHandler.GetChannels(mModules[index]);
                            if (channels.Count == 0)
                                continue;

                            // index is the position in the full mModules list, not in the filtered
                            // result, so the access-point flag stays with the first listed module
                            // even when others are filtered out.
                            modules.Add(new Module(mProtocolHandler, mModules[index], channels, index == 0/*mIsAccessPoint*/));
                        }
                    }

                    return modules.ToArray();
                }
            }

            return new Module[0];
        }

        IModule[] IInstrument.CreateModules(Regex type) => CreateModules(type);

        /// <summary>
        /// Read under mLock, so a concurrent disconnect cannot clear the handler mid-read.
        /// </summary>
        public bool IsSecure { get { lock (mLock) { return mProtocolHandler != null && mProtocolHandler.Link != null && mProtocolHandler.Link.IsSecure; } } }

        /// <summary>
        /// True only when a handler exists and reports itself connected; if the link drops without
        /// an error event, this reads false while Connect still refuses as already connected.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                lock (mLock)
                {
                    return mProtocolHandler != null && mProtocolHandler.IsConnected;
                }
            }
        }

        public ReadOnlyDictionary<string, string> LinkInfo
        {
            get
            {
                lock (mLock)
                {
                    // Wraps the handler's dictionary in a read-only view rather than copying it;
                    // when not connected, the view covers a fresh empty dictionary.
                    return new ReadOnlyDictionary<string, string>(mProtocolHandler != null && mProtocolHandler.IsConnected ? mProtocolHandler.LinkInfo : new Dictionary<string, string>());
                }
            }
        }

        public int NumModules
        {
            get
            {
                lock (mLock)
                {
                    // 0 when not connected, since mModules is null then.
                    return mProtocolHandler == null ? 0 : mModules.Count;
                }
            }
        }

        public bool HasSlaves
        {
            get
            {
                lock (mLock)
                {
                    // True if any cached module descriptor is flagged as a slave; false when not
                    // connected.
                    return mProtocolHandler != null && mModules.Any(m => m.IsSlave);
                }
            }
        }

        public TimeSpan DeviceTimeoutTimeSpan { get { return mDeviceTimeout; } }

        public TimeSpan ControllerTimeoutTimeSpan { get { return mControllerTimeout; } }

        /// <summary>
        /// The int cast drops fractions of a millisecond; e.g. 3.0005 s gives 3000.
        /// </summary>
        public int DeviceTimeout { get { return (int)mDeviceTimeout.TotalMilliseconds; } }

        public int ControllerTimeout { get { return (int)mControllerTimeout.TotalMilliseconds; } }

        /// <summary>
        /// Read without the lock; holds the address given to Connect, "ByteStream" for stream
        /// connections, or "" when not connected.
        /// </summary>
        public string Address { get { return mAddress; } }
    }
}
