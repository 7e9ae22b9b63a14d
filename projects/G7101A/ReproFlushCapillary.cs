/*
 * Runs a capillary flush as a one-step test. When the procedure reaches step 0, it reads the flush
 * time and the vial numbers from the test's XML values and lets the operator confirm or change the
 * time. It then fills placeholders in cosy list 200, downloads the list to the CE module and
 * starts it. The rest is driven by instrument events: EV 300 with parameter 201 reports the start,
 * 299 finishes the test as passed, and EE events end it as aborted. On finish the CE module gets
 * "stop" and the detector module is told to stop list 200.
 */
using System;
using Agilent.LabDeviceToolkit.IO;

namespace G7101A
{
  public class ReproFlushCapillary : G7101AFinalTestBaseClass
  {
    /// <summary>
    /// These two texts are written into list 200 and compared again in the event handler, so both
    /// places must use the same value.
    /// </summary>
    const string _StartedFlushEVParam = "201";
    const string _FinishedFlushEVParam = "299";
    int mTime;
    int mInletvial;
    int mOutletVial;

    private enum ProcedureSteps
    {
      FlushSystem = 0
    }

    public ReproFlushCapillary()
    {
      // This should not be modified. 
      // Change the field in the TestAutomation class instead.

      IsTest = true;
      TestAutomation.Finished += TestAutomation_Finished;

      Automation.Initializing += Automation_Initializing;

      OnEvent += ReproFlushCapillary_OnEvent;
    }

    private void Automation_Initializing(object sender, EventArgs e)
    {
      Procedure.Procedure_NextStep += Procedure_NextStep;
    }

    /// <summary>
    /// Called when test is ready to start
    /// </summary>
    protected override void Start()
    {
    }

    /// <summary>
    /// Finish
    /// </summary>
    private void TestAutomation_Finished(object sender, Agilent.LabDeviceToolkit.TestFinishEventArgs e)
    {
      // Runs on every finish, passed or aborted, so both modules are told to stop even after a
      // normal end.
      Instrument.SendCommand(CEModule, "stop");
      Instrument.SendCommand(DetectorModule, "Cosy:stop 200");
    }

    private void Procedure_NextStep()
    {
      LCReplyData replyCosy;
      switch (Procedure.CurrentStepIndex)
      {
        case (int)ProcedureSteps.FlushSystem:
          // On failure the test is aborted and the dialog below is not shown.
          if (!ReadXMLValues())
          {
            AddLogLine("XML values misconfigured", Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY.LogError);
            TestAutomation.Abort(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem);
            break;
          }

          // The pattern accepts only positive integers, with leading zeros allowed: "0030" passes,
          // while "0" and "-5" do not. The box starts with the flush time from the XML.
          var valueinput = new Agilent.LabDeviceToolkit.Windows.Forms.InputValueDescription("Flush time", new System.Text.RegularExpressions.Regex(@"^0*[1-9][0-9]*$"), mTime.ToString());

          var message = $"Press OK to use standard flush time or enter new flush time (in seconds).\r\nTest flushes from vial [{mInletvial.ToString()}] to [{mOutletVial.ToString()}]. Press Cancel to skip test.";
          valueinput = ShowMessageBoxValueInput(message, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.OkCancel, valueinput);
          // A null result means the operator pressed Cancel, and a skipped flush still counts as
          // Passed.
          if (valueinput == null)
          {
            AddLogLine("Operator skipped 'FlushCapillary'", Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY.LogMessage);
            TestAutomation.Finish(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed);
            break;
          }
          else
          {
            // The pattern does not limit size, so "99999999999" passes the dialog but fails here
            // because it exceeds int.MaxValue.
            if (!int.TryParse(valueinput.Value, out mTime))
            {
              TestAutomation.Finish(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem);
              break;
            }

            // The start and finish parameters and the flush settings go into list 200 before the
            // download, so the running list reports the events the handler below waits for.
            ReplaceVarInCosyList(200, 3, "$ParamNo", _StartedFlushEVParam);
            ReplaceVarInCosyList(200, 4, "$Time", mTime.ToString());
            ReplaceVarInCosyList(200, 4, "$Inlet", mInletvial.ToString());
            ReplaceVarInCosyList(200, 4, "$Outlet", mOutletVial.ToString());
            ReplaceVarInCosyList(200, 5, "$ParamNo", _FinishedFlushEVParam);

            Instrument.CosyLists[200].Download(CEModule);

            replyCosy = Instrument.SendCommand(CEModule, "COSY:STRT 200");
            // If the start command is rejected, the test is aborted and no flush events follow.
            if (!replyCosy.IsAcceptedCommand)
            {
              AbortTest("Command not accepted", Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem);
            }
          }
          break;
      }
    }

    /// <summary>
    /// Returns false if any of the three entries is missing or is not an integer.
    /// </summary>
    private bool ReadXMLValues()
    {
      bool success = true;

      if (Values["FlushTime"] == null ||
        Values["InletVial"] == null ||
        Values["OutletVial"] == null)
        return false;

      // &= does not short-circuit, so all three values are parsed even after one fails; with
      // FlushTime "abc", mTime becomes 0 while the vials are still read.
      success &= int.TryParse(Values["FlushTime"].VALUEVAL, out mTime);
      success &= int.TryParse(Values["InletVial"].VALUEVAL, out mInletvial);
      success &= int.TryParse(Values["OutletVial"].VALUEVAL, out mOutletVial);

      return success;
    }

    private void ReproFlushCapillary_OnEvent(object sender, ComponentDataEventArgs e)
    {
      LCEventData ev = e.Data as LCEventData;

      // Events that arrive while no test is running, such as late ones after a finish, are
      // ignored.
      if (!TestAutomation.IsRunning)
        return;

      // ToUpper makes the type check case-insensitive, so "ev" also matches.
      if (ev.EventType.ToUpper() == "EV" && ev.CodeNumber == 300)
      {
        switch (ev.Param)
        {
          case _StartedFlushEVParam:
            {
              SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Started flushing capillary");
              break;
            }

          case _FinishedFlushEVParam:
            {
              SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Finished flushing capillary");
              TestAutomation.Finish(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed);
              break;
            }

          default:
            {
              break;
            }
        }
      }
      else if (ev.EventType.ToUpper() == "EE" && (ev.CodeNumber == 15969 || ev.CodeNumber == 15970))
      {
        Instrument.SendCommand(CEModule, "stop");
        Instrument.SendCommand(DetectorModule, "Cosy:stop 200");
        AddLogLine($"Vial missing. Check if inlet [{mInletvial.ToString()}] and outlet [{mOutletVial.ToString()}] vial are available!", Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY.LogError);
        TestAutomation.Finish(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem);
      }
      else if (ev.EventType.ToUpper() == "EE")
      {
        // Every other EE error aborts the test without its own stop commands or log line.
        TestAutomation.Finish(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem);
      }
    }
  }
}
