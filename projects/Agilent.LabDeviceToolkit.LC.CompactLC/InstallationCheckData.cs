using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.CompactLC
{
	/// <summary>
	/// Typed view over the installation check. It has no limits or signals, only settings and
	/// readouts.
	/// </summary>
	public class InstallationCheckData
	{
		private TestXmlData data;
		public InstallationCheckTestValues TestValues;
		public InstallationCheckResultValues ResultValues;
		public InstallationCheckSteps Steps;

		internal InstallationCheckData( TestXmlData data )
		{
			this.data = data;
			TestValues = new InstallationCheckTestValues(this.data);
			ResultValues = new InstallationCheckResultValues(this.data);
			Steps = new InstallationCheckSteps(this.data);
		}

		#region DataContainers

		/// <summary>
		/// Same keys and meanings as StateInfoTestValues, so both tests can share one stored
		/// settings layout.
		/// </summary>
		public class InstallationCheckTestValues
		{
			private TestXmlData data;

			internal InstallationCheckTestValues( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// After the test end restore nothing
			/// </summary>
			public DataTestValue NoRestore
			{
			  // When set, module settings are left as the test changed them instead of being
			  // restored afterwards.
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
		/// State readouts. The *State values are booleans stored as result values, where true means
		/// running or on.
		/// </summary>
		public class InstallationCheckResultValues
		{
			private TestXmlData data;

			internal InstallationCheckResultValues( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// True - running, false - stopped
			/// </summary>
			public DataResultValue PumpState
			{
			  get {return data.ResultValues["PumpState"];}
			}
			/// <summary>
			/// Current pressure measurement
			/// </summary>
			public DataResultValue Pressure
			{
			  get {return data.ResultValues["Pressure"];}
			}
			/// <summary>
			/// True - running, false - stopped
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
			  // This holds the temperature setting, not a measured temperature.
			  get {return data.ResultValues["OvenTemp"];}
			}
			/// <summary>
			/// True - running, false - stopped
			/// </summary>
			public DataResultValue ALSState
			{
			  get {return data.ResultValues["ALSState"];}
			}
			/// <summary>
			/// True - lamp on, false - lamp off
			/// </summary>
			public DataResultValue VWDLampState
			{
			  get {return data.ResultValues["VWDLampState"];}
			}
		}
		public class InstallationCheckSteps
		{
			private TestXmlData data;

			internal InstallationCheckSteps( TestXmlData data )
			{
				this.data = data;
			}
		}
		#endregion
	}
}
