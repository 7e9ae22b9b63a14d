/*
 * Wraps the stored data of a filter and grating test with the same sections and keys as
 * FilterGratingTestG1314AData: one limit and five result values. Each nested section holds the
 * TestXmlData passed to the constructor. Each property looks up its entry by key when it is read.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector {
	public class FilterGratingTestG4284AData  
	{
		TestXmlData data;

		public FilterGratingTestG4284ALimits Limits;
		public FilterGratingTestG4284AResultValues ResultValues;
		public FilterGratingTestG4284ASteps Steps;
		

		
		internal FilterGratingTestG4284AData(TestXmlData data)
		{
			this.data = data;

			Limits = new FilterGratingTestG4284ALimits(this.data);
			ResultValues = new FilterGratingTestG4284AResultValues(this.data);
			Steps = new FilterGratingTestG4284ASteps(this.data);
			
		}


		public class FilterGratingTestG4284ALimits
		{
			TestXmlData data;

			internal FilterGratingTestG4284ALimits(TestXmlData data)
			{
				this.data = data;
			} 

			public DataLimit FilterGratingTestLimit 
			{
				get { return data.Limits["FilterGratingTestLimit"]; }
			}
		}


		public class FilterGratingTestG4284AResultValues
		{
			TestXmlData data;

			internal FilterGratingTestG4284AResultValues(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// The keys match those of FilterGratingTestG1314AData, but the two classes share no
			/// code. A key change made in one does not carry over to the other, so both must be
			/// edited.
			/// </summary>
			public DataResultValue FilterMotorTestResult 
			{
				get { return data.ResultValues["FilterMotorTestResult"]; }
			}

			public DataResultValue GratingMotorTestResult 
			{
				get { return data.ResultValues["GratingMotorTestResult"]; }
			}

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


		public class FilterGratingTestG4284ASteps
		{
			TestXmlData data;

			internal FilterGratingTestG4284ASteps(TestXmlData data)
			{
				this.data = data;
			} 
		}

	}
}
