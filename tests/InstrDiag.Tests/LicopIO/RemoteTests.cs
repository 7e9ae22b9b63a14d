using System.Collections;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;
using Xunit;

namespace InstrDiag.Tests.LicopIO
{
    public class RemoteTests : StandInTest
    {
        private HttpChannel hostChannel;

        public override void Dispose()
        {
            base.Dispose();
            if (hostChannel != null)
                ChannelServices.UnregisterChannel(hostChannel);
        }

        [Fact]
        public void RemoteConnectorReachesTheHostOverRemoting()
        {
            // Under Mono each HTTP remoting call keeps its connection open, and the server side
            // keeps a pool thread on each: room for both, so calls do not wait for new threads.
            System.Net.ServicePointManager.DefaultConnectionLimit = 200;
            System.Threading.ThreadPool.SetMinThreads(200, 200);
            // The remote host object, published where the connector looks for it (port 65101 on
            // the remote host, here this machine).
            // The port is the code's own; another test run on this machine may hold it for a while.
            IDictionary properties = new Hashtable { { "port", "65101" }, { "name", "standInRemoteHost" }, { "bindTo", "127.0.0.1" } };
            for (int attempt = 1; hostChannel == null; attempt++)
            {
                try
                {
                    hostChannel = new HttpChannel(properties, new BinaryClientFormatterSinkProvider(),
                                                  new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
                }
                catch (SocketException) when (attempt < 120)
                {
                    Thread.Sleep(1000);
                }
            }
            ChannelServices.RegisterChannel(hostChannel, false);
            AgilentNETRemoteLICOPHost host = new AgilentNETRemoteLICOPHost();
            RemotingServices.Marshal(host, "theRemoteLICOPHostEndPoint");
            try
            {
                var connector = new AgilentNETRemoteLICOPConnector { Address = "Device=" + Address + ";Remotehost=127.0.0.1" };
                Connect(connector);
                Assert.Equal(3, Driver.Modules.Count);
                LC1100Module pump = Module("G1311C");
                Assert.True(Driver.Send(pump, "FLOW 0.8").IsAcceptedCommand);
                Assert.Equal(0.8, Driver.Send(pump, "FLOW?").GetDoubleParam(0));
                Assert.Equal(0.8, StandIn.Module<LicopModuleStandIn.PumpModule>().Flow);
                Driver.Connection.Disconnect();
                WaitUntil(() => StandIn.SessionCount == 0);
                // The connector's event poll hands on what it fetched before it stops; the host must still answer the
                // driver's calls on those events (an unanswered call on that thread ends the process).
                ((Thread)typeof(AgilentNETRemoteLICOPConnector).GetField("mQueryNewEventsThread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(connector)).Join(10000);
            }
            finally
            {
                Driver = null;
                RemotingServices.Disconnect(host);
            }
        }
    }
}
