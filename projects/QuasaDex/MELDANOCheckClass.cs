/*
 * Wraps the qualification core's COM server behind the IMELDANOCheck interface. The constructor
 * activates one server object by its ProgId and shares it between the interface reference and the
 * event provider. Every property setter and method passes straight through to that object, and
 * event subscriptions go through the provider.
 */
namespace QuasaDex
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Default interface of the qualification core (coclass MELDANOCheck).
    /// </summary>
    [ComVisible(true)]
    public interface IMELDANOCheck
    {
        bool AbortQualification { set; }

        string AddPatchReferenceFile { set; }

        string AddPatchDescription { set; }

        string AddPatchID { set; }

        bool PrintOKFiles { set; }

        void QualifyProduct(string mainReferenceFile, string reportFile, ref int count);

        void GenerateSingleReport();
    }

    /// <summary>
    /// The qualification core's coclass. Creating it activates the server registered under the
    /// ProgId QuasaDex.MELDANOCheck (CreateObject-style activation); its events are connected
    /// through the server's connection point by the event provider.
    /// </summary>
    public class MELDANOCheckClass : IMELDANOCheck
    {
        public const string ProgId = "QuasaDex.MELDANOCheck";

        private readonly IMELDANOCheck core;

        private readonly _IIQTCheckEvents_EventProvider events;

        public MELDANOCheckClass()
        {
            // An empty server name activates the object on the local machine; the cast throws
            // InvalidCastException if the object does not implement IMELDANOCheck.
            object server = Microsoft.VisualBasic.Interaction.CreateObject(ProgId, string.Empty);
            this.core = (IMELDANOCheck)server;
            // The provider gets the same server object, so the events come from the instance the
            // calls go to.
            this.events = new _IIQTCheckEvents_EventProvider(server);
        }

        /// <summary>
        /// Handlers go to the event provider, whose sink calls them when the core raises
        /// SendStatus.
        /// </summary>
        public event _IIQTCheckEvents_SendStatusEventHandler SendStatus
        {
            add { this.events.add_SendStatus(value); }
            remove { this.events.remove_SendStatus(value); }
        }

        public event _IIQTCheckEvents_FinishedEventHandler Finished
        {
            add { this.events.add_Finished(value); }
            remove { this.events.remove_Finished(value); }
        }

        /// <summary>
        /// The interface declares only setters, so these values cannot be read back through this
        /// class.
        /// </summary>
        public bool AbortQualification
        {
            set { this.core.AbortQualification = value; }
        }

        public string AddPatchReferenceFile
        {
            set { this.core.AddPatchReferenceFile = value; }
        }

        public string AddPatchDescription
        {
            set { this.core.AddPatchDescription = value; }
        }

        public string AddPatchID
        {
            set { this.core.AddPatchID = value; }
        }

        public bool PrintOKFiles
        {
            set { this.core.PrintOKFiles = value; }
        }

        /// <summary>
        /// The count is passed by reference, so the caller sees whatever value the core writes to
        /// it.
        /// </summary>
        public void QualifyProduct(string mainReferenceFile, string reportFile, ref int count)
        {
            this.core.QualifyProduct(mainReferenceFile, reportFile, ref count);
        }

        public void GenerateSingleReport()
        {
            this.core.GenerateSingleReport();
        }
    }
}
