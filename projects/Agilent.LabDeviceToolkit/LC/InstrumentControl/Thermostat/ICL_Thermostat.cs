/*
 * Drives a one- or two-sided thermostat through text commands sent with SendCommand, so every
 * property getter and setter is a device round trip with nothing cached. Each side has a setpoint,
 * a remote flag and two sentinel setpoints for OFF and KEEP. The right side can also follow the
 * left while separation is off. getTemperatureMode folds the separation, remote and setpoint
 * readings into one TemperatureMode, and the mode setters turn a chosen mode back into those
 * individual commands. SwitchOn and SwitchOff add the thermostat control flag to the base
 * switching, and DoMakeReady chains base readiness, SwitchOn and a state wait. Temperature limits
 * and the presence of a second side are fixed tables keyed by module type.
 */
using System;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Thermostat
{
    [ReflectionModule2ClassMapping("[GK]1316|[GK]4283|[GK]7116|[GK]7130")]
    public class ICL_Thermostat : ICL_BaseDevice, ICL_IValveDriveProvider, ICL_IThermostat
    {
        public enum TemperatureMode { OFF, SETPOINT, REMOTE, KEEP, AS_LEFT }
        /// <summary>
        /// Sentinel setpoints below absolute zero (about -273.15 °C), so no real setpoint can be
        /// taken for OFF or KEEP. getTemperatureMode compares against them exactly.
        /// </summary>
        private const double TEMPERATURE_OFF = -274.0;
        private const double TEMPERATURE_KEEP = -275.0;

        internal ICL_Thermostat(IIxteVexDevDrv devDrv, LC1100Module mod) : base(devDrv, mod) { }

        /// <summary>
        /// Put the thermostat into "Ready" state (mission: "Everything is OK, start the pump!").
        /// </summary>
        public override bool SwitchOn()
        {
            // Base switching runs first, then thermostat control is enabled. The base result is
            // returned, and the THRM reply is not checked.
            var rsl = base.SwitchOn();
            ThermoControl = true;
            return rsl;
        }

        /// <summary>
        /// Switch off or put the HeatX into "Power Off" state.
        /// </summary>
        public override bool SwitchOff()
        {
            // Mirrors SwitchOn: base switching first, then thermostat control is turned off.
            var rsl = base.SwitchOff();
            ThermoControl = false;
            return rsl;
        }

        public override bool DoMakeReady()
        {
            var baseReady = base.DoMakeReady();
            var switchedOn = SwitchOn();
            // The state wait runs only when both steps succeeded, and its own result becomes the
            // return value.
            if (baseReady & switchedOn)
            {
                return WaitForDefinedState(LcModule.ModuleType.Contains("7130") ? 30800 : 2800, 30);//7130 takes more time to achieve ready!!  
            }
            return false;
        }

        public double LeftTemperature { get { return SendCommand<double>("ACT:TEMP?"); } }
        public double RightTemperature { get { return SendCommand<double>("ACT:RTMP?"); } }

        bool Separation
        {
            // Any positive reply means separated. With separation off, the right side reports
            // AS_LEFT (see RightTemperatureMode).
            get { return 0 < SendCommand<int>("SEP?"); }
            set { SendCommand("SEP " + (value ? "1" : "0")); }
        }

        bool LeftRemoteTemperature // Kommando LRT
        {
            get { return 0 < SendCommand<int>("LRT?"); }
            set { SendCommand("LRT " + (value ? "1" : "0")); }
        }

        bool RightRemoteTemperature // Kommando RRT
        {
            get { return 0 < SendCommand<int>("RRT?"); }
            set { SendCommand("RRT " + (value ? "1" : "0")); }
        }

        private TemperatureMode getTemperatureMode(double setpoint, bool remoteActive, bool followsLeft)
        {
            // Checks run in priority order: following the left beats everything, then remote, then
            // the two sentinels. Example: the right side with SEP? returning 0 reports AS_LEFT
            // even if its setpoint is -274. The left side always passes true, so it never reports
            // AS_LEFT.
            if (!followsLeft) return TemperatureMode.AS_LEFT;
            if (remoteActive) return TemperatureMode.REMOTE;
            if (setpoint == TEMPERATURE_OFF) return TemperatureMode.OFF;
            if (setpoint == TEMPERATURE_KEEP) return TemperatureMode.KEEP;
            return TemperatureMode.SETPOINT;
        }

        public TemperatureMode LeftTemperatureMode
        {
            get { return getTemperatureMode(SendCommand<double>("TEMP?"), LeftRemoteTemperature, true); }
            set
            {
                switch (value)
                {
                    case TemperatureMode.SETPOINT:
                        // Reads ACT:SETL? and writes the value back with TEMP, so the device gets
                        // an explicit setpoint equal to what it currently reports before remote is
                        // turned off.
                        LeftTemperatureSetpoint = LeftTemperatureSetpoint;
                        LeftRemoteTemperature = false;
                        break;
                    case TemperatureMode.REMOTE:
                        LeftRemoteTemperature = true;
                        //Do not change Setpoint!
                        break;
                    case TemperatureMode.OFF:
                        LeftRemoteTemperature = false;
                        LeftTemperatureSetpoint = TEMPERATURE_OFF;
                        break;
                    case TemperatureMode.KEEP:
                        LeftRemoteTemperature = false;
                        LeftTemperatureSetpoint = TEMPERATURE_KEEP;
                        break;
                    case TemperatureMode.AS_LEFT:
                        // AS_LEFT is meaningful only for the right side, so it is rejected here.
                        // Values outside the enum fall to default and change nothing.
                        throw new InvalidOperationException("Left can’t follow itself!");
                    default:
                        break;
                }
            }
        }

        public TemperatureMode RightTemperatureMode
        {
            // Separation is passed as followsLeft, so with separation off the right side reports
            // AS_LEFT whatever its setpoint or remote flag.
            get { return getTemperatureMode(SendCommand<double>("RTMP?"), RightRemoteTemperature, Separation); }
            set
            {
                switch (value)
                {
                    case TemperatureMode.SETPOINT:
                        // Every mode except AS_LEFT turns separation on first; otherwise the
                        // getter would still report AS_LEFT.
                        Separation = true;
                        RightRemoteTemperature = false;
                        // Re-sends the right setpoint currently reported by ACT:SETR? through
                        // RTMP.
                        RightTemperatureSetpoint = RightTemperatureSetpoint;
                        break;
                    case TemperatureMode.REMOTE:
                        Separation = true;
                        RightRemoteTemperature = true;
                        //Do not change Setpoint!
                        break;
                    case TemperatureMode.OFF:
                        Separation = true;
                        RightRemoteTemperature = false;
                        RightTemperatureSetpoint = TEMPERATURE_OFF;
                        break;
                    case TemperatureMode.KEEP:
                        Separation = true;
                        RightRemoteTemperature = false;
                        RightTemperatureSetpoint = TEMPERATURE_KEEP;
                        break;
                    case TemperatureMode.AS_LEFT:
                        // Turning separation off is what makes the getter report AS_LEFT; remote
                        // is cleared as well.
                        Separation = false;
                        RightRemoteTemperature = false;
                        //Do not change Setpoint!
                        break;
                }
            }
        }

        public double LeftTemperatureSetpoint
        {
            get
            {
                // The getter reads ACT:SETL? while the setter sends TEMP; the mode getter reads
                // TEMP? instead.
                return SendCommand<double>("ACT:SETL?");
            }
            set
            {
                // Invariant formatting keeps a decimal point, so 37.5 goes out as "TEMP 37.5" and
                // the OFF sentinel as "TEMP -274".
                SendCommand("TEMP " + value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public double RightTemperatureSetpoint
        {
            get { return SendCommand<double>("ACT:SETR?"); }
            set { SendCommand("RTMP " + value.ToString(CultureInfo.InvariantCulture)); }
        }

        public bool ThermoControl
        {
            get { return SendCommand<bool>("THRM?"); }
            set { SendCommand("THRM " + (value ? "1" : "0")); }
        }

        public virtual ICL_IValveDrive ValveDrive
        {
            // Due to Lifetime restriction, create a new object that has the old device as its lifetime..
            get { return new instance.ProjectSpecific.ICL_G1316C_ValveDrive(this); }
        }

        #region Temperature limits
        /// <summary>
        /// Maximum Temperature that the thermostat can reach
        /// </summary>
        public virtual double MaxTemperature
        {
            get
            {
                // Any module type not listed throws, including 7116 types that the mapping
                // attribute accepts. ICL_Thermostat_Grisu overrides this for 7116A and 7116B.
                switch (LcModule.ModuleType)
                {
                    case "G1316A":
                    case "K1316A":
                    case "G7130A":
                    case "K7130A":
                        return 80;
                    case "G1316B":
                    case "K1316B":
                    case "G1316C":
                    case "K1316C":
                    case "G4283A":
                    case "K4283A":
                        return 100;
                    default: throw new InvalidOperationException("Unknown module " + LcModule.ModuleType);
                }
            }
        }

        /// <summary>
        /// Minimum Temperature the HX can reach
        /// </summary>
        public virtual double MinTemperature
        {
            get
            {
                // Together with MaxTemperature this gives, for example, -5 to 100 for a G1316C and
                // 10 to 80 for a G7130A.
                switch (LcModule.ModuleType)
                {
                    case "G1316A":
                    case "K1316A":
                    case "G1316B":
                    case "K1316B":
                    case "G1316C":
                    case "K1316C":
                    case "G4283A":
                    case "K4283A":
                        return -5;
                    case "G7130A":
                    case "K7130A":
                        return 10;
                    default: throw new InvalidOperationException("Unknown module " + LcModule.ModuleType);
                }
            }
        }
        #endregion
        public virtual bool HasSecondSide
        {
            get 
            {
                // Only the 1316 types report a right side. The 4283 and 7130 types do not, and any
                // other type throws.
                switch (LcModule.ModuleType)
                {
                    case "G1316A":
                    case "K1316A":
                    case "G1316B":
                    case "K1316B":
                    case "G1316C":
                    case "K1316C":
                        return true;
                    case "G4283A":
                    case "K4283A":
                    case "G7130A":
                    case "K7130A":
                        return false;
                    default: throw new InvalidOperationException("Unknown module " + LcModule.ModuleType);
                }
            }
        }
    }
}
