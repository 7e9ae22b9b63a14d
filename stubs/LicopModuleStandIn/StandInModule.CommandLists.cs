// Stand-in for an LC instrument (see Program.cs): the command lists (COSY) of a module that calls
// CommandList from its Execute (the Compact LC pump and the 4282 sampler, the binary pump, the CE
// modules, the nano pump). COSY:NEW n starts list n empty, COSY:ISEQ n,'command', COSY:WAIT n,time,
// COSY:EVNT n,parameter, COSY:SYNC n,parameter, COSY:IPAR n,'parameter' (taken, it does nothing)
// and COSY:REM n,'text' (a remark, not kept) add its lines; COSY:CLR n empties list n (COSY:CLR
// n,parameter clears that parameter's event, which each run starts without), COSY:DEL n drops list
// n (and stops it if it runs), COSY:RSET drops all lists (and stops the running one); STRS n or
// COSY:STRT n runs list n on a thread of its own: a command runs on the module (one it refuses is
// passed over) and the list goes on once the module is no longer busy with it (CommandLineBusy), a
// wait waits its time (a unit is CommandListWaitSeconds seconds, one second lasts
// CommandListSecond), an EVNT line sends event EV 300 with its parameter, a SYNC line waits until
// the list sent that event; analysis state 110 while it runs, 111 after (COSY:STAT? 1 while it
// runs). COSY:STOP stops it before its next line. A line of several list commands ("COSY:NEW 7; COSY:EVNT 7,5000; COSY:ISEQ 7,'vlve
// 2,0,1'") runs command by command (the command lines of quoted commands are not split by the
// module).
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
        private int mCommandListNumber;

        /// <summary>The longest command line the module takes (IN); a module that takes a list in one line takes 1024 bytes.</summary>
        protected virtual ushort InputSize { get { return 256; } }

        /// <summary>How long one second of a list's COSY:WAIT lasts.</summary>
        public TimeSpan CommandListSecond { get; set; } = TimeSpan.FromSeconds(1);
        /// <summary>True while a command list runs.</summary>
        public bool CommandListRunning { get; private set; }
        /// <summary>The lines of the command lists ("ISEQ command", "WAIT seconds", ...), by number.</summary>
        public IDictionary<int, List<string>> CommandLists { get { return mCommandLists; } }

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
                    StopCommandList();
                    mCommandLists.Clear();
                    return "";
                case "COSY:NEW":
                    mCommandLists[ListNumber(args[0])] = new List<string>();
                    return "";
                case "COSY:DEL":
                    if (mCommandLists.Remove(ListNumber(args[0])) && CommandListRunning && ListNumber(args[0]) == mCommandListNumber)
                        StopCommandList();
                    return "";
                case "COSY:ISEQ":
                case "COSY:WAIT":
                case "COSY:EVNT":
                case "COSY:IPAR":
                case "COSY:SYNC":
                    List<string> lines;
                    if (args.Length < 2 || !mCommandLists.TryGetValue(ListNumber(args[0]), out lines))
                        throw new ArgumentException(argument);
                    lines.Add(header.Substring(5) + " " + args[1].Trim().Trim('\'', '"'));
                    return "";
                case "COSY:REM":
                case "COSY:REPT":
                case "COSY:ERPT":
                    return "";
                case "COSY:CLR":
                    if (!mCommandLists.TryGetValue(ListNumber(args[0]), out lines))
                        throw new ArgumentException(argument);
                    if (args.Length < 2)
                        lines.Clear();
                    return "";
                case "COSY:STOP":
                    StopCommandList();
                    return "";
                case "COSY:STAT?":
                    return CommandListRunning ? "1" : "0";
                case "STRS":
                case "COSY:STRT":
                    StartCommandList(ListNumber(args[0]));
                    return "";
                default:
                    return null;
            }
        }

        /// <summary>Seconds in a unit of a list's COSY:WAIT (a module whose lists wait in minutes: 60).</summary>
        protected virtual double CommandListWaitSeconds { get { return 1; } }

        /// <summary>True while the command a list ran last still takes its time (the list waits for it).</summary>
        protected virtual bool CommandLineBusy { get { return false; } }

        /// <summary>Runs a list's first lines as it starts, before event 110 (call under the module's lock); returns how many it ran. None by default.</summary>
        protected virtual int StartOfCommandList(List<string> lines)
        {
            return 0;
        }

        /// <summary>Stops the running list before its next line (call under the module's lock).</summary>
        protected void StopCommandList()
        {
            mCommandListRun++;
            EndCommandList();
        }

        private static int ListNumber(string argument)
        {
            return (int)Number(argument.Trim(), -99999, 99999);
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
            mCommandListNumber = number;
            int run = ++mCommandListRun;
            int first = StartOfCommandList(lines);
            Raise("ES", 110, 0);
            List<string> copy = lines.Skip(first).ToList();
            new Thread(() => RunCommandList(run, copy)) { IsBackground = true }.Start();
        }

        private void RunCommandList(int run, List<string> lines)
        {
            HashSet<long> sent = new HashSet<long>();
            while (CommandLineBusy && run == mCommandListRun)
                Thread.Sleep(10);
            foreach (string line in lines)
            {
                string kind = line.Substring(0, 4), value = line.Substring(5).Trim();
                if (kind == "WAIT")
                    Thread.Sleep(TimeSpan.FromTicks((long)(CommandListSecond.Ticks * CommandListWaitSeconds * Number(value, 0, 100000))));
                while (kind == "SYNC" && !sent.Contains((long)Number(value, 0, 99999)) && run == mCommandListRun)
                    Thread.Sleep(20);
                lock (Sync)
                {
                    if (run != mCommandListRun)
                        return;
                    if (kind == "EVNT")
                    {
                        sent.Add((long)Number(value, 0, 99999));
                        Raise("EV", 300, (long)Number(value, 0, 99999));
                    }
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
                while (CommandLineBusy && run == mCommandListRun)
                    Thread.Sleep(10);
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
