/*
 * Maps a G4212A dark current test record in TestXmlData onto typed groups for limits, result
 * values, signals and steps; this test has no test-value group. The constructor gives every group
 * the same record. Each property fetches its entry by a literal key each time it is read. Most
 * result accessors read entries whose keys start with CellTag or LampTag, alongside the dark
 * current statistics and the single spectrum signal. Renaming any entry in the test data requires
 * changing the matching key here.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
  public class DarkCurrentTestG4212AData
  {
    TestXmlData data;

    public DarkCurrentTestG4212AData.DarkCurrentTestG4212ALimits Limits;
    public DarkCurrentTestG4212AData.DarkCurrentTestG4212AResultValues ResultValues;
    public DarkCurrentTestG4212AData.DarkCurrentTestG4212ASignals Signals;
    public DarkCurrentTestG4212AData.DarkCurrentTestG4212ASteps Steps;

    internal DarkCurrentTestG4212AData(TestXmlData data)
    {
      this.data = data;

      Limits = new DarkCurrentTestG4212AData.DarkCurrentTestG4212ALimits(this.data);

      ResultValues = new DarkCurrentTestG4212AData.DarkCurrentTestG4212AResultValues(this.data);

      Signals = new DarkCurrentTestG4212AData.DarkCurrentTestG4212ASignals(this.data);

      Steps = new DarkCurrentTestG4212AData.DarkCurrentTestG4212ASteps(this.data);
    }

    public class DarkCurrentTestG4212ALimits
    {
      TestXmlData data;

      internal DarkCurrentTestG4212ALimits(TestXmlData data)
      {
        this.data = data;
      }
      /// <summary>
      /// There are three separate limits, for minimum, average and maximum. Their link to
      /// DarkCurrentMin, DarkCurrentAvg and DarkCurrentMax below exists only in the names; this
      /// class does not pair them.
      /// </summary>
      public DataLimit DarkCurrentTestMinLimit { get { return data.Limits["DarkCurrentTestMinLimit"]; } }
      public DataLimit DarkCurrentTestAvgLimit { get { return data.Limits["DarkCurrentTestAvgLimit"]; } }
      public DataLimit DarkCurrentTestMaxLimit { get { return data.Limits["DarkCurrentTestMaxLimit"]; } }
    }

    public class DarkCurrentTestG4212AResultValues
    {
      TestXmlData data;

      internal DarkCurrentTestG4212AResultValues(TestXmlData data)
      {
        this.data = data;
      }
      /// <summary>
      /// Avg, Min and Max are read as stored; this class computes none of them from the spectrum
      /// signal.
      /// </summary>
      public DataResultValue DarkCurrentAvg { get { return data.ResultValues["DarkCurrentAvg"]; } }
      public DataResultValue DarkCurrentMin { get { return data.ResultValues["DarkCurrentMin"]; } }
      public DataResultValue DarkCurrentMax { get { return data.ResultValues["DarkCurrentMax"]; } }
      /// <summary>
      /// Slope, Intercept and MSE are three more stored entries; this class neither recomputes them
      /// nor checks them against each other.
      /// </summary>
      public DataResultValue DarkCurrentSlope { get { return data.ResultValues["DarkCurrentSlope"]; } }
      public DataResultValue DarkCurrentIntercept { get { return data.ResultValues["DarkCurrentIntercept"]; } }
      public DataResultValue DarkCurrentMSE { get { return data.ResultValues["DarkCurrentMSE"]; } }
      public DataResultValue ActVis { get { return data.ResultValues["ActVis"]; } }
      public DataResultValue ActLamp { get { return data.ResultValues["ActLamp"]; } }
      public DataResultValue Reply { get { return data.ResultValues["Reply"]; } }
      /// <summary>
      /// The CellTag group runs through CellTagTestDate; CellName uses a different prefix and is a
      /// separate entry.
      /// </summary>
      public DataResultValue CellTagMonitoring { get { return data.ResultValues["CellTagMonitoring"]; } }
      public DataResultValue CellTagAvailable { get { return data.ResultValues["CellTagAvailable"]; } }
      public DataResultValue CellTagDescription { get { return data.ResultValues["CellTagDescription"]; } }
      public DataResultValue CellTagProductNo { get { return data.ResultValues["CellTagProductNo"]; } }
      public DataResultValue CellTagSerialNo { get { return data.ResultValues["CellTagSerialNo"]; } }
      public DataResultValue CellTagProductionDate { get { return data.ResultValues["CellTagProductionDate"]; } }
      public DataResultValue CellTagOperationalParameter { get { return data.ResultValues["CellTagOperationalParameter"]; } }
      public DataResultValue CellTagPathLength { get { return data.ResultValues["CellTagPathLength"]; } }
      public DataResultValue CellTagVolume { get { return data.ResultValues["CellTagVolume"]; } }
      public DataResultValue CellTagMaxPressure { get { return data.ResultValues["CellTagMaxPressure"]; } }
      public DataResultValue CellTagTestDate { get { return data.ResultValues["CellTagTestDate"]; } }
      public DataResultValue CellName { get { return data.ResultValues["CellName"]; } }
      /// <summary>
      /// The LampTag keys follow the CellTag pattern with some differences. They add MinLifetime,
      /// Ignitions, BurnTime and TestValue, and they lack Description, PathLength, Volume and
      /// MaxPressure, so the two lists cannot be swapped for each other.
      /// </summary>
      public DataResultValue LampTagMonitoring { get { return data.ResultValues["LampTagMonitoring"]; } }
      public DataResultValue LampTagAvailable { get { return data.ResultValues["LampTagAvailable"]; } }
      public DataResultValue LampTagProductNo { get { return data.ResultValues["LampTagProductNo"]; } }
      public DataResultValue LampTagSerialNo { get { return data.ResultValues["LampTagSerialNo"]; } }
      public DataResultValue LampTagProductionDate { get { return data.ResultValues["LampTagProductionDate"]; } }
      public DataResultValue LampTagOperationalParameter { get { return data.ResultValues["LampTagOperationalParameter"]; } }
      public DataResultValue LampTagMinLifetime { get { return data.ResultValues["LampTagMinLifetime"]; } }
      public DataResultValue LampTagIgnitions { get { return data.ResultValues["LampTagIgnitions"]; } }
      public DataResultValue LampTagBurnTime { get { return data.ResultValues["LampTagBurnTime"]; } }
      public DataResultValue LampTagTestDate { get { return data.ResultValues["LampTagTestDate"]; } }
      public DataResultValue LampTagTestValue { get { return data.ResultValues["LampTagTestValue"]; } }
      /// <summary>
      /// LampType and LampTypeReply are two distinct keys; reading one never falls back to the
      /// other.
      /// </summary>
      public DataResultValue LampType { get { return data.ResultValues["LampType"]; } }
      public DataResultValue LampTypeReply { get { return data.ResultValues["LampTypeReply"]; } }
    }

    public class DarkCurrentTestG4212ASignals
    {
      TestXmlData data;

      internal DarkCurrentTestG4212ASignals(TestXmlData data)
      {
        this.data = data;
      }
      /// <summary>
      /// The spectrum is read from the Signals table, which is separate from the result table
      /// above, under its own key.
      /// </summary>
      public DataSignal DarkCurrentSpectrum { get { return data.Signals["DarkCurrentSpectrum"]; } }
    }

    public class DarkCurrentTestG4212ASteps
    {
      TestXmlData data;

      internal DarkCurrentTestG4212ASteps(TestXmlData data)
      {
        this.data = data;
      }
    }
  }
}
