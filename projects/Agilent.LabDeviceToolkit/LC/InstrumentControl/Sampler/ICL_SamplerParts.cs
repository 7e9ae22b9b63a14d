using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// The door of a sampler. Its state comes from the driver's state machines ("Door": 4030 is
    /// open; multi samplers: "FrontDoor" 4350, "SideDoor" 4353).
    /// </summary>
    public class ICL_SamplerDoor
    {
        public enum DoorState
        {
            Open = 0,
            Closed,
            Unknown,
            DeviceHasNoDoor
        }

        protected readonly ICL_Sampler _Sampler;

        public ICL_SamplerDoor(ICL_Sampler sampler)
        {
            _Sampler = sampler;
        }

        public virtual DoorState State
        {
            get
            {
                if (_Sampler == null)
                    return DoorState.Unknown;
                if (_Sampler.IsManualInjector)
                    return DoorState.DeviceHasNoDoor;
                if (_Sampler.LookupStateMachine("Door")?.CodeNumber == 4030
                    || _Sampler.LookupStateMachine("FrontDoor")?.CodeNumber == 4350
                    || _Sampler.LookupStateMachine("SideDoor")?.CodeNumber == 4353)
                    return DoorState.Open;
                return DoorState.Closed;
            }
        }

        /// <summary>Opens the door (DOOR).</summary>
        public LCReplyData DoOpen() => _Sampler.SendCommand("DOOR");

        public LCReplyData DoActivateDoorSensor() => _Sampler.SendCommand("DOOR:SENS 1");

        public LCReplyData DoDeactivateDoorSensor() => _Sampler.SendCommand("DOOR:SENS 0");
    }

    /// <summary>The indoor light of a sampler (LGHT 1/0).</summary>
    public class ICL_SamplerIndoorLight
    {
        public enum LightOnOffState
        {
            Off = 0,
            On = 1,
            Unknown = 2,
            DeviceHasNoLight = 3
        }

        private readonly ICL_Sampler _Sampler;

        public ICL_SamplerIndoorLight(ICL_Sampler sampler)
        {
            _Sampler = sampler;
        }

        public LightOnOffState OnOffState
        {
            get
            {
                if (_Sampler.IsManualInjector)
                    return LightOnOffState.DeviceHasNoLight;
                LCReplyData reply = _Sampler.SendCommand("LGHT?");
                if (!reply.IsAcceptedCommand)
                    return LightOnOffState.Unknown;
                return IOUtilities.ConvertReplyToInt(reply, -1) == 1 ? LightOnOffState.On : LightOnOffState.Off;
            }
        }

        public LCReplyData TurnOn() => _Sampler.SendCommand("LGHT 1");

        public LCReplyData TurnOff() => _Sampler.SendCommand("LGHT 0");
    }

    /// <summary>The maintenance functions of a sampler.</summary>
    public class ICL_SamplerMaintenance
    {
        private readonly ICL_Sampler _Sampler;

        public ICL_SamplerMaintenance(ICL_Sampler sampler)
        {
            _Sampler = sampler;
        }
    }

    /// <summary>The sample cooler of a sampler (ACT:TEMP? is its actual temperature).</summary>
    public class ICL_SamplerCooler
    {
        private readonly ICL_Sampler _Sampler;

        public ICL_SamplerCooler(ICL_Sampler sampler)
        {
            _Sampler = sampler;
        }

        public double ActualTemperature => IOUtilities.ConvertReplyToDouble(_Sampler.SendCommand("ACT:TEMP?"), double.NaN);
    }

    /// <summary>
    /// Something the user or the program must do before the sampler can get ready: a message to
    /// confirm (with the answer that resolves it) and an optional action that resolves it.
    /// </summary>
    public class MissingPrerequisite
    {
        private readonly Func<bool> _Resolve;

        public MissingPrerequisite(ICL_Sampler.MissingPrerequisiteReason reason, Func<bool> resolve)
            : this(reason, null, MessageBoxButtons.OK, DialogResult.None, resolve) { }

        public MissingPrerequisite(ICL_Sampler.MissingPrerequisiteReason reason, string message, MessageBoxButtons buttons, DialogResult resolvingAnswer)
            : this(reason, message, buttons, resolvingAnswer, null) { }

        public MissingPrerequisite(ICL_Sampler.MissingPrerequisiteReason reason, string message, MessageBoxButtons buttons, DialogResult resolvingAnswer, Func<bool> resolve)
        {
            Reason = reason;
            Message = message;
            Buttons = buttons;
            ResolvingAnswer = resolvingAnswer;
            _Resolve = resolve;
        }

        public ICL_Sampler.MissingPrerequisiteReason Reason { get; }
        public string Message { get; }
        public MessageBoxButtons Buttons { get; }
        public DialogResult ResolvingAnswer { get; }

        /// <summary>Runs the resolving action; true when there is none.</summary>
        public bool Resolve() => _Resolve == null || _Resolve();
    }

    /// <summary>The missing prerequisites, filled anew from the sampler by Update.</summary>
    public class MissingPrerequisiteList : List<MissingPrerequisite>
    {
        private readonly Func<List<MissingPrerequisite>> _Source;

        public MissingPrerequisiteList(Func<List<MissingPrerequisite>> source)
        {
            _Source = source;
        }

        public void Update()
        {
            Clear();
            AddRange(_Source());
        }

        /// <summary>
        /// Asks the user about each prerequisite that has a message and runs its resolving action
        /// when the answer is the resolving one; false as soon as one stays unresolved.
        /// </summary>
        public bool ResolveAll()
        {
            foreach (MissingPrerequisite prerequisite in this)
            {
                if (prerequisite.Message != null && MessageBox.Show(prerequisite.Message, prerequisite.Reason.ToString(), prerequisite.Buttons) != prerequisite.ResolvingAnswer)
                    return false;
                if (!prerequisite.Resolve())
                    return false;
            }
            return true;
        }
    }
}
