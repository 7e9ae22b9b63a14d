using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	#region DataClasses

	///<summary>
	///Container class for G4212A ASTM Drift + Noise Test Test Data Definition
	///</summary>
	public class ASTMDriftNoiseTestG4212AData
	{
		#region DataDefinition
		/// <summary>
		/// One TestXmlData is shared by all five groups, so every group reads the same entries.
		/// </summary>
		private TestXmlData data;
		public ASTMDriftNoiseTestG4212ATestValues TestValues;
		public ASTMDriftNoiseTestG4212ALimits Limits;
		public ASTMDriftNoiseTestG4212AResultValues ResultValues;
		public ASTMDriftNoiseTestG4212ASignals Signals;
		public ASTMDriftNoiseTestG4212ASteps Steps;
		/// <summary>
		/// Internal construction keeps creation inside this assembly. The groups are built once
		/// here, and the public fields can be reassigned by callers.
		/// </summary>
		internal ASTMDriftNoiseTestG4212AData(TestXmlData data)
		{
			this.data = data;
			TestValues = new ASTMDriftNoiseTestG4212ATestValues(this.data);
			Limits = new ASTMDriftNoiseTestG4212ALimits(this.data);
			ResultValues = new ASTMDriftNoiseTestG4212AResultValues(this.data);
			Signals = new ASTMDriftNoiseTestG4212ASignals(this.data);
			Steps = new ASTMDriftNoiseTestG4212ASteps(this.data);
		}
		/// <summary>
		///  This class contains the data of the G4212A ASTM Drift + Noise Test TestValues
		/// </summary>
		public class ASTMDriftNoiseTestG4212ATestValues
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG4212ATestValues(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::UnattendedFlag
		/// </summary>
		public DataTestValue UnattendedFlag
		{
			get{
				return data.TestValues["UnattendedFlag"];
			}
		}
		/// <summary>
		/// Name::DummyCellProductNo
		/// </summary>
		public DataTestValue DummyCellProductNo
		{
			get{
				// Product-number entries sit among the test inputs: one for a dummy cell and two
				// supported ones, A and B. The CellTag results below carry the product number read
				// from the fitted cell.
				return data.TestValues["DummyCellProductNo"];
			}
		}
		/// <summary>
		/// Name::SupportedCellProductNoA
		/// </summary>
		public DataTestValue SupportedCellProductNoA
		{
			get{
				return data.TestValues["SupportedCellProductNoA"];
			}
		}
		/// <summary>
		/// Name::SupportedCellProductNoB
		/// </summary>
		public DataTestValue SupportedCellProductNoB
		{
			get{
				return data.TestValues["SupportedCellProductNoB"];
			}
		}
		}
		/// <summary>
		///  This class contains the data of the G4212A ASTM Drift + Noise Test Limits
		/// </summary>
		public class ASTMDriftNoiseTestG4212ALimits
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG4212ALimits(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::NoiseTestLimit
		/// </summary>
		public DataLimit NoiseTestLimit
		{
			get{
				return data.Limits["NoiseTestLimit"];
			}
		}
		/// <summary>
		/// Name::DriftTestLimit
		/// </summary>
		public DataLimit DriftTestLimit
		{
			get{
				return data.Limits["DriftTestLimit"];
			}
		}
		/// <summary>
		/// Name::LampOnTimeLimit
		/// </summary>
		public DataLimit LampOnTimeLimit
		{
			get{
				return data.Limits["LampOnTimeLimit"];
			}
		}
		}
		/// <summary>
		///  This class contains the data of the G4212A ASTM Drift + Noise Test ResultValues
		/// </summary>
		public class ASTMDriftNoiseTestG4212AResultValues
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG4212AResultValues(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::UVLampTotalTime
		/// </summary>
		public DataResultValue UVLampTotalTime
		{
			get{
				// Only UV lamp times, results and signals appear here; this test has no Vis
				// entries.
				return data.ResultValues["UVLampTotalTime"];
			}
		}
		/// <summary>
		/// Name::MaxUVLampTotalTime
		/// </summary>
		public DataResultValue MaxUVLampTotalTime
		{
			get{
				return data.ResultValues["MaxUVLampTotalTime"];
			}
		}
		/// <summary>
		/// Name::UVLampOnTime
		/// </summary>
		public DataResultValue UVLampOnTime
		{
			get{
				return data.ResultValues["UVLampOnTime"];
			}
		}
		/// <summary>
		/// Name::NoiseTest_UV_Signal_Noise
		/// </summary>
		public DataResultValue NoiseTest_UV_Signal_Noise
		{
			get{
				return data.ResultValues["NoiseTest_UV_Signal_Noise"];
			}
		}
		/// <summary>
		/// Name::NoiseTest_UV_Signal_Drift
		/// </summary>
		public DataResultValue NoiseTest_UV_Signal_Drift
		{
			get{
				return data.ResultValues["NoiseTest_UV_Signal_Drift"];
			}
		}
		/// <summary>
		/// Name::CellInsertedFlag
		/// </summary>
		public DataResultValue CellInsertedFlag
		{
			get{
				// This result is named CellInsertedFlag, where the G1315 tests use
				// CellRemovedFlag. Code shared across these tests has to use the name that belongs
				// to each test.
				return data.ResultValues["CellInsertedFlag"];
			}
		}
		/// <summary>
		/// Name::CellTagMonitoring
		/// </summary>
		public DataResultValue CellTagMonitoring
		{
			get{
				// The CellTag entries up to CellName use the same names as in CellTagsData, so
				// both tests read the same kind of tag result by the same keys.
				return data.ResultValues["CellTagMonitoring"];
			}
		}
		/// <summary>
		/// Name::CellTagAvailable
		/// </summary>
		public DataResultValue CellTagAvailable
		{
			get{
				return data.ResultValues["CellTagAvailable"];
			}
		}
		/// <summary>
		/// Name::CellTagDescription
		/// </summary>
		public DataResultValue CellTagDescription
		{
			get{
				return data.ResultValues["CellTagDescription"];
			}
		}
		/// <summary>
		/// Name::CellTagProductNo
		/// </summary>
		public DataResultValue CellTagProductNo
		{
			get{
				return data.ResultValues["CellTagProductNo"];
			}
		}
		/// <summary>
		/// Name::CellTagSerialNo
		/// </summary>
		public DataResultValue CellTagSerialNo
		{
			get{
				return data.ResultValues["CellTagSerialNo"];
			}
		}
		/// <summary>
		/// Name::CellTagProductionDate
		/// </summary>
		public DataResultValue CellTagProductionDate
		{
			get{
				return data.ResultValues["CellTagProductionDate"];
			}
		}
		/// <summary>
		/// Name::CellTagOperationalParameter
		/// </summary>
		public DataResultValue CellTagOperationalParameter
		{
			get{
				return data.ResultValues["CellTagOperationalParameter"];
			}
		}
		/// <summary>
		/// Name::CellTagPathLength
		/// </summary>
		public DataResultValue CellTagPathLength
		{
			get{
				return data.ResultValues["CellTagPathLength"];
			}
		}
		/// <summary>
		/// Name::CellTagVolume
		/// </summary>
		public DataResultValue CellTagVolume
		{
			get{
				return data.ResultValues["CellTagVolume"];
			}
		}
		/// <summary>
		/// Name::CellTagMaxPressure
		/// </summary>
		public DataResultValue CellTagMaxPressure
		{
			get{
				return data.ResultValues["CellTagMaxPressure"];
			}
		}
		/// <summary>
		/// Name::CellTagTestDate
		/// </summary>
		public DataResultValue CellTagTestDate
		{
			get{
				return data.ResultValues["CellTagTestDate"];
			}
		}
		/// <summary>
		/// Name::CellName
		/// </summary>
		public DataResultValue CellName
		{
			get{
				return data.ResultValues["CellName"];
			}
		}
		/// <summary>
		/// Name::LampTagMonitoring
		/// </summary>
		public DataResultValue LampTagMonitoring
		{
			get{
				// The lamp tag entries follow the cell tag pattern: Monitoring and Available
				// entries, then product number, serial number, dates and lamp-specific counts.
				return data.ResultValues["LampTagMonitoring"];
			}
		}
		/// <summary>
		/// Name::LampTagAvailable
		/// </summary>
		public DataResultValue LampTagAvailable
		{
			get{
				return data.ResultValues["LampTagAvailable"];
			}
		}
		/// <summary>
		/// Name::LampTagProductNo
		/// </summary>
		public DataResultValue LampTagProductNo
		{
			get{
				return data.ResultValues["LampTagProductNo"];
			}
		}
		/// <summary>
		/// Name::LampTagSerialNo
		/// </summary>
		public DataResultValue LampTagSerialNo
		{
			get{
				return data.ResultValues["LampTagSerialNo"];
			}
		}
		/// <summary>
		/// Name::LampTagProductionDate
		/// </summary>
		public DataResultValue LampTagProductionDate
		{
			get{
				return data.ResultValues["LampTagProductionDate"];
			}
		}
		/// <summary>
		/// Name::LampTagOperationalParameter
		/// </summary>
		public DataResultValue LampTagOperationalParameter
		{
			get{
				return data.ResultValues["LampTagOperationalParameter"];
			}
		}
		/// <summary>
		/// Name::LampTagMinLifetime
		/// </summary>
		public DataResultValue LampTagMinLifetime
		{
			get{
				return data.ResultValues["LampTagMinLifetime"];
			}
		}
		/// <summary>
		/// Name::LampTagIgnitions
		/// </summary>
		public DataResultValue LampTagIgnitions
		{
			get{
				return data.ResultValues["LampTagIgnitions"];
			}
		}
		/// <summary>
		/// Name::LampTagBurnTime
		/// </summary>
		public DataResultValue LampTagBurnTime
		{
			get{
				return data.ResultValues["LampTagBurnTime"];
			}
		}
		/// <summary>
		/// Name::LampTagTestDate
		/// </summary>
		public DataResultValue LampTagTestDate
		{
			get{
				return data.ResultValues["LampTagTestDate"];
			}
		}
		/// <summary>
		/// Name::LampTagTestValue
		/// </summary>
		public DataResultValue LampTagTestValue
		{
			get{
				return data.ResultValues["LampTagTestValue"];
			}
		}
		/// <summary>
		/// Name::LampType
		/// </summary>
		public DataResultValue LampType
		{
			get{
				// LampType and LampTypeReply are stored as separate result entries.
				return data.ResultValues["LampType"];
			}
		}
		/// <summary>
		/// Name::LampTypeReply
		/// </summary>
		public DataResultValue LampTypeReply
		{
			get{
				return data.ResultValues["LampTypeReply"];
			}
		}
		}
		/// <summary>
		///  This class contains the data of the G4212A ASTM Drift + Noise Test Signals
		/// </summary>
		public class ASTMDriftNoiseTestG4212ASignals
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG4212ASignals(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::NoiseTest_UV_Signal
		/// </summary>
		public DataSignal NoiseTest_UV_Signal
		{
			get{
				// Only the UV signal is exposed, which matches the UV-only noise and drift results
				// above.
				return data.Signals["NoiseTest_UV_Signal"];
			}
		}
		}
		/// <summary>
		///  This class contains the data of the G4212A ASTM Drift + Noise Test Steps
		/// </summary>
		public class ASTMDriftNoiseTestG4212ASteps
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG4212ASteps(TestXmlData data)
        {
			this.data = data;
		}
		}
		#endregion
}
#endregion
}
