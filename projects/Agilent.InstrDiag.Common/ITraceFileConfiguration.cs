using System;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Used by ITraceFileProvider addons. Represents an item which can be selected for logging by a trace provider and can be customized by the user, e.g. by a check box or checked list box.
    /// To be instantiated and returned to the trace file generator by Addons.
    /// </summary>
    public interface ITraceFileConfiguration
    {
        /// <summary>
        /// Fires if the property IsActive was changed
        /// </summary>
        event EventHandler IsActiveChanged;

        /// <summary>
        /// Fires if the property IsReady was changed
        /// </summary>
        event EventHandler IsReadyChanged;

        /// <summary>
        /// "Mandatory", "Recommended", "Optional". Indicates how important this trace file module is, or for other possible values see IMTA Trace File Generator#Notes.
        /// </summary>
        TraceFileImportance Importance { get; }

        /// <summary>
        /// "false" or "true". Indicates if the user has selected this configuration item to be used.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// "false" or "true". Used to distinguish if this configuration item has any useful configuration set and therefore should be traced along.
        /// Note: Some addons are not usable because of unfulfilled prerequisites not controllable by the user here. These will have IsReady = false.
        /// </summary>
        bool IsReady {get;}

        /// <summary>
        /// Parent
        /// </summary>
        ITraceFileConfiguration ParentConfiguration { get; }

        /// <summary>
        /// Trace modules may get the current username attached by the framework.
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// Title of this configuration item, to be used as page title in tabbed user interfaces and to be printed on screen on top of the user interface.
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// Usually initialized by an addon with its own user control.
        /// </summary>
        Control UserInterface { get; }
    }

    /// <summary>
    /// Separate from ITraceFileConfiguration, so an implementation must implement both interfaces
    /// to supply this flag.
    /// </summary>
    public interface ITraceFileConfiguration2
    {
        /// <summary>
        /// Always show a user interface element for an existing Trace Configuration even if IsActive is FALSE.
        /// </summary>
        bool IsAlwaysVisibleIfActive { get; }
    }
}
