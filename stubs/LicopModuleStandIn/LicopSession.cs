// Stand-in for an LC instrument (see Program.cs): one LICOP session with one controller.
// Frames are a 2-byte total length (4-byte header included), a 2-byte socket and the payload, in
// network byte order. Socket 0xFFFF carries triggers (socket + count): the controller grants the
// stand-in messages to send, the stand-in grants the controller one message for each one it took.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LicopModuleStandIn
{
    internal sealed class LicopSession
    {
        private const byte ConfigSocket = 1;
        private const byte EventSocket = 2;
        private const byte OpenSocket = 3;
        private const ushort TriggerSocket = 0xFFFF;
        private const string ProtocolVersion = "B.03.00";

        private static readonly byte[] TlsRequest = { 0, 6, (byte)'T', (byte)'L', (byte)'S', (byte)'0' };
        private static readonly byte[] TlsDenied = { 0, 6, (byte)'N', (byte)'U', (byte)'C', (byte)'0' };
        private static readonly byte[] RedCard = { 0, 6, 0xFF, 0xFF, 0xFF, 0xFF };

        private readonly StandInServer mServer;
        private readonly Socket mSocket;
        private readonly NetworkStream mStream;
        private readonly object mLock = new object();
        private readonly Dictionary<ushort, OpenChannel> mChannels = new Dictionary<ushort, OpenChannel>();
        private readonly Dictionary<ushort, int> mCredits = new Dictionary<ushort, int>();
        private readonly Dictionary<ushort, Queue<byte[]>> mPending = new Dictionary<ushort, Queue<byte[]>>();
        private ushort mNextSocket = 16;
        private volatile bool mClosed;

        public LicopSession(StandInServer server, Socket socket)
        {
            mServer = server;
            mSocket = socket;
            mStream = new NetworkStream(socket);
            RemoteAddress = ((IPEndPoint)socket.RemoteEndPoint).Address.ToString();
        }

        public string RemoteAddress { get; private set; }

        public void Run()
        {
            byte[] hello = ReadExactly(6);
            if (hello.SequenceEqual(TlsRequest))
            {
                WriteRaw(TlsDenied);
                hello = ReadExactly(6);
            }
            if (!hello.SequenceEqual(RedCard))
                return;
            WriteRaw(RedCard.Concat(new byte[] { 0, ConfigSocket, 0, EventSocket, 0, OpenSocket }).ToArray());
            foreach (ushort socket in new ushort[] { ConfigSocket, EventSocket, OpenSocket })
                mCredits[socket] = 0;

            mServer.Attach(this);
            using (new Timer(_ => Heartbeat(), null, 1000, 1000))
            {
                try
                {
                    while (!mClosed)
                    {
                        byte[] header = ReadExactly(4);
                        int length = (header[0] << 8) | header[1];
                        ushort socket = (ushort)((header[2] << 8) | header[3]);
                        Handle(socket, ReadExactly(length - 4));
                    }
                }
                finally
                {
                    Close();
                }
            }
        }

        public void Close()
        {
            mClosed = true;
            mServer.Detach(this);
            mSocket.Close();
        }

        /// <summary>Sends data to each open instance of a module's channel in this session.</summary>
        public void SendToChannel(StandInModule module, string channel, byte[] data)
        {
            ushort[] sockets;
            lock (mLock)
                sockets = mChannels.Where(c => c.Value.Module == module && c.Value.Name == channel).Select(c => c.Key).ToArray();
            foreach (ushort socket in sockets)
                Send(socket, data);
        }

        /// <summary>Sends a message on a socket once the controller has granted one.</summary>
        public void Send(ushort socket, byte[] data)
        {
            lock (mLock)
            {
                if (!mCredits.ContainsKey(socket))
                    return;
                if (mCredits[socket] > 0)
                {
                    mCredits[socket]--;
                    WriteFrame(socket, data);
                }
                else
                {
                    if (!mPending.ContainsKey(socket))
                        mPending[socket] = new Queue<byte[]>();
                    mPending[socket].Enqueue(data);
                }
            }
        }

        private void Handle(ushort socket, byte[] payload)
        {
            if (socket == TriggerSocket)
            {
                AddCredits(payload);
                return;
            }

            if (socket == ConfigSocket)
                Send(socket, Configure(payload));
            else if (socket == OpenSocket)
                OpenOrClose(payload);
            else
            {
                OpenChannel channel;
                lock (mLock)
                    mChannels.TryGetValue(socket, out channel);
                if (channel != null)
                    channel.Module.Receive(this, channel.Name, socket, payload);
            }

            // One message taken: the controller may send the next one.
            lock (mLock)
                WriteFrame(TriggerSocket, new byte[] { (byte)(socket >> 8), (byte)socket, 1 });
        }

        private void AddCredits(byte[] payload)
        {
            lock (mLock)
            {
                for (int i = 0; i + 2 < payload.Length; i += 3)
                {
                    ushort socket = (ushort)((payload[i] << 8) | payload[i + 1]);
                    if (payload[i + 2] == 0 || !mCredits.ContainsKey(socket))
                        continue;
                    mCredits[socket] += payload[i + 2];
                    Queue<byte[]> queue;
                    if (mPending.TryGetValue(socket, out queue))
                    {
                        while (queue.Count > 0 && mCredits[socket] > 0)
                        {
                            mCredits[socket]--;
                            WriteFrame(socket, queue.Dequeue());
                        }
                    }
                }
            }
        }

        /// <summary>Version, controller, timeout, module and channel descriptor requests.</summary>
        private byte[] Configure(byte[] request)
        {
            Reader reader = new Reader(request);
            byte command = reader.Byte();
            IList<StandInModule> modules = mServer.Modules;
            switch (command)
            {
                case 16: // controller timeout, echoed
                    return request;
                case 17:
                    return new Writer().Byte(17).String(ProtocolVersion).ToArray();
                case 8:
                    return new Writer().Byte(8).Byte(4).Byte((byte)mServer.SessionCount).UInt16(512).ToArray();
                case 1:
                case 24:
                    return modules.Count == 0 ? Error(8) : ModuleDescriptor(command, modules[0]);
                case 2:
                case 25:
                    {
                        StandInModule previous = mServer.FindModule(reader.String(), reader.String());
                        int index = modules.IndexOf(previous);
                        return index < 0 || index + 1 >= modules.Count ? Error(8) : ModuleDescriptor(command, modules[index + 1]);
                    }
                case 18:
                case 19:
                    return Error(8); // no slave modules
                case 4:
                case 5:
                    {
                        string type = reader.String(), serial = reader.String();
                        StandInModule module = mServer.FindModule(type, serial);
                        if (module == null)
                            return new Writer().Byte(14).UInt16(9).Byte(command).String(type).String(serial).ToArray();
                        int index = 0;
                        if (command == 5)
                        {
                            string previous = reader.String();
                            index = module.Channels.FindIndex(c => c.Name == previous) + 1;
                        }
                        if (index <= 0 && command == 5 || index >= module.Channels.Count)
                            return Error(6);
                        ChannelDef channel = module.Channels[index];
                        return channel.Describe(new Writer().Byte(command).String(type).String(serial)).ToArray();
                    }
                default:
                    return new Writer().Byte(14).UInt16(2).Byte(command).ToArray();
            }
        }

        private void OpenOrClose(byte[] request)
        {
            Reader reader = new Reader(request);
            byte command = reader.Byte();
            switch (command)
            {
                case 9:
                    {
                        string type = reader.String(), serial = reader.String(), name = reader.String();
                        StandInModule module = mServer.FindModule(type, serial);
                        ChannelDef channel = module == null ? null : module.Channels.FirstOrDefault(c => c.Name == name);
                        if (channel == null)
                        {
                            Send(OpenSocket, new Writer().Byte(14).UInt16((ushort)(module == null ? 9 : 5)).Byte(9)
                                .String(type).String(serial).String(name).ToArray());
                            return;
                        }
                        ushort socket;
                        lock (mLock)
                        {
                            socket = mNextSocket++;
                            mChannels[socket] = new OpenChannel(module, name);
                            mCredits[socket] = 0;
                        }
                        Send(OpenSocket, channel.Describe(new Writer().Byte(9).String(type).String(serial)).UInt16(socket).ToArray());
                        module.Opened(this, name, socket);
                        return;
                    }
                case 10:
                    {
                        ushort socket = reader.UInt16();
                        bool known;
                        lock (mLock)
                        {
                            known = mChannels.Remove(socket);
                            mCredits.Remove(socket);
                            mPending.Remove(socket);
                        }
                        Send(OpenSocket, known ? new Writer().Byte(10).UInt16(socket).ToArray()
                                               : new Writer().Byte(14).UInt16(12).Byte(10).UInt16(socket).ToArray());
                        return;
                    }
                case 11:
                case 23:
                    {
                        Writer reply = new Writer().Byte(command).UInt16(ConfigSocket).UInt16(EventSocket).UInt16(OpenSocket);
                        lock (mLock)
                        {
                            foreach (ushort socket in mChannels.Keys)
                                reply.UInt16(socket);
                        }
                        Send(OpenSocket, reply.ToArray());
                        return;
                    }
                case 7: // the controller ends the session
                    mClosed = true;
                    return;
                default:
                    Send(OpenSocket, new Writer().Byte(14).UInt16(2).Byte(command).ToArray());
                    return;
            }
        }

        private static byte[] ModuleDescriptor(byte command, StandInModule module)
        {
            Writer reply = new Writer().Byte(command).String(module.Type).String(module.Serial);
            if (command == 24 || command == 25)
                reply.Byte(0);
            return reply.ToArray();
        }

        private static byte[] Error(ushort code)
        {
            return new Writer().Byte(14).UInt16(code).ToArray();
        }

        private void Heartbeat()
        {
            if (mClosed)
                return;
            try
            {
                lock (mLock)
                    WriteFrame(TriggerSocket, new byte[] { 0, ConfigSocket, 0 });
            }
            catch (Exception)
            {
                Close();
            }
        }

        private void WriteFrame(ushort socket, byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 4];
            frame[0] = (byte)(frame.Length >> 8);
            frame[1] = (byte)frame.Length;
            frame[2] = (byte)(socket >> 8);
            frame[3] = (byte)socket;
            Array.Copy(payload, 0, frame, 4, payload.Length);
            WriteRaw(frame);
        }

        private void WriteRaw(byte[] data)
        {
            lock (mLock)
                mStream.Write(data, 0, data.Length);
        }

        private byte[] ReadExactly(int count)
        {
            byte[] data = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = mStream.Read(data, read, count - read);
                if (n == 0)
                    throw new SocketException((int)SocketError.ConnectionReset);
                read += n;
            }
            return data;
        }

        private sealed class OpenChannel
        {
            public OpenChannel(StandInModule module, string name)
            {
                Module = module;
                Name = name;
            }

            public readonly StandInModule Module;
            public readonly string Name;
        }
    }

    /// <summary>Builds a protocol message: big-endian numbers, zero-terminated ASCII strings.</summary>
    internal sealed class Writer
    {
        private readonly List<byte> mData = new List<byte>();

        public Writer Byte(byte value) { mData.Add(value); return this; }

        public Writer UInt16(ushort value) { mData.Add((byte)(value >> 8)); mData.Add((byte)value); return this; }

        public Writer String(string value) { mData.AddRange(Encoding.ASCII.GetBytes(value)); mData.Add(0); return this; }

        public byte[] ToArray() { return mData.ToArray(); }
    }

    /// <summary>Reads a protocol message written as <see cref="Writer"/> writes it.</summary>
    internal sealed class Reader
    {
        private readonly byte[] mData;
        private int mIndex;

        public Reader(byte[] data) { mData = data; }

        public byte Byte() { return mData[mIndex++]; }

        public ushort UInt16() { mIndex += 2; return (ushort)((mData[mIndex - 2] << 8) | mData[mIndex - 1]); }

        public string String()
        {
            int end = Array.IndexOf(mData, (byte)0, mIndex);
            if (end < 0)
                end = mData.Length;
            string value = Encoding.ASCII.GetString(mData, mIndex, end - mIndex);
            mIndex = Math.Min(end + 1, mData.Length);
            return value;
        }
    }
}
