// Stand-in for an LC instrument (see Program.cs): the LAN card. It accepts LICOP sessions on one
// port and the telnet dialogue on another; a connection to the LICOP port that sends nothing for
// half a second gets the telnet dialogue too, as the LICOP client reads the card's settings there
// before it opens its session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LicopModuleStandIn
{
    public sealed class StandInServer : IDisposable
    {
        private readonly TcpListener mLicopListener;
        private readonly TcpListener mTelnetListener;
        private readonly List<LicopSession> mSessions = new List<LicopSession>();
        private readonly Dictionary<string, string> mLanSettings = new Dictionary<string, string>();
        private Timer mTicker;
        private volatile bool mStopped;

        public StandInServer(IPAddress address, int port, int telnetPort)
        {
            mLicopListener = new TcpListener(address, port);
            mTelnetListener = new TcpListener(address, telnetPort);
            Modules = new List<StandInModule>
            {
                new PumpModule(this, "G1311C", "DEAAB00001"),
                new SamplerModule(this, "G1329B", "DEAAC00002"),
                new DetectorModule(this, "G1315D", "DEAAD00003"),
            };
            mLanSettings["IP Address"] = address.ToString();
            mLanSettings["Subnet Mask"] = "255.0.0.0";
            mLanSettings["Default Gateway"] = "0.0.0.0";
            mLanSettings["Host Name"] = "lc-standin";
            mLanSettings["MAC Address"] = "0030D3000001";
            mLanSettings["Product ID"] = "G1369A";
        }

        public IList<StandInModule> Modules { get; private set; }

        public int Port { get { return ((IPEndPoint)mLicopListener.LocalEndpoint).Port; } }

        public int TelnetPort { get { return ((IPEndPoint)mTelnetListener.LocalEndpoint).Port; } }

        public int SessionCount { get { lock (mSessions) return mSessions.Count; } }

        public T Module<T>() where T : StandInModule
        {
            return Modules.OfType<T>().First();
        }

        public void Start()
        {
            mLicopListener.Start();
            mTelnetListener.Start();
            StartThread(() => AcceptLoop(mLicopListener, false));
            StartThread(() => AcceptLoop(mTelnetListener, true));
            mTicker = new Timer(_ => Tick(), null, 100, 100);
        }

        public void Dispose()
        {
            mStopped = true;
            if (mTicker != null)
                mTicker.Dispose();
            mLicopListener.Stop();
            mTelnetListener.Stop();
            foreach (LicopSession session in Sessions())
                session.Close();
        }

        /// <summary>The LAN card's setting (IP Address, Subnet Mask, Default Gateway, Host Name, ...).</summary>
        public string LanSetting(string key)
        {
            lock (mLanSettings)
                return mLanSettings[key];
        }

        public void SetLanSetting(string key, string value)
        {
            lock (mLanSettings)
                mLanSettings[key] = value;
        }

        internal StandInModule FindModule(string type, string serial)
        {
            return Modules.FirstOrDefault(m => m.Type == type && m.Serial == serial);
        }

        internal void Attach(LicopSession session)
        {
            lock (mSessions)
                mSessions.Add(session);
        }

        internal void Detach(LicopSession session)
        {
            lock (mSessions)
                mSessions.Remove(session);
        }

        internal LicopSession[] Sessions()
        {
            lock (mSessions)
                return mSessions.ToArray();
        }

        /// <summary>Sends a module's data to each open instance of the channel, in every session.</summary>
        internal void SendToAll(StandInModule module, string channel, byte[] data)
        {
            foreach (LicopSession session in Sessions())
                session.SendToChannel(module, channel, data);
        }

        private void Tick()
        {
            if (mStopped)
                return;
            foreach (StandInModule module in Modules)
            {
                try
                {
                    module.Tick(DateTime.UtcNow);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }

        private void AcceptLoop(TcpListener listener, bool telnetOnly)
        {
            while (!mStopped)
            {
                Socket socket;
                try
                {
                    socket = listener.AcceptSocket();
                }
                catch (Exception)
                {
                    return;
                }
                StartThread(() => Serve(socket, telnetOnly));
            }
        }

        private void Serve(Socket socket, bool telnetOnly)
        {
            try
            {
                socket.NoDelay = true;
                if (telnetOnly || !socket.Poll(500000, SelectMode.SelectRead))
                    ServeTelnet(socket);
                else
                    new LicopSession(this, socket).Run();
            }
            catch (Exception)
            {
            }
            finally
            {
                socket.Close();
            }
        }

        /// <summary>
        /// The LAN card's dialogue: "/" lists the settings, "key:value" changes one, "quit" ends.
        /// </summary>
        private void ServeTelnet(Socket socket)
        {
            using (NetworkStream stream = new NetworkStream(socket))
            {
                Write(stream, "Agilent Technologies LAN Interface (LC module stand-in)\r\n> ");
                StringBuilder line = new StringBuilder();
                int b;
                while (!mStopped && (b = stream.ReadByte()) >= 0)
                {
                    if (b != '\n')
                    {
                        if (b != '\r')
                            line.Append((char)b);
                        continue;
                    }
                    string input = line.ToString().Trim();
                    line.Clear();
                    if (input == "quit" || input == "exit")
                    {
                        Write(stream, "Bye.\r\n");
                        return;
                    }
                    Write(stream, Answer(input) + "> ");
                }
            }
        }

        private string Answer(string input)
        {
            if (input == "/")
                return SettingsText();
            if (input == "?")
                return "/ : show the settings\r\n<setting>:<value> : change a setting\r\nquit : end the session\r\n";
            int colon = input.IndexOf(':');
            if (colon > 0)
            {
                SetLanSetting(input.Substring(0, colon).Trim(), input.Substring(colon + 1).Trim());
                return "OK\r\n";
            }
            return input.Length == 0 ? "" : "Unknown command: " + input + "\r\n";
        }

        private string SettingsText()
        {
            StringBuilder text = new StringBuilder("===LAN Interface Settings===\r\n");
            lock (mLanSettings)
            {
                foreach (KeyValuePair<string, string> setting in mLanSettings)
                    text.AppendFormat("{0,-16}: {1}\r\n", setting.Key, setting.Value);
            }
            string[] controllers = Sessions().Select(s => s.RemoteAddress).ToArray();
            text.AppendFormat("{0,-16}: {1}\r\n", "Controllers", controllers.Length == 0 ? "no connections" : controllers[0]);
            foreach (string controller in controllers.Skip(1))
                text.AppendFormat("{0,-16}  {1}\r\n", "", controller);
            return text.ToString();
        }

        private static void Write(NetworkStream stream, string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        private static void StartThread(ThreadStart start)
        {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
