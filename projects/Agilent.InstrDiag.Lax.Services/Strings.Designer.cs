namespace Agilent.InstrDiag.Lax.Services {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.InstrDiag.Lax.Services.Strings", typeof(Strings).Assembly);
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
        ///   Looks up a localized string similar to The command {0} was aborted..
        /// </summary>
        internal static string CommandAborted {
            get {
                return ResourceManager.GetString("CommandAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The command {0} failed..
        /// </summary>
        internal static string CommandError {
            get {
                return ResourceManager.GetString("CommandError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The directory does not contain an extension package..
        /// </summary>
        internal static string ErrorDirectoryDoesNotContainLAXPackage {
            get {
                return ResourceManager.GetString("ErrorDirectoryDoesNotContainLAXPackage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file is not a valid extension package..
        /// </summary>
        internal static string ErrorInvalidPackage {
            get {
                return ResourceManager.GetString("ErrorInvalidPackage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The package contains the file {0}, whose extension is reserved..
        /// </summary>
        internal static string ErrorPackageContainsReservedFileExtension {
            get {
                return ResourceManager.GetString("ErrorPackageContainsReservedFileExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The package has been moved from its original location..
        /// </summary>
        internal static string ErrorPackageHasBeenMovedFromItsOriginalLocation {
            get {
                return ResourceManager.GetString("ErrorPackageHasBeenMovedFromItsOriginalLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The package lacks the required file {0}..
        /// </summary>
        internal static string ErrorPackageRequiredFileMissing {
            get {
                return ResourceManager.GetString("ErrorPackageRequiredFileMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The target already exists..
        /// </summary>
        internal static string ErrorTargetAlreadyExists {
            get {
                return ResourceManager.GetString("ErrorTargetAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The target directory already exists and is not empty..
        /// </summary>
        internal static string ErrorTargetDirectoryAlreadyExistsAndIsNotEmpty {
            get {
                return ResourceManager.GetString("ErrorTargetDirectoryAlreadyExistsAndIsNotEmpty", resourceCulture);
            }
        }
    }
}
