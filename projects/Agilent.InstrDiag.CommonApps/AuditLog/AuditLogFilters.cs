using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.AuditLog;
using Agilent.InstrDiag.CommonApps.Resources;

namespace Agilent.InstrDiag.CommonApps.AuditLog
{
    /// <summary>
    /// A node to filter the audit log by; All lets every node pass.
    /// </summary>
    public class NodeFilterItem
    {
        public static readonly NodeFilterItem All = new NodeFilterItem(null);
        public string Id { get; }
        public NodeFilterItem(string id) { Id = id; }
        public override string ToString() => Id ?? Strings.AuditLogAllNodes;
    }

    /// <summary>
    /// A user to filter the audit log by (Id is the user's unique identifier); All lets every user pass.
    /// </summary>
    public class UserFilterItem
    {
        public static readonly UserFilterItem All = new UserFilterItem(null, null);
        public string Id { get; }
        public string DisplayName { get; }
        public UserFilterItem(string id, string displayName) { Id = id; DisplayName = displayName; }
        public override string ToString() => Id == null ? Strings.AuditLogAllUsers : DisplayName ?? Id;
    }

    /// <summary>
    /// A facility (auth, license, ...) to filter the audit log by; All lets every facility pass.
    /// </summary>
    public class FacilityFilterItem
    {
        public static readonly FacilityFilterItem All = new FacilityFilterItem(null);
        public string Id { get; }
        public FacilityFilterItem(string id) { Id = id; }
        public override string ToString() => Strings.ResourceManager.GetString("AuditLogFacility_" + (Id ?? "all"), Strings.Culture) ?? Id;
    }

    /// <summary>
    /// The rows of the audit log that pass every where-clause, newest first. The entries are read
    /// on the first use; Dispose (the end of a foreach) rewinds, so the one cached instance can be
    /// enumerated again.
    /// </summary>
    public class FilteredAuditLogEnumerator : IEnumerator<AuditLogRow>
    {
        private readonly AuditLogController auditlog;
        private readonly List<System.Func<AuditLogEntry, bool>> wheres;
        private List<AuditLogEntry> entries;
        private int position = -1;

        public FilteredAuditLogEnumerator(AuditLogController auditlog, List<System.Func<AuditLogEntry, bool>> wheres)
        {
            this.auditlog = auditlog;
            this.wheres = wheres;
        }

        private List<AuditLogEntry> Entries
        {
            get
            {
                if (entries == null)
                    entries = auditlog.Entries.Where(e => wheres.All(w => w(e))).OrderByDescending(e => e.EventTimeUTC).ToList();
                return entries;
            }
        }

        public int Count => Entries.Count;

        public AuditLogRow Current => new AuditLogRow(Entries[position]);

        object IEnumerator.Current => Current;

        public bool MoveNext() => ++position < Entries.Count;

        public void Reset() { position = -1; }

        public void Dispose() { Reset(); }
    }
}
