/*
 * Builds a driver with a LICOP connector for the given address and connects it, throwing when
 * Connect returns false, so only a connected driver is passed to ICL_Instrument.
 */
using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    public static class InstrumentFactory
    {
        public static ICL_Instrument FromConnectAddress(string address)
        {
            var deviceDriver = new IxteVexDevDrv
            {
                Connection = new AgilentNETLICOPConnector
                {
                    Address = address,
                    EnforceTelnet = false
                }
            };

            if (!deviceDriver.Connection.Connect())
            {
                throw new Exception("LCDeviceDriver Connect() returned false");
            }

            return new ICL_Instrument(deviceDriver);
        }
    }
}
