namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Screen action callback codes.
    /// </summary>
    public enum ScreenActions
    {
        /// <summary>
        /// Screen title changed.
        /// </summary>
        TitelChanged = 1,

        /// <summary>
        /// Screen leaved.
        /// </summary>
        LeaveScreen,

        /// <summary>
        /// Screen shown externally
        /// </summary>
        ShowExternal
    }
}
