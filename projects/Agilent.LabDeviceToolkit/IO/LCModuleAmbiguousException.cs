/*
 * Exception with only a parameterless constructor and no data of its own.
 */
using Agilent.LabDeviceToolkit.Common;
using System;

namespace Agilent.LabDeviceToolkit.IO
{
   [Serializable]
   public class LCModuleAmbiguousException : System.Exception
   {
      public LCModuleAmbiguousException() { }
   }
}
