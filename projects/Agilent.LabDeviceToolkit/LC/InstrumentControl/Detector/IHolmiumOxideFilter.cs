namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector
{
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.Data;
    using System.Threading;

    /// <summary>
    /// Interface for Filter to perform Holmium Oxide Filter Tests
    /// </summary>
    public interface IHolmiumOxideFilter
    {
        /// <summary>
        /// Performs the Holmium Oxide Test on the detector.
        /// </summary>
        /// <param name="token">A token that can be used to cancel.<see cref="CancellationToken"/>.</param>
        /// <returns>ICL_ReplyLoad containing the HolmiumOxideData or an error.</returns>
        ICL_ReplyLoad<HolmiumOxideData> PerformHolmiumOxideTest(CancellationToken token);
    }
}
