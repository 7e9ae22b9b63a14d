using System;
using System.Threading;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.LC.Data;
using Convert = System.Convert;
using Agilent.LabDeviceToolkit.Windows.Forms;

// Instrument specific namespaces
using Agilent.LabDeviceToolkit.IO;
using System.Globalization;
using Agilent.LabDeviceToolkit.LC.CompactLC;

// Adding extra namespaces.
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Drawing;

namespace Agilent.LabDeviceToolkit.LC.CompactLC.ALSWrongPressureCheck
{
  /// <summary>
  /// Service check that holds the pump at the operating pressure, then switches to the flow
  /// measured there and runs sampler (list 7) or pump (list 8) sequences. Instrument event 300 with
  /// parameters 5000..5004 and 6000/6001 marks where pressure slices start and stop. Those slices
  /// are evaluated for a blockage, a leak or a pump valve fault.
  /// </summary>
  public class ALSWrongPressureCheck : CompactLCBase
  {
    public ALSWrongPressureCheck ()
    {
      TestAutomation.Started += new System.EventHandler<TestStartEventArgs>(TestAutomation_Started);
      TestAutomation.Finished += new System.EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
      base.OnEvent += new EventHandler<ComponentDataEventArgs>(ALSPressureToHighCheck_OnEvent);
      base.OnActual += new EventHandler<ComponentDataEventArgs>(WaitForPresAndRipple_OnActual);
      mIsTestInitialized = false;
    }

    // general variable to store if all test function have been done before or if test was aborted earlier
    private bool mIsTestInitialized = false;
    private LC1100Module mALS;
    private LC1100Module mPump;

    // kind of constant values
    private const int FILTER_LENGTH = 30;

    // internal variables for measurement and calculations based on Stroke volume and ALS Injection volume
    private double mOperatingPressure;
    private double mOperatingFlow;
    private PumpState mPumpState;
    private List<double> mFlow;
    private List<double> mRipple;

    /// <summary>
    /// Each EVNT 7,500x is reported back as event 300 with that parameter number. 5000/5001 bracket
    /// the main-pass/bypass slice and 5002/5003 bracket the needle-up slice, so the order of the
    /// EVNT lines sets which pressure samples end up in each slice.
    /// </summary>
    private string mALSCosyListFull = "COSY:NEW 7; " +
                                      "COSY:EVNT 7,5000; " +
                                      "COSY:WAIT 7,20; " +
                                      "COSY:ISEQ 7,'vlve 2,0,1'; " +
                                      "COSY:WAIT 7,20; " +
                                      "COSY:EVNT 7,5001; " +
                                      "COSY:ISEQ 7,'vlve 0,0,1'; " +
                                      "COSY:WAIT 7,2; " +
                                      "COSY:WAIT 7,5; " +
                                      "COSY:EVNT 7,5002;" +
                                      "COSY:ISEQ 7,'vlve 3,0,10'; " +
                                      "COSY:WAIT 7,5; " +
                                      "COSY:ISEQ 7, 'NDLE 1,0,0'; " +
                                      "COSY:EVNT 7,5003; " +
                                      "COSY:WAIT 7,5; " +
                                      "COSY:EVNT 7,5004;";

    /// <summary>
    /// Same event markers as the full list, but the valve steps are REM lines, so the events still
    /// fire and the slices are still taken without moving those valves.
    /// </summary>
    private string mALSCosyListFullDummy = "COSY:NEW 7; " +
                                           "COSY:EVNT 7,5000; " +
                                           "COSY:WAIT 7,20; " +
                                           "COSY:ISEQ 7,'vlve 2,0,1'; " +
                                           "COSY:WAIT 7,20; " +
                                           "COSY:REM 7,'vlve 0,0,1'; " +
                                           "COSY:WAIT 7,2; " +
                                           "COSY:EVNT 7,5001; " +
                                           "COSY:WAIT 7,20; " +
                                           "COSY:EVNT 7,5002;" +
                                           "COSY:REM 7,'vlve 3,0,10'; " +
                                           "COSY:WAIT 7,20; " +
                                           "COSY:EVNT 7,5003; " +
                                           "COSY:WAIT 7,5; " +
                                           "COSY:EVNT 7,5004;";

    /// <summary>
    /// Only the 5000/5001 markers, so only the main-pass/bypass difference is measured with this
    /// list.
    /// </summary>
    private string mALSCosyListSwitchBypass = "COSY:NEW 7; " +
                                               "COSY:EVNT 7,5000; " +
                                               "COSY:WAIT 7,20; " +
                                               "COSY:ISEQ 7,'vlve 2,0,1'; " +
                                               "COSY:WAIT 7,20; " +
                                               "COSY:EVNT 7,5001; " +
                                               "COSY:ISEQ 7,'vlve 0,0,1';";

