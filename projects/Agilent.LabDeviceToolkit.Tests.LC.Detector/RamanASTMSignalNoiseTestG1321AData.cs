/*
 * Gives typed access to one TestXmlData instance for the Raman ASTM test. Each property looks up
 * its entry by a fixed string key in the TestValues, Limits, ResultValues or Signals collection
 * each time it is read. No copy is kept, so writes through a returned item land in the shared
 * data. Every wrapper built over the same PluginData therefore sees the same values. The keys must
 * match the entry names in the test definition.
 */
using Agilent.LabDeviceToolkit.LC.Data;
/// <summary>
/// This file handles the DataSource conversion for plugin_RamanASTMSignalNoiseTest_G1321A.xml
/// NOTE: do not change the name-spaces, otherwise the tool-chain will no be able to import the file correctly.
/// NOTE: DO NOT change code in this file as it might get over-written!!
/// </summary>
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
  #region Thirdparty_DataSourceConversion

  /// <summary>
  /// Root wrapper; the test builds fresh instances over PluginData in several places, and all of
  /// them read and write the same entries.
  /// </summary>
  public class RamanASTMSignalNoiseTestG1321AData
  {
    private TestXmlData data;
    public RamanASTMSignalNoiseTestG1321ATestValues TestValues = null;
    public RamanASTMSignalNoiseTestG1321ALimits Limits = null;
    public RamanASTMSignalNoiseTestG1321AResultValues ResultValues = null;
    public RamanASTMSignalNoiseTestG1321ASignalCollections SignalCollections = null;
    public RamanASTMSignalNoiseTestG1321ASignals Signals = null;

    /// <summary>
    /// Every section wrapper gets the same data reference, so the order of these steps does not
    /// matter.
    /// </summary>
    internal RamanASTMSignalNoiseTestG1321AData(TestXmlData data)
    {
      this.data = data;

      TestValues = new RamanASTMSignalNoiseTestG1321ATestValues(this.data);
      Limits = new RamanASTMSignalNoiseTestG1321ALimits(this.data);
      ResultValues = new RamanASTMSignalNoiseTestG1321AResultValues(this.data);
      SignalCollections = new RamanASTMSignalNoiseTestG1321ASignalCollections(this.data);
      Signals = new RamanASTMSignalNoiseTestG1321ASignals(this.data);
    }

    /// <summary>
    /// Test Values settings
    /// </summary>
    public class RamanASTMSignalNoiseTestG1321ATestValues
    {
      private TestXmlData data;

      internal RamanASTMSignalNoiseTestG1321ATestValues(TestXmlData data) { this.data = data; }
      /// <summary>
      /// The four ASTM entries are read at test start through TestXmlItem.VALUEVAL and converted to
      /// the calculator's window sizes and time interval.
      /// </summary>
      public DataTestValue ASTMNoiseWindowSize
      { get { return data.TestValues["ASTMNoiseWindowSize"]; } }
      public DataTestValue ASTMDriftWindowSize
      { get { return data.TestValues["ASTMDriftWindowSize"]; } }
      public DataTestValue ASTMAnalysisWindowSize
      { get { return data.TestValues["ASTMAnalysisWindowSize"]; } }
      public DataTestValue ASTMTimeInterval
      { get { return data.TestValues["ASTMTimeInterval"]; } }
      /// <summary>
      /// StoreToCSV and CSVPath are lookups like the others; this test does not read them.
      /// </summary>
      public DataTestValue StoreToCSV
      { get { return data.TestValues["StoreToCSV"]; } }
      public DataTestValue CSVPath
      { get { return data.TestValues["CSVPath"]; } }
    }

    /// <summary>
    /// Test limit settings
    /// </summary>
    public class RamanASTMSignalNoiseTestG1321ALimits
    {
      private TestXmlData data;

      internal RamanASTMSignalNoiseTestG1321ALimits(TestXmlData data) { this.data = data; }
      /// <summary>
      /// The three limits differ only in their key suffix; nothing shown here chooses between them.
      /// </summary>
      public DataLimit RamanASTM_RevA
      { get { return data.Limits["RamanASTM_RevA"]; } }
      public DataLimit RamanASTM_RevB
      { get { return data.Limits["RamanASTM_RevB"]; } }
      public DataLimit RamanASTM_RevC
      { get { return data.Limits["RamanASTM_RevC"]; } }

    }

    /// <summary>
    /// Test Results that are inserted automatically to the plugin results by the plugin itself, without specific need to store it in plugin code.
    /// </summary>
    public class RamanASTMSignalNoiseTestG1321AResultValues
    {
      private TestXmlData data;

      internal RamanASTMSignalNoiseTestG1321AResultValues(TestXmlData data) { this.data = data; }
      /// <summary>
      /// The evaluation writes RamanASTM, RayleighRamanRatio and Drift; it stores the four-times
      /// stray ratio under RayleighRamanRatio, not under FLFR.
      /// </summary>
      public DataResultValue RamanASTM
      { get { return data.ResultValues["RamanASTM"]; } }
      public DataResultValue RayleighRamanRatio
      { get { return data.ResultValues["RayleighRamanRatio"]; } }
      public DataResultValue Drift
      { get { return data.ResultValues["Drift"]; } }
      public DataResultValue FLFR
      { get { return data.ResultValues["FLFR"]; } }
      public DataResultValue MMOD
      { get { return data.ResultValues["MMOD"]; } }
    }

    /// <summary>
    /// Signals that represent a signal collection
    /// </summary>
    public class RamanASTMSignalNoiseTestG1321ASignalCollections
    {
      private TestXmlData data;

      /// <summary>
      /// The nested collection wrapper is built here, so RamanSignalCollection is non-null once the
      /// root constructor has run.
      /// </summary>
      internal RamanASTMSignalNoiseTestG1321ASignalCollections(TestXmlData data)
      {
        this.data = data;

        RamanSignalCollection = new RamanASTMSignalNoiseTestG1321ARamanSignalCollectionSignals(this.data);
      }

      /// <summary>
      /// RamanSignalCollection
      /// </summary>
      public RamanASTMSignalNoiseTestG1321ARamanSignalCollectionSignals RamanSignalCollection = null;
      /// <summary>
      /// Uses the same keys as the Signals class, so both paths return the entry for each name from
      /// the same collection.
      /// </summary>
      public class RamanASTMSignalNoiseTestG1321ARamanSignalCollectionSignals
      {
        private TestXmlData data;
        internal RamanASTMSignalNoiseTestG1321ARamanSignalCollectionSignals(TestXmlData data)
        {
          this.data = data;
        }
        /// <summary>
        /// The test reads this entry through Signals.RamanSignal to place phase markers on its x
        /// axis.
        /// </summary>
        public DataSignal RamanSignal
        { get { return data.Signals["RamanSignal"]; } }
        public DataSignal RamanSignal1
        { get { return data.Signals["RamanSignal1"]; } }
        public DataSignal RamanSignal2_Raman
        { get { return data.Signals["RamanSignal2_Raman"]; } }
        public DataSignal RamanSignal3_Noise
        { get { return data.Signals["RamanSignal3_Noise"]; } }
        public DataSignal RamanSignal4
        { get { return data.Signals["RamanSignal4"]; } }
        public DataSignal RamanSignal5_Dark
        { get { return data.Signals["RamanSignal5_Dark"]; } }
        public DataSignal RamanSignal6
        { get { return data.Signals["RamanSignal6"]; } }
        public DataSignal RamanSignal7_Raleigh
        { get { return data.Signals["RamanSignal7_Raleigh"]; } }
      }
    }


    /// <summary>
    /// Signals 
    /// </summary>
    public class RamanASTMSignalNoiseTestG1321ASignals
    {
      private TestXmlData data;

      /// <summary>
      /// Steps is built here, so Signals.Steps is non-null once the root constructor has run.
      /// </summary>
      internal RamanASTMSignalNoiseTestG1321ASignals(TestXmlData data)
      { 
        this.data = data;

        Steps = new RamanASTMSignalNoiseTestG1321ASteps(this.data);
      }

      /// <summary>
      /// RamanSignal
      /// </summary>
      public DataSignal RamanSignal
      { get { return data.Signals["RamanSignal"]; } }
      /// <summary>
      /// RamanSignal1
      /// </summary>
      public DataSignal RamanSignal1
      { get { return data.Signals["RamanSignal1"]; } }
      /// <summary>
      /// RamanSignal2_Raman
      /// </summary>
      public DataSignal RamanSignal2_Raman
      { get { return data.Signals["RamanSignal2_Raman"]; } }
      /// <summary>
      /// RamanSignal3_Noise
      /// </summary>
      public DataSignal RamanSignal3_Noise
      { get { return data.Signals["RamanSignal3_Noise"]; } }
      /// <summary>
      /// RamanSignal4
      /// </summary>
      public DataSignal RamanSignal4
      { get { return data.Signals["RamanSignal4"]; } }
      /// <summary>
      /// RamanSignal5_Dark
      /// </summary>
      public DataSignal RamanSignal5_Dark
      { get { return data.Signals["RamanSignal5_Dark"]; } }
      /// <summary>
      /// RamanSignal6
      /// </summary>
      public DataSignal RamanSignal6
      { get { return data.Signals["RamanSignal6"]; } }
      /// <summary>
      /// RamanSignal7_Raleigh
      /// </summary>
      public DataSignal RamanSignal7_Raleigh
      { get { return data.Signals["RamanSignal7_Raleigh"]; } }
      public RamanASTMSignalNoiseTestG1321ASteps Steps = null;
      /// <summary>
      /// Holds the data reference but exposes no entries.
      /// </summary>
      public class RamanASTMSignalNoiseTestG1321ASteps
      {

        private TestXmlData data;
        internal RamanASTMSignalNoiseTestG1321ASteps(TestXmlData data) { this.data = data; }
      }


    }
  }
#endregion
}
