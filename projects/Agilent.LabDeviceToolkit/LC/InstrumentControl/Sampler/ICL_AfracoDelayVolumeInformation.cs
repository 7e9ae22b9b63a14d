/*
 * Holds one detector's delay time and delay volume as bounded device integers, with flags for
 * whether the values came from the device and whether they were saved. The sampler fills an
 * instance from a device reply and writes back only values flagged as modified.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    public class ICL_AfracoDelayVolumeInformation
    {
        private string _detectorUniqueIdentifier;
        private DeviceInt _delayTimeInMilliSec;
        private DeviceInt _delayVolume;

        private bool _configured;

        private bool _saved;
        /// <summary>
        /// Set by the sampler's save call: true only after an accepted write, false when nothing
        /// needed writing.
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

        public string DetectorUniqueIdentifier
        {
            get
            {
                return _detectorUniqueIdentifier;
            }
        }

        /// <summary>
        /// The setter only swaps the reference and sets no flag; the save path reads Modified from
        /// the DeviceInt held here.
        /// </summary>
        public DeviceInt DelayTimeInMilliSec
        {
            get
            {
                return _delayTimeInMilliSec;
            }
            set
            {
                if (_delayTimeInMilliSec != value)
                {
                    _delayTimeInMilliSec = value;
                }
            }
        }

        public DeviceInt DelayVolume
        {
            get
            {
                return _delayVolume;
            }
            set
            {
                if (_delayVolume != value)
                {
                    _delayVolume = value;
                }
            }
        }

        /// <summary>
        /// Set to true by the sampler when the device returned values; a new instance starts false.
        /// </summary>
        public bool Configured
        {
            get
            {
                return _configured;
            }
            set
            {
                _configured = value;
            }
        }

        /// <summary>
        /// Both values start bounded to 0 through Int32.MaxValue, with Modified false and units of
        /// ms and ml. The sampler may change the volume unit after construction.
        /// </summary>
        public ICL_AfracoDelayVolumeInformation(string detectorUniqueIdentifier)
        {
            _detectorUniqueIdentifier = detectorUniqueIdentifier;

            _delayTimeInMilliSec = new DeviceInt();
            _delayTimeInMilliSec.Min = 0;
            _delayTimeInMilliSec.Max = Int32.MaxValue;
            _delayTimeInMilliSec.Unit = Strings.Unit_ms;
            _delayTimeInMilliSec.Modified = false;

            _delayVolume = new DeviceInt();
            _delayVolume.Min = 0;
            _delayVolume.Max = Int32.MaxValue;
            _delayVolume.Unit = Strings.Unit_ml;
            _delayVolume.Modified = false;
        }
    }
}
