// Stand-in for an LC instrument (see Program.cs): what all modules of the stand-in share. A module
// answers text commands on its IN channel from its own state ("RA 0000 <echo> <value>" or
// "RE <code> <echo>"), reports state and feedback events on EV, lists on LI and DI, actual values
// on MO, takes files on FI and firmware on LD.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace LicopModuleStandIn
{
    /// <summary>A channel a module offers: its name and buffers (count and size, out and in).</summary>
    internal sealed class ChannelDef
    {
        public ChannelDef(string name, byte outBuffers, ushort outSize, byte inBuffers, ushort inSize)
        {
            Name = name;
            OutBuffers = outBuffers;
            OutSize = outSize;
            InBuffers = inBuffers;
            InSize = inSize;
        }

        public readonly string Name;
        public readonly byte OutBuffers, InBuffers;
        public readonly ushort OutSize, InSize;

        public Writer Describe(Writer writer)
        {
            return writer.String(Name).Byte(OutBuffers).UInt16(OutSize).Byte(InBuffers).UInt16(InSize);
        }
    }

    public abstract partial class StandInModule
    {
        protected const int NotInitialized = 1;
        protected static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        private const int FileBlock = 4096;

        protected readonly StandInServer Server;
        protected readonly object Sync = new object();
        private readonly List<string> mErrors = new List<string>();
        private readonly Dictionary<ushort, FileTransfer> mTransfers = new Dictionary<ushort, FileTransfer>();
        private readonly List<byte> mFirmwareImage = new List<byte>();
        private DateTime mLastFirmwareBlock;
        private DateTime mNextActuals;

        protected StandInModule(StandInServer server, string type, string serial)
        {
            Server = server;
            Type = type;
            Serial = serial;
            Firmware = "B.06.42";
            Build = "0042";
            Family = "1260";
            Options = "";
            NotReadyBits = NotInitialized;
            Files = new Dictionary<string, byte[]>();
            Counters = new Dictionary<string, double>();
            Channels = new List<ChannelDef>
            {
                new ChannelDef("IN", 1, 512, 1, InputSize),
                new ChannelDef("EV", 4, 256, 0, 0),
                new ChannelDef("MO", 2, 512, 0, 0),
                new ChannelDef("LI", 4, 2048, 0, 0),
                new ChannelDef("DI", 4, 2048, 0, 0),
                new ChannelDef("FI", 1, FileBlock, 1, FileBlock),
                new ChannelDef("LD", 0, 0, 1, 1024),
            };
        }

        public string Type { get; private set; }
        public string Serial { get; private set; }
        public string Identifier { get { return Type + ":" + Serial; } }
        public string Firmware { get; set; }
        public string Build { get; set; }
        public string Family { get; set; }
        public string Options { get; set; }
        public bool InError { get; private set; }
        public int NotReadyBits { get; protected set; }
        /// <summary>The lock bits a controller set with OCPY (RLSE clears them).</summary>
        public int Occupied { get; private set; }
        /// <summary>Files written over FI, by name.</summary>
        public Dictionary<string, byte[]> Files { get; private set; }
        /// <summary>Early maintenance counters by ID (DIAG:LIST "CNT").</summary>
        public Dictionary<string, double> Counters { get; private set; }
        /// <summary>Firmware download state as LOAD:STAT? reports it: 0 done, 1 erasing, 2 programming, 3 verifying, 4 failed.</summary>
        public int LoadState { get; private set; }
        public byte[] FirmwareImage { get { lock (Sync) return mFirmwareImage.ToArray(); } }
        internal List<ChannelDef> Channels { get; private set; }

        internal void Opened(LicopSession session, string channel, ushort socket)
        {
            if (channel != "EV")
                return;
            lock (Sync)
            {
                session.Send(socket, Event("ES", InError ? 102 : 107, 0));
                session.Send(socket, Event("ES", NotReadyBits == 0 ? 109 : 108, 0));
                session.Send(socket, Event("ES", 113, 0));
                session.Send(socket, Event("ES", 111, 0));
                session.Send(socket, Event("EC", 10, 0));
                foreach (int state in StateEvents())
                    session.Send(socket, Event("ES", state, 0));
            }
        }

        internal void Receive(LicopSession session, string channel, ushort socket, byte[] data)
        {
            switch (channel)
            {
                case "IN":
                    List<KeyValuePair<string, byte[]>> followUps = new List<KeyValuePair<string, byte[]>>();
                    string reply = Command(Encoding.UTF8.GetString(data).Trim(), followUps);
                    session.Send(socket, Encoding.ASCII.GetBytes(reply));
                    foreach (KeyValuePair<string, byte[]> followUp in followUps)
                        session.SendToChannel(this, followUp.Key, followUp.Value);
                    break;
                case "FI":
                    session.Send(socket, File(socket, data));
                    break;
                case "LD":
                    lock (Sync)
                    {
                        if (LoadState == 1 || LoadState == 2)
                        {
                            LoadState = 2;
                            mFirmwareImage.AddRange(data);
                            mLastFirmwareBlock = DateTime.UtcNow;
                        }
                    }
                    break;
                case "TR":
                    lock (Sync)
                        Trace(Encoding.UTF8.GetString(data).Trim());
                    break;
            }
        }

        /// <summary>A command on the trace channel (TR) of a module that offers it; what it traces goes out on TR.</summary>
        protected virtual void Trace(string command)
        {
        }

        internal void Tick(DateTime now)
        {
            lock (Sync)
            {
                // A download is complete once no block came for half a second; verifying takes a tick,
                // then the module restarts on the main firmware it received.
                if (LoadState == 3)
                {
                    LoadState = 0;
                    RestartOnFirmware();
                }
                if (LoadState == 2 && now - mLastFirmwareBlock > TimeSpan.FromMilliseconds(500))
                    LoadState = 3;
            }
            TickModule(now);
            lock (Sync)
                TickSignalMonitor(now);
            TickRawData(now);
            if (now >= mNextActuals)
            {
                mNextActuals = now.AddMilliseconds(500);
                string actuals = Monitored(Actuals());
                if (actuals != null)
                    Server.SendToAll(this, "MO", Encoding.ASCII.GetBytes(actuals));
            }
        }

        /// <summary>Handles one command and returns the reply line; list data goes to the follow-ups.</summary>
        private string Command(string command, List<KeyValuePair<string, byte[]>> followUps)
        {
            // A command line of several commands joined by ';' (none quoted) runs command by command (Monitor's Commands); a command may end in '!' (cler!).
            int space = command.Contains(";") && !command.Contains("\"") && !command.Contains("'") ? -1 : command.IndexOf(' ');
            string header = (space < 0 ? command : command.Substring(0, space)).ToUpperInvariant().TrimEnd('!');
            string argument = space < 0 ? "" : command.Substring(space + 1).Trim();
            string echo = header.TrimEnd('?');
            try
            {
                string value;
                lock (Sync)
                    value = Common(header, argument, followUps) ?? Execute(header, argument) ?? UnitCommand(header, argument) ?? Method(header, argument) ?? RemoteServices(header, argument);
                if (value == null)
                    return "RE 0001 " + echo;
                // A line of several commands that answer carries each one's echo itself (Commands).
                return value.Length == 0 ? "RA 0000 " + echo : space < 0 && header.Contains(";") ? "RA 0000 " + value : "RA 0000 " + echo + " " + value;
            }
            catch (ArgumentException)
            {
                return "RE 0002 " + echo;
            }
            catch (InvalidOperationException)
            {
                return "RE 0003 " + echo;
            }
            catch (NotSupportedException)
            {
                return "RE 0501 " + echo;
            }
        }

        private string Common(string header, string argument, List<KeyValuePair<string, byte[]>> followUps)
        {
            switch (header)
            {
                case "REV?": return Quote(Firmware);
                case "BLDN?": return Quote(Build);
                case "FAM?": return Quote(Family);
                case "OPT?": return Quote(Options);
                case "OTYP?":
                case "ITYP?":
                case "TYPE?": return Quote(Type);
                case "SER?": return Quote(Serial);
                case "MOMO?": return "0";
                case "SIM?": return "1";
                case "BOOT:STAT?": return Quote("MAIN");
                case "LAN:MAC?": return Quote(Server.LanSetting("MAC Address"));
                case "LAN:IP?": return Quote(Server.LanSetting("IP Address"));
                case "LAN:SM?": return Quote(Server.LanSetting("Subnet Mask"));
                case "LAN:GW?": return Quote(Server.LanSetting("Default Gateway"));
                case "LAN:NAME?": return Quote(Server.LanSetting("Host Name"));
                case "LAN:IP": return SetLan("IP Address", argument);
                case "LAN:SM": return SetLan("Subnet Mask", argument);
                case "LAN:GW": return SetLan("Default Gateway", argument);
                case "LAN:NAME": return SetLan("Host Name", argument);
                case "ACT:NRDY?": return NotReadyBits.ToString(Invariant);
                case "ACT:LRDY?": return "0,0,0," + NotReadyBits.ToString(Invariant);
                case "OCPY":
                    Occupied = (int)Number(argument, 0, int.MaxValue);
                    return "";
                case "OCPY?":
                case "AOCP?":
                    return Occupied.ToString(Invariant);
                case "RLSE":
                    Occupied &= ~(int)Number(argument, 0, int.MaxValue);
                    return "";
                case "CLER":
                    InError = Faulted;
                    Raise("ES", InError ? 102 : 107, 0);
                    return "";
                case "INIT":
                    ScheduleInitialized();
                    return "";
                case "LIST":
                    followUps.AddRange(Lists(argument.Trim('"', '\'').Trim()).Select(l => new KeyValuePair<string, byte[]>("LI", Encoding.ASCII.GetBytes(l))));
                    return argument;
                case "DIAG:LIST":
                    {
                        // Several buffers ("A, B"): each but the last ends on DIE, the last on DIX.
                        string[] names = argument.Trim('"', '\'').Split(',').Select(n => n.Trim()).ToArray();
                        for (int i = 0; i < names.Length; i++)
                            followUps.AddRange(DiagnosisMessages(names[i]).Select(m => new KeyValuePair<string, byte[]>("DI", Encoding.ASCII.GetBytes(i < names.Length - 1 && m.StartsWith("DIX") ? "DIE" + m.Substring(3) : m))));
                        return "";
                    }
                case "DIAG:CRST":
                    {
                        // DIAG:CRST "ID", value: sets an early maintenance counter (0 resets it).
                        string[] parts = argument.Split(',');
                        string id = parts[0].Trim().Trim('"');
                        if (parts.Length != 2 || !Counters.ContainsKey(id))
                            throw new ArgumentException(argument);
                        Counters[id] = Number(parts[1].Trim(), 0, double.MaxValue);
                        return "";
                    }
                case "LOAD:RSET":
                    LoadState = 1;
                    mFirmwareImage.Clear();
                    return "";
                case "LOAD:STAT?":
                    return LoadState + ",0";
                default:
                    return Monitor(header, argument, followUps);
            }
        }

        /// <summary>The module's own commands: the reply's value, "" for none, null if unknown.</summary>
        protected abstract string Execute(string header, string argument);

        /// <summary>The module's setpoints as "KEY value" items of the HOME list.</summary>
        protected abstract IEnumerable<string> HomeValues();

        /// <summary>The values of a module test's result buffer (DIAG:LIST name), null if there is none.</summary>
        protected virtual IList<double> TestBuffer(string name)
        {
            return null;
        }

        /// <summary>The text of a diagnosis buffer (DIAG:LIST name) that holds lines of its own, null if there is none.</summary>
        protected virtual string TestText(string name)
        {
            return null;
        }

        /// <summary>
        /// A module test's result buffer (DIAG:LIST name) as rows ("v1,v2,..."), with the x axis
        /// its header gives (start, spacing); null if there is none. By default the TestBuffer values.
        /// </summary>
        protected virtual DiagBuffer TestRows(string name)
        {
            IList<double> values = TestBuffer(name);
            return values == null ? null : new DiagBuffer(values.Select(v => v.ToString("0.000", Invariant)), 0, 0);
        }

        /// <summary>The module's own state events (ES codes) a controller gets when it opens the EV channel.</summary>
        protected virtual IEnumerable<int> StateEvents()
        {
            yield break;
        }

        protected virtual string Actuals()
        {
            return null;
        }

        protected virtual void TickModule(DateTime now)
        {
        }

        /// <summary>A fault persists that keeps the module in error through CLER.</summary>
        protected virtual bool Faulted { get { return false; } }

        /// <summary>Reports an error: error event, error state, entry in the error log.</summary>
        protected void RaiseError(int code, long parameter)
        {
            InError = true;
            mErrors.Insert(0, string.Format(Invariant, "{0},{1},{2}", UnixNow(), code, parameter));
            Raise("EE", code, parameter);
            Raise("ES", 102, 0);
        }

        protected void SetNotReady(int bit, bool set)
        {
            int before = NotReadyBits;
            NotReadyBits = set ? NotReadyBits | bit : NotReadyBits & ~bit;
            if ((before == 0) != (NotReadyBits == 0))
                Raise("ES", NotReadyBits == 0 ? 109 : 108, 0);
        }

        /// <summary>Sends an event "type code unix-seconds param" on EV to every controller.</summary>
        protected void Raise(string type, int code, long parameter)
        {
            Server.SendToAll(this, "EV", Event(type, code, parameter));
        }

        protected static double Number(string argument, double min, double max)
        {
            double value;
            if (!double.TryParse(argument, NumberStyles.Float, Invariant, out value) || double.IsNaN(value) || value < min || value > max)
                throw new ArgumentException(argument);
            return value;
        }

        protected static string Quote(string text)
        {
            return "\"" + text + "\"";
        }

        private static byte[] Event(string type, int code, long parameter)
        {
            return Encoding.ASCII.GetBytes(string.Format(Invariant, "{0} {1:D5} {2} {3}", type, code, UnixNow(), parameter));
        }

        private static long UnixNow()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        private string SetLan(string key, string value)
        {
            Server.SetLanSetting(key, value.Trim('"', '\''));
            return "";
        }

        /// <summary>Takes the revision and build that the received file's header (its "Key: Value" lines up to an empty line) names for a main system.</summary>
        private void RestartOnFirmware()
        {
            Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in Encoding.ASCII.GetString(mFirmwareImage.Take(4096).ToArray()).Split('\n').Select(l => l.TrimEnd('\r')).TakeWhile(l => l.Contains(":")))
                header[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).Trim();
            string system, revision, build;
            if (!header.TryGetValue("System", out system) || !system.Equals("Main", StringComparison.OrdinalIgnoreCase) || !header.TryGetValue("Revision", out revision))
                return;
            Firmware = revision;
            if (header.TryGetValue("Build", out build))
                Build = build;
        }

        private void ScheduleInitialized()
        {
            new System.Threading.Timer(_ =>
            {
                lock (Sync)
                {
                    SetNotReady(NotInitialized, false);
                    Raise("EF", 600, 0);
                }
            }).Change(300, System.Threading.Timeout.Infinite);
        }

        /// <summary>LI messages: one a table, "LIC" while more follow, "LIX" for the last; each item ends in ";".</summary>
        private IEnumerable<string> Lists(string names)
        {
            List<KeyValuePair<string, string[]>> tables = new List<KeyValuePair<string, string[]>>();
            foreach (string name in names == "*" ? new[] { "HOME", "SYS" } : names.Split(','))
            {
                if (name == "HOME")
                    tables.Add(new KeyValuePair<string, string[]>(name, HomeValues().ToArray()));
                else if (name == "SYS")
                    tables.Add(new KeyValuePair<string, string[]>(name, new[] { "SER " + Quote(Serial), "REV " + Quote(Firmware) }));
                else
                    tables.Add(new KeyValuePair<string, string[]>(name, (OdfValues(name) ?? ListValues(name) ?? ClusterValues(name) ?? new string[0]).ToArray()));
            }
            for (int i = 0; i < tables.Count; i++)
                yield return (i + 1 == tables.Count ? "LIX " : "LIC ") + tables[i].Key + "\n" + string.Concat(tables[i].Value.Select(v => v + ";"));
        }

        /// <summary>
        /// The DI messages of a diagnosis buffer, each within the channel's message size (2048):
        /// a long buffer goes as DIE (header), DIC parts and DIX (header again) last.
        /// </summary>
        private IEnumerable<string> DiagnosisMessages(string name)
        {
            string[] lines = Diagnosis(name).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> chunks = new List<string>();
            StringBuilder chunk = new StringBuilder();
            foreach (string row in lines.Skip(1))
            {
                if (chunk.Length > 0 && chunk.Length + row.Length > 1900)
                {
                    chunks.Add(chunk.ToString());
                    chunk.Clear();
                }
                chunk.Append(row).Append('\n');
            }
            chunks.Add(chunk.ToString());
            for (int i = 0; i < chunks.Count; i++)
                yield return (i == chunks.Count - 1 ? lines[0] : i == 0 ? "DIE" + lines[0].Substring(3) : string.Format(Invariant, "DIC {0:0000} {1}:", i, name)) + "\n" + chunks[i];
        }

        /// <summary>The DI message of a diagnosis buffer: counters ("ID,0,value,limit"), a test's rows, ERR or ERR2; LS names the buffers.</summary>
        private string Diagnosis(string name)
        {
            DiagBuffer buffer = TestRows(name);
            StringBuilder text = new StringBuilder(string.Format(Invariant, "DIX {0},0,0,{1},{2},{3}\n", name,
                buffer == null ? 0 : buffer.XSpace, buffer == null ? 0 : buffer.XStart, buffer == null ? 0 : 1));
            if (name == "CNT")
            {
                foreach (KeyValuePair<string, double> counter in Counters)
                    text.AppendFormat(Invariant, "{0},0,{1:0},{2}\n", counter.Key, counter.Value, 1000000);
            }
            else if (TestText(name) != null)
                text.Append(TestText(name));
            else if (buffer != null)
            {
                foreach (string row in buffer.Rows)
                    text.Append(row).Append('\n');
            }
            else if (name == "LS")
                text.Append("CNT\nERR\nERR2\n");
            else if (name == "ERR" && mErrors.Count > 0)
                text.Append(mErrors[0]).Append('\n');
            else if (name == "ERR2")
            {
                foreach (string error in mErrors)
                    text.Append(error).Append(",0\n");
                text.Append("0,0,0,0\n");
            }
            return text.ToString();
        }

        /// <summary>
        /// The file protocol on FI: 6 version, 1 write request, 2 read request, 3 data block, 4
        /// acknowledge, 5 error; blocks are 4096 bytes at most, a shorter one ends the file.
        /// </summary>
        private byte[] File(ushort socket, byte[] data)
        {
            lock (Sync)
            {
                FileTransfer transfer;
                mTransfers.TryGetValue(socket, out transfer);
                switch (data[0])
                {
                    case 6:
                        return new byte[] { 6, 0, 1 };
                    case 1:
                        mTransfers[socket] = new FileTransfer(FileName(data), new byte[0]);
                        return new byte[] { 4, 0, 0 };
                    case 3:
                        if (transfer == null)
                            return new byte[] { 5, 0, 4 };
                        transfer.Data.AddRange(data.Skip(3));
                        if (data.Length < FileBlock)
                        {
                            Files[transfer.Name] = transfer.Data.ToArray();
                            mTransfers.Remove(socket);
                        }
                        return new byte[] { 4, data[1], data[2] };
                    case 2:
                        {
                            string name = FileName(data);
                            if (!Files.ContainsKey(name))
                                return new byte[] { 5, 0, 2 };
                            transfer = new FileTransfer(name, Files[name]);
                            mTransfers[socket] = transfer;
                            return transfer.NextBlock(FileBlock);
                        }
                    case 4:
                        if (transfer == null)
                            return new byte[] { 5, 0, 5 };
                        return transfer.NextBlock(FileBlock);
                    default:
                        return new byte[] { 5, 0, 6 };
                }
            }
        }

        private static string FileName(byte[] request)
        {
            int end = Array.IndexOf(request, (byte)0, 1);
            return Encoding.ASCII.GetString(request, 1, (end < 0 ? request.Length : end) - 1);
        }

        /// <summary>A module test's result buffer: its rows and the x axis of its header.</summary>
        protected sealed class DiagBuffer
        {
            public DiagBuffer(IEnumerable<string> rows, long xStart, long xSpace)
            {
                Rows = rows.ToList();
                XStart = xStart;
                XSpace = xSpace;
            }

            public readonly IList<string> Rows;
            public readonly long XStart, XSpace;
        }

        private sealed class FileTransfer
        {
            private int mSequence;
            private int mOffset;

            public FileTransfer(string name, byte[] data)
            {
                Name = name;
                Data = new List<byte>(data);
            }

            public readonly string Name;
            public readonly List<byte> Data;

            public byte[] NextBlock(int blockSize)
            {
                mSequence++;
                int count = Math.Min(blockSize - 3, Data.Count - mOffset);
                byte[] block = new byte[count + 3];
                block[0] = 3;
                block[1] = (byte)(mSequence >> 8);
                block[2] = (byte)mSequence;
                Data.CopyTo(mOffset, block, 3, count);
                mOffset += count;
                return block;
            }
        }
    }
}
