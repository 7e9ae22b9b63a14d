using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	public class WLCalibrationTestG1315AData
	{
		private TestXmlData data;
		public WLCalibrationTestG1315ATestValues TestValues;
		public WLCalibrationTestG1315ALimits Limits;
		public WLCalibrationTestG1315AResultValues ResultValues;
		public WLCalibrationTestG1315ASteps Steps;

		#region Constructors
		/// <summary>
		/// The field is assigned first, then passed to each nested constructor, so all four
		/// accessors share the one reference. A null argument is accepted here and only fails, with
		/// a NullReferenceException, on the first property read.
		/// </summary>
		internal WLCalibrationTestG1315AData(TestXmlData data)
		{
			this.data = data;
			TestValues = new WLCalibrationTestG1315ATestValues(this.data);
			Limits = new WLCalibrationTestG1315ALimits(this.data);
			ResultValues = new WLCalibrationTestG1315AResultValues(this.data);
			Steps = new WLCalibrationTestG1315ASteps(this.data);
		}
		#endregion

		#region TestValue Properties
		public class WLCalibrationTestG1315ATestValues
		{
			private TestXmlData data;
			internal WLCalibrationTestG1315ATestValues(TestXmlData data)
			{
				this.data = data;
			}

			/// <summary>
			/// This lookup goes to the TestValues indexer, not to ResultValues or Limits, so the
			/// same key string used in another collection would address a different entry.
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
		public class WLCalibrationTestG1315ALimits
		{
			private TestXmlData data;
			internal WLCalibrationTestG1315ALimits(TestXmlData data)
			{
				this.data = data;
			}

			/// <summary>
			/// Both limit getters query Limits with literal keys equal to their property names. If
			/// a property is renamed, the literal has to be kept in step with the data by hand.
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
		public class WLCalibrationTestG1315AResultValues
		{
			private TestXmlData data;
			internal WLCalibrationTestG1315AResultValues(TestXmlData data)
			{
				this.data = data;
			}

			/// <summary>
			/// Each result property performs a fresh ResultValues lookup by its literal key, and
			/// nothing is cached in this class. Two reads of the same property can therefore differ
			/// if the underlying store changes in between.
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
		public class WLCalibrationTestG1315ASteps
		{
			private TestXmlData data;
			internal WLCalibrationTestG1315ASteps(TestXmlData data)
			{
				this.data = data;
			}
		}
		#endregion

	}
}
