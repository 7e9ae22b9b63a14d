// Stand-in for an LC instrument: a stack of three LC modules (a pump, a sampler and a detector)
// behind a LAN card, reachable on 127.0.0.1. It is no part of the program and no copy of a
// device: it speaks the LICOP protocol as the program's LICOP client (part 040) implements it
// (handshake, module and channel descriptors, opening and closing sockets, triggers and
// heartbeat, "RA <code> <echo> <value>" replies, "<type> <code> <unix-seconds> <param>" events)
// and the LAN card's telnet dialogue, and computes every answer from the modules' own state.
//
// Start: LicopModuleStandIn.exe [--port N] [--telnet-port N]   (0 or no value: a free port)
// It prints the two ports and the address to give the program, and runs until Enter is pressed.
using System;
using System.Net;

namespace LicopModuleStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0, telnetPort = 0;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[++i]);
                else if (args[i] == "--telnet-port")
                    telnetPort = int.Parse(args[++i]);
            }

            using (StandInServer server = new StandInServer(IPAddress.Loopback, port, telnetPort))
            {
                server.Start();
                Console.WriteLine("LICOP port: " + server.Port);
                Console.WriteLine("Telnet port: " + server.TelnetPort);
                Console.WriteLine("Address for the program: 127.0.0.1:" + server.Port);
                foreach (StandInModule module in server.Modules)
                    Console.WriteLine("Module: " + module.Identifier + " " + module.Firmware);
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
