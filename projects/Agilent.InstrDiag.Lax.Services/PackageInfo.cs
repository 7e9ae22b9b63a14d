using System.ComponentModel;
using System.Xml;
using System.Drawing;
using System;
using System.Xml.XPath;
using System.IO;
using Ionic.Zip;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Resources;



namespace  Agilent.InstrDiag.Lax.Services
{

    /// <summary>
    /// This class allows you to easily create LabAdvisor App/Addon packages 
    /// or load existing packages and modify their properties.
    /// 
    /// <para>
    ///		This class extensively uses xpath queries when reading packages
    ///		so it will not break if the lax:install.xml file changes.
    /// </para>
    /// </summary>
    public class PackageInfo : IDisposable
    {
        private bool loadedSuccessfully;
        private XmlDocument xmlDocument;
        private XmlNamespaceManager nameSpaceManager;
        private string packageInvalidReason;
        private string fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageInfo"/> class.
        /// </summary>
        public PackageInfo()
        {
            loadedSuccessfully = false;
            xmlDocument = new XmlDocument();
            // Loading an empty package
            LoadXml(Resources.EmptyInstallXml);


            // Making the filename empty and assigning a new guid
            fileName = string.Empty;
            GUID = string.Format("{{{0}}}", Guid.NewGuid().ToString());
            loadedSuccessfully = false;
            packageInvalidReason = Strings.ErrorInvalidPackage;
        }

        /// <summary>
        /// Internal helper method to load XML from a string
        /// </summary>
        /// <param name="xml">XML representation of this package</param>
        internal void LoadXml(string xml)
        {
            loadedSuccessfully = true;

            try {
                xmlDocument.LoadXml(xml);
            } catch (Exception ex) {
                if (ex.InnerException != null) {
                    packageInvalidReason = ex.InnerException.Message;
                }
                else {
                    packageInvalidReason = ex.Message;
                }

                loadedSuccessfully = false;
            }

            CreateNameSpaceManager();
        }

        /// <summary>
        /// Loads the the specified LAX installation package from disk.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void Load(String fileName)
        {
            loadedSuccessfully = true;

            try {
                using (FileStream stream = File.OpenRead(fileName)) {
                    using (MemoryStream memoryStream = new MemoryStream()) {
                        memoryStream.SetLength(stream.Length);
                        stream.Read(memoryStream.GetBuffer(), 0, (int)stream.Length);
                        memoryStream.Flush();
                        stream.Close();
                        xmlDocument.Load(memoryStream);
                    }
                }
            } catch (Exception ex) {
                if (ex.InnerException != null) {
                    packageInvalidReason = ex.InnerException.Message;
                }
                else {
                    packageInvalidReason = ex.Message;
                }

                loadedSuccessfully = false;
            }

            CreateNameSpaceManager();
            this.fileName = fileName;
        }

        /// <summary>
        /// Loads the LAX installation package from a string containing XML.
        /// </summary>
        /// <param name="xml">String containing LAX definition XML</param>
        public void LoadFromString(String xml)
        {
            loadedSuccessfully = true;
            xmlDocument.LoadXml(xml);
        }

        /// <summary>
        /// Loads the LAX installation package from a stream.
        /// </summary>
        /// <param name="stream">Stream containing LAX definition XML</param>
        internal void Load(Stream stream)
        {
            loadedSuccessfully = true;

            try {
                xmlDocument.Load(stream);
            } catch (Exception ex) {
                if (ex.InnerException != null) {
                    packageInvalidReason = ex.InnerException.Message;
                }
                else {
                    packageInvalidReason = ex.Message;
                }

                loadedSuccessfully = false;
            }

            CreateNameSpaceManager();
        }

        /// <summary>
        /// Loads the LAX installation package from an XML reader.
        /// </summary>
        /// <param name="reader">Reader providing LAX definition XML</param>
        internal void Load(XmlReader reader)
        {
            loadedSuccessfully = true;

            try {
                xmlDocument.Load(reader);
            } catch (Exception ex) {
                if (ex.InnerException != null) {
                    packageInvalidReason = ex.InnerException.Message;
                }
                else {
                    packageInvalidReason = ex.Message;
                }

                loadedSuccessfully = false;
            }

            CreateNameSpaceManager();
        }

        /// <summary>
        /// Gets the current LAX installation package as string.
        /// </summary>
        /// <returns>LAX package (install.xml contents).</returns>
        public string GetAsString()
        {
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.IndentChars = "\t";
            xmlWriterSettings.Encoding = System.Text.Encoding.UTF8;
            xmlWriterSettings.NewLineChars = "\r\n";
            xmlWriterSettings.NewLineHandling = NewLineHandling.Replace;

            MemoryStream memoryStream = new MemoryStream();
            using (XmlWriter xmlWriter = XmlWriter.Create(memoryStream, xmlWriterSettings)) {
                xmlDocument.Save(xmlWriter);
            }
            memoryStream.Position = 0;
            StreamReader streamReader = new StreamReader(memoryStream);

            return streamReader.ReadToEnd();
        }

        /// <summary>
        /// Gets the current LAX installation package as a string
        /// </summary>
        /// <returns>LAX package (install.xml contents).</returns>
        public override string ToString()
        {
            if (xmlDocument != null) {
                return xmlDocument.OuterXml;
            }

            return null;
        }

        /// <summary>
        /// Saves the current LAX installation package to disk.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void Save(string fileName)
        {
            this.fileName = fileName;
            if (xmlDocument != null) {
                xmlDocument.Save(fileName);
            }
        }

        /// <summary>
        /// Sets the title of this installation package for a given culture.
        /// </summary>
        /// <param name="value">Title of this installation package</param>
        /// <param name="locale">Locale for this title</param>
        public void SetTitle(string value, CultureInfo uiCulture)
        {
            SetLocalizedString("lax:LabAdvisorExtension/lax:Title", value, uiCulture);
        }

        /// <summary>
        /// Gets the title for a given culture.
        /// </summary>
        /// <param name="locale">Locale for the title</param>
        /// <returns>Returns the title for the specified locale</returns>
        public string GetTitle(CultureInfo uiCulture)
        {
            return GetLocalizedString("lax:LabAdvisorExtension/lax:Title", uiCulture);
        }

        /// <summary>
        /// Sets the description for this installation package in a given culture.
        /// </summary>
        /// <param name="value">Description for this installation package</param>
        /// <param name="locale">Locale for this description.</param>
        public void SetDescription(string value, CultureInfo uiCulture)
        {
            SetLocalizedString("lax:LabAdvisorExtension/lax:Description", value, uiCulture);
        }

        /// <summary>
        /// Gets the description for a given culture.
        /// </summary>
        /// <param name="locale">Locale for the title</param>
        /// <returns>Returns the title for the specified locale</returns>
        public string GetDescription(CultureInfo uiCulture)
        {
            return GetLocalizedString("lax:LabAdvisorExtension/lax:Description", uiCulture);
        }

