/*
 * Connects to a lab controller through Licop. It parses a semicolon-separated address string into
 * a device address, optional auxiliary access points and timeouts, then opens the main instrument
 * and any auxiliary instruments and registers basic channels for each module found. Connect
 * reports Connected only after every module signals it is ready, and Disconnect tears all of this
 * down again. Configuration-change and communication-error events from the instruments become
 * LCProtocolData events posted to listeners. GetLicopChannel hands out NETLicopChannel objects,
 * each wrapping one Licop channel with open, close, read and write calls, and forwarding received
 * data as events in event mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;


namespace Agilent.LabDeviceToolkit.IO
{
    /// <remarks/>
    [PlugInName("NETLICOP")]
    public class AgilentNETLICOPConnector : IxteVexConnectBase, IConnect
    {
        /// <summary>
        /// Main instrument. It is null until the first Connect and is set back to null by
        /// Disconnect, so each Connect after a Disconnect builds a fresh instance.
        /// </summary>
        private Agilent.Licop.Instrument mInstrument;
        /// <summary>
        /// Auxiliary instruments, one per AuxDevice= entry and in the same order as those entries.
        /// GetLicopChannel derives module IDs from each instrument's position in this list.
        /// </summary>
        private List<Agilent.Licop.Instrument> mAuxInstruments;
        /// <summary>
        /// Link information from the last connect attempt, taken from the instrument on success or
        /// from a ConnectException on failure. Disconnect does not clear it, so GetModuleInfos
        /// still reports it afterwards.
        /// </summary>
        private ReadOnlyDictionary<string, string> mLinkInfo;

        public AgilentNETLICOPConnector()
        {
            mInstrument = null;
            mAuxInstruments = new List<Agilent.Licop.Instrument>();
            mLinkInfo = null;
        }

        // Implementation of the IConnect interface  -------------------------------------------

        public override bool Connect()
        {
            TraceData("AgilentNETLICOPConnector.Connect() called");

            base.Connect();

            //parse string
            string sRemoteHost = "";
            // If Address contains no ';', the whole string is used unchanged as the device address
            // and all other settings keep their defaults.
            string sDevice = Address;
            List<string> auxAddresses = new List<string>();
            // Timeouts are in seconds. A reconnect timeout of 0 means "use the connect timeout"
            // and is resolved after parsing.
            int nConnectTimeout = 5;
            int nReconnectTimeout = 0;
            int nControllerTimeout = 30;
            int nDeviceTimeout = 30;
            int nTracelevel = 3;
            int nParsed;

            // Segments are parsed only when there are at least two. For example,
            // "Device=X;Timeout=45" gives device X and a device timeout of 45 s. Unknown segments
            // are ignored, a later duplicate overwrites an earlier one, and each AuxDevice= entry
            // is appended.
            String[] splitAddress = Address.Split(';');
            if (splitAddress.Length > 1)
            {
                foreach (String arg in splitAddress)
                {
                    if (arg.StartsWith("Device="))
                        sDevice = arg.Substring(7);
                    else if (arg.StartsWith("AuxDevice="))
                        auxAddresses.Add(arg.Substring(10));
                    else if (arg.StartsWith("ConnectTimeout="))
                    {
                        // Each substring length equals its prefix length, 15 for
                        // "ConnectTimeout=". Values are clamped to 3..600, so
                        // "ConnectTimeout=1000" gives 600 and "ConnectTimeout=1" gives 3. An
                        // unparsable value keeps the default of 5.
                        if (int.TryParse(arg.Substring(15), out nParsed))
                        {
                            nConnectTimeout = Math.Max(3, Math.Min(nParsed, 600));
                        }
                    }
                    else if (arg.StartsWith("AuxConnectTimeout="))
                    {
                        // Parses straight into nReconnectTimeout, so an unparsable value leaves 0,
                        // which later falls back to the connect timeout.
                        if (int.TryParse(arg.Substring(18), out nReconnectTimeout))
                        {
                            nReconnectTimeout = Math.Max(3, Math.Min(nReconnectTimeout, 600));
                        }
                    }
                    else if (arg.StartsWith("ControllerTimeout="))
                    {
                        if (int.TryParse(arg.Substring(18), out nParsed))
                        {
                            nControllerTimeout = Math.Max(3, Math.Min(nParsed, 600));
                        }
                    }
                    else if (arg.StartsWith("DeviceTimeout="))
                    {
                        if (int.TryParse(arg.Substring(14), out nParsed))
                        {
                            nDeviceTimeout = Math.Max(3, Math.Min(nParsed, 600));
                        }
                    }
                    else if (arg.StartsWith("Timeout="))
                    {
                        if (int.TryParse(arg.Substring(8), out nParsed))
                        {
                            // Timeout= sets the same device timeout as DeviceTimeout=, so
                            // whichever of the two appears later in the string wins.
                            nDeviceTimeout = Math.Max(3, Math.Min(nParsed, 600));
                        }
                    }
                    else if (arg.StartsWith("Tracelevel="))
                    {
                        if (int.TryParse(arg.Substring(11), out nTracelevel))
                        {
                            nTracelevel = Math.Max(1, Math.Min(nTracelevel, 4));
                        }
                    }
                    else if (arg.StartsWith("Remotehost="))
                    {
                        sRemoteHost = arg.Substring(11);
                    }
                }
            }

            // For example, "ConnectTimeout=10" without AuxConnectTimeout makes the auxiliary
            // connects use 10 s as well.
            if (nReconnectTimeout == 0)
            {
                nReconnectTimeout = nConnectTimeout;
            }

            // jetzt connecten -----------------

            if (mInstrument == null)
            {
                InternSetState(ConnectionState.ConnectPending);
                // Seconds are converted to milliseconds for the constructors. Auxiliary
                // instruments are created only together with a new main instrument, which keeps
                // the list aligned index by index with auxAddresses.
                mInstrument = new Agilent.Licop.Instrument(nDeviceTimeout * 1000, nControllerTimeout * 1000);
                foreach(string addr in auxAddresses)
                {
                    mAuxInstruments.Add(new Agilent.Licop.Instrument(nDeviceTimeout * 1000, nControllerTimeout * 1000));
                }
            }
            if (mInstrument != null)
            {
                // An instrument that is already connected returns true at once; settings parsed on
                // this call are not applied to it.
                if (mInstrument.IsConnected == false)
                {
                    InternSetState(ConnectionState.ConnectPending);
                    try
                    {
                        mInstrument.Connect(sDevice, TimeSpan.FromMilliseconds(nConnectTimeout * 1000), EnforceTelnet, TryTls);
                        mLinkInfo = mInstrument.LinkInfo;
                        
                        mInstrument.ErrorOccurred += mInstrument_ErrorOccurred;
                        mInstrument.ConfigurationChanged += mInstrument_ConfigurationChanged;

                        if (auxAddresses.Count > 0)
                        {
                            for (int i = 0; i < auxAddresses.Count; i++)
                            {
                                // Auxiliary points connect in list order with the auxiliary
                                // timeout. A failure here throws into the catch below, which
                                // disconnects everything.
                                mAuxInstruments[i].Connect(auxAddresses[i], TimeSpan.FromMilliseconds(nReconnectTimeout * 1000), EnforceTelnet, TryTls);
                            }
                            List<String> caps = new List<string>();
                            // The main access point is seeded into the list so that an auxiliary
                            // entry naming that same access point is rejected as a duplicate.
                            caps.Add(mInstrument.GetAccessPointIdentifier());
                            // Module identifiers seen by the main instrument. Every auxiliary
                            // access point identifier must appear among them, otherwise the
                            // connect is refused as reaching a different controller.
                            List<String> modules = new List<string>(mInstrument.GetModuleIdentifiers());
                            foreach (Agilent.Licop.Instrument instr in mAuxInstruments)
                            {
                                string capId = instr.GetAccessPointIdentifier();
                                // check if same capID already is open
                                if (caps.Contains(capId))
                                {
                                    throw new InstrumentIdentifierNotUniqueException(Strings.AuxConnectSameCAPTwice); //"Connecting an access point twice is not allowed."
                                }
                                caps.Add(capId);
                                // check if other LC can see same modules
                                if (!modules.Contains(capId))
                                {
                                    throw new InstrumentInvalidException(Strings.AuxConnectToDifferentLC); // "Connecting to another Lab Controller is not allowed.";
                                }
                            }
                            // Error handlers are attached to the auxiliary instruments only after
                            // all uniqueness and membership checks have passed.
                            foreach (Agilent.Licop.Instrument auxinstr in mAuxInstruments)
                            {
                                auxinstr.ErrorOccurred += auxInstrument_ErrorOccurred;
                            }
                        }

                        // get LC ready
                        Agilent.Licop.Module[] foundModules = null;
                        // Every module found gets basic channels registered along with its slave
                        // flag. If TryCreateModules fails, the connector disconnects and returns
                        // false without throwing.
                        if (mInstrument.TryCreateModules(out foundModules))
                        {
                            foreach (Agilent.Licop.Module MatchingModule in foundModules)
                            {
                                AddBasicChannels(MatchingModule.Identifier, MatchingModule.IsSlave);
                            }
                            // Waits up to 20 seconds for the signal that all modules are ready. On
                            // timeout, the module blacklist names the modules still missing EC10.
                            if(mReceivedDataAllModulesReadyToUse.WaitOne(20000, false) == true)
                            {
                                InternSetState(ConnectionState.Connected);
                                return true;
                            }
                            else
                            {
                                // For example, a blacklist of "M1,M3," becomes the text "M1,M3"
                                // and the array {"M1","M3"}.
                                string missingModules = GetModuleBlackList().Trim(',');
                                TraceData("Failed to receive EC10 within 20 seconds from all modules. Missing EC10 from module(s) " + missingModules + ". Calling Disconnect().");
                                Disconnect();
                                // This is thrown inside the try, so the catch below wraps it in an
                                // InstrumentNotFoundException with this exception as the inner
                                // one, after calling Disconnect a second time.
                                throw new InstrumentIncompleteException(String.Format(Strings.IncompleteInstrumentException, missingModules)
                                    , missingModules.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                            }
                        }
                        else
                        {
                            Disconnect();
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        // Keeps the link information of a failed connect so that GetModuleInfos
                        // can still return it.
                        if (e is Agilent.Licop.ConnectException)
                        {
                            mLinkInfo = (e as Agilent.Licop.ConnectException).LinkInfo;
                        }
                        // Every failure inside the try, including the auxiliary checks, ends here:
                        // channels and instruments are released, the state is set to Disconnected,
                        // and the original exception is carried as the inner exception.
                        Disconnect();
                        InternSetState(ConnectionState.Disconnected);
                        throw new InstrumentNotFoundException(e.Message, e);
                    }
                }
                else // was already connected
                {
                    return true;
                }
            }

            // Alles ok!
            return true;
        }

        public override void Disconnect()
        {
            TraceData("AgilentNETLICOPConnector.Disconnect() called");
            try
            {
                // The state goes from DisconnectPending to Disconnected, with channels disposed
                // before any instrument is closed.
                InternSetState(ConnectionState.DisconnectPending);
                
                // Close alls module's channels
                DisposeAllChannels();

                // Auxiliary instruments are disconnected and cleared only when a main instrument
                // exists.
                if (mInstrument != null)
                {
                    if (mInstrument.IsConnected)
                    {
                        mInstrument.Disconnect();
                        mInstrument.ErrorOccurred -= mInstrument_ErrorOccurred;
                        mInstrument.ConfigurationChanged -= mInstrument_ConfigurationChanged;
                    }
                    // The reference is dropped whether or not the instrument was connected, so the
                    // next Connect creates a new one.
                    mInstrument = null;
                    
                    foreach (Agilent.Licop.Instrument auxinstr in mAuxInstruments)
                    {
                        auxinstr.ErrorOccurred -= auxInstrument_ErrorOccurred;
                        auxinstr.Disconnect();
                    }
                    mAuxInstruments.Clear();
                }
                InternSetState(ConnectionState.Disconnected);
            }

            catch (Exception e)
            {
                // Exceptions are logged, not rethrown, and base.Disconnect still runs afterwards.
                IxteVexDevDrv.mTracer.WriteError(e.ToString());
            }
            base.Disconnect();
        }

        /// <summary>
        /// Builds a flat table with one numbered group of keys per reported module, plus LinkInfo
        /// when known.
        /// </summary>
        public override Hashtable GetModuleInfos() //override getter
        {
            TraceData("AgilentNETLICOPConnector.GetModuleInfos() called");
            var addresses = new StringBuilder();
            Hashtable tbl = new Hashtable();

            // LinkInfo is included even when there is no instrument, for example after a failed
            // connect.
            if (mLinkInfo != null)
            {
                tbl.Add("LinkInfo", mLinkInfo);
            }

            if (mInstrument != null)
            {
                List<string> listAux = new List<string>();
                foreach (Agilent.Licop.Instrument auxinstr in mAuxInstruments)
                {
                    listAux.Add(auxinstr.GetAccessPointIdentifier());
                }

                Agilent.Licop.Module[] foundModules = null;
                // Modules are queried from the instrument at call time rather than taken from
                // Connect.
                if (mInstrument.TryCreateModules(out foundModules))
                {
                    string slaveBlackList = this.GetModuleBlackList();
                    int modCount = 0;
                    foreach (Agilent.Licop.Module MatchingModule in foundModules)
                    {
                        // Slave modules are always listed. Other modules are skipped while their
                        // identifier followed by a comma is in the blacklist. modCount rises only
                        // for listed modules, so keys stay contiguous as Number0, Number1 and so
                        // on.
                        if (MatchingModule.IsSlave || (slaveBlackList.IndexOf(MatchingModule.Identifier + ",") < 0))
                        {
                            tbl.Add("Number" + modCount.ToString(), modCount);
                            tbl.Add("Type" + modCount.ToString(), MatchingModule.Type);
                            tbl.Add("Serial" + modCount.ToString(), MatchingModule.Serial);
                            tbl.Add("CANSlave" + modCount.ToString(), MatchingModule.IsSlave);
                            // True when the module identifier equals the access point identifier
                            // of one of the auxiliary instruments.
                            tbl.Add("AuxCAP" + modCount.ToString(), listAux.Contains(MatchingModule.Identifier));

                            StringBuilder channels = new StringBuilder();
                            if (MatchingModule.IsSlave)
                            {
                                // Slave modules report the single fixed name CS_IO instead of
                                // querying the module for channel names.
                                channels.Append("CS_IO");
                            }
                            else
                            {
                                // Channel names are joined with commas, so {"A","B"} gives "A,B".
                                string[] names = MatchingModule.GetChannelNames();
                                foreach (string channelName in names)
                                {
                                    if (channels.Length > 0)
                                    {
                                        channels.Append(",");
                                    }
                                    channels.Append(channelName);
                                }
                            }
                            tbl.Add("CUNames" + modCount.ToString(), channels.ToString());
                            modCount++;
                            // Identifiers of the listed modules are collected, separated by "/",
                            // only for the trace line below.
                            addresses.Append(MatchingModule.Identifier).Append("/");
                        }
                    }
                }
            }

            TraceData("AgilentNETLICOPConnector.GetModuleInfos() returning - " + addresses.ToString());

            return tbl;
        }

        //Event handler for OnConfigChanged Event
        private void mInstrument_ConfigurationChanged(object sender, Agilent.Licop.ConfigurationEventArgs e)
        {
            StringBuilder str = new StringBuilder();

            if (e.HasNewModules)
            {
                str.Append(" - new: ");
                foreach (string sNewModuleID in e.NewModuleIdentifiers)
                {
                    // Add new Module
                    str.Append(sNewModuleID).Append("/");
                    // if it is not a CAN slave -> block until receives EC10
                    if(!LC1100ModuleDefinitions.HasAttribute(sNewModuleID, LCAttributes.TargetLeoSlave))
                    {
                        // New non-slave modules are blocked until their EC10 event arrives.
                        // Modules that LC1100ModuleDefinitions marks as TargetLeoSlave are not
                        // blocked.
                        BlockModuleUntilEC10Event(sNewModuleID, "just received new module");
                    }
                }
            }
            if (e.HasRemovedModules)
            {
                str.Append(" - removed: ");
                foreach (string sRemovedModuleID in e.RemovedModuleIdentifiers)
                {
                    str.Append(sRemovedModuleID).Append("/");
                }
            }
            TraceData("AgilentNETLICOPConnector: ConfigurationChangedEvent received" + (str?.ToString()));


            // ----- Remove (create Event for that module removal) -------------
            foreach (string sRemovedModuleID in e.RemovedModuleIdentifiers)
            {
                // Remove from dictionary all entries belonging to the
                // removed module. Close all channels within the module
                RemoveAllChannels(sRemovedModuleID);

                // Generate event
                LCProtocolData protocolData = new LCProtocolData();
                // All removals are processed before any additions. Each removed module's channels
                // are removed first, and then an event carrying the module identifier in Param is
                // posted.
                protocolData.EventType = LCProtocolData.ProtocolEventType.ConfigChangeRemovedModule;
                protocolData.Param = sRemovedModuleID;
                PostData(this, new ConnectEventArgs(protocolData));
            }

            // ------ Append (create Event for that new module) -------------
            foreach (string sNewModuleID in e.NewModuleIdentifiers)
            {
                // Add channels
                AddBasicChannels(sNewModuleID);

                // Generate event
                LCProtocolData protocolData = new LCProtocolData();
                // Channels for the new module are added before its event is posted.
                protocolData.EventType = LCProtocolData.ProtocolEventType.ConfigChangeNewModule;
                protocolData.Param = sNewModuleID;
                PostData(this, new ConnectEventArgs(protocolData));
            }
        }

        //Event handler for OnEvent Event
        private void mInstrument_ErrorOccurred(object sender, Agilent.Licop.ErrorEventArgs e)
        {
            // Any main-instrument error first disposes all channels and only then posts the mapped
            // protocol event.
            TraceData("AgilentNETLICOPConnector: OnErrorEvent received - " + e.Error.ToString() + " - " + e.Message);
            // Close alls module's channels
            DisposeAllChannels();

            // notify error event
            LCProtocolData protocolEvent = new LCProtocolData();

            switch (e.Error)
            {
                case Agilent.Licop.CommunicationError.Internal:
                    protocolEvent.EventType = LCProtocolData.ProtocolEventType.ProtocolErrorOutOfSync;
                    break;
                case Agilent.Licop.CommunicationError.OutOfBuffers:
                    protocolEvent.EventType = LCProtocolData.ProtocolEventType.ProtocolErrorNoBuffers;
                    break;
                case Agilent.Licop.CommunicationError.Overflow:
                    protocolEvent.EventType = LCProtocolData.ProtocolEventType.ProtocolErrorEventOverflow;
                    break;
                case Agilent.Licop.CommunicationError.SocketFailed:
                    protocolEvent.EventType = LCProtocolData.ProtocolEventType.ProtocolErrorSocketFailed;
                    break;
                case Agilent.Licop.CommunicationError.Timeout:
                    protocolEvent.EventType = LCProtocolData.ProtocolEventType.ProtocolErrorTimeout;
                    break;
                case Agilent.Licop.CommunicationError.Unspecified:
                    protocolEvent.EventType = LCProtocolData.ProtocolEventType.ProtocolErrorUnspecified;
                    break;
                case Agilent.Licop.CommunicationError.WrongSocket:
                    protocolEvent.EventType = LCProtocolData.ProtocolEventType.ProtocolErrorWrongSocket;
                    break;
                // Unmapped error kinds leave EventType at the LCProtocolData default, but the
                // event is still posted.
                default:
                    break;
            }

            PostData(this, new ConnectEventArgs(protocolEvent));
            // Timeout notification comes after the protocol event has been posted.
            NotifyConnectionTimeout();
        }

        //Event handler for OnEvent Event
        private void auxInstrument_ErrorOccurred(object sender, Agilent.Licop.ErrorEventArgs e)
        {
            TraceData("AgilentNETLICOPConnector: AUX OnErrorEvent received - " + e.Error.ToString() + " - " + e.Message);
            // Auxiliary errors neither dispose channels nor post a protocol event; they only
            // trigger the auxiliary notification.
            NotifyAuxConnectionTimeout();
        }

        //
        // --------------- Public methods for accessing member properties -------------
        //

        // Used to check if connection is established
        protected override bool IsConnected()
        {
            // A connected instrument that reports zero modules still counts as not connected.
            return ((mInstrument != null) && mInstrument.IsConnected && (mInstrument.NumModules > 0));
        }

        // Used to check if the connection is secured
        public override bool IsSecure
        {
            // False when no instrument exists.
            get { return (mInstrument != null) && mInstrument.IsSecure; }
        }

        //
        // ------------- IxteVexConnectBase Subclassing -----------------------
        //

        // Overriden by a derived Connector's LicopChannel creator method.
        // This must retrieve a Licop channel from the Licop engine and pass its open interface pointer
        // back to the calling AgilentDevDrv object.
        protected override ILicopChannel GetLicopChannel(string strModuleID, string strChannelName, bool bUseEvents)
        {
            if (mInstrument != null)
            {
                Agilent.Licop.Module licopModule = null;

                // check if this module belongs to an aux instrument
                if (mAuxInstruments.Count > 0)
                {
                    // Auxiliary instruments are checked before the main one; a module ID equal to
                    // an auxiliary access point identifier is always served by that instrument.
                    int moduleAuxID = 0;
                    foreach (Agilent.Licop.Instrument auxinstr in mAuxInstruments)
                    {
                        // This is the 1-based position, so a channel on the second auxiliary
                        // instrument gets module ID 200.
                        moduleAuxID += 1;
                        if (auxinstr.GetAccessPointIdentifier().Equals(strModuleID))
                        {
                            licopModule = auxinstr.CreateModule(strModuleID);
                            if (licopModule != null)
                            {
                                return new NETLicopChannel(licopModule, strChannelName, bUseEvents, moduleAuxID * 100);
                            }
                            else
                            {
                                // When the matching auxiliary instrument cannot create the module,
                                // null is returned without falling back to the main instrument.
                                return null;
                            }
                        }
                    }
                }

                licopModule = mInstrument.CreateModule(strModuleID);
                if (licopModule != null)
                {
                    // The module ID is the module's position in the main instrument's identifier
                    // list: the third identifier gives 2. An identifier that is not found gives 0,
                    // the same as the first.
                    string[] modules = mInstrument.GetModuleIdentifiers();
                    int moduleID = 0;
                    int modCount = 0;
                    foreach (string module in modules)
                    {
                        if (strModuleID == module)
                        {
                            moduleID = modCount;
                            break;
                        }
                        modCount++;
                    }
                    return new NETLicopChannel(licopModule, strChannelName, bUseEvents, moduleID);
                }
            }

            // Null when there is no instrument or the main instrument cannot create the module.
            return null;
        }

    }

    /// <summary>
    /// Wraps one Licop channel of one module together with the module's type, serial and ID. If the
    /// channel could not be created, reads, writes, open and close all return false, apart from the
    /// length check in the write methods.
    /// </summary>
    internal class NETLicopChannel : ILicopChannel
    {
        //
        // ------------- Creation and Destruction ----------------------------
        //

        public NETLicopChannel(Agilent.Licop.Module LicopModule, string strChannelName, bool bUseEvents, int nModuleID)
        {
            mChannel = null;
            mnInBufferSize = 0;
            mstrModuleType = "";
            mstrModuleSerial = "";

            // Save module ID (is used for module identification within a stack)
            mnModuleID = nModuleID;

            // Save channel name
            mstrChannelName = strChannelName;

            // save use event option 
            mbUseEvents = bUseEvents;


            // Get module type
            if (LicopModule != null)
            {
                mstrModuleType = LicopModule.Type;
                mstrModuleSerial = LicopModule.Serial;
                // If TryCreateChannel fails, mChannel stays null and the channel reports IsOpened
                // as false.
                LicopModule.TryCreateChannel(strChannelName, out mChannel);
            }
        }

        //
        // ------------ Public Member Properties ------------------------------
        //

        // Read-only properties for modules member variables
        public bool IsOpened
        {
            get
            {
                if (mChannel != null)
                {
                    return mChannel.IsOpen;
                }
                return false;
            }
        }

        public string ModuleType
        {
            get { return mstrModuleType; }
        }

        public string ModuleSerial
        {
            get { return mstrModuleSerial; }
        }

        public int ModuleID
        {
            get { return mnModuleID; }
        }

        // Read-only property for channel name
        public string ChannelName
        {
            get { return mstrChannelName; }
        }

        //
        // ------------ Public Methods for accessing member functions ------------
        //

        public bool Open(bool bUseEvents)
        {
            try
            {
                // update module channel member variable read
                mbUseEvents = bUseEvents;

                // Open channel
                if (mChannel != null)
                {
                    if (mbUseEvents)
                    {
                        mChannel.DataReceived += this.mChannel_DataReceived;
                    }
                    // In event mode the handler is attached before Open, so it is already in place
                    // when event delivery starts.
                    mChannel.Open(mbUseEvents ? Agilent.Licop.ReadMode.Events : Agilent.Licop.ReadMode.Polling);
                    // Get inbuffer size 
                    if (mChannel.CanWrite)
                    {
                        // The buffer size is read only for writable channels; otherwise it keeps
                        // its earlier value, which is 0 on a new object.
                        mnInBufferSize = mChannel.InBufferSize;
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported as false.
                IxteVexDevDrv.mTracer.WriteError(e.ToString());
            }
            return false;
        }

        // Close Open Channel
        public bool Close()
        {
            try
            {
                // close channel
                if (mChannel != null)
                {
                    // The handler is removed only if the last Open used events, based on the mode
                    // that Open recorded.
                    if (mbUseEvents)
                    {
                        mChannel.DataReceived -= this.mChannel_DataReceived;
                    }
                    mChannel.Close();
                    return true;
                }
            }
            catch (Exception e)
            {
                IxteVexDevDrv.mTracer.WriteError(e.ToString());
            }
            return false;
        }

        // Read from Module
        public bool Read(out string strBuffer, int nTimeoutMillisec)
        {
            // The buffer is an empty string whenever the read is not attempted.
            strBuffer = "";

            if ((mChannel != null) && (mChannel.CanRead))
            {
                // Returns the result of TryRead, which fills strBuffer within the given timeout in
                // milliseconds.
                return mChannel.TryRead(out strBuffer, nTimeoutMillisec);
            }
            return false;
        }

        // Read Binary from Module
        public bool ReadBinary(out byte[] Buffer, int nTimeoutMillisec)
        {
            Buffer = null;

            if ((mChannel != null) && (mChannel.CanRead))
            {
                return mChannel.TryRead(out Buffer, nTimeoutMillisec);
            }
            return false;
        }

        // Write to Module
        public bool Write(string strBuffer, int nTimeoutMillisec)
        {
            // Check if the string length exceeds the driver's in-buffer size
            if (strBuffer.Length > mnInBufferSize)
            {
                throw new CommandLengthException();
            }

            if ((mChannel != null) && (mChannel.CanWrite))
            {
                return mChannel.TryWrite(strBuffer, nTimeoutMillisec);
            }
            return false;
        }

        // Write Byte array to Module
        public bool WriteBinary(byte[] Buffer, int nTimeoutMillisec)
        {
            // Check if the byte length exceeds the driver's in-buffer size
            if (Buffer.Length > mnInBufferSize)
            {
                throw new CommandLengthException();
            }

            if ((mChannel != null) && (mChannel.CanWrite))
            {
                return mChannel.TryWrite(Buffer, nTimeoutMillisec);
            }
            return false;
        }

        public event EventHandler<ChannelDataEventArgs> DataReceived;

        //
        // ------------- Licop channel event handling --------------------------
        //
        private void mChannel_DataReceived(object sender, Agilent.Licop.DataEventArgs e)
        {
            // Forwards the binary data and time of each Licop event. With no subscribers the data
            // is dropped.
            if (DataReceived != null)
            {
                ChannelDataEventArgs channelData = new ChannelDataEventArgs(e.BinaryData, e.Time);
                DataReceived(this, channelData);
            }
        }

        //
        // --------------- Private member variables ---------------------------
        //
        private Agilent.Licop.Channel mChannel;					// the Licop channel instance
        private int mnInBufferSize;								// Licop module inbuffer size
        private string mstrModuleType;							// Module type [application relevant property]
        private string mstrModuleSerial;						// Module serial [information property]
        private int mnModuleID;										// module ID [for multiple modules in a single stack, this is used to uniquely identify the module within a message]
        private string mstrChannelName;							// channel name
        /// <summary>
        /// Read mode from the last Open. Close uses it to decide whether the data handler must be
        /// detached.
        /// </summary>
        private bool mbUseEvents;
    }
}
