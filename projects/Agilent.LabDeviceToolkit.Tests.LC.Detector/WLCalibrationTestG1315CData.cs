using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	public class WLCalibrationTestG1315CData
	{
		private TestXmlData data;
		public WLCalibrationTestG1315CTestValues TestValues;
		public WLCalibrationTestG1315CLimits Limits;
		public WLCalibrationTestG1315CResultValues ResultValues;
		public WLCalibrationTestG1315CSteps Steps;

		#region Constructors
		/// <summary>
		/// The parameter is stored before the nested objects are constructed, and each receives the
		/// same instance. No null check is made; a null argument surfaces as a
		/// NullReferenceException only when a property getter runs.
		/// </summary>
		internal WLCalibrationTestG1315CData(TestXmlData data)
		{
			this.data = data;
			TestValues = new WLCalibrationTestG1315CTestValues(this.data);
			Limits = new WLCalibrationTestG1315CLimits(this.data);
			ResultValues = new WLCalibrationTestG1315CResultValues(this.data);
			Steps = new WLCalibrationTestG1315CSteps(this.data);
		}
		#endregion

		#region TestValue Properties
		public class WLCalibrationTestG1315CTestValues
		{
			private TestXmlData data;
			internal WLCalibrationTestG1315CTestValues(TestXmlData data)
			{
				this.data = data;
			}

			/// <summary>
			/// This reads from the TestValues collection, which is distinct from the Limits and
			/// ResultValues lookups used by the sibling accessors.
			/// </summary>
			public DataTestValue UnattendedFlag
			{
				get 
				{
					return data.TestValues["UnattendedFlag"];
				}
			}

		}
		#endregion

		#region Limit Properties
		public class WLCalibrationTestG1315CLimits
		{
			private TestXmlData data;
			internal WLCalibrationTestG1315CLimits(TestXmlData data)
			{
				this.data = data;
			}

			/// <summary>
			/// The key literals here must match the limit names in the test data exactly. Changing
			/// a property name does not change which entry it returns.
			/// </summary>
			public DataLimit WLCalibrationALimit
			{
				get 
				{
					return data.Limits["WLCalibrationALimit"];
				}
			}

			public DataLimit WLCalibrationBLimit
			{
				get 
				{
					return data.Limits["WLCalibrationBLimit"];
				}
			}

		}
		#endregion

		#region ResultValue Properties
		public class WLCalibrationTestG1315CResultValues
		{
			private TestXmlData data;
			internal WLCalibrationTestG1315CResultValues(TestXmlData data)
			{
				this.data = data;
			}

			/// <summary>
			/// Every getter below repeats the ResultValues indexer call each time it is read, so
			/// callers wanting a stable value across several uses should read it once into a local.
			/// </summary>
			public DataResultValue PrevAbsAlphaDev
			{
				get 
				{
					return data.ResultValues["PrevAbsAlphaDev"];
				}
			}

			public DataResultValue PrevAbsBetaDev
			{
				get 
				{
					return data.ResultValues["PrevAbsBetaDev"];
				}
			}

			public DataResultValue AlphaDev
			{
				get 
				{
					return data.ResultValues["AlphaDev"];
				}
			}

			public DataResultValue BetaDev
			{
				get 
				{
					return data.ResultValues["BetaDev"];
				}
			}

			public DataResultValue AbsAlphaDev
			{
				get 
				{
					return data.ResultValues["AbsAlphaDev"];
				}
			}

			public DataResultValue AbsBetaDev
			{
				get 
				{
					return data.ResultValues["AbsBetaDev"];
				}
			}

			public DataResultValue AlphaLine
			{
				get 
				{
					return data.ResultValues["AlphaLine"];
				}
			}

			public DataResultValue BetaLine
			{
				get 
				{
					return data.ResultValues["BetaLine"];
				}
			}

			public DataResultValue ActVis
			{
				get 
				{
					return data.ResultValues["ActVis"];
				}
			}

			public DataResultValue ActLamp
			{
				get 
				{
					return data.ResultValues["ActLamp"];
				}
			}

			public DataResultValue CellRemovedFlag
			{
				get 
				{
					return data.ResultValues["CellRemovedFlag"];
				}
			}

		}
		#endregion

		#region TestStep Properties
		public class WLCalibrationTestG1315CSteps
		{
			private TestXmlData data;
			internal WLCalibrationTestG1315CSteps(TestXmlData data)
			{
				this.data = data;
			}
		}
		#endregion

	}
}
