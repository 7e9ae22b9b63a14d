namespace Agilent.LabDeviceToolkit.LC.Pumps2 {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    ///   It holds the test definitions (a TESTSET with the one TEST) of the procedure tests that
    ///   take their values, limits and steps from here (LCProcedureBase.TestSetResource), one
    ///   string each, named as the test.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.Pumps2.Resources", typeof(Resources).Assembly);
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
        /// <summary>The picture of the hydraulic path the leak hint is about.</summary>
        internal static global::System.Drawing.Bitmap _7167CD_InjectionPath {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("_7167CD_InjectionPath", resourceCulture);
            }
        }

        /// <summary>The picture of the hydraulic path the leak hint is about.</summary>
        internal static global::System.Drawing.Bitmap _3167_InjectionPath {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("_3167_InjectionPath", resourceCulture);
            }
        }

        /// <summary>The picture of the hydraulic path the leak hint is about.</summary>
        internal static global::System.Drawing.Bitmap _3167_SamplingTight_InjectionLeaky {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("_3167_SamplingTight_InjectionLeaky", resourceCulture);
            }
        }

        /// <summary>The picture of the hydraulic path the leak hint is about.</summary>
        internal static global::System.Drawing.Bitmap _3167_SamplingPath {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("_3167_SamplingPath", resourceCulture);
            }
        }
    }
}
