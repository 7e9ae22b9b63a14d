using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.DataConfig
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ControlScreenConfigs
    {   
        private System.Collections.Generic.List<InstrumentControlScreen.ControlScreenConfigType> controlScreenConfigField;
        
        private System.Collections.Generic.List<StringsLocale> stringsField;

        public static ControlScreenConfigs DeserializeFromFile(string fileName)
        {
            XmlSerializer ser = new XmlSerializer(typeof (ControlScreenConfigs));
            try
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                    return (ControlScreenConfigs)ser.Deserialize(reader);
                }
            }
            catch
            {
                // errors will be handled later
                return null;
            }
        }

        public static ControlScreenConfigs DeserializeFromText(string strXML)
        {
            XmlSerializer ser = new XmlSerializer(typeof (ControlScreenConfigs));
            try
            {
                return (ControlScreenConfigs)ser.Deserialize(new StringReader(strXML));
            }
            catch
            {
                // errors will be handled later
                return null;
            }
        }

        public static bool IsValidForModule(LC1100Module module, string modulePattern, bool residentMode, string checkOTYPE, string checkMinFW, string checkMaxFW, string checkOPT)
        {
            bool retVal = false;

            try
            {
                if (module != null)
                {
                    // Resident test and control mode needs special handling

                    if (!(module.IsResidentSystemActive || residentMode) || module.IsResidentSystemActive & residentMode)
                        {            
                            retVal = true;   // assume that the module is to be shown

                            // check if the call is OK if the module name has been specified
                            if (!string.IsNullOrEmpty(modulePattern))
                            {
                                retVal &= new System.Text.RegularExpressions.Regex(modulePattern).IsMatch(module.ModuleType);
                            }

                            // compare with the original module type if it is known
                            if (!string.IsNullOrEmpty(checkOTYPE) && !string.IsNullOrEmpty(module.ModuleTypeOriginal))
                            {
                                retVal &= new System.Text.RegularExpressions.Regex(checkOTYPE).IsMatch(module.ModuleTypeOriginal);
                            }

                            // compare the module firmware revision    if specified
                            if (!string.IsNullOrEmpty(checkMinFW))
                            {
                                retVal &= module.IsFWRevisionAtLeast(checkMinFW);
                            }
                            if (!string.IsNullOrEmpty(checkMaxFW))
                            {
                                retVal &= module.IsFWRevisionAtMost(checkMaxFW);
                            }

                            // compare the module options    if specified
                            if (!string.IsNullOrEmpty(checkOPT))
                            {
                                string[] tempOPT = checkOPT.Split(',');     // input string is a comma separated list of options, e.g. 100,101
                                foreach (string opt in tempOPT)
                                {
                                    retVal &= HasOption(module, opt);       // logical AND of the options
                                }
                            }
                        }
                }
            }
            catch
            {
                // any error means the module is not valid
                retVal = false;
            }

            return retVal;
        }

        /// <summary>The number comparison of a configuration entry as the numeric controls compare.</summary>
        public static Agilent.LabDeviceToolkit.Windows.Forms.NumberComparison ConvertToNumberComparison(InstrumentControlScreen.NumberToBeReplacedComparison comparison)
        {
            switch (comparison)
            {
                case InstrumentControlScreen.NumberToBeReplacedComparison.EqualOrGreater:
                    return Agilent.LabDeviceToolkit.Windows.Forms.NumberComparison.EqualOrGreater;
                case InstrumentControlScreen.NumberToBeReplacedComparison.EqualOrLess:
                    return Agilent.LabDeviceToolkit.Windows.Forms.NumberComparison.EqualOrLess;
                case InstrumentControlScreen.NumberToBeReplacedComparison.Greater:
                    return Agilent.LabDeviceToolkit.Windows.Forms.NumberComparison.Greater;
                case InstrumentControlScreen.NumberToBeReplacedComparison.Less:
                    return Agilent.LabDeviceToolkit.Windows.Forms.NumberComparison.Less;
                default:
                    return Agilent.LabDeviceToolkit.Windows.Forms.NumberComparison.Equal;
            }
        }

        private static bool HasOption(LC1100Module module, string option)
        {
            if (module == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(option))
            {
                return true;
            }

            if (module.ModuleOptionsList != null)
            {
                foreach (string modOption in module.ModuleOptionsList)
                {
                    if (modOption.Trim().Equals(option.Trim()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ControlScreenConfig")]
        public System.Collections.Generic.List<InstrumentControlScreen.ControlScreenConfigType> ControlScreenConfig {
            get {
                return this.controlScreenConfigField;
            }
            set {
                this.controlScreenConfigField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Locale", IsNullable=false)]
        public System.Collections.Generic.List<StringsLocale> Strings {
            get {
                return this.stringsField;
            }
            set {
                this.stringsField = value;
            }
        }
    }

}
