using Agilent.InstrDiag.Common;
using Agilent.LabDeviceToolkit.IO;
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// Background worker that connects an LC instrument's driver and builds the module list;
    /// results are read from the public properties after WorkDone fires.
    /// </summary>
    public class LcConnectWorker : WorkerBase
    {
        /// <summary>
        /// Indicates if connection succeeded.
        /// </summary>
        private bool connectSucceeded;

        /// <summary>
        /// The instr prop that contains IP address.
        /// </summary>
        private ILabInstrument instrument;

        /// <summary>
        /// The Lc 1100/1200 device driver.
        /// </summary>
        private IIxteVexDevDrv deviceDriver;

        /// <summary>
        /// List of the modules returned by the instrument.
        /// </summary>
        private List<ILabDevice> deviceList;

        /// <summary>
        /// All the real time curve type (2991, 2992) that should not be connect.
        /// </summary>
        private List<string> typeBlacklist;

        ///<summary>
        ///<param name="instr">Instrument to connect</param>
        ///<param name="devDrv">Current connected Lc Device driver. can be, null if not already used.</param>
        /// </summary>
        public LcConnectWorker(ILabInstrument instr, IIxteVexDevDrv devDrv)
        {
            this.ThreadName = "LcConnect Worker";
            this.instrument = instr;
            this.deviceDriver = devDrv;
            connectSucceeded = false;
            deviceList = new List<ILabDevice>();

            // Compared against characters 1 to 4 of a cluster access point's ModuleType; a match
            // rejects the whole instrument.
            typeBlacklist = new List<string>(new string[] { "2991", "2992" });
        }

        /// <summary>
        /// Indicate if the connection to the instrument succeeded.
        /// </summary>
        public bool ConnectSucceeded
        {
            get { return connectSucceeded; }
        }

        /// <summary>
        /// Gets instrument.
        /// </summary>
        public ILabInstrument Instrument
        {
            get { return instrument; }
        }

        /// <summary>
        /// Gets Lc device drive instance.
        /// </summary>
        public IIxteVexDevDrv DeviceDriver
        {
            get { return deviceDriver; }
        }

        /// <summary>
        /// Gets the list of the modules that are connected to the instrument.
        /// </summary>
        public List<ILabDevice> DeviceList
        {
            get { return deviceList; }
        }

        /// <summary>
        /// Overrides the base method that connects the device driver, and gets info about connected modules.
        /// Called from a background thread.
        /// </summary>
        protected override void ThreadConnect()
        {
            // Without a driver a new one is made here; DeviceDriver then gives it to the caller.
            IIxteVexDevDrv devDrv = deviceDriver;

            try
            {
                if (devDrv == null)
                {
                    devDrv = deviceDriver = new IxteVexDevDrv(CultureInfo.CurrentUICulture);
                }

                // An existing connection is reused as is, including its address; a new one takes
                // the instrument's address.
                if (devDrv.Connection == null)
                {
                    devDrv.Connection = new AgilentNETLICOPConnector();
                    devDrv.Connection.Address = instrument.InstrAddress;
                }

                // Applied after the block above, so a "File=" address at the ADVANCED level always
                // swaps in the playback connector, even over an existing connection.
                if (AppSet.Settings.ProductLevel == ProductLevel.ADVANCED && instrument.InstrAddress.StartsWith("File="))
                {
                    devDrv.Connection = new AgilentNETPlaybackLICOPConnector();
                    devDrv.Connection.Address = instrument.InstrAddress;
                }

                if (devDrv.Connection.Connect())
                {
                    // Set before modules are read; a later exception is only logged, so this can
                    // stay true with a partial DeviceList.
                    connectSucceeded = true;

                    foreach (LC1100Module lcModule in devDrv.Modules)
                    {
                        if (lcModule.IsClusterAccessPoint)
                        {
                            // Assumes ModuleType has at least five characters; a shorter one
                            // throws and aborts the whole enumeration.
                            string type = lcModule.ModuleType.Substring(1, 4);
                            if (typeBlacklist.Contains(type))
                            {
                                // A rejected access point discards the modules already gathered
                                // and drops the connection, so callers see an empty list and
                                // ConnectSucceeded false.
                                deviceList.Clear();
                                connectSucceeded = false;
                                devDrv.Connection.Disconnect();
                                break;
                            }
                        }

                        LcDevice module = new LcDevice();

                        module.Name = lcModule.ModuleLabelName;
                        module.Type = lcModule.ModuleType;
                        module.Serial = lcModule.ModuleSerial;
                        module.Series = EnumConverter.ConvertLcSeries(lcModule.ModuleSeriesType);
                        module.Classification = lcModule.ModuleClassNameLocalized;
                        module.Options = lcModule.ModuleOptions;

                        string options = lcModule.ModuleOptions;
                        List<string> additionalData = null;

                        // additionalData is filled by the out parameter; if the driver leaves it
                        // null, the loop below throws and ends the connect.
                        module.Details = new List<string>(devDrv.GetModuleConfigurationData(lcModule, CultureInfo.CurrentUICulture, out additionalData));

                        foreach (var data in additionalData)
                        {
                            // Each extra entry is appended comma separated after ModuleOptions,
                            // for example "A,B" plus extra "C" gives "A,B,C".
                            options += "," + data;
                        }

                        module.HwConfiguration = options;
                        module.FwRevision = lcModule.ModuleFWRevision + " " + lcModule.ModuleFWRevisionBuild;
                        module.OType = lcModule.ModuleTypeOriginal;
                        module.IsCap = lcModule.IsClusterAccessPoint;
                        module.Status = EnumConverter.ConvertLc1100Status(devDrv.GetModuleState(lcModule));

                        deviceList.Add(module);
                    }
                }
            }
            catch (System.Exception ex)
            {
                FileLogger.Write(LogCategory.Error, LogLevel.Error, "LcAddon", "Connect failed", ex);
            }

            // Runs on success and after a logged failure, so WorkDone is raised either way;
            // callers must check ConnectSucceeded.
            ThreadDone();
        }
    }
}
