using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.CompactLC
{
	/// <summary>
	/// Typed view over one test's stored XML data. Every container below shares the same
	/// TestXmlData instance, so the views never hold copies and always reflect the current stored
	/// values.
	/// </summary>
	public class CompositionGradientData
	{
		/// <summary>
		/// Kept only to hand on to the containers. Assigned once, in the constructor.
		/// </summary>
		private TestXmlData data;
		public CompositionGradientTestValues TestValues;
		public CompositionGradientLimits Limits;
		public CompositionGradientResultValues ResultValues;
		public CompositionGradientSignals Signals;
		public CompositionGradientSteps Steps;

		/// <summary>
		/// Internal, so only this assembly can wrap a TestXmlData. The containers are created
		/// eagerly and the public fields are never reassigned here.
		/// </summary>
		internal CompositionGradientData( TestXmlData data )
		{
			this.data = data;
			TestValues = new CompositionGradientTestValues(this.data);
			Limits = new CompositionGradientLimits(this.data);
			ResultValues = new CompositionGradientResultValues(this.data);
			Signals = new CompositionGradientSignals(this.data);
			Steps = new CompositionGradientSteps(this.data);
		}

		#region DataContainers

		/// <summary>
		/// Accessors for the test's input settings. Each getter looks up by a fixed key on every
		/// read, so a key renamed in the stored test definition breaks only that property, at read
		/// time.
		/// </summary>
		public class CompositionGradientTestValues
		{
			private TestXmlData data;

			internal CompositionGradientTestValues( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// Pump on lead time in minutes
			/// </summary>
			public DataTestValue PumpOnLeadTime
			{
			  // The key string must match the stored entry name exactly. It is not checked against
			  // the property name.
			  get {return data.TestValues["PumpOnLeadTime"];}
			}
			/// <summary>
			/// Limit for the ripple in uAU
			/// </summary>
			public DataTestValue StartRippleLimitPP
			{
			  get {return data.TestValues["StartRippleLimitPP"];}
			}
			/// <summary>
			/// For debugging purposes: Terminate Test on step failure
			/// </summary>
			public DataTestValue TerminateOnStepFail
			{
			  get {return data.TestValues["TerminateOnStepFail"];}
			}
			/// <summary>
			/// Name of the test value Instrument that shall be used as my detector
			/// </summary>
			public DataTestValue DetInstr
			{
			  get {return data.TestValues["DetInstr"];}
			}
			/// <summary>
			/// Name of the test value Instrument that shall be used as my pump
			/// </summary>
			public DataTestValue PumpInstr
			{
			  get {return data.TestValues["PumpInstr"];}
			}
			/// <summary>
			/// Name of the test value Instrument that shall be used as my Autosampler
			/// </summary>
			public DataTestValue SmplInstr
			{
			  get {return data.TestValues["SmplInstr"];}
			}
			/// <summary>
			/// Name of the test value Instrument that shall be used as my Column Compartment
			/// </summary>
			public DataTestValue ColCompInstr
			{
			  get {return data.TestValues["ColCompInstr"];}
			}
		}
		/// <summary>
		/// Pass/fail limits for the averaged composition results below.
		/// </summary>
		public class CompositionGradientLimits
		{
			private TestXmlData data;

			internal CompositionGradientLimits( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// empirically determined precision limit [%]
			/// </summary>
			public DataLimit CompositionPrecision
			{
			  get {return data.Limits["CompositionPrecision"];}
			}
			/// <summary>
			/// empirically determined accuracy limit [%]
			/// </summary>
			public DataLimit CompositionAccuracy
			{
			  get {return data.Limits["CompositionAccuracy"];}
			}
		}
		/// <summary>
		/// Per-step results, one precision and one accuracy value for each composition step of 5,
		/// 10, 20, 50, 80, 90 and 95 percent. Adding a step means adding both keys in the stored
		/// data and here.
		/// </summary>
		public class CompositionGradientResultValues
		{
			private TestXmlData data;

			internal CompositionGradientResultValues( TestXmlData data )
			{
				this.data = data;
			}

			/// <summary>
			/// estimated time remaining for that step
			/// </summary>
			public DataResultValue CurrentStepCountDown
			{
			  get {return data.ResultValues["CurrentStepCountDown"];}
			}
			/// <summary>
			/// lower detector scale(value) in mV
			/// </summary>
			public DataResultValue LowerScale
			{
			  // LowerScale and UpperScale are read as a pair to bound the detector display range.
			  get {return data.ResultValues["LowerScale"];}
			}
			/// <summary>
			/// upper detector scale(value) in mV
			/// </summary>
			public DataResultValue UpperScale
			{
			  get {return data.ResultValues["UpperScale"];}
			}
			/// <summary>
			/// average precision for 5% composition
			/// </summary>
			public DataResultValue PrecStep5
			{
			  get {return data.ResultValues["PrecStep5"];}
			}
			/// <summary>
			/// average accuracy for 5% composition
			/// </summary>
			public DataResultValue AccuStep5
			{
			  get {return data.ResultValues["AccuStep5"];}
			}
			/// <summary>
			/// average precision for 10% composition
			/// </summary>
			public DataResultValue PrecStep10
			{
			  get {return data.ResultValues["PrecStep10"];}
			}
			/// <summary>
			/// average accuracy for 10% composition
			/// </summary>
			public DataResultValue AccuStep10
			{
			  get {return data.ResultValues["AccuStep10"];}
			}
			/// <summary>
			/// average precision for 20% composition
			/// </summary>
			public DataResultValue PrecStep20
			{
			  get {return data.ResultValues["PrecStep20"];}
			}
			/// <summary>
			/// average accuracy for 20% composition
			/// </summary>
			public DataResultValue AccuStep20
			{
			  get {return data.ResultValues["AccuStep20"];}
			}
			/// <summary>
			/// average precision for 50% composition
			/// </summary>
			public DataResultValue PrecStep50
			{
			  get {return data.ResultValues["PrecStep50"];}
			}
			/// <summary>
			/// average accuracy for 50% composition
			/// </summary>
			public DataResultValue AccuStep50
			{
			  get {return data.ResultValues["AccuStep50"];}
			}
			/// <summary>
			/// average precision for 80% composition
			/// </summary>
			public DataResultValue PrecStep80
			{
			  get {return data.ResultValues["PrecStep80"];}
			}
			/// <summary>
			/// average accuracy for 80% composition
			/// </summary>
			public DataResultValue AccuStep80
			{
			  get {return data.ResultValues["AccuStep80"];}
			}
			/// <summary>
			/// average precision for 90% composition
			/// </summary>
			public DataResultValue PrecStep90
			{
			  get {return data.ResultValues["PrecStep90"];}
			}
			/// <summary>
			/// average accuracy for 90% composition
			/// </summary>
			public DataResultValue AccuStep90
			{
			  get {return data.ResultValues["AccuStep90"];}
			}
			/// <summary>
			/// average precision for 95% composition
			/// </summary>
			public DataResultValue PrecStep95
			{
			  get {return data.ResultValues["PrecStep95"];}
			}
			/// <summary>
			/// average accuracy for 95% composition
			/// </summary>
			public DataResultValue AccuStep95
			{
			  get {return data.ResultValues["AccuStep95"];}
			}
		}
		/// <summary>
		/// Only the single detector channel is exposed. Other stored signals stay reachable through
		/// TestXmlData.
		/// </summary>
		public class CompositionGradientSignals
		{
			private TestXmlData data;

			internal CompositionGradientSignals( TestXmlData data )
			{
				this.data = data;
			}

			public DataSignal DetSigA
			{
			  get {return data.Signals["DetSigA"];}
			}
		}
		/// <summary>
		/// Holds no step accessors. It exists so every test type offers the same Steps member.
		/// </summary>
		public class CompositionGradientSteps
		{
			private TestXmlData data;

			internal CompositionGradientSteps( TestXmlData data )
			{
				this.data = data;
			}
		}
		#endregion
	}
}
