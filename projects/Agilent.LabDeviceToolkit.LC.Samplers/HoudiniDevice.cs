/*
 * Wraps one sampler module behind an LC device driver: commands go out as text through SendCommand
 * or SendCommandSynchronously, and their replies and awaited event codes decide whether
 * DeviceError or DeviceCommandSucceeded is posted to the captured SynchronizationContext. Palette,
 * needle and valve models are read from the device at construction and kept in fields. Their
 * PropertyChanged events are turned back into device commands, so assigning a model property moves
 * hardware. Unsolicited driver events flow the other way and re-read those models. ODF object
 * lists are fetched once per module and firmware revision and cached statically. A background loop
 * can keep the bar code reader powered by restarting its power timer every minute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.instance.ProjectSpecific.Houdini;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// DeviceDriver and Module come from LCDeviceBase, and most members need both to be set; the
    /// constructor already performs several device round trips.
    /// </summary>
    public class HoudiniDevice : LCDeviceBase
    {
        /// <summary>
        /// Static, so every HoudiniDevice shares one ODF cache; entries are keyed per module and
        /// firmware, not per instance.
        /// </summary>
        internal static HoudiniODFData odfDataCache = new HoudiniODFData();

        private ICL_Houdini iclHoudini;

        /// <summary>
        /// Cached plate type names; null means either not read yet or the last read found nothing
        /// (see ReadListOfPlateTypes).
        /// </summary>
        private List<string> plateTypes;
        private PaletteTrayContainer paletteContainer;
        private HoudiniNeedlesInformation needlesInformation;
        private ValveInformation valveInformation;
        private bool isInServiceMode;
        /// <summary>
        /// isDoorOpened and isInBCRCleaningMode hold the last polled value only so that the
        /// property getters can tell when to raise PropertyChanged.
        /// </summary>
        private bool isDoorOpened;
        private bool isInBCRCleaningMode;
        private bool isBCRScanActive;
        /// <summary>
        /// Gate that lets one QueryPossibleCapillaries run at a time; it starts signalled, so the
        /// first caller passes straight through.
        /// </summary>
        private ManualResetEvent queryPossibleCapillariesLock = new ManualResetEvent(initialState: true);

        /// <summary>
        /// State of the keep-alive loop started through IsKeepBCRPowerOn. The generation counter is
        /// bumped on every start, and a loop that wakes up to find a newer generation exits, so
        /// switching off and on within a minute leaves only one loop resetting the timer.
        /// </summary>
        private Task keepBCRPowerOnTask = null;
        private bool keepBCRPowerOn = false;
        private TimeSpan keepBCRPowerOnRunTime = TimeSpan.Zero;
        private volatile int keepBCRPowerOnGeneration = 0;

        /// <summary>
        /// Context onto which every DeviceError and DeviceCommandSucceeded event is posted; when it
        /// is null, the Raise methods drop the event.
        /// </summary>
        protected SynchronizationContext synchronizationContext;

        public event EventHandler<DeviceEventEventArgs> DeviceError;

        public event EventHandler<DeviceEventEventArgs> DeviceCommandSucceeded;

        public enum SamplerKind
        {
            Sampler,

            SFCSampler,

            SampleManager
        }

        /// <summary>
        /// Selects the AUTOREF command variant and the list of awaited events in DoAutoReferencing.
        /// </summary>
        public enum AutoReferencingKind
        {
            Complete,

            CompleteWithoutWashport,

            ReferencePin,

            Needle,

            Hotel
        }

        /// <summary>
        /// The values are the numbers that GetBCRPowerMode parses from the ACT:BCR:POWER? reply and
        /// casts straight into this enum; NotApplicable equals the 503 reply code.
        /// </summary>
        public enum BCRPowerModeType
        {
            Unknown = 0,
            NotApplicable = 503,
            InOperation = 31040,
            GotoStandby = 31041,
            InStandby = 31042,
            GotoOperation = 31043
        }

        /// <summary>
        /// The values are state-machine code numbers. GetIsDrawerSlideState casts the looked-up
        /// code into this enum, and OpenDrawer and CloseDrawer await 25252 and 25250, the Outside
        /// and Idle values.
        /// </summary>
        public enum DrawerSlideStateType
        {
            Unknown = 0,
            Idle = 25250,
            Moving = 25251,
            Outside = 25252,
        }

        /// <summary>
        /// Order matters here. The instrument-control module must exist before any read. Each model
        /// is filled before its PropertyChanged handler is attached, so the initial values are not
        /// written back to the device. DataReceived is subscribed last because its handler uses all
        /// three models. The SynchronizationContext that is current on the creating thread is
        /// captured for posting events.
        /// </summary>
        public HoudiniDevice(IxteVexDevDrv deviceDriver, LC1100Module module)
        {
            synchronizationContext = SynchronizationContext.Current;

            this.DeviceDriver = deviceDriver;
            this.Module = module;
            isInServiceMode = false;
            plateTypes = null;

            ICL_Instrument iclInstrument = new ICL_Instrument(deviceDriver);
            iclHoudini = iclInstrument.GetModule<ICL_Houdini>(module.ModuleUniqueIdentifier);
            iclHoudini.PropertyChanged += iclHoudini_PropertyChanged;

            paletteContainer = ReadPaletteInformations();
            paletteContainer.PropertyChanged += paletteContainer_PropertyChanged;

            needlesInformation = new HoudiniNeedlesInformation(HoudiniNeedlesInformation.NeedleState.None);
            ReadNeedleInformation(ref needlesInformation);
            needlesInformation.PropertyChanged += needlesInformation_PropertyChanged;

            valveInformation = new ValveInformation();
            ReadValveInformation(ref valveInformation);
            valveInformation.PropertyChanged += valveInformation_PropertyChanged;

            this.DeviceDriver.DataReceived += DeviceDriver_DataReceived;

            // MaxValue keeps the keep-alive loop running until it is switched off, because the
            // accumulated run time never reaches the timeout.
            KeepBCRPowerOnTimeout = TimeSpan.MaxValue;
            keepBCRPowerOnTask = null;

            isBCRScanActive = GetIsBCRScanActive();
        }

        #region Properties

        internal Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.ICL_Houdini InstrumentControl { get => iclHoudini; }

        public HoudiniRobot Robot { get => iclHoudini.Robot; }

        public HoudiniNeedles Needles { get => iclHoudini.Needles; }

        public ValveInformation ValveInformation
        {
            get
            {
                return valveInformation;
            }
        }

        public PaletteTrayContainer PaletteContainer
        {
            get
            {
                return paletteContainer;
            }
        }

        public HoudiniNeedlesInformation NeedlesInformation
        {
            get
            {
                return needlesInformation;
            }
        }

        /// <summary>
        /// Each get goes through ReadListOfPlateTypes, which returns the cached list after the
        /// first non-empty read.
        /// </summary>
        public List<string> PlateTypes
        {
            get
            {
                return ReadListOfPlateTypes();
            }
        }

        public SynchronizationContext SynchronizationContext
        {
            set
            {
                synchronizationContext = value;
            }

            get
            {
                return synchronizationContext;
            }
        }

        /// <summary>
        /// The regex is tried first, so a type matching both patterns counts as SampleManager.
        /// Example: "G7167C" contains "7167C" and gives SampleManager, "G4767A" gives SFCSampler,
        /// and no Module gives Sampler.
        /// </summary>
        public SamplerKind Kind
        {
            get
            {
                if (this.Module != null)
                {
                    if (new Regex("3167|7167C|7137B").IsMatch(this.Module.ModuleType))
                    {
                        return SamplerKind.SampleManager;
                    }
                    else if (this.Module.ModuleType.Contains("G4767"))
                    {
                        return SamplerKind.SFCSampler;
                    }
                    else
                    {
                        return SamplerKind.Sampler;
                    }
                }
                return SamplerKind.Sampler;
            }
        }

        /// <summary>
        /// Queries the device on every read and does not use the isInServiceMode field.
        /// </summary>
        public bool IsInServiceMode
        {
            get
            {
                return GetIsInServiceMode();
            }
        }

        public bool IsAutoReferencingRequired
        {
            get
            {
                return GetIsAutoReferencingRequired();
            }
        }

        /// <summary>
        /// True only when the OPT? reply lists DUAL_NEEDLE. ReadNeedleInformation sets
        /// Needle1Exists from that option, while Needle2Exists is set whenever OPT? is accepted.
        /// </summary>
        public bool IsDualNeedle
        {
            get
            {
                return needlesInformation.Needle1Exists;
            }
        }

        public bool IsSampleManager
        {
            get { return Kind == SamplerKind.SampleManager; }
        }

        public bool IsSFCSampler
        {
            get { return Kind == SamplerKind.SFCSampler; }
        }

        /// <summary>
        /// MULTI_WASH is matched as a substring of ModuleOptions. Otherwise the module type
        /// decides: for example, "G3167B" matches and "G3167C" does not.
        /// </summary>
        public bool IsMultiWash
        {
            get
            {
                return (this.Module != null) &&
                    (this.Module.ModuleOptions.Contains("MULTI_WASH") || new Regex("G4767A|G3167[AB]|G7167C|G7137B").IsMatch(this.Module.ModuleType));
            }
        }

        /// <summary>
        /// Polls the device on each read and raises PropertyChanged for IsDoorOpened only when the
        /// value differs from the previous read. Change notification therefore happens only when
        /// someone reads the property.
        /// </summary>
        public bool IsDoorOpened
        {
            get
            {
                bool newIsDoorOpened = GetIsDoorOpened();
                if (newIsDoorOpened != isDoorOpened)
                {
                    isDoorOpened = newIsDoorOpened;
                    RaisePropertyChangedEvent("IsDoorOpened");
                }

                return newIsDoorOpened;
            }
        }

        public bool IsInBCRCleaningMode
        {
            get
            {
                bool newIsBCRCleaningMode = GetIsInBCRCleaningMode();
                if (newIsBCRCleaningMode != isInBCRCleaningMode)
                {
                    isInBCRCleaningMode = newIsBCRCleaningMode;
                    RaisePropertyChangedEvent("IsInBCRCleaningMode");
                }

                return newIsBCRCleaningMode;
            }
        }

        /// <summary>
        /// Set by DeviceDriver_DataReceived after BCR scan events; the setter raises
        /// PropertyChanged only on a real change.
        /// </summary>
        public bool IsBCRScanActive
        {
            get
            {
                return isBCRScanActive;
            }
            set
            {
                if (value != isBCRScanActive)
                {
                    isBCRScanActive = value;
                    RaisePropertyChangedEvent("IsBCRScanActive");
                }
            }
        }

        /// <summary>
        /// Looked up from the driver's state machine on every read. DataReceived raises
        /// PropertyChanged for it on drawer events so that bindings re-read.
        /// </summary>
        public DrawerSlideStateType DrawerSlideState
        {
            get =>
                GetIsDrawerSlideState();
        }

        /// <summary>
        /// Setting true starts a loop that calls DoResetBCRPowerModeTimer at once and then once a
        /// minute, adding a minute of run time each round and stopping when the run time reaches
        /// KeepBCRPowerOnTimeout. Example with a 3-minute timeout: resets happen at 0, 1 and 2
        /// minutes; then a run time of 3 is not below 3 and the flag clears. Setting true while
        /// already on does nothing and does not restart the run time.
        /// </summary>
        public bool IsKeepBCRPowerOn
        {
            get => keepBCRPowerOn;
            set
            {
                if (value)
                {
                    if (!IsKeepBCRPowerOn)
                    {
                        keepBCRPowerOn = true;
                        keepBCRPowerOnRunTime = TimeSpan.Zero;
                        // Captured per loop and compared after each delay, so an older loop quits
                        // once a newer one has started.
                        int generation = ++keepBCRPowerOnGeneration;
                        keepBCRPowerOnTask = new Task(async () =>
                        {
                            while (keepBCRPowerOn && generation == keepBCRPowerOnGeneration)
                            {
                                this.DoResetBCRPowerModeTimer();
                                if (keepBCRPowerOn)
                                {
                                    await Task.Delay(TimeSpan.FromMinutes(1));
                                    if (generation != keepBCRPowerOnGeneration)
                                    {
                                        break;
                                    }

                                    keepBCRPowerOnRunTime += TimeSpan.FromMinutes(1);
                                    // The loop can switch the flag off itself here, so
                                    // IsKeepBCRPowerOn reads false after the timeout without
                                    // anyone setting it.
                                    keepBCRPowerOn = keepBCRPowerOnRunTime < this.KeepBCRPowerOnTimeout;
                                }
                            }
                        });
                        keepBCRPowerOnTask.Start();


                    }
                }
                else
                {
                    // Clearing the flag is what stops the loop, at its next check after the
                    // current one-minute delay. Dispose only releases the task object, and any
                    // exception it throws is swallowed.
                    if (keepBCRPowerOn)
                    {
                        keepBCRPowerOn = false;
                        try
                        {
                            keepBCRPowerOnTask.Dispose();
                        }
                        catch { }
                    }
                }
            }
        }

        public TimeSpan KeepBCRPowerOnTimeout { get; set; }

        public BCRPowerModeType BCRPowerMode
        {
            get => GetBCRPowerMode();
        }

        public bool HasBarCodeReader
        {
            get
            {
                return (this.Module != null) && (this.Module.ModuleOptionsList.Contains("BARCODEREADER"));
            }
        }

        /// <summary>
        /// Firmware 7.38 or later gets the extra washport argument that DoAutoReferencing appends.
        /// </summary>
        public bool CanExcludeWashportFromAutoReferencing
        {
            get
            {
                return (this.Module != null) && this.Module.IsFWRevisionAtLeast(7, 38);
            }
        }
        #endregion

        /// <summary>
        /// Waits up to 10 s for one of the three needle move events. On acceptance the shared
        /// needle model is re-read, which can raise its PropertyChanged; the needle handlers
        /// compare with the device and send nothing when the two agree.
        /// </summary>
        public void DoNeedleUp()
        {
            string command = string.Format("NEEDLE:UP");
            LCReplyData replyDataUpInformation = this.SendCommand(command, 10000, false, new string[] { "25020", "25021", "25022" });
            if (replyDataUpInformation.IsAcceptedCommand)
            {
                ReadNeedleInformation(ref needlesInformation);
                RaiseDeviceCommandSucceeded(replyDataUpInformation);
            }
            else
            {
                RaiseDeviceError(replyDataUpInformation);
            }
        }

        /// <summary>
        /// Returns the autoreferencing reply when the sense command is accepted and
        /// doAutoreferencing is set. Otherwise it returns the sense reply itself, which may be
        /// null.
        /// </summary>
        public LCReplyData DoDetectHotelConfiguration(bool doAutoreferencing, AutoReferencingKind kind)
        {
            string command = string.Format("HOTEL:SENSE");
            LCReplyData replyData = this.SendCommandSynchronously(command);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                if (doAutoreferencing)
                {
                    return DoAutoReferencing(kind);
                }
            }
            else
            {
                RaiseDeviceError(replyData);
            }
            return replyData;
        }

        public LCReplyData DoAutoReferencing(AutoReferencingKind kind)
        {
            return DoAutoReferencing(kind, true);
        }

        public LCReplyData DoAutoReferencing(AutoReferencingKind kind, bool writeOnDevice)
        {
            // Service mode is switched off first, without requesting autoreferencing in the OFF
            // command.
            if (this.IsInServiceMode)
            {
                DoServiceModeOff(false);
            }

            string strCommand;

            // Stays empty on firmware below 7.38, so no extra argument is sent. Otherwise
            // CompleteWithoutWashport sends "0" and every other kind sends "1".
            string washPortExcludeString = string.Empty;
            if (this.CanExcludeWashportFromAutoReferencing)
            {
                washPortExcludeString = (kind == AutoReferencingKind.CompleteWithoutWashport) ? "0" : "1";
            }

            string eventCodeList;
            switch (kind)
            {
                case AutoReferencingKind.Complete:
                case AutoReferencingKind.CompleteWithoutWashport:
                    // Example for Complete on firmware 7.38: writeOnDevice true gives
                    // "SAMPLER:AUTOREF 1", and false gives "SERVICE:SAMPLER:AUTOREF 0,1". Older
                    // firmware without a K7167 type uses the plain "SAMPLER:AUTOREF" or the tilde
                    // form "~SAMPLER:AUTOREF 1,0,0,0".
                    if (this.Module != null && (this.Module.ModuleType.StartsWith("K7167") || this.Module.IsFWRevisionAtLeast(7, 25)))
                    {
                        strCommand = writeOnDevice ? "SAMPLER:AUTOREF " + washPortExcludeString : "SERVICE:SAMPLER:AUTOREF 0" + (string.IsNullOrEmpty(washPortExcludeString) ? string.Empty : "," + washPortExcludeString);
                    }
                    else
                    {
                        strCommand = writeOnDevice ? "SAMPLER:AUTOREF" : "~SAMPLER:AUTOREF 1,0,0,0";
                    }
                    eventCodeList = "25032,25033,25034,25091,25092,25094,25095,25097,25098";
                    break;
                case AutoReferencingKind.Hotel:
                    // For the single-part kinds, the first argument is 4 for Hotel, 3 for Needle
                    // and 2 for ReferencePin. The second argument is 1 only when writeOnDevice is
                    // set.
                    strCommand = writeOnDevice ? "~SAMPLER:AUTOREF 4,1,0,0" : "~SAMPLER:AUTOREF 4,0,0,0";
                    eventCodeList = "25096,25097,25098";
                    break;
                case AutoReferencingKind.Needle:
                    strCommand = writeOnDevice ? "~SAMPLER:AUTOREF 3,1,0,0" : "~SAMPLER:AUTOREF 3,0,0,0";
                    eventCodeList = "25093,25094,25095";
                    break;
                case AutoReferencingKind.ReferencePin:
                    strCommand = writeOnDevice ? "~SAMPLER:AUTOREF 2,1,0,0" : "~SAMPLER:AUTOREF 2,0,0,0";
                    eventCodeList = "25090,25091,25092";
                    break;
                default:
                    strCommand = writeOnDevice ? "SAMPLER:AUTOREF" : "~SAMPLER:AUTOREF 1,0,0,0";
                    eventCodeList = "25032,25033,25034,25091,25092,25094,25095,25097,25098";
                    break;
            }

            // Allows up to 360 s for one of the kind's events to arrive.
            LCReplyData commandReplyData = this.SendCommand(strCommand, 360000, false, eventCodeList.Split(new char[] { ',' }));
            // A 503 refusal of the SERVICE: form is retried once with the tilde form, whose second
            // argument is 1 or 0 according to writeOnDevice. Other refusals are not retried.
            if (!commandReplyData.IsAcceptedCommand && commandReplyData.CodeNumber == 503)
            {
                if (strCommand.Contains("SERVICE:SAMPLER:AUTOREF"))
                {
                    if (writeOnDevice)
                    {
                        strCommand = "~SAMPLER:AUTOREF 1,1,0,0";
                    }
                    else
                    {
                        strCommand = "~SAMPLER:AUTOREF 1,0,0,0";
                    }
                    commandReplyData = this.SendCommand(strCommand, 360000, false, eventCodeList.Split(new char[] { ',' }));
                }
            }

            if (!commandReplyData.IsAcceptedCommand)
            {
                RaiseDeviceError(commandReplyData);
            }
            else
            {
                // Acceptance alone is not success. The final event must be 25032, 25090, 25093 or
                // 25096, the first code of each kind's list; any other awaited code, or no event
                // data, raises an error. The reply is returned in every case.
                if (commandReplyData.AdditionalLabDeviceData is LCEventData eventData)
                {
                    List<int> autoreferencingSucceededEventCodes = new List<int>() { 25032, 25090, 25093, 25096 };
                    if (autoreferencingSucceededEventCodes.Contains(eventData.CodeNumber))
                    {
                        ReadNeedleInformation(ref needlesInformation);
                        RaiseDeviceCommandSucceeded(commandReplyData);
                    }
                    else
                    {
                        RaiseDeviceError(commandReplyData);
                    }
                }
                else
                {
                    RaiseDeviceError(commandReplyData);
                }
            }

            return commandReplyData;
        }

        public void DoServiceModeOn(int needle)
        {
            // The flag is set before sending and cleared again when the request fails.
            // IsInServiceMode ignores this field, but SetNeedleLocation checks it.
            isInServiceMode = true;

            string command = string.Format("SAMPLER:SERVICE:ON {0}", needle);
            LCReplyData replyData = this.SendCommand(command, 120000, false, new string[] { "25479", "25480", "25481" });
            if (replyData.IsAcceptedCommand)
            {
                isInServiceMode = true;
                RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                isInServiceMode = false;
                RaiseDeviceError(replyData);
            }
        }

        /// <summary>
        /// Checks bit 20 (1,048,576) of the not-ready mask first. When that bit is clear, it falls
        /// back to the ~RDY? reply text containing "ServiceMode"; a refused ~RDY? counts as not in
        /// service mode.
        /// </summary>
        private bool GetIsInServiceMode()
        {
            if (NotReadyContains(Convert.ToInt32(Math.Pow(2, 20))))
            {
                return true;
            }
            else
            {
                LCReplyData replyData = this.SendCommandSynchronously("~RDY?");
                if (replyData.IsAcceptedCommand)
                {
                    return replyData.Reply.Contains("ServiceMode");
                }
            }

            return false;
        }

        /// <summary>
        /// Reads bit 21 (2,097,152) of the not-ready mask.
        /// </summary>
        private bool GetIsAutoReferencingRequired()
        {
            return NotReadyContains(Convert.ToInt32(Math.Pow(2, 21)));
        }

        /// <summary>
        /// The OFF argument is 1 when autoreferencing is requested and 0 otherwise. After
        /// acceptance the method waits up to 180 s for a service-mode event, and only a non-error
        /// event clears isInServiceMode. A timeout is turned into a synthetic "EE" event so that an
        /// error is raised even when no event arrived.
        /// </summary>
        public void DoServiceModeOff(bool autoReferencingRequired)
        {
            string command;
            if (autoReferencingRequired)
            {
                command = "SAMPLER:SERVICE:OFF 1";
            }
            else
            {
                command = "SAMPLER:SERVICE:OFF 0";
            }

            LCReplyData replyData = this.SendCommandSynchronously(command);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                LCEventData eventData = this.DeviceDriver.WaitForEvent(this.Module, 180000, false, new string[] { "25479", "25480", "25481" });
                if (eventData != null && eventData.EventType != "EE")
                {
                    isInServiceMode = false;
                    RaiseDeviceCommandSucceeded(eventData);
                }
                else
                {
                    if (eventData == null)
                    {
                        eventData = new LCEventData();
                        eventData.EventType = "EE";
                    }
                    RaiseDeviceError(eventData);
                }
            }
            else
            {
                RaiseDeviceError(replyData);
            }
        }

        /// <summary>
        /// Runs the synchronous HOME:ALL off the calling thread. The lambda returns a
        /// Task&lt;bool&gt;, which Task.Run unwraps, so the awaited result is a plain bool that is
        /// true only for an accepted reply.
        /// </summary>
        public async Task<bool> DoHomeAllAsync()
        {
            return await Task.Run(() => 
            {
                string command = string.Format("HOME:ALL");
                LCReplyData replyData = this.SendCommandSynchronously(command);
                if ((replyData != null) && replyData.IsAcceptedCommand) 
                {
                    RaiseDeviceCommandSucceeded(replyData);
                    return Task.FromResult(true);
                }
                else 
                {
                    RaiseDeviceError(replyData);
                    return Task.FromResult(false);
                }
            });
        }

        /// <summary>
        /// Goes through the instrument-control indoor light object and raises no device events; the
        /// return value is the only result.
        /// </summary>
        public bool DoSwitchIndoorLightOnOff(bool isOn)
        {
            var replyData = isOn ? this.iclHoudini.IndoorLight.TurnOn() : this.iclHoudini.IndoorLight.TurnOff(); 

            return replyData.IsAcceptedCommand;
        }

        /// <summary>
        /// Reads the current mode through IsInBCRCleaningMode, which may raise PropertyChanged, and
        /// returns true at once when the device is already in the requested state. Otherwise it
        /// sends BCR:CLEAN 1 or 0 and waits up to 3 minutes for event 10181. Success needs an
        /// accepted reply carrying a non-"EE" event; a null ICL reply returns false without raising
        /// anything.
        /// </summary>
        public async Task<bool> DoBCRCleaningOnOffAsync(bool isOn)
        {
            return await Task.Run(() =>
            {
                if (IsInBCRCleaningMode)
                {
                    if (isOn)
                    {
                        return Task.FromResult(true);
                    }
                }
                else
                {
                    if (!isOn)
                    {
                        return Task.FromResult(true);
                    }
                }

                string command = string.Format("BCR:CLEAN {0}", isOn ? 1 : 0);
                ICL_Reply icl_replydata = this.iclHoudini.SendAndWaitForEvent(command, "10181", TimeSpan.FromMinutes(3));
                if ((icl_replydata != null) && icl_replydata.LCReply.IsAcceptedCommand)
                {
                    LCEventData eventData = icl_replydata.LCReply.AdditionalLabDeviceData as LCEventData;
                    if ((eventData != null) && eventData.EventType != "EE")
                    {
                        RaiseDeviceCommandSucceeded(eventData);
                        return Task.FromResult(true);
                    }

                    if (eventData == null)
                    {
                        eventData = new LCEventData();
                        eventData.EventType = "EE";
                    }

                    RaiseDeviceError(eventData);
                }
                else if (icl_replydata != null)
                {
                    RaiseDeviceError(icl_replydata.LCReply);
                }

                return Task.FromResult(false);
            });
        }

        public void DoMeteringDevicePlungerHome()
        {
            string command = string.Format("METER:HOME");
            LCReplyData replyData = this.SendCommandSynchronously(command);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                RaiseDeviceError(replyData);
            }
        }

        /// <summary>
        /// Draws at a fixed location, floor 0, room 1, unit 1, row 0; only the column comes from
        /// the caller.
        /// </summary>
        public void DoDrawFromReferenceVial(int needlePos, int useVolume, float volume, int useSpeed, float speed, int useOffset, float offset, int column)
        {
            this.DoDrawSample(needlePos, useVolume, volume, useSpeed, speed, useOffset, offset, 0, 1, 1, 0, column);
        }

        public void DoDrawSample(int needlePos, int useVolume, float volume, int useSpeed, float speed, int useOffset, float offset, int floor, int room, int unit, int row, int column)
        {
            int realNumber = 0;
            // Both USEMODE strings are built before the resetter exists, so GetHoudiniUsemode
            // reads the current mode (or -1 on refusal) before this draw selects needlePos. The
            // using block ends the resetter on every exit path, including the early return.
            using (new MethodParameterAutoResetter(this.DeviceDriver, this.Module, string.Format("NEEDLE:USEMODE {0}", needlePos), string.Format("NEEDLE:USEMODE {0}", GetHoudiniUsemode())))
            {
                int internalFloorNumber = paletteContainer.GetInternalFloorNumber(floor);

                // Invariant culture keeps '.' as the decimal separator. Volume is written with two
                // decimals and speed and offset with one, so volume 5 becomes "5.00". realNumber
                // is always 0 here.
                string command = string.Format(CultureInfo.InvariantCulture,
                    "DRAW:POS {0},{1},{2},{3:0.00},{4},{5:0.0},{6},{7:0.0},{8},{9},{10},{11},{12}",
                    realNumber, needlePos,
                    useVolume, volume, useSpeed, speed, useOffset, offset,
                    internalFloorNumber, room, unit, row, column);
                // The timeout grows with volume: 100 s base plus 100 s per unit after
                // Convert.ToInt32, which rounds halves to even. Volume 2.5 rounds to 2 and gives
                // 300000 ms; 3.5 rounds to 4 and gives 500000 ms; a volume of 0 or less keeps
                // 100000 ms.
                int timeout = 100000;
                if (volume > 0)
                {
                    timeout = 100000 * Convert.ToInt32(volume) + 100000;
                }
                LCReplyData replyData = this.SendCommand(command, timeout, false, new string[] { "25029", "25030", "25031", "25071", "25074" });
                // A 503 refusal is retried once with the same command prefixed by "GALS:".
                if (!replyData.IsAcceptedCommand && replyData.CodeNumber == 503)
                {
                    command = "GALS:" + command;
                    replyData = this.SendCommand(command, timeout, false, new string[] { "25029", "25030", "25031", "25071", "25074" });
                }

                if (replyData.IsAcceptedCommand)
                {
                    // An accepted reply can still carry an error type from the awaited event; that
                    // case is reported without re-reading the needle.
                    if (replyData.Type == LCReplyData.ReplyType.ReplyError)
                    {
                        RaiseDeviceError(replyData);
                        return;
                    }

                    ReadNeedleInformation(ref needlesInformation);
                    RaiseDeviceCommandSucceeded(replyData);
                }
                else
                {
                    RaiseDeviceError(replyData);
                }
            }
        }

        /// <summary>
        /// Sends CLER, raises the matching event and returns the reply, which may be null.
        /// </summary>
        public LCReplyData DoClearError()
        {
            LCReplyData replyData = this.SendCommandSynchronously("CLER");
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                RaiseDeviceError(replyData);
            }

            return replyData;
        }

        public LCReplyData DoDetermineNeedleHeightValues(int needle, int tray, int rack, int unit, int row, int column, out decimal cadZValue, out decimal touchZValue)
        {
            // The current VMODE is saved and restored afterwards, because the measurement changes
            // it. When the query fails, the saved value stays Unknown (see GetVMode), so nothing
            // is restored.
            DeviceBoolean previousVMode;
            LCReplyData replyData = GetVMode(false, out previousVMode);

            cadZValue = 0M;
            touchZValue = 0M;
            // The first pass uses VMODE 1, with no bottom touch, for the CAD value. The touch pass
            // runs only when the first pass is accepted, so on failure touchZValue stays 0.
            replyData = DoDetermineNeedleHeightValueInternal(needle, tray, rack, unit, row, column, false, out cadZValue);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                replyData = DoDetermineNeedleHeightValueInternal(needle, tray, rack, unit, row, column, true, out touchZValue);
            }

            SetVMode(false, previousVMode);

            return replyData;
        }

        /// <summary>
        /// Single-pass variant of DoDetermineNeedleHeightValues with the same VMODE save and
        /// restore. The GetVMode reply is overwritten and not returned.
        /// </summary>
        public LCReplyData DoDetermineNeedleHeightValue(int needle, int tray, int rack, int unit, int row, int column, bool doTouchBottom, out decimal zValue)
        {
            DeviceBoolean previousVMode;
            LCReplyData replyData = GetVMode(false, out previousVMode);

            replyData = DoDetermineNeedleHeightValueInternal(needle, tray, rack, unit, row, column, doTouchBottom, out zValue);
            SetVMode(false, previousVMode);

            return replyData;
        }

        /// <summary>
        /// Steps: select the needle, set VMODE (2 to touch bottom, 1 otherwise), zero VOFFSET,
        /// raise the needle, move to the position, then read the axes. Each step must be accepted
        /// and both moves must end with event 25020. Otherwise an error is raised and that step's
        /// reply is returned with zValue left at 0.
        /// </summary>
        private LCReplyData DoDetermineNeedleHeightValueInternal(int needle, int tray, int rack, int unit, int row, int column, bool doTouchBottom, out decimal zValue)
        {
            zValue = 0;
            LCReplyData replyData;
            string command = string.Format("NEEDLE:USEMODE {0}", needle);
            replyData = this.SendCommandSynchronously(command);
            if ((replyData == null) || (!replyData.IsAcceptedCommand))
            {
                RaiseDeviceError(replyData);
                return replyData;
            }

            command = string.Format("NEEDLE:VMODE {0}", doTouchBottom ? 2 : 1);
            replyData = this.SendCommandSynchronously(command);
            if ((replyData == null) || (!replyData.IsAcceptedCommand))
            {
                RaiseDeviceError(replyData);
                return replyData;
            }

            command = "NEEDLE:VOFFSET 0";
            replyData = this.SendCommandSynchronously(command);
            if ((replyData == null) || (!replyData.IsAcceptedCommand))
            {
                RaiseDeviceError(replyData);
                return replyData;
            }

            command = "NEEDLE:UP";
            replyData = this.SendCommand(command, 10000, false, new string[] { "25020", "25021", "25022" });
            if ((replyData == null) || (!replyData.IsAcceptedCommand) || (replyData.Type == LCReplyData.ReplyType.ReplyError) || (replyData.AdditionalLabDeviceData == null))
            {
                RaiseDeviceError(replyData);
                return replyData;
            }

            int eventCodeNumber = ((LCEventData)replyData.AdditionalLabDeviceData).CodeNumber;
            if (eventCodeNumber != 25020)
            {
                RaiseDeviceError(replyData);
                return replyData;
            }

            // tray is converted with GetInternalFloorNumber, as in every position command in this
            // class.
            int internalFloorNumber = paletteContainer.GetInternalFloorNumber(tray);
            command = string.Format("NEEDLE:TO:POS {0},{1},0,0,{2},{3},{4},{5},{6}", 0, 0, internalFloorNumber, rack, unit, row, column);

            replyData = this.SendCommand(command, 10000, false, new string[] { "25020", "25021", "25022" });
            if ((replyData == null) || (!replyData.IsAcceptedCommand) || (replyData.Type == LCReplyData.ReplyType.ReplyError) || (replyData.AdditionalLabDeviceData == null))
            {
                RaiseDeviceError(replyData);
                return replyData;
            }

            eventCodeNumber = ((LCEventData)replyData.AdditionalLabDeviceData).CodeNumber;
            if (eventCodeNumber != 25020)
            {
                RaiseDeviceError(replyData);
                return replyData;
            }

            replyData = this.SendCommandSynchronously("ACT:AXIS?");
            if ((replyData == null) || (!replyData.IsAcceptedCommand))
            {
                RaiseDeviceError(replyData);
                return replyData;
            }

            // The third comma-separated field is taken as Z, so "1.5,2.0,-12.25" gives -12.25.
            // With fewer than three fields zValue stays 0, yet the call still reports success.
            string[] arrayReply = replyData.Reply.Split(new char[] { ',' });
            if (arrayReply.Length > 2)
            {
                zValue = Convert.ToDecimal(arrayReply[2], CultureInfo.InvariantCulture);
            }

            RaiseDeviceCommandSucceeded(replyData);

            return replyData;
        }

        public LCReplyData GetVOffset(bool doRaiseError, out double vOffsetValue)
        {
            vOffsetValue = double.NaN;

            LCReplyData replyData = this.SendCommandSynchronously("NEEDLE:VOFFSET?");
            // A missing reply, or a refused one when errors are raised, is returned as is. An
            // unparsable reply is replaced by a synthetic 502 "Invalid Number" reply.
            if ((replyData == null) || (doRaiseError && !replyData.IsAcceptedCommand))
            {
                if (doRaiseError)
                {
                    RaiseDeviceError(replyData);
                }

                return replyData;
            }

            // TryParse writes 0 into vOffsetValue on failure, so the NaN preset survives only the
            // early return above. When errors are not raised, a refused reply also reaches this
            // parse.
            if (!double.TryParse(replyData.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out vOffsetValue))
            {
                replyData = new LCReplyData();
                replyData.Code = "0502";
                replyData.CodeNumber = 502;
                replyData.CodeDescription = "Invalid Number";
                replyData.CodeDescriptionLocalized = "Invalid Number";
                return replyData;
            }

            return replyData;
        }

        public LCReplyData SetVOffset(bool doRaiseError, double vOffsetValue)
        {
            LCReplyData replyData = this.SendCommandSynchronously(string.Format(CultureInfo.InvariantCulture, "NEEDLE:VOFFSET {0}", vOffsetValue));
            if (doRaiseError && ((replyData == null) || (!replyData.IsAcceptedCommand)))
            {
                RaiseDeviceError(replyData);
            }

            return replyData;
        }

        public LCReplyData GetVMode(bool doRaiseError, out DeviceBoolean isVModeOn)
        {
            isVModeOn = DeviceBoolean.Undefined;

            LCReplyData replyData = this.SendCommandSynchronously("NEEDLE:VMODE?");
            if (doRaiseError && ((replyData == null) || (!replyData.IsAcceptedCommand)))
            {
                RaiseDeviceError(replyData);
            }

            // Reply "1" maps to False and any other accepted reply to True; a failed query stays Unknown.
            // SetVMode writes 2 for True and 1 for False, which matches this mapping.
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                isVModeOn = replyData.Reply == "1" ? DeviceBoolean.False : DeviceBoolean.True;
            }

            return replyData;
        }

        public LCReplyData SetVMode(bool doRaiseError, DeviceBoolean isVModeOn)
        {
            // Undefined, as left by a failed GetVMode, sends nothing and returns an empty reply,
            // so a save and restore pair does not write a guessed mode.
            if (isVModeOn == DeviceBoolean.Undefined)
            {
                return new LCReplyData();
            }

            return SetVMode(doRaiseError, isVModeOn == DeviceBoolean.True);
        }

        public LCReplyData SetVMode(bool doRaiseError, bool isVModeOn)
        {
            LCReplyData replyData = this.SendCommandSynchronously(string.Format("NEEDLE:VMODE {0}", isVModeOn ? 2 : 1));
            if (doRaiseError && ((replyData == null) || (!replyData.IsAcceptedCommand)))
            {
                RaiseDeviceError(replyData);
            }

            return replyData;
        }

        /// <summary>
        /// With doRaiseError false, a refused USEMODE does not stop the move; only the move's own
        /// result is checked. The move counts as done only when its awaited event is 25020, but no
        /// success event is raised either way.
        /// </summary>
        public LCReplyData DoMoveNeedleToPos(bool doRaiseError, int needle, int floor, int rack, int unit, int row, int column)
        {
            LCReplyData replyData = this.SendCommandSynchronously(string.Format("NEEDLE:USEMODE {0}", needle));
            if (doRaiseError && ((replyData == null) || (!replyData.IsAcceptedCommand)))
            {
                RaiseDeviceError(replyData);
                return replyData;
            }

            int internalFloorNumber = paletteContainer.GetInternalFloorNumber(floor);
            string command = string.Format("NEEDLE:TO:POS {0},{1},0,0,{2},{3},{4},{5},{6}", 0, 0, internalFloorNumber, rack, unit, row, column);

            replyData = this.SendCommand(command, 10000, false, new string[] { "25020", "25021", "25022" });
            if ((replyData == null) || (!replyData.IsAcceptedCommand) || (replyData.Type == LCReplyData.ReplyType.ReplyError) || (replyData.AdditionalLabDeviceData == null))
            {
                if (doRaiseError)
                {
                    RaiseDeviceError(replyData);
                }

                return replyData;
            }

            int eventCodeNumber = ((LCEventData)replyData.AdditionalLabDeviceData).CodeNumber;
            if (eventCodeNumber != 25020)
            {
                if (doRaiseError)
                {
                    RaiseDeviceError(replyData);
                }
                return replyData;
            }

            return replyData;
        }

        /// <summary>
        /// Returns the reply without raising any event.
        /// </summary>
        public LCReplyData MoveNeedleToHome()
        {
            string command = string.Format("NEEDLE:TO:HOME");
            return this.SendCommand(command, 10000, false, new string[] { "25020", "25021", "25022" });
        }

        /// <summary>
        /// Subscribed in the constructor but ignores every change.
        /// </summary>
        private void iclHoudini_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Turns model edits into device commands. Existence flags go to SetNeedleExists, State
        /// goes to SetNeedleState, and location edits from a NeedleLocation sender go to
        /// SetNeedleLocation. Each target compares with a fresh device read first, so re-reading
        /// the model from the device sends no command when they agree.
        /// </summary>
        private void needlesInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == needlesInformation)
            {
                switch (e.PropertyName)
                {
                    case "Needle1Exists":
                        SetNeedleExists(1, needlesInformation.Needle1Exists);
                        break;
                    case "Needle2Exists":
                        SetNeedleExists(2, needlesInformation.Needle2Exists);
                        break;
                    case "State":
                        SetNeedleState(needlesInformation.State);
                        break;
                }
            }
            else
            {
                NeedleLocation location = sender as NeedleLocation;
                if (location != null)
                {
                    switch (e.PropertyName)
                    {
                        case "TrayLocation":
                            SetNeedleLocation(location);
                            break;
                        case "Target":
                            SetNeedleLocation(location);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// If the device refuses the new position, the model is reset to the position read back.
        /// That assignment raises this handler again, but when the read-back succeeded,
        /// SetValvePosition finds the device already there and returns true, so there is only one
        /// extra round.
        /// </summary>
        private void valveInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string text = e.PropertyName;
            if (text == "ValvePosition" && SetValvePosition(valveInformation.ValvePosition) == false)
            {
                ValveInformation tmpValveInformation = new ValveInformation();
                ReadValveInformation(ref tmpValveInformation);
                valveInformation.ValvePosition = tmpValveInformation.ValvePosition;
            }
        }


        private void lobbyPaletteLocation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }



        /// <summary>
        /// Routes unsolicited driver events by code. Needle events re-read the needle model,
        /// palette events refresh palettes, valve events re-read the valve, BCR scan events refresh
        /// IsBCRScanActive, and drawer events notify DrawerSlideState. Codes 25020, 25026 and 25029
        /// also raise success. Independently of the switch, any event of type "EE" raises
        /// DeviceError, so a handled code can produce both.
        /// </summary>
        private void DeviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            LCEventData eventData = e.Data as LCEventData;
            if (eventData == null)
            {
                return;
            }

            // -1 means no travelling palette; ReadTravellingPaletteHomePosition leaves both at -1
            // when nothing travels.
            int floor = -1;
            int room = -1;

            switch (eventData.CodeNumber)
            {
                case 25203:
                    needlesInformation.State = HoudiniNeedlesInformation.NeedleState.None;
                    break;
                case 25021:
                case 25022:
                case 25211:
                    ReadNeedleInformation(ref needlesInformation);
                    break;
                case 25020:
                    ReadNeedleInformation(ref needlesInformation);
                    RaiseDeviceCommandSucceeded(eventData);
                    break;
                case 25023:
                    UpdatePaletteInformations();
                    break;
                case 25026:
                case 25029:
                    RaiseDeviceCommandSucceeded(eventData);
                    break;
                case 25206:
                case 25208:
                    // Only the travelling palette's state is re-read, not the whole container.
                    ReadTravellingPaletteHomePosition(ref floor, ref room);
                    if ((floor != -1) && (room != -1))
                    {
                        PaletteTrayInformation paletteInformation = paletteContainer.GetPalette(floor, room);
                        if (paletteInformation != null)
                        {
                            paletteInformation.State = GetPaletteState(floor, room);
                        }
                    }
                    break;
                case 25460:
                case 25461:
                    UpdatePaletteInformations();
                    break;
                case 25064:
                case 25065:
                case 25067:
                case 25068:
                    ReadValveInformation(ref valveInformation);
                    break;
                case 25479:
                    break;
                case 25480:
                    break;
                case 31014:
                case 31105:
                case 31106:
                case 31118:
                    IsBCRScanActive = GetIsBCRScanActive();
                    break;
                case 25053:
                case 25054:
                case 25250:
                case 25251:
                case 25252:
                    // The name raised here matches the property DrawerSlideState, so bindings refresh.
                    RaisePropertyChangedEvent("DrawerSlideState");
                    break;
            }

            if (eventData.EventType == "EE")
            {
                RaiseDeviceError(eventData);
            }
        }

        /// <summary>
        /// Returns -1 when refused; a non-numeric accepted reply makes Convert.ToInt32 throw.
        /// </summary>
        private int GetHoudiniUsemode()
        {
            LCReplyData replyData = this.SendCommandSynchronously("NEEDLE:USEMODE?");
            if (replyData.IsAcceptedCommand)
            {
                return Convert.ToInt32(replyData.Reply);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Builds "floor,room" with invariant digits, so 3 and 2 give "3,2".
        /// </summary>
        private string GetPalettePositionString(int floor, int room)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", floor, room);
        }

        /// <summary>
        /// Merges a fresh read into the existing container instead of replacing it, so subscribers
        /// keep the same PaletteTrayInformation objects and see property changes. Height factors
        /// and palettes present in the fresh read are added or updated, and those missing from it
        /// are removed. Removals are collected first because changing a dictionary while
        /// enumerating its keys throws.
        /// </summary>
        private void UpdatePaletteInformations()
        {
            PaletteTrayContainer internalPaletteContainer = ReadPaletteInformations();
            foreach (int height in internalPaletteContainer.DrawerHeightFactors.Keys)
            {
                paletteContainer.AddOrSetDrawerHeightFactor(height, internalPaletteContainer.DrawerHeightFactors[height], raiseEvent: true);
            }

            List<int> markedDrawerHeightForRemoval = new List<int>();
            foreach (int height in paletteContainer.DrawerHeightFactors.Keys)
            {
                if (!internalPaletteContainer.DrawerHeightFactors.ContainsKey(height))
                {
                    markedDrawerHeightForRemoval.Add(height);
                }
            }

            foreach (int height in markedDrawerHeightForRemoval)
            {
                paletteContainer.RemoveDrawerHeightFactor(height);
            }

            markedDrawerHeightForRemoval.Clear();

            foreach (int floor in internalPaletteContainer.Palettes.Keys)
            {
                foreach (PaletteTrayInformation freshPaletteInformation in internalPaletteContainer.Palettes[floor].Values)
                {
                    // Only Description, Exists, IsInUse and State are copied. Each assignment can
                    // raise container PropertyChanged, and Description and State changes then
                    // reach the device through paletteContainer_PropertyChanged, which sends
                    // nothing when the device already has that value.
                    if (paletteContainer.IsPaletteExisting(freshPaletteInformation.Floor, freshPaletteInformation.Room))
                    {
                        PaletteTrayInformation containerPaletteInformation = paletteContainer.GetPalette(freshPaletteInformation.Floor, freshPaletteInformation.Room);
                        containerPaletteInformation.Description = freshPaletteInformation.Description;
                        containerPaletteInformation.Exists = freshPaletteInformation.Exists;
                        containerPaletteInformation.IsInUse = freshPaletteInformation.IsInUse;
                        containerPaletteInformation.State = freshPaletteInformation.State;
                    }
                    else
                    {
                        paletteContainer.AddOrSetPalette(freshPaletteInformation);
                    }
                }
            }

            List<PaletteTrayInformation> dissapearedPalettes = new List<PaletteTrayInformation>();
            foreach (int floor in paletteContainer.Palettes.Keys)
            {
                foreach (PaletteTrayInformation containerPaletteInformation in paletteContainer.Palettes[floor].Values)
                {
                    if (!internalPaletteContainer.IsPaletteExisting(containerPaletteInformation.Floor, containerPaletteInformation.Room))
                    {
                        dissapearedPalettes.Add(containerPaletteInformation);
                    }
                }
            }

            foreach (PaletteTrayInformation dissapearedPalette in dissapearedPalettes)
            {
                paletteContainer.RemovePalette(dissapearedPalette.Floor, dissapearedPalette.Room);
            }

            dissapearedPalettes.Clear();
        }

        /// <summary>
        /// The low four bits hold the height factor; for example, 21 (binary 10101) gives 5.
        /// </summary>
        private int CalculateDrawerHeightFactor(int fwHeightFactor)
        {
            return fwHeightFactor & 15;
        }

        /// <summary>
        /// Bit 4 (16) marks a dummy drawer, so 21 is a dummy drawer and 5 is not.
        /// </summary>
        private bool IsDummyDrawer(int fwHeightFactor)
        {
            return (fwHeightFactor & 16) > 0;
        }

        /// <summary>
        /// Mask 17 tests bit 0 and bit 4 together, so 21 and 1 give true and 4 gives false.
        /// </summary>
        private bool IsAutomatedDrawer(int fwHeightFactor)
        {
            return (fwHeightFactor & 17) > 0;
        }

        /// <summary>
        /// Builds a new container from three reads: the DRAWER_CONF list, the active or travelling
        /// palette, and one batched existence query for both rooms of each non-dummy drawer. The
        /// local container shadows the field, so floor conversions use the mapping just read; that
        /// is why the constructor can call this before the field is assigned. Errors in the list
        /// parse are swallowed and leave a partial container.
        /// </summary>
        private PaletteTrayContainer ReadPaletteInformations()
        {
            PaletteTrayContainer paletteContainer = new PaletteTrayContainer();
            int lastDrawerNumber = 0;

            LCReplyData replyData;

            try
            {
                // drawer height setting
                replyData = this.SendCommandSynchronously("LIST \"DRAWER_CONF\"");
                if ((replyData != null) && replyData.IsAcceptedCommand)
                {
                    if (replyData.AdditionalLabDeviceData != null)
                    {
                        LCListData listData = replyData.AdditionalLabDeviceData as LCListData;
                        if (listData != null)
                        {
                            foreach (LCListDataRecord data in listData.Data)
                            {
                                // The drawer count is the total number of values across all
                                // records, including empty or short entries; drawers are then
                                // numbered from 1 up to this count.
                                lastDrawerNumber = lastDrawerNumber + data.Values.Count;
                                foreach (string paletteData in data.Values)
                                {
                                    if (!string.IsNullOrEmpty(paletteData))
                                    {
                                        // Each entry is read as internal floor, hardware floor and
                                        // raw height factor; entries with fewer than three fields
                                        // are skipped.
                                        string[] splittedPaletteData = paletteData.Split(new char[] { ',' });
                                        if (splittedPaletteData.Length > 2)
                                        {
                                            int internalFloor = Convert.ToInt32(splittedPaletteData[0]);
                                            int hardwareFloor = Convert.ToInt32(splittedPaletteData[1]);
                                            int heightFactor = Convert.ToInt32(splittedPaletteData[2]);
                                            paletteContainer.AddOrSetDrawerHeightFactor(internalFloor, CalculateDrawerHeightFactor(heightFactor), false);
                                            paletteContainer.AddOrSetDummyDrawerFlag(internalFloor, IsDummyDrawer(heightFactor));
                                            paletteContainer.AddOrSetAutomatedDrawerFlag(internalFloor, IsAutomatedDrawer(heightFactor));
                                            paletteContainer.AddOrSetHardwareFloor(internalFloor, hardwareFloor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    RaiseDeviceError(replyData);
                }
            }
            catch
            {
                // nothing to do
            }

            // find currently travelling plate or active tray
            replyData = this.SendCommandSynchronously("ACT:ACTIVE:PALETTE?");
            // ACT:TRAVEL:PALETTE? is sent only when ACT:ACTIVE:PALETTE? is refused. If neither is
            // accepted, the container is returned with drawer data but no palettes.
            if ((replyData == null) || (!replyData.IsAcceptedCommand))
            {
                replyData = this.SendCommandSynchronously("ACT:TRAVEL:PALETTE?");
            }

            if ((replyData == null) || (!replyData.IsAcceptedCommand))
            {
                return paletteContainer;
            }

            int travellingHomeFloor = -1;
            int travellingHomeRoom = -1;
            int travellingToPosition = 0;
            // Only a first parameter of "1" is read further. Parameter 1 is converted to the
            // visible drawer number so that it compares with PaletteTrayInformation.Floor below.
            // Any parse error resets all three values to the no-palette defaults.
            if ("1" == replyData.GetStringParam(0))
            {
                try
                {
                    travellingHomeFloor = paletteContainer.GetVisibleDrawerNumber(Convert.ToInt32(replyData.GetStringParam(1)));
                    travellingHomeRoom = Convert.ToInt32(replyData.GetStringParam(2));
                    travellingToPosition = Convert.ToInt32(replyData.GetStringParam(3));
                }
                catch
                {
                    travellingHomeFloor = -1;
                    travellingHomeRoom = -1;
                    travellingToPosition = 0;
                }
            }

            // iterate over drawers and create the palettes we need
            string command = string.Empty;
            // Example with two non-dummy drawers on internal floors 1 and 2: after the trailing
            // ';' is trimmed and '!' appended, the batch is "PALETTE:~EXIST? 1,1;PALETTE:~EXIST?
            // 1,2;PALETTE:~EXIST? 2,1;PALETTE:~EXIST? 2,2!". With no drawers, or only dummy
            // drawers, the command stays empty and no palettes are created.
            for (int drawerNumberIterator = 1; drawerNumberIterator <= lastDrawerNumber; drawerNumberIterator++)
            {
                // do not request anything for dummy drawers
                if (paletteContainer.IsDummyDrawer(drawerNumberIterator))
                {
                    continue;
                }

                int internalFloor = paletteContainer.GetInternalFloorNumber(drawerNumberIterator);
                command = command + string.Format(CultureInfo.InvariantCulture, "PALETTE:~EXIST? {0},1;", internalFloor);
                command = command + string.Format(CultureInfo.InvariantCulture, "PALETTE:~EXIST? {0},2;", internalFloor);
            }

            if (string.IsNullOrEmpty(command))
            {
                return paletteContainer;
            }

            command = command.Trim(new char[] { ';' }) + "!";

            replyData = this.SendCommandSynchronously(command);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                // Dummy drawers get a fixed empty-plate reply. Other drawers take the first reply
                // line starting with "internalFloor,room", or a placeholder when none matches, so
                // each room of each drawer yields one palette once the batch is accepted.
                for (int drawerNumberIterator = 1; drawerNumberIterator <= lastDrawerNumber; drawerNumberIterator++)
                {
                    for (int roomIterator = 1; roomIterator < 3; roomIterator++)
                    {
                        string reply;
                        if (paletteContainer.IsDummyDrawer(drawerNumberIterator))
                        {
                            // dummy drawers hold an empty plate
                            reply = "0,0,1,\"emptyplate\"";
                        }
                        else
                        {
                            reply = replyData.MultiLineReply.FirstOrDefault(r => r.StartsWith(string.Format("{0},{1}", paletteContainer.GetInternalFloorNumber(drawerNumberIterator), roomIterator)));
                            if (reply == null)
                            {
                                // we did not get a reply for the palette number
                                reply = string.Format("{0},{1},0,\"\"", drawerNumberIterator, roomIterator);
                            }
                        }

                        PaletteTrayInformation paletteInformation = new PaletteTrayInformation(drawerNumberIterator, roomIterator, reply, false, paletteContainer);
                        // is it this palette moving
                        if ((travellingHomeFloor == paletteInformation.Floor) && (travellingHomeRoom == paletteInformation.Room))
                        {
                            // Destination 0 gives Home, 1 to 3 give Moving, 4 gives OnLobby and
                            // anything else gives Unknown; every palette other than the travelling
                            // one is Home.
                            switch (travellingToPosition)
                            {
                                case 0:
                                    paletteInformation.State = PaletteTrayInformation.PaletteTrayState.Home;
                                    break;
                                case 1:
                                case 2:
                                case 3:
                                    paletteInformation.State = PaletteTrayInformation.PaletteTrayState.Moving;
                                    break;
                                case 4:
                                    paletteInformation.State = PaletteTrayInformation.PaletteTrayState.OnLobby;
                                    break;
                                default:
                                    paletteInformation.State = PaletteTrayInformation.PaletteTrayState.Unknown;
                                    break;
                            }
                        }
                        else
                        {
                            paletteInformation.State = PaletteTrayInformation.PaletteTrayState.Home;
                        }

                        paletteContainer.AddOrSetPalette(paletteInformation);
                    }
                }
            }

            return paletteContainer;
        }

        /// <summary>
        /// Fills the given palette from one existence query and then overwrites its state with
        /// GetPaletteState; on refusal the palette is left untouched.
        /// </summary>
        private void ReadPaletteInformation(int floor, int room, ref PaletteTrayInformation paletteInformation)
        {
            int internalFloorNumber = paletteContainer.GetInternalFloorNumber(floor);
            string command = string.Format(CultureInfo.InvariantCulture, "PALETTE:~EXIST? {0},{1}", internalFloorNumber, room);

            LCReplyData replyData = this.SendCommandSynchronously(command);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                paletteInformation.Assign(floor, room, replyData, paletteContainer, applyState: true);
                paletteInformation.State = GetPaletteState(floor, room);
            }
            else
            {
            }
        }

        /// <summary>
        /// Compares in internal floor numbers, converting the floor argument before matching the
        /// reply. When another palette is out, this one is Home. For the matching palette,
        /// destination 0 is Home, 1 to 3 Moving, 4 OnLobby and other values Unknown. Unknown is
        /// also returned when both queries are refused.
        /// </summary>
        private PaletteTrayInformation.PaletteTrayState GetPaletteState(int floor, int room)
        {
            string command = "ACT:ACTIVE:PALETTE?";
            LCReplyData replyData = this.SendCommandSynchronously(command);
            if ((replyData == null) || (replyData.Type != LCReplyData.ReplyType.ReplyAccepted))
            {
                command = "ACT:TRAVEL:PALETTE?";
                replyData = this.SendCommandSynchronously(command);
                if ((replyData == null) || (replyData.Type != LCReplyData.ReplyType.ReplyAccepted))
                {
                    return PaletteTrayInformation.PaletteTrayState.Unknown;
                }
            }

            string activeTravelState = replyData.GetStringParam(0);
            if ("0" == activeTravelState)
            {
                return PaletteTrayInformation.PaletteTrayState.Home;
            }

            int paletteFloor = paletteContainer.GetInternalFloorNumber(floor);
            int floorToFetch = Convert.ToInt32(replyData.GetStringParam(1));
            int roomToFetch = Convert.ToInt32(replyData.GetStringParam(2));
            int destinationPosition = Convert.ToInt32(replyData.GetStringParam(3));
            if ((floorToFetch == paletteFloor) && (roomToFetch == room))
            {
                switch (destinationPosition)
                {
                    case 0:
                        return PaletteTrayInformation.PaletteTrayState.Home;

                    case 1:
                    case 2:
                    case 3:
                        return PaletteTrayInformation.PaletteTrayState.Moving;

                    case 4:
                        return PaletteTrayInformation.PaletteTrayState.OnLobby;
                }
            }
            else
            {
                return PaletteTrayInformation.PaletteTrayState.Home;
            }

            return PaletteTrayInformation.PaletteTrayState.Unknown;
        }

        /// <summary>
        /// Returns the visible floor and room of the active or travelling palette. Both stay -1
        /// when neither query is accepted or the first parameter is "0".
        /// </summary>
        private void ReadTravellingPaletteHomePosition(ref int homeFloor, ref int homeRoom)
        {
            homeFloor = -1;
            homeRoom = -1;

            string command = "ACT:ACTIVE:PALETTE?";
            LCReplyData replyData = this.SendCommandSynchronously(command);
            if ((replyData == null) || (replyData.Type != LCReplyData.ReplyType.ReplyAccepted))
            {
                command = "ACT:TRAVEL:PALETTE?";
                replyData = this.SendCommandSynchronously(command);
            }

            if ((replyData == null) || (replyData.Type != LCReplyData.ReplyType.ReplyAccepted))
            {
                return;
            }

            string activeTravelState = replyData.GetStringParam(0);
            if ("0" == activeTravelState)
            {
                return;
            }

            homeFloor = paletteContainer.GetVisibleDrawerNumber(Convert.ToInt32(replyData.GetStringParam(1)));
            homeRoom = Convert.ToInt32(replyData.GetStringParam(2));
        }

        /// <summary>
        /// Forwards only Description and State changes of a PaletteTrayInformation sender to the
        /// device; other properties and senders are ignored. SetPaletteDescription and
        /// SetPaletteState detach this handler while they write back, so their own updates do not
        /// loop here.
        /// </summary>
        private void paletteContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is PaletteTrayInformation)
            {
                PaletteTrayInformation paletteInformationOfContainer = sender as PaletteTrayInformation;
                switch (e.PropertyName)
                {
                    case "Description":
                        SetPaletteDescription(paletteInformationOfContainer.Floor, paletteInformationOfContainer.Room, paletteInformationOfContainer.Description);
                        break;
                    case "State":
                        SetPaletteState(paletteInformationOfContainer.Floor, paletteInformationOfContainer.Room, paletteInformationOfContainer.State);
                        break;
                }
            }
        }

        /// <summary>
        /// Example replies: "1,1" gives Needle1Fetched; "1,2", or any second value other than "1",
        /// gives Needle2Fetched; a first value other than "1" gives None. Unknown is returned only
        /// when both the active and the travel queries are refused.
        /// </summary>
        private HoudiniNeedlesInformation.NeedleState ReadNeedleState()
        {
            string command = "ACT:ACTIVE:NEEDLE?";
            LCReplyData replyActiveNeedle = this.SendCommandSynchronously(command);
            if ((replyActiveNeedle == null) || (replyActiveNeedle.Type != LCReplyData.ReplyType.ReplyAccepted))
            {
                command = "ACT:TRAVEL:NEEDLE?";
                replyActiveNeedle = this.SendCommandSynchronously(command);
            }

            if ((replyActiveNeedle == null) || (replyActiveNeedle.Type != LCReplyData.ReplyType.ReplyAccepted))
            {
                return HoudiniNeedlesInformation.NeedleState.Unknown;
            }
            else if ("1" == replyActiveNeedle.GetStringParam(0))
            {
                string homedNeedle = replyActiveNeedle.GetStringParam(1);
                if ("1" == homedNeedle)
                {
                    return HoudiniNeedlesInformation.NeedleState.Needle1Fetched;
                }
                else
                {
                    return HoudiniNeedlesInformation.NeedleState.Needle2Fetched;
                }
            }
            else
            {
                return HoudiniNeedlesInformation.NeedleState.None;
            }
        }

        /// <summary>
        /// Unlike ReadNeedleLocation, "-1" maps to Home here. A "0" first field with an unlisted
        /// second field, such as "0,5", falls through to Unknown, and any other first field means
        /// Vessel.
        /// </summary>
        private NeedleLocation.TargetType ReadNeedleLocationTarget()
        {
            string command = "ACT:NEEDLE:POS?";
            LCReplyData needlePosition = this.SendCommandSynchronously(command);
            if ((needlePosition != null) && (needlePosition.IsAcceptedCommand))
            {
                string[] args = needlePosition.Reply.Split(new char[] { ',' });
                if (args.Length < 1)
                {
                    return NeedleLocation.TargetType.Unknown;
                }

                switch (args[0])
                {
                    case "-1":
                        return NeedleLocation.TargetType.Home;
                    case "0":
                        switch (args[1])
                        {
                            case "0":
                                return NeedleLocation.TargetType.NeedleUp;
                            case "1":
                                return NeedleLocation.TargetType.ReferenceVial;
                            case "100":
                                return NeedleLocation.TargetType.WashPosition;
                            case "101":
                                return NeedleLocation.TargetType.Waste;
                            case "102":
                                return NeedleLocation.TargetType.BlindSeat;
                        }
                        break;
                    default:
                        return NeedleLocation.TargetType.Vessel;
                }
            }

            return NeedleLocation.TargetType.Unknown;
        }

        /// <summary>
        /// Needs at least five comma-separated fields. The target comes from fields 0 and 1 as in
        /// ReadNeedleLocationTarget, except that "-1" gives Unknown, and fields 2 to 4 are passed
        /// to the NeedleLocation constructor. Any other reply returns a location with -1 values and
        /// an Unknown target.
        /// </summary>
        public NeedleLocation ReadNeedleLocation()
        {
            NeedleLocation.TargetType target = NeedleLocation.TargetType.Unknown;
            string command = "ACT:NEEDLE:POS?";
            LCReplyData needlePosition = this.SendCommandSynchronously(command);
            if ((needlePosition != null) && (needlePosition.IsAcceptedCommand))
            {
                string[] args = needlePosition.Reply.Split(new char[] { ',' });
                if (args.Length > 4)
                {
                    switch (args[0])
                    {
                        case "-1":
                            target = NeedleLocation.TargetType.Unknown;
                            break;
                        case "0":
                            switch (args[1])
                            {
                                case "0":
                                    target = NeedleLocation.TargetType.NeedleUp;
                                    break;
                                case "1":
                                    target = NeedleLocation.TargetType.ReferenceVial;
                                    break;
                                case "100":
                                    target = NeedleLocation.TargetType.WashPosition;
                                    break;
                                case "101":
                                    target = NeedleLocation.TargetType.Waste;
                                    break;
                                case "102":
                                    target = NeedleLocation.TargetType.BlindSeat;
                                    break;
                            }
                            break;
                        default:
                            target = NeedleLocation.TargetType.Vessel;
                            break;
                    }

                    NeedleLocation location = new NeedleLocation(Convert.ToInt32(args[2]), Convert.ToInt32(args[3]), Convert.ToInt32(args[4]), target);
                    return location;
                }
            }

            return new NeedleLocation(-1, -1, -1, NeedleLocation.TargetType.Unknown);
        }

        /// <summary>
        /// Assigns state, location and existence flags on the given model, which raises its
        /// PropertyChanged for changed values; the handlers compare with the device before sending
        /// anything. Each call costs three or four queries.
        /// </summary>
        private void ReadNeedleInformation(ref HoudiniNeedlesInformation needleInformation)
        {
            needleInformation.State = ReadNeedleState();

            // check where the needle is located
            NeedleLocation location = ReadNeedleLocation();
            needleInformation.NeedleLocation.Apply(location.Target);
            needleInformation.NeedleLocation.TrayLocation.Unit = location.TrayLocation.Unit;
            needleInformation.NeedleLocation.TrayLocation.Row = location.TrayLocation.Row;
            needleInformation.NeedleLocation.TrayLocation.Column = location.TrayLocation.Column;

            // look if we have a second needle
            string command = "OPT?";
            LCReplyData replyDataAvailableOptions = this.SendCommandSynchronously(command);
            // Example: "BARCODEREADER,DUAL_NEEDLE" sets both flags true, "BARCODEREADER" sets
            // Needle2Exists true and Needle1Exists false, and a refused OPT? clears both.
            if ((replyDataAvailableOptions != null) && (replyDataAvailableOptions.IsAcceptedCommand))
            {
                needleInformation.Needle2Exists = true;
                bool foundDualNeedle = false;
                string[] options = replyDataAvailableOptions.Reply.Split(new char[] { ',' });
                foreach (string option in options)
                {
                    if (option == "DUAL_NEEDLE")
                    {
                        foundDualNeedle = true;
                        break;
                    }
                }

                needleInformation.Needle1Exists = foundDualNeedle;
            }
            else
            {
                needleInformation.Needle1Exists = false;
                needleInformation.Needle2Exists = false;
            }
        }

        /// <summary>
        /// Replies "1" to "4" map to LeftBypass, RightMainpass, Feed and Purge; any other reply, or
        /// a refusal, leaves the position as it was.
        /// </summary>
        private void ReadValveInformation(ref ValveInformation valveInformation)
        {
            string command = "ACT:VALVE?";
            LCReplyData replyData = this.SendCommandSynchronously(command);
            if ((replyData != null) && (replyData.IsAcceptedCommand))
            {
                switch (replyData.Reply)
                {
                    case "1":
                        valveInformation.ValvePosition = ValveInformation.ValvePositionType.LeftBypass;
                        break;
                    case "2":
                        valveInformation.ValvePosition = ValveInformation.ValvePositionType.RightMainpass;
                        break;
                    case "3":
                        valveInformation.ValvePosition = ValveInformation.ValvePositionType.Feed;
                        break;
                    case "4":
                        valveInformation.ValvePosition = ValveInformation.ValvePositionType.Purge;
                        break;
                }
            }
            else
            {
            }
        }

        /// <summary>
        /// Reads a full needle model into a throwaway instance, so the shared model is not touched;
        /// identifiers other than 1 and 2 give false.
        /// </summary>
        private bool ReadIsNeedleExisting(int needleIdentifier)
        {
            HoudiniNeedlesInformation needlesInformation = new HoudiniNeedlesInformation(HoudiniNeedlesInformation.NeedleState.Unknown);
            ReadNeedleInformation(ref needlesInformation);
            switch (needleIdentifier)
            {
                case 1:
                    return needlesInformation.Needle1Exists;
                case 2:
                    return needlesInformation.Needle2Exists;
            }

            return false;
        }

        /// <summary>
        /// Returns a map of type to (nameKey to display text) built from the cached OBJECTDATA
        /// "capillary" list. Items are read as a stream: an item with a NAMEKEY sub item sets the
        /// key, a TYPE item sets the type, and a USERSTRING item closes the record. The record is
        /// added only when both key and type are set, and both are then cleared.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> QueryPossibleCapillaries()
        {
            Dictionary<string, Dictionary<string, string>> capillaries = new Dictionary<string, Dictionary<string, string>>();

            // This wait and the Reset that follows it run under a lock, so only one caller can
            // pass WaitOne before the gate is reset.
            lock (queryPossibleCapillariesLock)
            {
                queryPossibleCapillariesLock.WaitOne();
                // allow only one query at a time
                queryPossibleCapillariesLock.Reset();
            }

            try
            {
                Dictionary<string, List<OdfItem>> allObjects = odfDataCache.GetODFObjectsData(DeviceDriver, this.Module);

                List<OdfItem> odfCapillaryObjects;
                if (allObjects.TryGetValue("capillary", out odfCapillaryObjects))
                {
                    string type = string.Empty;
                    string nameKey = string.Empty;
                    foreach (OdfItem odfCapillary in odfCapillaryObjects)
                    {
                        if (odfCapillary.SubItems.ContainsKey("NAMEKEY"))
                        {
                            nameKey = odfCapillary.SubItems["NAMEKEY"].Value.ToString();
                        }
                        else if (odfCapillary.Key == "TYPE")
                        {
                            type = odfCapillary.Value.ToString();
                        }
                        else if (odfCapillary.Key == "USERSTRING")
                        {
                            if (!string.IsNullOrEmpty(nameKey) && !string.IsNullOrEmpty(type))
                            {
                                if (!capillaries.ContainsKey(type))
                                {
                                    capillaries.Add(type, new Dictionary<string, string>());
                                }
                                else if (capillaries[type].ContainsKey(nameKey))
                                {
                                    // something went wrong here - the key is already taken, let's just skip this
                                    continue;
                                }

                                // On a non-English UI with a localized description, the display
                                // text is "localized (key)". Otherwise it is the USERSTRING value
                                // with the key, so value "A" and key "k" give "A (k)".
                                string descriptionLocalized = DeviceDriver.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.ODFOBJECT, nameKey, string.Empty);
                                if (!string.IsNullOrEmpty(descriptionLocalized))
                                {
                                    descriptionLocalized = string.Format("{0} ({1})", descriptionLocalized, nameKey);
                                }

                                if ((CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "en") && !string.IsNullOrEmpty(descriptionLocalized))
                                {
                                    capillaries[type].Add(nameKey, descriptionLocalized);
                                }
                                else
                                {
                                    capillaries[type].Add(nameKey, string.Format("{0} ({1})", odfCapillary.Value.ToString(), nameKey));
                                }
                            }

                            nameKey = string.Empty;
                            type = string.Empty;
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached after the catch, so the gate reopens even when the parse throws; in that
            // case the result is empty or partial.
            queryPossibleCapillariesLock.Set();

            return capillaries;
        }

        /// <summary>
        /// Same stream parse as QueryPossibleCapillaries over the "meterhead" list, with USERSTRING
        /// matched case-insensitively. There is no gate and no catch here, so a parse exception
        /// reaches the caller.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> QueryPossibleMeteringHeads()
        {
            Dictionary<string, Dictionary<string, string>> heads = new Dictionary<string, Dictionary<string, string>>();

            Dictionary<string, List<OdfItem>> allObjects = odfDataCache.GetODFObjectsData(DeviceDriver, this.Module);

            List<OdfItem> odfHeadsObjects;
            if (allObjects.TryGetValue("meterhead", out odfHeadsObjects))
            {
                string type = string.Empty;
                string nameKey = string.Empty;
                foreach (OdfItem meterHead in odfHeadsObjects)
                {
                    if (meterHead.SubItems.ContainsKey("NAMEKEY"))
                    {
                        nameKey = meterHead.SubItems["NAMEKEY"].Value.ToString();
                    }
                    else if (meterHead.Key == "TYPE")
                    {
                        type = meterHead.Value.ToString();
                    }
                    else if (meterHead.Key.ToLower() == "userstring")
                    {
                        if (!string.IsNullOrEmpty(nameKey) && !string.IsNullOrEmpty(type))
                        {
                            // Like the capillary query, a repeated nameKey is skipped, because
                            // Dictionary.Add throws on a repeated key.
                            if (!heads.ContainsKey(type))
                            {
                                heads.Add(type, new Dictionary<string, string>());
                            }
                            else if (heads[type].ContainsKey(nameKey))
                            {
                                continue;
                            }

                            string descriptionLocalized = DeviceDriver.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.ODFOBJECT, nameKey, string.Empty);
                            if (!string.IsNullOrEmpty(descriptionLocalized))
                            {
                                descriptionLocalized = string.Format("{0} ({1})", descriptionLocalized, nameKey);
                            }

                            if ((CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "en") && !string.IsNullOrEmpty(descriptionLocalized))
                            {
                                heads[type].Add(nameKey, descriptionLocalized);
                            }
                            else
                            {
                                heads[type].Add(nameKey, string.Format("{0} ({1})", meterHead.Value.ToString(), nameKey));
                            }
                        }
                        nameKey = string.Empty;
                        type = string.Empty;
                    }
                }
            }

            return heads;
        }

        /// <summary>
        /// Finds the OBJECTDATA hpsplate of type hpssbsplate whose NAMEKEY equals nameKey and
        /// builds its data from the PLATE sub item, which GetODFObjectsData nests under the plate
        /// when regrouping. Returns null when nothing matches, the match has no PLATE, or anything
        /// throws; emptyplate is never returned.
        /// </summary>
        public CustomContainerDataPlate GetPlateData(string nameKey)
        {
            try
            {
                Dictionary<string, List<OdfItem>> allObjects = odfDataCache.GetODFObjectsData(DeviceDriver, this.Module);
                if (allObjects.ContainsKey("hpsplate"))
                {
                    List<OdfItem> hpsplates = allObjects["hpsplate"];
                    foreach (OdfItem plate in hpsplates)
                    {
                        if (plate.SubItems.ContainsKey("TYPENAME"))
                        {
                            if (plate.SubItems["TYPENAME"].Value.ToString() == "hpssbsplate")
                            {
                                if (plate.SubItems.ContainsKey("NAMEKEY"))
                                {
                                    if (plate.SubItems["NAMEKEY"].Value.ToString() != "emptyplate")
                                    {
                                        if (plate.SubItems["NAMEKEY"].Value.ToString() == nameKey)
                                        {
                                            if (plate.SubItems.ContainsKey("PLATE"))
                                            {
                                                CustomContainerDataPlate cd = new CustomContainerDataPlate();
                                                cd.ApplyOdfItem(plate.SubItems["PLATE"]);
                                                return cd;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Plate types are read once and then kept for the lifetime of this instance. An empty list
        /// is not kept, so a failed query is repeated on the next call.
        /// </summary>
        private List<string> ReadListOfPlateTypes()
        {
            if (plateTypes != null)
            {
                return plateTypes;
            }

            plateTypes = new List<string>();

            try
            {
                // Uses the OBJECTS list rather than OBJECTDATA, with the same hpssbsplate and
                // emptyplate filter as GetPlateData.
                Dictionary<string, List<OdfItem>> allObjects = odfDataCache.GetODFObjects(DeviceDriver, this.Module);
                if (allObjects.ContainsKey("hpsplate"))
                {
                    List<OdfItem> hpsplates = allObjects["hpsplate"];
                    foreach (OdfItem plate in hpsplates)
                    {
                        if (plate.SubItems.ContainsKey("TYPENAME"))
                        {
                            if (plate.SubItems["TYPENAME"].Value.ToString() == "hpssbsplate")
                            {
                                if (plate.SubItems.ContainsKey("NAMEKEY"))
                                {
                                    if (plate.SubItems["NAMEKEY"].Value.ToString() != "emptyplate")
                                    {
                                        plateTypes.Add(plate.SubItems["NAMEKEY"].Value.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            List<string> result = plateTypes;
            if (result.Count == 0)
            {
                plateTypes = null;
            }

            return result;
        }

        /// <summary>
        /// Reads the device first and returns when the description already matches. Double quotes
        /// are stripped because the description is sent inside quotes, so 'A "B" C' becomes 'A B
        /// C'. An empty description clears the slot instead of setting it.
        /// </summary>
        private void SetPaletteDescription(int floor, int room, string description)
        {
            PaletteTrayInformation status = new PaletteTrayInformation();
            ReadPaletteInformation(floor, room, ref status);
            if (status.Description == description)
            {
                return;
            }

            string command = string.Empty;

            int internalFloorNumber = paletteContainer.GetInternalFloorNumber(floor);

            string quotedDescription = string.IsNullOrEmpty(description) ? description : description.Replace("\"", string.Empty);

            if (string.IsNullOrEmpty(description))
            {
                command = string.Format(CultureInfo.InvariantCulture, "HOTEL:CLEAR {0},{1}", internalFloorNumber, room);
            }
            else
            {
                command = string.Format(CultureInfo.InvariantCulture, "HOTEL:SET {0},{1},\"{2}\"", internalFloorNumber, room, quotedDescription);
            }

            LCReplyData replyData = this.SendCommandSynchronously(command);
            // A null reply or a 503 refusal falls back to the PALETTE:~DEL or PALETTE:~CREATE form
            // with the same arguments.
            if ((replyData == null) || ((!replyData.IsAcceptedCommand) && (replyData.CodeNumber == 503)))
            {
                if (string.IsNullOrEmpty(description))
                {
                    command = string.Format(CultureInfo.InvariantCulture, "PALETTE:~DEL {0},{1}", internalFloorNumber, room);
                }
                else
                {
                    command = string.Format(CultureInfo.InvariantCulture, "PALETTE:~CREATE {0},{1},\"{2}\"", internalFloorNumber, room, quotedDescription);
                }

                replyData = this.SendCommandSynchronously(command);
            }

            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                // Requires the container to hold this palette; the indexer throws otherwise.
                PaletteTrayInformation paletteInformation = paletteContainer.Palettes[floor][room];
                paletteContainer.PropertyChanged -= paletteContainer_PropertyChanged;
                // need the state here to detect a change if the description was removed because
                // the state will be sent on the description changed by the application then
                ReadPaletteInformation(floor, room, ref paletteInformation);
                paletteContainer.PropertyChanged += paletteContainer_PropertyChanged;
                RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                RaiseDeviceError(replyData);
            }
        }

        /// <summary>
        /// Returns early when the container lacks the palette or the device already reports the
        /// requested state. Moving and Unknown send nothing, Home sends PALETTE:HOME, and OnLobby
        /// sends PALETTE:TOBO for this palette. The palette shows Moving while the command runs and
        /// is read back from the device afterwards in every case, so a Moving or Unknown request
        /// ends with the device's own state.
        /// </summary>
        private void SetPaletteState(int floor, int room, PaletteTrayInformation.PaletteTrayState state)
        {
            PaletteTrayInformation paletteInformation = paletteContainer.GetPalette(floor, room);
            if (paletteInformation == null)
            {
                return;
            }

            PaletteTrayInformation.PaletteTrayState oldState = GetPaletteState(floor, room);
            if (oldState == state)
            {
                paletteInformation.State = state;
                return;
            }

            paletteContainer.PropertyChanged -= paletteContainer_PropertyChanged;
            LCReplyData replyData = null;
            int oldHomeFloor = -1;
            int oldHomeRoom = -1;
            switch (state)
            {
                case PaletteTrayInformation.PaletteTrayState.Moving:
                case PaletteTrayInformation.PaletteTrayState.Unknown:
                    // not allowed
                    break;
                case PaletteTrayInformation.PaletteTrayState.Home:

                    paletteInformation.State = PaletteTrayInformation.PaletteTrayState.Moving;
                    replyData = this.SendCommand("PALETTE:HOME", 10000, false, new string[] { "25023", "25024", "25025" });
                    break;
                case PaletteTrayInformation.PaletteTrayState.OnLobby:

                    // The palette that was out before this command is remembered so that its state
                    // can be re-read after the new command has been sent.
                    ReadTravellingPaletteHomePosition(ref oldHomeFloor, ref oldHomeRoom);

                    paletteInformation.State = PaletteTrayInformation.PaletteTrayState.Moving;
                    int internalFloorNumber = paletteContainer.GetInternalFloorNumber(floor);
                    string command = string.Format(CultureInfo.InvariantCulture, "PALETTE:TOBO {0},{1}", internalFloorNumber, room);
                    replyData = this.SendCommand(command, 10000, false, new string[] { "25023", "25024", "25025" });
                    if ((oldHomeFloor != -1) && (oldHomeRoom != -1))
                    {
                        PaletteTrayInformation fromPaletteInformation = paletteContainer.GetPalette(oldHomeFloor, oldHomeRoom);
                        if (fromPaletteInformation != null)
                        {
                            fromPaletteInformation.State = GetPaletteState(oldHomeFloor, oldHomeRoom);
                        }
                    }
                    break;
            }

            paletteInformation.State = GetPaletteState(floor, room);
            paletteContainer.PropertyChanged += paletteContainer_PropertyChanged;
            if (replyData != null)
            {
                if (replyData.IsAcceptedCommand)
                {
                    RaiseDeviceCommandSucceeded(replyData);
                }
                else
                {
                    paletteInformation.State = GetPaletteState(floor, room);

                    RaiseDeviceError(replyData);
                }
            }
        }

        /// <summary>
        /// Compares with a fresh device read and sends nothing when the two are equal; otherwise it
        /// sends NEEDLE:~CREATE or NEEDLE:~DEL. The flag is then re-read into NeedleExists at index
        /// needleIdentifier - 1, whether or not the command was accepted, so the model follows the
        /// device.
        /// </summary>
        private void SetNeedleExists(int needleIdentifier, bool value)
        {
            if (ReadIsNeedleExisting(needleIdentifier) == value)
            {
                return;
            }

            string command;
            if (value)
            {
                command = string.Format(CultureInfo.InvariantCulture, "NEEDLE:~CREATE {0}", needleIdentifier);
            }
            else
            {
                command = string.Format(CultureInfo.InvariantCulture, "NEEDLE:~DEL {0}", needleIdentifier);
            }

            LCReplyData replyData = this.SendCommandSynchronously(command);
            needlesInformation.NeedleExists[needleIdentifier - 1] = ReadIsNeedleExisting(needleIdentifier);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                RaiseDeviceError(replyData);
            }
        }

        /// <summary>
        /// The three NeedleState values map to PickNeedle 0, 1 and 2; Unknown sends nothing.
        /// </summary>
        private void SetNeedleState(HoudiniNeedlesInformation.NeedleState state)
        {
            switch (state)
            {
                case HoudiniNeedlesInformation.NeedleState.None:
                    PickNeedle(0);
                    break;
                case HoudiniNeedlesInformation.NeedleState.Needle1Fetched:
                    PickNeedle(1);
                    break;
                case HoudiniNeedlesInformation.NeedleState.Needle2Fetched:
                    PickNeedle(2);
                    break;
            }
        }

        /// <summary>
        /// Skips all moves in service mode; the field is checked first, so no query is sent when it
        /// is set. For Home, PaletteOnLobby and Vessel, both target and position string are
        /// compared with the device: an equal Home or PaletteOnLobby returns, while a Vessel
        /// request is always sent. Other targets return when the target alone matches.
        /// </summary>
        private void SetNeedleLocation(NeedleLocation needleLocation)
        {
            if (isInServiceMode || GetIsInServiceMode())
            {
                return;
            }

            NeedleLocation readNeedleLocation = ReadNeedleLocation();
            switch (needleLocation.Target)
            {
                case NeedleLocation.TargetType.Home:
                case NeedleLocation.TargetType.PaletteOnLobby:
                case NeedleLocation.TargetType.Vessel:
                    if ((needleLocation.Target == readNeedleLocation.Target) && (needleLocation.TrayLocation.ToPositionString() == readNeedleLocation.TrayLocation.ToPositionString()))
                    {
                        if ((needleLocation.Target != NeedleLocation.TargetType.Vessel) && (needleLocation.Target != NeedleLocation.TargetType.ReferenceVial))
                        {
                            return;
                        }
                    }
                    break;
                default:
                    if (needleLocation.Target == readNeedleLocation.Target)
                    {
                        return;
                    }
                    break;
            }

            string command = string.Empty;
            switch (needleLocation.Target)
            {
                case NeedleLocation.TargetType.Home:
                    command = string.Format("NEEDLE:TO:HOME");
                    break;
                case NeedleLocation.TargetType.PaletteOnLobby:
                    command = string.Format(CultureInfo.InvariantCulture, "NEEDLE:TOPO:PALETTE {0}", needleLocation.TrayLocation.ToPositionString());
                    break;
                case NeedleLocation.TargetType.BlindSeat:
                    command = "UNDEFINED";
                    break;
                case NeedleLocation.TargetType.ReferenceVial:
                    command = string.Format(CultureInfo.InvariantCulture, "NEEDLE:TOPO:REFVIAL {0}", needleLocation.TrayLocation.ToPositionString());
                    break;
                case NeedleLocation.TargetType.Vessel:
                    // Vessel uses VesselMode and Gap, with the gap written to two decimals, rather
                    // than the tray position.
                    command = string.Format(CultureInfo.InvariantCulture, "NEEDLE:INTO:VESSEL {0},{1:0.00}", needleLocation.VesselMode, needleLocation.Gap);
                    break;
                case NeedleLocation.TargetType.WashPosition:
                    command = string.Format("NEEDLE:TO:IPOS 0,0,0,0,1");
                    break;
                case NeedleLocation.TargetType.Waste:
                    command = string.Format("NEEDLE:TO:IPOS 0,0,0,0,2");
                    break;
            }

            if (!string.IsNullOrEmpty(command))
            {
                LCReplyData replyData = this.SendCommand(command, 10000, false, new string[] { "25020", "25021", "25022" });
                if (replyData.IsAcceptedCommand)
                {
                    // Success is raised only with no event data or a 25020 event; any other
                    // awaited event raises nothing.
                    if ((replyData.AdditionalLabDeviceData == null) || ((replyData.AdditionalLabDeviceData is LCEventData) && (((LCEventData)replyData.AdditionalLabDeviceData).Code == "25020")))
                    {
                        RaiseDeviceCommandSucceeded(replyData);
                    }
                }
                else
                {
                    RaiseDeviceError(replyData);
                }
            }
        }

        /// <summary>
        /// Returns true without sending anything when the device already reports the value.
        /// SampleManager and SFC samplers use MAINPASS and BYPASS, other kinds RIGHT and LEFT, and
        /// Purge and Feed use the service commands. Each command waits 3 s for its own event.
        /// Returns false on refusal or for an unhandled position.
        /// </summary>
        private bool SetValvePosition(ValveInformation.ValvePositionType value)
        {
            ValveInformation currentValvePosition = new ValveInformation();
            ReadValveInformation(ref currentValvePosition);
            if (currentValvePosition.ValvePosition == value)
            {
                return true;
            }

            string command = string.Empty;
            string[] eventCodesToAwait = new string[0];
            switch (value)
            {
                case ValveInformation.ValvePositionType.RightMainpass:
                    command = IsSampleManager || this.IsSFCSampler ? "VALVE:MAINPASS" : "VALVE:RIGHT";
                    eventCodesToAwait = new string[] { "25068" };
                    break;
                case ValveInformation.ValvePositionType.LeftBypass:
                    command = IsSampleManager || this.IsSFCSampler ? "VALVE:BYPASS" : "VALVE:LEFT";
                    eventCodesToAwait = new string[] { "25067" };
                    break;
                case ValveInformation.ValvePositionType.Purge:
                    command = "SERVICE:VALVE:HS:PURGE";
                    eventCodesToAwait = new string[] { "25064" };
                    break;
                case ValveInformation.ValvePositionType.Feed:
                    command = "SERVICE:VALVE:HS:FEED";
                    eventCodesToAwait = new string[] { "25065" };
                    break;
            }

            if (!string.IsNullOrEmpty(command))
            {
                LCReplyData replyData = this.SendCommand(command, 3000, false, eventCodesToAwait);
                if (replyData.IsAcceptedCommand)
                {
                    RaiseDeviceCommandSucceeded(replyData);
                    return true;
                }

                RaiseDeviceError(replyData);
            }

            return false;
        }

        /// <summary>
        /// Unknown maps to -1, which never equals a target of 0 to 2, so PickNeedle then always
        /// sends its command.
        /// </summary>
        private int ConvertToNeedlePosition(HoudiniNeedlesInformation.NeedleState state)
        {
            switch (state)
            {
                case HoudiniNeedlesInformation.NeedleState.None:
                    return 0;
                case HoudiniNeedlesInformation.NeedleState.Needle1Fetched:
                    return 1;
                case HoudiniNeedlesInformation.NeedleState.Needle2Fetched:
                    return 2;
            }
            return -1;
        }

        /// <summary>
        /// Returns when the device already holds the requested needle. Target 0 sends NEEDLE:HOME,
        /// and 1 and 2 take that needle; on acceptance the shared model is re-read.
        /// </summary>
        private void PickNeedle(int needleIdentifier)
        {
            int current = ConvertToNeedlePosition(ReadNeedleState());
            if (current == needleIdentifier)
            {
                return;
            }

            string command = string.Empty;
            switch (needleIdentifier)
            {
                case 0:
                    command = "NEEDLE:HOME";
                    break;
                case 1:
                    command = "NEEDLE:~TAKE 1";
                    break;
                case 2:
                    command = "NEEDLE:~TAKE 2";
                    break;
            }

            LCReplyData replyData = this.SendCommand(command, 10000, false, new string[] { "25020", "25021", "25022" });
            if (replyData.IsAcceptedCommand)
            {
                ReadNeedleInformation(ref needlesInformation);
                RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                RaiseDeviceError(replyData);
            }
        }

        /// <summary>
        /// Returns -1 on refusal or an unparsable reply.
        /// </summary>
        public double GetSampleVolume()
        {
            LCReplyData replyData = this.SendCommandSynchronously("SAMPLE:VOL?");
            double sampleVolumeValue = -1;
            if (replyData.IsAcceptedCommand && double.TryParse(replyData.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out sampleVolumeValue))
            {
                return sampleVolumeValue;
            }

            return -1;
        }

        /// <summary>
        /// Only a SampleManager module running in SampleManager mode asks the device; all others
        /// return 32767.
        /// </summary>
        public double GetDrawVolumeMaxValue()
        {
            if ((this.IsSampleManager) && (this.iclHoudini.SamplerMode == SamplerMode.SampleManager))
            {
                return this.GetSampleVolume();
            }
            else
            {
                return 32767;
            }
        }

        /// <summary>
        /// Returns an empty string for modules that are not a SampleManager.
        /// </summary>
        public string GetSampleManagerExternalValve()
        {
            if (!this.IsSampleManager)
            {
                return string.Empty;
            }

            return this.iclHoudini.GetExternalValveIdentifier();
        }

        /// <summary>
        /// A transitional current mode only allows waiting for its own end state: GotoStandby only
        /// for InStandby, GotoOperation only for InOperation. Other combinations return false at
        /// once; otherwise the method polls every 5 s. The token is checked between polls and is
        /// not passed to Task.Delay, so cancellation yields false after at most one more delay. A
        /// token already cancelled before Task.Run starts makes the await throw
        /// OperationCanceledException.
        /// </summary>
        public async Task<bool> DoWaitForBCRPowerModeAsync(BCRPowerModeType requestedMode, CancellationToken token = default)
        {
            BCRPowerModeType currentMode = GetBCRPowerMode();
            if (currentMode == requestedMode)
            {
                return true;
            }

            switch (currentMode)
            {
                case BCRPowerModeType.GotoStandby:
                    if (requestedMode != BCRPowerModeType.InStandby)
                    {
                        return false;
                    }
                    break;
                case BCRPowerModeType.GotoOperation:
                    if (requestedMode != BCRPowerModeType.InOperation)
                    {
                        return false;
                    }
                    break;
            }

            return await Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    await Task.Delay(5000);
                    currentMode = GetBCRPowerMode();
                    if (currentMode == requestedMode)
                    {
                        return true;
                    }
                }

                return false;
            }, token);
        }

        /// <summary>
        /// A 503 refusal also counts as success, in line with the NotApplicable mode in
        /// GetBCRPowerMode.
        /// </summary>
        public bool DoResetBCRPowerModeTimer()
        {
            LCReplyData replyData = this.SendCommandSynchronously("~BCR:POWER:RESTART");
            return (replyData.IsAcceptedCommand || replyData.CodeNumber == 503);
        }

        /// <summary>
        /// Uses the drawer's FloorForFWCommands and waits up to 15 s for 25252; the reply is
        /// returned whether or not it was accepted.
        /// </summary>
        public LCReplyData OpenDrawer(DrawerInfo drawer)
        {
            int floor = drawer.FloorForFWCommands;
            LCReplyData replyData = this.SendCommand($"DRAWER:SLIDE:OPEN {floor}", 15000, false, new string[] { "25252" });
            if (!replyData.IsAcceptedCommand)
            {
                RaiseDeviceError(replyData);
            }

            return replyData;
        }

        public LCReplyData CloseDrawer()
        {
            LCReplyData replyData = this.SendCommand("DRAWER:SLIDE:CLOSE", 15000, false, new string[] { "25250" });
            if (!replyData.IsAcceptedCommand)
            {
                RaiseDeviceError(replyData);
            }

            return replyData;
        }

        /// <summary>
        /// Reads bit 18 (262,144) of the not-ready mask.
        /// </summary>
        private bool GetIsDoorOpened()
        {
            return NotReadyContains(Convert.ToInt32(Math.Pow(2, 18)));
        }

        /// <summary>
        /// Sends ~RDY? on every call; true only when the accepted reply text contains
        /// "BCRCleaning".
        /// </summary>
        private bool GetIsInBCRCleaningMode()
        {
            string command = "~RDY?";
            LCReplyData replyData = this.SendCommandSynchronously(command);
            return (replyData != null) && replyData.IsAcceptedCommand && (replyData.Reply != null) && replyData.Reply.Contains("BCRCleaning");
        }

        /// <summary>
        /// True only for a state-machine entry of type "ES" with code 31014 or 31105; false when
        /// there is no driver or module.
        /// </summary>
        private bool GetIsBCRScanActive()
        {
            if (this.DeviceDriver == null || this.Module == null)
            {
                return false;
            }

            const string resultStateMachine = "BCRJobPendingPhysScan";
            LCEventData eventData = this.DeviceDriver.LookupStateMachine(this.Module, resultStateMachine);
            return ((eventData != null) && (eventData.EventType == "ES") && ((eventData.CodeNumber == 31014) || (eventData.CodeNumber == 31105)));
        }

        /// <summary>
        /// Casts the looked-up code straight into the enum, so a code outside 25250 to 25252 gives
        /// an unnamed value rather than Unknown. Unknown comes only from a missing module or entry.
        /// </summary>
        private DrawerSlideStateType GetIsDrawerSlideState()
        {
            const string resultStateMachine = "HpsDrawerSlideProcedure";
            LCEventData eventData = this.Module == null ? null : this.DeviceDriver.LookupStateMachine(this.Module, resultStateMachine);
            return eventData == null ? DrawerSlideStateType.Unknown : (DrawerSlideStateType)(eventData.CodeNumber);
        }

        /// <summary>
        /// Reads bit 12 (4096) of the not-ready mask.
        /// </summary>
        private bool HasDrawerSlideActiveNotReadyState()
        {
            return NotReadyContains(Convert.ToInt32(Math.Pow(2, 12)));
        }

        /// <summary>
        /// codeAsInt starts as the reply code, so a 503 refusal becomes NotApplicable (503). An
        /// accepted reply must parse to a defined member: "31042" gives InStandby, while "12" gives
        /// Unknown.
        /// </summary>
        private BCRPowerModeType GetBCRPowerMode()
        {
            LCReplyData replyData = this.SendCommandSynchronously("ACT:BCR:POWER?");
            int codeAsInt = replyData.CodeNumber;
            if ((codeAsInt == 503) || (replyData.IsAcceptedCommand && int.TryParse(replyData.Reply, out codeAsInt) && Enum.IsDefined(typeof(BCRPowerModeType), codeAsInt)))
            {
                return (BCRPowerModeType)codeAsInt;
            }

            return BCRPowerModeType.Unknown;
        }

        /// <summary>
        /// All four Raise methods check for a payload, subscribers and a context, then post the
        /// invocation, so handlers run asynchronously on the context's thread. Without a context
        /// nothing is raised.
        /// </summary>
        private void RaiseDeviceError(LCEventData eventData)
        {
            if (eventData != null && DeviceError != null)
            {
                if (synchronizationContext != null)
                {
                    this.synchronizationContext.Post((a) => { DeviceError?.Invoke(this, new DeviceEventEventArgs(eventData)); }, null);
                }
            }
        }

        private void RaiseDeviceError(LCReplyData replyData)
        {
            if (replyData != null && DeviceError != null)
            {
                if (synchronizationContext != null)
                {
                    synchronizationContext.Post((a) => { DeviceError?.Invoke(this, new DeviceEventEventArgs(replyData)); }, null);
                }
            }
        }

        private void RaiseDeviceCommandSucceeded(LCEventData eventData)
        {
            if (eventData != null && DeviceCommandSucceeded != null)
            {
                if (synchronizationContext != null)
                {
                    synchronizationContext.Post((a) => { DeviceCommandSucceeded?.Invoke(this, new DeviceEventEventArgs(eventData)); }, null);
                }
            }
        }

        private void RaiseDeviceCommandSucceeded(LCReplyData replyData)
        {
            if (replyData != null && DeviceCommandSucceeded != null)
            {
                if (synchronizationContext != null)
                {
                    synchronizationContext.Post((a) => { DeviceCommandSucceeded?.Invoke(this, new DeviceEventEventArgs(replyData)); }, null);
                }
            }
        }

        /// <summary>
        /// Clearing keepBCRPowerOn stops the keep-alive loop after its current delay, and the
        /// driver subscription is removed so events no longer reach this instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            keepBCRPowerOn = false;

            if (this.DeviceDriver != null)
            {
                this.DeviceDriver.DataReceived -= DeviceDriver_DataReceived;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Holds the parsed ODF lists in static dictionaries shared by all instances. OBJECTS and
        /// OBJECTDATA have separate caches and locks. Each lookup holds its lock while sending, so
        /// concurrent first requests for one key send the command once.
        /// </summary>
        internal sealed class HoudiniODFData
        {
            private static Dictionary<string, Dictionary<string, List<OdfItem>>> odfObjectsCache = new Dictionary<string, Dictionary<string, List<OdfItem>>>();

            private static Dictionary<string, Dictionary<string, List<OdfItem>>> odfObjectsDataCache = new Dictionary<string, Dictionary<string, List<OdfItem>>>();

            private static object objectsCacheLock = new object();

            private static object objectDataCacheLock = new object();

            /// <summary>
            /// A null or refused reply is not cached, so the next call sends again; a missing
            /// driver or module returns an empty dictionary without caching.
            /// </summary>
            public Dictionary<string, List<OdfItem>> GetODFObjects(IxteVexDevDrv deviceDriver, LC1100Module module)
            {
                if (deviceDriver == null || module == null)
                {
                    return new Dictionary<string, List<OdfItem>>();
                }

                string key = CompileKey(module);
                lock (objectsCacheLock)
                {
                    if (odfObjectsCache.ContainsKey(key))
                    {
                        return odfObjectsCache[key];
                    }

                    LCReplyData replyData = deviceDriver.Send(module, "LIST \"~ODF:OBJECTS\"");
                    if (replyData != null && replyData.IsAcceptedCommand)
                    {
                        Dictionary<string, List<OdfItem>> allObjects = OdfItem.ParseODFCommandReply(replyData);
                        odfObjectsCache.Add(key, allObjects);
                        return allObjects;
                    }

                    return new Dictionary<string, List<OdfItem>>();
                }
            }

            public Dictionary<string, List<OdfItem>> GetODFObjectsData(IxteVexDevDrv deviceDriver, LC1100Module module)
            {
                if (deviceDriver == null || module == null)
                {
                    return new Dictionary<string, List<OdfItem>>();
                }

                string key = CompileKey(module);
                lock (objectDataCacheLock)
                {
                    if (odfObjectsDataCache.ContainsKey(key))
                    {
                        return odfObjectsDataCache[key];
                    }

                    LCReplyData replyData = deviceDriver.Send(module, "LIST \"~ODF:OBJECTDATA\"");
                    if (replyData != null && replyData.IsAcceptedCommand)
                    {
                        // Regroups parsed item groups before caching. In a group of two whose
                        // second key starts with PLATE, that item is nested under the first. In a
                        // group of three led by the emptyplate NAMEKEY, the third is nested under
                        // the second and the second under the first, leaving one item.
                        // SubItems.Add throws if the key is already present.
                        Dictionary<string, List<OdfItem>> allObjects = OdfItem.ParseODFCommandReply(replyData, delegate (List<OdfItem> items)
                        {
                            if (items.Count > 0)
                            {
                                if (items.Count == 2 && items[1].Key.StartsWith("PLATE"))
                                {
                                    OdfItem objectToMove3 = items[1];
                                    items.RemoveAt(1);
                                    items[0].SubItems.Add(objectToMove3.Key, objectToMove3);
                                }
                                else if (items.Count == 3 && items[0].SubItems.ContainsKey("NAMEKEY") && items[0].SubItems["NAMEKEY"].Value.ToString() == "emptyplate")
                                {
                                    OdfItem objectToMove2 = items[2];
                                    items.RemoveAt(2);
                                    items[1].SubItems.Add(objectToMove2.Key, objectToMove2);
                                    objectToMove2 = items[1];
                                    items.RemoveAt(1);
                                    items[0].SubItems.Add(objectToMove2.Key, objectToMove2);
                                }
                            }
                        });
                        if (odfObjectsDataCache.ContainsKey(key))
                        {
                            odfObjectsDataCache.Remove(key);
                        }

                        odfObjectsDataCache.Add(key, allObjects);
                        return allObjects;
                    }

                    return new Dictionary<string, List<OdfItem>>();
                }
            }

            /// <summary>
            /// Concatenates the unique identifier, firmware revision and build with no separator,
            /// so a firmware change produces a new cache entry.
            /// </summary>
            private string CompileKey(LC1100Module module)
            {
                return (module == null) ? string.Empty : (module.ModuleUniqueIdentifier + module.ModuleFWRevision + module.ModuleFWRevisionBuild);
            }
        }
    }
}
