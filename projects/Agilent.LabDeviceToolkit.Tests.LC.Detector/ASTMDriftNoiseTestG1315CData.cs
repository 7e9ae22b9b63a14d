using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	#region DataClasses

	///<summary>
	///Container class for G1315C ASTM Drift + Noise Test Test Data Definition
	///</summary>
	public class ASTMDriftNoiseTestG1315CData
	{
		#region DataDefinition
		/// <summary>
		/// Same layout as the G1315A container: one TestXmlData shared by every group, with each
		/// group built from it once in the constructor.
		/// </summary>
		private TestXmlData data;
		public ASTMDriftNoiseTestG1315CTestValues TestValues;
		public ASTMDriftNoiseTestG1315CLimits Limits;
		public ASTMDriftNoiseTestG1315CResultValues ResultValues;
		public ASTMDriftNoiseTestG1315CSignals Signals;
		public ASTMDriftNoiseTestG1315CSteps Steps;
		/// <summary>
		/// Internal so only this assembly can build the container. The public group fields can be
		/// reassigned by callers, which would detach them from this data.
		/// </summary>
		internal ASTMDriftNoiseTestG1315CData(TestXmlData data)
		{
			this.data = data;
			TestValues = new ASTMDriftNoiseTestG1315CTestValues(this.data);
			Limits = new ASTMDriftNoiseTestG1315CLimits(this.data);
			ResultValues = new ASTMDriftNoiseTestG1315CResultValues(this.data);
			Signals = new ASTMDriftNoiseTestG1315CSignals(this.data);
			Steps = new ASTMDriftNoiseTestG1315CSteps(this.data);
		}
		/// <summary>
		///  This class contains the data of the G1315C ASTM Drift + Noise Test TestValues
		/// </summary>
		public class ASTMDriftNoiseTestG1315CTestValues
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG1315CTestValues(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::UnattendedFlag
		/// </summary>
		public DataTestValue UnattendedFlag
		{
			get{
				// Lookups happen by name on every read, so the names here must match the stored
				// entries exactly. The entry names are the same as in the G1315A test.
				return data.TestValues["UnattendedFlag"];
			}
		}
		}
		/// <summary>
		///  This class contains the data of the G1315C ASTM Drift + Noise Test Limits
		/// </summary>
		public class ASTMDriftNoiseTestG1315CLimits
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG1315CLimits(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::NoiseTestLimit
		/// </summary>
		public DataLimit NoiseTestLimit
		{
			get{
				// Limits and the matching measured results are read from separate collections,
				// Limits and ResultValues, under different names.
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
		///  This class contains the data of the G1315C ASTM Drift + Noise Test ResultValues
		/// </summary>
		public class ASTMDriftNoiseTestG1315CResultValues
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG1315CResultValues(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::UVLampTotalTime
		/// </summary>
		public DataResultValue UVLampTotalTime
		{
			get{
				// Each lamp total time has a matching Max entry, and the UV and Vis lamps each
				// have their own pair.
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
		/// Name::VisLampTotalTime
		/// </summary>
		public DataResultValue VisLampTotalTime
		{
			get{
				return data.ResultValues["VisLampTotalTime"];
			}
		}
		/// <summary>
		/// Name::MaxVisLampTotalTime
		/// </summary>
		public DataResultValue MaxVisLampTotalTime
		{
			get{
				return data.ResultValues["MaxVisLampTotalTime"];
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
		/// Name::VisLampOnTime
		/// </summary>
		public DataResultValue VisLampOnTime
		{
			get{
				return data.ResultValues["VisLampOnTime"];
			}
		}
		/// <summary>
		/// Name::NoiseTest_UV_Signal_Noise
		/// </summary>
		public DataResultValue NoiseTest_UV_Signal_Noise
		{
			get{
				// Each noise or drift result name begins with the name of the signal it was
				// measured on, as exposed under Signals.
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
		/// Name::NoiseTest_Vis_Signal_Noise
		/// </summary>
		public DataResultValue NoiseTest_Vis_Signal_Noise
		{
			get{
				return data.ResultValues["NoiseTest_Vis_Signal_Noise"];
			}
		}
		/// <summary>
		/// Name::NoiseTest_Vis_Signal_Drift
		/// </summary>
		public DataResultValue NoiseTest_Vis_Signal_Drift
		{
			get{
				return data.ResultValues["NoiseTest_Vis_Signal_Drift"];
			}
		}
		/// <summary>
		/// Name::CellRemovedFlag
		/// </summary>
		public DataResultValue CellRemovedFlag
		{
			get{
				// CellRemovedFlag is the only cell-state result this test exposes.
				return data.ResultValues["CellRemovedFlag"];
			}
		}
		}
		/// <summary>
		///  This class contains the data of the G1315C ASTM Drift + Noise Test Signals
		/// </summary>
		public class ASTMDriftNoiseTestG1315CSignals
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG1315CSignals(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::NoiseTest_UV_Signal
		/// </summary>
		public DataSignal NoiseTest_UV_Signal
		{
			get{
				return data.Signals["NoiseTest_UV_Signal"];
			}
		}
		/// <summary>
		/// Name::NoiseTest_Vis_Signal
		/// </summary>
		public DataSignal NoiseTest_Vis_Signal
		{
			get{
				return data.Signals["NoiseTest_Vis_Signal"];
			}
		}
		}
		/// <summary>
		///  This class contains the data of the G1315C ASTM Drift + Noise Test Steps
		/// </summary>
		public class ASTMDriftNoiseTestG1315CSteps
		{
		/// <summary>
		/// Steps exposes no accessors; step data can only be read through TestXmlData directly.
		/// </summary>
		private TestXmlData data;
        internal ASTMDriftNoiseTestG1315CSteps(TestXmlData data)
        {
			this.data = data;
		}
		}
		#endregion
}
#endregion
}
