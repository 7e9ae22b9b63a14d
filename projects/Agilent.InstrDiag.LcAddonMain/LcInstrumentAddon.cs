using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using Agilent.InstrDiag.Common;
using Agilent.LabDeviceToolkit.Diagnostics;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// The LC add-on as the program loads it: instruments of type "IxteVex/CE" (LC and CE
    /// systems reached over LICOP) get an LcController as their adapter, their modules are
    /// LcDevices, stored as XML.
    /// </summary>
    public class LcInstrumentAddon : IAddonInstrument
    {
        public const string Name = "IxteVex/CE";

        private static readonly XmlSerializer deviceSerializer = new XmlSerializer(typeof(LcDevice));

        public string AddonName
        {
            get { return Name; }
        }

        public AddonFeatures Features
        {
            get { return AddonFeatures.Diagnostic | AddonFeatures.EMF; }
        }

        public string DataStoragePath { get; set; }

        public string HelpName
        {
            get { return "LabAdvisorLCInstrument"; }
        }

        /// <summary>
        /// The address forms the LC driver takes: a host (name or IP address), a host with the
        /// port, or the connection string with options.
        /// </summary>
        public List<string> InstrumentAddressTemplates
        {
            get { return new List<string> { "<host>", "<host>:<port>", "Device=<host>:<port>;ConnectTimeout=<seconds>;Timeout=<seconds>" }; }
        }

        public ILabSynchronize Synchronizer
        {
            get { return null; }
        }

        public IInstrumentAdapter CreateInstrumentAdapter()
        {
            return new LcController();
        }

        public ILabDevice LoadLabDevice(FileStream deviceFileStream)
        {
            return (LcDevice)deviceSerializer.Deserialize(deviceFileStream);
        }

        public Stream SaveLabDevice(ILabDevice device)
        {
            LcDevice lcDevice = device as LcDevice;
            if (lcDevice == null)
            {
                lcDevice = CreateLabDevice(device.Type, device.Serial) as LcDevice;
                lcDevice.MergeWith(device);
            }

            MemoryStream stream = new MemoryStream();
            deviceSerializer.Serialize(stream, lcDevice);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// A module that is known by type and serial only (not connected yet): named as the
        /// driver's lookups name its type.
        /// </summary>
        public ILabDevice CreateLabDevice(string deviceType, string deviceSerial)
        {
            LcDevice device = new LcDevice { Type = deviceType, Serial = deviceSerial, Status = Status.Offline };
            try
            {
                LC1100Module module = IxteVexModuleFactory.CreateModule(CultureInfo.CurrentUICulture, deviceType, deviceSerial, string.Empty);
                device.Name = module.ModuleLabelName;
                device.Classification = module.ModuleClassNameLocalized;
            }
            catch (Exception)
            {
                // A type the lookups do not know keeps an empty name.
            }
            return device;
        }

        /// <summary>
        /// Traces the driver's communication in full.
        /// </summary>
        public void ActivateFullTrace()
        {
            new Tracer().SetTraceLevel(TracerMessageSource.Communication, System.Diagnostics.TraceLevel.Verbose);
        }

        public bool MatchesAddon(string instrumentType)
        {
            return string.Equals(instrumentType, Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
