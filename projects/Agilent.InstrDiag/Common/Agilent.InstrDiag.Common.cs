/*
 * Declares a query interface over lab systems and instruments: listing systems, groups and
 * instruments, reading the selected group or system, and deriving a unique name from a given one.
 */
namespace Agilent.InstrDiag.Common
{
    using Agilent.InstrDiag.Common;
    using System.Collections.Generic;

    public interface IObserveData
    {
        string CreateUniqueName(string name);
        List<ILabInstrument> GetInstrList();
        string GetSelectedGroup();
        ILabSystem GetSelectedSystem();
        ILabSystem GetSelectedSystem(string sysGroup);
        List<string> GetSystemGroups();
        List<ILabSystem> GetSystemList();
        List<ILabSystem> GetSystemsInGroup(string sysGroup);
    }
}
