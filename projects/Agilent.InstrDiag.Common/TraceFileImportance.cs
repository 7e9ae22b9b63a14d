namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Importance of a trace file configuration item.
    /// </summary>
    public enum TraceFileImportance
    {
        /// <summary>
        /// Lower values mean more important; code that orders items by importance relies on this
        /// numeric order.
        /// </summary>
        Mandatory = 0,
        Recommended = 1,
        Optional = 2,
        Unnecessary = 3
    }
}
