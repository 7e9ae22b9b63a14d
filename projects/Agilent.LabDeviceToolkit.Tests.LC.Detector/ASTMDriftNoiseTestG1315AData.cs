using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	#region DataClasses

	///<summary>
	///Container class for G1315A ASTM Drift + Noise Test Test Data Definition
	///</summary>
	public class ASTMDriftNoiseTestG1315AData
	{
		#region DataDefinition
		/// <summary>
		/// Every group below shares this one TestXmlData instance, so a value written through one
		/// group is visible through the container and every other group.
		/// </summary>
		private TestXmlData data;
		public ASTMDriftNoiseTestG1315ATestValues TestValues;
		public ASTMDriftNoiseTestG1315ALimits Limits;
		public ASTMDriftNoiseTestG1315AResultValues ResultValues;
		public ASTMDriftNoiseTestG1315ASignals Signals;
		public ASTMDriftNoiseTestG1315ASteps Steps;
		/// <summary>
		/// Internal so only this assembly can build the container. The groups are made once here
		/// and the public fields can be reassigned by callers, which would detach them from this
		/// data.
		/// </summary>
		internal ASTMDriftNoiseTestG1315AData(TestXmlData data)
		{
			this.data = data;
			TestValues = new ASTMDriftNoiseTestG1315ATestValues(this.data);
			Limits = new ASTMDriftNoiseTestG1315ALimits(this.data);
			ResultValues = new ASTMDriftNoiseTestG1315AResultValues(this.data);
			Signals = new ASTMDriftNoiseTestG1315ASignals(this.data);
			// Steps gets the data like the other groups but exposes no accessors, so steps stay
			// reachable only through the underlying TestXmlData.
			Steps = new ASTMDriftNoiseTestG1315ASteps(this.data);
		}
		/// <summary>
		///  This class contains the data of the G1315A ASTM Drift + Noise Test TestValues
		/// </summary>
		public class ASTMDriftNoiseTestG1315ATestValues
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG1315ATestValues(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::UnattendedFlag
		/// </summary>
		public DataTestValue UnattendedFlag
		{
			get{
				// Each getter looks the entry up by name on every call instead of caching it, so
				// it reflects the stored data at the time of reading. The string must match the
				// stored entry name exactly.
				return data.TestValues["UnattendedFlag"];
			}
		}
		}
		/// <summary>
		///  This class contains the data of the G1315A ASTM Drift + Noise Test Limits
		/// </summary>
		public class ASTMDriftNoiseTestG1315ALimits
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG1315ALimits(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::NoiseTestLimit
		/// </summary>
		public DataLimit NoiseTestLimit
		{
			get{
				// Noise, drift and lamp-on-time limits live under Limits, while the measured noise
				// and drift appear under ResultValues, so a check reads one entry from each
				// collection.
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
		///  This class contains the data of the G1315A ASTM Drift + Noise Test ResultValues
		/// </summary>
		public class ASTMDriftNoiseTestG1315AResultValues
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG1315AResultValues(TestXmlData data)
        {
			this.data = data;
		}
		/// <summary>
		/// Name::UVLampTotalTime
		/// </summary>
		public DataResultValue UVLampTotalTime
		{
			get{
				// Lamp totals come in pairs: each total time has a matching Max entry, and the UV
				// and Vis lamps each have their own pair.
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
				// These result names carry the signal name NoiseTest_UV_Signal as a prefix, tying
				// each noise or drift result to the signal exposed under Signals.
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
		///  This class contains the data of the G1315A ASTM Drift + Noise Test Signals
		/// </summary>
		public class ASTMDriftNoiseTestG1315ASignals
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG1315ASignals(TestXmlData data)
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
		///  This class contains the data of the G1315A ASTM Drift + Noise Test Steps
		/// </summary>
		public class ASTMDriftNoiseTestG1315ASteps
		{
		private TestXmlData data;
        internal ASTMDriftNoiseTestG1315ASteps(TestXmlData data)
        {
			this.data = data;
		}
		}
		#endregion
}
#endregion
}
