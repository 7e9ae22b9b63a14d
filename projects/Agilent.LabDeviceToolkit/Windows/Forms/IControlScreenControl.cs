using System;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// This interface defines UIControl's events and properties
    /// needed when extending the ControlScreen with a new user controls.
    /// During the execution of deserialization this is the minimum interface a new control
    /// needs to implement in order to send/query setpoints.
    /// As the ControlScreen can be more complex than StandardControl &amp; CustomControl,
    /// the need of such interface raises.
    /// </summary>
    public interface IControlScreenControl
    {
        // constitutive properties of the UIControl
        string UpdateEventCodes { get; set; }
        int PollingInterval { get; set; }
        bool PollingEnabled { get; set; }

        // get prepopup/postpopup actions
        string PrePopup { get; }
        /// <summary>
        /// These are read-only here; an implementer decides how they get set.
        /// </summary>
        string PostPopup { get; }

        // sending/querying device commands
        event EventHandler<SetpointEventArgs> SendSetpoint;
        /// <summary>
        /// Sends and queries share SetpointEventArgs, so the args type alone does not tell them
        /// apart.
        /// </summary>
        event EventHandler<SetpointEventArgs> QuerySetpoint;

        // perform a query. Usually used to initialize the UI
        void PerformQuerySetpoint();
    }
}
