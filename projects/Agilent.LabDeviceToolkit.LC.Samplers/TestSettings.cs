using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Named settings of a test, kept in an XML file (&lt;Settings&gt;&lt;Setting Name="..."
    /// Value="..."/&gt;...). Names are dotted paths, e.g. Method.&lt;module&gt;.&lt;specifier&gt;.&lt;name&gt;.
    /// A missing or unreadable file gives no settings; defaults are created in the file.
    /// </summary>
    public class TestSettings
    {
        private readonly string fileName;
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();

        public TestSettings(string fileName)
        {
            this.fileName = fileName;
            try
            {
                if (File.Exists(fileName))
                    foreach (XElement setting in XDocument.Load(fileName).Root.Elements("Setting"))
                        settings[(string)setting.Attribute("Name")] = (string)setting.Attribute("Value");
            }
            catch (Exception)
            {
                settings.Clear();
            }
        }

        /// <summary>Adds a setting with its default unless it is there; true when it was added.</summary>
        protected bool CreateSettingValue(string name, object defaultValue)
        {
            if (settings.ContainsKey(name))
                return false;
            SetSettingValue(name, defaultValue);
            return true;
        }

        /// <summary>The value of a setting; false (and the default) when there is none.</summary>
        protected bool GetSettingValue(string name, object defaultValue, out object value)
        {
            string text;
            if (settings.TryGetValue(name, out text))
            {
                value = text;
                return true;
            }
            value = defaultValue;
            return false;
        }

        public void SetSettingValue(string name, object value)
        {
            settings[name] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Writes the settings to the file; false when it cannot be written.</summary>
        public bool SaveSettings()
        {
            try
            {
                new XDocument(new XElement("Settings",
                    settings.Select(setting => new XElement("Setting", new XAttribute("Name", setting.Key), new XAttribute("Value", setting.Value ?? string.Empty)))))
                    .Save(fileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The settings &lt;group&gt;.&lt;owner&gt;.&lt;specifier&gt;.&lt;name&gt; of an owner, each name
        /// once: the specifier's value, else the default specifier's. The keys are
        /// &lt;group&gt;.&lt;owner&gt;.&lt;name&gt;.
        /// </summary>
        protected Dictionary<string, string> GetSelectedSettings(string group, string owner, string specifier, string defaultSpecifier)
        {
            Dictionary<string, string> selected = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(owner))
                return selected;
            foreach (string wanted in new[] { defaultSpecifier, specifier })
            {
                if (string.IsNullOrEmpty(wanted))
                    continue;
                string prefix = group + "." + owner + "." + wanted + ".";
                foreach (KeyValuePair<string, string> setting in settings)
                    if (setting.Key.StartsWith(prefix, StringComparison.Ordinal))
                        selected[group + "." + owner + "." + setting.Key.Substring(prefix.Length)] = setting.Value;
            }
            return selected;
        }
    }

    /// <summary>Settings of the sampler tools, in SamplerTest.settings.xml beside the plug-in.</summary>
    internal class SamplerTestSettings : TestSettings
    {
        public SamplerTestSettings()
            : base(Path.Combine(Path.GetDirectoryName(typeof(SamplerTestSettings).Assembly.Location), "SamplerTest.settings.xml"))
        {
        }
    }

    /// <summary>Settings of the chiller cool-down test, in ChillerSimpleCooldownTest.settings.xml beside the plug-in.</summary>
    internal class ChillerSimpleCooldownTestSettings : TestSettings
    {
        public ChillerSimpleCooldownTestSettings()
            : base(Path.Combine(Path.GetDirectoryName(typeof(ChillerSimpleCooldownTestSettings).Assembly.Location), "ChillerSimpleCooldownTest.settings.xml"))
        {
        }

        /// <summary>The value of a setting, or the default when the file has none.</summary>
        public object GetSettingValue(string name, object defaultValue)
        {
            object value;
            GetSettingValue(name, defaultValue, out value);
            return value;
        }
    }
}
