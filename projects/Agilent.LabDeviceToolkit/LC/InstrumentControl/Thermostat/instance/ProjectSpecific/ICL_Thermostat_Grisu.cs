/*
 * Extends the thermostat for the 7116 types with a not-ready bit field that device events keep
 * current, extra sensor readings, per-type limits and a valve drive built on tag transceivers. The
 * constructor registers a handler that stores the parameter of each event with code 10180 in
 * nrdyFlags and signals nrdyFlagsChangedEvent. It then seeds nrdyFlags from ACT:LRDY?.
 * WaitForTemperatureReached consumes that shared state, waking on each change until no temperature
 * not-ready bit is set or time runs out. BringHeatXToTemperature and DoMakeReady both end in that
 * wait.
 */
using System;
using Agilent.LabDeviceToolkit.IO;
using System.Threading;
using System.Globalization;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Thermostat.instance.ProjectSpecific
{
    [ReflectionModule2ClassMapping("[GK]7116[ABC]")]
    public class ICL_Thermostat_Grisu : ICL_Thermostat, ICL_ITagTranceiverProvider, ICL_IThermostat 
    {
        /// <summary>
        /// Latest not-ready bit field. The event handler and the constructor write it under a lock
        /// on the type, and WaitForTemperatureReached reads it.
        /// </summary>
        private uint nrdyFlags;

        private const uint DOOR_OPEN_NRDY_FLAG = 1 << 21;
        /// <summary>
        /// Bits 8 to 16; the temperature counts as reached only when all nine are clear. Example:
        /// flags of 0x200 (bit 9) mask to nonzero and the wait continues. Flags holding only bit
        /// 21, the door flag, mask to 0.
        /// </summary>
        private const uint TEMPERATURE_OUT_OF_SETPOINT_NRDY_MASK =
            1u << 8 | /* Bit m8: Temperature left not in setpoint */
            1u << 9 | /* Bit m9: Temperature right not in setpoint */
            1u << 10 | /* Bit m10: LeftHeatX not ready, outside overshoot range or MinTemp not reached */
            1u << 11 | /* Bit m11: RightHeatX not ready, outside overshoot range or  MinTemp not reached */
            1u << 12 | /* Bit m12: Left Heat Exchanger not ready */
            1u << 13 | /* Bit m13: Right Heat Exchanger not ready */
            1u << 14 | /* Bit m14: Left ready flag, ready is always true! */
            1u << 15 | /* Bit m15: Right ready flag, ready is always true! */
            1u << 16;

        /// <summary>
        /// Auto-reset, so each Set releases one WaitOne. A Set with no waiter stays signalled until
        /// the next wait consumes it.
        /// </summary>
        private AutoResetEvent nrdyFlagsChangedEvent = new AutoResetEvent(false);

        #region Signal IDs
        public const int SIGNAL_AMBIENT_TEMPERATURE = 0; // ACT:AMB

        public const int SIGNAL_LEFT_TEMPERATURE = 1; // ACT:TEMP
        public const int SIGNAL_LEFT_CALIBRATION_OFFSET = 2; // LSOF
        public const int SIGNAL_LEFT_UPPER_HEATEX_SENSOR = 3; // ACT:LUHX
        public const int SIGNAL_LEFT_LOWER_HEATEX_SENSOR = 4; // ACT:LLHX
        public const int SIGNAL_LEFT_HEATSINK_SENSOR = 5; // ACT:LDIF

        public const int SIGNAL_RIGHT_TEMPERATURE = 6; // ACT:RTMP
        public const int SIGNAL_RIGHT_CALIBRATION_OFFSET = 7; // RSOF
        public const int SIGNAL_RIGHT_UPPER_HEATEX_SENSOR = 8; // ACT:RUHX
        public const int SIGNAL_RIGHT_LOWER_HEATEX_SENSOR = 9; // ACT:RLHX
        public const int SIGNAL_RIGHT_HEATSINK_SENSOR = 10; // ACT:RDIF

        public const int SIGNAL_LEFT_PELTIER_CURRENT = 11; // ACT:LPCD
        public const int SIGNAL_LEFT_PELTIER_VOLTAGE = 12; // ACT:LPVD
        public const int SIGNAL_LEFT_PELTIER_RESISTANCE = 13; // LPRD
        public const int SIGNAL_LEFT_PELTIER_POWER = 14; // ACT:LPPW

        public const int SIGNAL_RIGHT_PELTIER_CURRENT = 17; // ACT:RPCD
        public const int SIGNAL_RIGHT_PELTIER_VOLTAGE = 18; // ACT:RPVD
        public const int SIGNAL_RIGHT_PELTIER_RESISTANCE = 19; // RPRD
        public const int SIGNAL_RIGHT_PELTIER_POWER = 20; // ACT:RPPW

        public const int SIGNAL_LEFT_FAN_SPEED = 23; // ACT:LFAN
        public const int SIGNAL_RIGHT_FAN_SPEED = 24; // ACT:RFAN

        public const int SIGNAL_ROTARY_VALVE = 500; // VALV

        #endregion

        internal ICL_Thermostat_Grisu(IIxteVexDevDrv devDrv, LC1100Module module) : base(devDrv, module)
        {
            // Registered before ACT:LRDY? is queried, so events arriving during that query are
            // already handled.
            RegisterRecvHandler<RecvData>(new RecvData(new EventHandler<ComponentDataEventArgs>((sender, e) =>
            {
                if (e.DataType == typeof(LCEventData))
                {
                    LCEventData revd = (LCEventData)e.Data;
                    // Only this event code carries the flags. Its parameter is parsed as an
                    // unsigned decimal integer, and uint.Parse throws on non-numeric text.
                    if (revd.CodeNumber == 10180)
                    {
                        lock (typeof(ICL_Thermostat_Grisu))
                        {
                            nrdyFlags = uint.Parse(revd.Param, CultureInfo.InvariantCulture);
                        }
                        // Signalled after the lock is released, so a woken waiter reads the new
                        // value.
                        nrdyFlagsChangedEvent.Set();
                    }
                }
            })));

            var getNotReadyFlags = SendCommand("ACT:LRDY?");
            if (getNotReadyFlags.IsAcceptedCommand)
            {
                // The flags are the fourth comma-separated field. For example, a reply
                // "a,b,c,2048" sets nrdyFlags to 2048, which is bit 11.
                string[] parameters = getNotReadyFlags.Reply.Split(',');
                lock (typeof(ICL_Thermostat_Grisu))
                {
                    nrdyFlags = uint.Parse(parameters[3], CultureInfo.InvariantCulture);
                }
            }
            else
            {
                // Zero means no not-ready bits, so a later temperature wait succeeds at its first
                // check unless an event changes the flags.
                nrdyFlags = 0;
            }
        }

        public double AmbientTemperature
        {
            get { return SendCommand<double>("ACT:AMB?"); }
            set
            {
                // Always throws; the ambient temperature can only be read.
                throw new InvalidOperationException("Changing the ambient temperature is not allowed, due to insufficent power and fear of global warming.");
            }
        }

        public double LeftReadyDelta { get { return SendCommand<double>("LRDD?"); } set { SendCommand("LRDD " + value.ToString(CultureInfo.InvariantCulture)); } }
        public double RightReadyDelta { get { return SendCommand<double>("RRDD?"); } set { SendCommand("RRDD " + value.ToString(CultureInfo.InvariantCulture)); } }

        public double[] Drift
        {
            get
            {
                var values = new double[2];
                // The reply must hold at least two comma-separated numbers. Extra fields are
                // ignored, and fewer make the indexing throw.
                var replies = SendCommand("ACT:DRIFT?").Reply.Split(',');
                values[0] = double.Parse(replies[0], CultureInfo.InvariantCulture);
                values[1] = double.Parse(replies[1], CultureInfo.InvariantCulture);
                return values;
            }
        }

        public double LeftUpperHeatExchangerTemperature { get { return SendCommand<double>("ACT:LUHX?"); } }
        public double LeftLowerHeatExchangerTemperature { get { return SendCommand<double>("ACT:LLHX?"); } }
        public double RightUpperHeatExchangerTemperature { get { return SendCommand<double>("ACT:RUHX?"); } }
        public double RightLowerHeatExchangerTemperature { get { return SendCommand<double>("ACT:RLHX?"); } }
        public bool DoorOpen { get {
            // Ordinal, case-sensitive match of "open" anywhere in the reply text.
            if (SendCommand("ACT:DOOR?").Reply.Contains("open"))
            {
                return true;
            }
            return false;
        } }

        public double LeftSensorsOffsetCalibrationValue { get { return SendCommand<double>("LSOF?"); } }
        public double RightSensorsOffsetCalibrationValue { get { return SendCommand<double>("RSOF?"); } }
        /// <summary>
        /// Minimum Temperature the HX can reach
        /// </summary>
        public override double MinTemperature
        {
            get
            {
                // Covers only 7116A and 7116B. A 7116C, which the mapping attribute accepts,
                // throws here as in MaxTemperature.
                switch (this.LcModule.ModuleType)
                {
                    case "G7116A":
                    case "K7116A":
                        return 4d;
                    case "G7116B":
                    case "K7116B":
                        return 0d;
                    default:
                        throw new InvalidOperationException("Unknown module type" + LcModule.ModuleType);
                }
            }
        }

        /// <summary>
        /// Maximum Temperature that the thermostat can reach
        /// </summary>
        public override double MaxTemperature
        {
            get
            {
                switch (LcModule.ModuleType)
                {
                    case "G7116A":
                    case "K7116A":
                        return 85d;
                    case "G7116B":
                    case "K7116B":
                        return 110d;
                    default:
                        throw new InvalidOperationException("Unknown module type" + LcModule.ModuleType);
                }
            }
        }

        public bool BringHeatXToTemperature(double temp, int timeout = 600, double readyDelta = .8)
        {
            // Switching the left mode re-sends the current left setpoint, so temp is written after
            // it and is the last TEMP sent.
            LeftTemperatureMode = TemperatureMode.SETPOINT;
            RightTemperatureMode = TemperatureMode.AS_LEFT;
            LeftTemperatureSetpoint = temp;
            // SwitchOn also turns thermostat control on. Its result is not used; the outcome is
            // whether the temperature is reached within timeout seconds.
            SwitchOn();
            return WaitForTemperatureReached(timeout);
        }
        private bool WaitForTemperatureReached(int timeout)
        {
            // The one-second pause comes before the clock starts, so the total wait can reach
            // about timeout + 1 seconds. A Set during the pause leaves the event signalled, so the
            // first WaitOne returns at once and the flags are rechecked.
            System.Threading.Thread.Sleep(1000);
            DateTime now = DateTime.UtcNow;
            int remaining;
            do
            {
                // Whole seconds left, truncated. Example: timeout 600 with 250.7 s elapsed gives
                // 350, and WaitOne then waits up to 350000 ms.
                remaining = timeout - (int)(DateTime.UtcNow - now).TotalSeconds;
                if (remaining <= 0)
                {
                    return false;
                }
                if ((nrdyFlags & TEMPERATURE_OUT_OF_SETPOINT_NRDY_MASK) == 0)
                {
                    return true;
                }
            } while (nrdyFlagsChangedEvent.WaitOne(remaining * 1000));

            // Reached when WaitOne times out with no flag change.
            return false;
        }

        public GenericAssemblies.ICL_ITagTranceivers TagTranceivers
        {
            get
            {
                // A new collection on each access; ValveDrive takes its "Valve" entry from it.
                return new GenericAssemblies.ICL_GenericTagTranceiverCollection(this);
            }
        }
        public override ICL_IValveDrive ValveDrive
        {
            get
            {
                // Due to Lifetime restriction, create a new object that has us as its lifetime..
                return new ICL_GenericUniversalValveDrive(this, this.TagTranceivers["Valve"]);
            }
        }

        public override bool HasSecondSide
        {
            get
            {
                // Always true for this class, unlike the type table in the base.
                return true;
            }
        }

        public override bool DoMakeReady()
        {
            // Unlike the base, this does not call base.DoMakeReady. The result of
            // WaitForDefinedState is not used, and the temperature wait runs even if SwitchOn
            // returned false, so that wait alone decides the return value.
            if (SwitchOn())
            {
                WaitForDefinedState(32001, 30);
            }
            return WaitForTemperatureReached(600);
        }
    }

}
