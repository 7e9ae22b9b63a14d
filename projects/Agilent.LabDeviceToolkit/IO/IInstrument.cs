using System;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Defines behavior for instruments.
    /// </summary>
    public interface IInstrument : IComponent
    {
        /// <summary>
        /// Gets available components for the instrument.
        /// </summary>
        ComponentCollection Components { get; }

        /// <summary>
        /// Occurs when the available components for the unit have changed.
        /// </summary>
        event EventHandler<ComponentStateEventArgs> ComponentsChanged;
    }
}
