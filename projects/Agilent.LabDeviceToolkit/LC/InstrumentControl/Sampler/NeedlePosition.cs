namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// The available neeedle positions.
    /// </summary>
    public enum NeedlePosition
    {
        /// <summary>
        /// Alternating is 0, so it is the default position.
        /// </summary>
        Alternating = 0,
        Left = 1,
        Right = 2,
    }
}
