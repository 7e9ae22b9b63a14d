// Stand-in for an LC instrument: a stack of three LC modules (a pump, a sampler and a detector)
// behind a LAN card, reachable on 127.0.0.1. It is no part of the program and no copy of a
// device: it speaks the LICOP protocol as the program's LICOP client (part 040) implements it
// (handshake, module and channel descriptors, opening and closing sockets, triggers and
// heartbeat, "RA <code> <echo> <value>" replies, "<type> <code> <unix-seconds> <param>" events)
// and the LAN card's telnet dialogue, and computes every answer from the modules' own state.
//
// Start: LicopModuleStandIn.exe [--port N] [--telnet-port N] [Class:Type:Serial ...]   (0 or no value: a free port)
// Each Class:Type:Serial is a module to offer, a module class of this stand-in (e.g. CEModule:G7150A:DEAAH00007);
// without any, the pump, sampler and detector. It prints the two ports, the address to give the program
// and the modules, and runs until Enter is pressed.
using System;
using System.Collections.Generic;
using System.Net;

namespace LicopModuleStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0, telnetPort = 0;
            List<string[]> modules = new List<string[]>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                    port = int.Parse(args[++i]);
                else if (args[i] == "--telnet-port" && i + 1 < args.Length)
                    telnetPort = int.Parse(args[++i]);
                else if (args[i].Split(':').Length == 3)
                    modules.Add(args[i].Split(':'));
            }

            using (StandInServer server = new StandInServer(IPAddress.Loopback, port, telnetPort))
            {
                if (modules.Count > 0)
                    server.Modules.Clear();
                foreach (string[] module in modules)
                {
                    Type type = typeof(StandInModule).Assembly.GetType(typeof(Program).Namespace + "." + module[0], true);
                    server.Modules.Add((StandInModule)Activator.CreateInstance(type, server, module[1], module[2]));
                }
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
