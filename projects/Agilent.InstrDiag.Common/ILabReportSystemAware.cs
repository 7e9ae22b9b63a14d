namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Reports implementing this receive the current lab system through its setter.
    /// </summary>
    public interface ILabReportSystemAware
    {
        /// <summary>
        /// Current LabSystem.
        /// </summary>
        ILabSystem LabSystem { get; set; }
    }
}
