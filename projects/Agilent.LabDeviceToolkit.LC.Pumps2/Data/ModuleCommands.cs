/*
 * Gathers commands per module uid. Add reuses the ModuleCommand whose uid equals the given one
 * (case-sensitive string equality) or appends a new one. Each ModuleCommand keeps its commands
 * unique, in the order they were first added.
 */
using System.Collections.Generic;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data
{
    internal class ModuleCommands
    {
        internal List<ModuleCommand> Modules { get; }

        internal ModuleCommands()
        {
            Modules = new List<ModuleCommand>();
        }

        internal bool Any()
        {
            return Modules.Any();
        }

        internal void Add(string moduleUid, string command)
        {
            var module = Modules.Find(m => m.ModuleUid.Equals(moduleUid));
            if (module == null)
            {
                module = new ModuleCommand(moduleUid);
                Modules.Add(module);
            }
            module.AddCommand(command);
        }
    }

    internal class ModuleCommand
    {
        internal string ModuleUid { get; }
        internal List<string> Commands { get; }

        internal ModuleCommand(string moduleUid)
        {
            ModuleUid = moduleUid;
            Commands = new List<string>();
        }

        internal void AddCommand(string command)
        {
            // Duplicates are dropped, so adding "X" twice to one module stores it once.
            if (Commands.Contains(command)) return;
            Commands.Add(command);
        }
    }
}
