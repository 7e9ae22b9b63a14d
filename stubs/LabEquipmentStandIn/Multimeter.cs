// Stand-in for the LAN digital multimeter of the CE final tests (part 032), a device this machine
// lacks. It speaks SCPI lines: *RST, *IDN?, SYSTEM:ERROR? (its error queue: unknown commands),
// CONF:VOLT:DC, VOLT:NPLCYCLES, SAMPLE:COUNT and READ? (SAMPLE:COUNT readings of its input
// voltage, comma-separated, in the form -000.900000E+00, each integrated over VOLT:NPLCYCLES
// cycles of a 50 Hz line, so the answer takes as long as a meter takes for them).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace LabEquipmentStandIn
{
    public sealed class Multimeter : LineServer
    {
        private readonly Queue<string> mErrors = new Queue<string>();
        private int mSamples = 1;
        private double mCycles = 10;
        private int mRead;

        public Multimeter(string model)
        {
            Model = model;
        }

        public string Model { get; private set; }

        /// <summary>The voltage at its input (V DC), the n-th reading as a function of n.</summary>
        public Func<int, double> Input { get; set; }

        /// <summary>The commands it received, in order.</summary>
        public List<string> Commands { get; } = new List<string>();

        protected override void Talk(Stream stream)
        {
            StreamReader reader = new StreamReader(stream);
            StreamWriter writer = new StreamWriter(stream) { NewLine = "\n", AutoFlush = true };
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string command = line.Trim();
                lock (Commands)
                    Commands.Add(command);
                string header = command.Split(' ')[0].ToUpperInvariant();
                string argument = command.Length > header.Length ? command.Substring(header.Length).Trim() : "";
                switch (header)
                {
                    case "*RST":
                        mSamples = 1;
                        mCycles = 10;
                        mErrors.Clear();
                        break;
                    case "*IDN?":
                        writer.WriteLine("Stand-in," + Model + ",0,1.0");
                        break;
                    case "SYSTEM:ERROR?":
                    case "SYST:ERR?":
                        writer.WriteLine(mErrors.Count > 0 ? mErrors.Dequeue() : "+0,\"No error\"");
                        break;
                    case "SYSTEM:REMOTE":
                    case "CONF:VOLT:DC":
                        break;
                    case "VOLT:NPLCYCLES":
                        mCycles = double.Parse(argument, CultureInfo.InvariantCulture);
                        break;
                    case "SAMPLE:COUNT":
                        mSamples = int.Parse(argument, CultureInfo.InvariantCulture);
                        break;
                    case "READ?":
                        writer.WriteLine(string.Join(",", Enumerable.Range(0, mSamples).Select(_ => Reading()).ToArray()));
                        break;
                    default:
                        mErrors.Enqueue("-113,\"Undefined header\"");
                        break;
                }
            }
        }

        private string Reading()
        {
            System.Threading.Thread.Sleep((int)(mCycles * 20));
            double volts = Input == null ? 0 : Input(mRead++);
            return volts.ToString("000.000000E+00", CultureInfo.InvariantCulture);
        }
    }
}
