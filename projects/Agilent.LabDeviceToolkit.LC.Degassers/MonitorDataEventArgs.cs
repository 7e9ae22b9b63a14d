/*
 * Carries the readings of one monitor tick, each paired with a flag that tells whether the driver
 * actually set it. Every flag starts false, and only the matching property setter turns it true.
 * This lets a consumer tell an unrequested or unread value from a real reading of zero. The flags
 * have no setters of their own and nothing resets them, so once a reading is set it stays valid
 * for the life of the object.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.Degassers
{
    /// <summary>
	/// Degasser monitor data event argument
    /// </summary>
	internal class MonitorDataEventArgs : EventArgs
	{
        // properties for defferent data
        private int mPressure;
        private double mTemperature;
        private double mPumpVoltage;
        private int mPumpCurrent;
        private int mValveCurrent;

        private bool mIsPressureValid;
        private bool mIsTemperatureValid;
        private bool mIsPumpVoltageValid;
        private bool mIsPumpCurrentValid;
        private bool mIsValveCurrentValid;

        /// <summary>
        /// Readings start at zero and flags at false, so a reading the driver never assigns reports
        /// invalid.
        /// </summary>
        public MonitorDataEventArgs()
        {
            mPressure = 0;
            mTemperature = 0;
            mPumpVoltage = 0;
            mPumpCurrent = 0;
            mValveCurrent = 0;

            mIsPressureValid = false;
            mIsTemperatureValid = false;
            mIsPumpVoltageValid = false;
            mIsPumpCurrentValid = false;
            mIsValveCurrentValid = false;
        }

        /// <summary>
        /// Pressure and the two currents are parsed as integers; temperature and pump voltage are
        /// parsed as doubles.
        /// </summary>
        public int Pressure
        {
            get { return mPressure; }
            set
            {
                mPressure = value;
                // Assigning any value, even 0, marks the reading as valid.
                mIsPressureValid = true;
            }
        }

        public double Temperature
        {
            get { return mTemperature; }
            set
            {
                mTemperature = value;
                mIsTemperatureValid = true;
            }
        }

        public double PumpVoltage
        {
            get { return mPumpVoltage; }
            set
            {
                mPumpVoltage = value;
                mIsPumpVoltageValid = true;
            }
        }

        public int PumpCurrent
        {
            get { return mPumpCurrent; }
            set
            {
                mPumpCurrent = value;
                mIsPumpCurrentValid = true;
            }
        }

        public int ValveCurrent
        {
            get { return mValveCurrent; }
            set
            {
                mValveCurrent = value;
                mIsValveCurrentValid = true;
            }
        }

        /// <summary>
        /// The Is...Valid getters are read-only and change only through the matching value setter.
        /// </summary>
        public bool IsPressureValid
        {
            get { return mIsPressureValid; }
        }

        public bool IsTemperatureValid
        {
            get { return mIsTemperatureValid; }
        }

        public bool IsPumpVoltageValid
        {
            get { return mIsPumpVoltageValid; }
        }

        public bool IsPumpCurrentValid
        {
            get { return mIsPumpCurrentValid; }
        }

        public bool IsValveCurrentValid
        {
            get { return mIsValveCurrentValid; }
        }
	}
}
