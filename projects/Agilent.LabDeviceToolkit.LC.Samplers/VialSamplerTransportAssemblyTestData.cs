/*
 * Gives typed access to one test's stored data by wrapping a TestXmlData in three views: limits,
 * result values and tables. Each view keeps the same data object and looks up a fixed key on every
 * property get, so values reflect the data at access time rather than at construction. The
 * constructor builds all three views before passing itself to
 * LC_EnhancedProcedure.CheckGeneratedDataClass.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
  public class VialSamplerTransportAssemblyTestData
  {
    private TestXmlData data;

    /// <summary>
    /// Public fields rather than properties, so callers can replace these views; the constructor
    /// sets them once.
    /// </summary>
    public VialSamplerBeltTestLimits Limits;
    public VialSamplerBeltTestResultValues ResultValues;
    public VialSamplerBeltTestTables Tables;

    internal VialSamplerTransportAssemblyTestData(TestXmlData data)
    {
      this.data = data;

      Limits = new VialSamplerBeltTestLimits(this.data);
      ResultValues = new VialSamplerBeltTestResultValues(this.data);
      Tables = new VialSamplerBeltTestTables(this.data);

      // Runs after all three views exist, so the check sees a fully built object.
      LC_EnhancedProcedure.CheckGeneratedDataClass(this);
    }

    public class VialSamplerBeltTestLimits
    {
      private TestXmlData data;

      internal VialSamplerBeltTestLimits(TestXmlData data)
      {
        this.data = data;
      }

      public DataLimit LimitInitialPosition
      {
        // Each property uses its own name as the key, which must match the name in the test data
        // exactly.
        get { return data.Limits["LimitInitialPosition"]; }
      }

      public DataLimit LimitMaxNegativeDeviation
      {
        get { return data.Limits["LimitMaxNegativeDeviation"]; }
      }

      public DataLimit LimitMaxPositiveDeviation
      {
        get { return data.Limits["LimitMaxPositiveDeviation"]; }
      }
    }

    public class VialSamplerBeltTestResultValues
    {
      private TestXmlData data;

      internal VialSamplerBeltTestResultValues(TestXmlData data)
      {
        this.data = data;
      }

      public DataResultValue OptionString
      {
        get { return data.ResultValues["OptionString"]; }
      }

      public DataResultValue Repetitions
      {
        get { return data.ResultValues["Repetitions"]; }
      }

      public DataResultValue InitialPosition
      {
        get { return data.ResultValues["InitialPosition"]; }
      }

      public DataResultValue MaxNegativeDeviation
      {
        get { return data.ResultValues["MaxNegativeDeviation"]; }
      }

      public DataResultValue MaxPositiveDeviation
      {
        get { return data.ResultValues["MaxPositiveDeviation"]; }
      }
    }

    public class VialSamplerBeltTestTables
    {
      private TestXmlData data;

      internal VialSamplerBeltTestTables(TestXmlData data)
      {
        this.data = data;
      }

      public DataTable XSensorValues
      {
        get { return data.Tables["XSensorValues"]; }
      }

      public DataTable XSensorValuesFromBuffer
      {
        get { return data.Tables["XSensorValuesFromBuffer"]; }
      }
    }
  }
}
