using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    /// A receive handler registered with DrvCollection: which data of which module it wants, and
    /// the handler that gets it. The plain RecvData gets all data of its module.
    /// </summary>
    public class RecvData
    {
        public enum RecvType
        {
            Data,
            ProtocolEvent,
            Signal,
            Actual
        }

        protected RecvType _Type = RecvType.Data;

        public RecvData(EventHandler<ComponentDataEventArgs> handler)
        {
            Handler = handler;
        }

        public RecvType Type => _Type;

        /// <summary>The module's unique identifier; null takes the data of every module.</summary>
        public string ModuleID { get; set; }

        public EventHandler<ComponentDataEventArgs> Handler { get; }

        public RecvData Clone() => (RecvData)MemberwiseClone();

        /// <summary>True when this handler wants the data.</summary>
        internal virtual bool Accepts(object data)
        {
            if (_Type == RecvType.ProtocolEvent)
                return data is LCProtocolData;
            LCLabDeviceData deviceData = data as LCLabDeviceData;
            return deviceData != null && (ModuleID == null || deviceData.ModuleUniqueIdentifier == ModuleID);
        }
    }

    /// <summary>Gets the signal data of the given signal positions.</summary>
    public class RecvSignal : RecvData
    {
        public RecvSignal(IEnumerable<int> positions, EventHandler<ComponentDataEventArgs> handler) : base(handler)
        {
            _Type = RecvType.Signal;
            Positions = new List<int>(positions);
        }

        public List<int> Positions { get; }

        internal override bool Accepts(object data) =>
            data is LCSignalData signal && base.Accepts(data) && Positions.Contains(signal.SignalID);
    }

    /// <summary>Gets the actuals data that holds any of the given actual commands.</summary>
    public class RecvActual : RecvData
    {
        public RecvActual(IEnumerable<string> actCmds, EventHandler<ComponentDataEventArgs> handler) : base(handler)
        {
            _Type = RecvType.Actual;
            ActCmds = new List<string>(actCmds);
        }

        public List<string> ActCmds { get; }

        internal override bool Accepts(object data) =>
            data is LCActualsData actuals && base.Accepts(data) && ActCmds.Exists(cmd => actuals.GetActual(cmd) != null);
    }
}
