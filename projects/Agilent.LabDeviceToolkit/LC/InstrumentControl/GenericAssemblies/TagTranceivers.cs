/*
 * Gives read access to named tag values: a provider exposes a keyed collection of tranceivers, and
 * each tranceiver offers typed lookups by key in the TryGet pattern.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies
{
    using System.Collections.Generic;

    public interface ICL_ITagTranceiver
    {
        ICollection<string> Keys { get; }

        bool Contains(string which);

        /// <summary>
        /// Each scalar getter takes an optional offset that defaults to -1; the array getters take
        /// none.
        /// </summary>
        bool TryGetString(string key, out string val, int offset = -1);

        bool TryGetInt(string key, out int val, int offset = -1);

        bool TryGetDouble(string key, out double val, int offset = -1);

        bool TryGetLong(string key, out long val, int offset = -1);

        bool TryGetULong(string key, out ulong val, int offset = -1);

        bool TryGetStringArray(string key, out string[] values);

        bool TryGetIntArray(string key, out int[] values);
    }

    public interface ICL_ITagTranceivers
    {
        ICollection<string> Keys { get; }

        bool Contains(string which);

        ICL_ITagTranceiver this[string which] { get; }
    }

    public interface ICL_ITagTranceiverProvider
    {
        ICL_ITagTranceivers TagTranceivers { get; }
    }
}
