/*
 * Exception for a clock problem, with a fixed message asking the user to correct the PC date and
 * time.
 */
using System;

namespace Agilent.InstrDiag.Controller.Licensing
{
    public class TimeTravelException : Exception
    {
        public TimeTravelException() : base("You shall not timetravel! Ensure your PC clock is set to the correct Date / Time!")
        {

        }
    }
}
