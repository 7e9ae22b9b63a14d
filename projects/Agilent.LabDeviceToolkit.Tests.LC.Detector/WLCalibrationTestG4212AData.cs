using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	public class WLCalibrationTestG4212AData
	{
		private TestXmlData data;
		public WLCalibrationTestG4212ATestValues TestValues;
		public WLCalibrationTestG4212ALimits Limits;
		public WLCalibrationTestG4212AResultValues ResultValues;
		public WLCalibrationTestG4212ASteps Steps;

		#region Constructors
		/// <summary>
		/// The field is set before any nested object is created, so all four receive the same
		/// reference. The argument is not checked; a null only fails, with a
		/// NullReferenceException, on the first property read.
		/// </summary>
		internal WLCalibrationTestG4212AData(TestXmlData data)
		{
			this.data = data;
			TestValues = new WLCalibrationTestG4212ATestValues(this.data);
			Limits = new WLCalibrationTestG4212ALimits(this.data);
			ResultValues = new WLCalibrationTestG4212AResultValues(this.data);
			Steps = new WLCalibrationTestG4212ASteps(this.data);
		}
		#endregion

		#region TestValue Properties
		public class WLCalibrationTestG4212ATestValues
		{
			private TestXmlData data;
			internal WLCalibrationTestG4212ATestValues(TestXmlData data)
			{
				this.data = data;
			}

			/// <summary>
			/// Both test-value getters query the TestValues indexer, a different collection from
			/// the Limits and ResultValues lookups used by the sibling accessors.
			/// </summary>
			public DataTestValue UnattendedFlag
			{
				get 
				{
					return data.TestValues["UnattendedFlag"];
				}
			}

			public DataTestValue DummyCellProductNo
			{
				get 
				{
					return data.TestValues["DummyCellProductNo"];
				}
			}

		}
		#endregion

		#region Limit Properties
		public class WLCalibrationTestG4212ALimits
		{
			private TestXmlData data;
			internal WLCalibrationTestG4212ALimits(TestXmlData data)
			{
				this.data = data;
			}

			/// <summary>
			/// The limit keys are plain string literals, so a renamed or misspelt key compiles fine
			/// and only misbehaves when the lookup runs.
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
		public class WLCalibrationTestG4212AResultValues
		{
			private TestXmlData data;
			internal WLCalibrationTestG4212AResultValues(TestXmlData data)
			{
				this.data = data;
			}

			/// <summary>
			/// Each result getter below calls the ResultValues indexer again on every read. Code
			/// that compares or logs a value several times should take one local copy to avoid
			/// repeated lookups.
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

			public DataResultValue CellInsertedFlag
			{
				get 
				{
					return data.ResultValues["CellInsertedFlag"];
				}
			}

			/// <summary>
			/// The CellTag properties are independent lookups, one indexer call per property read.
			/// Reading a full set of tag fields performs one lookup for each field, and nothing
			/// groups them into a single snapshot.
			/// </summary>
			public DataResultValue CellTagMonitoring
			{
				get 
				{
					return data.ResultValues["CellTagMonitoring"];
				}
			}

			public DataResultValue CellTagAvailable
			{
				get 
				{
					return data.ResultValues["CellTagAvailable"];
				}
			}

			public DataResultValue CellTagDescription
			{
				get 
				{
					return data.ResultValues["CellTagDescription"];
				}
			}

			public DataResultValue CellTagProductNo
			{
				get 
				{
					return data.ResultValues["CellTagProductNo"];
				}
			}

			public DataResultValue CellTagSerialNo
			{
				get 
				{
					return data.ResultValues["CellTagSerialNo"];
				}
			}

			public DataResultValue CellTagProductionDate
			{
				get 
				{
					return data.ResultValues["CellTagProductionDate"];
				}
			}

			public DataResultValue CellTagOperationalParameter
			{
				get 
				{
					return data.ResultValues["CellTagOperationalParameter"];
				}
			}

			public DataResultValue CellTagPathLength
			{
				get 
				{
					return data.ResultValues["CellTagPathLength"];
				}
			}

			public DataResultValue CellTagVolume
			{
				get 
				{
					return data.ResultValues["CellTagVolume"];
				}
			}

			public DataResultValue CellTagMaxPressure
			{
				get 
				{
					return data.ResultValues["CellTagMaxPressure"];
				}
			}

			public DataResultValue CellTagTestDate
			{
				get 
				{
					return data.ResultValues["CellTagTestDate"];
				}
			}

			/// <summary>
			/// CellName is looked up by its own key, separate from the CellTag group above, even
			/// though it sits beside them.
			/// </summary>
			public DataResultValue CellName
			{
				get 
				{
					return data.ResultValues["CellName"];
				}
			}

			/// <summary>
			/// The LampTag properties follow the same pattern as the CellTag group. Each one is a
			/// separate keyed read from ResultValues, and adding a field means adding a getter
			/// whose literal matches the entry name in the data.
			/// </summary>
			public DataResultValue LampTagMonitoring
			{
				get 
				{
					return data.ResultValues["LampTagMonitoring"];
				}
			}

			public DataResultValue LampTagAvailable
			{
				get 
				{
					return data.ResultValues["LampTagAvailable"];
				}
			}

			public DataResultValue LampTagProductNo
			{
				get 
				{
					return data.ResultValues["LampTagProductNo"];
				}
			}

			public DataResultValue LampTagSerialNo
			{
				get 
				{
					return data.ResultValues["LampTagSerialNo"];
				}
			}

			public DataResultValue LampTagProductionDate
			{
				get 
				{
					return data.ResultValues["LampTagProductionDate"];
				}
			}

			public DataResultValue LampTagOperationalParameter
			{
				get 
				{
					return data.ResultValues["LampTagOperationalParameter"];
				}
			}

			public DataResultValue LampTagMinLifetime
			{
				get 
				{
					return data.ResultValues["LampTagMinLifetime"];
				}
			}

			public DataResultValue LampTagIgnitions
			{
				get 
				{
					return data.ResultValues["LampTagIgnitions"];
				}
			}

			public DataResultValue LampTagBurnTime
			{
				get 
				{
					return data.ResultValues["LampTagBurnTime"];
				}
			}

			public DataResultValue LampTagTestDate
			{
				get 
				{
					return data.ResultValues["LampTagTestDate"];
				}
			}

			public DataResultValue LampTagTestValue
			{
				get 
				{
					return data.ResultValues["LampTagTestValue"];
				}
			}

			/// <summary>
			/// LampType and LampTypeReply use two distinct keys, so each returns its own entry from
			/// the store.
			/// </summary>
			public DataResultValue LampType
			{
				get 
				{
					return data.ResultValues["LampType"];
				}
			}

			public DataResultValue LampTypeReply
			{
				get 
				{
					return data.ResultValues["LampTypeReply"];
				}
			}

		}
		#endregion

		#region TestStep Properties
		/// <summary>
		/// Like the other nested accessors, this keeps the shared TestXmlData reference handed over
		/// by the outer constructor.
		/// </summary>
		public class WLCalibrationTestG4212ASteps
		{
			private TestXmlData data;
			internal WLCalibrationTestG4212ASteps(TestXmlData data)
			{
				this.data = data;
			}
		}
		#endregion

	}
}
