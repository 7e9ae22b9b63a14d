/*
 * Runs a capillary leak test on a two-dimensional LC setup. IdentifySystem finds the 2D pump, a
 * separate 1D pump and the valves named in the 2D pump's valve configuration, and builds a
 * Controller2DSystem from them. ConfigDialog2Dlc is filled from a ConfigDialog2DLCSettings object
 * and lets the user pick the pump channel, the sides to measure, the ASM option and whether to
 * stop on a leak, while Configuration holds the same kinds of choice with defaults. PrepareSystem
 * must run before MeasureSide and ReleasePressure, because it creates the event that MeasureLeak
 * resets and ReleasePressure waits on. MeasureSide switches the valves for one side and collects
 * one LeakResult per loop position into a LeakResultSet, raising start and end events around each
 * measurement.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

// ReSharper disable once CheckNamespace
namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.CapillaryLeak2DLC
{
    #region Standard LDT Dialog Boxes and Form
    //-----------------------------------------------------------
    // Class declaration
    //-----------------------------------------------------------

    /// <summary>
    /// A dialog window for the 2D-LC Capillary Leak test
    /// </summary>
    public partial class ConfigDialog2Dlc : Form, ILdtVisualStyleSupport
    {

        //-----------------------------------------------------------
        // Private variables
        //-----------------------------------------------------------
        private List<PumpChannel> Channels { get; }

        //-----------------------------------------------------------
        // Constructors
        //-----------------------------------------------------------
        internal ConfigDialog2Dlc(ConfigDialog2DLCSettings settings)
        {
            InitializeComponent();

            Channels = settings.Channels;
            txtPrompt.Text = settings.Message;
            cmb_Channel.DataSource = Channels;
            // SelectedItem is set after DataSource so that the channel is picked from the bound
            // list.
            cmb_Channel.SelectedItem = settings.SelectedChannel;
            txtTargetPressure.Text = settings.TargetPressure.ToString();
            // With loop parking the two check boxes stand for loops rather than decks, so only
            // their captions change and the logic below stays the same.
            if (settings.ParkingConfig == ParkingType.Loops)
            {
                chk_DeckA.Text = Strings.CapillaryLeak2DLC_LoopA;
                chk_DeckB.Text = Strings.CapillaryLeak2DLC_LoopB;
            }

            chk_DeckA.Checked = chk_DeckB.Checked = true;

            chkIncludeASM.Enabled = settings.AsmValveInstalled;
            chk_StopOnLeak.Checked = false;

            // Each deck box ends up checked exactly when it is selectable, and a box that cannot
            // be selected is also disabled, so the user can never turn it on.
            chk_DeckA.Enabled = chk_DeckA.Checked = settings.DeckASelectable;
            chk_DeckB.Enabled = chk_DeckB.Checked = settings.DeckBSelectable;

            // The handler is attached after the initial values are set, so the setup above does
            // not run the at-least-one-checked rule.
            chk_DeckA.CheckedChanged += chk_Deck_CheckedChanged;
            chk_DeckB.CheckedChanged += chk_Deck_CheckedChanged;
        }
        
        internal string Title
        {
            get => Text;
            set => Text = value;
        }

        internal bool IncludeAsmLoopInMeasurement => chkIncludeASM.Checked;
        internal PumpChannel SelectedChannel => (PumpChannel)cmb_Channel.SelectedItem;
        /// <summary>
        /// Maps the two boxes to flags: both checked gives A | B, only A gives A, and every other
        /// case, including neither checked, gives B.
        /// </summary>
        internal LoopSide LoopsToMeasure => chk_DeckA.Checked ? (chk_DeckB.Checked ? LoopSide.A | LoopSide.B : LoopSide.A) : LoopSide.B;
        /// <summary>
        /// The check box asks whether to stop, so this property is its inverse.
        /// </summary>
        internal bool ContinueMeasurementOnFailure => !chk_StopOnLeak.Checked;
        public Form UiForm => this;

        //-----------------------------------------------------------
        // Methods
        //-----------------------------------------------------------
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        //-----------------------------------------------------------
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
            // This is set after the style is applied, so these button settings are the ones that
            // remain.
            btnOk.FlatStyle = btnCancel.FlatStyle = FlatStyle.System;
        }

        /// <summary>
        /// Re-checks the box that was just changed whenever the change would leave nothing to
        /// measure. With both boxes enabled, only unchecking the last checked box is undone; for
        /// example, with A checked and B unchecked, clicking A puts A back. If either box is
        /// disabled, the enabled box is always forced back to checked, because it is the only side
        /// that can be measured.
        /// </summary>
        private void chk_Deck_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_DeckA.Enabled && chk_DeckB.Enabled)
            {
                if (!chk_DeckA.Checked && !chk_DeckB.Checked)
                    ((CheckBox)sender).Checked = true;
            }
            else
                ((CheckBox)sender).Checked = true;
        }
    }
    #endregion



    /// <summary>
    /// Input for the dialog constructor; the two deck flags decide both the initial checked state
    /// of each box and whether the user can change it.
    /// </summary>
    internal class ConfigDialog2DLCSettings
    {
        public List<PumpChannel> Channels { get; set; }
        public PumpChannel SelectedChannel { get; set; }
        public int TargetPressure { get; set; }
        public ParkingType ParkingConfig { get; set; }
        public bool AsmValveInstalled { get; set; }
        public string Message { get; set; }
        public bool DeckASelectable { get; set; }
        public bool DeckBSelectable { get; set; }
    }



    /// <summary>
    /// Test choices with defaults: channel A1, a 600 bar target, both sides, the ASM loop excluded,
    /// and stopping after the first failed measurement.
    /// </summary>
    internal class Configuration
    {
        public PumpChannel PumpChannel { get; internal set; } = PumpChannel.A1;
        internal int TargetPressureBar { get; set; } = 600;
        internal LoopSide MeasureLoopPath { get; set; } = LoopSide.A | LoopSide.B;
        internal bool MeasureAsmLoop { get; set; } = false;
        internal bool ContinueOnFail { get; set; } = false;
    }



    /// <summary>
    /// Holds the pumps and valves of one 2D system and runs the measurements on them. ParkingConfig
    /// stays Unknown until Validate sets it from the deck valves that were found.
    /// </summary>
    internal class Controller2DSystem
    {
        internal ParkingType ParkingConfig { get; set; } = ParkingType.Unknown;
        internal Valve2Dlc ValveSwitch { get; }
        internal Valve2Dlc ValveParkA { get; set; }
        internal Valve2Dlc ValveParkB { get; set; }
        internal ICL_Pump Pump1D { get; }
        internal ICL_Pump_CougarB Pump2D { get; }
        /// <summary>
        /// Loop counts are read from the 2D pump on every access, with 0 selecting deck A and 1
        /// deck B, and the double reply is truncated to int.
        /// </summary>
        internal int DeckALoops => (int)Pump2D.SendCommand<double>("P2DLC:DECK?", 0);
        internal int DeckBLoops => (int)Pump2D.SendCommand<double>("P2DLC:DECK?", 1);
        /// <summary>
        /// PrepareSystem creates this in the signaled state. MeasureLeak resets it for the length
        /// of a measurement and ReleasePressure waits on it, so a pressure release waits for a
        /// running measurement to end.
        /// </summary>
        public ManualResetEvent WaitForIclMeasurementPressureRelease { get; set; }

        public event EventHandler<MeasurementStartEventArgs> MeasurementStartedEvent;
        public event EventHandler<MeasurementEndEventArgs> MeasurementEndedEvent;

        public Controller2DSystem(Valve2Dlc switchingValve, ICL_Pump pump1D, ICL_Pump_CougarB pump2D)
        {
            ValveSwitch = switchingValve;
            Pump1D = pump1D;
            Pump2D = pump2D;
        }

        /// <summary>
        /// Throws with a localized message if there is no 2D-enabled pump, no other pump, no usable
        /// switching valve, an invalid deck valve pairing, or custom capillaries.
        /// </summary>
        public static Controller2DSystem IdentifySystem(ICL_Instrument instrument)
        {
            List<ICL_Pump_CougarB> pump2DList = instrument.GetModules<ICL_Pump_CougarB>();
            // The first pump with 2D mode or 2D service mode enabled becomes the 2D pump.
            ICL_Pump_CougarB pump2D = pump2DList.Find(p => p.Pump2DLcEnabled || p.Pump2DLcServiceModeEnabled);
            if (pump2D == null) throw new Exception(Strings.Controller2DSystem_IdentifySystem_No_2D_pump_found_in_instrument);

            // The 1D pump is the first pump whose module ID differs from the 2D pump's, so the 2D
            // pump itself is never chosen.
            Predicate<ICL_Pump> pred = p => p.ModuleID != pump2D.ModuleID;
            ICL_Pump pump1D = instrument.GetModules<ICL_Pump>().Find(pred);
            if (pump1D == null) throw new Exception(Strings.Controller2DSystem_IdentifySystem_No_1D_pump_found_in_instrument_);

            Dictionary<KnownRemoteClientServerIndex, string> valveRoles = pump2D.Get2DLCValveConfiguration();

            Valve2Dlc valveSwitch = null;
            // The main switching role is preferred, and the alternate role is used only when the
            // main one is missing or has an empty module ID. Which role is found decides the
            // position numbers used in Switch2DValveToSide.
            if (valveRoles.TryGetValue(KnownRemoteClientServerIndex.P2DLC_SWITCHING, out string moduleId) && !string.IsNullOrEmpty(moduleId))
                valveSwitch = new Valve2Dlc(KnownRemoteClientServerIndex.P2DLC_SWITCHING, instrument.GetModule<ICL_UinversalValveDrive>(moduleId));
            else if (valveRoles.TryGetValue(KnownRemoteClientServerIndex.P2DLC_SWITCHING_ALT, out string moduleIdAlt) && !string.IsNullOrEmpty(moduleIdAlt))
                valveSwitch = new Valve2Dlc(KnownRemoteClientServerIndex.P2DLC_SWITCHING_ALT, instrument.GetModule<ICL_UinversalValveDrive>(moduleIdAlt));
            if (valveSwitch == null) throw new Exception(Strings.Controller2DSystem_IdentifySystem_Switching_valve_configuration_not_valid_);

            Controller2DSystem config2D = new Controller2DSystem(valveSwitch, pump1D, pump2D);
            // Deck valves are optional at this point; Validate then accepts either none or both.
            if (valveRoles.TryGetValue(KnownRemoteClientServerIndex.P2DLC_DECK_A, out string moduleIdA) && !string.IsNullOrEmpty(moduleIdA))
                config2D.ValveParkA = new Valve2Dlc(KnownRemoteClientServerIndex.P2DLC_DECK_A, instrument.GetModule<ICL_UinversalValveDrive>(moduleIdA));
            if (valveRoles.TryGetValue(KnownRemoteClientServerIndex.P2DLC_DECK_B, out string moduleIdB) && !string.IsNullOrEmpty(moduleIdB))
                config2D.ValveParkB = new Valve2Dlc(KnownRemoteClientServerIndex.P2DLC_DECK_B, instrument.GetModule<ICL_UinversalValveDrive>(moduleIdB));

            config2D.Validate();

            // Any exception from the topology check is swallowed, so a system whose topology
            // cannot be read is treated as having standard capillaries.
            var hasCustomCapillaries = false;
            try
            {
                hasCustomCapillaries = config2D.CheckForCustomCapillaries(instrument.DeviceDriver, pump2D);
            }
            catch (Exception)
            {
                // ignore all exceptions here
            }

            if (hasCustomCapillaries)
                throw new Exception(Strings.Controller2DSystem_IdentifySystem_The_test_does_not_support_custom_2D_LC_capillaries_);

            return config2D;
        }


        /// <summary>
        /// When a valve cannot be switched, the returned set has SummaryStatus FailureInPrepare and
        /// keeps any results gathered before that point. With loop parking, one measurement is
        /// taken at position 1. With deck valves, each position from 1 to the deck's loop count is
        /// measured in turn. Cancellation is checked only before each deck position and returns the
        /// partial set with its current status.
        /// </summary>
        public LeakResultSet MeasureSide(LoopSide side, Configuration config, CancellationToken cancellationToken)
        {
            var testSet = new LeakResultSet();

            ICL_Reply valveIsAtPosition = Switch2DValveToSide(side, config.MeasureAsmLoop);
            if (!valveIsAtPosition)
            {
                return testSet.SetFailure( string.Format(Strings.Controller2DSystem_MeasureSide_Changing_2D_valve_to_side__0__failed, side.ToString()));
            }

            if (ParkingConfig == ParkingType.Loops)
            {
                testSet.AddResult(MeasureLeak(side, config, 1));
                MeasurementEndedEvent?.Invoke(this, new MeasurementEndEventArgs(1, side, testSet));
            }
            else
            {
                // measure all position for that side
                var loops = (side == LoopSide.A) ? DeckALoops : DeckBLoops;
                var loopValve = (side == LoopSide.A) ? ValveParkA : ValveParkB;

                // Example: with 3 loops on deck A and ContinueOnFail false, a failure at position
                // 2 ends the loop after that position, so the set holds two results. With 0 loops
                // the set is empty and stays Success.
                for (var position = 1; position <= loops; position++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return testSet;
                    }

                    valveIsAtPosition = Pump2D.Set2DLCValvePosition(loopValve.ValveType, position);
                    if (!valveIsAtPosition)
                    {
                        return testSet.SetFailure(string.Format(Strings.Controller2DSystem_MeasureSide_Changing_deck_failed, side, position, valveIsAtPosition.ErrorMessage));
                    }

                    testSet.AddResult(MeasureLeak(side, config, position));
                    MeasurementEndedEvent?.Invoke(this, new MeasurementEndEventArgs(position, side, testSet));

                    // SummaryStatus stays FailureInMeasurement once any position has failed. With
                    // ContinueOnFail false the loop stops after the first failing position, and
                    // with it true every remaining position is still measured.
                    if ((testSet.SummaryStatus == LeakResult.Status.FailureInMeasurement) && !config.ContinueOnFail)
                    {
                        return testSet;
                    }
                    // Waits one second between deck positions; the wait also runs after the last
                    // position.
                    Thread.Sleep(1000);
                }
            }
            return testSet;
        }

        /// <summary>
        /// Every outcome becomes a LeakResult. A successful reply gives Success with its leak rate.
        /// A failed reply gives FailureInMeasurement with double.MaxValue as the rate. An exception
        /// gives FailureInMeasurement with the exception message and a rate of 0.
        /// </summary>
        private LeakResult MeasureLeak(LoopSide side, Configuration config, int position)
        {
            MeasurementStartedEvent?.Invoke(this, new MeasurementStartEventArgs(position, side));
            try
            {
                // The channel from the configuration is set on the pump before each measurement.
                Pump2D.SetChannel(config.PumpChannel);

                // let's stop the timeout failure of make ready from here when the next command is being sent.
                // a system with very large/small deck will take longer/shorter then make ready, so, it is better to 
                // do it form here. If pabout A and aout B is < pabout C, then there is clog that is also stopping 
                // make ready pabout A and B. New make ready will start when pabout C is achieved.
                WaitForIclMeasurementPressureRelease.Reset();

                ICL_ReplyLoad<double> replyLeakRate;
                // The simulator branch waits two seconds and stores a value in the reply by
                // calling its non-public SetReturnValue method through reflection, which is
                // skipped if the method is not found. Next(1, 10) yields 1 to 9, and values above
                // 6 add an error to the reply.
                if (Pump2D.LcModule.IsSimulator)
                {
                    var rand = new Random().Next(1, 10);
                    Thread.Sleep(2000);

                    replyLeakRate = new ICL_ReplyLoad<double>();

                    var replyMethod = replyLeakRate.GetType().GetMethod("SetReturnValue", BindingFlags.Instance | BindingFlags.NonPublic);
                    replyMethod?.Invoke(replyLeakRate, new object[] { rand });

                    if (rand > 6)
                    {
                        replyLeakRate.AddError("some error", false);
                    }
                }
                else
                {
                    // On hardware, the 2D pump runs its system leak measurement at the configured
                    // target pressure.
                    replyLeakRate = Pump2D.SystemLeak(config.TargetPressureBar);
                }

                // This is not reached when SystemLeak throws; the finally block below sets the
                // event in that case.
                WaitForIclMeasurementPressureRelease.Set();
 
                return new LeakResult(side, position, 
                    replyLeakRate.Succeeded ? LeakResult.Status.Success : LeakResult.Status.FailureInMeasurement, 
                    replyLeakRate.Succeeded ? replyLeakRate.ReturnValue : double.MaxValue);
            }
            catch (Exception ex)
            {
                return new LeakResult(side, position, ex.Message);
            }
            finally
            {
                WaitForIclMeasurementPressureRelease?.Set();
            }
        }

        /// <summary>
        /// For the main switching valve, side A moves to position 4 with the ASM loop or 5 without
        /// it, and other sides move to 2 with ASM or 1 without. For the alternate valve the ASM
        /// choice has no effect: side A moves to 1 with deck valves and 2 with loops, and other
        /// sides take the opposite position. Any value other than exactly LoopSide.A takes the B
        /// positions.
        /// </summary>
        private ICL_Reply Switch2DValveToSide(LoopSide side, bool includeAsm)
        {
            if (ValveSwitch.ValveType == KnownRemoteClientServerIndex.P2DLC_SWITCHING)
                return Pump2D.Set2DLCValvePosition(ValveSwitch.ValveType, side == LoopSide.A ? (includeAsm ? 4 : 5) : (includeAsm ? 2 : 1));

            return Pump2D.Set2DLCValvePosition(ValveSwitch.ValveType, 
                side == LoopSide.A
                    ? (ParkingConfig == ParkingType.DeckValves ? 1 : 2)
                    : (ParkingConfig == ParkingType.DeckValves ? 2 : 1));
        }


        /// <summary>
        /// No deck valves means loop parking and two valves means deck valves; a single valve on
        /// one side throws.
        /// </summary>
        private void Validate()
        {
            if (ValveParkA == null && ValveParkB == null)
                ParkingConfig = ParkingType.Loops;
            else if ((ValveParkA != null) && (ValveParkB != null))
                ParkingConfig = ParkingType.DeckValves;
            else throw new Exception(Strings.Controller2DSystem_Validate_Park_deck_configuration_not_valid_);
        }

        /// <summary>
        /// Stops flow on both pumps and on the 2D flow path. It then creates the measurement event
        /// already signaled, so ReleasePressure does not block until a measurement resets the
        /// event.
        /// </summary>
        public void PrepareSystem()
        {
            Pump1D.Flow = 0;
            Pump2D.Flow = 0;
            
            Pump2D.SendCommand("P2DLC:FLOW 0");
            WaitForIclMeasurementPressureRelease = new ManualResetEvent(true);
        }

        /// <summary>
        /// Turns on the secondary pressure release on the 2D pump before its make-ready sequence
        /// and returns the result of that sequence.
        /// </summary>
        public bool MakeReady()
        {
            Pump2D.UseSecondaryPressureRelease = true;
            return Pump2D.DoMakeReady();
        }

        /// <summary>
        /// Sends the release command only when the pump reports an actual pressure above 50. It
        /// then blocks for up to 75 seconds until no measurement holds the event, and returns true
        /// even if the wait times out.
        /// </summary>
        public bool ReleasePressure()
        {
            if (Pump2D.SendCommand<double>("ACT:PRES?", 0) > 50)
                Pump2D.SendCommand("BKPR:STOP;FRDW 1000; BKPR:STRT 5,5,30");

            WaitForIclMeasurementPressureRelease.WaitOne(TimeSpan.FromSeconds(75));
            return true;
        }

        /// <summary>
        /// Reads the 2D topology stored on the module and compares three ASM capillary entries
        /// against their generic names.
        /// </summary>
        private bool CheckForCustomCapillaries(IIxteVexDevDrv ixteVexDevDrv, ICL_BaseDevice module)
        {
            var topologyRoot = new TwoDLCTopologyRoot();

            var devDriver = (IxteVexDevDrv)ixteVexDevDrv;
            // The topology is looked up under the user key first, and under an empty key only when
            // that lookup returns nothing.
            var topologyString = OdfHelpers.GetOdfObjectByNameKey(devDriver, module.LcModule, "user", "topology_root");

            if (string.IsNullOrEmpty(topologyString))
            {
                topologyString = OdfHelpers.GetOdfObjectByNameKey(devDriver, module.LcModule, string.Empty, "topology_root");
            }

            if (!string.IsNullOrEmpty(topologyString))
            {
                topologyRoot.AssignJson(topologyString);
            }

            // If no topology could be parsed, the check reports no custom capillaries.
            if (!topologyRoot.InitializationSucceeded) return false;

            // Returns true when any of the three ASM entries has a user string other than its
            // generic default.
            return !topologyRoot.ASMConfig["SAMPLE_LOOP"].UserString.Equals("Generic Sample Loop") ||
                   !topologyRoot.ASMConfig["TRANSFER_CAP"].UserString.Equals("Generic Transfer Capillary") ||
                   !topologyRoot.ASMConfig["ASM_BRIDGE_CAP"].UserString.Equals("Generic ASM Capillary");
        }
    }



    /// <summary>
    /// Holds one measurement at one side and loop position. The message constructor always sets
    /// FailureInMeasurement and leaves LeakRateInMl at 0, while the other constructor leaves
    /// Message null.
    /// </summary>
    internal class LeakResult {
        internal LoopSide Side { get; }
        
        internal int Position { get; }
        
        internal double LeakRateInMl { get; }

        internal Status ResultStatus { get; }

        internal string Message { get; }

        internal enum Status { FailureInPrepare, FailureInMeasurement, Success }

        internal LeakResult(LoopSide side, int position, Status resultStatus, double leakRateInMl)
        {
            Side = side;
            Position = position;
            ResultStatus = resultStatus;
            LeakRateInMl = leakRateInMl;
        }

        internal LeakResult(LoopSide side, int position, string failureMessage)
        {
            Side = side;
            Position = position;
            ResultStatus = Status.FailureInMeasurement;
            Message = failureMessage;
        }
    }



    /// <summary>
    /// SummaryStatus starts as Success and is never reset to it. AddResult sets
    /// FailureInMeasurement whenever a failed result is added, and SetFailure sets FailureInPrepare
    /// and returns the same set so a caller can return it in one step.
    /// </summary>
    internal class LeakResultSet
    {
        internal List<LeakResult> Results { get; } = new List<LeakResult>();
        internal LeakResult.Status SummaryStatus { get; set; } = LeakResult.Status.Success;
        internal string SummaryMessage { get; set; }

        internal void AddResult(LeakResult result)
        {
            Results.Add(result);
            if (result.ResultStatus == LeakResult.Status.FailureInMeasurement)
            {
                SummaryStatus = LeakResult.Status.FailureInMeasurement;
            }
        }

        internal LeakResultSet SetFailure(string message)
        {
            SummaryStatus = LeakResult.Status.FailureInPrepare;
            SummaryMessage = message;
            return this;
        }
    }



    /// <summary>
    /// Identifies the side and loop position of the measurement that is starting.
    /// </summary>
    internal class MeasurementStartEventArgs
    {
        internal LoopSide Side { get; private set; }
        internal int Position { get; private set; }
        
        public MeasurementStartEventArgs(int position, LoopSide side)
        {
            Position = position;
            Side = side;
        }
    }

    /// <summary>
    /// Carries the whole result set gathered so far for the side, not just the latest result; the
    /// newest result is the last entry in its Results list.
    /// </summary>
    internal class MeasurementEndEventArgs : MeasurementStartEventArgs
    {
        internal LeakResultSet Result { get; private set; }
        public MeasurementEndEventArgs(int position, LoopSide side, LeakResultSet result) : base(position, side)
        {
            Result = result;
        }
    }



    /// <summary>
    /// Pairs a valve's 2D role with the valve drive module that fills it; ValveType is the value
    /// passed to the pump when the valve is moved.
    /// </summary>
    internal class Valve2Dlc
    {
        public Valve2Dlc(KnownRemoteClientServerIndex valveType, ICL_UinversalValveDrive module)
        {
            ValveType = valveType;
            Module = module;
        }
        internal KnownRemoteClientServerIndex ValveType { get; }
        internal ICL_UinversalValveDrive Module { get; }
        /// <summary>
        /// Builds a one-line text with the module ID and the valve role.
        /// </summary>
        public string Info()
        {
            return "UID: " + Module.ModuleID + ", Type: " + ValveType.ToString();
        }
    }
}
