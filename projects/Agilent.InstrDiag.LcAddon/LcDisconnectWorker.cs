using Agilent.InstrDiag.Common;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// Background worker that closes the driver's connection and then raises WorkDone.
    /// </summary>
    public class LcDisconnectWorker : WorkerBase
    {
        private IIxteVexDevDrv devDrv;

        public LcDisconnectWorker(IIxteVexDevDrv devDrv)
        {
            this.ThreadName = "LcDisconnect Worker";

            this.devDrv = devDrv;
        }

        /// <summary>
        /// Gets Lc device drive instance.
        /// </summary>
        public IIxteVexDevDrv DeviceDriver
        {
            get { return devDrv; }
        }

        /// <summary>
        /// Overrides the base method that disconnects the device driver.
        /// Called from a background thread.
        /// </summary>
        protected override void ThreadConnect()
        {
            try
            {
                // A null driver or a driver that never connected is a no-op, not an error.
                if (devDrv != null && devDrv.Connection != null)
                {
                    devDrv.Connection.Disconnect();
                }
            }
            catch (System.Exception ex)
            {
                FileLogger.Write(LogCategory.Error, LogLevel.Error, "LcAddon", "LC disconnect failed", ex);
            }

            // Called after the try block, so WorkDone fires even when Disconnect threw.
            ThreadDone();
        }
    }
}