    private string mALSCosyListSwitchBypassDummy = "COSY:NEW 7; " +
                                                   "COSY:EVNT 7,5000; " +
                                                   "COSY:WAIT 7,20; " +
                                                   "COSY:ISEQ 7,'vlve 2,0,1'; " +
                                                   "COSY:WAIT 7,20; " +
                                                   "COSY:REM 7,'vlve 0,0,1'; " +
                                                   "COSY:WAIT 7,2; " +
                                                   "COSY:EVNT 7,5001;";

    /// <summary>
    /// 6000 and 6001 bracket a 40-unit wait on the pump; the pressure and piston samples in between
    /// become the pump analysis slice.
    /// </summary>
    private string mPumpCosyListFull = "COSY:NEW 8; " +
                                       "COSY:EVNT 8,6000; " +
                                       "COSY:WAIT 8,40; " +
                                       "COSY:EVNT 8,6001;";

    // Module restore management
    private RestoreModule mRestoreModule ;

    // internal functions to stop the ripple observation after two observations.
    private TestResources mTestResource;
    /// <summary>
    /// NoAbortAllowed is the only state in which events 108/128 abort the test; TestDone turns that
    /// off again.
    /// </summary>
    private enum TestResources { NotInitialized, NoAbortAllowed, TestDone };
    private RippleObservationCaller mRippleObserver;
    /// <summary>
    /// Stages of the ripple observation: TestStart and PumpDiagnosis wait for stable ripple under
    /// pressure control. The SetConstantFlow stages wait again after the switch to constant flow.
    /// </summary>
    private enum RippleObservationCaller { NotInitialized, NotActive, TestStart, SetConstantFlowALS, SetConstantFlowPump, PumpDiagnosis };
    private WaitStates mWaitState;
    private enum WaitStates { NotInitialized, WaitingPressureReached, Elapsed };
    private ManualResetEvent mWaitEvent;
    Dictionary<string, SignalSlice> mPressureSliceDic;

    private enum PumpState
    {
      /// <summary>
      /// power level on PumpState is not set
      /// </summary>
      PumpNotSet = -1,
      /// <summary>
      /// power level on Off
      /// </summary>
      PumpOff = 0,
      /// <summary>
      /// power level on On
      /// </summary>
      PumpOn = 1,
      /// <summary>
      /// power level on StandBy
      /// </summary>
      PumpStandby = 2
    }

    private void TestAutomation_Started ( object sender, TestStartEventArgs e )
    {
      // Stays false until both modules are found and the monitor is opened; the event handler
      // ignores module-specific events until then.
      mIsTestInitialized = false;
      
      // internal functions to stop the ripple observation after two observations.
      mWaitEvent = new ManualResetEvent(false);
      mWaitState = WaitStates.NotInitialized;
      mWaitEvent.Reset();
      mTestResource = TestResources.NotInitialized;
      mRippleObserver = RippleObservationCaller.NotInitialized;

      mPumpState = PumpState.PumpNotSet;
      // operating pressure for ALS wrong pressure check
      mOperatingPressure = Convert.ToDouble(PluginData.TestValues ["TestValOperatingPressure"].ItemDef.Value.Val,
                                            System.Globalization.CultureInfo.InvariantCulture);

      // contains all pressure sliced added in UI
      mPressureSliceDic = new Dictionary<string, SignalSlice>();

      // The sampler is looked up first; if it is missing, the pump is never searched and no
      // monitor is opened.
      if (FindALS () == false) return;
      if (FindPump () == false) return;

      // make also trace stream for the piston position of the pump as a debug support
      Instrument.SendCommand(mPump, "HIPR 300");

      mFlow = new List<double>();
      mRipple = new List<double>();

      // Each monitor reply raises OnActual, which appends one ripple and one flow value; every
      // mean and ripple window below counts these samples.
      OpenMonitor(mPump, "MONI:STRT 1,\"ACT:RIPL?;ACT:FLOW?\"");

      mIsTestInitialized = true;
    }

    private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
    {
      // Closes the wait event and forces NotActive before the lists are reset, so late actual
      // values no longer advance the observation stages.
      AbortRippleObservation();

      // Without the pump (searched after the sampler) the test aborted at start: nothing was set up.
      if (mPump == null)
        return;

      // RSET followed by NEW leaves lists 7 and 8 empty, so no sequence can be started again after
      // the test.
      Instrument.SendCommand(mALS, "COSY:RSET; COSY:NEW 7");
      Instrument.SendCommand(mPump, "COSY:RSET; COSY:NEW 8");

      // restore module default settings in instrument
      mRestoreModule.SendRestoreInstructions();

      //set flow of pump actively to 0 mL/min
      Instrument.SendCommand(mPump, "FLOW 0");

      //switch off pump
      SwitchOffPump();

      //close monitor
      Instrument.CloseChannel(mPump, "MO");
    }

    public void DoLoadALSCosyListFullTest()
    {
      // Called from GUI load ALS cosy list
      LoadConfiguredList(mALSCosyListFull, mALSCosyListFullDummy);
    }

