using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// System Overview: types that want to be notified when a context menu for instruments / devices is generated and thus want to add their own entries to this context menu implement this interface
    /// </summary>
    public interface ISystemOverviewContextMenuProvider : IInfoProvider
    {
        /// <summary>
        /// Returns context menu entries for the passed instrument.
        /// </summary>
        IEnumerable<IContextMenuEntry> GetInstrumentContextMenuEntries(ILabInstrument instrument);
        /// <summary>
        /// Returns context menu entries for the passed device in the passed instrument.
        /// </summary>
        IEnumerable<IContextMenuEntry> GetDeviceContextMenuEntries(ILabInstrument instrument, ILabDevice device);
    }
}
