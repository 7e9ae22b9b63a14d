using System;
using System.Collections.Generic;
using System.ComponentModel;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
	/// <summary>
	/// Fluorescence detector (FLD): the base of the Highlight detectors, with the scan model that
	/// their scans and the spectral scan screens use.
	/// </summary>
	[ReflectionModule2ClassMapping("[GK]1321|[GK]7121")]
	public class ICL_Det_FLD : ICL_Detector
	{
		internal ICL_Det_FLD(IIxteVexDevDrv devDrv, LC1100Module mod) : base(devDrv, mod)
		{
		}

		/// <summary>What a scan measures.</summary>
		public enum ScanType
		{
			EXCITATION,
			EMISSION,
			LAMP_CHARACTERISTIC,
			SCAN_3D,
		}

		/// <summary>The life of a scan: started, running, and one of its three ends.</summary>
		public enum ScanState
		{
			INITIALIZING,
			IN_PROGRESS,
			FINISHED,
			ABORTED,
			FAILED,
		}

		/// <summary>Acquisition delay behaviour (AMOD 0, 1, 2).</summary>
		public enum AcquisitionDelayMode
		{
			UNKNOWN,
			FLUORESCENCE,
			PHOSPHORESCENCE,
			CHEMOLUMINESCENCE,
		}

		/// <summary>Spectra acquisition (ACQM 0, 1, 2).</summary>
		public enum AcquisitionMode
		{
			OFF,
			MULTI_EXCITATION_WL,
			MULTI_EMSSION_WL,
		}

		/// <summary>Baseline behaviour (BBEH 0, 1, 2).</summary>
		public enum BaselineBehaviour
		{
			UNKNOWN,
			APPEND,
			FREE,
			ZERO,
		}

		public class AcquisitionModeParameters
		{
			public AcquisitionMode AcquisitionMode { get; set; }
			public bool EconomyMode { get; set; }
			public int PeakWidth { get; set; }
		}

		/// <summary>What every scan is given: its kind, the samples to average and the detector settings.</summary>
		public abstract class ScanParameters
		{
			public ScanType ScanType { get; set; }
			public int Samples { get; set; } = 1;
			public int PhotomultiplierGain { get; set; }
			public AcquisitionDelayMode AcquisitionDelayMode { get; set; } = AcquisitionDelayMode.FLUORESCENCE;
		}

		/// <summary>A spectrum over one wavelength range, the other wavelength held fixed.</summary>
		public class ScanParameters2D : ScanParameters
		{
			public double StartWavelengthNm { get; set; }
			public double StopWavelengthNm { get; set; }
			public double StepSizeNm { get; set; } = 1;
			public double ComplementaryStaticWavelengthNm { get; set; }
			public bool FilterData { get; set; }
		}

		/// <summary>An excitation range scanned at each wavelength of an emission range.</summary>
		public class ScanParameters3D : ScanParameters
		{
			public ScanParameters3D()
			{
				ScanType = ScanType.SCAN_3D;
			}

			public double ExcitationStartWavelengthNm { get; set; }
			public double ExcitationStopWavelengthNm { get; set; }
			public double ExcitationStepSizeNm { get; set; } = 1;
			public double EmissionStartWavelengthNm { get; set; }
			public double EmissionStopWavelengthNm { get; set; }
			public double EmissionStepSizeNm { get; set; } = 1;
		}

		public abstract class ScanResult
		{
		}

		/// <summary>The spectrum (the mean of the samples) and the parameters it was taken with.</summary>
		public class ScanResult2D : ScanResult
		{
			public List<double> Data { get; set; } = new List<double>();
			public ScanParameters2D ScanParameters { get; set; }
		}

		/// <summary>One spectrum a row, in the order the rows came.</summary>
		public class ScanResult3D : ScanResult
		{
			public List<List<double>> Data { get; } = new List<List<double>>();
			public ScanParameters3D ScanParameters { get; set; }
		}

		/// <summary>
		/// A running scan: its parameters, state, progress and result; state, progress and result
		/// changes are reported through PropertyChanged.
		/// </summary>
		public class ScanHandle : INotifyPropertyChanged
		{
			private ScanState state = ScanState.INITIALIZING;
			private double progressPercent;
			private ScanResult result;

			public ScanHandle(ICL_Det_FLD detector)
			{
				Detector = detector;
				BunchBuckets = new List<List<double>>();
			}

			public event PropertyChangedEventHandler PropertyChanged;

			public ICL_Det_FLD Detector { get; private set; }
			public ScanParameters Parameters { get; set; }
			public Exception Exception { get; set; }
			public int NumberOfPointsToScan { get; set; }
			public int SamplesLeft { get; set; }
			public int LastStartSamplesLeft { get; set; }
			public DateTime ScanStartTimeUTC { get; set; }
			public List<TimeTable.TimeTableEntry> TimeTableBackup { get; set; }
			/// <summary>The spectra received so far, one list each.</summary>
			public List<List<double>> BunchBuckets { get; private set; }

			public ScanState State
			{
				get { return state; }
				set { state = value; OnPropertyChanged("State"); }
			}

			public double ProgressPercent
			{
				get { return progressPercent; }
				set { progressPercent = value; OnPropertyChanged("ProgressPercent"); }
			}

			public ScanResult Result
			{
				get { return result; }
				set { result = value; OnPropertyChanged("Result"); }
			}

			private void OnPropertyChanged(string name)
			{
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
