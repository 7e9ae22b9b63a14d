/*
 * Keeps a process-wide registry of instrument add-ons keyed by folder name, plus screen add-ons
 * mapped to folder names, and resolves which add-on serves an instrument type, a device id or a
 * device file path. Type lookups scan the registered add-ons and take the first whose MatchesAddon
 * accepts the type. CreateControl and CreateDevice fall back to AdapterMissing and DeviceMissing
 * placeholders when no add-on matches or creation throws. Add-ons must be registered through
 * AddAddon before these lookups can find them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Data;
using System.Diagnostics;

namespace Agilent.InstrDiag
{
    public class LabAddons
    {
        /// <summary>
        /// Maps each screen add-on instance to its folder name.
        /// </summary>
        static ConcurrentDictionary<IAddonScreen, string> screenAddons = new ConcurrentDictionary<IAddonScreen, string>();
        /// <summary>
        /// Keyed by add-on folder name; GetAddonByFullPath treats the key "Data" specially.
        /// </summary>
        static ConcurrentDictionary<string, IAddonInstrument> typeAddons = new ConcurrentDictionary<string, IAddonInstrument>();

        /// <summary>
        /// Returns a new list on each call, so callers can enumerate it while add-ons are added.
        /// </summary>
        public static List<IAddonInstrument> InstrumentAddons => typeAddons.Values.ToList();
        public static List<IAddonScreen> ScreenAddons => screenAddons.Keys.ToList();

        public static void CreateControl(ILabInstrument instr)
        {
            if (instr == null)
            {
                FileLogger.Write(LogCategory.General, LogLevel.Verbose, Definitions.TRACE_NAME, "CreateControl for empty Instrument");
                return;
            }

            // An instrument that already has a control keeps it; repeated calls are logged and
            // ignored.
            if (instr.Control != null)
            {
                FileLogger.Write(LogCategory.General, LogLevel.Verbose, Definitions.TRACE_NAME, "CreateControl duplicate " + instr.InstrName);
                return;
            }

            string instrName = instr.InstrName;

            try
            {
                IAddonInstrument theAddon = GetTypeAddon(instr.InstrType);

                if (theAddon != null)
                {
                    // The adapter receives its instrument, and its status messages are forwarded
                    // to the UI controller's status line.
                    IInstrumentAdapter theAdaptor = theAddon.CreateInstrumentAdapter();
                    (instr as InstrumentType).Control = theAdaptor;
                    (instr as InstrumentType).Control.SetInstrument(instr);
                    (instr as InstrumentType).Control.ShowStatusMessage += (object sender, MessageEventArgs e) => { UIController.Instance.ShowStatusMsg(e.Message); };
                    return;
                }
            }
            catch (Exception ex)
            {
                // After logging, execution falls through to the AdapterMissing placeholder below.
                FileLogger.Write(LogCategory.Error, LogLevel.Error, Definitions.TRACE_NAME, "CreateControl error - " + instr.InstrType, ex);
            }

            (instr as InstrumentType).Control = new AdapterMissing();
            (instr as InstrumentType).Control.SetInstrument(instr);
        }

        public static ILabDevice CreateDevice(string instrType, string devId)
        {
            IAddonInstrument theAddon = GetTypeAddon(instrType);
            // DeviceHelper splits the device id into a device type and a serial number, which go
            // to the add-on separately.
            string devtype = DeviceHelper.GetDevType(devId);
            string serial = DeviceHelper.GetDevSerial(devId);

            if (theAddon != null)
            {
                try
                {
                    ILabDevice theDevice = theAddon.CreateLabDevice(devtype, serial);

                    if (theDevice != null)
                        return theDevice;
                }
                catch (Exception e)
                {
                    FileLogger.Write(LogCategory.Error, LogLevel.Error, Definitions.TRACE_NAME, "CreateDevice error", e);
                }
            }

            // Also reached when the add-on returns null, so this method never returns null.
            return new DeviceMissing(devId);
        }

        public static string GetAddonFolder(string instrType)
        {
            if (string.IsNullOrEmpty(instrType))
                return string.Empty;

            // When nothing matches, Find returns a default pair with a null key, which the
            // comparison below turns into an empty string.
            KeyValuePair<string, IAddonInstrument> k = typeAddons.ToList().Find((KeyValuePair<string, IAddonInstrument> ta) => ta.Value.MatchesAddon(instrType));

            return !k.Equals(default(KeyValuePair<string, IAddonInstrument>)) ? k.Key : string.Empty;
        }

        public static string GetScreenFolder(IAddonScreen screen)
        {
            // Matches on runtime type and AddonName rather than on the instance, so a separate
            // instance of the same screen still finds its folder.
            var k = screenAddons.ToList().Find((KeyValuePair<IAddonScreen, string> sa) => sa.Key.GetType().Equals(screen.GetType()) && sa.Key.AddonName == screen.AddonName);

            return !k.Equals(default(KeyValuePair<IAddonScreen, string>)) ? k.Value : string.Empty;
        }

        public static void AddScreenAddon(IAddonScreen screen,string folderName)
        {
            // A screen already registered is left with its first folder name.
            screenAddons.TryAdd(screen,folderName);
        }

        internal static void ClearAddons()
        {
            // Only instrument add-ons are cleared; screen registrations stay.
            typeAddons.Clear();
        }

        internal static void AddAddon(string dataPath, IAddonInstrument addon)
        {
            typeAddons.TryAdd(dataPath, addon);
        }

        internal static IAddonInstrument GetTypeAddon(string instrType)
        {
            // Returns null when no add-on accepts the type.
            return typeAddons.Values.ToList().Find((IAddonInstrument ta) => ta.MatchesAddon(instrType));
        }

        internal static IAddonInstrument GetAddonByFullPath(string deviceFilePath)
        {
            FileInfo fileInfo = new FileInfo(deviceFilePath);

            // A file sitting directly in the data share folder always belongs to the "Data"
            // add-on.
            if (fileInfo.Directory.FullName == DataSharingController.Instance.DataSharePath)
            {
                if (typeAddons.ContainsKey("Data"))
                    return typeAddons["Data"];
                else
                    return null;// Should not happen
            }

            string[] tempSplit = deviceFilePath.Split(Path.DirectorySeparatorChar);
            // Tries the last path segment, then its parent; for a path ending in Foo\dev, "dev" is
            // compared first, then "Foo".
            for (int i = tempSplit.Length -1; i >= tempSplit.Length - 2; i--) // Find by folder name; probably will hit at first attempt
            {
                KeyValuePair<string, IAddonInstrument> k = typeAddons.ToList().Find((KeyValuePair<string, IAddonInstrument> tap) => tap.Key == tempSplit[i]);

                if (!k.Equals(default(KeyValuePair<string, IAddonInstrument>)))
                {
                    return k.Value;
                }
            }

            // For a path ending in LabAdvisorTempData\12345, the serial folder matches no add-on
            // key, so the "Data" add-on is used.
            if (tempSplit.Length > 2 && tempSplit[tempSplit.Length - 2] == "LabAdvisorTempData")//When the control is on the screen the data path is temp-path + type + serial, so going now for Data + serial
            {
                if (typeAddons.ContainsKey("Data"))
                {
                    return typeAddons["Data"];
                }
            }

            // No add-on matched the path.
            return null;
        }
    }
}
