namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Defines the state of connection.
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// Denotes connecting.
        /// </summary>
        ConnectPending,

        /// <summary>
        /// Denotes connected.
        /// </summary>
        Connected,

        /// <summary>
        /// Denotes disconnecting.
        /// </summary>
        DisconnectPending,

        /// <summary>
        /// Denotes not connected.
        /// </summary>
        Disconnected,

        /// <summary>
        /// Denotes writing data.
        /// </summary>
        Writing,

        /// <summary>
        /// Denotes reading data.
        /// </summary>
        Reading,

        /// <summary>
        /// Denotes polling for data.
        /// </summary>
        Polling,
        ErrorAccess,

        /// <summary>
        /// Denotes unknown state.
        /// </summary>
        Unknown
    }
}
