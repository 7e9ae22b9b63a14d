/*
 * Gives typed, named access to the limit, result values and spectrum of one dark current test run
 * held in a TestXmlData object. The constructor passes the same TestXmlData reference to each
 * nested section wrapper, so all of them read from one shared store. Each property looks up its
 * entry by a fixed string key at the moment it is read, so it returns whatever the store holds at
 * that time.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector {
	public class DarkCurrentTestG1315AData  
	{
		TestXmlData data;

		public DarkCurrentTestG1315ALimits Limits;
		public DarkCurrentTestG1315AResultValues ResultValues;
		public DarkCurrentTestG1315ASignals Signals;
		public DarkCurrentTestG1315ASteps Steps;
		

		
		/// <summary>
		/// The constructor is internal, so only code in this assembly can build the wrapper. The
		/// sections are created here once, and this class never reassigns them.
		/// </summary>
		internal DarkCurrentTestG1315AData(TestXmlData data)
		{
			this.data = data;

			Limits = new DarkCurrentTestG1315ALimits(this.data);
			ResultValues = new DarkCurrentTestG1315AResultValues(this.data);
			Signals = new DarkCurrentTestG1315ASignals(this.data);
			Steps = new DarkCurrentTestG1315ASteps(this.data);
			
		}


		public class DarkCurrentTestG1315ALimits
		{
			TestXmlData data;

			internal DarkCurrentTestG1315ALimits(TestXmlData data)
			{
				this.data = data;
			} 

			public DataLimit DarkCurrentTestLimit 
			{
				// The key string decides which entry is returned, not the property name. Renaming
				// the property leaves the lookup unchanged.
				get { return data.Limits["DarkCurrentTestLimit"]; }
			}
		}


		public class DarkCurrentTestG1315AResultValues
		{
			TestXmlData data;

			internal DarkCurrentTestG1315AResultValues(TestXmlData data)
			{
				this.data = data;
			} 

			/// <summary>
			/// Every getter below indexes data.ResultValues with its own literal key on each read,
			/// and nothing is cached between reads.
			/// </summary>
			public DataResultValue DarkCurrentAvg 
			{
				get { return data.ResultValues["DarkCurrentAvg"]; }
			}

			public DataResultValue DarkCurrentMin 
			{
				get { return data.ResultValues["DarkCurrentMin"]; }
			}

			public DataResultValue DarkCurrentMax 
			{
				get { return data.ResultValues["DarkCurrentMax"]; }
			}

			public DataResultValue DarkCurrentSlope 
			{
				get { return data.ResultValues["DarkCurrentSlope"]; }
			}

			public DataResultValue DarkCurrentIntercept 
			{
				get { return data.ResultValues["DarkCurrentIntercept"]; }
			}

			public DataResultValue DarkCurrentMSE 
			{
				get { return data.ResultValues["DarkCurrentMSE"]; }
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


		public class DarkCurrentTestG1315ASignals
		{
			TestXmlData data;

			internal DarkCurrentTestG1315ASignals(TestXmlData data)
			{
				this.data = data;
			} 

			public DataSignal DarkCurrentSpectrum 
			{
				get { return data.Signals["DarkCurrentSpectrum"]; }
			}
		}


		public class DarkCurrentTestG1315ASteps
		{
			TestXmlData data;

			internal DarkCurrentTestG1315ASteps(TestXmlData data)
			{
				this.data = data;
			} 
		}

	}
}
