using System;

namespace Agilent.IQ.MELDANOHelper
{
    /// <summary>
    /// enumeration definition holds all possible data types one could expect
    /// in the registry values
    /// </summary>
    public enum RegValueType 
    {
        /// <summary>
        /// a string or REG_SZ value
        /// </summary>
        String,
        /// <summary>
        /// a DWORD or REG_DWORD value
        /// </summary>
        Dword,
        /// <summary>
        /// a default or no match type
        /// </summary>
        None
    };
}
