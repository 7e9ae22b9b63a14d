/*
 * Runs a capillary conditioning test on the CE module as two procedure steps. On Initialize, the
 * step handler fills vial and parameter placeholders in list 2901, downloads it and advances the
 * procedure. The CapillaryConditioning step then starts the list and waits for the event carrying
 * the final param. While the test runs, OnEvent turns each code-300 "EV" event with a known param
 * into a status message and a progress value. The Finished handler sends ABRT and reports final
 * progress however the test ends.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Linq;

namespace G7101A
{
  /// <summary>
  /// Class to perform capillary conditioning
  /// </summary>
  public class ReproCapillaryConditioning : G7101AFinalTestBaseClass
  {
    /// <summary>
    /// Cast from Procedure.CurrentStepIndex, so the member order must match the procedure's step
    /// order: index 0 is Initialize and 1 is CapillaryConditioning.
    /// </summary>
    private enum ProcedureSteps
    {
      Initialize,
      CapillaryConditioning
    }

    /// <summary>
    /// These strings are written into list 2901 as $ParamNo and compared with the Param of code-300
    /// events. They are case labels in one switch, so they must stay distinct.
    /// </summary>
    private const string _FlushNaOHFinishedEVParam = "2001";
    private const string _WaitTimeFinishedEVParam = "2002";
    private const string _FlushH2OFinishedEVParam = "2003";
    private const string _CosyFinishedEVParam = "2999";

    /// <summary>
    /// Class constructor
    /// </summary>
    public ReproCapillaryConditioning()
    {
      IsTest = true;
      // Finish, event and initialization handlers are attached here; the step handler is attached
      // only when automation initializes.
      TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
      Automation.Initializing += Automation_Initializing;
      OnEvent += ReproCapillaryConditioning_OnEvent;
    }

    private void ReproCapillaryConditioning_OnEvent(object sender, ComponentDataEventArgs e)
    {
      LCEventData ev = e.Data as LCEventData;

      // Events that arrive while the test is not running are ignored.
      if (!TestAutomation.IsRunning)
        return;


      // Only events of type "EV" (compared in upper case) with code number 300 report progress.
      if ((ev.EventType.ToUpper() == "EV") && (ev.CodeNumber == 300))
      {
        // Every matching event first reports 25 of 100. A known param then reports its stage out
        // of 25: 5, 10, 15 or 25 in run order. An unknown param leaves only this first call.
        TestResult.SET_PROGRESS(25, 100, 0);
        switch (ev.Param)
        {
          case _FlushNaOHFinishedEVParam:
            SetTestInformation("Flushing capillary with sodium hydroxide completed");
            SetTestInformation("Waiting till the Application time of the sodium hydroxide has elapsed.");
            TestResult.SET_PROGRESS(5, 25, 0);
            break;
          case _WaitTimeFinishedEVParam:
            SetTestInformation("Application time of the sodium hydroxide has elapsed");
            SetTestInformation("Flushing capillary with destilled water started.");
            TestResult.SET_PROGRESS(10, 25, 0);
            break;
          case _FlushH2OFinishedEVParam:
            SetTestInformation("Flushing capillary with destilled water completed");
            SetTestInformation("Flushing capillary with Buffer started.");
            TestResult.SET_PROGRESS(15, 25, 0);
            break;
          case _CosyFinishedEVParam:
            SetTestInformation("Flushing capillary with Buffer completed");
            TestResult.SET_PROGRESS(25, 25, 0);
            break;
        }
      }
    }

    private void Automation_Initializing(object sender, EventArgs e)
    {
      Procedure.Procedure_NextStep += Procedure_NextStep;
    }

    /// <summary>
    /// Start the cassette temperatur and analysis
    /// </summary>
    protected override void Start()
    {
      // Turns on cassette temperature control at 20 and enables analysis before any procedure step
      // runs.
      Instrument.SendCommand(CEModule, "CassetteTemperatureControl 1");
      Instrument.SendCommand(CEModule, "CassetteTemperature 20");
      Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
    }

    private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
    {
      // Runs whenever the test finishes, whether it passed or was aborted, so the module always
      // gets ABRT and a final progress value.
      Instrument.SendCommand(CEModule, "ABRT");
      CalculateAndSetTestProgress(true);
    }

    /// <summary>
    /// Handles the next step event
    /// </summary>
    /// <remarks>Cosy list is downlaoded and started</remarks>
    private void Procedure_NextStep()
    {
      // Progress is recalculated on entry to every step, before the step's own work.
      CalculateAndSetTestProgress(false);
      switch ((ProcedureSteps)Procedure.CurrentStepIndex)
      {
        case ProcedureSteps.Initialize:
          //COSY 2901 conditioning
          SetVialInCosyList(2901, 3, "$Inlet", _UsedVialsList["VialK"]); //Inlet vial Sodiumhydroxide
          // List 2901 entries 3, 7 and 9 get inlet vials K, L and D. Each of them uses vial A as
          // outlet.
          SetVialInCosyList(2901, 3, "$Outlet", _UsedVialsList["VialA"]);  //Outlet vial Electrolyte destill. water
          SetVialInCosyList(2901, 7, "$Inlet", _UsedVialsList["VialL"]); //Inlet vial Destill Water
          SetVialInCosyList(2901, 7, "$Outlet", _UsedVialsList["VialA"]);  //Outlet vial Electrolyte destill. water
          SetVialInCosyList(2901, 9, "$Inlet", _UsedVialsList["VialD"]); //Inlet Buffer vial
          SetVialInCosyList(2901, 9, "$Outlet", _UsedVialsList["VialA"]);  //Outlet vial Electrolyte destill. water
          // Entries 4, 6, 8 and 10 of list 2901 get the four params, so the list reports each
          // stage back through OnEvent.
          ReplaceVarInCosyList(2901, 4, "$ParamNo", _FlushNaOHFinishedEVParam);
          ReplaceVarInCosyList(2901, 6, "$ParamNo", _WaitTimeFinishedEVParam);
          ReplaceVarInCosyList(2901, 8, "$ParamNo", _FlushH2OFinishedEVParam);
          ReplaceVarInCosyList(2901, 10, "$ParamNo", _CosyFinishedEVParam);
          // The download must follow all placeholder edits so that the module receives the edited
          // list.
          Instrument.CosyLists[2901].Download(CEModule);

          TestResult.SET_PROGRESS(1, 25, 0);
          // Advancing raises this handler again with the CapillaryConditioning step.
          Procedure.PerformNextStep();
          break;
        case ProcedureSteps.CapillaryConditioning:
          SetTestInformation("Flushing capillary with sodium hydroxide started");
          Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
          // Starts list 2901 and blocks until the event "00300,2999" arrives or the wait times
          // out. Only the final param ends the wait.
          var replyMethod = SendWaitEvent(CEModule, "STRS 2901", 2000000, new string[] { "00300," + _CosyFinishedEVParam });

          if (CheckForTimeout(replyMethod))
          {
            // On timeout the running list is stopped with ABRT before the test is aborted.
            Instrument.SendCommand(CEModule, "ABRT");
            AbortTest("Timeout occured while conditioning the capillary", TESTSTATUS.AbortedbySystem);
          }
          else if ((replyMethod.CodeDescription.Contains("Analysis already in progress")) || (replyMethod.IsAcceptedCommand == false))
          {
            // If the module rejects the start or is already busy, the test aborts with the
            // module's localized text and no ABRT is sent.
            AbortTest(replyMethod.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
          }
          else
          {
            SetTestInformation("Conditioning of the capillary completed");
            // Passing here raises Finished, which still sends ABRT and sets the final progress.
            TestAutomation.Finish(TESTSTATUS.Passed);
          }
          break;
      }
    }
  }
}
