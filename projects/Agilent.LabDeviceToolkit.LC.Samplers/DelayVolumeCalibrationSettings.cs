/*
 * Keeps default instrument method setpoint commands for delay volume calibration in an XML
 * settings file beside the executing assembly. It also merges them into one command set for a
 * given detector. The constructor registers each default under a dotted key, Method.<module or
 * class>.<specifier>.<setting>, through the base CreateSettingValue. GetSettingValue reads a value
 * and persists it when the base lookup reports it missing; a double overload parses the result
 * invariantly. GetMethodSetpointCommands combines the entries for a module type, its device class
 * and a fallback class, so that the module entry wins over the class entry and the class entry
 * over the fallback.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    internal class DelayVolumeCalibrationSettings : TestSettings
    {
        /// <summary>
        /// The settings path is the executing assembly's folder plus
        /// DelayVolumeCalibration.settings.xml. The defaults below are registered after the base
        /// constructor has run with that path.
        /// </summary>
        public DelayVolumeCalibrationSettings()
            : base(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "DelayVolumeCalibration.settings.xml"))
        {
            // writeSettings becomes true if any CreateSettingValue call returns true. The
            // non-short-circuiting |= makes every call run, even after one has returned true.
            bool writeSettings = false;
            // Within one module type, specifier entries sit beside a Default entry for the same
            // setting. GetSelectedSettings later receives both the requested specifier and
            // Default.
            writeSettings |= CreateSettingValue("Method.G1315A.FractionBox.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1315A.HathiFracCol.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1315A.AFCPS.Peakwidth", "PKWD 1");
            writeSettings |= CreateSettingValue("Method.G1315A.Default.Peakwidth", "PKWD 4");
            writeSettings |= CreateSettingValue("Method.G1315A.Default.Signal1", "SIG1 600,4,0,0");

            writeSettings |= CreateSettingValue("Method.G1315B.FractionBox.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1315B.HathiFracCol.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1315B.AFCPS.Peakwidth", "PKWD 1");
            writeSettings |= CreateSettingValue("Method.G1315B.Default.Peakwidth", "PKWD 4");
            writeSettings |= CreateSettingValue("Method.G1315B.Default.Signal1", "SIG1 600,4,0,0");

            writeSettings |= CreateSettingValue("Method.G1315C.FractionBox.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1315C.HathiFracCol.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1315C.AFCPS.Peakwidth", "PKWD 1");
            writeSettings |= CreateSettingValue("Method.G1315C.Default.Peakwidth", "PKWD 4");

            writeSettings |= CreateSettingValue("Method.G1365A.FractionBox.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1365A.HathiFracCol.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1365A.AFCPS.Peakwidth", "PKWD 1");
            writeSettings |= CreateSettingValue("Method.G1365A.Default.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1365A.Default.Signal1", "SIG1 600,10,0,0");

            writeSettings |= CreateSettingValue("Method.G1365B.FractionBox.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1365B.HathiFracCol.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1365B.AFCPS.Peakwidth", "PKWD 1");
            writeSettings |= CreateSettingValue("Method.G1365B.Default.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1365B.Default.Signal1", "SIG1 600,10,0,0");

            writeSettings |= CreateSettingValue("Method.G1365C.FractionBox.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1365C.HathiFracCol.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.G1365C.AFCPS.Peakwidth", "PKWD 1");
            writeSettings |= CreateSettingValue("Method.G1365C.Default.Peakwidth", "PKWD 2");

            // Device class entries follow the same key scheme as module types.
            // GetMethodSetpointCommands lets a module entry replace the class entry for the same
            // setting.
            writeSettings |= CreateSettingValue("Method.DAD.HathiFracCol.Signal1", "SIG1 632,4,0,0");
            writeSettings |= CreateSettingValue("Method.DAD.HathiFracCol.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.DAD.FractionBox.Signal1", "SIG1 632,4,0,0");
            writeSettings |= CreateSettingValue("Method.DAD.FractionBox.Peakwidth", "PKWD 2");
            writeSettings |= CreateSettingValue("Method.DAD.AFCPS.Peakwidth", "PKWD 1");
            writeSettings |= CreateSettingValue("Method.DAD.Default.Signal1", "SIG1 600,4,0,0");
            writeSettings |= CreateSettingValue("Method.DAD.Default.Peakwidth", "PKWD 4");
            writeSettings |= CreateSettingValue("Method.DAD.Default.SpectraAcquisitionMode", "MEMO 0");
            writeSettings |= CreateSettingValue("Method.DAD.Default.UVLightSourceRequired", "UVON 1");

            writeSettings |= CreateSettingValue("Method.MWD.AFCPS.Peakwidth", "PKWD 1");
            writeSettings |= CreateSettingValue("Method.MWD.Default.Signal1", "SIG1 600,4,0,0");
            writeSettings |= CreateSettingValue("Method.MWD.Default.Peakwidth", "PKWD 4");
            writeSettings |= CreateSettingValue("Method.MWD.Default.SpectraAcquisitionMode", "MEMO 0");
            writeSettings |= CreateSettingValue("Method.MWD.Default.UVLightSourceRequired", "UVON 1");

            writeSettings |= CreateSettingValue("Method.VWD.Default.Signal1", "SIG1 600");
            writeSettings |= CreateSettingValue("Method.VWD.Default.UVLightSourceRequired", "UVON 1");

            writeSettings |= CreateSettingValue("Method.FLD.Default.UVLightSourceRequired", "UVON 1");

            writeSettings |= CreateSettingValue("Method.RID.Default.Peakwidth", "PKWD 4");

            writeSettings |= CreateSettingValue("Method.UIB2.Default.ScalingOfAnalogInput", "AIN:RANG 0.0,1.0");

            // The same four setpoints are registered both for this module type and for the Pump
            // class, so either lookup finds them.
            writeSettings |= CreateSettingValue("Method.G7161A.Default.MainCosyList", "MAIN -2");
            writeSettings |= CreateSettingValue("Method.G7161A.Default.Posttime", "POST 0.00");
            writeSettings |= CreateSettingValue("Method.G7161A.Default.HighPressureLimit", "HIPR 400");
            writeSettings |= CreateSettingValue("Method.G7161A.Default.LowPressureLimit", "LOPR 0");

            writeSettings |= CreateSettingValue("Method.Pump.Default.MainCosyList", "MAIN -2");
            writeSettings |= CreateSettingValue("Method.Pump.Default.Posttime", "POST 0.00");
            writeSettings |= CreateSettingValue("Method.Pump.Default.HighPressureLimit", "HIPR 400");
            writeSettings |= CreateSettingValue("Method.Pump.Default.LowPressureLimit", "LOPR 0");

            // This entry is not tied to a module or class. Its value lists comma-separated command
            // pairs, separated by semicolons.
            writeSettings |= CreateSettingValue("Method.DetectorSettingsToKeep", "PKWD;PKWD?,SIG1;SIG1?");
        }

        /// <summary>
        /// When the base lookup returns false, the value it produced is saved back and the file is
        /// written, so a later read finds an explicit entry. A successful lookup leaves the file
        /// untouched.
        /// </summary>
        public object GetSettingValue(string name, object defaultValue)
        {
            object value;
            if (!GetSettingValue(name, defaultValue, out value))
            {
                SetSettingValue(name, value);
                SaveSettings();
            }
            return value;
        }

        /// <summary>
        /// The default is cast to object so that the object overload is called instead of this one
        /// recursively. The stored value is then parsed with invariant culture: "0.25" gives 0.25,
        /// and text that is not a number yields NaN instead of an exception.
        /// </summary>
        public double GetSettingValue(string name, double defaultValue)
        {
            object value = GetSettingValue(name, (object)defaultValue);
            double result;
            if (!double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return Double.NaN;
            }
            return result;
        }

        /// <summary>
        /// Gets the setpoint commands for the delay volume calibrations.
        /// </summary>
        /// <param name="moduleType"></param>
        /// <param name="deviceClass"></param>
        /// <param name="specifier"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetMethodSetpointCommands(string moduleType, string deviceClass, string deviceClassFallback, string specifier)
        {
            // Each lookup combines the given specifier with Default. The fallback class dictionary
            // is the one that gets modified and returned.
            Dictionary<string, string> moduleSpecificSettings = GetSelectedSettings("Method", moduleType, specifier, "Default");
            Dictionary<string, string> classSpecificSettings = GetSelectedSettings("Method", deviceClass, specifier, "Default");
            Dictionary<string, string> classFallbackSpecificSettings = GetSelectedSettings("Method", deviceClassFallback, specifier, "Default");

            // Each prefix ends with a dot, so one name cannot match the start of a longer one;
            // Method.AB. is not found inside Method.ABC.Default.
            string settingKeyModule = string.Format("Method.{0}.", moduleType);
            string settingKeyDeviceClass = string.Format("Method.{0}.", deviceClass);
            string settingKeyClassFallback = string.Format("Method.{0}.", deviceClassFallback);

            // apply the class specific settings as fallback settings
            foreach (string settingsKey in classSpecificSettings.Keys)
            {
                // replace the 'device class' with the 'fallback device class'
                string deviceClassSettingKey = settingsKey.Replace(settingKeyDeviceClass, settingKeyClassFallback);

                // remove any existing value
                if (classFallbackSpecificSettings.ContainsKey(deviceClassSettingKey))
                {
                    // Example with class C and fallback F: Method.C.Default.Peakwidth removes
                    // Method.F.Default.Peakwidth and is then added under its own key.
                    classFallbackSpecificSettings.Remove(deviceClassSettingKey);
                }

                // add the 'device class' setting
                classFallbackSpecificSettings.Add(settingsKey, classSpecificSettings[settingsKey]);
            }

            // apply the module specific settings
            foreach (string settingsKey in moduleSpecificSettings.Keys)
            {
                // replace the 'module' with the 'device class'
                string classSettingKey = settingsKey.Replace(settingKeyModule, settingKeyDeviceClass);

                // remove any existing value
                if (classFallbackSpecificSettings.ContainsKey(classSettingKey))
                {
                    // A module entry removes both its class and its fallback variant. Example:
                    // Method.M.Default.Signal1 removes Method.C.Default.Signal1 and
                    // Method.F.Default.Signal1.
                    classFallbackSpecificSettings.Remove(classSettingKey);
                }

                // replace the 'module' with the 'fallback device class'
                string deviceClassSettingKey = settingsKey.Replace(settingKeyModule, settingKeyClassFallback);

                // remove any existing value
                if (classFallbackSpecificSettings.ContainsKey(deviceClassSettingKey))
                {
                    // Removing before Add also keeps Add from throwing when two of the names are
                    // equal, because the rewritten key then equals the key being added.
                    classFallbackSpecificSettings.Remove(deviceClassSettingKey);
                }

                // add the module setting to the 'fallback device class'
                classFallbackSpecificSettings.Add(settingsKey, moduleSpecificSettings[settingsKey]);
                
            }

            // Each result key keeps the prefix of the source it came from, so one dictionary can
            // mix module, class and fallback keys.
            return classFallbackSpecificSettings;
        }
    }
}
