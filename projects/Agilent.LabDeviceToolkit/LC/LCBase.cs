using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Resources;
using System.Xml;

using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.LCHelperLib;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;

using Strings = Agilent.LabDeviceToolkit.LC.Strings;

namespace Agilent.LabDeviceToolkit.LC
{

    /// <summary>
    /// Base class for all tests for modular LC.
    /// </summary>
    public abstract class LCBase : LdtInstrumentBase, ILdtProductLevelHandling
    {
        #region Properties

        /// <summary>Object for handling LocalizedStrings. Use it for retrieving localized strings.</summary>
        public static LocalizedStrings.LocalizedStrings LocalizedStrings
        {
            get
            {
                // Returns the single static instance created at type initialization, so every test
                // in the process shares it.
                return m_localizedStrings;
            }
        }

        /// <summary>.NET thread id</summary>
        /// <remarks>It is a helper method for tracing.</remarks>
        public static int ThreadId
        {
            get
            {
                // Uses the hash code of the current Thread object as the identifier, so trace
                // lines from different threads can be told apart.
                return System.Threading.Thread.CurrentThread.GetHashCode();
            }
        }

        /// <summary>.NET thread id</summary>
        /// <remarks>It is a helper method for tracing.</remarks>
        public static string ThreadIdDebugString
        {
            get
            {
                // For a thread value of 12 this yields "TID=12"; the number is formatted with the
                // current UI culture.
                return "TID=" + ThreadId.ToString(System.Globalization.CultureInfo.CurrentUICulture);
            }
        }

        /// <summary>
        /// Behavior of automatic error cleanup of before starting a test.
        /// </summary>
        public AutomaticClearErrorMode AutomaticErrorCleanupBeforeStart
        {
            get
            {
                // Defaults to ModuleUnderTestOnlySimple through the field initializer.
                // TestAutomation_StartingInternal reads it to decide which modules get a "cler"
                // command before the test starts.
                return m_automaticClearErrorBeforeStart;
            }
            set
            {
                m_automaticClearErrorBeforeStart = value;
            }
        }

        public int CurrentProductLevel
        {
            get
            {
                // int.MinValue is the constructor's "nothing applied yet" sentinel. Until
                // ApplyProductLevel stores a real level, every read parses the test XML again
                // without caching, e.g. "Full" gives 20 through ConvertProductLevelToInt.
                if (m_currentProductLevel == int.MinValue)
                {
                    string productLevel = GetCurrentLMDProductLevel();
                    return ConvertProductLevelToInt(productLevel);
                }
                else
                    return m_currentProductLevel;
            }
        }

        public string CurrentProductLevelName
        {
            get
            {
                // Uses the same sentinel as CurrentProductLevel. Before a level is applied this
                // returns the raw XML text ("" when absent) rather than the initial "Undefined"
                // name.
                if (m_currentProductLevel == int.MinValue)
                {
                    return GetCurrentLMDProductLevel();
                }
                else
                    return m_currentProductLevelName;
            }
        }

        /// <summary>
        /// Value of EPTrace Class in LCBase
        /// </summary>
        public EPTrace EPTrace { get { return m_epTrace; } }

        /// <summary>
        /// Instrument object. Use this to communicate with the modules.
        /// </summary>
        public InstrumentControl Instrument { get { return m_instrumentControl; } }

        /// <summary>
        /// The module under test.
        /// This is the module that the current test case is testing
        /// </summary>
        public LC1100Module ModuleUnderTest
        {
            get
            {
                return m_moduleUnderTest;
            }
            set
            {
                // PropertyChanged is raised only when a different reference is assigned, so
                // assigning the same module again produces no notification.
                if (m_moduleUnderTest != value)
                {
                    m_moduleUnderTest = value;
                    OnPropertyChanged("ModuleUnderTest");
                }
            }
        }

        /// <summary>
        /// Progressbar utility class
        /// </summary>
        public ProgressBar ProgressBar
        {
            get
            {
                // Created lazily and bound to this test. TestAutomation_FinishedInternal checks
                // the field directly, so a bar that was never requested is never created just to
                // be finished.
                if (m_progressBar == null)
                    m_progressBar = new ProgressBar(this);

                return m_progressBar;
            }
        }

        /// <summary>
        /// Regex for module types that can be tested with this test case.
        /// </summary>
        public Regex SupportedModuleType
        {
            get
            {
                // The pattern is compiled only once every XML level exists. While any level is
                // missing the getter returns null and tries again on the next read. Once compiled,
                // the regex is cached and later XML edits are not picked up. IsMatch is
                // unanchored, so the pattern "G13" also matches the type "G1311B".
                if (m_supportedModules == null && TestXML.TEST_SPECIFIC != null && TestXML.TEST_SPECIFIC.GENERAL != null && TestXML.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES != null)
                    m_supportedModules = new Regex(TestXML.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES);

                return m_supportedModules;
            }
            set
            {
                // Keeps the cached regex and the XML text in step, creating TEST_SPECIFIC and
                // GENERAL if needed. Assigning null clears both, and later reads return null until
                // the XML gets a new pattern.
                m_supportedModules = value;
                if (TestXML.TEST_SPECIFIC == null)
                    TestXML.TEST_SPECIFIC = new TEST_SPECIFIC();
                if (TestXML.TEST_SPECIFIC.GENERAL == null)
                    TestXML.TEST_SPECIFIC.GENERAL = new GENERAL();

                if (value == null)
                {
                    TestXML.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES = null;
                }
                else
                {
                    TestXML.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES = value.ToString();
                }
            }
        }

        public string ModuleUID
        {
            get
            {
                // An empty MODULE_UID is reported as null, so callers treat an empty value the
                // same as a missing one.
                if (TestXML.TEST_SPECIFIC != null && TestXML.TEST_SPECIFIC.GENERAL != null && !string.IsNullOrEmpty(TestXML.TEST_SPECIFIC.GENERAL.MODULE_UID))
                {
                    return TestXML.TEST_SPECIFIC.GENERAL.MODULE_UID;
                }
                else
                    return null;
            }
        }

        public ICL_Instrument ICLInstrument
        {
            get
            {
                // Locks on this test. The wrapper is created the first time m_instrument is
                // non-null, so the result stays null until CheckResources has found an instrument.
                // Once built, it is kept even if m_instrument is cleared later.
                lock (this)
                {
                    if (m_instrument != null && iclInstrumentCache == null)
                        iclInstrumentCache = new ICL_Instrument(m_instrument);
                    return iclInstrumentCache;
                }
            }
        }

        public ICL_BaseDevice ICLModule
        {
            get
            {
                lock (this)
                {
                    // Looks the module up through ICLInstrument by unique identifier; re-entering
                    // lock(this) on the same thread is allowed. The cache is not refreshed when
                    // ModuleUnderTest changes later, and Automation_ReleasingInternal disposes it.
                    if (ModuleUnderTest != null && iclModuleCache == null)
                        iclModuleCache = ICLInstrument.GetModule<ICL_BaseDevice>(ModuleUnderTest.ModuleUniqueIdentifier);
                    return iclModuleCache;
                }
            }
        }

        #endregion

        #region Methods

        public void ModuleUnderTestGlobal(LC1100Module lcModule)
        {
            EPTrace.Method();
            // Stores the module under the same global key that Automation_ActivatingInternal reads
            // when the test XML has no module UID, so later tests can reuse this choice without a
            // dialog.
            Automation.AddGlobalInformation("Internal_GlobalModuleUnderTest", lcModule);
        }

