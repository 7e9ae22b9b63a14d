using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LicopIO
{
    /// <summary>
    /// Tests that talk to the LC module stand-in (stubs/LicopModuleStandIn) on 127.0.0.1, on free
    /// ports. They run one after another: the LICOP log is one per process.
    /// </summary>
    [Collection("LICOP stand-in")]
    public abstract class StandInTest : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick free ports, read back through StandIn.Port (and TelnetPort
        /// in LanCardTests).
        /// </summary>
        protected readonly StandInServer StandIn = new StandInServer(IPAddress.Loopback, 0, 0);
        protected IxteVexDevDrv Driver;
        /// <summary>
        /// Filled from the driver's DataReceived handler and read on the test thread through Next.
        /// </summary>
        protected readonly BlockingCollection<object> Received = new BlockingCollection<object>();

        protected StandInTest()
        {
            StandIn.Start();
        }

        public virtual void Dispose()
        {
            if (Driver != null && Driver.Connection != null)
                Driver.Connection.Disconnect();
            StandIn.Dispose();
        }

        protected string Address { get { return "127.0.0.1:" + StandIn.Port; } }

        /// <summary>Driver and connector joined as the program joins them, connected.</summary>
        protected IxteVexDevDrv Connect(IConnect connector)
        {
            Driver = new IxteVexDevDrv { Connection = connector };
            Driver.DataReceived += (s, e) => Received.Add(e.Data);
            Assert.True(connector.Connect());
            return Driver;
        }

        protected IxteVexDevDrv Connect()
        {
            return Connect(new AgilentNETLICOPConnector { Address = "Device=" + Address + ";Timeout=10" });
        }

        protected LC1100Module Module(string type)
        {
            return Driver.Modules.First(m => m.ModuleType == type);
        }

        protected T Next<T>(Func<T, bool> match, int timeout = 5000) where T : class
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            object item;
            // The remaining time is computed again for each take. Math.Max keeps it from going
            // negative once the deadline has passed, so TryTake then returns at once. Items that
            // are not a T, or do not match, are taken and lost.
            while (Received.TryTake(out item, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
            {
                T data = item as T;
                if (data != null && match(data))
                    return data;
            }
            return null;
        }

        protected static void WaitUntil(Func<bool> condition, int timeout = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(50);
            // The condition is checked once more after the loop, so a timeout fails as an
            // assertion.
            Assert.True(condition());
        }
    }
}
