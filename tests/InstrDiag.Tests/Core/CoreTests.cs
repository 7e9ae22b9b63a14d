/*
 * Tests core parts on their own: the SQLite user settings across a reopen and in read-only mode,
 * how licence storages rank levels and sum allowances, salted legacy passwords, the background
 * activity queue, the shared-settings sync when abort is requested early, and the managed MD5
 * against the framework's. Each test gets its own temporary folder, created in the constructor and
 * deleted in Dispose. Tests that write files put them in that folder, so they cannot see files
 * from another test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller.AuthProvider.Legacy;
using Agilent.InstrDiag.Controller.BackgroundActivity;
using Agilent.InstrDiag.Controller.Licensing;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Helper;
using Xunit;

namespace InstrDiag.Tests.Core
{
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so this path is new for each
        /// test.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));

        public CoreTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Only IOException is caught, so a folder that cannot be removed does not fail a test
            // that has already passed.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void UserSettingsSurviveReopenAndReadOnlyKeepsThem()
        {
            string db = Path.Combine(dir, "UserSettings.sqlite3");
            // The first session writes and is disposed, so the second open has to read the values
            // back from the file.
            using (var settings = new UserSettingsSQLite(db))
            {
                settings.Set("core.test.list", new List<string> { "a", "b" });
                settings.Set("core.test.number", 42);
            }
            using (var settings = new UserSettingsSQLite(db) { CanWrite = false })
            {
                Assert.Equal(new List<string> { "a", "b" }, settings.Get("core.test.list", new List<string>()));
                // Read-only mode has to drop this write: the read below still gives the 42 stored
                // earlier.
                settings.Set("core.test.number", 7);
                Assert.Equal(42, settings.Get("core.test.number", 0));
                // A key that was never written gives back the default passed in.
                Assert.Equal(5, settings.Get("core.test.missing", 5));
                // Only the two keys from the first session exist, so the refused Set added none.
                Assert.Equal(2, settings.GetAll().Count);
            }
        }

        [Fact]
        public void LicenceKeysThatCannotBeVerifiedAreRefused()
        {
            var memory = new MemoryLicenseStorage();
            // The memory storage keeps a key it cannot verify, but the key must count for nothing:
            // the level stays Basic and the allowances stay 0.
            memory.AddLicenseKey(new LicenseKey("ABCD-1234-EFGH"));
            Assert.Single(memory);
            Assert.Equal(ProductLevel.Basic, memory.MaxProductLevel);
            Assert.Equal(0, memory.TotalAllowances);

            var sqlite = new SQLiteLicenseStorage(Path.Combine(dir, "licenses.sqlite3"));
            // The SQLite storage throws on the same key instead, and keeps nothing.
            Assert.Throws<InvalidOperationException>(() => sqlite.AddLicenseKey(new LicenseKey("ABCD-1234-EFGH")));
            Assert.Empty(sqlite);
        }

        /// <summary>
        /// Minimal licence whose validity, level, allowances and expiry the test sets directly. Its
        /// other members are fixed.
        /// </summary>
        private class License : ILicense
        {
            public int Allowances { get; set; }
            public DateTime ExpiryDate { get; set; }
            public bool HasExpiryDate { get; set; }
            public string Identifier => "test";
            public ProductLevel ProductLevel { get; set; }
            public string Product => "test";
            public bool Removable => false;
            public bool Valid { get; set; }
        }

        /// <summary>
        /// Concrete storage over a plain list, so the base class's MaxProductLevel and
        /// TotalAllowances can be checked on hand-made entries.
        /// </summary>
        private class Storage : AbstractLicenseStorage
        {
            public List<ILicense> Entries = new List<ILicense>();
            public override IEnumerable<ILicense> LicenseEntries => Entries;
        }

        [Fact]
        public void StoredLicenceCountsExpiredAndInvalidDoNot()
        {
            var storage = new Storage();
            storage.Entries.Add(new License { Valid = true, ProductLevel = ProductLevel.FSE, Allowances = 5 });
            // This entry expired a day ago, and the next one is invalid. So the highest level is
            // FSE, not Factory or Engineering, and the total is 5, not 35.
            storage.Entries.Add(new License { Valid = true, ProductLevel = ProductLevel.Factory, Allowances = 10, HasExpiryDate = true, ExpiryDate = DateTime.Now.AddDays(-1) });
            storage.Entries.Add(new License { Valid = false, ProductLevel = ProductLevel.Engineering, Allowances = 20 });
            Assert.Equal(ProductLevel.FSE, storage.MaxProductLevel);
            Assert.Equal(5, storage.TotalAllowances);
            // Adding int.MaxValue to the 5 already counted must not wrap to a negative number: the
            // expected total stays at int.MaxValue.
            storage.Entries.Add(new License { Valid = true, ProductLevel = ProductLevel.FSE, Allowances = int.MaxValue });
            Assert.Equal(int.MaxValue, storage.TotalAllowances);
        }

        [Fact]
        public void LegacyUserPasswordIsSaltedAndAWrongOneRefused()
        {
            // Two users with the same password get different hashes, so the hash depends on the
            // user. The check is case-sensitive, because "Secret" is refused.
            var user = new User { UserUniqueIdentifier = "op" };
            user.SetPassword("secret");
            var other = new User { UserUniqueIdentifier = "op2" };
            other.SetPassword("secret");
            Assert.NotEqual(user.PasswordHash, other.PasswordHash);
            Assert.True(user.CheckPassword("secret"));
            Assert.False(user.CheckPassword("Secret"));
        }

        /// <summary>
        /// Reports half progress once and then signals Done, so the test can wait on it from its
        /// own thread.
        /// </summary>
        private class Activity : IActivityItem
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public Guid GUID => Guid.NewGuid();
            public event ProgressEventHandler OnProgress;
            public void RequestAbort() { }
            public bool WorkerFunction()
            {
                OnProgress?.Invoke(50, "half");
                Done.Set();
                return true;
            }
        }

        [Fact]
        public void BackgroundActivitiesRunInTurn()
        {
            var first = new Activity();
            var second = new Activity();
            BackgroundController.Instance.EnqueueActivity(first);
            BackgroundController.Instance.EnqueueActivity(second);
            // Each wait allows five seconds, so a queue that never reaches an item fails the test
            // instead of hanging it.
            Assert.True(first.Done.WaitOne(5000));
            Assert.True(second.Done.WaitOne(5000));
        }

        [Fact]
        public void AnAbortedSyncOfTheSharedSettingsStillCopiesEveryEntry()
        {
            using (var remote = new UserSettingsSQLite(Path.Combine(dir, "remote.sqlite3")))
            using (var local = new UserSettingsSQLite(Path.Combine(dir, "local.sqlite3")))
            {
                remote.Set("shared.a", 1);
                remote.Set("shared.b", 2);
                // A local key that the remote store lacks, used to see whether the sync replaces
                // the local contents.
                local.Set("shared.old", 3);
                // The constructor is not public, so it is found through reflection, with the
                // remote store first and the local store second.
                var sync = (IActivityItem)Activator.CreateInstance(typeof(SharedUserSettingsSyncActivity), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { remote, local }, null);
                sync.RequestAbort(); // the program closes while the sync runs
                // Even with abort requested before the work starts, the sync must succeed and
                // leave the local store with exactly the remote keys: "shared.old" is gone and
                // "shared.b" holds 2.
                Assert.True(sync.WorkerFunction());
                Assert.Equal(new[] { "shared.a", "shared.b" }, local.GetAll().Keys.OrderBy(k => k));
                Assert.Equal(2, local.Get("shared.b", 0));
            }
        }

        [Fact]
        public void ManagedMd5MatchesTheFramework()
        {
            // The empty input, a short one, and 200 bytes, which is longer than one 64-byte MD5
            // block.
            foreach (string text in new[] { "", "abc", new string('x', 200) })
            {
                var md5 = new ManagedMD5Implementation();
                md5.ValueAsByte = System.Text.Encoding.UTF8.GetBytes(text);
                // The framework's hash as uppercase hex with the dashes removed, which is the form
                // FingerPrint is compared in.
                string expected = BitConverter.ToString(MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(text))).Replace("-", "");
                Assert.Equal(expected, md5.FingerPrint);
            }
        }
    }
}
