using System;

namespace Agilent.LabDeviceToolkit.Common
{
    /// <summary>Checks of conditions that the code relies on.</summary>
    public static class Assert
    {
        /// <summary>Marks a branch that is never to be reached; reaching it throws.</summary>
        public static void ShouldNeverGetHere(string message)
        {
            throw new InvalidOperationException(message);
        }
    }
}
