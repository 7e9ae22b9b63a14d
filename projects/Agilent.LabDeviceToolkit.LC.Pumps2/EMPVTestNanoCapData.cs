/*
 * A typed read-only view over a TestXmlData for a pressure and EMPV current test. Five nested
 * groups each keep the same data object. Each group maps every property to a fixed string key in
 * one collection: TestValues, Limits, ResultValues or Signals. Nothing is cached, so every
 * property read performs a fresh keyed lookup and reflects the data's current contents. The Steps
 * group exposes no members.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
	public class EMPVTestNanoCapData
	{
		private TestXmlData data;

		/// <summary>
		/// These are public, writable fields assigned once in the constructor, so callers can
		/// replace a group.
		/// </summary>
		public EMPVTestNanoCapTestValues TestValues;
		public EMPVTestNanoCapLimits Limits;
		public EMPVTestNanoCapResultValues ResultValues;
		public EMPVTestNanoCapSignals Signals;
		public EMPVTestNanoCapSteps Steps;

		/// <summary>
		/// Hands the same TestXmlData to every group, so all five read one shared source.
		/// </summary>
		internal EMPVTestNanoCapData(TestXmlData data)
		{
			this.data = data;
			this.TestValues = new EMPVTestNanoCapTestValues(this.data);
			this.Limits = new EMPVTestNanoCapLimits(this.data);
			this.ResultValues = new EMPVTestNanoCapResultValues(this.data);
			this.Signals = new EMPVTestNanoCapSignals(this.data);
			this.Steps = new EMPVTestNanoCapSteps(this.data);
		}

		/// <summary>
		/// Keys equal the property names exactly; for example, Pressure1Start reads
		/// TestValues["Pressure1Start"].
		/// </summary>
		public class EMPVTestNanoCapTestValues
		{
			private TestXmlData data;

			internal EMPVTestNanoCapTestValues(TestXmlData data)
			{
				this.data = data;
			}

			public DataTestValue Pressure1Start
			{
				get
				{
					return this.data.TestValues["Pressure1Start"];
				}
			}

			public DataTestValue Pressure1End
			{
				get
				{
					return this.data.TestValues["Pressure1End"];
				}
			}

			public DataTestValue Pressure2Start
			{
				get
				{
					return this.data.TestValues["Pressure2Start"];
				}
			}

			public DataTestValue Pressure2End
			{
				get
				{
					return this.data.TestValues["Pressure2End"];
				}
			}
		}

		/// <summary>
		/// Keys are upper case with underscores, matching the property names. Renaming a property
		/// leaves its key unchanged, but editing a string changes which entry is read.
		/// </summary>
		public class EMPVTestNanoCapLimits
		{
			private TestXmlData data;

			internal EMPVTestNanoCapLimits(TestXmlData data)
			{
				this.data = data;
			}

			public DataLimit PRESSURE_1_LIMIT
			{
				get
				{
					return this.data.Limits["PRESSURE_1_LIMIT"];
				}
			}

			public DataLimit PRESSURE_2_LIMIT
			{
				get
				{
					return this.data.Limits["PRESSURE_2_LIMIT"];
				}
			}

			public DataLimit EMPVCURRENT_1_LIMIT
			{
				get
				{
					return this.data.Limits["EMPVCURRENT_1_LIMIT"];
				}
			}

			public DataLimit EMPVCURRENT_2_LIMIT
			{
				get
				{
					return this.data.Limits["EMPVCURRENT_2_LIMIT"];
				}
			}

			public DataLimit EMPVCURRENT_DIFFERENCE_LIMIT
			{
				get
				{
					return this.data.Limits["EMPVCURRENT_DIFFERENCE_LIMIT"];
				}
			}
		}

		/// <summary>
		/// Each property looks up the ResultValues entry whose key matches its own name.
		/// </summary>
		public class EMPVTestNanoCapResultValues
		{
			private TestXmlData data;
			internal EMPVTestNanoCapResultValues(TestXmlData data)
			{
				this.data = data;
			}

			public DataResultValue MODULETYPE
			{
				get
				{
					return this.data.ResultValues["MODULETYPE"];
				}
			}

			public DataResultValue PUMPSTATE
			{
				get
				{
					return this.data.ResultValues["PUMPSTATE"];
				}
			}

			public DataResultValue PRESSURE_1
			{
				get
				{
					return this.data.ResultValues["PRESSURE_1"];
				}
			}

			public DataResultValue PRESSURE_2
			{
				get
				{
					return this.data.ResultValues["PRESSURE_2"];
				}
			}

			public DataResultValue EMPVCURRENT_1
			{
				get
				{
					return this.data.ResultValues["EMPVCURRENT_1"];
				}
			}

			public DataResultValue EMPVCURRENT_2
			{
				get
				{
					return this.data.ResultValues["EMPVCURRENT_2"];
				}
			}

			public DataResultValue EMPVCURRENT_DIFFERENCE
			{
				get
				{
					return this.data.ResultValues["EMPVCURRENT_DIFFERENCE"];
				}
			}

			public DataResultValue PurgeBothChannelsBox
			{
				get
				{
					return this.data.ResultValues["PurgeBothChannelsBox"];
				}
			}

			public DataResultValue PlateauStartingOffset
			{
				get
				{
					return this.data.ResultValues["PlateauStartingOffset"];
				}
			}
		}

		/// <summary>
		/// Reads the Pressure and Current entries from the Signals collection.
		/// </summary>
		public class EMPVTestNanoCapSignals
		{
			private TestXmlData data;

			internal EMPVTestNanoCapSignals(TestXmlData data)
			{
				this.data = data;
			}

			public DataSignal Pressure
			{
				get
				{
					return this.data.Signals["Pressure"];
				}
			}

			public DataSignal Current
			{
				get
				{
					return this.data.Signals["Current"];
				}
			}
		}

		/// <summary>
		/// Keeps the data reference but exposes no properties.
		/// </summary>
		public class EMPVTestNanoCapSteps
		{
			private TestXmlData data;

			internal EMPVTestNanoCapSteps(TestXmlData data)
			{
				this.data = data;
			}

		}
	}
}
