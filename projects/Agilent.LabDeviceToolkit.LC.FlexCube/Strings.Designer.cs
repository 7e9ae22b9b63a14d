namespace Agilent.LabDeviceToolkit.LC.FlexCube {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.FlexCube.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply.
        /// </summary>
        internal static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge pump flow [ml/min].
        /// </summary>
        internal static string PurgePumpFlow {
            get {
                return ResourceManager.GetString("PurgePumpFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge pump on.
        /// </summary>
        internal static string PurgePumpOn {
            get {
                return ResourceManager.GetString("PurgePumpOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh.
        /// </summary>
        internal static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remaining time: {0} min {1} s.
        /// </summary>
        internal static string RemainingTimeValue {
            get {
                return ResourceManager.GetString("RemainingTimeValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valve 1 position.
        /// </summary>
        internal static string Valve1Position {
            get {
                return ResourceManager.GetString("Valve1Position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valve 2 position.
        /// </summary>
        internal static string Valve2Position {
            get {
                return ResourceManager.GetString("Valve2Position", resourceCulture);
            }
        }
    }
}
