using System;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// Carries the user's confirmation to the creating window.
    /// </summary>
    public class ConfirmationEvent : EventArgs
    {
        /// <summary>
        /// Set once in the constructor.
        /// </summary>
        public bool Confirmed { get; private set; }

        public ConfirmationEvent(bool confirm)
        {
            Confirmed = confirm;
        }

    }
}