    public void DoLoadALSCosyListSwitchBypass()
    {
      // Called from GUI load ALS cosy list
      LoadConfiguredList(mALSCosyListSwitchBypass, mALSCosyListSwitchBypassDummy);
    }

    public void DoPreparePump()
    {
      // call from GUI prepare pump
      SwitchOnPump();
      SetPumpConditions();

      // From here on, sampler or pump events 108/128 abort the test.
      mTestResource = TestResources.NoAbortAllowed;
    }

    public void DoPressureObservationStartTestStart()
    {
      EPTrace.Method();

      // start operating pressure at Pump
      LCReplyData replyData = Instrument.SendCommand(mPump, "KPRS:STRT " + mOperatingPressure.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",-3,300");
      
      EPTrace.InstrumentReply(replyData.Reply);

      //start ripple observation
      StartRippleObservation(RippleObservationCaller.TestStart);

      //wait till it is stable for x seconds
      PressureObservationTimeout();
    }

    public void DoStartPressureTooLowPumpList()
    {
      StartPumpCosyList ();
    }

    public void DoPressureObservationStartPressureDiagnosis()
    {
      StartRippleObservation(RippleObservationCaller.PumpDiagnosis);
    }

    public void DoEvaluatePressureTooHigh()
    {
      EvaluatePressureTooHigh ();
    }

    public void DoEvaluatePressureTooLow()
    {
      EvaluatePressureTooLow();
    }

    private void StartRippleObservation(RippleObservationCaller rippleObserver)
    {
      EPTrace.Info("StartRippleObservation " + rippleObserver.ToString());
      
      // A NotActive argument only turns NotInitialized into NotActive and otherwise leaves the
      // current stage unchanged.
      if (RippleObservationCaller.NotInitialized == mRippleObserver)
      {
        mRippleObserver = RippleObservationCaller.NotActive;
      }
      
      if (RippleObservationCaller.NotActive != rippleObserver)
      {
        mRippleObserver = rippleObserver;
      }
    }

    private void PressureObservationTimeout()
    {
      WaitForPressureReached(WaitStates.WaitingPressureReached);
    }

    private void WaitForPressureReached(WaitStates waitState)
    {
      mWaitEvent.Reset();

      mWaitState = waitState;

      // wait by automation for observations to be calculated
      if (mWaitEvent.WaitOne(240000, false) == false)
      {
        string pressure = string.Format(Strings.ErrorPressureNotReached, 
                          PluginData.Signals["SignalPressure"].YValues[PluginData.Signals["SignalPressure"].YValues.Length - 1], 
                          Strings.UnitPressure);
        
        RemoveTestResourcesAndAbort(TESTSTATUS.Failed, pressure);
      }
    }

    private void RemoveTestResourcesAndAbort(TESTSTATUS testStat, string ErrorMsg)
    {
      EPTrace.Info(ErrorMsg);

      // Marks the test done first, so the 108/128 event check cannot abort a second time while
      // this abort runs.
      mTestResource = TestResources.TestDone;

      mRippleObserver = RippleObservationCaller.NotActive;

      StopRippleObservation ();

      CommonProcs.ErrorAction(this, testStat, ErrorMsg);
    }

    private void StopRippleObservation()
    {
      EPTrace.Method ();

      // ste RippleObserver to NotActive, even if the test is aborted meanwhile.
      RippleObservationCaller rippleObserver = mRippleObserver;
      mRippleObserver = RippleObservationCaller.NotActive;

      switch (rippleObserver)
      {
        case RippleObservationCaller.NotActive:
          //do nothing RippleObservationCaller is not active
          break;

        // Stages chain as TestStart -> SetConstantFlowALS -> sampler list 7, and PumpDiagnosis ->
        // SetConstantFlowPump -> pump list 8.
        case RippleObservationCaller.TestStart:
          //change from pressure control to flow control and start observation again.
          SetConstantOperatingFlow(RippleObservationCaller.SetConstantFlowALS);
          break;

        case RippleObservationCaller.SetConstantFlowALS:
          //release wait event
          mWaitState = WaitStates.Elapsed;
          mWaitEvent.Set();
          //start ALS cosy list
          StartALSCosyList();
          break;

        case RippleObservationCaller.PumpDiagnosis:
          //change from pressure control to flow control and start observation again.
          SetConstantOperatingFlow(RippleObservationCaller.SetConstantFlowPump);
          break;

        case RippleObservationCaller.SetConstantFlowPump:
          //start pump cosy list
          StartPumpCosyList ();
          break;
      }
    }

    private void AbortRippleObservation()
    {
      mWaitState = WaitStates.Elapsed;
      mRippleObserver = RippleObservationCaller.NotActive;
      mWaitEvent.Close();
    }

