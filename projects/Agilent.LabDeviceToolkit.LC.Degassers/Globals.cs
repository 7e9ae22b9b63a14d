using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Degassers
{
    internal static class DegasserGlobals
    {
        public const String SupportedPumps = "1310A|1311A|1312A|1312B|1376A|2226A";
        public const String RequiredPumpFirmware = "A.06.12";
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.Degassers.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ApproxTimePumpTest
        {
            get
            {
                return ResourceManager.GetString("ApproxTimePumpTest", resourceCulture);
            }
        }

        internal static string ApproxTimeValveTest
        {
            get
            {
                return ResourceManager.GetString("ApproxTimeValveTest", resourceCulture);
            }
        }

        internal static string AxisCurrent
        {
            get
            {
                return ResourceManager.GetString("AxisCurrent", resourceCulture);
            }
        }

        internal static string AxisPressure
        {
            get
            {
                return ResourceManager.GetString("AxisPressure", resourceCulture);
            }
        }

        internal static string AxisTemperature
        {
            get
            {
                return ResourceManager.GetString("AxisTemperature", resourceCulture);
            }
        }

        internal static string AxisTime
        {
            get
            {
                return ResourceManager.GetString("AxisTime", resourceCulture);
            }
        }

        internal static string AxisVoltage
        {
            get
            {
                return ResourceManager.GetString("AxisVoltage", resourceCulture);
            }
        }

        internal static string ErrorAmbientPressure
        {
            get
            {
                return ResourceManager.GetString("ErrorAmbientPressure", resourceCulture);
            }
        }

        internal static string ErrorClosedValvePressure
        {
            get
            {
                return ResourceManager.GetString("ErrorClosedValvePressure", resourceCulture);
            }
        }

        internal static string ErrorConnection
        {
            get
            {
                return ResourceManager.GetString("ErrorConnection", resourceCulture);
            }
        }

        internal static string ErrorInvalidSerial
        {
            get
            {
                return ResourceManager.GetString("ErrorInvalidSerial", resourceCulture);
            }
        }

        internal static string ErrorOpenValvePressure
        {
            get
            {
                return ResourceManager.GetString("ErrorOpenValvePressure", resourceCulture);
            }
        }

        internal static string ErrorPumpFirmware
        {
            get
            {
                return ResourceManager.GetString("ErrorPumpFirmware", resourceCulture);
            }
        }

        internal static string ErrorVacuumPressure
        {
            get
            {
                return ResourceManager.GetString("ErrorVacuumPressure", resourceCulture);
            }
        }

        internal static string NameAmbientPressure
        {
            get
            {
                return ResourceManager.GetString("NameAmbientPressure", resourceCulture);
            }
        }

        internal static string NameAmbientPressureLimit
        {
            get
            {
                return ResourceManager.GetString("NameAmbientPressureLimit", resourceCulture);
            }
        }

        internal static string NameClosedValvePressure
        {
            get
            {
                return ResourceManager.GetString("NameClosedValvePressure", resourceCulture);
            }
        }

        internal static string NameOpenValvePressure
        {
            get
            {
                return ResourceManager.GetString("NameOpenValvePressure", resourceCulture);
            }
        }

        internal static string NamePressure
        {
            get
            {
                return ResourceManager.GetString("NamePressure", resourceCulture);
            }
        }

        internal static string NamePumpCurrent
        {
            get
            {
                return ResourceManager.GetString("NamePumpCurrent", resourceCulture);
            }
        }

        internal static string NamePumpVoltage
        {
            get
            {
                return ResourceManager.GetString("NamePumpVoltage", resourceCulture);
            }
        }

        internal static string NameTemperature
        {
            get
            {
                return ResourceManager.GetString("NameTemperature", resourceCulture);
            }
        }

        internal static string NameVacuum
        {
            get
            {
                return ResourceManager.GetString("NameVacuum", resourceCulture);
            }
        }

        internal static string NameVacuumPressure
        {
            get
            {
                return ResourceManager.GetString("NameVacuumPressure", resourceCulture);
            }
        }

        internal static string NameVacuumPressureLimit
        {
            get
            {
                return ResourceManager.GetString("NameVacuumPressureLimit", resourceCulture);
            }
        }

        internal static string NameValveCurrent
        {
            get
            {
                return ResourceManager.GetString("NameValveCurrent", resourceCulture);
            }
        }

        internal static string StatusConnected
        {
            get
            {
                return ResourceManager.GetString("StatusConnected", resourceCulture);
            }
        }

        internal static string StatusConnecting
        {
            get
            {
                return ResourceManager.GetString("StatusConnecting", resourceCulture);
            }
        }

        internal static string StatusDisconnected
        {
            get
            {
                return ResourceManager.GetString("StatusDisconnected", resourceCulture);
            }
        }

        internal static string UnitCelsius
        {
            get
            {
                return ResourceManager.GetString("UnitCelsius", resourceCulture);
            }
        }

        internal static string UnitFahrenheit
        {
            get
            {
                return ResourceManager.GetString("UnitFahrenheit", resourceCulture);
            }
        }

        internal static string UnitHours
        {
            get
            {
                return ResourceManager.GetString("UnitHours", resourceCulture);
            }
        }

        internal static string UnitMilliampere
        {
            get
            {
                return ResourceManager.GetString("UnitMilliampere", resourceCulture);
            }
        }

        internal static string UnitMillibar
        {
            get
            {
                return ResourceManager.GetString("UnitMillibar", resourceCulture);
            }
        }

        internal static string UnitSeconds
        {
            get
            {
                return ResourceManager.GetString("UnitSeconds", resourceCulture);
            }
        }

        internal static string UnitTorr
        {
            get
            {
                return ResourceManager.GetString("UnitTorr", resourceCulture);
            }
        }

        internal static string UnitVolts
        {
            get
            {
                return ResourceManager.GetString("UnitVolts", resourceCulture);
            }
        }
    }
}
