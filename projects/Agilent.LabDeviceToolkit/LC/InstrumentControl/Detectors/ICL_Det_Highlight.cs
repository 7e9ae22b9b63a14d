using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
	/// <summary>
	/// The orginial Highlight Detector
	/// Also supports spectras as result
	/// </summary>
	[ReflectionModule2ClassMapping("[GK]7121[AB]|[GK]1321[ABC]")]
	public class ICL_Det_Highlight : ICL_Det_FLD
	{
		#region Internal variables
		internal const string SCAN_EXCITATION_CMD = "STRS -17";
		internal const string SCAN_EMISSION_CMD = "STRS -18";
		internal const string SCAN_EXCITATION_CMD_NOSPECTRA = "STRS -26";
		internal const string SCAN_EMISSION_CMD_NOSPECTRA = "STRS -27";
		internal const string SCAN_LAMP_CMD = "STRS -19";
		internal const string SCAN_3D_CMD = "STRS -20";
		const int FLASH_FREQUENCY_SPECTRA_HZ = 74;
		private ScanHandle scanHandle;
		private Timer progressTimer;
		private object scanHandleLock = new object();
		private AutoResetEvent scanCompleteWaiter = new AutoResetEvent(false);
		#endregion
		/// <summary>
		/// Delegate to be implemented by clients that want to react when a scan has completed successfully
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="result"></param>
		public delegate void ScanCompleteHandler(object sender, ScanResult result);
		/// <summary>
		/// Delegate to be implemented by clients that want to react when a scan has failed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="state"></param>
		/// <param name="ex"></param>
		public delegate void ScanFailedHandler(object sender, ScanState state, Exception ex);
		/// <summary>
		/// Event will be raised when a scan has successfully finished
		/// </summary>
		public event ScanCompleteHandler ScanComplete;
		public event ScanFailedHandler ScanFailed;

		/// <summary>
		/// </summary>
		/// <param name="devDrv"></param>
		/// <param name="mod"></param>
		internal ICL_Det_Highlight(IIxteVexDevDrv devDrv, LC1100Module mod) : base(devDrv, mod)
		{
		}

		/// <summary>
		/// Configures acquisition delay time behavior.
		/// All charge accumulated when the xenon flash lamp is on will be discarded during the acquisition delay time.
		/// In Multi-Wavelength-Extended/-Highlight Detectors the second lamp must be on for internal calibration.
		/// </summary>
		public AcquisitionDelayMode AcquisitionDelayMode
		{
			get
			{
				int retVal = SendCommand<int>("AMOD?", 0);
				switch (retVal)
				{
					case 0: return AcquisitionDelayMode.FLUORESCENCE;
					case 1: return AcquisitionDelayMode.PHOSPHORESCENCE;
					case 2: return AcquisitionDelayMode.CHEMOLUMINESCENCE;
					default: return AcquisitionDelayMode.UNKNOWN;
				}
			}
			set
			{
				switch (value)
				{
					case AcquisitionDelayMode.FLUORESCENCE:
						SendCommand( "AMOD 0");
						break;
					case AcquisitionDelayMode.PHOSPHORESCENCE:
						SendCommand("AMOD 1");
						break;
					case AcquisitionDelayMode.CHEMOLUMINESCENCE:
						SendCommand("AMOD 2");
						break;
				}
			}
		}

		public LampState Lamp
		{
			get
			{
				int retVal = SendCommand<int>("ACT:LAMP?", 0);
				switch (retVal)
				{
					case 0:
						return LampState.OFF;
					case 1:
						return LampState.ON;
					case 2:
						return LampState.WARMUP;
				}
				return LampState.UNKNOWN;
			}
			set
			{
				switch (value)
				{
					case LampState.ON:
						SendCommand("LAMP 1");
						break;
					case LampState.OFF:
						SendCommand("LAMP 0");
						break;
					default:
						throw new InvalidOperationException("Can´t set lamp to " + value.ToString() + " only ON and OFF is allowed!");
				}
			}
		}

		/// <summary>
		/// Gets and sets phototmultiplier gain
		/// Use instead of 'GAIN' prefix to distinguish more clearly from MWD commands
		/// from: Catalog of ICL_FLD SCPI commands for Highlight FLD, v20180306
		/// </summary>
		public int PhotomultiplierGain
		{
			get { return SendCommand<int>("PMT?", 0); }
			set { SendCommand("PMT " + value.ToString(CultureInfo.InvariantCulture)); }
		}

		/// <summary>
		/// Use an optical flow cell in combination with this detector for fluorescence measurement?
		/// from: Catalog of ICL_FLD SCPI commands for Highlight FLD, v20180306
		/// </summary>
		public bool CellRequired
		{
			get { return SendCommand<int>("NDCL?", 0) == 1; }
			set { SendCommand("NDCL " + (value ? "1" : "0")); }
		}

        public AcquisitionModeParameters AcquisitionModeParameters
		{
			get
			{
                SendCommand("ACQM?");
                return new AcquisitionModeParameters();
            }
			set
			{
                int acqModFLD = 0;
                switch (value.AcquisitionMode)
                {
                    case AcquisitionMode.OFF: acqModFLD = 0; break;
                    case AcquisitionMode.MULTI_EXCITATION_WL: acqModFLD = 1; break;
                    case AcquisitionMode.MULTI_EMSSION_WL: acqModFLD = 2; break;
                }
                if ((acqModFLD != 0) && !this.HasSpectra)
                {
                    Log("Ignoring acquisition mode " + acqModFLD + " and setting it to 0 as this Detector does not support spectras!");
                    acqModFLD = 0;       //just set the acquisition mode to off as the FLD can´t collect spectras    
                }
                if (this.ModuleID.Substring(1).StartsWith("1321A"))
                {
                    SendCommand("MMOD " + acqModFLD.ToString(CultureInfo.InvariantCulture));
                    SendCommand("LECO " + (value.EconomyMode ? "1" : "0"));
                    SendCommand("PKWD " + value.PeakWidth.ToString(CultureInfo.InvariantCulture));
                    SendCommand("DRAT " + value.PeakWidth.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LCReplyData repDataAP;
                    if (IsNucleus)
                    {
                        repDataAP = SendCommand("ACQM " + acqModFLD.ToString(CultureInfo.InvariantCulture) + "," +
                                            (value.EconomyMode ? "1" : "0") + ","
                                            + value.PeakWidth.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        repDataAP = SendCommand("ACQM " + acqModFLD.ToString(CultureInfo.InvariantCulture) + "," +
                                            (value.EconomyMode ? "1" : "0") + ","
                                            + value.PeakWidth.ToString(CultureInfo.InvariantCulture) + ","
                                            + value.PeakWidth.ToString(CultureInfo.InvariantCulture));
                    }
                    Log("SET Acquisition Mode complete: " + repDataAP.Reply);
                }
			}
		}

		/// <summary>
		/// Configures baseline behavior
		/// from: Catalog of ICL_FLD SCPI commands for Highlight FLD, v20180306
		/// </summary>
		public BaselineBehaviour BaselineBehaviour
		{
			get
			{
				int retVal = SendCommand<int>("ACT:BBEH?", 0);
				switch (retVal)
				{
					case 0: return BaselineBehaviour.APPEND;
					case 1: return BaselineBehaviour.FREE;
					case 2: return BaselineBehaviour.ZERO;
					default: return BaselineBehaviour.UNKNOWN;
				}
			}
			set
			{
				switch (value)
				{
					case BaselineBehaviour.APPEND:
						SendCommand("BBEH 0");
						break;
					case BaselineBehaviour.FREE:
						SendCommand("BBEH 1");
						break;
					case BaselineBehaviour.ZERO:
						SendCommand("BBEH 2");
						break;
				}
			}
		}

		/// <summary>
		/// blocking method that will execute the given scan and block until the scan has been successfully finished.
		/// See also StartScanAsync()
		/// </summary>
		/// <param name="parameters">scan parameters to be used for the scan</param>
		/// <returns></returns>
		public ScanResult PerformScan(ScanParameters parameters)
		{
			scanCompleteWaiter.Reset();
			StartScanAsync(parameters);
			scanCompleteWaiter.WaitOne();
			lock (scanHandleLock)
			{
				if (scanHandle != null)
				{
					switch (scanHandle.State)
					{
						case ScanState.FINISHED:
							return scanHandle.Result;
						case ScanState.ABORTED:                           
							return null;
						case ScanState.FAILED:
							throw scanHandle.Exception;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// This method returns true if the currently connected FLD module type supports spectras,
		/// which is every supported module but the G1321C.
		/// </summary>
		public bool HasSpectra
		{
			get
			{
				//all but G1321C currently are supporting spectras.
				return !this.ModuleID.Substring(1).StartsWith("1321C");
			}

		}

		/// <summary>
		/// returns true if this instruments instruments ModuleID indicates it is an Highlight2 because 
		/// they need special attention with the grating when scanning. 
		/// </summary>
		public bool IsHighlight2
        {
			get
            {
				return this.ModuleID.Substring(1).StartsWith("7121");   //From the Feature Set (FS) #1 of D/HighLight2 Modules, G7121[BA]/2 (FLD) Modules
            }
        }

		internal string GetScanCommand(ScanType scanType)
		{
			switch (scanType)
			{
				case ScanType.EXCITATION:
					if (HasSpectra)
						return SCAN_EXCITATION_CMD;
					else
						return SCAN_EXCITATION_CMD_NOSPECTRA;
				case ScanType.EMISSION:
					if (HasSpectra)
						return SCAN_EMISSION_CMD;
					else
						return SCAN_EMISSION_CMD_NOSPECTRA;
				case ScanType.LAMP_CHARACTERISTIC:
					return SCAN_LAMP_CMD;
				case ScanType.SCAN_3D:
					return SCAN_3D_CMD;
			}
			throw new Exception("Unknown ScanType!");
		}

		/// <summary>
		/// method that makes the required device calls to start a scan and after everything has been "initialized" properly it will return directly. 
		/// The given parameters in the <paramref name="scanParameters"/> will be used.
		/// Intended to be called by clients that need to react on events.
		/// After the returned ScanHandle has been put into state ScanState.IN_PROGRESS it is safe to call some 
		/// ICL_Det_FLD methods for retrieving / controlling parameters for example AbortScan() to abort the current scan.
		/// If the desired ScanState.IN_PROGRESS state is not reached after some reasonable timeout in would also be safe to close all channels and abort.
		/// For Blocking execution use <see cref="PerformScan(ScanParameters)"/>
		/// </summary>
		/// <param name="scanParameters"></param>
		/// <returns></returns>
		public ScanHandle StartScanAsync(ScanParameters scanParameters)
		{
			lock (scanHandleLock)
			{
				//check scan handle state
				if (scanHandle != null)
				{
					switch (scanHandle.State)
					{
						case ScanState.FAILED:
						case ScanState.FINISHED:
						case ScanState.ABORTED:
							break;
						default:
							throw new InvalidOperationException("Can´t start scan while scan already in progress!");
					}
				}
				scanHandle = new ScanHandle(this);  //assign a new handle with an initial state to the shandle
				try
				{

				//calculate the total number of points to be scanned
				ScanParameters2D scanParams2D;
				if (scanParameters is ScanParameters2D)
				{
					scanParams2D = scanParameters as ScanParameters2D;
					switch (scanParams2D.ScanType)
					{
						case ScanType.EXCITATION:
						case ScanType.EMISSION:
							// Point count used only for the time-based progress estimate, e.g. 200
							// to 400 nm at 2 nm with 3 samples gives ((400-200)+2)*3/2 = 303
							// points.
							scanHandle.NumberOfPointsToScan = (int)((((scanParams2D.StopWavelengthNm - scanParams2D.StartWavelengthNm) + 2) * scanParams2D.Samples / scanParams2D.StepSizeNm));
							break;
						case ScanType.LAMP_CHARACTERISTIC:
							// Lamp characteristic scans are counted as a fixed 1001 points per
							// sample, independent of the wavelength range.
							scanHandle.NumberOfPointsToScan = (1001) * scanParams2D.Samples;
							break;
					}
					// On Nucleus modules one SCAN_READY ends the whole scan, so only one pending
					// sample is tracked; otherwise each sample is a separate run restarted on
					// SCAN_STOP.
					if (this.IsNucleus)
					{
						scanHandle.SamplesLeft = 1;
					}
					else
					{
						scanHandle.SamplesLeft = scanParameters.Samples;
					}
				}

			scanHandle.Parameters = scanParameters;
				TimeTable tt = new TimeTable(this);

				// The current time table is saved here and written back in ScanFinished, because
				// the scan programming below overwrites the method.
				scanHandle.TimeTableBackup = tt.Entries;
				tt.Clear();

				//do the programming of the variables
				LoadDefaultMethod();
				PhotomultiplierGain = scanParameters.PhotomultiplierGain;

				//default settings that shouldnt be changed in the scan..
				AcquisitionDelayMode = scanParameters.AcquisitionDelayMode;
				SendCommand("SFIL 0,0");
				SendCommand("SFIT 0");

				if (!HasSpectra)
				{
					//these are settings for the G1321B 
					SendCommand("EMST 4");
					SendCommand("EXST 4");
					SendCommand("STPT 1.00");
				}
				SendCommand("LMOD 0");      //SIMple Mode helps debugging...when set to 1 it will spit out lots of interesting informational codes
				SendCommand("LREF 0");

				//set callback for the data_received..
				DevDrv.DataReceived += _DevDrv_DataReceived;

				// Nucleus modules deliver raw data on the "RAWD" channel, others on "RD"; the scan
				// cannot proceed without this channel.
				if (!DevDrv.OpenChannel(LcModule, IsNucleus ? "RAWD" : "RD"))     //in arkle RD was split into RD (for scancontrol) and RAWD (you guessed it for raw data)
				{
					throw new Exception("Unable to open rawdata channel!");
				}

				if (IsNucleus)
				{
					SendCommand("RESULT:SCAN:SET");
					SendCommand("RAWD:SCANSTOR:SET");
				}
				else
				{
					// Resetting raw data also produces a record of type 0x04, which the data
					// handler ignores.
					SendCommand("RAWD:RSET"); //reset rawdata... this also triggers record typ 0x04, we can safely ignore that one..
					if (!HasSpectra)
					{
						SendCommand("RAWS 0");  
						SendCommand("RAWF 0,4");
					}
					SendCommand("RAWD:STRT");
				}


				LCReplyData repData = null;

				//switch the lamp on..
				Lamp = LampState.ON;

				if (scanParameters is ScanParameters2D)
				{
					//set rawdata type on module here..depending on what scan has to be performed..
					var scanParams = scanParameters as ScanParameters2D;

					scanHandle.Result = new ScanResult2D();

					// Highlight2 modules take all samples as one bunched scan, so the sample count
					// is sent to the module before the wavelengths are programmed.
					if (IsHighlight2)
					{
						//from Catalog of ICL_FLD SCPI commands for Highlight FLD, v20180306
						SendCommand("~SCAN:BUNCH " + scanParameters.Samples.ToString(CultureInfo.InvariantCulture));   //get one spectra for each of the required scans
					}

					switch (scanParameters.ScanType)
					{
						case ScanType.EXCITATION:
							SendCommand("EM1 1," + scanParams.ComplementaryStaticWavelengthNm.ToString("0",CultureInfo.InvariantCulture));
							SendCommand("EXSC " + scanParams.StartWavelengthNm.ToString("0",CultureInfo.InvariantCulture) + "," + scanParams.StopWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams.StepSizeNm.ToString("0", CultureInfo.InvariantCulture));

							if (!HasSpectra)
							{
								SendCommand("EXSP " + scanParams.StartWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams.StopWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams.StepSizeNm.ToString("0", CultureInfo.InvariantCulture));
							}
							// Assigning this property sends the acquisition mode to the module; on
							// modules without spectra the setter forces the mode back to 0.
							AcquisitionModeParameters = new AcquisitionModeParameters()
							{
								AcquisitionMode = AcquisitionMode.MULTI_EXCITATION_WL,
								EconomyMode = false,
								PeakWidth = 0
							};   //NI scan is required
							break;
						case ScanType.EMISSION:

							SendCommand("EX1 1," + scanParams.ComplementaryStaticWavelengthNm.ToString("0", CultureInfo.InvariantCulture));
							SendCommand("EMSC " + scanParams.StartWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams.StopWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams.StepSizeNm.ToString("0", CultureInfo.InvariantCulture));

							if (!HasSpectra)
							{
								SendCommand("EMSP " + scanParams.StartWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams.StopWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams.StepSizeNm.ToString("0", CultureInfo.InvariantCulture));
							}
							AcquisitionModeParameters = new AcquisitionModeParameters()
							{
								AcquisitionMode = AcquisitionMode.MULTI_EMSSION_WL,
								EconomyMode = false,
								PeakWidth = 0
							}; 					//NI scan is required..
							break;

						case ScanType.LAMP_CHARACTERISTIC:
							SendCommand("EXSC " + scanParams.StartWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams.StopWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams.StepSizeNm.ToString("0", CultureInfo.InvariantCulture));
							AcquisitionModeParameters = new AcquisitionModeParameters()
							{
								AcquisitionMode = AcquisitionMode.MULTI_EXCITATION_WL,
								EconomyMode = false,
								PeakWidth = 0
							};					//NI scan is required..
							break;
					}

					//give the module time to process and wait for it to get ready...

					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));
					// The module must be ready before the Highlight2 grating check and again
					// before the scan command, or the start is rejected.
					WaitForReady();

					if (IsHighlight2)
                    {
						//from Catalog of ICL_FLD SCPI commands for Highlight FLD, v20180306
						//On D/HighLight2 Modules, check the Multi Wavelength State Machine after the SCANBUNCH command and make sure the device switches to Multi Wavelength Scan Wait
						int i = 0;
						// Either of these codes means the grating has settled in multi wavelength
						// scan wait; any other code keeps the loop polling.
						int[] stableGratingAchievedFeedback = { 6652, 6653 }; //Multi Wavelength Scan With and Without Resolution Control observed states respectively
						while (true)
                        {
							LCEventData ledFLD = LookupStateMachine("FLDMultiWavelength");

							if (stableGratingAchievedFeedback.Contains(ledFLD.CodeNumber))
                            {
								break;      //Module is in stable state, escape the while loop
                            }
							else if (i > 80) //Module didn`t achieve a stable state in within 20 sec.
                            {
								throw new Exception("Grating did not enter a stable Scan Mode (EV 6652 or EV 6653) within 20 seconds!");
							}
							else
                            {
								Log("Spin wait for new grating state");
								System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(250));
								++i;
							}

						}


					}


					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));
					WaitForReady();
					// The reply is checked after the 2D/3D branches; an ERROR reply throws while
					// the new handle is already stored.
					repData = SendCommand(GetScanCommand(scanParameters.ScanType));



					if (progressTimer != null)
					{
						progressTimer.Dispose();
					}
					// Progress is estimated from elapsed time every 500 ms, starting one second
					// after the scan command.
					progressTimer = new Timer(ProgressTimerTick,null,1000,500);
				}
				else  if (scanParameters is ScanParameters3D)
				{
					// 3D scans are only programmed on Nucleus modules.
					if (!IsNucleus)
					{
						throw new NotSupportedException("3D Scan is not supported on Leonardo based modules yet");
			}
					ScanParameters3D scanParams3D = scanParameters as ScanParameters3D;

					scanHandle.Result = new ScanResult3D();
					//set rawdata type on module here..depending on what scan has to be performed..
					SendCommand("~SCAN:FULL3D 1");
					SendCommand("EXSC " + scanParams3D.ExcitationStartWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams3D.ExcitationStopWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams3D.ExcitationStepSizeNm.ToString("0", CultureInfo.InvariantCulture));
					SendCommand("EMSC " + scanParams3D.EmissionStartWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams3D.EmissionStopWavelengthNm.ToString("0", CultureInfo.InvariantCulture) + "," + scanParams3D.EmissionStepSizeNm.ToString("0", CultureInfo.InvariantCulture));
					AcquisitionModeParameters = new AcquisitionModeParameters()
					{
						AcquisitionMode = AcquisitionMode.MULTI_EXCITATION_WL,
						EconomyMode = false,
						PeakWidth = 0
					};					//NI scan is required..
								//give the module time to process and wait for it to get ready...
					WaitForReady();
					repData = SendCommand(GetScanCommand(scanParameters.ScanType));
				}

				if (repData != null)
				{
					if (repData.Type == LCReplyData.ReplyType.ReplyError)
					{
						throw new Exception("Can´t start scan: " + repData.Code + " (" + repData.CodeDescriptionLocalized + ")");
					}
				}
				}
				catch (Exception ex)
				{
					scanHandle.State = ScanState.FAILED;
					scanHandle.Exception = ex;
					ScanFinished();
					throw;
				}
			}

			return scanHandle;
		}

		/// <summary>
		/// issues the appropriate command in a seperate thread to stop the current scan.
		/// </summary>
		/// <param name="handle"></param>
		public void AbortScan(ScanHandle handle)
		{
			Thread stopScanThread = new Thread(AbortWorker) { IsBackground = true, Name = "Scan Abort Worker" };
			stopScanThread.Start();
		}

		public override void Dispose()
		{
			base.Dispose();
			DevDrv.DataReceived -= _DevDrv_DataReceived;
		}

		/// <summary>
		/// Runs on a background thread so the caller is not blocked by STOP; the handle is marked
		/// ABORTED before ScanFinished so the state is not overwritten with FINISHED.
		/// </summary>
		private void AbortWorker()
		{
			SendCommand("STOP");
			lock (scanHandleLock)
			{
				if (scanHandle != null)
				{
					scanHandle.State = ScanState.ABORTED;
					ScanFinished();
				}
			}
		}

		private void CopyScanParametersToResult()
		{
			Log("CopyScanParametersToResult()");
			if (scanHandle.Result is ScanResult2D)
			{
				(scanHandle.Result as ScanResult2D).ScanParameters = (ScanParameters2D)scanHandle.Parameters;
			}
			else if (scanHandle.Result is ScanResult3D)
			{
				(scanHandle.Result as ScanResult3D).ScanParameters = (ScanParameters3D)scanHandle.Parameters;
			}
		}

		/// <summary>
		/// Single exit point for every scan outcome: unhooks the data handler, stops the progress
		/// timer, restores the time table, raises exactly one of ScanComplete or ScanFailed and
		/// releases PerformScan.
		/// </summary>
		private void ScanFinished()
		{
			Log("ScanFinished()");
			//clean up callback
			DevDrv.DataReceived -= _DevDrv_DataReceived;
			if (progressTimer != null)
			{
				progressTimer.Dispose();
				progressTimer = null;
		}
			//restore time table backup
			lock (scanHandleLock)
			{
				if (scanHandle != null)
				{
					if (scanHandle.TimeTableBackup != null)
					{
						TimeTable tt = new TimeTable(this);
						tt.Entries = scanHandle.TimeTableBackup;
					}
					// Only a scan that was not aborted or failed is promoted to FINISHED here.
					if (scanHandle.State != ScanState.ABORTED && scanHandle.State  != ScanState.FAILED)
					{
						scanHandle.State = ScanState.FINISHED;
					}
					switch (scanHandle.State)
					{
						case ScanState.FINISHED:
							ScanComplete?.Invoke(this, scanHandle.Result);
							break;
						case ScanState.ABORTED:
						case ScanState.FAILED:
							ScanFailed?.Invoke(this, scanHandle.State, scanHandle.Exception);
							break;
					}
				}
			}
			// Signalled outside the lock so a PerformScan caller waiting here can then take the
			// lock and read the result.
			scanCompleteWaiter.Set();
		}

		/// <summary>
		/// Drives the scan state machine from incoming raw data records; any exception thrown
		/// inside marks the scan FAILED and ends it through ScanFinished.
		/// </summary>
		private void _DevDrv_DataReceived(object sender, ComponentDataEventArgs e)
		{
			try
			{
				if (e.DataType == typeof(LCSignalData))         //look for Signal Data
				{
					LCSignalData lcse = e.Data as LCSignalData;
					Log(lcse.RecordType.ToString() + " Record");
            		switch (lcse.RecordType)                            //retrieve Record Type from known members of the LCSignalData class (here: LCSignalDataBase.RecordTypes
					{
						case LCSignalDataBase.RecordTypes.SPS_PAR_ARG_UPDATE:
							break;
						case LCSignalDataBase.RecordTypes.PAR_ARG_UPDATE:
							break;
						case LCSignalDataBase.RecordTypes.TEMP_SCRATCH_OPERATION:
							break;
						case LCSignalDataBase.RecordTypes.STPT2_ENABLE:
							break;
						case LCSignalDataBase.RecordTypes.DATA_SYNC_RECORD:             //initiates devDrv.ConfirmDataRecord on Leonardo , ON Nucleus it is no record but a handshake (EVENT SIGNAL_SYNC 12) that is to be sent in reply.
							// On Nucleus the scan start time is taken from the sync record; other
							// modules take it from NEW_REFERENCE_TAKEN.
							if (IsNucleus)
							{
								lock (scanHandleLock)
								{
									if (scanHandle != null)
									{
										scanHandle.ScanStartTimeUTC = DateTime.UtcNow;
									}
								}
							}
							break;
						case LCSignalDataBase.RecordTypes.NEW_REFERENCE_TAKEN:          //initiates devDrv.ConfirmDataRecord on Leonardo , ON Nucleus it is no record but a handshake (EVENT SIGNAL_SYNC 14) that is to be sent in reply.
							if (!IsNucleus)
							{
								lock (scanHandleLock)
								{
									// scanHandle is dereferenced here before the null check below,
									// so this path requires a handle to exist.
									if (scanHandle.State != ScanState.IN_PROGRESS)  //this is not really necessary..
									{
										if (scanHandle != null)
										{
											scanHandle.ScanStartTimeUTC = DateTime.UtcNow;
										}
										CopyScanParametersToResult();
										scanHandle.State = ScanState.IN_PROGRESS;
										// LastStartSamplesLeft records the sample count at run
										// start so a run that ends without any spectrum can be
										// detected.
										scanHandle.LastStartSamplesLeft = scanHandle.SamplesLeft;
									}
								}
							}
							break;
						case LCSignalDataBase.RecordTypes.DARK_REFERENCE:               //initiates devDrv.ConfirmDataRecord  No Data in (scaledDataPoints)
							break;
						case LCSignalDataBase.RecordTypes.ScanStart:                   //initiates devDrv.ConfirmDataRecord  No Data in (scaledDataPoints)
							lock (scanHandleLock)
							{
								if (scanHandle != null)
								{
									CopyScanParametersToResult();
									scanHandle.State = ScanState.IN_PROGRESS;
									scanHandle.LastStartSamplesLeft = scanHandle.SamplesLeft;
								}
							}
							break;
						case LCSignalDataBase.RecordTypes.ScanData:			//in scaledDataPoints vid LCSignalData type 
							lock (scanHandleLock)
							{
								if (scanHandle != null)
								{
									// Spectra that arrive before SCAN_START or
									// NEW_REFERENCE_TAKEN, or after the scan ended, are dropped.
									if (scanHandle.State != ScanState.IN_PROGRESS)
									{
										Log("Received ScanData outside of run, ignoring!");
										return;
									}
									if (this.scanHandle.Result is ScanResult2D)
									{
										// Extra spectra beyond the requested sample count are
										// ignored so they do not distort the average.
										if (scanHandle.SamplesLeft <= 0)
										{
											Log("Already got number of required samples ignoring ScanRecord");
											return;
										}
										scanHandle.BunchBuckets.Add(new List<double>(lcse.ScaledDataPoints));
										scanHandle.SamplesLeft--;

										// The result is re-averaged after every spectrum, so Data
										// always holds the mean of all spectra received so far.
										UpdateResult2D();
										(scanHandle.Result as ScanResult2D).ScanParameters = new ScanParameters2D()
										{
											AcquisitionDelayMode = scanHandle.Parameters.AcquisitionDelayMode,
											ComplementaryStaticWavelengthNm = (scanHandle.Parameters as ScanParameters2D).ComplementaryStaticWavelengthNm,
											PhotomultiplierGain = scanHandle.Parameters.PhotomultiplierGain,
											Samples = scanHandle.Parameters.Samples,
											ScanType = scanHandle.Parameters.ScanType,
											StartWavelengthNm = lcse.ScanDataInfo.WavelengthFirst / 1000,
											StopWavelengthNm = lcse.ScanDataInfo.WavelengthLast / 1000,
											StepSizeNm = lcse.ScanDataInfo.WavelengthStep / 1000
										};
									}
									else if (this.scanHandle.Result is ScanResult3D)
									{
											(scanHandle.Result as ScanResult3D).Data.Add(new List<double>(lcse.ScaledDataPoints));
											var scanParams = scanHandle.Parameters as ScanParameters3D;
											// Integer division: 200 to 600 nm at 5 nm gives 80
											// steps, and each received row adds 1.25 percent.
											var numberOfExcitationSteps = (int)(scanParams.ExcitationStopWavelengthNm - scanParams.ExcitationStartWavelengthNm) / (int)scanParams.ExcitationStepSizeNm;
											scanHandle.ProgressPercent = (100.0 / numberOfExcitationSteps) *  (scanHandle.Result as ScanResult3D).Data.Count;
										}
									}
							}
							break;
						case LCSignalDataBase.RecordTypes.ScanStop:							//at the moment for Leonardo we use available samples (Notuse=0 or + , Notuse=Samples remaining)
							//NOTE: seems this doesnt work anymore after FLD Firmware has been updated to latest revision. Now once the module has completed the run we see a ERR 802, Next Run not possible.
							if (!IsNucleus)
							{
								lock (scanHandleLock)
								{
									if (scanHandle != null && scanHandle.State == ScanState.IN_PROGRESS)
									{
										Log("Waiting for device to be ready after scan");
										// Fixed 15 second pause before polling readiness, then the
										// state is checked again because an abort may have
										// happened during the wait.
										Monitor.Exit(scanHandleLock);
										try
										{
											System.Threading.Thread.Sleep(TimeSpan.FromSeconds(15));
											WaitForReady();
										}
										finally
										{
											Monitor.Enter(scanHandleLock);
										}

										if (scanHandle.State != ScanState.IN_PROGRESS)
										{
											Log("Scan handle state changed during waiting for ready to a non IN_PROGRESS state ignoring event!");
											return;
										}
										if (scanHandle.SamplesLeft > 0)
										{
											// An unchanged sample count since this run started
											// means the run produced no spectrum, which is treated
											// as a failure.
											if (scanHandle.LastStartSamplesLeft == scanHandle.SamplesLeft)
											{
												throw new Exception("No spectrums received during scan procedure");
											}
											Log(scanHandle.SamplesLeft.ToString(CultureInfo.InvariantCulture) + " scans remaining, starting next scan");
											// Non-Nucleus modules take one sample per run, so the
											// scan command is reissued until SamplesLeft reaches
											// zero.
											LCReplyData repData = SendCommand(GetScanCommand(scanHandle.Parameters.ScanType));
											if (repData != null)
											{
												if (repData.Type == LCReplyData.ReplyType.ReplyError)
												{
													// 708 means the run was aborted; the exception
													// routes through the catch block and marks the scan
													// FAILED.
													if (repData.CodeNumber == 708) //5267 Power Failed..7010 Module has te be switched on...8000 Cell off... 
													{
														//708 RUN_ABORTED 
														Log("Can´t start scan due to current run being aborted, settings ScanState to Aborted and returning..");
														throw new Exception("Can´t start scan due to current run being aborted.");
													}
													else
													{
														throw new Exception("Can´t start scan while bunching for G1321: " + repData.Code + " (" + repData.CodeDescription + ")");
													}
												}
											}

											Log("Bunch Scan Command Reply: " + repData?.Reply);
										}
										else
										{
											Log("All finished stopping Rawdata");
											SendCommand("RAWD:STOP");
											ScanFinished();
										}
									}
								}
							}
							break;
						case LCSignalDataBase.RecordTypes.RUN_DATA_READY:
							break;
						case LCSignalDataBase.RecordTypes.SCAN_READY:
							if (IsNucleus)
							{
								// This check runs without taking scanHandleLock, unlike the other
								// handlers.
								if (scanHandle != null && scanHandle.State == ScanState.IN_PROGRESS && 
									scanHandle.SamplesLeft > 0 &&
									scanHandle.LastStartSamplesLeft == scanHandle.SamplesLeft)       
								{
									throw new Exception("No spectrums received during scan procedure");
								}
								// Releases the scan result and storage set up at scan start, and
								// turns full 3D mode off before the scan is reported finished.
								SendCommand("RESULT:SCAN:REM");
								SendCommand("RAWD:SCANSTOR:REM");
								SendCommand("~SCAN:FULL3D 0");
								ScanFinished();
							}
							break;


					}
				}
			}
			catch (Exception ex)
			{
				lock (scanHandleLock)
				{
					if (scanHandle != null)
					{
						scanHandle.State = ScanState.FAILED;
						scanHandle.Exception = ex;
					}
				}
				ScanFinished();
			}
		}

		/// <summary>
		/// Averages all collected spectra point by point; e.g. buckets [2,4] and [4,8] give [3,6].
		/// Every spectrum must have the same length or the scan fails.
		/// </summary>
		private void UpdateResult2D()
		{

			//Now calculate the average signal array..
			//at first double check that all signales are in equal length
			IEnumerable<int> lengths = scanHandle.BunchBuckets.Select(s => s.Count());
			if (lengths.Distinct().Count() != 1)
			{
				throw new Exception("Received spectrums of different lengths from the FLD lengths are: " + string.Join(",", lengths.Select(l => l.ToString()).ToArray()));
			}
			// Sums the buckets element-wise; with a single bucket Aggregate returns that bucket
			// unchanged.
			var averagePoints = scanHandle.BunchBuckets.Aggregate((a, b) => a.Select((valueA, index) => valueA + b[index]).ToList());
			var numberOfTakenScans = scanHandle.BunchBuckets.Count;
			var averagePointsDivided = averagePoints.Select(x => (x / numberOfTakenScans)).ToList();

			(scanHandle.Result as ScanResult2D).Data = averagePointsDivided;

			// Progress by completed samples, e.g. 3 requested with 1 left gives 100 - (1/3)*100 =
			// 66.67 percent.
			scanHandle.ProgressPercent = 100 - ((double)scanHandle.SamplesLeft / (double)scanHandle.Parameters.Samples) * 100;
			Log("Progress updated to: " + scanHandle.ProgressPercent.ToString("f2"));
		}

		private void Log(string v)
		{

		}

		private void ProgressTimerTick(object state)
		{
			lock (scanHandleLock)
			{
				if (scanHandle != null)
				{
					// Expected scan duration is the point count divided by the 74 Hz flash rate,
					// e.g. 303 points take about 4.1 s; progress is clamped to 0 to 100 percent.
					double maxWaitTime = scanHandle.NumberOfPointsToScan / (double)FLASH_FREQUENCY_SPECTRA_HZ;
					double partialTime = (DateTime.UtcNow - scanHandle.ScanStartTimeUTC).TotalSeconds;
					partialTime = Math.Max(0, Math.Min(partialTime, maxWaitTime));
					scanHandle.ProgressPercent = (partialTime / (double)maxWaitTime) * 100;
				}
			}
		}

		private void WaitForReady()
		{
			// Waits for both states in turn, each with its own two-minute limit, so the total wait
			// can reach four minutes.
			if (!WaitForDefinedState(109, TimeSpan.FromMinutes(2)))       //lamps off, no lamps, illegal temperature all of which are not ready...
			{
				throw new TimeoutException("Unable to get module ready in time (two minutes)");
			}
			if (!WaitForDefinedState(111, TimeSpan.FromMinutes(2)))       //"Unspecified module is Analysis"
			{
				throw new TimeoutException("Module was still in analysis state after waiting for two minutes");
			}
		}

		/// <summary>
		/// Waits while the multi wavelength state machine reports code 6650 and then switches the detector on.
		/// </summary>
		/// <returns></returns>
		public override bool DoMakeReady()
		{
			LCEventData ledLampState = LookupStateMachine("FLDMultiWavelength");
			if (ledLampState != null)
			{
				// Polls every 500 ms with no time limit for as long as the state machine reports
				// 6650.
				while (ledLampState.CodeNumber == 6650)
				{
					System.Threading.Thread.Sleep(500);
					ledLampState = LookupStateMachine("FLDMultiWavelength");
				}
			}
			return this.SwitchOn();
		}

		/// <summary>
		/// just switch DET on: switches the lamp on if needed and waits for the lamp on state.
		/// </summary>
		/// <returns></returns>
		public override bool SwitchOn()
		{
			LCEventData stateMachine = LookupStateMachine("UVLamp");
			if (stateMachine == null)
			{
				return false;
			}
			// LAMP 1 is only sent when the lamp state machine does not already report 7404; a
			// rejected command returns false without waiting.
			if ((stateMachine.CodeNumber != 7404) && (!SendCommand("LAMP 1").IsAcceptedCommand))
			{
					return false;
				}
					return WaitForDefinedState(7404, 35);
				}

		protected override void DataReceived(object sender, ComponentDataEventArgs e)
			{
			base.DataReceived(sender, e);

			if (e.DataType == (typeof(LCEventData)))
			{
				LCEventData lcEvData = e.Data as LCEventData;
				// Lamp state changes are reported through the "UVLamp" state machine, so bindings
				// on Lamp are refreshed on those events.
				if (lcEvData.StateMachine == "UVLamp")
				{
					this.NotifyPropertyChanged("Lamp");
				}
			}
			}

		}
	}