    private void SetConstantOperatingFlow(RippleObservationCaller source)
    {
      EPTrace.Method();

      double[] mFlowArray = mFlow.ToArray();

      // array init lenght = 0
      if (mFlowArray != null)
      {
        //filter length must be longer than 30 to calc mean
        if (mFlowArray.Length > FILTER_LENGTH)
        {
          // Mean over the last FILTER_LENGTH + 1 flow samples. With 40 samples it averages indices
          // 9..39, the flow the pump needed to hold the pressure.
          mOperatingFlow = Analysis.Math.Mean(mFlowArray, mFlowArray.Length - FILTER_LENGTH - 1, mFlowArray.Length - 1);
          // If the pump holds the operating pressure with no more than 0.05 flow, the path is
          // treated as blocked, and the test fails with the filter-blocked message.
          if (mOperatingFlow > 0.05)
          {
            EPTrace.Info("********************************** change from pressure control to flow control *********************************");

            LCReplyData replyData;

            // change from pressure control to flow control
            replyData = Instrument.SendCommand(mPump, string.Format(System.Globalization.CultureInfo.InvariantCulture, "FLOW {0:#.###}", mOperatingFlow));

            //debugging Info (optional)
            EPTrace.InstrumentReply(replyData.UnParsed);

            // add new named value to log flow
            TestResult.NAMEDVALUES.Add(Strings.ResValConstantFlow,
                                       string.Format("{0:#.###}", mOperatingFlow),
                                       Strings.ResValConstantFlowUnit, 
                                       DISPLAYLEVEL.Advanced);

            // Stop pressure control
            replyData = Instrument.SendCommand(mPump, "KPRS:STOP");

            //debugging Info (optional)
            EPTrace.InstrumentReply(replyData.UnParsed);

            // start further observations
            StartRippleObservation(source);
          }
          else
          {
            RemoveTestResourcesAndAbort(TESTSTATUS.Failed, Strings.MsgFilterBlocked);
          }
        }
        else
        {
          RemoveTestResourcesAndAbort(TESTSTATUS.Failed, Strings.ErrorNotEnoughFlowValues);
        }
      }
      else
      {
        RemoveTestResourcesAndAbort(TESTSTATUS.Failed, Strings.ErrorNotEnoughFlowValues);
      }
    }

    private void StartPumpCosyList()
    {
      EPTrace.Method();

      LCReplyData lcReplyData = Instrument.SendCommand(mPump, "STRS 8");

      if (!lcReplyData.IsAcceptedCommand)
      {
        RemoveTestResourcesAndAbort(TESTSTATUS.Failed, lcReplyData.CodeDescriptionLocalized);
      }
    }

    private void StartALSCosyList()
    {
      EPTrace.Method ();

      // start ALS cosy list 7
      LCReplyData replyData = Instrument.SendCommand(mALS, "STRS 7");

      EPTrace.InstrumentCommand(replyData.UnParsed);

      if (!replyData.IsAcceptedCommand)
      {
        RemoveTestResourcesAndAbort(TESTSTATUS.Failed, replyData.CodeDescriptionLocalized);
      }
    }

    private void LoadConfiguredList(string list, string dummylist)
    {
      //init list and used it if simulate is not set

      Instrument.SendManagedCommand(mALS, "VLVE 0,0,1; IPOS 10; VIAL 1");

      // Any SimList value selects the dummy list, whose valve steps are REM lines; the choice is
      // logged in the result.
      if (Values.VALUE != null && Values["SimList"] != null)
      {
        // Load dummy cosy list
        Instrument.SendManagedCommand(mALS, dummylist);

        //save mList to test result for issue analysis
        TestResult.NAMEDVALUES.Add("List used for test", "dummy list", "", false, false);
      }
      else
      {
        // Load cosy list
        Instrument.SendManagedCommand(mALS, list);

        //save mList to test result for issue analysis
        TestResult.NAMEDVALUES.Add("List used for test", "diagnostic list", "", true, false);
      }
    }

    public void EvaluatePressureTooHigh()
    {
      // evaluation will only be done once
      mTestResource = TestResources.TestDone;

      EPTrace.Info("Enter Evaluation");

      bool pass = true;

      //Pressure difference is only a warning
      pass &= PluginData.ResultValues["ResValPressureDiffMainpassBypass"].IsValid;

      //calc difference
      if (CalcDiffMinMaxValue (PluginData.ResultValues["ResValPressureDiffNeedleInAir"], PluginData.Signals["SignalPressureSliceNeedleUp"]))
      {
        if (!pass)
        {
          // With the bypass difference out of limit, a needle-in-air difference within limit names
          // the needle, otherwise the seat.
          if (PluginData.ResultValues["ResValPressureDiffNeedleInAir"].IsValid)
          {
            ShowDialog(Strings.MsgNeedleBlocked);
          }
          else
          {
            ShowDialog(Strings.MsgNeedleSeatBlocked);
          }
        }
        else
        {
          // With the bypass difference in limit, a needle-in-air difference within limit names the
          // column, otherwise the filter.
          pass &= PluginData.ResultValues["ResValPressureDiffNeedleInAir"].IsValid;

          if (pass)
          {
            ShowDialog(Strings.MsgColumnBlocked);
          }
          else
          {
            ShowDialog(Strings.MsgFilterBlocked);
          }
        }
        
        TestPassed = pass;
      }
    }

