/*
 * Holds one tuning-history point, a timestamp and its reading; X is shifted in place when idle
 * pauses are removed.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ModuleInfo
{
    class TuningData
    {
        public DateTime X; // time point
        public double Y; // value

        public TuningData(DateTime x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
