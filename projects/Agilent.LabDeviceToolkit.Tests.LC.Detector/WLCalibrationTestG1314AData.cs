/*
 * Gives named, typed access to the limits and result values of one WLCalibrationTestG1314A record
 * held in a TestXmlData instance. The internal constructor takes that instance and passes the same
 * reference to three nested accessor objects, so they all read from one shared store. Each
 * property does a keyed lookup in the matching collection every time it is read and caches
 * nothing. The string literal in the getter, not the property name, decides which entry is
 * returned.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	public class WLCalibrationTestG1314AData
	{
		private TestXmlData data;
		public WLCalibrationTestG1314ALimits Limits;
		public WLCalibrationTestG1314AResultValues ResultValues;
		public WLCalibrationTestG1314ASteps Steps;

		#region Constructors
		/// <summary>
		/// The field is set before the nested objects are built, and each of them keeps the same
		/// reference. There is no null check, so a null argument only shows up as a
		/// NullReferenceException when a property is first read.
		/// </summary>
		internal WLCalibrationTestG1314AData(TestXmlData data)
		{
			this.data = data;
			Limits = new WLCalibrationTestG1314ALimits(this.data);
			ResultValues = new WLCalibrationTestG1314AResultValues(this.data);
			Steps = new WLCalibrationTestG1314ASteps(this.data);
		}
		#endregion

		#region Limit Properties
		public class WLCalibrationTestG1314ALimits
		{
			private TestXmlData data;
			internal WLCalibrationTestG1314ALimits(TestXmlData data)
			{
				this.data = data;
			}

			/// <summary>
			/// Each limit key must match the entry name in the test data exactly. Renaming a
			/// property leaves its key literal unchanged, and the compiler cannot catch a
			/// mismatched key.
			/// </summary>
			public DataLimit CALR
			{
				get 
				{
					return data.Limits["CALR"];
				}
			}

			public DataLimit WLGap0Limit
			{
				get 
				{
					return data.Limits["WLGap0Limit"];
				}
			}

			public DataLimit WLGap6Limit
			{
				get 
				{
					return data.Limits["WLGap6Limit"];
				}
			}

		}
		#endregion

		#region ResultValue Properties
		public class WLCalibrationTestG1314AResultValues
		{
			private TestXmlData data;
			internal WLCalibrationTestG1314AResultValues(TestXmlData data)
			{
				this.data = data;
			}

			/// <summary>
			/// Every result getter calls the ResultValues indexer again on each read, so repeated
			/// reads give whatever the store holds at that moment.
			/// </summary>
			public DataResultValue TimeToWaitBeforeCalibration
			{
				get 
				{
					return data.ResultValues["TimeToWaitBeforeCalibration"];
				}
			}

			public DataResultValue PrevWLGap0
			{
				get 
				{
					return data.ResultValues["PrevWLGap0"];
				}
			}

			public DataResultValue PrevWLGap6
			{
				get 
				{
					return data.ResultValues["PrevWLGap6"];
				}
			}

			public DataResultValue PrevWLGapMax
			{
				get 
				{
					return data.ResultValues["PrevWLGapMax"];
				}
			}

			public DataResultValue WLGap0
			{
				get 
				{
					return data.ResultValues["WLGap0"];
				}
			}

			public DataResultValue WLGap6
			{
				get 
				{
					return data.ResultValues["WLGap6"];
				}
			}

			public DataResultValue WLGapMax
			{
				get 
				{
					return data.ResultValues["WLGapMax"];
				}
			}

			public DataResultValue ActLamp
			{
				get 
				{
					return data.ResultValues["ActLamp"];
				}
			}

		}
		#endregion

		#region TestStep Properties
		public class WLCalibrationTestG1314ASteps
		{
			private TestXmlData data;
			internal WLCalibrationTestG1314ASteps(TestXmlData data)
			{
				this.data = data;
			}
		}
		#endregion

	}
}
