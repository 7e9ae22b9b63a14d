namespace Agilent.LabDeviceToolkit.LC
{
    using System;
    using System.Windows.Forms;
    using System.Threading;
    using Agilent.LabDeviceToolkit.IO;

    #region Public Delegates

    /// <summary>
    /// Used to set up the GUI appropriate for a locked instrument, and switch back.
    /// If set, the control provided should hide its content
    /// and be a container for the control set later.
    /// </summary>
    /// <param name="showMessage">Boolean, true = show 'instrument is locked' control, false = hide it.</param>
    public delegate void SetInstrumentLockedMessageVisibleDelegate(bool showMessage);

    /// <summary>
    /// Lock state of an instrument.
    /// </summary>
    internal enum InstrumentLockState
    {
        /// <summary>
        /// No explicit values, so members number from zero in declaration order; inserting one
        /// shifts the later ones.
        /// </summary>
        Available,
        Occupied,
        Busy, 
        Unknown,
        Connected
    }

    /// <summary>
    /// Result of an attempt to connect to an instrument.
    /// </summary>
    internal enum InstrumentConnectResult
    {
        /// <summary>
        /// Unknown is 0 and so is the default value of this enum.
        /// </summary>
        Unknown,
        AlreadyConnected,
        ConnectFailed,
        Connected,
        ErrorDuringConnect,
        Timeout,
        LockedByAnotherController
    }
    #endregion
}
