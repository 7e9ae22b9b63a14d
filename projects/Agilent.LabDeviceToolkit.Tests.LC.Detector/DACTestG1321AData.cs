/*
 * Wraps a G1321A DAC test record held in TestXmlData and exposes only result values plus a step
 * group with no accessors; this test has no test values, limits or signals. Each result property
 * reads its entry by literal key on every access.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
  public class DACTestG1321AData
  {
    TestXmlData data;

    public DACTestG1321AData.DACTestG1321AResultValues ResultValues;
    public DACTestG1321AData.DACTestG1321ASteps Steps;

    internal DACTestG1321AData(TestXmlData data)
    {
      this.data = data;

      ResultValues = new DACTestG1321AData.DACTestG1321AResultValues(this.data);

      Steps = new DACTestG1321AData.DACTestG1321ASteps(this.data);
    }

    public class DACTestG1321AResultValues
    {
      TestXmlData data;

      internal DACTestG1321AResultValues(TestXmlData data)
      {
        this.data = data;
      }
      /// <summary>
      /// The four keys are independent entries read one at a time; the class neither compares them
      /// nor checks that any of them exist.
      /// </summary>
      public DataResultValue DacTestStatusBefore { get { return data.ResultValues["DacTestStatusBefore"]; } }
      public DataResultValue DacTestStatusAfter { get { return data.ResultValues["DacTestStatusAfter"]; } }
      public DataResultValue DacTestOnReply { get { return data.ResultValues["DacTestOnReply"]; } }
      public DataResultValue DacTestOffReply { get { return data.ResultValues["DacTestOffReply"]; } }
    }

    public class DACTestG1321ASteps
    {
      TestXmlData data;

      internal DACTestG1321ASteps(TestXmlData data)
      {
        this.data = data;
      }
    }
  }
}
