using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.CompactLC
{
	/// <summary>
	/// Typed view over the module state readout test, which covers the pump, degasser, oven,
	/// sampler and detector.
	/// </summary>
	public class StateInfoData
	{
		private TestXmlData data;
		public StateInfoTestValues TestValues;
		public StateInfoResultValues ResultValues;
		public StateInfoSignalCollections SignalCollections;
		public StateInfoSignals Signals;
		public StateInfoSteps Steps;

		internal StateInfoData( TestXmlData data )
		{
			this.data = data;
			TestValues = new StateInfoTestValues(this.data);
			ResultValues = new StateInfoResultValues(this.data);
			SignalCollections = new StateInfoSignalCollections(this.data);
			Signals = new StateInfoSignals(this.data);
			Steps = new StateInfoSteps(this.data);
		}

		#region DataContainers

		/// <summary>
		/// Shares key names with InstallationCheckTestValues. Changing a key here while leaving it
		/// there splits the two layouts.
		/// </summary>
		public class StateInfoTestValues
		{
			private TestXmlData data;

			internal StateInfoTestValues( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// After the test end restore nothing
			/// </summary>
			public DataTestValue NoRestore
			{
			  get {return data.TestValues["NoRestore"];}
			}
			/// <summary>
			/// Pressure level to engage
			/// </summary>
			public DataTestValue PressureVal
			{
			  get {return data.TestValues["PressureVal"];}
			}
			/// <summary>
			/// Waiting for verification system message timeout in seconds
			/// </summary>
			public DataTestValue VerificationTimeout
			{
			  get {return data.TestValues["VerificationTimeout"];}
			}
		}
		/// <summary>
		/// Readouts for each module. The meaning of each value comes from the stored data, not from
		/// a calculation here.
		/// </summary>
		public class StateInfoResultValues
		{
			private TestXmlData data;

			internal StateInfoResultValues( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// Current pressure
			/// </summary>
			public DataResultValue Pressure
			{
			  get {return data.ResultValues["Pressure"];}
			}
			/// <summary>
			/// Current flow
			/// </summary>
			public DataResultValue Flow
			{
			  get {return data.ResultValues["Flow"];}
			}
			/// <summary>
			/// Ripple amplitude
			/// </summary>
			public DataResultValue Ripple
			{
			  get {return data.ResultValues["Ripple"];}
			}
			/// <summary>
			/// Current piston position adjustment
			/// </summary>
			public DataResultValue Stroke
			{
			  get {return data.ResultValues["Stroke"];}
			}
			/// <summary>
			/// True - running, false - stopped
			/// </summary>
			public DataResultValue PumpState
			{
			  get {return data.ResultValues["PumpState"];}
			}
			/// <summary>
			/// Degasser sensor pressure [PSI]
			/// </summary>
			public DataResultValue DegasserPressure
			{
			  // DegasserPressure is in PSI. The unit of Pressure is not stated.
			  get {return data.ResultValues["DegasserPressure"];}
			}
			/// <summary>
			/// Pressure Sensor Bias
			/// </summary>
			public DataResultValue Compresibility
			{
			  // The key keeps its stored spelling. It is documented as the pressure sensor bias,
			  // not compressibility.
			  get {return data.ResultValues["Compresibility"];}
			}
			/// <summary>
			/// /// True - running, false - stopped
			/// </summary>
			public DataResultValue OvenState
			{
			  get {return data.ResultValues["OvenState"];}
			}
			/// <summary>
			/// Current temperature setting [degC]
			/// </summary>
			public DataResultValue OvenTemp
			{
			  get {return data.ResultValues["OvenTemp"];}
			}
			/// <summary>
			/// /// True - running, false - stopped
			/// </summary>
			public DataResultValue ALSState
			{
			  get {return data.ResultValues["ALSState"];}
			}
			/// <summary>
			/// 1, 2 - valve position
			/// </summary>
			public DataResultValue ALSValve
			{
			  // ALSValve and ALSTray report position 1 or 2.
			  get {return data.ResultValues["ALSValve"];}
			}
			/// <summary>
			/// 1,2 - position
			/// </summary>
			public DataResultValue ALSTray
			{
			  get {return data.ResultValues["ALSTray"];}
			}
			/// <summary>
			/// True - on, false - off
			/// </summary>
			public DataResultValue VWDLampState
			{
			  get {return data.ResultValues["VWDLampState"];}
			}
			/// <summary>
			/// True - on, false - off
			/// </summary>
			public DataResultValue VWDHeaterState
			{
			  get {return data.ResultValues["VWDHeaterState"];}
			}
			/// <summary>
			/// Current WaveLength [nm]
			/// </summary>
			public DataResultValue VWDWaveLength
			{
			  get {return data.ResultValues["VWDWaveLength"];}
			}
			/// <summary>
			/// Raw Data output enabled - 0, Raw Data output disabled - 1
			/// </summary>
			public DataResultValue RawDataAllowed
			{
			  // The encoding is inverted: 0 means raw output is enabled and 1 means it is
			  // disabled. Don't test it as a boolean.
			  get {return data.ResultValues["RawDataAllowed"];}
			}
		}
		/// <summary>
		/// Grouped view pairing pressure and piston signals, read from the same keys as the flat
		/// view.
		/// </summary>
		public class StateInfoSignalCollections
		{
			private TestXmlData data;
			public StateInfoPressurePistonSignals PressurePiston;

			internal StateInfoSignalCollections( TestXmlData data )
			{
				this.data = data;
				PressurePiston = new StateInfoPressurePistonSignals(this.data);
			}

			public class StateInfoPressurePistonSignals
			{
				private TestXmlData data;

				internal StateInfoPressurePistonSignals( TestXmlData data )
				{
					this.data = data;
				}

				public DataSignal PressureSignal
				{
				  get {return data.Signals["PressureSignal"];}
				}
				public DataSignal PistonSignal
				{
				  get {return data.Signals["PistonSignal"];}
				}
			}
		}
		/// <summary>
		/// Flat view. SigA and RippleSignal are available only here, not in the grouped collection.
		/// </summary>
		public class StateInfoSignals
		{
			private TestXmlData data;

			internal StateInfoSignals( TestXmlData data )
			{
				this.data = data;
			}

			public DataSignal PressureSignal
			{
			  get {return data.Signals["PressureSignal"];}
			}
			public DataSignal PistonSignal
			{
			  get {return data.Signals["PistonSignal"];}
			}
			public DataSignal SigA
			{
			  get {return data.Signals["SigA"];}
			}
			public DataSignal RippleSignal
			{
			  get {return data.Signals["RippleSignal"];}
			}
		}
		/// <summary>
		/// Holds no step accessors. It is kept for the common shape shared by the test types.
		/// </summary>
		public class StateInfoSteps
		{
			private TestXmlData data;

			internal StateInfoSteps( TestXmlData data )
			{
				this.data = data;
			}
		}
		#endregion
	}
}
