namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService
{
    using System.Drawing;

    /// <summary>
    /// The service info interface.
    /// </summary>
    public interface IRemoteServiceDeviceInfo
    {
        /// <summary>
        /// Gets the device name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the image of the device.
        /// </summary>
        Image Picture { get; }

        /// <summary>
        /// Gets the color of the status (green, yellow or red).
        /// </summary>
        Color StatusColor { get; }

        /// <summary>
        /// Gets the status text.
        /// </summary>
        string StatusText { get; }
    }
}
