/*
 * Flag values, so A and B combine: A | B gives 3.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.CapillaryLeak2DLC
{
    [Flags]
    internal enum LoopSide
    {
        A = 0x01,
        B = 0x02
    }
}
