/*
 * Orders security levels None, Medium, Full as 0 to 2; any use draws a compiler warning.
 */
namespace Agilent.InstrDiag.Ctrl
{
    using System;

    [Obsolete("Replaced by AuthController only here for Maintenance Wizard backward compability!")]
    public enum SecurityLevel
    {
        None,
        Medium,
        Full
    }
}
