// Stand-in for the network ambient-temperature sensor of the CE final tests (part 032), a device
// this machine lacks. It answers "c" with two characters and "getData -s=1" with a line feed and
// "yyyy-MM-dd HH:mm:ss<TAB>S1:<temperature>C<TAB>S2:---C..." for its four inputs: sensor 1 its own
// temperature, inputs 2 to 4 without a sensor.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace LabEquipmentStandIn
{
    public sealed class AmbientSensor : LineServer
    {
        public AmbientSensor(double temperature)
        {
            Temperature = temperature;
        }

        /// <summary>The temperature of sensor 1 in °C.</summary>
        public double Temperature { get; set; }

        protected override void Talk(Stream stream)
        {
            StringBuilder command = new StringBuilder();
            int read;
            while ((read = stream.ReadByte()) >= 0)
            {
                char c = (char)read;
                if (command.Length == 0 && c == 'c')
                    Write(stream, "c\n");
                else if (c == '\n')
                {
                    string line = command.ToString().Trim();
                    command.Clear();
                    if (line == "getData -s=1")
                        Write(stream, "\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                            + "\tS1:" + Temperature.ToString("0.0", CultureInfo.InvariantCulture) + "C\tS2:---C\tS3:---C\tS4:---C\r\n");
                    else
                        Write(stream, "?\r\n");
                }
                else if (c != '\r')
                    command.Append(c);
            }
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
