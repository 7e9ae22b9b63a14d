using System;
using SQLite;

namespace Agilent.InstrDiag.Controller.AuditLog
{
    /// <summary>
    /// A row of the audit log: the event with its time, node and user.
    /// </summary>
    [Table("AuditLog")]
    public class AuditLogEntry
    {
        [PrimaryKey, AutoIncrement]
        public int RowId { get; set; }

        public DateTime EventTimeUTC { get; set; }

        public string Node { get; set; }

        public string UserIdentifier { get; set; }

        public string UserDisplayName { get; set; }

        public int Severity { get; set; }

        public string FacilityIdentifier { get; set; }

        public string MessageId { get; set; }

        public string MessageLocalized { get; set; }
    }
}
