namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// This interface defines StandardControl's events and properties
    /// needed when extending the ControlScreen with a new user controls.
    /// </summary>
    public interface IControlScreenStandardControl : IControlScreenControl
    {
        /// <summary>
        /// All members are plain strings; this interface enforces no format or parsing rule.
        /// </summary>
        string Format { get; set; }
        string Instruction { get; set; }
        string Query { get; set; }
        string Title { get; set; }
        string Tooltip { get; set; }
        string Setpoints { get; set; }
    }
}
