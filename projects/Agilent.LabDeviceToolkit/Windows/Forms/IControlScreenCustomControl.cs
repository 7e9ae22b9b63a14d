namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// This interface defines CustomControl's events and properties
    /// needed when extending the ControlScreen with a new user controls.
    /// </summary>
    public interface IControlScreenCustomControl : IControlScreenControl
    {
        // the custom control has to be bound to an instrument
        object Instrument { get; set; }
        /// <summary>
        /// Item is an untyped object like Instrument, so handlers must cast it.
        /// </summary>
        object Item { get; set; }
    }
}
