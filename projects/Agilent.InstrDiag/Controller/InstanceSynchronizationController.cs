/*
 * Announces this process on a UDP multicast group and logs every datagram received on that group.
 * The first read of Instance builds the singleton, and Initialize starts MCastWorker on a task.
 * That worker creates, binds and joins the shared udpClient, then starts MCastReceiverWorker and
 * sends a heartbeat every ten seconds. Both workers loop for the life of the process on the same
 * client, one sending and one receiving.
 */
using Agilent.InstrDiag.Common;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Agilent.InstrDiag.Controller
{
    public class InstanceSynchronizationController
    {
        /// <summary>
        /// Guards creation of the singleton, so concurrent first reads of Instance build one
        /// controller and start one set of workers.
        /// </summary>
        private static object instanceLock = new object();

        static internal IPAddress MCASTADDRESS = IPAddress.Parse("224.0.100.137");
        static internal int PORT = 9181;
        
        private static InstanceSynchronizationController instance = null;

        private UdpClient udpClient;

        public static InstanceSynchronizationController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new InstanceSynchronizationController();
                        // Runs inside the lock, so the workers start only once; Initialize returns
                        // at once because the work runs on a task.
                        instance.Initialize();
                    }
                    return instance;
                }
            }
        }

        private InstanceSynchronizationController()
        {

        }
        
        private void MCastWorker()
        {
            IPEndPoint groupEP = new IPEndPoint(MCASTADDRESS, PORT);

            // The field is set and the socket is bound and joined before the receiver task starts,
            // so the receiver never reads an unset client.
            udpClient = new UdpClient(AddressFamily.InterNetwork);
    
            udpClient.Client.MulticastLoopback = true;
            // ReuseAddress lets several processes on one machine bind the same port, and
            // MulticastLoopback makes each process receive its own heartbeats as well.
            udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

            udpClient.Client.Bind(new IPEndPoint(IPAddress.Any, PORT));

            udpClient.JoinMulticastGroup(MCASTADDRESS);

            Task.Factory.StartNew(MCastReceiverWorker);

            Random rnd = new Random();
            // Drawn once, so every heartbeat from this process has the same text, and two
            // processes on the same machine name normally send different texts.
            double randomNumber = rnd.NextDouble();
            while (true)
            {
                Byte[] senddata = Encoding.ASCII.GetBytes("LAHeartBeat from " + Environment.MachineName + " random is " + randomNumber.ToString());
                udpClient.Send(senddata, senddata.Length, groupEP);
                Thread.Sleep(TimeSpan.FromSeconds(10));
            }
        }

        private void MCastReceiverWorker()
        {
            IPEndPoint groupEP = new IPEndPoint(MCASTADDRESS, PORT);

            while (true)
            {
                
                // Blocks until a datagram arrives and overwrites groupEP with the sender's
                // endpoint.
                byte[] receiveBytes = udpClient.Receive(ref groupEP);

                if (receiveBytes != null && receiveBytes.Length > 0)
                {
                    FileLogger.Write(LogCategory.LICENSECONTROLLER, LogLevel.Verbose, "Received on UDP Multicast: " + Encoding.ASCII.GetString(receiveBytes));
                }
                FileLogger.Write(LogCategory.LICENSECONTROLLER, LogLevel.Verbose, "Timeout on UDP Multicast receive!");
            }
        }

        private void Initialize()
        {
            Task.Factory.StartNew(MCastWorker);
        }
    }
}
