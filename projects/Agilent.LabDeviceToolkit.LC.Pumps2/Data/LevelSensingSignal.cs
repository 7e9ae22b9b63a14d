using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal;
using Agilent.LabDeviceToolkit.Xml;
using System;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data
{
    internal class LevelSensingSignal
    {
        public LevelSensingSignal(ISignalInfo cellSignal, SIGNAL testXmlItem)
        {
            Info = cellSignal;
            SignalEpc = testXmlItem;
        }

        ISignalInfo Info { get; set; }
        internal SIGNAL SignalEpc { get; }
        internal IDisposable Disposable { private get; set; }

        /// <summary>
        /// The subscription is disposed before the signal is deactivated. Info is cleared
        /// afterwards, so a repeated call returns early. Exceptions are swallowed; if deactivation
        /// throws, Info stays set and a later call retries.
        /// </summary>
        internal void Deactivate()
        {
            if (Info == null) return;

            try
            {
                if (Disposable != null)
                {
                    Disposable.Dispose();
                    Disposable = null;
                }
                Info.Device.DeactivateSignal(Info, false);
                Info = null;
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Data for any other signal is ignored, and so is data that arrives after Deactivate
        /// (the device may hand on a block it received before the subscription ended).
        /// </summary>
        internal void AddSignalData(ISignalInfo signal, LCSignalData signalData)
        {
            var info = Info;
            if (info == null || signal.UniqueId != info.UniqueId) return;

            if (SignalEpc.X_STEPSpecified == false)
            {
                // The X step is set once, from the first data block. Interval is divided by 1000,
                // for example 200 becomes 0.2.
                SignalEpc.SET_XSTEP(0.0, signalData.Interval / 1000.0);
            }
            SignalEpc.AddDataPointsY(signalData.ScaledDataPoints);
        }
    }
}
