// Stand-in for an LC instrument (see Program.cs): the multisampler's sample cooler (option
// THERMOSTAT; HEATED_THERMOSTAT adds its heater). The evaporator (PT1000) follows the set
// temperature while the cooler is on, else the ambient temperature, each tick a step of its time
// constant; the condenser warms above ambient while the compressor runs. Its signals go out on
// the signal monitor (StandInModule.SignalMonitor.cs). Not a model of real hardware.
using System;

namespace LicopModuleStandIn
{
    /// <summary>
    /// The sample cooler: THRM:SER?, THRM:TYPE?, THRM:REV? (its tag), THRM:TEMP (set temperature),
    /// THRM:PWR 0/1, THRM:DC (controllers disconnected), THRM:SENS? n (0 PT1000, 1 condenser:
    /// "n,°C"), the heater THRM:HCTRL (1 the module controls it), THRM:HVLT (voltage in percent
    /// while the module does not), THRM:HTESTR? (its resistance, measured while it heats).
    /// Signals: 5101 PT1000 and 5114 condenser temperature (m°C), 5106 compressor current (mA),
    /// 5103/5104 evaporator and condenser fan (rpm), 5138 superheat (mK), 5127/5128 heater current
    /// (mA) and voltage (mV).
    /// </summary>
    public sealed partial class MultisamplerModule
    {
        private const double HeaterSupply = 24.0;

        public string CoolerSerial { get; set; } = "DEAAD00011";
        public string CoolerPart { get; set; } = "G7167-60005";
        public string CoolerRevision { get; set; } = "2";
        public double Ambient { get; set; } = 22.0;
        /// <summary>Seconds the evaporator takes for about two thirds of its way to its target.</summary>
        public double CoolingTimeConstant { get; set; } = 30.0;
        public double HeaterResistance { get; set; } = 47.0;

        public bool CoolerOn { get; private set; }
        public double SetTemperature { get; private set; } = 4.0;
        public double EvaporatorTemperature { get; private set; } = double.NaN;
        public double CondenserTemperature { get; private set; } = double.NaN;
        public int HeaterControl { get; private set; } = 1;
        public double HeaterVoltagePercent { get; private set; }
        private DateTime mLastCoolerTick = DateTime.MinValue;

        private bool HasCooler { get { return Options.Contains("THERMOSTAT"); } }

        private string Cooler(string header, string argument)
        {
            if (!header.StartsWith("THRM:") || !HasCooler)
                return null;
            StartCooler();
            switch (header)
            {
                case "THRM:SER?": return CoolerSerial;
                case "THRM:TYPE?": return CoolerPart;
                case "THRM:REV?": return CoolerRevision;
                case "THRM:TEMP": SetTemperature = Number(argument, -10, 60); return "";
                case "THRM:TEMP?": return SetTemperature.ToString("0.00", Invariant);
                case "THRM:PWR": CoolerOn = Number(argument, 0, 1) == 1; return "";
                case "THRM:PWR?": return CoolerOn ? "1" : "0";
                case "THRM:DC": Number(argument, 0, 1); return "";
                case "THRM:SENS?":
                    {
                        int sensor = (int)Number(argument, 0, 1);
                        return string.Format(Invariant, "{0},{1:0.00}", sensor, sensor == 0 ? EvaporatorTemperature : CondenserTemperature);
                    }
            }
            if (!Options.Contains("HEATED_THERMOSTAT"))
                return null;
            switch (header)
            {
                case "THRM:HCTRL": HeaterControl = (int)Number(argument, 0, 1); return "";
                case "THRM:HCTRL?": return HeaterControl.ToString(Invariant);
                case "THRM:HVLT":
                    if (HeaterControl == 1)
                        throw new InvalidOperationException(header);
                    HeaterVoltagePercent = Number(argument, 0, 100);
                    return "";
                case "THRM:HVLT?": return HeaterVoltagePercent.ToString("0", Invariant);
                case "THRM:HTESTR?":
                    if (HeaterCurrent == 0)
                        throw new InvalidOperationException(header);
                    return (HeaterVoltage / HeaterCurrent).ToString("0.000", Invariant);
                default: return null;
            }
        }

        private void StartCooler()
        {
            if (double.IsNaN(EvaporatorTemperature))
            {
                EvaporatorTemperature = Ambient;
                CondenserTemperature = Ambient;
            }
        }

        private double HeaterVoltage { get { return HeaterControl == 0 ? HeaterSupply * HeaterVoltagePercent / 100 : 0; } }
        private double HeaterCurrent { get { return HeaterVoltage / HeaterResistance; } }

        protected override void TickModule(DateTime now)
        {
            lock (Sync)
            {
                double seconds = mLastCoolerTick == DateTime.MinValue ? 0 : (now - mLastCoolerTick).TotalSeconds;
                mLastCoolerTick = now;
                // the open path releases the meter's pressure
                if (!MeterPathClosed)
                    mMeterPressure = 0;
                if (!HasCooler)
                    return;
                StartCooler();
                // the heater's power warms the evaporator a little (0.01 K/s per watt)
                double target = CoolerOn ? SetTemperature : Ambient;
                EvaporatorTemperature += (target - EvaporatorTemperature) * Math.Min(1, seconds / CoolingTimeConstant)
                    + HeaterVoltage * HeaterCurrent * 0.01 * seconds;
                double condenser = CoolerOn ? Ambient + 8 : Ambient;
                CondenserTemperature += (condenser - CondenserTemperature) * Math.Min(1, seconds / 20);
            }
        }

        protected override double? SignalValue(int signal)
        {
            if (signal == MeterPositionSignal)
                return MeterPosition;
            if (signal >= 5160 && signal <= 5167)
                return HandlerSignal(signal, SampleTime);
            if (!HasCooler)
                return null;
            StartCooler();
            switch (signal)
            {
                case 5101: return EvaporatorTemperature;
                case 5114: return CondenserTemperature;
                case 5106: return CoolerOn ? 1.8 : 0;
                case 5103: return CoolerOn ? 2400 : 0;
                case 5104: return CoolerOn ? 2800 : 0;
                case 5138: return CoolerOn ? 6 : 0;
                case 5127: return Options.Contains("HEATED_THERMOSTAT") ? HeaterCurrent : (double?)null;
                case 5128: return Options.Contains("HEATED_THERMOSTAT") ? HeaterVoltage : (double?)null;
                default: return null;
            }
        }

        protected override int SignalCounts(int signal, out string unit)
        {
            unit = signal == 5103 || signal == 5104 ? "rpm" : signal == 5106 || signal == 5127 ? "A" : signal == 5128 ? "V" : signal == MeterPositionSignal ? "ul"
                : signal >= 5160 && signal <= 5163 ? "mm" : signal >= 5164 && signal <= 5167 ? "mA" : "C";
            return signal == 5103 || signal == 5104 ? 1 : 1000;
        }
    }
}
