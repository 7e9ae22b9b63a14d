/*
 * Runs a single cleanup step that resets the CE and detector modules, sends a setting command to
 * the CE module and then passes the test. Both module references come from global automation
 * entries read when the test starts. A missing entry aborts the test with AbortedbySystem, but the
 * other lookup still runs. Unlike CleanUpSystemLabAdvisor, it derives from LCBase and unloads no
 * vials.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;  //For use of the Color class
using System.Resources;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using G7101A.Resources;


namespace G7101A
{
    public class CleanUpSystem : LCBase
    {
        //Added reference to CE module
        private LC1100Module CEModule;

        private LC1100Module DetectorModule;

        //Added for the HW-Test purpose
        private const string _AbortTestEV = "99999";

        public CleanUpSystem()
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

            // The as cast leaves the field null if the stored object is not an LC1100Module; only
            // a missing entry triggers the abort.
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


        private enum ProcedureSteps
        {
            step1 = 0,          // Clean up

        }

        private void Procedure_NextStep()
        {
            // Only step index 0 is handled, and no other index finishes the test from here.
            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.step1:

                    //Added 2010-11-10   
                    Instrument.SendCommand(CEModule, "rset");
                    // The order is: reset CE, reset detector, then the setting command to the CE
                    // module; the pass is reported only after all three sends.
                    Instrument.SendCommand(DetectorModule, "rset");

                    //Added for HW Test Purpose
                    //This will allow HWTest mdoe in next power on
                    Instrument.SendCommand(CEModule, "PRSC 1");

                    TestAutomation.Finish(TESTSTATUS.Passed);
                    break;
            }
        }

        protected override Collection<ResourceManager> ResourceStringManagers
        {
            get
            {
                Collection<ResourceManager> rm_list = base.ResourceStringManagers;
                // TestsetStrings is placed at index 0, ahead of the managers the base class
                // supplies, and the combined collection is returned.
                rm_list.Insert(0, TestsetStrings.ResourceManager);
                return rm_list;
            }
        }

    }
}
