using System;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Defines how to perform connecting, disconnecting and transferring data between units.
    /// </summary>
    public interface IConnect
    {
        /// <summary>
        /// Regardless of other conditions, check if IConnect shows as being connected.
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// Connection state.
        /// </summary>
        ConnectionState State { get; }

        /// <summary>
        /// Connection string.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Connection timeout.
        /// </summary>
        int TimeoutInterval { get; set; }

        /// <summary>
        /// Check whether the stream supports writing.
        /// </summary>
        bool CanWrite { get; }

        /// <summary>
        /// Check whether the stream supports reading.
        /// </summary>
        bool CanRead { get; }

        /// <summary>
        /// Reads data from a stream and write it into buffer.
        /// </summary>
        /// <param name="buffer">The buffer to write the data.</param>
        /// <param name="index">The starting point in the buffer at which to begin writing.</param>
        /// <param name="count">The number of bytes read.</param>
        int Read(byte[] buffer, int index, int count);

        /// <summary>
        /// Reads all of the data from a stream as one string.
        /// </summary>
        /// <returns>All data in the medium as a string.</returns>
        string Read();

        /// <summary>
        /// Writes buffer to a stream.
        /// </summary>
        /// <param name="buffer">The buffer to read from.</param>
        /// <param name="index">The starting point in buffer at which to begin reading.</param>
        /// <param name="count">The number of bytes to be written to the stream.</param>
        void Write(byte[] buffer, int index, int count);

        /// <summary>
        /// Writes data to the stream.
        /// </summary>
        /// <param name="data">The buffer to read from.</param>
        void Write(string data);

        /// <summary>
        /// Turns on connection capabilities. If already enabled, the connection is reinitialized.
        /// </summary>
        bool Connect();

        /// <summary>
        /// Turns off connection capabilities. If already disabled, a call to this method will have no effect.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Occurs when a timeout occurred while receiving data from the source.
        /// </summary>
        event EventHandler<ConnectEventArgs> ConnectionTimeout;

        /// <summary>
        /// Occurs when new data has been received from the source.
        /// </summary>
        event EventHandler<ConnectEventArgs> DataReceived;

        /// <summary>
        /// Occurs when new data has been transmitted to the source.
        /// </summary>
        event EventHandler<ConnectEventArgs> DataSent;

        /// <summary>
        /// Occurs when the connection state has changed.
        /// </summary>
        event EventHandler<ConnectStateEventArgs> StateChanged;
    }
}
