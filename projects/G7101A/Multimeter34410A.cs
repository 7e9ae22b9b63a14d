/*
 * Drives a 34410A multimeter over DirectIO and turns its READ? replies into a stream of readings
 * for the Multimeter base class. OpenChannel connects, resets the meter, checks its identity
 * string and drains its error queue. StartMeasurement then sends a first READ? and starts the
 * GetData background thread and the base timer. GetData parses replies into _DataPoints and asks
 * again, while the timer handler drains _DataPoints under the same lock and passes the values to
 * DataReceived with an averaged interval. StopMeasurement only clears _MeasureInProgress;
 * CloseChannel also joins the thread and disposes the connection.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.TMFramework.InstrumentIO;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace G7101A
{
    class Multimeter34410A : Multimeter
    {
        Thread DataReceiveThread;
        DirectIO _MultiMeter;

        public Multimeter34410A(string address)
            : base(address)
        {

        }

        /// <summary>
        /// Runs on each timer tick and consumes everything buffered since the previous tick.
        /// </summary>
        protected override void _RaiseEventTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            double[] DataPoints;
            lock (this)
            {
                DataPoints = this._DataPoints.ToArray();
                _DataPoints.Clear();
            }
            // The totals are cumulative since StartMeasurement, so the interval is an average over
            // the whole run; e.g. 3 ticks of 1000 ms with 30 values in all give 100 ms per value
            // before the correction factor.
            _NoOfValues += DataPoints.Length;
            _TimeCounter += _RaiseEventTimer.Interval;

            // Nothing is raised until the first values arrive, which also keeps the division below
            // from using a zero count.
            if (_NoOfValues == 0)
                return;



            // The copy and the clear above hold the same lock as the reader thread.


            double interval = _TimeCounter / _NoOfValues;
            DataReceived(DataPoints, interval * _IntervalCorrectionFactor, _IDString);

            // Once _MeasureInProgress is false, a tick that gets past the zero-count check
            // delivers its batch and then stops the timer.
            if (!_MeasureInProgress)
            {
                _RaiseEventTimer.Stop();
            }
        }

        /// <summary>
        /// Runs on the background thread started by StartMeasurement until _MeasureInProgress is
        /// cleared or five READ? writes in a row fail.
        /// </summary>
        private void GetData()
        {
            double point;
            string res = "";
            int WatchDog = 0;

            while (WatchDog <= 20 && _MeasureInProgress)
            {
                try
                {
                    // A read exception is logged and treated like an empty reply.
                    res = _MultiMeter.Read();
                    Debug.WriteLine("Read: " + res);
                }
                catch (Exception e)
                {
                    LogError(e.ToString());
                    res = "";
                }

                // After 10 empty replies in a row, each followed by a 50 ms pause, another READ?
                // is sent and the counter is reset.
                if (WatchDog >= 10 && _MeasureInProgress)
                {
                    WatchDog = 0;
                    bool commandFailed = false;
                    int failedCommandCount = 0;
                    // Each write is followed by a 150 ms pause; a failing write is retried, and
                    // the fifth failure ends the thread.
                    do
                    {
                        commandFailed = false;
                        try
                        {
                            _MultiMeter.WriteLine("READ?");
                            System.Threading.Thread.Sleep(150);
                        }
                        catch (Exception ex)
                        {
                            commandFailed = true;
                            failedCommandCount++;
                            if (failedCommandCount>=5)
                            {
                                // After 5 failed writes the error is logged and the reader thread ends.
                                LogError("Tried to send the 'READ?' command to the instrument 5 times without success: " + ex.ToString());
                                return;
                            }
                        }
                    }
                    while (commandFailed);
                    
                }


                if (res == "")
                {
                    WatchDog++;



                    Debug.WriteLine("WatchDog Increase");
                    System.Threading.Thread.Sleep(50);

                }
                else
                {
                    WatchDog = 0;
                    Debug.WriteLine("WatchDog 0");
                    // The reply is split on commas with empty entries dropped; tokens that do not
                    // parse as invariant-culture floats are skipped.
                    string[] values = res.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    


                    foreach (string v in values)
                    {
                        //READ? with a 34410 always returns 12 digits ex.: -000.900000E+00
                        if (Double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out point))
                        {
                            // Locks on this, like the timer handler, so no value is added between
                            // the handler's copy and its clear.
                            lock (this)
                            {
                                _DataPoints.Add(point);
                                Debug.WriteLine("Added_DP: " + point.ToString() + ";;" + v);
                            }
                        }
                    }
                    // A successful reply is answered at once with the next READ?, using the same
                    // five-attempt retry as above.
                    WatchDog = 0;
                    bool readCommandFailed = false;
                    int failedReadCommandCount = 0;
                    do
                    {
                        readCommandFailed = false;
                        try
                        {
                            _MultiMeter.WriteLine("READ?");
                            System.Threading.Thread.Sleep(150);
                        }
                        catch (Exception ex)
                        {
                            readCommandFailed = true;
                            failedReadCommandCount++;
                            if (failedReadCommandCount >= 5)
                            {
                                LogError("Tried to send the 'READ?' command to the instrument 5 times without success: " + ex.ToString());
                                return;
                            }
                        }
                    }
                    while (readCommandFailed);
                }
            }
        }

        public override bool OpenChannel(int Interval, string DeviceID)
        {
            // Creating the connection is tried twice, 5 seconds apart; a second failure returns
            // false.
            bool RetryRequired = false;
            while (true)
            {
                try
                {
                    _MultiMeter = new DirectIO(_Address, true);
                    _MultiMeter.AutoFlush = true;
                }
                catch (Exception)
                {
                    if (!RetryRequired)
                    {
                        RetryRequired = true;
                        System.Threading.Thread.Sleep(5000);
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                break;
            }

            // The timer interval set here is replaced again by StartMeasurement.
            _RaiseEventTimer.Interval = Interval;
            _DataPoints.Clear();


            _MultiMeter.WriteLine("*RST");
            System.Threading.Thread.Sleep(1000);


            int errCounter = 0;

            // Each identity attempt clears the device, waits 3 s, sends *IDN? and reads; the reply
            // must contain DeviceID, and the fourth mismatch logs, disposes the connection and
            // returns false.
            do
            {
                _MultiMeter.Clear();
                System.Threading.Thread.Sleep(3000);
                _MultiMeter.WriteLine("*IDN?");
                System.Threading.Thread.Sleep(500);
                _IDString = _MultiMeter.Read();
                System.Threading.Thread.Sleep(300);

                if (_IDString.Contains(DeviceID))
                {
                    break;
                }
                else
                {
                    errCounter++;
                    if (errCounter > 3)
                    {
                        LogError("Failed to get Device ID or instrument has wrong ID");
                        _MultiMeter.Dispose();
                        _MultiMeter = null;
                        return false;
                    }
                }

            }
            while (!_IDString.Contains(DeviceID));

            errCounter = 0;
            string ErrStr = "";



            // The error queue is read until a reply contains "No error"; each logged error resets
            // the count of empty replies, and five empty replies in a row end the loop. The
            // outcome does not change the return value.
            do
            {
                _MultiMeter.Clear();
                _MultiMeter.WriteLine("SYSTEM:ERROR?");
                System.Threading.Thread.Sleep(300);
                ErrStr = _MultiMeter.Read();

                if (ErrStr.Contains("No error"))
                {
                    break;
                }
                else if (ErrStr == "")
                {
                    errCounter++;
                }
                else
                {
                    errCounter = 0;
                    LogError("INSTRUMENT ERROR: " + ErrStr);
                }
            } while (errCounter < 5);



            Debug.WriteLine("OpenChannel");
            return true;
        }

        public override void CloseChannel()
        {

            // Clearing the flag first lets GetData leave its loop, so the Join below can return.
            if (_MeasureInProgress)
                StopMeasurement();

            if (DataReceiveThread != null)
                DataReceiveThread.Join();

            if (_MultiMeter != null)
            {
                _MultiMeter.Clear();
                _MultiMeter.Dispose();
                _MultiMeter = null;
            }

            _IDString = "";

        }

        /// <summary>
        /// Requires a successful OpenChannel, because _MultiMeter is used directly; returns true
        /// whenever it does not throw.
        /// </summary>
        public override bool StartMeasurement(int IntervalGetData)
        {
            _RaiseEventTimer.Interval = IntervalGetData;

            _MultiMeter.Clear();

            // After the device is cleared, 2 seconds pass before the buffer and counters are reset
            // and the flag is set.
            System.Threading.Thread.Sleep(2000);

            _DataPoints.Clear();
            _TimeCounter = 0;
            _NoOfValues = 0;
            _MeasureInProgress = true;

            // The first READ? is sent before the reader thread starts, so the thread's first Read
            // follows a pending request.
            _MultiMeter.WriteLine("READ?");

            DataReceiveThread = new Thread(new ThreadStart(GetData));
            // As a background thread it does not keep the process alive.
            DataReceiveThread.IsBackground = true;

            DataReceiveThread.Start();
            _RaiseEventTimer.Start();

            System.Threading.Thread.Sleep(500);


            Debug.WriteLine("StartMeasurement");
            return true;
        }

        /// <summary>
        /// Does not wait: the reader loop and the timer end on their own once they see the cleared
        /// flag.
        /// </summary>
        public override void StopMeasurement()
        {
            if (_MeasureInProgress)
            {
                _MeasureInProgress = false;
            }
        }





        /// <summary>
        /// Sends each command as one line with a 500 ms pause and returns true without reading any
        /// reply.
        /// </summary>
        public override bool ConfigInstrument(string[] Commands)
        {
            foreach (string t in Commands)
            {

                _MultiMeter.WriteLine(t);
                System.Threading.Thread.Sleep(500);
            }

            return true;
        }


    }
}