    public void EvaluatePressureTooLow()
    {
      bool pass = true;

      EPTrace.Info("Enter Evaluation");

      //Pressure difference is only a warning
      pass &= PluginData.ResultValues["ResValPressureDiffMainpassBypass"].IsValid;

     // An out-of-limit main-pass/bypass difference is reported as a sampler leak; the pump is not
     // analysed then.
     if (!pass)
     {
       ShowDialog(Strings.MsgALSLeak);
     }
     else
     {
       //slice peak.
       SignalSlice  sliceTop = new SignalSlice((int)PluginData.ResultValues["ResValPressureStart"].Value,
                                               (int)PluginData.ResultValues["ResValPressureStop"].Value,
                                               PluginData.Signals["SignalPressure"].YValues,
                                               PluginData.Limits["LimitPressureRipple"].XmlItemAsValue.LIMITVAL);

       sliceTop.ShowSignalCollection(this, Strings.SigCollectionNamePumpDiag);

       double[] pressure = sliceTop.SliceData;

       // piston position
       double[] piston = PluginData.Signals["SignalDoPSlicePumpAnalysis"].YValues;

       // short profile has ripple which is out of limit.
       if (!sliceTop.WithInLimit)
       {
         string resultComment = SetPumpDiagnosisSignals(piston, pressure);
         ShowDialog(Strings.MsgPumpOrOtherLeak + ", " + resultComment);
       }
       else
         ShowDialog(Strings.MsgNoProblemFound);
     }

      TestPassed = pass;
    }

    private bool CalcDiffMinMaxValue(DataResultValue retval, DataSignal sig)
    {
      EPTrace.Info("CalcDiffMinMaxValue");

      if ((sig.YValues != null) && (sig.YValues.Length > 0))
      {
        // Peak-to-peak of the slice, e.g. samples 200..207 give 7.
        retval.Value = Analysis.Math.MaxArray(sig.YValues) - Analysis.Math.MinArray(sig.YValues);
        return true;
      }
      else
      {
        RemoveTestResourcesAndAbort(TESTSTATUS.Failed, string.Format(Strings.ErrorDataEvalSignalMissing, sig.ItemDef.Name));
        return false;
      }
    }

    public void AddSlice(double[] data, DataSignal PressureSlice)
    {
      EPTrace.Method();

      List<double> temp = new List<double>();

      // Copies samples from start up to but not including stop, e.g. start 100 and stop 160 gives
      // 60 values.
      int i = (int)PluginData.ResultValues["ResValPressureStart"].Value;

      // only display the section which was also sliced for minmax calc
      for (; i < (int)PluginData.ResultValues["ResValPressureStop"].Value; i++)
      {
        temp.Add(data[i]);
      }

      // Set range for Y axis temporary.
      double Ymin = Analysis.Math.MinArray(temp.ToArray()) - 3;
      double Ymax = Analysis.Math.MaxArray(temp.ToArray()) + 3;

      PressureSlice.TestXmlItem.SET_GRAPH_YAXIS_SCALE(Ymin, Ymax);

      //save spezific slice for further calculation later on
      PressureSlice.AddYValues(temp.ToArray());
    }

    private void AddPressureSlice(DataSignal PressureSignal, DataSignal PressureSlice)
    {
      EPTrace.Method();

      AddSlice(PressureSignal.YValues, PressureSlice);
    }

