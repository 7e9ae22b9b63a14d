namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
	/// <summary>
	/// A helper class to load localized strings.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Strings {
	
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		internal Strings() {
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.Resources.Strings", typeof(Strings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static string AxisLabel_Time_min {
			get {
				return ResourceManager.GetString("AxisLabel_Time_min", resourceCulture);
			}
		}
		
		internal static string ControlScreenCommandLine {
			get {
				return ResourceManager.GetString("ControlScreenCommandLine", resourceCulture);
			}
		}

		internal static string ControlScreenErrCouldNotLoadCustomControl {
			get {
				return ResourceManager.GetString("ControlScreenErrCouldNotLoadCustomControl", resourceCulture);
			}
		}

		internal static string ControlScreenMiscellaneous {
			get {
				return ResourceManager.GetString("ControlScreenMiscellaneous", resourceCulture);
			}
		}

		internal static string DeviceOrInstrumentGone {
			get {
				return ResourceManager.GetString("DeviceOrInstrumentGone", resourceCulture);
			}
		}

		internal static string InvalidChannel {
			get {
				return ResourceManager.GetString("InvalidChannel", resourceCulture);
			}
		}

		internal static string OnlyOneTraceCommandPerTime {
			get {
				return ResourceManager.GetString("OnlyOneTraceCommandPerTime", resourceCulture);
			}
		}

		internal static string PumpCompositionErrorSumTotalExceeded {
			get {
				return ResourceManager.GetString("PumpCompositionErrorSumTotalExceeded", resourceCulture);
			}
		}

		internal static string SignalPanelCommunicationError {
			get {
				return ResourceManager.GetString("SignalPanelCommunicationError", resourceCulture);
			}
		}

		internal static string SignalPanelCouldNotOpenActualsMonitor {
			get {
				return ResourceManager.GetString("SignalPanelCouldNotOpenActualsMonitor", resourceCulture);
			}
		}

		internal static string SignalPanelCouldNotStartActualsMonitor {
			get {
				return ResourceManager.GetString("SignalPanelCouldNotStartActualsMonitor", resourceCulture);
			}
		}

		internal static string SignalPlotSignalPlotTitle {
			get {
				return ResourceManager.GetString("SignalPlotSignalPlotTitle", resourceCulture);
			}
		}

		internal static string TheCurrentValueIsInvalid {
			get {
				return ResourceManager.GetString("TheCurrentValueIsInvalid", resourceCulture);
			}
		}
		
		internal static string TimeoutMessage {
			get {
				return ResourceManager.GetString("TimeoutMessage", resourceCulture);
			}
		}

		internal static string XmlParserErrorLoadingXML {
			get {
				return ResourceManager.GetString("XmlParserErrorLoadingXML", resourceCulture);
			}
		}
	}
}
