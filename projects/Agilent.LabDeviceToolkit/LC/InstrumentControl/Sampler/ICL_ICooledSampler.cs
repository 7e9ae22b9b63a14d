namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// Interface for sampler providers that have a cooler implemented.
    /// </summary>
    public interface ICL_ICooledSampler
    {
        /// <summary>
        /// Gets the cooler.
        /// </summary>
        ICL_SamplerCooler Cooler { get; }
    }
}
