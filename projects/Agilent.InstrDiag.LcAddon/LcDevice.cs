using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.UI;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// One module of an LC system as the program keeps it: what the module told when connected
    /// (name, type, serial, firmware, configuration) and its status, and the results logged for it.
    /// The add-on stores it as XML with its results (LcInstrumentAddon.SaveLabDevice/LoadLabDevice).
    /// </summary>
    [Serializable]
    public class LcDevice : ILabDevice
    {
        private string name = string.Empty;
        private string fwRevision = string.Empty;
        private Status status = Status.Offline;
        private List<string> details = new List<string>();
        private List<string> emfWarnings = new List<string>();
        private List<string> statusInformation = new List<string>();
        [NonSerialized]
        private List<ILogResult> results = new List<ILogResult>();
        [NonSerialized]
        private Image deviceImage;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public LcDevice()
        {
            Type = string.Empty;
            Serial = string.Empty;
            Series = string.Empty;
            Classification = string.Empty;
            Options = string.Empty;
            HwConfiguration = string.Empty;
            OType = string.Empty;
        }

        public string Name
        {
            get { return name; }
            set { SetField(ref name, value, "Name"); }
        }

        public string Type { get; set; }
        public string Serial { get; set; }
        public string Series { get; set; }
        public string Classification { get; set; }
        public string Options { get; set; }
        public string HwConfiguration { get; set; }

        /// <summary>
        /// The module's original type (before it was made another type).
        /// </summary>
        public string OType { get; set; }

        /// <summary>
        /// The module is the cluster access point (the module the controller is connected to).
        /// </summary>
        public bool IsCap { get; set; }

        public string FwRevision
        {
            get { return fwRevision; }
            set { SetField(ref fwRevision, value, "FwRevision"); }
        }

        public Status Status
        {
            get { return status; }
            set { SetField(ref status, value, "Status"); }
        }

        public List<string> Details
        {
            get { return details; }
            set { details = value ?? new List<string>(); RaisePropertyChanged("Details"); }
        }

        public List<string> StatusInformation
        {
            get { return statusInformation; }
            set { statusInformation = value ?? new List<string>(); RaisePropertyChanged("StatusInformation"); }
        }

        public List<string> EmfWarnings
        {
            get { return emfWarnings; }
            set { emfWarnings = value ?? new List<string>(); RaisePropertyChanged("EmfWarnings"); }
        }

        [XmlIgnore]
        public int LicenseCount
        {
            get { return 0; }
        }

        /// <summary>
        /// The module's picture, as the driver's lookups give it for its type.
        /// </summary>
        [XmlIgnore]
        public Image DeviceImage
        {
            get
            {
                if (deviceImage == null && !string.IsNullOrEmpty(Type))
                {
                    LC1100Module module = null;
                    try
                    {
                        module = IxteVexModuleFactory.CreateModule(CultureInfo.CurrentUICulture, Type, Serial, string.Empty);
                        deviceImage = module.ModuleImage ?? module.ModuleImageGeneric ?? module.ModuleImageUnknown;
                    }
                    catch (Exception)
                    {
                        // A type the lookups do not know has no picture; one whose picture the
                        // toolkit does not hold shows the unknown module's.
                        deviceImage = module == null ? null : module.ModuleImageUnknown;
                    }
                }
                return deviceImage;
            }
        }

        [XmlIgnore]
        public ReadOnlyCollection<ILogResult> Results
        {
            get { return (results ?? (results = new List<ILogResult>())).AsReadOnly(); }
        }

        /// <summary>
        /// The results as the device's file keeps them.
        /// </summary>
        [XmlArray("Results")]
        public LogResult[] StoredResults
        {
            get { return Results.OfType<LogResult>().ToArray(); }
            set { results = new List<ILogResult>(value); }
        }

        /// <summary>
        /// Adds the result unless one of the same time, title and file is held already.
        /// </summary>
        public bool AddResult(ILogResult result)
        {
            if (result == null || Results.Any(r => r.TimeStamp == result.TimeStamp && r.Title == result.Title && r.FilePath == result.FilePath))
            {
                return false;
            }

            (results ?? (results = new List<ILogResult>())).Add(result);
            RaisePropertyChanged("Results");
            return true;
        }

        /// <summary>
        /// Takes over what another description of the same module knows now (a module just read
        /// from the instrument or from its file) and adds the results it holds that this one lacks.
        /// </summary>
        public void MergeWith(ILabDevice mergeDev)
        {
            if (mergeDev == null || mergeDev.Type != Type || mergeDev.Serial != Serial)
            {
                return;
            }

            Name = mergeDev.Name;
            FwRevision = mergeDev.FwRevision;
            Classification = mergeDev.Classification;
            Details = new List<string>(mergeDev.Details);
            StatusInformation = new List<string>(mergeDev.StatusInformation);
            EmfWarnings = new List<string>(mergeDev.EmfWarnings);
            LcDevice lcDevice = mergeDev as LcDevice;
            if (lcDevice != null)
            {
                Series = lcDevice.Series;
                Options = lcDevice.Options;
                HwConfiguration = lcDevice.HwConfiguration;
                OType = lcDevice.OType;
                IsCap = lcDevice.IsCap;
            }
            foreach (ILogResult result in mergeDev.Results)
            {
                AddResult(result);
            }
            Status = mergeDev.Status;
        }

        public override string ToString()
        {
            return Type + ":" + Serial;
        }

        private void SetField<T>(ref T field, T value, string propertyName)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                RaisePropertyChanged(propertyName);
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
