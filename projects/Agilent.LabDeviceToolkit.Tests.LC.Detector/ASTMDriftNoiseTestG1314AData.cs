/*
 * Gives typed, key-checked access to one G1314A ASTM drift and noise test record held in a
 * TestXmlData instance. The constructor builds five nested accessor groups and passes each one the
 * same TestXmlData, so they all read the same record. Each property looks up its entry by a fixed
 * key string every time it is read and does not cache the result. A key string must match the
 * entry name in the test data exactly, including the underscores in the NoiseTest_UV_Signal names.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
  public class ASTMDriftNoiseTestG1314AData
  {
    TestXmlData data;

    public ASTMDriftNoiseTestG1314ATestValues TestValues;
    public ASTMDriftNoiseTestG1314ALimits Limits;
    public ASTMDriftNoiseTestG1314AResultValues ResultValues;
    public ASTMDriftNoiseTestG1314ASignals Signals;
    public ASTMDriftNoiseTestG1314ASteps Steps;

    internal ASTMDriftNoiseTestG1314AData(TestXmlData data)
    {
      this.data = data;

      TestValues = new ASTMDriftNoiseTestG1314ATestValues(this.data);

      Limits = new ASTMDriftNoiseTestG1314ALimits(this.data);

      ResultValues = new ASTMDriftNoiseTestG1314AResultValues(this.data);

      Signals = new ASTMDriftNoiseTestG1314ASignals(this.data);

      Steps = new ASTMDriftNoiseTestG1314ASteps(this.data);
    }

    public class ASTMDriftNoiseTestG1314ATestValues
    {
      TestXmlData data;

      internal ASTMDriftNoiseTestG1314ATestValues(TestXmlData data)
      {
        this.data = data;
      }
      /// <summary>
      /// Read from the TestValues table, not Limits or ResultValues; each accessor group indexes
      /// only its own table of the record.
      /// </summary>
      public DataTestValue UnattendedFlag { get { return data.TestValues["UnattendedFlag"]; } }
    }

    public class ASTMDriftNoiseTestG1314ALimits
    {
      TestXmlData data;

      internal ASTMDriftNoiseTestG1314ALimits(TestXmlData data)
      {
        this.data = data;
      }
      public DataLimit NoiseTestLimit { get { return data.Limits["NoiseTestLimit"]; } }
      public DataLimit DriftTestLimit { get { return data.Limits["DriftTestLimit"]; } }
      public DataLimit LampOnTimeLimit { get { return data.Limits["LampOnTimeLimit"]; } }
    }

    public class ASTMDriftNoiseTestG1314AResultValues
    {
      TestXmlData data;

      internal ASTMDriftNoiseTestG1314AResultValues(TestXmlData data)
      {
        this.data = data;
      }
      public DataResultValue UVLampTotalTime { get { return data.ResultValues["UVLampTotalTime"]; } }
      public DataResultValue MaxUVLampTotalTime { get { return data.ResultValues["MaxUVLampTotalTime"]; } }
      public DataResultValue UVLampOnTime { get { return data.ResultValues["UVLampOnTime"]; } }
      /// <summary>
      /// These two keys extend the signal key NoiseTest_UV_Signal with the suffixes _Noise and
      /// _Drift. Each key is looked up separately, so renaming one of them in the test data leaves
      /// the others unaffected.
      /// </summary>
      public DataResultValue NoiseTest_UV_Signal_Noise { get { return data.ResultValues["NoiseTest_UV_Signal_Noise"]; } }
      public DataResultValue NoiseTest_UV_Signal_Drift { get { return data.ResultValues["NoiseTest_UV_Signal_Drift"]; } }
    }

    public class ASTMDriftNoiseTestG1314ASignals
    {
      TestXmlData data;

      internal ASTMDriftNoiseTestG1314ASignals(TestXmlData data)
      {
        this.data = data;
      }
      public DataSignal NoiseTest_UV_Signal { get { return data.Signals["NoiseTest_UV_Signal"]; } }
    }

    public class ASTMDriftNoiseTestG1314ASteps
    {
      TestXmlData data;

      internal ASTMDriftNoiseTestG1314ASteps(TestXmlData data)
      {
        this.data = data;
      }
    }
  }
}