        /// <summary>
        /// Retrieves a module with the passed unique id
        /// </summary>
        /// <param name="moduleUID">The module UID</param>
        /// <returns>Module if found, <c>null</c> otherwise</returns>
        public LC1100Module GetModule(string moduleUID)
        {
            // Null or empty UIDs, and an instrument control that is not built yet or has no module
            // list, all give null instead of throwing.
            if (string.IsNullOrEmpty(moduleUID))
                return null;

            // Check if any modules are available at all
            if (m_instrumentControl == null || m_instrumentControl.Modules == null)
                return null;

            foreach (LC1100Module module in m_instrumentControl.Modules)
            {
                // Every "-R" in the module's identifier is removed before comparing, while the
                // requested UID is used as given. An identifier "ABC-R" therefore matches the UID
                // "ABC", but the UID "ABC-R" never matches anything.
                if (module.ModuleUniqueIdentifier.Replace("-R", string.Empty) == moduleUID)
                {
                    return module;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks for a connected LC instrument with a module supported by this test.
        /// </summary>
        protected internal override void CheckResources()
        {
            // Scans the instrument manager's devices for the first usable IxteVexDevDrv. It
            // reports the outcome through Valid and InvalidDescription and keeps the chosen driver
            // in m_instrument for activation.
            EPTrace.Method();

            int i = 0;
            List<LC1100Module> matchModules = null;

            // The base check runs first, so the code below can overwrite the Valid and
            // InvalidDescription values it sets.
            base.CheckResources();

            if (InstrumentMgr == null)
            {
                Valid = false;
                InvalidDescription = Strings.ErrNoInstrumentConnected;
            }
            else
            {
                // Each pass overwrites m_instrument with the cast result, and a pass that accepts
                // an instrument ends the loop with break. When the loop ends without a break, the
                // last device was either not an LC driver or was rejected, so m_instrument is
                // null.
                for (i = 0; i < InstrumentMgr.LabDeviceCount(); i++)
                {
                    m_instrument = InstrumentMgr[i] as IxteVexDevDrv;
                    if (m_instrument != null)
                    {
                        // A device that failed to connect records its address in the description
                        // and clears m_instrument; the search then goes on to the next device.
                        if (m_instrument.State == ComponentState.Invalid)
                        {
                            Valid = false;
                            InvalidDescription = "Could not connect to instrument " + m_instrument.Identifier + " (" + m_instrument.Connection.Address + ")";
                            m_instrument = null;
                        }
                        else if (m_instrument.State == ComponentState.Invalid)
                        {
                            Valid = false;
                            InvalidDescription = "Instrument " + m_instrument.Identifier + " (" + m_instrument.Connection.Address + ") is in invalid state.";
                            m_instrument = null;
                        }
                        else if (SupportedModuleType != null)
                        {
                            if (m_instrument.Modules != null)
                            {
                                foreach (LC1100Module module in m_instrument.Modules)
                                {
                                    // Only the first matching module is stored. Here the list just
                                    // records whether any module matched; FindMatchingModules
                                    // builds the full list during activation.
                                    if (SupportedModuleType != null && SupportedModuleType.IsMatch(module.ModuleType) && !TestSetUtils.IsExcludedModule(module, TestXML))
                                    {
                                        if (matchModules == null)
                                        {
                                            matchModules = new List<LC1100Module>();
                                            matchModules.Add(module);
                                        }
                                    }
                                }
                            }

                            if (matchModules == null)
                            {
                                Valid = false;
                                m_instrument = null;
                                InvalidDescription = Strings.ErrNoSupportedModuleConnected;
                            }
                            else
                            {
                                // A null result means no required module is missing. Any other
                                // result makes the test invalid, and its names are listed in the
                                // description.
                                string[] missingModules = TestSetUtils.GetMissingRequiredModules(m_instrument.Modules, TestXML);
                                Valid = missingModules == null;
                                if (!Valid)
                                {
                                    // The names are joined with the UI culture's list separator
                                    // plus a space; with "," the array {"A","B","C"} becomes "A,
                                    // B, C".
                                    string missingList = missingModules[0];
                                    for (int j = 1; j < missingModules.Length; j++)
                                    {
                                        missingList = missingList + System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator + " ";
                                        missingList += missingModules[j];
                                    }
                                    InvalidDescription = string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrRequiredModuleMissing, missingList);
                                }
                                else
                                {
                                    InvalidDescription = Strings.EmptyString;
                                }
                                // The loop stops here even when required modules are missing. The
                                // instrument stays in m_instrument while Valid is false, and the
                                // checks below can still clear it.
                                break;
                            }
                        }
                        else
                        {
                            // With no supported-module pattern, the first LC driver that is not in
                            // the Invalid state is accepted.
                            Valid = true;
                            InvalidDescription = Strings.EmptyString;
                            break;
                        }
                    }
                }

                if (m_instrument == null)
                {
                    // The generic message is used only while the description still equals
                    // Strings.EmptyString, so a more specific reason written inside the loop is
                    // kept.
                    if (InvalidDescription == Strings.EmptyString)
                    {
                        Valid = false;
                        m_instrument = null;
                        InvalidDescription = Strings.ErrNoInstrumentConnected;
                    }
                }
                else
                {
                    // A kept instrument must be exactly in the Valid state; any other state clears
                    // it here.
                    if (m_instrument.State != ComponentState.Valid)
                    {
                        Valid = false;
                        InvalidDescription = "Instrument " + m_instrument.Identifier + " (" + m_instrument.Connection.Address + ") is in invalid state.";
                        m_instrument = null;
                    }
                }
            }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Unanchored regex checked against each module type in LockModules; modules that match are
        /// never sent OCPY.
        /// </summary>
        protected const string MODULES_WITHOUT_OCPY = "G1390"; // regex string to describe modules that do not support module locks

        #endregion

        #region Internal/Protected structs, enums

        /// <summary>
        /// Pairs a module with the exact bitmask sent in its OCPY command, so that
        /// ReleaseModuleLocks can send RLSE with the same mask.
        /// </summary>
        protected struct ModuleLock
        {
            public ModuleLock(LC1100Module module, int bitMask)
            {
                Module = module;
                BitMask = bitMask;
            }

            /// <summary>
            /// Determines if the given code is contained in the bitmask
            /// </summary>
            /// <param name="code">The code</param>
            /// <returns>True if code is inside bitmask, false otherwise</returns>
            public bool BitMaskContainsCode(int code)
            {
                // A code is contained only if all of its bits are set in the mask. With BitMask 6
                // (binary 110), code 2 gives 2 & 6 = 2 and returns true, while code 3 gives 3 & 6
                // = 2 and returns false. Code 0 is always contained.
                return ((code & BitMask) == code);
            }

            /// <summary>
            /// Public fields on a struct: the entries in m_lockedModules are copies, so changing a
            /// local copy does not change the stored lock.
            /// </summary>
            public LC1100Module Module;
            public int BitMask;
        }

        /// <summary>Behavior of automatic error cleanup of the module before starting the test.</summary>
        public enum AutomaticClearErrorMode
        {
            /// <summary>
            /// In TestAutomation_StartingInternal the two Simple modes wait for event "107" and
            /// ignore the reply. The two Advanced modes wait for "102" and throw
            /// BeforeStartFailedException if the reply carries additional data. With
            /// NoAutomaticErrorClearing neither branch runs.
            /// </summary>
            ModuleUnderTestOnlySimple = 0,      //!< To cleanup the error the "CLER 107" command will be sent to the module.
            AllConnectedModulesSimple = 1,      //!< If enabled, before the test execution the "CLER 107" command will be sent to all found modules.
            ModuleUnderTestOnlyAdvanced = 2,    //!< To cleanup the error the "CLER" command will be sent to the module.
            AllConnectedModulesAdvanced = 3,    //!< If enabled, before the test execution the "CLER" command will be sent to all found modules.
            NoAutomaticErrorClearing = 4        //!< If enabled, a test will fail if there is an active error
        }

        #endregion

        #region Classes

        /// <summary>
        /// Wraps the driver so that every call is made only while the owning test is active or
        /// activating. Otherwise calls return a neutral value (false, "", a new LCReplyData or
        /// null) without reaching the driver. It also keeps the list of open channels used to
        /// filter incoming data and the state for automatic error aborts.
        /// </summary>
        public class InstrumentControl
        {
            public InstrumentControl(LCBase test, IxteVexDevDrv instrument)
            {
                myTest = test;
                myInstrument = instrument;
                // "EV" and "CS_IO" are pre-registered so data arriving on them passes the channel
                // filter without an explicit OpenChannel call.
                openChannels = new List<string>();
                openChannels.Add("EV");
                openChannels.Add("CS_IO");

                // The CosyLists instance exists only when the test XML contains COSYLISTS;
                // otherwise the CosyLists property returns null.
                if (test.TestXML.TEST_SPECIFIC != null && test.TestXML.TEST_SPECIFIC.GENERAL != null && test.TestXML.TEST_SPECIFIC.GENERAL.COSYLISTS != null)
                {
                    cosyLists = new CosyLists(test, test.TestXML.TEST_SPECIFIC.GENERAL.COSYLISTS);
                }

                // The dictionary is keyed by Event.Key. It is created here, so the Find and Add
                // methods can use it without a null check.
                mEventsToBeIgnored = new Dictionary<string, Event>();
            }

            /// <summary>
            /// List of found modules in instrument.
            /// </summary>
            public List<LC1100Module> Modules { get { return myInstrument.Modules; } }

            /// <summary>
            /// Default driver that is used by test framework.
            /// <remarks>This object is not allowed to be stored outside this test object.</remarks>
            /// <remarks>DO NOT CALL PUBLIC METHODS OF THIS DRIVER. Use class InstrumentControl as interface to the driver.</remarks>
            /// </summary>
            public IxteVexDevDrv DeviceDriver { get { return myInstrument; } }

            /// <summary>
            /// CosyLists instance that was parsed from configuration XML
            /// </summary>
            public CosyLists CosyLists { get { return cosyLists; } }

            /// <summary>
            /// Open a secondary communication channel.
            /// A open channel is needed to receive data.
            /// </summary>
            /// <param name="lcModule">Module object that defines the destination of the channel.</param>
            /// <param name="channel">Single character that defines the channels' name.</param>
            /// <returns>True if the channel was opened, false otherwise.</returns>
            public bool OpenChannel(LC1100Module lcModule, string channel)
            {
                bool bRes = false;
                // The channel is recorded only if the driver reports success. Opening the same
                // channel twice adds it to the list twice.
                if (myTest.Active || myTest.IsActivating)
                {
                    bRes = myInstrument.OpenChannel(lcModule, channel);
                    if (bRes)
                        this.openChannels.Add(channel);
                }
                return bRes;
            }

            /// <summary>
            /// Open a channel only if it hasn't been opened already.
            /// A open channel is needed to receive data.
            /// </summary>
            /// <param name="lcModule">Module object that defines the destination of the channel.</param>
            /// <param name="channel">Single character that defines the channels' name.</param>
            /// <returns>String of all open channels, including any previously opened channels, if successful, or an empty string otherwise.</returns>
            public string OpenChannelEx(LC1100Module lcModule, string channel)
            {
                string bRes = "";
                if (myTest.Active || myTest.IsActivating)
                {
                    // A non-empty reply counts as success. The requested channel name is stored,
                    // not the returned string of channels.
                    bRes = myInstrument.OpenChannelEx(lcModule, channel);
                    // The channel argument is recorded, so CloseChannel can remove it by name.
                    if (!string.IsNullOrEmpty(bRes)) this.openChannels.Add(channel);
                }
                return bRes;
            }

            /// <summary>
            /// Close a open secondary communication channel.
            /// A open channel is needed to receive data.
            /// <remarks>Do not close the primary channel "EV" otherwise the driver will be unable to work correctly.</remarks>
            /// </summary>
            /// <param name="lcModule">Module object that defines the destination of the channel.</param>
            /// <param name="channel">Single character that defines the channels' name.</param>
            /// <returns>True if the channel was closed, false otherwise.</returns>
            public bool CloseChannel(LC1100Module lcModule, string channel)
            {
                bool bRes = false;
                if (myTest.Active || myTest.IsActivating)
                {
                    bRes = myInstrument.CloseChannel(lcModule, channel);

                    // List.Remove drops only the first occurrence, so a channel that was opened
                    // twice still passes the data filter after one close.
                    if (bRes && openChannels.IndexOf(channel) >= 0)
                    {
                        this.openChannels.Remove(channel);
                    }
                }
                return bRes;
            }

            /// <summary>
            /// Add a module to be auto error handled, adds error events.
            /// </summary>
            /// <param name="lcModule">Module object to handle.</param>
            public void AddAutoErrorHandler(LC1100Module lcModule)
            {
                // Null is ignored. Duplicates are detected by ModuleUniqueIdentifier, so a second
                // object for the same module is not added.
                if (lcModule == null)
                    return;
                if (mAutoErrorHandler == null)
                {
                    mAutoErrorHandler = new List<LC1100Module>();
                }
                else
                {
                    foreach (LC1100Module module in mAutoErrorHandler)
                    {
                        if (module.ModuleUniqueIdentifier == lcModule.ModuleUniqueIdentifier)
                        {
                            return;
                        }
                    }
                }

                mAutoErrorHandler.Add(lcModule);
            }

            /// <summary>
            /// Remove a module from auto error handling, removes error events.
            /// </summary>
            /// <param name="lcModule">Module object.</param>
            public void RemoveAutoErrorHandler(LC1100Module lcModule)
            {
                if (mAutoErrorHandler != null)
                {
                    // Removal uses the list's equality check, which is by reference unless
                    // LC1100Module overrides Equals. An empty list is set back to null, and the
                    // data handler treats null as "automatic error handling off".
                    mAutoErrorHandler.Remove(lcModule);

                    if (mAutoErrorHandler.Count == 0)
                    {
                        mAutoErrorHandler = null;
                    }
                }
            }

            public Event FindAutoHandlerEventToBeIgnored(LCEventData eventData)
            {//special search, order of checking lcEvent: code,param=true; code,param=false

                // Two lookups in order: first the key built with the flag ParamNumber > -1, then
                // the key built with the flag false. For an event with ParamNumber 5, a
                // registration under the first key wins over one under the second.
                string key = Event.CreateKey(eventData.CodeNumber, eventData.ParamNumber, eventData.ParamNumber > -1);
                if (mEventsToBeIgnored.ContainsKey(key))
                    return mEventsToBeIgnored[key];
                key = Event.CreateKey(eventData.CodeNumber, eventData.ParamNumber, false);
                if (mEventsToBeIgnored.ContainsKey(key))
                    return mEventsToBeIgnored[key];
                return null;
            }

            public void AddAutoHandlerEventToIgnored(Event lcEvent)
            {
                // Acts as an upsert: an event with an existing key replaces the earlier entry
                // instead of throwing.
                if (mEventsToBeIgnored.ContainsKey(lcEvent.Key))
                    mEventsToBeIgnored[lcEvent.Key] = lcEvent;
                else
                    mEventsToBeIgnored.Add(lcEvent.Key, lcEvent);
            }

            public void RemoveAutoHandlerEventToBeIgnored(Event lcEvent)
            {
                // The null check never triggers after construction, because the constructor always
                // creates the dictionary.
                if (mEventsToBeIgnored != null)
                    mEventsToBeIgnored.Remove(lcEvent.Key);
            }

            /// <summary>
            /// Method to send a command to the module.
            /// </summary>
            /// <param name="lcModule">LC module to communicate with.</param>
            /// <param name="command">Command in NLC format.</param>
            /// <returns>Object that holds all the data of the module response.</returns>
            public LCReplyData SendCommand(LC1100Module lcModule, string command)
            {
                // When inactive, a fresh LCReplyData is returned, so callers must check its
                // contents rather than test for null.
                if (myTest.Active || myTest.IsActivating)
                {
                    return myInstrument.Send(lcModule, command);
                }
                return new LCReplyData();
            }

            /// <summary>
            /// Send a command to a specified channel, used for IO commands.
            /// </summary>
            /// <param name="lcModule">LC module to communicate with.</param>
            /// <param name="command">Command in NLC format.</param>
            /// <param name="channel">Specified channel.</param>
            /// <returns>Object that holds all the data of the module response.</returns>
            public LCReplyData SendCommandEx(LC1100Module lcModule, string command, string channel)
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    // Like SendCommand, but the driver is told which channel to use.
                    return myInstrument.SendEx(lcModule, command, channel);
                }
                return new LCReplyData();
            }

            /// <summary>
            /// Same as SendCommand, but automatically handle communication errors.
            /// <remarks>If there is an error, the test is automatically aborted.</remarks>
            /// </summary>
            /// <param name="lcModule">LC module to communicate with.</param>
            /// <param name="command">Command in NLC format.</param>
            /// <returns>True, if command was send without error, false otherwise.</returns>
            public bool SendManagedCommand(LC1100Module lcModule, string command)
            {
                LCReplyData reply = null;
                // Any reply type other than ReplyAccepted counts as failure. A type not listed in
                // the switch leaves the traced message empty.
                if (myTest.Active || myTest.IsActivating)
                {
                    reply = myInstrument.Send(lcModule, command);
                    if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                    {
                        string msg = "";
                        switch (reply.Type)
                        {
                            case LCReplyData.ReplyType.ReplyError:
                                msg = "Error sending command '" + command + "': " + reply.UnParsed;
                                if (reply.CodeDescription.Length > 0)
                                {
                                    msg += " (" + reply.CodeDescription + ")";
                                }
                                break;
                            case LCReplyData.ReplyType.ReplyTimeout:
                                msg = "Timeout sending command '" + command + "'";
                                break;
                            case LCReplyData.ReplyType.ReplyImpossible:
                                msg = "Sending command '" + command + "' is not possible";
                                break;
                        }
                        myTest.EPTrace.Error(msg);
                        // The test is aborted only while it is a running test. Outside a run the
                        // failure is only traced, and the method still returns false.
                        if (myTest.IsTest && myTest.TestAutomation.IsRunning)
                        {
                            // The result comment uses the localized code description, while the
                            // trace above uses the untranslated reply text.
                            myTest.TestResult.SET_COMMENT = string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrGenericReplyError, reply.CodeDescriptionLocalized, reply.Code);
                            myTest.TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                        }
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public LCReplyData SendAndWaitForEvent(LC1100Module lcModule, string command, int timeout, bool waitAllEvents, params string[] eventCodes)
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    // timeout and eventCodes go to the driver unchanged; waitAllEvents is passed
                    // through as well.
                    return myInstrument.SendAndWaitForEvent(lcModule, command, timeout, waitAllEvents, eventCodes);
                }
                return new LCReplyData();
            }

            public LCEventData WaitForEvent(LC1100Module lcModule, int timeout, bool waitAllEvents, params string[] eventCodes)
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    // Returns null when inactive, unlike the send methods, which return an empty
                    // reply.
                    return myInstrument.WaitForEvent(lcModule, timeout, waitAllEvents, eventCodes);
                }
                return null;
            }

