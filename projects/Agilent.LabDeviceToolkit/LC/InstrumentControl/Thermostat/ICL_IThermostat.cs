/*
 * Contract for a thermostat with left and right sides, each with a temperature mode, a settable
 * setpoint and a read-only current temperature, plus read-only maximum and minimum temperatures.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Thermostat {
    public interface ICL_IThermostat {
        bool HasSecondSide { get; }
        ICL_Thermostat.TemperatureMode LeftTemperatureMode { get; set; }
        ICL_Thermostat.TemperatureMode RightTemperatureMode {get; set;}
        double LeftTemperatureSetpoint {get; set;}
        double RightTemperatureSetpoint {get; set;}
        double LeftTemperature {get;}
        double RightTemperature {get;}
        double MaxTemperature {get;}
        double MinTemperature {get;}
    }
}
