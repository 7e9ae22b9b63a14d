// Stand-in for an LC instrument (see Program.cs): a multisampler with a barcode reader. The reader's
// images are kept in the module (Images); the image download loads an image chunk by chunk into
// the module's local folder, from where the LAN card's FTP service (FtpService) serves it. Not a
// model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    public abstract partial class StandInModule
    {
        /// <summary>The items of a list of the module's own (LIST name), null if it has none.</summary>
        protected virtual IEnumerable<string> ListValues(string name)
        {
            return null;
        }

        /// <summary>A copy of the files the module holds.</summary>
        internal Dictionary<string, byte[]> FilesNow()
        {
            lock (Sync)
                return new Dictionary<string, byte[]>(Files);
        }
    }

    /// <summary>
    /// Multisampler with a barcode reader (option BARCODEREADER): LIST "~BCR_IMG_FS" lists the
    /// images ("path,size"); ~BCR:IMG:LOAD:CHUNKSIZE?; ~BCR:IMG:LOAD:FS? "path" starts a load and
    /// gives "chunk size,chunk count"; ~BCR:IMG:LOAD:FS "path",n loads chunk n into the local
    /// folder (events 31450 started, 31451 complete);
    /// ~BCR:IMG:LOAD:LOCALFILE? names the file of the last chunk; ~BCR:IMG:LOAD:ABRT;
    /// ACT:BCR:POWER? (31040 in operation). Prime solvents: PRIME:SOLV channel,time (three of them),
    /// PRIME:SOLV?. Multi-mode needle wash: WASH:MULTI with its 18 fields (channel, time, seat back
    /// flush, needle wash at the flush port and quoted name of three solvents, then the start
    /// condition's channel, seat back flush and needle wash), WASH:MULTI?. Transport alignment:
    /// TRAY:TYPE? (left and right tray code), TRAY:ALIG? ("x,theta" of the stored alignment),
    /// TRAY:SATR? n (tray n's dimensions, the second its y), NDLE:ALIG measures where the tray sits
    /// (TrayPosition), stores it and reports event 4260 after AlignmentTime.
    /// </summary>
    public sealed partial class MultisamplerModule : StandInModule
    {
        /// <summary>The folder of the loaded chunks, as the FTP service shows it.</summary>
        public const string LocalFolder = "/ram/G7167A_Local/";
        private int mLoaded;

        public MultisamplerModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            // initialized, as a sampler is once switched on
            NotReadyBits = 0;
            Options = "BARCODEREADER";
            ChunkSize = 1024;
            Images = new Dictionary<string, byte[]>();
            // the upload channel of the firmware that downloads images
            Channels.Add(new ChannelDef("UP", 1, 1024, 1, 256));
            // the signal monitor of its sample cooler and its sample handler
            Channels.Add(new ChannelDef("RDSIGMON", 4, 2048, 0, 0));
        }

        /// <summary>Whether the sampler is initialized; else it is not ready (bit 1), as right after it is switched on.</summary>
        public bool Initialized
        {
            get { return (NotReadyBits & NotInitialized) == 0; }
            set { lock (Sync) SetNotReady(NotInitialized, !value); }
        }

        /// <summary>The images the reader took, by their path on the reader.</summary>
        public Dictionary<string, byte[]> Images { get; private set; }

        public int ChunkSize { get; set; }

        /// <summary>The multi-mode needle wash as WASH:MULTI sets it.</summary>
        public string MultiWash { get; set; } = "1,10,1,0,\"Water\",2,20,0,1,\"ACN\",0,0,0,0,\"\",1,1,0";

        /// <summary>The prime solvents: channel and time (s) of each of the three.</summary>
        public int[] Prime { get; } = { 1, 30, 0, 0, 0, 0 };

        /// <summary>The commands the sampler accepted, in their order.</summary>
        public List<string> Received { get; } = new List<string>();

        /// <summary>Code of the left and the right tray (4: two well plates of 10 by 10 wells).</summary>
        public int[] Trays { get; } = { 4, 0 };

        /// <summary>Where the tray really sits: x (mm), y (mm), theta (degree).</summary>
        public double[] TrayPosition { get; } = { 0.25, 78.5, -0.1 };

        /// <summary>The stored alignment of the transport to the tray: x, y, theta.</summary>
        public double[] Alignment { get; } = { 0, 78, 0 };

        /// <summary>How long the transport alignment (NDLE:ALIG) takes: over a minute, as on a tray without plates.</summary>
        public TimeSpan AlignmentTime { get; set; } = TimeSpan.FromSeconds(61);

        protected override string Execute(string header, string argument)
        {
            string value = Answer(header, argument);
            if (value != null)
                Received.Add((header + " " + argument).Trim());
            return value;
        }

        private string Answer(string header, string argument)
        {
            switch (header)
            {
                case "ACT:BCR:POWER?": return "31040";
                case "WASH:MULTI?": return MultiWash;
                case "WASH:MULTI":
                    if (argument.Split(',').Length != 18)
                        throw new ArgumentException(argument);
                    MultiWash = argument;
                    return "";
                case "PRIME:SOLV?": return string.Join(",", Prime.Select(v => v.ToString(Invariant)));
                case "PRIME:SOLV":
                    {
                        string[] values = argument.Split(',');
                        if (values.Length != 6)
                            throw new ArgumentException(argument);
                        int[] prime = values.Select((v, i) => (int)Number(v, 0, i % 2 == 0 ? 3 : 999)).ToArray();
                        prime.CopyTo(Prime, 0);
                        return "";
                    }
                case "~BCR:IMG:LOAD:CHUNKSIZE?": return ChunkSize.ToString(Invariant);
                case "~BCR:IMG:LOAD:FS?":
                    {
                        byte[] image = Image(argument);
                        return image == null ? null : string.Format(Invariant, "{0},{1}", ChunkSize, (image.Length + ChunkSize - 1) / ChunkSize);
                    }
                case "~BCR:IMG:LOAD:FS":
                    {
                        int comma = argument.LastIndexOf(',');
                        byte[] image = comma < 0 ? null : Image(argument.Substring(0, comma));
                        if (image == null)
                            return null;
                        int chunk = (int)Number(argument.Substring(comma + 1), 0, (image.Length - 1) / ChunkSize);
                        byte[] data = image.Skip(chunk * ChunkSize).Take(ChunkSize).ToArray();
                        mLoaded++;
                        Files[LocalFolder + LocalFile] = data;
                        // loading a chunk takes the reader a while
                        After(500, () =>
                        {
                            Raise("EF", 31450, 0);
                            Raise("EF", 31451, 0);
                        });
                        return "";
                    }
                case "~BCR:IMG:LOAD:LOCALFILE?": return mLoaded == 0 ? Quote("") : Quote(LocalFile);
                case "~BCR:IMG:LOAD:ABRT": return "";
                case "TRAY:TYPE?": return string.Format(Invariant, "{0},{1}", Trays[0], Trays[1]);
                case "TRAY:ALIG?": return string.Format(Invariant, "{0:0.000000},{1:0.000000}", Alignment[0], Alignment[2]);
                case "TRAY:SATR?":
                    Number(argument.TrimEnd('!'), 1, 9);
                    return string.Format(Invariant, "0.000000,{0:0.000000},91.000000,0.000000,0.000000,0.000000,0.000000,0.000000,0.000000", Alignment[1]);
                case "NDLE:ALIG":
                    After((int)AlignmentTime.TotalMilliseconds, () =>
                    {
                        TrayPosition.CopyTo(Alignment, 0);
                        Raise("EF", 4260, 0);
                    });
                    return "";
                default: return Cooler(header, argument) ?? Service(header, argument) ?? Metering(header, argument) ?? Capillary(header, argument) ?? Cleaning(header, argument) ?? Needles(header, argument);
            }
        }

        private string LocalFile { get { return "LocalFile" + mLoaded.ToString(Invariant) + ".chunk"; } }

        private byte[] Image(string quotedPath)
        {
            byte[] image;
            return Images.TryGetValue(quotedPath.Trim().Trim('"'), out image) ? image : null;
        }

        protected override IEnumerable<string> ListValues(string name)
        {
            if (name == "RAWD:SIG")
                return MeterSignals();
            if (name == "~ODF:OBJECTDATA")
                return CapillaryObjects();
            if (name != "~BCR_IMG_FS")
                return null;
            return Images.Select(image => string.Format(Invariant, "{0},{1}", image.Key, image.Value.Length)).ToList();
        }

        private void After(int milliseconds, Action action)
        {
            System.Threading.Tasks.Task.Delay(milliseconds).ContinueWith(_ =>
            {
                lock (Sync)
                    action();
            });
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield break;
        }

        /// <summary>Its front door is closed (state 25048), and its sample handler's state (SampleHandler.cs).</summary>
        protected override IEnumerable<int> StateEvents()
        {
            yield return 25048;
            yield return mSamplerState;
        }
    }
}
