/*
 * Provides typed, read-only access to a quick noise test's XML-backed data in five groups: test
 * values, limits, result values, signals and steps. The internal constructor stores one
 * TestXmlData and gives the same instance to each group, so all of them read from one store. Each
 * property indexes the matching collection with a string equal to its own name on every access and
 * returns the entry found. UV and Vis readings are kept as parallel pairs of keys throughout.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	public class QuickNoiseTestG1315AData
	{
		readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
		
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.QuickNoiseTestG1315AData.QuickNoiseTestG1315ATestValues TestValues;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.QuickNoiseTestG1315AData.QuickNoiseTestG1315ALimits Limits;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.QuickNoiseTestG1315AData.QuickNoiseTestG1315AResultValues ResultValues;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.QuickNoiseTestG1315AData.QuickNoiseTestG1315ASignals Signals;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.QuickNoiseTestG1315AData.QuickNoiseTestG1315ASteps Steps;

		internal QuickNoiseTestG1315AData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
		{
			// Assigned before the groups are created, because each group constructor is passed
			// this.data.
			this.data = data;
			this.TestValues = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.QuickNoiseTestG1315AData.QuickNoiseTestG1315ATestValues(this.data);
			this.Limits = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.QuickNoiseTestG1315AData.QuickNoiseTestG1315ALimits(this.data);
			this.ResultValues = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.QuickNoiseTestG1315AData.QuickNoiseTestG1315AResultValues(this.data);
			this.Signals = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.QuickNoiseTestG1315AData.QuickNoiseTestG1315ASignals(this.data);
			this.Steps = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.QuickNoiseTestG1315AData.QuickNoiseTestG1315ASteps(this.data);
		}
		
		/// <summary>
		/// Holds a single test value, UnattendedFlag, read from data.TestValues. The G4212A
		/// intensity class reads a value under the same key from its own store.
		/// </summary>
		public class QuickNoiseTestG1315ATestValues
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal QuickNoiseTestG1315ATestValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			public Agilent.LabDeviceToolkit.LC.Data.DataTestValue UnattendedFlag { get { return this.data.TestValues["UnattendedFlag"]; } }
			
		}
		
		/// <summary>
		/// NoiseTestLimit and LampOnTimeLimit are separate entries in data.Limits. Nothing in this
		/// class applies them to the results.
		/// </summary>
		public class QuickNoiseTestG1315ALimits
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal QuickNoiseTestG1315ALimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit NoiseTestLimit { get { return this.data.Limits["NoiseTestLimit"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit LampOnTimeLimit { get { return this.data.Limits["LampOnTimeLimit"]; } }
			
		}
		
		/// <summary>
		/// Lamp time results come in UV and Vis pairs: total time, maximum total time and on time.
		/// These are followed by one noise value per channel and a cell flag.
		/// </summary>
		public class QuickNoiseTestG1315AResultValues
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal QuickNoiseTestG1315AResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue UVLampTotalTime { get { return this.data.ResultValues["UVLampTotalTime"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue MaxUVLampTotalTime { get { return this.data.ResultValues["MaxUVLampTotalTime"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue VisLampTotalTime { get { return this.data.ResultValues["VisLampTotalTime"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue MaxVisLampTotalTime { get { return this.data.ResultValues["MaxVisLampTotalTime"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue UVLampOnTime { get { return this.data.ResultValues["UVLampOnTime"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue VisLampOnTime { get { return this.data.ResultValues["VisLampOnTime"]; } }
			
			/// <summary>
			/// The noise result keys are the signal keys below with a _Noise suffix added. The
			/// pairing is by name only; no value is computed from a signal here.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NoiseTest_UV_Signal_Noise { get { return this.data.ResultValues["NoiseTest_UV_Signal_Noise"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue NoiseTest_Vis_Signal_Noise { get { return this.data.ResultValues["NoiseTest_Vis_Signal_Noise"]; } }
			
			/// <summary>
			/// CellRemovedFlag is read from ResultValues, while UnattendedFlag comes from
			/// TestValues, so the two flags live in different collections of the store.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellRemovedFlag { get { return this.data.ResultValues["CellRemovedFlag"]; } }
			
		}
		
		public class QuickNoiseTestG1315ASignals
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal QuickNoiseTestG1315ASignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			/// <summary>
			/// The UV and Vis signals are separate entries in data.Signals, fetched under these
			/// exact keys on each read.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal NoiseTest_UV_Signal { get { return this.data.Signals["NoiseTest_UV_Signal"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal NoiseTest_Vis_Signal { get { return this.data.Signals["NoiseTest_Vis_Signal"]; } }
			
		}
		
		/// <summary>
		/// Holds the shared store but defines no properties.
		/// </summary>
		public class QuickNoiseTestG1315ASteps
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal QuickNoiseTestG1315ASteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
		}
		
	}
	
}
