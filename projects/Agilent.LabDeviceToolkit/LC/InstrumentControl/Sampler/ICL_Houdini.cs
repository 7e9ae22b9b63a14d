/*
 * Controls one sampler module whose type matches the mapping attribute. The constructor attaches
 * needle, robot, cooler and injection-valve helpers, which all send their commands through this
 * object. It also subscribes to driver data, so drawer-slide, drawer-configuration and
 * drawer-state events raise property changes and clear the cached drawer lists; the lists are
 * rebuilt on the next read. The valve helpers first stop the mainpass test mode, then query the
 * valve position and switch only when needed. The needle-switch overrides keep one order: stop
 * test mode, cancel purge, wait for a defined state, move the needle, set the valve, then cancel
 * purge again.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;
using IxteVex.InstrumentControl.Sampler.Houdini;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.Houdini;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.instance.ProjectSpecific.Houdini;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    [ReflectionModule2ClassMapping(@"([GK])(7167|5668|4767|3167|7137)")]
    public class ICL_Houdini : ICL_Sampler, ICL_ICooledSampler, IHasInjectionValve
    {
        /// <summary>
        /// Created on the first GetExternalValveIdentifier call and refreshed on each later call.
        /// </summary>
        private LCRemoteService remoteServiceController;

        internal ICL_Houdini(IIxteVexDevDrv deviceDriver, LC1100Module module)
          : base(deviceDriver, module)
        {
            // Each helper keeps this object as its command channel.
            Robot = new HoudiniRobot(this);
            Needles = new HoudiniNeedles(this);
            Cooler = new ICL_SamplerCooler(this);
            InjectionValve = new InjectionValveHoudini(this);

            // Without a driver no data events arrive, so the cached drawer lists are never
            // cleared.
            if (DeviceDriver != null)
                DeviceDriver.DataReceived += DeviceDriver_DataReceived;
        }

        public HoudiniRobot Robot { get; private set; }

        public HoudiniNeedles Needles { get; private set; }

        public ICL_SamplerCooler Cooler { get; private set; }

        public IInjectionValve InjectionValve { get; private set; }

        /// <summary>
        /// Options are checked in a fixed priority. A module that lists both DUAL_NEEDLE and
        /// MULTI_WASH reports DualNeedle, and one with none of the three reports Standard.
        /// </summary>
        public HoudiniOption OptionType
        {
            get
            {
                if (LcModule.ModuleOptions.Contains("DUAL_NEEDLE"))
                {
                    return HoudiniOption.DualNeedle;
                }
                if (LcModule.ModuleOptions.Contains("MULTI_WASH"))
                {
                    return HoudiniOption.Multiwash;
                }
                if (LcModule.ModuleOptions.Contains("SFC")) return HoudiniOption.SFC;
                return HoudiniOption.Standard;
            }
        }

        public HoudiniValvePosition ValvePosition
        {
            get
            {
                return (HoudiniValvePosition)SendCommand<int>("ACT:VALVE?");
            }
        }

        public BarCodeReaderRevision BarCodeReaderRevision => new BarCodeReaderRevision(SendCommand("BCR:REV?"));

        public override int MaxPressure
        {
            get
            {
                // A positive accepted reply wins. Otherwise, types matching [GK]5667 get 600, the
                // 1290 family gets 1300, and everything else gets 600. For example, a reply of 0
                // on a 1290-family module yields 1300.
                LCReplyData lcreplyData = SendCommand("PRESS:MAX?");
                if (lcreplyData.IsAcceptedCommand)
                {
                    int maxPressure = (int)lcreplyData.GetDoubleParam(0);
                    if (maxPressure > 0)
                        return maxPressure;
                }
                if (MatchesType("[GK]5667"))
                    return 600;
                if (LcModule.ModuleFamily == "1290")
                    return 1300;
                return 600;
            }
        }

        public bool IsPurgeActive
        {
            get
            {
                var state = LookupStateMachine("PurgeProc");

                // A missing PurgeProc state machine means not purging. Only code 25133, the same
                // event Purge waits for, counts as active.
                return (state == null) ? false : (state.CodeNumber == 25133);
            }
        }

        public SamplerMode SamplerMode => (SamplerMode)SendCommand<int>("SAMPLER:MODE?");

        private System.Collections.Generic.IEnumerable<DrawerInfo> _drawerConfiguration = null;
        /// <summary>
        /// Fetched once and cached until event 25460 clears it. Each read returns a new array, so
        /// callers never hold the cached sequence itself.
        /// </summary>
        public System.Collections.Generic.IEnumerable<DrawerInfo> DrawerConfiguration
        {
            get
            {
                if (_drawerConfiguration==null)
                {
                    _drawerConfiguration = GetDrawerConfiguration();
                }
                return _drawerConfiguration.ToArray();
            }
        }
        private System.Collections.Generic.IEnumerable<DrawerState> _drawerStates = null;
        /// <summary>
        /// Cached until event 25675 clears it. Building the list reads DrawerConfiguration, so a
        /// state refresh can also trigger a configuration query.
        /// </summary>
        public System.Collections.Generic.IEnumerable<DrawerState> DrawerStates
        {
            get
            {
                if (_drawerStates == null)
                {
                    _drawerStates = GetDrawerStates();
                }
                    return _drawerStates.ToArray();
            }
        }

        private void DeviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
       {
            // Data that is not an event is ignored.
            var eventData = e.Data as LCEventData;
            if (eventData == null)
            {
                return;
            }
            switch (eventData.CodeNumber)
            {
                // No cache is kept for these events, so they only raise a change notification.
                case 25250:
                case 25251:
                case 25252:
                {
                    RaisePropertyChangedEvent("DrawerSlideState");
                    break;
                }
                case 25460:
                {
                    // The cache is cleared before the notification, so a handler that reads the
                    // property gets fresh data.
                    _drawerConfiguration = null;
                    RaisePropertyChangedEvent("DrawerConfiguration");
                    break;
                }
                case 25675:
                {
                    _drawerStates = null;
                    RaisePropertyChangedEvent("DrawerStates");
                    break;
                }
            }
        }

        public bool CheckPaletteExists(int drawer, int room)
        {
            LCReplyData lcreplyData = SendCommand($"PALETTE:~EXIST? {drawer},{room}");
            // A palette counts as present only when the reply is accepted and its third parameter
            // is exactly 1.
            return lcreplyData.IsAcceptedCommand && lcreplyData.GetDoubleParam(2) == 1.0;
        }

        /// <summary>
        /// Switches valve to right position
        /// </summary>
        public ICL_Reply ValveToRight()
        {
            var reply = new ICL_Reply();

            // Test mode is stopped before the position query. If the valve already reads Right, no
            // switch is sent and an empty reply is returned.
            StopValveTestMainpassMode();

            if (ValvePosition != HoudiniValvePosition.Right)
            {
                reply = SendAndWaitForEvent("VALVE:RIGHT", false, new[] { "25068" }, 10000);
                // The error text depends on the option: dual-needle units report a right-switch
                // failure, and other units report a mainpass failure.
                if (!reply)
                {
                    if (OptionType == HoudiniOption.DualNeedle)
                    {
                        reply.SetErrorMessage(Strings.ErrValveSwitchRightFailed);
                    }
                    else
                    {
                        reply.SetErrorMessage(Strings.ErrValveSwitchMainpassFailed);
                    }
                }
            }

            return reply;
        }

        /// <summary>
        /// Switches valve to left position
        /// </summary>
        public ICL_Reply ValveToLeft()
        {
            var reply = new ICL_Reply();

            StopValveTestMainpassMode();

            // Same flow as ValveToRight. Other units report a bypass failure here.
            if (ValvePosition != HoudiniValvePosition.Left)
            {
                reply = SendAndWaitForEvent("VALVE:LEFT", false, new[] { "25067" }, 10000);
                if (!reply)
                {
                    if (OptionType == HoudiniOption.DualNeedle)
                    {
                        reply.SetErrorMessage(Strings.ErrValveSwitchLeftFailed);
                    }
                    else
                    {
                        reply.SetErrorMessage(Strings.ErrValveSwitchBypassFailed);
                    }
                }
            }

            return reply;
        }

        public ICL_Reply StartValveTestMainpassMode()
        {
            // Sends needle code 2 for Right and 1 for any other value, and waits for the matching
            // valve event used by ValveToRight or ValveToLeft. ActiveNeedle is queried twice, once
            // for each use.
            var reply = SendAndWaitForEvent($"VALVE:TEST:MAINPASS {((Needles.ActiveNeedle == NeedlePosition.Right) ? 2 : 1)},999", true, new[] { (Needles.ActiveNeedle == NeedlePosition.Right) ? "25068" : "25067" }, 30_000);
            if (!reply)
            {
                reply.SetErrorMessage(Strings.ErrValveSwitchMainpassFailed);
            }
            return reply;
        }

        public ICL_Reply StopValveTestMainpassMode()
        {
            var reply = new ICL_Reply();

            // The stop is sent only while the device reports a nonzero test state, so an idle call
            // costs one query and returns an empty reply.
            if (SendCommand<int>("ACT:VALVE:TEST:MAINPASS?") != 0)
            {
                reply = SendAndWaitForEvent("VALVE:TEST:MAINPASS:STOP", true, new[] { "25446" }, 3_000);
            }
            return reply;
        }

        public ICL_Reply Purge()
        {
            ICL_Reply reply = new ICL_Reply();
            // Purge is started only if it is not already active, and the wait below runs in either
            // case. A timeout adds an error to the start reply; any other outcome replaces that
            // reply.
            var isPurgeActive = IsPurgeActive;
            if (isPurgeActive == false)
            {
                reply = SendAndWaitForEvent("PURGE", true, new[] { "25133" }, 10000);
                if (!reply) return reply;
            }

            ICL_Reply purgeReply = CheckPurgeRoutineActive();

            if (purgeReply.Result == ICL_Reply.MethodResult.Timeout)
            {
                reply.AddError(Strings.PurgeTimeoutReached);
            }
            else
            {
                reply = purgeReply;
            }
            return reply;
        }

        public ICL_Reply DrawFromPosition(DrawFromPositionParameters parameter)
        {
            var command = "DRAW:POS ";

            // Numbers are formatted with the invariant culture, so decimals always use '.'. For
            // example, a volume of 1.5 stays "1.5" under a culture that writes "1,5". Fields are
            // comma-joined after a leading 0, and the position's five-part form comes last.
            command += String.Join(",",
                                   "0",
                                   ((int)parameter.Needle).ToString(),
                                   ((int)parameter.VolumeSource).ToString(),
                                   parameter.Volume.ToString(CultureInfo.InvariantCulture),
                                   ((int)parameter.DrawSpeedSource).ToString(),
                                   parameter.DrawSpeed.ToString(CultureInfo.InvariantCulture),
                                   ((int)parameter.NeedleOffsetSource).ToString(),
                                   parameter.NeedleOffset.ToString(CultureInfo.InvariantCulture),
                                   parameter.Position.ToFivePartCommand());

            // Waits up to five minutes for the draw-complete event.
            return SendAndWaitForEvent(command, "25476", TimeSpan.FromMinutes(5.0));
        }

        public ICL_Reply Cleanup()
        {
            return SendAndWaitForEvent("HOME:ALL", "25672", new TimeSpan(0, 0, 20));
        }

        /// <summary>
        /// Sets the sampler mode
        /// </summary>
        public ICL_Reply SetSamplerMode(SamplerMode mode)
        {
            var reply = new ICL_Reply();

            // Unknown is never sent; the reply then stays empty.
            if (mode != SamplerMode.Unknown)
            {
                reply.AddReply(SendCommand($"SAMPLER:MODE {(int)mode}"));
            }

            return reply;
        }

        public string GetExternalValveIdentifier()
        {
            try
            {
                if (remoteServiceController == null)
                {
                    remoteServiceController = new LCRemoteService(DevDrv, LcModule);
                }
                else
                {
                    remoteServiceController.Refresh();
                }
                
                if (!remoteServiceController.ConfiguredServers.ContainsKey("ValvePath"))
                {
                    return string.Empty;
                }

                // ContainsKey has already confirmed the entry. An empty path list yields an empty
                // string, otherwise the first path is returned. Any exception also yields an empty
                // string.
                var valvePath = remoteServiceController.ConfiguredServers.Where(i => i.Key == "ValvePath").FirstOrDefault();
                return valvePath.Value.Count == 0 ? string.Empty : valvePath.Value[0];
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public ICL_Reply SetExternalValvePosition(int position)
        {
            ICL_Reply feedback = new ICL_Reply();
            feedback.AddReply(SendCommand($"SERVICE:VALVE:HEXS:POS {position}"));
            return feedback;
        }

        /// <summary>
        /// Each value of each list record becomes one DrawerInfo. The index passed in advances only
        /// after a dummy entry. For example, values real, dummy, real get indexes 0, 0, 1. A
        /// missing, rejected or non-list reply gives an empty list.
        /// </summary>
        private System.Collections.Generic.IEnumerable<DrawerInfo> GetDrawerConfiguration()
        {
            var info = new System.Collections.Generic.List<DrawerInfo>();
            var ctl = SendCommand("LIST \"DRAWER_CONF\"");
            if (ctl != null && ctl.IsAcceptedCommand && ctl.AdditionalLabDeviceData != null)
            {
                LCListData listData = ctl.AdditionalLabDeviceData as LCListData;
                if (listData != null)
                {
                    int i = 0;
                    foreach (LCListDataRecord item in listData.Data)
                    {
                        foreach (string replyValue in item.Values)
                        {
                            var driverInfo = new DrawerInfo(replyValue, i);
                            info.Add(driverInfo);
                            if (driverInfo.IsDummy)
                            {
                                i++;
                            }
                        }
                    }
                }
            }
            return info;
        }

        private System.Collections.Generic.IEnumerable<DrawerState> GetDrawerStates()
        {
            System.Collections.Generic.List<DrawerState> list = new System.Collections.Generic.List<DrawerState>();
            var configuration = DrawerConfiguration;
            var stateCommand = SendCommand("ACT:HOTEL:STATE?");
            // A rejected query gives no state values, so every level then gets a default state.
            var state = stateCommand.IsAcceptedCommand ? stateCommand.Reply.Split(',') : new string[0];

            int idx = 0;
            // Covers hardware levels 1 through 7. State values are used in order, and only by
            // levels that have a non-dummy configured drawer. For example, drawers at levels 2 and
            // 5 take state[0] and state[1], and the other five levels get default states. A level
            // with no configuration also gets a default.
            for (int level = 1; level < 8; level++)
            {
                var config = configuration.FirstOrDefault(d => d.HardwareLevel == level);

                if (state.Length > idx && config?.IsDummy==false)
                {
                    list.Add(new DrawerState(level, state[idx]));
                    idx++;
                }
                else
                {
                    list.Add(new DrawerState(level));
                }
            }
            return list;
        }       

        public override ICL_Reply CheckPurgeRoutineActive(bool stop=false)
        {
            // The base check runs first. After a 300 ms pause the PurgeProc state is checked, and
            // if purge is idle the base reply is returned unchanged.
            var reply = base.CheckPurgeRoutineActive(stop);

            Thread.Sleep(300);
            if (IsPurgeActive)
            {
                if (stop)
                {
                    // With stop set, cancel is tried up to twice, each try waiting 5 s for event
                    // 25134. Only a second failure gets the abort message.
                    Thread.Sleep(1000);
                    reply = SendAndWaitForEvent("PURGE:CANCEL", true, new[] { "25134" }, 5000);
                    if (reply == true) return reply;
                    reply = SendAndWaitForEvent("PURGE:CANCEL", true, new[] { "25134" }, 5000);
                    if (reply == false)
                    {
                        reply.SetErrorMessage(Strings.ErrAbortingPurgeFailed);
                    }
                }
                else
                {
                    // Without stop, the method waits for state 25134 with argument 600. A false
                    // result adds a timeout error to the base reply.
                    var waitForDefinedState = WaitForDefinedState(25134, 600);
                    if (waitForDefinedState == false)
                    {
                        reply.AddError(Strings.ErrTimeoutWaitPurgeEnd);
                    }
                }
            }
            return reply;
        }

        public override ICL_Reply SwitchMainpassNeedleInSeat()
        {
            StopValveTestMainpassMode();
            // first stop purge, then start recording of events
            var reply = CheckPurgeRoutineActive(true);
            // A failed purge cancel aborts before any movement.
            if (reply == false) return reply;

            // The wait runs only when the module is not NotReady, and its result does not stop the
            // sequence.
            if (Status != LC1100ModuleState.NotReady) WaitForDefinedState(0x81, 15);

            reply = Needles.MoveHome();
            if (reply == false) return reply;

            reply = ValveToMainpass();
            if (reply == false) return reply;

            // Purge is cancelled again after the needle and valve moves, before the base
            // implementation runs.
            CheckPurgeRoutineActive(true);

            return base.SwitchMainpassNeedleInSeat();
        }

        public override ICL_Reply SwitchMainpassNeedleInBlindseat()
        {
            StopValveTestMainpassMode();

            // first stop purge, then start recording of events
            ICL_Reply reply = CheckPurgeRoutineActive(true);
            if (reply == false) return reply;

            if (Status != LC1100ModuleState.NotReady) WaitForDefinedState(0x81, 15);

            // Needle code 2 means Right, 1 any other value. Ending on 25021 or 25022 still
            // completes the wait, so it is checked below.
            reply = SendAndWaitForEvent($"NEEDLE:TEST:BLINDSEAT {((Needles.ActiveNeedle == NeedlePosition.Right) ? 2 : 1)},1", false, new[] { "25020", "25021", "25022" }, 30_000);
            if (reply == false)
            {
                reply.SetErrorMessage(Strings.ErrNeedleToBlindseatFailed);
                return reply;
            }

            var eventData = reply.LCReply.AdditionalLabDeviceData as LCEventData;
            // A missing event, or event 25021 or 25022, counts as failure even though the wait
            // succeeded.
            if ((eventData == null) || (eventData?.CodeNumber == 25021) || eventData?.CodeNumber == 25022)
            {
                reply.SetErrorMessage(Strings.ErrNeedleToBlindseatFailed);
                return reply;
            }

            reply = StartValveTestMainpassMode();
            if (reply == false)
            {
                return reply;
            }

            CheckPurgeRoutineActive(true);

            return base.SwitchMainpassNeedleInBlindseat();
        }

        public override ICL_Reply SwitchMainpassNeedleInWaste()
        {
            
            return SwitchMainpassNeedleToInternalPosition(NeedleInternalPosition.Waste);
        }

        public override ICL_Reply SwitchMainpassNeedleInWash()
        {
            return SwitchMainpassNeedleToInternalPosition(NeedleInternalPosition.Wash);
        }

        /// <summary>
        /// Switches needle of LC to the given internal position
        /// </summary>
        private ICL_Reply SwitchMainpassNeedleToInternalPosition(NeedleInternalPosition position)
        {
            StopValveTestMainpassMode();
            // first stop purge, then start recording of events
            var reply = CheckPurgeRoutineActive(true);
            if (reply == false)
            {
                return reply;
            }

            if (Status != LC1100ModuleState.NotReady)
            {
                WaitForDefinedState(0x81, 15);
            }

            // Same needle code as StartValveTestMainpassMode: 2 for Right, 1 otherwise.
            int active = (Needles.ActiveNeedle == NeedlePosition.Right) ? 2 : 1;

            reply = SendAndWaitForEvent($"NEEDLE:TO:IPOS 1,{active},0,0,{(int)position}", false, new[] { "25020", "25021", "25022" }, 30_000);
            
            // Fails on a failed wait or when 25021 or 25022 ended it. A reply without event data
            // passes this check.
            if (reply==false||
                ((reply.LCReply?.AdditionalLabDeviceData as LCEventData)?.CodeNumber == 25021) ||
                (reply.LCReply?.AdditionalLabDeviceData as LCEventData)?.CodeNumber == 25022)
            {

                if (position == NeedleInternalPosition.Wash)
                {
                    reply.SetErrorMessage(Strings.ErrNeedleToWashFailed);
                }else if (position == NeedleInternalPosition.Waste)
                { 
                    reply.SetErrorMessage(Strings.ErrNeedleToWasteFailed);
                }
                else
                {
                    reply.SetErrorMessage($"Moving needle to unknown position failed");
                }

                return reply;
            }

            reply = StartValveTestMainpassMode();
            if (reply == false)
            {
                reply.SetErrorMessage(Strings.ErrValveSwitchMainpassFailed);
                return reply;
            }

            CheckPurgeRoutineActive(true);

            // On success a new empty reply is returned, and the base class is not called here,
            // unlike the seat and blindseat switches.
            return new ICL_Reply();
        }

        public override ICL_Reply ValveToMainpass()
        {
            StopValveTestMainpassMode();
            
            ICL_Reply reply;
            // Mainpass means the valve side that matches the active needle, and ValveToBypass uses
            // the opposite side. For example, an active Right needle means ValveToRight here and
            // ValveToLeft for bypass. Any value other than Left takes the Right branch.
            if (Needles.ActiveNeedle == NeedlePosition.Left)
            {   
                reply = ValveToLeft();
                if (!reply) return reply;
            }
            else
            {   
                reply = ValveToRight();
                if (!reply) return reply;
            }


            return base.ValveToMainpass();
        }

        public override ICL_Reply ValveToBypass()
        {
            StopValveTestMainpassMode();

            ICL_Reply reply;
            if (Needles.ActiveNeedle == NeedlePosition.Left)
            { 
                reply = ValveToRight();
                if(!reply) return reply;
            }
            else
            {   
                reply = ValveToLeft();
                if (!reply) return reply;
            }

            return base.ValveToBypass();
        }

        /// <summary>
        /// Removes the handler added in the constructor before the base class disposes.
        /// </summary>
        public override void Dispose()
        {
            if (DeviceDriver != null)
                DeviceDriver.DataReceived -= DeviceDriver_DataReceived;

            base.Dispose();
        }
    }
}
