namespace Agilent.InstrDiag.Ctrl {
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Agilent.InstrDiag.Common;
    using Agilent.InstrDiag.Controller;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [DesignerCategoryAttribute("code")]
    public class Settings : INotifyPropertyChanged{
        
        private string appVersionField;
        
        private List<SettingsKey> keysField = new List<SettingsKey>();
        
        private string languageField;
        
        private bool autoSyncDataField;
        
        private bool showSystemGroupsField;
        
        private string fWUpdatePathField;
        
        private int windowXField;
        
        private int windowYField;
        
        private int windowWidthField;
        
        private int windowHeightField;
        
        private int windowStateField;
        
        private List<SettingsContact> contactField = new List<SettingsContact>();
        
        private string customerCompanyNameField;
        
        private string statusReportTitleField;
        
        private bool statusReportTitleModifiedField;
        
        private string statusReportUserNameField;
        
        private string statusReportTelephoneNumberField;
        
        private string statusReportEMailAdressField;
        
        private int statusReportIncludedDataField;
        
        private bool statusReportIncludePCInformationField;
        
        private bool statusReportIncludeInstrumentActualsField;
        
        private List<SettingsSystemReportInactiveSections> systemReportInactiveSectionsField = new List<SettingsSystemReportInactiveSections>();
        
        private SettingsSynchronization synchronizationField;

        private List<SettingsAddons> addonsField = new List<SettingsAddons>();

        private string userSettingsField;

        private bool newlyCreated = false;

        bool serverMode = false;

        bool reviewMode = false;

        System.DateTime fullTraceStart = DateTime.MinValue;

        #region constructor

        public Settings(){
            this.appVersionField = "xx.xx [xxx]";
            this.languageField = "en-US";
            this.autoSyncDataField = false;
            this.showSystemGroupsField = false;
            this.fWUpdatePathField = "";
            this.windowXField = 0;
            this.windowYField = 0;
            this.windowWidthField = 800;
            this.windowHeightField = 600;
            this.windowStateField = 0;
            this.customerCompanyNameField = "";
            this.statusReportTitleField = "Agilent System Report";
            this.statusReportTitleModifiedField = false;
            this.statusReportUserNameField = "";
            this.statusReportTelephoneNumberField = "";
            this.statusReportEMailAdressField = "";
            this.statusReportIncludedDataField = 3;
            this.statusReportIncludePCInformationField = true;
            this.statusReportIncludeInstrumentActualsField = false;
            this.userSettingsField = "";
        }
        #endregion

        #region public properies

        public System.Version AppVersionNumeric
        {
            get
            {
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"^([A-Z]\.){0,1}(?<Major>[0-9]+)\.(?<Minor>[0-9]+)(\.| \[)(?<Build>[0-9-]+)\]{0,1}");

                System.Text.RegularExpressions.Match m = r.Match(AppVersion);
                if (m.Success)
                {
                    int iBuild = -1;
                    Int32.TryParse(m.Groups["Build"].Value, out iBuild);

                    if (iBuild > 0)
                        return new System.Version(Int32.Parse(m.Groups["Major"].Value), Int32.Parse(m.Groups["Minor"].Value), iBuild);
                    else
                        return new System.Version(Int32.Parse(m.Groups["Major"].Value), Int32.Parse(m.Groups["Minor"].Value));
                }
                else
                {
                    return new Version();
                }
            }
        }

