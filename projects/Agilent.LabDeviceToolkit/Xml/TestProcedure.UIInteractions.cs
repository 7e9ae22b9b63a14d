/*
 * Raises Procedure_HideCurrentMessageBoxes, if anyone subscribed, so listeners can hide the
 * current message box.
 */
namespace Agilent.LabDeviceToolkit.Xml
{
    public partial class TestProcedure
    {
        #region ui interaction
        public void HideCurrentMessageBox()
        {
            Procedure_HideCurrentMessageBoxes?.Invoke();
        }

        #endregion
    }
}
