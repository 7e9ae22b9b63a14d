namespace Agilent.InstrDiag.Controller.AuditLog
{
    /// <summary>
    /// One event for the audit log: who and when are added by AuditLogController.
    /// </summary>
    public class LogData
    {
        public Severity Severity { get; set; }

        public string Facility { get; set; }

        public string Id { get; set; }

        public string MessageLocalized { get; set; }
    }
}
