using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Lab system, which provides the structure of the lab and the instruments in the lab
    /// </summary>
    public interface ILabSystem : INotifyPropertyChanged
    {
        /// <summary>
        /// Name of the system
        /// </summary>
        string SysName { get; }

        /// <summary>
        /// Group the system belongs to
        /// </summary>
        string SysGroup { get; }

        /// <summary>
        /// Information about the configured complex system
        /// </summary>
        string SysInfo { get; }

        /// <summary>
        /// Currently selected Instrument for detailed status view
        /// </summary>
        ILabInstrument SelectedInstr { get; }

        /// <summary>
        /// Current status of the system
        /// </summary>
        Status SysStatus { get; }

        /// <summary>
        /// Status since time
        /// </summary>
        DateTime SysStatusSince { get; }

        /// <summary>
        /// A List of instruments connected to the system
        /// </summary>
        ReadOnlyCollection<ILabInstrument> SysInstruments { get; }

        /// <summary>
        /// List of instruments which are expanded in UI
        /// </summary>
        List<string> ExpandedInstr { get; }
    }
}
