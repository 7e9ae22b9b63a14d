/*
 * Holds the settings and result buffers for one acquisition on one module.
 * DataAcquisitionActiveType decides which of the four result lists DataAcquisitionContainer fills:
 * MonitorValue fills DataAcqMonValues, MonitorSignal fills DataAcqMonSignals, RawDataSignal fills
 * DataAcqRawDataSignals and RawDataSpectrum fills DataAcqSpectrums. The Module is what incoming
 * data is matched against by its ModuleUniqueIdentifier. The constructor creates all lists empty,
 * starts with NoType and SwitchedOn false, so a new entry receives no data until a type is chosen.
 */
using Agilent.LabDeviceToolkit.IO;
using System.Collections.Generic;


namespace Agilent.LabDeviceToolkit.LC.Data
{
    class DataAcquisitionEntry
    {
        #region DataAcquistionMode
        /// <summary>
        /// NoType matches none of the container's branches, so an entry left at this value is
        /// skipped for all incoming data.
        /// </summary>
        public enum DataAcquistionType
        {
            NoType,
            MonitorValue,
            MonitorSignal,
            RawDataSignal,
            RawDataSpectrum,
        };




        #endregion DataAcquistionMode

        #region Member Variables

        /// <summary>
        /// Must be set before data arrives, since the container reads Module.ModuleUniqueIdentifier
        /// for every entry it checks.
        /// </summary>
        LC1100Module _Module;
        string _CuName;
        List<string> _SignalSet;
        string _SetCommand;

        bool _SwitchedOn;

        List<MonitorAcquisitionValue> _DataAcqMonValues;
        List<MonitorAcquisitionSignal> _DataAcqMonSignals;
        List<DataAcquisitionSpectrum> _DataAcqSpectrums;
        List<DataAcquisitionSignal> _DataAcqRawDataSignals;
        DataAcquistionType _DataAcquisitionType;

        #endregion Member Variables

        #region Constructors

        /// <summary>
        /// Lists are created here so the container can enumerate them without null checks; the
        /// setters below can still replace them, including with null.
        /// </summary>
        public DataAcquisitionEntry()
        {
            _SignalSet = new List<string>();
            _DataAcqMonSignals = new List<MonitorAcquisitionSignal>();
            _DataAcqMonValues = new List<MonitorAcquisitionValue>();
            _DataAcqRawDataSignals = new List<DataAcquisitionSignal>();
            _DataAcqSpectrums = new List<DataAcquisitionSpectrum>();
            _DataAcquisitionType = DataAcquistionType.NoType;
            _SwitchedOn = false;
        }

        #endregion Constructors

        #region Properties
        public string SetCommand
        {
            get { return _SetCommand; }
            set { _SetCommand = value; }
        }

        public List<MonitorAcquisitionValue> DataAcqMonValues
        {
            get { return _DataAcqMonValues; }
            set { _DataAcqMonValues = value; }
        }

        public List<MonitorAcquisitionSignal> DataAcqMonSignals
        {
            get { return _DataAcqMonSignals; }
            set { _DataAcqMonSignals = value; }
        }


        public List<DataAcquisitionSpectrum> DataAcqSpectrums
        {
            get { return _DataAcqSpectrums; }
            set { _DataAcqSpectrums = value; }
        }

        public List<DataAcquisitionSignal> DataAcqRawDataSignals
        {
            get { return _DataAcqRawDataSignals; }
            set { _DataAcqRawDataSignals = value; }
        }

        /// <summary>
        /// Set this to select which list receives data; only the list that matches the type is
        /// filled, the others stay untouched.
        /// </summary>
        public DataAcquistionType DataAcquisitionActiveType
        {
            get { return _DataAcquisitionType; }
            set { _DataAcquisitionType = value; }
        }

        public List<string> SignalSet
        {
            get { return _SignalSet; }
            set { _SignalSet = value; }
        }

        public string CuName
        {
            get { return _CuName; }
            set { _CuName = value; }
        }

        public LC1100Module Module
        {
            get { return _Module; }
            set { _Module = value; }
        }

        public bool SwitchedOn
        {
            get { return _SwitchedOn; }
            set { _SwitchedOn = value;}
        }
        #endregion Properties


    }
}
