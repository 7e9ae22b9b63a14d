namespace Agilent.InstrDiag.Lax.Installer {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.InstrDiag.Lax.Installer.Strings", typeof(Strings).Assembly);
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
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string CancelButtonText {
            get {
                return ResourceManager.GetString("CancelButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string CancelButtonTextDone {
            get {
                return ResourceManager.GetString("CancelButtonTextDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        internal static string DetailsExtensionVersion {
            get {
                return ResourceManager.GetString("DetailsExtensionVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        internal static string DetailsLocation {
            get {
                return ResourceManager.GetString("DetailsLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required program version.
        /// </summary>
        internal static string DetailsRequiredLabAdvisorVersion {
            get {
                return ResourceManager.GetString("DetailsRequiredLabAdvisorVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} to {1}.
        /// </summary>
        internal static string DetailsRequiredLabAdvisorVersionFormat {
            get {
                return ResourceManager.GetString("DetailsRequiredLabAdvisorVersionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extension could not be removed..
        /// </summary>
        internal static string ErrorDeinstallationFailed {
            get {
                return ResourceManager.GetString("ErrorDeinstallationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string ErrorGeneral {
            get {
                return ResourceManager.GetString("ErrorGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extension could not be installed..
        /// </summary>
        internal static string ErrorInstallationFailed {
            get {
                return ResourceManager.GetString("ErrorInstallationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file is not a valid extension package..
        /// </summary>
        internal static string ErrorInvalidPackageFile {
            get {
                return ResourceManager.GetString("ErrorInvalidPackageFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extension does not fit this version of the program..
        /// </summary>
        internal static string ErrorLabAdvisorVersionDoesntMatch {
            get {
                return ResourceManager.GetString("ErrorLabAdvisorVersionDoesntMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The program version is not given correctly..
        /// </summary>
        internal static string ErrorLabAdvisorVersionNotDefinedCorrectly {
            get {
                return ResourceManager.GetString("ErrorLabAdvisorVersionNotDefinedCorrectly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} was not found..
        /// </summary>
        internal static string ErrorSubjectNotFound {
            get {
                return ResourceManager.GetString("ErrorSubjectNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extension could not be updated..
        /// </summary>
        internal static string ErrorUpdateFailed {
            get {
                return ResourceManager.GetString("ErrorUpdateFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extension was removed..
        /// </summary>
        internal static string MessageDeinstallationSuccessful {
            get {
                return ResourceManager.GetString("MessageDeinstallationSuccessful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extension was installed..
        /// </summary>
        internal static string MessageInstallationSuccessful {
            get {
                return ResourceManager.GetString("MessageInstallationSuccessful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extension was updated..
        /// </summary>
        internal static string MessageUpdateSuccessful {
            get {
                return ResourceManager.GetString("MessageUpdateSuccessful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string OkButtonText {
            get {
                return ResourceManager.GetString("OkButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install.
        /// </summary>
        internal static string OkButtonTextInstall {
            get {
                return ResourceManager.GetString("OkButtonTextInstall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        internal static string OkButtonTextRemove {
            get {
                return ResourceManager.GetString("OkButtonTextRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        internal static string OkButtonTextUpdate {
            get {
                return ResourceManager.GetString("OkButtonTextUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Package password.
        /// </summary>
        internal static string PasswordTitle {
            get {
                return ResourceManager.GetString("PasswordTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please install extensions from within the program..
        /// </summary>
        internal static string PleaseInstallExtensionsFromWithinLabAdvisor {
            get {
                return ResourceManager.GetString("PleaseInstallExtensionsFromWithinLabAdvisor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End them.
        /// </summary>
        internal static string TerminateButtonText {
            get {
                return ResourceManager.GetString("TerminateButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to These programs of the extension are running and will be ended.
        /// </summary>
        internal static string TerminateProcessesTitle {
            get {
                return ResourceManager.GetString("TerminateProcessesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extension Installer.
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for the program to end....
        /// </summary>
        internal static string WaitingForTermination {
            get {
                return ResourceManager.GetString("WaitingForTermination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have selected the following extension for removal:.
        /// </summary>
        internal static string YouVeSelectedFollowingLabAdvisorExtensionForDeinstallation {
            get {
                return ResourceManager.GetString("YouVeSelectedFollowingLabAdvisorExtensionForDeinstallation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have selected the following extension for installation:.
        /// </summary>
        internal static string YouVeSelectedFollowingLabAdvisorExtensionForInstallation {
            get {
                return ResourceManager.GetString("YouVeSelectedFollowingLabAdvisorExtensionForInstallation", resourceCulture);
            }
        }
    }
}
