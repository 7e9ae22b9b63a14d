// Stand-in for the instrument-I/O library's DirectIO class (not in the tree, not served by a
// registry): a text connection to a measuring instrument. Here the address is "host:port" of a
// socket that speaks SCPI lines (as a LAN instrument does); the CE final tests' multimeter uses it.
using System;
using System.IO;
using System.Net.Sockets;

namespace Agilent.TMFramework.InstrumentIO
{
    public class DirectIO : IDisposable
    {
        private readonly TcpClient client;
        private readonly StreamReader reader;
        private readonly StreamWriter writer;

        public DirectIO(string address, bool lockInstrument)
        {
            int colon = address.LastIndexOf(':');
            client = new TcpClient(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
            client.ReceiveTimeout = 2000;
            reader = new StreamReader(client.GetStream());
            writer = new StreamWriter(client.GetStream()) { NewLine = "\n" };
        }

        public bool AutoFlush
        {
            get { return writer.AutoFlush; }
            set { writer.AutoFlush = value; }
        }

        public void WriteLine(string command)
        {
            writer.WriteLine(command);
        }

        /// <summary>One answer line; an empty string when none came within the receive timeout.</summary>
        public string Read()
        {
            try
            {
                return reader.ReadLine() ?? "";
            }
            catch (IOException)
            {
                return "";
            }
        }

        /// <summary>Drops answers that were not read.</summary>
        public void Clear()
        {
            writer.Flush();
            while (client.Available > 0)
                reader.ReadLine();
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
