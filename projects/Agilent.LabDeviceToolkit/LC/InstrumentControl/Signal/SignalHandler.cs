namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal
{
    using System;

    /// <summary>
    /// The Type of the SignalInfoManagers/IDataObservable.
    /// </summary>
    public enum SignalType
    {
        /// <summary>
        /// UNKNOWN is 0, so an unset Type reads as UNKNOWN. The Raman noise data containers do not
        /// import this namespace, so their SignalType key is a different type. Values are explicit,
        /// so adding members elsewhere in the list keeps existing numbers.
        /// </summary>
        UNKNOWN = 0,
        SIGNAL = 1,
        SCAN = 2,
        /// <summary>
        /// The highest defined value. Casting a larger number yields an unnamed value.
        /// </summary>
        TRACEPOINT = 3,
    }

    /// <summary>
    /// The Interface responsible for informing about and providing incoming signals.
    /// </summary>
    public interface ISignalInfo : IDisposable
    {
        /// <summary>
        /// Gets the Unique Id for this Signal.
        /// </summary>
        /// <returns>uid.</returns>
        string UniqueId { get; }

        /// <summary>
        /// Gets the underlying Device of the Signal.
        /// </summary>
        /// <returns>Reference to the underlying Device.</returns>
        ICL_BaseDevice Device { get; }

        /// <summary>
        /// Gets the Id of the Signal.
        /// </summary>
        /// <returns>Id of the Signal.</returns>
        int Id { get; }

        /// <summary>
        /// Gets the Type of the Signal.
        /// </summary>
        /// <returns>Type of the Signal.</returns>
        SignalType Type { get; }

        /// <summary>
        /// Gets the Name of the Signal given by the device.
        /// </summary>
        /// <returns>Name of the signal.</returns>
        string Name { get; }

        /// <summary>
        /// Gets the Unit of the Signal.
        /// </summary>
        /// <returns>Unit of the signal.</returns>
        string Unit { get; }

        /// <summary>
        /// Gets the Sampling Frequency of the Signal.
        /// </summary>
        /// <returns>Frequency of the Signal.</returns>
        double Frequency { get; }

        /// <summary>
        /// Gets the Observable used to receive Signal Data.
        /// </summary>
        /// <returns>Data Observable.</returns>
        IObservable<IO.LCSignalData> DataObservable { get; }
    }

    /// <summary>
    /// The Delegate used to inform subscribers about incoming LCSignalData.
    /// </summary>
    /// <param name="sender">The underlying device.</param>
    /// <param name="signal">The signal meta data.</param>
    /// <param name="signalData">The LCSignalData.</param>
    public delegate void SignalReceiver(ICL_BaseDevice sender, ISignalInfo signal, IO.LCSignalData signalData);
}