        /// <summary>
        /// A flag indicating whether the the installation site was initialized.
        /// </summary>
        /// <returns><c>true</c> if it was initialized; otherwise, <c>false</c>.</returns>
        bool IsInitialized {
            get {
                return xmlDocument != null && nameSpaceManager != null;
            }
        }

        /// <summary>
        /// Checks wether the package is valid and no errors occurred when it was loaded.
        /// </summary>
        public bool IsValid {
            get {
                return loadedSuccessfully;
            }
            internal set {
                loadedSuccessfully = value;
            }
        }

        /// <summary>
        /// Flag indicating wether this installation package is password protected or not.
        /// </summary>
        public bool IsPasswordRequired {
            get {
                return ConvertToBool(GetElementInnerText("lax:LabAdvisorExtension/lax:IsPasswordRequired"));
            }
            set {
                SetValue("lax:LabAdvisorExtension/lax:IsPasswordRequired", value ? "true" : "false");
            }
        }

        /// <summary>
        /// Flag indicating wether the data folder is cleared or not.
        /// </summary>
        public bool DoClearDataFolder {
            get {
                return ConvertToBool(GetElementInnerText("lax:LabAdvisorExtension/lax:DoClearDataFolder"));
            }
            set {
                SetValue("lax:LabAdvisorExtension/lax:DoClearDataFolder", value ? "true" : "false");
            }
        }

        /// <summary>
        /// The reason of an invalid package.
        /// </summary>
        public string PackageInvalidReason {
            get {
                return packageInvalidReason;
            }
            internal set {
                packageInvalidReason = value;
            }
        }

        /// <summary>
        /// Gets a flag indicating wether this package has been installed or not.
        /// </summary>
        public bool IsInstalled {
            get {
                return InstallationLog != null;
            }
        }

