/*
 * Obsolete alias of ICL_Pump_CougarB for G or K 4220 modules that adds no behavior of its own.
 */
using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
  [ReflectionModule2ClassMapping("[GK]4220")]
  [Obsolete("This class is not longer used - use ICL_Pump_CougarB instead.")]
  public class ICL_Pump_G4220 : ICL_Pump_CougarB
  {
    internal ICL_Pump_G4220(IIxteVexDevDrv devDrv, LC1100Module module)
      : base(devDrv, module)
    {
    }
  }
}
