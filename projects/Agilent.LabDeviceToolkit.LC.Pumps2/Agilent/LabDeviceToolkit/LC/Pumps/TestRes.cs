/*
 * Holds boolean option flags and an optional purge-channel array; the constructor calls Clear, so
 * a new instance and a cleared one start out the same.
 */
using System.Windows.Forms;
namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    internal class TestRes
    {
        public bool Purge;
        public bool Run;
        public bool PressureObservation;
        public bool ShowOpenPurgeValveDialog;
        public bool DoRestore;
        public bool[] ConfiguredPurgeChannels;
        public TestRes()
        {
            Clear();
        }
        public void Clear()
        {
            Run = false;
            Purge = false;
            PressureObservation = false;
            // Unlike the other flags, these two reset to true.
            ShowOpenPurgeValveDialog = true;
            DoRestore = true;
            // After Clear the array is null, so readers must check before indexing it.
            ConfiguredPurgeChannels = null;
        }
    }
}