    private string SetPumpDiagnosisSignals(double[] pistonPos, double[] pressure)
    {
      EPTrace.Method();

      double[] pressureFiltered;
      string retval = "";

      //filter was added to smooth signal a bit
      pressureFiltered = MathHelper.AvrgFilter(pressure, 7);

      //detect peak and valley for piston and select profile in between
      int pistonFirstMax = MathHelper.FindPeak(pistonPos, 50, pistonPos.GetLength(0) - 4, 3);
      int pistonSecondMax = MathHelper.FindPeak(pistonPos, pistonFirstMax + 1, pistonPos.GetLength(0) - 4, 3);
      int pistonFirstMin = MathHelper.FindValley(pistonPos, pistonFirstMax + 1, pistonPos.GetLength(0) - 4, 3);

      // adaptive peak detect for pressure because it is not so stable.
      int mode;
      // A quarter of the piston cycle, e.g. maxima at 100 and 300 give a shift of 50. The adaptive
      // searches start that far before the first maximum or run that far past the second.
      int timeShift = (pistonSecondMax - pistonFirstMax) / 4;
      int pressPeak1 = MathHelper.FindPeakAdaptive(pressureFiltered, pistonFirstMax - timeShift, pistonSecondMax, timeShift, out mode);
      int pressPeak2 = MathHelper.FindPeakAdaptive(pressureFiltered, pistonFirstMax, pistonSecondMax + timeShift, timeShift, out mode);
      int pressValley1 = MathHelper.FindValleyAdaptive(pressureFiltered, pistonFirstMax - timeShift, pistonSecondMax, timeShift, out mode);
      int pressValley2 = MathHelper.FindValleyAdaptive(pressureFiltered, pistonFirstMax, pistonSecondMax + timeShift, timeShift, out mode);

      //select peak before valley if available  
      int peakPhase = -1;
      // A peak found in the first window is preferred; the second window is used only if the first
      // gives none inside the cycle.
      if ((pressPeak1 != -1) && (pressPeak1 < pistonSecondMax))
        peakPhase = pressPeak1;
      else if ((pressPeak2 != -1) && (pressPeak2 > pistonFirstMax))
        peakPhase = pressPeak2;

      int valleyPhase = -1;
      if ((pressValley1 != -1) && (pressValley1 < pistonSecondMax))
        valleyPhase = pressValley1;
      else if ((pressValley2 != -1) && (pressValley2 > pistonFirstMax))
        valleyPhase = pressValley2;
      //calc phase difference. profile was sliced before. so the the next peak or valley is located always with graph by default.
      double peakTime = 360.0 / (pistonSecondMax - pistonFirstMax) * (peakPhase - pistonFirstMax);
      double valleyTime = 360.0 / (pistonSecondMax - pistonFirstMax) * (valleyPhase - pistonFirstMax);
      if (peakTime > 360) peakTime -= 360;
      if (valleyTime > 360) valleyTime -= 360;
      // show named values
      TestResult.NAMEDVALUES.Add(Strings.ResValPistonFirstMax, 
                                 pistonFirstMax.ToString(), "", DISPLAYLEVEL.Advanced);

      TestResult.NAMEDVALUES.Add(Strings.ResValPistonFirstMin, 
                                 pistonFirstMin.ToString(), "", DISPLAYLEVEL.Advanced);

      TestResult.NAMEDVALUES.Add(Strings.ResValPistonSecondMax, 
                                 pistonSecondMax.ToString(), "", DISPLAYLEVEL.Advanced);
     
      TestResult.NAMEDVALUES.Add(Strings.ResValPressurePeak, 
                                 peakPhase.ToString(), "", DISPLAYLEVEL.Advanced);
     
      TestResult.NAMEDVALUES.Add(Strings.ResValPressureValley, 
                                 pressValley1.ToString(), "", DISPLAYLEVEL.Advanced);
     
      TestResult.NAMEDVALUES.Add(Strings.ResValPeakPhase, 
                                 peakTime.ToString(), "", DISPLAYLEVEL.Advanced);
     
      TestResult.NAMEDVALUES.Add(Strings.ResValValleyPhase, 
                                 valleyTime.ToString(), "", DISPLAYLEVEL.Advanced);  
     
      // Pump leak evaluation: it is evaluated in comparison to the piston position of the pump
      if ((peakPhase == -1) || (valleyPhase == -1))
      {
        retval = Strings.ResCommentNoDetection;
      }
      else
      {
        // peak outside intake-(35 till 150)°, 210°-325° outlet - piston position part of the pump
        if ((peakTime < 35) || (peakTime > 325))
        {
          double phaseDifference = peakTime - valleyTime;
          // A valley up to 35 degrees before the peak, also across the 360-degree wrap (difference
          // below -325), counts as compressibility. For example, a peak at 20 and a valley at 5
          // differ by 15.
          if ((phaseDifference > 0) && (phaseDifference < 35) || (phaseDifference < -325))
            retval = Strings.ResCommentCompressibility;
          else if ((valleyTime > 0) && (valleyTime < 160))
            retval = Strings.ResCommentAirBubble;
          else
            retval = Strings.ResCommentInletValve;
        }
        else if ((peakTime < 210) && (peakTime > 150))
        {
          retval = Strings.ResCommentOutletValve;
        }
        else
        {
          retval = Strings.ResCommentDetectionError;
        }
      }
      return retval;
    }

