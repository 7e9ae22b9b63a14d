using Agilent.LabDeviceToolkit.LC.Data;
/// <summary>
/// This file handles the DataSource conversion for plugin_WLAccuracyTest_G1321A.xml
/// NOTE: do not change the name-spaces, otherwise the tool-chain will no be able to import the file correctly.
/// NOTE: DO NOT change code in this file as it might get over-written!!
/// </summary>
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
  #region Thirdparty_DataSourceConversion

  /// <summary>
  /// Accessor set for the wavelength accuracy definition, with separate excitation and emission
  /// limits and results.
  /// </summary>
  public class WLAccuracyTestG1321AData
  {
    private TestXmlData data;
    public WLAccuracyTestG1321ATestValues TestValues = null;
    public WLAccuracyTestG1321ALimits Limits = null;
    public WLAccuracyTestG1321AResultValues ResultValues = null;
    public WLAccuracyTestG1321ASignals Signals = null;
    public WLAccuracyTestG1321ASteps Steps = null;

    /// <summary>
    /// Sections are built in declaration order from one shared data instance; none depends on
    /// another being built first.
    /// </summary>
    internal WLAccuracyTestG1321AData(TestXmlData data)
    {
      this.data = data;

      TestValues = new WLAccuracyTestG1321ATestValues(this.data);
      Limits = new WLAccuracyTestG1321ALimits(this.data);
      ResultValues = new WLAccuracyTestG1321AResultValues(this.data);
      Signals = new WLAccuracyTestG1321ASignals(this.data);
      Steps = new WLAccuracyTestG1321ASteps(this.data);
    }

    /// <summary>
    /// Test Values settings
    /// </summary>
    public class WLAccuracyTestG1321ATestValues
    {
      private TestXmlData data;

      internal WLAccuracyTestG1321ATestValues(TestXmlData data) { this.data = data; }
      public DataTestValue UnattendedFlag
      { get { return data.TestValues["UnattendedFlag"]; } }
    }

    /// <summary>
    /// Test limit settings
    /// </summary>
    public class WLAccuracyTestG1321ALimits
    {
      private TestXmlData data;

      internal WLAccuracyTestG1321ALimits(TestXmlData data) { this.data = data; }
      /// <summary>
      /// Excitation and emission limits are looked up independently, so either may be changed in
      /// the XML without touching the other.
      /// </summary>
      public DataLimit WLAccuracyTestExLimit
      { get { return data.Limits["WLAccuracyTestExLimit"]; } }
      public DataLimit WLAccuracyTestEmLimit
      { get { return data.Limits["WLAccuracyTestEmLimit"]; } }
    }

    /// <summary>
    /// Test Results that are inserted automatically to the plugin results by the plugin itself, without specific need to store it in plugin code.
    /// </summary>
    public class WLAccuracyTestG1321AResultValues
    {
      private TestXmlData data;

      internal WLAccuracyTestG1321AResultValues(TestXmlData data) { this.data = data; }
      public DataResultValue WCALEx
      { get { return data.ResultValues["WCALEx"]; } }
      public DataResultValue WCALEm
      { get { return data.ResultValues["WCALEm"]; } }
      public DataResultValue PrerequisitesFlag
      { get { return data.ResultValues["PrerequisitesFlag"]; } }
    }

    /// <summary>
    /// Signals 
    /// </summary>
    public class WLAccuracyTestG1321ASignals
    {
      private TestXmlData data;

      /// <summary>
      /// Signal accessors resolve lazily by name, so an absent signal is only noticed on first
      /// access.
      /// </summary>
      internal WLAccuracyTestG1321ASignals(TestXmlData data)
      { 
        this.data = data;

      }

      /// <summary>
      /// EM_Signal
      /// </summary>
      public DataSignal EM_Signal
      { get { return data.Signals["EM_Signal"]; } }
      /// <summary>
      /// EX_Signal
      /// </summary>
      public DataSignal EX_Signal
      { get { return data.Signals["EX_Signal"]; } }
      /// <summary>
      /// EM_Spectrum
      /// </summary>
      public DataSignal EM_Spectrum
      { get { return data.Signals["EM_Spectrum"]; } }
      /// <summary>
      /// EX_Spectrum
      /// </summary>
      public DataSignal EX_Spectrum
      { get { return data.Signals["EX_Spectrum"]; } }
      /// <summary>
      /// Interpolated350
      /// </summary>
      public DataSignal Interpolated350
      { get { return data.Signals["Interpolated350"]; } }
      /// <summary>
      /// Interpolated397
      /// </summary>
      public DataSignal Interpolated397
      { get { return data.Signals["Interpolated397"]; } }
    }

    /// <summary>
    /// Steps 
    /// </summary>
    public class WLAccuracyTestG1321ASteps
    {
      private TestXmlData data;

      internal WLAccuracyTestG1321ASteps(TestXmlData data)
      { 
        this.data = data;

      }

    }
  }
#endregion
}
