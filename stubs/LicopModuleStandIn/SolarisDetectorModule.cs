// Stand-in for an LC instrument (see Program.cs): a fluorescence detector with an HgXe lamp
// (G7123A/B), for the detector plug-in's lamp replacement and Solaris tests (its optics:
// SolarisDetectorModule.Optics.cs). It is not part of the default stack; a
// caller adds it to StandInServer.Modules before the program connects. It keeps its lamp and the
// lamp's data and answers from them; not a model of real hardware.
using System;
using System.Collections.Generic;

namespace LicopModuleStandIn
{
    /// <summary>
    /// The lamp LAMP 0/1 (its state machine: event 30100 off, 30101 on), the lamp's data LAMP:INFO?
    /// ("serial number",burn time in seconds,ignitions) and LAMP:SET "serial number",seconds[,ignitions],
    /// which the operator writes for a new lamp. The burn time grows while the lamp is on; each
    /// switch-on is an ignition.
    /// </summary>
    public sealed partial class SolarisDetectorModule : StandInModule
    {
        private const int LampStateOff = 30100, LampStateOn = 30101;
        private DateTime mLampOnSince;
        private double mBurnSeconds = 1800 * 3600;

        public SolarisDetectorModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
            Channels.Add(new ChannelDef("RDSIGMON", 4, 2048, 0, 0));
            Channels.Add(new ChannelDef("RAWD", 4, 8192, 0, 0));
            LampSerial = "HGXE-0001";
            Ignitions = 412;
        }

        public bool LampOn { get; private set; }
        public string LampSerial { get; private set; }
        public uint Ignitions { get; private set; }

        /// <summary>The lamp's burn time up to now.</summary>
        public TimeSpan BurnTime
        {
            get { lock (Sync) return TimeSpan.FromSeconds(mBurnSeconds + (LampOn ? (DateTime.UtcNow - mLampOnSince).TotalSeconds : 0)); }
        }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "LAMP":
                    bool on = Number(argument, 0, 1) == 1;
                    if (on != LampOn)
                    {
                        if (on)
                            Ignitions++;
                        else
                            mBurnSeconds += (DateTime.UtcNow - mLampOnSince).TotalSeconds;
                        mLampOnSince = DateTime.UtcNow;
                        LampOn = on;
                    }
                    Raise("ES", on ? LampStateOn : LampStateOff, 0);
                    return "";
                case "LAMP?": return LampOn ? "1" : "0";
                case "LAMP:INFO?":
                    return string.Format(Invariant, "{0},{1},{2}", Quote(LampSerial), (long)BurnTime.TotalSeconds, Ignitions);
                case "LAMP:SET":
                    string[] values = argument.Split(',');
                    string serialNumber = values[0].Trim();
                    if (values.Length < 2 || serialNumber.Length < 2 || serialNumber[0] != '"' || serialNumber[serialNumber.Length - 1] != '"')
                        throw new ArgumentException(argument);
                    double seconds = Number(values[1].Trim(), 0, uint.MaxValue);
                    uint ignitions = values.Length > 2 ? (uint)Number(values[2].Trim(), 0, 99999) : Ignitions;
                    LampSerial = serialNumber.Trim('"');
                    mBurnSeconds = seconds;
                    mLampOnSince = DateTime.UtcNow;
                    Ignitions = ignitions;
                    return "";
                default: return Optics(header, argument);
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "LAMP " + (LampOn ? "1" : "0");
            yield return "ACQM " + mMasterMode.ToString(Invariant);
        }
    }
}
