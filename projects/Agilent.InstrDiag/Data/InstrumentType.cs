/*
 * Holds one instrument's stored settings and its runtime state, and keeps two device collections
 * in step: devicesRef, the ordered ids that are serialized, and devicesList, the device objects
 * loaded in memory. LoadDevices rebuilds devicesList from the ids through FileController and
 * LabAddons. UpdateDevices, AddDevice and RemoveDevice change both collections, while FreeDevices
 * empties only the loaded list. Every change raises PropertyChanged, using the pseudo-names
 * "DeviceAdded" or "DeviceRemoved" for device changes, and a status change also raises
 * StatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.Data
{
    /// <summary>
    /// An instrument of a lab system as the data file stores it: its name, driver type, address
    /// and the ids of its devices. The loaded devices, the add-on's control and the status live
    /// only while the program runs.
    /// </summary>
    [Serializable]
    public class InstrumentType : INotifyPropertyChanged, ILabInstrument
    {
        /// <summary>
        /// The field: target puts the attribute on the compiler-made delegate field, so binary
        /// serialization skips the subscribers instead of trying to store them.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [field: NonSerialized]
        public event EventHandler StatusChanged;

        private string instrName = string.Empty;
        private string instrType = string.Empty;
        private string instrAddress = string.Empty;
        private string instrDescription = string.Empty;
        private string instrContact = string.Empty;
        private bool instrReconnect;
        /// <summary>
        /// Serialized through DevicesRef, whose setter keeps it non-null; the loops and lookups
        /// here rely on that.
        /// </summary>
        private List<string> devicesRef = new List<string>();

        /// <summary>
        /// Runtime only: LoadDevices rebuilds it from devicesRef, and UpdateDevices and LoadDevices
        /// replace it with a new list rather than editing it in place.
        /// </summary>
        [NonSerialized]
        private List<ILabDevice> devicesList = new List<ILabDevice>();
        [NonSerialized]
        private IInstrumentAdapter control;
        private Status instrStatus = Status.Offline;
        /// <summary>
        /// Time of the last status change; it starts at construction time, when the status is
        /// Offline.
        /// </summary>
        private DateTime instrStatusSince = DateTime.Now;

        public InstrumentType()
        {
        }

        public InstrumentType(string instrName)
        {
            this.instrName = instrName;
        }

        /// <summary>
        /// The delegate is copied to a local first, so a handler removed between the null check and
        /// the call cannot lead to a null call. It is also used with names that are not properties,
        /// "DeviceAdded" and "DeviceRemoved".
        /// </summary>
        protected internal void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region stored

        public string InstrName
        {
            get { return instrName; }
            set
            {
                // Raises the event only on a real change; string != compares by value, so
                // assigning an equal string raises nothing. The other stored setters follow the
                // same pattern.
                if (instrName != value)
                {
                    instrName = value;
                    RaisePropertyChanged("InstrName");
                }
            }
        }

        public string InstrType
        {
            get { return instrType; }
            set
            {
                if (instrType != value)
                {
                    instrType = value;
                    RaisePropertyChanged("InstrType");
                }
            }
        }

        public string InstrAddress
        {
            get { return instrAddress; }
            set
            {
                if (instrAddress != value)
                {
                    instrAddress = value;
                    RaisePropertyChanged("InstrAddress");
                }
            }
        }

        public string InstrDescription
        {
            get { return instrDescription; }
            set
            {
                if (instrDescription != value)
                {
                    instrDescription = value;
                    RaisePropertyChanged("InstrDescription");
                }
            }
        }

        public string InstrContact
        {
            get { return instrContact; }
            set
            {
                if (instrContact != value)
                {
                    instrContact = value;
                    RaisePropertyChanged("InstrContact");
                }
            }
        }

        public bool InstrReconnect
        {
            get { return instrReconnect; }
            set
            {
                if (instrReconnect != value)
                {
                    instrReconnect = value;
                    RaisePropertyChanged("InstrReconnect");
                }
            }
        }

        /// <summary>
        /// Ids (see <see cref="DeviceHelper.GetDevId(string, string)"/>) of the devices of this
        /// instrument, in display order.
        /// </summary>
        [XmlArrayItem("Device", IsNullable = false)]
        public List<string> DevicesRef
        {
            get { return devicesRef; }
            // Null is replaced, so SelectedDev, Contains and the loops over devicesRef never meet
            // a null list.
            set { devicesRef = value ?? new List<string>(); }
        }

        #endregion

        #region run time

        /// <summary>
        /// Folder of the device files; set by the data that holds this instrument.
        /// </summary>
        [XmlIgnore]
        public string DataPath { get; set; }

        [XmlIgnore]
        public Status InstrStatus
        {
            get { return instrStatus; }
            set
            {
                // Setting the same status again leaves InstrStatusSince unchanged. On a change,
                // the time is stamped before either event, so handlers read the new time, and
                // PropertyChanged fires before StatusChanged.
                if (instrStatus != value)
                {
                    instrStatus = value;
                    instrStatusSince = DateTime.Now;
                    RaisePropertyChanged("InstrStatus");
                    StatusChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        [XmlIgnore]
        public DateTime InstrStatusSince
        {
            get { return instrStatusSince; }
        }

        [XmlIgnore]
        [Obsolete("Don´t use there is no serial of the Instrument. You should use the ILabDevice!")]
        public string InstrSerial
        {
            // Always empty; serials belong to the devices.
            get { return string.Empty; }
        }

        [XmlIgnore]
        public string SelectedDev
        {
            // First id in display order, or an empty string when the instrument has no devices.
            get { return devicesRef.Count > 0 ? devicesRef[0] : string.Empty; }
        }

        [XmlIgnore]
        public IInstrumentAdapter Control
        {
            get { return control; }
            set
            {
                if (control != value)
                {
                    control = value;
                    RaisePropertyChanged("Control");
                }
            }
        }

        /// <summary>
        /// The devices loaded or connected now.
        /// </summary>
        [XmlIgnore]
        public List<ILabDevice> DevicesList
        {
            // Returns the live list: edits made through it raise no events and leave devicesRef
            // unchanged.
            get { return devicesList; }
        }

        [XmlIgnore]
        public ReadOnlyCollection<ILabDevice> InstrDevList
        {
            // The wrapper follows later edits of the same list. UpdateDevices and LoadDevices swap
            // in a new list, though, so a wrapper taken earlier keeps showing the old devices.
            get { return devicesList.AsReadOnly(); }
        }

        [XmlIgnore]
        public ReadOnlyCollection<string> InstrDevRefList
        {
            get { return devicesRef.AsReadOnly(); }
        }

        #endregion

        #region devices

        public ILabDevice GetDevice(string deviceType, string deviceSerial)
        {
            // Matches on both type and serial and returns the first match, or null when there is
            // none.
            return devicesList.Find(dev => dev.Type == deviceType && dev.Serial == deviceSerial);
        }

        /// <summary>
        /// Takes the given devices as this instrument's devices, in their order.
        /// </summary>
        /// <returns>False if the instrument held just these devices already.</returns>
        public bool UpdateDevices(List<ILabDevice> devices)
        {
            List<string> ids = devices.ConvertAll(dev => DeviceHelper.GetDevId(dev.Type, dev.Serial));
            // Counts as unchanged only when both counts match and every position holds the same id
            // and the very same device object, since == on the interface compares references.
            bool same = ids.Count == devicesRef.Count && devices.Count == devicesList.Count;
            for (int i = 0; same && i < ids.Count; i++)
            {
                same = ids[i] == devicesRef[i] && devices[i] == devicesList[i];
            }
            if (same)
            {
                return false;
            }

            // The event name depends only on the count compared with the old loaded list: 3 loaded
            // and 2 given gives "DeviceRemoved", while 3 loaded and 3 other devices given gives
            // "DeviceAdded".
            bool removed = devices.Count < devicesList.Count;
            // Copied, so later edits to the caller's list do not change this instrument.
            devicesList = new List<ILabDevice>(devices);
            devicesRef = ids;
            RaisePropertyChanged(removed ? "DeviceRemoved" : "DeviceAdded");
            return true;
        }

        public void AddDevice(ILabDevice labDev)
        {
            // Appends after the last loaded device.
            AddDevice(labDev, devicesList.Count);
        }

        public void AddDevice(ILabDevice labDev, int position)
        {
            string id = DeviceHelper.GetDevId(labDev.Type, labDev.Serial);
            // Any device with the same type and serial is taken out first, so adding it again
            // moves it instead of listing it twice.
            devicesList.RemoveAll(dev => dev.Type == labDev.Type && dev.Serial == labDev.Serial);
            // The position is clamped to the list as it is after the removal: with 3 devices, 10
            // inserts at 3 and -1 inserts at 0.
            devicesList.Insert(Math.Max(0, Math.Min(position, devicesList.Count)), labDev);
            // An id that is already present keeps its place, so the id order and the device order
            // can differ afterwards.
            if (!devicesRef.Contains(id))
            {
                devicesRef.Insert(Math.Max(0, Math.Min(position, devicesRef.Count)), id);
            }
            RaisePropertyChanged("DeviceAdded");
        }

        public void RemoveDevice(string deviceType, string deviceSerial)
        {
            // Removes every loaded match but only the first equal id, and raises the event even
            // when nothing matched.
            devicesList.RemoveAll(dev => dev.Type == deviceType && dev.Serial == deviceSerial);
            devicesRef.Remove(DeviceHelper.GetDevId(deviceType, deviceSerial));
            RaisePropertyChanged("DeviceRemoved");
        }

        /// <summary>
        /// Hands each result to the device it was measured on; results of devices this instrument
        /// does not hold are dropped.
        /// </summary>
        public void AddLog(List<ILogResult> logs)
        {
            foreach (ILogResult log in logs)
            {
                GetDevice(log.DeviceType, log.DeviceSerial)?.AddResult(log);
            }
        }

        /// <summary>
        /// Lets go of the loaded devices; their ids stay, so <see cref="LoadDevices"/> brings them back.
        /// </summary>
        public void FreeDevices()
        {
            // devicesRef is left as it is, and the event is raised even when the list was already
            // empty.
            devicesList.Clear();
            RaisePropertyChanged("DeviceRemoved");
        }

        /// <summary>
        /// Loads every referenced device from its file in <see cref="DataPath"/>; the add-on
        /// creates one that its file does not give.
        /// </summary>
        public void LoadDevices()
        {
            List<ILabDevice> loaded = new List<ILabDevice>();
            foreach (string id in devicesRef)
            {
                // Type and serial are split back out of the id that GetDevId built.
                ILabDevice dev = FileController.Instance.LoadDevice(this, DeviceHelper.GetDevType(id), DeviceHelper.GetDevSerial(id));
                // A DeviceMissing result is replaced by the add-on's device for this instrument
                // type, so the list ends with one entry per id, in id order.
                loaded.Add(dev is DeviceMissing ? LabAddons.CreateDevice(instrType, id) : dev);
            }
            // Swapped in only once every device is loaded; the old list object is not cleared.
            devicesList = loaded;
            RaisePropertyChanged("DeviceAdded");
        }

        #endregion
    }
}
