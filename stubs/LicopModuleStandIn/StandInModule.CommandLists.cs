// Stand-in for an LC instrument (see Program.cs): the command lists (COSY) of a module that calls
// CommandList from its Execute (the Compact LC pump and the 4282 sampler). COSY:NEW n starts list
// n empty, COSY:ISEQ n,'command', COSY:WAIT n,seconds, COSY:EVNT n,parameter and COSY:REM
// n,'text' (a remark, it does nothing) add its lines, COSY:RSET drops all lists; STRS n runs list
// n on a thread of its own: a command runs on the module (one it refuses is passed over), a wait
// waits its seconds (one second lasts CommandListSecond), an EVNT line sends event EV 300 with its
// parameter; analysis state 110 while it runs, 111 after. COSY:STOP stops it before its next line.
// A line of several list commands ("COSY:NEW 7; COSY:EVNT 7,5000; COSY:ISEQ 7,'vlve 2,0,1'")
// runs command by command (the command lines of quoted commands are not split by the module).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace LicopModuleStandIn
{
    public abstract partial class StandInModule
    {
        private readonly Dictionary<int, List<string>> mCommandLists = new Dictionary<int, List<string>>();
        private int mCommandListRun;

        /// <summary>The longest command line the module takes (IN); a module that takes a list in one line takes 1024 bytes.</summary>
        protected virtual ushort InputSize { get { return 256; } }

        /// <summary>How long one second of a list's COSY:WAIT lasts.</summary>
        public TimeSpan CommandListSecond { get; set; } = TimeSpan.FromSeconds(1);
        /// <summary>True while a command list runs.</summary>
        public bool CommandListRunning { get; private set; }

        /// <summary>The command list commands (call under the module's lock); null if the header is none of them.</summary>
        protected string CommandList(string header, string argument)
        {
            if (header.StartsWith("COSY:", StringComparison.Ordinal) && Split(argument).Count > 1)
            {
                List<string> commands = Split(header + " " + argument);
                foreach (string command in commands)
                {
                    int space = command.IndexOf(' ');
                    if (Execute(space < 0 ? command.ToUpperInvariant() : command.Substring(0, space).ToUpperInvariant(), space < 0 ? "" : command.Substring(space + 1).Trim()) == null)
                        return null;
                }
                return "";
            }
            string[] args = argument.Split(new[] { ',' }, 2);
            switch (header)
            {
                case "COSY:RSET":
                    mCommandLists.Clear();
                    return "";
                case "COSY:NEW":
                    mCommandLists[ListNumber(args[0])] = new List<string>();
                    return "";
                case "COSY:ISEQ":
                case "COSY:WAIT":
                case "COSY:EVNT":
                    List<string> lines;
                    if (args.Length < 2 || !mCommandLists.TryGetValue(ListNumber(args[0]), out lines))
                        throw new ArgumentException(argument);
                    lines.Add(header.Substring(5) + " " + args[1].Trim().Trim('\'', '"'));
                    return "";
                case "COSY:REM":
                    return "";
                case "COSY:STOP":
                    mCommandListRun++;
                    EndCommandList();
                    return "";
                case "STRS":
                    StartCommandList(ListNumber(args[0]));
                    return "";
                default:
                    return null;
            }
        }

        private static int ListNumber(string argument)
        {
            return (int)Number(argument.Trim(), 1, 99);
        }

        /// <summary>The commands of a line, split at each ';' that stands outside quotes.</summary>
        private static List<string> Split(string line)
        {
            List<string> commands = new List<string>();
            StringBuilder command = new StringBuilder();
            char quote = '\0';
            foreach (char c in line)
            {
                if (quote == '\0' && c == ';')
                {
                    commands.Add(command.ToString().Trim());
                    command.Clear();
                    continue;
                }
                if (c == '\'' || c == '"')
                    quote = quote == '\0' ? c : quote == c ? '\0' : quote;
                command.Append(c);
            }
            commands.Add(command.ToString().Trim());
            return commands.Where(c => c.Length > 0).ToList();
        }

        private void StartCommandList(int number)
        {
            List<string> lines;
            if (CommandListRunning || !mCommandLists.TryGetValue(number, out lines))
                throw new InvalidOperationException("no list " + number);
            CommandListRunning = true;
            int run = ++mCommandListRun;
            Raise("ES", 110, 0);
            List<string> copy = lines.ToList();
            new Thread(() => RunCommandList(run, copy)) { IsBackground = true }.Start();
        }

        private void RunCommandList(int run, List<string> lines)
        {
            foreach (string line in lines)
            {
                string kind = line.Substring(0, 4), value = line.Substring(5).Trim();
                if (kind == "WAIT")
                    Thread.Sleep(TimeSpan.FromTicks((long)(CommandListSecond.Ticks * Number(value, 0, 100000))));
                lock (Sync)
                {
                    if (run != mCommandListRun)
                        return;
                    if (kind == "EVNT")
                        Raise("EV", 300, (long)Number(value, 0, 99999));
                    else if (kind == "ISEQ")
                    {
                        int space = value.IndexOf(' ');
                        try
                        {
                            Execute((space < 0 ? value : value.Substring(0, space)).ToUpperInvariant(), space < 0 ? "" : value.Substring(space + 1).Trim());
                        }
                        catch (ArgumentException)
                        {
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }
                }
            }
            lock (Sync)
                if (run == mCommandListRun)
                    EndCommandList();
        }

        private void EndCommandList()
        {
            if (!CommandListRunning)
                return;
            CommandListRunning = false;
            Raise("ES", 111, 0);
        }
    }
}
