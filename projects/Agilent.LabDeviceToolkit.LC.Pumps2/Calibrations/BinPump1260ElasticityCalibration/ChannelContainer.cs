/*
 * Holds the calibration state for one pump drive: the channel, the drive index and its letter,
 * whether to calibrate, elasticity values, diagnostic data and a status result.
 * SetElasticityValues stores a list and at once rechecks monotony, so ElasticityIsMonotone always
 * reflects the last list set; before any list is set it is true from the constructor. SetStatus
 * writes into StatusResult, which must be assigned first.
 */
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Calibrations.BinPump1260ElasticityCalibration
{
    internal class ChannelContainer
    {
        public string DriveString { get; private set; }
        public int CCBL { get; set; }
        public int Drive { get; private set; }
        public bool ElasticityIsMonotone { get; private set; }
        public bool DoCalibration { get; set; }
        public PumpChannel ChannelToUse { get; set; }
        public List<ElasticityData> ElasticityValues { get; private set; }
        public List<DIAGElasticityData> EPTNData { get; set; }
        public DataResultValue StatusResult { get; set; }
        public ChannelContainer(PumpChannel channel, int drive)
        {
            ChannelToUse = channel;
            Drive = drive;
            // Drive 0 maps to "A"; every other value, including negatives, maps to "B".
            DriveString = drive == 0 ? "A" : "B";
            DoCalibration = true;
            ElasticityIsMonotone = true;

        }
        /// <summary>
        /// Monotone here means non-increasing: the scan stops at the first entry larger than the
        /// one before, so 5.0, 4.2, 4.5 fails at the third. Empty or single-entry lists pass.
        /// ElasticityValues must already be set.
        /// </summary>
        private bool CheckElasticityMonotony()
        {
            ElasticityIsMonotone = true;
            for (int index = 0; index < ElasticityValues.Count - 1; index++)
            {
                if (ElasticityValues[index + 1].Elasticity > ElasticityValues[index].Elasticity)
                {
                    ElasticityIsMonotone = false;
                    break;
                }
            }
            return ElasticityIsMonotone;
        }

        public void SetStatus(string status)
        {
            StatusResult.ValueStr = status;
        }



        internal void SetElasticityValues(List<ElasticityData> calculated)
        {
            ElasticityValues = calculated;
            CheckElasticityMonotony();
        }
    }
}
