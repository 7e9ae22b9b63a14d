using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// A process-wide registry of LCDeviceBase instances, used to relay property changes between
    /// views.
    /// </summary>
    public sealed class LCDeviceBaseObserver
    {
        static readonly LCDeviceBaseObserver instance = new LCDeviceBaseObserver();
        private List<LCDeviceBase> mLCDevices;

        /// <summary>
        /// The explicit static constructor keeps the instance from being created before the type is
        /// first used.
        /// </summary>
        static LCDeviceBaseObserver()
        {
        }

        private LCDeviceBaseObserver()
        {
            mLCDevices = new List<LCDeviceBase>();
        }

        /// <summary>
        /// Raises the PropertyChanged event for all lc devices with exception for the sender
        /// Normally used in multiple GUI environments
        /// </summary>
        /// <param name="sender">The LCDevice that actually notifies the property change</param>
        /// <param name="propertyName">The name of the property that was changed</param>
        public void RaisePropertyChangedEvent(LCDeviceBase sender, string propertyName)
        {
            lock (mLCDevices)
            {
                // Iterates over a snapshot so handlers can add or remove devices without breaking
                // enumeration. A failing handler does not stop the others, and the sender is
                // skipped by reference.
                foreach (LCDeviceBase lcDevice in mLCDevices.ToArray())
                {
                    try
                    {
                        if (lcDevice != sender)
                        {
                            lcDevice.RaisePropertyChangedEvent(propertyName);
                        }
                    }
                    catch { }
                }
            }
        }

        public void AddLCDevice(LCDeviceBase lcDevice)
        {
            lock (mLCDevices)
            {
                mLCDevices.Add(lcDevice);
            }
        }

        public void RemoveLCDevice(LCDeviceBase lcDevice)
        {
            lock (mLCDevices)
            {
                mLCDevices.Remove(lcDevice);
            }
        }

        public static LCDeviceBaseObserver Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
