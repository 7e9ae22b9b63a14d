/*
 * Stands in for a device that is known only by its id. The constructor splits the id into type and
 * serial through DeviceHelper. Every other ILabDevice member answers with a fixed empty, zero,
 * unknown or white value. The setters for firmware revision and status information discard what
 * they are given, and adding results, merging and saving do nothing.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace Agilent.InstrDiag.Data
{
    public class DeviceMissing : ILabDevice, INotifyPropertyChanged
    {
        private string type;
        private string serial;
        private List<string> details;

        /// <summary>
        /// devId goes to DeviceHelper unchanged, and only the parsed type and serial are kept;
        /// Details starts as an empty list rather than null.
        /// </summary>
        internal DeviceMissing(string devId)
        {
            this.type = DeviceHelper.GetDevType(devId);
            this.serial = DeviceHelper.GetDevSerial(devId);
            this.details = new List<string>();
        }


        public event PropertyChangedEventHandler PropertyChanged;


        public string Classification
        {
            get { return String.Empty; }
        }

        public List<string> Details
        {
            get { return details; }
            internal set { details = value; }
        }

        public List<string> EmfWarnings
        {
            // Each read returns a new list, so items a caller adds to it are not kept.
            get { return new List<string>(); }
        }

        public string FwRevision
        {
            get { return String.Empty; }
            set {  }
        }

        public String Name
        {
            get { return String.Empty; }
        }

        public ReadOnlyCollection<ILogResult> Results
        {
            get { return new ReadOnlyCollection<ILogResult>(new List<ILogResult>()); }
        }

        public string Serial
        {
            get { return serial; }
            internal set { serial = value; }
        }

        public int LicenseCount
        {
            get { return 0; }
        }

        public Status Status
        {
            get { return Status.UNKNOWN; }
        }

        public Color StatusColor
        {
            get { return Color.White; }
        }

        public List<string> StatusInformation
        {
            get { return new List<string>(); }
            set { }
        }

        public String Type
        {
            get { return type; }
            internal set { type = value; }
        }

        public String UniqueId
        {
            // Rebuilt on each read from the stored type and serial, so changing either through its
            // internal setter also changes this id.
            get { return DeviceHelper.GetDevId(type, serial); }
        }

        public Image DeviceImage
        {
            get { return Properties.Resources.DeviceMissing; }
        }

        public bool AddResult(ILogResult result)
        {
            // Returns false and stores nothing.
            return false;
        }

        public void MergeWith(ILabDevice mergeDev)
        {
            return;
        }

        public Stream Save()
        {
            return null;
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
