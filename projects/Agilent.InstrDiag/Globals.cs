namespace Agilent.InstrDiag
{
    /// <summary>
    /// Globally accessible variables and methods for window-level objects to use
    /// </summary>
    internal class Globals
    {
        internal static bool ShowLicenseScreen = false;
        internal static string AppVersion = "";
        internal static bool ReviewMode = false;
        /// <summary>
        /// True when either system groups are enabled in settings or review mode is on, so review
        /// mode always shows them.
        /// </summary>
        internal static bool ShowSysGroups
        {
            get { return AppSet.Settings.ShowSystemGroups || AppSet.Settings.ReviewMode; }
        }

        //external access to to maximum systems per group.
        internal static int MaxSystemsPerSystemGroup = 25;
    }
}
