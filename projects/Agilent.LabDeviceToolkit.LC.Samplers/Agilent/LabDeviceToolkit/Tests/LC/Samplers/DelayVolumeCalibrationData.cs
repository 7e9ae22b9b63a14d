using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.UIControls;

// This file was generated on Thu, 09 Feb 2023 10:19:10 UTC
namespace Agilent.LabDeviceToolkit.Tests.LC.Samplers {
  /// <summary>
  /// Typed view over delay volume calibration data, covering result values and detector and sensor
  /// signals.
  /// </summary>
  public class DelayVolumeCalibrationData {
    private TestXmlData data;

    public DelayVolumeCalibrationResultValues ResultValues;
    public DelayVolumeCalibrationSignals Signals;

    /// <summary>
    /// Both sub-objects are assigned before CheckGeneratedDataClass runs on this instance.
    /// </summary>
    internal DelayVolumeCalibrationData(TestXmlData data) {
      this.data = data;

      ResultValues = new DelayVolumeCalibrationResultValues(this.data);
      Signals = new DelayVolumeCalibrationSignals(this.data);
      LC_EnhancedProcedure.CheckGeneratedDataClass(this);
    }

    /// <summary>
    /// Each property returns the entry stored under its own name in data.ResultValues. Keys are
    /// looked up on every access, not cached.
    /// </summary>
    public class DelayVolumeCalibrationResultValues {
      private TestXmlData data;

      internal DelayVolumeCalibrationResultValues(TestXmlData data) {
        this.data = data;
      }

      /// <summary>
      /// Corresponds to XML Result: Status
      /// </summary>
      public DataResultValue Status { get { return data.ResultValues["Status"]; } }

      /// <summary>
      /// Corresponds to XML Result: DelayVolume
      /// </summary>
      public DataResultValue DelayVolume { get { return data.ResultValues["DelayVolume"]; } }

      /// <summary>
      /// Corresponds to XML Result: TubingInnerDiameter
      /// </summary>
      public DataResultValue TubingInnerDiameter { get { return data.ResultValues["TubingInnerDiameter"]; } }

      /// <summary>
      /// Corresponds to XML Result: InternalVolume
      /// </summary>
      public DataResultValue InternalVolume { get { return data.ResultValues["InternalVolume"]; } }

      /// <summary>
      /// Corresponds to XML Result: AdditionalInternalVolume
      /// </summary>
      public DataResultValue AdditionalInternalVolume { get { return data.ResultValues["AdditionalInternalVolume"]; } }

      /// <summary>
      /// Corresponds to XML Result: VolumeBetweenDetectorAndDelaySensor
      /// </summary>
      public DataResultValue VolumeBetweenDetectorAndDelaySensor { get { return data.ResultValues["VolumeBetweenDetectorAndDelaySensor"]; } }

      /// <summary>
      /// Corresponds to XML Result: VolumeBetweenDetectorAndDiverterValve
      /// </summary>
      public DataResultValue VolumeBetweenDetectorAndDiverterValve { get { return data.ResultValues["VolumeBetweenDetectorAndDiverterValve"]; } }

      /// <summary>
      /// Corresponds to XML Result: CurrentDelayVolume
      /// </summary>
      public DataResultValue CurrentDelayVolume { get { return data.ResultValues["CurrentDelayVolume"]; } }

      /// <summary>
      /// Corresponds to XML Result: PumpFlowRate
      /// </summary>
      public DataResultValue PumpFlowRate { get { return data.ResultValues["PumpFlowRate"]; } }

      /// <summary>
      /// Corresponds to XML Result: PumpStopTime
      /// </summary>
      public DataResultValue PumpStopTime { get { return data.ResultValues["PumpStopTime"]; } }

      /// <summary>
      /// Corresponds to XML Result: InjectorVolume
      /// </summary>
      public DataResultValue InjectorVolume { get { return data.ResultValues["InjectorVolume"]; } }

      /// <summary>
      /// Corresponds to XML Result: InjectorVialPosition
      /// </summary>
      public DataResultValue InjectorVialPosition { get { return data.ResultValues["InjectorVialPosition"]; } }

      /// <summary>
      /// Corresponds to XML Result: InjectorOperationMode
      /// </summary>
      public DataResultValue InjectorOperationMode { get { return data.ResultValues["InjectorOperationMode"]; } }

      /// <summary>
      /// Corresponds to XML Result: PumpUniqueIdentifier
      /// </summary>
      public DataResultValue PumpUniqueIdentifier { get { return data.ResultValues["PumpUniqueIdentifier"]; } }

      /// <summary>
      /// Corresponds to XML Result: InjectorUniqueIdentifier
      /// </summary>
      public DataResultValue InjectorUniqueIdentifier { get { return data.ResultValues["InjectorUniqueIdentifier"]; } }

