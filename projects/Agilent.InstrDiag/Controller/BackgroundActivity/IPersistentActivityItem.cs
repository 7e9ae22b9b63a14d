/*
 * Lets an activity item restore its state from bytes and save it to bytes.
 */
namespace Agilent.InstrDiag.Controller.BackgroundActivity
{
    public interface IPersistentActivityItem
    {
        void Load(byte[] data);
        byte[] Save();
    }
}
