/*
 * Holds a module's options in two forms. The first is a raw comma-separated string, split into
 * RawOptionsList whenever RawOptions is assigned. The second is a list of ModuleOption objects,
 * which starts empty; nothing here adds to it. The three array properties walk Options in list
 * order, so index i refers to the same option in NamesList, LocalizedNamesList and
 * NameIsJustModuleType. Contains answers from the raw list, and GetOption answers from Options by
 * ID. ChannelInfo carries module and channel identity and stamps it onto LCLabDeviceData objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.LabDeviceToolkit.IO
{
    internal class ModuleOptionsContainer
    {               
        string mRawOptions;

        public List<string> RawOptionsList { get; private set; }

        public List<ModuleOption> Options { get; set; }
        public string RawOptions
        {
            get
            {
                return mRawOptions;
            }
            set
            {
                mRawOptions = value;
                // A null or empty value clears RawOptionsList.
                if (!string.IsNullOrEmpty(value))
                {
                    // Split keeps empty and padded entries, so "SSV, SWPT," gives "SSV", " SWPT"
                    // and "". Contains trims each entry before comparing.
                    RawOptionsList = new List<string>(value.Split(','));
                }
                else
                {
                    RawOptionsList = new List<string>();
                }
            }
        }

        public string[] NamesList
        {
            get
            {
                // Options must be non-null here; the constructor sets an empty list, which returns
                // an empty array.
                if(Options.Count < 1) return new string[0];                               
                List<string> names = new List<string>();
                foreach (ModuleOption o in Options)
                {
                    names.Add(o.Name);
                }
                return names.ToArray();
            }
        }

        public string[] LocalizedNamesList
        {
            get
            {
                if (Options.Count < 1) return new string[0];
                List<string> names = new List<string>();
                foreach (ModuleOption o in Options)
                {
                    names.Add(o.LocalizedName);
                }
                return names.ToArray();
            }
        }

        public bool[] NameIsJustModuleType
        {
            get
            {
                if (Options.Count < 1) return new bool[0];
                List<bool> names = new List<bool>();
                foreach (ModuleOption o in Options)
                {
                    names.Add(o.IsModuleType);
                }
                return names.ToArray();
            }
        }

        public ModuleOptionsContainer(string rawOptions)
        {
            RawOptionsList = new List<string>();
            Options = new List<ModuleOption>();
            // Assigned through the property so the setter builds RawOptionsList from the argument;
            // null or empty input gives an empty list.
            RawOptions = rawOptions;
        }

        public bool Contains(string option)
        {
            // Compares whole entries of the raw string, ignoring surrounding spaces.
            return RawOptionsList.Any(o => o.Trim() == option);
        }

        /// <summary>
        /// Returns null when no option has this ID. The string comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        public ModuleOption GetOption(string ID)
        {
            return Options.Find(i => i.ID.Equals(ID));
        }
    }

    /// <summary>
    /// One option entry. ID is the key GetOption searches. Name, LocalizedName and IsModuleType
    /// feed the container's parallel arrays.
    /// </summary>
    internal class ModuleOption
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string LocalizedName { get; set; }

        public bool IsModuleType { get; set; }

        public ModuleOption()
        {

        }
    }

    public class ChannelInfo
    {
        public int ModuleID { get; set; }
        public string ModuleType { get; set; }
        public string ModuleSerial { get; set; }
        public string ChannelName { get; set; }
        public int ChannelID { get; set; }

        /// <summary>
        /// Overwrites all five identity values of the target, including nulls.
        /// LicopDataTypeFactory.CreateReplyData uses it, so a fresh ChannelInfo leaves both IDs at
        /// 0 and the strings null.
        /// </summary>
        public void Copy(LCLabDeviceData data)
        {
            data.ModuleID = this.ModuleID;
            data.ModuleType = this.ModuleType;
            data.ModuleSerial = this.ModuleSerial;
            data.ChannelName = this.ChannelName;
            data.ChannelID = this.ChannelID;
        }
    }
}
