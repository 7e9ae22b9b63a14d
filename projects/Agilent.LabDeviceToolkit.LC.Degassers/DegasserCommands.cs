using System;

namespace Agilent.LabDeviceToolkit.LC.Degassers
{
    /// <summary>
    /// Defines the degasser commands.
    /// </summary>
    internal static class DegasserCommands
    {
        /// <summary>
        /// Describes the prefix of the degasser command line
        /// </summary>
        public const String Prefix = "\x1b";
        /// <summary>
        /// Defines the delimiter of the degasser command line
        /// </summary>
        public const String Delimiter = "\x0D";

        /// <summary>
        /// Defines the command to read the version of degasser command set
        /// </summary>
        public const String ReadVersion = "RDVR";

        /// <summary>
        /// Defines the command to get the serial number of box
        /// </summary>
        public const String ReadSerial = "RDSN";

        /// <summary>
        /// Defines the command to read ontime
        /// </summary>
        public const String ReadOntime = "RDPL";

        /// <summary>
        /// Defines the command to read pressure.
        /// </summary>
        public const String ReadPressure = "RDPR";

        /// <summary>
        /// Defines the command to read temperature
        /// </summary>
        public const String ReadTemperature = "RDTP";

        /// <summary>
        /// Defines the command to read the pump current
        /// </summary>
        public const String ReadPumpCurrent = "RDPC";

        /// <summary>
        /// Defines the command to read the pump voltage
        /// </summary>
        public const String ReadPumpVoltage = "RDPV";

        /// <summary>
        /// Defines the command to read the valve current
        /// </summary>
        public const String ReadValveCurrent = "RDVC";


        /// <summary>
        /// Defines the command to set the control mode to auto pressure
        /// </summary>
        public const String SetAutoPressureControl = "CTLP";

        /// <summary>
        /// Defines the command to set the control mode to manual pressure
        /// </summary>
        public const String SetManualPressureControl = "SETP";

        /// <summary>
        /// Defines the command to set the pump voltage
        /// </summary>
        public const String SetPumpVoltage = "SETV";

        /// <summary>
        /// Defines the command to write the serial number of box
        /// </summary>
        public const String WriteSerialNumber = "WRSN";

        /// <summary>
        /// Defines the command to reset the ontime
        /// </summary>
        public const String ResetOntime = "PLRS";

        /// <summary>
        /// Describes the command to write the memory
        /// </summary>
        public const String WriteMemory = "PWMX";
    }
 
    /// <summary>
    /// Defines the degasser delegate
    /// </summary>
    public delegate void DataReceivedEventHandler(Byte[] data);

    /// <summary>
    /// Defines the degasser connector.
    /// </summary>
    internal interface IDegasserConnector
    {
        /// <summary>
        /// Connects the degasser
        /// </summary>
        /// <returns> True for connected. False for not connected. </returns>
        Boolean Connect();
        /// <summary>
        /// Disconnects the degasser
        /// </summary>
        void Disconnect();
        /// <summary>
        /// Writes command to the degasser
        /// </summary>
        /// <param name="data">  cmmand to be sent </param>
        /// <returns> True for sending successfully.  False for fail to send. </returns>
        Boolean Write(String data);
        /// <summary>
        /// Returns existing result from degasser.
        /// </summary>
        /// <returns></returns>
        String ReadExisting();
    }

}
