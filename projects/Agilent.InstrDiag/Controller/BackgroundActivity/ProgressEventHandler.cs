/*
 * Callback signature carrying an integer completion percentage and a status message.
 */
namespace Agilent.InstrDiag.Controller.BackgroundActivity
{
    public delegate void ProgressEventHandler(int percent, string message);
}
