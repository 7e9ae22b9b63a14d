using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using WHK = Agilent.LabDeviceToolkit.IO.LC1100ReadySTM;
using Math = Agilent.LabDeviceToolkit.Analysis.Math;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	/// <summary>The Detector Tests class.</summary>
	public class DetectorTests : LCEnhancedTestProcedure
	{
		#region Constants
		#region Internal constants
		/// <summary>
		/// Wavelength offset of results <seealso cref="SpectralAccuracyTestG1315A"/>, <seealso cref="WLAccuracyTestG1321A"/>
		/// </summary>
		internal const int WavelengthOffset = 190;

		/// <summary>
		/// UV wavelength of <seealso cref="SpectralAccuracyTestG1315A"/>
		/// </summary>
		internal const int UVWavelength = 254;

		/// <summary>
		/// Visible wavelength of <seealso cref="SpectralAccuracyTestG1315A"/>
		/// </summary>
		internal const int VisWavelength = 750;

		/// <summary>
		/// Alpha line of <seealso cref="DoCalculateAlphaBetaLine"/>
		/// </summary>
		internal const double AlphaLine = 656.1;

		/// <summary>
		/// Beta line of <seealso cref="DoCalculateAlphaBetaLine"/>
		/// </summary>
		internal const double BetaLine = 486.0;

		/// <summary>
		/// Cell tag commands <seealso cref="StartMonitoringCellTags"/>.
		/// </summary>
		internal const string CellTagCommand = "CELL:INFO?";
		internal const string CellTagPrefix = "CellTag";

		/// <summary>
		/// Lamp tag commands <seealso cref="StartMonitoringLampTags" />.
		/// </summary>
		internal const string LampTagCommand = "LAMP:INFO?";
		internal const string LampTagPrefix = "LampTag";

		internal readonly string[] LampStateCommands = new string[] { "ACT:LAMP?", "ACT:VIS?" };

		/// <summary>
		/// Lamp ignition commands <seealso cref="IgniteLamp" />.
		/// </summary>
		internal readonly string[] LampIgnitionCommands = new string[] { "LAMP 1", "VIS 1" };

		/// <summary>
		/// A list of cell tag results.
		/// </summary>
		internal readonly string[] CellTagItems = new string[]
		{
			"ProductNo", "SerialNo", "ProductionDate", "OperationalParameter", "PathLength", "Volume", "MaxPressure", "TestDate" 
		};

		/// <summary>
		/// A list of lamp tag results.
		/// </summary>
		internal readonly string[] LampTagItems = new string[]
		{
			"ProductNo", "SerialNo", "ProductionDate", "OperationalParameter", "MinLifetime", "Ignitions", "BurnTime", "TestDate",
			"TestValue",
		};
		#endregion Internal constants

		#region Private constants
		#endregion Private constants
		#endregion Constants

		#region Events
		/// <summary>Triggered when a valid cell tag is attached.</summary>
		public event EventHandler<TagChangedEventArgs> CellTagChange;

		/// <summary>Raised if a cell tag can be read.</summary>
		public event EventHandler CellTagFound;

		/// <summary>Triggered when no cell tag is attached.</summary>
		public event EventHandler CellTagLost;

		/// <summary>Triggered when a valid lamp tag is attached.</summary>
		public event EventHandler<TagChangedEventArgs> LampTagChange;

		/// <summary>Raised if a lamp tag can be read.</summary>
		public event EventHandler LampTagFound;

		/// <summary>Triggered when no lamp tag is attached.</summary>
		public event EventHandler LampTagLost;
		#endregion Events

		#region Enums
		/// <summary>Lamp state</summary>
		public enum LampState
		{
			/// <summary>Unknown</summary>
			Unknown = 0,

			/// <summary>lamp off</summary>
			Off = 1,

			/// <summary>lamp on</summary>
			On = 2,

			/// <summary>lamp in ignition mode</summary>
			Ignition = 3,

			/// <summary>lamp warming up</summary>
			Warmup = 4,

			/// <summary>lamp ignition rejected</summary>
			IgnitionRejected = 5,

			/// <summary>lamp ignition time-out</summary>
			IgnitionTimedOut = 6,

			/// <summary>VisLampState or UVLampState not available</summary>
			NotAvailable = 7,
		}

		/// <summary>Lamp type</summary>
		public enum LampType
		{
			/// <summary>UV lamp</summary>
			UV = 0,

			/// <summary>Visible lamp</summary>
			Vis = 1,
		}

		/// <summary>Ready state</summary>
		public enum ReadyState
		{
			/// <summary>not defined - no events received from detector</summary>
			Unknown = 0,

			/// <summary>steady state - not avail for sample analysis</summary>
			NotReady = 1,

			/// <summary>ready state - available for sample analysis</summary>
			Ready = 2,
		}
		#endregion Enums

		#region Private data members
		private bool m_monitoringStates;
		private ReadyState m_readyState = ReadyState.Unknown;
		private LampState m_visLampState = LampState.Unknown;
		private LampState m_uvLampState = LampState.Unknown;

		private bool m_cellTagAvailable;
		private bool m_monitoringCellTags;

		private bool m_lampTagAvailable;
		private bool m_monitoringLampTags;

		private System.Threading.EventWaitHandle m_lampIgnitionEventWaitHandle =
			new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);
		#endregion Private data members

		#region Properties
		/// <summary>
		/// Gets the State of the Vis lamp.
		/// </summary>
		public LampState VisLampState
		{
			get
			{
				// Starting monitoring also queries both lamps. After that, the fields change only
				// through StateMonitorEventHandler.
				if (!m_monitoringStates) StartMonitoringStates();
				// GetLampState never returns Unknown; it falls back to NotAvailable. The device is
				// therefore queried here at most once until monitoring restarts.
				if (this.m_visLampState == LampState.Unknown)
				{
					this.m_visLampState = this.GetLampState(LampType.Vis);
				}
				return this.m_visLampState;
			}
		}

		/// <summary>
		/// Gets the State of the UV lamp.
		/// </summary>
		public LampState UVLampState
		{
			get
			{
				if (!m_monitoringStates) StartMonitoringStates();
				if (this.m_uvLampState == LampState.Unknown)
				{
					this.m_uvLampState = this.GetLampState(LampType.UV);
				}
				return this.m_uvLampState;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the cell tag is attatched.
		/// </summary>
		public bool CellTagAvailable
		{
			get
			{
				if (!m_monitoringCellTags) StartMonitoringCellTags();
				return this.m_cellTagAvailable;
			}

			protected internal set
			{
				// Starting monitoring here can itself assign this property with the current tag
				// state. The comparison below then sees that updated field.
				if (!this.m_monitoringCellTags) StartMonitoringCellTags();
				// Setting the same value twice neither rereads the tag nor raises any event.
				if (this.m_cellTagAvailable != value)
				{
					this.m_cellTagAvailable = value;
					CellTagsData cellTagsData = new CellTagsData(this.PluginData);

					// set the results
					this.ReadTag(value, CellTagCommand, CellTagPrefix, this.CellTagItems);
					if (!this.m_cellTagAvailable)
					{
						cellTagsData.ResultValues.CellTagDescription.ValueStr = Strings.NoCell;
					}
					else
					{
						try
						{
							// retrieve the cell name
							string cellName = this.ReadCellName();
							if (string.IsNullOrEmpty(cellName))
							{
								cellTagsData.ResultValues.CellName.ValueStr = Strings.UnknownCell;
							}
							else
							{
								cellTagsData.ResultValues.CellName.ValueStr = cellName;
							}

							// Each of volume and path length is shown as read and scaled by 0.001;
							// path length is also scaled by 0.0001. A path length of 10 gives 10,
							// 0.01 and 0.001.
							cellTagsData.ResultValues.CellTagDescription.ValueStr = string.Format(
								CultureInfo.CurrentCulture,
								Strings.FlowCellDescription,
								cellTagsData.ResultValues.CellTagProductNo.ValueStr,
								cellTagsData.ResultValues.CellTagVolume.Value,
								cellTagsData.ResultValues.CellTagVolume.Value * 0.001,
								cellTagsData.ResultValues.CellTagPathLength.Value,
								cellTagsData.ResultValues.CellTagPathLength.Value * 0.001,
								cellTagsData.ResultValues.CellTagPathLength.Value * 0.0001);
						}
						catch
						{
							// just for safety, the values are not mandetory
						}
					}

					// Events are raised only after all result values are updated, so handlers see
					// the new tag data. Found or Lost is raised before Change.
					if (this.m_cellTagAvailable)
					{
						this.OnCellTagFound();
					}
					else
					{
						this.OnCellTagLost();
					}

					this.OnCellTagChange(this.m_cellTagAvailable);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the lamp tag is attatched.
		/// </summary>
		public bool LampTagAvailable
		{
			get
			{
				if (!this.m_monitoringLampTags) StartMonitoringLampTags();
				return this.m_lampTagAvailable;
			}
			protected internal set
			{
				if (!this.m_monitoringLampTags) StartMonitoringLampTags();
				if (this.m_lampTagAvailable != value)
				{
					this.m_lampTagAvailable = value;
					// The tag is read before the events, so handlers see the new lamp tag values.
					this.ReadTag(value, LampTagCommand, LampTagPrefix, this.LampTagItems);
					if (this.m_lampTagAvailable)
					{
						this.OnLampTagFound();
					}
					else
					{
						this.OnLampTagLost();
					}

					this.OnLampTagChange(this.m_lampTagAvailable);
				}
			}
		}
		#endregion

		#region Preparation Procedures
		/// <summary>
		/// Ignites the lamps that are off and waits up to <paramref name="timeout"/> ms until the detector becomes ready.
		/// </summary>
		/// <param name="timeout">maximum time in milliseconds to wait until lamps turn on</param>
		/// <returns>lamp state</returns>
		public LampState IgniteLamps(int timeout)
		{
			// This stays Unknown when neither lamp is off. The method then returns Unknown without
			// waiting.
			LampState lampState = LampState.Unknown;
			try
			{
				EPTrace.Info("Subscribing DetectorTests_WaitForReadyEvent event handler");
				// The handler is subscribed before any ignition command so a ready event that
				// follows quickly is not missed.
				OnEvent += new EventHandler<ComponentDataEventArgs>(DetectorTests_WaitForReadyEvent);
				// The private fields are read directly and do not start state monitoring. They
				// only reflect the device if monitoring was started earlier, as TurnLampsOn does
				// through the properties.
				if (this.m_visLampState == LampState.Off)
				{
					lampState = this.IgniteLamp(LampType.Vis);
					// A rejected ignition ends the method at once, and the other lamp is not
					// ignited.
					if (lampState != LampState.Ignition)
					{
						return lampState;
					}
				}

				if (this.m_uvLampState == LampState.Off)
				{
					lampState = this.IgniteLamp(LampType.UV);
					if (lampState != LampState.Ignition)
					{
						return lampState;
					}
				}

				if (lampState != LampState.Ignition)
				{
					return lampState;
				}

				if (timeout > 0)
				{
					// The wait handle is auto-reset, so a ready event signalled before this call
					// still releases the wait once. A wait that runs out is not treated
					// separately; the lamp states below decide the result.
					this.m_lampIgnitionEventWaitHandle.WaitOne(timeout, true);
					// These states change only through the state monitor events. Without state
					// monitoring they keep their values from before ignition and the result is
					// IgnitionTimedOut.
					if (this.m_visLampState == LampState.Off || this.m_uvLampState == LampState.Off)
					{
						return LampState.IgnitionTimedOut;
					}
					else
					{
						return LampState.On;
					}
				}
				else
				{
					return lampState;
				}
			}
			finally
			{
				EPTrace.Info("Unsubsribing DetectorTests_WaitForReadyEvent event handler");
				// The handler may already have removed itself on the ready event; removing it
				// again here has no effect.
				OnEvent -= new EventHandler<ComponentDataEventArgs>(DetectorTests_WaitForReadyEvent);
			}
		}

		/// <summary>
		/// Turn all lamps on.
		/// </summary>
		/// <remarks>Check in advance with ActCellTag, that the lamps are not locked by the cell tag</remarks>
		public void TurnLampsOn()
		{
			// "0" means ignite without waiting for the ready event.
			TurnLampsOn("0");
		}

		/// <summary>
		/// Turn all lamps on and set the ignition at the given timeout.
		/// </summary>
		/// <param name="timeout">maximum time in seconds to wait until lamps turn on</param>
		/// <remarks>Check in advance with ActCellTag, that the lamps are not locked by the cell tag</remarks>
		public void TurnLampsOn(string timeout)
		{
			EPTrace.Method();
			try
			{
				double timeoutMs = 0;
				// The timeout is parsed with the invariant culture, so "2.5" means 2.5 s
				// regardless of the user's locale.
				if (!double.TryParse(timeout, NumberStyles.Number, CultureInfo.InvariantCulture, out timeoutMs))
				{
					this.TestStatus = TESTSTATUS.Failed;
					return;
				}

				// The properties start state monitoring and query both lamps. IgniteLamps needs
				// that for its post-wait check.
				if (this.VisLampState == LampState.Off || this.UVLampState == LampState.Off)
				{
					// Seconds are converted to ms: "2.5" becomes 2500.
					this.IgniteLamps((int)(timeoutMs * 1000));
				}
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}

		/// <summary>
		/// Starts monitoring tag events
		/// </summary>
		public void StartMonitoringTags()
		{
			this.StartMonitoringCellTags();
			this.StartMonitoringLampTags();
		}

		/// <summary>
		/// Starts monitoring cell tag events
		/// </summary>
		public void StartMonitoringCellTags()
		{
			// if the cell tag monitoring is not active, start it and read the current conditions
			if (!this.m_monitoringCellTags)
			{
				OnEvent += new EventHandler<ComponentDataEventArgs>(CellTagMonitorEventHandler);
				// The flag is set before the query because the CellTagAvailable setter below calls
				// StartMonitoringCellTags again. Setting it afterwards would re-enter this block
				// and subscribe the handler twice.
				m_monitoringCellTags = true;
				LCReplyData readyState = Instrument.SendCommand(ModuleUnderTest, CellTagCommand);
				if (readyState != null && readyState.Type == LCReplyData.ReplyType.ReplyAccepted)
				{
					// Reply code 0 means a tag is attached. Any other code, an error reply or no
					// reply counts as no tag.
					CellTagAvailable = (readyState.CodeNumber == 0) ? true : false;
				}
				else
				{
					CellTagAvailable = false;
				}

				// if there is no cell tag, reset the tag information
				if (!CellTagAvailable)
				{
					var cellTagsData = new CellTagsData(this.PluginData);
					cellTagsData.ResultValues.CellTagAvailable.ValueStr = "0";
				}
			}
		}

		/// <summary>
		/// Starts monitoring lamp tag events
		/// </summary>
		public void StartMonitoringLampTags()
		{
			// if the lamp tag monitoring is not active, start it and read the current conditions
			if (!this.m_monitoringLampTags)
			{
				OnEvent += new EventHandler<ComponentDataEventArgs>(LampTagMonitorEventHandler);
				// The flag is set first for the same re-entry reason as with cell tags: the
				// LampTagAvailable setter calls back into this method.
				m_monitoringLampTags = true;
				LCReplyData readyState = Instrument.SendCommand(ModuleUnderTest, LampTagCommand);
				if (readyState != null && readyState.Type == LCReplyData.ReplyType.ReplyAccepted)
				{
					LampTagAvailable = (readyState.CodeNumber == 0) ? true : false;
				}
				else
				{
					LampTagAvailable = false;
				}
			}
		}

		/// <summary>
		/// Stops monitoring tag events
		/// </summary>
		public void StopMonitoringTags()
		{
			this.StopMonitoringCellTags();
			this.StopMonitoringLampTags();
		}

		/// <summary>
		/// Stops monitoring tag events
		/// </summary>
		public void StopMonitoringCellTags()
		{
			if (m_monitoringCellTags)
			{
				OnEvent -= new EventHandler<ComponentDataEventArgs>(CellTagMonitorEventHandler);
				m_monitoringCellTags = false;
			}
		}

		/// <summary>
		/// Stops monitoring tag events
		/// </summary>
		public void StopMonitoringLampTags()
		{
			if (m_monitoringLampTags)
			{
				OnEvent -= new EventHandler<ComponentDataEventArgs>(LampTagMonitorEventHandler);
				m_monitoringLampTags = false;
			}
		}

		/// <summary>
		/// Start state monitoring <see cref="WHK"/>, and state of lamps.
		/// </summary>
		public void StartMonitoringStates()
		{
			if (!m_monitoringStates)
			{
				OnEvent += new EventHandler<ComponentDataEventArgs>(StateMonitorEventHandler);

				// The ready state is taken once from the state machine. Events then keep it up to
				// date.
				switch(Instrument.GetCommonStateMachines(ModuleUnderTest).ReadySTM)
				{
					case LC1100ReadySTM.Unknown:
						this.m_readyState = ReadyState.Unknown;
						break;
					case LC1100ReadySTM.NotReady:
						this.m_readyState = ReadyState.NotReady;
						break;
					case LC1100ReadySTM.Ready:
						this.m_readyState = ReadyState.Ready;
						break;
				}

				this.m_visLampState = this.GetLampState(LampType.Vis);
				this.m_uvLampState = this.GetLampState(LampType.UV);

				// The flag is set last. A property read during this block starts monitoring again
				// only if the queries here threw.
				m_monitoringStates = true;
			}
		}

		/// <summary>
		/// Stops monitoring <see cref="WHK"/>, and <see cref="VisLampState"/>.
		/// </summary>
		public void StopMonitoringStates()
		{
			if (m_monitoringStates)
			{
				OnEvent -= new EventHandler<ComponentDataEventArgs>(StateMonitorEventHandler);
				m_monitoringStates = false;
			}
		}
		#endregion Preparation Procedures

		#region evaluation
		/// <summary>
		/// Evaluate minimum value of signal.
		/// MeasuredData.Signals["Sample"]
		/// </summary>
		/// <param name="signal"> signal </param>
		/// <param name="resultValue"> result value signal minimum </param>
		public void GetSignalMinimum(DataSignal signal, DataResultValue resultValue)
		{
			EPTrace.Method();
			try
			{
				if (signal != null && signal.YValues != null)
				{
					// A null signal or null Y values give NaN instead of an error. Exceptions from
					// the calculation also give NaN and leave the test status unchanged.
					resultValue.Value = Math.MinArray(signal.YValues);
				}
				else
				{
					resultValue.Value = Double.NaN;
				}
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				resultValue.Value = double.NaN;
			}
		}

		/// <summary>
		/// Evaluate maximum value of signal.
		/// MeasuredData.Signals["Sample"]
		/// </summary>
		/// <param name="signal"> signal </param>
		/// <param name="resultValue"> result value signal maximum </param>
		public void GetSignalMaximum(DataSignal signal, DataResultValue resultValue)
		{
			EPTrace.Method();
			try
			{
				if (signal != null && signal.YValues != null)
				{
					resultValue.Value = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(signal.YValues);
				}
				else
				{
					resultValue.Value = Double.NaN;
				}
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				resultValue.Value = double.NaN;
			}
		}

		/// <summary>
		/// Evaluate mean value of signal.
		/// MeasuredData.Signals["Sample"]
		/// </summary>
		/// <param name="signal"> signal </param>
		/// <param name="resultValue"> result value signal mean </param>
		public void GetSignalMean(DataSignal signal, DataResultValue resultValue)
		{
			EPTrace.Method();
			try
			{
				if (signal != null && signal.YValues != null)
				{
					resultValue.Value = Math.Mean(signal.YValues);
				}
				else
				{
					resultValue.Value = Double.NaN;
				}
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				resultValue.Value = double.NaN;
			}
		}

		/// <summary>
		/// calculate ratio of two result values and save to a third result value
		/// </summary>
		/// <param name="dividend"> result value </param>
		/// <param name="divisor"> result value </param>
		/// <param name="ratio"> ratio result value </param>
		public void GetResultValueRatio(DataResultValue dividend, DataResultValue divisor, DataResultValue ratio)
		{
			EPTrace.Method();
			try
			{
				// When the divisor is 0, the result is infinity signed by the dividend. A dividend
				// of 0 or NaN gives +Infinity, because NaN < 0 is false.
				if (divisor.Value != 0)
				{
					ratio.Value = dividend.Value / divisor.Value;
				}
				else
				{
					ratio.Value = dividend.Value < 0 ? Double.NegativeInfinity : Double.PositiveInfinity;
				}
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				ratio.Value = double.NaN;
			}
		}

		/// <summary>
		/// get Width of signal vales, max - min
		/// </summary>
		/// <param name="signal"> DataSignal </param>
		/// <param name="resultValue"> result value signal width (max - min) </param>
		public void GetSignalWidth(DataSignal signal, DataResultValue resultValue)
		{
			EPTrace.Method();
			try
			{
				if (signal != null && signal.YValues != null)
				{
					resultValue.Value = Math.MaxArray(signal.YValues) - Math.MinArray(signal.YValues);
				}
				else
				{
					resultValue.Value = Double.NaN;
				}
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				resultValue.Value = double.NaN;
			}
		}
		#endregion evaluation

		#region procedures
		#region WLCalibrationG1314AProcedure
		/// <summary>
		/// Wavelength calibration part 1. do wavelength calibration according to the resultValue(WLGap0, WLGap6, WLGapMax)
		/// </summary>
		public void DoWLCalibrationG1314A()
		{
			EPTrace.Method();
			try
			{
				WLCalibrationG1314AData data = new WLCalibrationG1314AData(PluginData);

				LCReplyData replyData = Instrument.SendCommand(
					ModuleUnderTest,
					String.Format(System.Globalization.CultureInfo.InvariantCulture,
						"WCAL {0:g}, {1:g}, {2:g}",
						data.ResultValues.WLGap0, data.ResultValues.WLGap6, data.ResultValues.WLGapMax));
				// Only a normal reply counts as success. A null reply throws, and the generic
				// catch marks the test as an error.
				if (replyData.Type != LCReplyData.ReplyType.ReplyAccepted)
				{
					this.TestStatus = TESTSTATUS.Failed;
				}
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion WLCalibrationG1314AProcedure
		#region WLCalibrationG1315AProcedure
		/// <summary>
		/// Wavelength calibration on the results(AlphaDev, BetaDev)
		/// </summary>
		public void DoWLCalibrationG1315A()
		{
			EPTrace.Method();
			try
			{
				WLCalibrationG1315AData data = new WLCalibrationG1315AData(PluginData);
				// Deviations are sent as thousandths, rounded to the nearest integer: 0.1234
				// becomes 123. Convert.ToInt32 rounds an exact .5 to the even neighbour.
				int iAlphaDev = System.Convert.ToInt32(data.ResultValues.AbsAlphaDev.Value * 1000.0);
				int iBetaDev = System.Convert.ToInt32(data.ResultValues.AbsBetaDev.Value * 1000.0);

				LCReplyData replyData = Instrument.SendCommand(
					ModuleUnderTest,
					String.Format(System.Globalization.CultureInfo.InvariantCulture,
						"WCAL {0:g}, {1:g}", iAlphaDev, iBetaDev));
				
				if (replyData.Type != LCReplyData.ReplyType.ReplyAccepted)
				{
					this.TestStatus = TESTSTATUS.Failed;
				}
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion WLCalibrationG1315AProcedure
		#region WLCalibrationG1362AProcedure
		/// <summary>
		/// Turn VisRatio calibration off.
		/// </summary>
		public void DoCalibrationPreStepsG1362A()
		{
			EPTrace.Method();
			try
			{
				LCReplyData replyData = Instrument.SendCommand(ModuleUnderTest, "ACT:VREC?");
				if (replyData.IsAcceptedCommand)
				{
					// Recalibration is switched off only if it is currently "1". A refused
					// switch-off aborts the test.
					if (replyData.GetStringParam(0).Equals("1"))
					{
						LCReplyData replyVrecData = Instrument.SendCommand(ModuleUnderTest, "VREC 0");
						if (!replyVrecData.IsAcceptedCommand)
						{
							this.TestStatus = TESTSTATUS.AbortedbySystem;
							return;
						}
					}
				}
				else
				{
					this.TestStatus = TESTSTATUS.AbortedbySystem;
				}
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}

		/// <summary>
		/// Setting the nRUI of the detector according to the value entered by the user.
		/// </summary> 
		public void DoWLCalibrationG1362A()
		{
			EPTrace.Method();
			try
			{
				WLCalibrationG1362AData data = new WLCalibrationG1362AData(PluginData);
				double nRUI = data.ResultValues.ActnRIU.Value;

				UICustomInputBox getValue = UICustomInputBox.CreateInLDTStyle();
				getValue.TextBoxDefaultWidth = 70;
				getValue.Text = this.TestXML.NAME_LOCALIZED;
				getValue.Note = "Please enter the calibration setting";

				double low = data.ResultValues.LowLimit.Value; 
				double high = data.ResultValues.HighLimit.Value;
				// The limits are swapped when given in reverse order, so the closed range passed
				// to the input box is always low to high.
				if (low > high) 
				{ 
					low = data.ResultValues.HighLimit.Value; 
					high = data.ResultValues.LowLimit.Value; 
				}
				NumericValue.Range range = new NumericValue.Range(low, high, NumericValue.Range.RangeType.WhiteList);

				getValue.AddTextBox("RID signal", "nRUI",
					System.Convert.ToString(nRUI, System.Globalization.CultureInfo.CurrentCulture),
					range);

				if (DialogResult.OK == getValue.ShowDialog())
				{
					nRUI = Agilent.LabDeviceToolkit.Globalization.StringConvert.ToDouble(getValue.Values[0]);
					data.ResultValues.CalibrationValue.Value = nRUI;

					// double.Equals treats NaN as equal to NaN, so an input that does not convert
					// is caught here. It is stored as the calibration value, but nothing is sent.
					if (!nRUI.Equals(Double.NaN))
					{
						LCReplyData replyData = Instrument.SendCommand(
							ModuleUnderTest,
							String.Format(System.Globalization.CultureInfo.InvariantCulture,
								"NRIU {0:g}", nRUI));

						if (replyData.Type == LCReplyData.ReplyType.ReplyAccepted)
						{
							this.TestStatus = TESTSTATUS.Passed;
						}
						else
						{
							this.TestStatus = TESTSTATUS.Failed;
						}
					}
					else
					{
						this.TestStatus = TESTSTATUS.Failed;
					}
				}
				else
				{
					// Cancelling the dialog aborts the whole test run, not just this step.
					this.TestAutomation.AbortByUser();
				}
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion WLCalibrationG1362AProcedure
		#region WLCalibrationG1315AProcedure
		/// <summary>
		/// calculate Alpha and Beta line from the peak positions in the wavelength spectrum
		/// </summary>
		public void DoCalculateAlphaBetaLine()
		{
			EPTrace.Method();
			try
			{
				WLCalibrationG1315AData data = new WLCalibrationG1315AData(PluginData);
				// Absolute line positions are the fixed reference lines plus the measured
				// deviations: 656.1 + 0.2 = 656.3.
				data.ResultValues.AlphaLine.Value = AlphaLine + data.ResultValues.AlphaDev.Value;
				data.ResultValues.BetaLine.Value = BetaLine + data.ResultValues.BetaDev.Value;
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion WLCalibrationG1315AProcedure
		#region CellTestG1314A
		/// <summary>
		///  CellTestG1314A EvaluateCellTest
		/// </summary>
		public void DoEvaluateCellTestG1314A()
		{
			EPTrace.Method();
			try
			{
				CellTestG1314AData data = new CellTestG1314AData(PluginData);

				// <-- signal to noise
				data.ResultValues.CellTestResult.Value = data.ResultValues.UnfilteredSample.Value
					/ data.ResultValues.UnfilteredReference.Value;
				// -->
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion CellTestG1314A
		#region CellTestG1315A
		/// <summary>
		/// Evaluate the cell test: calc result = sample / reference
		/// MeasuredData.Signals["SpectrumWithCell"], MeasuredData.Signals["SpectrumWithoutCell"]
		/// </summary>
		public void DoEvaluateCellTestG1315A()
		{
			EPTrace.Method();
			try
			{
				CellTestG1315AData data = new CellTestG1315AData(PluginData);
				double[] withoutCell = data.Signals.SpectrumWithoutCell.YValues;
				double[] withCell = data.Signals.SpectrumWithCell.YValues;

				double sumwithoutCell = Math.SumArray(withoutCell);
				data.ResultValues.IntegralWithoutCell.Value = sumwithoutCell;

				double sumSampleCell = Math.SumArray(withCell);
				data.ResultValues.IntegralWithCell.Value = sumSampleCell;

				// The result is the ratio of the summed spectra. An all-zero reference gives
				// Infinity or NaN, not an exception.
				data.ResultValues.CellTestResult.Value = sumSampleCell / sumwithoutCell;
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion CellTestG1315A
		#region CellTestG4212A
		/// <summary>
		/// Evaluate cell test for G4212A. Add low and high from the limits,
		/// if available, to the <paramref name="result"/>.
		/// </summary>
		/// <param name="signalWithoutCell">the spectrum without cell</param>
		/// <param name="signalWithCell">the spectrum with cell</param>
		/// <param name="limit">the test limits</param>
		/// <param name="resultWithoutCell">the test result without cell</param>
		/// <param name="resultWithCell">the test result with cell</param>
		/// <param name="result">the test result</param>
		public void DoEvaluateCellTestG4212A(
			DataSignal signalWithoutCell, DataSignal signalWithCell, DataLimit limit,
			DataResultValue resultWithoutCell, DataResultValue resultWithCell, DataResultValue result)
		{
			EPTrace.Method();

			try
			{
				// The limit is attached before the calculation, so the result carries it even if
				// the calculation throws.
				base.SetResultValueLimit(result, limit);
				CellTestG4212AData data = new CellTestG4212AData(PluginData);
				double[] withoutCell = signalWithoutCell.YValues;
				double[] withCell = signalWithCell.YValues;

				double sumwithoutCell = Math.SumArray(withoutCell);
				resultWithoutCell.Value = sumwithoutCell;

				double sumSampleCell = Math.SumArray(withCell);
				resultWithCell.Value = sumSampleCell;

				result.Value = sumSampleCell / sumwithoutCell;
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion CellTestG4212A
		#region DarkCurrentTestG1315A
		/// <summary>
		/// Does regression, calc mean min and max.
		/// MeasuredData.Signals["DarkCurrentSpectrum"]
		/// </summary>
		public void DoEvaluateDarkCurrentTestG1315A()
		{
			EPTrace.Method();
			try
			{
				DarkCurrentTestG1315AData data = new DarkCurrentTestG1315AData(PluginData);
				double[] currentSpectrum = data.Signals.DarkCurrentSpectrum.YValues;

				data.ResultValues.DarkCurrentMin.Value = Math.MinArray(currentSpectrum);
				data.ResultValues.DarkCurrentAvg.Value = Math.Mean(currentSpectrum);
				data.ResultValues.DarkCurrentMax.Value = Math.MaxArray(currentSpectrum);

				// The regression uses the real x axis from X_START and X_STEP, so the slope is per
				// x unit, not per point.
				double[] xValue = Agilent.LabDeviceToolkit.LC.Data.Convert.NewEquidistantDoubleArray(
					data.Signals.DarkCurrentSpectrum.TestXmlItem.X_START,
					data.Signals.DarkCurrentSpectrum.TestXmlItem.X_STEP,
					currentSpectrum.Length);

				double slope = 0.0;
				double intercept = 0.0;
				double MSE = 0.0;
				Math.LinFit(xValue, currentSpectrum, out slope, out intercept, out MSE);

				data.ResultValues.DarkCurrentSlope.Value = slope;
				data.ResultValues.DarkCurrentIntercept.Value = intercept;
				data.ResultValues.DarkCurrentMSE.Value = MSE;
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion DarkCurrentTestG1315A
		#region FilterTestG1315A
		/// <summary>
		/// Filter test, G7115A_Filter signal at 240 nm (pos = 210)
		/// MeasuredData.Signals["FilterTestSpectrum.XML"]
		/// </summary>
		public void DoEvaluateFilterTestG1315A()
		{
			EPTrace.Method();
			try
			{
				FilterTestG1315AData data = new FilterTestG1315AData(PluginData);

				// Takes the single point at index 210, so the spectrum needs at least 211 points.
				data.ResultValues.FilterTestResult.Value = data.Signals.FilterTestSpectrum.YValues[210];
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion FilterTestG1315A
		#region HolmiumOxideTestG1315A
		/// <summary>
		/// Does 4 cubic spline interpolation around 361, 418.9, 453.7, 536.7 nm
		/// MeasuredData.Signals["HolmiumOxideTestSpectrum.XML"]
		/// </summary>
		public void DoEvaluateHolmiumOxideTestG1315A()
		{
			EPTrace.Method();
			try
			{
				HolmiumOxideTestG1315AData data = new HolmiumOxideTestG1315AData(PluginData);
				double[] testSpectrum = data.Signals.FilterTestSpectrum.YValues;

				// X_START is truncated to an integer before it is used as the wavelength offset.
				int X_START = (int)data.Signals.FilterTestSpectrum.TestXmlItem.X_START;
				double X_STEP = data.Signals.FilterTestSpectrum.TestXmlItem.X_STEP;
				// The spline is built on point indices 0..n-1. CalculatePeakValue converts
				// wavelengths into these indices.
				double[] xData = Agilent.LabDeviceToolkit.LC.Data.Convert.NewEquidistantDoubleArray(0.0, 1.0, testSpectrum.Length);
				double[] xSpline = Math.Spline(xData, testSpectrum, 0, 0);

				data.ResultValues.HolmiumDev1.Value = CalculatePeakValue(
					361.0, xData, testSpectrum, xSpline, 4, X_START, X_STEP);
				data.ResultValues.HolmiumDev2.Value = CalculatePeakValue(
					418.9, xData, testSpectrum, xSpline, 4, X_START, X_STEP);
				// This peak uses a window of 2 on each side; the other three use 4.
				data.ResultValues.HolmiumDev3.Value = CalculatePeakValue(
					453.7, xData, testSpectrum, xSpline, 2, X_START, X_STEP);
				data.ResultValues.HolmiumDev4.Value = CalculatePeakValue(
					536.7, xData, testSpectrum, xSpline, 4, X_START, X_STEP);
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion HolmiumOxideTestG1315A
		#region IntensityTestG1314A
		/// <summary>
		/// Does evaluation of min max avg.
		/// MeasuredData.Signals["IntensityTestSpectrum.XML"]
		/// </summary>
		public void DoEvaluateIntensityTestG1314A()
		{
			EPTrace.Method();
			try
			{
				IntensityTestG1314AData data = new IntensityTestG1314AData(PluginData);
				double[] testSpectrum = data.Signals.IntensityTestSpectrum.YValues;

				data.ResultValues.IntensityMin.Value = Math.MinArray(testSpectrum);
				data.ResultValues.IntensityAvg.Value = Math.Mean(testSpectrum);
				data.ResultValues.IntensityMax.Value = Math.MaxArray(testSpectrum);
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion IntensityTestG1314A
		#region IntensityTestG1315A
		/// <summary>
		/// Does evaluation.
		/// MeasuredData.Signals["InsityTestSpectrum.XML"]
		/// </summary>
		public void DoEvaluateIntensityTestG1315A()
		{
			EPTrace.Method();
			try
			{
				IntensityTestG1315AData data = new IntensityTestG1315AData(PluginData);
				double[] testSpectrum = data.Signals.InsityTestSpectrum.YValues;

				// The highest index used is 760, so the spectrum needs at least 761 points. The
				// windows overlap at their borders, for example 510 appears in Max2 and Max3.
				data.ResultValues.IntensityTestMin1.Value = Math.MinArray(testSpectrum, 0, 30);
				data.ResultValues.IntensityTestMin2.Value = Math.MinArray(testSpectrum, 31, 160);
				data.ResultValues.IntensityTestMin3.Value = Math.MinArray(testSpectrum, 161, 310);
				data.ResultValues.IntensityTestMin4.Value = Math.MinArray(testSpectrum, 311, 760);
				data.ResultValues.IntensityTestMax1.Value = Math.MaxArray(testSpectrum, 0, 160);
				data.ResultValues.IntensityTestMax2.Value = Math.MaxArray(testSpectrum, 510, 760);
				data.ResultValues.IntensityTestMax3.Value = Math.MaxArray(testSpectrum, 410, 510);
				data.ResultValues.SpecIntegral.Value = Math.SumArray(testSpectrum);
				data.ResultValues.UVIntegral.Value = Math.SumArray(testSpectrum, 0, 159);
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion IntensityTestG1315A
		#region IntensityTestG4212A
		/// <summary>
		/// Does evaluation.
		/// MeasuredData.Signals["InsityTestSpectrum.XML"]
		/// </summary>
		public void DoEvaluateIntensityTestG4212A()
		{
			EPTrace.Method();
			try
			{
				IntensityTestG4212AData data = new IntensityTestG4212AData(PluginData);
				double[] testSpectrum = data.Signals.InsityTestSpectrum.YValues;
                // The spectrum is cut to 451 points, or padded with zeros, and written back to the
                // signal before evaluation. All indices below stay within 0..450.
                Array.Resize(ref testSpectrum, 451);
                data.Signals.InsityTestSpectrum.TestXmlItem.SetDataPointsY(testSpectrum);

				data.ResultValues.IntensityTestMin1.Value = Math.MinArray(testSpectrum, 0, 30);
				data.ResultValues.IntensityTestMin2.Value = Math.MinArray(testSpectrum, 31, 160);
				data.ResultValues.IntensityTestMin3.Value = Math.MinArray(testSpectrum, 161, 310);
				data.ResultValues.IntensityTestMin4.Value = Math.MinArray(testSpectrum, 311, 450);
				data.ResultValues.IntensityTestMax1.Value = Math.MaxArray(testSpectrum, 0, 160);
				data.ResultValues.IntensityTestMax2.Value = Math.MaxArray(testSpectrum, 161, 310);
				data.ResultValues.IntensityTestMax3.Value = Math.MaxArray(testSpectrum, 311, 450);
				data.ResultValues.SpecIntegral.Value = Math.SumArray(testSpectrum);
				data.ResultValues.UVIntegral.Value = Math.SumArray(testSpectrum, 0, 159);
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion IntensityTestG4212A
		#region IntensityTestG7151A
		/// <summary>
		/// Does evaluation.
		/// MeasuredData.Signals["InsityTestSpectrum.XML"]
		/// </summary>
		public void DoEvaluateIntensityTestG7151A()
		{
			EPTrace.Method();
			try
			{
				IntensityTestG7151AData data = new IntensityTestG7151AData(PluginData);
				double[] testSpectrum = data.Signals.InsityTestSpectrum.YValues;
                // The Y values are written back unchanged.
                data.Signals.InsityTestSpectrum.TestXmlItem.SetDataPointsY(testSpectrum);

				data.ResultValues.IntensityTestMin1.Value = Math.MinArray(testSpectrum, 0, 30);
				data.ResultValues.IntensityTestMin2.Value = Math.MinArray(testSpectrum, 31, 160);
				data.ResultValues.IntensityTestMin3.Value = Math.MinArray(testSpectrum, 161, 310);
				data.ResultValues.IntensityTestMin4.Value = Math.MinArray(testSpectrum, 311, 410);
				data.ResultValues.IntensityTestMax1.Value = Math.MaxArray(testSpectrum, 0, 160);
				// Max3 uses points up to 490 before the array is shortened, so the spectrum needs
				// at least 491 points.
				data.ResultValues.IntensityTestMax3.Value = Math.MaxArray(testSpectrum, 410, 490);
				// Only the integrals are limited to the first 411 points; the min and max values
				// above used the full spectrum.
				Array.Resize(ref testSpectrum, 411);
				data.ResultValues.SpecIntegral.Value = Math.SumArray(testSpectrum);
				data.ResultValues.UVIntegral.Value = Math.SumArray(testSpectrum, 0, 159);
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion IntensityTestG7151A
		#region SlitTestG1315A
		/// <summary>
		/// Slov slit premeter test
		/// MeasuredData.Signals["SlitTestSpectrum.XML"]
		/// </summary>
		/// <param name="signal"> measured signal </param>
		/// <param name="factor1"> Slit-factor 1 based on ESmin 535 and ERmin 470 </param>
		/// <param name="factor2"> Slit-factor 2 based on ESmin 535 and ERmax 470 </param>
		/// <param name="factor3"> Slit-factor 3 based on ESmax 535 and ERmin 470 </param>
		/// <param name="factor4"> Slit-factor 4 based on ESmax 535 and ERmax 470 </param>
		/// <param name="limit"> the test limits </param>
		/// <param name="result"> half-width of test </param>
		/// <param name="result1"> Slit-factor 1 based on ESmin 535 and ERmin 470 </param>
		/// <param name="result2"> Slit-factor 2 based on ESmin 535 and ERmax 470 </param>
		/// <param name="result3"> Slit-factor 3 based on ESmax 535 and ERmin 470 </param>
		/// <param name="result4"> Slit-factor 4 based on ESmax 535 and ERmax 470 </param>
		public void DoEvaluateSlitTestG1315A(
			DataSignal signal, 
			DataTestValue factor1, DataTestValue factor2, DataTestValue factor3, DataTestValue factor4,
			DataLimit limit,
			DataResultValue result, DataResultValue result1, DataResultValue result2, DataResultValue result3, DataResultValue result4)
		{
			EPTrace.Method();
			try
			{
				double[] resultValues = signal.YValues;

				// Both bounds start at 1.0, so the result is 1.0 when no factor has an expected
				// value, and otherwise never falls on the near side of 1.0.
				double minRatioN = 1.0;
				double maxRatioN = minRatioN;

				//calc the four ratios of neighbouring values and add them to the ResultValues.
				int i = 0;
				// Uses YValues[0] to [4]: each ratio is a value divided by its right-hand
				// neighbour. Fewer than 5 points throws and marks the test as an error.
				CalcNormalizedSlitRatio(resultValues[i], resultValues[i + 1], factor1, result1, ref minRatioN, ref maxRatioN);
				i++;
				CalcNormalizedSlitRatio(resultValues[i], resultValues[i + 1], factor2, result2, ref minRatioN, ref maxRatioN);
				i++;
				CalcNormalizedSlitRatio(resultValues[i], resultValues[i + 1], factor3, result3, ref minRatioN, ref maxRatioN);
				i++;
				CalcNormalizedSlitRatio(resultValues[i], resultValues[i + 1], factor4, result4, ref minRatioN, ref maxRatioN);

				SetResultValueLimit(result, limit);
				// Whichever normalized ratio lies farther from 1.0 becomes the result. Min 0.9 and
				// max 1.05 gives 0.9.
				if (System.Math.Abs(minRatioN - 1.0) > System.Math.Abs(maxRatioN - 1.0))
				{
					result.Value = minRatioN;
				}
				else
				{
					result.Value = maxRatioN;
				}

			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}

		/// <summary>
		/// Calculates one slit ratio and updates the normalized minimum and maximum.
		/// DoEvaluateSlitTestG1315A supporter
		/// </summary>
		/// <param name="value1"> Slit-factor parameter 1 </param>
		/// <param name="value2"> Slit-factor parameter 2 </param>
		/// <param name="factor"> DataTestValue </param>
		/// <param name="ratio"> Slit-factor </param>
		/// <param name="minRatioNormalized"> normalized Slit-factor min </param>
		/// <param name="maxRatioNormalized"> normalized Slit-factor max </param>
		private static void CalcNormalizedSlitRatio(
			double value1, double value2, 
			DataTestValue factor,
			DataResultValue ratio, ref double minRatioNormalized, ref double maxRatioNormalized)
		{
			double expectedRatio = 0.0;
			if (factor != null && factor.TestXmlItem != null)
			{
				// A missing or unparsable expected value leaves 0. That factor then only fills its
				// own ratio result and is kept out of the min/max.
				double.TryParse(factor.TestXmlItem.VALUEVAL, NumberStyles.Number, CultureInfo.InvariantCulture, out expectedRatio);
			}

			//calculation is: ESmax / ERmax
			double actualRatio = Double.MaxValue;
			// A zero divisor makes the ratio double.MaxValue. Normalizing it gives a value near 0,
			// which then dominates the minimum.
			if (value2 != 0.0)
			{
				actualRatio = value1 / value2;
			}

			if (ratio != null)
			{
				ratio.Value = actualRatio;
			}
			if (expectedRatio != 0.0)
			{
				double ratioN = 0.0;
				if (actualRatio != 0.0)
				{
					// Expected divided by actual, as an absolute value: expected 2.0 and actual
					// 1.6 give 1.25. An actual ratio of 0 gives 0.
					ratioN = System.Math.Abs(expectedRatio / actualRatio);
				}
				minRatioNormalized = System.Math.Min(minRatioNormalized, ratioN);
				maxRatioNormalized = System.Math.Max(maxRatioNormalized, ratioN);
			}
		}
		#endregion SlitTestG1315A
		#region SpectralFlatnessTestG1315A
		/// <summary>
		/// Does evaluation of spectralflatness test at 200 - 400 nm
		/// MeasuredData.Signals["ScanTestSpectrum.XML"]
		/// </summary>
		public void DoEvaluateSpectralFlatnessTestG1315A()
		{
			EPTrace.Method();
			try
			{
				SpectralFlatnessTestG1315AData data = new SpectralFlatnessTestG1315AData(PluginData);
				double[] testSpectrum = data.Signals.ScanTestSpectrum.YValues;

				data.ResultValues.SpectralFlatnessTestResult.Value = Math.MaxArray(testSpectrum) - Math.MinArray(testSpectrum);
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion SpectralFlatnessTestG1315A
		#region WLAccuracyTestG1321A
		/// <summary>
		/// Does evaluation of wavelength accuracy
		/// MeasuredData.Signals["Exitation_XML"], MeasuredData.Signals["Empt_XML"]
		/// </summary>
		public void DoEvaluateWLAccuracyTestG1321A()
		{
			EPTrace.Method();
			try
			{
				WLAccuracyTestG1321AData data = new WLAccuracyTestG1321AData(PluginData);
				// peak value #1
				double[] exitationSpectrum = data.Signals.EX_Spectrum.YValues;
				int X_START = (int)data.Signals.EX_Spectrum.TestXmlItem.X_START;
				double X_STEP = data.Signals.EX_Spectrum.TestXmlItem.X_STEP;
				double[] exitationData = Agilent.LabDeviceToolkit.LC.Data.Convert.NewEquidistantDoubleArray(0.0, 1.0, exitationSpectrum.Length);
				// Both spectra use the same scheme: a spline over point indices, then a peak
				// search ±5 around the target wavelength.
				double[] exitationSpline = Math.Spline(exitationData, exitationSpectrum, 0, 0);
				data.ResultValues.WCALEx.Value = CalculatePeakValue(
					350.0, exitationData, exitationSpectrum, exitationSpline, 5, X_START, X_STEP);

				// peak value #2
				double[] emissionSpectrum = data.Signals.EM_Spectrum.YValues;
				int emissionX_START = (int)data.Signals.EM_Spectrum.TestXmlItem.X_START;
				double emissionX_STEP = data.Signals.EM_Spectrum.TestXmlItem.X_STEP;
				double[] emissionData = Agilent.LabDeviceToolkit.LC.Data.Convert.NewEquidistantDoubleArray(0.0, 1.0, emissionSpectrum.Length);
				double[] emissionSpline = Math.Spline(emissionData, emissionSpectrum, 0, 0);
				data.ResultValues.WCALEm.Value = CalculatePeakValue(
					397.0, emissionData, emissionSpectrum, emissionSpline, 5, emissionX_START, emissionX_STEP);
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (NullReferenceException)
			{
				// no signal available
				this.TestResult.SET_COMMENT = Strings.WLAccuracyTest_NoSignalAvailable;
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}
		#endregion WLAccuracyTestG1321A
		#region Other
		/// <summary>
		/// Interpreting ResultValue(chLampTypeReply) and setting ResultValue(chRatioReplyResRateMax)
		/// </summary>
		/// <param name="lampType"> Lamp Type </param>
		/// <param name="lampTypeReply"> Lamp Type Reply </param>
		public void DoSetLampType(DataResultValue lampType, DataResultValue lampTypeReply)
		{
			EPTrace.Method();
			try
			{
				// Only the replies "0", "1", "3" and "4" set a text. Any other reply leaves the
				// lamp type result unchanged.
				switch (lampTypeReply.ValueStr)
				{
					case "0":
						lampType.ValueStrLocalized = Strings.LampTypeMode0;
						break;
					case "1":
						lampType.ValueStrLocalized = Strings.LampTypeMode1;
						break;
					case "3":
						lampType.ValueStrLocalized = Strings.LampTypeMode3;
						break;
					case "4":
						lampType.ValueStrLocalized = Strings.LampTypeMode4;
						break;
					default:
						//do nothing
						break;
				}
			}
			catch (EnhancedLCPluginException lcpe)
			{
				lcpe.UpdateTestStatus(this);
				this.TestStatus = TESTSTATUS.Failed;
			}
			catch (Exception ex)
			{
				EPTrace.Error(ex.Message);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}

		/// <summary>
		/// Reset all wavelengths on G1314E to 300 nm if 2nd wavelength is still 301 nm to make previous test work properly
		/// (For G2212A because its extra lamp ignition filter wheel makes the Intensity test work only correctly if the 1st
		/// wavelength is 300 nm i.e. the lamp ignition filter is a 300 nm high-cut-off filter)
		/// </summary>
		public void DoResetWavelength()
		{
			try
			{
				LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "SIG1?");
				if (reply != null && reply.IsAcceptedCommand)
				{
					string cmd = "";
					int wavelength = (int)reply.GetDoubleParam(0);
					// Above 300 the first signal is set to 300; otherwise to 301. Either way, the
					// value read back is then restored in the same command string.
					if (wavelength > 300)
					{
						cmd = "SIG1 300; SIG1 " + reply.Reply;
					}
					else
					{
						cmd = "SIG1 301; SIG1 " + reply.Reply;
					}
					reply = Instrument.SendCommand(ModuleUnderTest, cmd);

					if (reply != null && reply.IsAcceptedCommand)
					{
						EPTrace.InstrumentReply(reply.Reply);
					}
				}
			}
			catch (Exception ex)
			{
				EPTrace.TraceLine(ex.Message, EPTraceLevels.Error);
			}
		}

		/// <summary>
		/// Updates the cell tag date attribute to prevent data control due to the 
		/// automatic reset of liquid tag intensity values.
		/// </summary>
		public void DoUpdateCellTag()
		{
			try
			{
				// Seconds are counted from 1 Jan 1970 using local time (DateTime.Now), not UTC.
				// The int cast holds until the count exceeds int.MaxValue.
				TimeSpan t = DateTime.Now.Subtract(new DateTime(1970, 1, 1));
				string cmd = "CELL:PASS " + ((int)t.TotalSeconds);

				// execute command
				LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, cmd);

				if (reply != null)
				{
					EPTrace.InstrumentReply(reply.ToString());
				}
			}
			catch (Exception ex)
			{
				EPTrace.TraceLine(ex.Message, EPTraceLevels.Error);
			}
		}

		/// <summary>
		/// Updates the lamp tag date and intensity attribute.
		/// </summary>
		/// <param name="signalIntensity">the lamp intensity signal</param>
		public void DoUpdateLampTag(DataSignal signalIntensity)
		{
			try
			{
				// init lamp intensity to 0 for safety
				int valMaxIntensity = 0;

				// find the maximum intensity (needed for evaluation of the lamp intensity signal)
				if (signalIntensity != null && signalIntensity.YValues != null)
				{
					if (signalIntensity.YValues.Length > 0)
					{
						double[] values = signalIntensity.YValues;
						// The maximum is truncated to an int. With no signal, or an empty one, 0
						// is sent.
						valMaxIntensity = (int)Math.MaxArray(values);

					}
				}

				// compute the number of seconds since 1.1.1970
				TimeSpan t = DateTime.Now.Subtract(new DateTime(1970, 1, 1));
				// Example command: "LAMP:PASS 1700000000,52341", that is seconds, then maximum
				// intensity.
				string cmd = "LAMP:PASS " + ((int)t.TotalSeconds) + "," + valMaxIntensity;

				// execute command
				LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, cmd);
				if (reply != null)
				{
					EPTrace.InstrumentReply(reply.ToString());
				}
			}
			catch (Exception ex)
			{
				EPTrace.TraceLine(ex.Message, EPTraceLevels.Error);
			}
		}

		/// <summary>
		/// Gives the (LC1100) module time to return to readystate
		/// </summary>
		public void DoWaitUntilAbortingFinished()
		{
			// The string is parsed as whole seconds by the overload below.
			this.DoWaitUntilAbortingFinished("60");
		}
		#endregion Other
		#endregion procedures

		/// <summary>
		/// Gives the (LC1100) module time to return to readystate for the given number of seconds
		/// </summary>
		private void DoWaitUntilAbortingFinished(string timeout)
		{
			// Without a module under test, no command can be sent. The test is marked as an error
			// immediately.
			if (this.ModuleUnderTest == null)
			{
				this.TestResult.SET_COMMENT = Strings.InternalErrorModuleUnderTestIsNull;
				this.TestStatus = TESTSTATUS.Failed;
				return;
			}

			int toMax;
			// The timeout must be a whole number of seconds. Text such as "1.5" fails the test.
			if (!int.TryParse(timeout, out toMax))
			{
				this.TestStatus = TESTSTATUS.Failed;
				return;
			}

			// The value arrives in seconds, so 30 becomes 30000 ms. Inputs above 2147483 overflow
			// int.
			toMax = toMax * 1000;		// convert to ms

			try
			{
				LCReplyData readyState = Instrument.SendCommand(ModuleUnderTest, "act:nrdy?");
				if (readyState != null)
				{
					EPTrace.InstrumentReply(readyState.ToString());
					LCEventData pcRdy = Instrument.LookupStateMachine(ModuleUnderTest, "Start");
					bool notReady = false;
					if (pcRdy != null)
					{
						System.Diagnostics.Debug.WriteLine("ReadyState: " + pcRdy.Code);
						// 0x0081 is 129 decimal, the same code as the ready event awaited below.
						// Any other "Start" state code counts as not ready without looking at the
						// reply.
						notReady = (pcRdy.CodeNumber != 0x0081);
					}

					if (!notReady)
					{
						// This parse throws if the reply is not a plain integer. The catch below
						// then marks the test as an error.
						int nrdy = int.Parse(readyState.Reply);
						// 2^7 = 128: bit 7 of the not-ready word decides. For example, 130 (128+2)
						// is not ready, and 2 is ready.
						notReady = (nrdy & (int)System.Math.Pow(2, 7)) > 0;
					}
					if (notReady)
					{
						// A null return means the ready event did not arrive within toMax ms.
						LCEventData lcEventData = Instrument.WaitForEvent(ModuleUnderTest, toMax, false, new String[] { "00129" }); //EVENT: Condition changed to Readystate
						if (lcEventData == null)
						{
							this.TestResult.SET_COMMENT = Strings.DetectorDidNotBecomeReadyInTime;
							this.TestStatus = TESTSTATUS.Failed;
						}
					}
				}
			}
			catch (Exception ex)
			{
				EPTrace.TraceLine(ex.Message, EPTraceLevels.Error);
				this.TestStatus = TESTSTATUS.Failed;
			}
		}

		/// <summary>
		/// Gets the embedded resource manager.
		/// </summary>
		protected override ResourceManager EmbeddedResources
		{
			get
			{
				return TestDefs.ResourceManager;
			}
		}

		/// <summary>
		/// Gets a collection of strings resource managers.
		/// </summary>
		protected override Collection<ResourceManager> ResourceStringManagers
		{
			get
			{
				Collection<ResourceManager> managers = base.ResourceStringManagers;
				// Inserted at index 0 so this plugin's strings come ahead of the base managers.
				managers.Insert(0, Strings.ResourceManager);
				return managers;
			}
		}

		#region Event handlers 
		/// <summary>
		/// An event handler that updates the instrument ready state and lamp states
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">the component event data</param>
		private void StateMonitorEventHandler(object sender, ComponentDataEventArgs e)
		{
			if (e.Data is LCEventData)
			{
				LCEventData eventdata = (LCEventData)e.Data;

				switch (eventdata.EventType)
				{
					case "ES":
						switch (eventdata.CodeNumber)
						{
							// Codes 108 and 109 drive the ready state. Only the codes with an
							// assignment below change the lamp fields; the others are accepted and
							// ignored.
							case 108:               //EVENT: NOT READY							
								m_readyState = ReadyState.NotReady;
								break;
							case 109:               //EVENT: READY
								m_readyState = ReadyState.Ready;
								break;
							case 7090:              //EVENT: VIS lamp is turned off 
								break;
							case 7200:              //EVENT: VIS lamp error 
								break;
							// Codes 1023 and 1024 switch the Vis lamp state on and off.
							case 1023:
								m_visLampState = LampState.On;
								break;
							case 1024:
								m_visLampState = LampState.Off;
								break;
							case 7400:              //EVENT: UV lamp Ignition 
								m_uvLampState = LampState.Ignition;
								break;
							case 7401:              //EVENT: UV lamp short-time Ignition 
								break;
							case 7402:              //EVENT: UV lamp long-time Ignition 
								break;
							case 7403:              //EVENT: UV lamp is turned off 
								m_uvLampState = LampState.Off;
								break;
							case 7404:              //EVENT: UV lamp is turned on 
								m_uvLampState = LampState.On;
								break;
							case 7405:              //EVENT: UV lamp Error 
								break;
							case 7406:              //EVENT: UV lamp is warming up 
								m_uvLampState = LampState.Warmup;
								break;
						}
						break;
				}
			}
		}

		/// <summary>
		/// An event handler that monitors changes in cell tag ready for
		/// @CellTagAvailable.
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">the component event data</param>
		private void CellTagMonitorEventHandler(object sender, ComponentDataEventArgs e)
		{
			if (e.Data is LCEventData)
			{
				LCEventData eventdata = (LCEventData)e.Data;

				switch (eventdata.EventType)
				{
					case "EV":
						switch (eventdata.CodeNumber)
						{
							// Either of the two codes counts as a valid tag. Assigning the
							// property rereads the tag only if availability actually changes.
							case 1178:
							case 1179:
								this.EPTrace.TraceLine("Valid cell tag: triggering read", EPTraceLevels.Info);
								CellTagAvailable = true;
								break;
							case 1180:
								this.EPTrace.TraceLine("Lost cell tag: resetting", EPTraceLevels.Info);
								CellTagAvailable = false;
								break;
						}
						break;
				}
			}
		}

		/// <summary>
		/// An event handler that monitors changes in the lamp tag ready for
		/// @LampTagAvailable.
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">the component event data</param>
		private void LampTagMonitorEventHandler(object sender, ComponentDataEventArgs e)
		{
			if (e.Data is LCEventData)
			{
				LCEventData eventdata = (LCEventData)e.Data;

				switch (eventdata.EventType)
				{
					case "EV":
						switch (eventdata.CodeNumber)
						{
							// Either of the two codes counts as a valid lamp tag. Assigning the
							// property rereads the tag only if availability actually changes.
							case 1181:
							case 1182:
								this.EPTrace.TraceLine("Valid lamp tag: triggering read", EPTraceLevels.Info);
								LampTagAvailable = true;
								break;
							case 1183:
								this.EPTrace.TraceLine("Lost lamp tag: resetting", EPTraceLevels.Info);
								LampTagAvailable = false;
								break;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Event handler to monitor lamp ignition
		/// triggered when ES 109 takes place (Event Status Register)
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">the component event data</param>
		private void DetectorTests_WaitForReadyEvent(
			object sender, ComponentDataEventArgs e)
		{
			if (e.Data is LCEventData)
			{
				LCEventData eventData = (LCEventData)e.Data;
				if (eventData.EventType == "ES" && eventData.CodeNumber == 109)
				{
					EPTrace.Info("Ready event received, signal EventWaitHandle");
					// The handler removes itself after the first ready event, so later ready
					// events do not set the handle again.
					m_lampIgnitionEventWaitHandle.Set();
					OnEvent -= new EventHandler<ComponentDataEventArgs>(DetectorTests_WaitForReadyEvent);
				}
			}
		}
		#endregion Event handlers 
		#region Supporter

		/// <summary>
		/// Get state of lamp type.
		/// </summary>
		/// <param name="lampType">lamp type (UV/Vis lamp)</param>
		/// <returns>lamp state</returns>
		private LampState GetLampState(LampType lampType)
		{
			try
			{
				// The enum values index this array: UV=0 selects "ACT:LAMP?" and Vis=1 selects
				// "ACT:VIS?". The array order must follow LampType.
				string cmd = LampStateCommands[(int)lampType];

				EPTrace.InstrumentCommand(cmd);
				LCReplyData replyData = Instrument.SendCommand(ModuleUnderTest, cmd);
				if (replyData != null && replyData.IsAcceptedCommand)
				{
					EPTrace.InstrumentReply(replyData.Reply);
					// Only the replies "0", "1" and "2" map to states. Anything else, a rejected
					// command or an exception gives NotAvailable.
					switch (replyData.Reply)
					{
						case "0":
							return LampState.Off;
						case "1":
							return LampState.On;
						case "2":
							return LampState.Ignition;
					}
				}
			}
			catch (Exception ex)
			{
				EPTrace.TraceLine(ex.Message, EPTraceLevels.Error);
			}
			return LampState.NotAvailable;
		}

		/// <summary>
		/// Ignite lamp type.
		/// </summary>
		/// <param name="lampType">lamp type (UV/Vis lamp)</param>
		/// <returns>lamp state</returns>
		private LampState IgniteLamp(LampType lampType)
		{
			try
			{
				// The enum indexes this array too: UV=0 selects "LAMP 1" and Vis=1 selects "VIS
				// 1".
				string cmd = LampIgnitionCommands[(int)lampType];

				EPTrace.InstrumentCommand(cmd);
				LCReplyData replyData = Instrument.SendCommand(ModuleUnderTest, cmd);
				if (replyData != null && replyData.IsAcceptedCommand)
				{
					EPTrace.InstrumentReply(replyData.Reply);
					// An accepted command only means ignition has started. Whether the lamp comes
					// on is known from later events.
					return LampState.Ignition;
				}
			}
			catch (Exception ex)
			{
				EPTrace.TraceLine(ex.Message, EPTraceLevels.Error);
			}
			return LampState.IgnitionRejected;
		}

		/// <summary>
		/// Reads the given tag.
		/// </summary>
		/// <param name="isTagAvailable">true, if the tag is attached</param>
		/// <param name="tagCommand">the tag command</param>
		/// <param name="tagPrefix">the tag prefix for the result names</param>
		/// <param name="resultValueIDs">the result names</param>
		private void ReadTag(bool isTagAvailable, string tagCommand, string tagPrefix, string[] resultValueIDs)
		{
			try
			{
				DataResultValue availableProperty = this.PluginData.ResultValues[tagPrefix + "Available"];
				// Without an "...Available" result for this prefix, nothing is recorded and no
				// item is read.
				if (availableProperty != null)
				{
					EPTrace.Info("Tag available: " + isTagAvailable.ToString());
					if (isTagAvailable)
					{
						availableProperty.Value = 1.0;
					}
					else
					{
						availableProperty.Value = 0.0;
					}

					DataResultValue monitoringProperty = this.PluginData.ResultValues[tagPrefix + "Monitoring"];
					// Items are read only when monitoring is the text "true" or a number of at
					// least 1. Any other value just records availability.
					if (monitoringProperty.ValueStr.ToLower() == "true" || monitoringProperty.Value >= 1.0)
					{
						EPTrace.Info("Tag monitoring enabled");
						if (isTagAvailable)
						{
							try
							{
								int resultValueBitMask = 0;
								if (monitoringProperty.ValueStr.ToLower() == "true")
								{
									// "true" selects every item. For the 8 cell items the mask is
									// 2^8-1 = 255; for the 9 lamp items it is 2^9-1 = 511.
									resultValueBitMask = (int)System.Math.Pow(2, resultValueIDs.Length) - 1;
								}
								else
								{
									// A numeric monitoring value is taken as the mask itself. Bit
									// i selects item i of the list, so 5 reads only items 0 and 2.
									resultValueBitMask = (int)monitoringProperty.Value;
								}
								this.ReadTagItems(tagCommand, tagPrefix, resultValueIDs, resultValueBitMask);
							}
							catch (Exception ex)
							{
								EPTrace.TraceLine(ex.Message, EPTraceLevels.Error);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				EPTrace.TraceLine(ex.Message, EPTraceLevels.Error);
			}
		}

		/// <summary>
		/// Reads the tags specified by their names.
		/// </summary>
		/// <param name="tagCommand">the tag command, i.e. CELL:INFO? or LAMP:INFO?</param>
		/// <param name="tagPrefix">the tag prefix, i.e. "CellTag" or "LampTag"</param>
		/// <param name="resultValueNames">the names of the results</param>
		/// <param name="bitMask">bit i set, if item i shall be read</param>
		private void ReadTagItems(
			string tagCommand, string tagPrefix, string[] resultValueNames, int bitMask)
		{
			// read the tag
			LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, tagCommand);
			if (reply != null && reply.Type == LCReplyData.ReplyType.ReplyAccepted)
			{
				if (!string.IsNullOrEmpty(reply.Reply))
				{
					// The reply is a comma-separated list whose positions must line up with the
					// order of CellTagItems or LampTagItems. Fields are split on every comma, so a
					// comma inside a field would shift all later items.
					string[] itemValues = reply.Reply.Split(new char[] { ',' });
					// The loop shifts the mask right once per item. It stops at the end of the
					// reply, at the end of the name list, or as soon as no selected bits remain.
					// Reply fields beyond the name list are ignored.
					for (int i = 0; i < itemValues.Length && i < resultValueNames.Length && bitMask > 0; i++, bitMask >>= 1)
					{
						// check if current item shall be read
						if ((bitMask & 0x01) == 0)
						{
							// item shall not be read
							continue;
						}

						string resultValueName = tagPrefix + resultValueNames[i];
						EPTrace.Info("  ReadTag " + resultValueName);
						if (this.PluginData.ResultValues.ContainsKey(resultValueName))
						{
							EPTrace.Info("  ReadTag " + resultValueName + ": " + itemValues[i].TrimStart());
							// Only leading blanks left after the comma split are removed. Names
							// with no matching result value are skipped silently.
							this.PluginData.ResultValues[resultValueName].ValueStr = itemValues[i].TrimStart();
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads the cell name from the instrument.
		/// </summary>
		private string ReadCellName()
		{
			string tagCommand = "CELL:NAME?";
			LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, tagCommand);
			if (reply != null && reply.Type == LCReplyData.ReplyType.ReplyAccepted)
			{
				if (!string.IsNullOrEmpty(reply.Reply))
				{
					return reply.Reply;
				}
			}

			return null;
		}

		/// <summary>
		/// Raises the CellTagFound event.
		/// </summary>
		private void OnCellTagFound()
		{
			if (this.CellTagFound != null)
			{
				this.CellTagFound(this, null);
			}
		}

		/// <summary>
		/// Raises the CellTagLost event.
		/// </summary>
		private void OnCellTagLost()
		{
			if (this.CellTagLost != null)
			{
				this.CellTagLost(this, null);
			}
		}

		/// <summary>
		/// Raises the CellTagChange event.
		/// </summary>
		/// <param name="available">true, iff a cell tag is attached</param>
		private void OnCellTagChange(bool available)
		{
			if (this.CellTagChange != null)
			{
				this.CellTagChange(this, new TagChangedEventArgs(available));
			}
		}

		/// <summary>
		/// Raises the LampTagFound event.
		/// </summary>
		private void OnLampTagFound()
		{
			if (this.LampTagFound != null)
			{
				this.LampTagFound(this, null);
			}
		}

		/// <summary>
		/// Raises the LampTagLost event.
		/// </summary>
		private void OnLampTagLost()
		{
			if (this.LampTagLost != null)
			{
				this.LampTagLost(this, null);
			}
		}

		/// <summary>
		/// Raises the LampTagChange event.
		/// </summary>
		/// <param name="available">true, iff a lamp tag is attached</param>
		private void OnLampTagChange(bool available)
		{
			if (this.LampTagChange != null)
			{
				this.LampTagChange(this, new TagChangedEventArgs(available));
			}
		}

		/// <summary>
		/// calculate peak position use interpolation of cspline interpolation
		/// </summary>
		/// <param name="targetWaveLength">target WaveLenght</param>
		/// <param name="x">X array</param>
		/// <param name="y">Y array</param>
		/// <param name="y2">Y2 array</param>
		/// <param name="spawningDataWindow">target wavelength span range</param>
		/// <param name="wavelengthOffset">wavelength offset</param>
		/// <param name="resolution">wavelength step of the spectrum</param>
		/// <returns>deviation of the peak position from the target wavelength</returns>
		protected double CalculatePeakValue(double targetWaveLength, double[] x, double[] y, double[] y2, int spawningDataWindow, int wavelengthOffset,  double resolution)
		{
			EPTrace.Method();

			// The dense grid spans the window on both sides of the target plus one, at 100 points
			// per unit. With window 4 and resolution 1.0: (4*2+1)*100/1 + 1 = 901 samples.
			int arraySize = (int)((spawningDataWindow * 2 + 1) * 100 / resolution) + 1;
			// The window start is truncated to a whole number. For target 361.0 and window 4 it is
			// 357; for 418.9 it is (int)414.9 = 414.
			int spawningDataStart = (int)(targetWaveLength - spawningDataWindow);
			// This converts the start wavelength into an index into the spectrum, because the
			// spline's x axis is the point index (0, 1, 2, ...), not the wavelength. With start
			// 357, offset 190 and step 1.0 the index is 167.
			int spawningWavelength = (int)((spawningDataStart - wavelengthOffset) / resolution);

			double[] yResult = new double[arraySize];

			for (int i = 0; i < arraySize; i++)
			{
				// Each sample sits 0.01 index units after the previous one. With resolution 1.0
				// the 901 samples cover indices 167.00 to 176.00.
				yResult[i] = Math.SpInterp(x, y, y2, spawningWavelength + (i / 100.0));
			}

			double maxPeakValue = Math.MaxArray(yResult);
			// The signal name uses the truncated target wavelength, so 418.9 looks up
			// "Interpolated418" and 536.7 looks up "Interpolated536".
			string peakName = "Interpolated" + ((int)targetWaveLength).ToString("0", CultureInfo.InvariantCulture);

			// Each target wavelength needs its own matching "Interpolated..." signal in the plugin
			// data. Otherwise the whole evaluation fails with this exception.
			if (!PluginData.Signals.ContainsKey(peakName))
			{
				throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlSignalNotFound", peakName);
			}
			PluginData.Signals[peakName].AddYValues(yResult);
			// The result is the deviation of the interpolated maximum from the target.
			// Array.IndexOf returns the first sample equal to the maximum, so a flat top resolves
			// to its left edge. Example: start 357, maximum at sample 400, resolution 1.0 gives
			// 357 + 4.00 - 361 = 0.0. Maximum at sample 430 gives +0.3.
			return (double)(spawningDataStart) + (Array.IndexOf(yResult, maxPeakValue) / 100.0) * resolution - targetWaveLength;
		}
		#endregion Supporter
	}
}
