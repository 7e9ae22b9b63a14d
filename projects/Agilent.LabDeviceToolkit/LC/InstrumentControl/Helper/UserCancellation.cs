/*
 * Declares a bare exception type with no members beyond those of Exception.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper
{
    public class UserCancellation : Exception { }
}
