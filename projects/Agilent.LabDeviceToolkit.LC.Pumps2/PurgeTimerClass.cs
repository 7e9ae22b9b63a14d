/*
 * Counts down a purge duration given in minutes, once per second on a System.Timers.Timer, and
 * writes the remaining minutes and seconds plus the total into a NAMEDVALUE label.
 * InitializePurgeTimer must run before StartPurgeTimer or StopPurgeTimer.
 */
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Timers;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class PurgeTimerClass
    {
        private int completeTime;
        private int timeCountDown;
        private NAMEDVALUE Time;
        private Timer PurgeTimer;

        public void InitializePurgeTimer (int countDown, NAMEDVALUE countLabel)
        {
            Time = countLabel;
            PurgeTimer = new System.Timers.Timer(1000);
            PurgeTimer.Elapsed += PurgeTimer_Tick;
            completeTime = countDown;
            // Stored in seconds, so a countDown of 5 gives 300.
            timeCountDown = countDown * 60;
        }

        public void StartPurgeTimer ()
        {
            PurgeTimer.Start();
        }

        public void StopPurgeTimer()
        {
            PurgeTimer.Stop();
            Time.SET_VALUE = string.Format(Strings.RemainingPurgeTimeValue, 0, 0, completeTime);
        }

        public void PurgeTimer_Tick(Object source, ElapsedEventArgs e)
        {
            if (timeCountDown > 0)
            {
                timeCountDown -= 1;
                // Uses integer division, so 299 seconds left shows as 4 minutes and 59 seconds.
                double minutes = timeCountDown / 60;
                double seconds = timeCountDown % 60;
                Time.SET_VALUE = string.Format(Strings.RemainingPurgeTimeValue, minutes, seconds, completeTime);
            }
            else
            {
                // Once zero is reached, the next tick stops the timer without updating the label.
                PurgeTimer.Stop();
            }
        }
    }
}
