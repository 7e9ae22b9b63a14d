/*
 * Tests of what the program persists in the AppDataFixture data folder. They cover saving and
 * reloading Settings, creating the data folder, the key scoping of UserSettings, the encrypted
 * ContactStore and its merge, the import and export workers on bad input, and systems, instruments
 * and groups in ApplicationData, including renaming on import. They change process-wide state on
 * AppSet and AppController; two tests put it back in finally blocks, and the last one deletes the
 * group it made. xUnit injects the fixture through the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;
using Xunit;

namespace InstrDiag.Tests.Core
{
    [Collection(AppDataCollection.Name)]
    public class SettingsTests
    {
        private readonly AppDataFixture data;

        public SettingsTests(AppDataFixture data)
        {
            this.data = data;
        }

        [Fact]
        public void SettingsAreSavedAndReadBackAndABrokenFileGivesFreshOnes()
        {
            Settings settings = AppSet.Settings;
            // Guards that the settings being saved belong to the fixture folder and not to a real
            // installation.
            Assert.Equal(data.Folder, settings.RootPath);
            settings.CustomerCompanyName = "Lab 7";
            settings.ShowSystemGroups = true;
            settings.GetCurrentContact().FilterLogTime = 30;
            AppSet.Save();

            string file = Path.Combine(data.Folder, AppSet.GetSettingsFilename());
            // A separate instance is read from disk, so the asserts check the file and not the
            // object in memory.
            Settings read = Settings.Deserialize(file);
            Assert.Equal("Lab 7", read.CustomerCompanyName);
            Assert.True(read.ShowSystemGroups);
            Assert.False(read.NewlyCreated);
            Assert.Equal(30, read.GetCurrentContact().FilterLogTime);

            string broken = Path.Combine(data.Folder, "broken.config.xml");
            // Truncated XML. Deserialize must return fresh settings marked NewlyCreated, with a
            // single default contact, instead of throwing.
            File.WriteAllText(broken, "<Settings><ShowSystemGroups>");
            Settings fresh = Settings.Deserialize(broken);
            Assert.True(fresh.NewlyCreated);
            Assert.Single(fresh.Contact);
        }

        [Fact]
        public void ADataFolderThatIsNotThereIsMadeThoughItsAccessRuleCannotBeSet()
        {
            // As on a first start, the data folder is made; Mono cannot give everyone access to it,
            // so that error is logged and the start goes on.
            string folder = Path.Combine(Path.GetTempPath(), "instrdiag-first-" + Guid.NewGuid().ToString("N"));
            // The folder must exist at first so that GetDeployMode reports CustomDataFolder. It is
            // then deleted, and GetAppPath has to create it again.
            Directory.CreateDirectory(folder);
            AppSet.CommandlineDataFolder = folder;
            try
            {
                Assert.Equal(DeployMode.CustomDataFolder, AppSet.GetDeployMode());
                Directory.Delete(folder);
                Assert.Equal(folder, AppSet.GetAppPath());
                Assert.True(Directory.Exists(folder));
            }
            finally
            {
                // Points AppSet back at the fixture folder and calls GetDeployMode again so that
                // later tests see the fixture's mode.
                AppSet.CommandlineDataFolder = data.Folder;
                AppSet.GetDeployMode();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void UserSettingsPersistUnderTheirRoot()
        {
            // A scoped instance prefixes its keys, so root scope sees "core.test.frequency" while
            // the "other" scope does not see it and returns the default 0.
            UserSettings.GetInstance("core.test").Set("frequency", 7);
            Assert.Equal(7, UserSettings.GetInstance().Get("core.test.frequency", 0));
            Assert.Equal(0, UserSettings.GetInstance("other").Get("frequency", 0));
        }

        [Fact]
        public void ContactsAreStoredEncryptedAndMergeKeepsTheNewer()
        {
            string file = Path.Combine(data.Folder, "contacts-test.xml");
            // A new store starts with an Admin contact, which is why the read-back list is Admin
            // then tech.
            ContactStore store = new ContactStore(file);
            store.Contacts.Add(new Contact { Name = "tech", Mail = "old@lab.example", LastUpdate = new DateTime(2020, 1, 1) });
            store.SerializeContacts();
            // The contact's name must not show in the file's plain text.
            Assert.DoesNotContain("tech", File.ReadAllText(file));

            ContactStore read = ContactStore.Deserialize(file, false);
            Assert.Equal(new[] { "Admin", "tech" }, read.Contacts.Select(c => c.Name));
            Assert.Equal("old@lab.example", read.GetContact("tech").Mail);

            string otherFile = Path.Combine(data.Folder, "contacts-other.xml");
            ContactStore other = new ContactStore(otherFile);
            // Clearing removes the default Admin, so the other file holds only tech and guest.
            other.Contacts.Clear();
            other.Contacts.Add(new Contact { Name = "tech", Mail = "new@lab.example", LastUpdate = new DateTime(2021, 1, 1) });
            other.Contacts.Add(new Contact { Name = "guest", LastUpdate = new DateTime(2019, 1, 1) });
            other.SerializeContacts();

            // Merge returns true when the other file is read. The newer LastUpdate wins, so the
            // 2021 tech contact replaces the 2020 one, and guest is added. The merged list is
            // written back to the first file.
            Assert.True(read.Merge(otherFile));
            ContactStore merged = ContactStore.Deserialize(file, false);
            Assert.Equal("new@lab.example", merged.GetContact("tech").Mail);
            Assert.NotNull(merged.GetContact("guest"));
        }

        [Fact]
        public void MergingAMissingContactFileKeepsTheAdminPassword()
        {
            string file = Path.Combine(data.Folder, "contacts-admin.xml");
            ContactStore store = new ContactStore(file);
            Contact admin = store.GetContact("Admin");
            admin.Password = "secret";
            admin.LastUpdate = new DateTime(2020, 1, 1);

            // The store is never serialized here. The password can only reach the file through
            // Merge, which returns false for the missing file but still saves the contacts in
            // memory.
            Assert.False(store.Merge(Path.Combine(data.Folder, "contacts-missing.xml")));
            Assert.Equal("secret", ContactStore.Deserialize(file, false).GetContact("Admin").Password);
        }

        [Fact]
        public void AnImportOfAFileThatIsNoZipKeepsTheDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "instrdiag-review-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "kept.txt"), "results");
            AppSet.Settings.ReviewPath = folder;
            // Review mode points the workers at the review folder, whose file must survive the
            // failed import.
            AppSet.Settings.ReviewMode = true;
            try
            {
                // StartSync runs the import synchronously, so the check that follows sees its
                // finished effect.
                new DataImportWorker(Path.Combine(data.Folder, "export.xml"), null).StartSync();
                Assert.True(File.Exists(Path.Combine(folder, "kept.txt")));
            }
            finally
            {
                AppSet.Settings.ReviewMode = false;
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AnExportOfResultsThatCannotBeSavedTellsTheUser()
        {
            using (var boxes = new MessageBoxAnswerer())
            {
                // The parent folder does not exist, so saving the zip must fail.
                string zip = Path.Combine(data.Folder, "no-such-folder-" + Guid.NewGuid().ToString("N"), "results.zip");
                new DataExportWorker(zip, new List<ILogResult>(), null).StartSync();
                Assert.False(File.Exists(zip));
                // MessageBoxAnswerer collects the texts of the boxes that were raised; one of them
                // must report the failed save.
                Assert.Contains(boxes.Texts, t => t.Contains("The file could not be saved."));
            }
        }

        [Fact]
        public void SystemsWithTheirInstrumentsAndGroupsAreSavedAndImported()
        {
            AppController app = AppController.Instance;
            app.AddGroup("Lab A");
            app.SelectGroup("Lab A");
            // AddSystem returns an empty string on success and a message on refusal. A reused
            // system name and a reused instrument name give different messages.
            Assert.Equal(string.Empty, app.AddSystem("HPLC 1", new List<string> { "HPLC 1 stack" }, new List<string> { "127.0.0.1" }, new List<string> { "LC" }));
            string sameSystem = app.AddSystem("HPLC 1", new List<string> { "x" }, new List<string> { "x" }, new List<string> { "LC" });
            string sameInstrument = app.AddSystem("HPLC 2", new List<string> { "HPLC 1 stack" }, new List<string> { "x" }, new List<string> { "LC" });
            Assert.NotEmpty(sameSystem);
            Assert.NotEmpty(sameInstrument);
            Assert.NotEqual(sameSystem, sameInstrument);
            Assert.Equal(new[] { "HPLC 1" }, app.Data.GetSystemsInGroup("Lab A").Select(s => s.SysName));
            app.SelectInstr("HPLC 1 stack");

            // Read back from the data file to prove that adding and selecting saved the data.
            ApplicationData read = ApplicationData.FileReadFrom(AppSet.Settings.AppDataPath, AppController.DATA_FILE_NAME);
            ILabSystem sys = read.GetSystemsInGroup("Lab A").Single();
            Assert.Equal("HPLC 1", sys.SysName);
            Assert.Equal("HPLC 1", read.GetSelectedSystem("Lab A").SysName);
            ILabInstrument instr = sys.SysInstruments.Single();
            Assert.Equal("127.0.0.1", instr.InstrAddress);
            Assert.Equal(Status.Offline, sys.SysStatus);
            // GetInstr must return the same instrument object that the system holds.
            Assert.Same(instr, read.GetInstr("HPLC 1 stack"));

            // A system of other data under a name taken here comes in under a new one.
            (instr as InstrumentType).DevicesRef.Add(DeviceHelper.GetDevId("G1311A", "DE123"));
            SystemType imported = ((ApplicationData)app.Data).ImportSystem((SystemType)sys);
            // The system and instrument names are already taken in app.Data, so both get the
            // suffix " (2)".
            Assert.Equal("HPLC 1 (2)", imported.SysName);
            Assert.Equal("HPLC 1 stack (2)", imported.SysInstruments.Single().InstrName);
            // The lookup key spells the device id as model and serial joined by a colon, which
            // must match what GetDevId builds.
            Assert.Single(((ApplicationData)app.Data).GetInstrByDevice("G1311A:DE123"));

            app.DeleteGroup("Lab A");
            Assert.Empty(app.Data.GetSystemsInGroup("Lab A"));
            Assert.DoesNotContain("Lab A", app.Data.GetSystemGroups());
        }
    }
}
