using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    /// <summary>A firmware trace probe point of a module: its id and name.</summary>
    public class TraceProbePoint
    {
        public TraceProbePoint(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>A signal slot of a module's signal monitor and the probe routed into it.</summary>
    public class TraceProbeSignal
    {
        public TraceProbeSignal(string slot, string source)
        {
            Slot = slot;
            Source = source;
        }

        public string Slot { get; private set; }

        /// <summary>The probe point id or FPGA address in the slot; empty when none is assigned.</summary>
        public string Source { get; private set; }

        public bool IsAssigned
        {
            get { return !string.IsNullOrEmpty(Source) && Source != "0"; }
        }
    }

    /// <summary>
    /// Routes a module's trace probes (firmware probe points, FPGA addresses, ADC channels) into
    /// the slots of its signal monitor: TPRB:ID? "name" gives a point's id, TPRB:ASGN slot,id and
    /// TPRB:FPGA slot,address,size assign a slot, TPRB:ASGN? slot reads it back, TPRB:UASG slot
    /// frees it.
    /// </summary>
    public class TraceProbeController
    {
        private readonly IxteVexDevDrv mDriver;
        private readonly string mModuleId;

        public TraceProbeController(IxteVexDevDrv driver, string moduleId)
        {
            mDriver = driver;
            mModuleId = moduleId;
        }

        public TraceProbePoint FindTraceProbePointByName(string name)
        {
            LCReplyData reply = Send("TPRB:ID? \"" + name + "\"");
            if (reply == null || !reply.IsAcceptedCommand || string.IsNullOrEmpty(reply.Reply))
                return null;
            return new TraceProbePoint(reply.Reply.Trim(), name);
        }

        public bool AssignTraceProbePointToSignal(string pointId, string slot)
        {
            LCReplyData reply = Send("TPRB:ASGN " + slot + "," + pointId);
            return reply != null && reply.IsAcceptedCommand;
        }

        public bool AssignFpgaAdressToSignal(string address, string size, string slot)
        {
            LCReplyData reply = Send("TPRB:FPGA " + slot + "," + address + "," + size);
            return reply != null && reply.IsAcceptedCommand;
        }

        public TraceProbeSignal FindSignal(string slot)
        {
            LCReplyData reply = Send("TPRB:ASGN? " + slot);
            if (reply == null || !reply.IsAcceptedCommand)
                return null;
            return new TraceProbeSignal(slot, (reply.Reply ?? string.Empty).Trim());
        }

        public bool UnassignSignal(string slot)
        {
            LCReplyData reply = Send("TPRB:UASG " + slot);
            return reply != null && reply.IsAcceptedCommand;
        }

        /// <summary>Null when the module is unknown to the driver.</summary>
        private LCReplyData Send(string command)
        {
            LC1100Module module = mDriver == null ? null : mDriver.Modules.Find(m => m.ModuleUniqueIdentifier == mModuleId);
            if (module == null)
                return null;
            return mDriver.Send(module, command);
        }
    }
}
