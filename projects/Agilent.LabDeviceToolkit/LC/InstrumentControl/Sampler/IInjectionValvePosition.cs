namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// Interface describing an injection valve position.
    /// </summary>
    public interface IInjectionValvePosition
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the localized name.
        /// </summary>
        string NameLocalized { get; }

        /// <summary>
        /// Gets the visibility.
        /// </summary>
        Visibility Visibility { get; }
    }
}
