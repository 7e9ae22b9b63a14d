using System.Collections.Generic;
using System.Linq;
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Exceptions
{
    /// <summary>
    /// State Checks and similar operations on an underlying LC module may throw this exception.
    /// </summary>
    public class ModuleNotReadyException : ICLException
    {
        /// <summary>
        /// Each pair prints in tuple form, e.g. "(5, Door open)".
        /// </summary>
        private static String GenerateMessage(
            IEnumerable<(Int32 code, String description)> intolerableNotReadyStates
        )
        {
            return "Module is not ready due to the following not ready states: "
                + String.Join(", ", intolerableNotReadyStates ?? Array.Empty<(Int32 code, String description)>());
        }

        /// <summary>
        /// The underlying LC modulo states, entering which signals a state
        /// that is <i>not</i> "ready" and not on the "allow list" in the setting up the
        /// "ready check". The states are represented as (code, description) pairs.
        /// </summary>
        public IEnumerable<(int code, string description)> IntolerableNotReadyStates { get; private set; }
            = Array.Empty<(int code, string description)>();

        /// <summary>
        /// A null list keeps the empty default, so the property is never null through this
        /// constructor.
        /// </summary>
        public ModuleNotReadyException(
            IEnumerable<(int code, string description)> intolerableNotReadyStates
        ) : base(GenerateMessage(intolerableNotReadyStates: intolerableNotReadyStates))
        {
            if (intolerableNotReadyStates != null)
            {
                IntolerableNotReadyStates = intolerableNotReadyStates;
            }
        }

        public ModuleNotReadyException(string message) : base(message) { }
        public ModuleNotReadyException(string message, Exception innerException) : base(message, innerException) { }
    }
}
