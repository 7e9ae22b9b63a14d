using System.Collections;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;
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
            // The remote host object, published where the connector looks for it (port 65101 on
            // the remote host, here this machine).
            // Mono's HTTP remoting client keeps its connections and waits on pool threads.
            System.Net.ServicePointManager.DefaultConnectionLimit = 64;
            System.Threading.ThreadPool.SetMinThreads(16, 16);
            IDictionary properties = new Hashtable { { "port", "65101" }, { "name", "standInRemoteHost" }, { "bindTo", "127.0.0.1" } };
            hostChannel = new HttpChannel(properties, new BinaryClientFormatterSinkProvider(),
                                          new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
            ChannelServices.RegisterChannel(hostChannel, false);
            AgilentNETRemoteLICOPHost host = new AgilentNETRemoteLICOPHost();
            RemotingServices.Marshal(host, "theRemoteLICOPHostEndPoint");
            try
            {
                Connect(new AgilentNETRemoteLICOPConnector { Address = "Device=" + Address + ";Remotehost=127.0.0.1" });
                Assert.Equal(3, Driver.Modules.Count);
                LC1100Module pump = Module("G1311C");
                Assert.True(Driver.Send(pump, "FLOW 0.8").IsAcceptedCommand);
                Assert.Equal(0.8, Driver.Send(pump, "FLOW?").GetDoubleParam(0));
                Assert.Equal(0.8, StandIn.Module<LicopModuleStandIn.PumpModule>().Flow);
                Driver.Connection.Disconnect();
                WaitUntil(() => StandIn.SessionCount == 0);
            }
            finally
            {
                Driver = null;
                RemotingServices.Disconnect(host);
            }
        }
    }
}
