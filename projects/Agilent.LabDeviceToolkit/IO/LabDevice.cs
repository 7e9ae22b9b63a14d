/*
 * Holds a lab device's description as plain get/set properties over private fields: its instrument
 * and connection objects, a numeric ID, whether it is the device under test, and two type names
 * kept as strings. No property validates or reacts to the value it is given.
 */
using System;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// The bare minimum needs to describe a Lab Device.
    /// </summary>
    public class LabDevice
    {
        private IInstrument instrument;
        private IConnect connect;
        private int id;
        private bool isDeviceUnderTest;
        private string labDeviceDriverType;
        private string labDeviceConnectType;

        public IInstrument Instrument
        {
            get { return instrument; }
            set { instrument = value; }
        }

        public IConnect Connect
        {
            get { return connect; }
            set { connect = value; }
        }

        public int ID 
        {
            get { return id; }
            set { id = value; }
        }

        public bool IsDeviceUnderTest
        {
            get { return isDeviceUnderTest; }
            set { isDeviceUnderTest = value; }
        }

        public string LabDeviceDriverType
        {
            get { return labDeviceDriverType; }
            set { labDeviceDriverType = value; }
        }

        public string LabDeviceConnectType
        {
            get { return labDeviceConnectType; }
            set { labDeviceConnectType = value; }
        }

        public LabDevice()
        {
            // The two type strings start as empty rather than null, while Instrument and Connect
            // stay null and ID stays zero until they are set.
            labDeviceDriverType = String.Empty;
            labDeviceConnectType = String.Empty;
        }
    }
}
