/*
 * Checks the statistics controller end to end: the shared singleton's counters and events are read
 * back from its SQLite file under the settings' root path, and its static info from a private data
 * set. A separately constructed instance is shown starting once its database becomes openable. The
 * third test changes the global root path, so it restores it and disposes its own instance
 * whatever happens.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Controller;
using SQLite;
using Xunit;

namespace InstrDiag.Tests.Core
{
    /// <summary>
    /// Tests in one collection run one after another, which keeps the root-path change in the third
    /// test from reaching the others.
    /// </summary>
    [Collection(AppDataCollection.Name)]
    public class StatisticsTests
    {
        [Fact]
        public void EventsAreRecordedAndCountersCount()
        {
            StatsController stats = StatsController.Instance;
            Guid installation = stats.IUID;
            Assert.NotEqual(Guid.Empty, installation);

            stats.IncrementCounter("FastConnect");
            stats.IncrementCounter("FastConnect");
            stats.IncrementCounter("TestStarted.pumpLeak");
            stats.TrackEvent("Core.Test.Started", new { Procedure = "pumpLeak" });
            stats.TrackNavigation("Config", "Licenses");

            string db = Path.Combine(AppSet.Settings.RootPath, "Internal", "EvlaLin.Statistics.bin");
            using (SQLiteConnection con = new SQLiteConnection(db, SQLiteOpenFlags.ReadOnly | SQLiteOpenFlags.FullMutex))
            {
                string[] payloads = new string[0];
                // Polls up to 100 times at 50 ms, about five seconds, until both matching events
                // appear in the file.
                for (int i = 0; i < 100 && payloads.Length < 2; i++)
                {
                    Thread.Sleep(50);
                    payloads = con.Table<StatsController.Event>().ToList().Select(e => e.JSONPayload).Where(p => p.Contains("Core.Test.Started") || p.Contains("Config.Licenses")).ToArray();
                }
                Assert.Equal(2, payloads.Length);
                // The order asserted here is the order in which the rows come back, with the
                // started event first.
                Assert.Contains("\"Procedure\":\"pumpLeak\"", payloads[0]);
                Assert.Contains("\"EventName\":\"Core.NavigationEx\"", payloads[1]);

                var counters = con.Table<StatsController.KeyValue>().ToList().ToDictionary(kv => kv.Key, kv => kv.Value);
                // Counters are stored as text under a "counter." prefix, so the two increments
                // above read back as "2".
                Assert.Equal("2", counters["counter.FastConnect"]);
                Assert.Equal("1", counters["counter.TestStarted.pumpLeak"]);
            }
            Assert.Equal(installation, stats.IUID);
        }

        [Fact]
        public void StaticInfoIsSavedWithoutALegacyStatisticsFile()
        {
            StatsController stats = StatsController.Instance;
            stats.SaveStaticInfo("Lab", "Lab 7");
            // Reads the private field named data by reflection; renaming that field breaks this
            // test.
            var data = (System.Data.DataSet)typeof(StatsController).GetField("data", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(stats);
            Assert.Equal("Lab 7", data.Tables["StaticInfo"].Select("Name = 'Lab'").Single()["Value"]);
        }

        [Fact]
        public void StatisticsStartOnceTheDatabaseCanBeOpenedAfterAFailedFirstTry()
        {
            string root = AppSet.Settings.RootPath;
            string folder = Path.Combine(Path.GetTempPath(), "stats-" + Guid.NewGuid().ToString("N"));
            string db = Path.Combine(folder, "Internal", "EvlaLin.Statistics.bin");
            Directory.CreateDirectory(db); // a folder in its place: the database cannot be opened
            // Passing true allows the non-public constructor, which gives an instance apart from
            // the shared singleton.
            var stats = (StatsController)Activator.CreateInstance(typeof(StatsController), true);
            try
            {
                AppSet.Settings.RootPath = folder;
                Assert.Equal(Guid.Empty, stats.IUID);
                Directory.Delete(db);
                // With the folder gone, this call succeeds in starting statistics, and the
                // installation id is no longer empty.
                stats.IncrementCounter("FastConnect");
                Assert.NotEqual(Guid.Empty, stats.IUID);
            }
            finally
            {
                AppSet.Settings.RootPath = root;
                stats.Dispose();
            }
        }
    }
}