        /// <summary>
        /// Gets a flag indicating wether this package can not be installed as disabled because of a blacklist entry.
        /// </summary>
        public bool IsBlackListed
        {
            get
            {
                if (BlackListMessage != null)
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Gets the black list message.
        /// </summary>
        public string BlackListMessage
        {
            get
            {
                XmlDocument blackListDocument = new XmlDocument();
                blackListDocument.LoadXml(Resources.BlackList);
                string guid = GUID;
                XmlNodeList guidNodes = blackListDocument.SelectNodes(@"/AddonBlacklist/Addon/GUID");
                foreach (XmlNode guidNode in guidNodes)
                {
                    if (!guidNode.InnerText.Contains(guid))
                    {
                        continue;
                    }

                    XmlNode n = guidNode.ParentNode;
                    Version minVersion = new Version(n.SelectSingleNode("AddonVersionMin").InnerText);
                    Version maxVersion = new Version(n.SelectSingleNode("AddonVersionMax").InnerText);

                    if ((ExtensionVersion >= minVersion) && (ExtensionVersion <= maxVersion))
                    {
                        return n.SelectSingleNode("Message").InnerText;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the filename of this installation package.
        /// </summary>
        public string FileName {
            get {
                return fileName;
            }
        }

        /// <summary>
        /// Gets or sets a unique GUID for this installation package.
        /// </summary>
        public string GUID {
            get {
                return GetElementInnerText("lax:LabAdvisorExtension/lax:GUID");
            }
            set {
                SetValue("lax:LabAdvisorExtension/lax:GUID", value);
            }
        }

        /// <summary>
        /// Gets or sets the type of this installation package.
        /// </summary>
        /// <returns>One of the <see cref="ExtensionType"/> values.</returns>
        public ExtensionType Type {
            get {
                string type = GetElementInnerText("lax:LabAdvisorExtension/lax:Type");

                if (string.IsNullOrEmpty(type)) {
                    return ExtensionType.Addon;
                }

                try {
                    return (ExtensionType)Enum.Parse(typeof(ExtensionType), type, true);
                } catch {
                    return ExtensionType.Addon;
                }
            }
            set {
                SetValue("lax:LabAdvisorExtension/lax:Type", Enum.GetName(typeof(ExtensionType), value));
            }
        }

        /// <summary>
        /// Gets or sets the title of this installation package.
        /// </summary>
        public string Title {
            get {
                return GetTitle(CultureInfo.CurrentUICulture);
            }
            set {
                SetTitle(value, CultureInfo.CurrentUICulture);
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description {
            get {
                return GetDescription(CultureInfo.CurrentUICulture);
            }
            set {
                SetDescription(value, CultureInfo.CurrentUICulture);
            }
        }

        /// <summary>
        /// Gets or sets the name of the icon for this installation package.
        /// </summary>
        public string ImageFile {
            get {
                return GetElementInnerText("lax:LabAdvisorExtension/lax:ImageFile");
            }
            set {
                SetValue("lax:LabAdvisorExtension/lax:ImageFile", value);
            }
        }

        /// <summary>
        /// Gets or sets an image containing the icon.
        /// </summary>
        public Image Image {
            get {
                string imageData = GetElementInnerText("lax:LabAdvisorExtension/lax:ImageData");
                if (string.IsNullOrEmpty(imageData)) {
                    return null;
                }

                return new Bitmap(new MemoryStream(Convert.FromBase64String(imageData)));
            }

            set {
                if (value == null) {
                    SetValue("lax:LabAdvisorExtension/lax:ImageData", string.Empty);
                }
                else {
                    TypeConverter tc = TypeDescriptor.GetConverter(typeof(Bitmap));
                    SetValue("lax:LabAdvisorExtension/lax:ImageData", Convert.ToBase64String((byte[])tc.ConvertTo(value, typeof(byte[]))));
                }
            }
        }

        /// <summary>
        /// Sets the extension version format for a given culture.
        /// 
        /// <para>Template keys: #MAJOR#, #MINOR#, #BUILD#, #REVISION#</para>
        /// </summary>
        /// <param name="value">Extension version format for this installation package</param>
        /// <param name="locale">Locale for this extension version format.</param>
        public void SetExtensionVersionFormat(string value, CultureInfo uiCulture)
        {
            SetLocalizedString("lax:LabAdvisorExtension/lax:ExtensionVersionFormat", value, uiCulture);
        }

        /// <summary>
        /// Gets the extension version format for a given culture.
        /// 
        /// <para>Template keys: #MAJOR#, #MINOR#, #BUILD#, #REVISION#</para>
        /// </summary>
        /// <param name="locale">Locale for the version format</param>
        /// <returns>Returns the version format for the specified locale</returns>
        public string GetExtensionVersionFormat(CultureInfo uiCulture)
        {
            string format = GetLocalizedString("lax:LabAdvisorExtension/lax:ExtensionVersionFormat", uiCulture);
            if (string.IsNullOrEmpty(format)) {
                format = VersionFormatFromVersion(ExtensionVersion);
            }
            return format;
        }

        /// <summary>
        /// Gets the extension version format for a given culture.
        /// </summary>
        /// <param name="uiCulture">Culture for the version format</param>
        /// <returns>Returns the version format for the specified locale</returns>
        public string GetExtensionVersionFormatted(CultureInfo uiCulture)
        {
            return FormatVersion(ExtensionVersion, GetExtensionVersionFormat(uiCulture), uiCulture);
        }

        /// <summary>
        /// Gets or sets the extension version that will be normalized.
        /// 
        /// i.e.  * -> 0
        /// </summary>
        public Version ExtensionVersionNormalized {
            get {
                return NormalizeVersion(ExtensionVersion);
            }
            set {
                ExtensionVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the extension version.
        /// </summary>
        public Version ExtensionVersion {
            get {
                string extenionVersionText = GetVersionText("lax:LabAdvisorExtension/lax:ExtensionVersion");

                if (string.IsNullOrEmpty(extenionVersionText)) {
                    return new Version();
                }

                return new Version(extenionVersionText);
            }
            set {
                SetValue("lax:LabAdvisorExtension/lax:ExtensionVersion", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the data folder of this installation package.
        /// </summary>
        public string ExtensionDataFolder {
            get {
                return Path.Combine("AddonStorage", ExtensionTarget); // Do not translate
            }
            set {
                ExtensionTarget = value.Replace(@"AddonStorage" + Path.DirectorySeparatorChar, "");
            }
        }

        /// <summary>
        /// Gets or sets the extension target (this is the target subpath of LabAdvisor/Labs).
        /// </summary>
        public string ExtensionTarget {
            get {
                return GetElementInnerText("lax:LabAdvisorExtension/lax:ExtensionTarget");
            }
            set {
                SetValue("lax:LabAdvisorExtension/lax:ExtensionTarget", value);
            }
        }

        /// <summary>
        /// Gets or sets the LAX version supported by this installation package.
        /// </summary>
        public VersionRange LabAdvisorVersion {
            get {
                return GetVersionRange("lax:LabAdvisorExtension/lax:LabAdvisorVersion");
            }
            set {
                SetVersionRange("lax:LabAdvisorExtension/lax:LabAdvisorVersion", value);
            }
        }

        /// <summary>
        /// Gets or sets the 32-bit MELDANO for this installation package.
        /// </summary>
        public string MeldanoFile32 {
            get {

                return GetElementInnerText("lax:LabAdvisorExtension/lax:MeldanoFile32");
            }
            set {
                SetValue("lax:LabAdvisorExtension/lax:MeldanoFile32", value);
            }
        }

        /// <summary>
        /// Gets or sets the 64-bit MELDANO for this installation package.
        /// </summary>
        public string MeldanoFile64 {
            get {
                return GetElementInnerText("lax:LabAdvisorExtension/lax:MeldanoFile64");
            }
            set {
                SetValue("lax:LabAdvisorExtension/lax:MeldanoFile64", value);
            }
        }

        /// <summary>
        /// Gets or sets the ToBeIgnored element, so that this files are not deleted during deinstallation.
        /// </summary>
        public ToBeIgnoredType ToBeIgnored {
            get {
                ToBeIgnoredType toBeIgnored = new ToBeIgnoredType();

                if (IsInitialized) {
                    XmlNode toBeIgnoredNode = xmlDocument.SelectSingleNode("lax:LabAdvisorExtension/lax:ToBeIgnored", nameSpaceManager);

                    if (toBeIgnoredNode != null) {
                        XmlNodeList toBeIgnoredFileNames = xmlDocument.SelectNodes("lax:LabAdvisorExtension/lax:ToBeIgnored/lax:FileName", nameSpaceManager);
                        foreach (XmlNode fileName in toBeIgnoredFileNames) {
                            toBeIgnored.FileNames.Add(fileName.InnerText);
                        }

                        XmlNodeList subfolderNames = xmlDocument.SelectNodes("lax:LabAdvisorExtension/lax:ToBeIgnored/lax:SubfolderName", nameSpaceManager);
                        foreach (XmlNode subfolderName in subfolderNames) {
                            toBeIgnored.SubfolderNames.Add(subfolderName.InnerText);
                        }
                    }
                }

                return toBeIgnored;
            }
            set {
                if (IsInitialized) {
                    value.Save(xmlDocument, nameSpaceManager);
                }
            }
        }

        /// <summary>
        /// Gets special folders
        /// </summary>
        public IEnumerable<SpecialFolder> SpecialFolders
        {
            get
            {
                XmlNodeList elements = xmlDocument.SelectNodes("lax:LabAdvisorExtension/lax:SpecialFolder", nameSpaceManager);
                return elements.Cast<XmlNode>().Select(n =>
                {
                    IEnumerable<XmlAttribute> attributes = n.Attributes.Cast<XmlAttribute>();

                    SpecialFolder parameter = new SpecialFolder();
                    parameter.FolderName = n.InnerText ?? string.Empty;
                    parameter.InstallationHint = attributes.FirstOrDefault(a => a.Name == "InstallationHint")?.Value ?? string.Empty;

                    string folderTypeString = attributes.FirstOrDefault(a => a.Name == "FolderType")?.Value ?? string.Empty;
                    SpecialFolder.SpecialFolderType folderType;
                    parameter.FolderType = Enum.TryParse<SpecialFolder.SpecialFolderType>(folderTypeString, out folderType) ? folderType : SpecialFolder.SpecialFolderType.Undefined;
                    return parameter;
                });
            }
            set
            {
                foreach (SpecialFolder folder in value)
                {
                    Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        { "InstallationHint", folder.InstallationHint },
                        { "FolderType", folder.FolderType == SpecialFolder.SpecialFolderType.Undefined ? string.Empty : Enum.GetName(typeof(SpecialFolder.SpecialFolderType), folder.FolderType) }
                    };

                    SetOrAddValue("lax:LabAdvisorExtension/lax:SpecialFolder[@InstallationHint='" + folder.InstallationHint + "']", folder.FolderName, attributes);
                }
            }
        }

        /// <summary>
        /// Gets the post installation commands.
        /// </summary>
        /// <value>The post installation commands.</value>
        public List<ProcessStartInfoEnvelope> PostInstallationCommands {
            get {
                return GetPreOrPostCommands("PostInstallationCommand");
            }
        }

        /// <summary>
        /// Gets the pre deinstallation commands.
        /// </summary>
        /// <value>The pre deinstallation commands.</value>
        public List<ProcessStartInfoEnvelope> PreDeinstallationCommands {
            get {
                return GetPreOrPostCommands("PreDeinstallationCommand");
            }
        }

        /// <summary>
        /// Gets the installation log.
        /// 
        /// Will be null if this package is not installed.
        /// </summary>
        /// <returns>Returns an <see cref="InstallationLogType"/> if this package was installed; otherwise <c>null</c>.</returns>
        public InstallationLogType InstallationLog {
            get {
                if (IsInitialized) {
                    XmlNode installationLog = xmlDocument.SelectSingleNode("lax:LabAdvisorExtension/lax:InstallationLog", nameSpaceManager);
                    if (installationLog != null) {
                        string installationDirectory = GetElementInnerText("lax:LabAdvisorExtension/lax:InstallationLog/lax:InstallationDirectory");
                        string dataDirectory = GetElementInnerText("lax:LabAdvisorExtension/lax:InstallationLog/lax:DataDirectory");
                        string imageData = GetElementInnerText("lax:LabAdvisorExtension/lax:InstallationLog/lax:ImageData");

                        InstallationLogType returnValue = new InstallationLogType(installationDirectory, dataDirectory);

                        XmlNodeList fileNames = xmlDocument.SelectNodes("lax:LabAdvisorExtension/lax:InstallationLog/lax:FileName", nameSpaceManager);
                        foreach (XmlNode fileName in fileNames) {
                            returnValue.FileNames.Add(fileName.InnerText);
                        }

                        return returnValue;
                    }
                }

                return null;
            }
            set {
                if (IsInitialized) {
                    value.Save(xmlDocument, nameSpaceManager);
                }
            }
        }


        /// <summary>
        /// Gets the fileName of a xpath query relative to LabAdvisorExtension/lax:InstallationLog
        /// </summary>
        /// <param name="xpath">Path relative to LabAdvisorExtension/lax:InstallationLog</param>
        /// <returns>File name at the specified xpath query.</returns>
        private string GetElementInnerText(string xpath)
        {
            if (IsInitialized) {
                XmlNode node = xmlDocument.SelectSingleNode(xpath, nameSpaceManager);
                if (node != null) {
                    return node.InnerText;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the inner text of the node at the given xpath relative to LabAdvisorExtension/lax:InstallationLog
        /// </summary>
        /// <param name="xpath">Path relative to LabAdvisorExtension/lax:InstallationLog</param>
        /// <returns>Inner text of the node at the specified xpath query.</returns>
        private string GetElementInnerText(XmlNode parentNode, string xpath)
        {
            if (IsInitialized && parentNode != null) {
                XmlNode node = parentNode.SelectSingleNode(xpath, nameSpaceManager);
                if (node != null) {
                    return node.InnerText;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the inner text of an element's attribute at the given xpath relative to LabAdvisorExtension/lax:InstallationLog
        /// </summary>
        /// <param name="xpath">Path relative to LabAdvisorExtension/lax:InstallationLog</param>
        /// <returns>Inner text of the node at the specified xpath query.</returns>
        private string GetElementAttributeInnerText(string xpath, string attributeName)
        {
            if (IsInitialized) {
                XmlNode element = xmlDocument.SelectSingleNode(xpath, nameSpaceManager);
                if (element != null) {
                    if (element.Attributes[attributeName] != null) {
                        return element.Attributes[attributeName].InnerText;
                    }
                }

            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the internal text of the given node
        /// </summary>
        /// <param name="node">Node</param>
        /// <returns>Inner text of the node</returns>
        private string GetNodeInnerText(XmlNode node)
        {
            if (IsInitialized && node != null) {
                return node.InnerText;
            }
            return string.Empty;
        }

        private bool ConvertToBool(string text)
        {
            text = text.ToLower().Trim();
            return (text == "true" || text == "1");
        }

        /// <summary>
        /// Gets the inner text of an attribute
        /// </summary>
        /// <param name="node">Node</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns>Inner attribute of an element</returns>
        private string GetNodeAttributeInnerText(XmlNode node, string attributeName, string defaultValue)
        {
            if (IsInitialized && node != null) {
                if (node.Attributes[attributeName] != null) {
                    return node.Attributes[attributeName].InnerText;
                }
            }
            return defaultValue;
        }

        private bool GetNodeAttributeBool(XmlNode node, string attributeName, bool defaultValue)
        {
            if (IsInitialized && node != null) {
                if (node.Attributes[attributeName] != null) {
                    string value = node.Attributes[attributeName].InnerText.ToLower();
                    return (value == "true" || value == "1");
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Sets the inner text of an element's attribute at the given xpath relative to LabAdvisorExtension/lax:InstallationLog
        /// If the attribute doesn't exist, nothing is changed
        /// </summary>
        /// <param name="xpath">xpath query</param>
        /// <param name="attributeName">Attribute name</param>
        /// <param name="value">Attribute value</param>
        private void SetElementAttributeInnerText(string xpath, string attributeName, string value)
        {
            if (IsInitialized) {
                XmlNode element = xmlDocument.SelectSingleNode(xpath, nameSpaceManager);
                if (element != null) {
                    if (element.Attributes[attributeName] != null) {
                        element.Attributes[attributeName].InnerText = value;
                    }
                }

            }
        }

        /// <summary>
        /// Gets the localized string of the element at the given xpath relative to LabAdvisorExtension/lax:InstallationLog
        /// The returned value is based on thread's UICulture
        /// </summary>
        /// <param name="xpath">Path relative to LabAdvisorExtension/lax:InstallationLog</param>
        /// <returns>File name at the specified xpath query.</returns>
        private string GetLocalizedString(string xpath)
        {
            return GetLocalizedString(xpath, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Gets the localized string of the element at the given xpath relative to LabAdvisorExtension/lax:InstallationLog
        /// The returned value is based on specified UICulture.
        /// And it check by precedence of
        /// 1. The exact culture information = Locale
        /// 2. The language only => find first with the specified language
        /// 3. return default value
        /// </summary>
        /// <param name="xpath">Path relative to LabAdvisorExtension/lax:InstallationLog</param>
        /// <returns>File name at the specified xpath query.</returns>
        private string GetLocalizedString(string xpath, CultureInfo uiCulture)
        {
            string title = GetElementInnerText(string.Format("{0}[@Culture='{1}']", xpath, uiCulture.Name));

            if (string.IsNullOrEmpty(title)) {
                title = GetElementInnerText(string.Format("{0}[starts-with(@Culture,'{1}-')]", xpath, uiCulture.TwoLetterISOLanguageName));

                if (string.IsNullOrEmpty(title)) {
                    title = GetElementInnerText(string.Format("{0}[starts-with(@Culture,'{1}')]", xpath, uiCulture.TwoLetterISOLanguageName));

                    if (string.IsNullOrEmpty(title)) {
                        return GetElementInnerText(xpath);
                    }
                }

                return title;
            }

            return title;
        }

        /// <summary>
        /// Sets the inner text of an element localized for the current UI culture at the given xpath relative to LabAdvisorExtension/lax:InstallationLog
        /// </summary>
        /// <param name="xpath">xpath query</param>
        /// <param name="value">Element value</param>
        private void SetLocalizedString(string xpath, string value)
        {
            SetLocalizedString(xpath, value, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Sets the inner text of an element localized for a specific  culture at the given xpath relative to LabAdvisorExtension/lax:InstallationLog
        /// </summary>
        /// <param name="xpath">xpath query</param>
        /// <param name="value">Element value</param>
        /// <param name="uiCulture">Culture</param>
        private void SetLocalizedString(string xpath, string value, CultureInfo uiCulture)
        {
            SetValue(xpath, value, "Culture", uiCulture.Name);
        }

        /// <summary>
        /// Gets the version text of the element at the given xpath relative to LabAdvisorExtension/lax:InstallationLog
        /// </summary>
        /// <param name="xpath">Path relative to LabAdvisorExtension/lax:InstallationLog</param>
        /// <returns>File name at the specified xpath query.</returns>
        private string GetVersionText(string xpath)
        {
            if (IsInitialized) {
                XmlNode node = xmlDocument.SelectSingleNode(xpath, nameSpaceManager);

                if (node != null && !string.IsNullOrEmpty(node.InnerText)) {
                    if (!node.InnerText.Contains(".")) {
                        node.InnerText += ".";
                    }

                    if (node.InnerText.EndsWith(".")) {
                        node.InnerText += "0";
                    }

                    return node.InnerText;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets a version range for a certain xpath query
        /// </summary>
        /// <param name="xpath">Path relative to LabAdvisorExtension/lax:InstallationLog</param>
        /// <returns>A <see cref="VersionRange"/> object.</returns>
        private VersionRange GetVersionRange(String xpath)
        {
            string minimumVersion = GetElementAttributeInnerText(xpath, "Minimum");
            if (string.IsNullOrEmpty(minimumVersion)) {
                minimumVersion = "0.0";
            }

            Version minimum = new Version(minimumVersion);

            string maximumVersion = GetElementAttributeInnerText(xpath, "Maximum");
            if (string.IsNullOrEmpty(maximumVersion)) {
                maximumVersion = "99999.0";
            }

            Version maximum = new Version(maximumVersion);

            return new VersionRange(minimum, maximum);
        }

        /// <summary>
        /// Sets a version range at a xpath query
        /// </summary>
        /// <param name="xpath">Path relative to LabAdvisorExtension/lax:InstallationLog</param>
        /// <param name="value">A <see cref="VersionRange"/> object.</param>
        private void SetVersionRange(string xpath, VersionRange value)
        {
            SetElementAttributeInnerText(xpath, "Minimum", value.Minimum.ToString());
            SetElementAttributeInnerText(xpath, "Maximum", value.Maximum.ToString());
        }

        /// <summary>
        /// Gets the post or pre commands.
        /// </summary>
        /// <param name="elementName">Name of the elmenet.</param>
        /// <returns>Returns a <see cref="ProcessStartInfoEnvelope" /> for easy manipluation.</returns>
        private List<ProcessStartInfoEnvelope> GetPreOrPostCommands(string elementName)
        {
            List<ProcessStartInfoEnvelope> processes = new List<ProcessStartInfoEnvelope>();

            if (IsInitialized) {
                string xpath = string.Format("lax:LabAdvisorExtension/lax:{0}", elementName);
                XmlNodeList elements = xmlDocument.SelectNodes(xpath, nameSpaceManager);

                for (int i = 0; i < elements.Count; i++) {
                    XmlNode element = elements[i];

                    string fileName = GetNodeAttributeInnerText(element, "FileName", string.Empty);
                    string arguments = GetNodeAttributeInnerText(element, "Arguments", string.Empty);

                    ProcessStartInfo processStartInfo = new ProcessStartInfo(fileName, arguments);

                    processStartInfo.WorkingDirectory = GetNodeAttributeInnerText(element, "WorkingDirectory", string.Empty);

                    string windowsStyle = GetNodeAttributeInnerText(element, "WindowStyle", processStartInfo.WindowStyle.ToString());
                    try {
                        processStartInfo.WindowStyle = (ProcessWindowStyle)Enum.Parse(typeof(ProcessWindowStyle), windowsStyle);
                    } catch {
                        processStartInfo.WindowStyle = ProcessWindowStyle.Normal;
                    }

                    processStartInfo.CreateNoWindow = GetNodeAttributeBool(element, "CreateNoWindow", processStartInfo.UseShellExecute);

                    string domain = GetNodeAttributeInnerText(element, "Domain", string.Empty);
                    if (string.IsNullOrEmpty(domain)) {
                        processStartInfo.Domain = Process.GetCurrentProcess().StartInfo.Domain;
                    }
                    else {
                        processStartInfo.Domain = domain;
                    }

                    processStartInfo.LoadUserProfile = GetNodeAttributeBool(element, "LoadUserProfile", processStartInfo.LoadUserProfile);

                    string password = GetNodeAttributeInnerText(element, "Password", string.Empty);
                    if (!string.IsNullOrEmpty(password)) {
                        processStartInfo.Password = ConvertToSecureString(password);
                    }

                    processStartInfo.Verb = GetNodeAttributeInnerText(element, "Verb", processStartInfo.Verb);

                    processStartInfo.UserName = GetNodeAttributeInnerText(element, "UserName", processStartInfo.UserName);

                    processStartInfo.UseShellExecute = GetNodeAttributeBool(element, "UseShellExecute", processStartInfo.UseShellExecute);

                    ProcessStartInfoEnvelope envelope = new ProcessStartInfoEnvelope(processStartInfo);
                    XmlNodeList exitCodes = element.SelectNodes("lax:ExitCode", nameSpaceManager);
                    foreach (XmlNode n in exitCodes) {
                        int exitCode;
                        if (int.TryParse(GetNodeAttributeInnerText(n, "Code", string.Empty), out exitCode)) {
                            string exitCodeResult = GetNodeAttributeInnerText(n, "Result", processStartInfo.WindowStyle.ToString());

                            ProcessExitCode.ProcessExitCodeResult result;
                            try {
                                result = (ProcessExitCode.ProcessExitCodeResult)Enum.Parse(typeof(ProcessExitCode.ProcessExitCodeResult), exitCodeResult);
                            } catch {
                                result = ProcessExitCode.ProcessExitCodeResult.Ignore;
                            }

                            envelope.ExitCodes.Add(new ProcessExitCode(exitCode, result));
                        }
                    }

                    processes.Add(envelope);
                }
            }

            return processes;
        }

        /// <summary>
        /// Converts a normal string to a secured string
        /// </summary>
        /// <param name="password">Unsecured password</param>
        /// <returns>A <see cref="SecureString"/></returns>
        private static SecureString ConvertToSecureString(string password)
        {
            if (password == null) {
                return null;
            }

            SecureString securePassword = new SecureString();

            foreach (char c in password.ToCharArray()) {
                securePassword.AppendChar(c);
            }

            securePassword.MakeReadOnly();
            return securePassword;
        }

        /// <summary>
        /// Sets the text of an element at the given xpath relative to LabAdvisorExtension/lax:InstallationLog
        /// </summary>
        /// <param name="xpath">xpath query</param>
        /// <param name="value">Element value</param>
        private void SetValue(string xpath, string value)
        {
            SetValue(xpath, value, string.Empty, string.Empty);
        }

        /// <summary>
        /// Sets the text of an element at the given xpath relative to LabAdvisorExtension/lax:InstallationLog
        /// </summary>
        /// <param name="xpath">xpath query</param>
        /// <param name="value">Element value</param>
        /// <param name="attributeName">Optionally specify an attribute name that must be set for an existing element at the specified xpath.</param>
        /// <param name="attributeValue">Optionally specify an attribute value for the attribute with that specific value.</param>
        private void SetValue(string xpath, string value, string attributeName, string attributeValue)
        {
            if (!IsInitialized)
                return;

            XmlNode node = xmlDocument.SelectSingleNode(xpath, nameSpaceManager);

            if (node != null
                &&
                   (string.IsNullOrEmpty(attributeName)
                    ||
                   (node.Attributes[attributeName] != null && node.Attributes[attributeName].Value.Equals(attributeValue)))) {
                // If there was a node at that specific xpath, simply set the innertext
                node.InnerText = value;
                if (!string.IsNullOrEmpty(attributeName) && node is XmlElement) {
                    ((XmlElement)node).SetAttribute(attributeName, attributeValue);
                }
            }
            else {
                // If there is no node at that specific xpath, we have to look for its parent
                XPathNavigator navigator = xmlDocument.CreateNavigator();
                string[] xpathsplt = xpath.Replace("/", "~/").Split('~');
                string tempxpath = string.Empty;
                for (int i = 0; i < xpathsplt.Length; i++) {
                    // Constructing the string and find the node by step
                    tempxpath += xpathsplt[i];
                    node = xmlDocument.SelectSingleNode(tempxpath, nameSpaceManager);
                    if (node != null) {
                        // Setting the navigator at current node
                        navigator = node.CreateNavigator();
                        if (!string.IsNullOrEmpty(attributeName) && i == xpathsplt.Length - 1) {
                            // This is the last node
                            // so we need to append the attribute
                            string xpathAttribute = string.Format("{0}[@{1}='{2}']", tempxpath, attributeName, attributeValue);
                            XmlNode _node = xmlDocument.SelectSingleNode(xpathAttribute, nameSpaceManager);
                            if (_node == null) {
                                if (xpathsplt[i].Contains(":")) {
                                    navigator.InsertElementAfter(navigator.Prefix, xpathsplt[i].Replace("/", "").Split(':')[1], navigator.LookupNamespace(navigator.Prefix), string.Empty);
                                }
                                else {
                                    navigator.InsertElementAfter(navigator.Prefix, xpathsplt[i].Replace("/", ""), navigator.LookupNamespace(navigator.Prefix), string.Empty);
                                }
                                node = node.NextSibling;
                            }
                            else {
                                node = _node;
                            }
                        }
                    }
                    else {
                        // The xpath query found no node,
                        // so we have to append an element to the navigator
                        if (xpathsplt[i].Contains(":")) {
                            navigator.AppendChildElement(navigator.Prefix, xpathsplt[i].Replace("/", "").Split(':')[1], navigator.LookupNamespace(navigator.Prefix), string.Empty);
                        }
                        else {
                            navigator.AppendChildElement(navigator.Prefix, xpathsplt[i].Replace("/", ""), navigator.LookupNamespace(navigator.Prefix), string.Empty);
                        }
                    }
                }

                if (node == null) {
                    node = xmlDocument.SelectSingleNode(xpath, nameSpaceManager);
                }

                node.InnerText = value;

                if (!string.IsNullOrEmpty(attributeName) && node is XmlElement) {
                    ((XmlElement)node).SetAttribute(attributeName, attributeValue);
                }
            }
        }

        /// <summary>
        /// Sets or adds a value.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <param name="value">The value.</param>
        /// <param name="attributes">The attributes.</param>
        private void SetOrAddValue(string xpath, string value, Dictionary<string, string> attributes)
        {
            if (!IsInitialized)
                return;

            int lastIndex = xpath.LastIndexOf('/');
            string parentElementXpath = lastIndex >= 0 ? xpath.Substring(0, lastIndex) : string.Empty;
            string elementName = (lastIndex >= 0 ? xpath.Substring(lastIndex + 1) : xpath).Split('[').FirstOrDefault();

            string prefix = string.Empty;
            string name = string.Empty;
            if (elementName.Contains(":")) {
                string[] splt = elementName.Split(':');
                prefix = splt.FirstOrDefault();
                name = splt.LastOrDefault();
            }
            else {
                name = elementName;
            }

            // search existing node
            XmlNode node = xmlDocument.SelectNodes(xpath, nameSpaceManager).Cast<XmlNode>().FirstOrDefault(n => n.InnerText == value);
            if (node == null) {
                // no reusable node available -- add a new one
                var parent = xmlDocument.SelectSingleNode(parentElementXpath, nameSpaceManager) as XmlElement;
                if (parent == null)
                    return;

                node = xmlDocument.CreateElement(prefix, name, parent.NamespaceURI);
                parent.AppendChild(node);
            }

            // set value
            node.InnerText = value;

            IEnumerable<XmlAttribute> existingAttributes = node.Attributes.Cast<XmlAttribute>();

            foreach (var key in attributes.Keys) {
                var attribute = existingAttributes.FirstOrDefault(a => a.Name == key);

                if (attribute == null) {
                    XPathNavigator nav = node.CreateNavigator();
                    nav.CreateAttribute(string.Empty, key, nameSpaceManager.DefaultNamespace, attributes[key]);
                }
                else {
                    attribute.Value = attributes[key];
                }
            }
        }

        /// <summary>
        /// Sets the nameSpaceManager object.
        /// Where appropriate this is used for xpath queries.
        /// </summary>
        private void CreateNameSpaceManager()
        {
            if (xmlDocument != null) {
                if (nameSpaceManager != null) {
                    nameSpaceManager = null;
                }
                nameSpaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                if (xmlDocument.DocumentElement != null) {
                    nameSpaceManager.AddNamespace("lax", xmlDocument.DocumentElement.NamespaceURI);
                }
            }
        }

        /// <summary>
        /// Validates that the package is valid.
        /// </summary>
        /// <returns>
        /// Returns a list of <see cref="LaxFormatMessage"/> which indiciate what is improper in this package.
        /// If the list is empty, the package is valid.
        /// </returns>
        public List<LaxFormatMessage> Validate()
        {
            List<LaxFormatMessage> messages = new List<LaxFormatMessage>();

            #region Error messages
            // Errors that lead to invalid LAX formatting

            // We do not check conditions that are for the MELDANO only!

            // GUID should not be empty
            if (string.IsNullOrEmpty(GUID)) {
                messages.Add(new LaxFormatMessage(LaxFormatMessageType.ERROR, "GUID is required!"));
            }
            // GUID should be a parseable GUID
            try {
                new System.Guid(GUID);
            } catch (Exception ex) {
                messages.Add(new LaxFormatMessage(LaxFormatMessageType.ERROR, ex.Message));
            }
            // Title should NOT be empty
            if (string.IsNullOrEmpty(Title)) {
                messages.Add(new LaxFormatMessage(LaxFormatMessageType.ERROR, "Title is required!"));
            }

            #endregion

            #region Notice messages
            // Poorly defined addons can lead to a bad customer experience.

            // Description should NOT be empty
            if (string.IsNullOrEmpty(Description)) {
                messages.Add(new LaxFormatMessage(LaxFormatMessageType.NOTICE, "You should add a Description!"));
            }
            // Type value should be Addon or App, also check Addon is Default value, if no value are specified
            if (string.IsNullOrEmpty(GetElementInnerText("lax:LabAdvisorExtension/lax:Type"))) {
                messages.Add(new LaxFormatMessage(LaxFormatMessageType.WARN, "Type is empty, falling back to Addon as default Type"));
            }
            else if (GetElementInnerText("lax:LabAdvisorExtension/lax:Type").ToLower() != "addon" && GetElementInnerText("lax:LabAdvisorExtension/lax:Type").ToLower() != "app") {
                messages.Add(new LaxFormatMessage(LaxFormatMessageType.ERROR, @"Type should be App or Addon!"));
            }

            if (LabAdvisorVersion.Maximum.Minor < 9 || LabAdvisorVersion.Maximum.Build < 999) {
                messages.Add(new LaxFormatMessage(LaxFormatMessageType.WARN, "You might want to set LabAdvsior´s maximum Version to something like x.x9.999, because Addon/App Backward compability is guaranteed within one minor version decade!"));
            }

            // Image should NOT be empty or equal to "Install.xml"
            if (string.IsNullOrEmpty(ImageFile)) {
                messages.Add(new LaxFormatMessage(LaxFormatMessageType.NOTICE, "You should add a Image!"));
            }
            else if (ImageFile == "Install.xml") {
                messages.Add(new LaxFormatMessage(LaxFormatMessageType.NOTICE, ";) well..."));
            }


            if (!string.IsNullOrEmpty(FileName)) {
                string Path = System.IO.Path.GetDirectoryName(FileName);
                if (!string.IsNullOrEmpty(ImageFile)) {
                    if (!File.Exists(Path + "\\" + ImageFile)) {
                        messages.Add(new LaxFormatMessage(LaxFormatMessageType.ERROR, "The imagefile " + ImageFile + " does not exist in the Directory " + Path));
                    }
                }
            }

            #endregion

            return messages;
        }

        /// <summary>
        /// Gets a version format string from a specified version.
        /// </summary>
        /// <param name="version">Version</param>
        /// <returns>Returns a version format string (<c>#MAJOR#.#MINOR#.#BUILD#.#REVISION#</c>)</returns>
        public static string VersionFormatFromVersion(Version version)
        {
            if (version.Revision != -1) {
                return "#MAJOR#.#MINOR#.#BUILD#.#REVISION#";
            }

            if (version.Build != -1) {
                return "#MAJOR#.#MINOR#.#BUILD#";
            }

            return "#MAJOR#.#MINOR#";

        }

        /// <summary>
        /// Formats a version using a format string
        /// </summary>
        /// <param name="version">Version</param>
        /// <param name="format">Format string</param>
        /// <param name="uiCulture">Culture Info</param>
        /// <returns>Returns a version string in the desired version format</returns>
        public static string FormatVersion(Version version, string format, CultureInfo uiCulture)
        {
            if (format == null) {
                format = VersionFormatFromVersion(version);
            }

            Version normalizedVersion = NormalizeVersion(version);

            format = format.Replace("#MAJOR#", normalizedVersion.Major.ToString(uiCulture));
            format = format.Replace("#MINOR#", normalizedVersion.Minor.ToString(uiCulture));
            format = format.Replace("#BUILD#", normalizedVersion.Build.ToString(uiCulture));
            format = format.Replace("#REVISION#", normalizedVersion.Revision.ToString(uiCulture));

            return format;
        }


        /// <summary>
        /// Since empty/undefined version parts are usually -1 (MAJOR, MINOR, BUILD, REVISION)
        /// this function returns a version with 0 for each empty/undefined version part
        /// </summary>
        /// <param name="v">Version to normalize</param>
        /// <returns>Returns a normalized version</returns>
        public static Version NormalizeVersion(Version v)
        {
            return new Version(v.Major != -1 ? v.Major : 0,
                               v.Minor != -1 ? v.Minor : 0,
                               v.Build != -1 ? v.Build : 0,
                               v.Revision != -1 ? v.Revision : 0);
        }



        /// <summary>
        /// Describes a userwriteable version range, defined by min and max
        /// </summary>
        public class VersionRange
        {
            private Version minimum;
            private Version maximum;

            /// <summary>
            /// Initializes a new instance of the <see cref="VersionRange"/> class.
            /// </summary>
            /// <param name="minimum">A <see cref="Version"/> object.</param>
            /// <param name="maximum">A <see cref="Version"/> object.</param>
            public VersionRange(Version minimum, Version maximum)
            {
                this.minimum = minimum;
                this.maximum = maximum;
            }

            /// <summary>
            /// Gets or sets the minimum.
            /// </summary>
            /// <value>The minimum.</value>
            public Version Minimum {
                get {
                    return minimum;
                }
                set {
                    minimum = value;
                }
            }

            /// <summary>
            /// Gets or sets the maximum.
            /// </summary>
            /// <value>The maximum.</value>
            public Version Maximum {
                get {
                    return maximum;
                }
                set {
                    maximum = value;
                }
            }

            /// <summary>
            /// Checks whether a given version matches a version range
            /// </summary>
            /// <param name="version">The <see cref="Version"/> object which should be checked if it is in a range.</param>
            /// <returns>If the version is in this range, <c>true</c> is returned; otherwise, <c>false</c>.</returns>
            public bool IsMatch(Version version)
            {
                if (minimum.CompareTo(version) > 0 || maximum.CompareTo(version) < 0) {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Defines a type to indicate wether this installation package is an addon or a stand-alone app
        /// </summary>
        public enum ExtensionType
        {
            /// <summary>
            /// LabAdvisor Addon
            /// </summary>
            Addon,

            /// <summary>
            /// Stand-alone LabAdvisor App
            /// </summary>
            App
        }

        /// <summary>
        /// Class to manipulate ToBeIgnored list
        /// </summary>
        public class ToBeIgnoredType
        {
            private List<string> fileNames;
            private List<string> subfolderNames;

            /// <summary>
            /// Initializes a new instance of the <see cref="ToBeIgnoredType"/> class.
            /// </summary>
            public ToBeIgnoredType()
            {
                fileNames = new List<string>();
                subfolderNames = new List<string>();
            }

            /// <summary>
            /// The list with file names.
            /// </summary>
            public List<string> FileNames {
                get { return fileNames; }
            }

            /// <summary>
            /// The list with subfolder names.
            /// </summary>
            public List<string> SubfolderNames {
                get { return subfolderNames; }
            }

            /// <summary>
            /// Saves the specified XmlDocument and name space manager.
            /// </summary>
            /// <param name="xmlDocument">The XmlDocument.</param>
            /// <param name="nameSpaceManager">The name space manager.</param>
            internal void Save(XmlDocument xmlDocument, XmlNamespaceManager nameSpaceManager)
            {
                // Get parent node
                XmlNode parent = xmlDocument.SelectSingleNode("lax:LabAdvisorExtension", nameSpaceManager);
                if (parent == null) {
                    return;
                }

                // Remove old
                XmlNode toBeIgnoredNode = xmlDocument.SelectSingleNode("lax:LabAdvisorExtension/lax:ToBeIgnored", nameSpaceManager);
                if (toBeIgnoredNode != null) {
                    parent.RemoveChild(toBeIgnoredNode);
                }

                // Create new
                XPathNavigator nav = parent.CreateNavigator();
                nav.AppendChildElement(nav.Prefix, "ToBeIgnored", nav.LookupNamespace(nav.Prefix), string.Empty);
                toBeIgnoredNode = xmlDocument.SelectSingleNode("lax:LabAdvisorExtension/lax:ToBeIgnored", nameSpaceManager);

                nav = toBeIgnoredNode.CreateNavigator();
                foreach (string s in fileNames) {
                    nav.AppendChildElement(nav.Prefix, "FileName", nav.LookupNamespace(nav.Prefix), s);
                }

                foreach (string s in subfolderNames) {
                    nav.AppendChildElement(nav.Prefix, "SubfolderName", nav.LookupNamespace(nav.Prefix), s);
                }
            }
        }

        /// <summary>
        /// Describes an installation log.
        /// 
        /// LAX install.xml file contains information about the installation which are found at LabAdvisorExtension/lax:InstallationLog element.
        /// </summary>
        public class InstallationLogType
        {
            private string installationDirectory;
            private string dataDirectory;
            private List<string> fileNames;
            private List<string> logEntries;

            /// <summary>
            /// Initializes a new instance of the <see cref="InstallationLogType"/> class.
            /// </summary>
            /// <param name="installationDirectory">The installation directory.</param>
            /// <param name="dataDirectory">The data directory.</param>
            public InstallationLogType(string installationDirectory, string dataDirectory)
            {
                this.installationDirectory = installationDirectory;
                this.dataDirectory = dataDirectory;

                fileNames = new List<string>();
                logEntries = new List<string>();
            }

            /// <summary>
            /// Gets the main installation directory.
            /// Only used to determine where the install.xml is located.
            /// </summary>
            public string InstallationDirectory {
                get { return installationDirectory; }
            }

            /// <summary>
            /// Gets the data directory.
            /// </summary>
            public string DataDirectory {
                get { return dataDirectory; }
            }

            /// <summary>
            /// Gets the Log Entries of the Package Installation. When a File is manipulated it should be logged here.
            /// </summary>
            public List<string> LogEntries {
                get {
                    return logEntries;
                }
            }

            /// <summary>
            /// Gets the file names of all files copied to the local computer.
            /// Only used to clean up when deinstalling.
            /// </summary>
            public List<string> FileNames {
                get {
                    return fileNames;
                }
            }

            /// <summary>
            /// Saves the specified XmlDocument and name space manager.
            /// </summary>
            /// <param name="xmlDocument">The XmlDocument.</param>
            /// <param name="nameSpaceManager">The name space manager.</param>
            internal void Save(XmlDocument xmlDocument, XmlNamespaceManager nameSpaceManager)
            {
                // Get parent node
                XmlNode parent = xmlDocument.SelectSingleNode("lax:LabAdvisorExtension", nameSpaceManager);
                if (parent == null) {
                    return;
                }

                // Remove old
                XmlNode installationLogElement = xmlDocument.SelectSingleNode("lax:LabAdvisorExtension/lax:InstallationLog", nameSpaceManager);
                if (installationLogElement != null) {
                    parent.RemoveChild(installationLogElement);
                }

                // Create new
                XPathNavigator nav = parent.CreateNavigator();
                nav.AppendChildElement(nav.Prefix, "InstallationLog", nav.LookupNamespace(nav.Prefix), string.Empty);
                installationLogElement = xmlDocument.SelectSingleNode("lax:LabAdvisorExtension/lax:InstallationLog", nameSpaceManager);

                nav = installationLogElement.CreateNavigator();
                nav.AppendChildElement(nav.Prefix, "InstallationDirectory", nav.LookupNamespace(nav.Prefix), InstallationDirectory);
                nav.AppendChildElement(nav.Prefix, "DataDirectory", nav.LookupNamespace(nav.Prefix), DataDirectory);
                foreach (string s in logEntries) {
                    nav.AppendChildElement(nav.Prefix, "LogEntry", nav.LookupNamespace(nav.Prefix), s);
                }
                foreach (string s in fileNames) {
                    nav.AppendChildElement(nav.Prefix, "FileName", nav.LookupNamespace(nav.Prefix), s);
                }
            }
        }

        /// <summary>
        /// Special Folder Describes Firefox Documentation
        /// </summary>
        public class SpecialFolder
        {
            public enum SpecialFolderType
            {
                Undefined = 0,
                /// <summary>
                /// Explicit Help Folder that contains documentation for Firefox Helpviewer
                /// </summary>
                Help = 1,

                /// <summary>
                /// This is a very special help folder, where all documentation for this addon is seperated and loaded by the base documentation, to get a seamless experience
                /// </summary>
                HelpMergedProjects = 2,
            }

            /// <summary>
            /// Gets or sets the type.
            /// </summary>
            /// <value>The type.</value>
            public SpecialFolder.SpecialFolderType FolderType { get; set; }

            /// <summary>
            /// Gets or sets the installation hint.
            /// </summary>
            /// <value>The installation hint.</value>
            public string InstallationHint { get; set; }

            /// <summary>
            /// Gets or sets the name of the folder.
            /// </summary>
            /// <value>The name of the folder.</value>
            public string FolderName { get; set; }
        }

        public class ProcessStartInfoEnvelope
        {
            /// <summary>
            /// Gets the process start info.
            /// </summary>
            /// <value>The process start info.</value>
            public ProcessStartInfo ProcessStartInfo { get; private set; }

            /// <summary>
            /// Gets the exit codes.
            /// </summary>
            /// <value>The exit codes.</value>
            public List<ProcessExitCode> ExitCodes { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessStartInfoEnvelope"/> class.
            /// </summary>
            /// <param name="processStartInfo">The process start info.</param>
            public ProcessStartInfoEnvelope(ProcessStartInfo processStartInfo)
            {
                ProcessStartInfo = processStartInfo;
                this.ExitCodes = new List<ProcessExitCode>();
            }
        }

        /// <summary>
        /// Describes a process exitcode and result
        /// </summary>
        public class ProcessExitCode
        {
            public enum ProcessExitCodeResult
            {
                /// <summary>
                /// Marks a process beeing succeeded
                /// </summary>
                Succeeded = 0,

                /// <summary>
                /// Marks a process beeing not successful
                /// </summary>
                Error = 1,

                /// <summary>
                /// Marks the process beeing stopped/aborted before end of execution
                /// </summary>
                Aborted = 2,

                /// <summary>
                /// Expects the process result not to be successful, but 
                /// if its successfull, it will stop the installation/deinstallation process.
                /// </summary>
                Ignore = 3
            }

            /// <summary>
            /// Gets or sets the exit code.
            /// </summary>
            /// <value>The exit code.</value>
            public int Code { get; set; }

            /// <summary>
            /// Gets or sets the result.
            /// </summary>
            /// <value>The result.</value>
            public ProcessExitCodeResult Result { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessExitCode"/> class.
            /// </summary>
            /// <param name="code">The exit code.</param>
            /// <param name="result">The result.</param>
            public ProcessExitCode(int code, ProcessExitCodeResult result)
            {
                Code = code;
                Result = result;
            }
        }

        public void Dispose()
        {
        }
    }
}
