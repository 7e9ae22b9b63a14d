/*
 * Holds one LCDeviceBase for subclasses, either newly created or shared with the caller that
 * supplies it.
 */
namespace Agilent.LabDeviceToolkit.LC
{
    public class LCDeviceComponentBase
    {
        protected LCDeviceBase mLCDevice;

        public LCDeviceComponentBase()
        {
            // This device has no driver or module yet, so its synchronous sends return null until
            // both are set.
            mLCDevice = new LCDeviceBase();
        }

        public LCDeviceComponentBase(LCDeviceBase lcDevice)
        {
            mLCDevice = lcDevice;
        }
    }
}
