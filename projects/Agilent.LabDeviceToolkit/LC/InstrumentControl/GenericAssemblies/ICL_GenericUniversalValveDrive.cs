/*
 * Presents a valve drive through a device and its tag reader. Valve identity comes from the PN,
 * RN, SN and MT tag fields, each read with its own device query, and the position is read and set
 * with direct commands.
 */
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies
{
    public class ICL_GenericUniversalValveDrive : ICL_IValveDrive
    {
        private ICL_BaseDevice device;
        private ICL_ITagTranceiver tagTranceiver;
        public ICL_GenericUniversalValveDrive(ICL_BaseDevice device, ICL_ITagTranceiver tagTranceiver)
        {
            this.device = device;
            this.tagTranceiver = tagTranceiver;
        }

        public ICL_ValveInfo ValveInfo
        {
            get
            {
                // With no PN field there is no valve information at all; otherwise the remaining
                // fields come from the helpers below, and fields they do not cover keep their
                // defaults.
                if (tagTranceiver.TryGetString("PN", out string productNumber))
                {
                    return new ICL_ValveInfo()
                    {
                        ProductNumber = productNumber,
                        RealProductNumber = this.ValveRealProductNumber,
                        SerialNumber = this.ValveSerialNumber,
                        MaxTemperature = this.ValveMaxTemperature
                    };
                }
                else return null;
            }
        }

        private string ValveRealProductNumber
        {
            get
            {
                // Falling back to PN means a valve without RN reports equal numbers, which
                // ICL_ValveInfo.IsEmulating treats as not emulating.
                if (tagTranceiver.TryGetString("RN", out string val)) // REAL Product number
                {
                    return val;
                }
                else if (tagTranceiver.TryGetString("PN", out val)) // Product number if no real
                {
                    return val;
                }
                else return null;
            }
        }

        private string ValveSerialNumber
        {
            get
            {
                if (tagTranceiver.TryGetString("SN", out string val))
                {
                    return val;
                }
                else return null;
            }
        }

        private double ValveMaxTemperature
        {
            get
            {
                // NaN, not zero, marks a missing or unparsable maximum temperature.
                if (tagTranceiver.TryGetDouble("MT", out double val))
                {
                    return val;
                }
                else return double.NaN;
            }
        }

        public bool IsSimulatingValve
        {
            get
            {
                //Set indicator for an emulated valve
                return false;
            }
        }

        public int Pos
        {
            get
            {
                var reply = this.device.SendCommand("ACT:POS?");
                // The position is reply parameter 0 read as a double and truncated toward zero by
                // the cast, so 2.0 gives 2.
                return (int)reply.GetDoubleParam(0);
            }

            set
            {
                // The reply to the set command is not inspected.
                this.device.SendCommand($"POS {value}");

            }
        }
    }
}
