using Agilent.LabDeviceToolkit.IO;
using Agilent.Licop;
using Xunit;

namespace InstrDiag.Tests.LicopIO
{
    public class LanCardTests : StandInTest
    {
        [Fact]
        public void TelnetClientReadsTheLanCardSettings()
        {
            // Each Receive waits up to 5000 ms. The banner comes first, then OK for the setting,
            // then the settings listing after "/".
            TelnetClient telnet = new TelnetClient(LinkType.TCP) { ReceiveTimeout = 5000, SendTimeout = 5000 };
            telnet.Connect("127.0.0.1:" + StandIn.TelnetPort, 5000);
            Assert.Contains("Agilent Technologies", telnet.Receive());
            telnet.Send("Host Name:lc-lab-7");
            Assert.Contains("OK", telnet.Receive());
            telnet.Send("/");
            string settings = telnet.Receive();
            telnet.Disconnect();
            Assert.Contains("Host Name       : lc-lab-7", settings);
            Assert.Contains("Controllers     : no connections", settings);

            // The connector reads the same settings before it opens the LICOP session.
            Connect();
            Assert.Equal("lc-lab-7", Driver.LinkInfo["Host Name"]);
            Assert.Equal("lc-lab-7", Driver.Send(Module("G1315D"), "LAN:NAME?").Reply);
        }

        [Fact]
        public void LookupTurnsCodesIntoText()
        {
            Connect();
            Assert.Equal("Command accepted", Driver.LookupDescription(IxteVexDevDrv.LookupTypes.Replies, "0", ""));
            Assert.Equal("Pressure above upper limit (250 bar)", Driver.LookupDescription(IxteVexDevDrv.LookupTypes.Events, "02011", "250"));
            Assert.Equal("Error", Driver.LookupDescription(IxteVexDevDrv.LookupTypes.StateMachines, "102", ""));
            Assert.Equal("Not initialized", Driver.GetModuleNotReadyData(Module("G1329B"), null));
            // A code with no known text gives an empty string, not an exception.
            Assert.Equal("", Driver.LookupDescription(IxteVexDevDrv.LookupTypes.Events, "4711", ""));
        }
    }
}
