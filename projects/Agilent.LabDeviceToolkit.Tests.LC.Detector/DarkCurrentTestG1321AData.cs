/*
 * Wraps a TestXmlData object for a dark current test that has two limits and several result
 * values, and exposes each entry as a property keyed by a fixed string. Limits, ResultValues and
 * Steps are built in the constructor around one shared TestXmlData reference. Lookups happen only
 * when a property is read.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector {
	public class DarkCurrentTestG1321AData  
	{
		TestXmlData data;

		public DarkCurrentTestG1321ALimits Limits;
		public DarkCurrentTestG1321AResultValues ResultValues;
		public DarkCurrentTestG1321ASteps Steps;
		

		
		internal DarkCurrentTestG1321AData(TestXmlData data)
		{
			this.data = data;

			Limits = new DarkCurrentTestG1321ALimits(this.data);
			ResultValues = new DarkCurrentTestG1321AResultValues(this.data);
			Steps = new DarkCurrentTestG1321ASteps(this.data);
			
		}


		public class DarkCurrentTestG1321ALimits
		{
			TestXmlData data;

			internal DarkCurrentTestG1321ALimits(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// Two separate limits are kept, one keyed for PMT and one for RefDiode, each under its
			/// own entry in the Limits section.
			/// </summary>
			public DataLimit DarkCurrentPMTLimit 
			{
				get { return data.Limits["DarkCurrentPMTLimit"]; }
			}

			public DataLimit DarkCurrentRefDiodeLimit 
			{
				get { return data.Limits["DarkCurrentRefDiodeLimit"]; }
			}
		}


		public class DarkCurrentTestG1321AResultValues
		{
			TestXmlData data;

			internal DarkCurrentTestG1321AResultValues(TestXmlData data)
			{
				this.data = data;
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
			/// These two results match the two limits above by name only. No code in this class
			/// compares a result with its limit.
			/// </summary>
			public DataResultValue DarkCurrentPMT 
			{
				get { return data.ResultValues["DarkCurrentPMT"]; }
			}

			public DataResultValue DarkCurrentRefDiode 
			{
				get { return data.ResultValues["DarkCurrentRefDiode"]; }
			}

			public DataResultValue Reply 
			{
				get { return data.ResultValues["Reply"]; }
			}
		}


		public class DarkCurrentTestG1321ASteps
		{
			TestXmlData data;

			internal DarkCurrentTestG1321ASteps(TestXmlData data)
			{
				this.data = data;
			} 
		}

	}
}