    private void ShowDialog(string Message)
    {
      ShowMessageBox(Message, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
      // The message is both shown and kept as the result comment, so the last dialog shown is the
      // one that stays in the result.
      TestResult.SET_COMMENT = Message;
    }

    private void OpenMonitor(LC1100Module mod, string cmd)
    {
      bool error = false;

      if (mod != null)
      {
        // The monitor is only configured on an opened channel; a missing module produces no error
        // here.
        if (Instrument.OpenChannel(mod, "MO")) // open a Monitor channel to read actual values
        {
          if (Instrument.SendManagedCommand(mod, cmd) == false) // configure observations
          {
            error = true;
          }
        }
      }

      if (error == true)
      {
        CommonProcs.ErrorAction(this, TESTSTATUS.Failed, string.Format(Strings.ErrorNoMonitor, mod.ModuleClassNameLocalized));
      }
    }

    private bool FindPump()
    {
      mPump = CommonProcs.FindModule(Instrument, @"4281[AB]|4280[AB]");

      if (mPump == null)
      {
        RemoveTestResourcesAndAbort(TESTSTATUS.Failed, Strings.MsgNoValidPump);
        return false;
      }

      // create new restore module for the pump to store actual flow
      mRestoreModule = new RestoreModule(this, mPump, new string[] {"COMP?", "FRMP?", "STRK?"});

      return true;
    }

    private bool FindALS()
    {
      mALS = CommonProcs.FindModule(Instrument, @"4282[AB]");

      if (mALS == null)
      {
        RemoveTestResourcesAndAbort(TESTSTATUS.AbortedbySystem, Strings.MsgNoValidALS);
        return false;
      }

      return true;
    }

    public void SwitchOnPump ()
    {
      EPTrace.Method ();

      // get current state STM of pump
      LC1100CommonStateMachines stmPStates = Instrument.GetCommonStateMachines (mPump);
      // reset flow to 0, even if it may be enabled
      Instrument.SendManagedCommand (mPump, "FLOW 0");
      // clear error LC1100
      if (stmPStates.ErrorSTM != LC1100ErrorSTM.NoError)
      {
        //clear error
        Instrument.SendManagedCommand (mPump, "CLER");
      }

      //store actual power state
      LCReplyData replyData = Instrument.SendCommand (mPump, "ACT:PUMP?");
      if (replyData.IsAcceptedCommand)
      {
        // The power state found at start is kept so SwitchOffPump can return the pump to off or
        // standby; a pump that was already on stays on.
        mPumpState = (PumpState)Convert.ToInt32 (replyData.Reply, System.Globalization.CultureInfo.InvariantCulture);
        //pump must be power on otherwise we cannot use it
        if (mPumpState != PumpState.PumpOn)
        {
          // Waits up to 120000 ms for event 2104; no additional data means the event did not
          // arrive in time.
          replyData = Instrument.SendAndWaitForEvent(mPump, "PUMP 1", 120000, true, new string[] { "2104" });

          if (replyData.AdditionalLabDeviceData == null)
          {
            RemoveTestResourcesAndAbort (TESTSTATUS.AbortedbySystem, Strings.MsgTimeoutPump);
          }
        }
      }
    }

    private void SetPumpConditions()
    {
      EPTrace.Method ();

      //set conditions flow  mL/min
      string mCommand = @"FRMP 100; COMP 0,0,0;"; //pre-defined channels
      EPTrace.InstrumentCommand(mCommand);
      Instrument.SendManagedCommand(mPump, mCommand);

      //transfer pump cosy list full for this check
      Instrument.SendCommand(mPump, mPumpCosyListFull);
    }

    private void SwitchOffPump()
    {
      EPTrace.Method();

      Instrument.SendManagedCommand(mPump, "FLOW 0");
      // switch off pump after using
      if ((mPumpState == PumpState.PumpOff) || (mPumpState == PumpState.PumpStandby))
        Instrument.SendManagedCommand(mPump, "PUMP " + Convert.ToString((int)mPumpState, System.Globalization.CultureInfo.InvariantCulture));
    }

    #region events
    // handler for actual events
    private void WaitForPresAndRipple_OnActual ( object sender, ComponentDataEventArgs e )
    {
      LCActualsData acts = e.Data as LCActualsData;

      mRipple.Add(acts.GetActualDoubleParam("ACT:RIPL", 0));
      mFlow.Add(acts.GetActualDoubleParam("ACT:FLOW", 0));

      // Samples are collected in every stage; the stability check runs only while an observation
      // stage is armed.
      if ((mRippleObserver != RippleObservationCaller.NotActive) && (mRippleObserver != RippleObservationCaller.NotInitialized))
      {
        //ripple
        double percentageValue = PluginData.Limits["LimitPressureRipple"].XmlItemAsValue.LIMITVAL;
        //pressure
        double[] pressureArray = PluginData.Signals["SignalPressure"].YValues;
        //ripple
        double[] mRippleArray = mRipple.ToArray();

        if ((mRippleArray != null) && (pressureArray != null))
        {
          //observe only pressure above 80% from the selected one to be sure
          if (pressureArray[pressureArray.Length - 1] > mOperatingPressure * 0.8)
          {
            //filter length must be longer than 30 to calc mean
            if (mRippleArray.Length > FILTER_LENGTH + 1)
            {
              double maxRipple = Analysis.Math.MaxArray(mRippleArray, mRippleArray.Length - FILTER_LENGTH - 1, mRippleArray.Length - 1);
              double minRipple = Analysis.Math.MinArray(mRippleArray, mRippleArray.Length - FILTER_LENGTH - 1, mRippleArray.Length - 1);
              // The ripple span must stay below the limit taken as a percentage of the operating
              // pressure. A target of 400 with a limit of 2 allows a span of up to 8.
              if (System.Math.Abs(maxRipple - minRipple) < mOperatingPressure / 100 * percentageValue)
              {
                EPTrace.Info("stop ripple observation ripple = " + Convert.ToString(maxRipple-minRipple, System.Globalization.CultureInfo.InvariantCulture));

                StopRippleObservation();
              }
            }
          }
        }
      }
    }

    private void ALSPressureToHighCheck_OnEvent(object sender, ComponentDataEventArgs e)
    {
      LCEventData eventData = e.Data as LCEventData;

      //check for error event common for all LC modules
      if (eventData.EventType == "EE")
      {
        RemoveTestResourcesAndAbort(TESTSTATUS.Failed, string.Format(Strings.ErrorInstrument, eventData.ModuleType, eventData.CodeDescriptionLocalized));
      }

      //special events occur
      if (mIsTestInitialized && 
          ((eventData.ModuleUniqueIdentifier == mALS.ModuleUniqueIdentifier) || (eventData.ModuleUniqueIdentifier == mPump.ModuleUniqueIdentifier)))
      {
        // ALS or pump specific error event
        // error event 108
        // Vial empty .. ALS is set to off-line
        if (((eventData.CodeNumber == 108) || (eventData.CodeNumber == 128)) && 
            (mTestResource == TestResources.NoAbortAllowed) &&
            (TestResult.TESTSTATUS != TESTSTATUS.AbortedbyUser))
        {
          RemoveTestResourcesAndAbort(TESTSTATUS.Failed, Strings.ErrorInstrumentAbort);
        }

        //special events occur
        switch (eventData.CodeNumber)
        {
        // Event 300 carries the EVNT marker of the running list in ParamNumber. Start and stop are
        // the pressure signal length at that moment, i.e. the index of the next sample.
        case 300:
          switch (eventData.ParamNumber)
          {
          case 5000:
            PluginData.ResultValues["ResValPressureStart"].Value = PluginData.Signals["SignalPressure"].YValues.Length;
            break;
          case 5001:
            //slice peak.
            PluginData.ResultValues["ResValPressureStop"].Value = PluginData.Signals["SignalPressure"].YValues.Length;

            SignalSlice sliceTop = new SignalSlice((int)PluginData.ResultValues["ResValPressureStart"].Value,
                                                   (int)PluginData.ResultValues["ResValPressureStop"].Value,
                                                   PluginData.Signals["SignalPressure"].YValues,
                                                   PluginData.Limits["LimitPressureDiffMainpassBypass"].XmlItemAsValue.LIMITVAL);

            sliceTop.ShowSignalCollection(this, Strings.SigCollectionNameBypass);

            // difference of Sliced signal
            PluginData.ResultValues["ResValPressureDiffMainpassBypass"].Value = System.Math.Abs(sliceTop.MinOffset) + sliceTop.MaxOffset;
            break;
          case 5002:
            PluginData.ResultValues["ResValPressureStart"].Value = PluginData.Signals["SignalPressure"].YValues.Length;
            break;
          case 5003:
            PluginData.ResultValues["ResValPressureStop"].Value = PluginData.Signals["SignalPressure"].YValues.Length;

            AddPressureSlice(PluginData.Signals["SignalPressure"], PluginData.Signals["SignalPressureSliceNeedleUp"]);
            break;
          // pump check
          case 6000:
            PluginData.ResultValues["ResValPressureStart"].Value = PluginData.Signals["SignalPressure"].YValues.Length;
            break;
          case 6001:
            // Stop is the shorter of the two signal lengths, so the piston slice and the later
            // pressure slice use the same index range without reading past either array.
            int difference = PluginData.Signals["SignalPressure"].YValues.Length - PluginData.Signals["SignalDoP"].YValues.Length;
            if (difference > 0)
              PluginData.ResultValues["ResValPressureStop"].Value = PluginData.Signals["SignalDoP"].YValues.Length;
            else if (difference < 0)
              PluginData.ResultValues["ResValPressureStop"].Value = PluginData.Signals["SignalPressure"].YValues.Length;
            else
              PluginData.ResultValues["ResValPressureStop"].Value = PluginData.Signals["SignalPressure"].YValues.Length;

            double[] pressure = PluginData.Signals["SignalPressure"].YValues;
            double[] piston = PluginData.Signals["SignalDoP"].YValues; // piston position

            // it is only on diagnose shortly cut it to the right lenght.
            AddSlice(piston, PluginData.Signals["SignalDoPSlicePumpAnalysis"]);
            break;
        }
        break;
        }
      }
    }
    #endregion
  }
}
