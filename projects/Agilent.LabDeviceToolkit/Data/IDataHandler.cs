namespace Agilent.LabDeviceToolkit.Data
{
    /// <summary>
    /// Defines a mechanism for controlling how data is read and written.
    /// </summary>
    public interface IDataHandler
    {
        /// <summary>
        /// Gets a value indicating whether the IO agent can read.
        /// </summary>
        bool CanRead { get; }

        /// <summary>
        /// Gets a value indicating whether the IO agent can write.
        /// </summary>
        bool CanWrite { get; }

        /// <summary>
        /// Gets a value indicating whether the IO agent can seek.
        /// </summary>
        bool CanSeek { get; }

        /// <summary>
        /// Opens the communication channel.
        /// </summary>
        /// <param name="connectionString">Connection parameters.</param>
        void Open(string connectionString);

        /// <summary>
        /// Closes down the IO agent and releases any resources used.
        /// </summary>
        void Close();

        /// <summary>
        /// Force all pending writes to the IO agent.
        /// </summary>
        void Flush();

        /// <summary>
        /// Reads the data.
        /// </summary>
        /// <returns>Data retrieved.</returns>
        string Read();

        /// <summary>
        /// Writes the data.
        /// </summary>
        /// <param name="data">Data to be written.</param>
        void Write(string data);

        /// <summary>
        /// Seeks the specific position.
        /// </summary>
        /// <param name="position">Position to seek.</param>
        void Seek(int position);
    }
}
