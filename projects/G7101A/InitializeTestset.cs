using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Linq;

namespace G7101A
{
  public class InitializeTestset : G7101AFinalTestBaseClass
  {
    #region Initialization
    public InitializeTestset()
    {
      IsTest = true;
      TestAutomation.Finished += TestAutomation_Finished;
      Automation.Initializing += Automation_Initializing;
    }

    /// <summary>
    ///   Subscribe to the event "NextStep" only after Initializing of the automation. Otherwise this event would occure one time too much at the beginning.
    /// </summary>
    private void Automation_Initializing(object sender, EventArgs e)
    {
      Procedure.Procedure_NextStep += Procedure_NextStep;
    }

    /// <summary>
    ///   This method is automatiaclly called after being initialized via <see cref="TestAutomationBaseClass{T}.Initialize()" />. 
    ///   Code can be added to perform required task directly after initialization.
    /// </summary>
    protected override void Start()
    {
    }

    /// <summary>
    ///   This method is called when the test is stopped by the user or finished by <see cref="TestAutomationBaseClass{T}.Finish(TESTSTATUS)"/>.
    /// </summary>
    private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
    {
      CalculateAndSetTestProgress(true);
    }
    #endregion

    private enum ProcedureSteps
    {
      step_FindDevices, 
      PrepareInstrument,
    }

    #region NextStep
    /// <summary>
    ///   This method is called for every step of the test procedure.
    /// </summary>
    private void Procedure_NextStep()
    {
      //Update Test Progress
      CalculateAndSetTestProgress(false);

      switch (Procedure.CurrentStepIndex)
      {
        case (int)ProcedureSteps.step_FindDevices:
          if(find_devices())
          {
            SetTestInformation(Resources.Strings.AllModulesUnderTestFound);

            //store the selection in the global knowledge
            Automation.AddGlobalInformation("SelectedTests", Automation.SelectedTests);
            SetTestInformation(Resources.Strings.SelectedTestsStored);

            if(IsModuleTest)
            {
              //prepare Vialhandler for opening
              Instrument.SendCommand(CEModule, "VIALHANDLER:SIMULATEDOOR 1");
              // The simulated door stays open for one second before closing, so the vial handler
              // sees a full open and close cycle.
              System.Threading.Thread.Sleep(1000);
              Instrument.SendCommand(CEModule, "VIALHANDLER:SIMULATEDOOR 0");
            }
            // Moves on to PrepareInstrument only after both modules are found; the failure path
            // ends the test instead.
            Procedure.PerformNextStep();
          }
          else
          {
            AbortTest(Resources.Strings.ErrorFindingDevices, TESTSTATUS.Failed);
          }
          break;
        case (int)ProcedureSteps.PrepareInstrument:
          foreach(int id in Automation.SelectedTests)
          {
            if(id == 26 || id == 45)
            {
              // Lamp 26 and 45 need the lamp; one switch-on is enough, so the loop stops at the
              // first match and duplicate ids cause no second call.
              SwitchOnD2Lamp();
              break;
            }
          }

          // Clears any cassette recorded by an earlier run so later steps start without one.
          if(Automation.GetGlobalInformation("ActualInsertedCassette") != null)
          {
            Automation.RemoveGlobalInformation("ActualInsertedCassette");
          }

          LCReplyData reply = Instrument.SendCommand(CEModule, "STAT?");
          // Abort is sent only when the module reports a running analysis; an idle module gets no
          // command.
          if(!reply.Reply.Contains("NO_ANALYSIS"))
          {
            Instrument.SendCommand(CEModule, "ABRT");
          }

          reply = Instrument.SendCommand(DetectorModule, "STAT?");
          if(!reply.Reply.Contains("NO_ANALYSIS"))
          {
            Instrument.SendCommand(DetectorModule, "ABRT");
          }

          TestAutomation.Finish(TESTSTATUS.Passed);
          break;
      }
    }
    #endregion

    #region Private methods
    private bool find_devices()
    {
      CEModule = null;
      DetectorModule = null;

      foreach(LC1100Module module in Instrument.Modules)
      {
        // Only the first module of each required type is taken; later modules of the same type are
        // ignored because the null check fails.
        if(module.ModuleType == Values["RequiredCEModule"].VALUEVAL && CEModule == null)
        {
          CEModule = module;

          Automation.AddGlobalInformation("CEModule", CEModule);
        }
        else if(module.ModuleType == Values["RequiredDetectorModule"].VALUEVAL && DetectorModule == null)
        {
          DetectorModule = module;

          Automation.AddGlobalInformation("DetectorModule", DetectorModule);
        }

        // Returns as soon as both modules are set, so the global information is written at most
        // once per module and extra modules are not scanned.
        if(CEModule != null && DetectorModule != null)
        {
          return true;
        }
      }
      // Reached when the instrument has no modules or one of the two required types is missing;
      // the caller then aborts the test as failed.
      return false;
    }


    #endregion
  }
}
