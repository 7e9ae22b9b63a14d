using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// store test response data during tests
    /// </summary>
    internal class TestRes
    {
        public bool Purge;
        public bool Run;
        public bool PressureObservation;
        public bool ShowOpenPurgeValveDialog;
        /// <summary>
        /// Indicates whether shall the pump Restore after the test
        /// </summary>
        public bool DoRestore;

        public bool[] ConfiguredPurgeChannels;

        public TestRes() { Clear(); }

        public void Clear()
        {
            Run = false;
            Purge = false;
            PressureObservation = false;
            // Unlike the other flags, the purge-valve prompt and restore default to on after every
            // reset.
            ShowOpenPurgeValveDialog = true;
            DoRestore = true;
            // A reset leaves this null, not an empty array.
            ConfiguredPurgeChannels = null;
        }
    }
}
