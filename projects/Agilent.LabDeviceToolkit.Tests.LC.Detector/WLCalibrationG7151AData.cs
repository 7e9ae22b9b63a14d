using Agilent.LabDeviceToolkit.LC.Data;
/// <summary>
/// This file handles the DataSource conversion for plugin_WLCalibration_G7151A.xml
/// NOTE: do not change the name-spaces, otherwise the tool-chain will no be able to import the file correctly.
/// NOTE: DO NOT change code in this file as it might get over-written!!
/// </summary>
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
  #region Thirdparty_DataSourceConversion

  /// <summary>
  /// Accessor set for the wavelength calibration definition; sections are built eagerly in the
  /// constructor below.
  /// </summary>
  public class WLCalibrationG7151AData
  {
    private TestXmlData data;
    public WLCalibrationG7151ATestValues TestValues = null;
    public WLCalibrationG7151AResultValues ResultValues = null;
    public WLCalibrationG7151ASteps Steps = null;

    /// <summary>
    /// TestValues, ResultValues and Steps share this data instance; no Limits section is defined
    /// for this test.
    /// </summary>
    internal WLCalibrationG7151AData(TestXmlData data)
    {
      this.data = data;

      TestValues = new WLCalibrationG7151ATestValues(this.data);
      ResultValues = new WLCalibrationG7151AResultValues(this.data);
      Steps = new WLCalibrationG7151ASteps(this.data);
    }

    /// <summary>
    /// Test Values settings
    /// </summary>
    public class WLCalibrationG7151ATestValues
    {
      private TestXmlData data;

      internal WLCalibrationG7151ATestValues(TestXmlData data) { this.data = data; }
      public DataTestValue UnattendedFlag
      { get { return data.TestValues["UnattendedFlag"]; } }
    }

    /// <summary>
    /// Test Results that are inserted automatically to the plugin results by the plugin itself, without specific need to store it in plugin code.
    /// </summary>
    public class WLCalibrationG7151AResultValues
    {
      private TestXmlData data;

      internal WLCalibrationG7151AResultValues(TestXmlData data) { this.data = data; }
      /// <summary>
      /// Previous and current alpha/beta deviations are separate keys, so each read returns the
      /// entry under its own name and none is derived from another.
      /// </summary>
      public DataResultValue PrevAbsAlphaDev
      { get { return data.ResultValues["PrevAbsAlphaDev"]; } }
      public DataResultValue PrevAbsBetaDev
      { get { return data.ResultValues["PrevAbsBetaDev"]; } }
      public DataResultValue AlphaDev
      { get { return data.ResultValues["AlphaDev"]; } }
      public DataResultValue BetaDev
      { get { return data.ResultValues["BetaDev"]; } }
      public DataResultValue AbsAlphaDev
      { get { return data.ResultValues["AbsAlphaDev"]; } }
      public DataResultValue AbsBetaDev
      { get { return data.ResultValues["AbsBetaDev"]; } }
      public DataResultValue AlphaLine
      { get { return data.ResultValues["AlphaLine"]; } }
      public DataResultValue BetaLine
      { get { return data.ResultValues["BetaLine"]; } }
      public DataResultValue ApplyWLCalibrationFlag
      { get { return data.ResultValues["ApplyWLCalibrationFlag"]; } }
      public DataResultValue ActVis
      { get { return data.ResultValues["ActVis"]; } }
      public DataResultValue ActLamp
      { get { return data.ResultValues["ActLamp"]; } }
      public DataResultValue CellRemovedFlag
      { get { return data.ResultValues["CellRemovedFlag"]; } }
    }

    /// <summary>
    /// Steps 
    /// </summary>
    public class WLCalibrationG7151ASteps
    {
      private TestXmlData data;

      /// <summary>
      /// Steps holds only the shared reference and exposes no accessors.
      /// </summary>
      internal WLCalibrationG7151ASteps(TestXmlData data)
      { 
        this.data = data;

      }

    }
  }
#endregion
}
