using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.CompactLC
{
	/// <summary>
	/// Typed view over the heater function test. Signals are exposed both flat and grouped, and
	/// both read the same stored entries.
	/// </summary>
	public class HeaterFunctionTestData
	{
		private TestXmlData data;
		public HeaterFunctionTestTestValues TestValues;
		public HeaterFunctionTestLimits Limits;
		public HeaterFunctionTestResultValues ResultValues;
		public HeaterFunctionTestSignalCollections SignalCollections;
		public HeaterFunctionTestSignals Signals;

		internal HeaterFunctionTestData( TestXmlData data )
		{
			this.data = data;
			TestValues = new HeaterFunctionTestTestValues(this.data);
			Limits = new HeaterFunctionTestLimits(this.data);
			ResultValues = new HeaterFunctionTestResultValues(this.data);
			SignalCollections = new HeaterFunctionTestSignalCollections(this.data);
			Signals = new HeaterFunctionTestSignals(this.data);
		}

		#region DataContainers

		/// <summary>
		/// Input settings for the heating and polarity switching sequence.
		/// </summary>
		public class HeaterFunctionTestTestValues
		{
			private TestXmlData data;

			internal HeaterFunctionTestTestValues( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// start temperature [degC]
			/// </summary>
			public DataTestValue StartTemperature
			{
			  get {return data.TestValues["StartTemperature"];}
			}
			/// <summary>
			/// switch polarity time [s]
			/// </summary>
			public DataTestValue TempInterval
			{
			  // The name suggests a temperature, but the stored value is the polarity switch time
			  // in seconds.
			  get {return data.TestValues["TempInterval"];}
			}
			/// <summary>
			/// minimum difference of column temperatures from method setpoint and spontaneous heating of left heater during test steps with no heat applied [degC]
			/// </summary>
			public DataTestValue MinimumDifference
			{
			  // Threshold in degC used during steps with no heat applied.
			  get {return data.TestValues["MinimumDifference"];}
			}
		}
		public class HeaterFunctionTestLimits
		{
			private TestXmlData data;

			internal HeaterFunctionTestLimits( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// minimum slope of the left heating curve (weaker heater), heating step, [degC/min]
			/// </summary>
			public DataLimit MinimumHeatRate
			{
			  // The limit applies to the left heater's slope, described as the weaker one.
			  // SlopeRight has no limit of its own here.
			  get {return data.Limits["MinimumHeatRate"];}
			}
			/// <summary>
			/// maximum reachable temperature [degC]
			/// </summary>
			public DataLimit MaximumTemperature
			{
			  get {return data.Limits["MaximumTemperature"];}
			}
		}
		/// <summary>
		/// StartTemp and EndTemp describe only the last cooling step, not the whole run.
		/// </summary>
		public class HeaterFunctionTestResultValues
		{
			private TestXmlData data;

			internal HeaterFunctionTestResultValues( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// current column temperature
			/// </summary>
			public DataResultValue Temperature
			{
			  get {return data.ResultValues["Temperature"];}
			}
			/// <summary>
			/// start temperature at last cooling step [degC]
			/// </summary>
			public DataResultValue StartTemp
			{
			  get {return data.ResultValues["StartTemp"];}
			}
			/// <summary>
			/// end temperature at last cooling step [degC]
			/// </summary>
			public DataResultValue EndTemp
			{
			  get {return data.ResultValues["EndTemp"];}
			}
			/// <summary>
			/// slope of left heater curve [degC/min]
			/// </summary>
			public DataResultValue SlopeLeft
			{
			  get {return data.ResultValues["SlopeLeft"];}
			}
			/// <summary>
			/// slope of right heater curve [degC/min]
			/// </summary>
			public DataResultValue SlopeRight
			{
			  get {return data.ResultValues["SlopeRight"];}
			}
		}
		/// <summary>
		/// Grouped signal view. Temperatures bundles left and right so they can be shown together.
		/// </summary>
		public class HeaterFunctionTestSignalCollections
		{
			private TestXmlData data;
			public HeaterFunctionTestTemperaturesSignals Temperatures;

			internal HeaterFunctionTestSignalCollections( TestXmlData data )
			{
				this.data = data;
				Temperatures = new HeaterFunctionTestTemperaturesSignals(this.data);
			}

			public class HeaterFunctionTestTemperaturesSignals
			{
				private TestXmlData data;

				internal HeaterFunctionTestTemperaturesSignals( TestXmlData data )
				{
					this.data = data;
				}

				/// <summary>
				/// Same key as Signals.LeftTemp. Both properties return the one stored signal.
				/// </summary>
				public DataSignal LeftTemp
				{
				  get {return data.Signals["LeftTemp"];}
				}
				public DataSignal RightTemp
				{
				  get {return data.Signals["RightTemp"];}
				}
			}
		}
		/// <summary>
		/// Flat signal view. It also carries an empty Steps holder, unlike the other tests where
		/// Steps sits at the top level.
		/// </summary>
		public class HeaterFunctionTestSignals
		{
			private TestXmlData data;
			public HeaterFunctionTestSteps Steps;

			internal HeaterFunctionTestSignals( TestXmlData data )
			{
				this.data = data;
				Steps = new HeaterFunctionTestSteps(this.data);
			}

			public DataSignal LeftTemp
			{
			  get {return data.Signals["LeftTemp"];}
			}
			public DataSignal RightTemp
			{
			  get {return data.Signals["RightTemp"];}
			}

			public class HeaterFunctionTestSteps
			{
				private TestXmlData data;

				internal HeaterFunctionTestSteps( TestXmlData data )
				{
					this.data = data;
				}
			}
		}
		#endregion
	}
}
