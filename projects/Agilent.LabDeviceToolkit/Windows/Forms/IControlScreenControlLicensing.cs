using System;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// This interface defines license feature events and properties
    /// needed when extending the ControlScreen with a new user controls.
    /// </summary>
    public interface IControlScreenControlLicensing
    {
        /// <summary>
        /// The level is a free string; this interface sets no allowed values or order.
        /// </summary>
        string CurrentProductLevel { get; set; }
        event EventHandler<ProductLevelEventArgs> QueryProductLevel;
    }
}
