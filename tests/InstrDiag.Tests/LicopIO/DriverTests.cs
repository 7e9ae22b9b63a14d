using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Agilent.LabDeviceToolkit.IO;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LicopIO
{
    public class DriverTests : StandInTest
    {
        [Fact]
        public void ConnectDiscoversModulesAndDisconnects()
        {
            Connect();
            // Ordered by identifier, so the check does not depend on the order in which the driver
            // lists the modules it discovered.
            Assert.Equal(new[] { "G1311C:DEAAB00001", "G1315D:DEAAD00003", "G1329B:DEAAC00002" },
                         Driver.Modules.Select(m => m.ModuleUniqueIdentifier).OrderBy(s => s));
            LC1100Module pump = Module("G1311C");
            Assert.Equal("B.06.42", pump.ModuleFWRevision);
            Assert.Equal("0042", pump.ModuleFWRevisionBuild);
            Assert.Equal("AB8", pump.ModuleOptions);
            Assert.Equal(ComponentState.Valid, Driver.State);
            Assert.Equal(1, StandIn.SessionCount);

            Driver.Connection.Disconnect();
            Assert.Equal(ComponentState.Invalid, Driver.State);
            WaitUntil(() => StandIn.SessionCount == 0);
        }

        [Fact]
        public void UnreadableTimeoutsInTheAddressKeepTheDefaults()
        {
            // ConnectTimeout=x and Timeout=x cannot be read as numbers. The connect must still
            // succeed, as the firmware revision read at discovery shows.
            Connect(new AgilentNETLICOPConnector { Address = "Device=" + Address + ";ConnectTimeout=x;Timeout=x" });
            Assert.Equal("B.06.42", Module("G1311C").ModuleFWRevision);
        }

        [Fact]
        public void WrongAddressFailsWithConnectError()
        {
            // Binding port 0 gets a free port from the system. Stopping the listener then leaves
            // nothing listening on that port.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            var connector = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + port };
            // Driver is set so that the base Dispose disconnects this connector too.
            Driver = new IxteVexDevDrv { Connection = connector };
            // The failed connect surfaces as InstrumentNotFoundException wrapping a
            // ConnectException with InvalidAddress, and the connector stays Disconnected.
            var error = Assert.Throws<InstrumentNotFoundException>(() => connector.Connect());
            var connectError = Assert.IsType<Agilent.Licop.ConnectException>(error.InnerException);
            Assert.Equal(Agilent.Licop.ConnectError.InvalidAddress, connectError.Error);
            Assert.Equal(ConnectionState.Disconnected, connector.State);

            // An address without host and port fails the same way.
            connector.Address = "no address";
            error = Assert.Throws<InstrumentNotFoundException>(() => connector.Connect());
            Assert.Equal(Agilent.Licop.ConnectError.InvalidAddress, ((Agilent.Licop.ConnectException)error.InnerException).Error);
        }

        [Fact]
        public void LostInstrumentIsReported()
        {
            Connect();
            bool timedOut = false;
            Driver.Connection.ConnectionTimeout += (s, e) => timedOut = true;
            StandIn.Dispose();

            LCProtocolData lost = Next<LCProtocolData>(p => p.EventType == LCProtocolData.ProtocolEventType.ProtocolErrorTimeout);
            Assert.NotNull(lost);
            Assert.True(timedOut);
            Assert.False(Driver.Connection.Connected);
        }

        [Fact]
        public void CommandsAreAnsweredFromTheModuleState()
        {
            Connect();
            LC1100Module pump = Module("G1311C");
            Assert.True(Driver.Send(pump, "FLOW 1.5").IsAcceptedCommand);
            LCReplyData flow = Driver.Send(pump, "FLOW?");
            Assert.Equal(1.5, flow.GetDoubleParam(0));
            Assert.Equal(150.0, Driver.Send(pump, "PRES?").GetDoubleParam(0));

            LCReplyData unknown = Driver.Send(pump, "XYZ?");
            Assert.Equal(LCReplyData.ReplyType.ReplyError, unknown.Type);
            Assert.Equal("Unknown command", unknown.CodeDescription);
            Assert.Equal(2, Driver.Send(pump, "FLOW 20").CodeNumber);
            Assert.Equal(1.5, StandIn.Module<PumpModule>().Flow);
        }

        [Fact]
        public void ErrorEventsSetTheStateMachinesAndTheLastError()
        {
            Connect();
            LC1100Module pump = Module("G1311C");
            Assert.Equal(LC1100ErrorSTM.NoError, Driver.GetCommonStateMachines(pump).ErrorSTM);
            Driver.Send(pump, "PMAX 100");
            Driver.Send(pump, "FLOW 2");

            LCEventData error = Next<LCEventData>(e => e.EventType == "EE");
            Assert.Equal(2011, error.CodeNumber);
            Assert.Equal("Pressure above upper limit (200 bar)", error.CodeDescription);
            // The error state machine, the last error and the module state follow the event
            // asynchronously, so the state machine is polled before the other two are read.
            WaitUntil(() => Driver.GetCommonStateMachines(pump).ErrorSTM == LC1100ErrorSTM.Error);
            Assert.Equal(2011, Driver.GetLastError(pump).CodeNumber);
            Assert.Equal(LC1100ModuleState.Error, Driver.GetModuleState(pump));

            // CLER is accepted, and the error state machine returns to NoError.
            Assert.True(Driver.Send(pump, "CLER").IsAcceptedCommand);
            WaitUntil(() => Driver.GetCommonStateMachines(pump).ErrorSTM == LC1100ErrorSTM.NoError);
        }

        [Fact]
        public void SendAndWaitForEventReturnsTheEvent()
        {
            Connect();
            LC1100Module sampler = Module("G1329B");
            Assert.Equal(LC1100ReadySTM.NotReady, Driver.GetCommonStateMachines(sampler).ReadySTM);
            // INJ is refused while the sampler is NotReady; INIT brings it to Ready.
            Assert.Equal(LCReplyData.ReplyType.ReplyError, Driver.Send(sampler, "INJ").Type);

            // The last argument names the awaited event: "600" matches code 600, and "601,1"
            // matches code 601 with parameter 1. The matching event comes back as
            // AdditionalLabDeviceData.
            LCReplyData reply = Driver.SendAndWaitForEvent(sampler, "INIT", 5000, false, "600");
            Assert.Equal(600, Assert.IsType<LCEventData>(reply.AdditionalLabDeviceData).CodeNumber);
            WaitUntil(() => Driver.GetCommonStateMachines(sampler).ReadySTM == LC1100ReadySTM.Ready);

            reply = Driver.SendAndWaitForEvent(sampler, "INJ", 5000, false, "601,1");
            Assert.Equal(1, ((LCEventData)reply.AdditionalLabDeviceData).ParamNumber);
            // VOL 2 raises no 601 within 300 ms, so the reply carries no event.
            Assert.Null(Driver.SendAndWaitForEvent(sampler, "VOL 2", 300, false, "601").AdditionalLabDeviceData);
        }

        [Fact]
        public void AbortedWaitGivesNoEventOfAnEarlierWait()
        {
            Connect();
            LC1100Module sampler = Module("G1329B");
            // The INIT wait receives event 600 first; the later wait for 601 must not hand back
            // that earlier event.
            Assert.NotNull(Driver.SendAndWaitForEvent(sampler, "INIT", 5000, false, "600").AdditionalLabDeviceData);
            var wait = System.Threading.Tasks.Task.Run(() => Driver.WaitForEvent(sampler, 5000, false, "601"));
            // The pause lets the wait on the task begin before it is aborted. The aborted wait
            // then returns null.
            System.Threading.Thread.Sleep(500);
            Driver.WaitForEventAbort();
            Assert.Null(wait.Result);
        }

        [Fact]
        public void UnknownChannelNameOpensNothing()
        {
            Connect();
            LC1100Module pump = Module("G1311C");
            // CM opens no channel, and the following 300 ms wait for 601 gets nothing.
            Assert.False(Driver.OpenChannel(pump, "CM"));
            Assert.Null(Driver.SendAndWaitForEvent(pump, "FLOW 1", 300, false, "601").AdditionalLabDeviceData);
        }

        [Fact]
        public void ChannelsOpenSeveralInstancesAndClose()
        {
            Connect();
            LC1100Module pump = Module("G1311C");
            // A second open of the same channel gives a new instance whose identifier ends in :1.
            // CloseChannel takes that suffix to close just that instance.
            Assert.Equal("G1311C:DEAAB00001:LI", Driver.OpenChannelEx(pump, "LI"));
            Assert.Equal("G1311C:DEAAB00001:LI:1", Driver.OpenChannelEx(pump, "LI"));
            Assert.True(Driver.IsChannelOpened(pump, "LI"));

            LC1100MethodEntry[] method = Driver.GetModuleMethodData(pump, true, false, false, null);
            // The method data read from the pump includes PMAX at 400.0.
            Assert.Contains(method, e => e.Key == "PMAX" && e.Value == "400.0");

            Assert.True(Driver.CloseChannel(pump, "LI:1"));
            Assert.True(Driver.CloseChannel(pump, "LI"));
            // IsChannelOpened turns false only after both instances are closed.
            Assert.False(Driver.IsChannelOpened(pump, "LI"));
        }
    }
}
