/*
 * Persists license keys as an append-only history of add and remove events in a SQLite table, and
 * rebuilds the current key set by replaying that history in timestamp order. Public Add and Remove
 * only insert rows; within this class, rows are deleted only by Compact, which MergeFrom runs
 * after copying entries from another storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.DBData;
using Agilent.InstrDiag.Lax;
using Agilent.InstrDiag.Lax.Services;
using Agilent.InstrDiag.Ctrl;
using SQLite;

namespace Agilent.InstrDiag.Controller.Licensing
{
    public class SQLiteLicenseStorage : AbstractLicenseStorage, IManageableLicenseKeyStorage
    {
        private SQLiteConnection con;

        public SQLiteLicenseStorage(string dbPath)
        {
            con = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache, true);
            // Waits up to five seconds on a locked database before a call fails.
            con.BusyTimeout = TimeSpan.FromSeconds(5);
            InitDB();
        }

        public SQLiteLicenseStorage(SQLiteConnection con)
        {
            this.con = con;
            InitDB();
        }

        void InitDB()
        {
            // Ensures the history table exists before any read or insert.
            con.CreateTable<LicenseKeyHistoryEntry>();
        }

        void Compact()
        {
            // Refuses to compact when the system clock is earlier than a fixed cutoff, since the
            // timestamp checks below depend on a sane clock.
            if (DateTime.UtcNow < new DateTime(2017, 6, 1))
            {
                throw new TimeTravelException();
            }

            // Remove duplicate entries!
            var prev = "";

            // Sorted by key, then newest first, so the first row of each key is its latest and
            // every later row with the same key is deleted.
            foreach (var he in HistoryEntries.OrderBy(he => he.Key).ThenByDescending(he => he.TimeStampUTC))
            {
                if (prev == he.Key)
                {
                    RemoveHistoryEntry(he);
                }

                prev = he.Key;
            }

            // Remove invalid time entries!
            var allEntries = HistoryEntries;

            foreach(var he in allEntries)
            {
                // An entry stamped more than a day ahead of now is reinserted with the current
                // time, so it can no longer sort after genuinely newer events.
                if (he.TimeStampUTC > DateTime.UtcNow.AddDays(1))
                {
                    // remove the row completly and create a new one!
                    RemoveHistoryEntry(he);
                    he.TimeStampUTC = DateTime.UtcNow;
                    AddHistoryEntry(he);
                }
            }
        }

        internal SQLiteConnection Connection
        {
            get
            {
                return con;
            }
        }

        public void MergeFrom(SQLiteLicenseStorage licStorage, Predicate<ILicense> predicate = null)
        {
            foreach (var entry in licStorage.HistoryEntries)
            {
                // Equality is checked against a fresh read of this table for each incoming entry.
                if (HistoryEntries.Count(e => e.Equals(entry)) == 0)
                {
                    // The predicate sees each entry as a LicenseKey built from its key string; a
                    // null predicate accepts all entries.
                    if (predicate == null || predicate(new LicenseKey(entry.Key)))
                    {
                        AddHistoryEntry(entry);
                    }
                }
            }

            Compact();
        }

        public void RemoveLicenseKey(LicenseKey lic)
        {
            if (lic != null)
            {
                Remove(lic.Identifier);
            }
            else
            {
                // A null key is rejected rather than recorded as a history row.
                throw new InvalidOperationException("Can´t remove non LicenseKey licenses from a SQLite Storage!");
            }
        }

        public void AddLicenseKey(LicenseKey lic)
        {
            if (lic != null)
            {
                Add(lic.Identifier);
            }
            else
            {
                throw new InvalidOperationException("Can´t add non LicenseKey licenses to a SQLite Storage!");
            }
        }

        internal void AddHistoryEntry(LicenseKeyHistoryEntry e)
        {
            con.Insert(e);
        }

        internal void RemoveHistoryEntry(LicenseKeyHistoryEntry e)
        {
            con.Delete(e);
        }

        /// <summary>
        /// Adding or removing never edits existing rows; it appends an event stamped with the
        /// current UTC time.
        /// </summary>
        public void Add(string key)
        {
            con.Insert(new LicenseKeyHistoryEntry()
            {
                Key = key,
                TimeStampUTC = DateTime.UtcNow,
                Action = LicenseKeyAction.Add
            });
        }

        public void Remove(string key)
        {
            con.Insert(new LicenseKeyHistoryEntry()
            {
                Key = key,
                TimeStampUTC = DateTime.UtcNow,
                Action = LicenseKeyAction.Remove
            });
        }

        internal List<LicenseKeyHistoryEntry> HistoryEntries
        {
            get
            {
                return con.Table<LicenseKeyHistoryEntry>().ToList();
            }
        }

        public override IEnumerable<ILicense> LicenseEntries
        {
            get
            {
                var retVal = new List<ILicense>();

                // Example: Add K, Remove K, Add K in time order yields [K]; two Adds of K with no
                // Remove yield K twice, and a single Remove then drops both.
                foreach(var row in con.Table<LicenseKeyHistoryEntry>().OrderBy(he => he.TimeStampUTC))
                {
                    switch (row.Action)
                    {
                        case LicenseKeyAction.Add:
                            retVal.Add(row.LicenseKey);
                            break;
                        case LicenseKeyAction.Remove:
                            // Removes every earlier copy of an equal key, not just the most recent
                            // one.
                            retVal.RemoveAll(l => l.Equals(row.LicenseKey));
                            break;

                    }
                }

                return retVal;
            }
        }
    }
}
