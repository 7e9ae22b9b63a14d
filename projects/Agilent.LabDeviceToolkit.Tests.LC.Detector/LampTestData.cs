/*
 * Exposes a lamp test's XML-backed signals in two ways: a flat group with five signals, and a
 * nested group that splits four of them into heater and lamp subgroups. The internal constructor
 * hands one TestXmlData to every group, and the nested group passes that same reference on to its
 * two subgroups. Every property looks up data.Signals by a key equal to its name on each read.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	public class LampTestData
	{
		readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
		
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTestData.LampTestSignalCollections SignalCollections;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTestData.LampTestSignals Signals;
		public Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTestData.LampTestSteps Steps;

		internal LampTestData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
		{
			// Must come before the group constructors, which all receive this.data.
			this.data = data;
			this.SignalCollections = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTestData.LampTestSignalCollections(this.data);
			this.Signals = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTestData.LampTestSignals(this.data);
			this.Steps = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTestData.LampTestSteps(this.data);
		}
		
		/// <summary>
		/// Defines no signals of its own. It only builds the Heater and Lamp subgroups and passes
		/// them the store it was given.
		/// </summary>
		public class LampTestSignalCollections
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			public Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTestData.LampTestSignalCollections.LampTestHeaterSignals Heater;
			public Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTestData.LampTestSignalCollections.LampTestLampSignals Lamp;

		internal LampTestSignalCollections(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				// Assigned before the two subgroup constructors, which receive this.data; in the
				// reverse order they would hold null.
				this.data = data;
			this.Heater = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTestData.LampTestSignalCollections.LampTestHeaterSignals(this.data);
			this.Lamp = new global::Agilent.LabDeviceToolkit.Tests.LC.Detector.LampTestData.LampTestSignalCollections.LampTestLampSignals(this.data);
			}
			
			public class LampTestHeaterSignals
			{
				readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
				
				internal LampTestHeaterSignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
				{
					this.data = data;
				}
				
				/// <summary>
				/// Uses the same key as LampTestSignals.HeaterVoltage, so both routes return the
				/// HeaterVoltage entry of the shared store.
				/// </summary>
				public Agilent.LabDeviceToolkit.LC.Data.DataSignal HeaterVoltage { get { return this.data.Signals["HeaterVoltage"]; } }
				
				public Agilent.LabDeviceToolkit.LC.Data.DataSignal HeaterCurrent { get { return this.data.Signals["HeaterCurrent"]; } }
				
			}
			
			public class LampTestLampSignals
			{
				readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
				
				internal LampTestLampSignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
				{
					this.data = data;
				}
				
				/// <summary>
				/// The anode keys are likewise shared with the flat group, so either route reads
				/// the same entries.
				/// </summary>
				public Agilent.LabDeviceToolkit.LC.Data.DataSignal AnodeVoltage { get { return this.data.Signals["AnodeVoltage"]; } }
				
				public Agilent.LabDeviceToolkit.LC.Data.DataSignal AnodeCurrent { get { return this.data.Signals["AnodeCurrent"]; } }
				
			}
			
		}
		
		public class LampTestSignals
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal LampTestSignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal HeaterVoltage { get { return this.data.Signals["HeaterVoltage"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal HeaterCurrent { get { return this.data.Signals["HeaterCurrent"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal AnodeVoltage { get { return this.data.Signals["AnodeVoltage"]; } }
			
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal AnodeCurrent { get { return this.data.Signals["AnodeCurrent"]; } }
			
			/// <summary>
			/// ActualAnodeVoltage exists only in the flat group; the nested Lamp subgroup has no
			/// property for it.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal ActualAnodeVoltage { get { return this.data.Signals["ActualAnodeVoltage"]; } }
			
		}
		
		/// <summary>
		/// Carries the shared store but exposes no properties.
		/// </summary>
		public class LampTestSteps
		{
			readonly Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;
			
			internal LampTestSteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
			{
				this.data = data;
			}
			
		}
		
	}
	
}
