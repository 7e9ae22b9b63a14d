/*
 * Gives typed, read-only access to another intensity test's XML-backed data, split into limits,
 * result values, signals and steps. The internal constructor receives one TestXmlData and shares
 * it with every group. Each property looks up its entry by a key equal to its own name, on every
 * read. Unlike the G4212A class, there is no test-value group.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	public class IntensityTestG4284AData
	{
		readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
		
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4284AData.IntensityTestG4284ALimits Limits;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4284AData.IntensityTestG4284AResultValues ResultValues;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4284AData.IntensityTestG4284ASignals Signals;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4284AData.IntensityTestG4284ASteps Steps;

		internal IntensityTestG4284AData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
		{
			// Assigned first because the four group constructors below receive this.data. With the
			// order reversed, each group would capture null.
			this.data = data;
			this.Limits = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4284AData.IntensityTestG4284ALimits(this.data);
			this.ResultValues = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4284AData.IntensityTestG4284AResultValues(this.data);
			this.Signals = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4284AData.IntensityTestG4284ASignals(this.data);
			this.Steps = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.IntensityTestG4284AData.IntensityTestG4284ASteps(this.data);
		}
		
		/// <summary>
		/// The limit keys form a Min, Avg and Max triple that matches the IntensityMin,
		/// IntensityAvg and IntensityMax result keys by suffix only. No code here compares a result
		/// with its limit.
		/// </summary>
		public class IntensityTestG4284ALimits
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal IntensityTestG4284ALimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit IntensityTestMinLimit { get { return this.data.Limits["IntensityTestMinLimit"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit IntensityTestAvgLimit { get { return this.data.Limits["IntensityTestAvgLimit"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataLimit IntensityTestMaxLimit { get { return this.data.Limits["IntensityTestMaxLimit"]; } }
			
		}
		
		public class IntensityTestG4284AResultValues
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal IntensityTestG4284AResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			/// <summary>
			/// Each getter indexes data.ResultValues afresh. Whether a missing key throws or
			/// returns something is up to that collection's indexer.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IntensityMin { get { return this.data.ResultValues["IntensityMin"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IntensityAvg { get { return this.data.ResultValues["IntensityAvg"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue IntensityMax { get { return this.data.ResultValues["IntensityMax"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActLamp { get { return this.data.ResultValues["ActLamp"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Reply { get { return this.data.ResultValues["Reply"]; } }
			
		}
		
		public class IntensityTestG4284ASignals
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal IntensityTestG4284ASignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			/// <summary>
			/// The only signal in this class, read from data.Signals under this exact key.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal IntensityTestSpectrum { get { return this.data.Signals["IntensityTestSpectrum"]; } }
			
		}
		
		/// <summary>
		/// Carries the shared store but defines no properties.
		/// </summary>
		public class IntensityTestG4284ASteps
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal IntensityTestG4284ASteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
		}
		
	}
	
}
