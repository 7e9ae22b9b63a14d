/*
 * Shows the shape shared by the per-test data classes: a wrapper over one TestXmlData object, with
 * a nested class for each section it reads (test values, limits, result values, signals and
 * steps). The constructor passes the same TestXmlData to every section. Each property fetches its
 * entry by a literal key on every read. Adding an entry means adding one getter whose key matches
 * the stored name.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector {
	public class ExampleTestData  
	{
		TestXmlData data;

		public ExampleTestTestValues TestValues;
		public ExampleTestLimits Limits;
		public ExampleTestResultValues ResultValues;
		public ExampleTestSignals Signals;
		public ExampleTestSteps Steps;
		

		
		/// <summary>
		/// The sections are created in a fixed order, but none depends on another, so the order has
		/// no effect on any lookup.
		/// </summary>
		internal ExampleTestData(TestXmlData data)
		{
			this.data = data;

			TestValues = new ExampleTestTestValues(this.data);
			Limits = new ExampleTestLimits(this.data);
			ResultValues = new ExampleTestResultValues(this.data);
			Signals = new ExampleTestSignals(this.data);
			Steps = new ExampleTestSteps(this.data);
			
		}


		public class ExampleTestTestValues
		{
			TestXmlData data;

			internal ExampleTestTestValues(TestXmlData data)
			{
				this.data = data;
			} 

			public DataTestValue TestValue1 
			{
				get { return data.TestValues["TestValue1"]; }
			}
		}


		public class ExampleTestLimits
		{
			TestXmlData data;

			internal ExampleTestLimits(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// Several limits sit side by side. Each getter is independent of the others, and only
			/// its key differs.
			/// </summary>
			public DataLimit Limit1 
			{
				get { return data.Limits["Limit1"]; }
			}

			public DataLimit Limit2 
			{
				get { return data.Limits["Limit2"]; }
			}

			public DataLimit Limit3 
			{
				get { return data.Limits["Limit3"]; }
			}

			public DataLimit TestLimit 
			{
				get { return data.Limits["TestLimit"]; }
			}
		}


		public class ExampleTestResultValues
		{
			TestXmlData data;

			internal ExampleTestResultValues(TestXmlData data)
			{
				this.data = data;
			} 

			public DataResultValue TestNamedValue1 
			{
				get { return data.ResultValues["TestNamedValue1"]; }
			}

			public DataResultValue TestNamedValue2 
			{
				get { return data.ResultValues["TestNamedValue2"]; }
			}

			public DataResultValue TestNamedValue3 
			{
				get { return data.ResultValues["TestNamedValue3"]; }
			}

			public DataResultValue LampBurnTime 
			{
				get { return data.ResultValues["LampBurnTime"]; }
			}

			/// <summary>
			/// Although its name speaks of a limit, this entry lives in ResultValues and is
			/// returned as a DataResultValue, not as a DataLimit.
			/// </summary>
			public DataResultValue TestNamedTimeLimit 
			{
				get { return data.ResultValues["TestNamedTimeLimit"]; }
			}

			public DataResultValue ActVis 
			{
				get { return data.ResultValues["ActVis"]; }
			}

			public DataResultValue ActLamp 
			{
				get { return data.ResultValues["ActLamp"]; }
			}

			public DataResultValue Reply 
			{
				get { return data.ResultValues["Reply"]; }
			}
		}


		public class ExampleTestSignals
		{
			TestXmlData data;

			internal ExampleTestSignals(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// The single signal is returned as the stored DataSignal entry from the Signals
			/// section.
			/// </summary>
			public DataSignal Spectrum 
			{
				get { return data.Signals["Spectrum"]; }
			}
		}


		public class ExampleTestSteps
		{
			TestXmlData data;

			internal ExampleTestSteps(TestXmlData data)
			{
				this.data = data;
			} 
		}

	}
}
