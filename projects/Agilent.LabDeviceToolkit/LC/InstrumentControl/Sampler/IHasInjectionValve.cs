namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// Interface for samplers that contain an injection valve to be queried.
    /// </summary>
    public interface IHasInjectionValve
    {
        /// <summary>
        /// Gets the sampler's injection valve.
        /// </summary>
        IInjectionValve InjectionValve { get; }
    }
}
