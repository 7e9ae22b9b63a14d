namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    #pragma warning disable 1591

    /// <summary>
    /// Typed access to the flow sensor calibration data. ResultValues, Signals and Steps all share
    /// the same TestXmlData instance.
    /// </summary>
    public class FlowSensorAccCalibrationData
    {
        private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

        public FlowSensorAccCalibrationResultValues ResultValues;
        public FlowSensorAccCalibrationSignals Signals;
        public FlowSensorAccCalibrationSteps Steps;

        /// <summary>
        /// The constructor is internal, so instances come only from within this assembly, which
        /// supplies the shared data object.
        /// </summary>
        internal FlowSensorAccCalibrationData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
        {
            this.data = data;

            ResultValues = new FlowSensorAccCalibrationResultValues(this.data);
            Signals = new FlowSensorAccCalibrationSignals(this.data);

            Steps = new FlowSensorAccCalibrationSteps(this.data);

        }

        public class FlowSensorAccCalibrationResultValues
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            internal FlowSensorAccCalibrationResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }

			/// <summary>
			/// The result of the related module type.
			/// Reports the related module type of the device, this measurement is performed for.
			/// 
			/// Command:MODULETYPE?
			/// Returns:"ModuleType" acc to ETL (EnumToString)
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue MODULETYPE
			{
				// These getters use fixed key strings, so a key must match the name stored in the
				// data exactly or the lookup fails.
				get { return data.ResultValues["MODULETYPE"]; }
			}

			/// <summary>
			/// The result of the pump state during calibration.
			/// Reports the pump state during the calibration, which can be IN or OUT.
			/// IN means the measurement is triggered in Load position, OUT means the
			/// measurement is triggered in Inject position; default: IN.
			/// 
			/// Command:PUMPSTATE?
			/// Returns:"State" acc to ETL (EnumToString)
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PUMPSTATE
			{
				get { return data.ResultValues["PUMPSTATE"]; }
			}

			/// <summary>
			/// These getters index ResultValues by name in the same way; renaming a property leaves
			/// its key string unchanged.
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PlateauStartingOffset
			{
				get { return data.ResultValues["PlateauStartingOffset"]; }
			}

			/// <summary>
			/// The result of the Live Moleculator™ flow measurement.
			/// Measurement of the flow coming from the solvent line based on the Live Moleculator™ info.
			/// If valid, this flow value will be used for the sensor calibration.
			/// 
			/// Command:FLOWAVERAGE?
			/// Returns:Value in ”Unit” acc. to MeasuredFlowUnit/OutputFlowUnit
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue FlowAverage
			{
				get { return data.ResultValues["FlowAverage"]; }
			}

			/// <summary>
			/// The result of the measured flow.
			/// Reports the arithmetic mean value calculated from the transmitted data points compared to the setpoint.
			/// 
			/// Command:MEASUREDFLOW?
			/// Returns:Value in ”Unit” acc. to MeasuredFlowUnit/OutputFlowUnit
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue MeasuredFlow
			{
				get { return data.ResultValues["MeasuredFlow"]; }
			}

			/// <summary>
			/// The result of the averaged measured pressure of one step.
			/// Reports the arithmetic mean value calculated from the transmitted data points.
			/// In some special cases, not the mean value is taken, see remarks.
			/// 
			/// Command:MEASUREDPRESSURE?
			/// Returns:Value in ”Unit” acc. to AvMeasuredPressureUnit
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue MeasuredPressure
			{
				get { return data.ResultValues["MeasuredPressure"]; }
			}

			/// <summary>
			/// The result of the pressure drop.
			/// Reports the difference of both Pressure results.
			/// 
			/// Command:PRESSUREDROP?
			/// Returns:Value in "Unit" acc. to AvMeasuredPressureUnit
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PressureDrop
			{
				get { return data.ResultValues["PressureDrop"]; }
			}

			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PreviousCalibration
			{
				get { return data.ResultValues["PreviousCalibration"]; }
			}

			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActualCalibration
			{
				get { return data.ResultValues["ActualCalibration"]; }
			}

			public Agilent.LabDeviceToolkit.LC.Data.DataResultValue SelectedOption
			{
				get { return data.ResultValues["SelectedOption"]; }
			}
        }

        public class FlowSensorAccCalibrationSignals
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            internal FlowSensorAccCalibrationSignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }

			/// <summary>
			/// A group of parameters measured during the selected composition.
			/// Reports a group of parameters of the selected composition, measured during the procedure.
			/// Can be checked for warning or error messages afterwards.
			/// 
			/// Command:PRESSURE?[<Parameter>|ALL]
			/// Returns:Signal "TimeUnit" (<Parameter>|ALL Value), up to all available values
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal Pressure
			{
				// Signals are looked up by name in data.Signals, separately from the result
				// values.
				get { return data.Signals["Pressure"]; }
			}

			/// <summary>
			/// A group of parameters measured during the selected composition.
			/// Reports a group of parameters of the selected composition, measured during the procedure.
			/// Can be checked for warning or error messages afterwards.
			/// 
			/// Command:FLOW?[<Parameter>|ALL]
			/// Returns:Signal "TimeUnit" (<Parameter>|ALL Value), up to all available values
			/// </summary>
			public Agilent.LabDeviceToolkit.LC.Data.DataSignal Flow
			{
				get { return data.Signals["Flow"]; }
			}
        }

        /// <summary>
        /// Steps holds the data but has no accessors yet; it exists so that the Steps member is
        /// never null.
        /// </summary>
        public class FlowSensorAccCalibrationSteps
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            internal FlowSensorAccCalibrationSteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }

        }
    }

    #pragma warning restore 1591
}