            public void WaitForEventAbort()
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    // Ends a wait started by WaitForEvent or SendAndWaitForEvent; it does nothing
                    // while the test is inactive.
                    myInstrument.WaitForEventAbort();
                }
            }

            public List<LCReplyData> SendToAllModules(string command)
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    // The result is the driver's list of replies, or null when inactive.
                    return myInstrument.SendToAllModules(command);
                }
                return null;
            }

            public LC1100CommonStateMachines GetCommonStateMachines(LC1100Module lcModule)
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    // Returns null when inactive, so callers that read ErrorSTM directly rely on
                    // the test being active or activating.
                    return myInstrument.GetCommonStateMachines(lcModule);
                }
                return null;
            }

            public List<LCEventData> GetStateMachineList(LC1100Module lcModule)
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    return myInstrument.GetStateMachineList(lcModule);
                }
                return null;
            }

            public List<LCEventData> GetFeedbackEventList(LC1100Module lcModule)
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    return myInstrument.GetFeedbackEventList(lcModule);
                }
                return null;
            }

            public LCEventData LookupStateMachine(LC1100Module lcModule, string stateMachineName)
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    return myInstrument.LookupStateMachine(lcModule, stateMachineName);
                }
                return null;
            }

            public string LookupDescription(IxteVexDevDrv.LookupTypes lookupType, string code, string parameter)
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    // LookupDescription returns the localized text, while LookupDescriptionEnglish
                    // below calls the driver's untranslated lookup.
                    return myInstrument.LookupDescriptionLocalized(lookupType, code, parameter);
                }
                return null;
            }

            public string LookupDescriptionEnglish(IxteVexDevDrv.LookupTypes lookupType, string code, string parameter)
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    return myInstrument.LookupDescription(lookupType, code, parameter);
                }
                return null;
            }

            public LCEventData LookupLastError(LC1100Module lcModule)
            {
                // This is the only method here that is not gated on the test being active; it
                // calls the driver at any time.
                return myInstrument.GetLastError(lcModule);
            }

            public bool FirmwareFileDownload(LC1100Module lcModule, string firmwareFile)
            {
                bool success = false;
                if (myTest.Active || myTest.IsActivating)
                {
                    // Opens channel "LD" first. It is recorded in openChannels so download data
                    // passes the filter. If the open fails, no download is tried and false is
                    // returned. The channel is not closed here afterwards.
                    if (OpenChannel(lcModule, "LD"))
                    {
                        success = myInstrument.FirmwareFileDownload(lcModule, firmwareFile);
                    }
                }
                return success;
            }

            public void FirmwareFileDownloadAbort(LC1100Module lcModule)
            {
                if (myTest.Active || myTest.IsActivating)
                {
                    // Does nothing while inactive; otherwise the driver handles the abort for the
                    // given module.
                    myInstrument.FirmwareFileDownloadAbort(lcModule);
                }
            }

            #region events

            /// <summary>
            /// These events fire before LCBase's events of the same names, for the same data.
            /// </summary>
            public event EventHandler<ComponentDataEventArgs> OnEvent;
            public event EventHandler<ComponentDataEventArgs> OnActual;
            public event EventHandler<ComponentDataEventArgs> OnSampleMonitor;
            public event EventHandler<ComponentDataEventArgs> OnProtocolEvent;
            public event EventHandler<ComponentDataEventArgs> OnSignalData;
            public event EventHandler<ComponentDataEventArgs> OnAnalysisResult;
            public event EventHandler<ComponentDataEventArgs> OnData;

            /// <summary>
            /// Entry point for driver data once Automation_ActivatedInternal subscribes it. LC
            /// device data on an unopened channel is dropped, and protocol data always passes. The
            /// LCBase handler runs at the end for every item.
            /// </summary>
            internal void DataReceived_EventHandler(object sender, ComponentDataEventArgs args)
            {
                myTest.EPTrace.EventHandler(EPEvent.RealTime);
                // we need to check if we've got a new event or actuals

                if (args.Data is LCLabDeviceData)
                {
                    LCLabDeviceData data = args.Data as LCLabDeviceData;

                    // ChannelName must appear in openChannels. Data from channels that were never
                    // opened or have been closed is not forwarded to either set of events.
                    if (openChannels.IndexOf(data.ChannelName) >= 0)
                    {

                        if (args.Data is LCEventData)
                        {//event handling deep in test case
                            // Automatic handling applies only to "EE" events during a running
                            // test, and only while at least one module is registered through
                            // AddAutoErrorHandler.
                            if (myTest.IsTest && myTest.TestAutomation.IsRunning)
                            {
                                LCEventData eventData = data as LCEventData;
                                if (eventData.EventType == "EE")
                                {
                                    if (mAutoErrorHandler != null)
                                    {
                                        // A registered ignore entry takes priority: its MethodCall
                                        // runs if present, and no abort follows.
                                        Event handleEvent = FindAutoHandlerEventToBeIgnored(eventData);
                                        if (handleEvent != null)
                                        {
                                            if (handleEvent.MethodCall != null)
                                            {
                                                handleEvent.MethodCall.Run();
                                            }
                                        }
                                        else
                                        {

                                            // Looping over a copy means the registration list can
                                            // change during the loop, for example inside Abort,
                                            // without an enumeration exception.
                                            LC1100Module[] memberArr = new LC1100Module[mAutoErrorHandler.Count];
                                            mAutoErrorHandler.CopyTo(memberArr);
                                            foreach (LC1100Module module in memberArr)
                                            {
                                                // Modules are matched by type and serial rather than
                                                // unique identifier. The first error sets the
                                                // comment; later ones are only traced.
                                                if (module.ModuleType == data.ModuleType && module.ModuleSerial == data.ModuleSerial)
                                                {
                                                    myTest.EPTrace.Error(string.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.ErrInstrumentError, eventData.EventType, eventData.Code, eventData.Param, eventData.CodeDescription));
                                                    if (string.IsNullOrEmpty(myTest.TestResult.COMMENT))
                                                    {
                                                        myTest.TestResult.SET_COMMENT = string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrInstrumentError, eventData.EventType, eventData.Code, eventData.Param, eventData.CodeDescriptionLocalized);
                                                    }
                                                    if (myTest.TestAutomation.IsRunning)
                                                    {
                                                        myTest.TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                            // OnEvent is raised whether or not the test was just aborted, so
                            // subscribers also see the error that caused the abort.
                            SafeRaiseEvent(OnEvent, sender, args);
                        }
                        else if (args.Data is LCActualsData)
                        {
                            SafeRaiseEvent(OnActual, sender, args);
                        }
                        else if (args.Data is LCSampleMonitorData)
                        {
                            SafeRaiseEvent(OnSampleMonitor, sender, args);
                        }
                        else if (args.Data is LCSignalData)
                        {
                            SafeRaiseEvent(OnSignalData, sender, args);
                        }
                        else if (args.Data is LCAnalysisResultData)
                        {
                            SafeRaiseEvent(OnAnalysisResult, sender, args);
                        }
                        else if (args.Data is LCUnparsedBinaryData || args.Data is LCUnparsedStringData || args.Data is LCDownloadEventData)
                        {
                            SafeRaiseEvent(OnData, sender, args);
                        }
                    }
                }
                // need type check too since the driver could return a protocol event before the module list is updated
                else if (args.Data is LCProtocolData)
                {
                    SafeRaiseEvent(OnProtocolEvent, sender, args);
                }

                // The same sender and arguments go on to LCBase, which raises its own events for
                // the same data.
                myTest.DataReceived_EventHandler(sender, args);
            }

            /// <summary>
            /// When a subscriber throws, the rethrow stops the multicast call, so later subscribers
            /// are not called. It also leaves DataReceived_EventHandler before the LCBase handler
            /// runs for that data.
            /// </summary>
            private void SafeRaiseEvent(EventHandler<ComponentDataEventArgs> eventHandler, object sender, ComponentDataEventArgs eventArgs)
            {
                if (eventHandler != null)
                {
                    try
                    {
                        eventHandler(sender, eventArgs);
                    }
                    // All subscribers and everything they call is 3rd-party code.
                    // Unhandled exceptions are generally problematic and make test reports useless.
                    // We display exceptions in a MessageBox and rethrow to automation framework.
                    catch (Exception e)
                    {
                        // The error box names the failing subscriber's method, taken from the
                        // delegate's Method.
                        myTest.ShowExceptionMessageBox(string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrUnhandledExceptionCallingEvent, eventHandler.Method.Name), e);
                        throw;
                    }
                }
            }

            #endregion
            private CosyLists cosyLists;
            /// <summary>
            /// Stays null until a module is registered and goes back to null when the last one is
            /// removed; both states are checked in DataReceived_EventHandler.
            /// </summary>
            List<LC1100Module> mAutoErrorHandler;
            Dictionary<string, Event> mEventsToBeIgnored;

            private LCBase myTest;
            private IxteVexDevDrv myInstrument;
            /// <summary>
            /// Internal so that LCBase.DataReceived_EventHandler uses the same channel filter as
            /// this class.
            /// </summary>
            internal List<String> openChannels;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised from LCBase.DataReceived_EventHandler after the InstrumentControl events of the
        /// same names.
        /// </summary>
        public event EventHandler<ComponentDataEventArgs> OnEvent;
        public event EventHandler<ComponentDataEventArgs> OnActual;
        public event EventHandler<ComponentDataEventArgs> OnSampleMonitor;
        public event EventHandler<ComponentDataEventArgs> OnProtocolEvent;
        public event EventHandler<ComponentDataEventArgs> OnSignalData;
        public event EventHandler<ComponentDataEventArgs> OnAnalysisResult;
        public event EventHandler<ComponentDataEventArgs> OnData;

        #endregion

        #region Locals

        /// <summary>
        /// Static, so all test instances share one LocalizedStrings object.
        /// </summary>
        private static LocalizedStrings.LocalizedStrings m_localizedStrings = new LocalizedStrings.LocalizedStrings();

        private EPTrace m_epTrace;

        private InstrumentControl m_instrumentControl;
        /// <summary>
        /// Set by CheckResources and cleared on every path that rejects the instrument. Activation
        /// builds m_instrumentControl from it only once.
        /// </summary>
        private IxteVexDevDrv m_instrument;

        /// <summary>
        /// The delegate is kept so Automation_ReleasingInternal can unsubscribe exactly the
        /// instance that was added.
        /// </summary>
        private EventHandler<ComponentDataEventArgs> m_instrumentDataEventHandler;

        private LC1100Module m_moduleUnderTest;
        private ProgressBar m_progressBar;
        private Regex m_supportedModules;
        private AutomaticClearErrorMode m_automaticClearErrorBeforeStart = AutomaticClearErrorMode.ModuleUnderTestOnlySimple;

        /// <summary>
        /// Serves as its own lock object. LockModules fills it and ReleaseModuleLocks sends RLSE
        /// for each entry and empties it.
        /// </summary>
        protected List<ModuleLock> m_lockedModules = new List<ModuleLock>();

        /// <summary>
        /// int.MinValue means no level has been applied yet; see CurrentProductLevel.
        /// </summary>
        private int m_currentProductLevel;
        private string m_currentProductLevelName;

        /// <summary>
        /// Filled lazily by ICLInstrument and ICLModule under lock(this).
        /// </summary>
        private ICL_Instrument iclInstrumentCache = null;
        private ICL_BaseDevice iclModuleCache = null;

        #endregion

        #region ctor

        /// <summary>Standard constructor</summary>
        protected LCBase()
        {
            this.m_epTrace = new EPTrace(this);
            // The handlers are virtual, so subclasses can override them while this constructor
            // keeps the wiring.
            Automation.Initializing += new EventHandler(Automation_InitializingInternal);
            Automation.Activating += new EventHandler(Automation_ActivatingInternal);
            Automation.Activated += new EventHandler(Automation_ActivatedInternal);
            Automation.Releasing += new EventHandler(Automation_ReleasingInternal);

            TestAutomation.Starting += new EventHandler<TestStartEventArgs>(TestAutomation_StartingInternal);
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_FinishedInternal);

            // The sentinel makes CurrentProductLevel read the test XML until ApplyProductLevel is
            // called.
            this.m_currentProductLevel = int.MinValue;
            this.m_currentProductLevelName = "Undefined";
        }

        #endregion

        #region Event handling

        //-----------------------------------------------
        //	Automation Event Handling
        //-----------------------------------------------

        protected virtual void Automation_InitializingInternal(object sender, EventArgs e)
        {
            EPTrace.EventHandler(EPEvent.Automation);
            // Localizes names, descriptions, values, limits and steps before activation.
            LocalizeTest();
        }

        protected virtual void Automation_ActivatingInternal(object sender, EventArgs e)
        {
            EPTrace.EventHandler(EPEvent.Automation);

            // The control is built once and only if CheckResources kept an instrument; otherwise
            // m_instrumentControl stays null.
            if (m_instrumentControl == null && m_instrument != null)
            {
                m_instrumentControl = new InstrumentControl(this, m_instrument);
            }

            if (Valid)
            {
                // if there is a module UID in the test xml, try to locate that module
                string moduleUid = ModuleUID;
                // A module found by UID is used only if it matches the supported pattern and is
                // not excluded. Otherwise ModuleUnderTest is left unchanged, with no dialog and no
                // change to Valid.
                if (moduleUid != null)
                {
                    LC1100Module module = GetModule(moduleUid);
                    if (module != null)
                    {
                        if (SupportedModuleType != null && SupportedModuleType.IsMatch(module.ModuleType) && !TestSetUtils.IsExcludedModule(module, TestXML))
                        {
                            ModuleUnderTest = module;
                        }
                    }
                }
                else
                {
                    // Get module from global information of analysis engine.
                    LC1100Module moduleFromGlobalInformation = Automation.GetGlobalInformation("Internal_GlobalModuleUnderTest") as LC1100Module;
                    if (moduleFromGlobalInformation != null)
                    {
                        if (SupportedModuleType != null && SupportedModuleType.IsMatch(moduleFromGlobalInformation.ModuleType) && !TestSetUtils.IsExcludedModule(moduleFromGlobalInformation, TestXML))
                        {
                            // A usable global module ends activation at once, skipping the search
                            // and the selection dialog.
                            ModuleUnderTest = moduleFromGlobalInformation;
                            return;
                        }
                    }
                    // find matching modules

                    if (ModuleUnderTest == null)
                    {
                        if (SupportedModuleType != null)
                        {
                            // Exactly one match is taken silently, several open the selection
                            // dialog, and none makes the test invalid.
                            DefineModuleUnderTest(FindMatchingModules());
                        }
                    }
                }
            }
        }

        protected virtual void Automation_ActivatedInternal(object sender, EventArgs e)
        {
            EPTrace.EventHandler(EPEvent.Automation);

            if (Valid)
            {
                // The environment is recorded here only when the test set XML exists but has no
                // TESTENVIRONMENTS.
                if (TestSetXML != null && TestSetXML.TESTENVIRONMENTS == null)
                {
                    CheckCurrentInstrumentEnvironment();
                }

                // Requires m_instrumentControl, which the Activating handler builds whenever an
                // instrument exists.
                m_instrumentDataEventHandler = new EventHandler<ComponentDataEventArgs>(m_instrumentControl.DataReceived_EventHandler);
                m_instrument.DataReceived += m_instrumentDataEventHandler;
            }
        }

        protected virtual void TestAutomation_StartingInternal(object sender, TestStartEventArgs e)
        {
            EPTrace.EventHandler(EPEvent.Automation);

            // The whole start sequence is handed to MethodInvoker.Invoke as one delegate.
            MethodInvoker.Invoke(new System.Windows.Forms.MethodInvoker(delegate
            {
                LCReplyData response = null;
                if (ModuleUnderTest != null)
                {
                    // Recorded as "type:serial", e.g. "G1311B:DE123", with the module's label as
                    // the user-friendly form.
                    TestResult.SET_CONFIGURATION_UNDER_TEST(ModuleUnderTest.ModuleType + ":" + ModuleUnderTest.ModuleSerial);
                    TestResult.SET_CONFIGURATION_UNDER_TEST_USERFRIENDLY(ModuleUnderTest.ModuleLabelName);
                }

                if (Instrument != null)
                {

                    // needed for stacking devices, we want to make sure that any error from the module under test is cleared before the test starts
                    // cannot use module under test, it also clears communication errors that would not apply to other devices
                    if (AutomaticErrorCleanupBeforeStart == AutomaticClearErrorMode.ModuleUnderTestOnlySimple || AutomaticErrorCleanupBeforeStart == AutomaticClearErrorMode.ModuleUnderTestOnlyAdvanced)
                    {
                        // Clearing is tried only when the main system is active and the error
                        // state machine reports Error.
                        if (ModuleUnderTest != null && ModuleUnderTest.IsMainSystemActive && Instrument.GetCommonStateMachines(ModuleUnderTest).ErrorSTM == LC1100ErrorSTM.Error)
                        {
                            // clear the error
                            if (AutomaticErrorCleanupBeforeStart == AutomaticClearErrorMode.ModuleUnderTestOnlySimple)
                            {
                                // The reply is ignored, so in Simple mode a module that stays in
                                // error does not stop the start.
                                Instrument.SendAndWaitForEvent(ModuleUnderTest, "cler", 5000, false, new string[] { "107" });
                            }
                            else
                            {
                                // In Advanced mode additional data in the reply stops the start,
                                // with the module's last error included when one is known.
                                response = Instrument.SendAndWaitForEvent(ModuleUnderTest, "cler", 5000, false, new string[] { "102" });
                                if (response.AdditionalLabDeviceData != null) // if we're received an event returned by the individual module, the module earlier CLER could not be executed, otherwise it could, but is reporting other command related issues
                                {
                                    LCEventData lastError = m_instrument.GetLastError(ModuleUnderTest);
                                    if (lastError == null)
                                    {
                                        throw new BeforeStartFailedException(string.Format(Strings.ErrClearingModuleError,
                                                                                                      ModuleUnderTest.ModuleUniqueIdentifier));
                                    }
                                    else
                                    {
                                        // Report the detailed error of the module which could not be cleared before test start
                                        throw new BeforeStartFailedException(string.Format(Strings.ErrClearingModuleErrorWithDetails,
                                                                                                    ModuleUnderTest.ModuleUniqueIdentifier,
                                                                                                    lastError.EventType, lastError.Code, lastError.Param,
                                                                                                    lastError.CodeDescription));
                                    }
                                }
                            }
                        }
                    }
                    else if (AutomaticErrorCleanupBeforeStart == AutomaticClearErrorMode.AllConnectedModulesSimple || AutomaticErrorCleanupBeforeStart == AutomaticClearErrorMode.AllConnectedModulesAdvanced)
                    {
                        // Modules are handled in list order. The first one that fails in Advanced
                        // mode throws, and the remaining modules are not processed.
                        foreach (LC1100Module module in Instrument.Modules)
                        {
                            if (module.IsMainSystemActive && Instrument.GetCommonStateMachines(module).ErrorSTM == LC1100ErrorSTM.Error)
                            {
                                // clear the error
                                if (AutomaticErrorCleanupBeforeStart == AutomaticClearErrorMode.AllConnectedModulesSimple)
                                {
                                    Instrument.SendAndWaitForEvent(module, "cler", 5000, false, new string[] { "107" });
                                }
                                else
                                {
                                    response = Instrument.SendAndWaitForEvent(module, "cler", 5000, false, new string[] { "102" });
                                    if (response.AdditionalLabDeviceData != null) // if we're received an event returned by the individual module, the module earlier CLER could not be executed, otherwise it could, but is reporting other command related issues
                                    {
                                        LCEventData lastError = m_instrument.GetLastError(module);
                                        if (lastError == null)
                                        {
                                            throw new BeforeStartFailedException(string.Format(Strings.ErrClearingModuleError,
                                                                                                          module.ModuleUniqueIdentifier));
                                        }
                                        else
                                        {
                                            // Report the detailed error of the module which could not be cleared before test start
                                            throw new BeforeStartFailedException(string.Format(Strings.ErrClearingModuleErrorWithDetails,
                                                                                                        module.ModuleUniqueIdentifier,
                                                                                                        lastError.EventType, lastError.Code, lastError.Param,
                                                                                                        lastError.CodeDescription));
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Locks are taken before states are checked. If the state check fails, the
                    // locks just taken are released, while a lock failure has already released its
                    // own locks inside LockModules.
                    if (TestXML != null && TestXML.TEST_SPECIFIC != null && TestXML.TEST_SPECIFIC.GENERAL != null)
                    {
                        // lock modules
                        string lockResult = LockModules(TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_LOCKS);
                        if (lockResult != null)
                        {
                            throw new BeforeStartFailedException(string.Format(Strings.ErrLockingModule, lockResult));
                        }

                        // check required states
                        string checkStatesResult = CheckForRequiredStates(TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_STATES);
                        if (checkStatesResult != null)
                        {
                            // release module locks that might have been acquired after LockModules succeeded
                            ReleaseModuleLocks();

                            throw new BeforeStartFailedException(checkStatesResult);
                        }
                    }
                }
            }));
        }

        protected virtual void TestAutomation_FinishedInternal(object sender, TestFinishEventArgs e)
        {
            EPTrace.EventHandler(EPEvent.Automation);

            // Locks are released on every finish, whether the test was aborted or not, before the
            // progress bar is closed.
            ReleaseModuleLocks();
            if (m_progressBar != null && m_progressBar.Visible)
            {	// if progress bar was still visible succeed or abort logic
                // A bar that is still visible is closed as aborted or finished to match how the
                // test ended.
                if (e.Aborted)
                {
                    m_progressBar.Abort();
                }
                else
                {
                    m_progressBar.Finish();
                }
            }
        }

        protected virtual void Automation_ReleasingInternal(object sender, EventArgs e)
        {
            EPTrace.EventHandler(EPEvent.Automation);

            // The handler unsubscribes only when the test is valid, mirroring the subscription in
            // Automation_ActivatedInternal. Dispose errors on the module cache are swallowed, and
            // the cache field keeps the disposed object.
            if (Valid)
            {
                m_instrument.DataReceived -= m_instrumentDataEventHandler;
                m_instrumentDataEventHandler = null;

                if (iclModuleCache != null)
                {
                    try
                    {
                        iclModuleCache.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        protected void RemoveAllOnSignalDataEventHandlers()
        {
            // Assigning null from inside the class drops every OnSignalData subscriber at once.
            OnSignalData = null;
        }

        /// <summary>
        /// Uses the same pattern as InstrumentControl.SafeRaiseEvent: show the exception, then
        /// rethrow it to the caller.
        /// </summary>
        private void SafeCallEvent(EventHandler<ComponentDataEventArgs> eventHandler, object sender, ComponentDataEventArgs eventArgs)
        {
            EPTrace.Method(EPMethod.RealTime);

            if (eventHandler != null)
            {
                try
                {
                    eventHandler(sender, eventArgs);
                }
                catch (Exception e)
                {
                    ShowExceptionMessageBox(string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrUnhandledExceptionCallingEvent, eventHandler.Method.Name), e);
                    throw;
                }
            }
        }

        internal void DataReceived_EventHandler(object sender, ComponentDataEventArgs args)
        {
            EPTrace.EventHandler(EPEvent.RealTime);

            if (args.Data is LCLabDeviceData)
            {
                LCLabDeviceData data = args.Data as LCLabDeviceData;

                // Filters with InstrumentControl's channel list, so both handlers agree on which
                // channels are open.
                if (m_instrumentControl.openChannels.IndexOf(data.ChannelName) >= 0)
                {
                    if (args.Data is LCEventData)
                    {
                        LCEventData eventData = args.Data as LCEventData;
                        // For identifier "X", type "EE", code "10", param "2" and description "d"
                        // the trace reads "X:EE 10,2 (d)".
                        EPTrace.InstrumentEvent(data.ModuleUniqueIdentifier + ":" + eventData.EventType + " " + eventData.Code + "," + eventData.Param + " (" + eventData.CodeDescription + ")");
                        SafeCallEvent(OnEvent, sender, args);
                    }
                    else if (args.Data is LCActualsData)
                    {
                        SafeCallEvent(OnActual, sender, args);
                    }
                    else if (args.Data is LCSampleMonitorData)
                    {
                        SafeCallEvent(OnSampleMonitor, sender, args);
                    }
                    else if (args.Data is LCSignalData)
                    {
                        SafeCallEvent(OnSignalData, sender, args);
                    }
                    else if (args.Data is LCAnalysisResultData)
                    {
                        SafeCallEvent(OnAnalysisResult, sender, args);
                    }
                    else if (args.Data is LCUnparsedBinaryData || args.Data is LCUnparsedStringData || args.Data is LCDownloadEventData)
                    {
                        SafeCallEvent(OnData, sender, args);
                    }
                }
            }
            else if (args.Data is LCProtocolData)
            {
                LCProtocolData protocolData = args.Data as LCProtocolData;

                // the module configuration changed, update the instrument environment in the background
                if (protocolData.EventType == LCProtocolData.ProtocolEventType.ConfigChangeNewModule || protocolData.EventType == LCProtocolData.ProtocolEventType.ConfigChangeRemovedModule)
                {
                    // Modules being added or removed triggers an environment rebuild on a
                    // background thread, so the driver callback does not wait for it and the
                    // thread does not keep the process alive.
                    Thread environmentThread = new Thread(new ThreadStart(GetNewInstrumentEnvironment));
                    environmentThread.IsBackground = true;
                    environmentThread.Name = "LCBaseEnvThread";
                    environmentThread.Start();
                }

                SafeCallEvent(OnProtocolEvent, sender, args);
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns a collection of resource string managers that are used to handle localized
        /// strings in this test.
        /// </summary>
        /// <remarks>
        /// Subclasses that declare their own localized strings should override this method. The resource string
        /// manager list is then obtained by calling the base class and adding its own managers to the list.
        /// The defined order should be:
        /// 1. test-specific manager
        /// 2. LCBase local resource manager
        /// 3. test-specific base class manager
        ///    - if series test cases were implemented more than one base class manager might be necessary
        ///      (e.g. one for series-specific and one for general test case-specific strings)
        /// 4. LCBase test base class manager
        /// </remarks>
        protected virtual Collection<ResourceManager> ResourceStringManagers
        {
            get
            {
                // A new collection is built on each access. Overrides add their managers in the
                // order the remarks describe.
                Collection<ResourceManager> retVal = new Collection<ResourceManager>();
                retVal.Add(Strings.ResourceManager);
                return retVal;
            }
        }

        protected internal virtual string GetResourceString(string res)
        {
            if (string.IsNullOrEmpty(res))
            {
                return res;
            }

            // The first manager returning non-null wins. If none knows the key, the key itself is
            // returned, so "StepA" stays "StepA".
            foreach (ResourceManager rmgr in ResourceStringManagers)
            {
                string lres = rmgr.GetString(res, System.Globalization.CultureInfo.CurrentUICulture);
                if (lres != null)
                {
                    res = lres;
                    break;
                }
            }

            return res;
        }

        protected void LocalizeStrings(VALUE[] values)
        {
            if (values != null)
            {
                foreach (VALUE value in values)
                {
                    // Each field is both the resource key and the target, so an unknown key leaves
                    // the text unchanged.
                    LocalizeString(ref value.NAME_LOCALIZED);
                    LocalizeString(ref value.DESCRIPTION_LOCALIZED);
                    LocalizeString(ref value.VALUEUNIT_LOCALIZED);
                }
            }
        }

        protected void LocalizeStrings(LIMITS limits)
        {
            if (limits != null)
            {
                if (limits.LIMITVALUE != null)
                {
                    // LIMITVALUE, LIMITRANGE and LIMITRELATIVE are localized the same way, and
                    // each collection is skipped when null.
                    foreach (LIMITVALUE limit in limits.LIMITVALUE)
                    {
                        LocalizeString(ref limit.NAME_LOCALIZED);
                        LocalizeString(ref limit.DESCRIPTION_LOCALIZED);
                        LocalizeString(ref limit.LIMITUNIT_LOCALIZED);
                    }
                }
                if (limits.LIMITRANGE != null)
                {
                    foreach (LIMITRANGE limit in limits.LIMITRANGE)
                    {
                        LocalizeString(ref limit.NAME_LOCALIZED);
                        LocalizeString(ref limit.DESCRIPTION_LOCALIZED);
                        LocalizeString(ref limit.LIMITUNIT_LOCALIZED);
                    }
                }
                if (limits.LIMITRELATIVE != null)
                {
                    foreach (LIMITRELATIVE limit in limits.LIMITRELATIVE)
                    {
                        LocalizeString(ref limit.NAME_LOCALIZED);
                        LocalizeString(ref limit.DESCRIPTION_LOCALIZED);
                        LocalizeString(ref limit.LIMITUNIT_LOCALIZED);
                    }
                }
            }
        }

        protected void LocalizeStrings(STEP[] procedure)
        {
            if (procedure != null)
            {
                foreach (STEP step in procedure)
                {
                    // STEPNAME is replaced by the resource named in STEPNAME_LOCALIZED only when
                    // that id is non-empty. The description is localized before
                    // STEPDESCRIPTION_LOCALIZED itself is localized, so the untranslated id is
                    // used as the key.
                    LocalizeString(ref step.STEPNAME, step.STEPNAME_LOCALIZED);
                    LocalizeString(ref step.STEPDESCRIPTION, step.STEPDESCRIPTION_LOCALIZED);
                    LocalizeString(ref step.STEPDESCRIPTION_LOCALIZED);
                }
            }
        }

        protected void LocalizeString(ref string s)
        {
            LocalizeString(ref s, s);
        }

        protected void LocalizeString(ref string s, string resourceId)
        {
            // A null or empty resource id leaves the target untouched.
            if (!string.IsNullOrEmpty(resourceId))
            {
                s = GetResourceString(resourceId);
            }
        }

        /// <summary>
        /// Null lock entries return null without clearing the lock list. Otherwise the list is
        /// cleared without sending RLSE for earlier entries, and each module gets the OR of the
        /// bitmasks of all entries that apply to it. Returns null on success, or the identifier of
        /// the first module whose lock failed.
        /// </summary>
        protected virtual string LockModules(Agilent.LabDeviceToolkit.Xml.ModuleLock[] moduleLocks)
        {
            if (moduleLocks == null)
            {
                return null;
            }

            lock (m_lockedModules)
            {
                m_lockedModules.Clear();
            }

            foreach (LC1100Module module in Instrument.Modules)
            {
                // modules without lock support are skipped
                if (!Regex.IsMatch(module.ModuleType, MODULES_WITHOUT_OCPY) && !(module.IsSimulator && module.ModuleSerial.StartsWith("DNSO"))) // no restrictions for simulators
                {
                    int bitMask = 0; // locking action bitmask
                    foreach (Agilent.LabDeviceToolkit.Xml.ModuleLock moduleLock in moduleLocks)
                    {
                        switch (moduleLock.MODULE_MASK)
                        {
                            case ModuleLockClass.ALL:
                                bitMask |= moduleLock.BITMASK;
                                break;
                            case ModuleLockClass.MODULE_UNDER_TEST:
                                // With no module under test set, no module is current and every
                                // module is other.
                                if (ModuleUnderTest != null && module.ModuleUniqueIdentifier == ModuleUnderTest.ModuleUniqueIdentifier)
                                {
                                    bitMask |= moduleLock.BITMASK;
                                }
                                break;
                            case ModuleLockClass.OTHER_MODULES:
                                if (ModuleUnderTest == null || module.ModuleUniqueIdentifier != ModuleUnderTest.ModuleUniqueIdentifier)
                                {
                                    bitMask |= moduleLock.BITMASK;
                                }
                                break;
                            case ModuleLockClass.MODULE_TYPE:
                                if (module.ModuleType == moduleLock.MODULE_TYPE)
                                {
                                    bitMask |= moduleLock.BITMASK;
                                }
                                break;
                        }
                    }

                    // Example: an ALL entry with mask 1 and a MODULE_UNDER_TEST entry with mask 4
                    // send "OCPY 5" to the module under test and "OCPY 1" to the others. A module
                    // whose mask stays 0 gets no command.
                    if (bitMask != 0)
                    {
                        LCReplyData response = m_instrument.Send(module, "OCPY " + bitMask.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        // Only accepted locks are recorded, so RLSE is later sent only to modules
                        // that really hold a lock.
                        if (response != null && response.IsAcceptedCommand)
                        {
                            lock (m_lockedModules)
                            {
                                m_lockedModules.Add(new ModuleLock(module, bitMask));
                            }
                        }
                        else
                        {
                            // Abort the test unless the module reports that the lock command is not permitted.
                            if (response == null || response.CodeNumber != 503)
                            {
                                // Locks already taken in this call are released before the failing
                                // module's identifier is returned.
                                ReleaseModuleLocks();
                                return module.ModuleUniqueIdentifier;
                            }
                            else
                            {
                                 // as OCPY is only a command to optimize performance, we can ignore
                                 // any error indicating that a module does not support it
                                EPTrace.Warning("Could not lock module " + module.ModuleUniqueIdentifier + ". Module skipped.");
                            }
                        }
                    }
                }
            }

            return null;
        }

        protected virtual void ReleaseModuleLocks()
        {
            // The list lock is held during all RLSE sends. Exceptions and replies are ignored so
            // every module is still attempted, and the list is then emptied.
            lock (m_lockedModules)
            {
                if (m_lockedModules.Count > 0)
                {
                    foreach (ModuleLock moduleLock in m_lockedModules)
                    {
                        try
                        {
                            m_instrument.Send(moduleLock.Module, "RLSE " + moduleLock.BitMask.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        catch
                        {
                        }
                    }

                    m_lockedModules.Clear();
                }
            }
        }

        /// <summary>
        /// Returns null when all applicable checks pass. Otherwise it returns the first failure's
        /// localized message, or just the module identifier for an unexpected ready state. An entry
        /// with the MODULE_UNDER_TEST or OTHER_MODULES mask reads ModuleUnderTest, so one must be
        /// set.
        /// </summary>
        protected virtual string CheckForRequiredStates(ModuleState[] moduleStates)
        {
            if (moduleStates == null)
            {
                return null;
            }

            foreach (LC1100Module module in Instrument.Modules)
            {
                bool matchingModuleMask = false;
                // The first loop only decides whether any entry's mask selects this module.
                foreach (ModuleState moduleState in moduleStates)
                {
                    switch (moduleState.MODULE_MASK)
                    {
                        case ModuleLockClass.ALL:
                            matchingModuleMask = true;
                            break;
                        case ModuleLockClass.MODULE_UNDER_TEST:
                            if (module.ModuleUniqueIdentifier == ModuleUnderTest.ModuleUniqueIdentifier)
                            {
                                matchingModuleMask = true;
                            }

                            break;
                        case ModuleLockClass.OTHER_MODULES:
                            if (module.ModuleUniqueIdentifier != ModuleUnderTest.ModuleUniqueIdentifier)
                            {
                                matchingModuleMask = true;
                            }

                            break;
                        case ModuleLockClass.MODULE_TYPE:
                            if (module.ModuleType == moduleState.MODULE_TYPE)
                            {
                                matchingModuleMask = true;
                            }
                            break;
                    }
                }

                if (matchingModuleMask)
                {
                    // Once a module is selected, the flags of every entry are checked against it,
                    // not only those of the entries that selected it.
                    foreach (ModuleState moduleState in moduleStates)
                    {
                        // State machines are read again for each entry. A null result skips that
                        // entry's checks.
                        LC1100CommonStateMachines stateMachines = m_instrument.GetCommonStateMachines(module);
                        if (stateMachines != null)
                        {
                            if (moduleState.NO_ANALYSIS)
                            {
                                // Unknown states only log a warning. Any other state that is not
                                // the required one fails the whole check immediately.
                                if (stateMachines.AnalysisSTM == LC1100AnalysisSTM.Unknown)
                                {
                                    EPTrace.Warning("State of " + module.ModuleUniqueIdentifier + "'s state machine indeterminate. State machine skipped.");
                                }
                                else if (stateMachines.AnalysisSTM != LC1100AnalysisSTM.NoAnalysis)
                                {
                                    return String.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrModuleInAnalysisState, TestXML.NameForLocalizedUI);
                                }
                            }
                            if (moduleState.NO_ERROR)
                            {
                                if (stateMachines.ErrorSTM == LC1100ErrorSTM.Unknown)
                                {
                                    EPTrace.Warning("State of " + module.ModuleUniqueIdentifier + "'s error state machine indeterminate. State machine skipped.");
                                }
                                else if (stateMachines.ErrorSTM != LC1100ErrorSTM.NoError)
                                {
                                    return String.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrModuleInErrorState, TestXML.NameForLocalizedUI);
                                }
                            }
                            if (moduleState.NO_TEST)
                            {
                                if (stateMachines.TestSTM == LC1100TestSTM.Unknown)
                                {
                                    EPTrace.Warning("State of " + module.ModuleUniqueIdentifier + "'s test state machine indeterminate. State machine skipped.");
                                }
                                else if (stateMachines.TestSTM != LC1100TestSTM.NoTest)
                                {
                                    return String.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrModuleInTestState, TestXML.NameForLocalizedUI);
                                }
                            }
                            if (moduleState.READY)
                            {
                                // NotReady gives a localized message. Any other state that is not
                                // Ready returns only the module identifier, which the caller uses
                                // as the exception text.
                                if (stateMachines.ReadySTM == LC1100ReadySTM.NotReady)
                                {
                                    return String.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrModuleNotReady, TestXML.NameForLocalizedUI);
                                }
                                else if (stateMachines.ReadySTM != LC1100ReadySTM.Ready)
                                {
                                    return module.ModuleUniqueIdentifier;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        private void LocalizeTest()
        {
            // Test-level strings are localized first, then the procedure steps; each part is
            // skipped when null.
            if (TestXML != null)
            { 
                LocalizeString(ref TestXML.NAME_LOCALIZED);
                LocalizeString(ref TestXML.DESCRIPTION_LOCALIZED);
                LocalizeString(ref TestXML.APPROXIMATE_TIME_LOCALIZED);
                LocalizeStrings(TestXML.VALUES);
                LocalizeStrings(TestXML.LIMITS);
            }

            if (Procedure != null)
            {
                LocalizeStrings(Procedure.Steps);
            }
        }

        private void CheckCurrentInstrumentEnvironment()
        {
            EPTrace.Method();

            CONNECTED_INSTRUMENT[] newEnvironment = null;
            // Runs on the activation path; GetNewInstrumentEnvironment does the same work on the
            // background thread.
            newEnvironment = GetInstrumentEnvironment();

            if (newEnvironment != null)
            {
                Automation.ChangeInstrumentEnvironment(newEnvironment);
            }
        }

        /// <summary>
        /// Thread entry started from LCBase.DataReceived_EventHandler when modules are added or
        /// removed.
        /// </summary>
        private void GetNewInstrumentEnvironment()
        {
            EPTrace.Method();

            CONNECTED_INSTRUMENT[] newEnvironment = null;
            newEnvironment = GetInstrumentEnvironment();

            if (newEnvironment != null)
            {
                Automation.ChangeInstrumentEnvironment(newEnvironment);
            }
        }

        /// <summary>
        /// Builds one CONNECTED_INSTRUMENT per managed device and returns null when there are none.
        /// Only LC drivers get per-module CONFIGURATIONS; other devices keep it null.
        /// </summary>
        private CONNECTED_INSTRUMENT[] GetInstrumentEnvironment()
        {
            EPTrace.Method();

            CONNECTED_INSTRUMENT[] ciConfig = null;

            int i = 0;
            int j = 0;

            IInstrument instrument = null;
            IxteVexDevDrv lcInstrument = null;

            // get instrument list
            if (InstrumentMgr.LabDeviceCount() > 0)
            {
                ciConfig = new CONNECTED_INSTRUMENT[InstrumentMgr.LabDeviceCount()];
                for (i = 0; i < InstrumentMgr.LabDeviceCount(); i++)
                {
                    instrument = InstrumentMgr[i];
                    ciConfig[i] = new CONNECTED_INSTRUMENT();
                    ciConfig[i].CONNECTED_INSTRUMENT_NAME = InstrumentMgr.GetFriendlyName(i);
                    // Connect string "X" with type "Y" becomes "X,ConnType: Y".
                    ciConfig[i].CONNECTED_CONNECTION_STRING = InstrumentMgr.GetConnectString(i) + ",ConnType: " + InstrumentMgr.GetConnectType(i);
                    ciConfig[i].CONNECTED_INSTRUMENT_TYPE = InstrumentMgr.GetDriverType(i);
                    lcInstrument = instrument as IxteVexDevDrv;
                    if (lcInstrument != null)
                    {
                        CONFIGURATION[] Configs = new CONFIGURATION[lcInstrument.Modules.Count];

                        for (j = 0; j < lcInstrument.Modules.Count; j++)
                        {
                            Configs[j] = new CONFIGURATION();
                            // Firmware is stored as "revision:build".
                            Configs[j].FIRMWAREREVISION = lcInstrument.Modules[j].ModuleFWRevision + ":" + lcInstrument.Modules[j].ModuleFWRevisionBuild;
                            Configs[j].PRODUCTNAME = lcInstrument.Modules[j].ModuleType;
                            Configs[j].SERIALNUMBER = lcInstrument.Modules[j].ModuleSerial;
                            // The same fixed vendor string is written for every module.
                            Configs[j].VENDOR = "AGILENT TECHNOLOGIES";


                            // With module options the array holds two entries, the options and
                            // then "System"; without them it holds only "System". Either way
                            // "System" is written to the last slot.
                            if (lcInstrument.Modules[j].ModuleOptions != Strings.EmptyString)
                            {
                                Configs[j].OPTIONS = new OPTION[2];
                                Configs[j].OPTIONS[0] = new OPTION();
                                Configs[j].OPTIONS[0].OPTION_NAME = "Module options";
                                Configs[j].OPTIONS[0].OPTION_VALUE = lcInstrument.Modules[j].ModuleOptions;
                            }
                            else
                            {
                                Configs[j].OPTIONS = new OPTION[1];
                            }
                            Configs[j].OPTIONS[Configs[j].OPTIONS.Length - 1] = new OPTION();
                            Configs[j].OPTIONS[Configs[j].OPTIONS.Length - 1].OPTION_NAME = "System";
                            // "Resident" when the resident system is active, otherwise "Main".
                            if (lcInstrument.Modules[j].IsResidentSystemActive)
                            {
                                Configs[j].OPTIONS[Configs[j].OPTIONS.Length - 1].OPTION_VALUE = "Resident";
                            }
                            else
                            {
                                Configs[j].OPTIONS[Configs[j].OPTIONS.Length - 1].OPTION_VALUE = "Main";
                            }
                        }
                        ciConfig[i].CONFIGURATIONS = Configs;
                    }

                }
                return ciConfig;
            }
            else
            {
                return null;
            }
        }

        private void DefineModuleUnderTest(List<LC1100Module> matchModules)
        {
            EPTrace.Method();

            // A null list means no module matched, which makes the test invalid.
            if (matchModules != null)
            {
                if (matchModules.Count == 1)
                {
                    ModuleUnderTest = matchModules[0];
                }
                else
                {
                    // allow the user to select module
                    LC1100Module moduleToUse = ShowModuleUnderTestSelectDialog(matchModules);

                    // Cancelling the dialog invalidates the test and drops the instrument.
                    if (moduleToUse == null)
                    {
                        Valid = false;
                        m_instrument = null;
                        InvalidDescription = Strings.ErrModuleDialogCanceledByUser;
                    }
                    else
                    {
                        ModuleUnderTest = moduleToUse;
                    }
                }
            }
            else
            {
                Valid = false;
                m_instrument = null;
                InvalidDescription = Strings.ErrNoSupportedModuleConnected;
            }
        }

        private List<LC1100Module> FindMatchingModules()
        {
            EPTrace.Method();

            // Returns null rather than an empty list when nothing matches, which
            // DefineModuleUnderTest relies on.
            List<LC1100Module> matchModules = null;

            foreach (LC1100Module module in m_instrumentControl.Modules)
            {
                if (SupportedModuleType != null && SupportedModuleType.IsMatch(module.ModuleType) && !TestSetUtils.IsExcludedModule(module, TestXML))
                {
                    if (matchModules == null)
                    {
                        matchModules = new List<LC1100Module>();
                    }

                    matchModules.Add(module);
                }
            }

            return matchModules;
        }

        /// <summary>
        /// Show a SelectOption dialog so that the user can choose the module that's going to be used in the test case.
        /// </summary>
        /// <param name="matchModules">Possible modules to choose from.</param>
        /// <returns>The module that has been chosen by the user. May return null if user cancels dialog.</returns>
        private LC1100Module ShowModuleUnderTestSelectDialog(List<LC1100Module> matchModules)
        {
            EPTrace.Method();

            List<string> modules = new List<string>();
            foreach (LC1100Module module in matchModules)
            {
                // Each entry is shown as "type:serial". If two modules share the same text,
                // IndexOf below always picks the first.
                modules.Add(module.ModuleType + ":" + module.ModuleSerial);
            }

            string castModule = ShowMessageBoxComboInput(String.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.InfoSelectModule, TestXML.NameForLocalizedUI), UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel, modules);

            // The dialog result is compared with Strings.EmptyString to detect a cancel.
            if (castModule == Strings.EmptyString)
            {
                return null;
            }
            else
            {
                return matchModules[modules.IndexOf(castModule)];
            }
        }

        #endregion

        #region Current product level

        public void ApplyProductLevel(int productLevel, string productLevelName)
        {
            // Both the number and the name are compared. A change to the name alone still updates
            // both fields and calls the hook.
            bool changed = (m_currentProductLevel != productLevel);
            bool changedName = (m_currentProductLevelName != productLevelName);

            if (changed || changedName)
            {
                m_currentProductLevel = productLevel;
                m_currentProductLevelName = productLevelName;

                // The hook runs before the property change notifications, so subscribers see the
                // new values already applied.
                OnApplyProductLevel(productLevel, productLevelName);

                if (changed) OnPropertyChanged("CurrentProductLevel");
                if (changedName) OnPropertyChanged("CurrentProductLevelName");
            }
        }

        protected virtual void OnApplyProductLevel(int productLevel, string productLevelName) { }

        public string GetCurrentLMDProductLevel()
        {
            // Only the first element under PRIVATEDATA.Any is searched, and only the first
            // CURRENT_PRODUCTLEVEL element in it is used.
            if (TestXML != null && TestXML.PRIVATEDATA != null && TestXML.PRIVATEDATA.Any != null && TestXML.PRIVATEDATA.Any.Length > 0)
            {
                XmlNodeList nodeList = TestXML.PRIVATEDATA.Any[0].GetElementsByTagName("CURRENT_PRODUCTLEVEL");

                if (nodeList != null && nodeList.Count > 0)
                {
                    if (string.IsNullOrEmpty(nodeList[0].InnerText))
                    {
                        // Absent or empty text gives "", never null, which
                        // ConvertProductLevelToInt maps to 0.
                        return "";
                    }

                    return nodeList[0].InnerText;
                }
            }

            return "";
        }

        protected int ConvertProductLevelToInt(string productLevel)
        {
            // Comparison is case-insensitive through ToUpper, so "lite" gives 10. The input must
            // not be null. Unknown text returns int.MinValue, the same value as the "not applied"
            // sentinel.
            switch (productLevel.ToUpper())
            {
                case "UNKNOWN":
                    return -1;
                case "NONE":
                case "":
                    return 0;
                case "LITE":
                    return 10;
                case "FULL":
                    return 20;
                case "FSE":
                case "CE":
                    return 30;
                case "IS":
                    return 40;
                case "DEV":
                    return 50;
                default:
                    return int.MinValue;
            }
        }

        #endregion
    }
}
