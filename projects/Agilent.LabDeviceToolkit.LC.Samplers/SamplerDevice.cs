using System;
using System.Globalization;
using Agilent.LabDeviceToolkit.IO;
using System.Collections.Generic;
using System.Threading;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using SamplerNeedleState = Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.ICL_Sampler.SamplerNeedleState;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// This class represents all Agilent 1100/1200 HPLC G1329 Autosamplers.
    /// The list below shows which models are supported:
    /// G1329A - Wellplate sampler
    /// (e.g. "WellPlate G1329A SN00024")
    /// HP1100/1200 G1329A - Wellplate sampler
    /// (e.g. "HP1100 WellPlate G1329A SN00024")
    /// Agilent 1200 G1329B - Wellplate sampler
    /// (e.g. "Agilent 1200 WellPlate G1329B SN00024")
    /// G7129A - High performance sampler
    /// (e.g. "High Performance Autosampler G7129A SN00024")
    /// G7167A - Multiple Wellplate Sampler
    /// (e.g. "Multiple Wellplate Sampler G7167A SN00024")
    /// 
    /// </summary>
    public class SamplerDevice : LCDeviceBase
    {
        /// <summary>
        /// The indoor light of the sampler
        /// </summary>
        private IndoorLight mIndoorLight = null;
        /// <summary>
        /// Object to query and execute door commands of sampler door
        /// </summary>
        private SamplerDoor mDoor = null;
        /// <summary>
        /// Maintenance object of a Wellplate Sampler
        /// </summary>
        private Maintenance mMaintenance;

        #region Events triggered by RESET command

        /// <summary>
        /// This event is triggered when a close door is required for a reset, reset has a timeout (e.g. of 10 seconds) if door is not closed!
        /// This event is asynchronously triggered before executing a reset command.
        /// The event argument "UserInteractionEventArgs" contains a boolean value abort. If application set take the result into account abort the reset. 
        /// If abort is set to true, application must return null as result of the reset command.
        /// </summary>
        public event EventHandler<UserInteractionEventArgs> OnCloseDoorRequired;
        /// <summary>
        /// This event is asynchronously triggered before executing a reset command.
        /// </summary>
        public event EventHandler OnResetStarted;
        /// <summary>
        /// This event is asynchronously triggered after executing a reset command if the reset commands is finished successfully.
        /// </summary>
        public event EventHandler OnResetFinished;
        /// <summary>
        /// This event is asynchronously triggered after executing a reset command if the reset commands fails.
        /// </summary>
        public event EventHandler OnResetFailed;

        #endregion

        #region public Properties

        /// <summary>
        /// Object of the indoor light which can be switched on and off by the Wellplate sampler commands
        /// </summary>
        public IndoorLight IndoorLight { get { return mIndoorLight; } }
        /// <summary>
        /// Object of the door which can be open and closed by the Wellplate sampler commands.
        /// For manual injectors, DoorState.DeviceHasNoDoor will be returned.
        /// </summary>
        public SamplerDoor Door { get { return mDoor; } }
        /// <summary>
        /// Object holds the Wellplate sampler commands who have maintenance character
        /// </summary>
        public Maintenance Maintenance { get { return mMaintenance; } }
        /// <summary>
        /// The needle state of the Wellplate Sampler.
        /// </summary>
        public SamplerNeedleState NeedleState { get { return GetNeedleState(); } }
        /// <summary>
        /// Returns an object containing the tray information of the queried sampler. For Manual Injectors 
        /// an TrayInformation object is returned with TrayType.NotSupported.
        /// </summary>
        public TrayInformation TrayInformation { get { return GetTrayInformation(); } }
        /// <summary>
        /// Retruns a dictionary of tray unit definitions hold by tray format list of a Wellplate Sampler.
        /// If device does not support format lists, the empty dictionary is returned.
        /// </summary>
        public Dictionary<String, TrayUnitDefinition> TrayUnitDefinitions { get { return GetTrayUnitDefinitions(); } }

        /// <summary>
        /// Working loop of dual Autosamplers
        /// </summary>
        public int WorkingLoop { get { return GetWorkingLoop(); } set { SetWorkingLoop(value); } }
        #endregion

        /// <summary>
        /// Determines if the Autosampler is a G1328B (Manual Injector)
        /// </summary>
        public bool IsManualInjector { get { return Module.ModuleType.Contains("G1328") || Module.ModuleType.Contains("K1328"); } }

        /// <summary>
        /// Determines if the Autosampler has two working loops
        /// </summary>
        public bool IsDualLoop { get { return Module.ModuleType.Contains("G2258") || Module.ModuleType.Contains("K2258"); } }

        /// <summary>
        /// Determines if the Autosampler is a Multiple Wellplate Sampler
        /// </summary>
        public bool IsMultiSampler { get { return (Module.ModuleType.Contains("G7167") || Module.ModuleType.Contains("K7167") || Module.ModuleType.Contains("G4767") || Module.ModuleType.Contains("K4767") || Module.ModuleType.Contains("G5668") || Module.ModuleType.Contains("K5668") || Module.ModuleType.Contains("G7137")) || Module.ModuleType.Contains("G3167"); } }

        /// <summary>
        /// Determines if the Autosampler is a Open Bed Sampler
        /// </summary>
        public bool IsOpenBedSampler { get { return Module.ModuleType.Contains("G7169") || Module.ModuleType.Contains("K7169"); } }

        /// <summary>
        /// Determines if the Autosampler is a Vial Sampler (old: High performance sampler)
        /// </summary>
        public bool IsVialSampler { get { return Module.ModuleType.Contains("G7129") || Module.ModuleType.Contains("G7157") || Module.ModuleType.Contains("K7129") || Module.ModuleType.Contains("K7157"); } }

        /// <summary>
        /// Returns an object containing the current tray and unit of a Wellplate Sampler
        /// </summary>
        public ArmPosition ArmPosition { get { return GetArmPosition();  } }

        /// <summary>
        /// Contructs a Wellplate Sampler object. Extern or self created IxteVexDevDrv object can be used.
        /// </summary>
        public SamplerDevice(IxteVexDevDrv deviceDriver, LC1100Module module) : base(deviceDriver, module)
        {
            // Both constructors must call Initialize, or the IndoorLight, Door and Maintenance
            // properties return null.
            Initialize();
        }

        /// <summary>
        /// Contructs a Wellplate Sampler object, using the given InstrumentControl object.
        /// </summary>
        public SamplerDevice(LCBase.InstrumentControl instrument, LC1100Module module)
            : base(instrument, module)
        {
            Initialize();
        }


        #region Private methods

        /// <summary>
        /// Initilalizes the object.
        /// </summary>
        protected void Initialize()
        {
            // The sub-objects are created after the base constructor has set Module and
            // DeviceDriver, and they reach both through this instance.
            mIndoorLight = new IndoorLight(this);
            mDoor = new SamplerDoor(this);
            mMaintenance = new Maintenance(this);
        }

        #endregion

        /// <summary>
        /// Returns the logical state of the needle of a Wellplatesampler.
        /// 
        /// ATTENTION:
        /// Use of this command may still give incorrect results because the state machines are not updated correctly in the corresponding module.
        /// </summary>
        public SamplerNeedleState GetNeedleState()
        {
            // A missing driver or module, or a manual injector, gives UNDETERMINED instead of
            // throwing.
            if (DeviceDriver == null || Module == null || IsManualInjector)
            {
                return SamplerNeedleState.UNDETERMINED;
            }

            LCEventData eventData = DeviceDriver.LookupStateMachine(Module, "NeedleCondition");
            // Only codes that are defined in SamplerNeedleState are cast; any unknown event code
            // gives UNDETERMINED.
            if (eventData != null && Enum.IsDefined(typeof(SamplerNeedleState), eventData.CodeNumber))
            {
                return (SamplerNeedleState)eventData.CodeNumber;
            }
            return SamplerNeedleState.UNDETERMINED;
        }

        #region TRAY_TYPE? command / property

        /// <summary>
        /// Retrieves the tray information of the queried module. For Manual Injectors an 
        /// TrayInformation object is returned with TrayType.NotSupported.
        /// </summary>
        public TrayInformation GetTrayInformation()
        {
            // A null module or a manual injector gets a default TrayInformation without any
            // command being sent.
            if (Module == null || IsManualInjector)
            {
                return new TrayInformation();
            }

            string[] options = Module.ModuleOptionsList;
            if (null != options)
            {
                foreach (string option in options)
                {
                    // The option "AI", matched ignoring case and surrounding spaces,
                    // short-circuits to the automation interface with no tray. TRAY:TYPE? is not
                    // sent.
                    if (option.Trim().Equals("AI", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return new TrayInformation(TrayType.AUTOMATIONINTERFACE, TrayType.NoTray);
                    }
                }
            }

            LCReplyData answer = SendCommandSynchronously("TRAY:TYPE?");

            if (answer != null && answer.IsAcceptedCommand)
            {
                try
                {
                    // The tray and unit come from the first two numeric reply parameters. Any
                    // exception from here on is swallowed and the method falls back to
                    // Unsupported.
                    int tray = Convert.ToInt32(answer.GetDoubleParam(0));
                    int unit = Convert.ToInt32(answer.GetDoubleParam(1));

                    TrayType eXtTray = TrayType.NoTray;
                    if (IsVialSampler)
                    {
                        // Only vial samplers are asked about an external tray, and only a reply of
                        // exactly "1" selects MosquitoExternalTray.
                        answer = SendCommandSynchronously("EXTTRAY?");
                        if (answer != null && answer.IsAcceptedCommand && answer.Reply == "1")
                        {
                            eXtTray = TrayType.MosquitoExternalTray;
                        }
                    }

                    TrayInformation trayInformation;
                    // The three-argument constructor is used only when an external tray was
                    // detected.
                    if (eXtTray != TrayType.NoTray)
                    {
                        trayInformation = new TrayInformation(tray, unit, (int)eXtTray);
                    }
                    else
                    {
                        trayInformation = new TrayInformation(tray, unit);
                    }
                    
                    if (Module != null)
                    {
                        // Every module that is not a 1200 module is flagged as Leonardo.
                        trayInformation.IsLeonardo = !Module.Is1200Module;
                    }

                    return trayInformation;
                }
                catch
                { }
            }

            // This is reached when the reply is null or rejected, or when parsing threw.
            return new TrayInformation(TrayType.Unsupported, TrayType.Unsupported);
        }

        /// <summary>
        /// Builds a map from unit Id to definition out of the DFUX format list. On a null module, a
        /// manual injector, a rejected command or an empty list, the map is returned empty.
        /// </summary>
        public Dictionary<String, TrayUnitDefinition> GetTrayUnitDefinitions()
        {
            Dictionary<String, TrayUnitDefinition> trayUnitDefinitions = new Dictionary<string, TrayUnitDefinition>();

            if (Module == null || IsManualInjector)
            {
                return trayUnitDefinitions;
            }

            LCReplyData answer = SendCommandSynchronously("LIST \"DFUX\"");

            if (answer == null || !answer.IsAcceptedCommand)
            {
                return trayUnitDefinitions;
            }

            LCListData listData = answer.AdditionalLabDeviceData as LCListData;

            if (listData == null || listData.Data == null || listData.Data.Count == 0)
            {
                return trayUnitDefinitions;
            }

            // Only the first record of the list is read; each of its values is one DFUX item.
            LCListDataRecord dictionaryRecord = listData.Data[0];

            if (dictionaryRecord == null)
            {
                return trayUnitDefinitions;
            }

            foreach (String definitionItemSring in dictionaryRecord.Values)
            {
                TrayUnitDefinition definitionItem = new TrayUnitDefinition(definitionItemSring);
                // A later item with the same Id replaces the earlier one. Items that failed to
                // parse all share the empty Id.
                trayUnitDefinitions[definitionItem.Id] = definitionItem;
            }

            return trayUnitDefinitions;
        }

        /// <summary>
        /// Convenience overload that fetches the definitions list itself when one is needed.
        /// </summary>
        public TrayUnitDefinition GetTrayUnitDefinition(Int32 tray, Int32 unit)
        {
            return GetTrayUnitDefinition(tray, unit, null);
        }

        /// <summary>
        /// Looks up the unit type with SETU? and maps it to a definition by name. It returns null
        /// for a null module, a manual injector, a null reply or a rejected reply other than 3803.
        /// </summary>
        public TrayUnitDefinition GetTrayUnitDefinition(Int32 tray, Int32 unit, Dictionary<String, TrayUnitDefinition> trayUnitDefinitions)
        {
            if (Module == null || IsManualInjector)
            {
                return null;
            }

            // Invariant formatting produces, for example, "SETU? 2,1" for tray 2 and unit 1.
            LCReplyData answer = SendCommandSynchronously(string.Format(CultureInfo.InvariantCulture, "SETU? {0},{1}", tray, unit));
            
            if (answer == null)
            {
                return null;
            }

            if (!answer.IsAcceptedCommand)
            {
                // On 3803 an empty definition is returned, so callers can tell "not supported"
                // apart from a failure, which returns null.
                if (answer.CodeNumber == 3803)
                {
                    // A command timed out (no response from instrument)
                    // Most likely the queried module doesn't support the command (not on all sampler types), actually that's the most frequent case
                    return new TrayUnitDefinition("");
                }
                return null;
            }

            if (trayUnitDefinitions == null)
            {
                // The list is fetched only after SETU? has succeeded, and callers that query many
                // units can pass it in to avoid re-sending LIST each time.
                trayUnitDefinitions = GetTrayUnitDefinitions();
            }

            String[] values = answer.Reply.Split(",".ToCharArray());

            // The reply must have exactly 7 fields; the third one holds the quoted unit name used
            // as the dictionary key.
            if (values.Length == 7)
            {
                String stringId = values[2].Trim(new char[] { '"' });
                if (trayUnitDefinitions.ContainsKey(stringId))
                {
                    return trayUnitDefinitions[stringId];
                }
            }

            // An unexpected reply shape or an unknown name gives an empty definition rather than
            // null.
            return new TrayUnitDefinition("");
        }

        /// <summary>
        /// Retrieves the arm position which holds information about the tray, unit, row and column currently queried
        /// </summary>
        public ArmPosition GetArmPosition()
        {
            if (Module != null)
            {
                // A failed or rejected query, like a null module, gives an ArmPosition whose
                // values are all -1.
                LCReplyData answer = SendCommandSynchronously("ACT:APOS?");
                if (answer != null && answer.IsAcceptedCommand)
                {
                    return new ArmPosition(answer.Reply);
                }
            }

            return new ArmPosition("");
        }

        #endregion

        #region WLOP command

        /// <summary>
        /// Returns the first field of the ACT:WLOP? reply, or -1 when there is no module or the
        /// reply is null or rejected. A non-numeric field throws.
        /// </summary>
        public int GetWorkingLoop()
        {
            if (Module != null)
            {
                LCReplyData reply = SendCommandSynchronously("ACT:WLOP?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    string[] values = reply.Reply.Split(",".ToCharArray());

                    if (values.Length > 0)
                    {
                        // Parsed with the current culture, unlike the other conversions in this
                        // class.
                        return Convert.ToInt32(values[0]);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Sets the working loop
        /// </summary>
        /// <returns>The reply from the instrument.</returns>
        public LCReplyData SetWorkingLoop(int value)
        {
            // Without a module an empty reply object is returned and nothing is sent.
            if (Module != null)
            {
                String cmdString = string.Format("WLOP {0}", value);
                return SendCommandSynchronously(cmdString);
            }
            else
            {
                return new LCReplyData();
            }
        }

        #endregion

        #region RESET command

        /// <summary>
        /// Executes the RESET command, resets the Wellplate Sampler.  
        /// The sampler door needs to be closed, use the OnCloseDoorRequired event.
        /// </summary>
        /// <returns>The reply from the instrument</returns>
        public LCReplyData DoReset()
        {
            LCReplyData ret = null;
            // Manual injectors are not reset; they get a reply of type Log.
            if (IsManualInjector)
            {
                ret = new LCReplyData();
                ret.Type = LCReplyData.ReplyType.ReplyAccepted;
                return ret;
            }

            // The door state is polled again on each pass. Each pass waits 500 ms inside
            // RaiseCloseDoorRequired, so with no subscriber this keeps waiting until the door
            // reads Closed.
            while (Door.State != SamplerDoor.DoorState.Closed)
            {
                if (!RaiseCloseDoorRequired())
                {
                    // A handler that sets Abort ends the reset with null before any reset event is
                    // raised or any command is sent.
                    return null;
                }
            }

            // The reset events are raised synchronously on the calling thread.
            if (OnResetStarted != null)
            {
                OnResetStarted(this, new EventArgs());
            }

            // The reset waits up to 5 minutes, which is 300000 ms, and also completes on event
            // 129.
            ret = SendCommand("RSET", 5 * 60 * 1000, true, new string[] { "129" }, true);

            // A null reply counts as a failure and raises OnResetFailed.
            if (ret != null && ret.IsAcceptedCommand)
            {
                if (OnResetFinished != null)
                {
                    OnResetFinished(this, new EventArgs());
                }
            }
            else
            {
                if (OnResetFailed != null)
                {
                    OnResetFailed(this, new EventArgs());
                }
            }

            return ret;
        }

        /// <summary>
        /// Raise the event to notify the user and wait half a second to give him a chance to close the door before Raiseing reset command again.
        /// </summary>
        /// <returns>false if door closed required event is caught and the abort property is set to true</returns>
        protected bool RaiseCloseDoorRequired()
        {
            // wait 500ms nothing else
            Thread.Sleep(500);

            if (OnCloseDoorRequired != null)
            {
                UserInteractionEventArgs eventargs = new UserInteractionEventArgs();
                OnCloseDoorRequired(this, eventargs);
                // A fresh argument object is created for every raise, so Abort never carries over
                // from an earlier pass.
                return !eventargs.Abort;
            }
            // With no subscriber there is nobody to abort, so the caller keeps waiting.
            return true;
        }

        #endregion

        /// <summary>
        /// Passed to OnCloseDoorRequired; setting Abort to true cancels the pending reset.
        /// </summary>
        public class UserInteractionEventArgs : EventArgs
        {
            private bool _abort = false;
            public bool Abort { get { return _abort; } set { _abort = value; } }
        }

    }
}
