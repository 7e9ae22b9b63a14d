using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller.AuditLog;
using SQLite;

namespace Agilent.InstrDiag.Controller
{
    /// <summary>
    /// The audit log: events with time, node and signed-in user, in a SQLite database in the
    /// program's data folder; copied to the data share when data sharing is active.
    /// </summary>
    public class AuditLogController
    {
        private const string DB_NAME = "AuditLog.sqlite3";
        private static AuditLogController instance;
        private static readonly object instanceLock = new object();
        private readonly SQLiteConnection con;

        public static AuditLogController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new AuditLogController(Path.Combine(AppSet.GetAppPath(), DB_NAME));
                    return instance;
                }
            }
        }

        private AuditLogController(string dbPath)
        {
            con = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true);
            con.CreateTable<AuditLogEntry>();
        }

        /// <summary>
        /// Records an event for the signed-in user (none before sign-in).
        /// </summary>
        public static void Log(LogData data)
        {
            IUser user = AuthController.Instance.CurrentUser;
            Instance.con.Insert(new AuditLogEntry
            {
                EventTimeUTC = DateTime.UtcNow,
                Node = Environment.MachineName,
                UserIdentifier = user?.UserUniqueIdentifier,
                UserDisplayName = user?.DisplayName,
                Severity = (int)data.Severity,
                FacilityIdentifier = data.Facility,
                MessageId = data.Id,
                MessageLocalized = data.MessageLocalized
            });
        }

        /// <summary>
        /// All entries, oldest first.
        /// </summary>
        public List<AuditLogEntry> Entries
        {
            get { return con.Table<AuditLogEntry>().OrderBy(e => e.EventTimeUTC).ToList(); }
        }

        /// <summary>
        /// Adds the entries of this node that the share's audit log lacks.
        /// </summary>
        public void SynchronizeWithShareSync()
        {
            if (!DataSharingController.Instance.DataShareOnline)
                return;
            using (SQLiteConnection share = new SQLiteConnection(Path.Combine(DataSharingController.Instance.DataSharePath, DB_NAME)))
            {
                share.CreateTable<AuditLogEntry>();
                HashSet<DateTime> known = new HashSet<DateTime>(share.Table<AuditLogEntry>().Where(e => e.Node == Environment.MachineName).ToList().Select(e => e.EventTimeUTC));
                foreach (AuditLogEntry entry in Entries.Where(e => e.Node == Environment.MachineName && !known.Contains(e.EventTimeUTC)))
                {
                    entry.RowId = 0;
                    share.Insert(entry);
                }
            }
        }
    }
}
