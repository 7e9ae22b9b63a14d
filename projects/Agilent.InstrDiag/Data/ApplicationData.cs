using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.Data
{
    /// <summary>
    /// The lab as the program knows it: the systems with their groups and instruments. It is
    /// stored as one XML file (AgiInstrDiag.Data2.xml) in the data folder, beside the device files.
    /// </summary>
    [XmlRoot("ApplicationData", Namespace = "", IsNullable = false)]
    public class ApplicationData : IObserveData, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// "SystemAdded:name", "SystemRemoved:name" and "SelectedSystem", for the screens.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        internal void RaisePropertyChanged(string name) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));

        private static readonly object fileLock = new object();

        private List<SystemType> systems = new List<SystemType>();
        private List<InstrumentType> instruments = new List<InstrumentType>();
        private SystemGroupsType systemGroups = new SystemGroupsType();
        private string dataPath;

        [XmlArrayItem("System", IsNullable = false)]
        public List<SystemType> Systems
        {
            get { return systems; }
            set { systems = value ?? new List<SystemType>(); }
        }

        [XmlArrayItem("Instrument", IsNullable = false)]
        public List<InstrumentType> Instruments
        {
            get { return instruments; }
            set { instruments = value ?? new List<InstrumentType>(); }
        }

        public SystemGroupsType SystemGroups
        {
            get { return systemGroups; }
            set { systemGroups = value ?? new SystemGroupsType(); }
        }

        /// <summary>
        /// Folder of the data file and the device files; the instruments take it on.
        /// </summary>
        [XmlIgnore]
        public string DataPath
        {
            get { return dataPath; }
            set
            {
                dataPath = value;
                foreach (InstrumentType instr in instruments)
                {
                    instr.DataPath = value;
                }
            }
        }

        #region IObserveData

        public string CreateUniqueName(string name)
        {
            string unique = name;
            for (int i = 2; GetSystem(unique) != null || GetInstr(unique) != null; i++)
            {
                unique = string.Format("{0} ({1})", name, i);
            }
            return unique;
        }

        public List<ILabInstrument> GetInstrList()
        {
            return instruments.ConvertAll(instr => (ILabInstrument)instr);
        }

        public string GetSelectedGroup()
        {
            return systemGroups.SelectedSystemGroup;
        }

        public ILabSystem GetSelectedSystem()
        {
            return GetSelectedSystem(GetSelectedGroup());
        }

        /// <summary>
        /// The system last selected in the group, else the group's first system, else null.
        /// </summary>
        public ILabSystem GetSelectedSystem(string sysGroup)
        {
            SystemGroupType group = systemGroups.Find(sysGroup);
            ILabSystem selected = group == null ? null : GetSystem(group.SelectedSystem);
            if (selected == null || selected.SysGroup != sysGroup)
            {
                selected = systems.Find(sys => sys.SysGroup == sysGroup);
            }
            return selected;
        }

        public List<string> GetSystemGroups()
        {
            return systemGroups.Group.ConvertAll(group => group.Name);
        }

        public List<ILabSystem> GetSystemList()
        {
            return systems.ConvertAll(sys => (ILabSystem)sys);
        }

        public List<ILabSystem> GetSystemsInGroup(string sysGroup)
        {
            return systems.FindAll(sys => sys.SysGroup == sysGroup).ConvertAll(sys => (ILabSystem)sys);
        }

        #endregion

        public ILabSystem GetSystem(string sysName)
        {
            return systems.Find(sys => sys.SysName == sysName);
        }

        public SystemType GetSystemByInstr(string instrName)
        {
            return systems.Find(sys => sys.InstrumentsRef.Contains(instrName));
        }

        public InstrumentType GetInstr(string instrName)
        {
            return instruments.Find(instr => instr.InstrName == instrName);
        }

        /// <summary>
        /// The instruments that hold the device with the given id.
        /// </summary>
        public List<InstrumentType> GetInstrByDevice(string devId)
        {
            return instruments.FindAll(instr => instr.DevicesRef.Contains(devId));
        }

        public void AddGroup(string sysGroup)
        {
            if (systemGroups.Find(sysGroup) == null)
            {
                systemGroups.Group.Add(new SystemGroupType { Name = sysGroup });
            }
            if (string.IsNullOrEmpty(systemGroups.SelectedSystemGroup))
            {
                systemGroups.SelectedSystemGroup = sysGroup;
            }
        }

        public SystemType CreateSystem(string sysName, string sysGroup, out string uniqueName)
        {
            return CreateSystem(sysName, string.Empty, sysGroup, out uniqueName);
        }

        /// <summary>
        /// Adds an empty system to the group (which is created if new). A name already taken gets
        /// a number appended; the name given is returned in uniqueName.
        /// </summary>
        public SystemType CreateSystem(string sysName, string description, string sysGroup, out string uniqueName)
        {
            uniqueName = CreateUniqueName(sysName);
            AddGroup(sysGroup);
            SystemType sys = new SystemType();
            sys.SysName = uniqueName;
            sys.SysGroup = sysGroup;
            sys.SysStatus = Status.Offline;
            sys.Description = description;
            Attach(sys);
            systems.Add(sys);
            RaisePropertyChanged("SystemAdded:" + uniqueName);
            return sys;
        }

        /// <summary>
        /// Takes over a system of other data (an import) under a unique name, with copies of its
        /// instruments; the device files must be in this data's folder already.
        /// </summary>
        public SystemType ImportSystem(SystemType source)
        {
            string uniqueName;
            SystemType sys = CreateSystem(source.SysName, source.Description, string.IsNullOrEmpty(source.SysGroup) ? Strings.SysGroupDefaultName : source.SysGroup, out uniqueName);
            foreach (ILabInstrument sourceInstr in source.SysInstruments)
            {
                InstrumentType instr = new InstrumentType(GetInstr(sourceInstr.InstrName) == null ? sourceInstr.InstrName : CreateUniqueName(sourceInstr.InstrName));
                instr.InstrType = sourceInstr.InstrType;
                instr.InstrAddress = sourceInstr.InstrAddress;
                instr.InstrContact = sourceInstr.InstrContact;
                instr.DevicesRef = new List<string>(sourceInstr.InstrDevRefList);
                instr.DataPath = dataPath;
                sys.Description = sourceInstr.InstrDescription;
                sys.AddInstr(instr);
            }
            return sys;
        }

        /// <summary>
        /// Removes the system and its instruments; the screens hear of it by "SystemRemoved" alone
        /// (an instrument's removal would have the overview rebuild and select the system again).
        /// </summary>
        public void RemoveSystem(string sysName)
        {
            SystemType sys = (SystemType)GetSystem(sysName);
            if (sys != null)
            {
                instruments.RemoveAll(instr => sys.InstrumentsRef.Contains(instr.InstrName));
                systems.Remove(sys);
                RaisePropertyChanged("SystemRemoved:" + sysName);
            }
        }

        private void Attach(SystemType sys)
        {
            sys.InstrumentAdded += (sender, e) => { if (!instruments.Contains(e.Instrument)) instruments.Add(e.Instrument); };
            sys.InstrumentRemoved += (sender, e) => instruments.Remove(e.Instrument);
        }

        #region file

        public void FileWriteTo(string path, string fileName)
        {
            lock (fileLock)
            {
                Directory.CreateDirectory(path);
                using (FileStream fs = new FileStream(Path.Combine(path, fileName), FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    new XmlSerializer(typeof(ApplicationData)).Serialize(fs, this);
                }
            }
        }

        /// <summary>
        /// Reads a data file; null if it is missing or not readable.
        /// </summary>
        public static ApplicationData FileReadFrom(string path, string fileName)
        {
            string filePath = Path.Combine(path, fileName);
            if (!File.Exists(filePath))
            {
                return null;
            }

            ApplicationData data;
            lock (fileLock)
            {
                try
                {
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(fs);
                        reader.XmlResolver = null;
                        data = (ApplicationData)new XmlSerializer(typeof(ApplicationData)).Deserialize(reader);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    FileLogger.Write(LogCategory.Data, LogLevel.Error, Definitions.TRACE_NAME, "Reading data file failed: " + filePath, ex);
                    return null;
                }
            }

            // Join each system with its instruments, which the file holds apart.
            foreach (SystemType sys in data.systems)
            {
                data.Attach(sys);
                foreach (string instrName in sys.InstrumentsRef.ToArray())
                {
                    InstrumentType instr = data.GetInstr(instrName);
                    if (instr != null)
                    {
                        sys.Description = instr.InstrDescription;
                        sys.ConnectOnStartup = instr.InstrReconnect;
                        sys.AddInstr(instr);
                    }
                }
                if (sys.SysInstruments.Count == 0)
                {
                    sys.SysStatus = Status.Offline;
                }
            }
            data.DataPath = path;
            return data;
        }

        #endregion
    }

    /// <summary>
    /// The system groups (the overview's tabs) and the one selected.
    /// </summary>
    public class SystemGroupsType
    {
        private List<SystemGroupType> group = new List<SystemGroupType>();

        [XmlElement("Group")]
        public List<SystemGroupType> Group
        {
            get { return group; }
            set { group = value ?? new List<SystemGroupType>(); }
        }

        public string SelectedSystemGroup { get; set; }

        internal SystemGroupType Find(string name)
        {
            return group.Find(g => g.Name == name);
        }
    }

    /// <summary>
    /// A system group: its name, the system last selected in it and the one expanded in the tree.
    /// </summary>
    public class SystemGroupType
    {
        [XmlAttribute]
        public string Name { get; set; }

        public string SelectedSystem { get; set; }

        public string ExpandedSystem { get; set; }
    }
}
