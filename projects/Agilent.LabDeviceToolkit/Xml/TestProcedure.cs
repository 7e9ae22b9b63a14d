/*
 * Runs an ordered STEP array as a procedure that is advanced through events. StartProcedure uses a
 * background thread to reset every step to Open, mark step 0 Running and raise the first step's
 * events; that thread ends when those handlers return. Callers then advance with PerformNextStep,
 * or confirm, skip or stop steps, and moving past the last step raises Procedure_AllStepsDone.
 * CurrentStepIndex, the step statuses and LastUserInput are shared state, and an index of -1 means
 * no run is active.
 */
using System;
using System.Threading;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.Xml
{
    public partial class TestProcedure
    {
        /// <summary>
        /// Raised after Procedure_StoppedExtended on every stop; byUser is true only for an
        /// AbortedByUserException or a stop requested with STEPSTATUS.Aborted.
        /// </summary>
        public delegate void Procedure_StoppedEventHandler(bool byUser);
        public event Procedure_StoppedEventHandler Procedure_Stopped;
        public delegate void Procedure_StoppedExtendedEventHandler(TestAbortedException abortException);
        public event Procedure_StoppedExtendedEventHandler Procedure_StoppedExtended;
        public delegate void Procedure_StepSkippedEventHandler();
        public event Procedure_StepSkippedEventHandler Procedure_StepSkipped;
        public delegate void Procedure_NextStepEventHandler();
        public event Procedure_NextStepEventHandler Procedure_NextStep;
        /// <summary>
        /// NeedInputVerify is true only when the current step's STEPINTERACTION is UserInput.
        /// </summary>
        public delegate void Procedure_ApproveStepEventHandler(bool NeedInputVerify, string UserInput);
        public event Procedure_ApproveStepEventHandler Procedure_ApproveStep;
        public delegate void Procedure_AllStepsDoneEventHandler();
        public event Procedure_AllStepsDoneEventHandler Procedure_AllStepsDone;
        /// <summary>
        /// For each step, Procedure_StepDone fires when leaving the old step, then
        /// Procedure_StartingNextStep, and after Procedure_NextStep, Procedure_StartStepInteraction
        /// if the step is still Running; Procedure_Started comes before the first step.
        /// </summary>
        internal event System.Action Procedure_Started;
        internal event System.Action Procedure_StepRejected;
        internal event System.Action Procedure_StepDone;
        internal event System.Action Procedure_StartingNextStep;
        internal event System.Action Procedure_StartStepInteraction;
        internal event System.Action Procedure_HideCurrentMessageBoxes;

        /// <summary>
        /// Its STEP elements hold the live step statuses, which are written as the run progresses
        /// and read through Steps and CurrentStep.
        /// </summary>
        private PROCEDURE mXMLTestProcedure;

        /// <summary>
        /// Set to 0 at start, advanced by the TryToStartNextStep overloads and reset to -1 when the
        /// run is stopped; after Procedure_AllStepsDone it stays on the last step run.
        /// </summary>
        public int CurrentStepIndex { get; private set; } = -1;

        public TestProcedure(STEP[] xmlTestProcedure)
        {
            mXMLTestProcedure = new PROCEDURE();
            mXMLTestProcedure.STEP = xmlTestProcedure;
        }

        /// <summary>
        /// Set only by StepConfirmed for UserInput steps; cleared when a run starts and whenever
        /// another step becomes current.
        /// </summary>
        public string LastUserInput
        {
            get; private set;
        }

        /// <summary>
        /// When true the run thread has no catch handler, so an exception from a step handler
        /// escapes the thread instead of stopping the procedure.
        /// </summary>
        public bool ShowUnhandledExceptions
        {
            get;
            set;
        }

        #region public interface
        /// <summary>
        /// Returns at once; the thread takes the caller's UI culture and, as a background thread,
        /// does not keep the process alive.
        /// </summary>
        public void StartProcedure()
        {
            Thread testThread;

            if (ShowUnhandledExceptions)
            {
                testThread = new Thread(StartProcedureAsync);
            }
            else
            {
                testThread = new Thread(StartProcedureAsyncAndCatchExceptions);
            }

            testThread.CurrentUICulture = CultureInfo.CurrentUICulture;
            testThread.Name = "StartProcedureStepThread";
            testThread.IsBackground = true;
            testThread.Start();
        }

        private void StartProcedureAsyncAndCatchExceptions()
        {
            try
            {
                StartProcedureAsync();
            }
            catch (TestAbortedException exc) //When this exception is thrown the procedure is over
            {
                // Only a run whose current step is still Running is stopped; otherwise the
                // exception is swallowed.
                if (mXMLTestProcedure?.STEP?.Length > 0)
                {
                    //Stop the current step if it is still runnning
                    if (CurrentStep?.STEPSTATUS == STEPSTATUS.Running)
                    {
                        if (CurrentStepIndex > -1)
                        {
                            // A user abort marks the step Aborted; any other TestAbortedException
                            // marks it Failed.
                            if (exc is AbortedByUserException)
                            {
                                CurrentStep.STEPSTATUS = STEPSTATUS.Aborted;
                            }
                            else
                            {
                                CurrentStep.STEPSTATUS = STEPSTATUS.Failed;
                            }

                            // Same event order as StopProcedure; resetting the index afterwards
                            // makes later stop and next-step calls no-ops.
                            Procedure_StoppedExtended?.Invoke(exc);
                            Procedure_Stopped?.Invoke(exc is AbortedByUserException);

                            CurrentStepIndex = -1;
                        }
                        else
                        {
                            // procedure was already stopped
                            AbortProcedureByError();
                        }
                    }
                }
            }
            catch (Exception) //Exceptions cannot be shown when they occur in this thread
            {
                // Any other exception stops the run as Failed, but only if the current step is
                // still Running.
                if (mXMLTestProcedure != null && mXMLTestProcedure.STEP?.Length > 0 && CurrentStep != null && CurrentStep.STEPSTATUS == STEPSTATUS.Running)
                {
                    AbortProcedureByError();
                }
            }
        }

        private void StartProcedureAsync()
        {
            LastUserInput = null;
            CurrentStepIndex = 0;

            if (mXMLTestProcedure != null && mXMLTestProcedure.STEP?.Length > 0)
            {
                for (int i = 0; i < mXMLTestProcedure.STEP.Length; i++)
                {
                    // Set all steps state to open, in case the test is run multiple times
                    mXMLTestProcedure.STEP[i].STEPSTATUS = STEPSTATUS.Open;
                }

                mXMLTestProcedure.STEP[CurrentStepIndex].STEPSTATUS = STEPSTATUS.Running;
                mXMLTestProcedure.STEP[CurrentStepIndex].STEPSTATUSSpecified = true;

                Procedure_Started?.Invoke();
                RunProcedureStep();
            }
        }

        /// <summary>
        /// Does nothing without an active run, so a repeated stop raises no second events. Aborted
        /// counts as a user abort; Open, Skipped and Running become Aborted but report a system
        /// abort; other statuses are stored as given. Example: Running yields an Aborted step, an
        /// AbortedBySystemException and Procedure_Stopped(false).
        /// </summary>
        public void StopProcedure(STEPSTATUS stepStatus)
        {
            if (CurrentStepIndex > -1)
            {
                bool isUserAbort = false;
                switch (stepStatus)
                {
                    case STEPSTATUS.Aborted:
                        isUserAbort = true;
                        break;
                    case STEPSTATUS.Open:
                    case STEPSTATUS.Skipped:
                    case STEPSTATUS.Running:
                        //Stopping the procedure is an abort
                        stepStatus = STEPSTATUS.Aborted;
                        break;
                    default:
                        break;
                }
                CurrentStep.STEPSTATUS = stepStatus;
                Procedure_StoppedExtended?.Invoke(isUserAbort ?
                                    new AbortedByUserException() : (TestAbortedException)new AbortedBySystemException());
                Procedure_Stopped?.Invoke(isUserAbort);
                CurrentStepIndex = -1;
            }
        }

        public void AbortProcedureByUser()
        {
            StopProcedure(STEPSTATUS.Aborted);
        }

        public void AbortProcedureByError()
        {
            StopProcedure(STEPSTATUS.Failed);
        }

        /// <summary>
        /// Only raises Procedure_StepRejected; the step status and index stay unchanged.
        /// </summary>
        public void RejectStep()
        {
            Procedure_StepRejected?.Invoke();
        }

        /// <summary>
        /// Input is kept in LastUserInput only for UserInput steps; otherwise it is forwarded with
        /// NeedInputVerify false and not stored.
        /// </summary>
        internal void StepConfirmed(string UserInput)
        {
            if (CurrentStep != null && CurrentStep.STEPINTERACTION == STEPINTERACTION.UserInput)
            {
                LastUserInput = UserInput;
                Procedure_ApproveStep?.Invoke(true, UserInput);
            }
            else
            {
                Procedure_ApproveStep?.Invoke(false, UserInput);
            }
        }

        /// <summary>
        /// Only a Running step becomes Done, so a step set to Skipped by SkipStep keeps that
        /// status.
        /// </summary>
        public void PerformNextStep()
        {
            if (CurrentStepIndex > -1)
            {
                if (mXMLTestProcedure.STEP[CurrentStepIndex].STEPSTATUS == STEPSTATUS.Running)
                {
                    mXMLTestProcedure.STEP[CurrentStepIndex].STEPSTATUS = STEPSTATUS.Done;
                }
                TryToStartNextStep();
            }
        }

        public void PerformNextStep(int nextStepIndex)
        {
            if (CurrentStepIndex > -1)
            {
                if (mXMLTestProcedure.STEP[CurrentStepIndex].STEPSTATUS == STEPSTATUS.Running)
                {
                    mXMLTestProcedure.STEP[CurrentStepIndex].STEPSTATUS = STEPSTATUS.Done;
                }
                TryToStartNextStep(nextStepIndex);
            }
        }

        /// <summary>
        /// Requires a current step and does not advance. If called from a Procedure_NextStep
        /// handler, it stops RunProcedureStep from raising Procedure_StartStepInteraction.
        /// </summary>
        public void SkipStep()
        {
            mXMLTestProcedure.STEP[CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
            Procedure_StepSkipped?.Invoke();
        }

        #endregion

        #region private interface

        /// <summary>
        /// With 3 steps: at index 1 it makes step 2 Running and runs it; at index 2 it only raises
        /// Procedure_AllStepsDone.
        /// </summary>
        private void TryToStartNextStep()
        {
            Procedure_StepDone?.Invoke();

            if (CurrentStepIndex < mXMLTestProcedure.STEP.Length - 1)
            {
                LastUserInput = null;
                CurrentStepIndex++;

                mXMLTestProcedure.STEP[CurrentStepIndex].STEPSTATUS = STEPSTATUS.Running;
                mXMLTestProcedure.STEP[CurrentStepIndex].STEPSTATUSSpecified = true;

                RunProcedureStep();
            }
            else
            {
                Procedure_AllStepsDone?.Invoke();

            }
        }

        /// <summary>
        /// With 6 steps at index 1, nextStepIndex 4 marks steps 2 and 3 Skipped and runs step 4,
        /// while 6 or more only raises Procedure_AllStepsDone. An index at or below the current one
        /// skips nothing and runs that step again.
        /// </summary>
        private void TryToStartNextStep(int nextStepIndex)
        {
            var i = 0;
            Procedure_StepDone?.Invoke();

            if (nextStepIndex < mXMLTestProcedure.STEP.Length)
            {

                i = CurrentStepIndex + 1;
                for (; i < nextStepIndex; i++)
                {
                    mXMLTestProcedure.STEP[i].STEPSTATUS = STEPSTATUS.Skipped;
                }

                LastUserInput = null;
                CurrentStepIndex = nextStepIndex;

                mXMLTestProcedure.STEP[CurrentStepIndex].STEPSTATUS = STEPSTATUS.Running;
                mXMLTestProcedure.STEP[CurrentStepIndex].STEPSTATUSSpecified = true;

                RunProcedureStep();
            }
            else
            {
                Procedure_AllStepsDone?.Invoke();

            }
        }

        /// <summary>
        /// The index is captured first because Procedure_NextStep handlers may advance or stop the
        /// run; the interaction event fires only if that same step is still Running afterwards.
        /// </summary>
        private void RunProcedureStep()
        {
            var nextStepStepIndex = CurrentStepIndex;

            Procedure_StartingNextStep?.Invoke();
            Procedure_NextStep?.Invoke();


            if (mXMLTestProcedure.STEP[nextStepStepIndex].STEPSTATUS == STEPSTATUS.Running)
            {
                Procedure_StartStepInteraction?.Invoke();
            }
        }
        #endregion
        /// <summary>
        /// Null when no run is active or the index lies outside the steps.
        /// </summary>
        public STEP CurrentStep {
            get {
                if (CurrentStepIndex > -1 && CurrentStepIndex < mXMLTestProcedure.STEP.Length)
                {
                    return mXMLTestProcedure.STEP[CurrentStepIndex];
                }
                return null;
            }
        }

        public STEP[] Steps {
            get {
                return mXMLTestProcedure.STEP;
            }
        }
    }
}