        public string AppVersion
        {
            get
            {
                return this.appVersionField;
            }
            set
            {
                if ((this.appVersionField != value))
                {
                    this.appVersionField = value;
                    this.RaisePropertyChanged("AppVersion");
                }
            }
        }
        [System.Xml.Serialization.XmlArrayItemAttribute("Key", IsNullable=false)]
        public List<SettingsKey> Keys{
            get {
                return this.keysField;
            }
            set {
                if ((this.keysField != value)) {
                    this.keysField = value;
                    this.RaisePropertyChanged("Keys");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime FullTraceStart 
        {
          get 
          {
            return this.fullTraceStart;
          }
          set 
          {
            this.fullTraceStart = value;
          }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NewlyCreated{ 
            get 
            {
                return this.newlyCreated;
            }
            set 
            {
                this.newlyCreated = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string RootPath { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string ReviewPath { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string AppDataPath
        {
            get
            {
                if (reviewMode)
                {
                    return ReviewPath;
                }
                else
                {
                    return System.IO.Path.Combine(RootPath, "Data");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string AddonStoragePath
        {
            get
            {
                return System.IO.Path.Combine(RootPath, "AddonStorage");
            }
        }

        /// <summary>
        /// Folder where the apps (IAppScreen add-ons) keep their data.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string AppStoragePath
        {
            get
            {
                return System.IO.Path.Combine(RootPath, "AppStorage");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string LrsPath
        {
            get
            {
                if (reviewMode)
                {
                    return System.IO.Path.Combine(ReviewPath, "Results");
                }
                else
                {
                    return System.IO.Path.Combine(RootPath, "Results");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string DumpPath
        {
            get
            {
                return System.IO.Path.Combine(RootPath, "Dumps");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ServerMode
        {
            get { return this.serverMode; }
            set { this.serverMode = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReviewMode
        {
            get { return this.reviewMode; }
            set { this.reviewMode = value; }
        }

        public string Language{
            get {
                return this.languageField;
            }
            set {
                if ((this.languageField != value)) {
                    this.languageField = value;
                    this.RaisePropertyChanged("Language");
                }
            }
        }

        public int ProductLevelInt
        {
            get
            {
                return (int)this.ProductLevel;
            }
        }

        public int ModuleCount
        {
            get
            {
                return LicenseController.Instance.Allowances;
            }
        }


        [System.Obsolete("Use LicenceController.HasNTGroupProductLevel")]
        public bool HasImplicitProductLevel
        { get
            {
                return LicenseController.Instance.HasNTGroupProductLevel;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ProductLevel ProductLevel
        { 
            get
            {
                return LicenseController.Instance.ProductLevel;
            }
            set
            {
                throw new InvalidOperationException("Setting product level is not supported, use LicenceController!");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HermesActive
        {
            get { return this.hermesActiveField; }
            set
            { 
                this.hermesActiveField = value;
                this.RaisePropertyChanged("HermesActive");
            }
        }

        /// <summary>
        /// How much the crash handler reports: everything with the user's consent to the data collection, else nothing.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public Agilent.InstrDiag.Common.HermesLevel HermesLevel => HermesActive ? Agilent.InstrDiag.Common.HermesLevel.Full : Agilent.InstrDiag.Common.HermesLevel.Off;

        public bool ShowSystemGroups{
            get {
                return this.showSystemGroupsField;
            }
            set {
                if ((this.showSystemGroupsField != value)) {
                    this.showSystemGroupsField = value;
                    this.RaisePropertyChanged("ShowSystemGroups");
                }
            }
        }
        
        public string FWUpdatePath{
            get {
                return this.fWUpdatePathField;
            }
            set {
                if ((this.fWUpdatePathField != value)) {
                    this.fWUpdatePathField = value;
                    this.RaisePropertyChanged("FWUpdatePath");
                }
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Contact")]
        public List<SettingsContact> Contact{
            get {
                return this.contactField;
            }
            set {
                if ((this.contactField != value)) {
                    this.contactField = value;
                    this.RaisePropertyChanged("Contact");
                }
            }
        }
        
        public string CustomerCompanyName{
            get {
                return this.customerCompanyNameField;
            }
            set {
                if ((this.customerCompanyNameField != value)) {
                    this.customerCompanyNameField = value;
                    this.RaisePropertyChanged("CustomerCompanyName");
                }
            }
        }
        
        public string StatusReportTitle{
            get {
                return this.statusReportTitleField;
            }
            set {
                if ((this.statusReportTitleField != value)) {
                    this.statusReportTitleField = value;
                    this.RaisePropertyChanged("StatusReportTitle");
                }
            }
        }
        
        public bool StatusReportTitleModified{
            get {
                return this.statusReportTitleModifiedField;
            }
            set {
                if ((this.statusReportTitleModifiedField != value)) {
                    this.statusReportTitleModifiedField = value;
                    this.RaisePropertyChanged("StatusReportTitleModified");
                }
            }
        }
        
        public string StatusReportUserName{
            get {
                return this.statusReportUserNameField;
            }
            set {
                if ((this.statusReportUserNameField != value)) {
                    this.statusReportUserNameField = value;
                    this.RaisePropertyChanged("StatusReportUserName");
                }
            }
        }
        
        public string StatusReportTelephoneNumber{
            get {
                return this.statusReportTelephoneNumberField;
            }
            set {
                if ((this.statusReportTelephoneNumberField != value)) {
                    this.statusReportTelephoneNumberField = value;
                    this.RaisePropertyChanged("StatusReportTelephoneNumber");
                }
            }
        }
        
        public string StatusReportEMailAdress{
            get {
                return this.statusReportEMailAdressField;
            }
            set {
                if ((this.statusReportEMailAdressField != value)) {
                    this.statusReportEMailAdressField = value;
                    this.RaisePropertyChanged("StatusReportEMailAdress");
                }
            }
        }

        public int StatusReportIncludedData
        {
            get
            {
                return this.statusReportIncludedDataField;
            }
            set
            {
                if ((this.statusReportIncludedDataField != value))
                {
                    this.statusReportIncludedDataField = value;
                    this.RaisePropertyChanged("StatusReportIncludedData");
                }
            }
        }
        
        public bool StatusReportIncludePCInformation{
            get {
                return this.statusReportIncludePCInformationField;
            }
            set {
                if ((this.statusReportIncludePCInformationField != value)) {
                    this.statusReportIncludePCInformationField = value;
                    this.RaisePropertyChanged("StatusReportIncludePCInformation");
                }
            }
        }
        
        public bool StatusReportIncludeInstrumentActuals{
            get {
                return this.statusReportIncludeInstrumentActualsField;
            }
            set {
                if ((this.statusReportIncludeInstrumentActualsField != value)) {
                    this.statusReportIncludeInstrumentActualsField = value;
                    this.RaisePropertyChanged("StatusReportIncludeInstrumentActuals");
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SystemReportInactiveSections")]
        public List<SettingsSystemReportInactiveSections> SystemReportInactiveSections{
            get {
                return this.systemReportInactiveSectionsField;
            }
            set {
                if ((this.systemReportInactiveSectionsField != value)) {
                    this.systemReportInactiveSectionsField = value;
                    this.RaisePropertyChanged("SystemReportInactiveSections");
                }
            }
        }
        
        public SettingsSynchronization Synchronization{
            get {
                return this.synchronizationField;
            }
            set {
                if ((this.synchronizationField != value)) {
                    this.synchronizationField = value;
                    this.RaisePropertyChanged("Synchronization");
                }
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Addons")]
        public List<SettingsAddons> Addons
        {
            get
            {
                return this.addonsField;
            }
            set
            {
                if ((this.addonsField != value))
                {
                    this.addonsField = value;
                    this.RaisePropertyChanged("Addons");
                }
            }
        }

        public string UserSettings
        {
            get
            {
                return this.userSettingsField;
            }
            set
            {
                if ((this.userSettingsField != value))
                {
                    this.userSettingsField = value;
                    this.RaisePropertyChanged("UserSettings");
                }
            }
        }

        public string AppName
        {
            get
            {
                switch (this.DevBuild)
                {
                    case 1:
                        return "Lab Advisor DEV";
                    case 2:
                        return "Lab Advisor TESTING";
                    case 3:
                        return "Lab Advisor BETA";
                    case 4:
                        return "Lab Advisor Nightly";
                    default:
                        return "Agilent Lab Advisor";      
                }   
            }    
        }


        public string AppNameShort
        {
            get
            {

                return AppName;  
            }
        }

        public int DevBuild
        {
            get
            {
              return AppSet.DevBuild;
            }
        }
        #endregion

        #region public


        public static Settings Deserialize(string filePath)
        {
            lock (serializationLock)
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    throw new ArgumentNullException("filePath");
                }

                Settings retval = null;
                System.Xml.XmlTextReader txtReader = null;
                System.Xml.Serialization.XmlSerializer settingsSerializer = null;
                FileInfo file = null;

                file = new FileInfo(filePath);

                if (file.Exists)
                {
                    using (FileStream fs = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        txtReader = new System.Xml.XmlTextReader(fs);
                        txtReader.XmlResolver = null;
                        settingsSerializer =
                            new System.Xml.Serialization.XmlSerializer(typeof(Settings));

                        try
                        {
                            retval = (Settings)settingsSerializer.Deserialize(txtReader);
                        }
                        catch (InvalidOperationException xmlEx)
                        {
                            FileLogger.Write(LogCategory.Controller, LogLevel.Warning, Definitions.TRACE_NAME, "Serialize Settings failed", xmlEx);
                            retval = new Settings();
                            retval.NewlyCreated = true; // first start!
                            retval.Contact.Add(new SettingsContact());
                        }
                    }
                }
                else
                {
                    retval = new Settings();
                    retval.NewlyCreated = true; // first start!
                    retval.Contact.Add(new SettingsContact());
                }

                if (retval.Synchronization == null)
                {
                    retval.Synchronization = new SettingsSynchronization();
                }

                return retval;
            }
        }

        /// <summary>
        /// The screen settings (filters, shown procedures) of the signed-in user, or of the
        /// unnamed contact without sign-in; made on first use.
        /// </summary>
        public SettingsContact GetCurrentContact()
        {
            string name = AuthController.Instance.CurrentUser?.UserUniqueIdentifier ?? string.Empty;
            SettingsContact contact = this.Contact.Find(c => c.Name == name);
            if (contact == null)
            {
                contact = new SettingsContact { Name = name };
                this.Contact.Add(contact);
            }
            return contact;
        }

        public void RaiseNotifyProductLevelChanged()
        {
            this.RaisePropertyChanged("ProductLevel");
            this.RaisePropertyChanged("HermesProductLevel");
        }

        public void RaiseNotifyAllowancesChanged()
        {
            this.RaisePropertyChanged("ModuleCount");
        }

        public void KnownModulesChanged()
        {
            this.RaisePropertyChanged("ModuleCount");
        }

        public void Serialize(string filePath)
        {
            lock (serializationLock)
            {
                try
                {
                    DirectoryInfo fi = new DirectoryInfo(filePath);
                    using (FileStream fs = new FileStream(fi.FullName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    {

                    System.Xml.Serialization.XmlSerializer settingsSerializer =
                       new System.Xml.Serialization.XmlSerializer(typeof(Settings));

                    settingsSerializer.Serialize(fs, this);

                    fs.Close();
                    }
                }
                catch (Exception ex)
                {
                    FileLogger.Write(LogCategory.Controller, LogLevel.Error, Definitions.TRACE_NAME, "Serialize Application Data failed", ex);
                }
            }
        }
        #endregion


        #region INotifyPropertyChanged Members

        [field: NonSerializedAttribute()]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if ((handler != null))
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        [Obsolete("Use UserSettings.GetUserInstance() instead!")]
        public IUserSettings CurrentUserSettings
        {
            get
            {
                return Agilent.InstrDiag.Ctrl.UserSettings.GetUserInstance(null);
            }
        }

        bool hermesActiveField = false;

        private static readonly object serializationLock = new object();
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [DesignerCategoryAttribute("code")]
    public class SettingsKey : INotifyPropertyChanged {
        
        private bool permanentField;
        
        private string valueField;
        
        public SettingsKey() {
            this.permanentField = false;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool Permanent{
            get {
                return this.permanentField;
            }
            set {
                if ((this.permanentField != value)) {
                    this.permanentField = value;
                    this.RaisePropertyChanged("Permanent");
                }
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value{
            get {
                return this.valueField;
            }
            set {
                if ((this.valueField != value)) {
                    this.valueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }
        #region INotifyPropertyChanged Members

        [field: NonSerializedAttribute()]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if ((handler != null))
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }

}