      /// <summary>
      /// Corresponds to XML Result: DetectorUniqueIdentifier
      /// </summary>
      public DataResultValue DetectorUniqueIdentifier { get { return data.ResultValues["DetectorUniqueIdentifier"]; } }

      /// <summary>
      /// Corresponds to XML Result: SelectionValveUniqueIdentifier
      /// </summary>
      public DataResultValue SelectionValveUniqueIdentifier { get { return data.ResultValues["SelectionValveUniqueIdentifier"]; } }

      /// <summary>
      /// Corresponds to XML Result: ClusteredAfracosUniqueIdentifiers
      /// </summary>
      public DataResultValue ClusteredAfracosUniqueIdentifiers { get { return data.ResultValues["ClusteredAfracosUniqueIdentifiers"]; } }

      /// <summary>
      /// Corresponds to XML Result: ClusterMaster
      /// </summary>
      public DataResultValue ClusterMaster { get { return data.ResultValues["ClusterMaster"]; } }

      /// <summary>
      /// Corresponds to XML Result: DetectorPeakTime
      /// </summary>
      public DataResultValue DetectorPeakTime { get { return data.ResultValues["DetectorPeakTime"]; } }

      /// <summary>
      /// Corresponds to XML Result: DelaySensorPeakTime
      /// </summary>
      public DataResultValue DelaySensorPeakTime { get { return data.ResultValues["DelaySensorPeakTime"]; } }

      /// <summary>
      /// Corresponds to XML Result: DetectorPeakTimeUserDefined
      /// </summary>
      public DataResultValue DetectorPeakTimeUserDefined { get { return data.ResultValues["DetectorPeakTimeUserDefined"]; } }

      /// <summary>
      /// Corresponds to XML Result: DelaySensorPeakTimeUserDefined
      /// </summary>
      public DataResultValue DelaySensorPeakTimeUserDefined { get { return data.ResultValues["DelaySensorPeakTimeUserDefined"]; } }

      /// <summary>
      /// Corresponds to XML Result: PeakSlopesModifiedByUser
      /// </summary>
      public DataResultValue PeakSlopesModifiedByUser { get { return data.ResultValues["PeakSlopesModifiedByUser"]; } }

      /// <summary>
      /// Corresponds to XML Result: ApplyToDevices
      /// </summary>
      public DataResultValue ApplyToDevices { get { return data.ResultValues["ApplyToDevices"]; } }

      /// <summary>
      /// Corresponds to XML Result: DetectorMethodRestoreCommands
      /// </summary>
      public DataResultValue DetectorMethodRestoreCommands { get { return data.ResultValues["DetectorMethodRestoreCommands"]; } }

      /// <summary>
      /// Corresponds to XML Result: DetectorUsesLabAdvisorMethod
      /// </summary>
      public DataResultValue DetectorUsesLabAdvisorMethod { get { return data.ResultValues["DetectorUsesLabAdvisorMethod"]; } }

      /// <summary>
      /// Corresponds to XML Result: ModulesInNotReadyState
      /// </summary>
      public DataResultValue ModulesInNotReadyState { get { return data.ResultValues["ModulesInNotReadyState"]; } }
    }

    /// <summary>
    /// One accessor per detector signal kind plus the delay sensor. Each one indexes data.Signals
    /// by a fixed key string on every read.
    /// </summary>
    public class DelayVolumeCalibrationSignals {
      private TestXmlData data;

      internal DelayVolumeCalibrationSignals(TestXmlData data) {
        this.data = data;
      }

      /// <summary>
      /// Corresponds to XML Signal: DelaySensor
      /// </summary>
      public DataSignal DelaySensor { get { return data.Signals["DelaySensor"]; } }

      /// <summary>
      /// Corresponds to XML Signal: Detector_UV_Signal
      /// </summary>
      public DataSignal Detector_UV_Signal { get { return data.Signals["Detector_UV_Signal"]; } }

      /// <summary>
      /// Corresponds to XML Signal: Detector_EM_Signal
      /// </summary>
      public DataSignal Detector_EM_Signal { get { return data.Signals["Detector_EM_Signal"]; } }

      /// <summary>
      /// Corresponds to XML Signal: Detector_RI_Signal
      /// </summary>
      public DataSignal Detector_RI_Signal { get { return data.Signals["Detector_RI_Signal"]; } }

      /// <summary>
      /// Corresponds to XML Signal: Detector_UIB_Signal
      /// </summary>
      public DataSignal Detector_UIB_Signal { get { return data.Signals["Detector_UIB_Signal"]; } }

      /// <summary>
      /// Corresponds to XML Signal: Detector_Count_Signal
      /// </summary>
      public DataSignal Detector_Count_Signal { get { return data.Signals["Detector_Count_Signal"]; } }
    }
  }
}
