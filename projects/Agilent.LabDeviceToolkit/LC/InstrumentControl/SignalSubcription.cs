using System;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>One subscriber of a device signal (see ICL_BaseDevice.SubscribeSignal).</summary>
    internal class SignalSubcription
    {
        public ISignalInfo Signal { get; set; }

        public SignalReceiver Receiver { get; set; }

        /// <summary>Optional; the receiver only gets data that the filter accepts.</summary>
        public Predicate<LCSignalData> Filter { get; set; }
    }
}
