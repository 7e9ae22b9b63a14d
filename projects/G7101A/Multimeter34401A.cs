/*
 * Drives a multimeter over a serial port for the Multimeter base class. OpenChannel opens and
 * resets the instrument and checks its ID. StartMeasurement launches a background thread that
 * keeps sending READ? and parses the comma-separated replies into _DataPoints. A timer then passes
 * those values to DataReceived along with the average time per value. The reader thread and the
 * timer share _DataPoints under lock(this). The caller shown uses the order OpenChannel,
 * ConfigInstrument, StartMeasurement, StopMeasurement, CloseChannel.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace G7101A
{
	class Multimeter34401A : Multimeter
	{
		private SerialPort _ComPort;
		private Thread SerialDataReceivedThread;

		public Multimeter34401A(string ComPort) : base(ComPort)
		{
		
		}

		/// <summary>
		/// Takes the pending values under the lock and clears the list, so each value is delivered
		/// only once.
		/// </summary>
		protected override void _RaiseEventTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			Double[] DataPointRange;
			lock (this)
			{
				DataPointRange = _DataPoints.ToArray();
				_DataPoints.Clear();
			}
			_NoOfValues = _NoOfValues + DataPointRange.GetLength(0);

			_TimeCounter = _TimeCounter + _RaiseEventTimer.Interval;
			// Nothing is delivered until a value has arrived, since the interval is undefined before then.
			if (_NoOfValues > 0)
			{
				// _TimeCounter and _NoOfValues add up from the start of the measurement, so this
				// is an average. For example, three 1000 ms ticks with 30 values give 100 ms per
				// value before the correction factor.
				double Interval = _TimeCounter / _NoOfValues;
				DataReceived(DataPointRange, Interval * _IntervalCorrectionFactor, _IDString);
			}

			if (_MeasureInProgress == false)
			{
				_RaiseEventTimer.Stop();
			}
		}

		/// <summary>
		/// Reader loop. While measuring, a new READ? is sent after each complete reply, or after 10
		/// empty polls. Once measuring stops, the loop ends after 21 empty polls in a row, about 50
		/// ms apart.
		/// </summary>
		private void GetSerialData()
		{
			System.Diagnostics.Debug.WriteLine("ComPort_DataReceived");
			double DouVal;
			string InputString = "";
			string DataStringStored = "";

			int WatchDog = 0;
			while (WatchDog <= 20 )
			{
				try
				{
					// A fragment held back from the previous read is put in front, so a number
					// split across two reads parses as one value.
					InputString = DataStringStored + _ComPort.ReadExisting();
					System.Diagnostics.Debug.WriteLine("Read: " + InputString);
				}
				catch (Exception ex)
				{
					this.LogError(ex.ToString());
					InputString = "";
				}

				if ((InputString.EndsWith("\r\n") || WatchDog >= 10) && _MeasureInProgress == true)
				{
					WatchDog = 0;
					bool WriteError = false;
					int WriteCntr = 0;
					do
					{
						WriteError = false;
						try
						{
							_ComPort.WriteLine("READ?");
							Thread.Sleep(150);
						}
						catch (Exception ex)
						{
							WriteError = true;
							WriteCntr++;
							// After five failed writes, measuring is switched off, and the loop
							// then winds down through the empty-poll count.
							if (WriteCntr >= 5)
							{
								this.LogError(new Exception("Tried to send the 'READ?' command to the instrument 5 times without success", ex).ToString());
								_MeasureInProgress = false;
								break;
							}
						}
					}
					while (WriteError == true);
				}

				// TimeOut for reading stuff
				if (InputString == "")
				{
					WatchDog++;
					System.Diagnostics.Debug.WriteLine("WatchDog Increase");
					Thread.Sleep(50);         
				}
				else
				{
					WatchDog = 0;
					System.Diagnostics.Debug.WriteLine("WatchDog 0");
					// A read that ends neither in CRLF nor in a comma has an incomplete last
					// piece. For example, "1.0E-3,2.0E-" adds 1.0E-3 and keeps "2.0E-" for the
					// next read.
					string[] StringSepVals = InputString.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
					// Store string for next call, in case last not ended with \r\n so is not complite
					if (InputString.EndsWith("\r\n") || InputString.EndsWith(","))
					{
						DataStringStored = "";
					}
					else
					{
						DataStringStored = StringSepVals[StringSepVals.GetLength(0) - 1];
						StringSepVals[StringSepVals.GetLength(0) - 1] = "";
					}
					foreach (string Dat in StringSepVals)
					{
						// Pieces that do not parse, such as the blanked fragment, are skipped.
						if (Double.TryParse(Dat, out DouVal))
						{
							lock (this)
							{
								_DataPoints.Add(DouVal);
								System.Diagnostics.Debug.WriteLine("Added_DP: " + DouVal.ToString()+";;"+Dat);
							}
						}
					}
				}
			}
		}

		public override bool OpenChannel(int Interval, string DeviceID)
		{
			// 9600 baud, no parity, 8 data bits, one stop bit.
			_ComPort = new SerialPort(_Address, 9600, Parity.None, 8, StopBits.One);
			_RaiseEventTimer.Interval = Interval;
			_ComPort.DtrEnable = true;

			_DataPoints.Clear();

			try
			{
				_ComPort.Open();
			}
			catch (Exception InnerEx)
			{
				InnerEx.ToString();
				this.LogError("Failed to open serial port");
				return false;
			}

			_ComPort.WriteLine("*RST");
			Thread.Sleep(1000);

			_ComPort.WriteLine("SYSTEM:REMOTE");
			Thread.Sleep(1000);

			// Tries the ID query up to four times. The reply must contain DeviceID, otherwise the
			// port is closed and false is returned.
			int cntr = 0;
			do
			{
				_ComPort.Write(new byte[2] { 3, 13 }, 0, 2);
				Thread.Sleep(3000);
				_ComPort.DiscardInBuffer();
				_ComPort.WriteLine("*IDN?");
				Thread.Sleep(500);
				_IDString = _ComPort.ReadExisting();
				Thread.Sleep(300);
				if (_IDString.Contains(DeviceID))
				{
					break;
				}
				cntr++;
				if (cntr > 3)
				{
					this.LogError("Failed to get Device ID or instrument has wrong ID");
					_ComPort.Close();
					return false;
				}
			}
			while (!_IDString.Contains(DeviceID));

			// Drains the error queue: each non-empty reply other than No error is logged and
			// resets the count. The loop stops on No error or after five empty replies in a row.
			cntr = 0;
			string Error = "";
			do
			{
				_ComPort.DiscardInBuffer();
				_ComPort.WriteLine("SYSTEM:ERROR?");
				Thread.Sleep(300);
				Error = _ComPort.ReadExisting();
				if (Error.Contains("No error"))
				{
					break;
				}
				else if (Error == "")
					cntr++;
				else
				{
					cntr = 0;
					this.LogError("INSTRUMENT ERROR: " + Error);
				}
			}
			while (cntr < 5);

			System.Diagnostics.Debug.WriteLine("OpenChannel");
			// Returns true both when the error loop ended on No error and when it ended on empty
			// replies.
			return true;
		}

		public override void CloseChannel()
		{
			if (_MeasureInProgress)
			{
				StopMeasurement();
			}

			if (SerialDataReceivedThread != null)
			{
				// Waits for the reader thread to leave its loop before the port is closed under
				// it.
				SerialDataReceivedThread.Join();
			}
			if (_ComPort != null)
			{
				_ComPort.DtrEnable = false;
				_ComPort.Close();
				_ComPort = null;
			}
			
			_IDString = "";
		}

		/// <summary>
		/// Each command is written with a 500 ms pause; false is returned only when the port is
		/// closed.
		/// </summary>
		public override bool ConfigInstrument(string[] Commands)
		{
			if (_ComPort.IsOpen == false)
			{
				this.LogError("Can not config instrument while serial port is closed");
				return false;

			}
			foreach (string SendCommand in Commands)
			{
				_ComPort.WriteLine(SendCommand);
				Thread.Sleep(500);
			}
			return true;
		}

		public override bool StartMeasurement(int IntervalGetData)
		{
			_RaiseEventTimer.Interval = IntervalGetData;
			if (_ComPort.IsOpen == false)
			{
				this.LogError("Can not start measurement while serial port is closed");
				return false;
			}

			// The counters and the list are cleared only after the port is quiet, so timing
			// restarts with the first READ?.
			_ComPort.Write(new byte[2] { 3, 13 }, 0, 2);
			Thread.Sleep(2000);
			_ComPort.DiscardInBuffer();

			_DataPoints.Clear();
			_TimeCounter = 0;
			_NoOfValues = 0;
			_MeasureInProgress = true;
			_ComPort.WriteLine("READ?");

			SerialDataReceivedThread = new Thread(new ThreadStart( GetSerialData));
			SerialDataReceivedThread.IsBackground = true;
			SerialDataReceivedThread.Start();

			_RaiseEventTimer.Start();
			Thread.Sleep(500);
			System.Diagnostics.Debug.WriteLine("StartMeasurement");

			return true;

		}

		/// <summary>
		/// Only clears the flag. The reader thread and the timer each stop on their own once they
		/// see it.
		/// </summary>
		public override void StopMeasurement()
		{
			_MeasureInProgress = false;
		}
	}
}
