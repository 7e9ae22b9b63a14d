/*
 * Snapshot of an upload's percent progress, state and remaining time, filled by
 * UploadCuData.CreateProgress.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.UploadCU
{
    public class UploadProgressInfo
    {
        public Int32 Progress { get; internal set; }
        public UploadCuData.States State { get; internal set; }
        public TimeSpan Remaining { get; set; }
    }
}
