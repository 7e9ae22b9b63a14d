namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.:
    ///   the control screen's default configuration (ControlScreenConfig.xml).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ControlScreenRes {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ControlScreenRes() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen.ControlScreenRes", typeof(ControlScreenRes).Assembly);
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
        ///   Looks up the default control screen configuration: for each module type pattern its
        ///   commands with their ranges, button groups, actual values and signals.
        /// </summary>
        internal static string ControlScreenConfig {
            get {
                return ResourceManager.GetString("ControlScreenConfig", resourceCulture);
            }
        }
    }
}
