/*
 * Declares ChangeType, naming kinds of change, and LABranch, naming branch choices from the
 * running installation to nightly.
 */
namespace Agilent.InstrDiag.Ctrl
{
    public enum ChangeType
    {
        /// <summary>
        /// Members count up from 1, so System is 7; later members take fixed multiples of ten.
        /// </summary>
        ApplicationLoaded = 1, AppData, InitializeScreen, ShowDevice, SourceDataChanged, Some, System,
        Initial = 10,
        SystemCount = 20,
        SystemDetails = 30,
        SystemSelection = 40,
        NewLog = 50,
        EMFChanged = 60,
        ProductLevel = 70
    }

    public enum LABranch
    {
        RUNNING_INSTALLATION,
        STABLE,
        BETA,
        NIGHTLY
    }
}
