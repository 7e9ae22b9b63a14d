/*
 * Obsolete alias of ICL_Pump_Wildcat for G or K 4204 modules that adds no behavior of its own.
 */
using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
  [ReflectionModule2ClassMapping("[GK]4204")]
  [Obsolete("This class is not longer used - use ICL_Pump_Wildcat instead.")]
  public class ICL_Pump_G4204 : ICL_Pump_Wildcat
  {
    internal ICL_Pump_G4204(IIxteVexDevDrv devDrv, LC1100Module module)
      : base(devDrv, module)
    {
    }
  }
}
