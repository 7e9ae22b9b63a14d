/*
 * Declares CheckNavNext, a boolean check implemented by data-sharing enable wizard pages.
 */
namespace Agilent.InstrDiag.View.Screens.Config.DataSharing
{
    interface IDataSharingEnableWizardPage
    {
        bool CheckNavNext();
    }
}
