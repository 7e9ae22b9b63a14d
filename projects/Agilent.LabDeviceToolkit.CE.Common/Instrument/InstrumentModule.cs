/*
 * Occupancy states and a Flags enum of instrument modules, where CE | DAD combines to 3 and None
 * is 0.
 */
using System;
using static Agilent.LabDeviceToolkit.LC.LCBase;
using Agilent.LabDeviceToolkit.LC;

namespace Agilent.LabDeviceToolkit.CE.Common.Instrument
{
    public enum OccupyState
    {
        Free,
        OccupiedByOther,
        OccupiedByThis,
        Error
    }

    [Flags]
    public enum InstrumentModule
    {
        None = 0,
        CE = 1,
        DAD = 2,
    }
}
