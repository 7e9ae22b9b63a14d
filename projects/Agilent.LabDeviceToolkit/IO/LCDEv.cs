using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.IO
{
    /// The externally visible IxteVex device driver interface
    public interface IIxteVexDevDrv
    {
        /// <summary>
        /// Close communication channel server-internal/permanently
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="strChannelName">Channelname to close</param>
        /// <returns>true if ok, false in case of error</returns>
        bool CloseChannel(LC1100Module Module, string strChannelName);

        /// <summary>
        /// Get components of the driver
        /// </summary>
        ComponentCollection Components { get; }

        /// <summary>
        /// ComponentsChanged is fired when the components is changed.
        /// </summary>
        event EventHandler<ComponentStateEventArgs> ComponentsChanged;

        /// <summary>
        /// Gets or sets the communication connection that belongs to this driver instance
        /// </summary>
        IConnect Connection { get; set; }

        /// <summary>
        /// the driver will fire DataReceived event when receive data from communication Connection
        /// </summary>
        event EventHandler<ComponentDataEventArgs> DataReceived;

        /// <summary>
        /// the driver will fire DataSent event when send data to communication connection
        /// </summary>
        event EventHandler<ComponentDataEventArgs> DataSent;

        /// <summary>
        /// Copy a file from m the module's flash storage to the a stream.
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="strFilepath">Path and name of the local file</param>
        /// <param name="stream">The stream on the engineering PC which will the file be got from module to</param>
        /// <returns>no error, file not found, file not written, module in error state</returns>
        IxteVexDevDrv.FileResult FileRead(LC1100Module Module, string strFilepath, Stream stream);

        /// <summary>
        /// Copy a file from a stream to the module's flash storage.
        /// </summary>
        /// <param name="strFilepath">Path and name of the local file</param>
        /// <param name="Module">Module object</param>
        /// <param name="stream">The stream on the engineering pc which is prepared to be copied to module</param>
        /// <returns>no error, file not found, file not written, module in error state</returns>
        IxteVexDevDrv.FileResult FileWrite(LC1100Module Module, string strFilepath, Stream stream);

        /// <summary>
        /// Closes a driver instance and puts it into the state as if it was just created using the constructor.
        /// </summary>
        /// <param name="args">Optional additional arguments</param>
        void Finalize(params object[] args);

        /// <summary>
        /// Downloads a firmware file to a LC module. But: no crosschecking, no version check, no waiting, no aborting.
        /// That is all left to what connection you are using.
        /// </summary>
        /// <param name="Module">LC module</param>
        /// <param name="strFirmwareFile">Path and name of the firmware file</param>
        /// <returns>No error, file not found, file not written, module in error state</returns>
        bool FirmwareFileDownload(LC1100Module Module, string strFirmwareFile);

        /// <summary>
        /// This function aborts a running firmware file download
        /// </summary>
        /// <param name="Module">LC module</param>
        void FirmwareFileDownloadAbort(LC1100Module Module);

        /// <summary>
        /// Provides the global 1100 State Machines
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <returns>Common LC state machine</returns>
        LC1100CommonStateMachines GetCommonStateMachines(LC1100Module Module);

        /// <summary>
        /// Provides the error event history
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <returns>List of occurred error events</returns>
        List<LCEventData> GetErrorEventList(LC1100Module Module);

        /// <summary>
        /// Provides the feedback event history
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <returns>List of occurred feedback events</returns>
        List<LCEventData> GetFeedbackEventList(LC1100Module Module);

        /// <summary>
        /// Provides the error state of a 1100 module
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <returns>Indicates the error state of the 1100 module. Is there an error then the error event data is returned.
        ///       If there is no error then all the data are equal to zero and the type is not set to LC1100 or LC1200.
        /// </returns>
        LCEventData GetLastError(LC1100Module Module);

        /// <summary>
        /// Returns the formatted module configuration data defined in the specification format.
        /// </summary>
        /// <param name="Module">Module to be queried</param>
        /// <param name="cultureInfo"> culture info that structures the language format</param>
        /// <returns>Module configuration data</returns>
        string[] GetModuleConfigurationData(LC1100Module Module, System.Globalization.CultureInfo cultureInfo);

        /// <summary>
        /// Returns the configuration data (Hardware Configuration data) in array Tokens and HardwarConfigTokens
        /// </summary>
        /// <param name="Module">The module for which the data are requested.</param>
        /// <param name="cultureInfo"> culture info that structures the language format</param>
        /// <returns>Module configuration data. Array of tokens form the  Hardware Configuration Token String as sent by the module.</returns>
        /// <param name="strHWConfigTokens"> hardware configuration tokens</param>
        string[] GetModuleConfigurationData(LC1100Module Module, System.Globalization.CultureInfo cultureInfo, out List<string> strHWConfigTokens);

        /// <summary>
        /// Provides one specific monitored counter (MFC)
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="strCounterID">Monitored parameter</param>
        /// <returns>LC1100CounterType
        /// </returns>
        LC1100Counter GetModuleCounter(LC1100Module Module, string strCounterID);

        /// <summary>
        /// Provides one specific monitored counter (MFC)
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="nCounterFeedbackEvent">Monitored counter feedback event</param>
        /// <returns>LC1100CounterType</returns>
        LC1100Counter GetModuleCounter(LC1100Module Module, int nCounterFeedbackEvent);

        /// <summary>
        /// Provides the present monitored parameters (MFCs) according to the Agilent 1100 LC module
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <returns>List of counter numbers, counter feedback events, counter Ids and counter data </returns>
        List<LC1100Counter> GetModuleCounters(LC1100Module Module);

        /// <summary>
        /// Provides the method data as method entries
        /// </summary>
        /// <param name="Module">LC module object</param>
        /// <param name="bIncludeHomeValues"> Method data include home values</param>
        /// <param name="bIncludeTimeTable">Method data include timetable</param>
        /// <param name="bIncludeSysVars"> Method data include system variables</param>
        /// <param name="cultureInfo">culture info that structures the language format</param>
        /// <returns>Array of method entries</returns>
        LC1100MethodEntry[] GetModuleMethodData(LC1100Module Module, bool bIncludeHomeValues, bool bIncludeTimeTable, bool bIncludeSysVars, System.Globalization.CultureInfo cultureInfo);

        /// <summary>
        /// Provides the not-ready data of a 1100 module as string
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="cultureInfo">culture info that structures the language format</param>
        /// <returns>Not-ready message text</returns>
        string GetModuleNotReadyData(LC1100Module Module, System.Globalization.CultureInfo cultureInfo);

        /// <summary>
        /// Provides the not-ready reasons of a 1100 module as a dictionary: the key is the not-ready event-id and the value the number in token 1 (TK2) of the STATREP_MOD
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="cultureInfo">culture info that structures the language format</param>
        /// <returns>Indicates the not-ready state of the 1100 module. Is there a not-ready then the not-ready event data is returned.
        ///         If all parameters are zero and the nType is not equal to LC1100 or LC1200 then no not-ready event is available.
        /// </returns>
        Dictionary<int, string> GetModuleNotReadyList(LC1100Module Module, System.Globalization.CultureInfo cultureInfo);

        /// <summary>
        /// Provides the detailed state of a 1100 module
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="cultureInfo"> culture info that structures the language format </param>
        /// <param name="strDetails">the extracted details of the status query</param>
        /// <returns>the state of the LC module</returns>
        LC1100ModuleState GetModuleState(LC1100Module Module, System.Globalization.CultureInfo cultureInfo, ref string strDetails);

        /// <summary>
        /// Get the state of an Agilent 1100 LC module
        /// </summary>
        /// <param name="Module">the module you want to query for state</param>
        /// <returns>the LC module state</returns>
        LC1100ModuleState GetModuleState(LC1100Module Module);

        /// <summary>
        /// Provides the "local" history of a state machine
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <returns>State machine event list</returns>
        List<LCEventData> GetStateMachineList(LC1100Module Module);

        /// <summary>
        /// Returns a filtered status report for the LC system
        /// </summary>
        /// <param name="filterData">Query Reports Filter Data</param>
        /// <param name="bIncludeMethodInfo">if set to <c>true</c> [b include method information].</param>
        /// <returns>Returns a StatusReportData object, on which the StatusReportDataCollections can be
        ///queried. In order to gain the data for a particular report, it is first necessary to locate the
        ///OutOfReportCollection by matching the reportID for each OutOfReportCollection with the reportID
        ///in the queryReportsFilter. Once the "appropriate" OutOfReportCollection has been selected
        ///then the reports present in that collection are added to the StatusReportDataCollection or
        ///LocalizedStatusReportDataCollection for the specific semantics. Once again, it is necessary to
        ///correlate the report categories returned in the filtered StatusReportCollections with what was
        ///requested in the queryReportFilter and only add a report to the StatusReportData object if they
        ///are the same.</returns>
        StatusReportData GetStatusReportData(XmlElement filterData, bool bIncludeMethodInfo);

        /// <summary>
        /// Returns a filtered status report for the LC system
        /// </summary>
        /// <param name="filterData">Query Reports Filter Data</param>
        /// <param name="bIncludeMethodInfo">if set to <c>true</c> [b include method information].</param>
        /// <param name="cultureInfo">Culture information of the user interface, i.e. used to look up translations</param>
        /// <returns>Returns a StatusReportData object, on which the StatusReportDataCollections can be
        /// queried. In order to gain the data for a particular report, it is first necessary to locate the
        /// OutOfReportCollection by matching the reportID for each OutOfReportCollection with the reportID
        ///in the queryReportsFilter. Once the "appropriate" OutOfReportCollection has been selected
        ///then the reports present in that collection are added to the StatusReportDataCollection or
        ///LocalizedStatusReportDataCollection for the specific semantics. Once again, it is necessary to
        ///correlate the report categories returned in the filtered StatusReportCollections with what was
        ///requested in the queryReportFilter and only add a report to the StatusReportData object if they
        ///are the same.</returns>
        StatusReportData GetStatusReportData(XmlElement filterData, bool bIncludeMethodInfo, System.Globalization.CultureInfo cultureInfo);

        /// <summary>
        /// Returns a filtered status report for the LC system
        /// </summary>
        /// <param name="filterData">Query Reports Filter Data</param>
        /// <param name="bIncludeMethodInfo">if set to <c>true</c> [b include method information].</param>
        /// <returns>Returns a StatusReportData object, on which the StatusReportDataCollections can be
        /// queried. In order to gain the data for a particular report, it is first necessary to locate the
        /// OutOfReportCollection by matching the reportID for each OutOfReportCollection with the reportID
        ///in the queryReportsFilter. Once the "appropriate" OutOfReportCollection has been selected
        ///then the reports present in that collection are added to the StatusReportDataCollection or
        ///LocalizedStatusReportDataCollection for the specific semantics. Once again, it is necessary to
        ///correlate the report categories returned in the filtered StatusReportCollections with what was
        ///requested in the queryReportFilter and only add a report to the StatusReportData object if they
        ///are the same.</returns>
        StatusReportData GetStatusReportDataLocalized(XmlElement filterData, bool bIncludeMethodInfo);

        /// <summary>
        /// Identifier sets and gets a user specified indentifier string.
        /// This string can have an external meaning to the client (such as the name entered for this driver in Lab Advisor)
        /// If no identifier is specified for the driver, than an empty string (not a null value) will get returned.
        /// Also identifier is saved and restored by the host.
        /// </summary>
        string Identifier { get; set; }

        /// <summary>
        /// IdentifierChanged is fired when the identifier is changed.
        /// </summary>
        event EventHandler<EventArgs> IdentifierChanged;

        /// <summary>
        /// Initializes a driver instance.
        /// After this call the driver is usable and can be connected to a system.
        /// The are no connections configured yet, so it cannot be used for communications yet.
        /// </summary>
        /// <param name="args">Optional additional arguments</param>
        void Initialize(params object[] args);

        /// <summary>
        /// Is communication channel open
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="strChannelName">Channelname to close</param>
        /// <returns>true if open, false otherwise</returns>
        bool IsChannelOpened(LC1100Module Module, string strChannelName);

        /// <summary>
        /// Provides information about the connection
        /// </summary>
        Dictionary<string, string> LinkInfo { get; }

        /// <summary>
        /// Provides text for a specified lookup type and value
        /// </summary>
        /// <param name="LookupType">LookupType</param>
        /// <param name="strCode">LookupCode</param>
        /// <param name="strParam">LookupParameter</param>
        /// <returns>Lookup text</returns>
        string LookupDescription(IxteVexDevDrv.LookupTypes LookupType, string strCode, string strParam);

        /// <summary>
        /// Provides text for a specified lookup type and value
        /// </summary>
        /// <param name="LookupType">LookupType</param>
        /// <param name="strCode">LookupCode</param>
        /// <param name="strParam">LookupParameter</param>
        /// <param name="moduleOptions">Module Options</param>
        /// <returns>Lookup text</returns>
        string LookupDescription(IxteVexDevDrv.LookupTypes LookupType, string strCode, string strParam, string moduleOptions);

        /// <summary>
        /// Provides text for a specified LookupDescriptionLocalized type and value
        /// </summary>
        /// <param name="LookupType">LookupType</param>
        /// <param name="strCode">LookupCode</param>
        /// <param name="strParam">LookupParameter</param>
        /// <returns>Lookup text</returns>
        string LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes LookupType, string strCode, string strParam);

        /// <summary>
        ///  Provides text for a specified LookupDescriptionLocalized type and value
        /// </summary>
        /// <param name="LookupType">LookupType</param>
        /// <param name="strCode">LookupCode</param>
        /// <param name="strParam">LookupParameter</param>
        /// <param name="moduleOptions">Module Options</param>
        /// <returns>Lookup text</returns>
        string LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes LookupType, string strCode, string strParam, string moduleOptions);

        /// <summary>
        /// Provides the details according to the enums described in LookupDetailsEnums.cs
        /// </summary>
        /// <param name="LookupDetailsType">LookupDetails enumeration value.</param>
        /// <param name="strParam">The parameter string of the module</param>
        /// <returns>The collection of details.</returns>
        List<string> LookupDetails(IxteVexDevDrv.LookupDetailsTypes LookupDetailsType, string strParam);

        /// <summary>
        /// Provides the details according to the enums described in LookupDetailsEnums.cs
        /// </summary>
        /// <param name="LookupDetailsType">LookupDetails enumeration value.</param>
        /// <param name="strParam">The parameter string of the module</param>
        /// <param name="showNotAvailable">Details are also returned if they are not available</param>
        /// <returns>The collection of details.</returns>
        List<string> LookupDetails(IxteVexDevDrv.LookupDetailsTypes LookupDetailsType, string strParam, bool showNotAvailable);

        /// <summary>
        /// Provides feeback event information
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="nFeebackEventCode">Feedback event</param>
        /// <returns>Event information</returns>
        LCEventData LookupFeedbackEvent(LC1100Module Module, int nFeebackEventCode);

        /// <summary>
        /// Provides state machine information
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="nStateEventNumbers">State machine event number</param>
        /// <returns>State machine event</returns>
        LCEventData LookupStateMachine(LC1100Module Module, int[] nStateEventNumbers);

        /// <summary>
        /// Provides state machine information
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="strSTMName">State machine name</param>
        /// <returns>State machine event</returns>
        LCEventData LookupStateMachine(LC1100Module Module, string strSTMName);

        /// <summary>
        /// Provides the available modules
        /// </summary>
        List<LC1100Module> Modules { get; }

        /// <summary>
        /// Open an LC module channel server-internal/permanently
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="strChannelName">Channelname to open</param>
        /// <returns>error messages</returns>
        bool OpenChannel(LC1100Module Module, string strChannelName);

        /// <summary>
        /// Open an LC module channel server-internal/permanently
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="strChannelName">Channelname to Open</param>
        /// <returns>error messages</returns>
        string OpenChannelEx(LC1100Module Module, string strChannelName);

        /// <summary>
        /// Gets or sets the host instrument that use this driver
        /// </summary>
        IInstrument Parent { get; }

        /// <summary>
        /// Query the Licop Update Server for a list of updatable MIO Cards and SNs
        /// </summary>
        /// <returns>Array of strings as returned by the server.</returns>
        string[] QueryForUpdatableMIOCards();

        /// <summary>
        /// Get data from the driver
        /// </summary>
        /// <returns>the data send from module to communication connection via driver</returns>
        string Read();

        /// <summary>
        /// Read the received data cache for a specified token and remove the data from the cache.
        /// </summary>
        /// <param name="token">The token returned by ReceivedDataCacheRegister</param>
        /// <returns>List of received data. If nothing was read before then a new <see cref="List{LCBaseData}"/> will be created.</returns>
        List<LCBaseData> ReceivedDataCacheGet(int token);

        /// <summary>
        /// Register a new token for the received data cache.
        /// Note that you have to unregister the token after you are done!
        /// </summary>
        int ReceivedDataCacheRegister();

        /// <summary>
        /// Unregister a cache token
        /// Note that all data in the cache will be deleted.
        /// </summary>
        /// <param name="token">The token to unregister</param>
        bool ReceivedDataCacheUnregister(int token);

        /// <summary>
        /// Send and read command for the instrument.
        /// This is a generic, combining method for the standard communications.
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="strCommand">Command to write</param>
        /// <returns>LC reply data</returns>
        LCReplyData Send(LC1100Module Module, string strCommand);

        /// <summary>
        /// Send and read command for the instrument.
        /// This is a generic, combining method for the standard communications.
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="strCommand">Command to write</param>
        /// <param name="nTimeoutMillisec">Timeout in Milliseconds</param>
        /// <param name="bWaitAllEvents">Wait for all events true or false</param>
        /// <param name="Events">List of event(s) to wait for</param>
        /// <returns>LC reply data</returns>
        LCReplyData SendAndWaitForEvent(LC1100Module Module, string strCommand, int nTimeoutMillisec, bool bWaitAllEvents, params string[] Events);

        /// <summary>
        /// Send and read command for the instrument.
        /// This is a generic, combining method for the standard communications.
        /// </summary>
        /// <param name="module">Module object</param>
        /// <param name="command">Command to write</param>
        /// <param name="timeout">Timeout</param>
        /// <param name="waitAllEvents">Wait for all events true or false</param>
        /// <param name="events">List of event(s) to wait for</param>
        /// <returns>LC reply data</returns>
        LCReplyData SendAndWaitForEvent(LC1100Module module, string command, TimeSpan timeout, bool waitAllEvents, params int[] events);

        /// <summary>
        /// Send and read command for the instrument (used in the context of triggers)
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="strCommand">the command</param>
        /// <param name="strChannelName">the channel name</param>
        /// <returns>the reply</returns>
        LCReplyData SendEx(LC1100Module Module, string strCommand, string strChannelName);

        /// <summary>
        /// Send a message to all connected LC modules
        /// </summary>
        /// This will NOT support the communication channel concept for remote connections on the chip
        /// <param name="strCommand">Message string to be sent</param>
        /// <returns>List of LCReplyData for all connected LC modules</returns>
        List<LCReplyData> SendToAllModules(string strCommand);

        /// <summary>
        /// Send a message to all connected LC modules
        /// </summary>
        /// This will NOT support the communication channel concept for remote connections on the chip
        /// <param name="strCommand">Message string to be sent</param>
        /// <returns>List of LCReplyData for all connected LC modules</returns>
        List<LCReplyData> SendToAllModulesAndCANSlaves(string strCommand);

        /// <summary>
        /// Get the current state of the driver
        /// </summary>
        ComponentState State { get; }

        /// <summary>
        /// StateChanged is fired when the component is changed.
        /// </summary>
        event EventHandler<ComponentStateEventArgs> StateChanged;

        /// <summary>
        /// Updates the complete driver with the given configuration.
        /// This replaces all existing internal configurations and sets the new one.
        /// </summary>
        /// <param name="args">Optional additional arguments</param>
        void Update(params object[] args);

        /// <summary>
        /// Provides the event information
        /// </summary>
        /// <param name="Module">Module object</param>
        /// <param name="nTimeoutMillisec">Maximum waiting time in milli seconds, the API will wait</param>
        /// <param name="bWaitAllEvents">true: wait for all events, false: wait for one event</param>
        /// <param name="Events">Events to check</param>
        /// <returns>Event information</returns>
        LCEventData WaitForEvent(LC1100Module Module, int nTimeoutMillisec, bool bWaitAllEvents, params string[] Events);

        /// <summary>
        /// This function allows to cancel waiting for events during a blocking LCMDLWaitForEvent() API call.
        /// </summary>
        /// (This API call is blocking as long the timeout has not elapsed or the module has e.g. submitted the specified events.)
        void WaitForEventAbort();

        /// <summary>
        /// Write command to the instrument
        /// </summary>
        /// <param name="command">Command to write to driver </param>
        void Write(string command);
    }

    /// <summary>
    /// Behavior for Connect instances that feature an aux connection
    /// </summary>
    public interface IAuxConnectionSupport
    {
        /// <summary>
        /// This event will fire when another link connect timeout for a specific time.
        /// Especially available for licop connect.
        /// </summary>
        event EventHandler<ConnectEventArgs> AuxConnectionTimeout;
    }

    #region interface licop connect

    /// <summary>
    /// The channel operations that a local licop connection provides. SendData returns a plain
    /// object here.
    /// </summary>
    internal interface IConnectLICOP
    {
        /// <summary>
        /// Query module informs
        /// </summary>
        /// <returns>Hash table</returns>
        Hashtable GetModuleInfos();

        /// <summary>
        /// Open licop channel
        /// </summary>
        /// <param name="strModuleID"> module ID</param>
        /// <param name="strChannelName"> channel name</param>
        /// <param name="bAlwaysNewCU"> whether need always create new CU</param>
        /// <returns> Open licop channel result</returns>
        string OpenChannel(string strModuleID, string strChannelName, bool bAlwaysNewCU);

        /// <summary>
        /// Close licop channel
        /// </summary>
        /// <param name="strModuleID"> module ID</param>
        /// <param name="strChannelName"> channel name</param>
        /// <returns> close licop channel result</returns>
        string CloseChannel(string strModuleID, string strChannelName);

        /// <summary>
        /// Send command to module
        /// </summary>
        /// <param name="oData">Data which will be sent to the module</param>
        /// <param name="strChannelID">The chanal ID</param>
        /// <returns>the data send from module to communication connection in object format</returns>
        object SendData(object oData, string strChannelID);

        /// <summary>
        /// Gets the send channel ID
        /// </summary>
        /// <param name="strModuleID">module id</param>
        /// <param name="strChannelName">Channel name</param>
        /// <returns>Send channel ID</returns>
        string GetSendChannelID(string strModuleID, string strChannelName);

    }

    /// <summary>
    /// Adds remote session handling (connect, disconnect, event polling) to the same channel
    /// operations. SendData here returns LCReplyData instead of object.
    /// </summary>
    internal interface IConnectLICOPRemote
    {
        #region interface for LICOPremote

        /// <summary>
        /// Gets or sets remote connection address
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Check when remote connection is connected
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// Gets the remote connection's state
        /// </summary>
        ConnectionState State { get; }

        /// <summary>
        /// Gets or sets the timeout interval
        /// </summary>
        int TimeoutInterval { get; set; }

        /// <summary>
        /// Install LC driver to remote device via connected session
        /// </summary>
        /// <returns> Driver extraction state</returns>
        bool Connect();

        /// <summary>
        /// Uninstall LC driver on remote device via connected session
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Query new received events from remote device
        /// </summary>
        /// <returns>Received events list</returns>
        List<RemoteEventArgs> QueryNewEvents();

        #endregion interface for LICOPremote

        #region interface for licop connect

        /// <summary>
        /// Query module informs
        /// </summary>
        /// <returns>Hash table</returns>
        Hashtable GetModuleInfos();

        /// <summary>
        /// Open licop channel
        /// </summary>
        /// <param name="strModuleID"> module ID</param>
        /// <param name="strChannelName"> channel name</param>
        /// <param name="bAlwaysNewCU"> whether need always create new CU</param>
        /// <returns> Open licop channel result</returns>
        string OpenChannel(string strModuleID, string strChannelName, bool bAlwaysNewCU);

        /// <summary>
        /// Close licop channel
        /// </summary>
        /// <param name="strModuleID"> module ID</param>
        /// <param name="strChannelName"> channel name</param>
        /// <returns> close licop channel result</returns>
        string CloseChannel(string strModuleID, string strChannelName);

        /// <summary>
        /// Send command to module
        /// </summary>
        /// <param name="oData">Data which will be sent to the module</param>
        /// <param name="strChannelID">The chanal ID</param>
        /// <returns>the data send from module to communication connection</returns>
        LCReplyData SendData(object oData, string strChannelID);

        /// <summary>
        /// Gets the send channel ID
        /// </summary>
        /// <param name="strModuleID">module id</param>
        /// <param name="strChannelName">Channel name</param>
        /// <returns>Send channel ID</returns>
        string GetSendChannelID(string strModuleID, string strChannelName);

        #endregion interface for licop connect
    }

    #endregion interface licop connect

    /// <summary>
    /// Interface for licop channel object.
    /// </summary>
    public interface ILicopChannel
    {
        /// <summary>
        /// Flag is channel opened
        /// </summary>
        bool IsOpened { get; }

        /// <summary>
        /// Gets the type of the module.
        /// </summary>
        /// <value>
        /// The type of the module.
        /// </value>
        string ModuleType { get; }

        /// <summary>
        /// Gets the serial number of the module.
        /// </summary>
        /// <value>
        /// The serial number of the module.
        /// </value>
        string ModuleSerial { get; }

        /// <summary>
        /// Gets the module identifier.
        /// </summary>
        /// <value>
        /// The module identifier.
        /// </value>
        int ModuleID { get; }

        /// <summary>
        /// Name of the channel.
        /// </summary>
        /// <value>
        /// The name of the channel.
        /// </value>
        string ChannelName { get; }

        /// <summary>
        /// Open a channel to the LC module
        /// </summary>
        /// <param name="bUseEvents">true: use events</param>
        /// <returns>true if channel is opened, otherwise false</returns>
        bool Open(bool bUseEvents);

        /// <summary>
        /// Close the channel
        /// </summary>
        /// <returns>true if channel is closed, otherwise false</returns>
        bool Close();

        /// <summary>
        /// Read from channel
        /// </summary>
        /// <param name="strBuffer">The string buffer to use for reading data</param>
        /// <param name="nTimeoutMillisec">The timeout in milliseconds</param>
        /// <returns>Returns true if successful, false otherwise</returns>
        bool Read(out string strBuffer, int nTimeoutMillisec);

        /// <summary>
        /// Read from channel
        /// </summary>
        /// <param name="Buffer">The byte buffer to use for read data</param>
        /// <param name="nTimeoutMillisec">The timeout in milliseconds</param>
        /// <returns>LC_OK if successful, otherwise LC_ERROR.</returns>
        bool ReadBinary(out byte[] Buffer, int nTimeoutMillisec);

        /// <summary>
        /// Write to channel
        /// </summary>
        /// <param name="strBuffer">The string buffer with the data</param>
        /// <param name="nTimeoutMillisec">The timeout in milliseconds</param>
        /// <returns>Returns true if successful, false otherwise</returns>
        bool Write(string strBuffer, int nTimeoutMillisec);

        /// <summary>
        /// Write to channel
        /// </summary>
        /// <param name="Buffer">The byte buffer to send</param>
        /// <param name="nTimeoutMillisec">The timeout in milliseconds</param>
        /// <returns>LC_OK if successful, otherwise LC_ERROR.</returns>
        bool WriteBinary(byte[] Buffer, int nTimeoutMillisec);

        /// <summary>
        /// Data received event.
        /// </summary>
        event EventHandler<ChannelDataEventArgs> DataReceived;
    }

    /// <summary>
    /// Interface for lock
    /// </summary>
    internal interface IReadWriteLock
    {
        /// <summary>
        /// Enter reader lock
        /// </summary>
        void EnterReaderLock();

        /// <summary>
        /// Exit reader lock
        /// </summary>
        void ExitReaderLock();

        /// <summary>
        /// Enter writer  lock
        /// </summary>
        void EnterWriterLock();

        /// <summary>
        /// Exit writer lock
        /// </summary>
        void ExitWriterLock();
    }
}
