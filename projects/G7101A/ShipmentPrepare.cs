/*
 * Runs shipment preparation as a two-step test driven by cosy list 4201 on the CE module. Step 0
 * resets the state and fills the $ProgressEV and $FinishEV placeholders with event parameters 4201
 * and 4299, counting the lines as the progress total. It also gathers per-event log lines and the
 * result text from the XML values, downloads the list, restores the placeholders and moves on.
 * Step 1 enables cassette temperature analysis and starts the list. Each EV 300 with 4201 logs its
 * line and advances progress, and 4299 writes the result comment and passes the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;

namespace G7101A
{
  public class ShipmentPrepare : G7101AFinalTestBaseClass
  {
    /// <summary>
    /// These values replace the placeholders in list 4201 and are matched again in the event
    /// handler, so both must agree.
    /// </summary>
    const string _CMDFinishEV = "4201";
    const string _CosyFinishEV = "4299";

    private enum ProcedureSteps
    {
      Initalize = 0,
      PrepareShipment = 1
    }

    int _NoOfProgressEV;
    int _ActProgressEVCount;
    string _TestResultString;
    /// <summary>
    /// Keyed by the number taken from the value name after "LogString", and matched against the
    /// count of progress events received so far, starting at 0.
    /// </summary>
    Dictionary<int, string> _LogLineEntries;

    public ShipmentPrepare()
    {
      // This should not be modified. 
      // Change the field in the TestAutomation class instead.
      IsTest = true;
      TestAutomation.Finished += new EventHandler<Agilent.LabDeviceToolkit.TestFinishEventArgs>(TestAutomation_Finished);
      Automation.Initializing += new EventHandler(Automation_Initializing);
      OnEvent += new EventHandler<ComponentDataEventArgs>(ShipmentPrepare_OnEvent);

      _LogLineEntries = new Dictionary<int, string>();
    }

    private void ShipmentPrepare_OnEvent(object sender, ComponentDataEventArgs e)
    {
      if (!TestAutomation.IsRunning)
      {
        return;
      }

      LCEventData ev = e.Data as LCEventData;

      if (ev.EventType.ToUpper() == "EV" && ev.CodeNumber == 300)
      {
        switch (ev.Param)
        {
          case _CMDFinishEV:
            {
              // For the first 4201 event the count is 0, so the entry from "LogString0" is logged,
              // progress shows 0 of N, and the count becomes 1.
              if (_LogLineEntries.ContainsKey(_ActProgressEVCount))
              {
                AddLogLine(_LogLineEntries[_ActProgressEVCount], Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY.LogMessage);
              }

              TestResult.SET_PROGRESS(_ActProgressEVCount, _NoOfProgressEV);
              _ActProgressEVCount++;
              break;
            }

          case _CosyFinishEV:
            {
              TestResult.SET_COMMENT = _TestResultString;
              AddLogLine(_TestResultString, Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY.LogMessage);
              // Progress is set to full however many progress events actually arrived.
              TestResult.SET_PROGRESS(_NoOfProgressEV, _NoOfProgressEV);
              TestAutomation.Finish(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed);
              break;
            }
          default:
            {
              break;
            }
        }
      }
    }

    private void Automation_Initializing(object sender, EventArgs e)
    {
      Procedure.Procedure_NextStep += new Agilent.LabDeviceToolkit.Xml.TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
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
    }

    private void Procedure_NextStep()
    {
      LCReplyData replyCosy;
      switch (Procedure.CurrentStepIndex)
      {
        case (int)ProcedureSteps.Initalize:
          _LogLineEntries.Clear();
          _ActProgressEVCount = 0;
          _NoOfProgressEV = 0;
          _TestResultString = "";

          // Placeholders are replaced in the stored list for the download and put back afterwards,
          // so every run finds them again.
          var noLines = Instrument.CosyLists[4201].Lines.GetLength(0);
          var originalLines = new Dictionary<int, string>();
          for (int i = 0; i < noLines; i++)
          {
            originalLines[i] = Instrument.CosyLists[4201].Lines[i];
            // The total counts lines, not occurrences: a line holding $ProgressEV twice has both
            // replaced but adds 1, and a line with both placeholders adds 2.
            if (Instrument.CosyLists[4201].Lines[i].Contains("$ProgressEV"))
            {
              Instrument.CosyLists[4201].Lines[i] = Instrument.CosyLists[4201].Lines[i].Replace("$ProgressEV", _CMDFinishEV);
              _NoOfProgressEV++;
            }

            if (Instrument.CosyLists[4201].Lines[i].Contains("$FinishEV"))
            {
              Instrument.CosyLists[4201].Lines[i] = Instrument.CosyLists[4201].Lines[i].Replace("$FinishEV", _CosyFinishEV);
              _NoOfProgressEV++;
            }
          }

          foreach (var value in Values.VALUE)
          {
            // Contains matches any name that includes "LogString". Dictionary.Add throws if two
            // names give the same key.
            if (value.NAME.Contains("LogString"))
            {
              var dictionaryKey = ConvertStringToInteger(value.NAME.Replace("LogString", ""));
              _LogLineEntries.Add(dictionaryKey, value.VALUEVAL);
            }

            if (value.NAME == "ResultString")
            {
              _TestResultString = value.VALUEVAL;
            }
          }

          // Spaces are removed from TestRunTime, so "1 5" is shown as "15" followed by the
          // localized word for minutes. The entry must exist.
          TestXML.SET_APPROXIMATE_TIME(Values["TestRunTime"].VALUEVAL.Replace(" ", "") + " " + Resources.Strings.Minutes);
          TestResult.SET_PROGRESS(0, _NoOfProgressEV);

          // The list is downloaded while it holds the replaced values, and only then are the
          // stored lines put back.
          Instrument.CosyLists[4201].Download(CEModule);
          foreach (var originalLine in originalLines)
          {
            Instrument.CosyLists[4201].Lines[originalLine.Key] = originalLine.Value;
          }

          // Step 1 follows at once, with no operator action between the steps.
          Procedure.PerformNextStep();
          break;

        case (int)ProcedureSteps.PrepareShipment:
          Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");

          replyCosy = Instrument.SendCommand(CEModule, "strs 4201");
          // Starting counts as failed if the reply text says an analysis is already running, even
          // when the command was accepted.
          if (replyCosy.CodeDescription.Contains("Analysis already in progress") || !replyCosy.IsAcceptedCommand)
          {
            AbortTest("Failed to start Analysis.", Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem);
          }
          break;
      }
    }
  }
}
