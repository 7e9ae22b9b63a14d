namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Defines how to describe a connectivity.
    /// </summary>
    public interface IConnectable
    {
        /// <summary>
        /// Gets or sets a connection.
        /// </summary>
        IConnect Connection { get; set; }
    }
}
