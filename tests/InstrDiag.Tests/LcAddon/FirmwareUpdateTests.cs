/*
 * Drives the firmware update control against a simulated LC instrument server on the loopback
 * interface, and checks the helpers around it. Each test gets a fresh server and its own temporary
 * folder of firmware files. The tests share the application-data fixture through an xUnit
 * collection, which also keeps them from running in parallel. UI work goes through Ui.Run, and the
 * tests wait for connection and update state with Ui.WaitFor limits. The checks end on the
 * server's side (the image each module received, its occupancy, its session count) and on the
 * trace logs in the dump folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.LcAddon;
using Agilent.Licop.FWUpdate;
using InstrDiag.Tests.Core;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LcAddon
{
    [Collection(AppDataCollection.Name)]
    public class FirmwareUpdateTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system choose a free port; the tests read it back from
        /// standIn.Port.
        /// </summary>
        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);
        private readonly string firmwareFolder = Path.Combine(Path.GetTempPath(), "lc-firmware-" + Guid.NewGuid().ToString("N"));

        public FirmwareUpdateTests(AppDataFixture data)
        {
            // The firmware library's trace dispatcher is one for the process and sends its messages
            // to the context of the thread that first used it. The screen threads of these tests
            // end, so it is made on a thread without one (its handlers then run on the sender).
            Thread first = new Thread(() => RuntimeHelpers.RunClassConstructor(typeof(FirmwareDownloadUtilities).TypeHandle));
            // Joining before the server starts makes sure the dispatcher already exists when any
            // test's UI thread first touches the library.
            first.Start();
            first.Join();
            standIn.Start();
            Directory.CreateDirectory(firmwareFolder);
            // The update control writes its trace logs into the dump folder, which must exist.
            Directory.CreateDirectory(AppSet.Settings.DumpPath);
        }

        public void Dispose()
        {
            // Stops the server, so the next test starts on a new one with fresh modules.
            standIn.Dispose();
            Directory.Delete(firmwareFolder, true);
        }

        /// <summary>
        /// A firmware file: its header (what it is for and which version it brings), then the image.
        /// </summary>
        private byte[] MakeFirmwareFile(string name, string modules, string system, string revision, string build, int imageSize)
        {
            // The header is plain ASCII lines ending in CR LF, with a blank line after the last
            // one; Modules may list several types separated by commas, as the pump file does with
            // G1311C and G1312B.
            byte[] header = Encoding.ASCII.GetBytes(string.Format("Modules: {0}\r\nSystem: {1}\r\nRevision: {2}\r\nBuild: {3}\r\n\r\n", modules, system, revision, build));
            byte[] image = new byte[imageSize];
            // Seeding Random with the size gives the same image bytes on every run.
            new Random(imageSize).NextBytes(image);
            byte[] file = header.Concat(image).ToArray();
            // The whole file, header included, is what a module that gets it is expected to hold.
            File.WriteAllBytes(Path.Combine(firmwareFolder, name), file);
            return file;
        }

        [Fact]
        public void UpdatesTheChosenModuleFromTheFolderAndReportsTheResult()
        {
            // The pump file lists the G1311C and brings B.06.50, which is newer than the B.06.42
            // the pump runs.
            byte[] pumpFirmware = MakeFirmwareFile("pump-b0650.dlb", "G1311C,G1312B", "Main", "B.06.50", "0050", 60000);
            // There is a detector file, but nothing chooses it, so the detector's image must stay
            // empty.
            MakeFirmwareFile("detector-b0650.dlb", "G1315D", "Main", "B.06.50", "0050", 3000);
            // notes.txt names the pump with a later revision, B.09.99, yet the pump is offered
            // only B.06.50, so this file is not taken as firmware.
            MakeFirmwareFile("notes.txt", "G1311C", "Main", "B.09.99", "0999", 10);

            Ui.Run(() =>
            {
                using (Form form = new Form())
                using (FwUpdateControl control = new FwUpdateControl())
                {
                    form.Controls.Add(control);
                    form.Show();
                    control.InstrumentAddress = "127.0.0.1:" + standIn.Port;
                    control.FirmwarePath = firmwareFolder;
                    int lastProgress = 0;
                    // Keeps the highest progress seen, so the 100 still counts if Progress is
                    // reported lower afterwards.
                    control.PropertyChanged += (sender, e) => { if (e.PropertyName == "Progress") lastProgress = Math.Max(lastProgress, control.Progress); };

                    control.Connect();
                    Ui.WaitFor(() => control.ConnectionState == InstrumentConnectionState.Connected, 60);
                    var viewers = Ui.Find<FirmwareUpdateModuleViewer>(control);
                    // The viewers appear after the connect; the condition searches again until
                    // there are three, one for each simulated module.
                    Ui.WaitFor(() => viewers.Count == 3 || (viewers = Ui.Find<FirmwareUpdateModuleViewer>(control)).Count == 3, 30);

                    FirmwareUpdateModuleViewer pump = viewers.Single(v => v.ModuleInformation.ModuleType == "G1311C");
                    // The pump reports B.06.42 build 0042, and the pump file is the only one it is
                    // offered.
                    Assert.Equal("B.06.42 [0042]", pump.ModuleInformation.FirmwareVersionMain.FormattedValue);
                    Assert.Equal(new[] { "B.06.50 [0050]" }, pump.ModuleInformation.FirmwareFilesMain.Select(f => f.ToString()).ToArray());
                    // No file names the G1329B, so it is offered none.
                    Assert.Empty(viewers.Single(v => v.ModuleInformation.ModuleType == "G1329B").ModuleInformation.FirmwareFilesMain);
                    // Nothing is chosen yet, so no update starts.
                    Assert.False(control.DoFirmwareUpdate());

                    // Choosing the pump's latest main firmware moves the control to
                    // ReadyForUpdate.
                    pump.PreselectLatest(false, true);
                    Ui.WaitFor(() => control.State == FwUpdateState.ReadyForUpdate, 10);
                    Assert.True(control.DoFirmwareUpdate());
                    FirmwareDownloadTaskData task = pump.TaskDataMain;
                    FirmwareDownloadTaskData resident = pump.TaskDataResident;
                    // The label in the pump's progress viewer shows its status; each change is
                    // recorded so the messages shown during the job can be checked.
                    Label status = Ui.Find<Label>(Ui.Find<DownloadProgressViewer>(pump).Single()).Single(l => l.Name == "MessageText");
                    var texts = new List<string>();
                    status.TextChanged += (sender, e) => texts.Add(status.Text);

                    // After a successful update the control gives the instrument free again (its
                    // grid then shows the modules offline).
                    Ui.WaitFor(() => control.ConnectionState == InstrumentConnectionState.Disconnected, 120);
                    Assert.Equal(FirmwareUpdateStepType.Finished, task.CurrentUpdateStep);
                    // No resident file was chosen: that task had nothing to do, and the module shows
                    // its update finished, not waiting for it.
                    Assert.Equal(FirmwareUpdateStepType.NothingToDo, resident.CurrentUpdateStep);
                    Assert.Contains("Update finished.", texts);
                    Assert.DoesNotContain("Waiting...", texts);
                    Assert.Equal(FirmwareDownloadTaskDataState.Done, task.State);
                    // Progress reached 100 at some point during the job.
                    Assert.Equal(100, lastProgress);
                    // The job reads the module's versions back: it runs the firmware it was sent.
                    Assert.Equal("B.06.50 [0050]", task.ModuleInformation.FirmwareVersionMain.FormattedValue);
                }
            });

            // On the server's side the pump holds exactly the bytes of its file, header included,
            // and the detector got nothing.
            Assert.Equal(pumpFirmware, standIn.Modules.First(m => m.Type == "G1311C").FirmwareImage);
            Assert.Empty(standIn.Modules.First(m => m.Type == "G1315D").FirmwareImage);
        }

        [Fact]
        public void ClosingTheUpdateWhileConnectedGivesTheInstrumentFree()
        {
            Ui.Run(() =>
            {
                using (Form form = new Form())
                {
                    // There is no using block: the test disposes the control itself while it is
                    // still connected, to see what that does.
                    FwUpdateControl control = new FwUpdateControl();
                    form.Controls.Add(control);
                    form.Show();
                    control.InstrumentAddress = "127.0.0.1:" + standIn.Port;
                    control.Connect();
                    Ui.WaitFor(() => control.ConnectionState == InstrumentConnectionState.Connected, 60);
                    // While the control is connected, every module counts as occupied.
                    Assert.All(standIn.Modules, m => Assert.NotEqual(0, m.Occupied));

                    control.Dispose();
                    // Dispose frees every module before it returns; the server's sessions close
                    // shortly afterwards.
                    Assert.All(standIn.Modules, m => Assert.Equal(0, m.Occupied));
                    Ui.WaitFor(() => standIn.SessionCount == 0, 10);
                }
            });
        }

        [Fact]
        public void AModuleThatMayNotBeUpdatedOffersNoFirmware()
        {
            // The folder holds a file for the K1311C, so an empty offer below comes from the
            // module's flag, not from a lack of files.
            MakeFirmwareFile("clinical.dlb", "K1311C", "Main", "B.06.50", "0050", 100);
            // A K1311C module is allowed only when the last argument is true, and a G6160A module
            // is refused even then.
            Assert.False(FirmwareDownloadUtilities.IsUpdateAllowed(null, "K1311C:DE1", false));
            Assert.True(FirmwareDownloadUtilities.IsUpdateAllowed(null, "K1311C:DE1", true));
            Assert.False(FirmwareDownloadUtilities.IsUpdateAllowed(null, "G6160A:DE1", true));

            Ui.Run(() =>
            {
                FirmwareFilesProvider files = new FirmwareFilesProvider { FilesLocation = firmwareFolder };
                OfflineModuleInformation module = new OfflineModuleInformation("K1311C:DE1") { IsUpdateNotAllowed = true };
                using (FirmwareUpdateModuleViewer viewer = new FirmwareUpdateModuleViewer { FirmwareFilesProvider = files, ModuleInformation = module })
                {
                    // Preselecting still picks nothing: the main task is of kind
                    // DeviceNotUpdatable, has no files and leaves nothing pending.
                    viewer.PreselectLatest(true, true);
                    Assert.Equal(FirmwareDownloadKind.DeviceNotUpdatable, viewer.TaskDataMain.DownloadKind);
                    Assert.Empty(viewer.TaskDataMain.FirmwareFileNames);
                    Assert.False(viewer.IsAnyTaskPending);
                }
            });
        }

        [Fact]
        public void TraceFilesOfAnInstrumentRotateKeepingFiveOlderOnes()
        {
            // The address also names the log file: AgInstrDiag_FWUpdate_<address>.log in the dump
            // folder.
            const string address = "lc-trace-rotation";
            string file = Path.Combine(AppSet.Settings.DumpPath, "AgInstrDiag_FWUpdate_" + address + ".log");
            Ui.Run(() =>
            {
                // Seven controls for the same address in turn, each sending one "run" message
                // before it is disposed.
                for (int run = 0; run < 7; run++)
                {
                    using (FwUpdateControl control = new FwUpdateControl { InstrumentAddress = address })
                    {
                        FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(address, "run " + run, System.Diagnostics.TraceEventType.Information, System.Diagnostics.TraceLevel.Info);
                        // This message is for another address and must not reach this address's
                        // file.
                        FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage("another instrument", "not for this file", System.Diagnostics.TraceEventType.Information, System.Diagnostics.TraceLevel.Info);
                    }
                    Thread.Sleep(1100);
                }
            });

            string current = File.ReadAllText(file);
            Assert.Contains("run 6", current);
            Assert.DoesNotContain("not for this file", current);
            // Disposing a control ends its trace with a TRACE END line.
            Assert.Contains("TRACE END", current);
            // Rotated files take a number before .log; numbers 0 to 5 are looked for.
            string[] older = Enumerable.Range(0, 6).Select(i => Path.ChangeExtension(file, i + ".log")).Where(File.Exists).ToArray();
            // Seven runs give the current file (run 6) plus five older ones. Each file's run is
            // found as the last ';'-separated field of its one line that starts with "run", so
            // runs 1 to 5 must remain.
            Assert.Equal(5, older.Length);
            // The oldest (run 0) was overwritten by the sixth.
            Assert.Equal(new[] { "run 1", "run 2", "run 3", "run 4", "run 5" },
                         older.Select(f => File.ReadAllLines(f).Select(l => l.Split(';').Last().Trim()).Single(m => m.StartsWith("run "))).OrderBy(m => m));
        }
    }
}
