/*
 * Holds one firmware set: its id, description, title, mapping kind and a table of file mappings
 * keyed by a module pattern that is used as a regular expression. The table is filled either from
 * an XML file by LoadFromFile or from a SetType object by Load. Both clear the mappings first and
 * set IsLoaded only on success. ContainsModulePattern and FindMapping then test a module name
 * against every key as a regex and return false while nothing is loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;

namespace Agilent.Licop.FWUpdate {
    public class FirmwareSetInformation {
        /// <summary>
        /// File names to use for modules whose name matches ModulePattern.
        /// </summary>
        public class Mapping {
            public Mapping(string modulePattern) {
                ModulePattern = modulePattern;
                AdditionalFiles = new List<string>();
            }

            /// <summary>
            /// A null mapping gives null pattern and names and an empty AdditionalFiles list.
            /// </summary>
            public Mapping(MappingType mapping) {
                AdditionalFiles = new List<string>();
                if (mapping != null) {
                    ModulePattern = mapping.ModulePattern;
                    FileNameMain = mapping.FileNameMain;
                    FileNameResident = mapping.FileNameResident;
                    if (mapping.AdditionalFileMain != null && mapping.AdditionalFileMain.Length > 0) {
                        foreach (MappingTypeAdditionalFileMain item in mapping.AdditionalFileMain) {
                            AdditionalFiles.Add(item.FileName);
                        }
                    }
                }
            }

            public string ModulePattern {
                get; set;
            }

            public string FileNameMain {
                get; set;
            }

            public string FileNameResident {
                get; set;
            }

            public List<string> AdditionalFiles {
                get; private set;
            }
        }

        private string id;
        private string description;
        Dictionary<string, Mapping> fileMapping;
        private bool isLoaded;
        private MappingKindType mappingKind;
        private string title;

        public FirmwareSetInformation() {
            fileMapping = new Dictionary<string, Mapping>();
            isLoaded = false;
            mappingKind = MappingKindType.MappingsOrModuleType;
        }

        public string Id {
            get => id;
            private set => id = value;
        }

        public string Description {
            get => description;
            private set => description = value;
        }

        public string Title {
            get {
                // Falls back to Description when no title was set or it is empty.
                return string.IsNullOrEmpty(title) ? description : title;
            }
            private set {
                title = value;
            }
        }

        public bool IsLoaded {
            get => isLoaded;
            set => isLoaded = value;
        }

        public MappingKindType MappingKind {
            get => mappingKind;
            set => mappingKind = value;
        }

        public Dictionary<string, Mapping> FileMapping {
            get => fileMapping;
            private set => fileMapping = value;
        }

        /// <summary>
        /// Clears the mappings and IsLoaded; Id, Description, Title and MappingKind keep their last
        /// values.
        /// </summary>
        public void Reset() {
            LoadFromFile(string.Empty);
        }

        /// <summary>
        /// Mappings are cleared first, so if the file is missing, malformed or lacks Id or
        /// Description, the object is left empty with IsLoaded false. Id is assigned before
        /// Description is checked, so a missing Description still leaves the new Id.
        /// </summary>
        public void LoadFromFile(string fileName) {
            fileMapping.Clear();
            isLoaded = false;
            if (string.IsNullOrEmpty(fileName)) {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            XmlNode idNode = doc.SelectSingleNode("//Set/Id");
            if (idNode == null) {
                throw new Exception(string.Format(Strings.FirmwareSetLoadXmlError, fileName, "/Set/Id"));
            }
            id = idNode.InnerText;
            XmlNode descriptionNode = doc.SelectSingleNode("//Set/Description");
            if (descriptionNode == null) {
                throw new Exception(string.Format(Strings.FirmwareSetLoadXmlError, fileName, "/Set/Description"));
            }
            description = descriptionNode.InnerText;

            string xpath = "//Set";
            XmlNode setNode = doc.SelectSingleNode(xpath);
            if (setNode != null && setNode.Attributes != null) {
                //MappingKind
                XmlNode attrNode = setNode.Attributes.GetNamedItem("MappingKind");
                // An unknown MappingKind name is swallowed by the empty catch, and a missing
                // attribute is skipped, so mappingKind keeps whatever value it had before this
                // load.
                try {
                    if (attrNode != null) {
                        object value = Enum.Parse(typeof(MappingKindType), attrNode.InnerText);
                        if (value != null) {
                            mappingKind = (MappingKindType)value;
                        }
                    }
                } catch { }
                //Title
                attrNode = setNode.Attributes.GetNamedItem("Title");
                if (attrNode != null) {
                    title = attrNode.InnerText;
                }
            }

            // A Mapping element is kept only if it has ModulePattern, FileNameMain and
            // FileNameResident attributes; if any is missing the whole element is dropped.
            XmlNodeList xmlMappings = doc.SelectNodes("//Set/Mappings/Mapping");
            if (xmlMappings != null) {
                foreach (XmlNode item in xmlMappings) {
                    XmlNode attrNode = item.Attributes.GetNamedItem("ModulePattern");
                    if (attrNode == null) {
                        continue;
                    }
                    string modulePattern = attrNode.Value;
                    // The first added element for a pattern wins. An earlier element dropped for
                    // missing names does not block a later one with the same pattern.
                    if (fileMapping.ContainsKey(modulePattern)) {
                        continue;
                    }
                    Mapping localMapping = new Mapping(modulePattern);
                    attrNode = item.Attributes.GetNamedItem("FileNameMain");
                    if (attrNode == null) {
                        continue;
                    }
                    localMapping.FileNameMain = attrNode.Value;
                    attrNode = item.Attributes.GetNamedItem("FileNameResident");
                    if (attrNode == null) {
                        continue;
                    }
                    localMapping.FileNameResident = attrNode.Value;
                    // Added before its extra files are read; the object is shared, so the files
                    // still land in the stored mapping.
                    fileMapping.Add(modulePattern, localMapping);
                    XmlNodeList additionalFiles = item.SelectNodes("./AdditionalFileMain");
                    if (additionalFiles != null && additionalFiles.Count > 0) {
                        foreach (XmlNode additionalFile in additionalFiles) {
                            attrNode = additionalFile.Attributes.GetNamedItem("FileName");
                            // An AdditionalFileMain child without FileName adds an empty string,
                            // so the list has one entry per child element.
                            localMapping.AdditionalFiles.Add((attrNode != null) ? attrNode.InnerText : string.Empty);
                        }
                    }
                }
            }
            // Set even when no Mapping element was valid, so a loaded set can have zero mappings.
            isLoaded = true;
        }

        public void Load(SetType set) {
            fileMapping.Clear();
            isLoaded = false;
            // A null set leaves the mappings empty, IsLoaded false and the other fields unchanged.
            if (set != null) {
                id = set.Id;
                description = set.Description;
                // Unlike LoadFromFile, an unspecified kind resets to MappingsOrModuleType instead
                // of keeping the previous value.
                mappingKind = set.MappingKindSpecified ? (mappingKind = set.MappingKind) : MappingKindType.MappingsOrModuleType;
                // Taken as given; if null or empty, Title falls back to Description.
                title = set.Title;
                if (set.Mappings != null) {
                    foreach (MappingType item in set.Mappings) {
                        if (item == null) {
                            continue;
                        }
                        // Later entries with a pattern already present are skipped, so the first
                        // one wins.
                        if (fileMapping.ContainsKey(item.ModulePattern)) {
                            continue;
                        }
                        fileMapping.Add(item.ModulePattern, new Mapping(item));
                    }
                }
                isLoaded = true;
            }
        }

        /// <summary>
        /// Each key is compiled as a regex and searched in the argument without added anchors. For
        /// example, key "G71" matches "G7111B" unless the key itself uses ^ or $.
        /// </summary>
        public bool ContainsModulePattern(string modulePattern) {
            if (!IsLoaded) {
                return false;
            }
            Regex regex;
            foreach (string item in fileMapping.Keys) {
                regex = new Regex(item);
                if (regex.IsMatch(modulePattern)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches like ContainsModulePattern but returns the Mapping of the first key that
        /// matches, in the dictionary's enumeration order. The mapping is null when nothing is
        /// loaded or no key matches.
        /// </summary>
        public bool FindMapping(string modulePattern, out Mapping mapping) {
            mapping = null;
            if (!IsLoaded) {
                return false;
            }
            Regex regex;
            foreach (string item in fileMapping.Keys) {
                regex = new Regex(item);
                if (regex.IsMatch(modulePattern)) {
                    mapping = fileMapping[item];
                    return true;
                }
            }

            return false;
        }
    }
}
