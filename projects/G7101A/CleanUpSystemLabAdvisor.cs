/*
 * Unloads any vials still held in the CE module's lifters, resets the CE and detector modules,
 * sends a setting command to the CE module and passes the test, all in one procedure step. As in
 * CleanUpSystem, the module references are read from global automation entries at test start, and
 * a missing entry aborts with AbortedbySystem. Lifter timeouts are logged and appended to the test
 * comment through SetComment but don't stop the cleanup. An exception from finishing the test is
 * logged instead of propagating.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;  //For use of the Color class
using System.Resources;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.LC;
using G7101A.Resources;

namespace G7101A
{
    public class CleanUpSystemLabAdvisor : G7101AFinalTestBaseClass
    {

        //Added reference to CE module
        private LC1100Module CEModule;

        private LC1100Module DetectorModule;

        //Added for the HW-Test purpose
        private const string _AbortTestEV = "99999";

        public CleanUpSystemLabAdvisor()
        {
            IsTest = true;
            TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            Automation.Initializing += new EventHandler(Automation_Initializing);
        }

        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        private void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            CEModule = null;
            DetectorModule = null;

            if (Automation.GetGlobalInformation("CEModule") != null)
            {
                CEModule = Automation.GetGlobalInformation("CEModule") as LC1100Module;
            }
            else
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }

            if (Automation.GetGlobalInformation("DetectorModule") != null)
            {
                DetectorModule = Automation.GetGlobalInformation("DetectorModule") as LC1100Module;
            }
            else
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }

        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {

        }


        protected override void Start()
        {
        }

        private enum ProcedureSteps
        {
            step1 = 0,          // Clean up

        }

        private void Procedure_NextStep()
        {
            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.step1:

                    // Vials are unloaded before the resets. Timeouts inside UnloadVials are only
                    // logged, so the reset and setting commands below still run.
                    UnloadVials();

                    //Added 2010-11-10   
                    Instrument.SendCommand(CEModule, "rset");
                    Instrument.SendCommand(DetectorModule, "rset");

                    //Added for HW Test Purpose
                    //This will allow HWTest mdoe in next power on
                    Instrument.SendCommand(CEModule, "PRSC 1");

                    try
                    {
                        // The finish call is wrapped so that an exception from it is written to
                        // the log as an error rather than leaving the step handler.
                        TestAutomation.Finish(TESTSTATUS.Passed);
                    }
                    catch (Exception ex)
                    {
                        AddLogLine(ex.Message, LOG_CATEGORY.LogError);
                    }

                    break;
            }
        }

        #region common functions

        /// <summary>
        /// Appends message to the result comment on a new line, or replaces a null or empty
        /// comment. E.g. an existing "Timeout A" plus "Timeout B" gives "Timeout A", then
        /// Environment.NewLine, then "Timeout B".
        /// </summary>
        private void SetComment(string message)
        {
            string existingComment = TestResult.COMMENT;

            if (string.IsNullOrEmpty(existingComment))
            {
                TestResult.SET_COMMENT = message;
            }
            else
            {
                TestResult.SET_COMMENT = string.Format("{0}{1}{2}", existingComment, System.Environment.NewLine, message);
            }
        }

        /// <summary>
        /// Checks the inlet, outlet and replenish lifters in that order. For each lifter whose
        /// GetLoadedVial result is above 0, it sends the matching remove command and waits through
        /// SendWaitEvent, with 40000 and the listed event. A timeout records an error in the
        /// comment and the log, then processing moves on to the next lifter; the method returns
        /// true on every path.
        /// </summary>
        private bool UnloadVials()
        {
            string errorMessage;

            if (GetLoadedVial((int)PhysicalPositionTypes.InletLifter) > 0)
            {
                if (CheckForTimeout(SendWaitEvent(CEModule, "RINL", 40000, new string[] { "15550" })))
                {
                    errorMessage = Strings.TimeoutRemoveVialFromInletLifter;
                    SetComment(errorMessage);
                    AddLogLine(errorMessage + ". " + Strings.TestAborted, LOG_CATEGORY.LogError);
                }
            }

            if (GetLoadedVial((int)PhysicalPositionTypes.OutletLifter) > 0)
            {
                if (CheckForTimeout(SendWaitEvent(CEModule, "ROUT", 40000, new string[] { "15550" })))
                {
                    errorMessage = Strings.TimeoutRemoveVialFromOutletLifter;
                    SetComment(errorMessage);
                    AddLogLine(errorMessage + ". " + Strings.TestAborted, LOG_CATEGORY.LogError);
                }
            }


            if (GetLoadedVial((int)PhysicalPositionTypes.ReplenishLifter) > 0)
            {
                if (CheckForTimeout(SendWaitEvent(CEModule, "RRPL", 40000, new string[] { "15550" })))
                {
                    errorMessage = Strings.TimeoutOccuredWhileRemovingTheVialFromTheReplenishLifter;
                    SetComment(errorMessage);
                    AddLogLine(errorMessage + ". " + Strings.TestAborted, LOG_CATEGORY.LogError);
                }
            }

            return true;
        }

        #endregion common functions

        /// <summary>
        /// Same ordering as CleanUpSystem: the test-set strings come first, then the base managers.
        /// </summary>
        protected override Collection<ResourceManager> ResourceStringManagers
        {
            get
            {
                Collection<ResourceManager> rm_list = base.ResourceStringManagers;
                rm_list.Insert(0, TestsetStrings.ResourceManager);
                return rm_list;
            }
        }

    }
}
