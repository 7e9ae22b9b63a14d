/*
 * Counts a remaining time down once per second and shows it in a data result item. A
 * System.Timers.Timer, created disabled, is switched on and off by Start, Pause and Stop. Each
 * tick subtracts one second under a lock and stops the timer once the time reaches zero or below.
 * It then writes minutes and seconds into the item and hides or reshows it. Stop also zeroes the
 * remaining time, so the last value shown is exactly zero.
 */
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.FlexCube
{
    internal class RemainingTimeValue
    {
        private System.TimeSpan _Interval;
        private System.TimeSpan _TimeSpanToWaitFor;
        private bool _HideWhenFinished;
        private object _Lock = new object();

        DataResultValue _DataResultValue;
        System.Timers.Timer _Timer;

        public System.TimeSpan TimeSpanToWaitFor
        {
            get { return _TimeSpanToWaitFor; }
            set { _TimeSpanToWaitFor = value; }
        }
        public bool HideWhenFinished
        {
            get { return _HideWhenFinished; }
            set { _HideWhenFinished = value; }
        }
        public void Start()
        {
            _Timer.Enabled = true;
        }
        public void Pause()
        {
            _Timer.Enabled = false;
        }
        public void Stop()
        {
            _Timer.Enabled = false;
            _TimeSpanToWaitFor = new System.TimeSpan(0);
        }

        public RemainingTimeValue(DataResultValue dataResultValue)
        {
            _HideWhenFinished = true;
            _DataResultValue = dataResultValue;
            if (null != _DataResultValue)
            {
                // With a display level given and the item set to show only once assigned, it
                // starts hidden until a tick with time left runs it through
                // ShownToUserIfAppropriate.
                if (_DataResultValue.TestXmlItem.DISPLAYLEVELSpecified && ShowToUserWhen.Assigned == _DataResultValue.ItemDef.ShowToUserWhen)
                {
                    _DataResultValue.TestXmlItem.SHOWTOUSER = false;
                }
            }

            _Timer = new System.Timers.Timer();
            _Timer.Interval = 1000;
            _Timer.Enabled = false;
            // One tick's worth of time, taken from the 1000 ms interval, so the decrement per tick
            // matches the timer period.
            _Interval = new System.TimeSpan(0, 0, 0, 0, (int)_Timer.Interval);

            _Timer.Elapsed += new System.Timers.ElapsedEventHandler(_Timer_Elapsed);
        }

        void _Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (_Lock)
            {
                // Example: 90 s left becomes 89 s; 0.5 s left becomes -0.5 s, which stops the
                // timer and resets the value to zero before it is shown.
                _TimeSpanToWaitFor -= _Interval;
                if (_TimeSpanToWaitFor.TotalMilliseconds <= 0)
                    Stop();
                ShowTimeSpan(_TimeSpanToWaitFor);
            }
        }

        void ShowTimeSpan(System.TimeSpan timeSpan)
        {
            if (null != _DataResultValue)
            {
                try
                {
                    _DataResultValue.TestXmlItem.NAMEDVALUE_VALUE = string.Format(Strings.RemainingTimeValue, timeSpan.Minutes, timeSpan.Seconds);
                }
                catch
                {}
                // Only an exact zero, which Stop guarantees, hides the item; any time left keeps
                // it visible.
                if (_HideWhenFinished && 0 == timeSpan.TotalMilliseconds)
                {
                    _DataResultValue.TestXmlItem.SHOWTOUSER = false;
                    _DataResultValue.TestXmlItem.COMPLETETOSHOW = false;
                    _DataResultValue.TestXmlItem.Show();
                }
                else 
                {
                    if (!_DataResultValue.TestXmlItem.SHOWTOUSER)
                    {
					    // A hidden item is marked complete again, and its visibility is recomputed
					    // rather than forced on.
					    _DataResultValue.TestXmlItem.COMPLETETOSHOW = true;
                        _DataResultValue.TestXmlItem.SHOWTOUSER = StaticFunctions.ShownToUserIfAppropriate(_DataResultValue);
                        _DataResultValue.TestXmlItem.Show();
                    }
                    else
                        _DataResultValue.TestXmlItem.Show();
                }
            }
        }
    }
}
