/*
 * Exception with the three usual constructors: none, a message, or a message with an inner
 * exception, each passed to the base.
 */
using Agilent.LabDeviceToolkit.Common;
using System;

namespace Agilent.LabDeviceToolkit.IO
{
    [Serializable]
    public class LCModuleWaitForEventException : System.Exception
    {
        public LCModuleWaitForEventException() { }
        public LCModuleWaitForEventException(string strMsg) : base(strMsg){ }
        public LCModuleWaitForEventException(string strMsg, System.Exception innerEx) : base(strMsg, innerEx){ }
    }
}
