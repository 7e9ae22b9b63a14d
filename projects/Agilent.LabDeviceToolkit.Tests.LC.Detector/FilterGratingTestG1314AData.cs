/*
 * Gives property access to the limit and to the motor result and reply values of a filter and
 * grating test stored in a TestXmlData object. The constructor builds Limits, ResultValues and
 * Steps around one shared TestXmlData reference. This class has no TestValues or Signals section.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector {
	public class FilterGratingTestG1314AData  
	{
		TestXmlData data;

		public FilterGratingTestG1314ALimits Limits;
		public FilterGratingTestG1314AResultValues ResultValues;
		public FilterGratingTestG1314ASteps Steps;
		

		
		internal FilterGratingTestG1314AData(TestXmlData data)
		{
			this.data = data;

			Limits = new FilterGratingTestG1314ALimits(this.data);
			ResultValues = new FilterGratingTestG1314AResultValues(this.data);
			Steps = new FilterGratingTestG1314ASteps(this.data);
			
		}


		public class FilterGratingTestG1314ALimits
		{
			TestXmlData data;

			internal FilterGratingTestG1314ALimits(TestXmlData data)
			{
				this.data = data;
			} 

			public DataLimit FilterGratingTestLimit 
			{
				get { return data.Limits["FilterGratingTestLimit"]; }
			}
		}


		public class FilterGratingTestG1314AResultValues
		{
			TestXmlData data;

			internal FilterGratingTestG1314AResultValues(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// The filter and grating motors each have a result entry here and a reply entry
			/// further down, which makes four distinct keys in all.
			/// </summary>
			public DataResultValue FilterMotorTestResult 
			{
				get { return data.ResultValues["FilterMotorTestResult"]; }
			}

			public DataResultValue GratingMotorTestResult 
			{
				get { return data.ResultValues["GratingMotorTestResult"]; }
			}

			/// <summary>
			/// ActLamp uses the same key as in the other test wrappers, but it is read from this
			/// test's own TestXmlData.
			/// </summary>
			public DataResultValue ActLamp 
			{
				get { return data.ResultValues["ActLamp"]; }
			}

			public DataResultValue FilterMotorTestReply 
			{
				get { return data.ResultValues["FilterMotorTestReply"]; }
			}

			public DataResultValue GratingMotorTestReply 
			{
				get { return data.ResultValues["GratingMotorTestReply"]; }
			}
		}


		public class FilterGratingTestG1314ASteps
		{
			TestXmlData data;

			internal FilterGratingTestG1314ASteps(TestXmlData data)
			{
				this.data = data;
			} 
		}

	}
}
