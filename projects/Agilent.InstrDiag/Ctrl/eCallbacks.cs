/*
 * Progress callback passing the sender, an integer progress value and a message.
 */
namespace Agilent.InstrDiag.Ctrl
{
    public delegate void DataProgress(object sender, int progress, string message);
}
