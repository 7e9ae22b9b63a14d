/*
 * Carries one validity flag, fixed at construction, for change events.
 */
using System;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    public class ValidEventArgs : EventArgs
    {
        public bool IsValid { get; private set; }

        public ValidEventArgs(bool isValid)
        {
            IsValid = isValid;
        }
    }
}
