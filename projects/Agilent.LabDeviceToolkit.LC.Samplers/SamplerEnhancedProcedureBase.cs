using System;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Base of the XML-scripted sampler and fraction collector procedures. The procedure's steps
    /// call the test's public Do... methods; each reports how its step went through SetTestResult:
    /// Success and Skipped let the procedure go on, Done ends the test as passed, Error ends it as
    /// failed and AbortedByUser aborts it.
    /// </summary>
    public abstract class SamplerEnhancedProcedureBase : LCEnhancedTestProcedure
    {
        /// <summary>Outcome of one step of a sampler procedure.</summary>
        public enum InternalTestResult
        {
            Success,
            Error,
            AbortedByUser,
            Skipped,
            Done
        }

        /// <summary>Sampler helpers for the module under test, created when the test starts.</summary>
        internal SamplerUtilities samplerUtilities;

        protected SamplerEnhancedProcedureBase()
        {
            TestAutomation.Started += (sender, e) => samplerUtilities = new SamplerUtilities(this);
            TestAutomation.Finishing += TestFinishingEventHandler;
        }

        /// <summary>The last result a step reported.</summary>
        public InternalTestResult LastTestResult { get; private set; }

        /// <summary>Called when the test finishes or is aborted, before the finish is reported.</summary>
        protected virtual void TestFinishingEventHandler(object sender, TestFinishEventArgs e)
        {
        }

        /// <summary>Reports the outcome of a step.</summary>
        public void SetTestResult(InternalTestResult result)
        {
            SetTestResult(result, false);
        }

        /// <summary>
        /// Reports the outcome of a step; with abortScript also the script of the running step
        /// stops (for results reported from an event while a step waits).
        /// </summary>
        public void SetTestResult(InternalTestResult result, bool abortScript)
        {
            LastTestResult = result;
            if (abortScript && result != InternalTestResult.Success && result != InternalTestResult.Skipped)
            {
                int step = CurrentProcStepIndex;
                if (PluginDef != null && PluginDef.Steps != null && step >= 0 && step < PluginDef.Steps.Length
                    && PluginDef.Steps[step].Script != null && PluginDef.Steps[step].Script.IsRunning)
                {
                    PluginDef.Steps[step].Script.Abort();
                }
            }
            if (!TestAutomation.IsRunning || TestAutomation.IsAborting)
                return;
            switch (result)
            {
                case InternalTestResult.Done:
                    TestStatus = TESTSTATUS.Passed;
                    break;
                case InternalTestResult.Error:
                    TestStatus = TESTSTATUS.Failed;
                    break;
                case InternalTestResult.AbortedByUser:
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    break;
            }
        }

        /// <summary>Reports a step as done (true) or failed (false).</summary>
        public void SetTestResult(bool succeeded)
        {
            SetTestResult(succeeded ? InternalTestResult.Done : InternalTestResult.Error);
        }

        /// <summary>Sends a command to a module; true when the module accepts it.</summary>
        protected bool RunInstrumentCommand(LC1100Module module, string command)
        {
            LCReplyData reply = Instrument.SendCommand(module, command);
            return ReplyAccepted(reply, command);
        }

        /// <summary>
        /// Sends a command and waits for the given events (all of them with waitAllEvents, else
        /// any); true when the module accepts the command.
        /// </summary>
        protected bool RunInstrumentCommand(LC1100Module module, string command, int timeout, bool waitAllEvents, string[] eventCodes)
        {
            LCReplyData reply = Instrument.SendAndWaitForEvent(module, command, timeout, waitAllEvents, eventCodes);
            return ReplyAccepted(reply, command);
        }

        private bool ReplyAccepted(LCReplyData reply, string command)
        {
            if (reply != null && reply.IsAcceptedCommand)
                return true;
            if (reply != null)
                AddLogLine(command + ": " + reply.CodeDescriptionLocalized, LOG_CATEGORY.LogError);
            return false;
        }

        /// <summary>Ends the test with the given status and the message as its comment.</summary>
        protected void ErrorAction(LCBase test, TESTSTATUS status, string message)
        {
            if (test.TestResult != null)
                test.TestResult.SET_COMMENT = message;
            test.AddLogLine(message, status == TESTSTATUS.Failed ? LOG_CATEGORY.LogError : LOG_CATEGORY.LogWarning);
            if (test is LCEnhanced enhanced)
                enhanced.TestStatus = status;
            else if (test.TestAutomation.IsRunning)
                test.TestAutomation.Finish(status);
        }

        /// <summary>Makes the limit the one the result value is checked against.</summary>
        protected void SetResultValueLimit(DataResultValue value, DataLimit limit)
        {
            value.LimitId = limit.DefId;
        }
    }
}
