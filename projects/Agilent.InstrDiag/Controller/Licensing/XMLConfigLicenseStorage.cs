/*
 * Keeps license keys as SettingsKey strings in the AppSet settings and calls AppSet.Save after
 * each change. LicenseEntries parses the stored strings back into LicenseKey objects. A separate
 * legacy XML file in the application startup folder can hold one serial, and GetInstalledLegacyKey
 * reads it. TryMigrateLegacyKeys copies a valid legacy key into settings as permanent.
 * RemoveLicenseKey also deletes that file when its key is the one being removed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.Controller.Licensing
{
    public class XMLConfigLicenseStorage : AbstractLicenseStorage, IManageableLicenseKeyStorage
    {
        /// <summary>
        /// Provides a list of available License Objects (read only)
        /// </summary>
        public override IEnumerable<ILicense> LicenseEntries
        {
            get
            {
                // Select is lazy, so every enumeration re-parses whatever keys are in settings at
                // that moment.
                IEnumerable<LicenseKey> result = AppSet.Settings.Keys.Select(k => new LicenseKey(k.Value));
                return result;
            }
        }

        public void AddLicenseKey(LicenseKey licKey)
        {
            var insertKey = new SettingsKey();
            insertKey.Value = licKey.LKToString();
            // A new GOLD key is marked Permanent only if a permanent GOLD key is already stored.
            // If there is none, Permanent is set to false. Non-GOLD keys keep SettingsKey's
            // default.
            if (licKey.KeyProdLevel == ProductLevel.GOLD)
            {
                var goldKey = AppSet.Settings.Keys.Find(retKey =>
                {
                    LicenseKey lk = new LicenseKey(retKey.Value);
                    return lk.KeyProdLevel == ProductLevel.GOLD && retKey.Permanent;
                });
                insertKey.Permanent = goldKey != null;
            }
            AppSet.Settings.Keys.Add(insertKey);
            AppSet.Save();
        }

        /// <summary>
        /// removes the given key from internal Store
        /// </summary>
        public void RemoveLicenseKey(LicenseKey licKey)
        {
            if (licKey == null)
                return;

            // Deleting the legacy file makes GetInstalledLegacyKey return null afterwards, so a
            // later TryMigrateLegacyKeys cannot add the removed key back.
            var installedKey = GetInstalledLegacyKey();

            if (installedKey != null && installedKey.Equals(licKey))
            {
                string installedKeysFilePath = Path.Combine(Application.StartupPath, "VallelorInstrDiagUser.xml");
                if (File.Exists(installedKeysFilePath))
                {
                    try
                    {
                        File.Delete(installedKeysFilePath);
                    }
                    catch (System.Exception exc)
                    {
                        FileLogger.Write(LogCategory.TRACE, LogLevel.Error, "UI", "Error deleting installed key file", exc);
                    
                        // After a failed delete the user is told, and the method still goes on to
                        // remove the key from settings.
                        MessageBox.Show("Cannot delete permanent Key: " + installedKey.LKToString() + "\r\nPlease try with administrativ rights", "Error removing Key", MessageBoxButtons.OK);
                    }
                }
            }

            // Only the first stored key equal to licKey is removed. The break is required because
            // continuing a foreach over a List after Remove throws InvalidOperationException.
            foreach (var storedKey in AppSet.Settings.Keys)
            {
                var key = new LicenseKey(storedKey.Value);
                if (key.Equals(licKey))
                {
                    AppSet.Settings.Keys.Remove(storedKey);
                    break;
                }
            }

            AppSet.Save(); // ensure we save all changes
        }

        /// <summary>
        /// Looks for legacy key file and if it exists will migrate it into the settings file
        /// </summary>
        public void TryMigrateLegacyKeys()
        {
            var toMigrate = new List<SettingsKey>();
            var installedKey = GetInstalledLegacyKey();
            
            // A missing, unreadable or invalid legacy key adds nothing, and settings are not
            // saved.
            if (installedKey != null && installedKey.KeyIsValid )
            {
                SettingsKey migrateKey = new SettingsKey();
                migrateKey.Value = installedKey.LKToString();
                migrateKey.Permanent = true;
                toMigrate.Add(migrateKey);

                AppSet.Settings.Keys.AddRange(toMigrate);
                AppSet.Save();
            }
        }

        /// <summary>
        /// Storage for license is VallelorInstrDiagUser.xml. This is the only look location.
        /// </summary>
        /// <returns></returns>
        private LicenseKey GetInstalledLegacyKey()
        {
            string installedKeysFilePath = Path.Combine(Application.StartupPath, "VallelorInstrDiagUser.xml");
            if (File.Exists(installedKeysFilePath))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(installedKeysFilePath);

                    string name = string.Empty;
                    string serial = string.Empty;

                    XmlNodeList nameNode = doc.SelectNodes("/Installer/Name");
                    // Name is read but not used to build the key.
                    if (nameNode.Count == 1)
                    {
                        name = nameNode[0].InnerText;
                    }

                    XmlNodeList serialNode = doc.SelectNodes("/Installer/Serial");
                    // If the file has zero Serial nodes or more than one, serial stays empty and
                    // the key is built from that empty string.
                    if (serialNode.Count == 1)
                    {
                        serial = serialNode[0].InnerText;
                    }

                    // The serial is upper-cased with the invariant culture before parsing, so a
                    // lower-case serial in the file yields the same key.
                    LicenseKey installedKey = new LicenseKey(serial.ToUpperInvariant());

                    return installedKey;
                }
                catch (System.Exception exc)
                {
                    FileLogger.Write(LogCategory.TRACE, LogLevel.Error, Ctrl.Definitions.TRACE_NAME, "Error reading Installed Key File", exc);
                }
            }
            // Reached when the file is absent, or after a load or parse exception has been logged.
            return null;
        }
    }
}
