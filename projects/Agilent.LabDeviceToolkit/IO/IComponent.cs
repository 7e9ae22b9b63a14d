using System;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Defines how to communicate with and control a component.
    /// </summary>
    public interface IComponent
    {
        /// <summary>
        /// Component identifier.
        /// </summary>
        string Identifier { get; set; }

        /// <summary>
        /// Current component state.
        /// </summary>
        ComponentState State { get; }

        /// <summary>
        /// Instrument this component belongs to.
        /// </summary>
        IInstrument Parent { get; }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        /// <param name="args">Configuration arguments.</param>
        void Initialize(params object[] args);

        /// <summary>
        /// Updates or refreshes the component.
        /// </summary>
        void Update(params object[] args);

        /// <summary>
        /// Turns off (and possibly reinitializes) the component.
        /// </summary>
        void Finalize(params object[] args);

        /// <summary>
        /// Reads available data from the communication medium.
        /// </summary>
        string Read();

        /// <summary>
        /// Sends a text-based command across a given medium.
        /// </summary>
        void Write(string command);

        /// <summary>
        /// Occurs when the component's connection information has changed.
        /// </summary>
        event EventHandler<EventArgs> IdentifierChanged;

        /// <summary>
        /// Occurs when the component's status has changed.
        /// </summary>
        event EventHandler<ComponentStateEventArgs> StateChanged;

        /// <summary>
        /// Occurs when the component has received data.
        /// </summary>
        event EventHandler<ComponentDataEventArgs> DataReceived;

        /// <summary>
        /// Occurs when the component has sent data.
        /// </summary>
        event EventHandler<ComponentDataEventArgs> DataSent;
    }
}
