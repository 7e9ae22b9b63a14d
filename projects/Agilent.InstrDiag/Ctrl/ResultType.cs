/*
 * Declares seven result categories, with All first and six specific kinds after it.
 */
namespace Agilent.InstrDiag.Ctrl
{
    using Agilent.InstrDiag.Common;
    using System.ComponentModel;

    /// <summary>
    /// Display text comes from LocalizedEnumConverter.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ResultType
    {
        /// <summary>
        /// As the first member, All is zero, the default for an unset ResultType.
        /// </summary>
        All,
        Result,
        Error,
        Maintenance,
        FWRevision,
        EMF,
        HostCommand
    }
}
