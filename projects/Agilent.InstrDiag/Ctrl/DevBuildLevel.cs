namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>
    /// The kind of build, as held by <see cref="AppSet.DevBuild"/> (0 is a release). 1 to 4 are the
    /// names <see cref="Settings.AppName"/> gives; the others are older numbers that no build carries now.
    /// </summary>
    public enum DevBuildLevel
    {
        DEV = 1,
        TESTING = 2,
        BETA = 3,
        NIGHTLY = 4,
        ENGINEERING = 5,
        QUALIFICATION = 6,
        PREVIEW = 7
    }
}
