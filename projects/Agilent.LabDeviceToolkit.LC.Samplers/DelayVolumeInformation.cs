using System.Collections.Concurrent;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// To provide data that gives information about the Pump Gradient Delay Volume being configured
    /// </summary>
    public class DelayVolumeInformation
    {
        private string _detectorUniqueIdentifier;
        private LCDeviceBase.DeviceInt _delayTimeInMilliSec;
        private LCDeviceBase.DeviceInt _delayVolume;
        /// <summary>
        /// Configured and Saved are independent flags; the setters link neither to the other nor to
        /// the delay values.
        /// </summary>
        private bool _configured = false;
        private bool _saved;

        /// <summary>
        /// Getter/Setter to know whether DelayVolume or DelayTimeInMinute is saved to pump.
        /// </summary>
        public bool Saved
        {
            get
            {
                return _saved;
            }
            set
            {
                _saved = value;
            }
        }

        /// <summary>
        /// Getter for Detector Unique Identifier.
        /// </summary>
        public string DetectorUniqueIdentifier
        {
            get { return _detectorUniqueIdentifier; }
        }

        /// <summary>
        /// Getter/Setter for DelayTimeInMilliSec value
        /// </summary>
        public LCDeviceBase.DeviceInt DelayTimeInMilliSec
        {
            get { return _delayTimeInMilliSec; }
            set
            {
                // The assignment is skipped when the incoming DeviceInt compares equal, so the
                // stored instance is kept.
                if (_delayTimeInMilliSec != value)
                {
                    _delayTimeInMilliSec = value;
                }
            }
        }

        /// <summary>
        /// Getter/Setter for DelayVolume value
        /// </summary>
        public LCDeviceBase.DeviceInt DelayVolume
        {
            get { return _delayVolume; }
            set
            {
                // Equal values leave the existing DeviceInt in place rather than swapping
                // references.
                if (_delayVolume != value)
                {
                    _delayVolume = value;
                }
            }
        }

        /// <summary>
        /// Getter/Setter to know whether delay volume is configured at detector or not
        /// </summary>
        public bool Configured
        {
            get { return _configured; }
            set { _configured = value; }
        }

        /// <summary>
        /// Constructor to initialize the DetectorUniqueIdentifier
        /// </summary>
        /// <param name="detectorUniqueIdentifier">DetectorUniqueIdentifier</param>
        public DelayVolumeInformation(string detectorUniqueIdentifier)
        {
            // The identifier is fixed at construction and has no setter, so it keys this instance
            // to one detector for its lifetime.
            _detectorUniqueIdentifier = detectorUniqueIdentifier;
            // Both values start as fresh DeviceInt objects with Modified false, so nothing counts
            // as changed until a caller sets it.
            _delayTimeInMilliSec = new LCDeviceBase.DeviceInt();
            // Range is zero to int.MaxValue in milliseconds; negative delay times fall outside
            // Min.
            _delayTimeInMilliSec.Min = 0;
            _delayTimeInMilliSec.Max = int.MaxValue;
            _delayTimeInMilliSec.Unit = Units.Milliseconds;
            _delayTimeInMilliSec.Modified = false;

            // Same range as the delay time, but in microliters.
            _delayVolume = new LCDeviceBase.DeviceInt();
            _delayVolume.Min = 0;
            _delayVolume.Max = int.MaxValue;
            _delayVolume.Unit = Units.Microliter;
            _delayVolume.Modified = false;
        }
    }
}
