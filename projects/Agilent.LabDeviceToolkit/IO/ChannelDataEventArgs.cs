/*
 * Pairs an event payload of any type with a caller-supplied timestamp, both set once at
 * construction and read-only afterwards.
 */
using System;

namespace Agilent.LabDeviceToolkit.IO
{
    public class ChannelDataEventArgs : EventArgs
    {
        object _data;
        DateTime _time;

        /// <summary>
        /// The time is stored as passed, not read from the clock.
        /// </summary>
        public ChannelDataEventArgs(object data, DateTime time)
        {
            _data = data;
            _time = time;
        }

        public object Data
        {
            get { return _data; }
        }

        public DateTime Time
        {
            get { return _time; }
        }
    }
}
