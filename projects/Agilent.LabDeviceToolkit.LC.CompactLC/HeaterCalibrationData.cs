using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.CompactLC
{
	/// <summary>
	/// Typed view over a heater calibration's stored data. It has no signals, only settings, a
	/// limit and results.
	/// </summary>
	public class HeaterCalibrationData
	{
		private TestXmlData data;
		public HeaterCalibrationTestValues TestValues;
		public HeaterCalibrationLimits Limits;
		public HeaterCalibrationResultValues ResultValues;
		public HeaterCalibrationSteps Steps;

		internal HeaterCalibrationData( TestXmlData data )
		{
			this.data = data;
			TestValues = new HeaterCalibrationTestValues(this.data);
			Limits = new HeaterCalibrationLimits(this.data);
			ResultValues = new HeaterCalibrationResultValues(this.data);
			Steps = new HeaterCalibrationSteps(this.data);
		}

		#region DataContainers

		/// <summary>
		/// Both calibration temperatures are documented as 20 up to MaximumTemperature. Nothing
		/// here enforces that range, so the consumer must check values against
		/// Limits.MaximumTemperature.
		/// </summary>
		public class HeaterCalibrationTestValues
		{
			private TestXmlData data;

			internal HeaterCalibrationTestValues( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// Temperature setting for first calibration point, 20..Maximum Temperature [degC]
			/// </summary>
			public DataTestValue FirstCalTemperature
			{
			  get {return data.TestValues["FirstCalTemperature"];}
			}
			/// <summary>
			/// Temperature setting for second calibration point, 20..Maximum Temperature [degC]
			/// </summary>
			public DataTestValue SecondCalTemperature
			{
			  get {return data.TestValues["SecondCalTemperature"];}
			}
			/// <summary>
			/// Sets the time to wait for the heater to reach temperature in [s]
			/// </summary>
			public DataTestValue ReachTemperatureTimeout
			{
			  get {return data.TestValues["ReachTemperatureTimeout"];}
			}
		}
		public class HeaterCalibrationLimits
		{
			private TestXmlData data;

			internal HeaterCalibrationLimits( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// Defines maximum column temperature in [degC]
			/// </summary>
			public DataLimit MaximumTemperature
			{
			  // This is the upper bound that both calibration setpoints refer to.
			  get {return data.Limits["MaximumTemperature"];}
			}
		}
		/// <summary>
		/// Calibration results come in pairs. ActTempLow matches MeasTempLow, and ActTempHigh
		/// matches MeasTempHigh. Keep the pairs together if keys change, since the two points
		/// define the calibration line.
		/// </summary>
		public class HeaterCalibrationResultValues
		{
			private TestXmlData data;

			internal HeaterCalibrationResultValues( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// Current column temperature
			/// </summary>
			public DataResultValue Temperature
			{
			  get {return data.ResultValues["Temperature"];}
			}
			/// <summary>
			/// Current right column temperature
			/// </summary>
			public DataResultValue TemperatureRight
			{
			  // Separate right-side reading. Temperature alone is the default column reading.
			  get {return data.ResultValues["TemperatureRight"];}
			}
			/// <summary>
			/// First point of actual temperatures (target temperatures): Low target Temperature for calibration
			/// </summary>
			public DataResultValue ActTempLow
			{
			  get {return data.ResultValues["ActTempLow"];}
			}
			/// <summary>
			/// Second point of actual temperatures (target temperatures): High target Temperature for calibration
			/// </summary>
			public DataResultValue ActTempHigh
			{
			  get {return data.ResultValues["ActTempHigh"];}
			}
			/// <summary>
			/// First point of measured site temperatures (temperatures in calibration mode)
			/// </summary>
			public DataResultValue MeasTempLow
			{
			  get {return data.ResultValues["MeasTempLow"];}
			}
			/// <summary>
			/// Second point of measured site temperatures (temperatures in calibration mode)
			/// </summary>
			public DataResultValue MeasTempHigh
			{
			  get {return data.ResultValues["MeasTempHigh"];}
			}
		}
		/// <summary>
		/// Holds no step accessors. It is kept for the common shape shared by the test types.
		/// </summary>
		public class HeaterCalibrationSteps
		{
			private TestXmlData data;

			internal HeaterCalibrationSteps( TestXmlData data )
			{
				this.data = data;
			}
		}
		#endregion
	}
}
