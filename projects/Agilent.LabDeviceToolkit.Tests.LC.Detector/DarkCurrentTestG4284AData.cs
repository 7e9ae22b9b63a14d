/*
 * Exposes the test value, limits, result values and signals of a dark current test run stored in a
 * TestXmlData object. The constructor creates one wrapper per section in declaration order. Each
 * wrapper holds the same TestXmlData reference, so the outer object adds no data of its own. Every
 * property reads its entry by a literal key when it is accessed.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector {
	public class DarkCurrentTestG4284AData  
	{
		TestXmlData data;

		public DarkCurrentTestG4284ATestValues TestValues;
		public DarkCurrentTestG4284ALimits Limits;
		public DarkCurrentTestG4284AResultValues ResultValues;
		public DarkCurrentTestG4284ASignals Signals;
		public DarkCurrentTestG4284ASteps Steps;
		

		
		internal DarkCurrentTestG4284AData(TestXmlData data)
		{
			this.data = data;

			TestValues = new DarkCurrentTestG4284ATestValues(this.data);
			Limits = new DarkCurrentTestG4284ALimits(this.data);
			ResultValues = new DarkCurrentTestG4284AResultValues(this.data);
			Signals = new DarkCurrentTestG4284ASignals(this.data);
			Steps = new DarkCurrentTestG4284ASteps(this.data);
			
		}


		public class DarkCurrentTestG4284ATestValues
		{
			TestXmlData data;

			internal DarkCurrentTestG4284ATestValues(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// This entry comes from the TestValues section, not from Limits or ResultValues, so it
			/// is returned as a DataTestValue.
			/// </summary>
			public DataTestValue UnattendedFlag 
			{
				get { return data.TestValues["UnattendedFlag"]; }
			}
		}


		public class DarkCurrentTestG4284ALimits
		{
			TestXmlData data;

			internal DarkCurrentTestG4284ALimits(TestXmlData data)
			{
				this.data = data;
			} 

			public DataLimit SampleMaxLimit 
			{
				get { return data.Limits["SampleMaxLimit"]; }
			}

			public DataLimit ReferenceMaxLimit 
			{
				get { return data.Limits["ReferenceMaxLimit"]; }
			}
		}


		public class DarkCurrentTestG4284AResultValues
		{
			TestXmlData data;

			internal DarkCurrentTestG4284AResultValues(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// Result keys here carry a _ResultValue suffix, while the matching limit keys use a
			/// Limit suffix. Each getter must use the key exactly as it is stored.
			/// </summary>
			public DataResultValue SampleMax_ResultValue 
			{
				get { return data.ResultValues["SampleMax_ResultValue"]; }
			}

			public DataResultValue ReferenceMax_ResultValue 
			{
				get { return data.ResultValues["ReferenceMax_ResultValue"]; }
			}

			public DataResultValue ActLamp 
			{
				get { return data.ResultValues["ActLamp"]; }
			}

			public DataResultValue SwitchLampOnFlag 
			{
				get { return data.ResultValues["SwitchLampOnFlag"]; }
			}
		}


		public class DarkCurrentTestG4284ASignals
		{
			TestXmlData data;

			internal DarkCurrentTestG4284ASignals(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// The sample and reference channels are stored as separate signals, each under its own
			/// key.
			/// </summary>
			public DataSignal Sample_Signal 
			{
				get { return data.Signals["Sample_Signal"]; }
			}

			public DataSignal Reference_Signal 
			{
				get { return data.Signals["Reference_Signal"]; }
			}
		}


		public class DarkCurrentTestG4284ASteps
		{
			TestXmlData data;

			internal DarkCurrentTestG4284ASteps(TestXmlData data)
			{
				this.data = data;
			} 
		}

	}
}
