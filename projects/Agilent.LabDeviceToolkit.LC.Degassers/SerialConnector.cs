/*
 * Connects the driver to the degasser over a fixed serial port and turns every port exception into
 * a false or empty result, so the driver sees only success or silence.
 */
using System.IO.Ports;

namespace Agilent.LabDeviceToolkit.LC.Degassers
{
	/// <summary>
	/// This class provides connection channel via serial port
	/// </summary>
	internal class SerialConnector : IDegasserConnector
	{
		private SerialPort mSerialPort;

		public SerialConnector()
		{
			// Uses COM1 at 9600 baud, 8 data bits, no parity and one stop bit; the port cannot be
			// chosen.
			mSerialPort = new SerialPort("COM1", 9600, Parity.None, 8, StopBits.One);
			mSerialPort.RtsEnable = true;
			mSerialPort.WriteTimeout = 5000;
			mSerialPort.ReadTimeout = 5000;
		}

		public bool Connect()
		{
			try
			{
				mSerialPort.Open();
			}
			catch
			{
				return false;
			}
			return true;
		}

		public void Disconnect()
		{
			try
			{
				mSerialPort.Close();
			}
			catch
			{
			}
		}

		public bool Write(string data)
		{
			try
			{
				mSerialPort.Write(data);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public string ReadExisting()
		{
			string reply = "";
			try
			{
				// Returns whatever is already buffered without waiting; the driver's Receive loop
				// does the waiting.
				reply = mSerialPort.ReadExisting();
			}
			catch
			{
				return "";
			}
			return reply;
		}
	}
}
