using System.IO;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;
using Agilent.Licop;
using Agilent.Licop.Logging;
using Xunit;

namespace InstrDiag.Tests.LicopIO
{
    public class PlaybackTests : StandInTest
    {
        private readonly string log = Path.GetTempFileName();

        public override void Dispose()
        {
            base.Dispose();
            File.Delete(log);
        }

        [Fact]
        public void PlaybackReplaysARecordedSession()
        {
            // Record a session with the stand-in in the LICOP trace log.
            LogConfiguration config = new LogConfiguration();
            config.SetLogLevel(LogCategory.Protocol, LogLevel.Information);
            config.SetLogLevel(LogCategory.Appdata, LogLevel.Verbose);
            config.SetLogLevel(LogCategory.Rawdata, LogLevel.Verbose);
            Global.SetLogging(log, config);
            Connect();
            Driver.Send(Module("G1311C"), "FLOW 2.5");
            Assert.Equal(2.5, Driver.Send(Module("G1311C"), "FLOW?").GetDoubleParam(0));
            Driver.Connection.Disconnect();
            // Logging moves to a throwaway file, which is then deleted, so later log output goes
            // there instead of into the recorded log.
            Global.SetLogging(log + ".off", new LogConfiguration());
            File.Delete(log + ".off");
            StandIn.Dispose();

            // Replay it without the stand-in.
            Connect(new AgilentNETPlaybackLICOPConnector { Address = "File=" + log + ";Speed=1000" });
            Assert.Equal(new[] { "G1311C:DEAAB00001", "G1315D:DEAAD00003", "G1329B:DEAAC00002" },
                         Driver.Modules.Select(m => m.ModuleUniqueIdentifier).OrderBy(s => s));
            Assert.Equal("B.06.42", Module("G1311C").ModuleFWRevision);
            Assert.True(Driver.Send(Module("G1311C"), "FLOW 2.5").IsAcceptedCommand);
            Assert.Equal(2.5, Driver.Send(Module("G1311C"), "FLOW?").GetDoubleParam(0));
            // The replay also hands on the sampler's EC event from the recorded session.
            Assert.NotNull(Next<LCEventData>(e => e.EventType == "EC" && e.ModuleType == "G1329B"));
        }
    }
}
