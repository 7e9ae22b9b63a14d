/*
 * Exposes the test value, limit, result values and two signals of a filter test run kept in a
 * TestXmlData object. The constructor creates five section wrappers that all hold the same
 * TestXmlData reference. Each property reads its entry by a literal key every time it is accessed,
 * so the values reflect the store at the moment of the read.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector {
	public class FilterTestG1315AData  
	{
		TestXmlData data;

		public FilterTestG1315ATestValues TestValues;
		public FilterTestG1315ALimits Limits;
		public FilterTestG1315AResultValues ResultValues;
		public FilterTestG1315ASignals Signals;
		public FilterTestG1315ASteps Steps;
		

		
		internal FilterTestG1315AData(TestXmlData data)
		{
			this.data = data;

			TestValues = new FilterTestG1315ATestValues(this.data);
			Limits = new FilterTestG1315ALimits(this.data);
			ResultValues = new FilterTestG1315AResultValues(this.data);
			Signals = new FilterTestG1315ASignals(this.data);
			Steps = new FilterTestG1315ASteps(this.data);
			
		}


		public class FilterTestG1315ATestValues
		{
			TestXmlData data;

			internal FilterTestG1315ATestValues(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// This entry comes from the TestValues section and is typed DataTestValue, unlike the
			/// entries in ResultValues.
			/// </summary>
			public DataTestValue UnattendedFlag 
			{
				get { return data.TestValues["UnattendedFlag"]; }
			}
		}


		public class FilterTestG1315ALimits
		{
			TestXmlData data;

			internal FilterTestG1315ALimits(TestXmlData data)
			{
				this.data = data;
			} 

			public DataLimit FilterTestLimit 
			{
				get { return data.Limits["FilterTestLimit"]; }
			}
		}


		public class FilterTestG1315AResultValues
		{
			TestXmlData data;

			internal FilterTestG1315AResultValues(TestXmlData data)
			{
				this.data = data;
			} 

			public DataResultValue FilterTestResult 
			{
				get { return data.ResultValues["FilterTestResult"]; }
			}

			public DataResultValue ActVis 
			{
				get { return data.ResultValues["ActVis"]; }
			}

			public DataResultValue ActLamp 
			{
				get { return data.ResultValues["ActLamp"]; }
			}

			/// <summary>
			/// This flag is stored as a result value, so it is typed DataResultValue like the other
			/// results.
			/// </summary>
			public DataResultValue CellRemovedFlag 
			{
				get { return data.ResultValues["CellRemovedFlag"]; }
			}

			public DataResultValue Reply 
			{
				get { return data.ResultValues["Reply"]; }
			}
		}


		public class FilterTestG1315ASignals
		{
			TestXmlData data;

			internal FilterTestG1315ASignals(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// The spectrum and the signal are separate Signals entries. A caller that needs both
			/// reads two properties, and each one does its own lookup.
			/// </summary>
			public DataSignal FilterTestSpectrum 
			{
				get { return data.Signals["FilterTestSpectrum"]; }
			}

			public DataSignal FilterTestSignal 
			{
				get { return data.Signals["FilterTestSignal"]; }
			}
		}


		public class FilterTestG1315ASteps
		{
			TestXmlData data;

			internal FilterTestG1315ASteps(TestXmlData data)
			{
				this.data = data;
			} 
		}

	}
}
