namespace Agilent.IQ.MELDANO
{
    using System;
    using System.Threading;

    using QuasaDex;

    /// <summary>
    /// MELDANOCoreInvoker: the worker that runs on the thread-pool thread.
    /// </summary>
    internal partial class MELDANOCoreInvoker
    {
        /// <summary>
        /// Creates the MELDANO core, wires its events and runs the qualification; any failure is
        /// handed to the completion method.
        /// </summary>
        /// <param name="completionMethodDelegate">Thread Completion method</param>
        private void QualifyProduct(SendOrPostCallback completionMethodDelegate)
        {
            Exception error = null;
            try
            {
                this.meldanoCore = new MELDANOCheckClass();
                this.meldanoCore.SendStatus += new _IIQTCheckEvents_SendStatusEventHandler(this.MELDANOCoreInvoker_MELDANOCoreSendProgressEvent);
                this.meldanoCore.Finished += new _IIQTCheckEvents_FinishedEventHandler(this.MELDANOCoreInvoker_MELDANOCoreFinishedEvent);
                this.CallMELDANOCoreDll();
            }
            catch (Exception ex)
            {
                error = ex;
            }

            completionMethodDelegate(new MELDANOQualificationState(this.qualStatus, error, this.asyncOp));
        }
    }
}
