/*
 * Exposes the G1314D ASTM drift and noise test record through the same five accessor groups and
 * the same key strings as the G1314A variant, so reading code can move between the two by changing
 * only the type names. The constructor hands one TestXmlData to every group. Each property indexes
 * the matching table of that record by a literal key on every read, with no caching. Nested types
 * are named through the outer class, which has the same effect as the unqualified names.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
  public class ASTMDriftNoiseTestG1314DData
  {
    TestXmlData data;

    public ASTMDriftNoiseTestG1314DData.ASTMDriftNoiseTestG1314DTestValues TestValues;
    public ASTMDriftNoiseTestG1314DData.ASTMDriftNoiseTestG1314DLimits Limits;
    public ASTMDriftNoiseTestG1314DData.ASTMDriftNoiseTestG1314DResultValues ResultValues;
    public ASTMDriftNoiseTestG1314DData.ASTMDriftNoiseTestG1314DSignals Signals;
    public ASTMDriftNoiseTestG1314DData.ASTMDriftNoiseTestG1314DSteps Steps;

    internal ASTMDriftNoiseTestG1314DData(TestXmlData data)
    {
      this.data = data;

      TestValues = new ASTMDriftNoiseTestG1314DData.ASTMDriftNoiseTestG1314DTestValues(this.data);

      Limits = new ASTMDriftNoiseTestG1314DData.ASTMDriftNoiseTestG1314DLimits(this.data);

      ResultValues = new ASTMDriftNoiseTestG1314DData.ASTMDriftNoiseTestG1314DResultValues(this.data);

      Signals = new ASTMDriftNoiseTestG1314DData.ASTMDriftNoiseTestG1314DSignals(this.data);

      Steps = new ASTMDriftNoiseTestG1314DData.ASTMDriftNoiseTestG1314DSteps(this.data);
    }

    public class ASTMDriftNoiseTestG1314DTestValues
    {
      TestXmlData data;

      internal ASTMDriftNoiseTestG1314DTestValues(TestXmlData data)
      {
        this.data = data;
      }
      /// <summary>
      /// UnattendedFlag comes from the TestValues table of the record, while the limits and results
      /// below each come from their own tables.
      /// </summary>
      public DataTestValue UnattendedFlag { get { return data.TestValues["UnattendedFlag"]; } }
    }

    public class ASTMDriftNoiseTestG1314DLimits
    {
      TestXmlData data;

      internal ASTMDriftNoiseTestG1314DLimits(TestXmlData data)
      {
        this.data = data;
      }
      /// <summary>
      /// Limits are only looked up here; callers do any comparison of the results against them.
      /// </summary>
      public DataLimit NoiseTestLimit { get { return data.Limits["NoiseTestLimit"]; } }
      public DataLimit DriftTestLimit { get { return data.Limits["DriftTestLimit"]; } }
      public DataLimit LampOnTimeLimit { get { return data.Limits["LampOnTimeLimit"]; } }
    }

    public class ASTMDriftNoiseTestG1314DResultValues
    {
      TestXmlData data;

      internal ASTMDriftNoiseTestG1314DResultValues(TestXmlData data)
      {
        this.data = data;
      }
      /// <summary>
      /// UVLampTotalTime, MaxUVLampTotalTime and UVLampOnTime are three separate stored entries;
      /// this class does not derive any of them from another.
      /// </summary>
      public DataResultValue UVLampTotalTime { get { return data.ResultValues["UVLampTotalTime"]; } }
      public DataResultValue MaxUVLampTotalTime { get { return data.ResultValues["MaxUVLampTotalTime"]; } }
      public DataResultValue UVLampOnTime { get { return data.ResultValues["UVLampOnTime"]; } }
      public DataResultValue NoiseTest_UV_Signal_Noise { get { return data.ResultValues["NoiseTest_UV_Signal_Noise"]; } }
      public DataResultValue NoiseTest_UV_Signal_Drift { get { return data.ResultValues["NoiseTest_UV_Signal_Drift"]; } }
    }

    public class ASTMDriftNoiseTestG1314DSignals
    {
      TestXmlData data;

      internal ASTMDriftNoiseTestG1314DSignals(TestXmlData data)
      {
        this.data = data;
      }
      public DataSignal NoiseTest_UV_Signal { get { return data.Signals["NoiseTest_UV_Signal"]; } }
    }

    public class ASTMDriftNoiseTestG1314DSteps
    {
      TestXmlData data;

      internal ASTMDriftNoiseTestG1314DSteps(TestXmlData data)
      {
        this.data = data;
      }
    }
  }
}
