/*
 * Checks the lab-device manager against driver and connection plug-ins compiled from source into a
 * fresh folder for each test. The fake driver reports Valid only when its link is connected. The
 * fake link echoes its address together with the last command written to it. A Write followed by a
 * Read therefore proves that the manager joined driver, link and address. A second test covers a
 * connection name that matches no plug-in.
 */
using System;
using System.IO;
using Agilent.LabDeviceToolkit.IO;
using Xunit;

namespace InstrDiag.Tests.TestSet
{
    public class LabDeviceMgrTests
    {
        private const string Drivers = @"
using System;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
namespace Drivers
{
    [PlugInName(""FakeDriver"")]
    public class FakeDriver : IInstrument, IConnectable
    {
        public string Identifier { get; set; }
        public ComponentState State { get; private set; }
        public IInstrument Parent { get { return null; } }
        public ComponentCollection Components { get { return null; } }
        public IConnect Connection { get; set; }
        public void Initialize(params object[] args) { State = Connection != null && Connection.Connected ? ComponentState.Valid : ComponentState.Invalid; }
        public void Update(params object[] args) { }
        public void Finalize(params object[] args) { State = ComponentState.Unknown; }
        public string Read() { return Connection.Read(); }
        public void Write(string command) { Connection.Write(command); }
        public event EventHandler<EventArgs> IdentifierChanged;
        public event EventHandler<ComponentStateEventArgs> StateChanged;
        public event EventHandler<ComponentDataEventArgs> DataReceived;
        public event EventHandler<ComponentDataEventArgs> DataSent;
        public event EventHandler<ComponentStateEventArgs> ComponentsChanged;
    }

    [PlugInName(""FakeLink"")]
    public class FakeLink : IConnect
    {
        private string last;
        public bool Connected { get; private set; }
        public ConnectionState State { get { return Connected ? ConnectionState.Connected : ConnectionState.Disconnected; } }
        public string Address { get; set; }
        public int TimeoutInterval { get; set; }
        public bool CanWrite { get { return Connected; } }
        public bool CanRead { get { return Connected; } }
        public int Read(byte[] buffer, int index, int count) { return 0; }
        public string Read() { return Address + "" echoes "" + last; }
        public void Write(byte[] buffer, int index, int count) { }
        public void Write(string data) { last = data; }
        public bool Connect() { Connected = true; return true; }
        public void Disconnect() { Connected = false; }
        public event EventHandler<ConnectEventArgs> ConnectionTimeout;
        public event EventHandler<ConnectEventArgs> DataReceived;
        public event EventHandler<ConnectEventArgs> DataSent;
        public event EventHandler<ConnectStateEventArgs> StateChanged;
    }
}";

        [Fact]
        public void CreatesConnectsAndDisposesADriverWithItsConnectionPlugIn()
        {
            string folder = PlugInBuilder.NewFolder();
            PlugInBuilder.Build(folder, "Drivers.dll", Drivers);
            var manager = new LabDeviceMgr(folder);

            IInstrument instrument = manager.CreateLabDevice("Dev1", "FakeDriver", "FakeLink", "127.0.0.1", true);
            // Connecting must open the link and initialise the driver, since State reads Valid
            // afterwards only if the link reports Connected.
            manager.ConnectLabDevice("Dev1");
            instrument.Write("REV?");

            Assert.Equal(ComponentState.Valid, instrument.State);
            Assert.Equal("127.0.0.1 echoes REV?", instrument.Read());
            // The manager's indexer returns the same instance that creation returned, looked up by
            // its identifier.
            Assert.Same(instrument, manager["Dev1"]);
            Assert.Equal("FakeLink", manager.GetConnectType("Dev1"));
            Assert.True(manager.IsDeviceUnderTest(0));

            // After disposal the count is zero and the indexer throws rather than returning null.
            manager.DisposeLabDevice("Dev1");
            Assert.Equal(0, manager.LabDeviceCount());
            Assert.Throws<InstrumentNotFoundException>(() => manager["Dev1"]);
        }

        [Fact]
        public void UnknownDriverOrConnectionIsNotCreated()
        {
            string folder = PlugInBuilder.NewFolder();
            PlugInBuilder.Build(folder, "Drivers.dll", Drivers);
            var manager = new LabDeviceMgr(folder);

            // The driver exists but the connection plug-in does not, so creation throws, and the
            // zero count shows that no partly built device is kept.
            Assert.Throws<Agilent.LabDeviceToolkit.PlugInNotFoundException>(() => manager.CreateLabDevice("Dev1", "FakeDriver", "NoSuchLink", "x", true));
            Assert.Equal(0, manager.LabDeviceCount());
        }
    }
}
