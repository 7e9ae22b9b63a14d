using System;

namespace Agilent.InstrDiag.Common.Interfaces
{
    /// <summary>
    /// Custom event arguments enabling the mainform to navigate to a given screen.
    /// </summary>
    public interface IScreenNavigationInfo
    {
        /// <summary>
        /// Gets the type this instance was based on.
        /// </summary>
        Type Type { get; }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        object[] Param { get; }
    }
}
