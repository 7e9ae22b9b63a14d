// Stand-in for an LC instrument (see Program.cs): the FTP service of the LAN card. It serves the
// files the modules hold (StandInModule.Files, by their full path) for reading: anonymous login,
// passive mode, NLST of a folder and RETR of a file. Nothing can be written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LicopModuleStandIn
{
    public sealed class FtpService : IDisposable
    {
        private readonly StandInServer mServer;
        private readonly IPAddress mAddress;
        private readonly TcpListener mListener;
        private volatile bool mStopped;

        /// <summary>The service on the address and port (21 for the FTP clients of the program).</summary>
        public FtpService(StandInServer server, IPAddress address, int port)
        {
            mServer = server;
            mAddress = address;
            mListener = new TcpListener(address, port);
        }

        public int Port { get { return ((IPEndPoint)mListener.LocalEndpoint).Port; } }

        public void Start()
        {
            mListener.Start();
            new Thread(() =>
            {
                while (!mStopped)
                {
                    try
                    {
                        Socket client = mListener.AcceptSocket();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                    catch (SocketException)
                    {
                        return;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            mStopped = true;
            mListener.Stop();
        }

        private Dictionary<string, byte[]> AllFiles()
        {
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            foreach (StandInModule module in mServer.Modules)
                foreach (KeyValuePair<string, byte[]> file in module.FilesNow().Where(f => f.Key.StartsWith("/", StringComparison.Ordinal)))
                    files[file.Key] = file.Value;
            return files;
        }

        private void Serve(Socket client)
        {
            string folder = "/";
            TcpListener passive = null;
            using (NetworkStream stream = new NetworkStream(client, true))
            using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
            {
                Reply(stream, "220 LC module stand-in FTP service");
                string line;
                while (!mStopped && (line = reader.ReadLine()) != null)
                {
                    int space = line.IndexOf(' ');
                    string verb = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
                    string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
                    switch (verb)
                    {
                        // Any user name and password logs in here: PASS always answers 230, while
                        // FTP defines 530 for a login that is refused.
                        case "USER": Reply(stream, "331 Password required"); break;
                        case "PASS": Reply(stream, "230 Logged in"); break;
                        case "SYST": Reply(stream, "215 UNIX Type: L8"); break;
                        case "PWD": Reply(stream, "257 \"" + folder + "\""); break;
                        // CWD always answers 250, even for a folder that no file lies under, while
                        // FTP defines 550 for a folder that cannot be entered.
                        case "CWD": folder = Folder(Path(folder, argument)); Reply(stream, "250 OK"); break;
                        // CDUP goes straight to the root here, not to the parent folder as FTP
                        // defines it.
                        case "CDUP": folder = "/"; Reply(stream, "250 OK"); break;
                        case "TYPE": Reply(stream, "200 OK"); break;
                        case "PASV":
                            if (passive != null)
                                passive.Stop();
                            passive = new TcpListener(mAddress, 0);
                            passive.Start();
                            int port = ((IPEndPoint)passive.LocalEndpoint).Port;
                            Reply(stream, string.Format(CultureInfo.InvariantCulture, "227 Entering Passive Mode ({0},{1},{2})",
                                mAddress.ToString().Replace('.', ','), port / 256, port % 256));
                            break;
                        // LIST gives the same bare names as NLST here, not the fuller lines about
                        // each file that FTP servers give for LIST.
                        case "NLST":
                        case "LIST":
                            {
                                string path = Folder(argument.Length == 0 || argument.StartsWith("-") ? folder : Path(folder, argument));
                                string listing = string.Concat(AllFiles().Keys.Where(k => k.StartsWith(path, StringComparison.Ordinal) && k.IndexOf('/', path.Length) < 0)
                                    .Select(k => k.Substring(path.Length) + "\r\n"));
                                Send(stream, ref passive, Encoding.ASCII.GetBytes(listing));
                                break;
                            }
                        case "RETR":
                            {
                                byte[] data;
                                if (!AllFiles().TryGetValue(Path(folder, argument), out data))
                                    Reply(stream, "550 No such file");
                                else
                                    Send(stream, ref passive, data);
                                break;
                            }
                        case "SIZE":
                            {
                                byte[] data;
                                Reply(stream, AllFiles().TryGetValue(Path(folder, argument), out data) ? "213 " + data.Length : "550 No such file");
                                break;
                            }
                        case "QUIT": Reply(stream, "221 Bye"); return;
                        default: Reply(stream, "502 Not implemented"); break;
                    }
                }
            }
        }

        private static string Path(string folder, string argument)
        {
            return argument.StartsWith("/", StringComparison.Ordinal) ? argument : folder + argument;
        }

        private static string Folder(string path)
        {
            return path.EndsWith("/", StringComparison.Ordinal) ? path : path + "/";
        }

        private static void Send(NetworkStream control, ref TcpListener passive, byte[] data)
        {
            if (passive == null)
            {
                Reply(control, "425 Use PASV first");
                return;
            }
            Reply(control, "150 Opening data connection");
            using (Socket data_ = passive.AcceptSocket())
                data_.Send(data);
            passive.Stop();
            passive = null;
            Reply(control, "226 Transfer complete");
        }

        private static void Reply(NetworkStream stream, string line)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(line + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
