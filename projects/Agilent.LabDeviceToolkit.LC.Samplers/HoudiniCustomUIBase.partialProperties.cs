using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// to overvide constructor, public sub-routines, and reuse them in ControlDesigner
    /// </summary>
    public partial class HoudiniCustomUIBase 
    {        
        public HoudiniCustomUIBase()
        {
            this.houdini = null;
            // Created signaled. SendCommand resets it before each wait.
            this.sendCommandAutoEvent = new AutoResetEvent(true);
            this.sendCommandWaitEventCodes = new List<int>();
            // Module lookup and driver subscription wait until UIInitialized, as they need
            // Instrument and ModuleUnderTest.
            this.UIInitialized += new EventHandler(HoudiniToolBase_UIInitialized);
        }

        /// <summary>
        /// to create  protected member variables for the constructor, will reference later in partial class
        /// </summary>
        protected ICL_Houdini houdini;

        /// <summary>
        /// to create  protected member variables for the constructor, will reference later in partial class
        /// </summary>
        protected AutoResetEvent sendCommandAutoEvent;

        /// <summary>
        /// to create  protected member variables for the constructor, will reference later in partial class
        /// </summary>
        protected List<int> sendCommandWaitEventCodes;

        /// <summary>
        /// to create  protected member variables for the constructor, will reference later in partial class
        /// </summary>
        protected Boolean sendCommandWaitForAllEvents;

        /// <summary>
        /// to create  protected member variables for the constructor, will reference later in partial class
        /// </summary>
        protected LCReplyData sendCommandReplyData;

        /// <summary>    
        /// event handlers to handle instrument command
        /// </summary>
        /// <param name="replyData"></param>
        protected delegate void InstrumentCommandMethod(LCReplyData replyData, params object[] parameters);

        /// <summary>    
        /// Send instrument command without waiting for reply events.
        /// </summary>  
        /// <param name="command"></param>
        protected void DoSendCommand(string command)
        {
            // Stores the reply only. There is no event wait and no start or finish notification.
            this.sendCommandReplyData = this.Instrument.SendCommand(this.ModuleUnderTest, command);
        }

        /// <summary>    
        /// DoInvokeMethod method on UI main thread.
        /// </summary>  
        /// <param name="methodInvoker"></param>
        protected object DoInvokeMethod(MethodInvoker methodInvoker)
        {
            // Blocks the caller until the UI thread has run the delegate, then returns its result.
            // Returns null when disposed, without a handle, or when anything throws, including the
            // delegate itself.
            try
            {
                if (!this.IsDisposed && this.IsHandleCreated)
                    return this.Invoke(methodInvoker);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>    
        /// DoBeginInvokeMethod method on UI main thread.
        /// </summary>  
        /// <param name="methodInvoker"></param>
        protected object DoBeginInvokeMethod(MethodInvoker methodInvoker)
        {
            // Returns at once with the IAsyncResult. Returns null in the same cases as
            // DoInvokeMethod.
            try
            {
                if (!this.IsDisposed && this.IsHandleCreated)
                    return this.BeginInvoke(methodInvoker);
            }
            catch
            {
            }
            return null;
        }  


    }//end for class HoudiniCustomUIBase

}//end for namespace Agilent.LabDeviceToolkit.LC.Samplers
