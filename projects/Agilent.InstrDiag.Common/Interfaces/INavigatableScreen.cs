namespace Agilent.InstrDiag.Common.Interfaces
{
    /// <summary>
    /// Needet for DLL screens (in plugin subdirectories) to use the navigation features of the main form (Navigate to screen, display notifications).
    /// </summary>
    public interface INavigatableScreen
    {
        /// <summary>
        /// Called by the main form when navigating to this screen with corresponding parameters.
        /// </summary>
        /// <param name="data">The parameters.</param>
        void ApplyNavigationParameter(object[] data);
    }
}
