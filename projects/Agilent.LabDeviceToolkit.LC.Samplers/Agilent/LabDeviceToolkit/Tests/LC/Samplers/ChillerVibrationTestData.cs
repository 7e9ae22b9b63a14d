using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.UIControls;

// This file was generated on Thu, 09 Feb 2023 10:19:10 UTC
namespace Agilent.LabDeviceToolkit.Tests.LC.Samplers {
  /// <summary>
  /// Groups typed accessors for result values, signal collections, tables and signals. All of them
  /// share the one TestXmlData passed in.
  /// </summary>
  public class ChillerVibrationTestData {
    private TestXmlData data;

    public ChillerVibrationTestResultValues ResultValues;
    public ChillerVibrationTestSignalCollections SignalCollections;
    public ChillerVibrationTestTables Tables;
    public ChillerVibrationTestSignals Signals;

    /// <summary>
    /// This constructor calls CheckGeneratedDataClass once all sub-objects are built.
    /// </summary>
    internal ChillerVibrationTestData(TestXmlData data) {
      this.data = data;

      ResultValues = new ChillerVibrationTestResultValues(this.data);
      SignalCollections = new ChillerVibrationTestSignalCollections(this.data);
      Tables = new ChillerVibrationTestTables(this.data);
      Signals = new ChillerVibrationTestSignals(this.data);
      LC_EnhancedProcedure.CheckGeneratedDataClass(this);
    }

    /// <summary>
    /// Each getter indexes ResultValues by its key whenever it is called.
    /// </summary>
    public class ChillerVibrationTestResultValues {
      private TestXmlData data;

      internal ChillerVibrationTestResultValues(TestXmlData data) {
        this.data = data;
      }

      /// <summary>
      /// Corresponds to XML Result: Status
      /// </summary>
      public DataResultValue Status { get { return data.ResultValues["Status"]; } }

      /// <summary>
      /// Corresponds to XML Result: Intercept
      /// </summary>
      public DataResultValue Intercept { get { return data.ResultValues["Intercept"]; } }

      /// <summary>
      /// Corresponds to XML Result: Slope
      /// </summary>
      public DataResultValue Slope { get { return data.ResultValues["Slope"]; } }

      /// <summary>
      /// Corresponds to XML Result: CoolerSerialNumber
      /// </summary>
      public DataResultValue CoolerSerialNumber { get { return data.ResultValues["CoolerSerialNumber"]; } }

      /// <summary>
      /// Corresponds to XML Result: CoolerASTMNoise
      /// </summary>
      public DataResultValue CoolerASTMNoise { get { return data.ResultValues["CoolerASTMNoise"]; } }

      /// <summary>
      /// Corresponds to XML Result: CoolerASTMDrift
      /// </summary>
      public DataResultValue CoolerASTMDrift { get { return data.ResultValues["CoolerASTMDrift"]; } }

      /// <summary>
      /// Corresponds to XML Result: AnalysisDataWindowA
      /// </summary>
      public DataResultValue AnalysisDataWindowA { get { return data.ResultValues["AnalysisDataWindowA"]; } }

      /// <summary>
      /// Corresponds to XML Result: TimeIntervalA
      /// </summary>
      public DataResultValue TimeIntervalA { get { return data.ResultValues["TimeIntervalA"]; } }

      /// <summary>
      /// Corresponds to XML Result: DriftDataWindowSizeA
      /// </summary>
      public DataResultValue DriftDataWindowSizeA { get { return data.ResultValues["DriftDataWindowSizeA"]; } }

      /// <summary>
      /// Corresponds to XML Result: NoiseDataWindowSizeA
      /// </summary>
      public DataResultValue NoiseDataWindowSizeA { get { return data.ResultValues["NoiseDataWindowSizeA"]; } }
    }

    /// <summary>
    /// Groups related signals under named collections. TemperatureSignal is built eagerly in the
    /// constructor.
    /// </summary>
    public class ChillerVibrationTestSignalCollections {
      private TestXmlData data;
      public ChillerVibrationTestTemperatureSignalSignals TemperatureSignal;

      internal ChillerVibrationTestSignalCollections(TestXmlData data) {
        this.data = data;

        TemperatureSignal = new ChillerVibrationTestTemperatureSignalSignals(this.data);
      }

      /// <summary>
      /// These properties read the same "TempSensor" and "TempSensorEval" keys as
      /// ChillerVibrationTestSignals, so both classes return the signals stored under those names.
      /// </summary>
      public class ChillerVibrationTestTemperatureSignalSignals {
        private TestXmlData data;

        internal ChillerVibrationTestTemperatureSignalSignals(TestXmlData data) {
          this.data = data;
        }

        /// <summary>
        /// Corresponds to XML Signal: TempSensor
        /// </summary>
        public DataSignal TempSensor { get { return data.Signals["TempSensor"]; } }

        /// <summary>
        /// Corresponds to XML Signal: TempSensorEval
        /// </summary>
        public DataSignal TempSensorEval { get { return data.Signals["TempSensorEval"]; } }
      }
    }

    /// <summary>
    /// Exposes only the "EvaluationData" table.
    /// </summary>
    public class ChillerVibrationTestTables {
      private TestXmlData data;

      internal ChillerVibrationTestTables(TestXmlData data) {
        this.data = data;
      }

      /// <summary>
      /// Corresponds to XML Table: EvaluationData
      /// </summary>
      public DataTable EvaluationData { get { return data.Tables["EvaluationData"]; } }
    }

    /// <summary>
    /// Flat signal accessors that duplicate the keys used in the TemperatureSignal collection.
    /// </summary>
    public class ChillerVibrationTestSignals {
      private TestXmlData data;

      internal ChillerVibrationTestSignals(TestXmlData data) {
        this.data = data;LC_EnhancedProcedure.CheckGeneratedDataClass(this);
      }

      /// <summary>
      /// Corresponds to XML Signal: TempSensor
      /// </summary>
      public DataSignal TempSensor { get { return data.Signals["TempSensor"]; } }

      /// <summary>
      /// Corresponds to XML Signal: TempSensorEval
      /// </summary>
      public DataSignal TempSensorEval { get { return data.Signals["TempSensorEval"]; } }
    }
  }
}
