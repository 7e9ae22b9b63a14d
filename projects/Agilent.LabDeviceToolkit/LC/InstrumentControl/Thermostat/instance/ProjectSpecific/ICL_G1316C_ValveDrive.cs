/*
 * Exposes a thermostat's valve drive through ICL_IValveDrive by sending valve commands through the
 * device passed in. Nothing is cached, so each property read costs one or more round trips.
 * ValveInfo combines the VLVI queries for the installed valve. The SFTT commands switch and read a
 * simulated valve with its mechanical and mapping data. Pos reads and moves the valve through
 * VALV.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Thermostat.instance.ProjectSpecific
{
    public class ICL_G1316C_ValveDrive : ICL_IValveDrive
    {
        /// <summary>
        /// Receives every command. ICL_Thermostat.ValveDrive builds a new drive around itself on
        /// each access.
        /// </summary>
        ICL_BaseDevice device;
        public ICL_G1316C_ValveDrive(ICL_BaseDevice device)
        {
            this.device = device;
        }
        public ICL_ValveInfo ValveInfo
        {
            // Three properties cost three queries: VLVI:ID? is sent twice, once for the product
            // number (field 0) and once for the serial number (field 1).
            get { return new ICL_ValveInfo() { ProductNumber = ValveProductNumber,
                                               RealProductNumber = ValveRealProductNumber,
                                               SerialNumber = ValveSerialNumber }; }
        }

        public bool ValveSimulationActive
        {
            // Any positive first parameter counts as active, whereas IsSimulatingValve tests its
            // own query for exactly 1.
            get { return device.SendCommand("SFTT:CTRL?").GetDoubleParam(0) > 0; }
            set { device.SendCommand("SFTT:CTRL " + (value ? "1" : "0")); }
        }

        public ICL_ValveInfo SimulatedValveInfo
        {
            get
            {
                var vi = new ICL_ValveInfo();
                var reply_ID = device.SendCommand("SFTT:ID?");
                vi.ProductNumber = reply_ID.GetStringParam(0);
                vi.SerialNumber = reply_ID.GetStringParam(1);
                var reply_RN = device.SendCommand("SFTT:RN?");
                // The real product number falls back to the simulated product number when SFTT:RN?
                // is rejected.
                if (reply_RN.IsAcceptedCommand)
                {
                    vi.RealProductNumber = reply_RN.GetStringParam(0);
                }
                else
                {
                    vi.RealProductNumber = vi.ProductNumber;
                }

                var reply_Mech = device.SendCommand("SFTT:MECH?");
                // Mechanical data comes back as six numeric fields in this order. Each is read as
                // a double and truncated toward zero, so 2.9 becomes 2.
                vi.MaxPressure = (int)reply_Mech.GetDoubleParam(0);
                vi.MaxSwitches = (int)reply_Mech.GetDoubleParam(1);
                vi.NumberOfPorts = (int)reply_Mech.GetDoubleParam(2);
                vi.NumberOfPositions = (int)reply_Mech.GetDoubleParam(3);
                vi.PositionDeltaAngle = (int)reply_Mech.GetDoubleParam(4);
                vi.IndexAngle = (int)reply_Mech.GetDoubleParam(5);

                vi.MappingInfo = new int[10];
                // Ten separate SFTT:MAPS? queries, index 0 to 9. From each reply only field 1 is
                // kept, stored at that index.
                for (int i = 0; i <= 9; i++)
                {
                    var reply_Maps = device.SendCommand("SFTT:MAPS? " + i.ToString());
                    vi.MappingInfo[i] = (int)reply_Maps.GetDoubleParam(1);
                }
                return vi;
            }
            // Assignments are accepted and discarded.
            set { }
        }

        public bool IsSimulatingValve
        {
            get { return device.SendCommand("SFTT:STAT?").GetDoubleParam(0) == 1; }
        }

        string ValveProductNumber
        {
            get
            {
                return device.SendCommand("VLVI:ID?").GetStringParam(0);
            }
        }

        public string ValveRealProductNumber
        {
            get { return device.SendCommand("VLVI:RN?").GetStringParam(0); }
        }

        string ValveSerialNumber
        {
            get
            {
                return device.SendCommand("VLVI:ID?").GetStringParam(1);
            }
        }

        public int Pos
        {
            get { return (int)device.SendCommand("VALV?").GetDoubleParam(0); }
            // Sends the position as given; the reply is not checked.
            set { device.SendCommand("VALV " + value.ToString()); }
        }
    }
}
