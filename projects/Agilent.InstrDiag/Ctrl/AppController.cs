using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Data;

namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>
    /// The program's lab data and what the screens do with it: systems and their groups, the
    /// selection, the expanded tree nodes, import and export. The data is read from
    /// AgiInstrDiag.Data2.xml in the data folder when first used and written back by SaveData;
    /// then the instrument add-ons are loaded, each instrument gets its control and devices, and
    /// the systems marked for it reconnect.
    /// </summary>
    public class AppController
    {
        public const string DATA_FILE_NAME = "AgiInstrDiag.Data2.xml";

        private static AppController instance;
        private static readonly object instanceLock = new object();

        private readonly ApplicationData data;

        private AppController()
        {
            string dataPath = AppSet.Settings.AppDataPath;
            data = ApplicationData.FileReadFrom(dataPath, DATA_FILE_NAME) ?? new ApplicationData();
            data.DataPath = dataPath;
            if (data.GetSystemGroups().Count == 0)
            {
                data.AddGroup(Strings.SysGroupDefaultName);
            }
            FileController.Instance.AppData = data;

            FileController.Instance.LoadTypeAddons();
            foreach (InstrumentType instr in data.Instruments)
            {
                LabAddons.CreateControl(instr);
                instr.LoadDevices();
            }
            DeviceDummies.Instance.StartCreating();
            InstrController.Instance.Init(data);
        }

        public static AppController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new AppController();
                    }
                    return instance;
                }
            }
        }

        public IObserveData Data
        {
            get { return data; }
        }

        public void SaveData()
        {
            try
            {
                data.FileWriteTo(data.DataPath, DATA_FILE_NAME);
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Data, LogLevel.Error, Definitions.TRACE_NAME, "Saving the data file failed", ex);
            }
        }

        #region systems

        /// <summary>
        /// Adds a system with its instruments to the selected group.
        /// </summary>
        /// <returns>Empty if the system was added, else the reason why not.</returns>
        public string AddSystem(string sysName, List<string> instrNames, List<string> instrAddresses, List<string> instrTypes)
        {
            if (data.GetSystem(sysName) != null)
            {
                return Strings.ErrSysNameExists;
            }
            foreach (string instrName in instrNames)
            {
                if (data.GetInstr(instrName) != null)
                {
                    return Strings.ErrInstrNameExists;
                }
            }

            string uniqueName;
            SystemType sys = data.CreateSystem(sysName, data.GetSelectedGroup(), out uniqueName);
            for (int i = 0; i < instrNames.Count; i++)
            {
                InstrumentType instr = new InstrumentType(instrNames[i]);
                instr.InstrAddress = instrAddresses[i];
                instr.InstrType = instrTypes[i];
                instr.DataPath = data.DataPath;
                sys.AddInstr(instr);
                LabAddons.CreateControl(instr);
            }
            SaveData();
            return string.Empty;
        }

        /// <summary>
        /// Takes over a system of other data (a review import).
        /// </summary>
        /// <returns>False if a system of that name is there already.</returns>
        public bool ImportSystem(SystemType sys)
        {
            if (data.GetSystem(sys.SysName) != null)
            {
                return false;
            }
            SystemType imported = data.ImportSystem(sys);
            foreach (ILabInstrument instr in imported.SysInstruments)
            {
                LabAddons.CreateControl(instr);
                (instr as InstrumentType).LoadDevices();
            }
            SaveData();
            return true;
        }

        /// <summary>
        /// Removes the system, then disconnects it: while it is still listed, its status would have the
        /// overview select it again and enable Remove for a row about to go.
        /// </summary>
        public void RemoveSystem(string sysName)
        {
            SystemType sys = (SystemType)data.GetSystem(sysName);
            RemoveSystemWithoutDisconnect(sysName);
            if (sys != null)
                InstrController.Instance.DisconnectSystem(sys, true);
        }

        /// <summary>
        /// Removes the system while its instruments' connections stay open (they were handed on).
        /// </summary>
        public void RemoveSystemWithoutDisconnect(string sysName)
        {
            data.RemoveSystem(sysName);
            SaveData();
        }

        public int GetSystemsPerGroup(string sysGroup)
        {
            return data.GetSystemsInGroup(sysGroup).Count;
        }

        #endregion

        #region groups

        public void AddGroup(string sysGroup)
        {
            data.AddGroup(sysGroup);
            SaveData();
        }

        /// <summary>
        /// Deletes the group with its systems.
        /// </summary>
        public void DeleteGroup(string sysGroup)
        {
            foreach (ILabSystem sys in data.GetSystemsInGroup(sysGroup))
            {
                InstrController.Instance.DisconnectSystem(sys.SysName, true);
                data.RemoveSystem(sys.SysName);
            }
            data.SystemGroups.Group.RemoveAll(group => group.Name == sysGroup);
            if (data.SystemGroups.SelectedSystemGroup == sysGroup)
            {
                data.SystemGroups.SelectedSystemGroup = data.GetSystemGroups().Count > 0 ? data.GetSystemGroups()[0] : null;
            }
            SaveData();
        }

        public void RenameSystemGroup(string oldName, string newName)
        {
            SystemGroupType group = data.SystemGroups.Find(oldName);
            if (group == null || data.SystemGroups.Find(newName) != null)
            {
                return;
            }
            group.Name = newName;
            foreach (ILabSystem sys in data.GetSystemsInGroup(oldName))
            {
                (sys as SystemType).SysGroup = newName;
            }
            if (data.SystemGroups.SelectedSystemGroup == oldName)
            {
                data.SystemGroups.SelectedSystemGroup = newName;
            }
            SaveData();
        }

        public string CreateUniqueGroupName(string sysGroup)
        {
            string unique = sysGroup;
            for (int i = 2; data.SystemGroups.Find(unique) != null; i++)
            {
                unique = string.Format("{0} ({1})", sysGroup, i);
            }
            return unique;
        }

        #endregion

        #region selection and expanded nodes

        public void SelectGroup(string sysGroup)
        {
            ILabSystem before = data.GetSelectedSystem();
            data.AddGroup(sysGroup);
            data.SystemGroups.SelectedSystemGroup = sysGroup;
            if (before != data.GetSelectedSystem())
                data.RaisePropertyChanged("SelectedSystem");
        }

        /// <summary>
        /// Selects the system in its group; an unknown name (such as empty) clears the selected
        /// group's selection.
        /// </summary>
        public void SelectSystem(string sysName)
        {
            ILabSystem before = data.GetSelectedSystem();
            ILabSystem sys = data.GetSystem(sysName);
            SystemGroupType group = data.SystemGroups.Find(sys != null ? sys.SysGroup : data.GetSelectedGroup());
            string chosen = null;
            if (group != null)
            {
                chosen = group.SelectedSystem;
                group.SelectedSystem = sys != null ? sysName : null;
            }
            // The group's first system stands in for a choice removed; choosing that one is news too.
            if (before != data.GetSelectedSystem() || (sys != null && chosen != sysName))
                data.RaisePropertyChanged("SelectedSystem");
        }

        public void SelectInstr(string instrName)
        {
            SystemType sys = data.GetSystemByInstr(instrName);
            if (sys != null)
            {
                sys.SelectedInstrStr = instrName;
                SelectSystem(sys.SysName);
            }
        }

        /// <summary>
        /// The device picked last (type and serial), for the screens that follow.
        /// </summary>
        public string SelectedDevice { get; private set; }

        public void SelectDevice(string deviceType, string deviceSerial)
        {
            SelectedDevice = DeviceHelper.GetDevId(deviceType, deviceSerial);
        }

        public bool GetSystemExpanded(string sysGroup, string sysName)
        {
            SystemGroupType group = data.SystemGroups.Find(sysGroup);
            return group != null && group.ExpandedSystem == sysName;
        }

        /// <summary>
        /// One system of a group is expanded at a time.
        /// </summary>
        /// <returns>The system collapsed by this, or null.</returns>
        public string SetSystemExpanded(string sysGroup, string sysName)
        {
            data.AddGroup(sysGroup);
            SystemGroupType group = data.SystemGroups.Find(sysGroup);
            string collapsed = group.ExpandedSystem != sysName ? group.ExpandedSystem : null;
            group.ExpandedSystem = sysName;
            return collapsed;
        }

        public void RemoveSystemExpanded(string sysGroup, string sysName)
        {
            SystemGroupType group = data.SystemGroups.Find(sysGroup);
            if (group != null && group.ExpandedSystem == sysName)
            {
                group.ExpandedSystem = null;
            }
        }

        public void InstrumentExpandedState(string instrName, bool expanded)
        {
            SystemType sys = data.GetSystemByInstr(instrName);
            if (sys == null)
            {
                return;
            }
            sys.ExpandedInstr.Remove(instrName);
            if (expanded)
            {
                sys.ExpandedInstr.Add(instrName);
            }
        }

        #endregion

        #region devices and results

        /// <summary>
        /// Ids of the device files in the data folder that no instrument holds.
        /// </summary>
        public List<string> GetNotAssignedDevices()
        {
            List<string> ids = new List<string>();
            foreach (FileInfo file in FileController.Instance.GetAllDevFiles())
            {
                string id = DeviceHelper.GetDevId(file.Name);
                if (!string.IsNullOrEmpty(id) && data.GetInstrByDevice(id).Count == 0 && !ids.Contains(id))
                {
                    ids.Add(id);
                }
            }
            return ids;
        }

        public ILabDevice GetDeviceCanvas(string devId)
        {
            return DeviceDummies.Instance.GetDeviceCanvas(devId).LabDev;
        }

        /// <summary>
        /// Adds a result to the device of that id in each instrument that holds it, saves the device
        /// and tells the instrument's listeners (the log screens) of the new result.
        /// </summary>
        public void AddResult(string devId, ILogResult result)
        {
            foreach (InstrumentType instr in data.GetInstrByDevice(devId))
            {
                ILabDevice dev = instr.GetDevice(DeviceHelper.GetDevType(devId), DeviceHelper.GetDevSerial(devId));
                if (dev != null && dev.AddResult(result))
                {
                    FileController.Instance.SaveDevice(instr, dev);
                    instr.RaisePropertyChanged("Results");
                }
            }
        }

        public IEnumerable<ILogResult> LoadDeviceResults(string devId)
        {
            return GetDeviceCanvas(devId).Results;
        }

        /// <summary>
        /// Asks for a zip file name and writes the given results (with their systems and devices) into it.
        /// </summary>
        public void ExportResults(List<ILogResult> results)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = Properties.Resources.FileTypeDiagnosticData + " (*.zip)|*.zip";
                dialog.FileName = Properties.Resources.ExportDefaultFileNameLogsResults;
                if (dialog.ShowDialog(UIController.Instance.FormOwner) == DialogResult.OK)
                {
                    FileController.Instance.ExportData(dialog.FileName, results);
                }
            }
        }

        /// <summary>
        /// Asks for a data zip file to load; empty if the user cancels.
        /// </summary>
        public string ImportDataFileName()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Properties.Resources.FileTypeDiagnosticData + " (*.zip)|*.zip";
                return dialog.ShowDialog(UIController.Instance.FormOwner) == DialogResult.OK ? dialog.FileName : string.Empty;
            }
        }

        /// <summary>
        /// Starts (true) or ends the full trace of every instrument add-on.
        /// </summary>
        public bool SetFullTrace(bool on)
        {
            try
            {
                if (on)
                {
                    foreach (IAddonInstrument addon in LabAddons.InstrumentAddons)
                    {
                        addon.ActivateFullTrace();
                    }
                }
                AppSet.Settings.FullTraceStart = on ? DateTime.Now : DateTime.MinValue;
                return true;
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Application, LogLevel.Error, Definitions.TRACE_NAME, "Full trace could not be set", ex);
                return false;
            }
        }

        #endregion
    }
}
