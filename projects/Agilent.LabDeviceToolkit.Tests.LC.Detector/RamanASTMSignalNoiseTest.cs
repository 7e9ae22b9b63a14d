/*
 * Runs a Raman signal-to-noise check on a detector module. During the run, detector event EV 300
 * with parameters 4002 to 4008 switches flags. The flags route incoming scaled signal points into
 * Raman, dark and stray lists and into an ASTM noise/drift calculator, and each switch puts a
 * coloured marker on the RamanSignal trace. Test start clears the lists, resets the calculator,
 * loads its window settings and subscribes both handlers; release unsubscribes them and resends
 * the stored EM1 value. DoEvaluateRamanASTMSignalNoiseTest must run after the events, since it
 * only reads the data already collected.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Instruments;
using Agilent.LabDeviceToolkit.Analysis;
using Math = Agilent.LabDeviceToolkit.Analysis.Math;
using Convert = System.Convert;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
  internal class RamanASTMSignalNoiseTest : DetectorTests
  {
    #region Members

    /// <summary>
    /// Assigned at test start; SetXMarker reads the signal through it, so it must be set before any
    /// event is handled.
    /// </summary>
    RamanASTMSignalNoiseTestG1321AData mPluginData;
    /// <summary>
    /// Only the event handler sets this: on at 4002, still on after 4003, off at 4004, so the
    /// calculator sees both Raman phases.
    /// </summary>
    private bool mAddToASTMEvaluation = false;
    private bool mCollectRaman = false;
    private bool mCollectDark = false;
    private bool mCollectStray = false;

    /// <summary>
    /// Points add up across every packet that arrives while the matching flag is set, and are
    /// cleared only at test start. A packet goes into more than one list if flags overlap.
    /// </summary>
    private List<double> mRamanSignal = new List<double>();
    private List<double> mDarkSignal = new List<double>();
    private List<double> mStraySignal = new List<double>();
    /// <summary>
    /// Created on the first start and reused afterwards; InitRun at each start resets it.
    /// </summary>
    private ASTMCalculator mASTMEvaluation;

    #endregion
    #region Functions
    /// <summary>
    /// The test aborts as failed only when the reply is exactly "0"; any other reply lets it
    /// continue.
    /// </summary>
    public void CheckForCell()
    {
      LCReplyData result;

      result = this.Instrument.SendCommand(this.ModuleUnderTest, "CELL?");
      if (result.Reply == "0")
        this.TestAutomation.Abort(TESTSTATUS.Failed);
    }

    public void ResetEmission()
    {
      // Resends the emission setting as "EM1 1,<value>", with the value taken from the result
      // entry "EM1"; called during release.
      this.Instrument.SendCommand(this.ModuleUnderTest, "EM1 1," + PluginData.ResultValues["EM1"].Value);
    }


    public void DoEvaluateRamanASTMSignalNoiseTest()
    {
      try
      {
        // Writes to data.ResultValues go through to the shared PluginData, so the results need no
        // separate store.
        RamanASTMSignalNoiseTestG1321AData data = new RamanASTMSignalNoiseTestG1321AData(PluginData);

        double ramanSignalMean = Math.Mean(mRamanSignal.ToArray());
        double darkSignalMean = Math.Mean(mDarkSignal.ToArray());
        double strayMean = Math.Mean(mStraySignal.ToArray());

        double noise = mASTMEvaluation.CurrentNoise;
        // Example: Raman mean 12, dark mean 2, noise 0.05 gives (12 - 2) / 0.05 = 200.
        double ramanASTM = (ramanSignalMean - darkSignalMean) / noise;
        // With the same means and stray mean 3: 4 * (3 - 2) / (12 - 2) = 0.4, stored as
        // RayleighRamanRatio.
        double flfr = 4 * (strayMean - darkSignalMean) / (ramanSignalMean - darkSignalMean);

        this.AddLogLine("Raman Signal: " + ramanSignalMean.ToString("0.###"));
        this.AddLogLine("Dark Signal: " + darkSignalMean.ToString("0.###"));
        this.AddLogLine("Noise: " + mASTMEvaluation.CurrentNoise.ToString("0.######"));
        this.AddLogLine("RamanASTM: " + ramanASTM.ToString("0.##"));
        this.AddLogLine("StrayMean: " + strayMean.ToString("0.###"));
        this.AddLogLine("Drift: " + mASTMEvaluation.CurrentDrift.ToString("0.#####"));
        data.ResultValues.RamanASTM.Value = ramanASTM;
        data.ResultValues.RayleighRamanRatio.Value = flfr;
        // The stored drift is twice the calculator's value; the log line above shows the undoubled
        // figure.
        data.ResultValues.Drift.Value = mASTMEvaluation.CurrentDrift * 2;

      }
      catch (EnhancedLCPluginException ex)
      {
        // A plugin exception first applies its own status update, and the test is then forced to
        // Failed; other exceptions are only traced before Failed.
        ex.UpdateTestStatus(this);
        TestStatus = TESTSTATUS.Failed;
      }
      catch (Exception ex)
      {
        EPTrace.Error(ex.Message);
        TestStatus = TESTSTATUS.Failed;
      }
    }

    #endregion

    #region Events
    protected override void TestAutomation_StartingInternal(object sender, TestStartEventArgs e)
    {

      base.TestAutomation_StartingInternal(sender, e);
      mPluginData = new RamanASTMSignalNoiseTestG1321AData(PluginData);
      if (mASTMEvaluation == null)
      {
        mASTMEvaluation = new ASTMCalculator();
      }
      // InitRun comes before the window sizes and interval are assigned below.
      mASTMEvaluation.InitRun();
      mRamanSignal.Clear();
      mDarkSignal.Clear();
      mStraySignal.Clear();
      // VALUEVAL is converted with System.Convert, which throws FormatException on non-numeric
      // text.
      mASTMEvaluation.DriftDataWindowSize = Convert.ToInt32(mPluginData.TestValues.ASTMDriftWindowSize.TestXmlItem.VALUEVAL);
      mASTMEvaluation.NoiseDataWindowSize = Convert.ToInt32(mPluginData.TestValues.ASTMNoiseWindowSize.TestXmlItem.VALUEVAL);
      mASTMEvaluation.TimeInterval = Convert.ToDouble(mPluginData.TestValues.ASTMTimeInterval.TestXmlItem.VALUEVAL);
      mASTMEvaluation.AnalysisDataWindow = Convert.ToInt32(mPluginData.TestValues.ASTMAnalysisWindowSize.TestXmlItem.VALUEVAL);
      mASTMEvaluation.NoiseCalculationBasedOnLinearRegression = false;

      // The handlers are added on every start; the matching removal happens in
      // Automation_ReleasingInternal.
      OnSignalData += new EventHandler<ComponentDataEventArgs>(RamanASTMSignalNoiseTest_OnSignalData);
      OnEvent += new EventHandler<ComponentDataEventArgs>(RamanASTMSignalNoiseTest_OnEvent);

      this.AddLogLine("Started");
    }

    protected override void Automation_ReleasingInternal(object sender, EventArgs e)
    {
      // Removal with a new delegate instance works because delegates compare equal by target and
      // method.
      OnSignalData -= new EventHandler<ComponentDataEventArgs>(RamanASTMSignalNoiseTest_OnSignalData);
      OnEvent -= new EventHandler<ComponentDataEventArgs>(RamanASTMSignalNoiseTest_OnEvent);

      ResetEmission();
      base.Automation_ReleasingInternal(sender, e);
    }

    private void SetXMarker(string text, System.Drawing.Color color)
    {
      SIGNAL sig = mPluginData.Signals.RamanSignal.TestXmlItem;
      double xstart = sig.X_START;
      double xstep = sig.X_STEP;
      // The marker goes just past the last stored point: with X_START 0, X_STEP 0.5 and 200 points
      // it lands at 100.
      sig.AddSignalMarkerX(text, xstart + (xstep * sig.GetSignalDataY().Length), color);
    }

    private void RamanASTMSignalNoiseTest_OnSignalData(object sender, ComponentDataEventArgs e)
    {
      RamanASTMSignalNoiseTestG1321AData data = new RamanASTMSignalNoiseTestG1321AData(PluginData);

      LCSignalData raman2 = e.Data as LCSignalData;
      if (raman2 != null)
      {
        // Scale is set on each packet before ScaledDataPoints is read, so the lists and the
        // calculator all get scaled values.
        raman2.Scale = 5.9604644775390625e-06; // 100 / 2^24
        if (mCollectRaman)
          mRamanSignal.AddRange(raman2.ScaledDataPoints);
        if (mCollectDark)
          mDarkSignal.AddRange(raman2.ScaledDataPoints);
        if (mCollectStray)
          mStraySignal.AddRange(raman2.ScaledDataPoints);

        if (mAddToASTMEvaluation)
          mASTMEvaluation.AddData(raman2.ScaledDataPoints);
      }
    }

    private void RamanASTMSignalNoiseTest_OnEvent(object sender, ComponentDataEventArgs e)
    {

      RamanASTMSignalNoiseTestG1321AData data = new RamanASTMSignalNoiseTestG1321AData(PluginData);
      LCEventData eventData = e.Data as LCEventData;
      if (eventData != null)
      {
        // The type is compared after ToUpper, so "ev" also matches; other event types and codes
        // are only logged.
        if (eventData.EventType.ToUpper() == "EV" && eventData.CodeNumber == 300)
        {
          this.AddLogLine("Raman EV 300 Recv: " + eventData.ParamNumber);
          switch (eventData.ParamNumber)
          {
            // 4001 is logged above but changes no flag.
            case 4001:
              break;
            case 4002:
              mCollectRaman = true;
              mAddToASTMEvaluation = true;
              SetXMarker(Strings.RamanPart1_SignalName, System.Drawing.Color.Orange);
              break;
            case 4003:
              mCollectRaman = false;
              mAddToASTMEvaluation = true;
              SetXMarker(Strings.RamanPart2_SignalName, System.Drawing.Color.Blue);
              break;
            case 4004:
              mAddToASTMEvaluation = false;
              SetXMarker(Strings.RamanPart3_SignalName, System.Drawing.Color.Green);
              break;
            case 4005:
              mCollectDark = true;
              SetXMarker(Strings.RamanPart4_SignalName, System.Drawing.Color.Gold);
              break;
            case 4006:
              mCollectDark = false;
              SetXMarker(Strings.RamanPart5_SignalName, System.Drawing.Color.Red);
              break;
            // 4007 and 4008 bracket the stray-light phase, which follows the dark phase of 4005
            // and 4006.
            case 4007:
              mCollectStray = true;
              SetXMarker(Strings.RamanPart6_SignalName, System.Drawing.Color.LightBlue);
              break;
            case 4008:
              SetXMarker(Strings.RamanPart7_SignalName, System.Drawing.Color.LightGreen);
              mCollectStray = false;
              break;
            default:
              this.AddLogLine("unkown event " + eventData.EventType.ToUpper() + " " + eventData.Code);
              break;
          }
        }
        else
        {
          this.AddLogLine("unkown event " + eventData.EventType.ToUpper() + " " + eventData.Code);
        }
      }
      else
      {
        this.AddLogLine("unkown event");
      }
    }
    #endregion
  }
}
