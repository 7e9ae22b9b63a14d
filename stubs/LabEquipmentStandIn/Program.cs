// Stand-ins for the lab equipment of the CE final tests (part 032), started as a program: the
// ambient-temperature sensor (23.5 °C, the CE module stand-in's ambient) and a 34410A multimeter
// (0 V at its input), each on a free port of 127.0.0.1.
//
// Start: LabEquipmentStandIn.exe
// It prints the values to give the CE final test set and runs until Enter is pressed.
using System;

namespace LabEquipmentStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (AmbientSensor sensor = new AmbientSensor(23.5))
            using (Multimeter meter = new Multimeter("34410A"))
            {
                Console.WriteLine("ExtTempSensorIP: 127.0.0.1");
                Console.WriteLine("ExtTempSensorPort: " + sensor.Port);
                Console.WriteLine("MultimeterPort: 127.0.0.1:" + meter.Port);
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
