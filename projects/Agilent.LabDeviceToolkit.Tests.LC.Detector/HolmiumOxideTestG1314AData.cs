/*
 * Gives named access to the limit, result values and spectrum of a holmium oxide test stored in a
 * TestXmlData object. Limits, ResultValues, Signals and Steps are built in the constructor around
 * one shared TestXmlData reference. Each property resolves its entry by a literal key on every
 * read.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector {
	public class HolmiumOxideTestG1314AData  
	{
		TestXmlData data;

		public HolmiumOxideTestG1314ALimits Limits;
		public HolmiumOxideTestG1314AResultValues ResultValues;
		public HolmiumOxideTestG1314ASignals Signals;
		public HolmiumOxideTestG1314ASteps Steps;
		

		
		internal HolmiumOxideTestG1314AData(TestXmlData data)
		{
			this.data = data;

			Limits = new HolmiumOxideTestG1314ALimits(this.data);
			ResultValues = new HolmiumOxideTestG1314AResultValues(this.data);
			Signals = new HolmiumOxideTestG1314ASignals(this.data);
			Steps = new HolmiumOxideTestG1314ASteps(this.data);
			
		}


		public class HolmiumOxideTestG1314ALimits
		{
			TestXmlData data;

			internal HolmiumOxideTestG1314ALimits(TestXmlData data)
			{
				this.data = data;
			} 

			public DataLimit HolmiumOxideTestLimit 
			{
				get { return data.Limits["HolmiumOxideTestLimit"]; }
			}
		}


		public class HolmiumOxideTestG1314AResultValues
		{
			TestXmlData data;

			internal HolmiumOxideTestG1314AResultValues(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// Three deviation results are kept under numbered keys. Adding a fourth needs a new
			/// getter with the exact stored key.
			/// </summary>
			public DataResultValue HolmiumDev1 
			{
				get { return data.ResultValues["HolmiumDev1"]; }
			}

			public DataResultValue HolmiumDev2 
			{
				get { return data.ResultValues["HolmiumDev2"]; }
			}

			public DataResultValue HolmiumDev3 
			{
				get { return data.ResultValues["HolmiumDev3"]; }
			}

			/// <summary>
			/// The overall result is its own entry and is read separately from the three
			/// deviations. Nothing in this class derives it from them.
			/// </summary>
			public DataResultValue HolmiumTestResult 
			{
				get { return data.ResultValues["HolmiumTestResult"]; }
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


		public class HolmiumOxideTestG1314ASignals
		{
			TestXmlData data;

			internal HolmiumOxideTestG1314ASignals(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// The spectrum is returned as the stored DataSignal entry from the Signals section.
			/// </summary>
			public DataSignal HolmiumTestSpectrum 
			{
				get { return data.Signals["HolmiumTestSpectrum"]; }
			}
		}


		public class HolmiumOxideTestG1314ASteps
		{
			TestXmlData data;

			internal HolmiumOxideTestG1314ASteps(TestXmlData data)
			{
				this.data = data;
			} 
		}

	}
}
