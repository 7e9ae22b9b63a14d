/*
 * Drives a degasser through an IDegasserConnector. It frames short text commands, reads the
 * replies and turns them into numbers, settings and periodic monitor events. Every exchange goes
 * through Send or SendAndReceive under one lock, so the one-second monitor timer and caller
 * threads never interleave one command with another command's reply. Connect succeeds only when
 * the connector opens and a serial-number query returns non-empty text. An empty reply to any
 * query counts as a lost device: the driver disconnects, stops monitoring and raises OnError on a
 * thread-pool thread.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Degassers
{
    /// <summary>
	/// This class wraps connector object and serves as internal driver for Degasser
    /// </summary>
	internal class DegasserDriver
	{
        // connector
        private IDegasserConnector mConnector;

        // indicating connection state
        private bool mConnected;

        // lock object for send command synchronization
        private object mLock;

        // looper timer for monitor data
        private System.Threading.Timer mTimer;

        // requested data to monitor
        private MonitorData mMonitorData;

        public enum ControlMode
        {
            Automatic,
            Manual
        }

        /// <summary>
        /// Each bit selects one reading per timer tick, and bits combine with |, e.g. Pressure |
        /// Temperature is 0x03 and makes every tick send RDPR and then RDTP.
        /// </summary>
        [Flags]
        public enum MonitorData
        {
            None = 0x00,
            Pressure = 0x01,
            Temperature = 0x02,
            PumpVoltage = 0x04,
            PumpCurrent = 0x08,
            ValveCurrent = 0x10,
            All = Pressure | Temperature | PumpVoltage | PumpCurrent | ValveCurrent
        }

        /// <summary>
        /// This event occurs when new data is received
        /// </summary>
        public event EventHandler<MonitorDataEventArgs> OnMonitorData;

        /// <summary>
        /// This event is signaled when a critical error occurs, user should reconnect to recover
        /// </summary>
        public event EventHandler OnError;

        /// <summary>
        /// Gets the connection state
        /// </summary>
        public bool IsConnected
        {
            get { return mConnected; }
        }

        /// <summary>
        /// Create a driver with specific connector
        /// </summary>
        /// <param name="connector"></param>
        public DegasserDriver(IDegasserConnector connector)
        {
            mConnector = connector;
            mConnected = false;
            mLock = new object();
            mMonitorData = MonitorData.None;
        }

        #region Public methods

        /// <summary>
        /// Connect to the Degasser
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            // Cleared first so a failed attempt reports false; while it is false RaiseError does
            // nothing, so a silent device during the serial probe below does not fire OnError.
            mConnected = false;
            if (mConnector.Connect())
            {
                string serial = GetSerial();
                // An empty serial means Receive timed out or the reply could not be decoded, so
                // the opened connector is closed again instead of staying half open.
                if (serial != "")
                {
                    mConnected = true;
                }
                else
                {
                    mConnector.Disconnect();
                }
            }
            return mConnected;
        }

        /// <summary>
        /// Disconnect it
        /// </summary>
        public void Disconnect()
        {
            // Monitoring stops before the connector closes so the timer stops issuing queries.
            StopMonitor();
            mConnector.Disconnect();
            mConnected = false;
        }

        /// <summary>
        /// Start to monitor data
        /// </summary>
        /// <param name="data"></param>
        public void StartMonitor(MonitorData data)
        {
            // Any earlier timer is disposed before mMonitorData is replaced, because StopMonitor
            // relies on that field to know whether a timer exists.
            StopMonitor();
            mMonitorData = data;
            if (mMonitorData != MonitorData.None)
            {
                mTimer = new System.Threading.Timer(TimerElapsed);
                // A due time of zero runs the first poll at once, then one poll every 1000 ms on a
                // thread-pool thread.
                mTimer.Change(0, 1000);
            }
        }

        /// <summary>
        /// Stop monitoring
        /// </summary>
        public void StopMonitor()
        {
            // A timer exists only while the selection is not None, so this check guards Dispose;
            // resetting to None also stops an in-flight tick from raising OnMonitorData.
            if (mMonitorData != MonitorData.None)
            {
                mTimer.Dispose();
                mMonitorData = MonitorData.None;
            }
        }

        /// <summary>
        /// Read serial number
        /// </summary>
        /// <returns></returns>
        public string GetSerial()
        {
            string reply = SendAndReceive("RDSN");
            // Trim strips surrounding whitespace, so a reply of only blanks counts as no serial in
            // Connect.
            return reply.Trim();
        }

        /// <summary>
        /// Read version
        /// </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            string reply = SendAndReceive("RDVR");
            return reply;
        }

        /// <summary>
        /// Read ontime
        /// </summary>
        /// <returns></returns>
        public int GetOntime()
        {
            string reply = SendAndReceive("RDPL");
            // An unparsable or empty reply, for example after a timeout, yields 0.
            return ParseIntValue(reply);
        }

        /// <summary>
        /// Read pressure
        /// </summary>
        /// <returns></returns>
        public int GetPressure()
        {
            string reply = SendAndReceive("RDPR");
            return ParseIntValue(reply);
        }

        /// <summary>
        /// Set pressure control mode
        /// </summary>
        /// <param name="mode"></param>
        public void SetPressureControl(ControlMode mode)
        {
            if (mode == ControlMode.Automatic)
            {
                // CTLP
                Send("CTLP");
            }
            else
            {
                // SETP
                Send("SETP");

                // set pum and valve to lowest position
                SetPumpVoltage(0);
                CloseValve();
            }
        }
        
        /// <summary>
        /// Open valve
        /// </summary>
        public void OpenValve()
        {
            // PWMX B800, C800, D800
            Send("PWMX", "B800");
            // PWMX data is a channel letter followed by three digits; the valve methods set
            // channels B, C and D together, using 800 (the top of the 0–800 scale in
            // SetPumpVoltage) to open and 000 to close.
            Send("PWMX", "C800");
            Send("PWMX", "D800");
        }

        /// <summary>
        /// Close valve
        /// </summary>
        public void CloseValve()
        {
            // PWMX B000, C000, D000
            Send("PWMX", "B000");
            Send("PWMX", "C000");
            Send("PWMX", "D000");
        }

        /// <summary>
        /// Set pump voltage (0-24V, whereas 0=0V, 800=24V)
        /// </summary>
        /// <param name="value"></param>
        public void SetPumpVoltage(double value)
        {
            // Values outside 0–24 are ignored and nothing is sent.
            if (value >= 0 && value <= 24)
            {
                // Scales volts to the 0–800 command range: 24 V gives 800, 12 V gives 400, 1 V
                // gives 33.33.
                value = value / 24 * 800;
                // The "000" format rounds to a whole number and pads it to three digits: 33.33
                // becomes "A033", 0 becomes "A000" and 24 V becomes "A800".
                string cmd = "A" + value.ToString("000", CultureInfo.InvariantCulture);

                Send("PWMX", cmd);
            }
        }

        /// <summary>
        /// Set serial
        /// </summary>
        /// <param name="serial"></param>
        public void SetSerial(string serial)
        {
            // An empty serial or one longer than ten characters is dropped without a message.
            if (serial.Length > 0 && serial.Length <= 10)
            {
                // Right-padded with spaces to exactly ten characters, e.g. "AB123" gets five
                // trailing spaces.
                serial = serial.PadRight(10);

                // WRSN
                Send("WRSN", serial);
            }
        }

        /// <summary>
        /// Reset ontime
        /// </summary>
        public void ResetOntime()
        {
            // PLRS
            Send("PLRS");
        }
        #endregion

        #region Private methods
        private void Send(string command)
        {
            lock (mLock)
            {
                // Frames a command as ESC, the command text and CR, e.g. "RDSN" goes out as ESC R
                // D S N CR; the result of Write is not checked, so a failed write shows up only as
                // a missing reply.
                mConnector.Write("\x1b" + command + "\r");
            }
        }

        private void Send(string command, string data)
        {
            lock (mLock)
            {
                // With data, a second CR-terminated field follows, e.g. ESC "PWMX" CR "A400" CR.
                mConnector.Write("\x1b" + command + "\r" + data + "\r");
            }
        }

        private string SendAndReceive(string command)
        {
            // Send re-enters this same lock, which Monitor locks allow; holding it across Receive
            // keeps each reply paired with its own command when the timer thread and a caller
            // query at the same time.
            lock (mLock)
            {
                Send(command);
                string reply = Receive();
                // RaiseError runs before the empty string is returned, so callers still get "" and
                // can stop their own work.
                if (reply == "")
                    RaiseError();
                return reply;
            }
        }

        private string SendAndReceive(string command, string data)
        {
            lock (mLock)
            {
                Send(command, data);
                string reply = Receive();
                if (reply == "")
                    RaiseError();
                return reply;
            }
        }

        // Read the replies
        // Wait at most 3 seconds
        private string Receive()
        {
            string reply = "";
            // Allow only up to 3 seconds waiting
            for (int i = 0; i < 60; ++i)
            {
                Thread.Sleep(50);
                reply += mConnector.ReadExisting();
                // A reply is complete once it ends in CR and has more than the two header
                // characters, e.g. CR + "P" + "1234" + CR is returned as "1234".
                if (reply.Length > 2 && reply.EndsWith("\r"))
                {
                    reply = reply.Remove(0, 2);	// Remove header bytes, 0x0D + command character
                    reply = reply.Remove(reply.Length - 1, 1);	// Remove trailing end character
                    return reply;
                }
            }
            // A timeout returns "", which every caller treats as failure.
            return "";
        }

        private void RaiseError()
        {
            // Only the first failure while connected raises the event, because Disconnect clears
            // mConnected and later empty replies return here.
            if (!mConnected)
                return;
            Disconnect();
            // The handler is queued to the thread pool, so it does not run inside the mLock held
            // by SendAndReceive, and the failing call returns first.
            ThreadPool.QueueUserWorkItem(state =>
                {
                    if (OnError != null)
                        OnError(this, EventArgs.Empty);
                });
        }

        private void TimerElapsed(Object state)
        {
            MonitorDataEventArgs e = new MonitorDataEventArgs();
            DateTime start = DateTime.Now;

            string reply;
            // Readings are taken in a fixed order, and the first empty reply abandons the whole
            // tick without raising OnMonitorData, since RaiseError has already disconnected.
            if (IsRequested(MonitorData.Pressure))
            {
                reply = SendAndReceive("RDPR");
                if (reply == "")
                    return;
                // Only readings assigned here get their valid flag set; unrequested ones stay at 0
                // with their Is...Valid flag false.
                e.Pressure = ParseIntValue(reply);
            }

            if (IsRequested(MonitorData.Temperature))
            {
                reply = SendAndReceive("RDTP");
                if (reply == "")
                    return;
                e.Temperature = ParseDoubleValue(reply);
            }

            if (IsRequested(MonitorData.PumpVoltage))
            {
                reply = SendAndReceive("RDPV");
                if (reply == "")
                    return;
                e.PumpVoltage = ParseDoubleValue(reply);
            }

            if (IsRequested(MonitorData.PumpCurrent))
            {
                reply = SendAndReceive("RDPC");
                if (reply == "")
                    return;
                e.PumpCurrent = ParseIntValue(reply);
            }

            if (IsRequested(MonitorData.ValveCurrent))
            {
                reply = SendAndReceive("RDVC");
                if (reply == "")
                    return;
                e.ValveCurrent = ParseIntValue(reply);
            }
     
            int elapsedMilliseconds = (int)(DateTime.Now - start).TotalMilliseconds;
            Debug.WriteLine("DegasserDriver: monitor data received in " + elapsedMilliseconds + " ms.");

            // Checked again because StopMonitor or an error disconnect may have run during the
            // tick's queries, and then no event is delivered.
            if (mMonitorData != MonitorData.None)
            {
                if (OnMonitorData != null)
                    OnMonitorData(this, e);
            }
        }

        private bool IsRequested(MonitorData data)
        {
            // True when any bit of data is present in the current selection.
            return (mMonitorData & data) != 0;
        }

        private int ParseIntValue(string value)
        {
            int v = 0;
            // If TryParse fails, v stays 0, so "" or non-numeric text gives 0; NumberStyles.Number
            // accepts surrounding whitespace and a sign, but "12.5" does not fit an int and also
            // gives 0.
            int.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out v);
            return v;
        }

        private double ParseDoubleValue(string value)
        {
            double v = 0;
            // The invariant culture reads "21.5" with a dot as the decimal separator on any
            // machine locale; failure gives 0.
            double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out v);
            return v;
        }
        #endregion
    }
}
