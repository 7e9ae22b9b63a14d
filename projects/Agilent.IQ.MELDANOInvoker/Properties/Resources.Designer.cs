namespace Agilent.IQ.MELDANOInvoker.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.IQ.MELDANOInvoker.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The report file does not exist..
        /// </summary>
        internal static string FileDoesNotExist {
            get {
                return ResourceManager.GetString("FileDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MELDANO.
        /// </summary>
        internal static string MELDANO {
            get {
                return ResourceManager.GetString("MELDANO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Administrator rights are needed to qualify products. Please start the program as administrator..
        /// </summary>
        internal static string NonAdmin {
            get {
                return ResourceManager.GetString("NonAdmin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select at least one product to qualify..
        /// </summary>
        internal static string ProductNotSelected {
            get {
                return ResourceManager.GetString("ProductNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aborting the qualification....
        /// </summary>
        internal static string QualificationAborted {
            get {
                return ResourceManager.GetString("QualificationAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No report was generated..
        /// </summary>
        internal static string ReportAbsent {
            get {
                return ResourceManager.GetString("ReportAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open the report folder.
        /// </summary>
        internal static string ReportFolder {
            get {
                return ResourceManager.GetString("ReportFolder", resourceCulture);
            }
        }
    }
}
