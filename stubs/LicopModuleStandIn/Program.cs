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
// and the modules, and runs until Enter is pressed (or its input ends). A line "<serial> <Member> [value ...]"
// is the operator at a module: it sets the module's property or calls its method of that name (e.g.
// "DEAAH00010 Blocked true": the blank nut closes the pump's outlet).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;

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
                string line;
                while (!string.IsNullOrEmpty(line = Console.ReadLine()))
                    Console.WriteLine(Operate(server, line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
            }
            return 0;
        }

        /// <summary>The operator at a module: words are its serial, a property or method of it and the values (a property alone: its value, a list's items joined by "; ").</summary>
        private static string Operate(StandInServer server, string[] words)
        {
            StandInModule module = server.Modules.FirstOrDefault(m => m.Serial == words[0]);
            if (module == null || words.Length < 2)
                return "No module " + words[0];
            try
            {
                PropertyInfo property = module.GetType().GetProperty(words[1]);
                if (property != null && words.Length == 2)
                    return module.Identifier + ": " + words[1] + " " + (property.GetValue(module) is IEnumerable<string> ? string.Join("; ", (IEnumerable<string>)property.GetValue(module)) : Convert.ToString(property.GetValue(module), CultureInfo.InvariantCulture));
                if (property != null && property.GetSetMethod() != null && words.Length == 3)
                    property.SetValue(module, Convert.ChangeType(words[2], property.PropertyType, CultureInfo.InvariantCulture));
                else
                {
                    MethodInfo method = module.GetType().GetMethods().First(m => m.Name == words[1] && m.GetParameters().Length == words.Length - 2);
                    method.Invoke(module, method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 2], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                }
                return module.Identifier + ": " + string.Join(" ", words.Skip(1));
            }
            catch (Exception e)
            {
                return module.Identifier + ": " + (e.InnerException ?? e).Message;
            }
        }
    }
}
