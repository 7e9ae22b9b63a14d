// Stand-ins for the lab equipment of the CE final tests (part 032), devices this machine lacks:
// what both share, a TCP server on 127.0.0.1 (a free port) that serves one client at a time.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LabEquipmentStandIn
{
    public abstract class LineServer : IDisposable
    {
        private readonly TcpListener mListener = new TcpListener(IPAddress.Loopback, 0);
        private volatile bool mStopped;

        protected LineServer()
        {
            mListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The port to give the program (a setting of its test set).</summary>
        public int Port { get { return ((IPEndPoint)mListener.LocalEndpoint).Port; } }

        /// <summary>Talks to one client until it closes the connection.</summary>
        protected abstract void Talk(Stream stream);

        private void Serve()
        {
            while (!mStopped)
            {
                try
                {
                    using (TcpClient client = mListener.AcceptTcpClient())
                        Talk(client.GetStream());
                }
                catch (IOException)
                {
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        public void Dispose()
        {
            mStopped = true;
            mListener.Stop();
        }
    }
}
