using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// The firmware files (.dlb) of one folder, oldest version first, and the firmware set chosen
    /// among the set descriptions (*.xml) of that folder.
    /// </summary>
    public class FirmwareFilesProvider
    {
        private string filesLocation;
        private string firmwareSetIdentifier;
        private List<DlbFileInformation> firmwareFiles;
        private readonly object filesLock = new object();

        /// <summary>
        /// The files or the firmware set changed.
        /// </summary>
        public event EventHandler FilesLocationChanged;

        public FirmwareFilesProvider()
        {
            filesLocation = string.Empty;
            firmwareFiles = new List<DlbFileInformation>();
            FirmwareSet = new FirmwareSetInformation();
        }

        /// <summary>
        /// The folder the files come from; setting it reads the folder again.
        /// </summary>
        public string FilesLocation
        {
            get { return filesLocation; }
            set
            {
                filesLocation = value ?? string.Empty;
                ReadFiles();
                LoadFirmwareSet();
                RaiseFilesLocationChanged();
            }
        }

        /// <summary>
        /// The Id of the firmware set to use (a set description in the folder); null or empty for
        /// none.
        /// </summary>
        public string FirmwareSetIdentifier
        {
            get { return firmwareSetIdentifier; }
            set
            {
                firmwareSetIdentifier = value;
                LoadFirmwareSet();
                RaiseFilesLocationChanged();
            }
        }

        public FirmwareSetInformation FirmwareSet { get; private set; }

        public List<DlbFileInformation> FirmwareFiles
        {
            get
            {
                lock (filesLock)
                {
                    return new List<DlbFileInformation>(firmwareFiles);
                }
            }
        }

        public void ResetFirmwareFilesLocation()
        {
            firmwareSetIdentifier = null;
            FilesLocation = string.Empty;
        }

        /// <summary>
        /// The specific files made for the module, oldest first.
        /// </summary>
        public List<DlbFileInformation> GetFittingSpecificFiles(FirmwareModuleInformation moduleInformation)
        {
            if (moduleInformation == null)
            {
                return new List<DlbFileInformation>();
            }

            return FirmwareFiles.FindAll(file => file.IsSpecific &&
                file.FitsTo(moduleInformation.ModuleTypeForDLBFiltering, moduleInformation.Target, moduleInformation.MainFeatures, moduleInformation.ResidentFeatures));
        }

        /// <summary>
        /// The specific files made for the module types of a main firmware file (full name),
        /// oldest first.
        /// </summary>
        public List<DlbFileInformation> GetFittingSpecificFiles(string mainFirmwareFileName)
        {
            DlbFileInformation mainFile = FirmwareFiles.FirstOrDefault(file => file.FullFileName == mainFirmwareFileName);
            if (mainFile == null)
            {
                return new List<DlbFileInformation>();
            }

            return FirmwareFiles.FindAll(file => file.IsSpecific && file.ModuleTypes.Intersect(mainFile.ModuleTypes).Any());
        }

        /// <summary>
        /// A failed download of the file that removes an optional component (the built-in unload
        /// image) does not fail the update: the component may not be installed at all.
        /// </summary>
        public static bool IsSuppressError(string fileName, DownloadProgressEventArgs.LCDownloadState downloadState)
        {
            return fileName == Strings.Unload_7108A_UserName && downloadState != DownloadProgressEventArgs.LCDownloadState.Done;
        }

        private void RaiseFilesLocationChanged()
        {
            EventHandler handler = FilesLocationChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void ReadFiles()
        {
            List<DlbFileInformation> files = new List<DlbFileInformation>();
            if (!string.IsNullOrEmpty(filesLocation) && Directory.Exists(filesLocation))
            {
                foreach (string fileName in Directory.GetFiles(filesLocation))
                {
                    if (string.Equals(Path.GetExtension(fileName), ".dlb", StringComparison.OrdinalIgnoreCase))
                    {
                        DlbFileInformation file = DlbFileInformation.Read(fileName);
                        if (file != null)
                        {
                            files.Add(file);
                        }
                    }
                }
            }

            files.Sort((a, b) =>
            {
                int result = FirmwareVersion.CompareVersion(a.Revision, a.BuildNumber, b.Revision, b.BuildNumber);
                return result != 0 ? result : string.Compare(a.FileName, b.FileName, StringComparison.OrdinalIgnoreCase);
            });

            lock (filesLock)
            {
                firmwareFiles = files;
            }
        }

        private void LoadFirmwareSet()
        {
            FirmwareSet.Reset();
            if (string.IsNullOrEmpty(firmwareSetIdentifier) || string.IsNullOrEmpty(filesLocation) || !Directory.Exists(filesLocation))
            {
                return;
            }

            foreach (string fileName in Directory.GetFiles(filesLocation, "*.xml"))
            {
                XmlDocument document = new XmlDocument();
                try
                {
                    document.Load(fileName);
                }
                catch (XmlException)
                {
                    continue;
                }

                XmlNode idNode = document.SelectSingleNode("//Set/Id");
                if (idNode != null && idNode.InnerText == firmwareSetIdentifier)
                {
                    FirmwareSet.LoadFromFile(fileName);
                    return;
                }
            }
        }
    }
}
