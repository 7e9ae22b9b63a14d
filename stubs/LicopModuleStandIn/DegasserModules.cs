// Stand-in for an LC instrument (see Program.cs): a pump with a vacuum degasser behind it, for the
// degasser plug-in. It is not part of the default stack; a caller adds it to
// StandInServer.Modules before the program connects. The pump tunnels the degasser's own serial
// protocol (DEGA:CONN, DEGA:WRIT, DEGA:READ); the degasser keeps its chamber pressure, pump
// voltage and valve opening and answers from them. Simple physics, not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace LicopModuleStandIn
{
    /// <summary>
    /// A pump (FLOW, PUMP) with a vacuum degasser on its degasser port. DEGA:CONN 1/0 connects the
    /// port; DEGA:WRIT "hex" passes degasser frames (ESC, four letters, CR, for some commands data
    /// and CR), DEGA:READ returns what the degasser answered since the last read, as hex pairs.
    /// </summary>
    public sealed class DegasserPumpModule : StandInModule
    {
        private readonly StringBuilder mOutput = new StringBuilder();

        public DegasserPumpModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
            Degasser = new VacuumDegasser();
        }

        public bool PumpOn { get; private set; }
        public double Flow { get; private set; }
        public bool DegasserConnected { get; private set; }
        public VacuumDegasser Degasser { get; private set; }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "PUMP":
                    PumpOn = Number(argument, 0, 1) == 1;
                    Raise("ES", PumpOn ? 2104 : 2100, 0);
                    return "";
                case "PUMP?": return PumpOn ? "1" : "0";
                case "FLOW": Flow = Number(argument, 0, 10); return "";
                case "FLOW?": return Flow.ToString("0.000", Invariant);
                case "DEGA:CONN":
                    DegasserConnected = Number(argument, 0, 1) == 1;
                    mOutput.Clear();
                    return "";
                case "DEGA:CONN?": return DegasserConnected ? "1" : "0";
                case "DEGA:WRIT":
                    if (!DegasserConnected)
                        throw new InvalidOperationException();
                    mOutput.Append(Degasser.Receive(FromHex(argument.Trim().Trim('"'))));
                    return "";
                case "DEGA:READ":
                    if (!DegasserConnected)
                        throw new InvalidOperationException();
                    string hex = string.Concat(mOutput.ToString().Select(c => ((int)c).ToString("X2", Invariant)));
                    mOutput.Clear();
                    return hex;
                default: return null;
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "FLOW " + Flow.ToString("0.000", Invariant);
            yield return "PUMP " + (PumpOn ? "1" : "0");
        }

        protected override void TickModule(DateTime now)
        {
            lock (Sync)
                Degasser.Tick(0.1);
        }

        private static string FromHex(string hex)
        {
            if (hex.Length % 2 != 0)
                throw new ArgumentException(hex);
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < hex.Length; i += 2)
                text.Append((char)int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            return text.ToString();
        }
    }

    /// <summary>
    /// The vacuum degasser: a chamber that the vacuum pump empties and the valve vents. Commands
    /// (ESC + name + CR): RDSN serial, RDVR version, RDPL on-time (h), PLRS resets it, RDPR
    /// pressure (Torr), RDTP temperature (°C), RDPV pump voltage (V), RDPC pump current (mA), RDVC
    /// valve current (mA), CTLP automatic pressure control, SETP manual control; with data (+ CR):
    /// PWMX "Annn" pump drive (0..800 = 0..24 V), "Bnnn"/"Cnnn"/"Dnnn" valve drive (0..800),
    /// WRSN serial. A reply is CR, the command's first letter, the value, CR.
    /// </summary>
    public sealed class VacuumDegasser
    {
        public const double Ambient = 740;
        private const double Floor = 30;
        private const double AutomaticTarget = 50;
        private string mPending = "";

        public VacuumDegasser()
        {
            Serial = "DG00000007";
            Pressure = Ambient;
            OnTime = 1234;
        }

        public string Serial { get; private set; }
        public double Pressure { get; private set; }
        public double PumpVoltage { get; private set; }
        /// <summary>Valve opening, 0 (closed) to 1 (open), the mean of its three drives.</summary>
        public double ValveOpening { get { return mValve.Average() / 800.0; } }
        public bool Automatic { get; private set; }
        public int OnTime { get; private set; }
        public double Temperature { get { return 25 + PumpVoltage * 0.5; } }

        private readonly int[] mValve = new int[3];

        /// <summary>Takes written characters and returns the replies of the complete frames.</summary>
        public string Receive(string data)
        {
            mPending += data;
            StringBuilder replies = new StringBuilder();
            while (true)
            {
                int start = mPending.IndexOf('\x1b');
                if (start < 0)
                {
                    mPending = "";
                    break;
                }
                int end = mPending.IndexOf('\r', start);
                if (end < 0)
                    break;
                string command = mPending.Substring(start + 1, end - start - 1);
                string rest = mPending.Substring(end + 1);
                string argument = null;
                if (command == "PWMX" || command == "WRSN")
                {
                    int dataEnd = rest.IndexOf('\r');
                    if (dataEnd < 0)
                        break;
                    argument = rest.Substring(0, dataEnd);
                    rest = rest.Substring(dataEnd + 1);
                }
                mPending = rest;
                string value = Command(command, argument);
                if (value != null)
                    replies.Append('\r').Append(command[0]).Append(value).Append('\r');
            }
            return replies.ToString();
        }

        /// <summary>Advances the chamber by seconds: pumping lowers the pressure, the open valve vents it.</summary>
        public void Tick(double seconds)
        {
            if (Automatic)
                PumpVoltage = Pressure > AutomaticTarget ? 12 : 0;
            Pressure -= (Pressure - Floor) * PumpVoltage / 8.0 * seconds;
            Pressure += (Ambient - Pressure) * ValveOpening * 5 * seconds;
        }

        /// <summary>The reply value of a command, null for one without a reply.</summary>
        private string Command(string command, string argument)
        {
            CultureInfo invariant = CultureInfo.InvariantCulture;
            switch (command)
            {
                case "RDSN": return Serial;
                case "RDVR": return "1.05";
                case "RDPL": return OnTime.ToString(invariant);
                case "RDPR": return ((int)Math.Round(Pressure)).ToString(invariant);
                case "RDTP": return Temperature.ToString("0.0", invariant);
                case "RDPV": return PumpVoltage.ToString("0.0", invariant);
                case "RDPC": return ((int)(PumpVoltage * 20)).ToString(invariant);
                case "RDVC": return ((int)(ValveOpening * 250)).ToString(invariant);
                case "PLRS": OnTime = 0; return null;
                case "CTLP": Automatic = true; return null;
                case "SETP": Automatic = false; return null;
                case "WRSN": Serial = argument.Trim(); return null;
                case "PWMX":
                    int drive;
                    if (argument.Length == 4 && int.TryParse(argument.Substring(1), NumberStyles.None, invariant, out drive) && drive <= 800)
                    {
                        if (argument[0] == 'A')
                            PumpVoltage = drive * 24.0 / 800;
                        else if (argument[0] >= 'B' && argument[0] <= 'D')
                            mValve[argument[0] - 'B'] = drive;
                    }
                    return null;
                default: return null;
            }
        }
    }
}
