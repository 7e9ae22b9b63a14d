using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.UIControls;

// This file was generated on Thu, 09 Feb 2023 10:19:10 UTC
namespace Agilent.LabDeviceToolkit.Tests.LC.Samplers {
  /// <summary>
  /// Typed view over one TestXmlData. Each nested accessor reads the same data instance by string
  /// key, so a key that is renamed in the XML must also be renamed here.
  /// </summary>
  public class AlsTorqueEnhancedProcedureData {
    private TestXmlData data;

    public AlsTorqueEnhancedProcedureLimits Limits;
    public AlsTorqueEnhancedProcedureResultValues ResultValues;
    public AlsTorqueEnhancedProcedureTables Tables;

    internal AlsTorqueEnhancedProcedureData(TestXmlData data) {
      this.data = data;

      // The sub-objects are built before the check so that CheckGeneratedDataClass sees all fields
      // populated.
      Limits = new AlsTorqueEnhancedProcedureLimits(this.data);
      ResultValues = new AlsTorqueEnhancedProcedureResultValues(this.data);
      Tables = new AlsTorqueEnhancedProcedureTables(this.data);
      // Runs last in the constructor, after Limits, ResultValues and Tables have been assigned.
      LC_EnhancedProcedure.CheckGeneratedDataClass(this);
    }

    /// <summary>
    /// This class has no accessors, so no limits are exposed for this procedure.
    /// </summary>
    public class AlsTorqueEnhancedProcedureLimits {
      private TestXmlData data;

      internal AlsTorqueEnhancedProcedureLimits(TestXmlData data) {
        this.data = data;
      }
    }

    /// <summary>
    /// Every property looks up its key on each read. The lookup happens at access time rather than
    /// when the object is constructed.
    /// </summary>
    public class AlsTorqueEnhancedProcedureResultValues {
      private TestXmlData data;

      internal AlsTorqueEnhancedProcedureResultValues(TestXmlData data) {
        this.data = data;
      }

      /// <summary>
      /// Corresponds to XML Result: ZAxisUpAverage
      /// </summary>
      public DataResultValue ZAxisUpAverage { get { return data.ResultValues["ZAxisUpAverage"]; } }

      /// <summary>
      /// Corresponds to XML Result: ZAxisDownAverage
      /// </summary>
      public DataResultValue ZAxisDownAverage { get { return data.ResultValues["ZAxisDownAverage"]; } }

      /// <summary>
      /// Corresponds to XML Result: ThetaClockwiseAverage
      /// </summary>
      public DataResultValue ThetaClockwiseAverage { get { return data.ResultValues["ThetaClockwiseAverage"]; } }

      /// <summary>
      /// Corresponds to XML Result: ThetaCounterClockwiseAverage
      /// </summary>
      public DataResultValue ThetaCounterClockwiseAverage { get { return data.ResultValues["ThetaCounterClockwiseAverage"]; } }

      /// <summary>
      /// Corresponds to XML Result: GripperOpenAverage
      /// </summary>
      public DataResultValue GripperOpenAverage { get { return data.ResultValues["GripperOpenAverage"]; } }

      /// <summary>
      /// Corresponds to XML Result: GripperCloseAverage
      /// </summary>
      public DataResultValue GripperCloseAverage { get { return data.ResultValues["GripperCloseAverage"]; } }

      /// <summary>
      /// Corresponds to XML Result: XAxisLeftAverage
      /// </summary>
      public DataResultValue XAxisLeftAverage { get { return data.ResultValues["XAxisLeftAverage"]; } }

      /// <summary>
      /// Corresponds to XML Result: XAxisRightAverage
      /// </summary>
      public DataResultValue XAxisRightAverage { get { return data.ResultValues["XAxisRightAverage"]; } }

      /// <summary>
      /// Corresponds to XML Result: Temperature
      /// </summary>
      public DataResultValue Temperature { get { return data.ResultValues["Temperature"]; } }
    }

    /// <summary>
    /// Provides the table of measured torque values from the same TestXmlData.
    /// </summary>
    public class AlsTorqueEnhancedProcedureTables {
      private TestXmlData data;

      internal AlsTorqueEnhancedProcedureTables(TestXmlData data) {
        this.data = data;
      }

      /// <summary>
      /// Corresponds to XML Table: MeasuredTorqueValues
      /// </summary>
      public DataTable MeasuredTorqueValues { get { return data.Tables["MeasuredTorqueValues"]; } }
    }
  }
}
